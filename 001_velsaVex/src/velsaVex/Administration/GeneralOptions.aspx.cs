/*
 * Loads, edits and saves the administration preference records of a tenant, and the per-workgroup
 * overrides when a workgroup is in the session, all through PreferenzeUtenteController. Page_Load
 * detects resubmitted forms with a token kept in both ViewState and Session, shows either the full
 * panel or the workgroup panel, and reloads the controls unless the postback came from a button
 * that needs the edited values kept. Each load stores the fetched record list in
 * Session["PREFERENZEUTENTE"], and every save path reads that cached list to choose between
 * updating an existing record (Put) and inserting a new one (Post). A save runs CanSavePreferenze,
 * may stop at a confirmation popup when calculation types in use would be removed, then
 * SavePreferenze, a server preference refresh and a reload. The page can also start one background
 * reindex at a time, tracked by the static ReindexThreadId.
 */
using DevExpress.Drawing;
using DevExpress.Web;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Http;
using static velsaVex.Controllers.ThreadManagerController.ThreadInfo;
using static velsaVex.BLL.OfferteTestataBLL;
using System.Web.UI;
using Resources;

namespace velsaVex.Administration
{
    /// <summary>
    /// Web Forms page whose protected control fields are bound by ID to the controls declared in
    /// the markup; the state fields below live only for one request, because each request creates a
    /// new page instance.
    /// </summary>
    public class GeneralOptions : BaseClass
    {
        /// <summary>
        /// Set to true by Page_Load when the posted ViewState token does not match the Session
        /// token, or when either token is missing; while true, RegisterRequiresRaiseEvent stores no
        /// button ID and Page_Load reloads the stored values into the controls.
        /// </summary>
        private bool isPageRefresh = false;
        private bool notFirstTime = false;
        /// <summary>
        /// Holds the formatted list of calculation types that are still in use, which
        /// ButtonSave_Click builds and copies into AlertLabel before it opens the confirmation
        /// popup.
        /// </summary>
        private string alertMessage = null;

        protected System.Web.UI.HtmlControls.HtmlTableRow rowLibPath;
        protected ASPxTextBox TextBoxLibraryPath;
        /// <summary>
        /// Gets the stored library path at the same time as TextBoxLibraryPath, so the page keeps
        /// the value that was last loaded next to the one being edited.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField OriginalLibraryPath;
        protected System.Web.UI.HtmlControls.HtmlTableRow altRowLibPath;
        protected ASPxTextBox TextBoxAlternativeLibraryPath;
        /// <summary>
        /// Its three items (-1, 0, 1) are added in ComboBoxUseAlternativePath_Init; the selected
        /// value is stored as its text form under USEALTERNATIVELIBRARYPATH.
        /// </summary>
        protected ASPxComboBox ComboBoxUseAlternativePath;
        protected ASPxComboBox ComboboxValuta;
        /// <summary>
        /// Contains an inner ASPxListBox with the ID "ListBox" that LoadPreferenze selects items
        /// in; its KeyValue carries the chosen calculation type values joined by ';', which both
        /// save paths split and compare.
        /// </summary>
        protected ASPxDropDownEdit DropDownEditCalculationType;
        protected ASPxCheckBox CheckBoxAreaDiscount;
        protected ASPxCheckBox CheckBoxPrezziLiberi;
        protected ASPxCheckBox CheckBoxQuantitaAggiuntivaAccessori;
        protected ASPxCheckBox CheckBoxCodiceModelloLegameListini;
        protected ASPxTextBox TextBoxPosDefaultArticolo;
        protected ASPxCheckBox CheckBoxAggiunteAttive;
        protected ASPxCheckBox CheckBoxSearchInListino;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowFullTextIndexSearch;
        protected ASPxCheckBox CheckBoxFullTextIndex;
        protected ASPxCheckBox CheckBoxDisablePicture;
        protected ASPxTextBox TextBoxDashboardPageDim;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowJobProcessor;
        protected ASPxCheckBox CheckBoxAllowJobQueue;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowEnableListWorkgroup;
        protected ASPxCheckBox CheckBoxEnableAllListsToWorkgroup;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowAttachmentsLimit;
        protected ASPxTextBox ASPxTextBoxAttachmentLimit;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowOtherFilesLimit;
        protected ASPxTextBox ASPxTextBoxOtherFilesLimit;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowSetStrongPassword;
        protected ASPxCheckBox CheckboxSetStrongPassword;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowReindex;
        protected System.Web.UI.WebControls.Button ReindexButton;
        protected System.Web.UI.WebControls.Button CheckReindexState;
        protected System.Web.UI.WebControls.Button ButtonSave;
        protected System.Web.UI.WebControls.Button ButtonCancel;
        /// <summary>
        /// Twelve Pre/Suff/Campo triplets follow, six for item row types and six for accessory row
        /// types; LoadAggiunteTipoRiga fills them from the AGGIUNTETIPORIGA XML and
        /// SerializeAggiunteRigaOfferta writes them back in the same fixed order.
        /// </summary>
        protected ASPxTextBox PreArticoloSpeciale;
        protected ASPxTextBox SuffArticoloSpeciale;
        protected ASPxComboBox CampoArticoloSpeciale;
        protected ASPxTextBox PreArticoloOpzionale;
        protected ASPxTextBox SuffArticoloOpzionale;
        protected ASPxComboBox CampoArticoloOpzionale;
        protected ASPxTextBox PreArticoloOpzionaleSpeciale;
        protected ASPxTextBox SuffArticoloOpzionaleSpeciale;
        protected ASPxComboBox CampoArticoloOpzionaleSpeciale;
        protected ASPxTextBox PreArticoloAlternativo;
        protected ASPxTextBox SuffArticoloAlternativo;
        protected ASPxComboBox CampoArticoloAlternativo;
        protected ASPxTextBox PreArticoloAlternativoSpeciale;
        protected ASPxTextBox SuffArticoloAlternativoSpeciale;
        protected ASPxComboBox CampoArticoloAlternativoSpeciale;
        protected ASPxTextBox PreArticoloEsistente;
        protected ASPxTextBox SuffArticoloEsistente;
        protected ASPxComboBox CampoArticoloEsistente;
        protected ASPxTextBox PreAccessorioSpeciale;
        protected ASPxTextBox SuffAccessorioSpeciale;
        protected ASPxComboBox CampoAccessorioSpeciale;
        protected ASPxTextBox PreAccessorioOpzionale;
        protected ASPxTextBox SuffAccessorioOpzionale;
        protected ASPxComboBox CampoAccessorioOpzionale;
        protected ASPxTextBox PreAccessorioOpzionaleSpeciale;
        protected ASPxTextBox SuffAccessorioOpzionaleSpeciale;
        protected ASPxComboBox CampoAccessorioOpzionaleSpeciale;
        protected ASPxTextBox PreAccessorioAlternativo;
        protected ASPxTextBox SuffAccessorioAlternativo;
        protected ASPxComboBox CampoAccessorioAlternativo;
        protected ASPxTextBox PreAccessorioAlternativoSpeciale;
        protected ASPxTextBox SuffAccessorioAlternativoSpeciale;
        protected ASPxComboBox CampoAccessorioAlternativoSpeciale;
        protected ASPxTextBox PreAccessorioEsistente;
        protected ASPxTextBox SuffAccessorioEsistente;
        protected ASPxComboBox CampoAccessorioEsistente;
        /// <summary>
        /// Popup opened by ButtonSave_Click when deselected calculation types are still in use;
        /// ButtonConfirmSave_Click hides it again before saving.
        /// </summary>
        protected ASPxPopupControl AddEditWindow;
        protected System.Web.UI.WebControls.Label AlertLabel;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.ObjectDataSource ValuteDataSource;
        protected System.Web.UI.WebControls.ObjectDataSource CalculationTypeDataSource;
        protected System.Web.UI.WebControls.ObjectDataSource CampoAggiunteDataSource;
        /// <summary>
        /// Only one of these two placeholders is visible at a time: the full options when no
        /// workgroup is in the session, the workgroup options otherwise.
        /// </summary>
        protected System.Web.UI.WebControls.PlaceHolder PlaceHolderFullOptions;
        protected System.Web.UI.WebControls.PlaceHolder PlaceHolderWorkgroupOptions;
        /// <summary>
        /// The workgroup controls show the workgroup override when one exists and fall back to the
        /// system value; the labels always show the system value, and the reset buttons delete the
        /// override.
        /// </summary>
        protected ASPxCheckBox CheckBoxDisablePictureWorkgroup;
        protected System.Web.UI.WebControls.Label LabelSystemValueDisablePicture;
        protected System.Web.UI.WebControls.Button ButtonResetDisablePicture;
        protected ASPxTextBox TextBoxDashboardPageDimWorkgroup;
        protected System.Web.UI.WebControls.Label LabelSystemValueDashboardPageDim;
        protected System.Web.UI.WebControls.Button ButtonResetDashboardPageDim;
        protected System.Web.UI.WebControls.Button ButtonSaveWorkgroup;
        protected System.Web.UI.WebControls.Button ButtonCancelWorkgroup;

        public bool IsPageRefresh
        {
            get { return isPageRefresh; }
            set { isPageRefresh = value; }
        }
        public bool NotFirstTime
        {
            get { return notFirstTime; }
            set { notFirstTime = value; }
        }
        public string AlertMessage
        {
            get { return alertMessage; }
            set { alertMessage = value; }
        }

        protected void Page_Init(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Holds the ID of the Button that raised this postback, or null; Page_Load reads it to
        /// decide whether to reload the stored preferences over the posted control values.
        /// </summary>
        private string buttonID = null;
        public string ButtonID {
            get { return buttonID; }
            set { buttonID = value; }
        }

        /// <summary>
        /// Web Forms calls this while it processes postback data, before Page_Load, so ButtonID is
        /// already set when Page_Load reads it; the base call must still run so the control
        /// receives its event.
        /// </summary>
        public override void RegisterRequiresRaiseEvent(IPostBackEventHandler control)
        {
            base.RegisterRequiresRaiseEvent(control);

            // Only plain Button controls are recorded; any other postback handler clears the
            // value, so if several controls register, the last one wins.
            if (control is System.Web.UI.WebControls.Button && !IsPageRefresh)
            {
                System.Web.UI.WebControls.Button buttonCtrl = (System.Web.UI.WebControls.Button)control;
                ButtonID = buttonCtrl.ID;
            }
            else
            {
                ButtonID = null;
            }
        }

        /// <summary>
        /// Runs on every request: it rotates the refresh token, picks the panel to show, and
        /// reloads the preferences from storage except on postbacks whose button handler needs the
        /// values the user typed.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // On the first GET one token is shared by ViewState and Session, so the next genuine
            // postback finds both equal.
            if (!IsPostBack)
            {
                this.ViewState["DPNSEUpdateGuid"] = Guid.NewGuid().ToString();
                this.Session["DPNSEUpdateGuid"] = this.ViewState["DPNSEUpdateGuid"].ToString();
            }
            else
            {
                try
                {
                    // Example: the GET stores A in both; postback 1 compares A with A, then stores
                    // B in both and sends B back in the page. If the browser re-posts the earlier
                    // form, ViewState carries A while Session holds B, so the request counts as a
                    // refresh.
                    if (this.ViewState["DPNSEUpdateGuid"].ToString() != this.Session["DPNSEUpdateGuid"].ToString())
                    {
                        IsPageRefresh = true;
                    }
                    // The token changes on every postback, so each rendered form can be submitted
                    // only once before it counts as a refresh.
                    this.Session["DPNSEUpdateGuid"] = Guid.NewGuid().ToString();
                    this.ViewState["DPNSEUpdateGuid"] = this.Session["DPNSEUpdateGuid"].ToString();
                }
                catch
                {
                    // A missing ViewState or Session token, for example after the session was
                    // reset, makes ToString throw, and the request is then treated as a refresh.
                    IsPageRefresh = true;
                }
            }

            #region Workgroup
            bool isWorkgroup = false;
            // The presence of a workgroup ID in the session alone selects the workgroup editing
            // mode; its value is read later by the workgroup methods.
            if (Session[velsaVex.Models.Constant.WORKGROUP_ID] != null)
            {
                isWorkgroup = true;
            }
            PlaceHolderFullOptions.Visible = !isWorkgroup;
            PlaceHolderWorkgroupOptions.Visible = isWorkgroup;

            if (isWorkgroup)
            {
                // For a workgroup, preferences are reloaded on a refresh, on a postback with no
                // recorded button, or from CheckReindexState; Save, Cancel and Reset postbacks
                // keep the posted values so their handlers can read them.
                if (ButtonID == "AddEditWindow") return;
                if (IsPageRefresh) LoadPreferenzeWorkgroup();
                if (string.IsNullOrEmpty(ButtonID)) LoadPreferenzeWorkgroup();
                if (ButtonID == "CheckReindexState") LoadPreferenzeWorkgroup();

                // Pressing Enter in the form submits the workgroup save button rather than another
                // button on the page.
                this.Page.Form.DefaultButton = ButtonSaveWorkgroup.UniqueID;
            }
            else
            {
                velsaVex.Enums.TipoServer? _TipoServer = null;
                // The server type is cached in the session; it is asked from LoginController only
                // when the session holds none, and then stored for later requests.
                if (Session["TipoServer"] != null) _TipoServer = (velsaVex.Enums.TipoServer)Session["TipoServer"];
                if (_TipoServer == null)
                {
                    velsaVex.Controllers.LoginController LoginController_ = new velsaVex.Controllers.LoginController();
                    _TipoServer = LoginController_.GetServerType();
                    Session["TipoServer"] = _TipoServer;
                }

                rowEnableListWorkgroup.Visible = true;
                // The full-text, job queue, library path and reindex rows are hidden for one
                // specific TipoServer value and shown for every other one.
                rowFullTextIndexSearch.Visible = _TipoServer != velsaVex.Enums.TipoServer.DranedexCloudServer;
                rowJobProcessor.Visible = _TipoServer != velsaVex.Enums.TipoServer.DranedexCloudServer;
                rowLibPath.Visible = _TipoServer != velsaVex.Enums.TipoServer.DranedexCloudServer;
                rowReindex.Visible = _TipoServer != velsaVex.Enums.TipoServer.DranedexCloudServer;

                // Same reload rule as the workgroup branch, applied to the full set of options.
                if (ButtonID == "AddEditWindow") return;
                if (IsPageRefresh) LoadPreferenze();
                if (string.IsNullOrEmpty(ButtonID)) LoadPreferenze();
                if (ButtonID == "CheckReindexState") LoadPreferenze();

                this.Page.Form.DefaultButton = ButtonSave.UniqueID;
            }

            #endregion
        }
        /// <summary>
        /// Fills every control of the full panel from the records returned by GetOrphanPreferenze
        /// and caches that list in Session["PREFERENZEUTENTE"], which the save methods later
        /// compare against.
        /// </summary>
        public void LoadPreferenze()
        {

            // When no tenant is in the session, the default tenant name from IQuoteContext is
            // used, so the controller always gets a name.
            string? Tenant = Session[velsaVex.Models.Constant.TENANT]?.ToString();
            if (Tenant == null) Tenant = velsaVex.DAL.IQuoteContext.TENANTIQUOTENAME;
            velsaVex.Controllers.PreferenzeUtenteController PreferenzeUtenteController = new velsaVex.Controllers.PreferenzeUtenteController(Tenant);
            List<velsaVex.Models.PreferenzeUtente> PreferenzeUtente = PreferenzeUtenteController.GetOrphanPreferenze();

            // When the controller returns null or an empty list, no control is touched and the
            // session cache keeps whatever it held before, so a later save inserts every key as
            // new.
            if (PreferenzeUtente != null)
            {
                if (PreferenzeUtente.Count > 0)
                {
                    // Keys are matched exactly and case-sensitively here; if the same key appears
                    // twice, the first record wins.
                    velsaVex.Models.PreferenzeUtente PreferenzeUtentePath = PreferenzeUtente.Where(x => x.Chiave == "LIBRARYPATH").FirstOrDefault();
                    if (PreferenzeUtentePath != null)
                    {
                        TextBoxLibraryPath.Text = PreferenzeUtentePath.Valore;
                        // The hidden field gets the same stored value as the text box, and an
                        // empty string when no record exists.
                        OriginalLibraryPath.Value = PreferenzeUtentePath.Valore;
                    }
                    else
                    {
                        TextBoxLibraryPath.Text = "";
                        OriginalLibraryPath.Value = "";
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteAlternativePath = PreferenzeUtente.Where(x => x.Chiave == "ALTERNATIVELIBRARYPATH").FirstOrDefault();
                    if (PreferenzeUtenteAlternativePath != null)
                    {
                        TextBoxAlternativeLibraryPath.Text = PreferenzeUtenteAlternativePath.Valore;
                    }
                    else
                    {
                        TextBoxAlternativeLibraryPath.Text = "";
                    }

                    // This key, and the job queue, workgroup list and strong password keys below,
                    // are matched ignoring case.
                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteUseAlternativePath = PreferenzeUtente.Where(x => x.Chiave.Equals("USEALTERNATIVELIBRARYPATH", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (PreferenzeUtenteUseAlternativePath != null)
                    {
                        ComboBoxUseAlternativePath.SelectedIndex = ComboBoxUseAlternativePath.Items.IndexOfValue(PreferenzeUtenteUseAlternativePath.Valore);
                    }
                    else
                    {
                        // With no stored record the first item is selected, which
                        // ComboBoxUseAlternativePath_Init adds with the value -1.
                        ComboBoxUseAlternativePath.SelectedIndex = 0;
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteValuta = PreferenzeUtente.Where(x => x.Chiave == "Valuta").FirstOrDefault();
                    if (PreferenzeUtenteValuta != null)
                    {
                        if (ValuteDataSource != null)
                        {
                            // The combo index is taken from the position in the list the data
                            // source returns, so the combo items must be in the same order as that
                            // list.
                            List<velsaVex.Models.Valuta>? Valute = (List<velsaVex.Models.Valuta>?)ValuteDataSource.Select();
                            if (Valute != null)
                            {
                                if (Valute.Count > 0)
                                {
                                    // Precondition: the stored value must parse as a Guid and
                                    // match the Id of one returned currency, because First needs a
                                    // match.
                                    int newSelectedItem = Valute.IndexOf(Valute.First(x => x.Id == new Guid(PreferenzeUtenteValuta.Valore)));
                                    ComboboxValuta.SelectedIndex = newSelectedItem;
                                }
                            }
                        }
                    }
                    else
                    {
                        ComboboxValuta.SelectedIndex = 0;
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteCalcolo = PreferenzeUtente.Where(x => x.Chiave == "CALCOLO").FirstOrDefault();
                    ASPxListBox ListBox = (ASPxListBox)DropDownEditCalculationType.FindControl("ListBox");
                    if (PreferenzeUtenteCalcolo != null)
                    {
                        if (!string.IsNullOrEmpty(PreferenzeUtenteCalcolo.Valore))
                        {
                            // Example: a stored "0;2" selects the list items whose values are "0"
                            // and "2"; items that are not named are left as they are, not cleared.
                            string[] tipoCalcoloList = PreferenzeUtenteCalcolo.Valore.Split(';');
                            foreach (ListEditItem item in ListBox.Items)
                            {
                                if (tipoCalcoloList.Any(x => x == item.Value.ToString()))
                                {
                                    item.Selected = true;
                                }
                            }

                        }
                        else
                        {
                            // An empty string or a missing record clears the selection, so no
                            // calculation type is selected.
                            ListBox.SelectedIndex = -1;
                        }
                    }
                    else
                    {
                        ListBox.SelectedIndex = -1;
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteAreaSconto = PreferenzeUtente.Where(x => x.Chiave == "AREADISCOUNT").FirstOrDefault();
                    if (PreferenzeUtenteAreaSconto != null)
                    {
                        // Convert.ToBoolean accepts "True" and "False" in any case, which is the
                        // form SavePreferenze writes with bool.ToString.
                        CheckBoxAreaDiscount.Checked = Convert.ToBoolean(PreferenzeUtenteAreaSconto.Valore);
                    }

                    // For PREZZILIBERI and QUANTITAAGGIUNTIVAACCESSORI, as for AREADISCOUNT, a
                    // missing record leaves the checkbox unchanged, while the next three keys
                    // default to checked.
                    velsaVex.Models.PreferenzeUtente PreferenzeUtentePrezziLiberi = PreferenzeUtente.Where(x => x.Chiave == "PREZZILIBERI").FirstOrDefault();
                    if (PreferenzeUtentePrezziLiberi != null)
                    {
                        CheckBoxPrezziLiberi.Checked = Convert.ToBoolean(PreferenzeUtentePrezziLiberi.Valore);
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteQuantitaAggiuntivaAccessori = PreferenzeUtente.Where(x => x.Chiave == "QUANTITAAGGIUNTIVAACCESSORI").FirstOrDefault();
                    if (PreferenzeUtenteQuantitaAggiuntivaAccessori != null)
                    {
                        CheckBoxQuantitaAggiuntivaAccessori.Checked = Convert.ToBoolean(PreferenzeUtenteQuantitaAggiuntivaAccessori.Valore);
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteCodiceModelloLegameListini = PreferenzeUtente.Where(x => x.Chiave == "CODICEMODELLOLEGAMELISTINI").FirstOrDefault();
                    if (PreferenzeUtenteCodiceModelloLegameListini != null)
                    {
                        CheckBoxCodiceModelloLegameListini.Checked = Convert.ToBoolean(PreferenzeUtenteCodiceModelloLegameListini.Valore);
                    }
                    else
                    {
                        CheckBoxCodiceModelloLegameListini.Checked = true;
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteSearchInListino = PreferenzeUtente.Where(x => x.Chiave == "SearchInListino").FirstOrDefault();
                    if (PreferenzeUtenteSearchInListino != null)
                    {
                        CheckBoxSearchInListino.Checked = Convert.ToBoolean(PreferenzeUtenteSearchInListino.Valore);
                    }
                    else
                    {
                        CheckBoxSearchInListino.Checked = true;
                    }

                    // The null check on Chiave lets records without a key be skipped during this
                    // case-insensitive match.
                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteDisablePicture = PreferenzeUtente.Where(x => x.Chiave != null && x.Chiave.Equals("DISABLEPICTURE", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (PreferenzeUtenteDisablePicture != null)
                    {
                        CheckBoxDisablePicture.Checked = Convert.ToBoolean(PreferenzeUtenteDisablePicture.Valore);
                    }
                    else
                    {
                        CheckBoxDisablePicture.Checked = true;
                    }

                    // The full-text checkbox is not read from a preference record: it is disabled
                    // and unchecked when full-text search is not active, and otherwise mirrors
                    // whether the index is currently enabled.
                    if (!PreferenzeUtenteController.IsFullTextSearchActive())
                    {
                        CheckBoxFullTextIndex.Enabled = false;
                        CheckBoxFullTextIndex.Checked = false;
                    }
                    else if (PreferenzeUtenteController.IsFullTextIndexEnabled())
                    {
                        CheckBoxFullTextIndex.Enabled = true;
                        CheckBoxFullTextIndex.Checked = true;
                    }
                    else
                    {
                        CheckBoxFullTextIndex.Enabled = true;
                        CheckBoxFullTextIndex.Checked = false;
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtentePosDefaultArticolo = PreferenzeUtente.Where(x => x.Chiave == "POSDEFAULTARTICOLO").FirstOrDefault();
                    if (PreferenzeUtentePosDefaultArticolo != null)
                    {
                        TextBoxPosDefaultArticolo.Text = PreferenzeUtentePosDefaultArticolo.Valore;
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteDashboardPageDim = PreferenzeUtente.Where(x => x.Chiave == "DASHBOARDPAGEDIM").FirstOrDefault();
                    // A missing record falls back to Constant.NUMBERZERO; a stored empty value is
                    // shown as it is.
                    TextBoxDashboardPageDim.Text = PreferenzeUtenteDashboardPageDim?.Valore ?? velsaVex.Models.Constant.NUMBERZERO;

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteAttachmentLimit = PreferenzeUtente.Where(x => x.Chiave == "ATTACHMENTLIMIT").FirstOrDefault();
                    if (PreferenzeUtenteAttachmentLimit != null)
                    {
                        // Unlike the dashboard size, an empty stored value is also replaced by
                        // Constant.NUMBERZERO.
                        if (!string.IsNullOrEmpty(PreferenzeUtenteAttachmentLimit.Valore)) ASPxTextBoxAttachmentLimit.Text = PreferenzeUtenteAttachmentLimit.Valore;
                        else ASPxTextBoxAttachmentLimit.Text = velsaVex.Models.Constant.NUMBERZERO;
                    }
                    else ASPxTextBoxAttachmentLimit.Text = velsaVex.Models.Constant.NUMBERZERO;

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteOtherFilesLimit = PreferenzeUtente.Where(x => x.Chiave == "OTHERFILESLIMIT").FirstOrDefault();
                    if (PreferenzeUtenteOtherFilesLimit != null)
                    {
                        if (!string.IsNullOrEmpty(PreferenzeUtenteOtherFilesLimit.Valore)) ASPxTextBoxOtherFilesLimit.Text = PreferenzeUtenteOtherFilesLimit.Valore;
                        else ASPxTextBoxOtherFilesLimit.Text = velsaVex.Models.Constant.NUMBERZERO;
                    }
                    else ASPxTextBoxOtherFilesLimit.Text = velsaVex.Models.Constant.NUMBERZERO;

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteAggiunteTipoRiga = PreferenzeUtente.Where(x => x.Chiave == "AGGIUNTETIPORIGA").FirstOrDefault();
                    // Passes the record, or null, to LoadAggiunteTipoRiga, which resets and fills
                    // the twelve prefix, suffix and field triplets.
                    LoadAggiunteTipoRiga(PreferenzeUtenteAggiunteTipoRiga);

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteAllowJobQueue = PreferenzeUtente.Where(x => x.Chiave.Equals("ALLOWJOBQUEUE", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (PreferenzeUtenteAllowJobQueue != null)
                    {
                        CheckBoxAllowJobQueue.Checked = Convert.ToBoolean(PreferenzeUtenteAllowJobQueue.Valore);
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteEnableAllListsToWorkgroup = PreferenzeUtente.Where(x => x.Chiave.Equals("ENABLEALLLISTSTOWORKGROUP", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (PreferenzeUtenteEnableAllListsToWorkgroup != null)
                    {
                        CheckBoxEnableAllListsToWorkgroup.Checked = Convert.ToBoolean(PreferenzeUtenteEnableAllListsToWorkgroup.Valore);
                    }

                    velsaVex.Models.PreferenzeUtente PreferenzeUtenteSetStrongPassword = PreferenzeUtente.Where(x => x.Chiave.Equals("SETSTRONGPASSWORD", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (PreferenzeUtenteSetStrongPassword != null)
                    {
                        CheckboxSetStrongPassword.Checked = Convert.ToBoolean(PreferenzeUtenteSetStrongPassword.Valore);
                    }

                    // The cached list objects are the ones SavePreferenze later edits in place
                    // before each Put, so the cache stays in step with what was written.
                    Session["PREFERENZEUTENTE"] = PreferenzeUtente;
                }
            }
        }

        /// <summary>
        /// Shows the system value and the workgroup override for the two settings a workgroup can
        /// change, then caches only the workgroup records, which save_preferenze matches against.
        /// </summary>
        public void LoadPreferenzeWorkgroup()
        {
            // Casts the session value without a check, so callers must make sure a workgroup ID is
            // present, as Page_Load does before calling.
            Guid Workgroup = (Guid)Session[velsaVex.Models.Constant.WORKGROUP_ID];
            string? Tenant = Session[velsaVex.Models.Constant.TENANT]?.ToString();
            if (Tenant == null) Tenant = velsaVex.DAL.IQuoteContext.TENANTIQUOTENAME;
            velsaVex.Controllers.PreferenzeUtenteController PreferenzeUtenteController = new velsaVex.Controllers.PreferenzeUtenteController(Tenant);
            // Either lookup may return null; both become empty lists so the lookups below need no
            // null checks.
            List<velsaVex.Models.PreferenzeUtente> PreferenzeUtenteServer = PreferenzeUtenteController.GetOrphanPreferenze() ?? new List<velsaVex.Models.PreferenzeUtente>();
            List<velsaVex.Models.PreferenzeUtente> PreferenzeUtente = PreferenzeUtenteController.GetPreferenzeByWorkgroupId(Workgroup) ?? new List<velsaVex.Models.PreferenzeUtente>();

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteDisablePictureServer = PreferenzeUtenteServer.Where(x => x.Chiave != null && x.Chiave.Equals("DISABLEPICTURE", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            // With no system record the system default is true, the same default LoadPreferenze
            // uses for the full-panel checkbox.
            bool DisablePictureServer = PreferenzeUtenteDisablePictureServer != null ? Convert.ToBoolean(PreferenzeUtenteDisablePictureServer.Valore) : true;
            LabelSystemValueDisablePicture.Text = DisablePictureServer ? Resources.velsaVexResource.Yes : Resources.velsaVexResource.No;

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteDisablePictureWorkgroup = PreferenzeUtente.Where(x => x.Chiave != null && x.Chiave.Equals("DISABLEPICTURE", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            // Example: system "True" and no workgroup record gives a checked box and a hidden
            // reset button; a workgroup record "False" gives an unchecked box and a visible reset
            // button.
            CheckBoxDisablePictureWorkgroup.Checked = PreferenzeUtenteDisablePictureWorkgroup != null ? Convert.ToBoolean(PreferenzeUtenteDisablePictureWorkgroup.Valore) : DisablePictureServer;
            ButtonResetDisablePicture.Visible = PreferenzeUtenteDisablePictureWorkgroup != null;

            // The system dashboard size falls back to Constant.NUMBERZERO when no record exists.
            string DashboardPageDimServer = PreferenzeUtenteServer.Where(x => x.Chiave == "DASHBOARDPAGEDIM").FirstOrDefault()?.Valore ?? velsaVex.Models.Constant.NUMBERZERO;
            LabelSystemValueDashboardPageDim.Text = DashboardPageDimServer;

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteDashboardPageDimWorkgroup = PreferenzeUtente.Where(x => x.Chiave == "DASHBOARDPAGEDIM").FirstOrDefault();
            // The text box shows the workgroup override when one exists, and the system value
            // otherwise.
            TextBoxDashboardPageDimWorkgroup.Text = PreferenzeUtenteDashboardPageDimWorkgroup?.Valore ?? DashboardPageDimServer;
            ButtonResetDashboardPageDim.Visible = PreferenzeUtenteDashboardPageDimWorkgroup != null;

            // Only the workgroup records are cached, so save_preferenze updates the override when
            // one exists and inserts a new override otherwise, never the system record.
            Session["PREFERENZEUTENTE"] = PreferenzeUtente;
        }

        /// <summary>
        /// Writes one workgroup setting: an existing cached record is edited in place and sent with
        /// Put only when its value changed; a missing one is sent with Post, tied to the workgroup
        /// by Id. The returned results are not examined.
        /// </summary>
        private void save_preferenze(velsaVex.Controllers.PreferenzeUtenteController PreferenzeUtenteController, string chiave, Guid Workgroup, string valore)
        {
            List<velsaVex.Models.PreferenzeUtente> PreferenzeUtente = new List<velsaVex.Models.PreferenzeUtente>();
            if (Session["PREFERENZEUTENTE"] != null) if (Session["PREFERENZEUTENTE"] is List<velsaVex.Models.PreferenzeUtente>) PreferenzeUtente = (List<velsaVex.Models.PreferenzeUtente>)Session["PREFERENZEUTENTE"];
            // Keys are compared ignoring case, so the lookup finds the record whatever case its
            // key was stored in.
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteExisting = PreferenzeUtente.Where(x => x.Chiave != null && x.Chiave.Equals(chiave, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (PreferenzeUtenteExisting != null)
            {
                if (PreferenzeUtenteExisting.Valore != valore)
                {
                    PreferenzeUtenteExisting.Valore = valore;
                    IHttpActionResult result = PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteExisting.Id, PreferenzeUtenteExisting);
                }
            }
            else
            {
                // Guid.Empty is passed as the route id for inserts, as every insert on this page
                // does.
                IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, new velsaVex.Models.PreferenzeUtente() { Chiave = chiave, Valore = valore, Workgroup = new velsaVex.Models.Workgroup() { Id = Workgroup } });
            }
        }

        /// <summary>
        /// Deletes the current workgroup's record for a key, found by a fresh query rather than
        /// from the session cache; nothing happens when no record exists.
        /// </summary>
        void delete_preferenze(string chiave)
        {
            Guid Workgroup = (Guid)Session[velsaVex.Models.Constant.WORKGROUP_ID];
            string? Tenant = Session[velsaVex.Models.Constant.TENANT]?.ToString();
            if (Tenant == null) Tenant = velsaVex.DAL.IQuoteContext.TENANTIQUOTENAME;
            velsaVex.Controllers.PreferenzeUtenteController PreferenzeUtenteController = new velsaVex.Controllers.PreferenzeUtenteController(Tenant);
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteWorkgroup = (PreferenzeUtenteController.GetPreferenzeByWorkgroupId(Workgroup) ?? new List<velsaVex.Models.PreferenzeUtente>()).Where(x => x.Chiave != null && x.Chiave.Equals(chiave, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (PreferenzeUtenteWorkgroup != null)
            {
                IHttpActionResult result = PreferenzeUtenteController.DeleteRecord(PreferenzeUtenteWorkgroup.Id);
            }

        }

        /// <summary>
        /// Saves the two workgroup settings, asks IQuoteContext to reread the server preferences,
        /// and reloads so the cache holds the new record Ids; without that reload a second save
        /// would insert the same key again.
        /// </summary>
        protected void ButtonSaveWorkgroup_Click(object sender, EventArgs e)
        {
            Guid Workgroup = (Guid)Session[velsaVex.Models.Constant.WORKGROUP_ID];
            string? Tenant = Session[velsaVex.Models.Constant.TENANT]?.ToString();
            if (Tenant == null) Tenant = velsaVex.DAL.IQuoteContext.TENANTIQUOTENAME;
            velsaVex.Controllers.PreferenzeUtenteController PreferenzeUtenteController = new velsaVex.Controllers.PreferenzeUtenteController(Tenant);
            save_preferenze(PreferenzeUtenteController, "DISABLEPICTURE", Workgroup, CheckBoxDisablePictureWorkgroup.Checked.ToString());
            // The dashboard size text is stored exactly as typed, with no integer check, unlike
            // the attachment limits of the full panel.
            save_preferenze(PreferenzeUtenteController, "DASHBOARDPAGEDIM", Workgroup, TextBoxDashboardPageDimWorkgroup.Text);

            velsaVex.DAL.IQuoteContext iQuoteContext = new velsaVex.DAL.IQuoteContext();
            iQuoteContext.ReadPreferenzeServer();

            LoadPreferenzeWorkgroup();
        }
        protected void ButtonCancelWorkgroup_Click(object sender, EventArgs e)
        {
            // Redirecting to the same URL issues a fresh GET, which drops the edits and starts a
            // new refresh token.
            Response.Redirect($"{Request.RawUrl}");
        }
        /// <summary>
        /// Deletes the workgroup override so the system value applies again, then refreshes the
        /// server preferences and the displayed values.
        /// </summary>
        protected void ButtonResetDisablePicture_Click(object sender, EventArgs e)
        {
            delete_preferenze("DISABLEPICTURE");
            velsaVex.DAL.IQuoteContext iQuoteContext = new velsaVex.DAL.IQuoteContext();
            iQuoteContext.ReadPreferenzeServer();
            LoadPreferenzeWorkgroup();
        }
        /// <summary>
        /// Same reset as above for the dashboard page size override.
        /// </summary>
        protected void ButtonResetDashboardPageDim_Click(object sender, EventArgs e)
        {
            delete_preferenze("DASHBOARDPAGEDIM");
            velsaVex.DAL.IQuoteContext iQuoteContext = new velsaVex.DAL.IQuoteContext();
            iQuoteContext.ReadPreferenzeServer();            
            LoadPreferenzeWorkgroup();
        }

        /// <summary>
        /// Loads the prefix, suffix and applied-field settings of the twelve row types from the XML
        /// stored under AGGIUNTETIPORIGA; it is the reverse of SerializeAggiunteRigaOfferta.
        /// </summary>
        public void LoadAggiunteTipoRiga(velsaVex.Models.PreferenzeUtente AggiunteTipoRiga)
        {
            // The combos are reset to their first item before any parsing, but the prefix and
            // suffix text boxes are not cleared, so a row type missing from the XML keeps the text
            // it already had.
            CampoArticoloSpeciale.SelectedIndex = 0;
            CampoArticoloOpzionale.SelectedIndex = 0;
            CampoArticoloOpzionaleSpeciale.SelectedIndex = 0;
            CampoArticoloAlternativo.SelectedIndex = 0;
            CampoArticoloAlternativoSpeciale.SelectedIndex = 0;
            CampoArticoloEsistente.SelectedIndex = 0;

            CampoAccessorioSpeciale.SelectedIndex = 0;
            CampoAccessorioOpzionale.SelectedIndex = 0;
            CampoAccessorioOpzionaleSpeciale.SelectedIndex = 0;
            CampoAccessorioAlternativo.SelectedIndex = 0;
            CampoAccessorioAlternativoSpeciale.SelectedIndex = 0;
            CampoAccessorioEsistente.SelectedIndex = 0;

            if (AggiunteTipoRiga != null)
            {
                if (!string.IsNullOrEmpty(AggiunteTipoRiga.Valore))
                {
                    velsaVex.Models.AggiunteTipoRiga AggiunteTipoRigaCollection = new velsaVex.Models.AggiunteTipoRiga();
                    // DeserializeXml fills the collection from the stored XML;
                    // CheckBoxAggiunteAttive is set only when a non-empty value exists.
                    AggiunteTipoRigaCollection.DeserializeXml(AggiunteTipoRiga.Valore);
                    CheckBoxAggiunteAttive.Checked = AggiunteTipoRigaCollection.Attivo;
                    if (AggiunteTipoRigaCollection.TipiRighe != null)
                    {
                        if (AggiunteTipoRigaCollection.TipiRighe.Count > 0)
                        {
                            // Each row type is looked up on its own with FirstOrDefault, so if a
                            // type appears twice the first entry wins.
                            velsaVex.Models.SimboloTipoRiga SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Item_Special).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreArticoloSpeciale.Text = SimboloTipoRiga.Prefisso;
                                SuffArticoloSpeciale.Text = SimboloTipoRiga.Suffisso;
                                // The CampoApplicato enum value is used directly as the combo
                                // index, so the combo items must be in the same order as the
                                // enum's numeric values.
                                CampoArticoloSpeciale.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Item_Optional).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreArticoloOpzionale.Text = SimboloTipoRiga.Prefisso;
                                SuffArticoloOpzionale.Text = SimboloTipoRiga.Suffisso;
                                CampoArticoloOpzionale.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Item_Optional_Special).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreArticoloOpzionaleSpeciale.Text = SimboloTipoRiga.Prefisso;
                                SuffArticoloOpzionaleSpeciale.Text = SimboloTipoRiga.Suffisso;
                                CampoArticoloOpzionaleSpeciale.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Item_Alternative).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreArticoloAlternativo.Text = SimboloTipoRiga.Prefisso;
                                SuffArticoloAlternativo.Text = SimboloTipoRiga.Suffisso;
                                CampoArticoloAlternativo.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Item_Alternative_Special).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreArticoloAlternativoSpeciale.Text = SimboloTipoRiga.Prefisso;
                                SuffArticoloAlternativoSpeciale.Text = SimboloTipoRiga.Suffisso;
                                CampoArticoloAlternativoSpeciale.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Item_Existing).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreArticoloEsistente.Text = SimboloTipoRiga.Prefisso;
                                SuffArticoloEsistente.Text = SimboloTipoRiga.Suffisso;
                                CampoArticoloEsistente.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }

                            // The six accessory row types below follow the same pattern as the six
                            // item row types above.
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Accessory_Special).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreAccessorioSpeciale.Text = SimboloTipoRiga.Prefisso;
                                SuffAccessorioSpeciale.Text = SimboloTipoRiga.Suffisso;
                                CampoAccessorioSpeciale.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Accessory_Optional).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreAccessorioOpzionale.Text = SimboloTipoRiga.Prefisso;
                                SuffAccessorioOpzionale.Text = SimboloTipoRiga.Suffisso;
                                CampoAccessorioOpzionale.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Accessory_Optional_Special).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreAccessorioOpzionaleSpeciale.Text = SimboloTipoRiga.Prefisso;
                                SuffAccessorioOpzionaleSpeciale.Text = SimboloTipoRiga.Suffisso;
                                CampoAccessorioOpzionaleSpeciale.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Accessory_Alternative).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreAccessorioAlternativo.Text = SimboloTipoRiga.Prefisso;
                                SuffAccessorioAlternativo.Text = SimboloTipoRiga.Suffisso;
                                CampoAccessorioAlternativo.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Accessory_Alternative_Special).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreAccessorioAlternativoSpeciale.Text = SimboloTipoRiga.Prefisso;
                                SuffAccessorioAlternativoSpeciale.Text = SimboloTipoRiga.Suffisso;
                                CampoAccessorioAlternativoSpeciale.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                            SimboloTipoRiga = AggiunteTipoRigaCollection.TipiRighe.Where(x => x.TipoRiga == velsaVex.Models.RowType.Accessory_Existing).FirstOrDefault();
                            if (SimboloTipoRiga != null)
                            {
                                PreAccessorioEsistente.Text = SimboloTipoRiga.Prefisso;
                                SuffAccessorioEsistente.Text = SimboloTipoRiga.Suffisso;
                                CampoAccessorioEsistente.SelectedIndex = (int)SimboloTipoRiga.CampoApplicato;
                                SimboloTipoRiga = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the library path before any save: it returns false and shows an alert when a new
        /// or changed path is not an existing directory on the web server. An empty path is
        /// accepted.
        /// </summary>
        public bool CanSavePreferenze()
        {
            List<velsaVex.Models.PreferenzeUtente> PreferenzeUtente = new List<velsaVex.Models.PreferenzeUtente>();
            if (Session["PREFERENZEUTENTE"] != null) if (Session["PREFERENZEUTENTE"] is List<velsaVex.Models.PreferenzeUtente>) PreferenzeUtente = (List<velsaVex.Models.PreferenzeUtente>)Session["PREFERENZEUTENTE"];

            // Reads the session cache, so the result depends on what the last LoadPreferenze call
            // stored.
            if (PreferenzeUtente.Count > 0)
            {
                // Se esiste, è diversa,e il path non esiste esco
                if (PreferenzeUtente.Where(x => x.Chiave == "LIBRARYPATH").Any())
                {
                    // Example: stored "D:\Lib", typed "E:\Lib" and E:\Lib missing gives false;
                    // typed "D:\Lib" gives true even if that folder no longer exists, because an
                    // unchanged path is not checked.
                    if ((PreferenzeUtente.Where(x => x.Chiave == "LIBRARYPATH").First().Valore != TextBoxLibraryPath.Text) && (!System.IO.Directory.Exists(TextBoxLibraryPath.Text)))
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.LibraryPathPathNotExists + "');",
                            true);
                        return false;
                    }
                    // When a stored path exists, this result is final and the check below is
                    // skipped.
                    return true;
                }
            }

            // Se il percorso è impostato, e non esiste esco
            if (!string.IsNullOrEmpty(TextBoxLibraryPath.Text))
            {
                // Reached when no path is stored yet or the cache is empty: any non-empty path
                // must already exist.
                if (!System.IO.Directory.Exists(TextBoxLibraryPath.Text))
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.LibraryPathPathNotExists + "');",
                        true);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Moves the contents of the old library folder into the new one: false when the
        /// destination is missing, true when the source is missing, since there is nothing to move.
        /// Otherwise the destination is emptied and filled with a recursive copy, and the source is
        /// deleted only after a copy that succeeds.
        /// </summary>
        public bool MoveLibraryPathFiles(string OldPath, string NewPath)
        {
            // Se il percorso di destinazione non esiste ritorno
            if (!System.IO.Directory.Exists(NewPath)) return false;
            // Se il percorso di origine non esiste ritorno
            if (!System.IO.Directory.Exists(OldPath)) return true;
            // Ora il percorso di destinazione esiste, devo essere assicurarmi che sia vuoto
            bool copydir;
            try
            {
                DirectoryInfo newDir = new DirectoryInfo(NewPath);
                // Every file and subfolder already in the destination is deleted first, so the
                // copy below starts from an empty folder and CopyTo without overwrite does not hit
                // existing names.
                foreach (var file in newDir.GetFiles()) file.Delete();
                foreach (var subDir in newDir.GetDirectories()) subDir.Delete(true);
                copydir = DirectoryCopy(OldPath, NewPath, true);
            }
            catch (Exception ex)
            {
                // Any failure while clearing or copying returns false; files already copied or
                // deleted are not restored.
                return false;
            }
            if (copydir)
            {// Ora che ho copiato tutti i file devo cancellarli
                DirectoryInfo oldDir = new DirectoryInfo(OldPath);
                try
                {
                    // A failure to delete the old folder is ignored and the move still counts as
                    // successful, so the old files may remain on disk.
                    oldDir.Delete(true);
                }
                catch (Exception ex)
                {
                    // Se non riesco a cancellare la directory di origine non c'è problema
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies a folder's files and, when copySubDirs is set, its subfolders recursively,
        /// creating the target folders as needed. It returns false instead of throwing on any
        /// error, including a missing source.
        /// </summary>
        public bool DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            try
            {
                // Get the subdirectories for the specified directory.
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);

                if (!dir.Exists)
                {
                    throw new System.IO.DirectoryNotFoundException(
                        "Source directory does not exist or could not be found: "
                        + sourceDirName);
                }

                // The subfolder list is read before any target is created, so a destination placed
                // inside the source is not copied into itself.
                DirectoryInfo[] dirs = dir.GetDirectories();
                // If the destination directory doesn't exist, create it.
                if (!System.IO.Directory.Exists(destDirName))
                {
                    System.IO.Directory.CreateDirectory(destDirName);
                }

                // Get the files in the directory and copy them to the new location.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    string temppath = Path.Combine(destDirName, file.Name);
                    // Passing false makes CopyTo fail on an existing target file, which the catch
                    // below turns into a false result.
                    FileInfo fi = file.CopyTo(temppath, false);
                }

                // If copying subdirectories, copy them and their contents to new location.
                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        string temppath = Path.Combine(destDirName, subdir.Name);
                        bool nflag = DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                        // The first failing subfolder stops the copy and returns false; the
                        // folders copied before it stay in the destination.
                        if (!nflag) return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Writes each option of the full panel that differs from the cached record (Put) or has no
        /// record yet (Post), in a fixed order. The first failure shows a save-error alert and
        /// returns false; keys written before it stay saved.
        /// </summary>
        public bool SavePreferenze()
        {
            string? Tenant = Session[velsaVex.Models.Constant.TENANT]?.ToString();
            if (Tenant == null) Tenant = velsaVex.DAL.IQuoteContext.TENANTIQUOTENAME;
            velsaVex.Controllers.PreferenzeUtenteController PreferenzeUtenteController = new velsaVex.Controllers.PreferenzeUtenteController(Tenant);

            List<velsaVex.Models.PreferenzeUtente> PreferenzeUtente = new List<velsaVex.Models.PreferenzeUtente>();
            // Existing records are found in the session cache, not read again, so a cache that is
            // stale or empty makes keys that already exist get inserted again.
            if (Session["PREFERENZEUTENTE"] != null) if (Session["PREFERENZEUTENTE"] is List<velsaVex.Models.PreferenzeUtente>) PreferenzeUtente = (List<velsaVex.Models.PreferenzeUtente>)Session["PREFERENZEUTENTE"];

            // Salvataggio valuta
            if (ComboboxValuta.SelectedItem != null)
            {
                velsaVex.Models.PreferenzeUtente PreferenzeUtenteValuta = PreferenzeUtente.Where(x => x.Chiave == "Valuta").FirstOrDefault();
                if (PreferenzeUtenteValuta != null)
                {
                    // The cached object is changed before Put, so it holds the new value even if
                    // Put then throws.
                    if (PreferenzeUtenteValuta.Valore != ComboboxValuta.SelectedItem.Value.ToString())
                    {// Devo cambiarla
                        PreferenzeUtenteValuta.Valore= ComboboxValuta.SelectedItem.Value.ToString();
                        try
                        {
                            IHttpActionResult UpdInfoActionResult = PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteValuta.Id, PreferenzeUtenteValuta);
                        }
                        catch
                        {
                            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                                Resources.velsaVexResource.Error,
                                "alert('" + Resources.velsaVexResource.SaveError + "');",
                                true);
                            return false;
                        }
                        
                    }
                }
                else
                {
                    // Non esiste, ed è diversa dalla stringa vuota la salvo
                    if (new Guid(ComboboxValuta.SelectedItem.Value.ToString()) != Guid.Empty)
                    {
                        PreferenzeUtenteValuta = new velsaVex.Models.PreferenzeUtente() { Chiave = "Valuta", Valore = ComboboxValuta.SelectedItem.Value.ToString() };
                        try
                        {
                            IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteValuta);
                        }
                        catch
                        {
                            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                            return false;
                        }
                    }

                }
            }

            // Salvataggio Tipo calcolo
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteCalcolo = PreferenzeUtente.Where(x => x.Chiave == "CALCOLO").FirstOrDefault();
            if (PreferenzeUtenteCalcolo != null)
            {
                // A KeyValue of null is stored as a null value; this is the same ';'-joined string
                // that ButtonSave_Click examined before the save.
                if (PreferenzeUtenteCalcolo.Valore != DropDownEditCalculationType.KeyValue?.ToString())
                {
                    PreferenzeUtenteCalcolo.Valore = DropDownEditCalculationType.KeyValue?.ToString();
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteCalcolo.Id, PreferenzeUtenteCalcolo);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                // A new calculation record is inserted only when at least one type is selected.
                if (!string.IsNullOrEmpty(DropDownEditCalculationType.KeyValue?.ToString()))
                {
                    PreferenzeUtenteCalcolo = new velsaVex.Models.PreferenzeUtente() { Chiave = "CALCOLO", Valore = DropDownEditCalculationType.KeyValue?.ToString() };
                    try
                    {
                        IHttpActionResult InsertECBActionResult = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteCalcolo);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }

            // Salvataggio Area Sconto
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteAreaSconto = PreferenzeUtente.Where(x => x.Chiave == "AREADISCOUNT" && x.Tenant.Descrizione.Equals(Tenant, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (PreferenzeUtenteAreaSconto != null)
            {
                if (PreferenzeUtenteAreaSconto.Valore != CheckBoxAreaDiscount.Checked.ToString())
                {
                    PreferenzeUtenteAreaSconto.Valore = CheckBoxAreaDiscount.Checked.ToString();
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteAreaSconto.Id, PreferenzeUtenteAreaSconto);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                // Boolean options are always inserted when missing, even when unchecked, so after
                // one save every checkbox key has a record.
                PreferenzeUtenteAreaSconto = new velsaVex.Models.PreferenzeUtente() { Chiave = "AREADISCOUNT", Valore = CheckBoxAreaDiscount.Checked.ToString() };
                try
                {
                    IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteAreaSconto);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }

            // Salvataggio PREZZILIBERI
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteAbilitaPrezziLiberi = PreferenzeUtente.Where(x => x.Chiave == "PREZZILIBERI").FirstOrDefault();
            if (PreferenzeUtenteAbilitaPrezziLiberi != null)
            {
                if (PreferenzeUtenteAbilitaPrezziLiberi.Valore != CheckBoxPrezziLiberi.Checked.ToString())
                {
                    PreferenzeUtenteAbilitaPrezziLiberi.Valore = CheckBoxPrezziLiberi.Checked.ToString();
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteAbilitaPrezziLiberi.Id, PreferenzeUtenteAbilitaPrezziLiberi);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                PreferenzeUtenteAbilitaPrezziLiberi = new velsaVex.Models.PreferenzeUtente() { Chiave = "PREZZILIBERI", Valore = CheckBoxPrezziLiberi.Checked.ToString() };
                try
                {
                    IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteAbilitaPrezziLiberi);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }
            // Salvataggio QUANTITAAGGIUNTIVAACCESSORI
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteQuantitaAggiuntivaAccessori = PreferenzeUtente.Where(x => x.Chiave == "QUANTITAAGGIUNTIVAACCESSORI").FirstOrDefault();
            if (PreferenzeUtenteQuantitaAggiuntivaAccessori != null)
            {
                if (PreferenzeUtenteQuantitaAggiuntivaAccessori.Valore != CheckBoxQuantitaAggiuntivaAccessori.Checked.ToString())
                {
                    PreferenzeUtenteQuantitaAggiuntivaAccessori.Valore = CheckBoxQuantitaAggiuntivaAccessori.Checked.ToString();
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteQuantitaAggiuntivaAccessori.Id, PreferenzeUtenteQuantitaAggiuntivaAccessori);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                PreferenzeUtenteQuantitaAggiuntivaAccessori = new velsaVex.Models.PreferenzeUtente() { Chiave = "QUANTITAAGGIUNTIVAACCESSORI", Valore = CheckBoxQuantitaAggiuntivaAccessori.Checked.ToString() };
                try
                {
                    IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteQuantitaAggiuntivaAccessori);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }

            // Salvataggio SEARCHINLISTINO
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteSearchInListino = PreferenzeUtente.Where(x => x.Chiave == "SearchInListino").FirstOrDefault();
            if (PreferenzeUtenteSearchInListino != null)
            {
                if (PreferenzeUtenteSearchInListino.Valore != CheckBoxSearchInListino.Checked.ToString())
                {
                    PreferenzeUtenteSearchInListino.Valore = CheckBoxSearchInListino.Checked.ToString();
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteSearchInListino.Id, PreferenzeUtenteSearchInListino);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                PreferenzeUtenteSearchInListino = new velsaVex.Models.PreferenzeUtente() { Chiave = "SearchInListino", Valore = CheckBoxSearchInListino.Checked.ToString() };
                try
                {
                    IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteSearchInListino);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }

            // Salvataggio DISABLEPICTURE
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteDisablePicture = PreferenzeUtente.Where(x => x.Chiave != null && x.Chiave.Equals("DISABLEPICTURE", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (PreferenzeUtenteDisablePicture != null)
            {
                if (PreferenzeUtenteDisablePicture.Valore != CheckBoxDisablePicture.Checked.ToString())
                {
                    PreferenzeUtenteDisablePicture.Valore = CheckBoxDisablePicture.Checked.ToString();
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteDisablePicture.Id, PreferenzeUtenteDisablePicture);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                PreferenzeUtenteDisablePicture = new velsaVex.Models.PreferenzeUtente() { Chiave = "DISABLEPICTURE", Valore = CheckBoxDisablePicture.Checked.ToString() };
                try
                {
                    IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteDisablePicture);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }

            // The full-text index is enabled or removed on every save according to the checkbox,
            // whether or not its state changed.
            if (CheckBoxFullTextIndex.Checked)
                PreferenzeUtenteController.EnableFullTextIndex();
            else
                PreferenzeUtenteController.RemoveFullTextIndex();

            // Salvataggio CODICEMODELLOLEGAMELISTINI
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteCodiceModelloLegameListini = PreferenzeUtente.Where(x => x.Chiave == "CODICEMODELLOLEGAMELISTINI").FirstOrDefault();
            if (PreferenzeUtenteCodiceModelloLegameListini != null)
            {
                if (PreferenzeUtenteCodiceModelloLegameListini.Valore != CheckBoxCodiceModelloLegameListini.Checked.ToString())
                {
                    PreferenzeUtenteCodiceModelloLegameListini.Valore = CheckBoxCodiceModelloLegameListini.Checked.ToString();
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteCodiceModelloLegameListini.Id, PreferenzeUtenteCodiceModelloLegameListini);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                PreferenzeUtenteCodiceModelloLegameListini = new velsaVex.Models.PreferenzeUtente() { Chiave = "CODICEMODELLOLEGAMELISTINI", Valore = CheckBoxCodiceModelloLegameListini.Checked.ToString() };
                try
                {
                    IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteCodiceModelloLegameListini);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }

            velsaVex.Models.PreferenzeUtente PreferenzeUtentePosDefaultArticolo = PreferenzeUtente.Where(x => x.Chiave == "POSDEFAULTARTICOLO").FirstOrDefault();
            if (PreferenzeUtentePosDefaultArticolo != null)
            {
                if (PreferenzeUtentePosDefaultArticolo.Valore != TextBoxPosDefaultArticolo.Text)
                {
                    PreferenzeUtentePosDefaultArticolo.Valore = TextBoxPosDefaultArticolo.Text;
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtentePosDefaultArticolo.Id, PreferenzeUtentePosDefaultArticolo);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(TextBoxPosDefaultArticolo.Text))
                {
                    PreferenzeUtentePosDefaultArticolo = new velsaVex.Models.PreferenzeUtente() { Chiave = "POSDEFAULTARTICOLO", Valore = TextBoxPosDefaultArticolo.Text };
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtentePosDefaultArticolo);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteDashboardPageDim = PreferenzeUtente.Where(x => x.Chiave == "DASHBOARDPAGEDIM").FirstOrDefault();
            if (PreferenzeUtenteDashboardPageDim != null)
            {
                if (PreferenzeUtenteDashboardPageDim.Valore != TextBoxDashboardPageDim.Text)
                {
                    PreferenzeUtenteDashboardPageDim.Valore = TextBoxDashboardPageDim.Text;
                    try
                    {
                        IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteDashboardPageDim.Id, PreferenzeUtenteDashboardPageDim);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(TextBoxDashboardPageDim.Text))
                {
                    PreferenzeUtenteDashboardPageDim = new velsaVex.Models.PreferenzeUtente() { Chiave = "DASHBOARDPAGEDIM", Valore = TextBoxDashboardPageDim.Text };
                    try
                    {
                        IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteDashboardPageDim);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }

            Int32 ASPxTextBoxAttachmentLimitValue;
            // Text that is not a valid Int32 is replaced by Constant.NUMBERZERO before the
            // comparison, so only integer text is stored; for example "12" is kept and "1.5" or
            // "abc" is replaced. The parsed number itself is not used.
            if (!Int32.TryParse(ASPxTextBoxAttachmentLimit.Text, out ASPxTextBoxAttachmentLimitValue)) ASPxTextBoxAttachmentLimit.Text = velsaVex.Models.Constant.NUMBERZERO;
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteAttachmentLimit = PreferenzeUtente.Where(x => x.Chiave == "ATTACHMENTLIMIT").FirstOrDefault();
            if (PreferenzeUtenteAttachmentLimit != null)
            {
                if (PreferenzeUtenteAttachmentLimit.Valore != ASPxTextBoxAttachmentLimit.Text)
                {
                    PreferenzeUtenteAttachmentLimit.Valore = ASPxTextBoxAttachmentLimit.Text;
                    try
                    {
                        IHttpActionResult result = PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteAttachmentLimit.Id, PreferenzeUtenteAttachmentLimit);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                // After the check above the text is never empty, so a missing record is always
                // inserted.
                if (!string.IsNullOrEmpty(ASPxTextBoxAttachmentLimit.Text))
                {
                    PreferenzeUtenteAttachmentLimit = new velsaVex.Models.PreferenzeUtente() { Chiave = "ATTACHMENTLIMIT", Valore = ASPxTextBoxAttachmentLimit.Text };
                    try
                    { PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteAttachmentLimit); }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }

            Int32 ASPxTextBoxOtherFilesLimitValue;
            if (!Int32.TryParse(ASPxTextBoxOtherFilesLimit.Text, out ASPxTextBoxOtherFilesLimitValue)) ASPxTextBoxOtherFilesLimit.Text = velsaVex.Models.Constant.NUMBERZERO;
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteOtherFilesLimit = PreferenzeUtente.Where(x => x.Chiave == "OTHERFILESLIMIT").FirstOrDefault();
            if (PreferenzeUtenteOtherFilesLimit != null)
            {
                if (PreferenzeUtenteOtherFilesLimit.Valore != ASPxTextBoxOtherFilesLimit.Text)
                {
                    PreferenzeUtenteOtherFilesLimit.Valore = ASPxTextBoxOtherFilesLimit.Text;
                    try
                    {
                        IHttpActionResult result = PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteOtherFilesLimit.Id, PreferenzeUtenteOtherFilesLimit);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(ASPxTextBoxOtherFilesLimit.Text))
                {
                    PreferenzeUtenteOtherFilesLimit = new velsaVex.Models.PreferenzeUtente() { Chiave = "OTHERFILESLIMIT", Valore = ASPxTextBoxOtherFilesLimit.Text };
                    try
                    {
                        IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteOtherFilesLimit);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteAggiunteTipoRiga = PreferenzeUtente.Where(x => x.Chiave == "AGGIUNTETIPORIGA").FirstOrDefault();
            if (PreferenzeUtenteAggiunteTipoRiga != null)
            {
                // The XML is rebuilt from the controls and sent with Put on every save, even when
                // nothing changed.
                SerializeAggiunteRigaOfferta(PreferenzeUtenteAggiunteTipoRiga);
                try
                {
                    PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteAggiunteTipoRiga.Id, PreferenzeUtenteAggiunteTipoRiga);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }
            else
            {
                // A new record starts with only its key; SerializeAggiunteRigaOfferta then sets
                // its value.
                PreferenzeUtenteAggiunteTipoRiga = new velsaVex.Models.PreferenzeUtente() { Chiave = "AGGIUNTETIPORIGA" };
                SerializeAggiunteRigaOfferta(PreferenzeUtenteAggiunteTipoRiga);
                try
                {
                    IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteAggiunteTipoRiga);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteLibraryPath = PreferenzeUtente.Where(x => x.Chiave == "LIBRARYPATH").FirstOrDefault();
            if (PreferenzeUtenteLibraryPath != null)
            {
                if (PreferenzeUtenteLibraryPath.Valore != TextBoxLibraryPath.Text)
                {
                    // The files are moved before the new path is stored; if the move fails the
                    // method returns with the old path still stored, so the record and the files
                    // on disk keep matching.
                    if (!this.MoveLibraryPathFiles(PreferenzeUtenteLibraryPath.Valore, TextBoxLibraryPath.Text))
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.ImpossibleMoveLibPath + "');",
                            true);
                        return false;
                    }
                    PreferenzeUtenteLibraryPath.Valore = TextBoxLibraryPath.Text;
                    try
                    {
                        PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteLibraryPath.Id, PreferenzeUtenteLibraryPath);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                // When no path record exists yet, the path is inserted without moving any files,
                // even if it is empty.
                PreferenzeUtenteLibraryPath = new velsaVex.Models.PreferenzeUtente() { Chiave = "LIBRARYPATH", Valore = TextBoxLibraryPath.Text };
                try
                {
                    IHttpActionResult InsertECBActionResult= PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteLibraryPath);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }

            }

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteAlternativeLibraryPath = PreferenzeUtente.Where(x => x.Chiave == "ALTERNATIVELIBRARYPATH").FirstOrDefault();
            if (PreferenzeUtenteAlternativeLibraryPath != null)
            {
                if (PreferenzeUtenteAlternativeLibraryPath.Valore != TextBoxAlternativeLibraryPath.Text)
                {
                    PreferenzeUtenteAlternativeLibraryPath.Valore = TextBoxAlternativeLibraryPath.Text;
                    try
                    {
                        IHttpActionResult result = PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteAlternativeLibraryPath.Id, PreferenzeUtenteAlternativeLibraryPath);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                PreferenzeUtenteAlternativeLibraryPath = new velsaVex.Models.PreferenzeUtente() { Chiave = "ALTERNATIVELIBRARYPATH", Valore = TextBoxAlternativeLibraryPath.Text };
                try
                {
                    IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteAlternativeLibraryPath);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteUseAlternativePath = PreferenzeUtente.Where(x => x.Chiave.Equals("USEALTERNATIVELIBRARYPATH", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (PreferenzeUtenteUseAlternativePath != null)
            {
                // Value must not be null here, so the combo needs a selected item; the stored text
                // is "-1", "0" or "1".
                if (PreferenzeUtenteUseAlternativePath.Valore != ComboBoxUseAlternativePath.Value.ToString())
                {
                    PreferenzeUtenteUseAlternativePath.Valore = ComboBoxUseAlternativePath.Value.ToString();
                    try
                    {
                        IHttpActionResult result = PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteUseAlternativePath.Id, PreferenzeUtenteUseAlternativePath);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                PreferenzeUtenteUseAlternativePath = new velsaVex.Models.PreferenzeUtente() { Chiave = "USEALTERNATIVELIBRARYPATH", Valore = ComboBoxUseAlternativePath.Value.ToString() };
                try
                {
                    IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteUseAlternativePath);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteAllowJobQueue = PreferenzeUtente.Where(x => x.Chiave.Equals("ALLOWJOBQUEUE", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (PreferenzeUtenteAllowJobQueue != null)
            {
                if (PreferenzeUtenteAllowJobQueue.Valore != CheckBoxAllowJobQueue.Checked.ToString())
                {
                    PreferenzeUtenteAllowJobQueue.Valore = CheckBoxAllowJobQueue.Checked.ToString();
                    try
                    {
                        IHttpActionResult result = PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteAllowJobQueue.Id, PreferenzeUtenteAllowJobQueue);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                PreferenzeUtenteAllowJobQueue = new velsaVex.Models.PreferenzeUtente() { Chiave = "ALLOWJOBQUEUE", Valore = CheckBoxAllowJobQueue.Checked.ToString() };
                try
                {
                    IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteAllowJobQueue);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }
            // Whether or not it changed, a checked value also causes ButtonConfirmSave_Click to
            // sync workgroup price lists after the save.
            velsaVex.Models.PreferenzeUtente PreferenzeUtenteEnableAllListsToWorkgroup = PreferenzeUtente.Where(x => x.Chiave.Equals("ENABLEALLLISTSTOWORKGROUP", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (PreferenzeUtenteEnableAllListsToWorkgroup != null)
            {
                if (PreferenzeUtenteEnableAllListsToWorkgroup.Valore != CheckBoxEnableAllListsToWorkgroup.Checked.ToString())
                {
                    PreferenzeUtenteEnableAllListsToWorkgroup.Valore = CheckBoxEnableAllListsToWorkgroup.Checked.ToString();
                    try
                    {
                        IHttpActionResult result = PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteEnableAllListsToWorkgroup.Id, PreferenzeUtenteEnableAllListsToWorkgroup);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                            Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');",
                            true);
                        return false;
                    }
                }
            }
            else
            {
                PreferenzeUtenteEnableAllListsToWorkgroup = new velsaVex.Models.PreferenzeUtente() { Chiave = "ENABLEALLLISTSTOWORKGROUP", Valore = CheckBoxEnableAllListsToWorkgroup.Checked.ToString() };
                try
                {
                    IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteEnableAllListsToWorkgroup);
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "');",
                        true);
                    return false;
                }
            }

            velsaVex.Models.PreferenzeUtente PreferenzeUtenteSetStrongPassword = PreferenzeUtente.Where(x => x.Chiave.Equals("SETSTRONGPASSWORD", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            // Only a change of state counts: turning on (no record or "false", now checked) or
            // turning off (stored "true", now unchecked). Example: no record and unchecked leaves
            // the key unsaved.
            if (((PreferenzeUtenteSetStrongPassword == null) || (PreferenzeUtenteSetStrongPassword.Valore.Equals("false", StringComparison.OrdinalIgnoreCase))) && CheckboxSetStrongPassword.Checked ||
                (PreferenzeUtenteSetStrongPassword != null) && (PreferenzeUtenteSetStrongPassword.Valore.Equals("true", StringComparison.OrdinalIgnoreCase)) && !CheckboxSetStrongPassword.Checked)
            {
                velsaVex.Controllers.LoginController LoginController = new velsaVex.Controllers.LoginController();
                // Either change is allowed only if the logged-in user read from the session has a
                // strong password; otherwise an alert is shown and the save stops with false.
                if (LoginController.FindLoginUserById(((velsaVex.Models.LoginUser)Session[velsaVex.Models.Constant.LOGINUSER]).Id).HasStrongPassword)
                {
                    if (PreferenzeUtenteSetStrongPassword != null)
                    {
                        // Within this branch the stored value always differs from the checkbox, so
                        // this check always passes.
                        if (PreferenzeUtenteSetStrongPassword.Valore != CheckboxSetStrongPassword.Checked.ToString())
                        {
                            PreferenzeUtenteSetStrongPassword.Valore = CheckboxSetStrongPassword.Checked.ToString();
                            try
                            {
                                IHttpActionResult result = PreferenzeUtenteController.PutPreferenzeUtente(PreferenzeUtenteSetStrongPassword.Id, PreferenzeUtenteSetStrongPassword);
                            }
                            catch
                            {
                                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                                    Resources.velsaVexResource.Error,
                                    "alert('" + Resources.velsaVexResource.SaveError + "');",
                                    true);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        PreferenzeUtenteSetStrongPassword = new velsaVex.Models.PreferenzeUtente() { Chiave = "SETSTRONGPASSWORD", Valore = CheckboxSetStrongPassword.Checked.ToString() };
                        try
                        {
                            IHttpActionResult result = PreferenzeUtenteController.PostPreferenzeUtente(Guid.Empty, PreferenzeUtenteSetStrongPassword);
                        }
                        catch
                        {
                            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                                Resources.velsaVexResource.Error,
                                "alert('" + Resources.velsaVexResource.SaveError + "');",
                                true);
                            return false;
                        }
                    }

                }
                else
                {
                    // A fixed script key is used here instead of the Error resource that the other
                    // alerts use.
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                    "WeakAdministratorPassword",
                    "alert('" + Resources.velsaVexResource.AdministratorPasswordWeak + "');",
                    true);
                    return false;
                }
                LoginController.Dispose();
            }
            return true;
        }


        /// <summary>
        /// Rebuilds the AGGIUNTETIPORIGA value as XML from the checkbox and the twelve control
        /// triplets, always listing all six item types and then all six accessory types, so
        /// LoadAggiunteTipoRiga can read each type back.
        /// </summary>
        public void SerializeAggiunteRigaOfferta(velsaVex.Models.PreferenzeUtente AggiunteTipoRiga)
        {
            // The value is cleared first, so it is null if building the XML throws.
            AggiunteTipoRiga.Valore = null;
            velsaVex.Models.AggiunteTipoRiga AggiunteTipoRigaCollection = new velsaVex.Models.AggiunteTipoRiga();
            AggiunteTipoRigaCollection.Attivo = CheckBoxAggiunteAttive.Checked;
            List<velsaVex.Models.SimboloTipoRiga> _TipiRighe = new List<velsaVex.Models.SimboloTipoRiga>();
            //Articoli
            velsaVex.Models.SimboloTipoRiga SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Item_Special, Prefisso = PreArticoloSpeciale.Text, Suffisso = SuffArticoloSpeciale.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoArticoloSpeciale.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Item_Optional, Prefisso = PreArticoloOpzionale.Text, Suffisso = SuffArticoloOpzionale.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoArticoloOpzionale.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Item_Optional_Special, Prefisso = PreArticoloOpzionaleSpeciale.Text, Suffisso = SuffArticoloOpzionaleSpeciale.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoArticoloOpzionaleSpeciale.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Item_Alternative, Prefisso = PreArticoloAlternativo.Text, Suffisso = SuffArticoloAlternativo.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoArticoloAlternativo.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Item_Alternative_Special, Prefisso = PreArticoloAlternativoSpeciale.Text, Suffisso = SuffArticoloAlternativoSpeciale.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoArticoloAlternativoSpeciale.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Item_Existing, Prefisso = PreArticoloEsistente.Text, Suffisso = SuffArticoloEsistente.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoArticoloEsistente.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            // Accessori
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Accessory_Special, Prefisso = PreAccessorioSpeciale.Text, Suffisso = SuffAccessorioSpeciale.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoAccessorioSpeciale.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Accessory_Optional, Prefisso = PreAccessorioOpzionale.Text, Suffisso = SuffAccessorioOpzionale.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoAccessorioOpzionale.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Accessory_Optional_Special, Prefisso = PreAccessorioOpzionaleSpeciale.Text, Suffisso = SuffAccessorioOpzionaleSpeciale.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoAccessorioOpzionaleSpeciale.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Accessory_Alternative, Prefisso = PreAccessorioAlternativo.Text, Suffisso = SuffAccessorioAlternativo.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoAccessorioAlternativo.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Accessory_Alternative_Special, Prefisso = PreAccessorioAlternativoSpeciale.Text, Suffisso = SuffAccessorioAlternativoSpeciale.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoAccessorioAlternativoSpeciale.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            SimboloTipoRiga = new velsaVex.Models.SimboloTipoRiga() { TipoRiga = velsaVex.Models.RowType.Accessory_Existing, Prefisso = PreAccessorioEsistente.Text, Suffisso = SuffAccessorioEsistente.Text, CampoApplicato = (velsaVex.Models.CampoApplicato)CampoAccessorioEsistente.SelectedIndex };
            _TipiRighe.Add(SimboloTipoRiga);
            AggiunteTipoRigaCollection.TipiRighe = _TipiRighe;
            AggiunteTipoRiga.Valore = AggiunteTipoRigaCollection.SerializeToXml();
            return;
        }

        /// <summary>
        /// First step of the full save: it validates the path, then checks whether the new
        /// calculation type selection drops types that are in use. If so it shows the confirmation
        /// popup and waits for a new postback; if not it saves at once.
        /// </summary>
        protected void ButtonSave_Click(object sender, EventArgs e)
        {
            if (!CanSavePreferenze()) return;
            var showAlert = false;
            List<velsaVex.Models.PreferenzeUtente> PreferenzeUtente = new List<velsaVex.Models.PreferenzeUtente>();
            if (Session["PREFERENZEUTENTE"] != null) if (Session["PREFERENZEUTENTE"] is List<velsaVex.Models.PreferenzeUtente>) PreferenzeUtente = (List<velsaVex.Models.PreferenzeUtente>)Session["PREFERENZEUTENTE"];

            var PreferenzeUtenteCalcolo = PreferenzeUtente.Where(x => x.Chiave == "CALCOLO").FirstOrDefault();
            if (PreferenzeUtenteCalcolo != null)
            {
                if (PreferenzeUtenteCalcolo.Valore != DropDownEditCalculationType.KeyValue?.ToString())
                {
                    // Example: stored "0;1;3" and new "1" gives removed types {0, 3}, which are
                    // then checked for use; each entry must be an integer for int.Parse.
                    var cToRemoveList = string.IsNullOrEmpty(PreferenzeUtenteCalcolo.Valore)
                    ? new List<string>()
                    : PreferenzeUtenteCalcolo.Valore.Split(';').ToList();

                    // A null KeyValue becomes "" and splits to one empty entry, so every stored
                    // type counts as removed.
                    var cNewToSaveList = (DropDownEditCalculationType.KeyValue?.ToString() ?? "").Split(';');

                    var resultList = cToRemoveList.Except(cNewToSaveList).ToList();

                    if (resultList.Count > 0)
                    {
                        velsaVex.BLL.OfferteTestataBLL OfferteTestataBLL = new velsaVex.BLL.OfferteTestataBLL();
                        // Only the removed types that GetUsedCalcTypes returns cause the alert;
                        // their descriptions come from GetCalculationTypes by matching Value.
                        List<int> usedCalcTypes = OfferteTestataBLL.GetUsedCalcTypes(resultList.Select(int.Parse).ToList());
                        if (usedCalcTypes.Count > 0)
                        {
                            showAlert = true;
                            var resultCalculationTypes = OfferteTestataBLL.GetCalculationTypes()
                            .Where(cRecord => usedCalcTypes.Contains(cRecord.Value)
                            ).Select(cRecord => cRecord.Description)
                            .ToList();

                            AlertMessage = String.Format(Resources.velsaVexResource.AlertCalcType, String.Join(", ", resultCalculationTypes));
                            AlertLabel.Text = AlertMessage;
                        }
                    }
                }
            }
            else if (!((DropDownEditCalculationType.KeyValue?.ToString() ?? "").Split(';')).Contains("0"))
            {
                velsaVex.BLL.OfferteTestataBLL OfferteTestataBLL = new velsaVex.BLL.OfferteTestataBLL();
                List<int> usedCalcTypes = OfferteTestataBLL.GetUsedCalcTypes(new List<int> { 0 }).ToList();
                if (usedCalcTypes.Count > 0)
                {
                    showAlert = true;
                    var resultCalculationTypes = OfferteTestataBLL.GetCalculationTypes()
                    .Where(cRecord => usedCalcTypes.Contains(cRecord.Value)
                    ).Select(cRecord => cRecord.Description)
                    .ToList();

                    AlertMessage = String.Format(Resources.velsaVexResource.AlertCalcType, String.Join(", ", resultCalculationTypes));
                    AlertLabel.Text = AlertMessage;
                }
            }

            if (showAlert)
            {
                // The save then waits for the popup's confirmation postback, which runs
                // ButtonConfirmSave_Click and its checks again.
                AddEditWindow.ShowOnPageLoad = true;
            }
            else
            {
                // Called directly with null arguments; the handler does not read them.
                ButtonConfirmSave_Click(null, null);
            }

        }

        /// <summary>
        /// Runs the save after confirmation, or directly from ButtonSave_Click: it checks again
        /// because it can arrive as a separate postback, then saves, refreshes the server
        /// preferences and reloads the controls and the cache.
        /// </summary>
        protected void ButtonConfirmSave_Click(object sender, EventArgs e)
        {
            AddEditWindow.ShowOnPageLoad = false;
            if (!CanSavePreferenze()) return;
            if (SavePreferenze())
            {
                velsaVex.DAL.IQuoteContext iQuoteContext = new velsaVex.DAL.IQuoteContext();
                iQuoteContext.ReadPreferenzeServer();

                // Reloading refreshes the session cache with the Ids of the records just inserted,
                // so the next save updates them instead of inserting again.
                LoadPreferenze();
                if (CheckBoxEnableAllListsToWorkgroup.Checked)
                {
                    velsaVex.Controllers.WorkgroupTenantListinoController WorkgroupTenantListinoController = new velsaVex.Controllers.WorkgroupTenantListinoController();
                    velsaVex.DAL.IQuoteContext IQuoteContext = new velsaVex.DAL.IQuoteContext();
                    // When the option is checked, every successful save syncs the current tenant's
                    // workgroup price lists, whether or not the option changed.
                    bool done = WorkgroupTenantListinoController.SyncWorkgroupListini(IQuoteContext.CurrentTenant);
                }
            }
        }
        protected void ButtonCancel_Click(object sender, EventArgs e)
        {
            // A GET to the same URL discards the unsaved edits; the confirm-cancel handler below
            // does the same.
            Response.Redirect($"{Request.RawUrl}");
        }
        protected void ButtonConfirmCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect($"{Request.RawUrl}");
        }

        /// <summary>
        /// Fixes the height of every data row of the grid that raises this event at 10 pixels;
        /// other row types are left alone.
        /// </summary>
        protected void GridLanguages_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
        {
            switch (e.RowType)
            {
                case GridViewRowType.Data:
                    e.Row.Height = System.Web.UI.WebControls.Unit.Pixel(10);
                    break;
            }
        }

        /// <summary>
        /// Starts a background reindex for the session tenant, unless the static ReindexThreadId
        /// shows that one is already running in this process.
        /// </summary>
        protected void ReindexButton_Click(object sender, EventArgs e)
        {
            if (ReindexThreadId.HasValue)
            {
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                Resources.velsaVexResource.Error,
                "alert('" + Resources.velsaVexResource.ReindexIsAlreadyRunning + "');",
                true);
                return;
            }

            velsaVex.Controllers.ThreadManagerController ThreadManager = new velsaVex.Controllers.ThreadManagerController();
            // The thread manager receives the tenant, the name of the ThreadMethods.Reindex value
            // and this page; ReindexThreadId is set only later, inside Reindex.
            Guid ThreadId = ThreadManager.StartBackgroundMethod(Session[velsaVex.Models.Constant.TENANT]?.ToString(), ThreadMethods.Reindex.ToString(), this);
        }

        /// <summary>
        /// Static, so it is shared by every request and user in the application process, not kept
        /// per session; null means no reindex is tracked.
        /// </summary>
        public static Guid? ReindexThreadId { get; set; }

        /// <summary>
        /// Body of the background reindex: it records its thread ID, runs the reindex and reports
        /// the result to ThreadManagerController, true on success, false on an error, null when the
        /// thread was aborted.
        /// </summary>
        internal void Reindex(Guid? ThreadId)
        {
            try
            {
                // Registro l'id del thread
                ReindexThreadId = ThreadId;
                velsaVex.Controllers.iQuoteCorrectionController iQuoteCorrectionController = new velsaVex.Controllers.iQuoteCorrectionController();
                // Runs the reindex through iQuoteCorrectionController with a null argument; the
                // returned error ID is not examined.
                int errorId = iQuoteCorrectionController.ExecuteReindexInternal(null);
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                // A thread abort is logged with error ID 5148 and a message saying the user
                // stopped it, then reported as complete with a null result.
                velsaVex.DataExchange.DataExchangeWriteLog DataExchangeWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 5148, ErrorMessage = String.Format("{0} stopped by User", ThreadMethods.Reindex.ToString()) };
                DataExchangeWriteLog.WriteLogEntry();
                // Aggiorno lo stato del thread
                velsaVex.Controllers.ThreadManagerController.CompleteThread(ThreadId, null);
                return;
            }
            catch (Exception ex)
            {
                // Any other exception is logged with the same error ID and its message, and
                // reported as failed.
                velsaVex.DataExchange.DataExchangeWriteLog DataExchangeWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 5148, ErrorMessage = ex.Message };
                DataExchangeWriteLog.WriteLogEntry();
                // Aggiorno lo stato del thread
                velsaVex.Controllers.ThreadManagerController.CompleteThread(ThreadId, false);
                return;
            }
            finally
            {
                // Rimuovo l'id del thread
                ReindexThreadId = null;
            }
            // Aggiorno lo stato del thread
            velsaVex.Controllers.ThreadManagerController.CompleteThread(ThreadId, true);
        }

        /// <summary>
        /// Reports by alert whether a reindex is running: "running" only when an ID is tracked and
        /// the thread manager finds it unfinished; otherwise "none running". This postback also
        /// makes Page_Load reload the preferences.
        /// </summary>
        protected void CheckReindexState_Click(object sender, EventArgs e)
        {
            string Message = "";

            if (!ReindexThreadId.HasValue)
            {
                Message = Resources.velsaVexResource.NoReindexesRunning;
            }
            else
            {
                if (ReindexThreadId != null)
                {
                    // A tracked ID that the thread manager no longer knows is reported as no
                    // reindex running.
                    var internalThreadResult = velsaVex.Controllers.ThreadManagerController.FindThread(ReindexThreadId);
                    if (internalThreadResult != null) 
                    { 
                        if (!internalThreadResult.Finito)
                        {
                            Message = Resources.velsaVexResource.ReindexIsRunning;
                        }
                        else
                        {
                            Message = Resources.velsaVexResource.NoReindexesRunning;
                        }
                    }
                    else
                    {
                        Message = Resources.velsaVexResource.NoReindexesRunning;
                    }
                }
            }

            // The message is placed inside a single-quoted script alert, and the Error resource
            // serves as the script key.
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                Resources.velsaVexResource.Error,
                "alert('" + Message + "');",
                true);
        }

        /// <summary>
        /// Fills the combo before any load, so LoadPreferenze can select by value; default index 0
        /// is the Off item with value -1.
        /// </summary>
        protected void ComboBoxUseAlternativePath_Init(object sender, EventArgs e)
        {
            ComboBoxUseAlternativePath.Items.Add(new ListEditItem(Resources.velsaVexResource.Off, -1));
            ComboBoxUseAlternativePath.Items.Add(new ListEditItem(Resources.velsaVexResource.AsSecondary, 0));
            ComboBoxUseAlternativePath.Items.Add(new ListEditItem(Resources.velsaVexResource.AsPrimary, 1));
        }

    }
}
