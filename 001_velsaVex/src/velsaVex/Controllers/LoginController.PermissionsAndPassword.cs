/*
 * Checks a user's granted permissions, loads a user together with its parent or its children, and
 * resets a password by one-time token. Each lookup runs through the controller's shared context
 * `db` and matches on the user's Id. The lookup methods with a try block log any exception through
 * DataExchangeWriteLog and return null or false instead of throwing. After a successful reset, the
 * new credentials go to CustomerLogger, but only on the Dranedex server type and only for customer
 * users.
 */
using ArticleImport;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class LoginController : ControllerBase<LoginUser>
    {

        /// <summary>
        /// True when the user (permission is his id) holds a permission with a code that is granted to
        /// him, not denied (PermessoUtente.AccessoConsentito).
        /// </summary>
        internal bool HasUserPermission(Guid permission)
        {
            // Eager-loads each permission link with its Permesso so that the filter can read
            // Codice, and matches the Guid against the user Id.
            LoginUser r = this.db.LoginUsers.Include(p => p.Permessi.Select(m => m.Permesso)).Where(p => p.Id == permission).FirstOrDefault();
            if (r != null && r.Permessi != null)
            {
                if (r.Permessi.Count > 0)
                {
                    // A link counts only when its permission is loaded, granted and has a code;
                    // for example, one denied link plus one granted link with a code gives true.
                    return r.Permessi.Where(p => p.Permesso != null && p.AccessoConsentito).Any(p => p.Permesso.Codice != null);
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same three conditions in a single Any; a missing user or an empty link list
        /// gives false.
        /// </summary>
        internal bool HasUserPermissionChecked(Guid permission)
        {
            LoginUser r = this.db.LoginUsers.Include(p => p.Permessi.Select(m => m.Permesso)).Where(p => p.Id == permission).FirstOrDefault();
            if (r != null && r.Permessi != null)
            {
                if (r.Permessi.Count > 0)
                {
                    return r.Permessi.Any(p => p.Permesso != null && p.Permesso.Codice != null && p.AccessoConsentito);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the user row with Parent loaded, not the parent itself; the result is null when
        /// nothing matches or when the query throws, after logging error 4906.
        /// </summary>
        internal LoginUser GetParentUser(Guid UserID) 
        {
            try
            {
                return this.db.LoginUsers.Include(p => p.Parent).Where(p => p.Id == UserID).FirstOrDefault();
            }
            catch (Exception e) {
                DataExchangeWriteLog dataExchange = new DataExchangeWriteLog() { ErrorID = 4906, ErrorMessage = e.Message };
                dataExchange.WriteELMAH();
                return null;
            }


        }

        internal LoginUser GetUserWithActiveChildren(Guid LoginUserID) 
        {
            try
            {
                // Deleted users are excluded by the query, but Include loads every child, so
                // deleted children are dropped in memory below.
                LoginUser user = this.db.LoginUsers.Include(p => p.Parent).Include(o => o.Childrens).Where(p => p.Id == LoginUserID && p.Status != Stato.Cancellato).FirstOrDefault();
                if (user != null)
                {
                    // Prunes only the loaded Childrens list, so callers see active children only.
                    int removed = user.Childrens.RemoveAll(p => p.Status == Stato.Cancellato);
                }
                return user;

            }
            catch (Exception e)
            {
                DataExchangeWriteLog dataExchange = new DataExchangeWriteLog() { ErrorID = 3285, ErrorMessage = e.Message };
                dataExchange.WriteELMAH();
                return null;
            }

        }

        internal bool ResetPassword(string Token, string newPassWord) {
            LoginUser r = null;
            bool result = true;
            try
            {
                // A null or empty token returns false before any query; r stays null, so the
                // finally block does nothing.
                if (string.IsNullOrEmpty(Token))
                {
                    return false;
                }
                r = this.db.LoginUsers.FirstOrDefault(p => p.Token == Token);
                if (r == null)
                {
                    return false;
                }

                // Clearing Token stops the same token from being used again, and all three changes
                // are saved together.
                r.LogPwd = newPassWord;
                r.Token = null;
                r.CambioPassword = false;

                int c = this.db.SaveChanges();
                return true;
            }
            catch (Exception e) {
                DataExchangeWriteLog dataExchange = new DataExchangeWriteLog() { ErrorID = 5607, ErrorMessage = e.Message };
                dataExchange.WriteELMAH();
                // Setting result to false keeps the finally block from sending credentials after a
                // failure.
                result = false;
                return false;
            }
            finally
            {
                // Runs after every return, but sends credentials only on the Dranedex server type,
                // after success, when a user was found.
                if (IQuoteContext.TipoServer == Enums.TipoServer.DranedexServer & result && r != null)
                {
                    if (r.Tipo.GetValueOrDefault() == Enums.TipoUser.Customer)
                    {
                        CustomerLogger externalManager = new CustomerLogger();
                        // Builds a query-string fragment from the login name and the newly saved
                        // password.
                        string strCredentials = "&username=" + r.LogName + "&password=" + r.LogPwd;
                        externalManager.ChangePassword(strCredentials);
                    }
                }
            }


        }

    }
}
