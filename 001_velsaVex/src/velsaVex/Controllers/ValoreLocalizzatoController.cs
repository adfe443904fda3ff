/*
 * Web API insert and update of localized values through the base class, with an exception logged
 * and answered as status 500 carrying the error id. Two helpers serve other code: a delete that
 * logs instead of throwing, and a lookup that loads a value with its descriptions and their
 * languages.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// ValoreLocalizzatoController - REST API per CRUD dei valori localizzati
    /// </summary>
    public partial class ValoreLocalizzatoController : ControllerBase<ValoreLocalizzato>
    {
        #region Constructor

        public ValoreLocalizzatoController() : base() { }

        public ValoreLocalizzatoController(String tenantName) : base(tenantName) { }

        public ValoreLocalizzatoController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostValoreLocalizzato(Guid id, ValoreLocalizzato record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                // 7201 marks a failed insert; the put below uses 7202 for a failed update.
                new DataExchangeWriteLog() { ErrorID = 7201, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7201);
            }
        }

        public IHttpActionResult PutValoreLocalizzato(Guid id, ValoreLocalizzato record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7202, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7202);
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// Deletes the value; a failure is logged, not thrown.
        /// </summary>
        internal void DeleteQuietly(Guid id)
        {
            try
            {
                // DeleteRecord's result is not returned, so only an exception reaches the log,
                // under 7203.
                DeleteRecord(id);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7203, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// The value with its descriptions and their languages; null when there is none.
        /// </summary>
        internal ValoreLocalizzato FindLocalizzatoById(Guid id)
        {
            // One query loads the value, its descriptions and each description's language.
            return db.ValoriLocalizzati.Include(v => v.Descrizioni.Select(d => d.Lingua)).FirstOrDefault(v => v.Id == id);
        }

        #endregion
    }
}
