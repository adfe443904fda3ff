/*
 * Imports a brand's price-list Excel workbook into several data exchanges and publishes the export
 * files that result. ExportBrand first copies updated workbooks into the brand folder. It then
 * reads the first current workbook into a DataSet and passes its first table to an
 * ArticleDescriptionImportController for articles, descriptions, navigation and price lists, in
 * that order. Each exchange is written as XML into the read root, passed to the sync controller's
 * TryImport, processed by ProcessExportFile and then moved into the write root, replacing any file
 * of the same name. The shared CurrentExchange field is replaced before each phase, and the
 * importer's de is pointed at it so the imports fill the exchange being written.
 */
using ArticleImport;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Http;


namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        #region ExportBrand

        /// <summary>
        /// Esegue l'importazione tramite il file excel del listino e genera i file di esportazione della marca
        /// </summary>
        /// <param name="brand">oggetto brand</param>
        /// <param name="context">contesto</param>
        /// <param name="jobID">job id da utilizzare per il progress</param>
        /// <returns>0 ok, diverso da 0 ok ma con avvisi (il file di log è valorizzato), 2 file excel non trovato</returns>
        internal int ExportBrand(Brand brand, IQuoteContext context, Guid? jobID)
        {
            // The same sync instance is reused for the article file, the navigation file and every
            // price-list file.
            BrandDataSyncController sync = new BrandDataSyncController();
            // The article and description import results are OR-ed in here, and each failed
            // price-list file adds one; for example, results 1 and 0 give 1. If a later step
            // throws, the outer catch logs it and the method returns whatever ret holds at that
            // point.
            int ret = 0;

            try
            {
                // Captured before any import so that the navigation file name can start from the
                // version the brand had on entry, even after brand is reloaded.
                int currentVersion = brand.LastUpdateVersion.GetValueOrDefault();

                // Source folder and XML output folder for this brand; written files stay here
                // until their TryImport succeeds.
                string LibReadRoot = Path.Combine(LibPath, ResourceStrings.StringTable.GetParameterName(926575), brand.LibraryFolder);
                string currFolder = (brand.Parent == null ? brand.LibraryFolder : brand.Parent.Descrizione);
                // A child brand writes into its parent's folder, named by the parent's
                // Descrizione, while reading from its own LibraryFolder.
                string LibWriteRoot = Path.Combine(LibPath, ResourceStrings.StringTable.GetParameterName(926575), currFolder, ResourceStrings.StringTable.GetParameterName(952014));
                // CreateDirectory returns the existing folder when there is one, so both roots
                // exist before any copy, write or move.
                System.IO.DirectoryInfo LibReadRootDir = System.IO.Directory.CreateDirectory(LibReadRoot);
                System.IO.DirectoryInfo LibWriteRootDir = System.IO.Directory.CreateDirectory(LibWriteRoot);

                // Same path as LibReadRoot, so the copied workbooks land where the search below
                // looks.
                string dir = Path.Combine(LibPath, ResourceStrings.StringTable.GetParameterName(926575), brand.LibraryFolder); // path della marca

                // copio in locale tutti i file excel modificati dall'add-on
                foreach (string path in GetExcelUpdated(context, brand, ResourceStrings.StringTable.GetParameterName(985861)))
                    System.IO.File.Copy(path, Path.Combine(dir, Path.GetFileName(path)), true);

                // Searches subfolders too and ignores any file whose name starts with OLD; when
                // several files match, only the first returned by GetFiles is used.
                string ExcelFile = Directory.GetFiles(dir, ResourceStrings.StringTable.GetParameterName(985861), SearchOption.AllDirectories)
                                                .Where(f => !Path.GetFileName(f).StartsWith("OLD"))
                                                .FirstOrDefault();

                // Returns before any exchange is created or anything is logged.
                if (String.IsNullOrEmpty(ExcelFile)) // se non trova il file listino 
                    return 2;

                // Article phase: this exchange collects article and description data and is
                // written as the first XML file.
                CurrentExchange = new DataExchange(DataExchangeType.Article);

                // leggo il file excel per estrapolare listino e opzioni
                ReadExcelFiles re = new ReadExcelFiles();
                DataSet ds = re.readAllFIleExcel(ExcelFile, false);

                // The article job is recorded with the next version, LastUpdateVersion + 1, which
                // matches the upper bound in fileNameTemp.
                bool flagJobInfo = UpdateJobInfo(DataExchangeType.Article, brand.Descrizione, brand.LastUpdateVersion.GetValueOrDefault() + 1);

                ArticleDescriptionImportController importer = new ArticleDescriptionImportController() { de = CurrentExchange };

                // A refusal throws into the outer catch, which logs it and returns ret, still 0 at
                // this point.
                if (!importer.CanImport(ResourceStrings.StringTable.GetParameterName(989827), context, jobID))
                    throw new Exception(ResourceStrings.StringTable.GetParameterName(994847));

                // ret is OR-ed before the check, so a result of 2 stays in ret when the throw
                // reaches the outer catch.
                int articleResult = importer.ImportArticles(ds.Tables[0], context, brand, jobID);
                ret |= articleResult;
                if (articleResult == 2)
                    throw new Exception(ResourceStrings.StringTable.GetParameterName(994960));

                int descriptionResult = importer.ImportDescriptions(ds.Tables[0], context, brand, jobID);
                ret |= descriptionResult;
                if (descriptionResult == 2)
                    throw new Exception(ResourceStrings.StringTable.GetParameterName(995071));

                int connectionResult = importer.ImportArticles(ds.Tables[0], brand, context, jobID);

                // The name spans the current and next version; for example, version 4 gives
                // Descrizione, separator, 4, separator, 5 and the extension. A null version counts
                // as 0.
                string fileNameTemp = brand.Descrizione
                    + ResourceStrings.StringTable.GetParameterName(929460)
                    + brand.LastUpdateVersion.GetValueOrDefault().ToString()
                    + ResourceStrings.StringTable.GetParameterName(929460)
                    + (brand.LastUpdateVersion.GetValueOrDefault() + 1).ToString()
                    + ResourceStrings.StringTable.GetParameterName(926566);

                try
                {
                    // Written into the read root; CurrentExchange is cleared only when the write
                    // succeeds.
                    CurrentExchange.WriteXmlPartial(Path.Combine(LibReadRoot, fileNameTemp),
                                         false,
                                         "",
                                         "",
                                         "",
                                         idThread: jobID);
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    // On failure two log entries are written, one tied to the job when jobID is
                    // set and one general entry. Only the message is rethrown, so the outer catch
                    // logs again and ends the export.
                    if (jobID != null) // se è diverso da null devo settare il valore a true in quando uso l'oggetto come prorietà
                        new DataExchangeWriteLog(jobID, null, true) { ProcessName = ResourceStrings.StringTable.GetParameterName(996250) + brand.Descrizione, ErrorID = 5498, ErrorMessage = ex.Message }.WriteLine();

                    new DataExchangeWriteLog() { ProcessName = ResourceStrings.StringTable.GetParameterName(996250) + brand.Descrizione, ErrorID = 5498, ErrorMessage = ex.Message }.WriteLine();
                    throw new Exception(ex.Message);
                }

                // The file is published only if TryImport accepts its name without extension;
                // otherwise the step throws and is logged as a failure.
                try
                {
                    // sposto il file di storico sul path dei file di export
                    if (sync.TryImport(null, Path.GetFileNameWithoutExtension(fileNameTemp), "", true, context))
                    {
                        // se il file di storico precedente esiste lo cancello
                        if (File.Exists(Path.Combine(LibWriteRoot, fileNameTemp)))
                            File.Delete(Path.Combine(LibWriteRoot, fileNameTemp));

                        // Runs on the file in the read root before the move, so processing sees
                        // the file at the path it was written to.
                        ProcessExportFile(Path.Combine(LibReadRoot, fileNameTemp), context);

                        // File.Move throws when the destination exists, which is why an older file
                        // of the same name is deleted first.
                        File.Move(Path.Combine(LibReadRoot, fileNameTemp), Path.Combine(LibWriteRoot, fileNameTemp));
                    }
                    else
                        throw new Exception(ResourceStrings.StringTable.GetParameterName(995532));
                }
                catch (Exception ex)
                {
                    // Same double logging and rethrow as in the write step, here for the step that
                    // publishes the article file.
                    if (jobID != null) // se è diverso da null devo settare il valore a true in quando uso l'oggetto come prorietà
                        new DataExchangeWriteLog(jobID, null, true) { ProcessName = ResourceStrings.StringTable.GetParameterName(996672), RowNumber = 5496, ErrorMessage = ex.Message }.WriteLine();

                    new DataExchangeWriteLog() { ProcessName = ResourceStrings.StringTable.GetParameterName(996672), RowNumber = 5496, ErrorMessage = ex.Message }.WriteLine();
                    throw new Exception(ex.Message);
                }

                // ricarico la marca con il parent
                brand = context.Brands.Include(x => x.Parent).AsNoTracking().FirstOrDefault(x => x.Id == brand.Id);

                // brand is now the reloaded, untracked copy with Parent loaded; if no row matched,
                // brand is null and the next dereference throws into the outer catch. The
                // navigation phase gets a fresh exchange, and the importer is switched to it.
                CurrentExchange = new DataExchange(DataExchangeType.Navigation);
                bool navigationReady = InitNavigation(context);
                importer.de = CurrentExchange;

                // The range runs from the version captured on entry to the version stored now; for
                // example, 4 on entry and 5 stored gives 4 and 5, while an unchanged version gives
                // 4 and 4.
                string navigationFileName = brand.Descrizione
                    + ResourceStrings.StringTable.GetParameterName(995658)
                    + currentVersion.ToString()
                    + ResourceStrings.StringTable.GetParameterName(929460)
                    + brand.LastUpdateVersion.GetValueOrDefault().ToString()
                    + ResourceStrings.StringTable.GetParameterName(926566);

                // Unlike the article job, this uses the stored version without adding one.
                bool flagNavigationJobInfo = UpdateJobInfo(DataExchangeType.Navigation, brand.Descrizione, brand.LastUpdateVersion.GetValueOrDefault());

                if (!importer.CanImport(ResourceStrings.StringTable.GetParameterName(989827), context, jobID))
                    throw new Exception(ResourceStrings.StringTable.GetParameterName(994847));

                // Reuses the same first table and passes null instead of jobID.
                importer.ImportNavigation(ds.Tables[0], context, brand, null);

                try
                {
                    MemoryStream navigationStream = CurrentExchange.WriteXml(Path.Combine(LibReadRoot, navigationFileName), false, "", "", "", null, null, false, null);
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    if (jobID != null)
                        new DataExchangeWriteLog(jobID, null, true) { ProcessName = ResourceStrings.StringTable.GetParameterName(995959) + brand.Descrizione, ErrorID = 5497, ErrorMessage = ex.Message }.WriteLine();

                    new DataExchangeWriteLog() { ProcessName = ResourceStrings.StringTable.GetParameterName(995959) + brand.Descrizione, ErrorID = 5497, ErrorMessage = ex.Message }.WriteLine();
                    throw new Exception(ex.Message);
                }

                try
                {
                    // Same publish sequence as for the article file: accept, delete the old file,
                    // process, move.
                    if (sync.TryImport(null, Path.GetFileNameWithoutExtension(navigationFileName), "", true, context))
                    {
                        if (File.Exists(Path.Combine(LibWriteRoot, navigationFileName)))
                            File.Delete(Path.Combine(LibWriteRoot, navigationFileName));

                        ProcessExportFile(Path.Combine(LibReadRoot, navigationFileName), context);

                        File.Move(Path.Combine(LibReadRoot, navigationFileName), Path.Combine(LibWriteRoot, navigationFileName));
                    }
                    else
                        throw new Exception(ResourceStrings.StringTable.GetParameterName(995532));
                }
                catch (Exception ex)
                {
                    if (jobID != null)
                        new DataExchangeWriteLog(jobID, null, true) { ProcessName = ResourceStrings.StringTable.GetParameterName(996034) + brand.Descrizione, ErrorID = 5499, ErrorMessage = ex.Message }.WriteLine();

                    new DataExchangeWriteLog() { ProcessName = ResourceStrings.StringTable.GetParameterName(996034) + brand.Descrizione, ErrorID = 5499, ErrorMessage = ex.Message }.WriteLine();
                    throw new Exception(ex.Message);
                }

                // ImportPriceLists fills this list by ref with the paths of the files to publish;
                // only those are handled below.
                List<string> priceListFiles = new List<string>();
                CurrentExchange = new DataExchange(DataExchangeType.PriceList);
                // Attaching the reloaded brand lets the destination below read Parent and
                // LibraryFolder.
                CurrentExchange.Brand = brand;

                importer.ImportPriceLists(ds.Tables[0], context, brand, jobID, ref priceListFiles);

                if (priceListFiles.Count > 0)
                {
                    foreach (string exportFile in priceListFiles)
                    {
                        try
                        {
                            // Unlike the other two phases, this TryImport call receives the
                            // brand's Descrizione.
                            if (sync.TryImport(null, Path.GetFileNameWithoutExtension(exportFile), brand.Descrizione, true, context))
                            {
                                // For a child brand the folder is the directory part of its
                                // LibraryFolder, otherwise the LibraryFolder itself; the format is
                                // filled with LibPath, that folder and the file name.
                                string destination = string.Format(ResourceStrings.StringTable.GetParameterName(996420),
                                    IQuoteContext.LibPath,
                                    (CurrentExchange.Brand.Parent == null ? CurrentExchange.Brand.LibraryFolder : Path.GetDirectoryName(CurrentExchange.Brand.LibraryFolder)),
                                    Path.GetFileName(exportFile));

                                if (File.Exists(destination))
                                    File.Delete(destination);

                                ProcessExportFile(exportFile, context);

                                File.Move(exportFile, destination);
                            }
                            else
                                throw new Exception(ResourceStrings.StringTable.GetParameterName(995532));
                        }
                        catch (Exception ex)
                        {
                            // A failed price-list file is logged and counted, but it stops neither
                            // the loop nor the export.
                            ret++;
                            if (jobID != null)
                                new DataExchangeWriteLog(jobID, null, true) { ProcessName = ResourceStrings.StringTable.GetParameterName(996746) + exportFile, ErrorID = 5500, ErrorMessage = ex.Message }.WriteLine();

                            new DataExchangeWriteLog() { ProcessName = ResourceStrings.StringTable.GetParameterName(996746) + exportFile, ErrorID = 5500, ErrorMessage = ex.Message }.WriteLine();
                        }
                    }
                }

                // Reached only when no earlier step threw, after all files have been moved.
                GeneraFileListaFiles(brand.Descrizione, false, null, context);
            }
            catch (Exception ex)
            {
                // Catches every abort above, including the rethrows from the inner catches, so
                // failures inside the try end here instead of reaching the caller; these log
                // entries are their only trace.
                if (jobID != null)
                    new DataExchangeWriteLog(jobID, null, true) { ProcessName = ResourceStrings.StringTable.GetParameterName(997478), ErrorID = 5501, ErrorMessage = ex.Message }.WriteLine();
                new DataExchangeWriteLog() { ProcessName = ResourceStrings.StringTable.GetParameterName(997478), ErrorID = 5501, ErrorMessage = ex.Message }.WriteLine();
            }

            return ret;
        }

        #endregion
    }
}
