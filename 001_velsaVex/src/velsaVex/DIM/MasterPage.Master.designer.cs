namespace velsaVex.DIM
{
    public partial class MasterPage
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::DevExpress.Web.ASPxComboBox ComboboxLingua;

        protected global::System.Web.UI.WebControls.Button ButtonLogout;

        protected global::System.Web.UI.WebControls.Label LogNameLabel;

        protected global::System.Web.UI.WebControls.Label UserNameLabel;

        protected global::DevExpress.Web.ASPxNavBar nbMain;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;

        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl;

        protected global::DevExpress.Web.ASPxTextBox OldPasswordTextBox;

        protected global::DevExpress.Web.ASPxTextBox NewPasswordTextBox;

        protected global::DevExpress.Web.ASPxTextBox RepeatedNewPasswordTextBox;

        protected global::System.Web.UI.WebControls.Button ButtonOK;
    }
}
