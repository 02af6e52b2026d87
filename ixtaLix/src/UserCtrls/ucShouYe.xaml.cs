/*
 * Shows and edits the header of one application record: the applying organization's name, two
 * dictionary-backed combo choices, a previous certificate number and a fill-in date. Assigning
 * AppInfo fills the combo lists from dictionary parent codes '2' and '3', shows the application
 * type and copies the model into the controls while _isInit is set, so the change handler ignores
 * those writes. Reading AppInfo or calling Save copies the controls back into the model through
 * SetData. The organization row is found by the application's AppUID and is created when none
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucShouYe.xaml 的交互逻辑
    /// </summary>
    public partial class ucShouYe : UserControl
    {
        public ucShouYe()
        {
            InitializeComponent();
        }

        jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        jaltaRel.BLL.BAS_ORG _bOrg = new jaltaRel.BLL.BAS_ORG();
        jaltaRel.Model.APP_APPINFOR _appInfo = null;
        /// <summary>
        /// Set by TextEdit_EditValueChanged after user edits and cleared only by Save.
        /// </summary>
        bool _isChng = false;

        bool _isInit = false;//初始化

        public jaltaRel.Model.BAS_ORG OrgInfo
        {
            get
            {
                return _org;
            }
        }
        
        
        public string OrgName
        {
            get
            {
                return teSQDW.Text;
            }
            set
            {
                teSQDW.Text = value;
            }
        }
        /// <summary>
        /// The getter is not a plain read: it runs SetData first, so each read pushes the current
        /// control values into the model and refreshes _org.
        /// </summary>
        public jaltaRel.Model.APP_APPINFOR AppInfo
        {
            get
            {
                SetData();
                return _appInfo;
            }
            set
            {
                // InitDic runs before LoadData so the combo item lists exist when their EditValue
                // is set, and _isInit stays true through all three calls.
                _isInit = true;
                _appInfo = value;
                InitDic();
                UpdateData();
                LoadData(_appInfo);
                _isInit = false;
            }
        }
        public bool IsValueChanged
        {
            get
            {
                return _isChng;
            }
        }
        private void InitDic()
        {
            cmbZZLB.ItemsSource = _bDic.GetModelList("ID_PARENT_CODE = '2'");
            cmbZZDJ.ItemsSource = _bDic.GetModelList("ID_PARENT_CODE = '3'");
        }
        private void UpdateData()
        {
            if (_appInfo == null)
                return;
            string appTypeName = _bDic.GetChildName("14", _appInfo.AppType);
            if (!string.IsNullOrEmpty(appTypeName))
            {
                tbSQLX.Text = string.Format("（{0}）", appTypeName);
            }
        }
        private void LoadData(jaltaRel.Model.APP_APPINFOR model)
        {
            if (model == null)
                return;
            jaltaRel.Model.BAS_ORG org = GetOrg(model.AppUID);
            _org = org;
            teSQDW.Text = org.OrgName;
            cmbZZLB.EditValue = model.authtype;
            cmbZZDJ.EditValue = model.authgrade;
            teOriCertNo.Text = model.COldCertNO;
            // Years of 1000 or less count as unset, so DateTime.MinValue (year 1) leaves the date
            // editor blank.
            if (model.AppDate.Year > 1000)
            {
                deTBRQ.DateTime = model.AppDate;
            }
            else
            {
                deTBRQ.Text = "";
            }
        }
        private jaltaRel.Model.BAS_ORG GetOrg(string appUID)
        {
            if (string.IsNullOrEmpty(appUID))
                return null;
            // Single quotes are doubled inside the quoted filter, so an AppUID of a'b gives appuid
            // ='a''b'.
            List<jaltaRel.Model.BAS_ORG> list = _bOrg.GetModelList("appuid ='" + appUID.Replace("'", "''") + "'");
            jaltaRel.Model.BAS_ORG org = null;
            // When no row matches, a new organization with a fresh GUID and this AppUID is added,
            // so later calls find it and do not add another.
            if (list == null || list.Count == 0)
            {
                org = new jaltaRel.Model.BAS_ORG();
                org.OrgUID = Guid.NewGuid().ToString();
                org.AppUID = appUID;
                _bOrg.Add(org);
            }
            else
            {
                org = list[0];
            }
            return org;
        }//获取单位
        jaltaRel.Model.BAS_ORG _org = null;
        private void SetData()
        {
            if (_appInfo == null)
                return;
            jaltaRel.Model.BAS_ORG org = GetOrg(_appInfo.AppUID);
            _org = org;
            string orgName = teSQDW.Text;
            // Any space causes every space to be removed, so " A B " is stored and shown as "AB".
            if (orgName.IndexOf(" ") > -1)
            {
                orgName = orgName.Trim().Replace(" ", "");
                teSQDW.Text = orgName;
            }
            org.OrgName = orgName;
            _appInfo.authtype = Convert.ToString(cmbZZLB.EditValue);
            _appInfo.authgrade = Convert.ToString(cmbZZDJ.EditValue);
            _appInfo.COldCertNO = teOriCertNo.Text;
            // An empty date text leaves the model's previous AppDate unchanged.
            if (!string.IsNullOrEmpty(deTBRQ.Text))
            {
                _appInfo.AppDate = deTBRQ.DateTime;
            }
        }
        /// <summary>
        /// Copies the controls into the model and org through SetData, clears the change flag and
        /// returns true in every case.
        /// </summary>
        public bool Save()
        {
            SetData();
            _isChng = false;
            return true;
        }

        private void TextEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_isInit)
                return;
            _isChng = true;
        }
        
    }
}
