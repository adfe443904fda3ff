/*
 * Serves checkout rows (RigaCheckout) through ControllerBase: a queryable source, create and
 * update actions, an existence check, and internal list and delete helpers. Each member catches
 * its own failures and logs them to DataExchangeWriteLog under its own error ID. It then returns
 * null, false, nothing, or an HTTP 500 whose body is that ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Data.Entity.Infrastructure;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public class RigaCheckoutController : ControllerBase<RigaCheckout>
    {
        public RigaCheckoutController() { }
        public RigaCheckoutController(string tenantName) : base(tenantName) { }
        public RigaCheckoutController(DAL.IQuoteContext db) : base(db) { }

        public override IQueryable<RigaCheckout> GetRecords()
        {
            try
            {
                // AsQueryable only builds the query, which runs when the caller enumerates it, so
                // errors raised then are not caught or logged here.
                return db.RigheCheckout.AsQueryable();
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog { ErrorID = 3467, ErrorMessage = ex.Message };
                log.WriteLogEntry();

                return null;
            }
        }

        public IHttpActionResult PostRigaCheckout(Guid id, RigaCheckout record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Attaching the record and then marking it Added makes the next SaveChanges insert
                // it as given, including its Id.
                db.Set<RigaCheckout>().Attach(record);
                db.Entry(record).State = System.Data.Entity.EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // If the failed insert's Id is already stored, the result is 409 Conflict. Any
                    // other failure is rethrown and ends as 500 with code 3468, and that includes
                    // a RecordExists lookup that itself fails and returns false.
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
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog { ErrorID = 3468, ErrorMessage = ex.Message };
                log.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3468);
            }
        }

        public IHttpActionResult PutRigaCheckout(Guid id, RigaCheckout record)
        {
            try
            {
                // A body whose Id differs from the route id gets 400 before anything is read or
                // logged.
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }
                var item = db.Entry(record);
                // A record built from the request is not tracked by the context. The stored row
                // with that id is loaded and tracked instead, or 404 is returned when no such row
                // exists.
                if (item.State == System.Data.Entity.EntityState.Detached)
                {
                    var model = db.RigheCheckout.Where(t => t.Id == id);
                    if (model.Count() != 0)
                        item = db.Entry(model.First());
                    else
                        return NotFound();
                }

                // Copies the incoming values onto the tracked entry, which the following
                // SaveChanges writes.
                item.CurrentValues.SetValues(record);
                // Save errors here are rethrown and end as 500 with code 3469.
                try
                {
                    db.SaveChanges();
                }
                catch { throw; }
                // The entry is then set to Unchanged. Errors from the next save are ignored, so
                // the caller still receives 204.
                item.State = System.Data.Entity.EntityState.Unchanged;
                try
                {
                    db.SaveChanges();
                }
                catch (Exception) { };
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog { ErrorID = 3469, ErrorMessage = ex.Message };
                log.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3469);
            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // A query failure is logged as 3470 and reported as false, the same result as an
                // absent row.
                return db.Set<RigaCheckout>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog { ErrorID = 3470, ErrorMessage = ex.Message };
                log.WriteLogEntry();

                return false;
            }
        }

        internal List<RigaCheckout> ListRigaCheckouts()
        {
            try
            {
                // A failure here is logged as 3471, and the caller receives null rather than an
                // empty list.
                return db.RigheCheckout.ToList();
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog { ErrorID = 3471, ErrorMessage = ex.Message };
                log.WriteLogEntry();

                return null;
            }
        }

        internal void DeleteRigaCheckout(Guid id)
        {
            try
            {
                // Any exception from DeleteRecord is logged as 3472 and not passed on, so the
                // caller cannot tell whether the row was deleted.
                DeleteRecord(id);
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog { ErrorID = 3472, ErrorMessage = ex.Message };
                log.WriteLogEntry();

            }
        }
    }
}
