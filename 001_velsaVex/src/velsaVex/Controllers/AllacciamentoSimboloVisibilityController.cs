using System;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// AllacciamentoSimboloVisibilityController - REST API per CRUD di AllacciamentoSimboloVisibility
    /// </summary>
    public class AllacciamentoSimboloVisibilityController : ControllerBase<AllacciamentoSimboloVisibility>
    {
        #region Constructor

        public AllacciamentoSimboloVisibilityController() : base() { }

        public AllacciamentoSimboloVisibilityController(String tenantName) : base(tenantName) { }

        public AllacciamentoSimboloVisibilityController(IQuoteContext db) : base(db) { }

        #endregion

        #region Helper

        /// <summary>
        /// Makes the symbol visible (deletes its hiding row) or hidden (adds one if missing) for the workgroup,
        /// or, without a workgroup, for the current tenant. False on error.
        /// </summary>
        internal bool UpsertVisibilityLink(Guid simboloId, bool visible, Guid? workgroupId)
        {
            try
            {
                Guid? tenantId = workgroupId == null ? db.CurrentTenant?.Id : null;
                var rows = db.AllacciamentiSimboliVisibility.Where(v => v.AllacciamentoSimbolo_Id == simboloId
                    && (workgroupId != null ? v.Workgroup_Id == workgroupId : v.Workgroup_Id == null && v.Tenant_Id == tenantId)).ToList();
                if (visible)
                    db.AllacciamentiSimboliVisibility.RemoveRange(rows);
                else if (rows.Count == 0)
                    db.AllacciamentiSimboliVisibility.Add(new AllacciamentoSimboloVisibility { AllacciamentoSimbolo_Id = simboloId, Workgroup_Id = workgroupId, Tenant_Id = tenantId });
                db.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8819, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        #endregion
    }
}
