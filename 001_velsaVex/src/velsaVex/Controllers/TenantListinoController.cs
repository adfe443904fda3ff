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
    /// TenantListinoController - REST API per CRUD di TenantListino
    /// </summary>
    public class TenantListinoController : ControllerBase<TenantListino>
    {
        #region Constructor

        public TenantListinoController() : base() { }

        public TenantListinoController(String tenantName) : base(tenantName) { }

        public TenantListinoController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostTenantListino(Guid id, TenantListino record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7251, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7251);
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// The link of the price list to the tenant; null when there is none.
        /// </summary>
        internal TenantListino FindTenantListinoByTenantAndListino(Guid tenantId, Guid listinoId)
        {
            return db.TenantsListini.FirstOrDefault(t => t.Tenant_Id == tenantId && t.Listino_Id == listinoId);
        }

        /// <summary>
        /// The brands of the price lists linked to the tenant, each once.
        /// </summary>
        internal List<Brand> GetBrandsByTenant(Guid tenantId)
        {
            return db.TenantsListini.Where(t => t.Tenant_Id == tenantId && t.Listino.RifIdBrand != null)
                .Select(t => t.Listino.RifIdBrand).Distinct().ToList();
        }

        #endregion
    }
}
