/*
 * Exercises the brand import pipelines end to end, and then single brand steps on their own. Each
 * test begins with FreshBrand, which gives it a new database holding one brand. It then writes the
 * supplier input where the pipeline looks for it: a csv, an OpenXML workbook, a folder tree or an
 * in-memory DataTable. Next it runs the pipeline, either through the Dispatcher subclass or
 * through a brand controller whose `de` exchange object the test sets by hand. It checks the
 * stored rows, the job log or the exchange lists. All input paths come from the static
 * IQuoteContext.LibPath, so each input is written only after FreshBrand has run.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.DataExchange.Alrozo;
using velsaVex.DataExchange.Belvenia;
using velsaVex.DataExchange.Diamond;
using velsaVex.DataExchange.Ixmelix;
using velsaVex.DataExchange.Solderel;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>
    /// The brand import pipelines as the ImportData dispatcher (DataExchangeBaseController.ImportData)
    /// runs them: the library path set, then the pipeline called with the brand, a context and the
    /// thread id. Each reads the brand's file, writes the exchange file and loads it into the
    /// database (BrandDataSyncController.TryImport).
    /// </summary>
    public class PipelineTests
    {
        /// <summary>
        /// Looks up a string-table parameter name by id. The tests use these names as column, sheet
        /// and file names exactly as the pipelines expect them.
        /// </summary>
        static string T(int id) => ResourceStrings.StringTable.GetParameterName(id);

        /// <summary>The dispatcher's state before it calls a pipeline: LibPath is the library.</summary>
        class Dispatcher : DataExchangeBaseController
        {
            /// <summary>
            /// Copies the library path into the controller's LibPath. The pipeline then builds the
            /// brand's folders under the test library, as it does when the real dispatcher calls
            /// it.
            /// </summary>
            internal Dispatcher() { LibPath = IQuoteContext.LibPath; }
        }

        /// <summary>A new library folder holding a new database, with a brand of our own.</summary>
        static Brand FreshBrand(string name)
        {
            // Every pipeline test starts from a new database, so any query by this brand's id
            // finds only what the current test has written.
            TestDatabase.Fresh(true);
            // The brand starts at LastUpdateVersion 0, so a first successful import brings both
            // the brand and its articles to version 1, and the load tests assert that value.
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = name, Label = name, LastUpdateVersion = 0 };
            using (var db = new IQuoteContext())
            {
                db.Brands.Add(brand);
                db.SaveChanges();
            }
            return brand;
        }

        /// <summary>The log of a job, read once the pipeline has run (the log folder is fixed when the log is first used).</summary>
        static string JobLog(Guid threadId) => File.ReadAllText(Path.Combine(DataExchangeWriteLog.AppLocalPath, "Jobs", threadId + ".txt"));

        /// <summary>
        /// Returns only rows of type Articolo, leaving out section rows, ordered by code. Tests can
        /// therefore index them by position, for example articles[0] is J-1 when J-1 and J-2 are
        /// loaded.
        /// </summary>
        static Articolo[] StoredArticles(Guid brandId)
        {
            using (var db = new IQuoteContext())
                return db.Articoli.Where(a => a.RifBrand_Id == brandId && a.Type == TipoArticolo.Articolo).OrderBy(a => a.Codice).ToArray();
        }

        #region Jalrotro (ExportBrandFiles, DataExchangeBaseController.ExportBrandFiles)

        /// <summary>
        /// The order here is the csv header order. Seven names are fixed; the last two come from
        /// the string table.
        /// </summary>
        static readonly string[] JalrotroColumns = { "COD_ARTICOLO", "DESCA1", "LARGHEZZA", "ALTEZZA", "LUNGHEZZA", "SECTION", "GENDER", T(1053796), T(1053603) };

        /// <summary>The brand's LP_2_ csv in its DataExchange folder, and the server setting the pipeline needs.</summary>
        static void JalrotroCsv(Brand brand, string[] columns, params string[] codes)
        {
            // The csv goes to LibPath/DataExchange/<LibraryFolder>. The same folder is then stored
            // as the ImportPath preference.
            string folder = Path.Combine(IQuoteContext.LibPath, "DataExchange", brand.LibraryFolder);
            Directory.CreateDirectory(folder);
            // Each data row follows the column list. With the full list, code J-1 gives "J-1;Forno
            // J-1;60;80;80;FORNI;;S1;Forni", because ALTEZZA and LUNGHEZZA fall through to "80"
            // and GENDER stays empty.
            var lines = new[] { string.Join(";", columns) }.Concat(codes.Select(c => string.Join(";", columns.Select(col =>
                col == "COD_ARTICOLO" ? c : col == "DESCA1" ? "Forno " + c : col == "LARGHEZZA" ? "60" : col == "SECTION" ? "FORNI" : col == "GENDER" ? "" : col == T(1053796) ? "S1" : col == T(1053603) ? "Forni" : "80"))));
            // The file is named from the brand description, for example LP_2_JALROTRO.csv. The
            // two-section test reopens it by that name.
            File.WriteAllLines(Path.Combine(folder, "LP_2_" + brand.Descrizione + ".csv"), lines);
            using (var db = new IQuoteContext())
            {
                // Stores the ImportPath setting that points at the folder holding the csv.
                db.PreferenzeUtenti.Add(new PreferenzeUtente { Id = Guid.NewGuid(), Chiave = "ImportPath", Valore = folder });
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Reloads the brand, with its Parent eagerly included, in the same context that is handed
        /// to the pipeline. The pipeline's result code is passed back to the caller.
        /// </summary>
        static int ExportBrandFiles(Brand brand, Guid? threadId)
        {
            using (var db = new IQuoteContext())
                return new Dispatcher().ExportBrandFiles(db.Brands.Include(b => b.Parent).Single(b => b.Id == brand.Id), db, threadId);
        }

        [Fact]
        public void JalrotroPipelineLoadsTheArticlesOfTheBrandCsv()
        {
            Brand brand = FreshBrand("JALROTRO");
            JalrotroCsv(brand, JalrotroColumns, "J-1", "J-2");

            int result = ExportBrandFiles(brand, Guid.NewGuid());

            // The tests treat 2 as a failed run; the QuaneTo test expects 2 when a row fails.
            Assert.NotEqual(2, result);
            Articolo[] articles = StoredArticles(brand.Id);
            Assert.Equal(new[] { "J-1", "J-2" }, articles.Select(a => a.Codice));
            Assert.Equal("Forno J-1", articles[0].Modello);
            Assert.Equal(60d, articles[0].Larghezza);
            // Version 0 becomes 1 on this first import, for every article and for the brand.
            Assert.All(articles, a => Assert.Equal(1, a.LastUpdateVersion));
            using (var db = new IQuoteContext())
            {
                Assert.Equal(1, db.Brands.Single(b => b.Id == brand.Id).LastUpdateVersion);
                // The section tree of the csv is stored with the brand.
                Assert.Single(db.NavigazioniTestate.Where(n => n.Brand_Id == brand.Id));
            }
            // The loaded exchange file is moved to the originals.
            Assert.True(File.Exists(Path.Combine(IQuoteContext.LibPath, "DataExchange", brand.LibraryFolder, "Originali", "JALROTRO_0_1.xml")));
        }

        [Fact]
        public void JalrotroCsvWithoutTheSectionColumnIsReportedAndImportsNothing()
        {
            Brand brand = FreshBrand("JALROTRO");
            // Removing SECTION from the columns drops that field from the header and from every
            // row, so the file stays consistent but has no section column.
            JalrotroCsv(brand, JalrotroColumns.Where(c => c != "SECTION").ToArray(), "J-1");
            Guid threadId = Guid.NewGuid();

            ExportBrandFiles(brand, threadId);

            Assert.Empty(StoredArticles(brand.Id));
            string log = JobLog(threadId);
            // The job log is read only after the pipeline has run. It must carry error number 5501
            // and name the missing column.
            Assert.Contains("ID Error Number : 5501", log);
            Assert.Contains("SECTION", log);
        }

        [Fact]
        public void JalrotroCsvWithTwoSectionsStoresBothTopLevelSectionsLinked()
        {
            Brand brand = FreshBrand("JALROTRO");
            JalrotroCsv(brand, JalrotroColumns, "J-1", "J-2");
            string csv = Path.Combine(IQuoteContext.LibPath, "DataExchange", brand.LibraryFolder, "LP_2_JALROTRO.csv");
            string[] lines = File.ReadAllLines(csv);
            // Index 0 is the header, 1 is J-1 and 2 is J-2. Since SECTION is followed by the empty
            // GENDER field, the row holds ";FORNI;;", and only J-2 is moved to the LAVELLI
            // section.
            lines[2] = lines[2].Replace(";FORNI;", ";LAVELLI;");
            File.WriteAllLines(csv, lines);

            ExportBrandFiles(brand, Guid.NewGuid());

            using (var db = new IQuoteContext())
            {
                Guid header = db.NavigazioniTestate.Single(n => n.Brand_Id == brand.Id).Id;
                // Roots are the nodes under the brand's navigation header that have no parent.
                Navigazione[] roots = db.Navigazioni.Where(n => n.RadiceNavigazione_Id == header && n.Parent_Id == null).ToArray();
                Assert.Equal(2, roots.Length);
                // Exactly one of the two roots has a Next_Id pointing to the other root, so the
                // top-level sections are chained together.
                Assert.Single(roots, r => r.Next_Id != null && roots.Any(o => o.Id == r.Next_Id));
            }
        }

        [Fact]
        public void JalrotroPriceListWithACodeRepeatedInOtherCaseStoresThePrice()
        {
            Brand brand = FreshBrand("JALROTRO");
            JalrotroCsv(brand, JalrotroColumns, "J-1");
            // The price list repeats J-1 as "j-1 ", in lower case with a trailing space, at price
            // 20 after the first row's price of 10.
            File.WriteAllLines(Path.Combine(IQuoteContext.LibPath, "DataExchange", brand.LibraryFolder, "LP_1_JALROTRO.csv"),
                new[] { "CODICE;DESCRIZIONE;PREZZO", "J-1;Forno;10", "j-1 ;Forno;20" });

            ExportBrandFiles(brand, Guid.NewGuid());

            using (var db = new IQuoteContext())
            {
                // Single throws if the repeated code stored a second J-1 price. The value check
                // shows that the first row's price of 10 is the one kept.
                PrezzoListino price = db.PrezziListini.Single(p => p.Listino.Descrizione == "LP_1_JALROTRO" && p.Articolo.Codice == "J-1");
                Assert.Equal(10d, price.Prezzo);
            }
        }

        #endregion

        #region Ixmelix (ImportBrandFiles, DataExchangeBaseController.ImportBrandFiles)

        /// <summary>
        /// Every cell is written as an inline string, so the workbook needs no shared-string part.
        /// SheetId is the sheet count plus one, taken before the append, so the three or four
        /// sheets get ids 1, 2, 3, 4. Id is the relationship id of the new worksheet part.
        /// </summary>
        static void AddSheet(WorkbookPart wb, Sheets sheets, string name, string[] header, string[][] rows)
        {
            var part = wb.AddNewPart<WorksheetPart>();
            var data = new SheetData();
            foreach (var values in new[] { header }.Concat(rows))
            {
                var row = new Row();
                foreach (string v in values)
                    row.Append(new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(v)) });
                data.Append(row);
            }
            part.Worksheet = new Worksheet(data);
            sheets.Append(new Sheet { Id = wb.GetIdOfPart(part), SheetId = (uint)sheets.Count() + 1, Name = name });
        }

        /// <summary>
        /// The order here is the article sheet's header order. Every name is a constant of the
        /// controller.
        /// </summary>
        static readonly string[] IxmelixArticleColumns =
        {
            IxmelixDataExchangeController.Articolo_Codice, IxmelixDataExchangeController.Articolo_Modello, IxmelixDataExchangeController.Articolo_CodPnc,
            IxmelixDataExchangeController.Articolo_Peso, IxmelixDataExchangeController.Articolo_Volume, IxmelixDataExchangeController.Articolo_VolumeImballo,
            IxmelixDataExchangeController.Articolo_Larghezza, IxmelixDataExchangeController.Articolo_Altezza, IxmelixDataExchangeController.Articolo_Profondita,
            IxmelixDataExchangeController.Articolo_KwGas, IxmelixDataExchangeController.Articolo_KwElettrico, IxmelixDataExchangeController.Articolo_KwVapore,
            IxmelixDataExchangeController.Articolo_KwRefrigerante, IxmelixDataExchangeController.Articolo_PesoImballo, IxmelixDataExchangeController.Articolo_LarghezzaImballo,
            IxmelixDataExchangeController.Articolo_AltezzaImballo, IxmelixDataExchangeController.Articolo_ProfonditaImballo, IxmelixDataExchangeController.Articolo_Fornitore,
            IxmelixDataExchangeController.Articolo_Filephoto, IxmelixDataExchangeController.Articolo_Filedwg, IxmelixDataExchangeController.Articolo_FileRfa,
            IxmelixDataExchangeController.Articolo_OutOfProduction,
        };

        /// <summary>
        /// The supplier's workbook in the brand's DataExchange folder, under the name the pipeline
        /// looks for (hidden: its token); its sheets carry the pipeline's sheet names (tokens).
        /// </summary>
        static void IxmelixWorkbook(Brand brand, params string[] codes) => IxmelixWorkbook(brand, new string[0][], codes);

        /// <summary>The workbook with navigation rows: level-1, level-2 and level-3 codes, then the article code.</summary>
        static void IxmelixWorkbook(Brand brand, string[][] navigation, params string[] codes)
        {
            // Unlike the Jalrotro csv, this workbook goes under
            // PrivateAttachments/DataExchange/<Descrizione> and not under the library folder.
            string folder = Path.Combine(IQuoteContext.LibPath, "PrivateAttachments", "DataExchange", brand.Descrizione);
            Directory.CreateDirectory(folder);
            using (var doc = SpreadsheetDocument.Create(Path.Combine(folder, T(985861)), SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                var sheets = wb.Workbook.AppendChild(new Sheets());
                AddSheet(wb, sheets, "Info", new[] { "Brand" }, new[] { new[] { brand.Descrizione } });
                // Each article row has the code, "Oven "+code, the supplier "Fornitore", code.dwg,
                // code.jpg and an empty out-of-production flag. Every other column holds "12,5",
                // and the load test expects 12.5 for the width.
                AddSheet(wb, sheets, T(998131), IxmelixArticleColumns, codes.Select(c => IxmelixArticleColumns.Select(col =>
                    col == IxmelixDataExchangeController.Articolo_Codice ? c : col == IxmelixDataExchangeController.Articolo_Modello ? "Oven " + c
                    : col == IxmelixDataExchangeController.Articolo_Fornitore ? "Fornitore" : col == IxmelixDataExchangeController.Articolo_Filedwg ? c + ".dwg"
                    : col == IxmelixDataExchangeController.Articolo_OutOfProduction ? "" : col == IxmelixDataExchangeController.Articolo_Filephoto ? c + ".jpg" : "12,5").ToArray()).ToArray());
                // A block row names the drawing of the first article instead of its article row.
                AddSheet(wb, sheets, T(998152), new[] { IxmelixDataExchangeController.ArticoloBlocco_ItemCode, IxmelixDataExchangeController.ArticoloBlocco_Filedwg, IxmelixDataExchangeController.ArticoloBlocco_FileRfa },
                    new[] { new[] { codes[0], codes[0] + "-3D.dwg", codes[0] + ".rfa" } });
                // The navigation sheet has three level codes followed by the article code. When
                // there are no navigation rows, only the header is written.
                AddSheet(wb, sheets, T(998233), new[] { "Codice", "Codice2", "Codice3", IxmelixDataExchangeController.Articolo_Codice }, navigation);
                wb.Workbook.Save();
            }
        }

        static int ImportBrandFiles(Brand brand, Guid? threadId)
        {
            // ImportBrandFiles is a non-public instance method, so it is reached through
            // reflection. If the name does not match, GetMethod returns null and the Invoke call
            // fails. Exceptions from the pipeline itself arrive wrapped in a
            // TargetInvocationException.
            MethodInfo pipeline = typeof(DataExchangeBaseController).GetMethod("ImportBrandFiles", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var db = new IQuoteContext())
                return (int)pipeline.Invoke(new Dispatcher(), new object[] { db.Brands.Include(b => b.Parent).Single(b => b.Id == brand.Id), db, threadId });
        }

        [Fact]
        public void IxmelixPipelineLoadsTheArticlesOfTheBrandWorkbook()
        {
            Brand brand = FreshBrand("IXM");
            IxmelixWorkbook(brand, "IX-1", "IX-2");

            // 2 marks a failed run, as in the Jalrotro test.
            Assert.NotEqual(2, ImportBrandFiles(brand, Guid.NewGuid()));

            Articolo[] articles = StoredArticles(brand.Id);
            Assert.Equal(new[] { "IX-1", "IX-2" }, articles.Select(a => a.Codice));
            Assert.Equal("Oven IX-1", articles[0].Modello);
            Assert.Equal(12.5d, articles[0].Larghezza);
            // IX-1 takes the 3D drawing from the block row in place of IX-1.dwg from its article
            // row. IX-2 has no block row and keeps its own drawing.
            Assert.Equal("IX-1-3D.dwg", articles[0].Filedwg);
            Assert.Equal("IX-2.dwg", articles[1].Filedwg);
            // An empty out-of-production cell leaves every article active.
            Assert.All(articles, a => Assert.Equal(Stato.Attivo, a.Status));
            Assert.All(articles, a => Assert.Equal(1, a.LastUpdateVersion));
            using (var db = new IQuoteContext())
            {
                // Single checks that the supplier named on both rows was stored once, and that
                // both articles refer to it.
                Anagrafica supplier = db.Anagrafiche.Single(x => x.Ragionesociale == "Fornitore");
                Assert.All(articles, a => Assert.Equal(supplier.Id, a.RifFornitore_Id));
            }
        }

        [Fact]
        public void IxmelixPipelineStoresTheNavigationOfTheCodedRows()
        {
            Brand brand = FreshBrand("IXM");
            // One navigation row links IX-1 to the codes G1, M1 and S1.
            IxmelixWorkbook(brand, new[] { new[] { "G1", "M1", "S1", "IX-1" } }, "IX-1");

            ImportBrandFiles(brand, Guid.NewGuid());

            using (var db = new IQuoteContext())
            {
                Guid header = db.NavigazioniTestate.Single(n => n.Brand_Id == brand.Id).Id;
                Navigazione[] nodes = db.Navigazioni.Where(n => n.RadiceNavigazione_Id == header).ToArray();
                // That single row gives three nodes under the brand's header, and only one of them
                // is a root.
                Assert.Equal(3, nodes.Length);
                Assert.Single(nodes, n => n.Parent_Id == null);
            }
        }

        #endregion

        #region Brand article steps (Alrozo, Belvenia CreateArticle...Table)

        /// <summary>A table of the given columns, one row per code: the code column holds the code, the others are empty.</summary>
        static DataTable Sheet(string codeColumn, string[] columns, params string[] codes)
        {
            // Every column is typed string, so the steps read text just as they would from a
            // sheet.
            var table = new DataTable();
            foreach (string column in columns)
                table.Columns.Add(column, typeof(string));
            foreach (string code in codes)
                table.Rows.Add(columns.Select(c => c == codeColumn ? code : "").ToArray<object>());
            return table;
        }

        static Articolo StoredArticle(Brand brand, string code)
        {
            // Saves an active article of type Articolo for the brand, with Modello equal to its
            // code. The steps then have a stored article to match or delete.
            var article = new Articolo { Id = Guid.NewGuid(), Codice = code, Modello = code, RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo, Status = Stato.Attivo };
            using (var db = new IQuoteContext())
            {
                db.Articoli.Add(article);
                db.SaveChanges();
            }
            return article;
        }

        [Fact]
        public void AlrozoArticleStepKeepsAnArticleWhoseSheetCodeHasTrailingSpaces()
        {
            Brand brand = FreshBrand("ALROZO");
            Articolo stored = StoredArticle(brand, "AL-1");
            // The sheet lists "AL-1" with two trailing spaces. The stored AL-1 must still be
            // matched and so must not be marked deleted.
            DataTable sheet = Sheet("Codice var", new[] { "Codice var", "Codice", "Larghezza var", "Dimensione", "Profondità var", "Altezza", "Altezza var", "kg var", "m3 var", "Immagine" }, "AL-1  ");
            // No pipeline runs here, so the exchange object the step fills is created by hand.
            var controller = new AlrozoDataExchangeController { de = new DataExchange.DataExchange(DataExchangeType.Article) };

            using (var db = new IQuoteContext())
                controller.CreateArticleTable(sheet, db, db.Brands.Single(b => b.Id == brand.Id), null);

            // The assertion passes whether AL-1 is missing from the list or present with any
            // status other than Cancellato.
            Assert.DoesNotContain(controller.de.Articolo.Lista, a => a.Id == stored.Id && a.Status == Stato.Cancellato);
        }

        [Fact]
        public void BelveniaArticleStepMarksAMissingArticleDeletedWithTheNextBrandVersion()
        {
            Brand brand = FreshBrand("BELVENIA");
            using (var db = new IQuoteContext())
            {
                // The brand starts at version 3, so this run's next version is 4.
                db.Brands.Single(b => b.Id == brand.Id).LastUpdateVersion = 3;
                db.SaveChanges();
            }
            Articolo stored = StoredArticle(brand, "BV-OLD");
            DataTable sheet = Sheet("Code", new[] { "Code", "Width (mm)", "Depth (mm)", "Height (mm)", "Weight (kg)", "Volume (m3)", "Gas Power kw", "Electric Power kw",
                "PackageWidth (mm)", "PackageDepth (mm)", "PackageHeight (mm)", "PackageWeight (kg)", "PackageVolume (m3)", "Link to image", "CADBlock", "RevitFamily" }, "BV-NEW");
            var controller = new BelveniaDataExchangeController { de = new DataExchange.DataExchange(DataExchangeType.Article) };

            using (var db = new IQuoteContext())
                Assert.Equal(0, controller.CreateArticleDataTable(sheet, db.Brands.Single(b => b.Id == brand.Id), db, null));

            Articolo deleted = controller.de.Articolo.Lista.Single(a => a.Id == stored.Id);
            Assert.Equal(Stato.Cancellato, deleted.Status);
            // The deletion travels with the version the new article of the same run gets.
            Assert.Equal(4, deleted.LastUpdateVersion);
            Assert.Equal(4, controller.de.Articolo.Lista.Single(a => a.Codice == "BV-NEW").LastUpdateVersion);
        }

        [Fact]
        public void SytavioArticleStepKeepsAnArticleWhoseListingCodeIsInLowerCase()
        {
            Brand brand = FreshBrand("SYTAVIO");
            Articolo stored = StoredArticle(brand, "SY-1");
            // The listing columns are the values of the static non-public fields of Campi, cast to
            // string, plus KEYMOD_KEY.
            var columns = typeof(SytavioDataExchangeController.Campi).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Select(f => (string)f.GetValue(null))
                .Concat(new[] { SytavioDataExchangeController.KEYMOD_KEY }).ToArray();
            // The listing gives the code in lower case, "sy-1", while its KEYMOD_KEY cell holds
            // "SY-1" as stored.
            DataTable listing = Sheet(SytavioDataExchangeController.Campi.ART_CODART, columns, "sy-1");
            listing.Rows[0][SytavioDataExchangeController.Campi.ART_STATUS] = "ATTIVO";
            listing.Rows[0][SytavioDataExchangeController.Campi.ART_LINEA] = "Forni";
            listing.Rows[0][SytavioDataExchangeController.KEYMOD_KEY] = "SY-1";
            // The supplier table has its two columns and no rows.
            DataTable suppliers = Sheet(SytavioDataExchangeController.KEYCOD_KEY, new[] { SytavioDataExchangeController.KEYCOD_KEY, SytavioDataExchangeController.Campi.ART_CODART });
            var controller = new SytavioDataExchangeController { de = new DataExchange.DataExchange(DataExchangeType.Article) };

            using (var db = new IQuoteContext())
                Assert.Equal(0, controller.ImportArticles2(listing, suppliers, db.Brands.Single(b => b.Id == brand.Id), db, null));

            Assert.DoesNotContain(controller.de.Articolo.Lista, a => a.Id == stored.Id && a.Status == Stato.Cancellato);
        }

        [Fact]
        public void SolderelArticleStepKeepsAStoredArticleTheCatalogueStillLists()
        {
            Brand brand = FreshBrand("SOLDEREL");
            // The stored SR-1 has an empty model and a photo file. The catalogue sheet lists both
            // SR-1 and SR-2.
            var stored = new Articolo { Id = Guid.NewGuid(), Codice = "SR-1", Modello = "", Filephoto = "SR-1.jpg", RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo, Status = Stato.Attivo };
            using (var db = new IQuoteContext())
            {
                db.Articoli.Add(stored);
                db.SaveChanges();
            }
            DataTable sheet = Sheet("Code", new[] { "Code", "Model", "Dimensions", "NetWeight", "ElectricPower", "PackagingDimensions" }, "SR-1", "SR-2");
            var controller = new SolderelDataExchangeController { de = new DataExchange.DataExchange(DataExchangeType.Article) };

            using (var db = new IQuoteContext())
                Assert.Equal(0, controller.CreateArticleDataTable(sheet, db.Brands.Single(b => b.Id == brand.Id), db, null));

            Assert.DoesNotContain(controller.de.Articolo.Lista, a => a.Id == stored.Id && a.Status == Stato.Cancellato);
        }

        [Fact]
        public void DiamondNavigationHangsEachFolderAndDrawingUnderItsOwnBranch()
        {
            Brand brand = FreshBrand("DIAMOND");
            // DM-1's drawing sits directly in the "1 Ovens" folder, and DM-2's drawing sits in its
            // Tops subfolder.
            Articolo oven = new Articolo { Id = Guid.NewGuid(), Codice = "DM-1", Modello = "DM-1", Filedwg = "DM-1.dwg", RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo, Status = Stato.Attivo };
            Articolo top = new Articolo { Id = Guid.NewGuid(), Codice = "DM-2", Modello = "DM-2", Filedwg = "DM-2.dwg", RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo, Status = Stato.Attivo };
            var controller = new DiamondDataExchangeController { de = new DataExchange.DataExchange(DataExchangeType.Navigation) };
            using (var db = new IQuoteContext())
            {
                db.Articoli.Add(oven);
                db.Articoli.Add(top);
                db.SaveChanges();
                Brand br = db.Brands.Single(b => b.Id == brand.Id);
                // The navigation is read from the CadBlocks folder tree under the context's
                // PrivateAttachmentPath, in the brand's LibraryFolder.
                string folder = Path.Combine(db.PrivateAttachmentPath, "CustomerData", br.LibraryFolder, "CadBlocks", "1 Ovens");
                Directory.CreateDirectory(Path.Combine(folder, "Tops"));
                File.WriteAllText(Path.Combine(folder, "DM-1.dwg"), "");
                File.WriteAllText(Path.Combine(folder, "Tops", "DM-2.dwg"), "");
                // No table is passed. The step builds the navigation from the folders and from the
                // drawing names of the stored articles.
                controller.CreateNavigationDataTable(null, db, br, null);
            }

            Navigazione ovens = controller.de.Navigazione.Lista.Single(n => n.Parent == null);
            Assert.NotNull(ovens.RadiceNavigazione);
            // The Tops folder becomes a node of type Sezione. It is the only section node with a
            // parent.
            Navigazione tops = controller.de.Navigazione.Lista.Single(n => n.Articolo.Type == TipoArticolo.Sezione && n.Parent != null);
            Assert.Same(ovens, tops.Parent);
            Assert.Same(ovens, controller.de.Navigazione.Lista.Single(n => n.Articolo.Id == oven.Id).Parent);
            Assert.Same(tops, controller.de.Navigazione.Lista.Single(n => n.Articolo.Id == top.Id).Parent);
        }

        [Fact]
        public void DiamondPriceListOfABrandWithoutOneIsWrittenOnce()
        {
            Brand brand = FreshBrand("DIAMOND");
            StoredArticle(brand, "DM-1");
            using (var db = new IQuoteContext())
            {
                // The brand already has a navigation header and a EUR currency before the price
                // list is written.
                db.NavigazioniTestate.Add(new NavigazioneTestata { Id = Guid.NewGuid(), Brand_Id = brand.Id });
                db.Valute.Add(new Valuta { Id = Guid.NewGuid(), Sigla = "EUR" });
                db.SaveChanges();
            }
            // The step writes under LibPath/Db, in the brand's folder and in .Export, so both
            // folders are created first.
            Directory.CreateDirectory(Path.Combine(IQuoteContext.LibPath, "Db", "DIAMOND"));
            Directory.CreateDirectory(Path.Combine(IQuoteContext.LibPath, "Db", ".Export"));
            var prices = new DataTable();
            prices.Columns.Add("Ref Diamond", typeof(string));
            prices.Columns.Add("Prezzo Catalogo", typeof(string));
            prices.Rows.Add("DM-1", "100");
            // Passed by ref; the step adds each file it writes to this list.
            var files = new System.Collections.Generic.List<string>();

            using (var db = new IQuoteContext())
                Assert.Equal(0, new DiamondDataExchangeController().CreatePriceListDataTable(prices, db, db.Brands.Single(b => b.Id == brand.Id), ref files));

            // One SELL PRICE LIST, in one file.
            Assert.Single(files);
        }

        #endregion

        #region QuaneTo (ImportAliDataController)

        [Fact]
        public void QuaneToAccessoryRowThatFailsIsReported()
        {
            Brand brand = FreshBrand("QUANETO");
            using (var db = new IQuoteContext())
            {
                db.Articoli.Add(new Articolo { Id = Guid.NewGuid(), Codice = "Q-1", RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo, Status = Stato.Attivo });
                db.SaveChanges();
            }
            // Q-1's accessories are named in a table that the workbook lacks.
            var data = new DataSet();
            // The single accessory row names its source as "MANCANTE\Forni". The DataSet holds no
            // table of that name.
            DataTable accessories = data.Tables.Add("ACCESSORI");
            accessories.Columns.Add("Accessori", typeof(string));
            accessories.Columns.Add("Codice", typeof(string));
            accessories.Rows.Add("MANCANTE\\Forni", "Q-1");
            // The exchange object carries the brand, because this step is called directly and not
            // through a pipeline.
            var controller = new velsaVex.DataExchange.QuaneTo.ImportAliDataController { de = new DataExchange.DataExchange(DataExchangeType.Article) { Brand = brand } };

            using (var db = new IQuoteContext())
                Assert.Equal(2, controller.CreateAccessoriesList(data, db));
        }

        #endregion
    }
}
