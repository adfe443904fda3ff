using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using velsaVex.Controllers;
using velsaVex.Models;
using static velsaVex.Controllers.ThreadManagerController;

namespace velsaVex.DataExchange
{
    /// <summary>Settings of the update distribution, read from appSettings.</summary>
    internal static class ImpostazioniFileAggiornamento
    {
        internal static string DirectoryDeploymentUpdate => ConfigurationManager.AppSettings["DirectoryDeploymentUpdate"];
    }

    public partial class DataExchangeBaseController
    {
        /// <summary>
        /// Runs the downloaded update list one package at a time, as ProcessUpdateQueue does:
        /// each package's job is polled until it finishes and its progress is copied to IdThread.
        /// </summary>
        internal void QueueDownloadJobs(List<FileAggiornamento> files, Guid? IdThread, string Username)
        {
            foreach (var file in files)
                PendingUpdateFiles.Enqueue(file);
            var liveUpdate = new DataExchangeLiveUpdateController();
            while (PendingUpdateFiles.Count > 0)
            {
                Guid idOperazione = liveUpdate.EseguiAggiornamentoDiretto(PendingUpdateFiles.Dequeue());
                ThreadInfo info;
                while ((info = FindThread(idOperazione)) != null && !info.Finito)
                {
                    System.Threading.Thread.Sleep(15000);
                    ThreadManagerController.UpdateMainProgress(IdThread, info.ProgressMain);
                }
            }
        }
    }

    /// <summary>Server that exports the update packages.</summary>
    internal class iQuoteExportModel
    {
        public string DominioServer;
    }

    internal static class ListExtensions
    {
        /// <summary>A list holding only item.</summary>
        internal static List<T> ToListOfOne<T>(this T item) => new List<T> { item };
    }

    /// <summary>Brand records kept while a brand tree is imported.</summary>
    internal class DataExchangeDB
    {
        /// <summary>Registers the brand and every parent above it in the node dictionary, keyed by id; known nodes are kept.</summary>
        internal void Set_CategoriaMerceologicaNumerazione(Brand brand, IDictionary<string, Brand> dictionaryNode)
        {
            for (var node = brand; node != null; node = node.Parent)
            {
                if (!dictionaryNode.ContainsKey(node.Id.ToString()))
                    dictionaryNode.Add(node.Id.ToString(), node);
            }
        }
    }

    /// <summary>HTTP calls of the live update client.</summary>
    internal class UtilityCall
    {
        /// <summary>Posts body as JSON to url; userData goes in the request headers.</summary>
        internal async Task<HttpResponseMessage> HttpClientPostAsync(string url, Dictionary<string, string> userData, object body)
        {
            using (var client = new HttpClient())
            {
                foreach (var item in userData)
                    client.DefaultRequestHeaders.Add(item.Key, item.Value);
                return await client.PostAsJsonAsync(url, body).ConfigureAwait(false);
            }
        }
    }

    public partial class DataExchangeLiveUpdateController
    {
        private readonly UtilityCall utilityCall = new UtilityCall();

        /// <summary>Root of the distribution folders of the build server (appSetting BuildCoreXecutionPath).</summary>
        private static string __BuildCoreXecutionPath => ConfigurationManager.AppSettings["BuildCoreXecutionPath"];

        /// <summary>Base address of the service named by the id token (appSetting under that token).</summary>
        private static string APIUrl(string serviceId) => ConfigurationManager.AppSettings[serviceId];

        /// <summary>
        /// Starts the same job as GetInformazioniAggiornamentoNew, without authentication key and
        /// on the current tenant.
        /// </summary>
        internal Guid GetInformazioniAggiornamento(string CodeLingua, string WebApiUrlDownload, string versioneChiamante)
        {
            var tmc = new ThreadManagerController((string)null);
            return tmc.StartBackgroundMethod(null, ThreadManagerController.ThreadInfo.ThreadMethods.CaricaInformazioniAggiornamento.ToString(),
                this, new object[] { CodeLingua, WebApiUrlDownload, null, versioneChiamante });
        }

        /// <summary>The CheckFile job body under its older name.</summary>
        private FileAggiornamento CheckFilesLocale(Guid? IdThread, bool forceFullCheck, double percentuale)
            => getFileAggiornamentoAsync(IdThread, percentuale, forceFullCheck).GetAwaiter().GetResult();

        /// <summary>The station check job body under its older name.</summary>
        private FileAggiornamento CheckFilesLocaleForGalrotroStation(Guid? IdThread, double percentuale)
            => CheckFileForVodafoneStation(IdThread).GetAwaiter().GetResult();

        /// <summary>The brand's library files, relative to the library folder.</summary>
        private List<string> GetBrandFiles(Brand brand) => GetLibraryFiles(brand);

        /// <summary>The update check of one folder type against the manifest named by the caller.</summary>
        private Task<List<FileAggiornamento>> GetFilesFolders(string ServerName, Clients.GenericClient client, FolderType Type, bool bAll, DAL.IQuoteContext db)
            => CheckForUpdatesAsync(ServerName, client, db, bAll, Type);

        /// <summary>Older name of EseguiAggiornamentoDiretto: the started job's id as an Ok result.</summary>
        internal IHttpActionResult EseguiAggiornamento(FileAggiornamento fileAggiornamento) => Ok(EseguiAggiornamentoDiretto(fileAggiornamento));

        /// <summary>Posts the values as a form to url and reads back the update list.</summary>
        internal async Task<List<FileAggiornamento>> runHttpClientPostAsync(string url, Dictionary<string, string> values)
        {
            using (var client = new HttpClient())
            {
                var t = await client.PostAsync(url, new FormUrlEncodedContent(values)).ConfigureAwait(false);
                t.EnsureSuccessStatusCode();
                return await t.Content.ReadAsAsync<List<FileAggiornamento>>().ConfigureAwait(false);
            }
        }
    }
}
