/*
 * Exposes Web API actions for role-permission records (PermessoRuolo), handing insert, update,
 * delete and existence checks to the generic ControllerBase and adding one query that lists a
 * role's permissions. Each method wraps its work in try/catch. On an exception it writes the
 * exception message to DataExchangeWriteLog under a fixed numeric code (3331–3335), then returns a
 * fallback: a 500 response carrying the code, false, null, or nothing.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Collections.Generic;
using System.Data.Entity;

namespace velsaVex.Controllers
{
    public class PermessoRuoloController : ControllerBase<PermessoRuolo>
    {
        public PermessoRuoloController(): base()
        {
            
        }
        /// <summary>
        /// The constructors only forward their argument to the matching base constructor; this
        /// class keeps no state of its own.
        /// </summary>
        public PermessoRuoloController(string tenantName):base(tenantName) { }
        public PermessoRuoloController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// Inserisce un Permesso del Ruolo
        /// </summary>
        public IHttpActionResult PostPermessoUtenteOfferta(Guid id, PermessoRuolo record)
        {
            try
            {
                // Only the record reaches the base insert; the id parameter is not passed on.
                return base._PostRecord(record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3331;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3331);
            }
        }
        /// <summary>
        /// Modifica un Permesso del Ruolo
        /// </summary>
        public IHttpActionResult PutPermessoUtenteOfferta(Guid id, PermessoRuolo record)
        {
            try
            {
                // Unlike the insert, the update passes both the id and the record to the base.
                return base._PutRecord(id, record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3332;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3332);
            }
        }


        /// <summary>
        /// Cerca tra gli oggetti PermessoRuolo il record con l'Id specificato per vedere se esiste nel db
        /// </summary>
        /// <param name="id">Id del record di PermessoRuolo da vedere se esiste nel db</param>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Counting matching rows gives true when at least one row has this Id. A query
                // failure also yields false, after logging 3333, so a caller cannot tell a missing
                // row from an error.
                return db.Set<PermessoRuolo>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3333;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return false;
            }
        }

        internal List<PermessoRuolo> ListPermessiByRuolo(Guid idRuolo)
        {
            try
            {
                // The two Include calls load each row's Ruolo and Permesso in the same query. Rows
                // lacking either one are dropped, and the rest are sorted by Permesso.Descrizione.
                // A role with no permissions gives an empty list; null comes back only on failure.
                return (from c in db.PermessiRuoli
                        .Include(r => r.Ruolo)
                        .Include(r => r.Permesso)
                        where c.Permesso != null && c.Ruolo != null && c.Ruolo.Id == idRuolo
                        orderby c.Permesso.Descrizione
                        select c).ToList();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3334;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return null;
            }
        }

        internal void DeleteRecordLogged(Guid id)
        {
            try
            {
                // Exceptions from the base delete are logged under 3335 and then swallowed, so the
                // caller gets no sign that the delete failed.
                base.DeleteRecord(id);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3335, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }
    }
}
