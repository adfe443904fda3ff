/*
 * Links an offer row to an article and to the sales and cost price lists the row's offer holds for
 * one brand, returns the article that replaces a row's article, and marks all descendant rows of a
 * row as cancelled. Each method catches any exception, writes a log record with its own error code
 * and then returns false, null or nothing. Only LinkOfferRowToItem saves; CancelChildRows changes
 * tracked rows without saving.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        [Route("api/offertariga/LinkOfferRowToItem/{Riga}/{Brand}/{IdArticolo}")]
        [HttpGet]
        public bool LinkOfferRowToItem(Guid Riga, Guid Brand, Guid IdArticolo)
        {
            try
            {
                OffertaRiga r = db.OfferteRighe.FirstOrDefault(x => x.Id == Riga);
                string articolo = r.Codice;

                Articolo a = db.Articoli.FirstOrDefault(x => x.Id == IdArticolo);

                // Reloads the row with the offer's price-list links and the brands of both lists,
                // then takes the first link whose sales list belongs to Brand; if none matches, l
                // is null and the next line throws into the logging path.
                ListinoOfferta l = db.OfferteRighe
                    .Include(y => y.RifIdOfferta.Listini
                                    .Select(z => z.Listino.RifIdBrand))
                    .Include(y => y.RifIdOfferta.Listini
                                    .Select(z => z.ListinoCosto.RifIdBrand))
                    .FirstOrDefault(x => x.Id == Riga)
                    .RifIdOfferta.Listini.FirstOrDefault(x => x.Listino.RifIdBrand.Id == Brand);

                // Each navigation property and its foreign-key id are set together so both agree
                // when saved.
                r.RifIdListino = l.Listino;
                r.RifIdListino_Id = r.RifIdListino?.Id;
                r.RifIdListinoCosto = l.ListinoCosto;
                r.RifIdListinoCosto_Id = r.RifIdListinoCosto?.Id;

                r.RifArticolo = a;
                r.RifArticolo_Id = r.RifArticolo?.Id;

                // Without a current tenant, prices are recalculated with an empty currency list.
                if (!db.PrezziLiberi)
                {
                    var valute = (db.CurrentTenant != null ? db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == db.CurrentTenant.Id).ToList() : new List<TenantValuta>());
                    RecalculatePrices(valute, r, Guid.Empty, null);
                }

                // One save writes the new links and any recalculated prices together.
                db.SaveChanges();

                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5058, ErrorMessage = ex.Message }.EsportaRecord();
                return false;
            }
        }
        [HttpPost]
        [Route("api/OffertaRiga/LoadReplacedBy")]
        public Articolo LoadReplacedBy([FromBody] Guid OffertaRigaId)
        {
            try
            {
                // An unknown row id makes FirstOrDefault return null, so the dereference throws
                // and the caller gets null; a row without an article also gives null.
                return db.OfferteRighe.Include(x => x.RifArticolo.Replacement).FirstOrDefault(x => x.Id == OffertaRigaId).RifArticolo?.ReplacedBy;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 6008, ErrorMessage = ex.Message }.EsportaRecord();
                return null;
            }
        }
        private void CancelChildRows(Guid riga)
        {
            try
            {
                List<OffertaRiga> RigheSpeseConfigurabili = db.OfferteRighe.Where(x => x.Parent != null && x.Parent.Id == riga).ToList();
                if (RigheSpeseConfigurabili != null)
                    if (RigheSpeseConfigurabili.Count() > 0)
                        foreach (OffertaRiga row in RigheSpeseConfigurabili)
                        {
                            // Descendants are handled depth-first, and each nested call catches
                            // its own errors, so one failing branch does not stop its siblings
                            // being cancelled.
                            CancelChildRows(row.Id);
                            row.Status = Stato.Cancellato;
                        }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3100, ErrorMessage = ex.Message }.EsportaRecord();
            }
        }
    }
}
