/*
 * Moves files between local disk and an FTP server through FtpWebRequest. The download builds a
 * request with credentials, FTPS and proxy settings taken from FtpSettings or the IQuoteContext.
 * It streams the reply to disk in 64 KB blocks and, when given a thread id, reports progress to
 * ThreadManagerController against a remote size queried first through GenericClient. Certificate
 * checking goes through ValidateServerCertificate. The upload reads the whole local file into
 * memory and writes it to the request stream.
 */
using System;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Web.Http;
using velsaVex.Clients;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public static class DataExchangeFtp
    {
        /// <summary>
        /// Returns the remote size found in the thread branch, so it is 0 whenever threadId is
        /// null, whatever was written. percentMultiplier is the share of the main progress bar this
        /// download fills, added to the bar's value at the start.
        /// </summary>
        internal static async Task<long> DownloadFileAsync(string sourceFile, string destinationFile, FtpSettings ftpSettings, IQuoteContext dbContext, Guid? threadId = null, double percentMultiplier = 100.0)
        {
            long size = 0;
            double? initialProgress = 0;

            if (threadId != null)
            {
                ThreadManagerController.ThreadInfo threadInfo = ThreadManagerController.FindThread(threadId);
                initialProgress = threadInfo?.ProgressMain;

                GenericClient client = null;

                // Without a group user the download is logged and abandoned before any request is
                // made, because the size lookup needs these credentials.
                if (!String.IsNullOrEmpty(dbContext.GroupUser))
                {
                    client = new GenericClient(dbContext.GroupUser, dbContext.GroupPassword);
                }
                else
                {
                    new DataExchangeWriteLog() { ErrorID = 5615, ProcessName = ResourceStrings.StringTable.GetParameterName(1235959), ErrorMessage = ResourceStrings.StringTable.GetParameterName(1225068) }.WriteLogEntry();
                    return 0;
                }

                // The FTP root prefix is removed from the full URL so the client gets a path
                // relative to the server root.
                FileInformations fileInformation = new FileInformations()
                {
                    FileName = sourceFile.Replace(IQuoteContext.FtpName ?? "", string.Empty),
                    FileCategory = Enums.FileCategory.Undefined,
                };

                size = await client.GetFtpFileSize(fileInformation);
            }

            // ServicePointManager settings are process-wide, so this callback also applies to
            // every other TLS connection the process opens afterwards.
            if (IQuoteContext.EnableFTPS)
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
            }

            var request = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(sourceFile);

            request.Method = ResourceStrings.StringTable.GetParameterName(1236014);
            request.UseBinary = true;
            request.KeepAlive = true;
            request.EnableSsl = IQuoteContext.EnableFTPS;
            // A timeout of -1 means the request never times out.
            request.Timeout = -1;

            // Credentials from ftpSettings win only when both its user and password are non-empty.
            // Otherwise the context's group credentials are used. The password is stored encrypted
            // in either case and is decrypted here.
            if (ftpSettings != null && !String.IsNullOrEmpty(ftpSettings.FtpUser) && !String.IsNullOrEmpty(ftpSettings.FtpPassword))
                request.Credentials = new System.Net.NetworkCredential(ftpSettings.FtpUser, TabellaBase.Decrypt(ftpSettings.FtpPassword));
            else
                request.Credentials = new System.Net.NetworkCredential(dbContext.GroupUser, TabellaBase.Decrypt(dbContext.GroupPassword));

            request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

            var proxySettings = IQuoteContext.ProxyInfo;

            // With GetInfoFromIE the system proxy is used. Otherwise a proxy is built from the
            // configured server and port, with credentials only when the proxy needs
            // authentication.
            if (proxySettings.UseProxy)
            {
                if (!proxySettings.GetInfoFromIE)
                {
                    var proxy = new Clients.Proxy(new Uri(string.Format(ResourceStrings.StringTable.GetParameterName(1159965), proxySettings.ProxyServer, proxySettings.ProxyServerPort)));

                    if (proxySettings.RequiresAuthentication)
                    {
                        var credentials = new System.Net.NetworkCredential(proxySettings.Username, proxySettings.Password);
                        proxy.Credentials = credentials;
                    }

                    request.Proxy = proxy;
                }
                else
                {
                    request.Proxy = System.Net.WebRequest.GetSystemWebProxy();
                }
            }

            System.Net.FtpWebResponse response = null;

            try
            {
                #region Metodo2
                // This is set just before the response is requested so that the FTPS handshake
                // negotiates TLS 1.2.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                response = (System.Net.FtpWebResponse)request.GetResponse();
                #endregion
            }
            catch (Exception e)
            {
                // A failed connection is logged but not rethrown, leaving response null, which
                // sends control to the second log entry below.
                new DataExchangeWriteLog() { ErrorID = 4418, ProcessName = ResourceStrings.StringTable.GetParameterName(1235959), RowNumber = -1, ErrorMessage = e.Message }.WriteLogEntry();
            }

            if (response != null)
            {
                using (var sr = response.GetResponseStream())
                {
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(destinationFile)))
                    {
                        var fi = System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destinationFile));
                    }

                    sr.ReadTimeout = System.Threading.Timeout.Infinite;

                    int bytesRead = 0;
                    var buffer = new byte[65536];
                    // FileMode.Create overwrites any existing file at the destination.
                    var fs = new System.IO.FileStream(destinationFile, System.IO.FileMode.Create);
                    long bytesReadTotal = 0;

                    while ((bytesRead = sr.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fs.Write(buffer, 0, bytesRead);

                        bytesReadTotal += bytesRead;

                        // Progress is reported only when a size was obtained and the multiplier is
                        // non-zero, which also avoids dividing by zero. Example: size 1000, 250
                        // bytes read, multiplier 50, initial progress 20 gives main 20 + 0.25 × 50
                        // = 32.5 and minor 25.
                        if (threadId != null && (size * percentMultiplier) != 0.0)
                        {
                            ThreadManagerController.UpdateMainProgress(threadId, (double)initialProgress + (bytesReadTotal / (double)size) * percentMultiplier);
                            bool isStopped = ThreadManagerController.UpdateMinorProgress(threadId, (bytesReadTotal / (double)size) * 100.0);
                        }

                        // The loop stops as soon as the byte count matches the known size. When
                        // size is 0 this never matches once data has been read, so the stream is
                        // read until it ends.
                        if (bytesReadTotal == size)
                            break;
                    }
                    fs.Close();

                    request.Abort();
                    sr.Flush();
                }
                response.Close();
            }
            else
            {
                new DataExchangeWriteLog() { ErrorID = 4418, ProcessName = ResourceStrings.StringTable.GetParameterName(1236023), RowNumber = -1, ErrorMessage = sourceFile }.WriteLogEntry();
            }

            return size;
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reports no policy errors, meaning
        /// the chain and host name checks both passed.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Any exception from opening, reading or sending is caught and discarded, so the caller
        /// gets no signal about the result.
        /// </summary>
        private static void UploadFile(string sourceFile, string destinationFile, FtpSettings ftpSettings)
        {
            try
            {
                string fileName = System.IO.Path.GetFileName(sourceFile);
                var request = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(destinationFile);

                if (ftpSettings != null && !String.IsNullOrEmpty(ftpSettings.FtpUser) && !String.IsNullOrEmpty(ftpSettings.FtpPassword))
                    request.Credentials = new System.Net.NetworkCredential(ftpSettings.FtpUser, TabellaBase.Decrypt(ftpSettings.FtpPassword));
                else
                {
                    // A new IQuoteContext is created here only to read the group credentials,
                    // because no context is passed in.
                    var dbContext = new IQuoteContext();
                    request.Credentials = new System.Net.NetworkCredential(dbContext.GroupUser, TabellaBase.Decrypt(dbContext.GroupPassword));
                }

                request.KeepAlive = true;
                request.UseBinary = true;

                // SSL and the certificate callback are enabled only when the destination URL
                // starts with the configured prefix, compared case-insensitively.
                if (destinationFile!=null && destinationFile.StartsWith(ResourceStrings.StringTable.GetParameterName(1010777), StringComparison.OrdinalIgnoreCase))
                {
                    request.EnableSsl = true;
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                }

                request.Method = ResourceStrings.StringTable.GetParameterName(1010786);
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

                // The whole file is loaded into one buffer, so memory use grows with file size. A
                // single Read call is relied on to fill it.
                System.IO.FileStream fs = System.IO.File.OpenRead(sourceFile);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();

                System.IO.Stream requestStream = request.GetRequestStream();
                requestStream.Write(buffer, 0, buffer.Length);
                requestStream.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
