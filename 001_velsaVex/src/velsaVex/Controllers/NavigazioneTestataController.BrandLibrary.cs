/*
 * Maintains a navigation header's brand data: deleting the brand's section articles, storing a
 * placeholder brand logo, and renaming the brand's library folders. Each helper catches its own
 * exceptions. The first two write a log entry with a fixed error ID. The folder rename discards
 * errors silently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using velsaVex.Models;
using iQuoteSQLiteManager;
using System.Data.Entity;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class NavigazioneTestataController : velsaVex.Controllers.ControllerBase<NavigazioneTestata>
    {

        /// <summary>
        /// Loads the header with its Brand eagerly included so nt.Brand.Id can be read. It then
        /// deletes every Sezione-type article of that brand one by one through ArticoloController.
        /// An id with no matching header does nothing.
        /// </summary>
        void DeleteArticoliOfNavigazione(Guid idNavigazioneTestata)
        {
            try
            {
                NavigazioneTestata nt = null;
                nt = db.NavigazioniTestate
                    .Include(p => p.Brand)
                    .Where(p => p.Id == idNavigazioneTestata)
                    .FirstOrDefault();
                if (nt != null)
                {
                    ArticoloController articoloController = new ArticoloController(db?.CurrentTenant?.Descrizione);

                    // ToList materializes the matches before the loop starts deleting them.
                    var articoli = db.Articoli.Where(p => p.RifBrand.Id == nt.Brand.Id && p.Type == TipoArticolo.Sezione).ToList();
                    foreach (Articolo articolo in articoli)
                    {
                        articoloController.CancellaArticolo(articolo.Id);
                    }
                }
            }
            catch (Exception ex1)
            {
                // Errors are logged with ID 3323 and not rethrown. Articles deleted before the
                // failure stay deleted.
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3323,
                    ErrorMessage = ex1.Message
                };
                dataExchangeWriteLog.WriteLogEntry();
            }
        }


        /// <summary>
        /// Saves the embedded empty image to a temp file, then copies it as Brand_Logo.jpg into the
        /// brand's LibraryFolder under the Pictures category for the current tenant.
        /// </summary>
        void UploadBrandEmptyImage(NavigazioneTestata nt)
        {
            try
            {
                if (nt.Brand == null)
                {
                    return;
                }

                string p1 = System.IO.Path.GetTempFileName();
                Resources.velsaVexResource.EmptyImage.Save(p1);
                FileInformations fi1 = new FileInformations()
                {
                    FileName = System.IO.Path.Combine(nt.Brand.LibraryFolder, "Brand_Logo.jpg"),
                    FileCategory = velsaVex.Enums.FileCategory.Pictures,
                };
                using (MediaController mc = new MediaController())
                {
                    mc.CopyFile(p1, fi1, db?.CurrentTenant?.Descrizione);
                }
                try
                {
                    // A failure to remove the temp file is ignored, so it cannot turn a completed
                    // copy into a logged error.
                    System.IO.File.Delete(p1);
                }
                catch
                { }
            }
            catch(Exception ex1)
            {
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3324,
                    ErrorMessage = ex1.Message
                };
                dataExchangeWriteLog.WriteLogEntry();
            }
        }


        /// <summary>
        /// For each of the four categories, moves LibPath/category/Brands/old to
        /// LibPath/category/Brands/new, skipping categories without the old folder. Because the try
        /// wraps the whole loop, an exception stops the remaining categories and is discarded.
        /// </summary>
        void RenameLibraryFolders(string oldFolderName, string newFolderName)
        {
            try
            {
                List<string> firstPaths = new List<string>()
                {
                    "Docs",
                    "Manuals",
                    "Pictures",
                    "Videos"
                };
                foreach (string firstPath in firstPaths)
                {
                    string source = System.IO.Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, firstPath, "Brands", oldFolderName);
                    string destination = System.IO.Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, firstPath, "Brands", newFolderName);
                    if (System.IO.Directory.Exists(source))
                    {
                        System.IO.Directory.Move(source, destination);
                    }
                }
            }
            catch(Exception)
            {
            }
        }

    }
}
