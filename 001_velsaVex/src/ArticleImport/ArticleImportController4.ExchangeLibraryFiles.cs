/*
 * Copies files from a brand's private attachment folder into the library tree under LibPath. NEF
 * and ZIP files are dropped first. The rest are grouped by base file name, and each group whose
 * upper-cased name is recognised goes to one of CopyChangedFiles, CopyGroupedAssets,
 * SaveMediaImages or CopyAssetsFromColumn. For each group ExchangeLibraryFiles lists the existing
 * library files into pics, runs the chosen helper, archives the updated paths unless the brand
 * description starts with a configured prefix, and then calls CleanUpExchangeFiles. processedFiles
 * and updatedFiles are passed by ref to every helper and are never cleared, so each archive and
 * cleanup call sees everything gathered so far in the run.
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

namespace ArticleImport
{
    internal partial class ArticleImportController4 : DataExchangeBaseController
    {
        #region Internal methods

        /// <summary>
        /// Maps a formatter name to a folder name by exact, case-sensitive string comparison. Any
        /// unmatched name, null included, falls back to the same value the first branch returns.
        /// </summary>
        private string ResolveFolderName(string FormatterName)
        {
            string value = StringTable.GetParameterName(366955);

            if (FormatterName == StringTable.GetParameterName(1026351) || FormatterName == StringTable.GetParameterName(1026354))
            {
                value = StringTable.GetParameterName(366955);
            }
            else if (FormatterName == StringTable.GetParameterName(928542))
            {
                value = StringTable.GetParameterName(378139);
            }
            else if (FormatterName == StringTable.GetParameterName(1026363))
            {
                value = StringTable.GetParameterName(367292);
            }
            else if (FormatterName == StringTable.GetParameterName(1026366))
            {
                value = StringTable.GetParameterName(362416);
            }

            return value;
        }

        internal void ExchangeLibraryFiles(DataTable dtFiles, DataTable dataTable, Brand brand, Guid? processId, IQuoteContext db)
        {
            // The source root is the private attachment path, then a fixed table segment, then the
            // brand's library folder. Directory.GetFiles below throws if this folder is missing,
            // and nothing in this method catches it.
            string mediaDir = Path.Combine(db.PrivateAttachmentPath, StringTable.GetParameterName(986181), brand.LibraryFolder);

            List<string> allfiles = Directory.GetFiles(mediaDir, StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();

            List<string> extensionsToRemove = new List<string>();
            extensionsToRemove.Add("NEF");
            extensionsToRemove.Add("ZIP");

            // Extensions are compared upper-cased and without the dot. For example, photo.nef
            // gives NEF and is removed, while a file with no extension gives an empty string and
            // stays.
            int res = allfiles.RemoveAll(delegate (string file)
            {
                return extensionsToRemove.Contains(Path.GetExtension(file).Replace(".", "").ToUpper());
            });

            // Grouping uses the name without extension across all subfolders. So root\a\X.csv and
            // root\b\X.xlsx land in the same group, with key X.
            IEnumerable<IGrouping<string, string>> allfilesGrouped = allfiles.GroupBy(delegate (string file)
            {
                return Path.GetFileNameWithoutExtension(file);
            });

            // The matching branch replaces pics for each group. processedFiles and updatedFiles
            // are filled by the helpers through ref and keep every earlier group's entries.
            List<string> pics = new List<string>();
            List<string> processedFiles = new List<string>();
            List<string> updatedFiles = new List<string>();

            foreach (var files in allfilesGrouped)
            {
                // sources starts empty for every group. Only CopyChangedFiles fills it, as its
                // targetFiles argument, so the other branches pass it to cleanup still empty.
                List<string> sources = new List<string>();
                string key = files.Key.ToUpper();

                // The key is upper-cased before comparison. A key that matches no branch still
                // reaches the cleanup call, with whatever pics held from an earlier group.
                if (key == StringTable.GetParameterName(1017484))
                {
                    // Listing errors, such as a missing library folder, are swallowed here. pics
                    // then keeps its previous contents.
                    try
                    {
                        pics = Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(5945), brand.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch { }

                    string productFullName = files.First();
                    // This strips mediaDir and the separator after it. With mediaDir root\lib and
                    // file root\lib\sub\X.csv the result is sub\X.csv, so productPath becomes sub.
                    productFullName = productFullName.Substring(mediaDir.Length + 1);
                    string productPath = Path.GetDirectoryName(productFullName);

                    // productPath selects the sub-folder for the second copy location inside
                    // CopyChangedFiles. sources collects the secondary targets that method
                    // records.
                    bool haschanges = CopyChangedFiles(dtFiles, new List<string>(files), ref processedFiles, StringTable.GetParameterName(5945), productPath, brand, ref updatedFiles, ref sources, processId);

                    // The archive name is the current UTC time in a fixed format, then a label
                    // specific to the group type, then the brand description.
                    if (!brand.Descrizione.StartsWith(StringTable.GetParameterName(1035444)))
                    {
                        ArchiveFiles(updatedFiles, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(993666) + brand.Descrizione);
                        // Only this branch also writes batch logs for the updated files.
                        WriteBatchLogs(updatedFiles, 1);
                    }
                }
                else if (key == StringTable.GetParameterName(1017520))
                {
                    try
                    {
                        // Each branch lists the existing files of its own module folder under
                        // LibPath. That folder is the one its helper writes into.
                        pics = Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(22466), brand.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch { }

                    string Categorypath = Path.GetDirectoryName(files.First().Substring(mediaDir.Length + 1));
                    List<string> otherfiles = new List<string>(files);
                    int categoryres = otherfiles.RemoveAll(delegate (string file)
                    {
                        return extensionsToRemove.Contains(Path.GetExtension(file).Replace(".", "").ToUpper());
                    });

                    CopyGroupedAssets(dataTable, otherfiles, ref processedFiles, StringTable.GetParameterName(22466), brand, ref updatedFiles, processId);

                    if (!brand.Descrizione.StartsWith(StringTable.GetParameterName(1035444)))
                    {
                        ArchiveFiles(updatedFiles, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(993587) + brand.Descrizione);
                    }
                }
                else if (key == StringTable.GetParameterName(1017493) || key == StringTable.GetParameterName(1017502))
                {
                    try
                    {
                        pics = Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(17748), brand.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch { }

                    string Variationpath = Path.GetDirectoryName(Path.GetDirectoryName(files.First().Substring(mediaDir.Length + 1)));
                    // This adds a row whose lookup column holds a fixed table value, the same
                    // column SaveMediaImages reads. The row stays in dtFiles for later groups, and
                    // SaveMediaImages skips names it has already seen.
                    DataRow newVariation = dtFiles.NewRow();
                    newVariation[StringTable.GetParameterName(1036810)] = StringTable.GetParameterName(948457);
                    dtFiles.Rows.Add(newVariation);
                    SaveMediaImages(dtFiles, new List<string>(files), ref processedFiles, StringTable.GetParameterName(17748), brand, ref updatedFiles, processId);

                    if (!brand.Descrizione.StartsWith(StringTable.GetParameterName(1035444)))
                    {
                        ArchiveFiles(updatedFiles, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(993645) + brand.Descrizione);
                    }
                }
                else if (key == StringTable.GetParameterName(1017511) || key == StringTable.GetParameterName(1035370))
                {
                    try
                    {
                        pics = Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(20237), brand.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();
                    }
                    catch { }

                    string configpath = Path.GetDirectoryName(files.First().Substring(mediaDir.Length + 1));

                    // This branch passes dtFiles, while the category branch passes dataTable
                    // instead.
                    CopyAssetsFromColumn(dtFiles, new List<string>(files), ref processedFiles, StringTable.GetParameterName(20237), brand, ref updatedFiles, processId);

                    if (!brand.Descrizione.StartsWith(StringTable.GetParameterName(1035444)))
                    {
                        ArchiveFiles(updatedFiles, DateTime.UtcNow.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(1017585) + brand.Descrizione);
                    }
                }

                // Cleanup runs for every group, matched or not, using the cumulative
                // processedFiles list.
                CleanUpExchangeFiles(pics, processedFiles, sources, processId);
            }
        }

        /// <summary>
        /// Copies each source whose file name matches a row's SKU column to two places:
        /// destinationPath in the module library folder, and a second target placed above LibPath.
        /// It returns true once any row's pair of copies completes, since upd never changes from
        /// true.
        /// </summary>
        internal bool CopyChangedFiles(DataTable dataTable, List<string> sources, ref List<string> destinations, string module, string path, Brand brand, ref List<string> updatedFiles, ref List<string> targetFiles, Guid? processId)
        {
            bool upd = true;
            int perc = 100;
            int stepCount = sources.Count == 0 ? 1 : sources.Count;

            // Integer division happens before widening. With 3 sources each step is 33, so a full
            // run adds 99. With no sources stepCount is 1, which avoids dividing by zero.
            double stepPercent = perc / stepCount;

            ThreadManagerController.SetStatus(processId, StringTable.GetParameterName(994045));

            bool processedfiles = false;
            // The set ignores case, so SKU values that differ only by case are handled once, for
            // the first such row in table order.
            HashSet<string> alreadyProcessedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DataRow row in dataTable.Rows)
            {
                var rowData = new
                {
                    CodiceSKU = row.Field<string>(StringTable.GetParameterName(929386)),
                };

                if (!string.IsNullOrEmpty(rowData.CodiceSKU))
                {
                    bool isOk = alreadyProcessedPaths.Add(rowData.CodiceSKU);

                    if (!isOk) continue; // salta se già processato

                    // The match uses the source's file name including its extension, ignoring
                    // case. If two subfolders hold the same name, the first in the listing wins.
                    string sku = sources.FirstOrDefault(s => Path.GetFileName(s).Equals(rowData.CodiceSKU, StringComparison.OrdinalIgnoreCase));

                    if (!string.IsNullOrEmpty(sku))
                    {
                        if (!string.IsNullOrEmpty(rowData.CodiceSKU))
                        {
                            // This first target is used only to create the module library
                            // directory; it is reassigned below.
                            string target = Path.Combine(LibPath, module, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(rowData.CodiceSKU));

                            // Ensure the directory exists
                            DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(target));

                            string destinationPath = Path.Combine(LibPath, module, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(sku));

                            // && binds tighter than ||. The library folder is used when there is
                            // no parent or the parent's upper-cased description differs from a
                            // table value; otherwise the brand description names the folder.
                            if (brand.Parent == null || brand.Parent != null && !brand.Parent.Descrizione.ToUpper().Equals(StringTable.GetParameterName(941433)))
                            {
                                // Two GetDirectoryName calls climb two levels above LibPath before
                                // the table segment, the caller's path and the folder are
                                // appended.
                                target = Path.Combine(new string[] { Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), StringTable.GetParameterName(988614), path, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(sku) });
                            }
                            else
                            {
                                target = Path.Combine(new string[] { Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), StringTable.GetParameterName(988614), path, brand.Descrizione, Path.GetFileName(sku) });
                            }

                            DirectoryInfo di2 = Directory.CreateDirectory(Path.GetDirectoryName(target));

                            // Progress advances once per matched row, before any copy. Rows that
                            // are later skipped or fail still count toward the total.
                            bool checkMaxThread = ThreadManagerController.IncrementMainProgress(processId, stepPercent);

                            // Only a target with a non-empty base name and the configured
                            // extension, compared ignoring case, is copied. Other matches are
                            // counted in progress but left alone.
                            if (Path.GetFileNameWithoutExtension(target) != "")
                            {
                                if (Path.GetExtension(target).Equals(StringTable.GetParameterName(927023), StringComparison.OrdinalIgnoreCase))
                                {
                                    // When BothFilesExist returns true, copying depends on
                                    // comparing content. Otherwise both copies are made without
                                    // any check.
                                    bool isEqual = BothFilesExist(target, destinationPath);
                                    if (isEqual)
                                    {
                                        FileInfo fit = new FileInfo(target);

                                        // Both paths are recorded before hashing, so they reach
                                        // cleanup even when the contents match and nothing is
                                        // copied.
                                        destinations.Add(destinationPath);
                                        targetFiles.Add(target);

                                        try
                                        {
                                            string hashtarget = "";
                                            string hashdest = "";

                                            // hashdest is the MD5 of the target and hashtarget
                                            // that of the source. Both hex strings go through the
                                            // same Replace, so identical files give equal strings.
                                            using (var md5 = System.Security.Cryptography.MD5.Create())
                                            {
                                                using (var streamt = System.IO.File.OpenRead(fit.FullName))
                                                {
                                                    hashdest = BitConverter.ToString(md5.ComputeHash(streamt)).Replace(StringTable.GetParameterName(927094), "");
                                                }
                                            }

                                            fit = new FileInfo(sku);
                                            using (var md5 = System.Security.Cryptography.MD5.Create())
                                            {
                                                using (var streamt = System.IO.File.OpenRead(fit.FullName))
                                                {
                                                    hashtarget = BitConverter.ToString(md5.ComputeHash(streamt)).Replace(StringTable.GetParameterName(927094), "");
                                                }
                                            }

                                            if (!hashtarget.Equals(hashdest))
                                            {
                                                updatedFiles.Add(destinationPath);
                                                // updatedFiles gets the path only when the hashes
                                                // differ. If the second copy throws, the destination
                                                // is updated but the target is not.
                                                File.Copy(sku, destinationPath, true);
                                                File.Copy(sku, target, true);
                                                processedfiles |= upd;
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // With a process id the error is logged twice, once
                                            // tied to the process and once in the general log.
                                            // Error 5169 marks the content-compare path and 5170
                                            // the unconditional one.
                                            if (processId.HasValue)
                                            {
                                                new DataExchangeWriteLog(processId, null, true) { ProcessName = StringTable.GetParameterName(994094) + brand.Descrizione, ErrorID = 5169, ErrorMessage = e.Message }.WriteLogEntry();
                                            }

                                            new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(994094) + brand.Descrizione, ErrorID = 5169, ErrorMessage = e.Message }.WriteLogEntry();
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Paths are recorded before copying, so a failed copy
                                            // still appears in destinations, updatedFiles and
                                            // targetFiles.
                                            destinations.Add(destinationPath);
                                            updatedFiles.Add(destinationPath);
                                            targetFiles.Add(target);

                                            File.Copy(sku, target, true);
                                            File.Copy(sku, destinationPath, true);
                                            processedfiles |= upd;
                                        }
                                        catch (Exception e)
                                        {
                                            if (processId.HasValue)
                                            {
                                                new DataExchangeWriteLog(processId, null, true) { ProcessName = StringTable.GetParameterName(994094) + brand.Descrizione, ErrorID = 5170, ErrorMessage = e.Message }.WriteLogEntry();
                                            }

                                            new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(994094) + brand.Descrizione, ErrorID = 5170, ErrorMessage = e.Message }.WriteLogEntry();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return processedfiles;
        }

        /// <summary>
        /// For each source whose file name matches a row's lookup column, either saves a thumbnail
        /// into the module library folder or hands an existing target to ConvertImageIfChanged.
        /// Unlike CopyChangedFiles, it reports no progress and returns nothing.
        /// </summary>
        private void SaveMediaImages(DataTable dataTable, List<string> sources, ref List<string> destinations, string module, Brand brand, ref List<string> updatedFiles, Guid? processId)
        {
            HashSet<string> alreadyProcessedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DataRow row in dataTable.Rows)
            {
                var rowData = new
                {
                    CodiceSKU = row.Field<string>(StringTable.GetParameterName(1036810)),
                };

                if (!string.IsNullOrEmpty(rowData.CodiceSKU))
                {
                    bool isOk = alreadyProcessedPaths.Add(rowData.CodiceSKU);

                    if (!isOk) continue; // salta se già processato

                    string sku = sources.FirstOrDefault(s => Path.GetFileName(s).Equals(rowData.CodiceSKU, StringComparison.OrdinalIgnoreCase));

                    if (!string.IsNullOrEmpty(sku))
                    {
                        string target = Path.Combine(LibPath, module, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(rowData.CodiceSKU));

                        // Ensure the directory exists
                        DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(target));

                        // An existing target goes to ConvertImageIfChanged, which gets
                        // updatedFiles by ref. Only newly created targets are added to
                        // updatedFiles in this method itself.
                        if (File.Exists(target))
                        {
                            destinations.Add(target);
                            ConvertImageIfChanged(sku, target, ref updatedFiles, processId, brand);
                        }
                        else
                        {
                            try
                            {
                                // The paths are recorded before the save, so a failed thumbnail
                                // still reaches cleanup and archiving. The thumbnail keeps the
                                // source's file name, extension included.
                                destinations.Add(target);
                                updatedFiles.Add(target);

                                MediaController.LoadThumbnail(sku).Save(target);
                            }
                            catch (Exception exd)
                            {
                                if (processId.HasValue)
                                {
                                    // Error 5172 is logged under the same double-logging rule as
                                    // in CopyChangedFiles.
                                    new DataExchangeWriteLog(processId, null, true) { ProcessName = StringTable.GetParameterName(993964) + brand.Descrizione, ErrorID = 5172, ErrorMessage = exd.Message }.WriteLogEntry();
                                }

                                new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(993964) + brand.Descrizione, ErrorID = 5172, ErrorMessage = exd.Message }.WriteLogEntry();
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
