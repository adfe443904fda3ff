/*
 * Loads tab-separated text files into DataTables and builds file paths under the library's db
 * folder. It also converts special marker values and reads session credentials from the current
 * request's headers. It sends SQL command batches to an external process and waits for that
 * process to answer. The batch writers split the command list into chunks and write each chunk as
 * a script to one fixed file. After each write they block until an event-log entry arrives or a
 * timeout passes, so chunks are handled strictly one after another. When all chunks are done they
 * delete leftover Filtri and Quote text files.
 */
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
        /// <summary>
        /// Lazily yields the file's lines. The reader opens on the first MoveNext and closes when
        /// enumeration ends or the enumerator is disposed, so each new enumeration reopens the
        /// file.
        /// </summary>
        internal IEnumerable<string> ReadLines(string path, Encoding encoding)
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(path, encoding))
            {
                String line;
                while ((line = sr.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }

        /// <summary>
        /// The first line gives the column names. Each later line is a row, and a row may run over
        /// several physical lines. On an empty file or a duplicate column name, the outer catch
        /// returns an empty table that keeps the file's name.
        /// </summary>
        internal DataTable LoadDataTable(string path)
        {
            // The sequence is lazy, so First and Skip(1).ToList below each read the file
            // separately.
            var x = ReadLines(path, Encoding.UTF8);
            DataTable table = new DataTable(System.IO.Path.GetFileNameWithoutExtension(path));
            try
            {
                var firstRow = x.First();
                var colNames = firstRow.Split('\t');

                foreach (var c in colNames)
                {
                    // Only trailing spaces are trimmed from a header. Two headers that match after
                    // trimming make Add throw, which falls to the outer catch.
                    var column = table.Columns.Add(c.TrimEnd(' '));
                }
                var rowsList = x.Skip(1).ToList();
                for (int i = 0; i < rowsList.Count(); i++)
                {
                    try
                    {
                        var rowData = rowsList[i];
                        var splt = rowData.Split('\t').ToList();
                        // Lines are merged while the row is not on the last line and either has
                        // fewer fields than there are columns, or has exactly enough fields while
                        // the next line has no tab. Example with 3 columns: "a\tb" followed by
                        // "c\td" gives a, "b c", d. Then "a\tb\tc" followed by "more" gives a, b,
                        // "c more".
                        while (i != rowsList.Count() - 1 && (splt.Count < table.Columns.Count ||
                                                         (splt.Count == table.Columns.Count &&
                                                          !rowsList[i + 1].Contains('\t'))))
                        {
                            // Advancing i here consumes the continuation line, so the outer loop
                            // does not read it again as a row.
                            i++;
                            var newRowData = rowsList[i];
                            var newSplt = newRowData.Split('\t').ToList();
                            splt[splt.Count - 1] = splt[splt.Count - 1] + " " + newSplt[0];
                            if (newSplt.Count > 1)
                            {
                                splt.AddRange(newSplt.Skip(1));
                            }
                        }
                        // A row with fewer values than columns gets default values for the rest. A
                        // row with more values makes Add throw, and the inner catch drops that row
                        // together with the lines merged into it.
                        table.Rows.Add(splt.ToArray());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
                table = new DataTable(System.IO.Path.GetFileNameWithoutExtension(path));
            }
            return table;
        }

        /// <summary>
        /// year must not be null. An empty year leaves out the year folder. For example,
        /// ("Art","txt","main","Y") gives LibPath\db\Y\main\Art.txt, and ("Art","txt","main","")
        /// gives LibPath\db\main\Art.txt.
        /// </summary>
        internal string BuildFilePath(string fileName, string fileExtension, string dbTarget, string year)
        {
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

        /// <summary>
        /// UserState holds the download's label. The cancel check and the error check are separate,
        /// so a cancelled write with no error also reaches the completed message.
        /// </summary>
        private void OnAsyncWriteCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            string download = (string)e.UserState;

            if (e.Cancelled)
            {
                System.Console.WriteLine("{0} : Download canceled.", download);
            }

            if (e.Error != null)
            {
                System.Console.WriteLine("{0} : Download failed: {1}",
                    download, e.Error.ToString());
            }
            else
            {
                System.Console.WriteLine("Download completed.");
            }
        }

        /// <summary>
        /// Looks up the target row whose CodiceAzienda equals this row's T{rowNumber}_Azienda
        /// column; rowNumber 2 reads T2_Azienda. The row can be replaced when there is no such
        /// target, or when the first match's CodiceAnagrafica starts with initials.
        /// </summary>
        internal bool CanReplaceRow(DataRow row, DataRow[] targetList, int rowNumber, string initials)
        {
            Func<DataRow, bool> p = u => u.Field<string>("CodiceAzienda") == row.Field<string>("T" + rowNumber.ToString() + "_Azienda");

            var match = targetList.Where(p).FirstOrDefault();
            if (match == null)
                return true;
            if (match.Field<string>("CodiceAnagrafica").StartsWith(initials))
                return true;
            return false;
        }

        /// <summary>
        /// With checkValue true, stored marker text is turned into real values. With false, the
        /// result of TranslateNullTokens is turned back into marker text. A null or empty result of
        /// TranslateNullTokens is returned unchanged in both directions.
        /// </summary>
        internal string TranslateSpecialValues(string valore, bool checkValue = true)
        {
            var tipo = ControllerBase<TabellaBase>.TranslateNullTokens(valore, checkValue);
            if (string.IsNullOrEmpty(tipo))
            {
                return tipo;
            }
            if (checkValue)
            {
                // The marker comparison ignores case, so any casing of EmptyString gives "" and
                // any casing of NullString gives null.
                if (tipo.ToUpper() == DataConfiguration.EmptyString.ToUpper())
                {
                    return "";
                }
                if (tipo.ToUpper() == DataConfiguration.NullString.ToUpper())
                {
                    return null;
                }

                // The research tokens become their internal forms in this order: CRLF, TAB, LF,
                // CR. Each replacement works on the result of the one before it.
                tipo = tipo.Replace(DataConfiguration.CRLFResearch, DataConfiguration.CRLFInternal).Replace(DataConfiguration.TABResearch, DataConfiguration.TABInternal).Replace(DataConfiguration.LFResearch, DataConfiguration.LFInternal).Replace(DataConfiguration.CRResearch, DataConfiguration.CRInternal);
            }
            else
            {
                if (tipo == "")
                {
                    return DataConfiguration.EmptyString;
                }
                if (tipo == null)
                {
                    return DataConfiguration.NullString;
                }

                // This is the reverse mapping, from internal forms back to research tokens, in the
                // same CRLF, TAB, LF, CR order.
                tipo = tipo.Replace(DataConfiguration.CRLFInternal, DataConfiguration.CRLFResearch).Replace(DataConfiguration.TABInternal, DataConfiguration.TABResearch).Replace(DataConfiguration.LFInternal, DataConfiguration.LFResearch).Replace(DataConfiguration.CRInternal, DataConfiguration.CRResearch);
            }
            return tipo;
        }

        /// <summary>
        /// Needs an active HTTP request, because it reads HttpContext.Current. The result
        /// dictionary ignores key case, so "username" and "UserName" find the same entry.
        /// </summary>
        internal static Dictionary<string, string> GetSessionHeaders()
        {
            Dictionary<string, string> res = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            var request = HttpContext.Current;

            var authHeader = request.Request.Headers.Get("Authorization");
            // The scheme is matched case-insensitively. Callers get null when the credentials do
            // not parse, and only the request's headers for any other scheme.
            if (authHeader.ToUpper().StartsWith("IQUOTESC "))
            {
                Encoding encoding = Encoding.Default;
                // The scheme "IQUOTESC " is 9 characters including the space, so Substring(9)
                // leaves only the Base64 payload. The payload is decoded with the system default
                // code page before it is parsed.
                string usernamePassword = encoding.GetString(Convert.FromBase64String(authHeader.Substring(9)));
                CustomerLogger.TenantLoginInfo vbKey = CustomerLogger.ParseTenantLoginInfo(usernamePassword);
                if (vbKey == null)
                {
                    return null;
                }

                // The parsed fields are stored under these key names exactly as written, together
                // with the caller's host address.
                res.Add("Password", vbKey.Tenant);
                res.Add("UserName", vbKey.Domain);
                res.Add("AppName", vbKey.UserName);
                res.Add("IPAddress", request.Request.UserHostAddress);
                res.Add("SEnded", vbKey.Token);
            }
            // The values the client sends, as the controllers read them (headers, query string); none replaces the credentials.
            foreach (var header in ControllerBase<Allegato>.ReadAuthHeaders().Where(h => !res.ContainsKey(h.Key)))
            {
                res.Add(header.Key, header.Value);
            }
            return res;
        }

        /// <summary>
        /// Yields consecutive slices of at most chunkSize items. With 250 items and a chunkSize of
        /// 100, the slices cover 0–99, 100–199 and 200–249. GetRange copies each slice, so changing
        /// a chunk does not change sourceList.
        /// </summary>
        private static IEnumerable<List<string>> ChunkRows(List<string> sourceList, Int32 chunkSize)
        {
            for (int i = 0; i < sourceList.Count; i += chunkSize)
            {
                yield return sourceList.GetRange(i, Math.Min(chunkSize, sourceList.Count - i));
            }
        }

        private void WriteFileAndLog(List<string> cmds, Action<Exception> exceptionHandler)
        {
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(IQuoteContext.Disk + @":\Temp\Backups"))
            {
                Directory.CreateDirectory(IQuoteContext.Disk + @":\Temp\Backups");
            }
            // Every call overwrites the same myFile.sql, which is why the callers wait for one
            // chunk to finish before writing the next.
            File.WriteAllLines(IQuoteContext.Disk + @":\Temp\Backups\myFile.sql", cmds);
            EventLog eventLog = null;
            try
            {
                SendToPipe("Start data update");
                // entryWrittenSignal is an instance field, and a new one is created on every call.
                // The wait below uses the signal created here.
                entryWrittenSignal = new AutoResetEvent(false);
                // The third argument is the event source name. EntryWritten is raised for new
                // entries in the local Application log.
                eventLog = new EventLog("Application", ".", "InfoEstremiIQuote");
                try
                {
                    eventLog.EntryWritten += new EntryWrittenEventHandler(OnEntryWritten);
                    eventLog.EnableRaisingEvents = true;
                }
                catch (EventLogReadingException)
                {

                }

                // Blocks the calling thread for up to ExchangeTimeoutMilliseconds until
                // entryWrittenSignal is set.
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
                    // A timeout is only logged. The method returns normally, and the caller goes
                    // on to the next chunk.
                    log.WriteLogEntry();
                }
                return;
            }
            catch (Exception ex)
            {
                // The exception goes to the caller's handler and is not rethrown, so a failing
                // chunk does not stop the batch loop.
                exceptionHandler(ex);
            }
            finally
            {
                if (eventLog != null)
                {
                    eventLog.EnableRaisingEvents = false;
                    // Removing a newly created delegate still detaches the handler, because
                    // delegates compare equal when they have the same target and method.
                    eventLog.EntryWritten -= new EntryWrittenEventHandler(OnEntryWritten);
                    eventLog.Dispose();
                }
            }
        }

        /// <summary>
        /// active selects the word placed in each INSERT line: 1 gives "selected", 2 gives
        /// "source", and any other value gives "target".
        /// </summary>
        internal void WriteBatchLogs(List<string> cmds, int active = 0)
        {
            string pref = "target";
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
                // Each chunk becomes its own script. The three header lines repeat in every file,
                // so each file switches to the iQuote database on its own.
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
                        // Each entry becomes "INSERT INTO [entry] (pref)". For example,
                        // D:\a\b\c.txt with active 0 gives "INSERT INTO [D:\a\b\c.txt] (target)".
                        var line = string.Format("INSERT INTO [{0}] ({1})", cmd, pref);
                        newCmds.Add(line);
                    }
                    // Produces text such as "Update group 2 than 3 with 100 instructions", meaning
                    // the second of three chunks, holding 100 entries.
                    new DataExchangeWriteLog
                    {
                        ProcessName = "Update data",
                        ErrorMessage = string.Format("Update group {0} than {1} with {2} instructions", groupNr, list.Count, chunck.Count),
                        RowNumber = -1
                    }.WriteLogEntry();

                    WriteFileAndLog(newCmds, DelegateCache.Instance.LogExceptionChain);
                }

                // Takes the folder two levels above the first entry: D:\a\b\c.txt gives D:\a\b,
                // then D:\a. The cmds.Count check above guarantees that a first entry exists.
                var dirName = Path.GetDirectoryName(Path.GetDirectoryName(cmds.ElementAt(0)));
                // Cleanup searches all subfolders. A file that cannot be deleted is skipped, and
                // deletion moves on to the next one.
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

        /// <summary>
        /// Works like WriteBatchLogs, but each entry produces three lines: an INSERT with target, a
        /// procedure call, and an INSERT with source. A chunk of n entries therefore becomes a
        /// script of 3 + 3n lines. Exceptions go to LogExceptionChainWithIds.
        /// </summary>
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
                        // The procedure name is the whole entry, and @nomeTabella gets only its
                        // file name with single quotes doubled. For example, D:\a\it's.txt is
                        // passed as 'it''s.txt'.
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

                // Same cleanup as WriteBatchLogs: the Filtri and Quote text files under the first
                // entry's grandparent folder are removed once all chunks have been sent.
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
