// Stand-in for the DevExpress reporting library (XtraReport, DevExpress.XtraReports.Parameters): builds
// the document, exports it as a plain PDF and loads XML layouts. Only the members velsaVex calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public Type Type { get; set; } = typeof(string);
    }

    public class ParameterCollection : List<Parameter>
    {
        public Parameter this[string name] => this.FirstOrDefault(p => p.Name == name);
    }
}

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : XtraReportBase
    {
        public ParameterCollection Parameters { get; } = new ParameterCollection();
        public ExportOptions ExportOptions { get; } = new ExportOptions();
        public PrintingSystem PrintingSystem { get; internal set; } = new PrintingSystem();
        public DXMargins Margins { get; set; } = new DXMargins(100, 100, 100, 100);
        public DXPaperKind PaperKind { get; set; } = DXPaperKind.Letter;
        public int PageWidth { get; set; } = 850;
        public int PageHeight { get; set; } = 1100;
        public bool Landscape { get; set; }
        public ReportUnit ReportUnit { get; set; }
        public string Version { get; set; }
        public List<IComponent> ComponentStorage { get; } = new List<IComponent>();
        public List<DevExpress.XtraPrinting.Drawing.Watermark> Watermarks { get; } = new List<DevExpress.XtraPrinting.Drawing.Watermark>();

        /// <summary>Prints the report: bands in order, the detail band once per data row, raising the print events.</summary>
        public void CreateDocument(bool buildPagesInBackground = false)
        {
            // The buildPagesInBackground argument is ignored, and the pages are always built at
            // once. DevExpress can build them in the background.
            PrintingSystem = new PrintingSystem();
            var doc = new DocumentBuilder(PrintingSystem.Document);
            PrintInto(doc, doc.Bricks);
            doc.Finish();
            RaiseAfterPrint();
        }

        /// <summary>
        /// The options argument is ignored in this stub. DevExpress applies the given
        /// PdfExportOptions to the exported file.
        /// </summary>
        public void ExportToPdf(Stream stream, PdfExportOptions options = null)
        {
            if (PrintingSystem.Document.PageCount == 0) CreateDocument();
            PrintingSystem.ExportToPdf(stream);
        }

        public void ExportToPdf(string path, PdfExportOptions options = null)
        {
            using (var fs = File.Create(path)) ExportToPdf(fs, options);
        }

        /// <summary>
        /// Replaces the bands with those of an XML layout: elements with a ControlType attribute naming a
        /// control class of this library (or a trusted class), with Name/Text/Visible/Tag attributes and the
        /// nested Controls, Rows, Cells and SubBands.
        /// </summary>
        public void LoadLayout(Stream stream)
        {
            var root = XDocument.Load(stream).Root;
            var bands = root.Element("Bands")?.Elements().Select(Create).OfType<Band>().ToList() ?? new List<Band>();
            Controls.Clear();
            foreach (var b in bands) Controls.Add(b);
            foreach (var attr in root.Attributes()) SetProperty(this, attr);
        }

        static XRControl Create(XElement e)
        {
            var typeName = (string)e.Attribute("ControlType");
            if (typeName == null) return null;
            var type = typeof(XtraReport).Assembly.GetType("DevExpress.XtraReports.UI." + typeName.Split(',')[0].Split('.').Last())
                ?? DevExpress.Utils.DeserializationSettings.Trusted.FirstOrDefault(t => t.FullName == typeName);
            if (type == null || !typeof(XRControl).IsAssignableFrom(type)) throw new InvalidOperationException("Untrusted type in layout: " + typeName);
            var c = (XRControl)Activator.CreateInstance(type);
            foreach (var attr in e.Attributes()) SetProperty(c, attr);
            foreach (var group in e.Elements())
                foreach (var child in group.Elements().Select(Create).Where(x => x != null))
                {
                    if (group.Name == "SubBands" && c is Band band && child is SubBand sb) band.SubBands.Add(sb);
                    else c.Controls.Add(child);
                }
            return c;
        }

        static void SetProperty(XRControl c, XAttribute attr)
        {
            var name = attr.Name.LocalName;
            // Only these four attributes are read, and every other attribute of a layout element
            // is dropped. DevExpress restores every serialized property when it loads a layout.
            if (name != "Name" && name != "Text" && name != "Visible" && name != "Tag") return;
            if (name == "Visible") c.Visible = bool.Parse(attr.Value);
            else if (name == "Name") c.Name = attr.Value;
            else if (name == "Text") c.Text = attr.Value;
            else c.Tag = attr.Value;
        }
    }
}
