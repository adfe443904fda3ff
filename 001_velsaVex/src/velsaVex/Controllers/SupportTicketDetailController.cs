/*
 * Handles the messages of a support ticket: web API post and put, plus lookups by ticket id. Post
 * and put first swap the ticket and users on the incoming message for the ones this context
 * tracks, then call the base class's _PostRecord or _PutRecord. Any exception is logged under a
 * fixed id and answered with status 500 whose body is that same id.
 */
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
    /// SupportTicketDetailController - REST API per CRUD di SupportTicketDetail (the messages of a ticket)
    /// </summary>
    public partial class SupportTicketDetailController : ControllerBase<SupportTicketDetail>
    {
        #region Constructor

        public SupportTicketDetailController() : base() { }

        public SupportTicketDetailController(String tenantName) : base(tenantName) { }

        public SupportTicketDetailController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostSupportTicketDetail(Guid id, SupportTicketDetail record)
        {
            try
            {
                // Done before _PostRecord so the message points at the ticket and users this
                // context knows, not at the copies read from the request.
                UseTrackedReferences(record);
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8813, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 8813);
            }
        }

        public IHttpActionResult PutSupportTicketDetail(Guid id, SupportTicketDetail record)
        {
            try
            {
                // Same swap as in the post; 8814 marks a failed update in both the log and the
                // reply.
                UseTrackedReferences(record);
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8814, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 8814);
            }
        }

        #endregion

        #region Helper

        /// <summary>The messages of the ticket, oldest first, with their authors; the user may edit his own.</summary>
        internal List<SupportTicketDetail> ListDetailsForTicket(Guid ticketId, Guid userId)
        {
            // Turned into a list first so the CanEditInDIM flags set below stay on the objects
            // returned; they are set in memory only and nothing here saves them.
            var details = Details(ticketId).ToList();
            foreach (var detail in details)
                detail.CanEditInDIM = detail.RifUtenteCreazione_Id == userId;
            return details;
        }

        /// <summary>The first message of the ticket; null when it has none.</summary>
        internal SupportTicketDetail GetFirstDetailForTicket(Guid ticketId)
        {
            // Details orders by DataCreazione, so this is the oldest message.
            return Details(ticketId).FirstOrDefault();
        }

        internal int CountDetailsForTicket(Guid ticketId)
        {
            // Counts in the database with no Include, since no entity is loaded.
            return db.SupportTicketDetails.Count(d => d.RifSupportTicket_Id == ticketId);
        }

        private IQueryable<SupportTicketDetail> Details(Guid ticketId)
        {
            // Loads the ticket and both users with each message, oldest first; both
            // ListDetailsForTicket and GetFirstDetailForTicket build on this query.
            return db.SupportTicketDetails.Include(d => d.RifSupportTicket).Include(d => d.RifUtenteCreazione).Include(d => d.RifUtenteModifica)
                .Where(d => d.RifSupportTicket_Id == ticketId).OrderBy(d => d.DataCreazione);
        }

        /// <summary>The ticket and users a page set on the message, as this context knows them (the keys follow them).</summary>
        private void UseTrackedReferences(SupportTicketDetail record)
        {
            if (record.RifSupportTicket != null)
            {
                // The key is copied before Find: Find returns the tracked instance or reads the
                // row, and if no ticket has that id the navigation becomes null while the key
                // still holds the page's id.
                record.RifSupportTicket_Id = record.RifSupportTicket.Id;
                record.RifSupportTicket = db.SupportTickets.Find(record.RifSupportTicket.Id);
            }
            if (record.RifUtenteCreazione != null)
            {
                record.RifUtenteCreazione_Id = record.RifUtenteCreazione.Id;
                record.RifUtenteCreazione = db.LoginUsers.Find(record.RifUtenteCreazione.Id);
            }
            if (record.RifUtenteModifica != null)
            {
                record.RifUtenteModifica_Id = record.RifUtenteModifica.Id;
                record.RifUtenteModifica = db.LoginUsers.Find(record.RifUtenteModifica.Id);
            }
        }

        #endregion
    }
}
