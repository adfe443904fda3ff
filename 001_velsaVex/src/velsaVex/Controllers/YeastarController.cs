/*
 * Receives a POST carrying a call ID, looks up the matching call detail record from a remote CDR
 * API, writes a log entry with the caller, and hands any found record to
 * SupportTicketDetailController.AddCallRecord. FindCdrByCallIdAsync fetches an access token, GETs
 * the configured base URL with that token in the query string, parses the JSON, and scans the
 * first row collection it finds for a row whose call ID matches. Lookup failures are traced and
 * treated as no record, so a request with a non-blank callId always gets 200 OK.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ArticleImport;


namespace velsaVex.Controllers
{
    /// <summary>
    /// Holds string values copied from one CDR row; Raw keeps the whole row as compact JSON.
    /// </summary>
    public class CdrRecord
    {
        public string CallId { get; set; }
        public string Caller { get; set; }
        public string Did { get; set; }
        public string StartTime { get; set; }
        public string Duration { get; set; }
        public string Raw { get; set; }
    }

    public class YeastarController : ApiController
    {
        #region Data members
        /// <summary>
        /// Read once when the type is initialized; a fixed fallback string is used when the setting
        /// is absent.
        /// </summary>
        private static readonly string YealinkBaseUrl =
            ConfigurationManager.AppSettings["YealinkBaseUrl"] ?? "!";
        #endregion

        [Route("api/yeastar/callsummary")]
        [HttpPost]
        public async Task<IHttpActionResult> ReceiveCallSummary(
            [FromUri] string callId, [FromUri] string ticket, [FromUri] string caller)
        {
            // Only callId is validated; the other query values may be null.
            if (string.IsNullOrWhiteSpace(callId))
            {
                return BadRequest("callId is required");
            }

            CdrRecord record;

            // Token, network and non-success status failures all land in the catch, so the
            // endpoint never fails because of the lookup.
            try
            {
                record = await FindCdrByCallIdAsync(callId, CancellationToken.None);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Call summary CDR lookup failed for callId " + callId + ": " + ex);
                record = null;
            }

            // The log entry is written whether or not a record was found; with no record its
            // message is null.
            velsaVex.DataExchange.DataExchangeWriteLog dxLog = new velsaVex.DataExchange.DataExchangeWriteLog();
            dxLog.ErrorID = 60512 - 57353;
            dxLog.ErrorMessage = record?.Caller;
            dxLog.WriteLog();
            if (record != null)
            {
                SupportTicketDetailController sputcdcontrl = new SupportTicketDetailController();
                sputcdcontrl.AddCallRecord(record);
            }
            return Ok();
        }



        /// <summary>
        /// Calls the Yealink CDR API and returns the first CDR record whose Call/Session ID matches.
        /// Throws on HTTP failure so you can handle/log appropriately.
        /// </summary>
        private async Task<CdrRecord> FindCdrByCallIdAsync(string callId, CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(callId))
            {
                return null;
            }

            // Create token internally
            string token = await new AccessTokenProvider().GetAccessTokenAsync(ct);

            // A new HttpClient is created for each lookup and disposed when the using block ends.
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.UserAgent.Clear();
                http.DefaultRequestHeaders.UserAgent.ParseAdd("velsaVex-Yealink/1.0");

                http.DefaultRequestHeaders.Accept.Clear();
                http.DefaultRequestHeaders.Accept.Add(
                    new MediaTypeWithQualityHeaderValue("application/json"));

                // The token is escaped so reserved characters survive in the query string.
                var url = YealinkBaseUrl + "?t=" + Uri.EscapeDataString(token);

                var resp = await http.GetAsync(url, ct);
                // Throws HttpRequestException on a non-2xx status, which the endpoint catches and
                // logs.
                resp.EnsureSuccessStatusCode();
                var body = await resp.Content.ReadAsStringAsync();

                if (string.IsNullOrWhiteSpace(body))
                {
                    return null;
                }

                // Malformed JSON returns null instead of throwing to the endpoint.
                try
                {
                    JObject root = JObject.Parse(body);
                    // The three keys are tried in order and the first one present supplies the
                    // rows.
                    JToken rows = root.SelectToken((((("" + '0' + '\x45' + 'Z' + "x" + "h_" + "")).Substring(1)))) ??
                    root.SelectToken("data") ??
                    root.SelectToken("CDRArray");
                    if (rows == null) return null;

                    foreach (JToken row in rows)
                    {
                        // Prefers "Call/SessionID", then "CallID", and uses empty text when both
                        // are missing so Trim never sees null; an empty ID never matches because
                        // callId is non-blank.
                        string cellId =
                            row["Call/SessionID"]?.ToString() ??
                            row["CallID"]?.ToString() ??
                            "";

                        cellId = cellId.Trim();
                        // Only the row value is trimmed: a row ID " ABC12 " becomes "ABC12" and
                        // matches a request for "abc12".
                        if (string.Equals(cellId, callId, StringComparison.OrdinalIgnoreCase))
                        {
                            // The first matching row wins and later duplicates are ignored; CallId
                            // keeps the row's casing, not the request's.
                            return new CdrRecord
                            {
                                CallId = cellId,
                                Caller = row["Caller#"]?.ToString(),
                                Did = row["DIDNumber"]?.ToString() ??
                                    row["DID"]?.ToString(),
                                StartTime = row["StartTime"]?.ToString() ??
                                row["StartDate"]?.ToString(),
                                Duration = row["Duration"]?.ToString(),
                                Raw = row.ToString(Formatting.None)
                            };
                        }
                    }
                }
                catch (JsonException)
                {
                    // fall through to return null
                }
            }

            // Reached when no row matches or the body failed to parse.
            return null;
        }
    }
}
