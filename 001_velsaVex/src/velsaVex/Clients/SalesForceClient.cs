/*
 * Wraps a set of HTTP calls to a Salesforce-style REST service, with two separate routes. Some
 * methods build their own HttpClient and read the service URL from the PreferenzeUtenti table,
 * looking up the key "SalesforceAPIURL" case-insensitively. Those methods take the token or
 * Authorization value from the caller, and GetAccessToken is the shown way to get a bearer token.
 * The other methods use the inherited client, together with ApiUrl and Prefix from BaseClient.
 * Every method catches its own exceptions and reports failure as null, false or Guid.Empty, so
 * callers must check the result rather than expect an exception.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace velsaVex.Clients
{
	/// <summary>
	///     SalesForce Integration
	/// </summary>
	public class SalesForceClient : BaseClient<SalesForceData>
	{
		/// <summary>
		/// Reads the base URL from the app setting "SalesforceURL". If that setting is missing,
		/// AppSettings returns null and null is what the base constructor receives.
		/// </summary>
		public SalesForceClient(string LogName, string Password)
			: base(ConfigurationManager.AppSettings["SalesforceURL"], LogName, Password)
		{
		}

		/// <summary>
		/// Also passes PercorsoIntegration and Prefix to the base class. The methods below that
		/// call string.Format on Prefix read it back from there.
		/// </summary>
		public SalesForceClient(string LogName, string Password, string PercorsoIntegration, string Prefix)
			: base(ConfigurationManager.AppSettings["SalesforceURL"], LogName, Password, PercorsoIntegration, Prefix)
		{
		}

		/// <summary>
		/// Runs an OAuth password-grant request by posting the five credential fields form-encoded
		/// to credentials.Url. Only access_token is taken from the JSON reply. Any failure returns
		/// null without writing a log entry: network errors, a non-2xx status, or a body that will
		/// not deserialize.
		/// </summary>
		public async Task<string> GetAccessToken(SFCredentials credentials)
		{
			string token;
			try
			{
				// ServicePointManager.SecurityProtocol is static, so this changes the allowed
				// protocols for every later connection in the process, not just this request.
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

				var values = new[]
				{
					new KeyValuePair<string, string>("grant_type", credentials.grant_type),
					new KeyValuePair<string, string>("client_id", credentials.client_id),
					new KeyValuePair<string, string>("client_secret", credentials.client_secret),
					new KeyValuePair<string, string>("username", credentials.username),
					new KeyValuePair<string, string>("password", credentials.password)
				};
				// Form encoding escapes each value, so characters such as '&' or '=' in a password
				// cannot break the field boundaries.
				var content = new FormUrlEncodedContent(values);
				using (HttpClient client = new HttpClient())
				{
					var response = await client.PostAsync(credentials.Url, content);
					response.EnsureSuccessStatusCode();
					token = (await response.Content.ReadAsAsync<AuthenticationObject>()).access_token;
				}
			}
			catch(Exception)
			{
				return null;
			}

			return token;
		}

		public async Task<Opportunity> GetOpportunity(string token,string OpportunityId)
		{

			Opportunity opp;
			try
			{
				var values = new[]
				{
					new KeyValuePair<string, string>("Authorization",$"Bearer {token}")
				};
				var content = new FormUrlEncodedContent(values);
				var context = new DAL.IQuoteContext();
				// With no matching preference row, apiUrl is null and interpolation turns it into
				// an empty string. The URI then becomes the relative "?opportunityid=...", which
				// GetAsync rejects on a client with no BaseAddress, so the method ends in the
				// catch and returns null.
				var apiUrl = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("SalesforceAPIURL", StringComparison.OrdinalIgnoreCase))?.Valore;
				// The id goes in exactly as given, so it must already be URL-safe.
				string requestUri = $"{apiUrl}?opportunityid={OpportunityId}";
				using (HttpClient client = new HttpClient())
				{
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",token);
					var response = await client.GetAsync(requestUri);
					response.EnsureSuccessStatusCode();
					opp = (await response.Content.ReadAsAsync<Opportunity>());
				}
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SF Export";
				exceptionLog.ErrorID = 5474;
				exceptionLog.ErrorMessage = e.Message;
				// Any failure, including a non-success status raised by EnsureSuccessStatusCode,
				// ends here with a null result.
				return null;
			}
			return opp;
		}
		
		public async Task<DataExchange.Account> GetAccount(string token, string AccountId)
		{
			DataExchange.Account opp;
			try
			{
				var values = new[]
				{
					new KeyValuePair<string, string>("Authorization", $"Bearer {token}")
				};
				var content = new FormUrlEncodedContent(values);

				var context = new DAL.IQuoteContext();
				var apiUrl = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("SalesforceAPIURL", StringComparison.OrdinalIgnoreCase))?.Valore;
				// Concatenating a null apiUrl also yields the relative "?accountid=...", which
				// fails the same way and returns null.
				var requestUri = apiUrl + "?accountid=" + AccountId;
				using (HttpClient client = new HttpClient())
				{
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
					var response = await client.GetAsync(requestUri);
					response.EnsureSuccessStatusCode();
					opp = (await response.Content.ReadAsAsync<DataExchange.Account>());
				}
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SF Export";
				exceptionLog.ErrorID = 5473;
				exceptionLog.ErrorMessage = e.Message;
				return null;
			}
			return opp;
		}

		/// <summary>
		/// Uses the inherited client instead of a new one, so any headers or settings the base
		/// class put on that client apply here.
		/// </summary>
		public async Task<SalesForceData> GetOpportunityUpdate(string CrmId)
		{
			try
			{
				// Prefix is used as the format string. {0} takes ApiUrl and {1} takes CrmId, so
				// Prefix must contain {0} for ApiUrl to reach the URL. A
				// literal brace in Prefix makes string.Format throw, and the catch then returns
				// null.
				var combinedPath = string.Format(Prefix + "?opportunityid={1}",ApiUrl, CrmId);
				HttpResponseMessage response = await client.GetAsync(combinedPath).ConfigureAwait(false); ;
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsAsync<SalesForceData>().ConfigureAwait(false);
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SFGetOpportunityUpdate";
				exceptionLog.ErrorID = 5189;
				exceptionLog.ErrorMessage = e.Message;
				return null;
			}
		}

		/// <summary>
		/// Sends the same request as GetOpportunityUpdate. It differs only in being internal and in
		/// the ErrorID set in its catch.
		/// </summary>
		internal async Task<SalesForceData> FetchOpportunityUpdate(string CrmId)
		{
			try
			{
				var combinedPath = string.Format(Prefix + "?opportunityid={1}",ApiUrl, CrmId);
				HttpResponseMessage response = await client.GetAsync(combinedPath).ConfigureAwait(false);
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsAsync<SalesForceData>().ConfigureAwait(false);
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SFGetOpportunityUpdate";
				exceptionLog.ErrorID = 5420;
				exceptionLog.ErrorMessage = e.Message;
				return null;
			}
		}

		/// <summary>
		/// Same as GetOpportunityUpdate, except the query key is "opportunityId" with a capital I.
		/// It also sets the process-wide TLS protocols before calling.
		/// </summary>
		public async Task<SalesForceData> GetMulesoftOpportunityUpdate(string CrmId)
		{
			try
			{
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				var combinedPath = string.Format(Prefix + "?opportunityId={1}",ApiUrl, CrmId);
				HttpResponseMessage response = await client.GetAsync(combinedPath).ConfigureAwait(false); ;
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsAsync<SalesForceData>().ConfigureAwait(false);
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SFGetOpportunityUpdate";
				exceptionLog.ErrorID = 5189;
				exceptionLog.ErrorMessage = e.Message;
				return null;
			}
		}

		/// <summary>
		/// Serializes the update, logs the full JSON body as entry 5423, then sends it as a PATCH
		/// with a bearer header. It returns true only on a 2xx status. Every failure is logged
		/// under the same ErrorID as the body and returns false.
		/// </summary>
		internal async Task<bool> SendOpportunityUpdate(OpportunityUpdate objOpportunityUpdate, string opportunityId, string accessToken)
		{
			try
			{
				// NullValueHandling.Ignore leaves null properties out of the body, so the server
				// only receives fields that hold a value. ReferenceLoopHandling.Ignore skips a
				// back-reference to an object already being written instead of throwing.
				string json = JsonConvert.SerializeObject(objOpportunityUpdate, Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore , PreserveReferencesHandling = PreserveReferencesHandling.None, NullValueHandling = NullValueHandling.Ignore});
				var json1 = json;
				var log = new DataExchangeWriteLog();
				log.ProcessName = "SalesForce OpportunityUpdate";
				log.ErrorID = 5423;
				log.ErrorMessage = json1;
				log.WriteLogEntry();
              
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var context = new DAL.IQuoteContext();
                var apiUrl = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("SalesforceAPIURL", StringComparison.OrdinalIgnoreCase))?.Valore;
                var requestUri = apiUrl + "opportunityid=" + opportunityId;
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage()
                {
                    Method = new HttpMethod("PATCH"),
                    RequestUri = new Uri(requestUri),
                    Content = content
                };
                HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
				// A TaskCanceledException, for instance from a timeout, is rethrown into the outer
				// catch. That catch logs it and returns false like any other error.
				try
				{
					using (var httpClient = new HttpClient())
					{
						httpClient.DefaultRequestHeaders.Authorization =  new AuthenticationHeaderValue("Bearer", accessToken);
						httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);
						httpResponseMessage.EnsureSuccessStatusCode();
						return true;
					}
				}
				catch (TaskCanceledException e)
				{
					throw e;
				}
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SalesForce OpportunityUpdate";
				exceptionLog.ErrorID = 5423;
				exceptionLog.ErrorMessage = e.Message;
				exceptionLog.WriteLogEntry();
			}

			return false;
		}

		/// <summary>
		/// POSTs the serialized update through the inherited client and returns true only on a 2xx
		/// status. Failures are logged as 5472 and give false.
		/// </summary>
		internal async Task<bool> PostOpportunityUpdate(OpportunityUpdate objOpportunityUpdate,string opportunityId)
		{       
			try
			{
				// Same format rule: Prefix must hold {0} for ApiUrl; the id fills {1}.
				var combinedPath = string.Format(Prefix + "opportunityid={1}",ApiUrl, opportunityId);
				string json = JsonConvert.SerializeObject(objOpportunityUpdate, Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore , PreserveReferencesHandling = PreserveReferencesHandling.None, NullValueHandling = NullValueHandling.Ignore});
				var content = new StringContent(json, Encoding.UTF8, "application/json");
				HttpResponseMessage response = await client.PostAsync(combinedPath, content);
				response.EnsureSuccessStatusCode();
				return true;
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SalesForce OpportunityUpdate";
				exceptionLog.ErrorID = 5472;
				exceptionLog.ErrorMessage = e.Message;
				exceptionLog.WriteLogEntry();
			}

			return false;
		}

		internal async Task<bool> PostQuoteUpdateById(QuoteUpdate objQuoteUpdate, string quoteId)
		{
			try
			{
				var combinedPath = string.Format(Prefix + "quoteid={1}",ApiUrl, quoteId);
				string json = JsonConvert.SerializeObject(objQuoteUpdate, Newtonsoft.Json.Formatting.None,new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore , PreserveReferencesHandling = PreserveReferencesHandling.None, NullValueHandling = NullValueHandling.Ignore});
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(combinedPath, content);
                response.EnsureSuccessStatusCode();
				
				return true;
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SalesForce QuoteUpdate";
				exceptionLog.ErrorID = 5472;
				exceptionLog.ErrorMessage = e.Message;
				exceptionLog.WriteLogEntry();
			}

			return false;
		}

		/// <summary>
		/// Sets the TLS protocols and logs the JSON body as entry 5472. It then POSTs the body to a
		/// path with no id, returning true on a 2xx status and false after logging otherwise.
		/// </summary>
		internal async Task<bool> PostQuoteUpdate(QuoteUpdate objQuoteUpdate)
		{
			try
			{
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | 
				                                       SecurityProtocolType.Tls11 |
				                                       SecurityProtocolType.Tls12;
				string json = JsonConvert.SerializeObject(objQuoteUpdate, Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore , PreserveReferencesHandling = PreserveReferencesHandling.None, NullValueHandling = NullValueHandling.Ignore});
				var log = new DataExchangeWriteLog();
				log.ProcessName = "SalesForce QuoteUpdate";
				// This entry holds the payload, not an error, yet it shares ErrorID 5472 with the
				// failure entry below. To tell them apart in the log, look at the message text.
				log.ErrorID = 5472;
				log.ErrorMessage = json;
				log.WriteLogEntry();
				var content = new StringContent(json, Encoding.UTF8, "application/json");
				var combinedPath = string.Format(Prefix + "{0}", ApiUrl);
				HttpResponseMessage response = await client.PostAsync(combinedPath, content);
				response.EnsureSuccessStatusCode();

				return true;
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SalesForce QuoteUpdate";
				exceptionLog.ErrorID = 5472;
				exceptionLog.ErrorMessage = e.Message;
				exceptionLog.WriteLogEntry();
			}

			return false;
		}

		/// <summary>
		/// Posts the ids as a JSON array and reads a Guid from the reply. Guid.Empty marks failure,
		/// so callers must test for it rather than expect an exception.
		/// </summary>
		internal async Task<Guid> PostBatchIds(List<string> lstDataItemList)
		{
			try
			{
				var combinedPath = string.Format(Prefix + "{0}", ApiUrl);
				// The items are strings, so PreserveReferencesHandling.Objects adds no $id markers
				// and the body is a plain array such as ["a","b"]. An empty list is sent as [].
				string json = JsonConvert.SerializeObject(lstDataItemList, Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore , PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore});
				var content = new StringContent(json, Encoding.UTF8, "application/json");
				HttpResponseMessage response = await client.PostAsync(combinedPath, content).ConfigureAwait(false);
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsAsync<Guid>().ConfigureAwait(false);
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SF";
				exceptionLog.ErrorID = 5411;
				exceptionLog.ErrorMessage = e.Message;
				exceptionLog.WriteLogEntry();
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Sends the create_job resource text as the body and parses the reply as XML into a
		/// jobInfo, returning null on any failure. The response status is not checked, so an error
		/// reply that is not jobInfo XML fails in Deserialize and ends as null.
		/// </summary>
		internal async Task<jobInfo> CreateJob(string accessToken)
		{
			try
			{
				var context = new DAL.IQuoteContext();
				var apiUrl = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("SalesforceAPIURL", StringComparison.OrdinalIgnoreCase))?.Valore;
				string json = Resource1.create_job;

				// The pattern removes only whitespace lying between a '>' and the next '<'. For
				// example, "<a>\n  <b>" becomes "<a><b>", while text inside an element is kept as
				// is.
				var content = new StringContent(Regex.Replace(json, @"(?<=>)\s+(?=<)", string.Empty), Encoding.UTF8, "application/json");
				HttpRequestMessage httpRequestMessage = new HttpRequestMessage()
				{
					Method = new HttpMethod("POST"),
					RequestUri = new Uri(apiUrl),
					Content = content
				};
				
				using (var httpClient = new HttpClient())
				{
					// The header value is the accessToken string exactly as passed.
					// TryAddWithoutValidation adds no scheme, so the caller must supply the
					// complete Authorization value.
					httpRequestMessage.Headers.TryAddWithoutValidation("Authorization",accessToken);
					var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);
					
					var responseString = await httpResponseMessage.Content.ReadAsStringAsync();

					using (MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(responseString)))
					{
						var serializer = new XmlSerializer(typeof(jobInfo));
						return (jobInfo)serializer.Deserialize(memStream);
					}
				}
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SalesForce Create Importjob";
				exceptionLog.ErrorID = 5412;
				exceptionLog.ErrorMessage = e.Message;
				exceptionLog.WriteLogEntry();
			}
			return null;
		}

		internal async Task<BatchAdditionResult> AddBatch(string accessToken, string data, string jobId)
        {
            try
            {
				var context = new DAL.IQuoteContext();
				var apiUrl = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("SalesforceAPIURL", StringComparison.OrdinalIgnoreCase))?.Valore;
				var requestUri = apiUrl + "/" + jobId + "/batches/";
				HttpRequestMessage httpRequestMessage = new HttpRequestMessage()
                {
                    Method = new HttpMethod("PUT"),
                    RequestUri = new Uri(requestUri),
                    Content = null
                };
                httpRequestMessage.Headers.TryAddWithoutValidation("Authorization",accessToken);

                var content = new StringContent(Regex.Replace(data, @"(?<=>)\s+(?=<)", string.Empty), Encoding.UTF8, "application/xml");
                httpRequestMessage.Content = content;

                HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
                using (var httpClient = new HttpClient())
                {
                    httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

                    // No status check is made before reading. ReadAsAsync picks a formatter from
                    // the response content type and throws if none fits, which sends control to
                    // the catch and returns null.
                    return await httpResponseMessage.Content.ReadAsAsync<BatchAdditionResult>();
                }
            }
            catch (Exception e)
            {
                var exceptionLog = new DataExchangeWriteLog();
                exceptionLog.ProcessName = "SalesForce Send Batch or Bulk Job";
                exceptionLog.ErrorID = 5413;
                exceptionLog.ErrorMessage = e.Message;
                exceptionLog.WriteLogEntry();
            }
            return null;
        }

		/// <summary>
		/// Sends a PUT with no body to "{apiUrl}/{jobId}/" and reads a JobStatus. On success it
		/// logs numberBatchesCompleted as entry 5414. If deserialization yields null, reading that
		/// property throws, and the catch logs the error and returns null.
		/// </summary>
		internal async Task<JobStatus> GetJobStatus(string accessToken, string jobId)
		{
			try
            {
				var context = new DAL.IQuoteContext();
				var apiUrl = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("SalesforceAPIURL", StringComparison.OrdinalIgnoreCase))?.Valore;
				var requestUri = string.Format("{0}/{1}/", apiUrl, jobId);
				HttpRequestMessage httpRequestMessage = new HttpRequestMessage()
				{
					Method = new HttpMethod("PUT"),
					RequestUri = new Uri(requestUri),
					Content = null
				};
				httpRequestMessage.Headers.TryAddWithoutValidation("Authorization", accessToken);

				HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
				using (var httpClient = new HttpClient())
				{
					httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

					var jobStatus = await httpResponseMessage.Content.ReadAsAsync<JobStatus>();

					var statusLog = new DataExchangeWriteLog();
					statusLog.ProcessName = "SalesForce GetStatus";
					statusLog.ErrorID = 5414;
					statusLog.ErrorMessage = jobStatus.numberBatchesCompleted.ToString();
					statusLog.WriteLogEntry();
					return jobStatus;
				}
			}
            catch (Exception e)
            {
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SalesForce GetStatus";
				exceptionLog.ErrorID = 5414;
				exceptionLog.ErrorMessage = e.Message;
				exceptionLog.WriteLogEntry();
			}
			return null;
		}

        /// <summary>
        /// Builds a GET whose objectTypes takes jobId and whose selectFields takes batchId, then
        /// returns the reply as a string array.
        /// </summary>
        internal async Task<string[]> GetBatchIds(string accessToken, string jobId, string batchId)
        {
            try
            {
				var context = new DAL.IQuoteContext();
				var apiUrl = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("SalesforceAPIURL", StringComparison.OrdinalIgnoreCase))?.Valore;
				var requestUri = string.Format("{0}/?objectTypes={1}&selectFields={2}", apiUrl, jobId, batchId);
				HttpRequestMessage httpRequestMessage = new HttpRequestMessage()
				{
					Method = new HttpMethod("GET"),
					RequestUri = new Uri(requestUri),
					Content = null
				};
				httpRequestMessage.Headers.TryAddWithoutValidation("Authorization", accessToken);

                HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
                using (var httpClient = new HttpClient())
                {
                    httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

                    // The body must be a JSON array. Any other JSON makes the cast to JArray
                    // throw, so the method returns null instead of an empty array.
                    var responseArray = (JArray)await httpResponseMessage.Content.ReadAsAsync<object>();
                    var batchIds = responseArray.ToObject<string[]>();

                    var statusLog = new DataExchangeWriteLog();
                    statusLog.ProcessName = "SalesForce GetStatus";
                    statusLog.ErrorID = 5415;
                    statusLog.ErrorMessage = "Estrazione dati completata correttamente!";
                    statusLog.WriteLogEntry();
                    return batchIds;
                }
            }
            catch (Exception e)
            {
                var exceptionLog = new DataExchangeWriteLog();
                exceptionLog.ProcessName = "SalesForce GetStatus";
                exceptionLog.ErrorID = 5415;
                exceptionLog.ErrorMessage = e.Message;
                exceptionLog.WriteLogEntry();
            }
            return null;
        }

		/// <summary>
		/// Like GetBatchIds, but adds query as the filter parameter and deserializes a list of
		/// accounts.
		/// </summary>
		internal async Task<List<DataExchange.Account>> QueryAccounts(string accessToken, string jobId, string batchId, string query)
		{
			try
			{
				var context = new DAL.IQuoteContext();
				var apiUrl = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("SalesforceAPIURL", StringComparison.OrdinalIgnoreCase))?.Valore;
                // string.Format does no URL escaping. A '&' or '=' inside query would split it
                // into extra parameters, so the caller must pass it already escaped.
                var requestUri = string.Format("{0}/?objectTypes={1}&selectFields={2}&filter={3}", apiUrl, jobId, batchId, query);
				HttpRequestMessage httpRequestMessage = new HttpRequestMessage()
				{
					Method = new HttpMethod("GET"),
					RequestUri = new Uri(requestUri),
					Content = null
				};
				httpRequestMessage.Headers.TryAddWithoutValidation("Authorization", accessToken);

				HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
				using (var httpClient = new HttpClient())
				{
					httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);
					return await httpResponseMessage.Content.ReadAsAsync<List<DataExchange.Account>>();
				}
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SalesForce GetStatus";
				exceptionLog.ErrorID = 5416;
				exceptionLog.ErrorMessage = e.Message;
				exceptionLog.WriteLogEntry();
			}
			return null;
		}

		/// <summary>
		/// POSTs the close_job resource, compacted the same way as in CreateJob, to
		/// "{apiUrl}/{jobId}/". The reply is neither read nor checked, so a non-2xx status passes
		/// silently. Only exceptions are logged, as entry 5417.
		/// </summary>
		internal async Task CloseJob(string accessToken, string jobId)
		{
			try
			{
				string json = Resource1.close_job;
				using (var httpClient = new HttpClient())
				{
					var context = new DAL.IQuoteContext();
					var apiUrl = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals("SalesforceAPIURL", StringComparison.OrdinalIgnoreCase))?.Valore;
					var requestUri = string.Format("{0}/{1}/", apiUrl, jobId);
					// The URI string is not checked here. A null apiUrl gives the relative
					// "/{jobId}/", which SendAsync rejects because the client has no BaseAddress,
					// and the catch then logs it.
					using (HttpRequestMessage httpRequestMessage = new HttpRequestMessage(new HttpMethod("POST"), requestUri))
					{
						httpRequestMessage.Headers.TryAddWithoutValidation("Authorization", accessToken);
						httpRequestMessage.Content = new StringContent(Regex.Replace(json, @"(?<=>)\s+(?=<)", string.Empty), Encoding.UTF8, "application/json");
						await httpClient.SendAsync(httpRequestMessage);
					}
				}
			}
			catch (Exception e)
			{
				var exceptionLog = new DataExchangeWriteLog();
				exceptionLog.ProcessName = "SalesForce GetStatus";
				exceptionLog.ErrorID = 5417;
				exceptionLog.ErrorMessage = e.Message;
				exceptionLog.WriteLogEntry();
			}
		}
	}
}
