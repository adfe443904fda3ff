/*
 * Builds the query of Anagrafica records a caller may see, using the workgroup and user names read
 * from the request's auth headers. It finds the workgroup in the current tenant, then the login
 * user, then that user's membership in the workgroup with its role permissions. If any of these is
 * missing, it returns null. Any exception is logged with error ID 2946 and also yields null.
 */
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Net.Http;
using System.Linq.Expressions;
using velsaVex.DAL;
using System.Data.Entity;
using velsaVex.DataExchange;
using iQuoteResources;

namespace velsaVex.Controllers
{
    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {
        public override System.Linq.IQueryable<Anagrafica> GetRecords()
        {
				try
				{
					Dictionary<string, string> parameters = ReadAuthHeaders();
					// If either header is absent, the dictionary indexer throws
					// KeyNotFoundException, which the catch below turns into a null result.
					string WorkgroupDesc_ = parameters[ResourceStrings.StringTable.GetParameterName(26334)];
					string UserName_ = parameters[ResourceStrings.StringTable.GetParameterName(25028)];
                    Workgroup wkgUtente = (from wg in db.Workgroups where wg.Tenant.Id == db.CurrentTenant.Id && wg.Descrizione.Equals(WorkgroupDesc_, StringComparison.OrdinalIgnoreCase) select wg).FirstOrDefault();
                    if (wkgUtente == null)
                        return null;

                    LoginUser utente = (from ut in db.LoginUsers where ut.LogName.Equals(UserName_, StringComparison.OrdinalIgnoreCase) select ut).FirstOrDefault();
					if (utente == null)
						return null;

					// Loading the role's permissions here lets the TP101 check below run against
					// data already in memory.
					WorkgroupUtente wku = (from wu in db.WorkgroupsUtenti.Include(m => m.Ruolo.Permessi.Select(p => p.Permesso)) where wu.LoginUser.Id == utente.Id && wu.Workgroup.Id == wkgUtente.Id select wu).FirstOrDefault();
					if (wku == null)
						return null;

					IEnumerable<Anagrafica> CollAngragrafiche = null;
					// With TP101, the result also includes tenant-wide records that have no
					// workgroup.
					if (wku.Ruolo.Permessi.Any(pr => pr.Permesso.Codice == PermessiEntities.TP101))
						CollAngragrafiche = db.Anagrafiche.Include(m => m.Workgroup).Include(m => m.Indirizzi.Select(i => i.RifCountry)).Include(m => m.OffertaTestataTemplate).Where(m => m.Workgroup.Id == wkgUtente.Id || (m.Tenant_Id == db.CurrentTenant.Id && m.Workgroup == null)).AsQueryable<Anagrafica>();
					else
                        CollAngragrafiche = db.Anagrafiche.Include(m => m.Workgroup).Include(m => m.Indirizzi.Select(i => i.RifCountry)).Include(m => m.OffertaTestataTemplate).Where(m => m.Workgroup.Id == wkgUtente.Id).AsQueryable<Anagrafica>();

					// The query is deferred until the caller enumerates it, so the catch covers
					// only the lookups above.
					return CollAngragrafiche.AsQueryable();
				}
				catch (Exception ex)
				{
					DataExchangeWriteLog wl = new DataExchangeWriteLog() { ErrorID = 2946, ErrorMessage = ex.Message };
					wl.Write();
					return null;
				}
        }
    }
}
