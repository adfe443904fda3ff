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
            LoginUser r = this.db.LoginUsers.Include(p => p.Permessi.Select(m => m.Permesso)).Where(p => p.Id == permission).FirstOrDefault();
            if (r != null && r.Permessi != null)
            {
                if (r.Permessi.Count > 0)
                {
                    return r.Permessi.Where(p => p.Permesso != null && p.AccessoConsentito).Any(p => p.Permesso.Codice != null);
                }
            }
            return false;
        }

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

    }
}
