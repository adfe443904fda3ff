/*
 * Runs the shared administration layout. On each load it sends visitors with no LoginUser in
 * session to the login address, shows the user's name and caches the server type in session. It
 * then walks the nbMain groups, setting item URLs and visibility from the QRMCOMSRV preference,
 * the server type, the user type and whether a ReplacedUser session entry exists. Other Load
 * handlers fill the language combobox and the navbar image URLs from the app setting read through
 * GetParameterName(27862). When CambioPassword is set, Page_Load opens the AddEditWindow popup,
 * and ButtonOK_Click validates the new password, saves it through LoginController and reloads the
 * page.
 */
using DevExpress.Web;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using velsaVex.Enums;
using velsaVex.Controllers;
using Resources;
using System.Threading;
using STRINGA = ArticleImport.CustomerLogger;
using static ArticleImport.StringTable;


namespace velsaVex.Administration {
    public class MasterPage : System.Web.UI.MasterPage {
        protected ContentPlaceHolder head;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ASPxComboBox ComboboxLingua;
        protected Button ButtonLogout;
        protected Label UserNameLabel;
        protected ASPxNavBar nbMain;
        protected Label VersionLbl;
        protected ContentPlaceHolder MainContent;
        /// <summary>
        /// Popup holding the three password boxes and ButtonOK; its ShowOnPageLoad flag also serves
        /// as the first gate in ButtonOK_Click.
        /// </summary>
        protected ASPxPopupControl AddEditWindow;
        protected PopupControlContentControl PopupControlContentControl;
        protected ASPxTextBox OldPasswordTextBox;
        protected ASPxTextBox NewPasswordTextBox;
        protected ASPxTextBox RepeatedNewPasswordTextBox;
        protected Button ButtonOK;

        protected void Page_Load(object sender, EventArgs e) {
            // The session entry under GetParameterName(1170352) holds the LoginUser; without it,
            // nothing else below runs except the version label.
            if (Session[GetParameterName(1170352)] == null) {
                LoginRedirect();
            }
            else {
                LoginUser loginuser = (LoginUser)Session[GetParameterName(1170352)];
                // The name label is shown when either Nome or Cognome is non-empty; the format
                // string receives both, so a missing part is formatted as an empty string.
                if ((loginuser.Nome != null && loginuser.Nome != "") || (loginuser.Cognome != null && loginuser.Cognome != "")) {
                    this.UserNameLabel.Visible = true;
                    this.UserNameLabel.Text = string.Format(GetParameterName(917813), loginuser.Nome, loginuser.Cognome);
                }
                else {
                    UserNameLabel.Visible = false;
                }

                // The server type is asked of LoginController only once per session and cached
                // under "TipoServer"; later loads read the cached value.
                TipoServer? tiposerver = null;
                if (Session["TipoServer"] != null) {
                    tiposerver = (TipoServer)Session["TipoServer"];
                }
                if (!tiposerver.HasValue) {
                    LoginController lc = new LoginController();

                    tiposerver = lc.GetServerType();
                    Session["TipoServer"] = tiposerver;
                }

                // Any non-null ReplacedUser entry, whatever its value, counts as an active
                // replacement and hides the menus handled below.
                bool ShowReplacedUserMenu = false;
                //Verifichiamo che sia attiva la sostituzione dell'utente
                if (Session["ReplacedUser"] != null) {
                    //Chiave esistente, quindi utente sostituito
                    ShowReplacedUserMenu = true;
                }

                //Menu
                foreach (NavBarGroup group in this.nbMain.Groups) {
                    // Every item in this group reads the same QRMCOMSRV preference, whose Valore
                    // must contain a ';': the part before it fills the first format slot, and the
                    // part after it, passed through SanitizeFileName, fills the second. An empty
                    // or missing preference leaves the item's URL as it was.
                    if (group.Name == "CtraAmministrazione") {
                        //Amminitrsazione
                        foreach (NavBarItem navBarItem in group.Items) {
                            if (navBarItem.Name == "AC") {
                                PreferenzeUtenteController ppconfiguration = new PreferenzeUtenteController();
                                PreferenzeUtente prefsystem = ppconfiguration.GetPreferenzaByChiave("QRMCOMSRV");
                                if (prefsystem != null) {
                                    if (!string.IsNullOrEmpty(prefsystem.Valore)) {
                                        // For "AC" the URL is always the formatted one, whatever
                                        // the server type.
                                        string val = STRINGA.SanitizeFileName(prefsystem.Valore.Split(';')[1]);

                                        navBarItem.NavigateUrl = string.Format(
                                            GetParameterName(1174212),
                                            prefsystem.Valore.Split(';')[0],
                                            val);
                                    }
                                }
                            }
                            else if (navBarItem.Name == "RDB") {
                                PreferenzeUtenteController ppconfiguration = new PreferenzeUtenteController();
                                PreferenzeUtente comdir = ppconfiguration.GetPreferenzaByChiave("QRMCOMSRV");
                                if (comdir != null) {
                                    if (!string.IsNullOrEmpty(comdir.Valore)) {
                                        string val = STRINGA.SanitizeFileName(comdir.Valore.Split(';')[1]);
                                        // Unlike the FTC and Documenti rules further down, this
                                        // branch tests the static IQuoteContext.TipoServer, not
                                        // the session value cached above. On the cloud server
                                        // type, the item gets a formatted URL and a Target;
                                        // otherwise it gets a fixed URL.
                                        if (IQuoteContext.TipoServer == TipoServer.DranedexCloudServer) {
                                            navBarItem.NavigateUrl = string.Format(
                                                    GetParameterName(1174389),
                                                    comdir.Valore.Split(';')[0], val);
                                            navBarItem.Target = GetParameterName(1174553);
                                        }
                                        else {
                                            // This fixed URL and the ones assigned at the matching
                                            // else branches below are the values ShowHideDimMenu
                                            // looks for to find these items later.
                                            navBarItem.NavigateUrl = GetParameterName(1174566);
                                        }
                                    }
                                }
                            }
                            else if (navBarItem.Name == "DB") {
                                PreferenzeUtenteController ppconfiguration = new PreferenzeUtenteController();
                                PreferenzeUtente dir = ppconfiguration.GetPreferenzaByChiave("QRMCOMSRV");
                                if (dir != null) {
                                    if (!string.IsNullOrEmpty(dir.Valore)) {
                                        string val = STRINGA.SanitizeFileName(dir.Valore.Split(';')[1]);
                                        if (IQuoteContext.TipoServer == TipoServer.DranedexCloudServer) {
                                            navBarItem.NavigateUrl = string.Format(
                                                GetParameterName(1174644),
                                                dir.Valore.Split(';')[0], val);
                                            navBarItem.Target = GetParameterName(1174553);
                                        }
                                        else {
                                            navBarItem.NavigateUrl = GetParameterName(1174796);
                                        }
                                    }
                                }
                            }
                            else if (navBarItem.Name == "UPD") {
                                PreferenzeUtenteController ppconfiguration = new PreferenzeUtenteController();
                                PreferenzeUtente dir = ppconfiguration.GetPreferenzaByChiave("QRMCOMSRV");
                                if (dir != null && !string.IsNullOrEmpty(dir.Valore)) {
                                    string val = STRINGA.SanitizeFileName(dir.Valore.Split(';')[1]);
                                    if (IQuoteContext.TipoServer == TipoServer.DranedexCloudServer) {
                                        navBarItem.NavigateUrl = string.Format(
                                            GetParameterName(1174884),
                                            dir.Valore.Split(';')[0], val);
                                        navBarItem.Target = GetParameterName(1174553);
                                    }
                                    else {
                                        navBarItem.NavigateUrl = GetParameterName(1175042);
                                    }
                                }
                            }
                            else if (navBarItem.Name == "OBD") {
                                PreferenzeUtenteController ppconfigObd = new PreferenzeUtenteController();
                                PreferenzeUtente dirObd = ppconfigObd.GetPreferenzaByChiave("QRMCOMSRV");
                                if (dirObd != null) {
                                    if (!string.IsNullOrEmpty(dirObd.Valore)) {
                                        string val = STRINGA.SanitizeFileName(dirObd.Valore.Split(';')[1]);
                                        if (IQuoteContext.TipoServer == TipoServer.DranedexCloudServer) {
                                            navBarItem.NavigateUrl = string.Format(
                                                GetParameterName(1175128),
                                                dirObd.Valore.Split(';')[0], val);
                                            navBarItem.Target = GetParameterName(1174553);
                                        }
                                        else {
                                            navBarItem.NavigateUrl = GetParameterName(1175288);
                                        }
                                    }
                                }
                            }
                        }

                        // The group is shown only when the session entry under
                        // GetParameterName(1175347) is a TipoUser and no user replacement is
                        // active; a missing entry or one of another type hides the whole group.
                        if (Session[GetParameterName(1175347)] is TipoUser?) {
                            TipoUser? tipoutente = (TipoUser?)Session[GetParameterName(1175347)];
                            if (ShowReplacedUserMenu || !tipoutente.HasValue) {
                                group.Visible = false;
                            }
                            else {
                                group.Visible = true;
                            }
                        }
                        else {
                            group.Visible = false;
                        }
                    }
                    else if (group.Name == "CtraIQuote") {
                        //iQuote
                        foreach (NavBarItem navBarItem in group.Items) {
                            if (navBarItem.Name == "FTC") {
                                // A null server type falls back to the enum's default value
                                // through GetValueOrDefault, so FTC is hidden only on an explicit
                                // cloud server type or during a replacement.
                                if (ShowReplacedUserMenu || tiposerver.GetValueOrDefault() == TipoServer.DranedexCloudServer) {
                                    navBarItem.Visible = false;
                                }
                            }
                        }
                    }
                    else if (group.Name == "CtraDocumenti") {
                        //Documenti
                        foreach (NavBarItem navBarItem in group.Items) {
                            // "DIC" always stays visible. Every other item is hidden during a
                            // replacement or on the cloud server type, and is set visible again
                            // otherwise.
                            if (navBarItem.Name != "DIC") {
                                if (ShowReplacedUserMenu || tiposerver.GetValueOrDefault() == TipoServer.DranedexCloudServer) {
                                    navBarItem.Visible = false;
                                    continue;
                                }
                            }
                            navBarItem.Visible = true;
                        }
                    }
                    else if (group.Name == GetParameterName(1175514)) {
                        foreach (NavBarItem navBarItem in group.Items) {
                            // Two rules apply in sequence. First, during a replacement or on the
                            // cloud server type, the eight listed names are hidden and every other
                            // item is made visible. Then, if an item is still visible, the two
                            // further names are hidden during a replacement only. For example, an
                            // item matching GetParameterName(1175909) stays visible on the cloud
                            // server with no replacement, but is hidden once ReplacedUser is set.
                            if (ShowReplacedUserMenu || tiposerver.GetValueOrDefault() == TipoServer.DranedexCloudServer) {
                                navBarItem.Visible = navBarItem.Name != GetParameterName(1175539) && navBarItem.Name != GetParameterName(1175582) &&
                                    navBarItem.Name != GetParameterName(1175619) && navBarItem.Name != GetParameterName(1175682) &&
                                    navBarItem.Name != GetParameterName(1175739) && navBarItem.Name != GetParameterName(1175770) &&
                                    navBarItem.Name != GetParameterName(1175817) && navBarItem.Name != GetParameterName(1175846);
                            }

                            if (navBarItem.Visible) {
                                navBarItem.Visible = !(ShowReplacedUserMenu) ||
                                    (navBarItem.Name != GetParameterName(1175909) && navBarItem.Name != GetParameterName(1175950));
                            }
                        }
                    }
                }

                // A pending password change opens the popup on every load until it is saved. The
                // session flag is what ButtonOK_Click checks, and the default button lets Enter
                // submit the popup.
                if (loginuser.CambioPassword.GetValueOrDefault()) {
                    AddEditWindow.ShowOnPageLoad = true;
                    Session["ShowPopupChangePassword"] = true;
                    form1.DefaultButton = ButtonOK.UniqueID;
                }
            }

            // The label shows the file version of the executing assembly; Version.Parse throws if
            // that FileVersion is empty or not in dotted numeric form. It runs for unauthenticated
            // requests too, after LoginRedirect.
            Version version = Version.Parse(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
            VersionLbl.Text = "v. " + version.ToString();
        }

        protected void ButtonLogout_Click(object sender, EventArgs e) {
            // Clears the user, the logo and the user-type entries before redirecting, so the next
            // Page_Load finds no user and redirects to login again.
            Session[GetParameterName(1170352)] = null;
            Session["LogoGestionale"] = null;
            Session[GetParameterName(1175347)] = null;

            LoginRedirect();
        }

        public void LoginRedirect() {
            try {
                // The target is a fixed format string filled with the base address from app
                // settings. Exceptions from building the URL or redirecting are caught here and
                // not reported.
                Response.Redirect(string.Format(GetParameterName(917687), ConfigurationManager.AppSettings[GetParameterName(27862)]));
            }
            catch {
                //ignore
            }
        }

        protected void ComboboxLingua_Load(object sender, EventArgs e) {
            foreach (ListEditItem item in this.ComboboxLingua.Items) {
                // Each flag image URL is built from the base address, a fixed prefix, the item's
                // own value and a fixed suffix, so the item values must match the image file
                // names.
                item.ImageUrl = ConfigurationManager.AppSettings[GetParameterName(27862)] + GetParameterName(918317) + item.Value + GetParameterName(918342);
            }

            // The culture stored in session takes priority over the thread culture. Six culture
            // names map to indices 0 through 5, so the combobox items must be in that order. A
            // name matching none of them leaves SelectedIndex unchanged.
            if (Session[GetParameterName(918298)] != null) {
                if (((System.Globalization.CultureInfo)Session[GetParameterName(918298)]).Name == GetParameterName(918220)) {
                    ComboboxLingua.SelectedIndex = 0;
                }
                if (((System.Globalization.CultureInfo)Session[GetParameterName(918298)]).Name == GetParameterName(918209)) {
                    ComboboxLingua.SelectedIndex = 1;
                }
                if (((System.Globalization.CultureInfo)Session[GetParameterName(918298)]).Name == GetParameterName(918264)) {
                    ComboboxLingua.SelectedIndex = 2;
                }
                if (((System.Globalization.CultureInfo)Session[GetParameterName(918298)]).Name == GetParameterName(918242)) {
                    ComboboxLingua.SelectedIndex = 3;
                }
                if (((System.Globalization.CultureInfo)Session[GetParameterName(918298)]).Name == GetParameterName(918253)) {
                    ComboboxLingua.SelectedIndex = 4;
                }
                if (((System.Globalization.CultureInfo)Session[GetParameterName(918298)]).Name == GetParameterName(918231)) {
                    ComboboxLingua.SelectedIndex = 5;
                }
            }
            else {
                if (Thread.CurrentThread.CurrentCulture.Name == GetParameterName(918220)) {
                    ComboboxLingua.SelectedIndex = 0;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == GetParameterName(918209)) {
                    ComboboxLingua.SelectedIndex = 1;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == GetParameterName(918264)) {
                    ComboboxLingua.SelectedIndex = 2;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == GetParameterName(918242)) {
                    ComboboxLingua.SelectedIndex = 3;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == GetParameterName(918253)) {
                    ComboboxLingua.SelectedIndex = 4;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == GetParameterName(918231)) {
                    ComboboxLingua.SelectedIndex = 5;
                }
            }
        }

        protected void ComboboxLingua_ValueChanged(object sender, EventArgs e) {
            // Reloads the same URL with a fresh request; this handler does not store the chosen
            // language itself.
            Response.Redirect(Request.Url.ToString());
        }

        protected void nbMain_Load(object sender, EventArgs e) {
            foreach (NavBarGroup group in this.nbMain.Groups) {
                foreach (NavBarItem navBarItem in group.Items) {
                    // Only items that have an image with a non-empty sprite CssClass are changed;
                    // the class name is appended to the base address from app settings and used as
                    // the image URL.
                    if (navBarItem.Image != null) {
                        if (navBarItem.Image.SpriteProperties != null) {
                            if (!string.IsNullOrEmpty(navBarItem.Image.SpriteProperties.CssClass)) {
                                navBarItem.Image.Url = ConfigurationManager.AppSettings[GetParameterName(27862)]
                                    + navBarItem.Image.SpriteProperties.CssClass;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the administration group's visibility to Show. When the group is shown and a user
        /// type is given, it changes only the items whose NavigateUrl equals one of the four fixed
        /// non-cloud URLs assigned in Page_Load. Those items are hidden for TicketUser and shown
        /// for Customer or CustomerAdministrator; for any other type they keep their current
        /// visibility. Items with a formatted cloud URL are never touched.
        /// </summary>
        public void ShowHideDimMenu(bool Show, TipoUser? TipoUtente = null) {
            foreach (NavBarGroup group in this.nbMain.Groups) {
                if (group.Name == "CtraAmministrazione") {
                    group.Visible = Show;

                    if (group.Visible) {
                        //Amminitrsazione
                        if (TipoUtente.HasValue) {
                            foreach (var navBarItemObj in group.Items) {
                                if (navBarItemObj is NavBarItem) {
                                    var navBarItem = (NavBarItem)navBarItemObj;
                                    if (navBarItem.NavigateUrl == GetParameterName(1174796) || navBarItem.NavigateUrl == GetParameterName(1175042) || navBarItem.NavigateUrl == GetParameterName(1174566) || navBarItem.NavigateUrl == GetParameterName(1175288)) {
                                        if (TipoUtente.GetValueOrDefault() == TipoUser.TicketUser) {
                                            navBarItem.Visible = false;
                                        }
                                        else if (TipoUtente.GetValueOrDefault() == TipoUser.Customer || TipoUtente.GetValueOrDefault() == TipoUser.CustomerAdministrator) {
                                            navBarItem.Visible = true;
                                        }
                                    }
                                    else {
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected void ButtonOK_Click(object sender, EventArgs e) {
            // The save path runs only when the popup is open, a user is in session and the
            // change-password flag is set; in every other case the page is simply reloaded from
            // its raw URL.
            if (AddEditWindow.ShowOnPageLoad) {
                if (Session[GetParameterName(1170352)] != null) {
                    if (Session["ShowPopupChangePassword"] != null) {
                        if (!IsNewPasswordValid()) {
                            return;
                        }

                        //gestione nuova password                
                        LoginUser luser = null;
                        if (Session[GetParameterName(1170352)] != null) {
                            if (Session[GetParameterName(1170352)] is LoginUser) {
                                luser = (LoginUser)Session[GetParameterName(1170352)];
                            }
                            else {
                                return;
                            }
                        }
                        else {
                            return;
                        }

                        // The context is opened for the tenant in the CustomerCode session entry,
                        // or for the default tenant name when that entry is missing. It is used
                        // only to read SetStrongPassword.
                        using (var ctx = new IQuoteContext(false, 300, Session["CustomerCode"]?.ToString() ?? IQuoteContext.TENANTIQUOTENAME)) {
                            if (ctx.SetStrongPassword) {
                                // When the strong policy is on, any score below VeryStrong rejects
                                // the password and shows the policy text; the popup stays open
                                // because nothing has been saved.
                                if (STRINGA.GetPasswordScore(this.NewPasswordTextBox.Text) != PasswordScore.VeryStrong) {
                                    // Each error message is wrapped between two fixed strings and
                                    // registered as a client script block keyed by the Error
                                    // resource text, so it runs when the response is rendered.
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, GetParameterName(918924) + Resources.velsaVexResource.StrongPasswordPolicies + GetParameterName(918939), true);
                                    return;
                                }
                            }
                        }

                        // Clearing CambioPassword is what keeps the popup closed on later loads,
                        // once the change is saved.
                        luser.CambioPassword = false;
                        luser.LogPwd = this.NewPasswordTextBox.Text;

                        LoginController lc = new LoginController();
                        try {
                            // A failure while saving shows SaveError and returns without clearing
                            // the session flag, so the popup stays open for another try.
                            lc.PutLoginUser(luser.Id, luser);
                        }
                        catch {
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, GetParameterName(918924) + Resources.velsaVexResource.SaveError + GetParameterName(918939), true);
                            return;
                        }

                        //chiudo la pop-up
                        Session["ShowPopupChangePassword"] = null;
                        AddEditWindow.ShowOnPageLoad = false;
                        // The redirect makes Page_Load run again on a fresh request, where the
                        // cleared CambioPassword no longer opens the popup.
                        Response.Redirect(Request.RawUrl);
                    }
                    else {
                        Response.Redirect(Request.RawUrl);
                    }
                }
                else {
                    Response.Redirect(Request.RawUrl);
                }
            }
            else {
                Response.Redirect(Request.RawUrl);
            }
            return;
        }

        /// <summary>
        /// Checks run in this order, and the first failure returns false: a LoginUser in session
        /// (no message if missing), a non-empty current password, new and repeated passwords of at
        /// least six characters each, and then equal new passwords together with a current password
        /// matching LogPwd.
        /// </summary>
        public bool IsNewPasswordValid() {
            //controllo campi
            LoginUser luser;
            if (Session[GetParameterName(1170352)] != null) {
                if (Session[GetParameterName(1170352)] is LoginUser) {
                    luser = (LoginUser)Session[GetParameterName(1170352)];
                }
                else {
                    return false;
                }
            }
            else {
                return false;
            }

            if (string.IsNullOrEmpty(this.OldPasswordTextBox.Text)) {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, GetParameterName(918924) + Resources.velsaVexResource.InsertCurrentPassword + GetParameterName(918939), true);
                return false;
            }

            // For example, a new password "abc12" has length 5 and fails here with PasswordLength,
            // even if the repeated one matches.
            if (string.IsNullOrEmpty(this.NewPasswordTextBox.Text) || (this.NewPasswordTextBox.Text != null && this.NewPasswordTextBox.Text.Length < 6) || string.IsNullOrEmpty(this.RepeatedNewPasswordTextBox.Text) || (this.RepeatedNewPasswordTextBox.Text != null && this.RepeatedNewPasswordTextBox.Text.Length < 6)) {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, GetParameterName(918924) + Resources.velsaVexResource.PasswordLength + GetParameterName(918939), true);
                return false;
            }

            // Both a mismatch between the two new passwords and a wrong current password end at
            // the same NewPasswordNotEquals message below; for example, new "secret1" with repeat
            // "secret2" fails here.
            if (this.NewPasswordTextBox.Text.Equals(this.RepeatedNewPasswordTextBox.Text)) {
                if (luser.LogPwd == this.OldPasswordTextBox.Text) {
                    return true;
                }
            }

            ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, GetParameterName(918924) + Resources.velsaVexResource.NewPasswordNotEquals + GetParameterName(918939), true);
            return false;
        }
    }
}
