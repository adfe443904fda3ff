/*
 * Exposes HTTP GET routes that run or start library imports for a brand named in the URL. Two
 * routes read a connection string from the session headers and hand the work to a
 * ThreadManagerController background job, returning its id at once. The other routes run on the
 * request thread: they look up the brand by description ignoring case, gather its library
 * spreadsheet, and pass the sheet's tables to an importer or validator. Most then rebuild the
 * brand's file list with GeneraFileListaFiles.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Microsoft.Win32.SafeHandles;
using ArticleImport;
using velsaVex.DataExchange.iQuoteFile;
using velsaVex.DAL;
using velsaVex.Models;
using System.IO;
using velsaVex.Controllers;
using static velsaVex.Controllers.ThreadManagerController;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Fills ColumnNamesByTable with two column lists keyed by table names from StringTable;
        /// the two lists share their first six names and the first table's list adds two more.
        /// </summary>
        public DataExchangeBaseController(Guid? IdThread)
        {
            var context = new IQuoteContext(IdThread);

            ColumnNamesByTable = new Dictionary<string, List<string>>();

            var safeList = new List<string>
            {
                StringTable.GetParameterName(1010077),
                StringTable.GetParameterName(1010126),
                StringTable.GetParameterName(1010175),
                StringTable.GetParameterName(1010232),
                StringTable.GetParameterName(1010283),
                StringTable.GetParameterName(1010304),
                StringTable.GetParameterName(1010323),
                StringTable.GetParameterName(993689)
            };

            // Dictionary.Add throws if the key is already present, so the two table-name
            // parameters must resolve to different strings.
            ColumnNamesByTable.Add(StringTable.GetParameterName(988498), safeList);

            // A new list is built instead of clearing safeList, because the first list is already
            // stored in the dictionary and clearing it would empty that entry.
            safeList = new List<string>
            {
                StringTable.GetParameterName(1010077),
                StringTable.GetParameterName(1010126),
                StringTable.GetParameterName(1010175),
                StringTable.GetParameterName(1010232),
                StringTable.GetParameterName(1010283),
                StringTable.GetParameterName(1010304)

            };

            ColumnNamesByTable.Add(StringTable.GetParameterName(1010346), safeList);
        }

        [Route("api/DataExchange/ImportData/{BrandName}")]
        [HttpGet]
        public IHttpActionResult ImportDataHttp(string BrandName)
        {
            // The translated name is the value that both the busy check and the background job
            // receive.
            BrandName = TranslateSpecialValues(BrandName, true);

            var IdThreadError = Guid.Parse(StringTable.GetParameterName(985788));
            // If this brand already has an import running, no second job starts; the fixed Guid
            // parsed above is returned as a Guid, while a started job returns its id as a string.
            if (ThreadManagerController.IsBrandImporting(BrandName))
            {
                return Ok(IdThreadError);
            }

            var connectionString = GetSessionHeaders()[StringTable.GetParameterName(945647)];

            var tm = new ThreadManagerController(connectionString);
            // The job is named by the enum value's string, runs against this controller instance,
            // and gets the brand name as its only argument; the call returns the thread id without
            // waiting.
            var IdThread = tm.StartBackgroundMethod(connectionString, ThreadInfo.ThreadMethods.ImportData.ToString(), this, new object[] { BrandName });
            return Ok(IdThread.ToString());
        }

        [Route("api/DataExchange/ImportDataFromKCAD/{BrandName}")]
        [HttpGet]
        public IHttpActionResult ImportDataFromKCAD(string BrandName)
        {
            // Unlike ImportDataHttp there is no IsBrandImporting check here, so each request
            // starts a new job even for a brand already importing.
            BrandName = TranslateSpecialValues(BrandName, true);


            var connectionString = GetSessionHeaders()[StringTable.GetParameterName(945647)];

            var tm = new ThreadManagerController(connectionString);
            var IdThread = tm.StartBackgroundMethod(connectionString, ThreadInfo.ThreadMethods.InternalImportDataFromKCAD.ToString(), this, new object[] { BrandName });
            return Ok(IdThread.ToString());
        }

        [HttpGet]
        [Route("api/DataExchange/ImportFiles/{BrandName}")]
        public bool ImportFiles(string BrandName)
        {
            try
            {
                var context = new IQuoteContext();
                // FirstOrDefault yields null when no brand matches, and that null is passed on to
                // ProcessBrandLibrary unchanged.
                var brand = context.Brands.Include(x => x.Parent).FirstOrDefault(p => p.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase));


                // LibPath is copied from IQuoteContext.LibPath before the importer runs.
                LibPath = IQuoteContext.LibPath;
                new AllacciamentoArticoloImporter().ProcessBrandLibrary(null, brand, context);

                return true;
            }
            catch (Exception exp)
            {
                // Any exception is swallowed, so the caller sees only false with no detail.
                return false;
            }
        }

        [HttpGet]
        [Route("api/DataExchange/CheckFileEmergenza/{BrandName}")]
        public int CheckFileEmergenza(string BrandName)
        {
            // Returns 0 after a full import and 2 when no spreadsheet is found; if no brand
            // matches, reading brand.LibraryFolder throws.
            DataExchange de = new DataExchange(DataExchangeType.Article);

            var context = new IQuoteContext();
            var imp = new ArticleImportController4() { CurrentExchange = de };
            var brand = context.Brands.Include(x => x.Parent).FirstOrDefault(p => p.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase));
            string folderPath = Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(926575), brand.LibraryFolder);
            
            //Controllo Esistenza PathFile
            foreach (string path in GetLibraryFiles(context, brand, StringTable.GetParameterName(985861)))
            {
                // Copies overwrite existing files, so running the route again refreshes the brand
                // folder instead of failing.
                File.Copy(path, Path.Combine(folderPath, Path.GetFileName(path)), true);
            }

            //Controllo esistenza file sul percorso
            var percorso = Directory.GetFiles(folderPath, StringTable.GetParameterName(985861), SearchOption.AllDirectories).Where(x => x.Contains("LISTINO")).FirstOrDefault();
            // The search covers subfolders and keeps the first path containing uppercase
            // "LISTINO"; string.Contains is case-sensitive, so "Listino" would not match and the
            // route would return 2.
            if (string.IsNullOrEmpty(percorso))
            {
                //Se non ho trovato il percorso, restituisco errore 2
                return 2;
            }

            //Controllo dei campi
            var objExcelFiles = new ReadExcelFiles();
            var ds = objExcelFiles.ReadSpreadsheet(percorso, false);
            // DataTableCollection returns null for a missing table name, so a sheet without either
            // named table hands null to ExchangeLibraryFiles.
            imp.ExchangeLibraryFiles(ds.Tables[StringTable.GetParameterName(985874)], ds.Tables[StringTable.GetParameterName(985891)], brand, null, context);

            // The file list is rebuilt only after the import has finished.
            GeneraFileListaFiles(brand.Descrizione, false, null, context);
            return 0;
        }

        [Route("api/DataExchange/CheckFileEmergenzaEPRVecchio/{BrandName}")]
        [HttpGet]
        public int CheckFileEmergenzaEPRVecchio(string BrandName)
        {
            var context = new IQuoteContext();
            var brand = context.Brands.Include(x => x.Parent).FirstOrDefault(p => p.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase));

            LibPath = IQuoteContext.LibPath;
            // Runs the same importer call as ImportFiles, but without try/catch, so failures reach
            // the caller as exceptions instead of false; otherwise it always returns 0.
            new AllacciamentoArticoloImporter().ProcessBrandLibrary(null, brand, context);

            GeneraFileListaFiles(brand.Descrizione, false, null, context);
            return 0;
        }



        [HttpGet]
        [Route("api/DataExchange/CheckFileEmergenza2/{BrandName}")]
        public int CheckFileEmergenza2(string BrandName)
        {
            // Follows the same copy, search and return-code steps as CheckFileEmergenza, but
            // imports through ImportFromiQuoteFile.ImportLibraryFiles with a different pair of
            // table names.
            DataExchange de = new DataExchange(DataExchangeType.Article);

            var context = new IQuoteContext();
            var imp = new ImportFromiQuoteFile() { CurrentExchange = de };

            var brand = context.Brands.Include(x => x.Parent).FirstOrDefault(p => p.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase));
            string folderPath = Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(926575), brand.LibraryFolder);
            
            //Controllo Esistenza PathFile
            foreach (string path in GetLibraryFiles(context, brand, StringTable.GetParameterName(985861)))
            {
                File.Copy(path, Path.Combine(folderPath, Path.GetFileName(path)), true);
            }

            //Controllo esistenza file sul percorso
            var percorso = Directory.GetFiles(folderPath, StringTable.GetParameterName(985861), SearchOption.AllDirectories).Where(x => x.Contains("LISTINO")).FirstOrDefault();
            if (string.IsNullOrEmpty(percorso))
            {
                //Se non ho trovato il percorso, restituisco errore 2
                return 2;
            }

            //Controllo dei campi
            var objExcelFiles = new ReadExcelFiles();
            var ds = objExcelFiles.ReadSpreadsheet(percorso, false);
            // Both tables are looked up by name, so a missing sheet reaches ImportLibraryFiles as
            // null.
            imp.ImportLibraryFiles(ds.Tables[StringTable.GetParameterName(985928)], ds.Tables[StringTable.GetParameterName(985939)], brand, null, context);

            GeneraFileListaFiles(brand.Descrizione, false, null, context);
            return 0;
        }


        [Route("api/DataExchange/CheckNostroFileLayout/{BrandName}")]
        [HttpGet]
        public bool CheckNostroFileLayout(string BrandName)
        {
            DataExchange de = new DataExchange(DataExchangeType.Article);

            var context = new IQuoteContext();
            var imp = new ImportFromiQuoteFile() { CurrentExchange = de };

            var brand = context.Brands.Include(x => x.Parent).FirstOrDefault(p => p.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase));

            // This route alone checks for an unknown brand, and it reports that as false.
            if (brand == null)
            {
                return false;
            }
            // Takes the first library file as returned by GetLibraryFiles, with no copy into the
            // brand folder and no "LISTINO" filter.
            string folderPath = GetLibraryFiles(context, brand, StringTable.GetParameterName(985861)).FirstOrDefault();

            if (string.IsNullOrEmpty(folderPath))
            {
                return false;
            }

            //Controllo sul layoyt del file
            var objExcelFiles = new ReadExcelFiles();
            var ds = objExcelFiles.ReadSpreadsheet(folderPath, false);
            // Only the layout check runs: nothing is imported, and the file list is not rebuilt.
            return imp.ValidateImport(ds, null);
        }
    }
}
