using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json;
using velsaVex.Clients;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// The steps the live update routes and threads call: the update information and the packages
    /// come from the group's central server (GenericClient, DataExchangeFtp); a refusal there is
    /// logged and the thread ends with an empty or false result.
    /// </summary>
    public partial class DataExchangeLiveUpdateController
    {
        /// <summary>Starts CaricaInformazioniAggiornamento without an authentication key.</summary>
        internal Guid GetInformazioniAggiornamento(string CodeLingua, string WebApiUrlDownload, string versioneChiamante)
        {
            string tenant = new IQuoteContext().CurrentTenant?.Descrizione;
            return new ThreadManagerController(tenant).StartBackgroundMethod(tenant, ThreadManagerController.ThreadInfo.ThreadMethods.CaricaInformazioniAggiornamento.ToString(),
                this, new object[] { CodeLingua, WebApiUrlDownload, null, versioneChiamante });
        }

        /// <summary>
        /// Thread: asks the group server for the update files of this installation and leaves them,
        /// filtered for the caller's version, as the thread's result.
        /// </summary>
        internal void CaricaInformazioniAggiornamento(Guid? idThread, string CodeLingua, string WebApiUrlDownload, string chiaveAutenticazione, string versioneChiamante)
        {
            try
            {
                using (var ctx = new IQuoteContext(idThread))
                {
                    List<FileAggiornamento> files = GetInformazioniAggiornamento(ctx, CodeLingua).GetAwaiter().GetResult();
                    ThreadManagerController.CompleteThread(idThread, FilterUpdatesByType(files, versioneChiamante, TipoFileAggiornamento.SoftwareLiveUpdate));
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ProcessName = nameof(CaricaInformazioniAggiornamento), ErrorID = 5141, ErrorMessage = ex.Message }.WriteLogEntry();
                ThreadManagerController.CompleteThread(idThread, null);
            }
        }

        /// <summary>The group server's update files of one type.</summary>
        internal async Task<List<FileAggiornamento>> GetFileAggiornamenti(TipoFileAggiornamento tipo, string versioneChiamante, IQuoteContext ctx, Guid? idLog)
        {
            List<FileAggiornamento> files = await GetInformazioniAggiornamento(ctx, System.Globalization.CultureInfo.CurrentUICulture.Name);
            return files.Where(f => f.Tipo == tipo && !f.Scaricato).ToList();
        }

        /// <summary>
        /// Versions of one type the group server offers that are newer than the caller's and not
        /// among the updates already found or the names to skip.
        /// </summary>
        internal async Task<List<FileAggiornamento>> GetNuoveVersioni(List<string> escludi, List<FileAggiornamento> aggiornamenti, TipoFileAggiornamento tipo, string versioneChiamante, IQuoteContext ctx, Guid? idLog)
        {
            Version.TryParse(versioneChiamante, out Version corrente);
            List<FileAggiornamento> files = await GetInformazioniAggiornamento(ctx, System.Globalization.CultureInfo.CurrentUICulture.Name);
            return files.Where(f => f.Tipo == tipo
                                    && !escludi.Contains(f.NomeFile)
                                    && !aggiornamenti.Any(a => a.NomeFile == f.NomeFile)
                                    && (corrente == null || (Version.TryParse(f.Versione, out Version v) && v > corrente))).ToList();
        }

        /// <summary>Posts the values as a form and reads the answer as a list of update files.</summary>
        private async Task<List<FileAggiornamento>> runHttpClientPostAsync(string url, Dictionary<string, string> values)
        {
            using (var client = new HttpClient())
            {
                HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(values.Where(v => v.Value != null)));
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<List<FileAggiornamento>>(await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// Thread: downloads the package and the packages it needs from the group server's FTP
        /// area into LibPath/Updates/(version). The result is true when all were downloaded.
        /// </summary>
        internal void InternalEseguiAggiornamentoDiretto(Guid? ThreadId, FileAggiornamento fileAggiornamento)
        {
            bool ok = false;
            try
            {
                using (var ctx = new IQuoteContext(ThreadId))
                {
                    if (string.IsNullOrEmpty(ctx.GroupUser))
                        throw new Exception(Resource.msgNessunAccountDefiniteInImpostazioni);
                    FtpSettings ftp = new GenericClient(ctx.GroupUser, ctx.GroupPassword).GetFtpNameAdvanced().GetAwaiter().GetResult();
                    if (ftp == null)
                        throw new Exception(nameof(GenericClient.GetFtpNameAdvanced));
                    foreach (FileAggiornamento file in new[] { fileAggiornamento }.Concat(fileAggiornamento.ElementiDaScaricare))
                    {
                        string destination = Path.Combine(IQuoteContext.LibPath, "Updates", file.Versione ?? "", file.NomeFile);
                        Directory.CreateDirectory(Path.GetDirectoryName(destination));
                        DataExchangeFtp.DownloadFileAsync(file.NomeFile, destination, ftp, ctx, ThreadId).GetAwaiter().GetResult();
                    }
                    ok = true;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ProcessName = nameof(InternalEseguiAggiornamentoDiretto), ErrorID = 5141, ErrorMessage = ex.Message }.WriteLogEntry();
            }
            ThreadManagerController.CompleteThread(ThreadId, ok);
        }

        /// <summary>Starts the direct update of one package, as the EseguiAggiornamentoDiretto route does.</summary>
        private IHttpActionResult EseguiAggiornamento(FileAggiornamento file) => Ok(EseguiAggiornamentoDiretto(file));

        /// <summary>The check of the update files, the same request as the station one.</summary>
        private Task<FileAggiornamento> CheckFilesLocale(Guid? IdThread, bool forceFullCheck, double percentuale) => CheckFileForVodafoneStation(IdThread);
        private Task<FileAggiornamento> CheckFilesLocaleForGalrotroStation(Guid? IdThread, double percentuale) => CheckFileForVodafoneStation(IdThread);

        /// <summary>The files of the local folder with their hash and size ("hash\tlength").</summary>
        private List<FileAggiornamento> CheckFilesOnBlobStorage(IQuoteContext context, bool forceFullCheck) =>
            GetFileHashes(FolderType.Local, forceFullCheck).Select(f => new FileAggiornamento(f.Key, null, new List<string> { f.Value }, null)).ToList();

        /// <summary>Address of the service with the given number (setting APIUrl(number)).</summary>
        private static string APIUrl(string numero) => ConfigurationManager.AppSettings["APIUrl" + numero];

        private const string __BuildCoreXecutionPath = nameof(__BuildCoreXecutionPath);

        private readonly UtilityCall utilityCall = new UtilityCall();
    }

    /// <summary>The address of the server the update packages are deployed on (setting DirectoryDeploymentUpdate).</summary>
    internal static class ImpostazioniFileAggiornamento
    {
        internal static string DirectoryDeploymentUpdate => ConfigurationManager.AppSettings[nameof(DirectoryDeploymentUpdate)];
    }

    internal class UtilityCall
    {
        /// <summary>Posts the object as JSON, with the user data as request headers.</summary>
        internal async Task<HttpResponseMessage> HttpClientPostAsync(string url, Dictionary<string, string> userData, object body)
        {
            using (var client = new HttpClient())
            {
                foreach (var item in userData)
                    client.DefaultRequestHeaders.Add(item.Key, item.Value);
                return await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json"));
            }
        }
    }

    /// <summary>Server address the application list is built for.</summary>
    public class iQuoteExportModel
    {
        public string DominioServer { get; set; }
    }

    /// <summary>Texts and file-name formats of the live update and the offer export (no value shown in the code: each is its own name).</summary>
    internal static partial class Resource
    {
        internal const string msgNessunAccountDefiniteInImpostazioni = nameof(msgNessunAccountDefiniteInImpostazioni);
        internal const string ACTIVEBROCHURE = nameof(ACTIVEBROCHURE);
        internal const string ARTICOLODWGFILENAMEPATH = nameof(ARTICOLODWGFILENAMEPATH);
        internal const string ARTICOLOPHOTOFILENAMEPATH = nameof(ARTICOLOPHOTOFILENAMEPATH);
        internal const string ARTICOLORFAFILENAMEPATH = nameof(ARTICOLORFAFILENAMEPATH);
        internal const string ARTICOLOTECHNICSFILENAMEPATH = nameof(ARTICOLOTECHNICSFILENAMEPATH);
        internal const string ARTICOLOTECHNICSFILENAMEPATHFULL = nameof(ARTICOLOTECHNICSFILENAMEPATHFULL);
        internal const string IT = nameof(IT);
    }

    internal static class ListExtensions
    {
        internal static List<T> ToListOfOne<T>(this T item) => new List<T> { item };
    }
}
