using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        // metodo get_righe_offerta ricorsivo
        internal void LoadOfferRows2(Guid? parentId, String fileProgetto, TipoCad tipoCad, Guid offertaId, Boolean estraiArea, Boolean estraiFoglie, Boolean estraiFilesProgetto, Boolean tracking, 
                                                  ref List<OffertaRiga> listaCompleta, bool filterActive = false, bool reversed = false)
        {
            // Loads matching quotation rows into listaCompleta and, when parentId and estraiArea
            // are both set, recurses into each child. Any exception is logged (ErrorID 3200) and
            // passed on to the caller, which must not use the part of listaCompleta filled before it.
            try { 

                // estrazione righe di offerta
                IQueryable<Models.OffertaRiga> iqbOffferteRighe = db.OfferteRighe.Include(x => x.RifArticolo.RifBrand.Parent)
                                                                                 .Include(r => r.RifIdOfferta)
                                                                                 .Include(r => r.RifFornitore)
                                                                                 .Include(r => r.Parent)
                                                                                 .Include(r => r.RifIdListino.Valuta)
                                                                                 .Include(r => r.RifIdListinoCosto.Valuta)
                                                                                 .Include(r => r.RifLinguaDescrizioneBreve)
                                                                                 .Include(r => r.RifLinguaDescrizioneCompleta)
                                                                                 .Include(r => r.DescrizBreve_Informazione.Descrizione);

                // se reversed è true allora includi anche le righe ad esso agganciate
                if (reversed) iqbOffferteRighe = iqbOffferteRighe.Include(r => r.Next);

                    // forzatura lista righe con solo visibili poichè AsNoTracking genera record duplicati ove esiste RifIdOfferta e parent
                    if (!tracking) iqbOffferteRighe = iqbOffferteRighe.AsNoTracking();


                if (String.IsNullOrEmpty(fileProgetto)) { 
                    // An empty fileProgetto disables the drawing-file filter. Otherwise tipoCad
                    // chooses whether FileDwgProgetto (Cad2D) or FileRvtProgetto (any other value)
                    // is compared, ignoring case.
                    if (parentId == null && estraiArea == true)     // tutte le righe dell'offerta diverse da status cancellato
                        iqbOffferteRighe = iqbOffferteRighe.Where(x => x.RifIdOfferta != null && (x.RifIdOfferta.Id == offertaId) && x.Status != Models.Stato.Cancellato);
                    else if (parentId == null && estraiArea == false)     // solo righe radice dell'offerta, no RowType.Area e diversa da status cancellato
                        iqbOffferteRighe = iqbOffferteRighe.Where(x => x.RifIdOfferta.Id == offertaId && x.Parent == null && x.Tipo != Models.RowType.Area && x.Status != Models.Stato.Cancellato);
                    else                                                        // riga padre e righe figlie diverse da status cancellato
                        iqbOffferteRighe = iqbOffferteRighe.Where(x => (!filterActive && x.Id == parentId) || ((x.Parent.Id == parentId) && x.Status != Models.Stato.Cancellato));
                    }
                    else
                    {
                        if (tipoCad == TipoCad.Cad2D)
                        {
                            // When parentId is set but estraiArea is false, the last branch still
                            // runs, so only one level of children is returned with no recursion.
                            if (parentId == null && estraiArea == true)                           // tutte le righe dell'offerta diverse da status cancellato
                                iqbOffferteRighe = iqbOffferteRighe.Where(x => x.RifIdOfferta != null && ((x.RifIdOfferta.Id == offertaId) && x.Status != Models.Stato.Cancellato && (x.FileDwgProgetto.Equals(fileProgetto, StringComparison.OrdinalIgnoreCase))));
                            else if (parentId == null && estraiArea == false)                       // solo righe radice dell'offerta, no RowType.Area e diversa da status cancellato
                                iqbOffferteRighe = iqbOffferteRighe.Where(x => (x.RifIdOfferta.Id == offertaId) && (x.Parent == null) && (x.Tipo != Models.RowType.Area) && x.Status != Models.Stato.Cancellato && (x.FileDwgProgetto.Equals(fileProgetto, StringComparison.OrdinalIgnoreCase)));
                            else                                                                        // riga padre e righe figlie diverse da status cancellato
                                iqbOffferteRighe = iqbOffferteRighe.Where(x => (!filterActive && x.Id == parentId) || ((x.Parent.Id == parentId) && x.Status != Models.Stato.Cancellato && (x.FileDwgProgetto.Equals(fileProgetto, StringComparison.OrdinalIgnoreCase))));
                        }
                        else
                        {
                            if (parentId == null && estraiArea == true)                           // tutte le righe dell'offerta diverse da status cancellato
                                iqbOffferteRighe = iqbOffferteRighe.Where(x => x.RifIdOfferta != null && ((x.RifIdOfferta.Id == offertaId) && x.Status != Models.Stato.Cancellato && (x.FileRvtProgetto.Equals(fileProgetto, StringComparison.OrdinalIgnoreCase))));
                            else if (parentId == null && estraiArea == false)                       // solo righe radice dell'offerta, no RowType.Area e diversa da status cancellato
                                iqbOffferteRighe = iqbOffferteRighe.Where(x => (x.RifIdOfferta.Id == offertaId) && (x.Parent == null) && (x.Tipo != Models.RowType.Area) && x.Status != Models.Stato.Cancellato && (x.FileRvtProgetto.Equals(fileProgetto, StringComparison.OrdinalIgnoreCase)));
                            else                                                                        // riga padre e righe figlie diverse da status cancellato
                                iqbOffferteRighe = iqbOffferteRighe.Where(x => (!filterActive && x.Id == parentId) || ((x.Parent.Id == parentId) && x.Status != Models.Stato.Cancellato && (x.FileRvtProgetto.Equals(fileProgetto, StringComparison.OrdinalIgnoreCase))));
                        }
                    }

                // estrazione handles di foglie prep.
                List<OffertaRiga> lFoglie = iqbOffferteRighe.ToList();
                // The query has already been executed by ToList; the reference is not used again.
                iqbOffferteRighe = null;
                // ToList never returns null, so only Count matters; with no rows nothing is
                // attached or added, and recursion stops.
                if (lFoglie != null && lFoglie.Count > 0) {
                    var foglie_id = lFoglie.Select(x => x.Id).ToList();

                    // estrazione cad handles di offerta
                    if (estraiFilesProgetto)
                    {
                        // The handle and allacciamento queries follow the same tracking choice as
                        // the rows, so entities from one call stay either all attached or all
                        // detached.
                        IQueryable<CadHandleRigaOfferta> iqbCadHandleRigaOfferta = db.CadHandlesRigaOfferta.AsQueryable<CadHandleRigaOfferta>();
                        if (!tracking)
                            iqbCadHandleRigaOfferta = iqbCadHandleRigaOfferta.AsNoTracking();

                        // The grouping is materialized here, so the SingleOrDefault lookups in the
                        // loop below run in memory rather than as one query per row.
                        var cadHandleRigaOffertaPerGruppo = iqbCadHandleRigaOfferta.Where(x => foglie_id.Contains(x.RigaOfferta.Id)).GroupBy(m => m.RigaOfferta.Id).ToList();  // viene forzato il ToList altrimenti tenta di recuperare il risultato 
                        foreach (OffertaRiga of in lFoglie)
                        {
                            // Each row Id is the key of at most one group, so SingleOrDefault
                            // cannot find duplicates; null means the row has no handles.
                            IGrouping<Guid, CadHandleRigaOfferta> gr = cadHandleRigaOffertaPerGruppo.SingleOrDefault(x => x.Key == of.Id);
                            if (gr != null) of.CadHandles.AddRange(gr);
                        }

                    }

                    // estrazione allacciamenti di offerta
                    if (estraiFoglie)
                    {
                        // estrazione valori localizzati e unità di misura delle proprietà degli allacciamenti
                        IQueryable<Models.AllacciamentoRigaOfferta> iqbAllacciamRigaOfferta = db.AllacciamentiRigheOfferte
                                                                                                .Include(x => x.Allacciamento.Type);

                        // Without a project file, only units and values of the properties are
                        // loaded. With a file, descriptions by language, symbols, quantities and
                        // cad handles are loaded too.
                        if (String.IsNullOrEmpty(fileProgetto))
                            iqbAllacciamRigaOfferta = iqbAllacciamRigaOfferta.Include(x => x.Proprieta.Select(y => y.Proprieta.Um))
                                                                             .Include(x => x.Proprieta.Select(y => y.StrValue))
                                                                             .Include(x => x.RigaOfferta);
                        else
                            iqbAllacciamRigaOfferta = iqbAllacciamRigaOfferta.Include(x => x.Allacciamento.Descrizioni.Select(y => y.RifLanguage))
                                                                             .Include(x => x.Allacciamento.Simboli)
                                                                             .Include(x => x.Proprieta.Select(y => y.StrValue))
                                                                             .Include(x => x.Proprieta.Select(y => y.Proprieta.Descrizioni.Select(z => z.Lingua)))
                                                                             .Include(x => x.Proprieta.Select(y => y.Proprieta.StrValue))
                                                                             .Include(x => x.Proprieta.Select(y => y.StrValue.Descrizioni.Select(z => z.Lingua)))
                                                                             .Include(x => x.Proprieta.Select(y => y.Proprieta.Um.Grandezza))
                                                                             .Include(x => x.CadHandles)
                                                                             .Include(x => x.RigaOfferta);

                        if (!tracking)
                            iqbAllacciamRigaOfferta = iqbAllacciamRigaOfferta.AsNoTracking();

                        // foglie_id becomes a SQL IN list, so very large levels produce long
                        // queries.
                        List<AllacciamentoRigaOfferta> lstAllacciamenti = iqbAllacciamRigaOfferta.Where(x => foglie_id.Contains(x.RigaOfferta.Id)).ToList();

                        // estrazione cad handles di allacciamenti
                        var allacciamenti_id = lstAllacciamenti.Select(x => x.Id).ToList();
                        var cadHandleAllacciamPerGruppo = db.CadHandlesAllacciamento.Where(x => allacciamenti_id.Contains(x.AllacciamentoRigaOfferta.Id)).GroupBy(m => m.AllacciamentoRigaOfferta.Id).ToList();
                        // GroupBy only yields keys that have handles, so an allacciamento with no
                        // cad handle group is skipped.
                        lstAllacciamenti.ForEach(m => { var g = cadHandleAllacciamPerGruppo.SingleOrDefault(n => n.Key == m.Id); if (g != null) m.CadHandles.AddRange(g); });

                        // raggruppamento allacciamenti per riga di offerta
                        var allacciamRigheOfferta = lstAllacciamenti.GroupBy(m => m.RigaOfferta.Id).ToList();
                        // When a row has no allacciamenti, SingleOrDefault returns null and the
                        // row is skipped.
                        lFoglie.ForEach(m => { var g = allacciamRigheOfferta.SingleOrDefault(n => n.Key == m.Id); if (g != null) m.Allacciamenti.AddRange(g.ToList<AllacciamentoRigaOfferta>()); });

                    }                    

                    // Rows are appended before their children are loaded, so listaCompleta follows
                    // a depth-first pre-order: each parent comes before its descendants.
                    listaCompleta.AddRange(lFoglie);

                    // estrazione ricorsiva
                    if (parentId != null && estraiArea) { 

                        // The recursion depth equals the depth of the row tree; a cycle in Parent
                        // links would never terminate.
                        foreach (OffertaRiga of in lFoglie)
                        {
                            // richiesta ricorsiva, esclusa la riga padre
                            if (of.Id != parentId)
                            {
                                // Recursive calls always pass tracking=true and filterActive=true,
                                // whatever the caller asked. With filterActive=true the row whose
                                // Id equals the new parentId is not loaded again, so each child
                                // appears once, under its own parent's call, and is not added
                                // twice.
                                this.LoadOfferRows2(of.Id, fileProgetto, tipoCad, offertaId, estraiArea, estraiFoglie, estraiFilesProgetto, true, ref listaCompleta, true, reversed);
                            }
                        }
                    }
                }
            }
            catch(Exception ex) { 
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 3200, ErrorMessage = ex.Message };
                log.WriteLog();
                throw;
            }
        }
    }
}
