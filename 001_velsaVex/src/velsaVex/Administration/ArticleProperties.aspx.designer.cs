namespace velsaVex.Administration
{
    public partial class ArticleProperties
    {
        protected global::DevExpress.Web.ASPxGridView GridProprieta;

        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;

        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected global::DevExpress.Web.ASPxComboBox ComboboxProprieta;

        protected global::System.Web.UI.WebControls.TextBox TextBoxTipo;

        protected global::DevExpress.Web.ASPxTextBox TextBoxValore;

        protected global::System.Web.UI.WebControls.Button ButtonOK;

        protected global::System.Web.UI.WebControls.Button Cancel;

        protected global::System.Web.UI.WebControls.ObjectDataSource ArticlePropertiesDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource PropertiesDataSource;
    }
}
