/*
 * Lets the user view, add or edit one device record and its attachments in a dialog. It can also
 * step through a list of devices with previous and next buttons. Loading a record fills the
 * editors while _isInit is set, so the change handler ignores those writes; later edits set
 * _isEditChange. Before each navigation step, SaveChangeValue offers to save the pending edits. OK
 * validates the editors, copies them into _device, saves the attachments, and then calls Update or
 * Add. Device must be assigned before ItemDatasource, because finding the current index reads
 * _device.deviceuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using jaltaRel.Model;
using ixtaLix.Utils;
using telleTo;

namespace ixtaLix.Windows
{
    /// <summary>
    /// DeviceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceWindow : DevExpress.Xpf.Core.DXWindow
    {
        /// <summary>
        /// Dictionary lookup used to fill the device class and unit combo boxes by parent code.
        /// </summary>
        private jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        /// <summary>
        /// Persistence for devices; btnOK_Click uses Add or Update depending on _isEdit, and
        /// SaveChangeValue always uses Update.
        /// </summary>
        private jaltaRel.BLL.BAS_DEVICE _bDevice = new jaltaRel.BLL.BAS_DEVICE();
        /// <summary>
        /// Set in DXWindow_Loaded: true when a Device was assigned before loading, false when a new
        /// device was created there.
        /// </summary>
        private bool _isEdit = false;

        /// <summary>
        /// Passed to the attachment control as LinkTableName, together with the device uid, so
        /// attachments are tied to device rows.
        /// </summary>
        private const string LINK_TABLE_NAME = "BAS_DEVICE";

        private const int SMJ_CLASS = 3;

        private BAS_DEVICE _device;

        private APP_APPINFOR _appInfo;

        /// <summary>
        /// Optional grid owned by the caller; navigation sets its SelectedItem so the grid follows
        /// the record shown here.
        /// </summary>
        public DevExpress.Xpf.Grid.GridControl RelGridControl = null;

        /// <summary>
        /// Raised by SaveChangeValue after a successful save during navigation, with the saved
        /// device as sender and null arguments.
        /// </summary>
        public event EventHandler SaveChangeValued;


        public APP_APPINFOR AppInfo
        {
            get { return _appInfo; }
            set { _appInfo = value; }
        }

        public BAS_DEVICE Device
        {
            get
            {
                return _device;
            }
            set
            {
                _device = value;
                try
                {
                    // Keeps the editor writes inside SetInfo from marking the record as modified.
                    _isInit = true;
                    
                    SetInfo();

                    // spViewChange is made visible only when an existing device is assigned.
                    if (_device != null)
                        spViewChange.Visibility = System.Windows.Visibility.Visible;

                }
                finally
                {
                    _isInit = false;
                }
            }
        }

        /// <summary>
        /// 设备信息数据源
        /// </summary>
        private List<BAS_DEVICE> _ds = null;

        public List<BAS_DEVICE> ItemDatasource
        {
            get { return _ds; }
            set
            {
                _ds = value;
                // Locates the assigned Device in the new list and then sets the navigation
                // buttons.
                GetItemIndex(_ds);
            }
        }

        /// <summary>
        /// 当前行索引号
        /// </summary>
        private int _curItemIndex = -1;

        public DeviceWindow()
        {
            InitializeComponent();
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Each combo box gets the dictionary entries under one parent code: the class list and
            // the unit list.
            List<MD_KCZZ_DICTIONARY> slkList = _bDic.GetModelList("ID_PARENT_CODE='8'");
            cmbSBLB.ItemsSource = slkList;

            slkList = _bDic.GetModelList("ID_PARENT_CODE='13'");
            cmbDW.ItemsSource = slkList;

            // Without AppInfo, no new device is created and the attachment control stays unlinked.
            if (AppInfo == null) return;

            if( _device == null )
            {
                // A new record gets a fresh GUID now, so attachments can be linked to it before
                // the device row exists.
                _device = new BAS_DEVICE();
                _device.deviceuid = Guid.NewGuid().ToString();
                _device.AppUID = AppInfo.AppUID;

                _isEdit = false;
            }
            else
            {
                _isEdit = true;
            }

            // Points the attachment control at this device; UpdateData repeats this when
            // navigation changes the record.
            ucAttachment1.AppInfo = AppInfo;
            ucAttachment1.AppUID = AppInfo.AppUID;
            ucAttachment1.LinkUID = _device.deviceuid;
            ucAttachment1.LinkTableName = LINK_TABLE_NAME;
            ucAttachment1.SMJClass = SMJ_CLASS;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each step stops the save on failure: input check, copy into _device, attachment
                // save, and finally the device row.
                bool t= InputCheck();
                if (!t) return;
                t= GetInfo();
                if (!t) return;
                t = ucAttachment1.Save();
                if (!t) return;
                
                if (_isEdit)
                {
                    _bDevice.Update(_device);
                }
                else
                {
                    _bDevice.Add(_device);
                }

                // Setting DialogResult closes the dialog and reports success to the caller.
                DialogResult = true;

                
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                utMessageBox.ShowError(ex.Message);
            }
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// 检查输入
        /// </summary>
        /// <returns></returns>
        private bool InputCheck()
        {
            // Name and quantity must be filled; the dictionary keys are their display labels.
            bool isRight = utMeathod.TextEditNullCheck(new Dictionary<string, DevExpress.Xpf.Editors.TextEdit> { { "设备仪器名称", teSBMC}, { "数量", teSL } });
            if (!isRight) return false;

            isRight = utMeathod.ComboxNullCheck(new Dictionary<string, DevExpress.Xpf.Editors.ComboBoxEdit> { { "设备仪器类别", cmbSBLB }, { "单位", cmbDW } });
            if (!isRight) return false;



            // Quantity must also pass utCheck.IsNumber before GetInfo converts it.
            isRight = utCheck.IsNumber(teSL.Text);
            if (!isRight)
            {
                utMessageBox.ShowError("数量格式输入不正确，请输入数字!");
                return false;
            }

            return isRight;
        }

        private bool GetInfo()
        {
            try
            {
                _device.devicename = teSBMC.Text;

                // The device class is only overwritten when a class is chosen; otherwise the
                // previous value stays.
                if (!string.IsNullOrEmpty(cmbSBLB.Text ))
                {
                    _device.deviceclass = cmbSBLB.EditValue.ToString();
                }

                _device.deviceunit = cmbDW.EditValue.ToString();
                // Any exception here, for example Convert.ToInt32 on "99999999999", which exceeds
                // Int32, is logged, and false stops the save.
                _device.deviceqty =Convert.ToInt32( teSL.Text);
                _device.notes = teBZ.Text;

                // IsHired keeps its previous value when nothing is selected.
                if (cmbSFZL.EditValue != null)
                {
                    _device.IsHired = cmbSFZL.EditValue.ToString();
                }

                return true;
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                return false;
            }
        }

        private bool SetInfo()
        {
            try
            {
                // Suppresses TextEdit_EditValueChanged while the editors are filled from _device.
                _isInit = true;
                teSBMC.Text = _device.devicename;
                cmbSBLB.EditValue =_device.deviceclass;
                cmbDW.EditValue = _device.deviceunit;
                // A quantity of 0 or below shows as an empty box; for example, deviceqty 0 gives
                // "".
                teSL.Text = _device.deviceqty > 0 ? _device.deviceqty.ToString() : "";
                teBZ.Text = _device.notes;

                cmbSFZL.Text = _device.IsHired;
                _isInit = false;
                return true;
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                return false;
            }
        }

        private void UpdateData()
        {
            // Refills the editors for the newly selected _device and relinks the attachment
            // control to its uid.
            SetInfo();

            ucAttachment1.AppInfo = AppInfo;
            ucAttachment1.AppUID = AppInfo.AppUID;
            ucAttachment1.LinkUID = _device.deviceuid;
            ucAttachment1.LinkTableName = LINK_TABLE_NAME;
            ucAttachment1.SMJClass = SMJ_CLASS;
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The user is offered a save before the window moves away from the current record;
                // a save that fails keeps the record shown.
                if (!SaveChangeValue()) return;

                // The index is clamped at 0: at index 0, a click gives -1, which becomes 0, and
                // the same record is reloaded.
                _curItemIndex--;
                if (_curItemIndex < 0) _curItemIndex = 0;

                _device = _ds[_curItemIndex];

                if( RelGridControl != null )
                    RelGridControl.SelectedItem = _device;

                UpdateData();
                // Re-enables or disables the buttons for the new position.
                SetBtnViewEnable();

            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                utMessageBox.ShowError(ex.Message);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!SaveChangeValue()) return;

                // The next button is disabled at the last record by SetBtnViewEnable. Any
                // exception here is reported and the current record stays shown.
                _curItemIndex++;

                // The new index is used directly; an out-of-range index throws into the catch
                // below.
                _device = _ds[_curItemIndex];

                if (RelGridControl != null)
                    RelGridControl.SelectedItem = _device;

                UpdateData();
                SetBtnViewEnable();
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                utMessageBox.ShowError(ex.Message);
            }
        }


        /// <summary>
        /// 当前内容是否已修改
        /// </summary>
        private bool _isEditChange = false;
        private bool _isInit = false;
        /// <summary>
        /// Attachment changes count as edits too. Answering Yes checks the input as the OK button
        /// does, then calls Update, because navigation only visits existing records, and raises
        /// SaveChangeValued with the saved device as sender; false means the save did not happen.
        /// Answering No drops the modified flag, so the edits are lost when the next record loads.
        /// </summary>
        private bool SaveChangeValue()
        {
            // When no field was edited, pending attachment changes alone can still trigger the
            // save prompt.
            if (!_isEditChange)
            {
                _isEditChange = ucAttachment1.IsValueChanged;
            }

            if (_isEditChange)
            {
                if (utMessageBox.ShowYesNo("内容已修改，是否保存?" )
                    == MessageBoxResult.Yes)
                {
                    if (!InputCheck() || !GetInfo()) return false;

                    // The device row is updated before the attachments are saved; if the
                    // attachment save fails, navigation still stops.
                    _bDevice.Update(_device);
                    if (!ucAttachment1.Save()) return false;

                    _isEditChange = false;

                    if (SaveChangeValued != null)
                    {
                        SaveChangeValued(_device, null);
                    }
                }
                else
                {
                    // Answering No clears the flag, so the next check does not prompt again.
                    _isEditChange = false;
                }
            }
            return true;
        }

        private void GetItemIndex(List<BAS_DEVICE> ds)
        {
            if (ds == null)
                return;

            for (int i = 0; i < ds.Count; i++)
            {
                // Matching is by deviceuid; with no match, _curItemIndex keeps its previous value,
                // which starts at -1.
                if (ds[i].deviceuid == _device.deviceuid)
                {
                    _curItemIndex = i;
                    break;
                }
            }

            SetBtnViewEnable();
        }

        /// <summary>
        /// 设置控件是否可用
        /// </summary>
        private void SetBtnViewEnable()
        {
            // Fewer than two records leaves nothing to navigate, so both buttons are disabled.
            if (_ds == null || _ds.Count < 2)
            {
                btnPre.IsEnabled = false;
                btnNext.IsEnabled = false;
                return;
            }

            // With 5 records, index 0 disables only previous, index 4 disables only next, and
            // indexes 1 to 3 enable both.
            if (_curItemIndex == 0)
            {
                btnPre.IsEnabled = false;
                btnNext.IsEnabled = true;
                return;
            }

            if (_curItemIndex == ItemDatasource.Count-1)
            {
                btnPre.IsEnabled = true;
                btnNext.IsEnabled = false;
                return;
            }

            btnPre.IsEnabled = true;
            btnNext.IsEnabled = true;

        }


        private void TextEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Changes made while a record is being loaded are not user edits.
            if (_isInit) return;
            _isEditChange = true;
        }


    }
}
