namespace iQuoteResources {
    public partial class iQuoteResource {
        
        public static string CAD_DrawFloorAndCeiling {
            get {
                return ResourceManager.GetString("CAD_DrawFloorAndCeiling", resourceCulture);
            }
        }
        
        public static string CAD_DrawFrameHead {
            get {
                return ResourceManager.GetString("CAD_DrawFrameHead", resourceCulture);
            }
        }
        
        public static string CAD_DrawNiche {
            get {
                return ResourceManager.GetString("CAD_DrawNiche", resourceCulture);
            }
        }
        
        public static string CAD_DrawNichePilaster {
            get {
                return ResourceManager.GetString("CAD_DrawNichePilaster", resourceCulture);
            }
        }
        
        public static string CAD_DrawSkirting {
            get {
                return ResourceManager.GetString("CAD_DrawSkirting", resourceCulture);
            }
        }
        
        public static string CAD_DrawWall {
            get {
                return ResourceManager.GetString("CAD_DrawWall", resourceCulture);
            }
        }
        
        public static string CAD_DrawWindow {
            get {
                return ResourceManager.GetString("CAD_DrawWindow", resourceCulture);
            }
        }
        
        public static string CAD_Edge {
            get {
                return ResourceManager.GetString("CAD_Edge", resourceCulture);
            }
        }

        public static string CAD_Edges {
            get {
                return ResourceManager.GetString("CAD_Edges", resourceCulture);
            }
        }

        public static string CAD_Edit {
            get {
                return ResourceManager.GetString("CAD_Edit", resourceCulture);
            }
        }

        public static string CAD_EditBlock {
            get {
                return ResourceManager.GetString("CAD_EditBlock", resourceCulture);
            }
        }

        public static string CAD_EditLightsGroup {
            get {
                return ResourceManager.GetString("CAD_EditLightsGroup", resourceCulture);
            }
        }

        public static string CAD_EmptyValueSet {
            get {
                return ResourceManager.GetString("CAD_EmptyValueSet", resourceCulture);
            }
        }

        public static string CAD_EmptyZone {
            get {
                return ResourceManager.GetString("CAD_EmptyZone", resourceCulture);
            }
        }

        public static string CAD_EnableView {
            get {
                return ResourceManager.GetString("CAD_EnableView", resourceCulture);
            }
        }

        public static string CAD_EnterAnOption {
            get {
                return ResourceManager.GetString("CAD_EnterAnOption", resourceCulture);
            }
        }

        public static string CAD_EnterDestinationCameraHeight {
            get {
                return ResourceManager.GetString("CAD_EnterDestinationCameraHeight", resourceCulture);
            }
        }

        public static string CAD_EnterLayoutName {
            get {
                return ResourceManager.GetString("CAD_EnterLayoutName", resourceCulture);
            }
        }

        public static string CAD_EnterLensFocal {
            get {
                return ResourceManager.GetString("CAD_EnterLensFocal", resourceCulture);
            }
        }

        public static string CAD_EnterScale {
            get {
                return ResourceManager.GetString("CAD_EnterScale", resourceCulture);
            }
        }

        public static string CAD_EnterSourceCameraHeight {
            get {
                return ResourceManager.GetString("CAD_EnterSourceCameraHeight", resourceCulture);
            }
        }

        public static string CAD_EnterViewName {
            get {
                return ResourceManager.GetString("CAD_EnterViewName", resourceCulture);
            }
        }

        public static string CAD_EnterViewNumber {
            get {
                return ResourceManager.GetString("CAD_EnterViewNumber", resourceCulture);
            }
        }

        public static string CAD_EnterVisualStyleName {
            get {
                return ResourceManager.GetString("CAD_EnterVisualStyleName", resourceCulture);
            }
        }

        public static string CAD_EqlIn {
            get {
                return ResourceManager.GetString("CAD_EqlIn", resourceCulture);
            }
        }

        public static string CAD_Equal {
            get {
                return ResourceManager.GetString("CAD_Equal", resourceCulture);
            }
        }

        public static string CAD_Equipement {
            get {
                return ResourceManager.GetString("CAD_Equipement", resourceCulture);
            }
        }

        public static string CAD_Equipments {
            get {
                return ResourceManager.GetString("CAD_Equipments", resourceCulture);
            }
        }

        public static string CAD_ExecuteBatFile {
            get {
                return ResourceManager.GetString("CAD_ExecuteBatFile", resourceCulture);
            }
        }

        public static string CAD_ExistingName {
            get {
                return ResourceManager.GetString("CAD_ExistingName", resourceCulture);
            }
        }

        public static string CAD_ExplodeArticle {
            get {
                return ResourceManager.GetString("CAD_ExplodeArticle", resourceCulture);
            }
        }

        public static string CAD_ExplodeTitleBlock {
            get {
                return ResourceManager.GetString("CAD_ExplodeTitleBlock", resourceCulture);
            }
        }

        public static string CAD_External {
            get {
                return ResourceManager.GetString("CAD_External", resourceCulture);
            }
        }

        public static string CAD_ExternalAngolation {
            get {
                return ResourceManager.GetString("CAD_ExternalAngolation", resourceCulture);
            }
        }

        public static string CAD_ExternalLinks {
            get {
                return ResourceManager.GetString("CAD_ExternalLinks", resourceCulture);
            }
        }

        public static string CAD_ExternalTip {
            get {
                return ResourceManager.GetString("CAD_ExternalTip", resourceCulture);
            }
        }

        public static string CAD_FavoritesAutoRedefine {
            get {
                return ResourceManager.GetString("CAD_FavoritesAutoRedefine", resourceCulture);
            }
        }

        public static string CAD_FileName {
            get {
                return ResourceManager.GetString("CAD_FileName", resourceCulture);
            }
        }

        public static string CAD_FileScrPath {
            get {
                return ResourceManager.GetString("CAD_FileScrPath", resourceCulture);
            }
        }

        public static string CAD_FindCompanion {
            get {
                return ResourceManager.GetString("CAD_FindCompanion", resourceCulture);
            }
        }

        public static string CAD_FindGrid {
            get {
                return ResourceManager.GetString("CAD_FindGrid", resourceCulture);
            }
        }

        public static string CAD_FixturesDelete {
            get {
                return ResourceManager.GetString("CAD_FixturesDelete", resourceCulture);
            }
        }

        public static string CAD_Floor {
            get {
                return ResourceManager.GetString("CAD_Floor", resourceCulture);
            }
        }
        
        public static string CAD_FloorGrate {
            get {
                return ResourceManager.GetString("CAD_FloorGrate", resourceCulture);
            }
        }
        
        public static string CAD_FloorGrateConfigurator {
            get {
                return ResourceManager.GetString("CAD_FloorGrateConfigurator", resourceCulture);
            }
        }
        
        public static string CAD_FloorGrateConnectionCentral {
            get {
                return ResourceManager.GetString("CAD_FloorGrateConnectionCentral", resourceCulture);
            }
        }
        
        public static string CAD_FloorGrateConnectionLateral {
            get {
                return ResourceManager.GetString("CAD_FloorGrateConnectionLateral", resourceCulture);
            }
        }
        
        public static string CAD_FloorLevel {
            get {
                return ResourceManager.GetString("CAD_FloorLevel", resourceCulture);
            }
        }
        
        public static string CAD_Floors {
            get {
                return ResourceManager.GetString("CAD_Floors", resourceCulture);
            }
        }
        
        public static string CAD_Floors_Ceilings {
            get {
                return ResourceManager.GetString("CAD_Floors_Ceilings", resourceCulture);
            }
        }
        
        public static string CAD_FrameFit {
            get {
                return ResourceManager.GetString("CAD_FrameFit", resourceCulture);
            }
        }
        
        public static string CAD_FrameHeight {
            get {
                return ResourceManager.GetString("CAD_FrameHeight", resourceCulture);
            }
        }
        
        public static string CAD_FrameList {
            get {
                return ResourceManager.GetString("CAD_FrameList", resourceCulture);
            }
        }
        
        public static string CAD_FrameMargin {
            get {
                return ResourceManager.GetString("CAD_FrameMargin", resourceCulture);
            }
        }
        
        public static string CAD_FrameRotate {
            get {
                return ResourceManager.GetString("CAD_FrameRotate", resourceCulture);
            }
        }
        
        public static string CAD_FrameWidth {
            get {
                return ResourceManager.GetString("CAD_FrameWidth", resourceCulture);
            }
        }
        
        public static string CAD_FromFile {
            get {
                return ResourceManager.GetString("CAD_FromFile", resourceCulture);
            }
        }
        
        public static string CAD_FrontView {
            get {
                return ResourceManager.GetString("CAD_FrontView", resourceCulture);
            }
        }
        
        public static string CAD_GeneralParameters {
            get {
                return ResourceManager.GetString("CAD_GeneralParameters", resourceCulture);
            }
        }
        
        public static string CAD_Group {
            get {
                return ResourceManager.GetString("CAD_Group", resourceCulture);
            }
        }
        
        public static string CAD_HeadBrandList {
            get {
                return ResourceManager.GetString("CAD_HeadBrandList", resourceCulture);
            }
        }
        
        public static string CAD_HeadList {
            get {
                return ResourceManager.GetString("CAD_HeadList", resourceCulture);
            }
        }
        
        public static string CAD_Height {
            get {
                return ResourceManager.GetString("CAD_Height", resourceCulture);
            }
        }
        
        public static string CAD_Height_B {
            get {
                return ResourceManager.GetString("CAD_Height_B", resourceCulture);
            }
        }
        
        public static string CAD_HeightFloor {
            get {
                return ResourceManager.GetString("CAD_HeightFloor", resourceCulture);
            }
        }
        
        public static string CAD_HeightFromGround_C {
            get {
                return ResourceManager.GetString("CAD_HeightFromGround_C", resourceCulture);
            }
        }
        
        public static string CAD_Hidden {
            get {
                return ResourceManager.GetString("CAD_Hidden", resourceCulture);
            }
        }
        
        public static string CAD_HideNotSelectedConnections {
            get {
                return ResourceManager.GetString("CAD_HideNotSelectedConnections", resourceCulture);
            }
        }
        
        public static string CAD_HideObjects {
            get {
                return ResourceManager.GetString("CAD_HideObjects", resourceCulture);
            }
        }
        
        public static string CAD_High {
            get {
                return ResourceManager.GetString("CAD_High", resourceCulture);
            }
        }
        
        public static string CAD_HoodConfigurator {
            get {
                return ResourceManager.GetString("CAD_HoodConfigurator", resourceCulture);
            }
        }
        
        public static string CAD_HoodInsertion {
            get {
                return ResourceManager.GetString("CAD_HoodInsertion", resourceCulture);
            }
        }
        
        public static string CAD_HorizontalDim {
            get {
                return ResourceManager.GetString("CAD_HorizontalDim", resourceCulture);
            }
        }
        
        public static string CAD_ImplodeArticle {
            get {
                return ResourceManager.GetString("CAD_ImplodeArticle", resourceCulture);
            }
        }
        
        public static string CAD_InfoPosColorMapping {
            get {
                return ResourceManager.GetString("CAD_InfoPosColorMapping", resourceCulture);
            }
        }
        
        public static string CAD_InputFolder {
            get {
                return ResourceManager.GetString("CAD_InputFolder", resourceCulture);
            }
        }
        
        public static string CAD_InserisciConfigurazione {
            get {
                return ResourceManager.GetString("CAD_InserisciConfigurazione", resourceCulture);
            }
        }
        
        public static string CAD_Insert {
            get {
                return ResourceManager.GetString("CAD_Insert", resourceCulture);
            }
        }
        
        public static string CAD_Inside {
            get {
                return ResourceManager.GetString("CAD_Inside", resourceCulture);
            }
        }
        
        public static string CAD_Intensity {
            get {
                return ResourceManager.GetString("CAD_Intensity", resourceCulture);
            }
        }
        
        public static string CAD_IntensityBorder {
            get {
                return ResourceManager.GetString("CAD_IntensityBorder", resourceCulture);
            }
        }
        
        public static string CAD_IntensityCenter {
            get {
                return ResourceManager.GetString("CAD_IntensityCenter", resourceCulture);
            }
        }
        
        public static string CAD_Internal {
            get {
                return ResourceManager.GetString("CAD_Internal", resourceCulture);
            }
        }
        
        public static string CAD_InternalLinks {
            get {
                return ResourceManager.GetString("CAD_InternalLinks", resourceCulture);
            }
        }
        
        public static string CAD_InternalTip {
            get {
                return ResourceManager.GetString("CAD_InternalTip", resourceCulture);
            }
        }
        
        public static string CAD_Intersected {
            get {
                return ResourceManager.GetString("CAD_Intersected", resourceCulture);
            }
        }
        
        public static string CAD_Invisible {
            get {
                return ResourceManager.GetString("CAD_Invisible", resourceCulture);
            }
        }

        public static string CAD_IqcSectionAspectEnum_Hidden {
            get {
                return ResourceManager.GetString("CAD_IqcSectionAspectEnum_Hidden", resourceCulture);
            }
        }
        
        public static string CAD_IqcSectionAspectEnum_Shaded {
            get {
                return ResourceManager.GetString("CAD_IqcSectionAspectEnum_Shaded", resourceCulture);
            }
        }
        
        public static string CAD_IqcSectionAspectEnum_Wireframe {
            get {
                return ResourceManager.GetString("CAD_IqcSectionAspectEnum_Wireframe", resourceCulture);
            }
        }
        
        public static string CAD_IqcSectionDepthStyleEnum_Distance {
            get {
                return ResourceManager.GetString("CAD_IqcSectionDepthStyleEnum_Distance", resourceCulture);
            }
        }
        
        public static string CAD_IqcSectionDepthStyleEnum_Full {
            get {
                return ResourceManager.GetString("CAD_IqcSectionDepthStyleEnum_Full", resourceCulture);
            }
        }
        
        public static string CAD_IqcSectionSymbolEnum_Block {
            get {
                return ResourceManager.GetString("CAD_IqcSectionSymbolEnum_Block", resourceCulture);
            }
        }
        
        public static string CAD_IqcSectionSymbolEnum_Line {
            get {
                return ResourceManager.GetString("CAD_IqcSectionSymbolEnum_Line", resourceCulture);
            }
        }
        
        public static string CAD_IqcSectionSymbolEnum_Nothing {
            get {
                return ResourceManager.GetString("CAD_IqcSectionSymbolEnum_Nothing", resourceCulture);
            }
        }
        
        public static string CAD_IsolateMulti {
            get {
                return ResourceManager.GetString("CAD_IsolateMulti", resourceCulture);
            }
        }
        
        public static string CAD_IsolateSingle {
            get {
                return ResourceManager.GetString("CAD_IsolateSingle", resourceCulture);
            }
        }
        
        public static string CAD_Junctions {
            get {
                return ResourceManager.GetString("CAD_Junctions", resourceCulture);
            }
        }
        
        public static string CAD_Layer_tooltip {
            get {
                return ResourceManager.GetString("CAD_Layer_tooltip", resourceCulture);
            }
        }
        
        public static string CAD_LayerFilter3D {
            get {
                return ResourceManager.GetString("CAD_LayerFilter3D", resourceCulture);
            }
        }
        
        public static string CAD_LayerList {
            get {
                return ResourceManager.GetString("CAD_LayerList", resourceCulture);
            }
        }
        
        public static string CAD_Layout {
            get {
                return ResourceManager.GetString("CAD_Layout", resourceCulture);
            }
        }
        
        public static string CAD_LayoutScale {
            get {
                return ResourceManager.GetString("CAD_LayoutScale", resourceCulture);
            }
        }
        
        public static string CAD_LeaderInsertion {
            get {
                return ResourceManager.GetString("CAD_LeaderInsertion", resourceCulture);
            }
        }
        
        public static string CAD_LeaderMinDistance {
            get {
                return ResourceManager.GetString("CAD_LeaderMinDistance", resourceCulture);
            }
        }
        
        public static string CAD_LeaderSettings {
            get {
                return ResourceManager.GetString("CAD_LeaderSettings", resourceCulture);
            }
        }
        
        public static string CAD_LeaderTextAlignement_Center {
            get {
                return ResourceManager.GetString("CAD_LeaderTextAlignement_Center", resourceCulture);
            }
        }
        
        public static string CAD_LeaderTextAlignement_Left {
            get {
                return ResourceManager.GetString("CAD_LeaderTextAlignement_Left", resourceCulture);
            }
        }
        
        public static string CAD_LeaderTextAlignement_Right {
            get {
                return ResourceManager.GetString("CAD_LeaderTextAlignement_Right", resourceCulture);
            }
        }
        
        public static string CAD_Left {
            get {
                return ResourceManager.GetString("CAD_Left", resourceCulture);
            }
        }
        
        public static string CAD_LeftView {
            get {
                return ResourceManager.GetString("CAD_LeftView", resourceCulture);
            }
        }
        
        public static string CAD_Lens {
            get {
                return ResourceManager.GetString("CAD_Lens", resourceCulture);
            }
        }
        
        public static string CAD_Lensmm {
            get {
                return ResourceManager.GetString("CAD_Lensmm", resourceCulture);
            }
        }
        
        public static string CAD_Library {
            get {
                return ResourceManager.GetString("CAD_Library", resourceCulture);
            }
        }
        
        public static string CAD_LibraryFilterParameters {
            get {
                return ResourceManager.GetString("CAD_LibraryFilterParameters", resourceCulture);
            }
        }
        
        public static string CAD_LightBlock {
            get {
                return ResourceManager.GetString("CAD_LightBlock", resourceCulture);
            }
        }
        
        public static string CAD_LightBulb {
            get {
                return ResourceManager.GetString("CAD_LightBulb", resourceCulture);
            }
        }
        
        public static string CAD_Lights {
            get {
                return ResourceManager.GetString("CAD_Lights", resourceCulture);
            }
        }
        
        public static string CAD_LightSingle {
            get {
                return ResourceManager.GetString("CAD_LightSingle", resourceCulture);
            }
        }
        
        public static string CAD_LightSingleEdit {
            get {
                return ResourceManager.GetString("CAD_LightSingleEdit", resourceCulture);
            }
        }
        
        public static string CAD_LigthsPattern {
            get {
                return ResourceManager.GetString("CAD_LigthsPattern", resourceCulture);
            }
        }
        
        public static string CAD_LinksHeight {
            get {
                return ResourceManager.GetString("CAD_LinksHeight", resourceCulture);
            }
        }
        
        public static string CAD_LinksLeader {
            get {
                return ResourceManager.GetString("CAD_LinksLeader", resourceCulture);
            }
        }
        
        public static string CAD_ListOfBlocksNotInOffer {
            get {
                return ResourceManager.GetString("CAD_ListOfBlocksNotInOffer", resourceCulture);
            }
        }
        
        public static string CAD_LoginError {
            get {
                return ResourceManager.GetString("CAD_LoginError", resourceCulture);
            }
        }
        
        public static string CAD_Low {
            get {
                return ResourceManager.GetString("CAD_Low", resourceCulture);
            }
        }
        
        public static string CAD_lspalign {
            get {
                return ResourceManager.GetString("CAD_lspalign", resourceCulture);
            }
        }
        
        public static string CAD_lspalignopt {
            get {
                return ResourceManager.GetString("CAD_lspalignopt", resourceCulture);
            }
        }
        
        public static string CAD_lspcamera {
            get {
                return ResourceManager.GetString("CAD_lspcamera", resourceCulture);
            }
        }
        
        public static string CAD_lspcenterpoint {
            get {
                return ResourceManager.GetString("CAD_lspcenterpoint", resourceCulture);
            }
        }
        
        public static string CAD_lspchange {
            get {
                return ResourceManager.GetString("CAD_lspchange", resourceCulture);
            }
        }
        
        public static string CAD_lspcorner {
            get {
                return ResourceManager.GetString("CAD_lspcorner", resourceCulture);
            }
        }
        
        public static string CAD_lspcornerdistance {
            get {
                return ResourceManager.GetString("CAD_lspcornerdistance", resourceCulture);
            }
        }
        
        public static string CAD_lspcornerdistance2 {
            get {
                return ResourceManager.GetString("CAD_lspcornerdistance2", resourceCulture);
            }
        }
        
        public static string CAD_lspcreationok {
            get {
                return ResourceManager.GetString("CAD_lspcreationok", resourceCulture);
            }
        }
        
        public static string CAD_lspdeleteobj {
            get {
                return ResourceManager.GetString("CAD_lspdeleteobj", resourceCulture);
            }
        }
        
        public static string CAD_lspdestinationpoint {
            get {
                return ResourceManager.GetString("CAD_lspdestinationpoint", resourceCulture);
            }
        }
        
        public static string CAD_lspdestinationpoint2 {
            get {
                return ResourceManager.GetString("CAD_lspdestinationpoint2", resourceCulture);
            }
        }
        
        public static string CAD_lspdimbasepoint {
            get {
                return ResourceManager.GetString("CAD_lspdimbasepoint", resourceCulture);
            }
        }
        
        public static string CAD_lspdimpoint {
            get {
                return ResourceManager.GetString("CAD_lspdimpoint", resourceCulture);
            }
        }
        
        public static string CAD_lspdoor {
            get {
                return ResourceManager.GetString("CAD_lspdoor", resourceCulture);
            }
        }
        
        public static string CAD_lspdoor2 {
            get {
                return ResourceManager.GetString("CAD_lspdoor2", resourceCulture);
            }
        }
        
        public static string CAD_lsperror {
            get {
                return ResourceManager.GetString("CAD_lsperror", resourceCulture);
            }
        }
        
        public static string CAD_lsperrorselection {
            get {
                return ResourceManager.GetString("CAD_lsperrorselection", resourceCulture);
            }
        }
        
        public static string CAD_lspexternal {
            get {
                return ResourceManager.GetString("CAD_lspexternal", resourceCulture);
            }
        }
        
        public static string CAD_lspfirstcorner {
            get {
                return ResourceManager.GetString("CAD_lspfirstcorner", resourceCulture);
            }
        }
        
        public static string CAD_lspfunctionabort {
            get {
                return ResourceManager.GetString("CAD_lspfunctionabort", resourceCulture);
            }
        }
        
        public static string CAD_lspinternal {
            get {
                return ResourceManager.GetString("CAD_lspinternal", resourceCulture);
            }
        }
        
        public static string CAD_lspinternalpoint {
            get {
                return ResourceManager.GetString("CAD_lspinternalpoint", resourceCulture);
            }
        }
        
        public static string CAD_lspintersect {
            get {
                return ResourceManager.GetString("CAD_lspintersect", resourceCulture);
            }
        }
        
        public static string CAD_lspintersectwith {
            get {
                return ResourceManager.GetString("CAD_lspintersectwith", resourceCulture);
            }
        }
        
        public static string CAD_lsplayout {
            get {
                return ResourceManager.GetString("CAD_lsplayout", resourceCulture);
            }
        }
        
        public static string CAD_lspno {
            get {
                return ResourceManager.GetString("CAD_lspno", resourceCulture);
            }
        }
        
        public static string CAD_lspparallel {
            get {
                return ResourceManager.GetString("CAD_lspparallel", resourceCulture);
            }
        }
        
        public static string CAD_lspparallelwith {
            get {
                return ResourceManager.GetString("CAD_lspparallelwith", resourceCulture);
            }
        }
        
        public static string CAD_lspperpendicular {
            get {
                return ResourceManager.GetString("CAD_lspperpendicular", resourceCulture);
            }
        }
        
        public static string CAD_lspperpendicularwith {
            get {
                return ResourceManager.GetString("CAD_lspperpendicularwith", resourceCulture);
            }
        }
        
        public static string CAD_lsppolygon {
            get {
                return ResourceManager.GetString("CAD_lsppolygon", resourceCulture);
            }
        }
        
        public static string CAD_lsppreviousthickness {
            get {
                return ResourceManager.GetString("CAD_lsppreviousthickness", resourceCulture);
            }
        }
        
        public static string CAD_lspsecondcorner {
            get {
                return ResourceManager.GetString("CAD_lspsecondcorner", resourceCulture);
            }
        }
        
        public static string CAD_lspselect1 {
            get {
                return ResourceManager.GetString("CAD_lspselect1", resourceCulture);
            }
        }
        
        public static string CAD_lspselect2 {
            get {
                return ResourceManager.GetString("CAD_lspselect2", resourceCulture);
            }
        }
        
        public static string CAD_lspselectpoint {
            get {
                return ResourceManager.GetString("CAD_lspselectpoint", resourceCulture);
            }
        }
        
        public static string CAD_lspselectwall1 {
            get {
                return ResourceManager.GetString("CAD_lspselectwall1", resourceCulture);
            }
        }
        
        public static string CAD_lspselectwall2 {
            get {
                return ResourceManager.GetString("CAD_lspselectwall2", resourceCulture);
            }
        }
        
        public static string CAD_lspstartingpoint {
            get {
                return ResourceManager.GetString("CAD_lspstartingpoint", resourceCulture);
            }
        }
        
        public static string CAD_lsptarget {
            get {
                return ResourceManager.GetString("CAD_lsptarget", resourceCulture);
            }
        }
        
        public static string CAD_lspthickness {
            get {
                return ResourceManager.GetString("CAD_lspthickness", resourceCulture);
            }
        }
        
        public static string CAD_lspthicknessopt {
            get {
                return ResourceManager.GetString("CAD_lspthicknessopt", resourceCulture);
            }
        }
        
        public static string CAD_lspundo {
            get {
                return ResourceManager.GetString("CAD_lspundo", resourceCulture);
            }
        }
        
        public static string CAD_lspwalljoin {
            get {
                return ResourceManager.GetString("CAD_lspwalljoin", resourceCulture);
            }
        }
        
        public static string CAD_lspyes {
            get {
                return ResourceManager.GetString("CAD_lspyes", resourceCulture);
            }
        }
        
        public static string CAD_MakeSpecial {
            get {
                return ResourceManager.GetString("CAD_MakeSpecial", resourceCulture);
            }
        }
        
        public static string CAD_ManageLayer {
            get {
                return ResourceManager.GetString("CAD_ManageLayer", resourceCulture);
            }
        }
        
        public static string CAD_ManageZone {
            get {
                return ResourceManager.GetString("CAD_ManageZone", resourceCulture);
            }
        }
        
        public static string CAD_Map {
            get {
                return ResourceManager.GetString("CAD_Map", resourceCulture);
            }
        }
        
        public static string CAD_MappingAdd {
            get {
                return ResourceManager.GetString("CAD_MappingAdd", resourceCulture);
            }
        }
        
        public static string CAD_MappingList {
            get {
                return ResourceManager.GetString("CAD_MappingList", resourceCulture);
            }
        }
        
        public static string CAD_MappingSave {
            get {
                return ResourceManager.GetString("CAD_MappingSave", resourceCulture);
            }
        }
        
        public static string CAD_Margin {
            get {
                return ResourceManager.GetString("CAD_Margin", resourceCulture);
            }
        }
        
        public static string CAD_MaterialApply {
            get {
                return ResourceManager.GetString("CAD_MaterialApply", resourceCulture);
            }
        }
        
        public static string CAD_MaterialList {
            get {
                return ResourceManager.GetString("CAD_MaterialList", resourceCulture);
            }
        }
        
        public static string CAD_MaterialMap {
            get {
                return ResourceManager.GetString("CAD_MaterialMap", resourceCulture);
            }
        }
        
        public static string CAD_Materials {
            get {
                return ResourceManager.GetString("CAD_Materials", resourceCulture);
            }
        }
        
        public static string CAD_MergeWalls {
            get {
                return ResourceManager.GetString("CAD_MergeWalls", resourceCulture);
            }
        }
        
        public static string CAD_Middle {
            get {
                return ResourceManager.GetString("CAD_Middle", resourceCulture);
            }
        }
        
        public static string Cad_Mirror {
            get {
                return ResourceManager.GetString("Cad_Mirror", resourceCulture);
            }
        }
        
        public static string CAD_Misc {
            get {
                return ResourceManager.GetString("CAD_Misc", resourceCulture);
            }
        }
        
        public static string CAD_Model {
            get {
                return ResourceManager.GetString("CAD_Model", resourceCulture);
            }
        }
        
        public static string CAD_ModelLayout {
            get {
                return ResourceManager.GetString("CAD_ModelLayout", resourceCulture);
            }
        }
        
        public static string CAD_MoveAEC {
            get {
                return ResourceManager.GetString("CAD_MoveAEC", resourceCulture);
            }
        }
        
        public static string CAD_msgSaveAlert {
            get {
                return ResourceManager.GetString("CAD_msgSaveAlert", resourceCulture);
            }
        }
        
        public static string CAD_Name {
            get {
                return ResourceManager.GetString("CAD_Name", resourceCulture);
            }
        }
        
        public static string CAD_NE {
            get {
                return ResourceManager.GetString("CAD_NE", resourceCulture);
            }
        }
        
        public static string CAD_New {
            get {
                return ResourceManager.GetString("CAD_New", resourceCulture);
            }
        }
        
        public static string CAD_NewArticle {
            get {
                return ResourceManager.GetString("CAD_NewArticle", resourceCulture);
            }
        }
        
        public static string CAD_NewLightsGroup {
            get {
                return ResourceManager.GetString("CAD_NewLightsGroup", resourceCulture);
            }
        }
        
        public static string CAD_NewZone {
            get {
                return ResourceManager.GetString("CAD_NewZone", resourceCulture);
            }
        }
        
        public static string CAD_Next {
            get {
                return ResourceManager.GetString("CAD_Next", resourceCulture);
            }
        }
        
        public static string CAD_Niche {
            get {
                return ResourceManager.GetString("CAD_Niche", resourceCulture);
            }
        }
        
        public static string CAD_NicheExternal {
            get {
                return ResourceManager.GetString("CAD_NicheExternal", resourceCulture);
            }
        }
        
        public static string CAD_NicheInternal {
            get {
                return ResourceManager.GetString("CAD_NicheInternal", resourceCulture);
            }
        }
        
        public static string CAD_Niches_Pilasters {
            get {
                return ResourceManager.GetString("CAD_Niches_Pilasters", resourceCulture);
            }
        }
        
        public static string CAD_NicheThickness {
            get {
                return ResourceManager.GetString("CAD_NicheThickness", resourceCulture);
            }
        }
        
        public static string CAD_NicheWidth {
            get {
                return ResourceManager.GetString("CAD_NicheWidth", resourceCulture);
            }
        }

        public static string CAD_No {
            get {
                return ResourceManager.GetString("CAD_No", resourceCulture);
            }
        }

        public static string CAD_NoConnection {
            get {
                return ResourceManager.GetString("CAD_NoConnection", resourceCulture);
            }
        }

        public static string CAD_NoDoors {
            get {
                return ResourceManager.GetString("CAD_NoDoors", resourceCulture);
            }
        }

        public static string CAD_NoLayout {
            get {
                return ResourceManager.GetString("CAD_NoLayout", resourceCulture);
            }
        }

        public static string CAD_NoListSelected {
            get {
                return ResourceManager.GetString("CAD_NoListSelected", resourceCulture);
            }
        }

        public static string CAD_NorthWest {
            get {
                return ResourceManager.GetString("CAD_NorthWest", resourceCulture);
            }
        }

        public static string CAD_Not_In_Offer {
            get {
                return ResourceManager.GetString("CAD_Not_In_Offer", resourceCulture);
            }
        }

        public static string CAD_Offer {
            get {
                return ResourceManager.GetString("CAD_Offer", resourceCulture);
            }
        }

        public static string CAD_OfferNoteValue {
            get {
                return ResourceManager.GetString("CAD_OfferNoteValue", resourceCulture);
            }
        }
        
        public static string CAD_OfferPosition {
            get {
                return ResourceManager.GetString("CAD_OfferPosition", resourceCulture);
            }
        }
        
        public static string CAD_OfferQuantity {
            get {
                return ResourceManager.GetString("CAD_OfferQuantity", resourceCulture);
            }
        }
        
        public static string CAD_OfferSectionName {
            get {
                return ResourceManager.GetString("CAD_OfferSectionName", resourceCulture);
            }
        }
        
        public static string CAD_OffsetFromEquipement {
            get {
                return ResourceManager.GetString("CAD_OffsetFromEquipement", resourceCulture);
            }
        }

        public static string CAD_OneDoor {
            get {
                return ResourceManager.GetString("CAD_OneDoor", resourceCulture);
            }
        }
        
        public static string CAD_OnOff {
            get {
                return ResourceManager.GetString("CAD_OnOff", resourceCulture);
            }
        }
        
        public static string CAD_OnScreen {
            get {
                return ResourceManager.GetString("CAD_OnScreen", resourceCulture);
            }
        }
        
        public static string CAD_Open {
            get {
                return ResourceManager.GetString("CAD_Open", resourceCulture);
            }
        }
        
        public static string CAD_OpenLeaderSettings {
            get {
                return ResourceManager.GetString("CAD_OpenLeaderSettings", resourceCulture);
            }
        }
    }
}
