/*
 * Builds the tree of library files that must be downloaded to bring each locally enabled brand up
 * to date, and reports progress to the thread manager as it goes. It first asks a remote client
 * for the brand list and a group value. For each brand whose local row is active, it checks or
 * downloads that brand's zip, reads the tab-separated path listing and filters entries by folder
 * rules and by bits of the group value. A second pass compares each listing with local files,
 * deletes local files no longer listed and turns the differing entries into download items.
 * Finally it removes the New and Old folders, appends the key-file entries and returns the sorted
 * result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Data.Entity;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Web.UI;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using static velsaVex.Controllers.ThreadManagerController.ThreadInfo;
using System.Threading;
using velsaVex.Controllers;
using System.Net.Http;
using velsaVex.Clients;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeLiveUpdateController : DataExchangeBaseController
    {
        /// <summary>
        /// PER AGGIORNAMENTO LANCIATO DALLA PROPRIA APPLICAZIONE
        /// </summary>
        public async Task<FileAggiornamento> getFileAggiornamentoAsync(Guid? threadID, double threshold, bool isForced)
        {
            // The result stays empty, with no type or items set, when nothing needs updating; it
            // is returned only when the whole try block completes without an early return.
            FileAggiornamento filesDaAggiornare = new FileAggiornamento();

            // The context is disposed on every return path, including the early returns and both
            // catch blocks, which still read its language code before leaving.
            using (var db = new IQuoteContext(threadID))
            {
                try
                {
                    double progress = 0;

                    // With threshold 100 progress starts at zero; otherwise it continues from the
                    // thread's current main progress, so this run's share is added on top of work
                    // already reported.
                    if (threshold != 100)
                    {
                        var threadInfo = ThreadManagerController.GetThreadInfo(threadID);
                        progress = threadInfo == null ? 0 : threadInfo.ProgressMain;
                    }

                    bool stop = ThreadManagerController.IsThreadStopped(threadID, progress);

                    /*============= Percorso di CAB ======= */

                    GenericClient client = null;

                    // Group credentials are required; without them the method throws, and the
                    // generic catch below logs it and turns it into a null result.
                    if (!string.IsNullOrEmpty(db.GroupUser))
                    {
                        client = new GenericClient(db.GroupUser, db.GroupPassword);
                    }
                    else
                    {
                        throw new Exception(Localization.get(D.IQUOTE_ERR1225068, db.codLingua));
                    }

                    string nameZipFile = null;

                    bool scaricaFile = false;

                    string hashFile = "";

                    string filePath = "";

                    //Cerca esclusivamente i marchi che sono supportati
                    var ListaBrands = await client.GetListaBrands();

                    // The group value drives both the early exit below and the bit tests that
                    // later filter each brand's file listing.
                    int val = await client.GetApplicazioniGruppo();

                    // Se non riesco a verificare l'appartenenza al gruppo lavoro con i dati in locale
                    if (val == -1)
                    {
                        // When membership cannot be verified, the thread gets an empty download
                        // list and an empty result is returned, so no file is deleted or
                        // scheduled.
                        if (threadID != null)
                        {
                            ThreadManagerController.EditStatiThreads(threadID, new FileAggiornamento { ElementiDaScaricare = new List<FileAggiornamento>() });
                        }

                        return new FileAggiornamento();
                    }

                    var marchiDaAggiornare = new List<FileAggiornamento>();

                    // First-pass step per brand: forced mode gives 10% of the threshold split
                    // across all remote brands, e.g. threshold 100 and 4 brands gives 2.5 each;
                    // otherwise 50% is split the same way, with the count raised to at least 1.
                    double singlestep = 10 * threshold / 100;
                    int count = ListaBrands.Count();

                    singlestep /= count;
                    if (!isForced)
                    {
                        double singlestepPreCaricamento = 50 * threshold / 100;
                        double countPreCaricamento = ListaBrands.Count() > 0 ? ListaBrands.Count() : 1;
                        singlestep = singlestepPreCaricamento / countPreCaricamento;
                    }
                    
                    List<Tuple<Brand, Dictionary<string, string>>> listapacchettiBrads = new List<Tuple<Brand, Dictionary<string, string>>>();

                    foreach (Brand brand in ListaBrands)
                    {
                        // Remote brands are matched to local rows by Id; a brand with no local
                        // row, or with StatoBrand 0, is skipped and adds no progress.
                        Brand marchioData = db.Brands.FirstOrDefault(x => x.Id == brand.Id);

                        if (marchioData == null || marchioData.StatoBrand == 0)
                        {
                            continue;
                        }
                        
                        string descMarchio = brand.Descrizione;
                        nameZipFile = null;
                        scaricaFile = false;
                        if (brand != null)
                        {
                            nameZipFile = string.Format(IQuoteContext.LibPath + "{0}\\{0}.zip", brand.LibraryFolder, brand.Descrizione);
                        }

                        // The path is LibPath, then LibraryFolder, then a zip named after that
                        // same folder, e.g. folder X gives LibPath + X\X.zip.
                        filePath = string.Format(IQuoteContext.LibPath + @"{0}\{0}.zip", brand.LibraryFolder, brand.Descrizione);

                        // An existing zip is hashed and the server decides whether a newer package
                        // is available; a missing zip always forces a download.
                        if (File.Exists(filePath))
                        {
                            // calcolo l'hash del file
                            hashFile = "";
                            try
                            {
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(filePath))
                                    {
                                        // The MD5 bytes become uppercase hex with the dashes
                                        // removed, e.g. bytes 0A-1B become 0A1B.
                                        hashFile = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // A hashing failure is only logged; the hash stays empty and is
                                // sent to the server as it is.
                                new DataExchangeWriteLog() { ProcessName = System.Reflection.MethodBase.GetCurrentMethod().Name, RowNumber = 7334, ErrorMessage = e.Message}.saveLog();
                            }

                            // Chiedo ad IQ se è disponibile un pacchetto da scaricare
                            scaricaFile = await client.GetHashZipFile(hashFile, Path.GetFileNameWithoutExtension(filePath), brand.Descrizione);
                        }
                        else
                        {
                            scaricaFile = true;
                        }

                        if (scaricaFile)
                        {
                            // The download controller returns the name of the listing file to read
                            // next; an empty or null name ends the whole run with an error status,
                            // not just this brand.
                            DataExchangeDownloadFilesController downloadFilesCTRL = new DataExchangeDownloadFilesController(threadID);

                            nameZipFile = await downloadFilesCTRL.DownloadFilesZipAsync(Path.GetFileName(filePath), brand, db);

                            if (string.IsNullOrEmpty(nameZipFile))
                            {                                
                                if (threadID != null)
                                {
                                    ThreadManagerController.EditStatiThreads(threadID, Localization.get(D.IQUOTE_ERR952097, db.codLingua));
                                }
                                return new FileAggiornamento();
                            }
                        }
                        else
                        {
                            // When the local zip is current, it is extracted again and the
                            // companion file named after the zip path plus .hash supplies the
                            // listing.
                            ZipUtils.extractZipFile(filePath);
                            nameZipFile = filePath + ".hash";
                        }

                        if(nameZipFile != null)
                        {                            
                            // The stored preference is a semicolon-separated list of folder names;
                            // listing lines whose text contains \./name/ for any of those names
                            // are dropped.
                            var json = db.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("Cartelle temporanee")).Valore;

                            string[] folders = json.Split(';');
                            Dictionary<string, string> dict = new Dictionary<string, string>();

                            try
                            {
                                // Each line is a path and a value separated by a tab. A duplicate
                                // path or a line without a tab throws here, and the catch then
                                // leaves this brand out of the package list.
                                dict = File.ReadLines(nameZipFile)
                               .Where(line => !Array.Exists(folders, folder => line.Contains("\\./" + folder + "/")))
                               .Select(x => x.Split(new[] { '\t' }))
                               .ToDictionary(
                                 x => (string)x[0],
                                 x => x[1]
                              );
                                // The group value is tested as bits: bit 1 keeps paths containing
                                // \www, bit 2 or bit 4 keeps \Stampe paths, and bit 8 keeps \line
                                // paths. For example, val 9 keeps the www and line entries but
                                // drops Stampe.
                                if ((val & 1) != 1)
                                {                                    
                                    dict = dict.Where(d => !d.Key.Contains("\\www"))
                                            .ToDictionary(
                                             d => d.Key,
                                             d => d.Value
                                            );
                                }
                                if ((val & 2) != 2 && (val & 4) != 4)
                                {                                   
                                    dict = dict.Where(d => !d.Key.Contains("\\Stampe"))
                                            .ToDictionary(
                                              d => d.Key,
                                              d => d.Value
                                          );
                                }
                                if ((val & 8) != 8)
                                {                                    
                                    dict = dict.Where(d => !d.Key.Contains("\\line"))
                                            .ToDictionary(
                                             d => d.Key,
                                             d => d.Value
                                            );
                                }

                                listapacchettiBrads.Add(new Tuple<Brand, Dictionary<string, string>>(brand, dict));                                
                            } catch(Exception e) { }
                        }

                        // Every brand that got past the local-row check advances progress by one
                        // step, whether or not its listing was read.
                        progress += singlestep;
                        stop = ThreadManagerController.IsThreadStopped(threadID, progress);
                    }

                    // Second-pass step: forced mode spreads 85% of the threshold over the total
                    // number of listed files and passes that step to GetFilesLocali. Otherwise 50%
                    // is split per package, e.g. threshold 100 and 2 packages gives 25 each.
                    if (isForced)
                    {
                        singlestep = 85 * threshold / 100 / listapacchettiBrads.Sum(dict => dict.Item2.Count());
                    }
                    else
                    {
                        double singlestepPerCaricamento = 50 * threshold / 100;
                        double countPerCaricamento = listapacchettiBrads.Count() > 0 ? listapacchettiBrads.Count() : 1;
                        singlestep = singlestepPerCaricamento / countPerCaricamento;
                    }

                    foreach (Tuple<Brand, Dictionary<string, string>> pacchetto in listapacchettiBrads)
                    {

                        FileAggiornamento filesMarchioDaAggiornare = new FileAggiornamento();

                        Dictionary <string, string> dati_locali = new Dictionary<string, string>();
                        // Forced mode gets a tab-separated local listing built for this package's
                        // paths; normal mode gets a ready dictionary for the brand. A null from
                        // either ends the whole run with an empty download list.
                        if (isForced)
                        {
                            var filesLocali = GetFilesLocali(pacchetto.Item2, threadID, singlestep);

                            if(filesLocali == null)
                            {
                                if (threadID != null)
                                {
                                    ThreadManagerController.EditStatiThreads(threadID, new FileAggiornamento { ElementiDaScaricare = new List<FileAggiornamento>() });
                                }
                                return new FileAggiornamento();
                            }

                            try {
                                // If parsing fails, dati_locali stays empty, so every listed entry
                                // of this package counts as different and is scheduled for
                                // download.
                                dati_locali = filesLocali
                                        .Select(x => x.Split(new[] { '\t' }))
                                        .ToDictionary(
                                            x => (string)x[0],
                                            x => x[1]
                                        );
                            }
                            catch(Exception e) { }
                        }
                        else
                        {
                            var filesLocali = GetFilesLocaliNoHash(pacchetto.Item1, threadID);
                            if (filesLocali == null)
                            {
                                if (threadID != null)
                                {
                                    ThreadManagerController.EditStatiThreads(threadID, new FileAggiornamento { ElementiDaScaricare = new List<FileAggiornamento>() });
                                }
                                return new FileAggiornamento();
                            }

                            dati_locali = filesLocali;
                        }

                        Dictionary<string, string> dati_scarica = new Dictionary<string, string>();
                        Dictionary<string, string> dati_cancella = new Dictionary<string, string>();

                        if (isForced)
                        {
                            // Forced mode deletes every file of the brand that is absent from the
                            // remote listing, while normal mode deletes only local dictionary
                            // entries that are absent. Both compare keys ignoring case; download
                            // differences are found pair by pair with DictComparer.
                            var filesMarchio = GetBrandFiles(pacchetto.Item1).ToDictionary(x => x, x => x);

                            dati_scarica = pacchetto.Item2.Except(dati_locali, new DictComparer()).ToDictionary(x => x.Key, x => x.Value);

                            dati_cancella = filesMarchio.Keys.Except(pacchetto.Item2.Keys, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x, x => x);
                        }
                        else
                        {
                            dati_scarica = pacchetto.Item2.ToDictionary(x => x.Key, x => x.Value).Except(dati_locali, new DictComparer()).ToDictionary(x => x.Key, x => x.Value);

                            dati_cancella = dati_locali.Keys.Except(pacchetto.Item2.Keys, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x, x => x);
                        }

                        if (dati_cancella.Count > 0)
                        {
                            // Deletions run in parallel, at most IQuoteContext.ParallelDownload at
                            // once; each key is a path relative to LibPath.
                            ParallelLoopResult result = Parallel.ForEach(dati_cancella.Keys, new ParallelOptions() { MaxDegreeOfParallelism = IQuoteContext.ParallelDownload}, (path) =>
                            {
                                File.Delete(IQuoteContext.LibPath + path);
                            });
                        }

                        string datilocaliSize = "";

                        // CARICO LE PARTI DA SCARICARE
                        if (dati_scarica.Count > 0)
                        {
                            // One group item per brand holds a child item for each differing file;
                            // the group's size is the sum of its children's sizes.
                            FileAggiornamento pezzetto_agg = new FileAggiornamento();

                            pezzetto_agg.Tipo = TipoFileAggiornamento.File;
                            pezzetto_agg.Descrizione = Localization.get(D.IQUOTE_DIZ226, db.codLingua);
                            pezzetto_agg.marchio = pacchetto.Item1;                            
                            foreach (var keyValuePair in dati_scarica)
                            {
                                FileAggiornamento singolo_pezzetto_agg = new FileAggiornamento();

                                string path = keyValuePair.Key;
                                
                                singolo_pezzetto_agg.NomeFile = path;
                                singolo_pezzetto_agg.Descrizione = path;
                                singolo_pezzetto_agg.Tipo = TipoFileAggiornamento.File;
                                // The listing value is read as the file size, and a non-numeric
                                // value counts as 0, e.g. 2048 adds 2048 while abc adds 0.
                                dati_scarica.TryGetValue(path, out datilocaliSize);
                                if (datilocaliSize != null)
                                {
                                    singolo_pezzetto_agg.dimensione = long.TryParse(datilocaliSize, out long size) ? size : 0;
                                }
                                else
                                {
                                    singolo_pezzetto_agg.dimensione = 0;
                                }

                                pezzetto_agg.dimensione += singolo_pezzetto_agg.dimensione;

                                pezzetto_agg.ElementiDaScaricare.Add(singolo_pezzetto_agg);
                            }
                            marchiDaAggiornare.Add(pezzetto_agg);
                        }
                        
                        // Only normal mode advances progress here; in forced mode the per-file
                        // step was handed to GetFilesLocali instead.
                        if (!isForced)
                        {
                            progress += singlestep;
                            stop = ThreadManagerController.IsThreadStopped(threadID, progress);
                        }
                    }

                    // The New and Old working folders under the library root are removed
                    // recursively before the key file is processed.
                    if (Directory.Exists(Path.Combine(IQuoteContext.LibPath, "New")))
                    {
                        Directory.Delete(Path.Combine(IQuoteContext.LibPath, "New"), true);
                    }

                    if (Directory.Exists(Path.Combine(IQuoteContext.LibPath, "Old")))
                    {
                        Directory.Delete(Path.Combine(IQuoteContext.LibPath, "Old"), true);
                    }

                    /*carico il file AGGIORNAMENTO.key dal cab che serve a specificare 
                     * quali sono le cartelle da usare in modalità online*/
                    var aggList = await GetFilesFolders("AGGIORNAMENTO2.KEY", client, FolderType.Local, isForced, db);

                    // The AGGIORNAMENTO2.KEY entries from GetFilesFolders are appended after the
                    // brand groups; a null result ends the run with an error status.
                    if (aggList == null)
                    {
                        if (threadID != null)
                        {
                            ThreadManagerController.EditStatiThreads(threadID, Localization.get(D.IQUOTE_ERR952097, db.codLingua));
                        }
                        return new FileAggiornamento();
                    }

                    marchiDaAggiornare.AddRange(aggList);

                    // The root becomes a File-type node only when there is something to update,
                    // with its children sorted by description.
                    if (marchiDaAggiornare.Count > 0)
                    {
                        filesDaAggiornare.Tipo = TipoFileAggiornamento.File;
                        filesDaAggiornare.ElementiDaScaricare = marchiDaAggiornare.OrderBy(x => x.Descrizione).ToList();
                        filesDaAggiornare.Descrizione = Localization.get(D.IQUOTE_DIZ226, db.codLingua);

                    }

                    client = null;
                    nameZipFile = null;
                    filePath = null;
                    ListaBrands = null;
                    marchiDaAggiornare = null;
                    listapacchettiBrads = null;
                }
                catch (ThreadAbortException e)
                {
                    /*io voglio essere informato quando viene chiusa l'applicazione per terminare il thread, 
                     * questo deve sempre essere il primo catch!!*/
                    new DataExchangeWriteLog()
                    {
                        // A thread abort sets the error status and returns null rather than an
                        // empty result, so a stopped run differs from one with nothing to update.
                        ErrorID = 5146,
                        ErrorMessage = String.Format("{0} Thread aggiornamento stoppato, in questo caso devo informare il database", ThreadMethods.CheckFile.ToString())
                    }.saveLog();
                    if (threadID != null)
                    {
                        ThreadManagerController.EditStatiThreads(threadID, Localization.get(D.IQUOTE_ERR952097, db.codLingua));
                    }
                    return null;
                }
                catch (Exception e)
                {
                    // Any other failure, including the missing-credentials exception, is logged
                    // under the same error ID and also yields null.
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 5146,
                        ErrorMessage = e.Message
                    }.saveLog();
                    if (threadID != null)
                    {
                        ThreadManagerController.EditStatiThreads(threadID, Localization.get(D.IQUOTE_ERR952097, db.codLingua));
                    }
                    return null;
                }
                // Reached only when no early return fired; the result holds either the sorted
                // groups or nothing at all.
                return filesDaAggiornare;
            }
        }
    }
}
