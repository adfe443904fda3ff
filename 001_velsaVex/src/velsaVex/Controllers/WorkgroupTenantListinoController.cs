using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// WorkgroupTenantListinoController - REST API per CRUD di WorkgroupTenantListino
    /// </summary>
    public partial class WorkgroupTenantListinoController : ControllerBase<WorkgroupTenantListino>
    {
        #region Constructor

        public WorkgroupTenantListinoController() : base() { }

        public WorkgroupTenantListinoController(String tenantName) : base(tenantName) { }

        public WorkgroupTenantListinoController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostWorkgroupTenantListino(Guid id, WorkgroupTenantListino record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7261, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7261);
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// The link of the workgroup to the tenant's price list listinoId; null when there is none.
        /// </summary>
        internal WorkgroupTenantListino FindByWorkgroupAndListino(Guid workgroupId, Guid listinoId)
        {
            return db.WorkgroupsTenantListini.Include(w => w.TenantListino.Listino)
                .FirstOrDefault(w => w.Workgroup_Id == workgroupId && w.TenantListino.Listino_Id == listinoId);
        }

        /// <summary>
        /// The links of the workgroup to the price lists of the brand.
        /// </summary>
        internal List<WorkgroupTenantListino> GetByBrandAndWorkgroup(Guid brandId, Guid workgroupId)
        {
            return db.WorkgroupsTenantListini.Include(w => w.TenantListino.Listino.RifIdBrand).Include(w => w.Workgroup)
                .Where(w => w.Workgroup_Id == workgroupId && w.TenantListino.Listino.RifIdBrand.Id == brandId).ToList();
        }

        /// <summary>
        /// The link with its workgroup and price list; null when there is none.
        /// </summary>
        internal WorkgroupTenantListino GetById(Guid id)
        {
            return db.WorkgroupsTenantListini.Include(w => w.Workgroup).Include(w => w.TenantListino.Listino)
                .FirstOrDefault(w => w.Id == id);
        }

        /// <summary>
        /// True when the workgroup already has a price list of the brand.
        /// </summary>
        internal bool IsAssigned(Guid workgroupId, Guid brandId)
        {
            return db.WorkgroupsTenantListini.Any(w => w.Workgroup_Id == workgroupId && w.TenantListino.Listino.RifIdBrand.Id == brandId);
        }

        /// <summary>
        /// Brand and price list of every price list linked to the workgroup.
        /// </summary>
        internal List<(Guid IdBrand, Guid IdListino)> GetBrandAssociatedBy_WKGId(Guid workgroupId)
        {
            return db.WorkgroupsTenantListini.Where(w => w.Workgroup_Id == workgroupId && w.TenantListino.Listino.RifIdBrand != null)
                .Select(w => new { IdBrand = w.TenantListino.Listino.RifIdBrand.Id, IdListino = w.TenantListino.Listino.Id })
                .ToList().Select(x => (x.IdBrand, x.IdListino)).ToList();
        }

        /// <summary>
        /// The workgroups that have the price list.
        /// </summary>
        internal List<Guid> GetWorkgroupIdsByListino(Guid listinoId)
        {
            return db.WorkgroupsTenantListini.Where(w => w.Workgroup_Id != null && w.TenantListino.Listino_Id == listinoId)
                .Select(w => w.Workgroup_Id.Value).Distinct().ToList();
        }

        /// <summary>
        /// Gives every workgroup of the tenant every price list of the tenant it does not have yet.
        /// </summary>
        internal bool SyncWorkgroupListini(Tenant tenant)
        {
            try
            {
                List<Guid> workgroupIds = db.Workgroups.Where(w => w.Tenant_Id == tenant.Id).Select(w => w.Id).ToList();
                List<Guid> tenantListinoIds = db.TenantsListini.Where(t => t.Tenant_Id == tenant.Id).Select(t => t.Id).ToList();
                var links = new HashSet<(Guid?, Guid?)>(db.WorkgroupsTenantListini.Where(w => workgroupIds.Contains(w.Workgroup_Id.Value))
                    .Select(w => new { w.Workgroup_Id, w.TenantListino_Id }).ToList().Select(w => (w.Workgroup_Id, w.TenantListino_Id)));
                foreach (Guid workgroupId in workgroupIds)
                {
                    foreach (Guid tenantListinoId in tenantListinoIds)
                    {
                        if (!links.Contains((workgroupId, tenantListinoId)))
                            db.WorkgroupsTenantListini.Add(new WorkgroupTenantListino { Workgroup_Id = workgroupId, TenantListino_Id = tenantListinoId });
                    }
                }
                db.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7262, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        #endregion
    }
}
