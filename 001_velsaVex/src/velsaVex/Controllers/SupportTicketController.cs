using System;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// SupportTicketController - the support tickets of a tenant and the mails sent to the help desk.
    /// </summary>
    public partial class SupportTicketController : ControllerBase<SupportTicket>
    {
        public SupportTicketController(string tenantName) : base(tenantName) { }

        /// <summary>
        /// Reports the outcome of a brand import to the help desk: the result code (Job.ReturnCode, or
        /// a MessageIndex value), the brand and the job's thread id. The mail goes through the SMTP
        /// settings; a failed send is raised to the caller.
        /// </summary>
        internal bool SendMail(int code, string brandName, string threadId)
        {
            string subject = string.Format(code == 0 ? DataExchange.Resources.DataExchange.SuccessJobSubject : DataExchange.Resources.DataExchange.FailJobSubject, brandName);
            string body = string.Format("{0} {1}: {2}", brandName, threadId, code);
            return ArticleImport.CustomerLogger.SendMail(body, subject, "", false, true, false, null, null);
        }
    }
}
