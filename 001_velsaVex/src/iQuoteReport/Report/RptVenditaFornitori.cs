/*
 * Builds a built-in layout with one detail band holding seven labels and a one-row table of eight
 * cells. Every control name comes from StringTable by numeric id when the constructor runs. Code
 * that finds these controls by name has to resolve the same ids, and a stored layout that replaces
 * this one needs controls with those resolved names.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptVenditaFornitori : RptLayout
    {
        public RptVenditaFornitori()
        {
            var detail = new DetailBand { Name = "Detail" };
            // With no header or footer bands, the detail band, and so every control below, repeats
            // once per data record.
            Bands.AddRange(new Band[] { detail });
            // Positions and sizes stay at their defaults; only names are set.
            detail.Controls.AddRange(new XRControl[] {
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1209833) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1210420) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1210352) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1210329) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199235) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1210292) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1210246) },
                Table(Row(new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1210034) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1209950) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1211528) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1211561) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1211598) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1211633) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1211670) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1211719) })),
            });
        }
    }
}
