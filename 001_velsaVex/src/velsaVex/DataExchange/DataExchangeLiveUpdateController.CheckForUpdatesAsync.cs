using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Clients;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{
  public partial class DataExchangeLiveUpdateController : DataExchangeBaseController
	{
    /// <summary>
    /// Returns null when the archive download yields no manifest path or any step throws; an empty
    /// list means nothing is left to fetch.
    /// </summary>
    public async Task<List<FileAggiornamento>> CheckForUpdatesAsync(string ServerName, GenericClient cgen, IQuoteContext db, bool bAll, FolderType Type)
    {
      List<FileAggiornamento> ret = new List<FileAggiornamento>();

			try
			{
				bool Download = true;
				string hash = "";
				string ZipFile = IQuoteContext.LibPath + string.Format(@"iQuote.Gui.{0}.zip", ServerName);
				string HashFile = IQuoteContext.LibPath + string.Format(@"iQuote.Gui.{0}.zip.hash", ServerName);

				if (File.Exists(ZipFile))
				{
					try
					{
						//prima di chiedere il Dell'hash devo verificare lo .zip
						//verificare l'HASH dello zip (se differenti da quello scaricato comunno riscaricarlo)			
						using (var md5 = MD5.Create())
						{
							using (var stream = File.OpenRead(ZipFile))
							{
								hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
							}
						}
					}
					catch (Exception ex)
					{
						new DataExchangeWriteLog() { ProcessName = "DataExchangeLiveUpdateController", RowNumber = 7334, ErrorMessage = ex.Message }.WriteLog();
					}

					// If hashing failed, the empty hash is still sent, and the server's answer
					// decides whether to download.
					Download = await cgen.GetHashZipFile(hash, Path.GetFileNameWithoutExtension(ZipFile), "");
				}

				if (Download)
				{
					var controller = new DataExchangeDownloadFilesController();
					HashFile = await controller.DownloadFile(Path.GetFileName(ZipFile), null, db);
					if (string.IsNullOrEmpty(HashFile))
						return null;
				}
				else
				{
					// The archive is only extracted when the manifest is missing next to it.
					if (!File.Exists(HashFile))
						ZipUtils.UnZip(ZipFile);
				}
				if (HashFile != null)
				{
					Dictionary<string, string> dictRemote = new Dictionary<string, string>();
					try
					{
						// Manifest lines are tab separated: the key is field 0, and the value is
						// field 2 or, when bAll is set, field 1. A repeated key or a short line
						// throws, and the catch returns null.
						if (!bAll)
							dictRemote = File.ReadLines(HashFile).
							Select(line => line.Split(new char[] { '\t' }))
							.ToDictionary(p => p[0], p => p[2].Replace("/", "\\"));
						else
							dictRemote = File.ReadLines(HashFile).
							Select(line => line.Split(new char[] { '\t' }))
							.ToDictionary(p => p[0], p => p[1].Replace("/", "\\"));
					}
					catch (Exception ex) { return null; }

					var dictLocal = GetFileHashes(Type, bAll);
					Dictionary<string, string> dictToScarica = new Dictionary<string, string>();

					// Remote entries whose key and value pair has no equal local pair, as judged
					// by DictComparer, are the ones still to be fetched.
					dictToScarica = dictRemote.Except(dictLocal, new DictComparer()).ToDictionary(p => p.Key, p => p.Value);

					string dimension = "";
					if (dictToScarica.Count > 0)
					{
						FileAggiornamento updater = new FileAggiornamento() { Tipo = TipoFileAggiornamento.File, Descrizione = "iQuote.Gui" };
						foreach (var key in dictToScarica.Keys)
						{
							var file = new FileAggiornamento() { NomeFile = key, Descrizione = key, Tipo = TipoFileAggiornamento.File };
							dictToScarica.TryGetValue(key, out dimension);
							// The size is read from the last tab separated field of the stored
							// value; a value that is not a number gives a size of 0.
							long size;
							if (dimension != null)
								file.dimensione = long.TryParse(dimension.Split(new char[] { '\t' }).Last(), out size) ? size : 0;
							else
								file.dimensione = 0;
							updater.dimensione += file.dimensione;
							updater.ElementiDaScaricare.Add(file);
						}
						ret.Add(updater);
					}
					//metto una scrittura nuova Hash su locale per i file servizi(per non riscaricarli ogni volta quando non ci sono variazioni)
					//necessario solo nel caso di BackOffice quando devo copiare i files  dei servizi in remoto
					if (Type == FolderType.Local)
					{
						string ZipFileLoc = Path.Combine(IQuoteContext.LibPath, "iQuote.Gui", "iQuote.Gui.Server");
						// The marker copy is made only when nothing remains to be fetched and no
						// marker already exists.
						if (dictToScarica.Count == 0)
						{
							if (!File.Exists(ZipFileLoc))
							{
								try
								{
									File.Copy(Path.Combine(IQuoteContext.LibPath, "iQuote.Gui", "iQuote.Gui.txt"), ZipFileLoc, true);
								}
								catch (Exception ex) { }
							}
						}
					}
				}
				HashFile = null;
				ZipFile = null;
			}
			catch (Exception ex)
			{
				return null;
			}
			return ret;
		}
	}
}
