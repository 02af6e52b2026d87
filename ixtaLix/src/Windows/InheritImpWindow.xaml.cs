/*
 * Shows the application records returned by GetInheritModelList for AppUID as a checkable grid,
 * and lets the user pick which to import. AppUID must be set before the window loads, because the
 * list is queried in the Loaded handler. A header check box checks or clears every row. OK
 * collects the checked rows into SelectedAppInfor and closes with DialogResult true only if at
 * least one row is checked; the caller reads SelectedAppInfor afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using jaltaRel.Model;
using telleTo;
using ixtaLix.Utils;

namespace ixtaLix.Windows
{
    /// <summary>
    /// InheritImpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InheritImpWindow : DevExpress.Xpf.Core.DXWindow
    {
        /// <summary>
        /// Lookup service for the three dictionary lists bound in InitDic.
        /// </summary>
        private jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        /// <summary>
        /// Supplies the list of records for _appUId.
        /// </summary>
        private jaltaRel.BLL.APP_APPINFOR _bAppInfo = new jaltaRel.BLL.APP_APPINFOR();
        #region 属性
        public string AppUID
        {
            get { return _appUId; }
            set 
            { 
                _appUId = value; 

            }
        }

        public List<APP_APPINFOR> SelectedAppInfor
        {
            get
            {
                return _selLstApp;
            }
        }


        #endregion

        private string _appUId = "";

        private List<APP_APPINFOR> _selLstApp = new List<APP_APPINFOR>();


        #region 构造函数

        public InheritImpWindow()
        {
            InitializeComponent();
           
        }
        #endregion

        #region 事件处理
        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitDic();
            InitAppList();
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 初始化字典
        /// </summary>
        /// <returns></returns>
        private bool InitDic()
        {
            try
            {
                
                // Each lookup editor is bound to the dictionary entries of one parent code.
                List<MD_KCZZ_DICTIONARY> zzlbSrc = _bDic.GetModelList("ID_PARENT_CODE = '2'");
                List<MD_KCZZ_DICTIONARY> zzdjSrc = _bDic.GetModelList("ID_PARENT_CODE = '3'");
                List<MD_KCZZ_DICTIONARY> zzlxSrc = _bDic.GetModelList("ID_PARENT_CODE = '14'");

                lueZZLB.ItemsSource = zzlbSrc;
                lueZZDJ.ItemsSource = zzdjSrc;
                lueZZLX.ItemsSource = zzlxSrc;

                // On failure, the exception is logged and false is returned; the window stays open
                // with whatever lists were already bound.
                return true;
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                return false;
            }
        }

        /// <summary>
        /// 初始化资质列表
        /// </summary>
        /// <returns></returns>
        private bool InitAppList()
        {
            try
            {
                // Reads _appUId as it stands when the window loads; an empty AppUID queries with
                // "".
                List<APP_APPINFOR> appInfor = _bAppInfo.GetInheritModelList(_appUId); 
                gcApp.ItemsSource = appInfor;

                return true;
            }
            catch (Exception ex)
			{
                telleTo.WorkLog.Trace(ex);
                return false;
			}
        }

        #endregion

        #region 按钮事件
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (gcApp.ItemsSource == null)
                    return;

                // Clears the selection from an earlier OK click so rows are not added twice.
                if (_selLstApp.Count > 0)
                    _selLstApp.Clear();

                // The check state lives on each item's IsChecked, so the selection is read from
                // the bound list rather than the grid rows.
                List<APP_APPINFOR> lstApp = gcApp.ItemsSource as List<APP_APPINFOR>;

                foreach (APP_APPINFOR app in lstApp)
                {
                    if (app.IsChecked)
                        _selLstApp.Add(app);

                }

                // With nothing checked, a warning is shown and the dialog stays open.
                if (_selLstApp.Count == 0)
                {
                    utMessageBox.ShowWarning("未选择任何资质，请重新选择！" );
                    return;
                }

                
                DialogResult = true;


            }
            catch (Exception ex)
            {
                // Any exception shows a general failure message and leaves the dialog open.
                utMessageBox.ShowError("导入失败！");
                telleTo.WorkLog.Trace(ex);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion

        private void chkColHeader_Checked(object sender, RoutedEventArgs e)
        {
            SetAllChecked(true);


        }

        private void chkColHeader_Unchecked(object sender, RoutedEventArgs e)
        {
            SetAllChecked(false);
        }

        /// <summary>
        /// 设置所有资质为选择或不选择状态
        /// </summary>
        private void SetAllChecked(bool isChecked)
        {
            // Nothing to change before the list is bound.
            if (gcApp.ItemsSource == null)
                return;

            List<APP_APPINFOR> lstApp = gcApp.ItemsSource as List<APP_APPINFOR>;

            foreach (APP_APPINFOR app in lstApp)
                app.IsChecked = isChecked;

            // RefreshData makes the grid re-read the IsChecked values set in the loop above.
            gcApp.RefreshData();
        }
    }
}
