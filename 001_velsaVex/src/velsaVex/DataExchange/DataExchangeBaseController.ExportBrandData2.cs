/*
 * Exports one brand's data by running its library XML files through a product-import helper, then
 * publishing the article, navigation and resource files that result. ExportBrandData2 first clears
 * the brand's BU folder of XML and refills it from the library. For each file whose path lacks
 * "Varianti", it builds and writes an article exchange and imports it, reloads the brand, does the
 * same for a navigation exchange, and finally imports and moves the resource files the helper
 * reports. The controller's CurrentExchange is shared with the helper, so each new exchange is
 * assigned to both before the helper runs. Every failure is logged and rethrown up to the outer
 * handler, which turns it into result 2.
 */
namespace velsaVex.DataExchange
{
    using velsaVex.DAL;
    using velsaVex.DataExchange.Lanlalia;
    using velsaVex.Models;
    using ArticleImport;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.IO;
    using System.Text;
    using System.Web.Http;
    using System.Net.Http;
    public partial class DataExchangeBaseController: ApiController
    {
      
        /// <summary>
        /// Returns 0 when every step of every file returned 0, which includes the case where no
        /// file qualifies. It returns 1 when some step returned a nonzero code other than 2, and 2
        /// whenever an exception reaches the outer handler, including a step code of 2. When
        /// IDProcessoSched has a value, a scheduler-linked log entry is written next to each plain
        /// one.
        /// </summary>
        internal int ExportBrandData2(Brand paramBrand, IQuoteContext db, Guid? IDProcessoSched)
        {
            Brand brand = paramBrand;
            int ret = 0;
            try
            {
                // One sync controller serves every TryImport call, across all files and resources.
                BrandDataSyncController syncController = new BrandDataSyncController();
                // This first article exchange is replaced inside the loop before any file is
                // processed, so it only gives the helper a non-null exchange to start with.
                CurrentExchange = new DataExchange(DataExchangeType.Article);
                LanlaliaProductImport dig = new LanlaliaProductImport() { CurrentExchange = CurrentExchange };
                List<string> archivedExports = new List<string>();
                //Cartella dove salvare i file dati da esportare nel formato delle tabelle
                string outPath = System.IO.Path.Combine(LibPath, "BU_Files", brand.LibraryFolder);
                // Archived output goes to a Historical folder named after the parent brand's
                // Descrizione when a parent exists, otherwise after the brand's own LibraryFolder;
                // for example, a child of parent "P" archives to BU_Files\P\Historical.
                string outPathLibrary = System.IO.Path.Combine(LibPath, "BU_Files", brand.Parent != null ? brand.Parent.Descrizione : brand.LibraryFolder, "Historical");
                // CreateDirectory also succeeds when the folder already exists, so these calls
                // only make sure the targets of the writes and moves below are present.
                System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(outPath);
                System.IO.Directory.CreateDirectory(outPathLibrary);

                //copiare i file nella posizione utilizzata in fase di Import
                string folderOriginalFile = System.IO.Path.Combine(LibPath, "BU_Files", brand.LibraryFolder);

                //cancello i vecchi file
                foreach (string f in System.IO.Directory.GetFiles(folderOriginalFile, "*.xml", System.IO.SearchOption.AllDirectories).ToList())
                {
                    // Empties the folder and its subfolders of XML so that only the library files
                    // copied next get processed.
                    System.IO.File.Delete(f);
                }

                // Only the file name is kept when copying, so library files come in flat, and the
                // overwrite flag makes a later file with the same name replace an earlier one
                // instead of throwing.
                foreach (string f in GetLibraryFiles(db, brand, "*.xml"))
                {
                    System.IO.File.Copy(f, System.IO.Path.Combine(folderOriginalFile, Path.GetFileName(f)), true);
                }


                //Per ogni file da elaborare nella cartella di BU 
                foreach (string f in System.IO.Directory.GetFiles(folderOriginalFile, "*.xml", System.IO.SearchOption.AllDirectories).ToList().Where(f => !f.Contains("Varianti")).ToList())
                {
                    // Each file starts from a new article exchange, and dig writes into that same
                    // instance (the previous file's navigation step left CurrentExchange null).
                    CurrentExchange = new DataExchange(DataExchangeType.Article);
                    dig.CurrentExchange = CurrentExchange;

                    // The parsed data is reused by the attachment, article, navigation and
                    // resource steps for this file.
                    ExportData EDdatafromFile = ExportData.FromXml(f);
                    dig.ExportBrandAttachments(IDProcessoSched, EDdatafromFile, brand, db);

                    //AGGIORNA LISTA FILE PRESENTI NELLA BROWSE DM_Attachment
                    GeneraFileListaFiles(brand.Descrizione, false, null, db);

                    // The archive name is the UTC date as year_month_day, an underscore, then the
                    // brand description.
                    string dscr = DateTime.UtcNow.ToString("yyyy_MM_dd") + '_' + brand.Descrizione;

                    ArchiveFiles(archivedExports, dscr);

                    // A null version counts as 0 and is captured before any update, so both file
                    // names below start from the version held before this export.
                    int LastUpdateVersion = brand.LastUpdateVersion.GetValueOrDefault();

                    string fileName_Article = "";

                    // For example, Descrizione "Acme" with version 4 gives "Acme_4_5.xml", and a
                    // null version gives "Acme_0_1.xml".
                    fileName_Article = brand.Descrizione + "_" + (LastUpdateVersion).ToString() + "_" +
                        (LastUpdateVersion + 1).ToString() + ".xml";

                    //aggiorno la versione di Article e visualizzo la versione aggiornata al frontend (5.4.5)
                    ProcessBrandExchange(DataExchangeType.Article, brand.Descrizione, brand.LastUpdateVersion.GetValueOrDefault() + 1);
                    // Copies back the version that ProcessBrandExchange recorded for this brand,
                    // matched by Id in the exchange's brand list.
                    brand.LastUpdateVersion = CurrentExchange.Brands.Lista.FirstOrDefault(x => x.Id == brand.Id).LastUpdateVersion;

                    // Languages must import before products; a false result aborts the whole
                    // export through the outer handler.
                    if (!dig.ImportLanguages("", db, IDProcessoSched))
                    {
                        throw new Exception("La brand immessa su riga di comando non è coesa con quella desumibile dal nome del file importato xml.");
                    }

                    // Results are ORed into ret, and the throw happens when the step itself
                    // returns 2.
                    int stepCode = dig.ImportProducts(EDdatafromFile, db, brand, IDProcessoSched);
                    // ORing keeps any bit set by any step, so steps returning 1 and then 0 leave
                    // ret at 1. A code of 2 throws straight to the outer handler and never reaches
                    // the normalisation at the end of the loop.
                    ret |= stepCode;
                    if (stepCode == 2)
                    {
                        throw new Exception("CheckArticleData result=2");
                    }
                    stepCode = dig.ImportProducts2(EDdatafromFile, db, brand, IDProcessoSched);
                    ret |= stepCode;
                    if (stepCode == 2)
                    {
                        throw new Exception("UpsertArticleData result=2");
                    }

                    try
                    {
                        // Writes the article exchange into the BU folder. Clearing CurrentExchange
                        // afterwards means nothing further can be added to an exchange that is
                        // already on disk.
                        CurrentExchange.WriteXmlPartial(Path.Combine(outPath, fileName_Article), false, "", "", "", null, null, null, IDProcessoSched);
                        CurrentExchange = null;
                    }
                    catch (Exception ex)
                    {
                        // Scheduled runs log twice here. Rethrowing with only the message drops
                        // the stack and inner exception, so the outer handler then logs the same
                        // message once more under 5762.
                        if (IDProcessoSched.HasValue)
                            new DataExchangeWriteLog(IDProcessoSched, null, true)
                            {
                                ProcessName = "DE by Schedsrv: Export Article " + brand.Descrizione,
                                ErrorID = 5756,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = "DE by Schedsrv: Export Article " + brand.Descrizione,
                            ErrorID = 5756,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                        throw new Exception(ex.Message);
                    }

                    //Move file elaborated to historical folder
                    try
                    {
                        // The written file is imported by its name without extension. Only on
                        // success is it hashed and moved into Historical. Any file with the same
                        // name is deleted first, because File.Move throws when the target exists.
                        if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(fileName_Article), "", true, db))
                        {
                            if (File.Exists(Path.Combine(outPathLibrary, fileName_Article)))
                            {
                                File.Delete(Path.Combine(outPathLibrary, fileName_Article));
                            }
                            // The hash is taken from the BU-folder copy, before the move takes it
                            // away.
                            RecordFileHash(Path.Combine(outPath, fileName_Article), db);
                            File.Move(Path.Combine(outPath, fileName_Article), Path.Combine(outPathLibrary, fileName_Article));
                        }
                        else
                        {
                            throw new Exception("StoreBrandData error");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (IDProcessoSched.HasValue)
                            new DataExchangeWriteLog(IDProcessoSched, null, true)
                            {
                                ProcessName = "DE by Schedsrv: StoreBrandData and wait for xml outPathLibrary file creation " + brand.Descrizione,
                                ErrorID = 5757,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = "DE by Schedsrv: StoreBrandData and wait for xml outPathLibrary file creation " + brand.Descrizione,
                            ErrorID = 5757,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                        throw new Exception(ex.Message);
                    }

                    //EXPORT NAVIGATION CORRENTE
                    brand = db.Brands.Include(b => b.Parent).FirstOrDefault(b => b.Id == brand.Id);

                    // A fresh navigation exchange replaces the cleared one, and the helper must
                    // point at the same instance so that what it fills is what gets written.
                    CurrentExchange = new DataExchange(DataExchangeType.Navigation);
                    dig.CurrentExchange = CurrentExchange;
                    
                    // The first number is the version held before the export. The second comes
                    // from the reloaded brand, so it is whatever the database holds after the
                    // article import, not necessarily that value plus one.
                    string fileName_Navigation = brand.Descrizione + "_" + (LastUpdateVersion).ToString() + "_" +
                        (brand.LastUpdateVersion.GetValueOrDefault()).ToString() + ".xml";

                    // Unlike the article step, no one is added here; the reloaded version is
                    // passed as is.
                    ProcessBrandExchange(DataExchangeType.Navigation, brand.Descrizione, brand.LastUpdateVersion.GetValueOrDefault());

                    // Languages are imported again for the new navigation exchange, with the same
                    // rule that a false result aborts the export.
                    if (!dig.ImportLanguages("", db, IDProcessoSched))
                    {
                        throw new Exception("La brand immessa su riga di comando non è coesa con quella desumibile dal nome del file importato xml.");
                    }

                    // The navigation step's code is ORed into ret the same way, and a 2 aborts.
                    stepCode = dig.ExportLanlalia(EDdatafromFile, db, brand, IDProcessoSched);
                    ret |= stepCode;
                    if (stepCode == 2)
                    {
                        throw new Exception("CheckNavigationData result=2");
                    }

                    try
                    {
                        // This uses WriteXml rather than the partial writer and passes no
                        // scheduler id, unlike the article write.
                        CurrentExchange.WriteXml(Path.Combine(outPath, fileName_Navigation), false, "", "", "", null, null, false, null);
                        CurrentExchange = null;
                    }
                    catch (Exception ex)
                    {
                        if (IDProcessoSched.HasValue)
                            new DataExchangeWriteLog(IDProcessoSched, null, true)
                            {
                                ProcessName = "DE by Schedsrv: Export Navigation " + brand.Descrizione,
                                ErrorID = 5758,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = "DE by Schedsrv: Export Navigation " + brand.Descrizione,
                            ErrorID = 5758,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                        throw new Exception(ex.Message);
                    }
                    try
                    {
                        // The same import-then-archive rule as for the article file; error codes
                        // 5758 and 5759 tell the navigation failures apart from the article ones.
                        if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(fileName_Navigation), "", true, db))
                        {
                            if (File.Exists(Path.Combine(outPathLibrary, fileName_Navigation)))
                            {
                                File.Delete(Path.Combine(outPathLibrary, fileName_Navigation));
                            }
                            RecordFileHash(Path.Combine(outPath, fileName_Navigation), db);
                            File.Move(Path.Combine(outPath, fileName_Navigation), Path.Combine(outPathLibrary, fileName_Navigation));
                        }
                        else
                        {
                            throw new Exception("StoreBrandData error");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (IDProcessoSched.HasValue)
                            new DataExchangeWriteLog(IDProcessoSched, null, true)
                            {
                                ProcessName = "DE by Schedsrv: StoreBrandData and wait for xml outPathLibrary file creation " + brand.Descrizione,
                                ErrorID = 5759,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = "DE by Schedsrv: StoreBrandData and wait for xml outPathLibrary file creation " + brand.Descrizione,
                            ErrorID = 5759,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                        throw new Exception(ex.Message);
                    }

                    //EXPORT RESOURCES
                    //analizzo ogni risorsa per l'Export
                    try
                    {
                        List<string> brandResources = new List<string>();
                        // ExportPriceList fills brandResources through ref with the paths of the
                        // resource files to publish for this brand.
                        int checkResources = dig.ExportPriceList(EDdatafromFile, db, brand, ref brandResources);
                        foreach (string imgPath in brandResources)
                        {
                            try
                            {

                                // Resource imports pass the brand description as the third
                                // argument, where the XML imports above pass an empty string.
                                if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(imgPath), brand.Descrizione, true, db))
                                {
                                    // The destination uses the static IQuoteContext.LibPath, the
                                    // parent directory of LibraryFolder and the resource's file
                                    // name. For example, LibraryFolder "A\B" and "img.jpg" give
                                    // LibPath\A\Immagini\Usato\img.jpg.
                                    string destinationLibraryPath = string.Format(@"{0}\{1}\Immagini\Usato\{2}", IQuoteContext.LibPath, Path.GetDirectoryName(brand.LibraryFolder), Path.GetFileName(imgPath));
                                    if (File.Exists(destinationLibraryPath))
                                    {
                                        File.Delete(destinationLibraryPath);
                                    }
                                    RecordFileHash(imgPath, db);
                                    File.Move(imgPath, destinationLibraryPath);
                                }
                                else
                                {
                                    throw new Exception("StoreBrandData error");
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing resource is logged under 5760, then logged again under
                                // 5761 by the enclosing catch and under 5762 at the top. The first
                                // failure stops both the remaining resources and the remaining
                                // files.
                                if (IDProcessoSched.HasValue)
                                    new DataExchangeWriteLog(IDProcessoSched, null, true)
                                    {
                                        ProcessName = "DE by Schedsrv: StoreBrandData and wait for xml outPathLibrary file creation " + brand.Descrizione,
                                        ErrorID = 5760,
                                        ErrorMessage = ex.Message
                                    }.WriteLogEntry();
                                new DataExchangeWriteLog()
                                {
                                    ProcessName = "DE by Schedsrv: StoreBrandData and wait for xml outPathLibrary file creation " + brand.Descrizione,
                                    ErrorID = 5760,
                                    ErrorMessage = ex.Message
                                }.WriteLogEntry();
                                throw new Exception(ex.Message);
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        if (IDProcessoSched.HasValue)
                            new DataExchangeWriteLog(IDProcessoSched, null, true)
                            {
                                ProcessName = "DE by Schedsrv: CheckNavigationResourcesData " + brand.Descrizione,
                                ErrorID = 5761,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = "DE by Schedsrv: CheckNavigationResourcesData " + brand.Descrizione,
                            ErrorID = 5761,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                        throw new Exception(ex.Message);
                    }

                    // Collapses any nonzero accumulated code to 1 after each file; for example, 3
                    // becomes 1. Later files OR into this value, so a completed run ends with 0 or
                    // 1.
                    ret = ret == 0 ? ret : 1;

                }
            }
            catch (Exception ex)
            {
                // Every exception ends here. Processing stops at the current file, while files
                // already moved to Historical stay there.
                if (IDProcessoSched.HasValue)
                {
                    new DataExchangeWriteLog(IDProcessoSched, null, true)
                    {
                        ProcessName = "DE by Schedsrv: Export Tables " + brand.Descrizione,
                        ErrorID = 5762,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                    // The inner message is logged only when one exists. The exceptions rethrown by
                    // the inner handlers above are built from a message alone and carry none.
                    if (ex.InnerException != null)
                    {
                        new DataExchangeWriteLog(IDProcessoSched, null, true)
                        {
                            ProcessName = "DE by Schedsrv: Export Tables " + brand.Descrizione,
                            ErrorID = 5762,
                            ErrorMessage = ex.InnerException.Message
                        }.WriteLogEntry();
                    }
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = "DE by Schedsrv: Export Tables " + brand.Descrizione,
                    ErrorID = 5762,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                if (ex.InnerException != null)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "DE by Schedsrv: Export Tables " + brand.Descrizione,
                        ErrorID = 5762,
                        ErrorMessage = ex.InnerException.Message
                    }.WriteLogEntry();
                }
                // Returns 2 no matter what ret had gathered before the failure.
                return 2;
            }

            return ret;
        }
	}
}
