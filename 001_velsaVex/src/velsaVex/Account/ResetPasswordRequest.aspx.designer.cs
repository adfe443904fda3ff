namespace velsaVex.Account
{
    public partial class ResetPasswordRequest
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::DevExpress.Web.ASPxRoundPanel ASPxRoundPanel1;

        protected global::DevExpress.Web.ASPxTextBox txtUser;

        protected global::System.Web.UI.WebControls.Button ConfirmPasswordBtn;
    }
}
