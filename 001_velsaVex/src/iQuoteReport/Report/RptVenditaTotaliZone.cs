/*
 * Builds a built-in report layout: one detail band holding a label and a one-row table of seven
 * cells, each named through ArticleImport.StringTable so the binder can find it by name.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptVenditaTotaliZone : RptLayout
    {
        public RptVenditaTotaliZone()
        {
            // The band's name comes from the string table, with the same id RptOffertaTotaliZone
            // uses, rather than the literal Detail of the other layouts.
            var detail = new DetailBand { Name = ArticleImport.StringTable.GetParameterName(1186003) };
            Bands.AddRange(new Band[] { detail });
            detail.Controls.AddRange(new XRControl[] {
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1213421) },
                Table(Row(new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1214065) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1214141) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1213514) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1213705) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1210692) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1210805) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1211055) })),
            });
        }
    }
}
