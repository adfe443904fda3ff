/*
 * Exports the current tenant's accounts, with their bank, contact and address records, to a
 * timestamped XML file, and imports accounts from such a file into a workgroup. Export reads
 * without change tracking and checks for cancellation between steps. Import runs on its own
 * context and reports its outcome through ThreadManagerController.UpdateProgress. When duplicates
 * are found, the import parameters and the file's duplicate account ids are stored in
 * PendingImports under the thread id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Web.Http;

using velsaVex.DataExchange;
using velsaVex.BLL;
using velsaVex.Models;
using System.IO;
using System.Data.Entity;
using velsaVex.DAL;

namespace velsaVex.Controllers
{
    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {
        internal bool ExportAccountData(Guid ThreadId, bool closeThread, double Step)
        {
            try
            {
                // Step is split into five equal parts, one for each of the five cancellation
                // checks below, so the whole Step is consumed by the time the file is written.
                double localStep = Step / 5.0;
                DataExchange.DataExchange dataset = new DataExchange.DataExchange(DataExchange.DataExchangeType.Account);

                // Only accounts whose workgroup has a tenant matching the current tenant are
                // exported; accounts in a workgroup with no tenant are left out.
                List<Anagrafica> _list = db.Anagrafiche.AsNoTracking().Include(c => c.Workgroup).Where(c => c.Workgroup.Tenant != null && c.Workgroup.Tenant.Id == db.CurrentTenant.Id).ToList();

                dataset.Anagrafica.UnionWith(_list);

                // These ids limit the three child queries below to the accounts already selected.
                IEnumerable<Guid> anagraficaIds = _list.Select(c => c.Id);

                ThreadManagerController.CheckThreadCancelled(ThreadId, localStep);

                dataset.AnagraficaBanca.UnionWith(db.AnagraficheBanche.AsNoTracking().Include(c => c.Anagrafica).Include(c => c.RifCountry).Where(c => c.Anagrafica != null && anagraficaIds.Contains(c.Anagrafica.Id)).ToList());

                ThreadManagerController.CheckThreadCancelled(ThreadId, localStep);

                dataset.AnagraficaContatto.UnionWith(db.AnagraficheContatti.AsNoTracking().Include(c => c.Anagrafica).Where(c => c.Anagrafica != null && anagraficaIds.Contains(c.Anagrafica.Id)).ToList());

                ThreadManagerController.CheckThreadCancelled(ThreadId, localStep);

                dataset.AnagraficaIndirizzo.UnionWith(db.AnagraficheIndirizzi.AsNoTracking().Include(c => c.Anagrafica).Include(c => c.RifCountry).Where(c => c.Anagrafica != null && anagraficaIds.Contains(c.Anagrafica.Id)).ToList());

                ThreadManagerController.CheckThreadCancelled(ThreadId, localStep);

                string LibPath = IQuoteContext.LibPath + @"\WorkingData";
                if (!Directory.Exists(LibPath)) { DirectoryInfo di = Directory.CreateDirectory(LibPath); }
                // The name uses local time to the second, in the form Account_yyyyMMdd_HHmmss.xml,
                // inside LibPath\WorkingData.
                string FileName = string.Format(@"{0}\Account_{1:yyyyMMdd_HHmmss}.xml", LibPath, DateTime.Now);

                dataset.WriteXmlPartial(FileName, false, "", "", "", null, null, null, ThreadId);
                ThreadManagerController.CheckThreadCancelled(ThreadId, localStep);

                return true;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 6074, ErrorMessage = ex.Message };
                log.DataExchangeLogWrite();
                // Progress is cleared only when the caller asks this method to close the thread;
                // either way the failure is returned as false.
                if (closeThread) ThreadManagerController.UpdateProgress(ThreadId, null);
                return false;
            }
        }


        internal void ImportAnagraficaInternal(Guid ThreadId, Guid WorkgroupId, AmbitoImportAnagrafica Ambito, DisposizioneDoppioneAnagrafica Disposizione, string Password, string FileName, string tenantName, Guid UserId)
        {
            // The context is built for the given tenant and disposed in the finally block on every
            // path.
            IQuoteContext _db = new IQuoteContext(false, 300, tenantName);

            try
            {
                string file = string.Format(@"{0}\WorkingData\{1}", DAL.IQuoteContext.LibPath, FileName);
                DataExchange.DataExchange dataExchange = new DataExchange.DataExchange();
                // The second argument is true only when a non-empty password is given.
                dataExchange.ReadAccountFile(file, !string.IsNullOrEmpty(Password), Password);

                EsitoImportAnagrafica Esito;
                bool Interattivo = (Disposizione == DisposizioneDoppioneAnagrafica.Chiedi);   //modalità test
                if (Interattivo)
                {
                    // In interactive mode the first pass passes true. Only if it reports no
                    // duplicates is a second pass run with false and saved; otherwise nothing is
                    // saved here.
                    Esito = ImportAnagrafiche(_db, dataExchange, WorkgroupId, Ambito, null, null, true, null);
                    if (Esito.Doppioni.Count == 0)
                    {
                        Esito = ImportAnagrafiche(_db, dataExchange, WorkgroupId, Ambito, null, null, false, null);
                        _db.SaveChanges();
                    }
                }
                else
                {
                    // With a fixed duplicate rule, a single pass receives that rule and its
                    // changes are saved at once.
                    Esito = ImportAnagrafiche(_db, dataExchange, WorkgroupId, Ambito, Disposizione, null, false, null);
                    _db.SaveChanges();
                }

                if (Esito.Doppioni.Count > 0)
                {
                    Esito.RichiedeDecisione = true;
                    // Any earlier pending entry for the same thread is overwritten. Scadenza
                    // records the current local time.
                    PendingImports[ThreadId] = new ImportRequest() { FileName = FileName, CurrentTenant = tenantName, Password = Password, WorkGroupId = WorkgroupId, UserId = UserId, Ambito = Ambito, modalitaTest = Interattivo, lstAccountId = Esito.Doppioni.Select(c => c.AnagraficaFileId).ToList()
, Scadenza = DateTime.Now };
                }

                // Callers receive the outcome here, while a failure is reported as null in the
                // catch block.
                ThreadManagerController.UpdateProgress(ThreadId, Esito);
                return;
            }
            catch (Exception ex)
            {
                // Failures are logged with code 6111 under the contact import process name.
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 6111, ProcessName = LogDataExchange.ContactImportProcessName, ErrorMessage = ex.Message };
                log.DataExchangeLogWrite();
                ThreadManagerController.UpdateProgress(ThreadId, null);
                return;
            }
            finally
            {
                _db.Dispose();
            }
        }
    }
}
