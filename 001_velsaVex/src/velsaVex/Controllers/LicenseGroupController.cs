using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Enums;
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


        /// <summary>Marks the licence group of the user who made the request as using the add-in brands (AddIn bit 1).</summary>
        internal void SetBrandAddInFlag(RichiestaBrand richiesta)
        {
            Guid? userId = richiesta?.RifUser?.Id ?? richiesta?.RifUser_Id;
            LicenseGroup group = userId == null ? null : db.LicensesGroups.FirstOrDefault(g => g.RifUser_Id == userId);
            if (group == null) return;
            group.AddIn = (group.AddIn ?? 0) | 1;
            db.SaveChanges();
        }

        /// <summary>
        /// Sets or clears AddIn bit 1 on the user's licence group, as he has or no longer has an accepted request
        /// for a brand under "ADD UP".
        /// </summary>
        internal void ToggleBrandAddInFlag(Guid userId)
        {
            LicenseGroup group = db.LicensesGroups.FirstOrDefault(g => g.RifUser_Id == userId);
            if (group == null) return;
            bool addIn = db.RichiesteBrand.Include(r => r.RifBrand.Parent)
                .Where(r => r.RifUser_Id == userId && r.Stato == StatoRichiesta.Accettato && r.RifBrand.Parent != null)
                .AsEnumerable().Any(r => r.RifBrand.Parent.Descrizione != null && r.RifBrand.Parent.Descrizione.ToUpper().Equals("ADD UP", StringComparison.OrdinalIgnoreCase));
            group.AddIn = addIn ? (group.AddIn ?? 0) | 1 : (group.AddIn ?? 0) & ~1;
            db.SaveChanges();
        }

        /// <summary>The add-in flags of the licence group owned by this installation's group user; 0 when there is none.</summary>
        internal System.Threading.Tasks.Task<int> GetAddIn()
        {
            string groupUser = db.GroupUser;
            int? addIn = db.LicensesGroups.Where(g => g.RifUser.LogName == groupUser).Select(g => g.AddIn).FirstOrDefault();
            return System.Threading.Tasks.Task.FromResult(addIn ?? 0);
        }

        #endregion
    }
}
