/*
 * A certificate-cancellation application form, exposed through ISQS, that holds a cover-page
 * control, an attachment control, a review-sheet control and its own fields for the unit, contact
 * and cancellation reason. Assigning AppInfo passes the application to each child, links the
 * attachments to the organisation record, and fills the local fields. Tab switches persist the tab
 * being left and reload the tab being entered. Save runs the cover page, the local checks, the
 * local update, then the attachments and the review sheet in that order, and stops at the first
 * failure. IsEditChange combines the local flag with the flags of the child controls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using jaltaRel.Model;
using BLL = jaltaRel.BLL;
using ixtaLix.Interfaces;
using ixtaLix.Utils;

namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucZhuXiaoForm.xaml 的交互逻辑
    /// </summary>
    public partial class ucZhuXiaoForm : UserControl, ixtaLix.Interfaces.ISQS
    {
        private const string LINK_TABLE_NAME = "BAS_ORG";

        /// <summary>
        /// 分类码
        /// </summary>
        private const int SMJ_CLASS = 1;

        /// <summary>
        /// 是否编辑状态已改变
        /// </summary>
        public bool IsEditChange
        {
            // Once any child reports a change the result stays true until Save or a tab switch
            // clears _isEditChange.
            get
            {
                if (!_isEditChange)
                {
                    _isEditChange = ucSY1.IsValueChanged || ucAttachment1.IsValueChanged || ucXZSP1.IsValueChanged;
                }
                return _isEditChange;
            }

        }

        /// <summary>
        /// 证书注销申请书对于的申请书信息
        /// </summary>
        public APP_APPINFOR AppInfo
        {
            get { return _appInfo; }
            set
            {
                
                // A null value is stored, but the children and fields keep whatever they showed
                // before.
                _appInfo = value;
                if (_appInfo == null)
                    return;

                _isInit = true;
                try
                {
                    // The cover page is loaded first; the organisation fetched next supplies the
                    // attachment link UID and is the source for LoadData.
                    ucSY1.AppInfo = _appInfo;
                    _org = utMeathod.GetOrg(_appInfo.AppUID);

                    ucAttachment1.AppInfo = _appInfo;
                    ucAttachment1.AppUID = _appInfo.AppUID;
                    ucAttachment1.LinkUID = _org.OrgUID;
                    ucAttachment1.LinkTableName = LINK_TABLE_NAME;
                    ucAttachment1.SMJClass = SMJ_CLASS;
                    ucXZSP1.AppInfo = _appInfo;

                    if (_org == null)
                    {
                        _org = utMeathod.GetOrg(_appInfo.AppUID);
                    }

                    LoadData();
                }
                finally
                {
                    _isInit = false;
                }

            }
        }

        /// <summary>
        /// 申请书关键字描述
        /// </summary>
        public string AppInfoDes
        {
            get { return _appInfoDes; }
            set { 
                
                _appInfoDes = value;
                if (!string.IsNullOrEmpty(_appInfoDes))
                {
                    tabItemSQS.Header = string.Format("{0}-申请书",_appInfoDes);

                }
            
            }
        }

        private BLL.APP_APPINFOR _bAppInfo = new BLL.APP_APPINFOR();
        private BLL.BAS_ORG _bOrg = new BLL.BAS_ORG();

        private APP_APPINFOR _appInfo = null;
        private BAS_ORG _org = null;
        private bool _isInit = false;
        private bool _isEditChange = false;
        private string _appInfoDes = "";

        public ucZhuXiaoForm()
        {
            InitializeComponent();
        }

        private void LoadData()
        {
            teDWMC.Text = _org.OrgName;
            teLXR.Text = _org.LinkMan;
            teDH.Text = _org.LinkManPhone;
            teLXRSJ.Text = _org.LinkManHPhone;
            teZXYY.Text = _appInfo.BLoseDesc;
        }

        /// <summary>
        /// _org is reloaded from storage on each call, and its name is taken from the cover page's
        /// organisation, so the name always follows ucSY1. _appInfo is not reloaded; the reason is
        /// written onto the object already held.
        /// </summary>
        private void UpdateData()
        {
             _org = utMeathod.GetOrg(_appInfo.AppUID);

            _org.OrgName = ucSY1.OrgInfo.OrgName;
            _org.LinkMan = teLXR.Text;
            _org.LinkManPhone = teDH.Text;
            _org.LinkManHPhone = teLXRSJ.Text;
            _appInfo.BLoseDesc = teZXYY.Text;
        }

        /// <summary>
        /// 保存接口函数
        /// </summary>
        /// <returns>是否保存成功</returns>
        public bool Save()
        {
            // _appInfo is replaced by the cover page's copy even when its save fails, so later
            // steps build on that version.
            bool bn = ucSY1.Save();
            _appInfo = ucSY1.AppInfo;
            if (!bn)
                return false;


            bn = utMeathod.TextEditLengthCheck(new Dictionary<string, TextEdit>() { { "证书注销原因", teZXYY } });
            if (!bn)
            {
            
                return false;
            }

            
            bn=utCheck.IsValidPhone(teDH.Text);
            if (!bn)
            {
                utMessageBox.ShowWarning("电话输入格式不正确！");
                teDH.Focus();

                return false;
            }

            bn = utCheck.IsValidMobile(teLXRSJ.Text);
            if (!bn)
            {
                utMessageBox.ShowWarning("手机输入格式不正确！");
                teLXRSJ.Focus();

                return false;
            }

            // The application and organisation are written before the attachment and review-sheet
            // saves, so a false result from those later steps leaves the earlier writes in place.
            UpdateData();
            _bAppInfo.Update(_appInfo);
            _bOrg.Update(_org);


            bn = ucAttachment1.Save();
            if (!bn)
                return false;

            bn = ucXZSP1.Save();
            if (!bn)
                return false;

            _isEditChange = false;
            return true;
        }

        private void tabCtrlForm_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            // The tab being left is persisted: the cover tab writes ucSY1's records, the first tab
            // writes the local fields, and the attachment tab saves attachments with its result
            // ignored.
            DXTabItem oldTabItem = e.OldSelectedItem as DXTabItem;
            if (oldTabItem != null)
            {
                if (oldTabItem.Name == tabItemSY.Name)
                {
                    _appInfo = ucSY1.AppInfo;
                    _org = ucSY1.OrgInfo;
                    _bAppInfo.Update(_appInfo);
                    _bOrg.Update(_org);
                    _isEditChange = false;
                }
                else if (oldTabItem.Name == tabItemFirst.Name)
                {
                    
                    UpdateData();
                    _bOrg.Update(_org);
                    _bAppInfo.Update(_appInfo);

                    _isEditChange = false;

                }
                else if(oldTabItem.Name == tabItemFJ.Name)
                {
                    ucAttachment1.Save();
                }
            }

            DXTabItem newSelectedItem = e.NewSelectedItem as DXTabItem;
            // The unit name is refreshed on entry because the cover tab may have changed the
            // organisation name.
            if (newSelectedItem.Name == tabItemFirst.Name)
            {
                teDWMC.Text = _org.OrgName;
            }
        }

        private void TextEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_isInit)
                return;

            _isEditChange = true;

            // The word count shows the length of whichever TextEdit raised the event.
            DevExpress.Xpf.Editors.TextEdit txtEdit = sender as DevExpress.Xpf.Editors.TextEdit;
            if (txtEdit != null)
            {
                tbWordNumber.Text = txtEdit.Text.Length.ToString();
            }

        }

        private void DXTabControl_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            DXTabItem newSelectedItem = e.NewSelectedItem as DXTabItem;
            // Entering the review-sheet tab first writes the local fields, then reassigns AppInfo
            // so ucXZSP1 reloads from the updated records.
            if (newSelectedItem.Name == tabItemXZSPS.Name)
            {

                UpdateData();
                _bOrg.Update(_org);
                ucXZSP1.AppInfo = _appInfo;

            }
        }

        private void DXTabControl_SelectionChanging(object sender, TabControlSelectionChangingEventArgs e)
        {
            if (e.OldSelectedItem == null)
                return;

            DXTabItem oldSelectedItem = e.OldSelectedItem as DXTabItem;
            // Leaving the review-sheet tab saves it and adopts its AppInfo, which SetInfo has
            // re-read from storage, so later saves here start from that copy.
            if (oldSelectedItem.Name == tabItemXZSPS.Name)
            {
                ucXZSP1.Save();

                _appInfo = ucXZSP1.AppInfo;
            }
        }

        private void teZXYY_GotFocus(object sender, RoutedEventArgs e)
        {
            // The counter is visible only while the reason field has focus, and starts from the
            // current text length.
            spWordNum.Visibility = Visibility.Visible;

            DevExpress.Xpf.Editors.TextEdit txtEdit = sender as DevExpress.Xpf.Editors.TextEdit;
            if (txtEdit != null)
            {
                tbWordNumber.Text = txtEdit.Text.Length.ToString();
            }
        }

        private void teZXYY_LostFocus(object sender, RoutedEventArgs e)
        {
            spWordNum.Visibility = Visibility.Collapsed;
        }
    }
}
