namespace velsaVex.DIM
{
    public partial class IQLibraryRequest
    {
        protected global::DevExpress.Web.ASPxCheckBox chkToRequest;

        protected global::DevExpress.Web.ASPxCheckBox chkPending;

        protected global::DevExpress.Web.ASPxCheckBox chkRefused;

        protected global::DevExpress.Web.ASPxCheckBox chkAccepted;

        protected global::DevExpress.Web.ASPxButtonEdit ButtonSearch;

        protected global::DevExpress.Web.ASPxTreeList.ASPxTreeList brandGrid;

        protected global::System.Web.UI.WebControls.ObjectDataSource BrandDataSource;
    }
}
