/*
 * Shows one application record and its organization across nested tabs, and saves them back.
 * Setting AppInfo passes the record to each child control, then fills the lookup lists, sets which
 * tabs are visible and fills the organization editors. When a tab is left, its editors are written
 * into the shared _org or _appInfo and saved through the BLL objects; when a tab is entered, its
 * editors are reloaded. Save runs the child save, then length and format checks, and only then
 * writes both records and saves the attachment and approval children, stopping at the first
 * failure. _isInit suppresses change tracking while AppInfo is being set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Editors;
using jaltaRel.Model;
using ixtaLix.Utils;
using telleTo;
using DevExpress.Xpf.Core;
using System.Windows.Markup;
using DevExpress.Xpf.PdfViewer;
using DevExpress.Xpf.Grid;
using System.Windows.Interop;
using FastReport.Export.Image;
using ixtaLix.Interfaces;

namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// ucNewContinueForm.xaml 的交互逻辑
    /// </summary>
    public partial class ucNewContinueForm : UserControl,ISQS
    {
        /// <summary>
        /// Passed to ucFJDW in the AppInfo setter, together with the organization's OrgUID, as the
        /// link table name and class for attachments.
        /// </summary>
        private const string LINK_TABLE_NAME = "BAS_ORG";
        private const int SMJ_CLASS = 1;
        /// <summary>
        /// Business objects created once per control, used for lookup lists and for the Update
        /// calls that save records.
        /// </summary>
        jaltaRel.BLL.APP_APPINFOR _bAppInfo = new jaltaRel.BLL.APP_APPINFOR();
        jaltaRel.BLL.BAS_ORG _bOrg = new jaltaRel.BLL.BAS_ORG();
        jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        jaltaRel.BLL.ADP_CANTON _bCanton = new jaltaRel.BLL.ADP_CANTON();
        /// <summary>
        /// Organization record shared by the load and update methods. LoadDWJBData, LoadTJData and
        /// UpdateDWJJData each replace it with a fresh utMeathod.GetOrg result. Leaving the first
        /// tab replaces it with ucSY1.OrgInfo. So values held only in _org are lost unless they are
        /// saved first.
        /// </summary>
        jaltaRel.Model.BAS_ORG _org = null;
        /// <summary>
        /// Set true once the AppInfo setter finishes loading, and set back to false on every
        /// tabCtrlForms selection change.
        /// </summary>
        private bool _isInitData = false;
        /// <summary>
        /// True only while the AppInfo setter runs, so that editors filled by code are not counted
        /// as user edits in TextEdit_EditValueChanged.
        /// </summary>
        private bool _isInit = false;
        jaltaRel.Model.APP_APPINFOR _appInfo = null;
        /// <summary>
        /// 是否做出更改
        /// </summary>
        private bool _isEditChange = false;
        /// <summary>
        /// Latching flag: the getter itself stores true as soon as any of the three child controls
        /// reports IsValueChanged. It stays true until Save succeeds or a tabCtrlForms switch
        /// clears the field.
        /// </summary>
        public bool IsEditChange
        {
            get
            {
                if (!_isEditChange)
                    _isEditChange = (ucSY1.IsValueChanged || ucFJDW.IsValueChanged || ucXZSP1.IsValueChanged);

                return _isEditChange;
            }
        }
        public jaltaRel.Model.APP_APPINFOR AppInfo
        {
            get
            {
                return _appInfo;
            }
            set
            {
                // _isInit is raised before any child gets the record. The finally block lowers it
                // even if a child throws. The exception still reaches the caller, but change
                // tracking resumes.
                _appInfo = value;
                _isInit = true;
                try
                {
                    //显示进度条
                    utLoadWait.SetDescription("正在加载首页信息……");
                    // Each step updates the utLoadWait text before loading, so the shown text
                    // names the part being loaded when a step is slow or fails.
                    ucSY1.AppInfo = _appInfo;

                    utLoadWait.SetDescription("正在加载工作业绩信息……");
                    ucGZYJ1.AppInfo = _appInfo;

                    utLoadWait.SetDescription("正在加载设备仪器信息……");
                    ucDevice1.AppInfo = _appInfo;

                    utLoadWait.SetDescription("正在加载单位人员信息……");
                    ucEmp1.AppInfo = _appInfo;

                    utLoadWait.SetDescription("正在加载附件信息……");
                    // The attachment control needs the application, its UID and the organization
                    // link keys. _org is fetched here because LinkUID must be set before Init,
                    // which fetches it again.
                    ucFJDW.AppInfo = _appInfo;
                    ucFJDW.AppUID = _appInfo.AppUID;
                    _org = utMeathod.GetOrg(_appInfo.AppUID);
                    ucFJDW.LinkUID = _org.OrgUID;
                    ucFJDW.LinkTableName = LINK_TABLE_NAME;
                    ucFJDW.SMJClass = SMJ_CLASS;

                    utLoadWait.SetDescription("正在加载单位基本信息……");
                    // Init catches and reports its own exceptions, so ucXZSP1 is still given the
                    // record and _isInitData is still set even when the basic-info load fails.
                    Init();

                    utLoadWait.SetDescription("正在加载行政审批申请书信息……");
                    ucXZSP1.AppInfo = _appInfo;

                    _isInitData = true;

                }


                finally
                {

                    _isInit = false;
                }

            }
        }

        private string _appInfoDes = "";
        /// <summary>
        /// The tab header only changes for a non-empty value: "X" gives "X-申请书". Setting null or
        /// empty leaves the previous header in place.
        /// </summary>
        public string AppInfoDes
        {
            get { return _appInfoDes; }
            set
            {
                _appInfoDes = value;
                if (!string.IsNullOrEmpty(_appInfoDes))
                {
                    tabItemSQS.Header = string.Format("{0}-申请书", _appInfoDes);
                }
            }

        }

        private string _curPath="";
        /// <summary>
        /// Passed on to the staff and device child controls at once. Init passes it again after
        /// loading.
        /// </summary>
        public string CurPath
        {
            get { return _curPath; }
            set
            {
                _curPath = value;
                ucEmp1.CurPath = _curPath;
                ucDevice1.CurPath = _curPath;
            }
        }

        public ucNewContinueForm()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// 初始化基本信息界面显示
        /// </summary>
        private void Init()
        {
            // InitDic runs before LoadData, so the combo boxes already have their item lists when
            // LoadDWJBData sets their EditValue. CurPath is passed on again at the end so the
            // children hold the current value after a reload.
            try
            {
                InitDic();
                InitTabItemVisible();
                LoadData();
                ucEmp1.CurPath = CurPath;
                ucDevice1.CurPath = CurPath;

            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user but not rethrown, so the AppInfo setter
                // carries on.
                WorkLog.Trace(ex);
                utMessageBox.ShowError("初始化失败！\n" + ex.Message);
            }
        }
        /// <summary>
        /// 初始化界面显示
        /// </summary>
        private void InitTabItemVisible()
        {
            #region 初始化界面显示

            // Does nothing without a record. Each authtype branch collapses the attachment tabs of
            // the other kinds and shows one text tab. AppType then picks between the paired tabs:
            // "1" shows the XS variant and "3" the YX variant. Any other AppType leaves that pair
            // as it was. An authtype outside "1" to "5" changes no tab.
            if (_appInfo == null) return;

            //涉及行政许可
            if (_appInfo.authtype == "1")
            {
                tabItemTXSM.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX_SG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX_JL.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS_SG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS_JL.Visibility = System.Windows.Visibility.Collapsed;

                tabItemTXSM_PG.Visibility = System.Windows.Visibility.Visible;
                // authtype "1" example: with AppType "1", TXSM_PG and FJCL_XS_PG are visible and
                // FJCL_YX_PG is collapsed.
                if (_appInfo.AppType.Equals("1"))
                {
                    tabItemFJCL_XS_PG.Visibility = System.Windows.Visibility.Visible;
                    tabItemFJCL_YX_PG.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (_appInfo.AppType.Equals("3"))
                {
                    tabItemFJCL_XS_PG.Visibility = System.Windows.Visibility.Collapsed;
                    tabItemFJCL_YX_PG.Visibility = System.Windows.Visibility.Visible;
                }
            }

            //增补、增（撤）项、重大变更、延续
            if (_appInfo.authtype == "2" || _appInfo.authtype == "3")
            {
                // authtype "2" or "3": the PG, SG and JL tabs are collapsed, and the plain FJCL_XS
                // or FJCL_YX tab is shown by AppType.
                tabItemTXSM_PG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS_PG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX_PG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX_SG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX_JL.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS_SG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS_JL.Visibility = System.Windows.Visibility.Collapsed;

                tabItemTXSM.Visibility = System.Windows.Visibility.Visible;
                if (_appInfo.AppType.Equals("1"))
                {
                    tabItemFJCL_XS.Visibility = System.Windows.Visibility.Visible;
                    tabItemFJCL_YX.Visibility = System.Windows.Visibility.Collapsed;

                }
                else if (_appInfo.AppType.Equals("3"))
                {
                    tabItemFJCL_XS.Visibility = System.Windows.Visibility.Collapsed;
                    tabItemFJCL_YX.Visibility = System.Windows.Visibility.Visible;
                }
            }
            //监督检查
            if (_appInfo.authtype == "4")
            {
                // Example: authtype "4" with AppType "3" leaves TXSM and FJCL_YX_SG visible. Every
                // other FJCL tab, and TXSM_PG, are collapsed.
                tabItemTXSM_PG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS_PG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX_PG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX_JL.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS_JL.Visibility = System.Windows.Visibility.Collapsed;

                tabItemTXSM.Visibility = System.Windows.Visibility.Visible;
                if (_appInfo.AppType.Equals("1"))
                {
                    tabItemFJCL_XS_SG.Visibility = System.Windows.Visibility.Visible;
                    tabItemFJCL_YX_SG.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (_appInfo.AppType.Equals("3"))
                {
                    tabItemFJCL_XS_SG.Visibility = System.Windows.Visibility.Collapsed;
                    tabItemFJCL_YX_SG.Visibility = System.Windows.Visibility.Visible;
                }
            }

            //进度肩查
            if (_appInfo.authtype == "5")
            {
                // authtype "5" mirrors "4" but picks the JL attachment tabs instead of SG.
                tabItemTXSM_PG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS_PG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX_PG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_XS_SG.Visibility = System.Windows.Visibility.Collapsed;
                tabItemFJCL_YX_SG.Visibility = System.Windows.Visibility.Collapsed;

                tabItemTXSM.Visibility = System.Windows.Visibility.Visible;
                if (_appInfo.AppType.Equals("1"))
                {
                    tabItemFJCL_XS_JL.Visibility = System.Windows.Visibility.Visible;
                    tabItemFJCL_YX_JL.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (_appInfo.AppType.Equals("3"))
                {
                    tabItemFJCL_XS_JL.Visibility = System.Windows.Visibility.Collapsed;
                    tabItemFJCL_YX_JL.Visibility = System.Windows.Visibility.Visible;
                }
            }
            #endregion
        }
        /// <summary>
        /// Both title combo boxes share one list object, filtered by parent code '4'. The unit-kind
        /// combo uses parent code '5'. The region combo gets the canton list.
        /// </summary>
        private void InitDic()
        {
            //资质词典
            //职称
            List<MD_KCZZ_DICTIONARY> dicList = _bDic.GetModelList("ID_PARENT_CODE = '4'");
            cmbFRZC.ItemsSource = dicList;
            cmbJSZC.ItemsSource = dicList;
            //单位属性
            List<MD_KCZZ_DICTIONARY> dicList2 = _bDic.GetModelList("ID_PARENT_CODE = '5'");
            cmbDWSX.ItemsSource = dicList2;
            //行政区
            cmbXZQ.ItemsSource = _bCanton.GetModelList("");

        }
        #region 加载页面数据
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            // LoadTJData fetches _org again, so LoadZLTXData, which fetches only when _org is
            // null, reuses that fetch.
            LoadDWJBData();
            LoadTJData();
            LoadZLTXData();
        }
        /// <summary>
        /// 加载单位基本信息
        /// </summary>
        private void LoadDWJBData()
        {
            // Text editors are always overwritten. The four combo boxes are set only when the
            // stored value is non-empty, so an empty value leaves the earlier selection showing.
            if (_appInfo == null) return;
            _org = utMeathod.GetOrg(_appInfo.AppUID);
            teDWMC.Text = _org.OrgName;
            teFDDBR.Text = _org.FarenName;
            teFRZW.Text = _org.FarenState;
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
            teDWJJ.Text = _org.OrgDesc;
        }

        
        /// <summary>
        /// 更新地单位基本信息
        /// </summary>
        private void UpdateDWJJData()
        {
            // Fetches the organization again and then copies the editors onto it. This method does
            // not save; callers follow it with _bOrg.Update. OrgName comes from ucSY1.OrgInfo, not
            // from teDWMC. A combo box whose text is empty is skipped, so clearing it does not
            // clear the stored value.
            if (_appInfo == null) return;
            _org = utMeathod.GetOrg(_appInfo.AppUID);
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
            _org.OrgDesc = teDWJJ.Text;
        }

        /// <summary>
        /// 加载统计信息
        /// </summary>
        private void LoadTJData()
        {
            // Fills the staff and equipment count grid through ConvertInt2Str, so null or
            // non-positive counts show as blank. Values are only read here and never written back
            // from these text blocks.
            if (_appInfo == null) return;
            _org = utMeathod.GetOrg(_appInfo.AppUID);
            tbGCDZGJ.Text = ConvertInt2Str(_org.gcdzgj);
            tbGCDZZJ.Text = ConvertInt2Str(_org.gcdzzj);
            tbGCDZCJ.Text = ConvertInt2Str(_org.gcdzcj);
            tbGCDZHJ.Text = ConvertInt2Str(_org.gcdzzongj);
            tbSWDZGJ.Text = ConvertInt2Str(_org.swdzgj);
            tbSWDZZJ.Text = ConvertInt2Str(_org.swdzzj);
            tbSWDZCJ.Text = ConvertInt2Str(_org.swdzcj);
            tbSWDZHJ.Text = ConvertInt2Str(_org.swdzzongj);
            tbHJDZGJ.Text = ConvertInt2Str(_org.hjdzgj);
            tbHJDZZJ.Text = ConvertInt2Str(_org.hjdzzj);
            tbHJDZCJ.Text = ConvertInt2Str(_org.hjdzcj);
            tbHJDZHJ.Text = ConvertInt2Str(_org.hjdzzongj);
            tbYTGCGJ.Text = ConvertInt2Str(_org.ytgcgj);
            tbYTGCZJ.Text = ConvertInt2Str(_org.ytgczj);
            tbYTGCCJ.Text = ConvertInt2Str(_org.ytgccj);
            tbYTGCHJ.Text = ConvertInt2Str(_org.ytgczongj);
            tbJGSJGJ.Text = ConvertInt2Str(_org.jgsjgj);
            tbJGSJZJ.Text = ConvertInt2Str(_org.jgsjzj);
            tbJGSJCJ.Text = ConvertInt2Str(_org.jgsjcj);
            tbJGSJHJ.Text = ConvertInt2Str(_org.jgsjzongj);
            tbGCCLGJ.Text = ConvertInt2Str(_org.gcclgj);
            tbGCCLZJ.Text = ConvertInt2Str(_org.gcclzj);
            tbGCCLCJ.Text = ConvertInt2Str(_org.gcclcj);
            tbGCCLHJ.Text = ConvertInt2Str(_org.gcclzongj);
            tbGCYSGJ.Text = ConvertInt2Str(_org.gcysgj);
            tbGCYSZJ.Text = ConvertInt2Str(_org.gcyszj);
            tbGCYSCJ.Text = ConvertInt2Str(_org.gcyscj);
            tbGCYSHJ.Text = ConvertInt2Str(_org.gcyszongj);
            tbQTXGGJ.Text = ConvertInt2Str(_org.qtxggj);
            tbQTXGZJ.Text = ConvertInt2Str(_org.qtxgzj);
            tbQTXGCJ.Text = ConvertInt2Str(_org.qtxgcj);
            tbQTXGHJ.Text = ConvertInt2Str(_org.qtxgzongj);
            tbZJGJ.Text = ConvertInt2Str(_org.jsryhjgj);
            tbZJZJ.Text = ConvertInt2Str(_org.jsryhjzj);
            tbZJCJ.Text = ConvertInt2Str(_org.jsryhjcj);
            tbZJHJ.Text = ConvertInt2Str(_org.jsryhjzongji);
            tbFJSRYHJ.Text = ConvertInt2Str(_org.fjsryhjzongji);
            //	“证后5年保持人数”列只有在"初次申请"的情况下才显示。其他情况下都不显示。
            //		对表中数据进行判断：如果“初次申请”就有值，就显示，否则（所有单位）不显示。
            //当单位的“执业资格条件”为“初次申请”时，“证后5年保持人数”的对应列显示，且有数据
            if (_appInfo.authtype == "1")
            {
                // The five-year columns are filled only for authtype "1". For every other authtype
                // they are blanked, even if the record holds values.
                tbPG5GJ.Text = ConvertInt2Str(_org.y5gj);
                tbPG5ZJ.Text = ConvertInt2Str(_org.y5zj);
                tbPG5CJ.Text = ConvertInt2Str(_org.y5cj);
                tbPG5HJ.Text = ConvertInt2Str(_org.y5zongj);
            }
            else
            {
                tbPG5GJ.Text = "";
                tbPG5ZJ.Text = "";
                tbPG5CJ.Text = "";
                tbPG5HJ.Text = "";
            }

            tbYWDCSB.Text = ConvertInt2Str(_org.ywdcsb);
            tbJCCSSB.Text = ConvertInt2Str(_org.jccssb);
            tbJSJZT.Text = ConvertInt2Str(_org.jsjjztsb);
            tbCLDWSB.Text = ConvertInt2Str(_org.cldwsb);
            tbWTZTSB.Text = ConvertInt2Str(_org.wtztsb);
            tbZLJCSB.Text = ConvertInt2Str(_org.zljcsb);
            tbHNTJBSB.Text = ConvertInt2Str(_org.hntjbsb);
            tbGJZZSB.Text = ConvertInt2Str(_org.gjzzsb);
            tbDZSB.Text = ConvertInt2Str(_org.dzsb);
            tbSJRJ.Text = ConvertInt2Str(_org.sjsb);
            tbQT.Text = ConvertInt2Str(_org.qtsb);
            tbGZCC.Text = ConvertInt2Str(_org.gzccsb);
        }
        /// <summary>
        /// 整数类型转换为字串
        /// </summary>
        /// <param name="iValue"></param>
        /// <returns></returns>
        private string ConvertInt2Str(int? iValue)
        {
            // null, zero and negatives all give an empty string: 12 gives "12", 0 gives "" and -3
            // gives "".
            if (iValue == null) return "";
            if (iValue > 0)
            {
                return iValue.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 加载质量体系、生产管理
        /// </summary>
        private void LoadZLTXData()
        {
            // Unlike the other loaders, this one keeps the current _org and fetches only when none
            // is held. The old certificate number is read from _appInfo, not from the
            // organization.
            if (_appInfo == null) return;
            if (_org == null)
            {
                _org = utMeathod.GetOrg(_appInfo.AppUID);
            }
            teFZJG.Text = _org.zlfzjg;
            teGLZD.Text = _org.zlglzd;
            teZLGLTXRZ.Text = _org.zlgltxrz;
            teQT.Text = _org.zlqt;
            teAQGLZD.Text = _org.aqglzd;
            teYZZZH.Text = _appInfo.COldCertNO;
            teZSQDQK.Text = _org.zzzsqdqk;
            teAQSCQK.Text = _org.aqscqk;
            teSGZMQK.Text = _org.sgdwzmqk;
        }
        /// <summary>
        /// Writes onto whatever _org and _appInfo currently hold, without fetching again, so both
        /// must be non-null. Nothing is saved here.
        /// </summary>
        private void UpdateZLTXData()
        {
            _org.zlfzjg = teFZJG.Text;
            _org.zlglzd = teGLZD.Text;
            _org.zlgltxrz = teZLGLTXRZ.Text;
            _org.zlqt = teQT.Text;
            _org.aqglzd = teAQGLZD.Text;
            _appInfo.COldCertNO = teYZZZH.Text;
            _org.zzzsqdqk = teZSQDQK.Text;
            _org.aqscqk = teAQSCQK.Text;
            _org.sgdwzmqk = teSGZMQK.Text;
        }

        #endregion

        /// <summary>
        /// Fires before the switch. When the approval tab is being left, that child saves and its
        /// AppInfo becomes this control's record. No old item exists on the first selection, so
        /// nothing is done then.
        /// </summary>
        private void dxTabControl1_SelectionChanging(object sender, TabControlSelectionChangingEventArgs e)
        {
            if (e.OldSelectedItem == null) return;

            DXTabItem tabItem = e.OldSelectedItem as DXTabItem;
            if (tabItem.Name == tabItemXZSPS.Name)
            {
                ucXZSP1.Save();
                _appInfo = ucXZSP1.AppInfo;
            }
        }

        /// <summary>
        /// Entering the application tab reloads the counts, which also fetches _org again. Entering
        /// the approval tab first saves the basic-info editors, then hands the record to ucXZSP1 so
        /// it starts from current data.
        /// </summary>
        private void dxTabControl1_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            DXTabItem tabItem = e.NewSelectedItem as DXTabItem;
            if (tabItem.Name == tabItemSQS.Name)
            {
                #region 更新基本信息和统计数据选项卡
                LoadTJData();
                #endregion
            }
            else if (tabItem.Name == tabItemXZSPS.Name)
            {
                UpdateDWJJData();
                _bOrg.Update(_org);
                ucXZSP1.AppInfo = _appInfo;
            }
        }

        /// <summary>
        /// Works in two phases: save the tab being left, then load the tab being entered. Leaving
        /// the first tab adopts ucSY1's application and organization objects as the shared ones and
        /// updates both. Leaving the basic-info or quality tab copies that tab's editors into _org
        /// and updates it. Leaving the attachment tab saves the attachments.
        /// </summary>
        private void tabCtrlForms_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            DXTabItem oValue = e.OldSelectedItem as DXTabItem;
            if (oValue != null)
            {
                if (oValue.Name == tabItemShouYe.Name)
                {
                    _appInfo = ucSY1.AppInfo;
                    _org = ucSY1.OrgInfo;

                    _bAppInfo.Update(_appInfo);
                    _bOrg.Update(_org);

                    //保存切换事项信息
                }
                else if (oValue.Name == tabItemFirst.Name)
                {
                    UpdateDWJJData();
                    _bOrg.Update(_org);
                }

                else if (oValue.Name == tabItemFour.Name)
                {
                    UpdateZLTXData();
                    _bOrg.Update(_org);
                }
                else if (oValue.Name == tabItemFJ.Name)
                {
                    ucFJDW.Save();
                }
            }

            // Entering the basic-info tab reloads it from a fresh fetch. Entering the counts tab
            // reloads the counts.
            DXTabItem value = e.NewSelectedItem as DXTabItem;
            if (value.Name == tabItemShouYe.Name)
            {
            }
            else if (value.Name == tabItemFirst.Name)
            {
                LoadDWJBData();
                teDWMC.Text = _org.OrgName;
            }
            else if (value.Name == tabItemSecond.Name)
            {
                LoadTJData();
            }
            else if (value.Name == tabItemThird.Name)
            {
            }
            else if (value.Name == tabItemFour.Name)
            {
                // Only the certificate number is refreshed. _appInfo may have been replaced by
                // ucSY1.AppInfo when the first tab was left.
                teYZZZH.Text = _appInfo.COldCertNO;
            }
            else if (value.Name == tabItemFJ.Name)
            {

            }
            // Both flags are cleared after every switch because the tab just left has been saved.
            // IsEditChange can still turn true again from the child controls.
            _isInitData = false;
            _isEditChange = false;

        }

        /// <summary>
        /// Returns false at the first failed step, after selecting the tab or focusing the field
        /// involved. Nothing is written to the database until ucSY1.Save and all checks pass. If
        /// the attachment or approval save fails, the organization and application updates have
        /// already been made.
        /// </summary>
        public bool Save()
        {
            bool isSuccess = ucSY1.Save();
            if (!isSuccess) return false;

            // Each check takes editors keyed by a field label. A failure here selects the
            // basic-info tab so the field can be found.
            isSuccess = utMeathod.TextEditLengthCheck(new Dictionary<string, TextEdit>()
            { {"法定代表人",teFDDBR},
              {"法定代表人职务",teFRZW},
              {"技术负责人",teJSFZR},
              {"技术负责人职务",teJSZW},
              {"地址",teDWDZ},
              {"邮编",teDWYB},
              {"电话",teDWDH},
              {"传真",teDWCZ},
              {"E-mail",teDWYX},
              {"组织机构代码",teZZJGDM},
              {"联系人",teLXR},
              {"联系人电话",teLXRDH},
              {"手机",teLXRSJ},
              {"单位简介",teDWJJ}});
            if (!isSuccess)
            {
                tabCtrlForms.SelectedItem = tabItemFirst;
                return false;
            }

            // Both groups below hold editors on the quality tab, so either failure selects
            // tabItemFour.
            isSuccess = utMeathod.TextEditLengthCheck(new Dictionary<string, TextEdit>()
            { 
              {"发证机关",teFZJG},
              {"质量管理体系管理制度",teGLZD},
              {"质量管理体系认证情况",teZLGLTXRZ},
              {"安全生产管理体系管理制度",teAQGLZD}});
            if (!isSuccess)
            {
                tabCtrlForms.SelectedItem = tabItemFour;
                return false;
            }

            isSuccess = utMeathod.TextEditLengthCheck(new Dictionary<string, TextEdit>()
            { 

              {"其他",teQT},
              {"资质证书取得情况",teZSQDQK},
              {"安全生产情况",teAQSCQK},
              {"施工（监理）单位无监理（施工）证明情况",teSGZMQK}});
            if (!isSuccess)
            {
                tabCtrlForms.SelectedItem = tabItemFour;
                return false;
            }


            // Format checks run one by one, and only the first failure is reported. A bad unit
            // phone and a bad e-mail together show only the phone message.
            if (!utCheck.IsValidPhone(teDWDH.Text))
            {
                utMessageBox.ShowError("单位电话格式输入不正确！");
                teDWDH.Focus();
                return false;
            }
            if (!utCheck.IsValidPhone(teLXRDH.Text))
            {
                utMessageBox.ShowError("联系人电话格式输入不正确！");
                teLXRDH.Focus();
                return false;
            }
            if (!utCheck.IsValidEmail(teDWYX.Text))
            {
                utMessageBox.ShowError("单位邮箱格式输入不正确！");
                teDWYX.Focus();
                return false;
            }
            if (!utCheck.IsPostCode(teDWYB.Text))
            {
                utMessageBox.ShowError("邮编格式输入不正确！");
                teDWYB.Focus();
                return false;
            }
            if (!utCheck.IsValidMobile(teLXRSJ.Text))
            {
                utMessageBox.ShowError("手机号格式输入不正确！");
                teLXRSJ.Focus();
                return false;
            }
            // ucSY1's application object becomes the shared record and is saved. The organization
            // is then fetched again inside UpdateDWJJData, the quality fields are added to it, and
            // it is saved once.
            _appInfo = ucSY1.AppInfo;
            _bAppInfo.Update(ucSY1.AppInfo);
            UpdateDWJJData();
            UpdateZLTXData();
            _bOrg.Update(_org);
            isSuccess = ucFJDW.Save();
            if (!isSuccess) return isSuccess;

            isSuccess = ucXZSP1.Save();
            if (!isSuccess) return isSuccess;

            // Cleared only after every part has saved.
            _isEditChange = false;
            return true;

        }

        /// <summary>
        /// Ignored while AppInfo is loading. Otherwise it marks the control as edited and shows the
        /// sender's current character count; text "abc" shows "3".
        /// </summary>
        private void TextEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (_isInit) return;
            _isEditChange = true;
            TextEdit textEdit = sender as TextEdit;
            if (textEdit != null)
            {
                tbWordNumber.Text = textEdit.Text.Length.ToString();
            }
        }

        private void TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            // The count panel is shown only while a text editor has focus.
            spWordNum.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void TextEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            // The count is filled on focus so it is already correct before the first keystroke.
            spWordNum.Visibility = System.Windows.Visibility.Visible;
            TextEdit textEdit = sender as TextEdit;
            if (textEdit != null)
            {
                tbWordNumber.Text = textEdit.Text.Length.ToString();
            }
        }
    }
}
