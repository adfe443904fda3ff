using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptVenditaCostiAggiuntivi : RptLayout
    {
        public RptVenditaCostiAggiuntivi()
        {
            var detail = new DetailBand { Name = "Detail" };
            Bands.AddRange(new Band[] { detail });
            detail.Controls.AddRange(new XRControl[] {
                new XRLabel { Name = "xrcDescrizione" },
                Table(Row(new XRTableCell { Name = "xrcTdPremioNetto" }, new XRTableCell { Name = "xrcTdVendita" })),
            });
        }
    }
}
