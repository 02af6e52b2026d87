// Stand-in for DevExpress WPF (not served by any registry here): the xmlns mapping, the windows, the
// message box, the theme name and the tab control, each doing its job plainly on the WPF class it derives
// from. Themes are not rebuilt: ThemeManager keeps the name.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors.Settings")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid.LookUp")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/ribbon", "DevExpress.Xpf.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/pdf", "DevExpress.Xpf.PdfViewer")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/navbar", "DevExpress.Xpf.NavBar")]

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
    }

    /// <summary>Keeps the theme name given to an element; the look is WPF's own.</summary>
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager));

        public static void SetThemeName(DependencyObject d, string value) { d.SetValue(ThemeNameProperty, value); }

        public static string GetThemeName(DependencyObject d) { return (string)d.GetValue(ThemeNameProperty); }
    }

    public static class DXMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }

    public enum HeaderLocation { None, Left, Top, Right, Bottom }

    public class TabControlViewBase : DependencyObject
    {
        public HeaderLocation HeaderLocation { get; set; } = HeaderLocation.Top;
    }

    public class TabControlMultiLineView : TabControlViewBase
    {
    }

    public class TabControlSelectionChangedEventArgs : EventArgs
    {
        public TabControlSelectionChangedEventArgs(int oldSelectedIndex, int newSelectedIndex, object oldSelectedItem, object newSelectedItem)
        {
            OldSelectedIndex = oldSelectedIndex;
            NewSelectedIndex = newSelectedIndex;
            OldSelectedItem = oldSelectedItem;
            NewSelectedItem = newSelectedItem;
        }
        public int OldSelectedIndex { get; private set; }
        public int NewSelectedIndex { get; private set; }
        public object OldSelectedItem { get; private set; }
        public object NewSelectedItem { get; private set; }
    }

    public class TabControlSelectionChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The two index arguments are dropped and these args carry no index properties, unlike
        /// DevExpress, whose selection-changing args give OldSelectedIndex and NewSelectedIndex as
        /// well as the items.
        /// </summary>
        public TabControlSelectionChangingEventArgs(int oldSelectedIndex, int newSelectedIndex, object oldSelectedItem, object newSelectedItem)
        {
            OldSelectedItem = oldSelectedItem;
            NewSelectedItem = newSelectedItem;
        }
        public object OldSelectedItem { get; private set; }
        public object NewSelectedItem { get; private set; }
    }

    public delegate void TabControlSelectionChangedEventHandler(object sender, TabControlSelectionChangedEventArgs e);
    public delegate void TabControlSelectionChangingEventHandler(object sender, TabControlSelectionChangingEventArgs e);

    /// <summary>Tabs: the headers of its DXTabItems in a row, the content of the selected one below.</summary>
    public class DXTabControl : ItemsControl
    {
        private readonly ContentPresenter selectedContent = new ContentPresenter();
        private readonly WrapPanel headers = new WrapPanel();
        private readonly DockPanel root = new DockPanel();
        private object selectedItem;

        public DXTabControl()
        {
            root.Children.Add(headers);
            root.Children.Add(selectedContent);
            Template = new ControlTemplate(typeof(DXTabControl)) { VisualTree = new FrameworkElementFactory(typeof(ContentPresenter)) };
            Loaded += (s, e) =>
            {
                if (selectedItem == null && Items.Count > 0)
                    SelectedItem = Items[0];
            };
        }

        public event TabControlSelectionChangedEventHandler SelectionChanged;
        public event TabControlSelectionChangingEventHandler SelectionChanging;

        public TabControlViewBase View { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Only HeaderLocation.Bottom moves the header row; Left and Right leave it at the top
            // and None still shows it, unlike DevExpress, which puts the headers at the named side
            // or hides them. The headers always wrap onto more lines, whatever the view.
            DockPanel.SetDock(headers, View != null && View.HeaderLocation == HeaderLocation.Bottom ? Dock.Bottom : Dock.Top);
            ((ContentPresenter)System.Windows.Media.VisualTreeHelper.GetChild(this, 0)).Content = root;
            Rebuild();
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            Rebuild();
        }

        private void Rebuild()
        {
            headers.Children.Clear();
            foreach (object item in Items)
            {
                DXTabItem tab = item as DXTabItem;
                Button header = new Button { Content = tab != null ? tab.Header : item, Margin = new Thickness(1), Padding = new Thickness(8, 2, 8, 2) };
                if (tab != null)
                    header.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding("Visibility") { Source = tab });
                object target = item;
                header.Click += (s, e) => SelectedItem = target;
                headers.Children.Add(header);
            }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (ReferenceEquals(value, selectedItem)) return;
                object old = selectedItem;
                int oldIndex = old == null ? -1 : Items.IndexOf(old);
                int newIndex = value == null ? -1 : Items.IndexOf(value);
                TabControlSelectionChangingEventArgs changing = new TabControlSelectionChangingEventArgs(oldIndex, newIndex, old, value);
                if (SelectionChanging != null) SelectionChanging(this, changing);
                if (changing.Cancel) return;
                selectedItem = value;
                DXTabItem tab = value as DXTabItem;
                selectedContent.Content = tab != null ? tab.Content : value;
                if (SelectionChanged != null) SelectionChanged(this, new TabControlSelectionChangedEventArgs(oldIndex, newIndex, old, value));
            }
        }
    }

    /// <summary>A tab: its Header is shown by the DXTabControl, its Content when it is selected.</summary>
    public class DXTabItem : HeaderedContentControl
    {
        public DXTabItem()
        {
            Template = new ControlTemplate(typeof(DXTabItem));
        }
    }
}
