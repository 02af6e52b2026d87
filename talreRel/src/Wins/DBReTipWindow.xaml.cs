/*
 * Dialog that asks how a restore should proceed. OK stores the chosen mode and returns true;
 * Cancel returns false and leaves the mode at its default.
 */
using talreRel.AppMain;

namespace talreRel.Wins
{
    /// <summary>
    /// DBReTipWindow.xaml 的交互逻辑：选择还原方式
    /// </summary>
    public partial class DBReTipWindow
    {
        public DBReTipWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 选择的还原方式
        /// </summary>
        public AppEnum.DBRecoveryTypeEnum DBRecoveryTypeEnum { get; private set; }

        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Anything other than the Add button being checked, including neither button, yields
            // Clear.
            DBRecoveryTypeEnum = rbAdd.IsChecked == true ? AppEnum.DBRecoveryTypeEnum.Add : AppEnum.DBRecoveryTypeEnum.Clear;
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
