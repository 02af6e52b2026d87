// Stand-in for FastReport's preview (not served): a WinForms control that shows the prepared pages of the
// reports added to it, one tab each, as text, and pages through them.
using System.Windows.Forms;

namespace FastReport.Preview
{
    public class PreviewControl : UserControl
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly TextBox page = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
        private readonly Label status = new Label { Dock = DockStyle.Bottom };

        public PreviewControl()
        {
            Controls.Add(page);
            Controls.Add(tabs);
            Controls.Add(status);
            tabs.Dock = DockStyle.Top;
            tabs.Height = 24;
            tabs.SelectedIndexChanged += (s, e) => First();
        }

        public bool StatusbarVisible
        {
            get { return status.Visible; }
            set { status.Visible = value; }
        }

        /// <summary>
        /// This setting is only stored, because the stub has no toolbar, unlike FastReport's
        /// preview, which shows or hides its toolbar by it.
        /// </summary>
        public bool ToolbarVisible { get; set; }

        /// <summary>1-based number of the page shown.</summary>
        public int PageNo { get; private set; }

        public int PageCount { get { return Current == null ? 0 : Current.Pages.Count; } }

        private Report Current { get { return tabs.SelectedTab == null ? null : tabs.SelectedTab.Tag as Report; } }

        public void AddTab(Report report, string text)
        {
            tabs.TabPages.Add(new TabPage(text) { Tag = report });
            tabs.SelectedIndex = tabs.TabPages.Count - 1;
            First();
        }

        public void Print() { if (Current != null) Current.PrintPrepared(); }
        public void First() { Show(1); }
        public void Prior() { Show(PageNo - 1); }
        public void Next() { Show(PageNo + 1); }
        public void Last() { Show(PageCount); }

        private void Show(int no)
        {
            if (PageCount == 0) { PageNo = 0; page.Text = ""; return; }
            PageNo = System.Math.Max(1, System.Math.Min(no, PageCount));
            page.Lines = Current.Pages[PageNo - 1].ToArray();
            status.Text = PageNo + " / " + PageCount;
        }
    }
}
