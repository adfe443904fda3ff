/*
 * Works out which brands a manager may use, keeping only brands that have a non-cancelled price
 * list in Listini. It loads the manager's BrandManagement links and returns null when there are
 * none. A single SystemGroup link is handled apart; otherwise each linked brand is replaced by its
 * child brands, or kept itself when childless, and then filtered by its own lists.
 */
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class BrandManagementController : ControllerBase<BrandManagement>
    {
        private List<Brand> GetBrandsForManager(Guid IdBrand)
        {

            // The filter matches RifManager.Id against the IdBrand argument.
            List<BrandManagement> BrandManagement = db.BrandManagements
                                                    .Include(c => c.RifBrand.Parent)
                                                    .Include(c => c.RifManager)
                                                    .Where(c => c.RifManager != null && c.RifManager.Id == IdBrand).ToList();

            // Null means no links at all, unlike the empty list returned below when links exist
            // but no brand has lists.
            if (BrandManagement == null || BrandManagement.Count == 0)
                return null;
            else
            {

                if (BrandManagement.Count == 1)
                {

                    // Only a lone link gets this path; a SystemGroup among several links goes
                    // through the child expansion below.
                    if (BrandManagement[0].RifBrand != null && BrandManagement[0].RifBrand.Tipo == TipoBrand.SystemGroup)
                    {

                        List<Brand> groupWithLists = new List<Brand>();
                        // Lists are checked on the group's children, not the group itself, and
                        // Variazione lists don't count.
                        if (db.Listini.Any(c => c.RifIdBrand != null && c.RifIdBrand.Parent != null && c.RifIdBrand.Parent.Id == BrandManagement[0].RifBrand.Id && (int)c.TipoListino != (int)TipoListino.Variazione && (int?)c.Status != (int?)Stato.Cancellato))
                        {
                            groupWithLists.Add(BrandManagement[0].RifBrand);
                        }

                        return groupWithLists;
                    }

                }

                List<Brand> childBrands = new List<Brand>();
                foreach (BrandManagement SubItem in BrandManagement)
                {
                    if (SubItem.RifBrand != null)
                    {
                        // Example: linked brand A with children B and C yields B and C; a
                        // childless brand D yields D.
                        List<Brand> SubChildBrands = db.Brands.Include(c => c.Parent).Where(c => c.Parent != null && c.Parent.Id == SubItem.RifBrand.Id).ToList();

                        if (SubChildBrands == null || ( childBrands != null && SubChildBrands.Count == 0))
                        {
                            childBrands.Add(SubItem.RifBrand);
                        }
                        else
                        {
                            childBrands.AddRange(SubChildBrands);
                        }
                    }
                }
                List<Brand> brandsWithLists = new List<Brand>();
                if (childBrands != null)
                {
                    if (childBrands.Count > 0)
                    {
                        foreach (Brand item in childBrands)
                        {
                            // A brand listed twice in childBrands is added twice here.
                            if (db.Listini.Any(c => c.RifIdBrand != null && c.RifIdBrand.Id == item.Id && (int?)c.Status != (int?)Stato.Cancellato))
                            {
                                brandsWithLists.Add(item);
                            }
                        }
                    }
                }
                return brandsWithLists;
            }
        }
    }
}
