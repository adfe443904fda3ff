/*
 * Completes a password reset from an emailed token. The first load copies the guid query value
 * into the token box. The confirm click then finds the user by that token, applies the tenant's
 * strong-password rule, saves the password and sends the browser to login.
 */
using ArticleImport;
using DevExpress.Web;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Resources;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Account
{
    public partial class ResetPassword : System.Web.UI.Page
    {
        /// <summary>
        /// Used as the t value in the success redirect. It stays 2 unless the reset succeeds, when
        /// the server type replaces it.
        /// </summary>
        public int ServerType = 2;
        protected void Page_Init(object sender, EventArgs e)
        {

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string guid = Request.QueryString["guid"];
                Token.Text = guid;
                // Locked only when the link carried a guid; without one the user types the token
                // by hand.
                Token.ReadOnly = !string.IsNullOrEmpty(guid);
            }
        }

        protected void ConfirmPasswordBtn_Click(object sender, EventArgs e)
        {
            var PasswordScore = CustomerLogger.GetPasswordScore(NewPassword.Text);
            LoginController controller = new LoginController(IQuoteContext.TENANTIQUOTENAME);

            var user = controller.FindUserByToken(Token.Text);
            if(user == null)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.InvalidToken + "');</script>", false);
                return;
            }
            // The tenant comes from the user's first workgroup link; with none, the context below
            // gets a null description.
            Models.Tenant tenant = user.Workroups.FirstOrDefault()?.Workgroup.Tenant;
            var context = new IQuoteContext(false, 300, tenant?.Descrizione, null);

            // Only when the tenant context sets SetStrongPassword must the score be VeryStrong; a
            // lower score alerts and leaves the password unchanged.
            if (context.SetStrongPassword && (PasswordScore != Enums.PasswordScore.VeryStrong))
            {
                ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.StrongPasswordPolicies + "');</script>", false);
                return;
            }
            
            if (controller.ResetPassword(Token.Text, NewPassword.Text))
            {
                ServerType = (int)IQuoteContext.TipoServer;
                
                // The alert runs before navigation, so the user sees the confirmation and then
                // lands on login, e.g. Login.aspx?t=2 when TipoServer is 2.
                ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.PasswordSaved + "'); window.location.href = './Login.aspx?t=" + ServerType.ToString() + "';</script>", false);

            }
            else
            {
                ClientScript.RegisterStartupScript(this.GetType(), "myScript", "<script type=\"text/javascript\">alert('" + velsaVexResource.PasswordSavedError + "');</script>", false);
            }




        }
    }
}
