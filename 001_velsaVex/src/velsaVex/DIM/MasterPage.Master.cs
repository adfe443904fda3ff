/*
 * Acts as the master page for the DIM pages: it checks the login stored in Session, shapes the
 * navigation bar and page access by user type, and handles language, logout and a forced password
 * change. Page_Load runs first on each request and either redirects or hides groups and items, so
 * the nbMain Load handler later fetches request counts only for groups still visible. Session keys
 * are the shared state: the login object drives every decision, and the SessContLoad flag set in
 * Page_Load must still be present when ButtonOK_Click saves the new password. After a successful
 * save for a non-ticket user, the click sends a message through a local named pipe. It then blocks
 * on stopWaitHandle until ApplicationEvent_EntryWritten sees an Application log entry with id 999,
 * and only then reloads the page.
 */
using DevExpress.Web;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.DIM
{
    public partial class MasterPage : System.Web.UI.MasterPage
    {
        //Wait flag
        private AutoResetEvent stopWaitHandle;

        /// <summary>
        /// Handles two cases: with no login in Session it shows only the bare login layout or
        /// redirects to login; with a login it trims the menu, reroutes pages the user type may not
        /// use, fills the name labels and forces a password change when required.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //verifico se l'utente è loggato
            if (Session[DIM.AppConfig.SessContLogin] == null)
            {
                string url = HttpContext.Current.Request.Url.AbsoluteUri;
                ButtonLogout.Visible = false;
                // The match ignores case and looks anywhere in the absolute URI, so
                // ".../DIM/login.aspx?x=1" counts as the login page and the visitor stays there
                // with every menu group hidden.
                if (url.IndexOf("Login.aspx", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    foreach (NavBarGroup group in nbMain.Groups)
                    {
                        group.Visible = false;
                    }
                    UserNameLabel.Visible = false;
                    LogNameLabel.Visible = false;
                }
                else
                {
                    // Any other page without a login in Session is sent to the login page.
                    LoginRedirect();
                }
            }
            else
            {
                // The Session value is assumed to be a LoginUser; any other object here makes the
                // cast throw.
                LoginUser utenteCorrente = (LoginUser)Session[DIM.AppConfig.SessContLogin];
                ButtonLogout.Visible = true;

                // isBrandManager covers only BrandManagerAdministrator and BrandManagerApice, not
                // plain BrandManager, and it alone decides whether the liPortable item is shown.
                bool isSuperUser = false;
                bool isBrandManager = false;

                if (utenteCorrente.Tipo == Enums.TipoUser.SuperUser) isSuperUser = true;
                // 08/07/2024 - Sessione per BrandManagerAdministrator o BrandManagerApice
                if (utenteCorrente.Tipo == Enums.TipoUser.BrandManagerAdministrator) isBrandManager = true;
                if (utenteCorrente.Tipo == Enums.TipoUser.BrandManagerApice) isBrandManager = true;

                foreach (NavBarGroup group in nbMain.Groups)
                {
                    if (group.Name == "Amministrazione")
                    {
                        foreach (var obj in group.Items)
                        {
                            if (obj is NavBarItem)
                            {
                                NavBarItem navBarItem = (NavBarItem)obj;

                                // Items are matched by their relative NavigateUrl exactly as
                                // written in markup, so a changed URL there stops this rule from
                                // applying.
                                if (navBarItem.NavigateUrl == "BrandAside.aspx")
                                {
                                    // 05/02/2020 - Se l'utente non è un brand manager non deve vedere gli oggetti per browse su brand
                                    if ((utenteCorrente.Tipo != Enums.TipoUser.BrandManager) && (utenteCorrente.Tipo != Enums.TipoUser.BrandManagerApice) && (utenteCorrente.Tipo != TipoUser.BrandManagerAdministrator))
                                        navBarItem.Visible = false;
                                }

                                if (navBarItem.NavigateUrl == "Account.aspx")
                                {
                                    // 05/02/2020 - Visibile solo per il BrandManagerAdministrator
                                    if (utenteCorrente.Tipo != Enums.TipoUser.BrandManagerAdministrator)
                                        navBarItem.Visible = false;
                                }
                            }
                        }
                    }

                    if (group.Name == "Richieste")
                    {
                        foreach (var item in group.Items)
                        {
                            if (item is NavBarItem)
                            {
                                NavBarItem navBarItem = (NavBarItem)item;

                                // The 3D views item appears only when at least one view exists for
                                // the referent id in Session; a missing id is passed on as null.
                                if (navBarItem.Name == "navBarItemViews3D")
                                {
                                    iQuoteCloudUtilsBLL utilsBLL = new iQuoteCloudUtilsBLL();
                                    List<Tuple<string, string>> models = utilsBLL.GetViewsList(Session[DIM.AppConfig.SessContIdReferente]?.ToString());
                                    navBarItem.Visible = models == null || models.Count <= 0 ? false : true;
                                }
                                else if (navBarItem.Name == "liPortable")
                                {
                                    navBarItem.Visible = isBrandManager;
                                }
                            }
                        }
                    }

                    // Config3Cad is hidden here for BrandManager, BrandManagerApice and SuperUser,
                    // and further down for BrandManagerAdministrator.
                    if (group.Name == "Config3Cad")
                    {
                        if (utenteCorrente.Tipo == Enums.TipoUser.BrandManager || utenteCorrente.Tipo == Enums.TipoUser.BrandManagerApice || isSuperUser)
                        {
                            group.Visible = false;
                        }
                    }

                    if (group.Name == "Amministrazione")
                    {
                        if (utenteCorrente.Tipo == Enums.TipoUser.Customer || utenteCorrente.Tipo == Enums.TipoUser.CustomerAdministrator || isSuperUser)
                        {
                            group.Visible = false;
                        }
                    }

                    // Archivi stays visible only for SuperUser.
                    if (group.Name == "Archivi" && !isSuperUser)
                    {
                        group.Visible = false;
                    }

                    // Gestione voci Brand Manager
                    if (utenteCorrente.Tipo == Enums.TipoUser.BrandManagerAdministrator)
                    {
                        if (group.Name == "Config3Cad")
                        {
                            group.Visible = false;
                        }

                        if (group.Name == "Archivi")
                        {
                            group.Visible = false;
                        }
                    }
                }

                // 08/07/2024 - Fine
                // 05/02/2020 - Se il tipo di utente è un customer le pagine abilitate debbono essere differenti

                string pageURL = HttpContext.Current.Request.Url.AbsoluteUri;

                // Each matched user type is sent from pages meant for other roles to its own
                // landing page. Response.Redirect ends the response by default, so no later step
                // of this method runs after it.
                if (!string.IsNullOrEmpty(pageURL))
                {
                    // The slash in "/Richieste.aspx" keeps BrandRichieste.aspx and
                    // RichiesteRichieste.aspx from matching that test. EndsWith is case-sensitive
                    // and sees the query string, so ".../Tickets.aspx?id=3" does not match at all.
                    if (pageURL.EndsWith("BrandRichieste.aspx") || pageURL.EndsWith("/Richieste.aspx") || pageURL.EndsWith("Tickets.aspx") || pageURL.EndsWith("Brands.aspx"))
                    {
                        if (utenteCorrente.Tipo == Enums.TipoUser.BrandManager)
                        {
                            // Example: a BrandManager opening ".../DIM/Tickets.aspx" is sent to
                            // ".../DIM/RichiestePending.aspx".
                            if (pageURL.EndsWith("BrandRichieste.aspx")) pageURL = pageURL.Replace("BrandRichieste.aspx", "RichiestePending.aspx");
                            if (pageURL.EndsWith("/Richieste.aspx")) pageURL = pageURL.Replace("/Richieste.aspx", "/RichiestePending.aspx");
                            if (pageURL.EndsWith("Tickets.aspx")) pageURL = pageURL.Replace("Tickets.aspx", "RichiestePending.aspx");
                            if (pageURL.EndsWith("Brands.aspx")) pageURL = pageURL.Replace("Brands.aspx", "RichiestePending.aspx");

                            Response.Redirect(pageURL);
                        }
                    }

                    if (pageURL.EndsWith("RichiestePending.aspx") || pageURL.EndsWith("RichiesteRichieste.aspx") || pageURL.EndsWith("RichiesteRifiutate.aspx") || pageURL.EndsWith("BrandAside.aspx"))
                    {
                        // Customers and customer administrators landing on brand-manager pages are
                        // all sent to Richieste.aspx.
                        if (utenteCorrente.Tipo == Enums.TipoUser.Customer || utenteCorrente.Tipo == Enums.TipoUser.CustomerAdministrator)
                        {
                            if (pageURL.EndsWith("RichiestePending.aspx")) pageURL = pageURL.Replace("RichiestePending.aspx", "Richieste.aspx");
                            if (pageURL.EndsWith("RichiesteRichieste.aspx")) pageURL = pageURL.Replace("RichiesteRichieste.aspx", "Richieste.aspx");
                            if (pageURL.EndsWith("RichiesteRifiutate.aspx")) pageURL = pageURL.Replace("RichiesteRifiutate.aspx", "Richieste.aspx");
                            if (pageURL.EndsWith("MemberUsers.aspx")) pageURL = pageURL.Replace("MemberUsers.aspx", "Richieste.aspx");
                            if (pageURL.EndsWith("BrandAside.aspx")) pageURL = pageURL.Replace("BrandAside.aspx", "Richieste.aspx");

                            Response.Redirect(pageURL);
                        }
                    }

                    // For every type except SuperUser, these general pages are rewritten to the
                    // landing page of that type and then redirected.
                    if (pageURL.EndsWith("Default.aspx") || pageURL.EndsWith("Searches.aspx") || pageURL.EndsWith("Trolleys.aspx") || pageURL.EndsWith("Orders.aspx"))
                    {
                        if (utenteCorrente.Tipo != TipoUser.SuperUser)
                        {
                            if (utenteCorrente.Tipo == Enums.TipoUser.BrandManager || utenteCorrente.Tipo == Enums.TipoUser.BrandManagerApice)
                            {
                                if (pageURL.EndsWith("Default.aspx")) pageURL = pageURL.Replace("Default.aspx", "RichiestePending.aspx");
                                if (pageURL.EndsWith("Searches.aspx")) pageURL = pageURL.Replace("Searches.aspx", "RichiestePending.aspx");
                                if (pageURL.EndsWith("Trolleys.aspx")) pageURL = pageURL.Replace("Trolleys.aspx", "RichiestePending.aspx");
                                if (pageURL.EndsWith("Orders.aspx")) pageURL = pageURL.Replace("Orders.aspx", "RichiestePending.aspx");
                            }

                            if (utenteCorrente.Tipo == Enums.TipoUser.Customer || utenteCorrente.Tipo == Enums.TipoUser.CustomerAdministrator)
                            {
                                if (pageURL.EndsWith("Default.aspx")) pageURL = pageURL.Replace("Default.aspx", "Richieste.aspx");
                                if (pageURL.EndsWith("Searches.aspx")) pageURL = pageURL.Replace("Searches.aspx", "Richieste.aspx");
                                if (pageURL.EndsWith("Trolleys.aspx")) pageURL = pageURL.Replace("Trolleys.aspx", "Richieste.aspx");
                                if (pageURL.EndsWith("Orders.aspx")) pageURL = pageURL.Replace("Orders.aspx", "Richieste.aspx");
                                if (pageURL.EndsWith("Account.aspx")) pageURL = pageURL.Replace("Account.aspx", "Richieste.aspx");
                            }

                            if (utenteCorrente.Tipo == TipoUser.TicketUser)
                            {
                                if (pageURL.EndsWith("Default.aspx")) pageURL = pageURL.Replace("Default.aspx", "Tickets.aspx");
                                if (pageURL.EndsWith("Searches.aspx")) pageURL = pageURL.Replace("Searches.aspx", "Tickets.aspx");
                                if (pageURL.EndsWith("Trolleys.aspx")) pageURL = pageURL.Replace("Trolleys.aspx", "Tickets.aspx");
                                if (pageURL.EndsWith("Orders.aspx")) pageURL = pageURL.Replace("Orders.aspx", "Tickets.aspx");
                                if (pageURL.EndsWith("Account.aspx")) pageURL = pageURL.Replace("Account.aspx", "Tickets.aspx");
                            }

                            if (utenteCorrente.Tipo == TipoUser.BrandManagerAdministrator)
                            {
                                if (pageURL.EndsWith("Default.aspx")) pageURL = pageURL.Replace("Default.aspx", "RichiestePending.aspx");
                                if (pageURL.EndsWith("Searches.aspx")) pageURL = pageURL.Replace("Searches.aspx", "RichiestePending.aspx");
                                if (pageURL.EndsWith("Trolleys.aspx")) pageURL = pageURL.Replace("Trolleys.aspx", "RichiestePending.aspx");
                                if (pageURL.EndsWith("Orders.aspx")) pageURL = pageURL.Replace("Orders.aspx", "RichiestePending.aspx");
                            }

                            Response.Redirect(pageURL);
                        }
                    }
                }
                // 05/02/2020 - Fine

                // Qualora non sia disponibile l'informazione sul nome e cognome bisogna far vedere lo username
                if (string.IsNullOrEmpty(utenteCorrente.Nome) && string.IsNullOrEmpty(utenteCorrente.Cognome))
                {
                    // The full-name label shows when at least one of Nome or Cognome is set. With
                    // only Nome set, the text is that name followed by a trailing space, because a
                    // null format argument renders as empty.
                    UserNameLabel.Visible = false;
                }
                else
                {
                    UserNameLabel.Visible = true;
                    UserNameLabel.Text = string.Format("{0} {1}", utenteCorrente.Nome, utenteCorrente.Cognome);
                }

                if (string.IsNullOrEmpty(utenteCorrente.LogName))
                {
                    LogNameLabel.Visible = false;
                }
                else
                {
                    LogNameLabel.Visible = true;
                    LogNameLabel.Text = utenteCorrente.LogName;
                }

                // 06/07/2024 - Impostiamo anche le permissioni per i BrandManagers

                // forzo il cambio password per i primi login (ultimo login nullo)
                if (utenteCorrente.CambioPassword == true && (utenteCorrente.Tipo == TipoUser.BrandManager || utenteCorrente.Tipo == TipoUser.Customer || utenteCorrente.Tipo == TipoUser.TicketUser || utenteCorrente.Tipo == TipoUser.BrandManagerAdministrator || utenteCorrente.Tipo == TipoUser.CustomerAdministrator))
                {
                    // The password popup opens on every load while CambioPassword is true for one
                    // of the listed types. SuperUser and BrandManagerApice are not listed and
                    // never get it.
                    AddEditWindow.ShowOnPageLoad = true;

                    // ButtonOK_Click accepts a save only while this flag is in Session, and it
                    // clears the flag after a successful update.
                    Session[DIM.AppConfig.SessContLoad] = true;

                    // Pressing Enter in the form submits the popup's OK button.
                    form1.DefaultButton = ButtonOK.UniqueID;
                }

                // Se il tipo di utente è un ticket user bisogna tenere visibile solo la sezione che racchiude i Ticket e disabilitare tutto il resto
                if (utenteCorrente.Tipo == TipoUser.TicketUser)
                {
                    // Runs after all the rules above, so for ticket users Config3Cad is forced
                    // visible and reduced to the request-tickets item alone.
                    foreach (NavBarGroup oGroup in nbMain.Groups)
                    {
                        if (oGroup.Name == "Config3Cad")
                        {
                            oGroup.Visible = true;

                            // Each item in the group is cast to NavBarItem directly.
                            foreach (NavBarItem oNavBarItem in oGroup.Items)
                            {
                                if (oNavBarItem.Name != "navBarItemRequestTickets") oNavBarItem.Visible = false;
                            }
                        }

                        if (oGroup.Name == "Amministrazione" || oGroup.Name == "Archivi")
                        {
                            oGroup.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the login and the related search, configuration and password-change entries. The
        /// chosen language and any other Session keys remain after logout.
        /// </summary>
        protected void ButtonLogout_Click(object sender, EventArgs e)
        {
            Session[DIM.AppConfig.SessContLogin] = null;
            Session[DIM.AppConfig.SessContIdReferente] = null;
            Session[DIM.AppConfig.SessContEsitoRicerca] = null; // rimuovo la ricerca effettuata
            Session[DIM.AppConfig.SessContModelConfigurazioneCorrente] = null;
            Session[DIM.AppConfig.SessContConfigurazioni] = null;
            Session[DIM.AppConfig.SessContLoad] = null;
            LoginRedirect();
        }

        //redirect alla pagina di login
        public void LoginRedirect()
        {
            try
            {
                Response.Redirect(string.Format("{0}/DIM/Login.aspx", ConfigurationManager.AppSettings[DIM.AppConfig.ChiaveApplicationRoot]));
            }
            catch { }
        }

        /// <summary>
        /// Sets each item's flag image from the item value: value "x" gives
        /// "{root}/Images/tinyFlags/x.png". It then selects the entry that matches the culture.
        /// </summary>
        protected void ComboboxLingua_Load(object sender, EventArgs e)
        {
            // assegno l'immagine in base al valore del combo
            foreach (ListEditItem item in ComboboxLingua.Items)
            {
                item.ImageUrl = ConfigurationManager.AppSettings[DIM.AppConfig.ChiaveApplicationRoot] + "/Images/tinyFlags/" + item.Value + ".png";
            }

            // A culture stored in Session takes priority over the thread culture. The fixed
            // indexes assume the items are ordered nl, de, en, es, fr, it. A culture name outside
            // these six leaves SelectedIndex unchanged.
            if (Session[DIM.AppConfig.SessContLinguaSelezionata] != null)
            {
                if (((System.Globalization.CultureInfo)Session[DIM.AppConfig.SessContLinguaSelezionata]).Name == "nl-NL")
                {
                    ComboboxLingua.SelectedIndex = 0;
                }
                if (((System.Globalization.CultureInfo)Session[DIM.AppConfig.SessContLinguaSelezionata]).Name == "de-DE")
                {
                    ComboboxLingua.SelectedIndex = 1;
                }
                if (((System.Globalization.CultureInfo)Session[DIM.AppConfig.SessContLinguaSelezionata]).Name == "en-US")
                {
                    ComboboxLingua.SelectedIndex = 2;
                }
                if (((System.Globalization.CultureInfo)Session[DIM.AppConfig.SessContLinguaSelezionata]).Name == "es-ES")
                {
                    ComboboxLingua.SelectedIndex = 3;
                }
                if (((System.Globalization.CultureInfo)Session[DIM.AppConfig.SessContLinguaSelezionata]).Name == "fr-FR")
                {
                    ComboboxLingua.SelectedIndex = 4;
                }
                if (((System.Globalization.CultureInfo)Session[DIM.AppConfig.SessContLinguaSelezionata]).Name == "it-IT")
                {
                    ComboboxLingua.SelectedIndex = 5;
                }
            }
            else
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "nl-NL")
                {
                    ComboboxLingua.SelectedIndex = 0;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == "de-DE")
                {
                    ComboboxLingua.SelectedIndex = 1;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == "en-US")
                {
                    ComboboxLingua.SelectedIndex = 2;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == "es-ES")
                {
                    ComboboxLingua.SelectedIndex = 3;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == "fr-FR")
                {
                    ComboboxLingua.SelectedIndex = 4;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == "it-IT")
                {
                    ComboboxLingua.SelectedIndex = 5;
                }
            }
        }
        protected void ComboboxLingua_ValueChanged(object sender, EventArgs e)
        {
            // Reloads the current URL with a new GET so the whole page renders again. The selected
            // value is not stored by this handler.
            Response.Redirect(Request.Url.ToString());
        }
        protected void nbMain_Load(object sender, EventArgs e)
        {
            // Load runs on a parent before its children, so Page_Load has already set group
            // visibility when the counters are computed here.
            LoadRequestsCounters();
        }
        #region RichiestaNavBar
        /// <summary>
        /// Also used as a login guard: without a login it redirects, except on the login page. With
        /// a login it fixes sprite image URLs and appends request counts to the three request
        /// items.
        /// </summary>
        public void LoadRequestsCounters()
        {
            // verifico se l'utente è loggato
            if (Session[DIM.AppConfig.SessContLogin] == null)
            {
                string url = HttpContext.Current.Request.Url.AbsoluteUri;

                if (url.IndexOf("Login.aspx", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    LoginRedirect();
                }
            }
            else
            {
                LoginUser utenteCorrente = (LoginUser)Session[DIM.AppConfig.SessContLogin];
                RichiestaBrandController requestBrand = new RichiestaBrandController();

                foreach (NavBarGroup group in nbMain.Groups)
                {
                    foreach (var obj in group.Items)
                    {
                        // Every item in every group is cast straight to NavBarItem, unlike
                        // Page_Load, which checks the type first.
                        NavBarItem navBarItem = (NavBarItem)obj;

                        if (navBarItem.Image != null && navBarItem.Image.SpriteProperties != null)
                        {
                            // The sprite CssClass is used as a path under the application root.
                            // For example, root "/app" and CssClass "/Images/x.png" give
                            // "/app/Images/x.png".
                            if (!String.IsNullOrEmpty(navBarItem.Image.SpriteProperties.CssClass)) navBarItem.Image.Url = ConfigurationManager.AppSettings[DIM.AppConfig.ChiaveApplicationRoot] + navBarItem.Image.SpriteProperties.CssClass;
                        }

                        if (navBarItem.NavigateUrl == "RichiestePending.aspx")
                        {
                            // Counts are queried only for visible groups, so hidden menus cost no
                            // database call and keep their markup text.
                            if (group.Visible)
                            {
                                int conteggiopendingOrders = requestBrand.CountUnansweredRequests(utenteCorrente.Id, utenteCorrente.Tipo);
                                // The label becomes the localized resource text plus the count in
                                // brackets, for example "{Pending} (4)".
                                navBarItem.Text = Resources.velsaVexResource.Pending + " (" + conteggiopendingOrders.ToString() + ")";
                            }
                        }
                        if (navBarItem.NavigateUrl == "RichiesteRichieste.aspx")
                        {
                            if (group.Visible)
                            {
                                int conteggioEnabled = requestBrand.CountAcceptedRequests(utenteCorrente.Id, utenteCorrente.Tipo);
                                navBarItem.Text = Resources.velsaVexResource.Enabled + " (" + conteggioEnabled.ToString() + ")";
                            }
                        }
                        if (navBarItem.NavigateUrl == "RichiesteRifiutate.aspx")
                        {
                            if (group.Visible)
                            {
                                int conteggioRifiutati = requestBrand.CountRefusedRequests(utenteCorrente.Id, utenteCorrente.Tipo);
                                navBarItem.Text = Resources.velsaVexResource.Refused + " (" + conteggioRifiutati.ToString() + ")";
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Each failed precondition (popup not open, no login, no pending-change flag) only reloads
        /// the page through RawUrl. A failed validation does not redirect, so the client script
        /// registered by IsNewPasswordValid can still show its message.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            if (AddEditWindow.ShowOnPageLoad)
            {
                if (Session[DIM.AppConfig.SessContLogin] != null)
                {
                    if (Session[DIM.AppConfig.SessContLoad] != null)
                    {
                        // Controllo la bontà di input
                        if (IsNewPasswordValid())
                        {
                            LoginUser oUser;

                            // Session is checked again, and a non-LoginUser value ends the handler
                            // with no reload.
                            if (Session[DIM.AppConfig.SessContLogin] != null)
                            {
                                if (Session[DIM.AppConfig.SessContLogin] is LoginUser)
                                {
                                    oUser = (LoginUser)Session[DIM.AppConfig.SessContLogin];
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }

                            // The LoginUser taken from Session is changed before the save, so
                            // these new values are present even if PutLoginUser later throws.
                            oUser.CambioPassword = false;
                            oUser.LogPwd = NewPasswordTextBox.Text;

                            LoginController LoginAccess = new LoginController();

                            // For ticket users, Parent is set to the Parent of the user returned
                            // by GetParentUser. It is left unchanged when no parent is found.
                            if (oUser.Tipo == TipoUser.TicketUser)
                            {
                                // recupero il parent
                                LoginUser oParent = LoginAccess.GetParentUser(oUser.Id);
                                if (oParent != null)
                                {
                                    oUser.Parent = oParent.Parent;
                                }
                            }

                            // aggiorno la password
                            try
                            {
                                System.Web.Http.IHttpActionResult ret = LoginAccess.PutLoginUser(oUser.Id, oUser);
                            }
                            catch
                            {
                                // On a failed save the error text goes to the client object and
                                // the handler returns. ShowOnPageLoad and the Session flag are
                                // untouched, so the popup comes back for another try.
                                ScriptManager.RegisterClientScriptBlock((Control)this, this.GetType(), Resources.velsaVexResource.Error, "component.SetText('" + Resources.velsaVexResource.SaveError + "');", true);
                                return;
                            }

                            Session[DIM.AppConfig.SessContLoad] = null;
                            AddEditWindow.ShowOnPageLoad = false;

                            if (oUser.Tipo != TipoUser.TicketUser)
                            {
                                // 13/12/2019 - Prima di effettuare il redirect occorre propagare verso i siti Cloud che devono girare le nuove credenziali
                                string eventMessage = "Changed Cloud users file credentials (" + oUser.LogName + ", " + oUser.LogPwd;
                                // The message is sent over a local named pipe. It must go out
                                // before the wait below, because the signal being waited for is
                                // expected to follow from it.
                                LogAction(eventMessage);

                                // 1) Create wait handle
                                stopWaitHandle = new AutoResetEvent(false);

                                // 2) Read event logs for event messages written by other proccess
                                EventLog applicationLog = new EventLog("Application", ".", "iQuote");
                                try
                                {
                                    // Only EventLogReadingException is caught here; any other
                                    // failure while subscribing leaves the handler.
                                    applicationLog.EntryWritten += new EntryWrittenEventHandler(ApplicationEvent_EntryWritten);
                                    applicationLog.EnableRaisingEvents = true;
                                }
                                catch (System.Diagnostics.Eventing.Reader.EventLogReadingException) { }

                                // 3) Wait for service to read event messages and write and event message
                                bool success = stopWaitHandle.WaitOne();
                            }

                            // RawUrl keeps the path and query string, so the same page reloads
                            // with the popup closed.
                            Response.Redirect(Request.RawUrl);
                        }
                        else
                        {
                            // Non faccio nulla, poichè al ritorno una luova finestra con gli shore avvisi di errore viene aperta. Se inserisco comandi di rediret l'errore non appare
                        }
                    }
                    else
                    {
                        Response.Redirect(Request.RawUrl);
                    }
                }
                else
                {
                    Response.Redirect(Request.RawUrl);
                }
            }
            else
            {
                Response.Redirect(Request.RawUrl);
            }
        }

        /// <summary>
        /// Sends one line of text to the local pipe server. It waits up to 2000 ms to connect and
        /// ignores a failed connect. Writing to a pipe that is not connected then throws, and the
        /// outer catch drops the message without any error.
        /// </summary>
        private void LogAction(string logText)
        {
            try
            {
                using (System.IO.Pipes.NamedPipeClientStream pipeClient = new System.IO.Pipes.NamedPipeClientStream(".", "TestPipeMessage", System.IO.Pipes.PipeDirection.Out))
                {
                    try
                    {
                        pipeClient.Connect(2000);
                    }
                    catch (Exception) { }

                    // Disposing the writer flushes the line and closes the pipe.
                    using (System.IO.StreamWriter sr = new System.IO.StreamWriter(pipeClient))
                    {
                        sr.WriteLine(logText);
                    }
                }
            }
            catch (Exception) { }
        }

        // 4) Action to carry out when event message found
        private void ApplicationEvent_EntryWritten(object sender, EntryWrittenEventArgs e)
        {
            //eventMessage is found as defined by event log id of 999
            if (e.Entry.InstanceId == 999)
            {
                // Indicate wait condition can be released
                bool released = stopWaitHandle.Set();
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins: a non-empty current password, at
        /// least 6 characters in both new fields, an exact case-sensitive match between them, and
        /// then the current password against LogPwd of the Session user. Each failure sends its
        /// message to the client object named component.
        /// </summary>
        public bool IsNewPasswordValid()
        {
            LoginUser oUser;

            if (Session[DIM.AppConfig.SessContLogin] != null)
            {
                if (Session[DIM.AppConfig.SessContLogin] is LoginUser)
                {
                    oUser = (LoginUser)Session[DIM.AppConfig.SessContLogin];
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Verifiche minime sulla qualità delle password
            if (string.IsNullOrEmpty(OldPasswordTextBox.Text))
            {
                ScriptManager.RegisterClientScriptBlock((Control)this, this.GetType(), Resources.velsaVexResource.Error, "component.SetText('" + Resources.velsaVexResource.InsertCurrentPassword + "');", true);
                return false;
            }

            // Example: "abc12" has 5 characters and is rejected, while "abc123" passes this check.
            if (string.IsNullOrEmpty(NewPasswordTextBox.Text) || NewPasswordTextBox.Text.Length < 6 || string.IsNullOrEmpty(RepeatedNewPasswordTextBox.Text) || RepeatedNewPasswordTextBox.Text.Length < 6)
            {
                ScriptManager.RegisterClientScriptBlock((Control)this, this.GetType(), Resources.velsaVexResource.Error, "component.SetText('" + Resources.velsaVexResource.PasswordLength + "');", true);
                return false;
            }

            if (!NewPasswordTextBox.Text.Equals(RepeatedNewPasswordTextBox.Text))
            {
                ScriptManager.RegisterClientScriptBlock((Control)this, this.GetType(), Resources.velsaVexResource.Error, "component.SetText('" + Resources.velsaVexResource.NewPasswordNotEquals + "');", true);
                return false;
            }

            // Controllo la password come definita nell'interfaccia
            if (oUser.LogPwd == OldPasswordTextBox.Text)
            {
                // Password corretta
                return true;
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock((Control)this, this.GetType(), Resources.velsaVexResource.Error, "component.SetText('" + Resources.velsaVexResource.NewPasswordNotEquals + "');", true);
                return false;
            }
        }
    }
}
