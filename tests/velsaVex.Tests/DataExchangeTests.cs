using System;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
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
    /// The data exchange jobs: the brand catalogue import (ImportData, started by name through the
    /// thread manager as the route does) and the connection types of a brand export.
    /// </summary>
    public class DataExchangeTests
    {
        static string T(int id) => ResourceStrings.StringTable.GetParameterName(id);

        static string SchemaScript([CallerFilePath] string here = "") =>
            Path.Combine(Path.GetDirectoryName(here), "..", "..", "001_velsaVex", "src", "velsaVex", "App_Data", "IQuoteSchema.sql");

        /// <summary>A new library folder (IQuoteContext.LibPath) and a new database in it.</summary>
        static string FreshLibrary(bool withDatabase)
        {
            string dir = Path.Combine(Path.GetTempPath(), "velsaVexDx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            IQuoteContext.LibPath = dir;
            if (withDatabase)
            {
                AppDomain.CurrentDomain.SetData("DataDirectory", dir);
                Database.SetInitializer<IQuoteContext>(null);
                IQuoteContext.CreateSchemaIfNew(SchemaScript());
            }
            return dir;
        }

        #region Brand catalogue import (GET api/DataExchange/ImportData/{BrandName})

        /// <summary>The article columns of the brand's price list sheet (ArticleImportController4).</summary>
        static readonly int[] ArticleColumns = { 6454, 22077, 15319, 1036760, 970244, 970255, 970266, 970279, 970292, 970357, 970382, 970407, 970434, 1036787, 1036810, 929386 };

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

        /// <summary>The supplier's workbook as the brand delivers it, in the brand's DataExchange folder.</summary>
        static void BrandWorkbook(string lib, string brand, int[] columns, params string[] codes)
        {
            string folder = Path.Combine(lib, "PrivateAttachments", "DataExchange", brand);
            Directory.CreateDirectory(folder);
            string[] header = columns.Select(T).ToArray();
            string[][] rows = codes.Select(c => columns.Select(col => col == 6454 ? c : col == 22077 ? "Fornitore" : col == 15319 ? "Modello " + c : col == 1036760 ? "1" : "10").ToArray()).ToArray();
            using (var doc = SpreadsheetDocument.Create(Path.Combine(folder, "Listino.xlsx"), SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                var sheets = wb.Workbook.AppendChild(new Sheets());
                AddSheet(wb, sheets, T(985874), header, rows);
                AddSheet(wb, sheets, "Articoli", header, rows);
                AddSheet(wb, sheets, "Sheet1", header, rows);
                wb.Workbook.Save();
            }
        }

        /// <summary>Starts the ImportData thread as the route does and waits until the thread manager reports it finished.</summary>
        static void RunImportData(string brandName)
        {
            var manager = new ThreadManagerController();
            var id = manager.StartBackgroundMethod(null, ThreadManagerController.ThreadInfo.ThreadMethods.ImportData.ToString(), new DataExchangeBaseController(), new object[] { brandName });
            Assert.NotEqual(Guid.Empty, id);
            for (int i = 0; i < 600; i++)
            {
                var info = manager.GetThread(id);
                if (info != null && info.Finito)
                {
                    Assert.Equal(100d, info.ProgressMain);
                    return;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("ImportData did not finish");
        }

        static Guid AddBrand(string name)
        {
            var id = Guid.NewGuid();
            using (var db = new IQuoteContext())
            {
                db.Brands.Add(new Brand { Id = id, Descrizione = name, LastUpdateVersion = 0 });
                db.SaveChanges();
            }
            return id;
        }

        [Fact(Skip = "Blocked: ImportData (DataExchangeBaseController.10) is not in the build: its dispatcher calls every brand pipeline, whose steps exist nowhere yet (README).")]
        public void ImportDataJobLoadsTheArticlesOfTheBrandWorkbook()
        {
            string lib = FreshLibrary(true);
            string brand = T(990922);
            Guid brandId = AddBrand(brand);
            BrandWorkbook(lib, brand, ArticleColumns, "ART-1", "ART-2");

            RunImportData(brand);

            using (var db = new IQuoteContext())
            {
                var codes = db.Articoli.Where(a => a.RifBrand_Id == brandId).Select(a => a.Codice).OrderBy(c => c).ToList();
                Assert.Equal(new[] { "ART-1", "ART-2" }, codes);
            }
        }

        [Fact(Skip = "Blocked: ImportData (DataExchangeBaseController.10) is not in the build: its dispatcher calls every brand pipeline, whose steps exist nowhere yet (README).")]
        public void ImportDataJobRefusesAWorkbookWithAMissingColumn()
        {
            string lib = FreshLibrary(true);
            string brand = T(990922);
            Guid brandId = AddBrand(brand);
            // The model column (15319) is left out.
            BrandWorkbook(lib, brand, ArticleColumns.Where(c => c != 15319).ToArray(), "ART-1");

            RunImportData(brand);

            using (var db = new IQuoteContext())
                Assert.Empty(db.Articoli.Where(a => a.RifBrand_Id == brandId).ToList());
        }

        #endregion

        #region Connection types of a brand export (TryImportConnectionTypes)

        /// <summary>Collects the connection types of the database into a new exchange, as the export does.</summary>
        static bool ExportConnectionTypes(out DataExchange.DataExchange exchange)
        {
            exchange = new DataExchange.DataExchange();
            var controller = new DataExchangeBaseController { de = exchange };
            using (var db = new IQuoteContext())
                return controller.TryImportConnectionTypes(db);
        }

        static Proprieta ConnectionTypeWithProperty(Guid? unitId)
        {
            using (var db = new IQuoteContext())
            {
                var type = new TipoAllacciamento { Id = Guid.NewGuid(), Codice = "TA" };
                var property = new Proprieta { Id = Guid.NewGuid(), InternalName = "Diametro", Um_Id = unitId };
                db.TipiAllacciamenti.Add(type);
                db.Proprieta.Add(property);
                db.ValoriAmmissibiliProprieta.Add(new ValoreAmmissibileProprieta { Id = Guid.NewGuid(), Proprieta = property });
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { Id = Guid.NewGuid(), TipoAllacciamento = type, Proprieta = property });
                db.SaveChanges();
                return property;
            }
        }

        [Fact]
        public void ConnectionTypeExportCarriesThePropertyWithItsUnitAndOptions()
        {
            FreshLibrary(true);
            var unit = new UnitaMisura { Id = Guid.NewGuid(), Sigla = "mm", RapportoUnita = 1 };
            using (var db = new IQuoteContext()) { db.UnitaMisura.Add(unit); db.SaveChanges(); }
            Proprieta property = ConnectionTypeWithProperty(unit.Id);

            Assert.True(ExportConnectionTypes(out var exchange));

            Assert.Equal(property.Id, exchange.Proprieta.Lista.Single().Id);
            Assert.Equal(unit.Id, exchange.UnitaMisura.Lista.Single().Id);
            Assert.Equal(property.Id, exchange.ValoreAmmissibileProprieta.Lista.Single().Proprieta_Id);
        }

        [Fact]
        public void ConnectionTypeExportCarriesASharedPropertyOnce()
        {
            FreshLibrary(true);
            Proprieta property = ConnectionTypeWithProperty(null);
            using (var db = new IQuoteContext())
            {
                var second = new TipoAllacciamento { Id = Guid.NewGuid(), Codice = "TB" };
                db.TipiAllacciamenti.Add(second);
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { Id = Guid.NewGuid(), TipoAllacciamento = second, Proprieta_Id = property.Id });
                db.SaveChanges();
            }

            Assert.True(ExportConnectionTypes(out var exchange));

            Assert.Equal(2, exchange.TipoAllacciamento.Lista.Count);
            Assert.Equal(2, exchange.ProprietaTipoAllacciamento.Lista.Count);
            Assert.Equal(property.Id, exchange.Proprieta.Lista.Single().Id);
        }

        #endregion
    }
}
