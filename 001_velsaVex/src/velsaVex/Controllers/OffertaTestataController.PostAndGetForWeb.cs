/*
 * Creates offer headers and serves them to the web client, either directly or through a drawing
 * attachment. The POST stamps creation and modification times, stores the record through the base
 * class, saves, then calls SyncOfferte for the new Id. Failures are logged with a numeric code and
 * returned as a 500 carrying that code. GetOffertaFromDrawing returns an offer only if it is not
 * cancelled, has an attachment whose name matches the drawing, and the user's drawing permission
 * is Grant.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using System.Data;
using System.Data.Entity;
using velsaVex.Models;
using System.Collections.Generic;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Controllers;
using ArticleImport;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        public IHttpActionResult PostOffertaTestata(Guid id, OffertaTestata record)
        {
            try
            {
                record.DataCreazione = DateTime.Now;
                record.DataModifica = DateTime.Now;
              var result=  _PostRecord(record);
                // Saving here persists the record before SyncOfferte is called with its Id.
                db.SaveChanges();
                SyncOfferte(record.Id, false, true);
                return result;
            }
            catch (Exception e)
                {                 
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 3198, ErrorMessage = e.Message };
                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3198);
            }             
            
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Any database error is logged as 3205 and reported as a missing record rather
                // than thrown.
                return db.Set<OffertaTestata>().Count(e => e.Id == id) > 0;
            }
            catch (Exception e)
            {              
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 3205, ErrorMessage = e.Message };
                log.WriteLogEntry();
                return false;
            }

        } 

 

        [HttpGet]
        [Route ("api/OffertaTestata/GetOfferForWeb/{offertaTestataId}")]
        [ResponseType(typeof(OffertaTestata))]
        public OffertaTestata GetOfferForWeb(Guid offertaTestataId)
        {
            
            // Loads the header untracked, with each Listini entry's Listino and ListinoCosto plus
            // language and unit configuration; returns null when no offer has this id.
            return db.OfferteTestata.AsNoTracking().Include(c=>c.Listini.Select(d=>d.Listino)).Include(c => c.Listini.Select(d => d.ListinoCosto)).Include(c => c.RifLanguage).Include(c => c.RifConfigurazioneUnitaMisura).AsNoTracking().FirstOrDefault(o => o.Id == offertaTestataId);
        }
        [HttpGet]
        [Route("api/OffertaTestata/GetOffertaFromDrawing/{OffertaTestataId}/{UserId}/{DrawingFileName}/{IncludeRows}")]
        [ResponseType(typeof(OffertaTestata))]
        public IHttpActionResult GetOffertaFromDrawing(Guid OffertaTestataId, Guid UserId,String DrawingFileName,Boolean IncludeRows)
        {
            try
            {


                // The repository path comes from the request's auth headers, under a name looked
                // up in StringTable, and is passed on to the permission lookup.
                var repoPathUrl = ControllerBase<OffertaTestata>.ReadAuthHeaders()[StringTable.GetParameterName(26334)];

                #region Check currencies

                // With no current tenant an empty currency list is used.
                List<TenantValuta> tenantValutas = (db.CurrentTenant != null ? db.TenantsValute.Include(t => t.Valuta).Where(t => t.Tenant.Id == db.CurrentTenant.Id).ToList() : new List<TenantValuta>());

                #endregion

                // The normalised name is what gets compared with attachment filenames below.
                DrawingFileName = ControllerBase<OffertaTestata>.TranslateNullTokens(DrawingFileName, true);

                var offertaTestata = db.OfferteTestata.Include(c => c.Workgroup).Include(c => c.Allegati).FirstOrDefault(o => o.Id == OffertaTestataId && o.Status != Stato.Cancellato);

                if (offertaTestata != null)
                {
                    // Both sides are upper-cased, so "Plan.DWG" matches an attachment named
                    // "plan.dwg".
                    if (offertaTestata.Allegati.Any(c => c.Filename.ToUpper() == DrawingFileName.ToUpper()))
                    {
                        var permissionsDictionary = CustomerLogger.GetUserPermissions(offertaTestata.Id, UserId, repoPathUrl, db);
                        // A missing permission key denies access, the same as any value other than
                        // Grant.
                        if (permissionsDictionary.ContainsKey("TipoPermessoDrawing") && (TipoPermesso)permissionsDictionary["TipoPermessoDrawing"] == TipoPermesso.Grant)
                        {
                            if (IncludeRows)
                            {
                                // With rows requested, the full offer is built by
                                // GetOffertaTestata using the tenant currencies; otherwise the
                                // header is returned as loaded, with Workgroup and Allegati.
                                return GetOffertaTestata(offertaTestata.Id, UserId, false, null, DrawingFileName, true, true, tenantValutas, null);
                            }
                            else
                            {
                                return Ok(offertaTestata);
                            }


                        }
                        else
                        {
                            return Unauthorized();
                        }



                    }

                }
                // Reached when the offer is missing or cancelled, or no attachment matches the
                // drawing name.
                return NotFound();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 3146, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3146);
            }           
        }     

    }
}
