/*
 * Exposes three HTTP GET routes on the offer-header controller. Two of them wrap a lookup helper
 * in Ok. On any exception, those two write a log entry with a fixed error number and answer 500
 * with that same number as the body, so a client's error can be matched to the log. The third
 * hands work to a background thread manager and returns its Guid at once.
 */
using System;
using System.Data.Entity;
using System.Net;
using System.Web.Http;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        [HttpGet]
        [Route("api/OffertaTestata/Checkin/{OffertaTestataId}/{UserId}/{Stato}")]
        public IHttpActionResult Checkin(Guid OffertaTestataId, Guid UserId, velsaVex.Models.Stato Stato)
        {
            try
            {
                return Ok(FindOffertaByStato(OffertaTestataId, UserId, Stato));
            }
            catch (Exception exc)
            {
                velsaVex.DataExchange.DataExchangeWriteLog errXp = new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ErrorID = 3192,
                    ErrorMessage = exc.Message,
                };
                errXp.WriteLogEntry();
                // The response body is only the numeric code; exc.Message reaches the log alone.
                return Content(HttpStatusCode.InternalServerError, 3192);
            }
        }

        [HttpGet]
        [Route("api/OffertaTestata/AnnullaCheckout/{OffertaTestataId}/{UserId}")]
        public IHttpActionResult AnnullaCheckout(Guid OffertaTestataId, Guid UserId)
        {
            try
            {
                return Ok(GetOffer(OffertaTestataId, UserId));
            }
            catch (Exception exc)
            {
                velsaVex.DataExchange.DataExchangeWriteLog errXp = new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ErrorID = 3193,
                    ErrorMessage = exc.Message,
                };
                errXp.WriteLogEntry();
                // Same pattern as Checkin, with 3193 both logged and returned.
                return Content(HttpStatusCode.InternalServerError, 3193);
            }
        }

        [HttpGet]
        [Route("api/OffertaTestata/RetrieveSimilarRowsInOffer/{OffertaTestataId}/{ZonaId}")]
        public Guid RetrieveSimilarRowsInOffer(Guid OffertaTestataId, Guid ZonaId)
        {
            try
            {
                ThreadManagerController threadManager = new ThreadManagerController(db.CurrentTenant?.Descrizione);

                // The work is named by the enum value's string and gets both ids as strings, with
                // this controller as the target.
                return threadManager.StartBackgroundMethod(db.CurrentTenant.Descrizione, ThreadManagerController.ThreadInfo.ThreadMethods.RetrieveSimilarRowsInOfferInternal.ToString(), this, new object[] { OffertaTestataId.ToString(), ZonaId.ToString() });
            }
            catch (Exception)
            {
                // Any failure yields Guid.Empty instead of an error status, and nothing is logged.
                // This includes a null CurrentTenant, which the unguarded access above turns into
                // an exception.
                return Guid.Empty;
            }
        }
    }
}
