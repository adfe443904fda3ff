/*
 * Installs and updates the back office, and loads the language codes used to import descriptions.
 * InstallBackOffice empties a temp folder, extracts an archive from IQuoteContext.LibPath into it,
 * and creates the same directory tree under an install path read from the registry. It then marks
 * the thread finished and sends an updater path to a local named pipe.
 * AvviaAggiornamentoAutomatico starts a live-update run, polls it, and queues the files it returns
 * for download. ImportLanguages fills CurrentExchange.tmpPqLingue, which maps numeric language
 * codes to Guids, and LoadDescription reads that map, so languages must be imported before
 * descriptions are loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Http;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System.Net.Http.Headers;
using System.IO;
using velsaVex.Helper;
using System.ComponentModel;
using System.Data.Entity;
using System.Collections;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Threading;
using static velsaVex.Controllers.ThreadManagerController;
using System.IO.Pipes;


namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Picks the entry with the latest expiry by comparing the current pick with each entry,
        /// using DataScadenza or ScadenzaTemporarySN on either side. An empty list throws at
        /// ElementAt(0). The first check that finds a later value on the candidate takes it. For
        /// example, if the pick has DataScadenza on day 10 and the candidate has only
        /// ScadenzaTemporarySN on day 20, the third check switches to the candidate.
        /// </summary>
        internal LicenseUser SelectLatestLicenseUser(List<LicenseUser> list)
        {
            LicenseUser llu = list.ElementAt(0);
            foreach ( LicenseUser lu in list )
            {

                if ( llu.DataScadenza != null && lu.DataScadenza != null && llu.DataScadenza < lu.DataScadenza )
                {
                    llu = lu;
                    continue;
                }
                if ( llu.ScadenzaTemporarySN != null && lu.ScadenzaTemporarySN != null && llu.ScadenzaTemporarySN < lu.ScadenzaTemporarySN )
                {
                    llu = lu;
                    continue;
                }
                if ( llu.DataScadenza != null && lu.ScadenzaTemporarySN != null && llu.DataScadenza < lu.ScadenzaTemporarySN )
                {
                    llu = lu;
                    continue;
                }
                if ( llu.ScadenzaTemporarySN != null && lu.DataScadenza != null && llu.ScadenzaTemporarySN < lu.DataScadenza )
                {
                    llu = lu;
                    continue;
                }
            }
            return llu;
        }

        /// <summary>
        /// Passes the brand and the node dictionary to
        /// DataExchangeDB.Set_CategoriaMerceologicaNumerazione, which does all the work; no other
        /// argument is read.
        /// </summary>
        internal void SaveBrandWithParents(Brand parent, IQuoteContext _dbForThread, IDictionary<string, Brand> dictionaryNode)
        {
            new DataExchangeDB().Set_CategoriaMerceologicaNumerazione(parent, dictionaryNode);
        }

        internal void InstallBackOffice(Guid? ThreadId, string NomeFile)
        {
            try
            {
                // NomeFile is appended to the library path, so it must be a file name relative to
                // that folder.
                string exeInstall = IQuoteContext.LibPath + "\\" + NomeFile;
                string pathZipContenuto = Path.GetTempPath() + @"Install\IQuote";
                new DataExchangeWriteLog
                {
                    ProcessName = "Install",
                    ErrorMessage = pathZipContenuto,
                    RowNumber = -1
                }.WriteLogEntry();

                // Files left from an earlier run are deleted one by one. A file that cannot be
                // deleted is logged with its name and the error message, and the loop goes on to
                // the rest.
                if ( Directory.Exists(pathZipContenuto) )
                {
                    var d = Directory.GetFiles(pathZipContenuto, "*.*", SearchOption.AllDirectories);
                    foreach ( var file in d )
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch ( Exception ex )
                        {
                            new DataExchangeWriteLog
                            {
                                ProcessName = "Install",
                                ErrorMessage = file,
                                RowNumber = -1
                            }.WriteLogEntry();
                            new DataExchangeWriteLog
                            {
                                ProcessName = "Install",
                                ErrorMessage = ex.Message,
                                RowNumber = -1
                            }.WriteLogEntry();
                        }
                    }

                }
                // CreateDirectory also succeeds when the folder already exists, so this covers
                // both a fresh run and a cleared folder.
                DirectoryInfo di = Directory.CreateDirectory(pathZipContenuto);
                new DataExchangeWriteLog
                {
                    ProcessName = "Install",
                    ErrorMessage = pathZipContenuto,
                    RowNumber = -1
                }.WriteLogEntry();
                var fi = new System.IO.FileInfo(exeInstall);
                var totalLength = fi.Length;
                // The archive is extracted into the emptied folder, with ThreadId passed so
                // progress can be reported against this thread.
                ZipUtils.ExtractWithProgress(exeInstall, pathZipContenuto, ThreadId, 100);

                try
                {
                    var listDir = Directory.GetDirectories(pathZipContenuto, "*.*", SearchOption.AllDirectories).ToList();
                    // The install path comes from the PercorsoInstallazione value of this HKLM
                    // key. If the key or the value is missing or blank, no directories are
                    // created.
                    using ( RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\DORVOVO\iQuote") )
                    {
                        string exeDir = "";
                        if ( key != null )
                        {
                            exeDir = key.GetValue("PercorsoInstallazione")?.ToString();
                        }
                        if (!string.IsNullOrWhiteSpace( exeDir) )
                        {
                            foreach (var dir in listDir)
                            {
                                try
                                {
                                    var dirBase = Path.GetDirectoryName(dir);
                                    
                                    // Each extracted directory is created under the install path
                                    // by swapping the temp root for exeDir. For example,
                                    // Temp\Install\IQuote\bin\x becomes exeDir\bin\x. A failure on
                                    // one directory is ignored and the next one is tried.
                                    Directory.CreateDirectory(dir.Replace(pathZipContenuto, exeDir));
                                  
                                }
                                catch
                                {
                                }
                            }
                        }

                    }

                }
                catch { }
            }
            catch ( ThreadAbortException tae )
            {
                // On abort the thread is completed with false before returning, so the updater
                // message is not sent.
                new DataExchangeWriteLog
                {
                    ErrorMessage = string.Format("Thread {0} abortito", ThreadInfo.ThreadMethods.InstallBackOffice.ToString())
                }.WriteLogEntry();
                ThreadManagerController.CompleteThread(ThreadId, false);
                return;
            }
            catch ( Exception e )
            {
                // Any other failure is logged with id 4445 and also completes the thread as
                // failed.
                new DataExchangeWriteLog
                {
                    ProcessName = "Install",
                    ErrorID = 4445,
                    ErrorMessage = e.Message
                }.WriteLogEntry();
                ThreadManagerController.CompleteThread(ThreadId, false);
                return;
            }
            // Only a run that reaches this point completes the thread as successful and sends the
            // updater path to the pipe listener.
            ThreadManagerController.CompleteThread(ThreadId, true);
            SendToPipe(string.Format(@"{0}Server\\Install\\Update.exe", string.Format(System.IO.Path.GetTempPath())));
        }

        /// <summary>
        /// Reports progress 1 on the sending BackgroundWorker; the sender must be a
        /// BackgroundWorker.
        /// </summary>
        private void ReportWorkerProgress(object sender, DoWorkEventArgs e)
        {
            (sender as BackgroundWorker).ReportProgress(1);
        }


        /// <summary>
        /// Runs a live update for the named user and then queues download jobs for the files it
        /// found. On any error or abort the thread is completed with null rather than false.
        /// </summary>
        internal void AvviaAggiornamentoAutomatico(Guid? IdThread, string Username)
        {
            try
            {
                LoginUser lu = null;
                using ( IQuoteContext dbThread = new IQuoteContext(IdThread) )
                {
                    // The user name is matched case-insensitively. If no user matches, an empty
                    // name is passed to start.
                    lu = dbThread.LoginUsers.FirstOrDefault(x => x.LogName.Equals(Username, StringComparison.OrdinalIgnoreCase));
                }

                DataExchangeLiveUpdateController dexLU = new DataExchangeLiveUpdateController();
                var guid = dexLU.start("DataImport", lu?.LogName ?? "", "");
                ThreadInfo tt = null;
                // Checks the started job every 3 seconds. The loop ends only when the job is
                // finished with an empty Stato, and a Stato of "Stop" aborts the whole run with an
                // exception.
                while ( true )
                {
                    System.Threading.Thread.Sleep(3000);
                    tt = FindThread(guid);
                    if ( tt.Finito && string.IsNullOrEmpty(tt.Stato) ) break;
                    if ( tt.Stato == "Stop" )
                    {
                        throw new Exception("Finestra stop chiusa dall'utente, chiudo bulk");
                    }

                }
                // A string result is treated as a stop by the user and raises the same exception
                // as the Stop state.
                if ( tt.Result is string )
                {
                    throw new Exception("Finestra stop chiusa dall'utente, chiudo bulk");
                }

                if ( tt != null )
                {
                    // A result that is not a string is cast to List<FileAggiornamento>, so the
                    // live-update job must return that type.
                    QueueDownloadJobs((List<FileAggiornamento>)tt.Result, IdThread, Username);
                }

            }
            catch ( ThreadAbortException tae )
            {
                new DataExchangeWriteLog
                {
                    ErrorID = 4995,
                    ErrorMessage = string.Format("Thread {0} abortito", ThreadInfo.ThreadMethods.AvviaAggiornamentoAutomatico.ToString())
                }.WriteLogEntry();
                ThreadManagerController.CompleteThread(IdThread, null);
                return;
            }
            catch ( Exception e )
            {
                new DataExchangeWriteLog
                {
                    ProcessName = "AvviaAggiornamentoAutomatico",
                    ErrorMessage = e.Message,
                    ErrorID = 4995
                }.WriteLogEntry();
                ThreadManagerController.CompleteThread(IdThread, null);
                return;
            }
            ThreadManagerController.CompleteThread(IdThread, true);
        }

        /// <summary>
        /// Writes one line to the pipe named Ipc on the local machine.
        /// </summary>
        void SendToPipe(string message)
        {
            try
            {
                using ( NamedPipeClientStream client = new NamedPipeClientStream( ".", "Ipc", PipeDirection.Out ) )
                {

                    try
                    {
                        // Waits up to 2000 ms to connect. A connect failure is logged with id
                        // 6077, and the write below is still tried. If that write fails, it is
                        // caught and logged with id 6087.
                        client.Connect(2000);
                    }
                    catch ( Exception ex )
                    {
                        new DataExchangeWriteLog
                        {
                            ProcessName = "InstallBackOffice",
                            ErrorID = 6077,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }

                    using ( StreamWriter asw = new StreamWriter(client) )
                    {
                        asw.WriteLine(message);

                    }
                }
            }
            catch ( Exception ex )
            {
                new DataExchangeWriteLog
                {
                    ProcessName = "InstallBackOffice",
                    ErrorID = 6087,
                    ErrorMessage = ex.Message

                }.WriteLogEntry();
            }
        }
        /// <summary>
        /// Returns the column as a string, or null when the value is DBNull. Any exception, such as
        /// a missing column or a value that is not a string, also gives null.
        /// </summary>
        internal string GetFieldString(DataRow dr, string nomeCol)
        {
            try
            {
                return dr.Field<string>(nomeCol);
            }
            catch
            {

            }

            return null;
        }
        internal bool ImportLanguages(string sourceFilePath, IQuoteContext _dbForThread, Guid? ThreadId)
        {
            ThreadManagerController.SetStatus(ThreadId, "Carico prquote_lingue");
            // The source path is taken as relative to IQuoteContext.LibPath.
            sourceFilePath = string.Format(@"{0}{1}", IQuoteContext.LibPath, sourceFilePath);
            if ( ThreadId.HasValue )
            {
                // With a thread id, the start is logged against that thread, and it is also always
                // written to the general log.
                new DataExchangeWriteLog(ThreadId, null, true)
                {
                    ErrorID = 2000,
                    ProcessName = "LoadPrQuoteLingue",
                    ErrorMessage = "Carico prquote_lingue",
                    parameters = sourceFilePath
                }.WriteLogEntry();
            }
            new DataExchangeWriteLog
            {
                ErrorID = 2000,
                ProcessName = "LoadPrQuoteLingue",
                ErrorMessage = "Carico prquote_lingue",
                parameters = sourceFilePath
            }.WriteLogEntry();
            // Both the language list and the code-to-Guid map are replaced with empty ones, so
            // codes from an earlier import do not remain.
            CurrentExchange.Lingua.Lista = new List<Lingua>();
            CurrentExchange.tmpPqLingue = new Dictionary<long, Guid>();

            // The result of TryImportLanguages is kept and combined with the result of the row
            // import below.
            bool returnValue = TryImportLanguages(_dbForThread);

            bool returnValue2 = true;
            try
            {

                var dw = LoadDataTable(sourceFilePath);


                int newPlan = 1;
                foreach (DataRow item in dw.Rows)
                {
                    try
                    {
                        // Codice_Origine must parse as a long and Baan_Id as a Guid. A bad value
                        // or a duplicate code makes Add throw. That row is logged with id 4331,
                        // and the method will return false, but the remaining rows are still read.
                        var Codice = Convert.ToInt64(item.Field<string>("Codice_Origine"));
                        Guid Id = Guid.Parse(item.Field<string>("Baan_Id"));
                        CurrentExchange.tmpPqLingue.Add(Codice, Id);
                    }
                    catch ( Exception ex )
                    {
                        if ( ThreadId.HasValue )
                        {
                            new DataExchangeWriteLog(ThreadId, null, true)
                            {

                                ProcessName = "LoadPrQuoteLingue",
                                ErrorID = 4331,
                                ErrorMessage = ex.Message,
                            }.WriteLogEntry();
                        }
                        new DataExchangeWriteLog
                        {
                            ProcessName = "LoadPrQuoteLingue",
                            ErrorID = 4331,
                            ErrorMessage = ex.Message,
                        }.WriteLogEntry();
                        returnValue2 = false;
                    }
                    newPlan++;
                }
            }
            catch ( Exception ex )
            {
                // If the table cannot be loaded, the error is logged with id 4332. The completion
                // entry is still written, and false is returned whatever TryImportLanguages gave.
                new DataExchangeWriteLog()
                {
                    ErrorID = 4332,
                    ProcessName = "LoadPrQuoteLingue",
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                new DataExchangeWriteLog
                {
                    ErrorID = 20000,
                    ProcessName = "LoadPrQuoteLingue",
                    ErrorMessage = "Prquote Lingue Caricato",
                    parameters = sourceFilePath
                }.WriteLogEntry();
                return false;
            }



            new DataExchangeWriteLog
            {
                ErrorID = 20000,
                ProcessName = "LoadPrQuoteLingue",
                ErrorMessage = "Prquote Lingue Caricato",
                parameters = sourceFilePath
            }.WriteLogEntry();
            // Returns true only when both the TryImportLanguages step and every row succeeded.
            return returnValue && returnValue2;
        }

        /// <summary>
        /// Adds one description per row of TabellaRami whose Ramo_Id equals this branch's
        /// Branca_Id, each in the language that the row's CodLingua maps to. It depends on
        /// tmpPqLingue having been filled by ImportLanguages.
        /// </summary>
        protected bool LoadDescription(Articolo art, DataRow Ramo, DataRow[] TabellaRami, int Versione, IQuoteContext db)
        {

            try
            {
                var pqSoggetti = new List<ArticoloDescrizione>();
                foreach ( var d in TabellaRami.Where(c => c.Field<string>("Ramo_Id") == Ramo.Field<string>("Branca_Id")).ToArray() )
                {
                    // The result of TryGetValue is not checked. An unknown code leaves l at its
                    // default value, and the row is still passed to CreateArtDesc.
                    var b = CurrentExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(d.Field<string>("CodLingua")), out Guid l);
                    var r = CreateArtDesc(art, l, d.Field<string>("Stringa"), Versione, db);
                    // A null from CreateArtDesc means nothing is added for that row.
                    if ( r != null )
                    {
                        CurrentExchange.ArticoloDescrizione.Lista.Add(r);

                    }
                }
            }
            catch ( Exception ex )
            {
                // The first exception stops the loop, logs id 4346 and returns false. Descriptions
                // already added to CurrentExchange.ArticoloDescrizione.Lista stay there.
                new DataExchangeWriteLog
                {
                    ProcessName = "Descrizione",
                    ErrorID = 4346,
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();
                return false;
            }
            return true;
        }

    }
}
