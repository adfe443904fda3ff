/*
 * Builds the offer footer layout in code as a detail band named Detail with five sub-bands. The
 * band holds nineteen labels, one rich-text control, four named tables and two subreports. Every
 * name except the detail band's comes from StringTable.GetParameterName by numeric id, so a part
 * is found only under the name its id yields.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptOffertaFooter : RptLayout
    {
        public RptOffertaFooter()
        {
            // Detail keeps a literal name, unlike every other part of this layout.
            var detail = new DetailBand { Name = "Detail" };
            // Only the detail band is added, so the layout has no page header or footer bands of
            // its own.
            Bands.AddRange(new Band[] { detail });
            // The five sub-bands get no controls here and are only named.
            detail.SubBands.AddRange(new SubBand[] {
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1195598) },
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1196120) },
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1192153) },
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1193318) },
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1193639) },
            });
            // No control has an expression binding here, unlike the code and description labels of
            // the article layout. Only the tables carry names, not their rows or cells, so a cell
            // is reached by position through its table's Rows and Cells. The first table has two
            // one-cell rows, the second five, the third one, and the last six rows of two cells
            // each.
            detail.Controls.AddRange(new XRControl[] {
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1195242) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1193988) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1195018) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1194106) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1194199) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1194298) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1194393) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1194492) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1195506) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1195690) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1195786) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1196077) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1194749) },
                new XRRichText { Name = ArticleImport.StringTable.GetParameterName(1196157) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1192343) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1195281) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1195529) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1194607) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1194860) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1195911) },
                Table(ArticleImport.StringTable.GetParameterName(1195619), Row(new XRTableCell()), Row(new XRTableCell())),
                Table(ArticleImport.StringTable.GetParameterName(1193921), Row(new XRTableCell()), Row(new XRTableCell()), Row(new XRTableCell()), Row(new XRTableCell()), Row(new XRTableCell())),
                Table(ArticleImport.StringTable.GetParameterName(1192200), Row(new XRTableCell())),
                Table(ArticleImport.StringTable.GetParameterName(1186525), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell()), Row(new XRTableCell(), new XRTableCell())),
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1196263) },
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1196302) },
            });
        }
    }
}
