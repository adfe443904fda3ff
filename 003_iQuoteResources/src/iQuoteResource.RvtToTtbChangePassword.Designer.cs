namespace iQuoteResources {
    public partial class iQuoteResource {
        
        public static string RVT_DifferentPositionGroup {
            get {
                return ResourceManager.GetString("RVT_DifferentPositionGroup", resourceCulture);
            }
        }
        
        public static string RVT_DifferentWeight {
            get {
                return ResourceManager.GetString("RVT_DifferentWeight", resourceCulture);
            }
        }
        
        public static string RVT_DifferentWidth {
            get {
                return ResourceManager.GetString("RVT_DifferentWidth", resourceCulture);
            }
        }
        
        public static string RVT_EnableAutomaticRevitDataSynchro {
            get {
                return ResourceManager.GetString("RVT_EnableAutomaticRevitDataSynchro", resourceCulture);
            }
        }
        
        public static string RVT_OffertaRiga_DataCompliance {
            get {
                return ResourceManager.GetString("RVT_OffertaRiga_DataCompliance", resourceCulture);
            }
        }
        
        public static string RVT_OverwriteNewSchedule {
            get {
                return ResourceManager.GetString("RVT_OverwriteNewSchedule", resourceCulture);
            }
        }
        
        public static string RVT_SelectPlanView {
            get {
                return ResourceManager.GetString("RVT_SelectPlanView", resourceCulture);
            }
        }
        
        public static string RVT_SelectSchedule {
            get {
                return ResourceManager.GetString("RVT_SelectSchedule", resourceCulture);
            }
        }
        
        public static string RVT_SharedParamInsertError {
            get {
                return ResourceManager.GetString("RVT_SharedParamInsertError", resourceCulture);
            }
        }
        
        public static string RVT_SharedParamSuggestion {
            get {
                return ResourceManager.GetString("RVT_SharedParamSuggestion", resourceCulture);
            }
        }
        
        public static string RVT_SynchroUpdateRows {
            get {
                return ResourceManager.GetString("RVT_SynchroUpdateRows", resourceCulture);
            }
        }
        
        public static string SelectedArticle {
            get {
                return ResourceManager.GetString("SelectedArticle", resourceCulture);
            }
        }
        
        public static string SellPricelist_Inverse {
            get {
                return ResourceManager.GetString("SellPricelist_Inverse", resourceCulture);
            }
        }
        
        public static string SellPricelist_Standard {
            get {
                return ResourceManager.GetString("SellPricelist_Standard", resourceCulture);
            }
        }
        
        public static string SellTypeCalc {
            get {
                return ResourceManager.GetString("SellTypeCalc", resourceCulture);
            }
        }
        
        public static string Serial_Number_ {
            get {
                return ResourceManager.GetString("Serial Number:", resourceCulture);
            }
        }
        
        public static string STAT_BrandName {
            get {
                return ResourceManager.GetString("STAT_BrandName", resourceCulture);
            }
        }
        
        public static string STAT_CheckoutStatistics {
            get {
                return ResourceManager.GetString("STAT_CheckoutStatistics", resourceCulture);
            }
        }
        
        public static string STAT_CurrencyName {
            get {
                return ResourceManager.GetString("STAT_CurrencyName", resourceCulture);
            }
        }
        
        public static string STAT_ItemsCount {
            get {
                return ResourceManager.GetString("STAT_ItemsCount", resourceCulture);
            }
        }
        
        public static string STAT_MarginPercentage {
            get {
                return ResourceManager.GetString("STAT_MarginPercentage", resourceCulture);
            }
        }
        
        public static string STAT_OtherProperties {
            get {
                return ResourceManager.GetString("STAT_OtherProperties", resourceCulture);
            }
        }
        
        public static string STAT_RevisionCount {
            get {
                return ResourceManager.GetString("STAT_RevisionCount", resourceCulture);
            }
        }
        
        public static string STAT_RowsCount {
            get {
                return ResourceManager.GetString("STAT_RowsCount", resourceCulture);
            }
        }
        
        public static string STAT_SupplierSummary {
            get {
                return ResourceManager.GetString("STAT_SupplierSummary", resourceCulture);
            }
        }
        
        public static string STAT_TimeCheckoutToSum {
            get {
                return ResourceManager.GetString("STAT_TimeCheckoutToSum", resourceCulture);
            }
        }
        
        public static string STAT_TotalCost {
            get {
                return ResourceManager.GetString("STAT_TotalCost", resourceCulture);
            }
        }
        
        public static string STAT_TotalMargin {
            get {
                return ResourceManager.GetString("STAT_TotalMargin", resourceCulture);
            }
        }
        
        public static string STAT_TotalSell {
            get {
                return ResourceManager.GetString("STAT_TotalSell", resourceCulture);
            }
        }
        
        public static string STAT_TotalTimeCheckoutToSum {
            get {
                return ResourceManager.GetString("STAT_TotalTimeCheckoutToSum", resourceCulture);
            }
        }
        
        public static string STAT_UserLogName {
            get {
                return ResourceManager.GetString("STAT_UserLogName", resourceCulture);
            }
        }
        
        public static string STAT_VersionCount {
            get {
                return ResourceManager.GetString("STAT_VersionCount", resourceCulture);
            }
        }
        
        public static string STAT_VersionNumber {
            get {
                return ResourceManager.GetString("STAT_VersionNumber", resourceCulture);
            }
        }
        
        public static string Suffisso {
            get {
                return ResourceManager.GetString("Suffisso", resourceCulture);
            }
        }
        
        public static string TestoInfopos {
            get {
                return ResourceManager.GetString("TestoInfopos", resourceCulture);
            }
        }
        
        public static string TestoZone {
            get {
                return ResourceManager.GetString("TestoZone", resourceCulture);
            }
        }
        
        public static string TooltipBlocchi {
            get {
                return ResourceManager.GetString("TooltipBlocchi", resourceCulture);
            }
        }
        
        public static string TooltipLibreria {
            get {
                return ResourceManager.GetString("TooltipLibreria", resourceCulture);
            }
        }
        
        public static string TT_F1ForHelp {
            get {
                return ResourceManager.GetString("TT_F1ForHelp", resourceCulture);
            }
        }
        
        public static string TTB_Accept {
            get {
                return ResourceManager.GetString("TTB_Accept", resourceCulture);
            }
        }
        
        public static string TTB_AecCloseWallWindow_ButtonAperto {
            get {
                return ResourceManager.GetString("TTB_AecCloseWallWindow_ButtonAperto", resourceCulture);
            }
        }
        
        public static string TTB_AecCloseWallWindow_ButtonChiuso {
            get {
                return ResourceManager.GetString("TTB_AecCloseWallWindow_ButtonChiuso", resourceCulture);
            }
        }
        
        public static string TTB_AecCloseWallWindow_ButtonIntersecato {
            get {
                return ResourceManager.GetString("TTB_AecCloseWallWindow_ButtonIntersecato", resourceCulture);
            }
        }
        
        public static string TTB_AecCloseWallWindow_ButtonPartenza {
            get {
                return ResourceManager.GetString("TTB_AecCloseWallWindow_ButtonPartenza", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonDisegnaColonnePilastri {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonDisegnaColonnePilastri", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonDisegnaCovering {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonDisegnaCovering", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonDisegnaFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonDisegnaFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonDisegnaMuro {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonDisegnaMuro", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonDisegnaNicchiaParasta {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonDisegnaNicchiaParasta", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonDisegnaPavimSoffit {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonDisegnaPavimSoffit", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonDisegnaPorta {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonDisegnaPorta", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonDisegnaSkirting {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonDisegnaSkirting", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonEliminaMuriPilasColonne {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonEliminaMuriPilasColonne", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonEliminaPorteFinesNicPilas {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonEliminaPorteFinesNicPilas", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonOrienta {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonOrienta", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonPredefiniti {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonPredefiniti", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonSpostaAEC {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonSpostaAEC", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ButtonUnisciMuri {
            get {
                return ResourceManager.GetString("TTB_AECView_ButtonUnisciMuri", resourceCulture);
            }
        }
        
        public static string TTB_AECView_CheckEditSuSchermoFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_CheckEditSuSchermoFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_CheckEditSuSchermoPorta {
            get {
                return ResourceManager.GetString("TTB_AECView_CheckEditSuSchermoPorta", resourceCulture);
            }
        }
        
        public static string TTB_AECView_CheckEditSuSchermoVarie {
            get {
                return ResourceManager.GetString("TTB_AECView_CheckEditSuSchermoVarie", resourceCulture);
            }
        }
        
        public static string TTB_AECView_CheckEditUgualeFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_CheckEditUgualeFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_CheckEditUgualePorta {
            get {
                return ResourceManager.GetString("TTB_AECView_CheckEditUgualePorta", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ImageEditimageDestraFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_ImageEditimageDestraFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_ImageEditimageSinistraFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_ImageEditimageSinistraFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonColonna {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonColonna", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonDuePorte {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonDuePorte", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonEsternaFinestre {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonEsternaFinestre", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonEsternaPorte {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonEsternaPorte", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonInternaFinestre {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonInternaFinestre", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonInternaPorte {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonInternaPorte", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonMezzeriaFinestre {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonMezzeriaFinestre", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonMezzeriaPorte {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonMezzeriaPorte", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonNessunaPorte {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonNessunaPorte", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonNicchia {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonNicchia", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonParasta {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonParasta", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonPilastro {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonPilastro", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonradioButtonAperto {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonradioButtonAperto", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonradioButtonChiuso {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonradioButtonChiuso", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonradioButtonIntersecato {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonradioButtonIntersecato", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonradioButtonOrienDestra {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonradioButtonOrienDestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonradioButtonOrienSinistra {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonradioButtonOrienSinistra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonSpigoloFinestre {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonSpigoloFinestre", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonSpigoloPorte {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonSpigoloPorte", resourceCulture);
            }
        }
        
        public static string TTB_AECView_RadioButtonUnaPorte {
            get {
                return ResourceManager.GetString("TTB_AECView_RadioButtonUnaPorte", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditAltezzaDaTerraFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditAltezzaDaTerraFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditAltezzaFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditAltezzaFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditAltezzaMuro {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditAltezzaMuro", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditAltezzaPorta {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditAltezzaPorta", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditAltezzaTerraFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditAltezzaTerraFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditAltezzaVarie {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditAltezzaVarie", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditAmpiezzaMaxStrombatura {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditAmpiezzaMaxStrombatura", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditCoveringHeight {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditCoveringHeight", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditCoveringHeightFromFloor {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditCoveringHeightFromFloor", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditCoveringThickness {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditCoveringThickness", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditDiametro {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditDiametro", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditDistanzaDaSpigoloPorta {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditDistanzaDaSpigoloPorta", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditDistanzaInfissoInt {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditDistanzaInfissoInt", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditDistDaSpigoloFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditDistDaSpigoloFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditDistDaSpigoloVarie {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditDistDaSpigoloVarie", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditGargameIncassoInf {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditGargameIncassoInf", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditLargAntaMaggiore {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditLargAntaMaggiore", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditLarghezzaFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditLarghezzaFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditLarghezzaPorta {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditLarghezzaPorta", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditLarghezzaVarie {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditLarghezzaVarie", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditLato1 {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditLato1", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditLato2 {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditLato2", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditNumeroAnteFinestra {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditNumeroAnteFinestra", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditProfonditaVarie {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditProfonditaVarie", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditQuotaPavimento {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditQuotaPavimento", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditQuotaSoffitto {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditQuotaSoffitto", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditRotazione {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditRotazione", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditSkirtingHeight {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditSkirtingHeight", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditSkirtingThickness {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditSkirtingThickness", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditSpessoreMuro {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditSpessoreMuro", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditSporgenzaBancaleEst {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditSporgenzaBancaleEst", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditSporgenzaBancaleInt {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditSporgenzaBancaleInt", resourceCulture);
            }
        }
        
        public static string TTB_AECView_TextEditSporgenzaLateraleBancaleEst {
            get {
                return ResourceManager.GetString("TTB_AECView_TextEditSporgenzaLateraleBancaleEst", resourceCulture);
            }
        }
        
        public static string TTB_AggregaRigheView_AcceptButton {
            get {
                return ResourceManager.GetString("TTB_AggregaRigheView_AcceptButton", resourceCulture);
            }
        }
        
        public static string TTB_AggregaRigheView_DeselectAllButton {
            get {
                return ResourceManager.GetString("TTB_AggregaRigheView_DeselectAllButton", resourceCulture);
            }
        }
        
        public static string TTB_AggregaRigheView_SelectAllButton {
            get {
                return ResourceManager.GetString("TTB_AggregaRigheView_SelectAllButton", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_ComboboxTipoAnagrafica {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_ComboboxTipoAnagrafica", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_LookupOffertaTemplate {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_LookupOffertaTemplate", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditCodice {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditCodice", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditCodicefiscale {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditCodicefiscale", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditEmail {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditEmail", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditFax {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditFax", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditKeyAccountCode {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditKeyAccountCode", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditMobile {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditMobile", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditPartitaIVA {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditPartitaIVA", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditPec {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditPec", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditRagioneSociale {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditRagioneSociale", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditSdi {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditSdi", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditTelefono {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditTelefono", resourceCulture);
            }
        }
        
        public static string TTB_AnagraficheView_TextEditWebsite {
            get {
                return ResourceManager.GetString("TTB_AnagraficheView_TextEditWebsite", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_Elimina_Banca {
            get {
                return ResourceManager.GetString("TTB_BancheView_Elimina_Banca", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_LookUpEditCountry {
            get {
                return ResourceManager.GetString("TTB_BancheView_LookUpEditCountry", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_Nuova_Banca {
            get {
                return ResourceManager.GetString("TTB_BancheView_Nuova_Banca", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditAbi {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditAbi", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditCab {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditCab", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditCap {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditCap", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditCin {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditCin", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditConto {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditConto", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditFiliale {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditFiliale", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditIban {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditIban", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditIndirizzo {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditIndirizzo", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditIntestazione {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditIntestazione", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditLocalita {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditLocalita", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditProvincia {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditProvincia", resourceCulture);
            }
        }
        
        public static string TTB_BancheView_TextEditSwift {
            get {
                return ResourceManager.GetString("TTB_BancheView_TextEditSwift", resourceCulture);
            }
        }
        
        public static string TTB_Brand {
            get {
                return ResourceManager.GetString("TTB_Brand", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_AggiungiListiniOffertaButton {
            get {
                return ResourceManager.GetString("TTB_BrandView_AggiungiListiniOffertaButton", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_CheckEditMostraListiniValidi {
            get {
                return ResourceManager.GetString("TTB_BrandView_CheckEditMostraListiniValidi", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_ComboboxValute {
            get {
                return ResourceManager.GetString("TTB_BrandView_ComboboxValute", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_EliminaInteraRigaButton {
            get {
                return ResourceManager.GetString("TTB_BrandView_EliminaInteraRigaButton", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_EliminaListinoCostoButton {
            get {
                return ResourceManager.GetString("TTB_BrandView_EliminaListinoCostoButton", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_EliminaListinoVenditaButton {
            get {
                return ResourceManager.GetString("TTB_BrandView_EliminaListinoVenditaButton", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_SearchControlBrand {
            get {
                return ResourceManager.GetString("TTB_BrandView_SearchControlBrand", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_SpostaGiuButton {
            get {
                return ResourceManager.GetString("TTB_BrandView_SpostaGiuButton", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_SpostaSuButton {
            get {
                return ResourceManager.GetString("TTB_BrandView_SpostaSuButton", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_VistaAlberoButton {
            get {
                return ResourceManager.GetString("TTB_BrandView_VistaAlberoButton", resourceCulture);
            }
        }
        
        public static string TTB_BrandView_VistaIconeButton {
            get {
                return ResourceManager.GetString("TTB_BrandView_VistaIconeButton", resourceCulture);
            }
        }
        
        public static string TTB_Cancel {
            get {
                return ResourceManager.GetString("TTB_Cancel", resourceCulture);
            }
        }
        
        public static string TTB_CancelCheckin {
            get {
                return ResourceManager.GetString("TTB_CancelCheckin", resourceCulture);
            }
        }
        
        public static string TTB_CancelMainFrame {
            get {
                return ResourceManager.GetString("TTB_CancelMainFrame", resourceCulture);
            }
        }
        
        public static string TTB_CatalogoView_ButtonSetTemplateAsDefault {
            get {
                return ResourceManager.GetString("TTB_CatalogoView_ButtonSetTemplateAsDefault", resourceCulture);
            }
        }
        
        public static string TTB_CatalogoView_DisableEmptyDataSheetsBtn {
            get {
                return ResourceManager.GetString("TTB_CatalogoView_DisableEmptyDataSheetsBtn", resourceCulture);
            }
        }
        
        public static string TTB_CatalogoView_GenerateDataSheetsBtn {
            get {
                return ResourceManager.GetString("TTB_CatalogoView_GenerateDataSheetsBtn", resourceCulture);
            }
        }
        
        public static string TTB_CatalogoView_PrintCatalogueButton {
            get {
                return ResourceManager.GetString("TTB_CatalogoView_PrintCatalogueButton", resourceCulture);
            }
        }
        
        public static string TTB_CatalogoView_RefreshGridButton {
            get {
                return ResourceManager.GetString("TTB_CatalogoView_RefreshGridButton", resourceCulture);
            }
        }
        
        public static string TTB_CatalogoView_SaveFileTechnicsButton {
            get {
                return ResourceManager.GetString("TTB_CatalogoView_SaveFileTechnicsButton", resourceCulture);
            }
        }
        
        public static string TTB_CatalogoView_TemplateManagerButton {
            get {
                return ResourceManager.GetString("TTB_CatalogoView_TemplateManagerButton", resourceCulture);
            }
        }
        
        public static string TTB_ChangePasswordView_ChangePasswordButton {
            get {
                return ResourceManager.GetString("TTB_ChangePasswordView_ChangePasswordButton", resourceCulture);
            }
        }
        
        public static string TTB_ChangePasswordView_PasswordBoxEditNewPassword {
            get {
                return ResourceManager.GetString("TTB_ChangePasswordView_PasswordBoxEditNewPassword", resourceCulture);
            }
        }
    }
}
