/*
 * Imports a price list from parsed file rows into queued price changes on the data exchange
 * object, and rebuilds a brand's video and CAD library folders from URLs listed in data tables.
 * ImportPriceList loads the list's stored prices keyed by article code, keeps only file codes
 * matching a known article, then creates, updates or leaves each price. It finally cancels any
 * active stored price the file no longer lists. SyncLibraryFiles picks the folders to sync, and
 * SyncLibraryFolder deletes and recreates each target folder before downloading into it.
 * DownloadFile logs and swallows per-file failures, while folder-level failures are logged and
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using ArticleImport;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange.Ixmelix
{
    public partial class IxmelixDataExchangeController : DataExchangeBaseController
    {
        private bool ImportPriceList(List<Tuple<string, string>> fileRow, Listino _listino, ref DataExchange dataExchange,
            Dictionary<string, Articolo> dicArticoli, ref bool retEmpty, Guid? dataExchangeId, IQuoteContext db)
        {
            try
            {
                // AsNoTracking means the context does not track these entities, so edits below
                // reach storage only through dataExchange.PrezzoListino.Lista. ToDictionary throws
                // on two non-cancelled prices for one article code; the catch then logs and
                // returns false.
                var query = db.PrezziListini.Include(p => p.Articolo).AsNoTracking().Where(p => p.Listino_Id == _listino.Id && p.Status != Stato.Cancellato);
                var dicPrezziListini = query.ToDictionary(p => p.Articolo.Codice, p => p);

                var prezziListiniList = new List<PrezzoListino>();
                // Duplicate codes in the file keep their first row: rows (A,"1,5") and (A,"2")
                // leave A priced from "1,5".
                var dicPrezzi = fileRow.GroupBy(p => p.Item1).ToDictionary(p => p.Key, p => p.First());
                // The intersection is an exact key match, so only file codes already equal to an
                // article key reach the loop.
                var intersectList = dicPrezzi.Keys.Intersect(dicArticoli.Keys);
                var listPrezzi = intersectList.ToDictionary(p => p, p => dicPrezzi[p]);

                Articolo prevArticolo = null;
                Articolo articolo = null;

                int n = 0;
                int edit = 0;
                // Each price adds an equal share of 100 to the progress bar, e.g. 4 prices give 25
                // each; an empty set uses 1 to avoid dividing by zero.
                var perc = 100.0 / (listPrezzi.Count > 0 ? listPrezzi.Count : 1);

                foreach (var prezzo in listPrezzi.Values)
                {
                    if (dataExchangeId != null)
                    {
                        ThreadManagerController.IncrementMainProgress(dataExchangeId, perc);
                    }

                    bool priceItemChanged = false;

                    var codice = prezzo.Item1.TrimEnd(' ').ToUpper();
                    Articolo matchedArticolo = null;
                    dicArticoli.TryGetValue(codice, out matchedArticolo);

                    if (matchedArticolo != null)
                    {
                        articolo = matchedArticolo;

                        // When the matched article differs from the previous one, the previous
                        // article's stored price is cancelled unless it was already collected in
                        // prezziListiniList, compared by Id.
                        if (prevArticolo != null && prevArticolo != articolo)
                        {
                            PrezzoListino priceToRem = null;
                            dicPrezziListini.TryGetValue(prevArticolo.Codice, out priceToRem);

                            if (priceToRem != null && !prezziListiniList.Any(p => p.Id == priceToRem.Id))
                            {
                                priceToRem.Status = Stato.Cancellato;
                                priceToRem.LastUpdateVersion = dataExchange.Brand.LastUpdateVersion;
                                dataExchange.PrezzoListino.Lista.Add(priceToRem);
                            }
                        }
                        prevArticolo = articolo;

                        PrezzoListino priceItem = null;
                        dicPrezziListini.TryGetValue(codice, out priceItem);

                        if (priceItem == null)
                        {
                            priceItem = new PrezzoListino
                            {
                                Articolo_Id = articolo.Id,
                                Listino_Id = _listino.Id,
                                Prezzo = ParseDouble(prezzo.Item2.Replace(',', '.')),
                                Id = Guid.NewGuid(),
                                Status = Stato.Attivo
                            };

                            // Adding to prezziListiniList marks the price as still listed, which
                            // keeps the final loop from cancelling it.
                            prezziListiniList.Add(priceItem);
                            priceItem.LastUpdateVersion = dataExchange.Brand.LastUpdateVersion;
                            n += 1;
                            // retEmpty is cleared whenever any file row matches an article, even
                            // if nothing ends up changed.
                            retEmpty = false;
                            dataExchange.PrezzoListino.Lista.Add(priceItem);
                        }
                        else
                        {
                            // A stored 10.0 against file text "10,00" parses equal, so this stays
                            // false unless the status check below differs.
                            priceItemChanged = priceItemChanged || priceItem.Prezzo != ParseDouble(prezzo.Item2.Replace(',', '.'));
                            priceItem.Prezzo = ParseDouble(prezzo.Item2.Replace(',', '.'));
                            // A null stored status counts as Attivo, and the price takes the
                            // article's status.
                            priceItemChanged = priceItemChanged || ((priceItem.Status ?? Stato.Attivo) != articolo.Status);
                            priceItem.Status = articolo.Status;
                            // Unchanged prices are still added here so they survive the
                            // cancellation loop, but only changed ones are queued on the exchange.
                            prezziListiniList.Add(priceItem);
                            retEmpty = false;

                            if (priceItemChanged)
                            {
                                priceItem.LastUpdateVersion = dataExchange.Brand.LastUpdateVersion;
                                edit += 1;
                                dataExchange.PrezzoListino.Lista.Add(priceItem);
                            }
                        }
                    }
                }

                // Set delete on the remaining prices.
                foreach (var prezzo in dicPrezziListini.Values.Where(p => p.Status == Stato.Attivo))
                {
                    var stillListed = prezziListiniList.Any(p => p.Id == prezzo.Id);
                    if (!stillListed)
                    {
                        prezzo.Status = Stato.Cancellato;
                        prezzo.LastUpdateVersion = dataExchange.Brand.LastUpdateVersion;
                        dataExchange.PrezzoListino.Lista.Add(prezzo);

                    }
                }
                // Returns true when the shared list holds any entry, including entries added
                // before this call, since dataExchange comes in by reference.
                return dataExchange.PrezzoListino.Lista.Count() > 0;
            }
            catch (Exception ex)
            {
                // On failure the error is written to the exchange's own log when an id is given,
                // then always to the general log, and the method returns false.
                if (dataExchangeId != null)
                {
                    new DataExchangeWriteLog(dataExchangeId, null, true)
                    {
                        ProcessName = "AggiornaListinoArticoli: " + _listino.Descrizione,
                        ErrorID = 5495,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = "AggiornaListinoArticoli: " + _listino.Descrizione,
                    ErrorID = 5495,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }

            return false;
        }

        /// <summary>
        /// Syncs only the video and CAD folders; the PDF case does nothing.
        /// </summary>
        internal void SyncLibraryFiles(DataTable files, DataTable imgs, Models.Brand brand, Guid? dataExchangeId, IQuoteContext db)
        {
            // Copies the context's library root into the controller's LibPath before any folder
            // work.
            LibPath = IQuoteContext.LibPath;

            var path = Path.Combine(db.PrivateAttachmentPath, "PrivateAttachments", brand.LibraryFolder);

            var tabList = new List<string> { "PdfList", "VideoYouTubeList", "CADList" };

            // Directory.GetFiles throws if the brand's attachment folder is missing, and nothing
            // here catches it, so the exception reaches the caller.
            var filesSaved = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories).ToList();
        
            filesSaved.RemoveAll(p => p.Contains("Logo"));
         
            foreach (var tab in tabList)
            {
                switch (tab)
                {
                    case "PdfList":
                        break;
                    case "VideoYouTubeList":
                        SyncLibraryFolder(files, imgs, brand, tab, dataExchangeId);
                        break;
                    case "CADList":
                        SyncLibraryFolder(files, imgs, brand, tab, dataExchangeId);
                        break;
                    default:
                        break;
                }
            }
        }

        private void SyncLibraryFolder(DataTable files, DataTable imgs, Brand brand, string tabName, Guid? dataExchangeId)
        {
            try
            {
                if (tabName == "VideoYouTubeList")
                {
                    var filesToDownload = new List<string>();
                    // The first column of every row in both tables is treated as a download URL.
                    filesToDownload.AddRange(files.Select().Select(p => p.Field<string>(0)));
                    filesToDownload.AddRange(imgs.Select().Select(p => p.Field<string>(0)));

                    var path = Path.Combine(IQuoteContext.LibPath, "VideoYouTubeList", brand.LibraryFolder);

                    // Removing the whole folder first makes its contents match the tables after
                    // the downloads, dropping files no longer listed.
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }

                    var folder = Directory.CreateDirectory(path);

                    foreach (var item in filesToDownload)
                    {
                        var url = item;
                        // The local file name is derived from the URL through GetSafeFileName, so
                        // two URLs mapping to the same name overwrite each other.
                        var path3 = Path.Combine(path, CustomerLogger.GetSafeFileName(url));
                        DownloadFile(url, path3, dataExchangeId);
                    }
                }
                else if (tabName == "CADList")
                {
                    var attachmentGroup = new List<string>();

                    foreach (var attach in ArticleColumnMappings)
                    {
                        // Cleared per mapping so each mapping downloads only the rows whose Id
                        // equals its Item4.
                        attachmentGroup.Clear();
                        attachmentGroup.AddRange(files.Select(string.Format("Id = '{0}'", attach.Item4)).Select(p => p.Field<string>(0)));
                        attachmentGroup.AddRange(imgs.Select(string.Format("Id = '{0}'", attach.Item4)).Select(p => p.Field<string>(0)));

                        // Every folder name in Item1 receives the same group of files.
                        foreach (var item in attach.Item1)
                        {
                            var attachPath = Path.Combine(IQuoteContext.LibPath, "CADList", brand.LibraryFolder, item);
                            // The delete is guarded so a folder that does not exist yet does not
                            // abort the sync.
                            try
                            {
                                Directory.Delete(attachPath, true);
                            }
                            catch (Exception ex)
                            {
                            }

                            var folderAttach = Directory.CreateDirectory(attachPath);

                            foreach (var attachItem in attachmentGroup)
                            {
                                var url = attachItem;
                                var fName = CustomerLogger.GetSafeFileName(url);

                                DownloadFile(url, Path.Combine(attachPath, fName), dataExchangeId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (dataExchangeId != null)
                {
                    new DataExchangeWriteLog(dataExchangeId, null, true)
                    {
                        ProcessName = "DownloadLibraryFolder",
                        ErrorID = 5495,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
                // Rethrown after logging, so a folder failure stops the sync and reaches
                // SyncLibraryFiles' caller.
                throw;
            }
        }

        private static void DownloadFile(string url, string filePath, Guid? dataExchangeId)
        {
            using (var client = new WebClient())
            {
                try
                {
                    // Sets TLS 1.2 for the whole process before each download, not just for this
                    // client.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    client.DownloadFile(url, filePath);
                }
                catch (Exception ex)
                {
                    // Download errors are logged only when an exchange id is given; otherwise they
                    // are silently dropped and the loop continues.
                    if (dataExchangeId != null)
                    {
                        new DataExchangeWriteLog(dataExchangeId, null, true)
                        {
                            ProcessName = "DownloadFile: " + Path.GetFileName(filePath),
                            ErrorID = 5495,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
            }
        }
    }
}
