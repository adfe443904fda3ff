namespace velsaVex.Administration
{
    public partial class iQuoteAccount
    {
        protected global::DevExpress.Web.ASPxTextBox TextBoxUsername;

        protected global::DevExpress.Web.ASPxTextBox TextBoxPassword;

        protected global::DevExpress.Web.ASPxButton ButtonSave;
    }
}
