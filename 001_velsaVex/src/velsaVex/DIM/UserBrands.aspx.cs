/*
 * Serves a web page where a brand manager sees the brands of one customer workgroup, chosen by the
 * anagraficaid query value, and grants or revokes that customer's price lists for a brand.
 * Clicking a brand's edit button stores the customer, brand, state and request ids in hidden
 * fields. It then loads the candidate lists through ListsDataSource into session under a key built
 * from SessionGuid and opens the lists popup. Grid callbacks flip the Grant flag on those session
 * entries, and Page_Load rebinds the popup grid from session on each request. The OK button turns
 * the flags into added or removed workgroup links, logs each change, creates, accepts or deletes
 * the matching brand request by state, and pushes the changes to the customer's tenant before
 * ClearValues drops the session entries and hidden fields.
 */
namespace velsaVex.DIM
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;
    using System.Web;
    using System.Web.Http;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using DevExpress.Web;
    using velsaVex.Administration;
    using velsaVex.BLL;
    using velsaVex.Controllers;
    using velsaVex.Enums;
    using velsaVex.Models;
    using static velsaVex.BLL.OfferteTestataBLL;

    public partial class UserBrands : BaseClass
    {
        public UserBrands()
        {
        }

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on every request: checks the role, sets the header, rebinds the lists popup from
        /// session and, after the OK button, rebinds the main grid.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // SEVERE: Only DranedexAdmin or Brand Manager can use this page
            if (Session[SessionDataKeys.Login] != null)
            {
                if (Session[SessionDataKeys.Login] is velsaVex.Models.LoginUser)
                {
                    // Only the three brand manager types pass; any other LoginUser is sent to
                    // Welcome.aspx, and Response.Redirect with one argument ends the request
                    // there. The check runs only when the session holds a LoginUser.
                    if (((velsaVex.Models.LoginUser)Session[SessionDataKeys.Login]).Tipo != velsaVex.Enums.TipoUser.BrandManagerDranedex && ((velsaVex.Models.LoginUser)Session[SessionDataKeys.Login]).Tipo != velsaVex.Enums.TipoUser.BrandManagerAdministrator && ((velsaVex.Models.LoginUser)Session[SessionDataKeys.Login]).Tipo != velsaVex.Enums.TipoUser.BrandManager)
                    {
                        this.Response.Redirect("Welcome.aspx");
                    }
                } 
            }
            Guid anagraficaId = Guid.Empty;
            try
            {
                // A missing or malformed anagraficaid makes Guid.Parse throw; the empty catch
                // leaves Guid.Empty, which then goes to the workgroup lookup below.
                anagraficaId = Guid.Parse(this.Request.QueryString["anagraficaid"]);
            }
            catch
            {
            }
            // The header text is cached in ViewState, so the workgroup lookup runs only on the
            // first request of the page and postbacks reuse the stored text.
            if (this.ViewState["HeaderText"] is string)
            {
                this.HeaderLabel.Text = (string)this.ViewState["HeaderText"];
            }
            else
            {
                UserAnagraficaWorkgroupController userAnagraficaWorkgroupController = new UserAnagraficaWorkgroupController();
                var userAnagraficaWorkgroup = userAnagraficaWorkgroupController.FindWorkgroupById(anagraficaId);
                if (userAnagraficaWorkgroup == null)
                {
                    // With no workgroup for the id there is nothing to show, so the user is sent
                    // away before any grid is bound.
                    this.Response.Redirect("Welcome.aspx");
                }
                else
                {
                    this.HeaderLabel.Text = string.Format("{0} {1}", Resources.velsaVexResource.BrandsOf, userAnagraficaWorkgroup.RifAnagrafica.Ragionesociale);
                    this.ViewState["HeaderText"] = this.HeaderLabel.Text;
                }

            }

            // __EVENTTARGET names the control that raised the postback or callback; it decides
            // below whether the popup grid is rebound.
            string eventTarget = this.Page.Request.Params.Get("__EVENTTARGET");
            if (this.Session["Listino" + this.SessionGuid.Value] is List<ListinoWithGrantRevoke>)
            {
                // Rebinds on ordinary requests and on callbacks whose target name lacks
                // "GridView". A callback with no target, or one raised by the main GridView, is
                // skipped, while a target naming GridListini rebinds.
                if (!this.IsCallback || this.IsCallback && eventTarget != null && !eventTarget.Contains("GridView"))
                {
                    List<ListinoWithGrantRevoke> listini = (List<ListinoWithGrantRevoke>)this.Session["Listino" + this.SessionGuid.Value];
                    this.GridListini.DataSource = listini;
                    this.GridListini.DataBind();
                }
            }

            // Page_Load runs before the click handler, so this bind happens ahead of
            // ButtonOKListini_Click, which binds the grid again after its changes.
            if (GetPostBackControlId(this) == "ButtonOKListini")
            {
                this.GridView.DataBind();
            }
        }

        /// <summary>
        /// Returns the ID, not the UniqueID, of the control that caused the postback. It returns an
        /// empty string on a first request or when nothing is found; Page_Load compares the result
        /// with "ButtonOKListini".
        /// </summary>
        public string GetPostBackControlId(Page page)
        {
            if (!page.IsPostBack)
            {
                return string.Empty;
            }

            Control control = null;

            // first we will check the "__EVENTTARGET" because if post back made by the controls
            // which used "_doPostBack" function also available in Request.Form collection.
            string controlName = page.Request.Params["__EVENTTARGET"];
            if (!string.IsNullOrEmpty(controlName))
            {
                // FindControl searches from the page; a name that does not resolve leaves control
                // null and the method returns an empty string.
                control = page.FindControl(controlName);
            }
            else
            {
                // if __EVENTTARGET is null, the control is a button type and we need to
                // iterate over the form collection to find it

                // ReSharper disable TooWideLocalVariableScope
                string controlId;
                Control foundControl;
                // ReSharper restore TooWideLocalVariableScope

                foreach (string ctl in page.Request.Form)
                {
                    // handle ImageButton they having an additional "quasi-property" 
                    // in their Id which identifies mouse x and y coordinates
                    if (ctl.EndsWith(".x") || ctl.EndsWith(".Y"))
                    {
                        // Image buttons post their click position as two keys such as "Img.x";
                        // stripping the last two characters gives "Img" to look up. Keys ending in
                        // ".x" or ".Y" are treated this way.
                        controlId = ctl.Substring(0, ctl.Length - 2);
                        foundControl = page.FindControl(controlId);
                    }
                    else
                    {
                        foundControl = page.FindControl(ctl);
                    }

                    // Form keys that are not buttons, such as text boxes, hidden fields, view
                    // state or names that resolve to nothing, are skipped. The first key that
                    // resolves to an IButtonControl wins, because a normal submit posts only the
                    // clicked button's name.
                    if (!(foundControl is IButtonControl))
                    {
                        continue;
                    }

                    control = foundControl;
                    break;
                }
            }

            return control != null ? control.ID : string.Empty;
        }

        protected void GridBrand_DataBound(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the read-only customer details popup for the anagrafica whose Guid is carried in
        /// the clicked LinkButton's CommandName; a sender of another type ends the handler quietly.
        /// </summary>
        protected void DatiAnagraficiButton_Click(object sender, EventArgs e)
        {
            if (!(sender is LinkButton))
            {
                return;
            }

            LinkButton button = (LinkButton)sender;
            Guid? idAnagrafica = null;
            try
            {
                idAnagrafica = new Guid(button.CommandName);
            }
            catch
            {
            }

            // new Guid throws on a malformed string and leaves the value null; an empty Guid is
            // rejected too, so the lookup below always gets a real id.
            if (!idAnagrafica.HasValue || idAnagrafica == Guid.Empty)
            {
                return;
            }

            velsaVex.Controllers.AnagraficaController anagraficaController = new velsaVex.Controllers.AnagraficaController();
            var anagrafica = anagraficaController.FindAnagraficaById(idAnagrafica ?? Guid.Empty);
            if (anagrafica != null)
            {
                this.PopupAnagraficaWindow.ShowOnPageLoad = true;
                // The address labels are cleared first, so a customer without a principal address
                // does not show the address of a customer opened earlier.
                this.TextAnaClienteIndirizzoCap.Text = string.Empty;
                this.TextAnaClienteIndirizzoLocalita.Text = string.Empty;
                this.TextAnaClienteIndirizzoNazione.Text = string.Empty;
                this.TextAnaClienteIndirizzoNominativo.Text = string.Empty;
                this.TextAnaClienteIndirizzoProvincia.Text = string.Empty;
                this.TextAnaClienteIndirizzoSigla.Text = string.Empty;
                this.AnaClienteIndirizzoIndirizzo.Text = string.Empty;
                this.TextAnaClienteEmail.Text = anagrafica.Email;
                this.TextAnaClienteRagioneSociale.Text = anagrafica.Ragionesociale;
                this.TextWebSite.Text = anagrafica.Website;
                this.TextAnaClienteTelefax.Text = anagrafica.Telefax;
                this.TextAnaClienteTelefono.Text = anagrafica.Telefono;

                if (anagrafica.Indirizzi != null && anagrafica.Indirizzi.Count > 0)
                {
                    // Only the first address typed Principale is shown. Other address types are
                    // ignored, and when there is none the labels stay empty.
                    var indirizzo = anagrafica.Indirizzi.Where(i => i.Type == TipoIndirizzo.Principale).FirstOrDefault();
                    if (indirizzo != null)
                    {
                        this.TextAnaClienteIndirizzoCap.Text = indirizzo.Cap;
                        this.TextAnaClienteIndirizzoLocalita.Text = indirizzo.Localita;
                        // The nation label stays empty when the address has no country reference.
                        if (indirizzo.RifCountry != null)
                        {
                            this.TextAnaClienteIndirizzoNazione.Text = indirizzo.RifCountry.Descrizione;
                        }

                        this.TextAnaClienteIndirizzoNominativo.Text = indirizzo.Nominativo;
                        this.TextAnaClienteIndirizzoProvincia.Text = indirizzo.Provincia;
                        this.TextAnaClienteIndirizzoSigla.Text = indirizzo.Sigla;
                        this.AnaClienteIndirizzoIndirizzo.Text = indirizzo.Indirizzo;
                    }
                }
            }

            // The main grid is rebound whether or not the anagrafica was found.
            this.GridView.DataBind();
        }

        protected void AnagraficaOk_Click(object sender, EventArgs e)
        {
            // Closing only hides the popup; the labels keep their values until the next details
            // click resets them.
            this.PopupAnagraficaWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Builds the state caption for a brand row: Attivo gives the ActivatedBy text plus
        /// RequestOwner, NonAttivo the NotActive text, and Pending the pending text plus the
        /// manager's name. Pending returns null unless the name is a string and the date is a
        /// DateTime; the date is checked but not printed. Null or a non-BrandStateUser value also
        /// gives null.
        /// </summary>
        public string GetBrandState(object Stato, object CognomeNomeRifManagerPending, object DataRichiestaPending, object RequestOwner)
        {
            if (Stato == null)
            {
                return null;
            }

            if (Stato is BrandStateUser)
            {
                BrandStateUser stato = (BrandStateUser)Stato;

                if (stato == BrandStateUser.Attivo)
                {
                    // String concatenation turns a null RequestOwner into an empty string, so the
                    // caption then ends with the ActivatedBy text alone; no separator is added
                    // between the two parts.
                    return Resources.velsaVexResource.ActivatedBy + RequestOwner;
                }
                else if (stato == BrandStateUser.NonAttivo)
                {
                    return Resources.velsaVexResource.NotActive;
                }
                else if (stato == BrandStateUser.Pending)
                {
                    if (CognomeNomeRifManagerPending != null && CognomeNomeRifManagerPending is string &&
                        DataRichiestaPending != null && DataRichiestaPending is DateTime?)
                    {
                        return string.Format("{0} {1}",
                            Resources.velsaVexResource.UserWithTheRequestInPending,
                            CognomeNomeRifManagerPending);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Colour for the state caption: green for Attivo, orange for Pending, and black for
        /// NonAttivo, for null and for any other value.
        /// </summary>
        public System.Drawing.Color StateColor(object Stato)
        {
            if (Stato == null)
            {
                return System.Drawing.Color.Black;
            }

            if (Stato is BrandStateUser)
            {
                BrandStateUser stato = (BrandStateUser)Stato;

                if (stato == BrandStateUser.Attivo)
                {
                    return System.Drawing.Color.Green;
                }
                else if (stato == BrandStateUser.NonAttivo)
                {
                    return System.Drawing.Color.Black;
                }
                else if (stato == BrandStateUser.Pending)
                {
                    return System.Drawing.Color.Orange;
                }
            }

            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Icon path for a state. Pending, like null or an unknown value, gets no path, so Pending
        /// rows show no icon.
        /// </summary>
        public string GetStateImage(object Stato)
        {
            if (Stato == null)
            {
                return null;
            }

            if (Stato is BrandStateUser)
            {
                BrandStateUser stato = (BrandStateUser)Stato;

                if (stato == BrandStateUser.Attivo)
                {
                    return "ListTableImages/mr3.gif";
                }
                else if (stato == BrandStateUser.NonAttivo)
                {
                    return "ListTableImages/mr1.gif";
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Colours a price list's validity date: orange when no value is given, black when the text
        /// does not parse, green while the current time is at or before the date, and red after it.
        /// </summary>
        public System.Drawing.Color IsListinoScaduto(object Data)
        {
            if (Data == null)
            {
                return System.Drawing.Color.Orange;
            }

            DateTime? dataListino = null;

            try
            {
                // The value is turned back into text and parsed with the current culture, so text
                // in a format that culture does not accept fails here and falls to black.
                dataListino = DateTime.Parse(Data.ToString());
            }
            catch
            {
            }

            if (dataListino.HasValue)
            {
                // DateTime.Now carries the time of day, so a date parsed as midnight turns red
                // once that day has begun: a list dated today at 00:00 shows red at 09:00 the same
                // day.
                if (DateTime.Now <= dataListino)
                {
                    return System.Drawing.Color.Green;
                }
                else
                {
                    return System.Drawing.Color.Red;
                }
            }
            else
            {
                return System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Supplies the arguments for the price-list query from the hidden fields set by
        /// EditBrandButton_Click1: the customer id from IdEditedObject, and the brand id from
        /// IdEditedObject2 passed as anagraficaManagerId.
        /// </summary>
        protected void ListsDataSource_Selecting(object sender, System.Web.UI.WebControls.ObjectDataSourceSelectingEventArgs e)
        {
            // The query is cancelled when either id is missing or no LoginUser is in session; the
            // parameters below are still filled in, and a cancelled select returns no rows.
            if (string.IsNullOrEmpty(this.IdEditedObject.Value) || string.IsNullOrEmpty(this.IdEditedObject2.Value) || !(this.Session[SessionDataKeys.Login] is velsaVex.Models.LoginUser))
            {
                e.Cancel = true;
            }

            if (!string.IsNullOrEmpty(this.IdEditedObject.Value))
            {
                e.InputParameters["anagraficaId"] = new Guid(this.IdEditedObject.Value);
            }

            if (!string.IsNullOrEmpty(this.IdEditedObject2.Value))
            {
                e.InputParameters["anagraficaManagerId"] = new Guid(this.IdEditedObject2.Value);
            }

            e.InputParameters["idUserLoginManager"] = ((velsaVex.Models.LoginUser)this.Session[SessionDataKeys.Login]).Id;
            e.InputParameters["lang"] = CultureInfo.CurrentCulture.Name;
            // onlyActive is false here, while the recalculation in ButtonOKListini_Click asks the
            // same business layer with true.
            e.InputParameters["onlyActive"] = false;
        }

        protected void ButtonCancelListini_Click(object sender, EventArgs e)
        {
            this.ClearValues();
        }

        /// <summary>
        /// Ends a popup session. The two session entries are removed while SessionGuid still holds
        /// the key suffix, and only then is SessionGuid cleared, since clearing it first would
        /// leave the entries under the old Guid out of reach. The hidden fields are emptied so a
        /// later OK click does not reuse the previous customer and brand.
        /// </summary>
        public void ClearValues()
        {
            this.Session["Listino" + this.SessionGuid.Value] = null;
            this.Session["SelectAllListini" + this.SessionGuid.Value] = null;
            this.PopupListiniWindow.ShowOnPageLoad = false;
            this.IdEditedObject.Value = null;
            this.IdEditedObject2.Value = null;
            this.IdEditedObject3.Value = null;
            this.IdEditedObject4.Value = null;
            this.IdEditedObject5.Value = null;
            this.SessionGuid.Value = null;
        }

        /// <summary>
        /// Applies the popup's Grant flags for the customer in IdEditedObject and the brand in
        /// IdEditedObject2, in the state held by IdEditedObject3. It validates the state against
        /// the brand requests, adds and removes workgroup links list by list, and then creates,
        /// accepts or deletes the brand request. Finally it refreshes the page and sends the
        /// collected changes to the customer's tenant table.
        /// </summary>
        protected void ButtonOKListini_Click(object sender, EventArgs e)
        {
            if (this.IdEditedObject3.Value == null)
            {
                return;
            }

            BrandStateUser? stato = null;
            RichiestaBrandController richiestaBrandController = new RichiestaBrandController();
            BrandManagementController brandManagementController = new BrandManagementController();
            UserAnagraficaWorkgroupController userAnagraficaWorkgroupController = new UserAnagraficaWorkgroupController();
            Guid idBrandManagementActive = Guid.Empty;
            Guid idRequestPendingBrand = Guid.Empty;
            Guid idAnagraficaUser = Guid.Empty;
            Guid idAnagraficaManager = Guid.Empty;
            bool listinoActive = false;
            // Set only for Attivo, when the id in IdEditedObject4 resolves to an existing brand
            // request; without it an Attivo save is rejected.
            bool grantListiniDeactivateActiveBrand = false;
            // Starts true and is recomputed only for NonAttivo, where a true value rejects the
            // save; for the other states it has no effect.
            bool hasAcceptedRequest = true;
            iQuoteCloudUtilsBLL token = new iQuoteCloudUtilsBLL();
            // Collects (listino id, granted) pairs for every link logged as added or removed, to
            // be sent to the tenant table at the end.
            List<Tuple<Guid, bool>> listinoChangedState =  new List<Tuple<Guid, bool>>();
            // Any parse failure in this block is swallowed, leaving later ids at Guid.Empty or the
            // state null, and the validation below then rejects the save. For example, an Attivo
            // state with a malformed IdEditedObject4 stops before the user and brand ids are read,
            // so both stay empty.
            try
            {
                stato = (BrandStateUser)Enum.Parse(typeof(BrandStateUser), this.IdEditedObject3.Value);

                if (stato == BrandStateUser.Attivo)
                {
                    // For Attivo the id stored from the button's IdBrandManagement attribute is
                    // looked up as a brand request id.
                    idBrandManagementActive = new Guid(this.IdEditedObject4.Value);

                    // server-side check
                    if (richiestaBrandController.GetRequestById(idBrandManagementActive) != null)
                    {
                        grantListiniDeactivateActiveBrand = true;
                    }
                }

                idAnagraficaUser = new Guid(this.IdEditedObject.Value);
                idAnagraficaManager = new Guid(this.IdEditedObject2.Value);

                if (stato == BrandStateUser.NonAttivo)
                {
                    // server-side check
                    var requestActive = richiestaBrandController.ListBrandUserRequestsWithManager(idAnagraficaUser, idAnagraficaManager);
                    if (requestActive != null && requestActive.Count > 0)
                    {
                        // For NonAttivo the save goes on only when no accepted request for this
                        // customer and brand exists; a null or empty request list counts as none.
                        hasAcceptedRequest = requestActive.Where(r => r.Stato == StatoRichiesta.Accettato).Any();
                    }
                    else
                    {
                        hasAcceptedRequest = false;
                    }
                }

                if (stato == BrandStateUser.Pending)
                {
                    try
                    {
                        // A malformed pending id is swallowed here and stays empty, which skips
                        // the request acceptance at the end while the list changes still run.
                        idRequestPendingBrand = new Guid(this.IdEditedObject5.Value);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            LoginController loginController = new LoginController();
            // Looks up the customer's login by the anagrafica id. When it is found, the tenant is
            // resolved by log name on the same helper instance that later calls
            // UpdateTenantListinoTable.
            var user = loginController.FindLoginUserById(idAnagraficaUser);

            if (user != null)
            {
                token.RetrieveTenantIdByUserName(user.LogName);
            }
            // Rejects the save when the state is unknown, an Attivo state has no existing request,
            // either id is empty, or a NonAttivo state already has an accepted request. The
            // counters, grid and popup state are refreshed before returning.
            if (!stato.HasValue || (stato.Value == BrandStateUser.Attivo && !grantListiniDeactivateActiveBrand) ||
                idAnagraficaUser == Guid.Empty || idAnagraficaManager == Guid.Empty ||
                (stato.Value == BrandStateUser.NonAttivo && hasAcceptedRequest))
            {
                // Every alert in this handler is registered with the page type and the Error
                // resource as key. ScriptManager emits only the first block registered under one
                // type and key, so when several alerts are raised in one request only the first
                // appears.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                    "<script type='text/javascript'>alert('" + Resources.velsaVexResource.AddListsError + "')</script>", false);
                this.LoadRequestsCounters();
                this.GridView.DataBind();
                this.ClearValues();
                return;
            }

            // Without a session list, for example after ClearValues, no link or request is
            // changed, but the license flag, refresh and tenant update below still run.
            if (this.Session["Listino" + this.SessionGuid.Value] != null)
            {
                if (this.Session["Listino" + this.SessionGuid.Value] is List<ListinoWithGrantRevoke>)
                {
                    List<ListinoWithGrantRevoke> listini = (List<ListinoWithGrantRevoke>)this.Session["Listino" + this.SessionGuid.Value];

                    TenantController tenantController = new TenantController();
                    TenantListinoController tenantListinoController = new TenantListinoController();
                    ListinoController listinoController = new ListinoController();
                    WorkgroupTenantListinoController workgroupTenantListinoController = new WorkgroupTenantListinoController();
                    WorkgroupController workgroupController = new WorkgroupController();
                    LogBrandManagerOperationController logBrandManagerOperationController = new LogBrandManagerOperationController();
                    LoginUser loginUserBrandManager = null;
                    if (this.Session[SessionDataKeys.Login] != null)
                    {
                        if (this.Session[SessionDataKeys.Login] is velsaVex.Models.LoginUser)
                        {
                            loginUserBrandManager = (velsaVex.Models.LoginUser)this.Session[SessionDataKeys.Login];
                        }
                    }

                    if (loginUserBrandManager == null)
                    {
                        // Response.Redirect ends the request here, so the code below always has a
                        // brand manager login.
                        this.Response.Redirect("Default.aspx");
                    }

                    // Recalculate the list of the listini
                    if (!listini.Any(l => !l.IsGrouped))
                    {
                        // Reached when no entry is ungrouped, which includes an empty list. The
                        // lists are fetched again with onlyActive true, and only those whose
                        // description matches a session entry, ignoring case, are kept, each
                        // taking that entry's Grant flag.
                        OfferteTestataBLL bLL = new OfferteTestataBLL();
                        List<ListinoWithGrantRevoke> listiniWithGrant = bLL.GetListiniForBrandAndUser(idAnagraficaUser, idAnagraficaManager, loginUserBrandManager.Id, CultureInfo.CurrentCulture.Name, true);

                        if (listiniWithGrant != null)
                        {
                            if (listiniWithGrant.Count > 0)
                            {
                                List<ListinoWithGrantRevoke> listiniWithGrantWithDescription = new List<ListinoWithGrantRevoke>();

                                foreach (ListinoWithGrantRevoke l in listiniWithGrant)
                                {
                                    if (l.Listino != null)
                                    {
                                        if (l.Listino.Descrizione != null)
                                        {
                                            // For example, a session entry "Alpha" with Grant true
                                            // keeps a fetched "ALPHA" as granted, while a fetched
                                            // list with no matching description is dropped from
                                            // the result.
                                            ListinoWithGrantRevoke listino = listini.Where(l2 => l2.Listino != null && l2.Listino.Descrizione.Equals(l.Listino.Descrizione, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                                            if (listino != null)
                                            {
                                                l.Grant = listino.Grant;
                                                listiniWithGrantWithDescription.Add(l);
                                            }
                                        }
                                    }
                                }

                                listini = listiniWithGrantWithDescription;
                            }
                            else
                            {
                                listini = new List<ListinoWithGrantRevoke>();
                            }
                        }
                        else
                        {
                            listini = new List<ListinoWithGrantRevoke>();
                        }
                    }

                    // A plain BrandManager may not approve a pending request by granting a list
                    // that is not yet linked; such a save is sent to Welcome.aspx before any
                    // change is made.
                    if (idRequestPendingBrand != Guid.Empty && stato.Value == BrandStateUser.Pending && loginUserBrandManager.Tipo == TipoUser.BrandManager &&
                        listini.Any(l => l.Listino != null && l.WorkgroupTenantListinoId == null && l.Grant))
                    {
                        this.Response.Redirect("Welcome.aspx");
                    }

                    // Each entry is checked twice: an existing link whose Grant is now false is
                    // removed, and an unlinked entry whose Grant is true is added. Entries that
                    // are linked and granted, or unlinked and not granted, are left alone.
                    foreach (ListinoWithGrantRevoke listino in listini)
                    {
                        if (listino.Listino != null)
                        {
                            if (listino.WorkgroupTenantListinoId != null &&
                                listino.WorkgroupTenantListinoId != Guid.Empty)
                            {
                                if (!listino.Grant)
                                {
                                    // The link is read back by its id, and an id that no longer
                                    // resolves is skipped.
                                    WorkgroupTenantListino workgroupTenantListino =
                                        workgroupTenantListinoController.GetById(
                                            listino.WorkgroupTenantListinoId ?? Guid.Empty);
                                    if (workgroupTenantListino != null)
                                    {
                                        try
                                        {
                                            var workgroup =
                                                workgroupController.FindWorkgroup(listino.WorkgroupId ?? Guid.Empty);
                                            var userAnagraficaWorkgroup =
                                                userAnagraficaWorkgroupController.FindByUserId(workgroup.Id);

                                            // The Remove log entry and the change record are
                                            // written before the delete; both use the list behind
                                            // the link's TenantListino.
                                            LogBrandManagerOperation logBrandManagerOperation =
                                                new LogBrandManagerOperation();
                                            logBrandManagerOperation.Listino = workgroupTenantListino.TenantListino.Listino;
                                            logBrandManagerOperation.BrandManager = loginUserBrandManager;
                                            logBrandManagerOperation.OperationType = BrandManagerOperation.Remove;
                                            logBrandManagerOperation.Customer = userAnagraficaWorkgroup.RifUser;
                                            logBrandManagerOperation.OperationDate = DateTime.Now;
                                            logBrandManagerOperationController.PostLogBrandManagerOperation(
                                                Guid.Empty, logBrandManagerOperation);

                                            listinoChangedState.Add(new Tuple<Guid, bool>(workgroupTenantListino.TenantListino.Listino.Id,false));

                                            IHttpActionResult result = workgroupTenantListinoController.DeleteRecord(workgroupTenantListino.Id);
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure on one list is reported and the popup
                                            // state is cleared, but the loop goes on with the
                                            // remaining entries of the local list.
                                            // JavaScriptStringEncode escapes quotes and
                                            // backslashes for the single-quoted alert literal.
                                            string errorMessage = HttpUtility.JavaScriptStringEncode(ex.Message);
                                            ScriptManager.RegisterClientScriptBlock(
                                                this, this.GetType(), Resources.velsaVexResource.Error,
                                                "<script type='text/javascript'>alert('" + errorMessage +
                                                "')</script>", false);
                                            this.ClearValues();
                                        }
                                    }
                                }
                            }

                            if (listino.WorkgroupTenantListinoId == null)
                            {
                                if (listino.Grant)
                                {
                                    // An unlinked entry without a WorkgroupId is not added and is
                                    // skipped.
                                    if (listino.WorkgroupId != null)
                                    {
                                        WorkgroupTenantListino workgroupTenantListinoToInsert = new WorkgroupTenantListino();
                                        Listino listinoActual = listinoController.GetListinoById(listino.Listino.Id);
                                        Workgroup workgroup = workgroupController.FindWorkgroup(listino.WorkgroupId ?? Guid.Empty);

                                        if (listinoActual != null && workgroup != null)
                                        {
                                            // The listino may not exist yet as TenantListino: create it in that case
                                            var tenant = tenantController.FindTenantByDescription(this.Session[SessionDataKeys.CloudTenantId]?.ToString());
                                            // The tenant is the one whose description matches the
                                            // session's CloudTenantId text. When this tenant and
                                            // list have no TenantListino yet, one is created first
                                            // so the new link can point to it.
                                            var tenantListinoRecord = tenantListinoController.FindTenantListinoByTenantAndListino(tenant.Id, listinoActual.Id);
                                            if (tenantListinoRecord == null)
                                            {
                                                tenantListinoRecord = new TenantListino();
                                                tenantListinoRecord.Tenant = tenant;
                                                tenantListinoRecord.Listino = listinoActual;
                                                tenantListinoController.PostTenantListino(Guid.Empty, tenantListinoRecord);
                                            }

                                            workgroupTenantListinoToInsert.TenantListino = tenantListinoRecord;
                                            workgroupTenantListinoToInsert.Workgroup = workgroup;

                                            // The link is created only when the workgroup has none
                                            // for this list yet, so a repeated grant adds no
                                            // duplicate.
                                            if (workgroupTenantListinoController.FindByWorkgroupAndListino(workgroupTenantListinoToInsert.Workgroup.Id, workgroupTenantListinoToInsert.TenantListino.Listino.Id) == null)
                                            {
                                                var userAnagraficaWorkgroup = userAnagraficaWorkgroupController.FindByUserId(workgroup.Id);
                                                LogBrandManagerOperation logBrandManagerOperation = new LogBrandManagerOperation();
                                                logBrandManagerOperation.Listino = workgroupTenantListinoToInsert.TenantListino.Listino;
                                                logBrandManagerOperation.BrandManager = loginUserBrandManager;
                                                logBrandManagerOperation.OperationType = BrandManagerOperation.Add;
                                                logBrandManagerOperation.Customer = userAnagraficaWorkgroup.RifUser;
                                                logBrandManagerOperation.OperationDate = DateTime.Now;
                                                logBrandManagerOperationController.PostLogBrandManagerOperation(Guid.Empty, logBrandManagerOperation);

                                                // As with removals, the log entry and the change
                                                // record come before the insert and stay in place
                                                // when the insert then reports failure.
                                                listinoChangedState.Add(new Tuple<Guid, bool>(workgroupTenantListinoToInsert.TenantListino.Listino.Id, true));

                                                IHttpActionResult result = workgroupTenantListinoController.PostWorkgroupTenantListino(Guid.Empty, workgroupTenantListinoToInsert);
                                                // Success is judged by the posted object receiving
                                                // an Id, and an Id still empty counts as failure.
                                                // listinoActive records that at least one link was
                                                // added, which the request creation and the pending
                                                // acceptance below require.
                                                if (workgroupTenantListinoToInsert.Id == Guid.Empty)
                                                {
                                                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                                                        "<script type='text/javascript'>alert('" + Resources.velsaVexResource.InsertError + "')</script>", false);
                                                    this.ClearValues();
                                                }
                                                else
                                                {
                                                    listinoActive = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // For an active brand, if the changes left the customer's workgroup with no
                    // list of this brand, the brand request is deleted and the user is told. For
                    // example, revoking both of two linked lists empties the result and removes
                    // the request.
                    if (idBrandManagementActive != Guid.Empty && stato.Value == BrandStateUser.Attivo)
                    {
                        // server-side check
                        var requestActive = richiestaBrandController.GetRequestById(idBrandManagementActive);
                        if (requestActive != null)
                        {
                            if (requestActive.RifUser != null)
                            {
                                if (requestActive.RifBrand != null)
                                {
                                    var userAnagraficaWorkgroup = userAnagraficaWorkgroupController.FindWorkgroupById(requestActive.RifUser.Id);
                                    if (userAnagraficaWorkgroup != null && userAnagraficaWorkgroup.RifWorkgroup != null)
                                    {
                                        var result = workgroupTenantListinoController.GetByBrandAndWorkgroup(requestActive.RifBrand.Id, userAnagraficaWorkgroup.RifWorkgroup.Id);
                                        if (result == null || (result != null && result.Count == 0))
                                        {
                                            try
                                            {
                                                // A failed delete is swallowed, and the
                                                // RequestDeleted alert is raised whether or not the
                                                // delete worked.
                                                IHttpActionResult result2 = richiestaBrandController.DeleteRecord(requestActive.Id);
                                            }
                                            catch
                                            {
                                            }

                                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                                                "<script type='text/javascript'>alert('" + Resources.velsaVexResource.RequestDeleted + "')</script>", false);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // For a brand not yet active, adding at least one list records a brand request
                    // for the customer and brand. IdEditedObject4 must have stayed empty, as it
                    // does for non-Attivo edits.
                    if (idBrandManagementActive == Guid.Empty && stato.Value == BrandStateUser.NonAttivo && listinoActive)
                    {
                        RichiestaBrand richiestaBrand = new RichiestaBrand();
                        BrandController brandController = new BrandController();
                        LoginController requestLoginController = new LoginController();
                        LoginUser userCheck = null;
                        if (this.Session[SessionDataKeys.Login] != null)
                        {
                            if (this.Session[SessionDataKeys.Login] is velsaVex.Models.LoginUser)
                            {
                                userCheck = (velsaVex.Models.LoginUser)this.Session[SessionDataKeys.Login];
                            }
                        }

                        // The brand is looked up with the id from IdEditedObject2.
                        Brand brand = brandController.FindBrandById(idAnagraficaManager);
                        var requestUser = requestLoginController.FindLoginUserById(idAnagraficaUser);

                        if (requestUser == null || brand == null || userCheck == null)
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                                "<script type='text/javascript'>alert('" + Resources.velsaVexResource.AddListsError + "')</script>", false);
                        }

                        LoginUser richiestaManager = null;
                        // A BrandManager is recorded as the request's own manager. Other types
                        // take the brand manager for the brand in the customer's country, with the
                        // Dranedex brand manager as fallback when none is set.
                        if (userCheck.Tipo == TipoUser.BrandManager)
                        {
                            richiestaManager = userCheck;
                        }
                        else
                        {
                            var userAnagraficaWorkgroup = userAnagraficaWorkgroupController.FindWorkgroupById(requestUser.Id);
                            if (userAnagraficaWorkgroup != null)
                            {
                                if (userAnagraficaWorkgroup.RifAnagrafica != null)
                                {
                                    if (userAnagraficaWorkgroup.RifAnagrafica.Indirizzi != null)
                                    {
                                        // The country is read only when the customer's anagrafica
                                        // has exactly one address. With zero or several addresses
                                        // no country is chosen and the manager stays null.
                                        if (userAnagraficaWorkgroup.RifAnagrafica.Indirizzi.Count == 1)
                                        {
                                            if (userAnagraficaWorkgroup.RifAnagrafica.Indirizzi.FirstOrDefault().RifCountry != null)
                                            {
                                                var country = userAnagraficaWorkgroup.RifAnagrafica.Indirizzi.FirstOrDefault().RifCountry;
                                                richiestaManager = brandManagementController.GetBrandManager(idAnagraficaManager, country.Id);
                                                if (richiestaManager == null)
                                                {
                                                    LoginUser brandManagerDranedex = requestLoginController.FindBrandManagerDranedex();
                                                    if (brandManagerDranedex != null)
                                                    {
                                                        richiestaManager = brandManagerDranedex;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Without a manager an alert is raised and the popup state is cleared;
                            // the request is not posted, since posting below requires a manager.
                            if (richiestaManager == null)
                            {
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                                    "<script type='text/javascript'>alert('" + Resources.velsaVexResource.AddListsError + "')</script>", false);
                                this.ClearValues();
                            }
                        }

                        richiestaBrand.RifBrand = brand;
                        richiestaBrand.RifUser = requestUser;
                        richiestaBrand.Data_Richiesta = DateTime.UtcNow;
                        richiestaBrand.RifManager = richiestaManager;
                        // The request is created directly in the accepted state, with a UTC
                        // timestamp.
                        richiestaBrand.Stato = StatoRichiesta.Accettato;

                        if (richiestaManager != null)
                        {
                            try
                            {
                                IHttpActionResult result = richiestaBrandController.PostRichiestaBrand(Guid.Empty, richiestaBrand);
                                // As with links, an Id set on the posted object means the insert
                                // succeeded.
                                if (richiestaBrand.Id != Guid.Empty)
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                                        "<script type='text/javascript'>alert('" + Resources.velsaVexResource.PriceListsAdded + "')</script>", false);
                                }
                                else
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                                        "<script type='text/javascript'>alert('" + Resources.velsaVexResource.AddListsError + "')</script>", false);
                                }
                            }
                            catch
                            {
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                                    "<script type='text/javascript'>alert('" + Resources.velsaVexResource.AddListsError + "')</script>", false);
                            }
                        }
                    }

                    // For a pending request, adding at least one list accepts it; a BrandManager
                    // is redirected first, as in the earlier check that blocks such users from
                    // granting unlinked lists here.
                    if (idRequestPendingBrand != Guid.Empty && stato.Value == BrandStateUser.Pending && listinoActive)
                    {
                        if (this.Session[SessionDataKeys.Login] != null)
                        {
                            if (this.Session[SessionDataKeys.Login] is velsaVex.Models.LoginUser)
                            {
                                var tipo = ((velsaVex.Models.LoginUser)this.Session[SessionDataKeys.Login]).Tipo;
                                if (tipo == TipoUser.BrandManager)
                                {
                                    this.Response.Redirect("Welcome.aspx");
                                }
                            }
                        }

                        RichiestaBrand requestPending = richiestaBrandController.GetRequestById(idRequestPendingBrand);
                        // Only a request whose Stato is still unset can be accepted; a missing
                        // request or one already decided is rejected with an alert.
                        if (requestPending == null || (requestPending != null && requestPending.Stato.HasValue))
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                                "<script type='text/javascript'>alert('" + Resources.velsaVexResource.AddListsError + "')</script>", false);
                            this.ClearValues();
                        }
                        else
                        {
                            // aggiorno e confermo la richiesta
                            requestPending.Stato = StatoRichiesta.Accettato;
                            try
                            {
                                // The request is updated in place with Stato Accettato; a failure
                                // raises the error alert and clears the popup state.
                                IHttpActionResult result = richiestaBrandController.PutRichiestaBrand(requestPending.Id, requestPending);
                            }
                            catch
                            {
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                                    "<script type='text/javascript'>alert('" + Resources.velsaVexResource.AddListsError + "')</script>", false);
                                this.ClearValues();
                            }
                        }
                    }
                }
            }

            // The add-in flag toggle runs for every save that passed validation, even when no list
            // changed.
            if (idAnagraficaUser != Guid.Empty)
            {
                LicenseGroupController licenseGroup = new LicenseGroupController();
                licenseGroup.ToggleBrandAddInFlag(idAnagraficaUser);
            }

            // The counters, grid and popup state are refreshed before the tenant update, so a
            // failure there surfaces after the page state has already been reset.
            this.LoadRequestsCounters();
            this.GridView.DataBind();
            this.ClearValues();

            try
            {
                LoginController tenantLoginController = new LoginController();
                LoginUser loginUserCustomer = tenantLoginController.FindLoginUserById(idAnagraficaUser);
                // The collected changes go to the customer's cloud tenant only when the login has
                // a tenant id. The catch rethrows, so any error here reaches the caller unchanged.
                if (loginUserCustomer.CloudTenant_Id != null)
                {
                    token.UpdateTenantListinoTable(loginUserCustomer.CloudTenant_Id, listinoChangedState);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void CheckBoxListino_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the request counters of the master page when it is the DIM MasterPage; another
        /// master, or none, is ignored.
        /// </summary>
        public void LoadRequestsCounters()
        {
            if (this.Master != null)
            {
                if (this.Master is velsaVex.DIM.MasterPage)
                {
                    ((velsaVex.DIM.MasterPage)this.Master).LoadRequestsCounters();
                }
            }
        }

        /// <summary>
        /// Opens the price-list popup for one brand row. The button's attributes give the brand,
        /// the customer, the state and, depending on the state, the brand management or pending
        /// request id. These go to the hidden fields, a new SessionGuid starts a fresh session
        /// slot, and the lists are loaded and stored under it.
        /// </summary>
        protected void EditBrandButton_Click1(object sender, EventArgs e)
        {
            if (!(sender is Button))
            {
                return;
            }

            Button button = (Button)sender;
            if (button.Attributes["IdBrand"] == null || button.Attributes["IdAnagraficaUser"] == null || button.Attributes["StatoBrand"] == null)
            {
                return;
            }

            Guid idBrand = Guid.Empty;
            Guid idUser = Guid.Empty;
            Guid idUserManager = Guid.Empty;
            Guid idRequestPendingBrand = Guid.Empty;
            BrandStateUser? stato = null;

            try
            {
                idBrand = new Guid(button.Attributes["IdBrand"]);
                idUser = new Guid(button.Attributes["IdAnagraficaUser"]);
                // Enum.Parse takes the state name from the markup attribute, such as "Pending". A
                // value that does not parse leaves the state null, and the handler returns below.
                stato = (BrandStateUser)Enum.Parse(typeof(BrandStateUser), button.Attributes["StatoBrand"]);

                if (stato == BrandStateUser.Attivo)
                {
                    idUserManager = new Guid(button.Attributes["IdBrandManagement"]);
                }

                if (stato == BrandStateUser.Pending)
                {
                    idRequestPendingBrand = new Guid(button.Attributes["IdRichiestaBrandToApprove"]);
                }
            }
            catch
            {
            }

            if (idBrand == Guid.Empty || idUser == Guid.Empty || !stato.HasValue)
            {
                return;
            }

            if (stato == BrandStateUser.Attivo)
            {
                // An active brand needs its management id; without it no popup is opened.
                if (idUserManager == Guid.Empty)
                {
                    return;
                }
            }

            // The hidden fields are set before the select below because ListsDataSource_Selecting
            // reads them to build the query.
            this.IdEditedObject.Value = idUser.ToString();
            this.IdEditedObject2.Value = idBrand.ToString();
            this.IdEditedObject3.Value = stato.ToString();
            // For non-Attivo states this stores the text of Guid.Empty, which the OK handler
            // parses back to empty and treats as no active request.
            this.IdEditedObject4.Value = idUserManager.ToString();
            this.IdEditedObject5.Value = idRequestPendingBrand.ToString();
            // A new Guid for each opening keys the session entries, so each popup works on its own
            // list and ClearValues removes exactly this one.
            this.SessionGuid.Value = Guid.NewGuid().ToString();

            // si carica la lista dei listini
            List<ListinoWithGrantRevoke> listini = (List<ListinoWithGrantRevoke>)this.ListsDataSource.Select();

            // The header check box starts checked when no list is revoked, which also holds for an
            // empty list.
            if (listini != null && !listini.Any(l => !l.Grant))
            {
                this.Session["SelectAllListini" + this.SessionGuid.Value] = true;
            }
            else
            {
                this.Session["SelectAllListini" + this.SessionGuid.Value] = false;
            }

            this.Session["Listino" + this.SessionGuid.Value] = listini;
            this.GridListini.DataSource = this.Session["Listino" + this.SessionGuid.Value];
            this.GridListini.DataBind();
            // The popup opens on this response; on later requests Page_Load rebinds its grid from
            // session.
            this.PopupListiniWindow.ShowOnPageLoad = true;
        }

        /// <summary>
        /// Caption for a brand row's edit button: Edit for an active brand, Add for NonAttivo and
        /// Pending, and null otherwise.
        /// </summary>
        public string GetButtonTextFromState(object Stato)
        {
            if (Stato == null)
            {
                return null;
            }

            if (Stato is BrandStateUser)
            {
                BrandStateUser stato = (BrandStateUser)Stato;

                if (stato == BrandStateUser.Attivo)
                {
                    return Resources.velsaVexResource.Edit;
                }
                else if (stato == BrandStateUser.NonAttivo)
                {
                    return Resources.velsaVexResource.Add;
                }
                else if (stato == BrandStateUser.Pending)
                {
                    return Resources.velsaVexResource.Add;
                }
            }

            return null;
        }

        /// <summary>
        /// Handles client callbacks on the lists grid. Two parts, "GrantListino|id" or
        /// "DeactivateListino|id", set or clear Grant on the entry with that list id. Three parts
        /// change Grant for every row currently visible in the grid, granting when the first part
        /// is "GrantListino" and revoking otherwise.
        /// </summary>
        protected void GridListini_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            if (this.Session["Listino" + this.SessionGuid.Value] is List<ListinoWithGrantRevoke>)
            {
                List<ListinoWithGrantRevoke> listini = (List<ListinoWithGrantRevoke>)this.Session["Listino" + this.SessionGuid.Value];
                if (e.Parameters == null)
                {
                    return;
                }

                string[] results = e.Parameters.Split(new char[] { '|' });

                if (results.Count() == 2)
                {
                    if (results[1] != string.Empty)
                    {
                        // Guid.Parse runs for each candidate entry, so a malformed id throws
                        // instead of matching nothing.
                        var listinoWithGrantRevoke = listini.Where(l => l.Listino != null).FirstOrDefault(l => l.Listino.Id == Guid.Parse(results[1]));
                        if (listinoWithGrantRevoke != null)
                        {
                            if (results[0] == "GrantListino")
                            {
                                listinoWithGrantRevoke.Grant = true;
                            }
                            else if (results[0] == "DeactivateListino")
                            {
                                listinoWithGrantRevoke.Grant = false;
                            }

                            // An unknown command word leaves Grant unchanged, but the list is
                            // still stored and rebound.
                            this.Session["Listino" + this.SessionGuid.Value] = listini;
                            this.GridListini.DataSource = listini;
                            this.GridListini.DataBind();
                        }
                    }
                }
                else if (results.Count() == 3)
                {
                    // Only the first part is read here; the other two parts are not used.
                    bool grant = results[0] == "GrantListino" ? true : false;
                    var keys = new List<ListinoSerializable>();

                    // Only visible rows are collected, so rows hidden by the grid's filter keep
                    // their flags. A row's single-field value is kept only when it is a
                    // ListinoSerializable.
                    for (int i = 0; i < GridListini.VisibleRowCount; i++)
                    {
                        var row = this.GridListini.GetRowValues(i, new string[] { "Id" });
                        if (row is ListinoSerializable)
                        {
                            keys.Add((ListinoSerializable)row);
                        }
                    }

                    if (listini != null && keys != null)
                    {
                        foreach (ListinoWithGrantRevoke l in listini)
                        {
                            // Entries whose list id is among the collected visible rows take the
                            // new flag.
                            var keyResult = keys.Where(k => k.Id == l.Listino.Id).Any();

                            if (keyResult)
                            {
                                l.Grant = grant;
                            }
                        }

                        this.Session["Listino" + this.SessionGuid.Value] = listini;
                        // The select-all state follows the bulk action, so CheckAllPriceLists_Load
                        // shows it after the rebind.
                        this.Session["SelectAllListini" + this.SessionGuid.Value] = grant;
                        this.GridListini.DataSource = listini;
                        this.GridListini.DataBind();
                    }
                }
            }
        }

        /// <summary>
        /// Wires each row's check box. If the box has no value yet, its posted state is loaded from
        /// the form, and its client handler passes the row's Id and new value to
        /// gridListini.SelectItem with the field name Grant.
        /// </summary>
        protected void CheckBoxListino_Load(object sender, EventArgs e)
        {
            var cbx = (DevExpress.Web.ASPxCheckBox)sender;
            if (cbx.Value == null)
            {
                ((IPostBackDataHandler)sender).LoadPostData(null, Request.Form);
            }
            var container = (GridViewDataItemTemplateContainer)cbx.NamingContainer;
            // String.Format writes the Id's text form into the script unquoted, as the first
            // argument of SelectItem.
            cbx.ClientSideEvents.CheckedChanged = String.Format("function(s, e){{ gridListini.SelectItem({0},s.GetValue(), 'Grant'); }}", DataBinder.Eval(container.DataItem, "Id"));
        }

        /// <summary>
        /// True for any BrandStateUser value, and false for null or any other type.
        /// </summary>
        public bool ShowIfLoginUser(object Stato)
        {
            if (Stato == null)
            {
                return false;
            }

            if (Stato is BrandStateUser)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the current culture name to the main grid's query.
        /// </summary>
        protected void LoginUsersAndBrandsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            e.InputParameters["lang"] = CultureInfo.CurrentCulture.Name;
        }

        /// <summary>
        /// Data rows get a fixed 10 pixel height. For group rows, the template image shows up.gif
        /// when the row is expanded and down.gif otherwise, and its click handler collapses or
        /// expands the detail row at the same visible index; for example, index 3 gets
        /// gridView.ExpandDetailRow(3).
        /// </summary>
        protected void GridView_HtmlRowCreated(object sender, DevExpress.Web.ASPxGridViewTableRowEventArgs e)
        {
            if (e.RowType == GridViewRowType.Data)
            {
                e.Row.Height = Unit.Pixel(10);
            }

            if (e.RowType == GridViewRowType.Group)
            {
                ASPxImage imgDetail = ((ASPxGridView)sender)
                    .FindGroupRowTemplateControl(e.VisibleIndex, "imgDetail") as ASPxImage;

                if (((ASPxGridView)sender).IsRowExpanded(e.VisibleIndex))
                {
                    // The image folder comes from the ImgRootRelativePath app setting; when the
                    // setting is missing, concatenation leaves only the file name.
                    imgDetail.ImageUrl = ConfigurationManager.AppSettings["ImgRootRelativePath"] + "up.gif";
                    imgDetail.ClientSideEvents.Click = "function(s, e) { gridView.CollapseDetailRow(" + e.VisibleIndex.ToString() + "); }";
                }
                else
                {
                    imgDetail.ImageUrl = ConfigurationManager.AppSettings["ImgRootRelativePath"] + "down.gif";
                    imgDetail.ClientSideEvents.Click = "function(s, e) { gridView.ExpandDetailRow(" + e.VisibleIndex.ToString() + "); }";
                }
            }
        }

        protected void GridView_DataBound(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only the Dranedex brand manager may group the main grid. For other logins GroupColumn is
        /// ungrouped and hidden and grouping is switched off. Any exception, such as a missing
        /// GroupColumn, is swallowed and the grid keeps its markup settings.
        /// </summary>
        protected void GridView_Load(object sender, EventArgs e)
        {
            try
            {
                if (this.Session[SessionDataKeys.Login] is velsaVex.Models.LoginUser)
                {
                    if (((velsaVex.Models.LoginUser)this.Session[SessionDataKeys.Login]).Tipo != velsaVex.Enums.TipoUser.BrandManagerDranedex)
                    {
                        ((GridViewDataColumn)this.GridView.Columns["GroupColumn"]).GroupIndex = -1;
                        ((GridViewDataColumn)this.GridView.Columns["GroupColumn"]).Visible = false;
                        this.GridView.SettingsBehavior.AllowGroup = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks up a resource string by name for the markup. If the lookup throws, the name itself
        /// is returned, while a name that is simply absent gives ResourceManager's null.
        /// </summary>
        public string GetResourceValue(string resourceName)
        {
            try
            {
                return Resources.velsaVexResource.ResourceManager.GetString(resourceName);
            }
            catch (Exception)
            {
            }

            return resourceName;
        }

        /// <summary>
        /// Sets the select-all box from the current popup's session flag and hooks its client
        /// change to grantAllModel with the checked state; without a stored flag the box keeps its
        /// default.
        /// </summary>
        protected void CheckAllPriceLists_Load(object sender, EventArgs e)
        {
            if (sender is ASPxCheckBox)
            {
                ASPxCheckBox checkBox = (ASPxCheckBox)sender;

                if (this.Session["SelectAllListini" + this.SessionGuid.Value] is bool)
                {
                    checkBox.Value = (bool)this.Session["SelectAllListini" + this.SessionGuid.Value];
                }

                checkBox.ClientSideEvents.CheckedChanged = string.Format("function(s, e){{ grantAllModel(s.GetChecked()); }}");
            }
        }

        /// <summary>
        /// Toggles a filter that hides expired lists in the popup. The lists are selected again
        /// through ListsDataSource, which reads the hidden fields, and when the filter is on, each
        /// list with a validity date before today is removed; lists without a date stay.
        /// </summary>
        protected void BtnFilter_Click(object sender, EventArgs e)
        {
            this.BtnFilter.Checked = !this.BtnFilter.Checked;

            List<ListinoWithGrantRevoke> listini = (List<ListinoWithGrantRevoke>)this.ListsDataSource.Select();

            if (this.BtnFilter.Checked)
            {
                // DateTime.Parse uses the current culture. A list valid through today is kept,
                // since only dates strictly before today are dropped.
                listini.RemoveAll(l => !string.IsNullOrEmpty(l.Listino.DataValidita) && DateTime.Parse(l.Listino.DataValidita) < DateTime.Today);
            }

            // Only the grid is rebound and the session list is not replaced, so the OK handler and
            // later rebinds in Page_Load still work on the full session list.
            this.GridListini.DataSource = listini;
            this.GridListini.DataBind();
        }
    }
}
