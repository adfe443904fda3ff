using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>Members the WebForms pages call on the licences.</summary>
    public partial class LicenseUserController : ControllerBase<LicenseUser>
    {
        /// <summary>The licences of the licence group the user owns.</summary>
        internal List<LicenseUser> GetUserLicenseUsers(Guid userId)
        {
            return db.LicensesUsers.Include(l => l.GroupMembership)
                .Where(l => l.GroupMembership != null && l.GroupMembership.RifUser_Id == userId)
                .ToList();
        }
    }
}
