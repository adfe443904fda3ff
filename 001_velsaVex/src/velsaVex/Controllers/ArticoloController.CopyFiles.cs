/*
 * Copies the media files attached to catalogue articles (per-language technical sheets, CAD
 * blocks, Revit families and pictures) by building a pair of FileInformations paths and passing
 * each pair to a short-lived MediaController.CopyFile call, along with the current tenant's
 * Descrizione. The article-to-article methods take a source and a target Articolo. They build the
 * first path under the target's LibraryFolder and the second under SystemPaths.UploadFolder, in a
 * folder named after the source brand's Descrizione. The accessory variants first handle the
 * article itself and then repeat the same per-file copy for each accessory matched by Codice. The
 * offer methods instead take the first path from SystemPaths.MediaPath and a file name on an
 * OffertaRiga. Every method catches its own exceptions and logs only the message under a fixed
 * ErrorID, so an error ends only the innermost method it happens in and callers never see it.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.IO;
using System.Linq;
namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        /// <summary>
        /// Copies one technical-sheet file per language, pairing each source description with the
        /// target description that has the same language.
        /// </summary>
        internal void CopyDescriptionFiles(Articolo source, Articolo target)
        {
            try
            {
                if (source.Descrizioni != null && source.Descrizioni.Count > 0)
                {
                    // The whole step is skipped, with nothing logged, if the target list is null
                    // or the two lists differ in length; for example, 3 source descriptions
                    // against 2 target ones copy nothing at all.
                    if(target.Descrizioni !=null && source.Descrizioni.Count == target.Descrizioni.Count)
                    {
                        foreach (var item in source.Descrizioni)
                        {
                            // A description without a technics file name or a language is skipped,
                            // because both are needed to build the per-language folder path.
                            if (!string.IsNullOrEmpty(item.Filetechnics) && item.RifLanguage != null)
                            {
                                // The pairing uses language Id, not list position. If a target
                                // description reached before the match has a null RifLanguage, the
                                // lambda throws, the catch logs 2973, and the remaining languages
                                // are not copied.
                                var itemTarget = target.Descrizioni.Where(q => q.RifLanguage.Id == item.RifLanguage.Id).FirstOrDefault();
                                if (itemTarget != null)
                                {
                                    // The first path comes from the target article:
                                    // <LibraryFolder>\<language DescrizioneBreve>\<target
                                    // description's Filetechnics>.
                                    var fileSourceTechnics = new Models.FileInformations()
                                    {
                                        FileName = Path.Combine(target.LibraryFolder, itemTarget.RifLanguage.DescrizioneBreve, itemTarget.Filetechnics),
                                        FileCategory = Enums.FileCategory.Technics
                                    };
                                    // The second path is <UploadFolder>\<source brand
                                    // Descrizione>\<language DescrizioneBreve>\<source
                                    // description's Filetechnics>. A null source.RifBrand throws
                                    // here, and the error is logged under 2973.
                                    var fileTargetTechnics = new Models.FileInformations()
                                    {
                                        FileName =  Path.Combine(SystemPaths.UploadFolder,source.RifBrand.Descrizione, item.RifLanguage.DescrizioneBreve, item.Filetechnics),
                                        FileCategory = Enums.FileCategory.Technics
                                    };
                                    // A new MediaController is created and disposed for each file,
                                    // so no controller instance is shared between copies.
                                    using (MediaController mc = new MediaController())
                                    {
                                        // The tenant name is passed as null, instead of throwing,
                                        // when db or its CurrentTenant is null.
                                        mc.CopyFile(fileSourceTechnics, fileTargetTechnics, db?.CurrentTenant?.Descrizione);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed after only its message is logged, so the caller
                // cannot tell a partial copy from a complete one.
                new DataExchangeWriteLog() { ErrorID = 2973, ErrorMessage = ex.Message }.WriteLogEntry();
            }

        }

        /// <summary>
        /// Copies the article's own CAD block, then the CAD block of each source accessory to the
        /// target accessory with the same Codice.
        /// </summary>
        internal void CopyAccessoryCadBlocks(Articolo source, Articolo target)
        {

            try
            {
                // The article's own file is copied first, whatever the accessory checks below
                // decide. CopyCadBlocks catches its own errors, so a failure there does not stop
                // the accessory loop.
                CopyCadBlocks(source, target);
                if (source.Accessori != null)
                {
                    if (source.Accessori.Count > 0)
                    {
                        if (target.Accessori != null)
                        {
                            if (source.Accessori.Count > 0)
                            {
                                // Accessories are processed only when both lists exist and have
                                // the same length; otherwise only the article's own file is
                                // copied.
                                if (source.Accessori.Count == target.Accessori.Count)
                                {
                                    foreach (var item in source.Accessori)
                                    {
                                        if (item.RifAccessorio != null && !string.IsNullOrEmpty(item.RifAccessorio.Filedwg))
                                        {
                                            // Accessories are paired by Codice, and the first
                                            // match wins. Only the source accessory's file name is
                                            // checked, not the target's.
                                            var accessorioTarget = target.Accessori.Where(q => q.RifAccessorio.Codice == item.RifAccessorio.Codice).FirstOrDefault()?.RifAccessorio;
                                            if (accessorioTarget != null)
                                            {
                                                // Each accessory copy is a separate CopyCadBlocks
                                                // call with its own try/catch, so a failed accessory
                                                // is logged under 2975 and the loop continues. A
                                                // target accessory with a null RifAccessorio,
                                                // reached during the lookup, instead throws out to
                                                // the 2974 handler and ends the loop.
                                                CopyCadBlocks(item.RifAccessorio, accessorioTarget);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 2974, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Follows the same sequence as the CAD block method, but for Revit families: the article's
        /// own FileRfa first, then each accessory with a non-empty FileRfa, paired by Codice with
        /// the first match winning. Errors outside the per-file copies are logged under 4056.
        /// </summary>
        internal void CopyAccessoryRevitFamilies(Articolo source, Articolo target)
        {
            try
            {
                CopyRevitFamily(source, target);
                if (source.Accessori != null)
                {
                    if (source.Accessori.Count > 0 && target.Accessori != null)
                    {
                        if (source.Accessori.Count > 0)
                        {
                            if (source.Accessori.Count == target.Accessori.Count)
                            {
                                foreach (var item in source.Accessori)
                                {
                                    if (item.RifAccessorio != null)
                                    {
                                        if (!string.IsNullOrEmpty(item.RifAccessorio.FileRfa))
                                        {
                                            var accessorioTarget = target.Accessori.Where(q => q.RifAccessorio.Codice == item.RifAccessorio.Codice).FirstOrDefault()?.RifAccessorio;
                                            if (accessorioTarget != null)
                                            {
                                                // A failure for one accessory is logged under 4055
                                                // inside CopyRevitFamily, and the loop moves on to
                                                // the next accessory.
                                                CopyRevitFamily(item.RifAccessorio, accessorioTarget);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 4056, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Copies one article's CAD block. The first path is the target's LibraryFolder joined with
        /// the target's Filedwg; the second is &lt;UploadFolder&gt;\&lt;source brand
        /// Descrizione&gt;\&lt;source Filedwg&gt;. No file name is checked here. A null name makes
        /// Path.Combine throw ArgumentNullException, logged under 2975, while an empty name leaves
        /// just the folder path.
        /// </summary>
        internal void CopyCadBlocks(Articolo source, Articolo target)
        {

            try
            {
                var fileSourceDwg = new Models.FileInformations()
                {
                    FileName = Path.Combine(target.LibraryFolder, target.Filedwg),
                    FileCategory = Enums.FileCategory.CadBlocks
                };
                var fileTargetDwg = new Models.FileInformations()
                {
                    FileName = Path.Combine(SystemPaths.UploadFolder,source.RifBrand.Descrizione, source.Filedwg),
                    FileCategory = Enums.FileCategory.CadBlocks
                };
                using (MediaController mc = new MediaController())
                {
                    mc.CopyFile(fileSourceDwg, fileTargetDwg, db?.CurrentTenant?.Descrizione);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 2975, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Revit counterpart of the CAD block copy. It uses the target's LibraryFolder and FileRfa
        /// for the first path and the UploadFolder, source brand and source FileRfa for the second.
        /// File names are not checked, and failures are logged under 4055.
        /// </summary>
        internal void CopyRevitFamily(Articolo source, Articolo target)
        {

            try
            {
                var fileSourceDwg = new Models.FileInformations()
                {
                    FileName = Path.Combine(target.LibraryFolder, target.FileRfa),
                    FileCategory = Enums.FileCategory.RevitFamilies
                };
                var fileTargetDwg = new Models.FileInformations()
                {
                    FileName = Path.Combine(SystemPaths.UploadFolder,source.RifBrand.Descrizione, source.FileRfa),
                    FileCategory = Enums.FileCategory.RevitFamilies
                };
                using (MediaController mc = new MediaController())
                {
                    mc.CopyFile(fileSourceDwg, fileTargetDwg, db?.CurrentTenant?.Descrizione);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 4055, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }


        /// <summary>
        /// Copies the article's own picture, then the picture of each accessory whose Filephoto is
        /// set, to the target accessory with the same Codice. Errors outside the per-file copies
        /// are logged under 2976.
        /// </summary>
        internal void CopyAccessoryPictures(Articolo source, Articolo target)
        {

            try
            {
                CopyPicture(source, target);
                if (source.Accessori != null)
                {
                    if (source.Accessori.Count > 0)
                    {
                        if (target.Accessori != null)
                        {
                            if (source.Accessori.Count > 0)
                            {
                                // As in the other accessory methods, both lists must be present
                                // and equal in length before any accessory picture is copied.
                                if (source.Accessori.Count == target.Accessori.Count)
                                {
                                    foreach (var item in source.Accessori)
                                    {
                                        if (item.RifAccessorio != null)
                                        {
                                            if (!string.IsNullOrEmpty(item.RifAccessorio.Filephoto))
                                            {
                                                var accessorioTarget = target.Accessori.Where(q => q.RifAccessorio.Codice == item.RifAccessorio.Codice).FirstOrDefault()?.RifAccessorio;
                                                if (accessorioTarget != null)
                                                {
                                                    // CopyPicture logs its own failures under 2977, so
                                                    // one missing accessory picture does not stop the
                                                    // others.
                                                    CopyPicture(item.RifAccessorio, accessorioTarget);
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 2976, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Copies one article's picture. The first path is the target's LibraryFolder joined with
        /// the target's Filephoto; the second is &lt;UploadFolder&gt;\&lt;source brand
        /// Descrizione&gt;\&lt;source Filephoto&gt;. Nothing is checked for emptiness here.
        /// </summary>
        internal void CopyPicture(Articolo source, Articolo target)
        {

            try
            {
                var fileSourcePhotos = new Models.FileInformations()
                {
                    FileName = Path.Combine(target.LibraryFolder, target.Filephoto),
                    FileCategory = Enums.FileCategory.Pictures
                };
                var fileTargetPhotos = new Models.FileInformations()
                {
                    FileName = Path.Combine(SystemPaths.UploadFolder,source.RifBrand.Descrizione, source.Filephoto),
                    FileCategory = Enums.FileCategory.Pictures
                };
                using (MediaController mc = new MediaController())
                {
                    mc.CopyFile(fileSourcePhotos, fileTargetPhotos, db?.CurrentTenant?.Descrizione);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 2977, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Copies an offer row's CAD block. The first path is the row's Filedwg under
        /// SystemPaths.MediaPath; the second is the target article's own Filedwg under
        /// &lt;UploadFolder&gt;\&lt;target brand Descrizione&gt;.
        /// </summary>
        private void CopyOfferCadBlock(OffertaRiga source, Articolo target)
        {

            try
            {
                // Only the row's file name is checked. When it is empty the method returns without
                // copying or logging, and the target's Filedwg is used as given.
                if (!string.IsNullOrEmpty(source.Filedwg))
                {
                    var fileSourceDwg = new Models.FileInformations()
                    {
                        FileName = Path.Combine(SystemPaths.MediaPath, source.Filedwg),
                        FileCategory = Enums.FileCategory.CadBlocks
                    };
                    var fileTargetDwg = new Models.FileInformations()
                    {
                        FileName = Path.Combine(SystemPaths.UploadFolder,target.RifBrand.Descrizione, target.Filedwg),
                        FileCategory = Enums.FileCategory.CadBlocks
                    };
                    using (MediaController mc = new MediaController())
                    {
                        mc.CopyFile(fileSourceDwg, fileTargetDwg, db?.CurrentTenant?.Descrizione);
                    }
                }

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5865, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Copies an offer row's picture, following the same pattern as the offer CAD block: the
        /// row's Filephoto under MediaPath and the target's Filephoto under the target brand's
        /// upload folder. Failures are logged under 5866.
        /// </summary>
        internal void CopyOfferPicture(OffertaRiga source, Articolo target)
        {

            try
            {
                if (!string.IsNullOrEmpty(source.Filephoto))
                {
                    var fileSourcePhotos = new Models.FileInformations()
                    {
                        FileName = Path.Combine(SystemPaths.MediaPath, source.Filephoto),
                        FileCategory = Enums.FileCategory.Pictures
                    };
                    var fileTargetPhotos = new Models.FileInformations()
                    {
                        FileName = Path.Combine(SystemPaths.UploadFolder,target.RifBrand.Descrizione, target.Filephoto),
                        FileCategory = Enums.FileCategory.Pictures
                    };
                    using (MediaController mc = new MediaController())
                    {
                        mc.CopyFile(fileSourcePhotos, fileTargetPhotos, db?.CurrentTenant?.Descrizione);
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5866, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }
        /// <summary>
        /// Copies an offer row's Revit family, following the same pattern: the row's FileRfa under
        /// MediaPath and the target's FileRfa under the target brand's upload folder. Failures are
        /// logged under 5867.
        /// </summary>
        internal void CopyOfferRevitFamily(OffertaRiga source, Articolo target)
        {

            try
            {
                if (!string.IsNullOrEmpty(source.FileRfa))
                {
                    var fileSourceRfa = new Models.FileInformations()
                    {
                        FileName = Path.Combine(SystemPaths.MediaPath, source.FileRfa),
                        FileCategory = Enums.FileCategory.RevitFamilies
                    };
                    var fileTargetRfa = new Models.FileInformations()
                    {
                        FileName = Path.Combine(SystemPaths.UploadFolder,target.RifBrand.Descrizione, target.FileRfa),
                        FileCategory = Enums.FileCategory.RevitFamilies
                    };
                    using (MediaController mc = new MediaController())
                    {
                        mc.CopyFile(fileSourceRfa, fileTargetRfa, db?.CurrentTenant?.Descrizione);
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5867, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// The offer row has a single Filetechnics, and it is copied once for every target
        /// description that has a file name and a language. Each copy goes to
        /// &lt;UploadFolder&gt;\&lt;target brand&gt;\&lt;DescrizioneBreve&gt;\&lt;that
        /// description's Filetechnics&gt;; for example, a target with three such descriptions
        /// receives three copies of the same source file.
        /// </summary>
        internal void CopyOfferTechnics(OffertaRiga source, Articolo target)
        {

            try
            {
                if (target.Descrizioni != null)
                {
                    if (target.Descrizioni != null)
                    {
                        foreach (var articoloDesc in target.Descrizioni)
                        {
                            // Null entries in the description list are skipped rather than ending
                            // the loop.
                            if (articoloDesc != null)
                            {
                                if (!string.IsNullOrEmpty(articoloDesc.Filetechnics) && articoloDesc.RifLanguage != null)
                                {
                                    // The row's file name is never checked, so a null name makes
                                    // Path.Combine throw; the error is logged under 5868 and the
                                    // rest of the loop is skipped.
                                    var fileSourceTechnics = new Models.FileInformations()
                                    {
                                        FileName = Path.Combine(SystemPaths.MediaPath, source.Filetechnics),
                                        FileCategory = Enums.FileCategory.Technics
                                    };
                                    var fileTargetTechnics = new Models.FileInformations()
                                    {
                                        FileName =  Path.Combine(SystemPaths.UploadFolder,target.RifBrand.Descrizione, articoloDesc.RifLanguage.DescrizioneBreve, articoloDesc.Filetechnics),
                                        FileCategory = Enums.FileCategory.Technics
                                    };
                                    using (MediaController mc = new MediaController())
                                    {
                                        mc.CopyFile(fileSourceTechnics, fileTargetTechnics, db?.CurrentTenant?.Descrizione);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5868, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Returns the first article whose Codice matches ignoring case and whose brand Id equals
        /// idBrand.
        /// </summary>
        internal Articolo FindArticoloByCodeAndBrand(string codice, Guid idBrand)
        {
            try
            {
                return db.Articoli.FirstOrDefault(q => q.Codice.Equals(codice, StringComparison.OrdinalIgnoreCase) && q.RifBrand.Id == idBrand);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5374, ErrorMessage = ex.Message }.WriteLogEntry();
            }
            // Null is returned both when no article matches and when the query throws (logged
            // under 5374), so a null result does not show which of the two happened.
            return null;
        }
    }
}
