/*
 * Exposes a PUT endpoint on this partial controller that answers HTTP 501 for any row id. Any
 * exception raised in its body is logged under error code 3103 and returned as HTTP 500.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Http;
using System.Data.Entity.Core.Objects;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {

        /// <summary>
        /// The {OffertaRigaId} segment is bound by name to the Guid parameter.
        /// </summary>
        [Route("api/OffertaRiga/SplitRiga/{OffertaRigaId}")]
        [HttpPut]
        public IHttpActionResult SplitRiga(Guid OffertaRigaId)
        {
            try
            {
                return StatusCode(HttpStatusCode.NotImplemented);
            }
            catch (Exception ex)
            {
                (new DataExchangeWriteLog()
                {
                    ErrorID = 3103,
                    ErrorMessage = ex.Message
                }).WriteLogEntry();

                // The response body carries the same 3103 code that was written to the log.
                return Content(HttpStatusCode.InternalServerError, 3103);
            }
        }
                
    }
}
