/*
 * Two GET endpoints for offer rows. UpdateRows loads an offer header with its currency, language
 * and price lists, resolves each stored row through ResolveOfferRow, and prunes area rows. It then
 * returns the rows only if at least one qualifies. CreazioneRigaDaCodiceArticolo collects the
 * tenant currencies and passes its route values to BuildOfferRow as an item row. Both endpoints
 * log any exception under a fixed error number instead of throwing it.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        [HttpGet]
        [Route("api/OffertaTestata/UpdateRows/{OffertaTestataId}")]
        [ResponseType(typeof(List<OffertaRiga>))]
        public IHttpActionResult UpdateRows(Guid OffertaTestataId)
        {
            try
            {
                var OffertaTestata = db.OfferteTestata
                    .Include(o => o.Valuta)
                    .Include(o => o.RifLanguage)
                    .Include(o => o.Listini.Select(l => l.Listino.Valuta))
                    .Include(o => o.Listini.Select(l => l.ListinoCosto.Valuta))
                    .FirstOrDefault(o => o.Id == OffertaTestataId);

                // With no current tenant the currency list is empty rather than null, so later
                // code can read it without a null check.
                var TenantsValute = db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(o => o.Valuta).Where(o => o.Tenant.Id == db.CurrentTenant.Id).ToList();


                List<OffertaRiga> res = new List<OffertaRiga>();
                IQueryable<OffertaRiga> righe = db.OfferteRighe.Where(r => r.RifIdOfferta.Id == OffertaTestataId);

                if (righe != null)
                {
                    // The query runs here, once. Each row is then resolved by id against the same
                    // header and currency list, and rows that resolve to null are dropped.
                    var RigheOffertaSorted = righe.ToList();
                    righe = null;                
                    foreach (var riga in RigheOffertaSorted)
                    {
                        var lista = ResolveOfferRow(riga.Id, OffertaTestata, TenantsValute, null);
                        if (lista != null) res.Add(lista);
                    }             
                }
                // The index counts down so that RemoveAt does not shift rows that have not been
                // visited yet.
                int i = res.Count - 1;
                while (i >= 0)
                {
                    if (res[i].TipoRigaGenerico == RowType.Area && !res.Where(o => o.RifArticolo_Id != null
                                            || !o.TipoRigaGenerico.Equals(RowType.Note)).Any())
                    {
                        res.RemoveAt(i);
                    }
                    i--;
                }

                // Rows are returned only when one has both an article id and a loaded article and
                // is not an Item row. For example, a list holding only Item rows and Note rows
                // yields an empty list.
                if (res.Any(o => o.RifArticolo_Id != null
                && o.RifArticolo != null
                && !o.TipoRigaGenerico.Equals(RowType.Item)))  return Ok(res);
                
                return Ok(new List<OffertaRiga>());
            }
            catch (Exception ex)
            {
                // The error number also goes back as the 500 response body, so it can be matched
                // to the log entry.
                DataExchangeWriteLog data = new DataExchangeWriteLog();
                data.ErrorID = 3173;
                data.ErrorMessage = ex.Message;
                data.Insert();
                return Content(HttpStatusCode.InternalServerError, 3173);
            }
        }

        [HttpGet]
        [Route("api/OffertaTestata/CreazioneRigaDaCodiceArticolo/{OffertaTestataId}/{UserId}/{listinoOffertaId}/{chiave}/{FileDwg}/{OffertaRigaId}/{BeforeAfterChild}/{Quantita}")]
        public OffertaRiga CreazioneRigaDaCodiceArticolo(Guid OffertaTestataId, Guid UserId, Guid listinoOffertaId, string chiave, string FileDwg, Guid? OffertaRigaId, int BeforeAfterChild, int Quantita)
        {
            try
            {
                var TenantsValute = db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(o => o.Valuta).Where(o => o.Tenant.Id == db.CurrentTenant.Id).ToList();
               
                // The null argument and RowType.Item are fixed here, so this route always builds
                // item rows.
                return BuildOfferRow(TenantsValute,OffertaTestataId, UserId, listinoOffertaId, chiave, FileDwg, OffertaRigaId, BeforeAfterChild, Quantita, null, RowType.Item);
            }
            catch (Exception ex)
            {
                // A failure is logged under its own number, and the method returns null instead of
                // an error status.
                DataExchangeWriteLog data = new DataExchangeWriteLog();
                data.ErrorID = 3175;
                data.ErrorMessage = ex.Message;
                data.Insert();
                return null;
            }
        }
    }
}
