/*
 * Finds out which update packages are available and hands that work to background threads tracked
 * by ThreadManagerController. The two entry methods look up the caller by login name without
 * regard to case and check the user's permissions. They then start a named background method and
 * return that thread's Guid, or Guid.Empty. The background workers build a list of
 * FileAggiornamento either from local Updates folders named in user preferences or from a remote
 * deployment endpoint. They report through ThreadManagerController.CompleteThread, passing the
 * list on success and null on failure. GetFileAggiornamenti gathers updates type by type and looks
 * for new versions when a type has none.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Web.Http;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeLiveUpdateController : DataExchangeBaseController
    {

        [HttpPost]
        [Route("api/DataExchange/EseguiAggiornamentoDiretto")]
        public Guid EseguiAggiornamentoDiretto([FromBody] FileAggiornamento fileAggiornamento)
        {
            // The login name comes from the session headers, not from the posted body, so the
            // permission check applies to the session's user.
            var LoginName = GetSessionHeaders()["LoginName"];
            // The context is disposed in the finally block, after StartBackgroundMethod has
            // returned, on every path including the early returns.
            var ctx = new IQuoteContext();
            try
            {

                // Permissions and their Permesso entries are eager-loaded here so the permission
                // check below can read Permesso.DisabilitaAggiornamenti on the loaded user.
                var utente = ctx.LoginUsers.Include(a => a.Permessi.Select(p => p.Permesso)).FirstOrDefault(a => a.LogName.Equals(LoginName, StringComparison.OrdinalIgnoreCase));
                if (utente == null)
                    return Guid.Empty;
                // The tenant description is passed through as is; with no current tenant the
                // null-conditional gives null.
                var threadManager = new ThreadManagerController(ctx.CurrentTenant?.Descrizione);
                // The user is blocked only when some permission has AccessoConsentito false and
                // points to a Permesso with DisabilitaAggiornamenti true. For example, a single
                // permission {AccessoConsentito=false, DisabilitaAggiornamenti=true} yields
                // Guid.Empty, while the same Permesso with AccessoConsentito=true lets the thread
                // start. The target method is named by the enum's ToString and receives the
                // arguments in the object array.
                if (utente.Permessi.Where(a => !a.AccessoConsentito)
                        .FirstOrDefault(a => a.Permesso.DisabilitaAggiornamenti) == null)
                    return threadManager.StartBackgroundMethod(ctx.CurrentTenant?.Descrizione, ThreadManagerController.ThreadInfo.ThreadMethods.InternalEseguiAggiornamentoDiretto.ToString(), this, new object[] { fileAggiornamento });
                else
                    return Guid.Empty;
            }
            catch (Exception)
            {
                // Any failure, including a database error, returns Guid.Empty, so the caller
                // cannot tell a failure apart from a refused user or an unknown user.
                return Guid.Empty;
            }
            finally
            {
                ctx.Dispose();
            }
        }

        /// <summary>
        /// Thin alias that forwards all three arguments unchanged.
        /// </summary>
        internal Guid start(string CodeLingua, string LoginName, string versioneChiamante) => AvviaScaricaInfoAggiornamenti(CodeLingua, LoginName, versioneChiamante);

        /// <summary>
        /// Same user lookup and permission test as above, but a blocked user is not refused: they
        /// get the Light variant, which reads only local folders. Guid.Empty is returned only when
        /// no user matches. The loaded LoginUser entity itself travels to the thread in the
        /// argument array.
        /// </summary>
        internal Guid AvviaScaricaInfoAggiornamenti(string CodeLingua, string LoginName, string versioneChiamante = "")
        {
            var ctx = new IQuoteContext();
            var utente = ctx.LoginUsers.Include(a => a.Permessi.Select(p => p.Permesso)).FirstOrDefault(a => a.LogName.Equals(LoginName, StringComparison.OrdinalIgnoreCase));
            if (utente == null)
                return Guid.Empty;
            var threadManager = new ThreadManagerController(ctx.CurrentTenant?.Descrizione);
            if (utente.Permessi.Where(a => !a.AccessoConsentito)
                        .FirstOrDefault(a => a.Permesso.DisabilitaAggiornamenti) == null)
                return threadManager.StartBackgroundMethod(ctx.CurrentTenant?.Descrizione, ThreadManagerController.ThreadInfo.ThreadMethods.ScaricaInfoAggiornamentiNew.ToString(), this, new object[] { CodeLingua, utente, versioneChiamante });
            else
                return threadManager.StartBackgroundMethod(ctx.CurrentTenant?.Descrizione, ThreadManagerController.ThreadInfo.ThreadMethods.ScaricaInfoAggiornamentiNewLight.ToString(), this, new object[] { CodeLingua, utente, versioneChiamante });
        }

        /// <summary>
        /// Builds the update list from disk. Each of four preference keys holds a folder name under
        /// LibPath\Updates, and every entry is marked Scaricato = true because the file is already
        /// present locally.
        /// </summary>
        internal void ScaricaInfoAggiornamentiNewLight(Guid? idThread, string CodeLingua, LoginUser user, string versioneChiamante = "")
        {
            try
            {

                List<FileAggiornamento> fileAggiornamenti = new List<FileAggiornamento>();
                var ctx = new IQuoteContext(idThread);
                // Only the first preference with this key is used; if the key is missing, no
                // client entry is added.
                var lastNamePath = ctx.PreferenzeUtenti.Where(a => a.Chiave.Equals("aqRevisionIdentifier")).FirstOrDefault();
                if (lastNamePath != null)
                {
                    // For example, with LibPath "C:\Lib" and Valore "5.2" this checks
                    // C:\Lib\Updates\5.2\velsaVex.exe, and the entry is added only if that file
                    // exists.
                    if (File.Exists(string.Format(@"{0}\Updates\{1}\velsaVex.exe", IQuoteContext.LibPath, lastNamePath.Valore)))
                    {
                        var fileAggiornamento = new FileAggiornamento()
                        {
                            NomeFile = "velsaVex.exe",
                            Versione = lastNamePath.Valore,
                            Tipo = TipoFileAggiornamento.SoftwareClient,
                            Scaricato = true
                        };
                        // The description is loaded for the requested language code through
                        // FileAggiornamento.LoadFileContent.
                        fileAggiornamento.Descrizione = fileAggiornamento.LoadFileContent(CodeLingua);
                        fileAggiornamenti.Add(fileAggiornamento);
                    }
                }

                lastNamePath = ctx.PreferenzeUtenti.Where(a => a.Chiave.Equals("LatestStandardRevisionIdentifier")).FirstOrDefault();
                if (lastNamePath != null)
                {
                    // Unlike the exe checks, this folder is not tested first: if it does not
                    // exist, Directory.GetFiles throws. The general catch below then completes the
                    // thread with null and drops the entries gathered so far.
                    var fileInDir = Directory.GetFiles(string.Format(@"{0}\Updates\{1}", IQuoteContext.LibPath, lastNamePath.Valore), $"*.msi").ToList();
                    foreach (string item in fileInDir)
                    {
                        // File names containing "_Backoffice_" are classified as SoftwareCAD_OEM
                        // and all other .msi files as SoftwareCAD; NomeFile keeps the name without
                        // its extension.
                        if (item.Contains("_Backoffice_"))
                        {
                            var fileAggiornamento = new FileAggiornamento()
                            {
                                NomeFile = Path.GetFileNameWithoutExtension(item),
                                Versione = lastNamePath.Valore,
                                Tipo = TipoFileAggiornamento.SoftwareCAD_OEM,
                                Scaricato = true
                            };
                            //Add description
                            fileAggiornamento.Descrizione = fileAggiornamento.LoadFileContent(CodeLingua);
                            fileAggiornamenti.Add(fileAggiornamento);
                        }
                        else
                        {
                            var fileAggiornamento = new FileAggiornamento()
                            {
                                NomeFile = Path.GetFileNameWithoutExtension(item),
                                Versione = lastNamePath.Valore,
                                Tipo = TipoFileAggiornamento.SoftwareCAD,
                                Scaricato = true
                            };
                            fileAggiornamento.Descrizione = fileAggiornamento.LoadFileContent(CodeLingua);
                            fileAggiornamenti.Add(fileAggiornamento);
                        }

                    }
                }

                lastNamePath = ctx.PreferenzeUtenti.Where(a => a.Chiave.Equals("aqRevisionRevitIdentifier")).FirstOrDefault();
                if (lastNamePath != null)
                {
                    // Every .msi in the Revit folder becomes a SoftwareRevit entry, with no name
                    // test. A missing folder throws here just as it does for the CAD folder.
                    var fileInDir = Directory.GetFiles(string.Format(@"{0}\Updates\{1}", IQuoteContext.LibPath, lastNamePath.Valore), $"*.msi").ToList();
                    foreach (string item in fileInDir)
                    {
                        var fileAggiornamento = new FileAggiornamento()
                        {
                            NomeFile = Path.GetFileNameWithoutExtension(item),
                            Versione = lastNamePath.Valore,
                            Tipo = TipoFileAggiornamento.SoftwareRevit,
                            Scaricato = true
                        };
                        fileAggiornamento.Descrizione = fileAggiornamento.LoadFileContent(CodeLingua);
                        fileAggiornamenti.Add(fileAggiornamento);
                    }
                }

                lastNamePath = ctx.PreferenzeUtenti.Where(a => a.Chiave.Equals("aqRevisionLiveUpdateIdentifier")).FirstOrDefault();
                if (lastNamePath != null)
                {
                    // Same pattern as the client exe: a single fixed file name, added only if it
                    // exists.
                    if (File.Exists(string.Format(@"{0}\Updates\{1}\LiveUpdateService.exe", IQuoteContext.LibPath, lastNamePath.Valore)))
                    {
                        var fileAggiornamento = new FileAggiornamento()
                        {
                            NomeFile = "LiveUpdateService.exe",
                            Versione = lastNamePath.Valore,
                            Tipo = TipoFileAggiornamento.SoftwareLiveUpdate,
                            Scaricato = true
                        };
                        fileAggiornamento.Descrizione = fileAggiornamento.LoadFileContent(CodeLingua);
                        fileAggiornamenti.Add(fileAggiornamento);
                    }
                }

                // The collected list passes through FilterUpdatesByType with the caller's version
                // and the SoftwareLiveUpdate type before it is published.
                fileAggiornamenti = FilterUpdatesByType(fileAggiornamenti, versioneChiamante, TipoFileAggiornamento.SoftwareLiveUpdate);

                // On success the thread's result is the list, which may be empty; null is kept for
                // the failure paths below.
                ThreadManagerController.CompleteThread(idThread, fileAggiornamenti);
            }
            catch (ThreadAbortException)
            {
                // An aborted thread is logged as interrupted under error 5141 and still completed
                // with null, so anyone waiting on this thread id is not left without a result.
                var dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = 5141;
                dataExchangeWriteLog.ErrorMessage = $"Thread del metodo {ThreadManagerController.ThreadInfo.ThreadMethods.ScaricaInfoAggiornamentiNewLight.ToString()} interrotto";
                dataExchangeWriteLog.WriteLogEntry();
                ThreadManagerController.CompleteThread(idThread, null);
            }
            catch (Exception ex)
            {
                // Any other error is logged with its message under the same error 5141 and a fixed
                // process name, then the thread completes with null.
                var dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ProcessName = "EsitoDownloadP3DFiles";
                dataExchangeWriteLog.ErrorID = 5141;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogEntry();
                ThreadManagerController.CompleteThread(idThread, null);
            }
        }

        /// <summary>
        /// Esegue la ricerca dei file di aggiornamento (aggiornamenti disponibili o, in loro assenza, nuove versioni).
        /// </summary>
        /// <param name="versioneChiamante"></param>
        /// <param name="idLog"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        internal async Task<List<FileAggiornamento>> GetFileAggiornamenti(string versioneChiamante, Guid? idLog, IQuoteContext ctx)
        {
            // Walks the five types in a fixed order: Client, CAD, CAD_OEM, Revit, LiveUpdate. Each
            // type's updates come from the overload that takes the type first, and each step is
            // bracketed by log messages 4004.
            DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog();
            var fileAggiornamenti = new List<FileAggiornamento>();
            try
            {
                List<FileAggiornamento> aggiornamenti = new List<FileAggiornamento>();
                List<FileAggiornamento> nuoveversioni = new List<FileAggiornamento>();

                foreach (TipoFileAggiornamento tipo in new List<TipoFileAggiornamento> { TipoFileAggiornamento.SoftwareClient, TipoFileAggiornamento.SoftwareCAD, TipoFileAggiornamento.SoftwareCAD_OEM, TipoFileAggiornamento.SoftwareRevit, TipoFileAggiornamento.SoftwareLiveUpdate })
                {
                    dataExchangeWriteLog.WriteLogMessage($"Inizio FileAggiornamento {tipo}", 4004, idLog: idLog);
                    aggiornamenti = await GetFileAggiornamenti(tipo, versioneChiamante, ctx, idLog);
                    dataExchangeWriteLog.WriteLogMessage($"Fine FileAggiornamento {tipo}", 4004, jLine: false, idLog: idLog);
                    fileAggiornamenti.AddRange(aggiornamenti);
                    // New versions are looked up only for a type with no updates. For example, if
                    // Client returns 2 updates and CAD returns 0, the result holds the 2 Client
                    // updates plus whatever GetNuoveVersioni finds for CAD.
                    if (aggiornamenti.Count == 0)
                    {
                        dataExchangeWriteLog.WriteLogMessage($"Inizio Nuove Versioni {tipo}", 4004, idLog: idLog);
                        // Called with an empty string list and with aggiornamenti, which is always
                        // empty at this point.
                        nuoveversioni = await GetNuoveVersioni(new List<string>(),  aggiornamenti, tipo, versioneChiamante, ctx, idLog);
                        dataExchangeWriteLog.WriteLogMessage($"Fine Nuove Versioni {tipo}", 4004, jLine: false, idLog: idLog);
                        fileAggiornamenti.AddRange(nuoveversioni);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop early; the types already processed stay in
                // fileAggiornamenti and are returned.
                dataExchangeWriteLog.ProcessName = "EsitoDownloadP3DFiles";
                dataExchangeWriteLog.ErrorID = 5141;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogMessage(true);
            }
            return fileAggiornamenti;
        }

        /// <summary>
        /// Scarica i valori aggiornati
        /// </summary>
        /// <param name="idThread"></param>
        /// <param name="CodeLingua"></param>
        /// <param name="user"></param>
        /// <param name="versioneChiamante"></param>
        /// <returns></returns>
        internal async void ScaricaInfoAggiornamentiNew(Guid? idThread, string CodeLingua, LoginUser user, string versioneChiamante = "")
        {

            // Asks the remote deployment server for update info instead of reading local folders,
            // and publishes the answer as the thread result.
            DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog();
            List<FileAggiornamento> fileAggiornamenti = new List<FileAggiornamento>();
            try
            {
                var ctx = new IQuoteContext(idThread);
                // These are the form values of the remote call: idThread is always sent as null,
                // and the login name is taken from the passed user entity.
                var values = new Dictionary<string, string>
                    {
                        { "idThread", null},
                        { "CodeLingua", CodeLingua },
                        { "LoginName", user.LogName},
                        { "versioneChiamante", versioneChiamante}

                    };
                // The POST runs on a thread-pool task and this thread blocks until it ends.
                // GetResult rethrows any exception from the call, so a network or server failure
                // lands in the catch below.
                var result = Task.Run(() => runHttpClientPostAsync($"{ImpostazioniFileAggiornamento.DirectoryDeploymentUpdate}/api/DataExchange/ScaricaInfoAggiornamenti/", values)).GetAwaiter().GetResult();
                // A null or empty response leaves the list empty, and the thread then completes
                // with an empty list rather than null.
                if (result != null && result.Count > 0)
                    fileAggiornamenti.AddRange(result);
                dataExchangeWriteLog.WriteLogMessage($"SCARICA FILES VALORI salvataggio fileAggiornamenti", 4114, jLine: true);
                ThreadManagerController.CompleteThread(idThread, fileAggiornamenti);
            }
            catch (Exception ex)
            {
                // Failures are logged with the enum name as process name, error 1001 and message
                // code 4114, and the thread completes with null, matching the failure convention
                // of the Light variant.
                dataExchangeWriteLog.ProcessName = ThreadManagerController.ThreadInfo.ThreadMethods.ScaricaInfoAggiornamentiNew.ToString();
                dataExchangeWriteLog.ErrorID = 1001;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogMessage(true, 4114);
                ThreadManagerController.CompleteThread(idThread, null);
            }
        }
    }
}
