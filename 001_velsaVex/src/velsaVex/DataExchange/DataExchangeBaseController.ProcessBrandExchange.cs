/*
 * Brand import code for the data exchange controller: it resolves brand names into database rows,
 * runs the brand import and, for full exchanges, the follow-on imports. FindOrCreateBrand walks a
 * split branch path backwards, creating missing ancestors before their child. InsertBrandRec
 * writes a chain of brands down from a parent, counting successes and errors through ref
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net.Http;
using System.Web.Http;
using Newtonsoft.Json;
using velsaVex.Models;
using velsaVex.DAL;
using System.Data.Entity;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Returns the brand named BranchSplit[i], creating it and any missing earlier path
        /// segments. For example, with ["A","B","C"] and i=2, if "C" is absent and no
        /// NomeBrandPadre match exists, "B" is resolved first at i=1 and becomes the parent of the
        /// new "C".
        /// </summary>
        internal Brand FindOrCreateBrand(string[] BranchSplit, int i, IQuoteContext db)
        {
            string brandName = BranchSplit[i];
            Brand newBrand = null;
            newBrand = db.Brands.Include(p => p.Parent).Where(p => p.Descrizione.Equals(brandName)).FirstOrDefault();
            if (newBrand == null)
            {
                // A non-empty NomeBrandPadre that names an existing brand takes priority as the
                // parent over the previous path segment.
                newBrand = db.Brands.Where(p => !NomeBrandPadre.Equals("") && p.Descrizione.Equals(NomeBrandPadre)).FirstOrDefault();
                i--;
                // When i drops below zero, the new brand is created with a null parent.
                if (newBrand == null && i >= 0)
                {
                    newBrand = FindOrCreateBrand(BranchSplit, i, db);
                }
                db.Brands.Add(new Brand() { Id = Guid.NewGuid(), Dataupdate = DateTime.Today, Descrizione = brandName, LastUpdateVersion = 0, Tipo = TipoBrand.System, Parent = newBrand });
                try { int x = db.SaveChanges(); }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog();
                    log.ProcessName = "BaseController.GetBrand()";
                    log.RowNumber = -1;
                    log.ErrorMessage = ex.Message;
                    log.WriteLogEntry();
                    // Detaching the invalid entries keeps them from being retried by later
                    // SaveChanges calls on the same context.
                    foreach (var validationResult in ex.EntityValidationErrors) validationResult.Entry.State = EntityState.Detached;
                }
                // Re-querying returns the saved row, or null if validation rejected it.
                newBrand = db.Brands.Include(p => p.Parent).Where(p => p.Descrizione.Equals(brandName)).FirstOrDefault();
            }

            return newBrand;
        }

        internal bool ProcessBrandExchange(DataExchangeType dataExchangeType, String Branch, int WriteCategoryPriority)
        {
            IQuoteContext context = new IQuoteContext(false, 300, null, null);

            DataExchangeWriteLog log = new DataExchangeWriteLog();
            log.WriteMessage(DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss") + " UTC " + dataExchangeType.ToString() + " " + Branch);
            // Each step returns false on failure, and the run stops at the first one that does.
            Boolean res = TryImportBrand(Branch, context, WriteCategoryPriority);
            if (res == false) return false;

            // Only a full exchange runs the localized value, information, unit configuration and
            // sweep profile imports, in this order, all on the same context.
            if (dataExchangeType == DataExchangeType.full)
            {
                res = ImportLocalizedValues(context);
                if (res == false) return false;

                res = LoadInformazioni(context);
                if (res == false) return false;

                res = ImportUnitConfigurations(context);
                if (res == false) return false;

                res = LoadSweepProfiles(context);
                if (res == false) return false;
            }
            log.WriteMessage(DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss") + " UTC " + "FINE ESECUZIONE");

            context.Dispose();

            return true;
        }

        private void InsertBrandRec(List<Brand> brands, IDictionary<Guid, Guid> table, Brand Parent, dynamic commandInsert, dynamic commandUpdate, Guid? ThreadId, ref int errorCount, ref int count, double increment)
        {
            try
            {
                // Only the first child whose parent name matches Parent.NomeBrandXml is followed,
                // so each call goes one level down a single chain.
                Brand brand = brands.Where(p => p.Parent != null && p.Parent.Descrizione.Equals(Parent.NomeBrandXml)).FirstOrDefault();
                if (brand != null)
                {
                    // Brands whose Id is already in the table are not written again, but their
                    // children are still visited.
                    if (!table.ContainsKey(brand.Id))
                    {
                        brand.LastUpdateVersion = 0;
                        if (!Insert_Update_DataRowSometimeGlob(this, brand, !table.ContainsKey(brand.Id), commandInsert, commandUpdate, ThreadId))//5 ms
                        {
                            throw new Exception("DataExchangeBaseController.InsertBrandRec");
                        }
                        count++;
                        velsaVex.Controllers.ThreadManagerController.IncrementMainProgress(ThreadId, increment);
                    }

                    // The recursion searches CurrentExchange.Brands.Lista rather than the brands
                    // argument.
                    InsertBrandRec(CurrentExchange.Brands.Lista, table, brand, commandInsert, commandUpdate, ThreadId, ref errorCount, ref count, increment);

                }
            }
            catch (Exception)
            {
                // A failed brand still counts as processed, so the count keeps advancing alongside
                // errorCount.
                count++;
                errorCount++;
                if (ThreadId != null)
                    velsaVex.Controllers.ThreadManagerController.SetStatus(ThreadId, "Error ");
            }
        }
    }
}
