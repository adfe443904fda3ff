/*
 * Synchronizes a brand's library files from its private attachment folder into the library tree
 * under IQuoteContext.LibPath. ImportLibraryFiles scans the brand's folder and groups the files by
 * upper-cased extension. It sends each recognized group to one importer (CopyChangedFiles,
 * ImportFilesByChecksum, ImportBrandMedia or ImportMediaRows), then archives the touched paths and
 * cleans up. DeleteLib and filistPath are shared across all groups and grow as each importer adds
 * to them; DeleteLib later feeds DeleteUnlistedFiles for the library sections that no group
 * covered. The LibPath field must be set first, because CopyChangedFiles builds its target paths
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.Controllers;
using System.Security.Cryptography;

namespace velsaVex.DataExchange.iQuoteFile
{
    using ArticleImport;

    public partial class ImportFromiQuoteFile : DataExchangeBaseController
    {
        /// <summary>
        /// Paths are resolved under _context.PrivateAttachmentPath and cliente.LibraryFolder. Any
        /// failure while listing a destination folder is logged under SessionID, and the method
        /// carries on.
        /// </summary>
        internal void ImportLibraryFiles(DataTable UploadLibrary, DataTable DeleteLibrary, Brand cliente, Guid? SessionID, IQuoteContext _context)
        {
            string dbpath = IQuoteContext.LibPath;
            // Sets the instance field that CopyChangedFiles reads, so this assignment has to come
            // before the loop below.
            LibPath = IQuoteContext.LibPath;

            string qualitybasepath = Path.Combine(_context.PrivateAttachmentPath, StringTable.GetParameterName(986181), cliente.LibraryFolder);

            // Lists every file in all subfolders. This call sits outside any try, so if the brand
            // folder is missing the exception leaves the method.
            List<string> libraryFiles = Directory.GetFiles(qualitybasepath, StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();

            // Drops every file whose full path contains the info folder name, so those files never
            // reach any importer.
            var removedFromAnotherLibrary = libraryFiles.RemoveAll(q => q.Contains(CommonValues.INFO_FOLDER_NAME));

            // Grouping by upper-cased extension makes ".jpg" and ".JPG" land in the same group.
            // Files with no extension form a group whose key is the empty string.
            var temp = libraryFiles.GroupBy(s => Path.GetExtension(s).ToUpper());

            // filist2 is reassigned only when a group matches a branch. For an unmatched key,
            // CleanUpExchangeFiles receives whatever list the previous matched group left here.
            List<string> filist2 = new List<string>();
            // DeleteLib and filistPath are never reset between groups, so each ArchiveFiles call
            // receives the paths from every group handled so far.
            List<string> DeleteLib = new List<string>();
            List<string> filistPath = new List<string>();


            foreach (var gruppo in temp)
            {
                // Created fresh for each group and handed to CopyChangedFiles as its DeleteLib
                // argument, then to CleanUpExchangeFiles.
                List<string> ChangelogNew = new List<string>();
                string key = gruppo.Key.ToUpper();
                if (key == StringTable.GetParameterName(1017484))
                {
                    try
                    {
                        // Snapshot of the files already in this section of the library; it is only
                        // passed on to CleanUpExchangeFiles at the end of the iteration.
                        filist2 = Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(5945), cliente.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch (Exception ex)
                    {

                        new DataExchangeWriteLog(SessionID, null, false)
                        {
                            ProcessName = StringTable.GetParameterName(1035401),
                            ErrorMessage = ex.Message,

                        }.WriteLogEntry();
                    }
                    string pathfirstfolderlevelofgrouping = gruppo.Select(s => s).First();
                    // Strips the base path and its separator, then keeps the folder part. With
                    // base "C:\A\B" (length 6), "C:\A\B\X\f.ext" becomes "X\f.ext" and then "X"; a
                    // file directly in the base folder yields "".
                    pathfirstfolderlevelofgrouping = pathfirstfolderlevelofgrouping.Substring(qualitybasepath.Length + 1);
                    pathfirstfolderlevelofgrouping = Path.GetDirectoryName(pathfirstfolderlevelofgrouping);

                    // Argument order matters: the relative folder goes into CopyChangedFiles'
                    // string parameter cliente, the Brand into currentBrand, filistPath into
                    // filist and ChangelogNew into DeleteLib.
                    bool imagesexistswereuploaded = CopyChangedFiles(UploadLibrary, gruppo.Select(s => s).ToList(), ref DeleteLib, StringTable.GetParameterName(5945), pathfirstfolderlevelofgrouping, cliente, ref filistPath, ref ChangelogNew, SessionID);
                    // Archiving and batch logging are skipped entirely for brands whose
                    // description starts with the table prefix.
                    if (!(cliente.Descrizione.StartsWith(StringTable.GetParameterName(1035444))))
                    {
                        ArchiveFiles(filistPath, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(993666) + cliente.Descrizione);
                        // Batch log mode 2 is used when the upper-cased description equals the
                        // table value; every other brand gets mode 1.
                        if (cliente.Descrizione.ToUpper() == StringTable.GetParameterName(991961))
                        {
                            WriteBatchLogs(filistPath, 2);
                        }
                        else
                        {
                            WriteBatchLogs(filistPath, 1);
                        }
                    }
                }
                else if (key == StringTable.GetParameterName(1017520))
                {
                    try
                    {
                        filist2 = Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(22466), cliente.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch (Exception ex)
                    {

                        new DataExchangeWriteLog(SessionID, null, false)
                        {
                            ProcessName = StringTable.GetParameterName(1035451),
                            ErrorMessage = ex.Message,

                        }.WriteLogEntry();
                    }
                    // Computed the same way as in the first branch; see the worked example there.
                    string pathfirstfolderlevelofgrouping = Path.GetDirectoryName(gruppo.First().Substring(qualitybasepath.Length + 1));

                    List<string> filesToImport = gruppo.Select(s => s).ToList();
                    // Removes files whose path contains any of the four special folder markers, so
                    // backups and control folders are not checksum-imported.
                    var removespecialfolders = filesToImport.RemoveAll(s => s.Contains(CommonValues.BACKUP) || s.Contains(BRAND_LEADER_PARTNER) || s.Contains(CONTROLLO_SOLIDWORKS) || s.Contains(CONTROLLO_DXF));
                    ImportFilesByChecksum(DeleteLibrary, filesToImport, ref DeleteLib, StringTable.GetParameterName(22466), cliente, ref filistPath, SessionID);
                    ArchiveFiles(filistPath, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(993587) + cliente.Descrizione);
                }
                else if (key == StringTable.GetParameterName(1017493) || key == StringTable.GetParameterName(1017502) || key == StringTable.GetParameterName(1035361) || key == StringTable.GetParameterName(1035379) || key == StringTable.GetParameterName(1035390))
                {
                    try
                    {
                        filist2 = Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(17748), cliente.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch (Exception ex)
                    {

                        new DataExchangeWriteLog(SessionID, null, false)
                        {
                            ProcessName = StringTable.GetParameterName(1035492),
                            ErrorMessage = ex.Message,

                        }.WriteLogEntry();
                    }
                    string pathfirstfolderlevelofgrouping = Path.GetDirectoryName(gruppo.First().Substring(qualitybasepath.Length + 1));

                    // Adds one marker row to UploadLibrary with a single column set, before
                    // ImportBrandMedia reads the table.
                    DataRow Drow = UploadLibrary.NewRow();

                    Drow[StringTable.GetParameterName(17626)] = StringTable.GetParameterName(948457);
                    UploadLibrary.Rows.Add(Drow);
                    ImportBrandMedia(UploadLibrary, gruppo.Select(s => s).ToList(), ref DeleteLib, StringTable.GetParameterName(17748), cliente, ref filistPath, SessionID);

                    ArchiveFiles(filistPath, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(993645) + cliente.Descrizione);
                }
                else if (key == StringTable.GetParameterName(1017511) || key == StringTable.GetParameterName(1035370))
                {
                    try
                    {
                        filist2 = Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(20237), cliente.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch (Exception ex)
                    {

                        new DataExchangeWriteLog(SessionID, null, false)
                        {
                            ProcessName = StringTable.GetParameterName(1035533),
                            ErrorMessage = ex.Message,

                        }.WriteLogEntry();
                    }
                    string pathfirstfolderlevelofgrouping = Path.GetDirectoryName(gruppo.First().Substring(qualitybasepath.Length + 1));
                    ImportMediaRows(UploadLibrary, gruppo.Select(s => s).ToList(), ref DeleteLib, StringTable.GetParameterName(20237), cliente, ref filistPath, SessionID);

                    ArchiveFiles(filistPath, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(1017585) + cliente.Descrizione);
                }
                // Runs for every group, including groups whose key matched no branch.
                CleanUpExchangeFiles(filist2, DeleteLib, ChangelogNew, SessionID);
            }

            // The importers below run with a null file list for each library section that no group
            // on disk covered. DeleteUnlistedFiles then gets the DeleteLib accumulated over the
            // whole loop.
            if (!(temp.Any(s => s.Key.ToUpper() == CommonValues.IMGPROJECTS || s.Key.ToUpper() == CommonValues.LOCALPUBLIC)))
            {
                ImportFilesByChecksum(DeleteLibrary, null, ref DeleteLib, StringTable.GetParameterName(22466), cliente, ref filistPath, SessionID);
                DeleteUnlistedFiles(StringTable.GetParameterName(22466), cliente.LibraryFolder, DeleteLib);
            }
            if (!(temp.Any(s => s.Key.ToUpper() == CommonValues.BACKUP || s.Key.ToUpper() == CommonValues.ARCHIVED || s.Key.ToUpper() == CommonValues.PUBLIC_DOCS)))
            {
                // The brand media pass needs two conditions: none of the three keys from the outer
                // test is present, and no commercials group is present either.
                if (!temp.Any(s => s.Key.ToUpper() == CommonValues.COMMERCIALS))
                {
                    ImportBrandMedia(UploadLibrary, null, ref DeleteLib, StringTable.GetParameterName(17748), cliente, ref filistPath, SessionID);
                    DeleteUnlistedFiles(StringTable.GetParameterName(17748), cliente.LibraryFolder, DeleteLib);
                }
            }
            if (!(temp.Any(s => s.Key.ToUpper() == CommonValues.CONTROLLO_SOLIDWORKS || s.Key.ToUpper() == CONTROLLO_DXF)))
            {
                ImportMediaRows(UploadLibrary, null, ref DeleteLib, StringTable.GetParameterName(20237), cliente, ref filistPath, SessionID);
                DeleteUnlistedFiles(StringTable.GetParameterName(20237), cliente.LibraryFolder, DeleteLib);
            }
        }
        /// <summary>
        /// Walks the rows of UploadLibrary rather than the file list. For a row whose path starts
        /// with one of the two table prefixes, the file is downloaded into
        /// LibPath/percorsolibrerie/brand description. Other rows are matched case-insensitively
        /// against filisttoupload, and only files with the single accepted extension are copied.
        /// Each such file goes both to the library copy v and to the mirror copy p two folders
        /// above LibPath. Returns true once any copy completed.
        /// </summary>
        internal bool CopyChangedFiles(DataTable UploadLibrary, List<string> filisttoupload, ref List<string> DeleteLibInserted, string percorsolibrerie, string cliente, Brand currentBrand, ref List<string> filist, ref List<string> DeleteLib, Guid? SessionID)
        {
            // Never changes, so each "folderchanged |= imagesexistswereuploaded" below just sets
            // folderchanged to true.
            bool imagesexistswereuploaded = true;
            int toPerc = 100;
            // Avoids dividing by zero: 4 files give a step of 25.0 per progress tick, and an empty
            // list gives a single step of 100.
            int total = filisttoupload.Count != 0 ? filisttoupload.Count : 1;
            double step = (double)toPerc / total;
            ThreadManagerController.SetStatus(SessionID, StringTable.GetParameterName(994045));
            bool folderchanged = false;
            foreach (DataRow dr in UploadLibrary.Rows)
            {
                // Rows with a null or empty value in this column are skipped without touching
                // progress.
                string path = dr.Field<string>(StringTable.GetParameterName(929386));

                if (!string.IsNullOrEmpty(path))
                {

                    if (path.StartsWith(StringTable.GetParameterName(1035584)) || path.StartsWith(StringTable.GetParameterName(1035599)))
                    {
                        var wpath = Path.Combine(IQuoteContext.LibPath, percorsolibrerie, currentBrand.Descrizione, CustomerLogger.GetSafeFileName(path));
                        DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(wpath));

                        // DeleteLibInserted is passed to the download call, so the downloaded
                        // target can be recorded there.
                        CustomerLogger.DownloadFileWithRetry(path, wpath, DeleteLibInserted, SessionID);
                    }

                    else
                    {
                        // Case-insensitive exact match on the full path; the first match wins.
                        // Rows naming files outside this group are skipped.
                        var filefoundincase = filisttoupload.FirstOrDefault(p => p.ToUpper() == path.ToUpper());
                        if (string.IsNullOrEmpty(filefoundincase))
                        {
                            continue;
                        }


                        if (!string.IsNullOrEmpty(path))
                        {

                            // p and v share the same folder, so creating p's directory here also
                            // creates v's target folder. p is then replaced with the mirror path
                            // below.
                            string p = Path.Combine(LibPath, percorsolibrerie, currentBrand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(path));
                            DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(p));

                            string v = Path.Combine(LibPath, percorsolibrerie, currentBrand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filefoundincase));

                            // && binds tighter than ||, so the LibraryFolder layout is used when
                            // the brand has no parent or its parent's upper-cased description
                            // differs from the table value. Otherwise the brand description names
                            // the folder.
                            if (currentBrand.Parent == null || currentBrand.Parent != null && !(currentBrand.Parent.Descrizione.ToUpper().Equals(StringTable.GetParameterName(941433))))
                            {
                                // Two GetDirectoryName calls climb two levels: a LibPath of
                                // "D:\X\Y\Lib" gives the root "D:\X", then the table folder, then
                                // cliente (the relative source folder).
                                p = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), StringTable.GetParameterName(988614), cliente, currentBrand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filefoundincase));

                            }
                            else
                            {
                                p = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), StringTable.GetParameterName(988614), cliente, currentBrand.Descrizione, Path.GetFileName(filefoundincase));
                            }
                            Directory.CreateDirectory(Path.GetDirectoryName(p));

                            bool progressUpdated = ThreadManagerController.IncrementMainProgress(SessionID, step);

                            // Skips names that are only an extension, such as ".ext".
                            if (Path.GetFileNameWithoutExtension(p) != "")
                            {
                                // Only files with this one extension (any case) are handled;
                                // others still advance the progress but are not copied.
                                if (Path.GetExtension(p).Equals(StringTable.GetParameterName(927023), StringComparison.OrdinalIgnoreCase))
                                {
                                    if (BothFilesExist(p, v))
                                    {
                                        FileInfo taregt = new FileInfo(p);
                                        // Both targets are recorded before hashing, so they stay
                                        // in the delete lists even when the content is unchanged
                                        // or hashing throws.
                                        DeleteLibInserted.Add(v);

                                        DeleteLib.Add(p);
                                        try
                                        {
                                            string targetHash, fileBHash;
                                            // Hashes the existing mirror copy p first, then the
                                            // source file. Both digests are formatted identically,
                                            // so a plain string comparison decides whether the
                                            // content changed.
                                            using (var md52 = MD5.Create())
                                            {
                                                using (var streamA = File.OpenRead(taregt.FullName))
                                                {
                                                    targetHash = BitConverter.ToString(md52.ComputeHash(streamA)).Replace(StringTable.GetParameterName(927094), "");
                                                }
                                            }
                                            taregt = new FileInfo(filefoundincase);
                                            using (var md5 = MD5.Create())
                                            {
                                                using (var stream = File.OpenRead(taregt.FullName))
                                                {
                                                    fileBHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                                                }
                                            }

                                            // Copies only when the digests differ; both copies
                                            // overwrite, and v is added to filist so the caller
                                            // can archive it.
                                            if (!fileBHash.Equals(targetHash))
                                            {

                                                filist.Add(v);
                                                File.Copy(filefoundincase, v, true);
                                                File.Copy(filefoundincase, p, true);
                                                folderchanged |= imagesexistswereuploaded;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // With a session, an extra session-bound entry is
                                            // written; the session-less entry below is always
                                            // written. Error 5506 marks hash or copy failures.
                                            if (SessionID != null)
                                            {
                                                new DataExchangeWriteLog(SessionID, null, true)
                                                {
                                                    ProcessName = StringTable.GetParameterName(994094) + currentBrand.Descrizione,
                                                    ErrorID = 5506,
                                                    ErrorMessage = ex.Message,

                                                }.WriteLogEntry();
                                            }
                                            new DataExchangeWriteLog
                                            {
                                                ProcessName = StringTable.GetParameterName(994094) + currentBrand.Descrizione,
                                                ErrorID = 5506,
                                                ErrorMessage = ex.Message,

                                            }.WriteLogEntry();

                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The lists are updated before copying, so the paths
                                            // stay recorded even if a copy then fails. Here p is
                                            // written before v, the reverse of the hash branch.
                                            DeleteLibInserted.Add(v);
                                            filist.Add(v);
                                            DeleteLib.Add(p);
                                            File.Copy(filefoundincase, p, true);
                                            File.Copy(filefoundincase, v, true);
                                            folderchanged |= imagesexistswereuploaded;

                                        }
                                        catch (Exception ex)
                                        {
                                            // Same double logging as above, with error 5507 for
                                            // files copied without a hash check.
                                            if (SessionID != null)
                                            {
                                                new DataExchangeWriteLog(SessionID, null, true)
                                                {
                                                    ProcessName = StringTable.GetParameterName(994094) + currentBrand.Descrizione,
                                                    ErrorID = 5507,
                                                    ErrorMessage = ex.Message,

                                                }.WriteLogEntry();
                                            }
                                            new DataExchangeWriteLog
                                            {
                                                ProcessName = StringTable.GetParameterName(994094) + currentBrand.Descrizione,
                                                ErrorID = 5507,
                                                ErrorMessage = ex.Message,

                                            }.WriteLogEntry();
                                        }


                                    }


                                }
                            }
                        }
                    }
                }


            }

            // True if at least one file was copied to both targets; downloads do not affect it.
            return folderchanged;
        }

    }
}
