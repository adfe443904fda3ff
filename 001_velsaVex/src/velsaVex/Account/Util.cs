/*
 * Restores the signed-in user from the forms authentication cookie, or lets login and reply pages
 * through, and otherwise sends the browser to the login page and returns false.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Security.Principal;


namespace velsaVex.Account
{
    public class Util
    {
        public static bool CheckAuth(HttpRequest Request, HttpContext Context)
        {
            HttpCookie authCookie = Request.Cookies[FormsAuthentication.FormsCookieName];
            FormsAuthenticationTicket authTicket = authCookie != null ? FormsAuthentication.Decrypt(authCookie.Value) : null;
            if (authTicket != null && !authTicket.Expired)
            {
                // User data holds role names separated by '|', so "Admin|Sales" gives the
                // principal the roles Admin and Sales.
                string[] userData = authTicket.UserData.Split('|');
                IPrincipal p = new GenericPrincipal(new FormsIdentity(authTicket), userData);
                Context.User = p;
                return true;
            }
            else
            {
                string filePath = Request.FilePath.ToLower();
                if (filePath.Contains("/login") || filePath.Contains("/account/reply"))
                    return true;
            }

            try
            {
                // This redirect ends the response by throwing ThreadAbortException, which is
                // caught below so the method can still return false.
                Context.Response.Redirect("~/DIM/Login.aspx"); 

            }
            catch (System.Threading.ThreadAbortException) { }
            return false;

        }
    }


}
