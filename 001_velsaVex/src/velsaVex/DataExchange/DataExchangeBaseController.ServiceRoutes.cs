/*
 * Web API routes that start data exchange work for brands. They rebuild brand libraries from
 * emergency XML or spreadsheet files, import price lists and localized tags, read a workgroup's
 * tenant price lists and queue the background generation of a brand data file. Most routes open
 * their own IQuoteContext and set the shared CurrentExchange field before handing it to an
 * importer controller, so the importer works on that same exchange object. Each library rebuild
 * ends with GeneraFileListaFiles for the brand. AggiornaDB instead asks ThreadManagerController
 * whether the brand is already importing, and if not it starts GeneraFileDati on a background
 * thread.
 */
using ArticleImport;
using velsaVex.DAL;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using Encoding = System.Text.Encoding;
using Environment = System.Environment;
using HttpGet = System.Web.Http.HttpGetAttribute;
using ApiController = System.Web.Http.ApiController;
using HttpPost = System.Web.Http.HttpPostAttribute;
using velsaVex.Controllers;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController: ApiController
    {
        /// <summary>
        /// With IsParent the brands processed are the children of the brand with that description.
        /// Otherwise they are the brands with that description itself. Both matches ignore case.
        /// The result is 0 even when no brand matches and nothing is done.
        /// </summary>
        [System.Web.Http.Route("api/DataExchange/CheckFileEmergenzaEPR/{BrandName}/{IsParent}"), System.Web.Http.HttpGet]
        public int CheckFileEmergenzaEPR(string BrandName, Boolean IsParent)
        {
            CurrentExchange = new DataExchange(DataExchangeType.Article);
            IQuoteContext db = new IQuoteContext();
            // The Sytavio controller is given the exchange just created, so the tables loaded
            // below and its synchronization share one exchange object.
            SytavioDataExchangeController sytavioController = new SytavioDataExchangeController() { CurrentExchange = CurrentExchange };
            List<Brand> brands = new List<Brand>();
            if (IsParent)
            {
                brands = db.Brands.Include(x => x.Parent).Where(x => (x.Parent != null) && (x.Parent.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase))).ToList();
            }
            else
            {
                brands = db.Brands.Include(x => x.Parent).Where(x => x.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            foreach (var Brand in brands)
            {

                DataSet ds = new DataSet();
                // Three XML files are loaded for each brand, named after its LibraryFolder.
                // SynchronizeLibrary then receives the tables by name (Situazionesoap, Taratura,
                // AllegatiArticoli), so the names the loaded tables carry decide what it gets.
                ds.Tables.Add(CurrentExchange.GetDatatable(IQuoteContext.DataExchangeLibraryPath + @"\Elettr.EPR.AllegatiArticoli_Additional_" + Brand.LibraryFolder + ".xml"));
                ds.Tables.Add(CurrentExchange.GetDatatable(IQuoteContext.DataExchangeLibraryPath + @"\Elettr.EPR.Taratura_Additional_" + Brand.LibraryFolder + ".xml"));
                ds.Tables.Add(CurrentExchange.GetDatatable(IQuoteContext.DataExchangeLibraryPath + @"\Elettr.EPR.Situazionesoap_Root_" + Brand.LibraryFolder + ".xml"));
                sytavioController.SynchronizeLibrary(
                    ds.Tables["Situazionesoap"],
                    ds.Tables["Taratura"],
                    ds.Tables["AllegatiArticoli"],
                    Brand,
                    null, db);
              // The brand's file list is regenerated after each synchronization.
              GeneraFileListaFiles(Brand.Descrizione, false, null, db);
            }
            return 0;
        }


        /// <summary>
        /// Returns 2 when no file whose path contains EmergenzaQuotazioni is found in the APO HOME
        /// brand's setup folder, and 0 after an import.
        /// </summary>
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/DataExchange/CheckFileEmergenzaAPO")]
        public int CheckFileEmergenzaAPO()
        {
            IQuoteContext db = new IQuoteContext();
            ArticleImportController2 articleImporter = new ArticleImportController2() { CurrentExchange = CurrentExchange };
            Brand brand= db.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Descrizione.Equals("APO HOME",StringComparison.OrdinalIgnoreCase));
            // The pattern "*.x*" matches extensions starting with x, such as .xls and .xlsx, and
            // subfolders are searched too.
            var files = Directory.GetFiles(Path.Combine(IQuoteContext.LibPath, @"Configuratore\Setup\Brand", brand.LibraryFolder), "*.x*", SearchOption.AllDirectories).Where(x=> x.Contains("EmergenzaQuotazioni")).ToList();
            if (files.Count == 0)
            {
                return 2;
            }
            // A fresh exchange replaces the one the importer was created with, so the importer is
            // given it again on the next line.
            CurrentExchange = new DataExchange(DataExchangeType.Article);
            articleImporter.CurrentExchange = CurrentExchange;
            ReadExcelFiles annex = new ReadExcelFiles();
            DataSet boundObject = new DataSet();
            foreach (var item in files)
            {
                foreach (DataTable dt in annex.ReadSpreadsheet(item, false).Tables)
                {
                    // The table name is the file name without its prefixes, so
                    // "EmergenzaQuotazioniAccessoriEPR_situazionesoap.xlsx" gives
                    // "situazionesoap". When that name is already taken, the sheet's name is
                    // appended, as in "situazionesoap_Sheet1".
                    string tableName = Path.GetFileNameWithoutExtension(item).Replace("EmergenzaQuotazioniAccessoriEPR_", "").Replace("EmergenzaQuotazioni", "");
                    dt.TableName = boundObject.Tables.Contains(tableName) ? tableName + "_" + dt.TableName : tableName;
                    // The rows are copied into a clone because a DataTable can belong to only one
                    // DataSet, and the sheet's table still belongs to the DataSet that
                    // ReadSpreadsheet returned.
                    var otherUsers = dt.Clone();
                    for (var i = 0; i < dt.Rows.Count; i++)
                        otherUsers.ImportRow(dt.Rows[i]);
                    boundObject.Tables.Add(otherUsers);

                }

            }
            // Only the situazionesoap table is passed to the batch import.
            articleImporter.ProcessLibraryBatches(boundObject.Tables["situazionesoap"], brand, null, db);
            GeneraFileListaFiles(brand.Descrizione, false, null, db);
            return 0;
        }


        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/DataExchange/ImportaListini/{BrandName}")]
        public void ImportListBrandDataHttp(string BrandName)
        {
            var db = new IQuoteContext();
            // The whole price list exchange for the brand name is run through RunDataExchange with
            // a null first argument.
            RunDataExchange(null, BrandName, db);
        }


        [System.Web.Http.Route("api/DataExchange/InsertInformationTag")]
        [System.Web.Http.HttpGet]
        public void InsertInformationTag()
        {
            IQuoteContext db = new IQuoteContext();
            ArticleImportController4 ritf=new ArticleImportController4();

            var files = Directory.GetFiles(Path.Combine(db.PrivateAttachmentPath, @"ArticleInformationTag", @"Attachment\8\8_IT"), "*.x*", SearchOption.AllDirectories);
            // Only the first spreadsheet whose path contains "Elettrolux" is read. If there is
            // none, the route returns without importing.
            var file= files.FirstOrDefault(x => x.Contains("Elettrolux"));
            if (string.IsNullOrEmpty(file))
                return;
            var annex = new ReadExcelFiles();
            DataSet boundObject = annex.ReadSpreadsheet(file, false);
            // The sheet to import is picked by the name StringTable gives for that parameter.
            ritf.ImportLocalizedValues(boundObject.Tables[global::ArticleImport.StringTable.GetParameterName(986219)]);
            return;
        }
        #region Sales Force

        [System.Web.Http.Route("api/DataExchange/CreaSFCredentials")]
        [System.Web.Http.HttpGet]
        public string CreaSFCredentials()
        {
            // The OAuth password-grant fields are built and returned as JSON. The secret and the
            // password are read from the application settings.
            SFCredentials sf = new SFCredentials();
            sf.client_id = @"<CLIENT_ID>";
            sf.client_secret = System.Configuration.ConfigurationManager.AppSettings["SalesforceClientSecret"];
            sf.grant_type = @"password";
            sf.password = System.Configuration.ConfigurationManager.AppSettings["SalesforcePassword"];
            sf.Url = @"https://crm-sandbox.example/services/oauth2/token";
            sf.username = @"integration.user@crm-sandbox.example";
            return sf.JsonSerializer();
        }

        #endregion
        #region Listini Price Tenant


        // GET api/workgrouptenantlistino/DatiBrandAssociatiEVersione/5
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/workgrouptenantlistino/DatiBrandAssociatiEVersione/{IdWorkGroup}")]
        [ResponseType(typeof(List<WorkgroupTenantListino>))]
        public System.Web.Http.IHttpActionResult DatiBrandAssociatiEVersione(Guid IdWorkGroup)
        {
            IQuoteContext db = new IQuoteContext();
            // Lazy loading is off, so only the relations named in Include are filled. Because the
            // entities are read with AsNoTracking and the context is disposed before Ok, the
            // serialized result holds only what those Includes loaded.
            db.Configuration.LazyLoadingEnabled = false;
            Workgroup wg = db.Workgroups.Where(x => x.Id == IdWorkGroup).FirstOrDefault();
            // Only links for this workgroup whose tenant is TENANTIQUOTE are returned.
            List<WorkgroupTenantListino> TLList = db.WorkgroupsTenantListini.Include(x=> x.Workgroup).Include(x=> x.TenantListino.Listino).Include(x=> x.TenantListino.Listino.RifIdBrand.Parent)
                .Where(x=> x.Workgroup.Id==IdWorkGroup && x.TenantListino.Tenant.Id==IQuoteContext.TENANTIQUOTE)
                .AsNoTracking().ToList();
            db.Dispose();
            return Ok(TLList);
        }
        #endregion
        #region DataExchange

        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/DataExchange/AggiornaDB/{IdBrand}/{Nome}/{versione}/{Tipo}")]
        [ResponseType(typeof(String))]
        public System.Web.Http.IHttpActionResult AggiornaDB(Guid IdBrand, String Nome, int Versione,DataExchangeType Tipo)
        {
            IQuoteContext dbinit = new IQuoteContext();
            DataExchangeUpdateDb uplog = new DataExchangeUpdateDb();

            // The requested brand name is logged before it is translated.
            DataExchangeWriteLog log = new DataExchangeWriteLog() { ProcessName = "AggiornaDB", RowNumber=-1, ErrorMessage="Brand richiesto:"+ Nome };
            log.WriteLogEntry();
            // TranslateSpecialValues is applied to the name before it is used as the brand key for
            // the import check and the thread.
            Nome = TranslateSpecialValues(Nome, true);
            String NomeCorrente = Nome;

            var esito = Guid.Parse("DDC48104-1C69-4D64-A66D-16A56B47A773");
            
            DataExchangeLibraryPath = IQuoteContext.DataExchangeLibraryPath;
            dbinit.Dispose();
            brandDescription = NomeCorrente;
            // If the brand is already importing, the fixed Guid above is returned in place of a
            // thread id, and no new thread starts.
            if (ThreadManagerController.IsBrandImporting(Nome))
                return Ok(esito);

            // This context is handed to the background thread and stays open for it.
            IQuoteContext db = new IQuoteContext(false,1200);
            // GeneraFileDati runs in the background with isMainThread true, so that thread
            // completes its own entry with the file name, or with null on failure. The caller gets
            // the thread id at once.
            Guid IdUltimoThread = new ThreadManagerController(db.CurrentTenant?.Descrizione).StartBackgroundMethod(db.CurrentTenant?.Descrizione, ThreadManagerController.ThreadInfo.ThreadMethods.GeneraFileDati.ToString(), this, Tipo, NomeCorrente, Versione, IdBrand, db, true);
            
            return Ok(IdUltimoThread.ToString());
            
        }
        #endregion
    }
}
