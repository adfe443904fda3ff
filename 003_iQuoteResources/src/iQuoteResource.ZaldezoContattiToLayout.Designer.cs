namespace iQuoteResources {
    public partial class iQuoteResource {
        
        public static string ZALDEZO_ContattiView_TextEditEmail {
            get {
                return ResourceManager.GetString("ZALDEZO_ContattiView_TextEditEmail", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ContattiView_TextEditNominativo {
            get {
                return ResourceManager.GetString("ZALDEZO_ContattiView_TextEditNominativo", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ContattiView_TextEditTelefax {
            get {
                return ResourceManager.GetString("ZALDEZO_ContattiView_TextEditTelefax", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ContattiView_TextEditTelefono {
            get {
                return ResourceManager.GetString("ZALDEZO_ContattiView_TextEditTelefono", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CopiaArticoloLibreriaWindow_ButtonAnnulla {
            get {
                return ResourceManager.GetString("ZALDEZO_CopiaArticoloLibreriaWindow_ButtonAnnulla", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CopiaArticoloLibreriaWindow_ButtonConferma {
            get {
                return ResourceManager.GetString("ZALDEZO_CopiaArticoloLibreriaWindow_ButtonConferma", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CopiaArticoloLibreriaWindow_CheckEditCopiaAccessori {
            get {
                return ResourceManager.GetString("ZALDEZO_CopiaArticoloLibreriaWindow_CheckEditCopiaAccessori", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CopyRow {
            get {
                return ResourceManager.GetString("ZALDEZO_CopyRow", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CostiAggiuntiviView_AggiungiCostoAggiuntivo {
            get {
                return ResourceManager.GetString("ZALDEZO_CostiAggiuntiviView_AggiungiCostoAggiuntivo", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CostiAggiuntiviView_EliminaCostoAggiuntivo {
            get {
                return ResourceManager.GetString("ZALDEZO_CostiAggiuntiviView_EliminaCostoAggiuntivo", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CrashReport_ButtonSendReport {
            get {
                return ResourceManager.GetString("ZALDEZO_CrashReport_ButtonSendReport", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CrashReport_ButtonViewReportDetails {
            get {
                return ResourceManager.GetString("ZALDEZO_CrashReport_ButtonViewReportDetails", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CrashReport_textEditBody {
            get {
                return ResourceManager.GetString("ZALDEZO_CrashReport_textEditBody", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CrashReport_textEditEmail {
            get {
                return ResourceManager.GetString("ZALDEZO_CrashReport_textEditEmail", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CustomerPosition {
            get {
                return ResourceManager.GetString("ZALDEZO_CustomerPosition", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CustomTemplate {
            get {
                return ResourceManager.GetString("ZALDEZO_CustomTemplate", resourceCulture);
            }
        }
        
        public static string ZALDEZO_CutRow {
            get {
                return ResourceManager.GetString("ZALDEZO_CutRow", resourceCulture);
            }
        }
        
        public static string ZALDEZO_Date {
            get {
                return ResourceManager.GetString("ZALDEZO_Date", resourceCulture);
            }
        }
        
        public static string ZALDEZO_DatePosition {
            get {
                return ResourceManager.GetString("ZALDEZO_DatePosition", resourceCulture);
            }
        }
        
        public static string ZALDEZO_DocumentPreview_CheckEditAnteprimaAllegati {
            get {
                return ResourceManager.GetString("ZALDEZO_DocumentPreview_CheckEditAnteprimaAllegati", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ExportBrandOptions_ButtonAnnulla {
            get {
                return ResourceManager.GetString("ZALDEZO_ExportBrandOptions_ButtonAnnulla", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ExportBrandOptions_ButtonEsporta {
            get {
                return ResourceManager.GetString("ZALDEZO_ExportBrandOptions_ButtonEsporta", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ExportBrandOptions_CheckEditExportDwg {
            get {
                return ResourceManager.GetString("ZALDEZO_ExportBrandOptions_CheckEditExportDwg", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ExportBrandOptions_CheckEditExportFileTechnics {
            get {
                return ResourceManager.GetString("ZALDEZO_ExportBrandOptions_CheckEditExportFileTechnics", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ExportBrandOptions_CheckEditExportImages {
            get {
                return ResourceManager.GetString("ZALDEZO_ExportBrandOptions_CheckEditExportImages", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ExportBrandOptions_CheckEditExportRfa {
            get {
                return ResourceManager.GetString("ZALDEZO_ExportBrandOptions_CheckEditExportRfa", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ExportBrandOptions_PasswordBoxEditPassword {
            get {
                return ResourceManager.GetString("ZALDEZO_ExportBrandOptions_PasswordBoxEditPassword", resourceCulture);
            }
        }
        
        public static string ZALDEZO_FilterEditorWindow_ButtonbtnAnnulla {
            get {
                return ResourceManager.GetString("ZALDEZO_FilterEditorWindow_ButtonbtnAnnulla", resourceCulture);
            }
        }
        
        public static string ZALDEZO_FilterEditorWindow_ButtonbtnEsegui {
            get {
                return ResourceManager.GetString("ZALDEZO_FilterEditorWindow_ButtonbtnEsegui", resourceCulture);
            }
        }
        
        public static string ZALDEZO_FilterEditorWindow_ComboboxSelezionaQuery {
            get {
                return ResourceManager.GetString("ZALDEZO_FilterEditorWindow_ComboboxSelezionaQuery", resourceCulture);
            }
        }
        
        public static string ZALDEZO_FilterEditorWindow_Delete {
            get {
                return ResourceManager.GetString("ZALDEZO_FilterEditorWindow_Delete", resourceCulture);
            }
        }
        
        public static string ZALDEZO_FilterEditorWindow_SaveQuery {
            get {
                return ResourceManager.GetString("ZALDEZO_FilterEditorWindow_SaveQuery", resourceCulture);
            }
        }
        
        public static string ZALDEZO_FilterEditorWindow_SaveWithNameQuery {
            get {
                return ResourceManager.GetString("ZALDEZO_FilterEditorWindow_SaveWithNameQuery", resourceCulture);
            }
        }
        
        public static string ZALDEZO_FilterEditorWindow_SimbleButtonCancelButton {
            get {
                return ResourceManager.GetString("ZALDEZO_FilterEditorWindow_SimbleButtonCancelButton", resourceCulture);
            }
        }
        
        public static string ZALDEZO_FilterEditorWindow_SimpleButtonOkButton {
            get {
                return ResourceManager.GetString("ZALDEZO_FilterEditorWindow_SimpleButtonOkButton", resourceCulture);
            }
        }
        
        public static string ZALDEZO_FilterEditorWindow_TextEditQueryName {
            get {
                return ResourceManager.GetString("ZALDEZO_FilterEditorWindow_TextEditQueryName", resourceCulture);
            }
        }
        
        public static string ZALDEZO_Image1 {
            get {
                return ResourceManager.GetString("ZALDEZO_Image1", resourceCulture);
            }
        }
        
        public static string ZALDEZO_Image2 {
            get {
                return ResourceManager.GetString("ZALDEZO_Image2", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ImportaListinoView_ButtonAcceptBtn {
            get {
                return ResourceManager.GetString("ZALDEZO_ImportaListinoView_ButtonAcceptBtn", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ImportaListinoView_ButtonCancelBtn {
            get {
                return ResourceManager.GetString("ZALDEZO_ImportaListinoView_ButtonCancelBtn", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ImportaListinoView_ComboBoxEditListaBrand {
            get {
                return ResourceManager.GetString("ZALDEZO_ImportaListinoView_ComboBoxEditListaBrand", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ImportaListinoView_ComboBoxEditListaValute {
            get {
                return ResourceManager.GetString("ZALDEZO_ImportaListinoView_ComboBoxEditListaValute", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ImportaListinoView_DateEditExpiringDate {
            get {
                return ResourceManager.GetString("ZALDEZO_ImportaListinoView_DateEditExpiringDate", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ImportaListinoView_RadioButtonListinoCosto {
            get {
                return ResourceManager.GetString("ZALDEZO_ImportaListinoView_RadioButtonListinoCosto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_ImportaListinoView_RadioButtonListinoVendita {
            get {
                return ResourceManager.GetString("ZALDEZO_ImportaListinoView_RadioButtonListinoVendita", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_ButtonDeleteAddress {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_ButtonDeleteAddress", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_ButtonNewAddress {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_ButtonNewAddress", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_ComboboxTipiIndirizzo {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_ComboboxTipiIndirizzo", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_LookUpEditCountries {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_LookUpEditCountries", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_TextEditCap {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_TextEditCap", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_TextEditIndirizzo {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_TextEditIndirizzo", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_TextEditIntestazione {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_TextEditIntestazione", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_TextEditLocalita {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_TextEditLocalita", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_TextEditNominativo {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_TextEditNominativo", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_TextEditProvincia {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_TextEditProvincia", resourceCulture);
            }
        }
        
        public static string ZALDEZO_IndirizziView_TextEditSigla {
            get {
                return ResourceManager.GetString("ZALDEZO_IndirizziView_TextEditSigla", resourceCulture);
            }
        }
        
        public static string ZALDEZO_InsertPasswordWindow_ButtonbtnAnnulla {
            get {
                return ResourceManager.GetString("ZALDEZO_InsertPasswordWindow_ButtonbtnAnnulla", resourceCulture);
            }
        }
        
        public static string ZALDEZO_InsertPasswordWindow_ButtonbtnEsporta {
            get {
                return ResourceManager.GetString("ZALDEZO_InsertPasswordWindow_ButtonbtnEsporta", resourceCulture);
            }
        }
        
        public static string ZALDEZO_InsertPasswordWindow_PasswordBoxEditPassword {
            get {
                return ResourceManager.GetString("ZALDEZO_InsertPasswordWindow_PasswordBoxEditPassword", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonAddMappa {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonAddMappa", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonApplicaFaretto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonApplicaFaretto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonApplicaLampadina {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonApplicaLampadina", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonApplicaLuci {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonApplicaLuci", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonApplicaMateriali {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonApplicaMateriali", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdCamera {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdCamera", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdViewB {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdViewB", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdViewBottom {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdViewBottom", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdViewF {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdViewF", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdViewL {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdViewL", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdViewNe {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdViewNe", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdViewNo {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdViewNo", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdViewR {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdViewR", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdViewSe {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdViewSe", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtoncmdViewSo {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtoncmdViewSo", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonConnectionDim {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonConnectionDim", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonFaro1 {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonFaro1", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonFaro2 {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonFaro2", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonHideObjects {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonHideObjects", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonInserisciSquadratura {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonInserisciSquadratura", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonLampada1 {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonLampada1", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonLampada2 {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonLampada2", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonMappa {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonMappa", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonModificaGruppoLuci {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonModificaGruppoLuci", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonNuovoGruppoLuci {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonNuovoGruppoLuci", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonradBaseLine {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonradBaseLine", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonradConcept {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonradConcept", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonradContinue {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonradContinue", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonradHidden {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonradHidden", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonradHorizontal {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonradHorizontal", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonradReal {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonradReal", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonradVertical {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonradVertical", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonradWire2D {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonradWire2D", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonradWire3D {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonradWire3D", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonRemoveMappa {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonRemoveMappa", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonSaveMappa {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonSaveMappa", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtontoggleRender {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtontoggleRender", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ButtonUnhideObjects {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ButtonUnhideObjects", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditAdattaFrame {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditAdattaFrame", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditAllacciEsterni {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditAllacciEsterni", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditAllacciInterni {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditAllacciInterni", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditAngEsterno {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditAngEsterno", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditAutoAlto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditAutoAlto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditAutoBasso {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditAutoBasso", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditAutoDestra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditAutoDestra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditAutoSinistra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditAutoSinistra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditAutoSpigoli {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditAutoSpigoli", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditEditShadows {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditEditShadows", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditEsternoAlto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditEsternoAlto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditEsternoBasso {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditEsternoBasso", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditEsternoDestra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditEsternoDestra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditEsternoSinistra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditEsternoSinistra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditEsternoSpigoli {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditEsternoSpigoli", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditExplodeTitleBlock {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditExplodeTitleBlock", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditLayerAuto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditLayerAuto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditLeaderAllacci {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditLeaderAllacci", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditLightDisplay {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditLightDisplay", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditLightDisplay2 {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditLightDisplay2", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditOggetti2D {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditOggetti2D", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditOggetti3D {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditOggetti3D", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditOnOffAlto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditOnOffAlto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditOnOffBasso {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditOnOffBasso", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditOnOffDestra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditOnOffDestra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditOnOffFaretto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditOnOffFaretto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditOnOffLampadina {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditOnOffLampadina", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditOnOffSinistra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditOnOffSinistra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditOnOffSpigoli {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditOnOffSpigoli", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditQuoteAllacci {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditQuoteAllacci", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_CheckEditRuota {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_CheckEditRuota", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ComboboxcmbDoors {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ComboboxcmbDoors", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ComboboxcmbLayout {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ComboboxcmbLayout", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ComboboxcmbLights {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ComboboxcmbLights", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ComboboxcmbScala {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ComboboxcmbScala", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ComboboxcmbStileQuota {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ComboboxcmbStileQuota", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ComboboxcmbViste {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ComboboxcmbViste", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ComboboxcmdViewT {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ComboboxcmdViewT", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ComboBoxEditMatMap {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ComboBoxEditMatMap", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_ComboboxListaAllacciamenti {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_ComboboxListaAllacciamenti", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltezzaAlto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltezzaAlto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltezzaBasso {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltezzaBasso", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltezzaCamera {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltezzaCamera", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltezzaCentro {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltezzaCentro", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltezzaDestra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltezzaDestra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltezzaFaretto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltezzaFaretto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltezzaPuntoMiraViste {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltezzaPuntoMiraViste", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltezzaSinistra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltezzaSinistra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltezzaSpigoli {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltezzaSpigoli", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAltPuntMiraFaretto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAltPuntMiraFaretto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAngEsterno {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAngEsterno", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAngoloAlto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAngoloAlto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAngoloBasso {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAngoloBasso", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAngoloDestra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAngoloDestra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAngoloSinistra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAngoloSinistra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditAngoloSpigoli {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditAngoloSpigoli", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditConoMaxAlto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditConoMaxAlto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditConoMaxBasso {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditConoMaxBasso", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditConoMaxDestra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditConoMaxDestra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditConoMaxFaretto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditConoMaxFaretto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditConoMaxSinistra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditConoMaxSinistra", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditConoMaxSpigoli {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditConoMaxSpigoli", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditConoMinAlto {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditConoMinAlto", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditConoMinBasso {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditConoMinBasso", resourceCulture);
            }
        }
        
        public static string ZALDEZO_LayoutView_TextEditConoMinDestra {
            get {
                return ResourceManager.GetString("ZALDEZO_LayoutView_TextEditConoMinDestra", resourceCulture);
            }
        }
    }
}
