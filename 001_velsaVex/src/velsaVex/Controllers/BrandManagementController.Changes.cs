/*
 * Adds two batch operations to the BrandManagement controller that report success as a bool.
 * Adding rebinds each item's brand and manager to rows loaded from db, then saves the whole list
 * at once; deleting goes item by item through DeleteRecord.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class BrandManagementController : ControllerBase<BrandManagement>
    {
        internal bool TryAddBrandManagements(List<BrandManagement> CrudMessages)
        {
            foreach (var cmModel in CrudMessages)
            {
                // Items lacking a brand or manager are only skipped for rebinding; they still
                // reach AddRange below.
                if ((cmModel.RifBrand == null && cmModel.RifBrand_Id == null) || (cmModel.RifManager == null && cmModel.RifManager_Id == null))
                    continue;

                if (cmModel.RifBrand != null)
                {
                    // If no Brand row has that Id, both the reference and RifBrand_Id become null.
                    cmModel.RifBrand = db.Brands.Where(x => x.Id == cmModel.RifBrand.Id).FirstOrDefault();
                    cmModel.RifBrand_Id = cmModel.RifBrand?.Id;
                }
                   

                if (cmModel.RifManager != null)
                {
                    cmModel.RifManager = db.LoginUsers.Where(x => x.Id == cmModel.RifManager.Id).FirstOrDefault();
                    cmModel.RifManager_Id = cmModel.RifManager?.Id;
                }
            }

            try
            {
                // One SaveChanges covers every item; any exception is turned into false.
                db.BrandManagements.AddRange(CrudMessages);
                db.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        internal bool TryDeleteBrandManagements(List<BrandManagement> CrudMessages)
        {
            foreach (var cmItem in CrudMessages)
            {
                try
                {
                    // Empty Guids are skipped; the first exception returns false, so later items
                    // are never attempted.
                    if (cmItem.Id != Guid.Empty)
                    {
                        DeleteRecord(cmItem.Id);
                    }
                }
                catch (Exception) { return false; }
            }
            return true;
        }
    }
}
