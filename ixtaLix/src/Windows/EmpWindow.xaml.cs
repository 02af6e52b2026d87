/*
 * Dialog for creating or editing one employee record with its linked attachments, and for stepping
 * through a list of employees. Setting Employee fills the form. Setting ItemDatasource finds that
 * record in the list and turns the Prev and Next buttons on or off. If no record was set by load
 * time, a new one with a fresh GUID is created. Edits raise a dirty flag unless _isInit marks the
 * change as a programmatic fill, and Prev or Next offer to save that flag's changes first. OK
 * validates the input, copies the controls into the record, saves the attachments, then updates or
 * adds the record and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jaltaRel.Model;
using DevExpress.Xpf.Grid;
using ixtaLix.Utils;
using System.Windows.Documents;
using jaltaRel;
using telleTo;
using ixtaLix.UserCtrls;


namespace ixtaLix.Windows
{
    /// <summary>
    /// EmpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpWindow
    {
        /// <summary>
        /// Business object for dictionary entries; DXWindow_Loaded reads both combo lists through
        /// it.
        /// </summary>
        jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();

        /// <summary>
        /// Business object that checks for duplicate ID numbers and adds or updates the employee
        /// row.
        /// </summary>
        jaltaRel.BLL.BAS_EMP _bEmp = new jaltaRel.BLL.BAS_EMP();


        /// <summary>
        /// Passed to the attachment control together with empuid, so its files are linked to this
        /// table's row.
        /// </summary>
        private const string LINK_TABLE_NAME = "BAS_EMP";

        private const int SMJ_CLASS = 2;

        /// <summary>
        /// Record being shown and edited. GetInfo writes the controls into it, and Prev or Next
        /// replace it with an item of _ds.
        /// </summary>
        private BAS_EMP _emp;

        /// <summary>
        /// True when the record came in through Employee, so OK calls Update instead of Add.
        /// </summary>
        private bool _isEdit = false;

        /// <summary>
        /// Optional grid whose SelectedItem follows the record shown after Prev or Next.
        /// </summary>
        public DevExpress.Xpf.Grid.GridControl RelGridControl = null;

        /// <summary>
        /// Position of _emp in _ds; stays -1 until GetItemIndex finds the record.
        /// </summary>
        int _curItemIndex = -1;

        /// <summary>
        /// While true, the change handlers skip setting _isEditChange, so loading a record into the
        /// form does not count as a user edit.
        /// </summary>
        bool _isInit = false;
        /// <summary>
        /// 当前要显示的信息
        /// </summary>
        public BAS_EMP Employee
        {
            get { return _emp; }
            set
            {
                _emp = value;
                try
                {
                    // SetInfo also sets and clears this flag itself. With a null value, SetInfo's
                    // reads throw inside its own try, which logs the error and returns false, so
                    // the form keeps its old contents.
                    _isInit = true;
                    SetInfo();
                    if (_emp != null)
                        spViewChange.Visibility = System.Windows.Visibility.Visible;
                }
                finally
                {
                    _isInit = false;
                }
            }
        }

        List<BAS_EMP> _ds = null;

        /// <summary>
        /// 从监视信息中获取的 BAS_EMP 列表 ,用一个该属性需要绑定快速获取的按钮
        /// </summary>
        public List<BAS_EMP> ItemDatasource
        {
            get { return _ds; }
            set
            {
                _ds = value;
                // The index is looked up by empuid, so Employee must be set before this list, or
                // _emp is still null here.
                GetItemIndex(_ds);
            }
        }

        private APP_APPINFOR _appInfo;
        /// <summary>
        /// 应用信息
        /// </summary>
        public APP_APPINFOR AppInfo
        {
            get { return _appInfo; }
            set { _appInfo = value; }
        }

        public EmpWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dirty flag. Field edits set it, and SaveChangeValue checks it before another record is
        /// shown.
        /// </summary>
        bool _isEditChange = false;

        private void DXWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The field and level choices both come from the dictionary table, filtered by parent
            // code.
            List<MD_KCZZ_DICTIONARY> dic = _bDic.GetModelList("ID_PARENT_CODE='6'");
            cmbZY.ItemsSource = dic;
            dic = _bDic.GetModelList("ID_PARENT_CODE='7'");
            cmbDJ.ItemsSource = dic;

            // Without AppInfo, no new record is created and the attachment control is not linked.
            if (AppInfo == null) return;

            // A record set through Employee is edited in place. Otherwise a new one gets a fresh
            // GUID, which is also the attachment link key.
            if (_emp == null)
            {
                _emp = new BAS_EMP();
                _emp.empuid = Guid.NewGuid().ToString();
                _emp.AppUID = AppInfo.AppUID;
                _isEdit = false;
            }
            else
                _isEdit = true;

            ucAttachment1.AppInfo = AppInfo;
            ucAttachment1.AppUID = AppInfo.AppUID;
            ucAttachment1.LinkUID = _emp.empuid;
            ucAttachment1.LinkTableName = LINK_TABLE_NAME;
            ucAttachment1.SMJClass = SMJ_CLASS;
            ucAttachment1.AllowPDF = true;
        }

        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Any failed step leaves the dialog open. Attachments are saved before the
                // employee row is written.
                bool flag = InputCheck();
                if (!flag) return;

                flag = GetInfo();
                if (!flag) return;

                flag = ucAttachment1.Save();
                if (!flag) return;

                if (_isEdit)
                {
                    _bEmp.Update(_emp);
                }
                else
                {
                    _bEmp.Add(_emp);
                }

                // Setting DialogResult closes the dialog, so this is reached only after both saves
                // succeed.
                this.DialogResult = true;
            }
            catch (Exception exp)
            {
                WorkLog.Trace(exp);
                utMessageBox.ShowError(exp.Message);
            }

        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// 检查输入数据是否正确
        /// </summary>
        /// <returns></returns>
        bool InputCheck()
        {
            bool bResult = false;

            // Level and field are checked first, because their text decides which of the later
            // fields are required.
            bResult = utMeathod.ComboxNullCheck(new Dictionary<string, DevExpress.Xpf.Editors.ComboBoxEdit>()
            {
                {"性别",cmbXB},
                {"等级",cmbDJ},
                {"专业",cmbZY},
            });
            if (!bResult) return false;

            Dictionary<string, DevExpress.Xpf.Editors.TextEdit> zds = new Dictionary<string, DevExpress.Xpf.Editors.TextEdit>();
            zds.Add("姓名", teXM);
            zds.Add("身份证号", teSFZH);
            zds.Add("从事地质灾害防治工作年限", teGZNX);

            //专业为无，不用输入毕业院校，和时间 
            if (cmbZY.Text != "无")
            {
                zds.Add("毕业院校", teBYYX);
                zds.Add("毕业时间", teBYSJ);
            }
            //级别为无，不用输入任职时间

            if (cmbDJ.Text != "无")
            {
                zds.Add("任职时间", dateRZSJ);
            }

            bResult = utMeathod.TextEditNullCheck(zds);
            if (!bResult) return false;



            // Checked only after the required-field pass, so an empty value is reported as missing
            // rather than as not a number.
            bResult = utCheck.IsNumber(teGZNX.Text);
            if (!bResult)
            {
                utMessageBox.ShowError("从事地质灾害防治工作年限格式输入不正确，请输入数字!");
                return false;
            }
            bResult = utCheck.IsIDCard18(teSFZH.Text);
            if (!bResult)
            {
                utMessageBox.ShowError("输入的身份证号不是有效的身份证号!");
                teSFZH.Focus();
                return false;
            }

            // Spaces are removed in the control itself, so GetInfo stores the cleaned name.
            if (teXM.Text.IndexOf(" ") > -1)
            {
                teXM.Text = teXM.Text.Replace(" ", "");
            }

            // The duplicate lookup runs only when the ID number differs from the one on the
            // record, so re-saving an unchanged record cannot match itself.
            if (_emp != null && !_emp.certno.Equals(teSFZH.Text))
            {
                bool flag1 = _bEmp.IsExistSFZH(AppInfo.AppUID, teSFZH.Text);
                if (flag1)
                {
                    utMessageBox.ShowError("身份证号已存在！");
                    bResult = false;
                }
            }

            // True unless the duplicate check failed; every earlier failure has already returned
            // false.
            return bResult;
        }

        bool GetInfo()
        {
            // Copies the controls into _emp. A conversion error is logged and makes this return
            // false, but fields assigned before the error stay changed on _emp.
            bool bResult = false;
            try
            {
                _emp.empname = teXM.Text;
                _emp.empsex = cmbXB.Text;
                // An empty age box leaves empyear as it was.
                if (!string.IsNullOrEmpty(teNL.Text))
                {
                    _emp.empyear = Convert.ToInt32(teNL.Text);
                }
                _emp.certno = teSFZH.Text;

                _emp.specialdate = Convert.ToInt32(teGZNX.Text);
                _emp.empschoole = teBYYX.Text;
                if (!string.IsNullOrEmpty(teBYSJ.Text))
                {
                    // The graduation and appointment boxes hold only a year, which is stored as 1
                    // January of that year: the value Y becomes DateTime(Y, 1, 1).
                    _emp.graduatedate = new DateTime(Convert.ToInt32(teBYSJ.Text), 1, 1);
                }
                // The level and field are stored from EditValue, not the displayed Text, and
                // SetInfo writes them back through EditValue.
                _emp.zhichenglevel = cmbDJ.EditValue.ToString();
                _emp.zhichengspecialty = cmbZY.EditValue.ToString();
                if (!string.IsNullOrEmpty(dateRZSJ.Text))
                {
                    _emp.zhichengdate = new DateTime(Convert.ToInt32(dateRZSJ.Text), 1, 1);
                }
                _emp.notes = teBZ.Text;
                bResult = true;
            }
            catch (Exception exp) { WorkLog.Trace(exp); }
            return bResult;
        }

        /// <summary>
        /// 设置界面内容值
        /// </summary>
        /// <returns></returns>
        bool SetInfo()
        {
            try
            {
                // Set here as well as in the Employee setter, because UpdateData calls SetInfo
                // directly during navigation.
                _isInit = true;
                teXM.Text = _emp.empname;
                cmbXB.Text = _emp.empsex;
                // An age or work-years value of zero shows as an empty box.
                teNL.Text = _emp.empyear > 0 ? _emp.empyear.ToString() : "";
                teSFZH.Text = _emp.certno;

                teGZNX.Text = _emp.specialdate > 0 ? _emp.specialdate.ToString() : "";
                teBYYX.Text = _emp.empschoole;

                // A year of 1000 or less is treated as unset, which covers the default DateTime
                // with year 1, and shows as blank.
                if (_emp.graduatedate.Year > 1000)
                {
                    teBYSJ.Text = _emp.graduatedate.Year.ToString();
                }
                else
                {
                    teBYSJ.Text = "";
                }

                cmbDJ.EditValue = _emp.zhichenglevel;
                cmbZY.EditValue = _emp.zhichengspecialty;

                if (_emp.zhichengdate.Year > 1000)
                {
                    dateRZSJ.Text = _emp.zhichengdate.Year.ToString();
                }
                else
                {
                    dateRZSJ.Text = "";
                }
                teBZ.Text = _emp.notes;
                return true;
            }
            catch (Exception exp) { WorkLog.Trace(exp); }
            finally { _isInit = false; }
            // Reached only when a read failed and the exception has been logged.
            return false;
        }

        private void teSFZH_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            try
            {
                // For an 18-character ID, characters 6-9, 10-11 and 12-13 are read as the birth
                // year, month and day.
                if (teSFZH.Text.Length == 18)
                {
                    string year = teSFZH.Text.Substring(6, 4);
                    string month = teSFZH.Text.Substring(10, 2);
                    string day = teSFZH.Text.Substring(12, 2);
                    // Age is the difference in years, minus one while this year's birthday is
                    // still ahead. A birth year 30 years back gives 30, or 29 before the birthday.
                    int birthYear = System.DateTime.Now.Year - Convert.ToInt32(year);
                    DateTime birthDay = new DateTime(System.DateTime.Now.Year, Convert.ToInt32(month), Convert.ToInt32(day));
                    TimeSpan ts = birthDay - DateTime.Now;
                    if (ts.Ticks > 0)
                        birthYear -= 1;
                    teNL.Text = birthYear.ToString();
                }

                // The age is filled even while a record is being loaded; only the dirty flag is
                // skipped then.
                if (_isInit) return;

                _isEditChange = true;
            }
            catch (Exception exp)
            {
                WorkLog.Trace(exp);
            }
        }

        /// <summary>
        /// 更新数据 
        /// </summary>
        void UpdateData()
        {
            // Refreshes the form and points the attachment control at the newly shown record;
            // AllowPDF keeps the value set on load.
            SetInfo();
            ucAttachment1.AppInfo = AppInfo;
            ucAttachment1.AppUID = AppInfo.AppUID;
            ucAttachment1.LinkUID = _emp.empuid;
            ucAttachment1.LinkTableName = LINK_TABLE_NAME;
            ucAttachment1.SMJClass = SMJ_CLASS;
        }


        private void btnPre_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Navigation stops only if the user chose to save and the save failed, which keeps
                // the edited record on screen.
                bool flag = SaveChangeValue();
                if (!flag) return;

                _curItemIndex--;
                // Clamped at the first record; the button is also disabled there by
                // SetBtnViewEnable.
                if (_curItemIndex < 0) _curItemIndex = 0;

                _emp = _ds[_curItemIndex];

                if (RelGridControl != null)
                    RelGridControl.SelectedItem = _emp;

                UpdateData();
                SetBtnViewEnable();
            }
            catch (Exception exp)
            {
                WorkLog.Trace(exp);
                utMessageBox.ShowError(exp.Message);
            }
        }

        private void btnNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                bool flag = SaveChangeValue();
                if (!flag) return;

                // There is no upper clamp here; SetBtnViewEnable disables Next at the last index.
                _curItemIndex++;

                _emp = _ds[_curItemIndex];
                if (RelGridControl != null)
                    RelGridControl.SelectedItem = _emp;

                UpdateData();

                SetBtnViewEnable();
            }
            catch (Exception exp)
            {
                WorkLog.Trace(exp);
                utMessageBox.ShowError(exp.Message);
            }
        }

        /// <summary>
        /// 保存上一调记录
        /// </summary>
        bool SaveChangeValue()
        {
            // Unsaved attachment changes count as edits too, unless the flag is already set.
            if (!_isEditChange)
            {
                _isEditChange = ucAttachment1.IsValueChanged;
            }

            if (_isEditChange)
            {
                // Choosing No clears the flag without calling GetInfo, so the typed values are
                // overwritten when the next record is loaded.
                if (utMessageBox.ShowYesNo("内容已修改，是否保存?") == System.Windows.MessageBoxResult.Yes)
                {
                    bool flag1 = InputCheck();
                    if (!flag1) return false;

                    flag1 = GetInfo();
                    if (!flag1) return false;
                    // Update, not Add, is used here whatever _isEdit holds.
                    _bEmp.Update(_emp);

                    flag1 = ucAttachment1.Save();
                    if (!flag1) return false;

                    _isEditChange = false;
                    if (SaveChangeValued != null)
                    {
                        // Listeners are told after a save made during navigation; sender and args
                        // are both null.
                        SaveChangeValued(null, null);
                    }
                }
                else _isEditChange = false;
            }
            return true;
        }

        private void GetItemIndex(List<BAS_EMP> ds)
        {
            // Matching is by empuid. If no item matches, _curItemIndex keeps its earlier value,
            // which is -1 at first.
            if (ds == null) return;
            for (int i = 0; i < ds.Count; i++)
            {
                if (ds[i].empuid == _emp.empuid)
                {
                    _curItemIndex = i;
                    break;
                }
            }

            SetBtnViewEnable();

        }

        private void SetBtnViewEnable()
        {
            // Fewer than two items turns both buttons off. Otherwise, at either end of the list,
            // only the button that would step past it is turned off.
            if (_ds == null || _ds.Count < 2)
            {
                btnPre.IsEnabled = false;
                btnNext.IsEnabled = false;
            }
            else if (_curItemIndex == 0)
            {
                btnPre.IsEnabled = false;
                btnNext.IsEnabled = true;
            }
            else if (_curItemIndex == ItemDatasource.Count - 1)
            {
                btnPre.IsEnabled = true;
                btnNext.IsEnabled = false;
            }
            else
            {
                btnPre.IsEnabled = true;
                btnNext.IsEnabled = true;
            }
        }

        /// <summary>
        /// Raised only by SaveChangeValue after a confirmed save, not by the OK button.
        /// </summary>
        public event EventHandler SaveChangeValued;

        private void TextEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // User edits set the dirty flag; values written while _isInit is set do not.
            if (_isInit) return;
            _isEditChange = true;
        }

    }
}
