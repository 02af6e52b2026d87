// Stand-in for DevExpress WPF bars and ribbon (not served): bar items are shown as plain WPF buttons, boxes
// and labels in tool bars and ribbon tabs, and raise the events the program handles.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Bars
{
    public enum BarContainerType { None, Top, Bottom, Left, Right }

    [Flags]
    public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }

    public enum GalleryItemCheckMode { None, Single, Multiple, SingleInGroup }

    /// <summary>
    /// Empty in this stub. In DevExpress the event arguments carry the clicked Item and Link.
    /// </summary>
    public class ItemClickEventArgs : EventArgs
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class GalleryItemEventArgs : RoutedEventArgs
    {
        public GalleryItemEventArgs(GalleryItem item) { Item = item; }
        public GalleryItem Item { get; private set; }
    }

    public delegate void GalleryItemEventHandler(object sender, GalleryItemEventArgs e);

    public abstract class BarItem : FrameworkContentElement
    {
        private bool isVisible = true;
        private FrameworkElement shown;

        public object Content { get; set; }
        /// <summary>
        /// Not read in this stub, so every item is a plain button. DevExpress shows large or small
        /// ribbon items by this value.
        /// </summary>
        public RibbonItemStyles RibbonStyle { get; set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                if (shown != null) shown.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public event ItemClickEventHandler ItemClick;

        internal void OnItemClick() { if (ItemClick != null) ItemClick(this, new ItemClickEventArgs()); }

        /// <summary>The control that shows this item in a bar or ribbon group.</summary>
        internal FrameworkElement Show()
        {
            shown = CreateControl();
            shown.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            shown.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnabled") { Source = this });
            return shown;
        }

        protected virtual FrameworkElement CreateControl()
        {
            Button button = new Button { Content = Content, Margin = new Thickness(2), Padding = new Thickness(6, 2, 6, 2) };
            button.Click += (s, e) => OnItemClick();
            return button;
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    [ContentProperty("Items")]
    public class BarSubItem : BarItem
    {
        public List<BarItem> Items { get; } = new List<BarItem>();

        protected override FrameworkElement CreateControl()
        {
            MenuItem root = new MenuItem { Header = Content };
            foreach (BarItem item in Items)
            {
                BarItem target = item;
                MenuItem sub = new MenuItem { Header = item.Content };
                sub.Click += (s, e) => target.OnItemClick();
                root.Items.Add(sub);
            }
            return new Menu { Items = { root } };
        }
    }

    /// <summary>A box with a caption; EditValue is its text, or the value code put there.</summary>
    public class BarEditItem : BarItem
    {
        private TextBox box;
        private object editValue;

        public double EditWidth { get; set; } = 100;
        /// <summary>
        /// Ignored in this stub: the editor is always a TextBox. DevExpress picks the editor from
        /// EditSettings.
        /// </summary>
        public BaseEditSettings EditSettings { get; set; }

        public event EditValueChangedEventHandler EditValueChanged;

        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                if (box != null && box.Text != Convert.ToString(value)) box.Text = Convert.ToString(value);
                if (EditValueChanged != null) EditValueChanged(this, new EditValueChangedEventArgs());
            }
        }

        protected override FrameworkElement CreateControl()
        {
            box = new TextBox { Width = EditWidth, Text = Convert.ToString(editValue) };
            box.TextChanged += (s, e) => { if (Convert.ToString(editValue) != box.Text) EditValue = box.Text; };
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
            panel.Children.Add(new TextBlock { Text = Convert.ToString(Content), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2) });
            panel.Children.Add(box);
            return panel;
        }
    }

    public class BarStaticItem : BarItem
    {
        private TextBlock text;

        public new object Content
        {
            get { return base.Content; }
            set
            {
                base.Content = value;
                if (text != null) text.Text = Convert.ToString(value);
            }
        }

        protected override FrameworkElement CreateControl()
        {
            text = new TextBlock { Text = Convert.ToString(base.Content), Margin = new Thickness(4, 2, 4, 2), VerticalAlignment = VerticalAlignment.Center };
            return text;
        }
    }

    public class BarDockInfo : DependencyObject
    {
        public BarContainerType ContainerType { get; set; } = BarContainerType.Top;
    }

    public abstract class BarItemLinkBase : FrameworkContentElement
    {
        public string BarItemName { get; set; }
    }

    public class BarButtonItemLink : BarItemLinkBase { }
    public class BarEditItemLink : BarItemLinkBase { }
    public class BarStaticItemLink : BarItemLinkBase { }

    [ContentProperty("Items")]
    public class Bar : FrameworkContentElement
    {
        private bool visible = true;
        private FrameworkElement shown;

        public List<BarItem> Items { get; } = new List<BarItem>();
        public List<BarItemLinkBase> ItemLinks { get; } = new List<BarItemLinkBase>();
        public BarDockInfo DockInfo { get; set; }
        public string Caption { get; set; }
        /// <summary>
        /// UseWholeRow and the customization flags have no effect in this stub, unlike in
        /// DevExpress.
        /// </summary>
        public bool UseWholeRow { get; set; }
        public bool AllowCustomizationMenu { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public bool IsStatusBar { get; set; }
        public bool IsMainMenu { get; set; }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (shown != null) shown.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        internal FrameworkElement Show(List<BarItem> managerItems)
        {
            WrapPanel panel = new WrapPanel();
            foreach (BarItem item in Items)
                panel.Children.Add(item.Show());
            foreach (BarItemLinkBase link in ItemLinks)
            {
                BarItem item = managerItems.Find(i => i.Name == link.BarItemName);
                if (item != null) panel.Children.Add(item.Show());
            }
            shown = new Border { Child = panel, BorderThickness = new Thickness(0, 0, 0, 1), BorderBrush = System.Windows.SystemColors.ActiveBorderBrush };
            shown.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            return shown;
        }
    }

    /// <summary>Holds the bars around its one child.</summary>
    public class BarManager : DockPanel
    {
        public List<Bar> Bars { get; } = new List<Bar>();
        public List<BarItem> Items { get; } = new List<BarItem>();

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            for (int i = Bars.Count - 1; i >= 0; i--)
            {
                FrameworkElement bar = Bars[i].Show(Items);
                // Only Bottom is honored in this stub; Left and Right dock at the top. DevExpress
                // docks the bar on that side.
                SetDock(bar, Bars[i].DockInfo != null && Bars[i].DockInfo.ContainerType == BarContainerType.Bottom ? Dock.Bottom : Dock.Top);
                Children.Insert(0, bar);
            }
        }
    }

    public class GalleryItem : FrameworkContentElement
    {
        public object Caption { get; set; }
    }

    public class GalleryItemGroup : FrameworkContentElement
    {
        public object Caption { get; set; }
        public List<GalleryItem> Items { get; } = new List<GalleryItem>();
    }

    public class Gallery : FrameworkContentElement
    {
        /// <summary>
        /// ColCount and ItemCheckMode are not read in this stub: items wrap freely and none stays
        /// checked, unlike in DevExpress.
        /// </summary>
        public int ColCount { get; set; }
        public GalleryItemCheckMode ItemCheckMode { get; set; }
        public List<GalleryItemGroup> Groups { get; } = new List<GalleryItemGroup>();

        public event GalleryItemEventHandler ItemClick;

        internal FrameworkElement Show()
        {
            WrapPanel panel = new WrapPanel();
            foreach (GalleryItemGroup group in Groups)
                foreach (GalleryItem item in group.Items)
                {
                    GalleryItem target = item;
                    Button button = new Button { Content = item.Caption, Margin = new Thickness(2) };
                    button.Click += (s, e) => { if (ItemClick != null) ItemClick(this, new GalleryItemEventArgs(target)); };
                    panel.Children.Add(button);
                }
            return panel;
        }
    }
}

namespace DevExpress.Xpf.Ribbon
{
    using DevExpress.Xpf.Bars;

    public enum RibbonStyle { Office2007, Office2010, TabletOffice, OfficeSlim, Office2019 }

    /// <summary>
    /// Adds nothing to DXWindow in this stub. DevExpress's ribbon window merges the ribbon into its
    /// title bar.
    /// </summary>
    public class DXRibbonWindow : DXWindow
    {
    }

    public class RibbonGalleryBarItem : BarItem
    {
        public Gallery Gallery { get; set; }

        protected override FrameworkElement CreateControl()
        {
            return Gallery != null ? Gallery.Show() : new WrapPanel();
        }
    }

    [ContentProperty("Items")]
    public class RibbonPageGroup : FrameworkContentElement
    {
        public string Caption { get; set; }
        public bool IsVisible { get; set; } = true;
        public List<BarItem> Items { get; } = new List<BarItem>();
    }

    [ContentProperty("Groups")]
    public class RibbonPage : FrameworkContentElement
    {
        public string Caption { get; set; }
        public List<RibbonPageGroup> Groups { get; } = new List<RibbonPageGroup>();
    }

    [ContentProperty("Pages")]
    public class RibbonDefaultPageCategory : FrameworkContentElement
    {
        public List<RibbonPage> Pages { get; } = new List<RibbonPage>();
    }

    /// <summary>One tab a page, one box a group, the group's items in it.</summary>
    [ContentProperty("Categories")]
    public class RibbonControl : TabControl
    {
        public List<RibbonDefaultPageCategory> Categories { get; } = new List<RibbonDefaultPageCategory>();
        /// <summary>
        /// Ignored in this stub. DevExpress draws the ribbon in the chosen style.
        /// </summary>
        public RibbonStyle RibbonStyle { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            foreach (RibbonDefaultPageCategory category in Categories)
                foreach (RibbonPage page in category.Pages)
                {
                    StackPanel groups = new StackPanel { Orientation = Orientation.Horizontal };
                    foreach (RibbonPageGroup group in page.Groups)
                    {
                        WrapPanel items = new WrapPanel();
                        foreach (BarItem item in group.Items)
                            items.Children.Add(item.Show());
                        // IsVisible is read only once here, so a later change has no effect. In
                        // DevExpress, changing it hides or shows the group.
                        groups.Children.Add(new GroupBox { Header = group.Caption, Content = items, Visibility = group.IsVisible ? Visibility.Visible : Visibility.Collapsed });
                    }
                    Items.Add(new TabItem { Header = page.Caption, Content = groups });
                }
            SelectedIndex = Items.Count > 0 ? 0 : -1;
        }
    }
}
