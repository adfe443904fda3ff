using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class WorkgroupTenantListinoController
    {
        /// <summary>
        /// After a price list import: gives the workgroups of the tenant the tenant's price lists they lack.
        /// A null tenant means the tenant of this controller's context.
        /// </summary>
        internal bool UpdateWorkgroupTenantListium(Tenant tenant) => SyncWorkgroupListini(tenant ?? db.CurrentTenant);
    }
}
