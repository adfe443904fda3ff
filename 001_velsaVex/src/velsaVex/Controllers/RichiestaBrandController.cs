/*
 * Stores and queries brand requests, each linking a user, a brand and a manager. The lookups go
 * through EntityIncludesThenIncludes, so their results carry those three references, while a post
 * links them by key only. The three counters share RequestsForManager, which narrows the requests
 * by the caller's user type; each counter then filters on Stato: null for unanswered, Accettato
 * for accepted, and both refusal states for refused.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class RichiestaBrandController : ControllerBase<RichiestaBrand>
    {
        #region Construct

        public RichiestaBrandController() : base() { }
        public RichiestaBrandController(string tenantName) : base(tenantName) { }
        public RichiestaBrandController(IQuoteContext db) : base(db) { }

        #endregion

        #region Members

        protected override IQueryable<RichiestaBrand> EntityIncludesThenIncludes(IQueryable<RichiestaBrand> query)
        {
            // The lookups below take the user, the brand and the manager from these includes.
            return query.Include(r => r.RifUser).Include(r => r.RifBrand).Include(r => r.RifManager);
        }

        // POST: api/RichiestaBrand
        public IHttpActionResult PostRichiestaBrand(Guid id, RichiestaBrand record)
        {
            // User, brand and manager come from the pages' own contexts: link them by key.
            record.RifUser_Id = record.RifUser?.Id ?? record.RifUser_Id;
            record.RifBrand_Id = record.RifBrand?.Id ?? record.RifBrand_Id;
            record.RifManager_Id = record.RifManager?.Id ?? record.RifManager_Id;
            // The keys are taken above before the references are cleared; in the other order the
            // keys sent by the page would be lost.
            record.RifUser = null;
            record.RifBrand = null;
            record.RifManager = null;
            return _PostRecord(record);
        }

        // PUT: api/RichiestaBrand
        public IHttpActionResult PutRichiestaBrand(Guid id, RichiestaBrand record)
        {
            return _PutRecord(id, record);
        }

        internal RichiestaBrand GetRequestById(Guid id)
        {
            // Null when there is no request with this id.
            return EntityIncludesThenIncludes(db.RichiesteBrand).FirstOrDefault(r => r.Id == id);
        }

        /// <summary>
        /// The user's requests for the brand; with isWaiting only those not refused (accepted or still unanswered).
        /// </summary>
        internal List<RichiestaBrand> GetRequestsByBrandAndUser(Guid idBrand, Guid idUser, bool isWaiting)
        {
            var query = EntityIncludesThenIncludes(db.RichiesteBrand).Where(r => r.RifBrand_Id == idBrand && r.RifUser_Id == idUser);
            if (isWaiting)
            {
                // Requests in the Rifiutato and RifiutatoNonRisposto states drop out here; with
                // isWaiting false every state is returned.
                query = query.Where(r => r.Stato == null || r.Stato == StatoRichiesta.Accettato);
            }
            return query.ToList();
        }

        internal List<RichiestaBrand> ListBrandUserRequestsWithManager(Guid idUser, Guid idBrand)
        {
            // Gives the same rows as GetRequestsByBrandAndUser with isWaiting false, with user and
            // brand taken in the opposite order.
            return EntityIncludesThenIncludes(db.RichiesteBrand).Where(r => r.RifUser_Id == idUser && r.RifBrand_Id == idBrand).ToList();
        }

        internal List<RichiestaBrand> GetUserRequests(Guid idUser)
        {
            return EntityIncludesThenIncludes(db.RichiesteBrand).Where(r => r.RifUser_Id == idUser).ToList();
        }

        /// <summary>
        /// True when the request is addressed to the user or to a brand manager under him.
        /// </summary>
        internal bool IsRequestVisibleToUser(Guid idRequest, Guid idUser)
        {
            // A request with no manager is never visible. Only one level is checked: the manager
            // itself or a manager whose parent is the user, so a manager two levels below does not
            // match.
            return db.RichiesteBrand.Any(r => r.Id == idRequest && r.RifManager != null && (r.RifManager.Id == idUser || r.RifManager.Parent_Id == idUser));
        }

        internal int CountUnansweredRequests(Guid idUser, TipoUser? tipo)
        {
            return RequestsForManager(idUser, tipo).Count(r => r.Stato == null);
        }

        internal int CountAcceptedRequests(Guid idUser, TipoUser? tipo)
        {
            return RequestsForManager(idUser, tipo).Count(r => r.Stato == StatoRichiesta.Accettato);
        }

        internal int CountRefusedRequests(Guid idUser, TipoUser? tipo)
        {
            // Both refusal states count as refused, so a request the manager never answered adds
            // to this count and not to the unanswered one.
            return RequestsForManager(idUser, tipo).Count(r => r.Stato == StatoRichiesta.Rifiutato || r.Stato == StatoRichiesta.RifiutatoNonRisposto);
        }

        // The central brand manager sees every request, an administrator those of his managers, a manager his own.
        private IQueryable<RichiestaBrand> RequestsForManager(Guid idUser, TipoUser? tipo)
        {
            IQueryable<RichiestaBrand> query = db.RichiesteBrand;
            // A null tipo matches neither branch and falls through to the manager's own requests.
            if (tipo == TipoUser.BrandManagerApice)
            {
                return query;
            }
            if (tipo == TipoUser.BrandManagerAdministrator)
            {
                // The same rule as IsRequestVisibleToUser: requests of the user as manager or of
                // the managers directly under him.
                return query.Where(r => r.RifManager != null && (r.RifManager.Id == idUser || r.RifManager.Parent_Id == idUser));
            }
            // Any other user type, null included: only the requests whose manager key is the user.
            return query.Where(r => r.RifManager_Id == idUser);
        }

        #endregion
    }
}
