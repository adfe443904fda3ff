/*
 * Serves live-update HTTP endpoints: some read download settings from the session header values
 * and start an update check, either directly or through a background thread, returning a Guid;
 * others list brands or application entries gathered from tenants; the logo endpoints compare a
 * caller's list of entries with a server-side listing. The brand and logo methods share a pattern:
 * collect distinct non-empty brands across tenants, build a listing, run each requested entry
 * through BuildFileStatusMessage, then append listing entries the caller did not mention. On
 * customer and Apice servers the listing comes from the local Logo folder rather than from brand
 * storage. Failures are caught, logged with a numeric ID and returned as an empty or one-item list
 * instead of an exception.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;


namespace velsaVex.DataExchange
{
    public partial class DataExchangeLiveUpdateController : DataExchangeBaseController
    {
        private Models.Brand currentBrand;
        const int MaxQueueSize = 10;
        const int MaxRetryCount = 4;

        private Queue<FileAggiornamento> pendingUpdates = new Queue<FileAggiornamento>();
        /// <summary>
        /// Controller che si occupa di fornire il servizio di data exchange
        /// </summary>
        public DataExchangeLiveUpdateController() : base()
        {
        }


        [HttpGet]
        [Route("api/DataExchange/ControllaAggiornamenti/{CodeLingua}")]
        public Guid ControllaAggiornamenti(string CodeLingua, string versioneChiamante = "")
        {
            // Runs the update check synchronously on the request thread, using the download URL
            // from the session header values; the caller's version defaults to an empty string
            // when not supplied.
            var WebApiUrlDownload = GetSessionHeaders()[EnumParametriDiSistema.DataExchange_WebApiUrlDownload];
            return GetInformazioniAggiornamento(CodeLingua, WebApiUrlDownload, versioneChiamante);
        }



        [Route("api/DataExchange/GetInformazioniAggiornamentoNew/{CodeLingua}")]
        [HttpGet]
        public Guid GetInformazioniAggiornamentoNew(string CodeLingua, string versioneChiamante = "")
        {
            var imp = GetSessionHeaders();
            var WebApiUrlDownload = imp[EnumParametriDiSistema.DataExchange_WebApiUrlDownload];
            var chiaveAutenticazione = imp[EnumParametriDiSistema.DataExchange_ChiaveDiAutenticazioneSiDati];
            var AziendaServer = imp[EnumParametriDiSistema.ServerDellAzienda];

            // The thread manager is built for the company server taken from the session header
            // values, and the same server value is passed again when starting the method.
            ThreadManagerController tmc = new ThreadManagerController(AziendaServer);

            // Instead of running the check here, this names CaricaInformazioniAggiornamento,
            // passes this controller as the target and hands over language, download URL,
            // authentication key and caller version in that order; the Guid returned is whatever
            // StartBackgroundMethod gives back.
            return tmc.StartBackgroundMethod(AziendaServer, Controllers.ThreadManagerController.ThreadInfo.ThreadMethods.CaricaInformazioniAggiornamento.ToString(),
                    this,
                    new object[] { CodeLingua, WebApiUrlDownload, chiaveAutenticazione, versioneChiamante });
        }

        [HttpGet]
        [Route("api/DataExchange/GetFileDaScaricare")]
        public Guid GetFileDaScaricare()
        {
            var WebApiUrlDownload = GetSessionHeaders()[EnumParametriDiSistema.DataExchange_WebApiUrlDownload];
            // Same check as the Galrotro endpoint except for the first flag, which is false here.
            return StartCheckThread(WebApiUrlDownload, false, true);
        }

        [HttpGet]
        [Route("api/DataExchange/GetFileDaScaricareForGalrotroStation")]
        public Guid GetFileDaScaricareForGalrotroStation()
        {
            var WebApiUrlDownload = GetSessionHeaders()[EnumParametriDiSistema.DataExchange_WebApiUrlDownload];
            // Passes true as the first flag to select the Galrotro Station variant.
            return StartCheckThread(WebApiUrlDownload, true, true);
        }

        [HttpGet]
        [Route("api/DataExchangeLiveUpdate/GetListaApplicazioni")]
        public async Task<List<ApplicazioniDisponibili>> GetListaApplicazioni()
        {
            try
            {

                // Tenants are looked up by the update-download server setting, not by the current
                // user as in GetBrandsList.
                var Parametri = GetSessionHeaders();
                string DomainURL = Parametri[velsaVex.Enums.EnumParametriDiSistema.ServerExportPerAggiornamentoiQuote];
                iQuoteExportModel aModel = new iQuoteExportModel();
                aModel.DominioServer = DomainURL;
                string DominioDownloadUpdate = Parametri[velsaVex.Enums.EnumParametriDiSistema.ServerDownloadAggiornamenti];
                string chiaveDiAccesso = Parametri[velsaVex.Enums.EnumParametriDiSistema.DataExchange_ChiaveDiAutenticazioneSiDati];
                Controllers.WorkgroupUtenteController c = new Controllers.WorkgroupUtenteController();

                var tenants = c.GetTenantsByLogName(DominioDownloadUpdate);
                Controllers.TenantListinoController tlc = new Controllers.TenantListinoController();
                var brands = new List<Brand>();
                // Merges brands from every tenant, skipping Guid.Empty and keeping the first of
                // each Id; for tenants T1 with brands {A, B} and T2 with {B, C}, the result is [A,
                // B, C].
                foreach (var item1 in tenants)
                {
                    foreach (var brand in tlc.GetBrandsByTenant(item1.Id).Where(x => x.Id != Guid.Empty))
                    {
                        if (!brands.Any(x => x.Id == brand.Id))
                        {
                            brands.Add(brand);
                        }
                    }
                }

                List<ApplicazioniDisponibili> toRet = new List<ApplicazioniDisponibili>();
                if (brands != null)
                {
                    MediaController mc = new MediaController();

                    // On customer and Apice servers no brand data is returned, only a single entry
                    // flagged as a Windows application.
                    if (IQuoteContext.TipoServer == Enums.TipoServer.CustomerServer || IQuoteContext.TipoServer == Enums.TipoServer.ApiceServer)
                    {
                        toRet.Add(new ApplicazioniDisponibili()
                        {
                            ApplicazioneWindows = true
                        });
                    }
                    else
                    {
                        // One picture entry per brand, with the path built as library folder plus
                        // logo file name, for example "BrandA/logo.png".
                        var WinApp = brands.Select(x => new Models.FileInformations()
                        {
                            FileCategory = FileCategory.Pictures,
                            FileName = x.LibraryFolder + "/" + x.FileLogo,
                        }).ToList();
                        var ret = mc.GetApplicazioniWindows(WinApp);
                        // ApplicazioneWindows gets the same value for every brand: true as soon as
                        // any result from GetApplicazioniWindows is true, not the result for that
                        // brand's own logo.
                        toRet = brands.Select(x => new ApplicazioniDisponibili()
                        {
                            ApplicazioneWindows = ret.Any(y => y == true),
                            CodiceMarca = x.Label,
                            IdBrand = x.Id,
                            NomeApplicazione = x.Nome,
                            LastUpdateAvailble = DateTime.Now.ToString(DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"))
                        }).ToList();
                    }
                }
                return toRet;
            }
            catch (Exception ex)
            {
                // Errors are logged with ID 5613 and turned into a one-item list whose
                // Info.Affermazione carries the exception message, so the client receives the
                // message as data rather than a failed request.
                DataExchangeWriteLog writeLog = new DataExchangeWriteLog();
                writeLog.ErrorID = 5613;
                writeLog.ErrorMessage = ex.Message;
                writeLog.ProcessName = "DataExchangeLiveUpdateController-GetListaApplicazioni";
                writeLog.WriteLogEntry();
                ApplicazioniDisponibili tmp = new ApplicazioniDisponibili();
                tmp.Info = new Info();
                tmp.Info.Affermazione = ex.Message;
                return tmp.ToListOfOne();
            }
        }

        [Route("api/DataExchangeLiveUpdate/GetBrandsList")]
        [HttpGet]
        public async Task<List<Brand>> GetBrandsList()
        {
            Controllers.WorkgroupUtenteController c = new Controllers.WorkgroupUtenteController();
            // Unlike GetListaApplicazioni, tenants here are those of the current user.
            var tenants = c.GetTenantsForUtente();
            Controllers.TenantListinoController tlc = new Controllers.TenantListinoController();
            var brands = new List<Brand>();
            foreach (var item1 in tenants)
            {
                // Besides Guid.Empty, brands with any IsIqi value set are left out; duplicates
                // across tenants are kept once by Id.
                foreach (var brand in tlc.GetBrandsByTenant(item1.Id).Where(x => x.Id != Guid.Empty && x.IsIqi == null))
                {
                    if (!brands.Any(x => x.Id == brand.Id))
                    {
                        brands.Add(brand);
                    }
                }
            }




            return brands;
        }


        [Route("api/DataExchangeLiveUpdate/GetLocalFilesHashes")]
        [HttpGet]
        public List<string> GetLocalFilesHashes()
        {
            try
            {
                // Reads log/integrityCheck.info under the library path one line per entry; a
                // missing file gives an empty list rather than an error.
                var pathFolder = Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, "log");
                var filePath = Path.Combine(pathFolder, "integrityCheck.info");
                var localFileHashes = new List<string>();
                if (File.Exists(filePath))
                {
                    localFileHashes = File.ReadAllLines(filePath).ToList();
                }
                return localFileHashes;
            }
            catch (Exception ex)
            {
                // Read failures are logged with ID 5293 and still return an empty list, so callers
                // cannot tell an error from a missing file.
                DataExchangeWriteLog writeLog = new DataExchangeWriteLog();
                writeLog.ErrorID = 5293;
                writeLog.ErrorMessage = ex.Message;
                writeLog.ProcessName = "DataExchangeLiveUpdateController-GetLocalFilesHashes";
                writeLog.WriteLogEntry();
                return new List<string>();
            }
        }



        [Route("api/DataExchangeLiveupdate/GetLogos/{CheckHash}")]
        [HttpPost]
        public List<string> GetLogos([FromBody] List<string> fileInfos, bool CheckHash)
        {
            try
            {
                // Tenants are found through the data-exchange download URL value, which differs
                // from the setting GetListaApplicazioni uses for the same lookup.
                var DominioDownloadUpdate = GetSessionHeaders()[velsaVex.Enums.EnumParametriDiSistema.DataExchange_WebApiUrlDownload];
                var responseList = new List<string>();
                WorkgroupUtenteController wuc = new Controllers.WorkgroupUtenteController();
                Controllers.TenantListinoController tlc = new Controllers.TenantListinoController();
                var tenants = wuc.GetTenantsByLogName(DominioDownloadUpdate);
                var brands = new List<Brand>();
                foreach (var item1 in tenants)
                {
                    foreach (var brand in tlc.GetBrandsByTenant(item1.Id).Where(x => x.Id != Guid.Empty))
                    {
                        if (!brands.Any(x => x.Id == brand.Id))
                        {
                            brands.Add(brand);
                        }
                    }
                }
                var values = new List<string>();
                // On customer and Apice servers the listing is just file names from the Logo
                // folder and all its subfolders, with no size or hash, so it has a different shape
                // from the tab-separated lines built below.
                if (IQuoteContext.TipoServer == TipoServer.CustomerServer || IQuoteContext.TipoServer == TipoServer.ApiceServer)
                {
                    var pathLogo = Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, "Logo");
                    DirectoryInfo dir = new DirectoryInfo(pathLogo);
                    values = dir.GetFiles("*.*", SearchOption.AllDirectories).Select(t => t.Name).ToList();
                }
                else
                {
                    MediaController media = new MediaController();

                    // One entry per brand using only its library folder as the name;
                    // FillBlobLengths fills the total length and, when CheckHash is set, the hash.
                    var FilesInformation = brands.Select(t => new FileInformations()
                    {
                        FileCategory = FileCategory.Pictures,
                        FileName = t.LibraryFolder
                    }).ToList();
                    FilesInformation = media.FillBlobLengths(FilesInformation, CheckHash);
                    var stringMask = "{0}\t{1}\t{2}";
                    foreach (var item in FilesInformation)
                    {
                        var hash = CheckHash ? item.Hash : "";
                        var size = item.TotalLength;
                        // Each line is "name, size, hash" separated by tabs, with "Pictures/"
                        // removed from the name and the hash left empty when CheckHash is false; a
                        // 2048-byte folder BrandA without hashing gives "BrandA\t2048\t".
                        var line = string.Format(stringMask, item.FileName.Replace(@"Pictures/", @""), size.ToString(), hash);
                        values.Add(line);
                    }
                }

                // A ParallelDownload of 1 keeps responses in request order; above 1 the degree of
                // parallelism is capped at that value, and 0 or less uses the default scheduler
                // limit. In both parallel branches the response order follows completion, and the
                // lock is needed because List is not thread-safe.
                if (IQuoteContext.ParallelDownload == 1)
                {
                    foreach (var item in fileInfos)
                    {
                        responseList.Add(BuildFileStatusMessage(values, item));
                    }
                }
                else
                {
                    if (IQuoteContext.ParallelDownload > 1)
                        Parallel.ForEach(fileInfos, new ParallelOptions { MaxDegreeOfParallelism = IQuoteContext.ParallelDownload }, item =>
                        {
                            var message = BuildFileStatusMessage(values, item);
                            lock (responseList)
                                responseList.Add(message);
                        });
                    else
                        Parallel.ForEach(fileInfos, item =>
                        {
                            var message = BuildFileStatusMessage(values, item);
                            lock (responseList)
                                responseList.Add(message);
                        });
                }


                    // Extra entries are added only when the caller sent fewer entries than the
                    // listing holds; each listing entry whose parent folder name, resolved under
                    // LibPath/Logo, appears in no requested string is appended unchanged, so
                    // "BrandA/logo.png" is added unless some request contains "BrandA".
                    if (fileInfos.Count > 0)
                {
                    if (fileInfos.Count < values.Count)
                    {
                        foreach (var val in values)
                        {
                            string pathFile = val.Split('\t')[0];
                            var file = new FileInfo(System.IO.Path.Combine(DAL.IQuoteContext.LibPath, "Logo", pathFile));
                            var folderName = file.Directory.Name;
                            if (!fileInfos.Any(w => w.Contains(folderName)))
                            {
                                responseList.Add(val);
                            }
                        }
                    }
                }
                // With no requested entries the full listing is returned as is, since no per-entry
                // messages were built.
                if (fileInfos.Count == 0)
                {
                    responseList = values;
                }

                return responseList;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing Logo folder on customer servers, is logged with
                // ID 5612 and yields an empty list.
                DataExchangeWriteLog writeLog = new DataExchangeWriteLog();
                writeLog.ErrorID = 5612;
                writeLog.ErrorMessage = ex.Message;
                writeLog.ProcessName = "DataExchangeLiveUpdateController-GetLogos";
                writeLog.WriteLogEntry();
                return new List<string>();
            }
        }


        [Route("api/DataExchangeLiveupdate/GetLogosHashes")]
        [HttpPost]
        public List<string> GetLogosHashes([FromBody] List<string> fileInfos)
        {
            try
            {
                var DominioDownloadUpdate = GetSessionHeaders()[velsaVex.Enums.EnumParametriDiSistema.DataExchange_WebApiUrlDownload];
                var responseList = new List<string>();
                WorkgroupUtenteController wuc = new Controllers.WorkgroupUtenteController();
                Controllers.TenantListinoController tlc = new Controllers.TenantListinoController();
                var tenants = wuc.GetTenantsByLogName(DominioDownloadUpdate);
                var brands = new List<Brand>();
                foreach (var item1 in tenants)
                {
                    foreach (var brand in tlc.GetBrandsByTenant(item1.Id).Where(x => x.Id != Guid.Empty))
                    {
                        if (!brands.Any(x => x.Id == brand.Id))
                        {
                            brands.Add(brand);
                        }
                    }
                }
                var values = new List<string>();
                if (IQuoteContext.TipoServer == TipoServer.CustomerServer || IQuoteContext.TipoServer == TipoServer.ApiceServer)
                {
                    var pathLogo = Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, "Logo");
                    DirectoryInfo dir = new DirectoryInfo(pathLogo);
                    values = dir.GetFiles("*.*", SearchOption.AllDirectories).Select(t => t.Name).ToList();
                }
                else
                {
                    MediaController media = new MediaController();
                    var stringMask = "{0}\t{1}\t{2}";
                    // Unlike GetLogos, each brand costs two separate media calls, one for hash and
                    // one for size, the hash is always included, and names keep the "Pictures/"
                    // prefix, for example "Pictures/BrandA\t2048\t" followed by the hash.
                    foreach (var item in brands)
                    {
                        var FilesInformation = new Models.FileInformations();
                        FilesInformation.FileCategory = FileCategory.Pictures;
                        FilesInformation.FileName = string.Format("Pictures/{0}", item.LibraryFolder);
                        var hash = media.GetFileHash(FilesInformation);
                        var size = media.GetFileSize(FilesInformation);
                        var line = string.Format(stringMask, FilesInformation.FileName, size.ToString(), hash);
                        values.Add(line);
                    }
                }

                // Dispatch works as in GetLogos: sequential and ordered for 1, capped parallelism
                // above 1, default parallelism otherwise, with the lock serialising additions.
                if (IQuoteContext.ParallelDownload == 1)
                {
                    foreach (var item in fileInfos)
                    {
                        responseList.Add(BuildFileStatusMessage(values, item));
                    }
                }
                else
                {
                    if (IQuoteContext.ParallelDownload > 1)
                        Parallel.ForEach(fileInfos, new ParallelOptions { MaxDegreeOfParallelism = IQuoteContext.ParallelDownload }, item =>
                        {
                            var message = BuildFileStatusMessage(values, item);
                            lock (responseList)
                                responseList.Add(message);
                        });
                    else
                        Parallel.ForEach(fileInfos, item =>
                        {
                            var message = BuildFileStatusMessage(values, item);
                            lock (responseList)
                                responseList.Add(message);
                        });
                }

                // Same rule as in GetLogos, but here names keep the "Pictures/" prefix. For
                // "Pictures/BrandA" the prefix is dropped, so the folder taken is "BrandA".
                if (fileInfos.Count > 0)
                {
                    if (fileInfos.Count < values.Count)
                    {
                        foreach (var val in values)
                        {
                            string pathFile = val.Split('\t')[0];
                            var file = new FileInfo(System.IO.Path.Combine(DAL.IQuoteContext.LibPath, "Logo", pathFile));
                            var folderName = pathFile.StartsWith("Pictures/") ? pathFile.Substring("Pictures/".Length) : file.Directory.Name;
                            if (!fileInfos.Any(w => w.Contains(folderName)))
                            {
                                responseList.Add(val);
                            }
                        }
                    }
                }
                // An empty request list returns the whole listing in place of the per-entry
                // responses.
                if (fileInfos.Count == 0)
                {
                    responseList = values;
                }
                return responseList;
            }
            catch (Exception ex)
            {
                // Failures are logged with ID 5612 and the same process name as GetLogos, and an
                // empty list is returned.
                DataExchangeWriteLog writeLog = new DataExchangeWriteLog();
                writeLog.ErrorID = 5612;
                writeLog.ErrorMessage = ex.Message;
                writeLog.ProcessName = "DataExchangeLiveUpdateController-GetLogos";
                writeLog.WriteLogEntry();
                return new List<string>();
            }
        }

    }

}
