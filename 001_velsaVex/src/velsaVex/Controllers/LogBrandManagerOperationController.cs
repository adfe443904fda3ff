/*
 * Serves log entries of brand manager operations over Web API through the generic base controller.
 * GetRecords supplies the query and eager-loads the price list, brand manager, customer and
 * request. The post action resolves those same four references against the database context before
 * handing the record to the base save. Failures in either path are written to the log with a
 * distinct error number.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class LogBrandManagerOperationController : ControllerBase<LogBrandManagerOperation>
    {
        public LogBrandManagerOperationController() : base()
        {
        }

        public LogBrandManagerOperationController(string tenantname)
            : base(tenantname)
        {
        }
        public LogBrandManagerOperationController(DAL.IQuoteContext db)
            : base(db)
        {
        }

        public override IQueryable<LogBrandManagerOperation> GetRecords()
        {
            try
            {
                // Include brings each entry's four related entities back in the same query.
                return db.LogBrandManagerOperations
                    .Include(b => b.Listino)
                    .Include(b => b.BrandManager)
                    .Include(b => b.Customer)
                    .Include(b => b.Request)
                    .AsQueryable();

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dem = new DataExchangeWriteLog() { ErrorID = 5938, ErrorMessage = ex.Message };
                dem.WriteLogEntry();
                // On failure the caller gets null rather than a query, and the error is logged
                // under 5938.
                return null;
            }
        }

        public IHttpActionResult PostLogBrandManagerOperation(Guid id, LogBrandManagerOperation record)
        {
            try
            {
                // Each reference sent by the client is replaced with the row loaded by its Id, and
                // the foreign key is copied from it; if no row matches, FirstOrDefault returns
                // null and reading Id throws, which ends in the 500 response below.
                if (record.Listino != null)
                {
                    record.Listino = db.Listini.FirstOrDefault(p => p.Id == record.Listino.Id);
                    record.Listino_Id = record.Listino.Id;
                }
                
                if (record.BrandManager != null)
                {
                    record.BrandManager = db.LoginUsers.FirstOrDefault(p => p.Id == record.BrandManager.Id);
                    record.BrandManager_Id = record.BrandManager.Id;
                }
                
                if (record.Customer != null)
                {
                    record.Customer = db.LoginUsers.FirstOrDefault(p => p.Id == record.Customer.Id);
                    record.Customer_Id = record.Customer.Id;
                }
                
                if (record.Request != null)
                {
                    record.Request = db.RichiesteBrand.FirstOrDefault(p => p.Id == record.Request.Id);
                    record.Request_Id = record.Request.Id;
                }
                
                _PostRecord(record);
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dem = new DataExchangeWriteLog() { ErrorID = 5939, ErrorMessage = ex.Message };
                dem.WriteLogEntry();
                // The response body is only the error number 5939, the same number as the logged
                // entry.
                return Content(HttpStatusCode.InternalServerError, 5939);
            }
        }
    }
}
