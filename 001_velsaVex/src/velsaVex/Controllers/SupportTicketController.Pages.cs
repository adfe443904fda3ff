using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>Members the ticket pages call on the support tickets.</summary>
    public partial class SupportTicketController : ControllerBase<SupportTicket>
    {
        public SupportTicketController() : base() { }

        /// <summary>Inserts a ticket.</summary>
        public IHttpActionResult PostSupportTicket(Guid id, SupportTicket record)
        {
            try
            {
                UseTrackedUsers(record);
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8811, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 8811);
            }
        }

        /// <summary>Updates a ticket.</summary>
        public IHttpActionResult PutSupportTicket(Guid id, SupportTicket record)
        {
            try
            {
                UseTrackedUsers(record);
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8812, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 8812);
            }
        }

        /// <summary>True when a ticket already has this phone number.</summary>
        internal bool TicketNumberExists(int number)
        {
            return db.SupportTickets.Any(t => t.PhoneTicket == number);
        }

        /// <summary>The ticket with this id, with its creator and last editor; null when there is none.</summary>
        internal SupportTicket GetTicketById(Guid id)
        {
            return db.SupportTickets.Include(t => t.RifUtenteCreazione).Include(t => t.RifUtenteModifica)
                .FirstOrDefault(t => t.Id == id);
        }

        /// <summary>The customer record the user is linked to; null when he has none.</summary>
        internal Anagrafica GetUserAnagrafica(Guid userId)
        {
            return db.UsersAnagraficaWorkgroup.Include(u => u.RifAnagrafica.Indirizzi)
                .Where(u => u.RifUser_Id == userId).Select(u => u.RifAnagrafica).FirstOrDefault();
        }

        /// <summary>
        /// The tickets the user may see: all of them for a super user, else those opened by him or by the users
        /// under him. Fixed tickets only when showAll.
        /// </summary>
        internal List<SupportTicket> GetUserTickets(LoginUser user, bool showAll)
        {
            if (user == null) return null;
            Guid userId = user.Id;
            IQueryable<SupportTicket> query = db.SupportTickets.Include(t => t.RifUtenteCreazione).Include(t => t.RifUtenteModifica);
            if (user.Tipo != TipoUser.SuperUser)
                query = query.Where(t => t.RifUtenteCreazione_Id == userId || t.RifUtenteCreazione.Parent_Id == userId);
            if (!showAll)
                query = query.Where(t => t.Stato != TicketState.Fixed);
            return query.ToList();
        }

        /// <summary>The users a page set on the ticket, as this context knows them (the keys follow them).</summary>
        private void UseTrackedUsers(SupportTicket record)
        {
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
    }
}
