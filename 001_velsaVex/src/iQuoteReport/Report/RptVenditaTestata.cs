/*
 * Builds a built-in layout with one detail band. The band holds five subreports, a page break,
 * twenty-three labels named through StringTable, two tables, two rich texts, the Codice label
 * passed to Bound and a one-row table of ten cells. Except for Codice, every name is resolved from
 * StringTable by numeric id while the constructor runs, so any code that finds these controls by
 * name must resolve the same ids. Utils.OverrideReportLayout can replace this layout with one kept
 * in the report preferences, and that layout then has to carry the same resolved names.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptVenditaTestata : RptLayout
    {
        public RptVenditaTestata()
        {
            // The band keeps the literal name Detail, unlike most of the controls it holds.
            var detail = new DetailBand { Name = "Detail" };
            // Only the detail band is added; with no header or footer bands, every control below
            // repeats for each data record.
            Bands.AddRange(new Band[] { detail });
            // Controls join the band in this order and keep their default positions and sizes,
            // since nothing here places them on the page. The Codice label's expression points at
            // Offerta.Codice of each data row; no other label gets an expression here.
            detail.Controls.AddRange(new XRControl[] {
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1220933) },
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1214207) },
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1220890) },
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1196302) },
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1219188) },
                new XRPageBreak { Name = ArticleImport.StringTable.GetParameterName(1219161) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1219612) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1219027) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1219728) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1219098) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1219416) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1218905) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1220348) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1219471) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1218964) },
                new XRTable { Name = ArticleImport.StringTable.GetParameterName(1216570) },
                new XRTable { Name = ArticleImport.StringTable.GetParameterName(1216183) },
                new XRRichText { Name = ArticleImport.StringTable.GetParameterName(1216245) },
                new XRRichText { Name = ArticleImport.StringTable.GetParameterName(1190659) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1198588) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1217132) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1218067) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1217238) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1218135) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1217434) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1218360) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1217614) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1218610) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1217745) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1218805) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1217910) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1191424) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1216888) },
                Bound(new XRLabel { Name = "Codice" }, "[Offerta.Codice]"),
                Table(Row(new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1214065) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1220385) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1220552) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1220797) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1214450) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1220305) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1191026) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1190993) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1215680) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1215714) })),
            });
        }
    }
}
