using System.ComponentModel.DataAnnotations;
using System.Web;

namespace velsaVex.Models
{
    /// <summary>
    /// Each row stores one file's name and hash, up to 255 characters each.
    /// </summary>
    public class FileHashTable : TabellaBase
    {
        [MaxLength(255)]
        public string FileName { get; set; }

        [MaxLength(255)]
        public string FileHash { get; set; }

        /// <summary>
        /// No MaxLength is set here, so Entity Framework maps this as unbounded text.
        /// </summary>
        public string CommonFilesRequired { get; set; }

        /// <summary>Path of the file relative to the live update folder (read by the live update).</summary>
        public string LiveUpdateRelativePath { get; set; }

        [MaxLength(255)]
        public string FileType { get; set; }

        public int FileExtension { get; set; }
    }
}
