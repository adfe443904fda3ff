/*
 * Builds the catalogue index layout in code as one detail band with one sub-band. The band holds
 * three labels, a rich-text control and a one-row table of two cells. Unlike the other layouts
 * here, every band and control name comes from StringTable.GetParameterName by numeric id, the
 * detail band's included.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptCatalogoIndice : RptLayout
    {
        public RptCatalogoIndice()
        {
            // Any code that finds these parts by name has to ask with the same ids, because the
            // names are not literals.
            var detail = new DetailBand { Name = ArticleImport.StringTable.GetParameterName(1186003) };
            Bands.AddRange(new Band[] { detail });
            detail.SubBands.AddRange(new SubBand[] {
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1190614) },
            });
            detail.Controls.AddRange(new XRControl[] {
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1191230) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1191595) },
                new XRRichText { Name = ArticleImport.StringTable.GetParameterName(1190659) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1191424) },
                Table(Row(new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1190270) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1190478) })),
            });
        }
    }
}
