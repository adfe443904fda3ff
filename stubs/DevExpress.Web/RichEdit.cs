// Stand-in for the DevExpress rich text editor (DevExpress.Web.ASPxRichEdit), which no registry serves here.
// Shows the opened document's text, read-only, in a <pre>.
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml }
}

namespace DevExpress.Web.ASPxRichEdit
{
    public class ASPxRichEdit : WebControl
    {
        string text;
        public ASPxRichEdit() : base(HtmlTextWriterTag.Pre) { }
        public string DocumentId { get; private set; }

        /// <summary>Opens a document given as bytes; RTF is shown with its control words removed.</summary>
        public void Open(string documentId, DevExpress.XtraRichEdit.DocumentFormat format, Func<byte[]> contentAccessor)
        {
            DocumentId = documentId;
            var bytes = contentAccessor() ?? new byte[0];
            text = Encoding.UTF8.GetString(bytes);
            if (format == DevExpress.XtraRichEdit.DocumentFormat.Rtf)
                text = System.Text.RegularExpressions.Regex.Replace(text.Replace("\\par", "\n"), @"\\[a-z]+-?\d* ?|[{}]", "");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(HttpUtility.HtmlEncode(text));
        }
    }
}
