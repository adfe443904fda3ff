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

        /// <summary>
        /// Writes the start of a load to the exchange log (and the process log): type, brand,
        /// version.
        /// </summary>
        internal bool CreateLogFile(DataExchangeType type, string brandName, int version)
        {
            new DataExchangeWriteLog { ProcessName = type.ToString(), ErrorMessage = brandName, parameters = version.ToString() }.WriteLogEntry();
            return true;
        }

        internal bool CheckDuplicato(DataExchangeType type, string brandName, int version) => CreateLogFile(type, brandName, version);
        internal bool CheckExchangeUpdated(DataExchangeType type, string brandName, int version) => CreateLogFile(type, brandName, version);
        internal bool SetIdEBEmpty(DataExchangeType type, string brandName, int version) => CreateLogFile(type, brandName, version);

        internal void SpostaVersionMarker(string file, IQuoteContext context) => RecordFileHash(file, context);
        internal void SetFileDownloaded(string file, IQuoteContext context) => RecordFileHash(file, context);
    }
}
