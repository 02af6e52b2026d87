/*
 * Print preview window. The caller sets WholeReportInfo and ReportGroups before showing it, and on
 * Loaded both go to the viewer.
 */
using System.Collections.Generic;
using ixtaLix.FReport;

namespace ixtaLix.Windows
{
    /// <summary>
    /// PrintWindow.xaml 的交互逻辑：申请书的打印预览
    /// </summary>
    public partial class PrintWindow
    {
        public PrintWindow()
        {
            InitializeComponent();
        }

        /// <summary>整本申请书，打印与导出用</summary>
        public ReportInfo WholeReportInfo { get; set; }

        /// <summary>分组显示的各页</summary>
        public List<ReportGroup> ReportGroups { get; set; }

        private void DXWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Set before ExecuteReport, so the viewer already has it when the groups run.
            viewer.WholeReportInfo = WholeReportInfo;
            viewer.ExecuteReport(ReportGroups);
        }
    }
}
