/*
 * Looks up the import's log lines in the iQuoteLibraryImport.Properties.Resources resources of
 * this assembly, each by the name of its property. The lookups go through a ResourceManager
 * created on first use and shared by all five properties.
 */
namespace iQuoteLibraryImport.Properties {
    /// <summary>
    /// Log lines the library import writes when it drops entries.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Each read goes back to the manager, which answers for the current UI culture and falls
        /// back to the neutral resources. A key with no entry yields null.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("iQuoteLibraryImport.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        

        /// <summary>
        /// The base name differs from MsgResources only by the Properties segment, so these keys
        /// are looked up in their own resource set and never in that class's.
        /// </summary>
        internal static string Messaggio_Listino_Price_Quote {
            get {
                return ResourceManager.GetString("Messaggio_Listino_Price_Quote");
            }
        }

        internal static string Messaggio_Navigazioni_duplicate {
            get {
                return ResourceManager.GetString("Messaggio_Navigazioni_duplicate");
            }
        }

        internal static string Messaggio_Navigazioni_senza_riferimenti {
            get {
                return ResourceManager.GetString("Messaggio_Navigazioni_senza_riferimenti");
            }
        }

        internal static string Messaggio_Prezzo_listino_uguale {
            get {
                return ResourceManager.GetString("Messaggio_Prezzo_listino_uguale");
            }
        }

        internal static string Messaggio_Sotto_navigazioni {
            get {
                return ResourceManager.GetString("Messaggio_Sotto_navigazioni");
            }
        }
    }
}
