/*
 * Fetches and caches an access token by posting the configured corp id and secret as JSON to the
 * /cgi-bin/gettoken endpoint under the configured base URL. The constructor reads the settings
 * once from AppSettings, and all instances share one static HttpClient. GetAccessTokenAsync
 * returns the cached token until 60 seconds before it expires, and a one-slot semaphore lets only
 * one caller refresh at a time. ResetExpiry makes the next call fetch a new token.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ArticleImport
{
    internal sealed class AccessTokenProvider
    {
        // 企微“应用”的基础配置（为适配客户端自动环境，从 AppSettings 加载）
        private readonly string _baseUrl;          // 企微服务域名，如 http://192.168.3.3
        private readonly string _corpId;           // CorpId（企微后台查看）
        private readonly string _agentSecret;      // 应用密钥（或与高级配置共用的 Corpsecret）
        /// <summary>
        /// A gate with a single slot, so concurrent callers that find the token stale wait here
        /// instead of each posting its own request.
        /// </summary>
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);
        private string _accessToken;
        /// <summary>
        /// Starting at MinValue makes the first call always fetch a token.
        /// </summary>
        private DateTime _tokenExpireAt = DateTime.MinValue;

        public AccessTokenProvider()
        {
            _baseUrl = ConfigurationManager.AppSettings["WecomBaseUrl"] ?? "http://192.168.3.3";
            _corpId = ConfigurationManager.AppSettings["WecomCorpId"] ?? "";
            _agentSecret = ConfigurationManager.AppSettings["WecomAgentSecret"] ?? "";
        }

        /// <summary>
        /// Static, so it is created once and shared by every provider instance.
        /// </summary>
        private static readonly HttpClient Http = CreateHttpClient();

        /// <summary>
        /// For example, a token that expires at 12:00:00 is treated as stale from 11:59:00 onward.
        /// </summary>
        private static readonly TimeSpan ExpirySkew = TimeSpan.FromSeconds(60); // 提前 60 秒刷新

        private static HttpClient CreateHttpClient()
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.UserAgent.Clear();
            client.DefaultRequestHeaders.UserAgent.ParseAdd("velsaVex/1.0");
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        /// <summary>
        /// 获取 access_token（使用应用密钥 POST /cgi-bin/gettoken）
        /// </summary>
        public async Task<string> GetAccessTokenAsync(CancellationToken ct)
        {
            // This fast path reads the cached token without taking the gate.
            if (!string.IsNullOrEmpty(_accessToken) && (DateTime.UtcNow + ExpirySkew) < _tokenExpireAt)
                return _accessToken;

            await _gate.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                // Checked again after entering the gate, because another caller may have refreshed
                // while this one waited, and a second request would be wasted.
                if (!string.IsNullOrEmpty(_accessToken) && (DateTime.UtcNow + ExpirySkew) < _tokenExpireAt)
                    return _accessToken;

                var url = _baseUrl + "/cgi-bin/gettoken";
                var payload = JsonConvert.SerializeObject(new
                {
                    corpid = _corpId,
                    corpsecret = _agentSecret
                });

                using (var resp = await Http.PostAsync(url, new StringContent(payload, Encoding.UTF8, "application/json"), ct))
                {
                    resp.EnsureSuccessStatusCode();
                    var json = await resp.Content.ReadAsStringAsync();
                    var tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(json);

                    // A null body, a nonzero errcode or an empty token throws and leaves the cache
                    // unchanged, so the next call tries again.
                    if (tokenResponse == null || tokenResponse.errcode != 0 || string.IsNullOrEmpty(tokenResponse.access_token))
                        throw new InvalidOperationException($"WeCom gettoken failed. errcode={tokenResponse?.errcode}, errmsg={tokenResponse?.errmsg}");

                    _accessToken = tokenResponse.access_token;
                    // A missing or non-positive lifetime falls back to 1500 seconds; a value of
                    // 7200 is refreshed once about 7140 seconds have passed.
                    var ttl = tokenResponse.access_token_expire_time > 0 ? tokenResponse.access_token_expire_time : 1500; // 默认 25 分钟
                    _tokenExpireAt = DateTime.UtcNow.AddSeconds(ttl);
                    return _accessToken;
                }
            }
            finally
            {
                // Released in finally, so a failed or cancelled request does not leave later
                // callers blocked.
                _gate.Release();
            }
        }

        /// <summary>
        /// 使成员access_token过期（触发一次刷新）
        /// </summary>
        public void ResetExpiry()
        {
            // The old token is kept, but the expiry check now fails, so the next call refreshes.
            _tokenExpireAt = DateTime.MinValue;
        }

        /// <summary>
        /// 企微“应用” access_token 的返回体
        /// </summary>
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
