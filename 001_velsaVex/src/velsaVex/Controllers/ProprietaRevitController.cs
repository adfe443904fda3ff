/*
 * Exposes Web API actions for ProprietaRevit records through the inherited db context: an
 * eager-loading query, an insert, an update by Id and an existence check. The insert attaches the
 * record graph exactly as received, without reloading related entities from db. Put copies the
 * incoming values onto the tracked entity for that Id, loading it from db when the incoming object
 * is not tracked. Each action logs exceptions through DataExchangeWriteLog with its own error
 * number and returns null, false or a 500 response carrying that number.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Gestisce le proprietà Revit nella base dati
    /// </summary>
    public class ProprietaRevitController : ControllerBase<ProprietaRevit>
    {
        /// <summary>
        /// Crea una ProprietaRevitController
        /// </summary>
        public ProprietaRevitController() : base() { }

        /// <summary>
        /// Crea una ProprietaRevitController con nome del Tenant
        /// </summary>
        /// <param name="tenantName"></param>
        public ProprietaRevitController(String tenantName) : base(tenantName) { }

        /// <summary>
        /// Crea una ProprietaRevitController con contesto
        /// </summary>
        /// <param name="db"></param>
        public ProprietaRevitController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// Restituisce i dati dalla base dati
        /// </summary>
        /// <returns></returns>
        override public IQueryable<ProprietaRevit> GetRecords()
        {
            try
            {
                // Include makes each ProprietaRevit come with its ProprietaTipoAllacciamento and
                // that entity's Proprieta when the query runs. The query is deferred, and null is
                // returned only if building it throws.
                return db.ProprietaRevit.Include(x => x.ProprietaTipoAllacciamento.Proprieta).AsQueryable();
            }
            catch (Exception exc)
            {
                DataExchange.DataExchangeWriteLog dw = new DataExchange.DataExchangeWriteLog();
                dw.ErrorID = 5730;
                dw.ErrorMessage = exc.Message;
                dw.WriteLogEntry();

                return null;
            }
        }

        // POST: api/ProprietaRevit
        /// <summary>
        /// Con il metodo Post inserisco un nuovo record nella tabella ProprietaRevit
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        [ResponseType(typeof(ProprietaRevit))]
        [HttpPost]
        public IHttpActionResult PostProprietaRevit(Guid id, ProprietaRevit record)
        {
            try
            {
                // Model validation is the only guard before the insert. Related objects in the
                // body are attached in the Unchanged state and treated as existing rows, not
                // reloaded.
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }



                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Attach tracks the whole graph. Marking the record Added makes the next
                // SaveChanges insert only the record itself.
                db.Set<ProprietaRevit>().Attach(record);
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A save failure for an Id already present becomes 409 Conflict. Other
                    // failures go to the outer catch and a 500.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }

                db.SaveChanges();

                // Responds 201 with the DefaultApi location for the new Id and the record as body.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dw = new DataExchange.DataExchangeWriteLog();
                dw.ErrorID = 5731;
                dw.ErrorMessage = ex.Message;
                dw.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 5731);
            }
        }

        // PUT: api/ProprietaRevit/5
        /// <summary>
        /// Con il metodo Put memorizzo un record nella tabella ProprietaRevit
        /// </summary>
        /// <param name="id"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        [ResponseType(typeof(void))]
        [HttpPut]
        public IHttpActionResult PutProprietaRevit(Guid id, ProprietaRevit record)
        {
            try
            {
                // The route id must equal the body's Id, otherwise 400 is returned before db is
                // touched.
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                DbEntityEntry<ProprietaRevit> dbEntityEntry = db.Entry(record);
                // A detached incoming object is not tracked by the context. In that case the
                // stored entity with that Id is loaded and tracked instead, and if none exists the
                // action answers 404 and writes nothing.
                if (dbEntityEntry.State == EntityState.Detached)
                {
                    var objQuery = db.ProprietaRevit.Where(r => r.Id == id);
                    if (objQuery.Count() > 0)
                    {
                        dbEntityEntry = db.Entry(objQuery.First());
                    }
                    else
                        return NotFound();
                }
                // SetValues copies the incoming object's scalar properties onto the tracked
                // entity. Navigation properties in the body are not copied.
                dbEntityEntry.CurrentValues.SetValues(record);

                try
                {
                    db.SaveChanges();
                }
                catch (Exception excO)
                {
                    throw;
                }
                // Setting the state to Modified marks every property as changed, so the following
                // SaveChanges writes all columns of the row.
                dbEntityEntry.State = System.Data.Entity.EntityState.Modified;
                try
                {
                    db.SaveChanges();
                }
                catch (Exception exc)
                {
                    throw;
                }
                // Success returns 204 with no body, matching the void response type declared
                // above.
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                // Errors from either save, rethrown by the inner catches, end here and are
                // answered with status 500 and the error number.
                DataExchange.DataExchangeWriteLog dw = new DataExchange.DataExchangeWriteLog();
                dw.ErrorID = 5732;
                dw.ErrorMessage = ex.Message;
                dw.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 5732);
            }
        }

        /// <summary>
        /// Controlla se esiste un record nella tabella ProprietaRevit
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Counts rows with the given Id. A query failure is logged and returns false, so
                // in Post a failing save is then rethrown rather than reported as Conflict.
                return db.Set<ProprietaRevit>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dw = new DataExchange.DataExchangeWriteLog();
                dw.ErrorID = 5733;
                dw.ErrorMessage = ex.Message;
                dw.WriteLogEntry();

                return false;
            }
        }
    }
}
