/*
 * Builds a sample offer filled with random data. CreateOffer makes the header through the other
 * overload and links one price list. It then picks a random client, saves, and reloads the offer
 * with its brand. Next it samples article codes of that brand and hands them to
 * ImportArticleCodes, which adds one saved row per code. Finally it either writes random totals or
 * calls SyncOfferte. ImportArticleCodes logs any exception instead of rethrowing it, so a failure
 * leaves the rows saved so far.
 */
namespace velsaVex.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.Entity;
    using System.Threading;
    using System.Web;
    using System.Web.Http;
    using velsaVex.DataExchange;
    using velsaVex.Models;
    using velsaVex.Enums;

    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        private Guid CreateOffer(Guid responsabileId, bool edit, List<Anagrafica> anas, Guid tenantId)
        {
            var offerta = CreateOffer(responsabileId, "", null, false, false, false, null, null, false, null, null);
            offerta.AutoNum = AutoNum.Totale;
            offerta.Descrizione = string.Format("Offerta del {0}", offerta.Codice);

            var lOff = new ListinoOffertaController(db.CurrentTenant?.Descrizione);
            var listOff = db.ListiniOfferte.Add(new ListinoOfferta
            {
                CambioValutaListino = 1,
                CambioValutaListinoCosto = 1,
                Offerta = offerta,
                PreviousCambioValutaListino = 1,
                PreviousCambioValutaListinoCosto = 1,
                Listino = db.Listini.FirstOrDefault(x => x.Id == tenantId)
            });

            var r = new Random();
            // Next(n) returns 0 to n-1, so this skips a random number of clients and takes the
            // next one. With one or no entries it calls Next(0), which returns 0, so the first
            // entry is used, or null when the list is empty.
            offerta.AnaCliente = anas.Skip(r.Next(Math.Max(0, anas.Count() - 1))).Take(1).FirstOrDefault();

            db.SaveChanges();

            // Reloads the offer with Listini, Listino and RifIdBrand included, because the brand
            // lookup below reads that chain. It throws if the offer has no price list or the list
            // has no brand.
            offerta = db.OfferteTestata.Include(x => x.Listini.Select(y => y.Listino.RifIdBrand)).FirstOrDefault(x => x.Id == offerta.Id);

            List<string> codici = new List<string>();

            var idBrand = offerta.Listini.FirstOrDefault().Listino.RifIdBrand.Id;
            // Only codes of the brand's active articles are fetched, read-only, as the pool to
            // sample from.
            var artList = db.Articoli.AsNoTracking().Where(x => x.RifBrand.Id == idBrand && x.Type == TipoArticolo.Articolo && x.Status != Stato.Cancellato).Select(x => x.Codice).ToList();


            var r1 = new Random();
            var r3 = new Random();
            // The limit is redrawn on every check, so 100 to 249 codes are taken when the pool is
            // not empty, and the same code may repeat. The Count guard skips the loop for an empty
            // pool, where ElementAt would throw.
            for (int i = 0; artList.Count > 0 && i < r1.Next(100, 250); i++)
            {
                codici.Add(artList.ElementAt(r3.Next(artList.Count)));
            }

            ImportArticleCodes(offerta, codici, responsabileId);

            if (edit)
            {
                // Random totals are set directly. With Importo 50000 and draws of 10 and 20, cost
                // is 45000 and list price is 60000.
                offerta.Importo = r.Next(100000);
                offerta.ImportoCosto = (offerta.Importo * (100 - r.Next(40))) / 100;
                offerta.ImportoListino = (offerta.Importo * (100 + r.Next(30))) / 100;
            }
            else
            {
                // Without edit, the offer's amounts are left to SyncOfferte after the rows are in
                // place.
                SyncOfferte(offerta.Id, false, true);
            }

            return offerta.Id;
        }

        private void ImportArticleCodes(OffertaTestata offerta, List<string> codici, Guid tenantId)
        {
            try
            {
                // An offer with no price list gets no rows.
                if (offerta.Listini == null || offerta.Listini.Count == 0)
                    return;

                // The tenant is matched by description, ignoring case. If none matches, the next
                // line throws, and the general catch below logs it.
                var tenant = db.Tenants.FirstOrDefault(x => x.Descrizione.Equals(this.db.CurrentTenant.Descrizione, StringComparison.OrdinalIgnoreCase));

                // Currencies are loaded once and reused for every row built in the loop.
                var valute = db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == tenant.Id).ToList();

                var r1 = new Random();
                var r2 = new Random();
                var r3 = new Random();

                List<string> notFoundCodes = new List<string>();

                foreach (var codice in codici)
                {
                    var listinoOfferta = offerta.Listini.FirstOrDefault();

                    var qta = r1.Next(1, 5);
                    var tipo = RowType.Item;
                    int ord = 0;

                    // Whether the code is on the offer's price list decides which of the three
                    // row-building paths runs.
                    var check = HasListinoArticolo(codice, listinoOfferta, db);

                    if (listinoOfferta != null)
                    {
                        if (check)
                        {
                            // crea la riga nella sezione corretta
                            var row = BuildOfferRow(valute, offerta.Id, tenantId, listinoOfferta.Id, codice, null, null, ord, qta, tenantId, tipo);

                            // Example: a list price of 1000 with a draw of 40 gives a purchase
                            // price of 600, so the purchase discount ranges from 35 to 49 percent.
                            row.ImportoListino = r2.Next(300, 2000);
                            row.ImportoAcquisto = row.ImportoListino - ((row.ImportoListino * r3.Next(35, 50)) / 100);

                            row.Maggiorazione1 = r3.Next(25, 40);
                            row.Sconto1 = r3.Next(10, 35);

                            row.CalcolaImportiAcquistoTotale();

                            row.CalcolaImportiUnitarioTotale(offerta.ArrotondaDecimaliNormalized); // prima totali

                            row.Missingdata = false;
                            // Each row is saved as soon as it is built, so an exception later on
                            // keeps the earlier rows.
                            db.SaveChanges();
                        }
                        else
                        {
                            // The brand comes from the sale price list, or from the cost price
                            // list when the sale list has none. It stays null if neither has one.
                            Brand bd = null;
                            if (listinoOfferta.Listino != null)
                            {
                                if (listinoOfferta.Listino.RifIdBrand != null)
                                {
                                    bd = listinoOfferta.Listino.RifIdBrand;
                                }
                            }

                            if (bd == null)
                            {
                                if (listinoOfferta.ListinoCosto != null)
                                {
                                    if (listinoOfferta.ListinoCosto.RifIdBrand != null)
                                    {
                                        bd = listinoOfferta.ListinoCosto.RifIdBrand;
                                    }
                                }
                            }

                            var idCoo = FindArticoloId(codice, bd, db);

                            // Guid.Empty means no article matched the code within the brand.
                            if (idCoo != Guid.Empty)
                            {
                                // crea la riga nella sezione corretta
                                var fakeRows = new List<OffertaRiga>() { new OffertaRiga() { Tipo = tipo, RifArticolo = new Articolo() { Id = idCoo }, Quantita = qta } };

                                var row = BuildOfferRow(valute, offerta.Id, null, tenantId, fakeRows, null, ord, null, false);

                                row.Quantita = qta;


                                row.ImportoListino = r2.Next(300, 2000);
                                // On this path the purchase discount is drawn from 1 to 49 percent
                                // instead of 35 to 49.
                                row.ImportoAcquisto = row.ImportoListino - ((row.ImportoListino * r3.Next(1, 50)) / 100);

                                row.Maggiorazione1 = r3.Next(25, 40);
                                row.Sconto1 = r3.Next(10, 35);

                                row.CalcolaImportiAcquistoTotale();

                                row.CalcolaImportiUnitarioTotale(offerta.ArrotondaDecimaliNormalized); // prima totali

                                row.Missingdata = false;
                                db.SaveChanges();
                            }
                            else
                            {
                                // An unknown code gets a bare row with just the code and quantity
                                // and no prices.
                                var row = CreateOffertaRiga(offerta.Id, tenantId, tipo, null, ord, null, false);

                                row.Codice = codice;
                                row.Quantita = qta;

                                row.Missingdata = false;
                                db.SaveChanges();
                            }
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // The .NET Framework raises ThreadAbortException again at the end of this catch,
                // so the log entry is written and the abort still goes on.
                new DataExchangeWriteLog() { ErrorID = 5284, ErrorMessage = String.Format("Thread terminato manualmente: {0}", ThreadManagerController.ThreadInfo.ThreadMethods.CreazioneRigheDaCodiciArticoloInternal.ToString()) }.ScriviDataExchangeLog();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 4946, ErrorMessage = ex.Message }.ScriviDataExchangeLog();
            }
        }
    }
}
