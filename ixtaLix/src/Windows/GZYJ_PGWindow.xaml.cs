/*
 * Handles a dialog that creates or edits one BAS_ORGWORK record and its linked attachments, and
 * can step through a list of such records. The caller sets AppInfo, and optionally ORGWork and
 * then ItemDatasource. The Loaded handler fills the combo box and creates a fresh record when none
 * was given. Field edits raise _isEditChange unless _isInit is suppressing them during
 * programmatic filling. SaveChangeValue uses that flag before each Previous or Next step. OK
 * validates the inputs, saves the attachments first, and then adds or updates the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ixtaLix.Utils;
using jaltaRel.Model;
using ixtaLix.Interfaces;
namespace ixtaLix.Windows
{
    /// <summary>
    /// GZYJ_PGWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GZYJ_PGWindow
    {
        jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        jaltaRel.BLL.BAS_ORGWORK _bOrgWork = new jaltaRel.BLL.BAS_ORGWORK();
        /// <summary>
        /// Null until ORGWork is set, or until Loaded creates a new record.
        /// </summary>
        jaltaRel.Model.BAS_ORGWORK _orgWork = null;
        /// <summary>
        /// True only when SetGZYJInfo received an existing record, which makes OK call Update
        /// instead of Add.
        /// </summary>
        bool _isEdit = false;

        /// <summary>
        /// 相关控件
        /// </summary>
        public DevExpress.Xpf.Grid.GridControl RelGridControl=null;
        /// <summary>
        /// Position of _orgWork within _ds. It stays at -1 when GetItemIndex finds no match.
        /// </summary>
        int _curItemIndex = -1;
        /// <summary>
        /// 编辑的组织工作信息
        /// </summary>
        public BAS_ORGWORK ORGWork
        {
            get { return _orgWork; }
            set
            {
                _orgWork = value;
                try
                {
                    // Filling the editors raises EditValueChanged. Keeping _isInit true stops that
                    // from being counted as a user edit. The finally block clears it even if
                    // filling throws.
                    _isInit = true;
                    SetGZYJInfo(value);

                    if (_orgWork != null)
                        spViewChange.Visibility = System.Windows.Visibility.Visible;
                }
                finally
                {
                    _isInit = false;
                }
            }
        }
        List<BAS_ORGWORK> _ds = null;
        /// <summary>
        /// 信息集合
        /// </summary>
        public List<BAS_ORGWORK> ItemDatasource
        {
            get { return _ds; }
            // GetItemIndex reads _orgWork.WorkUID, so ORGWork has to be assigned before this list.
            set { _ds = value; GetItemIndex(_ds); }
        }
        private APP_APPINFOR _appInfo;
        public event EventHandler SaveChangeValued;
        bool _isInit = false;
        bool _isEditChange = false;
        public APP_APPINFOR AppInfo
        {
            get => _appInfo;
            set => _appInfo = value;
        }

        public GZYJ_PGWindow()
        {
            InitializeComponent();
        }

        private void gzyjWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Without AppInfo, the combo box, default record and attachment control are all left
            // unset.
            if (AppInfo == null)
                return;
            InitComboxbox();

            if (_orgWork == null)
            {
                // A new record gets a fresh GUID here, so attachments can be linked to it before
                // it is ever stored. _isEdit stays false, so OK will Add it.
                _orgWork = new jaltaRel.Model.BAS_ORGWORK();
                _orgWork.AppUID = AppInfo.AppUID;
                _orgWork.WorkUID = Guid.NewGuid().ToString();
            }

            ucAttachment1.AppInfo = AppInfo;
            ucAttachment1.AppUID = AppInfo.AppUID;
            ucAttachment1.LinkUID = _orgWork.WorkUID;
            ucAttachment1.LinkTableName = "BAS_ORGWORK";
            ucAttachment1.SMJClass = 4;
        }
        #region 设置显示信息
        /// <summary>
        /// Copies a record into the editors and decides between add mode (null record) and edit
        /// mode.
        /// </summary>
        void SetGZYJInfo(BAS_ORGWORK orgWork)
        {
            if (orgWork == null)
            {
                _isEdit = false;
                return;
            }
            else
                _isEdit = true;

            _isInit = true;
            teXMMC.Text = orgWork.projectname;
            teYZDW.Text = orgWork.yzdw;
            // A year of 1000 or less is treated as unset (for example, a default DateTime of year
            // 1), so the year and month boxes are emptied.
            if (orgWork.wcsj.Year > 1000)
            {
                teWCSJY.Text = orgWork.wcsj.Year.ToString();
                teWCSJM.Text = orgWork.wcsj.Month.ToString();
            }
            else
            {
                teWCSJY.Text = "";
                teWCSJM.Text = "";
            }

            // The same combo box shows the level field dj when authtype is "1" and the scale field
            // xmgm otherwise, matching InitComboxbox and GetGZYJValue.
            cmbXMGM.EditValue = AppInfo.authtype == "1" ? orgWork.dj : orgWork.xmgm;
            _isInit = false;

        }
        #endregion
        #region 初始化下拉框
        void InitComboxbox()
        {
            List<MD_KCZZ_DICTIONARY> xmgm = null;
            // Only authtype "1" loads choices, namely dictionary entries whose parent code is
            // '11'. Otherwise ItemsSource is set to null.
            if (AppInfo.authtype == "1")
            {
                tbXMGM.Text = "项目等级";
                xmgm = _bDic.GetModelList("ID_PARENT_CODE='11'");
            }
            cmbXMGM.ItemsSource = xmgm;
        }
        #endregion
        #region 保存按钮事件
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool c = InputCheck();
                if (!c)
                    return;
                GetGZYJValue();
                // Attachments are saved before the record. If they fail, nothing is written to
                // BAS_ORGWORK and the dialog stays open.
                c = ucAttachment1.Save();
                if(!c)
                { return; }
                if (_isEdit)
                {
                    _bOrgWork.Update(_orgWork);
                }
                else
                {
                    _bOrgWork.Add(_orgWork);
                }
                // Reached only when validation, attachment save and the database write all
                // succeed. Any exception instead shows its message and leaves the dialog open.
                this.DialogResult = true;

            }
            catch (Exception ex)
            {
                utMessageBox.ShowError(ex.Message);
            }

        }
        #endregion
        #region 获取界面上的值
        /// <summary>
        /// Copies the editor values into _orgWork, and the completion date becomes the first day of
        /// the month. Non-numeric text makes Convert.ToInt32 throw. A month outside 1–12 makes the
        /// DateTime constructor throw, for example year 2020 with month 13. Callers catch these and
        /// display them.
        /// </summary>
        void GetGZYJValue()
        {
            _orgWork.projectname = teXMMC.Text;
            _orgWork.yzdw = teYZDW.Text;
            _orgWork.wcsj = new DateTime(Convert.ToInt32(teWCSJY.Text), Convert.ToInt32(teWCSJM.Text), 1);
            if (AppInfo.authtype == "1")
            {
                // ToString is used directly because InputCheck has already required this combo box
                // when authtype is "1". The other branch uses Convert.ToString, which turns a null
                // value into an empty string.
                _orgWork.dj = cmbXMGM.EditValue.ToString();
            }
            else
            { _orgWork.xmgm = Convert.ToString(cmbXMGM.EditValue); }
        }
        #endregion
        #region 输入验证  
        /// <summary>  
        /// 输入验证  
        /// </summary>  
        /// <returns></returns>  
        private bool InputCheck()
        {
            Dictionary<string, DevExpress.Xpf.Editors.TextEdit> txtlist = new Dictionary<string, DevExpress.Xpf.Editors.TextEdit>();
            Dictionary<string, DevExpress.Xpf.Editors.ComboBoxEdit> comboxlist = new Dictionary<string, DevExpress.Xpf.Editors.ComboBoxEdit>();
            txtlist.Add("项目名称", teXMMC);
            txtlist.Add("业主单位", teYZDW);
            txtlist.Add("完成时间（年）", teWCSJY);
            txtlist.Add("完成时间（月）", teWCSJM);
            // The combo box is a required field only when authtype is "1".
            if (AppInfo.authtype == "1")
            {
                comboxlist.Add("项目等级", cmbXMGM);
            }
            // The text check runs first and stops the validation on failure, so the combo check
            // runs only when every text box has passed.
            bool result = utMeathod.TextEditNullCheck(txtlist);
            if (!result)
                return false;
            result = utMeathod.ComboxNullCheck(comboxlist);
            if (!result)
                return false;
            return true;
        }
        #endregion
        #region 取消操作
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion
        #region 修改界面数据
        /// <summary>
        /// Points the form and the attachment control at the record just navigated to. AppInfo was
        /// already given to the control in Loaded.
        /// </summary>
        void UpdateData()
        {
            SetGZYJInfo(_orgWork);
            ucAttachment1.AppUID = AppInfo.AppUID;
            ucAttachment1.LinkUID = _orgWork.WorkUID;
            ucAttachment1.LinkTableName = "BAS_ORGWORK";
            ucAttachment1.SMJClass = 4;
        }
        #endregion
        #region 上一个
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unsaved changes are offered for saving before the current record is replaced. A
                // failed attachment save cancels the move.
                bool c = SaveChangeValue();
                if (!c)
                    return;

                _curItemIndex--;
                // Clamped at 0, so pressing Previous on the first item reloads that same item.
                if (_curItemIndex < 0)
                    _curItemIndex = 0;
                // The grid selection follows the navigation, so the list in the caller stays in
                // step with the dialog.
                _orgWork = _ds[_curItemIndex];
                if (RelGridControl != null)
                    RelGridControl.SelectedItem = _orgWork;
                UpdateData();
                SetBtnViewEnable();
            }
            catch (Exception ex)
            {
                utMessageBox.ShowError(ex.Message);
            }
        }
        #endregion
        #region 下一个
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                bool c = SaveChangeValue();
                if (!c)
                    return;
                _curItemIndex++;
                // There is no upper clamp here. Running past the end throws, and the catch shows
                // the error after the save prompt has already run.
                _orgWork = _ds[_curItemIndex];
                if (RelGridControl != null)
                    RelGridControl.SelectedItem = _orgWork;
                UpdateData();
                SetBtnViewEnable();
            }
            catch (Exception ex)
            {
                utMessageBox.ShowError(ex.Message);
            }
        }
        #endregion
        #region 保存修改的值
        /// <summary>
        /// Returns false only when the user chose to save and the attachment save failed. In that
        /// case _isEditChange stays true, so the next navigation asks again.
        /// </summary>
        private bool SaveChangeValue()
        {
            if (!_isEditChange)
            {
                // Attachment changes count as edits too, even when no text field changed.
                _isEditChange = ucAttachment1.IsValueChanged;
            }
            if (_isEditChange)
            {
                if (utMessageBox.ShowYesNo("内容已修改，是否保存?") == MessageBoxResult.Yes)
                {
                    GetGZYJValue();
                    // Always Update here, because navigated records come from ItemDatasource and
                    // are assumed to exist already.
                    _bOrgWork.Update(_orgWork);

                    bool c = ucAttachment1.Save();
                    if (!c)
                        return false;
                    _isEditChange = false;
                    if (SaveChangeValued != null)
                    {
                        // Notifies listeners, with null sender and arguments, that a record was
                        // saved during navigation.
                        SaveChangeValued(null, null);
                    }
                }
                else
                {
                    // Choosing No discards the pending flag. The editors are then overwritten by
                    // the next record.
                    _isEditChange = false;
                }
            }
            return true;
        }
        #endregion
        #region 获取当前条目号
        /// <summary>
        /// Finds the list position of the current record by WorkUID and then refreshes the button
        /// states.
        /// </summary>
        void GetItemIndex(List<BAS_ORGWORK> ds)
        {
            if (ds == null)
                return;
            for (int i = 0; i < ds.Count; i++)
            {
                if (ds[i].WorkUID == _orgWork.WorkUID)
                {
                    _curItemIndex = i;
                    break;
                }
            }
            SetBtnViewEnable();
        }
        #endregion
        #region 设置按钮是否有效
        void SetBtnViewEnable()
        {
            // With zero or one item there is nowhere to move. For example, with 3 items, index 0
            // enables only Next, index 2 enables only Previous, and index 1 enables both.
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
        #endregion
        #region 值改变事件

        private void TextEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Changes made while the code itself is filling the form are not user edits.
            if (_isInit)
                return;
            _isEditChange = true;
        }

        #endregion

    }
}
