/*
 * Keeps a brand's file library in step with the files stored under the brand's private attachment
 * folder. DownloadLibraryFiles fetches the files named by URI in a table into that folder.
 * SyncLibrary scans the folder and groups the files by extension. For each recognised extension it
 * refreshes one library folder under IQuoteContext.LibPath through CopyChangedFiles,
 * UpdateExistingFiles or CopyFilesFromRows, which copy new or content-changed files, and then
 * archives the changed paths. The ExistingFiles and ChangedFiles lists are shared across groups
 * and filled by reference, and copy errors are logged per row so the loop carries on.
 */
using DevExpress.Web.Internal;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.SqlServer.SqlGen;
using System.Data.SqlClient;
using System.Diagnostics.Eventing.Reader;
using System.Drawing.Drawing2D;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Transactions;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;

namespace ArticleImport
{
    internal partial class ArticleConnectionController : DataExchangeBaseController
    {
        /// <summary>
        /// Downloads the library files listed in the table into the brand's documents folder
        /// </summary>
        /// <param name="LibraryFiles">Rows holding the file addresses</param>
        /// <param name="Brand">Brand Object</param>
        /// <param name="IQ">IQuote Web Context Object</param>
        internal void DownloadLibraryFiles(DataTable LibraryFiles, Brand Brand, IQuoteContext IQ)
        {
            // Any failure, whether a bad URI, a network error or a write error, ends the whole
            // loop and is logged once with error 5163; files already downloaded stay on disk.
            try
            {


                // The target is the brand's documents subfolder inside the private attachment
                // area, under the brand type's description and the brand's own library folder.
                string YamlLibraryFolderPath = Path.Combine(
                IQ.PrivateAttachmentPath, AttachmentLibraryTypeEnum.Brand.Description(),
                Brand.LibraryFolder, AttachmentConstants.StorageDocumentsFolder);

                // CreateDirectory also creates missing parent folders and does nothing if the
                // folder already exists, so repeated imports can reuse the same folder.
                DirectoryInfo diY = Directory.CreateDirectory(YamlLibraryFolderPath);

                foreach (DataRow item in LibraryFiles.Rows)
                {

                    // Rows with a null or empty "_uri" are skipped rather than treated as errors.
                    if (!string.IsNullOrEmpty(item.Field<string>("_uri")))
                    {

                        // The local file name comes from the whole URI passed through
                        // GetSafeFileName, so two rows with the same URI write to the same file.
                        string YamlDestinationPath = Path.Combine(YamlLibraryFolderPath, CustomerLogger.GetSafeFileName(item.Field<string>("_uri")));

                        // DownloadFile blocks until the file is written and overwrites an existing
                        // file of the same name.
                        using (WebClient wc = new WebClient()) { wc.DownloadFile(item.Field<string>("_uri"), YamlDestinationPath); }

                    }
                }

            }
            catch (Exception ex)
            {

                new DataExchangeWriteLog()
                {
                    ProcessName = EXConstants.YamlDocImportProcessName,
                    ErrorID = 5163,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Synchronises the brand's library files with the library folders, one file type at a time
        /// </summary>
        /// <param name="LibraryData">Data set holding the library rows</param>
        /// <param name="Brand">Brand Object</param>
        /// <param name="ThreadID">Thread running the import</param>
        /// <param name="IQ">IQuote Web Context Object</param>
        internal void SyncLibrary(DataSet LibraryData, Brand Brand, Guid? ThreadID, IQuoteContext IQ)
        {
            // Root of the brand's attachment library; it is both the search root and the prefix
            // that is cut off to get relative folders below.
            string BrandLibraryPath = Path.Combine(IQ.PrivateAttachmentPath, AttachmentLibraryTypeEnum.Brand.Description(), Brand.LibraryFolder);

            // Recurses through every subfolder of the brand library, so files in nested folders
            // are included.
            List<string> SourceFiles = Directory.GetFiles(BrandLibraryPath, StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
            // Drops paths that the shared StartsWithPrefix predicate accepts before grouping.
            SourceFiles.RemoveAll(DelegateCache.Instance.StartsWithPrefix);

            // Files are grouped by the UpperExtension key, one group per key, in the order each
            // key first appears.
            IEnumerable<IGrouping<string, string>> FileGroups = SourceFiles.GroupBy<string, string>(DelegateCache.Instance.UpperExtension);

            // These three lists are declared outside the group loop, so their contents carry over
            // from one extension group to the next.
            List<string> LibraryFiles = new List<string>();
            List<string> ExistingFiles = new List<string>();
            List<string> ChangedFiles = new List<string>();

            foreach (IGrouping<string, string> FileGroup in FileGroups)
            {
                // UpdatedFiles is recreated for each group, so CleanUpExchangeFiles only sees
                // entries added for the current group.
                List<string> UpdatedFiles = new List<string>();
                string GroupKey = FileGroup.Key.ToUpper();

                // Each branch handles one configured extension. A group whose key matches none of
                // them does no copying but still reaches CleanUpExchangeFiles.
                if (GroupKey == StringTable.GetParameterName(1017484))
                {
                    try
                    {
                        // If the library folder cannot be listed (for example, because it does not
                        // exist yet), the error is ignored and LibraryFiles keeps whatever it held
                        // from an earlier group, or stays empty.
                        LibraryFiles = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(5945), Brand.LibraryFolder.Replace('/', '\\')),
                                                          StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch
                    {
                    }

                    // The relative folder is taken from the group's first file by removing
                    // BrandLibraryPath and its separator. For "C:\\Lib\\Brand\\Sub\\a.x" with root
                    // "C:\\Lib\\Brand" this gives "Sub".
                    string RelativeFolder = Path.GetDirectoryName(FileGroup.First().Substring(BrandLibraryPath.Length + 1));
                    List<string> DistinctFiles = FileGroup.Distinct().ToList();

                    // Distinct removes repeated paths, so the progress step inside
                    // CopyChangedFiles is based on unique source files.
                    CopyChangedFiles(LibraryData.Tables[0], DistinctFiles, ref ExistingFiles, StringTable.GetParameterName(5945), RelativeFolder, Brand, ref ChangedFiles, ref UpdatedFiles, ThreadID);

                    // The archive name is the current UTC time, formatted with a configured
                    // pattern, plus a configured separator and the brand description.
                    ArchiveFiles(ChangedFiles, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(993666) + Brand.Descrizione);
                    // The batch log is written from the same ChangedFiles list that was just
                    // archived.
                    WriteBatchLogs(ChangedFiles, 1);
                }
                else if (GroupKey == StringTable.GetParameterName(1017493))
                {
                    try
                    {
                        LibraryFiles = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, AttachmentConstants.StorageDocumentsFolder, Brand.LibraryFolder.Replace('/', '\\')),
                                                          StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch
                    {
                    }

                    // The extra row is added to the caller's table before UpdateExistingFiles runs
                    // and stays in the DataSet afterwards, so later groups also see it.
                    DataRow NewRow = LibraryData.Tables[0].NewRow();
                    NewRow["_uri"] = StringTable.GetParameterName(948457);
                    LibraryData.Tables[0].Rows.Add(NewRow);

                    // Unlike the first branch, the full group is passed without Distinct.
                    UpdateExistingFiles(LibraryData.Tables[0], FileGroup.ToList(), ref ExistingFiles, AttachmentConstants.StorageDocumentsFolder, Brand, ref ChangedFiles, ThreadID);

                    ArchiveFiles(ChangedFiles, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(993645) + Brand.Descrizione);
                }
                else if (GroupKey == StringTable.GetParameterName(1017511))
                {
                    try
                    {
                        LibraryFiles = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(20237), Brand.LibraryFolder.Replace('/', '\\')),
                                                          StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch
                    {
                    }

                    // This group copies into a third library subfolder through CopyFilesFromRows.
                    CopyFilesFromRows(LibraryData.Tables[0], FileGroup.ToList(), ref ExistingFiles, StringTable.GetParameterName(20237), Brand, ref ChangedFiles, ThreadID);

                    ArchiveFiles(ChangedFiles, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(1017585) + Brand.Descrizione);
                }

                // Receives the library listing together with the files recorded as existing and as
                // updated.
                CleanUpExchangeFiles(LibraryFiles, ExistingFiles, UpdatedFiles, ThreadID);
            }
        }

        /// <summary>
        /// Copies the brand files named in the table into the library when they are new or their content changed
        /// </summary>
        /// <returns>True when at least one file was copied or changed</returns>
        internal bool CopyChangedFiles(DataTable LibraryTable, List<string> SourceFiles, ref List<string> ExistingFiles, string LibrarySubFolder, string RelativeFolder, Brand Brand, ref List<string> ChangedFiles, ref List<string> UpdatedFiles, Guid? ThreadID)
        {
            bool FilesChanged = false;
            // The zero guard avoids dividing by zero. For example, 4 source files give a step of
            // 25, and an empty list gives 100.
            double ProgressStep = 100.0 / (SourceFiles.Count == 0 ? 1 : SourceFiles.Count);

            ThreadManagerController.SetStatus(ThreadID, StringTable.GetParameterName(994045));

            // Progress moves once for each table row that finds a source file, so the total
            // reaches 100 only when the matched rows equal the number of source files.
            foreach (DataRow row in LibraryTable.Rows)
            {
                ContainsTextMatcher matcher = new ContainsTextMatcher();
                // The row's search text comes from a column whose name is held in StringTable;
                // rows without it are skipped.
                matcher.SearchText = row.Field<string>(StringTable.GetParameterName(1055154));

                if (string.IsNullOrEmpty(matcher.SearchText))
                    continue;

                // Takes the first source file the matcher accepts, so if several would match, the
                // order of SourceFiles decides which one is used.
                string SourceFile = SourceFiles.FirstOrDefault(matcher.ContainsText);

                if (string.IsNullOrEmpty(SourceFile))
                    continue;

                // BrandFile and TargetFile share one folder: BrandFile takes its name from the
                // row's search text, TargetFile from the matched source file.
                string LibraryFolder = Path.Combine(IQuoteContext.LibPath, LibrarySubFolder, Brand.LibraryFolder.Replace('/', '\\'));
                string BrandFile = Path.Combine(LibraryFolder, Path.GetFileName(matcher.SearchText));
                string TargetFile = Path.Combine(LibraryFolder, Path.GetFileName(SourceFile));

                Directory.CreateDirectory(Path.GetDirectoryName(BrandFile));

                // Progress is counted before the extension check, so rows skipped below still
                // advance it.
                ThreadManagerController.IncrementMainProgress(ThreadID, ProgressStep);

                // Only files with a non-empty base name and the configured extension (compared
                // case-insensitively) are copied.
                if (Path.GetFileNameWithoutExtension(BrandFile) == "" ||
                    !Path.GetExtension(BrandFile).Equals(StringTable.GetParameterName(927023), StringComparison.OrdinalIgnoreCase))
                    continue;

                // When both files exist, they are compared by content; otherwise the source is
                // copied to both paths.
                if (BothFilesExist(BrandFile, TargetFile))
                {
                    ExistingFiles.Add(TargetFile);
                    UpdatedFiles.Add(BrandFile);

                    try
                    {
                        string BrandHash;
                        string SourceHash;

                        // The same MD5 instance hashes both streams one after the other; each
                        // stream is closed before the next is opened.
                        using (MD5 md5 = MD5.Create())
                        {
                            using (FileStream stream = File.OpenRead(new FileInfo(BrandFile).FullName))
                            {
                                // The hex text has the same StringTable fragment removed in both
                                // hashes, so the comparison below is like for like.
                                BrandHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                            }

                            using (FileStream stream = File.OpenRead(new FileInfo(SourceFile).FullName))
                            {
                                SourceHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                            }
                        }

                        // The source is compared with BrandFile, not with TargetFile; when they
                        // differ, both paths are overwritten.
                        if (!SourceHash.Equals(BrandHash))
                        {
                            // A target already in ChangedFiles, from an earlier row or an earlier
                            // group, is not copied again, but the result still reports a change.
                            if (!ChangedFiles.Contains(TargetFile))
                            {
                                ChangedFiles.Add(TargetFile);
                                File.Copy(SourceFile, TargetFile, true);
                                File.Copy(SourceFile, BrandFile, true);
                            }
                            // FilesChanged is set whenever the content differs, even if the copy
                            // was skipped by the check above.
                            FilesChanged = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is written to the thread's own log only when a thread id is
                        // given, and to the general log in every case.
                        if (ThreadID.HasValue)
                        {
                            new DataExchangeWriteLog(ThreadID, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(994094) + Brand.Descrizione,
                                ErrorID = 6039,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }

                        // This general entry is written even when the thread log entry above was
                        // also written.
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(994094) + Brand.Descrizione,
                            ErrorID = 6039,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
                else
                {
                    try
                    {
                        // The target is recorded as existing before the copy, so it stays listed
                        // even if the copy then fails.
                        ExistingFiles.Add(TargetFile);

                        // BrandFile is written before TargetFile; if the second copy fails, only
                        // the brand file has the new content.
                        if (!ChangedFiles.Contains(TargetFile))
                        {
                            ChangedFiles.Add(TargetFile);
                            UpdatedFiles.Add(BrandFile);
                            File.Copy(SourceFile, BrandFile, true);
                            File.Copy(SourceFile, TargetFile, true);
                        }
                        // Set even when the target was already in ChangedFiles and nothing was
                        // copied for this row.
                        FilesChanged = true;
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID.HasValue)
                        {
                            new DataExchangeWriteLog(ThreadID, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(994094) + Brand.Descrizione,
                                ErrorID = 6040,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(994094) + Brand.Descrizione,
                            ErrorID = 6040,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
            }

            return FilesChanged;
        }

        /// <summary>
        /// Copies the files named in the table into the library folder when they are missing or their content changed
        /// </summary>
        private void UpdateExistingFiles(DataTable LibraryTable, List<string> SourceFiles, ref List<string> ExistingFiles, string LibrarySubFolder, Brand Brand, ref List<string> ChangedFiles, Guid? ThreadID)
        {
            // Processes every row, including the one SyncLibrary appends just before the call.
            foreach (DataRow row in LibraryTable.Rows)
            {
                FileNameMatcher matcher = new FileNameMatcher();
                // The row's "_uri" goes through the same GetSafeFileName used for downloads, so it
                // matches the names DownloadLibraryFiles wrote.
                matcher.FileNameToMatch = CustomerLogger.GetSafeFileName(row.Field<string>("_uri"));

                string SourceFile = SourceFiles.FirstOrDefault(matcher.MatchesFileName);

                // Both checks are needed: rows without a matching source file and rows with an
                // empty safe name are skipped.
                if (string.IsNullOrEmpty(SourceFile) || string.IsNullOrEmpty(matcher.FileNameToMatch))
                    continue;

                // The target keeps only the file-name part of the safe name, placed in the brand's
                // folder under the given library subfolder.
                string TargetFile = Path.Combine(IQuoteContext.LibPath, LibrarySubFolder, Brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(matcher.FileNameToMatch));
                Directory.CreateDirectory(Path.GetDirectoryName(TargetFile));

                // An existing target is overwritten only when its content differs from the source.
                if (File.Exists(TargetFile))
                {
                    ExistingFiles.Add(TargetFile);

                    try
                    {
                        string TargetHash;
                        string SourceHash;

                        using (MD5 md5 = MD5.Create())
                        {
                            // The target is hashed first, then the source, using the same MD5
                            // instance; each stream is closed after hashing.
                            using (FileStream stream = File.OpenRead(new FileInfo(TargetFile).FullName))
                            {
                                TargetHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                            }

                            using (FileStream stream = File.OpenRead(new FileInfo(SourceFile).FullName))
                            {
                                SourceHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                            }
                        }

                        // Equal hashes leave the target untouched and out of ChangedFiles.
                        if (!SourceHash.Equals(TargetHash))
                        {
                            // There is no Contains check here, so the same target can appear more
                            // than once in ChangedFiles.
                            ChangedFiles.Add(TargetFile);
                            File.Copy(SourceFile, TargetFile, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID.HasValue)
                        {
                            new DataExchangeWriteLog(ThreadID, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(993964) + Brand.Descrizione,
                                ErrorID = 6041,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(993964) + Brand.Descrizione,
                            ErrorID = 6041,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
                else
                {
                    // A missing target is always treated as a change.
                    try
                    {
                        // Both lists are updated before the copy, so a failed copy still leaves
                        // the target listed as existing and changed.
                        ExistingFiles.Add(TargetFile);
                        ChangedFiles.Add(TargetFile);
                        File.Copy(SourceFile, TargetFile, true);
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID.HasValue)
                        {
                            new DataExchangeWriteLog(ThreadID, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(993964) + Brand.Descrizione,
                                ErrorID = 6042,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(993964) + Brand.Descrizione,
                            ErrorID = 6042,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
            }
        }
    }

}
