using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using ArticleImport;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>
    /// The article import step of the brand catalogue import (ArticleImportController4, as
    /// ProcessBrandExchange2 runs it: the rows fill the exchange, the exchange file is written and
    /// loaded into the database) and the brand data sync (BrandDataSyncController.SyncBrandData).
    /// </summary>
    public class ArticleImportTests
    {
        static string T(int id) => ResourceStrings.StringTable.GetParameterName(id);

        /// <summary>A new library folder (IQuoteContext.LibPath) with a new database in it, and a brand of our own.</summary>
        static Brand FreshBrand(string name)
        {
            TestDatabase.Fresh(true);
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = name, LastUpdateVersion = 0 };
            using (var db = new IQuoteContext())
            {
                db.Brands.Add(brand);
                db.SaveChanges();
            }
            return brand;
        }

        /// <summary>The price list sheet "Articoli" of a brand workbook: code, supplier, model, status, group, sizes and files.</summary>
        static DataTable ArticlesSheet(params string[] codes)
        {
            int[] columns = { 6454, 22077, 15319, 1036760, 4441, 970244, 970255, 970266, 970279, 970292, 970357, 970382, 970407, 970434, 1036787, 1036810, 929386 };
            var table = new DataTable("Articoli");
            foreach (int c in columns)
                table.Columns.Add(T(c), typeof(string));
            foreach (string code in codes)
                table.Rows.Add(columns.Select(c => (object)(c == 6454 ? code : c == 22077 ? "Fornitore" : c == 15319 ? "Modello " + code
                    : c == 1036760 || c == 4441 ? "" : c == 929386 ? code + ".dwg" : "10")).ToArray());
            return table;
        }

        /// <summary>
        /// Runs the article step as ProcessBrandExchange2 does: PrepareImport, ImportArticles, the
        /// exchange written to the brand's import folder and loaded by BrandDataSyncController.TryImport.
        /// </summary>
        static int ImportArticles(Brand brand, DataTable sheet)
        {
            using (var db = new IQuoteContext())
            {
                var exchange = new DataExchange.DataExchange(DataExchangeType.Article);
                var importer = new ArticleImportController4 { de = exchange };
                Assert.True(importer.PrepareImport(T(989827), db, null));
                int result = importer.ImportArticles(sheet, db, brand, null);

                string name = brand.Descrizione + "#0#1";
                string folder = Path.Combine(IQuoteContext.LibPath, "Import", brand.LibraryFolder);
                Directory.CreateDirectory(folder);
                exchange.WriteXmlPartial(Path.Combine(folder, name + ".xml"), false, "", "", "", null, null, null, null);
                Assert.True(new BrandDataSyncController().TryImport(null, name, "", true, db));
                return result;
            }
        }

        static Articolo[] StoredArticles(Guid brandId)
        {
            using (var db = new IQuoteContext())
                return db.Articoli.Where(a => a.RifBrand_Id == brandId).OrderBy(a => a.Codice).ToArray();
        }

        [Fact]
        public void ArticleImportStoresTheArticlesOfTheSheet()
        {
            Brand brand = FreshBrand("Marca");

            Assert.Equal(0, ImportArticles(brand, ArticlesSheet("A1", "A2")));

            Articolo[] articles = StoredArticles(brand.Id);
            Assert.Equal(new[] { "A1", "A2" }, articles.Select(a => a.Codice));
            Assert.Equal("Modello A1", articles[0].Modello);
            Assert.Equal("A2.dwg", articles[1].Filedwg);
            Assert.All(articles, a => Assert.Equal(Stato.Attivo, a.Status));
            Assert.All(articles, a => Assert.Equal(1, a.LastUpdateVersion));
            // The supplier of the first row is created once and every article refers to it.
            using (var db = new IQuoteContext())
            {
                Anagrafica supplier = db.Anagrafiche.Single(x => x.Ragionesociale == "Fornitore");
                Assert.All(articles, a => Assert.Equal(supplier.Id, a.RifFornitore_Id));
            }
        }

        [Fact]
        public void ArticleImportStoresThePackingVolumeOfItsOwnColumn()
        {
            Brand brand = FreshBrand("MarcaImballo");
            DataTable sheet = ArticlesSheet("V1");
            sheet.Columns.Add(T(970461), typeof(string));
            sheet.Rows[0][T(970461)] = "25";

            Assert.Equal(0, ImportArticles(brand, sheet));

            Articolo article = StoredArticles(brand.Id).Single();
            Assert.Equal(10, article.Volume);
            Assert.Equal(25, article.VolumeImballo);
        }

        [Fact]
        public void ArticleImportSkipsARowWithoutItsCodeAndKeepsTheOthers()
        {
            Brand brand = FreshBrand("MarcaSenzaCodice");
            DataTable sheet = ArticlesSheet("B1", "B2");
            sheet.Rows[1][T(6454)] = DBNull.Value;

            Assert.Equal(0, ImportArticles(brand, sheet));

            Assert.Equal(new[] { "B1" }, StoredArticles(brand.Id).Select(a => a.Codice));
        }

        [Fact]
        public void ArticleImportMarksArticlesMissingFromTheSheetDeleted()
        {
            Brand brand = FreshBrand("MarcaAggiornata");
            ImportArticles(brand, ArticlesSheet("C1", "C2"));

            Assert.Equal(0, ImportArticles(brand, ArticlesSheet("C1")));

            Articolo[] articles = StoredArticles(brand.Id);
            Assert.Equal(Stato.Attivo, articles.Single(a => a.Codice == "C1").Status);
            Assert.Equal(Stato.Cancellato, articles.Single(a => a.Codice == "C2").Status);
        }

        /// <summary>
        /// The tag step of the same import (ArticleImportController4.ImportArticleTags), with the
        /// tag list file on IQuoteContext.Disk and, as in ProcessBrandExchange2, no tags loaded into
        /// the exchange: a stored link whose tag the row no longer lists is marked deleted, one it
        /// lists again is made active, one it still lists is left as it is.
        /// </summary>
        [Fact]
        public void TagImportKeepsTheListedLinksAndMarksTheOthersDeleted()
        {
            Brand brand = FreshBrand("MarcaTag");
            Guid article = StoreArticles(brand, "G1")[0];
            Guid[] tags = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };
            var links = new[] { Stato.Attivo, Stato.Attivo, Stato.Cancellato }.Select((s, i) =>
                new ArticoloTag { Id = Guid.NewGuid(), Articolo_Id = article, InformazioneTag_Id = tags[i], Status = s, LastUpdateVersion = 0 }).ToArray();
            using (var db = new IQuoteContext())
            {
                db.ArticoliTag.AddRange(links);
                db.SaveChanges();
            }
            string disk = IQuoteContext.Disk;
            IQuoteContext.Disk = Path.Combine(IQuoteContext.LibPath, "Disco");
            try
            {
                Directory.CreateDirectory(IQuoteContext.Disk + ":\\Temp");
                File.WriteAllLines(IQuoteContext.Disk + DataExchangeTag.FILE_TO_USE,
                    tags.Select((t, i) => string.Join(";", t, "", "", "T" + i, "", "Tag", "", "", "", "", "", "", "0")));
                var table = new DataTable("Articoli");
                table.Columns.Add("Articolo", typeof(string));
                table.Columns.Add(DataExchangeTag.ART_TAG, typeof(string));
                table.Rows.Add("G1", "tag-t0-0;tag-t2-0");

                var exchange = new DataExchange.DataExchange(DataExchangeType.Article);
                using (var db = new IQuoteContext())
                    Assert.Equal(0, new ArticleImportController4 { de = exchange }.ImportArticleTags(table, db, brand, null));

                Assert.DoesNotContain(exchange.ArticoloTag.Lista, l => l.Id == links[0].Id);
                Assert.Equal(Stato.Cancellato, exchange.ArticoloTag.Lista.Single(l => l.Id == links[1].Id).Status);
                Assert.Equal(Stato.Attivo, exchange.ArticoloTag.Lista.Single(l => l.Id == links[2].Id).Status);
            }
            finally
            {
                IQuoteContext.Disk = disk;
            }
        }

        /// <summary>
        /// The models step of the brand import (AccessoryLinkImportController.ImportArticles2): an
        /// article marked deleted that is back in the sheet with a new model is queued active with
        /// that model.
        /// </summary>
        [Fact]
        public void ModelsImportQueuesAReturningArticleActiveWithItsNewModel()
        {
            Brand brand = FreshBrand("MarcaModelli");
            var article = new Articolo { Id = Guid.NewGuid(), Codice = "R1", Modello = "Vecchio", CodPnc = "R1", RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo,
                Status = Stato.Cancellato, Larghezza = 10, Profondita = 10, Altezza = 10, Peso = 10, Volume = 10 };
            using (var db = new IQuoteContext())
            {
                var supplier = new Anagrafica { Id = Guid.NewGuid(), Ragionesociale = "Fornitore", Type = TipoAnagrafica.Fornitore };
                db.Anagrafiche.Add(supplier);
                article.RifFornitore_Id = supplier.Id;
                db.Articoli.Add(article);
                db.SaveChanges();
            }
            int[] columns = { 1025095, 925902, 1017887, 1025116, 1025135, 1017973, 1017988, 970292, 10615, 1025189, 1025208, 1025169, 1025180 };
            var sheet = new DataTable("Articoli");
            foreach (string c in columns.Select(T).Distinct())
                sheet.Columns.Add(c, typeof(string));
            DataRow row = sheet.NewRow();
            foreach (int c in new[] { 1025116, 1025135, 1017973, 1017988, 970292, 1025169, 1025180 })
                row[T(c)] = "10";
            row[T(1025095)] = "R1";
            row[T(925902)] = "Nuovo";
            row[T(1017887)] = "Fornitore";
            row[T(10615)] = row[T(1025189)] = row[T(1025208)] = "";
            sheet.Rows.Add(row);

            var exchange = new DataExchange.DataExchange(DataExchangeType.Article);
            using (var db = new IQuoteContext())
                new AccessoryLinkImportController { de = exchange }.ImportArticles2(sheet, db, brand, null);

            Articolo queued = exchange.Articolo.Lista.Single(a => a.Id == article.Id);
            Assert.Equal("Nuovo", queued.Modello);
            Assert.Equal(Stato.Attivo, queued.Status);
        }

        /// <summary>
        /// The article import of the brand's delivered workbook (ArticleConnectionController): a
        /// new code on two rows of the sheet gives one article.
        /// </summary>
        [Fact]
        public void DeliveredWorkbookImportCreatesARepeatedNewCodeOnce()
        {
            Brand brand = FreshBrand("MarcaConsegnata");
            int[] columns = { 6454, 1054775, 1054796, 1054817, 1054840, 1054863, 1054886, 1054911, 1054946, 1054981, 1055016, 1055053, 1055090, 1055127, 1055154, 1055171 };
            var sheet = new DataTable("Articoli");
            foreach (string c in columns.Select(T).Distinct())
                sheet.Columns.Add(c, typeof(string));
            for (int i = 0; i < 2; i++)
                sheet.Rows.Add(columns.Select(c => (object)(c == 6454 ? "D1" : c >= 1055127 ? "D1.dwg" : "10")).ToArray());

            var exchange = new DataExchange.DataExchange(DataExchangeType.Article);
            using (var db = new IQuoteContext())
                Assert.Equal(0, new ArticleConnectionController { de = exchange }.ImportArticles(sheet, brand, db, null));

            Assert.Single(exchange.Articolo.Lista, a => a.Codice == "D1");
        }

        /// <summary>
        /// The name,address list of the same controller (ParseLines): each line gives its name,
        /// address and number, joined per recipient type in line order.
        /// </summary>
        [Fact]
        public void NameAddressListGivesNamesAddressesAndNumbers()
        {
            var parsed = (System.Collections.Generic.Dictionary<string, string[]>)typeof(ArticleConnectionController)
                .GetMethod("ParseLines", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(new ArticleConnectionController(), new object[] { "Mario Rossi,mario@rossi.it,12\nAnna Bianchi,anna@bianchi.it,14" });

            Assert.Equal(new[] { "Mario Rossi, Anna Bianchi", "mario@rossi.it, anna@bianchi.it", "12, 14", "" }, parsed["to"]);
        }

        /// <summary>
        /// The accessory links step of the same import (ArticleImportController.ImportAccessoryLinks):
        /// each sheet row names an article and the comma-separated codes of its accessories; the
        /// links are queued in the exchange.
        /// </summary>
        static ArticoloLegameAccessorio[] ImportAccessoryLinks(Brand brand, string code, string accessories)
        {
            var table = new DataTable("Articoli");
            table.Columns.Add(T(6454), typeof(string));
            table.Columns.Add(T(4379), typeof(string));
            table.Rows.Add(code, accessories);
            using (var db = new IQuoteContext())
            {
                var exchange = new DataExchange.DataExchange(DataExchangeType.Article);
                Assert.Equal(0, new ArticleImportController { de = exchange }.ImportAccessoryLinks(table, brand, db, null));
                return exchange.ArticoloLegameAccessorio.Lista.ToArray();
            }
        }

        static Guid[] StoreArticles(Brand brand, params string[] codes)
        {
            var articles = codes.Select(c => new Articolo { Id = Guid.NewGuid(), Codice = c, RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo, Status = Stato.Attivo }).ToArray();
            using (var db = new IQuoteContext())
            {
                db.Articoli.AddRange(articles);
                db.SaveChanges();
            }
            return articles.Select(a => a.Id).ToArray();
        }

        [Fact]
        public void AccessoryImportLinksEveryAccessoryOfAListWithSpacesAfterTheCommas()
        {
            Brand brand = FreshBrand("MarcaAccessori");
            Guid[] ids = StoreArticles(brand, "D1", "D2", "D3");

            ArticoloLegameAccessorio[] links = ImportAccessoryLinks(brand, "D1", "D2, D3");

            Assert.Equal(new Guid?[] { ids[1], ids[2] }, links.Select(l => l.RifAccessorio_Id));
            Assert.All(links, l => Assert.Equal(ids[0], l.RifArticolo_Id));
        }

        [Fact]
        public void AccessoryImportMarksTheLastArticlesLinksMissingFromTheSheetDeleted()
        {
            Brand brand = FreshBrand("MarcaAccessoriTolti");
            Guid[] ids = StoreArticles(brand, "E1", "E2", "E3");
            var kept = new ArticoloLegameAccessorio { Id = Guid.NewGuid(), RifArticolo_Id = ids[0], RifAccessorio_Id = ids[1], Quantita = 0, AllowAddQty = true, Status = Stato.Attivo };
            var removed = new ArticoloLegameAccessorio { Id = Guid.NewGuid(), RifArticolo_Id = ids[0], RifAccessorio_Id = ids[2], Quantita = 0, AllowAddQty = true, Status = Stato.Attivo };
            using (var db = new IQuoteContext())
            {
                db.ArticoliLegamiAccessori.AddRange(new[] { kept, removed });
                db.SaveChanges();
            }

            ArticoloLegameAccessorio[] links = ImportAccessoryLinks(brand, "E1", "E2");

            Assert.Equal(Stato.Cancellato, links.Single(l => l.Id == removed.Id).Status);
            Assert.DoesNotContain(links, l => l.Id == kept.Id);
        }

        /// <summary>
        /// The navigation step of the same import (ArticleDescriptionImporter.ImportBrandNavigation):
        /// each level-1 code of the sheet gives a section, and each section points to the one after it.
        /// </summary>
        [Fact]
        public void NavigationImportChainsTheSectionsOfEveryLevelOneCode()
        {
            Brand brand = FreshBrand("MarcaNavigazione");
            var table = new DataTable("Articoli");
            foreach (string c in new[] { "ArticleCode_Level1", "ArticleCode_Level2", "L6C607612AUTOKEY", "DESCRIZ1" })
                table.Columns.Add(c, typeof(string));
            table.Rows.Add("A", null, "N1", "Sezione A");
            table.Rows.Add("B", null, "N2", "Sezione B");

            var exchange = new DataExchange.DataExchange(DataExchangeType.Navigation) { Brand = brand };
            using (var db = new IQuoteContext())
            {
                db.Lingue.Add(new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040, ValoreDefault = true });
                db.SaveChanges();
                var importer = new ArticleDescriptionImporter { de = exchange };
                Assert.True(importer.TryImportLanguages(db));
                Assert.Equal(0, importer.ImportBrandNavigation(table, db, brand, null));
            }

            Navigazione[] sections = exchange.Navigazione.Lista.Where(n => n.Parent_Id == null).ToArray();
            Assert.Equal(2, sections.Length);
            Assert.Equal(sections[0].Id, sections[1].Next_Id);
        }

        /// <summary>
        /// The brand data sync (the FTP article import's last step) on a brand we made: it takes
        /// the brand's package and writes it through SQL Server connections, which can't run
        /// here; the test config names a closed port on this machine, so the sync stops there with
        /// the connection error. A package without a brand is refused before any connection.
        /// </summary>
        [Fact]
        public void BrandDataSyncTakesTheBrandsPackageToTheDatabaseServer()
        {
            Brand brand = FreshBrand("MarcaSync");
            using (var db = new IQuoteContext())
            {
                var exchange = new DataExchange.DataExchange(DataExchangeType.Article);
                var sync = new BrandDataSyncController { de = exchange };
                var refused = Assert.Throws<Exception>(() => sync.SyncBrandData(null, false, db));
                Assert.Equal("QUOTE_3D.Resources.Export.ImportFileWrongBrand", refused.Message);

                exchange.Brand = brand;
                exchange.Brands.Lista.Add(brand);
                exchange.Articolo.Lista.Add(new Articolo { Id = Guid.NewGuid(), Codice = "S1", RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo });
                Assert.Throws<SqlException>(() => sync.SyncBrandData(null, false, db));
            }
        }

        /// <summary>
        /// A package with its single Brand and no Brands list passes the entry check and goes on to
        /// the database server like any other package.
        /// </summary>
        [Fact]
        public void BrandDataSyncOfAPackageWithItsBrandAndNoBrandsListGoesOnToTheDatabaseServer()
        {
            Brand brand = FreshBrand("MarcaSenzaLista");
            using (var db = new IQuoteContext())
            {
                var exchange = new DataExchange.DataExchange(DataExchangeType.Article) { Brand = brand, Brands = null };
                var sync = new BrandDataSyncController { de = exchange };
                Assert.Throws<SqlException>(() => sync.SyncBrandData(null, false, db));
            }
        }

        [Fact]
        public void AccessoryImportOfAFoundBrandLogsNoMissingBrand()
        {
            Brand brand = FreshBrand("ACCESSORI");
            var table = new DataTable();
            foreach (string column in new[] { "CodiceArticoloSupporto", "CodiceArticoloAccessorio", "QtaAccessorio" })
                table.Columns.Add(column, typeof(string));
            Guid logId = Guid.NewGuid();

            using (var db = new IQuoteContext())
                Assert.Equal(0, new ArticleImportController2 { de = new DataExchange.DataExchange(DataExchangeType.Article) { Brand = brand } }.ImportAccessories(table, db, logId));

            Assert.DoesNotContain("Impossibile determinare il Brand", JobLog(logId));
        }

        /// <summary>The log of a job, read once the step has run (the log folder is fixed when the log is first used).</summary>
        static string JobLog(Guid logId) => File.ReadAllText(Path.Combine(DataExchangeWriteLog.AppLocalPath, "Jobs", logId + ".txt"));
    }
}
