using System.IO;
using System.IO.Compression;
using System.Web.Http;
using velsaVex.BLL;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class AllacciamentoSimboloController
    {
        /// <summary>
        /// Exports the files of every symbol (LibPath/AllacciamentoSimboli: images and blocks of each language)
        /// as one archive in the library's Synchro folder, AllacciamentoSimboli.zip, replacing the previous one.
        /// Nothing is written when there are no symbol files.
        /// </summary>
        [NonAction]
        public void ExportSymbolFiles()
        {
            string source = Path.Combine(IQuoteContext.LibPath, FolderNameConstants.AllacciamentoSimboli);
            if (!Directory.Exists(source)) return;
            string target = new FileInformations { FileCategory = FileCategory.Synchro, FileName = FolderNameConstants.AllacciamentoSimboli + ".zip" }.GetFullFileName(db.PrivateAttachmentPath);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (File.Exists(target)) File.Delete(target);
            ZipFile.CreateFromDirectory(source, target);
        }
    }
}
