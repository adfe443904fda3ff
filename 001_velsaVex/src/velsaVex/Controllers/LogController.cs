/*
 * Attaches a client-posted log entry to the login user whose name is read from the request's
 * authentication headers, stamps it with UTC time and saves it. With no matching user the entry is
 * silently dropped, and any exception is written to the data exchange log instead of reaching the
 * caller.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public class LogController : ControllerBase<Log>
    {
        public LogController() : base() { }

        public LogController(string tenantName) : base(tenantName) { }

		public LogController(IQuoteContext db) : base(db) { }

		[Route("api/Log/AddLogToDB")]
        [HttpPost]
        public void AddLogToDB([FromBody]velsaVex.Models.Log log)
        {
            try
            {
                var headers = ControllerBase<Log>.ReadAuthHeaders();
                string userName = headers[ResourceStrings.StringTable.GetParameterName(25028)];

                // The match ignores case and takes the first hit, so names that differ only by
                // case resolve to whichever row comes first.
                LoginUser loginUser = this.db.LoginUsers.FirstOrDefault(u => u.LogName.Equals(userName, StringComparison.OrdinalIgnoreCase));
                
                if (loginUser == null)
                    return;

                // This overwrites any date the client sent with server time.
                log.DataLog = DateTime.UtcNow;
                log.Utente = loginUser;
                // Setting both the navigation property and the key keeps them consistent when
                // saved.
                log.Utente_Id = loginUser.Id;

                this.db.Logs.Add(log);
                this.db.SaveChanges();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = EndPointComInfoStrings.ActiveProcessNameStr,
                    ErrorID = 5076,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                // Only one level of inner exception is logged.
                if (ex.InnerException != null)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = EndPointComInfoStrings.ActiveProcessNameStr,
                        ErrorID = 5076,
                        ErrorMessage = ex.InnerException.Message
                    }.WriteLogEntry();
                }
            }
        }
    }
}
