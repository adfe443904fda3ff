using ArticleImport;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {


        internal string BuildFilePath(string fileName, string fileExtension, string dbTarget, string year)
        {
            // An empty year omits the year folder: LibPath\db\<dbTarget>\<fileName>.<ext>. A null
            // year throws on Equals.
            if (!year.Equals(""))
            {
                return Path.Combine(IQuoteContext.LibPath, "db", year, dbTarget, fileName + "." + fileExtension);
            }
            return Path.Combine(IQuoteContext.LibPath, "db", dbTarget, fileName + "." + fileExtension);
        }

        internal string BuildFilePath(string fileName, string fileExtension, string dbTarget)
        {
            return Path.Combine(IQuoteContext.LibPath, "db", dbTarget, fileName + "." + fileExtension);
        }


        internal bool CanReplaceRow(DataRow row, DataRow[] targetList, int rowNumber, string initials)
        {
            // The compared column is built from rowNumber: 2 reads "T2_Azienda". Only the first
            // target with the same CodiceAzienda is considered.
            Func<DataRow, bool> p = u => u.Field<string>("CodiceAzienda") == row.Field<string>("T" + rowNumber.ToString() + "_Azienda");

            var match = targetList.Where(p).FirstOrDefault();
            if (match == null)
                return true;
            // Replacing is allowed when no target matches, or when the matching target's
            // CodiceAnagrafica begins with initials.
            if (match.Field<string>("CodiceAnagrafica").StartsWith(initials))
                return true;
            return false;
        }

        private static IEnumerable<List<string>> ChunkRows(List<string> sourceList, Int32 chunkSize)
        {
            // chunkSize must be positive. The last chunk holds the remainder, so 7 items in chunks
            // of 3 give 3, 3, 1.
            for (int i = 0; i < sourceList.Count; i += chunkSize)
            {
                yield return sourceList.GetRange(i, Math.Min(chunkSize, sourceList.Count - i));
            }
        }

        private void WriteFileAndLog(List<string> cmds, Action<Exception> exceptionHandler)
        {
            if (!Directory.Exists(IQuoteContext.Disk + @":\Temp"))
            {
                Directory.CreateDirectory(IQuoteContext.Disk + @":\Temp");
            }
            // Every chunk is written to the same file, overwriting the previous one. The following
            // wait is what keeps the next chunk from replacing this one early.
            File.WriteAllLines(IQuoteContext.Disk + @":\Temp\Backups\myFile.sql", cmds);
            EventLog eventLog = null;
            try
            {
                SendToPipe("Start data update");
                entryWrittenSignal = new AutoResetEvent(false);
                eventLog = new EventLog("Application", ".", "InfoEstremiIQuote");
                try
                {
                    eventLog.EntryWritten += new EntryWrittenEventHandler(OnEntryWritten);
                    eventLog.EnableRaisingEvents = true;
                }
                catch (EventLogReadingException)
                {

                }

                // Blocks the request thread until entryWrittenSignal is set or
                // ExchangeTimeoutMilliseconds elapses. The signal is created before subscribing,
                // so an entry that arrives before WaitOne is not lost.
                bool signalReceived = entryWrittenSignal.WaitOne(ExchangeTimeoutMilliseconds);
                if (!signalReceived)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog
                   {
                       ErrorID = 6110,
                       ProcessName = "InfoEstremiIQuote.exe",
                       ErrorMessage = String.Format("Max time of {0} minute waiting with no applicarion response", 30),
                       RowNumber = -1
                   };
                    log.WriteLogEntry();
                }
                return;
            }
            catch (Exception ex)
            {
                // Exceptions go to the handler and are not rethrown, so the caller's chunk loop
                // goes on with the next chunk.
                exceptionHandler(ex);
            }
            finally
            {
                if (eventLog != null)
                {
                    eventLog.EnableRaisingEvents = false;
                    // A new delegate for the same method and instance compares equal, so this
                    // removes the handler added above.
                    eventLog.EntryWritten -= new EntryWrittenEventHandler(OnEntryWritten);
                    eventLog.Dispose();
                }
            }
        }

        internal void WriteBatchLogs(List<string> cmds, int active = 0)
        {
            string pref = "target";
            // 1 selects "selected" and 2 selects "source". Any other value keeps "target".
            if (active == 1)
            {
                pref = "selected";
            }
            else if (active == 2)
            {
                pref = "source";
            }
            new DataExchangeWriteLog
            {
                ProcessName = "Update values",
                ErrorMessage = cmds.Count.ToString(),
                RowNumber = -1
            }.WriteLogEntry();
            if (cmds.Count > 0)
            {
                var list = ChunkRows(cmds, ChunkSize).ToList();
                int groupNr = 0;
                foreach (var chunck in list)
                {
                    groupNr++;
                    var newCmds = new List<string>();
                    // Each chunk becomes its own script file, so every chunk repeats the database
                    // and session header.
                    newCmds.Add("USE [iQuote]");
                    newCmds.Add("GO");
                    newCmds.Add("SET ANSI_WARNINGS OFF");

                    foreach (var cmd in chunck)
                    {
                        var line = string.Format("INSERT INTO [{0}] ({1})", cmd, pref);
                        newCmds.Add(line);
                    }
                    new DataExchangeWriteLog
                    {
                        ProcessName = "Update data",
                        ErrorMessage = string.Format("Update group {0} than {1} with {2} instructions", groupNr, list.Count, chunck.Count),
                        RowNumber = -1
                    }.WriteLogEntry();

                    WriteFileAndLog(newCmds, DelegateCache.Instance.LogExceptionChain);
                }

                // cmds entries are treated as file paths. The cleanup root is two levels up from
                // the first one: "C:\a\b\t.txt" gives "C:\a". This runs only after all chunks and
                // only when cmds is non-empty.
                var dirName = Path.GetDirectoryName(Path.GetDirectoryName(cmds.ElementAt(0)));
                foreach (var file in Directory.GetFiles(dirName, "Filtri*.txt", SearchOption.AllDirectories).ToList())
                {
                    try
                    {
                        // Delete failures are ignored so that one locked file does not stop
                        // removal of the rest.
                        File.Delete(file);
                    }
                    catch
                    {
                        // ignored
                    }
                }
                foreach (var file in Directory.GetFiles(dirName, "Quote*.txt", SearchOption.AllDirectories).ToList())
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        internal void WriteBatchLogsDetailed(List<string> cmds)
        {
            string pref = "target";

            string pref2 = "source";

            var logg = new DataExchangeWriteLog
            {
                ProcessName = "Update apply values",
                RowNumber = -1
            };
            int tot = cmds.Count;
            logg.ErrorMessage = tot.ToString();
            logg.WriteLogEntry();
            if (cmds.Count > 0)
            {
                var list = ChunkRows(cmds, ChunkSize).ToList();
                int groupNr = 0;
                foreach (var chunck in list)
                {
                    groupNr++;
                    var newCmds = new List<string>();
                    newCmds.Add("USE [iQuote]");
                    newCmds.Add("GO");
                    newCmds.Add("SET ANSI_WARNINGS OFF");

                    foreach (var cmd in chunck)
                    {
                        var line = string.Format("INSERT INTO [{0}] ({1})", cmd, pref);
                        newCmds.Add(line);
                        // The procedure name is cmd itself. The parameter is the file name as an
                        // SQL literal with quotes doubled, so "a'b.txt" becomes 'a''b.txt'.
                        line = string.Format("SET NOCOUNT ON; EXEC dbo.{1} @nomeTabella = '{0}'", Path.GetFileName(cmd).Replace("'", "''"), cmd);
                        newCmds.Add(line);
                        line = string.Format("INSERT INTO [{0}] ({1})", cmd, pref2);
                        newCmds.Add(line);
                    }
                    new DataExchangeWriteLog
                    {
                        ProcessName = "Update data",
                        ErrorMessage = string.Format("Update group {0} than {1} with {2} instructions", groupNr, list.Count, chunck.Count),
                        RowNumber = -1
                    }.WriteLogEntry();

                    WriteFileAndLog(newCmds, DelegateCache.Instance.LogExceptionChainWithIds);

                }

                var dirName = Path.GetDirectoryName(Path.GetDirectoryName(cmds.ElementAt(0)));
                foreach (var file in Directory.GetFiles(dirName, "Filtri*.txt", SearchOption.AllDirectories).ToList())
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                foreach (var file in Directory.GetFiles(dirName, "Quote*.txt", SearchOption.AllDirectories).ToList())
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }
    }
}
