/*
 * Checks that the resource properties return their own keys, and that
 * iQuoteSQLiteManager.LoadAllTables reads an SQLite file into a DataSet, or else returns null with
 * an error string. Each database test works in a new folder from TempDir, so the tests share no
 * files.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The resource library (iQuoteResources) and the SQLite manager (iQuoteSQLiteManager).</summary>
    public class ResourceTests
    {
        [Fact]
        public void PropertiesReadTheirKeysFromTheEmbeddedResources()
        {
            Assert.Equal("WIN_EmptyZone", iQuoteResources.iQuoteResource.WIN_EmptyZone);
            // The property name differs from its key: the key is what is looked up.
            Assert.Equal("Enable Items Enumeration", iQuoteResources.iQuoteResource.Enable_Items_Enumeration);
            Assert.Equal("WIN_FieldCaption_Anagrafica.Email", iQuoteResources.iQuoteResource.WIN_FieldCaption_Anagrafica_Email);
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each call creates a distinct
        /// folder; nothing here deletes it.
        /// </summary>
        static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "restests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void LoadAllTablesReadsEveryTableWithItsRows()
        {
            // The connection creates the database file when it opens.
            var file = Path.Combine(TempDir(), "quotes.db");
            using (var cn = new SQLiteConnection("Data Source=" + file))
            {
                cn.Open();
                // The second table's name contains a doubled quote, so it is stored as Brand"X;
                // this checks that table names with quotes are read back.
                using (var cmd = new SQLiteCommand(
                    "CREATE TABLE Articoli (Id INTEGER PRIMARY KEY AUTOINCREMENT, Codice TEXT);" +
                    "INSERT INTO Articoli (Codice) VALUES ('A1'), ('A2');" +
                    "CREATE TABLE \"Brand\"\"X\" (Nome TEXT);" +
                    "INSERT INTO \"Brand\"\"X\" VALUES ('B1');", cn))
                    cmd.ExecuteNonQuery();
            }

            string error;
            using (var manager = new iQuoteSQLiteManager.iQuoteSQLiteManager())
            {
                var ds = manager.LoadAllTables(file, out error);

                Assert.Null(error);
                // The DataSet is named after the file, without its extension.
                Assert.Equal("quotes", ds.DataSetName);
                // sqlite_sequence (made by AUTOINCREMENT) is left out.
                Assert.Equal(2, ds.Tables.Count);
                var articoli = ds.Tables["Articoli"];
                Assert.Equal(2, articoli.Rows.Count);
                // The rows come back in insertion order, A1 before A2.
                Assert.Equal("A1", articoli.Rows[0]["Codice"]);
                Assert.Equal("A2", articoli.Rows[1]["Codice"]);
                var brand = ds.Tables["Brand\"X"];
                Assert.Single(brand.Rows);
                Assert.Equal("B1", brand.Rows[0]["Nome"]);
            }
        }

        [Fact]
        public void LoadAllTablesOfAMissingFileGivesTheOpenError()
        {
            // The parent folder "missing" is never created, so opening the file fails.
            var file = Path.Combine(TempDir(), "missing", "none.db");
            string error;
            var ds = new iQuoteSQLiteManager.iQuoteSQLiteManager().LoadAllTables(file, out error);

            Assert.Null(ds);
            // The two bracketed codes are compared exactly as the manager reports them; the first
            // code is shared with the case below.
            Assert.StartsWith("[5558] [5555] ", error);
        }

        [Fact]
        public void LoadAllTablesOfAFileThatIsNoDatabaseReportsTheTableListError()
        {
            var file = Path.Combine(TempDir(), "notes.db");
            // 4096 bytes of 'x' are not an SQLite file, so the failure shows up when the tables
            // are listed.
            File.WriteAllText(file, new string('x', 4096));
            string error;
            var ds = new iQuoteSQLiteManager.iQuoteSQLiteManager().LoadAllTables(file, out error);

            Assert.Null(ds);
            Assert.StartsWith("[5558] [5557] [5556] ", error);
        }
    }
}
