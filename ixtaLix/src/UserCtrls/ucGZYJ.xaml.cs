/*
 * Loads, lists and edits the BAS_ORGWORK rows of one applicant in a DevExpress grid. Setting
 * AppInfo first picks the column layout from authtype and then fills the grid with the rows whose
 * appuid matches. The grid's ItemsSource list is the state shared by every toolbar handler: add,
 * delete and edit change that same list in place and then call RefreshData so the grid redraws.
 * The ID of each row is a 1-based position on screen and is renumbered after loads and deletes,
 * while WorkUID identifies the stored record and its attachments. AppInfo must be set before any
 * toolbar handler runs, because they read _appInfo directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ixtaLix.Utils;
using jaltaRel.BLL;
using jaltaRel.Model;
using APP_APPINFOR = jaltaRel.Model.APP_APPINFOR;
using BAS_ORGWORK = jaltaRel.Model.BAS_ORGWORK;
using MD_KCZZ_DICTIONARY = jaltaRel.Model.MD_KCZZ_DICTIONARY;
using telleTo;
using Microsoft.Win32;

namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucGZYJ.xaml 的交互逻辑。
    /// </summary>    
    public partial class ucGZYJ : UserControl
    {
        /// <summary>
        ///  字典表业务
        /// </summary>
        private jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();        
          

        /// <summary>
        ///  工作成果表业务
        /// </summary>
        private jaltaRel.BLL.BAS_ORGWORK _bOrgWork = new jaltaRel.BLL.BAS_ORGWORK();

        /// <summary>
        ///  申报单位基本信息
        /// </summary>
        private APP_APPINFOR _appInfo = null;
        /// <summary>
        /// 获取或设置 申报单位基本信息数据模型
        /// </summary>
        public APP_APPINFOR AppInfo
        {
            get { return _appInfo; }
            set
            {
                // The grid is emptied before the null check, so assigning null clears the view but
                // leaves the previous _appInfo in place.
                gcGZYJ.ItemsSource = null;
                gcGZYJ.RefreshData();
                if (value != null)
                {
                    _appInfo = value;
                    // Columns and lookup lists are set up before the rows load, so the combo
                    // columns already have their dictionary items when the data arrives.
                    UpdateColVisible(_appInfo.authtype);
                    // Quotes in the id are doubled before they go into the literal; for example an
                    // AppUID of a'b gives appuid='a''b'.
                    string sqlWhere = string.Format("appuid='{0}'", EscapeSqlLiteral(_appInfo.AppUID));
                    InitData(sqlWhere);
                }
            }
        }

        public ucGZYJ()
        {            
            InitializeComponent();
        }

        #region ===============以下私有方法==============

        /// <summary>
        /// 根据条件查询数据。           
        /// </summary>
        /// <param name="sqlWhere">数据查询条件</param>
        /// <returns>bool</returns>
        private bool InitData(string sqlWhere)
        {
            try
            {
                // Any exception from the query or binding is logged and turned into a false
                // result. When this runs from the AppInfo setter, the grid then stays empty.
                List<BAS_ORGWORK> lstModel = _bOrgWork.GetModelList(sqlWhere);               
                // Any ID the rows had is replaced by their display position before binding.
                UpdateSNO(ref lstModel);
                gcGZYJ.ItemsSource = lstModel;
                gcGZYJ.RefreshData();
                return true;
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);               
            }
            return false;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // A null value becomes an empty string, so the condition built from it matches only
            // rows whose column is the empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 更新序号显示
        /// </summary>
        /// <param name="lstModel"></param>
        private void UpdateSNO(ref List<BAS_ORGWORK> lstModel)
        {
            if (lstModel != null)
            {
                for (int i = 0; i < lstModel.Count; i++)
                {
                    // Numbering starts at 1; for example a list of three rows gets IDs 1, 2 and 3
                    // in list order.
                    lstModel[i].ID = i + 1;                   
                }
            }
        }
        
        #endregion

        #region ============工具按钮事件===============
        /// <summary>
        /// 添加
        /// </summary>        
        private void bbiAdd_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // An authtype of "1" opens the GZYJ_PGWindow form, and any other value opens
            // GZYJWindow. The two branches are otherwise the same.
            if (_appInfo.authtype == "1")
            {
                ixtaLix.Windows.GZYJ_PGWindow gzyjWin = new Windows.GZYJ_PGWindow();
                gzyjWin.AppInfo = AppInfo;
                if ((bool)gzyjWin.ShowDialog())
                {
                    if (gzyjWin.ORGWork == null) return;
                    List<BAS_ORGWORK> lstValue = null;
                    // When nothing is bound yet, a new list is started; otherwise the new row goes
                    // into the bound list itself.
                    if (gcGZYJ.ItemsSource == null)
                    {
                        lstValue = new List<BAS_ORGWORK>();
                    }
                    else
                    {
                        lstValue = gcGZYJ.ItemsSource as List<BAS_ORGWORK>;
                    }
                    // The new row gets the next display number; for example with three rows
                    // already listed it becomes ID 4. Nothing is written to the database here.
                    gzyjWin.ORGWork.ID = (lstValue.Count + 1);
                    lstValue.Add(gzyjWin.ORGWork);
                    gcGZYJ.ItemsSource = lstValue;
                    gcGZYJ.RefreshData();
                }
            }
            else
            {
                ixtaLix.Windows.GZYJWindow gzyjWin = new Windows.GZYJWindow();
                gzyjWin.AppInfo = AppInfo;
                if ((bool)gzyjWin.ShowDialog())
                {
                    if (gzyjWin.ORGWork == null) return;
                    List<BAS_ORGWORK> lstValue = null;
                    if (gcGZYJ.ItemsSource == null)
                    {
                        lstValue = new List<BAS_ORGWORK>();
                    }
                    else
                    {
                        lstValue = gcGZYJ.ItemsSource as List<BAS_ORGWORK>;
                    }
                    gzyjWin.ORGWork.ID = (lstValue.Count + 1);
                    lstValue.Add(gzyjWin.ORGWork);
                    gcGZYJ.ItemsSource = lstValue;
                    gcGZYJ.RefreshData();                
                }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>     
        private void bbiDel_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // The selection is read before the confirmation dialog, so answering No leaves both
            // the grid and the database unchanged.
            IList lstSelValue = gcGZYJ.SelectedItems;
            if (lstSelValue == null || lstSelValue.Count == 0)
            {
                utMessageBox.ShowWarning("请选择删除行后，进行删除！");
                return;
            }
            try
            {
                MessageBoxResult dr = utMessageBox.ShowYesNo("是否删除已选择工作业绩？");
                if (dr == MessageBoxResult.Yes)
                {
                    List<BAS_ORGWORK> lstDataSource = gcGZYJ.ItemsSource as List<BAS_ORGWORK>;
                    utLoadWait.CreateWaitForm("正在删除……");

                    foreach (object obj in lstSelValue)
                    {
                        BAS_ORGWORK m = obj as BAS_ORGWORK;
                        if (m == null) continue;
                        utLoadWait.SetDescription("正在删除：" + m.projectname);
                        // 是否删附件
                        bool bFJ = utSysBin.DelSysBin(AppInfo.AppUID, m.WorkUID, "BAS_ORGWORK", 4);
                        if (bFJ)
                        {
                            // 是否删记录
                            bFJ = _bOrgWork.Delete(m.WorkUID);                            
                            // Removing from the bound list while looping over SelectedItems relies
                            // on the selection being a separate collection from the data source.
                            // A row whose record could not be deleted stays.
                            if (bFJ) lstDataSource.Remove(m);
                        }
                    }

                    // 重新赋值序号
                    if (lstDataSource != null)
                    {
                        // Deleted rows leave gaps in the numbering, so the remaining rows are
                        // renumbered from 1; for example if rows 1, 2 and 3 lose row 2, the old
                        // row 3 becomes 2.
                        for (int i = 0; i < lstDataSource.Count; i++)
                        {
                            lstDataSource[i].ID = (i + 1);
                        }
                    }
                    gcGZYJ.RefreshData();
                    utLoadWait.CloseWaitForm();
                }
            }
            catch (Exception ex)
            {
                // The wait form is closed here as well, so a failure part-way through the loop
                // does not leave it open. Rows deleted before the failure stay removed.
                utLoadWait.CloseWaitForm();
                WorkLog.Trace(ex);
                utMessageBox.ShowError("删除失败！\n" + ex.Message);
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>    
        private void bbiEdit_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // Only the focused row is edited, even when several rows are selected.
                BAS_ORGWORK m = gcGZYJ.SelectedItem as BAS_ORGWORK;
                if (m == null)
                {
                    utMessageBox.ShowError("未选择记录，不能进行编辑！");
                    return;
                }
                if (_appInfo.authtype == "1")
                {
                    ixtaLix.Windows.GZYJ_PGWindow gzyjWin = new Windows.GZYJ_PGWindow();
                    gzyjWin.AppInfo = AppInfo;
                    // The dialog receives the row object itself together with the grid and its
                    // bound list, so its changes land in the list the grid displays.
                    gzyjWin.ORGWork = m;
                    gzyjWin.RelGridControl = gcGZYJ;
                    gzyjWin.ItemDatasource = gcGZYJ.ItemsSource as List<BAS_ORGWORK>;
                    // The handler is attached to a new window each time, so each dialog triggers
                    // its own refreshes when it raises SaveChangeValued.
                    gzyjWin.SaveChangeValued += gzyjWin_SaveChangeValued;
                    if ((bool)gzyjWin.ShowDialog())
                    {
                        if (gzyjWin.ORGWork == null) return;                      
                        gcGZYJ.RefreshData();
                    }
                }
                else
                {                  
                    ixtaLix.Windows.GZYJWindow gzyjWin = new Windows.GZYJWindow();
                    gzyjWin.AppInfo = AppInfo;
                    gzyjWin.ORGWork = m;
                    gzyjWin.RelGridControl = gcGZYJ;
                    gzyjWin.ItemDatasource = gcGZYJ.ItemsSource as List<BAS_ORGWORK>;
                    gzyjWin.SaveChangeValued += gzyjWin_SaveChangeValued;
                    if ((bool)gzyjWin.ShowDialog())
                    {
                        if (gzyjWin.ORGWork == null) return;                       
                        gcGZYJ.RefreshData();
                    }
                }               
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                utMessageBox.ShowError("编辑失败！\n" + ex.Message);
            }
        }
        /// <summary>
        /// 保存后更新事件
        /// </summary>     
        private void gzyjWin_SaveChangeValued(object sender, EventArgs e)
        {
            // This only redraws the grid from the list it already holds; nothing is queried again.
            gcGZYJ.RefreshData();                                
        }
        /// <summary>
        /// 查看附件
        /// </summary>        
        private void bbiFJView_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // The list must be non-empty and a row must be selected before the attachment viewer
            // opens.
            List<BAS_ORGWORK> lst = gcGZYJ.ItemsSource as List<BAS_ORGWORK>;
            if (lst == null || lst.Count == 0)
            {
                utMessageBox.ShowError("无记录，不能查看附件！");
                return;
            }

            // 当前所选记录的附件信息
            BAS_ORGWORK m = gcGZYJ.SelectedItem as BAS_ORGWORK;
            if (m == null)
            {
                utMessageBox.ShowError("未选择记录，不能查看附件！");
                return;
            }
            // The viewer is opened on the selected row's WorkUID, and IsViewFj is set to true for
            // it.
            ixtaLix.Windows.FJViewWindow fjWin = new Windows.FJViewWindow(AppInfo, m.WorkUID, "BAS_ORGWORK", 4);
            fjWin.TableName = "BAS_ORGWORK";
            fjWin.TableFieldName = "WorkUID,projectname";
            fjWin.IsViewFj = true;
            fjWin.ShowDialog();
        }
        #endregion 

        #region ==========GridView事件============     


        /// <summary>
        /// 表格焦点改变事件
        /// </summary>    
        private void tvGZYJ_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// 列设置
        /// </summary>
        /// <param name="authType"></param>
        private void UpdateColVisible(string authType)
        {
            List<MD_KCZZ_DICTIONARY> lstModel = null;
            // An authtype of "1" shows the project-grade column and hides the seven detail
            // columns; any other value reverses this.
            if (authType == "1")
            {              
                // The declared width of 150 is widened to 345, however often this runs.
                colXMMC.Width = 150 * 2.3;
                colYZDW.Width = 150 * 2.3;
                colWCSJ.Width = 150;
                colXMDJ.Width = 120;

                // 设置显示
                colXMDJ.Visible = true;
                
                colXMGM.Visible = false;
                colGZNR.Visible = false;
                colHTE.Visible = false;
                colYSZJ.Visible = false;
                colYWSC.Visible = false;
                colBHRY.Visible = false;
                colBHCC.Visible = false;

                // 项目等级
                lstModel = _bDic.GetModelList("ID_PARENT_CODE='11'");
                cmbXMDJ.ItemsSource = lstModel;

                
                // The attachment-view button is hidden in this branch and in the other one alike.
                bbiFJView.IsVisible = false;
            }
            else
            {           
                // 设置显示
                colXMDJ.Visible = false;
                colXMGM.Visible = true;
                colGZNR.Visible = true;
                colHTE.Visible = true;
                colYSZJ.Visible = true;
                colYWSC.Visible = true;
                colBHRY.Visible = true;
                colBHCC.Visible = true;

                // 项目规模
                lstModel = _bDic.GetModelList("ID_PARENT_CODE='10'");
                cmbXMGM.ItemsSource = lstModel;

                bbiFJView.IsVisible = false;             
            }
        }
        #endregion

        #region =========模糊查询==========
        /// <summary>
        /// 模糊查询
        /// </summary>
      
        private void beiFilter_EditValueChanged(object sender, RoutedEventArgs e)
        {
            // Every keystroke in the filter reloads from the database, always limited to the
            // current applicant.
            string sqlWhere = string.Format("appuid='{0}' ", EscapeSqlLiteral(_appInfo.AppUID));
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.Append(sqlWhere);
            string sFilter = Convert.ToString(beiFilter.EditValue);
            if (!string.IsNullOrEmpty(sFilter))
            {
                // The typed text becomes a contains-match on projectname; for example typing road
                // adds and projectname like '%road%'. An empty box loads all of the applicant's
                // rows.
                sbWhere.Append(string.Format(" and  projectname like '%{0}%'", EscapeSqlLiteral(sFilter)));
            }
            // The result is ignored; on failure the grid keeps the rows it showed before.
            InitData(sbWhere.ToString());
        }

        #endregion

        private void tvGZYJ_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // The edit handler uses neither sender nor e, so passing nulls makes a double-click
            // act exactly like the Edit button.
            bbiEdit_ItemClick(null, null);
        }
    }
}
