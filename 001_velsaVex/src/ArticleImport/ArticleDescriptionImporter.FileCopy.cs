using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImporter : DataExchangeBaseController
    {
        /// <summary>
        /// Copies each row's attachment once per language in dictFileExchange, into a subfolder
        /// named after the language key. Paths are appended to the caller's copied and modified
        /// lists. Any per-row failure is either logged or swallowed, so the loop always continues.
        /// </summary>
        private void CopyRowFiles(DataTable dtFile, List<string> listaFile,  ref List<string> _filecopiati, string _workingFolder, Brand rowBrand, ref List<string> _filemodificati, Guid? IdRun)
        {
            Dictionary<string, string> dictFileExchange = new Dictionary<string, string>()
            {
                {"DOC_UK", "Inglese" },
                {"DOC_IT", "Italano" }
            };

            foreach (var fileExchange in dictFileExchange)
            {
                foreach (DataRow item in dtFile.Rows)
                {
                    try
                    {
                        string filename = item.Field<string>("Filename");
                        // Names are stored in the Italian form. For every other language the
                        // "Italano" token is swapped for that language's value to find the
                        // matching attachment.
                        if (fileExchange.Key != "DOC_IT")
                        {
                            filename = filename.Replace("Italano", fileExchange.Value);
                        }

                        // Substring match, so the first path in listaFile that contains the name
                        // wins. A short name can match a longer file name.
                        var searchFile = listaFile.FirstOrDefault(x => x.Contains(filename));

                        // A null Filename throws earlier, at the Replace or the Contains call. The
                        // outer catch swallows that error, so the row is skipped with no log
                        // entry.
                        if (string.IsNullOrEmpty(searchFile) || string.IsNullOrEmpty(filename))
                        {
                            continue;
                        }
                        // Slashes in LibraryFolder become backslashes. GetFileName drops any
                        // folder part of Filename, so only the bare name lands under the key
                        // folder.
                        string fileDestination = Path.Combine(IQuoteContext.LibPath, _workingFolder, rowBrand.LibraryFolder.Replace('/', '\\'), fileExchange.Key, Path.GetFileName(filename));

                        // No effect when the folder already exists.
                        Directory.CreateDirectory(Path.GetDirectoryName(fileDestination));
                        if (File.Exists(fileDestination))
                        {
                            FileInfo localFileInfo = new FileInfo(fileDestination);
                            // The destination is listed as copied before hashing, so it appears
                            // even when the content is unchanged or the comparison fails.
                            _filecopiati.Add(fileDestination);
                            try
                            {
                                string LocalMd5FileString;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(localFileInfo.FullName))
                                    {
                                        // Hex digest with the dashes removed: "9E-10-..." becomes
                                        // "9E10...". Both sides use the same format, so a plain
                                        // Equals is enough.
                                        LocalMd5FileString = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }

                                localFileInfo = new FileInfo(searchFile);
                                string ServerMd5FileString;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(localFileInfo.FullName))
                                    {
                                        ServerMd5FileString = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }
                                if (!ServerMd5FileString.Equals(LocalMd5FileString))
                                {
                                    _filemodificati.Add(fileDestination);
                                    File.Copy(searchFile, fileDestination, true);
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                //error copy

                                if (IdRun != null)
                                {
                                    // With a run id the error is written twice: once tied to the
                                    // run and once as a standalone entry.
                                    new DataExchangeWriteLog(IdRun, null, true) { ProcessName = _workingFolder + rowBrand.Descrizione, ErrorID = 6043, ErrorMessage = ex.Message }.WriteLogEntry();
                                }
                                new DataExchangeWriteLog() { ProcessName = _workingFolder + rowBrand.Descrizione, ErrorID = 6043, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                        else
                        {
                            try
                            {
                                // Both lists are filled before the copy, so a failed copy still
                                // leaves the path listed as copied and modified.
                                _filecopiati.Add(fileDestination);
                                _filemodificati.Add(fileDestination);
                                File.Copy(searchFile, fileDestination, true);

                            }
                            catch (Exception ex)
                            {
                                //error copy
                                if (IdRun != null)
                                {
                                    new DataExchangeWriteLog(IdRun, null, true) { ProcessName = _workingFolder + rowBrand.Descrizione, ErrorID = 6044, ErrorMessage = ex.Message }.WriteLogEntry();
                                }
                                new DataExchangeWriteLog() { ProcessName = _workingFolder + rowBrand.Descrizione, ErrorID = 6044, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// Copies one file per row into the brand folder, with no language subfolder. There is no
        /// outer catch here, so a failure outside the copy blocks propagates to the caller.
        /// </summary>
        private void CopyReferencedFiles(DataTable dtFile, List<string> listaFile, ref List<string> _filecopiati, string _workingFolder, Brand rowBrand, ref List<string> _filemodificati, Guid? IdRun)
        {
            foreach (DataRow item in dtFile.Rows)
            {
                string filename = item.Field<string>("Filename");
                if (!string.IsNullOrEmpty(filename))
                {
                    // A list such as "a.pdf, b.pdf" keeps only "a.pdf". The trim below removes the
                    // space left after a comma.
                    if (filename.Contains(","))
                    {
                        filename = filename.Split(',')[0];
                    }
                }
                if (string.IsNullOrEmpty(filename))
                {
                    continue;
                }

                // Only spaces are trimmed. Tabs or other whitespace stay part of the name used for
                // matching.
                filename = filename.Trim(' ');

                var searchFile = listaFile.FirstOrDefault(x => x.Contains(filename));


                if (!string.IsNullOrEmpty(searchFile))
                {
                    if (!string.IsNullOrEmpty(filename))
                    {
                        string fileDestination = Path.Combine(IQuoteContext.LibPath, _workingFolder, rowBrand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                        Directory.CreateDirectory(Path.GetDirectoryName(fileDestination));
                        if (File.Exists(fileDestination))
                        {
                            FileInfo localFileInfo = new FileInfo(fileDestination);
                            _filecopiati.Add(fileDestination);
                            try
                            {
                                string LocalMd5FileString;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(localFileInfo.FullName))
                                    {
                                        LocalMd5FileString = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }

                                localFileInfo = new FileInfo(searchFile);
                                string ServerMd5FileString;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(localFileInfo.FullName))
                                    {
                                        ServerMd5FileString = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }
                                // The file is overwritten only when its content differs. Listing
                                // it as modified is what tells the caller it was replaced.
                                if (!ServerMd5FileString.Equals(LocalMd5FileString))
                                {
                                    _filemodificati.Add(fileDestination);
                                    File.Copy(searchFile, fileDestination, true);
                                    continue;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                //error copy

                                if (IdRun != null)
                                {
                                    new DataExchangeWriteLog(IdRun, null, true) { ProcessName = _workingFolder + rowBrand.Descrizione, ErrorID = 6045, ErrorMessage = ex.Message }.WriteLogEntry();
                                }
                                new DataExchangeWriteLog() { ProcessName = _workingFolder + rowBrand.Descrizione, ErrorID = 6045, ErrorMessage = ex.Message }.WriteLogEntry();
                                // An error on one file never stops the remaining rows.
                                continue;
                            }
                        }
                        else
                        {
                            try
                            {
                                _filecopiati.Add(fileDestination);
                                _filemodificati.Add(fileDestination);
                                File.Copy(searchFile, fileDestination, true);


                            }
                            catch (Exception ex)
                            {
                                //error copy
                                if (IdRun != null)
                                {
                                    new DataExchangeWriteLog(IdRun, null, true) { ProcessName = _workingFolder + rowBrand.Descrizione, ErrorID = 6046, ErrorMessage = ex.Message }.WriteLogEntry();
                                }
                                new DataExchangeWriteLog() { ProcessName = _workingFolder + rowBrand.Descrizione, ErrorID = 6046, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                    }
                }
            }
        }
    }
}
