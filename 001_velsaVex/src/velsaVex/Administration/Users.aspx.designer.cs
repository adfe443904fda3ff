namespace velsaVex.Administration
{
    public partial class Users
    {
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
        protected global::System.Web.UI.HtmlControls.HtmlTableRow ClientOffersLayout;
        protected global::DevExpress.Web.ASPxComboBox ComboboxClientOffersLayout;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow ClientRowsLayout;
        protected global::DevExpress.Web.ASPxComboBox ComboboxClientRowsLayout;
        protected global::DevExpress.Web.ASPxComboBox ComboboxWebOffersLayout;
        protected global::DevExpress.Web.ASPxComboBox ComboboxWebRowsLayout;
        protected global::System.Web.UI.WebControls.Button ButtonOK;
        protected global::System.Web.UI.WebControls.Button Cancel;
        protected global::DevExpress.Web.ASPxGridView GridPermissions;
        protected global::System.Web.UI.WebControls.ObjectDataSource LoginUsersDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource PermissionsDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource DataSourceClientOffersLayout;
        protected global::System.Web.UI.WebControls.ObjectDataSource DataSourceClientRowsLayout;
        protected global::System.Web.UI.WebControls.ObjectDataSource DataSourceWebOffersLayout;
        protected global::System.Web.UI.WebControls.ObjectDataSource DataSourceWebRowsLayout;
    }
}
