namespace velsaVex.Administration
{
    public partial class ConnectionsList
    {
        protected global::DevExpress.Web.ASPxGridView GridProprieta;

        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;

        protected global::System.Web.UI.WebControls.ObjectDataSource ConnectionTypesDataSource;
    }
}
