/*
 * Applies a CAD change event to the offer row linked to a drawing handle, either removing one unit
 * of it or restoring one. The handle record is found by CAD type, handle token and offer id; when
 * several match, the project file name picks one. In the removal branch (forceEvents) the handle
 * is cancelled, a quantity goes down, and the row, its children and linked parts may be cancelled.
 * The other branch does the reverse and reactivates them. Both branches end by recalculating the
 * row's and its children's amounts and saving everything in a single SaveChanges call.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Returns true only when a matching handle was found and the changes were saved. Returns
        /// false when nothing matched, when an ambiguous match fits no file name, or when any
        /// exception occurs. saveAfter chooses whether QuantitaAggiuntivaAccessori or Quantita is
        /// changed.
        /// </summary>
        private bool ApplyCadChange(string fileName, Guid id, string token, bool forceEvents, EventUpdate model, bool saveAfter, TipoCad tipoCad)
        {
            try
            {
                // The query is deferred, so each Count, ToList or Where below runs it again
                // against the database. Only handles whose row belongs to offer id are matched.
                IQueryable<CadHandleRigaOfferta> handlesRiga = db.CadHandlesRigaOfferta
                    .Include(x => x.RigaOfferta.RifIdOfferta)
                    .Where(x => x.HandleType == tipoCad && x.Handle == token && x.RigaOfferta != null
                    && x.RigaOfferta.RifIdOfferta != null && x.RigaOfferta.RifIdOfferta.Id == id);

                if (handlesRiga != null && handlesRiga.Count() != 0)
                {
                    CadHandleRigaOfferta handleRiga = null;
                    // The same token can appear on rows of different project files in one offer.
                    // Inventor rows are told apart by FileDwgProgetto and all others by
                    // FileRvtProgetto, ignoring case.
                    if (handlesRiga.Count() > 1)
                    {
                        if (tipoCad == TipoCad.Inventor)
                        {
                            handleRiga = handlesRiga
                                .Where(x => x.HandleType == tipoCad && x.RigaOfferta.FileDwgProgetto.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                                .FirstOrDefault();
                        }
                        else
                        {
                            handleRiga = handlesRiga
                                .Where(x => x.HandleType == tipoCad && x.RigaOfferta.FileRvtProgetto.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                                .FirstOrDefault();
                        }
                    }
                    else
                    {
                        handleRiga = handlesRiga.ToList()[0];
                    }

                    // Reached when several handles matched but none of their rows has fileName, so
                    // nothing is changed.
                    if (handleRiga == null)
                    {
                        return false;
                    }
                    
                    // The row is reloaded with RifIdOfferta included because its rounding setting
                    // is read by the amount recalculation at the end. handleRiga is reused for
                    // linked handles later, so the main row is captured here first.
                    OffertaRiga savedRow = db.OfferteRighe.Include(x => x.RifIdOfferta).FirstOrDefault(x => x.Id == handleRiga.RigaOfferta.Id);

                    if (forceEvents)
                    {
                        Stato savedStatus = Stato.Attivo;

                        // The handle is marked cancelled rather than deleted, which is what allows
                        // the restore branch to reactivate it.
                        handleRiga.Status = Stato.Cancellato;

                        if (saveAfter)
                        {
                            // The guard keeps the count from going below zero. A null accessory
                            // quantity compares as not greater than zero and is left unchanged.
                            if (savedRow.QuantitaAggiuntivaAccessori > 0)
                            {
                                savedRow.QuantitaAggiuntivaAccessori = savedRow.QuantitaAggiuntivaAccessori - 1;
                            }
                        }
                        else
                        {

                            if (savedRow.Quantita > 0)
                            {
                                savedRow.Quantita = savedRow.Quantita - 1;
                            }
                        }

                        // The row is cancelled only when both quantities reach zero. Example:
                        // Quantita 1 and accessories null give Quantita 0 and accessories read as
                        // 0, so the row is cancelled. With Quantita 2 it drops to 1 and the row
                        // stays.
                        if (savedRow.QuantitaAggiuntivaAccessori.GetValueOrDefault() == 0)
                        {
                            if (savedRow.Quantita == 0)
                            {
                                savedRow.Status = Stato.Cancellato;
                            }
                        }

                        // A null row status counts as active here, so child and linked rows are
                        // cancelled only when the row was actually cancelled above.
                        savedStatus = savedRow.Status ?? Stato.Attivo;
                        if (savedRow.TipoRigaGenerico == RowType.Shelf && savedStatus == Stato.Cancellato)
                        {
                            //Nel caso in cui sia una riga shelf va a cancellare le righe associate ad essa.
                            foreach (var subRow in db.OfferteRighe
                                .Where(x => x.Parent != null && (x.Parent.Id == savedRow.Id)))
                            {
                                subRow.Status = Stato.Cancellato;
                            }
                        }

                        // Add events in the same model name linked entities whose handles are
                        // cancelled together with this one. Their rows are cancelled only if the
                        // main row ended up cancelled.
                        foreach (var item in model.Eventi.Cast<EventDetail>().Where(IsAddEvent))
                        {
                            IQueryable<CadHandleRigaOfferta> handleSub = db.CadHandlesRigaOfferta
                                .Include(x => x.RigaOfferta.RifIdOfferta)
                                .Where(x => x.HandleType == tipoCad && x.Handle == item.Ent.Handle && x.RigaOfferta != null
                                && x.RigaOfferta.RifIdOfferta != null && x.RigaOfferta.RifIdOfferta.Id == id);

                            if (handleSub != null)
                            {
                                if (handleSub.Count() > 0)
                                {
                                    // The disambiguation uses the same file-name rule as the main
                                    // lookup. It overwrites handleRiga, which from here on refers
                                    // to the linked handle, not the main one.
                                    if (handleSub.Count() > 1)
                                    {
                                        if (tipoCad == TipoCad.Inventor)
                                        {
                                            handleRiga = handleSub
                                                .Where(x => x.HandleType == tipoCad && x.RigaOfferta.FileDwgProgetto.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                                                .FirstOrDefault();
                                        }
                                        else
                                        {
                                            handleRiga = handleSub
                                                .Where(x => x.HandleType == tipoCad && x.RigaOfferta.FileRvtProgetto.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                                                .FirstOrDefault();
                                        }
                                    }
                                    else
                                    {
                                        handleRiga = handleSub.ToList()[0];
                                    }

                                    if (handleRiga != null)
                                    {
                                        OffertaRiga savedRowForCancel = db.OfferteRighe.Include(x => x.Parent)
                                            .Where(x => x.Id == handleRiga.RigaOfferta.Id)
                                            .FirstOrDefault();
                                        // The linked handle is cancelled even when the main row
                                        // stays active.
                                        handleRiga.Status = Stato.Cancellato;
                                        
                                        if (savedStatus == Stato.Cancellato)
                                        {
                                            savedRowForCancel.Status = Stato.Cancellato;
                                        }
                                    }
                                }
                            }
                        }

                        // When the last non-cancelled child of a Configuration parent is
                        // cancelled, the parent is cancelled too. The query excludes savedRow
                        // itself because its new status is not yet saved.
                        if (savedRow.Status.GetValueOrDefault() == Stato.Cancellato && savedRow.Parent != null)
                        {
                            if (savedRow.Parent.TipoRigaGenerico == RowType.Configuration)
                            {
                                if (!db.OfferteRighe.Any(x => x.Parent.Id == savedRow.Parent.Id && x.Id != savedRow.Id && x.Status != Stato.Cancellato))
                                {
                                    savedRow.Parent.Status = Stato.Cancellato;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Restore branch: the handle is reactivated and one unit is added back,
                        // mirroring the removal branch.
                        Stato savedRowStatus = Stato.Cancellato;
                        handleRiga.Status = Stato.Attivo;

                        if(tipoCad == TipoCad.Revit)
                        {
                            // For Revit the token is the entity's HandleAlt. The handle record is
                            // rewritten with the new entity's Handle and HandleAlt from the event
                            // carrying that HandleAlt, so later lookups by Handle use the new
                            // value.
                            handleRiga.Handle = model.Eventi.FirstOrDefault(x => x.NewEnt.HandleAlt == token).NewEnt.Handle;
                            handleRiga.HandleAlt = model.Eventi.FirstOrDefault(x => x.NewEnt.HandleAlt == token).NewEnt.HandleAlt;
                        }

                        if (saveAfter)
                        {
                            // No lower or upper bound is enforced when adding back.
                            savedRow.QuantitaAggiuntivaAccessori = savedRow.QuantitaAggiuntivaAccessori + 1;
                        }
                        else
                        {
                            savedRow.Quantita = savedRow.Quantita + 1;
                        }

                        // A cancelled row becomes active again as soon as one unit is restored,
                        // whatever the other quantity is.
                        if (savedRow.Status.GetValueOrDefault() == Stato.Cancellato)
                        {
                            savedRow.Status = Stato.Attivo;
                        }
                        // Unlike the removal branch, a null status maps to Cancellato here. Child
                        // and linked rows are reactivated only when the row is known to be active.
                        savedRowStatus = savedRow.Status ?? Stato.Cancellato;

                        // A Shelf row being active brings all its direct child rows back to
                        // active.
                        if (savedRow.TipoRigaGenerico == RowType.Shelf && savedRowStatus == Stato.Attivo)
                        {
                            foreach (var subRow in db.OfferteRighe.Where(x => x.Parent != null && (x.Parent.Id == savedRow.Id)))
                            {
                                subRow.Status = Stato.Attivo;
                            }
                        }
                        // Remove events in the same model are the linked parts to bring back.
                        // As in the removal branch, an ambiguous match is resolved through
                        // FileDwgProgetto for Inventor and FileRvtProgetto otherwise.
                        foreach (var item in model.Eventi.Cast<EventDetail>().Where(IsRemoveEvent))
                        {
                            IQueryable<CadHandleRigaOfferta> savedSubHandles = db.CadHandlesRigaOfferta
                                .Include(x => x.RigaOfferta.RifIdOfferta)
                                .Where(x => x.HandleType == tipoCad && x.Handle == item.Ent.Handle && x.RigaOfferta != null && x.RigaOfferta.RifIdOfferta != null && x.RigaOfferta.RifIdOfferta.Id == id);

                            if (savedSubHandles != null)
                            {
                                if (savedSubHandles.Count() > 0)
                                {
                                    if (savedSubHandles.Count() > 1)
                                    {
                                        if (tipoCad == TipoCad.Inventor)
                                        {
                                            handleRiga = savedSubHandles
                                               .Where(x => x.HandleType == tipoCad && x.RigaOfferta.FileDwgProgetto.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                                               .FirstOrDefault();
                                        }
                                        else
                                        {
                                            handleRiga = savedSubHandles
                                               .Where(x => x.HandleType == tipoCad && x.RigaOfferta.FileRvtProgetto.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                                               .FirstOrDefault();
                                        }
                                    }
                                    else
                                    {
                                        // A single match is taken directly, without checking the
                                        // file name.
                                        handleRiga = savedSubHandles.ToList()[0];
                                    }

                                    if (handleRiga != null)
                                    {
                                        OffertaRiga subRow = db.OfferteRighe.Include(x => x.Parent)
                                            .Where(x => x.Id == handleRiga.RigaOfferta.Id)
                                            .FirstOrDefault();

                                        handleRiga.Status = Stato.Attivo;

                                        if (tipoCad == TipoCad.Revit)
                                        {
                                            // The new handle values come from the first event
                                            // whose NewEnt.Handle equals this event's. That is
                                            // this event itself or an earlier one with the same
                                            // new handle.
                                            handleRiga.Handle = model.Eventi.FirstOrDefault(x => x.NewEnt.Handle == item.NewEnt.Handle).NewEnt.Handle;
                                            handleRiga.HandleAlt = model.Eventi.FirstOrDefault(x => x.NewEnt.Handle == item.NewEnt.Handle).NewEnt.HandleAlt;
                                        }
                                        // The linked handle is always reactivated, but its row is
                                        // reactivated only when the main row is active.
                                        if (savedRowStatus == Stato.Attivo)
                                        {
                                            subRow.Status = Stato.Attivo;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Amounts are recalculated after every status and quantity change, using the
                    // rounding setting of the offer the row belongs to.
                    savedRow.CalcolaImportiUnitarioTotale(savedRow.RifIdOfferta.ArrotondaDecimaliNormalized);

                    // Child rows are queried again so that rows whose status changed above are
                    // also recalculated.
                    List<OffertaRiga> childRows = db.OfferteRighe.Where(x => x.Parent != null && (x.Parent.Id == savedRow.Id)).ToList();
                    if (childRows != null)
                    {
                        if (childRows.Count() > 0)
                        {
                            foreach (var subRow in childRows)
                            {
                                subRow.CalcolaImportiUnitarioTotale(savedRow.RifIdOfferta.ArrotondaDecimaliNormalized);
                            }
                        }
                    }

                    // All modifications made above are written together. If an exception is thrown
                    // before this point, none of them is saved by this call.
                    db.SaveChanges();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Failures are logged with error id 3124 and the exception message only. The
                // caller receives the same false as for a handle that was not found.
                new DataExchangeWriteLog
                {
                    ErrorID = 3124,
                    ErrorMessage = ex.Message
                }.WriteErrorLog();
                return false;
            }
        }
    }
}
