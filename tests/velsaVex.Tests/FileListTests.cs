using System.IO;
using System.IO.Compression;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>
    /// The file lists the clients download (GeneraFileListaLocals, GeneraFileListaConfigurators,
    /// GeneraFileListaConnections): each line names a file under the library with its MD5 and size.
    /// </summary>
    public class FileListTests
    {
        /// <summary>A file under the library at the given relative path; returns that path.</summary>
        static string LibraryFile(params string[] parts)
        {
            string file = Path.Combine(IQuoteContext.LibPath, Path.Combine(parts));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "data");
            return Path.Combine(parts);
        }

        /// <summary>The list (PathAttachmentList, App.config) has one line for the file, and its zip holds the list.</summary>
        static void AssertAttachmentList(string relative)
        {
            string list = Path.Combine(IQuoteContext.LibPath, "AttachmentList.txt");
            Assert.StartsWith(relative + "_&_", File.ReadAllLines(list).Single());
            using (var zip = ZipFile.OpenRead(Path.Combine(IQuoteContext.LibPath, "AttachmentList.zip")))
                Assert.Equal("AttachmentList.txt", zip.Entries.Single().Name);
        }

        [Fact]
        public void LocalsListsTheFilesUnderLocal()
        {
            TestDatabase.Fresh(true);
            string file = LibraryFile("Local", "Brand", "manual.pdf");

            new DataExchangeBaseController().GeneraFileListaLocals();

            AssertAttachmentList(file);
        }

        [Fact]
        public void ConfiguratorsListsTheFilesUnderConf()
        {
            TestDatabase.Fresh(true);
            string file = LibraryFile("Conf", "Brand", "rules.xml");

            new DataExchangeBaseController().GeneraFileListaConfigurators();

            AssertAttachmentList(file);
        }

        [Fact]
        public void ConnectionsListsTheDrawingUnderClmConnections()
        {
            TestDatabase.Fresh(true);
            string file = LibraryFile("CLM_CONNECTIONS", "connection.dwg");

            new DataExchangeBaseController().GeneraFileListaConnections();

            // The list's name is LibPath followed by LISTA_CONNECTIONS.txt.
            Assert.StartsWith(file + "|", File.ReadAllLines(IQuoteContext.LibPath + "LISTA_CONNECTIONS.txt").Single());
        }
    }
}
