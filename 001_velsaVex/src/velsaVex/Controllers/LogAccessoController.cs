/*
 * Records and maintains login-access rows in the LogAccessi set of the shared db context inherited
 * from ControllerBase. Clients report local or grace-period accesses one at a time through the GET
 * endpoints, or in batches through the POST endpoint. Each path fills a LogAccesso and ends in a
 * single SaveChanges. UpdateGracePeriodAccess finds the caller from session headers and increments
 * the grace-period counter of that user's license group. HasRecentAccess and RemoveAccesses are
 * internal helpers for other server code; they are not routed. Failures are written through
 * DataExchangeWriteLog with numeric error IDs and mostly swallowed, so callers see Guid.Empty, a
 * 500 result or nothing.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    /// <summary>
    /// All three constructors only forward to the base class, which supplies db; the IQuoteContext
    /// overload lets a caller pass in an existing context.
    /// </summary>
    public class LogAccessoController : ControllerBase<LogAccesso>
    {
        public LogAccessoController() : base() { }

        public LogAccessoController(string tenantName) : base(tenantName) { }

        public LogAccessoController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// Does the same as the list-based overload but stores only the serial, without machine,
        /// user or IP details.
        /// </summary>
        [Route("api/LogAccesso/WriteLocalUserAccess/{serial}")]
        [HttpGet]
        [Obsolete("This method is no longer in use")]
        public Guid WriteLocalUserAccess(string serial)
        {
            try
            {
                LogAccesso lAcc = new LogAccesso();
                lAcc.RifLicenseUser = null;
                lAcc.DataAccesso = DateTime.UtcNow;
                lAcc.IdUserLocalTemp = serial;
                lAcc.InGracePeriod = true;
                var entAcc = db.LogAccessi.Add(lAcc);

                // A failed save is logged here and not rethrown, so the method still returns
                // lAcc.Id rather than Guid.Empty.
                try
                {
                    int res = db.SaveChanges();
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog();
                    log.ProcessName = "WriteLocalUserAccess";
                    log.ErrorMessage = ex.Message;
                    log.WriteLogEntry();
                }

                return lAcc.Id;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                // Errors outside the save get ErrorID 3268 and return Guid.Empty.
                log.ErrorID = 3268;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return Guid.Empty;
            }
        }

        [Route("api/LogAccesso/WriteLocalUserAccess")]
        [HttpGet]
        public Guid WriteLocalUserAccess(List<string> data)
        {
            try
            {
                Dictionary<string, string> keys = null;

                // Missing or unreadable auth headers are logged but do not stop the write; keys
                // stays null and the IP fallback below is skipped.
                try
                {
                    keys = ReadAuthHeaders();

                }
                catch
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog();
                    log.ProcessName = "WriteLocalUserAccess";
                    log.ErrorMessage = "WriteLocalUserAccess Exception: GetSAKeys Exception";
                    log.WriteLogEntry();
                }

                // data is positional: 0 serial, 1 machine name, 2 Windows user, 3 client IP, 4
                // iQuote user. Fewer than five entries throws, which the outer catch turns into
                // Guid.Empty.
                string serie = data[0];
                string wUser = TranslateNullTokens(data[2], true);
                string wMach = TranslateNullTokens(data[1], true);
                string iIpCli = data[3];
                string iqUser = TranslateNullTokens(data[4], true);

                LogAccesso lAcc = new LogAccesso();
                lAcc.RifLicenseUser = null;
                lAcc.DataAccesso = DateTime.UtcNow;
                lAcc.IdUserLocalTemp = serie;
                lAcc.InGracePeriod = true;
                lAcc.NomeMacchina = wMach;
                lAcc.NomeUtente = wUser;
                lAcc.IPChiamante = iIpCli;
                lAcc.Utente_iQuote = iqUser;

                if (keys != null)
                {
                    // An empty IP or the "-1" marker is replaced with the header value under that
                    // key. A missing key throws and reaches the outer catch.
                    if (String.IsNullOrEmpty(lAcc.IPChiamante) || lAcc.IPChiamante.Equals("-1"))
                        lAcc.IPChiamante = keys["SA_127.0.0.1"];
                }

                var entAcc = db.LogAccessi.Add(lAcc);

                try
                {
                    int res = db.SaveChanges();
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog();
                    log.ProcessName = "WriteLocalUserAccess";
                    log.ErrorMessage = ex.Message;
                    log.WriteLogEntry();
                }

                // As in the serial-only overload, the Id is returned even if SaveChanges failed
                // above.
                return lAcc.Id;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3268;
                log.ProcessName = "[PostMessage]WriteLocalUserAccess";
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return Guid.Empty;
            }
        }

        [Route("api/logaccesso/WriteLocalUserAccesses")]
        [HttpPost]
        public IHttpActionResult WriteLocalUserAccesses([FromBody] List<LogAccesso> AccessiLocali)
        {
            try
            {

                // Unlike the GET overload, a header failure here is not caught separately and ends
                // the request with a 500.
                Dictionary<string, string> keys = ReadAuthHeaders();

                foreach (LogAccesso entry in AccessiLocali)
                {
                    LogAccesso lAcc = entry;
                    // Links the row to the license user whose SerialNumber equals the temporary
                    // serial. When a match exists, the temporary serial is cleared, so only
                    // unmatched rows keep IdUserLocalTemp.
                    lAcc.RifLicenseUser = db.LicensesUsers.FirstOrDefault(p => p.SerialNumber == entry.IdUserLocalTemp);
                    if (entry.RifLicenseUser != null)
                        entry.IdUserLocalTemp = null;

                    if (String.IsNullOrEmpty(entry.IPChiamante) || entry.IPChiamante.Equals("-1"))
                        entry.IPChiamante = keys["SA_127.0.0.1"];

                    var entAcc = db.LogAccessi.Add(lAcc);
                }

                // All entries are saved in one SaveChanges, so one bad entry rejects the whole
                // batch and none are stored.
                int numaccepted = db.SaveChanges();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 4355;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                // The inner exception is logged as a second entry with the same ErrorID, because
                // the outer message alone often hides the database cause.
                if (ex.InnerException != null)
                {
                    log = new DataExchangeWriteLog();
                    log.ErrorID = 4355;
                    log.ErrorMessage = ex.InnerException.Message;
                    log.WriteLogEntry();
                }
                return InternalServerError(ex);
            }

            return Ok();
        }

        [Route("api/logaccesso/UpdateGracePeriodAccess")]
        [HttpGet]
        public IHttpActionResult UpdateGracePeriodAccess()
        {
            try
            {
                var keys = DataExchangeBaseController.GetSessionHeaders();
                string lusername = keys["UserName"];
                string lpwd = keys["Password"];

                LoginUser tmpLUser = null;

                // Loads every login with this name, untracked and with Parent, then keeps the
                // first whose password matches exactly.
                var entities = db.LoginUsers.Include(p => p.Parent).Where(p => p.LogName == lusername).AsNoTracking().ToList();

                foreach (LoginUser user in entities)
                {
                    if (user.LogPwd == lpwd)
                    {
                        tmpLUser = user;
                        break;
                    }
                }
                if (tmpLUser != null)
                {
                    // Ticket users with a parent are replaced by the parent, so the grace counter
                    // charged is the parent's group.
                    if (tmpLUser.Parent != null && tmpLUser.Tipo == TipoUser.TicketUser)
                    {
                        tmpLUser = tmpLUser.Parent;
                    }
                }
                var lGroup = db.LicensesGroups.FirstOrDefault(p => p.RifUser.Id == tmpLUser.Id);
                // A null counter plus one is still null, so ?? 1 starts it at 1. For example, null
                // becomes 1 and 3 becomes 4.
                lGroup.NumGracePeriod = (lGroup.NumGracePeriod + 1) ?? 1;
                int res = db.SaveChanges();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 4356;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                if (ex.InnerException != null)
                {
                    log = new DataExchangeWriteLog();
                    log.ErrorID = 4356;
                    log.ErrorMessage = ex.InnerException.Message;
                    log.WriteLogEntry();
                }

                return InternalServerError(ex);
            }
            return Ok();
        }

        internal bool HasRecentAccess(string SerialNumber)
        {
            try
            {
                var entCC = db.LogAccessi.Where(p => p.IdUserLocalTemp == SerialNumber);
                if (entCC != null)
                {
                    if (entCC.Count() > 0)
                    {
                        // OrderBy is ascending, so tmp is the earliest access for this serial.
                        var tmp = entCC.OrderBy(p => p.DataAccesso).FirstOrDefault().DataAccesso;
                        // Days > 1 needs at least two whole days. Earliest access three days ago
                        // gives 3 and returns true, one day ago gives 1 and returns false. A null
                        // date also returns true.
                        if ((tmp == null) || (tmp != null && (DateTime.Today - (DateTime)tmp).Days > 1))
                            return true;

                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3269;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                // Query errors are logged as 3269 and reported as false.
                return false;
            }
        }

        internal void RemoveAccesses(List<LogAccesso> tmpListSerialNumberInGracePeriod)
        {
            try
            {
                // The given entities are removed from this context and deleted together in one
                // save. Errors are logged as 3270 and not reported to the caller.
                foreach (LogAccesso u in tmpListSerialNumberInGracePeriod)
                {
                    var tmp = db.LogAccessi.Remove(u);
                }

                int res = db.SaveChanges();

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3270;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
            }
        }
    }
}
