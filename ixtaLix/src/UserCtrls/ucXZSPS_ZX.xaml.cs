/*
 * Edits the administrative-approval details of one application: the organization's contact and
 * address fields, the delegated contact person, two level combos, the region, and a set of check
 * boxes for how results are received. Assigning AppInfo fills the combo lists, then loads the
 * organization through utMeathod.GetOrg and copies it and the model into the controls while
 * _isInit is set, so the change handlers ignore those writes. Save validates the input, rereads
 * the application from storage, copies the controls onto it and the organization, and updates both
 * records. The handlers raise IsValueChanged and Save clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Editors;
using ixtaLix.Utils;

namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucXZSPS_ZX.xaml 的交互逻辑
    /// </summary>
    public partial class ucXZSPS_ZX : UserControl
    {
        public ucXZSPS_ZX()
        {
            InitializeComponent();
        }
        jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        jaltaRel.BLL.ADP_CANTON _bCanton = new jaltaRel.BLL.ADP_CANTON();
        jaltaRel.BLL.APP_APPINFOR _bAppInfo = new jaltaRel.BLL.APP_APPINFOR();
        jaltaRel.BLL.BAS_ORG _bOrg = new jaltaRel.BLL.BAS_ORG();
        jaltaRel.Model.APP_APPINFOR _appInfo = null;
        /// <summary>
        /// Set by the edit and check handlers outside initialization; Save clears it whether or not
        /// it succeeds.
        /// </summary>
        bool _isValueChanged = false;
        jaltaRel.Model.BAS_ORG _org = null;

        bool _isInit = false;//初始化
        public jaltaRel.Model.APP_APPINFOR AppInfo
        {
            get
            {
                return _appInfo;
            }
            set
            {
                _isInit = true;
                _appInfo = value;
                Init();
                GetInfo();
                _isInit = false;
            }
        }
        public bool IsValueChanged
        {
            get
            {
                return _isValueChanged;
            }
            set
            {
                _isValueChanged = value;
            }
        }
        private void Init()
        {
            // Both level combos get separate lists from the same parent code '15', and the region
            // combo gets every canton through an empty filter. Each level combo starts at "1"
            // until GetInfo sets the stored value.
            List<jaltaRel.Model.MD_KCZZ_DICTIONARY> list = _bDic.GetModelList("ID_PARENT_CODE = '15'");
            cmbMJ.ItemsSource = list;
            List<jaltaRel.Model.MD_KCZZ_DICTIONARY> list2 = _bDic.GetModelList("ID_PARENT_CODE = '15'");
            cmbJJCD.ItemsSource = list2;
            List<jaltaRel.Model.ADP_CANTON> listZone = _bCanton.GetModelList("");
            cmbXZQ.ItemsSource = listZone;
            cmbMJ.EditValue = "1";
            cmbJJCD.EditValue = "1";
        }
        public bool Save()
        {
            try
            {
                // Nothing is written when validation fails, because InputCheck has already shown
                // its message.
                bool isInputValid = InputCheck();
                if (!isInputValid)
                    return false;
                SetInfo();
                // The application is updated before the organization. An exception from either is
                // logged and Save returns false, so the application can end up stored while the
                // organization is not.
                _bAppInfo.Update(_appInfo);
                _bOrg.Update(_org);
                _isValueChanged = false;
                return true;
            }
            catch (Exception err)
            {
                telleTo.WorkLog.Trace(err);
            }
            _isValueChanged = false;
            return false;
        }

        #region 界面控制
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which shows its message,
        /// moves focus to that field (except for the check-box count) and returns false. The
        /// contact's ID number is checked only when it is filled in; the other fields here are
        /// checked whatever their content.
        /// </summary>
        private bool InputCheck()
        {
            bool flag = utCheck.IsValidEmail(teLXREmail.Text);
            if (!flag)
            {
                utMessageBox.ShowError("委托代理人邮箱格式输入不正确！");
                teLXREmail.Focus();
                return false;
            }
            flag = utCheck.IsPostCode(teLXRYB.Text);
            if (!flag)
            {
                utMessageBox.ShowError("委托代理人邮编格式输入不正确！");
                teLXRYB.Focus();
                return false;
            }
            if (!string.IsNullOrEmpty(teLXRCertNo.Text))
            {
                flag = utCheck.IsIDCard18(teLXRCertNo.Text);
                if (!flag)
                {
                    utMessageBox.ShowError("委托代理人身份证号格式输入不正确！");
                    teLXRCertNo.Focus();
                    return false;
                }
            }

            flag = utCheck.IsValidPhone(teDWLXDH.Text);
            if (!flag)
            {
                utMessageBox.ShowError("单位电话格式输入不正确！");
                teDWLXDH.Focus();
                return false;
            }
            flag = utCheck.IsValidEmail(teDWEMAIL.Text);
            if (!flag)
            {
                utMessageBox.ShowError("单位邮箱格式输入不正确！");
                teDWEMAIL.Focus();
                return false;
            }
            flag = utCheck.IsPostCode(teDWYB.Text);
            if (!flag)
            {
                utMessageBox.ShowError("邮编格式输入不正确！");
                teDWYB.Focus();
                return false;
            }
            int count = GetCheckCount();
            // Zero, one or two checked receipt methods pass; three or more are rejected.
            if (count > 2)
            {
                utMessageBox.ShowError(tbTZFSDes.Text+ "最多选择两种方式，请重新选择！");
                return false;
            }
            return true;
        }
        private void GetInfo()
        {
            if (_appInfo == null)
                return;
            _org = utMeathod.GetOrg(_appInfo.AppUID);
            tbDWMC.Text = _org.OrgName;
            teFRDB.Text = _org.FarenName;//单位法人
            teDWDZ.Text = _org.OrgAddress;//单位地址
            teDWLXDH.Text = _org.OrgPhone;//单位联系电话
            teDWYB.Text = _org.ZipCode;//单位邮编
            teDWEMAIL.Text = _org.OrgMail;//单位Email
            cmbXZQ.EditValue = _org.canton_name;//单位行政区
            tbLXRMC.Text = _org.LinkMan;//委托联系人
            teLXRCertNo.Text = _org.LinkManCertNo;//委托联系人身份证号码
            teLXRAddress.Text = _org.LinkManAddress;
            tbLXRMobile.Text = _org.LinkManHPhone;
            teLXRYB.Text = _org.LinkManPostCode;//委托联系人电子邮政编码 
            teLXREmail.Text = _org.LinkManMail;//委托联系人邮箱 
            teLXRFax.Text = _org.LinkManFax;//委托联系人传真电话 
            // The handlers are detached while both combo boxes show the stored values ("1" when
            // none is stored), and the finally block attaches them again even if a setter throws.
            cmbMJ.EditValueChanged -= Input_EditValueChanged;
            cmbJJCD.EditValueChanged -= Input_EditValueChanged;
            try
            {
                cmbMJ.EditValue = string.IsNullOrEmpty(_appInfo.SECURITYCLASS) ? "1" : _appInfo.SECURITYCLASS;
                cmbJJCD.EditValue = string.IsNullOrEmpty(_appInfo.URGENCYLEVEL) ? "1" : _appInfo.URGENCYLEVEL;
            }
            finally
            {
                cmbMJ.EditValueChanged += Input_EditValueChanged;
                cmbJJCD.EditValueChanged += Input_EditValueChanged;
            }
            string zzlbName = _bDic.GetChildName("2", _appInfo.authtype);
            // Every type code except "1" gets the prefix 工程, so a code "2" whose name is X yields
            // 工程X in both titles.
            if (_appInfo.authtype != "1")
            {
                zzlbName = "工程" + zzlbName;
            }
            string appTypeName = _bDic.GetChildName("14", _appInfo.AppType);
            tbXZSPXMMC.Text=_org.OrgName+zzlbName + "资质申请";
            tbXZSPSQXM.Text = "地质灾害治理" + zzlbName + "单位" + appTypeName + "资质申请";
            // A box is checked when the stored comma-joined text contains its caption. Because
            // Contains matches substrings, a caption that appears inside another caption also
            // shows as checked.
            foreach (UIElement element in spCheck.Children)
            {
                CheckEdit chk = element as CheckEdit;
                chk.IsChecked = GetCheckStatus(_appInfo.APPRECEIVETYPE, chk);
            }

        }
        private bool GetCheckStatus(string tzfs,CheckEdit chkEdit)
        {
            if(string .IsNullOrEmpty(tzfs))
                return false;
            return tzfs.Contains(chkEdit.Content .ToString ());
        }
        private void SetInfo()
        {
            if (_appInfo == null)
                return; 
            // The model is reloaded from storage by AppUID, so fields this control does not edit
            // come from the stored row, and the object passed in through AppInfo is replaced by
            // the reloaded one.
            _appInfo = _bAppInfo.GetModel(_appInfo.AppUID);
            _org = utMeathod.GetOrg(_appInfo.AppUID);
           _org.FarenName=teFRDB.Text;
           _org.OrgAddress=teDWDZ.Text;
           _org.OrgPhone=teDWLXDH.Text;
           _org.ZipCode=teDWYB.Text;
           _org.OrgMail=teDWEMAIL.Text;
           // The region and the two level values are copied only when their combo shows text, so
           // an empty selection keeps the stored value.
           if (!string.IsNullOrEmpty(cmbXZQ.Text))
           {
               _org.canton_name = cmbXZQ.EditValue.ToString();
           }
           _org.LinkManCertNo = teLXRCertNo.Text;//委托联系人身份证号码
           _org.LinkManAddress = teLXRAddress.Text;
           _org.LinkManPostCode = teLXRYB.Text;//委托联系人电子邮政编码 
           _org.LinkManMail = teLXREmail.Text;//委托联系人邮箱 
           _org.LinkManFax = teLXRFax.Text;//委托联系人传真电话 

           if (!string.IsNullOrEmpty(cmbMJ.Text))
           {
               _appInfo.SECURITYCLASS = cmbMJ.EditValue.ToString();
           }
           if (!string.IsNullOrEmpty(cmbJJCD.Text))
           {
               _appInfo.URGENCYLEVEL = cmbJJCD.EditValue.ToString();
           }
           _appInfo.APPRECEIVETYPE = GetRecTypeValue();

        }
        /// <summary>
        /// Joins the captions of checked boxes in panel order with commas and drops the trailing
        /// comma, so checked A and C give "A,C" and none checked gives an empty string.
        /// </summary>
        private string GetRecTypeValue()
        {
            string tzfsValue="";
            CheckEdit chkEdit;
            foreach (UIElement ui in spCheck.Children)
            {
                chkEdit = ui as CheckEdit ;
                if (chkEdit.IsChecked == true)
                {
                    tzfsValue += chkEdit.Content.ToString() + ",";
                }
            }
            if (tzfsValue.Length > 0)
            {
                tzfsValue = tzfsValue.Substring(0, tzfsValue.Length - 1);
            }
            return tzfsValue;
        }

        #endregion

        /// <summary>
        /// This handler and the two check handlers mark the form as changed only outside the
        /// AppInfo setter's initialization.
        /// </summary>
        private void Input_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_isInit)
                return;
            _isValueChanged = true;
        }

        private void chkDX_Checked(object sender, RoutedEventArgs e)
        {
            if (_isInit)
                return;
            _isValueChanged = true;
        }

        private void chkDX_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isInit)
                return;
            _isValueChanged = true;
        }

        /// <summary>
        /// Counts the checked boxes in spCheck for the two-method limit in InputCheck.
        /// </summary>
        private int GetCheckCount()
        {
            int count=0;
            CheckEdit chkEdit;
            foreach (UIElement ui in spCheck.Children)
            {
                chkEdit = ui as CheckEdit;
                if (chkEdit.IsChecked == true)
                    count++;
            }
            return count;
        }
    }
}
