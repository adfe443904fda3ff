/*
 * Fetches the admin messages for the logged-in user from the "AdminMessages" resource, using the
 * HTTP client and URL parts inherited from BaseClient; any failure is logged and returned as null.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;

namespace velsaVex.Clients {
    /// <summary>
    /// Classe di riferimento per i Messaggi ADMIN
    /// </summary>
    public class AdminMessageClient : BaseClient<AdminMessage> {
        /// <summary>
        /// Each constructor fixes the resource name to "AdminMessages" and passes the credentials
        /// on to BaseClient.
        /// </summary>
        public AdminMessageClient(IDictionary<string, string> LoginInfo) : base("AdminMessages", LoginInfo) { }
        public AdminMessageClient(string LogName, string Password) : base("AdminMessages", LogName, Password) { }
        public AdminMessageClient(string username, string password, string serverurl = "", string prefix = "") : base("AdminMessages", username, password, serverurl, prefix) { }

        /// <summary>
        /// Carica l'ultimo messaggio attivo presente per l'utenza
        /// </summary>
        /// <returns>Lista del messaggio ottenuta</returns>
        public async Task<List<AdminMessage>> GetActiveMessage() {
            try {
                // The URL is Prefix followed by ApiUrl and a trailing slash; ConfigureAwait(false)
                // keeps the continuation off the caller's context.
                HttpResponseMessage response = await client.GetAsync(String.Format(Prefix + "{0}/", ApiUrl)).ConfigureAwait(false);
                // A non-success status throws here, so it is handled by the catch below rather
                // than being parsed.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<List<AdminMessage>>().ConfigureAwait(false);
            }
            catch (Exception Ex) {
                // Only the outer exception message is logged, under error ID 5941.
                new DataExchangeWriteLog() { ErrorID = 5941, ProcessName = "velsaVex.AdminMessageClient.GetActiveMessage()", ErrorMessage = Ex.Message }.WriteLogEntry();
                // Callers must check for null, which marks a failure as distinct from an empty
                // list of messages.
                return null;
            }


        }



    }
}
