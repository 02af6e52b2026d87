/*
 * Moves the records of one application (its org, work items, employees, devices and their binary
 * attachments) between several places: the database, local folders, one merged PDF, a backup
 * database file, and new applications built from earlier ones. Attachment rows in ADP_SYSBINFILE
 * point by ContentUID to body rows in ADP_SYSBINFILEBODY, which several rows can share, and each
 * body's refcount is raised or lowered by delete, import, export and inheritance. Scan categories
 * are dictionary rows chosen by class: 1 for the org, 2 for employees, 3 for devices and 4 for
 * work items. An attachment falls into a category when its binfiletype equals that category's
 * child code. Backup import and export switch the shared DbHelperOleDb connection string between
 * databases, so reads and writes must stay on the right side of each switch.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

using jaltaRel.DBUtility;
using jaltaRel.Model;
using telleTo;

using iTextSharp.text.xml.simpleparser;

namespace talreRel.Tools
{
    /// <summary>
    /// 业务数据操作
    /// </summary>
    class tlDataOpration
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // A null value stays null, and each single quote is doubled, so O'Neil becomes O''Neil
            // and can sit inside a single-quoted SQL literal built by the where clauses below.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 导出附件文件到一个PDF中
        /// </summary>
        /// <param name="appInfor"></param>
        /// <param name="filePath"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool ExportBinFile2PDF(APP_APPINFOR appInfor, string filePath, ref string errorMsg)
        {
            // With no application selected, the method returns false with a message and nothing is
            // read or written.
            if (appInfor == null)
            {
                errorMsg = "未选择申请节点！";
                return false;
            }

            // The org's OrgUID goes straight into the query below, so the application must have an
            // org row for this call to succeed.
            BAS_ORG org = ixtaLix.Utils.utMeathod.GetOrg(appInfor.AppUID);

            // The class 1 categories define the PDF's sections, in list order, after
            // utMeathod.GetAppDic has processed them with this application.
            List<MD_KCZZ_DICTIONARY> lstDic = GetSMJDic(appInfor, 1);

            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            // Only attachments linked to this application's org row are fetched; work, employee
            // and device attachments never reach the PDF.
            List<ADP_SYSBINFILE> lstBinFile = bllBinFile.GetModelList(string.Format(
                "appuid='{0}'  and linktablename='{1}' and linkuid ='{2}'",
                SqlText(appInfor.AppUID),
                "BAS_ORG",
                SqlText(org.OrgUID)));

            // If the category list is empty, ExportOrg2PDF returns true before it creates any
            // file.
            return ExportOrg2PDF(filePath, lstDic, lstBinFile, ref errorMsg);
        }

        /// <summary>
        /// 导出扫描件到PDF文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="lstDic"></param>
        /// <param name="lstBinFile"></param>
        private static bool ExportOrg2PDF(string filePath, List<MD_KCZZ_DICTIONARY> lstDic, List<ADP_SYSBINFILE> lstBinFile, ref string errorMsg)
        {
            // An empty or null category list counts as success, and no file is created or
            // overwritten.
            if (lstDic == null || lstDic.Count == 0)
                return true;

            jaltaRel.BLL.ADP_SYSBINFILEBODY bllBinBody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();

            bool isOk = false;

            iTextSharp.text.Document doc = new iTextSharp.text.Document();
            // FileMode.Create replaces any existing file at filePath. The writer is created before
            // doc.Open so that the document has an output when it opens, and it is kept for
            // merging PDF attachments below.
            iTextSharp.text.pdf.PdfWriter pdfWriter = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, new FileStream(filePath, FileMode.Create));
            doc.Open();

            try
            {

                // index numbers the sections 1.1, 1.2 and so on in category order. The first
                // section is also preceded by the top-level heading.
                int index = 1;
                foreach (MD_KCZZ_DICTIONARY dic in lstDic)
                {

                    // The category name is cleaned by GetValidFileName even though here it is used
                    // only as heading text.
                    string dirName = ixtaLix.Utils.utMeathod.GetValidFileName(dic.NA_CHILD_NAME);
                    if (index == 1)
                    {
                        isOk = ixtaLix.Utils.utITextSharp.InsertText(doc, "1 单位附件");
                        isOk = ixtaLix.Utils.utITextSharp.InsertText(doc, "1." + index + " " + dirName);
                    }
                    else
                    {
                        // Each section after the first starts on a new page, so every category
                        // gets its own page even when it has no files.
                        doc.NewPage();
                        isOk = ixtaLix.Utils.utITextSharp.InsertText(doc, "1." + index + " " + dirName);
                    }

                    // ID_CHILD_CODE must parse as an integer. For example, code "12" selects
                    // attachments with binfiletype 12. A non-numeric code throws, and the catch
                    // below turns that into the export-failed message.
                    List<ADP_SYSBINFILE> lst = lstBinFile.Where(s => s.binfiletype == Convert.ToInt32(dic.ID_CHILD_CODE)).ToList();
                    if (lst == null || lst.Count == 0)
                    {
                        // An empty category keeps its heading and page but adds no content. The
                        // index still advances, so later section numbers follow category
                        // positions.
                        index++;
                        continue;
                    }


                    foreach (ADP_SYSBINFILE binFile in lst)
                    {
                        // Unlike the folder export, a missing body here aborts the whole PDF. The
                        // finally block still closes the document.
                        ADP_SYSBINFILEBODY binBody = bllBinBody.GetModel(binFile.ContentUID);
                        if (binBody == null)
                        {
                            errorMsg = "附件导出失败：" + binFile.binfilename;
                            return false;
                        }

                        // The suffix runs from the first dot, so a.b.jpg gives .b.jpg, and a name
                        // without a dot has none. Any suffix containing PDF, in any case, is
                        // merged as a PDF; everything else is inserted as an image.
                        int iPos = binFile.binfilename.IndexOf(".");
                        // For example, report.pdf gives .pdf and goes to MergePDFFile, while
                        // scan.jpg gives .jpg and goes to InsertImage.
                        string name = iPos < 0 ? "" : binFile.binfilename.Substring(iPos);

                        if (!name.ToUpper().Contains("PDF"))
                        {
                            isOk = ixtaLix.Utils.utITextSharp.InsertImage(doc, "", binBody.binfile);
                        }
                        else
                        {
                            // Merging needs the writer as well as the document, so that the
                            // attachment's pages can be imported into the output.
                            isOk = ixtaLix.Utils.utITextSharp.MergePDFFile(doc, pdfWriter, binBody.binfile);
                        }
                        // A failure from either the image insert or the PDF merge stops the export
                        // and names the file that failed.
                        if (!isOk)
                        {
                            errorMsg = "附件导出失败：" + binFile.binfilename;
                            return false;
                        }

                    }

                    index++;
                }


                // Success is reported only after every category and file has been written; the
                // finally block then closes the document.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a bad category code, is reported with its message, and
                // the method falls through to return false.
                errorMsg = "导出PDF失败：" + ex.Message;
            }
            finally
            {
                // Closing runs on each exit from the try block, including the early returns with
                // false.
                doc.Close();
            }

            // Reached only after an exception, whose message errorMsg now holds.
            return false;
        }

        /// <summary>
        /// 导出扫描件到本地
        /// </summary>
        /// <param name="appInfor"></param>
        /// <param name="filePath"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool ExportBinFile(APP_APPINFOR appInfor, string filePath, ref string errorMsg)
        {
            // With no application selected, the method returns false with a message and creates no
            // folders.
            if (appInfor == null)
            {
                errorMsg = "未选择申请节点！";
                return false;
            }

            // The destination must already exist as a directory; this method never creates
            // filePath itself.
            if (!Directory.Exists(filePath))
            {
                errorMsg = "存储路径不存在，请重新设置！";
                return false;
            }

            // The org is needed for both its name, used in the folder name, and its OrgUID, used
            // in the attachment query, so the application must have an org row.
            BAS_ORG org = ixtaLix.Utils.utMeathod.GetOrg(appInfor.AppUID);
            string zzlx = ixtaLix.Utils.utMeathod.GetZZLB(appInfor.authtype);
            string sqlx = ixtaLix.Utils.utMeathod.GetSQLX(appInfor.AppType);
            string zzdj = ixtaLix.Utils.utMeathod.GetZZDJ(appInfor.authgrade);
            string orgName = ixtaLix.Utils.utMeathod.GetValidFileName(org.OrgName);

            // The root folder name joins the org name, the type labels and a 14-digit timestamp
            // from year down to second. Exports made in different seconds therefore land in
            // separate folders, while two in the same second share one.
            string rootDir = filePath + "\\" + orgName + zzlx + zzdj + sqlx + "扫描件_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            // CreateDirectory also creates any missing parents and does nothing if the folder
            // already exists.
            Directory.CreateDirectory(rootDir);   //创建主目录

            //创建申请表文件
            string appFile = rootDir + "\\1_申请书\\1_附件";
            // Creating this nested path also creates the 1_申请书 folder, which later receives the
            // 2_工作业绩 folder beside 1_附件.
            Directory.CreateDirectory(appFile);

            List<MD_KCZZ_DICTIONARY> lstDic = GetSMJDic(appInfor, 1);

            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            List<ADP_SYSBINFILE> lstBinFile = bllBinFile.GetModelList(string.Format(
                "appuid='{0}'  and linktablename='{1}' and linkuid ='{2}'",
                SqlText(appInfor.AppUID),
                "BAS_ORG",
                SqlText(org.OrgUID)));

            // Org attachments, filtered to the org row like the PDF export, are written first; a
            // write failure stops everything that follows.
            bool isOk = ExportBinFile2Local(appFile, lstDic, lstBinFile);
            if (!isOk)
            {
                errorMsg = "导出单位附件失败！";
                return isOk;
            }
            // Only AppType "1" and "3" go on to export work items, employees and devices. Any
            // other type ends after the org attachments. Each step that fails returns its own
            // message, and files already written stay on disk.
            if (appInfor.AppType == "1" || appInfor.AppType == "3")
            {
                isOk = ExportBinFileOrgWork(appInfor, rootDir);
                if (!isOk)
                {
                    errorMsg = "导出工作业绩失败！";
                    return isOk;
                }

                isOk = ExportBinFileEmp(appInfor, rootDir);
                if (!isOk)
                {
                    errorMsg = "导出单位人员失败！";
                    return isOk;
                }

                isOk = ExportBinFileDevice(appInfor, rootDir);
                if (!isOk)
                {
                    errorMsg = "导出设备失败！";
                    return isOk;
                }
            }


            // true means every step that ran succeeded, including steps that found nothing to
            // export.
            return true;

        }

        /// <summary>
        /// 导出设备扫描件
        /// </summary>
        /// <param name="appInfo"></param>
        /// <param name="rootDir"></param>
        public static bool ExportBinFileDevice(APP_APPINFOR appInfo, string rootDir)
        {

            // The device folder is created before the empty check, so it exists even when the
            // application has no devices.
            string devicePath = rootDir + "\\3_设备仪器";
            Directory.CreateDirectory(devicePath);   //创建设备仪器目录

            jaltaRel.BLL.BAS_DEVICE bllDevice = new jaltaRel.BLL.BAS_DEVICE();
            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            // These are all devices of this application; their order sets the folder numbers
            // below.
            List<BAS_DEVICE> lstDevice = bllDevice.GetModelList("appuid ='" + SqlText(appInfo.AppUID) + "'");
            // With no devices there is nothing to export, which counts as success.
            if (lstDevice == null || lstDevice.Count == 0)
                return true;

            // All device attachments of the application are fetched in one query and then split
            // per device in memory, rather than queried once per device.
            List<ADP_SYSBINFILE> lstBinFile = bllBinFile.GetModelList(string.Format(
                "appuid='{0}'  and linktablename='{1}'",
                SqlText(appInfo.AppUID), "BAS_DEVICE"
                ));

            // Class 3 categories name the per-device subfiles; the same list is reused for every
            // device.
            List<MD_KCZZ_DICTIONARY> lstDic = GetSMJDic(appInfo, 3);
            List<ADP_SYSBINFILE> lst = null;
            bool isOk = false;
            for (int i = 0; i < lstDevice.Count; i++)
            {
                BAS_DEVICE model = lstDevice[i];
                string name = ixtaLix.Utils.utMeathod.GetValidFileName(model.devicename);
                // Folders are numbered from 1 in list order. For example, the second device, named
                // Pump, gets the folder 2_Pump, so devices with the same name still get separate
                // folders.
                string fileName = devicePath + "\\" + (i + 1).ToString() + "_" + name; //创建设备目录
                Directory.CreateDirectory(fileName);

                // The lambda reads model, but ToList runs it at once, so each device sees only its
                // own rows.
                lst = lstBinFile.Where(s => s.linkuid == model.deviceuid).ToList();
                // The first device whose export fails ends the loop with false; folders for
                // earlier devices remain.
                isOk = ExportBinFile2Local(fileName, lstDic, lst);
                if (!isOk)
                    return false;

            }

            return true;
        }

        /// <summary>
        /// 导出单位人员扫描件
        /// </summary>
        /// <param name="appInfo"></param>
        /// <param name="rootDir"></param>
        /// <returns></returns>
        public static bool ExportBinFileEmp(APP_APPINFOR appInfo, string rootDir)
        {
            // The folder is created before the empty check, so it exists even when there are no
            // employees.
            string empPath = rootDir + "\\2_单位人员";
            Directory.CreateDirectory(empPath);   //创建单位人员目录

            jaltaRel.BLL.BAS_EMP bllEmp = new jaltaRel.BLL.BAS_EMP();
            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            // These are all employees of this application, in the order that sets the folder
            // numbers.
            List<BAS_EMP> lstEmp = bllEmp.GetModelList("appuid ='" + SqlText(appInfo.AppUID) + "'");
            if (lstEmp == null || lstEmp.Count == 0)
                return true;

            BAS_EMP model = null;

            // Class 2 categories are used for employee attachments.
            List<MD_KCZZ_DICTIONARY> lstDic = GetSMJDic(appInfo, 2);
            // Every employee attachment of the application is read once and then divided per
            // employee by linkuid.
            List<ADP_SYSBINFILE> lstBinFile = bllBinFile.GetModelList(string.Format(
                "appuid='{0}'  and linktablename='{1}'",
                SqlText(appInfo.AppUID), "BAS_EMP"
                ));

            bool isOk = false;
            List<ADP_SYSBINFILE> lst = null;
            for (int i = 0; i < lstEmp.Count; i++)
            {
                model = lstEmp[i];
                // Here the employee name goes into the path as stored, while device and work-item
                // names pass through GetValidFileName first.
                string fileName = empPath + "\\" + (i + 1).ToString() + "_" + model.empname; //创建人员目录
                Directory.CreateDirectory(fileName);

                // Matching is by empuid, and ToList evaluates the filter immediately against the
                // current model.
                lst = lstBinFile.Where(s => s.linkuid == model.empuid).ToList();
                isOk = ExportBinFile2Local(fileName, lstDic, lst);
                if (!isOk)
                    return false;

            }

            return true;
        }

        /// <summary>
        /// 导出工作业绩扫描件
        /// </summary>
        /// <param name="appInfo"></param>
        /// <param name="rootDir"></param>
        /// <returns></returns>
        public static bool ExportBinFileOrgWork(APP_APPINFOR appInfo, string rootDir)
        {
            // Work items are placed inside the 1_申请书 folder, next to the org's 1_附件 folder created
            // by ExportBinFile.
            string orgPath = rootDir + "\\1_申请书\\2_工作业绩";
            Directory.CreateDirectory(orgPath);   //创建工作业绩

            jaltaRel.BLL.BAS_ORGWORK bllOrgWork = new jaltaRel.BLL.BAS_ORGWORK();
            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            // With no work items the method returns true; the 2_工作业绩 folder still exists because
            // it was created first.
            List<BAS_ORGWORK> lstOrgWork = bllOrgWork.GetModelList("appuid ='" + SqlText(appInfo.AppUID) + "'");
            if (lstOrgWork == null || lstOrgWork.Count == 0)
                return true;

            List<ADP_SYSBINFILE> lstBinFile = bllBinFile.GetModelList(string.Format(
                "appuid='{0}'  and linktablename='{1}'",
                SqlText(appInfo.AppUID), "BAS_ORGWORK"
                ));

            BAS_ORGWORK model = null;
            // Class 4 categories are used for work-item attachments.
            List<MD_KCZZ_DICTIONARY> lstDic = GetSMJDic(appInfo, 4);
            bool isOk = false;

            List<ADP_SYSBINFILE> lst = null;
            for (int i = 0; i < lstOrgWork.Count; i++)
            {
                model = lstOrgWork[i];
                string name = ixtaLix.Utils.utMeathod.GetValidFileName(model.projectname);
                // For example, the third project becomes the folder 3_<cleaned project name>.
                string fileName = orgPath + "\\" + (i + 1).ToString() + "_" + name; //创建工作业绩目录
                Directory.CreateDirectory(fileName);

                // Attachments belong to a work item when their linkuid equals its WorkUID.
                lst = lstBinFile.Where(s => s.linkuid == model.WorkUID).ToList();
                isOk = ExportBinFile2Local(fileName, lstDic, lst);
                if (!isOk)
                    return false;
            }

            return true;
        }


        /// <summary>
        /// 导出扫描件到本地
        /// </summary>
        /// <param name="fileDir"></param>
        /// <param name="lstDic"></param>
        /// <param name="lstBinFile"></param>
        private static bool ExportBinFile2Local(string fileDir, List<MD_KCZZ_DICTIONARY> lstDic, List<ADP_SYSBINFILE> lstBinFile)
        {
            // With no categories nothing is written and the call still counts as success, so
            // callers move on.
            if (lstDic == null || lstDic.Count == 0)
                return true;

            jaltaRel.BLL.ADP_SYSBINFILEBODY bllBody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();
            int index = 1;
            bool isOk = false;

            foreach (MD_KCZZ_DICTIONARY dic in lstDic)
            {
                string dirName = ixtaLix.Utils.utMeathod.GetValidFileName(dic.NA_CHILD_NAME);
                // The prefix carries the category's position and cleaned name; for example, the
                // second category Licence in folder D gives D\2_Licence_.
                string filePrefix = fileDir + "\\" + index + "_" + dirName + "_";
                // The index advances before the empty check, so prefix numbers match category
                // positions even when some categories have no files.
                index++;

                List<ADP_SYSBINFILE> lst = lstBinFile.Where(s => s.binfiletype == Convert.ToInt32(dic.ID_CHILD_CODE)).ToList();
                if (lst == null || lst.Count == 0)
                {
                    continue;
                }

                foreach (ADP_SYSBINFILE binFile in lst)
                {
                    // Attachments whose body row is missing are skipped silently here, while the
                    // PDF export aborts on them.
                    ADP_SYSBINFILEBODY binBody = bllBody.GetModel(binFile.ContentUID);
                    if (binBody == null)
                    {
                        continue;
                    }

                    string fileName = ixtaLix.Utils.utMeathod.GetValidFileName(binFile.binfilename);
                    // For example, the prefix D\2_Licence_ and the file scan.jpg give
                    // D\2_Licence_scan.jpg, before GetExpBinFileName adjusts it.
                    string expFileName = filePrefix + fileName;

                    expFileName = ixtaLix.Utils.utMeathod.GetExpBinFileName(expFileName);
                    // The first failed write returns false at once; files written before it stay
                    // in the folder.
                    isOk = ixtaLix.Utils.utMeathod.Byte2File(binBody.binfile, expFileName);
                    if (!isOk)
                        return isOk;
                }

            }

            return true;
        }

        /// <summary>
        /// 获取附件扫描件
        /// </summary>
        /// <param name="appuid"></param>
        /// <param name="linkuid"></param>
        /// <param name="linkTableName"></param>
        /// <param name="smjClass"></param>
        /// <returns></returns>
        private static List<ADP_SYSBINFILE> GetSysBinFile(string appuid, string linkuid, string linkTableName, string smjClass)
        {
            // smjClass must be numeric: Convert.ToInt32 gives 0 for null and throws for text such
            // as "a". The parsed number is inserted unquoted, while the three strings are quoted
            // and escaped.
            int iClass = Convert.ToInt32(smjClass);
            string sWhere = string.Format(
                "appuid='{0}' and linkuid='{1}' and linktablename='{2}' and binfiletype={3}",
                SqlText(appuid),
                SqlText(linkuid),
                SqlText(linkTableName),
                iClass);
            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            return bllBinFile.GetModelList(sWhere);
        }

        /// <summary>
        /// 获取扫描件类别
        /// </summary>
        /// <param name="appInfo"></param>
        /// <param name="_smjClass"></param>
        /// <returns></returns>
        private static List<MD_KCZZ_DICTIONARY> GetSMJDic(APP_APPINFOR appInfo, int _smjClass)
        {
            jaltaRel.BLL.MD_KCZZ_DICTIONARY bllDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
            // The parent code is fixed at '1', and the class is an int, so it is formatted in
            // directly without quoting.
            string sWhere = string.Format("ID_PARENT_CODE='1' and Child_Class={0}", _smjClass);
            List<MD_KCZZ_DICTIONARY> lst = bllDic.GetModelList(sWhere);
            // Only the org class (1) is further processed with the application through GetAppDic;
            // classes 2 to 4 are returned as read.
            if (_smjClass == 1)
            {
                lst = ixtaLix.Utils.utMeathod.GetAppDic(appInfo, lst);
            }
            return lst;
        }


        /// <summary>
        /// 查询是否已存在同一年度的申请
        /// </summary>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        public static bool IsSameYearApp(APP_APPINFOR appInfo)
        {
            // Any exception is logged and the method then reports false, the same answer as "no
            // same-year application".
            try
            {

                string zzlx = appInfo.authtype;
                string sqlx = appInfo.AppType;   //查询相同的申请类型
                // Only AppType "1", "3" and "5" are checked; every other type returns false
                // without a query.
                if (sqlx.Equals("1") || sqlx.Equals("3") || sqlx.Equals("5"))
                {
                    string sqdj = appInfo.authgrade;  //必须查询相同的申请等级

                    // The lookup requires the same auth type, application type and grade, and only
                    // rows with visibleflag 1, as GetHisAppInfo builds the query.
                    List<APP_APPINFOR> lst = GetHisAppInfo(zzlx, sqlx, sqdj);
                    int year = DateTime.Now.Year;
                    foreach (APP_APPINFOR model in lst)
                    {
                        // The first match whose AppDate falls in the current local calendar year
                        // ends the search with true.
                        if (model.AppDate.Year == year)
                            return true;
                    }

                }


            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }

            return false;

        }


        /// <summary>
        /// 删除申请节点数据
        /// </summary>
        /// <param name="model"></param>
        public static bool DelAppData(APP_APPINFOR model)
        {
            jaltaRel.BLL.BAS_ORGWORK bllWork = new jaltaRel.BLL.BAS_ORGWORK();
            jaltaRel.BLL.APP_APPINFOR bllApp = new jaltaRel.BLL.APP_APPINFOR();
            jaltaRel.BLL.BAS_ORG bllOrg = new jaltaRel.BLL.BAS_ORG();
            jaltaRel.BLL.BAS_EMP bllEmp = new jaltaRel.BLL.BAS_EMP();
            jaltaRel.BLL.BAS_DEVICE bllDevice = new jaltaRel.BLL.BAS_DEVICE();
            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            jaltaRel.BLL.ADP_SYSBINFILEBODY bllBinBody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();

            // Org, work, employee and device rows go before the attachments and before the
            // application row itself.
            bllOrg.DeleteByAppUID(model.AppUID);
            bllWork.DeleteByAppUID(model.AppUID);
            bllEmp.DeleteByAppUID(model.AppUID);
            bllDevice.DeleteByAppUID(model.AppUID);

            // All attachment rows of the application are read, whatever table they link to, so
            // body counts can be adjusted before the rows go.
            List<ADP_SYSBINFILE> lstBin = bllBinFile.GetModelList("appuid ='" + SqlText(model.AppUID) + "'");
            if (lstBin != null && lstBin.Count > 0)
            {
                ADP_SYSBINFILEBODY binBody = null;
                foreach (ADP_SYSBINFILE binFile in lstBin)
                {
                    // The body is re-read for each row, so a body shared by two rows of this
                    // application sees the first row's decrement.
                    binBody = bllBinBody.GetModel(binFile.ContentUID);
                    if (binBody == null)
                    {
                        continue;
                    }

                    // A refcount of 0 or 1 means this row is the last user, so the body is
                    // deleted; otherwise the count drops by one. For example, two rows sharing a
                    // body with refcount 2 first lower it to 1, and then the second row deletes
                    // it.
                    if (binBody.refcount < 2)
                    {
                        bllBinBody.Delete(binBody.contentUID);
                    }
                    else
                    {
                        binBody.refcount -= 1;
                        bllBinBody.Update(binBody);
                    }

                }

                // Attachment rows are removed only after their bodies are handled, and only when
                // some rows were found.
                bllBinFile.DeleteByAppUID(model.AppUID);

            }

            bllApp.Delete(model.AppUID);

            // The result is true whenever the method finishes; exceptions from the BLL calls are
            // not caught here.
            return true;
        }


        /// <summary>
        /// 导入备份数据
        /// </summary>
        /// <param name="impAppInfo"></param>
        /// <param name="errorMsg"></param>
        public static bool ImpBPData(APP_APPINFOR impAppInfo, out string errorMsg)
        {
            jaltaRel.BLL.BAS_ORGWORK bllOrgWork = new jaltaRel.BLL.BAS_ORGWORK();
            jaltaRel.BLL.APP_APPINFOR bllAppInfo = new jaltaRel.BLL.APP_APPINFOR();
            jaltaRel.BLL.BAS_ORG bllOrg = new jaltaRel.BLL.BAS_ORG();
            jaltaRel.BLL.BAS_EMP bllEmp = new jaltaRel.BLL.BAS_EMP();
            jaltaRel.BLL.BAS_DEVICE bllDevice = new jaltaRel.BLL.BAS_DEVICE();
            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            jaltaRel.BLL.ADP_SYSBINFILEBODY bllBinBody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();
            // errorMsg is an out parameter, so it is set to empty before any path can return.
            errorMsg = "";

            try
            {
                // These reads use whatever connection string is in effect at call time. The switch
                // to the main database comes only after every read is done.
                BAS_ORG org = ixtaLix.Utils.utMeathod.GetOrg(impAppInfo.AppUID);
                string sWhere = "appuid = '" + SqlText(impAppInfo.AppUID) + "'";
                List<BAS_ORGWORK> lstOrgWork = bllOrgWork.GetModelList(sWhere);
                List<BAS_EMP> lstEmp = bllEmp.GetModelList(sWhere);
                List<BAS_DEVICE> lstDevice = bllDevice.GetModelList(sWhere);
                List<ADP_SYSBINFILE> lstBinFile = bllBinFile.GetModelList(sWhere);

                List<ADP_SYSBINFILE> lstOrgBinFile = lstBinFile.Where(t => t.linktablename == "BAS_ORG").ToList();
                List<ADP_SYSBINFILEBODY> lstAllBinBody = new List<ADP_SYSBINFILEBODY>();
                // Each distinct body is kept once, keyed by contentUID; for example, three rows
                // sharing one ContentUID give a single entry.
                foreach (ADP_SYSBINFILE binFile in lstBinFile)
                {
                    ADP_SYSBINFILEBODY binBody = bllBinBody.GetModel(binFile.ContentUID);
                    if (binBody == null)
                    {
                        continue;
                    }

                    ADP_SYSBINFILEBODY sysBinBody = lstAllBinBody.Find(t => t.contentUID == binBody.contentUID);
                    if (sysBinBody != null)
                    {
                        continue;
                    }
                    lstAllBinBody.Add(binBody);
                }


                // From here on, every Add and Update goes to the main database. This method does
                // not switch the connection back.
                DbHelperOleDb.SetConStr(AppMain.AppVar.DBConnectString, "", "");
                // Imported applications are marked visibleflag 1, the value that GetHisAppInfo
                // filters on.
                impAppInfo.visibleflag = 1;   //导入后的数据放到历史数据中查看
                bllAppInfo.Add(impAppInfo);   //添加申请节点
                bllOrg.Add(org);              //添加单位
                bllOrgWork.AddRange(lstOrgWork);  //添加工作业绩集合
                bllEmp.AddRange(lstEmp);      //添加单位人员集合
                bllDevice.AddRange(lstDevice);  //添加单位设备集合
                bllBinFile.AddRange(lstBinFile); //添加附件集合

                // Bodies are merged by contentUID. A new one is added with the refcount it had in
                // the source, while an existing one gains that count; for example, 2 in the main
                // database plus 1 from the backup gives 3.
                foreach (ADP_SYSBINFILEBODY binBody in lstAllBinBody)
                {
                    ADP_SYSBINFILEBODY exisModel = bllBinBody.GetModel(binBody.contentUID);
                    if (exisModel == null)
                    {
                        bllBinBody.Add(binBody);
                    }
                    else
                    {
                        exisModel.refcount += binBody.refcount;
                        bllBinBody.Update(exisModel);
                    }
                }


                return true;
            }
            catch
            {
                // Every exception, whatever its cause, produces this one message. Rows added
                // before the failure are not removed here.
                errorMsg = "数据库文件结构发生改变，无法导入！";
            }

            return false;

        }

        /// <summary>
        /// 导出备份数据
        /// </summary>
        /// <param name="oriAppInfo"></param>
        /// <param name="expFileName"></param>
        public static bool ExportBPData(APP_APPINFOR oriAppInfo, string expFileName)
        {
            jaltaRel.BLL.BAS_ORGWORK bllOrgWork = new jaltaRel.BLL.BAS_ORGWORK();
            jaltaRel.BLL.APP_APPINFOR bllAppInfo = new jaltaRel.BLL.APP_APPINFOR();
            jaltaRel.BLL.BAS_ORG bllOrg = new jaltaRel.BLL.BAS_ORG();
            jaltaRel.BLL.BAS_EMP bllEmp = new jaltaRel.BLL.BAS_EMP();
            jaltaRel.BLL.BAS_DEVICE bllDevice = new jaltaRel.BLL.BAS_DEVICE();
            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            jaltaRel.BLL.ADP_SYSBINFILEBODY bllBinBody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();

            try
            {
                // The progress text is updated before each read and write stage.
                ixtaLix.Utils.utLoadWait.SetDescription("正在读取单位信息……");
                // The reads use the main database's connection, which is in effect at call time.
                BAS_ORG org = ixtaLix.Utils.utMeathod.GetOrg(oriAppInfo.AppUID);
                string sWhere = "appuid = '" + SqlText(oriAppInfo.AppUID) + "'";

                ixtaLix.Utils.utLoadWait.SetDescription("正在读取业绩信息……");
                List<BAS_ORGWORK> lstOrgWork = bllOrgWork.GetModelList(sWhere);
                ixtaLix.Utils.utLoadWait.SetDescription("正在读取人员信息……");
                List<BAS_EMP> lstEmp = bllEmp.GetModelList(sWhere);
                ixtaLix.Utils.utLoadWait.SetDescription("正在读取设备信息……");
                List<BAS_DEVICE> lstDevice = bllDevice.GetModelList(sWhere);
                ixtaLix.Utils.utLoadWait.SetDescription("正在读取附件信息……");
                List<ADP_SYSBINFILE> lstBinFile = bllBinFile.GetModelList(sWhere);

                // This map counts the attachment rows in this export that reference each body. For
                // example, two rows sharing body X give X → 2, and that count becomes the body's
                // refcount in the backup.
                Dictionary<string, int> dicBinBody = new Dictionary<string, int>();
                foreach (ADP_SYSBINFILE binFile in lstBinFile)
                {
                    ADP_SYSBINFILEBODY binBody = bllBinBody.GetModel(binFile.ContentUID);
                    if (binBody == null)
                    {
                        continue;
                    }

                    bool isExist = dicBinBody.Keys.Contains(binBody.contentUID);
                    if (!isExist)
                    {
                        dicBinBody.Add(binBody.contentUID, 1);
                    }
                    else
                    {
                        dicBinBody[binBody.contentUID] += 1;
                    }
                }

                ixtaLix.Utils.utLoadWait.SetDescription("正在生成申请信息……");
                // After this switch, every Add goes into the export file until a body read
                // switches back to the main database.
                DbHelperOleDb.SetConStr(expFileName, "", "");
                bllAppInfo.Add(oriAppInfo);   //添加申请节点

                ixtaLix.Utils.utLoadWait.SetDescription("正在生成单位信息……");
                bllOrg.Add(org);              //添加单位

                ixtaLix.Utils.utLoadWait.SetDescription("正在生成业绩信息……");
                bllOrgWork.AddRange(lstOrgWork);  //添加工作业绩集合
                ixtaLix.Utils.utLoadWait.SetDescription("正在生成人员信息……");
                bllEmp.AddRange(lstEmp);      //添加单位人员集合
                ixtaLix.Utils.utLoadWait.SetDescription("正在生成设备信息……");
                bllDevice.AddRange(lstDevice);  //添加单位设备集合
                ixtaLix.Utils.utLoadWait.SetDescription("正在生成附件信息……");
                bool isOk = bllBinFile.AddRange(lstBinFile); //添加附件集合
                // Each body is read from the main database and then written to the export file, so
                // the connection toggles twice per body and ends on the export file.
                foreach (string key in dicBinBody.Keys)
                {
                    DbHelperOleDb.SetConStr(AppMain.AppVar.DBConnectString, "", "");
                    ADP_SYSBINFILEBODY binBody = bllBinBody.GetModel(key);

                    if (binBody == null)
                    {
                        continue;
                    }
                    // The main database's refcount is replaced with the count from this export, so
                    // the backup's counts match its own attachment rows.
                    binBody.refcount = dicBinBody[key];

                    DbHelperOleDb.SetConStr(expFileName, "", "");
                    bllBinBody.Add(binBody);

                }

                //清除系统最大流水号
                string sql = "update MGR_GLBPARA set GlbParaUID ='10000' where GlbParaUID <> '10000' ";
                // The connection still points at the export file, so only the copy's MGR_GLBPARA
                // rows are changed.
                DbHelperOleDb.ExecuteSql(sql);

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as false; the finally block still restores
                // the connection.
                WorkLog.Trace(ex);
            }
            finally
            {
                // On every exit, success or failure, the shared connection goes back to the main
                // database.
                DbHelperOleDb.SetConStr(AppMain.AppVar.DBConnectString, "", "");
            }

            return false;
        }

        /// <summary>
        /// 是否存在可继承数据
        /// </summary>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        public static bool IsExistInheritData(APP_APPINFOR appInfo)
        {
            // Exceptions are logged and reported as false, as if no history existed.
            try
            {
                string zzlx = appInfo.authtype;
                string sqlx = appInfo.AppType;
                string sqdj = appInfo.authgrade;

                //查询选择相同的资质类型，申请类型，申请等级
                List<APP_APPINFOR> lstHisApp = GetHisAppInfo(zzlx, sqlx, sqdj);
                // The searches go from the narrowest match to the broadest, and the first
                // non-empty result returns true.
                if (lstHisApp != null && lstHisApp.Count > 0)
                    return true;

                //查询工程类相同转化和一体化
                if (sqlx == "1")
                {
                    // AppType "1" looks for type "3" history and vice versa, with the same auth
                    // type and any grade.
                    lstHisApp = GetHisAppInfo(zzlx, "3", null);
                }
                else if (sqlx == "3")
                {
                    lstHisApp = GetHisAppInfo(zzlx, "1", null);
                }
                else
                {
                    // Other types skip the cross-type search; a null list fails the check that
                    // follows.
                    lstHisApp = null;
                }

                if (lstHisApp != null && lstHisApp.Count > 0)
                    return true;


                //查询相同的资质类型和申请类型
                lstHisApp = GetHisAppInfo(zzlx, sqlx, null);
                // Passing null drops that filter in GetHisAppInfo, so this matches any grade.
                if (lstHisApp != null && lstHisApp.Count > 0)
                    return true;

                //查询相同的申请类型，申请等级
                lstHisApp = GetHisAppInfo(null, sqlx, sqdj);
                // This search matches any auth type with the same application type and grade.
                if (lstHisApp != null && lstHisApp.Count > 0)
                    return true;

                //查询相同的申请类型
                lstHisApp = GetHisAppInfo(null, sqlx, null);
                // This widest search keeps only the application type, along with the visibleflag
                // filter that is always applied.
                if (lstHisApp != null && lstHisApp.Count > 0)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }

            return false;
        }

        /// <summary>
        /// 继承历史数据
        /// </summary>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        public static bool InheritHisOrgInfo(APP_APPINFOR appInfo)
        {

            jaltaRel.BLL.APP_APPINFOR bllAppInfo = new jaltaRel.BLL.APP_APPINFOR();

            // An empty where string is passed, so the template is chosen from the whole
            // application list as GetModelList returns it.
            List<APP_APPINFOR> lstHisApp = bllAppInfo.GetModelList("");
            // With no applications there is nothing to inherit from, and the result is false.
            if (lstHisApp == null || lstHisApp.Count == 0)
                return false;

            try
            {
                //以最新申请的申请节点为模板
                APP_APPINFOR impAppInfo = lstHisApp[lstHisApp.Count - 1];
                // The template is the last element of that list. InheritAppInfo copies its fields
                // into appInfo but keeps appInfo's UID, type, auth type, grade and date.
                InheritAppInfo(ref appInfo, impAppInfo);
                // Passing each AppUID as the link UID copies only attachments linked directly to
                // the template application.
                InheritBinFile(appInfo.AppUID, appInfo.AppUID, impAppInfo.AppUID, impAppInfo.AppUID);
                // The org row and its own attachments are copied next. No devices, employees or
                // work items are inherited on this path.
                InheritOrg(appInfo.AppUID, impAppInfo.AppUID);

                //清空历史数据
                appInfo.COldCertNO = "";
                // The change-related fields copied from the template are blanked so they do not
                // carry over into the new application.
                appInfo.BLoseDesc = "";
                appInfo.COldOrgName = "";
                appInfo.COldAddress = "";
                appInfo.COldFaRen = "";
                appInfo.COldTechManager = "";
                appInfo.CNewAddress = "";
                appInfo.CNewFaRen = "";
                appInfo.CNewOrgName = "";
                appInfo.CNewTechManager = "";


                return true;
            }
            catch (Exception ex)
            {
                // Rows written before a failure remain; the method only logs the exception and
                // reports false.
                WorkLog.Trace(ex);
                return false;
            }
        }


        /// <summary>
        /// 继承历史数据
        /// </summary>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        public static bool InheritHisData(APP_APPINFOR appInfo)
        {
            try
            {
                jaltaRel.BLL.BAS_DEVICE bllDevice = new jaltaRel.BLL.BAS_DEVICE();
                jaltaRel.BLL.BAS_EMP bllEmp = new jaltaRel.BLL.BAS_EMP();
                jaltaRel.BLL.BAS_ORGWORK bllOrgWork = new jaltaRel.BLL.BAS_ORGWORK();
                string zzlx = appInfo.authtype;
                string sqlx = appInfo.AppType;
                string sqdj = appInfo.authgrade;

                //查询选择相同的资质类型，申请类型，申请等级
                List<APP_APPINFOR> lstHisApp = GetHisAppInfo(zzlx, sqlx, sqdj);
                // An exact match on auth type, application type and grade uses only the first
                // match as the template for every kind of data.
                if (lstHisApp != null && lstHisApp.Count > 0)
                {
                    //以最新申请的申请节点为模板
                    APP_APPINFOR impAppInfo = lstHisApp[0];
                    InheritAppInfo(ref appInfo, impAppInfo);
                    InheritBinFile(appInfo.AppUID, appInfo.AppUID, impAppInfo.AppUID, impAppInfo.AppUID);
                    InheritOrg(appInfo.AppUID, impAppInfo.AppUID);

                    // Only AppType "1" and "3" also copy devices, employees and work items, all
                    // taken from that single template.
                    if (sqlx == "1" || sqlx == "3")
                    {
                        string sWhere = "appuid ='" + SqlText(impAppInfo.AppUID) + "'";
                        List<BAS_DEVICE> lstDevice = bllDevice.GetModelList(sWhere);
                        InheritDevice(appInfo.AppUID, lstDevice);

                        List<BAS_EMP> lstEmp = bllEmp.GetModelList(sWhere);
                        InheritEmp(appInfo.AppUID, lstEmp);
                        List<BAS_ORGWORK> lstOrgWork = bllOrgWork.GetModelList(sWhere);
                        InheritOrgWork(appInfo.AppUID, lstOrgWork);
                    }

                    return true;
                }

                //查询工程类相同转化和一体化
                if (sqlx == "1")
                {
                    // When there is no exact match, types "1" and "3" look at each other's history
                    // with the same auth type and grade.
                    lstHisApp = GetHisAppInfo(zzlx, "3", sqdj);
                }
                else if (sqlx == "3")
                {
                    lstHisApp = GetHisAppInfo(zzlx, "1", sqdj);
                }
                else
                {
                    lstHisApp = null;
                }

                if (lstHisApp != null && lstHisApp.Count > 0)
                {
                    // From this fallback onward, InheritData takes application and org data from
                    // the first match, but devices and employees from all matches.
                    InheritData(ref appInfo, lstHisApp, true);
                    return true;
                }

                //查询相同的资质类型和申请类型
                lstHisApp = GetHisAppInfo(zzlx, sqlx, null);
                // Same auth type and application type at any grade; work items are still
                // inherited.
                if (lstHisApp != null && lstHisApp.Count > 0)
                {
                    InheritData(ref appInfo, lstHisApp, true);
                    return true;
                }


                //查询相同的申请类型，申请等级
                lstHisApp = GetHisAppInfo(null, sqlx, sqdj);
                // From here on, auth type is ignored and work items are not inherited (false).
                if (lstHisApp != null && lstHisApp.Count > 0)
                {
                    InheritData(ref appInfo, lstHisApp, false);
                    return true;
                }

                //查询相同的申请类型
                lstHisApp = GetHisAppInfo(null, sqlx, null);
                // This widest search keeps only the application type.
                if (lstHisApp != null && lstHisApp.Count > 0)
                {
                    InheritData(ref appInfo, lstHisApp, false);
                    return true;
                }

                // true is returned even when no history matched, so true does not mean anything
                // was copied; false comes only after an exception.
                return true;
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }

            return false;

        }

        /// <summary>
        /// 继承数据
        /// </summary>
        /// <param name="appInfo"></param>
        /// <param name="lstHisAppInfo"></param>
        private static void InheritData(ref APP_APPINFOR appInfo,
            List<APP_APPINFOR> lstHisAppInfo, bool isInheritOrgWork)
        {
            jaltaRel.BLL.BAS_DEVICE bllDevice = new jaltaRel.BLL.BAS_DEVICE();
            jaltaRel.BLL.BAS_EMP bllEmp = new jaltaRel.BLL.BAS_EMP();
            jaltaRel.BLL.BAS_ORGWORK bllOrgWork = new jaltaRel.BLL.BAS_ORGWORK();
            string sqlx = appInfo.AppType;

            // The first match supplies the application fields and the org, while every match
            // contributes devices, employees and, optionally, work items.
            APP_APPINFOR impAppInfo = lstHisAppInfo[0];
            InheritAppInfo(ref appInfo, impAppInfo);
            InheritBinFile(appInfo.AppUID, appInfo.AppUID, impAppInfo.AppUID, impAppInfo.AppUID);
            InheritOrg(appInfo.AppUID, impAppInfo.AppUID);

            if (sqlx == "1" || sqlx == "3")
            {
                List<BAS_DEVICE> lstDevice = new List<BAS_DEVICE>();
                List<BAS_EMP> lstEmp = new List<BAS_EMP>();
                List<BAS_ORGWORK> lstOrgWork = new List<BAS_ORGWORK>();

                string sWhere = "";
                List<BAS_DEVICE> lstImpDevice = null;
                List<BAS_EMP> lstImpEmp = null;
                List<BAS_ORGWORK> lstImpOrgWork = null;

                // Rows from each matching application are gathered before anything is written.
                // Union removes only items that compare equal under the model type's equality.
                foreach (APP_APPINFOR model in lstHisAppInfo)
                {
                    sWhere = "appuid ='" + SqlText(model.AppUID) + "'";
                    lstImpDevice = bllDevice.GetModelList(sWhere);
                    if (lstImpDevice != null && lstImpDevice.Count > 0)
                    {
                        lstDevice = lstDevice.Union(lstImpDevice).ToList();
                    }

                    lstImpEmp = bllEmp.GetModelList(sWhere);
                    if (lstImpEmp != null && lstImpEmp.Count > 0)
                    {
                        lstEmp = lstEmp.Union(lstImpEmp).ToList();
                    }

                    // When isInheritOrgWork is false, work items are neither read nor copied.
                    if (isInheritOrgWork)
                    {
                        lstImpOrgWork = bllOrgWork.GetModelList(sWhere);
                        if (lstImpOrgWork != null && lstImpOrgWork.Count > 0)
                        {
                            lstOrgWork = lstOrgWork.Union(lstImpOrgWork).ToList();
                        }
                    }
                }

                // Each copied item keeps its source AppUID, so the Inherit methods can find its
                // attachments in the application it came from.
                InheritDevice(appInfo.AppUID, lstDevice);
                InheritEmp(appInfo.AppUID, lstEmp);

                if (isInheritOrgWork)
                {
                    InheritOrgWork(appInfo.AppUID, lstOrgWork);
                }
            }
        }

        /// <summary>
        /// 获取符合条件的历史申请
        /// </summary>
        /// <param name="zzlx"></param>
        /// <param name="sqlx"></param>
        /// <param name="sqdj"></param>
        private static List<APP_APPINFOR> GetHisAppInfo(string zzlx, string sqlx, string sqdj)
        {
            jaltaRel.BLL.APP_APPINFOR bllApp = new jaltaRel.BLL.APP_APPINFOR();
            // The visibleflag 1 filter is always applied. A null or empty argument drops its own
            // filter; for example, (null, "1", null) gives "visibleflag = 1  and AppType = '1'".
            string sWhere = "visibleflag = 1 ";

            if (!string.IsNullOrEmpty(sqlx))
            {
                sWhere += string.Format(" and AppType = '{0}'", SqlText(sqlx));
            }

            if (!string.IsNullOrEmpty(zzlx))
            {
                sWhere += " and authtype ='" + SqlText(zzlx) + "'";
            }

            if (!string.IsNullOrEmpty(sqdj))
            {
                sWhere += " and authgrade ='" + SqlText(sqdj) + "'";
            }

            // The caller receives whatever GetModelList returns; every caller checks for null as
            // well as for an empty list.
            List<APP_APPINFOR> lstHisApp = bllApp.GetModelList(sWhere);

            return lstHisApp;

        }

        /// <summary>
        /// 继承申请节点
        /// </summary>
        /// <param name="appInfo"></param>
        /// <param name="hisAppInfo"></param>
        private static void InheritAppInfo(ref APP_APPINFOR appInfo, APP_APPINFOR hisAppInfo)
        {
            jaltaRel.BLL.APP_APPINFOR bllApp = new jaltaRel.BLL.APP_APPINFOR();
            APP_APPINFOR model = null;

            // model is filled from appInfo before the history is copied over appInfo, so it can
            // restore the new application's identity fields afterwards.
            model = bllApp.CopyTo(appInfo, model);
            bllApp.CopyTo(hisAppInfo, appInfo);

            // The UID, type, auth type, grade and date of the new application survive the copy;
            // every other field comes from the history. visibleflag is set to 1 either way.
            appInfo.AppUID = model.AppUID;
            appInfo.AppType = model.AppType;
            appInfo.authtype = model.authtype;
            appInfo.authgrade = model.authgrade;
            appInfo.visibleflag = 1;
            appInfo.AppDate = model.AppDate;

        }

        /// <summary>
        /// 继承附件
        /// </summary>
        /// <param name="appUID"></param>
        /// <param name="linkUID"></param>
        /// <param name="hisLinkUID"></param>
        /// <param name="hisAppUID"></param>
        private static void InheritBinFile(string appUID, string linkUID, string hisLinkUID, string hisAppUID)
        {
            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            jaltaRel.BLL.ADP_SYSBINFILEBODY bllBinBody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();

            // The rows are selected by the old application and the old link target. For
            // application-level files, callers pass the AppUID as both values.
            string sWhere = "appuid ='" + SqlText(hisAppUID) + "' and linkuid = '" + SqlText(hisLinkUID) + "'";
            List<ADP_SYSBINFILE> lstBin = bllBinFile.GetModelList(sWhere);
            if (lstBin == null || lstBin.Count == 0)
                return;

            foreach (ADP_SYSBINFILE model in lstBin)
            {
                // The copy gets a fresh binfileuid and the new link and application, but keeps
                // ContentUID, so the body is shared rather than duplicated.
                ADP_SYSBINFILE newModel = bllBinFile.Copy(model);
                newModel.binfileuid = Guid.NewGuid().ToString();
                newModel.linkuid = linkUID;
                newModel.AppUID = appUID;

                ADP_SYSBINFILEBODY binBody = bllBinBody.GetModel(newModel.ContentUID);
                // A file whose body is missing is not copied.
                if (binBody == null)
                    continue;

                // The body's count is raised by one for each copied row and saved before the row
                // is added. DelAppData later lowers it by one for each row it removes.
                binBody.refcount += 1;
                bllBinBody.Update(binBody);
                bllBinFile.Add(newModel);

            }


        }

        /// <summary>
        /// 继承单位信息
        /// </summary>
        /// <param name="appUID"></param>
        /// <param name="hisAppUID"></param>
        private static void InheritOrg(string appUID, string hisAppUID)
        {
            jaltaRel.BLL.BAS_ORG bllOrg = new jaltaRel.BLL.BAS_ORG();

            // Without a history org there is nothing to copy, and its attachments are skipped too.
            BAS_ORG model = ixtaLix.Utils.utMeathod.GetOrg(hisAppUID);
            if (model == null)
                return;

            BAS_ORG newModel = bllOrg.Copy(model);
            if (newModel == null)
                return;

            newModel.AppUID = appUID;
            // A fresh OrgUID keeps the new row distinct; the old OrgUID is still needed below to
            // find the org's attachments.
            newModel.OrgUID = Guid.NewGuid().ToString();


            // Each of the nine groups of three counts (ending gj, zj and cj) is zeroed in the
            // copy, and its old sum goes to the group's zongj field. For example, 2, 3 and 1
            // become 0, 0, 0 with a total of 6.
            newModel.gcdzgj = 0;
            newModel.gcdzzj = 0;
            newModel.gcdzcj = 0;
            newModel.gcdzzongj = model.gcdzgj + model.gcdzzj + model.gcdzcj;

            newModel.swdzgj = 0;
            newModel.swdzzj = 0;
            newModel.swdzcj = 0;
            newModel.swdzzongj = model.swdzgj + model.swdzzj + model.swdzcj;

            newModel.hjdzgj = 0;
            newModel.hjdzzj = 0;
            newModel.hjdzcj = 0;
            newModel.hjdzzongj = model.hjdzzj + model.hjdzgj + model.hjdzcj;

            newModel.ytgcgj = 0;
            newModel.ytgczj = 0;
            newModel.ytgccj = 0;
            newModel.ytgczongj = model.ytgczj + model.ytgcgj + model.ytgccj;

            newModel.jgsjgj = 0;
            newModel.jgsjzj = 0;
            newModel.jgsjcj = 0;
            newModel.jgsjzongj = model.jgsjgj + model.jgsjzj + model.jgsjcj;

            newModel.gcclgj = 0;
            newModel.gcclzj = 0;
            newModel.gcclcj = 0;
            newModel.gcclzongj = model.gcclzj + model.gcclgj + model.gcclcj;

            newModel.gcysgj = 0;
            newModel.gcyszj = 0;
            newModel.gcyscj = 0;
            newModel.gcyszongj = model.gcysgj + model.gcyszj + model.gcyscj;

            newModel.qtxggj = 0;
            newModel.qtxgzj = 0;
            newModel.qtxgcj = 0;
            newModel.qtxgzongj = model.qtxgzj + model.qtxggj + model.qtxgcj;

            newModel.y5gj = 0;
            newModel.y5zj = 0;
            newModel.y5cj = 0;
            newModel.y5zongj = model.y5zj + model.y5gj + model.y5cj;

            // These twelve fields are zeroed outright, with no total kept.
            newModel.ywdcsb = 0;
            newModel.jccssb = 0;
            newModel.jsjjztsb = 0;
            newModel.cldwsb = 0;
            newModel.wtztsb = 0;
            newModel.gzccsb = 0;
            newModel.zljcsb = 0;
            newModel.hntjbsb = 0;
            newModel.gjzzsb = 0;
            newModel.dzsb = 0;
            newModel.sjsb = 0;
            newModel.qtsb = 0;

            // The org row is added before its attachments are copied; a failure in InheritBinFile
            // leaves the org row in place.
            bllOrg.Add(newModel);
            // The org's own attachments are linked to its OrgUID: the copies follow the new one.
            InheritBinFile(appUID, newModel.OrgUID, model.OrgUID, hisAppUID);

        }


        /// <summary>
        /// 继承工作业绩
        /// </summary>
        /// <param name="appUID"></param>
        /// <param name="lstModel"></param>
        public static void InheritOrgWork(string appUID, List<BAS_ORGWORK> lstModel)
        {
            jaltaRel.BLL.BAS_ORGWORK bllOrgWork = new jaltaRel.BLL.BAS_ORGWORK();
            // A null list ends here, and an empty list simply runs the loop zero times.
            if (lstModel == null)
                return;

            BAS_ORGWORK newModel = null;
            foreach (BAS_ORGWORK model in lstModel)
            {
                newModel = bllOrgWork.Copy(model);
                newModel.AppUID = appUID;
                // Each work item gets a fresh WorkUID, and its attachments are relinked to that
                // new UID.
                newModel.WorkUID = Guid.NewGuid().ToString();
                bllOrgWork.Add(newModel);

                // Attachments are looked up under the source item's own AppUID, so items gathered
                // from several applications by InheritData each find their files.
                InheritBinFile(appUID, newModel.WorkUID, model.WorkUID, model.AppUID);

            }
        }

        /// <summary>
        /// 继承单位人员
        /// </summary>
        /// <param name="appUID"></param>
        /// <param name="lstModel"></param>
        public static void InheritEmp(string appUID, List<BAS_EMP> lstModel)
        {
            jaltaRel.BLL.BAS_EMP bllEmp = new jaltaRel.BLL.BAS_EMP();
            // With a null or empty list there is nothing to copy.
            if (lstModel == null || lstModel.Count == 0)
                return;

            BAS_EMP newModel = null;
            foreach (BAS_EMP model in lstModel)
            {
                newModel = bllEmp.Copy(model);
                newModel.AppUID = appUID;
                // Each employee gets a fresh empuid, and the copied attachments link to it.
                newModel.empuid = Guid.NewGuid().ToString();
                bllEmp.Add(newModel);

                // The old empuid and its application identify the source attachments, so each copy
                // keeps sharing the same bodies.
                InheritBinFile(appUID, newModel.empuid, model.empuid, model.AppUID);

            }

        }

        /// <summary>
        /// 继承单位设备
        /// </summary>
        /// <param name="appUID"></param>
        /// <param name="lstModel"></param>
        private static void InheritDevice(string appUID, List<BAS_DEVICE> lstModel)
        {
            jaltaRel.BLL.BAS_DEVICE bllDevice = new jaltaRel.BLL.BAS_DEVICE();
            // With a null or empty list there is nothing to copy.
            if (lstModel == null || lstModel.Count == 0)
                return;

            BAS_DEVICE newModel = null;
            foreach (BAS_DEVICE model in lstModel)
            {
                newModel = bllDevice.Copy(model);
                // A device that Copy cannot duplicate is skipped, along with its attachments, and
                // the loop continues.
                if (newModel == null)
                    continue;
                newModel.AppUID = appUID;
                newModel.deviceuid = Guid.NewGuid().ToString();
                bllDevice.Add(newModel);

                // The device's attachments follow its new deviceuid, and each copied row raises
                // its body's refcount.
                InheritBinFile(appUID, newModel.deviceuid, model.deviceuid, model.AppUID);

            }

        }




    }
}
