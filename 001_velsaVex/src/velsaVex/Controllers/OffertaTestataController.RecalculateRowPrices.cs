/*
 * Recomputes the purchase, list, unit and total amounts of offer rows from the price lists linked
 * to the offer. For each article or accessory row it picks the first offer price-list link, in
 * Sort order, whose sale or cost list belongs to the article's brand. It copies that link's
 * calculation type, discounts and markups onto the row, looks up the article's price in each list
 * and scales it by a currency ratio or an explicit exchange rate. CalcolaImportiUnitarioTotale
 * then derives the unit and total amounts. Rows are changed in place and nothing is saved here,
 * and any exception is logged and stops the loop.
 */
#region using

using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;

#endregion

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Updates the given rows in place. A Guid.Empty id, a null list or an empty list makes it
        /// return without touching anything, and no result or error is passed back to the caller.
        /// </summary>
        internal void RecalculateRowPrices(List<OffertaRiga> righe, Guid idOfferta, List<TenantValuta> ValutaConversioni)
        {
            try
            {
                if (idOfferta != Guid.Empty)
                {
                    if (righe != null)
                    {
                        if (righe.Count > 0)
                        {
                            // This is built once per call, but as a deferred query it runs against
                            // the database again on each Count and FirstOrDefault below. The
                            // includes bring in the currencies and brands that the brand match and
                            // the currency ratio read.
                            var ListiniOfferta = db.ListiniOfferte.Include(t => t.Listino.Valuta).Include(t => t.ListinoCosto.Valuta).Include(t => t.Listino.RifIdBrand).Include(t => t.ListinoCosto.RifIdBrand).Where(T => T.Offerta.Id == idOfferta).OrderBy(T => T.Sort);
                            // The offer header supplies the target currency for the ratios. If no
                            // header is found, reading its Valuta throws and the catch below ends
                            // the whole run.
                            var Offerta = db.OfferteTestata.Include(t => t.Valuta).Where(T => T.Id == idOfferta).FirstOrDefault();
                            foreach (var R in righe)
                            {
                                // Zone and configuration rows carry no price, so their amounts
                                // become null rather than zero.
                                if (R.IsZonaOrConfigurazione)
                                {
                                    R.ImportoTotale = null;
                                    R.ImportoUnitario = null;
                                    R.ImportoListino = null;
                                    R.ImportoAcquisto = null;
                                }
                                if (R.IsArticolo || R.IsAccessorio)
                                {
                                    // A row with no article or no brand cannot be matched to a
                                    // list, so it gets zero amounts and skips the unit and total
                                    // calculation at the end.
                                    if (R.RifArticolo == null || R.RifArticolo.RifBrand == null)
                                    {
                                        R.ImportoAcquisto = 0;
                                        R.ImportoListino = 0;
                                        R.ImportoUnitario = 0;
                                        R.ImportoTotale = 0;
                                    }
                                    else
                                    {
                                        ListinoOfferta LO = null;
                                        if (ListiniOfferta != null)
                                        {
                                            if (ListiniOfferta.Count() > 0)
                                            {
                                                // A link matches if either its sale list or its cost
                                                // list has the article's brand. If two links match,
                                                // the one with the lower Sort wins because the query
                                                // is ordered.
                                                LO = ListiniOfferta.Where(t => (t.Listino != null && t.Listino.RifIdBrand != null && t.Listino.RifIdBrand.Id == R.RifArticolo.RifBrand.Id) || (t.ListinoCosto != null && t.ListinoCosto.RifIdBrand != null && t.ListinoCosto.RifIdBrand.Id == R.RifArticolo.RifBrand.Id)).FirstOrDefault();
                                            }
                                        }

                                        // This runs before the ratios below, which read
                                        // RapportoUnita from these same Valuta objects, using the
                                        // conversions passed in by the caller.
                                        using (ValutaController VC = new ValutaController(db.CurrentTenant?.Descrizione))
                                        {
                                            if (LO?.Listino != null)
                                            {
                                                VC.ApplyTenantValues(new List<Valuta>() { LO.Listino.Valuta }, ValutaConversioni);
                                            }
                                            if (LO?.ListinoCosto != null)
                                            {
                                                VC.ApplyTenantValues(new List<Valuta>() { LO.ListinoCosto.Valuta }, ValutaConversioni);
                                            }
                                        }

                                        // Both list references are cleared before the lookup, so a
                                        // row whose brand no longer matches cannot keep an old
                                        // list. The _Id lines keep each foreign key in step with
                                        // its navigation property, which here means setting it to
                                        // null.
                                        R.RifIdListinoCosto = null;
                                        R.RifIdListinoCosto_Id = R.RifIdListinoCosto?.Id;
                                        R.RifIdListino = null;
                                        R.RifIdListino_Id = R.RifIdListino?.Id;

                                        if (LO != null)
                                        {
                                            // The row takes its calculation type, discounts and
                                            // markups from the matched link, replacing whatever it
                                            // had before.
                                            R.CalcType = LO.CalcType;

                                            R.Sconto1 = LO.Sconto1;
                                            R.Sconto2 = LO.Sconto2;
                                            R.Sconto3 = LO.Sconto3;

                                            R.Maggiorazione1 = LO.Maggiorazione1;
                                            R.Maggiorazione2 = LO.Maggiorazione2;
                                            R.Maggiorazione3 = LO.Maggiorazione3;

                                            if (LO.Listino != null)
                                            {
                                                // This gets the price entry for this article in the
                                                // sale list. If there are several entries, the first
                                                // one returned is used.
                                                var q = db.PrezziListini.Where(t => t.Listino.Id == LO.Listino.Id && t.Articolo.Id == R.RifArticolo.Id);
                                                if (q.Count() > 0)
                                                {
                                                    var p = q.First();
                                                    if (p != null)
                                                    {
                                                        // A ratio of 1 leaves the price as it is when either
                                                        // currency is missing.
                                                        double divisione = 1;
                                                        if (LO.Listino.Valuta != null)
                                                        {
                                                            if (Offerta.Valuta != null)
                                                            {
                                                                divisione = Dividi(LO.Listino.Valuta.RapportoUnita, Offerta.Valuta.RapportoUnita);
                                                            }
                                                        }

                                                        // An explicit exchange rate on the link replaces the
                                                        // ratio worked out from the currencies.
                                                        if (LO.CambioValutaListino != null)
                                                        {
                                                            divisione = LO.CambioValutaListino ?? 1;
                                                        }

                                                        // Only a positive ratio is applied. For example, a
                                                        // price of 100 with a ratio of 1.1 gives 110, while
                                                        // a ratio of 0 or less leaves it at 100.
                                                        R.ImportoListino = p.Prezzo * (divisione > 0 ? divisione : 1);

                                                        R.RifIdListino = LO.Listino;
                                                    }
                                                    else
                                                    {
                                                        // No price entry means the row keeps no sale-list
                                                        // reference and gets a zero list amount.
                                                        R.RifIdListino = null;
                                                        R.ImportoListino = 0;
                                                    }

                                                }
                                                else
                                                {
                                                    R.RifIdListino = null;
                                                    R.ImportoListino = 0;
                                                }
                                                // The foreign key takes the id of the list that was
                                                // kept, or null if none was.
                                                R.RifIdListino_Id = R.RifIdListino?.Id;
                                            }

                                            if (LO.ListinoCosto != null)
                                            {
                                                var q = db.PrezziListini.Where(t => t.Listino.Id == LO.ListinoCosto.Id && t.Articolo.Id == R.RifArticolo.Id);
                                                if (q.Count() > 0)
                                                {
                                                    var p = q.First();
                                                    if (p != null)
                                                    {
                                                        double divisione = 1;
                                                        // The currency ratio here is only worked out when
                                                        // the cost price list and its currency are present.
                                                        if (LO.ListinoCosto != null)
                                                        {
                                                            if (LO.ListinoCosto.Valuta != null)
                                                            {
                                                                if (Offerta.Valuta != null)
                                                                {
                                                                    divisione = Dividi(LO.ListinoCosto.Valuta.RapportoUnita, Offerta.Valuta.RapportoUnita);
                                                                }
                                                            }
                                                        }

                                                        // As with the sale list, an explicit cost exchange
                                                        // rate replaces the computed ratio.
                                                        if (LO.CambioValutaListinoCosto != null)
                                                        {
                                                            divisione = LO.CambioValutaListinoCosto ?? 1;
                                                        }

                                                        // The purchase amount uses the same positive-ratio
                                                        // rule as the list amount above.
                                                        R.ImportoAcquisto = p.Prezzo * (divisione > 0 ? divisione : 1);
                                                        R.RifIdListinoCosto = LO.ListinoCosto;
                                                        // With no sale list on the link, the list amount
                                                        // copies the purchase amount, so the row still has a
                                                        // list price.
                                                        if (LO.Listino == null)
                                                        {
                                                            R.ImportoListino = R.ImportoAcquisto;
                                                        }
                                                    }

                                                }
                                                else
                                                {
                                                    // If the article has no entry in the cost list, the
                                                    // cost reference stays null and the purchase amount
                                                    // is zero.
                                                    R.RifIdListinoCosto = null;
                                                    R.ImportoAcquisto = 0;
                                                }
                                            }
                                            else
                                            {
                                                // If the link has no cost list, the purchase amount
                                                // is zero.
                                                R.RifIdListinoCosto = null;
                                                R.ImportoAcquisto = 0;
                                            }

                                            R.RifIdListinoCosto_Id = R.RifIdListinoCosto?.Id;
                                        }
                                        else
                                        {

                                            // If no link matches the brand, all amounts are zero
                                            // and both list references stay null. CalcType, the
                                            // discounts and the markups keep their previous
                                            // values.
                                            R.ImportoAcquisto = 0;
                                            R.ImportoListino = 0;
                                            R.ImportoTotale = 0;
                                            R.ImportoUnitario = 0;
                                        }
                                        // Rows for existing items or accessories are priced at
                                        // zero whatever the lookup found. Any list references set
                                        // above are still kept.
                                        if (R.Tipo == RowType.Accessory_Existing || R.Tipo == RowType.Item_Existing)
                                        {
                                            R.ImportoAcquisto = 0;
                                            R.ImportoListino = 0;
                                            R.ImportoTotale = 0;
                                            R.ImportoUnitario = 0;
                                        }
                                        // The unit and total amounts are derived from the values
                                        // set above, using the rounding decimals of the row's own
                                        // offer.
                                        R.CalcolaImportiUnitarioTotale(R.RifIdOfferta.ArrotondaDecimaliNormalized);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging with code 3908. Rows handled before the
                // failure keep their new values, and the remaining rows are left unchanged.
                new DataExchangeWriteLog() { ErrorID = 3908, ErrorMessage = ex.Message }.WriteLogErrorInDB();
            }
        }
    }
}
