using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace ArticleImport
{
    /// <summary>
    /// Helpers the importers, the log and the authentication filter call on CustomerLogger.
    /// </summary>
    public partial class CustomerLogger
    {
        /// <summary>
        /// Credentials carried by an authorization token: "tenant|user|token[|domain]", the form
        /// BaseClient.CreateBasicHeader writes.
        /// </summary>
        public class TenantLoginInfo
        {
            public string UserName { get; set; }
            public string Token { get; set; }
            public string Tenant { get; set; }
            public string Domain { get; set; }
        }

        /// <summary>Reads a decoded token; null when it has fewer than three fields.</summary>
        public static TenantLoginInfo ParseTenantLoginInfo(string value)
        {
            string[] parti = (value ?? string.Empty).Split('|');
            if (parti.Length < 3)
            {
                return null;
            }
            return new TenantLoginInfo { Tenant = parti[0], UserName = parti[1], Token = parti[2], Domain = parti.Length > 3 ? parti[3] : null };
        }

        /// <summary>True for a missing or zero value.</summary>
        public static bool IsEmptyValue(double? value)
        {
            return !value.HasValue || value.Value == 0;
        }

        /// <summary>The file name of a path or address, with the characters a file name can't hold replaced.</summary>
        public static string GetSafeFileName(string path)
        {
            string nome = (path ?? string.Empty).Split('?')[0];
            nome = nome.Substring(nome.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                nome = nome.Replace(c, '_');
            }
            return nome;
        }

        /// <summary>
        /// Copies a file from an address or a path to the target, trying three times; the target
        /// is added to the list once it is there.
        /// </summary>
        public static bool DownloadFileWithRetry(string source, string target, List<string> copiedFiles, Guid? logId)
        {
            for (int tentativo = 1; tentativo <= 3; tentativo++)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(source, target);
                    }
                    copiedFiles?.Add(target);
                    return true;
                }
                catch (Exception ex)
                {
                    if (tentativo == 3)
                    {
                        new velsaVex.DataExchange.DataExchangeWriteLog(logId) { ErrorID = 5090, ProcessName = source, ErrorMessage = ex.Message }.WriteLogEntry();
                    }
                    else
                    {
                        Thread.Sleep(500 * tentativo);
                    }
                }
            }
            return false;
        }

        /// <summary>Lowercase hex HMAC-SHA256 of a value under a key.</summary>
        public static string ComputeHmacSha256Hex(string value, string key)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key ?? string.Empty)))
            {
                return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)).Select(b => b.ToString("x2")));
            }
        }
    }
}
