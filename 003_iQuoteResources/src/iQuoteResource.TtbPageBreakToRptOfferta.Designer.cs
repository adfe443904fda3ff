namespace iQuoteResources {
    public partial class iQuoteResource {
        
        public static string TTB_PageBreakZones {
            get {
                return ResourceManager.GetString("TTB_PageBreakZones", resourceCulture);
            }
        }
        
        public static string TTB_PasteRow {
            get {
                return ResourceManager.GetString("TTB_PasteRow", resourceCulture);
            }
        }
        
        public static string TTB_Picture {
            get {
                return ResourceManager.GetString("TTB_Picture", resourceCulture);
            }
        }
        
        public static string TTB_Picture1FirstPages {
            get {
                return ResourceManager.GetString("TTB_Picture1FirstPages", resourceCulture);
            }
        }
        
        public static string TTB_Picture2FirstPages {
            get {
                return ResourceManager.GetString("TTB_Picture2FirstPages", resourceCulture);
            }
        }
        
        public static string TTB_PncAlias {
            get {
                return ResourceManager.GetString("TTB_PncAlias", resourceCulture);
            }
        }
        
        public static string TTB_Position {
            get {
                return ResourceManager.GetString("TTB_Position", resourceCulture);
            }
        }
        
        public static string TTB_PositionTotal {
            get {
                return ResourceManager.GetString("TTB_PositionTotal", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ButonSendMail {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ButonSendMail", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ButtonbuttonCadTemplatePath {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ButtonbuttonCadTemplatePath", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ButtonbuttonLocalDataPath {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ButtonbuttonLocalDataPath", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckBoxSearchTechnicsInDefaultLanguage {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckBoxSearchTechnicsInDefaultLanguage", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckBoxUseOfferRowData {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckBoxUseOfferRowData", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditActiveUtentePassword {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditActiveUtentePassword", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditAutoCheckin {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditAutoCheckin", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditAutoNumAccessoriDefault {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditAutoNumAccessoriDefault", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditColorRowLabel {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditColorRowLabel", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditCustomizeAgency {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditCustomizeAgency", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditDefConnConf {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditDefConnConf", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditEnableCustomMail {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditEnableCustomMail", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditExpandDiscounts {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditExpandDiscounts", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditIsEsploraViewDefault {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditIsEsploraViewDefault", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditMissingDataOnCustomItems {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditMissingDataOnCustomItems", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditRecalcSpecials {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditRecalcSpecials", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditToolTipLibreria {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditToolTipLibreria", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditUseDefaultMail {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditUseDefaultMail", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditUseLocalHelpFile {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditUseLocalHelpFile", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditUseServerCurrency {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditUseServerCurrency", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_CheckEditUseSSL {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_CheckEditUseSSL", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_colorNoItemPicker {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_colorNoItemPicker", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_colorNotListinoPicker {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_colorNotListinoPicker", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_colorNotRegistryPicker {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_colorNotRegistryPicker", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxArrotondamento {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxArrotondamento", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxAutoCadApplication {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxAutoCadApplication", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxConfigurazioneUnitaMisura {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxConfigurazioneUnitaMisura", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxCurrentLingua {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxCurrentLingua", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxCurrentLinguaOfferta {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxCurrentLinguaOfferta", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxCurrentTema {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxCurrentTema", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxDecimalNumberUM {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxDecimalNumberUM", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxFractionPrecision {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxFractionPrecision", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxNumeroDecimali {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxNumeroDecimali", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboboxRevitApplication {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboboxRevitApplication", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_ComboBoxValute {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_ComboBoxValute", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_PasswordBoxEditPassword {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_PasswordBoxEditPassword", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_TextEditCadTemplatePath {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_TextEditCadTemplatePath", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_TextEditCodiceAgenzia {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_TextEditCodiceAgenzia", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_TextEditCustomMail {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_TextEditCustomMail", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_TextEditIVADefault {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_TextEditIVADefault", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_TextEditLocalDataPath {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_TextEditLocalDataPath", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_TextEditPort {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_TextEditPort", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_TextEditSMTP {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_TextEditSMTP", resourceCulture);
            }
        }
        
        public static string TTB_PreferenzeUtenteView_TextEditTestMail {
            get {
                return ResourceManager.GetString("TTB_PreferenzeUtenteView_TextEditTestMail", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_AddFavoriteAfter {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_AddFavoriteAfter", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_AddFavoriteAtEnd {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_AddFavoriteAtEnd", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_AddFavoriteBefore {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_AddFavoriteBefore", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_AddFavoriteInside {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_AddFavoriteInside", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_AddFolderAfter {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_AddFolderAfter", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_AddFolderAtEnd {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_AddFolderAtEnd", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_AddFolderBefore {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_AddFolderBefore", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_AddFolderInside {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_AddFolderInside", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_AddInOffer {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_AddInOffer", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_ButtonAddFavorite {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_ButtonAddFavorite", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_ButtonAddSection {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_ButtonAddSection", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_CleanLocations {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_CleanLocations", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_DeleteNavigazione {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_DeleteNavigazione", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_DuplicaPreferito {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_DuplicaPreferito", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_EditButton {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_EditButton", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_EditOffertaButton {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_EditOffertaButton", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_OpenDetails {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_OpenDetails", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_RefreshButton {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_RefreshButton", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_Save {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_Save", resourceCulture);
            }
        }
        
        public static string TTB_PreferitiView_UpdateInfo {
            get {
                return ResourceManager.GetString("TTB_PreferitiView_UpdateInfo", resourceCulture);
            }
        }
        
        public static string TTB_PreferitoFolderWindow_ButtonAccetta {
            get {
                return ResourceManager.GetString("TTB_PreferitoFolderWindow_ButtonAccetta", resourceCulture);
            }
        }
        
        public static string TTB_PreferitoFolderWindow_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTB_PreferitoFolderWindow_ButtonAnnulla", resourceCulture);
            }
        }
        
        public static string TTB_PreferitoFolderWindow_TextEditNomeCartella {
            get {
                return ResourceManager.GetString("TTB_PreferitoFolderWindow_TextEditNomeCartella", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_ExpandDiscount {
            get {
                return ResourceManager.GetString("TTB_PrezziView_ExpandDiscount", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_RadioButtonradioCosto {
            get {
                return ResourceManager.GetString("TTB_PrezziView_RadioButtonradioCosto", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_RadioButtonradioListino {
            get {
                return ResourceManager.GetString("TTB_PrezziView_RadioButtonradioListino", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_RadioButtonradioMargine {
            get {
                return ResourceManager.GetString("TTB_PrezziView_RadioButtonradioMargine", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditArrotondamento {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditArrotondamento", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditMaggiorazione1 {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditMaggiorazione1", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditMaggiorazione2 {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditMaggiorazione2", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditMaggiorazione3 {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditMaggiorazione3", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditMaggiorazioneArticoloSpeciale {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditMaggiorazioneArticoloSpeciale", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditMargineAcquisto {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditMargineAcquisto", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditMargineVendita {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditMargineVendita", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditQuantita {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditQuantita", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditQuantitaAggiuntivaAccessori {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditQuantitaAggiuntivaAccessori", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditQuantitaEx {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditQuantitaEx", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditSconto1 {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditSconto1", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditSconto2 {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditSconto2", resourceCulture);
            }
        }
        
        public static string TTB_PrezziView_TextEditSconto3 {
            get {
                return ResourceManager.GetString("TTB_PrezziView_TextEditSconto3", resourceCulture);
            }
        }
        
        public static string TTB_ProprietaView_AddPropertyButton {
            get {
                return ResourceManager.GetString("TTB_ProprietaView_AddPropertyButton", resourceCulture);
            }
        }
        
        public static string TTB_ProprietaView_DeletePropertyButton {
            get {
                return ResourceManager.GetString("TTB_ProprietaView_DeletePropertyButton", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_ButtonCancel {
            get {
                return ResourceManager.GetString("TTB_ProxyView_ButtonCancel", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_ButtonConfirm {
            get {
                return ResourceManager.GetString("TTB_ProxyView_ButtonConfirm", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_CheckEditRequiresAutentication {
            get {
                return ResourceManager.GetString("TTB_ProxyView_CheckEditRequiresAutentication", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_CheckEditRestoreCADGrids {
            get {
                return ResourceManager.GetString("TTB_ProxyView_CheckEditRestoreCADGrids", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_CheckEditRestoreUsersLayout {
            get {
                return ResourceManager.GetString("TTB_ProxyView_CheckEditRestoreUsersLayout", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_CheckEditRestoreUsersSettings {
            get {
                return ResourceManager.GetString("TTB_ProxyView_CheckEditRestoreUsersSettings", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_CheckEditRestoreWinGrids {
            get {
                return ResourceManager.GetString("TTB_ProxyView_CheckEditRestoreWinGrids", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_CheckEditUseDefaultProxy {
            get {
                return ResourceManager.GetString("TTB_ProxyView_CheckEditUseDefaultProxy", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_CheckEditUseProxy {
            get {
                return ResourceManager.GetString("TTB_ProxyView_CheckEditUseProxy", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_PasswordBoxEditPassword {
            get {
                return ResourceManager.GetString("TTB_ProxyView_PasswordBoxEditPassword", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_TextEditProxyServer {
            get {
                return ResourceManager.GetString("TTB_ProxyView_TextEditProxyServer", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_TextEditProxyServerPort {
            get {
                return ResourceManager.GetString("TTB_ProxyView_TextEditProxyServerPort", resourceCulture);
            }
        }
        
        public static string TTB_ProxyView_TextEditUsername {
            get {
                return ResourceManager.GetString("TTB_ProxyView_TextEditUsername", resourceCulture);
            }
        }
        
        public static string TTB_RefreshPreview {
            get {
                return ResourceManager.GetString("TTB_RefreshPreview", resourceCulture);
            }
        }
        
        public static string TTB_ReloadGrid {
            get {
                return ResourceManager.GetString("TTB_ReloadGrid", resourceCulture);
            }
        }
        
        public static string TTB_RenumPos_ButtonbiAccept {
            get {
                return ResourceManager.GetString("TTB_RenumPos_ButtonbiAccept", resourceCulture);
            }
        }
        
        public static string TTB_RenumPos_ButtonbiCancel {
            get {
                return ResourceManager.GetString("TTB_RenumPos_ButtonbiCancel", resourceCulture);
            }
        }
        
        public static string TTB_RenumPos_ButtonFindPosGlobal {
            get {
                return ResourceManager.GetString("TTB_RenumPos_ButtonFindPosGlobal", resourceCulture);
            }
        }
        
        public static string TTB_RenumPos_ButtonFindPosZone {
            get {
                return ResourceManager.GetString("TTB_RenumPos_ButtonFindPosZone", resourceCulture);
            }
        }
        
        public static string TTB_RenumPos_CheckEditNumerazioneCostante {
            get {
                return ResourceManager.GetString("TTB_RenumPos_CheckEditNumerazioneCostante", resourceCulture);
            }
        }
        
        public static string TTB_RenumPos_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("TTB_RenumPos_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        public static string TTB_RenumPos_TextEditPrefisso {
            get {
                return ResourceManager.GetString("TTB_RenumPos_TextEditPrefisso", resourceCulture);
            }
        }
        
        public static string TTB_RenumPos_TextEditStartPosition {
            get {
                return ResourceManager.GetString("TTB_RenumPos_TextEditStartPosition", resourceCulture);
            }
        }
        
        public static string TTB_RenumPos_TextEditSuffisso {
            get {
                return ResourceManager.GetString("TTB_RenumPos_TextEditSuffisso", resourceCulture);
            }
        }
        
        public static string TTB_ReportPreview {
            get {
                return ResourceManager.GetString("TTB_ReportPreview", resourceCulture);
            }
        }
        
        public static string TTB_ReservedDiscount {
            get {
                return ResourceManager.GetString("TTB_ReservedDiscount", resourceCulture);
            }
        }
        
        public static string TTB_RfaConfigurationWindow_txtRfaType {
            get {
                return ResourceManager.GetString("TTB_RfaConfigurationWindow_txtRfaType", resourceCulture);
            }
        }
        
        public static string TTB_RptCatalogoSettingsWindow_ButtonCancel {
            get {
                return ResourceManager.GetString("TTB_RptCatalogoSettingsWindow_ButtonCancel", resourceCulture);
            }
        }
        
        public static string TTB_RptCatalogoSettingsWindow_buttonCustomReports {
            get {
                return ResourceManager.GetString("TTB_RptCatalogoSettingsWindow_buttonCustomReports", resourceCulture);
            }
        }
        
        public static string TTB_RptCatalogoSettingsWindow_ButtonRefresh {
            get {
                return ResourceManager.GetString("TTB_RptCatalogoSettingsWindow_ButtonRefresh", resourceCulture);
            }
        }
        
        public static string TTB_RptCatalogoSettingsWindow_ButtonSave {
            get {
                return ResourceManager.GetString("TTB_RptCatalogoSettingsWindow_ButtonSave", resourceCulture);
            }
        }
        
        public static string TTB_RptCatalogoSettingsWindow_ButtonSaveAndClose {
            get {
                return ResourceManager.GetString("TTB_RptCatalogoSettingsWindow_ButtonSaveAndClose", resourceCulture);
            }
        }
        
        public static string TTB_RptCatalogoSettingsWindow_colorEditColoreLinea {
            get {
                return ResourceManager.GetString("TTB_RptCatalogoSettingsWindow_colorEditColoreLinea", resourceCulture);
            }
        }
        
        public static string TTB_RptCatalogoSettingsWindow_colorEditColoreSfondoTitoli {
            get {
                return ResourceManager.GetString("TTB_RptCatalogoSettingsWindow_colorEditColoreSfondoTitoli", resourceCulture);
            }
        }
        
        public static string TTB_RptCatalogoSettingsWindow_comboboxEditReportFont {
            get {
                return ResourceManager.GetString("TTB_RptCatalogoSettingsWindow_comboboxEditReportFont", resourceCulture);
            }
        }
        
        public static string TTB_RptCatalogoSettingsWindow_ImageEditimg1 {
            get {
                return ResourceManager.GetString("TTB_RptCatalogoSettingsWindow_ImageEditimg1", resourceCulture);
            }
        }
        
        public static string TTB_RptInputBoxWindow_ButtonSave {
            get {
                return ResourceManager.GetString("TTB_RptInputBoxWindow_ButtonSave", resourceCulture);
            }
        }
        
        public static string TTB_RptInputBoxWindow_CheckEditIsPrivate {
            get {
                return ResourceManager.GetString("TTB_RptInputBoxWindow_CheckEditIsPrivate", resourceCulture);
            }
        }
        
        public static string TTB_RptInputBoxWindow_TextEditSettingsName {
            get {
                return ResourceManager.GetString("TTB_RptInputBoxWindow_TextEditSettingsName", resourceCulture);
            }
        }
        
        public static string TTB_RptManageSettings_ButtonClona {
            get {
                return ResourceManager.GetString("TTB_RptManageSettings_ButtonClona", resourceCulture);
            }
        }
        
        public static string TTB_RptManageSettings_ButtonDeleteTemplate {
            get {
                return ResourceManager.GetString("TTB_RptManageSettings_ButtonDeleteTemplate", resourceCulture);
            }
        }
        
        public static string TTB_RptManageSettings_ButtonEditTemplate {
            get {
                return ResourceManager.GetString("TTB_RptManageSettings_ButtonEditTemplate", resourceCulture);
            }
        }
        
        public static string TTB_RptManageSettings_ButtonExport {
            get {
                return ResourceManager.GetString("TTB_RptManageSettings_ButtonExport", resourceCulture);
            }
        }
        
        public static string TTB_RptManageSettings_ButtonImport {
            get {
                return ResourceManager.GetString("TTB_RptManageSettings_ButtonImport", resourceCulture);
            }
        }
        
        public static string TTB_RptManageSettings_ButtonNewTemplate {
            get {
                return ResourceManager.GetString("TTB_RptManageSettings_ButtonNewTemplate", resourceCulture);
            }
        }
        
        public static string TTB_RptManageSettings_ButtonRenameTemplate {
            get {
                return ResourceManager.GetString("TTB_RptManageSettings_ButtonRenameTemplate", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_buttonAgreement {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_buttonAgreement", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_ButtonAnnulla", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_buttonCustomReports {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_buttonCustomReports", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_ButtonRefresh {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_ButtonRefresh", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_ButtonSalva {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_ButtonSalva", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_ButtonSalvaeChiudi {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_ButtonSalvaeChiudi", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_checkBoxArticoliEsistenti {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxArticoliEsistenti", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_checkBoxAutoscaleEnabled {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxAutoscaleEnabled", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_checkBoxCatalogueIndex {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxCatalogueIndex", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_checkBoxCliente {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxCliente", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_checkBoxCodice {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxCodice", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_checkBoxCondizioniVendita {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxCondizioniVendita", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_checkBoxCostiAggiuntivi {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxCostiAggiuntivi", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_checkBoxDatiTecnici {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxDatiTecnici", resourceCulture);
            }
        }
        
        public static string TTB_RptOffertaSettingsWindow_checkBoxDescrizBreve {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxDescrizBreve", resourceCulture);
            }
        }
    }
}
