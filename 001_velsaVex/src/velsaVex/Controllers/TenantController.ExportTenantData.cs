/*
 * Collects the current tenant's configuration records into a Configuration-type DataExchange and
 * writes them as XML under the library path. Queries run in dependency order: workgroup IDs filter
 * memberships, symbols and information entries, user IDs filter logins, permissions and
 * preferences, and localized-value IDs filter their descriptions. Between groups it calls
 * ThreadManagerController.CheckThreadCancelled with threadId and a twelfth of progressRange. Any
 * exception is logged, optionally reported as worker status, and turned into a false return.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
	public partial class TenantController : ControllerBase<Tenant>
	{
		/// <summary>
		/// Returns true once the XML file is written and false if anything throws;
		/// updateStatusOnError decides whether a failure is also pushed to the thread manager.
		/// </summary>
		private bool ExportTenantData(Guid threadId, bool updateStatusOnError, double progressRange)
		{
			try
			{
				// There are exactly twelve CheckThreadCancelled calls below, so with progressRange
				// 24 each call receives 2 and the twelve amounts add back up to 24.
				double months = progressRange / 12;

				DataExchange.DataExchange dataExchange = new DataExchange.DataExchange(DataExchange.DataExchangeType.Configuration);
				// Keeps only price-list links of the current tenant whose Listino is not a Custom
				// source and whose brand is of System type; AsNoTracking loads them without Entity
				// Framework change tracking.
				dataExchange.TenantListino.UnionWith(
					db.TenantsListini.AsNoTracking()
					.Include(t => t.Tenant)
					.Include(t => t.Listino)
					.Where(t => t.Tenant != null && t.Listino != null && t.Tenant.Id == db.CurrentTenant.Id && t.Listino.SourceType != ListinoSourceType.Custom && t.Listino.RifIdBrand.Tipo == TipoBrand.System)
					.ToList()
					);

				dataExchange.TenantValuta.UnionWith(
					db.TenantsValute.AsNoTracking()
					.Include(t => t.Tenant)
					.Include(t => t.Valuta)
					.Where(t => t.Tenant != null && t.Valuta != null && t.Tenant.Id == db.CurrentTenant.Id)
					.ToList()
					);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				// Every workgroup of the current tenant is exported, and this list is the source
				// of idWorkgroups used by most later filters.
				var aggiornamentiProgrammati = db.Workgroups
					.AsNoTracking()
					.Include(t => t.Tenant)
					.Where(t => t.Tenant != null && t.Tenant.Id == db.CurrentTenant.Id)
					.ToList();

				dataExchange.Workgroup.UnionWith(aggiornamentiProgrammati);

				// A deferred projection over the loaded list; each query that calls Contains on it
				// enumerates it again. With no workgroups it is empty, so workgroup-only filters
				// match nothing.
				IEnumerable<Guid> idWorkgroups = aggiornamentiProgrammati.Select((x) => x.Id);

				dataExchange.WorkgroupTenantListino.UnionWith(
						db.WorkgroupsTenantListini.AsNoTracking()
						.Include(w => w.Workgroup)
						.Include(w => w.TenantListino)
						.Where(w => w.Workgroup != null && w.TenantListino != null && idWorkgroups.Contains(w.Workgroup.Id))
						.ToList()
						);

				//TENANT UTENTI
				var workgroupsUtenti = db.WorkgroupsUtenti
					.AsNoTracking()
					.Include(t => t.Workgroup)
					.Include(t => t.Ruolo)
					.Include(t => t.LoginUser)
					.Where(t => t.Workgroup != null && t.LoginUser != null && t.Ruolo != null && idWorkgroups.Contains(t.Workgroup.Id))
					.ToList();

				dataExchange.WorkgroupUtente.UnionWith(workgroupsUtenti);

				// Repeats the query's null checks on the loaded list, so every membership yields
				// one user ID; the same user in two workgroups appears twice, and the IN filters
				// below load that user only once.
				IEnumerable<Guid> idUsers = workgroupsUtenti
					.Where((x) => x.Workgroup != null && x.LoginUser != null && x.Ruolo != null)
					.Select((x) => x.LoginUser.Id);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				// A symbol record qualifies either through one of the exported workgroups or by
				// belonging directly to the current tenant.
				dataExchange.AllacciamentoSimbolo.UnionWith(
					db.AllacciamentiSimbolo.AsNoTracking()
					.Include(a => a.Workgroup)
					.Include(a => a.Tenant)
					.Include(a => a.RifId)
					.Where(a => (a.Workgroup != null && idWorkgroups.Contains(a.Workgroup.Id)) || (a.Tenant != null && a.Tenant.Id == db.CurrentTenant.Id))
					.ToList()
				);

				dataExchange.AllacciamentoSimboloVisibility.UnionWith(
					db.AllacciamentiSimboliVisibility.AsNoTracking()
					.Include(a => a.Workgroup)
					.Include(a => a.Tenant)
					.Include(a => a.AllacciamentoSimbolo)
					.Where((pp) => (pp.Workgroup != null && idWorkgroups.Contains(pp.Workgroup.Id)) || (pp.Tenant != null && pp.Tenant.Id == db.CurrentTenant.Id))
					.ToList()
				);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				dataExchange.ConfigurazioneUnitaMisura.UnionWith(
					db.ConfigurazioniUnitaMisura.AsNoTracking()
					.Include(u => u.Tenant)
					.Where(u => u.Tenant != null && u.Tenant.Id == db.CurrentTenant.Id)
					.ToList()
				);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				var informazioni = db.Informazioni.AsNoTracking()
					.Include(i => i.Tenant)
					.Include(i => i.Workgroup)
					.Include(i => i.Descrizione)
					.Include(i => i.Parent)
					.Where(i => (i.Workgroup != null && idWorkgroups.Contains(i.Workgroup.Id)) || (i.Tenant != null && i.Tenant.Id == db.CurrentTenant.Id))
					.ToList();

				dataExchange.Informazione.UnionWith(informazioni);

				// Only information entries that have a Descrizione contribute an ID; entries
				// without one add nothing to the localized-value chain.
				List<Guid> idValoriLocalizzati = informazioni.Where((x) => x.Descrizione != null).Select((x) => x.Descrizione.Id).ToList();

				var valoriLocalizzati = db.ValoriLocalizzati
					.AsNoTracking()
					.Where((x) => idValoriLocalizzati.Contains(x.Id))
					.ToList();

				dataExchange.ValoreLocalizzato.UnionWith(valoriLocalizzati);

				// Rebuilt from the values actually found, so descriptions are looked up only for
				// localized values that exist in the database.
				idValoriLocalizzati = valoriLocalizzati.Select((x) => x.Id).ToList();


				// Descriptions are matched through their Valore, with Lingua loaded so each
				// carries its language.
				dataExchange.ValoreLocalizzatoDescrizione.UnionWith(
					db.ValoriLocalizzatiDescrizioni
					.Include((x) => x.Lingua)
					.AsNoTracking()
					.Include((x) => x.Valore)
					.Where(x => idValoriLocalizzati.Contains(x.Valore.Id))
					.ToList()
				);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				// Loads the logins referenced by the workgroup memberships, including each login's
				// Parent.
				dataExchange.LoginUser.UnionWith(
						db.LoginUsers
						.Include(u => u.Parent)
						.Where(u => idUsers.Contains(u.Id))
						.ToList()
				);

				// Permissions are taken only for the same users, and rows missing either side are
				// skipped.
				dataExchange.PermessoUtente.UnionWith(
						db.PermessiUtenti
						.Include(p => p.Permesso)
						.Include(p => p.Utente)
						.Where(p => (p.Utente != null && p.Permesso != null && idUsers.Contains(p.Utente.Id)))
						.ToList()
				);

				//TENANT RUOLI
				var ruoli = db.Ruoli
						.Include(r => r.Tenant)
						.Where(r => (r.Tenant != null && r.Tenant.Id == db.CurrentTenant.Id))
						.ToList();

				dataExchange.Ruolo.UnionWith(ruoli);

				// Deferred over the role list, like idWorkgroups; an empty role list yields no
				// PermessoRuolo rows.
				IEnumerable<Guid> idRuoli = ruoli.Select((x) => x.Id);

				dataExchange.PermessoRuolo.UnionWith(
						db.PermessiRuoli
						.Include(p => p.Permesso)
						.Include(p => p.Ruolo)
						.Where(p => (p.Ruolo != null && p.Permesso != null && idRuoli.Contains(p.Ruolo.Id)))
						.ToList()
				);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				// Only navigation headers with no Brand that belong to the current tenant are
				// exported.
				var navigazioniTestate = db.NavigazioniTestate
						.Include(n => n.Brand)
						.Include(n => n.LoginUser)
						.Include(n => n.Workgroup)
						.Include(n => n.Tenant)
						.Where(n => (n.Brand == null && n.Tenant != null && n.Tenant.Id == db.CurrentTenant.Id))
						.ToList();

				dataExchange.NavigazioneTestata.UnionWith(navigazioniTestate);

				IEnumerable<Guid> idNavigazioniBase = navigazioniTestate.Select((x) => x.Id);

				// Navigation nodes are kept when their root is one of those headers and they are
				// not attached to an OffertaTestata.
				var navigazioni = db.Navigazioni
						.Include(n => n.Articolo)
						.Include(n => n.Parent)
						.Include(n => n.Next)
						.Include(n => n.RadiceNavigazione)
						.Where(n => n.RadiceNavigazione != null && n.OffertaTestata == null && idNavigazioniBase.Contains(n.RadiceNavigazione.Id))
						.ToList();

				dataExchange.Navigazione.UnionWith(navigazioni);

				// Nodes without an Articolo are skipped; the remaining article IDs select the
				// Articolo rows to export.
				List<Guid> idArticoli = navigazioni.Where((x) => x.Articolo != null).Select((x) => x.Articolo.Id).ToList();

				dataExchange.Articolo.UnionWith(
						db.Articoli
						.Where((x) => idArticoli.Contains(x.Id))
						.ToList()
				);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				var preferenzeLegende = db.PreferenzeLegendeAllacciamenti
						.Include(n => n.Nome)
						.Include(n => n.LoginUser)
						.Include(n => n.Workgroup)
						.Include(n => n.Tenant)
						.Where(n => n.Tenant != null && n.Tenant.Id == db.CurrentTenant.Id)
						.ToList();

				dataExchange.PreferenzeLegendaAllacciamenti.UnionWith(preferenzeLegende);

				// Repeats the localized-value chain for legend names, adding to the same
				// ValoreLocalizzato and description sets filled from information entries.
				idValoriLocalizzati = preferenzeLegende.Where((x) => x.Nome != null).Select((x) => x.Nome.Id).ToList();

				valoriLocalizzati = db.ValoriLocalizzati
					.AsNoTracking()
					.Where((x) => idValoriLocalizzati.Contains(x.Id))
					.ToList();

				dataExchange.ValoreLocalizzato.UnionWith(valoriLocalizzati);

				idValoriLocalizzati = valoriLocalizzati.Select((x) => x.Id).ToList();

				dataExchange.ValoreLocalizzatoDescrizione.UnionWith(
					db.ValoriLocalizzatiDescrizioni
					.Include((x) => x.Lingua)
					.AsNoTracking()
					.Include((x) => x.Valore)
					.Where(x => idValoriLocalizzati.Contains(x.Valore.Id))
					.ToList()
				);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				var preferenzeReports = db.PreferenzeReports
										.Include(n => n.LoginUser)
										.Include(n => n.Workgroup)
										.Include(n => n.Tenant)
										.Where(n => n.Tenant != null && n.Tenant.Id == db.CurrentTenant.Id)
										.ToList();

				dataExchange.PreferenzeReport.UnionWith(preferenzeReports);

				// Materialized so the following query can match user links to exactly these report
				// preferences.
				List<Guid> idPreferenzeReports = preferenzeReports.Select((x) => x.Id).ToList();

				dataExchange.LoginUserPreferenzeReport.UnionWith(
										db.LoginUserPreferenzeReport
										.Include(n => n.PreferenzeReport)
										.Include(n => n.LoginUser)
										.Where(n => (n.PreferenzeReport != null) && idPreferenzeReports.Contains(n.PreferenzeReport.Id))
										.ToList()
									);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				// A preference row qualifies if it belongs to the tenant or to any exported user.
				dataExchange.PreferenzeUtente.UnionWith(
										db.PreferenzeUtenti
										.Include(n => n.Utente)
										.Include(n => n.Tenant)
										.Where(n => (n.Tenant != null && n.Tenant.Id == db.CurrentTenant.Id) || (n.Utente != null && idUsers.Contains(n.Utente.Id)))
										.ToList()
									);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				// No tenant filter here: every property whose System flag is not true is exported,
				// with its string value and unit loaded.
				var proprieta = db.Proprieta
					.Include(u => u.StrValue)
					.Include(u => u.Um)
					.Where(x => x.System != true)
					.ToList();

				dataExchange.Proprieta.UnionWith(
							proprieta
					);

				List<Guid> idProprieta = proprieta.Select((x) => x.Id).ToList();

				// Descriptions are limited to the properties just loaded, each with its language.
				dataExchange.ProprietaDescrizione.UnionWith(
						db.ProprietaDescrizioni
						.Include((x) => x.Lingua)
						.Include((x) => x.Proprieta)
						.Where(x => x.Proprieta != null && idProprieta.Contains(x.Proprieta.Id))
						.ToList()
				);

				ThreadManagerController.CheckThreadCancelled(threadId, months);

				// The output directory is the library path followed by a string-table entry; it is
				// created when absent so the write below has a folder.
				String libPath = IQuoteContext.LibPath + ResourceStrings.StringTable.GetParameterName(949056);

				//Verifico directory out
				if (!Directory.Exists(libPath))
				{
					// Try to create the directory.
					Directory.CreateDirectory(libPath);
				}

				// The file path comes from a string-table format string filled with the directory
				// and another table entry.
				String filePath = String.Format(ResourceStrings.StringTable.GetParameterName(949112), libPath, ResourceStrings.StringTable.GetParameterName(1086073));

				// Writes all collected sets; threadId is passed through, and the remaining
				// arguments are empty strings and nulls.
				dataExchange.WriteXmlPartial(filePath, false, "", "", "", null, null, null, threadId);

				ThreadManagerController.CheckThreadCancelled(threadId, months);
			}
			catch (Exception ex)
			{
				// Failures are logged with fixed error ID 6081 and the exception message only.
				DataExchangeWriteLog log = new DataExchangeWriteLog();
				log.ErrorID = 6081;
				log.ErrorMessage = ex.Message;
				log.Write();

				// Reports a null worker status for this thread only when the caller asked for it.
				if (updateStatusOnError)
					ThreadManagerController.AggiungiWorkerStatus(threadId, null);

				return false;
			}

			return true;
		}
	}
}
