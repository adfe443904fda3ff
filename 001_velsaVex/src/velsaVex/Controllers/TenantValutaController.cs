using System;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class TenantValutaController : ControllerBase<TenantValuta>
    {
        #region Construct

        public TenantValutaController() : base() { }
        public TenantValutaController(string tenantName) : base(tenantName) { }
        public TenantValutaController(IQuoteContext db) : base(db) { }

        #endregion

        #region Members

        // POST: api/TenantValuta
        public IHttpActionResult PostTenantValuta(Guid id, TenantValuta record)
        {
            // Tenant and currency are read on the page from other contexts: link them by key.
            record.Tenant_Id = record.Tenant?.Id ?? record.Tenant_Id;
            record.Valuta_Id = record.Valuta?.Id ?? record.Valuta_Id;
            record.Tenant = null;
            record.Valuta = null;
            return _PostRecord(record);
        }

        // PUT: api/TenantValuta
        public IHttpActionResult PutTenantValuta(Guid id, TenantValuta record)
        {
            return _PutRecord(id, record);
        }

        /// <summary>
        /// The ratio row of the tenant named descrizione for the currency, or null.
        /// </summary>
        internal TenantValuta FindByDescriptionAndValuta(string descrizione, Guid idValuta)
        {
            return db.TenantsValute.FirstOrDefault(t => t.Valuta_Id == idValuta && t.Tenant != null && t.Tenant.Descrizione == descrizione);
        }

        internal IHttpActionResult DeleteById(Guid id)
        {
            return DeleteRecord(id);
        }

        #endregion
    }
}
