/*
 * Serves POST and PUT requests for ProprietaIstanzaTestataOfferta records by handing them to the
 * base controller's _PostRecord and _PutRecord, and turns any exception into a logged error ID
 * plus a 500 response carrying that ID. It overrides RecordExists and adds internal helpers that
 * load or delete every property attached to one offer header, matched by TestataOfferta.Id.
 */
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public class ProprietaIstanzaTestataOffertaController : ControllerBase<ProprietaIstanzaTestataOfferta>
    {
        #region Constructors
        public ProprietaIstanzaTestataOffertaController() : base() { }
        public ProprietaIstanzaTestataOffertaController(string tenantName) : base(tenantName) { }
        public ProprietaIstanzaTestataOffertaController(IQuoteContext db) : base(db) { }
        #endregion

        #region POST
        public IHttpActionResult PostProprietaIstanzaTestataOfferta(Guid id, ProprietaIstanzaTestataOfferta record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                // Each action logs its own ErrorID and returns the same number as the 500 body, so
                // a client's code can be traced to its log entry.
                new DataExchangeWriteLog() { ErrorID = 3429, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3429);
            }
        }
        #endregion

        #region PUT
        public IHttpActionResult PutProprietaIstanzaTestataOfferta(Guid id, ProprietaIstanzaTestataOfferta record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3430, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3430);
            }
        }
        #endregion

        //*******************************************************************************************
        // Esiste il record?
        //*******************************************************************************************
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // A query failure is logged as 3432 and reported as false, so it cannot be told
                // apart from a missing record.
                return db.Set<ProprietaIstanzaTestataOfferta>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3432, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        #region internal digestione
        internal List<ProprietaIstanzaTestataOfferta> LoadByTestataOfferta(Guid istanzaTestataOffertaId)
        {
            try
            {
                // The includes let callers read the string values and the property's unit without
                // more queries. AsNoTracking means edits to the returned entities are not saved by
                // this context. No match gives an empty list, while a failure gives null.
                return db.ProprietaIstanzeTestateOfferte
                    .Include(t => t.StrValue)
                    .Include(t => t.Proprieta.StrValue)
                    .Include(t => t.Proprieta.Um)
                    .Where(t => t.TestataOfferta != null && t.TestataOfferta.Id == istanzaTestataOffertaId)
                    .AsNoTracking()
                    .ToList();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3431, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }
        internal void DeleteByTestataOfferta(Guid istanzaTestataOffertaId)
        {
            // ToList loads the matches before any removal. One SaveChanges then commits them all.
            // Exceptions here are not caught and reach the caller.
            foreach (var pa in db.ProprietaIstanzeTestateOfferte.Where(t => t.TestataOfferta != null && t.TestataOfferta.Id == istanzaTestataOffertaId).ToList())
                db.Set<ProprietaIstanzaTestataOfferta>().Remove(pa);
            db.SaveChanges();
        }

        #endregion
    }
}
