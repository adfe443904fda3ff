/*
 * Lets a super user list, create, edit and delete brand-manager login accounts, reset their
 * passwords, and grant them countries and brands. Opening the popup through PopupButton_Click or
 * ButtonNewUser_Click sets IdEditedObject (empty for a new user) and puts empty pending lists in
 * ViewState under "UsersCountries" and "UsersBrands". The checkbox handlers then record each
 * toggled country or brand in those lists. ButtonOK_Click validates the form and posts or puts the
 * user. It then replays the pending lists through PutChangedCountries and PutChangedBrands, and
 * ClearValues resets everything. A token kept in both ViewState and Session lets a resubmitted
 * form be detected and skipped.
 */
using ArticleImport;
using DevExpress.Web;
using static velsaVex.BLL.OfferteTestataBLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace velsaVex.DIM
{
    /// <summary>
    /// Code-behind for the brand-manager page; the protected control fields are bound by name to
    /// the markup's controls.
    /// </summary>
    public class BrandManagersOfBMA : velsaVex.Administration.BaseClass
    {
        /// <summary>
        /// Set in Page_Load when the posted form carries a stale token; ButtonOK_Click returns
        /// without saving when it is true.
        /// </summary>
        public bool IsPageRefresh = false;

        protected global::System.Web.UI.WebControls.Label LabelErroreInvioMail;
        protected global::DevExpress.Web.ASPxGridView GridUtenti;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected global::System.Web.UI.WebControls.Label CurrentIDLabel;
        protected global::DevExpress.Web.ASPxTextBox TextBoxLogName;
        protected global::DevExpress.Web.ASPxTextBox TextBoxName;
        protected global::DevExpress.Web.ASPxTextBox TextBoxSurname;
        protected global::DevExpress.Web.ASPxTextBox TextBoxEmail;
        protected global::DevExpress.Web.ASPxCheckBox CheckBoxAbilitaUtente;
        protected global::System.Web.UI.WebControls.Button ButtonOK;
        protected global::System.Web.UI.WebControls.Button Cancel;
        protected global::DevExpress.Web.ASPxGridView GridCountries;
        protected global::DevExpress.Web.ASPxGridView GridBrand;
        protected global::System.Web.UI.WebControls.ObjectDataSource LoginUsersDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource SelectedCountriesDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource SelectedBrandsDataSource;

        protected void Page_Init(object sender, EventArgs e)
        {
            // Any request without a LoginUser of type SuperUser in Session, including an empty
            // session, is redirected before the page builds its controls.
            if (!(Session["LoggedUser"] is LoginUser) || ((LoginUser)Session["LoggedUser"]).Tipo != Enums.TipoUser.SuperUser)
            {
                Response.Redirect("~/Login.aspx?ReturnUrl=%2fbackoffice%2fListinoPromo%2fPromoProductList.aspx");
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            // The flag is set by SendChangePasswordMail's catch so the error survives one request;
            // it is shown once and then cleared.
            if (Session["ErroreInvioMail"] != null)
            {
                LabelErroreInvioMail.Text = Resources.velsaVexResource.ErrorSendMail;
                Session["ErroreInvioMail"] = null;
            }

            // On a first GET, one new GUID is stored in both ViewState and Session, so the two
            // match for the next honest postback.
            if (!IsPostBack)
            {
                ViewState["g"] = Guid.NewGuid().ToString();
                Session["g"] = ViewState["g"].ToString();
            }
            else
            {
                try
                {
                    // Example: the first load stores A in both places, and postback 1 matches A
                    // and moves both to B. If the browser then resubmits the old form, its
                    // ViewState still holds A while Session holds B, so the mismatch marks a
                    // refresh.
                    if (ViewState["g"] != null)
                        if (Session["g"] != null)
                            if (ViewState["g"].ToString() != Session["g"].ToString())
                                IsPageRefresh = true;
                    // A fresh token is issued on every postback whether or not it matched, so each
                    // rendered form can be submitted only once.
                    Session["g"] = Guid.NewGuid().ToString();
                    ViewState["g"] = Session["g"].ToString();
                }
                catch
                {
                    // Any failure while comparing is treated as a refresh, which blocks the save
                    // rather than risking a duplicate.
                    IsPageRefresh = true;
                }
            }

            // Pressing Enter anywhere in the form fires the OK button.
            this.Page.Form.DefaultButton =
                ButtonOK.UniqueID;

        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure registers one error popup and returns
        /// false, so the user sees one message at a time. CheckLogName and CheckEmail turn on the
        /// database uniqueness lookups. ButtonOK_Click passes true for both on a new user, and on
        /// an edit only for fields that changed, so an unchanged value is not reported as clashing
        /// with its own record.
        /// </summary>
        public bool ValidateTextBoxes(bool CheckLogName, bool CheckEmail)
        {

            //Validazione LogName
            if ((string.IsNullOrEmpty(TextBoxLogName.Text) || TextBoxLogName.Text.Length < 2 || TextBoxLogName.Text.Length > 15))
            {
                // The length range is 2 to 15 inclusive: "ab" passes, while "a" and a 16-character
                // name fail.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + Resources.velsaVexResource.UsernameLength + "\")", true);
                return false;
            }

            if (!string.IsNullOrEmpty(TextBoxLogName.Text))
            {
                // char.IsLetterOrDigit is Unicode-aware, so accented letters pass while spaces,
                // dots, underscores and hyphens are rejected.
                if (!TextBoxLogName.Text.All(Char.IsLetterOrDigit))
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + Resources.velsaVexResource.LogNameLettersNumbers + "\")", true);

                    return false;
                }
            }

            if (string.IsNullOrEmpty(TextBoxEmail.Text) || !IsValidEmail(TextBoxEmail.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + Resources.velsaVexResource.EmailNotValid + "\")", true);
                return false;
            }

            if (CheckEmail)
            {
                // Only brand-manager accounts are searched for the email, so the same address on a
                // user of another type does not block it.
                if (new LoginController().FindLoginUserByEmailAndType(TextBoxEmail.Text, TipoUser.BrandManager) != null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + Resources.velsaVexResource.MailAssociatedToUser + "\")", true);
                    return false;
                }
            }

            if (CheckLogName)
            {
                // Unlike the email lookup, no user type is passed here.
                if (new LoginController().LoginNameExists(TextBoxLogName.Text))
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + Resources.velsaVexResource.LoginNameExists + "\")", true);
                    return false;
                }
            }

            return true;
        }

        private bool IsValidEmail(string email)
        {
            return Regex.IsMatch(email, @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$", RegexOptions.IgnoreCase);

        }

        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // Clears any mail error left from the previous request before this submit runs.
            LabelErroreInvioMail.Text = "";
            if (IsPageRefresh) return;

            LoginController l = new LoginController();

            // An empty hidden Id means the popup was opened for a new user. If validation fails
            // here, the second branch is also skipped because the Id is still empty.
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                if (this.ValidateTextBoxes(true, true))
                {
                    LoginUser loginUserEntireObj = new LoginUser();
                    loginUserEntireObj.LogName = this.TextBoxLogName.Text;
                    loginUserEntireObj.Nome = this.TextBoxName.Text;
                    loginUserEntireObj.Cognome = this.TextBoxSurname.Text;
                    loginUserEntireObj.Email = this.TextBoxEmail.Text;

                    // The enable checkbox maps to Attivo when checked and Cancellato otherwise; no
                    // other status is set from this form.
                    if (this.CheckBoxAbilitaUtente.Checked) loginUserEntireObj.Status = Stato.Attivo;
                    else loginUserEntireObj.Status = Stato.Cancellato;

                    // The new account gets a random password that it must change. The same string
                    // is stored as Token, and the creation time is recorded in UTC.
                    loginUserEntireObj.CambioPassword = true;
                    loginUserEntireObj.LogPwd = CustomerLogger.GenerateRandomString();
                    loginUserEntireObj.Token = loginUserEntireObj.LogPwd;
                    loginUserEntireObj.Tipo = Enums.TipoUser.BrandManager;
                    loginUserEntireObj.DataCreazione = DateTime.UtcNow;

                    // The Id check below reads the object passed in, so it depends on the post
                    // filling its Id; the returned response is not inspected.
                    var response = l.PostLoginUser(Guid.Empty, loginUserEntireObj);

                    // Country and brand links need the new user's Id as RifManager_Id, so they and
                    // the mail are processed only once an Id exists.
                    if (loginUserEntireObj.Id != Guid.Empty)
                    {
                        PutChangedCountries(loginUserEntireObj);
                        PutChangedBrands(loginUserEntireObj);
                        // If the mail fails, the user and its grants are already saved. The error
                        // popup is shown, the form is cleared, and the success message is skipped.
                        if (!SendChangePasswordMail(loginUserEntireObj, true))
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + Resources.velsaVexResource.SendMailError + "\")", true);
                            loginUserEntireObj.CambioPassword = false;
                            this.ClearValues();
                            return;
                        }
                        // The confirmation popup ends with the new user's email address.
                        var msg = Resources.velsaVexResource.TempMailSendTo + loginUserEntireObj.Email;
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + msg + "\")", true);
                    }

                    this.ClearValues();
                    return;
                }
            }
            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // The stored record is reloaded by Id from the users data source, and its fields
                // are compared with the form to decide which uniqueness checks to run.
                LoginUser loginUserEntireObj = this.GetEditedObject(IdEditedObject.Value);
                bool A = false;
                bool B = false;
                // Example: editing only the surname leaves both flags false, so only the format
                // checks run.
                if (loginUserEntireObj.LogName != TextBoxLogName.Text)
                {
                    A = true;
                }

                if (loginUserEntireObj.Email != TextBoxEmail.Text)
                {
                    B = true;
                }
                if (this.ValidateTextBoxes(A, B))
                {
                    loginUserEntireObj.LogName = this.TextBoxLogName.Text;
                    loginUserEntireObj.Nome = this.TextBoxName.Text;
                    loginUserEntireObj.Cognome = this.TextBoxSurname.Text;
                    loginUserEntireObj.Email = this.TextBoxEmail.Text;

                    if (this.CheckBoxAbilitaUtente.Checked) loginUserEntireObj.Status = Stato.Attivo;
                    else loginUserEntireObj.Status = Stato.Cancellato;

                    // Password, type and creation date are left as loaded; only the form fields
                    // and status change before the put and the grant updates.
                    var response2 = l.PutLoginUser(loginUserEntireObj.Id, loginUserEntireObj);
                    PutChangedCountries(loginUserEntireObj);
                    PutChangedBrands(loginUserEntireObj);
                    this.ClearValues();
                }
            }
        }

        /// <summary>
        /// Only countries whose checkbox was toggled are in the pending list. An unlinked entry now
        /// granted is inserted as a new link, and a linked entry now revoked has its link deleted.
        /// A linked entry still granted, or an unlinked entry unchecked, needs no change. When the
        /// ViewState entry is null, as after ClearValues, nothing is written.
        /// </summary>
        public void PutChangedCountries(LoginUser BrandManager)
        {
            if (ViewState["UsersCountries"] is List<CountrySerializable>)
            {
                CountryManagementController controller = new CountryManagementController();

                List<CountrySerializable> selectedCountriesList = (List<CountrySerializable>)ViewState["UsersCountries"];
                if (selectedCountriesList != null)
                    if (selectedCountriesList.Count > 0)
                        foreach (CountrySerializable c in selectedCountriesList)
                        {
                            // An empty CountryManagementId means no link exists yet for this
                            // manager and country.
                            if (c.CountryManagementId == Guid.Empty)
                            {
                                if (c.Grant)
                                {
                                    CountryManagement CountryManagementObj = new CountryManagement();
                                    CountryManagementObj.RifManager_Id = BrandManager.Id;
                                    CountryManagementObj.RifCountry_Id = c.Id;
                                    controller.PostCountryManagement(Guid.Empty, CountryManagementObj);
                                }
                            }


                            // A non-empty Id is the existing link's key, which is what the delete
                            // needs.
                            if (c.CountryManagementId != Guid.Empty)
                            {
                                if (!c.Grant)
                                {
                                    var iHttpActionResult = controller.DeleteRecord(c.CountryManagementId);
                                }
                            }
                        }
            }

        }
        /// <summary>
        /// Follows the same rules as PutChangedCountries, with one extra case: an entry that is
        /// linked and still granted is updated so a changed IsDefault is saved. New links also
        /// carry the entry's IsDefault value.
        /// </summary>
        public void PutChangedBrands(LoginUser BrandManager)
        {
            if (ViewState["UsersBrands"] is List<BrandManagementSerializable>)
            {
                BrandManagementController controller = new BrandManagementController();

                List<BrandManagementSerializable> selectedBrandsList = (List<BrandManagementSerializable>)ViewState["UsersBrands"];

                if (selectedBrandsList != null)
                    if (selectedBrandsList.Count > 0)
                        foreach (BrandManagementSerializable item in selectedBrandsList)
                        {
                            // An entry added to the list only through the IsDefault checkbox keeps
                            // the Grant value it had from the data source.
                            if (item.BrandManagementId == Guid.Empty && item.Grant)
                            {
                                BrandManagement manager = new BrandManagement();
                                manager.RifManager_Id = BrandManager.Id;
                                manager.RifBrand_Id = item.BrandId;
                                manager.IsDefault = item.IsDefault;
                                controller.PostBrandManagement(Guid.Empty, manager);
                            }

                            if (item.BrandManagementId != Guid.Empty)
                            {
                                if (!item.Grant)
                                {
                                    var iHttpActionResult = controller.DeleteRecord(item.BrandManagementId);
                                }
                            }
                            if (item.BrandManagementId != Guid.Empty)
                            {
                                if (item.Grant)
                                {
                                    // The stored record is fetched first, so only IsDefault is
                                    // overwritten and its other fields keep their stored values.
                                    var mng = controller.GetBrandManagement(item.BrandManagementId);
                                    mng.IsDefault = item.IsDefault;
                                    var iHttpActionResult = controller.PutBrandManagement(mng.Id, mng);
                                }
                            }
                        }
            }
        }
        /// <summary>
        /// Returns false without sending when license mails are switched off and SendToHelpDesk is
        /// true; the non-short-circuit &amp; evaluates both operands. Otherwise it returns the
        /// SendMail result. The body carries the login name, the password held on the object and
        /// the site's base URL. Any exception sets the Session flag read by Page_Load, fills the
        /// label, shows a popup and returns false.
        /// </summary>
        public bool SendChangePasswordMail(LoginUser User, bool SendToHelpDesk)
        {
            try
            {
                if (!IQuoteContext.SendLicenseMails & SendToHelpDesk)
                {
                    return false;
                }
                // The subject joins the localized title and the login name, for example "Title -
                // jdoe".
                string subject = string.Format(@"{0} - {1}", Resources.velsaVexResource.MailRichiestaPwdTitolo, User.LogName);
                var l = CustomerLogger.SendMail(string.Format(@"Username: {0}<br />Password: {1}<br /><br />{2}", User.LogName, User.LogPwd, CustomerLogger.GetBaseUrl(Request)),
                    subject, "", true, true, false, null, null);
                return l;
            }
            catch
            {
                Session["ErroreInvioMail"] = true;
                LabelErroreInvioMail.Text = Resources.velsaVexResource.ErrorSendMail;
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + Resources.velsaVexResource.SendMailError + "\")", true);
                return false;
            }
        }

        /// <summary>
        /// Returns null when the string is not a GUID or no user in the data source has that Id;
        /// otherwise it re-runs the data source select and returns the first match.
        /// </summary>
        public LoginUser GetEditedObject(string Id)
        {
            Guid intId;
            try
            {
                intId = new Guid(Id);
            }
            catch
            {
                return null;
            }
            return ((List<LoginUser>)LoginUsersDataSource.Select()).Where(i => i.Id == intId).FirstOrDefault();


        }

        /// <summary>
        /// Loads the full permission through PermessoController using only the Id of the
        /// serializable copy.
        /// </summary>
        public Permesso GetPermessoFromPermessoSerializable(PermessoSerializable PermessoSerializable)
        {
            PermessoController p = new PermessoController();
            return p.FindPermesso(PermessoSerializable.Id);
        }

        /// <summary>
        /// Builds one PermessoUtente for each entry marked Grant in the ViewState list under
        /// SessionKeysBO.SELECTED_PERMISSIONS. The result replaces the user's Permessi; entries not
        /// granted are dropped.
        /// </summary>
        public void AddPermessiFromList(LoginUser loginuser)
        {

            List<PermessoWithGrantRevoke> l = (List<PermessoWithGrantRevoke>)ViewState[SessionKeysBO.SELECTED_PERMISSIONS];
            List<PermessoUtente> ListaPermessiUtente = new List<PermessoUtente>();
            foreach (var PermessiSelezionati in l.Where(s => s.Grant))
            {
                var PermessoUtente = new PermessoUtente();
                PermessoUtente.Permesso = this.GetPermessoFromPermessoSerializable(PermessiSelezionati.Permesso);
                PermessoUtente.Utente = loginuser;
                ListaPermessiUtente.Add(PermessoUtente);
            }
            loginuser.Permessi = ListaPermessiUtente;
        }


        /// <summary>
        /// The grid's link button carries the user's Id in CommandName. The visibility flag and
        /// IdEditedObject are set before the grids are rebound because the Selecting handlers read
        /// both to choose the "Utente" parameter.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            //Se sono su un pulsante qualsiasi
            if (sender is LinkButton)
            {
                LinkButton send = (LinkButton)sender;
                //Se il comando è edit apro modal edit 
                if (!string.IsNullOrEmpty(send.CommandName))
                {
                    this.AddEditWindow.ShowOnPageLoad = true;

                    //Se il data source non è null
                    if (this.LoginUsersDataSource != null)
                    {
                        var u = ((List<LoginUser>)this.LoginUsersDataSource.Select()).Where(i => i.Id == new Guid(send.CommandName)).FirstOrDefault();

                        if (u != null)
                        {
                            this.IdEditedObject.Value = u.Id.ToString();
                            this.TextBoxLogName.Text = u.LogName;
                            this.TextBoxName.Text = u.Nome;
                            this.TextBoxSurname.Text = u.Cognome;
                            this.TextBoxEmail.Text = u.Email;

                            // The checkbox is ticked only for Attivo; every other status shows as
                            // disabled.
                            this.CheckBoxAbilitaUtente.Value = u.Status == Stato.Attivo;
                            // Empty pending lists discard changes from an earlier popup and let
                            // the checkbox handlers start recording, since they ignore changes
                            // while the lists are not present.
                            this.ViewState["UsersCountries"] = new List<CountrySerializable>();
                            this.ViewState["UsersBrands"] = new List<BrandManagementSerializable>();

                            //Databind Gridview dei paesi
                            this.GridCountries.DataBind();
                            this.GridBrand.DataBind();

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Clearing nulls the pending lists, so any unsaved checkbox changes are discarded.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            this.ClearValues();
            this.AddEditWindow.ShowOnPageLoad = false;
        }
        /// <summary>
        /// A null IdEditedObject makes the Selecting handlers pass Guid.Empty, so the grids bind
        /// with no existing grants. New users default to enabled.
        /// </summary>
        protected void ButtonNewUser_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";

            this.ViewState["UsersCountries"] = new List<CountrySerializable>();
            this.ViewState["UsersBrands"] = new List<BrandManagementSerializable>();
            this.IdEditedObject.Value = null;
            this.CheckBoxAbilitaUtente.Value = true;
            this.AddEditWindow.ShowOnPageLoad = true;

            this.GridCountries.DataBind();
            this.GridBrand.DataBind();
        }
        /// <summary>
        /// Nulling the pending lists stops the checkbox handlers and the Put methods from acting
        /// until a popup is opened again. Rebinding GridUtenti shows the saved changes.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;

            this.ViewState["UsersCountries"] = null;
            this.ViewState["UsersBrands"] = null;

            this.TextBoxLogName.Text = "";
            this.TextBoxName.Text = "";
            this.TextBoxSurname.Text = "";
            this.TextBoxEmail.Text = "";
            CurrentIDLabel.Text = "";
            this.CheckBoxAbilitaUtente.Value = true;
            this.AddEditWindow.ShowOnPageLoad = false;
            this.GridUtenti.DataBind();
        }
        /// <summary>
        /// A CommandName that is not a GUID, or any error from the delete, shows a popup and stops.
        /// On success, the redirect to the same URL reloads the page as a fresh GET with a new
        /// refresh token.
        /// </summary>
        protected void btnUserDelete_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            if (sender is Button)
            {
                Button send = (Button)sender;
                if (!string.IsNullOrEmpty(send.CommandName))
                {
                    try
                    {
                        var l = new LoginController();
                        var iHttpActionResult = l.DeleteRecord(new Guid(send.CommandName));
                    }
                    catch (Exception) //ID NON CONVERTIBILE IN GUID
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + Resources.velsaVexResource.DeleteError + "\")", true);
                        return;
                    }
                    Response.Redirect(Request.RawUrl);

                }
            }
        }

        /// <summary>
        /// Attivo maps to Yes and Cancellato to No. Any other Stato value, null, or a value that is
        /// not a Stato gives an empty string.
        /// </summary>
        public string StatusToYesNoConverter(object Stato)
        {
            if (Stato is Models.Stato)
            {
                return (((Models.Stato?)Stato == Models.Stato.Attivo) ?
                    Resources.velsaVexResource.Yes :
                    (((Models.Stato?)Stato == Models.Stato.Cancellato) ? Resources.velsaVexResource.No : ""));
            }
            return "";
        }
        /// <summary>
        /// Looks up the login name for the Id in CommandName and asks the controller to send a
        /// login link. The returned codes are mapped to messages: -404 means user not found, -401
        /// means invalid email, 200 means sent, and any other code shows a generic error.
        /// </summary>
        protected void btnResetPassword_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            if (sender is LinkButton)
            {
                LinkButton send = (LinkButton)sender;
                if (!string.IsNullOrEmpty(send.CommandName))
                {
                    if (this.LoginUsersDataSource != null)
                    {
                        string logName = ((List<LoginUser>)this.LoginUsersDataSource.Select()).Where(i => i.Id == new Guid(send.CommandName)).FirstOrDefault()?.LogName;

                        if (logName != null)
                        {
                            var backofficeURL = CustomerLogger.GetBaseUrl(Request);
                            var response = new LoginController().SendLoginLink(logName, backofficeURL, true);
                            switch (response)
                            {
                                case -404:
                                    ClientScript.RegisterStartupScript(this.GetType(), "CallMyFunction",
                              "openErrorPopup(\"" + Resources.velsaVexResource.UserNotFound + "\");", true);
                                    break;

                                case -401:
                                    ClientScript.RegisterStartupScript(this.GetType(), "CallMyFunction",
                              "openErrorPopup(\"" + Resources.velsaVexResource.EmailNotValid + "\");", true);
                                    break;

                                case 200:
                                    // The success text appends the login name, not an email
                                    // address.
                                    var helpDeskEmail = Resources.velsaVexResource.TempMailSendTo + logName;
                                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "openErrorPopup(\"" + helpDeskEmail + "\")", true);
                                    break;

                                default:
                                    ClientScript.RegisterStartupScript(this.GetType(), "CallMyFunction",
                              "openErrorPopup(\"" + Resources.velsaVexResource.TerminatedWithError + "\");", true);
                                    break;
                            }

                        }

                    }
                }
            }
        }
        /// <summary>
        /// The "Utente" parameter is set only while the popup is open. It is Guid.Empty for a new
        /// user and the edited user's Id otherwise; when the popup is closed, the parameter keeps
        /// its declared default.
        /// </summary>
        protected void SelectedCountriesDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            if (this.AddEditWindow.ShowOnPageLoad)
            {
                if (string.IsNullOrEmpty(this.IdEditedObject.Value))
                {
                    e.InputParameters["Utente"] = Guid.Empty;
                }
                else
                {
                    e.InputParameters["Utente"] = this.IdEditedObject.Value;
                }
            }
        }

        /// <summary>
        /// The checkbox carries the country Id and its management Id as attributes. If either is
        /// missing or not a GUID, the change is ignored. The management Id is parsed only for this
        /// check, and the pending entry is matched by country Id alone.
        /// </summary>
        protected void CheckCountry_CheckedChanged(object sender, EventArgs e)
        {

            ASPxCheckBox chkCountry = (ASPxCheckBox)sender;

            string idCountry = chkCountry.Attributes["idCountry"];
            string idCountryManagement = chkCountry.Attributes["idCountryManagement"];

            Guid? cmId = null;
            Guid? cId = null;
            try
            {
                cmId = Guid.Parse(idCountryManagement);
                cId = Guid.Parse(idCountry);
            }
            catch
            {

            }

            if (cmId == null || cId == null)
                return;

            if (this.ViewState["UsersCountries"] is List<CountrySerializable>)
            {
                List<CountrySerializable> selectedCountriesList = (List<CountrySerializable>)this.ViewState["UsersCountries"];
                List<CountrySerializable> datasource = (List<CountrySerializable>)this.SelectedCountriesDataSource.Select();

                // The first toggle copies the country's row from the data source into the pending
                // list, and later toggles update that same entry. Example: checking and then
                // unchecking an unlinked country leaves Grant false, so PutChangedCountries writes
                // nothing for it.
                CountrySerializable SelectedCountry = selectedCountriesList.Where(c => c.Id == cId).FirstOrDefault();
                if (SelectedCountry == null)
                {
                    SelectedCountry = datasource.Where(c => c.Id == cId).FirstOrDefault();
                    SelectedCountry.Grant = (bool)chkCountry.Value;
                    selectedCountriesList.Add(SelectedCountry);
                }
                else
                {
                    SelectedCountry.Grant = (bool)chkCountry.Value;
                }

                // Writing the list back keeps ViewState holding the updated list for the next
                // postback.
                this.ViewState["UsersCountries"] = selectedCountriesList;
            }

        }

        /// <summary>
        /// Mirrors CheckCountry_CheckedChanged for brands: it records the Grant flag in the pending
        /// brand list, matched by BrandId.
        /// </summary>
        protected void CheckBrand_CheckedChanged(object sender, EventArgs e)
        {

            ASPxCheckBox chkBrand = (ASPxCheckBox)sender;

            string BrandId = chkBrand.Attributes["BrandId"];
            string BrandManagementId = chkBrand.Attributes["BrandManagementId"];

            Guid? cmId = null;
            Guid? cId = null;
            try
            {
                cmId = Guid.Parse(BrandManagementId);
                cId = Guid.Parse(BrandId);
            }
            catch
            {

            }

            if (cmId == null || cId == null)
                return;

            if (this.ViewState["UsersBrands"] is List<BrandManagementSerializable>)
            {
                List<BrandManagementSerializable> selectedBrandsList = (List<BrandManagementSerializable>)this.ViewState["UsersBrands"];
                List<BrandManagementSerializable> datasource = (List<BrandManagementSerializable>)this.SelectedBrandsDataSource.Select();

                var SelectedBrand = selectedBrandsList.Where(c => c.BrandId == cId).FirstOrDefault();
                if (SelectedBrand == null)
                {
                    SelectedBrand = datasource.Where(c => c.BrandId == cId).FirstOrDefault();
                    SelectedBrand.Grant = (bool)chkBrand.Value;
                    selectedBrandsList.Add(SelectedBrand);
                }
                else
                {
                    SelectedBrand.Grant = (bool)chkBrand.Value;
                }

                this.ViewState["UsersBrands"] = selectedBrandsList;
            }

        }


        /// <summary>
        /// Shares the pending brand list with CheckBrand_CheckedChanged but changes only IsDefault.
        /// Toggling both checkboxes for one brand therefore edits a single entry.
        /// </summary>
        protected void CheckBrandIsDefault_CheckedChanged(object sender, EventArgs e)
        {

            ASPxCheckBox chkBrand = (ASPxCheckBox)sender;

            string BrandId = chkBrand.Attributes["BrandId"];
            string BrandManagementId = chkBrand.Attributes["BrandManagementId"];

            Guid? cmId = null;
            Guid? cId = null;
            try
            {
                cmId = Guid.Parse(BrandManagementId);
                cId = Guid.Parse(BrandId);
            }
            catch
            {

            }

            if (cmId == null || cId == null)
                return;

            if (this.ViewState["UsersBrands"] is List<BrandManagementSerializable>)
            {
                List<BrandManagementSerializable> selectedBrandsList = (List<BrandManagementSerializable>)this.ViewState["UsersBrands"];
                List<BrandManagementSerializable> datasource = (List<BrandManagementSerializable>)this.SelectedBrandsDataSource.Select();

                var SelectedBrand = selectedBrandsList.Where(c => c.BrandId == cId).FirstOrDefault();
                if (SelectedBrand == null)
                {
                    SelectedBrand = datasource.Where(c => c.BrandId == cId).FirstOrDefault();
                    SelectedBrand.IsDefault = (bool)chkBrand.Value;
                    selectedBrandsList.Add(SelectedBrand);
                }
                else
                {
                    SelectedBrand.IsDefault = (bool)chkBrand.Value;
                }

                this.ViewState["UsersBrands"] = selectedBrandsList;
            }

        }

        /// <summary>
        /// Works like SelectedCountriesDataSource_Selecting for the brand grid.
        /// </summary>
        protected void SelectedBrandsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            if (this.AddEditWindow.ShowOnPageLoad)
            {
                if (string.IsNullOrEmpty(this.IdEditedObject.Value))
                {
                    e.InputParameters["Utente"] = Guid.Empty;
                }
                else
                {
                    e.InputParameters["Utente"] = this.IdEditedObject.Value;
                }
            }
        }

        /// <summary>
        /// Reads the master user Id from the SEtichetta query value. The parameter is set only when
        /// the value parses as a non-empty GUID; a missing or malformed value throws inside the try
        /// and is ignored, leaving the parameter at its default.
        /// </summary>
        protected void LoginUsersDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            //Aggiungo parametro utente master al metodo bll per prendere solo i brandmanager sui quali ha i permessi
            var sEtichetta = Request.QueryString["SEtichetta"];
            try
            {
                Guid IdMaster = Guid.Parse(sEtichetta);
                if (IdMaster != Guid.Empty)
                {
                    e.InputParameters["UtenteMaster"] = IdMaster;
                }
            }
            catch
            {
            }
        }
    }
}
