/*
 * Serves Checkout records over Web API, working through the database context that the base
 * controller holds. Reads return either an unexecuted query or a materialized list. Writes insert
 * by attaching the incoming object and marking it Added, or update by copying the incoming values
 * onto the tracked row that has the same Id. Every method catches its own exceptions, writes a log
 * entry with its own error number, and then returns null, false, nothing, or a 500 carrying that
 * number.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Collections.Generic;

namespace velsaVex.Controllers
{
    public class CheckoutController : ControllerBase<Checkout>
    {

        /// <summary>
        /// Passes straight to the base constructor, which decides how the context is obtained.
        /// </summary>
        public CheckoutController()
            : base()
        { }

        /// <summary>
        /// Hands the tenant name to the base, which uses it to pick the context.
        /// </summary>
        public CheckoutController(string tenantName)
            : base(tenantName)
        { }

        /// <summary>
        /// Hands the given context to the base, so every query below runs against it.
        /// </summary>
        public CheckoutController(DAL.IQuoteContext db)
            : base(db)
        { }

        /// <summary>
        /// AsQueryable runs no SQL, so database errors usually appear when the caller enumerates
        /// the result, outside this try block. When this catch does run, callers get null.
        /// </summary>
        public override IQueryable<Checkout> GetRecords()
        {
            try
            {
                return db.Checkouts.AsQueryable();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3034,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Attaching and then setting the state to Added makes EF insert the record as sent,
        /// including the Id supplied by the client.
        /// </summary>
        public IHttpActionResult PostCheckout(Guid id, Checkout record)
        {
            try
            {
                if (!ModelState.IsValid) return BadRequest(ModelState);

                db.Set<Checkout>().Attach(record);        // Attach the client to the database context
                db.Entry(record).State = EntityState.Added;    // inserts the client passed as argument in the Post call

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)        // problems with concurrency handling...
                {
                    if (RecordExists(record.Id))
                        return Conflict();
                    else
                        throw;
                }

                db.SaveChanges();

                // Returns 201 with a Location header built from the DefaultApi route and the new
                // Id.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3035,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3035);
            }
        }
        public IHttpActionResult PutCheckout(Guid id, Checkout record)        // PUT A RECORD (updating an existing record)
        {
            try
            {
                // https://stackoverflow.com/questions/18432031/the-property-id-is-part-of-the-object-key-and-cannot-be-modified

                if (id != record.Id)
                    return BadRequest();

                if (!ModelState.IsValid) return BadRequest(ModelState);

                // If the incoming object is not tracked, the entry switches to the stored row with
                // this Id, or the call returns 404 when no such row exists. SetValues then copies
                // the incoming scalar values onto that tracked instance.
                var currentEntityEntry = db.Entry(record);
                if (currentEntityEntry.State == EntityState.Detached)
                {
                    var currentEntry = db.Checkouts.Where(p => p.Id == id);
                    if (currentEntry.Count() != 0)
                    {
                        currentEntityEntry = db.Entry(currentEntry.First());
                    }
                    else
                    {
                        return NotFound();
                    }
                }

                // Assign new values onto the handleable object (it can attach or detach them at its pleasure).
                currentEntityEntry.CurrentValues.SetValues(record);

                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    // l'errore viene registrato dal gestore esterno
                    throw;
                }
                // ...and then the object state is assigned.
                currentEntityEntry.State = EntityState.Modified;

                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    throw;
                }

                // On success the response is 204 with no body.
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3036,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3036);
            }
        }

        /// <summary>
        /// If the lookup fails, it logs 3037 and reports false. In PostCheckout that makes a
        /// DbUpdateException rethrow instead of returning Conflict.
        /// </summary>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                return db.Set<Checkout>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3037,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// An empty table gives an empty list, while a failure gives null.
        /// </summary>
        internal List<Checkout> GetAllCheckouts()
        {
            try
            {
                return db.Checkouts.ToList();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3038,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Exceptions from DeleteRecord are logged as 3039 and not rethrown, so the caller cannot
        /// tell whether the row was deleted.
        /// </summary>
        internal void DeleteCheckout(Guid id)
        {
            try
            {
                DeleteRecord(id);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3039,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
        }

    }

}
