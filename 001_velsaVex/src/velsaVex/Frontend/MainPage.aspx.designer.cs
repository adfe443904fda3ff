namespace velsaVex.Frontend
{
    public partial class MainPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label UserNameLabel;

        protected global::DevExpress.Web.ASPxComboBox ComboboxLingua;

        protected global::System.Web.UI.WebControls.Button DoNothing;

        protected global::System.Web.UI.HtmlControls.HtmlTable LayoutTable;

        protected global::DevExpress.Web.ASPxComboBox ComboboxLayouts;

        protected global::DevExpress.Web.ASPxComboBox ComboboxShowCurrentCheckouts;

        protected global::System.Web.UI.WebControls.ObjectDataSource LayoutsDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;

        protected global::DevExpress.Web.ASPxGridView GridListaOfferte;

        protected global::DevExpress.Web.ASPxPopupControl LayoutNameWindow;

        protected global::DevExpress.Web.ASPxTextBox TextBoxLayoutName;

        protected global::DevExpress.Web.ASPxCheckBox CheckBoxPubblico;

        protected global::DevExpress.Web.ASPxPopupControl EditLayoutWindow;

        protected global::DevExpress.Web.ASPxTextBox TextBoxNameEditLayoutWindow;

        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected global::DevExpress.Web.ASPxTextBox OldPasswordTextBox;

        protected global::DevExpress.Web.ASPxTextBox NewPasswordTextBox;

        protected global::DevExpress.Web.ASPxTextBox RepeatedNewPasswordTextBox;
    }
}
