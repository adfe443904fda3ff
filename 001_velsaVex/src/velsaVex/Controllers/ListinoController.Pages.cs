using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>Members the WebForms pages call on the price lists.</summary>
    public partial class ListinoController : ControllerBase<Listino>
    {
        /// <summary>
        /// The price lists of the current tenant that belong to a system group: those of the group itself
        /// and those of the brands under it. Like GetListiniByBrand, deleted lists stay; null on error.
        /// </summary>
        internal List<Listino> GetListiniForGroup(Guid idGroup)
        {
            try
            {
                return db.TenantsListini
                    .Include(t => t.Listino.Valuta)
                    .Include(t => t.Listino.RifIdBrand)
                    .Where(t => t.Tenant.Id == db.CurrentTenant.Id && t.Listino.RifIdBrand != null
                        && (t.Listino.RifIdBrand.Id == idGroup || t.Listino.RifIdBrand.Parent_Id == idGroup))
                    .ToList().Select(t => t.Listino).Distinct().ToList();
            }
            catch (Exception ex1)
            {
                new DataExchange.DataExchangeWriteLog { ErrorID = 8802, ErrorMessage = ex1.Message }.done();
                return null;
            }
        }

        /// <summary>
        /// Inserts the price list and gives it to the tenant and, through that link, to the workgroup; the answer
        /// is the new list's route.
        /// </summary>
        private System.Web.Http.IHttpActionResult PostListinoForTenant(Listino record, Workgroup workgroup, Tenant tenant)
        {
            var tenantListino = new TenantListino { Listino = record, Tenant = tenant };
            db.Listini.Add(record);
            db.TenantsListini.Add(tenantListino);
            db.WorkgroupsTenantListini.Add(new WorkgroupTenantListino { TenantListino = tenantListino, Workgroup = workgroup });
            db.SaveChanges();
            return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
        }

        /// <summary>Deletes the price list the way lists are deleted here: it stays, marked Cancellato.</summary>
        internal void DeleteListino2(Listino listino)
        {
            Listino stored = db.Listini.Find(listino.Id);
            if (stored == null) return;
            stored.Status = Stato.Cancellato;
            db.SaveChanges();
        }
    }
}
