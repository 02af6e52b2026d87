/*
 * Builds the print preview for an application: a list of tabbed report groups, plus one combined
 * report that holds every page in sequence. GetPrintReportInfo picks templates from the fr folder
 * under the application's base directory, choosing by application type and authorization type. For
 * each page it loads the same template into a fresh standalone report and into the shared combined
 * report. The fill helpers write organization and application values into named text objects and
 * table cells of both reports, or register query results as data. The combined report must be
 * loaded, filled and then prepared with append before the next template is loaded, because each
 * Load replaces its template.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Data;
using System.Text;
using jaltaRel.Model;
using jaltaRel.BLL;
using APP_APPINFOR = jaltaRel.Model.APP_APPINFOR;
using BAS_ORG = jaltaRel.Model.BAS_ORG;
using MD_KCZZ_DICTIONARY = jaltaRel.BLL.MD_KCZZ_DICTIONARY;
using ADP_CANTON = jaltaRel.BLL.ADP_CANTON;
using ixtaLix.FReport;

namespace ixtaLix.Utils {
    /// <summary>
    /// Stateless static helper: every method works only on the reports, groups and models passed
    /// in, plus database and dictionary queries.
    /// </summary>
    public class utPrintReport {
        /// <summary>
        /// Returns the tab groups, or null when appInfo is null or any step throws. wholeReportInfo
        /// is assigned early, so after an exception it still holds the combined report with
        /// whatever pages were prepared before the failure. For types 1 and 3 the groups come back
        /// as the first-page group, then the staff group, then the device group. The curPath
        /// argument is replaced by the application base directory before use.
        /// </summary>
        public static List<ReportGroup> GetPrintReportInfo(APP_APPINFOR appInfo, out ReportInfo wholeReportInfo, string curPath) {
            wholeReportInfo = null;
            // Returns before the wait form is shown, so nothing needs closing on this path.
            if (appInfo == null) return null;
            // The finally block closes this wait form on both success and failure.
            utLoadWait.CreateWaitForm("正在加载打印信息……");
            try {
                wholeReportInfo = new ReportInfo();
                FastReport.Report wholeReport = new FastReport.Report();
                wholeReportInfo.Report = wholeReport;
                // The organization record is fetched once by the application's id and shared by
                // every fill method below.
                BAS_ORG org = utMeathod.GetOrg(appInfo.AppUID);
                curPath = AppDomain.CurrentDomain.BaseDirectory;
                // Drops the last character of the base directory, the trailing separator, so that
                // appending \fr\name.frx yields a single backslash.
                curPath = curPath.Substring(0, curPath.Length - 1);
                List<ReportGroup> lstRpGroup = new List<ReportGroup>();
                //申报材料
                utLoadWait.SetDescription("正在生成首页信息……");
                // The first group exists for every application type; later branches either add
                // tabs to it or add further groups after it.
                ReportGroup sqGroup = new ReportGroup();
                sqGroup.GroupName = "申请书";
                lstRpGroup.Add(sqGroup);
                // Every page uses two reports: rp is the standalone tab, and wholeReport collects
                // all pages.
                FastReport.Report rp = new FastReport.Report();
                string frName = curPath + "\\fr\\shouye.frx";
                rp.Load(frName);
                wholeReport.Load(frName);
                List<FastReport.Report> lstRp = new List<FastReport.Report>() { rp, wholeReport };
                // Both reports receive the same values because the list holds both.
                SetShouYeValue(ref lstRp, appInfo, org);
                sqGroup.Items.Add(CreateReportInfo(rp, "首页"));
                // This first Prepare has no append flag, so it starts the combined report's page
                // set fresh; every later Prepare(true) adds pages after it.
                wholeReport.Prepare();
                //正常设立，变更，补证，注销都没有的单位基本信息、资质、安全条件、人员、设备等
                if (appInfo.AppType == "1" || appInfo.AppType == "3") {
                    //填写说明和附件材料
                    string fjclFrName = "";
                    // Template choice: authtype 1 uses the pg files, 2 and 3 share fpg, 4 uses sg
                    // and 5 uses jl for the attachment list. AppType 1 takes the xs attachment
                    // list and AppType 3 the yx one. Authtypes 2 to 5 share the same fpg
                    // instruction page.
                    if (appInfo.authtype == "1") {
                        frName = curPath + "\\fr\\xs-pg-txsm.frx";
                        if (appInfo.AppType == "1") {
                            fjclFrName = curPath + "\\fr\\xs-pg-fjcl.frx";
                        }
                        else {
                            fjclFrName = curPath + "\\fr\\yx-pg-fjcl.frx";
                        }
                    } else if (appInfo.authtype == "2" || appInfo.authtype == "3") {
                        frName = curPath + "\\fr\\xs-fpg-txsm.frx";
                        if (appInfo.AppType == "1") {
                        fjclFrName = curPath + "\\fr\\xs-fpg-fjcl.frx";
                        }
                        else {
                            fjclFrName = curPath + "\\fr\\yx-fpg-fjcl.frx";
                        }
                    }
                    else if (appInfo.authtype == "4") {
                        frName = curPath + "\\fr\\xs-fpg-txsm.frx";
                        if (appInfo.AppType == "1") {
                            fjclFrName = curPath + "\\fr\\xs-sg-fjcl.frx";
                        }
                        else {
                            fjclFrName = curPath + "\\fr\\yx-sg-fjcl.frx";
                        }
                    }
                    else if (appInfo.authtype == "5") {
                        frName = curPath + "\\fr\\xs-fpg-txsm.frx";
                        if (appInfo.AppType == "1") {
                            fjclFrName = curPath + "\\fr\\xs-jl-fjcl.frx";
                        }
                        else {
                            fjclFrName = curPath + "\\fr\\yx-jl-fjcl.frx";
                        }
                    }
                    // Instruction and attachment pages carry no fields, so the combined report is
                    // prepared right after loading.
                    wholeReport.Load(frName);
                    wholeReport.Prepare(true);
                    // The standalone copy is only loaded here; this class never prepares it.
                    FastReport.Report rp_txsm = new FastReport.Report();
                    rp_txsm.Load(frName);
                    sqGroup.Items.Add(CreateReportInfo(rp_txsm, "填写说明"));

                    wholeReport.Load(fjclFrName);
                    // The attachment list becomes the next appended page after the instructions.
                    wholeReport.Prepare(true);
                    FastReport.Report rp_fjcl = new FastReport.Report();
                    rp_fjcl.Load(fjclFrName);
                    sqGroup.Items.Add(CreateReportInfo(rp_fjcl, "必备材料"));

                    //单位基本情况
                    utLoadWait.SetDescription("正在生成单位基本信息信息……");
                    frName = curPath + "\\fr\\xs-dwjbxx.frx";
                    // Load must come before SetDWJBXXValue, because filling writes into the
                    // objects of the currently loaded template. Loading after filling would
                    // discard the values.
                    wholeReport.Load(frName);
                    FastReport.Report rp_dwjbxx = new FastReport.Report();
                    rp_dwjbxx.Load(frName);
                    lstRp = new List<FastReport.Report>() { rp_dwjbxx, wholeReport };
                    SetDWJBXXValue(ref lstRp, org);
                    sqGroup.Items.Add(CreateReportInfo(rp_dwjbxx, "第一页"));
                    // Appends the filled page; the next Load reuses wholeReport for a new
                    // template.
                    wholeReport.Prepare(true);
                    FastReport.Report rp_zysb = new FastReport.Report();
                    frName = curPath + "\\fr\\xs-zysbtj.frx";
                    wholeReport.Load(frName);
                    rp_zysb.Load(frName);
                    lstRp = new List<FastReport.Report>() { rp_zysb, wholeReport };
                    // Fills the second page from organization fields; the tbP5 row is added only
                    // for authtype 1.
                    SetDWHjValue(ref lstRp, org, appInfo);
                    wholeReport.Prepare(true);
                    sqGroup.Items.Add(CreateReportInfo(rp_zysb, "第二页"));

                    utLoadWait.SetDescription("正在生成工作业绩信息……");
                    // Only authtype 1 uses the pg work-record template; every other value,
                    // including unexpected ones, uses fpg.
                    if (appInfo.authtype == "1") {
                        frName = curPath + "\\fr\\pg-gzyj.frx";
                    } else {
                        frName = curPath + "\\fr\\fpg-gzyj.frx";
                    }
                    wholeReport.Load(frName);
                    FastReport.Report rp_gzyj = new FastReport.Report();
                    rp_gzyj.Load(frName);
                    lstRp = new List<FastReport.Report>() { rp_gzyj, wholeReport };
                    // SetGZYJValue registers query data rather than setting text. If the query
                    // gives null it returns quietly, and the page is still prepared and added
                    // without data.
                    SetGZYJValue(ref lstRp, appInfo);
                    wholeReport.Prepare(true);
                    sqGroup.Items.Add(CreateReportInfo(rp_gzyj, "第三页"));
                    //安全管理
                    frName = curPath + "\\fr\\xs-dwqtxx.frx";
                    FastReport.Report rp_dwqt = new FastReport.Report();
                    wholeReport.Load(frName);
                    rp_dwqt.Load(frName);
                    lstRp = new List<FastReport.Report>() { rp_dwqt, wholeReport };
                    // The old certificate number on this page comes from the application, not the
                    // organization.
                    SetZLAQValue(ref lstRp, appInfo, org);
                    wholeReport.Prepare(true);
                    sqGroup.Items.Add(CreateReportInfo(rp_dwqt, "第四页"));

                    utLoadWait.SetDescription("正在生成单位人员信息……");
                    // Staff pages go into their own group after the first-page group and keep
                    // appending to wholeReport.
                    GetEmpReportInfo(ref lstRpGroup, ref wholeReport, curPath, appInfo, org);

                    utLoadWait.SetDescription("正在生成设备仪器信息……");
                    // Device pages follow staff pages in both the group list and the combined
                    // report.
                    GetDeviceReportInfo(ref lstRpGroup, ref wholeReport, curPath, appInfo, org);
                }
                else if (appInfo.AppType == "2") {
                    utLoadWait.SetDescription("正在生成变更表单信息……");
                    // Types 2, 4 and 5 add their tabs to the existing first-page group instead of
                    // creating new groups. Any other type ends after the front page.
                    GetChangeReportInfo(ref wholeReport, ref sqGroup, curPath, appInfo, org);
                }
                else if (appInfo.AppType == "4") {
                    utLoadWait.SetDescription("正在生成补证表单信息……");
                    GetBuZhengReportInfo(ref wholeReport, ref sqGroup, curPath, appInfo, org);
                }
                else if (appInfo.AppType == "5") {
                    utLoadWait.SetDescription("正在生成注销表单信息……");
                    GetZhuxiaoReportInfo(ref wholeReport, ref sqGroup, curPath, appInfo, org);
                }
                // Reached only when every step succeeded.
                return lstRpGroup;
            }
            catch (Exception ex) {
                // Errors are logged, not rethrown; the method then falls through to return null.
                telleTo.WorkLog.Trace(ex);
            }
            finally {
                utLoadWait.CloseWaitForm();
            }
            return null;
        }

        /// <summary>
        /// Adds three tabs to sqGroup in order: instructions, attachments and the form itself,
        /// appending each to the combined report. Only the form page is filled: organization name
        /// and contacts, plus BLoseDesc.
        /// </summary>
        private static void GetZhuxiaoReportInfo(ref FastReport.Report wholeRp, ref ReportGroup sqGroup, string curPath, APP_APPINFOR appInfo, BAS_ORG org) {
            //详细说明
            string frName = curPath + "\\fr\\zhuxiao-txsm.frx";
            FastReport.Report rp_txsm = new FastReport.Report();
            rp_txsm.Load(frName);
            wholeRp.Load(frName);
            wholeRp.Prepare(true);
            sqGroup.Items.Add(CreateReportInfo(rp_txsm, "填写说明"));

            //附件材料
            frName = curPath + "\\fr\\zhuxiao-fjcl.frx";
            FastReport.Report rp_fjcl = new FastReport.Report();
            rp_fjcl.Load(frName);
            wholeRp.Load(frName);
            wholeRp.Prepare(true);
            sqGroup.Items.Add(CreateReportInfo(rp_fjcl, "附具材料"));
            //原证书申请
            frName = curPath + "\\fr\\zhuxiao.frx";
            FastReport.Report rp_zx = new FastReport.Report();
            wholeRp.Load(frName);
            rp_zx.Load(frName);
            // The combined report comes first in this list; the order has no effect because every
            // entry gets the same values.
            List<FastReport.Report> lstRp = new List<FastReport.Report>() { wholeRp, rp_zx };
            // Values are written after both reports are loaded and before Prepare, so the appended
            // page carries them.
            SetTextObjectText(lstRp, "tbDWMC", org.OrgName);
            SetTextObjectText(lstRp, "tbLXR", org.LinkMan);
            SetTextObjectText(lstRp, "tbDH", org.LinkManPhone);
            SetTextObjectText(lstRp, "tbSJ", org.LinkManHPhone);
            SetTextObjectText(lstRp, "tbZXYY", appInfo.BLoseDesc);
            wholeRp.Prepare(true);
            sqGroup.Items.Add(CreateReportInfo(rp_zx, "第一页"));
        }

        /// <summary>
        /// Same three-page layout as GetZhuxiaoReportInfo. The form repeats the organization fields
        /// of SetDWJBXXValue but ends with BLoseDesc instead of OrgDesc.
        /// </summary>
        private static void GetBuZhengReportInfo(ref FastReport.Report wholeRp, ref ReportGroup sqGroup, string curPath, APP_APPINFOR appInfo, BAS_ORG org) {
            //详细说明
            string frName = curPath + "\\fr\\buzheng-txsm.frx";
            FastReport.Report rp_txsm = new FastReport.Report();
            rp_txsm.Load(frName);
            wholeRp.Load(frName);
            wholeRp.Prepare(true);
            sqGroup.Items.Add(CreateReportInfo(rp_txsm, "填写说明"));

            //附件材料
            frName = curPath + "\\fr\\buzheng-fjcl.frx";
            FastReport.Report rp_fjcl = new FastReport.Report();
            rp_fjcl.Load(frName);
            wholeRp.Load(frName);
            wholeRp.Prepare(true);
            sqGroup.Items.Add(CreateReportInfo(rp_fjcl, "附具材料"));
            //原证书申请
            frName = curPath + "\\fr\\buzheng.frx";
            FastReport.Report rp_xg = new FastReport.Report();
            wholeRp.Load(frName);
            rp_xg.Load(frName);
            List<FastReport.Report> lstRp = new List<FastReport.Report>() { wholeRp, rp_xg };
            MD_KCZZ_DICTIONARY mdDic = new MD_KCZZ_DICTIONARY();
            ADP_CANTON cnBll = new ADP_CANTON();
            SetTextObjectText(lstRp, "tbDWMC", org.OrgName);
            SetTextObjectText(lstRp, "tbFR", org.FarenName);
            SetTextObjectText(lstRp, "tbFRZW", org.FarenState);
            // Title codes are turned into names through dictionary group "4", and the unit kind
            // through group "5".
            string txt = mdDic.GetChildName("4", org.FarenZhiCheng);
            SetTextObjectText(lstRp, "tbFRZC", txt);
            SetTextObjectText(lstRp, "tbJSFRZ", org.TechManager);
            SetTextObjectText(lstRp, "tbJSFZRZW", org.TechState);
            txt = mdDic.GetChildName("4", org.TechZhicheng);
            SetTextObjectText(lstRp, "tbJSFZRZC", txt);
            SetTextObjectText(lstRp, "tbDZ", org.OrgAddress);
            SetTextObjectText(lstRp, "tbCZ", org.OrgFax);
            SetTextObjectText(lstRp, "tbYB", org.ZipCode);
            SetTextObjectText(lstRp, "tbDH", org.OrgPhone);
            SetTextObjectText(lstRp, "tbYX", org.OrgMail);
            txt = mdDic.GetChildName("5", org.orgkind);
            SetTextObjectText(lstRp, "tbDWSX", txt);
            // The district lookup runs only when the organization has a stored value; otherwise
            // tbSSXZQ keeps its template text.
            if (!string.IsNullOrEmpty(org.canton_name)) {
                jaltaRel.Model.ADP_CANTON canton = cnBll.GetModel(org.canton_name);
                SetTextObjectText(lstRp, "tbSSXZQ", canton.ctn_name);
            }
            SetTextObjectText(lstRp, "tbJGDM", org.orgcode);
            SetTextObjectText(lstRp, "tbLXR", org.LinkMan);
            SetTextObjectText(lstRp, "tbLXRDH", org.LinkManPhone);
            SetTextObjectText(lstRp, "tbLXRSJ", org.LinkManHPhone);
            SetTextObjectText(lstRp, "tbYSSM", appInfo.BLoseDesc);
            wholeRp.Prepare(true);
            sqGroup.Items.Add(CreateReportInfo(rp_xg, "第一页"));
        }

        /// <summary>
        /// Same three-page layout again. The form page carries the organization fields, then the
        /// COld and CNew pairs taken from the application.
        /// </summary>
        private static void GetChangeReportInfo(ref FastReport.Report wholeRp, ref ReportGroup sqGroup, string curPath, APP_APPINFOR appInfo, BAS_ORG org) {
            MD_KCZZ_DICTIONARY mdDic = new MD_KCZZ_DICTIONARY();
            ADP_CANTON cnBll = new ADP_CANTON();
            //详细说明
            string frName = curPath + "\\fr\\biangeng-txsm.frx";
            FastReport.Report rp_txsm = new FastReport.Report();
            rp_txsm.Load(frName);
            wholeRp.Load(frName);
            wholeRp.Prepare(true);
            sqGroup.Items.Add(CreateReportInfo(rp_txsm, "填写说明"));

            //附件材料
            frName = curPath + "\\fr\\biangeng-fjcl.frx";
            FastReport.Report rp_fjcl = new FastReport.Report();
            rp_fjcl.Load(frName);
            wholeRp.Load(frName);
            wholeRp.Prepare(true);
            sqGroup.Items.Add(CreateReportInfo(rp_fjcl, "附具材料"));
            //原证书申请
            frName = curPath + "\\fr\\biangeng.frx";
            FastReport.Report rp_bgq = new FastReport.Report();
            wholeRp.Load(frName);
            rp_bgq.Load(frName);
            List<FastReport.Report> lstRp = new List<FastReport.Report>() { wholeRp, rp_bgq };
            SetTextObjectText(lstRp, "tbDWMC", org.OrgName);
            SetTextObjectText(lstRp, "tbFR", org.FarenName);
            SetTextObjectText(lstRp, "tbFRZW", org.FarenState);
            string txt = mdDic.GetChildName("4", org.FarenZhiCheng);
            SetTextObjectText(lstRp, "tbFRZC", txt);
            SetTextObjectText(lstRp, "tbJSFRZ", org.TechManager);
            SetTextObjectText(lstRp, "tbJSFZRZW", org.TechState);
            txt = mdDic.GetChildName("4", org.TechZhicheng);
            SetTextObjectText(lstRp, "tbJSFZRZC", txt);
            SetTextObjectText(lstRp, "tbDZ", org.OrgAddress);
            SetTextObjectText(lstRp, "tbCZ", org.OrgFax);
            SetTextObjectText(lstRp, "tbYB", org.ZipCode);
            SetTextObjectText(lstRp, "tbDH", org.OrgPhone);
            SetTextObjectText(lstRp, "tbYX", org.OrgMail);
            txt = mdDic.GetChildName("5", org.orgkind);
            SetTextObjectText(lstRp, "tbDWSX", txt);
            if (!string.IsNullOrEmpty(org.canton_name)) {
                jaltaRel.Model.ADP_CANTON canton = cnBll.GetModel(org.canton_name);
                SetTextObjectText(lstRp, "tbSSXZQ", canton.ctn_name);
            }
            SetTextObjectText(lstRp, "tbJGDM", org.orgcode);
            SetTextObjectText(lstRp, "tbLXR", org.LinkMan);
            SetTextObjectText(lstRp, "tbLXRDH", org.LinkManPhone);
            SetTextObjectText(lstRp, "tbLXRSJ", org.LinkManHPhone);
            // Each old value sits beside its new counterpart.
            SetTextObjectText(lstRp, "tbYDWMC", appInfo.COldOrgName);
            SetTextObjectText(lstRp, "tbXDWMC", appInfo.CNewOrgName);
            SetTextObjectText(lstRp, "tbYFR", appInfo.COldFaRen);
            SetTextObjectText(lstRp, "tbXFR", appInfo.CNewFaRen);
            SetTextObjectText(lstRp, "tbYJSFZR", appInfo.COldTechManager);
            SetTextObjectText(lstRp, "tbXJSFZR", appInfo.CNewTechManager);
            SetTextObjectText(lstRp, "tbYDZ", appInfo.COldAddress);
            SetTextObjectText(lstRp, "tbXDZ", appInfo.CNewAddress);
            wholeRp.Prepare(true);
            sqGroup.Items.Add(CreateReportInfo(rp_bgq, "第一页"));
        }

        /// <summary>
        /// Creates the device group with cover, instructions and list tabs. The cover gets the
        /// applicant name and the application date split into year, month and day. The list comes
        /// from a query of this application's devices, joined to dictionary groups 13 and 8,
        /// numbered by InsertSNO2Row and registered as data on both reports.
        /// </summary>
        private static void GetDeviceReportInfo(ref List<ReportGroup> rpGroup, ref FastReport.Report wholeRp, string curPath, APP_APPINFOR appInfo, BAS_ORG org) {
            ReportGroup ep_group = new ReportGroup();
            ep_group.GroupName = "设备仪器";
            rpGroup.Add(ep_group);

            string frName = curPath + "\\fr\\device-fm.frx";
            wholeRp.Load(frName);
            FastReport.Report rpDevice = new FastReport.Report();
            rpDevice.Load(frName);
            // Cover values must be set after both Loads and before Prepare.
            List<FastReport.Report> lstRp = new List<FastReport.Report>() { wholeRp, rpDevice };
            SetTextObjectText(lstRp, "tbSQDW", org.OrgName);
            // A year of 1000 or less counts as unset, so the date fields keep their template text;
            // an uninitialized DateTime has year 1.
            if (appInfo.AppDate.Year > 1000) {
                SetTextObjectText(lstRp, "tbYear", appInfo.AppDate.Year);
                SetTextObjectText(lstRp, "tbMonth", appInfo.AppDate.Month);
                SetTextObjectText(lstRp, "tbDay", appInfo.AppDate.Day);
            }
            wholeRp.Prepare(true);
            ep_group.Items.Add(CreateReportInfo(rpDevice, "第一页"));

            frName = curPath + "\\fr\\device-tbsm.frx";
            FastReport.Report rpDeviceTXSM = new FastReport.Report();
            rpDeviceTXSM.Load(frName);
            wholeRp.Load(frName);
            wholeRp.Prepare(true);
            ep_group.Items.Add(CreateReportInfo(rpDeviceTXSM, "填表说明"));

            //设备仪器
            frName = curPath + "\\fr\\device-lb.frx";
            wholeRp.Load(frName);
            FastReport.Report rpDeviceList = new FastReport.Report();
            rpDeviceList.Load(frName);
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("select a.devicename as sbyqmc ,b.NA_CHILD_NAME as dw ,a.deviceqty as sl ,c.NA_CHILD_NAME as sbyqlb ,a.notes as bz from ");
            // Left joins keep a device even when its unit or class code has no dictionary entry;
            // those columns then come back null.
            sqlStr.Append(" ( bas_device a Left JOIN  (select * from MD_KCZZ_DICTIONARY where ID_PARENT_CODE='13') b " +
                " ON  B.ID_CHILD_CODE =  A.deviceunit)");
            sqlStr.Append("  Left JOIN (select * from MD_KCZZ_DICTIONARY where ID_PARENT_CODE='8') " +
                "c ON c.ID_CHILD_CODE = a.deviceclass");
            // CLng sorts the class code as a number, so class 10 follows 9 rather than 1. The id
            // is escaped before it is quoted into the SQL text.
            sqlStr.Append(" where a.appuid ='" + EscapeSqlValue(appInfo.AppUID) + "'  order by CLng(a.deviceclass) asc, a.devicename asc ");
            DataSet dsDevice = jaltaRel.DBUtility.DbHelperOleDb.Query(sqlStr.ToString());
            // On a null result the list page is neither prepared nor added, leaving the group with
            // two tabs.
            if (dsDevice == null) return;
            DataTable dtDevice = dsDevice.Tables[0];
            // Renamed so the registered data source always has the same fixed name.
            dtDevice.TableName = "Table1";
            InsertSNO2Row(ref dtDevice);
            lstRp = new List<FastReport.Report>() { wholeRp, rpDeviceList };
            foreach (FastReport.Report rp in lstRp) {
                // The combined report needs the data too, since its Prepare renders from its own
                // registered data.
                rp.RegisterData(dsDevice);
            }
            wholeRp.Prepare(true);
            ep_group.Items.Add(CreateReportInfo(rpDeviceList, "设备仪器清单"));
        }

        /// <summary>
        /// Mirrors GetDeviceReportInfo for staff: cover, instructions, then a list from bas_emp
        /// with dictionary names for level and specialty.
        /// </summary>
        private static void GetEmpReportInfo(ref List<ReportGroup> rpGroup, ref FastReport.Report wholeRp, string curPath, APP_APPINFOR appInfo, BAS_ORG org) {
            ReportGroup ep_group = new ReportGroup();
            ep_group.GroupName = "单位人员";
            rpGroup.Add(ep_group);

            string frName = curPath + "\\fr\\emp-fm.frx";
            wholeRp.Load(frName);
            FastReport.Report rpEmp = new FastReport.Report();
            rpEmp.Load(frName);
            List<FastReport.Report> lstRp = new List<FastReport.Report>() { wholeRp, rpEmp };
            SetTextObjectText(lstRp, "tbSQDW", org.OrgName);
            if (appInfo.AppDate.Year > 1000) {
                SetTextObjectText(lstRp, "tbYear", appInfo.AppDate.Year);
                SetTextObjectText(lstRp, "tbMonth", appInfo.AppDate.Month);
                SetTextObjectText(lstRp, "tbDay", appInfo.AppDate.Day);
            }
            wholeRp.Prepare(true);
            ep_group.Items.Add(CreateReportInfo(rpEmp, "第一页"));

            frName = curPath + "\\fr\\emp-tbsm.frx";
            FastReport.Report rpEmpTXSM = new FastReport.Report();
            rpEmpTXSM.Load(frName);
            wholeRp.Load(frName);
            wholeRp.Prepare(true);
            ep_group.Items.Add(CreateReportInfo(rpEmpTXSM, "填表说明"));

            //单位人员
            frName = curPath + "\\fr\\emp-lb.frx";
            wholeRp.Load(frName);
            FastReport.Report rpEmpList = new FastReport.Report();
            rpEmpList.Load(frName);
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("select a.empname as xm ");
            sqlStr.Append(",a.empsex as xb");
            // Age column nl. MID reads the birth date from certno positions 7-10 (year), 11-12
            // (month) and 13-14 (day). DateDiff('yyyy') counts only year changes, so while this
            // year's birthday is still ahead the count is one too high and 1 is subtracted.
            // Example: birth year Y, current year Y+30. Before the birthday DateDiff gives 30 and
            // nl is 29; after it nl is 30.
            sqlStr.Append(",iif(DateSerial(DatePart('yyyy', Now()),MID(a.certno,11,2),mid(a.certno,13,2)) > Now() , ");
            sqlStr.Append(" DateDiff('yyyy', DateSerial(MID(a.certno,7,4),MID(a.certno,11,2),mid(a.certno,13,2)), Now()) - 1 ,");
            sqlStr.Append(" DateDiff('yyyy', DateSerial(MID(a.certno,7,4),MID(a.certno,11,2),mid(a.certno,13,2)), Now())) " +
                " as nl");
            sqlStr.Append(",a.certno as zsh");
            sqlStr.Append(",a.empschoole as byyx");
            // Only the year of the graduation and title dates is shown, followed by 年.
            sqlStr.Append(",format(a.graduatedate,'yyyy年') as bysj");
            sqlStr.Append(",b.NA_CHILD_NAME as DJ");
            sqlStr.Append(" ,c.NA_CHILD_NAME as zy");
            sqlStr.Append(",format(a.zhichengdate,'yyyy年') as rzsj");
            sqlStr.Append(",a.specialdate as csdzfzsj");
            sqlStr.Append(",a.notes as bz");
            // Comma joins with conditions in WHERE act as inner joins: a staff row whose level or
            // specialty has no match in groups 7 and 6 is left out of the list.
            sqlStr.Append(" from bas_emp a,MD_KCZZ_DICTIONARY b,MD_KCZZ_DICTIONARY c ");
            sqlStr.Append(" where ");
            sqlStr.Append(" a.zhichenglevel=b.ID_CHILD_CODE and  b.ID_PARENT_CODE = '7' ");
            sqlStr.Append(" and a.zhichengspecialty=c.ID_CHILD_CODE and  c.ID_PARENT_CODE = '6' ");
            sqlStr.Append(" and a.appuid= '" + EscapeSqlValue(appInfo.AppUID) + "'");
            // Sorted by specialty code, then level code, both as numbers, then by name.
            sqlStr.Append(" order by CLng(a.zhichengspecialty) asc,CLng(a.zhichenglevel) asc, a.empname asc ");
            DataSet dsEmp = jaltaRel.DBUtility.DbHelperOleDb.Query(sqlStr.ToString());
            // Same null handling as the device list: no list tab when the query returns null.
            if (dsEmp == null) return;
            DataTable dtEmp = dsEmp.Tables[0];
            dtEmp.TableName = "Table1";
            InsertSNO2Row(ref dtEmp);
            lstRp = new List<FastReport.Report>() { wholeRp, rpEmpList };
            foreach (FastReport.Report rp in lstRp) {
                rp.RegisterData(dsEmp);
            }
            wholeRp.Prepare(true);
            ep_group.Items.Add(CreateReportInfo(rpEmpList, "单位人员清单"));
        }

        /// <summary>
        /// Copies text fields onto the fourth page. Null or empty values leave the template text
        /// unchanged, because SetTextObjectText skips them.
        /// </summary>
        private static void SetZLAQValue(ref List<FastReport.Report> lstRp, APP_APPINFOR appInfo, BAS_ORG org) {
            SetTextObjectText(lstRp, "tbZLFZJG", org.zlfzjg);
            SetTextObjectText(lstRp, "tbZLGLZD", org.zlglzd);
            SetTextObjectText(lstRp, "tbZLTXRZ", org.zlgltxrz);
            SetTextObjectText(lstRp, "tbZLQT", org.zlqt);
            SetTextObjectText(lstRp, "tbAQGLZD", org.aqglzd);
            SetTextObjectText(lstRp, "tbYZZZH", appInfo.COldCertNO);
            SetTextObjectText(lstRp, "tbZSQDQK", org.zzzsqdqk);
            SetTextObjectText(lstRp, "tbAQSCQK", org.aqscqk);
            SetTextObjectText(lstRp, "tbSGDWZMQK", org.sgdwzmqk);
        }

        /// <summary>
        /// Builds the work-record query; its columns and dictionary join depend on authtype.
        /// Authtype 1 joins a.dj to group 11 and returns four columns. Any other value joins a.xmgm
        /// to group 10 and adds the extra columns. The result table gets sequence numbers and is
        /// registered on every report in the list.
        /// </summary>
        private static void SetGZYJValue(ref List<FastReport.Report> lstRp, APP_APPINFOR appInfo) {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("select a.projectname as xmmc, a.yzdw");
            sqlStr.Append(" ,format(a.wcsj,'yyyy年MM月') as wcsj");
            sqlStr.Append(" ,b.NA_CHILD_NAME as xmgm");
            if (appInfo.authtype != "1") {
                // iif turns null bhry and bhcc into empty strings.
                sqlStr.Append(" , a.gznr,a.hte,a.yszj as yszz,a.ywsc,iif(a.bhry is null,'',a.bhry) as bhry,iif(a.bhcc is null,'',a.bhcc) as bhcc");
            }
            // Comma join: a record without a matching dictionary row is dropped.
            sqlStr.Append(" from bas_orgwork a, MD_KCZZ_DICTIONARY b where ");
            sqlStr.Append(string.Format("a.appuid = '{0}' ", EscapeSqlValue(appInfo.AppUID)));
            if (appInfo.authtype != "1") {
                sqlStr.Append(" and a.xmgm = b.ID_CHILD_CODE and b.ID_PARENT_CODE ='10'");
            } else {
                sqlStr.Append(" and a.dj = b.ID_CHILD_CODE and b.ID_PARENT_CODE ='11'");
            }
            // Records print in creation order.
            sqlStr.Append(" order by a.createtime");
            DataSet ds = jaltaRel.DBUtility.DbHelperOleDb.Query(sqlStr.ToString());
            if (ds == null) return;
            DataTable dt = ds.Tables[0];
            dt.TableName = "Table1";
            InsertSNO2Row(ref dt);
            foreach (FastReport.Report rp in lstRp) {
                rp.RegisterData(ds);
            }
        }

        /// <summary>
        /// Writes the organization's gj, zj, cj and zongj fields into the matching text objects row
        /// by row, then the sb fields.
        /// </summary>
        private static void SetDWHjValue(ref List<FastReport.Report> lstRp, BAS_ORG org, APP_APPINFOR appInfo) {
            SetTextObjectText(lstRp, "tbGCDZGJ", org.gcdzgj);
            SetTextObjectText(lstRp, "tbGCDZZJ", org.gcdzzj);
            SetTextObjectText(lstRp, "tbGCDZCJ", org.gcdzcj);
            SetTextObjectText(lstRp, "tbGCDZHJ", org.gcdzzongj);
            SetTextObjectText(lstRp, "tbSWDZGJ", org.swdzgj);
            SetTextObjectText(lstRp, "tbSWDZZJ", org.swdzzj);
            SetTextObjectText(lstRp, "tbSWDZCJ", org.swdzcj);
            SetTextObjectText(lstRp, "tbSWDZHJ", org.swdzzongj);
            SetTextObjectText(lstRp, "tbHJDZGJ", org.hjdzgj);
            SetTextObjectText(lstRp, "tbHJDZZJ", org.hjdzzj);
            SetTextObjectText(lstRp, "tbHJDZCJ", org.hjdzcj);
            SetTextObjectText(lstRp, "tbHJDZHJ", org.hjdzzongj);
            SetTextObjectText(lstRp, "tbYTGCGJ", org.ytgcgj);
            SetTextObjectText(lstRp, "tbYTGCZJ", org.ytgczj);
            SetTextObjectText(lstRp, "tbYTGCCJ", org.ytgccj);
            SetTextObjectText(lstRp, "tbYTGCHJ", org.ytgczongj);
            SetTextObjectText(lstRp, "tbJGSJGJ", org.jgsjgj);
            SetTextObjectText(lstRp, "tbJGSJZJ", org.jgsjzj);
            SetTextObjectText(lstRp, "tbJGSJCJ", org.jgsjcj);
            SetTextObjectText(lstRp, "tbJGSJHJ", org.jgsjzongj);
            SetTextObjectText(lstRp, "tbGCCLGJ", org.gcclgj);
            SetTextObjectText(lstRp, "tbGCCLZJ", org.gcclzj);
            SetTextObjectText(lstRp, "tbGCCLCJ", org.gcclcj);
            SetTextObjectText(lstRp, "tbGCCLHJ", org.gcclzongj);
            SetTextObjectText(lstRp, "tbGCYSGJ", org.gcysgj);
            SetTextObjectText(lstRp, "tbGCYSZJ", org.gcyszj);
            SetTextObjectText(lstRp, "tbGCYSCJ", org.gcyscj);
            SetTextObjectText(lstRp, "tbGCYSHJ", org.gcyszongj);
            SetTextObjectText(lstRp, "tbQTXGGJ", org.qtxggj);
            SetTextObjectText(lstRp, "tbQTXGZJ", org.qtxgzj);
            SetTextObjectText(lstRp, "tbQTXGCJ", org.qtxgcj);
            SetTextObjectText(lstRp, "tbQTXGHJ", org.qtxgzongj);
            SetTextObjectText(lstRp, "tbZJGJ", org.jsryhjgj);
            SetTextObjectText(lstRp, "tbZJZJ", org.jsryhjzj);
            SetTextObjectText(lstRp, "tbZJCJ", org.jsryhjcj);
            SetTextObjectText(lstRp, "tbZJHJ", org.jsryhjzongji);
            // This value goes into a table cell, not a text object, so it uses SetTableCellText.
            SetTableCellText(lstRp, "cellFJSYRHJZJ", org.fjsryhjzongji);

            // The tbP5 row is filled only for authtype 1; other types keep the template text
            // there.
            if (appInfo.authtype == "1") {
                SetTextObjectText(lstRp, "tbP5GJ", org.y5gj);
                SetTextObjectText(lstRp, "tbP5ZJ", org.y5zj);
                SetTextObjectText(lstRp, "tbP5CJ", org.y5cj);
                SetTextObjectText(lstRp, "tbP5HJ", org.y5zongj);
            }

            SetTextObjectText(lstRp, "tbYWDCSB", org.ywdcsb);
            SetTextObjectText(lstRp, "tbJCCSYQ", org.jccssb);
            SetTextObjectText(lstRp, "tbJSJZT", org.jsjjztsb);
            SetTextObjectText(lstRp, "tbCLDWSB", org.cldwsb);
            SetTextObjectText(lstRp, "tbWTZTSB", org.wtztsb);
            SetTextObjectText(lstRp, "tbGZCC", org.gzccsb);
            SetTextObjectText(lstRp, "tbZLJCSB", org.zljcsb);
            SetTextObjectText(lstRp, "tbHTNJBSB", org.hntjbsb);
            SetTextObjectText(lstRp, "tbGJZZSB", org.gjzzsb);
            SetTextObjectText(lstRp, "tbDZSB", org.dzsb);
            SetTextObjectText(lstRp, "tbSJRJ", org.sjsb);
            SetTextObjectText(lstRp, "tbQT", org.qtsb);
        }

        /// <summary>
        /// Writes the same organization fields as the form pages of GetBuZhengReportInfo and
        /// GetChangeReportInfo, plus OrgDesc in tbDWJJ.
        /// </summary>
        private static void SetDWJBXXValue(ref List<FastReport.Report> lstRp, BAS_ORG org) {
            MD_KCZZ_DICTIONARY mdDic = new MD_KCZZ_DICTIONARY();
            ADP_CANTON cnBll=new ADP_CANTON();
            SetTextObjectText(lstRp, "tbDWMC", org.OrgName);
            SetTextObjectText(lstRp, "tbFR", org.FarenName);
            SetTextObjectText(lstRp, "tbFRZW", org.FarenState);
            string txt = mdDic.GetChildName("4", org.FarenZhiCheng);
            SetTextObjectText(lstRp, "tbFRZC", txt);
            SetTextObjectText(lstRp, "tbJSFRZ", org.TechManager);
            SetTextObjectText(lstRp, "tbJSFZRZW", org.TechState);
            txt = mdDic.GetChildName("4", org.TechZhicheng);
            SetTextObjectText(lstRp, "tbJSFZRZC", txt);
            SetTextObjectText(lstRp, "tbDZ", org.OrgAddress);
            SetTextObjectText(lstRp, "tbCZ", org.OrgFax);
            SetTextObjectText(lstRp, "tbYB", org.ZipCode);
            SetTextObjectText(lstRp, "tbDH", org.OrgPhone);
            SetTextObjectText(lstRp, "tbYX", org.OrgMail);
            txt = mdDic.GetChildName("5", org.orgkind);
            SetTextObjectText(lstRp, "tbDWSX", txt);
            if (!string.IsNullOrEmpty(org.canton_name)) {
                jaltaRel.Model.ADP_CANTON canton = cnBll.GetModel(org.canton_name);
                SetTextObjectText(lstRp, "tbSSXZQ", canton.ctn_name);
            }
            SetTextObjectText(lstRp, "tbJGDM", org.orgcode);
            SetTextObjectText(lstRp, "tbLXR", org.LinkMan);
            SetTextObjectText(lstRp, "tbLXRDH", org.LinkManPhone);
            SetTextObjectText(lstRp, "tbLXRSJ", org.LinkManHPhone);
            SetTextObjectText(lstRp, "tbDWJJ", org.OrgDesc);
        }

        /// <summary>
        /// Fills the front page with the organization name and the dictionary names for authtype
        /// (group 2), authgrade (group 3) and AppType (group 14). It also writes the old
        /// certificate number and the fill-in date.
        /// </summary>
        private static void SetShouYeValue(ref List<FastReport.Report> lstRp, APP_APPINFOR appInfo, BAS_ORG org) {
            MD_KCZZ_DICTIONARY mdDic = new MD_KCZZ_DICTIONARY();
            SetTextObjectText(lstRp, "tbDWMC", org.OrgName);
            string txt = mdDic.GetChildName("2", appInfo.authtype);
            SetTextObjectText(lstRp, "tbZZLB", txt);
            txt = mdDic.GetChildName("3", appInfo.authgrade);
            SetTextObjectText(lstRp, "tbSQDJ", txt);
            SetTextObjectText(lstRp, "tbYZZZH", appInfo.COldCertNO);
            txt = mdDic.GetChildName("14", appInfo.AppType);
            // Wrapped in full-width parentheses. The result is never empty, even when the lookup
            // returns nothing, so tbSQLX is always written.
            txt = "（" + txt + "）";
            SetTextObjectText(lstRp, "tbSQLX", txt);
            if (appInfo.AppDate.Year > 1000) {
                // String values here, unlike the int overload used on the cover pages.
                SetTextObjectText(lstRp, "tbTBRQN", appInfo.AppDate.Year.ToString());
                SetTextObjectText(lstRp, "tbTBRQM", appInfo.AppDate.Month.ToString());
                SetTextObjectText(lstRp, "tbTBRQD", appInfo.AppDate.Day.ToString());
            }

        }

        /// <summary>
        /// Pairs a standalone report with its tab caption.
        /// </summary>
        private static ixtaLix.FReport.ReportInfo CreateReportInfo(FastReport.Report report, string tabName) {
            return new ixtaLix.FReport.ReportInfo() {
                Report = report,
                TabName = tabName
            };
        }
        /// <summary>
        /// 为DataTable插入一个“序号”行
        /// </summary>
        /// <param name="dt"></param>
        private static void InsertSNO2Row(ref DataTable dt) {
            // A null table is ignored. Otherwise an int column SNO is added and numbered from 1,
            // so three rows get 1, 2 and 3. An empty table just gains the column.
            if (dt == null) return;
            dt.Columns.Add("SNO", typeof(Int32));
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["SNO"] = i + 1;
            }
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value) {
            // Doubles each single quote so the value stays inside a quoted SQL literal: an input
            // of a'b becomes a''b. Null passes through, and concatenating it into the query gives
            // an empty literal.
            if (value == null) return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Zero is skipped, so the cell keeps its template text instead of showing 0.
        /// </summary>
        private static void SetTableCellText(List<FastReport.Report> reports, string cellName, int iValue) {
            if (reports == null || reports.Count == 0) return;
            if (string.IsNullOrEmpty(cellName) || iValue == 0) return;
            foreach (FastReport.Report rp in reports) {
                SetTableCellText(rp, cellName, iValue.ToString());
            }
        }

        /// <summary>
        /// Each report is searched on its own, so a cell missing from one report does not stop the
        /// others.
        /// </summary>
        private static void SetTableCellText(List<FastReport.Report> reports, string cellName, string sValue) {
            if (reports == null || reports.Count == 0) return;
            foreach (FastReport.Report rp in reports) {
                SetTableCellText(rp, cellName, sValue);
            }
        }

        /// <summary>
        /// Unlike SetTextObjectText, a null or empty value is written as an empty string, which
        /// clears the cell. Objects that are missing or are not table cells are ignored.
        /// </summary>
        private static void SetTableCellText(FastReport.Report report, string cellName, string sValue) {
            if (report == null) return;
            FastReport.Table.TableCell tcell = report.FindObject(cellName) as FastReport.Table.TableCell;
            if (tcell == null) return;
            if (string.IsNullOrEmpty(sValue)) sValue = "";
            // FastReport treats square brackets in text as expression delimiters, so they are
            // swapped for the full-width 【 and 】 to print literally.
            if (sValue.IndexOf("]") > -1) sValue = sValue.Replace(']', '】');
            if (sValue.IndexOf("[") > -1) sValue = sValue.Replace('[', '【');
            tcell.Text = sValue;
        }

        /// <summary>
        /// Applies the value to each report independently; a failure on one is logged inside the
        /// per-report overload and the loop continues.
        /// </summary>
        private static void SetTextObjectText(List<FastReport.Report> lstRps, string toName, string sValue) {
            if (lstRps == null || lstRps.Count == 0) return;
            foreach (FastReport.Report rp in lstRps) {
                SetTextObjectText(rp, toName, sValue);
            }
        }

        private static void SetTextObjectText(FastReport.Report report, string toName, string sValue) {
            try {
                if (report == null) return;
                // Null or empty values are skipped, leaving whatever text the template holds.
                if (string.IsNullOrEmpty(toName) || string.IsNullOrEmpty(sValue)) return;
                FastReport.TextObject to = report.FindObject(toName) as FastReport.TextObject;
                if (to == null) return;
                if (sValue.IndexOf("]") > -1) sValue = sValue.Replace(']', '】');
                if (sValue.IndexOf("[") > -1) sValue = sValue.Replace('[', '【');
                to.Text = sValue;
            } catch (Exception ex) {
                // Exceptions are logged and swallowed so that the caller's fill sequence keeps
                // going.
                telleTo.WorkLog.Trace(ex);
            }
        }

        private static void SetTextObjectText(List<FastReport.Report> reports, string toName, int iValue) {
            if (reports == null || reports.Count == 0) return;
            foreach (FastReport.Report rp in reports) {
                SetTextObjectText(rp, toName, iValue);
            }
        }

        /// <summary>
        /// Integer version: zero is skipped, so unset counts or dates leave the template text. Any
        /// other value, negatives included, is written via ToString; for example, month 3 becomes
        /// "3".
        /// </summary>
        private static void SetTextObjectText(FastReport.Report report, string toName, int iValue) {
            try {
                if (report == null) return;
                if (string.IsNullOrEmpty(toName) || iValue == 0) return;
                FastReport.TextObject to = report.FindObject(toName) as FastReport.TextObject;
                if (to == null) return;
                to.Text = iValue.ToString();
            } catch (Exception ex) {
                telleTo.WorkLog.Trace(ex);
            }
        }
    }
}
