/*
 * Serves a GET endpoint that returns the connection configurations applicable to an offer's
 * articles, filtered by ownership scope. It reads the workgroup and login from the auth headers
 * and resolves the workgroup within the current tenant. It then collects the offer's article ids
 * and builds a no-tracking query that eager-loads details, properties and their descriptions. Any
 * exception is logged and the method yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Script.Serialization;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.DataExchange;



namespace velsaVex.Controllers
{
    public partial class AllacciamentoConfigurazioneController : ControllerBase<AllacciamentoConfigurazione>
    {
        [HttpGet]
        [Route("api/AllacciamentoConfigurazione/GetOfferConnectionConfigurations/{OffertaId}/{RequireDefault}")]
        public IQueryable<AllacciamentoConfigurazione> GetOfferConnectionConfigurations(Guid OffertaId, bool RequireDefault)
        {
            try
            {
                Dictionary<string, string> propValues = ControllerBase<AllacciamentoConfigurazione>.ReadAuthHeaders();
                // A missing header makes the dictionary indexer throw, which the catch below turns
                // into a null result.
                string workgroup = propValues["X-geoCall-WORKGROUP"];
                // Matches the description case-insensitively and only within the current tenant;
                // if several match, the first one is used.
                Workgroup currentWG = db.Workgroups.FirstOrDefault(g => g.Tenant.Id == db.CurrentTenant.Id && g.Descrizione.Equals(workgroup, StringComparison.OrdinalIgnoreCase));
                // An unknown workgroup returns null rather than an empty query.
                if (currentWG == null) return null;
                string loginUser = propValues["X-geoCall-LOGINID"];

                // Recupero gli articoli dell'offerta
                // e data l'offerta ritorna una lista con tutte le configurazioni di allacciamenti possibili
                var detailsOfferSelected = db.OfferteRighe
                                            .AsNoTracking()
                                            .Where(o => o.RifIdOfferta.Id == OffertaId && o.RifArticolo != null && o.Status != Models.Stato.Cancellato)
                                            .Select(r => r.RifArticolo.Id).Distinct().ToList();

                // Execution is deferred: the query runs only when the caller enumerates it, after
                // this method has returned.
                IQueryable<AllacciamentoConfigurazione> result = db.AllacciamentoConfigurazioni.AsNoTracking()
                    .Include(a => a.Dettaglio.Select(d => d.Allacciamento.Descrizioni.Select(de => de.RifLanguage)))
                    .Include(a => a.Dettaglio.Select(d => d.Proprieta))
                    .Include(a => a.Dettaglio.Select(d => d.Proprieta.Select(p => p.Proprieta.ValoriAmmissibiliProprieta)))
                    .Include(a => a.Dettaglio.Select(d => d.Proprieta.Select(p => p.Proprieta.Descrizioni)))
                    .Include(a => a.Dettaglio.Select(d => d.Proprieta.Select(p => p.Proprieta.StrValue.Descrizioni)))
                    .Include(a => a.Dettaglio.Select(d => d.Proprieta.Select(p => p.StrValue.Descrizioni)))
                    .Include(a => a.Articolo)
                    .Include(a => a.LoginUser)
                    .Include(a => a.Workgroup);

                if (RequireDefault)
                {
                    // The three scopes are tenant-wide (no user and no workgroup), user-specific
                    // (matching login and no workgroup) and workgroup-specific (no user and the
                    // matching workgroup). A configuration that has both a user and a workgroup
                    // matches none of them.
                    result = result.Where(a => detailsOfferSelected.Contains(a.Articolo.Id) && (a.IsDefault == true) &&
                                          ((a.Tenant != null && a.Tenant.Id == db.CurrentTenant.Id && a.LoginUser == null && a.Workgroup == null) ||
                                          (a.LoginUser != null && a.LoginUser.LogName.Equals(loginUser, StringComparison.OrdinalIgnoreCase) && a.Workgroup == null) ||
                                          (a.LoginUser == null && a.Workgroup != null && a.Workgroup.Id == currentWG.Id)));
                }
                else
                {
                    // Uses the same scope filter as the default branch but without the IsDefault
                    // condition.
                    result = result.Where(a => detailsOfferSelected.Contains(a.Articolo.Id) &&
                                          ((a.Tenant != null && a.Tenant.Id == db.CurrentTenant.Id && a.LoginUser == null && a.Workgroup == null) ||
                                          (a.LoginUser != null && a.LoginUser.LogName.Equals(loginUser, StringComparison.OrdinalIgnoreCase) && a.Workgroup == null) ||
                                          (a.LoginUser == null && a.Workgroup != null && a.Workgroup.Id == currentWG.Id)));
                }

                return result;

            }
            catch (Exception ex)
            {
                // Every failure is logged with the fixed code 5246 and only the exception message,
                // then control falls through to return null.
                DataExchangeWriteLog wl = new DataExchangeWriteLog();
                wl.ErrorID = 5246;
                wl.ErrorMessage = ex.Message;
                wl.WriteLog();
            }

            return null;
        }
    }
}
