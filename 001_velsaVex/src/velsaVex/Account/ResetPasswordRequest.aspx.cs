/*
 * Starts a password reset by sending a login link. The first load prefills the user name from the
 * query string. The confirm click passes that name, the site's base URL and the admin-portal flag
 * to SendLoginLink, then turns the numeric result into one browser alert.
 */
using ArticleImport;
using DevExpress.Web;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Resources;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Account
{
    public partial class ResetPasswordRequest : System.Web.UI.Page
    {
        private bool AdminPortal = false;
        protected void Page_Init(object sender, EventArgs e)
        {

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string UserNameParam = Request.QueryString["UserName"];
                txtUser.Text = UserNameParam;
            }
            // The portal flag is read on every request: the confirm button's postback is a new
            // page instance, and the form posts back to the link with its query string.
            string AdminPortalParam = Request.QueryString["AdminPortal"];
            // TryParse leaves AdminPortal false for a missing or unparseable value and ignores
            // case, so "?AdminPortal=TRUE" gives true but "1" gives false.
            bool.TryParse(AdminPortalParam, out AdminPortal);
        }

        protected void ConfirmPasswordBtn_Click(object sender, EventArgs e)
        {
            LoginController controller = new LoginController(IQuoteContext.TENANTIQUOTENAME);

            // Starts at 0, a code no case matches, so a blank user name falls to the default
            // branch.
            int ret = 0;
            if (!string.IsNullOrWhiteSpace(txtUser.Text))
            {
                ret = controller.SendLoginLink(txtUser.Text, CustomerLogger.GetBaseUrl(Request), AdminPortal);
            }
            else
            {
                ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.EmptyUser + "');</script>", false);
            }


            // Every alert uses the same type and key, and the page keeps only the first script
            // registered under a pair. After the EmptyUser alert, the default branch's alert is
            // dropped.
            switch (ret)
            {
                case -404:
                    ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.UserNotFound + "');</script>", false);
                    break;
                case -401:
                    ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.EmailNotValid + "');</script>", false);
                    break;
                case 200:
                    // The success text follows the same portal flag that was passed to
                    // SendLoginLink.
                    if (AdminPortal)
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.PasswordResetDim + "');</script>", false);
                    }
                    else
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.PasswordReset + "');</script>", false);
                    }
                    break;
                default:
                    ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.TerminatedWithError + "');</script>", false);
                    break;

            }

        }
    }
}
