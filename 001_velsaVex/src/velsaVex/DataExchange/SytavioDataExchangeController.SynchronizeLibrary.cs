/*
 * Mirrors a brand's exchange files from the private attachment area into the library tree under
 * LibPath, and for PDF images also into an Upload tree. SynchronizeLibrary picks each source
 * folder, groups its files by extension and sends each group to a copy routine along with rows
 * from the supplied tables. After each group it archives the paths reported as copied and passes
 * its lists to CleanUpExchangeFiles. The two copy routines shown match a data row to a source file
 * by a file-name prefix and compare MD5 hashes when a target already exists. They copy only when
 * the hashes differ or no target exists, and log each failure under its own error code. Every
 * routine builds paths from the LibPath field, which SynchronizeLibrary assigns before any of them
 * run.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class SytavioDataExchangeController : DataExchangeBaseController
    {
        #region Lib

        /// <summary>
        /// Walks the fixed source folders under the private attachment area and syncs each
        /// extension group into the library. A missing source folder is skipped and the remaining
        /// folders are still processed.
        /// </summary>
        internal void SynchronizeLibrary(DataTable dtResults, DataTable dtFabriche, DataTable dtRisorse, Brand brand, Guid? syncProcessID, IQuoteContext db)
        {
            // Only "listino-Selrevex" is shared across brands. The other folders are read from a
            // subfolder named after brand.Descrizione.
            var folders = new string[] { @"listino-Selrevex", @"Fronti_20mm", @"Manuali_e_Istruzioni_d'uso", "Schede_prodotto" };
            // LibPath is the class-level root that the copy routines also read, so it is set
            // before the first folder is scanned.
            LibPath = IQuoteContext.LibPath;
            // Only the directory part of brand.LibraryFolder is used here, so a LibraryFolder of
            // "A/B" gives a base of Lib\A under the private attachment path.
            var pathBase = Path.Combine(db.PrivateAttachmentPath, "Lib", Path.GetDirectoryName(brand.LibraryFolder));
            foreach (var folder in folders)
            {
                var pathFolder = "";
                if (folder == @"listino-Selrevex")
                {
                    pathFolder = Path.Combine(pathBase, folder);
                }
                else
                {
                    pathFolder = Path.Combine(pathBase, folder, brand.Descrizione);
                }

                // A missing source folder skips only that folder, and the loop moves on to the
                // next one.
                if (!Directory.Exists(pathFolder))
                {
                    continue;
                }
                // The key is the lowercased extension with its dot, so "x.JPG" and "y.jpg" share
                // one group, while "z.pdf_scheda" gets its own ".pdf_scheda" group apart from
                // plain ".pdf".
                IEnumerable<IGrouping<string, string>> files = Directory.EnumerateFiles(pathFolder, "*.*", SearchOption.AllDirectories).GroupBy(i => Path.GetExtension(i).ToLower());
                // These three lists are created once per folder, not per group, so values carry
                // across the groups of one folder. ArchiveFiles therefore also receives paths that
                // earlier groups of the same folder added.
                var Libfiles = new List<string>();
                var successfulSynchronizationFile = new List<string>();
                var badSynchronizationFile = new List<string>();
                foreach (IGrouping<string, string> filesGroup in files)
                {
                    // A fresh list for each group. Only the JPG branch passes it to a routine, so
                    // every other group hands an empty list to CleanUpExchangeFiles.
                    List<string> processedFiles = new List<string>();
                    // Extensions with no case below copy nothing, but they still reach
                    // CleanUpExchangeFiles with the current lists.
                    switch (filesGroup.Key.ToUpper())
                    {
                        case ".JPG":
                            DataRow[] foundRows;
                            try
                            {
                                // Lists the brand's existing library images, with slashes in
                                // LibraryFolder turned into backslashes. If the listing throws,
                                // the empty catch leaves Libfiles as it was: empty, or the listing
                                // from an earlier group of this folder.
                                Libfiles = Directory.GetFiles(Path.Combine(LibPath, "Image", brand.LibraryFolder.Replace('/', '\\'))
                                        , "*.*", SearchOption.AllDirectories).ToList();
                            }
                            catch { }
                            // DataTable.Select filter that keeps only rows whose
                            // InternalProductCode is not empty.
                            foundRows = dtFabriche.Select("InternalProductCode<>''");
                            // "Image" is used both as the library subfolder and as the Upload
                            // subfolder. The routine's bool result is discarded.
                            CopyMissingOrChangedFiles(foundRows, filesGroup.ToList(), ref badSynchronizationFile, "Image", "Image", brand, ref successfulSynchronizationFile, ref processedFiles, syncProcessID);
                            // The archive name is a UTC timestamp in yyyyMMddHHmmss form, followed
                            // by the group name and brand.Descrizione.
                            ArchiveFiles(successfulSynchronizationFile, DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "_Image_" + brand.Descrizione);
                            break;

                        case ".PDF":
                        case ".DOC":
                            try
                            {
                                Libfiles = Directory.GetFiles(Path.Combine(LibPath, "Document", brand.LibraryFolder.Replace('/', '\\'))
                                        , "*.*", SearchOption.AllDirectories).ToList();
                            }
                            catch { }
                            // Appends a row with InternalProductCode "Documents" to the caller's
                            // dtResults before CopyBrandFilesFromRows reads it. The row stays in
                            // the table, and a folder holding both .pdf and .doc files adds one
                            // such row per group.
                            DataRow dr = dtResults.NewRow();
                            dr["InternalProductCode"] = "Documents";
                            dtResults.Rows.Add(dr);

                            CopyBrandFilesFromRows(dtResults, filesGroup.ToList(), ref badSynchronizationFile, "Document", brand, ref successfulSynchronizationFile, syncProcessID);
                            ArchiveFiles(successfulSynchronizationFile, DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "_Document_" + brand.Descrizione);
                            break;

                        case ".PDF_SCHEDA":
                            // Exact-match filter, so only rows whose code is literally
                            // Schede_prodotto are passed on.
                            foundRows = dtFabriche.Select("InternalProductCode='" + @"Schede_prodotto" + "'");
                            try
                            {
                                Libfiles = Directory.GetFiles(Path.Combine(LibPath, @"Schede_prodotto", brand.LibraryFolder.Replace('/', '\\'))
                                        , "*.*", SearchOption.AllDirectories).ToList();
                            }
                            catch { }
                            CopyFilesIntoFolder(foundRows, filesGroup.ToList(), ref badSynchronizationFile, @"Schede_prodotto", brand, ref successfulSynchronizationFile, syncProcessID);
                            ArchiveFiles(successfulSynchronizationFile, DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "_Schede_prodotto_" + brand.Descrizione);
                            break;

                        case ".XLS":
                            try
                            {
                                Libfiles = Directory.GetFiles(Path.Combine(LibPath, "Risorse", brand.LibraryFolder.Replace('/', '\\'))
                                      , "*.*", SearchOption.AllDirectories).ToList();
                            }
                            catch { }
                            // Works on a copy of the group so the removal does not touch the
                            // grouping. Paths whose lowercased form contains "_listino." or
                            // "_especificaciones-modelo." after the first character are left out
                            // of the manifest sync. The full path is tested, so a match in a
                            // directory name also excludes the file.
                            List<string> lstRemoveMedia = filesGroup.ToList();
                            lstRemoveMedia.RemoveAll(r =>
                             {
                                 return r.ToLower().IndexOf("_listino.") > 0 || r.ToLower().IndexOf("_especificaciones-modelo.") > 0;
                             });
                            SyncBrandFilesFromManifest(dtRisorse, lstRemoveMedia, ref badSynchronizationFile, "Risorse", brand, ref successfulSynchronizationFile, syncProcessID, db);
                            ArchiveFiles(successfulSynchronizationFile, DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "_Risorse_" + brand.Descrizione);
                            break;
                    }
                    // Runs once per extension group, after that group's branch, with whatever
                    // Libfiles holds at that point.
                    CleanUpExchangeFiles(Libfiles, badSynchronizationFile, processedFiles, syncProcessID);
                }
            }
        }

        /// <summary>
        /// Copies matched source files into the library folder and into the Upload tree, acting
        /// only on files whose extension is .pdf in any case. Returns true once at least one copy
        /// pair completes, and false when nothing was copied or every attempt failed.
        /// </summary>
        private bool CopyMissingOrChangedFiles(DataRow[] targetFiles, List<string> sourceFiles, ref List<string> libFilesProcessed, string sharedFolderPath, string localFolderPath, Brand brand, ref List<string> successfulFiles, ref List<string> processedFiles, Guid? syncProcessID)
        {
            bool sync = true;
            int totProcess = 100;
            int ncase;
            if (sourceFiles.Count == 0)
            {
                ncase = 1;
            }
            else
            {
                ncase = sourceFiles.Count;
            }
            // Integer division happens before the conversion to double. Three source files give
            // 100/3 = 33, an empty list uses a divisor of 1 and gives 100, and more than 100 files
            // give a step of 0.
            double primo = totProcess / ncase;
            // Sets the process status label to "Document" for the whole run, whatever folder names
            // the caller passes.
            ThreadManagerController.SetStatus(syncProcessID, "Document");
            bool hasChanges = false;
            foreach (DataRow objDataRow in targetFiles)
            {
                string internalProductCode = objDataRow.Field<string>("InternalProductCode");
                if (string.IsNullOrEmpty(internalProductCode))
                {
                    continue;
                }

                internalProductCode = internalProductCode.Replace('/', '\\');
                // Case-insensitive prefix match on the file name, where the first hit in list
                // order wins. Code "AB1" would also pick "ab10.pdf" if that file comes first.
                string sourceFile = sourceFiles.FirstOrDefault(s => Path.GetFileName(s).ToLower().StartsWith(internalProductCode.ToLower()));
                if (string.IsNullOrEmpty(sourceFile))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(internalProductCode))
                {
                    continue;
                }

                // This path only serves to create the brand's library folder. It is overwritten a
                // few lines below.
                string localFilePath = Path.Combine(LibPath, sharedFolderPath, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(internalProductCode));
                DirectoryInfo localFileDir = Directory.CreateDirectory(Path.GetDirectoryName(localFilePath));
                // The library copy keeps the source file's name, not the product code.
                string targetFileLib = Path.Combine(LibPath, sharedFolderPath, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(sourceFile));

                // The two GetDirectoryName calls climb two levels above LibPath. From there the
                // path goes into Upload, the localFolderPath subfolder and the brand folder,
                // ending with the source file name.
                localFilePath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), "Upload", localFolderPath, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(sourceFile));
                DirectoryInfo localSyncFileDir = Directory.CreateDirectory(Path.GetDirectoryName(localFilePath));
                // Progress advances for every row that matched a source file, including rows
                // skipped by the checks that follow.
                ThreadManagerController.IncrementMainProgress(syncProcessID, primo);
                if (Path.GetFileNameWithoutExtension(localFilePath) == "")
                {
                    continue;
                }

                // The extension comes from the source file name. Anything other than .pdf only
                // gets its directories created and its progress counted.
                if (Path.GetExtension(localFilePath).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    // Checks whether both the Upload copy and the library copy are already
                    // present, which decides between a hash comparison and a plain copy.
                    bool c = BothFilesExist(localFilePath, targetFileLib);
                    if (c == true)
                    {
                        FileInfo fileLocalInfo = new FileInfo(localFilePath);
                        // Both lists are filled before hashing, so these paths are recorded even
                        // when the files match or hashing throws.
                        libFilesProcessed.Add(targetFileLib);
                        processedFiles.Add(localFilePath);
                        try
                        {
                            // Hashes the Upload copy and the source file as uppercase hex without
                            // dashes. The library copy is not hashed, yet both targets are
                            // overwritten when the two hashes differ.
                            string localMD5, libMD5;
                            using (var md5 = MD5.Create())
                            {
                                using (var stream = File.OpenRead(fileLocalInfo.FullName))
                                {
                                    localMD5 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                }
                            }
                            fileLocalInfo = new FileInfo(sourceFile);
                            using (var md5 = MD5.Create())
                            {
                                using (var stream = File.OpenRead(fileLocalInfo.FullName))
                                {
                                    libMD5 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                }
                            }
                            if (!libMD5.Equals(localMD5))
                            {
                                successfulFiles.Add(targetFileLib);
                                System.IO.File.Copy(sourceFile, targetFileLib, true);
                                System.IO.File.Copy(sourceFile, localFilePath, true);
                                hasChanges |= sync;
                            }

                        }

                        catch (Exception ex)
                        {
                            // Each failure is logged twice: once tied to the sync process when an
                            // id is present, and once through the default log. Code 5700 marks the
                            // branch where both copies already existed.
                            if (syncProcessID.HasValue)
                            {
                                new DataExchangeWriteLog(syncProcessID.Value, null, true)
                                {
                                    ProcessName = "BrandSync" + brand.Descrizione,
                                    ErrorID = 5700,
                                    ErrorMessage = ex.Message
                                }.WriteLogEntry();
                            }

                            new DataExchangeWriteLog()
                            {
                                ProcessName = "BrandSync" + brand.Descrizione,
                                ErrorID = 5700,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }
                    }
                    else
                    {
                        try
                        {

                            // The lists are filled before copying, so a failed copy still leaves
                            // its paths recorded. The Upload copy runs first, and if it throws,
                            // the library copy is not attempted. Failures here use code 5701.
                            libFilesProcessed.Add(targetFileLib);
                            successfulFiles.Add(targetFileLib);
                            processedFiles.Add(localFilePath);
                            System.IO.File.Copy(sourceFile, localFilePath, true);
                            System.IO.File.Copy(sourceFile, targetFileLib, true);
                            hasChanges |= sync;
                        }
                        catch (Exception ex)
                        {
                            if (syncProcessID.HasValue)
                            {
                                new DataExchangeWriteLog(syncProcessID.Value, null, true)
                                {
                                    ProcessName = "BrandSync" + brand.Descrizione,
                                    ErrorID = 5701,
                                    ErrorMessage = ex.Message
                                }.WriteLogEntry();
                            }

                            new DataExchangeWriteLog()
                            {
                                ProcessName = "BrandSync" + brand.Descrizione,
                                ErrorID = 5701,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }
                    }
                }
            }
            // The result reports whether any copy pair completed.
            return hasChanges;
        }

        /// <summary>
        /// Copies source files that match the rows into the brand's library folder only, with no
        /// progress updates and no Upload copy. The target file is named after the product code,
        /// not after the source file.
        /// </summary>
        internal void CopyFilesIntoFolder(DataRow[] targetFiles, List<string> sourceFiles, ref List<string> libFilesProcessed, string sharedFolderPath, Brand brand, ref List<string> successfulFiles, Guid? syncProcessID)
        {
            foreach (DataRow objDataRow in targetFiles)
            {
                string internalProductCode = objDataRow.Field<string>("InternalProductCode");
                if (string.IsNullOrEmpty(internalProductCode))
                {
                    continue;
                }

                if (internalProductCode != "")
                {
                    // Keeps only the segment after the first slash, so "Schede_prodotto/ABC"
                    // becomes "ABC" and "Schede_prodotto/A/B" becomes "A".
                    if (internalProductCode.Contains(@"Schede_prodotto/"))
                    {
                        internalProductCode = internalProductCode.Split('/')[1];
                    }
                }
                // Same case-insensitive prefix rule as the other copy routine, where the first
                // matching source file in list order is used.
                string sourceFile = sourceFiles.FirstOrDefault(s => Path.GetFileName(s).ToLower().StartsWith(internalProductCode.ToLower()));
                if (!string.IsNullOrEmpty(sourceFile))
                {
                    if (!string.IsNullOrEmpty(internalProductCode))
                    {
                        // The target name is the code's file name, so a source "abc_v2.pdf"
                        // matched by code "ABC" is stored as ABC in the brand's library folder.
                        string localFilePath = Path.Combine(LibPath, sharedFolderPath, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(internalProductCode));
                        DirectoryInfo localFileDir = Directory.CreateDirectory(Path.GetDirectoryName(localFilePath));
                        // If the target exists, hashes decide whether it is replaced, and failures
                        // use code 5702. Otherwise the source is copied in, and failures use code
                        // 5703.
                        if (System.IO.File.Exists(localFilePath))
                        {
                            FileInfo fileLocalInfo = new FileInfo(localFilePath);
                            // Recorded as processed even when the hashes later match and nothing
                            // is copied.
                            libFilesProcessed.Add(localFilePath);
                            try
                            {
                                string localMD5, libMD5;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(fileLocalInfo.FullName))
                                    {
                                        localMD5 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }
                                fileLocalInfo = new FileInfo(sourceFile);
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(fileLocalInfo.FullName))
                                    {
                                        libMD5 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }
                                // The file is overwritten and reported as copied only when the
                                // contents differ.
                                if (!libMD5.Equals(localMD5))
                                {
                                    successfulFiles.Add(localFilePath);
                                    System.IO.File.Copy(sourceFile, localFilePath, true);
                                }
                            }

                            catch (Exception ex)
                            {
                                if (syncProcessID.HasValue)
                                {
                                    new DataExchangeWriteLog(syncProcessID.Value, null, true)
                                    {
                                        ProcessName = "BrandSync" + brand.Descrizione,
                                        ErrorID = 5702,
                                        ErrorMessage = ex.Message
                                    }.WriteLogEntry();
                                }

                                new DataExchangeWriteLog()
                                {
                                    ProcessName = "BrandSync" + brand.Descrizione,
                                    ErrorID = 5702,
                                    ErrorMessage = ex.Message
                                }.WriteLogEntry();
                            }

                        }
                        else
                        {
                            try
                            {
                                // Both lists are filled before the copy runs, so a failed copy
                                // still appears in them.
                                libFilesProcessed.Add(localFilePath);
                                successfulFiles.Add(localFilePath);
                                System.IO.File.Copy(sourceFile, localFilePath, true);
                            }

                            catch (Exception ex)
                            {
                                if (syncProcessID.HasValue)
                                {
                                    new DataExchangeWriteLog(syncProcessID.Value, null, true)
                                    {
                                        ProcessName = "BrandSync" + brand.Descrizione,
                                        ErrorID = 5703,
                                        ErrorMessage = ex.Message
                                    }.WriteLogEntry();
                                }

                                new DataExchangeWriteLog()
                                {
                                    ProcessName = "BrandSync" + brand.Descrizione,
                                    ErrorID = 5703,
                                    ErrorMessage = ex.Message
                                }.WriteLogEntry();
                            }
                        }
                    }
                }
            }
        }
        #endregion

    }
}
