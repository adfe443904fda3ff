/*
 * Holds three OffertaTestataController helpers: a ratio that treats equal operands as 1, a lookup
 * that picks a language-specific description for an Informazioni record with several fallbacks,
 * and a walk along archived checkout links to the last OffertaTestata in the chain. The two
 * lookups read through the controller's shared db context. Each method catches any exception,
 * writes a log entry with its own error number, and returns 0 or null instead of throwing.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using DocumentFormat.OpenXml.Bibliography;
using velsaVex.Controllers;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Transactions;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Calcola il rapporto tra numeratore e denominatore; se i due valori coincidono restituisce 1.
        /// </summary>
        internal double SafeDivide(double numeratore, double denominatore)
        {
            try
            {
                // Equal operands return 1 before dividing, so 0 and 0 give 1 instead of NaN;
                // otherwise plain double division applies, e.g. 6 and 4 give 1.5, and a zero
                // denominator yields infinity rather than an exception.
                return (numeratore == denominatore) ? 1 : numeratore / denominatore;

            }
            catch (Exception ex)
            {
                // Any exception is logged under error 3180 and the caller receives 0.
                new DataExchangeWriteLog() { ErrorID = 3180, ErrorMessage = ex.Message }.WriteLogEntry();
                return 0;
            }
        }

        /// <summary>
        /// Recupero l'informazione in una nuova lingua di quel modello
        /// </summary>
        private string GetLocalizedDescription(Guid Id, Guid? LinguaID)
        {
            try
            {
                // Loads the record with its Descrizione, every localized entry and each entry's
                // Lingua, so the language-name filter below can read Lingua from the loaded data.
                var t = db.Informazioni.Include(mbox => mbox.Descrizione.Descrizioni.Select(d => d.Lingua)).Where(i => i.Id == Id).FirstOrDefault();

                // An unknown Id yields an empty string, while a failure yields null through the
                // catch.
                if (t == null) return string.Empty;

                if (t.Descrizione.Descrizioni == null || t.Descrizione.Descrizioni.Count == 0)
                {
                    return t.Descrizione.DescrizioneBase;
                }

                // Fallback order: an entry for the requested LinguaID, then an entry whose
                // language name is one of three English spellings, then the first entry of any
                // language, and finally DescrizioneBase. A null LinguaID matches only entries
                // whose Lingua_Id is null.
                var descrizioneLocalizzata = t.Descrizione.Descrizioni.Where(x => x.Lingua_Id == LinguaID).Select(y => y.Descrizione);
                String desc = "";

                if (descrizioneLocalizzata != null && descrizioneLocalizzata.Count() > 0)
                {
                    desc = descrizioneLocalizzata.First();
                }
                else
                {
                    // Name matching is exact and case-sensitive, so a language stored as "english"
                    // is not picked here.
                    descrizioneLocalizzata = t.Descrizione.Descrizioni.Where(x => x.Lingua.Descrizione == "inglese" || x.Lingua.Descrizione == "English" || x.Lingua.Descrizione == "ENG").Select(y => y.Descrizione);

                    if (descrizioneLocalizzata != null)
                    {
                        if (descrizioneLocalizzata.Count() > 0)
                        {
                            desc = descrizioneLocalizzata.First();
                        }
                        else
                        {
                            descrizioneLocalizzata = t.Descrizione.Descrizioni.Select(x => x.Descrizione);

                            if (descrizioneLocalizzata != null)
                            {
                                if (descrizioneLocalizzata.Count() > 0)
                                {
                                    desc = descrizioneLocalizzata.First();
                                }
                                else
                                {
                                    desc = t.Descrizione.DescrizioneBase;
                                }
                            }
                            else
                            {
                                desc = t.Descrizione.DescrizioneBase;
                            }
                        }
                    }
                    else
                    {
                        desc = t.Descrizione.DescrizioneBase;
                    }

                }
                return desc;
            }
            catch (Exception ex)
            {
                // Errors, including a null Descrizione on the loaded record, are logged as 3181
                // and return null.
                new DataExchangeWriteLog() { ErrorID = 3181, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }

        #region versione del documento
        /// <summary>
        /// Recupero il documento con l'id indicato e seguo la catena dei checkout archiviati.
        /// Se un checkout archiviato punta al documento stesso, oppure se il documento successivo
        /// nella catena ha una versione inferiore a quella precedente, viene restituito null.
        /// </summary>
        internal OffertaTestata FindCheckedOutOffer(Guid Id)
        {
            try
            {
                // If no record has this Id, the loop condition below dereferences null, and the
                // catch returns null.
                OffertaTestata offertaTestata = this.db.OfferteTestata
                    .Include(x => x.ArchivedCheckout)
                    .Include(x => x.CurrentCheckout.CheckoutId.Utente)
                    .FirstOrDefault(x => x.Id == Id);

                // Each step follows ArchivedCheckout.Chiave to the next record until one has no
                // archived checkout, and that last record is the result.
                while (offertaTestata.ArchivedCheckout != null)
                {
                    if (offertaTestata.ArchivedCheckout.Chiave == offertaTestata.Id)
                        return null;

                    int? versione = offertaTestata.VersionNumber;
                    offertaTestata = this.db.OfferteTestata
                        .Include(x => x.ArchivedCheckout.CheckoutId)
                        .Include(x => x.CurrentCheckout.CheckoutId.Utente)
                        .FirstOrDefault(x => x.Id == offertaTestata.ArchivedCheckout.Chiave);

                    // A drop in version, e.g. 3 followed by 2, ends the walk with null; if either
                    // version is null the comparison is false and the walk continues.
                    if (offertaTestata.VersionNumber < versione)
                        return null;
                }

                return offertaTestata;
            }
            catch (Exception e)
            {
                // Failures are logged under error 5025.
                new DataExchangeWriteLog() { ErrorID = 5025, ErrorMessage = e.Message }.WriteLogEntry();
                return null;
            }
        }

        #endregion
    }
}
