/*
 * Rescales the list and purchase prices of an offer's rows from the offer's current currency rate
 * to a new one, recalculates each row's totals, and saves everything with one SaveChanges call.
 * Any exception is logged with error code 5696 instead of being rethrown.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Security;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Each converted price is price times new rate divided by the offer's current rate: for
        /// example, 100 at new rate 2 and current rate 4 becomes 50.
        /// </summary>
        internal void ConvertOfferRowPrices(OffertaTestata lOffertaTestata, double lRapportoNew)
        {
            try
            {
                lRapportoNew = Math.Abs(lRapportoNew);
                // Aggiorno tutti gli importi dei singoli articoli:
                var lListRighe = db.OfferteRighe.Include(x => x.RifIdListino).Include(x => x.RifIdListinoCosto).Include(x => x.RifArticolo.RifBrand).Where(w => w.RifIdOfferta.Id == lOffertaTestata.Id).ToList();
                foreach (var lOfferteRiga in lListRighe)
                {
                    // Rows of the *_Existing types keep their prices unchanged.
                    if (lOfferteRiga.Tipo != velsaVex.Models.RowType.Accessory_Existing && lOfferteRiga.Tipo != velsaVex.Models.RowType.Item_Existing && lOfferteRiga.Tipo != velsaVex.Models.RowType.WorkInHouse_Existing && lOfferteRiga.Tipo != velsaVex.Models.RowType.Materials_Existing && lOfferteRiga.Tipo != velsaVex.Models.RowType.MaterialResume_Existing)
                    {
                        // A null price stays null.
                        if (lOfferteRiga.ImportoListino != null)
                            lOfferteRiga.ImportoListino = (lOfferteRiga.ImportoListino * Math.Abs(lRapportoNew)) / Math.Abs(lOffertaTestata.Valuta.RapportoUnita);

                        if (lOfferteRiga.ImportoAcquisto != null)
                            lOfferteRiga.ImportoAcquisto = (lOfferteRiga.ImportoAcquisto * Math.Abs(lRapportoNew)) / Math.Abs(lOffertaTestata.Valuta.RapportoUnita);

                        // Unit and total amounts are rebuilt from the converted prices using the
                        // offer's rounding setting.
                        lOfferteRiga.CalcolaImportiUnitarioTotale(lOfferteRiga.RifIdOfferta.ArrotondaDecimaliNormalized);
                    }
                }

                db.SaveChanges();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lLog = new DataExchangeWriteLog() { ErrorID = 5696, ErrorMessage = ex.Message };
                lLog.WriteLog();

            }
        }
    }

}
