/*
 * Main ribbon window of a desktop application that keeps application records in a local Access
 * file and lets the user create, edit, check, print, export, back up, restore and import them. On
 * load it prepares the working database file, then fills a navigation bar whose items carry
 * application records in their Tag; selecting an item builds an editor form chosen by AppType, and
 * that form becomes the target of save, check and print. The DbHelperOleDb connection is one
 * shared setting, so restore and import point it at another file for reads and must set it back to
 * AppVar.DBConnectString on every way out. The ItemSelected handler is detached whenever the tree
 * is changed from code, and SaveTip runs before most actions so unsaved edits are offered for
 * saving first.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.NavBar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms;
using talreRel.Tools;
using ixtaLix.Windows;
using jaltaRel.DBUtility;
using telleTo;
using jaltaRel.Model;
using ixtaLix.FReport;
using ixtaLix.Utils;
using ixtaLix.UserCtrls;
using talreRel.AppMain;
using talreRel.Wins;
using talreRel.Utils;

namespace talreRel
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : DevExpress.Xpf.Ribbon.DXRibbonWindow
    {
        /// <summary>
        /// Data-access objects shared by all handlers. The restore and import handlers switch
        /// DbHelperOleDb's connection before calling them, so which database file they read or
        /// write follows whatever connection was set last.
        /// </summary>
        private jaltaRel.BLL.APP_APPINFOR _bAppInfo = new jaltaRel.BLL.APP_APPINFOR();
        private jaltaRel.BLL.BAS_ORG _bOrg = new jaltaRel.BLL.BAS_ORG();
        private jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        private jaltaRel.BLL.MGR_GLBPARA _bGlbPara = new jaltaRel.BLL.MGR_GLBPARA();
        private jaltaRel.BLL.ADP_CANTON _bCanton = new jaltaRel.BLL.ADP_CANTON();

        //当前窗体
        private ixtaLix.Interfaces.ISQS _curSQS = null;
        //是否保存
        private bool _isSave = false;
        //当前申请
        private APP_APPINFOR _AppInfo = null;
        //数据检查窗体
        private ixtaLix.Windows.DataCheckWindow _chkWin = null;

        private bool _isInitData = false;

        /// <summary>
        /// Application base directory, filled by ConnectDB. It is passed to the editor forms and
        /// the print helper, and the export uses it to locate the empty template database.
        /// </summary>
        string _curPath = "";

        /// <summary>
        /// Last navigation item that opened a form; cleared when a selection carries no record.
        /// </summary>
        NavBarItem _oldSelItem = null;

        public MainWindow()
        {
            InitializeComponent();

            // Removes the selection handler if present so that no form is opened before the
            // database is connected and the tree is filled; MainWindow_Loaded adds it back in its
            // finally block.
            ebView1.ItemSelected -= ebView1_ItemSelected;

            this.Loaded += MainWindow_Loaded;

            // Turns off FastReport's progress display for report operations started from this
            // window.
            new FastReport.EnvironmentSettings().ReportSettings.ShowProgress = false;
        }




        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Publishes the wait overlay grid and its title and description text blocks through
            // AppVar so code outside this window can reach them.
            AppVar.LoadWait = this.gridLoad;
            AppVar.LoadWaitTitle = this.tbTitle;
            AppVar.LoadWaitDesc = this.tbDesc;

            // The handler stays detached while InitAppInfos makes items visible, and the finally
            // block reattaches it whether loading succeeded, failed to connect or threw.
            ebView1.ItemSelected -= ebView1_ItemSelected;
            try
            {
                // The navigation tree is only filled when the working database opened; on failure
                // the window stays empty with the background image.
                bool s = ConnectDB();
                if (!s)
                {
                    utMessageBox.ShowError("连接数据库失败！");
                    return;
                }

                InitAppInfos();
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                utMessageBox.ShowError("初始化失败！\n" + ex.Message);
            }
            finally
            {
                ebView1.ItemSelected += ebView1_ItemSelected;
            }
        }
        /// <summary>
        /// 初始化申请数据
        /// </summary>
        private void InitAppInfos()
        {
            // Only records with visibleflag = 1 are shown; hidden records stay in the database but
            // get no navigation item.
            List<jaltaRel.Model.APP_APPINFOR> appInfos = _bAppInfo.GetModelList("visibleflag = 1");

            if (appInfos == null || appInfos.Count == 0) return;

            // Item names are built by appending to the group name: for a group named G, authgrade
            // "1" and AppType "2", the grade item is "G_1" and the type item below it is "G_1_2".
            // tlNavBar.GetNavBarItem looks the item up by that name in the group.
            NavBarGroup grpTemp = null;
            string ibNameGrade = "";
            NavBarItem itemGrade = null;

            string ibNameType = "";
            NavBarItem itemType = null;

            foreach (jaltaRel.Model.APP_APPINFOR appInfo in appInfos)
            {
                // Every visible record's authtype must match some group's Tag; if none matches,
                // GetZZLXGroup returns null, reading its Name throws, and MainWindow_Loaded
                // reports the exception as an initialization failure.
                grpTemp = GetZZLXGroup(appInfo.authtype);
                ibNameGrade = grpTemp.Name + "_" + appInfo.authgrade;
                itemGrade = tlNavBar.GetNavBarItem(grpTemp, ibNameGrade);
                itemGrade.IsVisible = true;

                ibNameType = itemGrade.Name + "_" + appInfo.AppType;
                itemType = tlNavBar.GetNavBarItem(grpTemp, ibNameType);
                itemType.IsVisible = true;
                // The type item keeps the record itself in Tag; ebView1_ItemSelected reads it back
                // from there. When two visible records produce the same item name, the later one
                // in the list ends up in Tag.
                itemType.Tag = appInfo;
            }
        }

        /// <summary>
        /// 连接数据库
        /// </summary>
        private bool ConnectDB()
        {
            // BaseDirectory ends in a directory separator, so plain concatenation gives a full
            // file path.
            string appPath = AppDomain.CurrentDomain.BaseDirectory;

            _curPath = appPath;

            string dbPath = appPath + @"DBModel-db.mdb";

            bool isNewDB = false;

            string curVer = "";

            try
            {
                // First run: no working file exists yet, so the empty template DBModel.mdb is
                // copied to DBModel-db.mdb and the IsNew setting is written as False in the
                // executable's configuration file.
                if (!File.Exists(dbPath))
                {
                    string dbSrcPath = appPath + @"DBModel.mdb";

                    File.Copy(dbSrcPath, dbPath);


                    Configuration ac = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    ac.AppSettings.Settings["IsNew"].Value = "False";
                    ac.Save(ConfigurationSaveMode.Modified);
                    // RefreshSection makes later ConfigurationManager.AppSettings reads see the
                    // value just saved instead of the cached one.
                    ConfigurationManager.RefreshSection("appSettings");
                }
                else
                {
                    string isNew = ConfigurationManager.AppSettings["IsNew"];

                    // When a working file already exists and IsNew is "True" (case ignored), the
                    // current file is first copied to DBModel plus a yyyyMMdd date suffix,
                    // overwriting a backup made the same day, and the flag is reset so this
                    // happens once.
                    if (isNew.Equals("True", StringComparison.OrdinalIgnoreCase))
                    {
                        string nowFormatted = DateTime.Now.ToString("yyyyMMdd");
                        string strBackDBFile = appPath + @"DBModel" + nowFormatted + ".mdb";
                        File.Copy(dbPath, strBackDBFile, true);


                        Configuration ac = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                        ac.AppSettings.Settings["IsNew"].Value = "False";
                        ac.Save(ConfigurationSaveMode.Modified);
                        ConfigurationManager.RefreshSection("appSettings");

                        isNewDB = true;
                    }
                }

                // AppVar.DBConnectString holds the file path of the working database, not a
                // provider string; backup copies that path as a file and every temporary
                // connection switch returns to it.
                AppVar.DBConnectString = dbPath;
                DbHelperOleDb.SetConStr(dbPath);
                bool isConn = DbHelperOleDb.TestConnect();
                if (isConn)
                {
                    // The schema upgrade only runs against a database that answered the connection
                    // test; curVer is filled by reference and not used afterwards.
                    tlDBUpgrade.UpgradeDB(ref curVer);
                }

                return isConn;
            }
            catch (Exception ex)
            {
                // Any file or configuration exception is logged and turned into a false result,
                // which MainWindow_Loaded reports as a connection failure.
                WorkLog.Trace(ex);
            }

            return false;
        }

        private void Gallery_ItemClick(object sender, DevExpress.Xpf.Bars.GalleryItemEventArgs e)
        {
            // The gallery caption with all spaces removed is used as the theme name, so a caption
            // "A B" selects theme "AB".
            string themeName = (string)e.Item.Caption;
            themeName = themeName.Replace(" ", string.Empty);
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(this, themeName);
        }
        /// <summary>
        /// Enables or disables the record-bound ribbon buttons as one set; it is cleared when no
        /// record is selected and set when a form is opened.
        /// </summary>
        private void SetBBIEnabled(bool isEnabled)
        {
            this.bbiSave.IsEnabled = isEnabled;
            this.bbiPrint.IsEnabled = isEnabled;
            this.bbiCheck.IsEnabled = isEnabled;
            this.bbiExport.IsEnabled = isEnabled;
            this.bbiDel.IsEnabled = isEnabled;
            this.bbiExportSMJ.IsEnabled = isEnabled;
        }
        private void ebView1_ItemSelected(object sender, NavBarItemSelectedEventArgs e)
        {

            if (_curSQS != null && !_isSave)
            {
                _isSave = false;
            }

            // A selection without a record (a group-level or grade item, or a cleared selection)
            // tears down the current form, drops _curSQS so SaveTip has nothing to ask about, and
            // shows the background image again.
            if (e.Item == null || e.Item.Tag == null)
            {
                SetBBIEnabled(false);
                _curSQS = null;
                _oldSelItem = null;
                frmGrid.Children.Clear();
                this.imgBackground.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.imgBackground.Visibility = System.Windows.Visibility.Hidden;
                jaltaRel.Model.APP_APPINFOR appInfo = e.Item.Tag as jaltaRel.Model.APP_APPINFOR;

                // The Tag copy can be stale after saves or imports, so the record is read again by
                // AppUID. _AppInfo is assigned before the null check, so a record deleted
                // meanwhile leaves _AppInfo null and the other handlers then stop at their own
                // null checks.
                appInfo = _bAppInfo.GetModel(appInfo.AppUID);

                this._AppInfo = appInfo;

                if (appInfo == null) return;
                _oldSelItem = e.Item;
                // The group header text is passed to the form as the description of the
                // application kind.
                string groupHeader = e.Group.Header.ToString();

                ixtaLix.Interfaces.ISQS iForm = null;
                // AppType picks the editor: "1" and "3" both use ucNewContinueForm and also
                // receive CurPath, "2" uses ucBianGengForm, "4" ucBuZhengForm and "5"
                // ucZhuXiaoForm. Any other value leaves frmGrid and _curSQS as they were but still
                // enables the buttons below.
                if (appInfo.AppType == "1")
                {
                    utLoadWait.CreateWaitForm("正在加载数据……");
                    try
                    {
                        ucNewContinueForm ucNC = this.GetXinSheForm();
                        iForm = ucNC;

                        // _curSQS is set before the form is placed in frmGrid, so save, check and
                        // print act on the form the user now sees.
                        _curSQS = iForm;
                        ucNC.AppInfo = appInfo;
                        ucNC.AppInfoDes = groupHeader;
                        ucNC.CurPath = _curPath;
                        frmGrid.Children.Clear();
                        frmGrid.Children.Add(ucNC as System.Windows.Controls.UserControl);
                    }
                    finally
                    {
                        utLoadWait.CloseWaitForm();
                    }
                }
                else if (appInfo.AppType == "2")
                {
                    utLoadWait.CreateWaitForm("正在加载数据……");

                    frmGrid.Children.Clear();

                    ucBianGengForm ucBG = this.GetBianGengForm(appInfo);
                    iForm = ucBG;
                    _curSQS = iForm;
                    ucBG.AppInfo = appInfo;
                    ucBG.AppInfoDes = groupHeader;

                    frmGrid.Children.Add(ucBG as System.Windows.Controls.UserControl);

                    utLoadWait.CloseWaitForm();
                }
                else if (appInfo.AppType == "3")
                {
                    utLoadWait.CreateWaitForm("正在加载数据……");
                    try
                    {
                        ucNewContinueForm ucNC = this.GetXinSheForm();
                        iForm = ucNC;

                        _curSQS = iForm;
                        ucNC.AppInfo = appInfo;
                        ucNC.AppInfoDes = groupHeader;
                        ucNC.CurPath = _curPath;
                        frmGrid.Children.Clear();
                        frmGrid.Children.Add(ucNC as System.Windows.Controls.UserControl);
                    }
                    finally
                    {
                        utLoadWait.CloseWaitForm();
                    }
                }
                else if (appInfo.AppType == "4")
                {
                    utLoadWait.CreateWaitForm("正在加载数据……");

                    frmGrid.Children.Clear();

                    ucBuZhengForm ucBZ = new ucBuZhengForm();
                    iForm = ucBZ;
                    _curSQS = iForm;
                    ucBZ.AppInfo = appInfo;
                    ucBZ.AppInfoDes = groupHeader;

                    frmGrid.Children.Add(ucBZ as System.Windows.Controls.UserControl);

                    utLoadWait.CloseWaitForm();
                }
                else if (appInfo.AppType == "5")
                {
                    utLoadWait.CreateWaitForm("正在加载数据……");

                    frmGrid.Children.Clear();

                    ucZhuXiaoForm ucZX = new ucZhuXiaoForm();
                    iForm = ucZX;
                    _curSQS = iForm;
                    ucZX.AppInfo = appInfo;
                    ucZX.AppInfoDes = groupHeader;

                    frmGrid.Children.Add(ucZX as System.Windows.Controls.UserControl);

                    utLoadWait.CloseWaitForm();
                }

                this.imgBackground.Visibility = System.Windows.Visibility.Hidden;
                SetBBIEnabled(true);

            }
        }

        /// <summary>
        /// Creates a new application record from the winNew dialog. authType presets the dialog
        /// unless it is NULL, and nbg is the target group, or null to find it from the chosen
        /// authtype.
        /// </summary>
        private void CreateNewAppItem(AppEnum.AuthTypeEnum authType,NavBarGroup nbg)
        {
            // SaveTip runs first because the new record replaces the open form; if the user asks
            // to save and saving fails, creation is abandoned.
            bool isSave = SaveTip();

            if (!isSave) return;

            // The handler is detached because the item is selected from code below and then the
            // handler is called directly once; the finally block reattaches it.
            ebView1.ItemSelected -= ebView1_ItemSelected;

            try
            {
                talreRel.Wins.winNew newWin = new talreRel.Wins.winNew();

                if (authType != AppEnum.AuthTypeEnum.NULL)
                {
                    newWin.AuthType = authType;
                }

                if (newWin.ShowDialog() == true)
                {
                    // tlDataOpration.IsSameYearApp decides whether an equivalent application
                    // already exists; if so nothing is written and the user is told to use the
                    // existing one.
                    if (tlDataOpration.IsSameYearApp(newWin.AppInfo))
                    {
                        utMessageBox.ShowWarning(String.Format("已存在[{0}]申请，无需进行新建！", newWin.SQWholeDes));
                        return;
                    }

                    if (nbg == null)
                    {
                        nbg = GetZZLXGroup(newWin.AppInfo.authtype);
                    }

                    string ibNameGrade = nbg.Name + "_" + newWin.AppInfo.authgrade;
                    NavBarItem itemGrade = tlNavBar.GetNavBarItem(nbg, ibNameGrade);
                    itemGrade.IsVisible = true;

                    string ibNameType = itemGrade.Name + "_" + newWin.AppInfo.AppType;
                    NavBarItem itemType = tlNavBar.GetNavBarItem(nbg, ibNameType);
                    itemType.IsVisible = true;

                    // A record already held by the target item is remembered so it can be hidden
                    // once the new record has been stored.
                    APP_APPINFOR curAppInfo = null;
                    if(itemType.Tag != null )
                    {
                        curAppInfo = itemType.Tag as APP_APPINFOR;
                    }
                    // The item's Tag and the new record are the same object, so the AppUID and
                    // AppDate set next are also seen through the Tag.
                    itemType.Tag = newWin.AppInfo;

                    newWin.AppInfo.AppUID = Guid.NewGuid().ToString();
                    newWin.AppInfo.AppDate = DateTime.Now;
                    try
                    {
                        utLoadWait.CreateWaitForm("正在读取继承信息……");
                        // Inherited organisation data is merged into the new record before it is
                        // inserted; the wait overlay closes even if this throws, and the outer
                        // catch then reports the failure.
                        tlDataOpration.InheritHisOrgInfo(newWin.AppInfo);
                    }
                    finally
                    {
                        utLoadWait.CloseWaitForm();
                    }

                    bool isAdd = _bAppInfo.Add(newWin.AppInfo);
                    if (!isAdd)
                    {
                        utMessageBox.ShowError(string.Format("新建{0}申请失败！",nbg.Header.ToString()));
                        return;
                    }

                    // The previous record is only hidden after the insert succeeded, so a failed
                    // insert leaves the old record visible.
                    if (curAppInfo != null)
                    {
                        curAppInfo.visibleflag = 0;
                        _bAppInfo.Update(curAppInfo);
                    }

                    // Every application needs a BAS_ORG row keyed by its AppUID; an empty one with
                    // a new OrgUID is created when none exists yet.
                    if (!_bOrg.ExistsByAppUID(newWin.AppInfo.AppUID))
                    {
                        jaltaRel.Model.BAS_ORG orgModel = new jaltaRel.Model.BAS_ORG();
                        orgModel.AppUID = newWin.AppInfo.AppUID;
                        orgModel.OrgUID = Guid.NewGuid().ToString();
                        _bOrg.Add(orgModel);
                    }

                    ebView1.SelectItem(itemType);

                    // SelectItem does not open the form while the handler is detached, so the
                    // handler is invoked here with event args built from the group and item.
                    this.ebView1_ItemSelected(null, new NavBarItemSelectedEventArgs(nbg, itemType));

                    bbiSave.IsEnabled = true;
                    bbiPrint.IsEnabled = true;
                    bbiCheck.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                utMessageBox.ShowError("新建失败！\n" + ex.Message);
            }
            finally
            {
                ebView1.ItemSelected += ebView1_ItemSelected;
            }
        }

        /// <summary>
        /// Linear search over the navigation groups comparing each group's Tag text ordinally with
        /// zzlx; returns null when no group matches. Every group must have a non-null Tag or
        /// ToString throws.
        /// </summary>
        private NavBarGroup GetZZLXGroup(string zzlx)
        {
            foreach (NavBarGroup temp in nbCtr1.Groups)
            {
                if (temp.Tag.ToString().Equals(zzlx))
                {
                    return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// The five group-specific "new" items each preset their own AuthTypeEnum and group; bbiNew
        /// passes NULL and no group so both are taken from the dialog.
        /// </summary>
        private void nbiPGNew_Click(object sender, EventArgs e)
        {
            CreateNewAppItem(AppEnum.AuthTypeEnum.PINGGU,navBarGroupPG);
        }

        private void nbiJLNew_Click(object sender, EventArgs e)
        {
            CreateNewAppItem(AppEnum.AuthTypeEnum.JIANLI,this.navBarGroupJL);
        }
        private void nbiKCNew_Click(object sender, EventArgs e)
        {
            CreateNewAppItem(AppEnum.AuthTypeEnum.KANCHA, navBarGroupKC);
        }
        private void nbiSJNew_Click(object sender, EventArgs e)
        {
            CreateNewAppItem(AppEnum.AuthTypeEnum.SHEJI, navBarGroupSJ);
        }
        private void nbiSGNew_Click(object sender, EventArgs e)
        {
            CreateNewAppItem(AppEnum.AuthTypeEnum.SHIGONG, navBarGroupSG);
        }

        private void bbiNew_ItemClick(object sender, ItemClickEventArgs e)
        {
            CreateNewAppItem(AppEnum.AuthTypeEnum.NULL, null);
        }

        private ucNewContinueForm GetXinSheForm()
        {
            ucNewContinueForm ucNC = new ucNewContinueForm();
            return ucNC;
        }

        /// <summary>
        /// appInfo is not used when building the form; the caller sets AppInfo afterwards.
        /// </summary>
        private ucBianGengForm GetBianGengForm(jaltaRel.Model.APP_APPINFOR appInfo)
        {
            ucBianGengForm ucBG = new ucBianGengForm();
            return ucBG;
        }

        private void bbiSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_curSQS == null) return;
                // The form saves its own data; on success the record is re-read so _AppInfo
                // reflects stored values. A false result shows no message.
                bool isSave = _curSQS.Save();
                if (isSave)
                {
                    _isSave = true;
                    _AppInfo = _bAppInfo.GetModel(_AppInfo.AppUID);
                    utMessageBox.ShowTip("保存成功！");
                }
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                utMessageBox.ShowError("保存失败！");
            }
        }

        private void bbiDel_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (this._AppInfo == null) return;

                // Deletion needs both a record and a selected navigation item, whose group header
                // and caption form the confirmation text.
                NavBarItem nbItem = this.nbCtr1.SelectedItem as NavBarItem;
                if (nbItem == null) return;

                NavBarGroup nbgroup = nbItem.Group;
                // The grade's display name comes from the dictionary lookup keyed "3" applied to
                // authgrade.
                string grade = this._bDic.GetChildName("3", this._AppInfo.authgrade);

                MessageBoxResult mResult = utMessageBox.ShowYesNo(string.Format("是否删除【{0}-{1}资质申请-{2}】",
                                        nbgroup.Header.ToString(), grade, nbItem.Content.ToString().Trim()));
                if (mResult == MessageBoxResult.No) return;


                utLoadWait.CreateWaitForm("正在删除……");

                // tlDataOpration.DelAppData removes the application's data; on failure the overlay
                // is closed before the error is shown so the message is not hidden behind it.
                bool isDel = tlDataOpration.DelAppData(this._AppInfo);
                if (!isDel)
                {
                    utLoadWait.CloseWaitForm();
                    utMessageBox.ShowError("删除失败！");
                    return;
                }

                utLoadWait.SetDescription("正在重新加载列表……");

                // The list is rebuilt from the database so the deleted record's item disappears
                // and no form stays open for it.
                RefreshAppList();
                
                utLoadWait.CloseWaitForm();
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }
        }

        private void bbiCheck_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Only one check window exists at a time; a second click brings the open one to
                // the front instead of running the check again.
                if (_chkWin != null)
                {
                    _chkWin.Activate();
                    return;
                }

                if (this._AppInfo == null)
                {
                    utMessageBox.ShowWarning("请选择申请类型节点后进行数据检查！");
                    return;
                }

                // The user is offered saving before the check; if saving fails the check does not
                // run.
                bool isSave = SaveTip();

                if (!isSave)
                {
                    return;
                }

                utLoadWait.CreateWaitForm("初始化检查……");

                tlCheck ck = new tlCheck();
                List<jaltaRel.Model.ADP_CHECKRULE> checkInfos = ck.DoCheck(this._AppInfo);
                utLoadWait.CloseWaitForm();
                // Only an empty result list counts as passed; a null list or a list with findings
                // opens the check window.
                if (checkInfos != null && checkInfos.Count == 0)
                {
                    utMessageBox.ShowTip("检查通过！");
                }
                else
                {
                    _chkWin = new ixtaLix.Windows.DataCheckWindow(checkInfos);
                    // The Closed handler clears _chkWin so the next click runs a fresh check.
                    _chkWin.Closed += _chkWin_Closed;
                    _chkWin.Show();
                }
            }
            catch (Exception ex)
            {
                utLoadWait.CloseWaitForm();
                WorkLog.Trace(ex);
                utMessageBox.ShowError("检查出错！\n" + ex.Message);
            }
        }

        void _chkWin_Closed(object sender, EventArgs e)
        {
            _chkWin = null;
        }

        private void bbiPrint_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (this._AppInfo == null)
                {
                    utMessageBox.ShowWarning("请选择申请节点后进行打印！");
                    return;
                }

                bool isSave = SaveTip();

                if (!isSave)
                {
                    return;
                }

                ReportInfo rpInfo = null;
                // rpInfo is filled through out and may stay null. In that case the window opens
                // without a tab name.
                List<ReportGroup> rpGroups = utPrintReport.GetPrintReportInfo(this._AppInfo, out rpInfo,_curPath);

                // The tab name is made from the organisation name and the dictionary names of
                // authtype, authgrade and AppType, then "申请书" and a 14-digit yyyyMMddHHmmss
                // timestamp, e.g. "[Org]ABC申请书" followed by the time.
                if(rpInfo != null)
                {
                    BAS_ORG bOrg = utMeathod.GetOrg(this._AppInfo.AppUID);
                    string strApptype = this._bDic.GetChildName("2", this._AppInfo.authtype);
                    string strGrade = this._bDic.GetChildName("3", this._AppInfo.authgrade);
                    string strAppTypeSmall = this._bDic.GetChildName("14", this._AppInfo.AppType);

                    string strRpTabName = string.Format("[{0}]{1}{2}{3}申请书{4}", bOrg.OrgName, strApptype, strGrade, strAppTypeSmall,
                        DateTime.Now.ToString("yyyyMMddHHmmss"));

                    rpInfo.TabName = strRpTabName;
                }

                // The print window opens modally even when no report info was returned.
                new PrintWindow() { WholeReportInfo = rpInfo, ReportGroups = rpGroups }.ShowDialog();
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                utMessageBox.ShowError("打印失败！\n" + ex.Message);
            }
        }

        private void bbiEportSMLPdf_ItemClick(object sender, ItemClickEventArgs e)
        {

            if (_AppInfo == null)
            {
                utMessageBox.ShowWarning("请选择申请节点后进行导出！");
                return;
            }

            // The target file is chosen outside the try block; cancelling the dialog ends the
            // handler without touching the overlay.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "保存扫描件";
            saveFileDialog.Filter = "PDF文件(*.pdf)|*.pdf";
            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            try
            {
                utLoadWait.CreateWaitForm("正在导出扫描件……");

                string strError = "";
                // The export reports failure through its result and fills strError, which is shown
                // as is.
                bool isExp = tlDataOpration.ExportBinFile2PDF(_AppInfo, saveFileDialog.FileName, ref strError);
                utLoadWait.CloseWaitForm();
                if (isExp)
                {
                    utMessageBox.ShowTip("导出成功！文件位于：\n" + saveFileDialog.FileName);
                }
                else
                {
                    utMessageBox.ShowError(strError);
                }
            }
            catch (Exception ex)
            {
                utLoadWait.CloseWaitForm();
                WorkLog.Trace(ex);
                utMessageBox.ShowError("导出失败！");
            }
        }

        private void bbiExportSMJ_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_AppInfo == null)
            {
                utMessageBox.ShowWarning("请选择申请节点后进行导出！");
                return;
            }

            // Exports the stored binary files into a folder the user picks rather than into one
            // PDF.
            FolderBrowserDialog fDir = new FolderBrowserDialog();
            fDir.Description = "请选择导出扫描件的存储文件夹";
            if (fDir.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            try
            {
                utLoadWait.CreateWaitForm("正在导出扫描件……");

                string strError = "";
                bool isExp = tlDataOpration.ExportBinFile(_AppInfo, fDir.SelectedPath, ref strError);
                utLoadWait.CloseWaitForm();
                if (isExp)
                {
                    utMessageBox.ShowTip("导出成功！文件位于：\n" + fDir.SelectedPath);
                }
                else
                {
                    utMessageBox.ShowError(strError);
                }
            }
            catch (Exception ex)
            {
                utLoadWait.CloseWaitForm();
                WorkLog.Trace(ex);
                utMessageBox.ShowError("导出失败！");
            }
        }
        private void bbiExport_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (this._AppInfo == null)
                {
                    utMessageBox.ShowWarning("请选择申请类型节点后进行报盘生成！");
                    return;
                }

                bool isSave = SaveTip();
                if (!isSave)
                {
                    return;
                }

                // AppType "5" skips the confirmations. For other types, three OK/Cancel prompts
                // follow in order (name and officers, organisation code, administrative division),
                // and Cancel on any of them ends the export.
                if (_AppInfo.AppType != "5")
                {
                    BAS_ORG curOrg = ixtaLix.Utils.utMeathod.GetOrg(this._AppInfo.AppUID);
                    string canton = curOrg.canton_name;
                    // The org's canton_name is used as the key for the canton lookup; when nothing
                    // is found all three confirmations are skipped and the export goes on to the
                    // check.
                    ADP_CANTON cant = this._bCanton.GetModel(canton);
                    if (cant != null)
                    {
                        string strTip = string.Format("确认单位名称【{0}】、地址【{1}】、法定代表人【{2}】、技术负责人【{3}】是否与法定资格证明文件一致，不一致可能导致地灾资质证书无效！", curOrg.OrgName, curOrg.OrgAddress, curOrg.FarenName, curOrg.TechManager);
                        MessageBoxResult msgResult = utMessageBox.ShowOKCancel(strTip);
                        if (msgResult == MessageBoxResult.OK)
                        {
                            strTip = string.Format("确认组织机构代码【{0}】是否正确！", curOrg.orgcode);
                            msgResult = utMessageBox.ShowOKCancel(strTip);
                            if (msgResult == MessageBoxResult.OK)
                            {
                                strTip = string.Format("确认单位行政区划【{0}，{1}】是否正确！", cant.ctn_name, cant.ctn_code);
                                msgResult = utMessageBox.ShowOKCancel(strTip);
                                if (msgResult == MessageBoxResult.OK)
                                {
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                    

                // The data check is always run again here; a report file is only produced when it
                // finds nothing.
                utLoadWait.CreateWaitForm("初始化检查……");

                tlCheck ck = new tlCheck();
                List<jaltaRel.Model.ADP_CHECKRULE> checkInfos = ck.DoCheck(this._AppInfo);
                utLoadWait.CloseWaitForm();


                if (checkInfos != null && checkInfos.Count == 0)
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Title = "生成报盘文件";
                    saveFileDialog.Filter = "Access数据库文件(*.mdb)|*.mdb";
                    // The suggested file name comes from GetBPExpName, so each export gets a
                    // timestamped name.
                    saveFileDialog.FileName = GetBPExpName();
                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                       utLoadWait.CreateWaitForm("正在生成报盘……");
                       
                        // The empty template database is copied over the chosen file first,
                        // overwriting any existing one, and ExportBPData then fills that copy.
                        string dbEmptyFile = _curPath + @"\DBModel.mdb";

                        File.Copy(dbEmptyFile, saveFileDialog.FileName,true);
                        
                        isSave = tlDataOpration.ExportBPData(_AppInfo, saveFileDialog.FileName);

                        utLoadWait.CloseWaitForm();

                        if (isSave)
                        {
                            utMessageBox.ShowTip("生成成功，文件位于：\n" + saveFileDialog.FileName);
                        }
                        else
                        {
                            utMessageBox.ShowError("生成报盘失败！");
                        }
                    }
                }
                else
                {
                    // Findings open a separate check window that is not tracked in _chkWin, so
                    // repeated failed exports can open several.
                    ixtaLix.Windows.DataCheckWindow win = new ixtaLix.Windows.DataCheckWindow(checkInfos);
                    win.Show();
                }
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                utLoadWait.CloseWaitForm();
                utMessageBox.ShowError("检查出错！");
            }
            finally
            {
                // The overlay is closed again on every path, including after a cancelled save
                // dialog.
                utLoadWait.CloseWaitForm();
            }
        }
        /// <summary>
        /// 导出表名称定义
        /// </summary>
        /// <returns></returns>
        private string GetBPExpName()
        {
            // Builds "[org name]" plus the dictionary names of authtype, authgrade and AppType,
            // then "报盘" and a yyyyMMddHHmmss timestamp.
            BAS_ORG curOrg = ixtaLix.Utils.utMeathod.GetOrg(this._AppInfo.AppUID);
            string strApptype = this._bDic.GetChildName("2", this._AppInfo.authtype);
            string strGrade = this._bDic.GetChildName("3", this._AppInfo.authgrade);
            string strAppTypeSmall = this._bDic.GetChildName("14", this._AppInfo.AppType);

            string strTbName = string.Format("[{0}]{1}{2}{3}报盘{4}", curOrg.OrgName, strApptype, strGrade, strAppTypeSmall,
                DateTime.Now.ToString("yyyyMMddHHmmss"));

            return strTbName;
        }

        /// <summary>
        /// 数据库备份
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiDbBk_ItemClick(object sender, ItemClickEventArgs e)
        {
            bool isSave = SaveTip();
            if (!isSave)
            {
                return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "备份报盘数据库";
            saveFileDialog.Filter = "Access数据库(*.mdb)|*.mdb";
            saveFileDialog.FileName = "地质灾害资质数据库备份" + DateTime.Now.ToString("yyyyMMdd");
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Backup is a plain file copy of the working database to the chosen path,
                // overwriting it.
                File.Copy(AppVar.DBConnectString, saveFileDialog.FileName, true);
                utMessageBox.ShowTip("备份完毕！文件位于：\n" + saveFileDialog.FileName);
            }
        }
        /// <summary>
        /// 数据库还原
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiDbRec_ItemClick(object sender, ItemClickEventArgs e)
        {
            bool isSave = SaveTip();
            if (!isSave)
            {
                return;
            }
            DBReTipWindow reTipWin = new DBReTipWindow();
            bool? isShow = reTipWin.ShowDialog();
            // The tip dialog must not return false; true or null both continue.
            if (!isShow.GetValueOrDefault(true))
                return;

            string curVer = "";

            // Clear mode replaces the whole working file with the chosen one after two checks; Add
            // mode copies the chosen file's visible applications into the working file one by one.
            if (reTipWin.DBRecoveryTypeEnum == AppEnum.DBRecoveryTypeEnum.Clear)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Title = "报盘数据库还原";
                openFileDialog.Filter = "Access数据库(*.mdb)|*.mdb";
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // The shared connection is pointed at the chosen file so the parameter row
                        // is read from it; each exit below sets it back to the working file.
                        DbHelperOleDb.SetConStr(openFileDialog.FileName);
                        MGR_GLBPARA impGlbPara = utMeathod.GetGlbPara();
                        // A file whose parameter row has GlbParaUID "10000" is rejected here,
                        // while the import handler accepts only that value, so the two handlers
                        // take different kinds of file.
                        if (impGlbPara.GlbParaUID.Equals("10000"))
                        {
                            DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                            utMessageBox.ShowError("数据库不是报盘系统备份文件，无法进行还原！");
                            return;
                        }
                        // DBCompare.OleDBCompare compares the working file and the chosen file by
                        // path; a false result rejects the restore before anything is overwritten.
                        bool isAcceptBP = DBCompare.OleDBCompare(AppVar.DBConnectString, openFileDialog.FileName);
                        if (!isAcceptBP)
                        {
                            DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                            utMessageBox.ShowError("数据库出现问题，无法进行还原！");
                            return;
                        }

                        // Overwrites the working file with the backup and reconnects; the schema
                        // upgrade then brings an older backup to the current version before the
                        // tree is rebuilt.
                        File.Copy(openFileDialog.FileName, AppVar.DBConnectString, true);
                        DbHelperOleDb.SetConStr(AppVar.DBConnectString);

                        tlDBUpgrade.UpgradeDB(ref curVer);

                        this.RefreshAppList();

                        utMessageBox.ShowTip("还原成功！");
                    }
                    catch (Exception ex)
                    {
                        // A file that is no database, or has no parameter row, lands here: the
                        // connection goes back to the working file.
                        DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                        utMessageBox.ShowError("数据库文件结构不正确，无法还原！");
                        WorkLog.Trace(ex);
                    }
                }
            }
            else if (reTipWin.DBRecoveryTypeEnum == AppEnum.DBRecoveryTypeEnum.Add)
            {

                try
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.Title = "数据库还原";
                    openFileDialog.Filter = "Access数据库文件(*.mdb)|*.mdb";
                    if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                    bool isSameOpTip = false;
                    string strImpDBFile = openFileDialog.FileName;
                    string saveError = "";

                    // From here on the connection is switched back and forth: backup file for
                    // reading the source records and names, working file for the existence check
                    // and deletion.
                    DbHelperOleDb.SetConStr(strImpDBFile);
                    MGR_GLBPARA impGlbPara = utMeathod.GetGlbPara();
                    if (impGlbPara.GlbParaUID.Equals("10000"))
                    {
                        DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                        utMessageBox.ShowError("数据库不是报盘系统备份文件，无法进行还原！");
                        return;
                    }

                    utLoadWait.CreateWaitForm("正在还原……");

                    // This query runs on the backup file, so it lists the backup's visible
                    // applications; none means nothing to restore.
                    List<APP_APPINFOR> appInfos = _bAppInfo.GetModelList(" visibleflag = 1 ");
                    if (appInfos == null || appInfos.Count == 0)
                    {
                        utLoadWait.CloseWaitForm();
                        DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                        utMessageBox.ShowWarning("无还原数据！");
                        return;
                    }

                    int impSuccCount = 0;
                    // impCounter is shown before it is incremented, so the title reads "1/N" for
                    // the first record.
                    int impCounter = 1;
                    int impTotalCount = appInfos.Count;

                    bool isCover = false;
                    foreach (APP_APPINFOR appInfo in appInfos)
                    {
                        utLoadWait.SetTitle(string.Format("请稍候:{0}/{1}", impCounter++, impTotalCount));

                        // Every iteration starts on the working file so the existence query below
                        // looks at current data.
                        DbHelperOleDb.SetConStr(AppVar.DBConnectString);

                        bool isExist = false;
                        // A conflict is a visible working record with the same authtype, authgrade
                        // and AppType; values are quoted with EscapeSql because the filter is
                        // built as SQL text.
                        List<APP_APPINFOR> impExistAppInfos = _bAppInfo.GetModelList(
                            string.Format("authtype ='{0}' and authgrade ='{1}' and AppType ='{2}' and visibleflag = 1",
                            EscapeSql(appInfo.authtype), EscapeSql(appInfo.authgrade), EscapeSql(appInfo.AppType)));

                        isExist = impExistAppInfos.Count > 0;

                        APP_APPINFOR impOldAppInfo = null;
                        if (isExist)
                        {

                            //是否存在同年度同类型申请
                            DbHelperOleDb.SetConStr(strImpDBFile);
                            string strImpTip = GetBPImpName(appInfo);
                            DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                            // Without a remembered choice the user is asked per conflict; the
                            // overlay is closed so the dialog is visible. IsAllSameOp stores the
                            // answer in isCover and isSameOpTip for all later conflicts in this
                            // run.
                            if (!isSameOpTip)
                            {
                                utLoadWait.CloseWaitForm();
                                DBCoverTipWindow coverWin = new DBCoverTipWindow();
                                coverWin.TipMessage = strImpTip;

                                bool? isTipOK = coverWin.ShowDialog();
                                if (isTipOK == true)
                                {
                                    isCover = coverWin.IsCover;
                                    if (coverWin.IsAllSameOp)
                                    {
                                        isSameOpTip = true;
                                    }
                                    if (coverWin.IsCover)
                                    {
                                        utLoadWait.CreateWaitForm("正在清除原数据……");
                                        // Covering deletes only the first matching working record
                                        // before the backup record is written.
                                        tlDataOpration.DelAppData(impExistAppInfos[0]);
                                    }
                                    else
                                    {
                                        // Declining, or closing the dialog without OK, skips this
                                        // record; skipped records count as not restored in the
                                        // final tally.
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (isCover)
                                {
                                    utLoadWait.SetDescription("正在清除原数据……");
                                    tlDataOpration.DelAppData(impExistAppInfos[0]);
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }

                        utLoadWait.CreateWaitForm("正在写入数据……");
                        // The import is called with the connection on the backup file; the next
                        // iteration switches back to the working file.
                        DbHelperOleDb.SetConStr(strImpDBFile);
                        isSave = tlDataOpration.ImpBPData(appInfo, out saveError);

                        if (!isSave && !string.IsNullOrEmpty(saveError))
                        {
                            if (impOldAppInfo != null)
                            {
                                impOldAppInfo.visibleflag = 1;
                                _bAppInfo.Update(impOldAppInfo);
                            }
                            saveError = saveError + "\n" + strImpDBFile;
                        }

                        else
                            impSuccCount++;
                    }


                    utLoadWait.CloseWaitForm();
                    DbHelperOleDb.SetConStr(AppVar.DBConnectString);

                    RefreshAppList();

                    // Not restored is total minus succeeded: with 3 records, one skipped and two
                    // written, it reads "成功还原：2，未还原：1".
                    string strImpFinishTip = string.Format("还原完毕，成功还原：{0}，未还原：{1}", impSuccCount, impTotalCount - impSuccCount);
                    if (!string.IsNullOrEmpty(saveError))
                    {
                        strImpFinishTip = strImpFinishTip + "，未还原列表：" + saveError;
                    }
                    utMessageBox.ShowTip(strImpFinishTip);
                }
                catch (Exception ex)
                {
                    utLoadWait.CloseWaitForm();
                    DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                    utMessageBox.ShowError("数据库文件结构不正确，无法还原！");
                    WorkLog.Trace(ex);
                }

            }
        }
        /// <summary>
        /// 导入报盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiBaoPanImp_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Import accepts several files at once; each is checked, read and merged in turn with
            // the same conflict rules as the restore's Add mode.
            bool isSave = SaveTip();
            if (!isSave)
            {
                return;
            }

            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Title = "导入报盘";
                openFileDialog.Filter = "Access数据库文件(*.mdb)|*.mdb";
                openFileDialog.Multiselect = true;

                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                int impSuccCount = 0;
                int impCounter = 1;
                int impTotalCount = 0;
                utLoadWait.CreateWaitForm("正在导入……");

                string strError = "";

                bool isSameOpTip = false;
                bool isCover = false;
                foreach (string impDBPath in openFileDialog.FileNames)
                {
                    DbHelperOleDb.SetConStr(impDBPath);
                    MGR_GLBPARA impGlbPara = utMeathod.GetGlbPara();
                    // Only files whose parameter row has GlbParaUID "10000" are accepted. The
                    // first file that fails ends the whole import, and files already processed
                    // stay imported without a refresh of the list.
                    if (!impGlbPara.GlbParaUID.Equals("10000"))
                    {
                        utLoadWait.CloseWaitForm();
                        utMessageBox.ShowWarning("数据库文件不是报盘系统导出的合法文件！");
                        DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                        return;
                    }


                    // Unlike the restore, no visibleflag filter is passed here; a file with no
                    // records is skipped.
                    List<APP_APPINFOR> appInfos = _bAppInfo.GetModelList("");
                    if (appInfos == null || appInfos.Count == 0)
                    {
                        continue;
                    }

                    // The total grows per file, and the title counter advances once per file, not
                    // once per record.
                    impTotalCount += appInfos.Count;

                    utLoadWait.SetTitle(string.Format("请稍后:{0}/{1}", impCounter++, impTotalCount));
                    foreach (APP_APPINFOR appInfo in appInfos)
                    {
                        DbHelperOleDb.SetConStr(AppVar.DBConnectString);

                        bool isExist = false;
                        List<APP_APPINFOR> impExistAppInfos = _bAppInfo.GetModelList(
                            string.Format("authtype ='{0}' and authgrade ='{1}' and AppType ='{2}' and visibleflag = 1",
                            EscapeSql(appInfo.authtype), EscapeSql(appInfo.authgrade), EscapeSql(appInfo.AppType)));

                        isExist = impExistAppInfos.Count > 0;

                        APP_APPINFOR impOldAppInfo = null;
                        if (isExist)
                        {
                            DbHelperOleDb.SetConStr(impDBPath);

                            string strImpTip = GetBPImpName(appInfo);
                            DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                            // isSameOpTip and isCover are declared outside the file loop, so an
                            // "apply to all" answer also covers conflicts in later files.
                            if (!isSameOpTip)
                            {
                                utLoadWait.CloseWaitForm();
                                DBCoverTipWindow coverWin = new DBCoverTipWindow();
                                coverWin.TipMessage = strImpTip;

                                bool? isTipOK = coverWin.ShowDialog();
                                if (isTipOK == true)
                                {
                                    isCover = coverWin.IsCover;
                                    if (coverWin.IsAllSameOp)
                                    {
                                        isSameOpTip = true;
                                    }
                                    if (coverWin.IsCover)
                                    {
                                        utLoadWait.CreateWaitForm("正在清除原数据……");
                                        tlDataOpration.DelAppData(impExistAppInfos[0]);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (isCover)
                                {
                                    utLoadWait.SetDescription("正在清除原数据……");
                                    tlDataOpration.DelAppData(impExistAppInfos[0]);
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }


                        utLoadWait.CreateWaitForm("正在写入数据……");
                        // Records are read from the import file; the next record switches the
                        // connection back to the working file for its existence check.
                        DbHelperOleDb.SetConStr(impDBPath);
                        isSave = tlDataOpration.ImpBPData(appInfo, out strError);

                        if (!isSave && !string.IsNullOrEmpty(strError))
                        {
                            if (impOldAppInfo != null)
                            {
                                impOldAppInfo.visibleflag = 1;
                                _bAppInfo.Update(impOldAppInfo);
                            }
                            strError = strError + "\n" + impDBPath;
                        }
                        else impSuccCount++;
                    }
                }
                utLoadWait.CloseWaitForm();
                // After all files the connection returns to the working file before the list is
                // rebuilt from it.
                DbHelperOleDb.SetConStr(AppVar.DBConnectString);

                RefreshAppList();

                string strImpFinishTip = string.Format("导入完毕，成功导入：{0}，未导入：{1}", impSuccCount, impTotalCount -  impSuccCount);
                if (!string.IsNullOrEmpty(strError))
                {
                    strImpFinishTip = strImpFinishTip+"，未导入列表：" + strError;
                }
                utMessageBox.ShowTip(strImpFinishTip);
            }
            catch (Exception ex)
            {
                utLoadWait.CloseWaitForm();
                DbHelperOleDb.SetConStr(AppVar.DBConnectString);
                utMessageBox.ShowError("数据库文件结构不正确，无法导入！");
                WorkLog.Trace(ex);
            }
        }
        /// <summary>
        /// 重新加载申请列表
        /// </summary>
        private void RefreshAppList()
        {
            // The handler is detached so clearing the selection and hiding items does not open or
            // close forms through it.
            ebView1.ItemSelected -= ebView1_ItemSelected;

            try
            {
                this.nbCtr1.SelectedItem = null;

                // All items are hidden first; InitAppInfos then shows only those that have visible
                // records, so deleted or replaced records lose their items.
                tlNavBar.SetNavGroupItemVisible(this.nbCtr1,false);

                this.imgBackground.Visibility = System.Windows.Visibility.Visible;
                frmGrid.Children.Clear();

                InitAppInfos();

                SetBBIEnabled(false);
                _isInitData = true;

                // Dropping _curSQS means SaveTip no longer asks about the form that was just
                // removed.
                this._curSQS = null;
            }
            finally
            {
                ebView1.ItemSelected += ebView1_ItemSelected;
            }
        }

        private string GetBPImpName(APP_APPINFOR impAppInfo)
        {
            // Same naming as GetBPExpName without the suffix and timestamp; the organisation is
            // read over the current connection, so callers point it at the file that holds
            // impAppInfo.
            BAS_ORG curOrg = ixtaLix.Utils.utMeathod.GetOrg(impAppInfo.AppUID);
            string strApptype = this._bDic.GetChildName("2", impAppInfo.authtype);
            string strGrade = this._bDic.GetChildName("3", impAppInfo.authgrade);
            string strAppTypeSmall = this._bDic.GetChildName("14", impAppInfo.AppType);

            string strTbName = string.Format("[{0}]{1}{2}{3}", curOrg.OrgName, strApptype, strGrade, strAppTypeSmall);

            return strTbName;
        }

        /// <summary>
        /// Doubles single quotes for values placed inside quoted SQL literals, so a'b becomes a''b;
        /// null stays null and string.Format renders it as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void bbiOpDoc_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Opens the help file through the shell; a missing file or any other start failure
                // is ignored without a message.
                string path = AppDomain.CurrentDomain.BaseDirectory + @"Help\dzbp.CHM";
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch { }
        }

        private void bbiSysAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                talreRel.Wins.AboutWindow aboutWin = new talreRel.Wins.AboutWindow();
                aboutWin.ShowDialog();
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }
        }

        private void ebView1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Cancels the navigation change when SaveTip returns false, that is when the user chose to
        /// save and saving failed; answering No lets the selection go ahead.
        /// </summary>
        private void ebView1_ItemSelecting(object sender, NavBarItemSelectingEventArgs e)
        {
            bool isSave = SaveTip();
            if (!isSave)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns true when there is no form, the form has no edits, the user declines to save, or
        /// the save succeeds; false only when the user chose Yes and Save returned false. The
        /// prompt is built from _AppInfo, so it must be set whenever _curSQS reports edits.
        /// </summary>
        private bool SaveTip()
        {
            bool result = true;
            if (_curSQS != null)
            {
                if (_curSQS.IsEditChange)
                {

                    string zzlx = this._bDic.GetChildName("2", this._AppInfo.authtype);
                    string grade = this._bDic.GetChildName("3", this._AppInfo.authgrade);
                    string appType = this._bDic.GetChildName("14", this._AppInfo.AppType);

                    string tip = string.Format("[{0}-{1}-{2}]", zzlx, grade, appType);
                    if (utMessageBox.ShowYesNo(tip + "已被修改，是否保存？") == MessageBoxResult.Yes)
                    {
                        result = _curSQS.Save();
                    }
                }
            }
            return result;
        }

        private void DXRibbonWindow_Closed(object sender, EventArgs e)
        {
        }

        private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            System.Windows.MessageBox.Show("hello world，你好！");
        }
    }
}
