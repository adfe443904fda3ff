using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using velsaVex.DAL;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The special offer import: the sale terms of an offer read from its SQLite file.</summary>
    public class SpecialOfferTests
    {
        static string T(int id) => ResourceStrings.StringTable.GetParameterName(id);

        static string FreshLibrary()
        {
            string dir = Path.Combine(Path.GetTempPath(), "velsaVexSo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            IQuoteContext.LibPath = dir;
            return dir;
        }

        #region Special offer import (api/ImportSPecialOffer)

        static void Sql(string file, params string[] commands)
        {
            using (var cn = new SQLiteConnection("Data Source=" + file))
            {
                cn.Open();
                foreach (string sql in commands)
                    using (var cmd = new SQLiteCommand(sql, cn))
                        cmd.ExecuteNonQuery();
            }
        }

        /// <summary>The special offer's SQLite file as the offer program writes it: its sale terms and its user.</summary>
        static string SpecialOfferFile(string lib, string name, bool withTerms)
        {
            string folder = Path.Combine(lib, T(990523));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name + T(1040961));
            var sql = new List<string>
            {
                $"create table \"{T(1040999)}\" (\"{T(1041071)}\" text)",
                $"insert into \"{T(1040999)}\" values ('AG01')",
            };
            if (withTerms)
            {
                sql.Add($"create table \"{T(1040972)}\" (\"{T(917953)}\" integer, \"{T(1041032)}\" text)");
                sql.Add($"insert into \"{T(1040972)}\" values (3, 'Pagamento'), (7, 'Consegna')");
            }
            Sql(file, sql.ToArray());
            return file;
        }

        static List<string[]> SaleTerms(string name)
        {
            return new velsaVex.DataExchange.ImportSPecial.ImportSPecialOfferController().GetListSaleTerms(name);
        }

        [Fact]
        public void SpecialOfferSaleTermsAreReadFromTheSQLiteFile()
        {
            string lib = FreshLibrary();
            string file = SpecialOfferFile(lib, "OFF1", true);

            List<string[]> terms = SaleTerms("OFF1");

            Assert.Equal(2, terms.Count);
            Assert.Equal(new[] { "3", "Pagamento", "AG01" }, terms[0]);
            Assert.Equal(new[] { "7", "Consegna", "AG01" }, terms[1]);
            // The file is taken out of the library once read.
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void SpecialOfferFileWithoutTermsGivesNoList()
        {
            string lib = FreshLibrary();
            SpecialOfferFile(lib, "OFF2", false);

            Assert.Null(SaleTerms("OFF2"));
        }

        #endregion
    }
}
