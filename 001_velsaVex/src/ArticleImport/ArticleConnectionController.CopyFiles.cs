using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using iQuoteResources;
using velsaVex.DataExchange;
using velsaVex.Models;
using System.Collections.Concurrent;

namespace ArticleImport
{
    internal partial class ArticleConnectionController : DataExchangeBaseController
    {
        /// <summary>
        /// Copies each row's files into the brand library once per folder key. A target that
        /// already exists is recorded as processed and is overwritten only when its MD5 differs
        /// from the source. A missing target is always copied. Copy errors are logged, and any
        /// other failure for a row skips that row.
        /// </summary>
        private void CopyMatchedFilesWithBackup(System.Data.DataTable table, List<string> sourceFiles, ref List<string> processedFiles, string libraryRoot, velsaVex.Models.Brand brand, ref List<string> copiedFiles, Guid? logId)
        {
            // Keys are the library subfolders and the names searched for in source paths. Values
            // are the substrings swapped into the row's file name for that pass.
            foreach (var folder in new Dictionary<string, string>() { [StringTable.GetParameterName(929709)] = StringTable.GetParameterName(1054225), [StringTable.GetParameterName(918209)] = StringTable.GetParameterName(1054218) })
            {
                foreach (var row in table.Rows)
                {
                    try
                    {
                        var fileName = ((DataRow)row).Field<string>(StringTable.GetParameterName(1054189));
                        // For every key but the second, the row's name has the second key's
                        // substring replaced by this key's value. This lets one column give a file
                        // name for each folder.
                        if (folder.Key != StringTable.GetParameterName(918209))
                        {
                            fileName = fileName.Replace(StringTable.GetParameterName(1054218), folder.Value);
                        }

                        // Matching is case-insensitive and ignores the extension. The first source
                        // path in list order that contains both the folder key and the name stem
                        // wins.
                        var sourcePath = sourceFiles.FirstOrDefault(j => { return j.Contains(folder.Key) && j.ToUpper().Contains(System.IO.Path.GetFileNameWithoutExtension(fileName).ToUpper()); });
                        if (!string.IsNullOrEmpty(sourcePath))
                        {
                            if (!string.IsNullOrEmpty(fileName))
                            {
                                // Only the file name part of the row value is kept. Slashes in the
                                // brand folder become backslashes before combining.
                                var lAttachmentsPath = Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, libraryRoot, brand.LibraryFolder.Replace('/', '\\'), folder.Key, Path.GetFileName(fileName));


                                DirectoryInfo dirInfoAttachmentsPath = Directory.CreateDirectory(Path.GetDirectoryName(lAttachmentsPath));
                                if (System.IO.File.Exists(lAttachmentsPath))
                                {
                                    FileInfo lfileInfo = new FileInfo(lAttachmentsPath);
                                    // An existing target counts as processed even when its content
                                    // matches and nothing is copied.
                                    processedFiles.Add(lAttachmentsPath);
                                    try
                                    {
                                        string sourceHash;
                                        string targetHash;
                                        using (MD5 lMD5 = MD5.Create())
                                        {
                                            using (var stream = File.OpenRead(lfileInfo.FullName))
                                            {
                                                targetHash = BitConverter.ToString(lMD5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                                            }
                                        }
                                        lfileInfo = new FileInfo(sourcePath);
                                        using (MD5 md5 = MD5.Create())
                                        {
                                            using (var stream = File.OpenRead(lfileInfo.FullName))
                                            {
                                                sourceHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                                            }
                                        }

                                        if (!sourceHash.Equals(targetHash))
                                        {
                                            // The path is added before copying, so it stays in
                                            // copiedFiles even if the copy throws.
                                            copiedFiles.Add(lAttachmentsPath);
                                            System.IO.File.Copy(sourcePath, lAttachmentsPath, true);
                                        }
                                    }
                                    catch (Exception lefFiles)
                                    {
                                        // The error is logged against the import run only when
                                        // logId is given. A general entry is always written as
                                        // well.
                                        if (logId != null)
                                            new DataExchangeWriteLog(logId, null, true) { ProcessName = $"{StringTable.GetParameterName(993832)}{brand.Descrizione}", ErrorID = 6043, ErrorMessage = lefFiles.Message }.WriteLogEntry();
                                        new DataExchangeWriteLog() { ProcessName = $"{StringTable.GetParameterName(993832)}{brand.Descrizione}", ErrorID = 6043, ErrorMessage = lefFiles.Message }.WriteLogEntry();
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        processedFiles.Add(lAttachmentsPath);
                                        copiedFiles.Add(lAttachmentsPath);
                                        System.IO.File.Copy(sourcePath, lAttachmentsPath, true);
                                    }
                                    catch (Exception lefFiles)
                                    {
                                        if (logId != null)
                                            new DataExchangeWriteLog(logId, null, true) { ProcessName = $"{StringTable.GetParameterName(993832)}{brand.Descrizione}", ErrorID = 6044, ErrorMessage = lefFiles.Message }.WriteLogEntry();
                                        new DataExchangeWriteLog() { ProcessName = $"{StringTable.GetParameterName(993832)}{brand.Descrizione}", ErrorID = 6044, ErrorMessage = lefFiles.Message }.WriteLogEntry();
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // Rows whose name is null fail in the lookup above and are skipped here
                        // without any log entry.
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Single-pass variant that copies straight into the brand folder, with no subfolder. Path
        /// building and directory creation are not inside a try, so an exception there ends the
        /// whole loop.
        /// </summary>
        private void CopyFilesFromRows(System.Data.DataTable table, List<string> sourceFiles, ref List<string> processedFiles, string libraryRoot, velsaVex.Models.Brand brand, ref List<string> copiedFiles, Guid? logId)
        {
            foreach (DataRow row in table.Rows)
            {
                var fileName = row.Field<string>(StringTable.GetParameterName(1055171));
                if (!string.IsNullOrEmpty(fileName))
                {
                    // When the marker is present, only the text before the first comma is used.
                    // For example, ",b.jpg" gives an empty name, and the row is skipped below.
                    if (fileName.Contains(StringTable.GetParameterName(963278)))
                    {
                        fileName = fileName.Split(',')[0];
                    }
                }
                if (string.IsNullOrEmpty(fileName))
                {
                    continue;
                }
                // Only spaces are trimmed, so "a.jpg, b.jpg" yields "a.jpg".
                fileName = fileName.Trim(' ');
                // Unlike the per-folder pass, this matches the full name, extension included. The
                // match is case-insensitive, can fall anywhere in the source path, and the first
                // match in list order wins.
                var sourcePath = sourceFiles.FirstOrDefault(j => { return j.ToUpper().Contains(fileName.ToUpper()); });
                if (!string.IsNullOrEmpty(sourcePath))
                {
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        var lAttachmentsPath = Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, libraryRoot, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(fileName));


                        DirectoryInfo dirInfoAttachmentsPath = Directory.CreateDirectory(Path.GetDirectoryName(lAttachmentsPath));
                        if (System.IO.File.Exists(lAttachmentsPath))
                        {
                            FileInfo lfileInfo = new FileInfo(lAttachmentsPath);
                            processedFiles.Add(lAttachmentsPath);
                            try
                            {
                                string sourceHash;
                                string targetHash;
                                using (MD5 lMD5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(lfileInfo.FullName))
                                    {
                                        targetHash = BitConverter.ToString(lMD5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                                    }
                                }
                                lfileInfo = new FileInfo(sourcePath);
                                using (MD5 md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(lfileInfo.FullName))
                                    {
                                        sourceHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                                    }
                                }

                                if (!sourceHash.Equals(targetHash))
                                {
                                    copiedFiles.Add(lAttachmentsPath);
                                    System.IO.File.Copy(sourcePath, lAttachmentsPath, true);
                                }
                                continue;
                            }
                            catch (Exception lefFiles)
                            {
                                // 6045 marks a failed compare or overwrite of an existing target.
                                // 6046 marks a failed copy to a new target.
                                if (logId != null)
                                    new DataExchangeWriteLog(logId, null, true) { ProcessName = $"{StringTable.GetParameterName(1017616)}{brand.Descrizione}", ErrorID = 6045, ErrorMessage = lefFiles.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = $"{StringTable.GetParameterName(1017616)}{brand.Descrizione}", ErrorID = 6045, ErrorMessage = lefFiles.Message }.WriteLogEntry();
                                continue;
                            }
                        }
                        else
                        {
                            try
                            {
                                processedFiles.Add(lAttachmentsPath);
                                copiedFiles.Add(lAttachmentsPath);
                                System.IO.File.Copy(sourcePath, lAttachmentsPath, true);
                            }
                            catch (Exception lefFiles)
                            {
                                if (logId != null)
                                    new DataExchangeWriteLog(logId, null, true) { ProcessName = $"{StringTable.GetParameterName(1017616)}{brand.Descrizione}", ErrorID = 6046, ErrorMessage = lefFiles.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = $"{StringTable.GetParameterName(1017616)}{brand.Descrizione}", ErrorID = 6046, ErrorMessage = lefFiles.Message }.WriteLogEntry();
                            }
                        }
                    }
                }
            }
        }


    }
}
