/*
 * Builds the list of update packages a client still needs from a server-supplied catalogue,
 * checking local prerequisites first. The single method runs fixed stages in order: a framework
 * check, an installed service and application check, the W7 package, two CheckSoftware passes over
 * general packages, the NXT package, then brand and price-list items compared with versions stored
 * in the database, and finally AddFilesListiniDealerNonCalcoloAsync. Stages append to one shared
 * PendingFiles list and set absolute progress values for RequestId through
 * ThreadManagerController, ending at 100. A download already present in the Temp folder is
 * hash-checked, then either deleted or marked Scaricato. One database context serves the whole
 * call and is disposed in finally, after which usage statistics may be sent.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeLiveUpdateController : DataExchangeBaseController
    {
        #region Metodi 
        /// <summary>
        /// Returns the pending packages and an error code, which is either the name of a
        /// TipoErroreLiveUpdate value or an empty string. The framework and service exits also
        /// return an empty code, so an empty code does not by itself mean every stage ran.
        /// </summary>
        public async Task<Tuple<List<FileAggiornamento>, String>> GetLiveUpdateFilesAsync(List<FileAggiornamento> Files, Guid? RequestId)
        {
            // Shared result list. The brand and price-list error exits return whatever it holds at
            // that point, while the outer catch discards it.
            List<FileAggiornamento> PendingFiles = new List<FileAggiornamento>();
            FileAggiornamento fileCopiaLanguage = null;
            // The only context used for database reads in this method; it is disposed in the
            // finally block, after one last preference read.
            IQuoteContext Context = new IQuoteContext(RequestId);

            try
            {
                #region se non ci sono files da scaricare
                // A null or empty catalogue is treated as an unreachable server: the localized
                // message is logged and an empty list is returned with the ServerIrraggiungibile
                // code. The finally block still runs on this path.
                if (Files == null || Files.Count == 0)
                {
                    ThreadManagerController.LogThreadError(
                        RequestId,
                        LocalizationResources.Controllers.DataExchange.ServerNonRaggiungibile);

                    return new Tuple<List<FileAggiornamento>, String>(
                        new List<FileAggiornamento>(),
                        TipoErroreLiveUpdate.ServerIrraggiungibile.ToString());
                }
                #endregion
                #region creo le cartelle di default
                // Directory.CreateDirectory does nothing when the folder already exists, so these
                // calls only make sure the XML library folder and the Temp folder are present.
                var di1 = Directory.CreateDirectory(IQuoteContext.LibPath + "(XML)");

                var di3 = Directory.CreateDirectory(string.Format(@"{0}Temp", IQuoteContext.LibPath));

                #endregion

                #region controllo Versione di Framework
                var framworkVersion = GetFrameworkVersion();

                // Only these three framework values let the scan continue, and they log an empty
                // message for the request.
                if (framworkVersion == FrameworkVersion.Framework_4_6_2 ||
                    framworkVersion == FrameworkVersion.Framework_4_7 ||
                    framworkVersion == FrameworkVersion.Framework_4_7_1_OrLater)
                {
                    ThreadManagerController.LogThreadError(RequestId, "");
                }
                else
                {
                    // On any other framework the FrameworkWarning462 code is logged, and only the
                    // first entry named update.zip or update_copylanguage.zip (compared in lower
                    // case) is queued. Progress is forced to 100 and every later stage is skipped.
                    ThreadManagerController.LogThreadError(RequestId, TipoErroreLiveUpdate.FrameworkWarning462.ToString());

                    fileCopiaLanguage = Files.Where(f => f.NomeFile.ToLower() == "update.zip" ||
                                                                 f.NomeFile.ToLower() == "update_copylanguage.zip").FirstOrDefault();

                    if (fileCopiaLanguage != null)
                    {
                        PendingFiles.Add(fileCopiaLanguage);
                    }

                    ThreadManagerController.SetDone(RequestId, 100);

                    return new Tuple<List<FileAggiornamento>, String>(PendingFiles, String.Empty);

                }

                #endregion

                string fileDownloadPath = String.Empty;

                // Read once and passed to every CheckSoftware call below, so all package
                // selections are judged against the same data.
                var dbListini = GetListiniDisponibili(Context);

                #region controllo Servizio

                #region se è Cloud ignoro

                // The service and application-package checks run only when the server type is not
                // the cloud type named here; otherwise the flow goes straight to progress 2.
                if (IQuoteContext.TipoServer != TipoServer.ApiceCloudServer)
                {
                    #region controlla che ci sia il servizio installato

                    try
                    {
                        // Looks up the service through WMI by name and reads PathName. Any failure
                        // in this block, including the explicit throw below, lands in the catch
                        // that follows.
                        ServiceController serviceController = new ServiceController("iQuoteAPI_COM");

                        string servicePath = null;

                        using (ManagementObject mo = new ManagementObject("Win32_Service.Name='" + serviceController.ServiceName + "'"))
                        {
                            mo.Get();
                            servicePath = mo["PathName"].ToString();

                            if (!string.IsNullOrEmpty(servicePath))
                            {
                                if (servicePath.Length > 2 && servicePath.StartsWith("\"") && servicePath.EndsWith("\""))
                                {
                                    // Drops the first and last character, which strips the quotes
                                    // around the path. For example "\"C:\\svc\\a.exe\"" becomes
                                    // C:\\svc\\a.exe. Unquoted paths and paths of two characters or
                                    // fewer are left as they are.
                                    servicePath = servicePath.Substring(1, servicePath.Length - 2);
                                }
                            }
                        }
                        // An empty path means the executable cannot be located; throwing here
                        // sends the case to the same ServizioNonInstallato exit as a missing
                        // service.
                        if (string.IsNullOrEmpty(servicePath))
                        {
                            throw new Exception("Exe file path not found!");
                        }

                        var fileVersionInfo = FileVersionInfo.GetVersionInfo(servicePath);

                        string version = fileVersionInfo.FileVersion;

                        // FileVersion is compared as text with the literal. Any other value,
                        // including null, logs ServizioNonAggiornato and queues the entry named
                        // exactly UpdateServer.zip; the scan then continues.
                        if (version != "1.0.0.0")
                        {
                            ThreadManagerController.LogThreadError(RequestId, TipoErroreLiveUpdate.ServizioNonAggiornato.ToString());

                            fileCopiaLanguage = Files.Where(f => f.NomeFile == "UpdateServer.zip").FirstOrDefault();

                            if (fileCopiaLanguage != null)
                            {
                                PendingFiles.Add(fileCopiaLanguage);
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // Returns PendingFiles with an empty error code, skipping the W7, package,
                        // brand and statistics-preference stages; progress is not advanced.
                        ThreadManagerController.LogThreadError(RequestId, TipoErroreLiveUpdate.ServizioNonInstallato.ToString());

                        return new Tuple<List<FileAggiornamento>, String>(PendingFiles, String.Empty);
                    };

                    #endregion

                    #region controlla che la cartella degli exe sia uguale della dll

                    // The running assembly's file version serves as the local application version.
                    // Version.Parse throws on a missing or malformed value, and that exception
                    // reaches the outer catch.
                    Version versionDaSalvOnline = Version.Parse(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);

                    // Matched by exact, case-sensitive name. Here, as for W7 and NXT, the Temp
                    // file is named by the entry's Versione rather than its NomeFile.
                    fileCopiaLanguage = Files.Where(f => f.NomeFile == "APP_7.0.zip").FirstOrDefault();

                    if (fileCopiaLanguage != null)
                    {
                        fileDownloadPath =
                            string.Format(
                                @"{0}\Temp\{1}",
                                IQuoteContext.LibPath,
                                fileCopiaLanguage.Versione);

                        // A leftover download is kept only when its hash matches the first
                        // catalogue hash, ignoring case. A null hash or a mismatch deletes it, and
                        // a match sets Scaricato. The same check repeats in each later stage that
                        // looks in Temp.
                        if (File.Exists(fileDownloadPath))
                        {
                            var actualhash = FileHash(fileDownloadPath);

                            if (actualhash == null || !actualhash.Equals(fileCopiaLanguage.Hash.ElementAt(0), StringComparison.OrdinalIgnoreCase))
                            {
                                File.Delete(fileDownloadPath);
                            }
                            else
                            {
                                fileCopiaLanguage.Scaricato = true;
                            }
                        }

                        var versioneServerAPP = Version.Parse(fileCopiaLanguage.Versione);

                        if (versioneServerAPP.Revision > versionDaSalvOnline.Revision)
                        {
                            PendingFiles.Add(fileCopiaLanguage);
                        }
                    }

                    #endregion
                }

                #endregion

                // Progress values are absolute for the request: 2 after the service checks and 4
                // after W7.
                var dimensioneAggiornatori = 2d;
                ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori);

                #region controlla aggiornamento W7

                // The W7 package is matched in lower case and is queued whenever it is present.
                // Scaricato tells whether the Temp copy can be reused.
                fileCopiaLanguage = Files.Where(f => f.NomeFile.ToLower() == "updatew7.zip").FirstOrDefault();

                if (fileCopiaLanguage != null)
                {
                    fileDownloadPath =
                    string.Format(
                        @"{0}\Temp\{1}",
                        IQuoteContext.LibPath,
                        fileCopiaLanguage.Versione);

                    if (File.Exists(fileDownloadPath))
                    {
                        var actualhash = FileHash(fileDownloadPath);

                        if (actualhash == null || !actualhash.Equals(fileCopiaLanguage.Hash.ElementAt(0), StringComparison.OrdinalIgnoreCase))
                        {
                            File.Delete(fileDownloadPath);
                        }
                        else
                        {
                            fileCopiaLanguage.Scaricato = true;
                        }
                    }

                    PendingFiles.Add(fileCopiaLanguage);
                }

                var dimensioneAggiornatori2 = 4d;

                var result = ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori2);

                #endregion

                #endregion
                #region partial update normale
                // General packages are every entry except the listed special names, compared in
                // lower case. Brand entries are not excluded here, so they also pass through
                // CheckSoftware.
                var lstFileDisponibiliNormal = Files.Where(f => f.NomeFile.ToLower() != "updatew7.zip" &&
                                                               f.NomeFile.ToLower() != "updatexp.zip" &&
                                                               f.NomeFile.ToLower() != "updatecopylanguage.zip" &&
                                                               f.NomeFile.ToLower() != "updatenxt.zip" &&
                                                               f.NomeFile.ToLower() != "updateprogettonext.zip" &&
                                                               f.NomeFile.ToLower() != "copylanguage.exe" &&
                                                               f.NomeFile.ToLower() != "updateserver.zip" &&
                                                               f.NomeFile.ToLower() != "app_7.0.zip" &&
                                                               f.NomeFile.ToLower() != "app_xp.zip");


                // Spreads 20 progress points over the general packages, dividing by 1 when there
                // are none. For example, 4 packages give 5 points each, so progress goes 9, 14,
                // 19, 24 from the starting 4.
                dimensioneAggiornatori = 20d / (lstFileDisponibiliNormal.Count() > 0 ? lstFileDisponibiliNormal.Count() : 1);

                foreach (var file in lstFileDisponibiliNormal)
                {
                    bool isFileSelezionato = false;

                    // A name containing Cad_Oem in any case is checked as Cad_OEM, and any other
                    // name as Cad_App. Only entries that CheckSoftware accepts are hash-checked
                    // and queued.
                    if (new CultureInfo("en-US").CompareInfo.IndexOf(file.NomeFile, "Cad_Oem", CompareOptions.OrdinalIgnoreCase) >= 0)
                    {
                        isFileSelezionato = CheckSoftware(file, dbListini, TipoSoftware.Cad_OEM);
                    }
                    else
                    {
                        isFileSelezionato = CheckSoftware(file, dbListini, TipoSoftware.Cad_App);
                    }
                    if (file != null && isFileSelezionato)
                    {
                        fileDownloadPath =
                        string.Format(
                            @"{0}\Temp\{1}",
                            IQuoteContext.LibPath,
                            file.NomeFile);

                        if (File.Exists(fileDownloadPath))
                        {
                            // Slashes become backslashes only for the hash call; File.Exists and
                            // File.Delete use the path as built from NomeFile.
                            var actualhash = FileHash(fileDownloadPath.Replace('/', '\\'));

                            if (actualhash == null || !actualhash.Equals(file.Hash.ElementAt(0), StringComparison.OrdinalIgnoreCase))
                            {
                                File.Delete(fileDownloadPath);
                            }
                            else
                            {
                                file.Scaricato = true;
                            }
                        }

                        PendingFiles.Add(file);
                    }

                    dimensioneAggiornatori2 += dimensioneAggiornatori;
                    result = ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori2);
                }
                #endregion

                #region partial update Revit controllo
                // Progress is set to 25 whatever the general loop reached. The second pass uses a
                // shorter exclusion list: app_7.0.zip and app_xp.zip are not excluded, so they are
                // also offered to this CheckSoftware type.
                dimensioneAggiornatori2 = 25;
                result = ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori2);
                var lstFileDisponibiliRevit = Files.Where(f => f.NomeFile.ToLower() != "updatew7.zip" &&
                                                               f.NomeFile.ToLower() != "updatexp.zip" &&
                                                               f.NomeFile.ToLower() != "updatecopylanguage.zip" &&
                                                               f.NomeFile.ToLower() != "updatenxt.zip" &&
                                                               f.NomeFile.ToLower() != "updateprogettonext.zip" &&
                                                               f.NomeFile.ToLower() != "copylanguage.exe" &&
                                                               f.NomeFile.ToLower() != "updateserver.zip");

                // Same hash and queue rule as the general loop, but there is no per-file progress;
                // progress jumps to 27 after the loop.
                foreach (var file in lstFileDisponibiliRevit)
                {
                    var isFileSelezionato = CheckSoftware(file, dbListini, TipoSoftware.Revit);
                    if (file != null && isFileSelezionato)
                    {
                        fileDownloadPath =
                        string.Format(
                            @"{0}\Temp\{1}",
                            IQuoteContext.LibPath,
                            file.NomeFile);

                        if (File.Exists(fileDownloadPath))
                        {
                            var actualhash = FileHash(fileDownloadPath.Replace('/', '\\'));

                            if (actualhash == null || !actualhash.Equals(file.Hash.ElementAt(0), StringComparison.OrdinalIgnoreCase))
                            {
                                File.Delete(fileDownloadPath);
                            }
                            else
                            {
                                file.Scaricato = true;
                            }
                        }

                        PendingFiles.Add(file);
                    }
                }
                dimensioneAggiornatori2 = 27;
                result = ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori2);
                #endregion

                #region controlla aggiornamento NXT
                // Takes the first entry named exactly UpdateNxt.zip or UpdateProgettoNext.zip, so
                // if both exist only the earlier one is handled. It is queued whenever found.
                var fileProgettoNext = Files.Where(f => f.NomeFile == "UpdateNxt.zip" || f.NomeFile == "UpdateProgettoNext.zip").FirstOrDefault();

                if (fileProgettoNext != null)
                {
                    fileDownloadPath =
                    string.Format(
                        @"{0}\Temp\{1}",
                        IQuoteContext.LibPath,
                        fileProgettoNext.Versione);

                    if (File.Exists(fileDownloadPath))
                    {
                        var actualhash = FileHash(fileDownloadPath);

                        if (actualhash == null || !actualhash.Equals(fileProgettoNext.Hash.ElementAt(0), StringComparison.OrdinalIgnoreCase))
                        {
                            File.Delete(fileDownloadPath);
                        }
                        else
                        {
                            fileProgettoNext.Scaricato = true;
                        }
                    }

                    PendingFiles.Add(fileProgettoNext);
                }

                dimensioneAggiornatori2 = 29;
                result = ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori2);
                #endregion

                #region gestisci il download di marchi e listini

                // lstElementiDaScaricare is reused for every brand entry and cleared at the start
                // of each one, so one brand's items never carry into the next.
                var lstElementiDaScaricare = new List<FileAggiornamento>();
                var listaMarchiDb = new Dictionary<string, Brand>();
                var listaListiniDb = new Dictionary<string, Listino>();

                // ToDictionary throws when two brands share a Descrizione. That case is logged
                // with ErrorID 4958, and the method returns the packages queued so far with the
                // BrandConStessoNome code.
                try
                {
                    // Leggo un dizionario di marchi
                    listaMarchiDb = Context.Brands
                        .Include(b => b.Parent)
                        .Distinct()
                        .ToDictionary(i => i.Descrizione, i => i);
                }
                catch (Exception)
                {
                    //errore di più marchi con appaiato nome è impossibile continuare
                    DataExchangeWriteLog log = new DataExchangeWriteLog()
                    {
                        ErrorID = 4958,
                        ProcessName = MethodBase.GetCurrentMethod().Name,
                        ErrorMessage = TipoErroreLiveUpdate.BrandConStessoNome.ToString(),
                    };
                    log.WriteToLogFile();

                    ThreadManagerController.LogThreadError(RequestId, LocalizationResources.Controllers.DataExchange.ServerNonRaggiungibile);
                    return new Tuple<List<FileAggiornamento>, String>(PendingFiles, TipoErroreLiveUpdate.BrandConStessoNome.ToString());
                }
                // Price lists are keyed by RifIdBrand, an underscore and NomeListino. A duplicate
                // key throws and is reported with ErrorID 4959 and
                // StessoListinoAssociatoStessoBrand, again returning what has been queued so far.
                try
                {
                    // Leggo un dizionario di listini
                    listaListiniDb = Context.Listini
                    .Include(b => b.RifIdBrand)
                    .ToDictionary(i => i.RifIdBrand + "_" + i.NomeListino, i => i);
                }
                catch (Exception)
                {
                    //errore di più listini con lo stesso nome sullo stesso marchio è impossibile continuare
                    DataExchangeWriteLog log = new DataExchangeWriteLog()
                    {
                        ErrorID = 4959,
                        ProcessName = MethodBase.GetCurrentMethod().Name,
                        ErrorMessage = TipoErroreLiveUpdate.StessoListinoAssociatoStessoBrand.ToString(),
                    };
                    log.WriteToLogFile();

                    ThreadManagerController.LogThreadError(RequestId, LocalizationResources.Controllers.DataExchange.ServerNonRaggiungibile);
                    return new Tuple<List<FileAggiornamento>, String>(PendingFiles, TipoErroreLiveUpdate.StessoListinoAssociatoStessoBrand.ToString());
                }

                // Brand entries are those of type FileBrand whose marchio is set and whose
                // Descrizione is not the literal -1.
                var lstBrandDisponibili = Files.Where(a => a.Tipo == TipoFileAggiornamento.FileBrand &&
                                                                   a.marchio != null && a.marchio.Descrizione != "-1")
                                                                   .ToList();

                dimensioneAggiornatori2 = 30;
                result = ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori2);
                // Spreads 30 points over the brand entries, dividing by 1 when there are none. For
                // example, 3 entries give 10 each, so progress goes 40, 50, 60. Progress advances
                // even for entries that the Versione test skips.
                dimensioneAggiornatori = 30d / (lstBrandDisponibili.Count() > 0 ? lstBrandDisponibili.Count() : 1);

                foreach (var file in lstBrandDisponibili)
                {
                    if (file != null)
                    {
                        // Only entries whose Versione parses to 130 are examined. A non-numeric
                        // Versione throws and ends the call in the outer catch.
                        if (long.Parse(file.Versione) == 130)
                        {
                            lstElementiDaScaricare.Clear();

                            foreach (var itemData in file.ElementiDaScaricare)
                            {
                                if (itemData.Tipo == TipoFileAggiornamento.FileBrand)
                                {
                                    // At the VeryHigh user log level, each hash of a brand item is
                                    // written as its own log line, with Sconosciuto in place of a
                                    // null hash.
                                    if (DataExchangeWriteLog.LivelloLogUtente == LivelloLog.VeryHigh) {
                                        if (itemData.Hash != null && itemData.Hash.Count > 0)
                                        {
                                            foreach (var hash in itemData.Hash)
                                            {
                                                (new DataExchangeWriteLog { ErrorID = 0, LivelloLogMessaggio = LivelloLog.VeryHigh, ProcessName = MethodBase.GetCurrentMethod().Name, ErrorMessage = string.Format("FILE {0}", hash ?? "Sconosciuto") }).WriteToLogFile();
                                            }
                                        }
                                    }
                                    string nomeFileBrandDaVerificare;

                                    // Prendo il prefisso del brand da verificare
                                    var splitNomeFile = itemData.NomeFile.Split('_');

                                    // Two name parts give the first part as the prefix; more parts
                                    // give the first two joined. For example, Acme_12 gives Acme
                                    // and Acme_Sub_12 gives Acme_Sub, while the last part, 12, is
                                    // parsed as the item's version.
                                    if (splitNomeFile.Length == 2)
                                    {
                                        nomeFileBrandDaVerificare = splitNomeFile[0];
                                    }
                                    else
                                    {
                                        nomeFileBrandDaVerificare = string.Format("{0}_{1}", splitNomeFile[0], splitNomeFile[1]);
                                    }

                                    var versioneFileDaVerificare = int.Parse(itemData.NomeFile.Split('_').Last());

                                    Brand scaricoDaVerificare;

                                    // Without a marchio, the brand is looked up by the first name
                                    // part; with one, by its Descrizione. A brand missing from the
                                    // database leaves scaricoDaVerificare null.
                                    if (itemData.marchio == null)
                                    {
                                        listaMarchiDb.TryGetValue(splitNomeFile[0], out scaricoDaVerificare);
                                    }
                                    else
                                    {
                                        //in questo caso parto con un brand ancora non costruito
                                        listaMarchiDb.TryGetValue(itemData.marchio.Descrizione, out scaricoDaVerificare);
                                    }

                                    if (itemData.marchio != null)
                                    {
                                        // Copies the stored state onto the incoming marchio, or
                                        // null when the brand is unknown, so the returned item
                                        // carries that state.
                                        itemData.marchio.StatoBrand = scaricoDaVerificare?.StatoBrand;
                                    }
                                    // Brands stored as DatiPerCalcolo are left out. Every other
                                    // brand, including one missing from the database, first loses
                                    // each XML file whose full path contains the prefix
                                    // (case-sensitive). A failed delete stops the remaining
                                    // deletions and is ignored.
                                    if (scaricoDaVerificare?.StatoBrand != StatoBrandEnum.DatiPerCalcolo)
                                    {
                                        var lstPath = Directory.GetFiles(IQuoteContext.LibPath + "(XML)", "*.xml", SearchOption.AllDirectories)
                                            .Where(p => p.Contains(nomeFileBrandDaVerificare)).ToList();
                                        try
                                        {
                                            foreach (var path in lstPath)
                                            {
                                                File.Delete(path);
                                            }

                                        }
                                        catch (Exception)
                                        {

                                        }
                                        // A known brand is kept only when the name version exceeds
                                        // LastUpdateVersion: with a stored 12, version 12 is
                                        // skipped and version 13 is kept. The deletion above
                                        // happens before this test, so it also applies to skipped
                                        // items.
                                        if (scaricoDaVerificare != null)
                                        {
                                            if (!(versioneFileDaVerificare > scaricoDaVerificare?.LastUpdateVersion))
                                            {
                                                continue;
                                            }
                                        }

                                        // The item must also carry Versione 130 to be queued.
                                        // VersioneCorrente records the stored version, or 0 for an
                                        // unknown brand.
                                        if (int.Parse(itemData.Versione) == 130)
                                        {
                                            itemData.VersioneCorrente = scaricoDaVerificare?.LastUpdateVersion ?? 0;
                                            lstElementiDaScaricare.Add(itemData);
                                        }
                                    }
                                }
                                else if (itemData.Tipo == TipoFileAggiornamento.FileListino)
                                {
                                    // Price-list items use only the first name part as the
                                    // file-match prefix, and the brand is found through the item's
                                    // marchio Descrizione.
                                    var nomeFileBrandDaVerificare = itemData.NomeFile.Split('_')[0];

                                    var versioneFileDaVerificare = int.Parse(itemData.NomeFile.Split('_').Last());

                                    listaMarchiDb.TryGetValue(itemData.marchio.Descrizione, out Brand brandDaVerificare);

                                    if (itemData.marchio != null)
                                    {
                                        itemData.marchio.StatoBrand = brandDaVerificare?.StatoBrand;
                                    }


                                    if (brandDaVerificare?.StatoBrand != StatoBrandEnum.DatiPerCalcolo)
                                    {

                                        Listino listinoDaVerificare = null;

                                        // The lookup key is the brand Id, an underscore, and the
                                        // file name with Listino_ plus its last part removed. For
                                        // example, brand Id 42 and Base_Listino_7 give the key
                                        // 42_Base_.
                                        if (brandDaVerificare != null)
                                        {
                                            listaListiniDb.TryGetValue(
                                            string.Format(
                                                "{0}_{1}",
                                                brandDaVerificare.Id,
                                                itemData.NomeFile
                                                .Replace("Listino_" + itemData.NomeFile.Split('_').Last(), "")), out listinoDaVerificare);
                                        }

                                        // Directory.GetFiles throws when the folder is missing, so
                                        // the brand's library folder is created first. XML files
                                        // there whose path contains the prefix are then deleted,
                                        // with failures ignored as for brands.
                                        if (!Directory.Exists($"{IQuoteContext.LibPath}{itemData.marchio.LibraryFolder}"))
                                        {
                                            Directory.CreateDirectory($"{IQuoteContext.LibPath}{itemData.marchio.LibraryFolder}");
                                        }

                                        var lstPath = Directory.GetFiles($"{IQuoteContext.LibPath}{itemData.marchio.LibraryFolder}", "*.xml", SearchOption.AllDirectories)
                                        .Where(p => p.Contains(nomeFileBrandDaVerificare)).ToList();

                                        try
                                        {
                                            foreach (var path in lstPath)
                                            {
                                                File.Delete(path);
                                            }

                                        }
                                        catch (Exception)
                                        {

                                        }

                                        // Same rule as for brands: a known price list is kept only
                                        // when the name version exceeds its LastUpdateVersion, and
                                        // an unknown one passes with VersioneCorrente 0.
                                        if (listinoDaVerificare != null)
                                        {
                                            if (!(versioneFileDaVerificare > listinoDaVerificare?.LastUpdateVersion))
                                            {
                                                continue;
                                            }
                                        }

                                        if (int.Parse(itemData.Versione) == 130)
                                        {
                                            itemData.VersioneCorrente = listinoDaVerificare?.LastUpdateVersion ?? 0;
                                            lstElementiDaScaricare.Add(itemData);
                                        }
                                    }
                                }
                            }

                            // Replaces the entry's items with the filtered ones.
                            // lstElementiDaScaricare is a separate list, so clearing
                            // ElementiDaScaricare first does not empty it. The entry is queued
                            // only when at least one item remains.
                            file.ElementiDaScaricare.Clear();
                            file.ElementiDaScaricare.AddRange(lstElementiDaScaricare);

                            if (file.ElementiDaScaricare.Count > 0)
                            {
                                PendingFiles.Add(file);
                            }
                        }
                    }
                    dimensioneAggiornatori2 += dimensioneAggiornatori;
                    result = ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori2);
                }

                #endregion

                var preferenza = Context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("VisualizzaDialogPowerBi", StringComparison.OrdinalIgnoreCase));

                var visualizzaPowerBiPreferenza = false;

                if (preferenza != null)
                {
                    // bool.TryParse leaves the flag false when the text is neither true nor false.
                    bool.TryParse(preferenza.Valore, out visualizzaPowerBiPreferenza);
                }

                // Progress is set to 60 before the dealer price-list step, which receives
                // PendingFiles, the flag, the request id and the value 40.
                dimensioneAggiornatori2 = 60;
                result = ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori2);

                // aggiungi files listino dealer non di calcolo
                await AddFilesListiniDealerNonCalcoloAsync(
                    PendingFiles,
                    visualizzaPowerBiPreferenza,
                    RequestId,
                    40d);


                dimensioneAggiornatori2 = 100;
                result = ThreadManagerController.SetDone(RequestId, dimensioneAggiornatori2);

                // Normal completion: progress is 100 and the error code is empty.
                return new Tuple<List<FileAggiornamento>, String>(PendingFiles, String.Empty);
            }
            catch (Exception ex)
            {
                // Any exception not handled above is logged with ErrorID 5144. Every queued
                // package is discarded, and an empty list is returned with
                // ErroreOttenimentoAggiornamenti.
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ErrorID = 5144,
                    ProcessName = MethodBase.GetCurrentMethod().Name,
                    ErrorMessage = ex.Message
                };

                log.WriteToLogFile();

                return new Tuple<List<FileAggiornamento>, String>(
                    new List<FileAggiornamento>(),
                    TipoErroreLiveUpdate.ErroreOttenimentoAggiornamenti.ToString());
            }
            finally
            {
                // Runs on every return path, including the early ones. The statistics preference
                // is read before Dispose because the query needs the open context.
                var preferenzaInvio = Context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("InvioStatisticheAbilitato", StringComparison.OrdinalIgnoreCase));
                Context.Dispose();

                // Statistics are sent when the preference is missing, or when its value text
                // equals the literal shown, ignoring case; any other value skips the send.
                if (preferenzaInvio == null || preferenzaInvio.Valore.ToString().Equals("1.00000000", StringComparison.OrdinalIgnoreCase))
                {
                    StatisticsController controllerStatistiche = new StatisticsController();
                    var result = controllerStatistiche.SendItemStatistics();
                }
            }
        }
        #endregion
    }
}
