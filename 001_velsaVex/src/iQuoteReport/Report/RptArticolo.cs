/*
 * Builds the article report in code as one Detail band holding a barcode sub-band of three labels.
 * The band itself holds an accessories subreport, a two-column table of eight rows, two picture
 * boxes, and two labels that print the article's code and short description.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptArticolo : RptLayout
    {
        public RptArticolo()
        {
            var detail = new DetailBand { Name = "Detail" };
            Bands.AddRange(new Band[] { detail });
            // Band adds the three labels to the sub-band and returns it, so the sub-band can be
            // built inline in this array.
            detail.SubBands.AddRange(new SubBand[] {
                Band(new SubBand { Name = "BarcodeSubreport" }, new XRLabel { Name = "Etichetta_QRCodeMG2987Label" }, new XRLabel { Name = "Etichetta_QRCodeMG1903Label" }, new XRLabel { Name = "EtichettaCodiceLabel" }),
            });
            // Only Codice and DescrizBreve are bound, to Articolo fields evaluated at BeforePrint;
            // the table cells, pictures and subreport have no binding here.
            detail.Controls.AddRange(new XRControl[] {
                new XRSubreport { Name = "S_AccessoriList" },
                Table("T_TabArticoloDettaglio", Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell())),
                new XRPictureBox { Name = "LogoArticoloPicture" },
                new XRPictureBox { Name = "LogoBrandPicture" },
                Bound(new XRLabel { Name = "Codice" }, "[Articolo.Codice]"),
                Bound(new XRLabel { Name = "DescrizBreve" }, "[Articolo.DescrizBreve]"),
            });
        }
    }
}
