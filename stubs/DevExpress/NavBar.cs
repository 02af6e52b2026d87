// Stand-in for DevExpress WPF nav bar and PDF viewer (not served): the nav bar shows its groups and items
// as expanders and buttons and raises the selection events; the PDF viewer shows that a document is loaded
// and its page count (PDF rendering is not rebuilt).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.NavBar
{
    public class NavBarItemSelectedEventArgs : RoutedEventArgs
    {
        public NavBarItemSelectedEventArgs(NavBarGroup group, NavBarItem item)
        {
            Group = group;
            Item = item;
        }
        public NavBarGroup Group { get; private set; }
        public NavBarItem Item { get; private set; }
    }

    public class NavBarItemSelectingEventArgs : RoutedEventArgs
    {
        public NavBarItemSelectingEventArgs(NavBarItem prevItem, NavBarItem newItem)
        {
            PrevItem = prevItem;
            NewItem = newItem;
        }
        public NavBarItem PrevItem { get; private set; }
        public NavBarItem NewItem { get; private set; }
        public bool Cancel { get; set; }
    }

    public delegate void NavBarItemSelectedEventHandler(object sender, NavBarItemSelectedEventArgs e);
    public delegate void NavBarItemSelectingEventHandler(object sender, NavBarItemSelectingEventArgs e);

    public class NavBarItem : FrameworkContentElement
    {
        private bool isVisible = true;
        internal Button Shown;

        /// <summary>
        /// Content here is a plain property, as are Header and IsVisible, so a XAML binding cannot
        /// target it; DevExpress declares these as dependency properties, which do take bindings.
        /// </summary>
        public object Content { get; set; }
        public NavBarGroup Group { get; internal set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                if (Shown != null) Shown.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }

    [ContentProperty("Items")]
    public class NavBarGroup : FrameworkContentElement
    {
        public object Header { get; set; }
        public List<NavBarItem> Items { get; } = new List<NavBarItem>();
    }

    public class NavBarViewBase : Control
    {
        internal NavBarControl NavBar;

        public event NavBarItemSelectingEventHandler ItemSelecting;
        public event NavBarItemSelectedEventHandler ItemSelected;

        /// <summary>Asks ItemSelecting, which may cancel, then selects the item and tells ItemSelected.</summary>
        public void SelectItem(NavBarItem item)
        {
            NavBarItemSelectingEventArgs selecting = new NavBarItemSelectingEventArgs(NavBar == null ? null : NavBar.SelectedItem as NavBarItem, item);
            if (ItemSelecting != null) ItemSelecting(this, selecting);
            if (selecting.Cancel) return;
            if (NavBar != null) NavBar.SelectedItem = item;
            if (ItemSelected != null) ItemSelected(this, new NavBarItemSelectedEventArgs(item.Group, item));
        }
    }

    public class SideBarView : NavBarViewBase
    {
    }

    [ContentProperty("Groups")]
    public class NavBarControl : ContentControl
    {
        private NavBarViewBase view;

        public List<NavBarGroup> Groups { get; } = new List<NavBarGroup>();
        public object SelectedItem { get; set; }

        public NavBarViewBase View
        {
            get { return view; }
            set
            {
                view = value;
                view.NavBar = this;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The groups and items are read only once, when the control is initialized, so ones
            // added or removed later never show; DevExpress follows changes to these collections.
            if (view == null) View = new SideBarView();
            StackPanel panel = new StackPanel();
            foreach (NavBarGroup group in Groups)
            {
                StackPanel items = new StackPanel();
                foreach (NavBarItem item in group.Items)
                {
                    NavBarItem target = item;
                    item.Group = group;
                    item.Shown = new Button { Content = item.Content, HorizontalContentAlignment = HorizontalAlignment.Left, Visibility = item.IsVisible ? Visibility.Visible : Visibility.Collapsed };
                    item.Shown.Click += (s, a) => view.SelectItem(target);
                    items.Children.Add(item.Shown);
                }
                panel.Children.Add(new Expander { Header = group.Header, Content = items, IsExpanded = true });
            }
            DockPanel.SetDock(view, Dock.Top);
            Content = new DockPanel { Children = { view, new ScrollViewer { Content = panel } } };
        }
    }
}

namespace DevExpress.Xpf.PdfViewer
{
    using System.IO;
    using System.Windows.Media;
    using iTextSharp.text.pdf;

    /// <summary>
    /// Shows that a document is loaded, with its page count, on a surface that takes the mouse; PDF rendering is
    /// not rebuilt. A stream that is not a PDF throws, as loading it in the viewer does.
    /// </summary>
    public class PdfViewerControl : ContentControl
    {
        private object documentSource;

        public PdfViewerControl()
        {
            Background = Brushes.White;
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
        }

        public object DocumentSource
        {
            get { return documentSource; }
            set
            {
                documentSource = value;
                Content = null;
                Stream stream = value as Stream;
                if (stream == null) return;
                MemoryStream copy = new MemoryStream();
                stream.Position = 0;
                stream.CopyTo(copy);
                stream.Position = 0;
                int pages = new PdfReader(copy.ToArray()).NumberOfPages;
                Content = new TextBlock { Text = "PDF 文档 共 " + pages + " 页\n双击用系统的 PDF 阅读程序打开", TextAlignment = TextAlignment.Center };
            }
        }
    }
}
