/*
 * Copies a tree of offer rows under a new parent row and leaves saving to the caller. Direct
 * children of the source row are loaded with their related data, filtered and sorted, then cloned
 * one by one. Each clone is restamped from the new parent, optionally repriced or given synced
 * descriptions, and added to the context. The method then recurses into that child. Once all
 * siblings at a level exist, they are chained through Next in sort order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using System.Data.Entity;
using velsaVex.DataExchange;
using System.Linq.Expressions;
using System.Data.Entity.Infrastructure;
using iQuoteResources;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Clones every direct child of IdDaClonare under newParent, then recurses depth-first so
        /// the whole sub-tree is copied. Each clone is appended to Clonate across all recursion
        /// levels; the caller owns saving. Any exception is logged with code 3108 and rethrown, so
        /// the caller knows the copy failed; a partial tree may remain added to the context.
        /// </summary>
        private void CloneOfferRigaTree(Guid IdDaClonare, OffertaRiga newParent, ref List<OffertaRiga> Clonate, List<TenantValuta> myValute, bool Ricalcola = false, OffertaTestata newTestata = null, bool changeCoding = false)
        {
            try
            {
                List<OffertaRiga> NewList = new List<OffertaRiga>();

                // The eager loads bring in the related data that Clone and the sync helpers read,
                // so they need no lazy loading. The filter on Parent.Id keeps only direct
                // children; deeper levels come from the recursion.
                var list = db.OfferteRighe
                .Include(n => n.Allacciamenti.Select(m => m.Proprieta.Select(x => x.StrValue.Descrizioni)))
                .Include(n => n.Allacciamenti.Select(m => m.Allacciamento))
                .Include(n => n.Allacciamenti.Select(m => m.Proprieta.Select(x => x.Proprieta)))
                .Include(n => n.Proprieta.Select(x => x.Proprieta))
                .Include(n => n.Proprieta.Select(x => x.StrValue).Select(v => v.Descrizioni))
                .Include(n => n.RifArticolo.RifBrand.Parent)
                .Include(n => n.RifFornitore)
                .Include(n => n.RifIdListino)
                .Include(n => n.RifUtenteCreazione)
                .Include(n => n.RifUtenteModifica)
                .Include(n => n.RifIdOfferta)
                .Include(n => n.DescrizBreve_Informazione)
                .Include(n => n.Parent)
                .Include(n => n.RifScaffaleIstanza.Elementi)
                .Include(n => n.RifScaffaleIstanza.RifBrand)
                .Include(n => n.RifScaffaleIstanza.Elementi.Select(x => x.RifArticoloCrociera))
                .Include(n => n.RifScaffaleIstanza.Elementi.Select(x => x.RifArticoloGiunzione))
                .Include(n => n.RifScaffaleIstanza.Elementi.Select(x => x.RifArticoloFianco))
                .Include(n => n.RifScaffaleIstanza.Elementi.Select(x => x.RifArticoloMensola))
                .Include(n => n.RifScaffaleIstanza.Elementi.Select(x => x.RifScaffaleIstanza))
                .Include(n => n.RifLinguaDescrizioneBreve)
                .Include(n => n.RifLinguaDescrizioneCompleta).Where(n => ((n.Parent != null) && (n.Parent.Id == IdDaClonare))).ToList();

                if (list != null)
                {
                    if (list.Count > 0 && newParent != null)
                    {
                        // When a new parent is given, rows whose article brand is marked
                        // Localizzato are dropped unless the source parent has a scaffale
                        // instance.
                        list = list.Where(n => !((n.RifArticolo?.RifBrand != null) && (n.RifArticolo.RifBrand.Localizzato == true) && (n.Parent.RifScaffaleIstanza == null))).ToList();
                    }
                }

                if (list != null)
                {
                    if (list.Count > 0)
                    {
                        // Sorting by Ordinamento_INT64 keeps clone creation, and the Next chain
                        // built below, in the source order.
                        list = list.OrderBy(n => n.Ordinamento_INT64).ToList();
                    }
                }


                foreach (var old in list)
                {
                    // newParent is used without a null check here, so it must be set whenever the
                    // source row has children.
                    velsaVex.Models.OffertaRiga clon = old.Clone(newParent.RifIdOfferta);

                    // Creation and modification times are reset to now, and the users come from
                    // the new parent rather than the source row.
                    clon.DataCreazione = DateTime.Now;
                    clon.RifUtenteCreazione = newParent.RifUtenteCreazione;
                    clon.RifUtenteCreazione_Id = clon.RifUtenteCreazione?.Id;
                    clon.DataModifica = DateTime.Now;
                    clon.RifUtenteModifica = newParent.RifUtenteModifica;
                    clon.RifUtenteModifica_Id = clon.RifUtenteModifica?.Id;
                    clon.FileDwgProgetto = newParent.FileDwgProgetto;
                    clon.FileRvtProgetto = newParent.FileRvtProgetto;
                    clon.Parent = newParent;
                    clon.Parent_Id = clon.Parent?.Id;
                    // A Next that points at the new parent would make the row link to its own
                    // parent, so it is cleared; sibling links are set after the loop.
                    if (clon.Parent != null && clon.Next != null)
                    {
                        if (clon.Next.Id == clon.Parent.Id)
                        {
                            clon.Next = null;
                            clon.Next_Id = clon.Next?.Id;
                        }
                    }

                    SyncListinoReferences(clon);

                    if (Ricalcola)
                    {
                        new OffertaTestataController(db.CurrentTenant?.Descrizione);

                        // Only article and accessory rows are repriced; other row kinds are cloned
                        // unchanged.
                        if (clon.IsArticolo || clon.IsAccessorio)
                        {
                            // Recursive calls pass changeCoding as false, so only the first level
                            // of children gets article data copied again.
                            if ((clon.RifArticolo != null) && changeCoding)
                            {
                                CopyArticleDataToOfferRow(clon, null);
                            }

                            // This requires newParent.RifUtenteCreazione to be set whenever
                            // Ricalcola is true.
                            RecalculatePrices(myValute, clon, newParent.RifUtenteCreazione.Id, newTestata);


                            List<OffertaRiga> rowsToSync = new List<OffertaRiga>();
                            rowsToSync.Add(clon);
                            // Descriptions move to the header's language only when a header with a
                            // language was passed in.
                            if (newTestata != null)
                            {
                                if (newTestata.RifLanguage != null)
                                {
                                    SyncDescriptions(rowsToSync, newTestata.RifLanguage.Id, false);
                                }
                            }
                        }
                    }
                    else
                    {


                        // Without recalculation, descriptions are synced only if the offer has a
                        // language and either the short or the full description is in another
                        // language.
                        if ((clon.RifIdOfferta?.RifLanguage != null) && ((clon.RifLinguaDescrizioneBreve?.Id != clon.RifIdOfferta.RifLanguage.Id) || (clon.RifLinguaDescrizioneCompleta?.Id != clon.RifIdOfferta.RifLanguage.Id)))
                        {
                            SyncDescriptions(new List<OffertaRiga>() { clon }, clon.RifIdOfferta.RifLanguage.Id, false);
                        }
                    }

                    // The clone is only added to the context here; it is not saved.
                    db.OfferteRighe.Add(clon);


                    Clonate.Add(clon);
                    NewList.Add(clon);

                    // The source row's Id finds the next level to copy, and the clone becomes its
                    // parent, so the copy goes depth-first.
                    CloneOfferRigaTree(old.Id, clon, ref Clonate, myValute, Ricalcola, newTestata, false);

                }

                if (NewList.Count() > 1)
                {
                    // With clones A, B and C, this sets A.Next to B and B.Next to C; C keeps the
                    // Next it had after cloning.
                    for (int i = 0; i < NewList.Count() - 1; i++)
                    {
                        NewList[i].Next = NewList[i + 1];
                        NewList[i].Next_Id = NewList[i].Next?.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                DataExchangeWriteLog writeLog = new DataExchangeWriteLog();
                writeLog.ErrorID = 3108;
                writeLog.ErrorMessage = ex.Message;
                writeLog.SaveLog();
                throw;
            }
        }




    }
}
