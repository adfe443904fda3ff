namespace velsaVex.DIM
{
    public partial class Stats
    {
        protected global::DevExpress.Web.ASPxComboBox Views;

        protected global::DevExpress.Web.ASPxGridView GridViewGeneric;

        protected global::System.Web.UI.WebControls.ObjectDataSource DTSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource ViewsList;
    }
}
