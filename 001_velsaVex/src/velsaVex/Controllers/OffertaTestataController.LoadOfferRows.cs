/*
 * Loads the quote rows (OffertaRiga) of one offer from the Entity Framework context db. Related
 * article, brand, price list, currency, language and description data are eagerly included, and
 * the CAD handles and connections (allacciamenti) can be loaded too, each connection with its own
 * handles. The row filter depends on whether a parent row id is given, whether loading is
 * recursive, and whether a project folder is given; with a folder, each row must also match it in
 * the project file column for the CAD type. Related data is fetched in one batched query per kind
 * for all rows of a level and attached in memory by row id. Results are appended to the caller's
 * list, and with a parent id the method calls itself once per child to walk down the tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Net.Http;

using Newtonsoft.Json;


using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Appends the matching quote rows to inoutDatiRiga and never clears it, so the caller owns
        /// the list and may pass one that already holds rows. With a parent row and
        /// inCaricaRicorsiva set, it descends depth-first through the child rows. Any exception is
        /// logged and passed on to the caller, which must not use the partial list.
        /// </summary>
        internal void LoadOfferRows(Guid? inIdRigaPadre, string inOfferFolder, TipoCad inCadApplication, Guid inIdOfferta, 
            bool inCaricaRicorsiva, bool inCaricaAllacciamenti, bool inCaricaCadHandles,
            bool inTracciaEntita, ref List<OffertaRiga> inoutDatiRiga, bool inEscludiRigaPadre=false, bool inCaricaRigheSuccessive=false)
        {
            try
            {
                #region Caricamento righe con tutti i dettagli

                IQueryable<OffertaRiga> qRow = db.OfferteRighe
                    .Include(row => row.RifArticolo.RifBrand.Parent)
                    .Include(row => row.RifIdOfferta)
                    .Include(row => row.RifFornitore)
                    .Include(row => row.Parent)
                    .Include(row => row.RifIdListino.Valuta)
                    .Include(row => row.RifIdListinoCosto.Valuta)
                    .Include(row => row.RifLinguaDescrizioneBreve)
                    .Include(row => row.RifLinguaDescrizioneCompleta)
                    .Include(row => row.DescrizBreve_Informazione.Descrizione.Descrizioni.Select(x => x.Lingua));

                if (inCaricaRigheSuccessive)
                {
                    // Next is included only on request, and recursive calls pass false, so rows
                    // below the first level never get it.
                    qRow = qRow.Include(row => row.Next);
                }

                if (!inTracciaEntita)
                {
                    // Untracked entities are not attached to the context, so edits to them are not
                    // picked up by SaveChanges. Recursive calls always pass true, so only the
                    // first level can come back untracked.
                    qRow = qRow.AsNoTracking();
                }

                #region Caricamento righe in base ai parametri di partenza

                // Without a folder, rows are filtered by offer, parent and status alone.
                if (String.IsNullOrEmpty(inOfferFolder))
                {
                    // With no parent and recursive loading, every non-deleted row of the offer at
                    // any depth, Area rows included, comes back in this one query. That is why the
                    // recursion further down needs a parent id and does not run in this case.
                    if (!inIdRigaPadre.HasValue && inCaricaRicorsiva)
                    {
                        qRow = qRow.Where(row => (row.RifIdOfferta != null &&
                                                    row.RifIdOfferta.Id == inIdOfferta &&
                                                    row.Status != Stato.Cancellato));
                    }
                    else if (!inIdRigaPadre.HasValue && !inCaricaRicorsiva)
                    {
                        // Parent è null e RowType è diverso da ROW_TYPE_AREA
                        qRow = qRow.Where(row => (row.RifIdOfferta.Id == inIdOfferta &&
                                                    row.Parent == null && row.Tipo != RowType.Area &&
                                                    row.Status != Stato.Cancellato));
                    }
                    else
                    {
                        // The result is the parent row itself, whatever its status, unless
                        // inEscludiRigaPadre is set, plus its direct non-deleted children; deeper
                        // levels come from the recursion. Example: parent P with children A and B,
                        // where B is deleted, yields P and A, or just A when the parent is
                        // excluded.
                        qRow = qRow.Where(row => (!inEscludiRigaPadre && row.Id == inIdRigaPadre) ||
                                                (row.Parent.Id == inIdRigaPadre &&
                                                    row.Status != Stato.Cancellato));
                    }
                }
                else if (!inIdRigaPadre.HasValue && inCaricaRicorsiva)
                {
                    if (inCadApplication == TipoCad.Inventor)
                    {
                        qRow = qRow.Where(row => row.RifIdOfferta != null &&
                                                    row.RifIdOfferta.Id == inIdOfferta &&
                                                    row.Status != Stato.Cancellato &&
                                                    row.FileDwgProgetto.Equals(inOfferFolder, StringComparison.OrdinalIgnoreCase));
                    }
                    else
                    {
                        qRow = qRow.Where(row => row.RifIdOfferta != null &&
                                                    row.RifIdOfferta.Id == inIdOfferta &&
                                                    row.Status != Stato.Cancellato &&
                                                    row.FileRvtProgetto.Equals(inOfferFolder, StringComparison.OrdinalIgnoreCase));
                    }
                }
                else if (!inIdRigaPadre.HasValue && !inCaricaRicorsiva)
                {
                    if (inCadApplication == TipoCad.Inventor)
                    {
                        qRow = qRow.Where(row => row.RifIdOfferta.Id == inIdOfferta &&
                                                    row.Parent == null &&
                                                    row.Tipo != RowType.Area &&
                                                    row.Status != Stato.Cancellato &&
                                                    row.FileDwgProgetto.Equals(inOfferFolder, StringComparison.OrdinalIgnoreCase));
                    }
                    else
                    {
                        qRow = qRow.Where(row => row.RifIdOfferta.Id == inIdOfferta &&
                                                    row.Parent == null &&
                                                    row.Tipo != RowType.Area &&
                                                    row.Status != Stato.Cancellato &&
                                                    row.FileRvtProgetto.Equals(inOfferFolder, StringComparison.OrdinalIgnoreCase));
                    }
                }
                else
                {
                    if (inCadApplication == TipoCad.Inventor)
                    {
                        // The folder and status tests sit inside the child branch, so the parent
                        // row matches by id alone, whatever its folder or status.
                        qRow = qRow.Where(row => (!inEscludiRigaPadre && row.Id == inIdRigaPadre) ||
                                                (row.Parent.Id == inIdRigaPadre &&
                                                    row.Status != Stato.Cancellato &&
                                                    row.FileDwgProgetto.Equals(inOfferFolder, StringComparison.OrdinalIgnoreCase)));
                    }
                    else
                    {
                        qRow = qRow.Where(row => (!inEscludiRigaPadre && row.Id == inIdRigaPadre) ||
                                                (row.Parent.Id == inIdRigaPadre &&
                                                    row.Status != Stato.Cancellato &&
                                                    row.FileRvtProgetto.Equals(inOfferFolder, StringComparison.OrdinalIgnoreCase)));
                    }
                }

                #endregion

                // ToList runs the query; everything after this works on the materialised rows.
                List<OffertaRiga> qListRows = qRow.ToList<OffertaRiga>();

                qRow = null;

                #endregion

                #region Elaborazione righe caricate
                // An empty result appends nothing and stops the descent at this level, so a leaf
                // row ends the recursion.
                if (qListRows != null && qListRows.Count > 0)
                {
                    // Carica gli ID delle righe offerta caricate precedentemente
                    List<Guid> idRigheRigaOfferta = qListRows.Select(riga => riga.Id).ToList();

                    #region Caricamento CadHandles
                    // The ids of this level's rows drive the batched queries below. Contains over
                    // the id list becomes an IN filter, so one query serves every row of the level
                    // rather than one query per row.
                    if (inCaricaCadHandles)
                    {
                        // Carica tutti i CadHandles 
                        IQueryable<CadHandleRigaOfferta> qCadHandles = db.CadHandlesRigaOfferta.AsQueryable<CadHandleRigaOfferta>();

                        if (!inTracciaEntita)
                        {
                            qCadHandles = qCadHandles.AsNoTracking();
                        }

                        // Carica tutti i CadHandles relativi alle righe dell'offerta
                        qCadHandles = qCadHandles.Where(cadHandle => idRigheRigaOfferta.Contains(cadHandle.RigaOfferta.Id));

                        // Raggruppa i cadHandles in base all'ID della riga di appartenenza
                        var cadHandles = qCadHandles.GroupBy(cadHandle => cadHandle.RigaOfferta.Id).ToList();

                        // Per ogni riga dell'offerta assegna i CadHandles associati
                        qListRows.ForEach(riga =>
                        {
                            // Each row gets the handles of its own group, or an empty list when no
                            // group has its key, so CadHandles is never left null when this option
                            // is on. Matching scans every group for each row.
                            riga.CadHandles = cadHandles.Where(cadHandle => cadHandle.Count() > 0 && cadHandle.Key == riga.Id)
                                                .SelectMany(cadHandle => cadHandle).ToList<CadHandleRigaOfferta>();
                        });
                    }
                    #endregion

                    #region Allacciamenti
                    if (inCaricaAllacciamenti)
                    {
                        // Connections always get their Type eagerly; which further details are
                        // included depends on the folder.
                        IQueryable<AllacciamentoRigaOfferta> qAllacciamentiRigheOfferte = db.AllacciamentiRigheOfferte
                                            .Include(allacciamento => allacciamento.Allacciamento.Type);

                        #region Descrizioni
                        // Without a folder, property descriptions, units, string values and
                        // connection descriptions are included. With a folder, the description
                        // languages, connection symbols, the property's own StrValue, the
                        // descriptions of the chosen string value and the unit's Grandezza are
                        // added. RigaOfferta is included in both branches, so the in-memory
                        // grouping by RigaOfferta.Id below finds it loaded.
                        if (String.IsNullOrEmpty(inOfferFolder))
                        {
                            qAllacciamentiRigheOfferte = qAllacciamentiRigheOfferte
                                                    .Include(x => x.Proprieta.Select(y => y.Proprieta.Descrizioni))
                                                    .Include(x => x.Proprieta.Select(y => y.Proprieta.Um))
                                                    .Include(x => x.Proprieta.Select(y => y.StrValue))
                                                    .Include(x => x.Allacciamento.Descrizioni)
                                                    .Include(riga => riga.RigaOfferta);
                        }
                        else
                        {
                            qAllacciamentiRigheOfferte = qAllacciamentiRigheOfferte
                                                    .Include(x => x.Allacciamento.Descrizioni.Select(y => y.RifLanguage))
                                                    .Include(x => x.Allacciamento.Simboli)
                                                    .Include(x => x.Proprieta.Select(y => y.StrValue))
                                                    .Include(x => x.Proprieta.Select(y => y.Proprieta.Descrizioni.Select(z => z.Lingua)))
                                                    .Include(x => x.Proprieta.Select(y => y.Proprieta.StrValue))
                                                    .Include(x => x.Proprieta.Select(y => y.StrValue.Descrizioni.Select(z => z.Lingua)))
                                                    .Include(x => x.Proprieta.Select(y => y.Proprieta.Um.Grandezza))
                                                    .Include(riga => riga.RigaOfferta);
                        }
                        #endregion

                        if (!inTracciaEntita)
                        {
                            qAllacciamentiRigheOfferte = qAllacciamentiRigheOfferte.AsNoTracking();
                        }

                        // Carica allacciamenti delle righe relative all'offerta
                        List<AllacciamentoRigaOfferta> allacciamentiRigheOfferte =
                            qAllacciamentiRigheOfferte
                                .Where(allacciamento => idRigheRigaOfferta.Contains(allacciamento.RigaOfferta.Id))
                                .ToList();

                        // The connection ids feed a second batched query that fetches their CAD
                        // handles, grouped by connection.
                        List<Guid> idAllacciamentiRigheOfferte = allacciamentiRigheOfferte.Select(allacciamento => allacciamento.Id).ToList();

                        // Carica gli handle degli allacciamenti raggruppati per allacciamento
                        var cadHandleAllacciamenti = db.CadHandlesAllacciamento
                                .Where(cadHandle => idAllacciamentiRigheOfferte.Contains(cadHandle.AllacciamentoRigaOfferta.Id))
                                .GroupBy(cadHandle => cadHandle.AllacciamentoRigaOfferta.Id)
                                .ToList();

                        // Carica gli handle per ogni allacciamento
                        allacciamentiRigheOfferte.ForEach(allacciamentoRigaOfferta =>
                        {
                            // The handle query has no AsNoTracking, so its entities are tracked
                            // whatever inTracciaEntita says. Each connection gets its own handles,
                            // or an empty list when it has none.
                            allacciamentoRigaOfferta.CadHandleAllacciamento = cadHandleAllacciamenti
                                .Where(cadHandle => cadHandle.Key == allacciamentoRigaOfferta.Id)
                                .SelectMany(cadHandle => cadHandle)
                                .ToList();
                        });

                        // Carica allacciamenti delle righe relative all'offerta raggruppate per RigaOfferta
                        var allacciamentoRighiOfferteRaggruppati = allacciamentiRigheOfferte.GroupBy(allacciamento => allacciamento.RigaOfferta.Id).ToList();

                        // Per ogni riga dell'offerta assegna gli allacciamenti associati
                        qListRows.ForEach(riga =>
                        {
                            // Grouping by row id is done in memory on the loaded connections; each
                            // row gets its connections, or an empty list when it has none.
                            riga.Allacciamenti = allacciamentoRighiOfferteRaggruppati
                                .Where(allacciamento => allacciamento.Key == riga.Id)
                                .SelectMany(allacciamento => allacciamento)
                                .ToList();
                        });
                    }
                    #endregion

                    // Rows are appended before descending, so the list holds a whole level and
                    // then each child's subtree in turn. Example: P with children A and B, where A
                    // has child A1, gives P, A, B, A1.
                    inoutDatiRiga.AddRange(qListRows);

                    // Descent needs a parent id; the recursive case without a parent has already
                    // loaded every depth in one query.
                    if (inIdRigaPadre.HasValue && inCaricaRicorsiva)
                    {
                        foreach (OffertaRiga riga in qListRows)
                        {
                            // The parent row is in this level's list unless it was excluded.
                            // Skipping it keeps its children from being loaded and appended a
                            // second time.
                            if (riga.Id != inIdRigaPadre)
                            {
                                // Child calls always track entities, always exclude their own
                                // parent row (already appended here) and never include Next,
                                // whatever this call received. The folder, CAD type, offer and
                                // loading options pass through unchanged, and each level issues
                                // its own row, handle and connection queries.
                                LoadOfferRows(riga.Id,
                                              inOfferFolder,
                                              inCadApplication,
                                              inIdOfferta,
                                              inCaricaRicorsiva,
                                              inCaricaAllacciamenti,
                                              inCaricaCadHandles,
                                              true,
                                              ref inoutDatiRiga,
                                              true,
                                              false);
                            }
                        }
                    }

                    qListRows = null;
                }

                #endregion
            }
            catch (Exception exc)
            {
                // The exception is logged with ErrorID 3152 and rethrown, so a failed load does
                // not look like an empty one to the caller.
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ErrorID = 3152,
                    ErrorMessage = exc.Message
                }.saveMsgtoLog();
                // A bare throw rethrows the same exception and keeps its original stack trace.
                throw;
            }
        }
    }
}
