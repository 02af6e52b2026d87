/*
 * Edits one BAS_ORGWORK record in a dialog and can step through a list of such records. The
 * ORGWork setter fills the form from a record, and the Loaded handler sets up the combo box and
 * field states from AppInfo.authtype. It also links the attachment control to the record's
 * WorkUID. OK validates the input, copies the form back into the record, saves the attachments,
 * then updates or adds the record. Previous and Next offer to save pending changes before loading
 * another record from ItemDatasource. AppInfo must be set before ORGWork, and ORGWork before
 * ItemDatasource, because each step reads the one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using ixtaLix.Utils;
using ixtaLix.UserCtrls;
using System.Windows.Media.Animation;
using jaltaRel.Model;

namespace ixtaLix.Windows
{
    /// <summary>
    /// GZYJWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GZYJWindow : DevExpress.Xpf.Core.DXWindow
    {
        #region 变量
        /// <summary>
        /// Queried in InitComboxbox for the combo items, filtered by parent code.
        /// </summary>
        private jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        /// <summary>
        /// Writes the record, with Update for a loaded record and Add for a new one.
        /// </summary>
        private jaltaRel.BLL.BAS_ORGWORK _bOrgWork = new jaltaRel.BLL.BAS_ORGWORK();
        /// <summary>
        /// Record being edited; it comes from ORGWork, or the Loaded handler creates it when none
        /// was given.
        /// </summary>
        private BAS_ORGWORK _orgWork = null;
        /// <summary>
        /// True once SetGZYJInfo has received a non-null record; btnOK_Click then chooses Update
        /// over Add.
        /// </summary>
        private bool _isEdit = false;
        /// <summary>
        /// Raised with null sender and null args only after SaveChangeValue has saved during
        /// navigation.
        /// </summary>
        public event EventHandler SaveChangeValued;
        /// <summary>
        /// Position of _orgWork in _ds; it stays -1 until GetItemIndex finds a matching WorkUID.
        /// </summary>
        int _curItemIndex = -1;

        /// <summary>
        /// While true, TextEdit_EditValueChanged ignores changes, so filling the form in code does
        /// not count as a user edit.
        /// </summary>
        private bool _isInit = false;

        /// <summary>
        /// Set by user edits or by changes in the attachment control; cleared once the user either
        /// saves or declines in SaveChangeValue.
        /// </summary>
        private bool _isEditChange = false;
        #endregion

        #region 属性
        public jaltaRel.Model.BAS_ORGWORK ORGWork
        {
            get { return _orgWork; }
            set {
                // The finally resets _isInit even if filling the form throws; spViewChange is
                // shown only when a record is given.
                try
                {
                    _isInit = true;
                    _orgWork = value;
                    SetGZYJInfo(value);
                    if (_orgWork != null) spViewChange.Visibility = Visibility.Visible;
                }
                finally {
                    _isInit = false;
                }
            }
        }
        /// <summary>
        /// When authtype is "1", this switches the combo label and items, disables six fields, maps
        /// cmbXMGM to dj instead of xmgm and requires fewer fields.
        /// </summary>
        public jaltaRel.Model.APP_APPINFOR AppInfo
        {
            get;
            set;
        }
        /// <summary>
        /// Optional; navigation sets its SelectedItem so the grid follows the record shown.
        /// </summary>
        public DevExpress.Xpf.Grid.GridControl RelGridControl = null;
        private List<BAS_ORGWORK>_ds = null;
        /// <summary>
        /// Setting this looks up the current record by WorkUID, which needs _orgWork to be set
        /// already.
        /// </summary>
        public List<BAS_ORGWORK> ItemDatasource
        {
            get { return _ds; }
            set {
                _ds = value;
                GetItemIndex(_ds);
            }
        }
        #endregion

        #region 方法
        public GZYJWindow()
        {
            InitializeComponent();
        }

        private void gzyjWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Without AppInfo, the combo stays empty and the attachment control stays unlinked.
            if (AppInfo == null) return;
            InitComboxbox();
            // A new record gets a fresh Guid WorkUID here, so attachments can link to it before it
            // is saved.
            if (_orgWork == null) {
                _orgWork = new BAS_ORGWORK();
                _orgWork.AppUID = AppInfo.AppUID;
                _orgWork.WorkUID = Guid.NewGuid().ToString();
            }
            ucAttachment1.AppInfo = AppInfo;
            ucAttachment1.AppUID = AppInfo.AppUID;
            ucAttachment1.LinkUID = _orgWork.WorkUID;
            ucAttachment1.LinkTableName = "BAS_ORGWORK";
            ucAttachment1.SMJClass = 4;
        }

        /// <summary>
        /// A null record marks the form as adding a new record and leaves the fields as they are.
        /// </summary>
        private void SetGZYJInfo(BAS_ORGWORK orgWork)
        {
            if (orgWork == null) {
                _isEdit = false;
                return;
            }
            _isEdit = true;
            _isInit = true;
            teXMMC.Text = orgWork.projectname;
            teYZDW.Text = orgWork.yzdw;
            // Only a year above 1000 is shown; a default or placeholder date such as
            // DateTime.MinValue (year 1) empties the year and month boxes.
            if (orgWork.wcsj.Year > 1000) {
                teWCSJY.Text = orgWork.wcsj.Year.ToString();
                teWCSJM.Text = orgWork.wcsj.Month.ToString();
            } else {
                teWCSJY.Text = "";
                teWCSJM.Text = "";
            }
            // A hte of 0 or below shows an empty box, and GetGZYJValue leaves hte unchanged for an
            // empty box, so 0 stays 0 on save.
            if (orgWork.hte>0)
            {
                teHTE.Text = orgWork.hte.ToString();
            }
            else
            {
                teHTE.Text = "";
            }
            teYSZJ.Text = orgWork.yszj;
            // Matches GetGZYJValue: authtype "1" reads and writes dj, any other value uses xmgm.
            cmbXMGM.EditValue = AppInfo.authtype == "1" ? orgWork.dj : orgWork.xmgm;
            
            // GetGZYJValue stores DBNull.Value for an empty box, so an empty value comes back here
            // as an empty box.
            if (orgWork.bhcc != DBNull.Value)
            {
                teBHCC.Text = orgWork.bhcc.ToString();
            }
            else
            {
                teBHCC.Text = "";
            }
            if (orgWork.bhry != DBNull.Value)
            {
                teBHRY.Text = orgWork.bhry.ToString();
            }
            else
            {
                teBHRY.Text = "";
            }
            cmbYWSC.Text = orgWork.ywsc;
            teGZNR.Text = orgWork.gznr;
            _isInit = false;
        }

        /// <summary>
        /// With authtype "1", loads the items with parent code '11' and greys out the six optional
        /// fields; otherwise it loads code '10' and enables them.
        /// </summary>
        private void InitComboxbox()
        {
            List<jaltaRel.Model.MD_KCZZ_DICTIONARY> ds = null;
            if (AppInfo.authtype == "1")
            {
                tbXMGM.Text = "项目等级";
                ds = _bDic.GetModelList("ID_PARENT_CODE='11'");
               
                teHTE.IsEnabled = false;
                teHTE.Background = new SolidColorBrush(Colors.WhiteSmoke);
                teYSZJ.IsEnabled = false;
                teYSZJ.Background = new SolidColorBrush(Colors.WhiteSmoke);
                teBHRY.IsEnabled = false;
                teBHRY.Background = new SolidColorBrush(Colors.WhiteSmoke);
                teBHCC.IsEnabled = false;
                teBHCC.Background = new SolidColorBrush(Colors.WhiteSmoke);
                cmbYWSC.IsEnabled = false;
                cmbYWSC.Background = new SolidColorBrush(Colors.WhiteSmoke);
                teGZNR.IsEnabled = false;
                teGZNR.Background = new SolidColorBrush(Colors.WhiteSmoke);

            }
            else
            {
                tbXMGM.Text = "项目规模";
                ds = _bDic.GetModelList("ID_PARENT_CODE='10'");

                teHTE.IsEnabled = true;
                teHTE.Background = new SolidColorBrush(Colors.White);
                teYSZJ.IsEnabled = true;
                teYSZJ.Background = new SolidColorBrush(Colors.White);
                teBHRY.IsEnabled = true;
                teBHRY.Background = new SolidColorBrush(Colors.White);
                teBHCC.IsEnabled = true;
                teBHCC.Background = new SolidColorBrush(Colors.White);
                cmbYWSC.IsEnabled = true;
                cmbYWSC.Background = new SolidColorBrush(Colors.White);
                teGZNR.IsEnabled = true;
                teGZNR.Background = new SolidColorBrush(Colors.White);
            }
            cmbXMGM.ItemsSource = ds;
        }

        /// <summary>
        /// The attachments are saved before the record is written; if that save fails, the record
        /// is not written and the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool check = InputCheck();
                if (!check) return;

                GetGZYJValue();

                check = ucAttachment1.Save();
                if (!check) return;

                if (_isEdit)
                {
                    _bOrgWork.Update(_orgWork);
                }
                else
                    _bOrgWork.Add(_orgWork);
                // For a window opened with ShowDialog, this closes it and reports success to the
                // caller.
                this.DialogResult = true;
            }
            catch (Exception ef)
            {
                utMessageBox.ShowError(ef.Message);
            }
        }

        /// <summary>
        /// Assumes InputCheck passed. wcsj is always the first of the month, so year "2020" and
        /// month "7" give 2020-07-01.
        /// </summary>
        private void GetGZYJValue() {
            _orgWork.projectname = teXMMC.Text;
            _orgWork.yzdw = teYZDW.Text;
            _orgWork.wcsj = new DateTime(Convert.ToInt32(teWCSJY.Text), Convert.ToInt32(teWCSJM.Text),1);
            // An empty hte box keeps the record's earlier value, because there is no DBNull case
            // here.
            if (!string.IsNullOrEmpty(teHTE.Text))
            {
                _orgWork.hte = Convert.ToInt32(teHTE.Text);
            }
            _orgWork.yszj = teYSZJ.Text;
            if (AppInfo.authtype == "1")
            {
                // InputCheck requires cmbXMGM in both branches, so EditValue has been checked as
                // non-empty before this.
                _orgWork.dj = cmbXMGM.EditValue.ToString();
            }
            else
            {
                _orgWork.xmgm = cmbXMGM.EditValue.ToString();
            }

           
            // An empty box becomes DBNull.Value rather than 0, so SetGZYJInfo later shows it as
            // empty again.
            if (!string.IsNullOrEmpty(teBHRY.Text))
            {
                _orgWork.bhry = Convert.ToInt32(teBHRY.Text); // 保护人员
            }
            else
            {
                _orgWork.bhry = DBNull.Value; // 保护人员
            }
            if (!string.IsNullOrEmpty(teBHCC.Text))
            {
                _orgWork.bhcc = Convert.ToInt32(teBHCC.Text);       // 保护财物
            }
            else
            {
                _orgWork.bhcc = DBNull.Value;
            }
            _orgWork.ywsc = cmbYWSC.Text;
            _orgWork.gznr = teGZNR.Text;
       

        }
        #region 检测输入
        /// <summary>
        /// 输入检查
        /// </summary>
        /// <returns></returns>
        private bool InputCheck() {
            // The checks run in order (required text boxes, required combos, then the date and
            // integer checks) and stop at the first failure.
            Dictionary<string, TextEdit> dic = new Dictionary<string, TextEdit>();
            Dictionary<string, ComboBoxEdit> dicCom = new Dictionary<string, ComboBoxEdit>();
            dic.Add("项目名称", teXMMC);
            dic.Add("业主单位", teYZDW);
            // With authtype "1", only name, owner and cmbXMGM are required, yet the date check
            // below still runs, so the year and month must still parse.
            if (AppInfo.authtype !="1")
            {
                dic.Add("合同额(万元)", teHTE);
                dic.Add("工作内容", teGZNR);
                dicCom.Add("业务手册", cmbYWSC);
                dicCom.Add("项目规模", cmbXMGM);
                dic.Add("完成时间（年）", teWCSJY);
                dic.Add("完成时间（月）", teWCSJM);
            }
            else
            {
                dicCom.Add("项目等级", cmbXMGM);
            }
            bool sc = utMeathod.TextEditNullCheck(dic);
            if (!sc) return false;


         
            sc = utMeathod.ComboxNullCheck(dicCom);
            if (!sc) return false;

            // For example, year "2020" with month "13" fails here, and so do empty boxes.
            sc = IsConvert2Date(teWCSJY.Text, teWCSJM.Text);
            if (!sc)
            {
                
                utMessageBox.ShowError("完成时间输入不正确！");
                return false;
            }

            // Blank boxes pass because IsInteger accepts empty text; "12.5" fails.
            sc = IsInteger(teHTE.Text);
            if (!sc)
            {
                utMessageBox.ShowError("合同额(万元)输入不正确，请输入整数！");
                return false;
            }

            sc = IsInteger(teBHCC.Text);
            if (!sc)
            {
                utMessageBox.ShowError("保护财产（万元）输入不正确，请输入整数！");
                return false;
            }

            sc = IsInteger(teBHRY.Text);
            if (!sc)
            {
                utMessageBox.ShowError("保护人员（人）输入不正确，请输入整数！");
                return false;
            }
          
            return true;
        }

        private bool IsNumber(string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            try
            {
                Convert.ToDouble(s);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Empty text counts as valid; Convert.ToInt32 rejects decimals and values outside the int
        /// range, such as "3000000000".
        /// </summary>
        private bool IsInteger(string s) {
            if (string.IsNullOrEmpty(s)) return true;
            try {
                Convert.ToInt32(s);
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// The day is fixed at 1, so only years 1 to 9999 and months 1 to 12 pass; empty text fails
        /// the parse and returns false.
        /// </summary>
        private bool IsConvert2Date(string year, string month) {
            try {
                DateTime d = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), 1);
                return true;
            } catch {
            }
            return false;
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// Closes the dialog without saving anything.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }


        #endregion

        /// <summary>
        /// Reloads the form and points the attachment control at the newly selected record's
        /// WorkUID; AppInfo was already passed to the control on Load.
        /// </summary>
        private void UpdateData() {
            SetGZYJInfo(_orgWork);
            
            ucAttachment1.AppUID = AppInfo.AppUID;
            ucAttachment1.LinkUID = _orgWork.WorkUID;
            ucAttachment1.LinkTableName = "BAS_ORGWORK";
            ucAttachment1.SMJClass = 4;
        }

        /// <summary>
        /// Moves back only after SaveChangeValue allows it; a failed save keeps the current record
        /// shown.
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool success = SaveChangeValue();
                if (!success) return;
               
                _curItemIndex--;
                // The index is clamped at the first record, for example 0 goes to -1 and back to
                // 0.
                if (_curItemIndex < 0) _curItemIndex = 0;
                _orgWork = _ds[_curItemIndex];
                if (RelGridControl != null)
                    RelGridControl.SelectedItem = _orgWork;
                UpdateData();
                SetBtnViewEnable();
            }
            catch (Exception ef)
            {
                utMessageBox.ShowError(ef.Message);
            }
        }

        /// <summary>
        /// Moves forward on the same terms as btnPre_Click.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool success = SaveChangeValue();
                if (!success) return;
                // There is no upper clamp here; the button state from SetBtnViewEnable keeps the
                // index in range, and the catch reports any out-of-range access.
                _curItemIndex++;
                _orgWork = _ds[_curItemIndex];
                if (RelGridControl != null)
                    RelGridControl.SelectedItem = _orgWork;
                UpdateData();
                SetBtnViewEnable();
            }
            catch (Exception ef)
            {
                utMessageBox.ShowError(ef.Message);
            }
        }

        /// <summary>
        /// 保存变化
        /// </summary>
        private bool SaveChangeValue()
        {
            // Attachment changes are checked only when no field edit is flagged yet.
            if (!_isEditChange)
            {
                _isEditChange = ucAttachment1.IsValueChanged;
            }
            if (_isEditChange)
            {
                if (utMessageBox.ShowYesNo("内容已修改，是否保存?") == MessageBoxResult.Yes)
                {
                    // The input is checked as the OK button checks it before it is read.
                    if (!InputCheck()) return false;
                    GetGZYJValue();
                    // The record is written before the attachments, so it stays updated even if
                    // the attachment save then fails.
                    _bOrgWork.Update(_orgWork);
                    bool success = ucAttachment1.Save();
                    if (!success) return false;
                    _isEditChange = false;
                    if (SaveChangeValued != null)
                    {
                        SaveChangeValued.Invoke(null, null);
                    }
                }
                else
                {
                    _isEditChange = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Linear search by WorkUID; with no match, _curItemIndex keeps its earlier value before
        /// the buttons are updated.
        /// </summary>
        private void GetItemIndex(List<BAS_ORGWORK> ds)
        {
            if (ds == null) return;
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

        /// <summary>
        /// With fewer than two items, both buttons are off; with three items at index 2, Previous
        /// is on and Next is off.
        /// </summary>
        private void SetBtnViewEnable()
        {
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
        /// Shared handler for the editors; it marks the form as changed except while SetGZYJInfo
        /// fills it.
        /// </summary>
        private void TextEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (_isInit) return;
            _isEditChange = true;
        }
        #endregion
    }
}
