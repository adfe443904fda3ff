namespace iQuoteResources {
    public partial class iQuoteResource {
        
        public static string TTH_OffertaRigaVerticalView_TextEditProfonditaImballo
        {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditProfonditaImballo", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditVolume
        {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditVolume", resourceCulture);
            }
        }
        
        public static string TTH_OffertaRigaVerticalView_TextEditVolumeImballo
        {
            get {
                return ResourceManager.GetString("TTH_OffertaRigaVerticalView_TextEditVolumeImballo", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataCodiceWindow_txtOffertaCodice
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataCodiceWindow_txtOffertaCodice", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_BestFitButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_BestFitButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ButtonAbilitaVistaAlbero
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ButtonAbilitaVistaAlbero", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ButtonExportToXlsx
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ButtonExportToXlsx", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ChooseConnectionsButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ChooseConnectionsButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_CollapseNodesButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_CollapseNodesButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_CommandButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_CommandButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_DeleteLayoutButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_DeleteLayoutButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ExpandNodesButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ExpandNodesButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ExportButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ExportButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ExportExcelButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ExportExcelButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ExportLayoutToTxt
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ExportLayoutToTxt", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ExportToGest
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ExportToGest", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_HideZonesButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_HideZonesButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ImportLayoutFromTxt
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ImportLayoutFromTxt", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_LoadConnectionButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_LoadConnectionButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_SaveLayoutButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_SaveLayoutButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_SaveLayoutWithNameButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_SaveLayoutWithNameButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_SearchButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_SearchButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ShowAllColumnsButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ShowAllColumnsButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ShowColumnChooserButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ShowColumnChooserButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ShowFilterEditorButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ShowFilterEditorButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataExportGridView_ShowOfferDataGridButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataExportGridView_ShowOfferDataGridButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataLayoutSettingsWindow_buttonCancel
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataLayoutSettingsWindow_buttonCancel", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataLayoutSettingsWindow_buttonConfirm
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataLayoutSettingsWindow_buttonConfirm", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataLayoutSettingsWindow_checkEditGlobale
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataLayoutSettingsWindow_checkEditGlobale", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataLayoutSettingsWindow_textEditCodice
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataLayoutSettingsWindow_textEditCodice", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_AddArticleAfterFromCodeButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_AddArticleAfterFromCodeButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_AddArticleBeforeFromCodeButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_AddArticleBeforeFromCodeButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_AddArticleEndFromCodeButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_AddArticleEndFromCodeButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_AddArticleInsideFromCodeButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_AddArticleInsideFromCodeButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_AggregaRigheButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_AggregaRigheButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_BigImages
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_BigImages", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ButtonAddArticle
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ButtonAddArticle", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ButtonAddNote
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ButtonAddNote", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ButtonAddSection
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ButtonAddSection", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ButtonAddShelf
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ButtonAddShelf", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_CadComplianceButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_CadComplianceButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_CancelButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_CancelButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ConditionalFormat
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ConditionalFormat", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ConditionalFormatReset
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ConditionalFormatReset", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_CopyButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_CopyButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_CutButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_CutButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_DeleteButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_DeleteButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_DeleteLayout
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_DeleteLayout", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_DuplicateArticleButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_DuplicateArticleButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertArticleAfterButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertArticleAfterButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertArticleBeforeButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertArticleBeforeButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertArticleEndButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertArticleEndButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertArticleInsideButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertArticleInsideButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertNoteAfterButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertNoteAfterButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertNoteBeforeButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertNoteBeforeButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertNoteEndButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertNoteEndButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertNoteInsideButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertNoteInsideButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertSectioEndButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertSectioEndButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertSectionAfterButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertSectionAfterButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertSectionBeforeButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertSectionBeforeButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertSectionInsideButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertSectionInsideButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertShelfAfterButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertShelfAfterButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertShelfBeforeButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertShelfBeforeButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertShelfEndButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertShelfEndButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_InsertShelfInsideButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_InsertShelfInsideButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ItemListButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ItemListButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_LayoutSettings
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_LayoutSettings", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_MediumImages
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_MediumImages", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_NewArticleButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_NewArticleButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_PasteButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_PasteButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_RefreshLayouts
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_RefreshLayouts", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ReloadGridButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ReloadGridButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_RenumberPositionsButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_RenumberPositionsButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ResetEnumerationBarButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ResetEnumerationBarButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_SaveAsNewLayout
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_SaveAsNewLayout", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_SaveButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_SaveButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_SaveLayout
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_SaveLayout", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_SBRefreshFull
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_SBRefreshFull", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_ShelfEditorButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_ShelfEditorButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_SmallImages
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_SmallImages", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_SplitRowButton
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_SplitRowButton", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditCostiAggiuntivi
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditCostiAggiuntivi", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditSconto1
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditSconto1", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditSconto2
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditSconto2", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditSconto3
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditSconto3", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditScontoCassa
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditScontoCassa", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotaleGas
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotaleGas", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotaleIva
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotaleIva", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotaleIvato
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotaleIvato", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotaleNetto
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotaleNetto", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotaleOfferta
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotaleOfferta", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotalePesoLordo
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotalePesoLordo", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotalePesoNetto
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotalePesoNetto", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotalePotenzaElettrica
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotalePotenzaElettrica", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotaleProdotti
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotaleProdotti", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotaleRefrigerante
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotaleRefrigerante", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotaleVapore
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotaleVapore", resourceCulture);
            }
        }
        
        public static string TTH_OffertaTestataView_TextEditTotaleVolume
        {
            get {
                return ResourceManager.GetString("TTH_OffertaTestataView_TextEditTotaleVolume", resourceCulture);
            }
        }
        
        public static string TTH_OpeningEndingTextTemplate_ButtonClone
        {
            get {
                return ResourceManager.GetString("TTH_OpeningEndingTextTemplate_ButtonClone", resourceCulture);
            }
        }
        
        public static string TTH_OpeningEndingTextTemplate_ButtonConfirm
        {
            get {
                return ResourceManager.GetString("TTH_OpeningEndingTextTemplate_ButtonConfirm", resourceCulture);
            }
        }
        
        public static string TTH_OpeningEndingTextTemplate_ButtonDelete
        {
            get {
                return ResourceManager.GetString("TTH_OpeningEndingTextTemplate_ButtonDelete", resourceCulture);
            }
        }
        
        public static string TTH_OpeningEndingTextTemplate_ButtonEdit
        {
            get {
                return ResourceManager.GetString("TTH_OpeningEndingTextTemplate_ButtonEdit", resourceCulture);
            }
        }
        
        public static string TTH_OpeningEndingTextTemplate_ButtonNew
        {
            get {
                return ResourceManager.GetString("TTH_OpeningEndingTextTemplate_ButtonNew", resourceCulture);
            }
        }
        
        public static string TTH_OpeningEndingTextTemplate_ButtonPublic
        {
            get {
                return ResourceManager.GetString("TTH_OpeningEndingTextTemplate_ButtonPublic", resourceCulture);
            }
        }
        
        public static string TTH_OpeningEndingTextTemplate_ComboboxTemplates
        {
            get {
                return ResourceManager.GetString("TTH_OpeningEndingTextTemplate_ComboboxTemplates", resourceCulture);
            }
        }
        
        public static string TTH_OpeningEndingTextTemplate_TextEditTesto
        {
            get {
                return ResourceManager.GetString("TTH_OpeningEndingTextTemplate_TextEditTesto", resourceCulture);
            }
        }
        
        public static string TTH_OpeningText
        {
            get {
                return ResourceManager.GetString("TTH_OpeningText", resourceCulture);
            }
        }
        
        public static string TTH_OpenOffer
        {
            get {
                return ResourceManager.GetString("TTH_OpenOffer", resourceCulture);
            }
        }
        
        public static string TTH_Options_AutoCorrectDiscrepance
        {
            get {
                return ResourceManager.GetString("TTH_Options_AutoCorrectDiscrepance", resourceCulture);
            }
        }
        
        public static string TTH_Options_BtnInfoposPosizione
        {
            get {
                return ResourceManager.GetString("TTH_Options_BtnInfoposPosizione", resourceCulture);
            }
        }
        
        public static string TTH_Options_BtnInfoposReturn
        {
            get {
                return ResourceManager.GetString("TTH_Options_BtnInfoposReturn", resourceCulture);
            }
        }
        
        public static string TTH_Options_BtnInfoposZonadesc
        {
            get {
                return ResourceManager.GetString("TTH_Options_BtnInfoposZonadesc", resourceCulture);
            }
        }
        
        public static string TTH_Options_BtnInfoposZonapos
        {
            get {
                return ResourceManager.GetString("TTH_Options_BtnInfoposZonapos", resourceCulture);
            }
        }
        
        public static string TTH_Options_BtnZoneReturn
        {
            get {
                return ResourceManager.GetString("TTH_Options_BtnZoneReturn", resourceCulture);
            }
        }
        
        public static string TTH_Options_BtnZoneZonadesc
        {
            get {
                return ResourceManager.GetString("TTH_Options_BtnZoneZonadesc", resourceCulture);
            }
        }
        
        public static string TTH_Options_BtnZoneZonapos
        {
            get {
                return ResourceManager.GetString("TTH_Options_BtnZoneZonapos", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditAutoConfConnection
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditAutoConfConnection", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditAutoSavePdf
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditAutoSavePdf", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditAutoSnap
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditAutoSnap", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditchkAutoFill
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditchkAutoFill", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditCopyAccessoryInstance
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditCopyAccessoryInstance", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditEnableCheckCompliance
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditEnableCheckCompliance", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditIncludeVisualizationModel
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditIncludeVisualizationModel", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditInPlaceBlockEdit
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditInPlaceBlockEdit", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditLayerAuto
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditLayerAuto", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditAlignUcsToView
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditAlignUcsToView", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditMultiCopy
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditMultiCopy", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditTooltipLibreria
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditTooltipLibreria", resourceCulture);
            }
        }
        
        public static string TTH_Options_CheckEditVisible
        {
            get {
                return ResourceManager.GetString("TTH_Options_CheckEditVisible", resourceCulture);
            }
        }
        
        public static string TTH_Options_CmbShapeStyle
        {
            get {
                return ResourceManager.GetString("TTH_Options_CmbShapeStyle", resourceCulture);
            }
        }
        
        public static string TTH_Options_CmbTextHeight
        {
            get {
                return ResourceManager.GetString("TTH_Options_CmbTextHeight", resourceCulture);
            }
        }
        
        public static string TTH_Options_ComboboxcmbConnectionHeight
        {
            get {
                return ResourceManager.GetString("TTH_Options_ComboboxcmbConnectionHeight", resourceCulture);
            }
        }
        
        public static string TTH_Options_ComboboxcmbScala
        {
            get {
                return ResourceManager.GetString("TTH_Options_ComboboxcmbScala", resourceCulture);
            }
        }
        
        public static string TTH_Options_ComboboxcmbSymbolHeight
        {
            get {
                return ResourceManager.GetString("TTH_Options_ComboboxcmbSymbolHeight", resourceCulture);
            }
        }
        
        public static string TTH_Options_ComboboxcmbUnita
        {
            get {
                return ResourceManager.GetString("TTH_Options_ComboboxcmbUnita", resourceCulture);
            }
        }
        
        public static string TTH_Options_ComboboxCurrentFont
        {
            get {
                return ResourceManager.GetString("TTH_Options_ComboboxCurrentFont", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg10
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg10", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg2
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg2", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg3
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg3", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg4
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg4", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg5
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg5", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg6
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg6", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg7
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg7", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg8
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg8", resourceCulture);
            }
        }
        
        public static string TTH_Options_ImageDwg9
        {
            get {
                return ResourceManager.GetString("TTH_Options_ImageDwg9", resourceCulture);
            }
        }
        
        public static string TTH_Options_ShowAcadBlockToolTip
        {
            get {
                return ResourceManager.GetString("TTH_Options_ShowAcadBlockToolTip", resourceCulture);
            }
        }
        
        public static string TTH_Options_TextEdittxtZone
        {
            get {
                return ResourceManager.GetString("TTH_Options_TextEdittxtZone", resourceCulture);
            }
        }
        
        public static string TTH_Options_TxtInfoPos
        {
            get {
                return ResourceManager.GetString("TTH_Options_TxtInfoPos", resourceCulture);
            }
        }
        
        public static string TTH_PasteRow
        {
            get {
                return ResourceManager.GetString("TTH_PasteRow", resourceCulture);
            }
        }
        
        public static string TTH_PreferenzeUtenteView_ButonSendMail
        {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ButonSendMail", resourceCulture);
            }
        }
        
        public static string TTH_PreferenzeUtenteView_ButtonbuttonCadTemplatePath
        {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ButtonbuttonCadTemplatePath", resourceCulture);
            }
        }
        
        public static string TTH_PreferenzeUtenteView_ButtonbuttonLocalDataPath
        {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ButtonbuttonLocalDataPath", resourceCulture);
            }
        }
        
        public static string TTH_PreferenzeUtenteView_CheckBoxSearchTechnicsInDefaultLanguage
        {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckBoxSearchTechnicsInDefaultLanguage", resourceCulture);
            }
        }
        
        public static string TTH_PreferenzeUtenteView_CheckBoxUseOfferRowData
        {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckBoxUseOfferRowData", resourceCulture);
            }
        }
        
        public static string TTH_PreferenzeUtenteView_CheckEditActiveUtentePassword
        {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditActiveUtentePassword", resourceCulture);
            }
        }
        
        public static string TTH_PreferenzeUtenteView_CheckEditAutoCheckin
        {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditAutoCheckin", resourceCulture);
            }
        }
        
        public static string TTH_PreferenzeUtenteView_CheckEditAutoNumAccessoriDefault
        {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditAutoNumAccessoriDefault", resourceCulture);
            }
        }
    }
}
