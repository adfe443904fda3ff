/*
 * Exposes four HTTP endpoints on the offer controller. Three of them wrap a single awaited call to
 * the data-exchange service and turn any exception into a false result after filling a log record
 * with a process name, an error ID and the exception message. SaveMultiRows takes a posted list
 * whose first element carries header values. It copies that element's non-null markups, discounts
 * and supplier onto each stored row the list names, recalculates row amounts with the offer's
 * rounding setting, saves, and then calls SyncOfferte for the offer.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

using velsaVex;
using velsaVex.Models;
using velsaVex.DataExchange;

using Newtonsoft.Json;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : velsaVex.Controllers.ControllerBase<velsaVex.Models.OffertaTestata>
    {

        /// <summary>
        /// Returns true only when the awaited check completes without throwing, so the result
        /// carries no detail of what the check found.
        /// </summary>
        [HttpGet]
        [Route("api/offertatestata/CheckSalesForceCompliance/{Offer_Id}")]
        public async Task<bool> CheckSalesForceCompliance(Guid Offer_Id)
        {
            try
            {
                await DataExchangeSalesForceSvc.DataExchangeOverrideCheckSfOffer(Offer_Id);

                return true;
            }
            catch (Exception ex)
            {
                // The log record receives only the process name, a zero error ID and the exception
                // message.
                DataExchangeWriteLog DXlog = new DataExchangeWriteLog();
                DXlog.ProcessName = "APP_OFFER_UPD_CHECKFORCE";
                DXlog.ErrorID = 0;
                DXlog.ErrorMessage = ex.Message;

                return false;
            }

        }


        [Route("api/offertatestata/SaveMultiRows/{IdOfferta}")]
        [HttpPost]
        public bool SaveMultiRows([FromBody] List<velsaVex.Models.OffertaRiga> Righe, Guid IdOfferta)
        {
            // Any exception falls to the catch and gives false, for example an empty list (First
            // throws) or a row Id with no stored row (R is null).
            try
            {
                Models.OffertaRiga Riga_Testata = Righe.First();
                Righe.Remove(Riga_Testata);       // La prima riga la tolgo perché è la testata

                OffertaTestata Offerta_Testata = db.OfferteTestata.FirstOrDefault(o => o.Id == IdOfferta);

                Models.OffertaRiga R;
                foreach (Models.OffertaRiga Riga in Righe)
                {
                    // Area rows are skipped while the context's AreaDiscount flag is false, so
                    // they keep their stored values.
                    if (Riga.TipoRigaGenerico == RowType.Area && db.AreaDiscount == false)
                        continue;

                    // The stored row is reloaded with its supplier and parent. From the posted row
                    // only Id, Tipo, IsEsistente and TipoRigaGenerico are used.
                    R = db.OfferteRighe.Include(i => i.RifFornitore).Include(i => i.Parent).FirstOrDefault(i => i.Id == Riga.Id);

                    // A null header value leaves the row unchanged. With header Sconto1 = 10 and
                    // Sconto2 = null, every row's Sconto1 becomes 10 and each row keeps its own
                    // Sconto2.
                    if (Riga_Testata.Maggiorazione1 != null)
                        R.Maggiorazione1 = Riga_Testata.Maggiorazione1;

                    if (Riga_Testata.Maggiorazione2 != null)
                        R.Maggiorazione2 = Riga_Testata.Maggiorazione2;

                    if (Riga_Testata.Maggiorazione3 != null)
                        R.Maggiorazione3 = Riga_Testata.Maggiorazione3;

                    if (Riga_Testata.Sconto1 != null)
                        R.Sconto1 = Riga_Testata.Sconto1;

                    if (Riga_Testata.Sconto2 != null)
                        R.Sconto2 = Riga_Testata.Sconto2;

                    if (Riga_Testata.Sconto3 != null)
                        R.Sconto3 = Riga_Testata.Sconto3;

                    // A header supplier with a non-empty Id is looked up and replaces the row's
                    // supplier. A null header supplier clears it. A header supplier with an empty
                    // Id leaves it as is.
                    if (Riga_Testata.RifFornitore != null && Riga_Testata.RifFornitore.Id != Guid.Empty)
                        R.RifFornitore = db.Anagrafiche.FirstOrDefault(a => a.Id == Riga_Testata.RifFornitore.Id);
                    else if (Riga_Testata.RifFornitore == null)
                        R.RifFornitore = null;

                    // Keeps the foreign key matching the navigation property, including null when
                    // the lookup finds nothing.
                    R.RifFornitore_Id = R.RifFornitore?.Id;

                    if (Riga.Tipo != null)
                    {
                        R.Tipo = Riga.Tipo;

                        // Existing items get every price, markup, discount and amount set to zero,
                        // which overrides the header values copied above.
                        if (Riga.IsEsistente)
                        {
                            R.ImportoAcquisto = 0;
                            R.ImportoListino = 0;
                            R.Maggiorazione1 = 0;
                            R.Maggiorazione2 = 0;
                            R.Maggiorazione3 = 0;
                            R.Sconto1 = 0;
                            R.Sconto2 = 0;
                            R.Sconto3 = 0;
                            R.ImportoUnitario = 0;
                            R.ImportoTotale = 0;
                        }
                    }

                    // Runs for every processed row, after all copying, using the offer's rounding
                    // setting.
                    R.CalcolaImportiUnitarioTotale(Offerta_Testata.ArrotondaDecimaliNormalized);
                }

                // Commits all changed rows at once, and SyncOfferte is reached only if this
                // succeeds.
                db.SaveChanges();

                SyncOfferte(IdOfferta, false, true);

                return true;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog DXlog = new DataExchangeWriteLog();
                DXlog.ProcessName = "APP_RECS_UPD_DISCOUNT";
                DXlog.ErrorID = 5216;
                DXlog.ErrorMessage = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Makes the same service call as CheckSalesForceCompliance and differs only in the process
        /// name logged on failure.
        /// </summary>
        [Route("api/offertatestata/UpdateSFOpportunity/{Offer_Id}")]
        [HttpGet]
        public async Task<bool> UpdateSFOpportunity(Guid Offer_Id)
        {
            try
            {
                string OfferId = Offer_Id.ToString();

                await DataExchangeSalesForceSvc.DataExchangeOverrideCheckSfOffer(Offer_Id);

                return true;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog DXlog = new DataExchangeWriteLog();
                DXlog.ProcessName = "APP_OFFER_UPD_SFOPPORTUNITY";
                DXlog.ErrorID = 0;
                DXlog.ErrorMessage = ex.Message;

                return false;
            }

        }

        [HttpGet]
        [Route("api/offertatestata/GetAccountData/{Account_Id}")]
        public async Task<bool> GetAccountData(string Account_Id)
        {
            try
            {
                // The account Id string is passed unchanged, and true means only that the call
                // finished without an exception.
                await DataExchangeSalesForceSvc.DataExchangeGetAccountDataFromSF(Account_Id);

                return true;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog DXlog = new DataExchangeWriteLog();
                DXlog.ProcessName = "GET_ACCOUNT_DATA";
                DXlog.ErrorID = 5216;
                DXlog.ErrorMessage = ex.Message;

                return false;
            }

        }
    }

}
