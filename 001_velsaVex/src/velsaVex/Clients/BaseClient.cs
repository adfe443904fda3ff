/*
 * Provides a generic REST client for records derived from TabellaBase, with one HttpClient behind
 * each instance. A constructor builds that HttpClient from the app settings or an explicit server
 * URL. It can route traffic through a proxy described by IQuoteContext.ProxyInfo, and it sets a
 * Basic authorization header made of three pipe-joined values plus a JSON Accept header. The
 * request methods build their URL from Prefix, ApiUrl and an id or function name, check the status
 * code and read JSON. They log failures through DataExchangeWriteLog and return a fallback value
 * (empty array, null or false) instead of throwing.
 */
using velsaVex.Clients.Util;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace velsaVex.Clients
{
    /// <summary>
    /// T must derive from TabellaBase, and GetElement assigns null to a T, so T is always a
    /// reference type; PutElements relies on the Id member that TabellaBase provides.
    /// </summary>
    public class BaseClient<T>: IDisposable where T: TabellaBase
    {
        #region riferimento all'helper per usare il controlle delgi esiti asincroni
        /// <summary>
        /// Passed to every ConfigureAwait call, so continuations after each await do not resume on
        /// the caller's synchronization context.
        /// </summary>
        protected const bool awaitConfigValue = false;
        #endregion

        #region gestione della url di base
        /// <summary>
        /// The resource path placed right after Prefix in every request URL; the id or function
        /// segment follows after a slash.
        /// </summary>
        protected string ApiUrl;
        #endregion

        /// <summary>
        /// Concatenated into the format string rather than passed as an argument, so it must not
        /// contain braces; with Prefix "api/" and ApiUrl "items", GetElements requests "api/items"
        /// relative to the client's BaseAddress.
        /// </summary>
        protected string Prefix = "";

        #region gestione dell'isCAD
        public bool IsCad { set; get; }
        #endregion

        #region costruttori e distruttori

        /// <summary>
        /// Also ORs TLS 1.2 into the process-wide ServicePointManager.SecurityProtocol when
        /// IQuoteContext.ForceTls12 is set, which keeps the protocols already enabled and affects
        /// every connection in the process. Unlike the other constructors, this one has no
        /// try/catch, so a bad proxy address or base address throws out of the constructor.
        /// </summary>
        protected BaseClient(
            string apiUrl,
            IDictionary<string, string> LoginInfo)
        {
            // The three dictionary entries are read under the Work, Username and Password keys and
            // handed to CreateBasicHeader in that order; a missing key throws
            // KeyNotFoundException.
            string username = LoginInfo[LoginParamsKeys.Work];
            string password = LoginInfo[LoginParamsKeys.Username];
            string p = LoginInfo[LoginParamsKeys.Password];

            ApiUrl = apiUrl;

            IsCad = false;

            //Controllo se deve forzare il TLS 1.2
            if (IQuoteContext.ForceTls12)
            {
                //Forzo l'utilizzo del protocollo di sicurezza TLS 1.2
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            else
            {
                //Utilizzo il protocollo di sicurezza di default
            }


            // Without the iQuoteAPIBaseAddress setting no HttpClient is created and client stays
            // null; every request method then fails inside its try block and returns its fallback
            // value.
            if (ConfigurationManager.AppSettings["iQuoteAPIBaseAddress"] != null)
            {
                // Prefix becomes null if iQuoteAPIPrefix is absent, and a null Prefix concatenates
                // as an empty string in the URL format strings.
                Prefix = ConfigurationManager.AppSettings["iQuoteAPIPrefix"];
                ServerProxy sp = IQuoteContext.ProxyInfo;
                if (sp.UseProxy)
                {
                    HttpClientHandler proxyhandler = null;
                    if (!sp.GetInfoFromIE)
                    {
                        DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4450, ProcessName = "velsaVex:BaseClient", ErrorMessage = "Utilizzo Proxy Forzato da Client" };
                        log.WriteLogEntry();
                        string address = string.Format("http://{0}:{1}", sp.ProxyServer, sp.ProxyServerPort);
                        NetworkCredential cred = new NetworkCredential(sp.Username, sp.Password);
                        proxyhandler = new HttpClientHandler { Proxy = new Proxy(new Uri(address)) };
                        if (sp.RequiresAuthentication)
                        {
                            proxyhandler.Proxy.Credentials = cred;
                            // Sending credentials with the first request avoids a 407 challenge
                            // round trip; this is only reached when RequiresAuthentication is
                            // true.
                            proxyhandler.PreAuthenticate = sp.RequiresAuthentication;
                            proxyhandler.Credentials = cred;
                            proxyhandler.UseDefaultCredentials = false;
                        }
                    }
                    else
                    {
                        DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4451, ProcessName = "velsaVex:BaseClient", ErrorMessage = "Utilizzo Proxy da IE da Client"};
                        log.WriteLogEntry();
                        proxyhandler = new HttpClientHandler();
                        // Uses the system (Internet Options) proxy settings instead of the
                        // explicit server and port.
                        proxyhandler.Proxy = WebRequest.GetSystemWebProxy();
                    }
                    // A single HttpClient with this handler serves all later calls from this
                    // instance, until Dispose.
                    client = new HttpClient(proxyhandler) { BaseAddress = new Uri(ConfigurationManager.AppSettings["iQuoteAPIBaseAddress"]) };
                }
                else
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4452, ProcessName = "velsaVex:BaseClient", ErrorMessage = "Non utilizzo il Proxy da Client" };
                    log.WriteLogEntry();
                    client = new HttpClient() { BaseAddress = new Uri(ConfigurationManager.AppSettings["iQuoteAPIBaseAddress"]) };
                }

                // Default headers are sent with every request, so credentials are fixed at
                // construction time.
                client.DefaultRequestHeaders.Authorization = CreateBasicHeader(username, password, p);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }
        }
        /// <summary>
        /// LogName and Password come from the caller, and the proxy-path log entries are written
        /// only when CustomAuthenticationModule.isLogHigh is true.
        /// </summary>
        protected BaseClient(string apiUrl, string LogName, string Password)
        {
            ApiUrl = apiUrl;

            IsCad = false;
            //Controllo se deve forzare il TLS 1.2
            if (IQuoteContext.ForceTls12)
            {
                //Forzo l'utilizzo del protocollo di sicurezza TLS 1.2
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            else
            {
                //Utilizzo il protocollo di sicurezza di default
            }
            if (ConfigurationManager.AppSettings["iQuoteAPIBaseAddress"] != null)
            {
                Prefix = ConfigurationManager.AppSettings["iQuoteAPIPrefix"];
                ServerProxy sp = IQuoteContext.ProxyInfo;
                // A failure while building the proxy handler or the base Uri is logged as 4455,
                // and the constructor returns early, leaving client null and no headers set.
                try
                {
                    if (sp.UseProxy)
                    {
                        HttpClientHandler proxyhandler = null;
                        if (!sp.GetInfoFromIE)
                        {
                            if (CustomAuthenticationModule.isLogHigh.GetValueOrDefault())
                            {
                                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4453, ProcessName = "velsaVex:BaseClient", ErrorMessage = "Utilizzo Proxy Forzato da Client" };
                                log.WriteLogEntry();
                            }
                            string address = string.Format("http://{0}:{1}", sp.ProxyServer, sp.ProxyServerPort);
                            NetworkCredential cred = new NetworkCredential(sp.Username, sp.Password);
                            proxyhandler = new HttpClientHandler { Proxy = new Proxy(new Uri(address)) };
                            if (sp.RequiresAuthentication)
                            {
                                proxyhandler.Proxy.Credentials = cred;
                                proxyhandler.PreAuthenticate = sp.RequiresAuthentication;
                                proxyhandler.Credentials = cred;
                                proxyhandler.UseDefaultCredentials = false;
                            }
                        }
                        else
                        {
                            if (CustomAuthenticationModule.isLogHigh.GetValueOrDefault())
                            {
                                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4454, ProcessName = "velsaVex:BaseClient", ErrorMessage = "Utilizzo Proxy da IE da Client" };
                                log.WriteLogEntry();
                            }
                            proxyhandler = new HttpClientHandler();
                            proxyhandler.Proxy = WebRequest.GetSystemWebProxy();
                        }
                        client = new HttpClient(proxyhandler) { BaseAddress = new Uri(ConfigurationManager.AppSettings["iQuoteAPIBaseAddress"]) };
                    }
                    else
                    {
                        if (CustomAuthenticationModule.isLogHigh.GetValueOrDefault())
                        {
                            // This branch logs with ErrorID 0, while the other branches use the
                            // 445x codes.
                            DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 0, ProcessName = "velsaVex:BaseClient", ErrorMessage = "Non utilizzo il Proxy da Client" };
                            log.WriteLogEntry();
                        }
                        client = new HttpClient() { BaseAddress = new Uri(ConfigurationManager.AppSettings["iQuoteAPIBaseAddress"]) };
                    }
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4455, ProcessName = "velsaVex:BaseClient", ErrorMessage = ex.Message };
                    log.WriteLogEntry();
                    return;
                }
                //Aggiungo logica per criptazione client
                string encpsw = TabellaBase.Decrypt(Password);

                // The first header field is an empty string here, so the encoded value starts with
                // "|".
                client.DefaultRequestHeaders.Authorization = CreateBasicHeader("", LogName, encpsw);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }
        }
        /// <summary>
        /// The base address comes from serverurl and the prefix from the parameter, not from the
        /// app settings; a blank serverurl leaves client null.
        /// </summary>
        protected BaseClient(string apiUrl, string username, string password,string serverurl = "",string prefix="")
        {
            ApiUrl = apiUrl;
            // Logs the server URL it was given under ErrorID 5084 on every construction, before
            // any validation.
            DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 5084, ProcessName = "velsaVex:BaseClient", ErrorMessage = serverurl };
            log.WriteLogEntry();
            //Controllo se deve forzare il TLS 1.2
            if (IQuoteContext.ForceTls12)
            {
                //Forzo l'utilizzo del protocollo di sicurezza TLS 1.2
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            else
            {
                //Utilizzo il protocollo di sicurezza di default
            }
            if (!string.IsNullOrWhiteSpace(serverurl))
            {
                Prefix = prefix;
                try
                {
                    ServerProxy sp = IQuoteContext.ProxyInfo;
                    if (sp.UseProxy)
                    {
                        HttpClientHandler proxyhandler = null;
                        if (!sp.GetInfoFromIE)
                        {
                            DataExchangeWriteLog log1 = new DataExchangeWriteLog { ErrorID = 4450, ProcessName = "velsaVex:BaseClient", ErrorMessage = "Utilizzo Proxy Forzato da Client" };
                            log1.WriteLogEntry();
                            string address = string.Format("http://{0}:{1}", sp.ProxyServer, sp.ProxyServerPort);
                            NetworkCredential cred = new NetworkCredential(sp.Username, sp.Password);
                            proxyhandler = new HttpClientHandler { Proxy = new Proxy(new Uri(address)) };
                            if (sp.RequiresAuthentication)
                            {
                                proxyhandler.Proxy.Credentials = cred;
                                proxyhandler.PreAuthenticate = sp.RequiresAuthentication;
                                proxyhandler.Credentials = cred;
                                proxyhandler.UseDefaultCredentials = false;
                            }
                        }
                        else
                        {
                            DataExchangeWriteLog log1 = new DataExchangeWriteLog { ErrorID = 4451, ProcessName = "velsaVex:BaseClient", ErrorMessage = "Utilizzo Proxy da IE da Client" };
                            log1.WriteLogEntry();
                            proxyhandler = new HttpClientHandler();
                            proxyhandler.Proxy = WebRequest.GetSystemWebProxy();
                        }
                        client = new HttpClient(proxyhandler) { BaseAddress = new Uri(serverurl) };
                    }
                    else
                    {
                        client = new HttpClient() { BaseAddress = new Uri(serverurl) };
                    }
                    // Decrypt runs inside the try, so a failure here is caught like a bad URL.
                    string encpsw = TabellaBase.Decrypt(password);

                    client.DefaultRequestHeaders.Authorization = CreateBasicHeader("", username, encpsw);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog log1 = new DataExchangeWriteLog { ErrorID = 5084, ProcessName = "velsaVex:BaseClient", ErrorMessage = ex.Message };
                    log1.WriteLogEntry();
                    // Nulls the client on any failure, including one after the HttpClient was
                    // created, so requests fail fast with their fallback values; the abandoned
                    // HttpClient is not disposed here.
                    client = null;
                }
            }
        }

        /// <summary>
        /// The finalizer passes false, so it never touches the managed HttpClient, which may
        /// already have been finalized.
        /// </summary>
        ~BaseClient()
        {
            Dispose(false);
        }

        /// <summary>
        /// Suppressing finalization is valid because Dispose(true) has already released the client.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region file di serializzazione json

        /// <summary>
        /// Reuses one JsonSerializer per wrapper; the settings are applied on each Serialize, so
        /// Deserialize runs with the default settings until Serialize has been called once.
        /// </summary>
        public sealed class SerializerWrapper
        {
            private readonly JsonSerializer serializer = new JsonSerializer();

            public SerializerWrapper()
            {
            }

            public void Serialize(Stream ms, object obj)
            {
                // The StreamWriter is flushed but not disposed, so the caller's stream stays open.
                JsonTextWriter jsonWriter = new JsonTextWriter(new StreamWriter(ms));
                serializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                serializer.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
                serializer.NullValueHandling = NullValueHandling.Ignore;
                serializer.Serialize(jsonWriter, obj);
                jsonWriter.Flush();

                // Rewinding lets the caller read the JSON straight back from the start of the same
                // stream.
                ms.Position = 0;
            }

            /// <summary>
            /// Reads from the stream's current position, which is 0 right after Serialize.
            /// </summary>
            public TType Deserialize<TType>(Stream ms)
            {
                JsonTextReader jsonReader = new JsonTextReader(new StreamReader(ms));
                return serializer.Deserialize<TType>(jsonReader);
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// With disposing true, the client is disposed and set to null; a repeated call finds null
        /// and does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (client != null)
                    client.Dispose();
                client = null;
            }
        }

        /// <summary>
        /// Null when the base address is missing or setup failed; shared by all request methods of
        /// the instance.
        /// </summary>
        protected HttpClient client;

        //metodo di utilita
        public AuthenticationHeaderValue CreateBasicHeader(string workgroup, string username, string password)
        {
            AuthenticationHeaderValue result = null;
            // The three values are joined with "|" before Base64 encoding, so "", "u", "p" becomes
            // "|u|p", which encodes as "fHV8cA==".
            byte[] toEncode = Encoding.UTF8.GetBytes(string.Format("{0}|{1}|{2}", workgroup, username, password));
            try
            {
                result = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(toEncode));
            }
            catch (Exception ex)
            {
                // On failure the method returns null, and assigning that to Authorization sends
                // requests without the header.
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 5084, ProcessName = "velsaVex:BaseClient", ErrorMessage = ex.Message };
                log.WriteLogEntry();
            }
            return result;
        }

        #region metodi per l'interazione con i web services

        // REST API: Elenco
        public virtual async Task<T[]> GetElements()
        {
            T[] result;
            try
            {
                //Gestione esito
                result = await (await client.GetAsync(string.Format(Prefix + "{0}", ApiUrl)).ConfigureAwait(awaitConfigValue))
                    .EnsureSuccessStatusCode().Content
                    .ReadAsAsync<T[]>().ConfigureAwait(awaitConfigValue);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4456, ProcessName = "velsaVex:BaseClient", ErrorMessage = ex.Message };
                log.WriteLogEntry();
                // An empty array is returned on any failure (network, non-2xx status, bad JSON,
                // null client), so callers cannot tell an error from an empty list.
                result = new T[0];
            }
            return result;
        }
        // REST API: Record data singolo
        public virtual async Task<T> GetElement(Guid id)
        {
            T result;
            try
            {
                // The Guid is formatted in its default hyphenated form as the last URL segment.
                result = await (await client.GetAsync(string.Format(Prefix + "{0}/{1}", ApiUrl, id)).ConfigureAwait(awaitConfigValue))
                    .EnsureSuccessStatusCode().Content
                    .ReadAsAsync<T>().ConfigureAwait(awaitConfigValue);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4457, ProcessName = "velsaVex:BaseClient", ErrorMessage = ex.Message };
                log.WriteLogEntry();
                // Shares ErrorID 4457 with the serialization failure in PutElement.
                result = null;
            }
            return result;
        }

        // REST API: Aggiorna
        // Nota: dovrebbe restituire void, devo invece verificare se lanciare eccezione.
        public virtual async Task<ObservableCollection<T>> PutElements(ObservableCollection<T> l)
        {
            // A null or empty collection returns null instead of the collection.
            if (l == null || l.Count == 0)
                return null;
            foreach (T current in l)
            {
                // Items are sent one at a time in collection order. A failed item is only logged
                // inside PutElement and does not stop the loop, and the Guid each call returns is
                // not written back, so items that were POSTed keep their current Id value.
                await PutElement(current.Id, current).ConfigureAwait(awaitConfigValue);
            }
            return l;
        }

        // REST API: Aggiorna
        public virtual async Task<Guid?> PutElement(Guid? id, T l)
        {
            try
            {
                StringContent req = null;
                try
                {
                    // The same settings as SerializerWrapper: reference loops are skipped, objects
                    // carry $id metadata, and null properties are omitted from the body.
                    req = new StringContent(JsonConvert.SerializeObject(l,
                           new JsonSerializerSettings()
                           {
                               ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                               PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                               NullValueHandling = NullValueHandling.Ignore
                           }), Encoding.UTF8, "application/json");
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4457, ProcessName = "velsaVex:BaseClient", ErrorMessage = ex.Message };
                    log.WriteLogEntry();
                    // A null return means failure; on success the method returns the id it was
                    // given, or the newly created id.
                    return default(Guid?);
                }

                HttpResponseMessage resp;
                // A real, non-empty id means update by PUT; anything else is a create.
                if (id != null && !id.Equals(Guid.Empty))
                    resp = await client.PutAsync(string.Format(Prefix + "{0}/{1}", ApiUrl, id), req).ConfigureAwait(awaitConfigValue);
                else
                {
                    // Both a null id and Guid.Empty are POSTed to
                    // ".../00000000-0000-0000-0000-000000000000", and both are then replaced
                    // from the Location header.
                    resp = await client.PostAsync(string.Format(Prefix + "{0}/{1}", ApiUrl, Guid.Empty), req).ConfigureAwait(awaitConfigValue);
                }
                // Throws on non-2xx, which the outer catch turns into a null return.
                resp.EnsureSuccessStatusCode();
                //In caso di inserimento nuovo record leggo l'id creato per ritornarlo
                if (!id.HasValue || id.Equals(Guid.Empty))
                {
                    // A missing Location header, a relative Location, or a last segment that is
                    // not a Guid makes one of these steps throw, so the create is reported as null
                    // even though the server accepted it.
                    var responseUri = resp.Headers.Location;
                    // For a Location path of "/api/items/{guid}", the text after the last '/' is
                    // the new Guid.
                    var index = responseUri.AbsolutePath.LastIndexOf("/");
                    if (index >= 0)
                    {
                        var idstr = responseUri.AbsolutePath.Substring(index + 1);
                        id = new Guid(idstr);
                    }
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4375, ProcessName = "velsaVex:BaseClient", ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return default(Guid?);
            }
            return id;
        }

        // REST API: Documenti con filtro parametrico
        public virtual async Task<T[]> GetDataByQueryParam(string function, QueryParam whereAndParams, IPropertyNotifierBase notifyer = null, string label = "GetDataByQueryParam")
        {
            // Serialization happens outside the try, so its exceptions reach the caller, and the
            // notifier is not called in that case.
            var req = new StringContent(JsonConvert.SerializeObject(whereAndParams,
                   Formatting.None,
                   new JsonSerializerSettings()
                   {
                       ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                       PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                       NullValueHandling = NullValueHandling.Ignore
                   }), Encoding.UTF8, "application/json");
            try
            {
                // function becomes the last path segment, and the filter travels as the JSON body
                // of a POST.
                var resp = await client.PostAsync(string.Format(Prefix + "{0}/{1}", ApiUrl, function), req).ConfigureAwait(awaitConfigValue);
                resp.EnsureSuccessStatusCode();
                return await resp.Content.ReadAsAsync<T[]>().ConfigureAwait(awaitConfigValue);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4376, ProcessName = "velsaVex:BaseClient", ErrorMessage = ex.Message };
                log.WriteLogEntry();
                // Any request or parse failure yields an empty array, as in GetElements.
                return new T[0];
            }
            finally
            {
                // Runs on both success and caught failure, so bound views refresh under label
                // either way; the default label is the method name.
                if (notifyer != null)
                    notifyer.NotifyOfPropertyChange(label);
            }
        }


        // REST API: Elimina
        public virtual async Task<bool> DeleteElement(Guid id)
        {
            try
            {
                (await client.DeleteAsync(string.Format(Prefix + "{0}/{1}", ApiUrl, id)).ConfigureAwait(awaitConfigValue))
                .EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 4377, ProcessName = "velsaVex:BaseClient", ErrorMessage = ex.Message };
                log.WriteLogEntry();
                // False covers both transport errors and non-2xx responses; true means the server
                // returned a success status.
                return false;
            }
            return true;
        }

        #endregion
    }
}
