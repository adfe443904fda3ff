namespace iQuoteResources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class iQuoteResource {
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_NuovaAnagrafica.
        /// </summary>
        public static string TTB_MainFrame_NuovaAnagrafica {
            // The lookup runs on every read and nothing is cached here. If the display language
            // changes, the next read picks up the new translation without restarting.
            get {
                // The key passed to GetString must match the resource entry name exactly,
                // including case, because lookups are case-sensitive unless the ResourceManager's
                // IgnoreCase is set. Renaming this property does not rename the key. If the key is
                // missing from every culture in the fallback chain, this returns null rather than
                // throwing, so callers that bind the text to a control get an empty label instead
                // of an error.
                return ResourceManager.GetString("TTB_MainFrame_NuovaAnagrafica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_OpenButton.
        /// </summary>
        public static string TTB_MainFrame_OpenButton {
            get {
                // Each getter follows the same pattern: one key, one call, and no formatting
                // arguments. Any placeholders in the translated text are returned as they are and
                // must be filled in by the caller.
                return ResourceManager.GetString("TTB_MainFrame_OpenButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_PasteButton.
        /// </summary>
        public static string TTB_MainFrame_PasteButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_PasteButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_PrintAnalisiVenditaButton.
        /// </summary>
        public static string TTB_MainFrame_PrintAnalisiVenditaButton {
            get {
                // The key text is a literal copy of the property name. A search-and-replace that
                // touches only one of the two leaves the getter returning null.
                return ResourceManager.GetString("TTB_MainFrame_PrintAnalisiVenditaButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_PrintButton.
        /// </summary>
        public static string TTB_MainFrame_PrintButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_PrintButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_PrintAListinoButton.
        /// </summary>
        public static string TTB_MainFrame_PrintAListinoButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_PrintAListinoButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_PrintCatalogoButton.
        /// </summary>
        public static string TTB_MainFrame_PrintCatalogoButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_PrintCatalogoButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_ReloadGridButton.
        /// </summary>
        public static string TTB_MainFrame_ReloadGridButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_ReloadGridButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_RenumberPositionsButton.
        /// </summary>
        public static string TTB_MainFrame_RenumberPositionsButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_RenumberPositionsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_ResetPositionsButton.
        /// </summary>
        public static string TTB_MainFrame_ResetPositionsButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_ResetPositionsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_ReviseButton.
        /// </summary>
        public static string TTB_MainFrame_ReviseButton {
            get {
                // Translations for this key live in per-language satellite resources. A language
                // with no entry here silently uses the neutral text.
                return ResourceManager.GetString("TTB_MainFrame_ReviseButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_RiceviDatiDaMicroServerButton.
        /// </summary>
        public static string TTB_MainFrame_RiceviDatiDaMicroServerButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_RiceviDatiDaMicroServerButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_RiordinaRigheButton.
        /// </summary>
        public static string TTB_MainFrame_RiordinaRigheButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_RiordinaRigheButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_SaveButton.
        /// </summary>
        public static string TTB_MainFrame_SaveButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_SaveButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_SetCurrentButton.
        /// </summary>
        public static string TTB_MainFrame_SetCurrentButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_SetCurrentButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_SetDefaultConnConf.
        /// </summary>
        public static string TTB_MainFrame_SetDefaultConnConf {
            get {
                return ResourceManager.GetString("TTB_MainFrame_SetDefaultConnConf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_ShelfEditorButton.
        /// </summary>
        public static string TTB_MainFrame_ShelfEditorButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_ShelfEditorButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_ShowAllVersionsButton.
        /// </summary>
        public static string TTB_MainFrame_ShowAllVersionsButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_ShowAllVersionsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_ShowCompleteButton.
        /// </summary>
        public static string TTB_MainFrame_ShowCompleteButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_ShowCompleteButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_SincronizzaMicroServerButton.
        /// </summary>
        public static string TTB_MainFrame_SincronizzaMicroServerButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_SincronizzaMicroServerButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_SplitRowButton.
        /// </summary>
        public static string TTB_MainFrame_SplitRowButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_SplitRowButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_SubButtonInformations.
        /// </summary>
        public static string TTB_MainFrame_SubButtonInformations {
            get {
                return ResourceManager.GetString("TTB_MainFrame_SubButtonInformations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_TemplatesViewButton.
        /// </summary>
        public static string TTB_MainFrame_TemplatesViewButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_TemplatesViewButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_TemplateViewButton.
        /// </summary>
        public static string TTB_MainFrame_TemplateViewButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_TemplateViewButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrame_VersionsButton.
        /// </summary>
        public static string TTB_MainFrame_VersionsButton {
            get {
                return ResourceManager.GetString("TTB_MainFrame_VersionsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_MainFrameVisibilityOffersButton.
        /// </summary>
        public static string TTB_MainFrameVisibilityOffersButton {
            get {
                // This key has no underscore between MainFrame and the rest of the name, unlike
                // its neighbours. The resource entry must keep this exact spelling for the lookup
                // to succeed.
                return ResourceManager.GetString("TTB_MainFrameVisibilityOffersButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_Model.
        /// </summary>
        public static string TTB_Model {
            get {
                // This short key has no view or control part in its name. It is looked up exactly
                // as written, so any entry that reuses it shares the same text.
                return ResourceManager.GetString("TTB_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnAnnulla.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnAnnulla {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnAnnulla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnBottom.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnBottom {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnBottomLeft.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnBottomLeft {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnBottomLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnBottomRight.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnBottomRight {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnBottomRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnCenter.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnCenter {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnDescrizioneBreveZonaSommatoriaLocalization.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnDescrizioneBreveZonaSommatoriaLocalization {
            get {
                // Long keys like this one are matched in full. A resource entry that differs by
                // one character is treated as a separate key and is not found here.
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnDescrizioneBreveZonaSommatoriaLocalization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnDescrizioneLungaSommatoriaLocalization.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnDescrizioneLungaSommatoriaLocalization {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnDescrizioneLungaSommatoriaLocalization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnDescrizioneModelloLocalization.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnDescrizioneModelloLocalization {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnDescrizioneModelloLocalization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnDescrizioneProprietaLocalization.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnDescrizioneProprietaLocalization {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnDescrizioneProprietaLocalization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnDeselectAll.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnDeselectAll {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnDeselectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnDeselectAllProperties.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnDeselectAllProperties {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnDeselectAllProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnInserisciNomeZonaSommatoria.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnInserisciNomeZonaSommatoria {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnInserisciNomeZonaSommatoria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnInserisciPosizioneZonaSommatoria.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnInserisciPosizioneZonaSommatoria {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnInserisciPosizioneZonaSommatoria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnInserisciValoreSommatoria.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnInserisciValoreSommatoria {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnInserisciValoreSommatoria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnLeft.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnLeft {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnModelloLocalization.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnModelloLocalization {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnModelloLocalization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnOK.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnOK {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnRight.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnRight {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnSelectAll.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnSelectAll {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnSelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnSelectAllProperties.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnSelectAllProperties {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnSelectAllProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnSommatoria.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnSommatoria {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnSommatoria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnTop.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnTop {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnTopLeft.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnTopLeft {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnTopLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonbtnTopRight.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonbtnTopRight {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonbtnTopRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonMoveDownCampoAllaccio.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonMoveDownCampoAllaccio {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonMoveDownCampoAllaccio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonMoveDownItem.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonMoveDownItem {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonMoveDownItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonMoveDownproprieta.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonMoveDownproprieta {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonMoveDownproprieta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonMoveUpCampoAllaccio.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonMoveUpCampoAllaccio {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonMoveUpCampoAllaccio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonMoveUpItem.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonMoveUpItem {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonMoveUpItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_ButtonMoveUpProprieta.
        /// </summary>
        public static string TTB_ModelloLegendaView_ButtonMoveUpProprieta {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_ButtonMoveUpProprieta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_CheckBoxchkRaggruppaInfoArticolo.
        /// </summary>
        public static string TTB_ModelloLegendaView_CheckBoxchkRaggruppaInfoArticolo {
            get {
                // The control-type segment of the key is part of the resource name. Changing the
                // control type in the view does not change which entry is read.
                return ResourceManager.GetString("TTB_ModelloLegendaView_CheckBoxchkRaggruppaInfoArticolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_CheckEditchkLargColonnaAuto.
        /// </summary>
        public static string TTB_ModelloLegendaView_CheckEditchkLargColonnaAuto {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_CheckEditchkLargColonnaAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_RadioButtonchkUnaRigaPerAllaccio.
        /// </summary>
        public static string TTB_ModelloLegendaView_RadioButtonchkUnaRigaPerAllaccio {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_RadioButtonchkUnaRigaPerAllaccio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_RadioButtonchkUnaRigaPerArticolo.
        /// </summary>
        public static string TTB_ModelloLegendaView_RadioButtonchkUnaRigaPerArticolo {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_RadioButtonchkUnaRigaPerArticolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_TextEdittxtDescrizioneBreveZonaSommatoria.
        /// </summary>
        public static string TTB_ModelloLegendaView_TextEdittxtDescrizioneBreveZonaSommatoria {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_TextEdittxtDescrizioneBreveZonaSommatoria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_TextEdittxtDescrizioneLungaSommatoria.
        /// </summary>
        public static string TTB_ModelloLegendaView_TextEdittxtDescrizioneLungaSommatoria {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_TextEdittxtDescrizioneLungaSommatoria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_TextEdittxtDescrizioneModello.
        /// </summary>
        public static string TTB_ModelloLegendaView_TextEdittxtDescrizioneModello {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_TextEdittxtDescrizioneModello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_TextEdittxtDescrizioneProprieta.
        /// </summary>
        public static string TTB_ModelloLegendaView_TextEdittxtDescrizioneProprieta {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_TextEdittxtDescrizioneProprieta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_TextEdittxtLargColonna.
        /// </summary>
        public static string TTB_ModelloLegendaView_TextEdittxtLargColonna {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_TextEdittxtLargColonna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_ModelloLegendaView_TextEdittxtModello.
        /// </summary>
        public static string TTB_ModelloLegendaView_TextEdittxtModello {
            get {
                return ResourceManager.GetString("TTB_ModelloLegendaView_TextEdittxtModello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NascondiPrezziWindow_ButtonConfirm.
        /// </summary>
        public static string TTB_NascondiPrezziWindow_ButtonConfirm {
            get {
                return ResourceManager.GetString("TTB_NascondiPrezziWindow_ButtonConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NascondiPrezziWindow_checkEditPrezziCostoHidden.
        /// </summary>
        public static string TTB_NascondiPrezziWindow_checkEditPrezziCostoHidden {
            get {
                return ResourceManager.GetString("TTB_NascondiPrezziWindow_checkEditPrezziCostoHidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NascondiPrezziWindow_checkEditPrezziVenditaHidden.
        /// </summary>
        public static string TTB_NascondiPrezziWindow_checkEditPrezziVenditaHidden {
            get {
                return ResourceManager.GetString("TTB_NascondiPrezziWindow_checkEditPrezziVenditaHidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NewGridLayoutWindow_ButtonAnnulla.
        /// </summary>
        public static string TTB_NewGridLayoutWindow_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTB_NewGridLayoutWindow_ButtonAnnulla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NewGridLayoutWindow_ButtonSalva.
        /// </summary>
        public static string TTB_NewGridLayoutWindow_ButtonSalva {
            get {
                return ResourceManager.GetString("TTB_NewGridLayoutWindow_ButtonSalva", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NewGridLayoutWindow_CheckEditGlobal.
        /// </summary>
        public static string TTB_NewGridLayoutWindow_CheckEditGlobal {
            get {
                return ResourceManager.GetString("TTB_NewGridLayoutWindow_CheckEditGlobal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NewGridLayoutWindow_TextEditLayoutName.
        /// </summary>
        public static string TTB_NewGridLayoutWindow_TextEditLayoutName {
            get {
                return ResourceManager.GetString("TTB_NewGridLayoutWindow_TextEditLayoutName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NewOffer.
        /// </summary>
        public static string TTB_NewOffer {
            get {
                // Each call returns a string instance from the resource set, so callers must not
                // rely on reference identity between reads.
                return ResourceManager.GetString("TTB_NewOffer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NewSchedule.
        /// </summary>
        public static string TTB_NewSchedule {
            get {
                return ResourceManager.GetString("TTB_NewSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NoPriceProducts.
        /// </summary>
        public static string TTB_NoPriceProducts {
            get {
                return ResourceManager.GetString("TTB_NoPriceProducts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_Notes.
        /// </summary>
        public static string TTB_Notes {
            get {
                // A null result from a missing entry passes straight through to the caller. String
                // operations on it, such as Trim or Length, throw NullReferenceException.
                return ResourceManager.GetString("TTB_Notes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_ButtonCancel.
        /// </summary>
        public static string TTB_NumerazioneRigheView_ButtonCancel {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_ButtonOk.
        /// </summary>
        public static string TTB_NumerazioneRigheView_ButtonOk {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_ButtonOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_CheckEditAbilitaNumZone.
        /// </summary>
        public static string TTB_NumerazioneRigheView_CheckEditAbilitaNumZone {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_CheckEditAbilitaNumZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_CheckEditEnableNumberAccessory.
        /// </summary>
        public static string TTB_NumerazioneRigheView_CheckEditEnableNumberAccessory {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_CheckEditEnableNumberAccessory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_ChekEditAbilitaNumItems.
        /// </summary>
        public static string TTB_NumerazioneRigheView_ChekEditAbilitaNumItems {
            get {
                // The key keeps the spelling Chek. The resource entry must match it character for
                // character, or this getter returns null.
                return ResourceManager.GetString("TTB_NumerazioneRigheView_ChekEditAbilitaNumItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaArticoli.
        /// </summary>
        public static string TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaArticoli {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaArticoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaConIdZonaArticoli.
        /// </summary>
        public static string TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaConIdZonaArticoli {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaConIdZonaArticoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaArticoli.
        /// </summary>
        public static string TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaArticoli {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaArticoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaConZonaIdArticoli.
        /// </summary>
        public static string TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaConZonaIdArticoli {
            get {
                // All numbering option keys under NumerazioneRigheView differ only in their
                // suffix. Copying one getter to make another requires changing both the property
                // name and the string literal.
                return ResourceManager.GetString("TTB_NumerazioneRigheView_RadioButtonNumerazioneContinuaPerZonaConZonaIdArticoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_RadioButtonZonaNumerazioneContinua.
        /// </summary>
        public static string TTB_NumerazioneRigheView_RadioButtonZonaNumerazioneContinua {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_RadioButtonZonaNumerazioneContinua", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_RadioButtonZonaNumerazioneContinuaConIdZona.
        /// </summary>
        public static string TTB_NumerazioneRigheView_RadioButtonZonaNumerazioneContinuaConIdZona {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_RadioButtonZonaNumerazioneContinuaConIdZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_RadioButtonZonaNumerazioneZonaConIdZona.
        /// </summary>
        public static string TTB_NumerazioneRigheView_RadioButtonZonaNumerazioneZonaConIdZona {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_RadioButtonZonaNumerazioneZonaConIdZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_TextEdittextEditAreaStart.
        /// </summary>
        public static string TTB_NumerazioneRigheView_TextEdittextEditAreaStart {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_TextEdittextEditAreaStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_TextEdittxtAutonumPrefisso.
        /// </summary>
        public static string TTB_NumerazioneRigheView_TextEdittxtAutonumPrefisso {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_TextEdittxtAutonumPrefisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_TextEdittxtAutonumPrefissoZona.
        /// </summary>
        public static string TTB_NumerazioneRigheView_TextEdittxtAutonumPrefissoZona {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_TextEdittxtAutonumPrefissoZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_TextEdittxtAutonumSeparatore.
        /// </summary>
        public static string TTB_NumerazioneRigheView_TextEdittxtAutonumSeparatore {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_TextEdittxtAutonumSeparatore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_TextEdittxtAutonumSeparatoreZona.
        /// </summary>
        public static string TTB_NumerazioneRigheView_TextEdittxtAutonumSeparatoreZona {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_TextEdittxtAutonumSeparatoreZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_TextEdittxtAutonumSuffisso.
        /// </summary>
        public static string TTB_NumerazioneRigheView_TextEdittxtAutonumSuffisso {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_TextEdittxtAutonumSuffisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NumerazioneRigheView_TextEdittxtAutonumSuffissoZona.
        /// </summary>
        public static string TTB_NumerazioneRigheView_TextEdittxtAutonumSuffissoZona {
            get {
                return ResourceManager.GetString("TTB_NumerazioneRigheView_TextEdittxtAutonumSuffissoZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NuovoPreferitoView_ButtonAnnulla.
        /// </summary>
        public static string TTB_NuovoPreferitoView_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTB_NuovoPreferitoView_ButtonAnnulla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NuovoPreferitoView_ButtonConferma.
        /// </summary>
        public static string TTB_NuovoPreferitoView_ButtonConferma {
            get {
                return ResourceManager.GetString("TTB_NuovoPreferitoView_ButtonConferma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NuovoPreferitoView_ButtonEliminaInteraRiga.
        /// </summary>
        public static string TTB_NuovoPreferitoView_ButtonEliminaInteraRiga {
            get {
                return ResourceManager.GetString("TTB_NuovoPreferitoView_ButtonEliminaInteraRiga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NuovoPreferitoView_ButtonEliminaListinoCosto.
        /// </summary>
        public static string TTB_NuovoPreferitoView_ButtonEliminaListinoCosto {
            get {
                return ResourceManager.GetString("TTB_NuovoPreferitoView_ButtonEliminaListinoCosto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NuovoPreferitoView_ButtonEliminaListinoVendita.
        /// </summary>
        public static string TTB_NuovoPreferitoView_ButtonEliminaListinoVendita {
            get {
                return ResourceManager.GetString("TTB_NuovoPreferitoView_ButtonEliminaListinoVendita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NuovoPreferitoView_CheckEditPreferitoPrivato.
        /// </summary>
        public static string TTB_NuovoPreferitoView_CheckEditPreferitoPrivato {
            get {
                return ResourceManager.GetString("TTB_NuovoPreferitoView_CheckEditPreferitoPrivato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NuovoPreferitoView_ComboboxLinguaPreferito.
        /// </summary>
        public static string TTB_NuovoPreferitoView_ComboboxLinguaPreferito {
            get {
                return ResourceManager.GetString("TTB_NuovoPreferitoView_ComboboxLinguaPreferito", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_NuovoPreferitoView_TextEditNomePreferito.
        /// </summary>
        public static string TTB_NuovoPreferitoView_TextEditNomePreferito {
            get {
                return ResourceManager.GetString("TTB_NuovoPreferitoView_TextEditNomePreferito", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaDataSyncView_ButtonAnnulla.
        /// </summary>
        public static string TTB_OffertaDataSyncView_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTB_OffertaDataSyncView_ButtonAnnulla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaDataSyncView_ButtonConferma.
        /// </summary>
        public static string TTB_OffertaDataSyncView_ButtonConferma {
            get {
                return ResourceManager.GetString("TTB_OffertaDataSyncView_ButtonConferma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaDataSyncView_ButtonDeselezionaTutto.
        /// </summary>
        public static string TTB_OffertaDataSyncView_ButtonDeselezionaTutto {
            get {
                return ResourceManager.GetString("TTB_OffertaDataSyncView_ButtonDeselezionaTutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaDataSyncView_ButtonSelectAll.
        /// </summary>
        public static string TTB_OffertaDataSyncView_ButtonSelectAll {
            get {
                return ResourceManager.GetString("TTB_OffertaDataSyncView_ButtonSelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaDataSyncView_ButtonSelectNonForzati.
        /// </summary>
        public static string TTB_OffertaDataSyncView_ButtonSelectNonForzati {
            get {
                return ResourceManager.GetString("TTB_OffertaDataSyncView_ButtonSelectNonForzati", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaCompareView_ButtonbtnConferma.
        /// </summary>
        public static string TTB_OffertaRigaCompareView_ButtonbtnConferma {
            get {
                // The doubled Buttonbtn segment is part of the key and must be preserved in the
                // resource entry.
                return ResourceManager.GetString("TTB_OffertaRigaCompareView_ButtonbtnConferma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaCompareView_ButtonDeselezionaTutto.
        /// </summary>
        public static string TTB_OffertaRigaCompareView_ButtonDeselezionaTutto {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaCompareView_ButtonDeselezionaTutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaCompareView_ButtonSelectAll.
        /// </summary>
        public static string TTB_OffertaRigaCompareView_ButtonSelectAll {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaCompareView_ButtonSelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonAddConnection.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonAddConnection {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonAddConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonCancel.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonCancel {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonDeleteAccessorio.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonDeleteAccessorio {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonDeleteAccessorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonDeleteConnection.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonDeleteConnection {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonDeleteConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonNextRow.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonNextRow {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonNextRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonNuovoAccessorio.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonNuovoAccessorio {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonNuovoAccessorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonOpenAccessorio.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonOpenAccessorio {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonOpenAccessorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonPreviousRow.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonPreviousRow {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonPreviousRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonSave.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonSave {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ButtonUpdateLibrary.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ButtonUpdateLibrary {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ButtonUpdateLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_CheckEditMissingData.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_CheckEditMissingData {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_CheckEditMissingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_CheckEditSpeciale.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_CheckEditSpeciale {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_CheckEditSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ComboboxCurrentZone.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ComboboxCurrentZone {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ComboboxCurrentZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ComboboxTipoRigaOfferta.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ComboboxTipoRigaOfferta {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ComboboxTipoRigaOfferta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ConfigurazioneAllacciamenti.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ConfigurazioneAllacciamenti {
            get {
                // Some keys here omit the control-type segment that most others carry. The lookup
                // still depends only on the literal string, not on any naming pattern.
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ConfigurazioneAllacciamenti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_DescrizBreve.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_DescrizBreve {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_DescrizBreve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ImageEditCurrentFilephoto.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ImageEditCurrentFilephoto {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ImageEditCurrentFilephoto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_ImageFileTechnicsImage.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_ImageFileTechnicsImage {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_ImageFileTechnicsImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_LayoutGroupBrandSupplier.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_LayoutGroupBrandSupplier {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_LayoutGroupBrandSupplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_LookUpEditFornitore.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_LookUpEditFornitore {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_LookUpEditFornitore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditAltezza.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditAltezza {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditAltezza", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditAltezzaImballo.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditAltezzaImballo {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditAltezzaImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditAnnotazioni.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditCodice.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditCodice {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditCodice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditCodiceFormattato.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditCodiceFormattato {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditCodiceFormattato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditCodiceRichiestaSpeciale.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditCodiceRichiestaSpeciale {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditCodiceRichiestaSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditCodPNC.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditCodPNC {
            get {
                // The mixed casing in CodPNC is significant for the default case-sensitive lookup.
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditCodPNC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditKwElettrico.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditKwElettrico {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditKwElettrico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditKwGas.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditKwGas {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditKwGas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditKwRefrigerante.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditKwRefrigerante {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditKwRefrigerante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditKwVapore.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditKwVapore {
            get {
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditKwVapore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca la traduzione per TTB_OffertaRigaVerticalView_TextEditLarghezza.
        /// </summary>
        public static string TTB_OffertaRigaVerticalView_TextEditLarghezza {
            get {
                // This is the last getter shown. Every getter in the class reads through the same
                // shared ResourceManager and resourceCulture, so changing either affects every
                // text at once.
                return ResourceManager.GetString("TTB_OffertaRigaVerticalView_TextEditLarghezza", resourceCulture);
            }
        }
    }
}
