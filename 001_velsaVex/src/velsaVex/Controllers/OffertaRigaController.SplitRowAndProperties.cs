/*
 * Exposes two GET endpoints for offer rows. One asks the split helper to divide a row into a given
 * number of parts and turns its boolean result into an HTTP status. The other returns the row's
 * property instances with related data loaded.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.Models;
using System.Collections.Generic;
using Newtonsoft.Json;
using velsaVex.DataExchange;
using System.Data.Entity.Migrations;
using iQuoteSQLiteManager;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        [Route("api/OffertaRiga/SplitRow/{OffertaRigaId}/{NumeroDivisioni}/{UserId}")]
        [HttpGet]
        public IHttpActionResult SplitRow(Guid OffertaRigaId, int NumeroDivisioni, Guid UserId)
        {
            // The helper gets null and 0 as its last two arguments. A false result becomes HTTP
            // 500 with body 3131, and true gives an empty 200.
            if (!SplitRigaQuantity(OffertaRigaId, NumeroDivisioni, UserId, null, 0))
                return Content(HttpStatusCode.InternalServerError, 3131);
            else
                return Ok();
        }

        [Route("api/OffertaRiga/FillRowWithProperties/{OffertaRigaId}")]
        [HttpGet]
        public List<ProprietaIstanzaRigaOfferta> FillRowWithProperties(Guid OffertaRigaId)
        {
            try
            {
                // The Include paths load each property's admissible values, descriptions with
                // languages, and unit along with the instances. The null test skips instances that
                // have no row.
                return db.ProprietaIstanzeRigheOfferte
                    .Include(p => p.Proprieta.ValoriAmmissibiliProprieta.Select(m => m.StrValue.Descrizioni.Select(o => o.Lingua)))
                    .Include(p => p.Proprieta.StrValue.Descrizioni)
                    .Include(p => p.Proprieta.Descrizioni)
                    .Include(p => p.Proprieta.Um)
                    .Where(p => p.RigaOfferta != null && p.RigaOfferta.Id == OffertaRigaId).ToList();
            }
            catch(Exception ex)
            {
                var log = new velsaVex.DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 3135,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                // When the query fails, the caller gets null instead of an error status, after
                // error 3135 is logged with the exception message.
                return null;
            }
        }
    }
}
