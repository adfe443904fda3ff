/*
 * Builds an offer report from query-string and session values and opens it in the DevExpress web
 * document viewer. Page_Load parses two ids with trailing flags and a date, and loads the offer
 * and its rows through PrintTemplateBLL. It then picks report preferences and sets the session
 * user and tenant on them, before ReportUtilities builds the report.
 */
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.Helper;
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using iQuoteReport;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using iQuoteResources;
using System;
using System.Globalization;
using System.Linq;

namespace velsaVex.Frontend
{
    public partial class PrintPreview : System.Web.UI.Page
    {
        protected void Page_Init(object sender, EventArgs e)
        {
            // The cast runs only when both the user and company session keys are present, and it
            // throws if the stored value is not a bool.
            if (Session["utenteCorrente"] != null)
            {
                if (Session["aziendaCorrente"] != null)
                {
                    var aContabilitaClienti = (bool)Session["aziendaCorrente"];
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // These defaults are used when a query-string key is absent: empty GUIDs, today's date
            // and both flags false.
            var lIdArticoliNascosti = new Guid();
            var lIdPreferenzaReport = new Guid();
            var ldateCalcolo = DateTime.Today;
            var mSolaLettura = false;
            var mStampaMastrino = false;

            if (Request.QueryString["lIdArticoliNascosti"] != null)
            {
                // The value is a GUID with one flag character appended. For a 36-character GUID
                // followed by '1', the first 36 characters are parsed and mStampaMastrino becomes
                // true. Any other last character leaves it false, and an empty value makes
                // Substring throw.
                var sGuid = Request.QueryString["lIdArticoliNascosti"];
                lIdArticoliNascosti = Guid.Parse(sGuid.Substring(0, sGuid.Length - 1));
                mStampaMastrino = sGuid.Last() == '1';
            }

            if (Request.QueryString["lIdPreferenze"] != null)
            {
                // This value has the same layout, and here the trailing '1' sets mSolaLettura.
                var sGuid = Request.QueryString["lIdPreferenze"];
                lIdPreferenzaReport = Guid.Parse(sGuid.Substring(0, sGuid.Length - 1));
                mSolaLettura = sGuid.Last() == '1';
            }

            // The date must be exactly day/month/four-digit year, and any other format throws.
            if (Request.QueryString["dateCalcolo"] != null)
                ldateCalcolo = DateTime.ParseExact(Request.QueryString["dateCalcolo"], "dd/MM/yyyy",
                    CultureInfo.InvariantCulture);
            var myReportUtility = new Utils();
            var load =
                myReportUtility.LoadEtichetteReport(Session["tenantCorrente"]?.ToString());
            var printControllerBLL = new PrintTemplateBLL();
            // The cast assumes the session holds a Guid for the user and throws if the key is
            // missing.
            var mTestata = printControllerBLL.GetOffertaConRigheNew(lIdArticoliNascosti,
                (Guid)Session["utenteCorrente"], Session["tenantCorrente"]?.ToString());

            // The standard settings are serialized to XML and kept when no preference id arrives.
            var settingsDb = new RptOffertaSettings();
            var mPreferenzaReport = new PreferenzeReport
            {
                Codice = "Standard",
                XmlParse = settingsDb.WriteXmlDb(),
                TipoReport = TipoReport.Offerta
            };


            if (lIdPreferenzaReport != Guid.Empty)
            {
                // This one fixed id selects the compact model from PrintTemplateBLL, and any other
                // non-empty id is looked up through the controller.
                if (lIdPreferenzaReport == Guid.Parse("dfa88fe8-c51b-4365-ae8e-d66cb457116d"))
                {
                    mPreferenzaReport = PrintTemplateBLL.GetCompactModel();
                }
                else
                {
                    var printController = new PreferenzeReportController();

                    mPreferenzaReport = printController.RetrievePreferenzaReportById(lIdPreferenzaReport);
                }
            }

            // User and tenant are set on whichever preference object was chosen.
            mPreferenzaReport.LoginUser = new LoginUser
            {
                Id = (Guid)Session["utenteCorrente"]
            };
            mPreferenzaReport.Tenant = new Tenant
            {
                Descrizione = Session["tenantCorrente"]?.ToString()
            };


            var myReportUtilities =
                new ReportUtilities(myReportUtility, null);
            // The fifth argument is true only when both trailing flags were '1'.
            var rpt = myReportUtilities.CreateReportWeb(mPreferenzaReport, mTestata, mStampaMastrino, mSolaLettura,
                mStampaMastrino & mSolaLettura, ldateCalcolo);

            // Any exception from opening the report is caught and ignored, so the page still
            // renders.
            try
            {
                ASPxWebDocumentViewer1.OpenReport(rpt);
            }
            catch (Exception)
            {
            }
        }
    }
}
