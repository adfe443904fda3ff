/*
 * Web API POST action that loads, for the offer row ids in the request body, the records linking
 * connections to offer rows, eagerly pulling in their related data, and returns them for export;
 * any exception is logged with a fixed error code and the action returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Controller WEB API dedicato alla gestione dei rami offerta
    /// </summary>
    public partial class OffertaRigaController : ControllerBase<Models.OffertaRiga>
    {
        /// <summary>
        /// The body is a JSON array of row Guids; an empty array matches nothing and yields an
        /// empty list, and repeated ids do not repeat results, since the filter only tests
        /// membership.
        /// </summary>
        [HttpPost]
        [Route("api/OffertaRiga/FillRowsWithAllacciamentiForExport/")]
        public List<AllacciamentoRigaOfferta> FillRowsWithAllacciamentiForExport([FromBody] List<Guid> righeId)
        {
            // Every related entity the export reads is loaded through Include here, with nested
            // Select paths reaching collections such as property values, their language
            // descriptions and the unit's quantity.
            try {
                //use .AsNoTracking() to include loading to calc without mess of lazy loading or other caching mecanism
                var all = db.AllacciamentiRigheOfferte.AsNoTracking()
                    .Include(a=>a.Allacciamento.Descrizioni.Select(d=>d.RifLanguage))
                    .Include(a => a.Allacciamento.Type)
                    .Include(a => a.Allacciamento.Simboli)
                    .Include(a => a.Proprieta.Select(p => p.StrValue))
                    .Include(a => a.Proprieta.Select(p => p.Proprieta.StrValue))
                    .Include(a => a.Proprieta.Select(p => p.StrValue.Descrizioni.Select(l => l.Lingua)))
                    .Include(a => a.Proprieta.Select(p => p.Proprieta.Um.Grandezza))
                    .Include(a => a.RigaOfferta)
                    .Where(a => righeId.Contains(a.RigaOfferta.Id))
                    .ToList();
                return all;
            } catch (Exception ex)
            {
                // Only the exception message is logged, under code 5861, so the stack trace is
                // lost.
                velsaVex.DataExchange.DataExchangeWriteLog err = new DataExchangeWriteLog { ErrorID = 5861, ErrorMessage = ex.Message };
                err.WriteLog();
                // The response carries null instead of an error status, so callers must check for
                // a null body.
                return null;
            }
        }
    }
}
