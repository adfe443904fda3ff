/*
 * Looks up the messages about missing export inputs in the iQuoteLibraryImport.MsgResources
 * resources of this assembly through one lazily built ResourceManager. On every read, each
 * property asks it for the string named like the property in the current UI culture, and gets null
 * when no such entry exists.
 */
namespace iQuoteLibraryImport {
    /// <summary>
    /// Messages shown when an input of the offer export is missing.
    /// </summary>
    internal class MsgResources {
        
        /// <summary>
        /// Stays null until ResourceManager is first read, then is reused by every property.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("iQuoteLibraryImport.MsgResources", typeof(MsgResources).Assembly);
                }
                return resourceMan;
            }
        }
        

        internal static string ConfiguratorFontMessage {
            get {
                return ResourceManager.GetString("ConfiguratorFontMessage");
            }
        }

        internal static string ExportFolderNotFound {
            get {
                return ResourceManager.GetString("ExportFolderNotFound");
            }
        }

        internal static string ProQuotePasswordMessage {
            get {
                return ResourceManager.GetString("ProQuotePasswordMessage");
            }
        }

        internal static string ProQuoteUsernameMessage {
            get {
                return ResourceManager.GetString("ProQuoteUsernameMessage");
            }
        }
    }
}
