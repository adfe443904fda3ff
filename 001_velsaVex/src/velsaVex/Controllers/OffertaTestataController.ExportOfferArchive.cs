/*
 * Private helpers of the offer controller: one builds a zip from a source folder plus attachment
 * files, one creates a navigation record scoped by access level, and one splits a "Proprieta_"
 * column name into a prefix and a property id. The archive method first collects (file, entry)
 * pairs from named attachment files and from attachments downloaded into a per-offer temporary
 * folder. It then hands the whole list to ZipUtils.ZipContents in one call, calls
 * CheckThreadCancelled before and after zipping, and finally removes the temporary folder.
 */
using System;
using velsaVex.Models;
using velsaVex.Enums;
using velsaVex.DAL;
using velsaVex.Helper;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using iQuoteResources;
using System.Data.Entity;

namespace velsaVex.Controllers
{
	public partial class OffertaTestataController : ControllerBase<OffertaTestata>
	{
		#region Private Methods
		private bool ExportOfferArchive(Guid idOfferta, string sourcePath, string zipPath, bool includeAttachment, bool includeAttachmentFolder, List<string> CAueFileNames, Guid? threadId, double remainingTime)
		{
			try
			{
				var lst = new List<(string filePath, string entry)>();
				// Half of remainingTime is passed to each of the two CheckThreadCancelled calls;
				// for example, 60 becomes 30 per call.
				double aliquote = remainingTime / 2;

				// Temporary download folder under LibPath/tmp_zip/<idOfferta>, deleted once the
				// zip is written.
				var directory = Path.Combine(IQuoteContext.LibPath, "tmp_zip", idOfferta.ToString());

				// Create Attachment List in object file
				if (includeAttachment)
				{
					if (CAueFileNames != null)
					{
						foreach (var p in CAueFileNames)
						{
							// Names not found under LibPath are skipped silently; for example,
							// "a/b/x.pdf" is stored under entry "Attachment_FolderPath\a\b".
							if (System.IO.File.Exists(Path.Combine(IQuoteContext.LibPath, p)))
							{
								string fullPath = Path.Combine(IQuoteContext.LibPath, p);
								lst.Add((filePath: fullPath, Path.Combine("Attachment_FolderPath", Path.GetDirectoryName(p))));
							}
						}
					}
				}

				if (includeAttachmentFolder)
				{
					if (!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}

					// Loads the attachments of every offer whose MasterId equals idOfferta,
					// together with each attachment's offer and folder.
					var allAttachments = db.OfferteTestata
												.Include(o => o.Allegati)
												.Include(o => o.Allegati.Select(a => a.Offerta))
												.Include(o => o.Allegati.Select(a => a.OffertaAllegatoFolder))
												.Where(o => o.MasterId == idOfferta);

					foreach (var a in allAttachments.SelectMany(o => o.Allegati))
					{
                        FileInformations fileInfos = new FileInformations()
                        {
                            FileName = a.RelativeFileName,
                            FileCategory = FileCategory.Attachments,
                        };

                        using (MediaController mediaController = new MediaController())
                        {
                            bool result = mediaController.DownloadFile(
                                fileInfos,
                                Path.Combine(directory, a.Offerta.Id.ToString(), a.Filename), db?.CurrentTenant?.Descrizione
                            );
                        }

                    }

					if (Directory.Exists(directory))
					{
						// The entry is "Attachments" combined with the name of the folder that
						// directly contains the file.
						Directory.GetFiles(directory).ToList().ForEach(f =>
						{
							lst.Add((filePath: f, entry: Path.Combine("Attachments", Path.GetFileName(Path.GetDirectoryName(f)))));
						});
					}
				}

				bool timeoutError = ThreadManagerController.CheckThreadCancelled(threadId, aliquote);

				ZipUtils.ZipContents(sourcePath, zipPath, lst);

				timeoutError = ThreadManagerController.CheckThreadCancelled(threadId, aliquote);

				// Delete the tmp folder to save disk space
				try
				{
					// Recursive delete; a failure here is ignored, so a written zip still returns
					// true.
					Directory.Delete(directory, true);
				}
				catch { }

			}
			catch (Exception exc)
			{
				// Any exception in building the archive is logged with error 3008, and the method
				// returns false.
				new DataExchange.DataExchangeWriteLog() { ErrorID = 3008, ErrorMessage = exc.Message }.WriteLogAsync();
				return false;
			}
			return true;
		}

		private void ApplyNavigationScope(Guid idScheda, Guid idNavigazione, Guid idWorkgroup, Guid idUser, AccessScope accessScope, Guid? idAnagrafica)
		{
			NavigazioneController navigazioneController = new NavigazioneController(db);

			// An unlisted scope creates nothing. Global passes neither workgroup nor user,
			// Workgroup passes only the workgroup, and User passes both.
			switch (accessScope)
			{
				default:
					break;
				case AccessScope.Global:
					navigazioneController.GetOrCreateNavigazione(idNavigazione, default(Guid?), default(Guid?), idScheda, idAnagrafica);
					break;
				case AccessScope.Workgroup:
					navigazioneController.GetOrCreateNavigazione(idNavigazione, new Guid?(idWorkgroup), default(Guid?), idScheda, idAnagrafica);
					break;
				case AccessScope.User:
					navigazioneController.GetOrCreateNavigazione(idNavigazione, new Guid?(idWorkgroup), new Guid?(idUser), idScheda, idAnagrafica);
					break;
			}
		}

		/// <summary>
		/// For example, "Proprieta_12_&lt;guid&gt;" gives prefix "Proprieta_12" and the parsed
		/// guid; any failure leaves prefix null and the id Guid.Empty.
		/// </summary>
		public static bool TryParseColumnFieldName(string columnFieldName, out string prefix, out Guid proprietaId)
		{
			prefix = null;
			proprietaId = Guid.Empty;

			if (string.IsNullOrEmpty(columnFieldName) || !columnFieldName.StartsWith("Proprieta_"))
			{
				return false;
			}

			try
			{
				int lastUnderscore = columnFieldName.LastIndexOf('_');
				if (lastUnderscore < 0)
				{
					return false;
				}

				// Estraggo GUID (string a partire da dopo l'ultimo '_')
				if (!Guid.TryParseExact(columnFieldName.Substring(lastUnderscore + 1), "D", out proprietaId))
				{
					return false;
				}

				// Estraggo prefisso numerico (tra il primo '_' e l'ultimo '_')
				int firstUnderscore = columnFieldName.IndexOf('_');
				// With a single underscore, as in "Proprieta_<guid>", the length is -1, so
				// Substring throws and the catch returns false.
				string numericPart = columnFieldName.Substring(firstUnderscore + 1, lastUnderscore - firstUnderscore - 1);
				prefix = "Proprieta_" + numericPart;
				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion
	}
}
