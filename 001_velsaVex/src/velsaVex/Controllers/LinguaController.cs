/*
 * Serves Lingua records over Web API and gives other code internal lookups by id, Lcid and default
 * flag. Updates go through _PutRecord, which checks the input, loads the tracked row, copies the
 * incoming values onto it and saves. PutLingua uses it for one record, and GenericPutElements uses
 * it for a batch inside one database transaction. Each non-constructor method catches exceptions
 * and logs its own numeric error code. It then answers 500 with that code, or returns null or
 * false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class LinguaController : ControllerBase<Lingua>
    {
        #region Construct

        /// <summary>
        /// The overloads pass nothing, a tenant name or a ready IQuoteContext to the base class,
        /// which provides the db context used throughout.
        /// </summary>
        public LinguaController() : base() { }
        public LinguaController(string tenantName) : base(tenantName) { }
        public LinguaController(velsaVex.DAL.IQuoteContext db) : base(db) { }

        #endregion
        #region Members
        // POST: api/Lingua
        public IHttpActionResult PostLingua(Guid id, Lingua record)
        {
            try
            {
                // Insertion is done entirely by the base class.
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorID = 3232;
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                // The 500 body carries the same code written to the log, so a client response can
                // be matched to its log entry.
                return Content(System.Net.HttpStatusCode.InternalServerError, 3232);
            }
        }

        // PUT: api/Lingua
        public IHttpActionResult PutLingua(Guid id, Lingua record)
        {
            try
            {
                // _PutRecord returns null for every failure it handles (invalid model, id
                // mismatch, missing row, logged exception), so all of these reach the client as
                // 404 rather than 500.
                Lingua element = _PutRecord(id, record);

                if (element == null)
                {
                    return NotFound();
                }

                return Ok(element);
            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorID = 3233;
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                return Content(System.Net.HttpStatusCode.InternalServerError, 3233);
            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // A query failure is logged as 3236 and reported as not existing, which makes a
                // concurrency conflict in _PutRecord return null instead of rethrowing.
                return db.Set<Lingua>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorID = 3236;
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                return false;
            }
        }

        [ActionName("GenericPutElements")]
        public IHttpActionResult GenericPutElements([FromBody] ObservableCollection<Lingua> Elements)
        {
            try
            {
                // Collects the saved entities in input order for the 201 response.
                ObservableCollection<Lingua> LocalRecords = new ObservableCollection<Lingua>();
                //update del record
                using (var transaction = db.Database.BeginTransaction())
                {
                    // A null collection throws here and ends as a 500 with code 3235.
                    foreach (Lingua record in Elements)
                    {
                        // Each element is saved with its own SaveChanges. One that fails stops the
                        // request, and the elements saved before it are rolled back.
                        Lingua saved = _PutRecord(record.Id, record);
                        if (saved == null)
                        {
                            return NotFound();
                        }
                        LocalRecords.Add(saved);
                    }
                    // Reached only after every element saved. An empty collection commits nothing
                    // and still yields 201 with an empty list.
                    transaction.Commit();
                }

                if (LocalRecords == null)
                {
                    return null;
                }

                // With null route values the Location header is built from the DefaultApi route
                // alone.
                return CreatedAtRoute("DefaultApi", null, LocalRecords);
            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorID = 3235;
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                return Content(System.Net.HttpStatusCode.InternalServerError, 3235);
            }
        }

        [Route("api/Lingua/GetUsedLanguages")]
        [HttpGet]
        public IQueryable<Lingua> GetUsedLanguages()
        {
            try
            {
                // No rows are read here. The query runs when the framework enumerates the result,
                // and AsNoTracking leaves the returned entities untracked by the context.
                return db.Lingue.AsNoTracking().AsQueryable();
                
            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorID = 3238;
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                return null;
            }

        }

        internal List<Lingua> GetDefaultLanguages()
        {
            try
            {
                // ToList runs the query inside the try. No default language gives an empty list,
                // while null means a logged error 3237.
                return db.Lingue.Where(l => l.ValoreDefault == true).ToList<Lingua>();

            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorID = 3237;
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                return null;
            }

        }

        internal Lingua GetLinguaById(Guid IdLingua)
        {
            try
            {
                // Null means either no matching id or a logged error 3239, and callers cannot tell
                // which.
                return db.Lingue.Where(l => l.Id == IdLingua).FirstOrDefault();

            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorID = 3239;
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                return null;
            }

        }

        internal Lingua GetLinguaByLcid(int Culture)
        {
            try
            {
                // If several rows share the Lcid, the first one the database returns is used.
                return db.Lingue.Where(l => l.Lcid == Culture).FirstOrDefault();

            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorID = 3241;
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                return null;
            }

        }

        private Lingua _PutRecord(Guid id, Lingua record)
        {
            try
            {
                // ModelState belongs to the whole request, so in a batch call one invalid binding
                // makes every element return null.
                if (!ModelState.IsValid)
                {
                    return null;
                }

                // For example, a call with id A and a record whose Id is B returns null without
                // touching the database.
                if (id != record.Id)
                {
                    return null;
                }

                // If no row has this id, Find yields null, and the Entry call then throws. The
                // outer catch logs that as 3234 and returns null.
                Lingua element = db.Set<Lingua>().Find(id);

                var entry = db.Entry(element);
                // Copies the record's property values by name onto the tracked entity.
                entry.CurrentValues.SetValues(record);
                // Marking the whole entity Modified makes SaveChanges write every mapped column,
                // not just those that changed.
                entry.State = EntityState.Modified;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateConcurrencyException)
                {
                    if (!RecordExists(id))
                    {
                        return null;
                    }
                    else
                    {
                        // The rethrown exception is caught by the outer handler below, logged as
                        // 3234, and turned into a null result.
                        throw;
                    }
                }

                return entry.Entity;
            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorID = 3234;
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                return null;
            }
        }

        #endregion
    }
}
