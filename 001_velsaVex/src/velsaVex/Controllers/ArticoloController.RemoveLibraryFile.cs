/*
 * Deletes a library file attached to an article, but only when no other record of the same brand
 * still refers to that file name. The endpoint loads the article, or an article description for
 * technical sheets, and reads the stored file name for the requested category. It then checks the
 * database for other users of that name and builds a list of brand-relative paths. It deletes
 * those paths through MediaController only when the file is unused elsewhere.
 */
using velsaVex.Enums;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Http;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        /// <summary>
        /// Remove file from library when no other article of the same brand uses it
        /// </summary>
        [HttpGet]
        [Route("api/Articolo/RemoveLibraryFile/{ReferenceID}/{tipoFileLibreria}")]
        public bool RemoveLibraryFile(Guid ReferenceID, FileCategory tipoFileLibreria)
        {
            // Any exception, including a dereference of a record that was not found, ends in the
            // catch block, which logs and returns false.
            try
            {
                // Starts true, so categories without a case (the default branch) leave the list
                // empty and the method returns true without deleting anything.
                var fileCancellato = true;
                List<FileInformations> deleteFileInformations = new List<FileInformations>();
                FileInformations fi = new FileInformations();
                // File names are compared case-insensitively against the other records below, so
                // "A.PDF" and "a.pdf" count as the same file.
                string fileToRemoveOrRename = "";
                switch (tipoFileLibreria)
                {
                    // Technical sheets belong to an article description, so ReferenceID is looked
                    // up among descriptions here and among articles in the other cases.
                    case FileCategory.Technics:
                        var ArticoloDescrizione = db.ArticoliDescrizione.AsNoTracking().Include(b => b.RifArticolo.RifBrand.Parent)
                                                            .Include(l => l.RifLanguage)
                                                        .FirstOrDefault(item => item.Id == ReferenceID);

                        // Only this branch checks for a missing record; if nothing matches, the
                        // list stays empty and the default true flag deletes nothing.
                        if (ArticoloDescrizione != null)
                        {
                            fileToRemoveOrRename = ArticoloDescrizione.Filetechnics;

                            fi.FileCategory = FileCategory.Technics;

                            // Because && binds tighter than ?:, the flag is false only when
                            // another description of the same brand uses this name and the name is
                            // non-empty; otherwise deletion proceeds.
                            fileCancellato = db.ArticoliDescrizione.Any(x => x.Filetechnics.Equals(fileToRemoveOrRename, StringComparison.OrdinalIgnoreCase) && x.Id != ArticoloDescrizione.Id && x.RifArticolo.RifBrand.Id == ArticoloDescrizione.RifArticolo.RifBrand.Id) && !string.IsNullOrEmpty(fileToRemoveOrRename) ? false : true;
                            // The "~/LIBRARY/" prefix is stripped so the path is relative to the
                            // library root, and the language short description adds a subfolder,
                            // e.g. "~/LIBRARY/BrandA" with file "s.pdf" gives BrandA, then the
                            // language folder, then s.pdf.
                            fi.FileName = Path.Combine(ArticoloDescrizione.RifArticolo.RifBrand.LibraryFolder.Replace("~/LIBRARY/", ""), ArticoloDescrizione.RifLanguage.DescrizioneBreve, fileToRemoveOrRename);
                            deleteFileInformations.Add(fi);
                        }
                        break;
                    case FileCategory.CadBlocks:
                        var articoloCAD = db.Articoli.AsNoTracking().Include(b => b.RifBrand.Parent)
                                                        .FirstOrDefault(item => item.Id == ReferenceID);
                        fileToRemoveOrRename = articoloCAD.Filedwg;
                        fi.FileCategory = FileCategory.CadBlocks;

                        // CAD files count as shared if another article of the brand, or a block
                        // row belonging to a different article of the brand, holds the same name.
                        fileCancellato = (db.Articoli.Any(x => 
                                            x.Filedwg.Equals(fileToRemoveOrRename, StringComparison.OrdinalIgnoreCase) && 
                                            x.Id != articoloCAD.Id && 
                                            x.RifBrand.Id == articoloCAD.RifBrand.Id) ||
                                            db.ArticoliBlocchi.Any(x=>
                                            x.Filedwg.Equals(fileToRemoveOrRename, StringComparison.OrdinalIgnoreCase) && 
                                            x.Articolo.Id != articoloCAD.Id &&
                                            x.Articolo.RifBrand.Id == articoloCAD.RifBrand.Id)) &&
                                            !string.IsNullOrEmpty(fileToRemoveOrRename) ? false : true;
                        // Unlike technical sheets, CAD, picture and Revit paths have no language
                        // subfolder.
                        fi.FileName = Path.Combine(articoloCAD.RifBrand.LibraryFolder.Replace("~/LIBRARY/", ""), fileToRemoveOrRename);
                        deleteFileInformations.Add(fi);
                        break;
                    case FileCategory.Pictures:
                        var articoloPhoto = db.Articoli.AsNoTracking().Include(b => b.RifBrand.Parent)
                                                        .FirstOrDefault(item => item.Id == ReferenceID);
                        fileToRemoveOrRename = articoloPhoto.Filephoto;
                        fi.FileCategory = FileCategory.Pictures;
                        // Pictures are checked against articles only, not against block rows.
                        fileCancellato = db.Articoli.Any(x =>
                                            x.Filephoto.Equals(fileToRemoveOrRename, StringComparison.OrdinalIgnoreCase) &&
                                            x.Id != articoloPhoto.Id &&
                                            x.RifBrand.Id == articoloPhoto.RifBrand.Id) && !string.IsNullOrEmpty(fileToRemoveOrRename) ? false : true;
                        fi.FileName = Path.Combine(articoloPhoto.RifBrand.LibraryFolder.Replace("~/LIBRARY/", ""), fileToRemoveOrRename);
                        deleteFileInformations.Add(fi);
                        break;
                    case FileCategory.RevitFamilies:
                        var articoloFamiliesRfa = db.Articoli.AsNoTracking().Include(b => b.RifBrand.Parent)
                                                        .FirstOrDefault(item => item.Id == ReferenceID);
                        fileToRemoveOrRename = articoloFamiliesRfa.FileRfa;
                        fi.FileCategory = FileCategory.RevitFamilies;
                        // Revit files use the same two-table sharing check as CAD files.
                        fileCancellato = (db.Articoli.Any(x =>
                                            x.FileRfa.Equals(fileToRemoveOrRename, StringComparison.OrdinalIgnoreCase) &&
                                            x.Id != articoloFamiliesRfa.Id &&
                                            x.RifBrand.Id == articoloFamiliesRfa.RifBrand.Id) ||
                                            db.ArticoliBlocchi.Any(x =>
                                            x.FileRfa.Equals(fileToRemoveOrRename, StringComparison.OrdinalIgnoreCase) &&
                                            x.Articolo.Id != articoloFamiliesRfa.Id &&
                                            x.Articolo.RifBrand.Id == articoloFamiliesRfa.RifBrand.Id)) &&
                                            !string.IsNullOrEmpty(fileToRemoveOrRename) ? false : true;
                        // When the file will be deleted, an extra entry is queued with forward
                        // slashes turned into backslashes, so both spellings of a nested path are
                        // passed to DeleteFile.
                        if (fileCancellato)
                        {
                            FileInformations fileNameToDelete = new FileInformations();
                            fileNameToDelete.FileCategory = FileCategory.RevitFamilies;
                            fileNameToDelete.FileName = Path.Combine(articoloFamiliesRfa.RifBrand.LibraryFolder.Replace("~/LIBRARY/", ""), fileToRemoveOrRename.Replace("/", "\\"));                           
                            deleteFileInformations.Add(fileNameToDelete);
                        }                    
                        // This entry keeps the name exactly as stored and is queued whatever the
                        // flag, but it is only acted on when the flag is true.
                        fi.FileName = Path.Combine(articoloFamiliesRfa.RifBrand.LibraryFolder.Replace("~/LIBRARY/", ""), fileToRemoveOrRename);
                        deleteFileInformations.Add(fi);
                        break;
                    default:
                        break;
                }
                // When the file is shared, the queued entries are dropped and nothing is deleted,
                // yet the method still returns true.
                if (fileCancellato)
                {
                    foreach (var itemFi in deleteFileInformations)
                    {
                        // A new MediaController is created and disposed for each queued entry.
                        using (MediaController mediaController = new MediaController())
                        {
                            mediaController.DeleteFile(itemFi);
                        }
                    }
                    deleteFileInformations.Clear();
                }
                return true;
            }
            catch (Exception ex)
            {
                // The fixed ErrorID 5519 tags errors coming from this endpoint, together with the
                // exception message.
                DataExchange.DataExchangeWriteLog WriteLog = new DataExchange.DataExchangeWriteLog();
                WriteLog.ErrorID = 5519;
                WriteLog.ErrorMessage = ex.Message;
                WriteLog.WriteErrors();
                return false;
            }
        }  
    }
}
