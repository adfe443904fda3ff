/*
 * Replaces one price list with another for every workgroup that holds the new list, and also backs
 * a brand tree list where users request brands or add freely downloadable brands. Page_PreInit can
 * sign a user in from query-string credentials and fill the session. Page_Init then reads that
 * session to set IsValidLicense, which the tree-list helpers check when deciding whether to show
 * buttons. ButtonSave_Click reads the two combo boxes and runs stored procedures in a fixed order
 * on two databases, then optionally removes the old list and mails affected users.
 * RequestBrand_Click either files a brand request for a manager or links a brand's price lists to
 * the user's workgroup. The session keys "LoggedUser", "UserId", "CambioPassword" and
 * "CloudTenantId" are the state these handlers share.
 */
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Http;
using System.Web.UI.WebControls;

namespace velsaVex.DIM
{
    /// <summary>
    /// Page class built on Administration.BaseClass; the protected control fields below are bound
    /// by the ASP.NET page framework to the controls of the same IDs in the markup.
    /// </summary>
    public class PricelistReplace : Administration.BaseClass
    {
        /// <summary>
        /// Selects the price list being replaced; its Value must convert to a string that parses as
        /// a Guid, or saving fails.
        /// </summary>
        protected DevExpress.Web.ASPxComboBox ComboBoxOldPricelist;
        /// <summary>
        /// Selects the replacing price list; its Guid is the one linked to workgroups and tenants
        /// during save.
        /// </summary>
        protected DevExpress.Web.ASPxComboBox ComboBoxNewPricelist;
        /// <summary>
        /// When checked, the save also removes the old list from brand management, its workgroups
        /// and the second database.
        /// </summary>
        protected DevExpress.Web.ASPxCheckBox CheckBoxClearReference;
        /// <summary>
        /// When checked, the save mails every user of the workgroups that hold the new list.
        /// </summary>
        protected DevExpress.Web.ASPxCheckBox CheckBoxSendMail;
        protected System.Web.UI.WebControls.Button ButtonSave;
        protected System.Web.UI.WebControls.ObjectDataSource PriceListDataSource;

        /// <summary>
        /// Starts as true and is only lowered in Page_Init, so a request with no LoginUser in
        /// session keeps the buttons' license gate open.
        /// </summary>
        public bool IsValidLicense = true;
        /// <summary>
        /// Runs in PreInit because ASP.NET only lets MasterPageFile be changed at this stage or
        /// earlier; the query-string sign-in below sets it.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            this.SetDimUserFromQueryParams();
        }

        /// <summary>
        /// Acts only when both userEmail and userApi query values are present and non-empty; with
        /// either one missing it returns without touching the session or the master page.
        /// </summary>
        public void SetDimUserFromQueryParams()
        {
            #region Cookie alternativo
            if (!String.IsNullOrEmpty(Request.QueryString["userEmail"]))
            {
                if (!String.IsNullOrEmpty(Request.QueryString["userApi"]))
                {
                    LoginController lc = new LoginController();
                    // The pair of query values is checked through FindByCredentials; a null result
                    // means no matching user.
                    LoginUser lu = lc.FindByCredentials(Request.QueryString["userEmail"], Request.QueryString["userApi"]);
                    if (lu != null)
                    {
                        // The second argument false makes the forms cookie last only for the
                        // browser session, not across restarts.
                        System.Web.Security.FormsAuthentication.SetAuthCookie(lu.LogName, false);
                        // These session keys are what Page_Init, RequestBrand_Click and
                        // ButtonSave_Click read later in the same and following requests.
                        Session["LoggedUser"] = lu;
                        Session["UserId"] = lu.Id;
                        Session["CambioPassword"] = lu.CambioPassword;
                        // A matched user gets the empty master page, and the early return skips
                        // the failure branch.
                        this.Page.MasterPageFile = "~/EmptyMasterPage.Master";
                        return;
                    }
                    else
                    {
                        // Credentials that match no user send the browser to the back-office login
                        // page built from the siteUrl app setting.
                        Response.Redirect(System.Configuration.ConfigurationManager.AppSettings["siteUrl"] + "/Backoffice/login.aspx");
                        this.Page.MasterPageFile = "~/EmptyMasterPage.Master";
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Computes the license gate from the session user and asks for a password change when the
        /// session flag says so.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (Session["LoggedUser"] != null)
            {
                if (Session["LoggedUser"] is LoginUser)
                {
                    LoginUser loginUser = (LoginUser)Session["LoggedUser"];

                    LicenseUserController luc = new LicenseUserController();


                    // All license records for the logged-in user, by user Id.
                    List<LicenseUser> licenses = luc.GetUserLicenseUsers(loginUser.Id);

                    // A null or empty list means no license, so every request button is hidden by
                    // IsRequestButtonVisible.
                    if (licenses == null || (licenses != null && licenses.Count == 0))
                    {
                        this.IsValidLicense = false;
                    }
                    else
                    {
                        // Valid when at least one license is Attiva or GracePeriod and either date
                        // is still in the future against local time. For example, an Attiva
                        // license with DataScadenza yesterday but ScadenzaTemporarySN next week
                        // still counts as valid.
                        this.IsValidLicense = licenses.Where(cc => (cc.Stato == Enums.StatoLicenza.Attiva || cc.Stato == Enums.StatoLicenza.GracePeriod) && ((cc.DataScadenza != null && cc.DataScadenza >= DateTime.Now) || (cc.ScadenzaTemporarySN != null && cc.ScadenzaTemporarySN >= DateTime.Now))).Any();
                    }
                }
            }
            // The change-password prompt is shown only when the master page is a
            // DIMEmptyMasterPage and the session flag is true; a missing flag skips it.
            if (Master is velsaVex.DIM.DIMEmptyMasterPage)
            {
                if (Session["CambioPassword"] != null)
                {
                    if (((bool)Session["CambioPassword"]))
                    {
                        ((velsaVex.DIM.DIMEmptyMasterPage)Master).ShowChangePassword();
                    }
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void GridBrand_DataBound(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles a brand button whose CommandName holds the brand Guid. Under-request brands get
        /// a new RichiestaBrand sent to a manager. Free-download brands have their price lists
        /// linked to the user's workgroup and tenant.
        /// </summary>
        protected void RequestBrand_Click(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button btn = (Button)sender;
                // The while loop is a single-pass block: every path ends in break or return, so
                // the breaks act as early exits and the body never repeats.
                while (sender != null)
                {
                    Guid? BrandId = null;
                    // A CommandName that is not a valid Guid leaves BrandId null, because the
                    // parse exception is swallowed; both null and Guid.Empty stop the handler
                    // silently.
                    try { BrandId = new Guid(btn.CommandName); } catch { }
                    if (BrandId == null) { break; }
                    if (BrandId == Guid.Empty) { break; }
                    // Without a session user the code skips straight to the final break and does
                    // nothing.
                    if (Session["LoggedUser"] != null)
                    {
                        LoginUser CurrentUser = ((LoginUser)Session["LoggedUser"]);
                        UserAnagraficaWorkgroupController controller = new UserAnagraficaWorkgroupController();
                        // The user's workgroup record is looked up by the current user's Id; its
                        // RifAnagrafica, RifWorkgroup and RifUser are all used further down.
                        UserAnagraficaWorkgroup uaw = controller.FindWorkgroupById(CurrentUser.Id);

                        if (uaw.RifAnagrafica != null)
                        {
                            if (uaw.RifAnagrafica.Indirizzi != null)
                            {
                                if (uaw.RifAnagrafica.Indirizzi.Count > 0)
                                {
                                    // The principal address must carry a country, because the
                                    // brand manager below is chosen per country; if none qualifies
                                    // the user gets an alert and nothing is saved.
                                    AnagraficaIndirizzo IndirizzoPrincipale = uaw.RifAnagrafica.Indirizzi.Where(cc => cc.RifCountry != null && cc.Type == TipoIndirizzo.Principale).FirstOrDefault();
                                    if (IndirizzoPrincipale == null)
                                    {
                                        // Messages reach the browser as a startup script that runs
                                        // alert with the resource text once the page renders.
                                        ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + Resources.velsaVexResource.CountryNotSetError + "');", true);
                                        break;
                                    }
                                    BrandManagementController brc = new BrandManagementController();
                                    BrandController bc = new BrandController();
                                    // A brand Id that matches no brand leaves br null, so neither
                                    // branch below runs and nothing happens.
                                    Brand br = bc.FindBrandById(BrandId ?? Guid.Empty);
                                    velsaVex.BLL.iQuoteCloudUtilsBLL iQCUB;
                                    List<Tuple<Guid, bool>> ListPartenza; 
                                    if (br != null)
                                    {
                                        // Under-request brands need a manager's approval, so a
                                        // RichiestaBrand is created instead of linking price lists
                                        // directly.
                                        if (br.Tipo_Condivisione == TipoCondivisioneBrand.UnderRequest)
                                        {
                                            // Looks for the brand's manager for the user's country
                                            // first, then falls back to FindBrandManagerApice when
                                            // no country manager exists.
                                            LoginUser LoginUserTo = brc.GetBrandManager(BrandId ?? Guid.Empty, IndirizzoPrincipale.RifCountry.Id);
                                            if (LoginUserTo == null)
                                            {
                                                LoginController lc = new LoginController();
                                                LoginUser loginUserAuth = lc.FindBrandManagerApice();
                                                if (loginUserAuth != null)
                                                {
                                                    LoginUserTo = loginUserAuth;
                                                }
                                            }
                                            // If no manager is found either way, no request is
                                            // made; control falls through to the free-download
                                            // check, which does not match this brand type, so the
                                            // handler ends with no message.
                                            if (LoginUserTo != null)
                                            {
                                                RichiestaBrandController rbc = new RichiestaBrandController();
                                                // Existing requests for this brand by this user
                                                // decide whether a new one may be sent.
                                                List<RichiestaBrand> Richieste = rbc.GetRequestsByBrandAndUser(BrandId ?? Guid.Empty, CurrentUser.Id, true);
                                                // With no earlier request, a new one is created with
                                                // a null Stato, which the branches below treat as
                                                // pending, and a UTC timestamp.
                                                if (Richieste == null || Richieste.Count == 0)
                                                {
                                                    RichiestaBrand Richiesta = new RichiestaBrand();
                                                    Richiesta.RifBrand = br;
                                                    Richiesta.RifManager = LoginUserTo;
                                                    Richiesta.RifUser = CurrentUser;
                                                    Richiesta.Stato = null;
                                                    Richiesta.Data_Richiesta = DateTime.UtcNow;
                                                    IHttpActionResult iha = rbc.PostRichiestaBrand(Guid.Empty, Richiesta);
                                                    // Success is judged by whether posting assigned an
                                                    // Id to the request object; an Id left at Guid.Empty
                                                    // shows the error alert and sends no mail.
                                                    if (Richiesta.Id == Guid.Empty)
                                                    {
                                                        ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.RequestError + "');", true); 
                                                        break;
                                                    }
                                                    ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.RequestSent + "');", true); 

                                                    // The manager is mailed only after the request was
                                                    // stored and the sent alert queued.
                                                    bool SendNewRequestMailSend = SendNewRequestMail(Richiesta, LoginUserTo, CurrentUser, uaw.RifAnagrafica);
                                                    break;
                                                }
                                                else if(Richieste.Where(cc => cc.Stato == StatoRichiesta.Accettato).Any())
                                                {
                                                    ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.RequestAlreadyAccepted + "');", true); 
                                                    break;
                                                }
                                                else if (Richieste.Where(cc => cc.Stato == null).FirstOrDefault() != null)
                                                {
                                                    ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.RequestAlreadyInPending + "');", true); 
                                                    break;
                                                }
                                                else if (!Richieste.Where(cc => cc.Stato == StatoRichiesta.Accettato).Any())
                                                {
                                                    RichiestaBrand Richiesta = new RichiestaBrand();
                                                    Richiesta.RifBrand = br;
                                                    Richiesta.RifManager = LoginUserTo;
                                                    Richiesta.RifUser = CurrentUser;
                                                    Richiesta.Stato = null;
                                                    Richiesta.Data_Richiesta = DateTime.UtcNow;
                                                    IHttpActionResult iha = rbc.PostRichiestaBrand(Guid.Empty, Richiesta);
                                                    if (Richiesta.Id == Guid.Empty)
                                                    {
                                                        ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.RequestError + "');", true);
                                                        break;
                                                    }
                                                    ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.RequestSent + "');", true);
                                                    bool SendNewRequestMailSend = SendNewRequestMail(Richiesta, LoginUserTo, CurrentUser, uaw.RifAnagrafica);
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // The helper and the list are created for every brand type;
                                    // the list is filled only by the free-download branch, so the
                                    // tenant-table update at the end runs only after lists were
                                    // linked.
                                    iQCUB = new velsaVex.BLL.iQuoteCloudUtilsBLL();
                                    ListPartenza = new List<Tuple<Guid, bool>>();

                                    // Free-download brands are added directly: each valid price
                                    // list is linked to the tenant and then to the user's
                                    // workgroup.
                                    if (br != null && br.Tipo_Condivisione == TipoCondivisioneBrand.FreeDownload)
                                    {
                                        if (uaw.RifWorkgroup != null)
                                        {
                                            WorkgroupTenantListinoController wtlc = new WorkgroupTenantListinoController();
                                            // A brand already assigned to the workgroup stops here
                                            // with an alert, so the same lists are not linked
                                            // twice.
                                            if (wtlc.IsAssigned(uaw.RifWorkgroup.Id, br.Id) == true)
                                            {
                                                ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.BrandAlreadyAdded + "');", true);
                                                break;
                                            }

                                            TenantListinoController tlc = new TenantListinoController();
                                            TenantController tc = new TenantController();
                                            ListinoController lc = new ListinoController();
                                            List<Listino> ListListino = new List<Listino>();
                                            // System-group brands collect price lists through the
                                            // group lookup; other brands use their own lists.
                                            if (br.Tipo == TipoBrand.SystemGroup)
                                            {
                                                ListListino = lc.GetListiniForGroup(br.Id);
                                            }
                                            else
                                            {
                                                ListListino = lc.GetListiniByBrand(br.Id);
                                            }
                                            if (ListListino != null)
                                            {
                                                // Cancelled lists and Dummy lists are never linked;
                                                // if the filter leaves nothing, no link is made and
                                                // no message is shown.
                                                ListListino = ListListino.Where(cc => cc.Status != Models.Stato.Cancellato && cc.TipoListino != TipoListino.Dummy).ToList();
                                            }
                                            if (ListListino != null)
                                            {
                                                if (ListListino.Count > 0)
                                                {
                                                    foreach (var listino in ListListino)
                                                    {
                                                        var tempListino = listino;

                                                        // The tenant is resolved on every iteration from the
                                                        // CloudTenantId session value, used as a
                                                        // description.
                                                        Tenant tenant = tc.FindTenantByDescription(Session["CloudTenantId"]?.ToString());

                                                        // An existing tenant-list link is reused; only a
                                                        // missing one is posted as new, so repeated adds do
                                                        // not duplicate it.
                                                        TenantListino tenantListino = tlc.FindTenantListinoByTenantAndListino(tenant.Id, tempListino.Id);
                                                        if (tenantListino == null)
                                                        {
                                                            tenantListino = new TenantListino();
                                                            tenantListino.Listino = tempListino;
                                                            tenantListino.Tenant = tenant;
                                                            IHttpActionResult _iHttpActionResult = tlc.PostTenantListino(Guid.Empty, tenantListino);
                                                        }

                                                        // Each linked list id is recorded with true and
                                                        // later passed to UpdateTenantListinoTable for the
                                                        // user's cloud tenant.
                                                        ListPartenza.Add(new Tuple<Guid, bool>(tenantListino.Listino.Id, true));

                                                        WorkgroupTenantListino workgroupTenantListino = new WorkgroupTenantListino()
                                                        {
                                                            TenantListino = tenantListino,
                                                            Workgroup = uaw.RifWorkgroup
                                                        };

                                                        // The workgroup link is what IsAssigned checks on
                                                        // the next click for this brand.
                                                        wtlc.PostWorkgroupTenantListino(Guid.Empty, workgroupTenantListino);

                                                        // A link left without an Id ends the handler with
                                                        // the error alert; the return also skips the
                                                        // tenant-table update for lists linked earlier in
                                                        // the loop.
                                                        if (workgroupTenantListino.Id == Guid.Empty)
                                                        {
                                                            ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.RequestError + "');", true); 
                                                            return;
                                                        }
                                                    }
                                                    // A single success alert is shown after all lists
                                                    // are linked, not one per list.
                                                    ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.BrandAdded + "');", true);
                                                }
                                            }
                                        }
                                    }
                                    // Only non-empty lists trigger the update, keyed by the
                                    // CloudTenant_Id of the workgroup's user.
                                    if (ListPartenza.Count > 0)
                                    {
                                        iQCUB.UpdateTenantListinoTable(uaw.RifUser.CloudTenant_Id, ListPartenza);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }

        #region Tree List
        /// <summary>
        /// Caption for the tree-list action button, taking untyped values from data binding. For
        /// any share type and state pair not listed, such as FreeDownload with Pending, it returns
        /// null.
        /// </summary>
        public string GetButtonText(object TipoCondivisione, object Stato)
        {
            if (TipoCondivisione is TipoCondivisioneBrand)
            {
                if (Stato is OfferteTestataBLL.BrandState)
                {
                    OfferteTestataBLL.BrandState State = (OfferteTestataBLL.BrandState)Stato;
                    TipoCondivisioneBrand Tipo = (TipoCondivisioneBrand)TipoCondivisione;
                    if (Tipo == TipoCondivisioneBrand.FreeDownload)
                    {
                        if (State == OfferteTestataBLL.BrandState.FreeDaScaricare)
                        {
                            return velsaVex.Resources.velsaVexResource.Add;
                        }
                        else if (State == OfferteTestataBLL.BrandState.FreeScaricato)
                        {
                            return velsaVex.Resources.velsaVexResource.AlreadyAdded;
                        }
                    }
                    else if (Tipo == TipoCondivisioneBrand.UnderRequest)
                    {
                        if (State == OfferteTestataBLL.BrandState.Accettato)
                        {
                            return velsaVex.Resources.velsaVexResource.AlreadyAdded;
                        }
                        else if (State == OfferteTestataBLL.BrandState.Richiedibile)
                        {
                            return velsaVex.Resources.velsaVexResource.Request;
                        }
                        else if (State == OfferteTestataBLL.BrandState.Rifiutato)
                        {
                            return velsaVex.Resources.velsaVexResource.SendAnotherRequest;
                        }
                        else if (State == OfferteTestataBLL.BrandState.Pending)
                        {
                            return Resources.velsaVexResource.Pending;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Visibility of the action button: any row is hidden when the license gate is closed.
        /// Otherwise only Rifiutato, Richiedibile and FreeDaScaricare show it; null, SenzaListini
        /// and non-BrandState values hide it.
        /// </summary>
        public bool IsRequestButtonVisible(object Stato)
        {
            if (!this.IsValidLicense)
            {
                return false;
            }
            if (Stato == null)
            {
                return false;
            }
            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState State = (OfferteTestataBLL.BrandState)Stato;
                if (State == OfferteTestataBLL.BrandState.Accettato)
                {
                    return false;
                }
                if (State == OfferteTestataBLL.BrandState.Rifiutato)
                {
                    return true;
                }
                if (State == OfferteTestataBLL.BrandState.Pending)
                {
                    return false;
                }
                if (State == OfferteTestataBLL.BrandState.Richiedibile)
                {
                    return true;
                }
                if (State == OfferteTestataBLL.BrandState.FreeDaScaricare)
                {
                    return true;
                }
                if (State == OfferteTestataBLL.BrandState.FreeScaricato)
                {
                    return (false);
                }
            }
            return false;
        }
        protected void treeList_HtmlRowPrepared(object sender, DevExpress.Web.ASPxTreeList.TreeListHtmlRowEventArgs e)
        {
            object x = e.GetValue("Stato");
            if (x != null)
            {
                if (x is OfferteTestataBLL.BrandState)
                {
                    OfferteTestataBLL.BrandState StatoEntry = (OfferteTestataBLL.BrandState)x;
                }
            }
        }

        /// <summary>
        /// The description is bold only for brands in the SenzaListini state; everything else,
        /// including null, stays normal.
        /// </summary>
        public bool IsDescrizioneBold(object Stato)
        {
            if (Stato == null)
            {
                return false;
            }
            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState State = (OfferteTestataBLL.BrandState)Stato;
                if (State == OfferteTestataBLL.BrandState.SenzaListini)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Localized label for a row state. Null and SenzaListini give an empty string, while a
        /// value that is not a BrandState is shown through its own ToString.
        /// </summary>
        public string StateFromResource(object Stato)
        {
            if (Stato == null)
            {
                return "";
            }
            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState State = (OfferteTestataBLL.BrandState)Stato;
                if (State == OfferteTestataBLL.BrandState.Accettato)
                {
                    return Resources.velsaVexResource.Accepted;
                }
                if (State == OfferteTestataBLL.BrandState.Rifiutato)
                {
                    return Resources.velsaVexResource.Refused;
                }
                if (State == OfferteTestataBLL.BrandState.Pending)
                {
                    return Resources.velsaVexResource.Pending;
                }
                if (State == OfferteTestataBLL.BrandState.Richiedibile)
                {
                    return Resources.velsaVexResource.Requestable;
                }
                if (State == OfferteTestataBLL.BrandState.FreeDaScaricare)
                {
                    return Resources.velsaVexResource.Available;
                }
                if (State == OfferteTestataBLL.BrandState.FreeScaricato)
                {
                    return Resources.velsaVexResource.Added;
                }
                if (State == OfferteTestataBLL.BrandState.SenzaListini)
                {
                    return "";
                }
            }
            return Stato.ToString();
        }

        /// <summary>
        /// Colour for the state label: green for accepted or added, red for refused, orange for
        /// pending, gray for no price lists, and black for null, requestable, available or any
        /// other value.
        /// </summary>
        public System.Drawing.Color StateColor(object Stato)
        {
            if (Stato == null)
            {
                return System.Drawing.Color.Black;
            }
            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState State = (OfferteTestataBLL.BrandState)Stato;
                if (State == OfferteTestataBLL.BrandState.Accettato)
                {
                    return System.Drawing.Color.Green;
                }
                if (State == OfferteTestataBLL.BrandState.Rifiutato)
                {
                    return System.Drawing.Color.Red;
                }
                if (State == OfferteTestataBLL.BrandState.Pending)
                {
                    return System.Drawing.Color.Orange;
                }
                if (State == OfferteTestataBLL.BrandState.Richiedibile)
                {
                    return System.Drawing.Color.Black;
                }
                if (State == OfferteTestataBLL.BrandState.FreeDaScaricare)
                {
                    return System.Drawing.Color.Black;
                }
                if (State == OfferteTestataBLL.BrandState.FreeScaricato)
                {
                    return System.Drawing.Color.Green;
                }
                if (State == OfferteTestataBLL.BrandState.SenzaListini)
                {
                    return System.Drawing.Color.Gray;
                }
            }
            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// The request date is shown for any non-null bound value, whatever its content.
        /// </summary>
        public bool DataRichiestaVisible(object DataRichiesta)
        {
            if (DataRichiesta == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds and sends the new-request mail to the manager. The brand label and the
        /// requester's company data fill resource format strings; the address parts come from the
        /// first entry in Indirizzi, which is not necessarily the principal one. A null anagrafica
        /// or address only blanks those placeholders, because string.Format renders null arguments
        /// as empty. Any exception, such as a null RifBrand, returns false.
        /// </summary>
        public bool SendNewRequestMail(RichiestaBrand Richiesta, LoginUser LoginUserTo, LoginUser LoginUserFrom, Anagrafica LoginUserFromAnagrafica)
        {
            try
            {
                //Manager
                string ToAddress = LoginUserTo.Email;
                string Subject = string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandSubject, Richiesta.RifBrand.Label, LoginUserFromAnagrafica?.Ragionesociale);
                string Body = string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody1, Richiesta.RifBrand.Label) +
                                string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody2, LoginUserFromAnagrafica?.Ragionesociale) +
                                string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody4, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Indirizzo) +
                                string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody5, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Localita) +
                                string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody6, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Provincia) +
                                string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody7, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Cap) +
                                string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody8, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.RifCountry?.Descrizione) +
                                string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody6_2, LoginUserFromAnagrafica?.Telefono) +
                                string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody7_2, LoginUserFromAnagrafica?.Email) +
                                string.Format(velsaVex.Resources.velsaVexResource.RequestNewBrandBody8_2, LoginUserFrom.CognomeNome) + 
                                string.Format(velsaVex.Resources.velsaVexResource.OffertaMailSignature1) + 
                                string.Format(velsaVex.Resources.velsaVexResource.OffertaMailSignature2);

                // The result of SendMail becomes this method's return value.
                return ArticleImport.CustomerLogger.SendMail(Body, Subject, ToAddress, true, false, true, null, null);
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Runs the replacement in a fixed order. The main database first links the new list and
        /// adds it to brand management. The second database then links it per tenant. Old-list
        /// removal follows only when CheckBoxClearReference is checked, and user mails only when
        /// CheckBoxSendMail is checked.
        /// </summary>
        protected void ButtonSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The session user is read without a null check; its Id is bound to the
                // brand-management calls below.
                LoginUser LoggedUser = (LoginUser)Session["LoggedUser"];

                Guid OldPricelistId = Guid.Empty;
                Guid NewPricelistId = Guid.Empty;

                // A missing combo value throws on ToString and an unparsable one throws here; both
                // are caught by the outer catch, which shows the SaveError alert.
                if (!Guid.TryParse(ComboBoxOldPricelist.Value.ToString(), out OldPricelistId))
                {
                    throw new Exception("OldPricelistId vuoto");
                }
                if (!Guid.TryParse(ComboBoxNewPricelist.Value.ToString(), out NewPricelistId))
                {
                    throw new Exception("NewPricelistId vuoto");
                }
                // The two main-database commands share one connection, which each command opens
                // and closes in turn.
                using (SqlConnection cnBBSection = new SqlConnection(ConfigurationManager.ConnectionStrings["velsaVexEntities"].ConnectionString))
                {
                    // Receives the new list id as @BrandId and the old list id as
                    // @RefLoginManagerId.
                    using (SqlCommand cmdBrandManagementWorkgroup = new SqlCommand("spInsertBrandManagementWorkgroup", cnBBSection))
                    {
                        cmdBrandManagementWorkgroup.CommandType = CommandType.StoredProcedure;
                        var pIDListProva = cmdBrandManagementWorkgroup.Parameters.Add("@BrandId", SqlDbType.UniqueIdentifier);
                        pIDListProva.Direction = ParameterDirection.Input;
                        pIDListProva.Value = NewPricelistId;
                        var pIntIDImportDefault = cmdBrandManagementWorkgroup.Parameters.Add("@RefLoginManagerId", SqlDbType.UniqueIdentifier);
                        pIntIDImportDefault.Direction = ParameterDirection.Input;
                        pIntIDImportDefault.Value = OldPricelistId;
                        // The timeout is in seconds, so each stored procedure may run for up to
                        // ten minutes.
                        cmdBrandManagementWorkgroup.CommandTimeout = 600;
                        cnBBSection.Open();
                        try
                        {
                            int brand_management_spResult = cmdBrandManagementWorkgroup.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            DataExchangeWriteLog log = new DataExchangeWriteLog()
                            {
                                ErrorID = 5804,
                                ErrorMessage = ex.Message
                            };
                            log.WriteLogEntry();
                            // A failed procedure is logged and ends the save without an alert or
                            // redirect; every later step is skipped.
                            return;
                        }
                        finally
                        {
                            // Closing here lets the next command call Open on the same connection,
                            // since opening a connection that is already open throws
                            // InvalidOperationException.
                            cnBBSection.Close();
                        }
                    }

                    // Adds the new list to brand management for the logged-in user with
                    // RuleOperation Add.
                    using (SqlCommand cmdBrandManagement = new SqlCommand("spSaveBrandManagement", cnBBSection))
                    {
                        cmdBrandManagement.CommandType = CommandType.StoredProcedure;
                        var pIDListProva = cmdBrandManagement.Parameters.Add("@IdBrand", SqlDbType.UniqueIdentifier);
                        pIDListProva.Direction = ParameterDirection.Input;
                        pIDListProva.Value = NewPricelistId;
                        var pIntIDImportDefault = cmdBrandManagement.Parameters.Add("@IdRifLogin", SqlDbType.UniqueIdentifier);
                        pIntIDImportDefault.Direction = ParameterDirection.Input;
                        pIntIDImportDefault.Value = LoggedUser.Id;
                        var pRuleOperation = cmdBrandManagement.Parameters.Add("@RuleOperation", SqlDbType.Int);
                        pRuleOperation.Direction = ParameterDirection.Input;
                        pRuleOperation.Value = BrandManagerOperation.Add;
                        cmdBrandManagement.CommandTimeout = 600;
                        cnBBSection.Open();
                        try
                        {
                            int brand_management_spResult = cmdBrandManagement.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            DataExchangeWriteLog log = new DataExchangeWriteLog()
                            {
                                ErrorID = 5804,
                                ErrorMessage = ex.Message
                            };
                            log.WriteLogEntry();
                            return;
                        }
                        finally
                        {
                            cnBBSection.Close();
                        }
                    }
                }
                // Woprkgroup da replicare
                WorkgroupTenantListinoController wtlc = new WorkgroupTenantListinoController();
                // Workgroup ids that hold the new list, despite the local name; the same list is
                // reused for the mail recipients further down.
                List<Guid> ListPricelistId = wtlc.GetWorkgroupIdsByListino(NewPricelistId);
                wtlc.Dispose();
                UserAnagraficaWorkgroupController uawc = new UserAnagraficaWorkgroupController();
                // Tenant ids for those workgroups; each one gets its own call on the second
                // database.
                List<Guid> ListUserId = uawc.GetTenantIdsByWorkgroups(ListPricelistId);
                uawc.Dispose();

                // Second database: the command is prepared once, @BrandId stays fixed and
                // @CloudUserId changes per tenant.
                using (SqlConnection cnBBSectionImportIX = new SqlConnection(ConfigurationManager.ConnectionStrings["iQuoteCloudSynchroEntities"].ConnectionString))
                {
                    using (SqlCommand cmdBrandManagementWorkgroupCloud = new SqlCommand("SpInsertMulitpleWorkgroupTenantListinoCloud", cnBBSectionImportIX))
                    {
                        cmdBrandManagementWorkgroupCloud.CommandType = CommandType.StoredProcedure;
                        var pIDListProva = cmdBrandManagementWorkgroupCloud.Parameters.Add("@BrandId", SqlDbType.UniqueIdentifier);
                        pIDListProva.Direction = ParameterDirection.Input;
                        pIDListProva.Value = NewPricelistId;
                        var pIntIDImportDefault = cmdBrandManagementWorkgroupCloud.Parameters.Add("@CloudUserId", SqlDbType.UniqueIdentifier);
                        cmdBrandManagementWorkgroupCloud.CommandTimeout = 600;
                        cnBBSectionImportIX.Open();
                        cmdBrandManagementWorkgroupCloud.Prepare();
                        foreach (Guid sku in ListUserId)
                        {
                            try
                            {
                                pIntIDImportDefault.Direction = ParameterDirection.Input;
                                // Rebuilding the Guid from its string yields the same value that
                                // ListUserId holds.
                                pIntIDImportDefault.SqlValue = new Guid(sku.ToString());
                                cmdBrandManagementWorkgroupCloud.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                DataExchangeWriteLog log = new DataExchangeWriteLog()
                                {
                                    ErrorID = 5806,
                                    ErrorMessage = ex.Message
                                };
                                log.WriteLogEntry();
                                // The first failing tenant logs the error and ends the save.
                                // Tenants already processed keep their rows, and the using blocks
                                // still dispose the connection.
                                return;
                            }
                        }
                        // With no tenant ids the loop runs zero times, and the connection is just
                        // opened and closed.
                        cnBBSectionImportIX.Close();
                    }
                }
                // Clearing the old reference runs in reverse of the add: remove from brand
                // management, remove its workgroup links, then delete its links on the second
                // database.
                if (CheckBoxClearReference.Checked == true)
                {
                    using (SqlConnection cnBBSection = new SqlConnection(ConfigurationManager.ConnectionStrings["velsaVexEntities"].ConnectionString))
                    {
                        using (SqlCommand cmdBrandManagement = new SqlCommand("spSaveBrandManagement", cnBBSection))
                        {
                            cmdBrandManagement.CommandType = CommandType.StoredProcedure;
                            var pIDListProva = cmdBrandManagement.Parameters.Add("@IdBrand", SqlDbType.UniqueIdentifier);
                            pIDListProva.Direction = ParameterDirection.Input;
                            pIDListProva.Value = OldPricelistId;
                            var pIntIDImportDefault = cmdBrandManagement.Parameters.Add("@IdRifLogin", SqlDbType.UniqueIdentifier);
                            pIntIDImportDefault.Direction = ParameterDirection.Input;
                            pIntIDImportDefault.Value = LoggedUser.Id;
                            var pRuleOperation = cmdBrandManagement.Parameters.Add("@RuleOperation", SqlDbType.Int);
                            pRuleOperation.Direction = ParameterDirection.Input;
                            // The same procedure used for adding is called with RuleOperation
                            // Remove and the old list id.
                            pRuleOperation.Value = BrandManagerOperation.Remove;
                            cmdBrandManagement.CommandTimeout = 600;
                            cnBBSection.Open();
                            try
                            {
                                cmdBrandManagement.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                DataExchangeWriteLog log = new DataExchangeWriteLog()
                                {
                                    ErrorID = 5804,
                                    ErrorMessage = ex.Message
                                };
                                log.WriteLogEntry();
                                return;
                            }
                            finally
                            {
                                cnBBSection.Close();
                            }
                        }

                        // Removes the old list's workgroup links, taking only its id.
                        using (SqlCommand cmdBrandManagementWorkgroup = new SqlCommand("spRemoveBrandManagementWorkgroup", cnBBSection))
                        {
                            cmdBrandManagementWorkgroup.CommandType = CommandType.StoredProcedure;
                            var pIDListProva = cmdBrandManagementWorkgroup.Parameters.Add("@BrandId", SqlDbType.UniqueIdentifier);
                            pIDListProva.Direction = ParameterDirection.Input;
                            pIDListProva.Value = OldPricelistId;
                            cmdBrandManagementWorkgroup.CommandTimeout = 600;
                            cnBBSection.Open();
                            try
                            {
                                int brand_management_spResult = cmdBrandManagementWorkgroup.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                DataExchangeWriteLog log = new DataExchangeWriteLog()
                                {
                                    ErrorID = 5804,
                                    ErrorMessage = ex.Message
                                };
                                log.WriteLogEntry();
                                return;
                            }
                            finally
                            {
                                cnBBSection.Close();
                            }
                        }
                    }
                    using (SqlConnection cnBBSectionImportIX = new SqlConnection(ConfigurationManager.ConnectionStrings["iQuoteCloudSynchroEntities"].ConnectionString))
                    {
                        // Drops the old list's workgroup-tenant links on the second database in
                        // one call rather than per tenant.
                        using (SqlCommand cmdBrandManagementWorkgroupCloud = new SqlCommand("SpDeleteMultipleWorkgroupTenantListinoCloud", cnBBSectionImportIX))
                        {
                            cmdBrandManagementWorkgroupCloud.CommandType = CommandType.StoredProcedure;
                            var pIDListProva = cmdBrandManagementWorkgroupCloud.Parameters.Add("@BrandId", SqlDbType.UniqueIdentifier);
                            pIDListProva.Direction = ParameterDirection.Input;
                            pIDListProva.Value = OldPricelistId;
                            cmdBrandManagementWorkgroupCloud.CommandTimeout = 600;
                            cnBBSectionImportIX.Open();
                            try
                            {
                                cmdBrandManagementWorkgroupCloud.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                DataExchangeWriteLog log = new DataExchangeWriteLog()
                                {
                                    ErrorID = 5806,
                                    ErrorMessage = ex.Message
                                };
                                log.WriteLogEntry();
                                return;
                            }
                            finally
                            {
                                cnBBSectionImportIX.Close();
                            }
                        }
                    }
                }
                // Recipients are all users of the workgroups found earlier, so the mail reaches
                // those who now hold the new list.
                if (CheckBoxSendMail.Checked == true)
                {
                    // User da informare via mail
                    UserAnagraficaWorkgroupController usercontroller = new UserAnagraficaWorkgroupController();
                    List<LoginUser> ListLoginUser = usercontroller.GetUsersByWorkgroups(ListPricelistId);
                    usercontroller.Dispose();
                    ListinoController listinoController = new ListinoController();
                    // Both lists are loaded with their brand, because the mail text uses the old
                    // list's brand label.
                    Listino OldListino = listinoController.GetListinoWithBrandById(OldPricelistId);
                    Listino NewListino = listinoController.GetListinoWithBrandById(NewPricelistId);
                    listinoController.Dispose();
                    SendMailInformListinoChange(ListLoginUser, OldListino, NewListino);
                }

                // On success the page reloads with a GET to the same URL, so a browser refresh
                // does not post the save again.
                Response.Redirect(Request.RawUrl);
            }
            catch(Exception)
            {
                // Any exception not handled by the inner catches lands here and shows the
                // SaveError alert instead of an error page.
                ClientScript.RegisterStartupScript(GetType(), "alert", "alert('" + velsaVex.Resources.velsaVexResource.SaveError + "');", true);
            }
        }

        /// <summary>
        /// Sends one mail per user. The resource named PricelistInformUserBody is the body format
        /// despite the local variable name, filled with the user's name, old list description, old
        /// brand label and new list description. PricelistInformUserSubject is the subject.
        /// </summary>
        private void SendMailInformListinoChange(List<LoginUser> ListLoginUser, Listino OldListino, Listino NewListino)
        {
            string Subject = Resources.velsaVexResource.PricelistInformUserBody;
            foreach(var tempUser in ListLoginUser)
            {
                // Each send is independent and its result is not checked, so one failed address
                // does not stop the rest.
                ArticleImport.CustomerLogger.SendMail(string.Format(Subject, tempUser.CognomeNome, OldListino.Descrizione, OldListino.RifIdBrand.Label, NewListino.Descrizione), Resources.velsaVexResource.PricelistInformUserSubject, tempUser.Email, true, false, false, null, null);
            }
        }
    }
}
