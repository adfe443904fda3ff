/*
 * Describes a file by name, hash, category and content, and works out its full disk path from its
 * category, server type and alternative-path setting. It also maps a row that links a user, an
 * Anagrafica and a Workgroup. GetFullFileName reads IQuoteContext settings and only touches the
 * disk for categories that fall through to the library lookup.
 */
using velsaVex.DAL;
using velsaVex.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;

namespace velsaVex.Models
{
    public class FileInformations
    {
        public FileInformations() { }

        public string FileName { get; set; }
        public string Hash { get; set; }
        public FileCategory FileCategory { get; set; }
        public byte[] Content { get; set; }
        public long StartLength { get; set; }
        public long TotalLength { get; set; }
        /// <summary>Full path where the file was found (set by the file lookups).</summary>
        public string Location { get; set; }

        /// <summary>
        /// The category picks the root folder. Attachment categories sit directly under
        /// privateAttachmentsPath, while HelpDeskFiles and Statistic get a category subfolder
        /// there. Undefined and the Synchro, Versioni_Software and Local categories resolve under
        /// LibPath. On a cloud server any other category returns FileName unchanged.
        /// </summary>
        public string GetFullFileName(string privateAttachmentsPath)
        {
            //I path degli attachment sono indicati nel DB web con il percorso relativo
            if (FileCategory == FileCategory.Attachments
                || FileCategory == FileCategory.ProjectAttachments)
                return System.IO.Path.Combine(privateAttachmentsPath, FileName); //Map utilizzata in precedenza, adesso registro il percorso completo
            else if (FileCategory == FileCategory.HelpDeskFiles)
                return System.IO.Path.Combine(privateAttachmentsPath, FileCategory.ToString(), FileName);
            else if (FileCategory == FileCategory.Statistic)
                return System.IO.Path.Combine(privateAttachmentsPath, FileCategory.ToString(), FileName);
            else if (FileCategory == FileCategory.Undefined)
                return System.IO.Path.Combine(IQuoteContext.LibPath, FileName.TrimStart('/'));
            else if (FileCategory == FileCategory.Synchro
                || FileCategory == FileCategory.Versioni_Software
                || FileCategory == FileCategory.Local)
                return System.IO.Path.Combine(IQuoteContext.LibPath, FileCategory.ToString(), FileName);
            
            else if (IQuoteContext.TipoServer == TipoServer.DranedexCloudServer)
                return FileName;

            // Any other category starts from a primary library root: LibPath, or
            // AlternativeLibraryPath when the setting is ComePrimario.
            var path = IQuoteContext.LibPath;
            if (IQuoteContext.UseAlternativePath == UsoPercorsoAlternativo.ComePrimario)
            {
                path = IQuoteContext.AlternativeLibraryPath;
            }

            var fileInfo = new FileInfo(System.IO.Path.Combine(path, FileCategory.ToString(), FileName));

            // If the file is missing under the primary root and alternative paths are not Spento,
            // the other root is used instead. For example, with ComePrimario and the file absent
            // from AlternativeLibraryPath, the result points into LibPath.
            if (!fileInfo.Exists && IQuoteContext.UseAlternativePath != UsoPercorsoAlternativo.Spento)
            {
                path = IQuoteContext.AlternativeLibraryPath;
                if (IQuoteContext.UseAlternativePath == UsoPercorsoAlternativo.ComePrimario)
                {
                    path = IQuoteContext.LibPath;
                }
            }

            // The fallback path is returned without checking that the file exists there.
            return System.IO.Path.Combine(path, FileCategory.ToString(), FileName);

        }

        [Obsolete("FullFileName is deprecated, please use GetFullFileName instead.")]
        public string FullFileName
        {
            get
            {
                // Joins LibPath and FileName with a backslash, ignoring the category folder and
                // any alternative path.
                return IQuoteContext.LibPath + @"\" + FileName;
            }
        }

    }




    /// <summary>
    /// Link row with three nullable foreign keys, so any of the user, Anagrafica or Workgroup
    /// references may be absent.
    /// </summary>
    public class UserAnagraficaWorkgroup : TabellaBase
    {
        public UserAnagraficaWorkgroup()
        {}

        [ForeignKey("RifUser")]
        public Guid? RifUser_Id { get; set; }
        public virtual LoginUser RifUser { get; set; }

        [ForeignKey("RifAnagrafica")]
        public Guid? RifAnagrafica_Id { get; set; }
        public virtual Anagrafica RifAnagrafica { get; set; }

        [ForeignKey("RifWorkgroup")]
        public Guid? RifWorkgroup_Id { get; set; }
        public virtual Workgroup RifWorkgroup { get; set; }

    }
}
