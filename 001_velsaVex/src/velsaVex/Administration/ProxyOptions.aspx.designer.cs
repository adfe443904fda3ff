namespace velsaVex.Administration
{
    public partial class ProxyOptions
    {
        protected global::DevExpress.Web.ASPxCheckBox CheckBoxUseProxy;

        protected global::DevExpress.Web.ASPxCheckBox CheckBoxGetInfoFromIE;

        protected global::DevExpress.Web.ASPxTextBox TextBoxProxyServer;

        protected global::DevExpress.Web.ASPxTextBox TextBoxProxyServerPort;

        protected global::DevExpress.Web.ASPxCheckBox CheckBoxRequiresAuthentication;

        protected global::DevExpress.Web.ASPxTextBox TextBoxUsername;

        protected global::DevExpress.Web.ASPxTextBox TextBoxPassword;

        protected global::DevExpress.Web.ASPxButton ButtonSave;
    }
}
