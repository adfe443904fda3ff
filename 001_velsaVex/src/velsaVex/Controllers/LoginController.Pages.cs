using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>Members the WebForms pages call on the login users.</summary>
    public partial class LoginController : ControllerBase<LoginUser>
    {
        /// <summary>The server type this application runs as (setting TipoServer).</summary>
        internal TipoServer GetServerType()
        {
            return IQuoteContext.TipoServer;
        }

        /// <summary>The first user with this e-mail and type, or null.</summary>
        internal LoginUser FindUserByEmailAndType(string email, TipoUser tipo)
        {
            return FindLoginUserByEmailAndType(email, tipo);
        }

        /// <summary>The first user with this e-mail and, when given, this type; null when none or on error.</summary>
        internal LoginUser FindLoginUserByEmailAndType(string email, TipoUser? tipo)
        {
            try
            {
                return db.LoginUsers.Include(u => u.Parent)
                    .Where(u => u.Email == email && (tipo == null || u.Tipo == tipo))
                    .FirstOrDefault();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3291, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }

        /// <summary>The first active brand manager of the platform (BrandManagerDranedex); null when there is none.</summary>
        internal LoginUser FindBrandManagerDranedex()
        {
            return db.LoginUsers.FirstOrDefault(u => u.Tipo == TipoUser.BrandManagerDranedex && u.Status != Stato.Cancellato);
        }

        /// <summary>True when a user already has this login name.</summary>
        internal bool LoginNameExists(string logName)
        {
            return db.LoginUsers.Any(u => u.LogName == logName);
        }

        /// <summary>The user a reset link's token was given to, or null.</summary>
        internal LoginUser FindUserByToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            return db.LoginUsers.Include(u => u.Workroups.Select(w => w.Workgroup.Tenant))
                .FirstOrDefault(u => u.Token == token);
        }

        /// <summary>
        /// All users, with their permissions; with their workgroups and roles when asked, and with the
        /// date of their last access (from the access log, by login name) when asked.
        /// </summary>
        internal List<LoginUser> RetrieveLoginUsers(bool includeWorkgroups, bool includeLastAccessInfo)
        {
            try
            {
                IQueryable<LoginUser> query = db.LoginUsers.Include(u => u.Parent).Include(u => u.Permessi.Select(p => p.Permesso));
                if (includeWorkgroups)
                    query = query.Include(u => u.Workroups.Select(w => w.Workgroup)).Include(u => u.Workroups.Select(w => w.Ruolo));
                var users = query.ToList();

                if (includeLastAccessInfo)
                {
                    var last = db.LogAccessi.Where(l => l.NomeUtente != null && l.DataAccesso != null)
                        .GroupBy(l => l.NomeUtente)
                        .Select(g => new { Name = g.Key, Date = g.Max(l => l.DataAccesso) })
                        .ToList();
                    foreach (var user in users)
                        user.LastAccess = last.FirstOrDefault(l => l.Name == user.LogName)?.Date;
                }
                return users;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3292, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Gives the user with this login name a new token and mails him the link of the password reset page
        /// (AdminPortal tells that page which portal asked). -404: no such user; -401: the user has no valid
        /// e-mail; 200: sent; 500: the mail could not be sent.
        /// </summary>
        internal int SendLoginLink(string logName, string baseUrl, bool adminPortal)
        {
            LoginUser user = db.LoginUsers.FirstOrDefault(u => u.LogName == logName);
            if (user == null) return -404;
            if (string.IsNullOrWhiteSpace(user.Email) || !user.Email.Contains("@")) return -401;

            user.Token = Guid.NewGuid().ToString();
            db.SaveChanges();

            string link = string.Format("{0}Account/ResetPassword.aspx?guid={1}&AdminPortal={2}", baseUrl, user.Token, adminPortal);
            string body = string.Format("{0}<br/>{1}<br/><a href=\"{2}\">{2}</a>", user.CognomeNome, user.LogName, link);
            return ArticleImport.CustomerLogger.SendMail(body, "velsaVex", user.Email, true, false, false, null, null) ? 200 : 500;
        }
    }
}
