// Stand-in for Telerik WinControls' list controls: RadListControl (WinForms ListBox), RadDropDownList (ComboBox,
// SelectedValue matched to the item's Value), RadListDataItem, and RadListView with ListViewDataItem(Group) and
// ListViewDetailColumn (ListView in Details view with groups).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public class ToolTipTextNeededEventArgs : EventArgs
    {
        public ToolTipTextNeededEventArgs(string toolTipText) { ToolTipText = toolTipText; }
        public string ToolTipText { get; set; }
    }

    public delegate void ToolTipTextNeededEventHandler(object sender, ToolTipTextNeededEventArgs e);
}

namespace Telerik.WinControls.UI
{
    public enum RadDropDownStyle { DropDown, DropDownList }

    /// <summary>One list entry: shows Text, carries Value.</summary>
    public class RadListDataItem
    {
        internal ListControl Owner;
        public RadListDataItem() { }
        public RadListDataItem(string text) { Text = text; }
        public RadListDataItem(string text, object value) { Text = text; Value = value; }

        public string Text { get; set; }
        public object Value { get; set; }
        public object Tag { get; set; }
        public bool Selected
        {
            get => Owner is ListBox lb ? lb.SelectedItems.Contains(this) : Owner is ComboBox cb && cb.SelectedItem == this;
            set
            {
                if (Owner is ListBox lb) { int i = lb.Items.IndexOf(this); if (i >= 0) lb.SetSelected(i, value); }
                else if (Owner is ComboBox cb && value) cb.SelectedItem = this;
            }
        }
        public override string ToString() => Text ?? string.Empty;
    }

    public class RadListDataItemCollection : IEnumerable<RadListDataItem>
    {
        private readonly ListControl owner;
        private readonly IList items;
        internal RadListDataItemCollection(ListControl owner, IList items) { this.owner = owner; this.items = items; }

        public int Count => items.Count;
        public RadListDataItem this[int index] => (RadListDataItem)items[index];
        public void Add(RadListDataItem item) { item.Owner = owner; items.Add(item); }
        public void Add(string text) => Add(new RadListDataItem(text));
        public void Remove(RadListDataItem item) { items.Remove(item); item.Owner = null; }
        public bool Contains(RadListDataItem item) => items.Contains(item);
        public int IndexOf(RadListDataItem item) => items.IndexOf(item);
        public void Clear() => items.Clear();
        public IEnumerator<RadListDataItem> GetEnumerator() { foreach (RadListDataItem i in items) yield return i; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RadListControl : ListBox, ISupportInitialize
    {
        public RadListControl() { Items = new RadListDataItemCollection(this, base.Items); IntegralHeight = false; }

        public new RadListDataItemCollection Items { get; }
        public new RadListDataItem SelectedItem { get => base.SelectedItem as RadListDataItem; set => base.SelectedItem = value; }
        public new IList<RadListDataItem> SelectedItems
        {
            get { var list = new List<RadListDataItem>(); foreach (RadListDataItem i in base.SelectedItems) list.Add(i); return list; }
        }
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadDropDownList : ComboBox, ISupportInitialize
    {
        public RadDropDownList() { Items = new RadListDataItemCollection(this, base.Items); }

        public new RadListDataItemCollection Items { get; }
        public new RadListDataItem SelectedItem { get => base.SelectedItem as RadListDataItem; set => base.SelectedItem = value; }
        /// <summary>The Value of the selected item; setting it selects the first item with an equal Value, or none.</summary>
        public new object SelectedValue
        {
            get => SelectedItem?.Value;
            set
            {
                RadListDataItem found = null;
                foreach (RadListDataItem i in Items) if (Equals(i.Value, value)) { found = i; break; }
                SelectedItem = found;
            }
        }
        public new RadDropDownStyle DropDownStyle
        {
            get => base.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown;
            set => base.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }
        public string ThemeName { get; set; }
        public bool DropDownAnimationEnabled { get; set; }
        public ImageList ImageList { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public enum ListViewType { ListView, IconsView, DetailsView }
    public enum ListViewBestFitColumnMode { None, HeaderCells, DataCells, AllCells }

    public class ListViewDetailColumn
    {
        internal readonly ColumnHeader Header = new ColumnHeader();
        public ListViewDetailColumn(string name) { Name = name; HeaderText = name; }
        public ListViewDetailColumn(string name, string headerText) { Name = name; HeaderText = headerText; }
        public string Name { get => Header.Name; set => Header.Name = value; }
        public string HeaderText { get => Header.Text; set => Header.Text = value; }
        public float Width { get => Header.Width; set => Header.Width = (int)value; }
        public ListViewBestFitColumnMode BestFitMode { get; set; }
    }

    public class ListViewDataItemGroup
    {
        internal readonly ListViewGroup Group;
        public ListViewDataItemGroup() : this(string.Empty) { }
        public ListViewDataItemGroup(string text) { Group = new ListViewGroup(text) { Tag = this }; }
        public string Text { get => Group.Header; set => Group.Header = value; }
    }

    public class ListViewDataItem
    {
        internal readonly ListViewItem Lvi = new ListViewItem();
        private ListViewDataItemGroup group;
        public ListViewDataItem() { Lvi.Tag = this; }
        public ListViewDataItem(string text) : this() { Lvi.Text = text; }

        /// <summary>The text shown in detail column <paramref name="index"/>.</summary>
        public object this[int index]
        {
            get => index < Lvi.SubItems.Count ? Lvi.SubItems[index].Text : null;
            set { while (Lvi.SubItems.Count <= index) Lvi.SubItems.Add(string.Empty); Lvi.SubItems[index].Text = value?.ToString() ?? string.Empty; }
        }
        public string Text { get => Lvi.Text; set => Lvi.Text = value; }
        public object Tag { get; set; }
        public object Value { get; set; }
        public ListViewDataItemGroup Group { get => group; set { group = value; Lvi.Group = value?.Group; } }
    }

    public class ListViewDataItemCollection : IEnumerable<ListViewDataItem>
    {
        private readonly ListView view;
        internal ListViewDataItemCollection(ListView view) { this.view = view; }
        public int Count => view.Items.Count;
        public ListViewDataItem this[int index] => (ListViewDataItem)view.Items[index].Tag;
        public void Add(ListViewDataItem item) => view.Items.Add(item.Lvi);
        public void Remove(ListViewDataItem item) => view.Items.Remove(item.Lvi);
        public void Clear() => view.Items.Clear();
        public IEnumerator<ListViewDataItem> GetEnumerator() { foreach (ListViewItem i in view.Items) yield return (ListViewDataItem)i.Tag; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ListViewDataItemGroupCollection : IEnumerable<ListViewDataItemGroup>
    {
        private readonly ListView view;
        internal ListViewDataItemGroupCollection(ListView view) { this.view = view; }
        public int Count => view.Groups.Count;
        public void Add(ListViewDataItemGroup group) => view.Groups.Add(group.Group);
        public void Clear() => view.Groups.Clear();
        public IEnumerator<ListViewDataItemGroup> GetEnumerator() { foreach (ListViewGroup g in view.Groups) yield return (ListViewDataItemGroup)g.Tag; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ListViewColumnCollection : List<ListViewDetailColumn>
    {
        private readonly ListView view;
        internal ListViewColumnCollection(ListView view) { this.view = view; }
        public new void Add(ListViewDetailColumn column) { base.Add(column); view.Columns.Add(column.Header); }
    }

    public class RadListView : ListView, ISupportInitialize
    {
        public RadListView()
        {
            Items = new ListViewDataItemCollection(this);
            Groups = new ListViewDataItemGroupCollection(this);
            Columns = new ListViewColumnCollection(this);
            ViewType = ListViewType.ListView;
            FullRowSelect = true;
        }

        public new ListViewDataItemCollection Items { get; }
        public new ListViewDataItemGroupCollection Groups { get; }
        public new ListViewColumnCollection Columns { get; }
        public ListViewType ViewType
        {
            get => View == View.Details ? ListViewType.DetailsView : View == View.LargeIcon ? ListViewType.IconsView : ListViewType.ListView;
            set => View = value == ListViewType.DetailsView ? View.Details : value == ListViewType.IconsView ? View.LargeIcon : View.List;
        }
        public bool AllowEdit { get => LabelEdit; set => LabelEdit = value; }
        public bool AllowArbitraryItemHeight { get; set; }
        public bool EnableColumnSort { get; set; }
        public bool EnableCustomGrouping { get; set; }
        public bool AllowRemove { get; set; }
        public bool EnableSorting { get; set; }
        public Size GroupItemSize { get; set; }
        public string ThemeName { get; set; }

        /// <summary>Raised with the hovered ListViewDataItem as sender; the answer becomes the item's tool tip.</summary>
        public event ToolTipTextNeededEventHandler ToolTipTextNeeded;
        protected override void OnItemMouseHover(ListViewItemMouseHoverEventArgs e)
        {
            if (e.Item?.Tag is ListViewDataItem item && ToolTipTextNeeded != null)
            {
                var args = new ToolTipTextNeededEventArgs(e.Item.ToolTipText);
                ToolTipTextNeeded(item, args);
                e.Item.ToolTipText = args.ToolTipText;
            }
            base.OnItemMouseHover(e);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
