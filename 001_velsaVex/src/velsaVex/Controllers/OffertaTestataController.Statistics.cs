using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Code, version and workgroup of every offer of the tenant that is not deleted; only the workgroup's when one is given.
        /// </summary>
        internal List<OffertaTestaStatistics> GetOfferteByWorkgroup(Guid? workgroupId)
        {
            Guid tenantId = db.CurrentTenant.Id;
            return db.OfferteTestata
                .Where(x => x.Status != Stato.Cancellato && x.Workgroup.Tenant_Id == tenantId && (workgroupId == null || x.Workgroup_Id == workgroupId))
                .Select(x => new OffertaTestaStatistics { Id = x.Id, Codice = x.Codice, Versione = x.VersionNumber, WorkgroupName = x.Workgroup.Descrizione, WorkgroupId = x.Workgroup_Id })
                .ToList();
        }
    }
}
