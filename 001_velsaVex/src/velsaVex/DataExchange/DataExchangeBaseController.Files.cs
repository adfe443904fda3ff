using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// File routines the brand pipelines call under several names.
    /// </summary>
    public partial class DataExchangeBaseController
    {
        /// <summary>
        /// The files a brand's supplier delivered: PrivateAttachmentPath\DataExchange\(parent or brand
        /// description). A filter holding a wildcard is used as the search pattern; any other
        /// filter matches names containing it. Empty when the folder does not exist.
        /// </summary>
        internal List<string> GetBrandSourceFiles(IQuoteContext db, Brand brand, string filter)
        {
            string folder = Path.Combine(db.PrivateAttachmentPath, "DataExchange", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione);
            if (!Directory.Exists(folder))
                return new List<string>();
            string pattern = filter.Contains("*") ? filter : "*" + filter + "*";
            return Directory.GetFiles(folder, pattern, SearchOption.TopDirectoryOnly).OrderBy(f => f).ToList();
        }

        internal List<string> GetListaFilesToLoadByBrand(IQuoteContext db, Brand brand, string filter) => GetBrandSourceFiles(db, brand, filter);
        internal List<string> DownloadFilesGruppoLibreria(IQuoteContext db, Brand brand, string filter) => GetBrandSourceFiles(db, brand, filter);
        internal List<string> GetExchangeFiles(IQuoteContext db, Brand brand, string filter) => GetBrandSourceFiles(db, brand, filter);
        internal List<string> GetListOfFilesToDelete(IQuoteContext db, Brand brand, string filter) => GetBrandSourceFiles(db, brand, filter);
        internal List<string> GetExcelUpdated(IQuoteContext db, Brand brand, string filter) => GetBrandSourceFiles(db, brand, filter);

        /// <summary>A table file of the brand's library folder: LibPath\Library\(library folder)\(name)(extension).</summary>
        internal string BuildLibraryPath(string name, string extension, string libraryFolder)
        {
            return Path.Combine(LibPath, ResourceStrings.StringTable.GetParameterName(926575), libraryFolder, name + extension);
        }

        /// <summary>
        /// Keeps a copy of the files handled by an import in LibPath\Storico\(name).zip; the files
        /// themselves stay where they are.
        /// </summary>
        internal void CreaFileZipStorico(List<string> files, string name)
        {
            string folder = Path.Combine(LibPath, "Storico");
            Directory.CreateDirectory(folder);
            velsaVex.Helper.ZipUtils.ZipCryptedFiles(Path.Combine(folder, name + ".zip"), null, files, null, false, true);
        }

        /// <summary>The newest file with the extension in the folder, or null.</summary>
        internal string GetFileUtente(string folder, Guid? processId, string extension)
        {
            return new DirectoryInfo(folder).GetFiles("*" + extension)
                .Where(f => f.Extension.Equals(extension, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .Select(f => f.FullName)
                .FirstOrDefault();
        }

        /// <summary>Copies the delivered file over the working copy; false when it does not exist.</summary>
        internal bool SpostaNelFileSystem(string source, string destination, Guid? processId)
        {
            if (!File.Exists(source))
                return false;
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            File.Copy(source, destination, true);
            return true;
        }

        internal bool CopyFile(string source, string destination, Guid? processId) => SpostaNelFileSystem(source, destination, processId);

        /// <summary>
        /// Writes the start of a load to the exchange log (and the process log): type, brand,
        /// version.
        /// </summary>
        internal bool CreateLogFile(DataExchangeType type, string brandName, int version)
        {
            new DataExchangeWriteLog { ProcessName = type.ToString(), ErrorMessage = brandName, parameters = version.ToString() }.WriteLogEntry();
            return true;
        }

        /// <summary>
        /// Start of one sheet's import into the exchange: false when no exchange was handed over;
        /// otherwise the step is logged.
        /// </summary>
        internal bool PrepareImport(string sheetName, IQuoteContext context, Guid? processId)
        {
            if (CurrentExchange == null)
                return false;
            return CreateLogFile(CurrentExchange.Type, sheetName, 0);
        }

        internal bool ValidateArticoliTabelle(string sheetName, IQuoteContext context, Guid? processId) => PrepareImport(sheetName, context, processId);
        internal bool ValidaFile(string sheetName, IQuoteContext context, Guid? processId) => PrepareImport(sheetName, context, processId);
        internal bool CanImport(string sheetName, IQuoteContext context, Guid? processId) => PrepareImport(sheetName, context, processId);

        // The pipelines put the brand, at the version the exchange carries, into the exchange
        // (ProcessBrandExchange) under these names.
        internal bool CheckDuplicato(DataExchangeType type, string brandName, int version) => ProcessBrandExchange(type, brandName, version);
        internal bool CheckExchangeUpdated(DataExchangeType type, string brandName, int version) => ProcessBrandExchange(type, brandName, version);
        internal bool SetIdEBEmpty(DataExchangeType type, string brandName, int version) => ProcessBrandExchange(type, brandName, version);
        internal bool DownloadLogInAdd(DataExchangeType type, string brandName, int version) => ProcessBrandExchange(type, brandName, version);
        internal bool WriteFileInfo(DataExchangeType type, string brandName, int version) => ProcessBrandExchange(type, brandName, version);
        internal bool UpdateJobInfo(DataExchangeType type, string brandName, int version) => ProcessBrandExchange(type, brandName, version);
        internal bool LoadDataExchange(DataExchangeType type, string brandName, int version) => ProcessBrandExchange(type, brandName, version);

        /// <summary>A navigation exchange starts from the languages (TryImportLanguages).</summary>
        internal bool CreaMediaSet(IQuoteContext db) => TryImportLanguages(db);
        internal bool WriteNavigazioneToXml(IQuoteContext db) => TryImportLanguages(db);
        internal bool InitNavigation(IQuoteContext db) => TryImportLanguages(db);
        internal bool PrepareNavigationData(IQuoteContext db) => TryImportLanguages(db);
        internal bool ClearAllNavigation(IQuoteContext db) => TryImportLanguages(db);
    }
}
