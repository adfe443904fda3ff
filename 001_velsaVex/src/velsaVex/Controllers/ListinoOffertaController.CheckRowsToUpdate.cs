/*
 * Previews how an offer's rows would change when the offer gets new per-brand sale and cost price
 * lists and a new currency rate, and returns the recalculated rows. It loads the offer's rows and
 * header and builds a working copy of each row. For a row whose article's brand has a posted entry
 * with a list, the copy takes the new list's price and is converted when that list's rate changes.
 * It then fills a missing amount from the margin and takes the entry's discounts and surcharges.
 * Other rows are rescaled by the ratio of the old offer rate to the new one and lose their list
 * references.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers {
    public partial class ListinoOffertaController : ControllerBase<ListinoOfferta> {
        /// <summary>
        /// The new offer rate travels in the URL as a string; the posted array holds the proposed
        /// list entries, at most one of which is used per brand.
        /// </summary>
        [HttpPost, Route("api/ListinoOfferta/CheckRowsToUpdate/{IdOfferta}/{newOffertaValutaCambioStr}")]
        public IHttpActionResult CheckRowsToUpdate([FromBody] ListinoOfferta[] Listini, Guid IdOfferta, string newOffertaValutaCambioStr) {
            try {
                // The string goes through TransformDecimalLocale and is then parsed with the
                // invariant culture, so a value that still fails to parse ends in the catch block
                // with error 3264.
                double newOffertaValutaCambio = double.Parse(TransformDecimalLocale(newOffertaValutaCambioStr, true), CultureInfo.InvariantCulture);
                // The includes bring in each article's brand, used to match list entries, and the
                // currencies of the lists already on the row.
                List<OffertaRiga> Righe = db.OfferteRighe.Include(r => r.RifArticolo.RifBrand).Include(r => r.RifIdListino.Valuta).Include(r => r.RifIdListinoCosto.Valuta).Where(r => r.RifIdOfferta.Id == IdOfferta).ToList();
                OffertaTestata Testata = db.OfferteTestata.Include(o => o.Listini.Select(l => l.Listino.Valuta)).Include(o => o.Listini.Select(l => l.ListinoCosto.Valuta)).FirstOrDefault(o => o.Id == IdOfferta);
                // Every row is pointed at this header instance, so the later rounding call reads
                // the same header whose lists are used as the old state.
                Righe.ForEach(r => r.RifIdOfferta = Testata);
                List<TenantValuta> TenantValute = (db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(t => t.Valuta).Where(t => t.Tenant.Id == db.CurrentTenant.Id).ToList());
                List<OffertaRiga> Output = new List<OffertaRiga>();
                foreach (OffertaRiga RigaOriginal in Righe) {
                    // The copy is what gets changed and returned, so the originals stay as loaded;
                    // Status is not copied, and the cancellation check below reads it from the
                    // original.
                    OffertaRiga Riga = new OffertaRiga() {
                        ImportoAcquisto = RigaOriginal.ImportoAcquisto,
                        ImportoListino = RigaOriginal.ImportoListino,
                        ImportoTotale = RigaOriginal.ImportoTotale,
                        ImportoUnitario = RigaOriginal.ImportoUnitario,
                        CalcType = RigaOriginal.CalcType,
                        Sconto1 = RigaOriginal.Sconto1,
                        Sconto2 = RigaOriginal.Sconto2,
                        Sconto3 = RigaOriginal.Sconto3,
                        Quantita = RigaOriginal.Quantita,
                        QuantitaAggiuntivaAccessori = RigaOriginal.QuantitaAggiuntivaAccessori,
                        BaseQuantity = RigaOriginal.BaseQuantity,
                        BaseUnit = RigaOriginal.BaseUnit,
                        BaseUnit_Id = RigaOriginal.BaseUnit_Id,
                        Maggiorazione1 = RigaOriginal.Maggiorazione1,
                        Maggiorazione2 = RigaOriginal.Maggiorazione2,
                        Maggiorazione3 = RigaOriginal.Maggiorazione3,
                        MaggiorazioneArticoloSpeciale = RigaOriginal.MaggiorazioneArticoloSpeciale,
                        RifIdListino = RigaOriginal.RifIdListino,
                        RifIdListino_Id = RigaOriginal.RifIdListino_Id,
                        RifIdListinoCosto = RigaOriginal.RifIdListinoCosto,
                        RifIdListinoCosto_Id = RigaOriginal.RifIdListinoCosto_Id,
                        RifArticolo = RigaOriginal.RifArticolo,
                        RifArticolo_Id = RigaOriginal.RifArticolo_Id,
                        RifIdOfferta = RigaOriginal.RifIdOfferta,
                        RifIdOfferta_Id = RigaOriginal.RifIdOfferta_Id,
                        NumeroRiga = RigaOriginal.NumeroRiga
                    };
                    // A missing sale amount becomes 0 on the copy.
                    if (RigaOriginal.ImportoListino == null || RigaOriginal.ImportoListino == 0) Riga.ImportoListino = 0;
                    if (RigaOriginal.RifArticolo != null) {   
                        bool ListinoChanged = false, CostoChanged = false;
                        Nullable<double> MargineAcquisto = 0;
                        // The margin is read here, before any amount on the copy is changed below.
                        MargineAcquisto = Riga.MargineAcquisto;
                        // Old and new entries are matched on the brand of their sale list, or of
                        // their cost list when the sale list is null.
                        ListinoOfferta ListinoOld = Testata.Listini.FirstOrDefault(l => (l.Listino ?? l.ListinoCosto).RifIdBrand.Id == RigaOriginal.RifArticolo.RifBrand.Id);
                        ListinoOfferta ListinoNew = Listini.FirstOrDefault(l => (l.Listino ?? l.ListinoCosto).RifIdBrand.Id == RigaOriginal.RifArticolo.RifBrand.Id);
                        // Entries that carry at least one list reprice the row; otherwise the row
                        // falls to the rescaling branch below.
                        if (ListinoNew != null && (ListinoNew.Listino != null || ListinoNew.ListinoCosto != null)) {
                            // The sale price is reloaded when a sale list appears or is swapped
                            // for one with another Id.
                            if (ListinoOld?.Listino == null && ListinoNew.Listino != null || ListinoOld?.Listino != null && ListinoNew.Listino != null && ListinoOld.Listino.Id != ListinoNew.Listino.Id) {
                                PrezzoListino DefaultPrezzo = null;
                                // The subquery keeps only the price with the smallest
                                // StartingQuantity for this article in the new list, which counts
                                // as the default price.
                                DbSqlQuery<PrezzoListino> Prezzi = db.PrezziListini.SqlQuery($"SELECT p.* FROM PrezziListino AS p, Listini AS l WHERE p.Listino_Id = l.Id AND l.Id = @p0 AND p.Articolo_Id = @p1 AND p.StartingQuantity = (SELECT MIN(StartingQuantity) FROM PrezziListino AS p2 WHERE p2.Listino_Id = l.Id AND p2.Articolo_Id = p.Articolo_Id)", ListinoNew.Listino.Id, RigaOriginal.RifArticolo.Id).AsNoTracking();
                                if (Prezzi.Count() > 0) DefaultPrezzo = Prezzi.First();
                                if (DefaultPrezzo != null) {
                                    Riga.ImportoListino = DefaultPrezzo.Prezzo;
                                    Riga.RifIdListino = ListinoNew.Listino;
                                    ListinoChanged = true;
                                } else
                                    Riga.RifIdListino = null;
                            } else if ((ListinoOld?.Listino != null && ListinoNew.Listino == null)) 
                                Riga.RifIdListino = null;
                            // Keeps the foreign key in step with the navigation property just set
                            // or cleared.
                            Riga.RifIdListino_Id = Riga.RifIdListino?.Id;
                            // Same reload rule as for the sale list, applied to the cost list and
                            // the purchase amount.
                            if (ListinoOld?.ListinoCosto == null && ListinoNew.ListinoCosto != null || ListinoOld?.ListinoCosto != null && ListinoNew.ListinoCosto != null && ListinoOld.ListinoCosto.Id != ListinoNew.ListinoCosto.Id) {
                                PrezzoListino DefaultPrezzoC = null;
                                DbSqlQuery<PrezzoListino> PrezziC = db.PrezziListini.SqlQuery($"SELECT p.* FROM PrezziListino AS p, Listini AS l WHERE p.Listino_Id = l.Id AND l.Id = @p0 AND p.Articolo_Id = @p1 AND p.StartingQuantity = (SELECT MIN(StartingQuantity) FROM PrezziListino AS p2 WHERE p2.Listino_Id = l.Id AND p2.Articolo_Id = p.Articolo_Id)", ListinoNew.ListinoCosto.Id, RigaOriginal.RifArticolo.Id).AsNoTracking();
                                if (PrezziC.Count() > 0) DefaultPrezzoC = PrezziC.First();
                                if (DefaultPrezzoC != null) {
                                    Riga.ImportoAcquisto = DefaultPrezzoC.Prezzo;
                                    Riga.RifIdListinoCosto = ListinoNew.ListinoCosto;
                                    CostoChanged = true;
                                } else
                                    Riga.RifIdListinoCosto = null;
                            } else if (ListinoOld?.ListinoCosto != null) {
                                if (ListinoNew.ListinoCosto == null) Riga.RifIdListinoCosto = null;
                            }
                            Riga.RifIdListinoCosto_Id = Riga.RifIdListinoCosto?.Id;
                            if (ListinoNew.Listino != null) {
                                // Rates are compared with null read as 1. A freshly loaded price
                                // is only converted with the new rate. An unchanged list's amount
                                // is first converted back with the old rate, stored on the posted
                                // entry as PreviousCambioValutaListino, and then converted
                                // forward.
                                if ((ListinoOld?.CambioValutaListino ?? 1) != (ListinoNew.CambioValutaListino ?? 1)) {
                                    if (!ListinoChanged) {
                                        ListinoNew.PreviousCambioValutaListino = ListinoOld?.CambioValutaListino ?? 1;
                                        Riga.ImportoListino = ConvertFromListinoCurrency(ListinoNew, Riga.ImportoListino ?? 0, false);
                                    }
                                    Riga.ImportoListino = ConvertToListinoCurrency(ListinoNew, Riga.ImportoListino ?? 0, false);
                                }
                            }
                            if (ListinoNew.ListinoCosto != null) {
                                // Same two-step conversion for the purchase amount, with the old
                                // rate stored in PreviousCambioValutaListinoCosto.
                                if ((ListinoOld?.CambioValutaListinoCosto ?? 1) != (ListinoNew.CambioValutaListinoCosto ?? 1)) {
                                    if (!CostoChanged) {
                                        ListinoNew.PreviousCambioValutaListinoCosto = ListinoOld?.CambioValutaListinoCosto ?? 1;
                                        Riga.ImportoAcquisto = ConvertFromListinoCurrency(ListinoNew, Riga.ImportoAcquisto ?? 0, true);
                                    }
                                    Riga.ImportoAcquisto = ConvertToListinoCurrency(ListinoNew, Riga.ImportoAcquisto ?? 0, true);
                                }
                            }
                            // When the entry has only one side, the other side comes from the
                            // saved margin. Example: cost only, purchase 80, margin 20 gives a
                            // sale amount of 80 / 0.8 = 100. Sale only, sale amount 100, margin 20
                            // gives a purchase amount of 100 - 20 = 80. With both lists present,
                            // neither amount is derived.
                            if (MargineAcquisto != null) {
                                if (ListinoNew.Listino == null && ListinoNew.ListinoCosto != null) Riga.ImportoListino = Riga.ImportoAcquisto / (1 - MargineAcquisto / 100);
                                else if (ListinoNew.Listino != null) {
                                    if (ListinoNew.ListinoCosto == null) Riga.ImportoAcquisto = Riga.ImportoListino - (Riga.ImportoListino * MargineAcquisto / 100);
                                }
                            }
                            // The calculation type, discounts and surcharges of the posted entry
                            // replace the row's own before GetMargineAcquisto is called with that
                            // entry.
                            Riga.CalcType = ListinoNew.CalcType;
                            Riga.Sconto1 = ListinoNew.Sconto1;
                            Riga.Sconto2 = ListinoNew.Sconto2;
                            Riga.Sconto3 = ListinoNew.Sconto3;
                            Riga.Maggiorazione1 = ListinoNew.Maggiorazione1;
                            Riga.Maggiorazione2 = ListinoNew.Maggiorazione2;
                            Riga.Maggiorazione3 = ListinoNew.Maggiorazione3;
                            Riga.GetMargineAcquisto(ListinoNew);
                        } else if (ListinoNew == null || (ListinoNew.Listino == null && ListinoNew.ListinoCosto == null)) {
                            if ((Testata.ValutaCambio ?? 1) != newOffertaValutaCambio) {
                                if (RigaOriginal.ImportoListino != null) {
                                    Riga.ImportoListino = (RigaOriginal.ImportoListino * (Testata.ValutaCambio ?? 1)) / newOffertaValutaCambio;
                                }
                                if (RigaOriginal.ImportoAcquisto != null) {
                                    Riga.ImportoAcquisto = (RigaOriginal.ImportoAcquisto * (Testata.ValutaCambio ?? 1)) / newOffertaValutaCambio;
                                }
                            }
                            // List references are dropped, and the foreign key is set from the
                            // now-null reference.
                            if (RigaOriginal.RifIdListino != null) { 
                                Riga.RifIdListino = null;
                                Riga.RifIdListino_Id = Riga.RifIdListino?.Id;
                            }
                            if (RigaOriginal.RifIdListinoCosto != null) { 
                                Riga.RifIdListinoCosto = null;
                                Riga.RifIdListinoCosto_Id = Riga.RifIdListinoCosto?.Id;
                            }
                        }
                    } else {
                        // Rows without an article take the same rate rescaling and keep their list
                        // references.
                        if ((Testata.ValutaCambio ?? 1) != newOffertaValutaCambio) {
                            if (RigaOriginal.ImportoListino != null) {
                                Riga.ImportoListino = (RigaOriginal.ImportoListino * (Testata.ValutaCambio ?? 1)) / newOffertaValutaCambio;
                            }
                            if (RigaOriginal.ImportoAcquisto != null) {
                                Riga.ImportoAcquisto = (RigaOriginal.ImportoAcquisto * (Testata.ValutaCambio ?? 1)) / newOffertaValutaCambio;
                            }
                        }
                    }

                    // Unit and total amounts are recomputed with the header's rounding setting
                    // after all price changes.
                    Riga.CalcolaImportiUnitarioTotale(Riga.RifIdOfferta.ArrotondaDecimaliNormalized);
                    // Cancelled rows are still calculated but left out of the result; a null
                    // Status is read as the enum's default value.
                    if (RigaOriginal.Status.GetValueOrDefault() != Stato.Cancellato)
                        Output.Add(Riga);
                }
                return Ok(Output);
            } catch (Exception e) {
                // Any failure, including parsing and lookups, is logged with its message under
                // code 3264, and the client receives status 500 with that code as the body.
                new DataExchangeWriteLog { ErrorID = 3264, ErrorMessage = e.Message }.Write();
                return Content(HttpStatusCode.InternalServerError, 3264);
            }
        }
    }
}
