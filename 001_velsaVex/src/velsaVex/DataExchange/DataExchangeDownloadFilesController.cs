using System;
using System.IO;
using System.Threading.Tasks;
using velsaVex.Clients;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>Downloads packages from the FTP area of the group's central server into the library.</summary>
    public partial class DataExchangeDownloadFilesController
    {
        private readonly Guid? threadId;

        public DataExchangeDownloadFilesController(Guid? threadId = null)
        {
            this.threadId = threadId;
        }

        /// <summary>
        /// Downloads the zip into the library (the brand's folder, when given) and extracts it.
        /// Returns the path of the hash list that comes with it, or null when the server gives no
        /// FTP settings, the download fails or the zip holds no list.
        /// </summary>
        internal async Task<string> DownloadFile(string fileName, Brand brand, IQuoteContext db)
        {
            try
            {
                if (string.IsNullOrEmpty(db.GroupUser))
                    throw new Exception(Resource.msgNessunAccountDefiniteInImpostazioni);
                FtpSettings ftp = await new GenericClient(db.GroupUser, db.GroupPassword).GetFtpNameAdvanced();
                if (ftp == null)
                    return null;
                string destination = Path.Combine(IQuoteContext.LibPath, brand?.LibraryFolder ?? "", fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                await DataExchangeFtp.DownloadFileAsync(fileName, destination, ftp, db, threadId);
                ZipUtils.UnZip(destination);
                string hashFile = destination + ".hash";
                return File.Exists(hashFile) ? hashFile : null;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog(threadId) { ProcessName = nameof(DownloadFile), ErrorID = 4381, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }
    }
}
