namespace velsaVex.Administration
{
    public partial class DIMAdministration
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Frame;
    }
}
