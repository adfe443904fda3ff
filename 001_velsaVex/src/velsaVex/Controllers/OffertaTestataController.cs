/*
 * Handles offer header records through the generic controller base and turns deletion into
 * cancellation. SoftDelete loads the offer by id, marks it and each offer gathered by
 * CollectRevisedOffers as Cancellato, and saves them in one call. Failures are logged with a fixed
 * error id.
 */
using System;
using System.Linq;
using System.Web.Http;
using velsaVex.Models;
using DevExpress.Xpo;
using System.Transactions;
using System.Collections.Generic;
using System.Web.Http.Results;
using System.Net;
using System.Net.Http;
using System.Data;
using velsaVex.DataExchange;
using System.Data.SqlClient;
using System.Data.Entity;
using velsaVex.DAL;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Defaults to false, so CanSoftDelete reports true unless a caller sets this first.
        /// </summary>
        public bool IsHardDelete = false;
        public OffertaTestataController() : base() { }
        public OffertaTestataController(string tenantName)
       : base(tenantName)
        {
        }

        public OffertaTestataController(IQuoteContext db)
        : base(db)
        {

        }

        /// <summary>
        /// Static, so one list is shared by every instance of this controller in the process.
        /// </summary>
        private static List<Tuple<Guid, Guid>> checkoutLocks = new List<Tuple<Guid, Guid>>();

        public override bool CanSoftDelete()
        {
            try
            {
                return !IsHardDelete;
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog();
                log.ErrorID = 3140;
            
                log.ErrorMessage = ex.Message;
                            
                log.WriteLogEntry();
                return false;
            }

        }

        /// <summary>
        /// Delete record by Id (Record with Status change to CANCELLATO)
        /// </summary>
        protected  override IHttpActionResult SoftDelete(Guid id)
        {
            try
            {
                // FirstOrDefault yields null when no offer has this id, which the next check turns
                // into a 404.
                var i = db.OfferteTestata.Where(x=>x.Id == id).FirstOrDefault();

                if (i == null)
                {
                    return NotFound();
                }
                i.Status = Stato.Cancellato;


                var listaDocumenti = new List<OffertaTestata>();

                // The list is filled through the ref parameter, and every offer it collects gets
                // the same cancelled status below.
                CollectRevisedOffers(i.Id, ref listaDocumenti, true);

                foreach (var item in listaDocumenti)
                {
                    item.Status = Stato.Cancellato;
                }
                // One save writes the main offer and all collected offers together. If it throws,
                // the catch logs and returns 500.
                db.SaveChanges();


                return Ok<OffertaTestata>(i);
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog();
                log.ErrorID = 3141;

                log.ErrorMessage = ex.Message;

                log.WriteLogEntry();
                // The response body carries 3141, the same code written as ErrorID in the log.
                return Content(HttpStatusCode.InternalServerError, 3141);
            }
        }
    }
}
