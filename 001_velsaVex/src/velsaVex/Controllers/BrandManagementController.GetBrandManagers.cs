/*
 * Builds the list of login users who manage a given brand. It starts from the managers on
 * BrandManagement rows that reference the brand. Two flags can extend the list: IsApiceManager
 * adds every BrandManagerApice user plus the result of FindBrandManager, and IsBrandandInternal
 * adds the manager of the parent brand. Each candidate is added only if no entry already in the
 * list compares equal to it with ==. Any exception is logged with error 3018 and yields null.
 */
#region Using Directives

using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

#endregion Using Directives

namespace velsaVex.Controllers
{
    public partial class BrandManagementController : ControllerBase<BrandManagement>
    {
        /// <summary>
        /// Id is the brand id. The return value is null either when no rows match and both flags
        /// are false, or when an exception occurs. Otherwise it is a list, which may be empty.
        /// </summary>
        internal List<LoginUser> GetBrandManagers(Guid Id, bool IsApiceManager, bool IsBrandandInternal)
        {
            try
            {
                // Only rows with a loaded manager and a brand whose Id matches are kept. Include
                // makes RifManager available on the entities that are returned.
                List<BrandManagement> BrandManagements = db.BrandManagements.Include(b => b.RifManager)
                .Where(p => p.RifManager != null && p.RifBrand != null && p.RifBrand.Id == Id)

                .ToList();

                if (BrandManagements != null)
                {


                    // With rows present, the result starts from their managers, and then both
                    // flags are applied in turn.
                    if (BrandManagements.Count > 0)
                    {
                        List<LoginUser> users = new List<LoginUser>();

                        foreach (BrandManagement brandManagement in BrandManagements)
                        {

                            if (brandManagement.RifManager != null)
                            {
                                // If two rows name the same manager, that manager appears once.
                                // For example, 3 rows naming 2 distinct managers produce 2 users.
                                if (!users.Where(p => p == brandManagement.RifManager).ToList().Any())
                                {
                                    users.Add(brandManagement.RifManager);
                                }

                            }

                        }

                        // This adds every user of type BrandManagerApice, whatever brand they
                        // belong to, and then the manager returned by FindBrandManager for this
                        // brand.
                        if (IsApiceManager)
                        {
                            List<LoginUser> loginUsers = db.LoginUsers.Where(p => p.Tipo == TipoUser.BrandManagerApice).ToList();

                            if (loginUsers != null)
                            {
                                if (loginUsers.Count > 0)
                                {
                                    foreach (var item in loginUsers)
                                    {

                                        if (!users.Where(p => p == item).ToList().Any())
                                        {
                                            users.Add(item);
                                        }
                                    }

                                }

                            }

                            LoginUser user = FindBrandManager(Id);

                            if (user != null)
                            {
                                if (!users.Where(p => p == user).ToList().Any())
                                {
                                    users.Add(user);
                                }

                            }

                        }

                        // The parent brand is loaded without tracking, and only its Id is used in
                        // the next query.
                        if (IsBrandandInternal)
                        {

                            Brand parentBrand = db.Brands
                            .Include(b => b.Parent)
                            .Where(p => p.Id == Id)

                            .AsNoTracking().FirstOrDefault();

                            // A brand with no parent returns early. The list still holds
                            // everything collected so far.
                            if (parentBrand == null || parentBrand.Parent == null)
                            {
                                return users;
                            }

                            parentBrand = parentBrand.Parent;

                            // Only the first management row of the parent brand is used. Any other
                            // managers of the parent are not added.
                            BrandManagement BrandManagement = db.BrandManagements
                          .Include(b => b.RifManager)
                          .Where(p =>  p.RifBrand!=null && p.RifBrand.Id == parentBrand.Id).FirstOrDefault();

                            // This also returns the list collected so far, without the parent's
                            // manager.
                            if (BrandManagement == null || BrandManagement.RifManager == null)
                            {
                                return users;
                            }

                            if (!users.Where(p => p == BrandManagement.RifManager).ToList().Any())
                            {
                                users.Add(BrandManagement.RifManager);
                            }

                        }

                        return users;
                    }

                }

                // When no rows match, this path starts from an empty list. Because it returns,
                // IsBrandandInternal is not consulted whenever IsApiceManager is true.
                if (IsApiceManager)
                {
                    List<LoginUser> users = new List<LoginUser>();

                    List<LoginUser> loginUsers = db.LoginUsers.Where(p => p.Tipo == TipoUser.BrandManagerApice).ToList();

                    if (loginUsers != null)
                    {
                        if (loginUsers.Count > 0)
                        {
                            foreach (var item in loginUsers)
                            {

                                if (!users.Where(p => p == item).ToList().Any())
                                {
                                    users.Add(item);
                                }
                            }

                        }

                    }

                    // FindBrandManager runs only after the BrandManagerApice users have been
                    // added. Its result is skipped if it is already in the list.
                    LoginUser user = FindBrandManager(Id);

                    if (user != null)
                    {
                        if (!users.Where(p => p == user).ToList().Any())
                        {
                            users.Add(user);
                        }

                    }

                    return users;
                }

                // This path is reached only when no rows match and IsApiceManager is false. The
                // result holds at most the parent brand's manager.
                if (IsBrandandInternal)
                {
                    List<LoginUser> users = new List<LoginUser>();

                    Brand parentBrand = db.Brands
                    .Include(b => b.Parent)
                    .Where(p => p.Id == Id)

                    .AsNoTracking().FirstOrDefault();

                    if (parentBrand == null || parentBrand.Parent == null)
                    {
                        return users;
                    }

                    parentBrand = parentBrand.Parent;

                    BrandManagement BrandManagement = db.BrandManagements
                  .Include(b => b.RifManager)
                  .Where(p =>  p.RifBrand!=null && p.RifBrand.Id == parentBrand.Id).FirstOrDefault();

                    if (BrandManagement == null || BrandManagement.RifManager == null)
                    {
                        return users;
                    }

                    if (!users.Where(p => p == BrandManagement.RifManager).ToList().Any())
                    {
                        users.Add(BrandManagement.RifManager);
                    }

                    return users;
                }

                // No rows matched and neither flag was set, so callers receive null rather than an
                // empty list.
                return null;
            }
            catch (Exception ex)
            {
                // Only the exception message is written to the log, tagged with error id 3018, and
                // callers see null.
                DataExchangeWriteLog writelog = new DataExchangeWriteLog()
                {
                    ErrorID = 3018,
                    ErrorMessage = ex.Message
                };

                writelog.WriteLog();

                return null;
            }


        }



    }
}
