/*
 * Adds eager loading to the offer-header query, so each OffertaTestata comes back with its price
 * lists, checkout users, currency, extra costs and attachments loaded in one round trip.
 */
using velsaVex.Models;

using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Callers must use the returned query, because Include builds a new query and leaves its
        /// argument unchanged.
        /// </summary>
        protected override IQueryable<OffertaTestata> EntityIncludesThenIncludes(IQueryable<OffertaTestata> query)
        {
            // Select inside Include reaches every element of a collection, and each path also
            // loads its intermediate steps, so RifIdBrand.Parent loads RifIdBrand too.
            return query
                .Include(e => e.Listini.Select(l => l.ListinoCosto.Albero))
                .Include(e => e.Listini.Select(l => l.ListinoCosto.RifIdBrand.Parent))
                .Include(e => e.Listini.Select(l => l.Listino.RifIdBrand.Parent))
                .Include(e => e.CurrentCheckout.CheckoutId.Utente)
                .Include(e => e.ArchivedCheckout.CheckoutId.Utente)
                .Include(e => e.Valuta)
                .Include(e => e.CostiAggiuntivi.Select(ti => ti.Descrizione_Informazione.Descrizione.Descrizioni))
                .Include(e => e.Allegati.Select(a => a.UtenteCreazione))
                .Include(e => e.Allegati.Select(a => a.UtenteModifica))
                .Include(e => e.Allegati.Select(a => a.Parent));
        }
    }
}
