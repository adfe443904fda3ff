/*
 * Deletes the CAD block or Revit family file linked to an article block from its brand's library
 * folder. It first checks whether other articles or blocks of the same brand still use the file
 * name, and skips the delete if so. Any exception is logged and reported as false. A small lookup
 * also returns an article with its brand loaded, without change tracking.
 */
using ArticleImport;
using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using iQuoteSQLiteManager;
using System;
using System.Data.Entity;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using static ArticleImport.StringTable;
using static velsaVex.Controllers.BrandController;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {

        #region Metodi Privati
        /// <summary>
        /// Returns true when no exception occurs, even if the file was kept because it is shared.
        /// Returns false after logging an error.
        /// </summary>
        internal bool DeleteArticoloFile(Guid articoloBloccoId, FileCategory fileCategory)
        {
            try
            {
                // Loads the block with its article and brand chain, without change tracking. An
                // unknown id gives null, so the next property access throws and the method returns
                // false.
                ArticoloBlocco articoloBlocco = db.ArticoliBlocchi.Include(x => x.Articolo.RifBrand.Parent).AsNoTracking().FirstOrDefault(x => x.Id == articoloBloccoId);
                string fileName = "";
                FileInformations fileInformations = new FileInformations();
                bool deleteFile = true;

                switch (fileCategory)
                {
                    case FileCategory.CadBlocks:
                        fileName = articoloBlocco.Filedwg;
                        fileInformations.FileCategory = FileCategory.CadBlocks;

                        // Controlla se la familia è utilizzata in articoli che non sono blocchi
                        deleteFile = !string.IsNullOrEmpty(fileName) && !(db.Articoli.Any(x => x.Filedwg.Equals(fileName, StringComparison.OrdinalIgnoreCase) && x.Id != articoloBlocco.Articolo.Id && x.RifBrand.Id == articoloBlocco.Articolo.RifBrand.Id) || db.ArticoliBlocchi.Any(x => x.Filedwg.Equals(fileName, StringComparison.OrdinalIgnoreCase) && x.Articolo.Id != articoloBlocco.Articolo.Id && x.Articolo.RifBrand.Id == articoloBlocco.Articolo.RifBrand.Id));

                        // The shared-use check matches file names ignoring case and only looks at
                        // records of the same brand, excluding the block's own article.
                        break;

                    case FileCategory.RevitFamilies:
                        fileName = articoloBlocco.FileRfa;
                        fileInformations.FileCategory = FileCategory.RevitFamilies;

                        // Controlla se la familia è utilizzata in articoli che non sono blocchi
                        deleteFile = !string.IsNullOrEmpty(fileName) && !(db.Articoli.Any(x => x.FileRfa.Equals(fileName, StringComparison.OrdinalIgnoreCase) && x.Id != articoloBlocco.Articolo.Id && x.RifBrand.Id == articoloBlocco.Articolo.RifBrand.Id) || db.ArticoliBlocchi.Any(x => x.FileRfa.Equals(fileName, StringComparison.OrdinalIgnoreCase) && x.Articolo.Id != articoloBlocco.Articolo.Id && x.Articolo.RifBrand.Id == articoloBlocco.Articolo.RifBrand.Id));
                        break;
                }

                // Il percorso della libreria è il brand padre!
                fileInformations.FileName = Path.Combine(articoloBlocco.Articolo.RifBrand.LibraryFolder.Replace(GetParameterName(921167), GetParameterName(921170)), fileName);

                // The path is built before this check, but it is used only when the file may be
                // deleted.
                if (deleteFile)
                {
                    // The using block disposes the controller right after the single delete call.
                    using (MediaController mediaController = new MediaController())
                    {
                        mediaController.DeleteFile(fileInformations);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The failure is logged with error id 5523 and the exception message only; the
                // stack trace is not recorded.
                new DataExchangeWriteLog
                {
                    ErrorID = 5523,
                    ErrorMessage = ex.Message
                }.WriteLog();
                return false;
            }
        }

        /// <summary>
        /// Returns null when no article has this id. The result is detached from the context, so
        /// changes to it are not saved unless it is attached again.
        /// </summary>
        internal Articolo FindArticoloById(Guid id)
        {
            return db.Articoli.Include(x => x.RifBrand).AsNoTracking().FirstOrDefault(x => x.Id == id);
        }
        #endregion
    }
}
