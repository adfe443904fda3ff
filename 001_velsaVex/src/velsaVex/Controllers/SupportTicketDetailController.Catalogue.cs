using System;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class SupportTicketDetailController : ControllerBase<SupportTicketDetail>
    {
        /// <summary>
        /// Stores a call the phone system reports as a message of type "PhoneCall": its content
        /// holds the caller, the start and the duration under the keys the ticket page reads
        /// (new=;start=;end=).
        /// </summary>
        internal void AddCallRecord(CdrRecord record)
        {
            db.SupportTicketDetails.Add(new SupportTicketDetail
            {
                DataCreazione = DateTime.Now,
                TicketDetailsTypeAttachment = "PhoneCall",
                Content = $"new={record.Caller};start={record.StartTime};end={record.Duration}",
            });
            db.SaveChanges();
        }
    }
}
