using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Changes the checkout of offer idOfferta for user idUtente. Attivo checks it out to the
        /// user. Any other state checks it in; with Revisionato or Archiviato the offer as it
        /// stands is first kept as a version of that state (ArchiviaVersione). Returns the offer,
        /// or null with the reason in errore when the offer or the user is missing, the offer is
        /// checked out by someone else, or another call is changing its checkout.
        /// </summary>
        internal OffertaTestata ChangeCheckoutState(Guid idOfferta, Guid idUtente, Stato stato, out string errore)
        {
            errore = null;
            Tuple<Guid, Guid> blocco = Tuple.Create(idOfferta, idUtente);
            lock (checkoutLocks)
            {
                if (checkoutLocks.Any(b => b.Item1 == idOfferta))
                {
                    errore = "Checkout dell'offerta in corso di modifica";
                    return null;
                }
                checkoutLocks.Add(blocco);
            }
            try
            {
                OffertaTestata offerta = OffertaDaCheckout(idOfferta, idUtente, out errore);
                if (offerta == null)
                {
                    return null;
                }
                LoginUser utente = db.LoginUsers.First(u => u.Id == idUtente);
                if (stato == Stato.Attivo)
                {
                    if (offerta.CurrentCheckout == null)
                    {
                        Checkout checkout = db.Checkouts.Add(new Checkout { Data = DateTime.Now, Descrizione = "", Stato = Stato.Attivo, Utente = utente });
                        offerta.CurrentCheckout = db.RigheCheckout.Add(new RigaCheckout { CheckoutId = checkout, Chiave = offerta.Id, Tabella = NamesOfTables.OffertaTestata });
                        db.SaveChanges();
                    }
                    return offerta;
                }
                if (stato == Stato.Revisionato || stato == Stato.Archiviato)
                {
                    ArchiviaVersione(offerta, utente, stato);
                }
                RilasciaCheckout(offerta);
                return offerta;
            }
            finally
            {
                lock (checkoutLocks)
                {
                    checkoutLocks.Remove(blocco);
                }
            }
        }

        /// <summary>
        /// Ends the checkout of offer idOfferta by user idUtente: the offer is released as it
        /// stands (no copy is taken at checkout, so what was saved stays). Returns the offer, or
        /// null with the reason in errore when it or the user is missing or someone else has it
        /// checked out.
        /// </summary>
        internal OffertaTestata CancelOffertaCheckout(Guid idOfferta, Guid idUtente, out string errore)
        {
            OffertaTestata offerta = OffertaDaCheckout(idOfferta, idUtente, out errore);
            if (offerta != null)
            {
                RilasciaCheckout(offerta);
            }
            return offerta;
        }

        internal OffertaTestata GetOffer(Guid OffertaID, Guid impersonateUserId)
        {
            return CancelOffertaCheckout(OffertaID, impersonateUserId, out _);
        }

        /// <summary>
        /// The offer with its checkout when user idUtente exists and may change its checkout
        /// (nobody else has it checked out); else null with the reason.
        /// </summary>
        OffertaTestata OffertaDaCheckout(Guid idOfferta, Guid idUtente, out string errore)
        {
            errore = null;
            OffertaTestata offerta = db.OfferteTestata.Include(o => o.CurrentCheckout.CheckoutId.Utente).FirstOrDefault(o => o.Id == idOfferta);
            if (offerta == null || !db.LoginUsers.Any(u => u.Id == idUtente))
            {
                errore = "Offerta o utente non trovati";
                return null;
            }
            Guid? proprietario = offerta.CurrentCheckout?.CheckoutId?.Utente?.Id;
            if (proprietario != null && proprietario != idUtente)
            {
                errore = "Offerta in checkout a un altro utente";
                return null;
            }
            return offerta;
        }

        /// <summary>
        /// Removes the current checkout of the offer (its row and checkout) and saves.
        /// </summary>
        void RilasciaCheckout(OffertaTestata offerta)
        {
            RigaCheckout riga = offerta.CurrentCheckout;
            if (riga != null)
            {
                offerta.CurrentCheckout = null;
                if (riga.CheckoutId != null)
                {
                    db.Checkouts.Remove(riga.CheckoutId);
                }
                db.RigheCheckout.Remove(riga);
            }
            db.SaveChanges();
        }

        /// <summary>
        /// Keeps the offer as it stands as a version of state stato: a copy of its header and
        /// price lists (CreateOffer) and of its rows (OffertaRigaController.CopiaRighe), with its
        /// code, version, revision and master, behind an archived checkout of that state whose
        /// Chiave is the offer. The version the offer had behind it moves behind the copy, so
        /// each version points to the next one. The offer takes the next version number and,
        /// for a revision, the next revision.
        /// </summary>
        void ArchiviaVersione(OffertaTestata offerta, LoginUser utente, Stato stato)
        {
            OffertaTestata copia = CreateOffer(utente.Id, null, offerta.Id, false, false, false, null, null, false, offerta.CrmId, null);
            copia.Codice = offerta.Codice;
            copia.Status = offerta.Status;
            copia.DataCreazione = offerta.DataCreazione;
            copia.DataModifica = offerta.DataModifica;
            copia.VersionNumber = offerta.VersionNumber.GetValueOrDefault();
            copia.RevSequenza = offerta.RevSequenza;
            offerta.MasterId = offerta.MasterId ?? offerta.Id;
            copia.MasterId = offerta.MasterId;

            List<Guid> archiviate = db.OfferteTestata.Where(o => o.ArchivedCheckout != null).Select(o => o.ArchivedCheckout.Id).ToList();
            foreach (RigaCheckout precedente in db.RigheCheckout.Where(r => r.Chiave == offerta.Id && archiviate.Contains(r.Id)).ToList())
            {
                precedente.Chiave = copia.Id;
            }
            Checkout checkout = db.Checkouts.Add(new Checkout { Data = DateTime.Now, Descrizione = "", Stato = stato, Utente = utente });
            copia.ArchivedCheckout = db.RigheCheckout.Add(new RigaCheckout { CheckoutId = checkout, Chiave = offerta.Id, Tabella = NamesOfTables.OffertaTestata });

            offerta.VersionNumber = copia.VersionNumber + 1;
            if (stato == Stato.Revisionato)
            {
                offerta.RevSequenza = offerta.RevSequenza.GetValueOrDefault() + 1;
            }
            db.SaveChanges();

            List<Guid> righe = db.OfferteRighe.Where(r => r.RifIdOfferta.Id == offerta.Id && r.Parent == null && r.Status != Stato.Cancellato)
                .OrderBy(r => r.NumeroRiga).Select(r => r.Id).ToList();
            if (righe.Count > 0)
            {
                new OffertaRigaController(db).CopiaRighe(utente.Id, righe, null, copia.Id, 0, false, null, false);
            }
        }
    }
}
