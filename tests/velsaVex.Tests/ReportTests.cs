/*
 * Covers the report jobs and the report-layout preferences. Most tests build offers, articles or
 * users in memory, create a report from a PreferenzeReport whose XmlParse holds serialized
 * settings, export it to PDF, and search the text through PdfText. The label and layout tests
 * start from a fresh database, then call Utils and PreferenzeReportController, and check what was
 * stored or returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Http.Results;
using iQuoteReport;
using iQuoteReport.Structure;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The report jobs: offer print preview, sales analysis, article sheet, users list.</summary>
    public class ReportTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so LibPath is set before every test whenever
        /// it is still null.
        /// </summary>
        public ReportTests()
        {
            // The reports log their errors under the library folder.
            if (IQuoteContext.LibPath == null)
                IQuoteContext.LibPath = Path.GetTempPath();
        }

        /// <summary>The text lines a PDF shows (the strings its content streams print).</summary>
        static string PdfText(byte[] pdf)
        {
            // Code page 28591 is ISO-8859-1, which maps each byte to exactly one char. The PDF
            // bytes come through unchanged and the regex can search them.
            string raw = Encoding.GetEncoding(28591).GetString(pdf);
            // Matches literal strings shown with the Tj operator, allowing escaped characters
            // inside them, then drops each backslash escape. For example "(Totale\) x) Tj" gives
            // "Totale) x". Hex strings, TJ arrays and text in compressed streams are not matched.
            return string.Join("\n", Regex.Matches(raw, @"\(((?:\\.|[^\\)])*)\) Tj").Cast<Match>()
                .Select(m => Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1")));
        }

        /// <summary>
        /// A row built without OffertaRiga's constructor, which parses a hidden GUID (StringTable 929834)
        /// and throws here (README, Known blockers); the prints read only the values set below.
        /// </summary>
        static OffertaRiga Row(string code, OffertaTestata offer)
        {
            // GetUninitializedObject runs no constructor and no field initializers, so every
            // member stays at its default unless it is set below.
            var row = (OffertaRiga)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(OffertaRiga));
            row.Id = Guid.NewGuid();
            row.Codice = code;
            row.Tipo = RowType.Item;
            row.Quantita = 1;
            row.BaseQuantity = 1;
            // The back reference to the offer that owns the row.
            row.RifIdOfferta = offer;
            return row;
        }

        static OffertaTestata OfferWithTwoRows()
        {
            // Righe is set to an empty list first, so the rows can be added to it.
            var offer = new OffertaTestata { Id = Guid.NewGuid(), Codice = "OFF-4711", Righe = new List<OffertaRiga>() };
            foreach (var code in new[] { "ART-A100", "ART-B200" })
                offer.Righe.Add(Row(code, offer));
            return offer;
        }

        /// <summary>
        /// Each call creates a new user id. The settings XML decides the layout, and the type
        /// decides which report is built.
        /// </summary>
        static PreferenzeReport Preferences(TipoReport tipo, string xml) =>
            new PreferenzeReport { Codice = "Standard", TipoReport = tipo, XmlParse = xml, LoginUser = new LoginUser { Id = Guid.NewGuid() } };

        static string OfferPrintText(OffertaTestata offer)
        {
            var utils = new Utils();
            // Autoscale measures text on the screen, which a test run has not got.
            var preferences = Preferences(TipoReport.Offerta, new RptOffertaSettings { AutoscaleEnabled = false }.WriteXmlDb());
            // CreateReportWeb returns null for preferences that are not of the Offerta type, as
            // OnlyOfferPreferencesMakeAnOfferPrint shows, so the result is checked before use.
            var report = new ReportUtilities(utils).CreateReportWeb(preferences, offer, true, false, false, DateTime.Today);

            Assert.NotNull(report);
            // The document is built before the export, and the text is read from the exported PDF.
            report.CreateDocument(true);
            var pdf = new MemoryStream();
            report.ExportToPdf(pdf);
            return PdfText(pdf.ToArray());
        }

        [Fact]
        public void OfferPrintPreviewShowsTheOfferCode()
        {
            Assert.Contains("OFF-4711", OfferPrintText(OfferWithTwoRows()));
        }

        [Fact(Skip = "Blocked: the offer print groups the rows under a new OffertaRiga, whose constructor parses a hidden GUID (StringTable 929834) and throws here (README, Known blockers); the rows part is logged and left out.")]
        public void OfferPrintPreviewShowsTheRowCodes()
        {
            string text = OfferPrintText(OfferWithTwoRows());

            Assert.Contains("ART-A100", text);
            Assert.Contains("ART-B200", text);
        }

        [Fact]
        public void ExtraCostSubReportPrintsTheNameAndPriceOfEachCost()
        {
            // The footer layout names its sub-reports by hidden strings, so the footer misses this one here; its handler object is built as the footer builds it.
            var utils = new Utils { prt = new PreferenzeReportTemp(Preferences(TipoReport.Offerta, new RptOffertaSettings().WriteXmlDb()), TipoReport.Offerta) };
            var report = new iQuoteReport.Report.RptOffertaCostiAggiuntivi { DataSource = new List<CostoAggiuntivo> { new CostoAggiuntivo { Descrizione = "Trasporto", Vendita = 120 } } };
            // The handler type is found by name in the report's assembly and built with (report,
            // utils). The instance is not kept, so the test depends only on what its constructor
            // does to the report.
            Activator.CreateInstance(report.GetType().Assembly.GetType("iQuoteReport.Report.RptOffertaCostiAggiuntiviEventi"), report, utils);

            var pdf = new MemoryStream();
            report.ExportToPdf(pdf);
            string text = PdfText(pdf.ToArray());

            Assert.Contains("Trasporto", text);
            Assert.Contains("120", text);
        }

        [Fact]
        public void PdfDocumentSubReportShowsTheSuppliedPdf()
        {
            var utils = new Utils { prt = new PreferenzeReportTemp(Preferences(TipoReport.Offerta, new RptOffertaSettings().WriteXmlDb()), TipoReport.Offerta) };
            var report = new iQuoteReport.Report.RptOffertaPdfDocument { DataSource = new List<RptOffertaDataSource> { new RptOffertaDataSource(OfferWithTwoRows()) } };
            byte[] body = Encoding.ASCII.GetBytes("%PDF-1.4");
            // The handler is built with the report, the utils, the PDF bytes and a flag.
            Activator.CreateInstance(report.GetType().Assembly.GetType("iQuoteReport.Report.RptOffertaPdfDocumentEventi"), report, utils, body, true);

            report.CreateDocument(true);

            // Assert.Same checks reference identity: the PDF control's Source must be the very
            // array passed to the handler.
            Assert.Same(body, ((DevExpress.XtraReports.UI.XRPdfContent)report.FindControl("xrpdfContent1", false)).Source);
        }

        [Fact]
        public void CatalogueSettingsSavedBeforeTheNewFlagsKeepThemOn()
        {
            // Stored before the existing-items, default-language PDF and grouped-technics flags existed.
            string xml = Regex.Replace(new RptCatalogoSettings().WriteXmlDb(), @"\s*<(HasExistingItems|SearchPDFInDefaultLanguage|HasGroupTechnics)>\w+</\1>", "");

            // Settings read from XML that lacks these elements must leave all three flags set to
            // true.
            var settings = new PreferenzeReportTemp(Preferences(TipoReport.Catalogo, xml), TipoReport.Catalogo).SettingsCatalogo;

            Assert.True(settings.HasExistingItems);
            Assert.True(settings.SearchPDFInDefaultLanguage);
            Assert.True(settings.HasGroupTechnics);
        }

        [Fact]
        public void OfferNumberCanJoinTheCodeRevisionAndCrmId()
        {
            var offer = OfferWithTwoRows();
            offer.RevSequenza = 3;
            offer.CrmId = "CRM9";
            // With CodiceECrmId, code OFF-4711, revision 3 and CRM id CRM9 are expected to print
            // as "OFF-4711-03/CRM9", with the revision padded to two digits.
            var settings = new RptOffertaSettings { AutoscaleEnabled = false, OfferCodeField = Utils.CodeFieldName.CodiceECrmId };
            var report = new ReportUtilities(new Utils()).CreateReportWeb(Preferences(TipoReport.Offerta, settings.WriteXmlDb()), offer, true, false, false, DateTime.Today);

            var pdf = new MemoryStream();
            report.ExportToPdf(pdf);

            Assert.Contains("OFF-4711-03/CRM9", PdfText(pdf.ToArray()));
        }

        [Fact]
        public void OnlyOfferPreferencesMakeAnOfferPrint()
        {
            // Offer settings under an AnalisiVendita preference type give no report.
            var report = new ReportUtilities(new Utils()).CreateReportWeb(Preferences(TipoReport.AnalisiVendita, new RptOffertaSettings().WriteXmlDb()), OfferWithTwoRows(), true, false, false, DateTime.Today);

            Assert.Null(report);
        }

        [Fact]
        public void SalesAnalysisSavesAPdfWithTheOfferCode()
        {
            var sales = new VenditaReport(new Utils());
            sales.LoadDataSource(OfferWithTwoRows(), "note", Preferences(TipoReport.AnalisiVendita, new RptVenditaSettings().WriteXmlDb()));

            // SavePDF returns the PDF bytes or null, and the test requires bytes.
            byte[] pdf = sales.SavePDF();

            Assert.NotNull(pdf);
            Assert.Contains("OFF-4711", PdfText(pdf));
        }

        [Fact]
        public void ArticleSheetSavesAPdfFileWithTheArticleCode()
        {
            var sheet = new ArticoloReport(new Utils());
            sheet.LoadDataSource(new Articolo { Id = Guid.NewGuid(), Codice = "ART-C300" }, "note", Preferences(TipoReport.Articolo, new RptArticoloSettings().WriteXmlDb()));
            // GetTempFileName creates the file; SavePDF writes into it and returns whether that
            // succeeded.
            string file = Path.GetTempFileName();

            Assert.True(sheet.SavePDF(file));
            Assert.Contains("ART-C300", PdfText(File.ReadAllBytes(file)));
            File.Delete(file);
        }

        [Fact]
        public void ReportLabelsAreTheOfferAndLegendValuesOfTheDatabase()
        {
            TestDatabase.Fresh(false);
            using (var db = new IQuoteContext())
            {
                var italiano = new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040 };
                db.Lingue.Add(italiano);
                // Three localized values are stored in Italian. The test then expects the label
                // TOTALE to resolve to the offer value and only two labels to be loaded, so the
                // #ART-...# entry is not among them.
                foreach (var (code, text) in new[] { ("#OFF-TOTALE#", "Totale offerta"), ("#FIX-GEN-PAGINA#", "Pagina"), ("#ART-TOTALE#", "Totale articolo") })
                    db.ValoriLocalizzati.Add(new ValoreLocalizzato { DescrizioneBase = code, Descrizioni = new List<ValoreLocalizzatoDescrizione> { new ValoreLocalizzatoDescrizione { Descrizione = text, Lingua = italiano } } });
                db.SaveChanges();
            }
            var utils = new Utils();
            var italian = CultureInfo.GetCultureInfo(1040);

            // .Result blocks until the label load has finished.
            Assert.True(utils.LoadEtichetteReport().Result);
            Assert.Equal("Totale offerta", utils.GetEtichetta("TOTALE", italian));
            Assert.Equal("Pagina", utils.GetEtichetta("PAGINA", italian));
            Assert.Equal(2, utils.Etichette.Count);
        }

        [Fact(Skip = "Blocked: the offer is loaded by OffertaTestataController.LoadOffertaTestata, whose query the SQLite EF6 provider refuses (NotSupportedException: APPLY joins are not supported); it logs 4245 and GetOffertaConRigheNew gets no offer.")]
        public void PrintPreviewOfAStoredOfferHeaderShowsItsCode()
        {
            TestDatabase.Fresh(false);
            Guid offerId;
            using (var db = new IQuoteContext())
            {
                db.Tenants.Add(new Tenant { Descrizione = "Acme" });
                db.OfferteTestata.Add(new OffertaTestata { Codice = "OFF-9001", RifLanguage = new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040 } });
                db.SaveChanges();
                offerId = db.OfferteTestata.Single().Id;
            }

            // The steps of PrintPreview.aspx: the offer for the print, the Standard preference, the report.
            OffertaTestata offer = new PrintTemplateBLL().GetOffertaConRigheNew(offerId, Guid.NewGuid(), "Acme");
            var preferences = Preferences(TipoReport.Offerta, new RptOffertaSettings { AutoscaleEnabled = false }.WriteXmlDb());
            var report = new ReportUtilities(new Utils(), null).CreateReportWeb(preferences, offer, false, false, false, DateTime.Today);

            report.CreateDocument(true);
            var pdf = new MemoryStream();
            report.ExportToPdf(pdf);
            Assert.Contains("OFF-9001", PdfText(pdf.ToArray()));
        }

        /// <summary>
        /// Stores an offer layout for a user, or a public layout when user is null.
        /// </summary>
        static PreferenzeReport StoredLayout(string name, Guid? user)
        {
            using (var db = new IQuoteContext())
            {
                var layout = new PreferenzeReport { Codice = name, TipoReport = TipoReport.WebClientOfferLayout, XmlParse = "<layout/>", LoginUser_Id = user };
                db.PreferenzeReports.Add(layout);
                db.SaveChanges();
                return layout;
            }
        }

        [Fact]
        public void OfferLayoutRenameIsCheckedThenSaved()
        {
            TestDatabase.Fresh(false);
            Guid user = Guid.NewGuid();
            var layout = StoredLayout("Mine", user);
            // The name is changed only in memory, then validated and saved through the controller.
            layout.Codice = "Renamed";

            using (var controller = new PreferenzeReportController())
            {
                // Passing the layout's own id keeps it from clashing with its own stored name.
                Assert.True(controller.IsValidReportName(layout.Codice, user, layout.Id, TipoReport.WebClientOfferLayout));
                Assert.IsType<OkNegotiatedContentResult<PreferenzeReport>>(controller.PutPreferenzeReport(layout.Id, layout));
            }
            using (var db = new IQuoteContext())
                Assert.Equal("Renamed", db.PreferenzeReports.Single(p => p.Id == layout.Id).Codice);
        }

        [Fact]
        public void NewPrivateLayoutOfAUserIsStored()
        {
            TestDatabase.Fresh(false);
            Guid user;
            using (var db = new IQuoteContext())
            {
                var anna = new LoginUser { LogName = "anna", Nome = "Anna", Cognome = "Rossi" };
                db.LoginUsers.Add(anna);
                db.SaveChanges();
                user = anna.Id;
            }
            // The owner is loaded through LoginController and not created as a new user.
            var layout = new PreferenzeReport { Codice = "Mine", XmlParse = "<layout/>", TipoReport = TipoReport.WebClientOfferLayout, LoginUser = new LoginController().FindLoginUserById(user) };

            new PreferenzeReportController().PostPreferenzeReport(Guid.Empty, layout);

            Assert.NotEqual(Guid.Empty, layout.Id);
            using (var db = new IQuoteContext())
            {
                Assert.Equal(user, db.PreferenzeReports.Single().LoginUser_Id);
                // Only one user exists afterwards, so posting the layout did not insert its owner
                // a second time.
                Assert.Equal(1, db.LoginUsers.Count());
            }
        }

        [Fact]
        public void LayoutNameTakenByAPublicOrOwnLayoutOfTheTypeIsRefused()
        {
            TestDatabase.Fresh(false);
            Guid user = Guid.NewGuid();
            var own = StoredLayout("Own", user);
            StoredLayout("Public", null);
            StoredLayout("Colleague", Guid.NewGuid());

            using (var controller = new PreferenzeReportController())
            {
                // The test expects "own ", which differs in case and has a trailing space, to
                // clash with the stored "Own" when a new layout is created (Guid.Empty).
                Assert.False(controller.IsValidReportName("own ", user, Guid.Empty, TipoReport.WebClientOfferLayout));
                Assert.False(controller.IsValidReportName("Public", user, own.Id, TipoReport.WebClientOfferLayout));
                // A blank name is refused.
                Assert.False(controller.IsValidReportName(" ", user, own.Id, TipoReport.WebClientOfferLayout));
                // Own keeps its own name, because its id is passed.
                Assert.True(controller.IsValidReportName("Own", user, own.Id, TipoReport.WebClientOfferLayout));
                // A colleague's private layout does not take the name.
                Assert.True(controller.IsValidReportName("Colleague", user, Guid.Empty, TipoReport.WebClientOfferLayout));
                // A layout of a different type does not clash, even with a public name.
                Assert.True(controller.VerificaNamingLayout("Public", user, Guid.Empty, TipoReport.WebClientMainPageLayout));
            }
        }

        [Fact]
        public void OfferLayoutListShowsPublicAndOwnLayoutsAndToAnAdministratorThoseOfColleagues()
        {
            TestDatabase.Fresh(false);
            Guid user = Guid.NewGuid(), workgroup = Guid.NewGuid();
            StoredLayout("Public", null);
            StoredLayout("Own", user);
            StoredLayout("Colleague", Guid.NewGuid());
            using (var db = new IQuoteContext())
            {
                // A main-page layout, which must not appear in the offer list.
                db.PreferenzeReports.Add(new PreferenzeReport { Codice = "MainPage", TipoReport = TipoReport.WebClientMainPageLayout, XmlParse = "<layout/>" });
                db.SaveChanges();
            }

            using (var controller = new PreferenzeReportController())
            {
                // A non-administrator sees only public and own layouts; an administrator also sees
                // a colleague's layout. Both lists are expected in code order.
                Assert.Equal(new[] { "Own", "Public" }, controller.GetPreferenzeReportsWebClientOfferComboBox(user, workgroup, false).Select(p => p.Codice));
                Assert.Equal(new[] { "Colleague", "Own", "Public" }, controller.GetPreferenzeReportsWebClientOfferComboBox(user, workgroup, true).Select(p => p.Codice));
            }
        }

        [Fact]
        public void UsersPrintPreviewListsEveryUser()
        {
            var users = new List<LoginUser>
            {
                new LoginUser { Id = Guid.NewGuid(), Nome = "Anna", Cognome = "Rossi" },
                new LoginUser { Id = Guid.NewGuid(), Nome = "Luca", Cognome = "Bianchi" },
            };
            // Builds the users list report from the in-memory list, with no database.
            var report = new ReportUtilities(new Utils()).CreateReportWebUsers(users);

            report.CreateDocument(true);
            var pdf = new MemoryStream();
            report.ExportToPdf(pdf);
            string text = PdfText(pdf.ToArray());

            Assert.Contains("Rossi", text);
            Assert.Contains("Bianchi", text);
        }
    }
}
