/*
 * Edits the organisation details of an application and coordinates three child controls: ucSY1,
 * ucAttachment1 and ucXZSP1. Setting AppInfo passes the application to each child, looks up the
 * organisation by the application's UID, fills the combo lists and loads the editors, all under an
 * init guard. Save runs ucSY1's save, then length and format checks, copies the editors into the
 * organisation, saves attachments, writes the application and organisation, and finally saves
 * ucXZSP1. Tab-change handlers write the data of the tab being left and reload the organisation
 * when its tab is entered.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ixtaLix.Utils;

namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucBuZhengForm.xaml 的交互逻辑
    /// </summary>
    public partial class ucBuZhengForm : UserControl, Interfaces.ISQS
    {
        /// <summary>
        /// These two constants are handed to the attachment control, so uploaded files are linked
        /// to the organisation record under this table name and class.
        /// </summary>
        private const string LINK_TABLE_NAME = "BAS_ORG";
        private const int SMJ_CLASS = 1;

        /// <summary>
        /// _org holds the organisation for the current application. It is replaced by a fresh
        /// lookup on every load and every copy-back.
        /// </summary>
        private jaltaRel.BLL.APP_APPINFOR _bAppInfo = new jaltaRel.BLL.APP_APPINFOR();
        private jaltaRel.BLL.BAS_ORG _bOrg = new jaltaRel.BLL.BAS_ORG();
        private jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        private jaltaRel.BLL.ADP_CANTON _bCanton = new jaltaRel.BLL.ADP_CANTON();
        private jaltaRel.Model.BAS_ORG _org = null;

        /// <summary>
        /// _isInit is true while values are set in code, so EditValueChanged does not count them as
        /// user edits.
        /// </summary>
        private bool _isEditChange = false;
        private bool _isInit = false;

        public bool IsEditChange
        {
            get
            {
                // Once true, the flag stays true until Save or a tab-leave write clears it. Until
                // then, each read polls the three child controls and keeps any true result.
                if (!_isEditChange)
                    _isEditChange = ucSY1.IsValueChanged || ucAttachment1.IsValueChanged || ucXZSP1.IsValueChanged;
                return _isEditChange;
            }
        }

        private jaltaRel.Model.APP_APPINFOR _appInfo = null;
        public jaltaRel.Model.APP_APPINFOR AppInfo
        {
            get { return _appInfo; }
            set
            {
                try
                {
                    // Loading the editors raises EditValueChanged, so the guard is set first; the
                    // finally block clears it even if a lookup throws.
                    _isInit = true;

                    _appInfo = value;
                    ucSY1.AppInfo = _appInfo;
                    ucAttachment1.AppInfo = _appInfo;
                    ucAttachment1.AppUID = _appInfo.AppUID;

                    // The attachment control needs both the application UID and the UID of the
                    // organisation found for it.
                    _org = utMeathod.GetOrg(_appInfo.AppUID);
                    ucAttachment1.LinkUID = _org.OrgUID;

                    ucAttachment1.LinkTableName = LINK_TABLE_NAME;
                    ucAttachment1.SMJClass = SMJ_CLASS;

                    ucXZSP1.AppInfo = _appInfo;

                    // Init fills the combo item sources before LoadData sets their EditValue, so
                    // stored values can match listed items.
                    Init();
                }
                finally
                {
                    _isInit = false;
                }
            }
        }

        private string _appInfoDes = "";
        public string AppInfoDes
        {
            get { return _appInfoDes; }
            set
            {
                _appInfoDes = value;
                // A null or empty description leaves the tab header as it was.
                if (!string.IsNullOrEmpty(_appInfoDes))
                {
                    this.tabItemSQS.Header = string.Format("{0}-申请书", _appInfoDes);
                }
            }
        }

        public ucBuZhengForm()
        {
            InitializeComponent();
        }

        private void Init()
        {
            InitDic();
            LoadData();
        }

        private void InitDic()
        {
            // Entries with parent code '4' feed both cmbFRZC and cmbJSZC from one list; entries
            // with parent code '5' feed cmbDWSX.
            List<jaltaRel.Model.MD_KCZZ_DICTIONARY> listZC = _bDic.GetModelList("ID_PARENT_CODE = '4'");
            this.cmbFRZC.ItemsSource = listZC;
            this.cmbJSZC.ItemsSource = listZC;
            List<jaltaRel.Model.MD_KCZZ_DICTIONARY> listSX = _bDic.GetModelList("ID_PARENT_CODE = '5'");
            this.cmbDWSX.ItemsSource = listSX;
            this.cmbXZQ.ItemsSource = _bCanton.GetModelList("");
        }

        private void LoadData()
        {
            LoadDWJBData();
        }

        private void LoadDWJBData()
        {
            if (_appInfo == null)
                return;
            // The organisation is read again from the store, so the editors show the stored record
            // rather than the cached _org.
            _org = utMeathod.GetOrg(_appInfo.AppUID);
            this.teDWMC.Text = _org.OrgName;
            this.teFDDBR.Text = _org.FarenName;
            this.teFRZW.Text = _org.FarenState;
            // A combo is set only when a stored value exists, so an empty field leaves the current
            // selection in place.
            if(!string.IsNullOrEmpty(_org.FarenZhiCheng))
                this.cmbFRZC.EditValue = _org.FarenZhiCheng;
            this.teJSFZR.Text = _org.TechManager;
            this.teJSZW.Text = _org.TechState;
            if (!string.IsNullOrEmpty(_org.TechZhicheng))
                this.cmbJSZC.EditValue = _org.TechZhicheng;
            this.teDWDZ.Text = _org.OrgAddress;
            this.teDWYB.Text = _org.ZipCode;
            this.teDWDH.Text = _org.OrgPhone;
            this.teDWCZ.Text = _org.OrgFax;
            this.teDWYX.Text = _org.OrgMail;
            if (!string.IsNullOrEmpty(_org.orgkind))
                this.cmbDWSX.EditValue = _org.orgkind;
            if (!string.IsNullOrEmpty(_org.canton_name))
                this.cmbXZQ.EditValue = _org.canton_name;
            this.teZZJGDM.Text = _org.orgcode;
            this.teLXR.Text = _org.LinkMan;
            this.teLXRDH.Text = _org.LinkManPhone;
            this.teLXRSJ.Text = _org.LinkManHPhone;
            // This one field belongs to the application, not the organisation.
            this.teZSYSSM.Text = _appInfo.BLoseDesc;
        }


        /// <summary>
        /// Copies the editors into a freshly fetched _org and into _appInfo without writing either;
        /// callers must call Update afterwards. The name comes from ucSY1.OrgInfo, not teDWMC, so a
        /// name edited on the ucSY1 tab wins.
        /// </summary>
        private void UpdateDWJJData()
        {
            if (_appInfo == null)
                return;
            _org = utMeathod.GetOrg(_appInfo.AppUID);
            _org.OrgName = ucSY1.OrgInfo.OrgName;
            _org.FarenName = this.teFDDBR.Text;
            _org.FarenState = this.teFRZW.Text;
            // A combo value is copied only when the combo shows text, so a blank combo keeps the
            // value already stored.
            if (!string.IsNullOrEmpty(this.cmbFRZC.Text))
                _org.FarenZhiCheng = this.cmbFRZC.EditValue.ToString();
            _org.TechManager = this.teJSFZR.Text;
            _org.TechState = this.teJSZW.Text;
            if (!string.IsNullOrEmpty(this.cmbJSZC.Text))
                _org.TechZhicheng = this.cmbJSZC.EditValue.ToString();
            _org.OrgAddress = this.teDWDZ.Text;
            _org.ZipCode = this.teDWYB.Text;
            _org.OrgPhone = this.teDWDH.Text;
            _org.OrgFax = this.teDWCZ.Text;
            _org.OrgMail = this.teDWYX.Text;
            if (!string.IsNullOrEmpty(this.cmbDWSX.Text))
                _org.orgkind = this.cmbDWSX.EditValue.ToString();
            if (!string.IsNullOrEmpty(this.cmbXZQ.Text))
                _org.canton_name = this.cmbXZQ.EditValue.ToString();
            _org.orgcode = this.teZZJGDM.Text;
            _org.LinkMan = this.teLXR.Text;
            _org.LinkManPhone = this.teLXRDH.Text;
            _org.LinkManHPhone = this.teLXRSJ.Text;
            _appInfo.BLoseDesc = this.teZSYSSM.Text;
        }



        /// <summary>
        /// Steps run in a fixed order and stop at the first failure. Writes done by earlier steps,
        /// such as ucSY1.Save, remain in place when a later step fails.
        /// </summary>
        public bool Save()
        {
            bool result = false;
            result = ucSY1.Save();
            // _appInfo is taken from ucSY1 before the result is checked, so even after a failed
            // save this form holds the child's application object.
            _appInfo = ucSY1.AppInfo;
            if (!result)
                return false;

            // Labels key the length check; on failure the first tab is selected because these
            // editors sit on it.
            result = utMeathod.TextEditLengthCheck(
                    new Dictionary<string, TextEdit>() 
                    { 
                        {"法定代表人",this.teFDDBR},
                        {"法定代表人职务",this.teFRZW},
                        {"技术负责人",this.teJSFZR},
                        {"技术负责人职务",this.teJSZW},
                        {"地址",this.teDWDZ},
                        {"邮编",this.teDWYB},
                        {"电话",this.teDWDH},
                        {"传真",this.teDWCZ},
                        {"E-mail",this.teDWYX},
                        {"组织机构代码",this.teZZJGDM},
                        {"联系人",this.teLXR},
                        {"联系人电话",this.teLXRDH},
                        {"手机",this.teLXRSJ},                        
                        {"证书遗失说明",this.teZSYSSM}
                    }
                );
            if (!result)
            {
                this.tabCtrlForms.SelectedItem = this.tabItemFirst;
                return false;
            }

            // Format checks run one at a time. The first failure shows its message and focuses
            // that editor, so each Save reports only one format error.
            result = utCheck.IsValidPhone(this.teDWDH.Text);
            if (!result)
            {
                utMessageBox.ShowError("单位电话格式输入不正确！");
                this.teDWDH.Focus();
                return false;
            }

            result = utCheck.IsValidPhone(this.teLXRDH.Text);
            if (!result)
            {
                utMessageBox.ShowError("联系人电话格式输入不正确！");
                this.teLXRDH.Focus();
                return false;
            }

            result = utCheck.IsValidEmail(this.teDWYX.Text);
            if (!result)
            {
                utMessageBox.ShowError("单位邮箱格式输入不正确！");
                this.teDWYX.Focus();
                return false;
            }

            result = utCheck.IsPostCode(this.teDWYB.Text);
            if (!result)
            {
                utMessageBox.ShowError("邮编格式输入不正确！");
                this.teDWYB.Focus();
                return false;
            }

            result = utCheck.IsValidMobile(this.teLXRSJ.Text);
            if (!result)
            {
                utMessageBox.ShowError("手机号格式输入不正确！");
                this.teLXRSJ.Focus();
                return false;
            }

            // Copying happens only after every check passes, so input that fails a check never
            // reaches _org or _appInfo.
            UpdateDWJJData();
            result = ucAttachment1.Save();
            if (!result)
                return false;
            // A failed write of the application or the organisation stops Save, as a failed
            // attachment or approval-form save does.
            result = _bAppInfo.Update(_appInfo);
            // Because the organisation update is on the left of &&, it still runs when the
            // application update has failed.
            result = _bOrg.Update(_org) && result;
            if (!result)
                return false;

            result = ucXZSP1.Save();
            if (!result)
                return false;

            // Only the local flag is cleared; IsEditChange can still turn true again from a
            // child's IsValueChanged.
            _isEditChange = false;
            return true;
        }

        /// <summary>
        /// On entering the ucXZSP1 tab, the editors are copied and the organisation is written, and
        /// the child gets the current application object.
        /// </summary>
        private void DXTabControl_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            DXTabItem selectItem = e.NewSelectedItem as DXTabItem;
            if (selectItem.Name == this.tabItemXZSPS.Name)
            {
                UpdateDWJJData();
                _bOrg.Update(_org);
                ucXZSP1.AppInfo = _appInfo;
            }
        }

        private void tabCtrlForms_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            // Leaving a tab writes that tab's data. Leaving ucSY1 adopts the child's application
            // and organisation as the current ones and writes both, while leaving the first tab
            // copies and writes the editors.
            DXTabItem oldItem = e.OldSelectedItem as DXTabItem;
            if (oldItem != null)
            {
                if (oldItem.Name == this.tabItemSY.Name)
                {
                    _appInfo = ucSY1.AppInfo;
                    _org = ucSY1.OrgInfo;
                    _bAppInfo.Update(_appInfo);
                    _bOrg.Update(_org);
                    _isEditChange = false;
                }
                else if (oldItem.Name == this.tabItemFirst.Name)
                {
                    UpdateDWJJData();
                    _bOrg.Update(_org);
                    _bAppInfo.Update(_appInfo);
                    _isEditChange = false;
                }
                else if (oldItem.Name == this.tabItemFJ.Name)
                {
                    // Leaving the attachment tab only saves attachments; the edit flag is not
                    // cleared.
                    ucAttachment1.Save();
                }
            }
            DXTabItem newItem = e.NewSelectedItem as DXTabItem;
            // Entering the first tab reloads from the store, so organisation changes written from
            // another tab appear in the editors.
            if (newItem.Name == this.tabItemFirst.Name)
            {
                // Reloading is no user edit, so it runs under the init guard.
                _isInit = true;
                LoadDWJBData();
                this.teDWMC.Text = _org.OrgName;
                _isInit = false;
            }
        }

        private void TextEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_isInit)
                return;
            // A change made outside the init guard marks the form dirty and updates the character
            // count shown for the editor that changed.
            _isEditChange = true;
            TextEdit tb = sender as TextEdit;
            if (tb != null)
            {
                this.tbWordNumber.Text = tb.Text.Length.ToString();
            }
        }

        /// <summary>
        /// Runs before the switch. The first selection has no old item, and leaving the ucXZSP1 tab
        /// saves it and adopts its application object for later writes.
        /// </summary>
        private void DXTabControl_SelectionChanging(object sender, TabControlSelectionChangingEventArgs e)
        {
            if (e.OldSelectedItem == null)
                return;
            DXTabItem oldItem = e.OldSelectedItem as DXTabItem;
            if (oldItem.Name == this.tabItemXZSPS.Name)
            {
                ucXZSP1.Save();
                _appInfo = ucXZSP1.AppInfo;
            }
        }

        private void TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            // The character-count panel is visible only while an editor has focus.
            this.spWordNum.Visibility = Visibility.Collapsed;
        }

        private void TextEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            // On focus the count shows the current text length at once, before any edit.
            this.spWordNum.Visibility = Visibility.Visible;
            TextEdit tb = sender as TextEdit;
            if (tb != null)
            {
                this.tbWordNumber.Text = tb.Text.Length.ToString();
            }
        }

    }
}
