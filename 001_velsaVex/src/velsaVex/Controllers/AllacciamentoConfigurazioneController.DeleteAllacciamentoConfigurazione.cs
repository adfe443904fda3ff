/*
 * Deletes one configuration together with its detail rows, their property rows and the localized
 * values owned by string properties, deepest level first, through controllers bound to the current
 * tenant. Any exception is logged with a fixed error code and reported as false instead of being
 * thrown.
 */
using velsaVex.Models;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class AllacciamentoConfigurazioneController : ControllerBase<AllacciamentoConfigurazione>
    {
        [HttpGet, Route("api/allacciamentoconfigurazione/DeleteAllacciamentoConfigurazione/{id}")]
        [ResponseType(typeof(bool))]
        public bool DeleteAllacciamentoConfigurazione(Guid id)
        {
            try
            {
                // Each child controller gets the same tenant description as this controller's
                // context, so child deletions hit the same tenant's data.
                var proprietaIstanzaAllacciamentoConfigurazioneDettaglioController = new ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController(db.CurrentTenant?.Descrizione);
                var valoreLocalizzatoController = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);
                var allacciamentoConfigurazioneDettaglioController = new AllacciamentoConfigurazioneDettaglioController(db.CurrentTenant?.Descrizione);

                // One query eagerly loads details, properties and their string values; since
                // nothing is tracked, deletion goes by Id through the controllers.
                var MyAllacciamentoConfigurazione = db.AllacciamentoConfigurazioni.Include(y => y.Dettaglio.Select(z => z.Proprieta.Select(w => w.StrValue))).AsNoTracking().Where(q => q.Id == id).FirstOrDefault();
                if (MyAllacciamentoConfigurazione != null)
                {
                    foreach (var dettaglio in MyAllacciamentoConfigurazione.Dettaglio)
                    {
                        foreach (var proprieta in dettaglio.Proprieta)
                        {
                            // Children go before their owners: each property before its detail,
                            // and all details before the configuration itself.
                            proprietaIstanzaAllacciamentoConfigurazioneDettaglioController.DeleteRecord(proprieta.Id);

                            // Only string properties own a localized value; for
                            // other types StrValue is not deleted.
                            if (proprieta.ValueType == ValueTypes.TypeString)
                            {
                                valoreLocalizzatoController.DeleteRecord(proprieta.StrValue.Id);
                            }
                        }

                        allacciamentoConfigurazioneDettaglioController.DeleteRecord(dettaglio.Id);
                    }
                }
                // This runs even when no configuration was found.
                DeleteRecord(id);
                return true;
            }
            catch (Exception ex)
            {
                // An exception stops the remaining deletions; those already done stay done.
                DataExchange.DataExchangeWriteLog MyWrite = new DataExchange.DataExchangeWriteLog();
                MyWrite.ErrorID = 5253;
                MyWrite.ErrorMessage = ex.Message;
                MyWrite.Write();
                return false;
            }
        }
    }
}
