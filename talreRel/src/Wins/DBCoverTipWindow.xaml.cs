/*
 * Dialog asked when an imported or restored application already exists. Both buttons set
 * DialogResult to true, so the caller tells the choice apart by IsCover and reads IsAllSameOp to
 * decide whether to reuse it without asking again.
 */
namespace talreRel.Wins
{
    /// <summary>
    /// DBCoverTipWindow.xaml 的交互逻辑：导入或还原的申请已存在时，覆盖还是跳过
    /// </summary>
    public partial class DBCoverTipWindow
    {
        public DBCoverTipWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 提示信息：哪一个申请
        /// </summary>
        public string TipMessage
        {
            get { return tbTip.Text; }
            set { tbTip.Text = value; }
        }

        /// <summary>
        /// 覆盖（true）或跳过（false）
        /// </summary>
        public bool IsCover { get; private set; }

        /// <summary>
        /// 以后相同处理
        /// </summary>
        public bool IsAllSameOp
        {
            // IsChecked is a nullable bool, so an indeterminate null state counts as unchecked.
            get { return chkAllSame.IsChecked == true; }
        }

        private void btnCover_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            IsCover = true;
            DialogResult = true;
        }

        private void btnSkip_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            IsCover = false;
            DialogResult = true;
        }
    }
}
