#pragma warning disable 1591

namespace iQuoteResources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class iQuoteResource {

        public static string CAD_OpenLibrary {
            get {
                return ResourceManager.GetString("CAD_OpenLibrary", resourceCulture);
            }
        }
        
        public static string CAD_OpenProject {
            get {
                return ResourceManager.GetString("CAD_OpenProject", resourceCulture);
            }
        }
        
        public static string CAD_OPT_Corner {
            get {
                return ResourceManager.GetString("CAD_OPT_Corner", resourceCulture);
            }
        }
        
        public static string CAD_OPT_Gradual {
            get {
                return ResourceManager.GetString("CAD_OPT_Gradual", resourceCulture);
            }
        }
        
        public static string CAD_OPT_Redefine {
            get {
                return ResourceManager.GetString("CAD_OPT_Redefine", resourceCulture);
            }
        }
        
        public static string CAD_OPT_Thickness {
            get {
                return ResourceManager.GetString("CAD_OPT_Thickness", resourceCulture);
            }
        }
        
        public static string CAD_OPT_Wall {
            get {
                return ResourceManager.GetString("CAD_OPT_Wall", resourceCulture);
            }
        }
        
        public static string CAD_OPT_WallChangeAlignment {
            get {
                return ResourceManager.GetString("CAD_OPT_WallChangeAlignment", resourceCulture);
            }
        }
        
        public static string CAD_OPT_WallRefSideRedefine {
            get {
                return ResourceManager.GetString("CAD_OPT_WallRefSideRedefine", resourceCulture);
            }
        }
        
        public static string CAD_OPT_WallStepUndo {
            get {
                return ResourceManager.GetString("CAD_OPT_WallStepUndo", resourceCulture);
            }
        }
        
        public static string CAD_Options {
            get {
                return ResourceManager.GetString("CAD_Options", resourceCulture);
            }
        }
        
        public static string CAD_Options2 {
            get {
                return ResourceManager.GetString("CAD_Options2", resourceCulture);
            }
        }
        
        public static string CAD_Orient {
            get {
                return ResourceManager.GetString("CAD_Orient", resourceCulture);
            }
        }
        
        public static string CAD_Orientation {
            get {
                return ResourceManager.GetString("CAD_Orientation", resourceCulture);
            }
        }
        
        public static string CAD_Outside {
            get {
                return ResourceManager.GetString("CAD_Outside", resourceCulture);
            }
        }
        
        public static string CAD_OverrideBlock {
            get {
                return ResourceManager.GetString("CAD_OverrideBlock", resourceCulture);
            }
        }
        
        public static string CAD_OverridenBlock {
            get {
                return ResourceManager.GetString("CAD_OverridenBlock", resourceCulture);
            }
        }
        
        public static string CAD_Parameters {
            get {
                return ResourceManager.GetString("CAD_Parameters", resourceCulture);
            }
        }
        
        public static string CAD_Pickstyle {
            get {
                return ResourceManager.GetString("CAD_Pickstyle", resourceCulture);
            }
        }
        
        public static string CAD_PickStyle_0 {
            get {
                return ResourceManager.GetString("CAD_PickStyle_0", resourceCulture);
            }
        }
        
        public static string CAD_PickStyle_1 {
            get {
                return ResourceManager.GetString("CAD_PickStyle_1", resourceCulture);
            }
        }
        
        public static string CAD_PickStyle_2 {
            get {
                return ResourceManager.GetString("CAD_PickStyle_2", resourceCulture);
            }
        }
        
        public static string CAD_PickStyle_3 {
            get {
                return ResourceManager.GetString("CAD_PickStyle_3", resourceCulture);
            }
        }
        
        public static string CAD_PickStyleReset {
            get {
                return ResourceManager.GetString("CAD_PickStyleReset", resourceCulture);
            }
        }
        
        public static string CAD_Pilaster {
            get {
                return ResourceManager.GetString("CAD_Pilaster", resourceCulture);
            }
        }
        
        public static string CAD_Pillar {
            get {
                return ResourceManager.GetString("CAD_Pillar", resourceCulture);
            }
        }
        
        public static string CAD_PillarRotation {
            get {
                return ResourceManager.GetString("CAD_PillarRotation", resourceCulture);
            }
        }
        
        public static string CAD_PillarSide1 {
            get {
                return ResourceManager.GetString("CAD_PillarSide1", resourceCulture);
            }
        }
        
        public static string CAD_PillarSide2 {
            get {
                return ResourceManager.GetString("CAD_PillarSide2", resourceCulture);
            }
        }
        
        public static string CAD_PlusFile {
            get {
                return ResourceManager.GetString("CAD_PlusFile", resourceCulture);
            }
        }
        
        public static string CAD_PlusFolder {
            get {
                return ResourceManager.GetString("CAD_PlusFolder", resourceCulture);
            }
        }
        
        public static string CAD_PncCode {
            get {
                return ResourceManager.GetString("CAD_PncCode", resourceCulture);
            }
        }
        
        public static string CAD_Position {
            get {
                return ResourceManager.GetString("CAD_Position", resourceCulture);
            }
        }
        
        public static string CAD_Previous {
            get {
                return ResourceManager.GetString("CAD_Previous", resourceCulture);
            }
        }
        
        public static string CAD_Profiles {
            get {
                return ResourceManager.GetString("CAD_Profiles", resourceCulture);
            }
        }
        
        public static string CAD_ProfilesEditor {
            get {
                return ResourceManager.GetString("CAD_ProfilesEditor", resourceCulture);
            }
        }
        
        public static string CAD_ProgettoInCheckin {
            get {
                return ResourceManager.GetString("CAD_ProgettoInCheckin", resourceCulture);
            }
        }
        
        public static string CAD_ProgrammFolder {
            get {
                return ResourceManager.GetString("CAD_ProgrammFolder", resourceCulture);
            }
        }
        
        public static string CAD_ProgramPath {
            get {
                return ResourceManager.GetString("CAD_ProgramPath", resourceCulture);
            }
        }
        
        public static string CAD_Purge {
            get {
                return ResourceManager.GetString("CAD_Purge", resourceCulture);
            }
        }
        
        public static string CAD_QuotaturaAllacci {
            get {
                return ResourceManager.GetString("CAD_QuotaturaAllacci", resourceCulture);
            }
        }
        
        public static string CAD_ReadOnlyOffer {
            get {
                return ResourceManager.GetString("CAD_ReadOnlyOffer", resourceCulture);
            }
        }
        
        public static string CAD_Real {
            get {
                return ResourceManager.GetString("CAD_Real", resourceCulture);
            }
        }
        
        public static string CAD_ReferenceOnWall {
            get {
                return ResourceManager.GetString("CAD_ReferenceOnWall", resourceCulture);
            }
        }
        
        public static string CAD_ReloadMenu {
            get {
                return ResourceManager.GetString("CAD_ReloadMenu", resourceCulture);
            }
        }
        
        public static string CAD_Render {
            get {
                return ResourceManager.GetString("CAD_Render", resourceCulture);
            }
        }
        
        public static string CAD_Rendered {
            get {
                return ResourceManager.GetString("CAD_Rendered", resourceCulture);
            }
        }
        
        public static string CAD_RenderPref {
            get {
                return ResourceManager.GetString("CAD_RenderPref", resourceCulture);
            }
        }
        
        public static string CAD_RenumPos {
            get {
                return ResourceManager.GetString("CAD_RenumPos", resourceCulture);
            }
        }
        
        public static string CAD_RenumStartPosition {
            get {
                return ResourceManager.GetString("CAD_RenumStartPosition", resourceCulture);
            }
        }
        
        public static string CAD_ReplaceEquipment {
            get {
                return ResourceManager.GetString("CAD_ReplaceEquipment", resourceCulture);
            }
        }
        
        public static string CAD_Rescale_Advertising {
            get {
                return ResourceManager.GetString("CAD_Rescale_Advertising", resourceCulture);
            }
        }
        
        public static string CAD_RestoreBlock {
            get {
                return ResourceManager.GetString("CAD_RestoreBlock", resourceCulture);
            }
        }
        
        public static string CAD_RestoreBlock_Warining {
            get {
                return ResourceManager.GetString("CAD_RestoreBlock_Warining", resourceCulture);
            }
        }
        
        public static string CAD_RevitFocus {
            get {
                return ResourceManager.GetString("CAD_RevitFocus", resourceCulture);
            }
        }
        
        public static string CAD_Ricarica_griglia_allacciamenti {
            get {
                return ResourceManager.GetString("CAD_Ricarica_griglia_allacciamenti", resourceCulture);
            }
        }
        
        public static string CAD_Ricorsive {
            get {
                return ResourceManager.GetString("CAD_Ricorsive", resourceCulture);
            }
        }
        
        public static string CAD_RigaAllineataCorrettamente {
            get {
                return ResourceManager.GetString("CAD_RigaAllineataCorrettamente", resourceCulture);
            }
        }
        
        public static string CAD_Right {
            get {
                return ResourceManager.GetString("CAD_Right", resourceCulture);
            }
        }
        
        public static string CAD_RightView {
            get {
                return ResourceManager.GetString("CAD_RightView", resourceCulture);
            }
        }
        
        public static string CAD_Rotate {
            get {
                return ResourceManager.GetString("CAD_Rotate", resourceCulture);
            }
        }
        
        public static string CAD_Rotation {
            get {
                return ResourceManager.GetString("CAD_Rotation", resourceCulture);
            }
        }
        
        public static string CAD_Rotation90 {
            get {
                return ResourceManager.GetString("CAD_Rotation90", resourceCulture);
            }
        }
        
        public static string CAD_RotationAngle {
            get {
                return ResourceManager.GetString("CAD_RotationAngle", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Item {
            get {
                return ResourceManager.GetString("CAD_RowType_Item", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Item_Alternative {
            get {
                return ResourceManager.GetString("CAD_RowType_Item_Alternative", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Item_Alternative_Special {
            get {
                return ResourceManager.GetString("CAD_RowType_Item_Alternative_Special", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Item_Existing {
            get {
                return ResourceManager.GetString("CAD_RowType_Item_Existing", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Item_Optional {
            get {
                return ResourceManager.GetString("CAD_RowType_Item_Optional", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Item_Optional_Special {
            get {
                return ResourceManager.GetString("CAD_RowType_Item_Optional_Special", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Item_Special {
            get {
                return ResourceManager.GetString("CAD_RowType_Item_Special", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Shelf {
            get {
                return ResourceManager.GetString("CAD_RowType_Shelf", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Shelf_Alternative {
            get {
                return ResourceManager.GetString("CAD_RowType_Shelf_Alternative", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Shelf_Alternative_Special {
            get {
                return ResourceManager.GetString("CAD_RowType_Shelf_Alternative_Special", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Shelf_Existing {
            get {
                return ResourceManager.GetString("CAD_RowType_Shelf_Existing", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Shelf_Optional {
            get {
                return ResourceManager.GetString("CAD_RowType_Shelf_Optional", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Shelf_Optional_Special {
            get {
                return ResourceManager.GetString("CAD_RowType_Shelf_Optional_Special", resourceCulture);
            }
        }
        
        public static string CAD_RowType_Shelf_Special {
            get {
                return ResourceManager.GetString("CAD_RowType_Shelf_Special", resourceCulture);
            }
        }
        
        public static string CAD_SaveAs {
            get {
                return ResourceManager.GetString("CAD_SaveAs", resourceCulture);
            }
        }
        
        public static string CAD_SaveAsFavorites {
            get {
                return ResourceManager.GetString("CAD_SaveAsFavorites", resourceCulture);
            }
        }
        
        public static string CAD_Scale {
            get {
                return ResourceManager.GetString("CAD_Scale", resourceCulture);
            }
        }
        
        public static string CAD_ScaleFit {
            get {
                return ResourceManager.GetString("CAD_ScaleFit", resourceCulture);
            }
        }
        
        public static string CAD_ScaleX {
            get {
                return ResourceManager.GetString("CAD_ScaleX", resourceCulture);
            }
        }
        
        public static string CAD_ScaleY {
            get {
                return ResourceManager.GetString("CAD_ScaleY", resourceCulture);
            }
        }
        
        public static string CAD_ScaleZ {
            get {
                return ResourceManager.GetString("CAD_ScaleZ", resourceCulture);
            }
        }
        
        public static string CAD_ScrFilePath {
            get {
                return ResourceManager.GetString("CAD_ScrFilePath", resourceCulture);
            }
        }
        
        public static string CAD_SectionDepth {
            get {
                return ResourceManager.GetString("CAD_SectionDepth", resourceCulture);
            }
        }
        
        public static string CAD_SectionLabel {
            get {
                return ResourceManager.GetString("CAD_SectionLabel", resourceCulture);
            }
        }
        
        public static string CAD_SectionName {
            get {
                return ResourceManager.GetString("CAD_SectionName", resourceCulture);
            }
        }
        
        public static string CAD_SectionStyle {
            get {
                return ResourceManager.GetString("CAD_SectionStyle", resourceCulture);
            }
        }
        
        public static string CAD_SectionViewWindow {
            get {
                return ResourceManager.GetString("CAD_SectionViewWindow", resourceCulture);
            }
        }
        
        public static string CAD_SectionViewWindowShort {
            get {
                return ResourceManager.GetString("CAD_SectionViewWindowShort", resourceCulture);
            }
        }
        
        public static string CAD_SelectArticle {
            get {
                return ResourceManager.GetString("CAD_SelectArticle", resourceCulture);
            }
        }
        
        public static string CAD_SelectArticleOrAccessory {
            get {
                return ResourceManager.GetString("CAD_SelectArticleOrAccessory", resourceCulture);
            }
        }
        
        public static string CAD_SelectArticleOrShelf {
            get {
                return ResourceManager.GetString("CAD_SelectArticleOrShelf", resourceCulture);
            }
        }
        
        public static string CAD_SelectArticles {
            get {
                return ResourceManager.GetString("CAD_SelectArticles", resourceCulture);
            }
        }
        
        public static string CAD_SelectArticleToDelete {
            get {
                return ResourceManager.GetString("CAD_SelectArticleToDelete", resourceCulture);
            }
        }
        
        public static string CAD_SelectColdRoom {
            get {
                return ResourceManager.GetString("CAD_SelectColdRoom", resourceCulture);
            }
        }
        
        public static string CAD_SelectConnections {
            get {
                return ResourceManager.GetString("CAD_SelectConnections", resourceCulture);
            }
        }
        
        public static string CAD_SelectDistance {
            get {
                return ResourceManager.GetString("CAD_SelectDistance", resourceCulture);
            }
        }
        
        public static string CAD_SelectDistanceOnWall {
            get {
                return ResourceManager.GetString("CAD_SelectDistanceOnWall", resourceCulture);
            }
        }
        
        public static string CAD_SelectDistanceOnWallError {
            get {
                return ResourceManager.GetString("CAD_SelectDistanceOnWallError", resourceCulture);
            }
        }
        
        public static string CAD_SelectedAttachmentNotExisting {
            get {
                return ResourceManager.GetString("CAD_SelectedAttachmentNotExisting", resourceCulture);
            }
        }
        
        public static string CAD_SelectedBlocks {
            get {
                return ResourceManager.GetString("CAD_SelectedBlocks", resourceCulture);
            }
        }
        
        public static string CAD_SelectEndCoveringPoint {
            get {
                return ResourceManager.GetString("CAD_SelectEndCoveringPoint", resourceCulture);
            }
        }
        
        public static string CAD_SelectEndCutPoint {
            get {
                return ResourceManager.GetString("CAD_SelectEndCutPoint", resourceCulture);
            }
        }
        
        public static string CAD_SelectFirstPoint {
            get {
                return ResourceManager.GetString("CAD_SelectFirstPoint", resourceCulture);
            }
        }
        
        public static string CAD_SelectFirstWall {
            get {
                return ResourceManager.GetString("CAD_SelectFirstWall", resourceCulture);
            }
        }
        
        public static string CAD_SelectInfopos {
            get {
                return ResourceManager.GetString("CAD_SelectInfopos", resourceCulture);
            }
        }
        
        public static string CAD_SelectInternalPoint {
            get {
                return ResourceManager.GetString("CAD_SelectInternalPoint", resourceCulture);
            }
        }
        
        public static string CAD_Selection {
            get {
                return ResourceManager.GetString("CAD_Selection", resourceCulture);
            }
        }
        
        public static string CAD_SelectItemList {
            get {
                return ResourceManager.GetString("CAD_SelectItemList", resourceCulture);
            }
        }
        
        public static string CAD_SelectLeaders {
            get {
                return ResourceManager.GetString("CAD_SelectLeaders", resourceCulture);
            }
        }
        
        public static string CAD_SelectPoint {
            get {
                return ResourceManager.GetString("CAD_SelectPoint", resourceCulture);
            }
        }
        
        public static string CAD_SelectPolyline {
            get {
                return ResourceManager.GetString("CAD_SelectPolyline", resourceCulture);
            }
        }
        
        public static string CAD_SelectPolylineOption {
            get {
                return ResourceManager.GetString("CAD_SelectPolylineOption", resourceCulture);
            }
        }
        
        public static string CAD_SelectProfileFile {
            get {
                return ResourceManager.GetString("CAD_SelectProfileFile", resourceCulture);
            }
        }
        
        public static string CAD_SelectRotation {
            get {
                return ResourceManager.GetString("CAD_SelectRotation", resourceCulture);
            }
        }
        
        public static string CAD_SelectSecondPoint {
            get {
                return ResourceManager.GetString("CAD_SelectSecondPoint", resourceCulture);
            }
        }
        
        public static string CAD_SelectSecondWall {
            get {
                return ResourceManager.GetString("CAD_SelectSecondWall", resourceCulture);
            }
        }
        
        public static string CAD_SelectShelf {
            get {
                return ResourceManager.GetString("CAD_SelectShelf", resourceCulture);
            }
        }
        
        public static string CAD_SelectSidePoint {
            get {
                return ResourceManager.GetString("CAD_SelectSidePoint", resourceCulture);
            }
        }
        
        public static string CAD_SelectStartCoveringPoint {
            get {
                return ResourceManager.GetString("CAD_SelectStartCoveringPoint", resourceCulture);
            }
        }
        
        public static string CAD_SelectStartCutPoint {
            get {
                return ResourceManager.GetString("CAD_SelectStartCutPoint", resourceCulture);
            }
        }
        
        public static string CAD_SelectWall {
            get {
                return ResourceManager.GetString("CAD_SelectWall", resourceCulture);
            }
        }
        
        public static string CAD_SetAsDefault {
            get {
                return ResourceManager.GetString("CAD_SetAsDefault", resourceCulture);
            }
        }
        
        public static string CAD_SetConnectionToWall {
            get {
                return ResourceManager.GetString("CAD_SetConnectionToWall", resourceCulture);
            }
        }
        
        public static string CAD_SetConnectionToWallShort {
            get {
                return ResourceManager.GetString("CAD_SetConnectionToWallShort", resourceCulture);
            }
        }
        
        public static string CAD_SetLocation {
            get {
                return ResourceManager.GetString("CAD_SetLocation", resourceCulture);
            }
        }
        
        public static string CAD_SetToAllInstances {
            get {
                return ResourceManager.GetString("CAD_SetToAllInstances", resourceCulture);
            }
        }
        
        public static string CAD_Shadows {
            get {
                return ResourceManager.GetString("CAD_Shadows", resourceCulture);
            }
        }
        
        public static string CAD_ShapeStyle {
            get {
                return ResourceManager.GetString("CAD_ShapeStyle", resourceCulture);
            }
        }
        
        public static string CAD_ShapeStyle_Chamfered {
            get {
                return ResourceManager.GetString("CAD_ShapeStyle_Chamfered", resourceCulture);
            }
        }
        
        public static string CAD_ShapeStyle_Circular {
            get {
                return ResourceManager.GetString("CAD_ShapeStyle_Circular", resourceCulture);
            }
        }
        
        public static string CAD_ShapeStyle_Custom {
            get {
                return ResourceManager.GetString("CAD_ShapeStyle_Custom", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Select {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Select", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Pick {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Pick", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Save {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Save", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Delete {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Delete", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_NewName {
            get {
                return ResourceManager.GetString("CAD_CustomShape_NewName", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Manager {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Manager", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_New {
            get {
                return ResourceManager.GetString("CAD_CustomShape_New", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Edit {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Edit", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_SetActive {
            get {
                return ResourceManager.GetString("CAD_CustomShape_SetActive", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Close {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Close", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Name {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Name", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Cancel {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Cancel", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Ok {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Ok", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_Browse {
            get {
                return ResourceManager.GetString("CAD_CustomShape_Browse", resourceCulture);
            }
        }
        
        public static string CAD_CustomShape_NoPolyline {
            get {
                return ResourceManager.GetString("CAD_CustomShape_NoPolyline", resourceCulture);
            }
        }
        
        public static string CAD_InfoPos_ColorBorder {
            get {
                return ResourceManager.GetString("CAD_InfoPos_ColorBorder", resourceCulture);
            }
        }
        
        public static string CAD_InfoPos_ColorText {
            get {
                return ResourceManager.GetString("CAD_InfoPos_ColorText", resourceCulture);
            }
        }
        
        public static string CAD_InfoPos_SameColors {
            get {
                return ResourceManager.GetString("CAD_InfoPos_SameColors", resourceCulture);
            }
        }
        
        public static string CAD_ShapeStyle_Filleted {
            get {
                return ResourceManager.GetString("CAD_ShapeStyle_Filleted", resourceCulture);
            }
        }
        
        public static string CAD_ShapeStyle_Nothing {
            get {
                return ResourceManager.GetString("CAD_ShapeStyle_Nothing", resourceCulture);
            }
        }
        
        public static string CAD_ShapeStyle_Rectangular {
            get {
                return ResourceManager.GetString("CAD_ShapeStyle_Rectangular", resourceCulture);
            }
        }
        
        public static string CAD_Shelf {
            get {
                return ResourceManager.GetString("CAD_Shelf", resourceCulture);
            }
        }
        
        public static string CAD_Show3DLayersOnly {
            get {
                return ResourceManager.GetString("CAD_Show3DLayersOnly", resourceCulture);
            }
        }
        
        public static string CAD_ShowHideObjects {
            get {
                return ResourceManager.GetString("CAD_ShowHideObjects", resourceCulture);
            }
        }
        
        public static string CAD_ShowPalettes {
            get {
                return ResourceManager.GetString("CAD_ShowPalettes", resourceCulture);
            }
        }
        
        public static string CAD_Side {
            get {
                return ResourceManager.GetString("CAD_Side", resourceCulture);
            }
        }
        
        public static string CAD_Side1 {
            get {
                return ResourceManager.GetString("CAD_Side1", resourceCulture);
            }
        }
        
        public static string CAD_Side2 {
            get {
                return ResourceManager.GetString("CAD_Side2", resourceCulture);
            }
        }
        
        public static string CAD_Single {
            get {
                return ResourceManager.GetString("CAD_Single", resourceCulture);
            }
        }
        
        public static string CAD_SkirtingHeight {
            get {
                return ResourceManager.GetString("CAD_SkirtingHeight", resourceCulture);
            }
        }
        
        public static string CAD_Skirtings {
            get {
                return ResourceManager.GetString("CAD_Skirtings", resourceCulture);
            }
        }
        
        public static string CAD_SkirtingStyle {
            get {
                return ResourceManager.GetString("CAD_SkirtingStyle", resourceCulture);
            }
        }
        
        public static string CAD_SkirtingThickness {
            get {
                return ResourceManager.GetString("CAD_SkirtingThickness", resourceCulture);
            }
        }
        
        public static string CAD_Solo_Layer_3D {
            get {
                return ResourceManager.GetString("CAD_Solo_Layer_3D", resourceCulture);
            }
        }
        
        public static string CAD_SouthEastView {
            get {
                return ResourceManager.GetString("CAD_SouthEastView", resourceCulture);
            }
        }
        
        public static string CAD_SouthWestView {
            get {
                return ResourceManager.GetString("CAD_SouthWestView", resourceCulture);
            }
        }
        
        public static string CAD_Spacing {
            get {
                return ResourceManager.GetString("CAD_Spacing", resourceCulture);
            }
        }
        
        public static string CAD_Spotlight {
            get {
                return ResourceManager.GetString("CAD_Spotlight", resourceCulture);
            }
        }
        
        public static string CAD_SpotlightHeight {
            get {
                return ResourceManager.GetString("CAD_SpotlightHeight", resourceCulture);
            }
        }
        
        public static string CAD_SquareMeterQty {
            get {
                return ResourceManager.GetString("CAD_SquareMeterQty", resourceCulture);
            }
        }
        
        public static string CAD_Squaring {
            get {
                return ResourceManager.GetString("CAD_Squaring", resourceCulture);
            }
        }
        
        public static string CAD_StandardBlock {
            get {
                return ResourceManager.GetString("CAD_StandardBlock", resourceCulture);
            }
        }
        
        public static string CAD_Start {
            get {
                return ResourceManager.GetString("CAD_Start", resourceCulture);
            }
        }
        
        public static string CAD_StartClose {
            get {
                return ResourceManager.GetString("CAD_StartClose", resourceCulture);
            }
        }
        
        public static string CAD_StartIntersect {
            get {
                return ResourceManager.GetString("CAD_StartIntersect", resourceCulture);
            }
        }
        
        public static string CAD_StartOpen {
            get {
                return ResourceManager.GetString("CAD_StartOpen", resourceCulture);
            }
        }
        
        public static string CAD_StartType {
            get {
                return ResourceManager.GetString("CAD_StartType", resourceCulture);
            }
        }
        
        public static string CAD_StepLights {
            get {
                return ResourceManager.GetString("CAD_StepLights", resourceCulture);
            }
        }
        
        public static string CAD_StileQuota {
            get {
                return ResourceManager.GetString("CAD_StileQuota", resourceCulture);
            }
        }
        
        public static string CAD_TargetElevation {
            get {
                return ResourceManager.GetString("CAD_TargetElevation", resourceCulture);
            }
        }
        
        public static string CAD_Testi {
            get {
                return ResourceManager.GetString("CAD_Testi", resourceCulture);
            }
        }
        
        public static string CAD_Thickness {
            get {
                return ResourceManager.GetString("CAD_Thickness", resourceCulture);
            }
        }
        
        public static string CAD_TiltAngle {
            get {
                return ResourceManager.GetString("CAD_TiltAngle", resourceCulture);
            }
        }
        
        public static string CAD_TipoAllacci {
            get {
                return ResourceManager.GetString("CAD_TipoAllacci", resourceCulture);
            }
        }
        
        public static string CAD_TitleBlock {
            get {
                return ResourceManager.GetString("CAD_TitleBlock", resourceCulture);
            }
        }
        
        public static string CAD_TitleErrorMessage {
            get {
                return ResourceManager.GetString("CAD_TitleErrorMessage", resourceCulture);
            }
        }
        
        public static string CAD_ToolPalette {
            get {
                return ResourceManager.GetString("CAD_ToolPalette", resourceCulture);
            }
        }
        
        public static string CAD_TopView {
            get {
                return ResourceManager.GetString("CAD_TopView", resourceCulture);
            }
        }
        
        public static string CAD_TTColdRoom {
            get {
                return ResourceManager.GetString("CAD_TTColdRoom", resourceCulture);
            }
        }
        
        public static string CAD_TTColdRoomDoor {
            get {
                return ResourceManager.GetString("CAD_TTColdRoomDoor", resourceCulture);
            }
        }
        
        public static string CAD_TTColdRoomPanel {
            get {
                return ResourceManager.GetString("CAD_TTColdRoomPanel", resourceCulture);
            }
        }
        
        public static string CAD_TwoDoors {
            get {
                return ResourceManager.GetString("CAD_TwoDoors", resourceCulture);
            }
        }
        
        public static string CAD_Type {
            get {
                return ResourceManager.GetString("CAD_Type", resourceCulture);
            }
        }
        
        public static string CAD_Typology {
            get {
                return ResourceManager.GetString("CAD_Typology", resourceCulture);
            }
        }
        
        public static string CAD_UndoHideObjects {
            get {
                return ResourceManager.GetString("CAD_UndoHideObjects", resourceCulture);
            }
        }
        
        public static string CAD_Unit_cm {
            get {
                return ResourceManager.GetString("CAD_Unit_cm", resourceCulture);
            }
        }
        
        public static string CAD_Unit_in {
            get {
                return ResourceManager.GetString("CAD_Unit_in", resourceCulture);
            }
        }
        
        public static string CAD_Unit_m {
            get {
                return ResourceManager.GetString("CAD_Unit_m", resourceCulture);
            }
        }
        
        public static string CAD_Unit_mm {
            get {
                return ResourceManager.GetString("CAD_Unit_mm", resourceCulture);
            }
        }
        
        public static string CAD_UpdateLeaders {
            get {
                return ResourceManager.GetString("CAD_UpdateLeaders", resourceCulture);
            }
        }
        
        public static string CAD_UpdateLegend {
            get {
                return ResourceManager.GetString("CAD_UpdateLegend", resourceCulture);
            }
        }
        
        public static string CAD_UpdateLegends {
            get {
                return ResourceManager.GetString("CAD_UpdateLegends", resourceCulture);
            }
        }
        
        public static string CAD_Utility {
            get {
                return ResourceManager.GetString("CAD_Utility", resourceCulture);
            }
        }
        
        public static string CAD_VerticalDim {
            get {
                return ResourceManager.GetString("CAD_VerticalDim", resourceCulture);
            }
        }
        
        public static string CAD_ViewOrientation {
            get {
                return ResourceManager.GetString("CAD_ViewOrientation", resourceCulture);
            }
        }
        
        public static string CAD_Views {
            get {
                return ResourceManager.GetString("CAD_Views", resourceCulture);
            }
        }
        
        public static string CAD_ViewStyle {
            get {
                return ResourceManager.GetString("CAD_ViewStyle", resourceCulture);
            }
        }
        
        public static string CAD_Vis2DTip {
            get {
                return ResourceManager.GetString("CAD_Vis2DTip", resourceCulture);
            }
        }
        
        public static string CAD_Vis3DTip {
            get {
                return ResourceManager.GetString("CAD_Vis3DTip", resourceCulture);
            }
        }
        
        public static string CAD_VisDimension {
            get {
                return ResourceManager.GetString("CAD_VisDimension", resourceCulture);
            }
        }
        
        public static string CAD_VisExternal {
            get {
                return ResourceManager.GetString("CAD_VisExternal", resourceCulture);
            }
        }
        
        public static string CAD_VisInternal {
            get {
                return ResourceManager.GetString("CAD_VisInternal", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
