/*
 * Master page that hosts a change-password popup for the signed-in user. Calling
 * ShowChangePassword makes the popup open when the page renders. Clicking OK runs ButtonOK_Click,
 * which requires both a current-user entry and a change-password flag in Session. It validates the
 * fields through IsNewPasswordValid and saves the user through LoginController. It then clears the
 * flag, hides the popup and redirects to the same URL. Validation and save failures return an
 * alert script instead of redirecting.
 */
using DevExpress.Web;
using DevExpress.XtraReports.UI;
using velsaVex.Controllers;
using velsaVex.Models;
using System;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace velsaVex.DIM
{
    public class DIMEmptyMasterPage : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected ContentPlaceHolder MainContent;
        protected ASPxPopupControl AddEditWindow;
        protected PopupControlContentControl PopupControlContentControl;
        protected ASPxTextBox OldPasswordTextBox;
        protected ASPxTextBox NewPasswordTextBox;
        protected ASPxTextBox RepeatedNewPasswordTextBox;
        protected System.Web.UI.WebControls.Button ButtonOK;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // Unless the popup is set to show, nothing is saved and control drops to the redirect
            // at the end, which reloads the page.
            if (AddEditWindow.ShowOnPageLoad)
            {
                if (this.Session[OperationsResource.CurrentUser] != null 
                        && this.Session[OperationsResource.ChangePassword] != null)
                {
                    // No redirect happens on failure, so the alert script registered by
                    // IsNewPasswordValid is rendered with this response.
                    if (!IsNewPasswordValid())
                        return;

                    LoginUser LoginUserCurrent;

                    if (this.Session[OperationsResource.CurrentUser] != null)
                        if (this.Session[OperationsResource.CurrentUser] is LoginUser)
                            LoginUserCurrent = (LoginUser)this.Session[OperationsResource.CurrentUser];
                        else return;
                    else return;

                    // Clearing CambioPassword along with the new LogPwd means the saved record no
                    // longer flags a pending password change.
                    LoginUserCurrent.CambioPassword = false;
                    LoginUserCurrent.LogPwd = NewPasswordTextBox.Text;

                    LoginController loginController = new LoginController();

                    try
                    {
                        // The returned result is not inspected, so only a thrown exception counts
                        // as a failed save.
                        IHttpActionResult result = loginController.PutLoginUser(LoginUserCurrent.Id, LoginUserCurrent);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                        return;
                    }


                    // The flag is cleared and the popup hidden before the redirect, which makes
                    // the browser request the same URL again.
                    this.Session[OperationsResource.ChangePassword] = null;
                    AddEditWindow.ShowOnPageLoad = false;
                    Response.Redirect(this.Request.RawUrl);
                    return;
                }
            }
            // Reached when the popup is not shown, or when Session lacks the user or the
            // change-password flag.
            Response.Redirect(this.Request.RawUrl);
        }

        public bool IsNewPasswordValid()
        {
            LoginUser LoginUserCurrent;

            if (this.Session[OperationsResource.CurrentUser] != null)
                if (this.Session[OperationsResource.CurrentUser] is LoginUser)
                    LoginUserCurrent = (LoginUser)this.Session[OperationsResource.CurrentUser];
                else return false;
            else return false;

            // The checks run in order (current password present, then lengths, then matching), and
            // only the first failure's alert is registered.
            if (String.IsNullOrEmpty(OldPasswordTextBox.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.InsertCurrentPassword + "');", true);
                return false;
            }
            // For example, a new password of "abc12" has five characters and fails here. "abc123"
            // repeated as "abc124" passes this check but fails the comparison below.
            if (String.IsNullOrEmpty(NewPasswordTextBox.Text)
                || NewPasswordTextBox.Text != null && NewPasswordTextBox.Text.Length < 6
                || String.IsNullOrEmpty(RepeatedNewPasswordTextBox.Text)
                || RepeatedNewPasswordTextBox.Text != null && RepeatedNewPasswordTextBox.Text.Length < 6)
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.PasswordLength + "');", true);
                return false;
            }

            // One message covers two cases: new and repeated passwords that differ, and a typed
            // current password that does not equal LogPwd of the session user.
            if (NewPasswordTextBox.Text.Equals(RepeatedNewPasswordTextBox.Text)
                && LoginUserCurrent.LogPwd == OldPasswordTextBox.Text)
            {
                return true;
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                            "alert('" + Resources.velsaVexResource.NewPasswordNotEquals + "');", true);
                return false;
            }
        }

        public void ShowChangePassword()
        {
            AddEditWindow.ShowOnPageLoad = true;
        }
    }
}
