using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace ArticleImport
{
    internal partial class ArticleImportController : DataExchangeBaseController
    {
        /// <summary>
        /// Copies files named in the matching tables of the dataset into
        /// LibPath\folderName\&lt;brand library folder&gt;\&lt;mapped subfolder&gt;. A file is
        /// copied when the target is missing or its MD5 differs from the source.
        /// </summary>
        private void CopyDataSetFiles(DataSet dataSet, List<string> sourceFiles, ref List<string> libraryFiles, string folderName, Brand brand, ref List<string> copiedFiles, Guid? processId)
        {
            bool copyDone = true;
            Dictionary<string, Tuple<string, string>> folderMap = new Dictionary<string, Tuple<string, string>>();
            folderMap["RESOURCE"] = new Tuple<string, string>("BROCHURE", "BROCHURE_WEB_TRANS");
            folderMap["RESOURCE_AGENT"] = new Tuple<string, string>("SCHEDE_TECNICHE_P1", "SCHEDE_TECNICHE_P2");
            folderMap["RESOURCE_ARTICLE"] = new Tuple<string, string>("RESOURCE_ARTICLE", "CERTIFICAZIONI");
            folderMap["RESOURCE_NEWFORNITORIA"] = new Tuple<string, string>("SCHEDE_TECNICHE_ITA", "SCHEDE_TECNICHE_ITA");
            folderMap["RESOURCE_CERTIFICATE"] = new Tuple<string, string>("CERTIFICATI", "CERTIFICATI");
            folderMap["RESOURCE_EVENT"] = new Tuple<string, string>("EVENT", "EVENT");
            folderMap["RESOURCE_NEWS"] = new Tuple<string, string>("NEWS", "NEWS");
            folderMap["RERSOURCE_SAMPLE"] = new Tuple<string, string>("RERSOURCE_SAMPLE", "COLORIMETRIE");

            List<DataRow> rows = new List<DataRow>();
            string fileColumn = "";
            foreach (var mapping in folderMap)
            {
                rows.Clear();
                foreach (DataTable table in dataSet.Tables)
                {
                    // The upper-cased table name must equal the key, so the key RESOURCE does not
                    // match tables such as RESOURCE_AGENT. When several tables match, the rows of the
                    // last one are used.
                    if (table.TableName.ToUpper() == mapping.Key)
                    {

                        rows = table.Select().ToList();
                        // Only these two table names set the column, and this check is
                        // case-sensitive. For other mappings, the column chosen for an earlier
                        // mapping stays in effect.
                        if (table.TableName.Contains("RESOURCE_NEWFORNITORIA"))
                            fileColumn = "Family_Image";

                        else if (table.TableName.Contains("RESOURCE_CERTIFICATE"))
                            fileColumn = "APPROVAL";
                    }
                }

                foreach (DataRow row in rows)
                {
                    try
                    {
                        string fileName = row.Field<string>(fileColumn);

                        // The first source path whose file name equals the bare file name, ignoring
                        // case, wins. A null file name matches nothing, and the row is then
                        // skipped below.
                        string sourceFile = sourceFiles.FirstOrDefault(f => string.Equals(Path.GetFileName(f), Path.GetFileName(fileName), StringComparison.OrdinalIgnoreCase));
                        bool fileCopied = false;

                        if (string.IsNullOrEmpty(sourceFile) || string.IsNullOrEmpty(fileName))
                            continue;

                        string targetFile = Path.Combine(IQuoteContext.LibPath, folderName, brand.LibraryFolder.Replace('/', '\\'), mapping.Value.Item2, Path.GetFileName(fileName));
                        // This creates the whole chain if needed and does nothing when it already
                        // exists. It must run before the copy, which does not create folders.
                        DirectoryInfo libdirectory = Directory.CreateDirectory(Path.GetDirectoryName(targetFile));

                        if (File.Exists(targetFile))
                        {
                            FileInfo fi = new FileInfo(targetFile);

                            // Existing targets are listed as library files whether or not they get
                            // overwritten.
                            libraryFiles.Add(targetFile);

                            try
                            {

                                string sourceHash;
                                string targetHash;
                                // Contents are compared as 32-character uppercase hex MD5 strings,
                                // so timestamps and sizes play no part.
                                using (var md5 = MD5.Create())
                                {
                                    using (var targetStream = File.OpenRead(fi.FullName))
                                        targetHash = BitConverter.ToString(md5.ComputeHash(targetStream)).Replace("-", "");
                                }
                                fi = new FileInfo(sourceFile);
                                using (var sourceMd5 = MD5.Create())
                                {
                                    using (var sourceStream = File.OpenRead(fi.FullName))
                                        sourceHash = BitConverter.ToString(sourceMd5.ComputeHash(sourceStream)).Replace("-", "");
                                }
                                // Identical contents leave the target untouched and out of
                                // copiedFiles.
                                if (!sourceHash.Equals(targetHash))
                                {

                                    copiedFiles.Add(targetFile);


                                    File.Copy(sourceFile, targetFile, true);

                                    fileCopied = copyDone;
                                }
                            }
                            catch (Exception ex)
                            {
                                // With a process id, the error is logged twice: once under that id
                                // and always once without.
                                if (processId != null)
                                    new DataExchangeWriteLog(processId) { ProcessName = "Brands for brand: " + brand.Descrizione, ErrorID = 6043, ErrorMessage = ex.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = "Brands for brand: " + brand.Descrizione, ErrorID = 6043, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                        else
                        {
                            try
                            {
                                libraryFiles.Add(targetFile);

                                copiedFiles.Add(targetFile);

                                File.Copy(sourceFile, targetFile, true);

                                fileCopied = copyDone;
                            }
                            catch (Exception ex)
                            {
                                if (processId != null)
                                    new DataExchangeWriteLog(processId) { ProcessName = "Brands for brand: " + brand.Descrizione, ErrorID = 6044, ErrorMessage = ex.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = "Brands for brand: " + brand.Descrizione, ErrorID = 6044, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Copies only the Family_Image of each row, straight into the brand folder with no mapped
        /// subfolder. Failures are logged as 6045 when comparing or overwriting and as 6046 when
        /// copying a new file.
        /// </summary>
        private void CopyTableFiles(DataTable table, List<string> sourceFiles, ref List<string> libraryFiles, string folderName, Brand brand, ref List<string> copiedFiles, Guid? processId)
        {
            bool copyDone = true;
            foreach (DataRow row in table.Rows)
            {
                string fileName = row.Field<string>("Family_Image");
                if (!(string.IsNullOrEmpty(fileName)))
                {
                    if (fileName.Contains(","))
                    {
                        // Only the first of a comma-separated list is used. For example,
                        // "img1.jpg, img2.jpg" gives "img1.jpg".
                        fileName = fileName.Split(',')[0];
                    }
                }
                else
                {
                    continue;
                }
                // Only spaces are trimmed, so the leading space left after the split is removed
                // here.
                fileName = fileName.Trim(' ');

                string sourceFile = sourceFiles.FirstOrDefault(f => string.Equals(Path.GetFileName(f), Path.GetFileName(fileName), StringComparison.OrdinalIgnoreCase));
                bool fileCopied = false;
                if (!String.IsNullOrEmpty(sourceFile))
                {
                    // After splitting and trimming, the name can be empty (for example ",b.jpg" or
                    // " "). An empty name matches no source path at the lookup above, and this
                    // check also skips the row.
                    if (!(string.IsNullOrEmpty(fileName)))
                    {

                        string targetFile = Path.Combine(IQuoteContext.LibPath, folderName, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(fileName));
                        DirectoryInfo libdirectory = Directory.CreateDirectory(Path.GetDirectoryName(targetFile));

                        if (File.Exists(targetFile))
                        {
                            FileInfo fi = new FileInfo(targetFile);

                            libraryFiles.Add(targetFile);

                            try
                            {

                                string sourceHash;
                                string targetHash;
                                using (var md5 = MD5.Create())
                                {
                                    using (var targetStream = File.OpenRead(fi.FullName))
                                        targetHash = BitConverter.ToString(md5.ComputeHash(targetStream)).Replace("-", "");
                                }
                                fi = new FileInfo(sourceFile);
                                using (var sourceMd5 = MD5.Create())
                                {
                                    using (var sourceStream = File.OpenRead(fi.FullName))
                                        sourceHash = BitConverter.ToString(sourceMd5.ComputeHash(sourceStream)).Replace("-", "");
                                }
                                if (!sourceHash.Equals(targetHash))
                                {

                                    copiedFiles.Add(targetFile);


                                    File.Copy(sourceFile, targetFile, true);

                                    fileCopied = copyDone;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (processId != null)
                                    new DataExchangeWriteLog(processId) { ProcessName = "Brands family image for brand: " + brand.Descrizione, ErrorID = 6045, ErrorMessage = ex.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = "Brands family image for brand: " + brand.Descrizione, ErrorID = 6045, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                        else
                        {
                            try
                            {
                                libraryFiles.Add(targetFile);

                                copiedFiles.Add(targetFile);

                                File.Copy(sourceFile, targetFile, true);

                                fileCopied = copyDone;
                            }
                            catch (Exception ex)
                            {
                                if (processId != null)
                                    new DataExchangeWriteLog(processId) { ProcessName = "Brands family image for brand: " + brand.Descrizione, ErrorID = 6046, ErrorMessage = ex.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = "Brands family image for brand: " + brand.Descrizione, ErrorID = 6046, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                    }
                }
            }
        }
    }
}
