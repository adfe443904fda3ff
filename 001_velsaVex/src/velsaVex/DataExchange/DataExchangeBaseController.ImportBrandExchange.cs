/*
 * Imports one brand's article data from its CSV files and publishes the results as exchange XML
 * files. ImportBrandExchange copies the brand's CSV files into its library folder and reads the
 * articles file into a DataSet. It then hands the DataSet tables to an
 * AccessoryLinkImportController through three exchanges in turn: articles, product navigation and
 * per-country price lists. Each exchange is built in the shared CurrentExchange field, and the
 * importer reaches it through its de property, so de is reassigned when the navigation exchange
 * starts. Each XML file is passed to BrandDataSyncController.TryImport and, on success, moved into
 * the exchange folder. Errors are logged and reported through the returned code rather than
 * thrown.
 */
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Net.Http;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Web.Http;
using System.Security.Cryptography;
using System.Web;
using System.IO;
using System.Net.Http.Headers;
using System.Security.AccessControl;
using System.Security.Principal;
using velsaVex.DAL;
using iQuoteResources;
using Newtonsoft.Json;
using ArticleImport;

namespace velsaVex.DataExchange
{
	public partial class DataExchangeBaseController : ApiController
    {
        #region Articoli

        /// <summary>
        /// Returns 2 when no articles CSV is found. Otherwise it returns the codes the import steps
        /// report, plus one count per failed price list file, plus the 2 that the outer catch adds
        /// on any thrown error. When PublicIdAgent is not null, each error is logged twice: once
        /// for the agent and once in the general log.
        /// </summary>
        internal int ImportBrandExchange(Brand Brand, IQuoteContext iQuoteEntities, Guid? PublicIdAgent)
        {
            // One sync controller serves every TryImport call below, for the article, product and
            // price list files alike.
            var syncController = new BrandDataSyncController();
            int retCode = 0;

            try
            {
                // Captured before any import so that the product file name further down can still
                // name the starting version after Brand is reloaded.
                int lastUpdateVersion = Brand.LastUpdateVersion ?? 0;

                // folderName is where the XML files are written before sync. pathString is the
                // exchange folder they are moved to, and it sits under the parent's Descrizione
                // when the brand has a parent.
                string folderName = Path.Combine(LibPath, Costanti.LibraryFolder, Brand.LibraryFolder);
                string pathString = Path.Combine(LibPath, Costanti.LibraryFolder, Brand.Parent!=null ? Brand.Parent.Descrizione : Brand.LibraryFolder, Costanti.ServerExchange);
                // CreateDirectory does nothing for a folder that already exists, so these calls
                // only make sure both folders are there before files are copied, written or moved
                // into them.
                Directory.CreateDirectory(folderName);
                DirectoryInfo di = Directory.CreateDirectory(pathString);

                // This is the same path as folderName, under another name used for the CSV copy
                // and the search.
                string olderLocalPath = Path.Combine(LibPath, Costanti.LibraryFolder, Brand.LibraryFolder);

                foreach (var f in GetListOfFilesToDelete(iQuoteEntities,Brand,Costanti.strCSV))
                {
                    // The true flag overwrites a same-named file, so the copy from the list
                    // replaces any older file in the brand folder.
                    File.Copy(f, Path.Combine(olderLocalPath, Path.GetFileName(f)), true);
                }


                // Costanti.strCSV serves as the search pattern. Subfolders are searched too, and
                // the first path containing Costanti.strArticoli is taken.
                string filePath = Directory.GetFiles(olderLocalPath, Costanti.strCSV, System.IO.SearchOption.AllDirectories).Where(n => n.Contains(Costanti.strArticoli)).FirstOrDefault();
                // This return sits inside the try but throws nothing, so no error is logged and
                // the caller sees only the code 2.
                if(string.IsNullOrEmpty(filePath))
                    return 2;

                //++Export
                CurrentExchange = new DataExchange(DataExchangeType.Article);
                ReadExcelFiles re = new ReadExcelFiles();
                DataSet dsArticolo = re.GetDatiArticolo(filePath, false);
                // The next version is LastUpdateVersion plus one, with null counted as 0, so a
                // brand with no version gets 1.
                SetIdEBEmpty(default(DataExchangeType), Brand.Descrizione, (Brand.LastUpdateVersion ?? 0) + 1);

                // The importer writes its rows into the exchange held in de, here the Article
                // exchange just created.
                var accessoryLinkImporter = new AccessoryLinkImportController() { de = CurrentExchange };

                // A failed table check aborts before any rows are imported, and the outer catch
                // turns it into code 2.
                if (!accessoryLinkImporter.ValidateArticoliTabelle(Costanti.PartsfileName, iQuoteEntities, PublicIdAgent))
                    throw new Exception(Costanti.XmlFileNotWritten);

                // The |= keeps earlier step codes, while each step's own result is compared, so a
                // step returning 2 stops the run whatever bits earlier steps have set.
                int stepCode = accessoryLinkImporter.ImportArticles2(dsArticolo.Tables[Costanti.XMLKeyReportXsdTableArticolo], iQuoteEntities, Brand, PublicIdAgent);
                retCode |= stepCode;
                if (stepCode == 2)
                    throw new Exception(Costanti.XmlModelsNotCreated);

                stepCode = accessoryLinkImporter.ImportArticles(dsArticolo.Tables[Costanti.XMLKeyReportXsdTableArticolo], iQuoteEntities, Brand, PublicIdAgent);
                retCode |= stepCode;
                if (stepCode == 2)
                    throw new Exception(Costanti.ArticlesDescriptionNotCreated);

                stepCode = accessoryLinkImporter.ImportAccessoryLinks(dsArticolo.Tables[Costanti.XMLKeyReportXsdTableArticolo], iQuoteEntities, Brand, PublicIdAgent);
                retCode |= stepCode;
                if (stepCode == 2)
                    throw new Exception(Costanti.ArticlesNotWritten);


                accessoryLinkImporter.ImportLibraries(dsArticolo.Tables[Costanti.XMLKeyReportXsdTableArticolo], Brand, iQuoteEntities, PublicIdAgent);


                // With LastUpdateVersion 4, the name joins Descrizione, strUnderscore, 4,
                // strUnderscore, 5 and strXML. The same name without its extension is what
                // TryImport receives below.
                string xmlFileName = Brand.Descrizione + Costanti.strUnderscore + (Brand.LastUpdateVersion ?? 0) + Costanti.strUnderscore + ((Brand.LastUpdateVersion ?? 0) + 1) + Costanti.strXML;
                try
                {
                    // CurrentExchange is cleared only after the write succeeds. A failed write
                    // leaves the exchange in the field.
                    CurrentExchange.WriteXmlPartial(Path.Combine(folderName, xmlFileName), false, string.Empty, string.Empty, string.Empty, null, null, null, PublicIdAgent);
                    CurrentExchange = null;
                }
                catch (Exception ex)
                {
                    if (PublicIdAgent != null)
                    {
                        new DataExchangeWriteLog(PublicIdAgent, null, true)
                        {
                            ProcessName = Costanti.ERR_0061 + Brand.Descrizione,
                            ErrorID = 5388,
                            ErrorMessage = ex.Message,
                        }.WriteLog();
                    }

                    new DataExchangeWriteLog()
                    {
                        ProcessName = Costanti.ERR_0061 + Brand.Descrizione,
                        ErrorID = 5388,
                        ErrorMessage = ex.Message,
                    }.WriteLog();

                    // The new exception carries only the message. It sends control to the outer
                    // catch, which logs the error again and adds 2.
                    throw new Exception(ex.Message);
                }

                try
                {
                    // Only a true result publishes the file. Any same-named file in the exchange
                    // folder is deleted first so that File.Move, which does not overwrite, can
                    // succeed. The file is then marked as downloaded and moved.
                    if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(xmlFileName), string.Empty, true, iQuoteEntities))
                    {

                        if (File.Exists(Path.Combine(pathString, xmlFileName)))

                            File.Delete(Path.Combine(pathString, xmlFileName));

                        SetFileDownloaded(Path.Combine(folderName, xmlFileName), iQuoteEntities);
                        File.Move(Path.Combine(folderName, xmlFileName), Path.Combine(pathString, xmlFileName));
                    }
                    else
                        throw new Exception(Costanti.AgentUploadFileError);
                }
                catch (Exception ex)
                {
                    if (PublicIdAgent != null)
                        new DataExchangeWriteLog(PublicIdAgent, null, true)
                        {
                            ProcessName = Costanti.ERR_0062,
                            RowNumber = 5389,
                            ErrorMessage = ex.Message,
                        }.WriteLog();

                    new DataExchangeWriteLog()
                    {
                        ProcessName = Costanti.ERR_0062,
                        RowNumber = 5389,
                        ErrorMessage = ex.Message,
                    }.WriteLog();

                    throw new Exception(ex.Message);
                }



                //++MediaSetProduct01

                Brand = iQuoteEntities.Brands.Include(p => p.Parent).AsNoTracking().FirstOrDefault(u => u.Id == Brand.Id);


                // Brand was just reloaded untracked with its Parent, so the names below use its
                // stored LastUpdateVersion. If the row is gone, Brand is null and the next access
                // throws into the outer catch.
                CurrentExchange = new DataExchange(DataExchangeType.Navigation);

                bool success = CreaMediaSet(iQuoteEntities);

                // The importer still holds the Article exchange. Pointing it at this Navigation
                // exchange sends the product rows into the file written below.
                accessoryLinkImporter.de = CurrentExchange;

                // The name spans the version captured at entry to the reloaded one. Starting at 4
                // and reloaded as 5 gives Descrizione, Product01, 4 and 5 joined by underscores.
                // If the version did not change, both numbers match.
                string xmlFileProduct = Brand.Descrizione + "_" + Costanti.Product01 + "_" + lastUpdateVersion + Costanti.strUnderscore + (Brand.LastUpdateVersion ?? 0) + Costanti.strXML;
                // Unlike the article step, the current version is passed here without adding one.
                SetIdEBEmpty(default(DataExchangeType), Brand.Descrizione, (Brand.LastUpdateVersion ?? 0));

                if (!accessoryLinkImporter.ValidateArticoliTabelle(Costanti.PartsfileName, iQuoteEntities, PublicIdAgent))
                    throw new Exception(Costanti.XmlFileNotWritten);

                // The agent id is passed as null here, unlike the other importer calls.
                accessoryLinkImporter.CreaArticoliProduct01(dsArticolo.Tables[Costanti.XMLKeyReportXsdTableArticolo], dsArticolo.Tables[Costanti.XMLKeyReportXsdTableProduct], iQuoteEntities, Brand, null);

                # region M.01

                try
                {
                    // The file is written with WriteXml rather than WriteXmlPartial, then
                    // published through the same TryImport, delete and move sequence as the
                    // article file.
                    CurrentExchange.WriteXml(Path.Combine(folderName, xmlFileProduct), false, string.Empty, string.Empty, string.Empty, null, null, false, null);
                    CurrentExchange = null;

                }
                catch (Exception ex)
                {
                    if (PublicIdAgent != null)
                    {
                        new DataExchangeWriteLog(PublicIdAgent, null, true)
                        {
                            ProcessName = Costanti.ERR_0043 + Brand.Descrizione,
                            ErrorID = 5394,
                            ErrorMessage = ex.Message,
                        }.WriteLog();
                    }

                    new DataExchangeWriteLog()
                    {
                        ProcessName = Costanti.ERR_0043 + Brand.Descrizione,
                        ErrorID = 5394,
                        ErrorMessage = ex.Message,
                    }.WriteLog();

                    throw new Exception(ex.Message);
                }

                try
                {

                    if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(xmlFileProduct), string.Empty, true, iQuoteEntities))
                    {

                        if (File.Exists(Path.Combine(pathString, xmlFileProduct)))

                            File.Delete(Path.Combine(pathString, xmlFileProduct));

                        SetFileDownloaded(Path.Combine(folderName, xmlFileProduct), iQuoteEntities);
                        File.Move(Path.Combine(folderName, xmlFileProduct), Path.Combine(pathString, xmlFileProduct));
                    }
                    else
                        throw new Exception(Costanti.AgentUploadFileError);
                }
                catch (Exception ex)
                {
                    if (PublicIdAgent != null)
                        new DataExchangeWriteLog(PublicIdAgent, null, true)
                        {
                            ProcessName = Costanti.ERR_0044 + Brand.Descrizione,
                            ErrorID = 5395,
                            ErrorMessage = ex.Message,
                        }.WriteLog();

                    new DataExchangeWriteLog()
                    {
                        ProcessName = Costanti.ERR_0044 + Brand.Descrizione,
                        ErrorID = 5395,
                        ErrorMessage = ex.Message,
                    }.WriteLog();

                    throw new Exception(ex.Message);
                }

                # endregion


                //++ExchangeNazioni_A
                var filesToDelete = new List<string>();
                CurrentExchange = new DataExchange(DataExchangeType.PriceList);

                // CreaArticoliNazioni fills filesToDelete through the ref parameter with the file
                // paths that the loop below publishes.
                accessoryLinkImporter.CreaArticoliNazioni(dsArticolo.Tables[Costanti.XMLKeyReportXsdTableArticolo], iQuoteEntities, Brand, PublicIdAgent, ref filesToDelete);

                # region exUAC

                // Errors are caught for each file inside the loop, so one failed file does not
                // stop the rest and none of them reaches the outer catch.
                if (filesToDelete.Count > 0)
                {
                    foreach (var f in filesToDelete)
                    {
                        try
                        {
                            // Unlike the earlier calls, the brand description is passed as the
                            // third argument here.
                            if (syncController.TryImport(null, Path.GetFileNameWithoutExtension(f), Brand.Descrizione, true, iQuoteEntities))
                            {
                                // The target is LibPath joined with backslashes to the brand's
                                // LibraryFolder, or to the directory part of LibraryFolder when
                                // the brand has a parent.
                                string toFile = string.Format(@"{0}\{1}\{2}", IQuoteContext.LibPath, Brand.Parent == null ? Brand.LibraryFolder : Path.GetDirectoryName(Brand.LibraryFolder), Path.GetFileName(f));
                                if (File.Exists(toFile))
                                    File.Delete(toFile);
                                SetFileDownloaded(f, iQuoteEntities);
                                File.Move(f, toFile);
                            }
                            else
                                throw new Exception(Costanti.AgentUploadFileError);

                        }
                        catch (Exception ex)
                        {
                            // Failures are counted by adding 1, which mixes with the step codes.
                            // From 0, one failed file gives 1 and two give 2, the same value as
                            // the failure code.
                            retCode++;
                            if (PublicIdAgent != null)
                                new DataExchangeWriteLog(PublicIdAgent, null, true)
                                {
                                    ProcessName = Costanti.ERR_0045 + f,
                                    ErrorID = 5396,
                                    ErrorMessage = ex.Message,
                                }.WriteLog();

                            new DataExchangeWriteLog()
                            {
                                ProcessName = Costanti.ERR_0045 + f,
                                ErrorID = 5396,
                                ErrorMessage = ex.Message
                            }.WriteLog();
                        }
                    }
                }
                # endregion
            }
            catch (Exception ex)
            {
                // Last stop for every rethrown error. The method returns retCode as it stood
                // when the error occurred, with the failure code 2 added.
                retCode |= 2;
                if (PublicIdAgent != null)
                    new DataExchangeWriteLog(PublicIdAgent, null, true)
                    {
                        ProcessName = Costanti.ERR_0046,
                        ErrorID = 5397,
                        ErrorMessage = ex.Message,
                    }.WriteLog();

                new DataExchangeWriteLog()
                {
                    ProcessName = Costanti.ERR_0046,
                    ErrorID = 5397,
                    ErrorMessage = ex.Message
                }.WriteLog();
            }

			// The result is 0 only when no step reported a code and every price list file was
			// published.
			return retCode;
		}
		#endregion
    }
}
