// Stand-in for the DevExpress grid (DevExpress.Web.ASPxGridView), which no registry serves here.
// Renders a plain HTML table of the rows of its DataSource (or DataSourceID), one column per declared
// data column, or per public property when no column is declared; selection is a check box per row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public enum GridViewRowType { Data, Group, Header, Footer, Detail, EmptyDataRow, Filter, InlineEdit, EditForm, Preview }

    public class GridViewColumn
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>
        /// VisibleIndex does not order the columns here; they render in collection order, unlike
        /// DevExpress, which arranges them by VisibleIndex.
        /// </summary>
        public int VisibleIndex { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public Unit Width { get; set; }
        public ASPxGridView Grid { get; internal set; }
        public virtual string Key { get { return Name; } }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public GridViewDataColumn() { }
        public GridViewDataColumn(string fieldName) { FieldName = fieldName; }
        public GridViewDataColumn(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public string FieldName { get; set; }
        public int GroupIndex { get; set; } = -1;
        public override string Key { get { return Name ?? FieldName; } }
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDataItemTemplateContainer))]
        public ITemplate DataItemTemplate { get; set; }
        internal virtual string Format(object value) { return Convert.ToString(value); }
    }

    public class GridViewDataTextColumn : GridViewDataColumn
    {
        public GridViewDataTextColumn() { }
        public GridViewDataTextColumn(string fieldName) : base(fieldName) { }
        public string DisplayFormatString { get { return PropertiesTextEdit.DisplayFormatString; } set { PropertiesTextEdit.DisplayFormatString = value; } }
        public TextEditProperties PropertiesTextEdit { get; } = new TextEditProperties();
        internal override string Format(object value)
        {
            return string.IsNullOrEmpty(DisplayFormatString) || value == null ? Convert.ToString(value) : string.Format(DisplayFormatString.Contains("{") ? DisplayFormatString : "{0:" + DisplayFormatString + "}", value);
        }
    }
    public class TextEditProperties
    {
        public string DisplayFormatString { get; set; }
    }

    /// <summary>
    /// The check, combo box and hyperlink columns render their value as plain text here, while
    /// DevExpress shows a check box, the matching item's display text and a link.
    /// </summary>
    public class GridViewDataCheckColumn : GridViewDataColumn { }
    public class GridViewDataDateColumn : GridViewDataTextColumn { }
    public class GridViewDataComboBoxColumn : GridViewDataColumn { }
    public class GridViewDataHyperLinkColumn : GridViewDataColumn { }
    public class GridViewCommandColumn : GridViewColumn
    {
        public bool ShowSelectCheckbox { get; set; }
    }

    public class GridViewColumnCollection : List<GridViewColumn>
    {
        public GridViewColumn this[string name] { get { return Find(c => c.Key == name || (c as GridViewDataColumn)?.FieldName == name || c.Caption == name); } }
    }

    public class GridViewDataItemTemplateContainer : Control, IDataItemContainer, INamingContainer
    {
        public GridViewDataItemTemplateContainer(ASPxGridView grid, object dataItem, int visibleIndex, GridViewDataColumn column)
        { Grid = grid; DataItem = dataItem; VisibleIndex = visibleIndex; Column = column; }
        public ASPxGridView Grid { get; }
        public object DataItem { get; }
        public int VisibleIndex { get; }
        public GridViewDataColumn Column { get; }
        public object KeyValue { get { return Grid.GetRowKey(VisibleIndex); } }
        public string Text { get { return Column.Format(DataBinder.Eval(DataItem, Column.FieldName)); } }
        public int ItemIndex { get { return VisibleIndex; } }
        int IDataItemContainer.DataItemIndex { get { return VisibleIndex; } }
        int IDataItemContainer.DisplayIndex { get { return VisibleIndex; } }
    }

    public class GridViewSelection
    {
        readonly ASPxGridView grid;
        internal GridViewSelection(ASPxGridView grid) { this.grid = grid; }
        internal HashSet<string> Keys { get { return grid.SelectedKeys; } }
        public void SelectRowByKey(object key) { Keys.Add(Convert.ToString(key)); }
    }

    public class GridViewDetailRows
    {
        readonly ASPxGridView grid;
        internal GridViewDetailRows(ASPxGridView grid) { this.grid = grid; }
        public void ExpandRow(int visibleIndex) { grid.ExpandedKeys.Add(Convert.ToString(grid.GetRowKey(visibleIndex))); }
        public void CollapseRow(int visibleIndex) { grid.ExpandedKeys.Remove(Convert.ToString(grid.GetRowKey(visibleIndex))); }
        public void ExpandRowByKey(object key) { grid.ExpandedKeys.Add(Convert.ToString(key)); }
    }

    public class ASPxGridViewBehaviorSettings
    {
        public bool AllowGroup { get; set; }
    }

    public class ASPxGridViewSettings
    {
        /// <summary>
        /// ShowTitlePanel is ignored in this stub; DevExpress renders a title panel above the grid
        /// when it is true.
        /// </summary>
        public bool ShowTitlePanel { get; set; }
    }

    public class ASPxGridViewTemplates
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDataItemTemplateContainer))]
        public ITemplate DetailRow { get; set; }
    }

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
        public string Parameters { get; }
    }

    public class ASPxGridViewTableRowEventArgs : EventArgs
    {
        readonly ASPxGridView grid;
        public ASPxGridViewTableRowEventArgs(ASPxGridView grid, TableRow row, GridViewRowType rowType, int visibleIndex)
        { this.grid = grid; Row = row; RowType = rowType; VisibleIndex = visibleIndex; }
        public TableRow Row { get; }
        public GridViewRowType RowType { get; }
        public int VisibleIndex { get; }
        public object KeyValue { get { return grid.GetRowKey(VisibleIndex); } }
        public object GetValue(string fieldName) { return grid.GetRowValues(VisibleIndex, fieldName); }
    }

    public class ASPxGridViewTableDataCellEventArgs : EventArgs
    {
        readonly ASPxGridView grid;
        public ASPxGridViewTableDataCellEventArgs(ASPxGridView grid, TableCell cell, GridViewDataColumn column, int visibleIndex)
        { this.grid = grid; Cell = cell; DataColumn = column; VisibleIndex = visibleIndex; }
        public TableCell Cell { get; }
        public GridViewDataColumn DataColumn { get; }
        public int VisibleIndex { get; }
        public object CellValue { get { return grid.GetRowValues(VisibleIndex, DataColumn.FieldName); } }
        public object KeyValue { get { return grid.GetRowKey(VisibleIndex); } }
        public object GetValue(string fieldName) { return grid.GetRowValues(VisibleIndex, fieldName); }
    }

    public class ASPxGridViewDetailRowEventArgs : EventArgs
    {
        public ASPxGridViewDetailRowEventArgs(int visibleIndex, bool expanded) { VisibleIndex = visibleIndex; Expanded = expanded; }
        public int VisibleIndex { get; }
        public bool Expanded { get; }
    }

    public class ASPxGridViewDetailRowButtonEventArgs : EventArgs
    {
        public ASPxGridViewDetailRowButtonEventArgs(int visibleIndex) { VisibleIndex = visibleIndex; }
        public int VisibleIndex { get; }
    }

    public enum DefaultBoolean { Default, True, False }

    public class ASPxGridViewColumnDisplayTextEventArgs : EventArgs
    {
        readonly ASPxGridView grid;
        public ASPxGridViewColumnDisplayTextEventArgs(ASPxGridView grid, GridViewDataColumn column, int visibleIndex, object value)
        { this.grid = grid; Column = column; VisibleIndex = visibleIndex; Value = value; DisplayText = column.Format(value); }
        public GridViewDataColumn Column { get; }
        public int VisibleIndex { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
        public object GetFieldValue(string fieldName) { return grid.GetRowValues(VisibleIndex, fieldName); }
    }

    /// <summary>Plain table grid.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxGridView : WebControl, INamingContainer, IPostBackEventHandler
    {
        List<object> rows = new List<object>();

        public ASPxGridView() : base(HtmlTextWriterTag.Table) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ASPxGridViewBehaviorSettings SettingsBehavior { get; } = new ASPxGridViewBehaviorSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ASPxGridViewSettings Settings { get; } = new ASPxGridViewSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ASPxGridViewTemplates Templates { get; } = new ASPxGridViewTemplates();
        public string ClientInstanceName { get; set; }
        public object DataSource { get; set; }
        public string DataSourceID { get; set; }
        public string KeyFieldName { get; set; }
        public bool AutoGenerateColumns { get; set; } = true;
        public string Theme { get; set; }
        /// <summary>
        /// SearchPanelFilter is ignored here, unlike DevExpress, which filters the shown rows by
        /// it.
        /// </summary>
        public string SearchPanelFilter { get; set; }
        public GridViewSelection Selection { get { return new GridViewSelection(this); } }
        public GridViewDetailRows DetailRows { get { return new GridViewDetailRows(this); } }
        internal HashSet<string> SelectedKeys { get { return (HashSet<string>)(ViewState["Sel"] ?? (ViewState["Sel"] = new HashSet<string>())); } }
        internal HashSet<string> ExpandedKeys { get { return (HashSet<string>)(ViewState["Exp"] ?? (ViewState["Exp"] = new HashSet<string>())); } }
        List<string> GroupFields { get { return (List<string>)(ViewState["Grp"] ?? (ViewState["Grp"] = new List<string>())); } }

        public event EventHandler DataBound;
        public event EventHandler BeforePerformDataSelect;
        public event EventHandler<ASPxGridViewCustomCallbackEventArgs> CustomCallback;
        public event EventHandler<ASPxGridViewTableRowEventArgs> HtmlRowCreated;
        public event EventHandler<ASPxGridViewTableRowEventArgs> HtmlRowPrepared;
        public event EventHandler<ASPxGridViewTableDataCellEventArgs> HtmlDataCellPrepared;
        public event EventHandler<ASPxGridViewDetailRowEventArgs> DetailRowExpandedChanged;
        public event EventHandler<ASPxGridViewDetailRowButtonEventArgs> DetailRowGetButtonVisibility;
        public event EventHandler<ASPxGridViewColumnDisplayTextEventArgs> CustomColumnDisplayText;
        public event EventHandler<Data.ASPxDataInsertingEventArgs> RowInserting;

        public int VisibleRowCount { get { return rows.Count; } }
        public int GroupCount { get { return GroupFields.Count; } }

        /// <summary>Groups by the column's field and gives its group index.</summary>
        public int GroupBy(GridViewColumn column)
        {
            var f = (column as GridViewDataColumn)?.FieldName;
            if (f != null && !GroupFields.Contains(f)) GroupFields.Add(f);
            return GroupFields.IndexOf(f);
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            BeforePerformDataSelect?.Invoke(this, EventArgs.Empty);
            object data = DataSource;
            if (data == null && !string.IsNullOrEmpty(DataSourceID))
            {
                var ds = (NamingContainer?.FindControl(DataSourceID) ?? Page?.FindControl(DataSourceID)) as IDataSource;
                if (ds != null)
                {
                    IEnumerable result = null;
                    ds.GetView("").Select(DataSourceSelectArguments.Empty, r => result = r);
                    data = result;
                }
            }
            if (data is IListSource) data = ((IListSource)data).GetList();
            rows = data is IEnumerable ? ((IEnumerable)data).Cast<object>().ToList() : new List<object>();
            // Grouping only sorts the rows by the group fields here; no group rows are rendered,
            // unlike DevExpress, which shows a group row per group value.
            foreach (var f in GroupFields.AsEnumerable().Reverse())
                rows = rows.OrderBy(r => DataBinder.Eval(r, f) as IComparable).ToList();
            ChildControlsCreated = false;
            DataBound?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (rows.Count == 0 && (DataSource != null || !string.IsNullOrEmpty(DataSourceID))) DataBind();
            base.OnPreRender(e);
        }

        public object GetRow(int visibleIndex) { return visibleIndex >= 0 && visibleIndex < rows.Count ? rows[visibleIndex] : null; }

        /// <summary>
        /// Always 0 in this stub, since no group rows exist; in DevExpress a row's level follows
        /// its grouping depth.
        /// </summary>
        public int GetRowLevel(int visibleIndex) { return 0; }

        internal object GetRowKey(int visibleIndex)
        {
            var row = GetRow(visibleIndex);
            return row == null || string.IsNullOrEmpty(KeyFieldName) ? null : DataBinder.Eval(row, KeyFieldName);
        }

        public object GetRowValues(int visibleIndex, params string[] fieldNames)
        {
            var row = GetRow(visibleIndex);
            if (row == null) return null;
            if (fieldNames.Length == 1 && !fieldNames[0].Contains(";")) return DataBinder.Eval(row, fieldNames[0]);
            var names = fieldNames.Length == 1 ? fieldNames[0].Split(';') : fieldNames;
            return names.Select(n => DataBinder.Eval(row, n)).ToArray();
        }

        public List<object> GetSelectedFieldValues(params string[] fieldNames)
        {
            var list = new List<object>();
            for (int i = 0; i < rows.Count; i++)
                if (SelectedKeys.Contains(Convert.ToString(GetRowKey(i)))) list.Add(GetRowValues(i, fieldNames));
            return list;
        }

        public object GetMasterRowKeyValue()
        {
            var container = NamingContainer as GridViewDataItemTemplateContainer;
            return container?.KeyValue;
        }

        public bool IsRowExpanded(int visibleIndex) { return ExpandedKeys.Contains(Convert.ToString(GetRowKey(visibleIndex))); }

        public void ExpandDetailRow(int visibleIndex) { DetailRows.ExpandRow(visibleIndex); }
        public void CollapseDetailRow(int visibleIndex) { DetailRows.CollapseRow(visibleIndex); }

        public Control FindGroupRowTemplateControl(int visibleIndex, string id) { return FindControl("r" + visibleIndex)?.FindControl(id); }

        /// <summary>The layout is the list of visible column keys, one per line.</summary>
        public string SaveClientLayout() { return string.Join("\n", Columns.Where(c => c.Visible).Select(c => c.Key)); }
        /// <summary>
        /// This layout keeps only which columns are visible; the DevExpress layout string also
        /// holds state such as sorting, grouping and column order, so the two formats cannot be
        /// swapped.
        /// </summary>
        public void LoadClientLayout(string layout)
        {
            if (string.IsNullOrEmpty(layout)) return;
            var visible = new HashSet<string>(layout.Split('\n'));
            foreach (var c in Columns) c.Visible = visible.Contains(c.Key);
        }

        public void PerformCallback(string parameters) { OnCustomCallback(parameters); }
        protected virtual void OnCustomCallback(string parameters) { CustomCallback?.Invoke(this, new ASPxGridViewCustomCallbackEventArgs(parameters)); }

        IEnumerable<GridViewColumn> ShownColumns()
        {
            if (Columns.Count > 0 || !AutoGenerateColumns || rows.Count == 0) return Columns.Where(c => c.Visible);
            return TypeDescriptor.GetProperties(rows[0]).Cast<PropertyDescriptor>()
                .Where(p => p.PropertyType.IsPrimitive || p.PropertyType.IsEnum || p.PropertyType == typeof(string) || p.PropertyType == typeof(decimal) || p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(Guid) || Nullable.GetUnderlyingType(p.PropertyType) != null)
                .Select(p => (GridViewColumn)new GridViewDataTextColumn(p.Name) { Caption = p.Name });
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            var columns = ShownColumns().ToList();
            bool selectable = columns.OfType<GridViewCommandColumn>().Any(c => c.ShowSelectCheckbox);
            var header = new TableHeaderRow();
            foreach (var c in columns) header.Cells.Add(new TableHeaderCell { Text = HttpUtility.HtmlEncode(c.Caption ?? (c as GridViewDataColumn)?.FieldName ?? c.Name) });
            Controls.Add(header);
            HtmlRowCreated?.Invoke(this, new ASPxGridViewTableRowEventArgs(this, header, GridViewRowType.Header, -1));
            var bound = new List<Control>();
            // Every row goes into one table with no pager, unlike DevExpress, which splits the
            // rows into pages by default.
            for (int i = 0; i < rows.Count; i++)
            {
                var row = new TableRow { ID = "r" + i };
                foreach (var c in columns)
                {
                    var cell = new TableCell();
                    var dc = c as GridViewDataColumn;
                    if (c is GridViewCommandColumn && selectable)
                        cell.Text = "<input type=\"checkbox\" name=\"" + UniqueID + "$sel\" value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(GetRowKey(i))) + "\"" + (SelectedKeys.Contains(Convert.ToString(GetRowKey(i))) ? " checked=\"checked\"" : "") + " />";
                    else if (dc != null && dc.DataItemTemplate != null)
                    {
                        var container = new GridViewDataItemTemplateContainer(this, rows[i], i, dc);
                        dc.DataItemTemplate.InstantiateIn(container);
                        cell.Controls.Add(container);
                        bound.Add(container);
                    }
                    else if (dc != null && !string.IsNullOrEmpty(dc.FieldName))
                    {
                        var value = DataBinder.Eval(rows[i], dc.FieldName);
                        var args = new ASPxGridViewColumnDisplayTextEventArgs(this, dc, i, value);
                        CustomColumnDisplayText?.Invoke(this, args);
                        cell.Text = HttpUtility.HtmlEncode(args.DisplayText);
                        HtmlDataCellPrepared?.Invoke(this, new ASPxGridViewTableDataCellEventArgs(this, cell, dc, i));
                    }
                    row.Cells.Add(cell);
                }
                Controls.Add(row);
                // Bound once in the page's tree, where Eval finds the row as the data item.
                foreach (var container in bound) container.DataBind();
                bound.Clear();
                HtmlRowCreated?.Invoke(this, new ASPxGridViewTableRowEventArgs(this, row, GridViewRowType.Data, i));
                HtmlRowPrepared?.Invoke(this, new ASPxGridViewTableRowEventArgs(this, row, GridViewRowType.Data, i));
                // No expand button is rendered per row and DetailRowGetButtonVisibility is not
                // raised while rendering, so rows expand only through server calls or an "expand|"
                // postback, unlike DevExpress, which shows a detail button.
                if (Templates.DetailRow != null && IsRowExpanded(i))
                {
                    var detail = new TableRow { ID = "d" + i };
                    var cell = new TableCell { ColumnSpan = Math.Max(1, columns.Count) };
                    var container = new GridViewDataItemTemplateContainer(this, rows[i], i, null);
                    Templates.DetailRow.InstantiateIn(container);
                    cell.Controls.Add(container);
                    detail.Cells.Add(cell);
                    Controls.Add(detail);
                    container.DataBind();
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Rows of a data source control are there before postback events, so template controls can raise theirs.
            if (rows.Count == 0 && !string.IsNullOrEmpty(DataSourceID)) DataBind();
            if (Page != null && Page.IsPostBack)
            {
                var posted = Page.Request.Form[UniqueID + "$sel"];
                if (posted != null || Columns.OfType<GridViewCommandColumn>().Any(c => c.ShowSelectCheckbox))
                {
                    SelectedKeys.Clear();
                    if (posted != null) foreach (var k in posted.Split(',')) SelectedKeys.Add(k);
                }
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            EnsureChildControls();
            base.RenderContents(writer);
        }

        /// <summary>Posted back by a "__doPostBack(id, 'expand|i')" link or a custom callback.</summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument != null && eventArgument.StartsWith("expand|"))
            {
                int i = int.Parse(eventArgument.Substring(7));
                bool expanded = !IsRowExpanded(i);
                if (expanded) ExpandDetailRow(i); else CollapseDetailRow(i);
                DetailRowExpandedChanged?.Invoke(this, new ASPxGridViewDetailRowEventArgs(i, expanded));
            }
            else OnCustomCallback(eventArgument);
        }

        internal void RaiseRowInserting(Data.ASPxDataInsertingEventArgs e) { RowInserting?.Invoke(this, e); }
        internal void RaiseDetailRowGetButtonVisibility(ASPxGridViewDetailRowButtonEventArgs e) { DetailRowGetButtonVisibility?.Invoke(this, e); }
    }
}

namespace DevExpress.Web.Data
{
    public class ASPxDataInsertingEventArgs : System.ComponentModel.CancelEventArgs
    {
        public System.Collections.Specialized.OrderedDictionary NewValues { get; } = new System.Collections.Specialized.OrderedDictionary();
    }
}
