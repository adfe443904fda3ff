/*
 * Builds the built-in detail layout entirely in the constructor: one detail band carrying five
 * empty sub-bands, a flat set of named controls, and two report parameters. Almost every name is
 * resolved at run time through ArticleImport.StringTable.GetParameterName, so the actual strings
 * depend on that table. The only literal names are "Codice", "DescrizBreve" and "idOff". No
 * control gets a size, position or style here. Only the two labels passed through Bound are given
 * a field expression, so what this layout supplies is the presence, type and name of each element.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptOffertaSubRighe1 : RptLayout
    {
        /// <summary>
        /// All construction happens here and in one pass, so every new instance starts with the
        /// same set of bands, controls and parameters.
        /// </summary>
        public RptOffertaSubRighe1()
        {
            // The detail band is created first and held in a local because the sub-bands and
            // controls below are attached to it, not to the report directly.
            var detail = new DetailBand { Name = ArticleImport.StringTable.GetParameterName(1186003) };
            // The detail band is the only band added to the report itself; every other element in
            // this layout hangs off it.
            Bands.AddRange(new Band[] { detail });
            // Five sub-bands are added in this order, each with only a name and no controls of its
            // own.
            detail.SubBands.AddRange(new SubBand[] {
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1198801) },
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1199272) },
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1186299) },
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1199459) },
                new SubBand { Name = ArticleImport.StringTable.GetParameterName(1199543) },
            });
            // Every control, including the panels, is added straight to the detail band's own
            // collection, so none sits inside a panel or a sub-band. Two names appear twice in the
            // id list (none do), so each control can be found by a unique name. Bound pairs the
            // two literal-named labels with the bracketed field expressions "[Codice]" and
            // "[DescrizBreve]". The final Table call receives one row built by Row from sixteen
            // named cells, then twelve named rows created with no cells.
            detail.Controls.AddRange(new XRControl[] {
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1199981) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1198841) },
                new XRPictureBox { Name = ArticleImport.StringTable.GetParameterName(1201543) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199109) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199084) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199041) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199194) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199235) },
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1201641) },
                new XRSubreport { Name = ArticleImport.StringTable.GetParameterName(1201586) },
                new XRTable { Name = ArticleImport.StringTable.GetParameterName(1201467) },
                new XRTable { Name = ArticleImport.StringTable.GetParameterName(1186525) },
                new XRPanel { Name = ArticleImport.StringTable.GetParameterName(1186336) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199496) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199685) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199629) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199901) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1199788) },
                new XRPanel { Name = ArticleImport.StringTable.GetParameterName(1199588) },
                new XRPageBreak { Name = ArticleImport.StringTable.GetParameterName(1199942) },
                new XRLine { Name = ArticleImport.StringTable.GetParameterName(1197205) },
                new XRLine { Name = ArticleImport.StringTable.GetParameterName(1197220) },
                new XRLine { Name = ArticleImport.StringTable.GetParameterName(1197267) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1203773) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1203830) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1203883) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1203922) },
                new XRTable { Name = ArticleImport.StringTable.GetParameterName(1203957) },
                new XRTable { Name = ArticleImport.StringTable.GetParameterName(1204078) },
                new XRLabel { Name = ArticleImport.StringTable.GetParameterName(1203982) },
                new XRLine { Name = ArticleImport.StringTable.GetParameterName(1203638) },
                new XRLine { Name = ArticleImport.StringTable.GetParameterName(1203665) },
                Bound(new XRLabel { Name = "Codice" }, "[Codice]"),
                Bound(new XRLabel { Name = "DescrizBreve" }, "[DescrizBreve]"),
                Table(Row(new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1201383) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1201220) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1201193) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1201071) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1201050) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1200938) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1200915) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1200816) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1200789) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1200636) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1200607) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1200449) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1200422) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1203732) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1203570) }, new XRTableCell { Name = ArticleImport.StringTable.GetParameterName(1203613) }), new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1201317) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1201152) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1200741) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1200572) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1203422) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1203496) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1203513) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1202812) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1203530) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1203458) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1204025) }, new XRTableRow { Name = ArticleImport.StringTable.GetParameterName(1204044) }),
            });
            // Both parameters are created with a name only, so any value must be set by the code
            // that runs the report; "idOff" is the one parameter name written literally.
            Parameters.Add(new Parameter { Name = "idOff" });
            // This name id is written in hexadecimal rather than decimal like the others, but it
            // goes through the same string-table lookup.
            Parameters.Add(new Parameter { Name = ArticleImport.StringTable.GetParameterName(0x1221ba) });
        }
    }
}
