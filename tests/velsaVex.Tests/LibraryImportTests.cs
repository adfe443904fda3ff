/*
 * Exercises the library import tool without a ProQuote server: its start form and windows, the XML
 * lists it loads, its SQL wrapper with no connection, and the ImportValidator and export helpers
 * that build exchange archives, validate exchange contents and map connection lists. xUnit makes a
 * new instance for each test, so each test gets its own temporary folder, made in the constructor
 * and deleted in Dispose. NewArchive, NewFile and Entries build zips and files in that folder and
 * read archives back. Exchange wraps articles in a DataExchange for the validation tests. Two
 * tests open forms and need a display.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using EmbeddedResources;
using iQuoteLibraryImport;
using velsaVex.DataExchange;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The library import tool's own code (002), as far as it runs without the ProQuote server.</summary>
    public class LibraryImportTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so each instance gets its own folder
        /// name under the shared temp path.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "libimport-" + Guid.NewGuid().ToString("N"));

        public LibraryImportTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes the archives, logs and subfolders the test wrote.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The archive starts with one entry, "offer.json" holding "{}". The assertions expect it
        /// to survive, which shows the helpers add entries beside it rather than rewriting the zip.
        /// </summary>
        string NewArchive(string name)
        {
            var path = Path.Combine(folder, name);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // The writer is disposed before the archive, so the entry's stream is flushed
                // before the zip writes its central directory.
                using (var writer = new StreamWriter(zip.CreateEntry("offer.json").Open()))
                {
                    writer.Write("{}");
                }
            }
            return path;
        }

        static string[] Entries(string archive)
        {
            using (var zip = ZipFile.OpenRead(archive))
            {
                // The names are sorted, so assertions compare exact arrays whatever order the
                // helpers added entries in.
                return zip.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
            }
        }

        /// <summary>
        /// The parts are relative to the test folder. Missing directories are created, and each
        /// file holds its own full path, so no file is empty.
        /// </summary>
        string NewFile(params string[] parts)
        {
            // Path.Combine takes one array, so the folder is put in front of the parts before
            // combining.
            var path = Path.Combine(new[] { folder }.Concat(parts).ToArray());
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, path);
            return path;
        }

        /// <summary>The start menu: each button opens its window (needs a display; .ci/run runs the tests under Xvfb).</summary>
        [Fact]
        public void EachButtonOfTheMainFormOpensItsWindow()
        {
            // Records the type of each window in the order the timer finds it, so the assertion
            // also checks the buttons' order.
            var opened = new List<Type>();
            using (var main = new MainForm())
            using (var timer = new Timer { Interval = 300 })
            {
                // Ticks are only dispatched while a message loop runs. Without Application.Run,
                // that is the loop of a window a button shows, so the tick closes that window from
                // inside its own loop and PerformClick can return.
                timer.Tick += (s, e) =>
                {
                    // ToList takes a snapshot, because closing a form removes it from
                    // Application.OpenForms while it is being enumerated.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != main).ToList())
                    {
                        opened.Add(f.GetType());
                        f.Close();
                    }
                };
                main.Show();
                timer.Start();
                // Buttons are found by control name. The array's order fixes the order of the
                // expected window types below.
                foreach (string button in new[] { "importaExcel", "esportaExcel", "esportaProquote" })
                    ((Button)main.Controls[button]).PerformClick();
            }
            // Equal on arrays checks both count and order: each button opened exactly one window,
            // and of its own type.
            Assert.Equal(new[] { typeof(frmiQuoteLibraryImport), typeof(frmExcelLibraryExport), typeof(frmProQuoteOfferExport) }, opened);
        }

        [Fact]
        public void TheFormsListsLoadFromTheToolsFolder()
        {
            // Only non-null is asserted. Each list must load, but its contents are not checked.
            Assert.NotNull(LingueList.FromXmlAuto());
            Assert.NotNull(ValuteList.FromXmlAuto());
            Assert.NotNull(AllacciamentoList.FromXmlAuto());
            Assert.NotNull(TipiAllacciamentoList.FromXmlAuto());
            Assert.NotNull(ProprietaList.FromXmlAuto());
            Assert.NotNull(ProprietaTipoAllacciamentoList.FromXmlAuto());
        }

        [Fact]
        public void WithoutAServerQueriesReportTheirFailure()
        {
            // With a null argument there is no server to reach. getTable answers null, and
            // execQuery answers a non-empty string instead of throwing.
            var sql = new AxSql(null);
            Assert.Null(sql.getTable("select 1"));
            Assert.NotEqual("", sql.execQuery(new SqlCommand("update t set a = 1")));
        }

        [Fact]
        public void OfferAttachmentsAreAddedToTheExchangeFile()
        {
            var archive = NewArchive("offer.viq");
            NewFile("attachments", "a.txt");
            NewFile("attachments", "b.txt");
            // The file in "sub" is left out of the expected entries: only files directly in the
            // folder are added.
            NewFile("attachments", "sub", "c.txt");

            ImportValidator.AddDirectoryToArchive(archive, Path.Combine(folder, "attachments"));

            // The archive folder name is read from the string resources, so the test follows
            // whatever the tool uses.
            var folderName = StringResources.GetString(14167);
            Assert.Equal(new[] { folderName + "/a.txt", folderName + "/b.txt", "offer.json" }, Entries(archive));
        }

        [Fact]
        public void AMissingAttachmentsFolderLeavesTheFileAsItWas()
        {
            var archive = NewArchive("offer.viq");
            // The bytes are kept so the archive can be compared byte for byte after the call.
            var before = File.ReadAllBytes(archive);

            ImportValidator.AddDirectoryToArchive(archive, Path.Combine(folder, "none"));

            Assert.Equal(before, File.ReadAllBytes(archive));
        }

        [Fact]
        public void TechnicalFilesGoUnderTheFolderOfTheirLanguage()
        {
            var archive = NewArchive("Category.json");
            var fileName = StringResources.GetString(14226);
            // Three language folders: one named by resource 14252, one "XX", and one named
            // "Category" like the archive's stem.
            NewFile("technics", StringResources.GetString(14252), fileName);
            NewFile("technics", "XX", fileName);
            NewFile("technics", "Category", fileName);

            // In the expected entries, the "Category" folder is missing, "XX" keeps its name, and
            // the first folder appears under the name of resource 14412, all below the resource
            // 14233 prefix.
            ImportValidator.AddFilesToArchiveByMode(archive, Path.Combine(folder, "technics"), 2);

            var prefix = StringResources.GetString(14233);
            Assert.Equal(new[]
            {
                prefix + StringResources.GetString(14412) + "/" + fileName,
                prefix + "XX/" + fileName,
                "offer.json"
            }, Entries(archive));
        }

        [Fact]
        public void PicturesAndDrawingsGoUnderTheirOwnFolders()
        {
            var archive = NewArchive("Category.json");
            NewFile("pictures", "p.jpg");
            NewFile("drawings", "d.dwg");

            ImportValidator.AddFilesToArchiveByMode(archive, Path.Combine(folder, "pictures"), 0);
            // Mode 0 files go under one resource-named folder and mode 1 files under another. Two
            // calls on the same archive add to it without dropping earlier entries.
            ImportValidator.AddFilesToArchiveByMode(archive, Path.Combine(folder, "drawings"), 1);

            Assert.Equal(new[]
            {
                StringResources.GetString(14186) + "/p.jpg",
                StringResources.GetString(14205) + "/d.dwg",
                "offer.json"
            }, Entries(archive));
        }

        static velsaVex.DataExchange.DataExchange Exchange(params Articolo[] articles)
        {
            // Only the Articolo list is filled; the other sections keep what the constructor gives
            // them.
            var exchange = new velsaVex.DataExchange.DataExchange(DataExchangeType.Tartufo_Json);
            exchange.Articolo.Lista.AddRange(articles);
            return exchange;
        }

        [Fact]
        public void ACategoryWithDistinctCodesPassesValidation()
        {
            // The validator writes this log only when it finds problems, so the passing case also
            // checks that no file was created.
            var log = Path.Combine(folder, "import.log");
            var exchange = Exchange(new Articolo { Codice = "A1", Type = TipoArticolo.Articolo },
                                    new Articolo { Codice = "A2", Type = TipoArticolo.Articolo });

            Assert.True(ImportValidator.ValidateExchangeContents(exchange, log));
            Assert.False(File.Exists(log));
        }

        [Fact]
        public void RepeatedOrMissingArticleCodesFailValidationAndAreLogged()
        {
            var log = Path.Combine(folder, "import.log");
            // Two articles with the same code fail, and the reason is written to the log.
            Assert.False(ImportValidator.ValidateExchangeContents(
                Exchange(new Articolo { Codice = "A1", Type = TipoArticolo.Articolo },
                         new Articolo { Codice = "A1", Type = TipoArticolo.Articolo }), log));
            Assert.True(new FileInfo(log).Length > 0);

            // Deleting the log first means the next length check sees only what the second call
            // wrote.
            File.Delete(log);
            // An article whose code is the empty string also fails.
            Assert.False(ImportValidator.ValidateExchangeContents(
                Exchange(new Articolo { Codice = "", Type = TipoArticolo.Articolo }), log));
            Assert.True(new FileInfo(log).Length > 0);
        }

        [Fact]
        public void APriceOfASectionWithoutACodeIsValidated()
        {
            var log = Path.Combine(folder, "import.log");
            // A section with no code, given a price in a list, passes: the price check does not
            // demand a code from sections.
            var section = new Articolo { Type = TipoArticolo.Sezione };
            var listino = new Listino { Descrizione = "Retail" };
            var exchange = Exchange(section);
            exchange.Listino.Lista.Add(listino);
            exchange.PrezzoListino.Lista.Add(new PrezzoListino { Articolo = section, Listino = listino });

            Assert.True(ImportValidator.ValidateExchangeContents(exchange, log));
        }

        [Fact]
        public void ADescriptionSectionWithoutItsListIsSkipped()
        {
            var exchange = Exchange(new Articolo { Codice = "A1", Type = TipoArticolo.Articolo });
            // A null description list is passed over rather than making validation fail or throw.
            exchange.ArticoloDescrizione.Lista = null;

            Assert.True(ImportValidator.ValidateExchangeContents(exchange, Path.Combine(folder, "import.log")));
        }

        /// <summary>The ProQuote language id of a description or tree row finds its language in the list (needs a display, as the form does).</summary>
        [Fact]
        public void ALanguageIsFoundByItsProQuoteId()
        {
            var id = Guid.NewGuid();
            using (var form = new frmiQuoteLibraryImport())
            {
                var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                // Languages is a private field, reached by reflection. The list entry's Id is a
                // GUID string, while the language found carries it as a Guid, so the assertion
                // shows FindLingua converts it.
                typeof(frmiQuoteLibraryImport).GetField("Languages", flags).SetValue(form,
                    new LingueList { Lingua = new[] { new LingueListLingua { Id = id.ToString(), DescrizioneBreve = "EN", Lcid = 1033, IdLinguaPq = 2 } } });

                // The argument is boxed as a long (2L) so that Invoke matches FindLingua's
                // parameter type. Its value matches IdLinguaPq of the single entry.
                var lingua = (Lingua)typeof(frmiQuoteLibraryImport).GetMethod("FindLingua", flags).Invoke(form, new object[] { 2L });

                Assert.Equal(id, lingua.Id);
            }
        }

        [Fact]
        public void ConnectionListsAreMappedOntoTheirTypesAndProperties()
        {
            var tipoId = Guid.NewGuid();
            var proprietaId = Guid.NewGuid();
            var tipi = new List<TipoAllacciamento>();
            var proprieta = new List<Proprieta>();
            var allacciamenti = new List<Allacciamento>();
            var links = new List<ProprietaTipoAllacciamento>();

            // Fills four target lists from four XML lists, turning their string ids into
            // references between the new objects.
            ImportValidator.MapImportedEntities(tipi, proprieta, allacciamenti, links,
                new AllacciamentoList { Allacciamento = new[] { new AllacciamentoListAllacciamento { Id = Guid.NewGuid().ToString(), Codice = "C1", Type_Id = tipoId.ToString() } } },
                new TipiAllacciamentoList { TipoAllacciamento = new[] { new TipiAllacciamentoListTipoAllacciamento { Id = tipoId.ToString(), Codice = "T1" } } },
                new ProprietaList { Proprieta = new[] { new ProprietaListProprieta { Id = proprietaId.ToString(), InternalName = "P1" } } },
                new ProprietaTipoAllacciamentoList { ProprietaTipoAllacciamento = new[] { new ProprietaTipoAllacciamentoListProprietaTipoAllacciamento { Id = Guid.NewGuid().ToString(), Proprieta_Id = proprietaId.ToString(), TipoAllacciamento_Id = tipoId.ToString() } } });

            // Same checks identity: the connection's Type is the very TipoAllacciamento object in
            // tipi, and the link points at the same type and property objects, not copies.
            Assert.Same(tipi.Single(), allacciamenti.Single().Type);
            Assert.Same(proprieta.Single(), links.Single().Proprieta);
            Assert.Same(tipi.Single(), links.Single().TipoAllacciamento);
        }

        [Fact]
        public void ProQuoteConnectionCodesPickTheConnectionOfTheirTypology()
        {
            var first = new Allacciamento { ProQuoteIdTipologia = 1 };
            var ninth = new Allacciamento { ProQuoteIdTipologia = 9 };
            var byArticleCode = new Allacciamento { ConnessioneConCodiceArticolo = true, idTipoLegame = 6 };
            // The list is out of order, so the lookup does not depend on position.
            var list = new List<Allacciamento> { ninth, byArticleCode, first };

            // ProQuote id 1 finds typology 1, id 10 finds typology 9, and id 3 finds the
            // connection matched by article code with link type 6. Id 26 finds nothing and answers
            // null.
            Assert.Same(first, frmProQuoteOfferExport.GetIQAllacciamentoFromPQRifId(list, 1));
            Assert.Same(ninth, frmProQuoteOfferExport.GetIQAllacciamentoFromPQRifId(list, 10));
            Assert.Same(byArticleCode, frmProQuoteOfferExport.GetIQAllacciamentoFromPQRifId(list, 3));
            Assert.Null(frmProQuoteOfferExport.GetIQAllacciamentoFromPQRifId(list, 26));
        }

        [Fact]
        public void NothingIsMappedWhenOneListIsEmpty()
        {
            var tipi = new List<TipoAllacciamento>();
            // The connection, property and link lists are given no arrays, so even the one type
            // supplied is not added to tipi.
            ImportValidator.MapImportedEntities(tipi, new List<Proprieta>(), new List<Allacciamento>(), new List<ProprietaTipoAllacciamento>(),
                new AllacciamentoList(), new TipiAllacciamentoList { TipoAllacciamento = new[] { new TipiAllacciamentoListTipoAllacciamento { Id = Guid.NewGuid().ToString() } } },
                new ProprietaList(), new ProprietaTipoAllacciamentoList());
            Assert.Empty(tipi);
        }
    }
}
