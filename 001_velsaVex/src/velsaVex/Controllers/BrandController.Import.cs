/*
 * Runs brand library imports as tracked background jobs and packs brand library folders into an
 * archive. Each import registers an activity key with ThreadManagerController before its work,
 * reports success or failure through CompleteThread, and unregisters the key in a finally block so
 * the key is released on every exit path. Standard imports read an XML exchange file and pass it
 * to ImportToTable. Custom imports hand off to DataExchangeBaseController and then link the
 * brand's Listino rows to a tenant and workgroup. Export gathers one folder per requested
 * category, staging cloud-hosted folders in a temporary directory, and passes the list to
 * ZipUtils.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Http;
using System.Data.Entity;
using System.Net.Http;
using System.Threading;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.DataExchange;
using System.Linq;
using velsaVex.Helper;
using System.Net.Http.Headers;
using System.IO.Compression;
using velsaVex.Enums;
using ArticleImport;

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {

        internal void ImportBrandInternal(Guid? ThreadId, string tenantName, string FileName, string Password, Guid WorkgroupId, string Operation)
        {
            // Declared outside the try so the finally block can unregister it; it stays null if a
            // failure happens before the brand is resolved.
            string ActivityLogPath = null;

            try
            {
                bool RequestResult;
                bool UsePassword = false;

                // Progress moves to 5 before the file is read and to 10 after, so the caller can
                // see which stage was reached.
                RequestResult = ThreadManagerController.IncrementMainProgress(ThreadId, 5);

                if (Password == iQuoteCommon.ConstantValues.INTERNALPASSWORD)
                {
                    // Senza Password, viene costruita dalla DataExchange
                    Password = null;
                }

                // Only a non-empty password turns on protected reading, so the internal sentinel,
                // cleared above, gives an unprotected read.
                if (!String.IsNullOrEmpty(Password))
                {
                    UsePassword = true;
                }

                // The name is resolved under the library root, e.g. "brand.xml" becomes
                // LibPath\brand.xml, and this full path is also what ImportToTable receives.
                FileName = String.Format(IQuoteContext.LibPath + @"\{0}", FileName);

                DataExchange.DataExchange InternalExchange = new DataExchange.DataExchange();
                InternalExchange.ReadXmlPartial(FileName, UsePassword, Password);

                RequestResult = ThreadManagerController.IncrementMainProgress(ThreadId, 10);

                // Starts from a brand with no parent description, meaning a top-level entry.
                var root = InternalExchange.Brands.Lista.Where(x=> String.IsNullOrWhiteSpace(x.Parent?.Descrizione)).FirstOrDefault();

                // Descends through the first child at each level until a brand with no children is
                // reached; e.g. A (no parent), B (parent A), C (parent B) ends at C.
                while (root != null)
                {
                    var child = InternalExchange.Brands.Lista.Where(x => x.Parent?.Descrizione == root.Descrizione).FirstOrDefault();

                    if (child != null)
                        root = child;
                    else 
                        break;

                } 

                // Falls back to the first listed brand when no top-level entry exists; with an
                // empty list Brand is null and the activity key stays null.
                Brand Brand = root ?? InternalExchange.Brands.Lista.FirstOrDefault();

                ActivityLogPath = Brand?.Descrizione;

                // Without a thread id the import is registered under Guid.Empty.
                ThreadManagerController.RegisterBrandImport(ActivityLogPath, ThreadId ?? Guid.Empty);

                // ImportToTable's boolean result alone decides whether the thread is completed as
                // successful.
                if (ImportToTable(tenantName, InternalExchange, FileName, Password, ThreadId ?? Guid.Empty, WorkgroupId, Operation))
                {
                    ThreadManagerController.CompleteThread(ThreadId, true);
                }
                else
                {
                    ThreadManagerController.CompleteThread(ThreadId, false);
                }

                return;
            }
            catch (System.Threading.ThreadAbortException )
            {
                // A thread abort is logged as a user interruption and the thread is marked failed
                // instead of letting the abort propagate.
                new DataExchangeWriteLog() { ErrorID = 3010, ErrorMessage = String.Format("Utente Interrotto Operazione ({0})", ThreadManagerController.ThreadInfo.ThreadMethods.ImportBrandInternal.ToString()) }.WriteLogEntry();
                ThreadManagerController.CompleteThread(ThreadId, false);
                return;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3010, ErrorMessage = ex.Message }.WriteLogEntry();
                ThreadManagerController.CompleteThread(ThreadId, false);
                return;
            }
            finally
            {
                ThreadManagerController.UnregisterBrandImport(ActivityLogPath);
            }
        }

        internal void ImportCustomBrandInternal(Guid? ThreadId, string tenantName, string zipFileName, string libraryLabel, Guid WorkgroupId )
        {
            // The key combines tenant and label in upper case, e.g. tenant "north" and label
            // "doors" give "NORTH>DOORS", or "CLIENTE>DOORS" when the tenant is null;
            // LinkBrandListinos later looks the brand up by this same text.
            string origin = tenantName?.ToUpper() ?? "CLIENTE";
            string ActivityLogPath = $"{origin}>{libraryLabel.ToUpper()}";

            try
            {
                ThreadManagerController.RegisterBrandImport(ActivityLogPath, ThreadId ?? Guid.Empty);

                DataExchangeBaseController Controller = new DataExchangeBaseController();

                Controller.InternalImportCustomBrand(ThreadId, tenantName, libraryLabel, zipFileName);

                // Linking runs only after the custom import has finished, because it searches the
                // database for the brand the import created.
                LinkBrandListinos(tenantName, ActivityLogPath, WorkgroupId, ThreadId);

                ThreadManagerController.CompleteThread(ThreadId, true);

                return;
            }
            catch (System.Threading.ThreadAbortException)
            {
                new DataExchangeWriteLog() { ErrorID = 3010, ErrorMessage = String.Format("Utente Interrotto Operazione ({0})", ThreadManagerController.ThreadInfo.ThreadMethods.ImportCustomBrandInternal.ToString()) }.WriteLogEntry();
                // The completion message is the thread's log file text when one exists, otherwise
                // null.
                ThreadManagerController.CompleteThread(ThreadId, ReadThreadMessage(ThreadId));
                return;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3010, ErrorMessage = ex.Message }.WriteLogEntry();
                // Here the exception message is used when no thread log file is found.
                ThreadManagerController.CompleteThread(ThreadId, ReadThreadMessage(ThreadId, ex.Message));
                return;
            }
            finally
            {
                ThreadManagerController.UnregisterBrandImport(ActivityLogPath);
            }
        }

        /// <summary>
        /// Gives the tenant access to each Listino of the custom brand, then links the workgroup to
        /// that access, creating only the records that are missing so repeated runs add nothing
        /// new.
        /// </summary>
        private void LinkBrandListinos( string tenantName, string ActivityLogPath, Guid workgroupId, Guid? ThreadId)
        {
            // An empty workgroup id means there is nothing to link.
            if (workgroupId == Guid.Empty)
                return;

            try
            {
                IQuoteContext AlternateDB = new IQuoteContext(ThreadId);

                // The custom brand is found by its description matching the activity key, ignoring
                // case.
                Brand Brand = AlternateDB.Brands.FirstOrDefault(x => x.Descrizione.Equals(ActivityLogPath, StringComparison.OrdinalIgnoreCase));

                // Non-custom brands with a matching description are left untouched.
                if (Brand == null || Brand.Tipo != TipoBrand.Custom)
                    return;

                Tenant Tenant = AlternateDB.Tenants.FirstOrDefault(x => x.Descrizione.Equals(tenantName, StringComparison.OrdinalIgnoreCase));

                Workgroup Workgroup = AlternateDB.Workgroups.FirstOrDefault(x => x.Id == workgroupId);

                if (Tenant == null || Workgroup == null)
                    return;

                TenantListinoController TecnicaController = new TenantListinoController(db.CurrentTenant?.Descrizione);
                WorkgroupTenantListinoController WorkgroupTecnicaController = new WorkgroupTenantListinoController(db.CurrentTenant?.Descrizione);

                // ToList loads the rows first, so the query is finished before the loop posts new
                // records.
                foreach (Listino item in  AlternateDB.Listini.Where(x=>x.RifIdBrand_Id == Brand.Id).ToList() )
                {
                    // An existing tenant link is reused so the workgroup record below always
                    // points to a TenantListino.
                    TenantListino TenantListino = TecnicaController.FindTenantListinoByTenantAndListino(Tenant.Id, item.Id);

                    if (TenantListino == null)
                    { 
                        TenantListino = new TenantListino()
                        {
                            Tenant = Tenant,
                            Listino = item
                        };
                        TecnicaController.PostTenantListino(Guid.Empty, TenantListino);
                    }

                    WorkgroupTenantListino WorkgroupTecnica = WorkgroupTecnicaController.FindByWorkgroupAndListino(Workgroup.Id, item.Id);

                    if (WorkgroupTecnica == null)
                    {
                        WorkgroupTecnica = new WorkgroupTenantListino()
                        {
                            Workgroup = Workgroup,
                            TenantListino = TenantListino
                        };
                        WorkgroupTecnicaController.PostWorkgroupTenantListino(Guid.Empty, WorkgroupTecnica);
                    }

                }

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller still completes the thread as
                // successful.
                new DataExchangeWriteLog() { ErrorID = 3009, ProcessName = "ConfigureCustomBrand", ErrorMessage = ex.Message }.WriteLogEntry();
            }
  
        }

        /// <summary>
        /// Returns the text of the thread's log file under AppLocalPath\Log, named
        /// "&lt;ThreadId&gt;.txt", or Default when there is no id, no file, or the read fails.
        /// </summary>
        private string ReadThreadMessage(Guid? ThreadId, string Default = null)
        {
            try
            {
                if (!ThreadId.HasValue || ThreadId == Guid.Empty)
                    return Default;

                string ErrorLogPath = Path.Combine(DataExchangeWriteLog.AppLocalPath, "Log", $"{ThreadId}.txt");
                if (File.Exists(ErrorLogPath))
                    return File.ReadAllText(ErrorLogPath);
            }
            catch
            {

            }

            return Default;
        }

        /// <summary>
        /// Builds LibPath\&lt;category name&gt;\&lt;LibraryFolder&gt;; on the cloud server the
        /// folder is first copied into a new LibPath\Temp\&lt;guid&gt; directory, and
        /// useTempDirectory tells the caller the returned path is that copy.
        /// </summary>
        private string BuildLibraryFilePath(FileCategory itemImage, Brand item, out bool useTempDirectory)
        {
            useTempDirectory = false;

            string path = Path.Combine(IQuoteContext.LibPath, CustomerLogger.GetFileCategoryName(itemImage, false), item.LibraryFolder);
            if (IQuoteContext.TipoServer == TipoServer.DranedexCloudServer)
            {
                FileInformations tempInformations = new FileInformations() { FileName = item.LibraryFolder, FileCategory = itemImage };
                using (MediaController mediaController = new MediaController())
                {
                    // A fresh guid per call keeps concurrent exports from sharing one staging
                    // directory.
                    path = Path.Combine(IQuoteContext.LibPath, "Temp", Guid.NewGuid().ToString(), item.LibraryFolder);
                    useTempDirectory = true;
                    mediaController.CopyFolder( tempInformations, path, db?.CurrentTenant?.Descrizione); 
                }
            }
            return path;
        }

        /// <summary>
        /// Returns false after logging if building the paths or writing the archive throws, true
        /// otherwise.
        /// </summary>
        internal bool ExportBrandLibraryZip(string fileName, string Password, bool IncludeTechnics, bool ReserveImages, bool ReserveCAD, bool ReserveRevitFam, Brand brand, Guid WorkgroudId, double percetageThreshold)
        {
            try
            {
                // Each entry pairs a folder path with its category and whether it is a temporary
                // copy, as returned by BuildLibraryFilePath.
                List<(string FilePath, FileCategory Category, bool UseTempDirectory)> Directories = new List<(string FilePath, FileCategory Category, bool UseTempDirectory)>();

                // Every enabled flag adds one entry; with no flags set the list is empty and is
                // still passed to the archiver.
                if (IncludeTechnics)
                {
                    (string, FileCategory, bool) Technic;
                    var Path = BuildLibraryFilePath(FileCategory.Technics, brand, out bool UseTempDirectory);

                    Technic = (Path, FileCategory.Technics, UseTempDirectory);

                    Directories.Add(Technic);
                }

                if (ReserveImages)
                {
                    (string, FileCategory, bool) Image;
                    var Path = BuildLibraryFilePath(FileCategory.CadBlocks, brand, out bool UseTempDirectory);

                    Image = (Path, FileCategory.CadBlocks, UseTempDirectory);

                    Directories.Add(Image);
                }

                if (ReserveCAD)
                {
                    (string, FileCategory, bool) CAD;
                    var Path = BuildLibraryFilePath(FileCategory.RevitFamilies, brand, out bool UseTempDirectory);

                    CAD = (Path, FileCategory.RevitFamilies, UseTempDirectory);

                    Directories.Add(CAD);
                }

                if (ReserveRevitFam)
                {
                    (string, FileCategory, bool) Img;
                    var Path = BuildLibraryFilePath(FileCategory.Pictures, brand, out bool UseTempDirectory);

                    Img = (Path, FileCategory.Pictures, UseTempDirectory);

                    Directories.Add(Img);
                }
                // The password, workgroup id and threshold are passed through unchanged with the
                // collected folders.
                ZipUtils.ArchiveDirectories(fileName, Password, Directories, WorkgroudId, percetageThreshold);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3008, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }
    }
}
