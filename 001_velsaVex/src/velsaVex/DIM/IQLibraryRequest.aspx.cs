/*
 * Lists brands in a DevExpress tree list and lets the signed-in user either send an access request
 * for an UnderRequest brand or add a Free brand's price lists to their workgroup. Page_PreInit can
 * sign a user in from the "d" and "i" query values and switch the master page. Page_Init then
 * works out IsValidLicense, may show the change-password prompt, and replays a brand request that
 * was stashed in Session before login. Page_Load sets up the grid, the Session filter flags and a
 * refresh token. RequestBrand_Click and the deferred replay both go through askBrandRequest, and
 * the public object-typed helpers turn row values into button text, labels and colours.
 */
using DevExpress.Web;
using DevExpress.Web.ASPxTreeList;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.DIM
{
    public partial class IQLibraryRequest : velsaVex.Administration.BaseClass
    {
        /// <summary>
        /// Set to true in Page_Load when a postback carries an older token than the one last stored
        /// in Session, which is what a browser refresh (F5) re-submitting old ViewState produces.
        /// It is also set to true when reading the tokens throws.
        /// </summary>
        public bool IsPageRefresh = false;
        /// <summary>
        /// Starts as true and is recalculated only in Page_Init, and only when
        /// Session["LoggedUser"] holds a LoginUser. An anonymous visitor therefore keeps true. A
        /// false value hides every request button through IsRequestButtonVisible.
        /// </summary>
        public bool IsValidLicense = true;
        protected void Page_PreInit(object sender, EventArgs e)
        {
            // ASP.NET only allows MasterPageFile to be changed during PreInit, so the query-string
            // login, which also picks the master page, has to run here.
            SetDimUserFromQueryParams();
        }
        /// <summary>
        /// Acts only when both "d" and "i" are non-empty, and passes them to FindByCredentials in
        /// that order. On a match it sets a non-persistent forms-auth cookie and fills the Session
        /// keys that later stages read: LoggedUser is used by Page_Init and RequestBrand_Click, and
        /// changepwdaflogin is used by the master-page check in Page_Init.
        /// </summary>
        public void SetDimUserFromQueryParams()
        {
            if (!string.IsNullOrEmpty(Request.QueryString["d"]))
            {
                if (!string.IsNullOrEmpty(Request.QueryString["i"]))
                {
                    string mainuserId = Request.QueryString["d"];
                    string userid = Request.QueryString["i"];
                    LoginController lg = new LoginController();
                    LoginUser logger = lg.FindByCredentials(mainuserId, userid);
                    if (logger != null)
                    {
                        FormsAuthentication.SetAuthCookie(logger.LogName, false);
                        Session["LoggedUser"] = logger;
                        Session["userid"] = logger.Id;
                        Session["changepwdaflogin"] = logger.CambioPassword;
                        // With this master, Page_Init's test for DIMEmptyMasterPage passes, so a
                        // user flagged with CambioPassword is shown the change-password dialog.
                        Page.MasterPageFile = @"~/DIM/DIMEmptyMasterPage.master";
                    }
                    else
                    {
                        // An unknown d/i pair sends the visitor to noDIMLink.aspx under the
                        // configured baseurl.
                        Response.Redirect(ConfigurationManager.AppSettings["baseurl"] + @"/noDIMLink.aspx");
                        Page.MasterPageFile = @"~/DIM/DIMEmptyMasterPage.master";
                    }
                }
            }
        }
        /// <summary>
        /// Runs after PreInit, so a user signed in from the query string is already in Session
        /// here. Each step depends on that Session state: the license check, the password prompt
        /// and the deferred brand request.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            LoginUser logger = null;
            if (Session["LoggedUser"] != null)
            {
                if (Session["LoggedUser"] is LoginUser)
                {
                    logger = (LoginUser)Session["LoggedUser"];
                    LicenseUserController lc = new LicenseUserController();
                    List<LicenseUser> licenses = lc.GetUserLicenseUsers(logger.Id);
                    // A null or empty list means no license. Otherwise a single qualifying license
                    // is enough: its Stato must be Attiva or GracePeriod, and either DataScadenza
                    // or ScadenzaTemporarySN must be set, not default(DateTime), and not earlier
                    // than now. Example: a GracePeriod license whose DataScadenza was yesterday
                    // but whose ScadenzaTemporarySN is next week still counts as valid.
                    if (licenses == null || (licenses != null && licenses.Count == 0))
                        IsValidLicense = false;
                    else
                        IsValidLicense = licenses.Where(wh => (wh.Stato == velsaVex.Enums.StatoLicenza.Attiva || wh.Stato == velsaVex.Enums.StatoLicenza.GracePeriod) && ((wh.DataScadenza != null && wh.DataScadenza != default(DateTime) && wh.DataScadenza >= DateTime.Now) || (wh.ScadenzaTemporarySN != null && wh.ScadenzaTemporarySN != default(DateTime) && wh.ScadenzaTemporarySN >= DateTime.Now))).Any();
                }
            }

            // The prompt is shown only under DIMEmptyMasterPage and only when the stored flag is
            // the boolean true. The cast would throw if something other than a bool had been
            // stored under that key.
            if (Master is DIMEmptyMasterPage)
            {
                if (Session["changepwdaflogin"] != null)
                {
                    if ((bool)Session["changepwdaflogin"] == true)
                    {
                        ((DIMEmptyMasterPage)Master).ShowChangePassword();
                    }
                }
            }

            // RequestBrand_Click stores the brand id here when an anonymous user clicks, and then
            // redirects to login. The first Init that has a LoginUser consumes it. The key is
            // cleared before askBrandRequest runs, so the request is replayed once even if that
            // call throws. Without a LoginUser the key stays for a later visit.
            if (Session["requested_brandid"] != null)
            {
                if (logger != null)
                {
                    string temp_brandid = Session["requested_brandid"].ToString();
                    Session["requested_brandid"] = null;
                    //richiesta
                    askBrandRequest(temp_brandid, logger);
                }
            }
        }
        /// <summary>
        /// Forwards to the master only when Master is of the MasterPage type. With no master, or a
        /// master of another type, nothing happens.
        /// </summary>
        public void LoadRequestsCounters()
        {
            if (Master != null)
            {
                if (Master is MasterPage)
                {
                    ((MasterPage)Master).LoadRequestsCounters();
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            string CallbackTarget = Page.Request.Params.Get("__CALLBACKID");

            if (!IsPostBack)
            {
                // The first GET stores the same new Guid in ViewState and Session, which seeds the
                // refresh check used on later postbacks.
                ViewState["refreshPageGuid"] = Guid.NewGuid().ToString();
                Session["IQlibReqRefreshToken"] = ViewState["refreshPageGuid"].ToString();

                // Grid lines, tree lines and the outer border are turned off once, on the first
                // load.
                brandGrid.Settings.GridLines = GridLines.None;
                brandGrid.Settings.ShowTreeLines = false;
                brandGrid.Border.BorderStyle = BorderStyle.None;
                brandGrid.Settings.SuppressOuterGridLines = true;

                //filtri
                if (Session["LoggedUser"] != null)
                {
                    // Only a real LoginUser starts with the "to request" filter on. The pending,
                    // refused and accepted flags always start off. All four are set before
                    // brandGrid.DataBind, so they are in place for the first binding.
                    if (Session["LoggedUser"] is LoginUser)
                    {
                        Session["filter_toReq"] = true;
                    }
                    else
                    {
                        Session["filter_toReq"] = false;
                    }
                }
                else
                {
                    Session["filter_toReq"] = false;
                }
                Session["filter_pending"] = false;
                Session["filter_refused"] = false;
                Session["filter_accepted"] = false;


                // Binding comes before ExpandAll because the tree nodes exist only after binding.
                brandGrid.DataBind();

                brandGrid.ExpandAll();


                ButtonSearch.Focus();
            }
            else
            {
                //indicazione del refresh pagina (F5)
                try
                {
                    if (ViewState["refreshPageGuid"] != null)
                    {
                        if (Session["IQlibReqRefreshToken"] != null)
                        {
                            // Example: a postback arrives with token A in both stores and the
                            // server issues B, so ViewState holds B and Session holds B. Pressing
                            // F5 re-posts the old ViewState with A while Session has B, the tokens
                            // differ, and the postback is flagged as a refresh.
                            if (ViewState["refreshPageGuid"].ToString() != Session["IQlibReqRefreshToken"].ToString())
                            {
                                IsPageRefresh = true;
                            }
                        }
                    }
                    // The token is rotated on every postback, so each request is compared against
                    // the most recently issued one.
                    Session["IQlibReqRefreshToken"] = System.Guid.NewGuid().ToString();
                    ViewState["refreshPageGuid"] = Session["IQlibReqRefreshToken"].ToString();
                }
                catch
                {
                    IsPageRefresh = true;
                }
            }
        }
        /// <summary>
        /// A null brand gives null. Anything else is cast to Brand, so a non-Brand value throws
        /// InvalidCastException. The logo path itself comes from
        /// OfferteTestataBLL.RetrieveBrandLogoPath.
        /// </summary>
        public string ConvertImagePath(object brand)
        {
            if (brand == null)
                return null;
            OfferteTestataBLL offertetestatabll = new OfferteTestataBLL();

            return offertetestatabll.RetrieveBrandLogoPath((Brand)brand);

        }
        /// <summary>
        /// The checks run in a fixed order: license, then logo, then state. The button shows only
        /// for Rifiutato, Requestable and FreeDaScaricare. Accettato, Pending, FreeScaricato,
        /// SenzaListini, null and non-BrandState values hide it. Example: Rifiutato with FileLogo
        /// "NESSUN_LOGO.GIF" is hidden, because the name comparison ignores case.
        /// </summary>
        public bool IsRequestButtonVisible(object Stato, object FileLogo)
        {
            if (!IsValidLicense)
                return false;
            if (FileLogo != null)
            {
                if (FileLogo.ToString().Equals("nessun_logo.gif", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            if (Stato == null)
                return false;
            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState state = (OfferteTestataBLL.BrandState)Stato;
                if (state == OfferteTestataBLL.BrandState.Accettato)
                {
                    return false;
                }
                else if (state == OfferteTestataBLL.BrandState.Rifiutato)
                {
                    return true;
                }
                else if (state == OfferteTestataBLL.BrandState.Pending)
                {
                    return false;
                }
                else if (state == OfferteTestataBLL.BrandState.Requestable)
                {
                    return true;
                }
                else if (state == OfferteTestataBLL.BrandState.FreeDaScaricare)
                {
                    return true;
                }
                else if (state == OfferteTestataBLL.BrandState.FreeScaricato)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// The text depends on both the sharing type and the state. A pair with no branch returns
        /// null, for example Free with Pending, UnderRequest with FreeDaScaricare, or any type
        /// other than Free and UnderRequest.
        /// </summary>
        public string GetButtonText(object TipoCondivisione, object Stato)
        {
            if (TipoCondivisione is velsaVex.Enums.TipoCondivisioneBrand)
            {
                if (Stato is OfferteTestataBLL.BrandState)
                {
                    OfferteTestataBLL.BrandState state = (OfferteTestataBLL.BrandState)Stato;
                    velsaVex.Enums.TipoCondivisioneBrand type = (velsaVex.Enums.TipoCondivisioneBrand)TipoCondivisione;
                    if (type == velsaVex.Enums.TipoCondivisioneBrand.Free)
                    {
                        if (state == OfferteTestataBLL.BrandState.FreeDaScaricare)
                        {
                            return Resources.velsaVexResource.Add;
                        }
                        else if (state == OfferteTestataBLL.BrandState.FreeScaricato)
                        {
                            return Resources.velsaVexResource.AlreadyAdded;
                        }
                        else if (state == OfferteTestataBLL.BrandState.Requestable)
                        {
                            return Resources.velsaVexResource.Request;
                        }
                    }
                    else if (type == velsaVex.Enums.TipoCondivisioneBrand.UnderRequest)
                    {
                        if (state == OfferteTestataBLL.BrandState.Accettato)
                        {
                            return Resources.velsaVexResource.AlreadyAdded;
                        }
                        else if (state == OfferteTestataBLL.BrandState.Requestable)
                        {
                            return Resources.velsaVexResource.Request;
                        }
                        else if (state == OfferteTestataBLL.BrandState.Rifiutato)
                        {
                            return Resources.velsaVexResource.SendAnotherRequest;
                        }
                        else if (state == OfferteTestataBLL.BrandState.Pending)
                        {
                            return Resources.velsaVexResource.Pending;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Unlike IsRequestButtonVisible, a null state is checked before the logo, and no license
        /// check is made. A logo named nessun_logo.gif and the SenzaListini state both give an
        /// empty label. A value that is not a BrandState is shown as its ToString(), so an int 3
        /// shows as "3".
        /// </summary>
        public string StateFromResource(object Stato, object FileLogo)
        {
            if (Stato == null)
                return "";
            if (FileLogo != null)
            {
                if (FileLogo.ToString().Equals("nessun_logo.gif", StringComparison.OrdinalIgnoreCase))
                {
                    return "";
                }
            }
            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState state = (OfferteTestataBLL.BrandState)Stato;
                if (state == OfferteTestataBLL.BrandState.Accettato)
                {
                    return Resources.velsaVexResource.Accepted;
                }
                else if (state == OfferteTestataBLL.BrandState.Rifiutato)
                {
                    return Resources.velsaVexResource.Refused;
                }
                else if (state == OfferteTestataBLL.BrandState.Pending)
                {
                    return Resources.velsaVexResource.Pending;
                }
                else if (state == OfferteTestataBLL.BrandState.Requestable)
                {
                    return Resources.velsaVexResource.Requestable;
                }
                else if (state == OfferteTestataBLL.BrandState.FreeDaScaricare)
                {
                    return Resources.velsaVexResource.Available;
                }
                else if (state == OfferteTestataBLL.BrandState.FreeScaricato)
                {
                    return Resources.velsaVexResource.Added;
                }
                else if (state == OfferteTestataBLL.BrandState.SenzaListini)
                {
                    return "";
                }
            }

            return Stato.ToString();
        }
        /// <summary>
        /// Accettato and FreeScaricato share green, Rifiutato is red, Pending is orange and
        /// SenzaListini is gray. Null, Requestable, FreeDaScaricare and any non-BrandState value
        /// fall back to black.
        /// </summary>
        public Color StateColor(object Stato)
        {
            if (Stato == null)
                return Color.Black;
            if (Stato is OfferteTestataBLL.BrandState)
            {
                OfferteTestataBLL.BrandState state = (OfferteTestataBLL.BrandState)Stato;
                if (state == OfferteTestataBLL.BrandState.Accettato)
                {
                    return Color.Green;
                }
                else if (state == OfferteTestataBLL.BrandState.Rifiutato)
                {
                    return Color.Red;
                }
                else if (state == OfferteTestataBLL.BrandState.Pending)
                {
                    return Color.Orange;
                }
                else if (state == OfferteTestataBLL.BrandState.Requestable)
                {
                    return Color.Black;
                }
                else if (state == OfferteTestataBLL.BrandState.FreeDaScaricare)
                {
                    return Color.Black;
                }
                else if (state == OfferteTestataBLL.BrandState.FreeScaricato)
                {
                    return Color.Green;
                }
                else if (state == OfferteTestataBLL.BrandState.SenzaListini)
                {
                    return Color.Gray;
                }
            }

            return Color.Black;
        }
        /// <summary>
        /// Only null hides the date. Any boxed value is shown, including default(DateTime).
        /// </summary>
        public bool DataRichiestaVisible(object DataRichiesta)
        {
            if (DataRichiesta == null)
                return false;
            return true;
        }

        /// <summary>
        /// Note must be a List&lt;string&gt; whose entries are prefixed "culture:", otherwise the
        /// cast throws. The culture comes from Session["UICulture"] (a CultureInfo) when present,
        /// and from the current thread culture otherwise. Example: with lang "it-IT" and notes
        /// ["en-GB:Hello", "it-IT:Ciao"] the result is "Ciao". When no entry matches, the result is
        /// null.
        /// </summary>
        public string GetNotaLocalizzata(object Note)
        {
            if (Note == null)
                return string.Empty;
            string lang = "en-GB";
            if (Session["UICulture"] != null)
            {
                lang = ((CultureInfo)Session["UICulture"]).Name;
            }
            else
            {
                lang = Thread.CurrentThread.CurrentCulture.Name;
            }

            // Replace strips every occurrence of the prefix in the chosen entry, not only the
            // leading one.
            return ((List<string>)Note).FirstOrDefault(wh => wh.StartsWith(lang + ":", StringComparison.OrdinalIgnoreCase))?.Replace(lang + ":", string.Empty);
        }
        /// <summary>
        /// The button's CommandName carries the brand Guid as text, and an empty value ends the
        /// handler. An anonymous click stashes the id and redirects to login, and Page_Init replays
        /// it once a LoginUser is in Session. A signed-in click goes straight to askBrandRequest.
        /// </summary>
        protected void RequestBrand_Click(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button b = (Button)sender;
                string cmdn = null;
                try
                {
                    cmdn = b.CommandName;
                }
                catch { }
                if (string.IsNullOrEmpty(cmdn))
                    return;

                if (Session["LoggedUser"] == null)
                {
                    Session["requested_brandid"] = cmdn;
                    Response.Redirect(string.Format(@"{0}/login.aspx", ConfigurationManager.AppSettings["baseurl"]));
                }
                else
                {
                    LoginUser logger = (LoginUser)Session["LoggedUser"];
                    askBrandRequest(cmdn.ToString(), logger);
                }
            }
        }

        /// <summary>
        /// Rebinds so the state column reflects a new request or an added brand. Unlike Page_Load
        /// and the filter handler, it does not call ExpandAll.
        /// </summary>
        public void ReloadBrands()
        {
            brandGrid.DataBind();
        }
        /// <summary>
        /// The mail goes to LoginUserTo.Email, with the parent's address appended after ';' when
        /// Parent.SendEmail is true. The HTML body uses &lt;br /&gt; separators, and the address
        /// lines come from the requester's first address only. The null-conditional chains print
        /// missing parts as empty text. Any exception returns false, and askBrandRequest ignores
        /// the result, so a failed mail does not undo the saved request.
        /// </summary>
        public bool SendNewRequestMail(RichiestaBrand Richiesta, LoginUser LoginUserTo, LoginUser LoginUserFrom, velsaVex.Models.Anagrafica LoginUserFromAnagrafica)
        {
            try
            {
                string maileto = LoginUserTo.Email;
                if (LoginUserTo.Parent != null)
                {
                    if (LoginUserTo.Parent.SendEmail == true)
                    {
                        maileto = maileto + ";" + LoginUserTo.Parent.Email;
                    }
                }

                string subject = string.Format("Richiesta Brand: {0} - {1}", Richiesta.RifBrand.Label, LoginUserFromAnagrafica?.Ragionesociale);
                string message = string.Format("Brand: {0}", Richiesta.RifBrand.Label);
                message += string.Format("<br />Cliente: {0}", LoginUserFromAnagrafica?.Ragionesociale);
                message += string.Format("<br />Indirizzo: {0}", LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Indirizzo);
                message += string.Format("<br />Località: {0}", LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Localita);
                message += string.Format("<br />Provincia: {0}", LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Provincia);
                message += string.Format("<br />Cap: {0}", LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Cap);
                message += string.Format("<br />Nazione: {0}", LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.RifCountry?.Descrizione);
                message += string.Format("<br />Telefono: {0}", LoginUserFromAnagrafica?.Telefono);
                message += string.Format("<br />Email: {0}", LoginUserFromAnagrafica?.Email);
                message += string.Format("<br />Utente iQuote: {0}", LoginUserFrom.CognomeNome);

                message += string.Format(@"<br /><a href='https://backoffice.example/'>Accedi ad iQuote BackOffice</a>.");
                message += string.Format("<br /><b>Nota</b>: se vedi questa email in spam segnalalo togliendolo da spam e confermando che e' una email affidabile.");

                return ArticleImport.CustomerLogger.SendMail(message, subject, maileto, true, false, true, null, null);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// cmdn must be Guid text, because new Guid throws FormatException otherwise. The method
        /// does nothing, with no alert, when the workgroup's RifAnagrafica is null or has no
        /// addresses. An UnderRequest brand creates a RichiestaBrand for a manager. A Free brand
        /// links the brand's price lists to the user's workgroup. Every outcome is reported with a
        /// startup alert under the key "callalert".
        /// </summary>
        private void askBrandRequest(string cmdn, LoginUser logger)
        {
            Guid selectedBrand = new Guid(cmdn);
            UserAnagraficaWorkgroupController usawgrapcon = new UserAnagraficaWorkgroupController();
            UserAnagraficaWorkgroup uwag = usawgrapcon.FindWorkgroupById(logger.Id);

            if (uwag.RifAnagrafica != null)
            {
                if (uwag.RifAnagrafica.Indirizzi != null)
                {
                    if (uwag.RifAnagrafica.Indirizzi.Count > 0)
                    {
                        // Only the first Principale address that has a RifCountry is used. Its
                        // country selects the brand manager below, and without it the user gets
                        // CountryNotSetError.
                        var rifAnagraficaIndirizzo = uwag.RifAnagrafica.Indirizzi.Where(wh => wh.RifCountry != null && wh.Type == velsaVex.Models.TipoIndirizzo.Principale).FirstOrDefault();
                        if (rifAnagraficaIndirizzo == null)
                        {
                            ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.CountryNotSetError + "');", true);
                        }
                        else
                        {
                            BrandManagementController brcontr = new BrandManagementController();
                            BrandController brc = new BrandController();
                            Brand selectedbrandobj = brc.FindBrandById(selectedBrand);
                            if (selectedbrandobj != null)
                            {
                                // In the UnderRequest path, the manager for this brand and country
                                // is preferred, and FindBrandManagerApice is the fallback. If both
                                // are null, no request is made and execution falls through to the
                                // Free check below, which then does not apply either.
                                if (selectedbrandobj.Tipo_Condivisione == velsaVex.Enums.TipoCondivisioneBrand.UnderRequest)
                                {
                                    Country country = rifAnagraficaIndirizzo.RifCountry;
                                    LoginUser recipient = brcontr.GetBrandManager(selectedBrand, country.Id);
                                    if (recipient == null)
                                    {
                                        LoginController lg = new LoginController();
                                        LoginUser parentLogger = lg.FindBrandManagerApice();
                                        if (parentLogger != null)
                                        {
                                            recipient = parentLogger;
                                        }
                                    }

                                    if (recipient != null)
                                    {
                                        RichiestaBrandController reqbrandcontr = new RichiestaBrandController();
                                        List<RichiestaBrand> retrievereqbrds = reqbrandcontr.GetRequestsByBrandAndUser(selectedBrand, logger.Id, true);
                                        // Existing requests decide the outcome. With none, a new
                                        // request is created. If any is Accettato, the user is
                                        // told it is already accepted. If any has a null Stato,
                                        // meaning still pending, the user is told it is pending.
                                        // The last branch is reached only when every request has
                                        // some other state. Example: two Rifiutato requests lead
                                        // to a new request being created.
                                        if (retrievereqbrds == null || (retrievereqbrds != null && retrievereqbrds.Count == 0))
                                        {
                                            RichiestaBrand br = new RichiestaBrand();
                                            br.RifBrand = selectedbrandobj;
                                            br.RifManager = recipient;
                                            br.RifUser = logger;
                                            // A null Stato is how a pending request is marked, and
                                            // it is the same test the branch below uses to detect
                                            // an open request. The request date is stored in UTC.
                                            br.Stato = null;
                                            br.Data_Richiesta = DateTime.UtcNow;


                                            // PostRichiestaBrand receives Guid.Empty, and success
                                            // is detected by br.Id being non-empty afterwards. On
                                            // success the alert is registered first, then the
                                            // manager is mailed and the grid is rebound.
                                            reqbrandcontr.PostRichiestaBrand(Guid.Empty, br);
                                            if (br.Id == Guid.Empty)
                                            {
                                                ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.RequestError + "');", true);
                                                return;
                                            }
                                            else
                                            {
                                                ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.RequestSent + "');", true);
                                                SendNewRequestMail(br, recipient, logger, uwag.RifAnagrafica);
                                                ReloadBrands();
                                                return;
                                            }
                                        }
                                        else if (retrievereqbrds.Where(wh => wh.Stato == velsaVex.Enums.StatoRichiesta.Accettato).Any())
                                        {
                                            ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.RequestAlreadyAccepted + "');", true);
                                            return;
                                        }
                                        else if (retrievereqbrds.Where(wh => !wh.Stato.HasValue).FirstOrDefault() != null)
                                        {
                                            ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.RequestAlreadyInPending + "');", true);
                                            return;
                                        }
                                        else if (!retrievereqbrds.Where(wh => wh.Stato == velsaVex.Enums.StatoRichiesta.Accettato || !wh.Stato.HasValue).Any())
                                        {
                                            RichiestaBrand br = new RichiestaBrand();
                                            br.RifBrand = selectedbrandobj;
                                            br.RifManager = recipient;
                                            br.RifUser = logger;
                                            br.Stato = null;
                                            br.Data_Richiesta = DateTime.UtcNow;

                                            reqbrandcontr.PostRichiestaBrand(Guid.Empty, br);
                                            if (br.Id == Guid.Empty)
                                            {
                                                ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.RequestError + "');", true);
                                                return;
                                            }
                                            else
                                            {
                                                ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.RequestSent + "');", true);
                                                SendNewRequestMail(br, recipient, logger, uwag.RifAnagrafica);
                                                ReloadBrands();
                                                return;
                                            }
                                        }
                                    }
                                }
                            }

                            // Only the Free branch below does any work here, because every
                            // UnderRequest path that found a recipient has already returned.
                            // rel_upd collects (Listino.Id, true) pairs for the cloud sync at the
                            // end.
                            velsaVex.BLL.iQuoteCloudUtilsBLL svcbll = new velsaVex.BLL.iQuoteCloudUtilsBLL();
                            List<Tuple<Guid, bool>> rel_upd = new List<Tuple<Guid, bool>>();
                            if (selectedbrandobj != null)
                            {
                                if (selectedbrandobj.Tipo_Condivisione == velsaVex.Enums.TipoCondivisioneBrand.Free)
                                {
                                    if (uwag.RifWorkgroup != null)
                                    {
                                        WorkgroupTenantListinoController wtlc = new WorkgroupTenantListinoController();
                                        // If the brand is already assigned to the workgroup, the
                                        // user gets BrandAlreadyAdded and nothing is written.
                                        if (wtlc.IsAssigned(uwag.RifWorkgroup.Id, selectedbrandobj.Id))//esiste già
                                        {
                                            ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.BrandAlreadyAdded + "');", true);
                                            return;
                                        }
                                        else
                                        {
                                            TenantListinoController tlc = new TenantListinoController();
                                            TenantController tnc = new TenantController();
                                            ListinoController lstc = new ListinoController();
                                            List<Listino> listinolist = new List<Listino>();
                                            // SystemGroup brands take their price lists from
                                            // GetListiniForGroup, and all other brands from
                                            // GetListiniByBrand. A null Tipo is compared as the
                                            // enum default.
                                            if (selectedbrandobj.Tipo.GetValueOrDefault() == TipoBrand.SystemGroup)
                                            {
                                                listinolist = lstc.GetListiniForGroup(selectedbrandobj.Id);
                                            }
                                            else
                                            {
                                                listinolist = lstc.GetListiniByBrand(selectedbrandobj.Id);
                                            }

                                            if (listinolist != null)
                                            {
                                                // Cancellato lists and Dummy lists are dropped, and
                                                // a null Status is compared as the enum default. If
                                                // no list remains, there is no alert, no rebind and
                                                // no sync.
                                                listinolist = listinolist.Where(wha => wha.Status.GetValueOrDefault() != Stato.Cancellato && wha.TipoListino != TipoListino.Dummy).ToList();
                                            }

                                            if (listinolist != null)
                                            {
                                                if (listinolist.Count > 0)
                                                {
                                                    // For each list, the tenant is looked up from
                                                    // Session["dominio_code"], and an existing
                                                    // TenantListino is reused or a new one is posted.
                                                    // The list is then recorded for sync and linked to
                                                    // the workgroup. If a link comes back with an empty
                                                    // Id, the method alerts and returns. That return
                                                    // skips UpdateTenantListinoTable, while links saved
                                                    // in earlier iterations stay saved.
                                                    foreach (var listino in listinolist)
                                                    {
                                                        Tenant tenant = tnc.FindTenantByDescription(Session["dominio_code"]?.ToString());
                                                        TenantListino tcntl = tlc.FindTenantListinoByTenantAndListino(tenant.Id, listino.Id);
                                                        if (tcntl == null)
                                                        {
                                                            tcntl = new TenantListino();
                                                            tcntl.Listino = listino;
                                                            tcntl.Tenant = tenant;
                                                            tlc.PostTenantListino(Guid.Empty, tcntl);
                                                        }
                                                        rel_upd.Add(new Tuple<Guid, bool>(tcntl.Listino.Id, true));

                                                        WorkgroupTenantListino relation = new WorkgroupTenantListino() { TenantListino = tcntl, Workgroup = uwag.RifWorkgroup };
                                                        wtlc.PostWorkgroupTenantListino(Guid.Empty, relation);

                                                        if (relation.Id == Guid.Empty)
                                                        {
                                                            ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.RequestError + "');", true);
                                                            return;
                                                        }
                                                    }

                                                    ClientScript.RegisterStartupScript(GetType(), "callalert", "alert('" + Resources.velsaVexResource.BrandAdded + "');", true);
                                                    ReloadBrands();
                                                }
                                            }

                                            // Sends the collected list ids, each flagged true, to
                                            // the cloud tenant of the workgroup's RifUser.
                                            if (rel_upd.Count > 0)
                                            {
                                                svcbll.UpdateTenantListinoTable(uwag.RifUser.CloudTenant_Id, rel_upd);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null and false both give normal weight, and only true gives bold. The result is an
        /// inline CSS fragment.
        /// </summary>
        public string BooleanToDisplay(bool? isFather)
        {
            if (!isFather.GetValueOrDefault())
                return "font-weight:normal;";
            return "font-weight:bold;";
        }
        /// <summary>
        /// Adds an empty link to the row's first cell whose data-id is the row's IsFather value in
        /// lower case, for example "true" or "false".
        /// </summary>
        protected void ASPxTreeListTest_HtmlRowPrepared(object sender, TreeListHtmlRowEventArgs e)
        {
            HyperLink anchor = new HyperLink();
            anchor.Attributes["data-id"] = e.GetValue("IsFather")?.ToString().ToLower();
            e.Row.Cells[0].Controls.Add(anchor);
        }

        /// <summary>
        /// All four checkbox states are read first, so every Session flag is rewritten together
        /// rather than only the one that changed. Example: ticking chkPending with the others
        /// unchanged stores filter_pending true and keeps the other three at their current box
        /// values. The grid is then rebound and expanded again.
        /// </summary>
        protected void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            bool fl_tor = chkToRequest.Checked;
            bool fl_pen = chkPending.Checked;
            bool fl_ref = chkRefused.Checked;
            bool fl_acc = chkAccepted.Checked;
            if ((sender as ASPxCheckBox).ID.Equals("chkToRequest", StringComparison.OrdinalIgnoreCase))
            {
                fl_tor = (sender as ASPxCheckBox).Checked;
            }
            else if ((sender as ASPxCheckBox).ID.Equals("chkPending", StringComparison.OrdinalIgnoreCase))
            {
                fl_pen = (sender as ASPxCheckBox).Checked;
            }
            else if ((sender as ASPxCheckBox).ID.Equals("chkRefused", StringComparison.OrdinalIgnoreCase))
            {
                fl_ref = (sender as ASPxCheckBox).Checked;
            }
            else if ((sender as ASPxCheckBox).ID.Equals("chkAccepted", StringComparison.OrdinalIgnoreCase))
            {
                fl_acc = (sender as ASPxCheckBox).Checked;
            }

            Session["filter_toReq"] = fl_tor;
            Session["filter_pending"] = fl_pen;
            Session["filter_refused"] = fl_ref;
            Session["filter_accepted"] = fl_acc;

            brandGrid.DataBind();
            brandGrid.ExpandAll();
        }
    }
}
