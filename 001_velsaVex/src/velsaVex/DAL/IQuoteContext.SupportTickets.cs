using System.Data.Entity;
using velsaVex.Models;

namespace velsaVex.DAL
{
    public partial class IQuoteContext
    {
        /// <summary>The help-desk tickets and their messages (tables SupportTickets, SupportTicketDetails).</summary>
        public DbSet<SupportTicket> SupportTickets { get; set; }
        public DbSet<SupportTicketDetail> SupportTicketDetails { get; set; }
    }
}
