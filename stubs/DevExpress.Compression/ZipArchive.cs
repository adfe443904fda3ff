// Stand-in for the DevExpress zip archive, which no registry serves: only the members the library
// import tool calls, built on System.IO.Compression.
namespace DevExpress.Compression
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Text;

    /// <summary>
    /// An archive read into memory: files are added under a folder of the archive and Save writes
    /// the whole archive to a file.
    /// </summary>
    public class ZipArchive : IDisposable
    {
        private readonly MemoryStream data = new MemoryStream();
        private readonly System.IO.Compression.ZipArchive zip;

        private ZipArchive(Stream stream, Encoding encoding)
        {
            stream.CopyTo(data);
            data.Position = 0;
            zip = new System.IO.Compression.ZipArchive(data, ZipArchiveMode.Update, true, encoding);
        }

        /// <summary>Reads the archive held in the stream from its current position.</summary>
        public static ZipArchive Read(Stream stream, Encoding encoding, bool unused)
        {
            return new ZipArchive(stream, encoding);
        }

        /// <summary>Adds the file under the given archive folder, keeping its name.</summary>
        public void AddFile(string fileName, string archiveFolder)
        {
            zip.CreateEntryFromFile(fileName, EntryName(archiveFolder, Path.GetFileName(fileName)));
        }

        public void AddFiles(IEnumerable<string> fileNames, string archiveFolder)
        {
            foreach (var fileName in fileNames)
            {
                AddFile(fileName, archiveFolder);
            }
        }

        /// <summary>
        /// Adds every file below the directory under the archive folder, keeping the subfolders;
        /// returns the archive folder.
        /// </summary>
        public string AddDirectory(string directory, string archiveFolder)
        {
            var root = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (var fileName in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                zip.CreateEntryFromFile(fileName, EntryName(archiveFolder, fileName.Substring(root.Length)));
            }
            return archiveFolder;
        }

        /// <summary>Writes the archive, with what was added, to the file; the archive is then closed.</summary>
        public void Save(string fileName)
        {
            zip.Dispose();
            File.WriteAllBytes(fileName, data.ToArray());
        }

        public void Dispose()
        {
            zip.Dispose();
        }

        private static string EntryName(string folder, string name)
        {
            var path = (folder ?? "").Replace('\\', '/').TrimEnd('/');
            name = name.Replace('\\', '/');
            return path.Length == 0 ? name : path + "/" + name;
        }
    }
}
