namespace velsaVex.DIM
{
    public partial class Enabled
    {
        protected global::DevExpress.Web.ASPxGridView GridPendingRequests;
        protected global::DevExpress.Web.ASPxPopupControl PopupAnagraficaWindow;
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
        protected global::System.Web.UI.WebControls.Button AnagraficaOk;
        protected global::DevExpress.Web.ASPxPopupControl PopupInoltaWindow;
        protected global::DevExpress.Web.ASPxComboBox ComboboxManager;
        protected global::System.Web.UI.WebControls.Button OkManager;
        protected global::System.Web.UI.WebControls.Button CancelManager;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject2;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject3;
        protected global::System.Web.UI.WebControls.HiddenField SessionGuid;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject4;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject6;
        protected global::DevExpress.Web.ASPxPopupControl PopupListiniWindow;
        protected global::System.Web.UI.WebControls.Label LabelBrandName;
        protected global::DevExpress.Web.ASPxGridView GridListini;
        protected global::System.Web.UI.WebControls.Button ButtonOKListini;
        protected global::System.Web.UI.WebControls.Button ButtonCancelListini;
        protected global::System.Web.UI.WebControls.ObjectDataSource ListsDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource RequestsDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource ManagersDataSource;
    }
}
