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
    /// InformazioneVisibilityController - REST API per CRUD di InformazioneVisibility
    /// </summary>
    public class InformazioneVisibilityController : ControllerBase<InformazioneVisibility>
    {
        #region Constructor

        public InformazioneVisibilityController() : base() { }

        public InformazioneVisibilityController(String tenantName) : base(tenantName) { }

        public InformazioneVisibilityController(IQuoteContext db) : base(db) { }

        #endregion

        #region Helper

        /// <summary>
        /// Makes the information visible (deletes its hiding row) or hidden (adds one if missing) for the
        /// workgroup, or, without a workgroup, for the current tenant. False on error.
        /// </summary>
        internal bool DeleteOrCreateRecord(Guid informazioneId, bool visible, Guid? workgroupId)
        {
            try
            {
                Guid? tenantId = workgroupId == null ? db.CurrentTenant?.Id : null;
                var rows = db.InformazioniVisibility.Where(v => v.Informazione_Id == informazioneId
                    && (workgroupId != null ? v.Workgroup_Id == workgroupId : v.Workgroup_Id == null && v.Tenant_Id == tenantId)).ToList();
                if (visible)
                    db.InformazioniVisibility.RemoveRange(rows);
                else if (rows.Count == 0)
                    db.InformazioniVisibility.Add(new InformazioneVisibility { Informazione_Id = informazioneId, Workgroup_Id = workgroupId, Tenant_Id = tenantId });
                db.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8818, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        #endregion
    }
}
