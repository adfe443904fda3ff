namespace iQuoteResources {
    public partial class iQuoteResource {
        
        public static string TTH_MainFrame_StatisticsButton2 {
            get {
                return ResourceManager.GetString("TTH_MainFrame_StatisticsButton2", resourceCulture);
            }
        }
        
        public static string TTB_MainFrame_StatisticsButton2 {
            get {
                return ResourceManager.GetString("TTB_MainFrame_StatisticsButton2", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_ReviseButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_ReviseButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_RiceviDatiDaMicroServerButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_RiceviDatiDaMicroServerButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_RiordinaRigheButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_RiordinaRigheButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_SaveButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_SaveButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_SetCurrentButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_SetCurrentButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_SetDefaultConnConf {
            get {
                return ResourceManager.GetString("TTH_MainFrame_SetDefaultConnConf", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_ShelfEditorButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_ShelfEditorButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_ShowAllVersionsButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_ShowAllVersionsButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_ShowCompleteButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_ShowCompleteButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_SincronizzaMicroServerButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_SincronizzaMicroServerButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_SplitRowButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_SplitRowButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_SubButtonInformations {
            get {
                return ResourceManager.GetString("TTH_MainFrame_SubButtonInformations", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_TemplatesViewButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_TemplatesViewButton", resourceCulture);
            }
        }
        
        public static string TTH_MainFrame_VersionsButton {
            get {
                return ResourceManager.GetString("TTH_MainFrame_VersionsButton", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnAnnulla {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnAnnulla", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnBottom {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnBottom", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnBottomLeft {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnBottomLeft", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnBottomRight {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnBottomRight", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnCenter {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnCenter", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnDescrizioneBreveZonaSommatoriaLocalization {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnDescrizioneBreveZonaSommatoriaLocalization", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnDescrizioneLungaSommatoriaLocalization {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnDescrizioneLungaSommatoriaLocalization", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnDescrizioneModelloLocalization {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnDescrizioneModelloLocalization", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnDescrizioneProprietaLocalization {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnDescrizioneProprietaLocalization", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnDeselectAll {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnDeselectAll", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnDeselectAllProperties {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnDeselectAllProperties", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnInserisciNomeZonaSommatoria {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnInserisciNomeZonaSommatoria", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnInserisciPosizioneZonaSommatoria {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnInserisciPosizioneZonaSommatoria", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnInserisciValoreSommatoria {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnInserisciValoreSommatoria", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnLeft {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnLeft", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnModelloLocalization {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnModelloLocalization", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnOK {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnOK", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnRight {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnRight", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnSelectAll {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnSelectAll", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnSelectAllProperties {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnSelectAllProperties", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnSommatoria {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnSommatoria", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnTop {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnTop", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnTopLeft {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnTopLeft", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonbtnTopRight {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonbtnTopRight", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonMoveDownCampoAllaccio {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonMoveDownCampoAllaccio", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonMoveDownItem {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonMoveDownItem", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonMoveDownproprieta {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonMoveDownproprieta", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonMoveUpCampoAllaccio {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonMoveUpCampoAllaccio", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonMoveUpItem {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonMoveUpItem", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_ButtonMoveUpProprieta {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_ButtonMoveUpProprieta", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_CheckBoxchkRaggruppaInfoArticolo {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_CheckBoxchkRaggruppaInfoArticolo", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_CheckEditchkLargColonnaAuto {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_CheckEditchkLargColonnaAuto", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_RadioButtonchkUnaRigaPerAllaccio {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_RadioButtonchkUnaRigaPerAllaccio", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_RadioButtonchkUnaRigaPerArticolo {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_RadioButtonchkUnaRigaPerArticolo", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_TextEdittxtDescrizioneBreveZonaSommatoria {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_TextEdittxtDescrizioneBreveZonaSommatoria", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_TextEdittxtDescrizioneLungaSommatoria {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_TextEdittxtDescrizioneLungaSommatoria", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_TextEdittxtDescrizioneModello {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_TextEdittxtDescrizioneModello", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_TextEdittxtDescrizioneProprieta {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_TextEdittxtDescrizioneProprieta", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_TextEdittxtLargColonna {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_TextEdittxtLargColonna", resourceCulture);
            }
        }
        
        public static string TTH_ModelloLegendaView_TextEdittxtModello {
            get {
                return ResourceManager.GetString("TTH_ModelloLegendaView_TextEdittxtModello", resourceCulture);
            }
        }
        
        public static string TTH_NascondiPrezziWindow_ButtonConfirm {
            get {
                return ResourceManager.GetString("TTH_NascondiPrezziWindow_ButtonConfirm", resourceCulture);
            }
        }
        
        public static string TTH_NascondiPrezziWindow_checkEditPrezziCostoHidden {
            get {
                return ResourceManager.GetString("TTH_NascondiPrezziWindow_checkEditPrezziCostoHidden", resourceCulture);
            }
        }
        
        public static string TTH_NascondiPrezziWindow_checkEditPrezziVenditaHidden {
            get {
                return ResourceManager.GetString("TTH_NascondiPrezziWindow_checkEditPrezziVenditaHidden", resourceCulture);
            }
        }
        
        public static string TTH_NewGridLayoutWindow_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTH_NewGridLayoutWindow_ButtonAnnulla", resourceCulture);
            }
        }
        
        public static string TTH_NewGridLayoutWindow_ButtonSalva {
            get {
                return ResourceManager.GetString("TTH_NewGridLayoutWindow_ButtonSalva", resourceCulture);
            }
        }
        
        public static string TTH_NewGridLayoutWindow_CheckEditGlobal {
            get {
                return ResourceManager.GetString("TTH_NewGridLayoutWindow_CheckEditGlobal", resourceCulture);
            }
        }
        
        public static string TTH_NewGridLayoutWindow_TextEditLayoutName {
            get {
                return ResourceManager.GetString("TTH_NewGridLayoutWindow_TextEditLayoutName", resourceCulture);
            }
        }
        
        public static string TTH_NewOffer {
            get {
                return ResourceManager.GetString("TTH_NewOffer", resourceCulture);
            }
        }
        
        public static string TTH_NewSchedule {
            get {
                return ResourceManager.GetString("TTH_NewSchedule", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_ButtonCancel {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_ButtonCancel", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_ButtonOk {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_ButtonOk", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_CheckEditAbilitaNumZone {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_CheckEditAbilitaNumZone", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_CheckEditEnableNumberAccessory {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_CheckEditEnableNumberAccessory", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_ChekEditAbilitaNumItems {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_ChekEditAbilitaNumItems", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_RadioButtonNumerazioneContinuaArticoli {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_RadioButtonNumerazioneContinuaArticoli", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_RadioButtonNumerazioneContinuaConIdZonaArticoli {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_RadioButtonNumerazioneContinuaConIdZonaArticoli", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaArticoli {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaArticoli", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaConZonaIdArticoli {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaConZonaIdArticoli", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_RadioButtonZonaNumerazioneContinua {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_RadioButtonZonaNumerazioneContinua", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_RadioButtonZonaNumerazioneContinuaConIdZona {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_RadioButtonZonaNumerazioneContinuaConIdZona", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_RadioButtonZonaNumerazioneZonaConIdZona {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_RadioButtonZonaNumerazioneZonaConIdZona", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_TextEdittextEditAreaStart {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_TextEdittextEditAreaStart", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_TextEdittxtAutonumPrefisso {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_TextEdittxtAutonumPrefisso", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_TextEdittxtAutonumPrefissoZona {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_TextEdittxtAutonumPrefissoZona", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_TextEdittxtAutonumSeparatore {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_TextEdittxtAutonumSeparatore", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_TextEdittxtAutonumSeparatoreZona {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_TextEdittxtAutonumSeparatoreZona", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_TextEdittxtAutonumSuffisso {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_TextEdittxtAutonumSuffisso", resourceCulture);
            }
        }
        
        public static string TTH_NumerazioneRigheView_TextEdittxtAutonumSuffissoZona {
            get {
                return ResourceManager.GetString("TTH_NumerazioneRigheView_TextEdittxtAutonumSuffissoZona", resourceCulture);
            }
        }
        
        public static string TTH_NuovoPreferitoView_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTH_NuovoPreferitoView_ButtonAnnulla", resourceCulture);
            }
        }
        
        public static string TTH_NuovoPreferitoView_ButtonConferma {
            get {
                return ResourceManager.GetString("TTH_NuovoPreferitoView_ButtonConferma", resourceCulture);
            }
        }
        
        public static string TTH_NuovoPreferitoView_ButtonEliminaInteraRiga {
            get {
                return ResourceManager.GetString("TTH_NuovoPreferitoView_ButtonEliminaInteraRiga", resourceCulture);
            }
        }
        
        public static string TTH_NuovoPreferitoView_ButtonEliminaListinoCosto {
            get {
                return ResourceManager.GetString("TTH_NuovoPreferitoView_ButtonEliminaListinoCosto", resourceCulture);
            }
        }
        
        public static string TTH_NuovoPreferitoView_ButtonEliminaListinoVendita {
            get {
                return ResourceManager.GetString("TTH_NuovoPreferitoView_ButtonEliminaListinoVendita", resourceCulture);
            }
        }
        
        public static string TTH_NuovoPreferitoView_CheckEditPreferitoPrivato {
            get {
                return ResourceManager.GetString("TTH_NuovoPreferitoView_CheckEditPreferitoPrivato", resourceCulture);
            }
        }
        
        public static string TTH_NuovoPreferitoView_ComboboxLinguaPreferito {
            get {
                return ResourceManager.GetString("TTH_NuovoPreferitoView_ComboboxLinguaPreferito", resourceCulture);
            }
        }
        
        public static string TTH_NuovoPreferitoView_TextEditNomePreferito {
            get {
                return ResourceManager.GetString("TTH_NuovoPreferitoView_TextEditNomePreferito", resourceCulture);
            }
        }
        
        public static string TTH_OffertaDataSyncView_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTH_OffertaDataSyncView_ButtonAnnulla", resourceCulture);
            }
        }
        
        public static string TTH_OffertaDataSyncView_ButtonConferma {
            get {
                return ResourceManager.GetString("TTH_OffertaDataSyncView_ButtonConferma", resourceCulture);
            }
        }
        
        public static string TTH_OffertaDataSyncView_ButtonDeselezionaTutto {
            get {
                return ResourceManager.GetString("TTH_OffertaDataSyncView_ButtonDeselezionaTutto", resourceCulture);
            }
        }
        
        public static string TTH_OffertaDataSyncView_ButtonSelectAll {
            get {
                return ResourceManager.GetString("TTH_OffertaDataSyncView_ButtonSelectAll", resourceCulture);
            }
        }
        
        public static string TTH_OffertaDataSyncView_ButtonSelectNonForzati {
            get {
                return ResourceManager.GetString("TTH_OffertaDataSyncView_ButtonSelectNonForzati", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaCompareView_ButtonbtnConferma {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaCompareView_ButtonbtnConferma", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaCompareView_ButtonDeselezionaTutto {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaCompareView_ButtonDeselezionaTutto", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaCompareView_ButtonSelectAll {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaCompareView_ButtonSelectAll", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonAddConnection {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonAddConnection", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonCancel {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonCancel", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonDeleteAccessorio {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonDeleteAccessorio", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonDeleteConnection {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonDeleteConnection", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonNextRow {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonNextRow", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonNuovoAccessorio {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonNuovoAccessorio", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonOpenAccessorio {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonOpenAccessorio", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonPreviousRow {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonPreviousRow", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonSave {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonSave", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ButtonUpdateLibrary {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ButtonUpdateLibrary", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_CheckEditMissingData {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_CheckEditMissingData", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_CheckEditSpeciale {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_CheckEditSpeciale", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ComboboxCurrentZone {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ComboboxCurrentZone", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ComboboxTipoRigaOfferta {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ComboboxTipoRigaOfferta", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ConfigurazioneAllacciamenti {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ConfigurazioneAllacciamenti", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_DescrizBreve {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_DescrizBreve", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ImageEditCurrentFilephoto {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ImageEditCurrentFilephoto", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_ImageFileTechnicsImage {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_ImageFileTechnicsImage", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_LayoutGroupBrandSupplier {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_LayoutGroupBrandSupplier", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_LookUpEditFornitore {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_LookUpEditFornitore", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditAltezza {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditAltezza", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditAltezzaImballo {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditAltezzaImballo", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditCodice {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditCodice", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditCodiceFormattato {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditCodiceFormattato", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditCodiceRichiestaSpeciale {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditCodiceRichiestaSpeciale", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditCodPNC {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditCodPNC", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditKwElettrico {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditKwElettrico", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditKwGas {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditKwGas", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditKwRefrigerante {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditKwRefrigerante", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditKwVapore {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditKwVapore", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditLarghezza {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditLarghezza", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditLarghezzaImballo {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditLarghezzaImballo", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditModello {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditModello", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditModelloFormattato {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditModelloFormattato", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditPeso {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditPeso", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditPesoImballo {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditPesoImballo", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditPosizionePrefisso {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditPosizionePrefisso", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditPosizioneSuffisso {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditPosizioneSuffisso", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditPosizioneValore {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditPosizioneValore", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditProfondita {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditProfondita", resourceCulture);
            }
        }
    }
}
