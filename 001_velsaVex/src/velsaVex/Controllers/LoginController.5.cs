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

        internal bool HasUserPermission(Guid permission)
        {
            LoginUser r = this.db.LoginUsers.Include(p => p.Permessi.Select(m => m.Permesso)).Where(p => p.Id == permission).FirstOrDefault();
            if (r != null && r.Permessi != null)
            {
                if (r.Permessi.Count > 0)
                {
                    return r.Permessi.Where(p => p.Permesso != null && p.Permesso.Permission == false).Any(p => p.Permesso.Codice == true);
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
                    return r.Permessi.Any(p => p.Permesso != null && p.Permesso.Codice == true && p.Permesso.Permission == false);
                }
            }
            return false;
        }

    }
}
