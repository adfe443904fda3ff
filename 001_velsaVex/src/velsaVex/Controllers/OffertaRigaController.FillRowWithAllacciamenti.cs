/*
 * Answers an HTTP GET with the AllacciamentoRigaOfferta records whose RigaOfferta has the given
 * id, each with its Allacciamento, Proprieta, StrValue and CadHandles data loaded in the same
 * query. On any exception it logs error 3121 and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        [Route("api/OffertaRiga/FillRowWithAllacciamenti/{OffertaRigaId}")]
        [HttpGet]
        public List<AllacciamentoRigaOfferta> FillRowWithAllacciamenti(Guid OffertaRigaId)
        {
            try
            {
                // The Include paths load nested descriptions with their languages, Type, Simboli
                // and each Proprieta's Um.Grandezza, so the returned entities already hold them.
                return db.AllacciamentiRigheOfferte
                    .Include(a => a.Allacciamento.Descrizioni.Select(d => d.RifLanguage))
                    .Include(a => a.Allacciamento.Type)
                    .Include(a => a.Allacciamento.Simboli)
                    .Include(a => a.Proprieta.Select(p => p.Proprieta.Descrizioni.Select(d => d.Lingua)))
                    .Include(a => a.Proprieta.Select(p => p.Proprieta.StrValue))
                    .Include(a => a.Proprieta.Select(p => p.StrValue.Descrizioni.Select(d => d.Lingua)))
                    .Include(a => a.Proprieta.Select(p => p.Proprieta.Um.Grandezza))
                    .Include(a => a.CadHandles)
                    .Include(r => r.RigaOfferta)
                    .Where(a => a.RigaOfferta.Id == OffertaRigaId)
                    .ToList();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3121, ErrorMessage = ex.Message }.WriteLogHostClosing();
                // A row with no matches yields an empty list, so null here signals only a failure.
                return null;
            }
        }
    }
}
