/*
 * Imports one brand's library from a LibrarySqlite .dbsqlite workbook and publishes the results as
 * XML exchange files. The workbook is copied into the brand's Library folder, read into a DataSet,
 * and handed to an ArticleDescriptionImporter for articles, descriptions, links, navigation and
 * price lists. Each XML file is written into the brand folder, checked with
 * BrandDataSyncController.TryImport, converted by SqLite2Excel and then moved into a Validate
 * folder. The shared CurrentExchange field is replaced before each stage and the importer's de is
 * pointed at it, so the stages must run in this order. It ends by recording history and rebuilding
 * the brand's file list and zip through GeneraFileListaFiles with the same context.
 */
using ArticleImport;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Returns a code in which the value 2 marks failure. It returns 2 when no workbook is
        /// found, and Result with 2 OR'd in when any step throws. Otherwise it returns the OR of
        /// the article and description import codes plus one for each image that fails to publish.
        /// Errors are logged here and never rethrown to the caller.
        /// </summary>
        internal int ImportBrandData2(Brand record, IQuoteContext db, Guid? IDProcesso)
        {
            int Result = 0;
            BrandDataSyncController BrandSync = new BrandDataSyncController();
            try
            {
                // A brand that was never updated counts as version 0, so its first article file is
                // named with versions 0 and 1.
                int LastUpdateVersion = record.LastUpdateVersion ?? 0;


                //Directory di Pubblicazione finale articoli
                string plistinoPath = Path.Combine(LibPath, "Library", record.LibraryFolder);
                //Directory di Pubblicazione Variazioni
                string LibraryPath = Path.Combine(this.LibPath, "Library", record.Parent != null ? record.Parent.Descrizione : record.LibraryFolder, "Validate");
                //Directory di Lavoro
                System.IO.DirectoryInfo di = Directory.CreateDirectory(plistinoPath);
                // Validate sits under the parent's Descrizione when the brand has a parent, so
                // child brands share one Validate folder. Without a parent it sits under the
                // brand's own folder.
                Directory.CreateDirectory(LibraryPath);

                // This is the same path as plistinoPath, so the copied workbook and the written
                // XML files land in one folder.
                string ExchangeFolder = Path.Combine(LibPath, "Library", record.LibraryFolder);
                //Copia i files dell'archivio excel di lavoro
                foreach (var file in (GetExchangeFiles(db, record, "LibrarySqlite")))
                {
                    // Existing copies are overwritten, so the folder holds the latest exchange
                    // files.
                    File.Copy(file, Path.Combine(ExchangeFolder, Path.GetFileName(file)), true);
                }
                //Ricerco il file Articoli nella Directory di lavoro
                string EarFileName = Directory.GetFiles(ExchangeFolder, "LibrarySqlite*", SearchOption.AllDirectories).Where(f => Path.GetExtension(f) == ".dbsqlite").FirstOrDefault();
                // The search is recursive, and the extension test is case-sensitive, so only a
                // lower-case ".dbsqlite" matches. With no match nothing is imported and 2 is
                // returned without a log entry.
                if (String.IsNullOrEmpty(EarFileName)) return 2;

                //Verifico se sono state fatte modifiche al file excel
                CurrentExchange = new DataExchange(DataExchangeType.Article);
                // Every importer call below reads the first table of this DataSet.
                DataSet ds = new ReadExcelFiles().ReadExcelAndConvertToDataSet(EarFileName, false);
                bool hasEarModification = CheckExchangeUpdated(DataExchangeType.Article, record.Descrizione, LastUpdateVersion + 1);
                // The importer writes into de, which is the Article exchange at this point.
                ArticleDescriptionImporter Importer = new ArticleDescriptionImporter() { de = CurrentExchange };

                //Controlla il file
                if (!Importer.ValidaFile("Articoli", db, IDProcesso))
                {
                    throw new Exception("File del listino non valido");
                }
                //Valida Articoli
                if (((Result = Result | Importer.ImportArticles(ds.Tables[0], record, db, IDProcesso)) & 2) != 0)
                {
                    // Result accumulates the OR of the importer codes. If the article import sets
                    // bit 2, the method throws to the outer catch, which logs error 5501.
                    throw new Exception("Errore interno di validazione");
                }
                //Valida Descrizioni
                if (((Result = Result | Importer.ImportArticleDescriptions(ds.Tables[0], record, db, IDProcesso)) & 2) != 0)
                {
                    // Descriptions are imported only after articles passed, with the same bit 2
                    // check.
                    throw new Exception("Errore interno di validazione");
                }

                int newLastUpdateVersion = Importer.ImportArticleLinks(ds.Tables[0], record, db, IDProcesso);

                // For brand X at version 4 this gives X_4_5.xml.
                string ExchangeFileName1 = record.Descrizione + "_" + LastUpdateVersion.ToString() + "_" + (LastUpdateVersion + 1).ToString() + ".xml";
                //Scrive l'archivio e lo salva nella Directory di pubblicazione
                try
                {

                    // The file is written into the brand folder first and moves to Validate only
                    // after TryImport accepts it.
                    CurrentExchange.WriteXmlPartial(Path.Combine(plistinoPath, ExchangeFileName1), false, "", "", "", null, null, null, IDProcesso);
                    // Clearing the field lets the next stage start from a fresh exchange.
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    // With a process id the error also goes to that process's log, as well as to
                    // the general log. Only the message is then rethrown for the outer catch.
                    if (IDProcesso != null)
                        new DataExchangeWriteLog(IDProcesso, null, true) { ProcessName = "Errore in esportazione articoli di " + record.Descrizione, ErrorID = 5498, ErrorMessage = ex.Message }.Write();
                    new DataExchangeWriteLog() { ProcessName = "Errore in esportazione articoli di " + record.Descrizione, ErrorID = 5498, ErrorMessage = ex.Message }.Write();
                    throw new Exception(ex.Message);
                }
                try
                {
                    // TryImport receives the file name without its extension.
                    if (BrandSync.TryImport(null, Path.GetFileNameWithoutExtension(ExchangeFileName1), "", true, db))
                    {
                        if (System.IO.File.Exists(Path.Combine(LibraryPath, ExchangeFileName1)))
                        {
                            // The old copy is deleted first because File.Move throws when the
                            // destination already exists.
                            System.IO.File.Delete(Path.Combine(LibraryPath, ExchangeFileName1));
                        }

                        SqLite2Excel(System.IO.Path.Combine(plistinoPath, ExchangeFileName1), db);


                        // The file is moved only after SqLite2Excel has processed it in the brand
                        // folder.
                        System.IO.File.Move(Path.Combine(plistinoPath, ExchangeFileName1), Path.Combine(LibraryPath, ExchangeFileName1));
                    }
                    else
                    {
                        throw new Exception("Errore file non valido");
                    }

                }
                catch (Exception ex)
                {
                    if (IDProcesso != null)
                        new DataExchangeWriteLog(IDProcesso, null, true) { ProcessName = "Errore in validazione articoli di ", RowNumber = 5496, ErrorMessage = ex.Message }.Write();
                    new DataExchangeWriteLog() { ProcessName = "Errore in validazione articoli di ", RowNumber = 5496, ErrorMessage = ex.Message }.Write();
                    throw new Exception(ex.Message);
                }


                // The brand is reloaded without tracking, so LastUpdateVersion is read from the
                // database as it stands after the imports. Parent is loaded too, for the image
                // paths below.
                record = db.Brands.Include(b => b.Parent).AsNoTracking().FirstOrDefault(b => b.Id == record.Id);
                //Genera Navigazione
                //Prepara un Archivio Navigazione di confronto per la pubblicazione Navigazione
                CurrentExchange = new DataExchange(DataExchangeType.Navigation);
                bool CreaNavigazione = WriteNavigazioneToXml(db);
                // Points the importer at the new Navigation exchange.
                Importer.de = CurrentExchange;

                // The name spans the version before the import to the reloaded one, e.g.
                // X_Nav_4_5.xml when the brand is now at 5.
                string ExchangeFileName2 = record.Descrizione + "_Nav_" + LastUpdateVersion.ToString() + "_" + (record.LastUpdateVersion ?? 0).ToString() + ".xml";

                CheckExchangeUpdated(DataExchangeType.Navigation, record.Descrizione, record.LastUpdateVersion ?? 0);

                if (!Importer.ValidaFile("Articoli", db, IDProcesso))
                {
                    throw new Exception("File del listino non valido");
                }

                // The version update runs after the second validation and before the navigation
                // file is written.
                Importer.UpdateLastUpdateVersion(ds.Tables[0], db, record, null);

                try
                {
                    var stream = CurrentExchange.WriteXml(Path.Combine(plistinoPath, ExchangeFileName2), false, "", "", "", null, null, false, null);
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    if (IDProcesso != null)
                        new DataExchangeWriteLog(IDProcesso, null, true) { ProcessName = "Errore in esportazione Naviazione di " + record.Descrizione, ErrorID = 5497, ErrorMessage = ex.Message }.Write();
                    new DataExchangeWriteLog() { ProcessName = "Errore in esportazione Naviazione di " + record.Descrizione, ErrorID = 5497, ErrorMessage = ex.Message }.Write();
                    throw new Exception(ex.Message);
                }
                try
                {
                    if (BrandSync.TryImport(null, Path.GetFileNameWithoutExtension(ExchangeFileName2), "", true, db))
                    {
                        if (System.IO.File.Exists(Path.Combine(LibraryPath, ExchangeFileName2)))
                        {
                            System.IO.File.Delete(Path.Combine(LibraryPath, ExchangeFileName2));
                        }

                        SqLite2Excel(System.IO.Path.Combine(plistinoPath, ExchangeFileName2), db);

                        // This follows the same delete, convert and move order as the article
                        // file.
                        System.IO.File.Move(Path.Combine(plistinoPath, ExchangeFileName2), Path.Combine(LibraryPath, ExchangeFileName2));
                    }
                    else
                    {
                        throw new Exception("Errore file non valido");
                    }

                }
                catch (Exception ex)
                {
                    if (IDProcesso != null)
                        new DataExchangeWriteLog(IDProcesso, null, true) { ProcessName = "Errore in validazione navigazione di " + record.Descrizione, ErrorID = 5499, ErrorMessage = ex.Message }.Write();
                    new DataExchangeWriteLog() { ProcessName = "Errore in validazione navigazione di " + record.Descrizione, ErrorID = 5499, ErrorMessage = ex.Message }.Write();
                    throw new Exception(ex.Message);
                }

                List<string> ImagesList = new List<string>();

                CurrentExchange = new DataExchange(DataExchangeType.PriceList);
                // The reloaded record carries Parent, which the image target path below needs.
                CurrentExchange.Brand = record;

                DataTable PriceList = ds.Tables["PriceList"];
                DataTable MultiPriceList = ds.Tables["StandardPriceList"];

                // ImportPriceLists adds the files to publish to ImagesList through the ref
                // argument.
                int row = Importer.ImportPriceLists(ds.Tables[0], db, record, IDProcesso, ref ImagesList);

                if (ImagesList.Count > 0)
                {
                    foreach (string item in ImagesList)
                    {
                        try
                        {
                            if (BrandSync.TryImport(null, Path.GetFileNameWithoutExtension(item), record.Descrizione, true, db))
                            {
                                // Without a parent, the file goes into the brand's LibraryFolder
                                // under LibPath. With a parent it goes to the folder above, e.g.
                                // LibraryFolder "A/B" gives LibPath\A\ plus the file name.
                                string path = String.Format(@"{0}\{1}\{2}", IQuoteContext.LibPath, (CurrentExchange.Brand.Parent == null ? CurrentExchange.Brand.LibraryFolder : Path.GetDirectoryName(CurrentExchange.Brand.LibraryFolder)), Path.GetFileName(item));
                                if (System.IO.File.Exists(path))
                                {
                                    System.IO.File.Delete(path);
                                }

                                SqLite2Excel(item, db);

                                System.IO.File.Move(item, path);
                            }
                            else
                            {
                                throw new Exception("Errore file non valido");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed image adds one to Result and is logged, and the loop goes
                            // on to the next image.
                            Result++;
                            if (IDProcesso != null)
                                new DataExchangeWriteLog(IDProcesso, null, true) { ProcessName = "Errore in pubblicazione Immagine " + item, ErrorID = 5500, ErrorMessage = ex.Message }.Write();
                            new DataExchangeWriteLog() { ProcessName = "Errore in pubblicazione Immagine " + item, ErrorID = 5500, ErrorMessage = ex.Message }.Write();
                        }
                    }
                }
                ThreadManagerController.BrandWriteCopy(record.Descrizione);
                Importer.WriteLibraryHistoryRecord(ds, record, IDProcesso, db);

                // Rebuilds the brand's non-local list and zip. It passes this context, so
                // GeneraFileListaFiles uses it without disposing it.
                this.GeneraFileListaFiles(record.Descrizione, false, null, db);
            }
            catch (Exception ex)
            {
                // Any step that throws sets bit 2 while keeping the bits already in Result.
                Result = Result | 2;
                if (IDProcesso != null)
                    new DataExchangeWriteLog(IDProcesso, null, true) { ProcessName = "Errore in importazione libreria", ErrorID = 5501, ErrorMessage = ex.Message }.Write();
                new DataExchangeWriteLog() { ProcessName = "Errore in importazione libreria", ErrorID = 5501, ErrorMessage = ex.Message }.Write();
            }
            return Result;
        }
    }
}
