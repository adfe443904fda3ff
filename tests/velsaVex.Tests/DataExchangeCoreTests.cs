/*
 * Exercises the data exchange code against a fresh test database per fact: spreadsheet import of a
 * brand's articles, building a brand's exchange, a database update from an exchange archive, and
 * the live update threads. Each test calls TestDatabase.Fresh, seeds rows through its own
 * IQuoteContext, and disposes it before the code under test opens another. It then checks the
 * returned code and the lists the code filled. Thread tests go through RunThread, which starts a
 * named background method and polls the thread manager, so results are read only once the thread
 * is flagged finished. Spreadsheets are built with the OpenXML SDK and read back through
 * ReadExcelFiles, so the importer receives the same table a route would pass it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.DataExchange.iQuoteFile;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>
    /// The data exchange core: the iQuote file import, the database update from an exchange file
    /// and the live update threads, which ask the group's central server (its stand-in refuses).
    /// </summary>
    public class DataExchangeCoreTests
    {
        /// <summary>
        /// Resolves a parameter name from the resource string table by its numeric id, so sheet
        /// names and file extensions here match whatever the production code looks up with the same
        /// id.
        /// </summary>
        static string T(int id) => ResourceStrings.StringTable.GetParameterName(id);

        static Brand AddBrand(string name)
        {
            // Name fills both description and label; LastUpdateVersion 3 is the value the first
            // import test expects on every imported article.
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = name, Label = name, LastUpdateVersion = 3 };
            using (var db = new IQuoteContext())
            {
                db.Brands.Add(brand);
                // Saving and disposing before returning commits the row, so the separate contexts
                // opened later by the code under test can see it.
                db.SaveChanges();
            }
            return brand;
        }

        /// <summary>Starts a thread by its name as the routes do and waits until the thread manager reports it finished.</summary>
        static object RunThread(ThreadManagerController.ThreadInfo.ThreadMethods method, DataExchangeBaseController owner, params object[] parameters)
        {
            var manager = new ThreadManagerController();
            // The method is passed as its enum name string rather than a delegate, so a misspelt
            // or unknown name surfaces through the returned id.
            Guid id = manager.StartBackgroundMethod(null, method.ToString(), owner, parameters);
            // An empty Guid means the manager did not start the thread, and the test fails here
            // instead of polling for nothing.
            Assert.NotEqual(Guid.Empty, id);
            // Polls at most 600 times, 100 ms apart, about 60 seconds in all; a null info is
            // treated like an unfinished thread and polled again.
            for (int i = 0; i < 600; i++)
            {
                var info = manager.GetThread(id);
                if (info != null && info.Finito)
                    return info.Result;
                Thread.Sleep(100);
            }
            // Reached only when Finito never became true within the polling window.
            throw new TimeoutException(method + " did not finish");
        }

        #region iQuote file import (ImportFromiQuoteFile, behind CheckNostroFileLayout / CheckFileEmergenza2)

        /// <summary>The columns of the articles sheet, as the export titles them.</summary>
        static readonly string[] ArticleColumns =
        {
            ImportFromiQuoteFile.CodeHeader, ImportFromiQuoteFile.ModelHeader, ImportFromiQuoteFile.PncCodeHeader, ImportFromiQuoteFile.WeightHeader,
            ImportFromiQuoteFile.WidthHeader, ImportFromiQuoteFile.HeightHeader, ImportFromiQuoteFile.DepthHeader, ImportFromiQuoteFile.GasPowerHeader,
            ImportFromiQuoteFile.ElectricPowerHeader, ImportFromiQuoteFile.SteamPowerHeader, ImportFromiQuoteFile.RefrigerantPowerHeader,
            ImportFromiQuoteFile.PackageWeightHeader, ImportFromiQuoteFile.PackageWidthHeader, ImportFromiQuoteFile.PackageHeightHeader,
            ImportFromiQuoteFile.PackageDepthHeader, ImportFromiQuoteFile.PackageVolumeHeader, ImportFromiQuoteFile.SupplierHeader,
            ImportFromiQuoteFile.PhotoHeader, ImportFromiQuoteFile.DwgHeader, ImportFromiQuoteFile.RfaHeader, ImportFromiQuoteFile.ItemSubtypeHeader,
        };

        /// <summary>
        /// Gives one cell per column for an article code. For "F-1" the model is "Forno F-1", the
        /// PNC is "PNC-F-1" and the photo is "F-1.png". DWG and RFA are empty, the subtype is "1",
        /// and every other column is "60". The electric power cell "3,5/7,2" holds two
        /// comma-decimal values, and the first import test expects 7.2, the second of them, on
        /// KwElettrico.
        /// </summary>
        static string Value(string column, string code) =>
            column == ImportFromiQuoteFile.CodeHeader ? code
            : column == ImportFromiQuoteFile.ModelHeader ? "Forno " + code
            : column == ImportFromiQuoteFile.PncCodeHeader ? "PNC-" + code
            : column == ImportFromiQuoteFile.SupplierHeader ? "Fornitore"
            : column == ImportFromiQuoteFile.PhotoHeader ? code + ".png"
            : column == ImportFromiQuoteFile.DwgHeader || column == ImportFromiQuoteFile.RfaHeader ? ""
            : column == ImportFromiQuoteFile.ElectricPowerHeader ? "3,5/7,2"
            : column == ImportFromiQuoteFile.ItemSubtypeHeader ? "1"
            : "60";

        /// <summary>An iQuote file with its articles sheet, read back as the routes read it.</summary>
        static System.Data.DataTable ArticlesSheet(string dir, string[] columns, params string[] codes)
        {
            // The workbook is always named Brand.xlsx in the given folder, so building a second
            // sheet in the same test would overwrite the first.
            string file = Path.Combine(dir, "Brand.xlsx");
            using (var doc = SpreadsheetDocument.Create(file, SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                var sheets = wb.Workbook.AppendChild(new Sheets());
                var part = wb.AddNewPart<WorksheetPart>();
                var data = new SheetData();
                // The first row is the column titles and then one row per code, with cells from
                // Value in column order; leaving a title out of columns drops it from the header
                // and every data row alike.
                foreach (string[] values in new[] { columns }.Concat(codes.Select(c => columns.Select(col => Value(col, c)).ToArray())))
                {
                    var row = new Row();
                    foreach (string v in values)
                        row.Append(new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(v)) });
                    data.Append(row);
                }
                part.Worksheet = new Worksheet(data);
                // The sheet takes the resource name that the lookup below uses; under any other
                // name Tables[...] would find no table.
                sheets.Append(new Sheet { Id = wb.GetIdOfPart(part), SheetId = 1, Name = T(985928) });
                wb.Workbook.Save();
            }
            return new ReadExcelFiles().ReadSpreadsheet(file, false).Tables[T(985928)];
        }

        /// <summary>
        /// The importer writes what it reads into the lists of its DataExchange, bound to the
        /// brand, and the tests inspect those lists rather than the database.
        /// </summary>
        static ImportFromiQuoteFile Importer(Brand brand) =>
            new ImportFromiQuoteFile { de = new velsaVex.DataExchange.DataExchange(DataExchangeType.Article) { Brand = brand } };

        [Fact]
        public void IQuoteFileImportTakesTheArticlesOfTheSheet()
        {
            // Fresh returns the working folder, which here receives the generated workbook.
            string dir = TestDatabase.Fresh(true);
            Brand brand = AddBrand("FORNI");
            var importer = Importer(brand);

            int result;
            using (var db = new IQuoteContext())
                result = importer.ImportBrandArticles(ArticlesSheet(dir, ArticleColumns, "F-1", "F-2"), db, null);

            // 0 is the success code; the test without the weight column gets 2 instead.
            Assert.Equal(0, result);
            var articles = importer.de.Articolo.Lista.OrderBy(a => a.Codice).ToList();
            Assert.Equal(new[] { "F-1", "F-2" }, articles.Select(a => a.Codice));
            Assert.Equal(60d, articles[0].Larghezza);
            Assert.Equal(7.2d, articles[0].KwElettrico);
            Assert.Equal("PNC-F-1", articles[0].CodPnc);
            Assert.Equal("F-1.png", articles[0].Filephoto);
            // Copied from the brand's LastUpdateVersion of 3 set in AddBrand.
            Assert.Equal(3, articles[0].LastUpdateVersion);
            // Both rows name the same supplier, so Single checks that one supplier record is
            // shared rather than one made per row.
            var supplier = importer.de.Anagrafica.Lista.Single();
            Assert.Equal("Fornitore", supplier.Ragionesociale);
            Assert.All(articles, a => Assert.Equal(supplier.Id, a.RifFornitore_Id));
        }

        [Fact]
        public void IQuoteFileWithoutTheWeightColumnImportsNoArticle()
        {
            string dir = TestDatabase.Fresh(true);
            Brand brand = AddBrand("FORNI");
            var importer = Importer(brand);

            int result;
            using (var db = new IQuoteContext())
                result = importer.ImportBrandArticles(ArticlesSheet(dir, ArticleColumns.Where(c => c != ImportFromiQuoteFile.WeightHeader).ToArray(), "F-1"), db, null);

            // The importer rejects the sheet layout with code 2 and fills no article at all.
            Assert.Equal(2, result);
            Assert.Empty(importer.de.Articolo.Lista);
        }

        [Fact]
        public void IQuoteFileImportKeepsAStoredArticleWhoseSheetCodeHasTrailingSpaces()
        {
            string dir = TestDatabase.Fresh(true);
            Brand brand = AddBrand("FORNI");
            // An active article already stored under the plain code "F-1" for the same brand.
            var stored = new Articolo { Id = Guid.NewGuid(), Codice = "F-1", Modello = "Forno F-1", RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo, Status = Stato.Attivo };
            using (var db = new IQuoteContext())
            {
                db.Articoli.Add(stored);
                db.SaveChanges();
            }
            var importer = Importer(brand);

            using (var db = new IQuoteContext())
                Assert.Equal(0, importer.ImportBrandArticles(ArticlesSheet(dir, ArticleColumns, "F-1  "), db, null));

            // Passes only if no entry with the stored article's Id ends up marked Cancellato, so
            // the stored article must not be treated as missing from the sheet because of the
            // spaces.
            Assert.DoesNotContain(importer.de.Articolo.Lista, a => a.Id == stored.Id && a.Status == Stato.Cancellato);
        }

        [Fact]
        public void EmergencyQuotationFileWithASecondSheetIsRead()
        {
            string dir = TestDatabase.Fresh(true);
            Brand brand = AddBrand("APO HOME");
            // The emergency file is placed in the brand's library folder under
            // Configuratore/Setup/Brand, where the check is expected to find it.
            string folder = Path.Combine(dir, "Configuratore", "Setup", "Brand", brand.LibraryFolder);
            Directory.CreateDirectory(folder);
            // The quotations sheet (no rows) and a second, empty sheet.
            using (var doc = SpreadsheetDocument.Create(Path.Combine(folder, "EmergenzaQuotazionisituazionesoap.xlsx"), SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                var sheets = wb.Workbook.AppendChild(new Sheets());
                uint n = 0;
                // The first sheet gets three header titles and no data rows; the second gets a
                // single row with no cells.
                foreach (string[] header in new[] { new[] { "ComboBoxValue1", "ComboBoxValue3", "ParseResultNameImageColumn" }, new string[0] })
                {
                    var part = wb.AddNewPart<WorksheetPart>();
                    var row = new Row();
                    foreach (string v in header)
                        row.Append(new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(v)) });
                    part.Worksheet = new Worksheet(new SheetData(row));
                    n++;
                    // SheetId and name count up from 1, giving Foglio1 and Foglio2.
                    sheets.Append(new Sheet { Id = wb.GetIdOfPart(part), SheetId = n, Name = "Foglio" + n });
                }
                wb.Workbook.Save();
            }

            // Success code 0 is expected even though an extra empty sheet follows the quotations
            // sheet.
            Assert.Equal(0, new DataExchangeBaseController().CheckFileEmergenzaAPO());
        }

        #endregion

        #region Exchange of a brand (BuildExchange, behind the brand export to Excel)

        [Fact]
        public void ExchangeOfABrandWithoutNavigationHoldsItsArticles()
        {
            TestDatabase.Fresh(true);
            Brand brand = AddBrand("FORNI");
            using (var db = new IQuoteContext())
            {
                // An article with no navigation rows, so the exchange has nothing to put in
                // Navigazione.
                db.Articoli.Add(new Articolo { Id = Guid.NewGuid(), Codice = "F-1", RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo, Status = Stato.Attivo });
                db.SaveChanges();
            }

            velsaVex.DataExchange.DataExchange exchange;
            using (var db = new IQuoteContext())
                exchange = new DataExchangeBaseController().BuildExchange("FORNI", db);

            Assert.NotNull(exchange);
            Assert.Equal("F-1", exchange.Articolo.Lista.Single().Codice);
            Assert.Empty(exchange.Navigazione.Lista);
        }

        #endregion

        #region Database update from an exchange file (UpdateDbCore, the step of the price list import)

        [Fact]
        public void DatabaseUpdateReadsThePriceListFileOfTheBrandUpToTheSqlServerWrite()
        {
            TestDatabase.Fresh(true);
            Brand brand = AddBrand("FORNI");
            // Linked to the brand through RifIdBrand_Id.
            var listino = new Listino { Id = Guid.NewGuid(), Descrizione = "LISTINO 2024", RifIdBrand_Id = brand.Id };
            var exchange = new velsaVex.DataExchange.DataExchange(DataExchangeType.PriceList) { Brand = brand };
            exchange.Listino.Lista.Add(listino);
            var updater = new DataExchangeUpdateDb();
            // The expected file path comes from the same exchange name later given to
            // UpdateDbCore, so both point to the same file.
            string file = updater.BuildFilePath("FORNI_Listini_2_3", "Valvivo", brand.Descrizione, "");
            // WriteXml writes into this folder, which does not exist yet in a fresh test tree.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // One archive holding the whole exchange: its entry carries the exchange extension (token 926566).
            exchange.WriteXml(Path.Combine(Path.GetDirectoryName(file), "FORNI" + T(926566)), false, "", Path.DirectorySeparatorChar + Path.GetFileName(file), listino.Descrizione, brand.Descrizione, brand.Id);

            // Same exchange name and brand description as the path above, so the updater looks for
            // the archive just written.
            bool done = updater.UpdateDbCore(null, "FORNI_Listini_2_3", brand.Descrizione, true);

            // The file is found under the brand and read; the price list is then written through
            // SqlConnection (iQuoteConnectionString), which SQL Server alone can serve.
            Assert.Equal(DataExchangeType.PriceList, updater.de.Type);
            Assert.Equal(listino.Id, updater.de.Listino.Lista.Single().Id);
            // False here means the run got past reading the file and stopped at the database
            // write, as the type and list assertions above show.
            Assert.False(done);
            // The archive is still in place after the failed update.
            Assert.True(File.Exists(file));
        }

        #endregion

        #region Live update threads (GetInformazioniAggiornamentoNew, EseguiAggiornamentoDiretto)

        /// <summary>The group account this installation checks its updates with (no password).</summary>
        static void GroupAccount()
        {
            using (var db = new IQuoteContext())
            {
                // The check preference holds the account text in the form name;password, here with
                // nothing after the semicolon.
                db.PreferenzeUtenti.Add(new PreferenzeUtente { Id = Guid.NewGuid(), Chiave = IQuoteContext.PreferenzeCheck, Valore = "gruppo;" });
                db.SaveChanges();
            }
        }

        [Fact]
        public void UpdateInformationThreadEndsWithNoFilesWhenTheCentralServerRefuses()
        {
            TestDatabase.Fresh(true);
            GroupAccount();

            // The server URL is a loopback port; the thread must end with a result rather than
            // throw when no answer comes.
            object result = RunThread(ThreadManagerController.ThreadInfo.ThreadMethods.CaricaInformazioniAggiornamento, new DataExchangeLiveUpdateController(),
                "it-IT", "http://127.0.0.1:8099/", null, "1.0.0.0");

            // Refusal yields an empty file list, not null or an exception.
            Assert.Empty(Assert.IsType<List<FileAggiornamento>>(result));
        }

        [Fact]
        public void LightUpdateInformationThreadListsTheSetupsOfTheStandardRevision()
        {
            string dir = TestDatabase.Fresh(true);
            using (var db = new IQuoteContext())
            {
                // The revision stored here names the Updates subfolder created below, which is
                // where the light listing reads its setups.
                db.PreferenzeUtenti.Add(new PreferenzeUtente { Id = Guid.NewGuid(), Chiave = "LatestStandardRevisionIdentifier", Valore = "2.0.0.1" });
                db.SaveChanges();
            }
            Directory.CreateDirectory(Path.Combine(dir, "Updates", "2.0.0.1"));
            // An empty file is enough, since only its name is checked.
            File.WriteAllText(Path.Combine(dir, "Updates", "2.0.0.1", "exeiQuoteCADSetup2024x64.msi"), "");

            object result = RunThread(ThreadManagerController.ThreadInfo.ThreadMethods.ScaricaInfoAggiornamentiNewLight, new DataExchangeLiveUpdateController(),
                "it-IT", new LoginUser { LogName = "mario" }, "");

            var file = Assert.IsType<List<FileAggiornamento>>(result).Single();
            // Listed without the .msi extension and classed as CAD software.
            Assert.Equal("exeiQuoteCADSetup2024x64", file.NomeFile);
            Assert.Equal(TipoFileAggiornamento.SoftwareCAD, file.Tipo);
        }

        [Fact]
        public void AutomaticUpdateEndsWellWhenThereIsNothingToUpdate()
        {
            TestDatabase.Fresh(true);
            using (var db = new IQuoteContext())
            {
                var user = new LoginUser { LogName = "u1" };
                // Permission for user u1 with updates disabled and access not granted.
                db.PermessiUtenti.Add(new PermessoUtente { Permesso = new Permesso { Codice = "LU", DisabilitaAggiornamenti = true }, Utente = user, AccessoConsentito = false });
                db.SaveChanges();
            }

            object result = RunThread(ThreadManagerController.ThreadInfo.ThreadMethods.AvviaAggiornamentoAutomatico, new DataExchangeLiveUpdateController(), "u1");

            // True means the automatic update ended normally with nothing done.
            Assert.Equal(true, result);
        }

        [Fact]
        public void DirectUpdateThreadReportsFailureWhenTheCentralServerRefuses()
        {
            TestDatabase.Fresh(true);
            GroupAccount();
            var package = new FileAggiornamento { NomeFile = "velsaVex.exe", Versione = "2.0.0.1", Tipo = TipoFileAggiornamento.SoftwareClient };

            object result = RunThread(ThreadManagerController.ThreadInfo.ThreadMethods.InternalEseguiAggiornamentoDiretto, new DataExchangeLiveUpdateController(), package);

            Assert.Equal(false, result);
            // No package file was left in the version folder under LibPath after the failure.
            Assert.False(File.Exists(Path.Combine(IQuoteContext.LibPath, "Updates", "2.0.0.1", "velsaVex.exe")));
        }

        #endregion
    }
}
