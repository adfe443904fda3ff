// Stand-in for the DevExpress reporting library (DevExpress.XtraReports.UI): an object model of reports,
// bands and controls. CreateDocument walks the bands row by row, raising BeforePrint/AfterPrint and
// putting one brick per printed control on the pages. Only the members velsaVex calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public delegate void BeforePrintEventHandler(object sender, CancelEventArgs e);

    public enum PrintOnPages { AllPages, NotWithReportHeader }

    public enum ReportUnit { HundredthsOfAnInch, TenthsOfAMillimeter }

    public class StylePriority
    {
        public bool UseBackColor { get; set; } = true;
        public bool UseBorderColor { get; set; } = true;
        public bool UseBorders { get; set; } = true;
        public bool UseFont { get; set; } = true;
        public bool UseTextAlignment { get; set; } = true;
    }

    /// <summary>Sets a property from a data field, e.g. ("BeforePrint", "Text", "[Codice]").</summary>
    public class ExpressionBinding
    {
        public ExpressionBinding(string eventName, string propertyName, string expression)
        {
            EventName = eventName; PropertyName = propertyName; Expression = expression;
        }
        public string EventName { get; set; }
        public string PropertyName { get; set; }
        public string Expression { get; set; }

        internal void Apply(XRControl control, object row)
        {
            // Only a bare field path in brackets, such as [Codice] or [A.B], is evaluated here.
            // Any other expression leaves the property unchanged. DevExpress evaluates its full
            // expression language.
            if (row == null || Expression == null || !Expression.StartsWith("[") || !Expression.EndsWith("]")) return;
            object value = row;
            foreach (var name in Expression.Substring(1, Expression.Length - 2).Split('.'))
                value = value?.GetType().GetProperty(name)?.GetValue(value);
            var target = control.GetType().GetProperty(PropertyName);
            if (target == null) return;
            target.SetValue(control, target.PropertyType == typeof(string) ? value?.ToString() : value);
        }
    }

    public class ExpressionBindingCollection : List<ExpressionBinding> { }

    public class XRControlCollection : IEnumerable
    {
        readonly XRControl owner;
        readonly List<XRControl> items = new List<XRControl>();
        public XRControlCollection(XRControl owner) { this.owner = owner; }
        public int Count => items.Count;
        public XRControl this[int index] => items[index];
        public XRControl this[string name] => items.FirstOrDefault(c => c.Name == name);
        public void Add(XRControl control) { control.Parent = owner; items.Add(control); }
        public void AddRange(XRControl[] controls) { foreach (var c in controls) Add(c); }
        public void Clear() { foreach (var c in items) c.Parent = null; items.Clear(); }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class XRTableRowCollection : XRControlCollection, IEnumerable<XRTableRow>
    {
        public XRTableRowCollection(XRTable owner) : base(owner) { }
        public new XRTableRow this[int index] => (XRTableRow)base[index];
        public new XRTableRow this[string name] => (XRTableRow)base[name];
        public XRTableRow LastRow => Count > 0 ? this[Count - 1] : null;
        public new IEnumerator<XRTableRow> GetEnumerator() { foreach (XRTableRow r in (XRControlCollection)this) yield return r; }
    }

    public class XRTableCellCollection : XRControlCollection, IEnumerable<XRTableCell>
    {
        public XRTableCellCollection(XRTableRow owner) : base(owner) { }
        public new XRTableCell this[int index] => (XRTableCell)base[index];
        public new XRTableCell this[string name] => (XRTableCell)base[name];
        public new IEnumerator<XRTableCell> GetEnumerator() { foreach (XRTableCell c in (XRControlCollection)this) yield return c; }
    }

    public class XRControl : Component, IEnumerable, ISupportInitialize
    {
        public XRControl() { Controls = CreateControls(); }

        internal virtual XRControlCollection CreateControls() => new XRControlCollection(this);

        public string Name { get; set; }
        public virtual string Text { get; set; } = "";
        public bool Visible { get; set; } = true;
        public object Tag { get; set; } = "";
        public DXFont Font { get; set; } = new DXFont("Arial", 9.75F);
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.Transparent;
        public Color BorderColor { get; set; } = Color.Black;
        public BorderSide Borders { get; set; }
        public PaddingInfo Padding { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public string TextFormatString { get; set; }
        public bool WordWrap { get; set; } = true;
        public bool Multiline { get; set; }
        public bool CanShrink { get; set; }
        public bool KeepTogether { get; set; }
        public double Weight { get; set; } = 1;
        public StylePriority StylePriority { get; } = new StylePriority();
        public ExpressionBindingCollection ExpressionBindings { get; } = new ExpressionBindingCollection();
        public XRControlCollection Controls { get; }
        public XRControl Parent { get; internal set; }

        public PointFloat LocationFloat { get; set; }
        public PointF LocationF { get => new PointF(LocationFloat.X, LocationFloat.Y); set => LocationFloat = new PointFloat(value.X, value.Y); }
        public SizeF SizeF { get; set; }
        public float WidthF { get => SizeF.Width; set => SizeF = new SizeF(value, SizeF.Height); }
        public float HeightF { get => SizeF.Height; set => SizeF = new SizeF(SizeF.Width, value); }
        public float LeftF { get => LocationFloat.X; set => LocationFloat = new PointFloat(value, LocationFloat.Y); }

        public event BeforePrintEventHandler BeforePrint;
        public event EventHandler AfterPrint;

        /// <summary>The report this control prints in.</summary>
        public virtual XtraReportBase Report
        {
            get { for (var c = Parent; c != null; c = c.Parent) if (c is XtraReportBase r) return r; return null; }
        }

        /// <summary>The band this control prints in.</summary>
        public Band Band
        {
            get { for (var c = Parent; c != null; c = c.Parent) if (c is Band b && !(c is XtraReportBase)) return b; return null; }
        }

        /// <summary>The outermost report, reached through the subreports that hold this one.</summary>
        public XtraReport RootReport
        {
            get
            {
                XRControl c = this is XtraReportBase ? this : Report;
                while (c is XtraReportBase r && r.Holder != null) c = r.Holder.Report;
                return c as XtraReport;
            }
        }

        /// <summary>Finds a nested control by name, searching all levels below this one.</summary>
        public XRControl FindControl(string name, bool ignoreCase)
        {
            foreach (XRControl c in ChildControls())
            {
                if (string.Equals(c.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return c;
                var found = c.FindControl(name, ignoreCase);
                if (found != null) return found;
            }
            return null;
        }

        internal virtual IEnumerable<XRControl> ChildControls() => Controls.Cast<XRControl>();

        public IEnumerator GetEnumerator() => Controls.GetEnumerator();
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Raises BeforePrint; false when a handler cancelled the control.</summary>
        internal bool RaiseBeforePrint()
        {
            var row = Report?.GetCurrentRow();
            foreach (var b in ExpressionBindings.Where(b => b.EventName == "BeforePrint")) b.Apply(this, row);
            var e = new CancelEventArgs();
            BeforePrint?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void RaiseAfterPrint() => AfterPrint?.Invoke(this, EventArgs.Empty);

        /// <summary>Prints this control and its children onto the current page of the document.</summary>
        internal virtual void Print(DocumentBuilder doc, List<Brick> target)
        {
            if (!Visible || !RaiseBeforePrint() || !Visible) return;
            // Location and size play no part here. Each printed control becomes one brick nested
            // in its parent's brick, while DevExpress lays controls out by their bounds.
            var brick = MakeBrick();
            target.Add(brick);
            foreach (XRControl c in ChildControls().ToList()) c.Print(doc, brick.Bricks);
            RaiseAfterPrint();
        }

        internal virtual VisualBrick MakeBrick() => new VisualBrick { BrickOwner = this };
    }

    /// <summary>The pages being built by CreateDocument.</summary>
    internal class DocumentBuilder
    {
        readonly Document document;
        Page current = new Page();
        public DocumentBuilder(Document document) { this.document = document; }
        public List<Brick> Bricks => current.InnerBricks;
        /// <summary>
        /// Pages end only at an XRPageBreak in this stub. DevExpress also starts a new page when
        /// content overflows the page height.
        /// </summary>
        public void NewPage() { if (current.InnerBricks.Count > 0) { document.Pages.Add(current); current = new Page(); } }
        public void Finish() { if (current.InnerBricks.Count > 0 || document.Pages.Count == 0) document.Pages.Add(current); }
    }

    public class XRLabel : XRControl
    {
        internal override VisualBrick MakeBrick() => new LabelBrick { BrickOwner = this, Text = Text };
    }

    public class XRTableCell : XRLabel { }

    public class XRTableRow : XRControl
    {
        public XRTableCellCollection Cells => (XRTableCellCollection)Controls;
        internal override XRControlCollection CreateControls() => new XRTableCellCollection(this);
    }

    public class XRTable : XRControl
    {
        public XRTableRowCollection Rows => (XRTableRowCollection)Controls;
        internal override XRControlCollection CreateControls() => new XRTableRowCollection(this);
    }

    public class XRPanel : XRControl { }

    public class XRLine : XRControl { }

    public class XRPageBreak : XRControl
    {
        internal override void Print(DocumentBuilder doc, List<Brick> target)
        {
            if (Visible && RaiseBeforePrint() && Visible) { doc.NewPage(); RaiseAfterPrint(); }
        }
    }

    public class XRPageInfo : XRLabel
    {
        /// <summary>
        /// The stub prints TextFormatString, or Text when it is empty, literally. DevExpress fills
        /// in the page number, page count or date that the control is set to show.
        /// </summary>
        internal override VisualBrick MakeBrick() => new LabelBrick { BrickOwner = this, Text = string.IsNullOrEmpty(TextFormatString) ? Text : TextFormatString };
    }

    public class XRPictureBox : XRControl
    {
        public Image Image { get; set; }
        public ImageSizeMode Sizing { get; set; }
        public ImageAlignment ImageAlignment { get; set; }
    }

    /// <summary>Rich text; prints the plain text of its RTF.</summary>
    public class XRRichText : XRLabel
    {
        public string Rtf { get; set; }
        /// <summary>
        /// Only the plain text of the RTF is printed, without the formatting DevExpress renders.
        /// Text in groups nested below the top level is dropped.
        /// </summary>
        internal override VisualBrick MakeBrick() => new LabelBrick { BrickOwner = this, Text = Rtf == null ? Text : PlainText(Rtf) };

        static string PlainText(string rtf)
        {
            var sb = new System.Text.StringBuilder();
            int depth = 0;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{') depth++;
                else if (c == '}') depth--;
                else if (c == '\\')
                {
                    int j = i + 1;
                    if (j < rtf.Length && !char.IsLetter(rtf[j])) { if ("{}\\".IndexOf(rtf[j]) >= 0) sb.Append(rtf[j]); i = j; continue; }
                    while (j < rtf.Length && char.IsLetter(rtf[j])) j++;
                    string word = rtf.Substring(i + 1, j - i - 1);
                    while (j < rtf.Length && (char.IsDigit(rtf[j]) || rtf[j] == '-')) j++;
                    if (j < rtf.Length && rtf[j] == ' ') j++;
                    if (word == "par" || word == "line") sb.Append('\n');
                    i = j - 1;
                }
                else if (c != '\r' && c != '\n' && depth <= 1) sb.Append(c);
            }
            return sb.ToString().Trim();
        }
    }

    /// <summary>Embedded PDF pages; prints as a placeholder brick.</summary>
    public class XRPdfContent : XRControl
    {
        public object Source { get; set; }
        public bool GenerateOwnPages { get; set; }
    }

    public class XRWatermark : DevExpress.XtraPrinting.Drawing.Watermark { }

    /// <summary>Prints another report in place, once for the row being printed.</summary>
    public class XRSubreport : XRControl
    {
        public XtraReport ReportSource { get; set; }

        internal override void Print(DocumentBuilder doc, List<Brick> target)
        {
            if (!Visible || !RaiseBeforePrint() || !Visible) return;
            var brick = MakeBrick();
            target.Add(brick);
            if (ReportSource != null)
            {
                ReportSource.Holder = this;
                ReportSource.PrintingSystem = Report?.RootReport?.PrintingSystem ?? ReportSource.PrintingSystem;
                ReportSource.PrintInto(doc, brick.Bricks);
                ReportSource.RaiseAfterPrint();
            }
            RaiseAfterPrint();
        }
    }

    public static class BestSizeEstimator
    {
        /// <summary>The size of the text on one line in the given style's font, in the report's unit.</summary>
        public static SizeF GetBoundsToFitText(string text, BrickStyle style, ReportUnit unit)
        {
            using (var bmp = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bmp))
            using (Font font = style.Font)
            {
                g.PageUnit = unit == ReportUnit.HundredthsOfAnInch ? GraphicsUnit.Inch : GraphicsUnit.Millimeter;
                var size = g.MeasureString(text ?? "", font);
                return new SizeF(size.Width * (unit == ReportUnit.HundredthsOfAnInch ? 100 : 10) + style.Padding.Left + style.Padding.Right, size.Height * (unit == ReportUnit.HundredthsOfAnInch ? 100 : 10));
            }
        }
    }

    public class SubBandCollection : List<SubBand>
    {
        readonly Band owner;
        public SubBandCollection(Band owner) { this.owner = owner; }
        public new void Add(SubBand band) { band.Parent = owner; base.Add(band); }
        public void AddRange(SubBand[] bands) { foreach (var b in bands) Add(b); }
    }

    public class Band : XRControl
    {
        public Band() { SubBands = new SubBandCollection(this); }
        public SubBandCollection SubBands { get; }
        public PrintOnPages PrintOn { get; set; }

        internal override IEnumerable<XRControl> ChildControls() => Controls.Cast<XRControl>().Concat(SubBands);

        internal override void Print(DocumentBuilder doc, List<Brick> target)
        {
            if (!Visible || !RaiseBeforePrint() || !Visible) return;
            foreach (XRControl c in Controls.Cast<XRControl>().ToList()) c.Print(doc, doc.Bricks);
            RaiseAfterPrint();
            foreach (var sb in SubBands.ToList()) sb.Print(doc, doc.Bricks);
        }
    }

    public class SubBand : Band { }
    public class DetailBand : Band { }
    public class TopMarginBand : Band { }
    public class BottomMarginBand : Band { }
    public class PageHeaderBand : Band { }
    public class PageFooterBand : Band { }
    public class ReportHeaderBand : Band { }
    public class ReportFooterBand : Band { }

    public class XtraReportBase : Band
    {
        object dataSource;
        IList rows = new List<object>();
        int position;

        public object DataSource
        {
            get => dataSource;
            set { dataSource = value; rows = value is IEnumerable e && !(value is string) ? e.Cast<object>().ToList() : new List<object> { value }; position = 0; }
        }

        public XRControlCollection Bands => Controls;

        /// <summary>The data row being printed (the first row outside the detail band).</summary>
        public object GetCurrentRow() => position < rows.Count ? rows[position] : null;

        public override XtraReportBase Report => this;

        /// <summary>The subreport control printing this report, if any.</summary>
        internal XRSubreport Holder;

        internal void PrintInto(DocumentBuilder doc, List<Brick> target)
        {
            position = 0;
            if (!RaiseBeforePrint()) return;
            var bands = Controls.Cast<Band>().ToList();
            foreach (var b in bands.OfType<ReportHeaderBand>()) b.Print(doc, target);
            // The page header and page footer print once here, not on each page as in DevExpress.
            // Margin bands are never printed, and PrintOn is ignored.
            foreach (var b in bands.OfType<PageHeaderBand>()) b.Print(doc, target);
            for (position = 0; position < rows.Count; position++)
                foreach (var b in bands.OfType<DetailBand>()) b.Print(doc, target);
            position = 0;
            foreach (var b in bands.OfType<ReportFooterBand>()) b.Print(doc, target);
            foreach (var b in bands.OfType<PageFooterBand>()) b.Print(doc, target);
        }
    }
}
