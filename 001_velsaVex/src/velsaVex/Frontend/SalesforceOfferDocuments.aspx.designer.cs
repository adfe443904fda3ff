namespace velsaVex.Frontend
{
    public partial class SalesforceOfferDocuments
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label UserNameLabel;

        protected global::DevExpress.Web.ASPxComboBox ComboboxLingua;

        protected global::System.Web.UI.WebControls.Button DoNothing;

        protected global::System.Web.UI.WebControls.Label CodiceOfferta;

        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;

        protected global::DevExpress.Web.ASPxGridView GridListaOfferte;

        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected global::DevExpress.Web.ASPxTextBox OldPasswordTextBox;

        protected global::DevExpress.Web.ASPxTextBox NewPasswordTextBox;

        protected global::DevExpress.Web.ASPxTextBox RepeatedNewPasswordTextBox;
    }
}
