/*
 * Tests the special offer and special brand imports: sale terms read from a SQLite file the test
 * writes, price lists built from a one-row DataTable feed, and connection lists built from product
 * sheets. Every test first points the static IQuoteContext.LibPath at a new temporary folder,
 * through FreshLibrary or TestDatabase.Fresh, which also builds a new database there. The order is
 * always the same: make the folder, write the file or seed the rows, then call the controller and
 * check the lists it fills in its exchange (de) and the files it reports.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using velsaVex.DAL;
using velsaVex.DataExchange.ImportSPecial;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The special offer import: the sale terms of an offer read from its SQLite file.</summary>
    public class SpecialOfferTests
    {
        /// <summary>
        /// Gives the string the resource table holds under the id; the offer file's tables, columns
        /// and file-name parts are all built from these lookups, never from literals, and the ids
        /// are used as they stand.
        /// </summary>
        static string T(int id) => ResourceStrings.StringTable.GetParameterName(id);

        /// <summary>
        /// Sets only LibPath, a static, to the new folder, so the import sees just this test's
        /// file; no database is created, and the sale-term tests do without one.
        /// </summary>
        static string FreshLibrary()
        {
            // The N format gives 32 hex digits with no hyphens, so every call gets a folder of its
            // own.
            string dir = Path.Combine(Path.GetTempPath(), "velsaVexSo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            IQuoteContext.LibPath = dir;
            return dir;
        }

        #region Special offer import (api/ImportSPecialOffer)

        /// <summary>
        /// Runs the commands in order on one connection; System.Data.SQLite creates a missing file
        /// when it opens, so the first command may create a table in a new file.
        /// </summary>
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
            // SaleTerms passes only the name, so the file must sit at this path: a subfolder of
            // the library, then the name plus a suffix, both from the resource table.
            string folder = Path.Combine(lib, T(990523));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name + T(1040961));
            // The user table always gets exactly one row, AG01, which the first test expects as
            // the third field of every term row.
            var sql = new List<string>
            {
                $"create table \"{T(1040999)}\" (\"{T(1041071)}\" text)",
                $"insert into \"{T(1040999)}\" values ('AG01')",
            };
            // Without terms the table is left out altogether rather than made empty;
            // SpecialOfferFileWithoutTermsGivesNoList expects null in that case.
            if (withTerms)
            {
                sql.Add($"create table \"{T(1040972)}\" (\"{T(917953)}\" integer, \"{T(1041032)}\" text)");
                // Two rows, a number and a text, in the same order the first test expects them
                // back.
                sql.Add($"insert into \"{T(1040972)}\" values (3, 'Pagamento'), (7, 'Consegna')");
            }
            Sql(file, sql.ToArray());
            return file;
        }

        /// <summary>
        /// A new controller on every call; it has only the name and the static LibPath set before
        /// it.
        /// </summary>
        static List<string[]> SaleTerms(string name)
        {
            return new velsaVex.DataExchange.ImportSPecial.ImportSPecialOfferController().GetListSaleTerms(name);
        }

        [Fact]
        public void SpecialOfferSaleTermsAreReadFromTheSQLiteFile()
        {
            string lib = FreshLibrary();
            string file = SpecialOfferFile(lib, "OFF1", true);

            // Each row comes back as strings: the integer as text ("3"), its description, then the
            // user from the other table.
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

            // Null, not an empty list, when the terms table is missing.
            Assert.Null(SaleTerms("OFF2"));
        }

        #endregion

        #region Special brand price lists

        /// <summary>Brand SPECIAL at version 3 with its library folder, its tree, list L1 in EUR and the price of A1 at 10, both stored at version 2.</summary>
        static Guid SpecialPriceList(Stato prezzoStatus)
        {
            // Fresh returns the new folder, which is also LibPath; the Db/SPECIAL folder under it
            // exists before any import runs.
            Directory.CreateDirectory(Path.Combine(TestDatabase.Fresh(true), "Db", "SPECIAL"));
            using (var db = new IQuoteContext())
            {
                // The brand is at version 3 while the stored list and price are at 2, so anything
                // resent is expected stamped 3.
                var brand = new Brand { Descrizione = "SPECIAL", LastUpdateVersion = 3 };
                var listino = new Listino { Descrizione = "L1", RifIdBrand = brand, TipoListino = TipoListino.Prezzo, Status = Stato.Attivo, LastUpdateVersion = 2,
                    Albero = new NavigazioneTestata { Brand = brand }, Valuta = new Valuta { Sigla = "EUR", Descrizione = "Euro" } };
                var articolo = new Articolo { Codice = "A1", Type = TipoArticolo.Articolo, RifBrand = brand, Status = Stato.Attivo };
                // Adding the price alone saves the whole graph it reaches: list, tree, currency,
                // article and brand.
                db.PrezziListini.Add(new PrezzoListino { Listino = listino, Articolo = articolo, Prezzo = 10, Status = prezzoStatus, LastUpdateVersion = 2 });
                db.SaveChanges();
                return brand.Id;
            }
        }

        /// <summary>Imports the feed row L1 / € / A1 / 10; gives the last list's exchange and the files written.</summary>
        static (DataExchange.DataExchange exchange, List<string> files) ImportSpecialPrices(Guid brand)
        {
            // One feed row, every column a string as a sheet gives it: the currency as the symbol
            // and the price as the text "10".
            var prices = new DataTable();
            foreach (string column in new[] { "Pricelist", "Currency", "ProductCode", "Price" })
                prices.Columns.Add(column, typeof(string));
            prices.Rows.Add("L1", "€", "A1", "10");
            var files = new List<string>();
            using (var db = new IQuoteContext())
            {
                var controller = new ImportSPecialBrandController();
                // files is passed by ref and holds what the import reports as written; the null
                // argument is passed as the tests give it.
                controller.CreatePriceListList(prices, db, db.Brands.Find(brand), null, ref files);
                // Both are read while the context is still open; de holds the exchange lists the
                // tests inspect.
                return (controller.de, files);
            }
        }

        [Fact]
        public void SpecialPriceListThatDidNotChangeWritesNoFile()
        {
            // The stored price is active at 10, exactly what the feed row says.
            Guid brand = SpecialPriceList(Stato.Attivo);

            // The feed matches the stored rows, so the import writes nothing.
            Assert.Empty(ImportSpecialPrices(brand).files);
        }

        [Fact]
        public void SpecialPriceDeletedBeforeIsSentActiveWhenTheFeedListsItAgain()
        {
            // The stored price is marked deleted, so the same feed row now counts as a change.
            Guid brand = SpecialPriceList(Stato.Cancellato);

            var (exchange, files) = ImportSpecialPrices(brand);

            // Exactly one price is sent, active again and stamped with the brand's version 3
            // rather than its stored 2.
            PrezzoListino prezzo = Assert.Single(exchange.PrezzoListino.Lista);
            Assert.Equal(Stato.Attivo, prezzo.Status);
            Assert.Equal(3, prezzo.LastUpdateVersion);
            Assert.Single(files);
        }

        [Fact]
        public void SpecialPriceListOfABrandWithoutTreeOrStoredCurrencyIsWrittenWithoutThem()
        {
            // This brand has only its article: no list, tree, currency or price is stored.
            Directory.CreateDirectory(Path.Combine(TestDatabase.Fresh(true), "Db", "SPECIAL"));
            Guid brand;
            using (var db = new IQuoteContext())
            {
                var b = new Brand { Descrizione = "SPECIAL", LastUpdateVersion = 3 };
                db.Articoli.Add(new Articolo { Codice = "A1", Type = TipoArticolo.Articolo, RifBrand = b, Status = Stato.Attivo });
                db.SaveChanges();
                brand = b.Id;
            }

            var (exchange, files) = ImportSpecialPrices(brand);

            // The list is made from the feed name alone; with no tree and no stored currency both
            // references stay null while the list is still written.
            Listino listino = Assert.Single(exchange.Listino.Lista);
            Assert.Equal("L1", listino.Descrizione);
            Assert.Null(listino.Albero_Id);
            Assert.Null(listino.Valuta_Id);
            // The price text "10" arrives as the number 10.
            Assert.Equal(10, Assert.Single(exchange.PrezzoListino.Lista).Prezzo);
            Assert.Single(files);
        }

        #endregion

        #region Special brand connections

        [Fact]
        public void SpecialConnectionThatDidNotChangeIsKept()
        {
            TestDatabase.Fresh(true);
            Guid brand;
            using (var db = new IQuoteContext())
            {
                var b = new Brand { Descrizione = "SPECIAL", LastUpdateVersion = 3 };
                var tipo = new TipoAllacciamento { Codice = "GAS" };
                // The GAS connection type has one property, HEIGHT, which the sheet's Gas_Height
                // column supplies.
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { TipoAllacciamento = tipo, Proprieta = new Proprieta { InternalName = "HEIGHT" } });
                // The stored link of A1 to GAS has offsets 10 and 20 and is active.
                db.AllacciamentoArticolo.Add(new AllacciamentoArticolo { Allacciamento = new Allacciamento { Codice = "GAS", Type = tipo },
                    Articolo = new Articolo { Codice = "A1", Filedwg = "A1.dwg", Type = TipoArticolo.Articolo, RifBrand = b, Status = Stato.Attivo },
                    DeltaX = 10, DeltaY = 20, Stato = Stato.Attivo });
                db.SaveChanges();
                brand = b.Id;
            }
            var products = new DataTable();
            foreach (string column in new[] { "Code", "Gas_X", "Gas_Y", "Gas_Height" })
                products.Columns.Add(column, typeof(string));
            // The same X and Y as stored, plus a height of 90.
            products.Rows.Add("A1", "10", "20", "90");

            using (var db = new IQuoteContext())
            {
                // de is set before the call and read after it; the exchange is of the Article
                // type.
                var controller = new ImportSPecialBrandController { de = new DataExchange.DataExchange(DataExchange.DataExchangeType.Article) };
                Assert.Equal(0, controller.CreateConnectionList(products, null, db, db.Brands.Find(brand), null));
                // Same offsets, no stored property changed: nothing to send, and above all no deletion.
                Assert.Empty(controller.de.AllacciamentoArticolo.Lista);
            }
        }

        /// <summary>
        /// Unlike the test above, the sheet gives one column for each connection kind instead of
        /// X/Y offset columns.
        /// </summary>
        [Fact]
        public void SollelioGasConnectionIsImported()
        {
            TestDatabase.Fresh(true);
            Guid brand;
            using (var db = new IQuoteContext())
            {
                var b = new Brand { Descrizione = "Sollelio", LastUpdateVersion = 3 };
                var tipo = new TipoAllacciamento { Codice = "GAS" };
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { TipoAllacciamento = tipo, Proprieta = new Proprieta { InternalName = "HEIGHT" } });
                // Only the GAS connection exists; A1 has no link to it yet.
                db.Allacciamenti.Add(new Allacciamento { Codice = "GAS", Type = tipo });
                db.Articoli.Add(new Articolo { Codice = "A1", Filedwg = "A1.dwg", Type = TipoArticolo.Articolo, RifBrand = b, Status = Stato.Attivo });
                db.SaveChanges();
                brand = b.Id;
            }
            // The Sollelio sheet: one column a connection, its properties under the column's name.
            var products = new DataTable();
            foreach (string column in new[] { "Code", "Electrical", "Gas", "Gas_Height", "Cold_Water", "Soft_Cold_Water", "Drain" })
                products.Columns.Add(column, typeof(string));
            // Only Gas is filled, so a single link is expected; its one property holds the height
            // 90 as a double, and the empty columns add nothing.
            products.Rows.Add("A1", null, "1", "90", null, null, null);

            using (var db = new IQuoteContext())
            {
                var controller = new ImportSPecialBrandController { de = new DataExchange.DataExchange(DataExchange.DataExchangeType.Article) };
                Assert.Equal(0, controller.CreateConnectionList(products, null, db, db.Brands.Find(brand), null));
                AllacciamentoArticolo gas = Assert.Single(controller.de.AllacciamentoArticolo.Lista);
                Assert.Equal("GAS", gas.Allacciamento.Codice);
                Assert.Equal(90, Assert.Single(gas.Proprieta).DblValue);
            }
        }

        #endregion
    }
}
