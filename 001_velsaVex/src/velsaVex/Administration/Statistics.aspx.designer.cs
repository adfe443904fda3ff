namespace velsaVex.Administration
{
    public partial class Statistics
    {
        protected global::DevExpress.Web.ASPxTreeList.ASPxTreeList ASPxTreeList1;

        protected global::DevExpress.Web.ASPxCallback ASPxCallback1;

        protected global::DevExpress.Web.ASPxCallback ASPxCallback2;

        protected global::DevExpress.Web.ASPxCallback ASPxCallback3;

        protected global::DevExpress.Web.ASPxLabel DataBaseDimension;

        protected global::DevExpress.Web.ASPxLabel FoldersDimension;

        protected global::DevExpress.Web.ASPxLabel OfferAverageVersion;

        protected global::DevExpress.Web.ASPxLabel OfferMaxVersion;

        protected global::DevExpress.Web.ASPxLabel OfferNumber;

        protected global::DevExpress.Web.ASPxLabel UtentiCollegatiIstantanei;

        protected global::DevExpress.Web.ASPxLabel UtentiCollegatiGiornalieri;

        protected global::DevExpress.Web.ASPxLabel AccessiOdierni;

        protected global::System.Web.UI.WebControls.ObjectDataSource WorkgroupsdataSource;
    }
}
