using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class PreferenzeReportController : ControllerBase<PreferenzeReport>
    {
        #region Construct

        public PreferenzeReportController() : base() { }

        #endregion

        #region Members

        /// <summary>
        /// Report preferences of the given type in the current tenant: those of the workgroup, those
        /// of the user and those tied to neither.
        /// </summary>
        internal List<PreferenzeReport> RetrievePreferenzeReport(Guid workgroupId, Guid userId, TipoReport tipo)
        {
            Guid? tenantId = db.CurrentTenant?.Id;
            return db.PreferenzeReports
                .Where(p => p.TipoReport == tipo && p.Tenant_Id == tenantId &&
                    ((p.Workgroup_Id != null && p.Workgroup_Id == workgroupId) ||
                    (p.Workgroup_Id == null && p.LoginUser_Id == null) ||
                    (p.LoginUser_Id != null && p.LoginUser_Id == userId)))
                .ToList();
        }

        internal PreferenzeReport RetrievePreferenzaReportById(Guid id)
        {
            return db.PreferenzeReports.FirstOrDefault(p => p.Id == id);
        }

        #endregion
    }
}
