/*
 * Edits the proxy settings, which are stored as one user preference serialized to XML by
 * ServerProxy. Page_Load first spots refreshed posts by comparing a GUID kept in both ViewState
 * and Session. It then redirects away for logged-in users or on the cloud server, and otherwise
 * refills the form only when no button is being handled, on a refresh, or for GoToDimButton.
 * Saving builds the XML in SetXmlValues and then updates or creates the preference.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    public partial class ProxyOptions : BaseClass
    {
        #region "Properties"

        private bool _ispagerefresh;
        /// <summary>
        /// Set to true in Page_Load when the post looks like a refresh. Each request gets a new
        /// page instance, so it starts false.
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
        /// ASP.NET calls this while it processes postback data, before Page_Load, so ButtonID
        /// already names the clicked Button when Page_Load branches on it.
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
                // On the first GET the same new GUID goes into ViewState and Session, so the next
                // postback can show that it carries the latest form.
                this.ViewState[this.ToString() + "ViewState_Guid"] = System.Guid.NewGuid().ToString();
                Session[this.ToString() + "SessionGuid"] = this.ViewState[this.ToString() + "ViewState_Guid"].ToString();
            }
            else
            {
                try
                {
                    // A resubmitted older form carries a GUID that Session has since replaced, so
                    // the two differ. If a key is missing, ToString on null throws and the catch
                    // treats the post as a refresh.
                    if (this.ViewState[this.ToString() + "ViewState_Guid"].ToString() != Session[this.ToString() + "SessionGuid"].ToString()) IsPageRefresh = true;

                    // The GUID is rotated on every postback, so each rendered form passes the
                    // check only once.
                    Session[this.ToString() + "SessionGuid"] = System.Guid.NewGuid().ToString();
                    this.ViewState[this.ToString() + "ViewState_Guid"] = Session[this.ToString() + "SessionGuid"].ToString();
                }
                catch
                {
                    IsPageRefresh = true;
                }
            }

            // The server type is looked up once through LoginController and then cached in
            // Session.
            TipoServer? serverType = null;
            if (Session["ServerType"] != null) serverType = (TipoServer)Session["ServerType"];
            if (serverType == null)
            {
                var cLogin = new LoginController();
                serverType = cLogin.GetServerType();
                Session["ServerType"] = serverType;
            }

            bool LoggedIn = false;
            if (Session["USERLOGGED"] != null) LoggedIn = true;
            // Redirect with endResponse true stops the request, so nothing below it runs.
            if ((LoggedIn) || (serverType == TipoServer.DranedexCloudServer))
                Response.Redirect(string.Format("{0}Default.aspx", ConfigurationManager.AppSettings["UrlPathPortalBackoffice"]), true);

            if (ButtonID == "UpdateFieldDescription")
                return;

            // Stored values are not reloaded on a Save click, so the posted field values reach
            // ButtonSave_Click instead of being overwritten.
            if (IsPageRefresh) LoadPreferenze();
            if (string.IsNullOrEmpty(ButtonID)) LoadPreferenze(); // Non è successo nulla. Forzo la Load
            if (ButtonID == "GoToDimButton") LoadPreferenze(); // Forse il server è sveglio adesso

            this.Page.Form.DefaultButton = ButtonSave.UniqueID;
        }

        public void LoadPreferenze()
        {
            PreferenzeUtenteController C = new PreferenzeUtenteController();
            PreferenzeUtente P = C.GetPreferenzaByChiave(IQuoteContext.PreferenzeProxy);
            // A missing preference or an empty value leaves the controls as they are.
            if (P != null)
            if (!string.IsNullOrEmpty(P.Valore))
            {
                ServerProxy Proxy = new ServerProxy();
                Proxy.DeserializeXml(P.Valore);
                CheckBoxUseProxy.Checked = Proxy.UseProxy;
                TextBoxProxyServer.Text = Proxy.ProxyServer;
                TextBoxProxyServerPort.Text = Proxy.ProxyServerPort;
                CheckBoxRequiresAuthentication.Checked = Proxy.RequiresAuthentication;
                TextBoxUsername.Text = Proxy.Username;
                CheckBoxGetInfoFromIE.Checked = Proxy.GetInfoFromIE;
                // The password is set through the control's client-side Init script.
                // JavaScriptStringEncode escapes quotes so the value stays inside the
                // single-quoted literal.
                TextBoxPassword.ClientSideEvents.Init = "function(s,e)\r\n" +
                    "{\r\n" +
                    "  s.SetText('" + HttpUtility.JavaScriptStringEncode(Proxy.Password) + "');\r\n" +
                    "}";
            }
        }

        public bool SavePreferenze()
        {
            PreferenzeUtenteController C = new PreferenzeUtenteController();
            PreferenzeUtente P = C.GetPreferenzaByChiave(IQuoteContext.PreferenzeProxy);

            // An existing preference is updated by its Id; otherwise a new one is posted with an
            // empty Guid. An exception shows the SaveError script and returns false, so the caller
            // skips the reload.
            if (P != null)
            {
                SetXmlValues(P);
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
                P = new PreferenzeUtente() { Chiave = IQuoteContext.PreferenzeProxy };
                SetXmlValues(P);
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
            return true;
        }

        private void SetXmlValues(PreferenzeUtente Utente)
        {
            ServerProxy Proxy = new ServerProxy();
            
            if (!string.IsNullOrEmpty(TextBoxProxyServer.Text))
                if (!TextBoxProxyServer.Text.StartsWith("http://"))
                    TextBoxProxyServer.Text = string.Format("http://{0}", TextBoxProxyServer.Text);
            Proxy.UseProxy = CheckBoxUseProxy.Checked;
            Proxy.ProxyServer = TextBoxProxyServer.Text;
            Proxy.ProxyServerPort = TextBoxProxyServerPort.Text;
            Proxy.RequiresAuthentication = CheckBoxRequiresAuthentication.Checked;
            Proxy.Username = TextBoxUsername.Text;
            Proxy.GetInfoFromIE = CheckBoxGetInfoFromIE.Checked;
            Proxy.Password = TextBoxPassword.Text;
            Utente.Valore = Proxy.SerializeToXml();
        }

        protected void ButtonSave_Click(object sender, EventArgs e)
        {
            if (SavePreferenze())
            {
                IQuoteContext C = new IQuoteContext();
                // This runs only after a successful save, and then the form is refilled from what
                // was stored.
                C.ReadPreferenzeServer();
                LoadPreferenze();
            }
        }

        protected void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Redirecting to the same URL turns the page into a fresh GET, which drops the edits
            // and issues new refresh GUIDs.
            Response.Redirect(Request.RawUrl);
        }
    }
}
