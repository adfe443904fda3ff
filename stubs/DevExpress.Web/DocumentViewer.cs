// Stand-in for the DevExpress web report viewer (DevExpress.XtraReports.Web), which no registry serves here.
// OpenReport exports the report to PDF and the viewer shows it inline as a data: URL.
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.Web
{
    public class ASPxWebDocumentViewer : WebControl
    {
        byte[] pdf;
        public ASPxWebDocumentViewer() : base(HtmlTextWriterTag.Div) { }
        public string ClientInstanceName { get; set; }

        public void OpenReport(XtraReport report)
        {
            using (var ms = new MemoryStream())
            {
                report.ExportToPdf(ms);
                pdf = ms.ToArray();
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (pdf != null)
                writer.Write("<object type=\"application/pdf\" width=\"100%\" height=\"800\" data=\"data:application/pdf;base64," + Convert.ToBase64String(pdf) + "\"></object>");
        }
    }
}
