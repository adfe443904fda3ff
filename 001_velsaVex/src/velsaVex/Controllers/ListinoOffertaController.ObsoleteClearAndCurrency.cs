/*
 * Part of the ListinoOfferta controller that works with an offer's price lists. An obsolete GET
 * endpoint returns copies of the offer's rows that point at a sale or cost price list. Two helpers
 * multiply or divide an amount by an exchange factor, taken from the offer-list link's own rate or
 * from the list currency's ratio. Another helper loads an offer's list links sorted by Sort, and a
 * last one wraps the base delete. Every method catches exceptions, logs them with its own error id
 * and returns a fallback: a 500 response, 0, null or nothing.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Collections.Generic;
using System.Web.Http;
using System.Net;

namespace velsaVex.Controllers
{
    public partial class ListinoOffertaController : ControllerBase<ListinoOfferta>
    {

        [Obsolete("This method is no longer in use")]
        [Route("api/ListinoOfferta/ClearAllListsReferences/{IdOfferta}")]
        [HttpGet]
        public IHttpActionResult ClearAllListsReferences(Guid IdOfferta)
        {
            try
            {
                // Only rows of the given offer that reference a sale list, a cost list or both are
                // loaded, with the article brand, the offer's lists and the offer currency
                // included.
                var result = db.OfferteRighe.Include(x => x.RifArticolo.RifBrand).Include(x => x.RifIdOfferta.Listini.Select(l => l.Listino)).Include(x => x.RifIdOfferta.Listini.Select(l => l.ListinoCosto)).Include(x => x.RifIdOfferta.Valuta).Include(x => x.RifIdListino).Include(x => x.RifIdListinoCosto).Where(x => x.RifIdOfferta.Id == IdOfferta && (x.RifIdListino != null || x.RifIdListinoCosto != null)).ToList();

                List<OffertaRiga> newList = new List<OffertaRiga>();

                foreach (OffertaRiga record in result)
                {
                    // The copy keeps RifIdListino_Id and RifIdListinoCosto_Id but sets both list
                    // navigation properties to null. The returned rows therefore carry the list
                    // ids without the list entities, and the loaded entities are left untouched.
                    OffertaRiga copia = new OffertaRiga
                    {
                        ImportoAcquisto = record.ImportoAcquisto,
                        ImportoListino = record.ImportoListino,
                        ImportoTotale = record.ImportoTotale,
                        ImportoUnitario = record.ImportoUnitario,
                        CalcType = record.CalcType,
                        Sconto1 = record.Sconto1,
                        Sconto2 = record.Sconto2,
                        Sconto3 = record.Sconto3,
                        Quantita = record.Quantita,
                        QuantitaAggiuntivaAccessori = record.QuantitaAggiuntivaAccessori,
                        BaseQuantity = record.BaseQuantity,
                        BaseUnit = record.BaseUnit,
                        BaseUnit_Id = record.BaseUnit_Id,
                        Maggiorazione1 = record.Maggiorazione1,
                        Maggiorazione2 = record.Maggiorazione2,
                        Maggiorazione3 = record.Maggiorazione3,
                        MaggiorazioneArticoloSpeciale = record.MaggiorazioneArticoloSpeciale,
                        RifIdListino = null,
                        RifIdListino_Id = record.RifIdListino_Id,
                        RifIdListinoCosto = null,
                        RifIdListinoCosto_Id = record.RifIdListinoCosto_Id,
                        RifArticolo = record.RifArticolo,
                        RifArticolo_Id = record.RifArticolo_Id,
                        RifIdOfferta = record.RifIdOfferta,
                        RifIdOfferta_Id = record.RifIdOfferta_Id,
                        NumeroRiga = record.NumeroRiga
                    };

                    // Rows marked Cancellato are dropped after copying, so the returned array can
                    // be shorter than the query result.
                    if (record.Status == Stato.Cancellato)
                        continue;

                    newList.Add(copia);
                }

                return Ok(newList.ToArray());
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog logger = new DataExchangeWriteLog();
                logger.ErrorID = 5032;
                logger.ErrorMessage = ex.Message;
                logger.WriteLogEntry();
                // The response body is the same 5032 that was written to the log.
                return Content(HttpStatusCode.InternalServerError, 5032);
            }
        }

        /// <summary>
        /// The factor starts at 1. With no rate override on the link, the list currency's
        /// RapportoUnita is used when it is positive. With an override, the override is used only
        /// when it is positive. For example, value 100, no override and ratio 1.2 gives 120.
        /// </summary>
        private double ConvertToListinoCurrency(ListinoOfferta item, double value, bool isCosto)
        {
            double ret;
            try
            {
                double d = 1;

                if (isCosto)
                {
                    if (!item.CambioValutaListinoCosto.HasValue)
                    {
                        // A missing currency gives 0 here and leaves the factor at 1. A null
                        // ListinoCosto throws instead, and the catch turns that into a result of
                        // 0.
                        double cambiovaluta = item.ListinoCosto.Valuta?.RapportoUnita ?? 0;

                        if (item.ListinoCosto.Valuta != null && cambiovaluta > 0)
                            d = Math.Abs(cambiovaluta);
                    }
                    else if (item.CambioValutaListinoCosto > 0)
                        d = item.CambioValutaListinoCosto.Value;
                }
                else
                {
                    if (!item.CambioValutaListino.HasValue)
                    {
                        double cambiovaluta = item.Listino.Valuta?.RapportoUnita ?? 0;

                        if (item.Listino.Valuta != null && cambiovaluta > 0)
                            d = Math.Abs(cambiovaluta);
                    }
                    else if (item.CambioValutaListino > 0)
                        d = item.CambioValutaListino.Value;
                }

                ret = value * d;

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog logger = new DataExchangeWriteLog();
                logger.ErrorID = 3265;
                logger.ErrorMessage = ex.Message;
                logger.WriteLogEntry();
                // A failure yields 0, which callers cannot tell apart from a real zero amount.
                ret = 0;
            }
            return ret;
        }

        /// <summary>
        /// This is the inverse of ConvertToListinoCurrency and divides by the factor. When an
        /// override exists, it uses PreviousCambioValuta* in place of the current override. For
        /// example, value 120, no override and ratio 1.2 gives 100.
        /// </summary>
        private double ConvertFromListinoCurrency(ListinoOfferta item, double value, bool isCosto)
        {
            try
            {
                double d = 1;

                if (isCosto)
                {
                    if (!item.CambioValutaListinoCosto.HasValue)
                    {
                        double cambiovaluta = item.ListinoCosto.Valuta?.RapportoUnita ?? 0;

                        if (item.ListinoCosto.Valuta != null && cambiovaluta > 0)
                            d = Math.Abs(cambiovaluta);
                    }
                    else if (item.PreviousCambioValutaListinoCosto > 0)
                        d = item.PreviousCambioValutaListinoCosto;
                }
                else
                {
                    if (!item.CambioValutaListino.HasValue)
                    {
                        double cambiovaluta = item.Listino.Valuta?.RapportoUnita ?? 0;

                        if (item.Listino.Valuta != null && cambiovaluta > 0)
                            d = Math.Abs(cambiovaluta);
                    }
                    else if (item.PreviousCambioValutaListino > 0)
                        d = item.PreviousCambioValutaListino;
                }
                // d is either 1 or a positive rate, so this division never divides by zero.
                return value / d;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog logger = new DataExchangeWriteLog();
                logger.ErrorID = 3683;
                logger.ErrorMessage = ex.Message;
                logger.WriteLogEntry();
                return 0;
            }
        }

        internal List<ListinoOfferta> GetListiniByOfferta(Guid IdOfferta)
        {
            try
            {
                // Only links attached to an offer with this id are returned, ordered by Sort, with
                // both lists, the cost list's currency and both brands included.
                return db.ListiniOfferte.Include(x => x.Listino).Include(x => x.ListinoCosto.Valuta).Include(x => x.Listino.RifIdBrand).Include(x => x.ListinoCosto.RifIdBrand).Where(x => x.Offerta != null && x.Offerta.Id == IdOfferta).OrderBy(x => x.Sort).ToList();
            }


            catch (Exception ex)
            {
                DataExchangeWriteLog logger = new DataExchangeWriteLog();
                logger.ErrorID = 3266;
                logger.ErrorMessage = ex.Message;
                logger.WriteLogEntry();
                // On failure this returns null rather than an empty list, so callers must handle
                // both.
                return null;
            }

        }

        internal void DeleteListinoOfferta(Guid Id)
        {
            try
            {
                // Deletion goes through the base DeleteRecord. Any exception is logged under 3267
                // and swallowed, so the caller gets no sign that it failed.
                DeleteRecord(Id);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog logger = new DataExchangeWriteLog();
                logger.ErrorID = 3267;
                logger.ErrorMessage = ex.Message;
                logger.WriteLogEntry();
            }
        }
    }
}
