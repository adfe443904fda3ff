/*
 * Copies source files into brand-specific folders under IQuoteContext.LibPath, and .xlsx files
 * also into a parallel ExcelFiles tree, writing a file when its destination is missing or when a
 * size, timestamp or MD5 comparison shows a difference. Callers pass ref lists that the copy
 * methods append to: listTo collects each destination considered, and filesMd5 and
 * filesAttExcelMd5 collect destinations that a copy was attempted for. Each per-file loop first
 * reports a status label and then per-file progress to ThreadManagerController, keyed by idServer.
 * Copy failures are caught per file and written to DataExchangeWriteLog, so one bad file does not
 * stop the loop. Two helpers list attachment files and keep only the newest "attachments" file in
 * a folder tree.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Returns a new map of four pairs, each key mapped to the same string. All three branches
        /// add the same entries, so the result does not depend on the brand's parent, although a
        /// non-null Parent still has its Descrizione read.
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
        /// Procedura di copia dei files sul server specificato
        /// </summary>
        /// <param name="listFrom">Elenco dei files da trasferire</param>
        /// <param name="listTo">Elenco dei files trasferiti</param>
        internal void CopyChangedFilesWithHashCheck(List<string> listFrom, ref List<string> listTo, bool CreateBrand,
            string BrandPath, Brand brand
            , IQuoteContext db, ref List<string> filesMd5, Guid? idServer)
        {
            bool ret = true;
            // The division is on integers before the result becomes a double, so 3 files give 33
            // per step and a total of 99. An empty list is treated as 1, which avoids an integer
            // divide-by-zero and gives 100.
            double percentual = (100 / (listFrom.Count == 0 ? 1 : listFrom.Count));
            ThreadManagerController.SetStatus(idServer, "Folder_Files");


            bool updated = false;

            foreach (var item in listFrom)
            {
                string sourceFile = item; // Files to copy.
                // Category is the name of the source file's immediate folder, e.g.
                // "C:\src\Valves\a.pdf" gives "Valves". It becomes the destination subfolder as
                // is, or is replaced by GetLanguageDescription's result when CreateBrand is true.
                string Category = Path.GetFileName(Path.GetDirectoryName(sourceFile));
                // Layout is LibPath\BrandPath\LibraryFolder\category\file name, with forward
                // slashes in LibraryFolder turned into backslashes, e.g. "x/y" becomes "x\y".
                string DestinationFile = Path.Combine(IQuoteContext.LibPath, BrandPath, brand.LibraryFolder.Replace('/', '\\'), (CreateBrand) ? GetLanguageDescription(Category, db) : Category, Path.GetFileName(sourceFile)); // Destination Files.

                //Creazione del folder di destinazione
                DirectoryInfo dirInfo = Directory.CreateDirectory(Path.GetDirectoryName(DestinationFile));

                // Progress advances before any copy, so a file whose copy fails still counts
                // toward the total.
                ThreadManagerController.IncrementMainProgress(idServer, percentual);
                if (File.Exists(DestinationFile))
                {
                    var fileInfo = new System.IO.FileInfo(DestinationFile);
                    // The destination is added to listTo whether or not a copy follows, and
                    // whether or not that copy succeeds.
                    listTo.Add(DestinationFile);

                    try
                    {
                        System.IO.FileInfo classfileInfo = new System.IO.FileInfo(sourceFile);
                        // Cheap check first: a different size or a different UTC last-write time
                        // triggers a copy without any hashing.
                        if (!fileInfo.Length.Equals(classfileInfo.Length) || !fileInfo.LastWriteTimeUtc.Equals(classfileInfo.LastWriteTimeUtc))
                        {
                            // filesMd5 receives the path before File.Copy runs, so the entry
                            // remains even if the copy throws.
                            filesMd5.Add(DestinationFile);
                            File.Copy(sourceFile, DestinationFile, true);
                            updated = ret;

                        }
                        else
                        {
                            // When size and time match, the full MD5 digests of both files are
                            // compared, each as 32 uppercase hex characters once BitConverter's
                            // dashes are removed. Content that differs despite equal size and
                            // timestamp is still copied.
                            string md51 = "";
                            using (var md5z = MD5.Create())
                            {
                                using (var stream = System.IO.File.OpenRead(fileInfo.FullName))
                                {
                                    md51 = BitConverter.ToString(md5z.ComputeHash(stream)).Replace("-", "");

                                }
                            }
                            string md52 = "";
                            using (var md5z = MD5.Create())
                            {
                                using (var stream = System.IO.File.OpenRead(classfileInfo.FullName))
                                {
                                    md52 = BitConverter.ToString(md5z.ComputeHash(stream)).Replace("-", "");

                                }
                            }

                            if (!md52.Equals(md51))
                            {
                                filesMd5.Add(DestinationFile);
                                File.Copy(sourceFile, DestinationFile, true);
                                updated = ret;

                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        // With idServer set, each failure is logged twice, to the server-bound log
                        // and to the default log; without a server only the default entry is
                        // written. 4314 marks the existing-file path and 4315 the new-file path.
                        if (idServer != null)
                        {
                            new DataExchangeWriteLog(idServer, null, true)
                            {
                                ProcessName = "Copia file --> " + brand.Descrizione,
                                ErrorID = 4314,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();

                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = "Copia file --> " + brand.Descrizione,
                            ErrorID = 4314,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
                else
                {
                    try
                    {
                        // For a missing destination, both lists receive the path before the copy.
                        // The overwrite flag covers a file that appears between the existence
                        // check and the copy.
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
                                ErrorID = 4315,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();

                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = "Copia file --> " + brand.Descrizione,
                            ErrorID = 4315,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
            }
        }

        /// <summary>
        /// Flat variant: files land directly in the brand's library folder with no category
        /// subfolder, so same-named sources from different folders share one destination. Existing
        /// destinations are passed to ConvertImageIfChanged, and only missing ones are copied here.
        /// </summary>
        internal virtual void CopyLibraryFiles(List<string> listFrom, ref List<string> listTo,
            string BrandPath, Brand brand, ref List<string> filesMd5, Guid? idServer)
        {
            bool ret = true;
            // Same integer division as above, e.g. 7 files give 14 per step.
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

                    // The OR-assignment keeps updated true once any earlier file has set it.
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
                        // 4317 marks a failed copy to a new destination in this method.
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

        /// <summary>
        /// Writes each .xlsx source to two places, the brand library folder and an ExcelFiles tree.
        /// Returns true when at least one file's copy sequence ran to the end without throwing.
        /// </summary>
        internal bool CopyLibraryFilesToTwoTargets(List<string> listFrom, ref List<string> listTo,
          string MainPath, string BrandPath, Brand brand, ref List<string> filesAttExcelMd5, ref List<string> filesMd5, Guid? idServer)
        {
            bool ret = true;
            double percentual = (100 / (listFrom.Count == 0 ? 1 : listFrom.Count));
            ThreadManagerController.SetStatus(idServer, "Folder_Exchange");


            bool updated = false;

            foreach (var item in listFrom)
            {
                string sourceFile = item; // Files to copy.
                string fileName = Path.GetFileName(sourceFile);
                string DestinationFile = Path.Combine(IQuoteContext.LibPath, BrandPath, brand.LibraryFolder.Replace('/', '\\'), fileName); // Destination Files.
                string DestinationFileExcel = "";
                // With no parent, or a parent whose description is not "BP" (compared
                // case-insensitively through ToUpper), the Excel subfolder is the brand's
                // LibraryFolder; under a "BP" parent it is the brand's own Descrizione.
                if (brand.Parent == null || (brand.Parent != null && !brand.Parent.Descrizione.ToUpper().Equals("BP")))
                {
                    // The ExcelFiles root sits two folder levels above LibPath:
                    // "D:\Site\Lib\Files" gives "D:\Site", then "D:\Site\ExcelFiles\MainPath\...".
                    DestinationFileExcel = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "ExcelFiles", MainPath, brand.LibraryFolder.Replace('/', '\\'), fileName);
                }
                else
                {
                    DestinationFileExcel = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "ExcelFiles", MainPath, brand.Descrizione, fileName);
                }

                //Creazione del folder di destinazione
                Directory.CreateDirectory(Path.GetDirectoryName(DestinationFileExcel));
                // Both folders are created before the extension filter, so non-xlsx sources still
                // create directories and advance progress.
                Directory.CreateDirectory(Path.GetDirectoryName(DestinationFile));

                ThreadManagerController.IncrementMainProgress(idServer, percentual);

                // A file named ".xlsx" has an empty base name and is skipped.
                if (Path.GetFileNameWithoutExtension(DestinationFileExcel) != "")
                {
                    // Only .xlsx, in any letter case, goes on to be copied; other extensions are
                    // passed over without a log entry.
                    if (Path.GetExtension(DestinationFileExcel).Equals(".XLSX", StringComparison.OrdinalIgnoreCase))
                    {
                        // Contents are compared only when both copies exist; if either one is
                        // missing, both are rewritten in the branch below.
                        if (BothFilesExist(DestinationFileExcel, DestinationFile))
                        {
                            // The ExcelFiles copy is the reference for the hash. A change made
                            // only to the library copy is not detected while the Excel copy still
                            // matches the source.
                            var fileInfo = new System.IO.FileInfo(DestinationFileExcel);

                            listTo.Add(DestinationFile);
                            // The Excel path is recorded even when contents match, whereas
                            // filesMd5 gets the library path only when a copy happens.
                            filesAttExcelMd5.Add(DestinationFileExcel);

                            try
                            {
                                string md51 = "";
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = System.IO.File.OpenRead(fileInfo.FullName))
                                    {
                                        md51 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");

                                    }
                                }

                                System.IO.FileInfo classfileInfo = new System.IO.FileInfo(sourceFile);

                                string md52 = "";
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = System.IO.File.OpenRead(classfileInfo.FullName))
                                    {
                                        md52 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");

                                    }
                                }


                                if (!md52.Equals(md51))
                                {


                                    // The library copy is written before the Excel copy. If the
                                    // Excel copy throws, the library file is already replaced, but
                                    // this file does not set updated.
                                    filesMd5.Add(DestinationFile);
                                    File.Copy(sourceFile, DestinationFile, true);
                                    File.Copy(sourceFile, DestinationFileExcel, true);
                                    updated = ret;
                                }

                            }
                            catch (Exception ex)
                            {
                                // 4318 marks a failure while hashing or copying existing pairs,
                                // and 4319 a failure while writing missing ones.
                                if (idServer != null)
                                {
                                    new DataExchangeWriteLog(idServer, null, true)
                                    {
                                        ProcessName = "Copia file --> " + brand.Descrizione,
                                        ErrorID = 4318,
                                        ErrorMessage = ex.Message
                                    }.WriteLogEntry();

                                }

                                new DataExchangeWriteLog()
                                {
                                    ProcessName = "Copia file --> " + brand.Descrizione,
                                    ErrorID = 4318,
                                    ErrorMessage = ex.Message
                                }.WriteLogEntry();
                            }
                        }
                        else
                        {
                            try
                            {
                                // All three lists get entries before any copy; here the Excel copy
                                // runs first.
                                listTo.Add(DestinationFile);
                                filesMd5.Add(DestinationFile);
                                filesAttExcelMd5.Add(DestinationFileExcel);
                                File.Copy(sourceFile, DestinationFileExcel, true); // Copy from one location to another.
                                File.Copy(sourceFile, DestinationFile, true);
                                updated = ret;

                            }
                            catch (Exception ex)
                            {
                                if (idServer != null)
                                {
                                    new DataExchangeWriteLog(idServer, null, true)
                                    {
                                        ProcessName = "Copia file --> " + brand.Descrizione,
                                        ErrorID = 4319,
                                        ErrorMessage = ex.Message
                                    }.WriteLogEntry();

                                }

                                new DataExchangeWriteLog()
                                {
                                    ProcessName = "Copia file --> " + brand.Descrizione,
                                    ErrorID = 4319,
                                    ErrorMessage = ex.Message
                                }.WriteLogEntry();
                            }
                        }
                    }
                }

            }

            return updated;

        }
        /// <summary>
        /// Blobname is opened with File.OpenRead, so it must be a readable local path; PathFile is
        /// the destination. Returns true only when a File.Copy completed.
        /// </summary>
        private bool CopyFileIfChanged(string Blobname, string PathFile, Guid? idServer)
        {
            bool ret = true;
            bool updated = false;
            // The destination folder is created up front whenever a non-blank target is given.
            if (!string.IsNullOrWhiteSpace(PathFile))
            { 
                DirectoryInfo dirInfo = Directory.CreateDirectory(Path.GetDirectoryName(PathFile));
            }

            // An existing destination is compared by MD5 digest; otherwise the file is copied
            // unconditionally in the else branch.
            if (!string.IsNullOrWhiteSpace(PathFile) && File.Exists(PathFile))
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(PathFile);
                try
                {
                    string myhash = "";
                    using (var md5 = MD5.Create())
                    {
                        using (var stream = System.IO.File.OpenRead(fileInfo.FullName))
                        {
                            myhash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                        }

                    }


                    string hash = "";
                    using (var md5 = MD5.Create())
                    {
                        using (var stream = System.IO.File.OpenRead(Blobname))
                        {
                            hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                        }
                    }

                    // Equal digests mean no copy, and the method returns false.
                    if (!hash.Equals(myhash))
                    {
                        File.Copy(Blobname, PathFile, true);
                        updated = updated | ret;
                    }


                }
                catch (Exception ex)
                {
                    // 4322 marks a failure in the compare-and-copy path, and 4323 a failure in the
                    // direct-copy path.
                    if (idServer != null)
                    {
                        new DataExchangeWriteLog(idServer, null, true)
                        {
                            ProcessName = "Upload su Blob --> " + Blobname,
                            ErrorID = 4322,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();

                    }

                    new DataExchangeWriteLog()
                    {
                        ProcessName = "Upload su Blob --> " + Blobname,
                        ErrorID = 4322,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                    
                }
            }
            else
            {
                try
                {
                    // A null or empty PathFile skips the folder step and makes File.Copy throw.
                    // That exception is logged under 4323 and false is returned.
                    if (!string.IsNullOrEmpty(PathFile))
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(PathFile)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(PathFile));
                        }
                        
                    }
                    File.Copy(Blobname, PathFile, true); // Copy from one location to another.
                    updated = updated | ret;

                }
                catch (Exception ex)
                {
                    if (idServer != null)
                    {
                        new DataExchangeWriteLog(idServer, null, true)
                        {
                            ProcessName = "Upload su Blob --> " + Blobname,
                            ErrorID = 4323,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();

                    }
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "Upload su Blob --> " + Blobname,
                        ErrorID = 4323,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                    
                }
            }
            return updated;
        }


        /// <summary>
        /// Recursively lists files matching searchPattern under
        /// PrivateAttachmentPath\attachments\LibraryFolder, with slashes converted. There is no
        /// catch here, so a missing folder's exception reaches the caller.
        /// </summary>
        private List<string> GetLibraryFiles(IQuoteContext db, Brand brand, string searchPattern)
        {

            var attachments = Directory.GetFiles(Path.Combine(db.PrivateAttachmentPath, "attachments", brand.LibraryFolder.Replace('/', '\\'))
                , searchPattern, SearchOption.AllDirectories).ToList();

            return attachments;

        }

        /// <summary>
        /// restituisce l'ultimo attachment
        /// </summary>
        private string GetLatestFileAndPruneOld(string folderPath, Guid? idServer, string ProcessName)
        {
            // The pattern also matches names like "attachments.old.zip". The Where keeps only
            // names whose part before the last extension is exactly "attachments"
            // (case-sensitive), so "attachments.zip" is kept and "attachments.old.zip" dropped.
            // Results are ordered newest LastWriteTime first.
            var attachmentsFile = Directory.GetFiles(folderPath, "attachments.*", SearchOption.AllDirectories).Where(file => Path.GetFileNameWithoutExtension(file) == "attachments").OrderByDescending(f => new FileInfo(f).LastWriteTime).ToList();

            // With no match the method returns null and deletes nothing.
            if (attachmentsFile.Count == 0)
            {
                return null;
            }
            else
            {
                // Starting at 1 keeps index 0, the newest file; every older match anywhere under
                // folderPath is deleted.
                int i = 1;
                while (i < attachmentsFile.Count)
                {
                    try
                    {
                        File.Delete(attachmentsFile[i]);
                    }
                    catch (Exception ex)
                    {

                        // A failed delete is logged with its path and no ErrorID, and the loop
                        // moves on to the next file.
                        string message = "Cancella attachment: " + attachmentsFile[i] + " - Err: " + ex.Message;

                        if (idServer != null)
                        {
                            new DataExchangeWriteLog(idServer, null, true)
                            {
                                ProcessName = ProcessName,
                                ErrorMessage = message
                            }.WriteLogEntry();

                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = ProcessName,
                            ErrorMessage = message
                        }.WriteLogEntry();

                    }
                    i++;
                }
                // The newest file is returned even if some older ones could not be deleted.
                return attachmentsFile[0];
            }

        }

        /// <summary>
        /// The non-short-circuit operator runs both File.Exists checks every time; the result is
        /// the same as with &amp;&amp;.
        /// </summary>
        internal bool BothFilesExist(string LocalFile, string ExchangeFile)
        {
            return File.Exists(LocalFile) & File.Exists(ExchangeFile);
        }

    }
}
