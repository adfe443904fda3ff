/*
 * Downloads the files listed in the rows into one folder per language under the brand's library
 * folder, then deletes every file below that brand folder not downloaded in this run. The same
 * downloadedFiles list is passed to each download call, and the cleanup keeps only the paths that
 * list holds afterward. Each failure is logged twice: once against logId when one is given, and
 * once without it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleImportController2 : velsaVex.DataExchange.DataExchangeBaseController
    {
        private void CopyLibraryFiles(List<DataRow> rows, ref List<string> output, string libraryName, velsaVex.Models.Brand brand, ref List<string> messages, Guid? logId, velsaVex.DAL.IQuoteContext context)
        {
            try
            {
                List<string> downloadedFiles = new List<string>();
                // If anything in this loop throws, the outer catch takes over, so the stale-file
                // cleanup is skipped and no files are deleted in that run.
                foreach (DataRow row in rows)
                {
                    String fileName = row.Field<string>(StringTable.GetParameterName(1055847));
                    string url = row.Field<string>(StringTable.GetParameterName(1056634));
                    string languageKey = row.Field<string>(StringTable.GetParameterName(1055864));
                    // One row can be written to several folders, since its language key maps to a
                    // list of folder names.
                    foreach (string folder in languageColumns[languageKey])
                    {
                        // The slashes in the brand folder are turned into backslashes, and
                        // Path.GetFileName drops any directory part of fileName.
                        String targetPath = Path.Combine(LibPath, libraryName, brand.LibraryFolder.Replace('/', '\\'), folder, Path.GetFileName(fileName));
                        // Directory.CreateDirectory does nothing if the folder already exists, so
                        // repeated rows for the same folder are harmless.
                        DirectoryInfo directory = Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                        CustomerLogger.DownloadFileWithRetry(url, targetPath, downloadedFiles, logId);
                    }
                }

                // A file survives only if its path is in downloadedFiles, ignoring letter case; the search
                // covers every language folder below the brand folder.
                List<string> staleFiles = Directory.GetFiles(Path.Combine(LibPath, libraryName, brand.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(948756), SearchOption.AllDirectories).Where(file => !downloadedFiles.Contains(file, StringComparer.OrdinalIgnoreCase)).ToList();
                foreach (string staleFile in staleFiles)
                {
                    // A failed delete is logged and the loop goes on to the remaining stale files.
                    try
                    {
                        File.Delete(staleFile);
                    }
                    catch (Exception deleteException)
                    {
                        if (logId.HasValue) new DataExchangeWriteLog(logId, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(1056651) + brand.Descrizione,
                            ErrorID = 5983,
                            ErrorMessage = deleteException.Message,
                        }.WriteLogEntry();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(1056651) + brand.Descrizione,
                            ErrorID = 5983,
                            ErrorMessage = deleteException.Message,
                        }.WriteLogEntry();
                    }
                }
            }
            catch (Exception exception)
            {
                // Reached for errors in the downloads or in listing the stale files; delete
                // failures are caught in the inner handler instead.
                if (logId.HasValue) new DataExchangeWriteLog(logId, null, true)
                {
                    ProcessName = StringTable.GetParameterName(993832) + brand.Descrizione,
                    ErrorID = 5987,
                    ErrorMessage = exception.Message,
                }.WriteLogEntry();
                new DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(993832) + brand.Descrizione,
                    ErrorID = 5987,
                    ErrorMessage = exception.Message,
                }.WriteLogEntry();
            }
        }
    }
}
