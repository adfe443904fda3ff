/*
 * Drives the brand catalogue pipelines end to end against a new database and library folder. It
 * covers the workbook library import, the ImportData background thread, the price list import and
 * its read-back by UpdateDbCore, the library file list, and the brand export from csv sheets. It
 * also covers an export missing its ImportPath setting, the import of a delivered library and the
 * iQuote navigation import. FreshDatabase must run first in each test, because it points the
 * static IQuoteContext.LibPath at the new folder; Dispatcher copies that path and the file paths
 * are built on it.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>
    /// The brand catalogue import: the ImportData thread's dispatch, the custom brand library
    /// import (ImportBrandExchange2) and the price list import (RunDataExchange, the ImportaListini
    /// route).
    /// </summary>
    public class DispatchTests
    {
        /// <summary>
        /// Returns the parameter name that the resource string table holds for the given id. Tests
        /// use it wherever the code under test reads a name from that table, so column and folder
        /// names match.
        /// </summary>
        static string T(int id) => ResourceStrings.StringTable.GetParameterName(id);

        /// <summary>A new library folder (IQuoteContext.LibPath, with its trailing separator) holding a new database.</summary>
        static string FreshDatabase()
        {
            // Fresh returns the folder without a trailing separator, so one is appended before it
            // becomes the static library path.
            string dir = TestDatabase.Fresh(true);
            IQuoteContext.LibPath = dir + Path.DirectorySeparatorChar;
            return dir;
        }

        /// <summary>
        /// Saves a brand whose description and label are both the given name, with
        /// LastUpdateVersion 0, and returns the detached entity. Tests reload it with a new context
        /// when they need its navigation properties.
        /// </summary>
        static Brand AddBrand(string name)
        {
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = name, Label = name, LastUpdateVersion = 0 };
            using (var db = new IQuoteContext())
            {
                db.Brands.Add(brand);
                db.SaveChanges();
            }
            return brand;
        }

        /// <summary>
        /// Selects article codes by the brand's description and sorts them, so assertions can
        /// compare against a fixed array whatever the insertion order.
        /// </summary>
        static List<string> BrandArticles(string brandName)
        {
            using (var db = new IQuoteContext())
                return db.Articoli.Where(a => a.RifBrand.Descrizione == brandName).Select(a => a.Codice).OrderBy(c => c).ToList();
        }

        /// <summary>A brand workbook: one sheet of articles under the columns ArticleImportController reads.</summary>
        static void Workbook(string file, params string[] codes)
        {
            // The order of this array sets each cell's position in every row; the header row
            // repeats it as is.
            string[] columns = { "codice_art", "modello", "larghezza", "profondita", "altezza", "peso", "potenzawatt", "larghezza_imballo",
                "profondita_imballo", "altezza_imballo", "peso_imballo", "filephoto", "DWG", "FileRfa", T(6454), T(4379) };
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var doc = SpreadsheetDocument.Create(file, SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                var sheets = wb.Workbook.AppendChild(new Sheets());
                var part = wb.AddNewPart<WorksheetPart>();
                var data = new SheetData();
                // The first row holds the headers. Each code then gives one row: the codice_art
                // and T(6454) columns hold the code, modello holds "Forno " plus the code and DWG
                // holds the code plus .dwg. The T(4379), filephoto and FileRfa columns stay empty
                // and every other column is 60. For A1: A1, Forno A1, nine cells of 60, "",
                // A1.dwg, "", A1, "".
                foreach (string[] values in new[] { columns }.Concat(codes.Select(c => columns.Select(col => col == "codice_art" || col == T(6454) ? c : col == "modello" ? "Forno " + c
                : col == "DWG" ? c + ".dwg" : col == T(4379) || col == "filephoto" || col == "FileRfa" ? "" : "60").ToArray())))
                {
                    var row = new Row();
                    foreach (string v in values)
                        row.Append(new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(v)) });
                    data.Append(row);
                }
                part.Worksheet = new Worksheet(data);
                // Registers the single sheet, Articoli, under its part's relationship id; without
                // this entry the workbook lists no sheets.
                sheets.Append(new Sheet { Id = wb.GetIdOfPart(part), SheetId = 1, Name = "Articoli" });
                wb.Workbook.Save();
            }
        }

        /// <summary>
        /// When the brand's library holds no workbook, ImportBrandExchange2 returns 2 and adds no
        /// articles.
        /// </summary>
        [Fact]
        public void BrandLibraryWithoutWorkbookImportsNothing()
        {
            FreshDatabase();
            Brand brand = AddBrand("VUOTO");
            using (var db = new IQuoteContext())
                Assert.Equal(2, new DataExchangeBaseController().ImportBrandExchange2(brand, db, null));
            Assert.Empty(BrandArticles("VUOTO"));
        }

        [Fact]
        public void ImportDataThreadSendsTheBrandToItsImporter()
        {
            string lib = FreshDatabase();
            // A brand of the first list of the dispatcher goes to ImportBrandExchange2, which reads
            // the workbook of its library.
            Brand brand = AddBrand(T(990889));
            string folder;
            using (var db = new IQuoteContext())
                folder = Path.Combine(db.PrivateAttachmentPath, "Libraries_Multibrand", brand.LibraryFolder);
            Workbook(Path.Combine(folder, "Listino.xlsx"), "A1");

            var manager = new ThreadManagerController();
            // Starts ImportData by the name of its enum member, with a new controller and the
            // brand's description as argument; the test requires a non-empty id back.
            Guid id = manager.StartBackgroundMethod(null, ThreadManagerController.ThreadInfo.ThreadMethods.ImportData.ToString(), new DataExchangeBaseController(), brand.Descrizione);
            Assert.NotEqual(Guid.Empty, id);
            // Polls every 100 ms for at most 600 rounds, about a minute, until the thread reports
            // Finito. A null thread keeps the loop waiting; on timeout the article assertion below
            // fails instead of the test hanging.
            for (int i = 0; i < 600 && manager.GetThread(id)?.Finito != true; i++)
                Thread.Sleep(100);

            Assert.Equal(new[] { "A1" }, BrandArticles(brand.Descrizione));
        }

        [Fact]
        public void PriceListImportWritesTheBrandListWhereTheDatabaseUpdateReadsIt()
        {
            string lib = FreshDatabase();
            Brand brand = AddBrand("FORNI");
            using (var db = new IQuoteContext())
            {
                // F100 exists under FORNI but X999 does not, so only F100's price is expected in
                // the list.
                db.Articoli.Add(new Articolo { Id = Guid.NewGuid(), Codice = "F100", RifBrand_Id = brand.Id });
                db.SaveChanges();
            }
            // The products file the brand delivers in its managed data: code and price.
            string delivered;
            using (var db = new IQuoteContext())
                delivered = Path.Combine(db.PrivateAttachmentPath, "ManagedData", "FORNI", T(998313), velsaVex.Properties.Resources.Images);
            Directory.CreateDirectory(Path.GetDirectoryName(delivered));
            // The header row holds two table-named columns separated by a tab, the second with a
            // trailing space. The F100 row has a trailing space after the code and a comma
            // decimal, 12,50, which must come out as 12.5.
            File.WriteAllLines(delivered, new[] { T(6454) + "\t" + T(975768) + " ", "F100 \t12,50", "X999\t1" });

            using (var db = new IQuoteContext())
                new DataExchangeBaseController().RunDataExchange(null, "FORNI", db);

            // The list file lies where UpdateDbCore reads it and holds the list and F100's price;
            // UpdateDbCore then writes through SqlConnection, which SQL Server alone serves.
            string file = Path.Combine(lib, "db", "FORNI", "FORNI_Images_0.Valvivo");
            Assert.True(File.Exists(file));
            var updater = new DataExchangeUpdateDb();
            // The call is expected to return false, yet the list and the price it read from the
            // file stay in updater.de for the next two checks.
            Assert.False(updater.UpdateDbCore(null, "FORNI_Images_0", "FORNI", false));
            Assert.Equal("Images", updater.de.Listino.Lista.Single().Descrizione);
            Assert.Equal(12.5, updater.de.PrezzoListino.Lista.Single().Prezzo);
        }

        [Fact]
        public void BrandFileListNamesEachLibraryFileOnceFromTheLibraryRoot()
        {
            string lib = FreshDatabase();
            AddBrand("FORNI");
            string file = Path.Combine("LIBRARY", "FORNI", "logo.png");
            Directory.CreateDirectory(Path.Combine(lib, "LIBRARY", "FORNI"));
            File.WriteAllText(Path.Combine(lib, file), "data");

            // The list is written as LISTA_FORNI.txt at the library root. Each line starts with
            // the file's path relative to that root and a | separator, and Single() fails if
            // logo.png is listed twice or any other line appears.
            new DataExchangeBaseController().GeneraFileListaFiles("FORNI");

            Assert.StartsWith(file + "|", File.ReadAllLines(Path.Combine(lib, "LISTA_FORNI.txt")).Single());
        }

        /// <summary>The dispatcher's state before it calls a pipeline: LibPath is the library.</summary>
        class Dispatcher : DataExchangeBaseController
        {
            /// <summary>
            /// Same as LibraryImporter in DataExchangeTests: LibPath is copied from the static
            /// library path at construction.
            /// </summary>
            internal Dispatcher() { LibPath = IQuoteContext.LibPath; }
        }

        [Fact]
        public void BrandExportLoadsTheArticlesOfItsLibrarySheetsAndReportsTheFailedStep()
        {
            string lib = FreshDatabase();
            Brand brand = AddBrand("FORNI");
            // The sheets in the brand's LIB folder, one file a sheet; MAIN lacks the column the
            // documents step (ImportaDocumenti) reads, so the run stops there.
            string folder = Path.Combine(lib, "LIB", "FORNI");
            Directory.CreateDirectory(folder);
            // ARTICLES.csv gives F100's sizes, weights and ratings in semicolon-separated columns,
            // enough for the article to be loaded before the documents step.
            File.WriteAllLines(Path.Combine(folder, "ARTICLES.csv"), new[] { "ITM_CODE;Width;Depth;Height;PckWidth;PckDepth;PckHeight;ItemWG;PckWG;Elek_rating;GasKW;SteamKW;F2;Filename", "F100;60;60;80;70;70;90;30;35;2;0;0;;" });
            File.WriteAllLines(Path.Combine(folder, "MAIN.csv"), new[] { "ITM_CODE;F2", "F100;FORNI" });

            int ret;
            using (var db = new IQuoteContext())
                ret = new Dispatcher().ExportBrandData(db.Brands.Single(b => b.Id == brand.Id), db, null);

            Assert.Equal(new[] { "F100" }, BrandArticles("FORNI"));
            // The article stays loaded although the run stops at the documents step, which returns
            // status 2.
            Assert.Equal(2, ret);
        }

        [Fact]
        public void JalrotroExportWithoutItsImportPathSettingReportsTheFailure()
        {
            string lib = FreshDatabase();
            Brand brand = AddBrand("JALROTRO");
            // The brand's LP_2_ csv lies in its DataExchange folder, but the server lacks the
            // ImportPath setting the pipeline needs.
            string folder = Path.Combine(lib, "DataExchange", "JALROTRO");
            Directory.CreateDirectory(folder);
            // The csv is named LP_2_ plus the brand and holds one article, J-1, which must not be
            // imported.
            File.WriteAllLines(Path.Combine(folder, "LP_2_JALROTRO.csv"), new[] { "COD_ARTICOLO;DESCA1", "J-1;Forno J-1" });

            int result;
            using (var db = new IQuoteContext())
                result = new Dispatcher().ExportBrandFiles(db.Brands.Include(b => b.Parent).Single(b => b.Id == brand.Id), db, Guid.NewGuid());

            Assert.Equal(2, result);
            Assert.Empty(BrandArticles("JALROTRO"));
        }

        /// <summary>
        /// The delivered LibrarySqlite.dbsqlite is a workbook built by Workbook despite its
        /// extension. ImportBrandData2 must not return 2 and must add article F-1 to the brand.
        /// </summary>
        [Fact]
        public void BrandLibraryImportFindsTheDeliveredLibraryFile()
        {
            FreshDatabase();
            Brand brand = AddBrand("FORNI");
            string delivered;
            using (var db = new IQuoteContext())
                delivered = Path.Combine(db.PrivateAttachmentPath, "DataExchange", "FORNI");
            Workbook(Path.Combine(delivered, "LibrarySqlite.dbsqlite"), "F-1");
            // The folder named by T(986181) and the brand under PrivateAttachmentPath is created
            // before the import runs.
            using (var db = new IQuoteContext())
                Directory.CreateDirectory(Path.Combine(db.PrivateAttachmentPath, T(986181), "FORNI"));

            int result;
            using (var db = new IQuoteContext())
                result = new Dispatcher().ImportBrandData2(db.Brands.Include(b => b.Parent).Single(b => b.Id == brand.Id), db, Guid.NewGuid());

            Assert.NotEqual(2, result);
            using (var db = new IQuoteContext())
                Assert.Equal(new[] { "F-1" }, db.Articoli.Where(a => a.RifBrand_Id == brand.Id).Select(a => a.Codice).ToArray());
        }

        /// <summary>
        /// Section N1 names N9 as its next section, which the sheet lacks. ImportNavigation must
        /// return nonzero and leave both the navigation and article lists of its exchange empty.
        /// </summary>
        [Fact]
        public void IQuoteFileNavigationWithAMissingNextLeavesTheRowOutOfTheExchange()
        {
            FreshDatabase();
            Brand brand = AddBrand("FORNI");
            // The navigation sheet of an iQuote file: section N1 names a next section that the sheet lacks.
            var sheet = new System.Data.DataTable();
            foreach (string column in new[] { "Navigation code", "Parent Navigation", "Next Navigation", "Item code" })
                sheet.Columns.Add(column, typeof(string));
            // Order is the only int column; the row gives N1 no parent and no item code.
            sheet.Columns.Add("Order", typeof(int));
            sheet.Rows.Add("N1", null, "N9", null, 1);
            // The importer fills its de field, a Navigation exchange bound to the brand, which the
            // assertions then read.
            var importer = new velsaVex.DataExchange.iQuoteFile.ImportFromiQuoteFile { de = new velsaVex.DataExchange.DataExchange(DataExchangeType.Navigation) { Brand = brand } };

            using (var db = new IQuoteContext())
                Assert.NotEqual(0, importer.ImportNavigation(sheet, brand, db, null));

            Assert.Empty(importer.de.Navigazione.Lista);
            Assert.Empty(importer.de.Articolo.Lista);
        }
    }
}
