namespace iQuoteResources {
    public partial class iQuoteResource {
        
        public static string CAD_WallDelete {
            get {
                return ResourceManager.GetString("CAD_WallDelete", resourceCulture);
            }
        }
        
        public static string CAD_WallGap {
            get {
                return ResourceManager.GetString("CAD_WallGap", resourceCulture);
            }
        }
        
        public static string CAD_WallHeight {
            get {
                return ResourceManager.GetString("CAD_WallHeight", resourceCulture);
            }
        }
        
        public static string CAD_WallJoin {
            get {
                return ResourceManager.GetString("CAD_WallJoin", resourceCulture);
            }
        }
        
        public static string CAD_WallNewThickness {
            get {
                return ResourceManager.GetString("CAD_WallNewThickness", resourceCulture);
            }
        }
        
        public static string CAD_WallNextPoint {
            get {
                return ResourceManager.GetString("CAD_WallNextPoint", resourceCulture);
            }
        }
        
        public static string CAD_Walls {
            get {
                return ResourceManager.GetString("CAD_Walls", resourceCulture);
            }
        }
        
        public static string CAD_WallsFixtures {
            get {
                return ResourceManager.GetString("CAD_WallsFixtures", resourceCulture);
            }
        }
        
        public static string CAD_WallStartPoint {
            get {
                return ResourceManager.GetString("CAD_WallStartPoint", resourceCulture);
            }
        }
        
        public static string CAD_WallThickness {
            get {
                return ResourceManager.GetString("CAD_WallThickness", resourceCulture);
            }
        }
        
        public static string CAD_WarningTolerance {
            get {
                return ResourceManager.GetString("CAD_WarningTolerance", resourceCulture);
            }
        }
        
        public static string CAD_Wheels {
            get {
                return ResourceManager.GetString("CAD_Wheels", resourceCulture);
            }
        }
        
        public static string CAD_Width {
            get {
                return ResourceManager.GetString("CAD_Width", resourceCulture);
            }
        }
        
        public static string CAD_Width_A {
            get {
                return ResourceManager.GetString("CAD_Width_A", resourceCulture);
            }
        }
        
        public static string CAD_WidthGreaterDoor {
            get {
                return ResourceManager.GetString("CAD_WidthGreaterDoor", resourceCulture);
            }
        }
        
        public static string CAD_Window {
            get {
                return ResourceManager.GetString("CAD_Window", resourceCulture);
            }
        }
        
        public static string CAD_WindowArc {
            get {
                return ResourceManager.GetString("CAD_WindowArc", resourceCulture);
            }
        }
        
        public static string CAD_WindowBoundary {
            get {
                return ResourceManager.GetString("CAD_WindowBoundary", resourceCulture);
            }
        }
        
        public static string CAD_WindowCircle {
            get {
                return ResourceManager.GetString("CAD_WindowCircle", resourceCulture);
            }
        }
        
        public static string CAD_WindowDefault {
            get {
                return ResourceManager.GetString("CAD_WindowDefault", resourceCulture);
            }
        }
        
        public static string CAD_WindowDistanceInternal {
            get {
                return ResourceManager.GetString("CAD_WindowDistanceInternal", resourceCulture);
            }
        }
        
        public static string CAD_WindowEqual {
            get {
                return ResourceManager.GetString("CAD_WindowEqual", resourceCulture);
            }
        }
        
        public static string CAD_WindowFrame {
            get {
                return ResourceManager.GetString("CAD_WindowFrame", resourceCulture);
            }
        }
        
        public static string CAD_WindowH {
            get {
                return ResourceManager.GetString("CAD_WindowH", resourceCulture);
            }
        }
        
        public static string CAD_WindowHeight {
            get {
                return ResourceManager.GetString("CAD_WindowHeight", resourceCulture);
            }
        }
        
        public static string CAD_WindowHole {
            get {
                return ResourceManager.GetString("CAD_WindowHole", resourceCulture);
            }
        }
        
        public static string CAD_WindowI {
            get {
                return ResourceManager.GetString("CAD_WindowI", resourceCulture);
            }
        }
        
        public static string CAD_WindowNumber {
            get {
                return ResourceManager.GetString("CAD_WindowNumber", resourceCulture);
            }
        }
        
        public static string CAD_WindowReferenceOn {
            get {
                return ResourceManager.GetString("CAD_WindowReferenceOn", resourceCulture);
            }
        }
        
        public static string CAD_Windows {
            get {
                return ResourceManager.GetString("CAD_Windows", resourceCulture);
            }
        }
        
        public static string CAD_WindowStandard {
            get {
                return ResourceManager.GetString("CAD_WindowStandard", resourceCulture);
            }
        }
        
        public static string CAD_WindowStyle {
            get {
                return ResourceManager.GetString("CAD_WindowStyle", resourceCulture);
            }
        }
        
        public static string CAD_WindowWidth {
            get {
                return ResourceManager.GetString("CAD_WindowWidth", resourceCulture);
            }
        }
        
        public static string CAD_Wire2D {
            get {
                return ResourceManager.GetString("CAD_Wire2D", resourceCulture);
            }
        }
        
        public static string CAD_Wire3D {
            get {
                return ResourceManager.GetString("CAD_Wire3D", resourceCulture);
            }
        }
        
        public static string CAD_XMargin {
            get {
                return ResourceManager.GetString("CAD_XMargin", resourceCulture);
            }
        }
        
        public static string CAD_Yes {
            get {
                return ResourceManager.GetString("CAD_Yes", resourceCulture);
            }
        }
        
        public static string CAD_YMargin {
            get {
                return ResourceManager.GetString("CAD_YMargin", resourceCulture);
            }
        }
        
        public static string CAD_Zone {
            get {
                return ResourceManager.GetString("CAD_Zone", resourceCulture);
            }
        }
        
        public static string CAD_Zquote {
            get {
                return ResourceManager.GetString("CAD_Zquote", resourceCulture);
            }
        }
        
        public static string Catalogo_Loading {
            get {
                return ResourceManager.GetString("Catalogo_Loading", resourceCulture);
            }
        }
        
        public static string CostPricelist_Inverse {
            get {
                return ResourceManager.GetString("CostPricelist_Inverse", resourceCulture);
            }
        }
        
        public static string CostPricelist_Standard {
            get {
                return ResourceManager.GetString("CostPricelist_Standard", resourceCulture);
            }
        }
        
        public static string CreazionePDFAutomatica {
            get {
                return ResourceManager.GetString("CreazionePDFAutomatica", resourceCulture);
            }
        }
        
        public static string CustomCommand_BlockEdit_Clone {
            get {
                return ResourceManager.GetString("CustomCommand_BlockEdit_Clone", resourceCulture);
            }
        }
        
        public static string CustomCommand_BlockEdit_CloneSpecial {
            get {
                return ResourceManager.GetString("CustomCommand_BlockEdit_CloneSpecial", resourceCulture);
            }
        }
        
        public static string CustomCommand_BlockEdit_EditDimensions {
            get {
                return ResourceManager.GetString("CustomCommand_BlockEdit_EditDimensions", resourceCulture);
            }
        }
        
        public static string CustomCommand_BlockEdit_EditExisting {
            get {
                return ResourceManager.GetString("CustomCommand_BlockEdit_EditExisting", resourceCulture);
            }
        }
        
        public static string CustomCommand_BlockEdit_FromFile {
            get {
                return ResourceManager.GetString("CustomCommand_BlockEdit_FromFile", resourceCulture);
            }
        }
        
        public static string CustomCommand_BlockEdit_SelectBasePoint {
            get {
                return ResourceManager.GetString("CustomCommand_BlockEdit_SelectBasePoint", resourceCulture);
            }
        }
        
        public static string CustomCommand_BlockEdit_SelectGeometry {
            get {
                return ResourceManager.GetString("CustomCommand_BlockEdit_SelectGeometry", resourceCulture);
            }
        }
        
        public static string CustomCommand_BlockEdit_selectGeometryMsg {
            get {
                return ResourceManager.GetString("CustomCommand_BlockEdit_selectGeometryMsg", resourceCulture);
            }
        }
        
        public static string DeleteMainAddress {
            get {
                return ResourceManager.GetString("DeleteMainAddress", resourceCulture);
            }
        }
        
        public static string DEMO_SoloInVersioneCompleta {
            get {
                return ResourceManager.GetString("DEMO_SoloInVersioneCompleta", resourceCulture);
            }
        }
        
        public static string Enable_Items_Enumeration {
            get {
                return ResourceManager.GetString("Enable Items Enumeration", resourceCulture);
            }
        }
        
        public static string Font {
            get {
                return ResourceManager.GetString("Font", resourceCulture);
            }
        }
        
        public static string FontStyleBold {
            get {
                return ResourceManager.GetString("FontStyleBold", resourceCulture);
            }
        }
        
        public static string FontStyleItalic {
            get {
                return ResourceManager.GetString("FontStyleItalic", resourceCulture);
            }
        }
        
        public static string FontStyleRegular {
            get {
                return ResourceManager.GetString("FontStyleRegular", resourceCulture);
            }
        }
        
        public static string FontStyleStrikeout {
            get {
                return ResourceManager.GetString("FontStyleStrikeout", resourceCulture);
            }
        }
        
        public static string FontStyleUnderline {
            get {
                return ResourceManager.GetString("FontStyleUnderline", resourceCulture);
            }
        }
        
        public static string Giustificazione {
            get {
                return ResourceManager.GetString("Giustificazione", resourceCulture);
            }
        }
        
        public static string ImportedCategories {
            get {
                return ResourceManager.GetString("ImportedCategories", resourceCulture);
            }
        }
        
        public static string IncludiVistaModello {
            get {
                return ResourceManager.GetString("IncludiVistaModello", resourceCulture);
            }
        }
        
        public static string InPlaceBlockEdit {
            get {
                return ResourceManager.GetString("InPlaceBlockEdit", resourceCulture);
            }
        }
        
        public static string InPlaceBlockEditError {
            get {
                return ResourceManager.GetString("InPlaceBlockEditError", resourceCulture);
            }
        }
        
        public static string InstallaTuttoBrand {
            get {
                return ResourceManager.GetString("InstallaTuttoBrand", resourceCulture);
            }
        }
        
        public static string InternalConnection {
            get {
                return ResourceManager.GetString("InternalConnection", resourceCulture);
            }
        }
        
        public static string AlignUcsToView {
            get {
                return ResourceManager.GetString("AlignUcsToView", resourceCulture);
            }
        }
        
        public static string LayerAuto {
            get {
                return ResourceManager.GetString("LayerAuto", resourceCulture);
            }
        }
        
        public static string Leaders {
            get {
                return ResourceManager.GetString("Leaders", resourceCulture);
            }
        }
        
        public static string LIC_ApplicazioneNonSupportata {
            get {
                return ResourceManager.GetString("LIC_ApplicazioneNonSupportata", resourceCulture);
            }
        }
        
        public static string LIC_ChiaveNonInserita {
            get {
                return ResourceManager.GetString("LIC_ChiaveNonInserita", resourceCulture);
            }
        }
        
        public static string LIC_ChiaveTemporanea {
            get {
                return ResourceManager.GetString("LIC_ChiaveTemporanea", resourceCulture);
            }
        }
        
        public static string LIC_ContinueEvaluation {
            get {
                return ResourceManager.GetString("LIC_ContinueEvaluation", resourceCulture);
            }
        }
        
        public static string LIC_GracePeriod {
            get {
                return ResourceManager.GetString("LIC_GracePeriod", resourceCulture);
            }
        }
        
        public static string LIC_LicenseGracePeriodOffline {
            get {
                return ResourceManager.GetString("LIC_LicenseGracePeriodOffline", resourceCulture);
            }
        }
        
        public static string LIC_LicenzaBloccata {
            get {
                return ResourceManager.GetString("LIC_LicenzaBloccata", resourceCulture);
            }
        }
        
        public static string LIC_LicenzaInesistente {
            get {
                return ResourceManager.GetString("LIC_LicenzaInesistente", resourceCulture);
            }
        }
        
        public static string LIC_LicenzaInvalida {
            get {
                return ResourceManager.GetString("LIC_LicenzaInvalida", resourceCulture);
            }
        }
        
        public static string LIC_LicenzaScaduta {
            get {
                return ResourceManager.GetString("LIC_LicenzaScaduta", resourceCulture);
            }
        }
        
        public static string LIC_SerialNumber {
            get {
                return ResourceManager.GetString("LIC_SerialNumber", resourceCulture);
            }
        }
        
        public static string LIC_VersioniIncompatibili {
            get {
                return ResourceManager.GetString("LIC_VersioniIncompatibili", resourceCulture);
            }
        }
        
        public static string LU_AbilitaAggiornamentoUnPassaggio {
            get {
                return ResourceManager.GetString("LU_AbilitaAggiornamentoUnPassaggio", resourceCulture);
            }
        }
        
        public static string LU_AbilitacontrolloAutomatico {
            get {
                return ResourceManager.GetString("LU_AbilitacontrolloAutomatico", resourceCulture);
            }
        }
        
        public static string LU_Aggiorna {
            get {
                return ResourceManager.GetString("LU_Aggiorna", resourceCulture);
            }
        }
        
        public static string LU_AggiornamentiPresenti {
            get {
                return ResourceManager.GetString("LU_AggiornamentiPresenti", resourceCulture);
            }
        }
        
        public static string LU_AltreOpzioni {
            get {
                return ResourceManager.GetString("LU_AltreOpzioni", resourceCulture);
            }
        }
        
        public static string LU_Anagrafica {
            get {
                return ResourceManager.GetString("LU_Anagrafica", resourceCulture);
            }
        }
        
        public static string LU_ApplicazioniGruppo {
            get {
                return ResourceManager.GetString("LU_ApplicazioniGruppo", resourceCulture);
            }
        }
        
        public static string LU_Attivo {
            get {
                return ResourceManager.GetString("LU_Attivo", resourceCulture);
            }
        }
        
        public static string LU_Automatico {
            get {
                return ResourceManager.GetString("LU_Automatico", resourceCulture);
            }
        }
        
        public static string LU_AvvisoChiusuraLiveUpdate {
            get {
                return ResourceManager.GetString("LU_AvvisoChiusuraLiveUpdate", resourceCulture);
            }
        }
        
        public static string LU_BrandGruppo {
            get {
                return ResourceManager.GetString("LU_BrandGruppo", resourceCulture);
            }
        }
        
        public static string LU_ControlloAggiornamenti {
            get {
                return ResourceManager.GetString("LU_ControlloAggiornamenti", resourceCulture);
            }
        }
        
        public static string LU_CredenzialiNonValide {
            get {
                return ResourceManager.GetString("LU_CredenzialiNonValide", resourceCulture);
            }
        }
        
        public static string LU_CurrentVersion {
            get {
                return ResourceManager.GetString("LU_CurrentVersion", resourceCulture);
            }
        }
        
        public static string LU_Download {
            get {
                return ResourceManager.GetString("LU_Download", resourceCulture);
            }
        }
        
        public static string LU_ErroreRaggiungimentoServer {
            get {
                return ResourceManager.GetString("LU_ErroreRaggiungimentoServer", resourceCulture);
            }
        }
        
        public static string LU_File {
            get {
                return ResourceManager.GetString("LU_File", resourceCulture);
            }
        }
        
        public static string LU_FrameworkError462 {
            get {
                return ResourceManager.GetString("LU_FrameworkError462", resourceCulture);
            }
        }
        
        public static string LU_FrameworkWarning462 {
            get {
                return ResourceManager.GetString("LU_FrameworkWarning462", resourceCulture);
            }
        }
        
        public static string LU_InstallaTutto {
            get {
                return ResourceManager.GetString("LU_InstallaTutto", resourceCulture);
            }
        }
        
        public static string LU_InstallaTuttoSW {
            get {
                return ResourceManager.GetString("LU_InstallaTuttoSW", resourceCulture);
            }
        }
        
        public static string LU_InstallLiveUpdate {
            get {
                return ResourceManager.GetString("LU_InstallLiveUpdate", resourceCulture);
            }
        }
        
        public static string LU_Loading {
            get {
                return ResourceManager.GetString("LU_Loading", resourceCulture);
            }
        }
        
        public static string LU_LocalFile {
            get {
                return ResourceManager.GetString("LU_LocalFile", resourceCulture);
            }
        }
        
        public static string LU_LoginPerScaricareAggiornamenti {
            get {
                return ResourceManager.GetString("LU_LoginPerScaricareAggiornamenti", resourceCulture);
            }
        }
        
        public static string LU_MostraFileScaricabili {
            get {
                return ResourceManager.GetString("LU_MostraFileScaricabili", resourceCulture);
            }
        }
        
        public static string LU_FiltraPerTipologia {
            get {
                return ResourceManager.GetString("LU_FiltraPerTipologia", resourceCulture);
            }
        }
        
        public static string LU_Navigazione {
            get {
                return ResourceManager.GetString("LU_Navigazione", resourceCulture);
            }
        }
        
        public static string LU_NuoviAggiornamenti {
            get {
                return ResourceManager.GetString("LU_NuoviAggiornamenti", resourceCulture);
            }
        }
        
        public static string LU_PasswordErrata {
            get {
                return ResourceManager.GetString("LU_PasswordErrata", resourceCulture);
            }
        }
        
        public static string LU_ResetIIS {
            get {
                return ResourceManager.GetString("LU_ResetIIS", resourceCulture);
            }
        }
        
        public static string LU_RidottoAdIcona {
            get {
                return ResourceManager.GetString("LU_RidottoAdIcona", resourceCulture);
            }
        }
        
        public static string LU_Scarica {
            get {
                return ResourceManager.GetString("LU_Scarica", resourceCulture);
            }
        }
        
        public static string LU_ScaricaTuttoSW {
            get {
                return ResourceManager.GetString("LU_ScaricaTuttoSW", resourceCulture);
            }
        }
        
        public static string LU_SearchFileUpdate {
            get {
                return ResourceManager.GetString("LU_SearchFileUpdate", resourceCulture);
            }
        }
        
        public static string LU_SearchingForUpdates {
            get {
                return ResourceManager.GetString("LU_SearchingForUpdates", resourceCulture);
            }
        }
        
        public static string LU_SearchingForUpdates2 {
            get {
                return ResourceManager.GetString("LU_SearchingForUpdates2", resourceCulture);
            }
        }
        
        public static string LU_ServerBloccato {
            get {
                return ResourceManager.GetString("LU_ServerBloccato", resourceCulture);
            }
        }
        
        public static string LU_ServizioNonAggiornato {
            get {
                return ResourceManager.GetString("LU_ServizioNonAggiornato", resourceCulture);
            }
        }
        
        public static string LU_ServizioNonInstallato {
            get {
                return ResourceManager.GetString("LU_ServizioNonInstallato", resourceCulture);
            }
        }
        
        public static string LU_State {
            get {
                return ResourceManager.GetString("LU_State", resourceCulture);
            }
        }
        
        public static string LU_TheSoftwareIsUpdated {
            get {
                return ResourceManager.GetString("LU_TheSoftwareIsUpdated", resourceCulture);
            }
        }
        
        public static string LU_TT_Brand {
            get {
                return ResourceManager.GetString("LU_TT_Brand", resourceCulture);
            }
        }
        
        public static string LU_TT_File {
            get {
                return ResourceManager.GetString("LU_TT_File", resourceCulture);
            }
        }
        
        public static string LU_TT_iQuote {
            get {
                return ResourceManager.GetString("LU_TT_iQuote", resourceCulture);
            }
        }
        
        public static string LU_TT_velsaVex {
            get {
                return ResourceManager.GetString("LU_TT_velsaVex", resourceCulture);
            }
        }
        
        public static string LU_TT_iQuoteCad {
            get {
                return ResourceManager.GetString("LU_TT_iQuoteCad", resourceCulture);
            }
        }
        
        public static string LU_TT_TuttiAggiornamenti {
            get {
                return ResourceManager.GetString("LU_TT_TuttiAggiornamenti", resourceCulture);
            }
        }
        
        public static string LU_UtenteNonValido {
            get {
                return ResourceManager.GetString("LU_UtenteNonValido", resourceCulture);
            }
        }
        
        public static string LUE_BrandStessoNome {
            get {
                return ResourceManager.GetString("LUE_BrandStessoNome", resourceCulture);
            }
        }
        
        public static string LUE_ErroreOttenimentoAggiornamenti {
            get {
                return ResourceManager.GetString("LUE_ErroreOttenimentoAggiornamenti", resourceCulture);
            }
        }
        
        public static string LUE_ErroreOttenimentoThread {
            get {
                return ResourceManager.GetString("LUE_ErroreOttenimentoThread", resourceCulture);
            }
        }
        
        public static string LUE_FTPIrraggiungibile {
            get {
                return ResourceManager.GetString("LUE_FTPIrraggiungibile", resourceCulture);
            }
        }
        
        public static string LUE_LicenzaNonAbilitata {
            get {
                return ResourceManager.GetString("LUE_LicenzaNonAbilitata", resourceCulture);
            }
        }
        
        public static string LUE_ServerIrraggiungibile {
            get {
                return ResourceManager.GetString("LUE_ServerIrraggiungibile", resourceCulture);
            }
        }
        
        public static string LUE_StessoListinoAssociatoStessoBrand {
            get {
                return ResourceManager.GetString("LUE_StessoListinoAssociatoStessoBrand", resourceCulture);
            }
        }
        
        public static string ModalitàCopiaAdIstanzeMultiple {
            get {
                return ResourceManager.GetString("ModalitàCopiaAdIstanzeMultiple", resourceCulture);
            }
        }
        
        public static string MultiSelection {
            get {
                return ResourceManager.GetString("MultiSelection", resourceCulture);
            }
        }
        
        public static string NoSelectedArticle {
            get {
                return ResourceManager.GetString("NoSelectedArticle", resourceCulture);
            }
        }
        
        public static string NumerazioneCostante {
            get {
                return ResourceManager.GetString("NumerazioneCostante", resourceCulture);
            }
        }
        
        public static string PageInformationLocation {
            get {
                return ResourceManager.GetString("PageInformationLocation", resourceCulture);
            }
        }
        
        public static string Posizione {
            get {
                return ResourceManager.GetString("Posizione", resourceCulture);
            }
        }
        
        public static string Prefisso {
            get {
                return ResourceManager.GetString("Prefisso", resourceCulture);
            }
        }
        
        public static string PrefissoSuffisso {
            get {
                return ResourceManager.GetString("PrefissoSuffisso", resourceCulture);
            }
        }
        
        public static string RenumPosTitle {
            get {
                return ResourceManager.GetString("RenumPosTitle", resourceCulture);
            }
        }
        
        public static string RenumStyle {
            get {
                return ResourceManager.GetString("RenumStyle", resourceCulture);
            }
        }
        
        public static string RisolutoreErrori {
            get {
                return ResourceManager.GetString("RisolutoreErrori", resourceCulture);
            }
        }
        
        public static string RPT_AccessorioAlternativo {
            get {
                return ResourceManager.GetString("RPT_AccessorioAlternativo", resourceCulture);
            }
        }
        
        public static string RPT_AccessorioAlternativoSpeciale {
            get {
                return ResourceManager.GetString("RPT_AccessorioAlternativoSpeciale", resourceCulture);
            }
        }
        
        public static string RPT_AccessorioCostoAggiuntivo {
            get {
                return ResourceManager.GetString("RPT_AccessorioCostoAggiuntivo", resourceCulture);
            }
        }
        
        public static string RPT_AccessorioEsistente {
            get {
                return ResourceManager.GetString("RPT_AccessorioEsistente", resourceCulture);
            }
        }
        
        public static string RPT_AccessorioOpzionale {
            get {
                return ResourceManager.GetString("RPT_AccessorioOpzionale", resourceCulture);
            }
        }
        
        public static string RPT_AccessorioOpzionaleSpeciale {
            get {
                return ResourceManager.GetString("RPT_AccessorioOpzionaleSpeciale", resourceCulture);
            }
        }
        
        public static string RPT_AccessorioSpeciale {
            get {
                return ResourceManager.GetString("RPT_AccessorioSpeciale", resourceCulture);
            }
        }
        
        public static string RPT_Accessory {
            get {
                return ResourceManager.GetString("RPT_Accessory", resourceCulture);
            }
        }
        
        public static string RPT_AdditionalCosts {
            get {
                return ResourceManager.GetString("RPT_AdditionalCosts", resourceCulture);
            }
        }
        
        public static string RPT_AdditionalDiscount {
            get {
                return ResourceManager.GetString("RPT_AdditionalDiscount", resourceCulture);
            }
        }
        
        public static string RPT_Agreement {
            get {
                return ResourceManager.GetString("RPT_Agreement", resourceCulture);
            }
        }
        
        public static string RPT_AgreementOnReportLayout {
            get {
                return ResourceManager.GetString("RPT_AgreementOnReportLayout", resourceCulture);
            }
        }
        
        public static string RPT_Alternative {
            get {
                return ResourceManager.GetString("RPT_Alternative", resourceCulture);
            }
        }
        
        public static string RPT_AnalysisPrintPrefix {
            get {
                return ResourceManager.GetString("RPT_AnalysisPrintPrefix", resourceCulture);
            }
        }
        
        public static string RPT_Anteprima {
            get {
                return ResourceManager.GetString("RPT_Anteprima", resourceCulture);
            }
        }
        
        public static string RPT_Anteprima_Catalogo {
            get {
                return ResourceManager.GetString("RPT_Anteprima_Catalogo", resourceCulture);
            }
        }
        
        public static string RPT_Area {
            get {
                return ResourceManager.GetString("RPT_Area", resourceCulture);
            }
        }
        
        public static string RPT_AreaDiscount {
            get {
                return ResourceManager.GetString("RPT_AreaDiscount", resourceCulture);
            }
        }
        
        public static string RPT_ArticleOnlyOwnPrice {
            get {
                return ResourceManager.GetString("RPT_ArticleOnlyOwnPrice", resourceCulture);
            }
        }
        
        public static string RPT_ArticoloAlternativo {
            get {
                return ResourceManager.GetString("RPT_ArticoloAlternativo", resourceCulture);
            }
        }
        
        public static string RPT_ArticoloAlternativoSpeciale {
            get {
                return ResourceManager.GetString("RPT_ArticoloAlternativoSpeciale", resourceCulture);
            }
        }
        
        public static string RPT_ArticoloEsistente {
            get {
                return ResourceManager.GetString("RPT_ArticoloEsistente", resourceCulture);
            }
        }
        
        public static string RPT_ArticoloOpzionale {
            get {
                return ResourceManager.GetString("RPT_ArticoloOpzionale", resourceCulture);
            }
        }
        
        public static string RPT_ArticoloOpzionaleSpeciale {
            get {
                return ResourceManager.GetString("RPT_ArticoloOpzionaleSpeciale", resourceCulture);
            }
        }
        
        public static string RPT_ArticoloSpeciale {
            get {
                return ResourceManager.GetString("RPT_ArticoloSpeciale", resourceCulture);
            }
        }
        
        public static string RPT_AutoscaleEnabled {
            get {
                return ResourceManager.GetString("RPT_AutoscaleEnabled", resourceCulture);
            }
        }
        
        public static string RPT_BankCharges {
            get {
                return ResourceManager.GetString("RPT_BankCharges", resourceCulture);
            }
        }
        
        public static string RPT_Brand2 {
            get {
                return ResourceManager.GetString("RPT_Brand2", resourceCulture);
            }
        }
        
        public static string RPT_BrandDots {
            get {
                return ResourceManager.GetString("RPT_BrandDots", resourceCulture);
            }
        }
        
        public static string RPT_Cancel {
            get {
                return ResourceManager.GetString("RPT_Cancel", resourceCulture);
            }
        }
        
        public static string RPT_CatAccessoryProperties {
            get {
                return ResourceManager.GetString("RPT_CatAccessoryProperties", resourceCulture);
            }
        }
        
        public static string RPT_CatalogPrintPrefix {
            get {
                return ResourceManager.GetString("RPT_CatalogPrintPrefix", resourceCulture);
            }
        }
        
        public static string RPT_CatalogueIndex {
            get {
                return ResourceManager.GetString("RPT_CatalogueIndex", resourceCulture);
            }
        }
        
        public static string RPT_CatFirstPage {
            get {
                return ResourceManager.GetString("RPT_CatFirstPage", resourceCulture);
            }
        }
        
        public static string RPT_CatItemProperties {
            get {
                return ResourceManager.GetString("RPT_CatItemProperties", resourceCulture);
            }
        }
        
        public static string RPT_CatLayout {
            get {
                return ResourceManager.GetString("RPT_CatLayout", resourceCulture);
            }
        }
        
        public static string RPT_CatPrices {
            get {
                return ResourceManager.GetString("RPT_CatPrices", resourceCulture);
            }
        }
        
        public static string RPT_CatTag {
            get {
                return ResourceManager.GetString("RPT_CatTag", resourceCulture);
            }
        }
        
        public static string RPT_CatTotals {
            get {
                return ResourceManager.GetString("RPT_CatTotals", resourceCulture);
            }
        }
        
        public static string RPT_CatVisibility {
            get {
                return ResourceManager.GetString("RPT_CatVisibility", resourceCulture);
            }
        }
        
        public static string RPT_ClearAgreement {
            get {
                return ResourceManager.GetString("RPT_ClearAgreement", resourceCulture);
            }
        }
        
        public static string RPT_ClearCustomTemplate {
            get {
                return ResourceManager.GetString("RPT_ClearCustomTemplate", resourceCulture);
            }
        }
        
        public static string RPT_Code {
            get {
                return ResourceManager.GetString("RPT_Code", resourceCulture);
            }
        }
        
        public static string RPT_Code_Acc {
            get {
                return ResourceManager.GetString("RPT_Code_Acc", resourceCulture);
            }
        }
        
        public static string RPT_CodeDots {
            get {
                return ResourceManager.GetString("RPT_CodeDots", resourceCulture);
            }
        }
        
        public static string RPT_CompleteDescription {
            get {
                return ResourceManager.GetString("RPT_CompleteDescription", resourceCulture);
            }
        }
        
        public static string RPT_CompleteDescription_Acc {
            get {
                return ResourceManager.GetString("RPT_CompleteDescription_Acc", resourceCulture);
            }
        }
        
        public static string RPT_Condition1 {
            get {
                return ResourceManager.GetString("RPT_Condition1", resourceCulture);
            }
        }
        
        public static string RPT_Condition2 {
            get {
                return ResourceManager.GetString("RPT_Condition2", resourceCulture);
            }
        }
        
        public static string RPT_Condition3 {
            get {
                return ResourceManager.GetString("RPT_Condition3", resourceCulture);
            }
        }
        
        public static string RPT_Condition4 {
            get {
                return ResourceManager.GetString("RPT_Condition4", resourceCulture);
            }
        }
        
        public static string RPT_Cost {
            get {
                return ResourceManager.GetString("RPT_Cost", resourceCulture);
            }
        }
        
        public static string RPT_CostiAggiuntivi_normal {
            get {
                return ResourceManager.GetString("RPT_CostiAggiuntivi_normal", resourceCulture);
            }
        }
        
        public static string RPT_CostList {
            get {
                return ResourceManager.GetString("RPT_CostList", resourceCulture);
            }
        }
        
        public static string RPT_CostMargin {
            get {
                return ResourceManager.GetString("RPT_CostMargin", resourceCulture);
            }
        }
        
        public static string RPT_CostMarginPerc {
            get {
                return ResourceManager.GetString("RPT_CostMarginPerc", resourceCulture);
            }
        }
        
        public static string RPT_CreateDate {
            get {
                return ResourceManager.GetString("RPT_CreateDate", resourceCulture);
            }
        }
        
        public static string RPT_Currency {
            get {
                return ResourceManager.GetString("RPT_Currency", resourceCulture);
            }
        }
        
        public static string RPT_Customer {
            get {
                return ResourceManager.GetString("RPT_Customer", resourceCulture);
            }
        }
        
        public static string RPT_CustomerLocation {
            get {
                return ResourceManager.GetString("RPT_CustomerLocation", resourceCulture);
            }
        }
        
        public static string RPT_CustomizeModel {
            get {
                return ResourceManager.GetString("RPT_CustomizeModel", resourceCulture);
            }
        }
        
        public static string RPT_Date {
            get {
                return ResourceManager.GetString("RPT_Date", resourceCulture);
            }
        }
        
        public static string RPT_DateDots {
            get {
                return ResourceManager.GetString("RPT_DateDots", resourceCulture);
            }
        }
        
        public static string RPT_DateLocation {
            get {
                return ResourceManager.GetString("RPT_DateLocation", resourceCulture);
            }
        }
        
        public static string RPT_Delete {
            get {
                return ResourceManager.GetString("RPT_Delete", resourceCulture);
            }
        }
        
        public static string RPT_DeleteError {
            get {
                return ResourceManager.GetString("RPT_DeleteError", resourceCulture);
            }
        }
        
        public static string RPT_Delivery {
            get {
                return ResourceManager.GetString("RPT_Delivery", resourceCulture);
            }
        }
    }
}
