/*
 * Applies one CAD event to offer rows by copying the event's source row, and its non-deleted child
 * rows, into the update's destination offer, or by raising the quantity of a destination row an
 * earlier event already made for that source row. The destination row is linked into the row list
 * through Next and Parent. CAD handle records are then added for the row, its connections and its
 * children, with handles remapped through handleMap. Afterwards every event of the update that
 * shares a source row gets that destination row as DestRow, so later events on the same source row
 * take the increment path. All changes are only added to the db context and are not saved here;
 * each stage logs its own error code and returns false on an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Returns true when the event was applied and false after any logged exception. update is
        /// never reassigned; only the DestRow of its Eventi entries is changed. handleMap maps a
        /// source-side CAD handle to the new (Handle, HandleAlt) pair, and tipoCad selects both the
        /// file-name field and the connection handles that are used.
        /// </summary>
        private bool ApplyEventToOfferRow(LoginUser loginUser, EventDetail eventDetail, Dictionary<string, Tuple<string, string>> handleMap, ref EventUpdate update, TipoCad tipoCad)
        {
            try
            {
                OffertaTestata offerta = null;
                OffertaRiga sourceRow = null;
                OffertaRiga newRow = null;
                // Lambdas cannot capture a ref parameter, so the queries that filter on the
                // destination offer id read it through this local copy.
                EventUpdate currentUpdate = update;

                try
                {
                    // No destination row exists yet for this source row, so it is cloned into the
                    // destination offer; the else branch reuses the row an earlier event produced.
                    if (eventDetail.DestRow == null)
                    {
                        // FirstOrDefault yields null when no header has this id, and in that case
                        // the clone receives null as its offer.
                        offerta = db.OfferteTestata.Where(x => x.Id == currentUpdate.DestinationOffertaTestataId).FirstOrDefault();
                        sourceRow = eventDetail.SourceRow;
                        newRow = sourceRow.Clone(offerta, false);

                        // SyncListinoReferences runs only for a cross-offer copy, where the source
                        // row's offer id differs from DestinationOffertaTestataId; a source row
                        // without an offer skips it.
                        if (sourceRow.RifIdOfferta != null && sourceRow.RifIdOfferta.Id != update.DestinationOffertaTestataId)
                            SyncListinoReferences(newRow);

                        // Creation and modification stamps both get the current time and the
                        // acting user. Each _Id scalar is set from its navigation property so the
                        // two agree, and a null loginUser yields null ids.
                        newRow.DataCreazione = DateTime.Now;
                        newRow.RifUtenteCreazione = loginUser;
                        newRow.RifUtenteCreazione_Id = newRow.RifUtenteCreazione?.Id;
                        newRow.DataModifica = DateTime.Now;
                        newRow.RifUtenteModifica = loginUser;
                        newRow.RifUtenteModifica_Id = newRow.RifUtenteModifica?.Id;

                        // Only the file field that matches tipoCad receives the destination file
                        // name; any value other than AutoCad sets FileRvtProgetto.
                        if (tipoCad == TipoCad.AutoCad)
                            newRow.FileDwgProgetto = update.DestinationCadFileName;
                        else
                            newRow.FileRvtProgetto = update.DestinationCadFileName;

                        // There are three linking cases. A cross-offer copy is detached, with no
                        // Next and no Parent. A copy within the same CAD file (names compared
                        // ignoring case) goes directly after the source row. A copy into another
                        // file of the same offer is detached. Example: source A with A.Next = B in
                        // the same file becomes A -> copy -> B.
                        if (sourceRow.RifIdOfferta != null && sourceRow.RifIdOfferta.Id != update.DestinationOffertaTestataId)
                        {
                            newRow.Next = null;
                            newRow.Next_Id = newRow.Next?.Id;
                            newRow.Parent = null;
                            newRow.Parent_Id = newRow.Parent?.Id;
                        }
                        else if (update.SourceCadFileName.Equals(update.DestinationCadFileName, StringComparison.OrdinalIgnoreCase))
                        {
                            // The copy takes over the source's successor before the source is
                            // pointed at the copy. In the reverse order, newRow.Next would read
                            // back newRow itself and form a loop.
                            newRow.Next = sourceRow.Next;
                            newRow.Next_Id = newRow.Next?.Id;
                            sourceRow.Next = newRow;
                            sourceRow.Next_Id = sourceRow.Next?.Id;
                        }
                        else
                        {
                            newRow.Next = null;
                            newRow.Next_Id = newRow.Next?.Id;
                            newRow.Parent = null;
                            newRow.Parent_Id = newRow.Parent?.Id;
                        }

                        // A row with no successor is appended at the end of its list: among
                        // siblings under the same Parent, or among the top-level rows of the
                        // destination offer.
                        if (newRow.Next == null)
                        {
                            OffertaRiga lastRow = null;

                            // This lookup runs against the database, so it sees the saved Next
                            // values, not links just changed in memory. If several rows lack a
                            // successor, FirstOrDefault takes the first; if none is found, the
                            // copy is left unlinked.
                            if (newRow.Parent != null)
                                lastRow = db.OfferteRighe.FirstOrDefault(x => x.Next == null && x.Parent.Id == newRow.Parent.Id);
                            else
                                lastRow = db.OfferteRighe.FirstOrDefault(x => x.RifIdOfferta_Id == currentUpdate.DestinationOffertaTestataId && x.Next == null && x.Parent == null);

                            if (lastRow != null)
                            {
                                lastRow.Next = newRow;
                                lastRow.Next_Id = lastRow.Next?.Id;
                            }
                        }

                        // Handle records are cleared on the clone, so the copy's only row handle
                        // is the one built below from NewEnt.
                        newRow.CadHandles = null;
                        db.OfferteRighe.Add(newRow);

                        // A fresh copy starts at quantity 1 in the field for its kind: Quantita
                        // for an article row, QuantitaAggiuntivaAccessori otherwise. The other
                        // field keeps whatever Clone gave it.
                        if (newRow.IsArticolo)
                            newRow.Quantita = 1;
                        else
                            newRow.QuantitaAggiuntivaAccessori = 1;
                    }
                    else
                    {
                        // This is a repeat event for a source row that was already copied, so the
                        // destination row from the earlier event is reused.
                        offerta = db.OfferteTestata.Where(x => x.Id == currentUpdate.DestinationOffertaTestataId).FirstOrDefault();
                        sourceRow = eventDetail.SourceRow;
                        newRow = eventDetail.DestRow;
                        // The reused row is made active again and its count grows by one per
                        // event. Example: three events on one source row give quantities 1, 2 and
                        // 3, with one row handle added each time.
                        newRow.Status = Stato.Attivo;

                        if (newRow.IsArticolo)
                            newRow.Quantita = newRow.Quantita + 1;
                        else
                            newRow.QuantitaAggiuntivaAccessori = newRow.QuantitaAggiuntivaAccessori + 1;
                    }
                }
                catch (Exception ex)
                {
                    // A failure while building the row stops the method. Entities already added to
                    // db stay in the context, since nothing is removed here.
                    new DataExchangeWriteLog { ErrorID = 5085, ErrorMessage = ex.Message }.Write();
                    return false;
                }

                // The new CAD entity is recorded against the destination row in both branches, so
                // an incremented row collects one handle per added entity.
                CadHandleRigaOfferta cadHandle = new CadHandleRigaOfferta
                {
                    Handle = eventDetail.NewEnt.Handle,
                    HandleAlt = eventDetail.NewEnt.HandleAlt,
                    HandleType = tipoCad,
                    RigaOfferta = newRow,
                    Status = Stato.Attivo
                };
                db.CadHandlesRigaOfferta.Add(cadHandle);

                try
                {
                    // Connection handles are copied pairwise by position: the n-th source
                    // connection matches the n-th connection of the destination row. This depends
                    // on both lists sharing one order, with the destination list at least as long.
                    // An index past the end throws and is logged under this stage.
                    if (sourceRow.Allacciamenti != null)
                    {
                        int index = 0;
                        foreach (AllacciamentoRigaOfferta sourceAllacciamento in sourceRow.Allacciamenti)
                        {
                            AllacciamentoRigaOfferta destAllacciamento = newRow.Allacciamenti[index];

                            if (sourceAllacciamento.CadHandles != null && sourceAllacciamento.CadHandles.Count > 0)
                            {
                                // Only the source handle of the current tipoCad is copied; a
                                // connection with no handle of that type gets none.
                                CadHandleAllacciamento sourceHandle = sourceAllacciamento.CadHandles.Where(x => x.HandleType == tipoCad).FirstOrDefault();
                                CadHandleAllacciamento newHandle = null;

                                if (sourceHandle != null)
                                {
                                    if (sourceAllacciamento.InternoEsterno == InternoEsterno.Esterno)
                                    {
                                        // External connections get the handle the CAD side
                                        // assigned to the copied entity, looked up by the source
                                        // handle; if the map has no entry the handle is skipped.
                                        // GetValueOrDefault returns null for a missing key, which
                                        // leaves handle empty.
                                        string handle = handleMap.GetValueOrDefault(sourceHandle.Handle)?.Item1;
                                        string handleAlt = handleMap.GetValueOrDefault(sourceHandle.Handle)?.Item2;

                                        if (!string.IsNullOrEmpty(handle))
                                        {
                                            newHandle = new CadHandleAllacciamento
                                            {
                                                AllacciamentoRigaOfferta = destAllacciamento,
                                                HandleType = sourceHandle.HandleType,
                                                Handle = handle,
                                                HandleAlt = handleAlt,
                                                HandleArticolo = eventDetail.NewEnt.Handle,
                                                HandleArticoloAlt = eventDetail.NewEnt.HandleAlt,
                                                Status = Stato.Attivo
                                            };
                                            db.CadHandlesAllacciamento.Add(newHandle);
                                        }
                                    }
                                    else
                                    {
                                        // An internal connection keeps its source handle
                                        // unchanged, while HandleArticolo moves to the new entity.
                                        newHandle = new CadHandleAllacciamento
                                        {
                                            AllacciamentoRigaOfferta = destAllacciamento,
                                            HandleType = sourceHandle.HandleType,
                                            Handle = sourceHandle.Handle,
                                            HandleAlt = sourceHandle.HandleAlt,
                                            HandleArticolo = eventDetail.NewEnt.Handle,
                                            HandleArticoloAlt = eventDetail.NewEnt.HandleAlt,
                                            Status = Stato.Attivo
                                        };
                                        db.CadHandlesAllacciamento.Add(newHandle);
                                    }
                                }
                            }

                            index++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    new DataExchangeWriteLog { ErrorID = 5086, ErrorMessage = ex.Message }.Write();
                    return false;
                }

                try
                {
                    // Children are the non-deleted rows whose Parent is the source row. Their
                    // connections and article are loaded eagerly because the copy steps read both.
                    List<OffertaRiga> children = db.OfferteRighe
                        .Include(x => x.Allacciamenti)
                        .Include(x => x.RifArticolo)
                        .Where(x => x.Parent.Id == sourceRow.Id && x.Status != Stato.Cancellato)
                        .ToList();

                    if (children != null && children.Count() > 0)
                    {
                        OffertaRiga childCopy = null;

                        foreach (OffertaRiga child in children)
                        {
                            // If another event of this update already has a destination row for
                            // this child, that row is reused instead of the child being cloned
                            // again.
                            OffertaRiga destRow = update.Eventi.FirstOrDefault(ev => ev.SourceRow != null && ev.SourceRow.Id == child.Id)?.DestRow;

                            try
                            {
                                if (destRow == null)
                                {
                                    // A fresh child copy keeps the child's Quantita, base quantity
                                    // and base unit, but starts with no extra accessory quantity.
                                    childCopy = child.Clone(offerta, false);
                                    childCopy.Quantita = child.Quantita;
                                    childCopy.QuantitaAggiuntivaAccessori = 0;
                                    childCopy.BaseQuantity = child.BaseQuantity;
                                    childCopy.BaseUnit_Id = child.BaseUnit_Id;
                                    childCopy.BaseUnit = child.BaseUnit;

                                    // A copy with both quantities at zero is not added to the
                                    // context. Example: a child with Quantita 0 gives 0 and 0 and
                                    // is skipped, while Quantita 2 is added. The copy is still
                                    // prepared and used below in both cases.
                                    if (!(childCopy.Quantita == 0 && childCopy.QuantitaAggiuntivaAccessori == 0))
                                        db.OfferteRighe.Add(childCopy);

                                    // This uses the same cross-offer condition as for the parent
                                    // row.
                                    if (sourceRow.RifIdOfferta != null && sourceRow.RifIdOfferta.Id != update.DestinationOffertaTestataId)
                                        SyncListinoReferences(childCopy);

                                    childCopy.DataCreazione = DateTime.Now;
                                    childCopy.RifUtenteCreazione = loginUser;
                                    childCopy.RifUtenteCreazione_Id = childCopy.RifUtenteCreazione?.Id;
                                    childCopy.DataModifica = DateTime.Now;
                                    childCopy.RifUtenteModifica = loginUser;
                                    childCopy.RifUtenteModifica_Id = childCopy.RifUtenteModifica?.Id;
                                    // Each fresh child copy hangs under newRow with no successor;
                                    // no sibling order is set here.
                                    childCopy.Parent = newRow;
                                    childCopy.Parent_Id = childCopy.Parent?.Id;
                                    childCopy.Next = null;
                                    childCopy.Next_Id = childCopy.Next?.Id;

                                    if (tipoCad == TipoCad.AutoCad)
                                        childCopy.FileDwgProgetto = update.DestinationCadFileName;
                                    else
                                        childCopy.FileRvtProgetto = update.DestinationCadFileName;

                                    childCopy.RifArticolo = child.RifArticolo;
                                    childCopy.RifArticolo_Id = childCopy.RifArticolo?.Id;
                                }
                                else
                                {
                                    // The reused child is fetched from the database by id. A null
                                    // result makes the amount call below throw, which is logged
                                    // under this stage.
                                    childCopy = db.OfferteRighe.FirstOrDefault(x => x.Id == destRow.Id);
                                }

                                // Amounts are recomputed with the rounding setting of the source
                                // row's offer, not the destination's, so sourceRow.RifIdOfferta
                                // must be set.
                                childCopy.CalcolaImportiUnitarioTotale(sourceRow.RifIdOfferta.ArrotondaDecimaliNormalized);
                            }
                            catch (Exception ex)
                            {
                                new DataExchangeWriteLog { ErrorID = 5088, ErrorMessage = ex.Message }.Write();
                                return false;
                            }

                            try
                            {
                                // These are the child's handles placed under the original entity:
                                // their HandleArticolo equals the event's Ent handle, unlike the
                                // NewEnt handle used for the copy.
                                List<CadHandleRigaOfferta> childHandles = db.CadHandlesRigaOfferta
                                    .Where(x => x.RigaOfferta != null && x.RigaOfferta.Id == child.Id && x.Status != Stato.Cancellato && x.HandleArticolo == eventDetail.Ent.Handle)
                                    .ToList();

                                if (childHandles != null && childHandles.Count() > 0)
                                {
                                    // Entries with an empty Handle are skipped, since they cannot
                                    // be looked up in handleMap.
                                    foreach (CadHandleRigaOfferta childHandle in childHandles.Where(x => !string.IsNullOrEmpty(x.Handle)))
                                    {
                                        // A child handle is copied only when handleMap maps it to
                                        // a non-empty new handle. The new record links the child
                                        // copy to the new parent entity.
                                        string handle = handleMap.GetValueOrDefault(childHandle.Handle)?.Item1;
                                        string handleAlt = handleMap.GetValueOrDefault(childHandle.Handle)?.Item2;

                                        if (!string.IsNullOrEmpty(handle))
                                        {
                                            CadHandleRigaOfferta newChildHandle = new CadHandleRigaOfferta
                                            {
                                                Handle = handle,
                                                HandleAlt = handleAlt,
                                                HandleType = childHandle.HandleType,
                                                HandleArticolo = eventDetail.NewEnt.Handle,
                                                HandleArticoloAlt = eventDetail.NewEnt.HandleAlt,
                                                RigaOfferta = childCopy,
                                                Status = Stato.Attivo
                                            };
                                            db.CadHandlesRigaOfferta.Add(newChildHandle);
                                        }

                                        // The child's connection handles are copied inside the
                                        // handle loop, once for each child handle with a non-empty
                                        // Handle, using only connection handles of that child
                                        // handle's type. HandleArticolo is the remapped child
                                        // handle, which is null when the map had no entry.
                                        if (child.Allacciamenti != null)
                                        {
                                            int index = 0;
                                            foreach (AllacciamentoRigaOfferta sourceAllacciamento in child.Allacciamenti)
                                            {
                                                // This uses the same positional pairing as the
                                                // parent row's connections, with the same length
                                                // requirement.
                                                AllacciamentoRigaOfferta destAllacciamento = childCopy.Allacciamenti[index];

                                                if (sourceAllacciamento.CadHandles != null && sourceAllacciamento.CadHandles.Count > 0)
                                                {
                                                    CadHandleAllacciamento sourceHandle = sourceAllacciamento.CadHandles.Where(x => x.HandleType == childHandle.HandleType).FirstOrDefault();
                                                    CadHandleAllacciamento newHandle = null;

                                                    if (sourceHandle != null)
                                                    {
                                                        if (sourceAllacciamento.InternoEsterno == InternoEsterno.Esterno)
                                                        {
                                                            string allacciamentoHandle = handleMap.GetValueOrDefault(sourceHandle.Handle)?.Item1;
                                                            string allacciamentoHandleAlt = handleMap.GetValueOrDefault(sourceHandle.Handle)?.Item2;

                                                            if (!string.IsNullOrEmpty(allacciamentoHandle))
                                                            {
                                                                newHandle = new CadHandleAllacciamento
                                                                {
                                                                    AllacciamentoRigaOfferta = destAllacciamento,
                                                                    HandleType = sourceHandle.HandleType,
                                                                    Handle = allacciamentoHandle,
                                                                    HandleAlt = allacciamentoHandleAlt,
                                                                    HandleArticolo = handle,
                                                                    HandleArticoloAlt = handleAlt,
                                                                    Status = Stato.Attivo
                                                                };
                                                                db.CadHandlesAllacciamento.Add(newHandle);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // An internal connection keeps its handle unchanged
                                                            // and points at the remapped child handle.
                                                            newHandle = new CadHandleAllacciamento
                                                            {
                                                                AllacciamentoRigaOfferta = destAllacciamento,
                                                                HandleType = sourceHandle.HandleType,
                                                                Handle = sourceHandle.Handle,
                                                                HandleAlt = sourceHandle.HandleAlt,
                                                                HandleArticolo = handle,
                                                                HandleArticoloAlt = handleAlt,
                                                                Status = Stato.Attivo
                                                            };
                                                            db.CadHandlesAllacciamento.Add(newHandle);
                                                        }
                                                    }
                                                }

                                                index++;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Failures while copying a child's handles stop the whole method,
                                // even when earlier children were already added.
                                new DataExchangeWriteLog { ErrorID = 5089, ErrorMessage = ex.Message }.Write();
                                return false;
                            }

                            // Every event on this child now points at the child's destination row,
                            // so later events on the child take the reuse path.
                            foreach (EventDetail childEvent in update.Eventi.Where(ev => ev.SourceRow != null && ev.SourceRow.Id == child.Id))
                                childEvent.DestRow = childCopy;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches errors from the children query itself and from anything the inner
                    // stages do not catch.
                    new DataExchangeWriteLog { ErrorID = 5087, ErrorMessage = ex.Message }.Write();
                    return false;
                }

                // The parent row's amounts are recomputed last, after its children are set, using
                // the same source-offer rounding.
                newRow.CalcolaImportiUnitarioTotale(sourceRow.RifIdOfferta.ArrotondaDecimaliNormalized);

                // Every event of the update on this source row, this one included, now points at
                // newRow; this is what turns later events on that row into quantity increments.
                foreach (EventDetail rowEvent in update.Eventi.Where(ev => ev.SourceRow != null && ev.SourceRow.Id == sourceRow.Id))
                    rowEvent.DestRow = newRow;
            }
            catch (Exception ex)
            {
                // The outer catch covers steps outside the staged try blocks, such as creating the
                // row handle or the final amount calculation.
                new DataExchangeWriteLog { ErrorID = 3127, ErrorMessage = ex.Message }.Write();
                return false;
            }

            // Success means every step reached the context; saving it is left outside this method.
            return true;
        }
    }
}
