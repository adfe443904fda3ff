using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Http;

namespace velsaVex.Controllers
{
    /// <summary>
    /// API controller for managing Brand Management.
    /// </summary>
    public partial class BrandManagementController : ControllerBase<BrandManagement>
    {
        
        /// <summary>
        /// Finds the manager responsible for a brand in the given country.
        /// </summary>
        /// <returns>
        /// The manager found, or null if an error occurs.
        /// </returns>
        internal LoginUser GetBrandManager(Guid idBrand, Guid buildedIdCountry)
        {
            // Any exception, including a brand id with no row (FirstOrDefault yields null, then
            // Tipo throws), ends in the catch and returns null instead of a fallback manager.
            try
            {
                //get current brand
                var currentBrand = db.Brands.Where(x => x.Id == idBrand).FirstOrDefault();

                //system groups are resolved by a separate lookup
                if (currentBrand.Tipo == TipoBrand.SystemGroup)
                {
                    // System groups skip the brand management records and the country check
                    // entirely.
                    return FindManagerForBrand(currentBrand, buildedIdCountry);
                }

                //get the list of brand management 
                var _objects = db.BrandManagements
                    .Include(x => x.RifManager)
                    .Include(x => x.RifBrand)
                    .Where(x => x.RifBrand != null && x.RifManager != null && x.RifBrand.Id == idBrand && x.RifManager.Status != Stato.Cancellato)
                    .ToList();

                // if we have some record related to the brand we are checking, there is at least a manager already assigned.
                if(_objects != null)
                {

                    if (_objects.Count > 0)
                    {
                        // One controller is built per call, outside the loop, and reused for every
                        // manager's country lookup.
                        CountryManagementController countryController = new CountryManagementController(db.CurrentTenant?.Descrizione);

                        // for each record, we check whether its manager manages the requested country
                        foreach (var _objectBrandManager in _objects)
                        {
                            if(_objectBrandManager.RifManager != null)
                            {
                                // Each manager costs one country query plus one price-list query,
                                // so the cost grows with the number of brand management records.
                                var managedCountries = countryController.GetCountriesByManager(_objectBrandManager.RifManager.Id);
                                if(managedCountries != null)
                                {
                                    // A manager with a null or empty country list never matches
                                    // and falls through to the next record.
                                    if(managedCountries.Count > 0)
                                    {
                                        //the manager must manage the country and an active price list of the brand
                                        if (managedCountries.Where(m=> m.Id == buildedIdCountry).Any())
                                        {
                                            // Only a price list that is not cancelled, whose brand
                                            // is this brand and which has this same manager,
                                            // qualifies. Managing the country alone is not enough,
                                            // so a record failing this check is skipped and the
                                            // loop tries the next one.
                                            if (db.ListiniManagements.Where(x => x.RifListino != null && x.RifListino.RifIdBrand != null && x.RifListino.RifIdBrand.Id == _objectBrandManager.RifBrand.Id && x.RifListino.Status != Stato.Cancellato && x.RifManager != null && x.RifManager.Id == _objectBrandManager.RifManager.Id).Any())
                                            {
                                                // The first matching record wins, so with several
                                                // qualifying managers the one returned depends on
                                                // the order the list query yields.
                                                return _objectBrandManager.RifManager;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //if none of the brand management records match, use the fallback lookup
                        return FindBrandManager(idBrand);
                        
                    }

                    //if there isn't any brand management record, use the fallback lookup
                    return FindBrandManager(idBrand);

                }
                else
                {
                    //if there isn't any brand management record, use the fallback lookup
                    return FindBrandManager(idBrand);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, under error 3017; the stack trace is not
                // kept.
                new DataExchangeWriteLog() { ErrorID = 3017, ErrorMessage = ex.Message }
                    .write();
                return null;
            }

        }
    }
}
