/*
 * Recalculates and saves the stored totals of offers, and returns offers as HTTP results, logging
 * any caught exception with a numeric error id through DataExchangeWriteLog. SyncOfferte loads one
 * offer or all of them with their extra costs and rows. It can renumber the rows, then recomputes
 * the sale, cost and list totals and the extra costs, and saves everything in one SaveChanges
 * call. GetOffertaVersion reads its id as an offer id, or in "full" mode as a row id whose parent
 * offer is fetched. GetOfferta returns a single offer, and all three methods share the
 * controller's db context.
 */
#pragma warning disable 1591
#define DEBUG
#define TRACE
namespace velsaVex.Controllers
{
    using System;
    using System.Linq;
    using System.Web.Http;
    using System.Collections.Generic;
    using DevExpress.Xpo;
    using velsaVex.Models;
    using System.Net.Http;
    using System.Web.Http.Results;
    using System.Net;
    using velsaVex.DataExchange;
    using System.Data.Entity;
    using System.Data.Entity.Validation;
    

    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        internal void SyncOfferte(Guid? offertaId = null, bool aggiornaNrRigaSuTutteLeRighe = false, bool aggiornaDataModifica = true)
        {
            try
            {
                List<OffertaTestata> item;

                // With no id, every offer is loaded; the nested Include also brings in each row's
                // Parent.
                if (!offertaId.HasValue)
                    item = db.OfferteTestata.Include(ot => ot.CostiAggiuntivi).Include(ot => ot.Righe.Select(x => x.Parent)).ToList();
                else
                    item = db.OfferteTestata.Include(ot => ot.CostiAggiuntivi).Include(ot => ot.Righe.Select(x => x.Parent)).Where(ot => ot.Id == offertaId).ToList();

                if (item != null && item.Count() > 0)
                {
                    foreach(OffertaTestata off in item)
                    {
                        if (aggiornaNrRigaSuTutteLeRighe)
                        {
                            var nrRiga = 0;
                            // The zone and subzone counters start one below the configured start
                            // value, which defaults to 1, so a start of 5 passes 4.
                            var nrRigaZona = off.AutoNumStartFrom.GetValueOrDefault(1) - 1;
                            var nrRigaSottoZona = off.AutoNumZonaStartFrom.GetValueOrDefault(1) - 1;
                            off.OrdinaNumeroRiga(ref nrRiga, ref nrRigaZona, ref nrRigaSottoZona, null, nrRigaSottoZona);
                        }
                    
                        // The totals below are computed after LoadChildrens, so they include the
                        // children it loads.
                        off.LoadChildrens();

                        off.Importo = off.GetTotaleImportoVendita();
                        off.ImportoCosto = off.GetTotaleImportoCosto();
                        off.ImportoListino = off.GetTotaleImportoListino();

                        if (off.CostiAggiuntivi != null)
                        {
                            // Each extra cost is read again from db with its Offerta before
                            // CalcolaCostiAggiuntivi runs; an id that is not found adds a null
                            // entry.
                            var temp = new List<CostoAggiuntivo>();
                            foreach (var costo in off.CostiAggiuntivi)
                                temp.Add(db.CostiAggiuntivi.Include(ca => ca.Offerta).FirstOrDefault(x => x.Id == costo.Id));
                            off.CostiAggiuntivi = temp;
                            off.CalcolaCostiAggiuntivi();
                        }

                        if (aggiornaDataModifica)
                            off.DataModifica = DateTime.Now;
                    }
                }
            
                // Changes to all processed offers are written in one call; if any step throws, the
                // error is logged as 3196 and the caller gets no signal.
                db.ChangeTracker.DetectChanges();
                db.SaveChanges();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 3196, ErrorMessage = ex.Message };
                log.WriteLogEntry();
            }
        }
        
        internal IHttpActionResult GetOffertaVersion(Guid id, Guid cliente, string ToSyncWithBackOffice)
        {
            try
            {
                if (!string.IsNullOrEmpty(ToSyncWithBackOffice))
                {
                    // Only the exact value "full" treats id as a row id; any other non-empty value
                    // falls through and is used as an offer id.
                    if (ToSyncWithBackOffice == "full")
                    {
                        List<OffertaRiga> righe = new OffertaRigaController(db).GetRowsById(id);
                        if (righe != null && righe.Count > 0 && righe[0].RifIdOfferta != null)
                            return GetOffertaTestataWithRighe(righe[0].RifIdOfferta.Id, cliente, false, id, "", true, false, null);
                        // Reached when there are no rows or the first row has no offer; the caller
                        // gets null, not an HTTP result.
                        return null;
                    }
                }

                return GetOffertaTestataWithRighe(id, cliente, false, null, "", true, false, null);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 3199, ErrorMessage = ex.Message };
                log.WriteLogEntry();

                // The error id is sent as the body of the 500 response.
                return Content<int>(HttpStatusCode.InternalServerError, 3199);
            }

        }

        internal IHttpActionResult GetOfferta(Guid id)
        {
            try
            {
                // Currency, language and unit configuration are loaded with the offer; an unknown
                // id gives 404.
                var check = db.OfferteTestata.Include(ot => ot.Valuta).Include(ot => ot.RifLanguage).Include(ot => ot.RifConfigurazioneUnitaMisura).Where(ot => ot.Id == id).FirstOrDefault();

                if (check != null)
                {
                    return Ok(check);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 3200, ErrorMessage = ex.Message };
                log.WriteLogEntry();

                return Content<int>(HttpStatusCode.InternalServerError, 3200);
            }

        }
    }
}
#pragma warning restore 1591
