/*
 * Copies an article into the navigation tree of a given header over HTTP GET, optionally with its
 * accessories, and returns true only when the whole copy commits. It loads the source article with
 * a deep eager-load, rejects the copy if the target code already exists for the header's brand,
 * then clones it under that brand. The clone is appended as the new tail of the header's
 * root-level chain. Article and node are saved inside a transaction, and the price, revision,
 * extranet and endpoint copy helpers run before the commit. Every exception is written to the log
 * table and reported as false.
 */
using System;
using System.Data.Entity;
using System.Drawing.Imaging;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        /// <summary>
        /// All four arguments travel as route segments, so the code string arrives URL-shaped and
        /// must be decoded before it is compared.
        /// </summary>
        [Obsolete("Use CopyItemOnLibrary instead")]
        [Route("api/Articolo/CopiaArticoloInLibreria/{ArticoloId}/{NavigazioneTestataId}/{CopiaAccessori}/{Codice}")]
        [HttpGet]
        public bool CopiaArticoloInLibreria(Guid ArticoloId, Guid NavigazioneTestataId, bool CopiaAccessori, string Codice)
        {
            try
            {
                // Every later comparison and duplicate check uses this decoded value, not the raw
                // segment.
                Codice = DecodeCodiceArticolo(Codice, true);
                
                // Empty ids are refused before any query runs.
                if (ArticoloId == Guid.Empty || NavigazioneTestataId == Guid.Empty)
                    return false;

                // The source article and each accessory get the same graph in one query:
                // descriptions, properties with their string values, connections, connection
                // configurations and tags. If the id matches nothing, articolo is null, and its
                // first use at the clone step throws into the outer catch, which returns false.
                Articolo articolo = db.Articoli
                                    .Include(o => o.Allacciamenti.Select(p => p.Proprieta.Select(q => q.StrValue.Descrizioni)))
                                    .Include(o => o.Allacciamenti.Select(p => p.Proprieta.Select(q => q.Proprieta)))
                                    .Include(o => o.Allacciamenti.Select(p => p.Allacciamento.Type))
                                    .Include(o => o.Proprieta.Select(p => p.Proprieta))
                                    .Include(o => o.Proprieta.Select(p => p.StrValue.Descrizioni))
                                    .Include(o => o.RifFornitore)
                                    .Include(o => o.RifBrand.Parent)
                                    .Include(o => o.RefRevisione)
                                    .Include(o => o.Descrizioni.Select(p => p.RifLanguage))
                                    .Include(o => o.Tags.Select(p => p.InformazioneTag))
                                    .Include(o => o.ConfigurazioniAllacciamento.Select(p => p.LoginUser))
                                    .Include(o => o.ConfigurazioniAllacciamento.Select(p => p.Workgroup))
                                    .Include(o => o.ConfigurazioniAllacciamento.Select(p => p.Dettaglio.Select(q => q.Allacciamento)))
                                    .Include(o => o.ConfigurazioniAllacciamento.Select(p => p.Dettaglio.Select(q => q.Proprieta.Select(r => r.Proprieta))))
                                    .Include(o => o.ConfigurazioniAllacciamento.Select(p => p.Dettaglio.Select(q => q.Proprieta.Select(r => r.StrValue.Descrizioni))))
                                    .Include(o=>o.Blocchi)
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.RifBrand.Parent))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.Allacciamenti.Select(q => q.Proprieta.Select(w => w.StrValue.Descrizioni))))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.Allacciamenti.Select(q => q.Allacciamento.Type)))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.Allacciamenti.Select(q => q.Proprieta.Select(w => w.Proprieta))))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.Proprieta.Select(q => q.Proprieta)))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.Proprieta.Select(q => q.StrValue.Descrizioni)))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.RifFornitore))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.RefRevisione))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.Descrizioni.Select(q => q.RifLanguage)))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.Tags.Select(q => q.InformazioneTag)))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.ConfigurazioniAllacciamento.Select(q => q.LoginUser)))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.ConfigurazioniAllacciamento.Select(q => q.Workgroup)))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.ConfigurazioniAllacciamento.Select(q => q.Dettaglio.Select(r => r.Allacciamento))))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.ConfigurazioniAllacciamento.Select(q => q.Dettaglio.Select(r => r.Proprieta.Select(s => s.Proprieta)))))
                                    .Include(o => o.Accessori.Select(p => p.RifAccessorio.ConfigurazioniAllacciamento.Select(q => q.Dettaglio.Select(r => r.Proprieta.Select(s => s.StrValue.Descrizioni)))))
                                    .Include(o => o.Blocchi)
                                    .FirstOrDefault(a => a.Id == ArticoloId);
                
                // A header id that matches nothing leaves testata null, and the brand lookup on
                // the next line then fails into the outer catch.
                NavigazioneTestata testata = db.NavigazioniTestate.Include(o=>o.Brand).FirstOrDefault(a => a.Id == NavigazioneTestataId);

                // A code that already belongs to an article of the target brand blocks the copy,
                // so a brand never gets two articles with the same code.
                if (db.Articoli.FirstOrDefault(a => a.Codice == Codice && a.RifBrand.Id == testata.Brand.Id) != null)
                    return false;
                else
                {
                    // A requested code equal to the source code ignoring case keeps the source's
                    // casing. For example, source "AB12" with request "ab12" passes "AB12" to
                    // Clone, while request "XY9" passes "XY9".
                    Articolo nuovoArticolo = articolo.Clone(CopiaAccessori, articolo.Codice.Equals(Codice, StringComparison.OrdinalIgnoreCase) ? articolo.Codice : Codice, db.CurrentTenant.Descrizione, testata.Brand);
                    // The same case-insensitive rule is applied again to whatever code Clone set,
                    // so the saved code always matches Codice ignoring case.
                    nuovoArticolo.Codice = nuovoArticolo.Codice.Equals(Codice, StringComparison.OrdinalIgnoreCase) ? nuovoArticolo.Codice : Codice;

                    // With no parent and no next, the new node is a root-level tail of the
                    // header's chain.
                    Navigazione nuovaNavigazione = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = testata,
                        Articolo = nuovoArticolo,
                        Parent = null,
                        Next = null,
                    };

                    
                    //Imposto il collegamento al nuova navigazione
                    Navigazione ultimaNavigazione = db.Navigazioni.Where(o => o.RadiceNavigazione != null && o.RadiceNavigazione.Id == testata.Id &&
                            o.Next == null && o.Parent == null
                        ).FirstOrDefault();

                    // On an empty chain the new node simply becomes the first one. Otherwise the
                    // tracked former tail now points to it, and that change is saved by the same
                    // SaveChanges below.
                    if(ultimaNavigazione != null) 
                        ultimaNavigazione.Next = nuovaNavigazione;
                    
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        //Salvo il nuovo articolo nel database
                        try
                        {
                            // One SaveChanges writes the node, the article and the former tail's
                            // Next link together.
                            db.Navigazioni.Add(nuovaNavigazione);
                            db.Articoli.Add(nuovoArticolo);
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            // Leaving here disposes the transaction without a commit, so nothing
                            // from this call is kept.
                            return false;
                        }

                        // These copies run only after the save succeeds, so the new article already
                        // exists. A failure from here on reaches the outer catch and returns false,
                        // and the uncommitted article and its node are rolled back.
                        CopyReplicaPrezzi(nuovoArticolo, articolo);
                        
                        CopyOptioneRevisioni(nuovoArticolo, articolo);

                        CopyExtranetSettings(nuovoArticolo, articolo);

                        CopyEndpoints(nuovoArticolo, articolo);

                        // The commit is reached only after all four helpers return, so a partial
                        // copy is never kept.
                        transaction.Commit();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is logged under the same fixed id, with the exception message
                // only.
                DataExchangeWriteLog dl = new DataExchangeWriteLog();
                dl.ErrorID = 2971;
                dl.ErrorMessage = ex.Message;
                dl.WriteLogInTable();
                // Callers get the same false for a logged exception as for empty ids, a duplicate
                // code or a failed save, so they cannot tell these causes apart.
                return false;
            }
        }
    }
}
