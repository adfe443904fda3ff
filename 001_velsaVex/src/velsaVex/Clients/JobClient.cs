/*
 * Wraps HTTP calls to a jobs endpoint: listing jobs, fetching one by id, deleting or requeuing
 * one, and posting a new job with serialized parameters. Each method builds its URL from the
 * inherited Prefix and ApiUrl, sends it through the shared client, requires a success status and
 * reads the body as the expected type. Any exception, including a non-success status, is caught,
 * logged under the method's name and turned into null or false, so callers cannot tell a failed
 * call from an empty or negative answer.
 */
using velsaVex.BLL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace velsaVex.Clients
{
    public class JobClient : BaseClient<Job>
    {
        /// <summary>
        /// Both constructors fix the route to /api/Jobs; they differ only in whether credentials
        /// arrive as a dictionary or as a name and password.
        /// </summary>
        public JobClient(string ApiUrl, IDictionary<string, string> LoginInfo) : base("/api/Jobs", LoginInfo) { }
        public JobClient(string LogName, string Password) : base("/api/Jobs", LogName, Password) { }

        public async Task<IQueryable<Job>> RetrieveAzureJobs(OfferteTestataBLL.TerminatedJobs TerminatedJobs)
        {
            try
            {
                // String.Format renders the enum by its member name, so the query carries that
                // name, not its numeric value.
                HttpResponseMessage response = await client.GetAsync(String.Format(Prefix + "{0}?TerminatedJobs={1}", ApiUrl, TerminatedJobs)).ConfigureAwait(false);

                // A non-2xx status throws here and ends in the catch below, which returns null.
                response.EnsureSuccessStatusCode();
                List<Job> jobs = await response.Content.ReadAsAsync<List<Job>>().ConfigureAwait(false);
                // A JSON null body deserializes to a null list and gives the same null as a
                // failure, while an empty array gives an empty queryable.
                if (jobs != null)
                    return jobs.AsQueryable();

                return null;
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ProcessName = "RetrieveAzureJobs",
                    ErrorMessage = exc.Message
                };
                log.WriteLogEntry();
                return null;
            }
        }

        public async Task<Job> RetrieveJobById(Guid JobId)
        {
            try
            {
                // A missing job surfaces as a thrown non-success status or a null body, and the
                // caller receives null in both cases.
                HttpResponseMessage response = await client.GetAsync(String.Format(Prefix + "{0}/{1}", ApiUrl, JobId)).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                Job job = await response.Content.ReadAsAsync<Job>().ConfigureAwait(false);
                return job;
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ProcessName = "RetrieveJobById",
                    ErrorMessage = exc.Message
                };
                log.WriteLogEntry();
                return null;
            }
        }

        public async Task<bool> DeleteJobInternal(Guid JobId)
        {
            try
            {
                // Deletion is requested with a GET plus an action query, not an HTTP DELETE, and
                // the server's boolean reply is passed through unchanged.
                HttpResponseMessage response = await client.GetAsync(String.Format(Prefix + "{0}/{1}?action=delete", ApiUrl, JobId)).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<bool>().ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ProcessName = "DeleteJobInternal",
                    ErrorMessage = exc.Message
                };
                log.WriteLogEntry();
                return false;
            }
        }

        public async Task<bool> RequeueJobInternal(Guid JobId)
        {
            try
            {
                // Same GET-with-action pattern as deletion, with action=requeue.
                HttpResponseMessage response = await client.GetAsync(String.Format(Prefix + "{0}/{1}?action=requeue", ApiUrl, JobId)).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<bool>().ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ProcessName = "RequeueJobInternal",
                    ErrorMessage = exc.Message
                };
                log.WriteLogEntry();
                return false;
            }
        }

        public async Task<bool> AddNewJob(string jobName, List<object> parameters)
        {
            try
            {
                // Reference loops are skipped, shared objects are written once and then referenced
                // by $id/$ref, and null properties are omitted, so the receiver must resolve those
                // reference markers.
                var jSettings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore };
                var json = JsonConvert.SerializeObject(parameters, Formatting.None, jSettings);
                var httpContent = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(String.Format(Prefix + "{0}?jobName={1}", ApiUrl, jobName), httpContent).ConfigureAwait(false);

                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<bool>().ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ProcessName = "AddNewJob",
                    ErrorMessage = exc.Message
                };
                // The exception message is the only detail logged, and the false returned matches
                // a server that answered false.
                log.WriteLogEntry();
                return false;
            }
        }



    }
}
