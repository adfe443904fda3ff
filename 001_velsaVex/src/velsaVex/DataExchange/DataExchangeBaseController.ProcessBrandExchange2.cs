/*
 * Imports a brand's Excel workbook in stages and returns a status code. It first moves the brand's
 * listed files into its import folder and reads the workbook into a DataSet. It then runs article,
 * tag, technology and variable imports into an article exchange, writes that exchange as XML and
 * loads it through BrandDataSyncController.TryImport. After reloading the brand from a fresh
 * context it builds and loads a navigation XML the same way, then loads each price-list XML
 * produced by ImportPriceLists. Each XML that loads is moved to a "Trasferte" folder, and the
 * shared CurrentExchange field is replaced before each stage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Http;
using ArticleImport;
using velsaVex.Controllers;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Returns 0 when a file move reports no server file, and 2 when the workbook is missing,
        /// fails validation or any step throws. Otherwise it returns the OR of the import step
        /// results plus one for each price-list file that failed to load.
        /// </summary>
        private int ProcessBrandExchange2(velsaVex.Models.Brand b, DAL.IQuoteContext db, Guid? idStoricoImportCSV)
        {
            // Each import step ORs its result into this value, and bit 2 marks a failed step.
            int returnCode = 0;
            // Declared outside the try so the outer catch can delete the user's workbook after a
            // failure.
            string userFile = null;
            try
            {
                BrandDataSyncController brandSync = new BrandDataSyncController();

                // Captured before any import so the navigation file name can still record the
                // starting version after the brand is reloaded from a new context.
                var LastUpdatedVersion = b.LastUpdateVersion.GetValueOrDefault();

                CurrentExchange = new velsaVex.DataExchange.DataExchange(DataExchangeType.Article);
                // The importer writes into the same exchange object that CurrentExchange holds, so
                // both refer to the article exchange until the navigation stage reassigns de.
                ArticleImportController4 deInsertBrands = new ArticleImportController4() { de = CurrentExchange };

                // Filled by reference in ImportPriceLists, and the list is replaced again just
                // before that call.
                List<string> ListaNomeFileCaricati = new List<string>();

                //Prende il percorso della cartella di import
                string DirectoryFiles = Path.Combine(LibPath, "Import", b.LibraryFolder);

                // A brand with a Parent puts its loaded XML files under the parent's Descrizione
                // folder, otherwise under its own LibraryFolder.
                string DirectoryTrasferte = Path.Combine(LibPath, "Import", b.Parent != null ? b.Parent.Descrizione : b.LibraryFolder, "Trasferte");

                //Carica tutte le cartelle di import con una istanza di DirectoryInfo
                DirectoryInfo directory = Directory.CreateDirectory(DirectoryFiles);

                // CreateDirectory does nothing if the folder exists, so both folders are
                // guaranteed to exist before any File.Move.
                Directory.CreateDirectory(DirectoryTrasferte);

                //Percorso di esportazione

                string ExportPath = Path.Combine(LibPath, "Import", b.LibraryFolder);


                //Nome del file da caricare per il Brand in esame
                List<string> ListaFileDaCaricare = GetListaFilesToLoadByBrand(db, b, ".xls");

                // This first lookup chooses the move target: with no user workbook yet, each file
                // keeps its own name in ExportPath; with one, every file is moved onto the user
                // file path.
                userFile = GetFileUtente(ExportPath, idStoricoImportCSV, ".xlsx");

                // Only the last file's result survives the loop, and an empty list leaves this
                // true.
                bool iExistServerFile = true;

                foreach (var fts in ListaFileDaCaricare)
                {
                    iExistServerFile = SpostaNelFileSystem(fts, string.IsNullOrEmpty(userFile) ? Path.Combine(ExportPath, Path.GetFileName(fts)) : userFile, idStoricoImportCSV);
                }

                // 0 signals that nothing was imported, which is distinct from the error code 2.
                if (iExistServerFile == false)
                {
                    return 0;
                }

                // Looked up again because the moves above may have just placed the workbook.
                userFile = GetFileUtente(ExportPath, idStoricoImportCSV, ".xlsx");

                if (string.IsNullOrEmpty(userFile))
                {   //Non esiste un file listino Brand
                    // 2 is the shared failure code, the same value the outer catch returns.
                    return 2;
                }

                //Trasforma il file excel in dataset
                DataSet data = new ReadExcelFiles().ReadExcel(userFile, false);

                //Controlla se il file è stato caricato
                if (deInsertBrands.ValidateImportData(data, idStoricoImportCSV) == 2)
                {
                    return 2;
                }

                // Checked against LastUpdateVersion + 1, the version this article XML will carry;
                // a null version counts as 0.
                CheckDuplicato(DataExchangeType.Article, b.Descrizione, b.LastUpdateVersion.GetValueOrDefault() + 1);

                // Import cannot start unless preparation succeeds, and the thrown exception ends
                // in the outer catch, which returns 2.
                if (!deInsertBrands.PrepareImport(ResourceStrings.StringTable.GetParameterName(989827), db, idStoricoImportCSV))
                    throw new Exception(ResourceStrings.StringTable.GetParameterName(994847));

                //test if exist Sheet "Articoli"
                if (((returnCode = returnCode | deInsertBrands.ImportArticles(data.Tables["Articoli"], db, b, idStoricoImportCSV)) & 2) != 0)
                    throw new Exception("Import Article Err");

                // Same pattern as the article step: for example a running 1 ORed with a step
                // result of 2 gives 3, and 3 & 2 is non-zero, so it throws.
                if (((returnCode = returnCode | deInsertBrands.ImportArticleTags(data.Tables["Articoli"], db, b, idStoricoImportCSV)) & 2) != 0)
                    throw new Exception("Import Store Err");

                if (((returnCode = returnCode | deInsertBrands.ImportBrandArticles2(data.Tables["Articoli"], data.Tables["Tecnologie"], db, b, idStoricoImportCSV)) & 2) != 0)
                    throw new Exception("Import Tecnology Err");

                // Unlike the other steps, this one reads the "Sheet1" table.
                if (((returnCode = returnCode | deInsertBrands.ImportArticles2(data.Tables["Sheet1"], db, b, idStoricoImportCSV)) & 2) != 0)
                    throw new Exception("Import Variables Err");

                // This result is not merged into returnCode, so it cannot stop the run.
                deInsertBrands.ImportBrandArticles(data.Tables["Articoli"], data.Tables[ResourceStrings.StringTable.GetParameterName(7469)], db, b, idStoricoImportCSV);

                // For a brand "X" at version 4 this gives "X#4#5.xml"; with a null version it
                // gives "X#0#1.xml".
                string namefilexmlart = b.Descrizione + "#" + b.LastUpdateVersion.GetValueOrDefault().ToString() + "#" + (b.LastUpdateVersion.GetValueOrDefault() + 1).ToString() + ".xml";

                try
                {
                    // CurrentExchange is cleared only after the write succeeds.
                    CurrentExchange.WriteXmlPartial(Path.Combine(DirectoryFiles, namefilexmlart), false, "", "", "", null, null, null, idStoricoImportCSV);
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    // Logs to the import-history log when an id is given, and always to the
                    // general log; the rethrow keeps only the message, and the outer catch logs it
                    // again.
                    if (idStoricoImportCSV != null)
                    {
                        new DataExchangeWriteLog(idStoricoImportCSV, null, true) { ProcessName = ResourceStrings.StringTable.GetParameterName(996250) + b.Descrizione, ErrorID = 5150, ErrorMessage = ex.Message }.AddNew();
                    }
                    new DataExchangeWriteLog() { ProcessName = ResourceStrings.StringTable.GetParameterName(996250) + b.Descrizione, ErrorID = 5150, ErrorMessage = ex.Message }.AddNew();
                    throw new Exception(ex.Message);
                }

                try
                {
                    // TryImport receives the file name without its extension; on success any older
                    // copy in Trasferte is deleted first, because File.Move throws when the
                    // destination exists.
                    if (brandSync.TryImport(null, Path.GetFileNameWithoutExtension(namefilexmlart), "", true, db))
                    {
                        if (File.Exists(Path.Combine(DirectoryTrasferte, namefilexmlart)))
                        {
                            File.Delete(Path.Combine(DirectoryTrasferte, namefilexmlart));
                        }

                        // The version marker is handled while the XML is still in DirectoryFiles,
                        // before the move.
                        SpostaVersionMarker(Path.Combine(DirectoryFiles, namefilexmlart), db);

                        File.Move(Path.Combine(DirectoryFiles, namefilexmlart), Path.Combine(DirectoryTrasferte, namefilexmlart));
                    }
                    else
                    {
                        throw new Exception("Errore nell'importazione del file xml");
                    }
                }
                catch (Exception ex)
                {
                    if (idStoricoImportCSV != null)
                    {
                        new DataExchangeWriteLog(idStoricoImportCSV, null, true) { ProcessName = "Load XML Brand Structure: ", RowNumber = 5151, ErrorMessage = ex.Message }.AddNew();
                    }
                    new DataExchangeWriteLog() { ProcessName = "Load XML Brand Structure: ", RowNumber = 5151, ErrorMessage = ex.Message }.AddNew();
                    throw new Exception(ex.Message);
                }

                // Per the comment below, saving loses the collection data, so the brand is reread
                // with its Parent from a new context for the navigation stage.
                db = new DAL.IQuoteContext(idStoricoImportCSV);
                //Aggiorno l'oggetto perchè perde le variabili relative alle collection nell'operazione di salvataggio:

                b = db.Brands
                    .Include(q => q.Parent)
                    .FirstOrDefault(q => q.Id == b.Id);


                ///////////////////////////////////Navigazioni//////////////////////////////////////
                //Esportazione xml per il Brand corrente
                CurrentExchange = new velsaVex.DataExchange.DataExchange(DataExchangeType.Navigation);
                // With a starting version of 4 and a reloaded version of 5 this gives
                // "X#Navigazione#4#5.xml".
                string namefilexmlnav = b.Descrizione + "#Navigazione#" + LastUpdatedVersion.ToString() + "#" + b.LastUpdateVersion.GetValueOrDefault().ToString() + ".xml";

                // The importer must write into the new navigation exchange before PrepareImport
                // and ImportBrandNavigation run.
                deInsertBrands.de = CurrentExchange;

                // Unlike the article check, this uses the reloaded version without adding 1.
                CheckDuplicato(DataExchangeType.Navigation, b.Descrizione, b.LastUpdateVersion.GetValueOrDefault());

                if (!deInsertBrands.PrepareImport(ResourceStrings.StringTable.GetParameterName(989827), db, idStoricoImportCSV))
                {
                    throw new Exception(ResourceStrings.StringTable.GetParameterName(994847));
                }

                if (((returnCode = returnCode | deInsertBrands.ImportBrandNavigation(data.Tables["Articoli"], db, b, idStoricoImportCSV)) & 2) != 0)
                {
                    throw new Exception("Generic Err");
                }


                try
                {
                    // This stage uses WriteXml rather than the WriteXmlPartial call of the article
                    // stage.
                    MemoryStream stream = CurrentExchange.WriteXml(Path.Combine(DirectoryFiles, namefilexmlnav), false, "", "", "", null, null, false, null);
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    if (idStoricoImportCSV != null)
                    {
                        // Same logging and rethrow pattern as the article stage, with error id
                        // 5152.
                        new DataExchangeWriteLog(idStoricoImportCSV, null, true) { ProcessName = "Create XML Brand Navigation structure: " + b.Descrizione, ErrorID = 5152, ErrorMessage = ex.Message }.AddNew();
                    }
                    new DataExchangeWriteLog() { ProcessName = "Create XML Brand Navigation structure: " + b.Descrizione, ErrorID = 5152, ErrorMessage = ex.Message }.AddNew();
                    throw new Exception(ex.Message);
                }

                try
                {
                    // Same load, replace and move sequence as the article XML.
                    if (brandSync.TryImport(null, Path.GetFileNameWithoutExtension(namefilexmlnav), "", true, db))
                    {
                        if (File.Exists(Path.Combine(DirectoryTrasferte, namefilexmlnav)))
                        {
                            File.Delete(Path.Combine(DirectoryTrasferte, namefilexmlnav));
                        }

                        SpostaVersionMarker(Path.Combine(DirectoryFiles, namefilexmlnav), db);

                        File.Move(Path.Combine(DirectoryFiles, namefilexmlnav), Path.Combine(DirectoryTrasferte, namefilexmlnav));
                    }
                    else
                    {
                        throw new Exception("Errore nell'importazione del file xml");
                    }
                }
                catch (Exception ex)
                {
                    if (idStoricoImportCSV != null)
                    {
                        // Uses error id 5153, so navigation load failures can be told apart from
                        // article ones.
                        new DataExchangeWriteLog(idStoricoImportCSV, null, true) { ProcessName = ResourceStrings.StringTable.GetParameterName(996034) + b.Descrizione, ErrorID = 5153, ErrorMessage = ex.Message }.AddNew();
                    }
                    new DataExchangeWriteLog() { ProcessName = ResourceStrings.StringTable.GetParameterName(996034) + b.Descrizione, ErrorID = 5153, ErrorMessage = ex.Message }.AddNew();
                    throw new Exception(ex.Message);
                }
                ///////////////////////////////////Fine Navigazioni//////////////////////////////////////


                //////////////////////////////////Price List/////////////////////////////////////////////
                ListaNomeFileCaricati = new List<string>();

                CurrentExchange = new velsaVex.DataExchange.DataExchange(DataExchangeType.PriceList);
                // ImportPriceLists reads the "ListeDefaultAssistant" table and adds the paths of
                // the XML files it produces to the list.
                deInsertBrands.ImportPriceLists(data.Tables["ListeDefaultAssistant"], db, b, idStoricoImportCSV, ref ListaNomeFileCaricati);
                if (ListaNomeFileCaricati.Count > 0)
                {
                    foreach (string file in ListaNomeFileCaricati)
                    {
                        try
                        {
                            // Unlike the article and navigation loads, this passes the brand's
                            // Descrizione as the third argument.
                            if (brandSync.TryImport(null, Path.GetFileNameWithoutExtension(file), b.Descrizione, true, db))
                            {
                                // LibPath is joined by plain concatenation, so it must end with a
                                // separator; for a child brand whose LibraryFolder is "P\\C" the
                                // file goes to "Import\\P\\" followed by its name.
                                string filename = string.Format("{0}Import\\{1}\\{2}", DAL.IQuoteContext.LibPath, b.Parent == null ? b.LibraryFolder : Path.GetDirectoryName(b.LibraryFolder), Path.GetFileName(file));
                                if (File.Exists(filename))
                                {
                                    File.Delete(filename);
                                }
                                SpostaVersionMarker(file, db);
                                File.Move(file, filename);

                            }
                            else
                            {
                                throw new Exception("Errore nell'importazione del file xml");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed price-list file does not stop the run: the count is raised,
                            // the failure is logged and the next file is tried.
                            returnCode++;
                            if (idStoricoImportCSV != null)
                            {
                                new DataExchangeWriteLog(idStoricoImportCSV, null, true) { ProcessName = "Load PriceList XML Structure: " + file, ErrorID = 5154, ErrorMessage = ex.Message }.AddNew();
                            }

                            new DataExchangeWriteLog() { ProcessName = "Load PriceList XML Structure: " + file, ErrorID = 5154, ErrorMessage = ex.Message }.AddNew();
                        }
                    }
                }
                ///////////////////////////////Fine Price List////////////////////////////////////////

                ThreadManagerController.removeThreadRunningWrapper(b.Descrizione);

                // Combinations are saved from the Articoli and Tecnologie tables only after every
                // XML stage has finished.
                deInsertBrands.SalvaCombinazioni(data.Tables["Articoli"], data.Tables["Tecnologie"], b,
                    idStoricoImportCSV, db);


                // Rebuilds the brand's file list so it covers the files moved above.
                GeneraFileListaFiles(b.Descrizione, false, null, db);

                return returnCode;
            }
            catch (Exception ex)
            {
                // The outer catch logs the full exception text, including the stack trace, under
                // the ".xlsx" process name.
                if (idStoricoImportCSV != null)
                {
                    new DataExchangeWriteLog(idStoricoImportCSV, null, true) { ProcessName = ".xlsx", ErrorID = 5751, ErrorMessage = ex.ToString() }.AddNew();
                }

                new DataExchangeWriteLog() { ProcessName = ".xlsx", ErrorID = 5751, ErrorMessage = ex.ToString() }.AddNew();

                // The user's workbook is deleted after a failure, and any error while deleting it
                // is ignored.
                if (!string.IsNullOrEmpty(userFile))
                {
                    try
                    {
                        File.Delete(userFile);
                    }
                    catch (Exception)
                    {

                    }
                }

                // Every exception that reaches this catch is reported as the failure code 2.
                return 2;
            }
        }
    }
}
