/*
 * Web API GET endpoint that returns the prices in one price list for the articles reached from a
 * navigation tree, plus the prices of those articles' accessories. It first builds an untracked
 * query of navigation nodes, then, if any exist, returns a deferred price query that embeds that
 * node query as a subquery. When no nodes match or an exception is thrown, it logs the error and
 * returns null.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class ListinoController : ControllerBase<Listino>
    {
        [HttpGet]
        [Route("api/Listino/GetPrezziListino/{RadiceNavigazioneId}/{NavigazioneId}/{ListinoId}")]
        public IQueryable<PrezzoListino> GetPrezziListino(Guid? RadiceNavigazioneId, Guid? NavigazioneId, Guid? ListinoId)
        {
            try
            {
                IQueryable<Navigazione> RadiceNavigazione = null;

                #region prendo le navigazioni di RadiceNavigazioneId o NavigazioneId
                // With no NavigazioneId, only the root's top-level nodes whose article has type
                // Articolo are taken. Otherwise the direct children of that node are taken, with
                // no article type filter.
                if (NavigazioneId == null)
                    RadiceNavigazione = db.Navigazioni.Include(n => n.Articolo).Include(n => n.Articolo.Accessori)
                                                             .AsNoTracking<Navigazione>().Where(n => n.RadiceNavigazione.Id == RadiceNavigazioneId &&
                                                                                                      n.Parent == null && n.Articolo != null && n.Articolo.Type == TipoArticolo.Articolo);
                else
                    RadiceNavigazione = db.Navigazioni.Include(n => n.Articolo).Include(n => n.Articolo.Accessori)
                                                             .AsNoTracking<Navigazione>().Where(n => n.RadiceNavigazione.Id == RadiceNavigazioneId &&
                                                                                                      n.Parent.Id == NavigazioneId);
                #endregion

                // Count() runs a database query now. The price query below runs only when the
                // caller enumerates it, so errors at that point are not caught here.
                if (RadiceNavigazione != null && RadiceNavigazione.Count() > 0)
                {
                    #region prendo i prezzi per quest'articolo nel listino e per i suoi accessori
                    // A price is kept if its article is a node's article or is referenced by one
                    // of those articles' accessories. It must also belong to ListinoId and not be
                    // marked Cancellato.
                    return db.PrezziListini.Include(p => p.Articolo)
                                               .Where(p => ((p.Listino.Id == ListinoId) &&
                                                            (RadiceNavigazione.Any(n => n.Articolo.Id == p.Articolo.Id) || RadiceNavigazione.Any(n => n.Articolo.Accessori.Any(a => a.RifAccessorio.Id == p.Articolo.Id)))) &&
                                                            p.Status != Stato.Cancellato)
                                               .AsNoTracking<PrezzoListino>();
                    #endregion
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                // The exception message is logged under a fixed error code before null is
                // returned.
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = 3252;
                dataExchangeWriteLog.ErrorMessage = e.Message;
                dataExchangeWriteLog.Write();
                return null;
            }
        }
    }
}
