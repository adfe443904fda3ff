namespace iQuoteResources {
    using System;
    
    
    public partial class iQuoteResource {
        
        /// <summary>
        ///   Looks up a localized string similar to Long description.
        /// </summary>
        public static string WIN_StampaDistinta {
            get {
                return ResourceManager.GetString("WIN_StampaDistinta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print.
        /// </summary>
        public static string WIN_Stampe {
            get {
                return ResourceManager.GetString("WIN_Stampe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print and technical sheets.
        /// </summary>
        public static string WIN_StampeESchede {
            get {
                return ResourceManager.GetString("WIN_StampeESchede", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Real time log.
        /// </summary>
        public static string WIN_Statistics {
            get {
                return ResourceManager.GetString("WIN_Statistics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This setting is unknown for iQuote. Ignore this setting if applicable.
        /// </summary>
        public static string WIN_StatisticWarning {
            get {
                return ResourceManager.GetString("WIN_StatisticWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State.
        /// </summary>
        public static string WIN_Stato {
            get {
                return ResourceManager.GetString("WIN_Stato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State of the offer.
        /// </summary>
        public static string WIN_Stato_offerta {
            get {
                return ResourceManager.GetString("WIN_Stato_offerta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language status.
        /// </summary>
        public static string WIN_StatoLingua {
            get {
                return ResourceManager.GetString("WIN_StatoLingua", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Row status.
        /// </summary>
        public static string WIN_StatoRiga {
            get {
                return ResourceManager.GetString("WIN_StatoRiga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Common string.
        /// </summary>
        public static string WIN_Stringa_comune {
            get {
                return ResourceManager.GetString("WIN_Stringa_comune", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to subject.
        /// </summary>
        public static string WIN_Subject {
            get {
                return ResourceManager.GetString("WIN_Subject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subtype.
        /// </summary>
        public static string WIN_SubType {
            get {
                return ResourceManager.GetString("WIN_SubType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        public static string WIN_Successo {
            get {
                return ResourceManager.GetString("WIN_Successo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database was successfully updated..
        /// </summary>
        public static string WIN_SuccessoAggiornamentoDB {
            get {
                return ResourceManager.GetString("WIN_SuccessoAggiornamentoDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suffix.
        /// </summary>
        public static string WIN_Suffisso {
            get {
                return ResourceManager.GetString("WIN_Suffisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier.
        /// </summary>
        public static string WIN_Supplier {
            get {
                return ResourceManager.GetString("WIN_Supplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OTC supplier code.
        /// </summary>
        public static string WIN_SupplierCodeOTC {
            get {
                return ResourceManager.GetString("WIN_SupplierCodeOTC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier description.
        /// </summary>
        public static string WIN_SupplierDescr {
            get {
                return ResourceManager.GetString("WIN_SupplierDescr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty all sender information. Empty the fields? (Not possible to return to current status).
        /// </summary>
        public static string WIN_SvuotaCampiAnagrafica {
            get {
                return ResourceManager.GetString("WIN_SvuotaCampiAnagrafica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Swift.
        /// </summary>
        public static string WIN_Swift {
            get {
                return ResourceManager.GetString("WIN_Swift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accessories.
        /// </summary>
        public static string WIN_Tab_Accessori {
            get {
                return ResourceManager.GetString("WIN_Tab_Accessori", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compatible accessories.
        /// </summary>
        public static string WIN_Tab_AccessoriCompatibili {
            get {
                return ResourceManager.GetString("WIN_Tab_AccessoriCompatibili", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachment.
        /// </summary>
        public static string WIN_Tab_Allacci {
            get {
                return ResourceManager.GetString("WIN_Tab_Allacci", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External connections.
        /// </summary>
        public static string WIN_Tab_Allacciamento_Esterno {
            get {
                return ResourceManager.GetString("WIN_Tab_Allacciamento_Esterno", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal allacci.
        /// </summary>
        public static string WIN_Tab_Allacciamento_Interno {
            get {
                return ResourceManager.GetString("WIN_Tab_Allacciamento_Interno", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other properties.
        /// </summary>
        public static string WIN_Tab_AltreProprieta {
            get {
                return ResourceManager.GetString("WIN_Tab_AltreProprieta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Terms and conditions.
        /// </summary>
        public static string WIN_Tab_Condizioni {
            get {
                return ResourceManager.GetString("WIN_Tab_Condizioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional costs.
        /// </summary>
        public static string WIN_Tab_CostiAggiuntivi {
            get {
                return ResourceManager.GetString("WIN_Tab_CostiAggiuntivi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Article dimensions.
        /// </summary>
        public static string WIN_Tab_DimensioniArticolo {
            get {
                return ResourceManager.GetString("WIN_Tab_DimensioniArticolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Packaging dimensions.
        /// </summary>
        public static string WIN_Tab_DimensioniImballo {
            get {
                return ResourceManager.GetString("WIN_Tab_DimensioniImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string WIN_Tab_Generale {
            get {
                return ResourceManager.GetString("WIN_Tab_Generale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size.
        /// </summary>
        public static string WIN_Taglia {
            get {
                return ResourceManager.GetString("WIN_Taglia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Row size.
        /// </summary>
        public static string WIN_TagliaRiga {
            get {
                return ResourceManager.GetString("WIN_TagliaRiga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        public static string WIN_Tags {
            get {
                return ResourceManager.GetString("WIN_Tags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tag selection.
        /// </summary>
        public static string WIN_TagSelection {
            get {
                return ResourceManager.GetString("WIN_TagSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In Default Language.
        /// </summary>
        public static string WIN_TechnicsInDefaultLanguageCataloguePrint {
            get {
                return ResourceManager.GetString("WIN_TechnicsInDefaultLanguageCataloguePrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fax.
        /// </summary>
        public static string WIN_Telefax {
            get {
                return ResourceManager.GetString("WIN_Telefax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The phone number.
        /// </summary>
        public static string WIN_Telefono {
            get {
                return ResourceManager.GetString("WIN_Telefono", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Theme.
        /// </summary>
        public static string WIN_Tema {
            get {
                return ResourceManager.GetString("WIN_Tema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layout and Language scheme.
        /// </summary>
        public static string WIN_TemplateAndLanguage {
            get {
                return ResourceManager.GetString("WIN_TemplateAndLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template {0} exported successfully in {1}.
        /// </summary>
        public static string WIN_TemplateExported {
            get {
                return ResourceManager.GetString("WIN_TemplateExported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template imported successfully with name: {0}.
        /// </summary>
        public static string WIN_TemplateImportedWithName {
            get {
                return ResourceManager.GetString("WIN_TemplateImportedWithName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layout.
        /// </summary>
        public static string WIN_Templates {
            get {
                return ResourceManager.GetString("WIN_Templates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error loading template type {0}.
        /// </summary>
        public static string WIN_TemplateTypeError {
            get {
                return ResourceManager.GetString("WIN_TemplateTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database.
        /// </summary>
        public static string WIN_Tenant {
            get {
                return ResourceManager.GetString("WIN_Tenant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete row.
        /// </summary>
        public static string WIN_TestataOffertaViewModel_EliminaRiga {
            get {
                return ResourceManager.GetString("WIN_TestataOffertaViewModel_EliminaRiga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please check the settings in the user preferences second tab.
        /// </summary>
        public static string WIN_TestMail {
            get {
                return ResourceManager.GetString("WIN_TestMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to iQuote, automatic mail.
        /// </summary>
        public static string WIN_TestMailFromiQuote {
            get {
                return ResourceManager.GetString("WIN_TestMailFromiQuote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opening text.
        /// </summary>
        public static string WIN_Testo_apertura {
            get {
                return ResourceManager.GetString("WIN_Testo_apertura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Closing text.
        /// </summary>
        public static string WIN_Testo_chiusura {
            get {
                return ResourceManager.GetString("WIN_Testo_chiusura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text chooser.
        /// </summary>
        public static string WIN_TextChooser {
            get {
                return ResourceManager.GetString("WIN_TextChooser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text saved. Choose this text for further processing.
        /// </summary>
        public static string WIN_TextSaved {
            get {
                return ResourceManager.GetString("WIN_TextSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text to save cannot be empty..
        /// </summary>
        public static string WIN_TextToSaveCantBeEmpty {
            get {
                return ResourceManager.GetString("WIN_TextToSaveCantBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This item is not located in one of the folders indicated for the library..
        /// </summary>
        public static string WIN_TheItemIsNotInTheLibraryFolders {
            get {
                return ResourceManager.GetString("WIN_TheItemIsNotInTheLibraryFolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ticket no..
        /// </summary>
        public static string WIN_TicketNumber {
            get {
                return ResourceManager.GetString("WIN_TicketNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The ticket number of the operation. For bonifici and SEPA send contact from your bank.\n End to End Id: \( )&#x9;: space, dot, percent, slash, dash, plus, bracket, comma. .
        /// </summary>
        public static string WIN_TicketNumberTT {
            get {
                return ResourceManager.GetString("WIN_TicketNumberTT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string WIN_Tipo {
            get {
                return ResourceManager.GetString("WIN_Tipo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stakeholder type.
        /// </summary>
        public static string WIN_Tipo_anagrafica {
            get {
                return ResourceManager.GetString("WIN_Tipo_anagrafica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type of address.
        /// </summary>
        public static string WIN_Tipo_indirizzo {
            get {
                return ResourceManager.GetString("WIN_Tipo_indirizzo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed.
        /// </summary>
        public static string WIN_TipoAccessorio_Fisso {
            get {
                return ResourceManager.GetString("WIN_TipoAccessorio_Fisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed free angle.
        /// </summary>
        public static string WIN_TipoAccessorio_FissoAngoloLibero {
            get {
                return ResourceManager.GetString("WIN_TipoAccessorio_FissoAngoloLibero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not visible.
        /// </summary>
        public static string WIN_TipoAccessorio_Invisibile {
            get {
                return ResourceManager.GetString("WIN_TipoAccessorio_Invisibile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Free.
        /// </summary>
        public static string WIN_TipoAccessorio_Libero {
            get {
                return ResourceManager.GetString("WIN_TipoAccessorio_Libero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opposite.
        /// </summary>
        public static string WIN_TipoAccessorio_Opposto {
            get {
                return ResourceManager.GetString("WIN_TipoAccessorio_Opposto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parent.
        /// </summary>
        public static string WIN_TipoAccessorio_Padre {
            get {
                return ResourceManager.GetString("WIN_TipoAccessorio_Padre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sliding fixed angle.
        /// </summary>
        public static string WIN_TipoAccessorio_TraslabileAngoloFisso {
            get {
                return ResourceManager.GetString("WIN_TipoAccessorio_TraslabileAngoloFisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sliding zero angle.
        /// </summary>
        public static string WIN_TipoAccessorio_TraslabileAngoloZero {
            get {
                return ResourceManager.GetString("WIN_TipoAccessorio_TraslabileAngoloZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method round.
        /// </summary>
        public static string WIN_Tipologia_arrotondamento {
            get {
                return ResourceManager.GetString("WIN_Tipologia_arrotondamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional cost.
        /// </summary>
        public static string WIN_TipoRigaOffertaView_AddingCost {
            get {
                return ResourceManager.GetString("WIN_TipoRigaOffertaView_AddingCost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alternative.
        /// </summary>
        public static string WIN_TipoRigaOffertaView_Alternative {
            get {
                return ResourceManager.GetString("WIN_TipoRigaOffertaView_Alternative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Special alternative.
        /// </summary>
        public static string WIN_TipoRigaOffertaView_AlternativoSpeciale {
            get {
                return ResourceManager.GetString("WIN_TipoRigaOffertaView_AlternativoSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existing.
        /// </summary>
        public static string WIN_TipoRigaOffertaView_Existing {
            get {
                return ResourceManager.GetString("WIN_TipoRigaOffertaView_Existing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard.
        /// </summary>
        public static string WIN_TipoRigaOffertaView_Normal {
            get {
                return ResourceManager.GetString("WIN_TipoRigaOffertaView_Normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optional.
        /// </summary>
        public static string WIN_TipoRigaOffertaView_Optional {
            get {
                return ResourceManager.GetString("WIN_TipoRigaOffertaView_Optional", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Special optional.
        /// </summary>
        public static string WIN_TipoRigaOffertaView_OpzionaleSpeciale {
            get {
                return ResourceManager.GetString("WIN_TipoRigaOffertaView_OpzionaleSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Special.
        /// </summary>
        public static string WIN_TipoRigaOffertaView_Speciale {
            get {
                return ResourceManager.GetString("WIN_TipoRigaOffertaView_Speciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAD edit zone.
        /// </summary>
        public static string WIN_Title_CadEditZoneWindow {
            get {
                return ResourceManager.GetString("WIN_Title_CadEditZoneWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAD generation.
        /// </summary>
        public static string WIN_Title_CadTemplateWindow {
            get {
                return ResourceManager.GetString("WIN_Title_CadTemplateWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to What&apos;s new.
        /// </summary>
        public static string WIN_Title_WhatsNewWindow {
            get {
                return ResourceManager.GetString("WIN_Title_WhatsNewWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TLS protocol.
        /// </summary>
        public static string WIN_TlsProtocol {
            get {
                return ResourceManager.GetString("WIN_TlsProtocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note toolbar.
        /// </summary>
        public static string WIN_Toolbar_Appunti {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Appunti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Product toolbar.
        /// </summary>
        public static string WIN_Toolbar_Articolo {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Articolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual toolbar.
        /// </summary>
        public static string WIN_Toolbar_Corrente {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Corrente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project history display.
        /// </summary>
        public static string WIN_Toolbar_Cronologia {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Cronologia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General toolbar.
        /// </summary>
        public static string WIN_Toolbar_Generale {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Generale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offer toolbar.
        /// </summary>
        public static string WIN_Toolbar_Offerta {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Offerta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main toolbar.
        /// </summary>
        public static string WIN_Toolbar_Principale {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Principale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print toolbar.
        /// </summary>
        public static string WIN_Toolbar_Stampa {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Stampa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tool toolbar.
        /// </summary>
        public static string WIN_Toolbar_Strumenti {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Strumenti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Versions toolbar.
        /// </summary>
        public static string WIN_Toolbar_Versioni {
            get {
                return ResourceManager.GetString("WIN_Toolbar_Versioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In the library.
        /// </summary>
        public static string WIN_Tooltip_In_Libreria {
            get {
                return ResourceManager.GetString("WIN_Tooltip_In_Libreria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suggestion caption.
        /// </summary>
        public static string WIN_Tooltip_Suggerimento_Legenda {
            get {
                return ResourceManager.GetString("WIN_Tooltip_Suggerimento_Legenda", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting this flag the quantity of the added accessory will not be multiplied by the number of the article chosen. Usefull for accessories like maintenance.
        /// </summary>
        public static string WIN_TooltipQuantitaAccessoriForzata {
            get {
                return ResourceManager.GetString("WIN_TooltipQuantitaAccessoriForzata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TOS association.
        /// </summary>
        public static string WIN_TOSAssociation {
            get {
                return ResourceManager.GetString("WIN_TOSAssociation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TOS position.
        /// </summary>
        public static string WIN_TOSPositionField {
            get {
                return ResourceManager.GetString("WIN_TOSPositionField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total price list.
        /// </summary>
        public static string WIN_TotaleListino {
            get {
                return ResourceManager.GetString("WIN_TotaleListino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total net.
        /// </summary>
        public static string WIN_TotaleNetto {
            get {
                return ResourceManager.GetString("WIN_TotaleNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total products price.
        /// </summary>
        public static string WIN_TotaleProdotti {
            get {
                return ResourceManager.GetString("WIN_TotaleProdotti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total.
        /// </summary>
        public static string WIN_Totali {
            get {
                return ResourceManager.GetString("WIN_Totali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translation in language.
        /// </summary>
        public static string WIN_TranslationInLanguage {
            get {
                return ResourceManager.GetString("WIN_TranslationInLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tree view.
        /// </summary>
        public static string WIN_TreeView {
            get {
                return ResourceManager.GetString("WIN_TreeView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Textual entries fields adjustment.
        /// </summary>
        public static string WIN_TrimFieldsHeader {
            get {
                return ResourceManager.GetString("WIN_TrimFieldsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TXT.
        /// </summary>
        public static string WIN_TXTFormat {
            get {
                return ResourceManager.GetString("WIN_TXTFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to U.M..
        /// </summary>
        public static string WIN_UnitaDiMisuraShort {
            get {
                return ResourceManager.GetString("WIN_UnitaDiMisuraShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update information.
        /// </summary>
        public static string WIN_UpdateInfo {
            get {
                return ResourceManager.GetString("WIN_UpdateInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        public static string WIN_UpdateLibrary_ColAggiorna {
            get {
                return ResourceManager.GetString("WIN_UpdateLibrary_ColAggiorna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field.
        /// </summary>
        public static string WIN_UpdateLibrary_ColCampo {
            get {
                return ResourceManager.GetString("WIN_UpdateLibrary_ColCampo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New value.
        /// </summary>
        public static string WIN_UpdateLibrary_ColNuovoValore {
            get {
                return ResourceManager.GetString("WIN_UpdateLibrary_ColNuovoValore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current value.
        /// </summary>
        public static string WIN_UpdateLibrary_ColValoreAttuale {
            get {
                return ResourceManager.GetString("WIN_UpdateLibrary_ColValoreAttuale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please, indicate filters.
        /// </summary>
        public static string WIN_UpdateLibrary_Subtitle {
            get {
                return ResourceManager.GetString("WIN_UpdateLibrary_Subtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update pricelist.
        /// </summary>
        public static string WIN_UpdateLibrary_Title {
            get {
                return ResourceManager.GetString("WIN_UpdateLibrary_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updating existing pricelists.
        /// </summary>
        public static string WIN_UpdatingExistingPricelists {
            get {
                return ResourceManager.GetString("WIN_UpdatingExistingPricelists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload completed..
        /// </summary>
        public static string WIN_UploadComplete {
            get {
                return ResourceManager.GetString("WIN_UploadComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to upload {0} to amazon S3.
        ///
        ///{1}.
        /// </summary>
        public static string WIN_UploadFileError {
            get {
                return ResourceManager.GetString("WIN_UploadFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use user settings.
        /// </summary>
        public static string WIN_UsaImpostazioniIE {
            get {
                return ResourceManager.GetString("WIN_UsaImpostazioniIE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use updated row.
        /// </summary>
        public static string WIN_UsaRigaAggiornata {
            get {
                return ResourceManager.GetString("WIN_UsaRigaAggiornata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use updated row.
        /// </summary>
        public static string WIN_UsaRigaAggiornataAbbr {
            get {
                return ResourceManager.GetString("WIN_UsaRigaAggiornataAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the server currency.
        /// </summary>
        public static string WIN_UsaValutaServer {
            get {
                return ResourceManager.GetString("WIN_UsaValutaServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use.
        /// </summary>
        public static string WIN_Use {
            get {
                return ResourceManager.GetString("WIN_Use", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use configuration by name.
        /// </summary>
        public static string WIN_UseConfigurationByName {
            get {
                return ResourceManager.GetString("WIN_UseConfigurationByName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong priority order, default configuration out of bound.
        /// </summary>
        public static string WIN_UseDefaultByPriorityOrder {
            get {
                return ResourceManager.GetString("WIN_UseDefaultByPriorityOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use technics file.
        /// </summary>
        public static string WIN_UseFileTechnics {
            get {
                return ResourceManager.GetString("WIN_UseFileTechnics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local help file.
        /// </summary>
        public static string WIN_UseLocalHelpFile {
            get {
                return ResourceManager.GetString("WIN_UseLocalHelpFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User locations informations.
        /// </summary>
        public static string WIN_UseLocationsInformations {
            get {
                return ResourceManager.GetString("WIN_UseLocationsInformations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use offer data.
        /// </summary>
        public static string WIN_UseOfferRowData {
            get {
                return ResourceManager.GetString("WIN_UseOfferRowData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sanitize filename.
        /// </summary>
        public static string WIN_SanitizePdfFilename {
            get {
                return ResourceManager.GetString("WIN_SanitizePdfFilename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save the filename stripping off the dots.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckBoxSanitizePdfFilename {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckBoxSanitizePdfFilename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Innnn.mm.dd.ddd.ccc denominates project mm/dd with discount ddd and commission ccc. Perc.: %.
        /// </summary>
        public static string TTB_PreferenzeUtenteView_CheckBoxSanitizePdfFilename {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckBoxSanitizePdfFilename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prices and rounding.
        /// </summary>
        public static string WIN_PrezziEArrotondamento {
            get {
                return ResourceManager.GetString("WIN_PrezziEArrotondamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Agency.
        /// </summary>
        public static string WIN_Agenzia {
            get {
                return ResourceManager.GetString("WIN_Agenzia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Engagement.
        /// </summary>
        public static string WIN_Sessione {
            get {
                return ResourceManager.GetString("WIN_Sessione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interface.
        /// </summary>
        public static string WIN_Interfaccia {
            get {
                return ResourceManager.GetString("WIN_Interfaccia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accessories numbering.
        /// </summary>
        public static string WIN_NumerazioneAccessori {
            get {
                return ResourceManager.GetString("WIN_NumerazioneAccessori", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offer Options.
        /// </summary>
        public static string WIN_OpzioniOfferte {
            get {
                return ResourceManager.GetString("WIN_OpzioniOfferte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licensewise preference.
        /// </summary>
        public static string WIN_DatiLocali {
            get {
                return ResourceManager.GetString("WIN_DatiLocali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PDF options.
        /// </summary>
        public static string WIN_OpzioniPDF {
            get {
                return ResourceManager.GetString("WIN_OpzioniPDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use properties.
        /// </summary>
        public static string WIN_UseProperties {
            get {
                return ResourceManager.GetString("WIN_UseProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use proxy server.
        /// </summary>
        public static string WIN_UseProxyServer {
            get {
                return ResourceManager.GetString("WIN_UseProxyServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string WIN_User {
            get {
                return ResourceManager.GetString("WIN_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username...
        /// </summary>
        public static string WIN_UsernameDots {
            get {
                return ResourceManager.GetString("WIN_UsernameDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User settings.
        /// </summary>
        public static string WIN_UserSettings {
            get {
                return ResourceManager.GetString("WIN_UserSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users (n.% users / n.% workgroups).
        /// </summary>
        public static string WIN_UserWorkgroupGlobal {
            get {
                return ResourceManager.GetString("WIN_UserWorkgroupGlobal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use symbols.
        /// </summary>
        public static string WIN_UseSymbols {
            get {
                return ResourceManager.GetString("WIN_UseSymbols", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use tag.
        /// </summary>
        public static string WIN_UseTag {
            get {
                return ResourceManager.GetString("WIN_UseTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string WIN_Utente {
            get {
                return ResourceManager.GetString("WIN_Utente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Utilities.
        /// </summary>
        public static string WIN_Utilities {
            get {
                return ResourceManager.GetString("WIN_Utilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string WIN_Valore {
            get {
                return ResourceManager.GetString("WIN_Valore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected preference value.
        /// </summary>
        public static string WIN_Valore_preferenza {
            get {
                return ResourceManager.GetString("WIN_Valore_preferenza", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculated value.
        /// </summary>
        public static string WIN_ValoreCalcolato {
            get {
                return ResourceManager.GetString("WIN_ValoreCalcolato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This table has been updateded by another user while you were editing it. Take note of your changes and then discard the pending changes and repeat it.
        /// </summary>
        public static string WIN_ValoriAggiornati {
            get {
                return ResourceManager.GetString("WIN_ValoriAggiornati", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Original values.
        /// </summary>
        public static string WIN_ValoriOriginali {
            get {
                return ResourceManager.GetString("WIN_ValoriOriginali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recalculated values.
        /// </summary>
        public static string WIN_ValoriRicalcolati {
            get {
                return ResourceManager.GetString("WIN_ValoriRicalcolati", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Currency.
        /// </summary>
        public static string WIN_Valuta {
            get {
                return ResourceManager.GetString("WIN_Valuta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offer currency.
        /// </summary>
        public static string WIN_Valuta_Offerta {
            get {
                return ResourceManager.GetString("WIN_Valuta_Offerta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Varies.
        /// </summary>
        public static string WIN_Varies {
            get {
                return ResourceManager.GetString("WIN_Varies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sale.
        /// </summary>
        public static string WIN_Vendita {
            get {
                return ResourceManager.GetString("WIN_Vendita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string WIN_Version {
            get {
                return ResourceManager.GetString("WIN_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visibility.
        /// </summary>
        public static string WIN_Visibility {
            get {
                return ResourceManager.GetString("WIN_Visibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tree view.
        /// </summary>
        public static string WIN_Vista_albero {
            get {
                return ResourceManager.GetString("WIN_Vista_albero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icons view.
        /// </summary>
        public static string WIN_VIsta_icone {
            get {
                return ResourceManager.GetString("WIN_VIsta_icone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show prices.
        /// </summary>
        public static string WIN_Visualizza_prezzi {
            get {
                return ResourceManager.GetString("WIN_Visualizza_prezzi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log viewer.
        /// </summary>
        public static string WIN_VisualizzatoreLog {
            get {
                return ResourceManager.GetString("WIN_VisualizzatoreLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vol..
        /// </summary>
        public static string WIN_VolumeAbbr {
            get {
                return ResourceManager.GetString("WIN_VolumeAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vol. Pack..
        /// </summary>
        public static string WIN_VolumeImballoAbbr {
            get {
                return ResourceManager.GetString("WIN_VolumeImballoAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warehouses.
        /// </summary>
        public static string WIN_Warehouse {
            get {
                return ResourceManager.GetString("WIN_Warehouse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No accessories found on option packages of custom products. iQuote Desktop can export them but you must include them manually in project according on the physical configuration of your customized item.
        /// </summary>
        public static string WIN_WarningOnCustomItems {
            get {
                return ResourceManager.GetString("WIN_WarningOnCustomItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weak password..
        /// </summary>
        public static string WIN_WeakPassword {
            get {
                return ResourceManager.GetString("WIN_WeakPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web library.
        /// </summary>
        public static string WIN_WebLibreria {
            get {
                return ResourceManager.GetString("WIN_WebLibreria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web site.
        /// </summary>
        public static string WIN_Website {
            get {
                return ResourceManager.GetString("WIN_Website", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Widgets.
        /// </summary>
        public static string WIN_Widgets {
            get {
                return ResourceManager.GetString("WIN_Widgets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width tolerance.
        /// </summary>
        public static string WIN_WidthTolerance {
            get {
                return ResourceManager.GetString("WIN_WidthTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Workgroup.
        /// </summary>
        public static string WIN_Workgroup {
            get {
                return ResourceManager.GetString("WIN_Workgroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong password.
        /// </summary>
        public static string WIN_WrongPassword {
            get {
                return ResourceManager.GetString("WIN_WrongPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML download.
        /// </summary>
        public static string WIN_XMLDownload {
            get {
                return ResourceManager.GetString("WIN_XMLDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML upload.
        /// </summary>
        public static string WIN_XMLUpload {
            get {
                return ResourceManager.GetString("WIN_XMLUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zone.
        /// </summary>
        public static string WIN_Zona {
            get {
                return ResourceManager.GetString("WIN_Zona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current zone.
        /// </summary>
        public static string WIN_ZonaCorrente {
            get {
                return ResourceManager.GetString("WIN_ZonaCorrente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom to fit.
        /// </summary>
        public static string WIN_ZoomTo {
            get {
                return ResourceManager.GetString("WIN_ZoomTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string ZonaDesc {
            get {
                return ResourceManager.GetString("ZonaDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string ZonaPos {
            get {
                return ResourceManager.GetString("ZonaPos", resourceCulture);
            }
        }
    }
}
