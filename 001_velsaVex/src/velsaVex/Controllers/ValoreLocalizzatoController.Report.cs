/*
 * Returns the report labels in two sets, offer and legend, through one shared query on the start
 * of the base text. Each set takes the plain and the fixed prefix together, and a failure is
 * logged and answered with its own error id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// The labels the reports print: values whose base text is "#OFF-tag#" (offer) or "#GEN-tag#"
    /// (legend), each also in its fixed form "#FIX-OFF-tag#" / "#FIX-GEN-tag#".
    /// </summary>
    public partial class ValoreLocalizzatoController
    {
        internal IHttpActionResult RetrieveEtichetteForReport()
        {
            // 7204 marks a failed read of the offer labels, in both the log and the 500 reply.
            return RetrieveEtichette("#OFF-", "#FIX-OFF-", 7204);
        }

        internal IHttpActionResult RetrieveEtichetteForLegend()
        {
            return RetrieveEtichette("#GEN-", "#FIX-GEN-", 7205);
        }

        private IHttpActionResult RetrieveEtichette(string prefix, string fixedPrefix, int errorId)
        {
            try
            {
                // Both prefixes are needed: "#FIX-OFF-x#" does not start with "#OFF-", so one
                // StartsWith would miss the fixed form. Each description comes with its language.
                List<ValoreLocalizzato> etichette = db.ValoriLocalizzati.Include(v => v.Descrizioni.Select(d => d.Lingua))
                    .Where(v => v.DescrizioneBase.StartsWith(prefix) || v.DescrizioneBase.StartsWith(fixedPrefix)).ToList();
                return Ok(etichette);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = errorId, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, errorId);
            }
        }
    }
}
