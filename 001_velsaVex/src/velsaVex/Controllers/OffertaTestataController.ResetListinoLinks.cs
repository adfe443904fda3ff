/*
 * Recomputes the cost price list and sale price list links of every line of one offer. Lines whose
 * article has a brand are loaded with their current links, then the offer's price-list entries are
 * loaded in Sort order. For each line, the first entry whose cost list has the article's brand is
 * chosen, and each of its two lists is linked only if it holds a price for that article.
 * Navigation references and their _Id fields are both set, then everything is saved in one call;
 * any exception is logged and not passed to the caller.
 */
using velsaVex.Models;
using velsaVex.DataExchange;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        internal void ResetListinoLinks(Guid offertaId)
        {
            try
            {
                DbSet<OffertaRiga> aOffertaRighe = db.OfferteRighe;

                // Lines without an article, or whose article has no brand, are filtered out here
                // and keep whatever links they already had.
                List<OffertaRiga> vOffertaTestataErrori = db.OfferteRighe
                                                            .Include(x => x.RifArticolo.RifBrand)
                                                            .Include(x => x.RifIdListinoCosto)
                                                            .Include(x => x.RifIdListino)
                                                            .Where(r => r.RifArticolo != null &&
                                                                        r.RifArticolo.RifBrand != null &&
                                                                        r.RifIdOfferta != null &&
                                                                        r.RifIdOfferta.Id == offertaId)
                                                            .ToList();

                // When the offer has no qualifying lines, the price-list entries are never queried
                // and nothing is saved.
                if(vOffertaTestataErrori != null && vOffertaTestataErrori.Count > 0)
                {
                    DbSet<ListinoOfferta> aListinoOfferta = db.ListiniOfferte;

                    // The Sort order decides ties. If two entries with Sort 1 and Sort 2 both
                    // carry a cost list for the same brand, FirstOrDefault below picks the Sort 1
                    // entry.
                    List<ListinoOfferta> vListinoOfferta = db.ListiniOfferte
                                                        .Include(x => x.ListinoCosto.RifIdBrand)
                                                        .Include(x => x.Listino.RifIdBrand)
                                                        .Where(r => r.Offerta != null && r.Offerta.Id == offertaId)
                                                        .OrderBy(x => x.Sort)
                                                        .ToList();

                    foreach (OffertaRiga vOffertaRiga in vOffertaTestataErrori)
                    {
                        // Only the cost list's brand is compared, so the sale list is taken from
                        // the same entry whatever brand that sale list has.
                        ListinoOfferta vListinoOffertaTmp = vListinoOfferta.Where(x => x.ListinoCosto != null && x.ListinoCosto.RifIdBrand == vOffertaRiga.RifArticolo.RifBrand).FirstOrDefault();
                        if(vListinoOffertaTmp != null)
                        {
                            if (vListinoOffertaTmp.ListinoCosto != null)
                            {
                                DbSet<PrezzoListino> aPrezzoListino = db.PrezziListini;
                                // A link survives only if a price row exists for this list and
                                // article; otherwise it is cleared. This costs one database query
                                // per line for each list.
                                if (aPrezzoListino.Where(x => x.Listino != null && 
                                                              x.Listino.Id == vListinoOffertaTmp.ListinoCosto.Id && 
                                                              x.Articolo != null && 
                                                              x.Articolo.Id == vOffertaRiga.RifArticolo.Id).Any())
                                {
                                    vOffertaRiga.RifIdListinoCosto = vListinoOffertaTmp.ListinoCosto;
                                }
                                else
                                {
                                    vOffertaRiga.RifIdListinoCosto = null;
                                }
                            }
                            else
                                vOffertaRiga.RifIdListinoCosto = null;

                            // The sale list is checked the same way as the cost list and
                            // independently of it, so a line can end up with just one of the two
                            // links.
                            if (vListinoOffertaTmp.Listino != null)
                            {
                                DbSet<PrezzoListino> aPrezzoListino = db.PrezziListini;
                                if (aPrezzoListino.Where(x => x.Listino != null &&
                                                              x.Listino.Id == vListinoOffertaTmp.Listino.Id &&
                                                              x.Articolo != null &&
                                                              x.Articolo.Id == vOffertaRiga.RifArticolo.Id).Any())
                                {
                                    vOffertaRiga.RifIdListino = vListinoOffertaTmp.Listino;
                                }
                                else
                                {
                                    vOffertaRiga.RifIdListino = null;
                                }
                            }
                            else
                                vOffertaRiga.RifIdListino = null;
                        }
                        else
                        {
                            // No entry matches the article's brand, so the line loses both links.
                            vOffertaRiga.RifIdListino = null;
                            vOffertaRiga.RifIdListinoCosto = null;
                        }

                        // The foreign key fields are kept in step with the references just set, so
                        // a cleared reference also writes a null id.
                        vOffertaRiga.RifIdListino_Id = vOffertaRiga.RifIdListino?.Id;
                        vOffertaRiga.RifIdListinoCosto_Id = vOffertaRiga.RifIdListinoCosto?.Id;

                    }

                    try
                    {
                        db.ChangeTracker.DetectChanges();
                        // All modified lines go to the database in this single save rather than
                        // one save per line.
                        db.SaveChanges();
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from loading, updating or saving the lines are logged under code 3911;
                // errors thrown by the save are rethrown by the inner block to reach this log.
                DataExchangeWriteLog vDataExchangeWriteLog = new DataExchangeWriteLog();
                vDataExchangeWriteLog.ErrorID = 3911;
                vDataExchangeWriteLog.ErrorMessage = ex.Message;
                // Execution continues after logging, so the caller returns normally even when
                // nothing was saved.
                vDataExchangeWriteLog.WriteLog();
            }
        }
    }
}
