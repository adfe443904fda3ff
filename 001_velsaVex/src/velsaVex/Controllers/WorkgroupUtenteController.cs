using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// WorkgroupUtenteController - users' workgroups and the tenants they give access to
    /// </summary>
    public class WorkgroupUtenteController : ControllerBase<WorkgroupUtente>
    {
        public WorkgroupUtenteController() : base() { }

        /// <summary>Tenants of the workgroups the user with this login name belongs to, each once.</summary>
        internal List<Tenant> GetTenantsByLogName(string logName)
        {
            return db.WorkgroupsUtenti
                .Where(w => w.LoginUser.LogName == logName && w.Workgroup.Tenant != null)
                .Select(w => w.Workgroup.Tenant)
                .Distinct()
                .ToList();
        }

        /// <summary>Tenants of the user named in the request's session headers.</summary>
        internal List<Tenant> GetTenantsForUtente()
        {
            return GetTenantsByLogName(DataExchangeBaseController.GetSessionHeaders()["UserName"]);
        }
    }
}
