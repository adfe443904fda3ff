/*
 * Deletes an article through a GET endpoint and returns a status code: 0 when deleted, 2 when a
 * navigation entry still points at the article, and 1 for a failed access check, a missing article
 * or any exception. After the access check the article is loaded untracked with its children. Each
 * dependent record is then removed through its own tenant-scoped controller, and offer rows are
 * detached rather than deleted. Last, the article row is removed in a separate context, since the
 * copy loaded from db is not tracked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.DataExchange;
using Newtonsoft.Json;
using velsaVex.Enums;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        [System.Web.Http.Route("api/Articolo/CancellaArticolo/{id}")]
        [System.Web.Http.HttpGet]
        public int CancellaArticolo(Guid id)
        {
            // Any exception in the steps below is logged and turned into return code 1, so callers
            // never see the exception itself.
            try
            {
                #region Autorizzazioni di accesso
                // If LogName or AccessKey is missing from the request, ToString on null throws and
                // the catch block returns 1.
                var logName = System.Web.HttpContext.Current.Request.Params["LogName"].ToString();
                var accessKey = System.Web.HttpContext.Current.Request.Params["AccessKey"].ToString();
                // The access key must match, ignoring case, the description of a workgroup that
                // belongs to the current tenant. The user is then looked up by log name alone,
                // ignoring case.
                var workgroup = db.Workgroups.FirstOrDefault(m => m.Tenant.Id == db.CurrentTenant.Id && m.Descrizione.Equals(accessKey, StringComparison.OrdinalIgnoreCase));
                if (workgroup == null) return (1);
                var user = db.LoginUsers.AsNoTracking().FirstOrDefault(m => m.LogName.Equals(logName, StringComparison.OrdinalIgnoreCase));
                if (user == null) return (1);
                #endregion
                // The includes load connections, descriptions, accessories, properties and tags in
                // one query so the loops below can walk them. AsNoTracking means this graph is not
                // tracked by db.
                var item = db.Articoli
                    .Include(m => m.RifBrand)
                    .Include(i => i.Allacciamenti.Select(j => j.Proprieta.Select(k => k.Proprieta.ValoriAmmissibiliProprieta)))
                    .Include(i => i.Allacciamenti.Select(j => j.Proprieta.Select(k => k.Proprieta.Descrizioni)))
                    .Include(i => i.Allacciamenti.Select(j => j.Proprieta.Select(k => k.Proprieta.StrValue.Descrizioni)))
                    .Include(i => i.Allacciamenti.Select(j => j.Proprieta.Select(k => k.StrValue.Descrizioni)))
                    .Include(i => i.Accessori)
                    .Include(i => i.Descrizioni)
                    .Include(i => i.Proprieta.Select(k => k.Proprieta.ValoriAmmissibiliProprieta))
                    .Include(i => i.Proprieta.Select(k => k.Proprieta.Descrizioni))
                    .Include(i => i.Proprieta.Select(k => k.Proprieta.StrValue.Descrizioni))
                    .Include(i => i.Proprieta.Select(k => k.StrValue.Descrizioni))
                    .Include(i => i.Tags)
                    .AsNoTracking()
                    .Where(m => m.Id == id)
                    .FirstOrDefault();

                // An article that is still referenced by a navigation entry is left untouched and
                // the caller gets 2.
                if (item == null) return (1);
                //RIFERIMENTO DI NAVIGAZIONE
                if (db.Navigazioni.Where(m => m.Articolo != null && (m.Articolo.Id == item.Id)).Any()) return (2);
                #region Effettuo pulizia dei legami , descrizioni etc
                // Configuration records are deleted once per article, and only when it has at
                // least one connection. After that, each connection's property instances are
                // deleted before the connection itself.
                if (item.Allacciamenti != null)
                {
                    if (item.Allacciamenti.Count > 0)
                    {
                        var allacciamentoController = new AllacciamentoArticoloController(db?.CurrentTenant?.Descrizione);
                        var configurazioneController = new AllacciamentoConfigurazioneController(db?.CurrentTenant?.Descrizione);

                        configurazioneController.DeleteForArticolo(item.Id, user, workgroup);


                        foreach (var allacciamento in item.Allacciamenti)
                        {

                            if (allacciamento.Proprieta != null)
                            {
                                if (allacciamento.Proprieta.Count > 0)
                                {
                                    var proprietaController = new ProprietaIstanzaAllacciamentoArticoloController(db?.CurrentTenant?.Descrizione);

                                    foreach (var prop in allacciamento.Proprieta)
                                        proprietaController.DeleteRecord(prop.Id);

                                    // Clearing the collections on the untracked item only affects
                                    // this in-memory copy. It does not delete anything in the
                                    // database.
                                    allacciamento.Proprieta = null;
                                }
                            }

                            allacciamentoController.DeleteRecord(allacciamento.Id);
                        }
                        item.Allacciamenti = null;
                    }
                }

                if (item.Descrizioni != null)
                {
                    if (item.Descrizioni.Count > 0)
                    {
                        var controller = new ArticoloDescrizioneController(db?.CurrentTenant?.Descrizione);
                        foreach (var descrizione in item.Descrizioni)
                        {
                            // For each description, the related library file in the Technics
                            // category is removed before the description record is deleted.
                            RemoveLibraryFile(descrizione.Id, FileCategory.Technics);
                            controller.DeleteRecord(descrizione.Id);
                        }
                        item.Descrizioni = null;
                    }
                }

                if (item.Accessori != null)
                {
                    if (item.Accessori.Count > 0)
                    {
                        var controller = new ArticoloLegameAccessorioController(db?.CurrentTenant?.Descrizione);
                        foreach (var legame in item.Accessori)
                            controller.DeleteRecord(legame.Id);
                        item.Accessori = null;
                    }
                }

                // item.Accessori holds the links where this article is the parent. This query
                // finds the reverse links, where this article is used as another article's
                // accessory, so those are removed too.
                var legamiToRemove = db.ArticoliLegamiAccessori.Where(x => (x.RifArticolo != null && x.RifAccessorio != null && (x.RifAccessorio.Id == item.Id))).ToList();

                if (legamiToRemove != null)
                {
                    if (legamiToRemove.Count > 0)
                    {
                        var controller = new ArticoloLegameAccessorioController(db?.CurrentTenant?.Descrizione);
                        foreach (var legame in legamiToRemove)
                            controller.DeleteRecord(legame.Id);
                    }
                }

                if (item.Proprieta != null)
                {
                    if (item.Proprieta.Count > 0)
                    {
                        var controller = new ProprietaIstanzaArticoloController(db?.CurrentTenant?.Descrizione);
                        foreach (var prop in item.Proprieta)
                            controller.DeleteRecord(prop.Id);
                        item.Proprieta = null;
                    }
                }

                if (item.Tags != null)
                {
                    if (item.Tags.Count > 0)
                    {
                        var controller = new ArticoloTagController(db?.CurrentTenant?.Descrizione);
                        foreach (var tag in item.Tags)
                            controller.DeleteRecord(tag.Id);
                        item.Tags = null;
                    }
                }

                // Each block loses its CAD block and Revit family files before the block record is
                // deleted.
                if (item.Blocchi != null)
                {
                    if (item.Blocchi.Count > 0)
                    {
                        var controller = new ArticoloBloccoController(db?.CurrentTenant?.Descrizione);
                        foreach (var block in item.Blocchi)
                        {
                            DeleteArticoloFile(block.Id, FileCategory.CadBlocks);
                            DeleteArticoloFile(block.Id, FileCategory.RevitFamilies);
                            controller.DeleteRecord(block.Id);
                        }
                        item.Blocchi = null;
                    }
                }

                // Offer rows are kept, not deleted. These rows are tracked by db, so SaveChanges
                // writes the cleared references.
                var righeOfferta = db.OfferteRighe.Include(m => m.RifArticolo).Include(m => m.RifIdListino).Include(m => m.RifIdListinoCosto).Where(m => m.RifArticolo.Id == item.Id).ToList();
                if (righeOfferta != null)
                {
                    if (righeOfferta.Count > 0)
                    {
                        foreach (var x in righeOfferta)
                        {
                            // Each navigation property is set to null before its id is read, so
                            // the ?.Id expression gives null. As a result, the article reference
                            // and both price list references and their ids all end up null.
                            x.RifArticolo = null;
                            x.RifArticolo_Id = x.RifArticolo?.Id;
                            x.RifIdListino = null;
                            x.RifIdListino_Id = x.RifIdListino?.Id;
                            x.RifIdListinoCosto = null;
                            x.RifIdListinoCosto_Id = x.RifIdListinoCosto?.Id;
                        }
                        db.SaveChanges();
                    }
                }

                // Price list entries for the article are deleted one by one. When no entries
                // match, the list is empty and the loop does nothing.
                var priceItems = db.PrezziListini.Where(m => m.Articolo.Id == item.Id).ToList();

                if (priceItems != null)
                {
                    var controller = new PrezzoListinoController(db?.CurrentTenant?.Descrizione);
                    foreach (var x in priceItems)
                        controller.DeleteRecord(x.Id);
                }

                #endregion
                #region File types
                // The article's own library files are removed in three categories: CAD blocks,
                // pictures and Revit families. Then any pending changes in db are saved.
                RemoveLibraryFile(item.Id, FileCategory.CadBlocks);
                RemoveLibraryFile(item.Id, FileCategory.Pictures);
                RemoveLibraryFile(item.Id, FileCategory.RevitFamilies);
                db.SaveChanges();

                #endregion
                #region Effettuo la cancellazione con current tenant a NULL LOGIN
                // A new context is created from the current tenant's description. The article is
                // loaded there again so that Remove acts on an entity this context tracks.
                var bag = new velsaVex.DAL.IQuoteContext(false, 300, db?.CurrentTenant?.Descrizione, null);
                item = bag.Articoli.FirstOrDefault(m => m.Id == item.Id);
                // If the article has gone between the first read and this one, the call returns 1
                // and the final delete is skipped.
                if (item == null) return (1);
                bag.Articoli.Remove(item);
                bag.SaveChanges();
                bag.Dispose();
                #endregion

                return (0);
            }
            catch (Exception ex)
            {
                // The exception message is written to disk with the fixed error id 2962 before the
                // call returns 1.
                DataExchangeWriteLog msg = new DataExchangeWriteLog
                {
                    ErrorID = 2962,
                    ErrorMessage = ex.Message,
                };
                msg.SaveToDisk();
                return (1);
            }
        }
    }
}
