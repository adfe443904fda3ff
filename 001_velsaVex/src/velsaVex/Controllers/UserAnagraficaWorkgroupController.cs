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

        #endregion
    }
}
