/*
 * Provides three admin Web API actions on brands: clearing a brand's Advanced navigation entries,
 * bulk-updating brand status, and starting a price-list import on a background thread. Each works
 * on the shared db context and, on an unexpected exception, writes an error code and message to
 * the log table and returns a fallback value instead of throwing.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.OleDb;
using System.Linq;
using System.Web.Http;
using static velsaVex.Controllers.BrandController;

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {
        /// <summary>
        /// Returns "ok" without changes when the brand is missing or of type System or SystemGroup,
        /// when it has no navigation header, or when the header has no navigations.
        /// </summary>
        [HttpGet]
        [Route("api/Brand/ResetLibreriaBrand/{BrandId}")]
        public string ResetLibreriaBrand(Guid BrandId)
        {
            try
            {
                Brand b = db.Brands.Where(q => q.Id == BrandId).FirstOrDefault();
                if (b == null || b.Tipo == TipoBrand.System || b.Tipo == TipoBrand.SystemGroup)
                    return "ok";

                NavigazioneTestata nt = db.NavigazioniTestate.Where(q => q.Brand != null && q.Brand.Id == BrandId).FirstOrDefault();
                if (nt == null)
                    return "ok";

                // The Includes load each navigation's article, next, parent and root references
                // with the list, before it is handed to UpdateNavigazioneToBeDeleted.
                List<Navigazione> ns = db.Navigazioni.
                                                Include(q => q.Articolo).
                                                Include(q => q.Next).
                                                Include(q => q.Parent).
                                                Include(q => q.RadiceNavigazione).Where(q => q.RadiceNavigazione != null && q.RadiceNavigazione.Id == nt.Id).ToList();
                if (ns != null && ns.Count > 0)
                {
                    // Only entries with an article and the Advanced context are selected, while
                    // the full list is passed alongside them.
                    List<Navigazione> toBeDeleted = ns.Where(q => q.Articolo != null && q.Context == NavigazioneContext.Advanced).ToList();
                    UpdateNavigazioneToBeDeleted(toBeDeleted, ns);

                    // A failed save gets its own message and, unlike the outer catch, is not
                    // logged.
                    try
                    {
                        db.SaveChanges();
                    }
                    catch
                    {
                        return "Si è verificato un errore durante la scrittura sul database SQL.";
                    }

                    // This message is returned whenever the header has navigations, even if none
                    // of them matched the Advanced filter.
                    return "Nonostante Brand sia il Default, le Navigazioni di tipo Advanced sono state ripulite.";
                }
                else
                    return "ok";
            }
            catch (Exception ex)
            {
                // Create object to write to log table
                DataExchangeWriteLog wlog = new DataExchangeWriteLog();
                wlog.ErrorID = 3001;
                wlog.ErrorMessage = ex.Message;

                // Write error to log table
                wlog.WriteLog();


                return "Operazione non riuscita: contattare l'assistenza.";
            }
        }

        [HttpPost]
        [Route("api/brand/UpdateBrandStato")]
        public IHttpActionResult UpdateBrandStato([FromBody] List<Brand> bs)
        {
            try
            { 
                // ToDictionary throws on two posted brands with the same Id, and a null body also
                // throws; either way the outer catch returns a 500 and nothing is saved.
                Dictionary<string, Brand> dic = bs.ToDictionary(var => var.Id.ToString(), var => var);

                foreach (Brand item in bs)
                {
                    Brand b = db.Brands.Where(q => q.Id == item.Id).FirstOrDefault();
                    if (b != null)
                    {
                        b.StatoBrand = item.StatoBrand;
                    }
                    else
                    {
                        // A brand not yet in the database is handed to AddBrandFromFSBackup with
                        // the context and all posted brands, then looked up again; if it is still
                        // missing, its status is skipped.
                        DataExchangeDownloadFilesController c = new DataExchangeDownloadFilesController();
                        c.AddBrandFromFSBackup(item, db, dic);

                        b = db.Brands.Where(q => q.Id == item.Id).FirstOrDefault();
                        if (b != null)
                        {
                            b.StatoBrand = item.StatoBrand;
                        }
                    }
                }
                

                
                // All status changes from the loop are saved in one SaveChanges call.
                db.SaveChanges();
                return Ok();
            }
            catch (Exception ex)
            {
                // Create object to write to log table
                DataExchangeWriteLog wlog = new DataExchangeWriteLog();
                wlog.ErrorID = 4983;
                wlog.ErrorMessage = ex.Message;

                // Write error to log table
                wlog.WriteLog();


                return InternalServerError();
            }
        }

        [HttpGet]
        [Route("api/brand/ImportaListino/{BrandId}/{AggiornaEsistenti}/{Filename}")]
        public Guid ImportaListino(Guid BrandId, bool AggiornaEsistenti, string Filename)
        {
            try
            {
                var templates = ReadAuthHeaders();
                // The EXPORTDATA header value names the workgroup; if no workgroup of the current
                // tenant matches it (ignoring case), FirstOrDefault returns null and reading Id
                // throws, so the method returns Guid.Empty.
                string FilenameExportData = templates[Constants.EXPORTDATA];

                Guid WorkGroupID = db.Workgroups.Where(q => q.Descrizione.Equals(FilenameExportData, StringComparison.OrdinalIgnoreCase) && q.Tenant.Id == this.db.CurrentTenant.Id).FirstOrDefault().Id;

                Filename = TranslateNullTokens(Filename, true);

                // The object array is positional, holding AggiornaEsistenti, BrandId, Filename and
                // WorkGroupID in that order, and the action returns the Guid given by
                // CreateAndRunThread.
                return (new ThreadManagerController(db.CurrentTenant?.Descrizione)).CreateAndRunThread(db.CurrentTenant?.Descrizione, ThreadManagerController.ThreadInfo.ThreadMethods.InternalImportaListino.ToString(), this, new object[] { AggiornaEsistenti, BrandId, Filename, WorkGroupID });
            }
            catch (Exception ex)
            {
                // Create object to write to log table
                DataExchangeWriteLog wlog = new DataExchangeWriteLog();
                wlog.ErrorID = 5781;
                wlog.ErrorMessage = ex.Message;

                // Write error to log table
                wlog.WriteLog();

                // Guid.Empty tells the caller that no import was started.
                return Guid.Empty;
            }
        }
    }
}
