using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptOffertaPage1 : RptLayout
    {
        public RptOffertaPage1()
        {
            var detail = new DetailBand { Name = "Detail" };
            Bands.AddRange(new Band[] { detail });
            detail.SubBands.AddRange(new SubBand[] {
                new SubBand { Name = "xrSubBandTOS" },
                new SubBand { Name = "xrSubBandTable" },
            });
            detail.Controls.AddRange(new XRControl[] {
                new XRRichText { Name = "TestoApertura" },
                new XRLabel { Name = "Subject" },
                new XRLabel { Name = "Subject1" },
                new XRLabel { Name = "DateClient" },
                new XRTable { Name = "TableCliente" },
                new XRPageBreak { Name = "xrPagebreak" },
                new XRSubreport { Name = "xrSubreport_Tos" },
                Table(Row(new XRTableCell { Name = "CustomerAddress" })),
            });
        }
    }
}
