using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptOffertaTotaliZone : RptLayout
    {
        public RptOffertaTotaliZone()
        {
            var detail = new DetailBand { Name = ArticleImport.StringTable.GetParameterName(1186003) };
            Bands.AddRange(new Band[] { detail });
            detail.Controls.AddRange(new XRControl[] {
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1209544) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1209498) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1209588) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199629) },
            });
        }
    }
}
