/*
 * Updates a job's stored return code and mails the job's creator a success or failure notice, and
 * looks up a non-deleted login user by name with permissions loaded. Both methods catch every
 * exception and write it to the data-exchange log rather than throwing. Callers therefore see only
 * a silent no-op or a null user on failure.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;
using Newtonsoft.Json;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        internal void UpdateJobReturnCode(Guid pTenantId, int pJobReturnCode)
        {
            using (var db = new IQuoteContext(pTenantId))
            {
                try
                {
                    // The same Guid opens the tenant context and is matched as the Job key; if no
                    // job matches, nothing is saved but the mail steps still run.
                    var revision = db.Jobs.FirstOrDefault(x => x.Id == pTenantId);
                    if (revision != null)
                    {
                        revision.ReturnCode = pJobReturnCode;
                        db.SaveChanges();
                    }

                    // The job is reloaded with its creator user included so the creator's Email is
                    // available as the recipient.
                    var job = db.Jobs.Include(x => x.RifUtenteCreazione).FirstOrDefault(x => x.Id == pTenantId);

                    // Only the parameter at Order 0 is used; its StrValue is formatted into both
                    // subject and body.
                    var jobParam = db.JobParameters.Where(x =>
                        x.Job != null && x.Job.Id == pTenantId && x.Order == 0).FirstOrDefault();

                    var subject = Resources.DataExchange.FailJobSubject;
                    // Only EXECUTED selects the success texts; every other return code gets the
                    // failure subject and body.
                    if (pJobReturnCode == (int)Enumerators.JobExecutionStatus.EXECUTED)
                    {
                        subject = Resources.DataExchange.SuccessJobSubject;
                    }
                    
                    // A null jobParam or job throws here or at the send, lands in the catch, and
                    // no mail goes out.
                    subject = string.Format(subject, jobParam.StrValue);
                    var body = Resources.DataExchange.FailJobBody;
                    if (pJobReturnCode == (int)Enumerators.JobExecutionStatus.EXECUTED)
                    {
                        body = Resources.DataExchange.SuccessJobBody;
                    }
                    body = string.Format(body, jobParam.StrValue);
                    var mailSent = Utilities.SendMail(body, subject, job.RifUtenteCreazione.Email); //invio email
                }
                catch (Exception e)
                {
                    // Failures are logged under this process name with a fixed ID instead of being
                    // rethrown.
                    DataExchangeWriteLog pLog = new DataExchangeWriteLog()
                    {
                        ProcessName = "UpdateJobReturnCode",
                        ErrorMessage = e.Message,
                        ErrorID = 5802
                    };

                    pLog.SaveDataExchangeLogInfo();
                }
            }
        }

        /// <summary>
        /// Returns the first matching active user, or null when none matches or the query fails.
        /// </summary>
        internal LoginUser FindActiveLoginUser(IQuoteContext pContext, string pUserName)
        {
            LoginUser previoususer = null;

            try
            {
                // LogName matching ignores case, Cancellato users are excluded, and permissions
                // are loaded with each Permesso.
                var query = pContext.LoginUsers
                    .Include(x => x.Permessi)
                    .Include(x => x.Permessi.Select(z => z.Permesso))
                    .Where(x =>
                        x.LogName.Equals(pUserName, StringComparison.OrdinalIgnoreCase) &&
                        x.Status != Stato.Cancellato);

                if (!query.Any()) return null;

                var login = query.First();

                if (login == null) return null;

                previoususer = login;
            }
            catch (Exception e)
            {
                // A query error returns null, the same result as no match, so callers cannot tell
                // the two apart.
                DataExchangeWriteLog pLog = new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeLogin",
                    ErrorMessage = e.Message,
                    ErrorID = 5185
                };

                pLog.SaveDataExchangeLogInfo();
                return null;
            }

            return previoususer;
        }
    }
}
