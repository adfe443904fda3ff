using System;
using System.Collections.Generic;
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
    /// PrezzoListinoController - REST API per CRUD di PrezzoListino
    /// </summary>
    public class PrezzoListinoController : ControllerBase<PrezzoListino>
    {
        #region Constructor

        public PrezzoListinoController() : base() { }

        public PrezzoListinoController(String tenantName) : base(tenantName) { }

        public PrezzoListinoController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostPrezzoListino(Guid id, PrezzoListino record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7241, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7241);
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// The price of the article in the price list with the highest update version, leaving
        /// out cancelled prices; null when there is none.
        /// </summary>
        internal PrezzoListino GetLastPrezzoListinoByArticoloIdAndListinoId(Guid articoloId, Guid? listinoId)
        {
            return db.PrezziListini.Where(p => p.Articolo_Id == articoloId && p.Listino_Id == listinoId && p.Status != Stato.Cancellato)
                .OrderByDescending(p => p.LastUpdateVersion).FirstOrDefault();
        }

        #endregion
    }
}
