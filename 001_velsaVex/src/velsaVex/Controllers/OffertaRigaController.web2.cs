using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Prices one row from the price lists of its offer (offerta when given, else the row's
        /// own), converting with the tenant currencies valute; nothing is saved here. riferimento
        /// is the parent or user the caller works for; the pricing does not depend on it.
        /// </summary>
        internal void RecalculatePrices(List<TenantValuta> valute, OffertaRiga riga, Guid riferimento, OffertaTestata offerta)
        {
            Guid idOfferta = offerta?.Id ?? riga.RifIdOfferta?.Id ?? riga.RifIdOfferta_Id ?? Guid.Empty;
            new OffertaTestataController(db).RecalculateRowPrices(new List<OffertaRiga> { riga }, idOfferta, valute);
        }

        /// <summary>
        /// Writes the row sent by a client onto the stored row id: its values and the keys of its
        /// references, which the callers have already pointed at rows of this context. Returns
        /// the stored row, or null when there is no row id. sessionId names the client session.
        /// </summary>
        internal OffertaRiga EditOffertaRiga(Guid id, OffertaRiga record, Guid? sessionId)
        {
            OffertaRiga riga = db.OfferteRighe.FirstOrDefault(r => r.Id == id);
            if (riga == null)
            {
                return null;
            }
            db.Entry(riga).CurrentValues.SetValues(record);
            db.SaveChanges();
            return riga;
        }

        /// <summary>
        /// The row id with its article and brand, read with or without change tracking; null
        /// when there is none.
        /// </summary>
        internal OffertaRiga GetRiga(Guid id, bool tracking)
        {
            IQueryable<OffertaRiga> query = db.OfferteRighe.Include(r => r.RifArticolo.RifBrand).Where(r => r.Id == id);
            return (tracking ? query : query.AsNoTracking()).FirstOrDefault();
        }

        /// <summary>
        /// An article connection is copied onto an offer row unless it is cancelled (a null Stato
        /// counts as not cancelled), the rule the offer copies article connections by.
        /// </summary>
        private bool IsAllacciamentoCopiabile(AllacciamentoArticolo allacciamento)
        {
            return allacciamento.Stato.GetValueOrDefault() != Stato.Cancellato;
        }
    }
}
