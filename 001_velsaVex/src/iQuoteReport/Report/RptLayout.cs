using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Base of the reports whose layout is built in code: helpers to bind a control to a field of the
    /// current row and to put named rows and cells into a table.
    /// </summary>
    public abstract class RptLayout : XtraReport
    {
        protected static XRControl Bound(XRControl control, string expression)
        {
            control.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", expression));
            return control;
        }

        protected static XRTable Table(params XRTableRow[] rows)
        {
            return Table(null, rows);
        }

        protected static XRTable Table(string name, params XRTableRow[] rows)
        {
            var table = new XRTable { Name = name };
            table.Rows.AddRange(rows);
            return table;
        }

        protected static SubBand Band(SubBand band, params XRControl[] controls)
        {
            band.Controls.AddRange(controls);
            return band;
        }

        protected static XRTableRow Row(params XRTableCell[] cells)
        {
            var row = new XRTableRow();
            row.Cells.AddRange(cells);
            return row;
        }
    }
}
