using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController
    {
        /// <summary>
        /// Runs the update packages the update check found one after the other, through the live
        /// update's queue, reporting its progress to threadId.
        /// </summary>
        private void QueueDownloadJobs(List<FileAggiornamento> files, Guid? threadId, string username) =>
            new DataExchangeLiveUpdateController().AutoUpdate(threadId, null, JsonConvert.SerializeObject(files), username).GetAwaiter().GetResult();
    }

    /// <summary>Brand tree kept while brands are saved with their parents.</summary>
    internal class DataExchangeDB
    {
        /// <summary>Puts the brand and every brand above it into the dictionary under its description, once each.</summary>
        internal void Set_CategoriaMerceologicaNumerazione(Brand brand, IDictionary<string, Brand> dictionaryNode)
        {
            for (Brand b = brand; b != null; b = b.Parent)
            {
                if (!dictionaryNode.ContainsKey(b.Descrizione))
                    dictionaryNode[b.Descrizione] = b;
            }
        }
    }
}

namespace velsaVex.DataExchange
{
    public partial class DataExchangeOffertaController
    {
        /// <summary>MD5 of the text as hex digits; with senzaTrattini the digits are not separated by dashes.</summary>
        private static string CalcolaHash(string testo, bool senzaTrattini)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                string hash = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(testo)));
                return senzaTrattini ? hash.Replace("-", "") : hash;
            }
        }
    }
}
