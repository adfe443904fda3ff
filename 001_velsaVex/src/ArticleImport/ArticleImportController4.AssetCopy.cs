/*
 * Copies asset files named in an import table from a list of source paths into a library folder
 * built from LibPath, the platform GUID and the brand's folder. A file is copied only when the
 * target is missing or its MD5 hash differs from the source's. CopyGroupedAssets works per row
 * group and per fileGroups entry, and can pick a suffix-specific source; CopyAssetsFromColumn
 * reads a single column and handles each distinct name once. Both add every target path they reach
 * to localFiles and every path they copy, or attempt to copy, to changedFiles. Exceptions from
 * hashing or copying are written to the log rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleImportController4 : DataExchangeBaseController
    {
        /// <summary>
        /// For each distinct description, looks up its row group and walks every fileGroups entry
        /// whose derived column exists. It copies the file named by the first matching row into
        /// each subfolder listed for that entry.
        /// </summary>
        private void CopyGroupedAssets(DataTable tbl, List<string> dbFiles, ref List<string> localFiles, string PlatformGUID, Brand brand, ref List<string> changedFiles, Guid? LogDecorator = null)
        {
            // ToDictionary throws on a duplicate key, and this line sits outside any try, so such
            // an exception leaves the method.
            var rows = tbl.AsEnumerable().GroupBy(DelegateCache.Instance.ReadRowName).ToDictionary(DelegateCache.Instance.GetRowKey, DelegateCache.Instance.ToRowList);

            // Each distinct description of a row passing IsRowType is then used as a key into the
            // grouped rows.
            foreach (var id in tbl.AsEnumerable().Where(DelegateCache.Instance.IsRowType).Select(DelegateCache.Instance.ReadRowDescription).Distinct())
            {
                // An exception not caught further in ends the work for this id only; it is
                // swallowed, and the loop goes on with the next id.
                try
                {
                    // Descriptions with no matching group are skipped.
                    if (!rows.TryGetValue(id, out var variants))
                        continue;

                    foreach (var kvp in fileGroups)
                    {
                        var matcher = new ColumnValueMatcher();
                        // The column name comes from a format entry filled with the group key. A
                        // group whose column is absent from the table is skipped.
                        matcher.ColumnName = string.Format(StringTable.GetParameterName(1037383), kvp.Key);

                        if (!tbl.Columns.Contains(matcher.ColumnName))
                            continue;

                        // Keeps only the rows of this group that MatchesColumnValue accepts for
                        // that column; if none are left, the group is skipped.
                        var validRows = variants.Where(matcher.MatchesColumnValue).ToList();
                        if (!validRows.Any())
                            continue;

                        // Each value is used as a subfolder name, so the same file can be placed
                        // in several subfolders.
                        foreach (var s in kvp.Value)
                        {
                            // The name always comes from the first valid row, so every subfolder
                            // of this group receives the same file name.
                            var fileName = validRows[0].Field<string>(StringTable.GetParameterName(1037406));

                            var candidate = new CandidateFile();
                            candidate.FileName = fileName;

                            // This is the default source: the first path accepted by
                            // ContainsFileName, or null when none is.
                            var source = dbFiles.FirstOrDefault(candidate.ContainsFileName);

                            string found = null;
                            var key = kvp.Key;

                            // The key is compared with eight table entries in turn, and the first
                            // one that matches selects a suffix-specific matcher. A key matching
                            // none leaves found null.
                            if (key == StringTable.GetParameterName(1038656))
                                found = dbFiles.FirstOrDefault(candidate.ContainsFileNameAndSuffixA);
                            else if (key == StringTable.GetParameterName(1038665))
                                found = dbFiles.FirstOrDefault(candidate.ContainsFileNameAndSuffixB);
                            else if (key == StringTable.GetParameterName(1038674))
                                found = dbFiles.FirstOrDefault(candidate.ContainsFileNameAndSuffixC);
                            else if (key == StringTable.GetParameterName(1038683))
                                found = dbFiles.FirstOrDefault(candidate.ContainsFileNameAndSuffixD);
                            else if (key == StringTable.GetParameterName(1038692))
                                found = dbFiles.FirstOrDefault(candidate.ContainsFileNameAndSuffixE);
                            else if (key == StringTable.GetParameterName(1038701))
                                found = dbFiles.FirstOrDefault(candidate.ContainsFileNameAndSuffixF);
                            else if (key == StringTable.GetParameterName(1038712))
                                found = dbFiles.FirstOrDefault(candidate.ContainsFileNameAndSuffixG);
                            else if (key == StringTable.GetParameterName(1038723))
                                found = dbFiles.FirstOrDefault(candidate.ContainsFileNameAndSuffixH);

                            // A suffix-specific hit replaces the default source only when it found
                            // something.
                            if (!string.IsNullOrEmpty(found))
                                source = found;

                            if (string.IsNullOrEmpty(source))
                                continue;

                            // A null or empty name is only rejected here, after the lookups have
                            // already run with it.
                            if (string.IsNullOrEmpty(fileName))
                                continue;

                            // Example: with LibraryFolder "a/b", subfolder "s" and file name
                            // "x.jpg", the target is LibPath\PlatformGUID\a\b\s\x.jpg. Forward
                            // slashes become backslashes before combining.
                            var targetPath = Path.Combine(LibPath, PlatformGUID, brand.LibraryFolder.Replace('/', '\\'), s, Path.GetFileName(fileName));

                            // Creates the full folder chain for the target; this does nothing when
                            // it already exists.
                            var targetDir = Directory.CreateDirectory(Path.GetDirectoryName(targetPath));

                            if (System.IO.File.Exists(targetPath))
                            {
                                FileInfo info = new FileInfo(targetPath);

                                // The path is recorded before hashing, so it stays in localFiles
                                // even if hashing or copying fails.
                                localFiles.Add(targetPath);

                                try
                                {
                                    string md5Target;

                                    using (var md5 = System.Security.Cryptography.MD5.Create())
                                    {
                                        using (var stream = File.OpenRead(info.FullName))
                                        {
                                            md5Target = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), string.Empty);
                                        }
                                    }

                                    info = new FileInfo(source);

                                    string md5Source;

                                    using (var md5 = System.Security.Cryptography.MD5.Create())
                                    {
                                        using (var stream = File.OpenRead(info.FullName))
                                        {
                                            md5Source = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), string.Empty);
                                        }
                                    }

                                    // Equal hashes mean identical content: nothing is copied and
                                    // the path is not added to changedFiles.
                                    if (!md5Source.Equals(md5Target))
                                    {
                                        // The path is added before copying, so it stays listed as
                                        // changed even if File.Copy throws.
                                        changedFiles.Add(targetPath);

                                        File.Copy(source, targetPath, true);
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    // With a decorator, two entries are written, one through the
                                    // decorator and one plain; without one, only the plain entry
                                    // is written. Error 5173 marks a failure on an existing
                                    // target.
                                    if (LogDecorator != null)
                                    {
                                        DataExchangeWriteLog log = new DataExchangeWriteLog(LogDecorator, null, true)
                                        {
                                            ProcessName = StringTable.GetParameterName(993832) + brand.Descrizione,
                                            ErrorID = 5173,
                                            ErrorMessage = ex.Message
                                        };
                                        log.WriteLogEntry();
                                    }

                                    DataExchangeWriteLog log2 = new DataExchangeWriteLog()
                                    {
                                        ProcessName = StringTable.GetParameterName(993832) + brand.Descrizione,
                                        ErrorID = 5173,
                                        ErrorMessage = ex.Message
                                    };
                                    log2.WriteLogEntry();
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Both lists are updated before the copy, so a failed copy
                                    // still leaves the path in them; error 5174 then records the
                                    // failure.
                                    localFiles.Add(targetPath);
                                    changedFiles.Add(targetPath);

                                    System.IO.File.Copy(source, targetPath, true);
                                }
                                catch (System.Exception ex)
                                {
                                    if (LogDecorator != null)
                                    {
                                        DataExchangeWriteLog log = new DataExchangeWriteLog(LogDecorator, null, true)
                                        {
                                            ProcessName = StringTable.GetParameterName(993832) + brand.Descrizione,
                                            ErrorID = 5174,
                                            ErrorMessage = ex.Message
                                        };
                                        log.WriteLogEntry();
                                    }

                                    DataExchangeWriteLog log2 = new DataExchangeWriteLog()
                                    {
                                        ProcessName = StringTable.GetParameterName(993832) + brand.Descrizione,
                                        ErrorID = 5174,
                                        ErrorMessage = ex.Message
                                    };
                                    log2.WriteLogEntry();
                                }
                            }

                        }
                    }
                }
                catch (System.Exception)
                {
                    // Ignore the error
                }
            }
        }

        /// <summary>
        /// Copies one file per distinct name read from a single column into the brand folder
        /// itself, with no subfolder. It uses the same hash check and logging pattern as
        /// CopyGroupedAssets, with error IDs 5175 and 5176.
        /// </summary>
        private void CopyAssetsFromColumn(DataTable tbl, List<string> dbFiles, ref List<string> localFiles, string PlatformGUID, Brand brand, ref List<string> changedFiles, Guid? LogDecorator = null)
        {
            // A table without the column leaves both lists untouched.
            if (!tbl.Columns.Contains(StringTable.GetParameterName(1036741)))
                return;

            // Names are deduplicated ignoring case, so "A.JPG" and "a.jpg" are handled once.
            HashSet<string> hashSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DataRow row in tbl.Rows)
            {
                string foto = row.Field<string>(StringTable.GetParameterName(1036741));

                if (!string.IsNullOrEmpty(foto))
                {
                    // When the value contains the table entry's text, only the part before the
                    // first comma is kept. For example, "a.jpg, b.jpg" becomes "a.jpg" when that
                    // check passes.
                    if (foto.Contains(StringTable.GetParameterName(963278)))
                    {
                        foto = foto.Split(new char[] { ',' })[0];
                    }
                }
                else
                {
                    continue;
                }

                // Only spaces are trimmed; tabs or other whitespace stay part of the name.
                foto = foto.Trim(new char[] { ' ' });

                if (string.IsNullOrEmpty(foto))
                    continue;

                // Add returns false for a name already seen, so that repeat row is skipped.
                if (!hashSet.Add(foto))
                    continue;

                var matcher = new NameContainsMatcher();
                matcher.Text = foto;

                // The source is the first path that ContainsName accepts for this name.
                var source = dbFiles.FirstOrDefault(matcher.ContainsName);

                // Without a source the row is skipped silently, but the name is already in the
                // set, so later rows with the same name are skipped too.
                if (!string.IsNullOrEmpty(source))
                {
                    var targetPath = Path.Combine(LibPath, PlatformGUID, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(foto));

                    // This call is outside any try, so an exception here is not caught and leaves
                    // the method.
                    Directory.CreateDirectory(Path.GetDirectoryName(targetPath));

                    if (System.IO.File.Exists(targetPath))
                    {
                        FileInfo info = new FileInfo(targetPath);

                        // Recorded before hashing, as in CopyGroupedAssets, so the path is listed
                        // even when hashing fails.
                        localFiles.Add(targetPath);

                        try
                        {
                            string md5Target;

                            using (var md5 = System.Security.Cryptography.MD5.Create())
                            {
                                using (var stream = File.OpenRead(info.FullName))
                                {
                                    md5Target = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), string.Empty);
                                }
                            }

                            info = new FileInfo(source);

                            string md5Source;

                            using (var md5 = System.Security.Cryptography.MD5.Create())
                            {
                                using (var stream = File.OpenRead(info.FullName))
                                {
                                    md5Source = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), string.Empty);
                                }
                            }

                            // A mismatch adds the target to changedFiles before overwriting it
                            // with the source.
                            if (!md5Source.Equals(md5Target))
                            {
                                changedFiles.Add(targetPath);
                                System.IO.File.Copy(source, targetPath, true);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // Error 5175 marks a failure while hashing or copying over an existing
                            // target.
                            if (LogDecorator != null)
                            {
                                DataExchangeWriteLog log = new DataExchangeWriteLog(LogDecorator, null, true)
                                {
                                    ProcessName = StringTable.GetParameterName(1017616) + brand.Descrizione,
                                    ErrorID = 5175,
                                    ErrorMessage = ex.Message
                                };
                                log.WriteLogEntry();
                            }

                            DataExchangeWriteLog log2 = new DataExchangeWriteLog()
                            {
                                ProcessName = StringTable.GetParameterName(1017616) + brand.Descrizione,
                                ErrorID = 5175,
                                ErrorMessage = ex.Message
                            };
                            log2.WriteLogEntry();
                        }
                    }
                    else
                    {
                        try
                        {
                            // Both lists are updated before the copy; if it throws, error 5176 is
                            // logged and the paths remain listed.
                            localFiles.Add(targetPath);
                            changedFiles.Add(targetPath);

                            System.IO.File.Copy(source, targetPath, true);
                        }
                        catch (System.Exception ex)
                        {
                            if (LogDecorator != null)
                            {
                                DataExchangeWriteLog log = new DataExchangeWriteLog(LogDecorator, null, true)
                                {
                                    ProcessName = StringTable.GetParameterName(1017616) + brand.Descrizione,
                                    ErrorID = 5176,
                                    ErrorMessage = ex.Message
                                };
                                log.WriteLogEntry();
                            }

                            DataExchangeWriteLog log2 = new DataExchangeWriteLog()
                            {
                                ProcessName = StringTable.GetParameterName(1017616) + brand.Descrizione,
                                ErrorID = 5176,
                                ErrorMessage = ex.Message
                            };
                            log2.WriteLogEntry();
                        }
                    }

                }
            }
        }
    }
}
