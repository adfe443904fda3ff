using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Helper
{
    /// <summary>
    /// Zip archives through System.IO.Compression. That library writes and reads no encrypted
    /// entries, so the password arguments are accepted and not applied.
    /// </summary>
    public static class ZipUtils
    {
        #region Extraction

        /// <summary>
        /// Extracts every entry under destDir keeping its folders; returns the extracted paths.
        /// Existing files are replaced when overwrite is true, otherwise left as they are.
        /// </summary>
        public static List<string> ExtractAllNames(string zipFile, string password, string destDir, bool overwrite, bool keepFolders)
        {
            var names = new List<string>();
            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in zip.Entries.Where(e => !string.IsNullOrEmpty(e.Name)))
                {
                    string target = Path.Combine(destDir, keepFolders ? EntryPath(entry.FullName) : entry.Name);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (overwrite || !File.Exists(target))
                        entry.ExtractToFile(target, true);
                    names.Add(target);
                }
            }
            return names;
        }

        public static void UnzipWithOverwrite(string zipFile, string destDir) => ExtractAllNames(zipFile, null, destDir, true, true);

        /// <summary>Extracts beside the archive, into a folder named after it.</summary>
        public static void UnZip(string zipFile) => ExtractAllNames(zipFile, null, Path.Combine(Path.GetDirectoryName(zipFile), Path.GetFileNameWithoutExtension(zipFile)), true, true);

        /// <summary>Extracts beside the archive; returns the folder.</summary>
        public static string extractZipFile(string zipFile)
        {
            string dir = Path.Combine(Path.GetDirectoryName(zipFile), Path.GetFileNameWithoutExtension(zipFile));
            ExtractAllNames(zipFile, null, dir, true, true);
            return dir;
        }

        /// <summary>Extracts the first file entry into destDir; returns its path.</summary>
        public static string ExtractFirstMatch(string zipFile, string password, string destDir)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
            {
                ZipArchiveEntry entry = zip.Entries.First(e => !string.IsNullOrEmpty(e.Name));
                string target = Path.Combine(destDir, entry.Name);
                Directory.CreateDirectory(destDir);
                entry.ExtractToFile(target, true);
                return target;
            }
        }

        public static string ExtractFirstMatchingPath(string zipFile, string destDir) => ExtractFirstMatch(zipFile, null, destDir);

        /// <summary>Like ExtractFirstMatch for a .json entry; null when the archive has none.</summary>
        public static string DecomprimiJsonDaFileZIP(string zipFile, string password, string destDir)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
            {
                ZipArchiveEntry entry = zip.Entries.FirstOrDefault(e => e.Name.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
                if (entry == null)
                    return null;
                string target = Path.Combine(destDir, entry.Name);
                entry.ExtractToFile(target, true);
                return target;
            }
        }

        /// <summary>Extracts, advancing the thread's minor progress up to the given share.</summary>
        public static void ExtractWithProgress(string zipFile, string destDir, Guid? threadId, double share)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
            {
                var entries = zip.Entries.Where(e => !string.IsNullOrEmpty(e.Name)).ToList();
                foreach (ZipArchiveEntry entry in entries)
                {
                    string target = Path.Combine(destDir, EntryPath(entry.FullName));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                    ThreadManagerController.IncrementMinorProgress(threadId, share / entries.Count);
                }
            }
        }

        /// <summary>
        /// Unzips each archive in the brand's inbox into the brand library folder under libPath;
        /// returns the archives handled.
        /// </summary>
        public static List<string> ExtractBrandEntries(string inboxDir, Brand brand, string libPath)
        {
            var zips = Directory.Exists(inboxDir) ? Directory.GetFiles(inboxDir, "*.zip").ToList() : new List<string>();
            foreach (string zip in zips)
                ExtractAllNames(zip, null, Path.Combine(libPath, "LibraryData", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione), true, true);
            return zips;
        }

        /// <summary>Unzips the archive into the brand's library folder; returns the .xml files.</summary>
        public static List<string> ZipFileToListXml(string zipFile, Brand brand, string libPath)
        {
            return ExtractAllNames(zipFile, null, Path.Combine(libPath, ResourceStrings.StringTable.GetParameterName(926575), EntryPath(brand.LibraryFolder)), true, false)
                .Where(f => f.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Unzips every archive found under dir in place, each into its own folder.</summary>
        public static void UnzipNestedFiles(string dir, Brand brand)
        {
            if (!Directory.Exists(dir))
                return;
            foreach (string zip in Directory.GetFiles(dir, "*.zip", SearchOption.AllDirectories))
                UnZip(zip);
        }

        /// <summary>True when the archive exists and holds at least one .csv entry.</summary>
        public static bool CheckFileZipForCashpay(string zipFile, Brand brand)
        {
            if (!File.Exists(zipFile))
                return false;
            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
                return zip.Entries.Any(e => e.Name.EndsWith(".csv", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Extracts a brand library archive: Technics, Library, RevitFamilies and Icons entries go
        /// to their folders, any other entry to the library root.
        /// </summary>
        public static void ExtractZipFile(string zipFile, string libraryPath, string technicsFolder, string libFolder, string revitFolder, string iconsFolder)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in zip.Entries.Where(e => !string.IsNullOrEmpty(e.Name)))
                {
                    string path = EntryPath(entry.FullName);
                    string first = path.Split(Path.DirectorySeparatorChar)[0];
                    string rest = path.Substring(first.Length).TrimStart(Path.DirectorySeparatorChar);
                    string target =
                        first.Equals(FileCategory.Technics.ToString(), StringComparison.OrdinalIgnoreCase) ? Path.Combine(technicsFolder, rest) :
                        first.Equals("Library", StringComparison.OrdinalIgnoreCase) ? Path.Combine(libFolder, rest) :
                        first.Equals(FileCategory.RevitFamilies.ToString(), StringComparison.OrdinalIgnoreCase) ? Path.Combine(revitFolder, rest) :
                        first.Equals("Icons", StringComparison.OrdinalIgnoreCase) ? Path.Combine(iconsFolder, rest) :
                        Path.Combine(libraryPath, path);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
        }

        /// <summary>Lines of the first entry of a zip held in memory.</summary>
        public static List<string> ReadLinesFromZipBytes(byte[] zipBytes)
        {
            var lines = new List<string>();
            using (var zip = new ZipArchive(new MemoryStream(zipBytes), ZipArchiveMode.Read))
            using (var reader = new StreamReader(zip.Entries.First().Open()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    lines.Add(line);
            }
            return lines;
        }

        #endregion

        #region Creation

        /// <summary>
        /// Writes sourceFile into a new archive at zipFile, as innerFileName (or its own name),
        /// under the folder given by entryFolder when that is not a bare separator.
        /// </summary>
        public static bool CreateZipFromFile(string zipFile, string password, string sourceFile, string innerFileName, string entryFolder, string comment)
        {
            if (File.Exists(zipFile))
                File.Delete(zipFile);
            using (var fs = new FileStream(zipFile, FileMode.CreateNew))
                return CreateZipToStream(fs, password, sourceFile, innerFileName, entryFolder, comment);
        }

        public static bool CreateZipToStream(Stream output, string password, string sourceFile, string innerFileName, string entryFolder, string comment)
        {
            using (var zip = new ZipArchive(output, ZipArchiveMode.Create, true))
            {
                string folder = (entryFolder ?? "").Trim('\\', '/');
                string name = string.IsNullOrEmpty(innerFileName) ? Path.GetFileName(sourceFile) : innerFileName;
                zip.CreateEntryFromFile(sourceFile, folder.Length > 0 ? folder + "/" + name : name);
            }
            if (output.CanSeek)
                output.Position = 0;
            return true;
        }

        /// <summary>Writes the files into a new archive, each by its name, and deletes nothing.</summary>
        public static bool ZipCryptedFiles(string zipFile, string password, List<string> files, string comment, bool keepFolders, bool overwrite)
        {
            if (overwrite && File.Exists(zipFile))
                File.Delete(zipFile);
            using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Update))
                foreach (string f in files)
                    zip.CreateEntryFromFile(f, Path.GetFileName(f));
            return true;
        }

        public static void CreateZipFromFilesWithProgress(string zipFile, List<string> files, Guid? threadId)
        {
            if (File.Exists(zipFile))
                File.Delete(zipFile);
            using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
                foreach (string f in files.Where(File.Exists))
                {
                    zip.CreateEntryFromFile(f, Path.GetFileName(f));
                    ThreadManagerController.IncrementMinorProgress(threadId, 100d / files.Count);
                }
        }

        /// <summary>Moves the files into one archive named by the current time under destinationDir; returns it.</summary>
        public static string CreateZipFromPaths(string destinationDir, List<string> files)
        {
            Directory.CreateDirectory(destinationDir);
            string zipFile = Path.Combine(destinationDir, DateTime.Now.ToString("yyyyMMddHHmmss") + ".zip");
            using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Update))
                foreach (string f in files.Where(File.Exists))
                {
                    zip.CreateEntryFromFile(f, Path.GetFileName(f));
                    File.Delete(f);
                }
            return zipFile;
        }

        /// <summary>Each directory goes into the archive under its own name.</summary>
        public static void CreateZipFromDirectories(string zipFile, string password, List<string> directories, Guid? threadId)
        {
            if (File.Exists(zipFile))
                File.Delete(zipFile);
            using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
                foreach (string dir in directories)
                    AddDirectory(zip, dir, new DirectoryInfo(dir).Name);
        }

        /// <summary>Each directory goes into the archive under its category name.</summary>
        public static void ArchiveDirectories(string zipFile, string password, List<(string FilePath, FileCategory Category, bool UseTempDirectory)> directories, Guid workgroupId, double percentageThreshold)
        {
            if (File.Exists(zipFile))
                File.Delete(zipFile);
            using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
                foreach (var dir in directories.Where(d => Directory.Exists(d.FilePath)))
                    AddDirectory(zip, dir.FilePath, dir.Category.ToString());
        }

        /// <summary>Each (file, entry name) pair; the source path is the base of relative files.</summary>
        public static void ZipContents(string sourcePath, string zipFile, List<(string filePath, string entry)> files)
        {
            using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Update))
                foreach (var f in files)
                    zip.CreateEntryFromFile(Path.Combine(sourcePath, f.filePath), f.entry);
        }

        /// <summary>Adds the files to the archive fileName under archivePath, in a folder named by exportType.</summary>
        public static bool zipping(string archivePath, string exportType, List<string> files, string fileName)
        {
            using (ZipArchive zip = ZipFile.Open(Path.Combine(archivePath, fileName), ZipArchiveMode.Update))
                foreach (string f in files.Where(File.Exists))
                    zip.CreateEntryFromFile(f, exportType + "/" + Path.GetFileName(f));
            return true;
        }

        public static bool zipping(string archivePath, string exportType, string sourceDir, string fileName) => zipping(archivePath, exportType, Directory.GetFiles(sourceDir).ToList(), fileName);

        #endregion

        private static void AddDirectory(ZipArchive zip, string dir, string entryRoot)
        {
            foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                zip.CreateEntryFromFile(f, entryRoot + "/" + f.Substring(dir.Length).TrimStart('\\', '/').Replace('\\', '/'));
        }

        /// <summary>Entry names may use either separator; they become paths of this system.</summary>
        private static string EntryPath(string name) => name.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
    }
}
