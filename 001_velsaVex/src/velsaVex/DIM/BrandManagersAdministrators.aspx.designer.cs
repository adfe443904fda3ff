namespace velsaVex.DIM
{
    public partial class BrandManagersAdministrators
    {
        protected global::System.Web.UI.WebControls.Label LabelErroreInvioMail;
        protected global::DevExpress.Web.ASPxGridView GridUtenti;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected global::System.Web.UI.WebControls.HiddenField CoAdminBrandId;
        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected global::System.Web.UI.WebControls.Label CurrentIDLabel;
        protected global::DevExpress.Web.ASPxTextBox TextBoxLogName;
        protected global::DevExpress.Web.ASPxTextBox TextBoxName;
        protected global::DevExpress.Web.ASPxTextBox TextBoxSurname;
        protected global::DevExpress.Web.ASPxTextBox TextBoxEmail;
        protected global::DevExpress.Web.ASPxComboBox ComboboxParentBrands;
        protected global::System.Web.UI.WebControls.Label LabelMainBrand;
        protected global::DevExpress.Web.ASPxCheckBox CheckBoxAbilitaUtente;
        protected global::DevExpress.Web.ASPxCheckBox CheckBoxSendEmail;
        protected global::System.Web.UI.WebControls.Button ButtonOK;
        protected global::System.Web.UI.WebControls.Button Cancel;
        protected global::System.Web.UI.WebControls.ObjectDataSource LoginUsersDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource ParentBrandsDataSource;
    }
}
