/*
 * Calls the license web API through the HTTP client inherited from BaseClient, sending and
 * fetching license, access-log, license-setting and EULA data as JSON. Each method wraps its
 * request in try/catch and writes failures through DataExchangeWriteLog, so most methods hand back
 * a default value (empty string, Guid.Empty, false, null or 0) rather than throwing.
 * LookForUserLicense is the central path. It posts a phrase and returns the answer. If local
 * access records exist, it uploads them to the Log endpoint and removes them locally, then calls
 * WriteLicenseEnums. When the main request fails it falls back to FtpManagement: it splits the
 * downloaded phrase, may record a local access, and returns a result produced by FtpUpload.
 */
using velsaVex.Clients.Util;
using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Helper;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace velsaVex.Clients
{
    /// <summary>
    /// Typed client for LicenseUser endpoints, built on BaseClient, which supplies client, Prefix
    /// and ApiUrl.
    /// </summary>
    public class LicensesUserClient : BaseClient<LicenseUser>
    {
        /// <summary>
        /// The base address comes from the url_iquote_api app setting, and the login name and
        /// password are passed unchanged to BaseClient.
        /// </summary>
        public LicensesUserClient(string LogName, string LogPwd) : base(ConfigurationManager.AppSettings["url_iquote_api"], LogName, LogPwd)
        {

        }

        /// <summary>
        /// Returns the server's string answer on success; on any failure of the main request it
        /// returns the string produced by the FTP fallback. additionalData is modified in the
        /// fallback branch.
        /// </summary>
        public async Task<string> LookForUserLicense(string Phrase, List<string> additionalData, string tenantName)
        {
            string ret = "";
            // The tenant-bound controller is used on both paths: it reads and removes pending
            // records after a successful call, and checks and writes local accesses in the
            // fallback.
            LogAccessoController controllerLocal = new LogAccessoController(tenantName);
            List<LogAccesso> log = new List<LogAccesso>();
            try
            {

                // The phrase is serialized as a JSON string. string.Format fills {0} with ApiUrl
                // and {1} with IQuoteContext.TipoServer, and "/0" is appended.
                var response = await client.PostAsync(string.Format(Prefix + "{1}" + "/0", ApiUrl, velsaVex.DAL.IQuoteContext.TipoServer), new StringContent(JsonConvert.SerializeObject(Phrase, Formatting.None, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                    NullValueHandling = NullValueHandling.Ignore
                }), System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false);
                // A non-success status throws here and sends control to the outer catch, which is
                // the offline fallback.
                response.EnsureSuccessStatusCode();
                // This value is what the method returns on the success path; the log upload and
                // enum steps below do not change it.
                var retTemp = await response.Content.ReadAsAsync<string>().ConfigureAwait(false);
                ret = retTemp;
                log = controllerLocal.GetRecords().ToList();

                // Log sync and the WriteLicenseEnums call run only when at least one local record
                // is pending; with zero records the method returns right after reading the answer.
                if (log.Count > 0)
                {
                    var logString = JsonConvert.SerializeObject(log, Formatting.None, new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    var content = new StringContent(logString, System.Text.Encoding.UTF8, "application/json");

                    try
                    {
                        // Sends the whole pending list in one request.
                        var logResponse = await client.PostAsync(Prefix + "Log", content).ConfigureAwait(false);
                        logResponse.EnsureSuccessStatusCode();

                        // Removal follows EnsureSuccessStatusCode, so after a failed upload the
                        // records stay local and are sent again on a later call. The list removed
                        // is exactly the list that was sent.
                        controllerLocal.RemoveAccesses(log);
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged and swallowed, so the enum step still runs and the
                        // license answer is still returned.
                        DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 4402, ProcessName = "LookForUserLicense", ErrorMessage = ex.Message };
                        wLog.WriteLogEntry();
                    }

                    // Kept in its own try so a failure here neither affects the log sync above nor
                    // replaces the return value.
                    try
                    {
                        
                        LicenseUserController licenseUserControllerLicense = new LicenseUserController(tenantName);
                        string url = Prefix + "WriteLicenseEnums";
                        // Only the status code is checked; the response body is not read.
                        var enumsResponse = await client.GetAsync(url).ConfigureAwait(false);
                        enumsResponse.EnsureSuccessStatusCode();
                    }
                    catch (Exception ex)
                    {
                        DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 4403, ProcessName = "LookForUserLicense", ErrorMessage = ex.Message };
                        wLog.WriteLogEntry();
                    }
                }

            }
            catch (Exception ex)
            {
                // Fallback path: it is reached when the post, the status check, the read of the
                // answer or the record read fails.
                DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 4404, ProcessName = "LookForUserLicense", ErrorMessage = ex.Message };
                wLog.WriteLogEntry();
                string stringTry = "";
                try
                {

                    // If the download throws, stringTry stays empty and is still passed to
                    // SplitPhraseParts below.
                    stringTry = FtpManagement.FtpDownload(Phrase, false);
                }
                catch (Exception e)
                {
                    DataExchangeWriteLog wLog2 = new DataExchangeWriteLog() { ErrorID = 5071, ProcessName = "LookForUserLicense", ErrorMessage = e.Message };
                    wLog2.WriteLogEntry();
                }


                // Element 0 is used as the local file name, and element 1 is converted to int and
                // cast to ApplicazioneAvvio.
                object[] resultLocal = FtpManagement.SplitPhraseParts(stringTry);

                ApplicazioneAvvio apps = (ApplicazioneAvvio)Convert.ToInt32(resultLocal[1]);

                string localFileName = resultLocal[0].ToString();
                // For any application other than iQuoteLiveUpdate, the file name is inserted at
                // index 0 of the caller's additionalData list, so it becomes the first value
                // written.
                if (apps != ApplicazioneAvvio.iQuoteLiveUpdate)
                {
                    additionalData.Insert(0, localFileName);
                    // A new local access is written only when HasRecentAccess reports none for
                    // this file name.
                    if (!controllerLocal.HasRecentAccess(localFileName))
                    {
                        var retWriteLocalUserLicense = controllerLocal.WriteLocalUserAccess(additionalData);

                    }
                    else
                    {
                        ret = FtpManagement.FtpUpload(LicenseResult.LicenzaBloccata.ToString(), false);
                    }
                    // This upload runs after either branch above, and its result is what the
                    // method returns for these applications.
                    ret = FtpManagement.FtpUpload(LicenseResult.LicenzaInGracePeriodOffline.ToString(), false);
                }
                else
                {
                    // iQuoteLiveUpdate gets ServerCentraleNonRaggiungibile, and no local access is
                    // checked or written.
                    ret = FtpManagement.FtpUpload(LicenseResult.ServerCentraleNonRaggiungibile.ToString(), false);

                }

            }
            return ret;
        }


        /// <summary>
        /// Posts the string list and returns the Guid the server sends back. Guid.Empty means the
        /// request or the read failed.
        /// </summary>
        public async Task<Guid> GetWriteLogAccesso(List<string> data)
        {
            Guid ret = Guid.Empty;
            try
            {

                var content = new StringContent(JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                    NullValueHandling = NullValueHandling.Ignore
                }), System.Text.Encoding.UTF8, "application/json");
                // Only ApiUrl is supplied as a format argument, so only {0} can be filled.
                var postResponse = await client.PostAsync(string.Format(Prefix + "GetWriteLogAccesso/", ApiUrl), content).ConfigureAwait(false);
                postResponse.EnsureSuccessStatusCode();
                var temp = await postResponse.Content.ReadAsAsync<Guid>().ConfigureAwait(false);
                ret = temp;

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 4405, ProcessName = "GetWriteLogAccesso", ErrorMessage = ex.Message };
                wLog.WriteLogEntry();
            }

            return ret;
        }

        /// <summary>
        /// Returns the server's boolean answer. false is returned both on failure and when the
        /// server itself answers false.
        /// </summary>
        public async Task<bool> WriteLicenseUserAccessAzure(List<string> data)
        {
            bool ret = false;
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                    NullValueHandling = NullValueHandling.Ignore
                }), System.Text.Encoding.UTF8, "application/json");
                var postResponse = await client.PostAsync(string.Format(Prefix + "/0", ApiUrl), content).ConfigureAwait(false);

                postResponse.EnsureSuccessStatusCode();

                var temp = await postResponse.Content.ReadAsAsync<bool>().ConfigureAwait(false);
                ret = temp;

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 4405, ProcessName = "GetWriteLogAccesso", ErrorMessage = ex.Message };
                wLog.WriteLogEntry();
                // Returns the same false that ret already holds.
                return false;
            }

            return ret;

        }


        /// <summary>
        /// Returns null on any failure, which callers cannot tell apart from a null sent by the
        /// server.
        /// </summary>
        public async Task<TipoUser?> ValidateUser()
        {
            TipoUser? ret;
            // Declared outside the try so the catch can log the status code of a response that was
            // received.
            HttpResponseMessage res = null;
            try
            {
                res = await client.GetAsync(string.Format(Prefix + "LicenzaUtente/" + "/0", ApiUrl)).ConfigureAwait(false);
                res.EnsureSuccessStatusCode();

                var temp = await res.Content.ReadAsAsync<TipoUser?>().ConfigureAwait(false);
                ret = temp;

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 4406, ProcessName = "ValidateUser", ErrorMessage = ex.Message };
                wLog.WriteLogEntry();
                // The inner exception message, when present, is written as a separate entry under
                // the same ErrorID.
                if (ex.InnerException != null)
                    new DataExchangeWriteLog() { ErrorID = 4406, ProcessName = "ValidateUser", ErrorMessage = ex.InnerException.Message }.WriteLogEntry();
                // res is non-null only if GetAsync returned, so the status is logged for
                // non-success responses and for failed body reads, but not for transport errors.
                if (res != null)
                    new DataExchangeWriteLog() { ErrorID = 4406, ProcessName = "ValidateUser", ErrorMessage = res.StatusCode.ToString() }.WriteLogEntry();
                return null;
            }

            return ret;
        }

        public async Task<int> GetLicenseEnum(string sn)
        {
            int ret = 0;
            try
            {
                // sn fills the {1} placeholder in the query string, for example sn=ABC gives
                // "?sn=ABC" after the "/0" segment.
                var postResponse = await client.GetAsync(string.Format(Prefix + "licenseusersetting/" + "/0" + "?sn={1}", ApiUrl, sn)).ConfigureAwait(false);
                postResponse.EnsureSuccessStatusCode();

                // 0 is also the value returned on failure, so a server answer of 0 looks the same
                // to callers.
                var temp = await postResponse.Content.ReadAsAsync<int>().ConfigureAwait(false);
                ret = temp;

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 4407, ProcessName = "GetLicenseEnum", ErrorMessage = ex.Message };
                wLog.WriteLogEntry();
            }

            return ret;
        }

        /// <summary>
        /// Returns nothing; a failed request is only logged, so callers cannot see it.
        /// </summary>
        public async Task ClearTemporaryUserLicense(string serial)
        {
            try
            {
                // serial is placed in the pszSerial query parameter through the {1} placeholder.
                var res = await client.GetAsync(string.Format(Prefix + "ClearTemporaryUserLicense/" + "/0" + "?pszSerial={1}", ApiUrl, serial)).ConfigureAwait(false);
                res.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 4408, ProcessName = "ClearTemporaryUserLicense", ErrorMessage = ex.Message };
                wLog.WriteLogEntry();
            }
        }


        /// <summary>
        /// Returns an empty string when the request or the read fails.
        /// </summary>
        public async Task<string> GetEulaVersion()
        {
            string ret = "";
            try
            {
                var postResponse = await client.GetAsync(string.Format(Prefix + "eulaVersion" + "/0", ApiUrl)).ConfigureAwait(false);
                postResponse.EnsureSuccessStatusCode();

                var temp = await postResponse.Content.ReadAsAsync<string>().ConfigureAwait(false);
                ret = temp;

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 4408, ProcessName = "GetEulaVersion", ErrorMessage = ex.Message };
                wLog.WriteLogEntry();
            }

            return ret;
        }

        public async Task WriteEulaAcceptance(EulaHistory eulaHistory)
        {
            try
            {
                // The EulaHistory object is serialized with the same settings as the other posts,
                // so null properties are left out of the JSON.
                var content = new StringContent(JsonConvert.SerializeObject(eulaHistory, Formatting.None, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                    NullValueHandling = NullValueHandling.Ignore
                }), System.Text.Encoding.UTF8, "application/json");
                var postResponse = await client.PostAsync(string.Format(Prefix + "writeEulaAcceptance" + "/0", ApiUrl), content).ConfigureAwait(false);
                // Only the status code is checked. A failure is logged below and not returned, so
                // the caller cannot tell whether the acceptance was stored.
                postResponse.EnsureSuccessStatusCode();

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wLog = new DataExchangeWriteLog() { ErrorID = 5351, ProcessName = "WriteeulaAcceptance", ErrorMessage = ex.Message };
                wLog.WriteLogEntry();
            }
        }

    }

}
