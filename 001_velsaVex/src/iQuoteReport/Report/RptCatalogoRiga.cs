using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptCatalogoRiga : RptLayout
    {
        public RptCatalogoRiga()
        {
            var detail = new DetailBand { Name = "Detail" };
            Bands.AddRange(new Band[] { detail });
            detail.SubBands.AddRange(new SubBand[] {
                new SubBand { Name = "xrSottodettaglioRiga" },
            });
            detail.Controls.AddRange(new XRControl[] {
                new XRLabel { Name = "xrRigaIdOfferta" },
                new XRLabel { Name = "xrDataOrarioOfferta" },
                new XRRichText { Name = "xrRtfCell" },
                new XRLabel { Name = "xrIdVersione" },
                Table(Row(new XRTableCell { Name = "xrTableCellPosizioneZona" }, new XRTableCell { Name = "xrBreve" })),
            });
        }
    }
}
