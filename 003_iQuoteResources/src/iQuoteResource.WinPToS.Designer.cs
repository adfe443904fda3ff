#pragma warning disable 1591

namespace iQuoteResources {
    
    
    public partial class iQuoteResource {
        
        public static string WIN_PricelistNotExisting {
            get {
                return ResourceManager.GetString("WIN_PricelistNotExisting", resourceCulture);
            }
        }
        
        public static string WIN_PriceListsToExport {
            get {
                return ResourceManager.GetString("WIN_PriceListsToExport", resourceCulture);
            }
        }
        
        public static string WIN_Prima {
            get {
                return ResourceManager.GetString("WIN_Prima", resourceCulture);
            }
        }
        
        public static string WIN_PriorityOrder {
            get {
                return ResourceManager.GetString("WIN_PriorityOrder", resourceCulture);
            }
        }
        
        public static string WIN_Private {
            get {
                return ResourceManager.GetString("WIN_Private", resourceCulture);
            }
        }
        
        public static string WIN_PrivateForTheCurrentUser {
            get {
                return ResourceManager.GetString("WIN_PrivateForTheCurrentUser", resourceCulture);
            }
        }
        
        public static string WIN_PrivateForTheCurrentWorkgroup {
            get {
                return ResourceManager.GetString("WIN_PrivateForTheCurrentWorkgroup", resourceCulture);
            }
        }
        
        public static string WIN_ProfonditaAbbr {
            get {
                return ResourceManager.GetString("WIN_ProfonditaAbbr", resourceCulture);
            }
        }
        
        public static string WIN_ProfonditaImballoAbbr {
            get {
                return ResourceManager.GetString("WIN_ProfonditaImballoAbbr", resourceCulture);
            }
        }
        
        public static string WIN_Progetto_Nuovo {
            get {
                return ResourceManager.GetString("WIN_Progetto_Nuovo", resourceCulture);
            }
        }
        
        public static string WIN_ProgettoCad_Nuovo {
            get {
                return ResourceManager.GetString("WIN_ProgettoCad_Nuovo", resourceCulture);
            }
        }
        
        public static string WIN_ProgettoCadFull_Nuovo {
            get {
                return ResourceManager.GetString("WIN_ProgettoCadFull_Nuovo", resourceCulture);
            }
        }
        
        public static string WIN_ProgettoCadZone_Nuovo {
            get {
                return ResourceManager.GetString("WIN_ProgettoCadZone_Nuovo", resourceCulture);
            }
        }
        
        public static string WIN_ProgettoPrincipale {
            get {
                return ResourceManager.GetString("WIN_ProgettoPrincipale", resourceCulture);
            }
        }
        
        public static string WIN_ProgettoRevit_Nuovo {
            get {
                return ResourceManager.GetString("WIN_ProgettoRevit_Nuovo", resourceCulture);
            }
        }
        
        public static string WIN_ProjectName {
            get {
                return ResourceManager.GetString("WIN_ProjectName", resourceCulture);
            }
        }
        
        public static string WIN_Proprieta_Aggiungi {
            get {
                return ResourceManager.GetString("WIN_Proprieta_Aggiungi", resourceCulture);
            }
        }
        
        public static string WIN_Proprieta_Elimina {
            get {
                return ResourceManager.GetString("WIN_Proprieta_Elimina", resourceCulture);
            }
        }
        
        public static string WIN_ProteggiConPassword {
            get {
                return ResourceManager.GetString("WIN_ProteggiConPassword", resourceCulture);
            }
        }
        
        public static string WIN_ProtocolNumber {
            get {
                return ResourceManager.GetString("WIN_ProtocolNumber", resourceCulture);
            }
        }
        
        public static string WIN_Prov {
            get {
                return ResourceManager.GetString("WIN_Prov", resourceCulture);
            }
        }
        
        public static string WIN_ProvAbbr {
            get {
                return ResourceManager.GetString("WIN_ProvAbbr", resourceCulture);
            }
        }
        
        public static string WIN_Provincia {
            get {
                return ResourceManager.GetString("WIN_Provincia", resourceCulture);
            }
        }
        
        public static string WIN_ProxyServerDots {
            get {
                return ResourceManager.GetString("WIN_ProxyServerDots", resourceCulture);
            }
        }
        
        public static string WIN_ProxyServerPortDots {
            get {
                return ResourceManager.GetString("WIN_ProxyServerPortDots", resourceCulture);
            }
        }
        
        public static string WIN_LoginSettings {
            get {
                return ResourceManager.GetString("WIN_LoginSettings", resourceCulture);
            }
        }
        
        public static string WIN_PutOfferInCheckin {
            get {
                return ResourceManager.GetString("WIN_PutOfferInCheckin", resourceCulture);
            }
        }
        
        public static string WIN_Quantita_predefinita {
            get {
                return ResourceManager.GetString("WIN_Quantita_predefinita", resourceCulture);
            }
        }
        
        public static string WIN_QuoteId {
            get {
                return ResourceManager.GetString("WIN_QuoteId", resourceCulture);
            }
        }
        
        public static string WIN_QuoteName {
            get {
                return ResourceManager.GetString("WIN_QuoteName", resourceCulture);
            }
        }
        
        public static string WIN_QuoteStatus {
            get {
                return ResourceManager.GetString("WIN_QuoteStatus", resourceCulture);
            }
        }
        
        public static string WIN_QuoteStringsHeader {
            get {
                return ResourceManager.GetString("WIN_QuoteStringsHeader", resourceCulture);
            }
        }
        
        public static string WIN_Raggruppa_Info {
            get {
                return ResourceManager.GetString("WIN_Raggruppa_Info", resourceCulture);
            }
        }
        
        public static string WIN_RaggruppaAllacci {
            get {
                return ResourceManager.GetString("WIN_RaggruppaAllacci", resourceCulture);
            }
        }
        
        public static string WIN_RaggruppaPerZona {
            get {
                return ResourceManager.GetString("WIN_RaggruppaPerZona", resourceCulture);
            }
        }
        
        public static string WIN_LegendaSinteticaIncludiZona {
            get {
                return ResourceManager.GetString("WIN_LegendaSinteticaIncludiZona", resourceCulture);
            }
        }
        
        public static string WIN_Ramo_Aggiungi {
            get {
                return ResourceManager.GetString("WIN_Ramo_Aggiungi", resourceCulture);
            }
        }
        
        public static string WIN_RealDiscount {
            get {
                return ResourceManager.GetString("WIN_RealDiscount", resourceCulture);
            }
        }
        
        public static string WIN_RecalcSpecials {
            get {
                return ResourceManager.GetString("WIN_RecalcSpecials", resourceCulture);
            }
        }
        
        public static string WIN_Records {
            get {
                return ResourceManager.GetString("WIN_Records", resourceCulture);
            }
        }
        
        public static string WIN_RecordsFound {
            get {
                return ResourceManager.GetString("WIN_RecordsFound", resourceCulture);
            }
        }
        
        public static string WIN_Refresh {
            get {
                return ResourceManager.GetString("WIN_Refresh", resourceCulture);
            }
        }
        
        public static string WIN_Remove_Automatic_Login_Quest {
            get {
                return ResourceManager.GetString("WIN_Remove_Automatic_Login_Quest", resourceCulture);
            }
        }
        
        public static string WIN_RemoveBrand {
            get {
                return ResourceManager.GetString("WIN_RemoveBrand", resourceCulture);
            }
        }
        
        public static string WIN_RemoveColumnHeader {
            get {
                return ResourceManager.GetString("WIN_RemoveColumnHeader", resourceCulture);
            }
        }
        
        public static string WIN_RemoveCompleteDescriptionWarning {
            get {
                return ResourceManager.GetString("WIN_RemoveCompleteDescriptionWarning", resourceCulture);
            }
        }
        
        public static string WIN_RemoveLanguageWarning {
            get {
                return ResourceManager.GetString("WIN_RemoveLanguageWarning", resourceCulture);
            }
        }
        
        public static string WIN_RemoveOffertaTemplate {
            get {
                return ResourceManager.GetString("WIN_RemoveOffertaTemplate", resourceCulture);
            }
        }
        
        public static string WIN_RemoveShortDescriptionWarning {
            get {
                return ResourceManager.GetString("WIN_RemoveShortDescriptionWarning", resourceCulture);
            }
        }
        
        public static string WIN_RemoveSupplier {
            get {
                return ResourceManager.GetString("WIN_RemoveSupplier", resourceCulture);
            }
        }
        
        public static string WIN_RenameTemplate {
            get {
                return ResourceManager.GetString("WIN_RenameTemplate", resourceCulture);
            }
        }
        
        public static string WIN_ReplaceEquipment {
            get {
                return ResourceManager.GetString("WIN_ReplaceEquipment", resourceCulture);
            }
        }
        
        public static string WIN_ReplaceItem {
            get {
                return ResourceManager.GetString("WIN_ReplaceItem", resourceCulture);
            }
        }
        
        public static string WIN_ReplaceWithText {
            get {
                return ResourceManager.GetString("WIN_ReplaceWithText", resourceCulture);
            }
        }
        
        public static string WIN_ReportLoadError {
            get {
                return ResourceManager.GetString("WIN_ReportLoadError", resourceCulture);
            }
        }
        
        public static string WIN_ReqDate {
            get {
                return ResourceManager.GetString("WIN_ReqDate", resourceCulture);
            }
        }
        
        public static string WIN_RequestSent {
            get {
                return ResourceManager.GetString("WIN_RequestSent", resourceCulture);
            }
        }
        
        public static string WIN_RequestToProceed {
            get {
                return ResourceManager.GetString("WIN_RequestToProceed", resourceCulture);
            }
        }
        
        public static string WIN_RequiresAutentication {
            get {
                return ResourceManager.GetString("WIN_RequiresAutentication", resourceCulture);
            }
        }
        
        public static string WIN_Reset {
            get {
                return ResourceManager.GetString("WIN_Reset", resourceCulture);
            }
        }
        
        public static string WIN_ResetAllSettings {
            get {
                return ResourceManager.GetString("WIN_ResetAllSettings", resourceCulture);
            }
        }
        
        public static string WIN_ResetPosizioni {
            get {
                return ResourceManager.GetString("WIN_ResetPosizioni", resourceCulture);
            }
        }
        
        public static string WIN_ResetPosizioniDomanda {
            get {
                return ResourceManager.GetString("WIN_ResetPosizioniDomanda", resourceCulture);
            }
        }
        
        public static string WIN_ResetPosizioniEstesa {
            get {
                return ResourceManager.GetString("WIN_ResetPosizioniEstesa", resourceCulture);
            }
        }
        
        public static string WIN_RestoreCADGrids {
            get {
                return ResourceManager.GetString("WIN_RestoreCADGrids", resourceCulture);
            }
        }
        
        public static string WIN_RestoreDockLayout {
            get {
                return ResourceManager.GetString("WIN_RestoreDockLayout", resourceCulture);
            }
        }
        
        public static string WIN_RestoreFileTechnics {
            get {
                return ResourceManager.GetString("WIN_RestoreFileTechnics", resourceCulture);
            }
        }
        
        public static string WIN_RestoreWinGrids {
            get {
                return ResourceManager.GetString("WIN_RestoreWinGrids", resourceCulture);
            }
        }
        
        public static string WIN_Revisiona_progetto {
            get {
                return ResourceManager.GetString("WIN_Revisiona_progetto", resourceCulture);
            }
        }
        
        public static string WIN_RevitApplication {
            get {
                return ResourceManager.GetString("WIN_RevitApplication", resourceCulture);
            }
        }
        
        public static string WIN_RfaConfiguration {
            get {
                return ResourceManager.GetString("WIN_RfaConfiguration", resourceCulture);
            }
        }
        
        public static string WIN_RfaType {
            get {
                return ResourceManager.GetString("WIN_RfaType", resourceCulture);
            }
        }
        
        public static string WIN_Ricalcolo_offerta {
            get {
                return ResourceManager.GetString("WIN_Ricalcolo_offerta", resourceCulture);
            }
        }
        
        public static string WIN_Ricarica_griglia {
            get {
                return ResourceManager.GetString("WIN_Ricarica_griglia", resourceCulture);
            }
        }
        
        public static string WIN_Ricarica_preferenze_utente {
            get {
                return ResourceManager.GetString("WIN_Ricarica_preferenze_utente", resourceCulture);
            }
        }
        
        public static string WIN_Ricerca_avanzata {
            get {
                return ResourceManager.GetString("WIN_Ricerca_avanzata", resourceCulture);
            }
        }
        
        public static string WIN_Ricerca_avanzata_2 {
            get {
                return ResourceManager.GetString("WIN_Ricerca_avanzata_2", resourceCulture);
            }
        }
        
        public static string WIN_Ricerca_listino {
            get {
                return ResourceManager.GetString("WIN_Ricerca_listino", resourceCulture);
            }
        }
        
        public static string WIN_Rif_cliente {
            get {
                return ResourceManager.GetString("WIN_Rif_cliente", resourceCulture);
            }
        }
        
        public static string WIN_Rif_interno {
            get {
                return ResourceManager.GetString("WIN_Rif_interno", resourceCulture);
            }
        }
        
        public static string WIN_Riga {
            get {
                return ResourceManager.GetString("WIN_Riga", resourceCulture);
            }
        }
        
        public static string WIN_Riga_Per_Allaccio {
            get {
                return ResourceManager.GetString("WIN_Riga_Per_Allaccio", resourceCulture);
            }
        }
        
        public static string WIN_Riga_Per_Articolo {
            get {
                return ResourceManager.GetString("WIN_Riga_Per_Articolo", resourceCulture);
            }
        }
        
        public static string WIN_Rimuovi {
            get {
                return ResourceManager.GetString("WIN_Rimuovi", resourceCulture);
            }
        }
        
        public static string WIN_Rimuovi_ListingoOfferta {
            get {
                return ResourceManager.GetString("WIN_Rimuovi_ListingoOfferta", resourceCulture);
            }
        }
        
        public static string WIN_Rinumera_posizioni {
            get {
                return ResourceManager.GetString("WIN_Rinumera_posizioni", resourceCulture);
            }
        }
        
        public static string WIN_Rinumera_posizioni_zone {
            get {
                return ResourceManager.GetString("WIN_Rinumera_posizioni_zone", resourceCulture);
            }
        }
        
        public static string WIN_RiparaOfferta {
            get {
                return ResourceManager.GetString("WIN_RiparaOfferta", resourceCulture);
            }
        }
        
        public static string WIN_RMCResetPosizioni {
            get {
                return ResourceManager.GetString("WIN_RMCResetPosizioni", resourceCulture);
            }
        }
        
        public static string WIN_RoundingShort {
            get {
                return ResourceManager.GetString("WIN_RoundingShort", resourceCulture);
            }
        }
        
        public static string WIN_RowReferences {
            get {
                return ResourceManager.GetString("WIN_RowReferences", resourceCulture);
            }
        }
        
        public static string WIN_RowsFile {
            get {
                return ResourceManager.GetString("WIN_RowsFile", resourceCulture);
            }
        }
        
        public static string WIN_RowType {
            get {
                return ResourceManager.GetString("WIN_RowType", resourceCulture);
            }
        }
        
        public static string WIN_RowWithNoItem {
            get {
                return ResourceManager.GetString("WIN_RowWithNoItem", resourceCulture);
            }
        }
        
        public static string WIN_RPT_Maggiorazione_Riservata {
            get {
                return ResourceManager.GetString("WIN_RPT_Maggiorazione_Riservata", resourceCulture);
            }
        }
        
        public static string WIN_RPT_Sconto_Riservato {
            get {
                return ResourceManager.GetString("WIN_RPT_Sconto_Riservato", resourceCulture);
            }
        }
        
        public static string WIN_RunCommandAfterExport {
            get {
                return ResourceManager.GetString("WIN_RunCommandAfterExport", resourceCulture);
            }
        }
        
        public static string WIN_Sales_Analysis {
            get {
                return ResourceManager.GetString("WIN_Sales_Analysis", resourceCulture);
            }
        }
        
        public static string WIN_SalesForceSync {
            get {
                return ResourceManager.GetString("WIN_SalesForceSync", resourceCulture);
            }
        }
        
        public static string WIN_Salva {
            get {
                return ResourceManager.GetString("WIN_Salva", resourceCulture);
            }
        }
        
        public static string WIN_Salva_Con_Nome {
            get {
                return ResourceManager.GetString("WIN_Salva_Con_Nome", resourceCulture);
            }
        }
        
        public static string WIN_SalvaAnagrafica {
            get {
                return ResourceManager.GetString("WIN_SalvaAnagrafica", resourceCulture);
            }
        }
        
        public static string WIN_SalvaDaMicroServer {
            get {
                return ResourceManager.GetString("WIN_SalvaDaMicroServer", resourceCulture);
            }
        }
        
        public static string WIN_SalvaNVersioni {
            get {
                return ResourceManager.GetString("WIN_SalvaNVersioni", resourceCulture);
            }
        }
        
        public static string WIN_Sample {
            get {
                return ResourceManager.GetString("WIN_Sample", resourceCulture);
            }
        }
        
        public static string WIN_SaveAsNewLayout {
            get {
                return ResourceManager.GetString("WIN_SaveAsNewLayout", resourceCulture);
            }
        }
        
        public static string WIN_SaveAsTemplate {
            get {
                return ResourceManager.GetString("WIN_SaveAsTemplate", resourceCulture);
            }
        }
        
        public static string WIN_SaveAsXLSX {
            get {
                return ResourceManager.GetString("WIN_SaveAsXLSX", resourceCulture);
            }
        }
        
        public static string WIN_SaveChangesToOptions {
            get {
                return ResourceManager.GetString("WIN_SaveChangesToOptions", resourceCulture);
            }
        }
        
        public static string WIN_SaveChangesToTheOffer {
            get {
                return ResourceManager.GetString("WIN_SaveChangesToTheOffer", resourceCulture);
            }
        }
        
        public static string WIN_SaveChangesToTheRow {
            get {
                return ResourceManager.GetString("WIN_SaveChangesToTheRow", resourceCulture);
            }
        }
        
        public static string WIN_SaveEdit {
            get {
                return ResourceManager.GetString("WIN_SaveEdit", resourceCulture);
            }
        }
        
        public static string WIN_SaveFileTechnics {
            get {
                return ResourceManager.GetString("WIN_SaveFileTechnics", resourceCulture);
            }
        }
        
        public static string WIN_SaveLayout {
            get {
                return ResourceManager.GetString("WIN_SaveLayout", resourceCulture);
            }
        }
        
        public static string WIN_SaveSettings {
            get {
                return ResourceManager.GetString("WIN_SaveSettings", resourceCulture);
            }
        }
        
        public static string WIN_Scadenza_consegna_offerta {
            get {
                return ResourceManager.GetString("WIN_Scadenza_consegna_offerta", resourceCulture);
            }
        }
        
        public static string WIN_ScaffaleAlternativo {
            get {
                return ResourceManager.GetString("WIN_ScaffaleAlternativo", resourceCulture);
            }
        }
        
        public static string WIN_ScaffaleAlternativoSpeciale {
            get {
                return ResourceManager.GetString("WIN_ScaffaleAlternativoSpeciale", resourceCulture);
            }
        }
        
        public static string WIN_ScaffaleEsistente {
            get {
                return ResourceManager.GetString("WIN_ScaffaleEsistente", resourceCulture);
            }
        }
        
        public static string WIN_ScaffaleOpzionale {
            get {
                return ResourceManager.GetString("WIN_ScaffaleOpzionale", resourceCulture);
            }
        }
        
        public static string WIN_ScaffaleOpzionaleSpeciale {
            get {
                return ResourceManager.GetString("WIN_ScaffaleOpzionaleSpeciale", resourceCulture);
            }
        }
        
        public static string WIN_ScaffaleSpeciale {
            get {
                return ResourceManager.GetString("WIN_ScaffaleSpeciale", resourceCulture);
            }
        }
        
        public static string WIN_ScaffaliNonPresenti {
            get {
                return ResourceManager.GetString("WIN_ScaffaliNonPresenti", resourceCulture);
            }
        }
        
        public static string WIN_ScegliereBrandProfondita {
            get {
                return ResourceManager.GetString("WIN_ScegliereBrandProfondita", resourceCulture);
            }
        }
        
        public static string WIN_ScegliereNumeroParti {
            get {
                return ResourceManager.GetString("WIN_ScegliereNumeroParti", resourceCulture);
            }
        }
        
        public static string WIN_SceltaAccessorio {
            get {
                return ResourceManager.GetString("WIN_SceltaAccessorio", resourceCulture);
            }
        }
        
        public static string WIN_ScontiMaggiorazioniForzati {
            get {
                return ResourceManager.GetString("WIN_ScontiMaggiorazioniForzati", resourceCulture);
            }
        }
        
        public static string WIN_ScontoCassa {
            get {
                return ResourceManager.GetString("WIN_ScontoCassa", resourceCulture);
            }
        }
        
        public static string WIN_sCoO_Type {
            get {
                return ResourceManager.GetString("WIN_sCoO_Type", resourceCulture);
            }
        }
        
        public static string WIN_Sdi {
            get {
                return ResourceManager.GetString("WIN_Sdi", resourceCulture);
            }
        }
        
        public static string WIN_Search {
            get {
                return ResourceManager.GetString("WIN_Search", resourceCulture);
            }
        }
        
        public static string WIN_SearchOffers {
            get {
                return ResourceManager.GetString("WIN_SearchOffers", resourceCulture);
            }
        }
        
        public static string WIN_SectionAlreadyAssociated {
            get {
                return ResourceManager.GetString("WIN_SectionAlreadyAssociated", resourceCulture);
            }
        }
        
        public static string WIN_SelectATemplateDots {
            get {
                return ResourceManager.GetString("WIN_SelectATemplateDots", resourceCulture);
            }
        }
        
        public static string WIN_SelectConnectionsConfigurationApplication {
            get {
                return ResourceManager.GetString("WIN_SelectConnectionsConfigurationApplication", resourceCulture);
            }
        }
        
        public static string WIN_SelectedConfigurations {
            get {
                return ResourceManager.GetString("WIN_SelectedConfigurations", resourceCulture);
            }
        }
        
        public static string WIN_SelectedListDeleted {
            get {
                return ResourceManager.GetString("WIN_SelectedListDeleted", resourceCulture);
            }
        }
        
        public static string WIN_SelectedProgramNotFound {
            get {
                return ResourceManager.GetString("WIN_SelectedProgramNotFound", resourceCulture);
            }
        }
        
        public static string WIN_SelectedTemplate {
            get {
                return ResourceManager.GetString("WIN_SelectedTemplate", resourceCulture);
            }
        }
        
        public static string WIN_SelectPriceList {
            get {
                return ResourceManager.GetString("WIN_SelectPriceList", resourceCulture);
            }
        }
        
        public static string WIN_SelectQuote {
            get {
                return ResourceManager.GetString("WIN_SelectQuote", resourceCulture);
            }
        }
        
        public static string WIN_SelectSomeRows {
            get {
                return ResourceManager.GetString("WIN_SelectSomeRows", resourceCulture);
            }
        }
        
        public static string WIN_Seleziona_Cliente {
            get {
                return ResourceManager.GetString("WIN_Seleziona_Cliente", resourceCulture);
            }
        }
        
        public static string WIN_Seleziona_Non_Forzate {
            get {
                return ResourceManager.GetString("WIN_Seleziona_Non_Forzate", resourceCulture);
            }
        }
        
        public static string WIN_Seleziona_Tutto {
            get {
                return ResourceManager.GetString("WIN_Seleziona_Tutto", resourceCulture);
            }
        }
        
        public static string WIN_SelezionaModello {
            get {
                return ResourceManager.GetString("WIN_SelezionaModello", resourceCulture);
            }
        }
        
        public static string WIN_SelezionareGruppiRighe {
            get {
                return ResourceManager.GetString("WIN_SelezionareGruppiRighe", resourceCulture);
            }
        }
        
        public static string WIN_SelezionaStile {
            get {
                return ResourceManager.GetString("WIN_SelezionaStile", resourceCulture);
            }
        }
        
        public static string WIN_Selezione_Cliente {
            get {
                return ResourceManager.GetString("WIN_Selezione_Cliente", resourceCulture);
            }
        }
        
        public static string WIN_Selezione_manuale {
            get {
                return ResourceManager.GetString("WIN_Selezione_manuale", resourceCulture);
            }
        }
        
        public static string WIN_SelezioneBlocchi {
            get {
                return ResourceManager.GetString("WIN_SelezioneBlocchi", resourceCulture);
            }
        }
        
        public static string WIN_SelezioneColoreRigheNonAListino {
            get {
                return ResourceManager.GetString("WIN_SelezioneColoreRigheNonAListino", resourceCulture);
            }
        }
        
        public static string WIN_SelezioneColoreRigheNonInAnagrafica {
            get {
                return ResourceManager.GetString("WIN_SelezioneColoreRigheNonInAnagrafica", resourceCulture);
            }
        }
        
        public static string WIN_SendMail {
            get {
                return ResourceManager.GetString("WIN_SendMail", resourceCulture);
            }
        }
        
        public static string WIN_SendMailError {
            get {
                return ResourceManager.GetString("WIN_SendMailError", resourceCulture);
            }
        }
        
        public static string WIN_SendToHelpDesk {
            get {
                return ResourceManager.GetString("WIN_SendToHelpDesk", resourceCulture);
            }
        }
        
        public static string WIN_SenzaZona {
            get {
                return ResourceManager.GetString("WIN_SenzaZona", resourceCulture);
            }
        }
        
        public static string WIN_Separatore {
            get {
                return ResourceManager.GetString("WIN_Separatore", resourceCulture);
            }
        }
        
        public static string WIN_Server {
            get {
                return ResourceManager.GetString("WIN_Server", resourceCulture);
            }
        }
        
        public static string WIN_ServerDimension {
            get {
                return ResourceManager.GetString("WIN_ServerDimension", resourceCulture);
            }
        }
        
        public static string WIN_SetAsFavorite {
            get {
                return ResourceManager.GetString("WIN_SetAsFavorite", resourceCulture);
            }
        }
        
        public static string WIN_Settings {
            get {
                return ResourceManager.GetString("WIN_Settings", resourceCulture);
            }
        }
        
        public static string WIN_SettingsTest {
            get {
                return ResourceManager.GetString("WIN_SettingsTest", resourceCulture);
            }
        }
        
        public static string WIN_SetVisible {
            get {
                return ResourceManager.GetString("WIN_SetVisible", resourceCulture);
            }
        }
        
        public static string WIN_Sezioni {
            get {
                return ResourceManager.GetString("WIN_Sezioni", resourceCulture);
            }
        }
        
        public static string WIN_Sfoglia {
            get {
                return ResourceManager.GetString("WIN_Sfoglia", resourceCulture);
            }
        }
        
        public static string WIN_ShelfEditor {
            get {
                return ResourceManager.GetString("WIN_ShelfEditor", resourceCulture);
            }
        }
        
        public static string WIN_ShortDescriptionZone {
            get {
                return ResourceManager.GetString("WIN_ShortDescriptionZone", resourceCulture);
            }
        }
        
        public static string WIN_ShowAllColumns {
            get {
                return ResourceManager.GetString("WIN_ShowAllColumns", resourceCulture);
            }
        }
        
        public static string WIN_ShowBranch {
            get {
                return ResourceManager.GetString("WIN_ShowBranch", resourceCulture);
            }
        }
        
        public static string WIN_ShowHiddenOffers {
            get {
                return ResourceManager.GetString("WIN_ShowHiddenOffers", resourceCulture);
            }
        }
        
        public static string WIN_ShowOfferGrid {
            get {
                return ResourceManager.GetString("WIN_ShowOfferGrid", resourceCulture);
            }
        }
        
        public static string WIN_ShowOnlyClosedOffers {
            get {
                return ResourceManager.GetString("WIN_ShowOnlyClosedOffers", resourceCulture);
            }
        }
        
        public static string WIN_ShowOnStartup {
            get {
                return ResourceManager.GetString("WIN_ShowOnStartup", resourceCulture);
            }
        }
        
        public static string WIN_Sicurezza {
            get {
                return ResourceManager.GetString("WIN_Sicurezza", resourceCulture);
            }
        }
        
        public static string WIN_Sigla {
            get {
                return ResourceManager.GetString("WIN_Sigla", resourceCulture);
            }
        }
        
        public static string WIN_Sincronizza_dati {
            get {
                return ResourceManager.GetString("WIN_Sincronizza_dati", resourceCulture);
            }
        }
        
        public static string WIN_Sincronizza_MicroServer {
            get {
                return ResourceManager.GetString("WIN_Sincronizza_MicroServer", resourceCulture);
            }
        }
        
        public static string WIN_Sito_Amministrazione {
            get {
                return ResourceManager.GetString("WIN_Sito_Amministrazione", resourceCulture);
            }
        }
        
        public static string WIN_Small {
            get {
                return ResourceManager.GetString("WIN_Small", resourceCulture);
            }
        }
        
        public static string WIN_SMTP {
            get {
                return ResourceManager.GetString("WIN_SMTP", resourceCulture);
            }
        }
        
        public static string WIN_Solo_Lettura {
            get {
                return ResourceManager.GetString("WIN_Solo_Lettura", resourceCulture);
            }
        }
        
        public static string WIN_Solo_Prezzi_Listino_Originali {
            get {
                return ResourceManager.GetString("WIN_Solo_Prezzi_Listino_Originali", resourceCulture);
            }
        }
        
        public static string WIN_SommatoriaVal {
            get {
                return ResourceManager.GetString("WIN_SommatoriaVal", resourceCulture);
            }
        }
        
        public static string WIN_SostituzioneProtezione {
            get {
                return ResourceManager.GetString("WIN_SostituzioneProtezione", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_ColdRoom {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_ColdRoom", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_ColdRoomCustom {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_ColdRoomCustom", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_CustomHood {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_CustomHood", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_CustomWallMountedHood {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_CustomWallMountedHood", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_FloorGrateCentralCustom {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_FloorGrateCentralCustom", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_FloorGrateCentralStandard {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_FloorGrateCentralStandard", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_FloorGrateLateralCustom {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_FloorGrateLateralCustom", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_FloorGrateLateralStandard {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_FloorGrateLateralStandard", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_Hood {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_Hood", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_Nothing {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_Nothing", resourceCulture);
            }
        }
        
        public static string WIN_SottoTipoArticoloView_WallMountedHood {
            get {
                return ResourceManager.GetString("WIN_SottoTipoArticoloView_WallMountedHood", resourceCulture);
            }
        }
        
        public static string WIN_SpecialProcessing {
            get {
                return ResourceManager.GetString("WIN_SpecialProcessing", resourceCulture);
            }
        }
        
        public static string WIN_SpostaGiu {
            get {
                return ResourceManager.GetString("WIN_SpostaGiu", resourceCulture);
            }
        }
        
        public static string WIN_SpostamentoPreferitoNonDisponibile {
            get {
                return ResourceManager.GetString("WIN_SpostamentoPreferitoNonDisponibile", resourceCulture);
            }
        }
        
        public static string WIN_SpostaRiga {
            get {
                return ResourceManager.GetString("WIN_SpostaRiga", resourceCulture);
            }
        }
        
        public static string WIN_SpostaSu {
            get {
                return ResourceManager.GetString("WIN_SpostaSu", resourceCulture);
            }
        }
        
        public static string WIN_SSL {
            get {
                return ResourceManager.GetString("WIN_SSL", resourceCulture);
            }
        }
        
        public static string WIN_Stampa {
            get {
                return ResourceManager.GetString("WIN_Stampa", resourceCulture);
            }
        }
    }
}
