using System;
using System.Configuration;
using System.Net;
using velsaVex.DataExchange;

namespace ArticleImport
{
    public partial class CustomerLogger
    {
        /// <summary>
        /// Hands a customer's new credentials (the "&amp;username=...&amp;password=..." pairs) to the customer account
        /// service at appSetting CustomerPasswordUrl; a failure is logged and the caller goes on.
        /// </summary>
        public void ChangePassword(string credentials)
        {
            try
            {
                using (var client = new WebClient())
                    client.DownloadString(ConfigurationManager.AppSettings["CustomerPasswordUrl"] + credentials);
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ErrorID = 5607, ErrorMessage = e.Message }.WriteLogEntry();
            }
        }
    }
}
