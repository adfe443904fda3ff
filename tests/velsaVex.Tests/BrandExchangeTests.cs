/*
 * Tests that a seeded brand exported through BrandController lands in a workbook that
 * ReadExcelFiles reads back sheet by sheet, that an unknown brand writes no file, and that a
 * custom brand zip is imported by a background thread started through ThreadManagerController.
 * Every test first points the static IQuoteContext.LibPath at a new database folder, so that setup
 * must come before any context is opened or controller is called. Export tests also write a
 * header-only template under the tenant's private attachment path. Import tests build a workbook,
 * zip it into the library's Temp folder, then poll the thread until it reports finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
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
    /// The brand export to Excel (BrandController.ExportBrandToExcel through BuildExchange) and the
    /// custom brand import thread (BrandController.ImportCustomBrandInternal).
    /// </summary>
    public class BrandExchangeTests
    {
        /// <summary>A new library folder (IQuoteContext.LibPath, with its trailing separator) holding a new database.</summary>
        static string FreshDatabase()
        {
            string dir = TestDatabase.Fresh(true);
            // LibPath is static, so every later IQuoteContext and controller call in the test
            // reads this folder; it must be assigned before anything opens a context.
            IQuoteContext.LibPath = dir + Path.DirectorySeparatorChar;
            return dir;
        }

        /// <summary>The sheets (and their header rows) the export fills.</summary>
        static readonly Dictionary<string, string[]> Sheets = new Dictionary<string, string[]>
        {
            ["Articoli"] = new[] { "Codice", "Modello", "CodPnc", "Larghezza", "Profondita", "Altezza", "Peso", "LarghezzaImballo", "ProfonditaImballo",
                "AltezzaImballo", "PesoImballo", "Volume", "VolumeImballo", "KwGas", "KwElettrico", "KwRefrigerante", "KwVapore", "Foto", "File2D",
                "File3D", "FileDatasheet", "ArticoloTipo", "IdBrand", "Status", "ArticoloSostituito" },
            ["ArticoliDescrizioni"] = new[] { "Codice", "DescrizBreve", "DescrizCompleta", "FileDescrAggiuntiva", "DescrizLingua" },
            ["Blocchi"] = new[] { "Codice", "FileDWG", "FileRFA", "FileDatasheet" },
            ["ArticoliLegamiAccessori"] = new[] { "Codice", "Accessorio", "Quantita", "DeltaX", "DeltaY", "DeltaZ", "Rotazione", "Base", "TipoAccessorio" },
            ["ArticoliAllacciamenti"] = new[] { "IdSupplier", "Allacciamento.IdSupplier", "Action", "Class", "FrameColor", "Health", "MaxArticlesNumber",
                "MaxQuantity", "MinArticlesNumber", "Note", "Rif_Listino", "Rif_Lordo", "Rif_Netto", "Type", "WireColor" },
            ["Navigazione"] = new[] { "Brand.IdSupplier", "DescrizBreve", "RifLanguage.DescrizioneBreve" },
            ["NavigazioneAnteprime"] = new[] { "Brand.IdSupplier", "Parent", "Articolo" },
            ["Listini"] = new[] { "Descrizione", "TipoListino", "DataValidita", "Valuta", "Class" },
            ["PrezziListini"] = new[] { "ListinoDescrizione", "Articolo", "Prezzo" },
        };

        /// <summary>The tenant's template workbook the export copies: each sheet holds its header row.</summary>
        static void Template(string file)
        {
            // SpreadsheetDocument.Create needs the folder to exist already; CreateDirectory does
            // nothing when it is already there.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var doc = SpreadsheetDocument.Create(file, SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                var sheets = wb.Workbook.AppendChild(new Sheets());
                // SheetId must be unique within the workbook, so it counts up from 1 and the nine
                // entries of Sheets get ids 1 to 9.
                uint id = 1;
                foreach (var sheet in Sheets)
                {
                    var part = wb.AddNewPart<WorksheetPart>();
                    // Inline strings keep each header text inside its own cell, so no
                    // shared-string table is needed and this one row is the whole sheet.
                    var row = new Row();
                    foreach (string header in sheet.Value)
                        row.Append(new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(header)) });
                    part.Worksheet = new Worksheet(new SheetData(row));
                    // The sheet name is what the tests later use to look up the DataSet table,
                    // such as workbook.Tables["Articoli"].
                    sheets.Append(new Sheet { Id = wb.GetIdOfPart(part), SheetId = id++, Name = sheet.Key });
                }
                wb.Workbook.Save();
            }
        }

        /// <summary>
        /// Brand FORNI: section "Cottura" holding F100 then F200 in its navigation, Italian
        /// descriptions, list "Vendita" in EUR pricing both.
        /// </summary>
        static void ForniBrand()
        {
            using (var db = new IQuoteContext())
            {
                var brand = new Brand { Descrizione = "FORNI", Label = "Forni", LastUpdateVersion = 0 };
                var it = new Lingua { Descrizione = "Italiano", DescrizioneBreve = "it" };
                // Articles are never added to a set directly: adding the description that
                // references one also brings in the article, the brand and the language.
                Articolo Articolo(string codice, TipoArticolo tipo, string descrizione)
                {
                    var a = new Articolo { Codice = codice, Modello = "M-" + codice, Type = tipo, RifBrand = brand, Status = Stato.Revisionato };
                    db.ArticoliDescrizione.Add(new ArticoloDescrizione { RifArticolo = a, RifLanguage = it, DescrizBreve = descrizione });
                    return a;
                }
                var sezione = Articolo("SEZ1", TipoArticolo.Sezione, "Cottura");
                var f100 = Articolo("F100", TipoArticolo.Articolo, "Forno 100");
                var f200 = Articolo("F200", TipoArticolo.Articolo, "Forno 200");
                // One tree for the brand; the section node is its root (no Parent) and both
                // articles hang under it.
                var albero = new NavigazioneTestata { Brand = brand };
                var radice = new Navigazione { RadiceNavigazione = albero, Articolo = sezione };
                var n200 = new Navigazione { RadiceNavigazione = albero, Articolo = f200, Parent = radice };
                db.Navigazioni.Add(radice);
                // F200's node is built first so that F100's node can link to it through Next.
                db.Navigazioni.Add(new Navigazione { RadiceNavigazione = albero, Articolo = f100, Parent = radice, Next = n200 });
                db.Navigazioni.Add(n200);
                // The currency is created inline with the list, and TipoListino.Ufficiale is later
                // read back as the text "Ufficiale".
                var listino = new Listino { Descrizione = "Vendita", RifIdBrand = brand, TipoListino = TipoListino.Ufficiale, Valuta = new Valuta { Sigla = "EUR", Descrizione = "Euro" } };
                db.PrezziListini.Add(new PrezzoListino { Listino = listino, Articolo = f100, Prezzo = 100 });
                db.PrezziListini.Add(new PrezzoListino { Listino = listino, Articolo = f200, Prezzo = 200 });
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Each cell is turned into text with ToString, so an empty cell read as DBNull comes back
        /// as an empty string.
        /// </summary>
        static string[] Column(DataTable table, string column) => table.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();

        [Fact]
        public void BrandExportedToExcelIsReadBackFromItsWorkbook()
        {
            string lib = FreshDatabase();
            ForniBrand();
            // The export folder is created before the export, and the test then looks for the
            // produced file only here.
            string exports = Path.Combine(lib, Constants.DownloadDirectories.ExcelExports);
            Directory.CreateDirectory(exports);
            using (var db = new IQuoteContext())
                Template(Path.Combine(db.PrivateAttachmentPath, Constants.TenantParameterPaths.ExportsPath, Constants.TenantParameterPaths.TemplateBrandToExcel));

            new BrandController().ExportBrandToExcel("FORNI");

            // Single fails on zero files and on more than one, so this also checks that exactly
            // one workbook was written; the pattern accepts any suffix after the brand name.
            string file = Directory.GetFiles(exports, "FORNI_*.xlsx").Single();
            DataSet workbook = new ReadExcelFiles().ReadSpreadsheet(file);
            // Sorted before comparing because the order of rows in the sheet is not part of what
            // is checked.
            Assert.Equal(new[] { "F100", "F200" }, Column(workbook.Tables["Articoli"], "Codice").OrderBy(c => c));
            Assert.Equal(new[] { "Forno 100", "Forno 200" }, Column(workbook.Tables["ArticoliDescrizioni"], "DescrizBreve").OrderBy(c => c));
            // The navigation numbers its nodes in visit order: the section, then its two articles.
            Assert.Equal(new[] { "1|Cottura" }, workbook.Tables["Navigazione"].Rows.Cast<DataRow>().Select(r => r["Brand.IdSupplier"] + "|" + r["DescrizBreve"]));
            // Sorted as strings, "1||" is the section itself with empty Parent and Articolo, then
            // "2|1|F100" and "3|1|F200" are the two articles whose Parent is node 1.
            Assert.Equal(new[] { "1||", "2|1|F100", "3|1|F200" }, workbook.Tables["NavigazioneAnteprime"].Rows.Cast<DataRow>()
                .Select(r => r["Brand.IdSupplier"] + "|" + r["Parent"] + "|" + r["Articolo"]).OrderBy(s => s));
            Assert.Equal(new[] { "Vendita|Ufficiale|EUR" }, workbook.Tables["Listini"].Rows.Cast<DataRow>().Select(r => r["Descrizione"] + "|" + r["TipoListino"] + "|" + r["Valuta"]));
            // A price of 100 comes back as the text "100", so the amount is checked in its string
            // form.
            Assert.Equal(new[] { "F100|100", "F200|200" }, workbook.Tables["PrezziListini"].Rows.Cast<DataRow>().Select(r => r["Articolo"] + "|" + r["Prezzo"]).OrderBy(s => s));
        }

        [Fact]
        public void ExportOfAnUnknownBrandWritesNoWorkbook()
        {
            string lib = FreshDatabase();
            ForniBrand();
            string exports = Path.Combine(lib, Constants.DownloadDirectories.ExcelExports);
            Directory.CreateDirectory(exports);
            using (var db = new IQuoteContext())
                Template(Path.Combine(db.PrivateAttachmentPath, Constants.TenantParameterPaths.ExportsPath, Constants.TenantParameterPaths.TemplateBrandToExcel));

            // No brand is named NESSUNO; the template exists, so the empty folder asserted next
            // shows the export stopped on the unknown brand rather than on a missing template.
            new BrandController().ExportBrandToExcel("NESSUNO");

            Assert.Empty(Directory.GetFiles(exports));
        }

        /// <summary>
        /// The thread method is chosen by name, and the controller instance, "acme", the zip name
        /// without extension, "doors" and Guid.Empty are handed to it. Polling lasts at most 600 ×
        /// 100 ms, about 60 seconds; the loop keeps waiting while GetThread returns null or Finito
        /// is not yet true, and the last GetThread result is returned as it stands.
        /// </summary>
        static ThreadManagerController.ThreadInfo RunCustomImport(string zipFileName)
        {
            var manager = new ThreadManagerController();
            Guid id = manager.StartBackgroundMethod("acme", ThreadManagerController.ThreadInfo.ThreadMethods.ImportCustomBrandInternal.ToString(),
                new BrandController(), "acme", zipFileName, "doors", Guid.Empty);
            // A Guid.Empty id means the manager did not start the thread.
            Assert.NotEqual(Guid.Empty, id);
            for (int i = 0; i < 600 && manager.GetThread(id)?.Finito != true; i++)
                Thread.Sleep(100);
            return manager.GetThread(id);
        }

        [Fact]
        public void CustomBrandZipIsImportedByTheThread()
        {
            string lib = FreshDatabase();
            string workbook = Path.Combine(lib, "upload", "Listino.xlsx");
            // Two codes give a header row plus two article rows.
            DispatchTestsWorkbook(workbook, "D1", "D2");
            Directory.CreateDirectory(Path.Combine(lib, "Temp"));
            // The zip lands in the library's Temp folder as acme_doors.zip; RunCustomImport is
            // then given only "acme_doors".
            velsaVex.Helper.ZipUtils.ZipCryptedFiles(Path.Combine(lib, "Temp", "acme_doors.zip"), null, new List<string> { workbook }, null, false, true);

            var info = RunCustomImport("acme_doors");

            // Success is reported as Result equal to true; the brand-importing flag must be
            // cleared once the thread ends.
            Assert.Equal(true, info.Result);
            Assert.False(ThreadManagerController.IsBrandImporting("ACME>DOORS"));
            using (var db = new IQuoteContext())
            {
                // The import files the articles under a brand named "ACME DOORS LIBRARY", built
                // from the "acme" and "doors" arguments, and a first import leaves its
                // LastUpdateVersion at 1.
                Assert.Equal(new[] { "D1", "D2" }, db.Articoli.Where(a => a.RifBrand.Descrizione == "ACME DOORS LIBRARY").Select(a => a.Codice).OrderBy(c => c).ToList());
                Assert.Equal(1, db.Brands.Single(b => b.Descrizione == "ACME DOORS LIBRARY").LastUpdateVersion);
            }
        }

        [Fact]
        public void CustomBrandImportWithoutItsZipEndsTheThreadWithTheError()
        {
            FreshDatabase();

            // No acme_doors-style zip named "manca" exists (Temp is never even created), so the
            // thread must fail.
            var info = RunCustomImport("manca");

            // On failure Result holds a non-empty error string instead of true, and the importing
            // flag is still cleared.
            Assert.NotEqual(true, info.Result);
            Assert.False(string.IsNullOrEmpty(info.Result as string));
            Assert.False(ThreadManagerController.IsBrandImporting("ACME>DOORS"));
        }

        /// <summary>A brand workbook as the custom brand import reads it (DispatchTests' layout).</summary>
        static void DispatchTestsWorkbook(string file, params string[] codes)
        {
            // Two column names are looked up from the string table by id rather than written out.
            string T(int id) => ResourceStrings.StringTable.GetParameterName(id);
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
                // The header row is placed first by Concat. For code "D1", codice_art and T(6454)
                // get "D1", modello "Porta D1", DWG "D1.dwg", T(4379), filephoto and FileRfa stay
                // empty, and every other column gets "60".
                foreach (string[] values in new[] { columns }.Concat(codes.Select(c => columns.Select(col => col == "codice_art" || col == T(6454) ? c
                    : col == "modello" ? "Porta " + c : col == "DWG" ? c + ".dwg" : col == T(4379) || col == "filephoto" || col == "FileRfa" ? "" : "60").ToArray())))
                {
                    var row = new Row();
                    foreach (string v in values)
                        row.Append(new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(v)) });
                    data.Append(row);
                }
                part.Worksheet = new Worksheet(data);
                // One sheet only, named "Articoli".
                sheets.Append(new Sheet { Id = wb.GetIdOfPart(part), SheetId = 1, Name = "Articoli" });
                wb.Workbook.Save();
            }
        }
    }
}
