/*
 * A WPF user control that manages the employee list of one application record, set through
 * AppInfo, in a DevExpress grid. Assigning AppInfo loads the dictionary dropdowns and that
 * application's employees. Toolbar handlers then add, edit, delete, clear, filter, import from and
 * export to .xls through NPOI, pull employees from other applications, and open attachments. Every
 * handler works on the same List<BAS_EMP> bound as the grid's ItemsSource: it changes the list in
 * place, renumbers the display ID, refreshes the grid and calls the count handler directly. After
 * adding, editing, deleting, clearing, importing or inheriting, UpdateEmpStaInfo re-reads this
 * application's employees from the database and writes per-specialty, per-level counts to its
 * organization record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucEmp.xaml 的交互逻辑
    /// </summary>
    public partial class ucEmp : UserControl
    {
        /// <summary>
        /// Setting AppInfo is what loads the control: every assignment, even of null or the same
        /// object, reruns InitData, which rebinds the dropdowns and reloads the grid for that
        /// application.
        /// </summary>
        public jaltaRel.Model.APP_APPINFOR AppInfo
        {
            get
            {
                return _appInfo;
            }
            set
            {
                _appInfo = value;
                InitData();
            }
        }

        /// <summary>
        /// 关联表名
        /// </summary>
        const string LINK_TABLE_NAME = "BAS_EMP";

        /// <summary>
        /// 系统关联表标识
        /// </summary>
        const int SMJ_CLASS = 2;

        /// <summary>
        /// Data access for employee rows; GetModelList takes a where-clause string, which this
        /// control builds from appuid, certno and empname conditions.
        /// </summary>
        jaltaRel.BLL.BAS_EMP _bEmp = new jaltaRel.BLL.BAS_EMP();

        /// <summary>
        /// Dictionary access: entries under parent code "7" feed the level dropdown and the
        /// zhichenglevel field, and entries under "6" feed the specialty dropdown and
        /// zhichengspecialty. Import and export use the same parent codes to turn names into codes
        /// and back.
        /// </summary>
        jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();

        /// <summary>
        /// The application being shown. It stays null until AppInfo is set; while it is null,
        /// InitData shows an empty grid and UpdateEmpStaInfo returns false without writing.
        /// </summary>
        jaltaRel.Model.APP_APPINFOR _appInfo = null;

        public ucEmp()
        {
            InitializeComponent();
        }

        private string _curPath;

        public string CurPath
        {
            get { return _curPath; }
            set { _curPath = value; }
        }

        /// <summary>
        /// 初始化人员信息
        /// </summary>
        /// <returns></returns>
        private bool InitData()
        {
            // Returns true after a full load, or at once with an empty grid when no application is
            // set. Any exception is logged and yields false. The wait form opened here is closed
            // in finally on every path.
            Utils.utLoadWait.CreateWaitForm("正在加载人员信息……");
            try
            {
                // The dropdowns are bound before the null check, so they are filled even when no
                // application is selected yet.
                List<jaltaRel.Model.MD_KCZZ_DICTIONARY> lstZcdj = _bDic.GetModelList("ID_PARENT_CODE='7'");
                cmbZCDJ.ItemsSource = lstZcdj;

                List<jaltaRel.Model.MD_KCZZ_DICTIONARY> lstZy = _bDic.GetModelList("ID_PARENT_CODE='6'");
                cmbZY.ItemsSource = lstZy;

                if (_appInfo == null)
                {
                    gcEmp.ItemsSource = null;
                    gcEmp.RefreshData();
                    return true;
                }

                // ID is overwritten with a 1-based display sequence (1, 2, 3 …). Database and
                // attachment operations in this control use empuid instead.
                List<jaltaRel.Model.BAS_EMP> lstEmp = _bEmp.GetModelList("appuid ='" + _appInfo.AppUID + "'");
                if (lstEmp != null)
                {
                    for (int i = 0; i < lstEmp.Count; i++)
                    {
                        lstEmp[i].ID = i + 1;
                    }
                }

                // The source is swapped between BeginInit and EndInit, and the grid is then
                // refreshed before the statistics are recomputed.
                gcEmp.BeginInit();
                gcEmp.ItemsSource = lstEmp;
                gcEmp.EndInit();
                gcEmp.RefreshData();

                //人数统计
                UpdateEmpStaInfo();

                return true;
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
            }
            finally
            {
                Utils.utLoadWait.CloseWaitForm();
            }
            return false;
        }

        private void bbiAdd_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // The change handler is detached while the list is rebuilt and then called directly
            // with the final list, so the count label updates once with the settled count. The
            // finally re-attaches it on every exit, including the early return when the dialog
            // produced no employee.
            gcEmp.ItemsSourceChanged -= gcEmp_ItemsSourceChanged;
            try
            {
                Windows.EmpWindow empWin = new Windows.EmpWindow();
                empWin.AppInfo = _appInfo;
                bool? re = empWin.ShowDialog();
                if (re == true)
                {
                    if (empWin.Employee == null)
                    {
                        return;
                    }
                    List<jaltaRel.Model.BAS_EMP> lstEmp = null;
                    // When nothing is bound yet, a new list is created, so the first added
                    // employee becomes the grid's source.
                    if (gcEmp.ItemsSource == null)
                    {
                        lstEmp = new List<jaltaRel.Model.BAS_EMP>();
                    }
                    else
                    {
                        lstEmp = gcEmp.ItemsSource as List<jaltaRel.Model.BAS_EMP>;
                    }
                    // The new row takes the next sequence number: with 4 rows bound, the added
                    // employee gets ID 5. The statistics below are recomputed from the database,
                    // not from this list.
                    empWin.Employee.ID = lstEmp.Count + 1;
                    lstEmp.Add(empWin.Employee);

                    gcEmp.ItemsSource = lstEmp;
                    gcEmp.RefreshData();
                    gcEmp_ItemsSourceChanged(null, new DevExpress.Xpf.Grid.ItemsSourceChangedEventArgs(null, null, lstEmp));

                    //更新人数统计
                    UpdateEmpStaInfo();
                }

            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                Utils.utMessageBox.ShowError("添加失败！\n" + ex.Message);
                return;
            }
            finally
            {
                gcEmp.ItemsSourceChanged += gcEmp_ItemsSourceChanged;
            }

        }

        private void bbiDel_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var selRows = gcEmp.SelectedItems;
            // With nothing selected, this returns before the handler is detached, so nothing needs
            // restoring.
            if (selRows == null || selRows.Count == 0)
            {
                Utils.utMessageBox.ShowWarning("请选择删除行后，进行删除！");
                return;
            }

            gcEmp.ItemsSourceChanged -= gcEmp_ItemsSourceChanged;
            try
            {
                // Declining the prompt returns inside the try, and the finally still re-attaches
                // the handler.
                MessageBoxResult mbr = Utils.utMessageBox.ShowYesNo("删除将删除选择记录及其附件信息，是否删除？");
                if (mbr != MessageBoxResult.Yes)
                {
                    return;
                }

                List<jaltaRel.Model.BAS_EMP> lstEmp = gcEmp.ItemsSource as List<jaltaRel.Model.BAS_EMP>;
                Utils.utLoadWait.CreateWaitForm("正在删除……");

                foreach (var selRow in selRows)
                {
                    var emp = selRow as jaltaRel.Model.BAS_EMP;
                    if (emp == null)
                        continue;
                    Utils.utLoadWait.SetDescription("正在删除：" +  emp.empname);
                    // This employee's attachments, keyed by the application, empuid, the table
                    // name and the class constant, are removed first. The database row is deleted
                    // only if that succeeds, and the row leaves the bound list only if the
                    // database delete succeeds. A failure at either step keeps the employee
                    // listed.
                    bool bSys = Utils.utSysBin.DelSysBin(AppInfo.AppUID, emp.empuid, LINK_TABLE_NAME, SMJ_CLASS);
                    if (bSys)
                    {
                        bool empResult = _bEmp.Delete(emp.empuid);
                        if (empResult) lstEmp.Remove(emp);
                    }
                }

                Utils.utLoadWait.CloseWaitForm();

                UpdateEmpStaInfo();

                // The remaining rows are renumbered so the sequence has no gaps: deleting the
                // second of three rows leaves IDs 1 and 2.
                if (lstEmp != null)
                {
                    for (int i = 0; i < lstEmp.Count; i++)
                    {
                        lstEmp[i].ID = i + 1;
                    }
                }

                gcEmp.RefreshData();
                gcEmp_ItemsSourceChanged(null, new DevExpress.Xpf.Grid.ItemsSourceChangedEventArgs(null, null, lstEmp));
            }
            catch (Exception ex)
            {
                // The wait form is closed here as well, because an exception can come after it was
                // opened and it has no finally of its own.
                Utils.utLoadWait.CloseWaitForm();
                telleTo.WorkLog.Trace(ex);
                Utils.utMessageBox.ShowError("删除失败！\n" + ex.Message);
            }
            finally
            {
                gcEmp.ItemsSourceChanged += gcEmp_ItemsSourceChanged;
            }

        }

        private void bbiClear_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // With nothing bound, or an empty list, this returns silently without a
                // confirmation prompt.
                if (gcEmp.ItemsSource == null)
                    return;
                List<jaltaRel.Model.BAS_EMP> lstEmp = gcEmp.ItemsSource as List<jaltaRel.Model.BAS_EMP>;
                if (lstEmp == null || lstEmp.Count == 0)
                    return;
                MessageBoxResult mbr = Utils.utMessageBox.ShowYesNo("清空将删除所有已添加的人员信息及其附件，是否清空？");
                if (mbr != MessageBoxResult.Yes)
                {
                    return;
                }
                Utils.utLoadWait.CreateWaitForm("正在删除……");
                // The loop walks from the last index down, so RemoveAt(i) only shifts rows that
                // were already visited. With three rows, indexes 2, 1 and 0 are tried in that
                // order. A row whose attachment or database delete fails stays in place.
                for (int i = lstEmp.Count - 1; i > -1; i--)
                {
                    jaltaRel.Model.BAS_EMP emp = lstEmp[i];
                    Utils.utLoadWait.SetDescription("正在删除：" + emp.empname);
                    //先删除相关文件
                    bool bSys = Utils.utSysBin.DelSysBin(AppInfo.AppUID, emp.empuid, LINK_TABLE_NAME, SMJ_CLASS);
                    if (bSys)//相关文件成功，再删除人员信息
                    {
                        bool empResult = _bEmp.Delete(emp.empuid);
                        if (empResult) lstEmp.RemoveAt(i);
                    }
                }
                Utils.utLoadWait.CloseWaitForm();
                // The statistics are recomputed from the database, and the count label is then set
                // from the list that remains.
                UpdateEmpStaInfo();
                gcEmp.RefreshData();
                gcEmp_ItemsSourceChanged(null, new DevExpress.Xpf.Grid.ItemsSourceChangedEventArgs(null, null, lstEmp));
            }
            catch (Exception ex)
            {
                Utils.utLoadWait.CloseWaitForm();
                telleTo.WorkLog.Trace(ex);
                Utils.utMessageBox.ShowError("清空失败！");
            }
        }

        private void bbiEdit_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // Only the grid's focused SelectedItem is edited, even when several rows are
                // selected.
                jaltaRel.Model.BAS_EMP empSelected = gcEmp.SelectedItem as jaltaRel.Model.BAS_EMP;
                if (empSelected == null)
                {
                    Utils.utMessageBox.ShowError("未选择记录，不能进行编辑！");
                    return;
                }
                Windows.EmpWindow empWin = new Windows.EmpWindow();
                empWin.AppInfo = _appInfo;
                // The selected object itself is handed to the window together with the bound list
                // and the grid. Changes made there show in the grid after RefreshData, without
                // rebuilding the list.
                empWin.Employee = empSelected;
                empWin.ItemDatasource = gcEmp.ItemsSource as List<jaltaRel.Model.BAS_EMP>;
                empWin.RelGridControl = gcEmp;
                // The window raises SaveChangeValued after a save. The statistics, however, are
                // recomputed here only when the dialog returns true with an employee.
                empWin.SaveChangeValued += empWin_SaveChangeValued;
                bool? re = empWin.ShowDialog();
                if (re == true)
                {
                    if (empWin.Employee == null)
                    {
                        return;
                    }
                    UpdateEmpStaInfo();
                    gcEmp.RefreshData();
                }

            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                Utils.utMessageBox.ShowError("编辑失败！\n" + ex.Message);
                return;
            }
        }

        /// <summary>
        /// 单位人员窗口保存成功事件，刷新列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void empWin_SaveChangeValued(object sender, EventArgs e)
        {
            // Redraws the grid from the list it already holds; it neither reloads from the
            // database nor updates the statistics.
            gcEmp.RefreshData();
        }

        private void bbiImp_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.Title = "打开设备仪器文件";
            fileDialog.Filter = "Excel文件(*.xls)|*.xls";
            // Cancelling the file dialog returns before the handler is detached and before a wait
            // form is opened.
            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            gcEmp.ItemsSourceChanged -= gcEmp_ItemsSourceChanged;

            Utils.utLoadWait.CreateWaitForm("正在导入数据……");
            try
            {
                List<jaltaRel.Model.BAS_EMP> lstEmpAdded = gcEmp.ItemsSource as List<jaltaRel.Model.BAS_EMP>;
                // Imported rows are numbered after the existing ones: with 5 rows bound they get
                // 6, 7 and so on. This replaces the number read from column 0, which only locates
                // rows in check messages.
                int newEmpId = lstEmpAdded.Count + 1;//新添加的人员ID标识

                string strCheckErr = "";
                Utils.utLoadWait.SetDescription("正在读取数据……");
                List<jaltaRel.Model.BAS_EMP> lstImpEmps = GetEmpsFromXls(fileDialog.FileName, ref strCheckErr);
                // Null from the reader without a message, such as a sheet with too few rows, falls
                // through to the check below, which reports that there is nothing to import.
                if (lstImpEmps == null && !string.IsNullOrEmpty(strCheckErr))
                {
                    Utils.utLoadWait.CloseWaitForm();
                    Utils.utMessageBox.ShowError(strCheckErr);
                    return;
                }

                Utils.utLoadWait.SetDescription("正在对数据进行检查……");
                // The whole file is validated before anything is saved. The first failing row
                // aborts the import, and no row from the file is added.
                bool bCheck = EmpImpCheck(lstImpEmps, ref strCheckErr);
                if (!bCheck)
                {
                    Utils.utLoadWait.CloseWaitForm();
                    Utils.utMessageBox.ShowError(strCheckErr);
                    return;
                }
                // Each row gets its age from the certificate number and is saved through _bEmp.Add
                // one at a time. If an exception occurs partway, the rows saved before it remain
                // in the database and in the list, and the catch reports failure.
                foreach (var emp in lstImpEmps)
                {
                    emp.ID = newEmpId;
                    emp.empyear = GetAgeFromSFZH(emp.certno);
                    _bEmp.Add(emp);
                    lstEmpAdded.Add(emp);
                    newEmpId++;
                }
                UpdateEmpStaInfo();
                Utils.utLoadWait.CloseWaitForm();
                gcEmp.RefreshData();
                gcEmp_ItemsSourceChanged(null, new DevExpress.Xpf.Grid.ItemsSourceChangedEventArgs(null, null, lstEmpAdded));
                Utils.utMessageBox.ShowTip("导入成功！");
            }
            catch (Exception ex)
            {
                Utils.utLoadWait.CloseWaitForm();
                telleTo.WorkLog.Trace(ex);
                Utils.utMessageBox.ShowError("导入失败！");
            }
            finally
            {
                gcEmp.ItemsSourceChanged += gcEmp_ItemsSourceChanged;
            }
        }

        /// <summary>
        /// 导入数据检查
        /// </summary>
        /// <param name="lstImps"></param>
        /// <returns></returns>
        private bool EmpImpCheck(List<jaltaRel.Model.BAS_EMP> lstImps, ref string errorMsg)
        {
            string strError = "";
            // This also catches the null that GetEmpsFromXls returns for a sheet with too few
            // rows, and a file in which every name cell is blank.
            if (lstImps == null || lstImps.Count == 0)
            {
                errorMsg = "无导入数据！";
                return false;
            }
            // The rules are checked per row in a fixed order. The first failure puts a message
            // with that row's column-0 number into errorMsg and returns false; later rows are not
            // examined.
            foreach (var emp in lstImps)
            {
                if (string.IsNullOrEmpty(emp.empname))
                {
                    strError = string.Format("名称未填写，序号：{0},请检查后导入！", emp.ID);
                    errorMsg = strError;
                    return false;
                }
                if (string.IsNullOrEmpty(emp.empsex))
                {
                    strError = string.Format("性别未填写，序号：{0},请检查后导入！", emp.ID);
                    errorMsg = strError;
                    return false;
                }
                if (string.IsNullOrEmpty(emp.certno))
                {
                    strError = string.Format("身份证号未填写，序号：{0},请检查后导入！", emp.ID);
                    errorMsg = strError;
                    return false;
                }
                if (!Utils.utCheck.IsIDCard18(emp.certno))
                {
                    strError = string.Format("身份证号【{0}】输入不合法，序号：{1},请检查后导入！", emp.certno, emp.ID);
                    errorMsg = strError;
                    return false;
                }
                // A certificate number that appears more than once fails at its first occurrence,
                // because the match count includes the row itself: two rows with the same number
                // give a count of 2.
                List<jaltaRel.Model.BAS_EMP> lstEmp = lstImps.Where(s => s.certno == emp.certno).ToList();
                if (lstEmp != null && lstEmp.Count > 1)
                {
                    strError = string.Format("身份证号【{0}】重复，序号：{1},请检查后导入！", emp.certno, emp.ID);
                    errorMsg = strError;
                    return false;
                }
                // This rejects numbers already stored for this application only, with single
                // quotes doubled inside the literal. Rows of other applications are not searched.
                lstEmp = _bEmp.GetModelList("certno ='" + emp.certno.Replace("'", "''") + "' and appuid = '" + _appInfo.AppUID + "'");
                if (lstEmp != null && lstEmp.Count > 0)
                {
                    strError = string.Format("身份证号【{0}】库中已存在，序号：{1},请检查后导入！", emp.certno, emp.ID);
                    errorMsg = strError;
                    return false;
                }
                if (string.IsNullOrEmpty(emp.empschoole))
                {
                    strError = string.Format("毕业院校未填写，序号：{0},请检查后导入！", emp.ID);
                    errorMsg = strError;
                    return false;
                }
                // The level and specialty tested here are the codes that GetChildCodeID produced
                // from the sheet text, not the text itself.
                if (string.IsNullOrEmpty(emp.zhichenglevel))
                {
                    strError = string.Format("等级未填写，序号：{0},请检查后导入！", emp.ID);
                    errorMsg = strError;
                    return false;
                }
                if (string.IsNullOrEmpty(emp.zhichengspecialty))
                {
                    strError = string.Format("专业未填写，序号：{0},请检查后导入！", emp.ID);
                    errorMsg = strError;
                    return false;
                }
                // A year below 1000 catches Convert2Datetime's year-999 fallback for an empty or
                // unparsable cell.
                if (emp.graduatedate.Year < 1000)
                {
                    strError = string.Format("毕业时间未填写或输入格式不正确，序号：{0},请检查后导入！", emp.ID);
                    errorMsg = strError;
                    return false;
                }
                if (emp.zhichengdate.Year < 1000)
                {
                    strError = string.Format("任职时间未填写或输入格式不正确，序号：{0},请检查后导入！", emp.ID);
                    errorMsg = strError;
                    return false;
                }
                // The value must be at least 1; 0 and negative values fail. A blank cell is never
                // assigned by GetEmpsFromXls, so the field keeps the new model's starting value.
                if (emp.specialdate < 1)
                {
                    strError = string.Format("从事地质灾害防治工作时间未填写，序号：{0},请检查后导入！", emp.ID);
                    errorMsg = strError;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 身份证号获取年龄
        /// </summary>
        private int GetAgeFromSFZH(string sfzh)
        {
            // In an 18-character resident ID number, the four characters from index 6 are the
            // birth year. Age is the current year minus that year, ignoring month and day: a birth
            // year 30 years back gives 30 even before this year's birthday. The import calls this
            // only after every row passed IsIDCard18.
            string strSubBirthday = sfzh.Substring(6, 4);
            int iBirthYear = System.Convert.ToInt32(strSubBirthday);
            int iAge = DateTime.Now.Year - iBirthYear;
            return iAge;
        }

        /// <summary>
        /// 从excel中获取人员信息
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private List<jaltaRel.Model.BAS_EMP> GetEmpsFromXls(string fileName, ref string errorMsg)
        {

            // A null workbook returns null and sets errorMsg, which the caller shows. Only the
            // first sheet is read.
            NPOI.SS.UserModel.IWorkbook wk = Utils.utExcel.Open(fileName);
            if (wk == null)
            {
                errorMsg = string.Format("导入文件【{0}】可能未关闭，请关闭！", fileName);
                return null;
            }
            NPOI.SS.UserModel.ISheet sheet = wk.GetSheetAt(0);
            int rowNum = sheet.LastRowNum;
            // A sheet with fewer than three used rows returns null with no message; the import
            // check then reports that there is nothing to import.
            if (rowNum < 2)
                return null;
            List<jaltaRel.Model.BAS_EMP> lstEmps = new List<jaltaRel.Model.BAS_EMP>();
            jaltaRel.Model.BAS_EMP em = null;
            DateTime nowTime = DateTime.Now;
            // Data starts at sheet row 2 because the template keeps two header rows, matching the
            // row offset used by export; LastRowNum is the last used row.
            for (int i = 2; i <= rowNum; i++)
            {
                NPOI.SS.UserModel.IRow row = sheet.GetRow(i);
                if (row == null)
                    continue;

                // Column layout: 0 sequence, 1 name, 2 sex, 3 certificate number, 4 school, 5
                // graduation year, 6 level name, 7 specialty name, 8 appointment year, 9
                // specialdate, 10 notes. This is the same layout bbiExport_ItemClick writes.
                string idflag = Utils.utExcel.GetCellValue(row.GetCell(0));
                string empname = Utils.utExcel.GetCellValue(row.GetCell(1));
                // Every space is removed from the name. A name that is empty after this skips the
                // row entirely, so such rows are neither imported nor reported.
                if (empname.IndexOf(" ") > -1)
                {
                    empname = empname.Replace(" ", "");
                }
                if (string.IsNullOrEmpty(empname))
                {
                    continue;
                }

                string empsex = Utils.utExcel.GetCellValue(row.GetCell(2));
                string certno = Utils.utExcel.GetCellValue(row.GetCell(3));//身份证号
                string empschool = Utils.utExcel.GetCellValue(row.GetCell(4));
                string graduatedate = Utils.utExcel.GetCellValue(row.GetCell(5));
                string zhichenglevel = Utils.utExcel.GetCellValue(row.GetCell(6));
                string zhichengspe = Utils.utExcel.GetCellValue(row.GetCell(7));
                string zhichengdate = Utils.utExcel.GetCellValue(row.GetCell(8));
                string specialdate = Utils.utExcel.GetCellValue(row.GetCell(9));
                string notes = Utils.utExcel.GetCellValue(row.GetCell(10));


                em = new jaltaRel.Model.BAS_EMP();
                // CreateTime is offset by the sheet row index in seconds from one shared time, so
                // rows keep sheet order when sorted by creation time: sheet row 2 gets now plus 2
                // s, row 3 now plus 3 s.
                em.CreateTime = nowTime.AddSeconds(i);
                if (!string.IsNullOrEmpty(idflag))
                {
                    // A non-numeric value in column 0, or in column 9 below, throws from
                    // Convert.ToInt32. The exception reaches the import handler's catch, which
                    // shows the generic failure message.
                    em.ID = System.Convert.ToInt32(idflag);
                }
                em.AppUID = AppInfo.AppUID;
                // A fresh GUID string is the row key that delete and the attachment window use
                // later.
                em.empuid = Guid.NewGuid().ToString();
                em.empname = empname;
                em.empsex = empsex;
                em.certno = certno;
                em.empschoole = empschool;
                em.graduatedate = Convert2Datetime(graduatedate);
                // Level and specialty names are turned into dictionary codes under parent codes
                // "7" and "6", the inverse of the GetChildName calls in export.
                em.zhichenglevel = _bDic.GetChildCodeID("7", zhichenglevel);
                em.zhichengspecialty = _bDic.GetChildCodeID("6", zhichengspe);
                em.zhichengdate = Convert2Datetime(zhichengdate);
                if (!string.IsNullOrEmpty(specialdate))
                {
                    em.specialdate = System.Convert.ToInt32(specialdate);
                }

                em.notes = notes;
                lstEmps.Add(em);

            }
            return lstEmps;
        }

        /// <summary>
        /// 时间处理
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private DateTime Convert2Datetime(string dt)
        {
            try
            {
                // Text of four or more characters yields January 1 of the year in its first four
                // characters, so "2005" and "2005-06" both give year 2005. Shorter text goes
                // through Convert.ToDateTime. Any failure, including an empty cell or non-digit
                // leading characters, returns year 999. EmpImpCheck rejects that year, and export
                // writes it as a blank cell.
                if (dt.Length > 3)
                {
                    int iYear = System.Convert.ToInt16(dt.Substring(0, 4));
                    return new DateTime(iYear, 1, 1);
                }
                return System.Convert.ToDateTime(dt);
            }
            catch
            {
                return new DateTime(999, 1, 1);
            }
        }

        private void bbiFJView_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // An empty or missing list is reported before the selection is checked.
            List<jaltaRel.Model.BAS_EMP> lstEmp = gcEmp.ItemsSource as List<jaltaRel.Model.BAS_EMP>;
            if (lstEmp == null || lstEmp.Count == 0)
            {
                Utils.utMessageBox.ShowError("无记录，不能查看附件！");
                return;
            }
            jaltaRel.Model.BAS_EMP empSelected = gcEmp.SelectedItem as jaltaRel.Model.BAS_EMP;
            if (empSelected == null)
            {
                Utils.utMessageBox.ShowError("未选择记录，不能进行编辑！");
                return;
            }
            // The attachment viewer is keyed by the same application, empuid, table name and class
            // constant that delete passes to DelSysBin, so it shows the attachments removed with
            // the employee.
            Windows.FJViewWindow fjWin = new Windows.FJViewWindow(AppInfo,
                empSelected.empuid,
                LINK_TABLE_NAME, SMJ_CLASS);
            fjWin.TableName = "bas_emp";
            fjWin.TableFieldName = "empuid,empname";
            fjWin.IsViewFj = true;
            fjWin.ShowDialog();
        }

        private void bbiLoadEmpTemp_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.Title = "下载单位人员模板";
            saveDialog.Filter = "Excel文件(*.xls)|*.xls";
            saveDialog.FileName = "单位人员模板";
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The template is copied from the Template folder under the application's base
                    // directory; overwrite is true, so an existing file at the chosen path is
                    // replaced.
                    string curPath = AppDomain.CurrentDomain.BaseDirectory;
                    string oldFile = curPath + "Template//EmployeeTmp.xls";
                    System.IO.File.Copy(oldFile, saveDialog.FileName, true);
                    Utils.utMessageBox.ShowTip("文件已下载至：" + saveDialog.FileName);
                }
                catch (Exception ex)
                {
                    telleTo.WorkLog.Trace(ex);
                    Utils.utMessageBox.ShowError("下载模板失败！");
                }
            }
        }

        private void bbiExport_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            List<jaltaRel.Model.BAS_EMP> lstEmp = gcEmp.ItemsSource as List<jaltaRel.Model.BAS_EMP>;
            if (lstEmp == null || lstEmp.Count == 0)
            {
                Utils.utMessageBox.ShowError("无记录，不能导出单位人员数据！");
                return;
            }
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.Title = "导出单位人员数据";
            saveDialog.Filter = "Excel文件(*.xls)|*.xls";
            saveDialog.FileName = "导出单位人员数据" + DateTime.Now.ToString("yyyyMMddHHmmss");
            if (saveDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            Utils.utLoadWait.CreateWaitForm("导出单位人员数据……");
            try
            {
                // Export starts from a copy of the import template, so headers and layout match.
                // Rows are written from sheet row 2, the same row GetEmpsFromXls starts reading
                // at.
                string oldFile = AppDomain.CurrentDomain.BaseDirectory + "Template\\EmployeeTmp.xls";
                string newFile = saveDialog.FileName;
                jaltaRel.BLL.MD_KCZZ_DICTIONARY bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
                System.IO.File.Copy(oldFile, newFile, true);
                NPOI.SS.UserModel.IWorkbook wk = Utils.utExcel.Open(newFile);
                NPOI.SS.UserModel.ISheet sheet = wk.GetSheetAt(0);
                for (int i = 0; i < lstEmp.Count; i++)
                {
                    var empModel = lstEmp[i];
                    if (empModel == null)
                        continue;
                    Utils.utLoadWait.SetDescription(string.Format("正在导出{0}/{1}，{2}", (i + 1), lstEmp.Count, empModel.empname));
                    // An existing template row is reused when present; otherwise a new row is
                    // created.
                    NPOI.SS.UserModel.IRow row = sheet.GetRow(i + 2);
                    if (row == null)
                    {
                        row = sheet.CreateRow(i + 2);
                    }
                    Utils.utExcel.CreateIntCell(row, 0, empModel.ID);
                    Utils.utExcel.CreateStringCell(row, 1, empModel.empname);
                    Utils.utExcel.CreateStringCell(row, 2, empModel.empsex);
                    Utils.utExcel.CreateStringCell(row, 3, empModel.certno);
                    Utils.utExcel.CreateStringCell(row, 4, empModel.empschoole);

                    // Only the year is written, which import turns back into January 1 of that
                    // year. Years of 1000 or less, such as the 999 fallback, become an empty cell.
                    string graduateYear = empModel.graduatedate.Year > 1000 ? empModel.graduatedate.Year.ToString() : "";
                    Utils.utExcel.CreateStringCell(row, 5, graduateYear);

                    // Stored codes are turned back into dictionary names under the same parent
                    // codes "7" and "6" that import uses.
                    string zcdj = bDic.GetChildName("7", empModel.zhichenglevel);
                    Utils.utExcel.CreateStringCell(row, 6, zcdj);

                    string zy = bDic.GetChildName("6", empModel.zhichengspecialty);
                    Utils.utExcel.CreateStringCell(row, 7, zy);

                    string zhichengYear = empModel.zhichengdate.Year > 1000 ? empModel.zhichengdate.Year.ToString() : "";
                    Utils.utExcel.CreateStringCell(row, 8, zhichengYear);

                    Utils.utExcel.CreateIntCell(row, 9, empModel.specialdate);
                    Utils.utExcel.CreateStringCell(row, 10, empModel.notes);
                }

                Utils.utLoadWait.SetDescription("正在保存……");
                // The result of Save decides which message is shown; the wait form is closed
                // before either message.
                bool isSave = Utils.utExcel.Save(newFile, wk);
                Utils.utLoadWait.CloseWaitForm();
                if (isSave)
                {
                    Utils.utMessageBox.ShowTip("导出完毕，文件位于：\n" + newFile);
                }
                else
                {
                    Utils.utMessageBox.ShowError("导出失败！");
                }
            }
            catch (Exception ex)
            {
                Utils.utLoadWait.CloseWaitForm();
                telleTo.WorkLog.Trace(ex);
                Utils.utMessageBox.ShowError("导出失败！");
            }
        }

        /// <summary>
        /// 更新单位信息，单位人数统计
        /// </summary>
        /// <returns></returns>
        private bool UpdateEmpStaInfo()
        {
            try
            {
                // Returns false without writing when no application is set, when the employee
                // query gives null, or when an exception is logged. It returns true after the
                // organization row is updated.
                if (_appInfo == null)
                {
                    return false;
                }
                // The counts come from a fresh database read for this application, not from the
                // grid list, so a name filter on the grid does not change them.
                List<jaltaRel.Model.BAS_EMP> lstEmps = _bEmp.GetModelList("appuid='" + _appInfo.AppUID + "'");
                if (lstEmps == null)
                {
                    return false;
                }

                jaltaRel.BLL.BAS_ORG bOrg = new jaltaRel.BLL.BAS_ORG();
                // The first organization row of the application is used. If none exists, the index
                // throws, and the catch logs it and returns false without updating anything.
                jaltaRel.Model.BAS_ORG apporg = bOrg.GetModelList("appuid='" + _appInfo.AppUID + "'")[0];

                //工程地质专业
                apporg.gcdzgj = GetZYSum(lstEmps, "1", "1");
                // Each specialty code "1" to "8" gets three counts, for level codes "1", "2" and
                // "3", plus their sum. For example, an employee with level "2" and specialty "3"
                // adds one to hjdzzj and to hjdzzongj.
                apporg.gcdzzj = GetZYSum(lstEmps, "1", "2");
                apporg.gcdzcj = GetZYSum(lstEmps, "1", "3");
                apporg.gcdzzongj = apporg.gcdzgj + apporg.gcdzzj + apporg.gcdzcj;

                //水文地质专业）
                apporg.swdzgj = GetZYSum(lstEmps, "2", "1");
                apporg.swdzzj = GetZYSum(lstEmps, "2", "2");
                apporg.swdzcj = GetZYSum(lstEmps, "2", "3");
                apporg.swdzzongj = apporg.swdzgj + apporg.swdzzj + apporg.swdzcj;

                //环境地质专业
                apporg.hjdzgj = GetZYSum(lstEmps, "3", "1");
                apporg.hjdzzj = GetZYSum(lstEmps, "3", "2");
                apporg.hjdzcj = GetZYSum(lstEmps, "3", "3");
                apporg.hjdzzongj = apporg.hjdzzj + apporg.hjdzgj + apporg.hjdzcj;

                //铀矿勘查专业
                apporg.ytgcgj = GetZYSum(lstEmps, "4", "1");
                apporg.ytgczj = GetZYSum(lstEmps, "4", "2");
                apporg.ytgccj = GetZYSum(lstEmps, "4", "3");
                apporg.ytgczongj = apporg.ytgczj + apporg.ytgcgj + apporg.ytgccj;

                //地球物理探矿专业
                apporg.jgsjgj = GetZYSum(lstEmps, "5", "1");
                apporg.jgsjzj = GetZYSum(lstEmps, "5", "2");
                apporg.jgsjcj = GetZYSum(lstEmps, "5", "3");
                apporg.jgsjzongj = apporg.jgsjgj + apporg.jgsjzj + apporg.jgsjcj;

                //工程测量专业
                apporg.gcclgj = GetZYSum(lstEmps, "6", "1");
                apporg.gcclzj = GetZYSum(lstEmps, "6", "2");
                apporg.gcclcj = GetZYSum(lstEmps, "6", "3");
                apporg.gcclzongj = apporg.gcclzj + apporg.gcclgj + apporg.gcclcj;

                //勘查工程专业
                apporg.gcysgj = GetZYSum(lstEmps, "7", "1");
                apporg.gcyszj = GetZYSum(lstEmps, "7", "2");
                apporg.gcyscj = GetZYSum(lstEmps, "7", "3");
                apporg.gcyszongj = apporg.gcysgj + apporg.gcyszj + apporg.gcyscj;

                //其他相关专业
                apporg.qtxggj = GetZYSum(lstEmps, "8", "1");
                apporg.qtxgzj = GetZYSum(lstEmps, "8", "2");
                apporg.qtxgcj = GetZYSum(lstEmps, "8", "3");
                // Specialty code "99" is added into the "8" group, so that group's counts and
                // total cover both codes.
                apporg.qtxggj += GetZYSum(lstEmps, "99", "1");
                apporg.qtxgzj += GetZYSum(lstEmps, "99", "2");
                apporg.qtxgcj += GetZYSum(lstEmps, "99", "3");
                apporg.qtxgzongj = apporg.qtxgzj + apporg.qtxggj + apporg.qtxgcj;

                //技术人员合计（高级职称、中级职称、初级职称、总技术人员）
                apporg.jsryhjgj = apporg.gcdzgj + apporg.swdzgj + apporg.hjdzgj + apporg.ytgcgj + apporg.jgsjgj + apporg.gcclgj + apporg.gcysgj + apporg.qtxggj;
                // Per-level grand totals add up the eight groups. An employee whose level or
                // specialty code falls outside these groups is not counted here.
                apporg.jsryhjzj = apporg.gcdzzj + apporg.swdzzj + apporg.hjdzzj + apporg.ytgczj + apporg.jgsjzj + apporg.gcclzj + apporg.gcyszj + apporg.qtxgzj;
                apporg.jsryhjcj = apporg.gcdzcj + apporg.swdzcj + apporg.hjdzcj + apporg.ytgccj + apporg.jgsjcj + apporg.gcclcj + apporg.gcyscj + apporg.qtxgcj;
                // Level "99" is counted on its own, across all specialties, into fjsryhjzongji.
                apporg.jsryhjzongji = apporg.jsryhjgj + apporg.jsryhjzj + apporg.jsryhjcj;

                //非技术人员合计
                apporg.fjsryhjzongji = GetFJSRYHj(lstEmps, "99");

                // The y5 fields are recomputed only when authtype is "1"; otherwise they keep
                // whatever the organization row already held when it is written back.
                if (_appInfo.authtype == "1")//甲级单位需要填报近5年的项目负责人数
                {
                    apporg.y5gj = GetPG5YearSum(lstEmps, "1");
                    apporg.y5zj = GetPG5YearSum(lstEmps, "2");
                    apporg.y5cj = GetPG5YearSum(lstEmps, "3");
                    apporg.y5zongj = apporg.y5zj + apporg.y5gj + apporg.y5cj;
                }

                // A single Update writes every count computed above.
                bOrg.Update(apporg);
                return true;
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
            }
            return false;
        }

        /// <summary>
        ///  统计非技术人员合计
        /// </summary>
        /// <returns></returns>
        private int GetFJSRYHj(List<jaltaRel.Model.BAS_EMP> lstModel, string zcdj)
        {
            List<jaltaRel.Model.BAS_EMP> lstTmp;
            // A null list counts as zero; otherwise the result is the number of employees whose
            // level code equals zcdj exactly.
            if (lstModel == null)
                return 0;
            lstTmp = lstModel.Where(s => s.zhichenglevel == zcdj).ToList();
            if (lstTmp == null)
                return 0;
            return lstTmp.Count;
        }

        /// <summary>
        /// 五年内承担过项目负责人数量统计
        /// </summary>
        /// <param name="lstModel"></param>
        /// <param name="zcdj"></param>
        /// <returns></returns>
        private int GetPG5YearSum(List<jaltaRel.Model.BAS_EMP> lstModel, string zcdj)
        {
            List<jaltaRel.Model.BAS_EMP> lstTmp;
            if (lstModel == null)
                return 0;
            // Only employees at the given level with specialdate greater than 4, that is 5 or
            // more, are counted: 5 counts, 4 does not.
            lstTmp = lstModel.Where(s => s.zhichenglevel == zcdj && s.specialdate > 4).ToList();
            if (lstTmp == null)
                return 0;
            return lstTmp.Count;
        }

        /// <summary>
        /// 职业方向、职称等级统计数量
        /// </summary>
        /// <param name="lstModel"></param>
        /// <param name="zyType"></param>
        /// <param name="zcdj"></param>
        /// <returns></returns>
        private int GetZYSum(List<jaltaRel.Model.BAS_EMP> lstModel, string zyType, string zcdj)
        {
            List<jaltaRel.Model.BAS_EMP> lstTmp;
            if (lstModel == null)
                return 0;
            // Both codes are compared as exact strings, so "01" would not match "1".
            lstTmp = lstModel.Where(s => s.zhichenglevel == zcdj && s.zhichengspecialty == zyType).ToList();
            if (lstTmp == null)
                return 0;
            return lstTmp.Count;
        }

        private void beiFilter_EditValueChanged(object sender, RoutedEventArgs e)
        {
            // The filter always starts from this application's rows and adds a LIKE on empname,
            // with single quotes doubled, only when the box has text; an empty box reloads all of
            // the application's rows.
            string whereEmp = string.Format("appuid='{0}' ", _appInfo.AppUID);
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.Append(whereEmp);
            string strEmpName = System.Convert.ToString(beiFilter.EditValue);
            if (!string.IsNullOrEmpty(strEmpName))
            {
                sbWhere.Append(string.Format(" and  empname like '%{0}%'", strEmpName.Replace("'", "''")));
            }

            List<jaltaRel.Model.BAS_EMP> lstEmp = _bEmp.GetModelList(sbWhere.ToString());
            if (lstEmp != null)
            {
                // The numbering runs within the filtered result, so IDs after filtering do not
                // match those of the full list.
                for (int i = 0; i < lstEmp.Count; i++)
                {
                    lstEmp[i].ID = i + 1;
                }
            }

            // The change handler stays attached here, so the count label depends on the grid
            // raising its own change event.
            gcEmp.ItemsSource = lstEmp;
            gcEmp.RefreshData();
        }

        private void tvEmp_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // A double-click reuses the edit handler with null arguments; that handler never reads
            // them.
            bbiEdit_ItemClick(null, null);
        }

        private void gcEmp_ItemsSourceChanged(object sender, DevExpress.Xpf.Grid.ItemsSourceChangedEventArgs e)
        {
            // The label shows the count of the new source when it is a List<BAS_EMP>, and 0
            // otherwise. The other handlers call this directly with constructed arguments to set
            // the label after their changes.
            int iCount = 0;
            if (e.NewItemsSource == null)
            {
                iCount = 0;
            }
            else
            {
                List<jaltaRel.Model.BAS_EMP> lstEmp = e.NewItemsSource as List<jaltaRel.Model.BAS_EMP>;
                if (lstEmp != null)
                {
                    iCount = lstEmp.Count;
                }
            }
            bsiEmpCount.Content = string.Format("总人数：{0}", iCount);
        }

        private void bbiAppImp_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Windows.InheritImpWindow inheritWin = new Windows.InheritImpWindow();
            inheritWin.AppUID = _appInfo.AppUID;
            if (inheritWin.ShowDialog() == true)
            {
                List<jaltaRel.Model.APP_APPINFOR> lstAppinfo = inheritWin.SelectedAppInfor;
                // An empty selection returns before any wait form is opened.
                if (lstAppinfo.Count == 0)//未选择申请单位，直接返回
                {
                    return;
                }
                Utils.utLoadWait.CreateWaitForm("正在导入……");
                try
                {
                    string errMsg = "";
                    foreach (var appInfor in lstAppinfo)
                    {
                        // InheritEmp runs for each selected application in turn, as source, with
                        // the current application as target. The first false result shows errMsg
                        // and stops; work done for earlier selections is kept.
                        bool result = Utils.utInheritData.InheritEmp(appInfor.AppUID, _appInfo.AppUID, ref errMsg);
                        if (!result)
                        {
                            Utils.utLoadWait.CloseWaitForm();
                            Utils.utMessageBox.ShowWarning(errMsg);
                            return;
                        }

                    }
                    // Reloading through InitData rebinds the grid and recomputes the statistics;
                    // the finally closes the wait form on both the success and the exception path.
                    InitData();
                }
                finally
                {
                    Utils.utLoadWait.CloseWaitForm();
                }

            }
        }

    }
}
