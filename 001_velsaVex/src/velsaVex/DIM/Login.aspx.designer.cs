namespace velsaVex.DIM
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::DevExpress.Web.ASPxRoundPanel ASPxRoundPanel1;

        protected global::DevExpress.Web.ASPxLabel ASPxLabel1;

        protected global::DevExpress.Web.ASPxTextBox txtUser;

        protected global::DevExpress.Web.ASPxLabel ASPxLabel2;

        protected global::DevExpress.Web.ASPxTextBox txtPWD;

        protected global::System.Web.UI.WebControls.LinkButton ForgotPasswordBtn;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected global::DevExpress.Web.ASPxTextBox TextBoxDescrizione;

        protected global::System.Web.UI.WebControls.Button ButtonOK;

        protected global::System.Web.UI.WebControls.Button Cancel;
    }
}
