// Stand-in for the DevExpress ASP.NET editors (DevExpress.Web), which no registry serves here.
// Each editor derives from the ASP.NET control it resembles and renders as plain HTML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>
    /// The client-side event strings are only stored and never rendered in this stub, unlike
    /// DevExpress, which wires them into the page's client script as event handlers.
    /// </summary>
    public class ClientSideEvents
    {
        public string Init { get; set; }
        public string Click { get; set; }
        public string ValueChanged { get; set; }
        public string SelectedIndexChanged { get; set; }
        public string CheckedChanged { get; set; }
        public string FileUploadComplete { get; set; }
        public string FilesUploadComplete { get; set; }
        public string ButtonClick { get; set; }
    }

    public class SpriteProperties
    {
        public string CssClass { get; set; }
        public string DisabledCssClass { get; set; }
    }

    /// <summary>Image of a control or item.</summary>
    public class ImageProperties
    {
        public string Url { get; set; }
        public SpriteProperties SpriteProperties { get; } = new SpriteProperties();
    }

    /// <summary>Text input (&lt;input type=text&gt;).</summary>
    [ValidationProperty("Text")]
    public class ASPxTextBox : TextBox
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        public string ClientInstanceName { get; set; }
        public string NullText { get; set; }
        public bool Password { get { return TextMode == TextBoxMode.Password; } set { TextMode = value ? TextBoxMode.Password : TextBoxMode.SingleLine; } }
        public object Value { get { return string.IsNullOrEmpty(Text) ? null : Text; } set { Text = value == null ? null : Convert.ToString(value); } }
        public bool ClientEnabled { get { return Enabled; } set { Enabled = value; } }
        /// <summary>
        /// ClientVisible is stored but never read when rendering here, so false does not hide the
        /// editor, unlike DevExpress, which renders the control hidden on the client.
        /// </summary>
        public bool ClientVisible { get; set; } = true;
        /// <summary>
        /// Theme and DisplayFormatString are ignored in this stub, while DevExpress applies the
        /// named theme and formats the shown value with the format string.
        /// </summary>
        public string Theme { get; set; }
        public string DisplayFormatString { get; set; }
        public bool IsValid { get; set; } = true;
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(NullText)) writer.AddAttribute("placeholder", NullText);
            base.AddAttributesToRender(writer);
        }
    }

    /// <summary>Multi-line text (&lt;textarea&gt;).</summary>
    public class ASPxMemo : ASPxTextBox
    {
        public ASPxMemo() { TextMode = TextBoxMode.MultiLine; }
    }

    public class ButtonEditClickEventArgs : EventArgs
    {
        public ButtonEditClickEventArgs(int buttonIndex) { ButtonIndex = buttonIndex; }
        public int ButtonIndex { get; }
    }

    /// <summary>Text input followed by a submit button raising ButtonClick.</summary>
    public class ASPxButtonEdit : ASPxTextBox, IPostBackEventHandler
    {
        public event EventHandler<ButtonEditClickEventArgs> ButtonClick;
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            writer.Write("<button type=\"button\" onclick=\"" + Page.ClientScript.GetPostBackEventReference(this, "0") + "\">...</button>");
        }
        public void RaisePostBackEvent(string eventArgument)
        {
            ButtonClick?.Invoke(this, new ButtonEditClickEventArgs(int.Parse(eventArgument)));
        }
    }

    /// <summary>Date input (&lt;input type=date&gt;) with its button.</summary>
    public class ASPxDateEdit : ASPxButtonEdit
    {
        public ASPxDateEdit() { TextMode = TextBoxMode.Date; }
        public DateTime Date
        {
            get { DateTime d; return DateTime.TryParse(Text, out d) ? d : DateTime.MinValue; }
            set { Text = value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd"); }
        }
        public new object Value
        {
            get { DateTime d; return DateTime.TryParse(Text, out d) ? (object)d : null; }
            set { Text = value == null ? "" : Convert.ToDateTime(value).ToString("yyyy-MM-dd"); }
        }
    }

    /// <summary>Number input (&lt;input type=number&gt;).</summary>
    public class ASPxSpinEdit : ASPxTextBox
    {
        public ASPxSpinEdit() { TextMode = TextBoxMode.Number; }
        public decimal Number
        {
            get { decimal d; return decimal.TryParse(Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0m; }
            set { Text = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }
        public new object Value { get { return string.IsNullOrEmpty(Text) ? null : (object)Number; } set { Text = value == null ? "" : Convert.ToDecimal(value).ToString(System.Globalization.CultureInfo.InvariantCulture); } }
        /// <summary>
        /// MinValue and MaxValue are not enforced here, unlike DevExpress, which keeps the entered
        /// number within that range.
        /// </summary>
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public NumberType NumberType { get; set; }
    }

    public enum NumberType { Float, Integer }

    /// <summary>Label (&lt;span&gt;).</summary>
    public class ASPxLabel : Label
    {
        public object Value { get { return Text; } set { Text = value == null ? null : Convert.ToString(value); } }
        public bool ClientVisible { get; set; } = true;
        public string ClientInstanceName { get; set; }
    }

    /// <summary>Check box (&lt;input type=checkbox&gt;).</summary>
    public class ASPxCheckBox : CheckBox
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        public string ClientInstanceName { get; set; }
        public object Value { get { return Checked; } set { Checked = value != null && Convert.ToBoolean(value); } }
        public bool ReadOnly { get { return !Enabled; } set { Enabled = !value; } }
        public bool ClientEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool ClientVisible { get; set; } = true;
        public ImageProperties CheckedImage { get; } = new ImageProperties();
    }

    /// <summary>Push button (&lt;input type=submit&gt;).</summary>
    public class ASPxButton : Button
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        public string ClientInstanceName { get; set; }
        /// <summary>
        /// AutoPostBack only switches UseSubmitBehavior, and an ASP.NET Button with
        /// UseSubmitBehavior false still posts back through __doPostBack, so false does not stop
        /// the postback as it does in DevExpress.
        /// </summary>
        public bool AutoPostBack { get { return UseSubmitBehavior; } set { UseSubmitBehavior = value; } }
        public bool ClientEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool ClientVisible { get; set; } = true;
        public string Theme { get; set; }
        /// <summary>Toggle state of a button of a group (kept across postbacks).</summary>
        public bool Checked { get { return (bool)(ViewState["Checked"] ?? false); } set { ViewState["Checked"] = value; } }
    }

    /// <summary>Image (&lt;img&gt;).</summary>
    public class ASPxImage : Image
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        public string ClientInstanceName { get; set; }
    }

    /// <summary>Item of a combo or list box.</summary>
    [Serializable]
    public class ListEditItem
    {
        public ListEditItem() { }
        public ListEditItem(string text) { Text = text; Value = text; }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        public object Value { get; set; }
        public string ImageUrl { get; set; }
        public int Index { get; internal set; }
        public bool Selected { get; set; }
    }

    [Serializable]
    public class ListEditItemCollection : List<ListEditItem>
    {
        public ListEditItem Add(string text, object value) { var i = new ListEditItem(text, value); Add(i); return i; }
        public ListEditItem Add(string text) { var i = new ListEditItem(text); Add(i); return i; }
        public ListEditItem FindByValue(object value) { return Find(i => Equals(Convert.ToString(i.Value), Convert.ToString(value))); }
        public int IndexOfValue(object value) { return FindIndex(i => Equals(Convert.ToString(i.Value), Convert.ToString(value))); }
        public void AddRange(IEnumerable<string> texts) { foreach (var t in texts) Add(t); }
    }

    /// <summary>Drop-down list (&lt;select&gt;) filled from Items or from DataSource (TextField/ValueField).</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxListEdit : WebControl, IPostBackDataHandler
    {
        protected ASPxListEdit() : base(HtmlTextWriterTag.Select) { }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListEditItemCollection Items { get { return (ListEditItemCollection)(ViewState["Items"] ?? (ViewState["Items"] = new ListEditItemCollection())); } }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        public string ClientInstanceName { get; set; }
        public object DataSource { get; set; }
        public string DataSourceID { get; set; }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        /// <summary>
        /// ValueType is ignored here, so item values keep the type they were given, unlike
        /// DevExpress, which converts them to ValueType.
        /// </summary>
        public Type ValueType { get; set; }
        public string TextFormatString { get; set; }
        public bool AutoPostBack { get; set; }
        public bool ReadOnly { get; set; }
        public bool ClientEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool ClientVisible { get; set; } = true;
        public string NullText { get; set; }
        public string Theme { get; set; }
        public int SelectedIndex { get { return (int)(ViewState["SelectedIndex"] ?? -1); } set { ViewState["SelectedIndex"] = value; } }
        public ListEditItem SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null; }
            set { SelectedIndex = value == null ? -1 : Items.IndexOf(value); }
        }
        public object Value
        {
            get { return SelectedItem?.Value; }
            set { SelectedIndex = value == null ? -1 : Items.IndexOfValue(value); }
        }
        public string Text
        {
            get { return SelectedItem?.Text ?? ""; }
            set { SelectedIndex = Items.FindIndex(i => i.Text == value); }
        }
        public event EventHandler ValueChanged;
        public event EventHandler SelectedIndexChanged;
        public event EventHandler DataBound;

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            object data = DataSource;
            if (data == null && !string.IsNullOrEmpty(DataSourceID))
            {
                var ds = NamingContainer.FindControl(DataSourceID) as IDataSource ?? Page?.FindControl(DataSourceID) as IDataSource;
                if (ds != null)
                {
                    IEnumerable result = null;
                    ds.GetView("").Select(DataSourceSelectArguments.Empty, r => result = r);
                    data = result;
                }
            }
            var items = data as IEnumerable;
            if (items != null)
            {
                object selected = Value;
                Items.Clear();
                foreach (var row in items)
                {
                    string text = string.IsNullOrEmpty(TextField) ? Convert.ToString(row) : Convert.ToString(DataBinder.Eval(row, TextField));
                    object value = string.IsNullOrEmpty(ValueField) ? row : DataBinder.Eval(row, ValueField);
                    if (!string.IsNullOrEmpty(TextFormatString)) text = string.Format(TextFormatString, text);
                    Items.Add(text, value);
                }
                Value = selected;
            }
            DataBound?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page != null && !Page.IsPostBack && (DataSource != null || !string.IsNullOrEmpty(DataSourceID)) && Items.Count == 0) DataBind();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page?.RegisterRequiresPostBack(this);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (AutoPostBack && Page != null) writer.AddAttribute("onchange", Page.ClientScript.GetPostBackEventReference(this, ""));
            if (ReadOnly || !Enabled) writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (RenderSize > 1) writer.AddAttribute("size", RenderSize.ToString());
            base.AddAttributesToRender(writer);
        }

        protected virtual int RenderSize { get { return 0; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<option value=\"-1\"></option>");
            for (int i = 0; i < Items.Count; i++)
                writer.Write("<option value=\"" + i + "\"" + (i == SelectedIndex ? " selected=\"selected\"" : "") + ">" + System.Web.HttpUtility.HtmlEncode(Items[i].Text) + "</option>");
        }

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            int index;
            if (ReadOnly || !int.TryParse(postCollection[postDataKey], out index)) return false;
            if (index == SelectedIndex) return false;
            SelectedIndex = index;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ASPxComboBox : ASPxListEdit
    {
        /// <summary>
        /// DropDownStyle and IncrementalFilteringMode are ignored: this stub always renders a plain
        /// select, so no free text can be typed and no filtering happens while typing, unlike
        /// DevExpress.
        /// </summary>
        public DropDownStyle DropDownStyle { get; set; }
        public IncrementalFilteringMode IncrementalFilteringMode { get; set; }
    }

    public enum DropDownStyle { DropDownList, DropDown }
    public enum IncrementalFilteringMode { None, StartsWith, Contains }

    public class ASPxListBox : ASPxListEdit
    {
        protected override int RenderSize { get { return 6; } }
    }

    /// <summary>Drop-down editor: a text box whose text is its key value; its drop-down content is its DropDownWindowTemplate.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxDropDownEdit : ASPxTextBox, INamingContainer
    {
        public object KeyValue { get { return string.IsNullOrEmpty(Text) ? null : Text; } set { Text = value == null ? null : Convert.ToString(value); } }
        /// <summary>The drop-down's content (a list box the page finds by its ID).</summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate DropDownWindowTemplate { get; set; }
        protected override ControlCollection CreateControlCollection() { return new ControlCollection(this); }
        /// <summary>The template's controls are children (TextBox would take only text).</summary>
        protected override void AddParsedSubObject(object obj) { if (obj is Control) Controls.Add((Control)obj); }
        protected override void OnInit(EventArgs e)
        {
            DropDownWindowTemplate?.InstantiateIn(this);
            base.OnInit(e);
        }
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            RenderChildren(writer);
        }
    }
}
