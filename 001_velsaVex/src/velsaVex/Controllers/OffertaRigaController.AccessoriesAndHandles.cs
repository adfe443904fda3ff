/*
 * Two GET endpoints for offer rows. The first loads an article's non-deleted accessory links and
 * reads all their price-list entries in one query. It sets each link's sale price and cost, drops
 * links that have neither, and attaches descriptions in the requested language. The second returns
 * the first non-deleted connection whose CAD handles match a handle and CAD type. Both log any
 * exception under a numeric error ID and return null.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    /// <seealso cref="velsaVex.Controllers.ControllerBase&lt;velsaVex.Models.OffertaRiga&gt;" />
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        [HttpGet]
        [Route("api/OffertaRiga/FillRowWithAccessoriCompatibili/{ArticoloId}/{LinguaId}/{ListinoCostoId}/{ListinoVenditaId}")]
        public IQueryable<ArticoloLegameAccessorio> FillRowWithAccessoriCompatibili(Guid ArticoloId, Guid LinguaId, Guid? ListinoCostoId, Guid? ListinoVenditaId)
        {
            try
            {
                // ToList materializes the links, so the later price lookups and the loop run
                // against memory rather than the database.
                var listaAccessori = db.ArticoliLegamiAccessori.AsNoTracking().Include(x => x.RifAccessorio).Where(x => x.RifArticolo.Id == ArticoloId && x.Status != Stato.Cancellato).ToList();
                var idAccessori = listaAccessori.Select(x => x.RifAccessorio_Id);
                // Prendo il collection dei prezzi solo una volta, poi uso lo stesso collection per evitare di creare moltissime connessioni
                var collectionPrezzi = db.PrezziListini.AsNoTracking().Where(x => idAccessori.Contains(x.Articolo_Id) && ((ListinoCostoId != null && x.Listino_Id == ListinoCostoId) || (ListinoVenditaId != null && x.Listino_Id == ListinoVenditaId)) && x.Status != Stato.Cancellato).ToList();

                List<ArticoloLegameAccessorio> resultList = new List<ArticoloLegameAccessorio>();
                foreach (var accessorio in listaAccessori)
                {
                    // Sale price comes from the entry on ListinoVenditaId and cost from the entry
                    // on ListinoCostoId; when several entries match, the first one read wins.
                    accessorio.PrezzoCorrente = collectionPrezzi.FirstOrDefault(x => x.Articolo_Id == accessorio.RifAccessorio_Id && x.Listino_Id == ListinoVenditaId)?.Prezzo;
                    accessorio.CostoCorrente = collectionPrezzi.FirstOrDefault(x => x.Articolo_Id == accessorio.RifAccessorio_Id && x.Listino_Id == ListinoCostoId)?.Prezzo;
                    // Example: an accessory with a sale entry of 12.5 and no cost entry keeps
                    // PrezzoCorrente 12.5 and gets CostoCorrente 0, while one with neither entry
                    // is left out of the result.
                    if (accessorio.PrezzoCorrente == null && accessorio.CostoCorrente == null)
                        continue;

                    accessorio.PrezzoCorrente = accessorio.PrezzoCorrente ?? 0;
                    accessorio.CostoCorrente = accessorio.CostoCorrente ?? 0;

                    // Any loaded descriptions are replaced by those for LinguaId alone, using the
                    // same context.
                    accessorio.RifAccessorio.Descrizioni = new List<ArticoloDescrizione>();
                    accessorio.RifAccessorio.Descrizioni.AddRange(ArticoloDescrizioneController.GetByArticoloAndLanguage(accessorio.RifAccessorio_Id.Value, LinguaId, false, db, true));
                    accessorio.RifAccessorio.Replacement = null;

                    resultList.Add(accessorio);
                }

                // The list is already in memory, so further query operators applied by the caller
                // run in memory, not as SQL.
                return resultList.AsQueryable();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lwLog = new DataExchangeWriteLog() { ErrorID = 3122, ErrorMessage = ex.Message };
                lwLog.WriteToConsoleAndDataBase();

                return null;
            }
        }

        [HttpGet]
        [Route("api/OffertaRiga/GetAllacciamentoFromHandle/{Handle}/{CadType}")]
        public AllacciamentoRigaOfferta GetAllacciamentoFromHandle(string Handle, TipoCad CadType)
        {
            try
            {
                return db.AllacciamentiRigheOfferte
                    .Include(x => x.Allacciamento)
                    .Include(x => x.RigaOfferta)
                    .FirstOrDefault(x => x.Status != Stato.Cancellato && x.CadHandles.Any(y => y.Status != Stato.Cancellato && (int)y.HandleType == (int)CadType && y.Handle == Handle));
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lwLog = new DataExchangeWriteLog() { ErrorID = 5906, ErrorMessage = ex.Message };
                lwLog.WriteToConsoleAndDataBase();

                return null;
            }
        }
    }
}
