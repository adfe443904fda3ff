/*
 * Serves the connection-type master data through a Web API controller built on the generic
 * ControllerBase, which supplies _PostRecord, _PutRecord and the db context. The write actions
 * delegate to those base helpers and turn any exception into a log entry plus an HTTP 500 whose
 * body is a numeric error code. The internal read methods log and return null on failure, and
 * RecordExists returns false. Each catch uses its own error ID from 3526 to 3530, so a log entry
 * points back to a single method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    /// <summary>
    /// TipoAllacciamentoController - REST API per CRUD anagrafica tipi allacciamenti
    /// </summary>
    public class TipoAllacciamentoController : ControllerBase<TipoAllacciamento>
    {
        #region Constructor

        /// <summary>
        /// The three constructors pass their argument unchanged to the matching base constructor;
        /// the IQuoteContext form lets a caller supply the data context directly.
        /// </summary>
        public TipoAllacciamentoController() : base() { }

        public TipoAllacciamentoController(String tenantName) : base(tenantName) { }

        public TipoAllacciamentoController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostTipoAllacciamento(Guid id, TipoAllacciamento record)
        {
            try
            {
                // The base helper handles validation and saving; only exceptions it lets escape
                // reach the catch below.
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3526, ErrorMessage = ex.Message }.WriteLogEntry();
                // The client receives status 500 with the bare code 3526 as its body, while the
                // exception text goes only to the log.
                return Content(HttpStatusCode.InternalServerError, 3526);
            }
        }

        public IHttpActionResult PutTipoAllacciamento(Guid id, TipoAllacciamento record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3527, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3527);
            }
        }

        #endregion

        #region Helper

        protected override Boolean RecordExists(Guid id)
        {
            try
            {
                // Any count above zero means the Id is present. A query failure is logged and
                // reported as not existing, so callers cannot tell an error from a missing record.
                return db.Set<TipoAllacciamento>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3528, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        #endregion

        #region Logic

        internal List<TipoAllacciamento> GetAll()
        {
            /*
            JSON STRINGA: GET: QUOTES_TENANT_NAME/api/TipoAllacciamento
            RITORNA: [{tipoallacciamento}, ..]
            [{
              "Descrizione": "Descrizione esempio",
              "Codice": "ESE",
              "Id": "7df86c3e-28bb-442b-8ba1-ef2b93e9daae"
            }]
            USO: Lista anagrafica TipiAllacciamento da scegliere a catalogo
           */
            try
            {
                // Loads the whole table and then sorts it in memory by Codice, so rows loaded as
                // ESE, ABC come back as ABC, ESE.
                List<TipoAllacciamento> TipiAllacciamenti = db.TipiAllacciamenti.ToList();
                if (TipiAllacciamenti != null)
                {
                    /* se presenti dati, li ordina per codice */
                    if (TipiAllacciamenti.Count > 0)
                    {
                        TipiAllacciamenti = TipiAllacciamenti.OrderBy(p => p.Codice).ToList();
                    }
                }
                return TipiAllacciamenti;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3529, ErrorMessage = ex.Message }.WriteLogEntry();
                // Null signals a failure, whereas an empty table yields an empty list, so callers
                // can tell the two apart.
                return null;
            }
        }

        internal TipoAllacciamento FindById(Guid Id)
        {
            /*
            JSON STRINGA: GET: QUOTES_TENANT_NAME/api/TipoAllacciamento?Id=7df86c3e-28bb-442b-8ba1-ef2b93e9daae
            RITORNA: {
               "Descrizione": "Descrizione esempio",
               "Codice": "ESE",
               "Id": "7df86c3e-28bb-442b-8ba1-ef2b93e9daae"
            }
            USO: Dettaglio anagrafica TipoAllacciamento in base a Id
           */
            try
            {
                // FirstOrDefault yields null when no row matches, and the catch also returns null,
                // so a null result means either not found or failed.
                return db.TipiAllacciamenti.Where(p => p.Id == Id).FirstOrDefault();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3530, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }
        #endregion 
    }
}
