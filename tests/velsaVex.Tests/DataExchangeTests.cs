/*
 * Exercises the brand data exchange against a fresh database: the connection-type export, the
 * price list import, the zero list, the price list table builder and the brand library import.
 * Each test resets the database with TestDatabase.Fresh(true) and seeds entities through a
 * short-lived IQuoteContext. It then runs the code under test with a new context and checks the
 * DataExchange it filled, the files it wrote or the status it returned. Helpers build the seed
 * graph and string-only DataTables shaped like the sheets being imported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SQLite;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The connection types of a brand export (the ImportData job is in DispatchTests).</summary>
    public class DataExchangeTests
    {
        #region Connection types of a brand export (TryImportConnectionTypes)

        /// <summary>Collects the connection types of the database into a new exchange, as the export does.</summary>
        static bool ExportConnectionTypes(out DataExchange.DataExchange exchange)
        {
            // The exchange goes back through the out parameter, so a test can read the lists the
            // controller filled even though the method returns only its success flag.
            exchange = new DataExchange.DataExchange();
            // The controller writes into whatever exchange its de field holds; setting it here is
            // what gives the caller's exchange the export's results.
            var controller = new DataExchangeBaseController { de = exchange };
            using (var db = new IQuoteContext())
                return controller.TryImportConnectionTypes(db);
        }

        /// <summary>
        /// Seeds one connection type TA linked to one property Diametro, which has one allowed
        /// value. unitId becomes the property's unit reference, or null for a property with no
        /// unit. The context is disposed before returning, so the caller gets a detached Proprieta
        /// and should read only scalar fields such as Id.
        /// </summary>
        static Proprieta ConnectionTypeWithProperty(Guid? unitId)
        {
            using (var db = new IQuoteContext())
            {
                var type = new TipoAllacciamento { Id = Guid.NewGuid(), Codice = "TA" };
                var property = new Proprieta { Id = Guid.NewGuid(), InternalName = "Diametro", Um_Id = unitId };
                db.TipiAllacciamenti.Add(type);
                db.Proprieta.Add(property);
                // The option and the link rows refer to the type and the property through
                // navigation properties, so one SaveChanges inserts all four rows.
                db.ValoriAmmissibiliProprieta.Add(new ValoreAmmissibileProprieta { Id = Guid.NewGuid(), Proprieta = property });
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { Id = Guid.NewGuid(), TipoAllacciamento = type, Proprieta = property });
                db.SaveChanges();
                return property;
            }
        }

        /// <summary>
        /// The property's unit and its allowed value must come into the export with the property.
        /// Each Single() fails the test if its list holds anything but one row.
        /// </summary>
        [Fact]
        public void ConnectionTypeExportCarriesThePropertyWithItsUnitAndOptions()
        {
            TestDatabase.Fresh(true);
            var unit = new UnitaMisura { Id = Guid.NewGuid(), Sigla = "mm", RapportoUnita = 1 };
            // The unit is saved in its own context before the helper runs, so Um_Id points at an
            // existing row.
            using (var db = new IQuoteContext()) { db.UnitaMisura.Add(unit); db.SaveChanges(); }
            Proprieta property = ConnectionTypeWithProperty(unit.Id);

            Assert.True(ExportConnectionTypes(out var exchange));

            Assert.Equal(property.Id, exchange.Proprieta.Lista.Single().Id);
            Assert.Equal(unit.Id, exchange.UnitaMisura.Lista.Single().Id);
            Assert.Equal(property.Id, exchange.ValoreAmmissibileProprieta.Lista.Single().Proprieta_Id);
        }

        /// <summary>
        /// Two connection types, TA from the helper and TB added here, link to the same property.
        /// The export must list both types and both links, but the property only once.
        /// </summary>
        [Fact]
        public void ConnectionTypeExportCarriesASharedPropertyOnce()
        {
            TestDatabase.Fresh(true);
            Proprieta property = ConnectionTypeWithProperty(null);
            using (var db = new IQuoteContext())
            {
                var second = new TipoAllacciamento { Id = Guid.NewGuid(), Codice = "TB" };
                db.TipiAllacciamenti.Add(second);
                // Setting only the foreign key links TB to the saved property without attaching
                // the helper's detached object to this context.
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { Id = Guid.NewGuid(), TipoAllacciamento = second, Proprieta_Id = property.Id });
                db.SaveChanges();
            }

            Assert.True(ExportConnectionTypes(out var exchange));

            Assert.Equal(2, exchange.TipoAllacciamento.Lista.Count);
            Assert.Equal(2, exchange.ProprietaTipoAllacciamento.Lista.Count);
            Assert.Equal(property.Id, exchange.Proprieta.Lista.Single().Id);
        }

        #endregion

        #region Price list import of a brand (DataExchangeListsImport.ListsImport)

        /// <summary>
        /// Builds a DataTable with one string column for each name and one row for each array. A
        /// row array may hold no more values than there are columns. With no rows the table has
        /// only its columns, as the bundles table below does.
        /// </summary>
        static DataTable Table(string[] columns, params string[][] rows)
        {
            var table = new DataTable();
            foreach (string column in columns)
                table.Columns.Add(column, typeof(string));
            foreach (string[] row in rows)
                table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// The header names the list "L1  " with two trailing spaces, while the prices sheet and
        /// the stored list use "L1". The import must still match them, so the existing list is not
        /// marked deleted in any file it writes.
        /// </summary>
        [Fact]
        public void PriceListImportKeepsAListWhoseHeaderCodeHasTrailingSpaces()
        {
            TestDatabase.Fresh(true);
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = "LISTINI", Label = "LISTINI", LastUpdateVersion = 1 };
            var tree = new NavigazioneTestata { Id = Guid.NewGuid(), Brand = brand };
            var euro = new Valuta { Id = Guid.NewGuid(), Sigla = "EUR" };
            var article = new Articolo { Id = Guid.NewGuid(), Codice = "A1", RifBrand = brand, Type = TipoArticolo.Articolo, Status = Stato.Attivo };
            var list = new Listino { Id = Guid.NewGuid(), Descrizione = "L1", RifIdBrand = brand, Albero = tree, Valuta = euro, TipoListino = TipoListino.Prezzo,
                DataValidita = new DateTime(2030, 12, 31), Class = "C", Status = Stato.Attivo };
            using (var db = new IQuoteContext())
            {
                // Brand, tree, currency, article and list are all reached through the price row's
                // references, so this one Add and SaveChanges stores the whole graph.
                db.PrezziListini.Add(new PrezzoListino { Id = Guid.NewGuid(), Articolo = article, Listino = list, Prezzo = 10, Status = Stato.Attivo });
                db.SaveChanges();
            }
            // The brand's folder of list files in the library.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(IQuoteContext.LibPath, "Db", brand.LibraryFolder));
            // Company C and expiry 31/12/2030 in the header row match Class and DataValidita of
            // the stored list.
            DataTable header = Table(new[] { "BRAND", "PRICELIST_CODE", "CURRENCY", "EXPIRATION_DATE", "COMPANY", "TYPE" }, new[] { "LISTINI", "L1  ", "EUR", "31/12/2030", "C", "0" });
            DataTable prices = Table(new[] { "PRICELIST_CODE", "PRODUCT_CODE", "GROSS_PRICE" }, new[] { "L1", "A1", "10" });
            DataTable bundles = Table(new[] { "CodComposition", "CodComponent", "Qty" });
            // ListsImport counts warnings into this by reference; the test does not check the
            // count.
            int warning = 0;

            // The returned list holds the paths of the exchange files written; each is read back
            // below.
            List<string> files = new DataExchangeListsImport().ListsImport(header, prices, bundles, brand, null, ref warning);

            // The list named by the header is still in the import: no file written carries it deleted.
            foreach (string file in files)
            {
                // Each file is loaded into a new exchange so that its Listino rows can be
                // searched.
                var written = new DataExchange.DataExchange();
                written.ReadXml(file);
                Assert.DoesNotContain(written.Listino.Lista, l => l.Id == list.Id && l.Status == Stato.Cancellato);
            }
        }

        /// <summary>
        /// The zero list's only price, for A1, is already 0. GeneraListinoZero must return a
        /// non-null result and must not queue that list with status Cancellato.
        /// </summary>
        [Fact]
        public void ZeroListThatIsUpToDateIsKept()
        {
            TestDatabase.Fresh(true);
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = "LISTINI", Label = "LISTINI", LastUpdateVersion = 1 };
            var zero = new Listino { Id = Guid.NewGuid(), Descrizione = "LISTINI Zero Pricelist", RifIdBrand = brand, Albero = new NavigazioneTestata { Id = Guid.NewGuid(), Brand = brand },
                Valuta = new Valuta { Id = Guid.NewGuid(), Sigla = "EUR" }, TipoListino = TipoListino.Prezzo, Status = Stato.Attivo };
            using (var db = new IQuoteContext())
            {
                var article = new Articolo { Id = Guid.NewGuid(), Codice = "A1", RifBrand = brand, Type = TipoArticolo.Articolo, Status = Stato.Attivo };
                db.PrezziListini.Add(new PrezzoListino { Id = Guid.NewGuid(), Articolo = article, Listino = zero, Prezzo = 0, Status = Stato.Attivo });
                db.SaveChanges();
            }
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(IQuoteContext.LibPath, "Db", brand.LibraryFolder));
            // The generator adds the rows it queues to this PriceList exchange, which the
            // assertion then searches.
            var exchange = new DataExchange.DataExchange(DataExchangeType.PriceList);

            using (var db = new IQuoteContext())
                Assert.NotNull(new DataExchangeListsImport().GeneraListinoZero(db.Brands.Single(b => b.Id == brand.Id), false, exchange, db));

            // A1 still has its zero price, so the list is not sent deleted.
            Assert.DoesNotContain(exchange.Listino.Lista, l => l.Id == zero.Id && l.Status == Stato.Cancellato);
        }

        #endregion

        #region Price list table of a brand (DataExchangeImportData.CreatePriceListTable)

        /// <summary>
        /// The price text "12,99" uses a comma as its decimal separator. The assertion accepts only
        /// 12.99 to six decimal places, so a value read as 1299, 12 or 13 fails.
        /// </summary>
        [Fact]
        public void PriceListTableKeepsAPriceEndingInNinetyNineCents()
        {
            TestDatabase.Fresh(true);
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = "LISTINI", Label = "LISTINI", LastUpdateVersion = 1 };
            var tree = new NavigazioneTestata { Id = Guid.NewGuid(), Brand = brand };
            using (var db = new IQuoteContext())
            {
                // Currency EUR, the tree and article A1 are saved before the call, which names
                // them by sign, id and code.
                db.Valute.Add(new Valuta { Id = Guid.NewGuid(), Sigla = "EUR" });
                db.NavigazioniTestate.Add(tree);
                db.Articoli.Add(new Articolo { Id = Guid.NewGuid(), Codice = "A1", RifBrand = brand, Type = TipoArticolo.Articolo, Status = Stato.Attivo });
                db.SaveChanges();
            }
            DataTable prices = Table(new[] { "Code", "Price" }, new[] { "A1", "12,99" });
            var exchange = new DataExchange.DataExchange();

            // Builds list L1 of type Prezzo in EUR under the tree, expiring 31/12/2030. Nothing is
            // returned to check; the results are read from the exchange.
            using (var db = new IQuoteContext())
                new DataExchangeImportData().CreatePriceListTable(prices, "L1", tree.Id, new DateTime(2030, 12, 31), TipoListino.Prezzo, "EUR",
                    db.Brands.Single(b => b.Id == brand.Id), exchange, db);

            Assert.Equal(12.99, exchange.PrezzoListino.Lista.Single().Prezzo.Value, 6);
        }

        /// <summary>
        /// L2 already holds a price for A1. Building L1 from a sheet with A1 and A2 must queue
        /// exactly the two new L1 prices and leave the L2 row untouched.
        /// </summary>
        [Fact]
        public void PriceListTableLeavesThePricesOfAnotherListAlone()
        {
            TestDatabase.Fresh(true);
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = "LISTINI", Label = "LISTINI", LastUpdateVersion = 1 };
            var tree = new NavigazioneTestata { Id = Guid.NewGuid(), Brand = brand };
            var euro = new Valuta { Id = Guid.NewGuid(), Sigla = "EUR" };
            var a1 = new Articolo { Id = Guid.NewGuid(), Codice = "A1", RifBrand = brand, Type = TipoArticolo.Articolo, Status = Stato.Attivo };
            var other = new Listino { Id = Guid.NewGuid(), Descrizione = "L2", RifIdBrand = brand, Albero = tree, Valuta = euro, TipoListino = TipoListino.Prezzo, Class = "C", Status = Stato.Attivo };
            var kept = new PrezzoListino { Id = Guid.NewGuid(), Articolo = a1, Listino = other, Prezzo = 5, Status = Stato.Attivo };
            using (var db = new IQuoteContext())
            {
                db.PrezziListini.Add(kept);
                db.Articoli.Add(new Articolo { Id = Guid.NewGuid(), Codice = "A2", RifBrand = brand, Type = TipoArticolo.Articolo, Status = Stato.Attivo });
                db.SaveChanges();
            }
            DataTable prices = Table(new[] { "Code", "Price" }, new[] { "A1", "10" }, new[] { "A2", "20" });
            var exchange = new DataExchange.DataExchange();

            using (var db = new IQuoteContext())
                new DataExchangeImportData().CreatePriceListTable(prices, "L1", tree.Id, new DateTime(2030, 12, 31), TipoListino.Prezzo, "EUR",
                    db.Brands.Single(b => b.Id == brand.Id), exchange, db);

            // Only the two new prices of L1: A1's price in L2 is not queued as deleted.
            Assert.DoesNotContain(exchange.PrezzoListino.Lista, p => p.Id == kept.Id);
            Assert.Equal(2, exchange.PrezzoListino.Lista.Count);
        }

        #endregion

        #region Brand library import (ImportBrandData2)

        /// <summary>The dispatcher's state before it calls a pipeline: LibPath is the library.</summary>
        class LibraryImporter : DataExchangeBaseController
        {
            /// <summary>
            /// Copies the static IQuoteContext.LibPath into the instance's LibPath when the object
            /// is built; later changes to the static value do not reach it.
            /// </summary>
            internal LibraryImporter() { LibPath = IQuoteContext.LibPath; }
        }

        /// <summary>
        /// The delivered LibrarySqlite.dbsqlite holds plain text instead of a workbook, so
        /// ImportBrandData2 must report the failure with status 2.
        /// </summary>
        [Fact]
        public void BrandLibraryImportOfAnUnreadableFileReportsTheFailure()
        {
            TestDatabase.Fresh(true);
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = "FORNI", Label = "FORNI", LastUpdateVersion = 0 };
            using (var db = new IQuoteContext())
            {
                db.Brands.Add(brand);
                db.SaveChanges();
                // The file goes under PrivateAttachmentPath/DataExchange/FORNI. DispatchTests
                // shows ImportBrandData2 finding a delivered library at this place.
                string delivered = System.IO.Path.Combine(db.PrivateAttachmentPath, "DataExchange", "FORNI");
                System.IO.Directory.CreateDirectory(delivered);
                System.IO.File.WriteAllText(System.IO.Path.Combine(delivered, "LibrarySqlite.dbsqlite"), "not a workbook");
            }

            using (var db = new IQuoteContext())
                Assert.Equal(2, new LibraryImporter().ImportBrandData2(db.Brands.Include(b => b.Parent).Single(b => b.Id == brand.Id), db, null));
        }

        #endregion
    }
}
