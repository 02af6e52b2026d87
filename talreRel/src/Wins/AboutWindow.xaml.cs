using System.Reflection;

namespace talreRel.Wins
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑：程序名称和版本
    /// </summary>
    public partial class AboutWindow
    {
        public AboutWindow()
        {
            InitializeComponent();
            AssemblyName asm = Assembly.GetExecutingAssembly().GetName();
            tbName.Text = "地质灾害防治资质申报工具";
            // Version prints all four parts: major.minor.build.revision.
            tbVersion.Text = "版本：" + asm.Version;
        }

        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
