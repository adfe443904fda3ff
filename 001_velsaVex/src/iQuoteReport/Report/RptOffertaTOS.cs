using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptOffertaTOS : RptLayout
    {
        /// <summary>The band or container holding the subreport that prints this report.</summary>
        public XRControl Contenitore { get; set; }

        public RptOffertaTOS()
        {
            var detail = new DetailBand { Name = "Detail" };
            Bands.AddRange(new Band[] { detail });
            detail.Controls.AddRange(new XRControl[] {
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1209092) },
                new XRTable { Name = ArticleImport.StringTable.GetParameterName(1205780) },
                new XRPageBreak { Name = ArticleImport.StringTable.GetParameterName(1205729) },
                Table(Row(new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1206554) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1206776) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1206966) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1207169) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1207371) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1207539) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1207719) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1207897) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208073) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208269) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208497) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208637) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208775) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208913) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1209051) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1206213) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208559) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208697) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208835) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1208973) })),
            });
        }
    }
}
