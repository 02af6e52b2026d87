/*
 * Window that shows the attachments linked to one row of a given table through an attachment
 * control, with editing turned off. The constructor links the control to the application, row key,
 * table and class. The properties pass straight through to that control, and the Loaded handler
 * disables editing.
 */
using System.Windows;
using System.Windows.Controls;

namespace ixtaLix.Windows
{
    /// <summary>
    /// FJViewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FJViewWindow
    {
        /// <summary>
        /// Reads and writes the control's IsViewFJ flag; the window stores nothing itself.
        /// </summary>
        public bool IsViewFj
        {
            set
            {
                ucAttachment1.IsViewFJ = value;
            }
            get
            {
                return ucAttachment1.IsViewFJ;
            }
        }

        /// <summary>
        /// 给定表名称
        /// </summary>
        public string TableName
        {
            set
            {
                ucAttachment1.TableName = value;
            }
            get
            {
                return ucAttachment1.TableName;
            }
        }

        public string TableFieldName
        {
            set
            {
                ucAttachment1.TableFieldName = value;
            }
            get
            {
                return ucAttachment1.TableFieldName;
            }
        }

        public FJViewWindow(jaltaRel.Model.APP_APPINFOR appInfo, string linkUId, string linkTableName, int smjClass)
        {
            InitializeComponent();
            ucAttachment1.AppInfo = appInfo;
            ucAttachment1.AppUID = appInfo.AppUID;
            ucAttachment1.LinkUID = linkUId;
            ucAttachment1.LinkTableName = linkTableName;
            ucAttachment1.SMJClass = smjClass;
        }

        private void DXWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Set on load, so the window lets the attachments be viewed but not changed.
            ucAttachment1.AllowEdit = false;
        }
    }
}
