/*
 * A WPF user control for a change application form. It shows one application record and its linked
 * organization, with old and new values for name, address, legal representative and technical
 * manager, beside the organization's current details. Setting AppInfo passes the record to the
 * three child controls (ucSY1, ucAttachment1, ucXZSP1), then fills the dictionaries and fields
 * with _isInit raised. Save validates the contact fields, saves the child controls and this form
 * in a fixed order, and stops at the first failure. The tab handlers also write records to the
 * database when certain tabs are entered or left, and they reset the shared _isEditChange flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using ixtaLix.Interfaces;

using jaltaRel.Model;


namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucBianGengForm.xaml 的交互逻辑
    /// </summary>
    public partial class ucBianGengForm : UserControl, ISQS
    {

        /// <summary>
        /// Given to ucAttachment1 together with the organization's OrgUID as LinkUID, so that
        /// attachments refer to the BAS_ORG row of the application's unit.
        /// </summary>
        private const string LINK_TABLE_NAME = "BAS_ORG";
        private const int SMJ_CLASS = 1;

        /// <summary>
        /// Business objects held for the life of the control. They read the dictionaries and
        /// cantons and write the application and organization records back.
        /// </summary>
        private jaltaRel.BLL.APP_APPINFOR _bAppInfo = new jaltaRel.BLL.APP_APPINFOR();
        private jaltaRel.BLL.BAS_ORG _bOrg = new jaltaRel.BLL.BAS_ORG();
        private jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        private jaltaRel.BLL.ADP_CANTON _bCanton = new jaltaRel.BLL.ADP_CANTON();

        /// <summary>
        /// The current records. _org is fetched again by both LoadDWJBData and UpdateDWJJData, and
        /// it is replaced by ucSY1.OrgInfo when the home tab is left.
        /// </summary>
        private APP_APPINFOR _appInfo = null;
        private BAS_ORG _org = null;

        #region property

        /// <summary>
        /// A sticky dirty flag. Once true, it is stored in the field, so a child control that later
        /// reports no change cannot clear it. Only Save and the tab handlers reset it to false.
        /// </summary>
        public bool IsEditChange
        {
            get
            {
                if (!_isEditChange)
                {
                    _isEditChange = ucSY1.IsValueChanged || ucAttachment1.IsValueChanged || ucXZSP1.IsValueChanged;
                }

                return _isEditChange;
            }

        }

        public APP_APPINFOR AppInfo
        {
            get { return _appInfo; }
            set
            {
                try
                {
                    // Raising _isInit makes TextEdit_EditValueChanged ignore the events fired
                    // while the controls are filled. The finally block lowers it even if an
                    // assignment or GetOrg throws.
                    _isInit = true;
                    _appInfo = value;
                    ucSY1.AppInfo = _appInfo;
                    // The organization is looked up from the application UID before the attachment
                    // setup, because LinkUID needs its OrgUID.
                    _org = ixtaLix.Utils.utMeathod.GetOrg(_appInfo.AppUID);
                    ucAttachment1.AppInfo = _appInfo;
                    ucAttachment1.AppUID = _appInfo.AppUID;
                    ucAttachment1.LinkUID = _org.OrgUID;
                    ucAttachment1.LinkTableName = LINK_TABLE_NAME;
                    ucAttachment1.SMJClass = SMJ_CLASS;
                    ucXZSP1.AppInfo = _appInfo;
                    // Init runs last, after every child control has the record. Its true/false
                    // result is not used here.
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
                // The header changes only for a non-empty value. For "X" it becomes "X-申请书". An
                // empty value keeps the previous header while the field still stores the empty
                // string.
                _appInfoDes = value;
                if (!string.IsNullOrEmpty(_appInfoDes))
                {
                    tabItemSQS.Header = string.Format("{0}-申请书", _appInfoDes);
                }
            }
        }

        #endregion



        #region Construction
        public ucBianGengForm()
        {
            InitializeComponent();
        }
        #endregion


        #region function
        private bool _isEditChange = false;
        private bool _isInit = false;

        /// <summary>
        /// Loads the dictionaries before the data, so the combos have items when their EditValue is
        /// set. Any exception is logged and turns into false.
        /// </summary>
        private bool Init()
        {
            try
            {
                InitDic();
                LoadData();
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                return false;
            }

            return true;
        }

        private void InitDic()
        {
            // One list with parent code '4' feeds both title combos. Code '5' feeds the unit-kind
            // combo, and an empty filter loads every canton.
            List<MD_KCZZ_DICTIONARY> dicList = _bDic.GetModelList("ID_PARENT_CODE = '4'");
            cmbFRZC.ItemsSource = dicList;
            cmbJSZC.ItemsSource = dicList;

            List<MD_KCZZ_DICTIONARY> dicList2 = _bDic.GetModelList("ID_PARENT_CODE = '5'");
            cmbDWSX.ItemsSource = dicList2;
            cmbXZQ.ItemsSource = _bCanton.GetModelList("");
        }

        /// <summary>
        /// Fills the organization details first, then the paired old/new fields from the
        /// application record.
        /// </summary>
        private void LoadData()
        {
            LoadDWJBData();

            teOriDWMC.Text = _appInfo.COldOrgName;
            teNewDWMC.Text = _appInfo.CNewOrgName;
            teOriDZ.Text = _appInfo.COldAddress;
            teNewDZ.Text = _appInfo.CNewAddress;
            teOriFR.Text = _appInfo.COldFaRen;
            teNewFR.Text = _appInfo.CNewFaRen;
            teOriFZR.Text = _appInfo.COldTechManager;
            teNewFZR.Text = _appInfo.CNewTechManager;
        }

        private void LoadDWJBData()
        {
            // With no application there is no organization to find, so the controls keep whatever
            // they show.
            if (this._appInfo == null) return;
            _org = ixtaLix.Utils.utMeathod.GetOrg(this._appInfo.AppUID);

            teDWMC.Text = _org.OrgName;

            teFDDBR.Text = _org.FarenName;
            teFRZW.Text = _org.FarenState;
            // Each combo is set only when the stored value is non-empty. Otherwise it keeps its
            // current selection.
            if (!string.IsNullOrEmpty(_org.FarenZhiCheng))
            {
                cmbFRZC.EditValue = _org.FarenZhiCheng;
            }

            teJSFZR.Text = _org.TechManager;
            teJSZW.Text = _org.TechState;
            if (!string.IsNullOrEmpty(_org.TechZhicheng))
            {
                cmbJSZC.EditValue = _org.TechZhicheng;
            }


            teDWDZ.Text = _org.OrgAddress;
            teDWYB.Text = _org.ZipCode;
            teDWDH.Text = _org.OrgPhone;
            teDWCZ.Text = _org.OrgFax;
            teDWYX.Text = _org.OrgMail;

            if (!string.IsNullOrEmpty(_org.orgkind))
            {
                cmbDWSX.EditValue = _org.orgkind;
            }
            if (!string.IsNullOrEmpty(_org.canton_name))
            {
                cmbXZQ.EditValue = _org.canton_name;
            }

            teZZJGDM.Text = _org.orgcode;
            teLXR.Text = _org.LinkMan;
            teLXRDH.Text = _org.LinkManPhone;
            teLXRSJ.Text = _org.LinkManHPhone;
        }

        /// <summary>
        /// Copies the form into _org and _appInfo, then writes the organization before the
        /// application. The return value comes only from the application update. Any exception is
        /// logged and gives false.
        /// </summary>
        private bool UpdateData()
        {
            try
            {
                UpdateDWJJData();

                string strOriOrgName = teOriDWMC.Text;
                // Removes every space character from the name and writes the cleaned text back to
                // the box, so the display matches what is stored. For example, " 某 单位 " becomes
                // "某单位".
                if (strOriOrgName.IndexOf(" ") > -1)
                {
                    strOriOrgName = strOriOrgName.Trim().Replace(" ", "");
                    teOriDWMC.Text = strOriOrgName;
                }
                _appInfo.COldOrgName = strOriOrgName;

                string strNewOrgName = teNewDWMC.Text;
                if (strNewOrgName.IndexOf(" ") > -1)
                {
                    strNewOrgName = strNewOrgName.Trim().Replace(" ", "");
                    teNewDWMC.Text = strNewOrgName;
                }
                _appInfo.CNewOrgName = strNewOrgName;

                _appInfo.COldAddress = teOriDZ.Text;
                _appInfo.CNewAddress = teNewDZ.Text;
                _appInfo.COldFaRen = teOriFR.Text;
                _appInfo.CNewFaRen = teNewFR.Text;
                _appInfo.COldTechManager = teOriFZR.Text;
                _appInfo.CNewTechManager = teNewFZR.Text;

                _bOrg.Update(_org);

                return _bAppInfo.Update(_appInfo);
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                return false;
            }
        }

        /// <summary>
        /// Reloads the organization from the store and overwrites it with the control values. The
        /// name comes from ucSY1.OrgInfo, not from teDWMC. A combo whose text is empty leaves the
        /// stored value as it was.
        /// </summary>
        private void UpdateDWJJData()
        {
            if (this._appInfo == null) return;
            _org = ixtaLix.Utils.utMeathod.GetOrg(this._appInfo.AppUID);
            _org.OrgName = ucSY1.OrgInfo.OrgName;
            _org.FarenName = teFDDBR.Text;
            _org.FarenState = teFRZW.Text;
            if (!string.IsNullOrEmpty(cmbFRZC.Text))
            {
                _org.FarenZhiCheng = cmbFRZC.EditValue.ToString();
            }
            _org.TechManager = teJSFZR.Text;
            _org.TechState = teJSZW.Text;
            if (!string.IsNullOrEmpty(cmbJSZC.Text))
            {
                _org.TechZhicheng = cmbJSZC.EditValue.ToString();
            }
            _org.OrgAddress = teDWDZ.Text;
            _org.ZipCode = teDWYB.Text;
            _org.OrgPhone = teDWDH.Text;
            _org.OrgFax = teDWCZ.Text;
            _org.OrgMail = teDWYX.Text;

            if (!string.IsNullOrEmpty(cmbDWSX.Text))
            {
                _org.orgkind = cmbDWSX.EditValue.ToString();
            }

            if (!string.IsNullOrEmpty(cmbXZQ.Text))
            {
                _org.canton_name = cmbXZQ.EditValue.ToString();
            }

            _org.orgcode = teZZJGDM.Text;
            _org.LinkMan = teLXR.Text;
            _org.LinkManPhone = teLXRDH.Text;
            _org.LinkManHPhone = teLXRSJ.Text;
        }


        #endregion function



        #region ISQS
        /// <summary>
        /// The five format checks run first. The first one that fails shows its message, focuses
        /// its box and returns false before anything is saved. After that the order is ucSY1,
        /// attachments, this form, a second application update, then ucXZSP1. The dirty flag is
        /// cleared only when every step succeeds.
        /// </summary>
        public bool Save()
        {
            try
            {
                bool bRst = false;

                //单位电话
                bRst = ixtaLix.Utils.utCheck.IsValidPhone(teDWDH.Text);
                if (!bRst)
                {
                    ixtaLix.Utils.utMessageBox.ShowError("单位电话格式输入不正确！");
                    teDWDH.Focus();
                    return false;
                }


                //联系人电话
                bRst = ixtaLix.Utils.utCheck.IsValidPhone(teLXRDH.Text);
                if (!bRst)
                {
                    ixtaLix.Utils.utMessageBox.ShowError("联系人电话格式输入不正确！");
                    teLXRDH.Focus();
                    return false;
                }

                //单位邮箱
                bRst = ixtaLix.Utils.utCheck.IsValidEmail(teDWYX.Text);
                if (!bRst)
                {
                    ixtaLix.Utils.utMessageBox.ShowError("单位邮箱格式输入不正确！");
                    teDWYX.Focus();
                    return false;
                }

                //邮编
                bRst = ixtaLix.Utils.utCheck.IsPostCode(teDWYB.Text);
                if (!bRst)
                {
                    ixtaLix.Utils.utMessageBox.ShowError("邮编格式输入不正确！");
                    teDWYB.Focus();
                    return false;
                }

                //手机
                bRst = ixtaLix.Utils.utCheck.IsValidMobile(teLXRSJ.Text);
                if (!bRst)
                {
                    ixtaLix.Utils.utMessageBox.ShowError("手机号格式输入不正确！");
                    teLXRSJ.Focus();
                    return false;
                }

                bRst = ucSY1.Save();
                if (!bRst)
                {
                    return false;
                }

                bRst = ucAttachment1.Save();
                if (!bRst)
                {
                    return false;
                }

                bRst = UpdateData();
                if (!bRst)
                {
                    return false;
                }
                // Takes ucSY1's AppInfo instance as the current record and writes it again. The
                // result of this update does not change what Save returns.
                _appInfo = ucSY1.AppInfo;
                _bAppInfo.Update(ucSY1.AppInfo);

                bRst = ucXZSP1.Save();
                if (!bRst)
                {
                    return false;
                }

                _isEditChange = false;
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
                return false;
            }

            return true;
        }


        #endregion


        /// <summary>
        /// Checks the lengths of the listed edits through TextEditLengthCheck, which is keyed by
        /// display label. If the check fails, the change tab is selected so the offending fields
        /// are visible.
        /// </summary>
        private bool InputCheck()
        {
            Dictionary<string, DevExpress.Xpf.Editors.TextEdit> dicTxtEdit = new Dictionary<string, DevExpress.Xpf.Editors.TextEdit>()
            {
                { "法定代表人", teFDDBR},
                { "法定代表人职务", teFRZW},

                { "技术负责人", teJSFZR},
                { "技术负责人职务", teJSZW},

                { "地址", teDWDZ},
                { "邮编", teDWYB},
                { "电话", teDWDH},
                { "传真", teDWCZ},
                { "E-mail", teDWYX}, 

                { "组织机构代码", teZZJGDM},
                { "联系人", teLXR},
                { "联系人电话", teLXRDH},
                { "手机", teLXRSJ}
            };

            bool bRst = ixtaLix.Utils.utMeathod.TextEditLengthCheck(dicTxtEdit);
            if (!bRst)
            {
                tabCtrlBG.SelectedItem = tabItemFirst;
            }

            return bRst;
        }


        /// <summary>
        /// Leaving the home tab takes the records edited in ucSY1 as current and writes both of
        /// them. This is why the flag is cleared there.
        /// </summary>
        private void tabCtrlBG_SelectionChanged(object sender, DevExpress.Xpf.Core.TabControlSelectionChangedEventArgs e)
        {
            var oldItem = e.OldSelectedItem as DevExpress.Xpf.Core.DXTabItem;
            if (oldItem != null)
            {
                if (oldItem.Name == this.tabItemShouYe.Name)
                {
                    _appInfo = ucSY1.AppInfo;
                    _org = ucSY1.OrgInfo;
                    _bAppInfo.Update(_appInfo);
                    _bOrg.Update(_org);

                    _isEditChange = false;
                }
            }

            var newItem = e.NewSelectedItem as DevExpress.Xpf.Core.DXTabItem;
            // Entering the change tab writes the form to the database, then refreshes the name
            // label from the reloaded unit; a failed write keeps the edits marked as unsaved.
            if (newItem.Name == this.tabItemFirst.Name)
            {
                if (UpdateData()) _isEditChange = false;
                // Refreshes the label from _org whether or not the write succeeded.
                teDWMC.Text = _org.OrgName;
            }
        }

        private void TextEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Edits raised while the AppInfo setter is loading data must not count as user
            // changes.
            if (this._isInit) return;
            _isEditChange = true;
        }

        /// <summary>
        /// Entering the XZSPS tab first saves ucSY1 and this form, then hands the current
        /// application to ucXZSP1, so that tab sees the latest values. The results of these saves
        /// are not checked.
        /// </summary>
        private void DXTabControl_SelectionChanged(object sender, DevExpress.Xpf.Core.TabControlSelectionChangedEventArgs e)
        {
            var newItem = e.NewSelectedItem as DevExpress.Xpf.Core.DXTabItem;
            if (newItem.Name == this.tabItemXZSPS.Name)
            {
                ucSY1.Save();
                UpdateData();                
                _bOrg.Update(_org);
                this.ucXZSP1.AppInfo = _appInfo;
            }
        }

        /// <summary>
        /// Runs before the selection changes. On the first selection there is no previous tab, so
        /// it returns at once. Leaving the XZSPS tab saves ucXZSP1 and adopts its AppInfo as the
        /// current record.
        /// </summary>
        private void DXTabControl_SelectionChanging(object sender, DevExpress.Xpf.Core.TabControlSelectionChangingEventArgs e)
        {
            if (e.OldSelectedItem == null) return;
            var oldItem = e.OldSelectedItem as DevExpress.Xpf.Core.DXTabItem;
            if (oldItem.Name == this.tabItemXZSPS.Name)
            {
                ucXZSP1.Save();
                _appInfo = ucXZSP1.AppInfo;
            }
        }
    }
}
