/*
 * Re-prices every row of one offer against the price-list assignments posted by the client and
 * returns the re-priced rows as new OffertaRiga objects. It first saves each posted assignment
 * that already exists in the database, then loads the offer's rows with their lists and articles
 * and the tenant's currency settings. For each row a copy is built whose list and purchase prices
 * are re-derived: from the article's price in the new list when the assigned list changed, through
 * a round trip in the list currency when it did not, or by dividing by the new exchange rate when
 * no list applies. Discounts, markups and calc type come from the matching assignment, then unit
 * and total amounts are recalculated. Any exception is logged and answered as HTTP 500 with code
 * 3264.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Globalization;
using System.Linq;
using System.Net;
using velsaVex.DataExchange;
using velsaVex.Models;
using System.Web;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class ListinoOffertaController : ControllerBase<ListinoOfferta>
    {
        /// <returns>Lista di oggetti OffertaRiga.</returns>
        [HttpPost]
        [Route("api/ListinoOfferta/GetPriceListsUpdatedRowNew/{newOffertaValutaCambioStr}")]
        [Obsolete("This method is no longer in use, use CheckRowsToUpdate")]
        public IHttpActionResult GetPriceListsUpdatedRowNew([FromBody] ListinoOfferta[] Listini, string newOffertaValutaCambioStr)
        {
            try
            {
                Guid idOffertaTestataGuid = Guid.Empty;
                // The rate string is first normalised by TransformDecimalLocale and then parsed
                // with the invariant culture; a value that still fails to parse throws and ends in
                // the 500 response below.
                var newOffertaValutaCambio = double.Parse(TransformDecimalLocale(newOffertaValutaCambioStr, true), CultureInfo.InvariantCulture);
                // With no posted assignments nothing is updated or computed and null is returned
                // instead of a result.
                if ((Listini == null) || (Listini.Count() == 0)) {
                    return null;
                }
                // Only assignments whose Id already exists are saved through PutListinoOfferta;
                // unknown ones are skipped here but can still be chosen as the matching assignment
                // below.
                foreach (ListinoOfferta itListinoOfferta in Listini) {
                    if (db.ListiniOfferte.FirstOrDefault(p => p.Id == itListinoOfferta.Id) != null) {
                        this.PutListinoOfferta(itListinoOfferta.Id, itListinoOfferta);
                    }
                }
                // The offer is taken from the first assignment, so all posted assignments are
                // expected to belong to the same offer; a null Offerta throws and leads to the 500
                // response.
                idOffertaTestataGuid = Listini[0].Offerta.Id;
                // Eager loading brings in the article, the offer's assignments with both their
                // lists, and the row's own lists, which the matching and comparisons below read
                // for every row.
                List<OffertaRiga> rows = db.OfferteRighe.Include(m => m.RifArticolo.RifBrand).Include(b => b.RifIdOfferta.Listini.Select(p => p.Listino)).Include(k => k.RifIdOfferta.Listini.Select(p => p.ListinoCosto)).Include(a => a.RifIdListino).Include(w => w.RifIdListinoCosto).Where(e => e.RifIdOfferta.Id == idOffertaTestataGuid).ToList();
                List<TenantValuta> valute;
                // Without a current tenant an empty currency list is passed to ApplyTenantValues.
                if (db.CurrentTenant == null) {
                    valute = new List<TenantValuta>();
                } else {
                    valute = db.TenantsValute.Include(h => h.Valuta).Where(t => t.Tenant.Id == db.CurrentTenant.Id).ToList();
                }
                var myOfferteRighe = new List<OffertaRiga>();
                foreach (var item in rows) {
                    // Id and Status are not copied, so the result is a detached copy; Status is
                    // read from the original row at the end of the loop.
                    var newOffertaRiga = new OffertaRiga { ImportoAcquisto = item.ImportoAcquisto, ImportoListino = item.ImportoListino, ImportoTotale = item.ImportoTotale, ImportoUnitario = item.ImportoUnitario, CalcType = item.CalcType, Sconto1 = item.Sconto1, Sconto2 = item.Sconto2, Sconto3 = item.Sconto3, Quantita = item.Quantita, QuantitaAggiuntivaAccessori = item.QuantitaAggiuntivaAccessori, BaseQuantity = item.BaseQuantity, BaseUnit = item.BaseUnit, BaseUnit_Id = item.BaseUnit_Id, Maggiorazione1 = item.Maggiorazione1, Maggiorazione2 = item.Maggiorazione2, Maggiorazione3 = item.Maggiorazione3, MaggiorazioneArticoloSpeciale = item.MaggiorazioneArticoloSpeciale, RifIdListino = item.RifIdListino, RifIdListino_Id = item.RifIdListino_Id, RifIdListinoCosto = item.RifIdListinoCosto, RifIdListinoCosto_Id = item.RifIdListinoCosto_Id, RifArticolo = item.RifArticolo, RifArticolo_Id = item.RifArticolo_Id, RifIdOfferta = item.RifIdOfferta, RifIdOfferta_Id = item.RifIdOfferta_Id, NumeroRiga = item.NumeroRiga };
                    // A missing list price becomes 0, so later conversions never start from null.
                    if ((item.ImportoListino == null) || (item.ImportoListino == 0)) {
                        newOffertaRiga.ImportoListino = 0;
                    }
                    // Every row comes from the same offer, so each row that has an article gets
                    // the same assignment: the first posted one whose Id is among the offer's
                    // assignments. Rows without an article use the plain division at the end.
                    var matchingPriceList = item.RifArticolo != null ? Listini.Where(p => item.RifIdOfferta.Listini.Any(o => o.Id == p.Id)).FirstOrDefault() : null;
                    if (matchingPriceList != null) {
                        // Tenant values are applied to the currencies of both lists before any
                        // conversion; the helper controller is disposed right after.
                        using (var ivc = new ValutaController(db.CurrentTenant?.Descrizione)) {
                            if (matchingPriceList.Listino != null) {
                                ivc.ApplyTenantValues(new List<Valuta> { matchingPriceList.Listino.Valuta }, valute);
                            }
                            if (matchingPriceList.ListinoCosto != null) {
                                ivc.ApplyTenantValues(new List<Valuta> { matchingPriceList.ListinoCosto.Valuta }, valute);
                            }
                        }
                        // These queries are only built here; each FirstOrDefault below runs its
                        // own lookup for the current row's article.
                        var prezziListino = matchingPriceList.Listino != null ? db.PrezziListini.Include(k => k.Articolo).Where(p => p.Listino.Id == matchingPriceList.Listino.Id) : null;
                        var prezziListinoCosto = matchingPriceList.ListinoCosto != null ? db.PrezziListini.Include(k => k.Articolo).Where(p => p.Listino.Id == matchingPriceList.ListinoCosto.Id) : null;
                        // The list changed when the Ids differ; two null lists count as unchanged
                        // and go to the else branch.
                        if (item.RifIdListino?.Id != matchingPriceList.Listino?.Id)
                        {
                            // Row had no list: the current amount, converted to the list currency,
                            // is kept unless the new list has a price for the article. The row is
                            // linked to the new list only when such a price was found.
                            if (item.RifIdListino == null)
                            {
                                var importoListino = ConvertToListinoCurrency(matchingPriceList, item.ImportoListino ?? 0, false);
                                PrezzoListino newPrezzoListino = null;
                                if (prezziListino != null) {
                                    if (item.RifArticolo != null) {
                                        newPrezzoListino = prezziListino.FirstOrDefault(p => p.Articolo.Id == item.RifArticolo.Id);
                                        if (newPrezzoListino != null) {
                                            importoListino = newPrezzoListino.Prezzo ?? 0;
                                        }
                                    }
                                }
                                newOffertaRiga.ImportoListino = ConvertFromListinoCurrency(matchingPriceList, importoListino, false);
                                newOffertaRiga.RifIdListino = newPrezzoListino != null ? matchingPriceList.Listino : null;
                            }
                            else
                            {
                                // Row had another list: the same lookup applies, and again the
                                // link to the new list is set only when the article has a price
                                // there, otherwise the row ends up with no list.
                                var importoListino = ConvertToListinoCurrency(matchingPriceList, item.ImportoListino ?? 0, false);
                                PrezzoListino newPrezzoListino = null;
                                if (prezziListino != null) {
                                    if (item.RifArticolo != null) {
                                        newPrezzoListino = prezziListino.FirstOrDefault(p => p.Articolo.Id == item.RifArticolo.Id);
                                        if (item.RifIdListino.Id != matchingPriceList.Listino.Id && newPrezzoListino != null)
                                        {
                                            importoListino = newPrezzoListino.Prezzo ?? 0;
                                        }
                                    }
                                }
                                newOffertaRiga.ImportoListino = ConvertFromListinoCurrency(matchingPriceList, importoListino, false);
                                newOffertaRiga.RifIdListino = newPrezzoListino != null ? matchingPriceList.Listino : null;
                            }
                            // Keeps the foreign key in line with the navigation property just set.
                            newOffertaRiga.RifIdListino_Id = newOffertaRiga.RifIdListino?.Id;
                        }
                        else
                        {
                            if (item.RifIdListino == null)
                            {
                                // Unchanged and no list: the amount is just rescaled, for example
                                // 120 with a rate of 1.2 becomes 100.
                                if (item.ImportoListino != null) {
                                    newOffertaRiga.ImportoListino = (item.ImportoListino / newOffertaValutaCambio);
                                }
                            }
                            else
                            {
                                // Unchanged list: the price goes to the list currency and back,
                                // keeping the list link copied above.
                                var importoListino = ConvertToListinoCurrency(matchingPriceList, item.ImportoListino ?? 0, false);
                                newOffertaRiga.ImportoListino = ConvertFromListinoCurrency(matchingPriceList, importoListino, false);
                            }
                        }
                        // listino di costo
                        if (item.RifIdListinoCosto?.Id != matchingPriceList.ListinoCosto?.Id)
                        {
                            if (item.RifIdListinoCosto == null)
                            {
                                var importoAcquisto = ConvertToListinoCurrency(matchingPriceList, item.ImportoAcquisto ?? 0, true);
                                PrezzoListino newPrezzoListino = null;
                                if (prezziListinoCosto != null) {
                                    if (item.RifArticolo != null) {
                                        newPrezzoListino = prezziListinoCosto.FirstOrDefault(p => p.Articolo.Id == item.RifArticolo.Id);
                                        if (newPrezzoListino != null) {
                                            importoAcquisto = newPrezzoListino.Prezzo ?? 0;
                                        }
                                    }
                                }
                                newOffertaRiga.ImportoAcquisto = ConvertFromListinoCurrency(matchingPriceList, importoAcquisto, true);
                                newOffertaRiga.RifIdListinoCosto = newPrezzoListino != null ? matchingPriceList.ListinoCosto : null;
                            }
                            else
                            {
                                // Row had another cost list: the article price in the new cost
                                // list replaces the amount, and the link is cleared when no such
                                // price exists.
                                var importoAcquisto = ConvertToListinoCurrency(matchingPriceList, item.ImportoAcquisto ?? 0, true);
                                PrezzoListino newPrezzoListino = null;
                                if (prezziListinoCosto != null) {
                                    if (item.RifArticolo != null) {
                                        newPrezzoListino = prezziListinoCosto.FirstOrDefault(p => p.Articolo.Id == item.RifArticolo.Id);
                                        if (item.RifIdListinoCosto.Id != matchingPriceList.ListinoCosto.Id && newPrezzoListino != null)
                                        {
                                            importoAcquisto = newPrezzoListino.Prezzo ?? 0;
                                        }
                                    }
                                }
                                newOffertaRiga.ImportoAcquisto = ConvertFromListinoCurrency(matchingPriceList, importoAcquisto, true);
                                newOffertaRiga.RifIdListinoCosto = newPrezzoListino != null ? matchingPriceList.ListinoCosto : null;
                            }
                            // Keeps the cost-list foreign key in line with the navigation
                            // property.
                            newOffertaRiga.RifIdListinoCosto_Id = newOffertaRiga.RifIdListinoCosto?.Id;
                        }
                        else
                        {
                            if (item.RifIdListinoCosto == null)
                            {
                                if (item.ImportoAcquisto != null) {
                                    // Same rescaling as the list price, for example 50 with a rate
                                    // of 2 becomes 25.
                                    newOffertaRiga.ImportoAcquisto = (item.ImportoAcquisto / newOffertaValutaCambio);
                                }
                            }
                            else
                            {
                                var importoAcquisto = ConvertToListinoCurrency(matchingPriceList, item.ImportoAcquisto ?? 0, false);
                                newOffertaRiga.ImportoAcquisto = ConvertFromListinoCurrency(matchingPriceList, importoAcquisto, false);
                            }
                        }
                        // The assignment's calc type, discounts and markups replace the row's own
                        // values.
                        newOffertaRiga.CalcType = matchingPriceList.CalcType;
                        newOffertaRiga.Sconto1 = matchingPriceList.Sconto1;
                        newOffertaRiga.Sconto2 = matchingPriceList.Sconto2;
                        newOffertaRiga.Sconto3 = matchingPriceList.Sconto3;
                        newOffertaRiga.Maggiorazione1 = matchingPriceList.Maggiorazione1;
                        newOffertaRiga.Maggiorazione2 = matchingPriceList.Maggiorazione2;
                        newOffertaRiga.Maggiorazione3 = matchingPriceList.Maggiorazione3;

                        // Runs after both prices and all discounts and markups are set, since it
                        // works from those values.
                        newOffertaRiga.GetMargineAcquisto(matchingPriceList);
                    }
                    else
                    {
                        // No matching assignment: both prices are only divided by the new exchange
                        // rate.
                        if (item.ImportoListino != null) {
                            newOffertaRiga.ImportoListino = (item.ImportoListino / newOffertaValutaCambio);
                        }
                        if (item.ImportoAcquisto != null) {
                            newOffertaRiga.ImportoAcquisto = (item.ImportoAcquisto / newOffertaValutaCambio);
                        }
                    }
                    // Unit and total amounts are derived from the final prices, rounded by the
                    // offer's decimal setting.
                    newOffertaRiga.CalcolaImportiUnitarioTotale(newOffertaRiga.RifIdOfferta.ArrotondaDecimaliNormalized);
                    // Rows whose status is Cancellato are computed but left out of the result; a
                    // missing status uses the enum's default value.
                    if (item.Status.GetValueOrDefault() != Stato.Cancellato)
                        myOfferteRighe.Add(newOffertaRiga);
                }
                return Ok(myOfferteRighe);

            } catch (Exception ex) {
                // Only the exception message is logged, under the same code that is returned to
                // the caller.
                var log = new DataExchangeWriteLog { ErrorID = 3264, ErrorMessage = ex.Message };
                log.WriteLogErrore();
                return Content(HttpStatusCode.InternalServerError, 3264);
            }
        }
    }

}
