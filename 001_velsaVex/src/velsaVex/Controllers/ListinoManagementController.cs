using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// ListinoManagementController - REST API per CRUD di ListinoManagement (the price lists a brand manager manages)
    /// </summary>
    public class ListinoManagementController : ControllerBase<ListinoManagement>
    {
        #region Constructor

        public ListinoManagementController() : base() { }

        public ListinoManagementController(String tenantName) : base(tenantName) { }

        public ListinoManagementController(IQuoteContext db) : base(db) { }

        #endregion

        #region Helper

        /// <summary>The price lists the manager manages, with list and brand.</summary>
        internal List<ListinoManagement> GetByManager(Guid managerId)
        {
            return db.ListiniManagements.Include(m => m.RifListino.RifIdBrand).Include(m => m.RifListino.Valuta)
                .Where(m => m.RifManager_Id == managerId).ToList();
        }

        /// <summary>The price lists, once each, that the manager manages in the system group (its own brand or one under it).</summary>
        internal List<Listino> GetDistinctListini(Guid managerId, Guid groupId)
        {
            return db.ListiniManagements.Include(m => m.RifListino.RifIdBrand).Include(m => m.RifListino.Valuta)
                .Where(m => m.RifManager_Id == managerId && m.RifListino != null && m.RifListino.RifIdBrand != null
                    && (m.RifListino.RifIdBrand.Id == groupId || m.RifListino.RifIdBrand.Parent_Id == groupId))
                .ToList().Select(m => m.RifListino).Distinct().ToList();
        }

        /// <summary>Inserts the links (by their keys); false on error.</summary>
        internal bool SaveBatch(List<ListinoManagement> records)
        {
            try
            {
                foreach (var record in records)
                {
                    if (record.RifManager != null) record.RifManager_Id = record.RifManager.Id;
                    if (record.RifListino != null) record.RifListino_Id = record.RifListino.Id;
                    record.RifManager = null;
                    record.RifListino = null;
                    db.ListiniManagements.Add(record);
                }
                db.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8815, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>Deletes the links (by their ids); false on error.</summary>
        internal bool DeleteBatch(List<ListinoManagement> records)
        {
            try
            {
                var ids = records.Select(r => r.Id).ToList();
                db.ListiniManagements.RemoveRange(db.ListiniManagements.Where(m => ids.Contains(m.Id)));
                db.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8816, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        #endregion
    }
}
