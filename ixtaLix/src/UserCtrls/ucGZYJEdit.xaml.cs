/*
 * WPF user control whose toolbar back item hides the control; another component must set its
 * visibility to show it again.
 */
using DevExpress.Xpf.Bars;
using System.Windows;
using System.Windows.Controls;

namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucGZYJEdit.xaml 的交互逻辑
    /// </summary>
    public partial class ucGZYJEdit : UserControl
    {
        public ucGZYJEdit()
        {
            
            InitializeComponent();
        }

        private void bbiBack_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Collapsed, unlike Hidden, also gives up the control's layout space.
            this.Visibility = Visibility.Collapsed;
        }
    }
}
