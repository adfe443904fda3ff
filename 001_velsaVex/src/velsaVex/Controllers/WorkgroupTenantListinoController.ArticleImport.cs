using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class WorkgroupTenantListinoController
    {
        /// <summary>
        /// Gives the workgroups of a tenant the price lists of that tenant they lack (after a price
        /// list import); without a tenant, the controller's own tenant.
        /// </summary>
        internal bool RefreshTenantListini(Tenant tenant) => SyncWorkgroupListini(tenant ?? db.CurrentTenant);
    }
}
