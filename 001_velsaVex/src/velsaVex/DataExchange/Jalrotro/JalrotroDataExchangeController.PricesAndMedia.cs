/*
 * Synchronises the price entries of one price list with rows from an import table, and downloads
 * media files into per-brand library folders. SyncPrices loads the list's non-cancelled entries
 * and matches each row's normalised code against the known articles. It creates or updates entries
 * and cancels entries that were not matched, and it queues each affected entry in
 * rt_exchange.PrezzoListino.Lista tagged with the brand's LastUpdateVersion. ImportMedia first
 * calls CopyFilesByFolder with the photo library string, then CopyMediaFiles with the docs string,
 * and the same processedDir list goes to every download. Each media method first deletes its brand
 * folder, then downloads file by file, logging errors to the process log when an id is given and
 * always to the general log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using velsaVex.DAL;
using velsaVex.Models;
using System.Data.Entity;
using velsaVex.Controllers;
using System.Drawing;
using velsaVex.Resources;
using ArticleImport;

namespace velsaVex.DataExchange.Jalrotro
{
    public partial class JalrotroDataExchangeController : DataExchangeBaseController
    {
        //Generazione Articoli Listino
        private bool SyncPrices(DataRow[] r,Listino listino, ref DataExchange rt_exchange, Dictionary<string, Articolo> Articoli, ref bool articoliListinoIntegri, 
            Guid? appProcessId, IQuoteContext db, bool fixZeroPrices = false)
        {
            try
            {
                // Existing entries keyed by article code are loaded without change tracking. If
                // two entries share a code, ToDictionary throws, which lands in the catch and
                // returns false.
                Dictionary<string, PrezzoListino> plDictionary = db.PrezziListini
                    .Where(item => item.Listino_Id == listino.Id && item.Status != Stato.Cancellato)
                    .AsNoTracking()
                    .ToDictionary(item => item.Articolo.Codice, item => item);

                List<string> duplicated, uniqueCodes;
                List<PrezzoListino> plCollection = new List<PrezzoListino>();
                uniqueCodes = new List<string>();
                duplicated = new List<string>();
                // A code seen more than once is added to duplicated once per repeat; e.g. rows "A1
                // " and "a1" both normalise to "A1". A null code in column 0 throws and ends in
                // the catch.
                foreach (DataRow dr in r)
                {
                    string art = dr.Field<string>(0).TrimEnd(' ').ToUpper();
                    if (!uniqueCodes.Contains(art))
                    {
                        uniqueCodes.Add(art);
                    } else
                    {
                        duplicated.Add(art);
                    }
                }
                // Grouping keeps only the first row per normalised code, so for a duplicated code
                // only the first row's price is used.
                Dictionary<string, DataRow> artRowsDict = r.GroupBy(a => a.Field<string>(0).TrimEnd(' ').ToUpper()).ToDictionary(a => a.Key, a => a.FirstOrDefault());

                // Only codes present both in the rows and in Articoli are processed; rows for
                // unknown articles are ignored here.
                var intersect = artRowsDict.Keys.Intersect(Articoli.Keys).ToDictionary(k => k, v => artRowsDict[v]);
                Articolo articolo = null;
                Articolo previousArticolo = null;
                int added = 0;
                int updated = 0;
                // Progress step per matched row: with 4 matched rows each adds 25. The guard
                // avoids division by zero when nothing matches.
                var perc = 100.0 / (intersect.Count > 0 ? intersect.Count : 1);
                foreach (DataRow articoloRow in intersect.Values)
                {
                    if (appProcessId != null)
                    {
                        bool isProcessActive = ThreadManagerController.IncrementMainProgress(appProcessId, perc);
                    }
                    bool changed = false;
                    string productCode = articoloRow.Field<string>(0).TrimEnd(' ').ToUpper() ;
                    Articolo art = null;
                    Articoli.TryGetValue(productCode, out art);
                    if (art != null)
                    {
                        articolo = art;
                        // When the article differs from the one handled in the previous pass, that
                        // article's stored entry is cancelled and queued, but only if no collected
                        // entry refers to the same Articolo object.
                        if (previousArticolo != null && previousArticolo != articolo)
                        {
                            PrezzoListino prevPriceListino;
                            plDictionary.TryGetValue(previousArticolo.Codice, out prevPriceListino);
                            if (prevPriceListino != null && !plCollection.Any(a => a.Articolo == prevPriceListino.Articolo))
                            {
                                prevPriceListino.Status = Stato.Cancellato;
                                prevPriceListino.LastUpdateVersion = rt_exchange.Brand.LastUpdateVersion;
                                rt_exchange.PrezzoListino.Lista.Add(prevPriceListino);
                            }
                            previousArticolo = articolo;
                        }

                        // On the first matched row this records the current article so the
                        // comparison above has a previous value.
                        if (previousArticolo == null)
                        {
                            previousArticolo = articolo;
                        }

                        PrezzoListino pl;
                        plDictionary.TryGetValue(productCode, out pl);
                        // Falls back to an entry already queued in rt_exchange for this list and
                        // article, compared by reference.
                        if (pl == null)
                        {
                            pl = rt_exchange.PrezzoListino.Lista.FirstOrDefault(a => a.Listino == listino && a.Articolo == articolo);
                        }
                        if (pl == null)
                        {
                            // A new entry gets price 0 when fixZeroPrices is set, otherwise the
                            // value of column 2 parsed by ParseDouble.
                            pl = new PrezzoListino()
                            {
                                Articolo_Id = art.Id,
                                Listino_Id = listino.Id,
                                Prezzo = fixZeroPrices ? 0 : ParseDouble(artRowsDict[productCode].Field<string>(2)),
                                Id = System.Guid.NewGuid(),
                                Status = Stato.Attivo
                            };
                            plCollection.Add(pl);
                            pl.LastUpdateVersion = rt_exchange.Brand.LastUpdateVersion;
                            added++;
                            // This flag is cleared for every matched row, whether the entry is new
                            // or existing.
                            articoliListinoIntegri = false;
                            rt_exchange.PrezzoListino.Lista.Add(pl);
                        } else
                        {
                            // changed gathers price, status, list and article differences; e.g. a
                            // stored price of 10 against a row value of "12" sets it. A null
                            // Status counts as Attivo. The list and article checks use the
                            // navigation properties, so a null Listino differs from a non-null
                            // list.
                            changed |= pl.Prezzo != (fixZeroPrices ? 0 : ParseDouble(artRowsDict[productCode].Field<string>(2)));
                            pl.Prezzo = fixZeroPrices ? 0 : ParseDouble(artRowsDict[productCode].Field<string>(2));
                            changed |= (pl.Status ?? Stato.Attivo) != Stato.Attivo;
                            pl.Status = Stato.Attivo;
                            changed |= pl.Listino?.Id != listino?.Id;
                            pl.Listino_Id = listino.Id;
                            changed |= pl.Articolo?.Id != art?.Id;
                            pl.Articolo_Id = art.Id;
                            // Every matched entry is collected, changed or not, so the final sweep
                            // does not cancel it.
                            plCollection.Add(pl);

                            articoliListinoIntegri = false;
                            // Only changed entries receive the new version and are queued;
                            // unchanged ones stay out of the queue.
                            if (changed)
                            {
                                pl.LastUpdateVersion = rt_exchange.Brand.LastUpdateVersion;
                                updated++;
                                rt_exchange.PrezzoListino.Lista.Add(pl);
                            }
                        }
                    }
                }
                // Any loaded entry not collected in this run, compared by reference, is cancelled,
                // stamped and queued.
                var toBeRemoved = plDictionary.Values.Where(item => item.Status != Stato.Cancellato);
                foreach (PrezzoListino pl in toBeRemoved)
                {
                    if (!plCollection.Any(a => a == pl))
                    {
                        pl.Status = Stato.Cancellato;
                        pl.LastUpdateVersion = rt_exchange.Brand.LastUpdateVersion;
                        pl.Listino_Id = listino.Id;
                        rt_exchange.PrezzoListino.Lista.Add(pl);
                    }
                }
                // True whenever the queue holds any entry, including entries that were in it
                // before this call.
                return rt_exchange.PrezzoListino.Lista.Count > 0;
            }
            catch (Exception ex)
            {
                // On failure the error goes to the process log when an id is given, and always to
                // the general log.
                if (appProcessId != null)
                    new DataExchangeWriteLog(appProcessId, null, true) { ProcessName = Resource.ArticoliListinoImportProcessName + listino.Descrizione, ErrorID = 5495, ErrorMessage = ex.Message }.WriteLogEntry();
                new DataExchangeWriteLog() { ProcessName = Resource.ArticoliListinoImportProcessName + listino.Descrizione, ErrorID = 5495, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        internal void ImportMedia(DataTable rows, Brand brand, Guid? appProcessId, IQuoteContext db)
        {
            // processedDir is shared by both calls, so the same list goes to every download in
            // both passes.
            List<string> processedDir = new List<string>();
            List<string> failedDowlands = new List<string>();
            CopyFilesByFolder(rows, null, ref processedDir, Resource.LibPhotosString, brand, ref failedDowlands, appProcessId);
            CopyMediaFiles(rows, null, ref processedDir, Resource.LibDocsString, brand, ref failedDowlands, appProcessId);
        }

        private void CopyMediaFiles(DataTable r, List<string> deleteSet, ref List<string> processedDir, string fileType, Brand brand, ref List<string> failedDowlands, Guid? appProcessId)
        {
            // Deletes the brand folder for this file type before downloading; any failure there,
            // such as a missing folder, is ignored.
            string libPath = Path.Combine(IQuoteContext.LibPath, fileType, brand.Descrizione);
            try
            {
                Directory.Delete(libPath, true);
            }
            catch (Exception) { }
            foreach (DataRow dr in r.Rows)
            {
                string path = dr.Field<string>(AnagExportConfig.JALROTRO_COL_L_LINK);
                if (!string.IsNullOrEmpty(path))
                {
                    // Only http and https links are downloaded, each to a file named by
                    // GetSafeFileName of the link.
                    if (path.StartsWith("http://") || path.StartsWith("https://"))
                    {
                        libPath = Path.Combine(IQuoteContext.LibPath, fileType, brand.Descrizione, CustomerLogger.GetSafeFileName(path));
                        Directory.CreateDirectory(Path.GetDirectoryName(libPath));
                        CustomerLogger.DownloadFileWithRetry(path, libPath, processedDir, appProcessId);

                        try
                        {
                            // The downloaded file is overwritten with the bitmap from
                            // LoadThumbnail. A failure there is logged with error 5509 and the
                            // loop moves on to the next row.
                            Bitmap resourceImage = MediaController.LoadThumbnail(libPath);
                            resourceImage.Save(libPath);
                        }
                        catch (Exception ex)
                        {
                            if (appProcessId != null)
                                new DataExchangeWriteLog(appProcessId, null, true) { ProcessName = Resource.ImportLibraryProcessName + brand.Descrizione, ErrorID = 5509, ErrorMessage = ex.Message }.WriteLogEntry();
                            new DataExchangeWriteLog() { ProcessName = Resource.ImportLibraryProcessName + brand.Descrizione, ErrorID = 5509, ErrorMessage = ex.Message }.WriteLogEntry();
                        }
                    }
                }
            }
        }

        private void CopyFilesByFolder(DataTable r, List<string> deleteSet, ref List<string> processedDir, string fileType, Brand brand, ref List<string> failedDowlands, Guid? appProcessId)
        {
            string libPath = Path.Combine(IQuoteContext.LibPath, fileType, brand.Descrizione);
            try
            {
                Directory.Delete(libPath, true);
            }
            catch (Exception) { }
            foreach (DataRow dr in r.Rows)
            {
                try
                {
                    // For each mapping the target name comes from the row's article code through
                    // PATH_FORMAT_DOCS. The docs prefix is used when Item1 equals FILETYPE_DOCS,
                    // otherwise the photos prefix, and the source comes from LIB_FILE_FORMAT.
                    foreach (Tuple<string, List<string>> tpl in columnMappings)
                    {
                        string pathPre = tpl.Item1 == JalrotroDataExchangeController.FILETYPE_DOCS ? Resource.PreLibDocsString : Resource.PreLibPhotosString;
                        string path = string.Format(JalrotroDataExchangeController.PATH_FORMAT_DOCS, pathPre, dr.Field<string>(AnagExportConfig.JALROTRO_COL_L_ART_CODE));
                        string libFile = string.Format(JalrotroDataExchangeController.LIB_FILE_FORMAT, path);
                        foreach (string item in tpl.Item2)
                        {
                            // The same source file is downloaded once into each subfolder listed
                            // in Item2.
                            libPath = Path.Combine(new string[] { IQuoteContext.LibPath, fileType, brand.Descrizione, item, path });
                            // Skips any target that resolves outside the brand folder, e.g. when
                            // the article code contains ".." segments.
                            if (!IsInsideFolder(Path.Combine(IQuoteContext.LibPath, fileType, brand.Descrizione), libPath))
                                continue;
                            Directory.CreateDirectory(Path.GetDirectoryName(libPath));
                            CustomerLogger.DownloadFileWithRetry(libFile, libPath, processedDir, appProcessId);
                        }
                    }
                } catch (Exception ex)
                {
                    if (appProcessId != null)
                        new DataExchangeWriteLog(appProcessId, null, true) { ProcessName = Resource.ImportLibraryProcessName + brand.Descrizione, ErrorID = 5512, ErrorMessage = ex.Message }.WriteLogEntry();
                    new DataExchangeWriteLog() { ProcessName = Resource.ImportLibraryProcessName + brand.Descrizione, ErrorID = 5512, ErrorMessage = ex.Message }.WriteLogEntry();
                }
            }
        }

        private static bool IsInsideFolder(string baseFolder, string candidate)
        {
            // An empty base means the current directory. The trailing separator keeps "lib/BrandA"
            // from matching "lib/BrandAB/x".
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullBase += Path.DirectorySeparatorChar;
            string fullCandidate = Path.GetFullPath(candidate);
            // The prefix test ignores case, so "LIB/brand" and "lib/Brand" count as the same
            // folder.
            return fullCandidate.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
    }
}
