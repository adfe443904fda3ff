/*
 * Collects the price lists reachable from a manager's brand assignments. It loads the
 * BrandManagement rows for the given manager id, then for each assigned brand queries Listini,
 * skipping ScontoSuCludes lists and cancelled ones. Each brand's lists are sorted and appended to
 * one result list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using velsaVex.Models;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq.Expressions;

namespace velsaVex.Controllers
{
    public partial class BrandManagementController : ControllerBase<BrandManagement>
    {
        internal List<Listino> GetListiniByManager(Guid codice)
        {
            List<BrandManagement> BrandManagementObj = db.BrandManagements.Include(t => t.RifBrand.Parent).Include(e => e.RifManager)
                                                                          .Where(t => t.RifManager != null && t.RifManager.Id == codice)
                                                                          .ToList();

            // With no assignments the method returns null, not an empty list, so callers must
            // check for null.
            if (BrandManagementObj == null || BrandManagementObj.Count == 0)
            {
                return null;
            }

            List<Listino> ListiniForObsolete = new List<Listino>();

            foreach (var item in BrandManagementObj)
            {
                // Looks first for lists on child brands, meaning brands whose Parent is the
                // assigned brand. They are loaded untracked, so changes to them are not saved
                // through db.
                var ListiniObj = db.Listini.Include(t => t.RifIdBrand).Include(e => e.Valuta)
                                           .Where(t => t.RifIdBrand != null && t.RifIdBrand.Parent != null && t.RifIdBrand.Parent.Id == item.RifBrand.Id && (int)t.TipoListino != (int)TipoListino.ScontoSuCludes && (t.Status != Stato.Cancellato))
                                           .AsNoTracking().ToList();

                if (ListiniObj == null || (ListiniObj != null && ListiniObj.Count == 0))
                {
                    // Only when no child-brand lists exist does it fall back to lists attached
                    // directly to the assigned brand, if that brand has no parent.
                    ListiniObj = db.Listini.Include(t => t.RifIdBrand).Include(e => e.Valuta)
                                           .Where(t => t.RifIdBrand != null && t.RifIdBrand.Parent == null && t.RifIdBrand.Id == item.RifBrand.Id && (int)t.TipoListino != (int)TipoListino.ScontoSuCludes && (t.Status != Stato.Cancellato))
                                           .AsNoTracking().ToList();
                }

                if (ListiniObj != null)
                {
                    // Sorting by Descrizione happens per brand, so the combined result is grouped
                    // by assignment order. A brand assigned twice adds its lists twice.
                    ListiniObj = ListiniObj.OrderBy(t => t.Descrizione).ToList();
                    ListiniForObsolete.AddRange(ListiniObj);
                }
            }

            return ListiniForObsolete;
        }
    }
}
