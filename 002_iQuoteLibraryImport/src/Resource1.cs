/*
 * Gives the export its texts, names and queries by looking each one up, under its own property
 * name, in the iQuoteLibraryImport.Resource1 resources of this assembly. Every property goes
 * through the shared ResourceManager, which is built on the first read and reused afterwards. Each
 * lookup asks for the string in the current UI culture; a name with no entry gives null rather
 * than an error.
 */
namespace iQuoteLibraryImport {
    /// <summary>
    /// Texts, names and queries of the offer export. The ProQuote queries are not among these sources, so
    /// their entries are absent and read back as null.
    /// </summary>
    internal class Resource1 {
        
        /// <summary>
        /// Null until ResourceManager is first read; from then on it is the one manager that every
        /// property below shares.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            // The base name has to match the embedded resource set's name. If no set by that name
            // can be found, the first GetString throws MissingManifestResourceException instead of
            // returning null.
            get {
                // Compared by reference, so an overloaded equality operator cannot affect the
                // test; this is the only place resourceMan is assigned.
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("iQuoteLibraryImport.Resource1", typeof(Resource1).Assembly);
                }
                return resourceMan;
            }
        }
        

        /// <summary>
        /// Each property name doubles as its resource key. Renaming the key in the resources
        /// without renaming the property, or the other way round, makes the property read null.
        /// </summary>
        internal static string DefaultUMConfiguration_ProQuote {
            get {
                return ResourceManager.GetString("DefaultUMConfiguration_ProQuote");
            }
        }

        /// <summary>
        /// Lookups are not cached here: each read asks the manager again, so a change of
        /// CurrentUICulture between two reads can give a different text.
        /// </summary>
        internal static string MsgConversionComplete {
            get {
                return ResourceManager.GetString("MsgConversionComplete");
            }
        }

        internal static string MsgExportOfferAppendSubdirectoryName {
            get {
                return ResourceManager.GetString("MsgExportOfferAppendSubdirectoryName");
            }
        }

        internal static string OfferExportErrorLogDateFormat {
            get {
                return ResourceManager.GetString("OfferExportErrorLogDateFormat");
            }
        }

        internal static string OfferExportErrorLogFileName {
            get {
                return ResourceManager.GetString("OfferExportErrorLogFileName");
            }
        }

        internal static string ProQuoteAnagraficaCodiceDomainName {
            get {
                return ResourceManager.GetString("ProQuoteAnagraficaCodiceDomainName");
            }
        }

        internal static string ProQuoteExportAppendRevisionByOfferCode {
            get {
                return ResourceManager.GetString("ProQuoteExportAppendRevisionByOfferCode");
            }
        }

        internal static string ProQuoteExportLanguageMappingNotExistsMessage {
            get {
                return ResourceManager.GetString("ProQuoteExportLanguageMappingNotExistsMessage");
            }
        }

        internal static string ProQuoteExportMessageTagText {
            get {
                return ResourceManager.GetString("ProQuoteExportMessageTagText");
            }
        }

        internal static string ProQuoteExportOfferExportEndSuccessfullyLogMessageWithCode {
            get {
                return ResourceManager.GetString("ProQuoteExportOfferExportEndSuccessfullyLogMessageWithCode");
            }
        }

        internal static string ProQuoteExportOfferExportStartSuccessfullyLogMessageWithCode {
            get {
                return ResourceManager.GetString("ProQuoteExportOfferExportStartSuccessfullyLogMessageWithCode");
            }
        }

        internal static string ProQuoteExportOfferNullCodiceLogMessage {
            get {
                return ResourceManager.GetString("ProQuoteExportOfferNullCodiceLogMessage");
            }
        }

        internal static string ProQuoteExportOfferStatusMappingNotExistsMessage {
            get {
                return ResourceManager.GetString("ProQuoteExportOfferStatusMappingNotExistsMessage");
            }
        }

        internal static string ProQuoteOrderSelectQuery {
            get {
                return ResourceManager.GetString("ProQuoteOrderSelectQuery");
            }
        }

        internal static string ProQuotePuntoConsegnaCodiceDomainName {
            get {
                return ResourceManager.GetString("ProQuotePuntoConsegnaCodiceDomainName");
            }
        }

        internal static string ProQuoteQuoteItemSelectQuery {
            get {
                return ResourceManager.GetString("ProQuoteQuoteItemSelectQuery");
            }
        }

        internal static string ProQuoteQuoteSelectQuery {
            get {
                return ResourceManager.GetString("ProQuoteQuoteSelectQuery");
            }
        }

        /// <summary>
        /// Like the other column and domain names here, this is handed back exactly as stored, with
        /// no trimming or case change.
        /// </summary>
        internal static string ProQuoteRevisionColumnName {
            get {
                return ResourceManager.GetString("ProQuoteRevisionColumnName");
            }
        }

        internal static string ProQuoteStatusColumnName {
            get {
                return ResourceManager.GetString("ProQuoteStatusColumnName");
            }
        }

        internal static string RemoteQuoteExportMainDirectoryName {
            get {
                return ResourceManager.GetString("RemoteQuoteExportMainDirectoryName");
            }
        }

        internal static string RemoteQuoteExportOffersSubfolderName {
            get {
                return ResourceManager.GetString("RemoteQuoteExportOffersSubfolderName");
            }
        }

        internal static string viqDocumentFileExtension {
            get {
                return ResourceManager.GetString("viqDocumentFileExtension");
            }
        }
    }
}
