/*
 * Controller of the quantities, built on ControllerBase: create and update go through its shared
 * checks, and the list and delete helpers for internal callers add sorting by description and a
 * delete that logs its failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class GrandezzaController : ControllerBase<Grandezza>
    {
        #region Construct

        public GrandezzaController() : base() { }
        public GrandezzaController(string tenantName) : base(tenantName) { }
        public GrandezzaController(IQuoteContext db) : base(db) { }

        #endregion

        #region Members

        // POST: api/Grandezza
        public IHttpActionResult PostGrandezza(Guid id, Grandezza record)
        {
            return _PostRecord(record);
        }

        // PUT: api/Grandezza
        public IHttpActionResult PutGrandezza(Guid id, Grandezza record)
        {
            // _PutRecord answers BadRequest when id differs from the record's Id, and NotFound
            // when no such row exists.
            return _PutRecord(id, record);
        }

        /// <summary>
        /// The quantities ordered by description.
        /// </summary>
        internal List<Grandezza> GetSortedRecords()
        {
            return db.Grandezze.OrderBy(g => g.Descrizione).ToList();
        }

        /// <summary>
        /// Deletes the quantity; a failure (e.g. units of measure still using it) is logged, not thrown.
        /// </summary>
        internal IHttpActionResult DeleteRecordSafely(Guid id)
        {
            try
            {
                // CanSoftDelete is not overridden, so the row is removed, and a failure surfaces
                // from SaveChanges inside DeleteRecord.
                return DeleteRecord(id);
            }
            catch (Exception ex)
            {
                velsaVex.DataExchange.DataExchangeWriteLog LogW = new velsaVex.DataExchange.DataExchangeWriteLog();
                LogW.ErrorMessage = ex.Message;
                LogW.WriteLogEntry();

                // The log entry holds only the message, and the exception itself goes back in the
                // 500 answer.
                return InternalServerError(ex);
            }
        }

        #endregion
    }
}
