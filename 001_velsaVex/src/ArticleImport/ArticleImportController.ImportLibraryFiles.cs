/*
 * Mirrors a brand's back-office library folder into the shared library under
 * IQuoteContext.LibPath, and for USERS files also into a portfolios tree. Files are grouped by
 * directory, and only groups whose last directory segment is USERS, BO_TEAMS, THUMBNAIL or THUMBHD
 * are copied, each by its own helper that matches files against the FileNameServer rows of the
 * DataSet. CopyChangedFiles and CopyMissingFiles compare MD5 hashes so unchanged targets are not
 * overwritten. The lists lstExists, copiedFiles and toView live for the whole import and are
 * passed to CleanUpExchangeFiles after every group, and copiedFiles also goes to ArchiveFiles;
 * copy errors are logged, not thrown.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace ArticleImport
{
    internal partial class ArticleImportController : DataExchangeBaseController
    {
        internal void ImportLibraryFiles(DataSet ds, Brand brand, Guid? context_id, IQuoteContext context)
        {
            // Source root is PrivateAttachmentPath, then the description text of
            // DevicesType.BackOffice, then the brand's LibraryFolder; every relative path below is
            // cut from this root.
            string libraryFolderMainPath = Path.Combine(context.PrivateAttachmentPath, DevicesType.BackOffice.GetDescription(), brand.LibraryFolder);
            // Directory.GetFiles throws if this root is missing, and nothing here catches it, so
            // the whole import stops for that brand.
            List<string> LibraryFoldersFiles = Directory.GetFiles(libraryFolderMainPath, "*", SearchOption.AllDirectories).ToList();
            // Any file whose name begins with "~$" is dropped before grouping and is never copied.
            LibraryFoldersFiles.RemoveAll(str => Path.GetFileName(str).StartsWith("~$"));
            // Groups by full directory path, but the switch looks only at the last segment, so a
            // directory named USERS at any depth is handled as USERS; for "…\acme\USERS\a.mp4" the
            // key is "…\acme\USERS" and the switch sees "USERS".
            var folders = from f in LibraryFoldersFiles
                          group f by Path.GetDirectoryName(f) into grouped
                          select grouped;
            // Declared outside the loop, so each of these lists keeps its contents from one group
            // to the next instead of restarting per group.
            List<string> toView = new List<string>();
            List<string> lstExists = new List<string>();
            List<string> copiedFiles = new List<string>();
            foreach (var folder in folders)
            {
                // Unlike the lists above, this one restarts for every group; only CopyChangedFiles
                // fills it, through its destFiles parameter.
                List<string> includeUserIdFolders = new List<string>();
                // ToUpper makes the folder match case-insensitive; unmatched folders do nothing
                // but still reach the cleanup call.
                switch (Path.GetFileName(folder.Key).ToUpper())
                {
                    case "USERS":
                        try
                        {
                            // Lists what the library already holds for this brand; if the folder
                            // is missing the exception is swallowed and toView keeps its earlier
                            // contents.
                            toView = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, "USERS", brand.LibraryFolder.Replace('/', '\\')), "*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception ex)
                        { }
                        // Takes the directory of the first file relative to the source root; for
                        // root "C:\att\BackOffice\acme" and file
                        // "C:\att\BackOffice\acme\USERS\a.mp4" the substring is "USERS\a.mp4" and
                        // the result "USERS", used as the portfolio subfolder.
                        string userlibraryFolderMainPath = Path.GetDirectoryName(folder.First().Substring(libraryFolderMainPath.Length + 1));
                        List<string> currentElem = folder.Distinct().ToList();
                        // copiedFiles and lstExists are shared with the other branches, and
                        // includeUserIdFolders collects the portfolio paths this call writes.
                        CopyChangedFiles(ds.Tables[0], currentElem, ref lstExists, "USERS", userlibraryFolderMainPath, brand, ref copiedFiles, ref includeUserIdFolders, context_id);
                        // UTC timestamp, day first, which is put in brackets at the start of the
                        // archive message.
                        string datetime = DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss");

                        // copiedFiles may still hold files copied for earlier groups, so these are
                        // archived again here.
                        ArchiveFiles(copiedFiles, "[" + datetime + "] [SEND PORTFOLIO FILES END] - " + brand.Descrizione);
                        RunBatchCleanup(copiedFiles);
                        break;
                    case "BO_TEAMS":
                        try
                        {
                            toView = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, "BO_TEAMS", brand.LibraryFolder.Replace('/', '\\')), "*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception ex)
                        { }
                        List<string> libFilesTeams = folder.ToList();
                        // Keeps only files whose path relative to the root has at most two parts
                        // when split on '/'; "BO_TEAMS/x/y.pdf" has three parts and is removed.
                        libFilesTeams.RemoveAll(str => (str.Substring(libraryFolderMainPath.Length + 1, str.Length - libraryFolderMainPath.Length - 1)).Split('/').Length > 2);
                        CopyDataSetFiles(ds, libFilesTeams, ref lstExists, "BO_TEAMS", brand, ref copiedFiles, context_id);
                        datetime = DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss");

                        ArchiveFiles(copiedFiles, "[" + datetime + "] [SEND BO_TEAMS END] - " + brand.Descrizione);
                        break;
                    case "THUMBNAIL":
                        try
                        {
                            toView = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, "THUMBNAIL", brand.LibraryFolder.Replace('/', '\\')), "*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception ex)
                        { }
                        CopyTableFiles(ds.Tables[0], folder.ToList(), ref lstExists, "THUMBNAIL", brand, ref copiedFiles, context_id);
                        datetime = DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss");
                        ArchiveFiles(copiedFiles, "[" + datetime + "] [SEND THUMBNAIL END] - " + brand.Descrizione);
                        break;
                    case "THUMBHD":
                        try
                        {
                            toView = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, "THUMBHD", brand.LibraryFolder.Replace('/', '\\')), "*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception ex)
                        { }
                        // Adds a row naming DEFAULT_THUMBHD so CopyMissingFiles also copies a
                        // source file of exactly that name; the row stays in ds.Tables[0] after
                        // this call.
                        DataRow newRow = ds.Tables[0].NewRow();
                        newRow["FileNameServer"] = "DEFAULT_THUMBHD";
                        ds.Tables[0].Rows.Add(newRow);
                        CopyMissingFiles(ds.Tables[0], folder.ToList(), ref lstExists, "THUMBHD", brand, ref copiedFiles, context_id);
                        datetime = DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss");
                        ArchiveFiles(copiedFiles, "[" + datetime + "] [SEND THUMBHD END] - " + brand.Descrizione);
                        break;
                    default:
                        break;
                }
                // Runs for every group, default included, with the lists as built so far.
                CleanUpExchangeFiles(toView, lstExists, includeUserIdFolders, context_id);
            }


        }
        /// <summary>
        /// Copies MP4 files whose name starts with a row's FileNameServer (ignoring case) into the
        /// library and the portfolio tree. It returns true once any changed or new MP4 was found,
        /// even if the copy was skipped because copiedFiles already had it; a failure before that
        /// flag is set leaves it false.
        /// </summary>
        internal bool CopyChangedFiles(DataTable dt, List<string> files, ref List<string> lstExists, string LibraryDirectory, string PortfolioDirectory, Brand brand, ref List<string> copiedFiles, ref List<string> destFiles, Guid? context_id)
        {
            bool SaveAnyFiles = false;
            // Progress step per matched row: 4 files give 25 each; an empty list divides by 1, and
            // since the step is added per matched row the total can overshoot or undershoot 100.
            double floatValue = 100.0 / (files.Count == 0 ? 1 : files.Count);
            ThreadManagerController.SetStatus(context_id, "[SEND VAR FILE]");
            foreach (DataRow row in dt.Rows)
            {
                string fileNameServer = row.Field<string>("FileNameServer");

                if (!string.IsNullOrEmpty(fileNameServer))
                {
                    // First prefix match wins: FileNameServer "promo" matches both "PROMO_2.mp4"
                    // and "promo.mp4", whichever is listed first.
                    string originalfilename = files.FirstOrDefault(x => Path.GetFileName(x).ToUpper().StartsWith(fileNameServer.ToUpper()));
                    if (!string.IsNullOrEmpty(originalfilename))
                    {
                        if (!string.IsNullOrEmpty(fileNameServer))
                        {
                            // This first path, named after the row, is used only to create its
                            // library directory; both branches below overwrite destFileCopy.
                            string destFileCopy = Path.Combine(IQuoteContext.LibPath, LibraryDirectory, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(fileNameServer));
                            var createDirectory = Directory.CreateDirectory(Path.GetDirectoryName(destFileCopy));
                            // Library copy path named after the matched source file, not the row.
                            string originalfilenamecopy = Path.Combine(IQuoteContext.LibPath, LibraryDirectory, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(originalfilename));

                            // Unless the parent brand's description is "OEM" (any case), the
                            // portfolio path uses LibraryFolder; for OEM children it uses the
                            // brand's Descrizione instead.
                            if (brand.Parent == null || (brand.Parent != null && !brand.Parent.Descrizione.ToUpper().Equals("OEM")))
                            {
                                // Portfolios sit two levels above LibPath: "D:\app\data\lib" gives
                                // "D:\app\portfolios\USERS\acme\clip.mp4".
                                destFileCopy = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "portfolios", PortfolioDirectory, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(originalfilename));
                            }
                            else
                            {
                                destFileCopy = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "portfolios", PortfolioDirectory, brand.Descrizione, Path.GetFileName(originalfilename));
                            }
                            Directory.CreateDirectory(Path.GetDirectoryName(destFileCopy));
                            ThreadManagerController.IncrementMainProgress(context_id, floatValue);
                            // Skips targets with an empty file stem, such as ".mp4".
                            if (Path.GetFileNameWithoutExtension(destFileCopy) != "")
                            {
                                // Only MP4 targets go further; other matched files just advance
                                // progress.
                                if (Path.GetExtension(destFileCopy).Equals(".MP4", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Compare-then-copy branch, taken when BothFilesExist returns
                                    // true for the portfolio and library paths.
                                    if (BothFilesExist(destFileCopy, originalfilenamecopy))
                                    {
                                        FileInfo fInfoTo = new FileInfo(destFileCopy);
                                        // Both are recorded before hashing, so cleanup keeps them
                                        // even if hashing or copying then fails.
                                        lstExists.Add(originalfilenamecopy);
                                        destFiles.Add(destFileCopy);
                                        try
                                        {
                                            string hashFrom;
                                            using (var md5 = MD5.Create())
                                            {
                                                using (var stream = File.OpenRead(fInfoTo.FullName))
                                                {
                                                    // Hash of the existing portfolio copy, as uppercase
                                                    // hex with the dashes removed.
                                                    hashFrom = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                                }
                                            }
                                            // Hash of the source file, compared with the portfolio
                                            // copy's hash below.
                                            fInfoTo = new FileInfo(originalfilename);
                                            string hashTo;
                                            using (var md5 = MD5.Create())
                                            {
                                                using (var stream = File.OpenRead(fInfoTo.FullName))
                                                {
                                                    hashTo = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                                }
                                            }

                                            // Equal hashes mean no copy; otherwise both library
                                            // and portfolio copies are overwritten.
                                            if (!hashTo.Equals(hashFrom))
                                            {
                                                // The library name gets its extension text replaced
                                                // with ".MP4", and copiedFiles stores that form, so
                                                // a file already copied during this import is not
                                                // copied twice.
                                                if (!copiedFiles.Contains(originalfilenamecopy.Replace(Path.GetExtension(originalfilenamecopy), ".MP4")))
                                                {
                                                    copiedFiles.Add(originalfilenamecopy.Replace(Path.GetExtension(originalfilenamecopy), ".MP4"));
                                                    File.Copy(originalfilename, originalfilenamecopy.Replace(Path.GetExtension(originalfilenamecopy), ".MP4"), true);
                                                    File.Copy(originalfilename, destFileCopy, true);
                                                }
                                                SaveAnyFiles = SaveAnyFiles || true;
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            // Each failure is logged twice, once tied to the
                                            // context when there is one and once without; 6039
                                            // marks the compare branch.
                                            if (context_id != null)
                                            { new DataExchangeWriteLog(context_id, null, true) { ProcessName = "[ExchangeDocumentsController][CopyUserLibrarieFolders] " + brand.Descrizione, ErrorID = 6039, ErrorMessage = ex.Message }.WriteLogEntry(); }
                                            new DataExchangeWriteLog() { ProcessName = "[ExchangeDocumentsController][CopyUserLibrarieFolders] " + brand.Descrizione, ErrorID = 6039, ErrorMessage = ex.Message }.WriteLogEntry();
                                        }

                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Fresh-copy branch: the library path is recorded as
                                            // existing before copying, so a failed copy is still
                                            // kept from cleanup.
                                            lstExists.Add(originalfilenamecopy);
                                            if (!copiedFiles.Contains(originalfilenamecopy.Replace(Path.GetExtension(originalfilenamecopy), ".MP4")))
                                            {
                                                copiedFiles.Add(originalfilenamecopy.Replace(Path.GetExtension(originalfilenamecopy), ".MP4"));
                                                destFiles.Add(destFileCopy);
                                                // Portfolio copy is written before the library copy;
                                                // if the first throws, the second is not tried.
                                                File.Copy(originalfilename, destFileCopy, true);
                                                File.Copy(originalfilename, originalfilenamecopy.Replace(Path.GetExtension(originalfilenamecopy), ".MP4"), true);
                                            }
                                            SaveAnyFiles = SaveAnyFiles || true;
                                        }
                                        catch (Exception ex)
                                        {
                                            // 6040 marks failures in the fresh-copy branch.
                                            if (context_id != null)
                                            { new DataExchangeWriteLog(context_id, null, true) { ProcessName = "[ExchangeDocumentsController][CopyUserLibrarieFolders] " + brand.Descrizione, ErrorID = 6040, ErrorMessage = ex.Message }.WriteLogEntry(); }
                                            new DataExchangeWriteLog() { ProcessName = "[ExchangeDocumentsController][CopyUserLibrarieFolders] " + brand.Descrizione, ErrorID = 6040, ErrorMessage = ex.Message }.WriteLogEntry();
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return SaveAnyFiles;
        }

        /// <summary>
        /// For each row, finds the source file whose name equals the row's FileNameServer name
        /// exactly (case-sensitive) and puts it in LibPath\LibraryDirectory\LibraryFolder, copying
        /// when the target is missing or its MD5 differs; it returns nothing and reports no
        /// progress.
        /// </summary>
        private void CopyMissingFiles(DataTable dt, List<string> files, ref List<string> lstExists, string LibraryDirectory, Brand brand, ref List<string> copiedFiles, Guid? context_id)
        {
            foreach (DataRow row in dt.Rows)
            {
                string fileNameServer = row.Field<string>("FileNameServer");
                // A null FileNameServer gives a null name, which no file name equals, so such rows
                // are skipped.
                string originalfilename = files.FirstOrDefault(x => Path.GetFileName(x) == Path.GetFileName(fileNameServer));
                if (!string.IsNullOrEmpty(originalfilename))
                {
                    if (!string.IsNullOrEmpty(fileNameServer))
                    {
                        // The target takes the row's name, which is the same as the source name
                        // because of the exact match.
                        string destFileCopy = Path.Combine(IQuoteContext.LibPath, LibraryDirectory, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(fileNameServer));
                        Directory.CreateDirectory(Path.GetDirectoryName(destFileCopy));

                        if (File.Exists(destFileCopy))
                        {
                            FileInfo fInfoTo = new FileInfo(destFileCopy);
                            // Listed as existing before hashing, so a hash or copy failure does
                            // not expose it to cleanup.
                            lstExists.Add(destFileCopy);
                            try
                            {
                                string hashFrom;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(fInfoTo.FullName))
                                    {
                                        hashFrom = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }
                                fInfoTo = new FileInfo(originalfilename);
                                string hashTo;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(fInfoTo.FullName))
                                    {
                                        hashTo = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }

                                // Only changed contents are overwritten and added to copiedFiles,
                                // so ArchiveFiles gets just the changed ones.
                                if (!hashTo.Equals(hashFrom))
                                {
                                    copiedFiles.Add(destFileCopy);
                                    File.Copy(originalfilename, destFileCopy, true);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (context_id != null)
                                { new DataExchangeWriteLog(context_id, null, true) { ProcessName = "[ExchangeDocumentsController][CopyUserLibrarieFolders] " + brand.Descrizione, ErrorID = 6041, ErrorMessage = ex.Message }.WriteLogEntry(); }
                                new DataExchangeWriteLog() { ProcessName = "[ExchangeDocumentsController][CopyUserLibrarieFolders] " + brand.Descrizione, ErrorID = 6041, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                        else
                        {
                            try
                            {
                                // New target: recorded in both lists before the copy, so they
                                // include it even if File.Copy throws.
                                lstExists.Add(destFileCopy);
                                copiedFiles.Add(destFileCopy);
                                File.Copy(originalfilename, destFileCopy, true);

                            }
                            catch (Exception ex)
                            {
                                // 6041 marks the compare branch and 6042 the new-file branch; each
                                // is logged with and without context like the MP4 copies.
                                if (context_id != null)
                                { new DataExchangeWriteLog(context_id, null, true) { ProcessName = "[ExchangeDocumentsController][CopyUserLibrarieFolders] " + brand.Descrizione, ErrorID = 6042, ErrorMessage = ex.Message }.WriteLogEntry(); }
                                new DataExchangeWriteLog() { ProcessName = "[ExchangeDocumentsController][CopyUserLibrarieFolders] " + brand.Descrizione, ErrorID = 6042, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                    }
                }
            }

        }
    }
}
