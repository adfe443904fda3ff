/*
 * Copies media files from a brand's folder under the private attachment path into the library
 * under LibPath, then archives and cleans up what was written. SyncLibrary lists the remote files,
 * groups them by file-name prefix, and sends PICTURE groups to CopySourceFiles, SCHEDE groups to
 * CopyRowFiles and the group named by one StringTable entry to CopyLibraryFiles, calling
 * ArchiveFiles after each. The copy methods match rows of the first DataTable to remote files by
 * file name. When a target already exists, they compare MD5 hashes and overwrite it only if the
 * hashes differ. They report through ref lists that SyncLibrary keeps across all groups and hands
 * to CleanUpExchangeFiles after every group.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImporter : DataExchangeBaseController
    {
        /// <summary>
        /// dataSource.Tables[0] supplies the rows that the copy methods match against. The default
        /// branch appends a row to that table, so the caller's DataSet is changed. parametersetid
        /// may be null; the copy methods then skip the run-specific log entry.
        /// </summary>
        internal void SyncLibrary(DataSet dataSource, Brand br, Guid? parametersetid, IQuoteContext dsContext)
        {
            string LibPath = IQuoteContext.LibPath;

            // The library folder is appended as is, e.g. PrivateAttachmentPath\<segment>\Brand1,
            // while the later library-side paths first turn '/' into '\'.
            string remotePath = Path.Combine(dsContext.PrivateAttachmentPath, StringTable.GetParameterName(986181), br.LibraryFolder);

            List<string> fileInfo = Directory.GetFiles(remotePath, "*.*", SearchOption.AllDirectories).ToList();

            // Contains tests the whole path, case-sensitively, so any folder whose name includes
            // ".zip" also drops its files, while a file ending in ".ZIP" stays in the list.
            fileInfo.RemoveAll(x => x.Contains(".zip"));

            // The key is the file name up to the first underscore, so
            // ".../PICTURE_001.jpg" falls in group "PICTURE". The switch upper-cases it, so the
            // prefix's casing does not matter.
            IEnumerable<IGrouping<string, string>> gruppi = fileInfo.GroupBy(x => Path.GetFileName(x).Split('_').FirstOrDefault());

            // Declared outside the loop. If a listing below throws, or a group matches no case,
            // this keeps the previous group's list (empty at first), and CleanUpExchangeFiles
            // receives that older list.
            List<string> estensioni = new List<string>();
            // Filled by the copy methods with every target they handle, whether changed or not. It
            // is never cleared here, so it grows across all groups.
            List<string> listaFilesGiaTrasmessi = new List<string>();
            // Collects the paths that were actually written. It is shared by all groups and never
            // cleared here, so each ArchiveFiles call also receives entries from earlier groups.
            List<string> filePathListIQ = new List<string>();

            string nomeFile;

            foreach (var grp in gruppi)
            {
                // A new list for each group. Only CopySourceFiles fills it, so the cleanup after
                // the other groups gets an empty list.
                List<string> filePathListAttachment = new List<string>();
                // Split always returns at least one element, so the key is never null. A name with
                // no underscore keeps its extension, e.g. "logo.png" becomes "LOGO.PNG" and
                // matches no case.
                string keyGroup = grp.Key.ToUpper();

                switch (keyGroup)
                {
                    case "PICTURE":

                        try
                        {
                            // Lists the destination folder for pictures. Any exception, such as a
                            // missing folder, is swallowed and estensioni keeps its previous
                            // value.
                            estensioni = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(5945), br.LibraryFolder.Replace('/', '\\')), "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception ex)
                        {

                        }

                        nomeFile = grp.First();
                        // Strips remotePath and its separator, e.g. "R\A12\PICTURE_1.jpg" with
                        // remotePath "R" gives "A12\PICTURE_1.jpg", and then "A12". Only the
                        // group's first file sets this folder.
                        nomeFile = nomeFile.Substring(remotePath.Length + 1);
                        nomeFile = Path.GetDirectoryName(nomeFile);

                        List<string> fileExtens = grp.ToList().Distinct().ToList();

                        // The StringTable value is used as a folder segment under LibPath, and
                        // nomeFile becomes a folder inside originalFilePath.
                        bool didCopy = CopySourceFiles(dataSource.Tables[0], fileExtens, ref listaFilesGiaTrasmessi, StringTable.GetParameterName(5945), nomeFile, br, ref filePathListIQ, ref filePathListAttachment, parametersetid);


                        List<string> filelist = filePathListIQ;

                        // The archive name is the UTC date in yyyyMMdd form, then " - PCS - " and
                        // the brand description.
                        ArchiveFiles(filelist, DateTime.UtcNow.ToString("yyyyMMdd") + " - PCS - " + br.Descrizione);

                        // Only the PICTURE branch calls RunBatchCleanup, and it runs after
                        // archiving.
                        RunBatchCleanup(filePathListIQ);
                        break;

                    case "SCHEDE":

                        try
                        {
                            estensioni = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(22466), br.LibraryFolder.Replace('/', '\\')), "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception ex)
                        {

                        }


                        string codDaltatra = grp.First().Substring(remotePath.Length + 1);
                        codDaltatra = Path.GetDirectoryName(codDaltatra);

                        List<string> fileList = grp.ToList();
                        // Spreadsheet files are left out of the SCHEDE copy. The suffix check
                        // ignores case.
                        fileList.RemoveAll(x => x.EndsWith(".XLSX", StringComparison.OrdinalIgnoreCase));

                        CopyRowFiles(dataSource.Tables[0], fileList, ref listaFilesGiaTrasmessi, StringTable.GetParameterName(22466), br, ref filePathListIQ, parametersetid);
                        filelist = filePathListIQ;
                        ArchiveFiles(filelist, DateTime.UtcNow.ToString("yyyyMMdd") + " - SHE - " + br.Descrizione);
                        break;

                    default:

                        // Prefixes other than the configured one leave only the switch here, so
                        // CleanUpExchangeFiles below still runs for them.
                        if (keyGroup != StringTable.GetParameterName(1017493))
                        {
                            break;
                        }

                        try
                        {
                            estensioni = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(17748), br.LibraryFolder.Replace('/', '\\')), "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception ex)
                        {

                        }

                        string modelCode = grp.First().Substring(remotePath.Length + 1);
                        modelCode = Path.GetDirectoryName(Path.GetDirectoryName(modelCode));

                        // CopyLibraryFiles matches rows by ModelCode, so this appended row makes
                        // it look for a remote file named exactly "D" (ignoring case). The row
                        // stays in the table for later groups and for the caller.
                        DataRow dr = dataSource.Tables[0].NewRow();

                        dr["ModelCode"] = "D";

                        dataSource.Tables[0].Rows.Add(dr);

                        List<string> files = grp.ToList();

                        CopyLibraryFiles(dataSource.Tables[0], files, ref listaFilesGiaTrasmessi, StringTable.GetParameterName(17748), br, ref filePathListIQ, parametersetid);
                        filelist = filePathListIQ;

                        ArchiveFiles(filelist, DateTime.UtcNow.ToString("yyyyMMdd") + " - DET - " + br.Descrizione);
                        break;
                }
                // Runs once per group, including groups that no case handled.
                CleanUpExchangeFiles(estensioni, listaFilesGiaTrasmessi, filePathListAttachment, parametersetid);
            }


        }

        /// <summary>
        /// For each row with a Picture value, finds the remote file with that name and mirrors .jpg
        /// files to two places: an "_original" copy beside the library file, and a second copy in a
        /// folder above LibPath. Returns true if any row was copied or had a changed hash.
        /// </summary>
        internal bool CopySourceFiles(DataTable dataSource, List<String> fileNames, ref List<string> copiedFiles, string UserName, string fileName, Brand br, ref List<string> filePathListIQ, ref List<string> filePathListAttachment, Guid? parametersetid)
        {
            // This is integer division before widening: 3 files give 33, 150 files give 0, and an
            // empty list gives 100 because the divisor becomes 1.
            double progress = 100 / (fileNames.Count == 0 ? 1 : fileNames.Count);

            ThreadManagerController.SetStatus(parametersetid, "FINE ESTRAZIONE MEDIA");

            bool didCopy = false;

            foreach (DataRow row in dataSource.Rows)
            {
                string rieferimento = row.Field<string>("Picture");

                if (string.IsNullOrEmpty(rieferimento))
                {
                    continue;
                }

                // Only the file name is compared, ignoring case. If two subfolders hold the same
                // name, the first listed path wins.
                string file = fileNames.FirstOrDefault(x => String.Equals(Path.GetFileName(x), rieferimento, StringComparison.OrdinalIgnoreCase));

                if (!string.IsNullOrEmpty(file) && !string.IsNullOrEmpty(rieferimento))
                {
                    // This path is used only to create the folder. filePathIQ lies in the same
                    // folder but takes the remote file's own casing.
                    string destinationFilePath = Path.Combine(IQuoteContext.LibPath, UserName, br.LibraryFolder.Replace('/', '\\'), Path.GetFileName(rieferimento));

                    Directory.CreateDirectory(Path.GetDirectoryName(destinationFilePath));

                    string filePathIQ = Path.Combine(IQuoteContext.LibPath, UserName, br.LibraryFolder.Replace('/', '\\'), Path.GetFileName(file));
                    // ChangeExtension with null drops the extension, so "...\PIC_1.jpg" becomes
                    // "...\PIC_1_original.jpg".
                    string filePathIQOriginal = Path.ChangeExtension(filePathIQ, null) + "_original" + Path.GetExtension(filePathIQ);

                    string originalFilePath;

                    if (br.Parent == null || !br.Parent.Descrizione.ToUpper().Equals("MAIN"))
                    {
                        // Goes two directory levels above LibPath (e.g. "D:\a\b\lib" gives "D:\a")
                        // and then adds the StringTable segment, the group's subfolder, the
                        // library folder and the file name.
                        originalFilePath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), StringTable.GetParameterName(988614), fileName, br.LibraryFolder.Replace('/', '\\'), Path.GetFileName(file));
                    }
                    else
                    {
                        originalFilePath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), StringTable.GetParameterName(988614), fileName, br.Descrizione, Path.GetFileName(file));
                    }

                    DirectoryInfo folderIQ = Directory.CreateDirectory(Path.GetDirectoryName(originalFilePath));

                    // Progress rises once per matched row, before the extension test, so non-jpg
                    // matches count too.
                    ThreadManagerController.IncrementMainProgress(parametersetid, progress);

                    if (Path.GetFileNameWithoutExtension(originalFilePath) != "")
                    {
                        if (Path.GetExtension(originalFilePath).Equals(".jpg", StringComparison.OrdinalIgnoreCase))
                        {
                            // The hash comparison runs only when BothFilesExist reports that both
                            // targets are present. The copy itself writes filePathIQOriginal and
                            // originalFilePath, never filePathIQ.
                            if (BothFilesExist(originalFilePath, filePathIQ))
                            {
                                FileInfo orFile = new FileInfo(originalFilePath);

                                // These are recorded before hashing, so unchanged files also reach
                                // the cleanup lists.
                                copiedFiles.Add(filePathIQ);
                                filePathListAttachment.Add(originalFilePath);

                                try
                                {
                                    string hash;
                                    string hashPath;
                                    byte[] arrHash;

                                    using (var md5 = MD5.Create())
                                    {
                                        using (var stream = File.OpenRead(orFile.FullName))
                                        {
                                            arrHash = md5.ComputeHash(stream);
                                            hash = BitConverter.ToString(arrHash).Replace("-", "");
                                        }
                                    }

                                    orFile = new FileInfo(file);

                                    using (var md5 = MD5.Create())
                                    {
                                        using (var stream = File.OpenRead(orFile.FullName))
                                        {
                                            arrHash = md5.ComputeHash(stream);
                                            hashPath = BitConverter.ToString(arrHash).Replace("-", "");
                                        }
                                    }
                                    // The hex strings come from the same BitConverter format, so
                                    // plain Equals is enough. The Contains guard makes a second
                                    // row that names the same file skip the copy, but didCopy is
                                    // still set.
                                    if (!hash.Equals(hashPath))
                                    {
                                        if (!filePathListIQ.Contains(filePathIQOriginal))
                                        {
                                            filePathListIQ.Add(filePathIQOriginal);

                                            File.Copy(file, filePathIQOriginal, true);

                                            File.Copy(file, originalFilePath, true);
                                        }
                                        didCopy |= true;
                                    }
                                    continue;

                                }
                                catch (Exception e)
                                {
                                    // Each failure is logged twice: once against the run when
                                    // parametersetid is set, and once always.
                                    if (parametersetid != null)
                                    {
                                        new DataExchangeWriteLog(parametersetid, null, true) { ProcessName = "DETTAGLI MEDIA ERRORE COPIA (3018) - " + br.Descrizione, ErrorID = 6039, ErrorMessage = e.Message }.WriteLogEntry();
                                    }
                                    new DataExchangeWriteLog() { ProcessName = "DETTAGLI MEDIA ERRORE COPIA (3018) - " + br.Descrizione, ErrorID = 6039, ErrorMessage = e.Message }.WriteLogEntry();
                                    continue;
                                }
                            }
                            else
                            {

                                try
                                {
                                    copiedFiles.Add(filePathIQ);

                                    // Copies without hashing. The path is added to filePathListIQ
                                    // before copying, so if a copy throws, that path stays listed.
                                    if (!filePathListIQ.Contains(filePathIQOriginal))
                                    {
                                        filePathListIQ.Add(filePathIQOriginal);

                                        filePathListAttachment.Add(originalFilePath);

                                        File.Copy(file, originalFilePath, true);
                                        File.Copy(file, filePathIQOriginal, true);
                                    }
                                    didCopy |= true;
                                }
                                catch (Exception e)
                                {
                                    if (parametersetid != null)
                                    {
                                        new DataExchangeWriteLog(parametersetid, null, true) { ProcessName = "DETTAGLI MEDIA ERRORE COPIA (3018) - " + br.Descrizione, ErrorID = 6040, ErrorMessage = e.Message }.WriteLogEntry();
                                    }
                                    new DataExchangeWriteLog() { ProcessName = "DETTAGLI MEDIA ERRORE COPIA (3018) - " + br.Descrizione, ErrorID = 6040, ErrorMessage = e.Message }.WriteLogEntry();
                                }
                            }
                        }
                    }
                }
            }

            return didCopy;
        }

        /// <summary>
        /// Mirrors remote files named by each row's ModelCode straight onto the library path.
        /// Unlike CopySourceFiles, it writes no "_original" variant, applies no extension filter,
        /// reports no progress and has no duplicate guard on filePathListIQ.
        /// </summary>
        private void CopyLibraryFiles(DataTable dataSource, List<String> fileNames, ref List<string> copiedFiles, string UserName, Brand br, ref List<string> filePathListIQ, Guid? parametersetid)
        {
            foreach (DataRow row in dataSource.Rows)
            {
                var riferimento = row.Field<string>("ModelCode");

                string file = fileNames.FirstOrDefault(x => String.Equals(Path.GetFileName(x), riferimento, StringComparison.OrdinalIgnoreCase));

                // A null or empty ModelCode finds no file, because String.Equals never matches a
                // file name against null.
                if (!string.IsNullOrEmpty(file) && !string.IsNullOrEmpty(riferimento))
                {
                    string destinationFilePath = Path.Combine(IQuoteContext.LibPath, UserName, br.LibraryFolder.Replace('/', '\\'), Path.GetFileName(riferimento));

                    Directory.CreateDirectory(Path.GetDirectoryName(destinationFilePath));

                    // When the target exists, it is overwritten only if its MD5 differs from the
                    // remote file's.
                    if (File.Exists(destinationFilePath))
                    {
                        FileInfo orFile = new FileInfo(destinationFilePath);

                        // Added before hashing, so an unchanged target is still passed on to the
                        // cleanup.
                        copiedFiles.Add(destinationFilePath);

                        try
                        {
                            string hash;
                            string hashPath;
                            byte[] arrHash;

                            using (var md5 = MD5.Create())
                            {
                                using (var stream = File.OpenRead(orFile.FullName))
                                {
                                    arrHash = md5.ComputeHash(stream);
                                    hash = BitConverter.ToString(arrHash).Replace("-", "");
                                }
                            }

                            orFile = new FileInfo(file);

                            using (var md5 = MD5.Create())
                            {
                                using (var stream = File.OpenRead(orFile.FullName))
                                {
                                    arrHash = md5.ComputeHash(stream);
                                    hashPath = BitConverter.ToString(arrHash).Replace("-", "");
                                }
                            }

                            // Only changed files enter filePathListIQ, and therefore the archive.
                            if (!hash.Equals(hashPath))
                            {
                                filePathListIQ.Add(destinationFilePath);

                                File.Copy(file, destinationFilePath, true);
                            }
                            continue;
                        }
                        catch (Exception se)
                        {
                            if (parametersetid != null)
                            {
                                new DataExchangeWriteLog(parametersetid, null, true) { ProcessName = "DETTAGLI MEDIA ERRORE COPIA (3317) - " + br.Descrizione, ErrorID = 6041, ErrorMessage = se.Message }.WriteLogEntry();
                            }
                            new DataExchangeWriteLog() { ProcessName = "DETTAGLI MEDIA ERRORE COPIA (3317) - " + br.Descrizione, ErrorID = 6041, ErrorMessage = se.Message }.WriteLogEntry();
                            continue;
                        }
                    }
                    else
                    {

                        try
                        {
                            // A missing target is always copied, and its path goes into both lists
                            // before the copy runs.
                            copiedFiles.Add(destinationFilePath);

                            filePathListIQ.Add(destinationFilePath);

                            File.Copy(file, destinationFilePath, true);
                        }
                        catch (Exception se)
                        {
                            if (parametersetid != null)
                            {
                                new DataExchangeWriteLog(parametersetid, null, true) { ProcessName = "DETTAGLI MEDIA ERRORE COPIA (3317) - " + br.Descrizione, ErrorID = 6042, ErrorMessage = se.Message }.WriteLogEntry();
                            }
                            new DataExchangeWriteLog() { ProcessName = "DETTAGLI MEDIA ERRORE COPIA (3317) - " + br.Descrizione, ErrorID = 6042, ErrorMessage = se.Message }.WriteLogEntry();
                        }
                    }
                }
            }
        }
    }

}
