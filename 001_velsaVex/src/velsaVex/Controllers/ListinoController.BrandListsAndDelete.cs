/*
 * Serves two endpoints for price lists of the current tenant. One returns a brand's price lists
 * linked to the caller's workgroup, with their currencies passed to
 * ValutaController.ApplyTenantValues. The other deletes a price list by id through DeleteListino2
 * and maps the outcome to 200, 404 or 500. Both log unexpected failures through
 * DataExchangeWriteLog with their own error ID.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class ListinoController : ControllerBase<Listino>
    {
        [HttpGet]
        [Route("api/Listino/GetListiniBrand/{BrandId}")]
        public IQueryable<Listino> GetListiniBrand(Guid BrandId)
        {
            try
            {

                Dictionary<string, string> requestHeaders = ReadAuthHeaders();
                // The workgroup name comes from an auth header. If that header is absent, the
                // dictionary lookup throws, and the outer catch logs it and returns null.
                string WorkgroupName = requestHeaders[ResourceStrings.StringTable.GetParameterName(26334)];
                var workgroup = db.Workgroups.FirstOrDefault(w => w.Tenant.Id == db.CurrentTenant.Id && w.Descrizione.Equals(WorkgroupName, StringComparison.OrdinalIgnoreCase));
                // A workgroup name with no match in the current tenant yields null rather than an
                // empty list.
                if (workgroup == null) return null;

                // The filters run in the database. The first ToList then loads the link rows
                // together with the included navigation properties, and the projection to Listino
                // runs in memory on those loaded entities. Commercial offers are excluded.
                List<Listino> ListiniWorkgroup = db.WorkgroupsTenantListini
                    .Include(wtl => wtl.TenantListino.Listino.RifIdBrand)
                    .Include(wtl => wtl.TenantListino.Listino.Valuta)
                    .Include(wtl => wtl.TenantListino.Listino.Parent)
                    .Include(wtl => wtl.TenantListino.Listino.Albero)
                    .Include(wtl => wtl.Workgroup)
                    .Where(wtl => wtl.Workgroup.Id == workgroup.Id)
                    .Where(wtl => wtl.TenantListino.Listino.RifIdBrand.Id == BrandId)
                    .Where(wtl => wtl.TenantListino.Listino.TipoListino != TipoListino.OFFERTA_COMMERCIALE)
                    .ToList()
                    .Select(wtl => wtl.TenantListino.Listino)
                    .ToList();

                List<TenantValuta> TenantsValute = db.CurrentTenant == null ?
                    new List<TenantValuta>() :
                    db.TenantsValute
                        .Include(tv => tv.Valuta)
                        .Where(tv => tv.Tenant.Id == db.CurrentTenant.Id)
                        .ToList();

                // The controller is built with the tenant description, or with null when there is
                // no current tenant.
                ValutaController ValutaController = new ValutaController(db.CurrentTenant?.Descrizione);

                var Valute = ListiniWorkgroup.Select(l => l.Valuta)
                                             .ToList();
                // Price lists without a currency would otherwise pass null entries to
                // ApplyTenantValues.
                Valute.RemoveAll(v => v == null);
                ValutaController.ApplyTenantValues(Valute, TenantsValute);

                // This wraps the in-memory list, so any further query composition by the caller
                // runs in memory, not against the database.
                return ListiniWorkgroup.AsQueryable();
            }
            catch (Exception Ex)
            {
                DataExchangeWriteLog obj = new DataExchangeWriteLog()
                {
                    ErrorID = 3254,
                    ErrorMessage = Ex.Message
                };

                obj.WriteLog();
                return null;
            }
        }

        [Route("api/Listino/DeleteListino/{id}")]
        [HttpGet]
        public IHttpActionResult DeleteListino(Guid id)
        {
            try
            {
                Listino listino = db.Listini.Where(item => item.Id == id).FirstOrDefault();
                if (listino != null)
                {
                    try
                    {
                        DeleteListino2(listino);
                    }
                    catch (Exception Ex)
                    {
                        // Failures inside the delete itself return the exception as a 500 without
                        // being logged.
                        return InternalServerError(Ex);
                    }
                }
                else
                {
                    // An unknown id gives 404.
                    return NotFound();
                }

                return Ok(true);
            }
            catch (Exception Ex)
            {
                DataExchangeWriteLog obj = new DataExchangeWriteLog()
                {
                    ErrorID = 3255,
                    ErrorMessage = Ex.Message
                };

                obj.WriteLog();

                // Only lookup failures reach this path; they are logged and answered with a 500
                // carrying the same error number.
                return Content(System.Net.HttpStatusCode.InternalServerError, 3255);
            }
        }
    }
}
