/*
 * Imports a brand's spreadsheet library into the database and publishes the result as
 * data-exchange XML files. ExportBrandData copies the brand's Excel downloads into its LIB folder
 * and reads every spreadsheet into one DataSet. It then drives the article importer through the
 * named sheets ARTICLES, MAIN, PRICELIST, ARTICLES_DESCRIPTION, NAVIGATION and IMAGES. The article
 * and navigation phases each fill the shared CurrentExchange, write it to XML, have the sync
 * controller accept the file and move it into OldReceived. Navigation runs after articles because
 * it reloads the brand to pick up the version stored since.
 */
using ArticleImport;
using DevExpress.XtraReports.UI;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteSQLiteManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using static velsaVex.Controllers.ThreadManagerController;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Returns 2 at once when no spreadsheet is found. Otherwise each step's code is ORed into
        /// the result, each failed image move adds one, and a caught exception ORs in 2. For
        /// example, step codes 1, 0 and 0 give 1, and one failed image move then makes it 2.
        /// </summary>
        internal int ExportBrandData(Models.Brand gruppoLibrerie, DAL.IQuoteContext dbIQuote, Guid? currentThreadId)
        {
            var syncController = new BrandDataSyncController();
            var numWarnings = 0;
            try
            {
                var sbXMLOutput = new StringBuilder();
                // Captured before the article phase, so the navigation file name can still start
                // from the version the run began with.
                int lastUpdateVersion = gruppoLibrerie.LastUpdateVersion ?? 0;

                // Creo la directory LIB se non esiste
                var sPath = Path.Combine(LibPath, "LIB", gruppoLibrerie.LibraryFolder);
                // When the brand has a parent, the OldReceived folder sits under the parent's
                // description instead of the brand's own folder.
                var sPathOldReceived = Path.Combine(LibPath, "LIB", (gruppoLibrerie.Parent != null ? gruppoLibrerie.Parent.Descrizione : gruppoLibrerie.LibraryFolder), "OldReceived");
                DirectoryInfo di = Directory.CreateDirectory(sPath);
                DirectoryInfo diOldReceived = Directory.CreateDirectory(sPathOldReceived);

                // Copio in LIB tutto ciò che è in Excel
                string sPathExcel = Path.Combine(LibPath, "LIB", gruppoLibrerie.LibraryFolder);
                // Copies overwrite any same-named file already in the folder, so the newest
                // download wins.
                foreach (var fileName in DownloadFilesGruppoLibreria(dbIQuote, gruppoLibrerie, "Excel"))
                {
                    File.Copy(fileName, Path.Combine(sPathExcel, Path.GetFileName(fileName)), true);
                }

                // Recupero l'elenco di tutti i file da processare
                var fileNames = Directory.GetFiles(sPathExcel, "*.*", SearchOption.AllDirectories).Where(d => (d.ToLower().EndsWith(".xlsx")) || (d.ToLower().EndsWith(".xls")) || (d.ToLower().EndsWith(".csv"))).ToList();
                // With no input files nothing is imported or written, and the early return skips
                // the outer catch.
                if (fileNames.Count == 0)
                    return 2;

                // Preparo il dataexchange
                CurrentExchange = new DataExchange(DataExchangeType.Article);

                // Copio tutti i dati dei files in un dataset
                ReadExcelFiles excelFiles = new ReadExcelFiles();
                DataSet ds = new DataSet();
                foreach (var fileName in fileNames)
                {
                    foreach (DataTable dt in excelFiles.ReadExcelFile(fileName, false).Tables)
                    {
                        // Only "_export" and "_EXPORT" are stripped, so "ARTICLES_export.xlsx"
                        // becomes "ARTICLES", the name the importer looks up below.
                        string tableName = Path.GetFileNameWithoutExtension(fileName).Replace("_export", "").Replace("_EXPORT", "");
                        // The first sheet of a file takes the file's name. A later sheet from the
                        // same file, such as "Foglio2", becomes "ARTICLES_Foglio2", so only the
                        // first sheet can be found under the plain name.
                        dt.TableName = ds.Tables.Contains(tableName) ? tableName + "_" + dt.TableName : tableName;
                        // A DataTable can belong to only one DataSet, and dt still belongs to the
                        // reader's set, so its schema and rows are copied into a new table.
                        DataTable dtClone = dt.Clone();
                        for (var i = 0; i < dt.Rows.Count; i++)
                            dtClone.ImportRow(dt.Rows[i]);
                        ds.Tables.Add(dtClone);
                    }
                }

                // Scrivo aggiornamento dataExchange
                var bLogInAdd = DownloadLogInAdd(DataExchangeType.Article, gruppoLibrerie.Descrizione, (gruppoLibrerie.LastUpdateVersion ?? 0) + 1);

                ArticleImportController2 articleImporter = new ArticleImportController2() { CurrentExchange = CurrentExchange };
                // Old sets must be cleared before new ones are added. Failure throws to the outer
                // catch, which ORs 2 into the result.
                if (!articleImporter.CheckAndClearOldSetsDataExchangeAction(iQuote_Globals.SetDataExchange.AllFields.MANUFACTURER_BRAND_FOR_ARTICLES, dbIQuote, currentThreadId))
                    throw new Exception("Errore durante la pulizia dei dati precedenti.");
                // Each step's code is kept for the result, but a 2 aborts the run through the
                // outer catch.
                int stepCode = articleImporter.ImportArticles(ds.Tables["ARTICLES"], ds.Tables["MAIN"], dbIQuote, gruppoLibrerie, currentThreadId);
                numWarnings = numWarnings | stepCode;
                if (stepCode == 2)
                    throw new Exception("Foglio dati MAIN non trovato.");
                stepCode = articleImporter.ImportArticleDescriptions(ds.Tables["PRICELIST"], ds.Tables["MAIN"], dbIQuote, gruppoLibrerie, currentThreadId);
                numWarnings = numWarnings | stepCode;
                if (stepCode == 2)
                    throw new Exception("Foglio dati ARTICLES_DESCRIPTION non trovato.");
                stepCode = articleImporter.ImportAccessories(ds.Tables["ARTICLES_DESCRIPTION"], dbIQuote, currentThreadId);
                numWarnings = numWarnings | stepCode;
                if (stepCode == 2)
                    throw new Exception("Foglio dati ARTICLES_DESCRIPTION non trovato.");
                int numArticoli = articleImporter.ImportBrandRows(ds.Tables["ARTICLES"], gruppoLibrerie, dbIQuote, currentThreadId);

                // Creo il xml per dataExchange
                sbXMLOutput.Append(gruppoLibrerie.Descrizione + "_ver" + (gruppoLibrerie.LastUpdateVersion ?? 0).ToString() + "_ver" + ((gruppoLibrerie.LastUpdateVersion ?? 0) + 1).ToString() + ".xml");
                try
                {
                    // Writes to the brand folder first. The file reaches OldReceived only after
                    // TryImport accepts it below.
                    CurrentExchange.WriteXmlPartial(Path.Combine(sPath, sbXMLOutput.ToString()), false, "", "", "", null, null, null, currentThreadId);
                    // Cleared so the navigation phase starts from a new exchange.
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    // LOGGO
                    if (currentThreadId.HasValue)
                        new DataExchangeWriteLog(currentThreadId, null, true) { ProcessName = "ELABORAZIONE Libreria completo - WriteXmlPartial : " + gruppoLibrerie.Descrizione, ErrorID = 5975, ErrorMessage = ex.Message }.LogInCoda();
                    new DataExchangeWriteLog() { ProcessName = "ELABORAZIONE Libreria completo - WriteXmlPartial : " + gruppoLibrerie.Descrizione, ErrorID = 5975, ErrorMessage = ex.Message }.LogInCoda();
                    // Rethrown with the message only after logging 5975. The outer catch logs it
                    // again as 5978.
                    throw new Exception(ex.Message);
                }
                try
                {
                    // Copio il file nella directory di output ed elimino quello appena scritto
                    if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(sbXMLOutput.ToString()), "", true, dbIQuote))
                    {
                        // File.Move throws when the destination exists, so any earlier copy in
                        // OldReceived is deleted first.
                        if (File.Exists(Path.Combine(sPathOldReceived, sbXMLOutput.ToString())))
                            File.Delete(Path.Combine(sPathOldReceived, sbXMLOutput.ToString()));

                        // Runs while the file is still in the brand folder, before the move.
                        ChecksForDependenciesBeforeFileMove(Path.Combine(sPath, sbXMLOutput.ToString()), dbIQuote);
                        File.Move(Path.Combine(sPath, sbXMLOutput.ToString()), Path.Combine(sPathOldReceived, sbXMLOutput.ToString()));
                    }
                    else
                        throw new Exception("Eliminazione da dataexchange in base al nome (inizia per) non riuscita.");
                }
                catch (Exception ex)
                {
                    // LOGGO
                    if (currentThreadId.HasValue)
                        new DataExchangeWriteLog(currentThreadId, null, true) { ProcessName = "ELABORAZIONE Libreria completo - Move file in OldReceived", RowNumber = 5973, ErrorMessage = ex.Message }.LogInCoda();
                    new DataExchangeWriteLog() { ProcessName = "ELABORAZIONE Libreria completo - Move file in OldReceived", RowNumber = 5973, ErrorMessage = ex.Message }.LogInCoda();
                    throw new Exception(ex.Message);
                }


                #region ELABORAZIONE Libreria completo - Navigation

                // Recupero i dati per la navigazione
                gruppoLibrerie = dbIQuote.Brands.AsNoTracking().Include(p => p.Parent).FirstOrDefault(x => x.Id == gruppoLibrerie.Id);

                // The brand was reloaded without tracking just above, so the name and log below
                // use the version now stored in the database.
                CurrentExchange = new DataExchange(DataExchangeType.Navigation);

                // Elimino i dati precedenti
                var isOk = ClearAllNavigation(dbIQuote);

                // The importer must write into the same instance that is written to XML below.
                articleImporter.CurrentExchange = CurrentExchange;

                // Creo il xml per dataExchange
                sbXMLOutput.Clear();
                // A captured version 4 and a reloaded 5 give "BrandA_Excel_export_top4_ver5.xml".
                sbXMLOutput.Append(gruppoLibrerie.Descrizione + "_Excel_export_top" + lastUpdateVersion.ToString() + "_ver" + (gruppoLibrerie.LastUpdateVersion ?? 0).ToString() + ".xml");

                // Scrivo aggiornamento dataExchange
                bLogInAdd = DownloadLogInAdd(DataExchangeType.Article, gruppoLibrerie.Descrizione, (gruppoLibrerie.LastUpdateVersion ?? 0));

                // Scrivo aggiornamento dataExchange
                if (!articleImporter.CheckAndClearOldSetsDataExchangeAction(iQuote_Globals.SetDataExchange.AllFields.MANUFACTURER_BRAND_FOR_ARTICLES, dbIQuote, currentThreadId))
                    throw new Exception("Errore durante la pulizia dei dati precedenti.");

                // Fills the navigation exchange from the NAVIGATION sheet. No thread id is passed
                // here.
                articleImporter.RememberMyDirectoryToContinue(ds.Tables["NAVIGATION"], dbIQuote, gruppoLibrerie, null);

                try
                {
                    // Navigation is written with WriteXml, not WriteXmlPartial as for articles.
                    // Failures are logged as 5974.
                    CurrentExchange.WriteXml(Path.Combine(sPath, sbXMLOutput.ToString()), false, "", "", "", null, null, false, null);
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    // LOGGO
                    if (currentThreadId.HasValue)
                        new DataExchangeWriteLog(currentThreadId, null, true) { ProcessName = "ELABORAZIONE Libreria completo - WriteXml : " + gruppoLibrerie.Descrizione, ErrorID = 5974, ErrorMessage = ex.Message }.LogInCoda();
                    new DataExchangeWriteLog() { ProcessName = "ELABORAZIONE Libreria completo - WriteXml : " + gruppoLibrerie.Descrizione, ErrorID = 5974, ErrorMessage = ex.Message }.LogInCoda();
                    throw new Exception(ex.Message);
                }
                try
                {
                    // Copio il file nella directory di output
                    if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(sbXMLOutput.ToString()), "", true, dbIQuote))
                    {
                        // Same rule as the article file: the old copy is removed so File.Move can
                        // succeed.
                        if (File.Exists(Path.Combine(sPathOldReceived, sbXMLOutput.ToString())))
                            File.Delete(Path.Combine(sPathOldReceived, sbXMLOutput.ToString()));

                        ChecksForDependenciesBeforeFileMove(Path.Combine(sPath, sbXMLOutput.ToString()), dbIQuote);
                        File.Move(Path.Combine(sPath, sbXMLOutput.ToString()), Path.Combine(sPathOldReceived, sbXMLOutput.ToString()));
                    }
                    else
                        throw new Exception("Eliminazione da dataexchange in base al nome (inizia per) non riuscita.");
                }
                catch (Exception ex)
                {
                    // LOGGO
                    if (currentThreadId.HasValue)
                        new DataExchangeWriteLog(currentThreadId, null, true) { ProcessName = "ELABORAZIONE Libreria completo - Move file in OldReceived : " + gruppoLibrerie.Descrizione, ErrorID = 5976, ErrorMessage = ex.Message }.LogInCoda();
                    new DataExchangeWriteLog() { ProcessName = "ELABORAZIONE Libreria completo - Move file in OldReceived : " + gruppoLibrerie.Descrizione, ErrorID = 5976, ErrorMessage = ex.Message }.LogInCoda();
                    throw new Exception(ex.Message);
                }
                #endregion

                #region  ELABORAZIONE Libreria completo - Immagini
                // Sposto le immagini se ci sono
                List<string> aFilesImmNotDel = new List<string>();

                // Preparo il dataexchange
                CurrentExchange = new DataExchange(DataExchangeType.PriceList);

                // Fills aFilesImmNotDel with the paths of image files still to be moved into the
                // library.
                articleImporter.ImportaImmagini(ds.Tables["IMAGES"], dbIQuote, gruppoLibrerie, currentThreadId, ref aFilesImmNotDel);

                // Sposto le immagini
                if (aFilesImmNotDel.Count > 0)
                {
                    foreach (string fileName in aFilesImmNotDel)
                    {
                        // A failed image is counted and logged as 5977, and the loop goes on with
                        // the remaining images.
                        try
                        {

                            // Images pass the brand description to TryImport, while the XML
                            // exports pass an empty string.
                            if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(fileName), gruppoLibrerie.Descrizione, true, dbIQuote))
                            {
                                // With no parent and LibraryFolder "X\Y", the result is LibPath
                                // followed by "X\Y\" and the file name. With a parent it is
                                // LibPath followed by "X\" and the file name. No separator is
                                // inserted after LibPath.
                                string fileNameTo = string.Format(@"{0}{1}\{2}", IQuoteContext.LibPath, gruppoLibrerie.Parent == null ? gruppoLibrerie.LibraryFolder : System.IO.Path.GetDirectoryName(gruppoLibrerie.LibraryFolder), Path.GetFileName(fileName));
                                // The destination is cleared first because File.Move does not
                                // overwrite.
                                if (File.Exists(fileNameTo))
                                    File.Delete(fileNameTo);
                                ChecksForDependenciesBeforeFileMove(fileName, dbIQuote);
                                File.Move(fileName, fileNameTo);
                            }
                            else
                                throw new Exception("Eliminazione da dataexchange in base al nome (inizia per) non riuscita.");
                        }
                        catch (Exception ex)
                        {
                            numWarnings++;
                            // LOGGO
                            if (currentThreadId.HasValue)
                                new DataExchangeWriteLog(currentThreadId, null, true) { ProcessName = "ELABORAZIONE Libreria completo - Move images : " + fileName, ErrorID = 5977, ErrorMessage = ex.Message }.LogInCoda();
                            new DataExchangeWriteLog() { ProcessName = "ELABORAZIONE Libreria completo - Move images : " + fileName, ErrorID = 5977, ErrorMessage = ex.Message }.LogInCoda();
                        }
                    }
                }
                #endregion
                // Sent after articles, navigation and images are in place, before documents are
                // imported.
                ThreadManagerController.NotifyLibraryUpdated(gruppoLibrerie.Descrizione);

                // Documents come from the MAIN sheet. The file list is regenerated afterwards so
                // it includes them.
                articleImporter.ImportaDocumenti(ds.Tables["MAIN"], gruppoLibrerie, currentThreadId, dbIQuote);
                GeneraFileListaFiles(gruppoLibrerie.Descrizione, false, null, dbIQuote);
            }
            catch (Exception ex)
            {
                // ORing keeps any bits set by earlier steps and adds 2 for the failure.
                numWarnings = numWarnings | 2;
                // LOGGO
                if (currentThreadId.HasValue)
                    new DataExchangeWriteLog(currentThreadId, null, true) { ProcessName = "ELABORAZIONE Libreria completo", ErrorID = 5978, ErrorMessage = ex.Message }.LogInCoda();
                new DataExchangeWriteLog() { ProcessName = "ELABORAZIONE Libreria completo", ErrorID = 5978, ErrorMessage = ex.Message }.LogInCoda();
            }
            return numWarnings;
        }
    }
}
