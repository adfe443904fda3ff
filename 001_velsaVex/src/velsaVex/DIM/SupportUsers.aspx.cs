/*
 * Manages ticket users under the logged-in account: it lists them in a grid, creates and edits
 * them in a popup, deletes them and resets their passwords with a mailed random password. Before
 * the page is built, credentials in the query string can sign a user in and switch to an empty
 * master page, which Page_Init checks to offer a password change. On each postback Page_Load
 * compares a GUID kept in both ViewState and Session to flag resubmitted posts, and ButtonOK_Click
 * ignores those. The hidden IdEditedObject field carries the edited user's Id from the
 * popup-opening click to the save, and an empty value means a new user.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using velsaVex.Controllers;
using velsaVex.Administration;
using System.Collections.Generic;
using DevExpress.Web;
using velsaVex.Enums;
using velsaVex.Models;
using System.Web.Http;
using System.Text.RegularExpressions;
using System.Net.Http;
using System.Web.UI.WebControls.Expressions;
using Resources;
using ArticleImport;

namespace velsaVex.DIM
{
    public partial class SupportUsers : velsaVex.Administration.BaseClass
    {
        /// <summary>
        /// This field is per request and stays false unless Page_Load finds a token mismatch or an
        /// error on postback.
        /// </summary>
        public bool IsPageRefresh;
        /// <summary>
        /// The master page file can only be changed at PreInit or earlier, so the query-string
        /// login runs here.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            SetDimUserFromQueryParams();
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // Only the empty master page offers ShowChangePassword, and WindowsUser holds the
            // CambioPassword flag stored by SetDimUserFromQueryParams.
            if (this.Master is DIMEmptyMasterPage)
            {
                if (Session["WindowsUser"] != null)
                {
                    if ((bool)Session["WindowsUser"] == true)
                    {
                        ((DIMEmptyMasterPage)this.Master).ShowChangePassword();
                    }
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A mail error flagged in session is shown once and then cleared.
            if (Session["ErrorSendMail"] != null)
            {
                LabelErroreInvioMail.Text = Resources.velsaVexResource.ErrorSendMail;
                Session["ErrorSendMail"] = null;
            }
            if (!IsPostBack)
            {
                // On the first GET the same new token goes into both ViewState and Session.
                this.ViewState["stateSessionId"] = Guid.NewGuid().ToString();
                Session["stateSessionId"] = this.ViewState["stateSessionId"].ToString();
            }
            else
            {
                try
                {
                    if (this.ViewState["stateSessionId"] != null)
                    {
                        if (Session["stateSessionId"] != null)
                        {
                            // A normal postback echoes the token last stored in session. For
                            // example, a page renders T1 and a postback rotates both stores to T2;
                            // resubmitting the earlier post then carries T1 while session holds
                            // T2, so the post is flagged as a refresh.
                            if (this.ViewState["stateSessionId"].ToString() != Session["stateSessionId"].ToString())
                            {
                                IsPageRefresh = true;
                            }
                        }
                    }
                    // The token is rotated on every postback, so only the most recently rendered
                    // page matches the session.
                    Session["stateSessionId"] = Guid.NewGuid().ToString();
                    this.ViewState["stateSessionId"] = Session["stateSessionId"].ToString();
                }
                catch
                {
                    // Any failure here is treated as a refresh, so ButtonOK_Click saves nothing.
                    IsPageRefresh = true;
                }
            }
            // IsHelpDeskActive may redirect ticket users. Otherwise the grid and popup swap
            // visibility with the permission message.
            if (!IsHelpDeskActive())
            {
                GridUtenti.Visible = false;
                PopupControlContentControl.Visible = false;
                PermissionText.Visible = true;
                PermissionTextMargin.Visible = true;
            }
            else
            {
                GridUtenti.Visible = true;
                PopupControlContentControl.Visible = true;
                PermissionText.Visible = false;
                PermissionTextMargin.Visible = false;
            }
            // Pressing Enter in a text box submits through EmptyButton rather than a button the
            // browser would pick.
            Page.Form.DefaultButton = EmptyButton.UniqueID;
        }

        /// <summary>
        /// The email also serves as the login name. The checks run in order: format, email already
        /// used by a TicketUser, login name already taken. The first failure registers an alert and
        /// returns false, and with both flags false only the format is checked.
        /// </summary>
        public bool ValidateTextBoxes(bool CheckLogName, bool CheckEmail)
        {
            if (string.IsNullOrEmpty(TextBoxEmail.Text) || !CheckIfEmailValid(TextBoxEmail.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">alert('" + Resources.velsaVexResource.EmailNotValid + "');</script>", false);
                return false;
            }

            if (CheckEmail)
            {
                LoginController TempCont = new LoginController();
                var CheckLogNameResult = TempCont.FindLoginUserByEmailAndType(TextBoxEmail.Text, TipoUser.TicketUser);
                if (CheckLogNameResult != null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">alert('" + Resources.velsaVexResource.MailAssociatedToUser + "');</script>", false);
                    return false;
                }
            }
            if (CheckLogName)
            {
                LoginController TempCont = new LoginController();
                // The email text is checked as a login name because new and edited users get
                // LogName set from the email.
                var CheckLogNameResult = TempCont.LoginNameExists(TextBoxEmail.Text);
                if (CheckLogNameResult)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">alert('" + Resources.velsaVexResource.MailAssociatedToUser + "');</script>", false);
                    return false;
                }
            }

            return true;
        }

        private bool CheckIfEmailValid(string EnteredMail)
        {
            try
            {
                return Regex.IsMatch(EnteredMail, @"([a-zA-Z0-9]+((\.|_)?[a-zA-Z0-9])+){1,}@(([a-zA-Z0-9]\-?)+(\.|_)?){1,}[a-zA-Z]{2,}", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// An empty IdEditedObject means create; otherwise the user with that Id is updated.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            // A resubmitted post is dropped before any database work.
            if (IsPageRefresh)
            {
                return;
            }
            LoginController Db = new LoginController();
            LoginUser DbObject;
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                if (ValidateTextBoxes(true, true))
                {
                    DbObject = new LoginUser();
                    DbObject.LogName = TextBoxEmail.Text;
                    DbObject.Nome = TextBoxName.Text;
                    DbObject.Cognome = TextBoxSurname.Text;
                    DbObject.Email = TextBoxEmail.Text;
                    if (CheckBoxAbilitaUtente.Checked)
                    {
                        DbObject.Status = Models.Stato.Attivo;
                    }
                    else
                    {
                        DbObject.Status = Models.Stato.Cancellato;
                    }
                    // A new user gets a random password, must change it at next login, and
                    // receives it by mail below.
                    DbObject.CambioPassword = true;
                    DbObject.LogPwd = CustomerLogger.GenerateRandomString();
                    DbObject.Tipo = TipoUser.TicketUser;
                    // The new user's parent is the account currently in session.
                    DbObject.Parent = (Models.LoginUser)Session["LoggedUser"];
                    DbObject.DataCreazione = DateTime.UtcNow;
                    var Res = Db.PostLoginUser(Guid.Empty, DbObject);
                    // A non-empty Id on the object after PostLoginUser is taken as a successful
                    // insert, and only then is the mail sent.
                    if(DbObject.Id!=Guid.Empty)
                    {
                        Guid Id = DbObject.Id;
                        if (!SendChangePasswordMail(DbObject))
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">alert('" + Resources.velsaVexResource.SendMailError + "');</script>", false);
                            DbObject.CambioPassword = false;
                            ClearValues();
                            return;
                        }
                        else
                        {
                            // The address is JavaScript-encoded because it is placed inside an
                            // inline script alert.
                            string MailTo = Resources.velsaVexResource.TempMailSendTo + HttpUtility.JavaScriptStringEncode(DbObject.Email);
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">alert('" + MailTo + "');</script>", false);
                        }
                    }
                    // ClearValues resets IdEditedObject to null, so the update branch below does
                    // not run after a create.
                    ClearValues();
                }
            }
            // This is a separate if rather than an else, and it relies on the ClearValues call
            // above to skip it after a create.
            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                DbObject = GetEditedObject(IdEditedObject.Value);
                bool CheckLognameObject = false, CheckMailObject = false;
                // Uniqueness is checked only for values that changed, so saving a user with the
                // same email does not collide with itself.
                if (DbObject.LogName != TextBoxEmail.Text)
                {
                    CheckLognameObject = true;
                }
                if (DbObject.Email != TextBoxEmail.Text)
                {
                    CheckMailObject = true;
                }
                if (ValidateTextBoxes(CheckLognameObject, CheckMailObject))
                {
                    DbObject.LogName = TextBoxEmail.Text;
                    DbObject.Nome = TextBoxName.Text;
                    DbObject.Cognome = TextBoxSurname.Text;
                    DbObject.Email = TextBoxEmail.Text;
                    if (CheckBoxAbilitaUtente.Checked)
                    {
                        DbObject.Status = Models.Stato.Attivo;
                    }
                    else
                    {
                        DbObject.Status = Models.Stato.Cancellato;
                    }
                    var Res = Db.PutLoginUser(DbObject.Id, DbObject);
                    ClearValues();
                }
            }
        }

        /// <summary>
        /// The mail carries the login name and the LogPwd currently on the object, so callers set
        /// the new random password before calling. It returns false when there is no user or email,
        /// or when sending throws.
        /// </summary>
        public bool SendChangePasswordMail(LoginUser User)
        {
            try
            {
                if (User == null || string.IsNullOrEmpty(User.Email))
                {
                    return false;
                }
                string EmailAddress = User.Email;
                string Subject = string.Format(Resources.velsaVexResource.EmailChangePasswordObject, User.LogName);
                var NewPassword = User.LogPwd;
                return CustomerLogger.SendMail(string.Format
                    (Resources.velsaVexResource.EmailWithCredentials
                    , User.LogName, NewPassword), Subject, EmailAddress, true, false, false, null, null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null for a string that is not a GUID, otherwise the first matching user in the
        /// data source's current Select result.
        /// </summary>
        public LoginUser GetEditedObject(string Id)
        {
            Guid _Id;
            try
            {
                _Id = new Guid(Id);
            }
            catch
            {
                return null;
            }

            return (from VariableEntity in (List<Models.LoginUser>)LoginUsersDataSource.Select() where VariableEntity.Id == _Id select VariableEntity).FirstOrDefault();
        }

        /// <summary>
        /// The LinkButton's CommandName carries the user's Id, and the popup opens filled with that
        /// user's fields.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            if (sender is LinkButton)
            {
                var SenderSedeButton = (LinkButton)sender;
                if (!string.IsNullOrEmpty(SenderSedeButton.CommandName))
                {
                    AddEditWindow.ShowOnPageLoad = true;
                    if (LoginUsersDataSource != null)
                    {
                        var val = (from VariableEntity in (List<Models.LoginUser>)LoginUsersDataSource.Select()
                                   where VariableEntity.Id == new Guid(SenderSedeButton.CommandName)
                                   select VariableEntity).FirstOrDefault();

                        if (val != null)
                        {
                            // Setting the hidden Id puts ButtonOK_Click into update mode.
                            IdEditedObject.Value = val.Id.ToString();
                            TextBoxLogName.Text = val.LogName;
                            TextBoxName.Text = val.Nome;
                            TextBoxSurname.Text = val.Cognome;
                            TextBoxEmail.Text = val.Email;
                            CheckBoxAbilitaUtente.Value = (val.Status.GetValueOrDefault() == Models.Stato.Attivo);
                            // The login name field is shown only when editing; ButtonNewUser_Click
                            // hides it.
                            TextBoxLogName.Visible = true;
                            LabelLogName.Visible = true;
                        }
                    }
                }
            }
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }

        protected void ButtonNewUser_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            // A null Id marks create mode for ButtonOK_Click, and the enable checkbox defaults to
            // checked.
            IdEditedObject.Value = null;
            CheckBoxAbilitaUtente.Value = true;
            AddEditWindow.ShowOnPageLoad = true;
            TextBoxLogName.Visible = false;
            LabelLogName.Visible = false;
        }
        /// <summary>
        /// Resets the popup fields, including the edit Id, hides the popup and rebinds the grid so
        /// saved changes appear.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;
            TextBoxLogName.Text = "";
            TextBoxName.Text = "";
            TextBoxSurname.Text = "";
            TextBoxEmail.Text = "";
            CurrentIDLabel.Text = "";
            CheckBoxAbilitaUtente.Value = true;
            AddEditWindow.ShowOnPageLoad = false;
            GridUtenti.DataBind();
        }

        /// <summary>
        /// The button's CommandName holds the user Id. A GUID parse error or a delete error both
        /// land in the catch and show an alert.
        /// </summary>
        protected void btnUserDelete_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            if (sender is Button)
            {
                var SenderSedeButton = (Button)sender;
                if (!string.IsNullOrEmpty(SenderSedeButton.CommandName))
                {
                    try
                    {
                        LoginController Db = new LoginController();
                        Db.DeleteRecord(new Guid(SenderSedeButton.CommandName));
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">alert('" + Resources.velsaVexResource.DeleteError + "');</script>", false);
                        return;
                    }
                    // On success the page redirects to its own URL, so the list reloads through a
                    // fresh GET.
                    Response.Redirect(Request.RawUrl);
                }
            }
        }

        /// <summary>
        /// Attivo gives Yes, Cancellato gives No, and any other value or a non-Stato argument,
        /// including null, gives an empty string.
        /// </summary>
        public string StatusToYesNoConverter(object Stato)
        {
            if (Stato is Models.Stato)
            {
                if (((Models.Stato?)Stato) == Models.Stato.Attivo || ((Models.Stato?)Stato) == null)
                {
                    return Resources.velsaVexResource.Yes;
                }
                else if (((Models.Stato?)Stato) == Models.Stato.Cancellato)
                {
                    return Resources.velsaVexResource.No;
                }
            }
            return "";
        }

        /// <summary>
        /// The new random password is saved before it is mailed. If the save throws, an alert is
        /// shown and no mail goes out.
        /// </summary>
        protected void btnResetPassword_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            if (sender is LinkButton)
            {
                var SenderResetPasswordButton = (LinkButton)sender;
                if (!string.IsNullOrEmpty(SenderResetPasswordButton.CommandName))
                {
                    if (LoginUsersDataSource != null)
                    {
                        var val = (from VariableEntity in (List<Models.LoginUser>)LoginUsersDataSource.Select()
                                   where VariableEntity.Id == new Guid(SenderResetPasswordButton.CommandName)
                                   select VariableEntity).FirstOrDefault();

                        if (val != null)
                        {
                            var db = new LoginController();
                            var OldPassword = val.LogPwd;
                            val.CambioPassword = true;
                            val.LogPwd = CustomerLogger.GenerateRandomString();
                            try
                            {
                                db.PutLoginUser(val.Id, val);
                            }
                            catch
                            {
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">alert('" + Resources.velsaVexResource.ChangePasswordError + "');</script>", false);
                                return;
                            }
                            // If the mail fails, the old password and flag are restored with a
                            // second save, so the stored password stays the one the user knows.
                            if (!SendChangePasswordMail(val))
                            {
                                val.CambioPassword = false;
                                val.LogPwd = OldPassword;
                                var Res = db.PutLoginUser(val.Id, val);
                                return;
                            }
                            else
                            {
                                string MailTo =  Resources.velsaVexResource.TempMailSendTo + HttpUtility.JavaScriptStringEncode(val.Email);
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script language=\"javascript\">alert('" + MailTo + "');</script>", false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when both userId and mode are present in the query string. A match signs the
        /// user in with a session cookie, fills the session entries the page reads later and
        /// switches to the empty master page; no match redirects to NoLogin.aspx.
        /// </summary>
        public void SetDimUserFromQueryParams()
        {
            if (!string.IsNullOrEmpty(Request.QueryString["userId"]))
            {
                if (!string.IsNullOrEmpty(Request.QueryString["mode"]))
                {
                    var LoginCon = new LoginController();
                    var LoginUserObject = LoginCon.FindByCredentials(Request.QueryString["userId"], Request.QueryString["mode"]);
                    if (LoginUserObject != null)
                    {
                        FormsAuthentication.SetAuthCookie(LoginUserObject.LogName, false);
                        Session["LoggedUser"] = LoginUserObject;
                        Session["UserId"] = LoginUserObject.Id;
                        Session["WindowsUser"] = LoginUserObject.CambioPassword;
                        Page.MasterPageFile = "DIMEmptyMasterPage.master";
                    }
                    else
                    {
                        Response.Redirect(System.Configuration.ConfigurationManager.AppSettings["Domain"] + "NoLogin.aspx");
                        Page.MasterPageFile = "DIMEmptyMasterPage.master";
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// SuperUser, Customer and CustomerAdministrator accounts get access. A TicketUser is
        /// redirected to Ticket.aspx, and a missing session user or any other type gets false.
        /// </summary>
        public bool IsHelpDeskActive()
        {
            if (Session["LoggedUser"] != null)
            {
                if (Session["LoggedUser"] is Models.LoginUser)
                {
                    Models.LoginUser LoginUserObject = (Models.LoginUser)Session["LoggedUser"];
                    if (LoginUserObject.Tipo == TipoUser.SuperUser)
                    {
                        return true;
                    }
                    else
                    {
                        var LicenseGroupCon = new LicenseGroupController();
                        if (LoginUserObject.Tipo == TipoUser.Customer || LoginUserObject.Tipo == TipoUser.CustomerAdministrator)
                        {
                            return true;
                        }
                        else if (LoginUserObject.Tipo == TipoUser.TicketUser)
                        {
                            Response.Redirect("Ticket.aspx");
                            return false;
                        }
                    }
                }
            }
            return false;
        }
    }
}
