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
        /// Adds the rows righe (an article given by id, a type and a quantity) to the offer: each
        /// a new row placed as CreateOffertaRiga places it, filled with its article's catalogue
        /// data and priced from the offer's price lists in the tenant currencies; returns the
        /// first. idRiga is given by no caller (always null). With ricalcola the offer totals are
        /// recalculated too.
        /// </summary>
        internal OffertaRiga BuildOfferRow(List<TenantValuta> tenantValute, Guid offertaId, Guid? idRiga, Guid userId, List<OffertaRiga> righe, Guid? rifOffertaRigaId, int beforeAfterChild, string fileDwg, bool ricalcola)
        {
            OffertaRigaController righeController = new OffertaRigaController(db);
            OffertaRiga prima = null;
            foreach (OffertaRiga dati in righe)
            {
                OffertaRiga riga = CreateOffertaRiga(offertaId, userId, dati.Tipo ?? RowType.Item, rifOffertaRigaId, beforeAfterChild, fileDwg, false);
                riga.RifArticolo = db.Articoli.First(a => a.Id == dati.RifArticolo.Id);
                righeController.CopyArticleDataToOfferRow(riga, userId);
                riga.Quantita = dati.Quantita;
                riga.QuantitaAggiuntivaAccessori = dati.QuantitaAggiuntivaAccessori;
                RecalculateRowPrices(new List<OffertaRiga> { riga }, offertaId, tenantValute);
                prima = prima ?? riga;
            }
            db.SaveChanges();
            SyncOfferte(offertaId, true, ricalcola);
            return prima;
        }

        /// <summary>
        /// Whether the sales price list of the offer list (or else its cost price list) prices a
        /// live article whose code or PNC code is codice, the lookup BuildOfferRow makes.
        /// </summary>
        internal static bool HasListinoArticolo(string codice, ListinoOfferta listinoOfferta, IQuoteContext db)
        {
            Guid? idListino = listinoOfferta?.Listino?.Id ?? listinoOfferta?.ListinoCosto?.Id;
            return idListino != null && db.PrezziListini.Any(p => p.Listino.Id == idListino && p.Status != Stato.Cancellato && p.Articolo.Status != Stato.Cancellato
                && (p.Articolo.Codice.Equals(codice, StringComparison.OrdinalIgnoreCase) || p.Articolo.CodPnc.Equals(codice, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// The offer with its rows loaded tracked in this context by the row loader: the rows
        /// under zone zonaId (all when Guid.Empty) and, with isCad, only those of drawing
        /// fileDwg; null when there is no such offer.
        /// </summary>
        private OffertaTestata LoadOffertaWithRighe(Guid idOfferta, Guid zonaId, bool isCad, string fileDwg)
        {
            OffertaTestata offerta = db.OfferteTestata.FirstOrDefault(o => o.Id == idOfferta);
            if (offerta == null)
            {
                return null;
            }
            List<OffertaRiga> righe = new List<OffertaRiga>();
            Guid? zona = zonaId == Guid.Empty ? null : zonaId;
            string file = isCad ? fileDwg ?? "" : "";
            if (IQuoteContext.UseNewGetRowsFast)
                LoadOfferRows2(zona, file, TipoCad.Indefinito, idOfferta, true, false, isCad, true, ref righe, false, false);
            else
                LoadOfferRows(zona, file, TipoCad.Indefinito, idOfferta, true, false, isCad, true, ref righe, false, false);
            offerta.Righe = righe;
            return offerta;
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
