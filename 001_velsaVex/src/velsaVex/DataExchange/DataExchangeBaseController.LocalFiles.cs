/*
 * Works on the local library tree rooted at IQuoteContext.LibPath: it lists files, MD5-hashes them
 * and formats entries from a shared string-table template, so that local and server file lists can
 * be compared. It also packs existing library files into an update zip on a thread tracked by
 * ThreadManagerController. It writes batch cleanup lines in chunks through WriteFileAndLog, then
 * deletes leftover files. Small helpers pick the newest matching versioned file and merge license
 * flags into one bit mask. Progress and completion are reported through ThreadManagerController,
 * and every step logs through DataExchangeWriteLog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Runs in two phases: first it writes a line file for each chunk of Lista, then it deletes
        /// leftovers. The deletion comes only after every chunk has been handed to WriteFileAndLog.
        /// Nothing is written or deleted when Lista is empty; only the count log is written.
        /// </summary>
        internal void RunBatchCleanup(List<string> Lista)
        {
            // These five suffixes are read once and reused for every file in every chunk. They
            // fill the second argument of the per-file templates below.
            string add = ResourceStrings.StringTable.GetParameterName(1004430);
            string removebefore = ResourceStrings.StringTable.GetParameterName(1004515);
            string removeafter = ResourceStrings.StringTable.GetParameterName(1004596);
            string sql = ResourceStrings.StringTable.GetParameterName(1004697);
            string sqlbefore = ResourceStrings.StringTable.GetParameterName(1004782);
            DataExchangeWriteLog lg = new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(988554), RowNumber = -1 };
            // The entry count is logged before any work starts, so even an empty list leaves a
            // trace.
            lg.ErrorMessage = Lista.Count.ToString();
            lg.WriteLogEntry();
            if (Lista.Count > 0)
            {
                // The list is materialised so that c.Count can appear in each chunk's progress
                // log. n is the 1-based number of the chunk being written.
                var c = ChunkRows(Lista, ChunkSize).ToList();
                int n = 0;
                foreach (var item in c)
                {
                    n++;
                    List<string> Lines = new List<string>();
                    // Each chunk's line list starts with the same three header lines, followed by
                    // six lines for each file.
                    Lines.Add(ResourceStrings.StringTable.GetParameterName(1004875));
                    Lines.Add(ResourceStrings.StringTable.GetParameterName(1004880));
                    Lines.Add(ResourceStrings.StringTable.GetParameterName(1004068));
                    foreach (string f in item)
                    {
                        string l = string.Format(ResourceStrings.StringTable.GetParameterName(1004075), f, add);
                        Lines.Add(l);
                        // The second and fourth lines use the path with one string-table token
                        // replaced by another. The fifth and sixth lines use the path with that
                        // token removed entirely.
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1004939), f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ResourceStrings.StringTable.GetParameterName(1005017)), removebefore);
                        Lines.Add(l);
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1004075), f, sqlbefore);
                        Lines.Add(l);
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1004075), f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ResourceStrings.StringTable.GetParameterName(1005017)), removeafter);
                        Lines.Add(l);
                        // The first argument combines the file's own directory, a fixed
                        // string-table subfolder and the file name with the token removed. The
                        // second argument is the full path with the token removed.
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1005024), Path.Combine(Path.GetDirectoryName(f), ResourceStrings.StringTable.GetParameterName(5945), Path.GetFileName(f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ""))), f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ""));
                        Lines.Add(l);
                        l = string.Format(ResourceStrings.StringTable.GetParameterName(1004075), f.Replace(ResourceStrings.StringTable.GetParameterName(1005010), ""), sql);
                        Lines.Add(l);
                    }
                    // Logs "chunk n of c.Count, item.Count files" before writing. The lambda below
                    // logs the message of any exception that WriteFileAndLog passes back, so one
                    // failed chunk does not stop the others.
                    new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(1004164), RowNumber = -1, ErrorMessage = string.Format(ResourceStrings.StringTable.GetParameterName(1004221), n, c.Count, item.Count) }.WriteLogEntry();
                    WriteFileAndLog(Lines, ex => new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(1004164), RowNumber = -1, ErrorMessage = ex.Message }.WriteLogEntry());
                }
                // The cleanup root is the grandparent directory of the first entry. For example,
                // "C:\Lib\A\B\f.x" gives "C:\Lib\A", and that root is searched recursively.
                string dir = Path.GetDirectoryName(Path.GetDirectoryName(Lista.ElementAt(0)));
                // Four string-table patterns are removed in turn. Each delete failure is
                // swallowed, so a locked or missing file does not stop the rest of the cleanup.
                List<string> Arr = Directory.GetFiles(dir, ResourceStrings.StringTable.GetParameterName(1004270), SearchOption.AllDirectories).ToList();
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

        /// <summary>
        /// Event-log handler: only entries whose InstanceId is 999 set entryWrittenSignal, and all
        /// other entries are ignored.
        /// </summary>
        private void OnEntryWritten(object sender, EntryWrittenEventArgs e)
        {
            if (e.Entry.InstanceId == 999)
            {
                entryWrittenSignal.Set();
            }
        }
        /// <summary>
        /// Zips the listed library files on a thread tracked by ThreadManagerController.
        /// CompleteThread is called with false on any exception and with true only after the zip is
        /// built. The finally block writes the end log on both paths, after CompleteThread on
        /// failure and before it on success.
        /// </summary>
        internal void GeneraZipFileAggiornamentoInternal(Guid? ThreadId,List<string> Lista, string FileName)
        {
            try
            {
                new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(1005097), RowNumber = -1, ErrorMessage = ResourceStrings.StringTable.GetParameterName(952318) }.WriteLogEntry();
                // The zip folder sits under LibPath and is created on first use.
                string dirZip =velsaVex.DAL.IQuoteContext.LibPath+ ResourceStrings.StringTable.GetParameterName(1005174);
                if (!Directory.Exists(dirZip))
                {
                    DirectoryInfo di = Directory.CreateDirectory(dirZip);
                }
                string fileBat = FileName + ResourceStrings.StringTable.GetParameterName(990305);
                List<string> elenco = new List<string>();
                long size = 0;
                foreach (string l in Lista)
                {
                    // Each entry in Lista is relative to LibPath; the same template joins the two
                    // into a full path. Entries whose file does not exist are left out of the zip
                    // without any log.
                    FileInfo fi = new FileInfo(string.Format(ResourceStrings.StringTable.GetParameterName(927130), velsaVex.DAL.IQuoteContext.LibPath, l));
                    if (fi.Exists)
                        size += fi.Length;
                    string dir = Path.GetDirectoryName(string.Format(ResourceStrings.StringTable.GetParameterName(927130), velsaVex.DAL.IQuoteContext.LibPath, l));
                    if (File.Exists(string.Format(ResourceStrings.StringTable.GetParameterName(927130), velsaVex.DAL.IQuoteContext.LibPath, l)))
                    {
                        elenco.Add(string.Format(ResourceStrings.StringTable.GetParameterName(927130), velsaVex.DAL.IQuoteContext.LibPath, l));
                    }
                }

                // The zip is named FileName plus a string-table suffix. Progress reporting is off
                // because the last argument is null.
                velsaVex.Helper.ZipUtils.CreateZipFromFilesWithProgress(string.Format(ResourceStrings.StringTable.GetParameterName(927130), dirZip, fileBat), elenco,null);

            }
            catch (ThreadAbortException ex)
            {
                new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(1005201), RowNumber = -1, ErrorMessage = string.Format(ResourceStrings.StringTable.GetParameterName(946350), Controllers.ThreadManagerController.ThreadInfo.ThreadMethods.GeneraZipFileAggiornamentoInternal.ToString()) }.WriteLogEntry();
                Controllers.ThreadManagerController.CompleteThread(ThreadId,false);
                return;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(1005201), RowNumber = -1, ErrorMessage = ex.Message }.WriteLogEntry();
                Controllers.ThreadManagerController.CompleteThread(ThreadId, false);
                return;
            }
            finally
            {
                new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(1005097), RowNumber = -1, ErrorMessage = ResourceStrings.StringTable.GetParameterName(952498) }.WriteLogEntry();
            }
            Controllers.ThreadManagerController.CompleteThread(ThreadId,true);
        }



        /// <summary>
        /// Builds one entry per server file, in the dictionary's order. Each key is a path relative
        /// to LibPath, and each value holds the expected length in its second tab-separated field.
        /// Returns null if the thread manager rejects a progress update.
        /// </summary>
        protected internal List<string> GetFilesLocali(Dictionary<string, string> ListaServer, Guid? idThread = null, double? passo = null)
        {
            double pr = 0;
            if (idThread != null)
            {
                if (passo != null)
                {
                    // Progress resumes from the thread's current main progress. It is only tracked
                    // when both idThread and passo are given.
                    pr = Controllers.ThreadManagerController.FindThread(idThread).ProgressMain;
                }
            }
            List<string> AllLocalFiles = new List<string>();
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                foreach (var Stored in ListaServer)
                {
                    // Defaults for a missing file: an empty hash and length 0. The entry is still
                    // added, so the result always has one entry per key unless progress is
                    // cancelled.
                    string sHash = "";

                    long lenFile = 0;
                    string FileName = Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, Stored.Key);
                    if (File.Exists(FileName))
                    {
                        FileInfo fi = new FileInfo(FileName);
                        try
                        {
                            // lenFile is set before the comparison. So on a length mismatch, or
                            // when the value has no tab field, the entry carries the real length
                            // with an empty hash.
                            lenFile = fi.Length;
                            // The file is hashed only when its length equals the server length. A
                            // mismatch already shows the file differs, so no read is needed.
                            if (lenFile == Convert.ToInt64(Stored.Value.Split('\t')[1]))
                            {

                                using (var filestream = File.OpenRead(FileName))
                                {
                                    // Gives the hex string from BitConverter, with one
                                    // string-table token removed.
                                    sHash = BitConverter.ToString(md5.ComputeHash(filestream)).Replace(ResourceStrings.StringTable.GetParameterName(927094), "");
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    AllLocalFiles.Add(string.Format(ResourceStrings.StringTable.GetParameterName(947387), Stored.Key, sHash, lenFile));
                    if (idThread != null)
                    {
                        if (passo != null)
                        {
                            // Example: ProgressMain 10 and passo 0.5 over four entries reports
                            // 10.5, 11, 11.5 and 12. If UpdateMainProgress returns false, the
                            // partial list is discarded and null is returned.
                            pr = pr + (double)passo;
                            if (!Controllers.ThreadManagerController.UpdateMainProgress(idThread, pr))
                            {
                                return null;
                            }
                        }
                    }
                }
            }
            return AllLocalFiles;
        }
        /// <summary>
        /// Collects file paths relative to LibPath from four string-table root folders, each joined
        /// with the brand's LibraryFolder. The '/' separators are converted to the platform
        /// separator. Missing folders are skipped.
        /// </summary>
        List<string> GetLibraryFiles(Models.Brand br)
        {
            string path = velsaVex.DAL.IQuoteContext.LibPath;
            List<string> AllLocalFiles = new List<string>();
            string pathFiles = Path.Combine(path, ResourceStrings.StringTable.GetParameterName(22466), br.LibraryFolder.Replace('/', Path.DirectorySeparatorChar));
            if (Directory.Exists(pathFiles))
            {
                List<string> Files = Directory.GetFiles(pathFiles, ResourceStrings.StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                foreach (var item in Files)
                {
                    // The +1 drops the separator after LibPath. For example, LibPath "C:\Lib" and
                    // file "C:\Lib\X\a.dat" give "X\a.dat".
                    AllLocalFiles.Add(item.Substring(path.Length + 1));
                }
            }

            pathFiles = Path.Combine(path, ResourceStrings.StringTable.GetParameterName(17748), br.LibraryFolder.Replace('/', Path.DirectorySeparatorChar));
            if (Directory.Exists(pathFiles))
            {
                List<string> Files = Directory.GetFiles(pathFiles, ResourceStrings.StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                foreach (var item in Files)
                {
                    AllLocalFiles.Add(item.Substring(path.Length + 1));
                }
            }
            pathFiles = Path.Combine(path, ResourceStrings.StringTable.GetParameterName(5945), br.LibraryFolder.Replace('/', Path.DirectorySeparatorChar));
            if (Directory.Exists(pathFiles))
            {
                List<string> Files = Directory.GetFiles(pathFiles, ResourceStrings.StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                foreach (var item in Files)
                {
                    AllLocalFiles.Add(item.Substring(path.Length + 1));
                }
            }
            pathFiles = Path.Combine(path, ResourceStrings.StringTable.GetParameterName(20237), br.LibraryFolder.Replace('/', Path.DirectorySeparatorChar));
            if (Directory.Exists(pathFiles))
            {
                List<string> Files = Directory.GetFiles(pathFiles, ResourceStrings.StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                foreach (var item in Files)
                {
                    AllLocalFiles.Add(item.Substring(path.Length + 1));
                }
            }
            return AllLocalFiles;
        }
        /// <summary>
        /// Hashes every file under one string-table folder of LibPath, using the same entry
        /// template as GetFilesLocali. A missing folder gives an empty list.
        /// </summary>
        List<string> ListHashedLibFiles()
        {
            if (!Directory.Exists(Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, ResourceStrings.StringTable.GetParameterName(7469))))
            {
                return new List<string>();
            }
            // sHash is shared across the loop but is reassigned before each use. A file that fails
            // to open or hash is left out entirely, unlike GetFilesLocali, which still adds an
            // entry.
            string[] listaFiles = Directory.GetFiles(Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, ResourceStrings.StringTable.GetParameterName(7469)), ResourceStrings.StringTable.GetParameterName(948763), SearchOption.AllDirectories);
            List<string> AllLocalFiles = new List<string>();
            string sHash = "";

            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                foreach (string file in listaFiles)
                {
                    if (File.Exists(file))
                    {
                        FileInfo fi = new FileInfo(file);
                        try
                        {
                            using (var filestream = File.OpenRead(file))
                            {
                                sHash = BitConverter.ToString(md5.ComputeHash(filestream)).Replace(ResourceStrings.StringTable.GetParameterName(927094), "");
                            }
                            // TrimEnd makes the relative-path cut correct whether or not LibPath
                            // ends with '\' or '/'.
                            AllLocalFiles.Add(string.Format(ResourceStrings.StringTable.GetParameterName(947387), file.Substring(velsaVex.DAL.IQuoteContext.LibPath.TrimEnd('\\', '/').Length + 1), sHash, fi.Length));
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }

            }
            return AllLocalFiles;
        }
        /// <summary>
        /// Works the same as ListHashedLibFiles but on a different LibPath subfolder. Unreadable
        /// files are skipped and a missing folder gives an empty list.
        /// </summary>
        List<string> ListHashedDataFiles()
        {
            if (!Directory.Exists(Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, ResourceStrings.StringTable.GetParameterName(988000))))
            {
                return new List<string>();
            }
            string[] listaFiles = Directory.GetFiles(Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, ResourceStrings.StringTable.GetParameterName(988000)), ResourceStrings.StringTable.GetParameterName(948763), SearchOption.AllDirectories);
            List<string> AllLocalFiles = new List<string>();
            string sHash = "";

            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                foreach (string file in listaFiles)
                {
                    if (File.Exists(file))
                    {
                        FileInfo fi = new FileInfo(file);
                        try
                        {
                            using (var filestream = File.OpenRead(file))
                            {
                                sHash = BitConverter.ToString(md5.ComputeHash(filestream)).Replace(ResourceStrings.StringTable.GetParameterName(927094), "");
                            }
                            AllLocalFiles.Add(string.Format(ResourceStrings.StringTable.GetParameterName(947387), file.Substring(velsaVex.DAL.IQuoteContext.LibPath.TrimEnd('\\', '/').Length + 1), sHash, fi.Length));
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }

            }
            return AllLocalFiles;
        }
        /// <summary>
        /// Returns the hex MD5 string of the file, or null if it cannot be opened or read. The
        /// failure is logged with RowNumber 1, so callers must check for null.
        /// </summary>
        internal string ComputeFileHash(string path)
        {
            FileInfo fi = new FileInfo(path);
            string sHash = null;
            try
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    using (var filestream = File.OpenRead(path))
                    {
                        sHash = BitConverter.ToString(md5.ComputeHash(filestream)).Replace(ResourceStrings.StringTable.GetParameterName(927094), "");
                    }
                }
            }
            catch (Exception ex) {
                new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(947997), RowNumber = 1, ErrorMessage = ex.Message }.WriteLogEntry();
            }
            return sHash;
        }
        /// <summary>
        /// Keeps only the rows whose FileType and FileExtension both match, in their original
        /// order. Each one becomes the file name, a string-table separator and the hash; no match
        /// gives an empty list.
        /// </summary>
        internal List<string> BuildHashEntries(string fileType, int fileExtension, List<Models.FileHashTable> filesClient)
        {
            List < Models.FileHashTable > filteredFiles = filesClient.Where(f => f.FileType == fileType && f.FileExtension == fileExtension).ToList();
            List<string> fileList = new List<string>();
            foreach (Models.FileHashTable item in filteredFiles)
            {
                fileList.Add(item.FileName + ResourceStrings.StringTable.GetParameterName(930428) + item.FileHash);
            }
            return fileList;
        }

        /// <summary>
        /// Looks for versioned files whose full path contains NomeSoftware as a plain substring.
        /// The version is parsed from the text after the last '_' in the file name. If any name
        /// does not parse, the exception is logged and "" is returned.
        /// </summary>
        protected internal string GetLastVersion(string NomeSoftware, int major2, int revision2)
        {
            string NomeApplicazione = NomeSoftware;
            try
            {

                int minor2 = 0;
                minor2 = major2;
                List<string> AllFilesSearch = Directory.GetFiles(velsaVex.DAL.IQuoteContext.LibPath + ResourceStrings.StringTable.GetParameterName(1005244), ResourceStrings.StringTable.GetParameterName(990090), SearchOption.AllDirectories).Where(f => f.Contains(NomeApplicazione)).ToList();
                List<Version> versionList = new List<Version>();
                foreach (string item in AllFilesSearch)
                {
                    // versionList is built in the same order as AllFilesSearch, so an index into
                    // one points at the matching file in the other.
                    Version v1 = Version.Parse(Path.GetFileNameWithoutExtension(item).Split('_').Last());
                    versionList.Add(v1);
                }
                int MaxRevisione = 0;
                // Example: revisions 3, 7 and 5 for major2 with revision2 = 5 trace as 3, then 7
                // clamped to 5, then 5. The result is the highest revision, capped at revision2,
                // and it stays 0 when no version has that Major.
                foreach (Version item in versionList.Where(f => f.Major == major2))
                {
                    MaxRevisione = item.Revision > MaxRevisione ? item.Revision : MaxRevisione;
                    MaxRevisione = MaxRevisione < revision2 ? MaxRevisione : revision2;
                }
                Version vmax = versionList.Where(f => f.Minor == minor2).FirstOrDefault();
                // The first path whose parsed version has Major == major2 and that revision is
                // chosen. Its name comes back without extension, and no match returns "".
                int idxToSend = versionList.FindIndex(f => f.Major == major2 && f.Revision == MaxRevisione);
                var fileToSend = idxToSend >= 0 ? AllFilesSearch[idxToSend] : null;

                if (string.IsNullOrEmpty(fileToSend))
                    return "";

                return (Path.GetFileNameWithoutExtension(fileToSend));
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ProcessName = ResourceStrings.StringTable.GetParameterName(1005281) + NomeApplicazione, RowNumber = revision2, ErrorMessage = ex.Message }.WriteLogEntry();
                return "";
            }
        }

        /// <summary>
        /// ORs the TipoApplicazione flags of every license into one mask. For example, values 1, 4
        /// and 1 give 5. Duplicates add nothing, and an empty list gives 0.
        /// </summary>
        private int ComputeLicenseMask(List<Models.LicenseUser> licenze)
        {
            int totliAppl = 0;

            foreach (velsaVex.Models.LicenseUser l in licenze)
            {
                totliAppl = totliAppl | (int)l.TipoApplicazione;
            }
            return totliAppl;
        }
    }
}
