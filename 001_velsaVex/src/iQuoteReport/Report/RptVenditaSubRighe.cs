/*
 * Builds a built-in layout whose detail band carries a nested subreport, two one-row tables, a
 * title label, two labels given field expressions and a one-row table of seventeen named cells.
 * The names are literals, so code that looks these controls up must match them exactly as written.
 * A stored layout that replaces this one keeps working only if it uses the same names.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Built-in layout: the bands and named controls its binder looks up; a layout stored in the
    /// report preferences replaces it through Utils.OverrideReportLayout.
    /// </summary>
    public class RptVenditaSubRighe : RptLayout
    {
        public RptVenditaSubRighe()
        {
            var detail = new DetailBand { Name = "Detail" };
            // There is one detail band only, so the layout repeats once per data record.
            Bands.AddRange(new Band[] { detail });
            // Codice and DescrizBreve are the only controls handed to Bound, each with a bracketed
            // expression naming the data field of the same name; every other control carries just
            // a name.
            detail.Controls.AddRange(new XRControl[] {
                new Band { Name = "TopMargin" },
                new Band { Name = "Detail" },
                new Band { Name = "ReportHeader" },
                new XRSubreport { Name = "SubrigheRighe" },
                Table("Subtot_Area", Row(new XRTableCell())),
                Table("Subtot_ItemPadre", Row(new XRTableCell())),
                new XRLabel { Name = "Subrighe_Detail_txt_TitTipo" },
                Bound(new XRLabel { Name = "Codice" }, "[Codice]"),
                Bound(new XRLabel { Name = "DescrizBreve" }, "[DescrizBreve]"),
                Table(Row(new XRTableCell { Name = "Subrighe_Detail_txt_TitCodice" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitMarginVend_It" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitMarginAcq_It" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitMarginAcq_It_ZonaConfigurazione" }, new XRTableCell { Name = "Subrighe_Detail_txt_Libero" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitLibero" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitImporto_Utente" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitModello" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitModello2" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitPncModelloPNC" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitPncModelloPNC2" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitSconto" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitSpAggiunt" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitImporto" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitImportoUnitario" }, new XRTableCell { Name = "Subrighe_Detail_txt_TitDimensioni" }, new XRTableCell { Name = "Subrighe_Detail_txt_Margin" })),
            });
        }
    }
}
