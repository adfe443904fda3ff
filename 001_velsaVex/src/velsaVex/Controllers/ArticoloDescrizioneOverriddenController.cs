/*
 * Serves the database's ArticoliDescrizioneOverridden set through the generic ControllerBase. It
 * overrides the record query and the existence check, and adds post, put and quiet-delete entry
 * points that hand off to the base helpers. Each member wraps its work in a try/catch. On failure
 * it writes a DataExchangeWriteLog entry with its own error number, then returns null, false, an
 * HTTP 500 carrying that number, or nothing.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public class ArticoloDescrizioneOverriddenController : ControllerBase<ArticoloDescrizioneOverridden>
    {
        public ArticoloDescrizioneOverriddenController() { }
        public ArticoloDescrizioneOverriddenController(string tenantName) : base(tenantName) { }
        public ArticoloDescrizioneOverriddenController(IQuoteContext db) : base(db) { }

        public override IQueryable<ArticoloDescrizioneOverridden> GetRecords()
        {
            try { return db.ArticoliDescrizioneOverridden.AsQueryable(); }
            catch (Exception ex) { new DataExchange.DataExchangeWriteLog() { ErrorID = 2979, ErrorMessage = ex.Message }.WriteLogEntry(); return null; }
        }

        /// <summary>
        /// Only the record body is passed to _PostRecord; the id argument is not used here.
        /// </summary>
        public IHttpActionResult PostArticoloDescrizioneOverridden(Guid id, ArticoloDescrizioneOverridden record)
        {
            try { return _PostRecord(record); }
            catch (Exception ex) { new DataExchange.DataExchangeWriteLog() { ErrorID = 2980, ErrorMessage = ex.Message }.WriteLogEntry(); return Content(HttpStatusCode.InternalServerError, 2980); }
        }

        public IHttpActionResult PutArticoloDescrizioneOverridden(Guid id, ArticoloDescrizioneOverridden record)
        {
            try { return _PutRecord(id, record); }
            catch (Exception ex) { new DataExchange.DataExchangeWriteLog() { ErrorID = 2981, ErrorMessage = ex.Message }.WriteLogEntry(); return Content(HttpStatusCode.InternalServerError, 2981); }
        }

        protected override bool RecordExists(Guid id)
        {
            // Any count above zero means the record exists, so a duplicate Id still reads as true,
            // and a database error reads as absent.
            try { return db.Set<ArticoloDescrizioneOverridden>().Count(e => e.Id == id) > 0; }
            catch (Exception ex) { new DataExchange.DataExchangeWriteLog() { ErrorID = 2982, ErrorMessage = ex.Message }.WriteLogEntry(); return false; }
        }

        internal void DeleteRecordQuietly(Guid id_ArticoloDescrizioneOverridden)
        {
            // The result of DeleteRecord is discarded, so the caller gets no result; only thrown
            // exceptions are logged.
            try { var ret = DeleteRecord(id_ArticoloDescrizioneOverridden); }
            catch (Exception ex) { new DataExchange.DataExchangeWriteLog() { ErrorID = 2986, ErrorMessage = ex.Message }.WriteLogEntry(); }
        }
    }
}
