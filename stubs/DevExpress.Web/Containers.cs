// Stand-in for DevExpress containers and misc controls (DevExpress.Web), which no registry serves here.
// Popup: a <div> shown only when ShowOnPageLoad; round panel / page control: plain <div>s; nav bar: lists of links;
// callback: a postback target raising Callback; upload control: <input type=file>.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>Content area of a popup or panel.</summary>
    public class PopupControlContentControl : Control { }

    public enum PopupHorizontalAlign { NotSet, WindowCenter, Center, LeftSides, RightSides }
    public enum PopupVerticalAlign { NotSet, WindowCenter, Middle, TopSides, BottomSides }

    /// <summary>Popup: a &lt;div&gt; around its child controls, hidden unless ShowOnPageLoad.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxPopupControl : WebControl, INamingContainer
    {
        public ASPxPopupControl() : base(HtmlTextWriterTag.Div) { }
        public string ClientInstanceName { get; set; }
        public string HeaderText { get; set; }
        public bool Modal { get; set; }
        public PopupHorizontalAlign PopupHorizontalAlign { get; set; }
        public PopupVerticalAlign PopupVerticalAlign { get; set; }
        /// <summary>
        /// Modal, PopupHorizontalAlign and PopupVerticalAlign are stored but never rendered. The
        /// popup therefore appears in the page flow where it is declared, unlike DevExpress, which
        /// places it over the page and can show or hide it from client script.
        /// </summary>
        public bool ShowOnPageLoad { get { return (bool)(ViewState["Show"] ?? false); } set { ViewState["Show"] = value; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!ShowOnPageLoad) writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(HeaderText)) writer.Write("<h3>" + HttpUtility.HtmlEncode(HeaderText) + "</h3>");
            base.RenderContents(writer);
        }
    }

    /// <summary>Panel with a header (a &lt;div&gt; around its child controls).</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxRoundPanel : WebControl
    {
        public ASPxRoundPanel() : base(HtmlTextWriterTag.Div) { }
        public string HeaderText { get; set; }
        public bool ShowHeader { get; set; } = true;
        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (ShowHeader && !string.IsNullOrEmpty(HeaderText)) writer.Write("<h3>" + HttpUtility.HtmlEncode(HeaderText) + "</h3>");
            base.RenderContents(writer);
        }
    }

    /// <summary>Page of a page control: a &lt;div&gt; around its child controls.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class TabPage : WebControl
    {
        public TabPage() : base(HtmlTextWriterTag.Div) { }
        public string Text { get; set; }
        public string Name { get; set; }
        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<h3>" + HttpUtility.HtmlEncode(Text) + "</h3>");
            base.RenderContents(writer);
        }
    }

    /// <summary>Tab pages (its TabPage children) shown one below the other; ActiveTabIndex kept across postbacks.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxPageControl : WebControl
    {
        public ASPxPageControl() : base(HtmlTextWriterTag.Div) { }
        public List<TabPage> TabPages { get { return Controls.OfType<TabPage>().ToList(); } }
        /// <summary>
        /// Only stored: nothing reads ActiveTabIndex when rendering, so every page shows, unlike
        /// DevExpress, which shows the active tab alone.
        /// </summary>
        public int ActiveTabIndex { get { return (int)(ViewState["Tab"] ?? 0); } set { ViewState["Tab"] = value; } }
    }

    public class CallbackEventArgs : EventArgs
    {
        public CallbackEventArgs(string parameter) { Parameter = parameter; }
        public string Parameter { get; }
        public string Result { get; set; }
    }

    public delegate void CallbackEventHandler(object source, CallbackEventArgs e);

    /// <summary>Server callback: a request carrying __CALLBACKID=UniqueID and __CALLBACKPARAM raises Callback and answers with Result.</summary>
    public class ASPxCallback : Control, ICallbackEventHandler
    {
        string result;
        /// <summary>
        /// These client events are never written to the page, here or in the upload control and
        /// global events, so their handlers do not run in this stub, unlike DevExpress.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        public string ClientInstanceName { get; set; }
        public event CallbackEventHandler Callback;
        public void RaiseCallbackEvent(string eventArgument)
        {
            var e = new CallbackEventArgs(eventArgument);
            Callback?.Invoke(this, e);
            result = e.Result;
        }
        public string GetCallbackResult() { return result; }
    }

    public class NavBarItem
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string NavigateUrl { get; set; }
        public string Target { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public object DataItem { get; set; }
        public ImageProperties Image { get; } = new ImageProperties();
    }

    public class NavBarItemCollection : List<NavBarItem>
    {
        public NavBarItem FindByName(string name) { return Find(i => i.Name == name); }
    }

    public class NavBarGroup
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public bool Visible { get; set; } = true;
        public bool Expanded { get; set; } = true;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public NavBarItemCollection Items { get; } = new NavBarItemCollection();
    }

    public class NavBarGroupCollection : List<NavBarGroup>
    {
        public NavBarGroup FindByName(string name) { return Find(g => g.Name == name); }
    }

    /// <summary>Navigation menu: one list of links per visible group.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxNavBar : WebControl
    {
        public ASPxNavBar() : base(HtmlTextWriterTag.Div) { }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public NavBarGroupCollection Groups { get; } = new NavBarGroupCollection();
        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (var g in Groups.Where(g => g.Visible))
            {
                writer.Write("<h4>" + HttpUtility.HtmlEncode(g.Text ?? g.Name) + "</h4><ul>");
                // Enabled and the group's Expanded are not read. A disabled item still renders as
                // a working link and a collapsed group still lists its items, unlike DevExpress.
                foreach (var i in g.Items.Where(i => i.Visible))
                    writer.Write("<li><a href=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(i.NavigateUrl ?? "#")) + "\"" + (string.IsNullOrEmpty(i.Target) ? "" : " target=\"" + HttpUtility.HtmlAttributeEncode(i.Target) + "\"") + ">" + HttpUtility.HtmlEncode(i.Text ?? i.Name) + "</a></li>");
                writer.Write("</ul>");
            }
        }
    }

    /// <summary>A posted file.</summary>
    public class UploadedFile
    {
        readonly HttpPostedFile file;
        public UploadedFile(HttpPostedFile file) { this.file = file; }
        public string FileName { get { return file == null ? "" : Path.GetFileName(file.FileName); } }
        public long ContentLength { get { return file == null ? 0 : file.ContentLength; } }
        public string ContentType { get { return file?.ContentType; } }
        public bool IsValid { get { return file != null && file.ContentLength > 0; } }
        public byte[] FileBytes
        {
            get
            {
                if (file == null) return new byte[0];
                var ms = new MemoryStream();
                file.InputStream.Position = 0;
                file.InputStream.CopyTo(ms);
                return ms.ToArray();
            }
        }
        public void SaveAs(string fileName) { file.SaveAs(fileName); }
    }

    public class FileUploadCompleteEventArgs : EventArgs
    {
        public FileUploadCompleteEventArgs(UploadedFile file) { UploadedFile = file; IsValid = true; }
        public UploadedFile UploadedFile { get; }
        public bool IsValid { get; set; }
        public string CallbackData { get; set; }
        public string ErrorText { get; set; }
    }

    public class UploadControlValidationSettings
    {
        public string[] AllowedFileExtensions { get; set; }
    }

    /// <summary>File input; on postback raises FileUploadComplete once per posted file.</summary>
    public class ASPxUploadControl : WebControl
    {
        public ASPxUploadControl() : base(HtmlTextWriterTag.Input) { }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public UploadControlValidationSettings ValidationSettings { get; } = new UploadControlValidationSettings();
        public string ClientInstanceName { get; set; }
        public UploadAdvancedModeSettings AdvancedModeSettings { get; } = new UploadAdvancedModeSettings();
        public bool MultiFileSelection { get; set; }
        public event EventHandler<FileUploadCompleteEventArgs> FileUploadComplete;
        public event EventHandler FilesUploadComplete;

        public UploadedFile[] UploadedFiles
        {
            get
            {
                var files = Page?.Request.Files;
                if (files == null) return new UploadedFile[0];
                return files.AllKeys.Select((k, i) => new { k, i }).Where(x => x.k == UniqueID).Select(x => new UploadedFile(files[x.i])).ToArray();
            }
        }
        public UploadedFile UploadedFile { get { return UploadedFiles.FirstOrDefault(); } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page != null && Page.Form != null) Page.Form.Enctype = "multipart/form-data";
            if (Page != null && Page.IsPostBack)
            {
                // ValidationSettings.AllowedFileExtensions is not checked, so a file of any
                // extension raises FileUploadComplete. IsValid, ErrorText and CallbackData set by
                // a handler are never read back, unlike DevExpress, which rejects disallowed
                // extensions and reports the error text to the client.
                var files = UploadedFiles.Where(f => f.ContentLength > 0).ToArray();
                foreach (var f in files) FileUploadComplete?.Invoke(this, new FileUploadCompleteEventArgs(f));
                if (files.Length > 0) FilesUploadComplete?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (MultiFileSelection) writer.AddAttribute("multiple", "multiple");
            base.AddAttributesToRender(writer);
        }
    }

    public class UploadAdvancedModeSettings
    {
        public string TemporaryFolder { get; set; }
    }

    /// <summary>Loading indicator: renders nothing.</summary>
    public class ASPxLoadingPanel : WebControl
    {
        public string ClientInstanceName { get; set; }
        public bool Modal { get; set; }
        /// <summary>
        /// DevExpress shows a loading overlay from client script; this stub has none to show.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) { }
    }

    /// <summary>Page-wide client events holder: renders nothing.</summary>
    public class ASPxGlobalEvents : Control
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        protected override void Render(HtmlTextWriter writer) { }
    }

    /// <summary>Culture helper.</summary>
    public static class DXCultureInfo
    {
        /// <summary>Request key naming the chosen UI culture (the key the pages' culture switch reads).</summary>
        public const string UICultureNameKey = "language";
    }
}

namespace DevExpress.Web.Internal
{
    /// <summary>Link shown in a grid cell.</summary>
    public class HyperLinkDisplayControl : System.Web.UI.WebControls.HyperLink
    {
        public System.Web.UI.WebControls.Unit ImageWidth { get; set; }
        public System.Web.UI.WebControls.Unit ImageHeight { get; set; }
    }
}

namespace DevExpress.Web.ASPxHtmlEditor
{
    /// <summary>HTML editor: a textarea holding the HTML.</summary>
    public class ASPxHtmlEditor : System.Web.UI.WebControls.TextBox
    {
        /// <summary>
        /// The HTML is edited as raw text, unlike DevExpress, whose editor offers a formatted
        /// design view with a toolbar.
        /// </summary>
        public ASPxHtmlEditor() { TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine; }
        public string Html { get { return Text; } set { Text = value; } }
        public string ClientInstanceName { get; set; }
    }
}
