/*
 * Signs a user in from email and password query parameters, then shows that user's company record
 * as read-only labels. PreInit checks the credentials, stores the user, its Id and its
 * change-password flag in the session, and switches to the empty DIM master page. Init reads the
 * flag to show the change-password prompt, and Load reads the session user to fill the labels, so
 * the steps rely on this page-event order.
 */
using System;
using velsaVex.Controllers;
using System.Linq;
using System.Configuration;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using System.Web.UI;
using velsaVex.Models;
using velsaVex.Administration;
using System.Web.Security;
using iQuoteResources;
using System.Web.Services;
using System.Data.SqlClient;

namespace velsaVex.DIM
{
    public partial class UserData : BaseClass
    {
        #region Events

        #region Pre Init, Imit, Load
        /// <summary>
        /// ASP.NET allows MasterPageFile to change only at PreInit or earlier, so the link sign-in
        /// runs here rather than in Load.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            //METODO FIRMA CON UN LINK
            //Del LINK mi prendo solo le informazioni del username e password, tutto il resto rimane invariato
            SetDimUserFromQueryParams();
        }

        /// <summary>
        /// METODO FIRMA CON UN LINK
        /// Del LINK mi prendo solo le informazioni del username e password, tutto il resto rimane invariato
        /// </summary>
        public void SetDimUserFromQueryParams()
        {
            // Both parameters must be non-empty; if either is missing, nothing changes and the
            // page keeps its default master and any existing session.
            if (!string.IsNullOrEmpty(Request.QueryString["KBDimDocumentProtectionUserEmail"]))
            {
                if (!string.IsNullOrEmpty(Request.QueryString["KBDimDocumentProtectionUserPassword"]))
                {
                    LoginController logincontroller = new LoginController();
                    LoginUser loginuser = logincontroller.FindByCredentials(Request.QueryString["KBDimDocumentProtectionUserEmail"], Request.QueryString["KBDimDocumentProtectionUserPassword"]);

                    // A null result means the credentials matched no user, which sends the caller
                    // to the login page under BasePath.
                    if (loginuser != null)
                    {
                        // Create Session         
                        // Set Session.               
                        System.Web.Security.FormsAuthentication.SetAuthCookie(loginuser.LogName, false);

                        // Page_Init and Page_Load read these session keys later; ChangePassword
                        // must hold a bool because Page_Init casts it.
                        Session["LoggedUser"] = loginuser;
                        Session["AppUserId"] = loginuser.Id;
                        Session["ChangePassword"] = loginuser.CambioPassword;
                        this.Page.MasterPageFile = "/DIM/DIMEmptyMasterPage.master";
                    }
                    else
                    {
                        Response.Redirect(ConfigurationManager.AppSettings["BasePath"] + "/Login.aspx");
                        this.Page.MasterPageFile = "/DIM/DIMEmptyMasterPage.master";
                    }
                }
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // The prompt is reached through the DIMEmptyMasterPage type, so with any other master
            // the flag is ignored here.
            if (this.Master is DIMEmptyMasterPage)
            {
                if (Session["ChangePassword"] != null)
                {
                    if ((bool)Session["ChangePassword"])
                    {
                        ((DIMEmptyMasterPage)this.Master).ShowChangePassword();
                    }
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["LoggedUser"] != null)
            {
                if (Session["LoggedUser"] is LoginUser)
                {
                    LoginUser logUser = (LoginUser)Session["LoggedUser"];

                    if (logUser != null)
                    {
                        UserAnagraficaWorkgroupController uawcontroller = new UserAnagraficaWorkgroupController();
                        // The workgroup is looked up by the logged user's Id; if there is no
                        // workgroup or no linked company, every label stays empty.
                        UserAnagraficaWorkgroup uaw = uawcontroller.FindWorkgroupById(logUser.Id);

                        if (uaw != null)
                        {
                            if (uaw.RifAnagrafica != null)
                            {
                                // Each value is HTML-encoded before it goes into a Label, because
                                // a Label renders its Text as raw markup.
                                TextAnaClienteEmail.Text = Server.HtmlEncode(uaw.RifAnagrafica.Email);
                                TextAnaClienteRagioneSociale.Text = Server.HtmlEncode(uaw.RifAnagrafica.Ragionesociale);
                                TextWebSite.Text = Server.HtmlEncode(uaw.RifAnagrafica.Website);

                                TextAnaClienteTelefax.Text = Server.HtmlEncode(uaw.RifAnagrafica.Telefax);
                                TextAnaClienteTelefono.Text = Server.HtmlEncode(uaw.RifAnagrafica.Telefono);

                                if (uaw.RifAnagrafica.Indirizzi != null)
                                {
                                    // Only the first address is shown; with three addresses, for
                                    // example, the second and third never appear.
                                    if (uaw.RifAnagrafica.Indirizzi.Count > 0)
                                    {
                                        // Non ho scelta. Devo scegliere il primo, atrimenti dovrei mettere delle select squilibraenti rispetto al layout
                                        AnagraficaIndirizzo ind = uaw.RifAnagrafica.Indirizzi.FirstOrDefault();

                                        TextAnaClienteIndirizzoCap.Text = Server.HtmlEncode(ind.Cap);
                                        TextAnaClienteIndirizzoLocalita.Text = Server.HtmlEncode(ind.Localita);

                                        // The country is optional, so a missing one leaves the
                                        // nation label blank while the other address fields still
                                        // fill.
                                        if (ind.RifCountry != null)
                                        {
                                            TextAnaClienteIndirizzoNazione.Text = Server.HtmlEncode(ind.RifCountry.Descrizione);
                                        }

                                        TextAnaClienteIndirizzoNominativo.Text = Server.HtmlEncode(ind.Nominativo);
                                        TextAnaClienteIndirizzoProvincia.Text = Server.HtmlEncode(ind.Provincia);
                                        TextAnaClienteIndirizzoSigla.Text = Server.HtmlEncode(ind.Sigla);
                                        AnaClienteIndirizzoIndirizzo.Text = Server.HtmlEncode(ind.Indirizzo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
