/*
 * Runs a brand's library update from the csv files in its DataExchange folder. The LP_2_ catalogue
 * is read once into a DataSet, and its first table feeds the Jalrotro controller for the article,
 * row, series and price-change steps; the LP_1_ files feed the price-list imports. CurrentExchange
 * is replaced with a new exchange before each phase and is shared with the Jalrotro instance, so
 * that instance must be repointed whenever it changes. Each written or unregistered file is
 * registered through BrandDataSyncController.TryImport, copied to blob storage and then moved out
 * of the exchange folder. ImportFile loads a brand by name, hands it to a separate importer and
 * reports the outcome to ThreadManagerController.
 */
#region Using Directives

using ArticleImport;
using velsaVex.Controllers;
using velsaVex.DataExchange.Jalrotro;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Http;

#endregion
namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Imports the brand's LP_2_ catalogue csv and its LP_1_ price lists, writes and registers
        /// article and navigation xml files, and archives them. Returns 2 when no catalogue csv is
        /// found. Otherwise it returns result, which step return values are OR-ed into and which
        /// grows by one for each price list that fails to register. Exceptions are logged and
        /// end the run with 2, so callers only see the return value.
        /// </summary>
        internal int ExportBrandFiles(velsaVex.Models.Brand Brand, DAL.IQuoteContext db, Guid? h)
        {
            // One sync controller registers the article xml, the navigation xml and any
            // unregistered price lists.
            BrandDataSyncController brandSync = new BrandDataSyncController();
            // Step values are OR-ed in, ImportPriceList may change this by reference, and each
            // failed price-list registration adds one. For example, if the steps return 0 and two
            // lists fail, the method returns 2.
            int result = 0;

            string fileName = "";     // Nome del consolidato csv generato a partire dai singoli listini
            string originalPath = ""; // Percorso dei Listini
            try
            {
                // Captured before any import, because Brand is reloaded later and the navigation
                // file name pairs this start value with the reloaded one.
                int version = Brand.LastUpdateVersion.GetValueOrDefault();

                // Imposto i percorsi originale e di destinazione
                var destinationPath = Path.Combine(LibPath, "DataExchange", Brand.LibraryFolder); // Path Consolidato
                // A child brand keeps its originals under the parent's Descrizione. For example,
                // with parent description P, files land in LibPath\DataExchange\P\Originali.
                originalPath = Path.Combine(LibPath, "DataExchange", Brand.Parent != null ? Brand.Parent.Descrizione : Brand.LibraryFolder, "Originali"); // Path Originali

               // CreateDirectory returns existing folders unchanged and creates missing ones, so
               // GetFiles below and the later moves into originalPath find their folders.
               DirectoryInfo dOriginal = Directory.CreateDirectory(destinationPath);
               DirectoryInfo dbackup = Directory.CreateDirectory(originalPath);

                // The search is recursive and takes the first match. FirstOrDefault yields null
                // when nothing matches, which the check below treats like an empty name.
                fileName = Directory.GetFiles(destinationPath, "*.csv", SearchOption.AllDirectories)
                                    .Where(f => Path.GetFileName(f).StartsWith("LP_2_" + (Brand.Descrizione)))
                                    .FirstOrDefault();

                // Returns before any exchange is created or any log is written.
                if (string.IsNullOrEmpty(fileName)) return 2;

                //1) Importo l'anagrafica
                CurrentExchange = new DataExchange(DataExchangeType.Article);

                // The same reader is used again later for the LP_1_ price-list files.
                ReadExcelFiles Fuc = new ReadExcelFiles();

            
                // Only the first table of this DataSet is used by every later step.
                DataSet dsPriceFile = Fuc.ColumnReadInCSV(fileName);

               // The enum value with underlying number 0 is logged together with the next version.
               // The same variable is set to 2 for the navigation phase.
               int typeimport = 0;

                //Inserisco informazioni sul log del caricamento
                ProcessBrandExchange((DataExchangeType)typeimport, Brand.Descrizione, Brand.LastUpdateVersion.GetValueOrDefault() + 1);

                //Importo ciascun articolo
                JalrotroDataExchangeController win = new JalrotroDataExchangeController() { CurrentExchange = CurrentExchange };     // Istanza di Jalrotro
                // A missing configuration throws, so the outer catch logs it and returns 2.
                if (!win.GetConfiguration("ImportPath", db, h))
                {
                    throw new Exception("Configurazione del sistema non trovata\nImpossibile proseguire");
                }

                // Procedo a caricare le configurazioni del Brand
                if (((result |= win.ImportJalrotroData(dsPriceFile.Tables[0], Brand, db, h)) & 2) != 0)
                {
                    // The step's value is OR-ed into result before bit 2 is tested. For example, a
                    // step returning 3 sets bits 1 and 2 and stops the run here, and the outer
                    // catch then returns 2 instead of result.
                    throw new Exception("Errore durante il recupero delle informazioni dei Listini");
                }
                
                // Importo le anagraifche dei Prodotti del Brand Jalrotro Art3000
                if (((result |= win.ImportArticles(dsPriceFile.Tables[0], db, h)) & 2) != 0)
                {
                    throw new Exception("Errore durante il caricamento dell'anagrafica Prodotti");
                }

                int sumResult = win.ImportRows(dsPriceFile.Tables[0], db, h);

                // 2) Inserisco anagrafica
                string xmlFileName = Brand.Descrizione + "_" + Brand.LastUpdateVersion.GetValueOrDefault() + "_" + (Brand.LastUpdateVersion.GetValueOrDefault() + 1) + ".xml";
                // The article file name pairs the current version with the next one. For
                // Descrizione D and version 4 it is D_4_5.xml, matching the version passed to
                // ProcessBrandExchange above.
                try
                {
                    // The file is written into destinationPath, where the registration step below
                    // expects to find it.
                    CurrentExchange.WriteXmlPartial(Path.Combine(destinationPath, xmlFileName), false, "", "", "", null, null, null, h);

                    // Cleared only after a successful write, so a failed write leaves the article
                    // exchange in place.
                    CurrentExchange = null;
                }
                catch (Exception exch)
                {
                    // With a handle h, an extra log entry is tied to it, and the plain entry is
                    // written in every case. The rethrown exception carries only the message on to
                    // the outer catch, which logs again and returns 2.
                    if (h != null)
                    {
                        new DataExchangeWriteLog(h, null, true)
                        {
                            ProcessName = "Export anagrafica " + Brand.Descrizione,
                            ErrorID = 5498,
                            ErrorMessage = exch.Message
                        }.Write();
                    }

                    new DataExchangeWriteLog()
                    {
                        ProcessName = "Export anagrafica " + Brand.Descrizione,
                        ErrorID = 5498,
                        ErrorMessage = exch.Message
                    }.Write();

                    throw new Exception(exch.Message);
                }

                try
                {
                    // TryImport receives the name without extension and an empty third argument,
                    // and a false result is treated as a failure.
                    if (brandSync.TryImport(null, Path.GetFileNameWithoutExtension(xmlFileName), "", true, db))
                    {
                        // Sposto il file xml da DataExchange a Originali
                        if (File.Exists(Path.Combine(originalPath, xmlFileName)))
                            File.Delete(Path.Combine(originalPath, xmlFileName));

                        // Faccio il log in Azure blob storage
                        SaveBlobFile(Path.Combine(destinationPath, xmlFileName), db);

                        // The blob copy is taken from destinationPath while the file is still
                        // there. The delete above is needed because File.Move throws if the target
                        // already exists.
                        File.Move(Path.Combine(destinationPath, xmlFileName), Path.Combine(originalPath, xmlFileName));
                    }
                    else
                    {
                        throw new Exception("Errore durante la scrittura della libreria dell'articolo");
                    }
                }
                catch (Exception exwl)
                {
                    if (h != null)
                    {
                        new DataExchangeWriteLog(h, null, true)
                        {
                            ProcessName = "Write XML ",
                            RowNumber = 5496,
                            ErrorMessage = exwl.Message
                        }.Write();
                    }


                    new DataExchangeWriteLog()
                    {
                        ProcessName = "Write XML ",
                        RowNumber = 5496,
                        ErrorMessage = exwl.Message
                    }.Write();

                    throw new Exception(exwl.Message);
                }

                // Reloads the brand untracked, with Parent loaded, so later names and the
                // price-list path read the stored values. If no row has this Id, Brand becomes
                // null and the next access throws, ending the run with 2.
                Brand = db.Brands.Include(b => b.Parent).AsNoTracking().FirstOrDefault(b => b.Id == Brand.Id);

                // A separate exchange collects the navigation data for the second xml file.
                CurrentExchange = new DataExchange(DataExchangeType.Navigation);

                bool navigationReady = PrepareNavigationData(db);

                // The Jalrotro controller keeps a reference to the old exchange, so it must be
                // pointed at the new navigation exchange before GetFinalSeries fills it.
                win.CurrentExchange = CurrentExchange;

                // With 4 at the start and 5 stored after the article import, this would be
                // D_Art3000_4_5.xml.
                string xmlFileNameNavigation = Brand.Descrizione + "_Art3000_" + version + "_" + Brand.LastUpdateVersion.GetValueOrDefault() + ".xml";

                typeimport = 2;
                // Unlike the first call, this passes the reloaded version without adding one.
                ProcessBrandExchange((DataExchangeType)typeimport, Brand.Descrizione, Brand.LastUpdateVersion.GetValueOrDefault());

                // Checked again because win now works on the new navigation exchange.
                if (!win.GetConfiguration("ImportPath", db, h))
                {
                    throw new Exception("Configurazione del sistema non trovata\nImpossibile proseguire");
                }

                // Fills the exchange that win was pointed at above, without a log handle, and its
                // return value is not checked.
                int seriesResult = win.GetFinalSeries(dsPriceFile.Tables[0], Brand, db, null);

                try
                {
                    // Uses WriteXml rather than WriteXmlPartial, and the exchange is cleared only
                    // after a successful write.
                    CurrentExchange.WriteXml(Path.Combine(destinationPath, xmlFileNameNavigation), false, "", "", "", null, null, false, null);

                    CurrentExchange = null;
                }
                catch (Exception exnav)
                {
                    if (h != null)
                    {
                        new DataExchangeWriteLog(h, null, true)
                        {
                            ProcessName = "Export navigazione " + Brand.Descrizione,
                            ErrorID = 5497,
                            ErrorMessage = exnav.Message
                        }.Write();
                    }

                    new DataExchangeWriteLog()
                    {
                        ProcessName = "Export navigazione " + Brand.Descrizione,
                        ErrorID = 5497,
                        ErrorMessage = exnav.Message
                    }.Write();

                    throw new Exception(exnav.Message);
                }

                try
                {
                    // Registers, archives and moves the navigation file in the same order as the
                    // article file.
                    if (brandSync.TryImport(null, Path.GetFileNameWithoutExtension(xmlFileNameNavigation), "", true, db))
                    {
                        // Sposto il file xml da DataExchange a Originali
                        if (File.Exists(Path.Combine(originalPath, xmlFileNameNavigation)))
                            File.Delete(Path.Combine(originalPath, xmlFileNameNavigation));

                        // Faccio il log in Azure blob storage
                        SaveBlobFile(Path.Combine(destinationPath, xmlFileNameNavigation), db);
                        File.Move(Path.Combine(destinationPath, xmlFileNameNavigation), Path.Combine(originalPath, xmlFileNameNavigation));
                    }
                    else
                    {
                        throw new Exception("Errore durante la scrittura della libreria dell'articolo");
                    }
                }
                catch (Exception exwl)
                {
                    if (h != null)
                    {
                        new DataExchangeWriteLog(h, null, true)
                        {
                            ProcessName = "Write XML " + Brand.Descrizione,
                            ErrorID = 5499,
                            ErrorMessage = exwl.Message
                        }.Write();
                    }


                    new DataExchangeWriteLog()
                    {
                        ProcessName = "Write XML " + Brand.Descrizione,
                        ErrorID = 5499,
                        ErrorMessage = exwl.Message
                    }.Write();

                    throw new Exception(exwl.Message);
                }

                //////////// Gestione dei prezzi ////////////////////

                List<string> lsNotRegLists = new List<string>();
                // Takes every LP_1_ csv under destinationPath whose name contains Descrizione
                // anywhere, not only after the prefix.
                List<string> listListino = Directory.GetFiles(destinationPath, "*.csv", SearchOption.AllDirectories).ToList().Where(f => Path.GetFileName(f).StartsWith("LP_1_")).Where(f=>Path.GetFileName(f).Contains(Brand.Descrizione)).ToList();
                DataSet dsListinoFile = new DataSet();
                foreach (var item in listListino)
                {
                    
                    // Each table is named after its file, then cloned (schema and name, no rows)
                    // and filled row by row. A table that already belongs to one DataSet cannot be
                    // added to another, so the copy is what goes into dsListinoFile.
                    foreach (DataTable dtx in Fuc.ReadCSV(item, false).Tables)
                    {
                        dtx.TableName = Path.GetFileNameWithoutExtension(item);
                        DataTable dt = dtx.Clone();

                        for (int j = 0; j < dtx.Rows.Count; j++)
                        {
                            dt.ImportRow(dtx.Rows[j]);
                        }

                        dsListinoFile.Tables.Add(dt);
                    }
                }
                

                // Brand is set on the exchange because the move path for unregistered lists reads
                // CurrentExchange.Brand.
                CurrentExchange = new DataExchange(DataExchangeType.PriceList);
                CurrentExchange.Brand = Brand;

                // Importo le righe a prezzo specifico
                foreach (DataTable dt in dsListinoFile.Tables)
                {
                    List<string> lsNotReg;

                    // result is passed by reference, and the returned paths name files that were
                    // not registered. A null or empty list adds nothing.
                    lsNotReg = win.ImportPriceList(dt, db, Brand, h, ref result, false);
                    if (lsNotReg != null)
                    {
                        if (lsNotReg.Count > 0)
                        {
                            lsNotRegLists.AddRange(lsNotReg);
                        }
                    }
                }
                

                // Se sono presenti i listini non registrari, cerco di gestirli accodandoci il nome del Brand
                if (lsNotRegLists.Count > 0)
                {
                    // Each unregistered file is retried with the brand description as the third
                    // argument. A failure is logged and counted, and the loop goes on with the
                    // next file.
                    foreach (var f in lsNotRegLists)
                    {
                        try
                        {
                            if (brandSync.TryImport(null, Path.GetFileNameWithoutExtension(f), Brand.Descrizione, true, db))
                            {
                                // A brand without a parent moves the file to
                                // LibPath\DataExchange\LibraryFolder. With a parent, it goes to
                                // the folder above LibraryFolder; for example, P\C gives
                                // LibPath\DataExchange\P. The root here is the static
                                // DAL.IQuoteContext.LibPath.
                                string newFile = $@"{DAL.IQuoteContext.LibPath}\DataExchange\{(CurrentExchange.Brand.Parent == null ? CurrentExchange.Brand.LibraryFolder : Path.GetDirectoryName(CurrentExchange.Brand.LibraryFolder))}\{Path.GetFileName(f)}";
                                if (System.IO.File.Exists(newFile)) System.IO.File.Delete(newFile);

                                // Faccio il log in Azure blob storage
                                SaveBlobFile(f, db);

                                // As above, the blob copy is made from the original location
                                // before the move.
                                System.IO.File.Move(f, newFile);
                            }
                            else
                            {
                                throw new Exception("Errore durante la scrittura della libreria dell'articolo");
                            }
                        }
                        catch (Exception exwl)
                        {
                            // A failed list raises result by one instead of ending the run.
                            result++;
                            if (h != null)
                            {
                                new DataExchangeWriteLog(h, null, true)
                                {
                                    ProcessName = "Gestione listino " + f,
                                    ErrorID = 5500,
                                    ErrorMessage = exwl.Message
                                }.Write();
                            }

                            new DataExchangeWriteLog()
                            {
                                ProcessName = "Gestione listino " + f,
                                ErrorID = 5500,
                                ErrorMessage = exwl.Message
                            }.Write();
                        }
                    }
                }

                // These final steps run only when nothing above has thrown.
                ThreadManagerController.SetProgressBar(Brand.Descrizione);

                // Uses the catalogue table read at the start of the run together with the reloaded
                // brand.
                win.WriteArticlePriceChangesLog(dsPriceFile.Tables[0], Brand, h, db);

                GeneraFileListaFiles(Brand.Descrizione, false, null, db);
            }
            catch (Exception exMain)
            {
               // Every failure, including the rethrown inner ones, ends here: it is logged and 2
               // is returned, and any value collected in result is dropped.
               if (h != null)
                {
                    new DataExchangeWriteLog(h, null, true)
                    {
                        ProcessName = "Importazione e Scrittura della libreria dell'articolo",
                        ErrorID = 5501,
                        ErrorMessage = exMain.Message
                    }.Write();
                }

                new DataExchangeWriteLog()
                {
                    ProcessName = "Importazione e Scrittura della libreria dell'articolo",
                    ErrorID = 5501,
                    ErrorMessage = exMain.Message
                }.Write();
                return 2;
            }

            return result;
        }

        /// <summary>
        /// Thread entry point that marks the thread as started, runs the brand library import and
        /// reports success or failure through ThreadManagerController. It never lets an exception
        /// escape.
        /// </summary>
        internal void ImportFile(Guid? ThreadId, string BrandName)
        {
            try
            {
                ThreadManagerController.SetThreadStarted(ThreadId, true);

                DAL.IQuoteContext db = new DAL.IQuoteContext(false, 300);

                // The description is matched ignoring case, and Parent is loaded through the
                // string include. With no match, brand is null and the brand.Descrizione access
                // below throws, which the catch reports as a failure.
                var brand = db.Brands.Include("Parent").FirstOrDefault(x => x.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase));
                // Copies the context's static library root into the instance before any step that
                // needs it.
                LibPath = DAL.IQuoteContext.LibPath;

                new AllacciamentoArticoloImporter().ProcessBrandLibrary(null, brand, db);

                // Runs only when the importer returns without throwing.
                GeneraFileListaFiles(brand.Descrizione, false, null, db);

                ThreadManagerController.SetProgress(ThreadId, true);
            }
            catch (Exception)
            {
                // Any exception is swallowed, and the thread is reported as finished without
                // success.
                ThreadManagerController.SetProgress(ThreadId, false);
            }
        }
    }
}
