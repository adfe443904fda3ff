/*
 * Blocks this administration page on cloud-hosted servers and flags resubmitted postbacks.
 * Page_Load rotates a GUID token shared between ViewState and Session to set IsPageRefresh. It
 * then reads the server type from Session, or fetches and caches it on the first request. When the
 * server is a cloud server, the request is redirected away and the response ends.
 */
using System;

namespace velsaVex.Administration
{
    public class ConnectionTypes : BaseClass
    {
        /// <summary>
        /// True when this postback carries an outdated token, such as one resent by a browser
        /// refresh.
        /// </summary>
        public bool IsPageRefresh = false;
        protected DevExpress.Web.ASPxGridView GridProprieta;
        protected System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected System.Web.UI.WebControls.ObjectDataSource ConnectionTypesDataSource;

        protected void Page_Init(object sender, EventArgs e)
        {
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // First load: ViewState and Session get the same new GUID.
                ViewState[iQuoteObjectManager.Constants.Constants.GUID_SESSION] = Guid.NewGuid().ToString();
                Session[iQuoteObjectManager.Constants.Constants.LAST_GUID_SESSION] = ViewState[iQuoteObjectManager.Constants.Constants.GUID_SESSION].ToString();
            }
            else
            {
                try
                {
                    // Example: the page renders with token G1 in both stores. The first postback
                    // matches, so G2 is stored in both. A browser refresh resends the old
                    // ViewState G1, which no longer matches G2, so the request is flagged.
                    if (ViewState[iQuoteObjectManager.Constants.Constants.GUID_SESSION].ToString() != Session[iQuoteObjectManager.Constants.Constants.LAST_GUID_SESSION].ToString())
                        IsPageRefresh = true;
                    // Rotate the token on every postback so that each rendered page's token is
                    // valid once.
                    Session[iQuoteObjectManager.Constants.Constants.LAST_GUID_SESSION] = Guid.NewGuid().ToString();
                    ViewState[iQuoteObjectManager.Constants.Constants.GUID_SESSION] = Session[iQuoteObjectManager.Constants.Constants.LAST_GUID_SESSION].ToString();
                }
                catch
                {
                    // A missing ViewState or Session entry, such as after a session expires,
                    // throws on ToString and is treated as a refresh.
                    IsPageRefresh = true;
                }
            }
            Enums.TipoServer? serverType = null;
            if (Session[iQuoteObjectManager.Constants.Constants.SERVER_TYPE] != null)
            {
                serverType = (Enums.TipoServer)Session[iQuoteObjectManager.Constants.Constants.SERVER_TYPE];
            }
            // Ask LoginController only when the session has no cached server type.
            if (!serverType.HasValue)
            {
                Controllers.LoginController lc = new Controllers.LoginController();
                serverType = lc.GetServerType();
                Session.Add(iQuoteObjectManager.Constants.Constants.SERVER_TYPE, serverType);
            }

            bool isDranedexCloudServer = false;
            if (Session[iQuoteObjectManager.Constants.Constants.API_SERVER_CLOUD] != null)
            {
                isDranedexCloudServer = true;
            }
            // Redirect with endResponse true stops the request, so no later page code runs.
            if (isDranedexCloudServer || serverType == Enums.TipoServer.DranedexCloudServer)
            {
                Response.Redirect(string.Format(Resources.velsaVexResource.UrlHostNotPermitted2, System.Configuration.ConfigurationManager.AppSettings["HomeUrl"]), true);
            }
        }
    }
}
