/*
 * Lists brand managers' customers in a tree, shows a customer's contact details in a popup, and
 * lets the manager grant or revoke price lists for a user and brand in a second popup. Opening
 * that popup puts the user id, brand id, BrandStateUser name and request ids into hidden fields.
 * It also stores the editable price-list rows in Session under a key built from a fresh
 * SessionGuid. Checkbox callbacks flip each row's Grant flag in that Session list. The OK handler
 * then deletes or creates workgroup links, deletes, creates or accepts the brand request,
 * refreshes counters and the tree, and clears the hidden fields and Session entry.
 */
namespace velsaVex.DIM {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Data;
    using System.Drawing;
    using velsaVex;
    using velsaVex.Models;
    using DevExpress.Web.ASPxTreeList;
    using DevExpress.XtraReports.UI;
    using velsaVex.Enums;
    using velsaVex.Controllers;
    using static velsaVex.BLL.OfferteTestataBLL;

    /// <summary>
    /// Code-behind for the customer list page; the control fields are wired by the markup, and the
    /// public helper methods return text, colours, image paths and visibility that the tree and
    /// grid templates bind against a row's state.
    /// </summary>
    public class SBMCustomerList : velsaVex.Administration.BaseClass {
        
        /// <summary>
        /// Tree of customers and their brands; its rows are coloured by treeList_HtmlRowPrepared,
        /// and it is rebound after most actions so brand states shown in it follow the changes
        /// made.
        /// </summary>
        protected DevExpress.Web.ASPxTreeList.ASPxTreeList treeList;

        protected DevExpress.Web.ASPxPopupControl PopupAnagraficaWindow;

        protected System.Web.UI.WebControls.Label TextAnaClienteRagioneSociale;

        protected System.Web.UI.WebControls.Label TextWebSite;

        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoNominativo;

        protected System.Web.UI.WebControls.Label TextAnaClienteEmail;

        protected System.Web.UI.WebControls.Label AnaClienteIndirizzoIndirizzo;

        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoCap;

        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoLocalita;

        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoProvincia;

        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoSigla;

        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoNazione;

        protected System.Web.UI.WebControls.Label TextAnaClienteTelefono;

        protected System.Web.UI.WebControls.Label TextAnaClienteTelefax;

        protected System.Web.UI.WebControls.Button AnagraficaOk;

        /// <summary>
        /// Login user id of the row being edited, written by EditBrandButton_Click1 and read both
        /// by ListsDataSource_Selecting (as AnagraficaId) and by ButtonOKListini_Click.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject;

        /// <summary>
        /// Brand id of the row being edited; passed to the lists data source as BrandId and used by
        /// the OK handler to look up requests and the brand.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject2;

        /// <summary>
        /// BrandStateUser name (for example "Attivo") of the edited row; the OK handler returns at
        /// once when this is null, and parses it back with Enum.Parse to pick which branch runs.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject3;

        /// <summary>
        /// Id of the existing brand request, set only when the state is Attivo; for other states it
        /// holds the string form of Guid.Empty.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject4;

        /// <summary>
        /// Id of the pending brand request, set only when the state is Pending; the OK handler
        /// accepts this request after a successful insert.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject5;

        /// <summary>
        /// Fresh Guid per popup opening, appended to "ListiniWithGrantRevoke_" to form the Session
        /// key holding that popup's rows, so each opening works on its own list.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField SessionGuid;

        /// <summary>
        /// Popup holding GridListini; shown by EditBrandButton_Click1 and hidden again by
        /// ClearValues.
        /// </summary>
        protected DevExpress.Web.ASPxPopupControl PopupListiniWindow;

        protected System.Web.UI.WebControls.Label LabelRagioneSociale;

        protected DevExpress.Web.ASPxGridView GridListini;

        protected System.Web.UI.WebControls.Button ButtonOKListini;

        protected System.Web.UI.WebControls.Button ButtonCancelListini;

        protected System.Web.UI.WebControls.ObjectDataSource ListsDataSource;

        protected System.Web.UI.WebControls.ObjectDataSource LoginUsersAndBrandsDataSource;
        
        protected void Page_Init(object sender, System.EventArgs e) {
        }
        
        protected void Page_Load(object sender, System.EventArgs e) {
            this.Response.Redirect("Default.aspx");
            // The role check only applies when the session holds a LoginUser; a user whose Tipo is
            // neither BrandManagerApice nor BrandManagerAdministrator is sent to
            // AccessDenied.aspx, with a null Tipo counting as the enum default.
            if ((Session["LoggedUser"] != null)) {
                if ((Session["LoggedUser"] is velsaVex.Models.LoginUser)) {
                    if ((((velsaVex.Models.LoginUser)(Session["LoggedUser"])).Tipo.GetValueOrDefault() != velsaVex.Enums.TipoUser.BrandManagerApice)) {
                        if ((((velsaVex.Models.LoginUser)(Session["LoggedUser"])).Tipo.GetValueOrDefault() != velsaVex.Enums.TipoUser.BrandManagerAdministrator)) {
                            this.Response.Redirect("AccessDenied.aspx");
                        }
                    }
                }
            }
            // __EVENTTARGET is read from the request so the callback branch below can tell which
            // control raised it.
            string requestEventTarget = this.Page.Request.Params.Get("__EVENTTARGET");
            // The grid has no view of its own data between requests, so while a popup's list
            // exists in Session it is rebound from that list: always on a normal request, and on a
            // callback only when the target is known.
            if ((this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)] is List<ListinoWithGrantRevoke>)) {
                if ((this.IsCallback == false)) {
                    var listiniWithGrantRevoke = ((List<ListinoWithGrantRevoke>)(this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)]));
                    this.GridListini.DataSource = listiniWithGrantRevoke;
                    this.GridListini.DataBind();
                }
                else {
                    // Callbacks whose event target contains "$Listino" are left alone, so the
                    // checkbox-driven rebind in GridListini_CustomCallback is not overridden here;
                    // a null target means no rebind on callbacks.
                    if (((this.IsCallback && 
                                (requestEventTarget != null)) 
                                && !requestEventTarget.Contains("$Listino"))) {
                        var listiniWithGrantRevoke = ((List<ListinoWithGrantRevoke>)(this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)]));
                        this.GridListini.DataSource = listiniWithGrantRevoke;
                        this.GridListini.DataBind();
                    }
                }
            }
            // The tree is rebound only when the postback came from the control whose ID is
            // "treeList", as resolved by GetPostBackControlId.
            if ((this.GetPostBackControlId(this) == "treeList")) {
                this.treeList.DataBind();
            }
        }
        
        /// <summary>
        /// Resolves the ID (not the UniqueID) of the control that caused the postback: first by
        /// __EVENTTARGET, else by scanning form keys for the first that maps to an IButtonControl;
        /// returns an empty string on a first load or when nothing is found.
        /// </summary>
        public string GetPostBackControlId(Page page) {
            if (!page.IsPostBack) {
                return string.Empty;
            }
            Control control = null;
            // first we will check the "__EVENTTARGET" because if post back made by the controls
            // which used "_doPostBack" function, also available in Request.Form collection.
            string controlName = page.Request.Params["__EVENTTARGET"];
            // Controls that post back through __doPostBack fill __EVENTTARGET, so when it is
            // present FindControl on that name is enough.
            if (!String.IsNullOrEmpty(controlName)) {
                control = page.FindControl(controlName);
            }
            else {
                // if __EVENTTARGET is null, the control is a button type and we need to
                // iterate over the form collection to find it
                string id = null;
                // Plain buttons post no __EVENTTARGET but send their own name as a form key, so
                // each key is tried as a control name in form order.
                System.Collections.IEnumerator ctrls = page.Request.Form.GetEnumerator();
                //ctrl is a string
                while (ctrls.MoveNext()) {
                    var ctrl = ((string)(ctrls.Current));
                    Control candidate;
                    // handle ImageButton controls <ctrl>.x and <ctrl>.y
                    if ((ctrl.EndsWith(".x") || ctrl.EndsWith(".y"))) {
                        id = ctrl.Substring(0, (ctrl.Length - 2));
                        candidate = page.FindControl(id);
                    }
                    else {
                        candidate = page.FindControl(ctrl);
                    }
                    // Only the first key that resolves to a button counts; other keys such as text
                    // boxes or hidden fields also resolve to controls but are skipped.
                    if ((candidate is System.Web.UI.WebControls.IButtonControl)) {
                        control = candidate;
                        break;
                    }
                }
            }
            if ((control != null)) {
                return control.ID;
            }
            return string.Empty;
        }
        
        protected void GridBrand_DataBound(object sender, System.EventArgs e) {
        }
        
        /// <summary>
        /// Shows the contact popup for the customer whose Guid is held in the link button's
        /// CommandName; a CommandName that is not a Guid leaves id as Guid.Empty, so nothing is
        /// shown and the tree is not rebound.
        /// </summary>
        protected void DatiAnagraficiButton_Click(object sender, System.EventArgs e) {
            if ((sender is System.Web.UI.WebControls.LinkButton)) {
                var button = ((System.Web.UI.WebControls.LinkButton)(sender));
                // new Guid() is Guid.Empty, so the Empty test below is what rejects a failed
                // parse.
                Guid? id = new Guid();
                try {
                    id = new Guid(button.CommandName);
                }
                catch {
                }
                if ((!((id == null) 
                            || (id == Guid.Empty)))) {
                    var controller = new velsaVex.Controllers.AnagraficaController();
                    var record = controller.FindAnagraficaById(id.GetValueOrDefault());
                    if ((record != null)) {
                        this.PopupAnagraficaWindow.ShowOnPageLoad = true;
                        // The address labels are blanked first so that a customer with no
                        // principal address does not show the previous customer's address values
                        // from view state.
                        this.TextAnaClienteIndirizzoCap.Text = string.Empty;
                        this.TextAnaClienteIndirizzoLocalita.Text = string.Empty;
                        this.TextAnaClienteIndirizzoNazione.Text = string.Empty;
                        this.TextAnaClienteIndirizzoNominativo.Text = string.Empty;
                        this.TextAnaClienteIndirizzoProvincia.Text = string.Empty;
                        this.TextAnaClienteIndirizzoSigla.Text = string.Empty;
                        this.AnaClienteIndirizzoIndirizzo.Text = string.Empty;
                        this.TextAnaClienteEmail.Text = record.Email;
                        this.TextAnaClienteRagioneSociale.Text = record.Ragionesociale;
                        this.TextWebSite.Text = record.Website;
                        this.TextAnaClienteTelefax.Text = record.Telefax;
                        this.TextAnaClienteTelefono.Text = record.Telefono;
                        // Only the first address of type Principale is shown; a customer whose
                        // addresses are all of other types keeps blank address labels.
                        if ((record.Indirizzi != null)) {
                            if ((record.Indirizzi.Count > 0)) {
                                AnagraficaIndirizzo indirizzo = record.Indirizzi.Where(x => ((x.Type == velsaVex.Models.TipoIndirizzo.Principale))).FirstOrDefault();
                                if ((indirizzo != null)) {
                                    this.TextAnaClienteIndirizzoCap.Text = indirizzo.Cap;
                                    this.TextAnaClienteIndirizzoLocalita.Text = indirizzo.Localita;
                                    // The country label stays blank when the address has no linked
                                    // country.
                                    if ((indirizzo.RifCountry != null)) {
                                        this.TextAnaClienteIndirizzoNazione.Text = indirizzo.RifCountry.Descrizione;
                                    }
                                    this.TextAnaClienteIndirizzoNominativo.Text = indirizzo.Nominativo;
                                    this.TextAnaClienteIndirizzoProvincia.Text = indirizzo.Provincia;
                                    this.TextAnaClienteIndirizzoSigla.Text = indirizzo.Sigla;
                                    this.AnaClienteIndirizzoIndirizzo.Text = indirizzo.Indirizzo;
                                }
                            }
                        }
                    }
                    // ricostruisce il treeview
                    this.treeList.DataBind();
                }
            }
        }
        
        // chiude la popup bottone di chiusura
        protected void AnagraficaOk_Click(object sender, System.EventArgs e) {
            // Hiding is done server side by clearing ShowOnPageLoad, so the popup stays closed on
            // the next render.
            this.PopupAnagraficaWindow.ShowOnPageLoad = false;
        }
        
        // colorazione delle righe di brand attivi
        protected void treeList_HtmlRowPrepared(object sender, TreeListHtmlRowEventArgs e) {
            // Stato here is expected as a bool; the other helpers treat Stato as a BrandStateUser,
            // and a row whose Stato is that enum fails the bool test and keeps its default colour.
            var stato = e.GetValue("Stato");
            var type = e.GetValue("Type");
            if ((stato != null)) {
                // Only a boxed true colours the row; null, false or a non-bool value leave it
                // unchanged.
                if (((stato is bool) 
                            && ((bool)(stato)))) {
                    e.Row.BackColor = System.Drawing.Color.LightSteelBlue;
                }
            }
        }
        
        /// <summary>
        /// Builds the state text for a brand row from loosely typed bound values; it returns null
        /// for a null or non-BrandStateUser Stato and for a Pending row missing its data.
        /// </summary>
        public string GetBrandState(
                    object Stato, 
                    object CognomeNomeRifManagerPending, 
                    object DataRichiestaPending, 
                    object RequestOwner) {
            if ((Stato == null)) {
                return null;
            }
            if ((Stato is velsaVex.BLL.OfferteTestataBLL.BrandStateUser)) {
                var stato = ((velsaVex.BLL.OfferteTestataBLL.BrandStateUser)(Stato));
                if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.Attivo)) {
                    // For an active brand the text is the ActivatedBy resource followed directly
                    // by the request owner, or by nothing when the owner is null.
                    return (Resources.velsaVexResource.ActivatedBy + (RequestOwner != null ? RequestOwner.ToString() : null));
                }
                else {
                    if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.NonAttivo)) {
                        return Resources.velsaVexResource.NotActive;
                    }
                    else {
                        // A Pending row gets text only when the manager name is a string and the
                        // request date is a DateTime; the date must be present but is not part of
                        // the text, which reads "<UserWithTheRequestInPending>: <name>".
                        if (((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.Pending) 
                                    && ((CognomeNomeRifManagerPending != null) 
                                    && ((CognomeNomeRifManagerPending is String) 
                                    && ((DataRichiestaPending != null) 
                                    && ((DataRichiestaPending is DateTime)))))))
                        {
                            return String.Format("{0}: {1}", Resources.velsaVexResource.UserWithTheRequestInPending, CognomeNomeRifManagerPending.ToString());
                        }
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Maps a brand state to its text colour: Attivo green, Pending orange, NonAttivo black;
        /// null or a value that is not a BrandStateUser also gives black.
        /// </summary>
        public System.Drawing.Color StateColor(object Stato) {
            if ((Stato == null)) {
                return Color.Black;
            }
            if ((Stato is velsaVex.BLL.OfferteTestataBLL.BrandStateUser)) {
                var stato = ((velsaVex.BLL.OfferteTestataBLL.BrandStateUser)(Stato));
                if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.Attivo)) {
                    return Color.Green;
                }
                else {
                    if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.NonAttivo)) {
                        return Color.Black;
                    }
                    else {
                        if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.Pending)) {
                            return Color.Orange;
                        }
                    }
                }
            }
            return Color.Black;
        }
        
        /// <summary>
        /// Returns an image path for Attivo and NonAttivo only; Pending, null and other values give
        /// null, so a pending row shows no state image.
        /// </summary>
        public string GetStateImage(object Stato) {
            if ((Stato == null)) {
                return null;
            }
            if ((Stato is velsaVex.BLL.OfferteTestataBLL.BrandStateUser)) {
                var stato = ((velsaVex.BLL.OfferteTestataBLL.BrandStateUser)(Stato));
                if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.Attivo)) {
                    return "images/abiitputjpg_133413899062127001.png";
                }
                else {
                    if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.NonAttivo)) {
                        return "images/delete_16x16.png";
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Colours a price-list date: a null value gives orange, a value that DateTime.Parse cannot
        /// read with the current culture gives black, a date still ahead of or equal to now gives
        /// green, and a past one gives red.
        /// </summary>
        public System.Drawing.Color IsListinoScaduto(object Data) {
            if ((Data == null)) {
                return Color.Orange;
            }
            DateTime? data = new DateTime?();
            // Parse errors are swallowed so that an unreadable value falls through to the black
            // case instead of breaking the grid render.
            try {
                data = new DateTime?(DateTime.Parse(Data.ToString()));
            }
            catch {
            }
            if ((data != null)) {
                DateTime oraAttuale = System.DateTime.Now;
                // The comparison uses local time including the time of day, so a date with no time
                // part turns red as soon as that day begins.
                if ((oraAttuale <= data)) {
                    return Color.Green;
                }
                else {
                    return Color.Red;
                }
            }
            return Color.Black;
        }
        
        // gestione del data source , il parametro e campo id della table di ritorno.
        // in piu inserimento personalizzato dei parametri per la chiamata al controller.
        protected void ListsDataSource_Selecting(object sender, System.Web.UI.WebControls.ObjectDataSourceSelectingEventArgs e) {
            // The select is cancelled unless both the user and brand hidden fields are filled and
            // the session holds a LoginUser; the input parameters are still assigned below.
            if (((string.IsNullOrEmpty(this.IdEditedObject.Value) 
                        || (string.IsNullOrEmpty(this.IdEditedObject2.Value) || !(this.Session["LoggedUser"] is velsaVex.Models.LoginUser)))))
            {
                e.Cancel = true;
            }
            if ((!string.IsNullOrEmpty(this.IdEditedObject.Value))) {
                // The hidden field values are parsed as Guids, so they must hold Guid strings as
                // written by EditBrandButton_Click1.
                e.InputParameters["AnagraficaId"] = new System.Guid(this.IdEditedObject.Value);
            }
            if ((!string.IsNullOrEmpty(this.IdEditedObject2.Value))) {
                e.InputParameters["BrandId"] = new System.Guid(this.IdEditedObject2.Value);
            }
            // LoginUserId is always the logged-in manager, not the edited user held in
            // IdEditedObject.
            e.InputParameters["LoginUserId"] = ((velsaVex.Models.LoginUser)(Session["LoggedUser"])).Id;
        }
        
        // gestione eventi click bottone cancel della gestione popup listini
        protected void ButtonCancelListini_Click(object sender, System.EventArgs e) {
            // Cancelling discards every pending checkbox change, since those changes live only in
            // the Session list that ClearValues removes.
            this.ClearValues();
        }
        
        // metodo per il ripulimento variabili di sessione e distruzione popup
        public void ClearValues() {
            this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)] = null;
            this.PopupListiniWindow.ShowOnPageLoad = false;
            this.IdEditedObject.Value = null;
            this.IdEditedObject2.Value = null;
            this.IdEditedObject3.Value = null;
            this.IdEditedObject4.Value = null;
            this.IdEditedObject5.Value = null;
            this.SessionGuid.Value = null;
        }
        
        // gestione click bottone ok della gestione listini
        protected void ButtonOKListini_Click(object sender, System.EventArgs e) {
            // With no state in IdEditedObject3 there is no open edit, for example after
            // ClearValues, so the click does nothing.
            if ((this.IdEditedObject3.Value == null)) {
                return;
            }
            // gestione variabili valorizzate con le id dei campi nascosti
            BrandStateUser? editedObject = null;
            RichiestaBrandController brandController = new RichiestaBrandController();
            BrandManagementController brandManagementController = new BrandManagementController();
            UserAnagraficaWorkgroupController userAnagraficaWorkgroupController = new UserAnagraficaWorkgroupController();
            Guid requestId = Guid.Empty;
            Guid requestPendingId = Guid.Empty;
            Guid loginUserId = Guid.Empty;
            Guid brandId = Guid.Empty;
            // indica se la richiesta brand dello stato attivo esiste
            bool isBrandState = false;
            // gestione caso in cui si passa da non attivo a attivo e ci sono richieste
            // già accettate: in questo caso non deve passare e mostra il messaggio di errore
            bool hasPendingActiveRequest = true;
            try {
                // Any parse failure in this block jumps to the empty catch and leaves later ids as
                // Guid.Empty; for example, an Attivo state with an unreadable IdEditedObject4
                // skips the user and brand parses, so the guard below fails and the error alert is
                // shown.
                editedObject = ((BrandStateUser)(Enum.Parse(typeof(BrandStateUser), this.IdEditedObject3.Value)));
                if ((editedObject == BrandStateUser.Attivo)) {
                    requestId = new System.Guid(this.IdEditedObject4.Value);
                    // An Attivo edit is only valid when its brand request still exists;
                    // isBrandState records that.
                    if ((brandController.GetRequestById(requestId) != null)) {
                        isBrandState = true;
                    }
                }
                loginUserId = new System.Guid(this.IdEditedObject.Value);
                brandId = new System.Guid(this.IdEditedObject2.Value);
                if ((editedObject == BrandStateUser.NonAttivo)) {
                    // For a brand shown as not active, any accepted request of this user and brand
                    // blocks the change; an empty or null list clears the flag so the change may
                    // go ahead.
                    List<RichiestaBrand> requests = brandController.ListBrandUserRequestsWithManager(loginUserId, brandId);
                    if (((requests != null) 
                                && (requests.Count > 0))) {
                        hasPendingActiveRequest = requests.Where(x => ((x.Stato == velsaVex.Enums.StatoRichiesta.Accettato))).Any();
                    }
                    else {
                        hasPendingActiveRequest = false;
                    }
                }
                if ((editedObject == BrandStateUser.Pending)) {
                    try {
                        // A pending request id that cannot be parsed stays Guid.Empty, and the
                        // pending-acceptance step below is then skipped.
                        requestPendingId = new System.Guid(this.IdEditedObject5.Value);
                    }
                    catch {
                    }
                }
            }
            catch {
            }
            // Proceeds only when the state parsed, an Attivo edit still has its request, both user
            // and brand ids are set, and a NonAttivo edit has no accepted request; for example
            // NonAttivo with one accepted request falls to the else branch and shows
            // AddListsError.
            if (((editedObject.HasValue 
                        && ((editedObject != BrandStateUser.Attivo) 
                        || isBrandState)) 
                        && ((loginUserId != Guid.Empty) 
                        && ((brandId != Guid.Empty) 
                        && !((editedObject == BrandStateUser.NonAttivo) 
                        && hasPendingActiveRequest))))) {
                // Without the Session list nothing is written, but the counters, tree and fields
                // are still refreshed at the end.
                if ((this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)] != null)) {
                    if ((this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)] is List<ListinoWithGrantRevoke>)) {
                        var listiniGrantRevoke = ((List<ListinoWithGrantRevoke>)(this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)]));
                        TenantController tenantController = new TenantController();
                        TenantListinoController tenantListinoController = new TenantListinoController();
                        ListinoController listinoController = new ListinoController();
                        WorkgroupTenantListinoController workgroupTenantListinoController = new WorkgroupTenantListinoController();
                        WorkgroupController workgroupController = new WorkgroupController();
                        // variabile di controllo inserimenti
                        Boolean isInserted = false;
                        // Each row is checked twice: first for a revoke (an existing link whose
                        // checkbox is now off), then for a grant (no link yet and the checkbox
                        // on).
                        foreach (ListinoWithGrantRevoke item in listiniGrantRevoke) {
                            if ((item.Listino != null)) {
                                // A row is revoked when it already has a workgroup link and Grant
                                // has been turned off; the link is looked up again before
                                // deletion.
                                if ((((item.WorkgroupTenantListinoId != null) 
                                            && (item.WorkgroupTenantListinoId != Guid.Empty)) 
                                            && !item.Grant))
                                {
                                    WorkgroupTenantListino listinoToRevoke = workgroupTenantListinoController.GetById(item.WorkgroupTenantListinoId.GetValueOrDefault());
                                    if ((listinoToRevoke != null)) {
                                        try {
                                            var provaCancellato = workgroupTenantListinoController.DeleteRecord(listinoToRevoke.Id);
                                        }
                                        catch (Exception ex) {
                                            var msgEx = ex.Message;
                                            // The exception text is passed through
                                            // JavaScriptStringEncode so quotes or line breaks in
                                            // it fit inside the alert's string literal.
                                            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + HttpUtility.JavaScriptStringEncode(msgEx) + "\');</script>", false);
                                            this.ClearValues();
                                        }
                                    }
                                }
                            }
                            if ((item.Listino != null)) {
                                // A row is granted when it has no link yet, Grant is on and it
                                // names a workgroup; the price list and workgroup are reloaded
                                // from the controllers before linking.
                                if (((item.WorkgroupTenantListinoId == null) 
                                            && (item.Grant 
                                            && (item.WorkgroupId != null)))) {
                                    WorkgroupTenantListino newRecord = new WorkgroupTenantListino();
                                    Listino dbListino = listinoController.GetListinoById(item.Listino.Id);
                                    Workgroup dbWorkgroup = workgroupController.FindWorkgroup(item.WorkgroupId.GetValueOrDefault());
                                    if ((((dbListino != null) 
                                                && dbWorkgroup != null))) {
                                        // recupero e/o inserimento tenanttolistino
                                        Tenant dbTenant = tenantController.FindTenantByDescription(Session["Tenant"]?.ToString());
                                        TenantListino tenantListino = tenantListinoController.FindTenantListinoByTenantAndListino(dbTenant.Id, dbListino.Id);
                                        if ((tenantListino == null)) {
                                            tenantListino = new TenantListino();
                                            tenantListino.Tenant = dbTenant;
                                            tenantListino.Listino = dbListino;
                                            var tenantListinoResult = tenantListinoController.PostTenantListino(Guid.Empty, tenantListino);
                                        }
                                        newRecord.TenantListino = tenantListino;
                                        newRecord.Workgroup = dbWorkgroup;
                                        // The workgroup link is posted only when none exists for
                                        // this workgroup and price list, which prevents duplicate
                                        // links.
                                        if ((workgroupTenantListinoController.FindByWorkgroupAndListino(newRecord.Workgroup.Id, newRecord.TenantListino.Listino.Id) == null)) {
                                            var tentanListinoResult = workgroupTenantListinoController.PostWorkgroupTenantListino(Guid.Empty, newRecord);
                                            // The code treats an Id still equal to Guid.Empty
                                            // after the post as a failed insert; isInserted
                                            // becomes true when any insert succeeds.
                                            if ((newRecord.Id == Guid.Empty)) {
                                                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.InsertError + "\');</script>", false);
                                                this.ClearValues();
                                            }
                                            else {
                                                isInserted = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // eliminazione richiesta brand
                        if ((requestId != Guid.Empty)) {
                            // After changes to an active brand, the request is removed when the
                            // user's workgroup no longer has any price list for this brand, and
                            // the user is told the request was deleted.
                            if ((editedObject == BrandStateUser.Attivo)) {
                                RichiestaBrand requestData = brandController.GetRequestById(requestId);
                                if (((requestData != null) 
                                            && (requestData.RifUser != null))) {
                                    if ((requestData.RifBrand != null)) {
                                        UserAnagraficaWorkgroup userAnagraficaWorkgroup = userAnagraficaWorkgroupController.FindWorkgroupById(requestData.RifUser.Id);
                                        if ((userAnagraficaWorkgroup != null)) {
                                            if ((userAnagraficaWorkgroup.RifWorkgroup != null)) {
                                                var checkListini = workgroupTenantListinoController.GetByBrandAndWorkgroup(requestData.RifBrand.Id, userAnagraficaWorkgroup.RifWorkgroup.Id);
                                                // A null result and an empty list are both treated
                                                // as no price lists left.
                                                if (((checkListini == null) 
                                                            || ((checkListini != null) 
                                                            && (checkListini.Count == 0)))) {
                                                    try {
                                                        brandController.DeleteRecord(requestData.Id);
                                                    }
                                                    catch {
                                                    }
                                                    // sono stati eliminati tutti i brand quindi non vogliamo mostrare il
                                                    // messaggio di aggiornamento avvenuto in quanto non è così e risulta fuorviante
                                                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.RequestDeleted + "\');</script>", false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // caso di un brand non attivo con listini aggiunti: creazione della richiesta brand accettata
                        if (((requestId == Guid.Empty 
                                    && (editedObject == BrandStateUser.NonAttivo)) 
                                    && isInserted)) {
                            RichiestaBrand richiestaBrand = new RichiestaBrand();
                            BrandController primaryBrand = new BrandController();
                            LoginController loginController = new LoginController();
                            LoginUser loginUserLogged = null;
                            if ((Session["LoggedUser"] != null)) {
                                if ((Session["LoggedUser"] is LoginUser)) {
                                    loginUserLogged = ((LoginUser)(Session["LoggedUser"]));
                                }
                            }
                            // The brand, the edited user and the logged-in manager must all be
                            // found; otherwise the error is shown and the edit is closed.
                            Brand editedBrand = primaryBrand.FindBrandById(brandId);
                            LoginUser loginUserEdited = loginController.FindLoginUserById(loginUserId);
                            if ((((loginUserEdited == null) 
                                        || ((editedBrand == null) || (loginUserLogged == null))))) {
                                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.AddListsError + "\');</script>", false);
                                this.LoadRequestsCounters();
                                this.treeList.DataBind();
                                this.ClearValues();
                                return;
                            }
                            LoginUser loginUserManager = null;
                            // The manager on the request comes from the country of the user's
                            // customer record, and only when that record has exactly one address
                            // with a country; two addresses, or one without a country, leave the
                            // manager null and end in AddListsError.
                            UserAnagraficaWorkgroup userAnagraficaWg = userAnagraficaWorkgroupController.FindWorkgroupById(loginUserEdited.Id);
                            if ((userAnagraficaWg != null)) {
                                if ((userAnagraficaWg.RifAnagrafica != null)) {
                                    if ((userAnagraficaWg.RifAnagrafica.Indirizzi != null)) {
                                        if ((userAnagraficaWg.RifAnagrafica.Indirizzi.Count == 1)) {
                                            if ((userAnagraficaWg.RifAnagrafica.Indirizzi.FirstOrDefault().RifCountry != null)) {
                                                Country country = userAnagraficaWg.RifAnagrafica.Indirizzi.FirstOrDefault().RifCountry;
                                                // When no brand manager is set for this brand and
                                                // country, the BrandManagerApice user found by the
                                                // login controller is used instead.
                                                loginUserManager = brandManagementController.GetBrandManager(brandId, country.Id);
                                                if ((loginUserManager == null)) {
                                                    LoginUser anyManager = loginController.FindBrandManagerApice();
                                                    if ((anyManager != null)) {
                                                        loginUserManager = anyManager;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if ((loginUserManager == null)) {
                                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.AddListsError + "\');</script>", false);
                                this.LoadRequestsCounters();
                                this.treeList.DataBind();
                                this.ClearValues();
                                return;
                            }
                            richiestaBrand.RifBrand = editedBrand;
                            richiestaBrand.RifUser = loginUserEdited;
                            // The request is dated now, linked to brand, edited user and chosen
                            // manager, and stored with state Accettato.
                            richiestaBrand.Data_Richiesta = new System.Nullable<System.DateTime>(System.DateTime.Now);
                            richiestaBrand.RifManager = loginUserManager;
                            richiestaBrand.Stato = new System.Nullable<velsaVex.Enums.StatoRichiesta>(velsaVex.Enums.StatoRichiesta.Accettato);
                            try {
                                brandController.PostRichiestaBrand(Guid.Empty, richiestaBrand);
                                // As with the inserts above, an Id still empty after the post is
                                // reported as a failure.
                                if ((richiestaBrand.Id != Guid.Empty)) {
                                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.PriceListsAdded + "\');</script>", false);
                                }
                                else {
                                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.AddListsError + "\');</script>", false);
                                }
                            }
                            catch {
                                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.AddListsError + "\');</script>", false);
                            }
                        }
                        // accettazione delle richieste pending
                        if (((requestPendingId != Guid.Empty) 
                                    && ((editedObject == BrandStateUser.Pending) && isInserted))) {
                            BrandController primaryBrand = new BrandController();
                            LoginController loginController = new LoginController();
                            // cambio di stato della richiesta
                            RichiestaBrand richiestaBrand = brandController.GetRequestById(requestPendingId);
                            // Only a request whose Stato is still null is accepted; a missing
                            // request, or one that already has any state, ends in AddListsError.
                            if ((((richiestaBrand == null) 
                                        || ((richiestaBrand != null) 
                                        && richiestaBrand.Stato.HasValue)))) {
                                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.AddListsError + "\');</script>", false);
                                this.LoadRequestsCounters();
                                this.treeList.DataBind();
                                this.ClearValues();
                                return;
                            }
                            richiestaBrand.Stato = new System.Nullable<velsaVex.Enums.StatoRichiesta>(velsaVex.Enums.StatoRichiesta.Accettato);
                            try {
                                brandController.PutRichiestaBrand(richiestaBrand.Id, richiestaBrand);
                            }
                            catch {
                                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.AddListsError + "\');</script>", false);
                                this.ClearValues();
                            }
                        }
                    }
                }
            }
            else {
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\'javascript\'>alert(\'" + Resources.velsaVexResource.AddListsError + "\');</script>", false);
            }
            // aggiornamento dei controlli lato client
            this.LoadRequestsCounters();
            this.treeList.DataBind();
            this.ClearValues();
        }
        
        protected void CheckBoxListino_CheckedChanged(object sender, System.EventArgs e) { }
        
        // carica i contatori sulle label nel menu
        public void LoadRequestsCounters() {
            if ((this.Master != null)) {
                if ((this.Master is velsaVex.DIM.MasterPage)) {
                    ((velsaVex.DIM.MasterPage)(this.Master)).LoadRequestsCounters();
                }
            }
        }
        
        protected void treeList_NodeExpanding(object sender, TreeListNodeCancelEventArgs e) {
        }
        
        /// <summary>
        /// Opens the price-list popup for one user and brand, reading the ids and state from custom
        /// attributes on the clicked button.
        /// </summary>
        protected void EditBrandButton_Click1(object sender, System.EventArgs e) {
            if ((sender is System.Web.UI.WebControls.Button)) {
                var button = ((System.Web.UI.WebControls.Button)(sender));
                if ((((button.Attributes["LoginUserId"] != null) 
                            && ((button.Attributes["BrandId"] != null) 
                            && (button.Attributes["BrandState"] != null))))) {
                    Guid loginUserId = Guid.Empty;
                    Guid editedBrandId = Guid.Empty;
                    Guid brandStateId = Guid.Empty;
                    Guid brandStateRequestPendingId = Guid.Empty;
                    BrandStateUser? brandState = null;
                    try {
                        loginUserId = new System.Guid(button.Attributes["LoginUserId"]);
                        editedBrandId = new System.Guid(button.Attributes["BrandId"]);
                        // BrandState must name a BrandStateUser member; an Attivo row must also
                        // carry IdRichiestaBrand and a Pending row IdRichiestaBrandPending.
                        brandState = ((BrandStateUser)(Enum.Parse(typeof(BrandStateUser), button.Attributes["BrandState"])));
                        if ((brandState == BrandStateUser.Attivo)) {
                            brandStateId = new System.Guid(button.Attributes["IdRichiestaBrand"]);
                        }
                        if ((brandState == BrandStateUser.Pending)) {
                            brandStateRequestPendingId = new System.Guid(button.Attributes["IdRichiestaBrandPending"]);
                        }
                    }
                    catch {
                    }
                    if (((loginUserId != Guid.Empty) 
                                && ((editedBrandId != Guid.Empty) 
                                && (brandState != null)))) {
                        // An active brand without a readable request id is not opened, since
                        // ButtonOKListini_Click needs that request.
                        if ((brandState == BrandStateUser.Attivo)) {
                            if ((brandStateId == Guid.Empty)) {
                                return;
                            }
                        }
                        // The hidden fields are filled before ListsDataSource.Select() is called,
                        // because ListsDataSource_Selecting reads IdEditedObject and
                        // IdEditedObject2 and would cancel the select if they were empty.
                        this.IdEditedObject.Value = loginUserId.ToString();
                        this.IdEditedObject2.Value = editedBrandId.ToString();
                        this.IdEditedObject3.Value = brandState.ToString();
                        this.IdEditedObject4.Value = brandStateId.ToString();
                        this.IdEditedObject5.Value = brandStateRequestPendingId.ToString();
                        this.SessionGuid.Value = System.Guid.NewGuid().ToString();
                        // The list stored under the new Session key is the one the checkbox
                        // callbacks change and the OK handler applies; the grid is bound from a
                        // second Select() call.
                        Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)] = ((List<ListinoWithGrantRevoke>)(this.ListsDataSource.Select()));
                        this.GridListini.DataSource = ((List<ListinoWithGrantRevoke>)(this.ListsDataSource.Select()));
                        this.GridListini.DataBind();
                        this.PopupListiniWindow.ShowOnPageLoad = true;
                    }
                }
            }
        }
        
        // per gestire il testo del bottone edit cambia se edit o add listini
        public string GetButtonTextFromState(object Stato) {
            if ((Stato == null)) {
                return null;
            }
            if ((Stato is velsaVex.BLL.OfferteTestataBLL.BrandStateUser)) {
                var stato = ((velsaVex.BLL.OfferteTestataBLL.BrandStateUser)(Stato));
                if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.Attivo)) {
                    return Resources.velsaVexResource.Edit;
                }
                else {
                    if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.NonAttivo)) {
                        return Resources.velsaVexResource.Add;
                    }
                    else {
                        if ((stato == velsaVex.BLL.OfferteTestataBLL.BrandStateUser.Pending)) {
                            return Resources.velsaVexResource.Add;
                        }
                    }
                }
            }
            return null;
        }
        
        // per gestire click sulle checkbox per il listino
        protected void GridListini_CustomCallback(object sender, DevExpress.Web.ASPxGridViewCustomCallbackEventArgs e) {
            if ((this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)] is List<ListinoWithGrantRevoke>)) {
                var listiniWithGrantRevoke = ((List<ListinoWithGrantRevoke>)(this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)]));
                if ((e.Parameters == null)) {
                    return;
                }
                string[] stringSeparators = new string[] {
                        "|"};
                string[] result = e.Parameters.Split(stringSeparators, StringSplitOptions.None);
                // The parameter must split on "|" into exactly two parts with a non-empty id; for
                // example "CheckBoxCallback|" gives an empty second part and is ignored.
                if (((result.Count() == 2) 
                            && (result[1] != ""))) {
                    // The row is matched on Listino.Id; rows without a Listino are never matched,
                    // and an id with no matching row changes nothing.
                    ListinoWithGrantRevoke listinoWithGrantRevoke = listiniWithGrantRevoke.Where(x => ((x.Listino != null) 
                            && ((x.Listino.Id == System.Guid.Parse(result[1]))))).FirstOrDefault();
                    if ((listinoWithGrantRevoke != null)) {
                        if ((result[0] == "CheckBoxCallback")) {
                            listinoWithGrantRevoke.Grant = true;
                        }
                        if ((result[0] == "CheckBoxUncheckedCallback")) {
                            listinoWithGrantRevoke.Grant = false;
                        }
                        // The changed list is stored back under the same key and the grid rebound
                        // from it, so the checkbox state survives the callback.
                        this.Session[("ListiniWithGrantRevoke_" + this.SessionGuid.Value)] = listiniWithGrantRevoke;
                        this.GridListini.DataSource = listiniWithGrantRevoke;
                        this.GridListini.DataBind();
                    }
                }
            }
        }
        
        /// <summary>
        /// Wires each grid checkbox to call GridListini back with its row's price-list id, which
        /// GridListini_CustomCallback then applies.
        /// </summary>
        protected void CheckBoxListino_Load(object sender, System.EventArgs e) {
            DevExpress.Web.ASPxCheckBox checkBox = ((DevExpress.Web.ASPxCheckBox)(sender));
            // A checkbox with no value yet loads its posted state from the form before the handler
            // is attached.
            if ((checkBox.Value == null)) {
                ((System.Web.UI.IPostBackDataHandler)(sender)).LoadPostData(null, this.Request.Form);
            }
            DevExpress.Web.GridViewDataItemTemplateContainer container = ((DevExpress.Web.GridViewDataItemTemplateContainer)(checkBox.NamingContainer));
            object idListino = System.Web.UI.DataBinder.Eval(container.DataItem, "Listino.Id");
            // The doubled braces are literal braces in String.Format; for a row with Listino.Id X,
            // checking the box calls GridListini.PerformCallback('CheckBoxCallback|X') and
            // unchecking calls it with 'CheckBoxUncheckedCallback|X'.
            checkBox.ClientSideEvents.CheckedChanged = string.Format("function(s, e) {{ GridListini.PerformCallback((s.GetChecked() ? \'CheckBoxCallback|\' : \'CheckBoxUncheckedCallback|\') + \'{0}\'); }}", System.Web.UI.DataBinder.Eval(container.DataItem, "Listino.Id"));
        }
        
        /// <summary>
        /// Returns true only when Stato is a BrandStateUser, that is for rows carrying a brand
        /// state; null or any other type gives false.
        /// </summary>
        public bool ShowIfLoginUser(object Stato) {
            if ((Stato == null)) {
                return false;
            }
            if ((Stato is velsaVex.BLL.OfferteTestataBLL.BrandStateUser)) {
                return true;
            }
            return false;
        }
    }
}
