/*
 * Picks the user who manages a brand. It first gathers the distinct managers assigned to
 * sub-brands whose parent is the given brand. It returns the first of them who has the "IT"
 * country and at least one non-cancelled price list under such a sub-brand. If none qualifies, it
 * falls back to a manager assigned directly to the brand, and otherwise returns null.
 */
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class BrandManagementController : ControllerBase<BrandManagement>
    {
        /// <summary>
        /// With several qualifying sub-brand managers, the first one in query order wins, so the
        /// result depends on the order of the sub-brand records.
        /// </summary>
        internal LoginUser FindManagerForBrand(Brand _brand, Guid _currentTenantId)
        {
            if (_brand == null)
                return null;

            // The country lookup is scoped by the current tenant's description, which is passed as
            // null when there is no current tenant.
            var controllerCountry = new CountryManagementController(db.CurrentTenant?.Descrizione);

            // Include loads RifManager in the same query, and AsNoTracking means the returned
            // users are not tracked by the context.
            var _managers = db.BrandManagements.Include(x => x.RifManager)
                              .Where(x => x.RifBrand != null
                                        && x.RifBrand.Parent != null
                                        && x.RifBrand.Parent.Id == _brand.Id
                                        && x.RifManager != null)
                              .AsNoTracking().ToList();

            if (_managers != null)
            {
                if (_managers.Count > 0)
                {
                    var _m_users = new List<LoginUser>();
                    foreach (var _r in _managers)
                    {
                        if (_r.RifManager != null)
                        {
                            // Deduplicates by Id and keeps the first instance found, so a manager
                            // assigned to three sub-brands is checked only once.
                            if (!_m_users.Where(x => x.Id == _r.RifManager.Id).Any())
                                _m_users.Add(_r.RifManager);
                        }
                    }
                    if ((_m_users != null) && (_m_users.Count > 0))
                    {
                        foreach (var _u in _m_users)
                        {
                            // One GetCountriesByManager call and one price-list query per distinct
                            // manager, so the cost grows with the number of sub-brand managers.
                            var _myCountries = controllerCountry.GetCountriesByManager(_u.Id);
                            if (_myCountries != null)
                            {
                                if (_myCountries.Count > 0)
                                {
                                    if (_myCountries.Where(x => x.Codice == "IT").Any())
                                    {
                                        // Price lists match through the sub-brand's parent, as the
                                        // sub-brand query above does, and must belong to this
                                        // manager; lists with status Cancellato are ignored.
                                        var _listini = db.ListiniManagements
                                            .Where(x => x.RifListino != null && x.RifListino.RifIdBrand != null &&
                                                        x.RifListino.RifIdBrand.Parent != null &&
                                                        x.RifListino.RifIdBrand.Parent.Id == _brand.Id &&
                                                        x.RifListino.Status != Stato.Cancellato &&
                                                        x.RifManager != null &&
                                                        x.RifManager.Id == _u.Id).ToList();
                                        if ((_listini != null) && (_listini.Count > 0))
                                        {
                                            return _u;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The fallback uses FirstOrDefault with no ordering, so if the brand has several
            // direct management records, the code does not fix which one is returned.
            var _manager = db.BrandManagements.Include(x => x.RifManager)
                             .Where(x => x.RifBrand != null
                                      && x.RifManager != null
                                      && x.RifBrand.Id == _brand.Id)
                             .AsNoTracking().FirstOrDefault();
            if (_manager != null)
            {
                if (_manager.RifManager != null)
                {
                    return _manager.RifManager;
                }
            }

            return null;
        }
    }
}
