/*
 * Shows FastReport reports in DevExpress tabs, each tab hosting a WinForms preview control, and
 * backs a toolbar for printing, paging and file export. Both ExecuteReport overloads pass reports
 * to AddToTab, which stores the preview host on the ReportInfo and the ReportInfo in the tab's
 * Tag. Selecting a tab copies that Tag into _curReportInfo, which printing, paging and the page
 * counter then read. Exports use WholeReportInfo, and so does printing when it is set. In TaoDa
 * mode, printing goes through the separate TextReport and raises EndPrintEvent afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using ixtaLix.Utils;
using telleTo;
using FastReport;
using ixtaLix;
using FastReport.Export.OoXML;
using FastReport.Export.Pdf;
using FastReport.Export.Xml;
using DevExpress.Xpf.Core;
using FastReport.Export.RichText;
using FastReport.Export.Image;
using FastReport.Export.Text;
using System.Windows.Forms.Integration;
using System.Drawing.Printing;

namespace ixtaLix.FReport
{
    /// <summary>
    /// dlReportViewer.xaml 的交互逻辑
    /// </summary>
    public partial class dlReportViewer : System.Windows.Controls.UserControl
    {
        public dlReportViewer()
        {
            InitializeComponent();
            // Empties tabFRViewer after InitializeComponent, so it holds only tabs that the list
            // overload of ExecuteReport adds.
            tabFRViewer.Items.Clear();
        }

        #region ReportSource
        public Report ReportSource
        {
            // The value is stored in ReportSourceProperty, so binding and styles can set it; the
            // getter returns null when nothing is set, since the metadata gives no default.
            get { return GetValue(ReportSourceProperty) as Report; }
            set { SetValue(ReportSourceProperty, value); }
        }

        public static readonly DependencyProperty ReportSourceProperty =
            DependencyProperty.Register("ReportSource", typeof(Report), typeof(dlReportViewer), new FrameworkPropertyMetadata());


        #endregion

        #region Report Viewer(New)

        /// <summary>
        /// Report of the selected tab, or null. The selection handler and the grouped ExecuteReport
        /// set it, and the print, navigation and page-info code read it.
        /// </summary>
        ReportInfo _curReportInfo = null;
        /// <summary>
        /// Set only through WholeReportInfo. When it is non-null, printing uses it instead of the
        /// selected tab, and every export reads it; exports do nothing while it is null.
        /// </summary>
        ReportInfo _wholeReportInfo = null;

        /// <summary>
        /// Read only by bbiPrint_ItemClick, and only when no whole report is set.
        /// </summary>
        public FREnums.PrintTypeEnum PrintType { get => _printType; set => _printType = value; }

        FREnums.PrintTypeEnum _printType = FREnums.PrintTypeEnum.Numal;

        public ReportInfo WholeReportInfo { get => _wholeReportInfo; set => _wholeReportInfo = value; }

        public event RoutedEventHandler ShowReport
        {
            // Handlers are stored in the routed-event system under ShowReportEvent and bubble up
            // the element tree.
            add { this.AddHandler(ShowReportEvent, value); }
            remove { this.RemoveHandler(ShowReportEvent, value); }
        }
        public static readonly RoutedEvent ShowReportEvent = EventManager.RegisterRoutedEvent(
    "Click",
    RoutingStrategy.Bubble,
    typeof(RoutedEventHandler),
    typeof(dlReportViewer));


        /// <summary>
        /// 打印报表方法
        /// </summary>
        /// <param name="reportGroups"></param>
        public void ExecuteReport(List<ReportGroup> reportGroups)
        {
            // A null list returns early and leaves the current tabs untouched.
            if (reportGroups == null)
                return;
            // Clears fpViewer so that a second call replaces the earlier outer tab control instead
            // of stacking a new one beside it.
            fpViewer.Children.Clear();
            DXTabControl dxtbCtrl = new DXTabControl();
            dxtbCtrl.View = new TabControlMultiLineView();
            // Group headers sit along the bottom and wrap onto several lines when there are many
            // groups.
            dxtbCtrl.View.HeaderLocation = HeaderLocation.Bottom;
            fpViewer.Children.Add(dxtbCtrl);
            foreach (ReportGroup rg in reportGroups)
            {
                DXTabItem dti = new DXTabItem();
                dti.Header = rg.GroupName;
                dxtbCtrl.Items.Add(dti);
                // Each group gets its own inner tab control, and selecting a tab in it updates
                // _curReportInfo.
                DXTabControl dtc = CreateDxTabControl(dti);
                foreach (var ri in rg.Items)
                {
                    // Passing false makes AddToTab prepare each report before showing it. An item
                    // whose Report is null throws inside AddToTab, which logs the error and adds
                    // no tab.
                    AddToTab(dtc, ri, false);
                }

            }

            // Makes the first report of the first group current, so the toolbar works before any
            // selection. If the first group is empty, _curReportInfo keeps its old value even when
            // later groups have items.
            if (reportGroups.Count > 0 && reportGroups[0].Items.Count > 0)
            {
                _curReportInfo = reportGroups[0].Items[0];
            }
        }

        private DXTabControl CreateDxTabControl(DXTabItem dti)
        {
            DXTabControl dtc = new DXTabControl();
            // The negative margin lets the inner tab control extend 7 units past each edge of its
            // tab item.
            dtc.Margin = new Thickness(-7);
            // Shares the flat control's handler, so selection in any group updates the same
            // _curReportInfo.
            dtc.SelectionChanged += tabFRViewer_SelectionChanged;
            dti.Content = dtc;
            return dtc;
        }

        /// <summary>
        /// 打印报表方法
        /// </summary>
        /// <param name="lstReports"></param>
        public void ExecuteReport(List<ReportInfo> lstReports, bool isBatchPrint)
        {
            if (lstReports == null)
            {
                return;
            }
            try
            {
                // Unhooking the handler first keeps the selection changes made while tabs are
                // added from touching _curReportInfo. The finally block hooks it back, so repeated
                // calls keep a single subscription.
                tabFRViewer.SelectionChanged -= tabFRViewer_SelectionChanged;
                foreach (ReportInfo ri in lstReports)
                {
                    // Entries without a Report get no tab.
                    if (ri.Report == null)
                    {
                        continue;
                    }
                    // Tabs are appended after any existing ones; this overload does not clear
                    // tabFRViewer.
                    AddToTab(tabFRViewer, ri, isBatchPrint);
                }


                if (tabFRViewer.Items.Count > 0)
                {
                    // Calls the handler directly with the first tab as the new item (old index -1,
                    // new index 0). This makes the first report current and refreshes the page
                    // counter, whichever tab the control has actually selected.
                    tabFRViewer_SelectionChanged(tabFRViewer, new TabControlSelectionChangedEventArgs(-1, 0, null, tabFRViewer.Items[0]));
                }
            }
            finally
            {
                tabFRViewer.SelectionChanged += tabFRViewer_SelectionChanged;
            }
        }


        /// <summary>
        /// Builds a tab whose Tag is the ReportInfo, which the selection handler reads back, and
        /// whose content hosts a FastReport preview. It stores that host in ri.FastReportPreview
        /// for printing and paging. It returns null for a null ri or when any step throws.
        /// </summary>
        private DXTabItem AddToTab(DXTabControl dtc, ReportInfo ri, bool isBatchPrint)
        {
            if (ri == null)
            {
                return null;
            }
            try
            {
                string tabName = ri.TabName;
                DXTabItem dtabItem = new DXTabItem();
                dtabItem.Tag = ri;
                dtabItem.Header = tabName;
                Grid grid = new Grid();
                grid.Margin = new Thickness(-10);
                dtabItem.Content = grid;
                FPPreviewHost host = new FPPreviewHost();
                grid.Children.Add(host);
                host.WrapControl.Visible = true;
                host.WrapControl.StatusbarVisible = true;
                // The preview's own toolbar is hidden; printing and paging go through this
                // control's bbi handlers, and the status bar stays visible.
                host.WrapControl.ToolbarVisible = false;
                ri.FastReportPreview = host;
                // In batch mode Prepare is skipped, so the preview shows the report in whatever
                // prepared state it already has.
                if (!isBatchPrint)
                {
                    ri.Report.Prepare();
                    if (ri.TextReport != null)
                    {
                        ri.TextReport.Prepare();
                    }
                }

                // Runs after Prepare, so the preview receives the prepared pages.
                host.WrapControl.AddTab(ri.Report, tabName);
                // The tab is added last, so if an earlier step fails, no tab appears even though
                // ri.FastReportPreview may already be set.
                dtc.Items.Add(dtabItem);
                return dtabItem;

            }
            catch (Exception ex)
            {
                // The error is only logged; the callers ignore the null return.
                WorkLog.Trace(ex);

                return null;
            }
        }
        #endregion

        #region ToolBar Event
        private void bbiPrint_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // A whole report takes precedence: its prepared pages are printed, PrintType is
                // ignored and EndPrintEvent is not raised.
                if (_wholeReportInfo != null)
                {
                    _wholeReportInfo.Report.PrintPrepared();
                }
                else
                {
                    if (_curReportInfo == null)
                    {
                        utMessageBox.ShowWarning("无打印信息！");
                        return;
                    }
                    // Numal prints through the selected tab's preview control; a PrintType other
                    // than Numal or TaoDa prints nothing.
                    if (_printType == FREnums.PrintTypeEnum.Numal)
                    {
                        _curReportInfo.FastReportPreview.WrapControl.Print();
                    }
                    else if (_printType == FREnums.PrintTypeEnum.TaoDa)
                    {
                        if (_curReportInfo.TextReport == null)
                        {
                            utMessageBox.ShowWarning("未设置套打信息！");
                            return;
                        }
                        // Turning off the built-in dialog means only the ShowPrintDialog call
                        // below asks the user, and its settings are then passed to PrintPrepared.
                        _curReportInfo.TextReport.PrintSettings.ShowDialog = false;
                        PrinterSettings printerSetting = new PrinterSettings();
                        // The PrinterSettings created above is replaced by the out argument.
                        bool result = _curReportInfo.TextReport.ShowPrintDialog(out printerSetting);
                        // If the dialog is cancelled, nothing is printed and no event is raised.
                        if (result)
                        {
                            _curReportInfo.TextReport.PrintPrepared(printerSetting);
                            if (EndPrintEvent != null)
                            {
                                var args = new OnEndPrintEventArgs();
                                args.PrinterSettings = printerSetting;
                                // Subscribers receive the TextReport as the sender and the printer
                                // settings chosen in the dialog.
                                EndPrintEvent(_curReportInfo.TextReport, args);
                            }


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                // Any exception from the paths above is logged and its message shown to the user.
                utMessageBox.ShowError("打印失败！\n" + ex.Message);
            }
        }

        private void bbiSaveAsPDF_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Every export handler follows the same pattern. It returns silently without a whole
            // report, offers the tab name as the default file name and exports only on OK. Any
            // export error is logged and shown.
            if (_wholeReportInfo == null)
                return;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "保存为PDF文件";
            sfd.Filter = "PDF文件(*.pdf)|*.pdf";
            sfd.FileName = _wholeReportInfo.TabName;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    PDFExport pdfExport = new PDFExport();
                    _wholeReportInfo.Report.Export(pdfExport, sfd.FileName);
                    utMessageBox.ShowTip("保存成功！\n文件位于：" + sfd.FileName);
                }
                catch (Exception ex)
                {
                    WorkLog.Trace(ex);
                    utMessageBox.ShowError("导出失败！\n" + ex.Message);
                }
            }
        }

        private void bbiSaveAsXls_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (_wholeReportInfo == null)
                return;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "保存为Excel文件";
            sfd.Filter = "Excel文件(*.xls)|*.xls";
            // Like the content, the file name comes from the whole report.
            sfd.FileName = _wholeReportInfo.TabName;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The XML exporter writes the .xls file.
                    XMLExport xmlExp = new XMLExport();
                    _wholeReportInfo.Report.Export(xmlExp, sfd.FileName);
                    utMessageBox.ShowTip("保存成功！\n文件位于：" + sfd.FileName);
                }
                catch (Exception ex)
                {
                    WorkLog.Trace(ex);
                    utMessageBox.ShowError("导出失败！\n" + ex.Message);
                }
            }
        }

        private void bbiSaveAsXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (_wholeReportInfo == null)
                return;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "保存为Excel2007文件";
            sfd.Filter = "Excel文件(*.xlsx)|*.xlsx";
            sfd.FileName = _wholeReportInfo.TabName;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    Excel2007Export excel2007Export = new Excel2007Export();
                    _wholeReportInfo.Report.Export(excel2007Export, sfd.FileName);
                    utMessageBox.ShowTip("保存成功！\n文件位于：" + sfd.FileName);
                }
                catch (Exception ex)
                {
                    WorkLog.Trace(ex);
                    utMessageBox.ShowError("导出失败！\n" + ex.Message);
                }
            }
        }

        private void bbiSaveAsWord_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (_wholeReportInfo == null)
                return;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "保存为Rich Text文件";
            sfd.Filter = "Rich Text文件(*.rtf)|*.rtf";
            sfd.FileName = _wholeReportInfo.TabName;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The Word button exports Rich Text, so the file is .rtf, not .doc.
                    RTFExport rtfExport = new RTFExport();
                    _wholeReportInfo.Report.Export(rtfExport, sfd.FileName);
                    utMessageBox.ShowTip("保存成功！\n文件位于：" + sfd.FileName);
                }
                catch (Exception ex)
                {
                    WorkLog.Trace(ex);
                    utMessageBox.ShowError("导出失败！\n" + ex.Message);
                }
            }
        }

        private void bbiSaveAsWord2007_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (_wholeReportInfo == null)
                return;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "保存为Word2007文件";
            sfd.Filter = "Word2007文件(*.docx)|*.docx";
            sfd.FileName = _wholeReportInfo.TabName;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    Word2007Export word2007Export = new Word2007Export();
                    _wholeReportInfo.Report.Export(word2007Export, sfd.FileName);
                    utMessageBox.ShowTip("保存成功！\n文件位于：" + sfd.FileName);
                }
                catch (Exception ex)
                {
                    WorkLog.Trace(ex);
                    utMessageBox.ShowError("导出失败！\n" + ex.Message);
                }
            }
        }

        private void bbiSaveAsJPG_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (_wholeReportInfo == null)
                return;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "保存为图形文件";
            sfd.Filter = "图形文件(*.jpg)|*.jpg";
            sfd.FileName = _wholeReportInfo.TabName;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    ImageExport imageExport = new ImageExport();
                    // Selects JPEG output so the file matches the .jpg filter.
                    imageExport.ImageFormat = FastReport.Export.Image.ImageExportFormat.Jpeg;
                    _wholeReportInfo.Report.Export(imageExport, sfd.FileName);
                    utMessageBox.ShowTip("保存成功！\n文件位于：" + sfd.FileName);
                }
                catch (Exception ex)
                {
                    WorkLog.Trace(ex);
                    utMessageBox.ShowError("导出失败！\n" + ex.Message);
                }
            }
        }

        private void bbiFirst_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Each paging handler returns when no report is current. Otherwise it moves the
            // preview and then refreshes the page counter, which otherwise shows the old page.
            if (_curReportInfo == null)
                return;
            var previewControl = _curReportInfo.FastReportPreview.WrapControl;
            if (previewControl == null)
                return;
            previewControl.First();
            UpdatePageInfo();
        }

        private void bbiPre_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (_curReportInfo == null)
                return;
            var previewControl = _curReportInfo.FastReportPreview.WrapControl;
            if (previewControl == null)
                return;
            previewControl.Prior();
            UpdatePageInfo();
        }

        private void bbiNext_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (_curReportInfo == null)
                return;
            var previewControl = _curReportInfo.FastReportPreview.WrapControl;
            if (previewControl == null)
                return;
            previewControl.Next();
            UpdatePageInfo();
        }

        private void bbiLast_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (_curReportInfo == null)
                return;
            var previewControl = _curReportInfo.FastReportPreview.WrapControl;
            if (previewControl == null)
                return;
            previewControl.Last();
            UpdatePageInfo();
        }

        private void tabFRViewer_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            // A deselection with no new item leaves the current report unchanged.
            if (e.NewSelectedItem == null)
            {
                return;
            }
            try
            {
                DXTabItem tabItem = e.NewSelectedItem as DXTabItem;
                if (tabItem == null || tabItem.Tag == null)
                    return;

                // A Tag that is not a ReportInfo sets _curReportInfo to null; UpdatePageInfo then
                // returns, and the print and paging handlers do nothing.
                ReportInfo ri = tabItem.Tag as ReportInfo;
                _curReportInfo = ri;
                UpdatePageInfo();
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }
        }

        /// <summary>
        /// 更新页码信息
        /// </summary>
        private void UpdatePageInfo()
        {
            if (_curReportInfo == null)
                return;
            var previewControl = _curReportInfo.FastReportPreview.WrapControl;
            // Shows the preview's current page number in the page editor; the next line shows the
            // total, for example "共5页" for a five-page report.
            beiPage.EditValue = previewControl.PageNo;
            bsiTotalPage.Content = string.Format("共{0}页", previewControl.PageCount);
        }

        /// <summary>
        /// Raised only after a successful TaoDa print of the TextReport.
        /// </summary>
        public event EndPrintEventHandler EndPrintEvent = null;
        #endregion
    }

    /// <summary>
    /// Carries the printer settings chosen in the TaoDa print dialog to EndPrintEvent handlers.
    /// </summary>
    public class OnEndPrintEventArgs
    {
        public PrinterSettings PrinterSettings;
    }

    public class FPPreviewHost : WindowsFormsHost
    {
        /// <summary>
        /// Created once in the constructor and set as the host's child, so WrapControl returns the
        /// same preview for the host's lifetime.
        /// </summary>
        private readonly FastReport.Preview.PreviewControl _wrapControl;

        public FPPreviewHost()
        {
            this._wrapControl = new FastReport.Preview.PreviewControl();
            Child = this._wrapControl;
        }

        public FastReport.Preview.PreviewControl WrapControl
        {
            get { return _wrapControl; }
        }
    }

    public class FREnums
    {
        /// <summary>
        /// bbiPrint_ItemClick uses Numal to print through the preview and TaoDa to print the
        /// TextReport.
        /// </summary>
        public enum PrintTypeEnum
        {
            // 普通打印
            Numal = 0,
            //套打
            TaoDa = 1,
        }
    }

    /// <summary>
    /// 报表信息
    /// </summary>
    public class ReportInfo
    {

        /// <summary>
        /// Used as the tab header and as the default file name for exports.
        /// </summary>
        public string TabName { get; set; }
        public Report Report { get; set; }
        /// <summary>
        /// Printed in TaoDa mode and prepared together with Report unless batch printing.
        /// </summary>
        public Report TextReport { get; set; }
        public Report WholeReport { get; set; }
        /// <summary>
        /// Set by AddToTab; the print, paging and page-counter code read the preview from it.
        /// </summary>
        public FPPreviewHost FastReportPreview { get; set; }
    }
}
