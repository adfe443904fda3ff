using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ArticleImport;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// The routines the ImportData dispatcher and the brand pipelines call that no other piece
    /// holds, and the names under which the pipelines call members of this class.
    /// </summary>
    public partial class DataExchangeBaseController
    {
        // After TryImport has loaded an exchange file and before the file is moved, the pipelines
        // record its hash (the list the live update offers) under these names.
        internal void SpostaVersionMarker(string path, IQuoteContext db) => RecordFileHash(path, db);
        internal void SetFileDownloaded(string path, IQuoteContext db) => RecordFileHash(path, db);
        internal void ChecksForDependenciesBeforeFileMove(string path, IQuoteContext db) => RecordFileHash(path, db);
        internal void SqLite2Excel(string path, IQuoteContext db) => RecordFileHash(path, db);
        internal void ProcessExportFile(string path, IQuoteContext db) => RecordFileHash(path, db);

        /// <summary>Start of a sheet's import under the name ExportBrandData uses (PrepareImport).</summary>
        internal bool CheckAndClearOldSetsDataExchangeAction(string sheetName, IQuoteContext db, Guid? threadId) => PrepareImport(sheetName, db, threadId);

        // Before reading a brand's rows, the importers load the languages and the connection types
        // into the exchange under these names.
        internal bool CheckContext(IQuoteContext db) => TryImportLanguages(db);
        internal bool LoadExchangeData(IQuoteContext db) => TryImportConnectionTypes(db);
        internal bool PrepareImport(IQuoteContext db) => TryImportLanguages(db);
        internal bool PrepareLinks(IQuoteContext db) => TryImportConnectionTypes(db);
        internal bool UpdateExternalIds(IQuoteContext db) => TryImportLanguages(db);
        internal bool DisableCache(IQuoteContext db) => TryImportConnectionTypes(db);

        /// <summary>The KCAD library import calls ProcessBrandExchange2 under this name.</summary>
        private int ProcessBrandExchange(Brand brand, IQuoteContext db, Guid? threadId) => ProcessBrandExchange2(brand, db, threadId);

        /// <summary>
        /// Custom brand libraries (InternalImportCustomBrand unpacks them into
        /// PrivateAttachmentPath\Libraries_Multibrand\(library folder)) and the brands the
        /// dispatcher sends here: the spreadsheet of that folder goes through ArticleImportController
        /// (articles, descriptions, accessory links, then the navigation).
        /// </summary>
        internal int ImportBrandExchange2(Brand brand, IQuoteContext db, Guid? threadId)
        {
            string folder = Path.Combine(db.PrivateAttachmentPath, "Libraries_Multibrand", brand.LibraryFolder.Replace('/', '\\'));
            var importer = new ArticleImportController();
            return RunImporter(importer, brand, db, threadId, Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xls*", SearchOption.AllDirectories) : new string[0],
                data => importer.ImportArticles(data.Tables[0], brand, db, threadId)
                        | importer.ImportArticleDescriptions(data, brand, db, threadId)
                        | importer.ImportAccessoryLinks(data.Tables[0], brand, db, threadId),
                data => importer.ImportBrandNavigation(data, db, brand, threadId));
        }

        /// <summary>
        /// The brand's delivered workbook (GetBrandSourceFiles) through ArticleConnectionController's
        /// article import.
        /// </summary>
        internal int ImportBrandData(Brand brand, IQuoteContext db, Guid? threadId)
        {
            var importer = new ArticleConnectionController();
            return RunImporter(importer, brand, db, threadId, GetBrandSourceFiles(db, brand, ".xls"),
                data => importer.ImportArticles(data.Tables[0], brand, db, threadId), null);
        }

        /// <summary>Every sheet of the brand's delivered workbook through AllacciamentoArticoloImporter.ImportArticles.</summary>
        internal int ImportBrand(Brand brand, IQuoteContext db, Guid? threadId)
        {
            var importer = new AllacciamentoArticoloImporter();
            return RunImporter(importer, brand, db, threadId, GetBrandSourceFiles(db, brand, ".xls"),
                data => importer.ImportArticles(data, db), null);
        }

        /// <summary>The brand's library files (AllacciamentoArticoloImporter.ProcessBrandLibrary), then its file list and zip.</summary>
        internal void ImportBrandFiles2(Brand brand, IQuoteContext db, Guid? threadId)
        {
            new AllacciamentoArticoloImporter().ProcessBrandLibrary(threadId, brand, db);
            GeneraFileListaFiles(brand.Descrizione, false, threadId, db);
        }

        /// <summary>The brand's package for the clients: its file list and zip (GeneraFileListaFiles).</summary>
        internal void ExportBrandPackage(Brand brand, IQuoteContext db, Guid? threadId) => GeneraFileListaFiles(brand.Descrizione, false, threadId, db);

        /// <summary>
        /// A brand fed through its parent: every exchange file (.xml) delivered for the parent
        /// (GetBrandSourceFiles) is copied into the brand's library folder, loaded by TryImport and
        /// its hash recorded. Returns 2 when none was delivered, otherwise the number that failed.
        /// </summary>
        internal int RunParentBrandExchange(Brand brand, IQuoteContext db, Guid? threadId)
        {
            List<string> files = GetBrandSourceFiles(db, brand, "*.xml");
            if (files.Count == 0)
                return 2;
            string folder = Path.Combine(LibPath ?? IQuoteContext.LibPath, ResourceStrings.StringTable.GetParameterName(926575), brand.LibraryFolder);
            Directory.CreateDirectory(folder);
            int failed = 0;
            foreach (string file in files)
            {
                string path = Path.Combine(folder, Path.GetFileName(file));
                File.Copy(file, path, true);
                if (new BrandDataSyncController().TryImport(null, Path.GetFileNameWithoutExtension(path), brand.Descrizione, true, db))
                    RecordFileHash(path, db);
                else
                    failed++;
            }
            GeneraFileListaFiles(brand.Descrizione, false, threadId, db);
            return failed;
        }

        /// <summary>
        /// The course the brand pipelines share: the sources are copied into
        /// LibPath\Library\(library folder) and the first spreadsheet is read; the brand at the
        /// next version (ProcessBrandExchange) and the article steps fill the article exchange,
        /// written as (brand)_(version)_(version + 1).xml, loaded by TryImport and its hash
        /// recorded; then the navigation step the same way as (brand)_Nav_(version)_(version +
        /// 1).xml. Returns 2 when there is no spreadsheet, an article step returned 2 or anything
        /// failed; otherwise the OR of the step results.
        /// </summary>
        private int RunImporter(DataExchangeBaseController importer, Brand brand, IQuoteContext db, Guid? threadId, IEnumerable<string> sources,
            Func<DataSet, int> articleSteps, Func<DataSet, int> navigationStep)
        {
            try
            {
                string folder = Path.Combine(LibPath ?? IQuoteContext.LibPath, ResourceStrings.StringTable.GetParameterName(926575), brand.LibraryFolder);
                Directory.CreateDirectory(folder);
                foreach (string source in sources)
                    File.Copy(source, Path.Combine(folder, Path.GetFileName(source)), true);
                string workbook = Directory.GetFiles(folder, "*.xls*").OrderBy(f => f).FirstOrDefault();
                if (workbook == null)
                    return 2;
                DataSet data = new ReadExcelFiles().ReadSpreadsheet(workbook, false);

                int version = brand.LastUpdateVersion ?? 0;
                importer.CurrentExchange = new DataExchange(DataExchangeType.Article) { Brand = brand };
                importer.ProcessBrandExchange(DataExchangeType.Article, brand.Descrizione, version + 1);
                int ret = articleSteps(data);
                if (ret == 2 || !PublishExchange(importer.CurrentExchange, Path.Combine(folder, $"{brand.Descrizione}_{version}_{version + 1}.xml"), db))
                    return 2;

                if (navigationStep != null)
                {
                    importer.CurrentExchange = new DataExchange(DataExchangeType.Navigation) { Brand = brand };
                    importer.ProcessBrandExchange(DataExchangeType.Navigation, brand.Descrizione, version + 1);
                    ret |= navigationStep(data);
                    if (!PublishExchange(importer.CurrentExchange, Path.Combine(folder, $"{brand.Descrizione}_Nav_{version}_{version + 1}.xml"), db))
                        return 2;
                }
                GeneraFileListaFiles(brand.Descrizione, false, threadId, db);
                return ret;
            }
            catch (Exception ex)
            {
                if (threadId != null)
                    new DataExchangeWriteLog(threadId, null, true) { ProcessName = brand.Descrizione, ErrorID = 5751, ErrorMessage = ex.Message }.WriteLogEntry();
                new DataExchangeWriteLog() { ProcessName = brand.Descrizione, ErrorID = 5751, ErrorMessage = ex.Message }.WriteLogEntry();
                return 2;
            }
        }

        /// <summary>Writes the exchange, loads it with TryImport and records its hash; false when the load failed.</summary>
        private bool PublishExchange(DataExchange exchange, string path, IQuoteContext db)
        {
            exchange.WriteXmlPartial(path, false, "", "", "", null, null, null, null);
            if (!new BrandDataSyncController().TryImport(null, Path.GetFileNameWithoutExtension(path), "", true, db))
                return false;
            RecordFileHash(path, db);
            return true;
        }
    }
}
