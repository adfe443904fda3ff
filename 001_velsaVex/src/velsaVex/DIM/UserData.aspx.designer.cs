namespace velsaVex.DIM
{
    public partial class UserData
    {
        protected global::System.Web.UI.WebControls.Label TextAnaClienteRagioneSociale;

        protected global::System.Web.UI.WebControls.Label TextWebSite;

        protected global::System.Web.UI.WebControls.Label TextAnaClienteIndirizzoNominativo;

        protected global::System.Web.UI.WebControls.Label TextAnaClienteEmail;

        protected global::System.Web.UI.WebControls.Label AnaClienteIndirizzoIndirizzo;

        protected global::System.Web.UI.WebControls.Label TextAnaClienteIndirizzoCap;

        protected global::System.Web.UI.WebControls.Label TextAnaClienteIndirizzoLocalita;

        protected global::System.Web.UI.WebControls.Label TextAnaClienteIndirizzoProvincia;

        protected global::System.Web.UI.WebControls.Label TextAnaClienteIndirizzoSigla;

        protected global::System.Web.UI.WebControls.Label TextAnaClienteIndirizzoNazione;

        protected global::System.Web.UI.WebControls.Label TextAnaClienteTelefono;

        protected global::System.Web.UI.WebControls.Label TextAnaClienteTelefax;
    }
}
