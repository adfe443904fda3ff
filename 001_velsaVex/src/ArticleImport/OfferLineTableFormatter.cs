/*
 * Partial class on the RptBaseEventi report base, disposable, keeping a flag and a subreport
 * reference.
 */
namespace ArticleImport
{
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;

    internal partial class OfferLineTableFormatter : iQuoteReport.Report.RptBaseEventi, System.IDisposable
    {
        /// <summary>
        /// Defaults to false until assigned.
        /// </summary>
        private bool accessoryMode;

        /// <summary>
        /// Null until assigned.
        /// </summary>
        private iQuoteReport.Report.RptOffertaSubRighe1 offerRowsReport;
    }
}
