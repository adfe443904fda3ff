/*
 * Lets an administrator edit the SMTP settings, the new-user and password-reset HTML email
 * templates, and one attachment path per template. All of these are kept as key/value preferences
 * through PreferenzeUtenteController. Each postback records which Button raised it and compares a
 * token held in ViewState and Session to detect a browser refresh; Page_Load uses both facts to
 * decide whether stored values overwrite the form. Saving validates the port, writes each key,
 * calls ReadPreferenzeServer and reloads. Attachments pass through a session slot: AddFile_Click
 * seeds it, the upload callback fills it, and the OK button writes the file and shows its path
 * until Save stores it.
 */
using DevExpress.Web;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Text.RegularExpressions;

using System.Net.Http.Formatting;
using System.Net.Http.Headers;

namespace velsaVex.Administration
{
    /// <summary>
    /// The protected fields are the page's server controls, which ASP.NET fills from the markup by
    /// matching control IDs, so renaming a field means renaming the control ID as well.
    /// </summary>
    public class MailSettings : BaseClass
    {
        /// <summary>
        /// Its value is appended to the session keys "Attachment", "AttachmentNewUser" and
        /// "AttachmentMod", giving each page its own upload slots as long as the value differs
        /// between pages.
        /// </summary>
        protected HiddenField SessionId;
        protected ASPxCheckBox CheckBoxUseDefaultMail;
        protected ASPxCheckBox CheckBoxUseCredenzialiDiDefault;
        protected ASPxTextBox TextBoxUtente;
        protected ASPxTextBox TextBoxPassword;
        protected ASPxTextBox TextBoxSMTP;
        protected ASPxTextBox TextBoxPort;
        /// <summary>
        /// TextBoxSSL is a check box; its Checked state is what is read and written as UseSSL.
        /// </summary>
        protected ASPxCheckBox TextBoxSSL;
        protected ASPxTextBox TextBoxEmail;
        protected ASPxTextBox TextBoxTestEmail;
        protected System.Web.UI.WebControls.Button ButtonSendTestMail;
        protected System.Web.UI.WebControls.Label LabelErroreInvioMail;
        /// <summary>
        /// The active tab index decides which template the attach and delete actions affect: 0 is
        /// the new-user template, and any other index is the password-reset one.
        /// </summary>
        protected ASPxPageControl ASPxPageControl1;
        protected DevExpress.Web.ASPxHtmlEditor.ASPxHtmlEditor NewUserEmailBody;
        protected System.Web.UI.WebControls.Label NewUserFileLabel;
        protected LinkButton AddNewUserFile;
        protected LinkButton DeleteNewUserFile;
        protected DevExpress.Web.ASPxHtmlEditor.ASPxHtmlEditor ResetPasswordEmailBody;
        protected System.Web.UI.WebControls.Label ResetPasswordFileLabel;
        protected LinkButton AddResetPWDFile;
        protected LinkButton DeleteResetPWDFile;
        protected System.Web.UI.WebControls.Button ButtonSave;
        protected System.Web.UI.WebControls.Button ButtonCancel;
        protected ASPxPopupControl PopupWindowNewAttachment;
        protected PopupControlContentControl PopupControlContentControl1;
        protected System.Web.UI.WebControls.Label Label2;
        protected ASPxUploadControl UploadControl;
        protected System.Web.UI.WebControls.Label LabelFilesToUpload;
        protected ASPxButton AttachmentOkButton;
        protected System.Web.UI.WebControls.Button AttachmentCancelButton;

        /// <summary>
        /// Backing field for IsPageRefresh; it is false on every new page instance until Page_Load
        /// sets it.
        /// </summary>
        private bool _IsPageRefresh;
        /// <summary>
        /// True when the current postback resubmits an earlier form (a browser refresh) or when the
        /// refresh token could not be read. Page_Load then reloads stored values, and
        /// ButtonCancel_Click does nothing.
        /// </summary>
        public bool IsPageRefresh
        {
            get { return _IsPageRefresh; }
            set { _IsPageRefresh = value; }
        }

        protected void Page_Init(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Backing field for ButtonID, set anew on each postback by RegisterRequiresRaiseEvent.
        /// </summary>
        private string _ButtonID;
        /// <summary>
        /// ID of the WebControls.Button that raised the current postback, such as "ButtonSave",
        /// "ButtonCancel" or "ButtonSendTestMail"; it is null when another kind of control raised
        /// it, and on a first GET.
        /// </summary>
        public string ButtonID
        {
            get { return _ButtonID; }
            set { _ButtonID = value; }
        }

        /// <summary>
        /// ASP.NET calls this override while processing posted data, before Page_Load, for the
        /// control that will raise the postback event, so Page_Load knows the clicked button before
        /// its handler runs. The base call must stay so the event is still raised. Only
        /// WebControls.Button instances are recorded. LinkButton and DevExpress buttons do not
        /// derive from it, so their clicks leave ButtonID null and Page_Load reloads stored values
        /// before their handlers run.
        /// </summary>
        public override void RegisterRequiresRaiseEvent(System.Web.UI.IPostBackEventHandler control)
        {
            base.RegisterRequiresRaiseEvent(control);
            if (control is System.Web.UI.WebControls.Button)
            {
                if (!IsPageRefresh)
                {
                    System.Web.UI.WebControls.Button ClickedButton = (System.Web.UI.WebControls.Button)control;
                    ButtonID = ClickedButton.ID;
                    return;
                }
            }
            // Reached for non-Button controls, and for a Button when IsPageRefresh is already set.
            ButtonID = null;

        }
        /// <summary>
        /// Order matters here: refresh detection first, then the server-type redirect, then
        /// selective reloading based on ButtonID and IsPageRefresh.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // First GET: issue a fresh token both in ViewState, which travels with the rendered
            // form, and in Session, which stays on the server.
            if (!IsPostBack)
            {
                this.ViewState["DPR"] = Guid.NewGuid().ToString();
                Session["DPR"] = this.ViewState["DPR"].ToString();
            }
            else
            {
                // On each postback the posted ViewState token must equal the session token, and
                // then both are rotated. Trace: the GET stores A in both; postback 1 posts A,
                // matches, and rotates both to B. If the browser then refreshes postback 1, it
                // posts A again while Session holds B, so IsPageRefresh becomes true.
                try
                {
                    if (this.ViewState["DPR"].ToString() != Session["DPR"].ToString())
                    {
                        IsPageRefresh = true;
                    }
                    Session["DPR"] = Guid.NewGuid().ToString();
                    this.ViewState["DPR"] = Session["DPR"].ToString();
                }
                catch
                {
                    // Any failure reading either token, such as an expired session where
                    // Session["DPR"] is null and ToString throws, is treated as a refresh.
                    IsPageRefresh = true;
                }
            }

            // The server type is looked up through LoginController only when Session["TipoServer"]
            // is empty, then cached there for later requests.
            TipoServer? TipoServerSet = null;
            if (Session["TipoServer"] != null)
            {
                TipoServerSet = (TipoServer)Session["TipoServer"];
            }
            if (TipoServerSet == null)
            {
                LoginController LC = new LoginController();
                TipoServerSet = LC.GetServerType();
                Session["TipoServer"] = TipoServerSet;
            }

            bool IsToken = false;

            if (Session["iQuoteCloudToken"] != null)
            {
                IsToken = true;
            }

            // Sessions holding a cloud token, or running on the cloud server type, are sent to
            // QuickStart instead; passing true ends the response, so nothing below runs for them.
            if (IsToken || TipoServerSet == TipoServer.DranedexCloudServer)
            {
                Response.Redirect(string.Format("{0}/Start/QuickStart.aspx", ConfigurationManager.AppSettings["BaseURI_WEB"]), true);
            }

            // A Cancel postback skips reloading because ButtonCancel_Click redirects to a fresh
            // GET, which loads stored values anyway.
            if (ButtonID == "ButtonCancel")
            {
                return;
            }

            // Stored values overwrite the form on a refresh or on any postback without a Button
            // ID, including the first GET. On a normal Save or test-mail postback nothing is
            // loaded here, so the click handlers read what the user typed.
            if (IsPageRefresh)
            {
                LoadPreferenze();
            }
            if (ButtonID == null || ButtonID == "")
            {
                LoadPreferenze();
            }
            if (ButtonID == "ButtonSave" && IsPageRefresh)
            {
                LoadPreferenze();
            }


            // Pressing Enter in the form submits through ButtonSave.
            Page.Form.DefaultButton = ButtonSave.UniqueID;
        }
        /// <summary>
        /// Fills every editable control from stored preferences, using built-in templates when a
        /// body key is missing or empty. If SMTP_SETTINGS exists but fails to deserialize, the
        /// early return leaves all controls as they were, including the templates and file labels.
        /// </summary>
        public void LoadPreferenze()
        {
            PreferenzeUtenteController Controller = new PreferenzeUtenteController();

            PreferenzeUtente ImpostazioneCorrente = Controller.GetPreferenzaByChiave("SMTP_SETTINGS");
            if (ImpostazioneCorrente != null)
            {
                if (!string.IsNullOrEmpty(ImpostazioneCorrente.Valore))
                {
                    ImpostazioniMail Impostazioni = new ImpostazioniMail();
                    try
                    {
                        Impostazioni = ImpostazioniMail.DeserializeData(ImpostazioneCorrente.Valore);
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    CheckBoxUseDefaultMail.Checked = Impostazioni.UseDefaultMail;
                    CheckBoxUseCredenzialiDiDefault.Checked = Impostazioni.UseCredenzialiDiDefault;
                    TextBoxUtente.Text = Impostazioni.Utente;
                    TextBoxPassword.Text = Impostazioni.Password;
                    TextBoxSMTP.Text = Impostazioni.SMTP;
                    // Port is nullable: null gives an empty box, and any number, including the 0
                    // that StoreSettingsMail writes for a blank port, is shown as digits.
                    TextBoxPort.Text = Impostazioni.Port.HasValue ? Impostazioni.Port.ToString() : "";
                    TextBoxSSL.Checked = Impostazioni.UseSSL;
                    TextBoxEmail.Text = Impostazioni.CustomMail;
                    // The password is also set on the client at init. JavaScriptStringEncode
                    // escapes quotes and backslashes so the value fits inside the single-quoted
                    // script literal; for example ab'c becomes ab\'c.
                    TextBoxPassword.ClientSideEvents.Init = "function(s, e) { s.SetValue('" + HttpUtility.JavaScriptStringEncode(Impostazioni.Password) + "');}";
                }
            }
            PreferenzeUtente UserMailBody = Controller.GetPreferenzaByChiave("USER_MAIL_BODY");
            // Default new-user template. The tokens <NewUserDisplayName>, <LoginUserName> and
            // <ChangePasswordLink> are kept verbatim in the HTML, and a stored USER_MAIL_BODY
            // replaces this text only when it is non-empty.
            NewUserEmailBody.Html = @"<!DOCTYPE html><html><body><table cellpadding=""12"" width=""600"" cellspacing=""0"" border=""0"" align=""center"" style=""padding: 20px;"">
                      <tbody><tr><td width=""600"" valign=""center"" align=""center"">
            <img src=""/Images/Logo.png"" style=""width: 280px; height: 90px; margin: 25px;"">
            </td></tr><tr>
                            <td><p style=""color: #333; font-size: 12px; font-family: HelveticaNeue-Light, &#39;Helvetica Neue Light&#39;, &#39;Helvetica Neue&#39;, Helvetica, Arial, &#39;Lucida Grande&#39;, sans-serif; font-weight: 400; margin-top: 0; margin-bottom: 0;"">
                            Gentile <NewUserDisplayName>,</p></td></tr><tr>
                                <td>
                                <p style=""color: #333; font-weight: 300; font-size: 12px; font-family: HelveticaNeue-Light, &#39;Helvetica Neue Light&#39;, &#39;Helvetica Neue&#39;, Helvetica, Arial, &#39;Lucida Grande&#39;, sans-serif; margin: 0; line-height: 20px"">
                                Abbiamo il piacere di comunicarLe che il suo profilo al Processo Offerte è attivo. Troverà i dati user per login e password nelle righe a seguire.<br/><br/>
                                Username: <LoginUserName><br/>
                                Password: <ChangePasswordLink><br/><br/>
                                Le ricordiamo che può cambiare in ogni momento il suo nome utente e la sua password, qualora lo desideri, nella sua pagina profilo.<br/>                                
                                </p>
                            </td>
                        </tr>
                    </tbody>
                </table>
            </body>
            </html>";
            if (UserMailBody != null)
            {
                if (!string.IsNullOrEmpty(UserMailBody.Valore))
                {
                    NewUserEmailBody.Html = UserMailBody.Valore;
                }
            }

            // Same pattern for the password-reset template: the default is set first, then
            // replaced by RESET_MAIL if it has text.
            PreferenzeUtente ResetMail = Controller.GetPreferenzaByChiave("RESET_MAIL");
            ResetPasswordEmailBody.Html =
            @"<!DOCTYPE html>
            <html>
            <body>
                <table cellpadding=""12"" width=""600"" cellspacing=""0"" border=""0"" align=""center"" style=""padding: 20px;"">
                    <tbody>
                        <tr>
                            <td width=""600"" valign=""center"" align=""center"">
                                <img src=""/Images/Logo.png"" style=""width: 280px; height: 90px; margin: 25px;"">
                            </td>
                        </tr>
                        <tr>
                            <td>
                                <p style=""color: #333; font-size: 16px; font-family: HelveticaNeue-Light, &#39;Helvetica Neue Light&#39;, &#39;Helvetica Neue&#39;, Helvetica, Arial, &#39;Lucida Grande&#39;, sans-serif; font-weight: 400; margin-top: 0; margin-bottom: 0;"">
                                Gentile <NewUserDisplayName>,</p>
                            </td>
                        </tr>
                        <tr>
                            <td>
                                <p style=""color: #333; font-weight: 300; font-size: 16px; font-family: HelveticaNeue-Light, &#39;Helvetica Neue Light&#39;, &#39;Helvetica Neue&#39;, Helvetica, Arial, &#39;Lucida Grande&#39;, sans-serif; margin: 0; line-height: 1.6"">
                                Abbiamo come richiesto il cambio credenziali, di seguito le trova.<br/><br/>
                                Username: <LoginUserName><br/>
                                Password: <ChangePasswordLink><br/><br/>
                                Le ricordiamo che può cambiare in ogni momento il suo nome utente e la sua password, qualora lo desideri, nella sua pagina profilo.<br/>
                                </p>
                            </td>
                        </tr>
                    </tbody>
                </table>
            </body>
            </html>";
            if (ResetMail != null)
            {
                if (!string.IsNullOrEmpty(ResetMail.Valore))
                {
                    ResetPasswordEmailBody.Html = ResetMail.Valore;
                }
            }


            // The null-conditional leaves the label empty when this key has never been saved.
            PreferenzeUtente UserMailFilePath = Controller.GetPreferenzaByChiave("USER_MAIL_FILEPATH");
            NewUserFileLabel.Text = UserMailFilePath?.Valore;

            PreferenzeUtente ResetPasswordFilePath = Controller.GetPreferenzaByChiave("RESET_PASSWORD_FILEPATH");
            ResetPasswordFileLabel.Text = ResetPasswordFilePath?.Valore;
        }
        /// <summary>
        /// Writes five keys in a fixed order: SMTP settings, new-user body, reset body, then the
        /// two file paths. Each is either updated through Put with its Id or inserted through Post
        /// with Guid.Empty. The first failure shows an alert and returns false, but keys already
        /// written stay written; a failure on RESET_MAIL, for example, leaves the new SMTP settings
        /// and user body saved. It returns true only when all five succeed.
        /// </summary>
        public bool SavePreferenze()
        {
            PreferenzeUtenteController Controller = new PreferenzeUtenteController();

            PreferenzeUtente ImpostazioneCorrente = Controller.GetPreferenzaByChiave("SMTP_SETTINGS");
            if (ImpostazioneCorrente != null)
            {
                // StoreSettingsMail is outside the try and calls int.Parse on the port, so callers
                // must validate the port first, as ButtonSave_Click does.
                StoreSettingsMail(ImpostazioneCorrente);
                try
                {
                    Controller.PutPreferenzeUtente(ImpostazioneCorrente.Id, ImpostazioneCorrente);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }
            }
            else
            {
                // No SMTP_SETTINGS row exists yet, so a new one is created with that key.
                ImpostazioneCorrente = new PreferenzeUtente { Chiave = "SMTP_SETTINGS" };
                StoreSettingsMail(ImpostazioneCorrente);
                try
                {
                    Controller.PostPreferenzeUtente(Guid.Empty, ImpostazioneCorrente);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }

            }
            PreferenzeUtente UserMailBody = Controller.GetPreferenzaByChiave("USER_MAIL_BODY");
            if (UserMailBody != null)
            {
                // Bodies are stored trimmed; the stored text is what LoadPreferenze shows next
                // time instead of the default template.
                UserMailBody.Valore = NewUserEmailBody.Html.Trim();
                try
                {
                    Controller.PutPreferenzeUtente(UserMailBody.Id, UserMailBody);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }
            }
            else
            {
                UserMailBody = new PreferenzeUtente { Chiave = "USER_MAIL_BODY" };
                UserMailBody.Valore = NewUserEmailBody.Html.Trim();
                try
                {
                    Controller.PostPreferenzeUtente(Guid.Empty, UserMailBody);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }

            }
            PreferenzeUtente ResetMail = Controller.GetPreferenzaByChiave("RESET_MAIL");
            if (ResetMail != null)
            {
                ResetMail.Valore = ResetPasswordEmailBody.Html.Trim();
                try
                {
                    Controller.PutPreferenzeUtente(ResetMail.Id, ResetMail);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }

            }
            else
            {
                ResetMail = new PreferenzeUtente { Chiave = "RESET_MAIL" };
                ResetMail.Valore = ResetPasswordEmailBody.Html.Trim();
                try
                {
                    Controller.PostPreferenzeUtente(Guid.Empty, ResetMail);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }
            }

            PreferenzeUtente UserMailFilePath = Controller.GetPreferenzaByChiave("USER_MAIL_FILEPATH");
            if (UserMailFilePath != null)
            {
                // The label holds the path written by AttachmentOkButton_Click or cleared by
                // DeleteFile_Click; an empty label stores an empty value, and LoadPreferenze then
                // shows nothing.
                UserMailFilePath.Valore = NewUserFileLabel.Text;
                try
                {
                    Controller.PutPreferenzeUtente(UserMailFilePath.Id, UserMailFilePath);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }
            }
            else
            {
                UserMailFilePath = new PreferenzeUtente { Chiave = "USER_MAIL_FILEPATH" };
                UserMailFilePath.Valore = UserMailFilePath.Valore = NewUserFileLabel.Text;
                try
                {
                    Controller.PostPreferenzeUtente(Guid.Empty, UserMailFilePath);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }
            }

            PreferenzeUtente ResetPasswordFilePath = Controller.GetPreferenzaByChiave("RESET_PASSWORD_FILEPATH");
            if (ResetPasswordFilePath != null)
            {
                ResetPasswordFilePath.Valore = ResetPasswordFileLabel.Text;
                try
                {
                    Controller.PutPreferenzeUtente(ResetPasswordFilePath.Id, ResetPasswordFilePath);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }
            }
            else
            {
                ResetPasswordFilePath = new PreferenzeUtente { Chiave = "RESET_PASSWORD_FILEPATH" };
                ResetPasswordFilePath.Valore = ResetPasswordFilePath.Valore = ResetPasswordFileLabel.Text;
                try
                {
                    Controller.PostPreferenzeUtente(Guid.Empty, ResetPasswordFilePath);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the form into an ImpostazioniMail and serializes it into the preference's Valore;
        /// persisting that preference is left to the caller.
        /// </summary>
        private void StoreSettingsMail(PreferenzeUtente Impostazione)
        {
            ImpostazioniMail ImpostazioneHelper = new ImpostazioniMail();
            ImpostazioneHelper.UseDefaultMail = CheckBoxUseDefaultMail.Checked;
            ImpostazioneHelper.UseCredenzialiDiDefault = CheckBoxUseCredenzialiDiDefault.Checked;
            ImpostazioneHelper.Utente = TextBoxUtente.Text;
            ImpostazioneHelper.Password = TextBoxPassword.Text;
            ImpostazioneHelper.SMTP = TextBoxSMTP.Text;
            if (string.IsNullOrEmpty(TextBoxPort.Text))
            {
                // A blank port is stored as 0, not null. Trace: blank box, Port 0 saved, then on
                // reload Port.HasValue is true and the box shows "0".
                ImpostazioneHelper.Port = 0;
            }
            else
            {
                ImpostazioneHelper.Port = int.Parse(TextBoxPort.Text);
            }
            ImpostazioneHelper.UseSSL = TextBoxSSL.Checked;
            ImpostazioneHelper.CustomMail = TextBoxEmail.Text;
            ImpostazioneHelper.Password = TextBoxPassword.Text;
            Impostazione.Valore = ImpostazioniMail.GetSerializedData(ImpostazioneHelper);
        }

        /// <summary>
        /// Validates the port, saves, then reloads the form from storage so it shows what was
        /// actually stored.
        /// </summary>
        protected void ButtonSave_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            // A blank port passes. Otherwise it must parse as an int within 0..65535 inclusive.
            // "abc" or "99999999999" make int.Parse throw (format or overflow) and land in the
            // catch, while "70000" or "-1" fail the range test; each shows the NotValidPort alert
            // and nothing is saved.
            if (!string.IsNullOrEmpty(TextBoxPort.Text))
            {
                try
                {


                    int Porta = int.Parse(TextBoxPort.Text);

                    if (Porta < 0 || Porta > 65535)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NotValidPort + "');", true);
                        return;
                    }
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NotValidPort + "');", true);
                    return;
                }
            }

            bool SalvataggioRiuscito = SavePreferenze();
            if (SalvataggioRiuscito)
            {
                // Runs only after all five keys are saved: ReadPreferenzeServer is called on a new
                // IQuoteContext and the controls are reloaded. After a failed save the form keeps
                // the user's input.
                IQuoteContext iQ = new IQuoteContext();
                iQ.ReadPreferenzeServer();
                LoadPreferenze();
            }
        }

        /// <summary>
        /// Discards edits by redirecting to the same URL as a GET, which reloads stored values. A
        /// refreshed Cancel postback returns without doing anything.
        /// </summary>
        protected void ButtonCancel_Click(object sender, EventArgs e)
        {
            if (IsPageRefresh)
            {
                return;
            }
            LabelErroreInvioMail.Text = "";
            this.Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Formats the subject from LogName and the body from LogName and LogPwd using resource
        /// strings, sends to the user's Email through CustomerLogger.SendMail, and returns its
        /// result. Any exception shows an alert and returns false. Unlike SendTestMail, it passes
        /// no settings object.
        /// </summary>
        public bool SendChangePasswordMail(LoginUser User)
        {

            try
            {
                string Subject = string.Format(Resources.velsaVexResource.SubjectMailChangeCredentialsMail, User.LogName);
                string EmailBody = string.Format(Resources.velsaVexResource.MailChangeCredentialsMail, User.LogName, User.LogPwd);
                string RecipientEmail = User.Email;
                return ResourceStrings.CustomerLogger.SendMail(EmailBody, Subject, RecipientEmail, true, false, false, null, null);
            }
            catch
            {
                string Messaggio = Resources.velsaVexResource.SendMailError;
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SendMailError + "');", true);
                return false;
            }

        }

        /// <summary>
        /// Sends a test message using the settings currently in the form, without saving them.
        /// </summary>
        protected void ButtonSendTestMail_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";

            // Page_Load did not reload on this postback, so the password init script is rebuilt
            // from the typed value, which keeps it in the box after the round trip.
            TextBoxPassword.ClientSideEvents.Init = "function(s, e) { s.SetValue('" + HttpUtility.JavaScriptStringEncode(TextBoxPassword.Text) + "');}";
            // Same port rules as ButtonSave_Click. Validation happens here, before the int.Parse
            // below, which is why that parse has no try.
            if (!string.IsNullOrEmpty(TextBoxPort.Text))
            {
                try
                {


                    int Porta = int.Parse(TextBoxPort.Text);

                    if (Porta < 0 || Porta > 65535)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NotValidPort + "');", true);
                        return;
                    }
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NotValidPort + "');", true);
                    return;
                }
            }

            // Mirrors StoreSettingsMail field by field, including blank port to 0, but keeps the
            // object in memory instead of serializing it.
            ImpostazioniMail ImpostazioniMailCorrenti = new ImpostazioniMail();
            ImpostazioniMailCorrenti.UseDefaultMail = CheckBoxUseDefaultMail.Checked;
            ImpostazioniMailCorrenti.UseCredenzialiDiDefault = CheckBoxUseCredenzialiDiDefault.Checked;
            ImpostazioniMailCorrenti.Utente = TextBoxUtente.Text;
            ImpostazioniMailCorrenti.Password = TextBoxPassword.Text;
            ImpostazioniMailCorrenti.SMTP = TextBoxSMTP.Text;
            if (string.IsNullOrEmpty(TextBoxPort.Text))
            {
                ImpostazioniMailCorrenti.Port = 0;
            }
            else
            {
                ImpostazioniMailCorrenti.Port = int.Parse(TextBoxPort.Text);
            }
            ImpostazioniMailCorrenti.UseSSL = TextBoxSSL.Checked;
            ImpostazioniMailCorrenti.CustomMail = TextBoxEmail.Text;
            ImpostazioniMailCorrenti.Password = TextBoxPassword.Text;

            // An address that fails EmailValidation, including an empty box, gets the
            // InsertTestMail alert and nothing is sent. Otherwise the label turns green or red
            // depending on the send result.
            if (EmailValidation(TextBoxTestEmail.Text))
            {
                if (SendTestMail(TextBoxTestEmail.Text, ImpostazioniMailCorrenti))
                {
                    LabelErroreInvioMail.Text = Resources.velsaVexResource.MailSentSuccessfully;
                    LabelErroreInvioMail.ForeColor = System.Drawing.Color.Green;
                }
                else
                {
                    LabelErroreInvioMail.Text = Resources.velsaVexResource.ErrorSendMail;
                    LabelErroreInvioMail.ForeColor = System.Drawing.Color.Red;
                }
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.InsertTestMail + "');", true);
            }
        }
        private bool EmailValidation(string Input)
        {
            return Regex.IsMatch(Input, @"[\w]+(\.[\w]+)*@(?:[a-z0-9]+(?:-[a-z0-9]+)*\.)+[a-z]{2,6}", RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// Passes the in-memory settings as the last SendMail argument, so the test uses the form
        /// values rather than stored ones; subject and body come from resources. Any exception is
        /// swallowed and reported as false, which the caller shows as the red error label.
        /// </summary>
        public bool SendTestMail(string email, ImpostazioniMail ImpostazioniMailCorrenti)
        {
            try
            {

                string Subject = Resources.velsaVexResource.TestMailSubject;
                string Body = Resources.velsaVexResource.TestMailBody;
                string RecipientEmail = email;
                return ResourceStrings.CustomerLogger.SendMail(Body, Subject, RecipientEmail, true, false, false, null, null, ImpostazioniMailCorrenti);
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Upload callback that appends a file to the list in Session["Attachment" + SessionId] and
        /// returns an HTML summary through CallbackData. It does nothing unless that slot already
        /// holds a List&lt;Tuple&lt;string, object, long&gt;&gt;; each tuple is the name, the file
        /// bytes and the length in bytes.
        /// </summary>
        protected void FileResetPasswordUploadControl_FileUploadComplete(object sender, DevExpress.Web.FileUploadCompleteEventArgs e)
        {

            if (SessionId.Value != null)
            {
                if (Session["Attachment" + SessionId.Value] is List<Tuple<string, object, long>>)
                {
                    var SessionFiles = (List<Tuple<string, object, long>>)Session["Attachment" + SessionId.Value];

                    // Total bytes already held, used for the size cap below.
                    long FileSize = 0;
                    foreach (var File in SessionFiles)
                    {
                        FileSize += File.Item3;
                    }

                    string MessaggioSuErrore = "";
                    // A file is accepted only if the new total stays below 10485760 bytes, the
                    // name is not empty, the file is not empty, and fewer than 10 files are held.
                    // Example: 9,000,000 bytes held plus a 2,000,000-byte file gives 11,000,000,
                    // so the file is rejected with MaxMailSizeMB.
                    if (e != null && e.UploadedFile != null && FileSize + e.UploadedFile.ContentLength < 10485760 && !string.IsNullOrEmpty(e.UploadedFile.FileName) && e.UploadedFile.ContentLength > 0 && SessionFiles.Count < 10)
                    {
                        string NomeFile = e.UploadedFile.FileName;
                        // Names longer than 90 characters keep their first 85 characters plus the
                        // extension; a 120-character name ending in ".docx" becomes 85 + 5 = 90
                        // characters.
                        if (e.UploadedFile.FileName.Length > 90)
                        {
                            string Extension = Path.GetExtension(e.UploadedFile.FileName);
                            NomeFile = e.UploadedFile.FileName.Substring(0, 90 - 5);
                            NomeFile += Extension;
                        }
                        SessionFiles.Add(new Tuple<string, object, long>(NomeFile, e.UploadedFile.FileBytes, e.UploadedFile.ContentLength));
                    }
                    else
                    {
                        // Builds the message for a full list, an oversized total, or both joined
                        // together. Other rejections (empty name, empty file, or a total of
                        // exactly 10485760 bytes) add no message.
                        if (e != null && e.UploadedFile != null)
                        {
                            if (FileSize + e.UploadedFile.ContentLength > 10485760)
                            {
                                MessaggioSuErrore = Resources.velsaVexResource.MaxMailSizeMB;
                            }
                            if (SessionFiles.Count == 10)
                            {
                                if (MessaggioSuErrore == "")
                                {
                                    MessaggioSuErrore = Resources.velsaVexResource.TooManyAttachments;
                                }
                                else
                                {
                                    MessaggioSuErrore += Resources.velsaVexResource.AndTooManyAttachments;
                                }
                            }
                        }
                    }
                    Session["Attachment" + SessionId.Value] = SessionFiles;

                    // The summary lists every held name, cut to 40 characters plus "...", and the
                    // total size of the whole list.
                    string FileNames = "";
                    double TotalSize = 0;
                    foreach (var File in SessionFiles)
                    {
                        string FileName = File.Item1;
                        FileNames += "<br/>" + (FileName.Length > 40 ? FileName.Substring(0, 40) + "..." : FileName);
                        TotalSize += File.Item3;
                    }

                    string FinalLength = null;
                    // Totals above 1048576 bytes are shown in Mb and others in Kb, both rounded to
                    // two decimals: 1572864 bytes shows 1.5Mb, and 2048 bytes shows 2Kb.
                    if (TotalSize > 1048576)
                    {
                        FinalLength = Math.Round((TotalSize / 1048576), 2) + "Mb";
                    }
                    else
                    {
                        FinalLength = Math.Round((TotalSize / 1024), 2) + "Kb";
                    }

                    string FinalString = @"<table>
                                            <tbody>
                                                <tr>
                                                <td style=""text-wrap: nowrap;vertical-align:middle;"">
                                                    <i class=""icona nohover"" title=""<%= iQuoteResources.iQuoteWebResource.AllegatiRicercaTooltip %>"">insert_drive_file</i><span style=""margin-left: 5px;font-size:14px;""><%= iQuoteResources.iQuoteWebResource.Allegati%></span>
                                                </td>
                                                <td style=""text-wrap: nowrap;vertical-align: middle;"">" + FinalLength + FileNames + @"</td></tr></tbody></table>" + MessaggioSuErrore;
                    // The HTML and any error text go back to the client upload control as callback
                    // data.
                    e.CallbackData = FinalString;
                }
            }
        }
        /// <summary>
        /// Same rules and summary as the reset-password handler, but on the list in
        /// Session["AttachmentNewUser" + SessionId], so the two lists stay separate.
        /// </summary>
        protected void NewUserUploadControl_FileUploadComplete(object sender, DevExpress.Web.FileUploadCompleteEventArgs e)
        {

            if (SessionId.Value != null)
            {
                if (Session["AttachmentNewUser" + SessionId.Value] is List<Tuple<string, object, long>>)
                {
                    var SessionFiles = (List<Tuple<string, object, long>>)Session["AttachmentNewUser" + SessionId.Value];

                    long FileSize = 0;
                    foreach (var File in SessionFiles)
                    {
                        FileSize += File.Item3;
                    }

                    string MessaggioSuErrore = "";
                    // Same limits: total under 10485760 bytes, a name, a non-empty file, and fewer
                    // than 10 files held.
                    if (e != null && e.UploadedFile != null && FileSize + e.UploadedFile.ContentLength < 10485760 && !string.IsNullOrEmpty(e.UploadedFile.FileName) && e.UploadedFile.ContentLength > 0 && SessionFiles.Count < 10)
                    {
                        string NomeFile = e.UploadedFile.FileName;
                        if (e.UploadedFile.FileName.Length > 90)
                        {
                            string Extension = Path.GetExtension(e.UploadedFile.FileName);
                            NomeFile = e.UploadedFile.FileName.Substring(0, 90 - 5);
                            NomeFile += Extension;
                        }
                        SessionFiles.Add(new Tuple<string, object, long>(NomeFile, e.UploadedFile.FileBytes, e.UploadedFile.ContentLength));
                    }
                    else
                    {
                        if (e != null && e.UploadedFile != null)
                        {
                            if (FileSize + e.UploadedFile.ContentLength > 10485760)
                            {
                                MessaggioSuErrore = Resources.velsaVexResource.MaxMailSizeMB;
                            }
                            if (SessionFiles.Count == 10)
                            {
                                if (MessaggioSuErrore == "")
                                {
                                    MessaggioSuErrore = Resources.velsaVexResource.TooManyAttachments;
                                }
                                else
                                {
                                    MessaggioSuErrore += Resources.velsaVexResource.AndTooManyAttachments;
                                }
                            }
                        }
                    }
                    Session["AttachmentNewUser" + SessionId.Value] = SessionFiles;

                    string FileNames = "";
                    double TotalSize = 0;
                    foreach (var File in SessionFiles)
                    {
                        string FileName = File.Item1;
                        FileNames += "<br/>" + (FileName.Length > 40 ? FileName.Substring(0, 40) + "..." : FileName);
                        TotalSize += File.Item3;
                    }

                    string FinalLength = null;
                    if (TotalSize > 1048576)
                    {
                        FinalLength = Math.Round((TotalSize / 1048576), 2) + "Mb";
                    }
                    else
                    {
                        FinalLength = Math.Round((TotalSize / 1024), 2) + "Kb";
                    }

                    string FinalString = @"<table>
                                            <tbody>
                                                <tr>
                                                <td style=""text-wrap: nowrap;vertical-align:middle;"">
                                                    <i class=""icona nohover"" title=""<%= iQuoteResources.iQuoteWebResource.AllegatiRicercaTooltip %>"">insert_drive_file</i><span style=""margin-left: 5px;font-size:14px;""><%= iQuoteResources.iQuoteWebResource.Allegati%></span>
                                                </td>
                                                <td style=""text-wrap: nowrap;vertical-align: middle;"">" + FinalLength + FileNames + @"</td></tr></tbody></table>" + MessaggioSuErrore;
                    e.CallbackData = FinalString;
                }
            }
        }

        /// <summary>
        /// Upload callback for the attachment popup. Unlike the list handlers it keeps one file:
        /// Session["AttachmentMod" + SessionId] must already hold a tuple, which AddFile_Click
        /// seeds empty. Each accepted upload replaces it, so only the last file before OK is kept.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, DevExpress.Web.FileUploadCompleteEventArgs e)
        {
            if (SessionId.Value != null)
            {
                if (Session["AttachmentMod" + SessionId.Value] is Tuple<string, object, long>)
                {

                    var SessionFiles = (Tuple<string, object, long>)Session["AttachmentMod" + SessionId.Value];

                    string MessaggioSuErrore = "";
                    // Accepted when under 10485760 bytes, named and non-empty; the stored name
                    // follows the same 90-character rule as the list handlers.
                    if (e != null && e.UploadedFile != null && e.UploadedFile.ContentLength < 10485760)
                    {
                        if(!string.IsNullOrEmpty(e.UploadedFile.FileName))
                        {
                        if (e.UploadedFile.ContentLength > 0)
                        {
                            string NomeFile = e.UploadedFile.FileName;
                            if (e.UploadedFile.FileName.Length > 90)
                            {
                                string Extension = Path.GetExtension(e.UploadedFile.FileName);
                                NomeFile = e.UploadedFile.FileName.Substring(0, 90 - 5);
                                NomeFile += Extension;
                            }
                            // This tuple is what AttachmentOkButton_Click later reads and writes
                            // to disk.
                            Session["AttachmentMod" + SessionId.Value] = new Tuple<string, object, long>(NomeFile, e.UploadedFile.FileBytes, e.UploadedFile.ContentLength);

                            // The callback shows the original name cut to 40 characters and the
                            // size of this file only, using the same Mb/Kb rule as the list
                            // handlers.
                            string FileNames = e.UploadedFile.FileName.Length > 40 ? e.UploadedFile.FileName.Substring(0, 40) + "..." : e.UploadedFile.FileName;
                            double TotalSize = e.UploadedFile.ContentLength;
                            string FinalLength = null;
                            if (e.UploadedFile.ContentLength > 1048576)
                            {
                                FinalLength = Math.Round((TotalSize / 1048576), 2) + "Mb";
                            }
                            else
                            {
                                FinalLength =Math.Round((TotalSize / 1024), 2) + "Kb";
                            }

                            e.CallbackData = @"<table>
                                            <tbody>
                                                <tr>
                                                <td style=""text-wrap: nowrap;vertical-align:middle;"">
                                                    <i class=""icona nohover"" title=""<%= iQuoteResources.iQuoteWebResource.AllegatiRicercaTooltip %>"">insert_drive_file</i><span style=""margin-left: 5px;font-size:14px;""><%= iQuoteResources.iQuoteWebResource.Allegati%></span>
                                                </td>
                                                <td style=""text-wrap: nowrap;vertical-align: middle;"">" + FinalLength + "<br/>" + FileNames;
                            // Returning here skips the size-error branch below.
                            return;
                        }
                        }
                    }
                    // Files larger than 10485760 bytes get only the size message, and the slot
                    // keeps its previous tuple. A file of exactly 10485760 bytes, an empty name or
                    // an empty file gets no callback data.
                    if (e != null && e.UploadedFile != null && e.UploadedFile.ContentLength > 10485760)
                    {
                        MessaggioSuErrore = Resources.velsaVexResource.MaxMailSizeMB;
                        e.CallbackData = MessaggioSuErrore;
                    }

                }
            }
        }

        /// <summary>
        /// Writes the popup's file to disk and shows its path in the active tab's label; nothing
        /// reaches storage until Save. Because this is not a WebControls.Button, Page_Load has
        /// already reloaded stored values into the other fields. Returns at once when the slot is
        /// empty, such as after Cancel.
        /// </summary>
        protected void AttachmentOkButton_Click(object sender, EventArgs e)
        {
            Tuple<string, object, long> SessionFiles = null;
            SessionFiles = Session["AttachmentMod" + SessionId.Value] as Tuple<string, object, long>;
            if (SessionFiles == null)
            {
                return;
            }
            OfferteTestataBLL CommonBLL = new OfferteTestataBLL();
            // The target is a fixed GUID-named folder under Docx in the private attachment path. A
            // failure to create it is ignored, and the Exists check below then skips the write.
            string LibPath = string.Format(@"{0}\Docx\{{14358E7B-DA05-4521-B4FA-496AD9E18191}}", CommonBLL.GetPrivateAttachmentPath());
            if (!Directory.Exists(LibPath))
            {
                try
                {
                    DirectoryInfo Dir = Directory.CreateDirectory(LibPath);
                }
                catch { }

            }
            if (Directory.Exists(LibPath))
            {
                try
                {
                    // Path.GetFileName drops any directory part of the uploaded name. The
                    // full-path comparison with a trailing separator then requires the file to sit
                    // directly inside LibPath, so a sibling folder whose name merely starts with
                    // the same text does not pass. A failed check throws into the empty catch, and
                    // nothing is written.
                    string FilePath = string.Format("{0}\\{1}", LibPath, Path.GetFileName(SessionFiles.Item1));
                    string FullLibPath = Path.GetFullPath(LibPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (!Path.GetFullPath(FilePath).StartsWith(FullLibPath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new IOException();
                    }
                    // An existing file with the same name is overwritten. If OK is pressed without
                    // an upload, the seeded tuple has a null name and null bytes, so the write
                    // throws and the catch leaves both labels unchanged.
                    File.WriteAllBytes(FilePath, (byte[])SessionFiles.Item2);
                    // Tab 0 is the new-user template; any other tab is the reset-password one.
                    if (ASPxPageControl1.ActiveTabIndex == 0)
                    {
                        NewUserFileLabel.Text = FilePath;
                    }
                    else
                    {
                        ResetPasswordFileLabel.Text = FilePath;
                    }
                }
                catch
                {

                }
            }

            // The slot is cleared and the popup hidden whether or not the write succeeded.
            Session["AttachmentMod" + SessionId.Value] = null;
            PopupWindowNewAttachment.ShowOnPageLoad = false;
        }


        /// <summary>
        /// Opens the popup on the next render and seeds the slot with an empty tuple (null name,
        /// null bytes, length 0). UploadControl_FileUploadComplete ignores uploads unless a tuple
        /// is present there.
        /// </summary>
        protected void AddFile_Click(object sender, EventArgs e)
        {
            PopupWindowNewAttachment.ShowOnPageLoad = true;
            Session["AttachmentMod" + SessionId.Value] = new Tuple<string, object, long>(null, null, 0);
        }

        /// <summary>
        /// Points the upload control's temporary folder at a fixed GUID-named folder under Docx in
        /// IQuoteContext.LibPath, creating it if needed. If the folder cannot be created, the
        /// setting is left unchanged.
        /// </summary>
        protected void UploadControl_Load(object sender, EventArgs e)
        {
            string LibPath = string.Format(@"{0}\Docx\{{138F18EA-9CD2-4f50-A1A7-47E071F43E9A}}", IQuoteContext.LibPath);
            if (!Directory.Exists(LibPath))
            {
                try
                {
                    DirectoryInfo Dir = Directory.CreateDirectory(LibPath);
                }
                catch { }

            }
            if (Directory.Exists(LibPath))
            {
                UploadControl.AdvancedModeSettings.TemporaryFolder = LibPath;
            }
        }
        /// <summary>
        /// Drops any uploaded file and hides the popup. It also clears SessionId, so later slot
        /// keys are built with an empty suffix.
        /// </summary>
        protected void AttachmentCancelButton_Click(object sender, EventArgs e)
        {
            Session["AttachmentMod" + SessionId.Value] = null;
            SessionId.Value = null;
            PopupWindowNewAttachment.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Clears the path label of the active tab only. The stored preference becomes empty on the
        /// next Save, and the file on disk is left in place.
        /// </summary>
        protected void DeleteFile_Click(object sender, EventArgs e)
        {
            if (ASPxPageControl1.ActiveTabIndex == 0)
            {
                NewUserFileLabel.Text = null;
            }
            else
            {
                ResetPasswordFileLabel.Text = null;
            }
        }
    }
}
