/*
 * A form section that shows an application's organisation and agent details, lets the user edit
 * the agent's contact fields, the two dictionary-backed level choices and the receive-method check
 * boxes, and writes them back. Assigning AppInfo loads the dictionary lists and then the stored
 * values, while _isInit keeps the change handlers from flagging those programmatic edits. Save
 * validates the input, then SetInfo re-reads both records from storage and copies the edited
 * fields onto them before both are updated. IsValueChanged is set by the handlers and cleared by
 * Save, whether or not the save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Editors;
using jaltaRel.Model;
using BLL = jaltaRel.BLL;
using ixtaLix.Utils;
using telleTo;

namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucXZSPS.xaml 的交互逻辑
    /// </summary>
    public partial class ucXZSPS : UserControl
    {
        /// <summary>
        /// 申请基本信息
        /// </summary>
        public APP_APPINFOR AppInfo
        {
            get { return _appInfo; }
            set { 
                
                // _isInit must be true before Init and GetInfo so the EditValueChanged and Checked
                // handlers ignore the values those two methods assign.
                _isInit = true;
                
                _appInfo = value;
                Init();
                GetInfo();

                _isInit = false;
            }
        }

        /// <summary>
        /// 是否内容已改变
        /// </summary>
        public bool IsValueChanged
        {
            get { return _isValueChanged; }
            set { _isValueChanged = value; }
        }

        private BLL.MD_KCZZ_DICTIONARY _bDic = new BLL.MD_KCZZ_DICTIONARY();
        private BLL.ADP_CANTON _bCanton = new BLL.ADP_CANTON();
        private BLL.APP_APPINFOR _bAppInfo = new BLL.APP_APPINFOR();
        private BLL.BAS_ORG _bOrg = new BLL.BAS_ORG();

        private APP_APPINFOR _appInfo = null;
        private bool _isValueChanged = false;

        private BAS_ORG _org = null;
        private bool _isInit = false;

        public ucXZSPS()
        {
            InitializeComponent();
        }

        private void Init()
        {
            // Both combo boxes are fed from the same parent code, each with its own list instance,
            // and start at "1" until GetInfo applies the stored values.
            List<MD_KCZZ_DICTIONARY> dics1 = _bDic.GetModelList("ID_PARENT_CODE = '15'");
            cmbMJ.ItemsSource = dics1;

            List<MD_KCZZ_DICTIONARY> dics = _bDic.GetModelList("ID_PARENT_CODE = '15'");
            cmbJJCD.ItemsSource = dics;

            cmbMJ.EditValue = "1";
            cmbJJCD.EditValue = "1";
        }

        /// <summary>
        /// 保存接口函数
        /// </summary>
        /// <returns>是否保存成功</returns>
        public bool Save()
        {
            try
            {
                //输入检查
                bool bn = InputCheck();
                if (!bn)
                    return false;

                // SetInfo reloads both records before copying the edits onto them, so only the
                // fields it sets change, and the rest keep their stored values.
                SetInfo();
                _bAppInfo.Update(_appInfo);
                _bOrg.Update(_org);
                _isValueChanged = false;
                return true;

            }
            catch (Exception ex)
            {
                // A failed save is logged and also clears the changed flag, so the caller sees
                // false but the control no longer reports pending edits.
                telleTo.WorkLog.Trace(ex);
                _isValueChanged = false;
                return false;
            }
        }

        private bool InputCheck()
        {
            // The checks run in screen order and stop at the first failure, which focuses that
            // field; the ID number is checked only when it is non-empty.
            bool bn= utCheck.IsValidEmail(teLXREmail.Text);
            if (!bn)
            {
                utMessageBox.ShowError("委托代理人邮箱格式输入不正确！");
                teLXREmail.Focus();
                return false;
            }

            bn = utCheck.IsPostCode(teLXRYB.Text);
            if (!bn)
            {
                utMessageBox.ShowError("委托代理人邮编格式输入不正确！");
                teLXRYB.Focus();
                return false;
            }

            if (!string.IsNullOrEmpty(teLXRCertNo.Text))
            {

                bn = utCheck.IsIDCard18(teLXRCertNo.Text);
                if (!bn)
                {
                    utMessageBox.ShowError("委托代理人身份证号格式输入不正确！");
                    teLXRCertNo.Focus();
                    return false;
                }
            }

            // At most two receive methods may be ticked; none is accepted here.
            int i = GetCheckCount();
            if (i > 2)
            {
                utMessageBox.ShowError(tbTZFSDes.Text + "最多选择两种方式，请重新选择！");
                return false;
            }

            return true;
        }



        private void GetInfo()
        {
            if (_appInfo == null)
                return;

            // The organisation is looked up by the application UID and is read directly, with no
            // null check.
            _org = utMeathod.GetOrg(_appInfo.AppUID);

            tbDWMC.Text = _org.OrgName;
            tbFRDB.Text = _org.FarenName;
            tbDWDZ.Text = _org.OrgAddress;
            tbDWLXDH.Text = _org.OrgPhone;
            tbDWYB.Text = _org.ZipCode;
            tbDWEMAIL.Text = _org.OrgMail;

            tbLXRMC.Text = _org.LinkMan;
            teLXRCertNo.Text = _org.LinkManCertNo;
            teLXRAddress.Text = _org.LinkManAddress;
            tbLXRMobile.Text = _org.LinkManHPhone;
            teLXRYB.Text = _org.LinkManPostCode;
            teLXREmail.Text = _org.LinkManMail;
            teLXRFax.Text = _org.LinkManFax;
                        
            // The region name is shown only when the canton lookup finds a record; otherwise the
            // field keeps its previous text.
            ADP_CANTON canton = _bCanton.GetModel(_org.canton_name);
            if (canton != null)
            {
                tbXZQ.Text = canton.ctn_name;
            }

            // The handlers are detached while both combo boxes show the stored values ("1" when
            // none is stored), then reattached in finally so they come back even if a setter throws.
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

            string authType = _bDic.GetChildName("2", _appInfo.authtype);
            // Any auth type other than "1" gets the "工程" prefix before it is built into both title
            // lines below.
            if (_appInfo.authtype != "1")
            {
                authType = "工程" + authType;
            }

            string appType = _bDic.GetChildName("14", _appInfo.AppType);

            tbXZSPXMMC.Text = _org.OrgName + authType + "资质申请";
            tbXZSPSQXM.Text = "地质灾害治理" + authType + "单位" + appType + "资质申请";
            // Every child of spCheck is cast to CheckEdit, and its tick is restored from the
            // stored comma-joined list.
            foreach (UIElement element in spCheck.Children)
            {
                CheckEdit chk = element as CheckEdit;
                chk.IsChecked = GetCheckStatus(_appInfo.APPRECEIVETYPE, chk);
            }

        }

        /// <summary>
        /// Matching is by substring: with a stored value "A,B", a box whose content is "A" or "B"
        /// is ticked, and so is any box whose content appears inside either entry.
        /// </summary>
        private bool GetCheckStatus(string tzfs, CheckEdit chkEdit)
        {
            if (string.IsNullOrEmpty(tzfs))
                return false;

            return tzfs.Contains(chkEdit.Content.ToString());
        }

        private void SetInfo()
        {
            if (_appInfo == null)
                return;

            _appInfo = _bAppInfo.GetModel(_appInfo.AppUID);
            _org = utMeathod.GetOrg(_appInfo.AppUID);

            _org.LinkManCertNo = teLXRCertNo.Text;
            _org.LinkManAddress = teLXRAddress.Text;
            _org.LinkManPostCode = teLXRYB.Text;
            _org.LinkManMail = teLXREmail.Text;
            _org.LinkManFax = teLXRFax.Text;

            _appInfo.SECURITYCLASS = cmbMJ.EditValue.ToString();
            _appInfo.URGENCYLEVEL = cmbJJCD.EditValue.ToString();
            _appInfo.APPRECEIVETYPE = GetRecTypeValue();
        }

        /// <summary>
        /// Joins the contents of the ticked boxes in panel order with commas: ticking X and Y gives
        /// "X,Y," and then "X,Y" after the trailing comma is cut; with nothing ticked the result is
        /// "".
        /// </summary>
        private string GetRecTypeValue()
        {
            string returnValue = "";
            foreach (UIElement element in spCheck.Children)
            {
                CheckEdit chk = element as CheckEdit;
                if (chk.IsChecked ?? false)
                {
                    returnValue = returnValue + chk.Content.ToString() + ",";
                }
            }

            if (returnValue.Length > 0)
            {
                returnValue = returnValue.Substring(0, returnValue.Length - 1);
            }

            return returnValue;
        }

        /// <summary>
        /// The combo boxes and the check boxes share the same rule: user edits mark the control as
        /// changed, and edits made while loading do not.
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
        /// Counts the ticked boxes in spCheck for the two-choice limit in InputCheck.
        /// </summary>
        private int GetCheckCount()
        {
            int i = 0;
            foreach (UIElement element in spCheck.Children)
            {
                CheckEdit chk = element as CheckEdit;
                if (chk.IsChecked ?? false)
                    i++;
            }

            return i;

        }
    }
}
