/*
 * Partial LoginController answers an admin-permission check and builds lists of users by type or
 * by brand, querying the LoginUsers and BrandManagements sets through db. Every method catches any
 * exception, writes its message to the event log with a numeric error id, and returns false or
 * null instead of throwing, so callers must handle those values.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class LoginController : ControllerBase<LoginUser>
    {
        /// <summary>
        /// For an Id that matches no row, every account is compared as "not this one", so the
        /// result is true whenever at least one account holds the admin permission.
        /// </summary>
        internal bool HasPermission(Guid Id)
        {
            try
            {
                // The whole LoginUsers table, with permissions, is loaded into memory before
                // filtering. For an existing account the result is false only when it is the one
                // account holding the admin permission: true when another account holds it, or
                // when this one does not.
                return (from c in db.LoginUsers.Include(m => m.Permessi.Select(p => p.Permesso)).ToList()
                        where (c.Id == Id) != c.Permessi.Any(p => p.Permesso != null && p.Permesso.Codice == Administration.BKConstants.ADMIN_PERMISSION_CODE)
                        select c).Any();
            }
            catch (Exception Err)
            {
                DataExchangeWriteLog NewLog = new DataExchangeWriteLog() { ErrorID = 3286, ErrorMessage = Err.Message };
                NewLog.WriteEventLog();

                // A failed query gives the same false as a real negative answer.
                return false;
            }

        }

        internal List<LoginUser> GetCustomerUsers()
        {
            try
            {
                // Parent is eager-loaded so callers can read it after the context has answered;
                // both customer types are returned together.
                return (from c in db.LoginUsers.Include(c => c.Parent)
                        where c.Tipo == Enums.TipoUser.Customer || c.Tipo == Enums.TipoUser.CustomerAdministrator
                        select c).ToList();
            }
            catch (Exception Err)
            {
                DataExchangeWriteLog NewLog = new DataExchangeWriteLog() { ErrorID = 3287, ErrorMessage = Err.Message };
                NewLog.WriteEventLog();

                // Callers get null, not an empty list, when the query fails.
                return null;
            }

        }

        internal List<LoginUser> GetBrandManagerUsers()
        {
            try
            {
                return (from c in db.LoginUsers.Include(c => c.Parent)
                        where c.Tipo == Enums.TipoUser.BrandManager
                        select c).ToList();
            }
            catch (Exception Err)
            {
                DataExchangeWriteLog NewLog = new DataExchangeWriteLog() { ErrorID = 3288, ErrorMessage = Err.Message };
                NewLog.WriteEventLog();

                return null;
            }

        }

        internal List<LoginUser> GetUsersForManager(Guid ManagerId)
        {
            try
            {
                // Without an ordering, a manager linked to several brands gets whichever brand the
                // database returns first.
                Brand ManagerBrand = (from c in db.BrandManagements.Include(c => c.RifBrand)
                                      where c.RifManager != null && c.RifManager.Id == ManagerId && c.RifBrand != null
                                      select c.RifBrand).FirstOrDefault();
                // With no brand, only brand managers whose Parent is this manager are returned.
                if (ManagerBrand == null)
                {
                    return (from c in db.LoginUsers.Include(c => c.Parent)
                            where c.Tipo == Enums.TipoUser.BrandManager && c.Parent != null && c.Parent.Id == ManagerId
                            select c).ToList();
                }

                // Collects every manager sharing the brand, ManagerId included; if A and B share
                // brand X, users parented by A or B come back.
                List<Guid> mgrs = (from c in db.BrandManagements.Include(c => c.RifManager)
                                   where c.RifBrand != null && c.RifBrand.Id == ManagerBrand.Id && c.RifManager != null
                                   select c.RifManager.Id).ToList();
                return (from c in db.LoginUsers.Include(c => c.Parent)
                        where c.Tipo == Enums.TipoUser.BrandManager && c.Parent != null && mgrs.Contains(c.Parent.Id)
                        select c).ToList();
            }
            catch (Exception Err)
            {
                // This reuses id 3288, the same as GetBrandManagerUsers.
                DataExchangeWriteLog NewLog = new DataExchangeWriteLog() { ErrorID = 3288, ErrorMessage = Err.Message };
                NewLog.WriteEventLog();

                return null;
            }

        }
    }
}
