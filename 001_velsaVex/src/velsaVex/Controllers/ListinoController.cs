/*
 * Exposes price lists (Listino) over Web API, limited to the tenant and the workgroup named in the
 * request's "ContestoTecnico" auth header. Reads resolve that workgroup and follow its
 * workgroup-tenant-listino links to the lists, then apply tenant currency settings to their
 * currencies. Creation resolves the workgroup and tenant, then hands off to PostListinoForTenant.
 * Updates check that the list is linked to the current tenant, copy the incoming values onto the
 * tracked entity and save. When parent or formula changes, they recalculate the list tree. Each
 * action logs any exception with its own error ID.
 */
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class ListinoController : ControllerBase<Listino>
    {
        public ListinoController() : base() { }

        public ListinoController(string tenantName) : base(tenantName) { }

        public ListinoController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// Returns null, not an empty query, when no workgroup matches the header or when any
        /// exception occurs; in the exception case error 3242 is logged.
        /// </summary>
        public override IQueryable<Listino> GetRecords()
        {
            try
            {
                string contestoTecnico = ControllerBase<Listino>.ReadAuthHeaders()["ContestoTecnico"];

                // The workgroup must belong to the current tenant, and its description must equal
                // the header value ignoring case.
                Workgroup workgroup = db.Workgroups.FirstOrDefault(w => w.Tenant.Id == db.CurrentTenant.Id && w.Descrizione.Equals(contestoTecnico, StringComparison.OrdinalIgnoreCase));

                if (workgroup == null)
                    return null;

                // The query is materialized with ToList so the currency step below works on the
                // same loaded Listino objects that are returned; lists of type OFFERTA_COMMERCIALE
                // are excluded.
                List<Listino> lstlListini =
                    db.WorkgroupsTenantListini
                    .Include(w => w.TenantListino.Listino.RifIdBrand)
                    .Include(w => w.TenantListino.Listino.Valuta)
                    .Include(w => w.Workgroup)
                    .AsQueryable()
                    .Where(w => w.Workgroup.Id == workgroup.Id && w.TenantListino.Listino.TipoListino != TipoListino.OFFERTA_COMMERCIALE)
                    .Select(w => w.TenantListino.Listino)
                    .ToList();

                // carica valute nel tenant
                List<TenantValuta> lstTenantValute = new List<TenantValuta>();
                if (db.CurrentTenant != null)
                    lstTenantValute = db.TenantsValute.Include(t => t.Valuta).Where(t => t.Tenant.Id == db.CurrentTenant.Id).ToList();

                // passo le valute del tenant
                ValutaController vc = new ValutaController(db.CurrentTenant?.Descrizione);
                // Only the currencies of the loaded lists are passed on, so tenant settings reach
                // the Valuta objects returned with each list.
                List<Models.Valuta> sValute = lstlListini.Select((Listino l) => l.Valuta)
                    .ToList();
                // Remove all null entries.
                sValute.RemoveAll(v => v == null);

                vc.ApplyTenantValues(sValute, lstTenantValute);

                return lstlListini.AsQueryable();
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog writeLogError = new DataExchangeWriteLog
                {
                    ErrorID = 3242,
                    ErrorMessage = exc.Message
                };
                writeLogError.CreaMessaggioLog();

                return null;
            }
        }

        /// <summary>
        /// The id argument is not used here; the record goes to PostListinoForTenant with the
        /// resolved workgroup and tenant entities.
        /// </summary>
        public IHttpActionResult PostListino(Guid id, Listino record)
        {
            try
            {
                string contestoTecnico = ControllerBase<Listino>.ReadAuthHeaders()["ContestoTecnico"];

                Workgroup workgroup = db.Workgroups.FirstOrDefault(w => w.Tenant.Id == db.CurrentTenant.Id && w.Descrizione.Equals(contestoTecnico, StringComparison.OrdinalIgnoreCase));

                if (workgroup == null) return NotFound();

                Tenant tenant = null;
                // Tenant is reloaded from the Tenants set, so the entity passed on comes from this
                // context, not from db.CurrentTenant.
                if (db.CurrentTenant != null)
                    tenant = db.Tenants.FirstOrDefault(t => t.Id == db.CurrentTenant.Id);

                if (tenant == null)
                    return NotFound();

                return PostListinoForTenant(record, workgroup, tenant);
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog writeLogError = new DataExchangeWriteLog
                {
                    ErrorID = 3243,
                    ErrorMessage = exc.Message
                };
                writeLogError.CreaMessaggioLog();

                // The response body is the error ID itself, matching the logged entry.
                return Content(HttpStatusCode.InternalServerError, 3243);
            }
        }

        public IHttpActionResult PutListino(Guid id, Listino record)
        {
            try
            {
                if (id != record.Id)
                    return BadRequest();

                if (!ModelState.IsValid)
                    return BadRequest(ModelState);

                if (db.CurrentTenant == null)
                    return NotFound();

                Guid currentTenantId = db.CurrentTenant.Id;
                // A list counts as the tenant's only if at least one workgroup of the current
                // tenant links to it; otherwise NotFound is returned even when the Id exists.
                bool listinoDelTenant = db.WorkgroupsTenantListini
                    .Any(w => w.TenantListino.Listino.Id == id && w.Workgroup.Tenant.Id == currentTenantId);

                if (!listinoDelTenant)
                    return NotFound();

                DbEntityEntry<Listino> state = db.Entry(record);

                // A detached incoming record is swapped for the tracked row with the same Id, so
                // the comparisons below see stored values and SetValues copies onto that row.
                if (state.State == System.Data.Entity.EntityState.Detached)
                {
                    if (state.State == System.Data.Entity.EntityState.Detached)
                    {
                        var query = db.Listini.Where(e => e.Id == id);
                        if (query.Count() != 0)
                            state = db.Entry(query.First());
                        else
                            return NotFound();
                    }
                }


                // A list without a parent keeps no formula.
                if (record.Parent_Id == null)
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    record.Formula = null;
#pragma warning restore CS0618 // Type or member is obsolete
                }

#pragma warning disable CS0618 // Type or member is obsolete
                bool riaggiornaLiquidi = false;

                // This must run before SetValues overwrites the stored values. Example: stored
                // Parent_Id A and incoming B sets the flag; incoming null parent clears Formula
                // and leaves it false.
                if ((state.Entity.Parent_Id != record.Parent_Id && record.Parent_Id != null) || (state.Entity.Formula != record.Formula && record.Parent_Id != null))
                    riaggiornaLiquidi = true;

                state.CurrentValues.SetValues(record);

                state.State = System.Data.Entity.EntityState.Modified;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateConcurrencyException)
                {
                    // A concurrency conflict on a row that still exists is rethrown, ending in the
                    // outer catch and a 500 with 3244.
                    if (!RecordExists(id))
                        return NotFound();
                    else
                        throw;
                }

                if (riaggiornaLiquidi)
                {
                    // Recalculation runs only after the save has committed. A false result
                    // therefore gives a 500 even though the edited values are already stored.
                    var aggiornato = this.ProcessListinoTree(id, true, false, null);

                    if (!aggiornato)
                        throw new Exception("Problemi a ricalcolare liquidi");
                }
#pragma warning restore CS0618 // Type or member is obsolete

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog writeLogError = new DataExchangeWriteLog
                {
                    ErrorID = 3244,
                    ErrorMessage = exc.Message
                };
                writeLogError.CreaMessaggioLog();

                return Content(HttpStatusCode.InternalServerError, 3244);
            }
        }
    }
}
