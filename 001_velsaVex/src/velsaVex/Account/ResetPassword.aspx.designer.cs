namespace velsaVex.Account
{
    public partial class ResetPassword
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::DevExpress.Web.ASPxRoundPanel ASPxRoundPanel1;

        protected global::DevExpress.Web.ASPxTextBox Token;

        protected global::DevExpress.Web.ASPxTextBox NewPassword;

        protected global::DevExpress.Web.ASPxLabel lbMessagePassword;

        protected global::DevExpress.Web.ASPxTextBox ConfirmPassword;

        protected global::System.Web.UI.WebControls.Button ConfirmPasswordBtn;
    }
}
