/*
 * Runs the user administration page: a grid of login users, a popup for creating or editing one,
 * and actions for deleting a user, resetting a password and printing. Page_Load checks each
 * postback against a GUID token kept in both ViewState and Session. It also caches the server type
 * in Session and redirects cloud-server or offline sessions elsewhere. Saving reads the popup
 * fields, validates them with ValidateTextBoxes, rebuilds the permission links with
 * SetPermissions, persists through LoginController and stores layout choices with SetUserLayouts.
 * Successful saves and deletes end by redirecting to the same URL, so the page reloads as a fresh
 * GET.
 */
using ArticleImport;
using DevExpress.Web;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources;

namespace velsaVex.Administration
{
    public partial class Users : BaseClass
    {
        /// <summary>
        /// Set by Page_Load when the posted ViewState token differs from the one in Session.
        /// ButtonOK_Click reads it and returns without saving, so a re-posted form cannot create or
        /// update a user twice.
        /// </summary>
        public bool IsPageRefresh = false;
        protected void Page_Init(object sender, System.EventArgs e)
        {

        }

        protected void Page_Load(object sender, System.EventArgs e)
        {

            // A failed welcome mail sets this Session flag just before ClearValues redirects. The
            // label is filled here on the next request, and the flag is cleared so the message
            // shows only once.
            if (Session[BKConstants.ErrorSendMail] != null)
            {
                LabelErroreInvioMail.Text = velsaVexResource.ErrorSendMail;
                Session[BKConstants.ErrorSendMail] = null;
            }

            // The first GET creates a token and stores the same value in ViewState and Session.
            // Later postbacks compare the two copies.
            if (!IsPostBack)
            {
                ViewState[BKConstants.NumPagina] = Guid.NewGuid().ToString();
                Session[BKConstants.NumPagina] = ViewState[BKConstants.NumPagina].ToString();
            }
            else
            {
                try
                {
                    if (ViewState[BKConstants.NumPagina] != null)
                    {
                        if (Session[BKConstants.NumPagina] != null)
                        {
                            // Example: the GET stores token A in both places. The first postback
                            // posts A while Session also holds A, so they match and both are
                            // rotated to B. If the browser re-posts the earlier form, ViewState
                            // still carries A while Session holds B, so the request is flagged as
                            // a refresh.
                            if (ViewState[BKConstants.NumPagina].ToString() != Session[BKConstants.NumPagina].ToString())
                            {
                                IsPageRefresh = true;
                            }
                        }
                    }

                    // The token is rotated on every postback, matched or not, so each rendered
                    // form carries a token that is valid for exactly one submission.
                    Session[BKConstants.NumPagina] = Guid.NewGuid().ToString();
                    ViewState[BKConstants.NumPagina] = Session[BKConstants.NumPagina].ToString();

                }
                catch
                {
                    // Any exception while reading or comparing the tokens is treated as a refresh,
                    // which blocks saving for this request.
                    IsPageRefresh = true;
                }
            }

            // The server type is read from Session when present. Otherwise it is fetched once from
            // LoginController and cached in Session for later requests.
            TipoServer? TipoServer = null;
            if (Session[BKConstants.TipoServer] != null)
            {
                TipoServer = (TipoServer)Session[BKConstants.TipoServer];
            }

            if (TipoServer == null)
            {
                LoginController loginController = new LoginController();
                TipoServer = loginController.GetServerType();
                Session[BKConstants.TipoServer] = TipoServer;
            }

            bool IsOfflineUser = false;
            // Any non-null value under the offline-login key counts as an offline user; the value
            // itself is not inspected.
            if (Session[BKConstants.OfflineLoginUser] != null)
                IsOfflineUser = true;

            // Cloud-server and offline sessions are sent to the address built from the WebApiPath
            // app setting. Passing true ends the response, so the rest of Page_Load and every
            // click handler are skipped for them.
            if (TipoServer == Enums.TipoServer.DranedexCloudServer || IsOfflineUser)
                Response.Redirect(string.Format(BKConstants.HtpUrl, ConfigurationManager.AppSettings[BKConstants.WebApiPath]), true);


            // Pressing Enter inside the form submits through ButtonOK, which triggers the save
            // logic.
            Form.DefaultButton = ButtonOK.UniqueID;
            // Column visibility is reapplied on every request because it depends on a stored
            // preference and not on view state.
            SetGridCentriDiCostoVisibility();
        }

        /// <summary>
        /// The log name and email format are checked on every call. The two flags only switch on
        /// the database uniqueness checks, so an edit can keep its own unchanged values without
        /// colliding with its own record. Returns false at the first failure.
        /// </summary>
        public bool ValidateTextBoxes(bool CheckLogName, bool CheckEmail)
        {
            // A log name shorter than two characters fails without an alert; only the email and
            // uniqueness failures register a popup script.
            if (string.IsNullOrEmpty(TextBoxLogName.Text) || (TextBoxLogName.Text != null && TextBoxLogName.Text.Length < 2))
            {
                return false;
            }

            if (string.IsNullOrEmpty(TextBoxEmail.Text) || !IsEmail(TextBoxEmail.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + velsaVexResource.EmailNotValid + BKConstants.AlertPopupEnd, true);
                return false;
            }

            if (CheckEmail)
            {
                // The email is looked up with a null type argument, so any existing user holding
                // this address counts as a clash.
                if (new LoginController().FindLoginUserByEmailAndType(TextBoxEmail.Text, null) != null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + velsaVexResource.MailAssociatedToUser + BKConstants.AlertPopupEnd, true);
                    return false;
                }
            }
            if (CheckLogName)
            {
                // checks if login is present into the database
                if (new LoginController().LoginNameExists(TextBoxLogName.Text))
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + velsaVexResource.LoginNameExists + BKConstants.AlertPopupEnd, true);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The local part and each domain label must start and end with a letter or digit. The
        /// final label must be 2 to 9 letters, so an address ending in a one-letter label fails.
        /// Dots and hyphens are allowed only inside the parts.
        /// </summary>
        static bool IsEmail(string email)
        {
            // checks if it is a mail with valid format
            return Regex.IsMatch(email,
                  @"^([0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$",
                  RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Saves the popup. An empty IdEditedObject means a new user; otherwise it holds the Guid
        /// of the user being edited. Both paths validate, apply the status and permissions,
        /// persist, then store layouts and redirect through ClearValues.
        /// </summary>
        protected void ButtonOK_Click(object sender, System.EventArgs e)
        {

            LabelErroreInvioMail.Text = "";

            // Set by Page_Load for re-posted forms; returning here leaves the database untouched.
            if (IsPageRefresh)
                return;

            LoginController loginController = new LoginController();
            LoginUser loginUser = null;

            TipoServer? TipoServer = null;
            if (Session[BKConstants.TipoServer] != null)
            {
                TipoServer = (TipoServer)Session[BKConstants.TipoServer];
            }

            if (TipoServer == Enums.TipoServer.DranedexCloudServer)
                TextBoxLogName.Text = TextBoxEmail.Text;

            // The Id values of the rows ticked in the permissions grid are read before any branch,
            // because both the create and edit paths pass them to SetPermissions.
            List<object> selectedPermissionIds = GridPermissions.GetSelectedFieldValues(new string[] { "Id" });
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // For a new user both uniqueness checks run, since any existing log name or email
                // is a clash.
                if (!ValidateTextBoxes(true, true))
                    return;
                loginUser = new LoginUser();
                loginUser.LogName = TextBoxLogName.Text;
                loginUser.Nome = TextBoxName.Text;
                loginUser.Cognome = TextBoxSurname.Text;
                loginUser.Email = TextBoxEmail.Text;
                loginUser.DataCreazione = DateTime.UtcNow;

                // An unticked checkbox stores Cancellato, the same status StatusToYesNoConverter
                // shows as No.
                if (CheckBoxAbilitaUtente.Checked)
                    loginUser.Status = Stato.Attivo;
                else
                    loginUser.Status = Stato.Cancellato;

                // A new account is created with the password-change flag set.
                loginUser.CambioPassword = true;
                SetPermissions(loginUser, selectedPermissionIds);

                string signedMailId = "";
                // Random strings are generated until none matches an existing LoginUser token, so
                // the value is unique among stored tokens. The same string becomes both the
                // initial password and the token sent in the welcome mail.
                using (var context = new IQuoteContext(false, 300, null, null))
                {
                    do
                    {
                        signedMailId = CustomerLogger.GenerateRandomString();
                    }
                    while (context.LoginUsers.Any(l => l.Token.Equals(signedMailId)));
                }
                loginUser.LogPwd = signedMailId;

                loginUser.Token = signedMailId;
                // Success is judged by whether loginUser.Id is no longer Guid.Empty after the
                // post. The returned action result is not inspected.
                IHttpActionResult responseMsg = loginController.PostLoginUser(Guid.Empty, loginUser);
                if (loginUser.Id != Guid.Empty)
                {
                    PreferenzeUtenteController preferenzeUtenteController = new PreferenzeUtenteController();
                    PreferenzeUtente preferenceMailBody = preferenzeUtenteController.GetPreferenzaByChiave(BKConstants.CAMBIO_PASSWORD_NEW_USER_MAIL_BODY);
                    PreferenzeUtente preferenceMailCC = preferenzeUtenteController.GetPreferenzaByChiave(BKConstants.CAMBIO_PASSWORD_CC);
                    // The default body fills the MessaggioNewUser format with full name, token,
                    // log name and base URL. A non-empty stored preference body replaces it, and
                    // its placeholders are substituted with the same values plus name and surname
                    // separately.
                    string mailBody = string.Format(BKConstants.MessaggioNewUser, loginUser.CognomeNome, loginUser.Token, loginUser.LogName, CustomerLogger.GetBaseUrl(Request));
                    if (preferenceMailBody != null)
                    {
                        if (!string.IsNullOrEmpty(preferenceMailBody.Valore))
                        {
                            mailBody = preferenceMailBody.Valore;
                            mailBody = mailBody.Replace(BKConstants.PLAINCHANGEPASSWORDNEWUSERNAME, loginUser.Nome);
                            mailBody = mailBody.Replace(BKConstants.PLAINCHANGEPASSWORDNEWUSERSURNAME, loginUser.Cognome);
                            mailBody = mailBody.Replace(BKConstants.PLAINCHANGEPASSWORDNEWUSERLOGNAME, loginUser.LogName);
                            mailBody = mailBody.Replace(BKConstants.PLAINCHANGEPASSWORDNEWUSERTOKEN, loginUser.Token);
                            mailBody = mailBody.Replace(BKConstants.PLAINCHANGEPASSWORDNEWUSERURL, CustomerLogger.GetBaseUrl(Request));
                        }
                        
                    }
                    List<string> ccList = new List<string>();
                    if (preferenceMailCC != null)
                    {
                        if (!string.IsNullOrEmpty(preferenceMailCC.Valore))
                        {
                            // CC addresses come from one preference value split on ';' and
                            // trimmed. Example: two entries separated by "; " give two trimmed
                            // strings, while a trailing ';' adds an empty string to the list.
                            foreach (var cc in preferenceMailCC.Valore.Split(';'))
                            {
                                ccList.Add(cc.Trim());
                            }
                        }
                    }
                   
                    string mailTitle = string.Format( BKConstants.MessaggioNewUserTitle, loginUser.LogName);
                    // The three boolean arguments and the null last argument are fixed for this
                    // mail. A false return means the mail was not sent, while the user record
                    // already exists by this point.
                    if (!CustomerLogger.SendMail(
                               mailBody,
                               mailTitle,
                                loginUser.Email,
                               true,
                               false,
                               false, ccList, null))
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + velsaVexResource.SendMailError + BKConstants.AlertPopupEnd, true);
                        loginUser.CambioPassword = false;
                        // The Session flag survives the redirect inside ClearValues; Page_Load of
                        // the next request turns it into the visible error label.
                        Session[BKConstants.ErrorSendMail] = true;
                        // On a failed mail ClearValues redirects before SetUserLayouts, so no
                        // layout preferences are saved for the new user.
                        ClearValues();
                        return;

                    }
                    else //mail sended
                    {
                        var messageInformation = velsaVexResource.TempMailSendTo + loginUser.Email;
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + messageInformation + BKConstants.AlertPopupEnd, true);
                    }
                    // Layouts are stored only after a successful insert and mail, with isAddNew
                    // true so the two client layout preferences are created as well.
                    SetUserLayouts(loginUser, true);
                }
                ClearValues();
            }

            else if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {


                // The user is reloaded from the grid's data source by the Id kept in the hidden
                // field while the popup was open.
                loginUser = GetEditedObject(IdEditedObject.Value);
                

                bool checkUsername = false;
                bool checkMail = false;
                // Uniqueness is checked only for values that changed, so saving an edit without
                // touching log name or email does not report the user's own record as a duplicate.
                if (loginUser.LogName != TextBoxLogName.Text)
                {
                    checkUsername = true;
                }
                if (loginUser.Email != TextBoxEmail.Text)
                {
                    checkMail = true;
                }

                if (!ValidateTextBoxes(checkUsername, checkMail))
                {
                    return;
                }

                loginUser.LogName = TextBoxLogName.Text;
                loginUser.Nome = TextBoxName.Text;
                loginUser.Cognome = TextBoxSurname.Text;
                loginUser.Email = TextBoxEmail.Text;

                if (CheckBoxAbilitaUtente.Checked)
                    loginUser.Status = Stato.Attivo;
                else
                    loginUser.Status = Stato.Cancellato;

                SetPermissions(loginUser, selectedPermissionIds);

                // When HasPermission returns false for this user's Id and the newly selected
                // permissions contain none with the admin code, the update is refused and an alert
                // is shown instead. SetPermissions has just assigned a new list, so Permessi is
                // not null at this point.
                bool lastAdmin = false;
                if (!loginController.HasPermission(loginUser.Id))
                {
                    if (loginUser.Permessi != null)
                    {
                        if (!loginUser.Permessi.Where(cf => cf.Permesso != null && cf.Permesso.Codice == BKConstants.ADMIN_PERMISSION_CODE).Any())
                        {
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + velsaVexResource.LastAdminMessage + BKConstants.AlertPopupEnd, true);
                            lastAdmin = true;
                        }
                    }
                }
                if (!lastAdmin)
                {
                    // Update and layout saving run only when the admin check passed;
                    // SetUserLayouts gets isAddNew false, so only the web layout preferences are
                    // touched.
                    IHttpActionResult responseMsg = loginController.PutLoginUser(loginUser.Id, loginUser);
                    SetUserLayouts(loginUser, false);
                    ClearValues();
                }
            }
        }

        /// <summary>
        /// Returns null when the text is not a valid Guid or when no user in the data source has
        /// that Id. Lookup runs a full Select of the data source and filters in memory.
        /// </summary>
        public LoginUser GetEditedObject(string Id)
        {
            Guid editedObjectId;

            try
            {
                editedObjectId = new Guid(Id);
            }
            catch
            {
                return null;
            }
            LoginUser editedObject = ((List<LoginUser>)LoginUsersDataSource.Select()).Where(cf => cf.Id == editedObjectId).FirstOrDefault();

            return editedObject;
        }

        /// <summary>
        /// Rebuilds loginuser.Permessi from the grid selection. Existing PermessoUtente links for
        /// still-selected permissions are reused. New links are created for newly selected ones,
        /// and unselected permissions are left out of the new list. For a new user the link query
        /// runs with Guid.Empty as the Id.
        /// </summary>
        public void SetPermissions(LoginUser loginuser, List<object> selectedPermissionIds)
        {
            PermessoController permissionController = new PermessoController();
            // The full permission list is loaded once so new links can resolve each selected Id to
            // its Permesso without a query per row.
            List<Permesso> permissions = permissionController.GetFilteredPermessi(false);

            PermessoUtenteController permissionUserController = new PermessoUtenteController();
            List<PermessoUtente> permissionUserList = permissionUserController.GetUserPermessi(loginuser.Id);

            loginuser.Permessi = new List<PermessoUtente>();
            foreach (var permissionId in selectedPermissionIds)
            {
                // Grid key values arrive boxed as object and are cast back to Guid for comparison
                // with the permission Id.
                PermessoUtente p = permissionUserList.FirstOrDefault(cf => cf.Permesso.Id == (Guid)permissionId);                
                if(p != null)
                {
                    loginuser.Permessi.Add(p);
                }
                else
                {
                    loginuser.Permessi.Add(new PermessoUtente
                    {
                        Utente = loginuser,
                        Permesso = permissions.FirstOrDefault(cf => cf.Id == (Guid)permissionId)
                    });
                }
            }
        }


        /// <summary>
        /// Opens the popup for editing the user whose Guid is in the link's CommandName. The client
        /// layout rows are hidden because only the web layouts are changed on edit. The fields,
        /// permission ticks and four layout combos are filled from stored data.
        /// </summary>
        protected void PopupButton_Click(object sender, System.EventArgs e)
        {
            ClientOffersLayout.Visible = false;
            ClientRowsLayout.Visible = false;
            LabelErroreInvioMail.Text = "";
            // apertura pop-up (new o edit)
            if (sender is LinkButton)
            {
                LinkButton popupLink = (LinkButton)sender;

                if (!string.IsNullOrEmpty(popupLink.CommandName))
                {
                    // PopUp per edit

                    //popup apertura
                    AddEditWindow.ShowOnPageLoad = true;
                   
                    if (LoginUsersDataSource != null)
                    {
                        OfferteTestataBLL bll = new OfferteTestataBLL();
                        var l = bll.GetLoginUsers(false, false);
                        // CommandName must hold a valid Guid; the Guid constructor throws
                        // otherwise.
                        LoginUser loginUser = (l).Where(cf => cf.Id == new Guid(popupLink.CommandName)).FirstOrDefault();
                        if (loginUser != null)
                        {
                            // The hidden field is set before PermissionsDataSource.Select because
                            // the Selecting handler reads it to pass the user Id as the query
                            // parameter.
                            IdEditedObject.Value = loginUser.Id.ToString();
                            var selectedPermissions = PermissionsDataSource.Select() as List<OfferteTestataBLL.PermessoWithGrantRevoke>;
                            GridPermissions.DataBind();
                            // DataBind runs before the selection is applied so row keys exist.
                            // Only permissions whose Grant flag is true are ticked.
                            selectedPermissions.Where(cf => cf.Grant == true).ToList().ForEach(cf => GridPermissions.Selection.SelectRowByKey(cf.Id));

                            TextBoxLogName.Text = loginUser.LogName;
                            TextBoxName.Text = loginUser.Nome;
                            TextBoxSurname.Text = loginUser.Cognome;
                            TextBoxEmail.Text = loginUser.Email;

                            CheckBoxAbilitaUtente.Value = loginUser.Status != Stato.Cancellato;

                            LoginUserPreferenzeReportController loginPrefrencesController = new LoginUserPreferenzeReportController();
                            // A null type argument loads this user's preferences of every report
                            // type; each block below picks one type from the list.
                            List<LoginUserPreferenzeReport> loginPreferenceList = loginPrefrencesController.QueryByUserAndType(loginUser.Id, null);
                            if (loginPreferenceList != null)
                            {
                                if (loginPreferenceList.Count > 0)
                                {
                                    // When a preference of this type exists, the combo is set to
                                    // that layout's position in the data source list; otherwise
                                    // the first entry is selected. The stored layout must be
                                    // present in the list, since First throws
                                    // InvalidOperationException when no element matches.
                                    LoginUserPreferenzeReport clientOfferPreference = loginPreferenceList.Where(cf => cf.PreferenzeReport != null && cf.PreferenzeReport.TipoReport == TipoReport.LayoutListaOfferte).FirstOrDefault();
                                    if (clientOfferPreference != null)
                                    {
                                        var list = (List<PreferenzeReport>)DataSourceClientOffersLayout.Select();
                                        if (list != null)
                                        {
                                            var index = list.IndexOf(list.First(cf => cf.Id == clientOfferPreference.PreferenzeReport.Id));
                                            ComboboxClientOffersLayout.SelectedIndex = index;
                                        }
                                    }
                                    else
                                    {
                                        ComboboxClientOffersLayout.SelectedIndex = 0;
                                    }
                                }
                                else
                                {
                                    ComboboxClientOffersLayout.SelectedIndex = 0;
                                }
                            }
                            else
                            {
                                ComboboxClientOffersLayout.SelectedIndex = 0;
                            }


                            if (loginPreferenceList != null)
                            {
                                if (loginPreferenceList.Count > 0)
                                {
                                    // Same lookup as above, for the offer-header layout and its
                                    // combo. With no stored preference of this type the combo
                                    // falls back to index 0.
                                    LoginUserPreferenzeReport clientRowPreference = loginPreferenceList.Where(cf => cf.PreferenzeReport != null && cf.PreferenzeReport.TipoReport == TipoReport.LayoutOffertaTestata).FirstOrDefault();
                                    if (clientRowPreference != null)
                                    {
                                        var list = (List<PreferenzeReport>)DataSourceClientRowsLayout.Select();
                                        if (list != null)
                                        {
                                            var index = list.IndexOf(list.First(cf => cf.Id == clientRowPreference.PreferenzeReport.Id));
                                            ComboboxClientRowsLayout.SelectedIndex = index;
                                        }
                                    }
                                    else
                                    {
                                        ComboboxClientRowsLayout.SelectedIndex = 0;
                                    }

                                }
                                else
                                {
                                    ComboboxClientRowsLayout.SelectedIndex = 0;
                                }
                            }
                            else
                            {
                                ComboboxClientRowsLayout.SelectedIndex = 0;
                            }

                            if (loginPreferenceList != null)
                            {
                                if (loginPreferenceList.Count > 0)
                                {
                                    // Same lookup for the web main-page layout. The combo value
                                    // chosen here is what SetUserLayouts compares against the
                                    // stored preference when the edit is saved.
                                    LoginUserPreferenzeReport webClientOfferPreference = loginPreferenceList.Where(cf => cf.PreferenzeReport != null && cf.PreferenzeReport.TipoReport == TipoReport.WebClientMainPageLayout).FirstOrDefault();
                                    if (webClientOfferPreference != null)
                                    {
                                        var list = (List<PreferenzeReport>)DataSourceWebOffersLayout.Select();
                                        if (list != null)
                                        {
                                            var index = list.IndexOf(list.First(cf => cf.Id == webClientOfferPreference.PreferenzeReport.Id));
                                            ComboboxWebOffersLayout.SelectedIndex = index;
                                        }
                                    }
                                    else
                                    {
                                        ComboboxWebOffersLayout.SelectedIndex = 0;
                                    }
                                }
                                else
                                {
                                    ComboboxWebOffersLayout.SelectedIndex = 0;
                                }
                            }
                            else
                            {
                                ComboboxWebOffersLayout.SelectedIndex = 0;
                            }

                            if (loginPreferenceList != null)
                            {
                                if (loginPreferenceList.Count > 0)
                                {
                                    // Same lookup for the web offer layout, mirrored by the second
                                    // web block in SetUserLayouts.
                                    LoginUserPreferenzeReport webClientRowPreference = loginPreferenceList.Where(cf => cf.PreferenzeReport != null && cf.PreferenzeReport.TipoReport == TipoReport.WebClientOfferLayout).FirstOrDefault();
                                    if (webClientRowPreference != null)
                                    {
                                        var list = (List<PreferenzeReport>)DataSourceWebRowsLayout.Select();
                                        if (list != null)
                                        {
                                            var index = list.IndexOf(list.First(cf => cf.Id == webClientRowPreference.PreferenzeReport.Id));
                                            ComboboxWebRowsLayout.SelectedIndex = index;
                                        }
                                    }
                                    else
                                    {
                                        ComboboxWebRowsLayout.SelectedIndex = 0;
                                    }

                                }
                                else
                                {
                                    ComboboxWebRowsLayout.SelectedIndex = 0;
                                }
                            }
                            else
                            {
                                ComboboxWebRowsLayout.SelectedIndex = 0;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// ClearValues redirects and ends the response, so the popup is closed by the reload it
        /// triggers.
        /// </summary>
        protected void Cancel_Click(object sender, System.EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            ClearValues();

            // close the pop-up
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Prepares the popup for a new user. The empty hidden field routes ButtonOK_Click to the
        /// create path. The client layout rows are shown, since those two preferences are saved
        /// only for new users, and every layout combo defaults to its first entry.
        /// </summary>
        protected void ButtonNewUser_Click(object sender, System.EventArgs e)
        {
            ClientOffersLayout.Visible = true;
            ClientRowsLayout.Visible = true;
            LabelErroreInvioMail.Text = "";
            IdEditedObject.Value = null;
            CheckBoxAbilitaUtente.Value = true;
            ComboboxClientOffersLayout.SelectedIndex = 0;
            ComboboxClientRowsLayout.SelectedIndex = 0;
            ComboboxWebOffersLayout.SelectedIndex = 0;
            ComboboxWebRowsLayout.SelectedIndex = 0;

            //popup apertura
            AddEditWindow.ShowOnPageLoad = true;
        }
        /// <summary>
        /// Sends the browser to the user report export address built from the WebApiPath app
        /// setting.
        /// </summary>
        protected void ButtonPrint_Click(object sender, System.EventArgs e)
        {
            Response.Redirect(ConfigurationManager.AppSettings[BKConstants.WebApiPath] + BKConstants.UtentiReportExport);
        }
        /// <summary>
        /// Resets the popup fields, then redirects to the same URL. Response.Redirect with a single
        /// argument ends the response, so code after a call to this method does not run. The
        /// following GET also issues a fresh refresh token in Page_Load.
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
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Deletes the user whose Guid is in the button's CommandName. Any exception, including an
        /// invalid Guid, shows the delete error alert and keeps the page as is; success reloads the
        /// page.
        /// </summary>
        protected void btnUserDelete_Click(object sender, System.EventArgs e)
        {
            LabelErroreInvioMail.Text = "";

            // apertura pop-up (new o edit)
            if (sender is Button)
            {
                Button deleteButton = (Button)sender;

                if (!string.IsNullOrEmpty(deleteButton.CommandName))
                {
                    LoginController loginController = new LoginController();
                    try
                    {
                        var response = loginController.DeleteRecord(new Guid(deleteButton.CommandName));
                    }
                    catch (Exception)
                    {

                        ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + velsaVexResource.DeleteError + BKConstants.AlertPopupEnd, true);
                        return;
                    }
                    // The page reloads after a successful delete.
                    Response.Redirect(Request.RawUrl);
                }
            }
        }

        /// <summary>
        /// Data rows in the permissions grid are fixed at 10 pixels high; header and other row
        /// types keep their default height.
        /// </summary>
        protected void GridPermissions_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
        {
            if (e.RowType == DevExpress.Web.GridViewRowType.Data)
                e.Row.Height = Unit.Pixel(10);
        }

        /// <summary>
        /// Maps a status to display text: null and Attivo give Yes, Cancellato gives No. Any other
        /// Stato value or a non-Stato object gives an empty string.
        /// </summary>
        public string StatusToYesNoConverter(object Stato)
        {
            if (Stato is Stato)
            {
                if ((Stato)Stato == Models.Stato.Attivo || ((Stato?)Stato) == null)
                    return velsaVexResource.Yes;
                if ((Stato)Stato == Models.Stato.Cancellato)
                    return velsaVexResource.No;
            }
            else if (Stato == null)
            {
                return velsaVexResource.Yes;
            }


            return "";
        }

        /// <summary>
        /// When a user is being edited, its Guid is passed as the Id parameter of the permissions
        /// query. With an empty hidden field the parameter keeps whatever value the data source
        /// already holds.
        /// </summary>
        protected void PermissionsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                e.InputParameters["Id"] = new Guid(IdEditedObject.Value);
            }
        }

        /// <summary>
        /// Sends a login link for the user whose Guid is in the link's CommandName. The base URL of
        /// the current request is passed so the link points back to this site. Nothing is sent when
        /// the user is not found or has no log name.
        /// </summary>
        protected void btnResetPassword_Click(object sender, System.EventArgs e)
        {

            LabelErroreInvioMail.Text = "";
            if (sender is LinkButton)
            {
                LinkButton passwordResetLink = (LinkButton)sender;

                if (!string.IsNullOrEmpty(passwordResetLink.CommandName))
                {
                    if (LoginUsersDataSource != null)
                    {
                        LoginUser loginUser = ((List<LoginUser>)LoginUsersDataSource.Select()).FirstOrDefault(cf => cf.Id == new Guid(passwordResetLink.CommandName));
                        string logname = loginUser?.LogName;

                        if (!string.IsNullOrEmpty(logname))
                        {
                            string ipAddressAndPort = CustomerLogger.GetBaseUrl(Request);
                            LoginController controller = new LoginController();
                            var itemStatus = controller.SendLoginLink(logname, ipAddressAndPort, false);
                            // SendLoginLink reports its outcome as an integer code: -404 shows
                            // user not found, -401 shows invalid email, 200 confirms the mail was
                            // sent, and any other value shows the generic error.
                            if (itemStatus == -404)
                            {
                                ClientScript.RegisterStartupScript(this.GetType(), "Popup", BKConstants.AlertPopup + velsaVexResource.UserNotFound + BKConstants.AlertPopupEnd, true);
                            }
                            else
                            {

                                if (itemStatus == -401)
                                {
                                    ClientScript.RegisterStartupScript(this.GetType(), "Popup", BKConstants.AlertPopup + velsaVexResource.EmailNotValid + BKConstants.AlertPopupEnd, true);
                                }
                                else
                                {
                                    if (itemStatus == 200)
                                    {
                                        var messageInformation = velsaVexResource.TempMailSendTo + logname;
                                        ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + messageInformation + BKConstants.AlertPopupEnd, true);
                                    }
                                    else
                                    {
                                        ClientScript.RegisterStartupScript(this.GetType(), "Popup", BKConstants.AlertPopup + velsaVexResource.TerminatedWithError + BKConstants.AlertPopupEnd, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores layout choices from the popup combos. isAddNew first creates the two client
        /// layout key/value preferences. Then each of the two web layout types is updated, deleted
        /// or created against the user's existing report preferences. A null user, or a null
        /// preference list, leaves everything unchanged.
        /// </summary>
        public void SetUserLayouts(LoginUser LoginUser, bool isAddNew)
        {

            if (LoginUser != null)
            {
                PreferenzeUtenteController controller = new PreferenzeUtenteController();
                LoginUserPreferenzeReportController preferenceController = new LoginUserPreferenzeReportController();

                // The existing preferences are loaded once before any change and are used to
                // decide between updating and creating for each web layout type.
                List<LoginUserPreferenzeReport> preferenceList = preferenceController.QueryByUserAndType(LoginUser.Id, null);
                if (preferenceList != null)
                {

                    if (isAddNew)
                    {
                        PreferenzeUtente loginUser = new PreferenzeUtente()
                        {
                            Chiave = BKConstants.CLIENT_OFFER_LAYOUT_LOGIN_PREFERENCE,
                            Valore = ComboboxClientOffersLayout.SelectedItem.Value.ToString(),
                            Utente = LoginUser
                        };
                        try
                        {
                            // If either client layout post throws, a save error alert is
                            // registered and the method returns, so the web layout preferences are
                            // not processed.
                            controller.PostPreferenzeUtente(Guid.Empty, loginUser);
                        }
                        catch
                        {
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + velsaVexResource.SaveError + BKConstants.AlertPopupEnd, true);
                            return;
                        }

                        loginUser = new PreferenzeUtente()
                        {
                            Chiave = BKConstants.CLIENT_ROW_LAYOUT_LOGIN_PREFERENCE,
                            Valore = ComboboxClientRowsLayout.SelectedItem.Value.ToString(),
                            Utente = LoginUser
                        };
                        try
                        {
                            controller.PostPreferenzeUtente(Guid.Empty, loginUser);
                        }
                        catch
                        {
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, BKConstants.AlertPopup + velsaVexResource.SaveError + BKConstants.AlertPopupEnd, true);
                            return;
                        }
                    }

                    // Existing web main-page preference: a combo value that is not a Guid leaves
                    // Id as Guid.Empty and deletes the preference. A valid Id found among the
                    // layouts replaces the stored layout only when it differs. Example: stored A,
                    // combo B gives a Put with B; stored A, combo A makes no call.
                    if (preferenceList.Where(cf => cf.PreferenzeReport != null && cf.PreferenzeReport.TipoReport == TipoReport.WebClientMainPageLayout).Any())
                    {
                        if (ComboboxWebOffersLayout.SelectedItem != null)
                        {
                            if (ComboboxWebOffersLayout.SelectedItem.Value != null)
                            {
                                Guid Id = Guid.Empty;
                                try
                                {
                                    Id = new Guid(ComboboxWebOffersLayout.SelectedItem.Value.ToString());

                                }
                                catch { }

                                LoginUserPreferenzeReport preference = preferenceList.Where(cf => cf.PreferenzeReport != null && cf.PreferenzeReport.TipoReport == TipoReport.WebClientMainPageLayout).FirstOrDefault();

                                if (Id == Guid.Empty)
                                {
                                    preferenceController.DeleteById(preference.Id);
                                }
                                else
                                {
                                    OfferteTestataBLL BLL = new OfferteTestataBLL();
                                    // Web main-page choices are resolved against GetLayouts(false,
                                    // true); the web offer block below uses GetLayouts(false,
                                    // false).
                                    List<PreferenzeReport> layouts = BLL.GetLayouts(false, true);
                                    if (layouts != null)
                                    {
                                        var selectedLayout = layouts.FirstOrDefault(cf => cf.Id == Id);
                                        if (selectedLayout != null)
                                        {
                                            if (preference.PreferenzeReport != null)
                                            {
                                                if (preference.PreferenzeReport.Id != selectedLayout.Id)
                                                {
                                                    preference.PreferenzeReport = selectedLayout;
                                                    preferenceController.PutLoginUserPreferenzeReport(preference.Id, preference);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No stored web main-page preference: a new one is posted only when the
                        // combo holds a valid Guid matching a known layout. An empty or
                        // unparseable value creates nothing.
                        if (ComboboxWebOffersLayout.SelectedItem != null)
                        {
                            if (ComboboxWebOffersLayout.SelectedItem.Value != null)
                            {
                                Guid Id = Guid.Empty;
                                try
                                {
                                    Id = new Guid(ComboboxWebOffersLayout.SelectedItem.Value.ToString());

                                }
                                catch { }
                                if (Id != Guid.Empty)
                                {
                                    OfferteTestataBLL BLL = new OfferteTestataBLL();
                                    List<PreferenzeReport> layouts = BLL.GetLayouts(false, true);
                                    if (layouts != null)
                                    {
                                        var selectedLayout = layouts.FirstOrDefault(cf => cf.Id == Id);
                                        if (selectedLayout != null)
                                        {
                                            LoginUserPreferenzeReport preference = new LoginUserPreferenzeReport();
                                            preference.LoginUser = LoginUser;
                                            preference.PreferenzeReport = selectedLayout;
                                            preferenceController.PostLoginUserPreferenzeReport(Guid.Empty, preference);
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Existing web offer preference: an empty or unparseable combo value deletes
                    // it. A known layout is written back with a Put even when it equals the one
                    // already stored.
                    if (preferenceList.Where(cf => cf.PreferenzeReport != null && cf.PreferenzeReport.TipoReport == TipoReport.WebClientOfferLayout).Any())
                    {
                        if (ComboboxWebRowsLayout.SelectedItem != null)
                        {
                            if (ComboboxWebRowsLayout.SelectedItem.Value != null)
                            {
                                Guid Id = Guid.Empty;
                                try
                                {
                                    Id = new Guid(ComboboxWebRowsLayout.SelectedItem.Value.ToString());

                                }
                                catch { }
                                LoginUserPreferenzeReport preference = preferenceList.Where(cf => cf.PreferenzeReport != null && cf.PreferenzeReport.TipoReport == TipoReport.WebClientOfferLayout).FirstOrDefault();

                                if (Id == Guid.Empty)
                                {
                                    preferenceController.DeleteById(preference.Id);
                                }
                                else
                                {
                                    OfferteTestataBLL BLL = new OfferteTestataBLL();
                                    List<PreferenzeReport> layouts = BLL.GetLayouts(false, false);
                                    if (layouts != null)
                                    {
                                        var selectedLayout = layouts.FirstOrDefault(cf => cf.Id == Id);
                                        if (selectedLayout != null)
                                        {
                                            preference.PreferenzeReport = selectedLayout;
                                            preferenceController.PutLoginUserPreferenzeReport(preference.Id, preference);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No stored web offer preference: a new one is posted only for a valid
                        // Guid that matches a layout from GetLayouts(false, false).
                        if (ComboboxWebRowsLayout.SelectedItem != null)
                        {
                            if (ComboboxWebRowsLayout.SelectedItem.Value != null)
                            {
                                Guid Id = Guid.Empty;
                                try
                                {
                                    Id = new Guid(ComboboxWebRowsLayout.SelectedItem.Value.ToString());

                                }
                                catch { }
                                if (Id != Guid.Empty)
                                {
                                    OfferteTestataBLL BLL = new OfferteTestataBLL();
                                    List<PreferenzeReport> layouts = BLL.GetLayouts(false, false);
                                    if (layouts != null)
                                    {
                                        var selectedLayout = layouts.FirstOrDefault(cf => cf.Id == Id);
                                        if (selectedLayout != null)
                                        {
                                            LoginUserPreferenzeReport preference = new LoginUserPreferenzeReport();
                                            preference.LoginUser = LoginUser;
                                            preference.PreferenzeReport = selectedLayout;
                                            preferenceController.PostLoginUserPreferenzeReport(Guid.Empty, preference);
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
        /// Reads the stored preference on every access, with no caching. A missing preference or a
        /// null value gives false. bool.Parse accepts only "true" or "false" in any letter case and
        /// throws FormatException on other text.
        /// </summary>
        public bool IsEPRVisible
        {
            get
            {
                PreferenzeUtenteController preferenzeUtenteController = new PreferenzeUtenteController();
                PreferenzeUtente preferenzeUtente = preferenzeUtenteController.GetPreferenzaByChiave(BKConstants.CHIAVE_GESTIONE_STORICO_PREDITTIVO_SHOW_CENTRO_COSTO);
                if (preferenzeUtente != null)
                {
                    return bool.Parse(preferenzeUtente.Valore ?? "false");
                }
                return false;
            }
        }

        /// <summary>
        /// Both columns follow the same preference; the property is read twice, so the preference
        /// is queried twice per request.
        /// </summary>
        private void SetGridCentriDiCostoVisibility()
        {
            GridUtenti.Columns[BKConstants.CentriDiCosto].Visible = IsEPRVisible;
            GridUtenti.Columns[BKConstants.Gruppi].Visible = IsEPRVisible;
        }
    }
}
