/*
 * Runs a brand's update packages one after another and offers helpers for version matching and
 * file-list comparison. AutoUpdate gets the package list in one of two ways: by posting a
 * patcher_options.json descriptor to the download API, or by reading it from a JSON argument.
 * ProcessUpdateQueue instead takes the downloadable items of one file. Every entry goes into the
 * shared pendingUpdates queue and is handed to EseguiAggiornamento one at a time. The Guid from an
 * Ok result is polled through ThreadManagerController until the job finishes, and progress is
 * copied onto the caller's main operation. Because the queue is a field, entries left by an
 * earlier call are processed too.
 */
using velsaVex.DAL;
using iQuoteResources;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeLiveUpdateController : DataExchangeBaseController
    {
        /// <summary>
        /// idThread is the main operation that receives progress. An empty or null files argument
        /// makes the method ask the server for the package list. Otherwise files must be a JSON
        /// array of FileAggiornamento.
        /// </summary>
        async internal Task AutoUpdate(Guid? idThread, string brandName, string files, string Username)
        {
            IHttpActionResult risposta;
            // Stays empty. It is sent as the user data of the POST.
            Dictionary<string, string> _userData = new Dictionary<string, string>();
            using (var uow = new IQuoteContext())
            {
                // Only the server branch reads brand, so brandName must match a Descrizione there
                // or brand.Nome cannot be read.
                var brand = uow.Brands.FirstOrDefault(x => x.Descrizione == brandName);

                // Used only when files is empty. The brand name is added as a query string further
                // down.
                var baseUrl = APIUrl("201") + "/download";

                if (String.IsNullOrEmpty(files))
                {
                    // Descriptor of the fixed patch level, found under the brand's _STD
                    // distribution folder. The same relative part is sent separately as
                    // versionFile.
                    var file =
                        $"{__BuildCoreXecutionPath}DISTRIBUTIVI\\CAD_ET_APP_SERVER\\{brand.Nome}_STD\\ETA\\1.0.Patch.1450\\patcher_options.json";

                    var versionFile = "1.0.Patch.1450\\patcher_options.json";
                    var url = $"{baseUrl}?brandName={brand.Nome}";
                    FileAggiornamento fileAggiornamento = new FileAggiornamento(file, null, null, versionFile);
                    // Logs the start of the request together with the serialized descriptor and
                    // the current thread's name and id, before any network call.
                    DataExchangeWriteLog log = new DataExchangeWriteLog()
                    {
                        Server = System.Environment.MachineName,
                        Sede = "",
                        Nazione = "",
                        Mac = "",
                        ProcessName = "DataUpdateStartItem",
                        Azienda = "Copyright © 1966-2021 Contoso Works. All rights reserved",
                        Utente = "",
                        Xecution = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"),
                        CountTotal = 0,
                        CountOpCancellate = 0,
                        CountOpGiaEsistenti = 0,
                        CountOpInLibrerie = 0,
                        CountOpInseriteAggiornate = 0,
                        ListPNF = "N.D.",
                        ErrorID = 0,
                        ErrorMessage = "",
                        Files = JsonConvert.SerializeObject(fileAggiornamento),
                        WorkName = Thread.CurrentThread.Name + "_" + Thread.CurrentThread.ManagedThreadId.ToString()
                    };

                    log.WriteLogEntry();

                    // Posts the descriptor to the download API. The body of the response must be a
                    // JSON list of FileAggiornamento.
                    var risultatoBase =
                        utilityCall.HttpClientPostAsync(url, _userData, fileAggiornamento);
                    await Task.WhenAny(new Task[] { risultatoBase });

                    var ritornoRisultatoBase = await risultatoBase;
                    var rispostaBase = await ritornoRisultatoBase.Content.ReadAsStringAsync();
                    // A JSON body of "null" deserializes to null, and the foreach below would then
                    // throw.
                    var lstFileBase = JsonConvert.DeserializeObject<List<FileAggiornamento>>(rispostaBase);

                    // Appends to whatever pendingUpdates already holds, so leftovers from earlier
                    // runs are processed before these entries.
                    foreach (var fileScaricabile in lstFileBase)
                    {
                        pendingUpdates.Enqueue(fileScaricabile);
                    }

                    Guid idOperazioneAggiornamento = Guid.Empty;
                    // Queue.Dequeue throws InvalidOperationException when the queue is empty, so
                    // an empty package list returns before it.
                    if (pendingUpdates.Count == 0) return;
                    FileAggiornamento fileDaElaborare = pendingUpdates.Dequeue();
                    // The job id stays Guid.Empty unless the result is an Ok carrying a Guid.
                    // Polling then depends on what FindThread returns for that id.
                    risposta = EseguiAggiornamento(fileDaElaborare);
                    if (risposta is System.Web.Http.Results.OkNegotiatedContentResult<Guid>)
                    {
                        idOperazioneAggiornamento = ((System.Web.Http.Results.OkNegotiatedContentResult<Guid>)risposta).Content;
                    }

                    bool continua = true;
                    // Polls every 10 seconds. The loop ends when the job is not found, or when the
                    // job has finished and the queue is empty.
                    while (continua)
                    {
                        Thread.Sleep(10000);
                        // Looks the job up again on each pass. A missing record ends the loop.
                        var info = Controllers.ThreadManagerController.FindThread(idOperazioneAggiornamento);
                        if (info != null)
                        {
                            // The queue check comes before the Timeout check, so a timed-out job
                            // still starts the next entry. The exception is raised only when the
                            // queue is empty.
                            if (info.Finito && pendingUpdates.Count > 0)
                            {
                                fileDaElaborare = pendingUpdates.Dequeue();
                                risposta = EseguiAggiornamento(fileDaElaborare);
                                if (risposta is System.Web.Http.Results.OkNegotiatedContentResult<Guid>)
                                {
                                    idOperazioneAggiornamento = ((System.Web.Http.Results.OkNegotiatedContentResult<Guid>)risposta).Content;
                                }
                            }
                            else if (info.Finito & info.Stato != null && info.Stato == "Timeout")
                            {
                                // Ends the whole run. Entries not yet taken stay in
                                // pendingUpdates.
                                throw new Exception("Operazione di aggiornamento terminata per raggiungimento timeout");

                            }
                            else if (info.Finito)
                            {
                                continua = false;
                            }
                            else if (!info.Finito)
                            {
                                // Runs only while the job is still busy, and copies its main
                                // progress onto idThread.
                                ReportThreadProgress(idOperazioneAggiornamento, idThread);
                            }
                        }
                        else
                        {
                            continua = false;
                        }
                    }
                }
                else
                {
                    // Same sequence as the server branch, but the list comes from the caller and
                    // no start entry is logged.
                    List<FileAggiornamento> lstFiles = JsonConvert.DeserializeObject<List<FileAggiornamento>>(files);
                    foreach (var fileScaricabile in lstFiles)
                    {
                        pendingUpdates.Enqueue(fileScaricabile);
                    }

                    Guid idOperazioneAggiornamento = Guid.Empty;
                    // An empty list returns before Dequeue, which would throw on an empty queue.
                    if (pendingUpdates.Count == 0) return;
                    FileAggiornamento fileDaElaborare = pendingUpdates.Dequeue();
                    risposta = EseguiAggiornamento(fileDaElaborare);
                    if (risposta is System.Web.Http.Results.OkNegotiatedContentResult<Guid>)
                    {
                        idOperazioneAggiornamento = ((System.Web.Http.Results.OkNegotiatedContentResult<Guid>)risposta).Content;
                    }

                    bool continua = true;
                    while (continua)
                    {
                        Thread.Sleep(10000);
                        var info = Controllers.ThreadManagerController.FindThread(idOperazioneAggiornamento);
                        if (info != null)
                        {
                            if (info.Finito && pendingUpdates.Count > 0)
                            {
                                fileDaElaborare = pendingUpdates.Dequeue();
                                risposta = EseguiAggiornamento(fileDaElaborare);
                                if (risposta is System.Web.Http.Results.OkNegotiatedContentResult<Guid>)
                                {
                                    idOperazioneAggiornamento = ((System.Web.Http.Results.OkNegotiatedContentResult<Guid>)risposta).Content;
                                }
                            }
                            else if (info.Finito & info.Stato != null && info.Stato == "Timeout")
                            {
                                throw new Exception("Operazione di aggiornamento terminata per raggiungimento timeout");

                            }
                            else if (info.Finito)
                            {
                                continua = false;
                            }
                            else if (!info.Finito)
                            {
                                ReportThreadProgress(idOperazioneAggiornamento, idThread);
                            }
                        }
                        else
                        {
                            continua = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when file is null, when nothing is queued, or when the queue drains.
        /// Returns false after any exception, including a null ElementiDaScaricare in the foreach.
        /// </summary>
        private bool ProcessUpdateQueue(FileAggiornamento file, Guid? ThreadId)
        {
            try
            {
                if (file != null)
                {
                    //se ho dei files necessari da scaricare
                    foreach (var itemToDownload in file.ElementiDaScaricare)
                    {
                        // Joins the shared queue behind any entries already waiting.
                        pendingUpdates.Enqueue(itemToDownload);
                    }

                    Guid idOperazioneAggiornamento = Guid.Empty;
                    if (pendingUpdates.Count == 0) return true;
                    FileAggiornamento fileDaElaborare = pendingUpdates.Dequeue();
                    IHttpActionResult risposta = EseguiAggiornamento(fileDaElaborare);
                    if (risposta is System.Web.Http.Results.OkNegotiatedContentResult<Guid>)
                    {
                        idOperazioneAggiornamento = ((System.Web.Http.Results.OkNegotiatedContentResult<Guid>)risposta).Content;
                    }

                    bool continua = true;
                    while (continua)
                    {
                        // Polls every 15 seconds. This loop has no Timeout branch, so a finished
                        // job always starts the next entry or stops the loop.
                        Thread.Sleep(15000);
                        var info = Controllers.ThreadManagerController.FindThread(idOperazioneAggiornamento);
                        if (info != null)
                        {
                            if (info.Finito && pendingUpdates.Count > 0)
                            {
                                fileDaElaborare = pendingUpdates.Dequeue();
                                risposta = EseguiAggiornamento(fileDaElaborare);
                                if (risposta is System.Web.Http.Results.OkNegotiatedContentResult<Guid>)
                                {
                                    idOperazioneAggiornamento = ((System.Web.Http.Results.OkNegotiatedContentResult<Guid>)risposta).Content;
                                }
                            }
                            else if (info.Finito)
                            {
                                continua = false;
                            }
                            else if (!info.Finito)
                            {
                                ReportThreadProgress(idOperazioneAggiornamento, ThreadId);
                            }
                        }
                        else
                        {
                            continua = false;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Only the message of the exception is logged, with ErrorID 4993. The caller sees
                // just false.
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ProcessName = "MetodoEsegueAggiornamento",
                    ErrorID = 4993,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();

                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing when the sub-job is not found. Otherwise it forwards the sub-job's
        /// ProgressMain to idOperazioneMain.
        /// </summary>
        private void ReportThreadProgress(Guid idOperazione, Guid? idOperazioneMain)
        {
            var info = Controllers.ThreadManagerController.FindThread(idOperazione);
            if (info != null)
            {
                Controllers.ThreadManagerController.UpdateMainProgress(idOperazioneMain, info.ProgressMain);
            }

        }

        /// <summary>
        /// True only when version equals the enum name of the newest supported version whose year
        /// is at or below CadVersion. Software types other than Cad_App, Cad_OEM and Revit give
        /// false, and so does any exception, which is logged with ErrorID 9999.
        /// </summary>
        private bool HasCompatibleVersion(Enums.TipoSoftware tipo, int CadVersion, string version)
        {
            bool trovato = false;
            try
            {
                // Both CAD branches below do the same thing: drop MyCAD, pick the highest eligible
                // member and compare names.
                if (tipo == Enums.TipoSoftware.Cad_App || tipo == Enums.TipoSoftware.Cad_OEM)
                {
                    IEnumerable<Enums.VersioneCad> cadVerList = Enum.GetValues(typeof(Enums.VersioneCad)).Cast<Enums.VersioneCad>();
                    if (tipo == Enums.TipoSoftware.Cad_App)
                    {
                        var cadVerList2 = cadVerList.Where(cadVer => cadVer != Enums.VersioneCad.MyCAD).ToList();
                        var verSup = GetHighestCadVersion(CadVersion, cadVerList2);
                        // Holds one member at most, so the Any is an equality test between version
                        // and verSup's name.
                        var cadVerList3 = cadVerList2.Where(x => x == verSup);
                        trovato = cadVerList3.Any(cadVer => cadVer.ToString() == version);
                    }
                    else
                    {
                        var cadVerList2 = cadVerList.Where(cadVer => cadVer != Enums.VersioneCad.MyCAD).ToList();
                        var verSup = GetHighestCadVersion(CadVersion, cadVerList2);
                        var cadVerList3 = cadVerList2.Where(x => x == verSup);
                        trovato = cadVerList3.Any(cadVer => cadVer.ToString() == version);
                    }
                }
                else if (tipo == Enums.TipoSoftware.Revit)
                {
                    // Revit uses its own enum, with a default of R2021 when nothing higher
                    // qualifies.
                    var cadVerList = Enum.GetValues(typeof(Enums.VersioneRevit)).Cast<Enums.VersioneRevit>().ToList();
                    var verSup = GetHighestRevitVersion(CadVersion, cadVerList);
                    var cadVerList3 = cadVerList.Where(x => x == verSup);
                    trovato = cadVerList3.Any(cadVer => cadVer.ToString() == version);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = ResourceStrings.StringTable.GetParameterName(948789),
                    ErrorID = 9999,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }

            return trovato;
        }

        /// <summary>
        /// Starts from R2015. Each member whose parsed year is at or below CadVersion replaces ret
        /// if it ranks higher in enum order. The result is therefore never ranked below R2015, even
        /// when R2015's own year is above CadVersion.
        /// </summary>
        private Enums.VersioneCad GetHighestCadVersion(int CadVersion, IEnumerable<Enums.VersioneCad> cadVerList)
        {
            var ret = Enums.VersioneCad.R2015;
            foreach (var ver in cadVerList)
            {
                // A name that cannot be parsed gives 0. It then passes the test for any CadVersion
                // of 0 or more and can win on enum order alone.
                int r = ParseVersionYear(ver.ToString());
                if (r <= CadVersion)
                {
                    // The comparison uses the underlying enum values, not the parsed years.
                    if (ret < ver)
                    {
                        ret = ver;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Same selection as GetHighestCadVersion over VersioneRevit, with R2021 as the floor.
        /// </summary>
        private Enums.VersioneRevit GetHighestRevitVersion(int CadVersion, IEnumerable<Enums.VersioneRevit> cadVerList)
        {
            var ret = Enums.VersioneRevit.R2021;
            foreach (var ver in cadVerList)
            {
                int r = ParseVersionYear(ver.ToString());
                if (r <= CadVersion)
                {
                    if (ret < ver)
                    {
                        ret = ver;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns 0 when parsing fails or the string is too short, and also when the string is
        /// null, because the exception is caught.
        /// </summary>
        private int ParseVersionYear(string version)
        {
            int ret = 0;
            try
            {
                if (version.StartsWith(ResourceStrings.StringTable.GetParameterName(948812)))
                {
                    int n;
                    // Everything after the first character is parsed, whatever length the prefix
                    // from the string table has. For example, "X2020" gives 2020.
                    if (int.TryParse(version.Substring(1), out n))
                        return n;
                    else
                        return 0;
                }
                else
                {
                    int n;
                    // Reads four characters from index 3. For example, "ABC2019xyz" gives 2019,
                    // while a string shorter than 7 characters throws and yields 0.
                    if (int.TryParse(version.Substring(3, 4), out n))
                        return n;
                }
            }
            catch (Exception ex1)
            {
                return ret;
            }
            return ret;
        }
        /// <summary>
        /// Reads the first user preference with key "ApplicazioniDisponibili" and deserializes its
        /// Valore as a JSON list.
        /// </summary>
        private List<Models.ApplicazioniDisponibili> LoadAvailableApplications(DAL.IQuoteContext uow)
        {
            try
            {
                var prefList = uow.PreferenzeUtenti.Where(p => p.Chiave.Equals("ApplicazioniDisponibili"));
                var prefApplicDisp = prefList.FirstOrDefault();
                if (prefApplicDisp != null)
                {
                    return
                        Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.ApplicazioniDisponibili>>(prefApplicDisp
                            .Valore);
                }
            }
            catch (Exception ex)
            {

            }
            // A missing preference or a read or parse failure gives an empty list, never an
            // exception.
            return new List<Models.ApplicazioniDisponibili>();
        }

        /// <summary>
        /// input and every entry of files are tab-separated as "name\tsize\ttime", with size a
        /// long. Fewer parts or a non-numeric size throw.
        /// </summary>
        private string BuildFileStatusMessage(List<string> files, string input)
        {
            string ret = "";
            string[] input_parts = input.Split('\t');
            string _fileName = input_parts[0];
            long _size = long.Parse(input_parts[1]);
            string _lastWriteTimeUtc = input_parts[2];


            // This is the result when the size and the time both match: the name followed by two
            // zeros.
            ret = $"{input_parts[0]}\t{0}\t{0}";
            // Uses substring matching, so an input name "a.dll" also matches an entry "data.dll".
            // The first match wins.
            string _file = files.FirstOrDefault(x => x.Contains(_fileName));

            // Returns "name\t\t" when the name is not in the list.
            if (string.IsNullOrEmpty(_file))
            {
                ret = string.Format("{0}\t\t", _fileName);
            }
            else
            {
                string[] file_parts = _file.Split('\t');
                long size = long.Parse(file_parts[1]);
                string LastWriteTimeUtc = file_parts[2];
                // A differing size, or a time that differs other than by letter case, returns the
                // input's own size and time. For example, "a.dll\t100\tT1" against
                // "a.dll\t120\tT1" gives "a.dll\t100\tT1", and against "a.dll\t100\tt1" it gives
                // "a.dll\t0\t0".
                if (!_size.Equals(size))
                    ret = string.Format("{0}\t{1}\t{2}", _fileName, input_parts[1], input_parts[2]);
                else if (!_lastWriteTimeUtc.Equals(LastWriteTimeUtc, StringComparison.OrdinalIgnoreCase))
                    ret = string.Format("{0}\t{1}\t{2}", _fileName, input_parts[1], input_parts[2]);
            }

            return ret;
        }

        private string GetLastTwoCharacters(string p)
        {
            // Strings shorter than two characters throw ArgumentOutOfRangeException.
            return p.Substring(p.Length - 2);
        }
    }
}
