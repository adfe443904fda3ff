using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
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

        /// <summary>
        /// A layout name is valid when it is not blank and no other preference of the same type,
        /// public or of the user, already bears it (case ignored). currentId is the layout being
        /// renamed, Guid.Empty for a new one.
        /// </summary>
        [NonAction]
        public bool IsValidReportName(string name, Guid userId, Guid currentId, TipoReport tipo)
        {
            if (string.IsNullOrWhiteSpace(name))
                return false;
            string lowered = name.Trim().ToLower();
            return !db.PreferenzeReports.Any(p => p.Id != currentId && p.TipoReport == tipo &&
                (p.LoginUser_Id == null || p.LoginUser_Id == userId) && p.Codice.Trim().ToLower() == lowered);
        }

        [NonAction]
        public bool VerificaNamingLayout(string name, Guid userId, Guid currentId, TipoReport tipo)
        {
            return IsValidReportName(name, userId, currentId, tipo);
        }

        [NonAction]
        public bool IsValidAndNotExistLayoutName(string name, Guid userId, Guid currentId, TipoReport tipo)
        {
            return IsValidReportName(name, userId, currentId, tipo);
        }

        internal List<PreferenzeReport> GetPreferenzeReportsByTipo(TipoReport tipo)
        {
            return db.PreferenzeReports.Where(p => p.TipoReport == tipo).OrderBy(p => p.Codice).ToList();
        }

        /// <summary>
        /// The grid layouts of the type a user may choose: public ones and his own, of no workgroup
        /// or of his; an administrator sees those of the other users too.
        /// </summary>
        private List<PreferenzeReport> WebClientLayouts(TipoReport tipo, Guid userId, Guid workgroupId, bool isAdmin)
        {
            return db.PreferenzeReports
                .Where(p => p.TipoReport == tipo &&
                    (isAdmin || p.LoginUser_Id == null || p.LoginUser_Id == userId) &&
                    (p.Workgroup_Id == null || p.Workgroup_Id == workgroupId))
                .OrderBy(p => p.Codice)
                .ToList();
        }

        internal List<PreferenzeReport> GetPreferenzeReportsWebClientComboBox(Guid userId, Guid workgroupId, bool isAdmin)
        {
            return WebClientLayouts(TipoReport.WebClientMainPageLayout, userId, workgroupId, isAdmin);
        }

        internal List<PreferenzeReport> GetPreferenzeReportsWebClientOfferComboBox(Guid userId, Guid workgroupId, bool isAdmin)
        {
            return WebClientLayouts(TipoReport.WebClientOfferLayout, userId, workgroupId, isAdmin);
        }

        #endregion

        #region API Actions

        // POST: api/PreferenzeReport
        public IHttpActionResult PostPreferenzeReport(Guid id, PreferenzeReport record)
        {
            // The pages pass a user loaded by another controller: the layout refers to it by key,
            // so the user is not added again.
            if (record.LoginUser != null)
            {
                record.LoginUser_Id = record.LoginUser.Id;
                record.LoginUser = null;
            }
            return _PostRecord(record);
        }

        // PUT: api/PreferenzeReport/XXXX-XXXX-XXXX-XXXX-XXXX
        public IHttpActionResult PutPreferenzeReport(Guid id, PreferenzeReport record)
        {
            return _PutRecord(id, record);
        }

        #endregion
    }
}
