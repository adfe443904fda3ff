/*
 * Stores the account username and encrypted password as one preference value of the form
 * username;encrypted, and checks them through LicenseUserController.ValidateUser when saving.
 * Page_Load uses a GUID kept in both ViewState and Session to spot refreshed posts. It refills the
 * form only when no button is being handled, on a refresh, or for GoToDimButton, and it redirects
 * to the backoffice once USERLOGGED is in Session. A save that validates sets USERLOGGED, so the
 * next request redirects. GoToDimButton builds a direct-link URL from app settings and the typed
 * username.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    public partial class iQuoteAccount : BaseClass
    {
        #region "Properties"

        private bool _ispagerefresh;
        /// <summary>
        /// Set to true in Page_Load when the post looks like a refresh; it is false for each new
        /// request.
        /// </summary>
        public bool IsPageRefresh {
            get { return _ispagerefresh; }
            set { _ispagerefresh = value; }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        // Traccia il pulsante cliccato
        private string _pulsanteid;
        public string ButtonID {
            get { return _pulsanteid ; }
            set { _pulsanteid = value; }
        }
        /// <summary>
        /// ASP.NET runs this during postback data processing, ahead of Page_Load, so ButtonID holds
        /// the clicked Button's ID when Page_Load checks it.
        /// </summary>
        public override void RegisterRequiresRaiseEvent(IPostBackEventHandler control)
        {
            base.RegisterRequiresRaiseEvent(control);
            if (control is Button && !IsPageRefresh)
            {
                Button button = (Button)control;
                ButtonID = button.ID;
            }
            else
                ButtonID = null;
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.ViewState[this.ToString() + "ViewState_Guid"] = System.Guid.NewGuid().ToString();
                Session[this.ToString() + "SessionGuid"] = this.ViewState[this.ToString() + "ViewState_Guid"].ToString();
            }
            else
            {
                try
                {
                    // A stale GUID marks a refresh. A missing Session key makes ToString throw,
                    // and the catch handles that case.
                    if (this.ViewState[this.ToString() + "ViewState_Guid"].ToString() != Session[this.ToString() + "SessionGuid"].ToString()) IsPageRefresh = true;

                    Session[this.ToString() + "SessionGuid"] = System.Guid.NewGuid().ToString();
                    this.ViewState[this.ToString() + "ViewState_Guid"] = Session[this.ToString() + "SessionGuid"].ToString();
                }
                catch
                {
                    IsPageRefresh = true;
                }
            }

            if (ButtonID == "UpdateFieldDescription")
                return;

            // Not reloading on a Save click keeps the posted username and password for
            // ButtonSave_Click.
            if (IsPageRefresh) LoadPreferenze();
            if (string.IsNullOrEmpty(ButtonID)) LoadPreferenze(); // Non è successo nulla. Forzo la Load
            if (ButtonID == "GoToDimButton") LoadPreferenze(); // Forse il server è sveglio adesso

            bool LoggedIn = false;
            if (Session["USERLOGGED"] != null) LoggedIn = true;
            // This check comes after the reload above. With endResponse true, the request ends
            // here.
            if (LoggedIn)
                Response.Redirect(string.Format("{0}Default.aspx", ConfigurationManager.AppSettings["UrlPathPortalBackoffice"]), true);

            this.Page.Form.DefaultButton = ButtonSave.UniqueID;
        }

        public void LoadPreferenze()
        {
            PreferenzeUtenteController C = new PreferenzeUtenteController();
            PreferenzeUtente P = C.GetPreferenzaByChiave(IQuoteContext.PreferenzeCheck);
            if (P != null)
            if (!string.IsNullOrEmpty(P.Valore))
            {
                // Exactly two parts are needed. admin;XYZ loads, while a username containing a
                // semicolon yields three parts and nothing is filled.
                var utenteCheckDati = P.Valore.Split(';');
                if (utenteCheckDati != null)
                if (utenteCheckDati.Count() == 2)
                {
                    TextBoxUsername.Text = utenteCheckDati[0];

                    string psw = "";
                    // An empty second part, saved when no password was typed, leaves the password
                    // blank instead of calling Decrypt.
                    if (!string.IsNullOrEmpty(utenteCheckDati[1]))
                        psw = TabellaBase.Decrypt(utenteCheckDati[1]);

                    // The password goes to the control through its client-side Init script,
                    // escaped by JavaScriptStringEncode to stay inside the quoted literal.
                    TextBoxPassword.ClientSideEvents.Init = "function(s,e)\r\n" +
                        "{\r\n" +
                        "  s.SetText('" + HttpUtility.JavaScriptStringEncode(psw) + "');\r\n" +
                        "}";
                }
            }
        }

        public async Task<bool> SavePreferenze()
        {
            PreferenzeUtenteController C = new PreferenzeUtenteController();
            PreferenzeUtente P = C.GetPreferenzaByChiave(IQuoteContext.PreferenzeCheck);

            if (P != null)
            {
                SetValues(P);
                try
                {
                    C.PutPreferenzeUtente(P.Id, P);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">" + Resources.velsaVexResource.SaveError + "<" + "/script>", true);
                    return false;
                }
            }
            else
            {
                P = new PreferenzeUtente() { Chiave = IQuoteContext.PreferenzeCheck };
                SetValues(P);
                try
                {
                    var httpresult = C.PostPreferenzeUtente(Guid.Empty, P);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">" + Resources.velsaVexResource.SaveError + "<" + "/script>", true);
                    return false;
                }
            }
            // This runs after the preference is stored. An empty username or password only shows
            // InvalidCredentials, and the method still returns true.
            if (string.IsNullOrEmpty(TextBoxUsername.Text) || string.IsNullOrEmpty(TextBoxPassword.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">" + Resources.velsaVexResource.InvalidCredentials + "<" + "/script>", true);
            }
            else
            {
                var CLic = new LicenseUserController();
                // Both parts come from the value SetValues just built, so the password passed here
                // is the encrypted text, not the typed one.
                TipoUser? tipoUser = await CLic.ValidateUser(P.Valore.Split(';')[0], P.Valore.Split(';')[1]);
                // A null user type means validation failed, so the session login is cleared and
                // the menu hidden. Otherwise the type goes into USERLOGGED, which makes the next
                // Page_Load redirect.
                if (tipoUser == null)
                {
                    Session["USERLOGGED"] = null;
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">" + Resources.velsaVexResource.InvalidCredentials + "<" + "/script>", true);
                    ((MasterPage)(this.Master)).ShowHideDimMenu(false, null);
                }
                else
                {
                    Session["USERLOGGED"] = tipoUser;
                    ((MasterPage)(this.Master)).ShowHideDimMenu(true, tipoUser);
                }
                    
            }
            // It returns true even when validation failed, so ButtonSave_Click still reloads the
            // form.
            return true;
        }

        public void SetValues(PreferenzeUtente Utente)
        {
            string encryptedpsw = "";
            if (!string.IsNullOrEmpty(TextBoxPassword.Text))
                encryptedpsw = TabellaBase.Encrypt(TextBoxPassword.Text);
            // An empty password gives admin; which still splits into two parts, the second one
            // empty.
            string utenteCheckDati = string.Format("{0};{1}", TextBoxUsername.Text, encryptedpsw);

            Utente.Valore = utenteCheckDati;
        }

        protected async void ButtonSave_Click(object sender, EventArgs e)
        {
            if (await SavePreferenze())
            {
                IQuoteContext C = new IQuoteContext();
                // This runs only after SavePreferenze returns true, and then the form is refilled
                // from the stored value.
                C.ReadPreferenzeServer();
                LoadPreferenze();
            }
        }

        protected void ButtonCancel_Click(object sender, EventArgs e)
        {
            // No action is taken; only what Page_Load did for this postback happens.
            if (IsPageRefresh) { }; // Non faccio nulla
        }

        protected void GoToDimButton_Click(object sender, EventArgs e)
        {
            // Builds a site-root URL whose query carries the database name and server from app
            // settings, a fixed sql type and the typed username.
            var querystring = string.Format("/?DBName={0}&DBServer={1}&DBType={2}&DBUser={3}", 
                ConfigurationManager.AppSettings["DirectLinkDBName"], ConfigurationManager.AppSettings["DirectLinkDBServer"], "sql", TextBoxUsername.Text);
            try
            {
                Response.Redirect(querystring);
            }
            catch {  }
        }
    }
}
