/*
 * Fetches one integer, the license-group add-in value, from a web API over HTTP and reads the
 * response body as an int. Any exception is written to the data-exchange log with error ID 5202
 * and comes back as 0.
 */
namespace velsaVex.Clients
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using DataExchange;
    using Models;

    public class LicenseGroupClient : BaseClient<LicenseGroup>
    {
        internal LicenseGroupClient(string baseAddress, string relativeUri)
            : base(ResourceStrings.StringTable.GetParameterName(1160054), baseAddress, relativeUri)
        {
        }

        public async Task<int> GetLicenseGroupAddIn()
        {
            try
            {
                var btcResp = await client
                    .GetAsync(string.Format(Prefix + ResourceStrings.StringTable.GetParameterName(1249390), ApiUrl))
                    .ConfigureAwait(false);

                // Throws on a non-success status, so an error response goes to the catch and is
                // never parsed as a number.
                btcResp.EnsureSuccessStatusCode();

                return await btcResp.Content.ReadAsAsync<int>().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                var dataexchangeWriteLog = new DataExchangeWriteLog
                {
                    ErrorID = 5202,
                    ErrorMessage = ex.Message
                };

                dataexchangeWriteLog.WriteLogEntry();

                // A 0 result can mean either a real zero or any failure, such as a network error,
                // a bad status or an unreadable body.
                return 0;
            }
        }
    }
}
