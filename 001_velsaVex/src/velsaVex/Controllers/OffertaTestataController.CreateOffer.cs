/*
 * Builds and saves a new offer header, either copied from an existing offer or empty with a
 * temporary customer. The source offer is read untracked and its values are copied onto a freshly
 * added entity. The customer, code, status, dates and user are then set, and the source's
 * price-list links are re-created. With autoCheckOut the offer is saved twice: once to give it its
 * id, and again to store that id on its checkout row.
 */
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
        /// Creates a new offer of the user: a copy of the header and price lists of
        /// ProgettoDaDuplicareId when given, else an empty offer in the default language with a
        /// temporary customer. The code is PrefissoCodice followed by the next number of that
        /// prefix. With autoCheckOut the user checks the new offer out; a template copy
        /// (FromTemplate or isTemplateCopy) keeps NomeTemplateDuplicato as description.
        /// </summary>
        internal OffertaTestata CreateOffer(Guid UserId, string PrefissoCodice, Guid? ProgettoDaDuplicareId, bool autoCheckOut, bool isTemplateCopy, bool FromTemplate, string NomeTemplateDuplicato, Guid? AnaClienteId, bool sync, string CRMId, AccessScope? Scope)
        {
            LoginUser utente = db.LoginUsers.Include(u => u.Workroups.Select(w => w.Workgroup)).FirstOrDefault(u => u.Id == UserId);

            OffertaTestata sorgente = null;
            if (ProgettoDaDuplicareId.HasValue)
            {
                // Read untracked, so the source stays unchanged in this context while its values
                // are copied.
                sorgente = db.OfferteTestata.AsNoTracking().Include(o => o.Listini.Select(l => l.Listino)).Include(o => o.Listini.Select(l => l.ListinoCosto))
                    .FirstOrDefault(o => o.Id == ProgettoDaDuplicareId.Value);
            }

            OffertaTestata offerta = new OffertaTestata();
            db.OfferteTestata.Add(offerta);
            if (sorgente != null)
            {
                // SetValues copies every scalar of the source, Id included, so the new offer's own
                // Id is kept and restored afterwards.
                Guid id = offerta.Id;
                db.Entry(offerta).CurrentValues.SetValues(sorgente);
                offerta.Id = id;
                // The copy starts with no checkout, no archive link, revision 0 and no version
                // number.
                offerta.CurrentCheckout_Id = null;
                offerta.ArchivedCheckout_Id = null;
                offerta.RevSequenza = 0;
                offerta.VersionNumber = null;
            }
            else
            {
                // Falls back to the first language found when none is marked default.
                offerta.RifLanguage = db.Lingue.FirstOrDefault(l => l.ValoreDefault) ?? db.Lingue.FirstOrDefault();
                // Takes the user's first workgroup link that has a workgroup; null when the user
                // or its links are missing.
                offerta.Workgroup = utente?.Workroups?.Select(w => w.Workgroup).FirstOrDefault(w => w != null);
                Anagrafica anagrafica = new Anagrafica { Type = TipoAnagrafica.Temporaneo };
                AnagraficaIndirizzo indirizzo = new AnagraficaIndirizzo { Anagrafica = anagrafica, Type = TipoIndirizzo.Principale };
                anagrafica.Indirizzi = new List<AnagraficaIndirizzo> { indirizzo };
                offerta.AnaCliente = anagrafica;
                offerta.AnaClienteIndirizzo = indirizzo;
            }

            // An explicit customer replaces both the copied one and the temporary one; when the id
            // matches nothing, customer and address become null.
            if (AnaClienteId.HasValue)
            {
                offerta.AnaCliente = db.Anagrafiche.FirstOrDefault(a => a.Id == AnaClienteId.Value);
                offerta.AnaClienteIndirizzo = db.AnagraficheIndirizzi.FirstOrDefault(i => i.Anagrafica.Id == AnaClienteId.Value && i.Type == TipoIndirizzo.Principale);
            }

            // The NullString sentinel means no prefix.
            string prefisso = PrefissoCodice == ConstStrings.NullString ? null : PrefissoCodice;
            if (isTemplateCopy || FromTemplate)
            {
                offerta.Descrizione = NomeTemplateDuplicato ?? offerta.Descrizione;
            }
            // With no or empty prefix every offer is counted, otherwise only codes starting with
            // the prefix. The count runs on the database, so the unsaved new offer is not
            // included. For example, with prefix "OF" and 4 matching offers, the code is "OF5".
            int progressivo = db.OfferteTestata.Count(o => (prefisso ?? "") == "" || o.Codice.StartsWith(prefisso)) + 1;
            offerta.Codice = (prefisso ?? "") + progressivo.ToString();
            offerta.Status = Stato.Attivo;
            offerta.CrmId = CRMId;
            offerta.DataCreazione = DateTime.Now;
            offerta.DataModifica = DateTime.Now;
            offerta.RifUtenteCreazione = utente;
            offerta.RifUtenteModifica = utente;

            if (sorgente != null)
            {
                // Each price list is looked up again in this context rather than taken from the
                // untracked source, so the new links refer to existing tracked lists. Exchange
                // rates are copied unchanged.
                foreach (ListinoOfferta listino in sorgente.Listini)
                {
                    db.ListiniOfferte.Add(new ListinoOfferta
                    {
                        Offerta = offerta,
                        Listino = db.Listini.FirstOrDefault(l => l.Id == listino.Listino.Id),
                        ListinoCosto = listino.ListinoCosto == null ? null : db.Listini.FirstOrDefault(l => l.Id == listino.ListinoCosto.Id),
                        CambioValutaListino = listino.CambioValutaListino,
                        CambioValutaListinoCosto = listino.CambioValutaListinoCosto,
                        PreviousCambioValutaListino = listino.PreviousCambioValutaListino,
                        PreviousCambioValutaListinoCosto = listino.PreviousCambioValutaListinoCosto
                    });
                }
            }

            RigaCheckout riga = null;
            // The new checkout belongs to the creating user and is made current on the offer
            // before the first save.
            if (autoCheckOut)
            {
                Checkout checkout = new Checkout { Data = DateTime.Now, Descrizione = "", Stato = Stato.Attivo, Utente = utente };
                db.Checkouts.Add(checkout);
                riga = new RigaCheckout { CheckoutId = checkout, Tabella = NamesOfTables.OffertaTestata };
                db.RigheCheckout.Add(riga);
                offerta.CurrentCheckout = riga;
            }

            db.SaveChanges();

            if (riga != null)
            {
                // The offer's id exists only once it is saved.
                riga.Chiave = offerta.Id;
                // A second save stores the key on the checkout row.
                db.SaveChanges();
            }

            if (sync)
            {
                SyncOfferte(offerta.Id, false, true);
            }

            return offerta;
        }
    }
}
