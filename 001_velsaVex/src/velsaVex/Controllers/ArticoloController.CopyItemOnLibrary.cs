/*
 * Copies a library article into the navigation tree of a chosen header under the header's brand,
 * optionally including its accessories. The source article is loaded with a deep graph and cloned,
 * and the clone becomes a new top-level node appended to the tail of the header's root chain. The
 * article and node are saved inside a transaction, and the structure, tag, scenario and
 * configuration copies run before the commit. Every failure path returns Guid.Empty.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<velsaVex.Models.Articolo> 
    {
        /// <summary>
        /// All four inputs come from path segments, so Codice arrives as URL text and is decoded
        /// before any comparison; the result is the new article's id, or Guid.Empty when nothing
        /// was created.
        /// </summary>
        [HttpGet]
        [Route("api/Articolo/CopyItemOnLibrary/{ArticoloId}/{NavigazioneTestataId}/{CopiaAccessori}/{Codice}")]
        public Guid CopyItemOnLibrary(Guid ArticoloId, Guid NavigazioneTestataId, bool CopiaAccessori, string Codice)
        {
            Models.Articolo Articolo = null;
            Models.Articolo NewArticolo = null;
            Models.Navigazione NewNavigazione = null;
            Models.Navigazione ParentNavigazione = null;
            
            try
            {
                Models.NavigazioneTestata navigazioneTestata = null;

                // The decoded code is the one used for the duplicate check and for naming the
                // clone, so both agree on the same value.
                Codice = DecodeCodiceArticolo(Codice, true);
                // An all-zero id for either the article or the header stops the copy before any
                // query runs.
                if ((ArticoloId == null || ArticoloId == default(Guid)) ||
                    (NavigazioneTestataId == null || NavigazioneTestataId == default(Guid)))
                {
                    return Guid.Empty;
                }
                // Loads the source article in one query with its connections, properties,
                // descriptions, tags, connection configurations and blocks, and for each accessory
                // the same graph, so the clone and the later copies work on loaded data.
                Articolo = db.Articoli.Include(x => x.Allacciamenti.Select(y => y.Proprieta.Select(z => z.StrValue.Descrizioni))).
                                       Include(x => x.Allacciamenti.Select(y => y.Proprieta.Select(z => z.Proprieta))).
                                       Include(x => x.Allacciamenti.Select(y => y.Allacciamento.Type)).
                                       Include(x => x.Proprieta.Select(y => y.Proprieta)).
                                       Include(x => x.Proprieta.Select(y => y.StrValue.Descrizioni)).
                                       Include(x => x.RifFornitore).
                                       Include(x => x.RifBrand.Parent).
                                       Include(x => x.RefRevisione).
                                       Include(x => x.Descrizioni.Select(y => y.RifLanguage)).
                                       Include(x => x.Tags.Select(y => y.InformazioneTag)).
                                       Include(x => x.ConfigurazioniAllacciamento.Select(y => y.LoginUser)).
                                       Include(x => x.ConfigurazioniAllacciamento.Select(y => y.Workgroup)).
                                       Include(x => x.ConfigurazioniAllacciamento.Select(y => y.Dettaglio.Select(z => z.Allacciamento))).
                                       Include(x => x.ConfigurazioniAllacciamento.Select(y => y.Dettaglio.Select(z => z.Proprieta.Select(k => k.Proprieta)))).
                                       Include(x => x.ConfigurazioniAllacciamento.Select(y => y.Dettaglio.Select(z => z.Proprieta.Select(k => k.StrValue.Descrizioni)))).
                                       Include(x => x.Blocchi).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.RifBrand.Parent)).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.Allacciamenti.Select(z => z.Proprieta.Select(k => k.StrValue.Descrizioni)))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.Allacciamenti.Select(z => z.Proprieta.Select(k => k.Proprieta)))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.Allacciamenti.Select(z => z.Allacciamento.Type))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.Proprieta.Select(z => z.Proprieta))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.Proprieta.Select(z => z.StrValue.Descrizioni))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.RifFornitore)).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.RefRevisione)).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.Descrizioni.Select(z => z.RifLanguage))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.Tags.Select(z => z.InformazioneTag))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.ConfigurazioniAllacciamento.Select(z => z.LoginUser))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.ConfigurazioniAllacciamento.Select(z => z.Workgroup))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.ConfigurazioniAllacciamento.Select(z => z.Dettaglio.Select(k => k.Allacciamento)))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.ConfigurazioniAllacciamento.Select(z => z.Dettaglio.Select(k => k.Proprieta.Select(j => j.Proprieta))))).
                                       Include(x => x.Accessori.Select(y => y.RifAccessorio.ConfigurazioniAllacciamento.Select(z => z.Dettaglio.Select(k => k.Proprieta.Select(j => j.StrValue.Descrizioni))))).
                                       Include(x => x.Blocchi).
                                       Where(x => x.Id == ArticoloId).FirstOrDefault();
                // Only the header's Brand is needed: its id drives the duplicate check and the
                // brand itself goes to the clone. A header or article id that matches nothing
                // makes a following member access throw, which lands in the outer catch.
                navigazioneTestata = db.NavigazioniTestate.Include(x => x.Brand).Where(x => x.Id == NavigazioneTestataId).FirstOrDefault();
                // Any existing article with this code under the header's brand blocks the copy,
                // and the method returns before anything is created.
                if (FindArticoloByCodeAndBrand(Codice, navigazioneTestata.Brand.Id) != null)
                {
                    return Guid.Empty;
                }
                // If the requested code equals the source code ignoring case, the source's casing
                // is kept; for example, source "AB-1" and request "ab-1" give "AB-1", while
                // request "AB-2" gives "AB-2".
                NewArticolo = Articolo.Clone(CopiaAccessori, Articolo.Codice.Equals(Codice, StringComparison.OrdinalIgnoreCase) ? Articolo.Codice : Codice, db.CurrentTenant.Descrizione, navigazioneTestata.Brand);
                // The same case-insensitive rule is applied to the code Clone produced, so the
                // clone ends with the requested code unless its code already matches it ignoring
                // case.
                NewArticolo.Codice = NewArticolo.Codice.Equals(Codice, StringComparison.OrdinalIgnoreCase) ? NewArticolo.Codice : Codice;
                // The new node belongs to the header's tree with no parent and no successor, which
                // makes it the new last top-level entry.
                NewNavigazione = new Navigazione();
                NewNavigazione.Id = Guid.NewGuid();
                NewNavigazione.RadiceNavigazione = navigazioneTestata;
                NewNavigazione.Articolo = NewArticolo;
                NewNavigazione.Parent = null;
                NewNavigazione.Next = null;
                // Top-level nodes of a header form a chain linked through Next, so the node with
                // no parent and no Next is the current tail.
                ParentNavigazione = db.Navigazioni.Where(x => x.RadiceNavigazione != null
                                                              && x.RadiceNavigazione.Id == navigazioneTestata.Id
                                                              && x.Next == null
                                                              && x.Parent == null).FirstOrDefault();
                // With no tail found, the header has no top-level nodes yet and the new node
                // becomes the first one.
                if (ParentNavigazione != null)
                {
                    // Only the tracked tail is changed here; the new link is written by the
                    // SaveChanges inside the transaction.
                    ParentNavigazione.Next = NewNavigazione;
                }
                // The article, the node, the tail's updated link and the later copies share this
                // transaction, so none of them persist unless Commit is reached.
                using (var transaction = db.Database.BeginTransaction())
                {
                    try
                    {
                        db.Navigazioni.Add(NewNavigazione);
                        db.Articoli.Add(NewArticolo);
                        db.SaveChanges();
                    }
                    catch (Exception Ex)
                    {
                        // A failed save leaves without committing and without logging, so
                        // disposing the transaction discards the partial insert.
                        return Guid.Empty;
                    }
                    // These copies run only after the article has been saved. A failure in any of them
                    // reaches the outer catch and returns empty, and the uncommitted article and
                    // navigation node are rolled back.
                    CopyStructureFromOutside(NewArticolo, Articolo);
                    CopyTagFromOutside(NewArticolo, Articolo);
                    CopyScenariFromOutside(NewArticolo, Articolo);
                    CopyConfigurazioniFromOutside(NewArticolo, Articolo);
                    // Committing only after all four copies succeed keeps a half-copied article
                    // out of the library.
                    transaction.Commit();
                    return NewArticolo.Id;
                }
            }
            catch (Exception Ex)
            {
                // Errors here are logged with a fixed error id and only the exception message
                // before the empty id is returned.
                DataExchangeWriteLog DataExchangeWriteLog = new DataExchangeWriteLog
                {
                    ErrorID = 2971,
                    ErrorMessage = Ex.Message,
                };
                DataExchangeWriteLog.WriteLog();
                return Guid.Empty;
            }
        }
    }
}
