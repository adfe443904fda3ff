/*
 * Code-behind for a page that lists brands in a DevExpress tree list and lets the logged-in user
 * either file an access request for a restricted brand or attach a freely shared brand's price
 * lists to their tenant and workgroup. Page_PreInit can sign a user in from the UserName and
 * Password query parameters and store them in Session, and Page_Init then reads that session user
 * to compute IsValidLicense. RequestBrand_Click takes the brand id from the clicked button's
 * CommandName, runs the request or add flow, alerts the outcome through a startup script and
 * rebinds the tree. The public helpers map a row's boxed BrandState to a button label, visibility,
 * text, colour and boldness. IsRequestButtonVisible depends on IsValidLicense, so Page_Init has to
 * run before the rows are bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using velsaVex.Controllers;
using velsaVex.Models;
using velsaVex.Administration;
using DevExpress.Web;
using System.Data;
using velsaVex.BLL;
using velsaVex.Enums;
using DevExpress.Web.ASPxTreeList;
using System.Configuration;
using System.Drawing;
using ArticleImport;

namespace velsaVex.DIM
{
    /// <summary>
    /// Page class whose protected fields are the page's server controls and whose public helpers
    /// take loosely typed row values (object), so each helper type-checks before casting.
    /// </summary>
    public class BrandPage : BaseClass
    {
        /// <summary>
        /// Search box text, read by both GetCellText and IteratorRecursive; an empty box matches
        /// everything.
        /// </summary>
        protected ASPxTextBox searchTxt;
        protected Button searchBtn2;
        /// <summary>
        /// Brand tree, walked by the search and rebound by ReloadBrands.
        /// </summary>
        protected DevExpress.Web.ASPxTreeList.ASPxTreeList treeList;
        protected ObjectDataSource BrandDataSource;

        /// <summary>
        /// Starts as true and is lowered only in Page_Init when a LoginUser is in Session, so with
        /// no session user every licence check passes.
        /// </summary>
        public bool IsValidLicense = true;
        /// <summary>
        /// ASP.NET only allows MasterPageFile to be changed in PreInit or earlier, which is why the
        /// query-string login, and the master page switch that goes with it, happen here.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            SetDimUserFromQueryParams();
        }
        /// <summary>
        /// Does nothing unless both UserName and Password query values are non-empty; in that case
        /// any existing session user is left as it is.
        /// </summary>
        public void SetDimUserFromQueryParams()
        {
            if (!String.IsNullOrEmpty(Request.QueryString["UserName"]))
            {
                if (!String.IsNullOrEmpty(Request.QueryString["Password"]))
                {

                    LoginController LC = new LoginController();
                    // A null result means the credentials matched no user and leads to the
                    // redirect branch.
                    LoginUser U = LC.FindByCredentials(Request.QueryString["UserName"], Request.QueryString["Password"]);
                    if (U != null)
                    {
                            
                        // The false argument makes the forms-auth cookie non-persistent, so it
                        // lasts only for the browser session.
                        FormsAuthentication.SetAuthCookie(U.LogName, false);
                        // These three session keys are read later by Page_Init (licence and
                        // password-change prompt) and RequestBrand_Click (the requesting user).
                        Session["LoggedUser"] = U;
                        Session["IDLoginUserCorrente"] = U.Id;
                        Session["CambioPassword"] = U.CambioPassword;

                        this.Page.MasterPageFile = "~/DIM/DimMp.Master";
                    }
                    else
                    {
                        // The LoginURL app setting gets "?message=loginerror" appended, so the
                        // login page can show the failure.
                        string LoginURL = ConfigurationManager.AppSettings["LoginURL"] + "?message=loginerror";
                        Response.Redirect(LoginURL);
                        this.Page.MasterPageFile = "~/DIM/DimMp.Master";
                    }

                }
            }
        }

        /// <summary>
        /// Derives IsValidLicense from the session user's licences and shows the change-password
        /// prompt when the session flag asks for it.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (Session["LoggedUser"] != null)
            {
                if (Session["LoggedUser"] is LoginUser)
                {
                    LoginUser loginUser = (LoginUser)Session["LoggedUser"];

                    LicenseUserController LUC = new LicenseUserController();
                    List<LicenseUser> LusersLite = LUC.GetUserLicenseUsers(loginUser.Id);

                    // No licence list, or an empty one, counts as no licence at all.
                    if (LusersLite == null || (LusersLite != null && LusersLite.Count == 0))
                    { IsValidLicense = false; } //lid non valida per agent
                    else
                    {
                        // A licence counts if it is Attiva or GracePeriod and at least one of its
                        // two expiry dates is set and not yet past in local time; for example, an
                        // Attiva licence with DataScadenza yesterday but ScadenzaTemporarySN
                        // tomorrow still makes the flag true.
                        IsValidLicense = LusersLite.Where(x=>(x.Stato == StatoLicenza.Attiva || x.Stato == StatoLicenza.GracePeriod) && ((x.DataScadenza != null && x.DataScadenza >= DateTime.Now) || (x.ScadenzaTemporarySN != null && x.ScadenzaTemporarySN >= DateTime.Now))).Any();
                    }
                }
            }

            // The prompt is shown only under the DIMEmptyMasterPage master and only when the
            // CambioPassword flag stored at login is true.
            if (this.Master is DIMEmptyMasterPage)
            {
                if (Session["CambioPassword"] != null)
                {
                    if ((bool)Session["CambioPassword"])
                    {
                        ((DIMEmptyMasterPage)this.Master).ShowChangePassword();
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
        /// Click handler for each row's action button. The target brand's Guid is read from the
        /// button's CommandName, and the user's principal address country picks the brand manager
        /// who receives a request. Restricted (UnderRequest) brands get a new RichiestaBrand plus a
        /// notification mail. Free brands get their price lists linked to the tenant and the user's
        /// workgroup. Every outcome is reported to the browser as a JavaScript alert.
        /// </summary>
        protected void RequestBrand_Click(object sender, EventArgs e)
        {
            if ((sender is Button) == false)
            {
                return;
            }

            Button B = (Button)sender;

            Guid? BrandId_NEW = null;
            try
            {
                // The Guid constructor throws on a missing or malformed CommandName; the empty
                // catch leaves the id null so the check below returns quietly.
                BrandId_NEW = new Guid(B.CommandName);
            }
            catch
            {

            }
            if (BrandId_NEW == null || BrandId_NEW == Guid.Empty)
            {
                return;
            }

            if (Session["LoggedUser"] != null)
            {
                LoginUser loginUser = (LoginUser)Session["LoggedUser"];

                UserAnagraficaWorkgroupController UAWG_Controller = new UserAnagraficaWorkgroupController();
                // The workgroup record carries both the user's registry data (RifAnagrafica, with
                // addresses) and the workgroup used by the free-brand path.
                UserAnagraficaWorkgroup UserAnag = UAWG_Controller.FindWorkgroupById(loginUser.Id);

                if (UserAnag.RifAnagrafica != null)
                {

                    if (UserAnag.RifAnagrafica.Indirizzi != null)
                    {

                        if (UserAnag.RifAnagrafica.Indirizzi.Count > 0)
                        {
                            // Needs a principal address that has a country; without one the user
                            // gets CountryNotSetError and neither the request path nor the free
                            // path runs.
                            AnagraficaIndirizzo AI = UserAnag.RifAnagrafica.Indirizzi.Where(x => x.RifCountry != null && x.Type == TipoIndirizzo.Principale).FirstOrDefault();
                            if (AI == null)
                            {
                                ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.CountryNotSetError + "');</script>", false);
                                return;
                            }
                            BrandManagementController BMController = new BrandManagementController();
                            BrandController B_C = new BrandController();
                            Models.Brand Brand = B_C.FindBrandById(BrandId_NEW != null ? BrandId_NEW.GetValueOrDefault() : Guid.Empty);

                            if (Brand != null)
                            {
                                // Request path for restricted brands. If no manager can be found,
                                // it ends without a message and execution drops to the free-brand
                                // block, which then does nothing because the brand is not Free.
                                if (Brand.Tipo_Condivisione == TipoCondivisioneBrand.UnderRequest)
                                {

                                    Country Nazione = AI.RifCountry;
                                    // Looks up the manager for this brand in the user's country;
                                    // when there is none, the manager found by
                                    // FindBrandManagerApice stands in.
                                    LoginUser RichiestoDa = BMController.GetBrandManager(BrandId_NEW != null ? BrandId_NEW.GetValueOrDefault() : Guid.Empty, Nazione.Id);
                                    if (RichiestoDa == null)
                                    {
                                        LoginController LController = new LoginController();
                                        LoginUser admin = LController.FindBrandManagerApice();
                                        if (admin != null)
                                        {
                                            RichiestoDa = admin;
                                        }
                                    }

                                    if (RichiestoDa != null)
                                    {

                                        RichiestaBrandController RBController = new RichiestaBrandController();
                                        // Earlier requests by this user for this brand decide
                                        // below whether a new request may be filed.
                                        List<RichiestaBrand> Richieste = RBController.GetRequestsByBrandAndUser(BrandId_NEW != null ? BrandId_NEW.GetValueOrDefault() : Guid.Empty, loginUser.Id, true);
                                        // First request for this brand. A null Stato marks the
                                        // request as pending, which is the same null that the
                                        // pending check below looks for.
                                        if (Richieste == null || Richieste.Count == 0)
                                        {
                                            RichiestaBrand RB = new RichiestaBrand();
                                            RB.RifBrand = Brand;
                                            RB.RifManager = RichiestoDa;
                                            RB.RifUser = loginUser;
                                            RB.Stato = null;
                                            // Request time is stored in UTC.
                                            RB.Data_Richiesta = DateTime.UtcNow;

                                            var v = RBController.PostRichiestaBrand(Guid.Empty, RB);
                                            // Success is judged by whether the posted entity's Id
                                            // is still Guid.Empty afterwards; the returned value v
                                            // is not inspected.
                                            if (RB.Id == Guid.Empty)
                                            {
                                                ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.RequestError + "');</script>", false);
                                                return;
                                            }
                                            else
                                            {
                                                ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.RequestSent + "');</script>", false);
                                                // The RequestSent alert is already registered at
                                                // this point, so a mail failure (false from
                                                // SendNewRequestMail) does not change what the user
                                                // is told.
                                                var vm = SendNewRequestMail(RB, RichiestoDa, loginUser, UserAnag.RifAnagrafica);
                                                // Rebinds the tree so the row shows its new state
                                                // straight away.
                                                ReloadBrands();
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            // Checks run in order: an accepted request wins, then
                                            // a pending (null) one. For example, a history of
                                            // [Rifiutato, null] gives RequestAlreadyInPending,
                                            // while [Rifiutato] alone falls through and files a
                                            // new request.
                                            if (Richieste.Where(x => x.Stato == StatoRichiesta.Accettato).Any())
                                            {
                                                ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.RequestAlreadyAccepted + "');</script>", false);
                                                return;
                                            }
                                            else if (Richieste.Where(x => x.Stato == null).FirstOrDefault() != null)
                                            {
                                                ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.RequestAlreadyInPending + "');</script>", false);
                                                return;
                                            }
                                            else if (Richieste.Where(x => x.Stato != StatoRichiesta.Accettato).Any())
                                            {
                                                RichiestaBrand RB = new RichiestaBrand();
                                                RB.RifBrand = Brand;
                                                RB.RifManager = RichiestoDa;
                                                RB.RifUser = loginUser;
                                                RB.Stato = null;
                                                RB.Data_Richiesta = DateTime.UtcNow;

                                                var v = RBController.PostRichiestaBrand(Guid.Empty, RB);
                                                if (RB.Id == Guid.Empty)
                                                {
                                                    ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.RequestError + "');</script>", false);
                                                    return;
                                                }
                                                else
                                                {
                                                    ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.RequestSent + "');</script>", false);
                                                    var vm = SendNewRequestMail(RB, RichiestoDa, loginUser, UserAnag.RifAnagrafica);
                                                    ReloadBrands();
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Reached for Free brands, and for restricted brands that found no
                            // manager or a null Brand; only the Free check below leads to any
                            // work.
                            iQuoteCloudUtilsBLL iQuoteCloudUtilsBLLObj = new iQuoteCloudUtilsBLL();

                            // Collects each linked price-list id with a visible flag of true, for
                            // the cloud tenant table update at the end.
                            List<Tuple<Guid, bool>> ListinoId_IsVisible = new List<Tuple<Guid, bool>>();

                            if (Brand != null && Brand.Tipo_Condivisione == TipoCondivisioneBrand.Free)
                            {
                                if (UserAnag.RifWorkgroup != null)
                                {
                                    WorkgroupTenantListinoController WTLC = new WorkgroupTenantListinoController();

                                    // A brand already assigned to the workgroup is reported as
                                    // BrandAlreadyAdded and nothing is linked again.
                                    if (WTLC.IsAssigned(UserAnag.RifWorkgroup.Id, Brand.Id))
                                    {
                                        ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.BrandAlreadyAdded + "');</script>", false);
                                        return;
                                    }
                                    TenantListinoController TLinoController = new TenantListinoController();
                                    TenantController T_Controller = new TenantController();

                                    ListinoController LController = new ListinoController();

                                    List<Listino> Listini = new List<Listino>();

                                    // A brand whose Tipo is SystemGroup loads price lists by
                                    // group. A null Tipo becomes the enum default and takes the
                                    // by-brand lookup unless that default is SystemGroup.
                                    if (Brand.Tipo.GetValueOrDefault() == TipoBrand.SystemGroup)
                                    {
                                        Listini = LController.GetListiniForGroup(Brand.Id);
                                    }
                                    else
                                    {
                                        Listini = LController.GetListiniByBrand(Brand.Id);
                                    }


                                    if (Listini != null)
                                    {
                                        // Cancelled and Dummy price lists are dropped, so a brand
                                        // that has only those adds nothing and shows no alert.
                                        Listini = Listini.Where(x => x.Status != Stato.Cancellato && x.TipoListino != TipoListino.Dummy).ToList();
                                    }
                                    if (Listini != null)
                                    {
                                        if (Listini.Count > 0)
                                        {
                                            foreach (Listino L in Listini)
                                            {
                                                // The tenant is resolved from the TenantCodeCorrente
                                                // session value, which is matched as a description,
                                                // and this lookup is repeated for every price list.
                                                Tenant MyTenant = T_Controller.FindTenantByDescription(Session["TenantCodeCorrente"]?.ToString());
                                                TenantListino TL = TLinoController.FindTenantListinoByTenantAndListino(MyTenant.Id, L.Id);
                                                // An existing tenant–price-list link is reused; one
                                                // is created only when missing.
                                                if (TL == null)
                                                {
                                                    TL = new TenantListino();
                                                    TL.Listino = L;
                                                    TL.Tenant = MyTenant;

                                                    var v = TLinoController.PostTenantListino(Guid.Empty, TL);
                                                }

                                                // TL.Listino.Id is the same id as L.Id in both
                                                // branches, since a new TL is given L.
                                                ListinoId_IsVisible.Add(new Tuple<Guid, bool>(TL.Listino.Id, true));

                                                WorkgroupTenantListino NEW_WTL = new WorkgroupTenantListino();
                                                NEW_WTL.TenantListino = TL;
                                                NEW_WTL.Workgroup = UserAnag.RifWorkgroup;

                                                // A workgroup link is posted for each price list. A
                                                // failure returns at once, leaving links made for
                                                // earlier price lists in place and skipping the
                                                // cloud tenant table update below.
                                                var vc = WTLC.PostWorkgroupTenantListino(Guid.Empty, NEW_WTL);
                                                if (NEW_WTL.Id == Guid.Empty)
                                                {
                                                    ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.RequestError + "');</script>", false);
                                                    return;
                                                }

                                            }

                                            // Shown once, after every price list has been linked.
                                            ClientScript.RegisterStartupScript(this.GetType(), "alertMessageConfirmation", "<script language='javascript'>alert('" + Resources.velsaVexResource.BrandAdded + "');</script>", false);

                                            ReloadBrands();

                                        }
                                    }



                                    // Runs only when at least one price list was linked, passing
                                    // the user's CloudTenant_Id together with the collected ids.
                                    if (ListinoId_IsVisible.Count > 0)
                                    {
                                        iQuoteCloudUtilsBLLObj.UpdateTenantListinoTable(UserAnag.RifUser.CloudTenant_Id,
                                                                            ListinoId_IsVisible
                                                                           );
                                    }

                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Picks the action button label from the brand's sharing type and row state. It returns
        /// null for unmatched pairs (for example Free with Accettato, or UnderRequest with
        /// FreeScaricato) or when either argument has the wrong type.
        /// </summary>
        public string GetButtonText(object TipoCondivisione, object Stato)
        {
            if (TipoCondivisione is TipoCondivisioneBrand)
            {
                if (Stato is OfferteTestataBLL.BrandState)
                {
                    OfferteTestataBLL.BrandState MyStato = (OfferteTestataBLL.BrandState)Stato;
                    TipoCondivisioneBrand MyTipoCondivisione = (TipoCondivisioneBrand)TipoCondivisione;

                    if (MyTipoCondivisione == TipoCondivisioneBrand.Free)
                    {
                        if (MyStato == OfferteTestataBLL.BrandState.FreeDaScaricare)
                        {
                            return Resources.velsaVexResource.Add;
                        }
                        else if (MyStato == OfferteTestataBLL.BrandState.FreeScaricato)
                        {
                            return Resources.velsaVexResource.AlreadyAdded;
                        }
                    }
                    if (MyTipoCondivisione == TipoCondivisioneBrand.UnderRequest)
                    {
                        if (MyStato == OfferteTestataBLL.BrandState.Accettato)
                        {
                            return Resources.velsaVexResource.AlreadyAdded;
                        }
                        else if (MyStato == OfferteTestataBLL.BrandState.UnderRequest)
                        {
                            return Resources.velsaVexResource.Request;
                        }
                        else if (MyStato == OfferteTestataBLL.BrandState.Rifiutato)
                        {
                            return Resources.velsaVexResource.SendAnotherRequest;
                        }
                        else if (MyStato == OfferteTestataBLL.BrandState.Pending)
                        {
                            return Resources.velsaVexResource.Pending;
                        }
                    }


                }
            }

            return null;
        }

        /// <summary>
        /// Hides every action button when the licence is invalid. Otherwise the button is shown
        /// only for Rifiutato, UnderRequest and FreeDaScaricare, and hidden for null, SenzaListini,
        /// any other state and any value that is not a BrandState.
        /// </summary>
        public bool IsRequestButtonVisible(object Stato)
        {
            if (!IsValidLicense)
            {
                return false;
            }

            if (Stato == null)
            {
                return false;
            }
            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState MyStato = (OfferteTestataBLL.BrandState)Stato;
                if (MyStato == OfferteTestataBLL.BrandState.Accettato)
                {
                    return false;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.Rifiutato)
                {
                    return true;
                }

                if (MyStato == OfferteTestataBLL.BrandState.Pending)
                {
                    return false;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.UnderRequest)
                {
                    return true;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.FreeDaScaricare)
                {
                    return true;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.FreeScaricato)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebinding the tree list reloads the rows, so state-dependent labels, colours and
        /// visibility are worked out again.
        /// </summary>
        public void ReloadBrands()
        {
            treeList.DataBind();
        }

        protected void treeList_HtmlRowPrepared(object sender, TreeListHtmlRowEventArgs e)
        {
            object RowValue = e.GetValue("Stato");
            if (RowValue != null)
            {
                if (RowValue is OfferteTestataBLL.BrandState)
                {
                    OfferteTestataBLL.BrandState StatoBrand = (OfferteTestataBLL.BrandState)RowValue;
                }
            }
        }

        /// <summary>
        /// Bold is used only for SenzaListini rows.
        /// </summary>
        public bool IsDescrizioneBold(object Stato)
        {
            if (Stato == null)
            {
                return false;
            }
            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState MyStato = (OfferteTestataBLL.BrandState)Stato;
                if (MyStato == OfferteTestataBLL.BrandState.SenzaListini)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives null and SenzaListini an empty string, and the mapped states a localised label;
        /// any other value falls through to its own ToString, so an unmapped enum member shows its
        /// member name.
        /// </summary>
        public string StateFromResource(object Stato)
        {
            if (Stato == null)
            {
                return "";
            }

            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState MyStato = (OfferteTestataBLL.BrandState)Stato;
                if (MyStato == OfferteTestataBLL.BrandState.Accettato)
                {
                    return Resources.velsaVexResource.Accepted;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.Rifiutato)
                {
                    return Resources.velsaVexResource.Refused;
                }

                else if (MyStato == OfferteTestataBLL.BrandState.Pending)
                {
                    return Resources.velsaVexResource.Pending;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.UnderRequest)
                {
                    return Resources.velsaVexResource.Requestable;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.FreeDaScaricare)
                {
                    return Resources.velsaVexResource.Available;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.FreeScaricato)
                {
                    return Resources.velsaVexResource.Added;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.SenzaListini)
                {
                    return "";
                }
            }

            return Stato.ToString();


        }

        /// <summary>
        /// Null and unmatched values fall back to black, as do UnderRequest and FreeDaScaricare.
        /// </summary>
        public Color StateColor(object Stato)
        {
            if (Stato == null)
            {
                return Color.Black;
            }

            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState MyStato = (OfferteTestataBLL.BrandState)Stato;
                if (MyStato == OfferteTestataBLL.BrandState.Accettato)
                {
                    return Color.Green;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.Rifiutato)
                {
                    return Color.Red;
                }

                else if (MyStato == OfferteTestataBLL.BrandState.Pending)
                {
                    return Color.Orange;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.UnderRequest)
                {
                    return Color.Black;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.FreeDaScaricare)
                {
                    return Color.Black;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.FreeScaricato)
                {
                    return Color.Green;
                }
                else if (MyStato == OfferteTestataBLL.BrandState.SenzaListini)
                {
                    return Color.Gray;
                }
            }

            return Color.Black;
        }

        /// <summary>
        /// A row shows a request date only when the bound value is not null.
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
        /// Wraps the first case-insensitive occurrence of the search text in a highlighted span and
        /// keeps the original casing. The closing tag goes at index + span_ch + search.Length,
        /// because the opening tag has already shifted the matched text right by span_ch
        /// characters. For example, searching "ab" in "xAbc" finds index 1 and gives "x", the
        /// opening tag, "Ab", the closing tag, "c".
        /// </summary>
        protected string GetCellText(TreeListDataCellTemplateContainer container)
        {            
            string SearchText = searchTxt.Text;
            string txt = container.Text;
            // A search text longer than the cell cannot match, so the cell is returned unchanged;
            // an empty search also returns it unchanged.
            if (SearchText.Length > txt.Length)
            {
                return txt;
            }
            if (SearchText != "")
            {
                string txtTroubleSimqLow = txt.ToLower();
                string search = SearchText.ToLower();

                int index = txtTroubleSimqLow.IndexOf(search);
                var txtToAdd = "<span style='Background:#ddf1ff;'>";
                var txtEndToAdd = "</span>";
                var span_ch = txtToAdd.Length;
                if (index >= 0)
                {
                    txt = txt.Insert(index, txtToAdd);
                    txt = txt.Insert(index + span_ch + search.Length, txtEndToAdd);
                }                  
            }
            return txt;
        }
       

        /// <summary>
        /// TreeListNodeIterator walks every node under the root, descendants included, so each node
        /// is tested once without recursion here.
        /// </summary>
        protected void searchBtn_Click(object sender, EventArgs e)
        {
            var iterator = new TreeListNodeIterator(treeList.RootNode);
            while (iterator.Current != null)
            {
                IteratorRecursive(iterator.Current);
                iterator.GetNext();
            }
        }

        /// <summary>
        /// Only reveals nodes: MakeVisible expands a matching node's parents, and non-matching
        /// nodes are not collapsed or hidden. Because IndexOf with an empty string returns 0, an
        /// empty search expands the path to every node that has a description.
        /// </summary>
        private void IteratorRecursive(TreeListNode node)
        {
            // Apply a filter to a descriptions column
            string SearchText = searchTxt.Text.ToLower();
            object DescObj = node.GetValue("Descrizione");
            // Nodes without a Descrizione value are skipped.
            if (DescObj == null) { return; }
            if (DescObj.ToString().ToLower().IndexOf(SearchText) >= 0)
            {
                node.MakeVisible();
            }
        }

        /// <summary>
        /// Builds an HTML mail to the target manager about the request, with the requester's
        /// company name, phone, email and user name, and address fields taken from the first
        /// address in the list (not necessarily the principal one). Null-conditional access renders
        /// missing registry data as empty text. Any exception, such as a null RifBrand or
        /// recipient, is swallowed and reported as false.
        /// </summary>
        public bool SendNewRequestMail(RichiestaBrand Richiesta, LoginUser LoginUserTo, LoginUser LoginUserFrom, Anagrafica LoginUserFromAnagrafica)
        {
            try
            {
                string mailTo_temp = LoginUserTo.Email;
                string Subject_of_the_mail_temp = $@"Nuova richiesta d'accesso per il brand {Richiesta.RifBrand.Label} - {LoginUserFromAnagrafica?.Ragionesociale}";
                string html_temp = $@"
                    Richiesta di accesso da {Richiesta.RifBrand.Label} <br/><br/>
                    Provenienza - Ditta: {LoginUserFromAnagrafica?.Ragionesociale}<br/>
                    Indirizzo: {LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Indirizzo}<br/>
                    Localita: {LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Localita}<br/>
                    Provincia: {LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Provincia}<br/>
                    Cap: {LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Cap}<br/>
                    Stato: {LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.RifCountry?.Descrizione}<br/>
                    Cellulare: {LoginUserFromAnagrafica?.Telefono}<br/>
                    Email: {LoginUserFromAnagrafica?.Email}<br/>
                    Utente: {LoginUserFrom.CognomeNome}
                    ";
                string Body = html_temp;
                string Subject = Subject_of_the_mail_temp;

                // Returns SendMail's own result unchanged; the body is passed first and the
                // subject second.
                bool isOK = CustomerLogger.SendMail(
                    Body,
                    Subject,
                    mailTo_temp,
                    true,
                    false,
                    true,
                    null,
                    null
                );
                return isOK;
            }
            catch
            {
                return false;
            }
        }

    }
}
