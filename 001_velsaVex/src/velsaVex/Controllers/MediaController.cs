using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Files of the library and of the attachments, addressed by FileInformations (category and
    /// name) and stored under the paths FileInformations.GetFullFileName gives for the tenant.
    /// </summary>
    public partial class MediaController : ApiController
    {
        private static string FullFileName(FileInformations file, string tenantName)
        {
            using (IQuoteContext db = new IQuoteContext(tenantName: tenantName))
            {
                return file.GetFullFileName(db.PrivateAttachmentPath);
            }
        }

        private static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(source))
            {
                CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)));
            }
        }

        private static bool Logged(Exception ex, int errorId)
        {
            new DataExchangeWriteLog { ErrorID = errorId, ProcessName = "MediaController", ErrorMessage = ex.Message }.WriteLogEntry();
            return false;
        }

        /// <summary>
        /// Copies the file source to target, overwriting it. False when the source is missing or
        /// the copy fails.
        /// </summary>
        [NonAction]
        public bool CopyFile(FileInformations source, FileInformations target, string tenantName)
        {
            try
            {
                string from = FullFileName(source, tenantName);
                if (!File.Exists(from))
                {
                    return false;
                }
                string to = FullFileName(target, tenantName);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(from, to, true);
                return true;
            }
            catch (Exception ex)
            {
                return Logged(ex, 7101);
            }
        }

        /// <summary>
        /// Copies the local file sourceFile to target, overwriting it.
        /// </summary>
        [NonAction]
        public bool CopyFile(string sourceFile, FileInformations target, string tenantName)
        {
            try
            {
                if (!File.Exists(sourceFile))
                {
                    return false;
                }
                string to = FullFileName(target, tenantName);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(sourceFile, to, true);
                return true;
            }
            catch (Exception ex)
            {
                return Logged(ex, 7108);
            }
        }

        /// <summary>
        /// Copies the folder of file, with its subfolders, to the folder targetPath.
        /// </summary>
        [NonAction]
        public bool CopyFolder(FileInformations file, string targetPath, string tenantName)
        {
            try
            {
                string from = FullFileName(file, tenantName);
                if (!Directory.Exists(from))
                {
                    return false;
                }
                CopyDirectory(from, targetPath);
                return true;
            }
            catch (Exception ex)
            {
                return Logged(ex, 7102);
            }
        }

        /// <summary>
        /// Copies the content of the local folder sourceFolder into the folder of file.
        /// </summary>
        [NonAction]
        public bool UploadFileFromStreamOnCloudMedia(string sourceFolder, FileInformations file, string tenantName)
        {
            try
            {
                if (!Directory.Exists(sourceFolder))
                {
                    return false;
                }
                CopyDirectory(sourceFolder, FullFileName(file, tenantName));
                return true;
            }
            catch (Exception ex)
            {
                return Logged(ex, 7103);
            }
        }

        /// <summary>
        /// True when the file is stored under the tenant's attachment folder.
        /// </summary>
        [NonAction]
        public bool FileExists(FileInformations file, string tenantName)
        {
            try
            {
                return File.Exists(FullFileName(file, tenantName));
            }
            catch (Exception ex)
            {
                return Logged(ex, 7109);
            }
        }

        /// <summary>
        /// Deletes the file; true when it no longer exists.
        /// </summary>
        [NonAction]
        public bool DeleteFile(FileInformations file)
        {
            try
            {
                string name = FullFileName(file, null);
                if (File.Exists(name))
                {
                    File.Delete(name);
                }
                return !File.Exists(name);
            }
            catch (Exception ex)
            {
                return Logged(ex, 7104);
            }
        }

        /// <summary>
        /// Deletes the folder of file with all it holds; true when it no longer exists.
        /// </summary>
        [NonAction]
        public bool IQDeleteForderAndAllItems(FileInformations file, string tenantName)
        {
            try
            {
                string name = FullFileName(file, tenantName);
                if (Directory.Exists(name))
                {
                    Directory.Delete(name, true);
                }
                return !Directory.Exists(name);
            }
            catch (Exception ex)
            {
                return Logged(ex, 7105);
            }
        }

        /// <summary>
        /// Copies the stored file to the local file targetFile.
        /// </summary>
        [NonAction]
        public bool DownloadFile(FileInformations file, string targetFile, string tenantName)
        {
            try
            {
                string from = FullFileName(file, tenantName);
                if (!File.Exists(from))
                {
                    return false;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
                File.Copy(from, targetFile, true);
                return true;
            }
            catch (Exception ex)
            {
                return Logged(ex, 7106);
            }
        }

        /// <summary>
        /// Where the stored file can be read: its full path on the local disk (the validity, in
        /// minutes, matters only for addresses of a blob store).
        /// </summary>
        [NonAction]
        public string GetFileUrl(FileInformations file, string tenantName, int validityMinutes)
        {
            return FullFileName(file, tenantName);
        }

        /// <summary>
        /// Size in bytes of the stored file; 0 when it is missing.
        /// </summary>
        [NonAction]
        public long GetFileSize(FileInformations file)
        {
            FileInfo info = new FileInfo(FullFileName(file, null));
            return info.Exists ? info.Length : 0;
        }

        /// <summary>
        /// MD5 of the stored file as upper-case hex without separators; empty when it is missing.
        /// </summary>
        [NonAction]
        public string GetFileHash(FileInformations file)
        {
            string path = FullFileName(file, null);
            if (!File.Exists(path))
            {
                return "";
            }
            using (var md5 = System.Security.Cryptography.MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            }
        }

        /// <summary>
        /// Sets TotalLength of every file, and its Hash when withHash is set.
        /// </summary>
        [NonAction]
        public List<FileInformations> FillBlobLengths(List<FileInformations> files, bool withHash)
        {
            foreach (FileInformations file in files)
            {
                file.TotalLength = GetFileSize(file);
                if (withHash)
                {
                    file.Hash = GetFileHash(file);
                }
            }
            return files;
        }

        /// <summary>
        /// For each file, whether it is stored.
        /// </summary>
        [NonAction]
        public List<bool> GetApplicazioniWindows(List<FileInformations> files)
        {
            return files.Select(f => FileExists(f, null)).ToList();
        }

        /// <summary>
        /// True when the CAD file is on the local disk of the library.
        /// </summary>
        [NonAction]
        public bool ManageDownloadCadsFromBlobStorageToLocalDisk(FileInformations file, string tenantName)
        {
            try
            {
                return File.Exists(FullFileName(file, tenantName));
            }
            catch (Exception ex)
            {
                return Logged(ex, 7107);
            }
        }

        /// <summary>
        /// The image of the file, decoded into a new bitmap (the file stays unlocked).
        /// </summary>
        public static Bitmap LoadThumbnail(string fileName)
        {
            using (Image image = Image.FromFile(fileName))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// The image format of a file name's extension (PNG when unknown).
        /// </summary>
        public static ImageFormat GetImageFormat(string fileName)
        {
            switch (Path.GetExtension(fileName)?.ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".gif":
                    return ImageFormat.Gif;
                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;
                case ".ico":
                    return ImageFormat.Icon;
                default:
                    return ImageFormat.Png;
            }
        }
    }
}
