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
                // The conditions table: row 0 title, 1 validity, 2 currency, 3-13 one condition each,
                // 14-17 the four custom conditions (label cell, value cell), as its binder hides them.
                Table(ArticleImport.StringTable.GetParameterName(1205780), Row(new XRTableCell()), Row(Cell(1206213)), Row(new XRTableCell()),
                    Row(Cell(1206554)), Row(Cell(1206776)), Row(Cell(1206966)), Row(Cell(1207169)), Row(Cell(1207371)), Row(Cell(1207539)),
                    Row(Cell(1207719)), Row(Cell(1207897)), Row(Cell(1208073)), Row(Cell(1208269)), Row(Cell(1208497)),
                    Row(Cell(1208559), Cell(1208637)), Row(Cell(1208697), Cell(1208775)), Row(Cell(1208835), Cell(1208913)), Row(Cell(1208973), Cell(1209051))),
                new XRPageBreak { Name = ArticleImport.StringTable.GetParameterName(1205729) },
            });
        }

        static XRTableCell Cell(int nameId) => new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(nameId) };
    }
}
