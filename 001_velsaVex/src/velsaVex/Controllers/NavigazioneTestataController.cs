/*
 * Exposes Web API endpoints that update a navigation header record and list the headers visible to
 * a workgroup. The update loads the stored row with its Brand when the posted record is not
 * tracked, rebuilds the Brand description from the current tenant, saves, and then passes the old
 * and new descriptions to NavigazioniTestate_ManageLogAndNotify. The listing filters headers by
 * the price lists the workgroup holds for the current tenant. Every failure is written through
 * DataExchangeWriteLog under its own error code.
 */
namespace velsaVex.Controllers
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Net;
    using System.Web.Http;
    using System.Web.UI;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using velsaVex;
    using velsaVex.DAL;
    using velsaVex.DataExchange;
    using velsaVex.Models;

    public partial class NavigazioneTestataController : ControllerBase<NavigazioneTestata>
    {
        // PUT: api/NavigazioneTestata/id
        public IHttpActionResult PutNavigazioneTestata(Guid id, NavigazioneTestata record)
        {
            try
            {
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return this.BadRequest(this.ModelState);
                }

                // A record already tracked by the context is edited directly; otherwise the stored
                // row is loaded below, and a missing row yields 404 before anything changes.
                DbEntityEntry<NavigazioneTestata> entry = db.Entry(record);
                if (entry.State == EntityState.Detached)
                {
                    var query = db.NavigazioniTestate.Include(p => p.Brand).Where(p => p.Id == id);
                    if (query.Count() == 0)
                    {
                        return NotFound();
                    }
                    entry = db.Entry(query.First());
                }

                // The Brand description is read before any change so the log call can receive both
                // the old and the new value.
                var description = entry.Entity.Brand?.Descrizione;
                var name = record.Brand!=null ? record.Brand.Descrizione : null;

                if (record.Brand != null)
                {
                    var tenantDescription = db.CurrentTenant.Descrizione;
                    entry.Entity.Brand.Label = record.Brand.Label;
                    // For example, tenant "Alpha" and label "Home" give "Alpha - Home"; this
                    // stored value, not the posted one, becomes the new name.
                    entry.Entity.Brand.Descrizione = string.Format("{0} - {1}", tenantDescription, record.Brand.Label);
                    entry.Entity.Brand.FileLogo = record.Brand.FileLogo;


                    name = entry.Entity.Brand.Descrizione;
                }
                // SetValues copies only scalar properties, so the Brand changes above are kept by
                // assigning them one by one.
                entry.CurrentValues.SetValues(record);

                entry.State = EntityState.Modified;
                try
                {
                    db.SaveChanges();

                    // Runs only after a successful save, so nothing is logged or sent for a failed
                    // update.
                    NavigazioniTestate_ManageLogAndNotify(description, name);

                }
                catch (DbUpdateConcurrencyException)
                {
                    if (!RecordExists(id))
                    {
                        return NotFound();
                    }
                    else
                    {
                        // The rethrown exception is caught by the outer handler, which logs it and
                        // returns 500.
                        throw;
                    }
                }
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                var dataExchangeWriteLog = new DataExchangeWriteLog
                {
                    ErrorID = 3317,
                    ErrorMessage = ex.Message
                };
                dataExchangeWriteLog.WriteLogDataExchangeError();
                return Content(HttpStatusCode.InternalServerError, 3317);
            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Any query failure is logged and reported as false, which makes the concurrency
                // handler above return 404.
                return db.Set<NavigazioneTestata>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                var dataExchangeWriteLog = new DataExchangeWriteLog
                {
                    ErrorID = 3318,
                    ErrorMessage = ex.Message
                };
                dataExchangeWriteLog.WriteLogDataExchangeError();
                return false;
            }
        }

        [HttpGet, Route("api/navigazionetestata/GetRecords/{IdWorkgroup}")]
        public IQueryable<NavigazioneTestata> GetRecords(Guid IdWorkgroup)
        {
            try
            {
                // The query is untracked, so the Listini replaced later are never saved by this
                // context.
                var lstRecord = db.NavigazioniTestate.AsNoTracking()
                        .Include(p => p.Brand.Listini)
                        .Include(p => p.Brand.Listini.Select(p1 => p1.Valuta))
                        .Include(p => p.Brand.Parent)
                        .AsQueryable();

                // Bulk fetch WorkgroupsTenantListini list only once
                {
                    // Materialising the id list once lets the Contains filter below become a
                    // single SQL IN clause instead of a subquery per header.
                    var workgroupsTenantListiniGuids = db.WorkgroupsTenantListini
                        .AsNoTracking()
                        .Where(p => p.Workgroup.Id == IdWorkgroup
                                && p.TenantListino.Tenant.Id == db.CurrentTenant.Id
                                )
                        .Select(p => p.TenantListino.Listino.Id)
                        .ToList();

                    // A header is kept when its Brand has at least one of these price lists; an
                    // empty list removes every header.
                    lstRecord = lstRecord.Where(p => p.Brand.Listini.Any(p1 => workgroupsTenantListiniGuids.Contains(p1.Id)));
                }

                var res = lstRecord.ToList();
                res.ForEach(p =>
                {
                    // The Listini loaded by the query are replaced with the result of
                    // ListiniGetFromWorkgroup for that header and workgroup.
                    p.Brand.Listini = this.ListiniGetFromWorkgroup(p.Id, IdWorkgroup);
                });

                return res.AsQueryable();
            }
            catch (Exception ex)
            {
                var dataExchangeWriteLog = new DataExchangeWriteLog
                {
                    ErrorID = 3314,
                    ErrorMessage = ex.Message
                };
                dataExchangeWriteLog.WriteLogDataExchangeError();
                // Callers receive null rather than an empty sequence when the query fails.
                return null;
            }
        }
    }

}
