/*
 * Moves a brand's incoming data-exchange files into its library area and logs the names the
 * handlers report, once for each entry returned by getEmails. For each entry it builds a source
 * folder under the private attachment path and lists every file there recursively. It then makes
 * sure the target library folder exists and branches on the entry key to a handler that fills a
 * shared list of affected names. Depending on the key, that list is logged, handed to a background
 * thread, or passed on for transfer. The list is then cleared and the same branching runs a second
 * time over the same file list.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Http;


namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {

        /// <summary>
        /// Runs synchronously for one brand. currentThreadId is forwarded to every handler, and db
        /// supplies the attachment root, the tenant and the thread manager.
        /// </summary>
        private void ProcessBrandLibrary(Guid? currentThreadId, Brand brand, IQuoteContext db)
        {
            Dictionary<string, string> emails = getEmails(brand);
            // The mapping file sits at LibPath\<mapping folder>\<LibraryFolder>\<Descrizione>.txt.
            // When it is missing, the dictionary stays empty.
            string dataMappingPath = Path.Combine(IQuoteContext.LibPath, Resources.DataExchangeResources.DataMappingPath, brand.LibraryFolder, String.Format("{0}.txt", brand.Descrizione));
            Dictionary<string, string[]> fileObjectName = new Dictionary<string, string[]>();
            if (System.IO.File.Exists(dataMappingPath))
            {
                // Each line becomes both the key and its ';'-split parts, so two identical lines
                // would make ToDictionary throw.
                fileObjectName = System.IO.File.ReadAllLines(dataMappingPath).ToDictionary(p => p, p => p.Split(';'));
            }

            // Each entry's key selects the exchange kind, and its value names the library
            // subfolder used for the target path.
            foreach (var item in emails)
            {
                string path = "";
                var count = ThreadManagerController.GetPendingThreadCount(currentThreadId, 0d);
                if (item.Key.Equals("CashPay"))
                {
                    // CashPay source folders are named after the parent brand when one exists, so
                    // brands sharing a parent share one CashPay folder.
                    path = Path.Combine(db.PrivateAttachmentPath, "DataExchange", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, item.Key);
                }
                else
                {
                    // Other keys use the brand's library folder with forward slashes turned into
                    // backslashes, e.g. "X/Y" becomes "X\Y".
                    path = Path.Combine(db.PrivateAttachmentPath, "DataExchange", brand.LibraryFolder.Replace('/', '\\'), item.Key);
                }
                // desc is only used when building the path for the three keys below. Brands IAC
                // and AEG, in any casing, map to fixed folder names.
                var desc = brand.Descrizione;
                if (brand.Descrizione.Equals("IAC", StringComparison.OrdinalIgnoreCase))
                {
                    desc = "NewHS";
                }
                else if (brand.Descrizione.Equals("AEG", StringComparison.OrdinalIgnoreCase))
                {
                    desc = "Montabaur";
                }
                if (item.Key.Equals("AssetRetail afin") || item.Key.Equals("AssetRetail razor") || item.Key.Equals("IntegratedProducts"))
                {
                    // With a parent, the brand's folder nests under the parent's key folder, e.g.
                    // ...\DataExchange\Parent\IntegratedProducts\desc. Without a parent,
                    // Path.Combine drops the empty last part.
                    path = Path.Combine(db.PrivateAttachmentPath, "DataExchange", brand.Parent != null ? brand.Parent.Descrizione : desc, item.Key, brand.Parent != null ? desc : "");
                }
                // Target folder: LibPath, then the entry's value, then the backslash form of the
                // brand's library folder.
                string libraryPath = Path.Combine(IQuoteContext.LibPath, item.Value, brand.LibraryFolder.Replace('/', '\\'));

                // Directory.GetFiles throws if the source folder does not exist, which ends the
                // whole method, not just this entry.
                var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories).ToList();
                if (item.Key.Equals("IntegratedProducts"))
                {
                    // Climbs two levels from path and appends "DataExchange". For
                    // ...\DataExchange\Parent\IntegratedProducts\desc this gives
                    // ...\DataExchange\Parent\DataExchange, and its files are added to the list
                    // too.
                    string rootPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(path)), "DataExchange");
                    files.AddRange(Directory.GetFiles(rootPath, "*.*", SearchOption.AllDirectories).ToList());
                }

                // CreateDirectory does nothing if the folder already exists, so the target is
                // present before any handler runs.
                DirectoryInfo di = Directory.CreateDirectory(libraryPath);
                var existingFiles = Directory.GetFiles(libraryPath, "*.*", SearchOption.AllDirectories).ToList();


                // These lists are created fresh for each entry and filled by the handlers through
                // ref. fileObjectNamecsv collects the names each handler reports and is what gets
                // logged or forwarded.
                List<string> existingFilesToDelete = new List<string>();
                List<string> fileObjectNamecsv = new List<string>();
                List<string> errors = new List<string>();

                if (item.Key.Equals("AssetRetail afin"))
                {
                    var m = fileObjectName.Where(p => p.Key.Equals("AssetRetailAfin.csv")).ToDictionary(p => p.Key, p => p.Value);
                    // The afin variant calls DeleteExistingFile with the flag true, while the
                    // plain AssetRetail branch passes false.
                    DeleteExistingFile(files, ref existingFilesToDelete, true, item.Value, brand, db, ref fileObjectNamecsv, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                }
                else if (item.Key.Equals("AssetRetail"))
                {
                    var m = fileObjectName.Where(p => p.Key.Equals("AssetRetail.csv")).ToDictionary(p => p.Key, p => p.Value);
                    DeleteExistingFile(files, ref existingFilesToDelete, false, item.Value, brand, db, ref fileObjectNamecsv, currentThreadId);
                    ThreadManagerController objThreadManager = new ThreadManagerController(db);
                    string tenant = db.CurrentTenant?.Descrizione;
                    string ControllerName = "DataExchange";
                    DataExchangeBaseController obj = this;
                    // A copy of the names is passed because fileObjectNamecsv is cleared further
                    // down, while the new thread may still read its parameters.
                    object[] parameters = { new List<string>(fileObjectNamecsv), DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione };
                    // Logging for this key runs on a new thread registered with the thread manager
                    // under the current tenant, with this controller as target. The returned id is
                    // not waited on here.
                    Guid tid = objThreadManager.NewThread(tenant, ControllerName, obj, parameters);
                }
                else if (item.Key.Equals("IntegratedProducts"))
                {
                    var m = fileObjectName.Where(p => p.Key.Equals("IPSales.csv")).ToDictionary(p => p.Key, p => p.Value);
                    CollectExchangeFiles(files, ref existingFilesToDelete, item.Value, brand, ref fileObjectNamecsv, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                }
                else if (item.Key.Equals("ARIndirizzi"))
                {
                    fileObjectName.Where(p => p.Key.Equals("ARAddress.csv")).ToDictionary(p => p.Key, p => p.Value);
                    CollectExchangeFiles(files, ref existingFilesToDelete, item.Value, brand, ref fileObjectNamecsv, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                }
                else if (item.Key.Equals("AssetRetail razor"))
                {
                    // The names are logged whether or not the check succeeds. Only a true result
                    // passes them to TransferReadyFiles.
                    bool isDataReadytoTransfer = CheckDataReadytoTransfer(files, ref existingFilesToDelete, item.Value, item.Key, brand, ref fileObjectNamecsv, ref errors, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                    if (isDataReadytoTransfer)
                    {
                        TransferReadyFiles(fileObjectNamecsv, 0);
                    }
                }
                else if (item.Key.Equals("Syvono_Logistics"))
                {
                    bool isDataReadytoTransfer = CheckDataReadytoTransfer(files, ref existingFilesToDelete, item.Value, item.Key, brand, ref fileObjectNamecsv, ref errors, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                    if (isDataReadytoTransfer)
                    {
                        TransferReadyFiles(fileObjectNamecsv, 0);
                    }
                }
                else if (item.Key.Equals("CashPay"))
                {
                    var m = fileObjectName.Where(p => p.Key.Equals("CashPay.csv")).ToDictionary(p => p.Key, p => p.Value);
                    // If the CashPay zip check fails, continue skips the rest of this entry,
                    // including the clear and the second pass.
                    if (!ZipUtils.CheckFileZipForCashpay(Path.Combine(db.PrivateAttachmentPath, "DataExchange", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, "CashPay.zip"), brand))
                    {
                        continue;
                    }
                    try
                    {
                        // Settings come from Script\CashPaySetting.csv under LibPath. Rows whose
                        // Source is 'Centro assistenze' are filtered out before the Sytavio
                        // controller receives them.
                        var dt = ReadFileSetings(Path.Combine(IQuoteContext.LibPath, @"Script\CashPaySetting.csv"));
                        SytavioDataExchangeController dataExchange = new SytavioDataExchangeController();

                        var dataRow = dt.Select("Source <> 'Centro assistenze'");
                        // The helper controller is newly created, so LibPath must be set on it
                        // before its DeleteExistingFile runs.
                        dataExchange.LibPath = LibPath;
                        dataExchange.DeleteExistingFile(dataRow, files, ref existingFilesToDelete, item.Key, brand, ref fileObjectNamecsv, currentThreadId);
                    }
                    catch (Exception)
                    {
                        // Rethrowing keeps the original stack, and any exception here ends
                        // processing for the whole brand.
                        throw;
                    }
                }

                // Empties the collected names so that the second pass logs and forwards only what
                // it collects itself.
                fileObjectNamecsv.Clear();

                // The second pass reuses the same files list and the existingFilesToDelete entries
                // gathered by the first pass.
                if (item.Key.Equals("AssetRetail afin"))
                {
                    fileObjectName.Where(p => p.Key.Equals("AssetRetailAfin.csv")).ToDictionary(p => p.Key, p => p.Value);
                    DeleteExistingFile(files, ref existingFilesToDelete, true, item.Value, brand, db, ref fileObjectNamecsv, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                }
                else if (item.Key.Equals("AssetRetail"))
                {
                    var m = fileObjectName.Where(p => p.Key.Equals("AssetRetail.csv")).ToDictionary(p => p.Key, p => p.Value);
                    DeleteExistingFile(files, ref existingFilesToDelete, false, item.Value, brand, db, ref fileObjectNamecsv, currentThreadId);
                    ThreadManagerController objThreadManager = new ThreadManagerController(db);
                    string tenant = db.CurrentTenant?.Descrizione;
                    string ControllerName = "DataExchange";
                    DataExchangeBaseController obj = this;
                    // Here the list itself is passed without a copy; it is not cleared again,
                    // because the next entry starts with a new list.
                    object[] parameters = { fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione };
                    objThreadManager.NewThread(tenant, ControllerName, obj, parameters);
                }
                else if (item.Key.Equals("IntegratedProducts"))
                {
                    var m = fileObjectName.Where(p => p.Key.Equals("IPSales.csv")).ToDictionary(p => p.Key, p => p.Value);
                    CollectExchangeFiles(files, ref existingFilesToDelete, item.Value, brand, ref fileObjectNamecsv, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                }
                else if (item.Key.Equals("ARIndirizzi"))
                {
                    var m = fileObjectName.Where(p => p.Key.Equals("ARAddress.csv")).ToDictionary(p => p.Key, p => p.Value);
                    CollectExchangeFiles(files, ref existingFilesToDelete, item.Value, brand, ref fileObjectNamecsv, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                }
                else if (item.Key.Equals("AssetRetail razor"))
                {
                    bool isDataReadytoTransfer = CheckDataReadytoTransfer(files, ref existingFilesToDelete, item.Value, item.Key, brand, ref fileObjectNamecsv, ref errors, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                    if (isDataReadytoTransfer)
                    {
                        TransferReadyFiles(fileObjectNamecsv, 0);
                    }
                }
                else if (item.Key.Equals("Syvono_Logistics"))
                {
                    bool isDataReadytoTransfer = CheckDataReadytoTransfer(files, ref existingFilesToDelete, item.Value, item.Key, brand, ref fileObjectNamecsv, ref errors, currentThreadId);
                    LogDataExchange(fileObjectNamecsv, DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss") + " - Deleted Files From : " + brand.Descrizione);
                    if (isDataReadytoTransfer)
                    {
                        TransferReadyFiles(fileObjectNamecsv, 0);
                    }
                }
                else if (item.Key.Equals("CashPay"))
                {
                    var m = fileObjectName.Where(p => p.Key.Equals("CashPay.csv")).ToDictionary(p => p.Key, p => p.Value);
                    // On this pass a failed zip check only skips the CashPay handling; the loop
                    // then moves to the next entry as usual.
                    if (ZipUtils.CheckFileZipForCashpay(Path.Combine(db.PrivateAttachmentPath, "DataExchange", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, "CashPay.zip"), brand))
                    {
                        try
                        {
                            // Same settings file and filter as the first pass, read again for this
                            // call.
                            var dt = ReadFileSetings(Path.Combine(IQuoteContext.LibPath, @"Script\CashPaySetting.csv"));
                            SytavioDataExchangeController dataExchange = new SytavioDataExchangeController();
                            var dataRow = dt.Select("Source <> 'Centro assistenze'");
                            dataExchange.LibPath = LibPath;
                            dataExchange.DeleteExistingFile(dataRow, files, ref existingFilesToDelete, item.Key, brand, ref fileObjectNamecsv, currentThreadId);
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            }
        }
    }
}
