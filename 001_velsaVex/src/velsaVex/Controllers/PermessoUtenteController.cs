/*
 * Exposes Web API actions that insert and update user-permission records through the base
 * controller's generic helpers, plus internal helpers that read or delete them. Every method wraps
 * its work in a try/catch that writes a log entry with a fixed numeric error ID and then returns a
 * fallback instead of throwing: a 500 response carrying that ID, false, null, or nothing. Reads
 * are limited to the tenant in the context's CurrentTenant, so a current tenant must be set before
 * the read helpers run. GetUserWorkgroupPermessi merges a user's direct permissions in that tenant
 * with those granted by the user's role in one workgroup.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Controller dei permessi utente
    /// </summary>
    public class PermessoUtenteController : ControllerBase<PermessoUtente>
    {
        /// <summary>
        /// Costruttore 1
        /// </summary>
        public PermessoUtenteController() : base() { }

        /// <summary>
        /// Costruttore con nome del tenant
        /// </summary>
        public PermessoUtenteController(string tenantName) : base(tenantName) { }

        /// <summary>
        /// Costruttore con parametro IQuoteContext 
        /// </summary>
        public PermessoUtenteController(IQuoteContext db) : base(db) { }

        #region Post e Put

        /// <summary>
        /// Inserisce un record PermessoUtente
        /// </summary>
        /// <param name="id">Chiave del record</param>
        /// <param name="record">Record da inserire</param>
        /// <returns></returns>
        [ResponseType(typeof(PermessoUtente))]
        public IHttpActionResult PostPermessoUtenteOfferta(Guid id, [FromBody] PermessoUtente record)
        {
            try
            {
                // The id parameter is not passed on, so the insert depends only on the body
                // record.
                return _PostRecord(record);
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog write = new DataExchangeWriteLog()
                {
                    ErrorID = 3336,
                    ErrorMessage = exc.Message
                };
                write.WriteLogEntry();
                // The response body carries only the error ID 3336. The exception message goes to
                // the log and is not sent to the caller.
                return Content(HttpStatusCode.InternalServerError, 3336);
            }
        }

        /// <summary>
        /// Aggiorna un record PermessoUtente
        /// </summary>
        /// <param name="id">Chiave del record</param>
        /// <param name="record">Record da aggiornare</param>
        /// <returns></returns>
        [ResponseType(typeof(void))]
        public IHttpActionResult PutPermessoUtenteOfferta(Guid id, [FromBody] PermessoUtente record)
        {
            try
            {
                // Both the route id and the body record are handed to the base helper, which
                // decides how they must match.
                return _PutRecord(id, record);
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog write = new DataExchangeWriteLog()
                {
                    ErrorID = 3337,
                    ErrorMessage = exc.Message
                };
                write.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3337);
            }
        }


        #endregion

        #region Metodi Protected

        /// <summary>
        /// Metodo booleano che ritorna la verità su un record se esiste o meno
        /// </summary>
        /// <param name="id">Chiave del record</param> 
        /// <returns></returns>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Counts the matching rows and compares the count with zero to give a yes-or-no
                // existence check.
                return db.Set<PermessoUtente>().Count(e => e.Id == id) > 0;
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog write = new DataExchangeWriteLog()
                {
                    ErrorID = 3338,
                    ErrorMessage = exc.Message
                };
                write.WriteLogEntry();
                // A database failure is reported the same way as a missing record.
                return false;
            }
        }

        #endregion

        #region Metodi public
        /// <summary>
        /// Ottiene tutti i permessi dell'utente
        /// </summary>
        /// <param name="idUtente"></param>
        /// <returns></returns>
        internal List<PermessoUtente> GetUserPermessi(Guid idUtente)
        {
            try
            {
                // The Include calls load Utente and Permesso with each row, so callers can read
                // them after the query. Rows are filtered to the given user and the current
                // tenant, then sorted by permission description.
                return db.PermessiUtenti
                    .Include(u => u.Utente)
                    .Include(p => p.Permesso)
                    .Where(x =>
                        x.Permesso != null
                        && x.Utente != null
                        && x.Utente.Id == idUtente
                        && x.Tenant.Id == this.db.CurrentTenant.Id)
                    .OrderBy(p => p.Permesso.Descrizione)
                    .ToList();
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog write = new DataExchangeWriteLog()
                {
                    ErrorID = 3339,
                    ErrorMessage = exc.Message
                };
                write.WriteLogEntry();
                // Callers receive null on failure, which is distinct from an empty list for a user
                // with no permissions.
                return null;
            }
        }

        /// <summary>
        /// Ottiene tutti i permessi dell'utente nel tenant corrente
        /// e vi aggiunge quelli del ruolo nel workgroup
        /// </summary>
        /// <param name="idUtente"></param>
        /// <param name="idWorkgroup"></param>
        /// <returns></returns>
        internal List<PermessoUtente> GetUserWorkgroupPermessi(Guid idUtente, Guid idWorkgroup)
        {
            try
            {
                // First throws when no LoginUser has this id. The catch then logs the error and
                // returns null rather than an empty list.
                LoginUser user = db.LoginUsers
                    .Include(p => p.Permessi.Select(t => t.Tenant))
                    .Include(p => p.Permessi.Select(q => q.Permesso))
                    .Where(u => u.Id == idUtente).First();

                if (user.Permessi == null)
                    user.Permessi = new List<PermessoUtente>();

                // Permissions from every tenant are loaded first. This in-memory RemoveAll then
                // keeps only those of the current tenant.
                user.Permessi.RemoveAll(p => p.Tenant.Id != this.db.CurrentTenant.Id);

                //Leggo i permessi del workgroup
                WorkgroupUtente claims = db.WorkgroupsUtenti
                    .Include(t => t.Ruolo.Permessi.Select(p => p.Permesso))
                    .Where(u => u.LoginUser.Id == idUtente && u.Workgroup.Id == idWorkgroup).FirstOrDefault();

                // If the user is not a member of the workgroup, or the membership has no role or
                // role permissions, only the direct permissions are returned.
                if (claims != null && claims.Ruolo != null && claims.Ruolo.Permessi != null)
                {
                    foreach (PermessoRuolo p in claims.Ruolo.Permessi)
                    {
                        if(p != null)
                            user.Permessi.Add(new PermessoUtente() { Permesso = p.Permesso, Utente = user });
                    }
                }

                // Unlike GetUserPermessi, this list is not sorted. Direct permissions come first,
                // followed by role permissions.
                return user.Permessi;
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog write = new DataExchangeWriteLog()
                {
                    ErrorID = 3339,
                    ErrorMessage = exc.Message
                };
                write.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Cancellazione permesso dell'utente
        /// </summary>
        /// <param name="id"></param>
        internal void DeletePermessoUtente(Guid id)
        {
            try
            {
                // Deletion is delegated to the base DeleteRecord. Exceptions are logged with ID
                // 3340 and swallowed, so the caller gets no sign of failure.
                this.DeleteRecord(id);
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog write = new DataExchangeWriteLog()
                {
                    ErrorID = 3340,
                    ErrorMessage = exc.Message
                };
                write.WriteLogEntry();
            }
        }

        #endregion
    }
}
