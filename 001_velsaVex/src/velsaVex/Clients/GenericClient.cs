/*
 * Wraps calls to a web API: each method builds a URL from the inherited Prefix and ApiUrl, sends
 * it with the inherited client, checks it with EnsureSuccessStatusCode and reads a typed body with
 * ReadAsAsync. Exceptions are caught inside every method, most are logged through
 * DataExchangeWriteLog with a numeric ErrorID, and a fallback is returned instead (null, -1,
 * Guid.Empty, empty string, empty list, zero, false or true), so callers must test the result
 * rather than catch. The two UploadFileToFTP overloads chain: the path overload loads the file
 * into bytes, and the byte overload sends it in chunks through UploadFileToAzure, calling
 * DeleteFtpFile when a chunk keeps failing. POST bodies share one Newtonsoft setup that ignores
 * reference loops, preserves object references and leaves out null members.
 */
using velsaVex.Clients.Util;
using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using static velsaVex.Controllers.ThreadManagerController;

namespace velsaVex.Clients
{
	public class GenericClient : BaseClient<TabellaBase>
	{
		/// <summary>
		/// Both constructors pass an empty string as the first base argument; the four-argument
		/// form also forwards Url and Prefix.
		/// </summary>
		public GenericClient(string LogName, string Password)
		: base("", LogName, Password) { }

		public GenericClient(string LogName, string Password, string Url, String Prefix)
		  : base("", LogName, Password, Url, Prefix)
		{ }



		public virtual async Task<string> GetFile(Guid id, string Nome, int Versione, int tipo)
		{
			try
			{
				// Nome goes through TranslateNullTokens with false before it enters the query,
				// while Versione and tipo are written as plain integers.
				var t = await client.GetAsync($"{Prefix}{ApiUrl}/{id}?Nome={ControllerBase<TabellaBase>.TranslateNullTokens(Nome, false)}&Versione={Versione}&tipo={tipo}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<string>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4378, ProcessName = "(Client)GetFile", ErrorMessage = ex.Message }.WriteLogEntry();
				// On failure null is returned in place of the file content.
				return null;
			}
		}


		/// <summary>
		/// -1 marks a failed call; ProcessName reuses "(Client)GetFile", so log entries from these
		/// methods differ only by ErrorID, here 4379.
		/// </summary>
		public virtual async Task<int> GetApplicazioniGruppo()
		{
			try
			{
				var t = await client.GetAsync($"{Prefix}{ApiUrl}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<int>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4379, ProcessName = "(Client)GetFile", ErrorMessage = ex.Message }.WriteLogEntry();
				return -1;
			}
		}

		/// <summary>
		/// Same request shape as GetFile, but Nome is placed in the query as given, without
		/// TranslateNullTokens.
		/// </summary>
		public virtual async Task<string> GetName(Guid id, string Nome, int Versione, int tipo)
		{
			try
			{
				var t = await client.GetAsync($"{Prefix}{ApiUrl}/{id}?Nome={Nome}&Versione={Versione}&tipo={tipo}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<string>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4380, ProcessName = "(Client)GetFile", ErrorMessage = ex.Message }.WriteLogEntry();
				// As in GetFile, null replaces the content on failure.
				return null;
			}
		}

		public virtual async Task<FtpSettings> GetFtpNameAdvanced()
		{
			try
			{
				var t = await client.GetAsync($"{Prefix}{ApiUrl}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				FtpSettings x = await t.Content.ReadAsAsync<FtpSettings>().ConfigureAwait(false);
				// A null body skips the credential step and is returned as null, the same value
				// the catch block returns.
				if (x != null)
				{
					// Each credential is replaced by the result of FtpManagement.FtpDownload with
					// false, and a null value stays null rather than being passed in.
					x.FtpUser = x.FtpUser == null ? null : FtpManagement.FtpDownload(x.FtpUser, false);
					x.FtpPassword = x.FtpPassword == null ? null : FtpManagement.FtpDownload(x.FtpPassword, false);
				}
				return x;
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4381, ProcessName = "velsaVex.GetFtpName", ErrorMessage = ex.Message }.WriteLogEntry();
				return null;
			}
		}

		/// <summary>
		/// The list is posted as a JSON array with the file name in the query; the server's Guid
		/// comes back, or Guid.Empty on failure.
		/// </summary>
		public virtual async Task<Guid> GetZipFile(List<String> Lista, String FileName)
		{
			try
			{
				var t = await client.PostAsync($"{Prefix}{ApiUrl}?fileName={FileName}", new StringContent(JsonConvert.SerializeObject(Lista, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json")).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<Guid>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4382, ProcessName = "(Client)GetFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return Guid.Empty;
		}

		/// <summary>
		/// The delete is issued as a GET carrying the name in NomeDocumento; the server's string is
		/// returned, or an empty string on failure.
		/// </summary>
		public virtual async Task<string> DeleteFile(String fileDaEliminare)
		{
			try
			{
				var t = await client.GetAsync($"{Prefix}{ApiUrl}?NomeDocumento={fileDaEliminare}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return (await t.Content.ReadAsAsync<string>().ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4383, ProcessName = "(Client)GetFile", ErrorMessage = ex.Message }.WriteLogEntry();
				return "";
			}
		}

		public async Task<List<Listino>> GetListini(Guid idBrand, Guid idWorkgroup, int Versione)
		{
			try
			{
				// The Versione argument is sent under the query key minIdAggiornamento.
				var t = await client.GetAsync($"{Prefix}{ApiUrl}?idBrand={idBrand}&idWorkgroup={idWorkgroup}&minIdAggiornamento={Versione}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<List<Listino>>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4384, ProcessName = "(Client)GetFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			// Failure yields an empty list rather than null, so callers can iterate the result
			// without a null check.
			return new List<Listino>();

		}

		public async Task<List<FileAggiornamento>> GetDatiAggiornamento(String CodeLingua)
		{
			try
			{
				// CodeLingua is appended as a path segment; null is returned on failure.
				var t = await client.GetAsync($"{Prefix}{ApiUrl}/" + CodeLingua).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<List<FileAggiornamento>>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4385, ProcessName = "(Client)GetFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return null;
		}

		public async Task<Guid> GetInformazioniAggiornamentoNew(String CodeLingua, String versioneChiamante = null)
		{
			try
			{
				String url = $"{Prefix}{ApiUrl}/" + CodeLingua;
				// The query part is added only for a non-empty versioneChiamante and is escaped,
				// so "1.2 beta" is sent as "1.2%20beta".
				if (!string.IsNullOrEmpty(versioneChiamante))
				{
					url += $"?versioneChiamante=" + Uri.EscapeDataString(versioneChiamante);
				}
				var t = await client.GetAsync(url).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<Guid>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4386, ProcessName = "(Client)GetFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return Guid.Empty;
		}

		/// <summary>
		/// ThreadInfo is the nested type brought in by the static using of ThreadManagerController;
		/// null is returned on failure.
		/// </summary>
		public async Task<ThreadInfo> GetThread(Guid Id)
		{
			try
			{
				var t = await client.GetAsync($"{Prefix}{ApiUrl}/{Id}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<ThreadInfo>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4391, ProcessName = "(Client)GetThread", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return null;
		}

		public async Task<Boolean> GetHashZipFile(String hash, String NomeFile, String NomeBrand)
		{
			try
			{
				// The hash is a path segment; NomeBrand passes through TranslateNullTokens but
				// NomeFile does not.
				var t = await client.GetAsync($"{Prefix}{ApiUrl}/{hash}?nomeFile={NomeFile}&nomeBrand={ControllerBase<TabellaBase>.TranslateNullTokens(NomeBrand, false)}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<Boolean>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4392, ProcessName = "(Client)GetHashZipFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			// When the call fails, the method returns true rather than false.
			return true;

		}


		public async Task<bool> GetHashZipFileVersioniSoftware(String hash, String NomeFile)
		{
			try
			{
				// The file name travels under the key mFile, not nomeFile as in GetHashZipFile;
				// failure again yields true.
				var t = await client.GetAsync($"{Prefix}{ApiUrl}/{hash}?mFile={NomeFile}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<bool>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4393, ProcessName = "(Client)GetHashZipFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return true;
		}

		public async Task<long> GetFtpFileSize(FileInformations fileInfo)
		{
			// fileSize stays 0 when the post or the read fails, so 0 is the failure value.
			long fileSize = 0;
			try
			{
				var t = await client.PostAsync($"{Prefix}{ApiUrl}/", new StringContent(JsonConvert.SerializeObject(fileInfo, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json")).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				fileSize = await t.Content.ReadAsAsync<long>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4393, ProcessName = "(Client)GetHashZipFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return fileSize;
		}

		public async Task<List<Brand>> GetListaBrands()
		{
			try
			{
				// The whole brand list is read in one response; null is returned on failure.
				var t = await client.GetAsync(string.Format($"{Prefix}{ApiUrl}")).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<List<Brand>>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4394, ProcessName = "(Client)GetHashZipFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return null;

		}

		public async Task<FileAggiornamento> GetListaAggiornamento(List<String> Brands)
		{
			try
			{
				// A list of brand names is posted and a single FileAggiornamento is read back; the
				// log entry reuses ErrorID 4385 from GetDatiAggiornamento.
				var t = await client.PostAsync(string.Format($"{Prefix}{ApiUrl}"), new StringContent(JsonConvert.SerializeObject(Brands, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json")).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<FileAggiornamento>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4385, ProcessName = "(Client)GetFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return null;

		}


		public async Task<Boolean> UploadFileToFTP(FileCategory cat, String LocalFile, String RemoteFile)
		{
			try
			{
				// The whole file is read into memory first; a missing or unreadable file is caught
				// here, logged as 4397, and false is returned.
				byte[] fileBytes = File.ReadAllBytes(LocalFile);
				return await UploadFileToFTP(cat, fileBytes, RemoteFile).ConfigureAwait(false);

			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4397, ProcessName = "(Client)UploadFileToFTP", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return false;
		}

		public async Task<Boolean> UploadFileToFTP(FileCategory cat, byte[] tmp, String RemoteFile)
		{
			try
			{
				// One FileInformations object is reused for every chunk; FileName, FileCategory
				// and TotalLength are set once, while Content and StartLength change per chunk.
				FileInformations fileInfo = new FileInformations();
				fileInfo.FileName = RemoteFile;
				fileInfo.FileCategory = cat;
				fileInfo.TotalLength = tmp.Length;
				// i advances only by l, the length of a chunk the server accepted; for 2,500,000
				// bytes the chunks start at 0, 1,000,000 and 2,000,000 with lengths 1,000,000,
				// 1,000,000 and 500,000, and the loop ends at 2,500,000.
				for (Int32 i = 0; i < tmp.Length;)
				{
					Int32 l = 0;
					Int32 cicli = 0;
					// Each chunk gets at most three attempts, and the slice and offset are rebuilt
					// on every attempt.
					while (l == 0 && cicli < 3)
					{
						fileInfo.Content = tmp.Skip(i).Take(1000_000).ToArray();
						fileInfo.StartLength = i;
						// The boolean from UploadFileToAzure is turned into the chunk length on
						// success and 0 on failure, which drives both the retry loop and the
						// offset.
						l = await UploadFileToAzure(fileInfo).ConfigureAwait(false) ? fileInfo.Content.Length : 0;
						cicli++;
					}
					// After three failed attempts the remote file is asked to be deleted with the
					// same fileInfo, then the thrown exception reaches the catch, which logs 4398
					// and returns false.
					if (l == 0 && cicli == 3)
					{
						await DeleteFtpFile(fileInfo).ConfigureAwait(false);
						throw new Exception();
					}
					i += l;
				}
				// An empty array never enters the loop, so no request is sent and true is
				// returned; a null array throws at tmp.Length and returns false.
				fileInfo = null;
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4398, ProcessName = "(Client)UploadFileToFTP", ErrorMessage = ex.Message }.WriteLogEntry();
				return false;
			}
			return true;
		}


		public async Task<Boolean> UploadFileToAzure(FileInformations fileInfo)
		{
			try
			{
				// Only the status code decides the result; the response body is never read.
				var t = await client.PostAsync($"{Prefix}{ApiUrl}/", new StringContent(JsonConvert.SerializeObject(fileInfo, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json")).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4397, ProcessName = "(Client)UploadFileToAzure", ErrorMessage = ex.Message }.WriteLogEntry();
				return false;
			}
			return true;
		}


		public async Task DeleteFtpFile(FileInformations fileInfo)
		{
			try
			{
				// The posted object still holds the last chunk in Content; errors are logged as
				// 4398 and swallowed, so UploadFileToFTP throws after this call whatever its
				// outcome.
				var t = await client.PostAsync($"{Prefix}{ApiUrl}/", new StringContent(JsonConvert.SerializeObject(fileInfo, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json")).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4398, ProcessName = "(Client)UploadFileToAzure", ErrorMessage = ex.Message }.WriteLogEntry();
			}
		}

		public async Task<string> GetJobLogContent(string logName)
		{
			try
			{
				// Only the bare name is sent, so "C:\logs\job42.txt" becomes JobLogName=job42;
				// failures are swallowed without a log entry and null is returned.
				var t = await client.GetAsync($"{Prefix}{ApiUrl}?JobLogName={Path.GetFileNameWithoutExtension(logName)}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<string>().ConfigureAwait(false);
			}
			catch (Exception)
			{
			}
			return null;
		}

		public async Task<bool> CreateTicketDetailForAttachment(string FileName, string TicketNumber)
		{
			try
			{
				// Failures are swallowed without logging and false is returned.
				var t = await client.GetAsync($"{Prefix}{ApiUrl}?fileName={FileName}&ticketNumber={TicketNumber}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<bool>().ConfigureAwait(false);
			}
			catch (Exception)
			{
			}
			return false;
		}
		public async Task<ApplicazioniDisponibili> GetApplicazioniDispnibiliGruppo()
		{
			try
			{
				// Failures are swallowed without logging and null is returned.
				var t = await client.GetAsync($"{Prefix}{ApiUrl}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<ApplicazioniDisponibili>().ConfigureAwait(false);
			}
			catch (Exception)
			{
			}
			return null;
		}
		public async Task WriteLogError(Log log)
		{
			try
			{
				// The Log object is posted as JSON; if that fails, the error is written locally
				// with ErrorID 5078 and nothing is returned to the caller.
				var t = await client.PostAsync($"{Prefix}{ApiUrl}/", new StringContent(JsonConvert.SerializeObject(log, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json")).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 5078, ProcessName = "velsaVex", ErrorMessage = ex.Message }.WriteLogEntry();
			}
		}

		public async Task<Guid> GetDescriptionFile(List<string> lingue)
		{
			try
			{
				// The language codes are posted as a JSON array; the log entry reuses ErrorID 4383
				// from DeleteFile.
				var t = await client.PostAsync($"{Prefix}{ApiUrl}", new StringContent(JsonConvert.SerializeObject(lingue, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json")).ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				return await t.Content.ReadAsAsync<Guid>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 4383, ProcessName = "GetDescriptionFile", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return Guid.Empty;
		}


		/// <summary>
		/// As async void, the call cannot be awaited and callers cannot learn when or whether it
		/// finished; every exception is swallowed inside and the response body is ignored.
		/// </summary>
		public async void ReloadPrefs()
		{
			try
			{
				var t = await client.GetAsync($"{Prefix}{ApiUrl}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
			}
			catch (Exception)
			{
			}
		}
		public virtual async Task<DateTime?> GetLastUpdateStats(Guid serverId)
		{
			try
			{
				var t = await client.GetAsync($"{Prefix}{ApiUrl}/{serverId}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				// The body is read as a non-nullable DateTime and widened to DateTime?, so null
				// means only that the call failed.
				return await t.Content.ReadAsAsync<DateTime>().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 5951, ProcessName = "(Client)GetLastUpdateStats", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return default(DateTime?);
		}
		public virtual async Task<bool> UpdateStats(string filename)
		{
			try
			{
				var t = await client.GetAsync($"{Prefix}{ApiUrl}?filename={ControllerBase<TabellaBase>.TranslateNullTokens(filename, false)}").ConfigureAwait(false);
				t.EnsureSuccessStatusCode();
				// The Boolean body is read and discarded, so true means the request succeeded and
				// the body parsed, whatever value the server sent; failures log 5952 under the
				// GetLastUpdateStats process name.
				await t.Content.ReadAsAsync<Boolean>().ConfigureAwait(false);
				return true;
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 5952, ProcessName = "(Client)GetLastUpdateStats", ErrorMessage = ex.Message }.WriteLogEntry();
			}
			return false;
		}
	}
}
