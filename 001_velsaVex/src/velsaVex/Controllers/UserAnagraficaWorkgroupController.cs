using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// UserAnagraficaWorkgroupController - REST API per CRUD di UserAnagraficaWorkgroup
    /// </summary>
    public class UserAnagraficaWorkgroupController : ControllerBase<UserAnagraficaWorkgroup>
    {
        #region Constructor

        public UserAnagraficaWorkgroupController() : base() { }

        public UserAnagraficaWorkgroupController(String tenantName) : base(tenantName) { }

        public UserAnagraficaWorkgroupController(IQuoteContext db) : base(db) { }

        #endregion

        #region Helper

        /// <summary>
        /// The link of the user to its customer record and workgroup, with both loaded; null when
        /// there is none.
        /// </summary>
        internal UserAnagraficaWorkgroup FindWorkgroupById(Guid userId)
        {
            return db.UsersAnagraficaWorkgroup.Include(u => u.RifUser).Include(u => u.RifAnagrafica.Indirizzi.Select(i => i.RifCountry)).Include(u => u.RifWorkgroup)
                .FirstOrDefault(u => u.RifUser_Id == userId);
        }

        /// <summary>
        /// The link, with user, customer record and workgroup, whose user or workgroup has this id (the pages
        /// pass a workgroup's id); null when there is none.
        /// </summary>
        internal UserAnagraficaWorkgroup FindByUserId(Guid id)
        {
            return db.UsersAnagraficaWorkgroup.Include(u => u.RifUser).Include(u => u.RifAnagrafica).Include(u => u.RifWorkgroup)
                .FirstOrDefault(u => u.RifUser_Id == id || u.RifWorkgroup_Id == id);
        }

        /// <summary>The ids, once each, of the users linked to these workgroups.</summary>
        internal List<Guid> GetTenantIdsByWorkgroups(List<Guid> workgroupIds)
        {
            return db.UsersAnagraficaWorkgroup
                .Where(u => u.RifUser_Id != null && u.RifWorkgroup_Id != null && workgroupIds.Contains(u.RifWorkgroup_Id.Value))
                .Select(u => u.RifUser_Id.Value).Distinct().ToList();
        }

        /// <summary>The users, once each, linked to these workgroups.</summary>
        internal List<LoginUser> GetUsersByWorkgroups(List<Guid> workgroupIds)
        {
            return db.UsersAnagraficaWorkgroup
                .Where(u => u.RifUser != null && u.RifWorkgroup_Id != null && workgroupIds.Contains(u.RifWorkgroup_Id.Value))
                .Select(u => u.RifUser).Distinct().ToList();
        }

        /// <summary>
        /// True when the manager may see the user: a super user or brand manager administrator always; the user
        /// himself or his parent; a brand manager when the user asked for one of the brands he manages.
        /// </summary>
        internal bool CanAccessUser(LoginUser manager, LoginUser user)
        {
            if (manager == null || user == null) return false;
            if (manager.Tipo == Enums.TipoUser.SuperUser || manager.Tipo == Enums.TipoUser.BrandManagerApice
                || manager.Tipo == Enums.TipoUser.BrandManagerAdministrator) return true;
            if (user.Id == manager.Id || user.Parent_Id == manager.Id) return true;
            if (manager.Tipo != Enums.TipoUser.BrandManager) return false;
            var brandIds = db.BrandManagements.Where(b => b.RifManager_Id == manager.Id).Select(b => b.RifBrand_Id);
            return db.RichiesteBrand.Any(r => r.RifUser_Id == user.Id && brandIds.Contains(r.RifBrand_Id));
        }

        #endregion
    }
}
