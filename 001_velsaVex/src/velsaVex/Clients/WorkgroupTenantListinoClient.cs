/*
 * Client for one API resource whose one query fetches the entries tied to a workgroup ID; it turns
 * any failure into a log entry and an empty array.
 */
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace velsaVex.Clients
{
    public class WorkgroupTenantListinoClient : BaseClient<WorkgroupTenantListino>
    {
        public WorkgroupTenantListinoClient(string ApiUrl, IDictionary<string, string> LoginInfo)
            : base("WorkgroupTenantListino", LoginInfo)
        {

        }

        public virtual async Task<WorkgroupTenantListino[]> GetWorkgroupTenantListinoByWorkgroupID(Guid id)
        {
            WorkgroupTenantListino[] toReturn;
            try
            {
                // Prefix is joined before string.Format runs, so it becomes part of the format
                // string; the Guid is written in its default hyphenated form, and
                // ConfigureAwait(false) lets the rest run off the caller's context.
                var response = await client.GetAsync(string.Format(Prefix + "{0}/GetWorkgroupTenantListinoByWorkgroupID/id={1}", ApiUrl, id)).ConfigureAwait(false);
                // A non-success status throws here and is handled by the catch below.
                response.EnsureSuccessStatusCode();
                toReturn = await response.Content.ReadAsAsync<WorkgroupTenantListino[]>().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                var wlog = new velsaVex.DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 4409,
                    ProcessName = "GetWorkgroupTenantListinoByWorkgroupID",
                    ErrorMessage = exception.Message
                };
                wlog.WriteLogEntry();
                // Empty rather than null, so callers see a failed call and a workgroup with no
                // entries the same way.
                toReturn = new WorkgroupTenantListino[0];
            }
            return toReturn;
        }
    }
}
