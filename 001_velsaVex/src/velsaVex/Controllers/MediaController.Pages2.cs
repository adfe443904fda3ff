using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Http;
using velsaVex.BLL;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class MediaController
    {
        /// <summary>
        /// The block (CadBlocks) or image of a connection symbol in a language, where the symbols page lists
        /// them (OfferteTestataBLL.GetSymbolFiles): LibPath/AllacciamentoSimboli/Blocks|Images/(language)/(symbol).dxf|.png.
        /// Item1 tells whether the file exists, Item2 is its full path; null for an unknown language.
        /// </summary>
        [NonAction]
        public Tuple<bool, string> FindLocalizedFile(Guid idLingua, string simbolo, FileCategory fileCategory)
        {
            using (IQuoteContext db = new IQuoteContext())
            {
                Lingua lingua = db.Lingue.Find(idLingua);
                if (lingua == null) return null;
                bool blocco = fileCategory == FileCategory.CadBlocks;
                string path = Path.Combine(IQuoteContext.LibPath, FolderNameConstants.AllacciamentoSimboli,
                    blocco ? FolderNameConstants.Blocks : FolderNameConstants.Images, lingua.DescrizioneBreve,
                    simbolo + (blocco ? ExtensionsConstants.Dxf : ExtensionsConstants.Png));
                return Tuple.Create(File.Exists(path), path);
            }
        }

        /// <summary>
        /// Where an offer's attachment can be read by the user: Item1 tells whether its file is stored, Item2 is
        /// its full path under PrivateAttachmentPath (Allegato.FullFileName), Item3 an address to send the
        /// browser to where the file is not on this disk (none here: the attachments are local files).
        /// </summary>
        [NonAction]
        public Tuple<bool, string, string> GetAttachmentPath(Guid idAllegato, Guid idUtente)
        {
            using (IQuoteContext db = new IQuoteContext())
            {
                Allegato allegato = db.Allegati.Include(a => a.Offerta).Include(a => a.OffertaAllegatoFolder).FirstOrDefault(a => a.Id == idAllegato);
                string path = allegato?.FullFileName(db.PrivateAttachmentPath);
                return Tuple.Create(path != null, path, (string)null);
            }
        }

        /// <summary>The attachment as GetAttachmentPath gives it, for the user of the offers page.</summary>
        [NonAction]
        public Tuple<bool, string, string> GetAttachmentLink(Guid idAllegato, Guid idUtente, string email)
        {
            return GetAttachmentPath(idAllegato, idUtente);
        }
    }
}
