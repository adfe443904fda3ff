/*
 * Downloads a named zip from FTP into the local articles folder under LibPath, extracts it there,
 * and imports each extracted file's article descriptions into the brand found from that file's
 * name. Each entry runs through a fresh BrandDataSyncController. Progress goes to
 * ThreadManagerController per entry. Failed or skipped entries are logged and counted. The method
 * returns true only when that count stays zero, and any exception is logged with code 5108 and
 * yields false. IsInsideFolder checks both the download target and every extracted path.
 * CurrentExchange, a member of this partial class, is overwritten for each entry.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Http;
using iQuoteSQLiteManager;
using velsaVex.Models;
using System.Threading.Tasks;
using velsaVex.Clients;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Controllers;
using ArticleImport;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Resolves both paths to full form and compares prefixes ignoring case. Exactly one
        /// trailing separator is forced onto the root, so with base "C:\lib\art" the path
        /// "C:\lib\artX\f" is rejected while "C:\lib\art\f" passes. An empty or null base means the
        /// current directory, and the base folder itself, without a trailing separator, returns
        /// false.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public async Task<bool> ConnectDataExchangeFtpAndImport(string NomeFile, Guid? ThreadId)
        {
            int result = 0;
            try
            {
                // A GroupUser is required to build the client that supplies the FTP settings;
                // without one the throw lands in the catch below and the method returns false.
                var instance = new IQuoteContext();

                GenericClient gc = null;
                if (!String.IsNullOrEmpty(instance.GroupUser))
                {
                    gc = new GenericClient(instance.GroupUser, instance.GroupPassword);
                }
                else
                {
                    throw new Exception("GroupUser/GroupPassword is null");
                }
                var ftpSettings =await gc.GetFtpNameAdvanced();
                var FtpUrl = $"{IQuoteContext.FtpName}/{velsaVex.DAL.IQuoteContext.FtpArticoliPath}/{NomeFile}";
                var PathToSave = Path.Combine(IQuoteContext.LibPath, velsaVex.DAL.IQuoteContext.FtpArticoliPath, NomeFile);
                // Rejects a NomeFile whose segments, such as "..", would place the download
                // outside the articles folder; this runs before any network call.
                if (!IsInsideFolder(Path.Combine(IQuoteContext.LibPath, velsaVex.DAL.IQuoteContext.FtpArticoliPath), PathToSave))
                {
                    throw new Exception($"Nome file non valido: {NomeFile}");
                }
                await DataExchangeFtp.DownloadFileAsync(FtpUrl, PathToSave, ftpSettings, instance, null, 100);

                // A missing file after the download is turned into an exception so the catch logs
                // it and returns false.
                if (!File.Exists(PathToSave))
                {
                    throw new Exception();
                }
                // Entries are extracted into the same folder as the zip, and their names drive the
                // loop below.
                List<string> listaArticoli = ZipUtils.ExtractAllNames(PathToSave, null, Path.Combine(IQuoteContext.LibPath, velsaVex.DAL.IQuoteContext.FtpArticoliPath), false, false);
                // The 60 progress units are split evenly across entries: 4 entries give 15 each.
                // With zero entries the value is infinity but is never used, since the loop body
                // doesn't run.
                double percentage = 60d / listaArticoli.Count;
                var articoliFolder = Path.Combine(IQuoteContext.LibPath, velsaVex.DAL.IQuoteContext.FtpArticoliPath);
                foreach (var ArticoliZip in listaArticoli)
                {
                    var pathRows = Path.Combine(IQuoteContext.LibPath, velsaVex.DAL.IQuoteContext.FtpArticoliPath, ArticoliZip);
                    // An entry that resolves outside the folder counts as a failure and still
                    // advances progress, but it is neither read nor deleted.
                    if (!IsInsideFolder(articoliFolder, pathRows))
                    {
                        result++;
                        ThreadManagerController.IncrementMainProgress(ThreadId, percentage);
                        continue;
                    }
                    CurrentExchange = new DataExchange();
                    CurrentExchange.ReadXmlPartial(pathRows, false);

                    // Files without descriptions skip the brand sync but are still deleted and
                    // advance progress below.
                    if (CurrentExchange.ArticoloDescrizione.Lista.Count > 0)
                    {
                        // The brand description is the file name without extension, cut at the
                        // last underscore: "ABC_01.xml" gives "ABC", "ABC.xml" stays "ABC", and
                        // "_x.xml" stays "_x" because the underscore is at index 0.
                        var idBrandFromIntestazione = Path.GetFileNameWithoutExtension(ArticoliZip);
                        var len = idBrandFromIntestazione.LastIndexOf('_');
                        idBrandFromIntestazione = len > 0 ? idBrandFromIntestazione.Substring(0, len) : idBrandFromIntestazione;
                        var brand = instance.Brands.FirstOrDefault(i => i.Descrizione == idBrandFromIntestazione);
                        if (brand == null)
                        {
                            // An unknown brand is logged and counted, and continue skips the file
                            // deletion and progress increment below for this entry.
                            new DataExchangeWriteLog()
                            {
                                ErrorID = 6121,
                                ProcessName = "ImportaArticoliSenzaTrigger",
                                ErrorMessage = $"Il codice articolo {idBrandFromIntestazione} non è presente nell'anagrafica del file {ArticoliZip}"
                            }.WriteLogEntry();

                            result++;
                            continue;
                        }
                        // Each brand gets its own Article exchange, filled with a copy of the
                        // descriptions read above.
                        var brandDataSync = new BrandDataSyncController()
                        {
                            de = new DataExchange(DataExchangeType.Article)
                            {
                                Brand = brand
                            }
                        };

                        brandDataSync.de.ArticoloDescrizione.Lista.AddRange(CurrentExchange.ArticoloDescrizione.Lista);
                        // A nonzero result from SyncBrandData is treated as failure: it is logged
                        // and counted, but the loop goes on to delete the file.
                        if (brandDataSync.SyncBrandData(null, false, instance) != 0)
                        {
                            new DataExchangeWriteLog()
                            {
                                ErrorID = 6121,
                                ProcessName = "ImportaArticoliSenzaTrigger",
                                ErrorMessage = $"Probelma all'irmportazione del codice articolo {idBrandFromIntestazione} del file {ArticoliZip}"
                            }.WriteLogEntry();

                            result++;

                        }
                    }
            
                    // Deletion errors are swallowed so one locked file doesn't abort the remaining
                    // entries.
                    try
                    {
                        File.Delete(pathRows);
                    }
                    catch
                    {
                        // ignored
                    }
                    bool continua =  ThreadManagerController.IncrementMainProgress(ThreadId, percentage);

                }

                try
                {
                    // Removes the downloaded zip once every entry has been handled; failures here
                    // don't affect the result.
                    File.Delete(PathToSave);
                }
                catch
                {
                    // ignored
                }


                return result == 0;

            }
            catch (Exception ex)
            {
                // RowNumber records how many entries had failed before the exception was thrown.
                new DataExchangeWriteLog()
                {
                    ErrorMessage = ex.Message,
                    RowNumber = result,
                    ErrorID = 5108,

                }.WriteLogEntry();
                return false;
            }
        }
    }
}
