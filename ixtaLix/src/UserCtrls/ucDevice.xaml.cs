/*
 * A WPF user control that lists the devices and instruments of one project in a DevExpress grid
 * and keeps the project's per-category device totals in step with the database. Assigning AppInfo
 * fills the category and unit dropdowns from dictionary parents '8' and '13', loads that project's
 * BAS_DEVICE rows and numbers them 1..n in the ID column. The toolbar handlers add, edit, delete,
 * clear, filter, import from and export to a fixed six-column .xls layout, and inherit devices
 * from other projects. They all change the same List<BAS_DEVICE> that serves as the grid's
 * ItemsSource, and after each change they call UpdateDeviceStaInfo, which recounts quantities from
 * the database rather than from the grid list.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using ixtaLix.Utils;
using ixtaLix.Windows;
using jaltaRel.Model;
using telleTo;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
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
    /// 设备仪器
    /// </summary>
    public partial class ucDevice : UserControl
    {
        /// <summary>
        /// Table name and attachment class 3 are passed together to DelSysBin and FJViewWindow, so
        /// a device's attachments are found by this pair plus the project and device uid.
        /// </summary>
        private const string LINK_TABLE_NAME = "BAS_DEVICE";//存储设备关联的附件TABLE_NAME
        private const int SMJ_CLASS = 3;//附件CLASS，设备仪器

        public string CurPath { get; set; }
        jaltaRel.BLL.BAS_DEVICE _bDevice = new jaltaRel.BLL.BAS_DEVICE();
        jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();

        /// <summary>
        /// Backing field for AppInfo; every handler reads AppUID from it, and most of them assume
        /// it is non-null.
        /// </summary>
        APP_APPINFOR _appInfo = null;
        /// <summary>
        /// 项目信息
        /// </summary>
        public APP_APPINFOR AppInfo
        {
            get
            {
                return _appInfo;
            }
            // Each assignment reloads the grid and dropdowns at once, so a property set does a
            // database round trip; assigning null clears the grid.
            set
            {
                _appInfo = value;
                InitData();
            }
        }

        public ucDevice()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 数据信息初始化
        /// </summary>
        /// <returns></returns>
        private bool InitData()
        {
            // Paired with EndDataUpdate in finally, so the grid is released from batch mode even
            // when a query throws.
            gcDevice.BeginDataUpdate();
            try
            {
                //初始化下拉字典内容
                List<MD_KCZZ_DICTIONARY> lstItems = _bDic.GetModelList("ID_PARENT_CODE='8'");
                cmbSBLB.ItemsSource = lstItems;
                lstItems = _bDic.GetModelList("ID_PARENT_CODE='13'");
                cmbDW.ItemsSource = lstItems;

                //绑定数据
                if (_appInfo == null)
                {
                    gcDevice.ItemsSource = null;
                    gcDevice.RefreshData();
                    return true;
                }
                List<BAS_DEVICE> lstDevice = _bDevice.GetModelList("appuid ='" + _appInfo.AppUID + "'");
                if (lstDevice != null)
                {
                    // ID is only a display sequence that follows list order, e.g. three rows
                    // become 1, 2, 3 whatever IDs they had before.
                    for (int i = 0; i < lstDevice.Count; i++)
                    {
                        lstDevice[i].ID = i + 1;
                    }
                }
                // This list instance is the one that the add, delete, clear, import and edit
                // handlers later cast back from ItemsSource and change in place.
                gcDevice.ItemsSource = lstDevice;
                gcDevice.RefreshData();

                //更新项目管理的试验检测仪器情况
                UpdateDeviceStaInfo();
                return true;
            }
            catch (Exception err)
            {
                WorkLog.Trace(err);
            }
            finally
            {
                gcDevice.EndDataUpdate();
            }
            return false;
        }



        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiAdd_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                DeviceWindow deviceWin = new DeviceWindow ();
                deviceWin.AppInfo = _appInfo;
                // Nothing changes unless the dialog returns true and hands back a Device.
                if (deviceWin.ShowDialog() != true) return;
                if (deviceWin.Device == null) return;

                List<BAS_DEVICE> lstDevice = null;
                // The cast expects ItemsSource to be the List<BAS_DEVICE> set by InitData, the
                // filter or this method; a different type would give null and throw below, which
                // the catch logs.
                if (gcDevice.ItemsSource == null)
                {
                    lstDevice = new List<BAS_DEVICE>();
                }
                else
                {
                    lstDevice = gcDevice.ItemsSource as List<BAS_DEVICE>;
                }
                // The new row takes the next display number, e.g. a grid of 4 rows gives ID 5.
                deviceWin.Device.ID = lstDevice.Count + 1;
                lstDevice.Add(deviceWin.Device);
                gcDevice.ItemsSource = lstDevice;
                gcDevice.RefreshData();

                //更新项目管理的试验检测仪器情况
                UpdateDeviceStaInfo();
            }
            catch (Exception err)
            {
                WorkLog.Trace(err);
                utMessageBox.ShowError("添加失败！\n" + err.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiDel_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Rows are read from the grid selection, and the confirmation is asked only when at
            // least one is selected.
            System.Collections.IList lstSel = gcDevice.SelectedItems;
            if (lstSel == null || lstSel.Count == 0)
            {
                utMessageBox.ShowWarning("请选择删除行后，进行删除！");
                return;
            }

            try
            {
                //确认是否要删除选中的设备仪器
                MessageBoxResult msgResult = utMessageBox.ShowYesNo("是否删除已选择设备仪器？");
                if (msgResult != MessageBoxResult.Yes) return;

                List<BAS_DEVICE> lstDevice = gcDevice.ItemsSource as List<BAS_DEVICE>;
                utLoadWait.CreateWaitForm("正在删除……");
                foreach (object selItem in lstSel)
                {
                    BAS_DEVICE delDevice = selItem as BAS_DEVICE;
                    if (delDevice == null) continue;

                    utLoadWait.SetDescription("正在删除：" + delDevice.devicename);
                    // Attachments are removed first, and the device record is deleted only if that
                    // succeeds, so a record is never dropped while its attachments remain.
                    bool bSuc = utSysBin.DelSysBin(AppInfo.AppUID, delDevice.deviceuid, LINK_TABLE_NAME, SMJ_CLASS);
                    if (bSuc)
                    {
                        bSuc = _bDevice.Delete(delDevice.deviceuid);
                        // Remove is by reference, so the selected object must be the same instance
                        // held in the item source list. A row whose record could not be deleted
                        // stays.
                        if (bSuc) lstDevice.Remove(delDevice);

                        //更新项目管理的试验检测仪器情况
                        UpdateDeviceStaInfo();
                    }
                }
                // The wait form is closed here on success and in the catch on failure, so it does
                // not stay open after an exception.
                utLoadWait.CloseWaitForm();

                // Remaining rows are renumbered so the sequence has no gaps, e.g. deleting rows 2
                // and 4 of 5 leaves rows renumbered 1, 2, 3.
                if (lstDevice != null)
                {
                    for (int i = 0; i < lstDevice.Count; i++)
                    {
                        lstDevice[i].ID = i + 1;
                    }
                }
                gcDevice.RefreshData();
            }
            catch (Exception err)
            {
                utLoadWait.CloseWaitForm();
                WorkLog.Trace(err);
                utMessageBox.ShowError("删除失败！\n" + err.Message);
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiClear_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // An empty or missing list returns before the confirmation, so the user is not
                // asked about nothing.
                if (gcDevice.ItemsSource == null) return;
                List<BAS_DEVICE> lstDevice = gcDevice.ItemsSource as List<BAS_DEVICE>;
                if (lstDevice == null || lstDevice.Count == 0) return;

                //确认是否要清空已添加的设备仪器信息
                MessageBoxResult msgResult = utMessageBox.ShowYesNo("清空将删除所有已添加的设备仪器信息及其附件，是否清空？");
                if (msgResult != MessageBoxResult.Yes) return;

                utLoadWait.CreateWaitForm("正在删除……");
                // Walking from the end keeps RemoveAt(i) from shifting rows not yet visited, e.g.
                // with 3 rows it handles indexes 2, 1, 0.
                for (int i = (lstDevice.Count - 1); i > -1; i--)
                {
                    BAS_DEVICE delDevice = lstDevice[i];

                    utLoadWait.SetDescription("正在删除：" + delDevice.devicename);
                    bool bSuc = utSysBin.DelSysBin(AppInfo.AppUID, delDevice.deviceuid, LINK_TABLE_NAME, SMJ_CLASS);
                    if (bSuc)
                    {
                        bSuc = _bDevice.Delete(delDevice.deviceuid);
                        // As with single delete, a row whose attachments or record could not be
                        // removed is kept in the list.
                        if (bSuc) lstDevice.RemoveAt(i);
                    }
                }

                utLoadWait.CloseWaitForm();

                //更新项目管理的试验检测仪器情况
                UpdateDeviceStaInfo();
                gcDevice.RefreshData();
            }
            catch (Exception err)
            {
                utLoadWait.CloseWaitForm();
                WorkLog.Trace(err);
                utMessageBox.ShowError("清空失败！");
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiEdit_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // With several rows selected only SelectedItem, the focused one, is edited.
                BAS_DEVICE editDevice = gcDevice.SelectedItem as BAS_DEVICE;
                if (editDevice == null)
                {
                    utMessageBox.ShowError("未选择记录，不能进行编辑！");
                    return;
                }

                DeviceWindow deviceWin = new DeviceWindow();
                deviceWin.AppInfo = _appInfo;
                // The selected instance itself is handed over, so changes DeviceWindow makes to
                // Device show up in the grid row without re-querying.
                deviceWin.Device = editDevice;
                deviceWin.RelGridControl = gcDevice;
                deviceWin.ItemDatasource = gcDevice.ItemsSource as List<BAS_DEVICE>;
                // A new window and subscription are made on each edit; the handler refreshes the
                // grid when the window raises SaveChangeValued.
                deviceWin.SaveChangeValued += deviceWin_SaveChangeValued;
                if (deviceWin.ShowDialog() != true) return;
                if (deviceWin.Device == null) return;

                //更新项目管理的试验检测仪器情况
                UpdateDeviceStaInfo();
                gcDevice.RefreshData();
            }
            catch (Exception err)
            {
                WorkLog.Trace(err);
                utMessageBox.ShowError("编辑失败！\n" + err.Message);
            }
        }

        /// <summary>
        /// Expects sender to be the changed row object, since it is set back as the grid's
        /// selection after the refresh.
        /// </summary>
        void deviceWin_SaveChangeValued(object sender, EventArgs e)
        {
            gcDevice.RefreshData();
            gcDevice.SelectedItem = sender;
        }

        /// <summary>
        /// 查看附件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiFJView_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Both guards must pass: the grid must hold rows and one must be selected.
            List<BAS_DEVICE> lstDevice = gcDevice.ItemsSource as List<BAS_DEVICE>;
            if (lstDevice == null || lstDevice.Count == 0)
            {
                utMessageBox.ShowError("无记录，不能查看附件！");
                return;
            }
            BAS_DEVICE device = gcDevice.SelectedItem as BAS_DEVICE;
            if (device == null)
            {
                utMessageBox.ShowError("未选择记录，不能进行编辑！");
                return;
            }

            // Opens the attachment viewer keyed by project, device uid, the link table and class
            // 3; the extra properties give the viewer the device table and its uid and name
            // columns.
            FJViewWindow fileViewWin = new FJViewWindow(AppInfo, device.deviceuid, LINK_TABLE_NAME, SMJ_CLASS);
            fileViewWin.TableName = "bas_device";
            fileViewWin.TableFieldName = "deviceuid,devicename";
            fileViewWin.IsViewFj = true;
            fileViewWin.ShowDialog();

        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiImp_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofDlg = new System.Windows.Forms.OpenFileDialog();
            ofDlg.Title = "打开设备仪器文件";
            ofDlg.Filter = @"Excel文件(*.xls)|*.xls";
            if (ofDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            utLoadWait.CreateWaitForm("正在导入数据……");
            try
            {
                // Imported rows are added to this same list, so ItemsSource must already be a
                // List<BAS_DEVICE>, as set by InitData.
                List<BAS_DEVICE> lstDeviceAll = gcDevice.ItemsSource as List<BAS_DEVICE>;
                // Imported devices continue the display numbering, e.g. with 10 rows shown and 3
                // imported they get IDs 11, 12, 13.
                int iBasId = lstDeviceAll.Count + 1;

                string errorMsg = "";
                utLoadWait.SetDescription("正在读取信息……");
                //读取导入文件中的设备仪器信息
                List<BAS_DEVICE> lstDevice = GetDevicesFromXls(ofDlg.FileName, ref errorMsg);
                // A null result comes with a message only when the workbook could not be opened;
                // an empty list goes on to DeviceImpCheck, which reports that there is no data.
                if (lstDevice == null && !string.IsNullOrEmpty(errorMsg))
                {
                    utLoadWait.CloseWaitForm();
                    utMessageBox.ShowError(errorMsg);
                    return;
                }

                //检验填写是否正确
                utLoadWait.SetDescription("正在检查导入数据……");
                // Every row is checked before any is written, so one bad row stops the whole file
                // from being stored.
                bool bCheck = DeviceImpCheck(lstDevice,ref errorMsg);
                if (!bCheck)
                {
                    utLoadWait.CloseWaitForm();
                    utMessageBox.ShowError(errorMsg);
                    return;
                }

                //将设备仪器写入数据库
                utLoadWait.SetDescription("正在写入数据……");
                foreach (BAS_DEVICE bDevice in lstDevice)
                {
                    // The sheet-row index that GetDevicesFromXls put in ID is replaced here by the
                    // running display number before the row is stored.
                    bDevice.ID = iBasId;
                    // Each device is stored in the database and then appended to the grid list;
                    // UpdateDeviceStaInfo below then recounts from the database.
                    _bDevice.Add(bDevice);
                    lstDeviceAll.Add(bDevice);
                    iBasId++;
                }

                utLoadWait.SetDescription("正在更新列表数据……");
                

                UpdateDeviceStaInfo();
                gcDevice.RefreshData();
                utLoadWait.CloseWaitForm();
                utMessageBox.ShowTip("导入成功！");
            }
            catch (Exception err)
            {
                utLoadWait.CloseWaitForm();
                WorkLog.Trace(err);
                utMessageBox.ShowError("导入失败！");
            }
        }

        /// <summary>
        /// 设备仪器导入检查
        /// </summary>
        /// <param name="lstDevice">要检查的设备仪器</param>
        /// <param name="errorMsg">检查失败返回的错误消息</param>
        /// <returns>true-检查通过，false-检查失败</returns>
        private bool DeviceImpCheck(List<BAS_DEVICE> lstDevice, ref string errorMsg)
        {
            // Null or empty input counts as a failure with the no-data message.
            if (lstDevice == null || lstDevice.Count == 0)
            {
                errorMsg = "无导入数据！";
                return false;
            }

            string sMsg = "";

            // Checks stop at the first failing row and field, so only one problem is reported per
            // import attempt.
            foreach (BAS_DEVICE bDevice in lstDevice)
            {



                // At this point ID still holds the sheet's 0-based row index, so a message with
                // number 4 points at the fifth sheet row, the first data row being 1.
                if (string.IsNullOrEmpty(bDevice.devicename.Trim()))
                {
                    sMsg = string.Format("设备仪器名称未填写，序号：{0},请检查后导入！",bDevice.ID);
                    errorMsg = sMsg;
                    return false;
                }
                // Unit and category hold the codes returned by GetChildCodeID, so these checks
                // test the looked-up code, not the text typed in the sheet.
                if (string.IsNullOrEmpty(bDevice.deviceunit.Trim()))
                {
                    sMsg = string.Format("设备仪器单位未填写，序号：{0},请检查后导入！", bDevice.ID);
                    errorMsg = sMsg;
                    return false;
                }
                if (string.IsNullOrEmpty(bDevice.deviceclass.Trim()))
                {
                    sMsg = string.Format("设备仪器类别未填写，序号：{0},请检查后导入！", bDevice.ID);
                    errorMsg = sMsg;
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// 从excel中获取设备仪器信息
        /// </summary>
        /// <param name="fileName">导入文件所在路径</param>
        /// <returns>返回设备仪器信息</returns>
        private List<BAS_DEVICE> GetDevicesFromXls(string fileName, ref string errorMsg)
        {
            // A null workbook is reported as a file that may still be open in another program.
            IWorkbook wk = utExcel.Open(fileName);
            if (wk == null)
            {
                errorMsg = string.Format("导入文件【{0}】可能未关闭，请关闭！", fileName);
                return null;
            }

            // Only the first sheet is read; row 0 is taken as the header.
            ISheet sheet = wk.GetSheetAt(0);
            int lastRow = sheet.LastRowNum;
            List<BAS_DEVICE> lstDevice = new List<BAS_DEVICE>();
            // LastRowNum is the 0-based index of the last row, so a value below 1 means the sheet
            // has a header at most, and an empty list is returned.
            if (lastRow < 1) return lstDevice; //没有记录，返回空

            BAS_DEVICE bDevice = null;
            DateTime dtNow = DateTime.Now;
            // Columns follow the export layout: 0 sequence (ignored), 1 name, 2 unit, 3 quantity,
            // 4 category, 5 notes.
            for (int i = 1; i <= lastRow; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row == null) continue;
                //名称
                string sName = utExcel.GetCellValue(row.GetCell(1));
                // A row with an empty name cell is skipped whatever else it contains.
                if (string.IsNullOrEmpty(sName)) continue;
                string sDW = utExcel.GetCellValue(row.GetCell(2));
                string sQTY = utExcel.GetCellValue(row.GetCell(3));
                string sType = utExcel.GetCellValue(row.GetCell(4));
                string sMemo = utExcel.GetCellValue(row.GetCell(5));

                

                bDevice = new BAS_DEVICE();
                // Each row's creation time is offset by its row index so rows get distinct times
                // in sheet order, e.g. rows 1, 2, 3 get now plus 1, 2 and 3 seconds.
                bDevice.CreateTime = dtNow.AddSeconds(i);
                bDevice.AppUID = AppInfo.AppUID;
                // A new GUID becomes the device uid that later links the record to its
                // attachments.
                bDevice.deviceuid = Guid.NewGuid().ToString();
                bDevice.devicename = sName;
                // Unit text is turned into the code of a child of dictionary parent '13'; category
                // text below uses parent '8'.
                string dwID = _bDic.GetChildCodeID("13", sDW);
                bDevice.deviceunit = dwID;
                // An empty quantity cell leaves deviceqty at its model default; non-numeric text
                // throws.
                if (!string.IsNullOrEmpty(sQTY))
                {
                    bDevice.deviceqty = Convert.ToInt32(sQTY);
                }
                bDevice.deviceclass = _bDic.GetChildCodeID("8", sType);
                bDevice.notes = sMemo;
                // The sheet row index is stored in ID for DeviceImpCheck's messages;
                // bbiImp_ItemClick replaces it before saving.
                bDevice.ID = i;
                lstDevice.Add(bDevice);
            }
            return lstDevice;
        }

        /// <summary>
        /// 下载模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiLoadDeviceTemp_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog sfDlg = new System.Windows.Forms.SaveFileDialog();
            sfDlg.Title = "下载设备仪器模板";
            sfDlg.Filter = @"Excel文件(*.xls)|*.xls";
            sfDlg.FileName = "设备仪器模板";
            if (sfDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The template is taken from the Template folder under the application's base
                    // directory and copied over any file of the chosen name.
                    string sPath = AppDomain.CurrentDomain.BaseDirectory;
                    string tmpFileName = sPath + "Template//DeviceTmp.xls";
                    System.IO.File.Copy(tmpFileName, sfDlg.FileName, true);
                    utMessageBox.ShowTip("文件已下载至：" + sfDlg.FileName);
                }
                catch (Exception err)
                {
                    WorkLog.Trace(err);
                    utMessageBox.ShowError("下载模板失败！");
                }
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiExport_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Export writes the rows in grid list order, so after a name filter only the filtered
            // rows are exported.
            List<BAS_DEVICE> lstDevice = gcDevice.ItemsSource as List<BAS_DEVICE>;
            if (lstDevice == null || lstDevice.Count == 0)
            {
                utMessageBox.ShowError("无记录，不能导出设备仪器数据！");
                return;
            }
            System.Windows.Forms.SaveFileDialog sfDlg = new System.Windows.Forms.SaveFileDialog();
            sfDlg.Title = "导出设备仪器数据";
            sfDlg.Filter = @"Excel文件(*.xls)|*.xls";
            sfDlg.FileName = "导出设备仪器数据" + DateTime.Now.ToString("yyyyMMddHHmmss");
            if (sfDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            utLoadWait.CreateWaitForm("导出设备仪器数据……");
            try
            {
                string sPath = AppDomain.CurrentDomain.BaseDirectory;
                string tmpFileName = sPath + @"Template\DeviceTmp.xls";

                string fileName = sfDlg.FileName;

                jaltaRel.BLL.MD_KCZZ_DICTIONARY bDictionary = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();

                // The template is copied first so the export keeps its header row and formatting,
                // and data rows are then written from row index 1.
                System.IO.File.Copy(tmpFileName, fileName, true);

                IWorkbook wk = utExcel.Open(fileName);
                ISheet sheet = wk.GetSheetAt(0);
                for (int iNo = 0; iNo < lstDevice.Count; iNo++)
                {
                    BAS_DEVICE bDevice = lstDevice[iNo];
                    if (bDevice == null) continue;
                    utLoadWait.SetDescription(string.Format("正在导出{0}/{1}，{2}", iNo + 1, lstDevice.Count, bDevice.devicename));
                    // An existing template row is reused, and a new one is created only past the
                    // template's last row.
                    IRow row = sheet.GetRow(iNo + 1);
                    if (row == null)
                    {
                        row = sheet.CreateRow(iNo + 1);
                    }
                    //导出序号,设备名称，单位，数量，类型，备注
                    utExcel.CreateIntCell(row, 0, bDevice.ID);
                    utExcel.CreateStringCell(row, 1, bDevice.devicename);
                    // Unit and category codes are turned back into names under parents '13' and
                    // '8', the reverse of the lookups during import.
                    string dw= bDictionary.GetChildName("13", bDevice.deviceunit);
                    utExcel.CreateStringCell(row, 2, dw);
                    utExcel.CreateIntCell(row, 3, bDevice.deviceqty);
                    string bType = bDictionary.GetChildName("8", bDevice.deviceclass);
                    utExcel.CreateStringCell(row, 4, bType);
                    utExcel.CreateStringCell(row, 5, bDevice.notes);
                }

                utLoadWait.SetDescription("正在保存……");
                // The result of Save, not an exception, chooses between the success and failure
                // messages.
                bool bSuc = utExcel.Save(fileName, wk);
                utLoadWait.CloseWaitForm();
                if (bSuc)
                {
                    utMessageBox.ShowTip("导出完毕，文件位于：\n" + fileName);
                }
                else
                {
                    utMessageBox.ShowError("导出失败！");
                }
            }
            catch (Exception err)
            {
                utLoadWait.CloseWaitForm();
                WorkLog.Trace(err);
                utMessageBox.ShowError("导出失败！");
            }
        }


        /// <summary>
        /// 更新项目管理中的试验检测仪器信息
        /// </summary>
        /// <returns></returns>
        private bool UpdateDeviceStaInfo()
        {
            try
            {
                if (_appInfo == null) return false;
                // Devices are re-read from the database rather than from the grid list, so the
                // totals follow stored data only.
                List<BAS_DEVICE> lstDevice = _bDevice.GetModelList("appuid='" + _appInfo.AppUID +"'");
                if (lstDevice == null) return false;

                jaltaRel.BLL.BAS_ORG bllOrg = new jaltaRel.BLL.BAS_ORG();
                // Only the first BAS_ORG row for the project is updated.
                BAS_ORG bOrg = bllOrg.GetModelList("appuid='" + _appInfo.AppUID + "'")[0];
                // Each of the 12 category codes "1" to "12" gets the summed quantity of its
                // devices, e.g. two category "3" devices with quantities 2 and 5 store 7 in
                // jsjjztsb.
                bOrg.ywdcsb = GetDeviceSum(lstDevice,"1");
                bOrg.jccssb = GetDeviceSum(lstDevice, "2");
                bOrg.jsjjztsb = GetDeviceSum(lstDevice, "3");
                bOrg.cldwsb = GetDeviceSum(lstDevice, "4");
                bOrg.wtztsb = GetDeviceSum(lstDevice, "5");
                bOrg.gzccsb = GetDeviceSum(lstDevice, "6");
                bOrg.zljcsb = GetDeviceSum(lstDevice, "7");
                bOrg.hntjbsb = GetDeviceSum(lstDevice, "8");
                bOrg.gjzzsb = GetDeviceSum(lstDevice, "9");
                bOrg.dzsb = GetDeviceSum(lstDevice, "10");
                bOrg.sjsb = GetDeviceSum(lstDevice, "11");
                bOrg.qtsb = GetDeviceSum(lstDevice, "12");
                
                bllOrg.Update(bOrg);
               
                return true;
            }
            catch (Exception er)
            {
                WorkLog.Trace(er);
               
            }
            return false;
        }
        /// <summary>
        /// Sums deviceqty over devices whose category code equals deviceType exactly as a string;
        /// with no match the result is 0.
        /// </summary>
        private int GetDeviceSum(List<BAS_DEVICE> lstDevice,string deviceType)
        {
            var getDeviceList = from s in lstDevice where s.deviceclass == deviceType select s;
            List<BAS_DEVICE> lstTemp = getDeviceList.ToList<BAS_DEVICE>();
            int sumInt = 0;
            foreach (BAS_DEVICE bSum in lstTemp)
            {
                sumInt = sumInt + bSum.deviceqty;
            }
            return sumInt;
        }

        /// <summary>
        /// 文本过滤框值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void beiFilter_EditValueChanged(object sender, RoutedEventArgs e)
        {
            // The filter is run as a fresh database query for the project rather than over the
            // rows already loaded.
            string filterTxt = string.Format("appuid='{0}' ", _appInfo.AppUID);
            StringBuilder sBuilder = new System.Text.StringBuilder();
            sBuilder.Append(filterTxt);
            string value = Convert.ToString(beiFilter.EditValue);
            if (!string.IsNullOrEmpty(value))
            {
                // Single quotes in the typed text are doubled so they stay part of the LIKE
                // pattern, e.g. O'Neil becomes O''Neil.
                sBuilder.Append(string.Format(" and  devicename like '%{0}%'", value.Replace("'", "''")));
            }
            List<BAS_DEVICE> lstDevice = _bDevice.GetModelList(sBuilder.ToString());
            if (lstDevice != null)
            {
                // Filtered rows are renumbered from 1, so IDs reflect the filtered list, not the
                // full one.
                for (int i = 0; i < lstDevice.Count; i++)
                {
                    lstDevice[i].ID = i + 1;
                }
            }
            gcDevice.ItemsSource = lstDevice;
            gcDevice.RefreshData();
        }
        private void tvDevice_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Double-clicking a row reuses the edit handler; its sender and event arguments are
            // not read, so nulls are passed.
            bbiEdit_ItemClick(null, null);
        }



        /// <summary>
        /// 继承导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiAppImport_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Windows.InheritImpWindow inheritWin = new InheritImpWindow();
            inheritWin.AppUID = _appInfo.AppUID;
            if (inheritWin.ShowDialog() == true)
            {
                List<APP_APPINFOR> lstApp = inheritWin.SelectedAppInfor;
                // Nothing happens when no source project was picked in the dialog.
                if (lstApp.Count == 0) return;

                utLoadWait.CreateWaitForm("正在导入……");
                try
                {
                    string msgErr = "";
                    foreach (APP_APPINFOR bAppInfo in lstApp)
                    {
                        // Devices are copied from each selected project into the current one; a
                        // failure shows its warning and the loop moves on to the next source.
                        bool bSuc = utInheritData.InheritDevice(bAppInfo.AppUID, _appInfo.AppUID,ref msgErr);
                        if (!bSuc)
                        {
                            utLoadWait.CloseWaitForm();
                            utMessageBox.ShowWarning(msgErr);
                        }
                    }
                    // Reloading from the database shows the inherited rows and, through InitData,
                    // recomputes the category totals.
                    InitData();
                }
                finally
                {
                    // The finally block closes the wait form even when InheritDevice or InitData
                    // throws.
                    utLoadWait.CloseWaitForm();
                }
            }
        }
    }
}
