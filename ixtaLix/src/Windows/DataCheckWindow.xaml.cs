/*
 * Shows the result of a data check: a message, plus the problems in the grid when a list is given.
 */
using System.Collections.Generic;
using jaltaRel.Model;

namespace ixtaLix.Windows
{
    /// <summary>
    /// DataCheckWindow.xaml 的交互逻辑：数据检查发现的问题
    /// </summary>
    public partial class DataCheckWindow
    {
        /// <param name="checkInfos">检查结果；null 表示没有检查规则或检查失败</param>
        public DataCheckWindow(List<ADP_CHECKRULE> checkInfos)
        {
            InitializeComponent();
            // With null, only the message shows and the grid stays empty.
            if (checkInfos == null)
            {
                tbMessage.Text = "没有该申请类型的检查规则，或检查失败，请查看日志！";
                return;
            }
            // For example, a list of 3 rules gives 共发现 3 处问题.
            tbMessage.Text = string.Format("共发现 {0} 处问题，请修改后重新检查。", checkInfos.Count);
            gcCheck.ItemsSource = checkInfos;
        }
    }
}
