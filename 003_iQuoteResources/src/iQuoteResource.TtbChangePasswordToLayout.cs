/*
 * Exposes a block of read-only static string properties, each of which fetches one localized text
 * by a fixed key through the shared ResourceManager member, passing the shared resourceCulture
 * value. Nothing is cached or stored in these properties: each read performs a fresh lookup, so a
 * change to resourceCulture shows up on the next read. The properties are independent of one
 * another and need no call order. Their only shared state is those two static members. In every
 * property shown, the key literal is spelled exactly like the property name, grouped by the TTB_
 * prefix and usually a view or window segment.
 */
namespace iQuoteResources {
    public partial class iQuoteResource {
        
        /// <summary>
        /// Each property has only a getter, so callers can read but never assign these texts.
        /// Renaming the property does not change the key it looks up. Only editing the string
        /// literal does that, and the literal must then match an entry name in the resources or the
        /// lookup will not find the text.
        /// </summary>
        public static string TTB_ChangePasswordView_PasswordBoxEditNewPasswordRepeated {
            get {
                // The getter returns whatever GetString yields for this key and the current
                // resourceCulture, with no null check, trimming or fallback text applied here. For
                // example, two reads of this property make two separate lookups.
                return ResourceManager.GetString("TTB_ChangePasswordView_PasswordBoxEditNewPasswordRepeated", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same pattern as the property above. The key literal repeats the property name character
        /// for character, which keeps the C# name and the resource entry name searchable as one
        /// string.
        /// </summary>
        public static string TTB_ChangePasswordView_PasswordBoxEditOldPassword {
            get {
                return ResourceManager.GetString("TTB_ChangePasswordView_PasswordBoxEditOldPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CheckExportWindow entries below follow the TTB_&lt;Window&gt;_&lt;Control&gt; shape.
        /// Its members are two buttons, three export check boxes, a password-protection check box
        /// and a password box, and each member resolves its own key independently.
        /// </summary>
        public static string TTB_CheckExportWindow_btnAnnullaButton {
            get {
                return ResourceManager.GetString("TTB_CheckExportWindow_btnAnnullaButton", resourceCulture);
            }
        }
        
        public static string TTB_CheckExportWindow_btnEsportaButton {
            get {
                return ResourceManager.GetString("TTB_CheckExportWindow_btnEsportaButton", resourceCulture);
            }
        }
        
        public static string TTB_CheckExportWindow_CheckEditExportAllegati {
            get {
                return ResourceManager.GetString("TTB_CheckExportWindow_CheckEditExportAllegati", resourceCulture);
            }
        }
        
        public static string TTB_CheckExportWindow_CheckEditExportCosti {
            get {
                return ResourceManager.GetString("TTB_CheckExportWindow_CheckEditExportCosti", resourceCulture);
            }
        }
        
        public static string TTB_CheckExportWindow_CheckEditExportFiles {
            get {
                return ResourceManager.GetString("TTB_CheckExportWindow_CheckEditExportFiles", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key includes the doubled word "Check" exactly as written. It has to stay that way
        /// for the lookup to match the stored entry name.
        /// </summary>
        public static string TTB_CheckExportWindow_CheckEditProtectWithPasswordCheck {
            get {
                return ResourceManager.GetString("TTB_CheckExportWindow_CheckEditProtectWithPasswordCheck", resourceCulture);
            }
        }
        
        public static string TTB_CheckExportWindow_PasswordBoxEditPassword {
            get {
                return ResourceManager.GetString("TTB_CheckExportWindow_PasswordBoxEditPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// These short keys have no view or window segment after TTB_, unlike most keys in this
        /// block. They are still looked up the same way, one GetString call per read.
        /// </summary>
        public static string TTB_Checkin {
            get {
                return ResourceManager.GetString("TTB_Checkin", resourceCulture);
            }
        }
        
        public static string TTB_Checkout {
            get {
                return ResourceManager.GetString("TTB_Checkout", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key names a single accept button under ClearVersionFilter and shares nothing with
        /// the neighbouring short keys except the lookup mechanism.
        /// </summary>
        public static string TTB_ClearVersionFilter_btnAccept {
            get {
                return ResourceManager.GetString("TTB_ClearVersionFilter_btnAccept", resourceCulture);
            }
        }
        
        public static string TTB_Code {
            get {
                return ResourceManager.GetString("TTB_Code", resourceCulture);
            }
        }
        
        public static string TTB_CompleteDescription {
            get {
                return ResourceManager.GetString("TTB_CompleteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ComplianceView keys combine the control kind and the control name as
        /// "ButtonbtnAnnulla" and "ButtonbtnOk". The literal keeps that combined form, so any
        /// rename must change both the property and the key literal together.
        /// </summary>
        public static string TTB_ComplianceView_ButtonbtnAnnulla {
            get {
                return ResourceManager.GetString("TTB_ComplianceView_ButtonbtnAnnulla", resourceCulture);
            }
        }
        
        public static string TTB_ComplianceView_ButtonbtnOk {
            get {
                return ResourceManager.GetString("TTB_ComplianceView_ButtonbtnOk", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three ConnectionConfiguration keys end in "Btn" rather than starting with "Button".
        /// The naming inside this class is not uniform, so a key must be copied exactly, not
        /// rebuilt from a pattern.
        /// </summary>
        public static string TTB_ConnectionConfiguration_DeleteBtn {
            get {
                return ResourceManager.GetString("TTB_ConnectionConfiguration_DeleteBtn", resourceCulture);
            }
        }
        
        public static string TTB_ConnectionConfiguration_EditBtn {
            get {
                return ResourceManager.GetString("TTB_ConnectionConfiguration_EditBtn", resourceCulture);
            }
        }
        
        public static string TTB_ConnectionConfiguration_SaveBtn {
            get {
                return ResourceManager.GetString("TTB_ConnectionConfiguration_SaveBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ContattiView group mixes two command keys with underscores inside the control part
        /// ("Elimina_Contatto", "Nuovo_Contatto") and five TextEdit keys. Because the underscore is
        /// part of the key, splitting names on '_' does not reliably recover the view and control
        /// segments.
        /// </summary>
        public static string TTB_ContattiView_Elimina_Contatto {
            get {
                return ResourceManager.GetString("TTB_ContattiView_Elimina_Contatto", resourceCulture);
            }
        }
        
        public static string TTB_ContattiView_Nuovo_Contatto {
            get {
                return ResourceManager.GetString("TTB_ContattiView_Nuovo_Contatto", resourceCulture);
            }
        }
        
        public static string TTB_ContattiView_TextEditCellulare {
            get {
                return ResourceManager.GetString("TTB_ContattiView_TextEditCellulare", resourceCulture);
            }
        }
        
        public static string TTB_ContattiView_TextEditEmail {
            get {
                return ResourceManager.GetString("TTB_ContattiView_TextEditEmail", resourceCulture);
            }
        }
        
        public static string TTB_ContattiView_TextEditNominativo {
            get {
                return ResourceManager.GetString("TTB_ContattiView_TextEditNominativo", resourceCulture);
            }
        }
        
        public static string TTB_ContattiView_TextEditTelefax {
            get {
                return ResourceManager.GetString("TTB_ContattiView_TextEditTelefax", resourceCulture);
            }
        }
        
        public static string TTB_ContattiView_TextEditTelefono {
            get {
                return ResourceManager.GetString("TTB_ContattiView_TextEditTelefono", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CopiaArticoloLibreriaWindow group has two buttons and one check box. As elsewhere,
        /// each property is a separate static lookup with no link to its siblings.
        /// </summary>
        public static string TTB_CopiaArticoloLibreriaWindow_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTB_CopiaArticoloLibreriaWindow_ButtonAnnulla", resourceCulture);
            }
        }
        
        public static string TTB_CopiaArticoloLibreriaWindow_ButtonConferma {
            get {
                return ResourceManager.GetString("TTB_CopiaArticoloLibreriaWindow_ButtonConferma", resourceCulture);
            }
        }
        
        public static string TTB_CopiaArticoloLibreriaWindow_CheckEditCopiaAccessori {
            get {
                return ResourceManager.GetString("TTB_CopiaArticoloLibreriaWindow_CheckEditCopiaAccessori", resourceCulture);
            }
        }
        
        /// <summary>
        /// TTB_CopyRow and, further on, TTB_CutRow are short keys without a view segment. They sit
        /// in alphabetical position among the longer keys rather than next to each other.
        /// </summary>
        public static string TTB_CopyRow {
            get {
                return ResourceManager.GetString("TTB_CopyRow", resourceCulture);
            }
        }
        
        public static string TTB_CostiAggiuntiviView_AggiungiCostoAggiuntivo {
            get {
                return ResourceManager.GetString("TTB_CostiAggiuntiviView_AggiungiCostoAggiuntivo", resourceCulture);
            }
        }
        
        public static string TTB_CostiAggiuntiviView_EliminaCostoAggiuntivo {
            get {
                return ResourceManager.GetString("TTB_CostiAggiuntiviView_EliminaCostoAggiuntivo", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CrashReport keys mix "Button..." names with lower-case "textEdit..." names. Case is
        /// part of the literal passed to GetString, so the casing here must be kept as written.
        /// </summary>
        public static string TTB_CrashReport_ButtonSendReport {
            get {
                return ResourceManager.GetString("TTB_CrashReport_ButtonSendReport", resourceCulture);
            }
        }
        
        public static string TTB_CrashReport_ButtonViewReportDetails {
            get {
                return ResourceManager.GetString("TTB_CrashReport_ButtonViewReportDetails", resourceCulture);
            }
        }
        
        public static string TTB_CrashReport_textEditBody {
            get {
                return ResourceManager.GetString("TTB_CrashReport_textEditBody", resourceCulture);
            }
        }
        
        public static string TTB_CrashReport_textEditEmail {
            get {
                return ResourceManager.GetString("TTB_CrashReport_textEditEmail", resourceCulture);
            }
        }
        
        /// <summary>
        /// The properties below up to TTB_DatePosition are short keys without a view segment,
        /// resolved the same way as the others.
        /// </summary>
        public static string TTB_Customer {
            get {
                return ResourceManager.GetString("TTB_Customer", resourceCulture);
            }
        }
        
        public static string TTB_CustomerPosition {
            get {
                return ResourceManager.GetString("TTB_CustomerPosition", resourceCulture);
            }
        }
        
        public static string TTB_CustomTemplate {
            get {
                return ResourceManager.GetString("TTB_CustomTemplate", resourceCulture);
            }
        }
        
        public static string TTB_CutRow {
            get {
                return ResourceManager.GetString("TTB_CutRow", resourceCulture);
            }
        }
        
        public static string TTB_Date {
            get {
                return ResourceManager.GetString("TTB_Date", resourceCulture);
            }
        }
        
        public static string TTB_DatePosition {
            get {
                return ResourceManager.GetString("TTB_DatePosition", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the only DocumentPreview key in this block. It is a single check-box text
        /// fetched on demand like the rest.
        /// </summary>
        public static string TTB_DocumentPreview_CheckEditAnteprimaAllegati {
            get {
                return ResourceManager.GetString("TTB_DocumentPreview_CheckEditAnteprimaAllegati", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ExportBrandOptions group has two buttons, four export check boxes and a password
        /// box. The control segment of each key sits after the second underscore.
        /// </summary>
        public static string TTB_ExportBrandOptions_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTB_ExportBrandOptions_ButtonAnnulla", resourceCulture);
            }
        }
        
        public static string TTB_ExportBrandOptions_ButtonEsporta {
            get {
                return ResourceManager.GetString("TTB_ExportBrandOptions_ButtonEsporta", resourceCulture);
            }
        }
        
        public static string TTB_ExportBrandOptions_CheckEditExportDwg {
            get {
                return ResourceManager.GetString("TTB_ExportBrandOptions_CheckEditExportDwg", resourceCulture);
            }
        }
        
        public static string TTB_ExportBrandOptions_CheckEditExportFileTechnics {
            get {
                return ResourceManager.GetString("TTB_ExportBrandOptions_CheckEditExportFileTechnics", resourceCulture);
            }
        }
        
        public static string TTB_ExportBrandOptions_CheckEditExportImages {
            get {
                return ResourceManager.GetString("TTB_ExportBrandOptions_CheckEditExportImages", resourceCulture);
            }
        }
        
        public static string TTB_ExportBrandOptions_CheckEditExportRfa {
            get {
                return ResourceManager.GetString("TTB_ExportBrandOptions_CheckEditExportRfa", resourceCulture);
            }
        }
        
        public static string TTB_ExportBrandOptions_PasswordBoxEditPassword {
            get {
                return ResourceManager.GetString("TTB_ExportBrandOptions_PasswordBoxEditPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// The FilterEditorWindow group is the largest non-layout group here. It covers buttons, a
        /// query selector, delete and save actions, a query-name field, and two
        /// "SimpleButton"-style keys whose spelling differs from each other.
        /// </summary>
        public static string TTB_FilterEditorWindow_ButtonbtnAnnulla {
            get {
                return ResourceManager.GetString("TTB_FilterEditorWindow_ButtonbtnAnnulla", resourceCulture);
            }
        }
        
        public static string TTB_FilterEditorWindow_ButtonbtnEsegui {
            get {
                return ResourceManager.GetString("TTB_FilterEditorWindow_ButtonbtnEsegui", resourceCulture);
            }
        }
        
        public static string TTB_FilterEditorWindow_ComboboxSelezionaQuery {
            get {
                return ResourceManager.GetString("TTB_FilterEditorWindow_ComboboxSelezionaQuery", resourceCulture);
            }
        }
        
        public static string TTB_FilterEditorWindow_Delete {
            get {
                return ResourceManager.GetString("TTB_FilterEditorWindow_Delete", resourceCulture);
            }
        }
        
        public static string TTB_FilterEditorWindow_SaveQuery {
            get {
                return ResourceManager.GetString("TTB_FilterEditorWindow_SaveQuery", resourceCulture);
            }
        }
        
        public static string TTB_FilterEditorWindow_SaveWithNameQuery {
            get {
                return ResourceManager.GetString("TTB_FilterEditorWindow_SaveWithNameQuery", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal is "TTB_FilterEditorWindow_SimbleButtonCancelButton", spelled exactly as
        /// the property. A lookup succeeds only if the resource entry uses that same spelling.
        /// </summary>
        public static string TTB_FilterEditorWindow_SimbleButtonCancelButton {
            get {
                return ResourceManager.GetString("TTB_FilterEditorWindow_SimbleButtonCancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// This sibling key uses the spelling "SimpleButton". The pair therefore cannot be produced
        /// from one shared prefix string.
        /// </summary>
        public static string TTB_FilterEditorWindow_SimpleButtonOkButton {
            get {
                return ResourceManager.GetString("TTB_FilterEditorWindow_SimpleButtonOkButton", resourceCulture);
            }
        }
        
        public static string TTB_FilterEditorWindow_TextEditQueryName {
            get {
                return ResourceManager.GetString("TTB_FilterEditorWindow_TextEditQueryName", resourceCulture);
            }
        }
        
        /// <summary>
        /// TTB_Image1 and TTB_Image2 differ only by their trailing digit. Each resolves its own
        /// entry, and neither falls back to the other.
        /// </summary>
        public static string TTB_Image1 {
            get {
                return ResourceManager.GetString("TTB_Image1", resourceCulture);
            }
        }
        
        public static string TTB_Image2 {
            get {
                return ResourceManager.GetString("TTB_Image2", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ImportaListinoView group holds accept and cancel buttons, two combo boxes, a date
        /// editor and two radio buttons. Each property returns one text per read.
        /// </summary>
        public static string TTB_ImportaListinoView_ButtonAcceptBtn {
            get {
                return ResourceManager.GetString("TTB_ImportaListinoView_ButtonAcceptBtn", resourceCulture);
            }
        }
        
        public static string TTB_ImportaListinoView_ButtonCancelBtn {
            get {
                return ResourceManager.GetString("TTB_ImportaListinoView_ButtonCancelBtn", resourceCulture);
            }
        }
        
        public static string TTB_ImportaListinoView_ComboBoxEditListaBrand {
            get {
                return ResourceManager.GetString("TTB_ImportaListinoView_ComboBoxEditListaBrand", resourceCulture);
            }
        }
        
        public static string TTB_ImportaListinoView_ComboBoxEditListaValute {
            get {
                return ResourceManager.GetString("TTB_ImportaListinoView_ComboBoxEditListaValute", resourceCulture);
            }
        }
        
        public static string TTB_ImportaListinoView_DateEditExpiringDate {
            get {
                return ResourceManager.GetString("TTB_ImportaListinoView_DateEditExpiringDate", resourceCulture);
            }
        }
        
        public static string TTB_ImportaListinoView_RadioButtonListinoCosto {
            get {
                return ResourceManager.GetString("TTB_ImportaListinoView_RadioButtonListinoCosto", resourceCulture);
            }
        }
        
        public static string TTB_ImportaListinoView_RadioButtonListinoVendita {
            get {
                return ResourceManager.GetString("TTB_ImportaListinoView_RadioButtonListinoVendita", resourceCulture);
            }
        }
        
        /// <summary>
        /// The IndirizziView group is a run of twelve properties: two buttons, a combobox, a
        /// look-up editor and eight TextEdit fields. They follow the alphabetical order of the key
        /// names, not the order of any screen layout.
        /// </summary>
        public static string TTB_IndirizziView_ButtonDeleteAddress {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_ButtonDeleteAddress", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_ButtonNewAddress {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_ButtonNewAddress", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_ComboboxTipiIndirizzo {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_ComboboxTipiIndirizzo", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_LookUpEditCountries {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_LookUpEditCountries", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_TextEditCap {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_TextEditCap", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_TextEditIndirizzo {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_TextEditIndirizzo", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_TextEditIntestazione {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_TextEditIntestazione", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_TextEditLocalita {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_TextEditLocalita", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_TextEditNominativo {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_TextEditNominativo", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_TextEditProvincia {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_TextEditProvincia", resourceCulture);
            }
        }
        
        public static string TTB_IndirizziView_TextEditSigla {
            get {
                return ResourceManager.GetString("TTB_IndirizziView_TextEditSigla", resourceCulture);
            }
        }
        
        /// <summary>
        /// The InsertPasswordWindow keys repeat the "ButtonbtnX" form seen in ComplianceView. The
        /// button and password-box texts are resolved separately.
        /// </summary>
        public static string TTB_InsertPasswordWindow_ButtonbtnAnnulla {
            get {
                return ResourceManager.GetString("TTB_InsertPasswordWindow_ButtonbtnAnnulla", resourceCulture);
            }
        }
        
        public static string TTB_InsertPasswordWindow_ButtonbtnEsporta {
            get {
                return ResourceManager.GetString("TTB_InsertPasswordWindow_ButtonbtnEsporta", resourceCulture);
            }
        }
        
        public static string TTB_InsertPasswordWindow_PasswordBoxEditPassword {
            get {
                return ResourceManager.GetString("TTB_InsertPasswordWindow_PasswordBoxEditPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// TTB_KeepTogether is a short key placed between the InsertPasswordWindow and LayoutView
        /// groups purely by alphabetical order.
        /// </summary>
        public static string TTB_KeepTogether {
            get {
                return ResourceManager.GetString("TTB_KeepTogether", resourceCulture);
            }
        }
        
        /// <summary>
        /// The LayoutView block from here to the end makes up most of the properties in this part
        /// of the class. Every one still performs an independent lookup, and none depends on
        /// another's value.
        /// </summary>
        public static string TTB_LayoutView_ButtonAddMappa {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonAddMappa", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonApplicaFaretto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonApplicaFaretto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonApplicaLampadina {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonApplicaLampadina", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonApplicaLuci {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonApplicaLuci", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonApplicaMateriali {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonApplicaMateriali", resourceCulture);
            }
        }
        
        /// <summary>
        /// The "Buttoncmd..." keys below end in short suffixes such as B, F, L, R, Ne, No, Se and
        /// So. These suffixes are part of each key and must be kept exactly, since they are the
        /// only thing distinguishing the entries.
        /// </summary>
        public static string TTB_LayoutView_ButtoncmdCamera {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdCamera", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtoncmdViewB {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdViewB", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtoncmdViewBottom {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdViewBottom", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtoncmdViewF {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdViewF", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtoncmdViewL {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdViewL", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtoncmdViewNe {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdViewNe", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtoncmdViewNo {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdViewNo", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtoncmdViewR {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdViewR", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtoncmdViewSe {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdViewSe", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtoncmdViewSo {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtoncmdViewSo", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the Faro and Lampada keys below are separate entries. ButtonFaro1 and
        /// ButtonFaro2, like ButtonLampada1 and ButtonLampada2, differ only by the final digit.
        /// </summary>
        public static string TTB_LayoutView_ButtonConnectionDim {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonConnectionDim", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonFaro1 {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonFaro1", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonFaro2 {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonFaro2", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonHideObjects {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonHideObjects", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonInserisciSquadratura {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonInserisciSquadratura", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonLampada1 {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonLampada1", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonLampada2 {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonLampada2", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonMappa {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonMappa", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonModificaGruppoLuci {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonModificaGruppoLuci", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonNuovoGruppoLuci {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonNuovoGruppoLuci", resourceCulture);
            }
        }
        
        /// <summary>
        /// The "Buttonrad..." keys keep the control-name prefix "rad" directly after "Button", so
        /// the literal reads as one run of characters. Changing the case of any letter would point
        /// the lookup at a different name.
        /// </summary>
        public static string TTB_LayoutView_ButtonradBaseLine {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonradBaseLine", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonradConcept {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonradConcept", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonradContinue {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonradContinue", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonradHidden {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonradHidden", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonradHorizontal {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonradHorizontal", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonradReal {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonradReal", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonradVertical {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonradVertical", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonradWire2D {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonradWire2D", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonradWire3D {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonradWire3D", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonRemoveMappa {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonRemoveMappa", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonSaveMappa {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonSaveMappa", resourceCulture);
            }
        }
        
        /// <summary>
        /// ButtontoggleRender keeps a lower-case letter after "Button", matching the literal passed
        /// to GetString.
        /// </summary>
        public static string TTB_LayoutView_ButtontoggleRender {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtontoggleRender", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ButtonUnhideObjects {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ButtonUnhideObjects", resourceCulture);
            }
        }
        
        /// <summary>
        /// The LayoutView check-box keys below fall into families sharing a stem with different
        /// endings, such as Auto..., Esterno... and OnOff.... Each ending is its own entry, so
        /// adding a new direction means adding both a property and a resource entry.
        /// </summary>
        public static string TTB_LayoutView_CheckEditAdattaFrame {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditAdattaFrame", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditAllacciEsterni {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditAllacciEsterni", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditAllacciInterni {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditAllacciInterni", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditAngEsterno {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditAngEsterno", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditAutoAlto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditAutoAlto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditAutoBasso {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditAutoBasso", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditAutoDestra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditAutoDestra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditAutoSinistra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditAutoSinistra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditAutoSpigoli {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditAutoSpigoli", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditEditShadows {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditEditShadows", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditEsternoAlto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditEsternoAlto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditEsternoBasso {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditEsternoBasso", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditEsternoDestra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditEsternoDestra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditEsternoSinistra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditEsternoSinistra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditEsternoSpigoli {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditEsternoSpigoli", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditExplodeTitleBlock {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditExplodeTitleBlock", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditLayerAuto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditLayerAuto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditLeaderAllacci {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditLeaderAllacci", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditLightDisplay {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditLightDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key differs from the previous one only by the trailing "2". Each is looked up on
        /// its own.
        /// </summary>
        public static string TTB_LayoutView_CheckEditLightDisplay2 {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditLightDisplay2", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditOggetti2D {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditOggetti2D", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditOggetti3D {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditOggetti3D", resourceCulture);
            }
        }
        
        /// <summary>
        /// Besides the directional endings, the OnOff family includes Faretto and Lampadina, in
        /// alphabetical rather than positional order.
        /// </summary>
        public static string TTB_LayoutView_CheckEditOnOffAlto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditOnOffAlto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditOnOffBasso {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditOnOffBasso", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditOnOffDestra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditOnOffDestra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditOnOffFaretto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditOnOffFaretto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditOnOffLampadina {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditOnOffLampadina", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditOnOffSinistra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditOnOffSinistra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditOnOffSpigoli {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditOnOffSpigoli", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditQuoteAllacci {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditQuoteAllacci", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_CheckEditRuota {
            get {
                return ResourceManager.GetString("TTB_LayoutView_CheckEditRuota", resourceCulture);
            }
        }
        
        /// <summary>
        /// These combobox keys use the "Comboboxcmb..." form. One of them, ComboboxcmdViewT, uses
        /// "cmd" instead of "cmb", and the literal must keep that exact form.
        /// </summary>
        public static string TTB_LayoutView_ComboboxcmbDoors {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ComboboxcmbDoors", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ComboboxcmbLayout {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ComboboxcmbLayout", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ComboboxcmbLights {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ComboboxcmbLights", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ComboboxcmbScala {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ComboboxcmbScala", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ComboboxcmbStileQuota {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ComboboxcmbStileQuota", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ComboboxcmbViste {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ComboboxcmbViste", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key pairs the "Combobox" control kind with a "cmdViewT" name, while the other
        /// "cmdView..." keys are under "Button". Its texts are still fetched by this exact string.
        /// </summary>
        public static string TTB_LayoutView_ComboboxcmdViewT {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ComboboxcmdViewT", resourceCulture);
            }
        }
        
        /// <summary>
        /// ComboBoxEditMatMap and ComboboxListaAllacciamenti differ in the casing of "Box". The
        /// casing of each literal has to be kept for the lookup to match.
        /// </summary>
        public static string TTB_LayoutView_ComboBoxEditMatMap {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ComboBoxEditMatMap", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ComboboxListaAllacciamenti {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ComboboxListaAllacciamenti", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TextEditAltezza... keys close the block. Like every property above, they read
        /// ResourceManager and resourceCulture at call time and return the looked-up string
        /// unchanged.
        /// </summary>
        public static string TTB_LayoutView_TextEditAltezzaAlto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltezzaAlto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAltezzaBasso {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltezzaBasso", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last property in this part of the class. It follows the same single-call
        /// getter shape, so reading it has no effect on the other properties.
        /// </summary>
        public static string TTB_LayoutView_TextEditAltezzaCamera {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltezzaCamera", resourceCulture);
            }
        }
    }
}
