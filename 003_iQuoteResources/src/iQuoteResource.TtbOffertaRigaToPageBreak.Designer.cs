namespace iQuoteResources
{
    using System;
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca delle stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX e quindi rieseguire ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    public partial class iQuoteResource
    {
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditLarghezzaImballo {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditLarghezzaImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditModello {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditModello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditModelloFormattato {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditModelloFormattato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditPeso {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditPeso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditPesoImballo {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditPesoImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditPosizionePrefisso {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditPosizionePrefisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditPosizioneSuffisso {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditPosizioneSuffisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditPosizioneValore {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditPosizioneValore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditProfondita {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditProfondita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditProfonditaImballo {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditProfonditaImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditVolume {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditVolumeImballo {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditVolumeImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataCodiceWindow_txtOffertaCodice {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataCodiceWindow_txtOffertaCodice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_BestFitButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_BestFitButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ButtonAbilitaVistaAlbero {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ButtonAbilitaVistaAlbero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ButtonExportToXlsx {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ButtonExportToXlsx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ChooseConnectionsButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ChooseConnectionsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_CollapseNodesButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_CollapseNodesButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_CommandButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_CommandButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_DeleteLayoutButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_DeleteLayoutButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ExpandNodesButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ExpandNodesButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ExportButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ExportButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ExportExcelButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ExportExcelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ExportLayoutToTxt {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ExportLayoutToTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ExportToGest {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ExportToGest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_HideZonesButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_HideZonesButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ImportLayoutFromTxt {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ImportLayoutFromTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_LoadConnectionButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_LoadConnectionButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_SaveLayoutButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_SaveLayoutButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_SearchButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_SearchButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ShowAllColumnsButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ShowAllColumnsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ShowColumnChooserButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ShowColumnChooserButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ShowFilterEditorButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ShowFilterEditorButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridView_ShowOfferDataGridButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridView_ShowOfferDataGridButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataExportGridViewSaveLayoutWithNameButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataExportGridViewSaveLayoutWithNameButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataLayoutSettingsWindow_buttonCancel {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataLayoutSettingsWindow_buttonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataLayoutSettingsWindow_buttonConfirm {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataLayoutSettingsWindow_buttonConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataLayoutSettingsWindow_checkEditGlobale {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataLayoutSettingsWindow_checkEditGlobale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataLayoutSettingsWindow_textEditCodice {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataLayoutSettingsWindow_textEditCodice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_AddArticleAfterFromCodeButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_AddArticleAfterFromCodeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_AddArticleBeforeFromCodeButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_AddArticleBeforeFromCodeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_AddArticleEndFromCodeButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_AddArticleEndFromCodeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_AddArticleInsideFromCodeButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_AddArticleInsideFromCodeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_AggregaRigheButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_AggregaRigheButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_BigImages {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_BigImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ButtonAddArticle {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ButtonAddArticle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ButtonAddNote {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ButtonAddNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ButtonAddSection {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ButtonAddSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ButtonAddShelf {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ButtonAddShelf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_CadComplianceButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_CadComplianceButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_CancelButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_CancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ConditionalFormat {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ConditionalFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ConditionalFormatReset {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ConditionalFormatReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_CopyButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_CopyButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_CutButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_CutButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_DeleteButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_DeleteButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_DeleteLayout {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_DeleteLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_DuplicateArticleButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_DuplicateArticleButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertArticleAfterButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertArticleAfterButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertArticleBeforeButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertArticleBeforeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertArticleEndButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertArticleEndButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertArticleInsideButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertArticleInsideButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertNoteAfterButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertNoteAfterButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertNoteBeforeButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertNoteBeforeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertNoteEndButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertNoteEndButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertNoteInsideButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertNoteInsideButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertSectioEndButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertSectioEndButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertSectionAfterButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertSectionAfterButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertSectionBeforeButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertSectionBeforeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertSectionInsideButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertSectionInsideButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertShelfAfterButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertShelfAfterButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertShelfBeforeButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertShelfBeforeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertShelfEndButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertShelfEndButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_InsertShelfInsideButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_InsertShelfInsideButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ItemListButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ItemListButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_LayoutSettings {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_LayoutSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_MediumImages {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_MediumImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_NewArticleButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_NewArticleButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_PasteButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_PasteButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_RefreshLayouts {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_RefreshLayouts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ReloadGridButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ReloadGridButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_RenumberPositionsButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_RenumberPositionsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ResetEnumerationBarButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ResetEnumerationBarButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_SaveAsNewLayout {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_SaveAsNewLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_SaveButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_SaveButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_SaveLayout {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_SaveLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_SBRefreshFull {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_SBRefreshFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_ShelfEditorButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_ShelfEditorButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_SmallImages {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_SmallImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_SplitRowButton {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_SplitRowButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditCostiAggiuntivi {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditCostiAggiuntivi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditSconto1 {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditSconto1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditSconto2 {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditSconto2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditSconto3 {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditSconto3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditScontoCassa {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditScontoCassa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotaleGas {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotaleGas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotaleIva {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotaleIva", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotaleIvato {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotaleIvato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotaleNetto {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotaleNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotaleOfferta {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotaleOfferta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotalePesoLordo {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotalePesoLordo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotalePesoNetto {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotalePesoNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotalePotenzaElettrica {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotalePotenzaElettrica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotaleProdotti {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotaleProdotti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotaleRefrigerante {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotaleRefrigerante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotaleVapore {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotaleVapore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OffertaTestataView_TextEditTotaleVolume {
            get {
                return ResourceManager.GetString("TTB_OffertaTestataView_TextEditTotaleVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpeningEndingTextTemplate_ButtonClone {
            get {
                return ResourceManager.GetString("TTB_OpeningEndingTextTemplate_ButtonClone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpeningEndingTextTemplate_ButtonConfirm {
            get {
                return ResourceManager.GetString("TTB_OpeningEndingTextTemplate_ButtonConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpeningEndingTextTemplate_ButtonDelete {
            get {
                return ResourceManager.GetString("TTB_OpeningEndingTextTemplate_ButtonDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpeningEndingTextTemplate_ButtonEdit {
            get {
                return ResourceManager.GetString("TTB_OpeningEndingTextTemplate_ButtonEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpeningEndingTextTemplate_ButtonNew {
            get {
                return ResourceManager.GetString("TTB_OpeningEndingTextTemplate_ButtonNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpeningEndingTextTemplate_ButtonPublic {
            get {
                return ResourceManager.GetString("TTB_OpeningEndingTextTemplate_ButtonPublic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpeningEndingTextTemplate_ComboboxTemplates {
            get {
                return ResourceManager.GetString("TTB_OpeningEndingTextTemplate_ComboboxTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpeningEndingTextTemplate_TextEditTesto {
            get {
                return ResourceManager.GetString("TTB_OpeningEndingTextTemplate_TextEditTesto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpeningText {
            get {
                return ResourceManager.GetString("TTB_OpeningText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_OpenOffer {
            get {
                return ResourceManager.GetString("TTB_OpenOffer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_AutoCorrectDiscrepance {
            get {
                return ResourceManager.GetString("TTB_Options_AutoCorrectDiscrepance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_BtnInfoposPosizione {
            get {
                return ResourceManager.GetString("TTB_Options_BtnInfoposPosizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_BtnInfoposReturn {
            get {
                return ResourceManager.GetString("TTB_Options_BtnInfoposReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_BtnInfoposZonadesc {
            get {
                return ResourceManager.GetString("TTB_Options_BtnInfoposZonadesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_BtnInfoposZonapos {
            get {
                return ResourceManager.GetString("TTB_Options_BtnInfoposZonapos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_BtnZoneReturn {
            get {
                return ResourceManager.GetString("TTB_Options_BtnZoneReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_BtnZoneZonadesc {
            get {
                return ResourceManager.GetString("TTB_Options_BtnZoneZonadesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_BtnZoneZonapos {
            get {
                return ResourceManager.GetString("TTB_Options_BtnZoneZonapos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditAutoConfConnection {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditAutoConfConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditAutoSavePdf {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditAutoSavePdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditAutoSnap {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditAutoSnap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditchkAutoFill {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditchkAutoFill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditCopyAccessoryInstance {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditCopyAccessoryInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditEnableCheckCompliance {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditEnableCheckCompliance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditIncludeVisualizationModel {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditIncludeVisualizationModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditInPlaceBlockEdit {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditInPlaceBlockEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditLayerAuto {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditLayerAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditAlignUcsToView {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditAlignUcsToView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditMultiCopy {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditMultiCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditTooltipLibreria {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditTooltipLibreria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CheckEditVisible {
            get {
                return ResourceManager.GetString("TTB_Options_CheckEditVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CmbShapeStyle {
            get {
                return ResourceManager.GetString("TTB_Options_CmbShapeStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_CmbTextHeight {
            get {
                return ResourceManager.GetString("TTB_Options_CmbTextHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ComboboxcmbConnectionHeight {
            get {
                return ResourceManager.GetString("TTB_Options_ComboboxcmbConnectionHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ComboboxcmbScala {
            get {
                return ResourceManager.GetString("TTB_Options_ComboboxcmbScala", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ComboboxcmbSymbolHeight {
            get {
                return ResourceManager.GetString("TTB_Options_ComboboxcmbSymbolHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ComboboxcmbUnita {
            get {
                return ResourceManager.GetString("TTB_Options_ComboboxcmbUnita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ComboboxCurrentFont {
            get {
                return ResourceManager.GetString("TTB_Options_ComboboxCurrentFont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg10 {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg2 {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg3 {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg4 {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg5 {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg6 {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg7 {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg8 {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ImageDwg9 {
            get {
                return ResourceManager.GetString("TTB_Options_ImageDwg9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_ShowAcadBlockToolTip {
            get {
                return ResourceManager.GetString("TTB_Options_ShowAcadBlockToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_TextEdittxtZone {
            get {
                return ResourceManager.GetString("TTB_Options_TextEdittxtZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_Options_TxtInfoPos {
            get {
                return ResourceManager.GetString("TTB_Options_TxtInfoPos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.String.
        /// </summary>
        public static string TTB_PageBreakPosition {
            get {
                return ResourceManager.GetString("TTB_PageBreakPosition", resourceCulture);
            }
        }
    }
}
