/*
 * Loads an exchange file for a brand, applies it to the database according to its type, and then
 * removes the processed file or the rest of its import batch. Each entry point resolves the brand,
 * builds the file path and parses the file into CurrentExchange, which the article, navigation and
 * price-list update methods then read. All three update methods signal failure by returning 1.
 * Errors and thread aborts are logged, the tracked thread is marked finished when not importing,
 * and false is returned. On success the tracked thread is completed unless it is a job, and true
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeUpdateDb : DataExchangeBaseController
    {
        /// <summary>
        /// Forwards every argument to UpdateDbCore, leaving its optional context null so that the
        /// core creates and disposes its own.
        /// </summary>
        internal Boolean UpdateDB3(Guid? ThreadId, string FileName, string brand = "", bool FromImport = false)
        {
            return UpdateDbCore(ThreadId, FileName, brand, FromImport);
        }

        /// <summary>
        /// When a context is supplied, it is used and never disposed here; otherwise one is created
        /// for the thread and disposed in the finally block.
        /// </summary>
        internal Boolean UpdateDB32(Guid? ThreadId, string FileName, string brand = "", bool FromImport = false, IQuoteContext db = null)
        {
            // Recorded before db is reassigned, because the finally block must still know whether
            // this method owns the context after the null check below has replaced it.
            bool dbNull = (db == null);

            try
            {
                if (db == null)
                {
                    db = new IQuoteContext(ThreadId);
                }
                new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorMessage = brand, LivelloLogMessaggio = velsaVex.Enums.LivelloLog.VeryHigh }.WriteLogEntry();


                if (String.IsNullOrWhiteSpace(brand))
                {
                    // With no brand given, it is taken from the file name up to the first
                    // underscore, e.g. "BrandA_part_x.xml" yields "BrandA".
                    string[] lista = FileName.Split('_');
                    brand = lista[0];
                    new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorMessage = brand, LivelloLogMessaggio = velsaVex.Enums.LivelloLog.VeryHigh }.WriteLogEntry();
                }

                new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorMessage = brand, LivelloLogMessaggio = velsaVex.Enums.LivelloLog.VeryHigh }.WriteLogEntry();
                // If no brand has this exact description, brandEntity is null and the next line
                // throws, which the general catch logs and turns into false.
                Brand brandEntity = db.Brands.Include(x => x.Parent).Where(x => x.Descrizione.Equals(brand)).FirstOrDefault();
                FileName = BuildFilePath(FileName, "Valvivo", brandEntity.Descrizione, Path.GetDirectoryName(brandEntity.LibraryFolder));

                bool truncateAll = false;
                CurrentExchange = new DataExchange();
                if (CurrentExchange == null)
                {
                    throw new Exception("Problem");
                }

                // CurrentExchange is shared instance state: it is filled here and read by the
                // update methods called from the switch, so it must be parsed before they run.
                CurrentExchange.ReadXmlPartial(FileName, false, "", ThreadId);

                switch (CurrentExchange.Type)
                {
                    case DataExchangeType.Article:
                        // Only article files keep ".blocked" files out of the import batch cleanup
                        // further down.
                        truncateAll = true;

                        if (UpdateArticle(ThreadId, FromImport, db) == 1) throw new Exception(String.Format("Errore durante l'esecuzione di {0}", brand));
                        break;

                    case DataExchangeType.Navigation:
                        if (UpdateAllTables(ThreadId, FromImport, db) == 1) throw new Exception(String.Format("Errore durante l'esecuzione di {0}", brand));
                        break;
                    case DataExchangeType.PriceList:
                        // On failure, the first price list in the parsed exchange names the list
                        // in the error message.
                        if (SyncCatalogData(ThreadId, FromImport, db) == 1)
                        {
                            String nomeListino = CurrentExchange.Listino.Lista.First().Descrizione;
                            throw new Exception(String.Format("Errore durante l'esecuzione di {0}{1}", brand, nomeListino));
                        }
                        break;
                }

                // Cleared once the update has run so that the parsed exchange is not kept after
                // this call.
                CurrentExchange = null;

                try
                {
                    // A file outside an import is deleted by itself; an import instead sweeps the
                    // other files of its batch out of the brand's export folder.
                    if (!FromImport)
                    {
                        if (ThreadId != null)
                        {
                            ThreadManagerController.ThreadInfo threadInfo = ThreadManagerController.FindThread(ThreadId);
                            // A thread whose status contains "SKIPFILEDELETE" keeps the file; a
                            // null or empty status deletes it.
                            if (String.IsNullOrEmpty(threadInfo.Stato) || !threadInfo.Stato.Contains("SKIPFILEDELETE"))
                                File.Delete(FileName);
                        }
                        else
                            File.Delete(FileName);
                    }
                    else
                    {
                        string[] arrayParti = Path.GetFileName(FileName).Split('_');
                        string timestamp = arrayParti[0];
                        string guid = arrayParti.Last();
                        string textToSearch = $"{timestamp}_*";
                        // A sub-brand's folder comes from the directory part of its LibraryFolder,
                        // and a top-level brand uses its description. Files sharing the timestamp
                        // prefix are matched, but any file containing the last name part is left
                        // out.
                        List<string> files = Directory.GetFiles($"{IQuoteContext.LibPath}{Path.DirectorySeparatorChar}{ExportBackofficeController.ExportFolder}{Path.DirectorySeparatorChar}{(brandEntity.Parent == null ? brandEntity.Descrizione : Path.GetDirectoryName(brandEntity.LibraryFolder))}{Path.DirectorySeparatorChar}Valvivo", textToSearch, SearchOption.TopDirectoryOnly).Where(x => !x.Contains(guid)).ToList();
                        if (truncateAll)
                        {
                            int index0 = files.RemoveAll(f => f.EndsWith(".blocked"));
                        }
                        foreach (string item in files)
                        {
                            // A file that cannot be deleted is skipped silently, so one locked
                            // file does not stop the rest of the cleanup.
                            try
                            {
                                System.IO.File.Delete(item);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A cleanup failure is only logged; the update itself has already succeeded,
                    // so the method still goes on to return true.
                    new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorMessage = e.Message }.WriteLogEntry();
                }
            }
            catch (ThreadAbortException)
            {
                // The stop message names UpdateDB3 whichever entry point was running.
                new DataExchangeWriteLog { ErrorMessage = String.Format("Il task {0} è stato stoppato", ThreadManagerController.ThreadInfo.ThreadMethods.UpdateDB3.ToString()) }.WriteLogEntry();
                if (!FromImport)
                {
                    if (ThreadId != null)
                    {
                        ThreadManagerController.SetStatus(ThreadId, "FINISHED");
                        ThreadManagerController.CompleteThread(ThreadId, null);
                    }
                }
                else
                {
                    if (ThreadId != null)
                        new DataExchangeWriteLog(ThreadId) { ErrorMessage = String.Format("Il task {0} è stato stoppato", ThreadManagerController.ThreadInfo.ThreadMethods.UpdateDB3.ToString()) }.WriteLogEntry();
                }
                return false;
            }
            catch (Exception ex)
            {
                // Logged without a thread first and, below, again against the thread when there is
                // one.
                new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorID = 5763, ErrorMessage = ex.Message }.WriteLogEntry();
                if (!FromImport)
                {
                    if (ThreadId != null)
                    {
                        ThreadManagerController.SetStatus(ThreadId, "FINISHED");
                        ThreadManagerController.CompleteThread(ThreadId, null);
                    }
                }
                if (ThreadId != null)
                    new DataExchangeWriteLog(ThreadId) { ProcessName = "UpdateDB", ErrorID = 5763, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            finally
            {
                // Runs on success, failure and abort alike, and before the thread completion
                // below.
                if (dbNull)
                {
                    db.Dispose();
                }
            }


            // Because && binds tighter than ||, this reads as (tracked, found, not a job) or
            // FromImport. Import runs therefore complete the thread even when ThreadId is null.
            if (ThreadId != null && ThreadManagerController.FindThread(ThreadId) != null && !ThreadManagerController.FindThread(ThreadId).IsJob || FromImport)
            {
                ThreadManagerController.CompleteThread(ThreadId, null);
            }

            return true;
        }

        /// <summary>
        /// Takes the same steps as UpdateDB32 and is the path UpdateDB3 uses; it differs only in
        /// how its branches are grouped.
        /// </summary>
        internal Boolean UpdateDbCore(Guid? threadId, string fileName, string brand = "", bool fromImport = false, IQuoteContext db = null)
        {
            // Captured before the null check replaces db, so that only a context created here is
            // disposed.
            bool ownsContext = (db == null);

            try
            {
                if (db == null)
                {
                    db = new IQuoteContext(threadId);
                }
                new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorMessage = brand, LivelloLogMessaggio = velsaVex.Enums.LivelloLog.VeryHigh }.WriteLogEntry();

                if (String.IsNullOrWhiteSpace(brand))
                {
                    brand = fileName.Split('_')[0];
                    new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorMessage = brand, LivelloLogMessaggio = velsaVex.Enums.LivelloLog.VeryHigh }.WriteLogEntry();
                }

                new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorMessage = brand, LivelloLogMessaggio = velsaVex.Enums.LivelloLog.VeryHigh }.WriteLogEntry();
                // The Parent brand is loaded eagerly because the import cleanup path reads
                // brandEntity.Parent.
                Brand brandEntity = db.Brands.Include(b => b.Parent).Where(b => b.Descrizione.Equals(brand)).FirstOrDefault();
                fileName = BuildFilePath(fileName, "Valvivo", brandEntity.Descrizione, Path.GetDirectoryName(brandEntity.LibraryFolder));

                // Set only for article files; it decides whether ".blocked" files survive the
                // batch sweep.
                bool isArticleFile = false;
                CurrentExchange = new DataExchange();
                if (CurrentExchange == null)
                {
                    throw new Exception("Problem");
                }

                CurrentExchange.ReadXmlPartial(fileName, false, "", threadId);

                // File types other than these three run no update and go straight on to file
                // cleanup.
                switch (CurrentExchange.Type)
                {
                    case DataExchangeType.Article:
                        isArticleFile = true;
                        // Each update method reads CurrentExchange and uses the same db passed in
                        // by the caller.
                        if (UpdateArticleCore(threadId, fromImport, db) == 1)
                            throw new Exception(String.Format("Errore durante l'esecuzione di {0}", brand));
                        break;
                    case DataExchangeType.Navigation:
                        if (SyncAllTables2(threadId, fromImport, db) == 1)
                            throw new Exception(String.Format("Errore durante l'esecuzione di {0}", brand));
                        break;
                    case DataExchangeType.PriceList:
                        if (SynchronizeCatalog(threadId, fromImport, db) == 1)
                        {
                            String listinoName = CurrentExchange.Listino.Lista.First().Descrizione;
                            throw new Exception(String.Format("Errore durante l'esecuzione di {0}{1}", brand, listinoName));
                        }
                        break;
                }

                CurrentExchange = null;

                try
                {
                    // The import branch is checked first, so an import never deletes its own file
                    // by name, only the other files of its batch.
                    if (fromImport)
                    {
                        string[] nameParts = Path.GetFileName(fileName).Split('_');
                        string timestamp = nameParts[0];
                        string lastPart = nameParts.Last();
                        string folder = $"{IQuoteContext.LibPath}{Path.DirectorySeparatorChar}{ExportBackofficeController.ExportFolder}{Path.DirectorySeparatorChar}{(brandEntity.Parent == null ? brandEntity.Descrizione : Path.GetDirectoryName(brandEntity.LibraryFolder))}{Path.DirectorySeparatorChar}Valvivo";
                        // For a name like "T1_BrandA_g1", the timestamp is "T1", so the pattern is
                        // "T1_*", and any match containing "g1" is excluded.
                        List<string> batchFiles = Directory.GetFiles(folder, $"{timestamp}_*", SearchOption.TopDirectoryOnly).Where(f => !f.Contains(lastPart)).ToList();
                        if (isArticleFile)
                        {
                            batchFiles.RemoveAll(f => f.EndsWith(".blocked"));
                        }
                        foreach (string batchFile in batchFiles)
                        {
                            try
                            {
                                File.Delete(batchFile);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else if (threadId != null)
                    {
                        // If the thread is not found, info is null and reading Stato throws; the
                        // inner catch logs this and the method still returns true.
                        ThreadManagerController.ThreadInfo info = ThreadManagerController.FindThread(threadId);
                        if (String.IsNullOrEmpty(info.Stato) || !info.Stato.Contains("SKIPFILEDELETE"))
                            File.Delete(fileName);
                    }
                    else
                    {
                        File.Delete(fileName);
                    }
                }
                catch (Exception e)
                {
                    new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorMessage = e.Message }.WriteLogEntry();
                }
            }
            catch (ThreadAbortException)
            {
                // Built once and reused for both the general log entry and the per-thread log
                // entry.
                string stoppedMessage = String.Format("Il task {0} è stato stoppato", ThreadManagerController.ThreadInfo.ThreadMethods.UpdateDB3.ToString());
                new DataExchangeWriteLog { ErrorMessage = stoppedMessage }.WriteLogEntry();
                // A tracked non-import run is marked finished and completed; an import run only
                // records the stop in its own thread log.
                if (!fromImport && threadId != null)
                {
                    ThreadManagerController.SetStatus(threadId, "FINISHED");
                    ThreadManagerController.CompleteThread(threadId, null);
                }
                else if (threadId != null)
                {
                    new DataExchangeWriteLog(threadId) { ErrorMessage = stoppedMessage }.WriteLogEntry();
                }
                return false;
            }
            catch (Exception ex)
            {
                // After logging, a non-import run with a thread is finished and completed before
                // the per-thread entry is written.
                new DataExchangeWriteLog { ProcessName = "UpdateDB", ErrorID = 5763, ErrorMessage = ex.Message }.WriteLogEntry();
                if (!fromImport && threadId != null)
                {
                    ThreadManagerController.SetStatus(threadId, "FINISHED");
                    ThreadManagerController.CompleteThread(threadId, null);
                }
                if (threadId != null)
                    new DataExchangeWriteLog(threadId) { ProcessName = "UpdateDB", ErrorID = 5763, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            finally
            {
                // A context supplied by the caller stays open for the caller to use and dispose.
                if (ownsContext)
                {
                    db.Dispose();
                }
            }

            // Looks up the thread twice, once to check that it exists and once to read IsJob; job
            // threads are not completed here.
            bool removeThread = threadId != null && ThreadManagerController.FindThread(threadId) != null && !ThreadManagerController.FindThread(threadId).IsJob;
            if (removeThread || fromImport)
            {
                ThreadManagerController.CompleteThread(threadId, null);
            }

            // Reached only when the update succeeded; file cleanup errors were already logged and
            // do not change this result.
            return true;
        }
    }
}
