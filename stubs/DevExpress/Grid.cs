// Stand-in for DevExpress WPF grid and tree list (not served): GridControl shows its rows in the declared
// columns through a WPF DataGrid, TreeListControl its nodes through a WPF TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Utils;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.Xpf.Grid.LookUp
{
    /// <summary>A look-up list for a grid column, as ComboBoxEditSettings.</summary>
    public class LookUpEditSettings : ComboBoxEditSettings
    {
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListCellValueChangedEventArgs : RoutedEventArgs
    {
        public TreeListCellValueChangedEventArgs(object row, object value)
        {
            Row = row;
            Value = value;
        }
        public object Row { get; private set; }
        public object Value { get; private set; }
    }

    public delegate void TreeListCellValueChangedEventHandler(object sender, TreeListCellValueChangedEventArgs e);
}

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode { None, Row, Cell, MultipleRow }
    public enum TableViewSelectMode { None, Row, Cell }
    public enum GridViewNavigationStyle { None, Row, Cell }

    public class ItemsSourceChangedEventArgs : RoutedEventArgs
    {
        public ItemsSourceChangedEventArgs(object source, object oldItemsSource, object newItemsSource)
        {
            OldItemsSource = oldItemsSource;
            NewItemsSource = newItemsSource;
        }
        public object OldItemsSource { get; private set; }
        public object NewItemsSource { get; private set; }
    }

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(object source, object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }
        public object OldItem { get; private set; }
        public object NewItem { get; private set; }
    }

    public class RowDoubleClickEventArgs : RoutedEventArgs { }
    public class GridSelectionChangedEventArgs : RoutedEventArgs { }

    public delegate void ItemsSourceChangedEventHandler(object sender, ItemsSourceChangedEventArgs e);
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
    public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);
    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

    public abstract class ColumnBase : FrameworkContentElement
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
    }

    public class GridColumn : ColumnBase
    {
        private double width = double.NaN;
        private bool visible = true;
        internal DataGridColumn Shown;

        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowSorting { get; set; } = DefaultBoolean.Default;
        public BaseEditSettings EditSettings { get; set; }
        public DataTemplate HeaderTemplate { get; set; }

        public double Width
        {
            get { return width; }
            set
            {
                width = value;
                if (Shown != null) Shown.Width = new DataGridLength(value);
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (Shown != null) Shown.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>The column for rows of rowType: a check box for a bool field, a list for edit settings, else text.</summary>
        internal DataGridColumn Show(Type rowType)
        {
            ComboBoxEditSettings list = EditSettings as ComboBoxEditSettings;
            System.Reflection.PropertyInfo field = rowType == null || FieldName == null ? null : rowType.GetProperty(FieldName);
            if (list != null)
                Shown = new DataGridComboBoxColumn { ItemsSource = list.ItemsSource, DisplayMemberPath = list.DisplayMember, SelectedValuePath = list.ValueMember, SelectedValueBinding = new Binding(FieldName) };
            else if (field != null && field.PropertyType == typeof(bool))
                Shown = new DataGridCheckBoxColumn { Binding = new Binding(FieldName) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged } };
            else
                Shown = new DataGridTextColumn { Binding = new Binding(FieldName) };
            Shown.Header = Header;
            Shown.HeaderTemplate = HeaderTemplate;
            Shown.IsReadOnly = ReadOnly;
            Shown.CanUserSort = AllowSorting != DefaultBoolean.False;
            if (!double.IsNaN(width)) Shown.Width = new DataGridLength(width);
            Shown.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            return Shown;
        }
    }

    public class TableView : DependencyObject
    {
        public bool AllowEditing { get; set; } = true;
        /// <summary>
        /// ShowGroupPanel and AutoWidth are kept but never read in this stub: no group panel is
        /// shown and the columns are not stretched to fill the grid, which DevExpress does when
        /// AutoWidth is true.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
        public bool AutoWidth { get; set; }
        public TableViewSelectMode MultiSelectMode { get; set; }

        public event RowDoubleClickEventHandler RowDoubleClick;
        public event GridSelectionChangedEventHandler SelectionChanged;

        internal void OnRowDoubleClick() { if (RowDoubleClick != null) RowDoubleClick(this, new RowDoubleClickEventArgs()); }
        internal void OnSelectionChanged() { if (SelectionChanged != null) SelectionChanged(this, new GridSelectionChangedEventArgs()); }
    }

    /// <summary>The rows of ItemsSource in the declared columns.</summary>
    public class GridControl : ContentControl
    {
        private readonly DataGrid grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false, SelectionUnit = DataGridSelectionUnit.FullRow };
        private object itemsSource;

        public GridControl()
        {
            Content = grid;
            grid.MouseDoubleClick += (s, e) => { if (View != null && grid.SelectedItem != null) View.OnRowDoubleClick(); };
            grid.SelectionChanged += (s, e) => { if (View != null) View.OnSelectionChanged(); };
        }

        /// <summary>
        /// A plain list, read only when the control is initialized and when a generic ItemsSource
        /// is set, so columns added or removed later stay unseen until then, unlike DevExpress,
        /// whose column collection updates the grid at once.
        /// </summary>
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        public TableView View { get; set; }

        public MultiSelectMode SelectionMode
        {
            get { return grid.SelectionMode == DataGridSelectionMode.Single ? MultiSelectMode.None : MultiSelectMode.Row; }
            // Cell and MultipleRow both give extended full-row selection here and read back as
            // Row, so there is no cell selection as in DevExpress.
            set { grid.SelectionMode = value == MultiSelectMode.None ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended; }
        }

        public event ItemsSourceChangedEventHandler ItemsSourceChanged;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ShowColumns(null);
            grid.IsReadOnly = View != null && !View.AllowEditing;
        }

        private void ShowColumns(Type rowType)
        {
            grid.Columns.Clear();
            foreach (GridColumn column in Columns)
                grid.Columns.Add(column.Show(rowType));
        }

        public object ItemsSource
        {
            get { return itemsSource; }
            set
            {
                object old = itemsSource;
                itemsSource = value;
                Type rowType = value == null ? null : value.GetType().IsGenericType ? value.GetType().GetGenericArguments()[0] : null;
                if (rowType != null) ShowColumns(rowType);
                grid.ItemsSource = value as IEnumerable;
                if (ItemsSourceChanged != null) ItemsSourceChanged(this, new ItemsSourceChangedEventArgs(this, old, value));
            }
        }

        public object SelectedItem
        {
            get { return grid.SelectedItem; }
            set { grid.SelectedItem = value; }
        }

        /// <summary>The rows selected now, apart from the list they come from.</summary>
        public IList SelectedItems
        {
            get { return new List<object>(System.Linq.Enumerable.Cast<object>(grid.SelectedItems)); }
        }

        /// <summary>Shows the rows' values again, after the edit in progress is committed (WPF refuses to refresh during one).</summary>
        public void RefreshData()
        {
            grid.CommitEdit(DataGridEditingUnit.Row, true);
            grid.Items.Refresh();
        }

        /// <summary>
        /// Does nothing in this stub, and EndDataUpdate just refreshes; in DevExpress the pair
        /// holds back the grid's updates between the two calls.
        /// </summary>
        public void BeginDataUpdate() { }
        public void EndDataUpdate() { RefreshData(); }
    }

    public class TreeListColumn : ColumnBase
    {
        private DefaultBoolean allowEditing = DefaultBoolean.Default;
        internal TreeListControl Control;

        /// <summary>True shows the focused node's value in a box to edit.</summary>
        public DefaultBoolean AllowEditing
        {
            get { return allowEditing; }
            set
            {
                if (allowEditing == value) return;
                allowEditing = value;
                if (Control != null && Control.View != null) Control.View.Redraw();
            }
        }
    }

    public class TreeListNodeCollection : Collection<TreeListNode>
    {
        private readonly TreeListNode owner;
        internal TreeListView View;

        internal TreeListNodeCollection(TreeListNode owner) { this.owner = owner; }

        protected override void InsertItem(int index, TreeListNode item)
        {
            item.ParentNode = owner;
            item.Owner = this;
            base.InsertItem(index, item);
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed();
        }

        internal TreeListView Root()
        {
            return View ?? (owner != null && owner.Owner != null ? owner.Owner.Root() : null);
        }

        private void Changed()
        {
            TreeListView view = Root();
            if (view != null) view.Redraw();
        }
    }

    public class TreeListNode
    {
        public TreeListNode(object content)
        {
            Content = content;
            Nodes = new TreeListNodeCollection(this);
        }

        public object Content { get; private set; }
        public TreeListNodeCollection Nodes { get; private set; }
        public TreeListNode ParentNode { get; internal set; }
        internal TreeListNodeCollection Owner;
        internal bool Expanded;
        private ImageSource image;

        public ImageSource Image
        {
            get { return image; }
            set
            {
                image = value;
                TreeListView view = Owner != null ? Owner.Root() : null;
                if (view != null) view.Redraw();
            }
        }

        /// <summary>Whether the node still hangs in the tree of its view.</summary>
        internal bool InTree
        {
            get { return Owner != null && Owner.Contains(this) && (ParentNode == null || ParentNode.InTree); }
        }

        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        public bool HasChildren { get { return Nodes.Count > 0; } }
        /// <summary>The node's place among its siblings.</summary>
        public int RowHandle { get { return Owner == null ? -1 : Owner.IndexOf(this); } }

        public void ExpandAll()
        {
            Expanded = true;
            foreach (TreeListNode node in Nodes) node.ExpandAll();
            TreeListView view = Owner != null ? Owner.Root() : null;
            if (view != null) view.Redraw();
        }
    }

    /// <summary>Shows the nodes as a tree: an image and the first column's value of each node's row.</summary>
    public class TreeListView : DependencyObject
    {
        private TreeListNode focusedNode;
        private bool fromTree;
        private bool redrawPending;
        internal TreeListControl Control;
        internal readonly TreeView Tree = new TreeView();

        public TreeListView()
        {
            Nodes = new TreeListNodeCollection(null) { View = this };
            Tree.SelectedItemChanged += (s, e) =>
            {
                TreeViewItem item = Tree.SelectedItem as TreeViewItem;
                if (item == null || item.Tag == focusedNode) return;
                fromTree = true;
                FocusedNode = (TreeListNode)item.Tag;
                fromTree = false;
            };
            Tree.MouseDoubleClick += (s, e) => { if (MouseDoubleClick != null) MouseDoubleClick(this, e); };
            Tree.PreviewMouseLeftButtonDown += (s, e) => { if (MouseLeftButtonDown != null) MouseLeftButtonDown(this, e); };
        }

        public bool AllowEditing { get; set; } = true;
        /// <summary>
        /// AutoWidth, ShowIndicator, ShowNodeImages and NavigationStyle are kept but never read in
        /// this stub: a node's image shows whenever it has one, even with ShowNodeImages false,
        /// which in DevExpress hides node images.
        /// </summary>
        public bool AutoWidth { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowNodeImages { get; set; }
        public GridViewNavigationStyle NavigationStyle { get; set; }
        public TreeListNodeCollection Nodes { get; private set; }

        public event MouseButtonEventHandler MouseDoubleClick;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event TreeListCellValueChangedEventHandler CellValueChanged;

        public TreeListNode FocusedNode
        {
            get { return focusedNode; }
            set
            {
                TreeListNode old = focusedNode;
                focusedNode = value;
                if (Control != null) Control.OnSelectedItemChanged(old == null ? null : old.Content, value == null ? null : value.Content);
                if (!fromTree) Redraw();
            }
        }

        /// <summary>
        /// The first node becomes the focused one at once when the focused node has left the tree; the nodes are
        /// shown again once the code that changed them has run, so that they show their rows as it left them.
        /// </summary>
        internal void Redraw()
        {
            if ((focusedNode == null || !focusedNode.InTree) && Nodes.Count > 0)
            {
                FocusedNode = Nodes[0];
                return;
            }
            if (redrawPending) return;
            redrawPending = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                redrawPending = false;
                Tree.Items.Clear();
                foreach (TreeListNode node in Nodes) Tree.Items.Add(Item(node));
            }));
        }

        private TreeViewItem Item(TreeListNode node)
        {
            TreeListColumn column = Control != null && Control.Columns.Count > 0 ? Control.Columns[0] : null;
            StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
            if (node.Image != null) header.Children.Add(new Image { Source = node.Image, Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) });
            bool editing = node == focusedNode && AllowEditing && column != null && column.AllowEditing == DefaultBoolean.True;
            if (editing)
            {
                // Leaving the box writes a changed value into the row, then raises CellValueChanged.
                TextBox box = new TextBox { MinWidth = 120 };
                BindingExpression value = (BindingExpression)box.SetBinding(TextBox.TextProperty, new Binding(column.FieldName) { Source = node.Content, UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
                box.Loaded += (s, e) => box.Focus();
                box.LostFocus += (s, e) =>
                {
                    if (!value.IsDirty) return;
                    value.UpdateSource();
                    if (CellValueChanged != null) CellValueChanged(this, new TreeListCellValueChangedEventArgs(node.Content, box.Text));
                };
                header.Children.Add(box);
            }
            else
            {
                TextBlock text = new TextBlock();
                if (column != null) text.SetBinding(TextBlock.TextProperty, new Binding(column.FieldName) { Source = node.Content });
                header.Children.Add(text);
            }
            TreeViewItem item = new TreeViewItem { Header = header, Tag = node, IsExpanded = node.Expanded, IsSelected = node == focusedNode };
            foreach (TreeListNode child in node.Nodes) item.Items.Add(Item(child));
            return item;
        }
    }

    public class TreeListControl : ContentControl
    {
        private TreeListView view;
        private object itemsSource;

        public List<TreeListColumn> Columns { get; } = new List<TreeListColumn>();

        public TreeListView View
        {
            get { return view; }
            set
            {
                view = value;
                view.Control = this;
                Content = view.Tree;
            }
        }

        public event SelectedItemChangedEventHandler SelectedItemChanged;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            foreach (TreeListColumn column in Columns) column.Control = this;
        }

        internal void OnSelectedItemChanged(object oldItem, object newItem)
        {
            if (SelectedItemChanged != null) SelectedItemChanged(this, new SelectedItemChangedEventArgs(this, oldItem, newItem));
        }

        /// <summary>One root node a row, made at once.</summary>
        public object ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                view.Nodes.Clear();
                if (value is IEnumerable rows)
                    foreach (object row in rows) view.Nodes.Add(new TreeListNode(row));
            }
        }
    }
}
