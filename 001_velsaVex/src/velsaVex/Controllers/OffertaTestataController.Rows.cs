using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Adds a new row of the given type to the offer, placed before, after or as child
        /// (BeforeAfterChild 0, 1, 2) of the row RifOffertaRigaId, or at the bottom when that is
        /// null; then renumbers the rows. With ricalcola the offer totals are recalculated too.
        /// </summary>
        internal OffertaRiga CreateOffertaRiga(Guid OffertaTestataId, Guid UserId, RowType Tipo, Guid? RifOffertaRigaId, int BeforeAfterChild, string FileDwg, bool ricalcola)
        {
            OffertaTestata offerta = db.OfferteTestata.Include(o => o.Righe.Select(r => r.Parent)).Include(o => o.Righe.Select(r => r.Next))
                .First(o => o.Id == OffertaTestataId);
            LoginUser utente = db.LoginUsers.FirstOrDefault(u => u.Id == UserId);

            OffertaRiga riga = new OffertaRiga
            {
                RifIdOfferta = offerta,
                Tipo = Tipo,
                FileDwgProgetto = FileDwg,
                RifUtenteCreazione = utente,
                RifUtenteModifica = utente,
                DataCreazione = DateTime.Now,
                DataModifica = DateTime.Now
            };
            db.OfferteRighe.Add(riga);
            if (offerta.Righe == null)
            {
                offerta.Righe = new List<OffertaRiga>();
            }
            offerta.Righe.Add(riga);
            riga = riga.SpostaRiga(RifOffertaRigaId, BeforeAfterChild, true);
            db.SaveChanges();

            SyncOfferte(OffertaTestataId, true, ricalcola);
            return riga;
        }

        /// <summary>
        /// Id of the article with that code in the brand (any brand when null) that is not
        /// cancelled; Guid.Empty when there is none.
        /// </summary>
        internal static Guid FindArticoloId(string codice, Brand brand, IQuoteContext db)
        {
            Guid? brandId = brand?.Id;
            return db.Articoli.Where(a => a.Codice == codice && a.Status != Stato.Cancellato && (brandId == null || a.RifBrand.Id == brandId))
                .Select(a => (Guid?)a.Id).FirstOrDefault() ?? Guid.Empty;
        }
    }
}
