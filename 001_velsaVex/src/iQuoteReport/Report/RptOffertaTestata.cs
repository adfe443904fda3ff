/*
 * Builds the built-in layout of the offer's main report: a detail band with two sub-bands, a
 * report footer, a page footer, named subreports, rich texts, labels, page infos and panels, and
 * two parameters. OffertaReport.LoadRpt creates it, sets its data and lets
 * Utils.OverrideReportLayout swap in a stored layout. When the data holds an offer, it then writes
 * the offer id into both parameters.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptOffertaTestata : RptLayout
    {
        public RptOffertaTestata()
        {
            var detail = new DetailBand { Name = "Detail" };
            Bands.AddRange(new Band[] { detail, new ReportFooterBand { Name = "ReportFooter" }, new PageFooterBand { Name = "FootPageReport" } });
            // Sub-bands print after the detail band's own content, in the order listed here.
            detail.SubBands.AddRange(new SubBand[] {
                new SubBand { Name = "sbContTOS1" },
                new SubBand { Name = "sbContTOS2" },
            });
            detail.Controls.AddRange(new XRControl[] {
                new XRSubreport { Name = "OffertaContratto" },
                new XRSubreport { Name = "OffertaPage1" },
                new XRSubreport { Name = "OffertaTOS" },
                new XRSubreport { Name = "OffertaFooter" },
                Table("tableRtf1", Row(new XRTableCell())),
                Table("tableRtf2", Row(new XRTableCell())),
                new XRRichText { Name = "richTextBox1" },
                new XRRichText { Name = "richTextBox2" },
                new XRLabel { Name = "descNumOfferta1" },
                new XRLabel { Name = "descNumOfferta2" },
                new XRLabel { Name = "descData1" },
                new XRLabel { Name = "descData2" },
                new XRPageInfo { Name = "LabelPagina1" },
                new XRPageInfo { Name = "LabelPagina2" },
                new XRSubreport { Name = "OffertaRighe1" },
                new XRPanel { Name = "descTotCli" },
                new XRPanel { Name = "Panel_ImmagineAccordo" },
            });
            // LoadRpt sets this parameter through Parameters["idOff"], so the name here and the
            // one there must match.
            Parameters.Add(new Parameter { Name = "idOff" });
            // The name is resolved through StringTable at run time, and LoadRpt resolves the same
            // id, so both places must keep 0x1221ba.
            Parameters.Add(new Parameter { Name = ArticleImport.StringTable.GetParameterName(0x1221ba) });
        }
    }
}
