/*
 * Builds copies of one offer's rows with their price-list and cost-list links removed, converting
 * purchase and list prices by a caller-supplied exchange rate when it differs from 1. Rows are
 * read with their article, brand, offer, currency and list references loaded, copied into new
 * unsaved OffertaRiga objects, and returned to the client. No SaveChanges call is made here, so
 * the stored rows keep their values. Any failure is logged with code 5032 and answered with that
 * code as an HTTP 500.
 */
namespace velsaVex.Controllers
{
    using velsaVex.DataExchange;
    using velsaVex.Models;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Web;
    using System.Web.Http;

    public partial class ListinoOffertaController : ControllerBase<ListinoOfferta>
    {
        // ============================================================================
        // *******   API CHE RESTITUISCE LE RIGHE OFFERTA SENZA RIFERIMENTI AI LISTINI   *******      
        // ============================================================================
        [Route("api/ListinoOfferta/ClearAllListsReferences/{IdOfferta}/{newOffertaValutaCambioStr}")]
        [HttpGet]
        public IHttpActionResult ClearAllListsReferences(Guid IdOfferta, string newOffertaValutaCambioStr)
        {
            try
            {
               
                // The rate arrives as a route string, is first passed through
                // TransformDecimalLocale and then parsed with the invariant culture; a string that
                // still fails to parse throws and ends in the 5032 error response.
                var cambio = double.Parse(TransformDecimalLocale(newOffertaValutaCambioStr, true), System.Globalization.CultureInfo.InvariantCulture);
                // The eager includes load the navigation data the copies reuse, including the
                // offer's rounding setting used by the recalculation below.
                var offRighe = (from o in db.OfferteRighe
                                .Include(r => r.RifArticolo.RifBrand)
                                .Include(r => r.RifIdOfferta.Listini.Select(l => l.Listino))
                                .Include(r => r.RifIdOfferta.Listini.Select(l => l.ListinoCosto))
                                .Include(r => r.RifIdOfferta.Valuta)
                                .Include(r => r.RifIdListino)
                                .Include(r => r.RifIdListinoCosto)
                                where o.RifIdOfferta.Id == IdOfferta
                                select o)
                .AsQueryable().ToList();

                List<OffertaRiga> rights = new List<OffertaRiga>();

                foreach (var f in offRighe)
                {
                    // Only the listed amounts, discounts, surcharges, quantities, units and the
                    // article and offer references are carried over; every other property keeps
                    // its default on the copy.
                    var right = new OffertaRiga()
                    {
                        ImportoAcquisto = f.ImportoAcquisto,
                        ImportoListino = f.ImportoListino,
                        ImportoTotale = f.ImportoTotale,
                        ImportoUnitario = f.ImportoUnitario,
                        CalcType = f.CalcType,
                        Sconto1 = f.Sconto1,
                        Sconto2 = f.Sconto2,
                        Sconto3 = f.Sconto3,
                        Quantita = f.Quantita,
                        QuantitaAggiuntivaAccessori = f.QuantitaAggiuntivaAccessori,
                        BaseQuantity = f.BaseQuantity,
                        BaseUnit = f.BaseUnit,
                        BaseUnit_Id = f.BaseUnit_Id,
                        Maggiorazione1 = f.Maggiorazione1,
                        Maggiorazione2 = f.Maggiorazione2,
                        Maggiorazione3 = f.Maggiorazione3,
                        MaggiorazioneArticoloSpeciale = f.MaggiorazioneArticoloSpeciale,                      
                        RifArticolo = f.RifArticolo,
                        RifArticolo_Id = f.RifArticolo_Id,
                        RifIdOfferta = f.RifIdOfferta,
                        RifIdOfferta_Id = f.RifIdOfferta_Id,
                        NumeroRiga = f.NumeroRiga
                    };
                    if (f.RifIdListino != null)
                    {
                        // After these two lines both the reference and its foreign key on the copy
                        // are null, since the key is read from the just-cleared reference.
                        right.RifIdListino = null;
                        right.RifIdListino_Id = right.RifIdListino?.Id;
                    }
                    if (f.RifIdListinoCosto != null)
                    {
                        right.RifIdListinoCosto = null;
                        right.RifIdListinoCosto_Id = right.RifIdListinoCosto?.Id;
                    }
                    // *** Se la valuta da cambiare e' diversa rispetto a quella ORIGINALE su ctesta OFFERTA 
                    // *** devo cambiare anche i VALORI dei PREZZI del Listino...

                    if (cambio != 1)
                    {
                        // Amounts are divided by the rate, e.g. a rate of 1.25 turns a list price
                        // of 100 into 80; null amounts stay null.
                        if (f.ImportoListino != null) right.ImportoListino = f.ImportoListino / cambio;
                        if (f.ImportoAcquisto != null) right.ImportoAcquisto = f.ImportoAcquisto / cambio;

                        // Unit and total amounts are recomputed from the converted prices using
                        // the offer's rounding setting, so they match the new currency.
                        right.CalcolaImportiUnitarioTotale(right.RifIdOfferta.ArrotondaDecimaliNormalized);
                    }

                    // Rows marked Cancellato are still copied and converted but left out of the
                    // result.
                    if (f.Status != Stato.Cancellato)
                        rights.Add(right);

                }
                return Ok(rights.ToArray());
            }
            catch (Exception e)
            {
                // The log entry keeps only the exception message under code 5032.
                DataExchangeWriteLog error = new DataExchangeWriteLog()
                {
                    ErrorID = 5032,
                    ErrorMessage = e.Message
                };
                error.WriteMsg();
                return Content(HttpStatusCode.InternalServerError, 5032);
            }
        }

    }
}
