/*
 * Imports one brand's spreadsheet data in three exchange passes (articles, navigation, then price
 * lists) and ends with classification and a file-list refresh. Source spreadsheets are copied into
 * the brand's work folder and read into one DataSet keyed by table name, and that DataSet feeds
 * every Ixmelix import call. Each pass builds a DataExchange in the shared CurrentExchange field
 * and writes it to an XML file. The file then goes through BrandDataSyncController.TryImport and,
 * on success, is registered and moved to the batch folder. The integer result gathers status bits,
 * and bit 2 marks a failure that stops the run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Http;
using ArticleImport;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController :
        ApiController
    {
        /// <summary>
        /// Returns 2 when no spreadsheet is found or any step throws. Otherwise it returns the
        /// bitwise OR of the import status codes, as changed by ImportPriceLists through ref, plus
        /// one for each price file that failed to sync.
        /// </summary>
        private Int32 ImportBrandFiles(Brand brand, IQuoteContext context, Guid? processId)
        {
            // Bit flags are ORed in from each import; a set 2 bit means that import failed.
            var result = 0;
            // Holds the brand's version from before any sync, because the brand is reloaded later
            // and its stored version may then differ.
            Int32 LastUpdateVersion;

            // When processId has a value, an entry tied to that process is written first; the
            // entry without a process is written in both cases.
            void WriteErrorLog(String processName, Int32 errorId, String message)
            {
                if (processId.HasValue)
                {
                    new DataExchangeWriteLog(processId, null, true)
                    {
                        ProcessName = processName,
                        ErrorID = errorId,
                        ErrorMessage = message,
                    }.Create();
                }
                new DataExchangeWriteLog
                {
                    ProcessName = processName,
                    ErrorID = errorId,
                    ErrorMessage = message,
                }.Create();
            }

            try
            {
                var syncController = new BrandDataSyncController();
                // A brand with no version counts as 0.
                LastUpdateVersion = brand.LastUpdateVersion.GetValueOrDefault();
                // The Ixmelix controller gets the same exchange object, so the data it imports
                // lands in the exchange written out below.
                CurrentExchange = new DataExchange(DataExchangeType.Article);
                var ixmelixController = new Ixmelix.IxmelixDataExchangeController { CurrentExchange = CurrentExchange };

                var workFolder = Path.Combine(LibPath, StringTable.GetParameterName(926575), brand.LibraryFolder);
                // A sub-brand's batch folder is placed under its parent's folder name, while a
                // top-level brand uses its own library folder.
                var batchFolder = Path.Combine(LibPath, StringTable.GetParameterName(926575), brand.Parent != null ? brand.Parent.Descrizione : brand.LibraryFolder, StringTable.GetParameterName(952014));
                // ... creo le cartelle se non esistenti
                var workerWorkPath = Directory.CreateDirectory(workFolder);
                Directory.CreateDirectory(batchFolder);

                //copio i file nella directory di lavoro
                var sourceFolderPath = Path.Combine(LibPath, StringTable.GetParameterName(926575), brand.LibraryFolder);
                // Each copy overwrites any file of the same name already in the work folder. The
                // copy folder is the same path as workFolder.
                var sourceFiles = GetBrandSourceFiles(context, brand, StringTable.GetParameterName(985861));
                foreach (var file in sourceFiles)
                {
                    String files = Path.Combine(sourceFolderPath, Path.GetFileName(file));
                    File.Copy(file, files, true);
                }

                // The search is recursive, and names containing "~$" (Office lock and temporary
                // files) are skipped.
                var allFiles = Directory.GetFiles(sourceFolderPath, StringTable.GetParameterName(985861), SearchOption.AllDirectories).Where(file => !file.Contains("~$"));

                // Status 2 means nothing was imported; no exchange file is written.
                if (allFiles == null || allFiles.Count() == 0) return 2;
                var excelReader = new ReadExcelFiles();
                var dss = new DataSet();

                // The name indexer returns null for a missing table, so an import can receive null
                // when a spreadsheet lacks a sheet.
                DataTable GetTable(String tableName) => dss.Tables[tableName];

                foreach (var file in allFiles)
                {
                    var dataTable = excelReader.TransformFromExcel(file, false);
                    var first = true;
                    foreach (var item in dataTable.Tables)
                    {
                        var data = (DataTable)item;
                        // Only the first table of a file is renamed to the file name, and only
                        // when the file name lacks the configured marker. Later tables keep their
                        // sheet names.
                        if ((file.IndexOf(StringTable.GetParameterName(997835), StringComparison.OrdinalIgnoreCase) < 0) && first)
                            data.TableName = Path.GetFileNameWithoutExtension(file);

                        first = false;
                        // A DataTable can belong to only one DataSet, so a schema clone with
                        // copied rows is added instead of the reader's own table.
                        var dtClone = data.Clone();
                        for (var j = 0; j < data.Rows.Count; j++)
                        {
                            dtClone.ImportRow(data.Rows[j]);
                        }

                        //exceldocument could containt more than one table with the same tablename ( if excel file name is set manually )
                        if (dss.Tables.Contains(dtClone.TableName))
                        {
                            // For a duplicate table name, the first table added is kept and the
                            // later one is only logged.
                            new DataExchangeWriteLog(processId, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(997894),
                                ErrorMessage = String.Format(StringTable.GetParameterName(997925), dtClone.TableName, Path.GetFileName(file)),
                            }.Create();
                        }
                        else
                            dss.Tables.Add(dtClone);
                    }
                }

                // The article exchange is labelled with the next version, for example 8 when the
                // brand is at 7.
                WriteFileInfo(DataExchangeType.Article, brand.Descrizione, brand.LastUpdateVersion.GetValueOrDefault() + 1);

                //creaFile xml di metadata 
                if (!ixmelixController.GenerateMetaFileXml(StringTable.GetParameterName(989827), context, processId)) throw new Exception(StringTable.GetParameterName(994847));

                // Each import's status is merged into result before its 2 bit is tested, so
                // warning bits from earlier steps carry into the final return value.
                if (((result |= ixmelixController.ImportArticles(GetTable(StringTable.GetParameterName(998131)), GetTable(StringTable.GetParameterName(998152)), context, processId)) & 2) != 0)
                    throw new Exception(StringTable.GetParameterName(994960));

                if (((result |= ixmelixController.ImportArticleDescriptions(GetTable(StringTable.GetParameterName(998131)), GetTable(StringTable.GetParameterName(998152)), context, processId)) & 2) != 0)
                    throw new Exception(StringTable.GetParameterName(995071));

                if (((result |= ixmelixController.ImportAccessoryLinks(GetTable(StringTable.GetParameterName(998181)), GetTable(StringTable.GetParameterName(998196)), context, processId)) & 2) != 0)
                    throw new Exception(StringTable.GetParameterName(995209));

                // This call's return value is not checked or merged into result.
                ixmelixController.Import(GetTable(StringTable.GetParameterName(998131)), GetTable(StringTable.GetParameterName(998152)), context, processId);

                // The name joins the description and current and next versions with a separator,
                // for example description, 7, separator, 8, then the extension.
                var articleFile = String.Concat(
                    brand.Descrizione,
                    StringTable.GetParameterName(929460),
                    brand.LastUpdateVersion.GetValueOrDefault().ToString(),
                    StringTable.GetParameterName(929460),
                    (brand.LastUpdateVersion.GetValueOrDefault() + 1).ToString(),
                    StringTable.GetParameterName(926566));

                try
                {
                    // The exchange is cleared only after a successful write; a write failure is
                    // logged with code 5150 and rethrown to the outer catch.
                    CurrentExchange.WriteXmlPartial(Path.Combine(workFolder, articleFile), false, "", "", "", null, null, null, processId);
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    WriteErrorLog(String.Concat(StringTable.GetParameterName(996250), brand.Descrizione), 5150, ex.Message);
                    throw new Exception(ex.Message);
                }

                try
                {
                    // The sync works from the file name without its extension. A false result is
                    // turned into an exception, so it is logged with code 5151 like any other
                    // failure.
                    if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(articleFile), "", true, context))
                    {
                        // File.Move throws if the target exists, so an older batch file of the
                        // same name is deleted first.
                        if (File.Exists(Path.Combine(batchFolder, articleFile)))
                            File.Delete(Path.Combine(batchFolder, articleFile));
                        // Registration uses the work-folder path and runs before the file is
                        // moved.
                        RegisterExchangeFile(Path.Combine(workFolder, articleFile), context);
                        File.Move(Path.Combine(workFolder, articleFile), Path.Combine(batchFolder, articleFile));
                    }
                    else
                        throw new Exception(StringTable.GetParameterName(995532));
                }
                catch (Exception ex)
                {
                    WriteErrorLog(StringTable.GetParameterName(996672), 5151, ex.Message);
                    throw new Exception(ex.Message);
                }

                // A fresh context and a reloaded brand (with Parent) mean the navigation and price
                // steps read the values stored after the article sync.
                context = new IQuoteContext(processId);
                brand = context.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Id == brand.Id);

                CurrentExchange = new DataExchange(DataExchangeType.Navigation);
                // The navigation name uses the version captured at the start and the reloaded
                // brand's current version.
                var navigationFile = String.Concat(
                    brand.Descrizione,
                    StringTable.GetParameterName(995658),
                    LastUpdateVersion.ToString(),
                    StringTable.GetParameterName(929460),
                    brand.LastUpdateVersion.GetValueOrDefault().ToString(),
                    StringTable.GetParameterName(926566));
                // The controller still points to the earlier exchange, so it must be given the new
                // navigation exchange before importing.
                ixmelixController.CurrentExchange = CurrentExchange;

                WriteFileInfo(DataExchangeType.Navigation, brand.Descrizione, brand.LastUpdateVersion.GetValueOrDefault());

                if (!ixmelixController.GenerateMetaFileXml(StringTable.GetParameterName(989827), context, processId)) throw new Exception(StringTable.GetParameterName(994847));

                // Navigation comes from a single table, and its status bits join the same result.
                if (((result |= ixmelixController.ImportNavigation(GetTable(StringTable.GetParameterName(998233)), context, processId)) & 2) != 0)
                    throw new Exception(StringTable.GetParameterName(996293));

                try
                {
                    // This write uses WriteXml rather than WriteXmlPartial and passes no
                    // processId.
                    CurrentExchange.WriteXml(Path.Combine(workFolder, navigationFile), false, "", "", "", null, null, false, null);
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    WriteErrorLog(String.Concat(StringTable.GetParameterName(995959), brand.Descrizione), 5152, ex.Message);
                    throw new Exception(ex.Message);
                }

                try
                {
                    // The same sync, register and move sequence as the article file is used, with
                    // error code 5152 for writing and 5153 for syncing.
                    if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(navigationFile), "", true, context))
                    {
                        if (File.Exists(Path.Combine(batchFolder, navigationFile)))
                            File.Delete(Path.Combine(batchFolder, navigationFile));
                        RegisterExchangeFile(Path.Combine(workFolder, navigationFile), context);
                        File.Move(Path.Combine(workFolder, navigationFile), Path.Combine(batchFolder, navigationFile));
                    }
                    else
                        throw new Exception(StringTable.GetParameterName(995532));
                }
                catch (Exception ex)
                {
                    WriteErrorLog(String.Concat(StringTable.GetParameterName(996034), brand.Descrizione), 5153, ex.Message);
                    throw new Exception(ex.Message);
                }

                var listaClassi = new List<String>();
                CurrentExchange = new DataExchange(DataExchangeType.PriceList);
                // ImportPriceLists fills listaClassi with the paths of the price files it wrote
                // and may change result through ref.
                ixmelixController.ImportPriceLists(GetTable(StringTable.GetParameterName(998131)), GetTable(StringTable.GetParameterName(998152)), ref listaClassi, processId, ref result, context, brand);
                if (listaClassi.Count > 0)
                {
                    foreach (var priceFile in listaClassi)
                    {
                        try
                        {
                            // Price files are synced under the brand's description. Any failure
                            // here is counted and logged but does not stop the other files or the
                            // run.
                            if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(priceFile), brand.Descrizione, true, context))
                            {
                                // A sub-brand's price files go to the parent directory of its
                                // library folder; a top-level brand uses its own folder.
                                var destination = String.Format(
                                    StringTable.GetParameterName(996420),
                                    IQuoteContext.LibPath,
                                    brand.Parent == null ? brand.LibraryFolder : Path.GetDirectoryName(brand.LibraryFolder),
                                    Path.GetFileName(priceFile));
                                if (File.Exists(destination))
                                    File.Delete(destination);
                                RegisterExchangeFile(priceFile, context);
                                File.Move(priceFile, destination);
                            }
                            else
                                throw new Exception(StringTable.GetParameterName(995532));
                        }
                        catch (Exception ex)
                        {
                            // Each failed price file adds one to result, which can therefore go
                            // above the bit values set by the imports.
                            result++;
                            WriteErrorLog(String.Concat(StringTable.GetParameterName(996746), priceFile), 5154, ex.Message);
                        }
                    }
                }

                // This runs only after all price files are handled, before classification.
                ThreadManagerController.RemoveThread(brand.Descrizione);

                ixmelixController.ImportClassification(GetTable(StringTable.GetParameterName(998131)), GetTable(StringTable.GetParameterName(998152)), brand, processId, context);

                // Runs last, after all exchange files have been moved.
                GeneraFileListaFiles(brand.Descrizione, false, null, context);
            }
            catch (Exception ex)
            {
                // Any exception thrown above, including a rethrown inner failure, ends here and
                // replaces the collected status with 2.
                result = 2;
                WriteErrorLog(StringTable.GetParameterName(996514), 5751, ex.Message);
            }
            return result;
        }
    }
}
