/*
 * Builds a query over the connection configurations of one article in the current tenant, eagerly
 * loading the details, their connection descriptions with languages, the properties with allowed
 * values and descriptions, and the article, user and workgroup. When neither a workgroup nor a
 * login name is given, every configuration of the article in the tenant is returned. Otherwise the
 * workgroup is resolved by name first and the rows are narrowed to shared, user-owned or
 * workgroup-owned ones. Results are untracked, and failures are logged and turn into an empty
 * queryable.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class AllacciamentoConfigurazioneController : ControllerBase<AllacciamentoConfigurazione>
    {
        /// <summary>
        /// The returned query is deferred and runs only when the caller enumerates it.
        /// </summary>
        internal System.Linq.IQueryable<AllacciamentoConfigurazione> QueryConfigurazioni(Guid pIdArticolo, string pLoginName, string pWorkgroupName)
        {
            try
            {
                // Only when both are empty is the user/workgroup filter skipped; a login name
                // alone still goes through the workgroup lookup.
                if (string.IsNullOrEmpty(pWorkgroupName) && string.IsNullOrEmpty(pLoginName))
                {
                    return db.AllacciamentoConfigurazioni
                        .Include(i => i.Dettaglio.Select(s=>s.Allacciamento.Descrizioni.Select(s1=>s1.RifLanguage)))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta.Select(sp => sp.Proprieta.ValoriAmmissibiliProprieta)))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta.Select(sp => sp.Proprieta.Descrizioni)))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta.Select(sp => sp.Proprieta.StrValue.Descrizioni)))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta.Select(sp => sp.StrValue.Descrizioni)))
                        .Include(i => i.Articolo)
                        .Include(i => i.LoginUser)
                        .Include(i => i.Workgroup)
                        .Where(w =>
                                w.Articolo.Id == pIdArticolo && w.Tenant != null && w.Tenant.Id == db.CurrentTenant.Id
                             ).AsNoTracking();
                }
                else
                {
                    // The name match ignores case and is limited to the current tenant; when
                    // several match, the first one found is used.
                    Workgroup lWorkgroup = db.Workgroups.Where(w => w.Tenant.Id == db.CurrentTenant.Id && w.Descrizione.Equals(pWorkgroupName,
                        StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    // A name matching no workgroup gives an empty result, even if pLoginName would
                    // match user-owned rows.
                    if (lWorkgroup == null)
                        return new List<Models.AllacciamentoConfigurazione>().AsQueryable();

                    // A row qualifies in one of three ways: it has no user and no workgroup, or a
                    // user whose LogName equals pLoginName and no workgroup, or a workgroup equal
                    // to the resolved one and no user. A row carrying both a user and a workgroup
                    // never qualifies.
                    return db.AllacciamentoConfigurazioni
                        .Include(i => i.Dettaglio.Select(s => s.Allacciamento.Descrizioni.Select(s1 => s1.RifLanguage)))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta.Select(sp => sp.Proprieta.ValoriAmmissibiliProprieta)))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta.Select(sp => sp.Proprieta.Descrizioni)))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta.Select(sp => sp.Proprieta.StrValue.Descrizioni)))
                        .Include(i => i.Dettaglio.Select(s => s.Proprieta.Select(sp => sp.StrValue.Descrizioni)))
                        .Include(i => i.Articolo)
                        .Include(i => i.LoginUser)
                        .Include(i => i.Workgroup)
                        .Where(w =>
                                w.Articolo.Id == pIdArticolo
                             && ((w.Tenant != null && w.Tenant.Id == db.CurrentTenant.Id)
                             && ((w.LoginUser == null && w.Workgroup == null)
                                || (w.LoginUser != null && w.LoginUser.LogName.Equals(pLoginName, StringComparison.OrdinalIgnoreCase) && w.Workgroup == null)
                                || (w.LoginUser == null && w.Workgroup != null && w.Workgroup.Id == lWorkgroup.Id)
                                )
                             )
                             ).AsNoTracking();
                }
            }
            catch (Exception ex)
            {
                // Only errors raised while building the query or looking up the workgroup reach
                // this catch.
                new DataExchangeWriteLog() { ErrorID = 5452, ErrorMessage = ex.Message }.WriteLog();
            }

            // This is reached only after an exception was logged.
            return new List<Models.AllacciamentoConfigurazione>().AsQueryable();
        }
    }
}
