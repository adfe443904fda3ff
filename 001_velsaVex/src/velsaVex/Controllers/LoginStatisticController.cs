using System;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// LoginStatisticController - REST API per CRUD di LoginStatistic (the accesses to the web application)
    /// </summary>
    public class LoginStatisticController : ControllerBase<LoginStatistic>
    {
        #region Constructor

        public LoginStatisticController() : base() { }

        public LoginStatisticController(String tenantName) : base(tenantName) { }

        public LoginStatisticController(IQuoteContext db) : base(db) { }

        #endregion

        #region Helper

        /// <summary>
        /// Accesses of the workgroup (all when null): users connected now (an access within the session
        /// time-out, 20 minutes), users connected today, accesses today.
        /// </summary>
        internal Tuple<int, int, int> GetAccessStatistics(Guid? workgroupId)
        {
            DateTime today = DateTime.Today, recent = DateTime.Now.AddMinutes(-20);
            var accesses = db.LoginStatistics.Where(l => workgroupId == null || l.RifWorkgroup_Id == workgroupId);
            var todays = accesses.Where(l => l.DataAccesso >= today);
            return Tuple.Create(
                accesses.Where(l => l.DataAccesso >= recent).Select(l => l.RifUser_Id).Distinct().Count(),
                todays.Select(l => l.RifUser_Id).Distinct().Count(),
                todays.Count());
        }

        #endregion
    }
}
