namespace velsaVex.Administration
{
    public partial class LanguageManagement
    {
        protected global::DevExpress.Web.ASPxGridView GridLanguages;

        protected global::System.Web.UI.WebControls.Button ButtonSave;

        protected global::System.Web.UI.WebControls.Button ButtonCancel;

        protected global::System.Web.UI.WebControls.ObjectDataSource LanguagesDataSource;
    }
}
