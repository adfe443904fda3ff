/*
 * Builds the list of installer updates a client may download and starts background file checks for
 * a tenant. AddCadUpdates and AddRevitUpdates turn a fixed set of years and release suffixes into
 * candidate setup names. They hand each one to AddUpdateFile, which keeps it only if a latest
 * version resolves, the license bitmask covers its software type and a hash-table entry exists.
 * AddCommonFiles then attaches any shared archives that entry requires. StartCheckThread queues
 * CheckFile or CheckFileForGalrotroStation on a ThreadManagerController, and those methods run the
 * synchronous scan on the thread pool.
 */
using DevExpress.Xpo;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange    {
	public partial class DataExchangeLiveUpdateController : DataExchangeBaseController    {

		private void AddCadUpdates(ref List<FileAggiornamento> archivioFile, int clientLicenses, PreferenzeUtente preferences, string tenant, List<FileHashTable> ListaFileHashTable, List<Aggiornamenti> UpdateFolder, int idSoftware)    {
			int i = 0;
			string s = "";
			try    {
				// Version.Parse throws on a malformed preference value and the catch logs it with
				// RowNumber 0; Revision is -1 when the value has fewer than four parts, e.g.
				// "25.2" gives major 25 and revision -1.
				int versioneLocale = Version.Parse(preferences.Valore).Major;
				int revisioneLocale = Version.Parse(preferences.Valore).Revision;

				int[] arr =	{ 2023, 2024, 2025, 2026, 2027 };
				foreach (int item in arr)    {
					AddUpdateFile(ref archivioFile, clientLicenses, preferences, tenant, ListaFileHashTable, idSoftware, versioneLocale, revisioneLocale
						, "exeiQuoteCADSetup" + $"{item}" + "x64.exe"
						, "exeiQuoteCADSetup" + $"{item}" + "x64.exe"
						, TipoFileAggiornamento.SoftwareCAD, Enums.TipoSoftware.Cad_App, ref s);
					// i keeps counting across both loops, so a logged RowNumber is how many
					// AddUpdateFile calls finished before the failure, from 0 up to 30.
					i++;
				}


				int[] arrOEM =	{ 2023, 2024, 2025, 2026, 2027 };
				string[] nomeFile =	{ "24.2.0.1", "25.2.0.4", "25.2.0.5", "25.2.0.6", "25.2.0.7" };
				foreach (int item in arrOEM)    {
					foreach (string item2 in nomeFile)    {

						AddUpdateFile(ref archivioFile, clientLicenses, preferences, tenant, ListaFileHashTable, idSoftware, versioneLocale, revisioneLocale
											, $"exeiQuoteCADSetup{item}x64_" + item2 + ".exe"
											, $"exeiQuoteCADSetup{item}x64_" + item2 + ".exe"
											, TipoFileAggiornamento.SoftwareCAD_OEM, Enums.TipoSoftware.Cad_OEM, ref s);
						i++;
					}
				}
			}
			catch (Exception ex)    {
				new DataExchangeWriteLog() {
					// s holds the last relative path that AddUpdateFile matched, which may be an
					// earlier file than the one that failed.
					ErrorID = 4371,
					ProcessName = "CalcolaApplicativiOEM - " + s,
					RowNumber = i,
					ErrorMessage = ex.Message
				}.WriteLogEntry();
			}
		}

		private void AddRevitUpdates(ref List<FileAggiornamento> archivioFile, int clientLicenses, PreferenzeUtente preferences, string tenant, List<FileHashTable> ListaFileHashTable, List<Aggiornamenti> UpdateFolder, int idSoftware)    {
			int i = 0;
			string s = "";
			try    {
				int versioneLocale = Version.Parse(preferences.Valore).Major;
				int revisioneLocale = Version.Parse(preferences.Valore).Revision;

				int[] arr =	{ 2023, 2024, 2025, 2026, 2027 };
				foreach (int item in arr)    {
					// The name passed for the compatibility check is the CAD setup name for the
					// same year, not the Revit one.
					AddUpdateFile(ref archivioFile, clientLicenses, preferences, tenant, ListaFileHashTable, idSoftware, versioneLocale, revisioneLocale
						, $"exeiQuoteRevitSetupRelease{item}.exe"
						, "exeiQuoteCADSetup" + $"{item}" + "x64.exe"
						, TipoFileAggiornamento.SoftwareRevit, Enums.TipoSoftware.Revit, ref s);
					i++;
				}
			}
			catch (Exception ex)    {
				new DataExchangeWriteLog() {
					ErrorID = 4372,
					ProcessName = "CalcolaApplicativiRevit - " + s,
					RowNumber = i,
					ErrorMessage = ex.Message
				}.WriteLogEntry();
			}
		}

		private void AddUpdateFile(ref List<FileAggiornamento> archivioFile, int clientLicenses, PreferenzeUtente preferences, string tenant, List<FileHashTable> ListaFileHashTable, int idSoftware, int versioneLocale, int revisioneLocale, string hashInfoFileName, string fileName, TipoFileAggiornamento tipoFile, Enums.TipoSoftware tipoLicenzaSoftware, ref string s)    {
			// The FileAggiornamento is built in every case but reaches archivioFile only when all
			// three checks below pass.
			string hashInfo = GetLastVersion(hashInfoFileName, versioneLocale, revisioneLocale);
			FileAggiornamento FA = new FileAggiornamento() {
				NomeFile = hashInfo,
				Versione = preferences.Valore,
				Tipo = tipoFile,
				Selezionato = true,
				Scaricato = false
			};

			// The bitmask test needs every bit of the software type to be set in the licenses:
			// with clientLicenses 6, a type worth 2 passes (6 & 2 = 2) while a type worth 1 fails
			// (6 & 1 = 0).
			if (!String.IsNullOrWhiteSpace(hashInfo) && (clientLicenses & (int)tipoLicenzaSoftware) == (int)tipoLicenzaSoftware
				&& HasCompatibleVersion(tipoLicenzaSoftware, idSoftware, fileName))    {
				FA.Descrizione = FA.LoadFileContent(tenant);
				// s is assigned before the lookup, so it is updated even when the entry is missing
				// and the method returns early.
				s = FA.NomeFile + ResourceStrings.StringTable.GetParameterName(948300);
				string relativePath = s;
				velsaVex.Models.FileHashTable ele = ListaFileHashTable.FirstOrDefault(s1 => s1.LiveUpdateRelativePath == relativePath);
				// A candidate with no hash-table entry is dropped silently, with no log.
				if (ele == null)    {
					return;
				}
				FA.Hash.Add(ele.FileHash);

				AddCommonFiles(FA, relativePath, ListaFileHashTable);

				archivioFile.Add(FA);

			}

		}

		/// <summary>
		/// The same list instance is returned for null input or when the preference major is at
		/// least MaxQueueSize; otherwise a new list without entries of tipoFile is returned,
		/// including when the preference is blank or does not parse.
		/// </summary>
		private static List<FileAggiornamento> FilterUpdatesByType(List<FileAggiornamento> archivioFile, string preferences, TipoFileAggiornamento tipoFile)
		{
			TipoFileAggiornamento TipoGalrotro = new TipoFileAggiornamento();
			TipoGalrotro = tipoFile;
			if (archivioFile == null)    {
				return archivioFile;
			}
			if (!String.IsNullOrWhiteSpace(preferences) && System.Version.TryParse(preferences, out Version versione))    {
				if (versione.Major >= MaxQueueSize)    {
					return archivioFile;
				}
				else    {
					return archivioFile.Where(s => s.Tipo != TipoGalrotro).ToList();
				}
			}
			else    {
				return archivioFile.Where(s => s.Tipo != TipoGalrotro).ToList();
			}

		}


		private void AddCommonFiles(FileAggiornamento FA, string relativePath, List<FileHashTable> ListaFileHashTable)    {
			try    {
				// The same entry that AddUpdateFile matched is looked up again here by relative
				// path.
				FileHashTable currentHash = ListaFileHashTable.FirstOrDefault(file => file.LiveUpdateRelativePath == relativePath);
				if (currentHash == null || String.IsNullOrWhiteSpace(currentHash.CommonFilesRequired))    {
					return;
				}

				// Entries are separated by ';' and blanks are skipped, so "a.7z;;b.7z" adds two
				// archives.
				string[] filesRequired = currentHash.CommonFilesRequired.Split(';');

				for (int i = 0; i < filesRequired.Length; i++)    {
					string filesRequiredItem = filesRequired[i];
					if (String.IsNullOrWhiteSpace(filesRequiredItem))    {
						continue;
					}
					FA.ArchiviComuniRichiesti.Add(new ArchivioComune() {
						NomeFile = filesRequiredItem,
						Hash = ListaFileHashTable.FirstOrDefault(file => file.LiveUpdateRelativePath == filesRequiredItem)?.FileHash
					});
				}

			}
			catch (Exception ex)    {
				// This log carries no ErrorID, and FA keeps any archives added before the
				// exception.
				new DataExchangeWriteLog() {
					ProcessName = "CalcolaFilesALV",
					ErrorMessage = ex.Message,
				}.WriteLogEntry();
			}
		}

		private int GetApplicationMask(List<LicenseUser> licenses)    {

			int licenseApp = 0; 
			// ORs every license's application type into one mask; an empty list yields 0.
			licenses.ForEach(lic => licenseApp |= (int)lic.TipoApplicazione);

			return licenseApp;

		}

		/// <summary>
		/// Avvia il thread di verifica dei file per il tenant
		/// </summary>
		/// <returns>id del thread avviato</returns>
		internal Guid StartCheckThread(string TenantDescription, bool forTenantGalrotroStation, bool forceFullCheck)    {
			IQuoteContext Context = new IQuoteContext(false);
			var User = FindActiveLoginUser(Context, TenantDescription);
			ThreadManagerController tmc = new ThreadManagerController(Context.CurrentTenant?.Descrizione);
			Guid idThread;
			// These enum names match CheckFileForGalrotroStation and CheckFile. Each object array
			// lines up with that method's parameters after IdThread, so renaming a method or
			// reordering its parameters must be mirrored here.
			if (forTenantGalrotroStation)    {
				// The station check passes only the user, so forceFullCheck takes no part in that
				// path.
				idThread = tmc.StartBackgroundMethod(Context.CurrentTenant?.Descrizione, ThreadManagerController.ThreadInfo.ThreadMethods.CheckFileForGalrotroStation.ToString(), this, new object[] { User });
			}
			else    {
				idThread = tmc.StartBackgroundMethod(Context.CurrentTenant?.Descrizione, ThreadManagerController.ThreadInfo.ThreadMethods.CheckFile.ToString(), this, new object[] { User, forceFullCheck });
			}
			return idThread;
		}


		async internal Task CheckFile(Guid? IdThread, LoginUser User, bool forceFullCheck)    {
			// The returned FileAggiornamento is discarded; only completion of the scan matters to
			// the thread manager.
			_ = await ProcessFileAsync(IdThread, forceFullCheck);
		}


		async private Task<FileAggiornamento> ProcessFileAsync(Guid? IdThread, bool forceFullCheck, double percentuale = 100)    {
			// Task.Run moves the synchronous CheckFilesLocale onto the thread pool so the awaiting
			// caller does not block.
			var remoteResult = await Task.Run(() => CheckFilesLocale(IdThread, forceFullCheck, percentuale)); ;

			return remoteResult;
		}

		async internal Task CheckFileForGalrotroStation(Guid? IdThread, LoginUser User)    {
			_ = await LoadFileAsync(IdThread);
		}

		async private Task<FileAggiornamento> LoadFileAsync(Guid? IdThread, double percentuale = 100)    {
			var remoteResult = await Task.Run(() => CheckFilesLocaleForGalrotroStation(IdThread, percentuale)); ;

			return remoteResult;
		}



		async private Task<List<FileAggiornamento>> ScanFolderAsync(string Url, Clients.GenericClient genericClient,
														FolderType fileType, bool forceFullCheck, IQuoteContext Context)    {

			// Only Context and forceFullCheck reach the blob-storage check.
			var remoteResult = await Task.Run(() => CheckFilesOnBlobStorage(Context, forceFullCheck));

			return remoteResult;
		}

		#region H - Verifica Librerie actualRevit

		private List<string> GetLibraryFiles(velsaVex.Models.Brand ObjectBrand)    {
			string libPath = IQuoteContext.LibPath;
			List<string> files = new List<string>();
			// LibraryFolder uses '/' separators, which are turned into '\' before combining under
			// each of the four roots.
			string folder = System.IO.Path.Combine(libPath, "Application", ObjectBrand.LibraryFolder.Replace('/', '\\'));
			if (System.IO.Directory.Exists(folder))    {
				foreach (string CAD in System.IO.Directory.GetFiles(folder, "*", System.IO.SearchOption.AllDirectories).ToList())    {
					// Stripping libPath plus one separator makes paths relative, e.g. libPath
					// "D:\Lib" and file "D:\Lib\Carrier\X\a.rfa" give "Carrier\X\a.rfa"; roots
					// that do not exist add nothing.
					files.Add(CAD.Substring(libPath.Length + 1));
				}
			}

			folder = System.IO.Path.Combine(libPath, "Carrier", ObjectBrand.LibraryFolder.Replace('/', '\\'));
			if (System.IO.Directory.Exists(folder))    {
				foreach (string CAD in System.IO.Directory.GetFiles(folder, "*", System.IO.SearchOption.AllDirectories).ToList())    {
					files.Add(CAD.Substring(libPath.Length + 1));
				}
			}
			folder = System.IO.Path.Combine(libPath, "Central", ObjectBrand.LibraryFolder.Replace('/', '\\'));
			if (System.IO.Directory.Exists(folder))    {
				foreach (string CAD in System.IO.Directory.GetFiles(folder, "*", System.IO.SearchOption.AllDirectories).ToList())    {
					files.Add(CAD.Substring(libPath.Length + 1));
				}
			}
			folder = System.IO.Path.Combine(libPath, "complex", ObjectBrand.LibraryFolder.Replace('/', '\\'));
			if (System.IO.Directory.Exists(folder))    {
				foreach (string CAD in System.IO.Directory.GetFiles(folder, "*", System.IO.SearchOption.AllDirectories).ToList())    {
					files.Add(CAD.Substring(libPath.Length + 1));
				}
			}

			return files;
		}

		private Dictionary<string, string> GetFileHashes(FolderType fileType, bool forceFullCheck)    {
			// The scanned folder is LibPath joined with the enum name; a missing folder yields an
			// empty dictionary.
			System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(System.IO.Path.Combine(IQuoteContext.LibPath, fileType.ToString()));

			//Elenco di file ricorsivo
			IEnumerable<System.IO.FileInfo> files = info.Exists
				? info.EnumerateFiles(fileType == FolderType.Local ? "*" : "*.7z", System.IO.SearchOption.AllDirectories)
				: new List<System.IO.FileInfo>().AsEnumerable();

			Dictionary<string, string> dict = new Dictionary<string, string>();

			/** Calcolo Hash file*/
			if (forceFullCheck)    {
				string hashFile = "";
				// One MD5 instance is reused across files, which works because files are hashed
				// one after another.
				using (var md5 = System.Security.Cryptography.MD5.Create())    {
					foreach (var file in files)    {
						try    {
							using (var stream = File.OpenRead(file.FullName))    {
								hashFile = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
							}
							// Each value is the upper-case hex MD5 without dashes, a tab, and the
							// size in bytes; the key is relative to LibPath with trailing
							// separators trimmed first.
							dict.Add(file.FullName.Substring(IQuoteContext.LibPath.TrimEnd('\\', '/').Length + 1), $"{hashFile}\t{file.Length}");
						}
						catch (Exception)    {

						}
					}
				}
			}
			else    {
				string localdirectoryName = (info.Parent.FullName + @"\");
				foreach (var file in files)    {
					// Without a full check no hash is computed, so a 1024-byte file gets the value
					// "\t1024"; keys here are upper-cased, unlike the full-check branch.
					dict.Add(file.FullName.Replace(localdirectoryName, "").ToUpper(), $"{ ""}\t{file.Length}");
				}
			}

			return dict;
		}

		#endregion

	}

}
