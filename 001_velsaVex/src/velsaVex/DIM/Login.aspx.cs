/*
 * Runs the back office login page. The sign-in command looks the typed user name up in LoginUsers
 * and checks the password and status. It fills the session with the matched user under many keys
 * that other pages read. It then redirects to a same-host return Url or to a start page chosen by
 * user type. A dialog resets a Customer's password found by e-mail, and a button opens the
 * password-reset request page. Page_Load sends an already logged Customer or BrandManager straight
 * on. Rejected logins show one invalid-credentials alert through a startup script.
 */
using ArticleImport;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.DIM
{
    public partial class Login : Page
    {

        protected void Page_Init(object sender, EventArgs e)
        {


        }

        protected void Page_Load(object sender, EventArgs e)
        {

            if (Session["LoggedUser"] != null)
            {
                if (Session["LoggedUser"] is LoginUser loginuser)
                {
                    // Callbacks are skipped so a partial-page request is never answered with a
                    // redirect.
                    if (loginuser != null && !Page.IsCallback)
                    {
                        // Only Customer and BrandManager leave here; any other type with a session
                        // user still sees the login form.
                        switch (loginuser.Tipo)
                        {
                            case TipoUser.Customer:
                                Response.Redirect(string.Format("{0}DIM/Customer/Show", ConfigurationManager.AppSettings["SubPage"]));
                                break;
                            case TipoUser.BrandManager:
                                Response.Redirect(string.Format("{0}DIM/Home/Prodotti", ConfigurationManager.AppSettings["SubPage"]));
                                break;

                        }
                    }
                }
            }


            if (!IsPostBack)
            {
                // On the first load only, an Email query value prefills the user box; postbacks
                // keep what was typed.
                if (!String.IsNullOrEmpty(Request.QueryString["Email"]))
                {

                    txtUser.Text = Request.QueryString["Email"];

                }


            }

        }

        protected void ASPxButton1_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            IQuoteContext entities;
            LoginUser result;

            try
            {
                // Cookies whose name begins with this prefix are sent back with an expiry one
                // month in the past, so the browser drops them. Any error here is swallowed so it
                // never blocks the sign-in.
                var cookies = Request.Cookies.AllKeys.Where(key => key.StartsWith("112882692698286"));

                foreach (var chiave in cookies)
                {

                    var cookie = Request.Cookies[chiave];
                    cookie.Expires = DateTime.Now.AddMonths(-1);
                    Response.AppendCookie(cookie);
                }
            }
            catch (Exception)
            {
            }

            // Empty user or password is rejected before any database work, with the same alert
            // used for wrong credentials.
            if (string.IsNullOrEmpty(txtUser.Text) || string.IsNullOrEmpty(txtPWD.Text))
            {
                ClientScript.RegisterStartupScript(
                         this.GetType()
                        , "myAlert"
                        , "alert('" + Resources.velsaVexResource.InvalidCredentials + "')"
                        , true
                        );

            }
            else
            {
                entities = new IQuoteContext(false, 300, null, null);

                // Exact LogName match with the Parent navigation loaded in the same query; if
                // several rows share the name, the first one returned is taken.
                result = entities.LoginUsers.Include(user => user.Parent).Where(user => user.LogName == txtUser.Text).FirstOrDefault();

                // A missing user, a wrong password and a Cancellato status all end as a null
                // result, so the alert is the same whichever check failed.
                if (result == null || result.LogPwd != txtPWD.Text || result.Status == Stato.Cancellato)
                    result = null;

                if (result != null && (result.Tipo == TipoUser.TicketUser && result.Status == Stato.Cancellato))
                    result = null;

                // Response.Redirect ends the response by throwing ThreadAbortException. The empty
                // catch below lets a successful redirect pass without an error alert, and the
                // finally still disposes the context.
                try
                {

                    if (result != null)
                    {
                        // The forms-authentication cookie is non-persistent, so it lasts only for
                        // the browser session.
                        FormsAuthentication.SetAuthCookie(txtUser.Value.ToString(), false);


                        Session["LoggedUser"] = result;
                        // The back office master page reads the logged user under this id.
                        Session[StringTable.GetParameterName(1170352)] = result;
                        Session["LoggedUserName"] = result.LogName;
                        Session["LoggedUserWorkOnId"] = result.Id;
                        Session["TenantName"] = IQuoteContext.TENANTIQUOTENAME;
                        // The customer pages (Frontend) read the user, his name, e-mail, type and workgroup under keys of their own;
                        // the brand managers page reads him as the parent of his managers.
                        Session["userId"] = Session["OffertaCliente"] = Session["UtenteId"] = Session["AuxLoginIdData"] = Session["_ParentUserId"] = result.Id;
                        Session["username"] = Session["OffertaClienteUsername"] = result.LogName;
                        Session["Email"] = result.Email;
                        Session["BackOfficeUserType"] = result.Tipo;
                        // Both keys get the first workgroup link the query returns for the user; a
                        // user in no workgroup gets Guid.Empty, so readers never see null.
                        Session["AziendaId"] = Session[Frontend.PermessiUtenti.Pubblica_Layout_Report_Web_Guid] = entities.WorkgroupsUtenti.Where(w => w.LoginUser_Id == result.Id).Select(w => w.Workgroup_Id).FirstOrDefault() ?? Guid.Empty;

                        // For customer types, a store already kept in session wins over any Url
                        // return address.
                        if (Session["StoreCliente"] != null && (result.Tipo == TipoUser.Customer || result.Tipo == TipoUser.CustomerAdministrator))
                        {
                            Response.Redirect(String.Format("{0}DIM/Customer/Show", ConfigurationManager.AppSettings["SubPage"]));

                        }

                        string redirectUrl = Request.QueryString["Url"];

                        if (!string.IsNullOrEmpty(redirectUrl))
                        {
                            string val = ConfigurationManager.AppSettings["SubPage"] ?? "";

                            // The return address is followed only when it starts with /iquote or
                            // the SubPage value and, once backslashes become slashes and it is
                            // resolved against the current request, still has the same host.
                            // Otherwise the type-based redirect below applies. A value the Uri
                            // constructor cannot parse throws into the general catch. That catch
                            // shows the invalid-credentials alert even though the session keys are
                            // already set.
                            if ((redirectUrl.StartsWith("/iquote") || redirectUrl.StartsWith(val)) && new Uri(Request.Url, redirectUrl.Replace('\\', '/')).Host == Request.Url.Host)
                            {

                                // Addresses starting with /iquote get the SubPage value put in
                                // front; ones already starting with SubPage are used unchanged.
                                string redirect = redirectUrl.StartsWith("/iquote") ? val + redirectUrl : redirectUrl;

                                Response.Redirect(redirect);

                            }

                        }


                        // Each listed type goes to its own start page. A type with no case gets no
                        // redirect, and the login page renders again with the session already
                        // filled.
                        switch (result.Tipo)
                        {
                            case TipoUser.SuperUser:
                                Response.Redirect(String.Format("{0}DIM/Admin/Agenti", ConfigurationManager.AppSettings["SubPage"]));
                                break;
                            case TipoUser.Customer:
                                Response.Redirect(String.Format("{0}DIM/Customer/Show", ConfigurationManager.AppSettings["SubPage"]));
                                break;
                            case TipoUser.BrandManager:
                                string redirectTo = "";
                                // The product link is forwarded only when prdId, OwnerId and
                                // TenantId are all present. With only prdId and OwnerId, for
                                // example, the user lands on plain Prodotti.
                                if (Request.QueryString["prdId"] != null )
                                {
                                    if (Request.QueryString["OwnerId"] != null)
                                    {
                                        if (Request.QueryString["TenantId"] != null)
                                        {
                                            redirectTo = "?prdId=" + Request.QueryString["prdId"] + "&OwnerId=" + Request.QueryString["OwnerId"] + "&TenantId=" + Request.QueryString["TenantId"];
                                        }
                                    }
                                }
                                Response.Redirect((String.Format("{0}DIM/Home/Prodotti", ConfigurationManager.AppSettings["SubPage"])) + redirectTo);
                                break;
                            case TipoUser.BrandManagerApice:
                                Response.Redirect(String.Format("{0}DIM/Home/Prodotti", ConfigurationManager.AppSettings["SubPage"]));
                                break;
                            case TipoUser.TicketUser:
                                Response.Redirect(String.Format("{0}DIM/Ticket/TicketReceivedList", ConfigurationManager.AppSettings["SubPage"]));
                                break;
                            case TipoUser.BrandManagerAdministrator:
                                Response.Redirect(String.Format("{0}DIM/Home/Prodotti", ConfigurationManager.AppSettings["SubPage"]));
                                break;
                            case TipoUser.CustomerAdministrator:
                                Response.Redirect(String.Format("{0}DIM/Customer/LogFile", ConfigurationManager.AppSettings["SubPage"]));
                                break;

                        }
                    }
                    else
                    {
                        ClientScript.RegisterStartupScript(
                         this.GetType()
                        , "myAlert"
                        , "alert('" + Resources.velsaVexResource.InvalidCredentials + "')"
                        , true
                        );
                    }
                }
                catch (System.InvalidOperationException)
                {

                    ClientScript.RegisterStartupScript(
                         this.GetType()
                        , "myAlert"
                        , "alert('" + Resources.velsaVexResource.InvalidCredentials + "')"
                        , true
                        );

                }
                catch (System.Threading.ThreadAbortException)
                {

                }
                catch (Exception)
                {
                    ClientScript.RegisterStartupScript(
                         this.GetType()
                        , "myAlert"
                        , "alert('" + Resources.velsaVexResource.InvalidCredentials + "')"
                        , true
                        );
                }

                finally
                {
                    entities.Dispose();
                }

            }

        }

        /// <summary>
        /// Finds the Customer whose e-mail is typed in the dialog and marks that a password change
        /// is required. It stores a random password through the controller, then sends a
        /// notification carrying the user name and the new password.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            Controllers.LoginController LoginUserController = new Controllers.LoginController();

            LoginUser NewUser = LoginUserController.FindUserByEmailAndType(TextBoxDescrizione.Text, Enums.TipoUser.Customer);
            // No Customer with that e-mail: alert and return without touching any record.
            if (NewUser == null)
            {
                // The Error resource text serves as the script key, so a second block with the
                // same key is not registered again in the same request.
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('"
                 + Resources.velsaVexResource.EmailNotValid
                     + "');", true);
                return;
            }

            NewUser.CambioPassword = true;
            NewUser.LogPwd = CustomerLogger.GenerateRandomString();

            CustomerLogger EmailHelper = new CustomerLogger();

            // If saving or sending fails, only the error alert is shown and the dialog keeps its
            // state. The success path below runs only after both calls return.
            try
            {
                LoginUserController.PutLoginUser(NewUser.Id, NewUser);
                string body = "Utenza : " + NewUser.LogName + " Password : " + NewUser.LogPwd;
                EmailHelper.SendNotification(body);
            }
            catch (Exception)
            {
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('"
                 + Resources.velsaVexResource.ChangePasswordError + "');", true);
                return;
            }

            // Hides the dialog and reports the e-mail taken from the stored user record rather
            // than the typed text.
            AddEditWindow.ShowOnPageLoad = false;

            string msg = Resources.velsaVexResource.TempMailSendTo + NewUser.Email;

            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + msg + "');", true);
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Empties the e-mail box and hides the dialog, then redirects to the same URL so the page
        /// reloads with a fresh GET; the redirect ends the response.
        /// </summary>
        public void ClearValues()
        {
            TextBoxDescrizione.Text = null;
            AddEditWindow.ShowOnPageLoad = false;
            Response.Redirect(Request.RawUrl);
        }

        protected void ForgotPasswordBtn_Click(object sender, EventArgs e)
        {
            // A typed user name goes URL-encoded in the UserName query value; a blank box opens
            // the reset page without it.
            if (!string.IsNullOrWhiteSpace(txtUser.Text))
            {
                Response.Redirect($"{ConfigurationManager.AppSettings["SubPage"]}Account/ResetPasswordRequest.aspx?UserName={HttpUtility.UrlEncode(txtUser.Text)}");
            }
            else
            {
                Response.Redirect(String.Format("{0}Account/ResetPasswordRequest.aspx", ConfigurationManager.AppSettings["SubPage"]));
            }
        }
    }
}
