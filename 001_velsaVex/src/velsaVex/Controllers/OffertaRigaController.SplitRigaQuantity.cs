/*
 * Splits one offer line into several lines: the line's quantity is cut down, copies of the line
 * and its children are made through CopiaRiga, and CAD handles are moved from the original to
 * those copies. Without event details, the stored quantity is divided by quantita, the original
 * keeps the quotient plus the remainder, and quantita minus one copies are made. With event
 * details, the original keeps its quantity less quantitaSQLite, one copy is made, and
 * ApplyEventDetailsAndQuantity works on it. At each stage the unit and total amounts of the lines
 * involved are recomputed with the offer's rounding setting, and db is saved several times along
 * the way. A missing line, a split that leaves nothing, or any exception makes the method return
 * false.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Returns true once the split is saved. The line is looked up by allacciamento_id, while
        /// offertaRigaIdDaAggiornare is only passed on to CopiaRiga. Passing eventDetails selects
        /// the event mode, and quantitaSQLite is read only in that mode.
        /// </summary>
        internal Boolean SplitRigaQuantity(Guid allacciamento_id, int quantita, Guid offertaRigaIdDaAggiornare, List<EventDetail> eventDetails = null, int quantitaSQLite = 0)
        {
            try
            {
                // The offer is loaded with the line because its ArrotondaDecimaliNormalized drives
                // every amount recomputation below, and its Id is passed to CopiaRiga.
                var offertaRigaDaAggiornare = db.OfferteRighe.Where(d => d.Id == allacciamento_id).Include(d => d.RifIdOfferta).FirstOrDefault();

                // quotient becomes the original's new quantity. remainder stays 0 in the event
                // mode, so the addition at the end changes nothing there.
                int quotient = 0;
                int remainder = 0;

                if (offertaRigaDaAggiornare != null)
                {
                    if (eventDetails == null)
                    {
                        // A null quantity skips this check and counts as 1 below. A quantita of 0
                        // reaches the division and throws DivideByZeroException, which the catch
                        // turns into false.
                        if (offertaRigaDaAggiornare.Quantita != null && offertaRigaDaAggiornare.Quantita < quantita)
                            return false;

                        // For example, Quantita 7 and quantita 3 give quotient 2 and remainder 1.
                        // Quantita null and quantita 2 give quotient 0, so the split is refused.
                        quotient = (offertaRigaDaAggiornare.Quantita ?? 1) / quantita;

                        if (quotient == 0)
                            return false;

                        remainder = (offertaRigaDaAggiornare.Quantita ?? 1) % quantita;
                    }
                    else
                    {
                        // The original keeps what is left after taking away quantitaSQLite, for
                        // example 5 - 2 = 3. Only an exact 0 stops the split here. A negative
                        // result passes this check.
                        quotient = (offertaRigaDaAggiornare.Quantita ?? 1) - quantitaSQLite;

                        if (quotient == 0)
                            return false;
                    }

                    var result = new List<OffertaRiga>();

                    // The new quantity is stored by the first SaveChanges below, before any copy
                    // is made. The remainder is added back only at the end.
                    offertaRigaDaAggiornare.Quantita = quotient;
                    // Only children that are not Cancellato are loaded. The same query is run
                    // again each time soft deletions may have changed them.
                    offertaRigaDaAggiornare.Childrens = db.OfferteRighe.Where(d => d.Parent != null && d.Parent.Id == offertaRigaDaAggiornare.Id && d.Status != Stato.Cancellato).ToList();

                    var dataToDelete = new List<OffertaRiga>();

                    // When the original now holds exactly one unit with nothing left over,
                    // accessory quantities on its children are cleared and empty children are
                    // dropped. In the event mode remainder is always 0, so only quotient decides.
                    if (quotient == 1 && remainder == 0)
                    {
                        if (offertaRigaDaAggiornare.Childrens != null && offertaRigaDaAggiornare.Childrens.Count > 0)
                        {
                            foreach (OffertaRiga children in offertaRigaDaAggiornare.Childrens)
                            {
                                children.QuantitaAggiuntivaAccessori = 0;
                                // QuantitaAggiuntivaAccessori was just set to 0, so this test
                                // depends only on the child's own Quantita being null or 0.
                                if (children.Quantita.GetValueOrDefault() == 0 && children.QuantitaAggiuntivaAccessori.GetValueOrDefault() == 0)
                                {
                                    dataToDelete.Add(children);
                                }
                            }

                            if (dataToDelete.Count > 0)
                            {
                                foreach (OffertaRiga tempModel in dataToDelete)
                                {
                                    SoftDelete(tempModel.Id);
                                }
                            }

                            // Saving before the reload lets the query below read the stored state
                            // left by SoftDelete.
                            this.db.SaveChanges();

                            offertaRigaDaAggiornare.Childrens = db.OfferteRighe.Where(d => d.Parent != null && d.Parent.Id == offertaRigaDaAggiornare.Id && d.Status != Stato.Cancellato).ToList();
                        }
                    }

                    // Amounts are recomputed for the new quantity and saved before copies are
                    // made.
                    offertaRigaDaAggiornare.CalcolaImportiUnitarioTotale(offertaRigaDaAggiornare.RifIdOfferta.ArrotondaDecimaliNormalized);
                    if (offertaRigaDaAggiornare.Childrens != null)
                    {
                        if (offertaRigaDaAggiornare.Childrens.Count > 0)
                        {
                            foreach (OffertaRiga offertaRiga in offertaRigaDaAggiornare.Childrens)
                            {
                                offertaRiga.CalcolaImportiUnitarioTotale(offertaRigaDaAggiornare.RifIdOfferta.ArrotondaDecimaliNormalized);
                            }
                        }
                    }

                    this.db.SaveChanges();

                    // The event mode makes exactly one CopiaRiga call. The other mode makes
                    // quantita - 1 calls, so with quantita 3 there are two copies and the original
                    // is the third line.
                    if (eventDetails != null)
                    {
                        // The result is used only when it is an Ok result carrying a list of
                        // lines. Any other result is skipped without error, so result can hold
                        // fewer copies than calls were made.
                        IHttpActionResult actionResult = this.CopiaRiga(offertaRigaIdDaAggiornare, offertaRigaDaAggiornare.Id, offertaRigaDaAggiornare.Id, offertaRigaDaAggiornare.RifIdOfferta.Id, 1, false);

                        if (actionResult is System.Web.Http.Results.OkNegotiatedContentResult<List<OffertaRiga>>)
                        {
                            var value = (System.Web.Http.Results.OkNegotiatedContentResult<List<OffertaRiga>>)actionResult;
                            if (value.Content != null)
                            {
                                List<OffertaRiga> collection = value.Content;

                                if (collection != null)
                                {
                                    // The list is read as the copied line first, followed by its
                                    // copied children. A list with a single element is taken as a
                                    // copy without children and added as it is.
                                    if (collection.Count > 1)
                                    {
                                        var firstCollection = collection.FirstOrDefault();

                                        // The first element is taken off the list. The rest that
                                        // are not Cancellato become the copy's children, sorted by
                                        // DescrizioneEstesa. This is the same choice and order the
                                        // original's children get below, which the index pairing
                                        // of CAD handles relies on.
                                        collection.RemoveAt(0);
                                        firstCollection.Childrens = collection.Where(d => d.Status != Stato.Cancellato).OrderBy(d => d.DescrizioneEstesa).ToList<OffertaRiga>();

                                        if (firstCollection.Childrens != null)
                                        {
                                            // The original's cleanup depends on quotient and
                                            // remainder. The copy's children are cleaned only when
                                            // at least one of them has Quantita above 1. The
                                            // cleanup clears accessory quantities and soft-deletes
                                            // children whose quantity is null or 0.
                                            if (firstCollection.Childrens.Where(d => d.Quantita > 1).Any())
                                            {
                                                var copyChildrenToDelete = new List<OffertaRiga>();

                                                foreach (OffertaRiga copyChild in firstCollection.Childrens)
                                                {
                                                    copyChild.QuantitaAggiuntivaAccessori = 0;
                                                    if (copyChild.Quantita.GetValueOrDefault() == 0 && copyChild.QuantitaAggiuntivaAccessori.GetValueOrDefault() == 0)
                                                    {
                                                        copyChildrenToDelete.Add(copyChild);
                                                    }
                                                }

                                                if (copyChildrenToDelete.Count > 0)
                                                {
                                                    foreach (OffertaRiga tempModel in copyChildrenToDelete)
                                                    {
                                                        SoftDelete(tempModel.Id);
                                                    }
                                                }

                                                this.db.SaveChanges();

                                                // After saving, the copy's children are read back
                                                // from the database with the same non-Cancellato
                                                // filter that is used for the original.
                                                firstCollection.Childrens = db.OfferteRighe.Where(d => d.Parent != null && d.Parent.Id == firstCollection.Id && d.Status != Stato.Cancellato).ToList();
                                            }
                                        }

                                        result.Add(firstCollection);
                                    }
                                    else if (collection != null)
                                    {
                                        if (collection.Count == 1)
                                        {
                                            result.Add(collection.FirstOrDefault());
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Each pass makes one copy with the same arguments and handles its
                        // returned list the same way as the single copy in the event mode.
                        for (int i = 1; i < quantita; i++)
                        {
                            IHttpActionResult actionResult = this.CopiaRiga(offertaRigaIdDaAggiornare, offertaRigaDaAggiornare.Id, offertaRigaDaAggiornare.Id, offertaRigaDaAggiornare.RifIdOfferta.Id, 1, false);

                            if (actionResult is System.Web.Http.Results.OkNegotiatedContentResult<List<OffertaRiga>>)
                            {
                                var value = (System.Web.Http.Results.OkNegotiatedContentResult<List<OffertaRiga>>)actionResult;
                                if (value.Content != null)
                                {
                                    List<OffertaRiga> collection = value.Content;

                                    if (collection != null)
                                    {
                                        if (collection.Count > 1)
                                        {
                                            var firstCollection = collection.FirstOrDefault();

                                            collection.RemoveAt(0);
                                            firstCollection.Childrens = collection.Where(d => d.Status != Stato.Cancellato).OrderBy(d => d.DescrizioneEstesa).ToList<OffertaRiga>();

                                            if (firstCollection.Childrens != null)
                                            {
                                                if (firstCollection.Childrens.Where(d => d.Quantita > 1).Any())
                                                {
                                                    var copyChildrenToDelete = new List<OffertaRiga>();

                                                    foreach (OffertaRiga copyChild in firstCollection.Childrens)
                                                    {
                                                        copyChild.QuantitaAggiuntivaAccessori = 0;
                                                        if (copyChild.Quantita.GetValueOrDefault() == 0 && copyChild.QuantitaAggiuntivaAccessori.GetValueOrDefault() == 0)
                                                        {
                                                            copyChildrenToDelete.Add(copyChild);
                                                        }
                                                    }

                                                    if (copyChildrenToDelete.Count > 0)
                                                    {
                                                        foreach (OffertaRiga tempModel in copyChildrenToDelete)
                                                        {
                                                            SoftDelete(tempModel.Id);
                                                        }
                                                    }

                                                    this.db.SaveChanges();

                                                    firstCollection.Childrens = db.OfferteRighe.Where(d => d.Parent != null && d.Parent.Id == firstCollection.Id && d.Status != Stato.Cancellato).ToList();

                                                }
                                            }

                                            result.Add(firstCollection);
                                        }
                                        else if (collection != null)
                                        {
                                            if (collection.Count == 1)
                                            {
                                                result.Add(collection.FirstOrDefault());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Amounts of each copy and of its children are recomputed with the original
                    // offer's rounding setting.
                    foreach (OffertaRiga offertaR in result)
                    {
                        offertaR.CalcolaImportiUnitarioTotale(offertaRigaDaAggiornare.RifIdOfferta.ArrotondaDecimaliNormalized);
                        if (offertaR.Childrens != null)
                        {
                            foreach (OffertaRiga offertaRiga in offertaR.Childrens)
                            {
                                offertaRiga.CalcolaImportiUnitarioTotale(offertaRigaDaAggiornare.RifIdOfferta.ArrotondaDecimaliNormalized);
                            }
                        }
                    }

                    // The original's CAD handles, connections and children are reloaded together
                    // with their related data. They are needed here to hand handles over to the
                    // copies. Cancellato children are left out, as they are from the copies'.
                    offertaRigaDaAggiornare.CadHandles = db.CadHandlesRigaOfferta.Where(d => d.RigaOfferta != null && d.RigaOfferta.Id == offertaRigaDaAggiornare.Id).ToList();
                    offertaRigaDaAggiornare.Allacciamenti = db.AllacciamentiRigheOfferte.Where(d => d.RigaOfferta != null && d.RigaOfferta.Id == offertaRigaDaAggiornare.Id).Include(d => d.CadHandles).Include(d => d.Allacciamento).ToList();
                    offertaRigaDaAggiornare.Childrens = db.OfferteRighe.Where(d => d.Parent != null && d.Parent.Id == offertaRigaDaAggiornare.Id && d.Status != Stato.Cancellato).Include(d => d.CadHandles).Include(d => d.Allacciamenti.Select(d1 => d1.CadHandles)).Include(d => d.Allacciamenti.Select(d1 => d1.Allacciamento)).ToList();

                    if (offertaRigaDaAggiornare.Childrens != null)
                    {
                        if (offertaRigaDaAggiornare.Childrens.Count > 0)
                        {
                            offertaRigaDaAggiornare.Childrens = offertaRigaDaAggiornare.Childrens.OrderBy(d => d.DescrizioneEstesa).ToList();
                        }
                    }

                    // Allacciamento was included by the query above, so its Codice can be read for
                    // the second sort key.
                    if (offertaRigaDaAggiornare.Allacciamenti != null && offertaRigaDaAggiornare.Allacciamenti.Count > 0)
                    {
                        // Connections are sorted by InternoEsterno, then by connection code,
                        // before they are distributed.
                        offertaRigaDaAggiornare.Allacciamenti = offertaRigaDaAggiornare.Allacciamenti.OrderBy(d => d.InternoEsterno).ThenBy(d => d.Allacciamento.Codice).ToList();
                    }

                    if (eventDetails != null)
                    {
                        // ApplyEventDetailsAndQuantity receives the copies, the original with its
                        // reloaded handles, sorted connections and sorted children, and
                        // quantitaSQLite. Amounts are recomputed after it returns, so any quantity
                        // it sets is reflected in them.
                        ApplyEventDetailsAndQuantity(result, offertaRigaDaAggiornare, eventDetails, quantitaSQLite);

                        foreach (OffertaRiga offertaR in result)
                        {
                            offertaR.CalcolaImportiUnitarioTotale(offertaRigaDaAggiornare.RifIdOfferta.ArrotondaDecimaliNormalized);
                            if (offertaR.Childrens != null)
                            {
                                foreach (OffertaRiga offertaRiga in offertaR.Childrens)
                                {
                                    offertaRiga.CalcolaImportiUnitarioTotale(offertaRigaDaAggiornare.RifIdOfferta.ArrotondaDecimaliNormalized);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Handles are only handed out when the original has more than one. The
                        // original keeps handle 0. Each copy gets the handle right after it, and
                        // that handle is then removed from the original, so the next copy again
                        // takes the one at index 1.
                        if (offertaRigaDaAggiornare.CadHandles != null)
                        {
                            // The count test is repeated inside the loop because each copy removes
                            // one handle. With two handles, only the first copy gets one, and
                            // later copies keep the handles CopiaRiga gave them.
                            if (offertaRigaDaAggiornare.CadHandles.Count > 1)
                            {
                                foreach (OffertaRiga offertaR in result)
                                {
                                    // For example, with handles A B C D, the first copy gets B,
                                    // leaving A C D, and the second copy gets C, leaving A D.
                                    if (offertaRigaDaAggiornare.CadHandles.Count > 1)
                                    {
                                        // The copy's handle list is replaced, not extended, so it
                                        // holds only this one handle.
                                        offertaR.CadHandles = new List<CadHandleRigaOfferta>();
                                        offertaR.CadHandles.Add(offertaRigaDaAggiornare.CadHandles[1]);

                                        if (offertaRigaDaAggiornare.Allacciamenti != null && offertaRigaDaAggiornare.Allacciamenti.Count > 0)
                                        {
                                            // TransferNamedCadHandles runs only when the original
                                            // has connections. It receives the value of the handle
                                            // being moved while that handle is still in the
                                            // original's list.
                                            TransferNamedCadHandles(offertaR, offertaRigaDaAggiornare, offertaRigaDaAggiornare.CadHandles[1].Handle);
                                        }

                                        offertaRigaDaAggiornare.CadHandles.RemoveAt(1);
                                    }

                                    // This block sits outside the parent's count test, so children
                                    // are still handled after the parent's spare handles run out.
                                    // The copy's child at position k is paired with the original's
                                    // child at position k, and the index 1 rule applies to each
                                    // pair.
                                    if (offertaR.Childrens != null)
                                    {
                                        if (offertaR.Childrens.Count > 0)
                                        {
                                            int childOrder = 0;
                                            foreach (OffertaRiga childOffertaR in offertaR.Childrens)
                                            {
                                                if (offertaRigaDaAggiornare.Childrens[childOrder].CadHandles != null)
                                                {
                                                    if (offertaRigaDaAggiornare.Childrens[childOrder].CadHandles.Count > 1)
                                                    {
                                                        childOffertaR.CadHandles = new List<CadHandleRigaOfferta>();
                                                        childOffertaR.CadHandles.Add(offertaRigaDaAggiornare.Childrens[childOrder].CadHandles[1]);

                                                        if (offertaRigaDaAggiornare.Childrens[childOrder].Allacciamenti != null && offertaRigaDaAggiornare.Childrens[childOrder].Allacciamenti.Count > 0)
                                                        {
                                                            TransferNamedCadHandles(childOffertaR, offertaRigaDaAggiornare.Childrens[childOrder], offertaRigaDaAggiornare.Childrens[childOrder].CadHandles[1].Handle);
                                                        }

                                                        offertaRigaDaAggiornare.Childrens[childOrder].CadHandles.RemoveAt(1);
                                                    }
                                                }

                                                childOrder++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The remainder goes back to the original only now, after the copies are made.
                    // In the example of 7 split by 3, the original ends with 2 + 1 = 3.
                    offertaRigaDaAggiornare.Quantita = offertaRigaDaAggiornare.Quantita + remainder;

                    // The original and its children are recomputed again because the remainder may
                    // have changed the quantity, and handles may have been removed from them.
                    offertaRigaDaAggiornare.CalcolaImportiUnitarioTotale(offertaRigaDaAggiornare.RifIdOfferta.ArrotondaDecimaliNormalized);
                    if (offertaRigaDaAggiornare.Childrens != null)
                    {
                        if (offertaRigaDaAggiornare.Childrens.Count > 0)
                        {
                            foreach (OffertaRiga offertaRiga in offertaRigaDaAggiornare.Childrens)
                            {
                                offertaRiga.CalcolaImportiUnitarioTotale(offertaRigaDaAggiornare.RifIdOfferta.ArrotondaDecimaliNormalized);
                            }
                        }
                    }

                    // This is the last save of the call. The earlier saves are already stored, so
                    // a failure before this point leaves the original's new quantity and any soft
                    // deletions in place.
                    this.db.SaveChanges();

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a division by zero or a failed SaveChanges, is logged
                // under ErrorID 3131 with only its message. The caller receives just false.
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ErrorID = 3131,
                    ErrorMessage = ex.Message,
                };
                log.Write();

                return false;
            }
        }
    }
}
