using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;
using RowType = velsaVex.Models.RowType;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Controller per la gestione delle Offerte.
    /// </summary>
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {

        /// <summary>
        /// Crea una riga d'offerta in base al codice articolo o codice pnc passato come parametro.
        /// L'articolo viene cercato nel listino dell'offerta e, se non trovato, nel listino costi.
        /// </summary>
        /// <param name="tenantValute">valute del tenant</param>
        /// <param name="offertaId">id dell'offerta</param>
        /// <param name="userId">id dell'utente</param>
        /// <param name="listinoOffertaId">id del listino dell'offerta in cui cercare l'articolo</param>
        /// <param name="rifCodice">codice articolo o codice pnc da cercare</param>
        /// <param name="rifDescrizione">descrizione passata alla creazione della riga</param>
        /// <param name="offertaRigaId">id della riga di riferimento</param>
        /// <param name="quantitaAccessori">valore passato alla creazione della riga</param>
        /// <param name="quantita">quantità della riga</param>
        /// <param name="rifOffertaRigaId">non utilizzato</param>
        /// <param name="tipo">tipo della riga da creare</param>
        /// <returns>la riga creata, oppure null se l'articolo non viene trovato o in caso di errore</returns>
        internal OffertaRiga BuildOfferRow(List<TenantValuta> tenantValute, Guid offertaId, Guid userId, Guid listinoOffertaId, string rifCodice, string rifDescrizione, Guid? offertaRigaId, int quantitaAccessori, int quantita, Guid? rifOffertaRigaId = null, RowType tipo = RowType.Item)
        {
            try
            {
                // Percent signs are stripped before the lookup, so the code compared against the
                // price lists is the cleaned one.
                rifDescrizione = RemovePercentage(rifDescrizione, true);
                rifCodice = RemovePercentage(rifCodice, true);

                var li = db.ListiniOfferte.AsNoTracking()
                          .Include(i => i.Listino)
                          .Include(i => i.ListinoCosto)
                          .FirstOrDefault(i => i.Id == listinoOffertaId);

                // Looks in the quote's own price list only when the quote record and its price
                // list both exist. The code may match either the article code or the product
                // number, ignoring case. Deleted prices and deleted articles are skipped, and the
                // first match wins.
                var prezzoListino = li?.Listino != null
                    ? db.PrezziListini.AsNoTracking().FirstOrDefault(p =>
                        p.Listino.Id == li.Listino.Id && p.Status != Stato.Cancellato &&
                        ((p.Articolo.Codice.Equals(rifCodice, StringComparison.OrdinalIgnoreCase) || p.Articolo.CodPnc.Equals(rifCodice, StringComparison.OrdinalIgnoreCase)) && p.Articolo.Status != Stato.Cancellato))?.Articolo_Id
                    : null;

                           
                // Falls back to the cost price list only when the main list gave no article. That
                // covers a missing quote record, a quote with no price list, and a code not found
                // there.
                if (prezzoListino == null && li?.ListinoCosto?.Id != null)
                {
                    prezzoListino = db.PrezziListini.AsNoTracking().FirstOrDefault(p =>
                        p.Listino.Id == li.ListinoCosto.Id && p.Status != Stato.Cancellato &&
                        ((p.Articolo.Codice.Equals(rifCodice, StringComparison.OrdinalIgnoreCase) || p.Articolo.CodPnc.Equals(rifCodice, StringComparison.OrdinalIgnoreCase)) && p.Articolo.Status != Stato.Cancellato))?.Articolo_Id;
                }

                // If neither list holds the code, no row is built, and the caller gets null just
                // as it does on an error.
                if (prezzoListino is null)
                {
                    return null;
                }

                var offertaRighe = new List<OffertaRiga>()
                {
                    new OffertaRiga()
                    {
                        // The article is set by id alone, with a stub entity. The overload that
                        // builds the row is what fills in its data.
                        RifArticolo = new Articolo { Id = prezzoListino.Value },
                        Tipo = tipo,
                        Quantita = quantita,
                        QuantitaAggiuntivaAccessori = 0
                    }
                };

                // The quote line id is passed as null here. The additional accessory quantity is
                // forced to zero, while quantitaAccessori goes to the overload as its own
                // argument.
                return BuildOfferRow(tenantValute, offertaId, null, userId, offertaRighe
                    , offertaRigaId, quantitaAccessori, rifDescrizione, false);

            }
            catch (Exception ex)
            {
                // Every failure is logged under one fixed error id, and only the exception message
                // is kept.
                var log = new DataExchangeWriteLog()
                {
                    ErrorID = 3175,
                    ErrorMessage = ex.Message
                };
                log.WriteLog();
                return null;
            }
           
        }

    }

}
