/*
 * Fetches and caches a Yeastar OpenAPI access token by posting the configured client id and secret
 * to the PBX get_token endpoint. GetTokenAsync returns the cached token while it is still valid
 * and otherwise refreshes it under a semaphore, so concurrent callers share one request;
 * Invalidate forces the next call to refresh.
 */
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace velsaVex.Controllers
{
    internal sealed class TokenProvider
    {
        /// <summary>
        /// Each setting falls back to its literal default when the appSettings key is absent.
        /// </summary>
        private readonly string _pbxBase = (ConfigurationManager.AppSettings["Yeastar:PbxBase"] ?? "https://pbx.example");
        private readonly string _clientId = (ConfigurationManager.AppSettings["Yeastar:ClientId"] ?? "YOUR_CLIENT_ID");
        private readonly string _clientSec = (ConfigurationManager.AppSettings["Yeastar:ClientSecret"] ?? "YOUR_CLIENT_SECRET");
        /// <summary>
        /// Serializes refreshes so only one get_token request runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);
        private string _token;
        private DateTime _expiresUtc = DateTime.MinValue;

        private static readonly HttpClient _http = CreateHttp();
        /// <summary>
        /// Tokens are treated as expired this long before their real expiry, so a token with a
        /// 1500-second lifetime is reused for 1440 seconds.
        /// </summary>
        private static readonly TimeSpan _skew = TimeSpan.FromSeconds(60);

        private static HttpClient CreateHttp()
        {
            var h = new HttpClient();
            h.DefaultRequestHeaders.UserAgent.Clear();
            h.DefaultRequestHeaders.UserAgent.ParseAdd("OpenAPI");
            h.DefaultRequestHeaders.Accept.Clear();
            h.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            return h;
        }

        public async Task<string> GetTokenAsync(CancellationToken ct)
        {
            if (!string.IsNullOrEmpty(_token) && DateTime.UtcNow < _expiresUtc - _skew)
                return _token;

            await _gate.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                // Checked again after the wait, because another caller may have refreshed the
                // token while this one was blocked.
                if (!string.IsNullOrEmpty(_token) && DateTime.UtcNow < _expiresUtc - _skew)
                    return _token;

                // Yeastar richiede client_id + client_secret
                var body = new
                {
                    client_id = _clientId,
                    client_secret = _clientSec,
                };

                var url = _pbxBase + "/openapi/v1.0/get_token";
                var json = JsonConvert.SerializeObject(body);
                using (var resp = await _http.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"), ct))
                {
                    resp.EnsureSuccessStatusCode();
                    var payload = await resp.Content.ReadAsStringAsync();
                    var tr = JsonConvert.DeserializeObject<TokenResponse>(payload);
                    // A 2xx reply can still carry a nonzero errcode or no token, which is thrown
                    // as an error and leaves the cached token unchanged.
                    if (tr == null || tr.errcode != 0 || string.IsNullOrEmpty(tr.access_token))
                        throw new InvalidOperationException($"GetToken failed: errcode={tr?.errcode}, errmsg={tr?.errmsg}");

                    _token = tr.access_token;
                    // Missing or non-positive lifetimes default to 1500 seconds.
                    int ttl = tr.access_token_expire_time > 0 ? tr.access_token_expire_time : 1500;
                    _expiresUtc = DateTime.UtcNow.AddSeconds(ttl);
                    return _token;
                }
            }
            finally
            {
                _gate.Release();
            }
        }

        /// <summary>
        /// Leaves the old token string but makes both validity checks fail, so the next
        /// GetTokenAsync call fetches a new one.
        /// </summary>
        public void Invalidate() => _expiresUtc = DateTime.MinValue;

        private sealed class TokenResponse
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public int access_token_expire_time { get; set; }
            public string access_token { get; set; }
            public int refresh_token_expire_time { get; set; }
            public string refresh_token { get; set; }
        }
    }
}
