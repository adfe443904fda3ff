using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class LicenseGroupController : ControllerBase<LicenseGroup>
    {
        #region Construct

        public LicenseGroupController() : base() { }
        public LicenseGroupController(string tenantName) : base(tenantName) { }
        public LicenseGroupController(IQuoteContext db) : base(db) { }

        #endregion

        #region Members

        internal LicenseGroup FindById(Guid id)
        {
            return db.LicensesGroups.Include(g => g.RifUser).Include(g => g.LicenzeUtente).FirstOrDefault(g => g.Id == id);
        }

        /// <summary>
        /// The licence group owned by the user; null when he has none.
        /// </summary>
        internal LicenseGroup FindByRifUserId(Guid userId)
        {
            return db.LicensesGroups.Include(g => g.RifUser).FirstOrDefault(g => g.RifUser_Id == userId);
        }

        /// <summary>
        /// The licence group of the customer the user (a ticket user) belongs to.
        /// </summary>
        internal LicenseGroup FindGroupForUser(Guid userId)
        {
            Guid? parentId = db.LoginUsers.Where(u => u.Id == userId).Select(u => u.Parent_Id).FirstOrDefault();
            return parentId == null ? null : FindByRifUserId(parentId.Value);
        }

        internal List<LicenseGroup> GetAllLicenseGroups()
        {
            return db.LicensesGroups.Include(g => g.RifUser).Include(g => g.LicenzeUtente).ToList();
        }

        #endregion
    }
}
