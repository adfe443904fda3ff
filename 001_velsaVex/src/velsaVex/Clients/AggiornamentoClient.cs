using System;
using System.Text;
using System.Threading.Tasks;
using velsaVex.Models;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Net.Http.Formatting;
using velsaVex.Enums;
using velsaVex.DataExchange;

namespace velsaVex.Clients {
    /// <summary>
    /// Classe di riferimento per la parte di aggiornamento
    /// </summary>
    public class AggiornamentoClient : BaseClient<Aggiornamenti> {
        /// <summary>
        /// Istanzia il client di riferimento dell'aggiornamento
        /// </summary>
        /// <param name="User">Nome dell'utente</param>
        /// <param name="Password">Password di riferimento</param>
        public AggiornamentoClient(string User, string Password) : base("updates", User, Password) { }


        /// <summary>
        /// Invia i dati della versione del cliente al Server di riferimento del programma e restituisce un flag di riferimento sull'eventuale aggiornamento
        /// </summary>
        /// <param name="cv">Versione del cliente da aggiornare</param>
        /// <returns>Esito dell'operazione</returns>
        public async Task<LicenseResult> GetUserAvailability(CustomerVersion cv) {
            // Serialization runs outside the try, so an exception here reaches the caller instead
            // of falling back to the grace-period result. Null members are omitted, and
            // PreserveReferencesHandling adds $id/$ref metadata that the server must accept.
            string post_data = JsonConvert.SerializeObject(cv,
                                                           Formatting.None,
                                                           new JsonSerializerSettings {
                                                               NullValueHandling = NullValueHandling.Ignore,
                                                               ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                                                               PreserveReferencesHandling = PreserveReferencesHandling.Objects
                                                           });
            StringContent L = new StringContent(post_data, Encoding.UTF8, "application/json");

            try {
                HttpResponseMessage response = await client.PostAsync(String.Format(Prefix + "{0}/", ApiUrl), L).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<LicenseResult>().ConfigureAwait(false);
            }
            catch (Exception Ex) {
                new DataExchangeWriteLog() { ErrorID = 4374, ProcessName = "velsaVex.AggiornamentoClient.GetUserAvailability()", ErrorMessage = Ex.Message }.WriteLogEntry();
                // The outer message alone may not carry the underlying cause, so the inner one is
                // written as a second entry with the same ErrorID.
                if(Ex.InnerException != null)
                    new DataExchangeWriteLog() { ErrorID = 4374, ProcessName = "velsaVex.AggiornamentoClient.GetUserAvailability()", ErrorMessage = Ex.InnerException.Message }.WriteLogEntry();
                // Every failure, including a non-2xx status or an unreadable body, is reported as
                // an offline grace period rather than thrown.
                return LicenseResult.LicenzaInGracePeriodOffline;
            }
        }

    }
}
