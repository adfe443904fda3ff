// Stand-in for the DevExpress tree list (DevExpress.Web.ASPxTreeList), which no registry serves here.
// Builds nodes from its DataSource by KeyFieldName/ParentFieldName and renders them as a plain table,
// children indented under their parent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxTreeList
{
    public class TreeListDataColumn
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TreeListDataCellTemplateContainer))]
        public ITemplate DataCellTemplate { get; set; }
    }
    public class TreeListTextColumn : TreeListDataColumn { }

    public class TreeListColumnCollection : List<TreeListDataColumn> { }

    public class TreeListNode
    {
        internal readonly List<TreeListNode> children = new List<TreeListNode>();
        public TreeListNode(string key, object dataItem, TreeListNode parent) { Key = key; DataItem = dataItem; ParentNode = parent; }
        public string Key { get; }
        public object DataItem { get; }
        public TreeListNode ParentNode { get; }
        public IList<TreeListNode> ChildNodes { get { return children; } }
        public bool HasChildren { get { return children.Count > 0; } }
        public bool Expanded { get; set; }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        public object GetValue(string fieldName) { return DataItem == null ? null : DataBinder.Eval(DataItem, fieldName); }
        public object this[string fieldName] { get { return GetValue(fieldName); } }
        /// <summary>Expands every ancestor so the node is shown.</summary>
        public void MakeVisible() { for (var p = ParentNode; p != null; p = p.ParentNode) p.Expanded = true; }
    }

    /// <summary>Walks the nodes depth first.</summary>
    public class TreeListNodeIterator
    {
        readonly Stack<TreeListNode> pending = new Stack<TreeListNode>();
        public TreeListNodeIterator(TreeListNode start) { Current = start; }
        public TreeListNode Current { get; private set; }
        public TreeListNode GetNext()
        {
            if (Current != null) foreach (var c in Current.ChildNodes.Reverse()) pending.Push(c);
            Current = pending.Count > 0 ? pending.Pop() : null;
            return Current;
        }
    }

    public class TreeListDataCellTemplateContainer : Control, IDataItemContainer
    {
        public TreeListDataCellTemplateContainer(TreeListNode node, TreeListDataColumn column, int index) { Node = node; Column = column; ItemIndex = index; }
        public TreeListNode Node { get; }
        public TreeListDataColumn Column { get; }
        public object DataItem { get { return Node.DataItem; } }
        public string NodeKey { get { return Node.Key; } }
        public int ItemIndex { get; }
        public object Value { get { return Node.GetValue(Column.FieldName); } }
        public string Text { get { return Convert.ToString(Value); } }
        public object GetValue(string fieldName) { return Node.GetValue(fieldName); }
        int IDataItemContainer.DataItemIndex { get { return ItemIndex; } }
        int IDataItemContainer.DisplayIndex { get { return ItemIndex; } }
    }

    public class TreeListHtmlRowEventArgs : EventArgs
    {
        public TreeListHtmlRowEventArgs(TreeListNode node, TableRow row) { Node = node; Row = row; }
        public TreeListNode Node { get; }
        public TableRow Row { get; }
        public string NodeKey { get { return Node.Key; } }
        public int Level { get { return Node.Level; } }
        public object GetValue(string fieldName) { return Node.GetValue(fieldName); }
    }

    public class TreeListNodeCancelEventArgs : CancelEventArgs
    {
        public TreeListNodeCancelEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
    }

    public class TreeListSettings
    {
        /// <summary>
        /// GridLines, ShowTreeLines and SuppressOuterGridLines are never read here, whereas
        /// DevExpress draws the table and tree lines by them.
        /// </summary>
        public GridLines GridLines { get; set; }
        public bool ShowTreeLines { get; set; }
        public bool SuppressOuterGridLines { get; set; }
        public bool ShowColumnHeaders { get; set; } = true;
    }

    public class BorderSettings
    {
        public BorderStyle BorderStyle { get; set; }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxTreeList : WebControl, INamingContainer, IPostBackEventHandler
    {
        public ASPxTreeList() : base(HtmlTextWriterTag.Table) { }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TreeListSettings Settings { get; } = new TreeListSettings();
        /// <summary>
        /// Never read, as is ClientInstanceName: no client-side object is written, unlike
        /// DevExpress.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        public string ClientInstanceName { get; set; }
        public object DataSource { get; set; }
        public string DataSourceID { get; set; }
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public BorderSettings Border { get; } = new BorderSettings();
        public TreeListNode RootNode { get; private set; } = new TreeListNode(null, null, null);
        HashSet<string> Expanded { get { return (HashSet<string>)(ViewState["Exp"] ?? (ViewState["Exp"] = new HashSet<string>())); } }

        public event EventHandler<TreeListHtmlRowEventArgs> HtmlRowPrepared;
        public event EventHandler<TreeListNodeCancelEventArgs> NodeExpanding;
        public event EventHandler DataBound;

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            object data = DataSource;
            if (data == null && !string.IsNullOrEmpty(DataSourceID))
            {
                var ds = (NamingContainer?.FindControl(DataSourceID) ?? Page?.FindControl(DataSourceID)) as IDataSource;
                if (ds != null) ds.GetView("").Select(DataSourceSelectArguments.Empty, r => data = r);
            }
            var items = (data as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            RootNode = new TreeListNode(null, null, null);
            var nodes = items.Select(i => new { item = i, key = Convert.ToString(string.IsNullOrEmpty(KeyFieldName) ? null : DataBinder.Eval(i, KeyFieldName)), parent = string.IsNullOrEmpty(ParentFieldName) ? null : Convert.ToString(DataBinder.Eval(i, ParentFieldName)) }).ToList();
            var byKey = new Dictionary<string, TreeListNode>();
            Action<TreeListNode> add = null;
            add = parent =>
            {
                foreach (var n in nodes.Where(n => parent.Key == null ? string.IsNullOrEmpty(n.parent) || !nodes.Any(p => p.key == n.parent) : n.parent == parent.Key))
                {
                    if (n.key != null && byKey.ContainsKey(n.key)) continue;
                    var node = new TreeListNode(n.key, n.item, parent.Key == null ? null : parent) { Expanded = n.key != null && Expanded.Contains(n.key) };
                    if (n.key != null) byKey[n.key] = node;
                    parent.children.Add(node);
                    add(node);
                }
            };
            add(RootNode);
            ChildControlsCreated = false;
            DataBound?.Invoke(this, EventArgs.Empty);
        }

        IEnumerable<TreeListNode> All()
        {
            var it = new TreeListNodeIterator(RootNode);
            while (it.GetNext() != null) yield return it.Current;
        }

        public void ExpandAll() { foreach (var n in All()) { n.Expanded = true; if (n.Key != null) Expanded.Add(n.Key); } }
        public TreeListNode FindNodeByKeyValue(string key) { return All().FirstOrDefault(n => n.Key == key); }

        protected override void OnPreRender(EventArgs e)
        {
            if (!RootNode.HasChildren && (DataSource != null || !string.IsNullOrEmpty(DataSourceID))) DataBind();
            base.OnPreRender(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (Border.BorderStyle != BorderStyle.NotSet) BorderStyle = Border.BorderStyle;
            base.AddAttributesToRender(writer);
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            var columns = Columns.Where(c => c.Visible).ToList();
            if (Settings.ShowColumnHeaders)
            {
                var header = new TableHeaderRow();
                foreach (var c in columns) header.Cells.Add(new TableHeaderCell { Text = HttpUtility.HtmlEncode(c.Caption ?? c.FieldName) });
                Controls.Add(header);
            }
            int index = 0;
            Action<TreeListNode> render = null;
            render = parent =>
            {
                foreach (var node in parent.ChildNodes)
                {
                    var row = new TableRow();
                    for (int ci = 0; ci < columns.Count; ci++)
                    {
                        var c = columns[ci];
                        var cell = new TableCell();
                        if (ci == 0)
                        {
                            cell.Style.Add("padding-left", (node.Level * 16) + "px");
                            if (node.HasChildren)
                                cell.Controls.Add(new LiteralControl("<a href=\"javascript:" + Page.ClientScript.GetPostBackEventReference(this, node.Key).Replace("\"", "&quot;") + "\">" + (node.Expanded ? "-" : "+") + "</a> "));
                        }
                        if (c.DataCellTemplate != null)
                        {
                            var container = new TreeListDataCellTemplateContainer(node, c, index);
                            c.DataCellTemplate.InstantiateIn(container);
                            cell.Controls.Add(container);
                            container.DataBind();
                        }
                        else cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(Convert.ToString(node.GetValue(c.FieldName)))));
                        row.Cells.Add(cell);
                    }
                    Controls.Add(row);
                    index++;
                    HtmlRowPrepared?.Invoke(this, new TreeListHtmlRowEventArgs(node, row));
                    if (node.Expanded) render(node);
                }
            };
            render(RootNode);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            EnsureChildControls();
            base.RenderContents(writer);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            // Collapsing raises no event here, whereas DevExpress raises NodeCollapsing, which can
            // cancel it.
            if (Expanded.Contains(eventArgument)) { Expanded.Remove(eventArgument); return; }
            var node = FindNodeByKeyValue(eventArgument);
            var e = new TreeListNodeCancelEventArgs(node);
            if (node != null) NodeExpanding?.Invoke(this, e);
            if (!e.Cancel) Expanded.Add(eventArgument);
            ChildControlsCreated = false;
            DataBind();
        }
    }
}
