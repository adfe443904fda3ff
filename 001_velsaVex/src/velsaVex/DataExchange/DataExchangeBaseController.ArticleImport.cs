using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Members of the base class that the ArticleImport importers call: the library copy routines
    /// moved unchanged out of DataExchangeBaseController.13, the update scripts of the changed
    /// files (WriteBatchLogs, WriteBatchLogsDetailed, RunBatchCleanup with the routines they use)
    /// moved unchanged out of .34, .35 and .36 (pieces that can't build yet), and the key
    /// and value selectors of the connection link import (ArticleImportController4.ImportBrandArticles)
    /// and of the price list import (ArticleDescriptionImporter.ImportPriceLists).
    /// Temp: the library's download folder (LibPath\Temp, as the KCAD import names it).
    /// </summary>
    public partial class DataExchangeBaseController
    {
        internal const string Temp = "Temp";

        /// <summary>
        /// All three branches add the same four entries, each mapped to itself, so the result does
        /// not depend on the parent. The Parent null check guards the Descrizione access.
        /// </summary>
        internal Dictionary<string, string> BuildColumnMap(Brand brand)
        {
            var dictionary = new Dictionary<string, string>();

            if (brand.Parent != null)
            {
                if (brand.Parent.Descrizione.Equals("BP", StringComparison.OrdinalIgnoreCase))
                {
                    dictionary.Add("ADMIN", "ADMIN");
                    dictionary.Add("BP", "BP");
                    dictionary.Add("QUALITY1", "QUALITY1");
                    dictionary.Add("Quality One", "Quality One");
                }
                else
                {
                    dictionary.Add("ADMIN", "ADMIN");
                    dictionary.Add("BP", "BP");
                    dictionary.Add("QUALITY1", "QUALITY1");
                    dictionary.Add("Quality One", "Quality One");

                }
            }
            else
            {

                dictionary.Add("ADMIN", "ADMIN");
                dictionary.Add("BP", "BP");
                dictionary.Add("QUALITY1", "QUALITY1");
                dictionary.Add("Quality One", "Quality One");

            }
            return dictionary;
        }

        /// <summary>
        /// Subfolders of the source are flattened: only the file name is kept under the brand
        /// library folder.
        /// </summary>
        internal virtual void CopyLibraryFiles(List<string> listFrom, ref List<string> listTo,
            string BrandPath, Brand brand, ref List<string> filesMd5, Guid? idServer)
        {
            bool ret = true;
            double percentual = (100 / (listFrom.Count == 0 ? 1 : listFrom.Count));
            ThreadManagerController.SetStatus(idServer, "BaseFolder_Files");


            bool updated = false;

            foreach (var item in listFrom)
            {
                string sourceFile = item; // Files to copy.
                string DestinationFile = Path.Combine(IQuoteContext.LibPath, BrandPath, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(sourceFile)); // Destination Files.

                //Creazione del folder di destinazione
                DirectoryInfo dirInfo = Directory.CreateDirectory(Path.GetDirectoryName(DestinationFile));

                ThreadManagerController.IncrementMainProgress(idServer, percentual);
                if (File.Exists(DestinationFile))
                {
                    listTo.Add(DestinationFile);

                    // Existing targets are handed to ConvertImageIfChanged, and its result is ORed
                    // into updated.
                    updated |= ConvertImageIfChanged(item, DestinationFile, ref filesMd5, idServer, brand);

                }
                else
                {
                    try
                    {
                        listTo.Add(DestinationFile);
                        filesMd5.Add(DestinationFile);
                        File.Copy(sourceFile, DestinationFile, true); // Copy from one location to another.
                        updated = ret;

                    }
                    catch (Exception ex)
                    {
                        if (idServer != null)
                        {
                            new DataExchangeWriteLog(idServer, null, true)
                            {
                                ProcessName = "Copia file --> " + brand.Descrizione,
                                ErrorID = 4317,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();

                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = "Copia file --> " + brand.Descrizione,
                            ErrorID = 4317,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }


                }
            }
        }

        internal bool BothFilesExist(string LocalFile, string ExchangeFile)
        {
            // The single & evaluates both File.Exists calls every time.
            return File.Exists(LocalFile) & File.Exists(ExchangeFile);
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

        internal void RunBatchCleanup(List<string> Lista)
        {
            string add = ResourceStrings.StringTable.GetParameterName(1004430);
            string removebefore = ResourceStrings.StringTable.GetParameterName(1004515);
            string removeafter = ResourceStrings.StringTable.GetParameterName(1004596);
            string sql = ResourceStrings.StringTable.GetParameterName(1004697);
            string sqlbefore = ResourceStrings.StringTable.GetParameterName(1004782);
            DataExchangeWriteLog lg = new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(988554), RowNumber = -1 };
            lg.ErrorMessage = Lista.Count.ToString();
            lg.WriteLogEntry();
            // An empty list only logs its count. ElementAt(0) below also needs at least one entry.
            if (Lista.Count > 0)
            {
                var c = ChunkRows(Lista, ChunkSize).ToList();
                int n = 0;
                foreach (var item in c)
                {
                    n++;
                    List<string> Lines = new List<string>();
                    Lines.Add(ResourceStrings.StringTable.GetParameterName(1004875));
                    Lines.Add(ResourceStrings.StringTable.GetParameterName(1004880));
                    Lines.Add(ResourceStrings.StringTable.GetParameterName(1004068));
                    // Each file adds six lines after the three header lines, so a batch of 100
                    // files produces 303 lines.
                    foreach (string f in item)
                    {
                        string l = string.Format(ResourceStrings.StringTable.GetParameterName(1004075), f, add);
                        Lines.Add(l);
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1004939), f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ResourceStrings.StringTable.GetParameterName(1005017)), removebefore);
                        Lines.Add(l);
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1004075), f, sqlbefore);
                        Lines.Add(l);
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1004075), f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ResourceStrings.StringTable.GetParameterName(1005017)), removeafter);
                        Lines.Add(l);
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1005024), Path.Combine(Path.GetDirectoryName(f), ResourceStrings.StringTable.GetParameterName(5945), Path.GetFileName(f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ""))), f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ""));
                        Lines.Add(l);
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1004075), f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ""), sql);
                        Lines.Add(l);
                    }
                    // The batch is logged before the file is written, so a failed write can still
                    // be tied to batch n of c.Count.
                    new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(1004164), RowNumber = -1, ErrorMessage = string.Format(ResourceStrings.StringTable.GetParameterName(1004221), n, c.Count, item.Count) }.WriteLogEntry();
                    WriteFileAndLog(Lines, ex => new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(1004164), RowNumber = -1, ErrorMessage = ex.Message }.WriteLogEntry());
                }
                // The cleanup root is the grandparent of the first entry. For example,
                // "C:\lib\A\B\f.x" gives "C:\lib\A". Every entry is assumed to live under that
                // folder.
                string dir = Path.GetDirectoryName(Path.GetDirectoryName(Lista.ElementAt(0)));
                List<string> Arr = Directory.GetFiles(dir, ResourceStrings.StringTable.GetParameterName(1004270), SearchOption.AllDirectories).ToList();
                // Deletion runs only after all batches are written. Each file is deleted on its
                // own, so a locked file does not stop the rest.
                foreach (string A0 in Arr)
                {
                    try
                    {
                        File.Delete(A0);
                    }
                    catch { }
                }
                Arr = Directory.GetFiles(dir, ResourceStrings.StringTable.GetParameterName(1004281), SearchOption.AllDirectories).ToList();
                foreach (string A1 in Arr)
                {
                    try
                    {
                        File.Delete(A1);
                    }
                    catch { }

                }
                Arr = Directory.GetFiles(dir, ResourceStrings.StringTable.GetParameterName(1005063), SearchOption.AllDirectories).ToList();
                foreach (string A2 in Arr)
                {
                    try
                    {
                        File.Delete(A2);
                    }
                    catch { }
                }
                Arr = Directory.GetFiles(dir, ResourceStrings.StringTable.GetParameterName(1005080), SearchOption.AllDirectories).ToList();
                foreach (string A3 in Arr)
                {
                    try
                    {
                        File.Delete(A3);
                    }
                    catch { }
                }
            }

        }

        private void OnEntryWritten(object sender, EntryWrittenEventArgs e)
        {
            // Only entries with InstanceId 999 set entryWrittenSignal. All other entries are
            // ignored.
            if (e.Entry.InstanceId == 999)
            {
                entryWrittenSignal.Set();
            }
        }

        void SendToPipe(string message)
        {
            try
            {
                // Connects to a pipe named "Ipc" on the local machine, write-only, and waits at
                // most 2000 ms.
                using ( NamedPipeClientStream client = new NamedPipeClientStream( ".", "Ipc", PipeDirection.Out ) )
                {

                    try
                    {
                        // A connect failure is logged here and execution goes on to the write.
                        // Errors from writing are logged by the outer handler, and nothing is
                        // thrown to the caller.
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

        protected internal sealed partial class DelegateCache
        {
            internal static Func<Allacciamento, string> linkKeySelector;
            internal static Func<Allacciamento, Allacciamento> linkSelector;
            internal static Func<AllacciamentoArticolo, bool> brandLinkFilter;
            internal static Func<AllacciamentoArticolo, Guid> linkIdSelector;
            internal static Func<IGrouping<Guid, AllacciamentoArticolo>, Guid> linkGroupKeySelector;
            internal static Func<IGrouping<Guid, AllacciamentoArticolo>, List<AllacciamentoArticolo>> linkGroupSelector;
            internal static Func<AllacciamentoArticolo, Tuple<Guid, Guid>> linkPairKeySelector;
            internal static Func<IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo>, Tuple<Guid, Guid>> linkPairGroupKeySelector;
            internal static Func<IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo>, AllacciamentoArticolo> firstLinkSelector;
            internal static Func<DataRow, string> rowCodeSelector;
            internal static Func<IGrouping<string, DataRow>, string> rowGroupKeySelector;
            internal static Func<IGrouping<string, DataRow>, DataRow> firstRowSelector;

            /// <summary>Connection types are keyed by the code a link column names (BricsCAD_Assets).</summary>
            internal string LinkKeyOf(Allacciamento item) => item.BricsCAD_Assets;
            internal Allacciamento LinkOf(Allacciamento item) => item;
            /// <summary>Links of the brand's own articles (type Articolo), as the article lookup takes them.</summary>
            internal bool IsBrandLink(AllacciamentoArticolo link) => link.Articolo != null && link.Articolo.Type == TipoArticolo.Articolo;
            internal Guid LinkArticleIdOf(AllacciamentoArticolo link) => link.Articolo_Id.Value;
            internal Guid LinkGroupKeyOf(IGrouping<Guid, AllacciamentoArticolo> group) => group.Key;
            internal List<AllacciamentoArticolo> LinkGroupToList(IGrouping<Guid, AllacciamentoArticolo> group) => group.ToList();
            /// <summary>An article has at most one link per connection type.</summary>
            internal Tuple<Guid, Guid> LinkPairKeyOf(AllacciamentoArticolo link) => Tuple.Create(link.Articolo_Id.Value, link.Allacciamento_Id.Value);
            internal Tuple<Guid, Guid> LinkPairGroupKeyOf(IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo> group) => group.Key;
            internal AllacciamentoArticolo FirstLinkOf(IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo> group) => group.First();
            /// <summary>Rows of the links sheet are keyed by the article code column.</summary>
            internal string RowCodeOf(DataRow row) => row.Field<string>(ResourceStrings.StringTable.GetParameterName(6454));
            internal string RowGroupKeyOf(IGrouping<string, DataRow> group) => group.Key;
            internal DataRow FirstRowOf(IGrouping<string, DataRow> group) => group.First();

            /// <summary>Stored prices of a price list, one per article (ArticleDescriptionImporter.ImportPriceLists).</summary>
            internal Guid GetPriceGroupKey(IGrouping<Guid, PrezzoListino> group) => group.Key;
            internal PrezzoListino SelectGroupPrice(IGrouping<Guid, PrezzoListino> group) => group.First();
            internal Guid GetPriceId(PrezzoListino price) => price.Id;

            /// <summary>
            /// Rows of an asset sheet grouped by article code (ArticleImportController4.CopyGroupedAssets):
            /// each code with a row is handled once, with all the rows that share it.
            /// </summary>
            internal string ReadRowName(DataRow row) => row.Field<string>(ResourceStrings.StringTable.GetParameterName(6454));
            internal string GetRowKey(IGrouping<string, DataRow> group) => group.Key;
            internal List<DataRow> ToRowList(IGrouping<string, DataRow> group) => group.ToList();
            internal bool IsRowType(DataRow row) => !string.IsNullOrEmpty(ReadRowName(row));
            internal string ReadRowDescription(DataRow row) => ReadRowName(row);
        }
    }
}
