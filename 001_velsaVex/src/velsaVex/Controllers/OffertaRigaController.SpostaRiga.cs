/*
 * Handles a GET request that moves an offer row, either next to a reference row or into another
 * offer header, and returns the moved row. It loads the row with its offer graph, then detaches
 * the row from its chain when the target offer differs. It clears CAD handles when the move
 * changes DWG/RVT files, row type or accessory parent, and delegates the repositioning to the
 * entity's SpostaRiga. It then saves in stages, links the row into the destination chain and
 * renumbers the offer. Last, it repairs the source chain and syncs both offers; any exception is
 * logged with code 3104 and answered with a 500.
 */
#region Imports
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
#endregion

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        [ResponseType(typeof(OffertaRiga))]
        [HttpGet]
        [Route("api/OffertaRiga/SpostaRiga/{OffertaRigaId}/{UserId}/{RifOffertaRigaId}/{RifOffertaTestataId}/{BeforeAfterChild}")]
        public IHttpActionResult SpostaRiga(Guid OffertaRigaId, Guid UserId, Guid? RifOffertaRigaId, Guid? RifOffertaTestataId, int BeforeAfterChild)
        {
            try
            {
                #region Lettura dati da modificare
                // FirstOrDefault yields null for an unknown user, and that null is later stored as
                // the modifying user without any check.
                LoginUser e = db.LoginUsers.Include(x => x.Permessi).Where(x => x.Id.Equals(UserId)).FirstOrDefault();
                // Eager-loads the row's offer with each row's Parent and Next, plus attachments,
                // article, price lists and CAD handles, so the later steps work on an already
                // loaded graph.
                OffertaRiga eModificato = db.OfferteRighe.Include(p => p.RifIdOfferta.Righe.Select(x => x.Parent)).Include(p => p.RifIdOfferta.Righe.Select(x => x.Next)).Include(p => p.RifIdOfferta.Allegati).Include(p => p.RifArticolo).Include(p => p.RifIdListino).Include(p => p.RifIdListinoCosto).Include(p => p.CadHandles).Include(p => p.Allacciamenti.Select(x => x.CadHandles)).Where(x => x.Id == OffertaRigaId).FirstOrDefault();

                if (eModificato == null)
                    return NotFound();

                // Each flag marks one CAD format whose handles must be removed from the moved row.
                bool ModificatoDwg = false;
                bool ModificatoRvt = false;
                #endregion

                #region Ricerca dell'offerta di destinazione se presente
                // These three values drive the repair of the source offer after saving; they stay
                // null when the row keeps its offer.
                Guid? OffertaInizialeId = null;
                OffertaTestata oDestinazione = null;
                Guid? OffertaRigaInizialeId = null;
                // This branch runs when no reference row is given, so the target is an offer
                // header; a header equal to the current one changes nothing here.
                if (!(RifOffertaRigaId != null))
                {
                    if (RifOffertaTestataId != null)
                    {
                        if (RifOffertaTestataId != eModificato.RifIdOfferta.Id)
                        {
                            oDestinazione = db.OfferteTestata.Include(x => x.Righe).Where(x => x.Id == RifOffertaTestataId).FirstOrDefault();
                            OffertaInizialeId = eModificato.RifIdOfferta.Id;

                            eModificato.RifIdOfferta = oDestinazione;
                            eModificato.RifIdOfferta_Id = eModificato.RifIdOfferta?.Id;
                            eModificato.RifIdOfferta.Id = oDestinazione.Id;
                            SyncListinoReferences(eModificato);

                            // The old Next id is kept before detaching so the source chain can
                            // later be closed over the gap.
                            OffertaRigaInizialeId = eModificato.Next?.Id;
                            eModificato.Next = null;
                            // Next is already null, so this clears the foreign key as well; Parent
                            // is cleared the same way.
                            eModificato.Next_Id = eModificato.Next?.Id;
                            eModificato.Parent = null;
                            eModificato.Parent_Id = eModificato.Parent?.Id;
                            ModificatoDwg = true;
                            ModificatoRvt = true;
                        }
                    }
                }
                else
                {
                    // With a reference row, the target offer is that row's offer; an unknown
                    // reference row leaves the offer unchanged.
                    OffertaRiga eDestinazione = db.OfferteRighe.Include(x => x.RifIdOfferta.Righe).Where(x => x.Id == RifOffertaRigaId).FirstOrDefault();
                    if (eDestinazione != null)
                    {
                        if (eDestinazione.RifIdOfferta.Id != eModificato.RifIdOfferta.Id)
                        {
                            oDestinazione = eDestinazione.RifIdOfferta;
                            OffertaInizialeId = eModificato.RifIdOfferta.Id;
                            eModificato.RifIdOfferta = oDestinazione;
                            eModificato.RifIdOfferta_Id = eModificato.RifIdOfferta?.Id;
                            eModificato.RifIdOfferta.Id = oDestinazione.Id;
                            SyncListinoReferences(eModificato);

                            OffertaRigaInizialeId = eModificato.Next?.Id;
                            eModificato.Next = null;
                            eModificato.Next_Id = eModificato.Next?.Id;
                            eModificato.Parent = null;
                            eModificato.Parent_Id = eModificato.Parent?.Id;
                            ModificatoDwg = true;
                            ModificatoRvt = true;
                        }
                    }
                }
                #endregion

                #region Ricerca dati pregressi
                // Reloads the reference row for the file comparison below; with no reference id
                // nothing matches.
                OffertaRiga eOriginale = db.OfferteRighe.Where(x => x.Id == RifOffertaRigaId).FirstOrDefault();

                if (RifOffertaRigaId != null)
                {
                    // Only a moved row with a DWG file is compared, case-insensitively; if
                    // eOriginale is null, Equals returns false and the flag is set.
                    if (!String.IsNullOrEmpty(eModificato.FileDwgProgetto))
                    {
                        if (!eModificato.FileDwgProgetto.Equals(eOriginale.FileDwgProgetto, StringComparison.OrdinalIgnoreCase))
                        {
                            ModificatoDwg = true;
                        }
                    }
                }
                if (RifOffertaRigaId != null)
                {
                    if (!String.IsNullOrEmpty(eModificato.FileRvtProgetto))
                    {
                        if (!eModificato.FileRvtProgetto.Equals(eOriginale.FileRvtProgetto, StringComparison.OrdinalIgnoreCase))
                        {
                            ModificatoRvt = true;
                        }
                    }
                }
                
                // Handles are removed only for the formats flagged by an offer change or a
                // differing file.
                if (ModificatoDwg || ModificatoRvt)
                {
                    RemoveCadHandles(eModificato, ModificatoDwg, ModificatoRvt);
                }
                #endregion

                #region Spostamento riga
                // Type and accessory parent are taken before the move so a change caused by
                // SpostaRiga can be detected afterwards.
                RowType? tipo_PreSpostamento = eModificato.Tipo;
                OffertaRiga eOriginalParent = null;
                if (eModificato.IsAccessorio && eModificato.Parent != null)
                {
                    eOriginalParent = eModificato.Parent;
                }

                // The third argument is true exactly when no reference row was given.
                eModificato = eModificato.SpostaRiga(RifOffertaRigaId, BeforeAfterChild, RifOffertaRigaId == null);

                // A changed type, or an accessory now under a different parent, drops the handles
                // of both formats.
                if (eModificato.Tipo != tipo_PreSpostamento || (eOriginalParent != null && eModificato.Parent != null && eModificato.Parent.Id != eOriginalParent.Id))
                {
                    RemoveCadHandles(eModificato, true, true);
                }
                #endregion
                               
                eModificato.RifUtenteModifica = e;
                eModificato.RifUtenteModifica_Id = eModificato.RifUtenteModifica?.Id;
                eModificato.DataModifica = DateTime.Now;

                // This save writes the move to the database, where the following queries look for
                // the chain tail.
                db.SaveChanges();

                #region riallineamento chiave esterna offerta desinazione
                // Runs only when the row changed offer.
                if (oDestinazione != null)
                {
                    UpdateChildRows(eModificato);
                    if (!RifOffertaRigaId.HasValue)
                    {
                        // Finds another top-level row of the destination offer whose Next is null,
                        // preferring rows not marked Cancellato, and sets its Next to the moved
                        // row so the row is appended at the end.
                        OffertaRiga operazione = db.OfferteRighe.Where(x => x.RifIdOfferta != null && x.RifIdOfferta.Id == eModificato.RifIdOfferta.Id &&
                                                                            x.Id != eModificato.Id && x.Parent == null && x.Status != Stato.Cancellato && x.Next == null).FirstOrDefault();
                        if (operazione == null)
                        {
                            operazione = db.OfferteRighe.Where(x => x.RifIdOfferta != null && x.RifIdOfferta.Id == eModificato.RifIdOfferta.Id &&
                                                                            x.Id != eModificato.Id && x.Parent == null && x.Status == Stato.Cancellato && x.Next == null).FirstOrDefault();
                        }
                        if (operazione != null)
                        {
                            operazione.Next = eModificato;
                            operazione.Next_Id = operazione.Next?.Id;
                        }
                    }
                }
                int m = db.SaveChanges();
                #endregion

                #region riallineamento offerta sorgente
                int IndRiga = 0;
                // A null start value counts as 1, so both counters begin at 0; with
                // AutoNumStartFrom 10, IndBlocco begins at 9.
                int IndBlocco = eModificato.RifIdOfferta.AutoNumStartFrom.GetValueOrDefault(1) - 1;
                int IndZona = eModificato.RifIdOfferta.AutoNumZonaStartFrom.GetValueOrDefault(1) - 1;
                // Renumbers the offer the row now belongs to, which is the destination if the row
                // changed offer.
                eModificato.RifIdOfferta.OrdinaNumeroRiga(ref IndRiga, ref IndBlocco, ref IndZona, null, IndZona);
                m = db.SaveChanges();
                #endregion

                OffertaTestataController ctaC = new OffertaTestataController(db.CurrentTenant?.Descrizione);
                if (OffertaInizialeId != null)
                {
                    // In the source offer, the row whose Next still points at the moved row is
                    // relinked to the row that used to follow it; for A→B→C with B moved, A.Next
                    // becomes C, and if B was last, A.Next becomes null.
                    OffertaRiga operazione = db.OfferteRighe.Where(x => x.Next != null && x.Next.Id == eModificato.Id &&
                                                                        x.RifIdOfferta != null && x.RifIdOfferta.Id == OffertaInizialeId).FirstOrDefault();
                    if (operazione != null)
                    {
                        if (OffertaRigaInizialeId.HasValue)
                            operazione.Next = db.OfferteRighe.Where(x => x.Id == OffertaRigaInizialeId).FirstOrDefault();
                        else
                            operazione.Next = null;

                        operazione.Next_Id = operazione.Next?.Id;
                        m = db.SaveChanges();
                    }

                    // The source offer is synced with both flags true, the destination below with
                    // the first flag false.
                    ctaC.SyncOfferte(OffertaInizialeId, true, true);
                }
                ctaC.SyncOfferte(eModificato.RifIdOfferta.Id, false, true);
                ctaC = null;

                return Ok(eModificato);
            }
            catch (Exception ex)
            {
                // Every failure is logged with the fixed id 3104 and the exception message, and
                // the same number is returned as the body of the 500 response.
                DataExchangeWriteLog libLogger = new DataExchangeWriteLog();
                libLogger.ErrorID = 3104;
                libLogger.ErrorMessage = ex.Message;
                libLogger.WriteEntry();
                return Content(HttpStatusCode.InternalServerError, 3104);
            }
        }
    }
}
