/*
 * Copies data from earlier applications into a new one. InheritHisData searches visible records of
 * the same AppType in up to four tiers: authtype plus authgrade, then authtype alone, then
 * authgrade alone, then AppType alone. It stops at the first tier that returns any rows. Base
 * fields from the first match are written into appInfo in memory and handed back through ref;
 * nothing here saves appInfo itself. The org, devices, staff and workplaces are added as new rows
 * with fresh GUIDs, and each new row's attachments follow through InheritBinFile. The public
 * overloads that take two UIDs import staff or devices between existing applications and report
 * problems through errorMsg.
 */
using jaltaRel.Model;
using telleTo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ixtaLix.Utils
{
    /// <summary>
    /// Every method is static and creates its own BLL objects, so no state is kept between calls.
    /// </summary>
    public class utInheritData
    {
        /// <summary>
        /// 继承历史数据
        /// </summary>
        public static bool InheritHisData(APP_APPINFOR appInfo)
        {
            // Any exception in any step is logged and turned into false. Rows already added before
            // the failure are not removed here.
            try
            {
                jaltaRel.BLL.BAS_DEVICE dBasDevice = new jaltaRel.BLL.BAS_DEVICE();
                jaltaRel.BLL.BAS_EMP dBasEmp = new jaltaRel.BLL.BAS_EMP();
                jaltaRel.BLL.BAS_ORGWORK dBasOrgwork = new jaltaRel.BLL.BAS_ORGWORK();

                // These three values are the search keys: zzlx filters on authtype, sqlx on
                // AppType and sqdj on authgrade.
                string zzlx = appInfo.authtype;
                string sqlx = appInfo.AppType;
                string sqdj = appInfo.authgrade;

                //查找同机构同申请类型 历史审批通过的申请数据
                List<APP_APPINFOR> lstHisAppInfo = GetHisAppInfo(zzlx, sqlx, sqdj);
                // This is the first tier, where all three keys match.
                if (lstHisAppInfo != null && lstHisAppInfo.Count > 0)
                {
                    // Only the first record returned supplies base info, attachments and org. Its
                    // position depends on the order the data layer returns.
                    APP_APPINFOR hisAppInfo = lstHisAppInfo[0];

                    //继承基础信息
                    InheritAppInfo(ref appInfo, hisAppInfo);
                    //继承附件
                    InheritBinFile(appInfo.AppUID, appInfo.AppUID, hisAppInfo.AppUID, hisAppInfo.AppUID);
                    //继承发证机关
                    InheritOrg(appInfo.AppUID, hisAppInfo.AppUID);

                    //继承设备，人员，工作场所
                    if (sqlx == "1" || sqlx == "3")
                    {
                        // On this tier, devices, staff and workplaces come from the first record
                        // only. The later tiers use InheritData, which gathers them from every
                        // matched record.
                        string strWhere = "appuid ='" + EscapeSql(hisAppInfo.AppUID) + "'";
                        //继承设备
                        List<BAS_DEVICE> lstBasDevice = dBasDevice.GetModelList(strWhere);
                        InheritDevice(appInfo.AppUID, lstBasDevice);
                        //继承人员
                        List<BAS_EMP> lstBasEmp = dBasEmp.GetModelList(strWhere);
                        InheritEmp(appInfo.AppUID, lstBasEmp);
                        //继承工作场所
                        List<BAS_ORGWORK> lstBasOrgWork = dBasOrgwork.GetModelList(strWhere);
                        InheritOrgWork(appInfo.AppUID, lstBasOrgWork);
                    }

                    // The first tier has inherited, so the looser tiers below are never tried.
                    return true;
                }
                else
                {
                    //继承同机构同申请类型 历史审批通过的申请数据(制作、生产)
                    lstHisAppInfo = GetHisAppInfo(zzlx, sqlx, null);
                    // This is the second tier, which matches authtype and ignores the grade. It is
                    // the only fallback tier that also copies workplaces.
                    if (lstHisAppInfo != null && lstHisAppInfo.Count > 0)
                    {
                        InheritData(ref appInfo, lstHisAppInfo, true);
                    }
                    else
                    {
                        //继承同机构同申请类型 历史审批通过的申请数据
                        lstHisAppInfo = GetHisAppInfo(null, sqlx, sqdj);

                        // This is the third tier, which matches authgrade and ignores authtype.
                        // Workplaces are not copied.
                        if (lstHisAppInfo != null && lstHisAppInfo.Count > 0)
                        {
                            InheritData(ref appInfo, lstHisAppInfo, false);
                        }
                        else
                        {
                            //继承同机构同申请类型 历史审批通过的申请数据（级别，机构类型）
                            lstHisAppInfo = GetHisAppInfo(null, sqlx, null);

                            // This is the last tier, where AppType alone is enough.
                            if (lstHisAppInfo != null && lstHisAppInfo.Count > 0)
                            {
                                InheritData(ref appInfo, lstHisAppInfo, false);
                            }
                        }
                    }

                    // True is returned even when no tier found anything, so false only ever means
                    // an exception was caught.
                    return true;
                }
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                return false;
            }
        }

        /// <summary>
        /// Base info, attachments and org come from the first record only. Devices and staff are
        /// gathered from every matched record, and workplaces only when isInheritOrgWork is set.
        /// </summary>
        private static void InheritData(ref APP_APPINFOR appInfo, List<APP_APPINFOR> lstHisAppInfo, bool isInheritOrgWork)
        {
            jaltaRel.BLL.BAS_DEVICE dBasDevice = new jaltaRel.BLL.BAS_DEVICE();
            jaltaRel.BLL.BAS_EMP dBasEmp = new jaltaRel.BLL.BAS_EMP();
            jaltaRel.BLL.BAS_ORGWORK dBasOrgwork = new jaltaRel.BLL.BAS_ORGWORK();
            string sqlx = appInfo.AppType;

            // Every caller checks Count > 0 first, so index 0 always exists here.
            APP_APPINFOR hisAppInfo = lstHisAppInfo[0];

            //继承基础信息
            InheritAppInfo(ref appInfo, hisAppInfo);
            //继承附件
            InheritBinFile(appInfo.AppUID, appInfo.AppUID, hisAppInfo.AppUID, hisAppInfo.AppUID);
            //继承发证机关
            InheritOrg(appInfo.AppUID, hisAppInfo.AppUID);

            // Only AppType "1" or "3" brings over devices, staff and workplaces. Any other type
            // gets base info, attachments and org only.
            if (sqlx == "1" || sqlx == "3")
            {
                // These lists collect rows across all matched applications before a single copy
                // pass runs.
                List<BAS_DEVICE> lstBasDevice = new List<BAS_DEVICE>();
                List<BAS_EMP> lstBasEmp = new List<BAS_EMP>();
                List<BAS_ORGWORK> lstBasOrgWork = new List<BAS_ORGWORK>();
                foreach (APP_APPINFOR model in lstHisAppInfo)
                {
                    string strWhere = "appuid ='" + EscapeSql(model.AppUID) + "'";

                    // Devices are appended without removing duplicates. A device found under three
                    // historic applications is therefore copied three times.
                    List<BAS_DEVICE> tarLstBasDevice = dBasDevice.GetModelList(strWhere);
                    if (tarLstBasDevice != null && tarLstBasDevice.Count > 0)
                        lstBasDevice.AddRange(tarLstBasDevice);

                    List<BAS_EMP> tarLstBasEmp = dBasEmp.GetModelList(strWhere);
                    if (tarLstBasEmp != null && tarLstBasEmp.Count > 0)
                    {
                        // Union removes only entries that are equal under BAS_EMP's own equality,
                        // which is reference equality unless the model overrides it.
                        lstBasEmp = lstBasEmp.Union(tarLstBasEmp).ToList();
                    }

                    if (isInheritOrgWork)
                    {
                        // Workplaces are queried only when the caller asked for them, so the other
                        // tiers skip this lookup.
                        List<BAS_ORGWORK> tarLstBasOrgWork = dBasOrgwork.GetModelList(strWhere);
                        if (tarLstBasOrgWork != null && tarLstBasOrgWork.Count > 0)
                            lstBasOrgWork.AddRange(tarLstBasOrgWork);
                    }
                }

                //继承设备
                InheritDevice(appInfo.AppUID, lstBasDevice);
                //继承人员
                InheritEmp(appInfo.AppUID, lstBasEmp);
                //继承工作场所
                if (isInheritOrgWork)
                {
                    // Each workplace copy also brings its attachments, as InheritOrgWork does
                    // below.
                    InheritOrgWork(appInfo.AppUID, lstBasOrgWork);
                }
            }
        }

        //获取历史申请信息
        private static List<APP_APPINFOR> GetHisAppInfo(string zzlx, string sqlx, string sqdj)
        {
            // Null sqlx passes through EscapeSql unchanged and is formatted as an empty string, so
            // the AppType filter becomes ''.
            jaltaRel.BLL.APP_APPINFOR dApp_appinfor = new jaltaRel.BLL.APP_APPINFOR();
            // Only visible records of the same AppType are searched. Null or empty zzlx or sqdj
            // leaves that filter out. There is no filter on approval state or organisation.
            string strWhere = string.Format("visibleflag = 1 and AppType = '{0}'", EscapeSql(sqlx));

            // A null or empty authtype simply drops this condition, which is how the looser tiers
            // are built.
            if (!string.IsNullOrEmpty(zzlx))
            {
                strWhere += " and authtype ='" + EscapeSql(zzlx) + "'";
            }

            if (!string.IsNullOrEmpty(sqdj))
            {
                strWhere += " and authgrade ='" + EscapeSql(sqdj) + "'";

            }

            // The list is returned as the data layer gives it. Callers test both null and empty.
            List<jaltaRel.Model.APP_APPINFOR> lsthisAppInfo = dApp_appinfor.GetModelList(strWhere);
            return lsthisAppInfo;
        }

        //转义SQL字符串中的单引号
        private static string EscapeSql(string value)
        {
            // Doubling single quotes keeps the value inside the '...' literal it is concatenated
            // into.
            return value == null ? null : value.Replace("'", "''");
        }

        //继承基础信息
        private static void InheritAppInfo(ref APP_APPINFOR appInfo, APP_APPINFOR hisAppInfo)
        {
            // After this method runs, every field of appInfo holds the historic value except those
            // restored below.
            jaltaRel.BLL.APP_APPINFOR dApp_appinfor = new jaltaRel.BLL.APP_APPINFOR();
            APP_APPINFOR oldAppInfo = null;
            // The new application's own fields are saved first, because the next CopyTo overwrites
            // appInfo with the historic values.
            oldAppInfo = dApp_appinfor.CopyTo(appInfo, oldAppInfo);
            // This overwrites appInfo with the historic record's values.
            dApp_appinfor.CopyTo(hisAppInfo, appInfo);
            // The new application keeps its own identity, type, state, authtype, authgrade and
            // date. visibleflag is forced to 1 whatever either record held.
            appInfo.AppUID = oldAppInfo.AppUID;
            appInfo.AppType = oldAppInfo.AppType;
            appInfo.AppState = oldAppInfo.AppState;
            appInfo.authtype = oldAppInfo.authtype;
            appInfo.authgrade = oldAppInfo.authgrade;
            appInfo.visibleflag = 1;
            appInfo.AppDate = oldAppInfo.AppDate;
        }

        //继承附件
        private static void InheritBinFile(string appUID, string linkUID, string hisLinkUID, string hisAppUID)
        {
            jaltaRel.BLL.ADP_SYSBINFILE dAdp_sysbinfile = new jaltaRel.BLL.ADP_SYSBINFILE();
            jaltaRel.BLL.ADP_SYSBINFILEBODY dAdp_sysbinfilebody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();
            // Both the owning application and the linked row must match. For application-level
            // attachments both UIDs are the same, which is why the callers pass AppUID twice.
            string strWhere = "appuid ='" + EscapeSql(hisAppUID) + "' and linkuid = '" + EscapeSql(hisLinkUID) + "'";
            List<ADP_SYSBINFILE> lsthisBinfile = dAdp_sysbinfile.GetModelList(strWhere);
            if (lsthisBinfile == null || lsthisBinfile.Count == 0)
                return;
            foreach (ADP_SYSBINFILE model in lsthisBinfile)
            {
                // Each copy gets a fresh binfileuid but keeps the same ContentUID, so the file
                // body is shared between applications. Its refcount is raised to record the extra
                // reference. Rows whose body is missing are skipped and not copied.
                ADP_SYSBINFILE binFile = dAdp_sysbinfile.Copy(model);
                binFile.binfileuid = Guid.NewGuid().ToString();
                binFile.linkuid = linkUID;
                binFile.AppUID = appUID;

                // The body is looked up by the ContentUID that the copy keeps, so it is the same
                // body the historic row points to.
                ADP_SYSBINFILEBODY binBody = dAdp_sysbinfilebody.GetModel(binFile.ContentUID);
                if (binBody == null)
                    continue;
                // The count is raised and saved before the new file row is added.
                binBody.refcount = binBody.refcount + 1;
                dAdp_sysbinfilebody.Update(binBody);
                dAdp_sysbinfile.Add(binFile);

            }
        }

        //继承制作机构
        private static void InheritOrg(string appUID, string hisAppUID)
        {
            jaltaRel.BLL.BAS_ORG dBasOrg = new jaltaRel.BLL.BAS_ORG();
            // The historic org is found from the historic application's UID. When none exists, no
            // org and no org attachments are inherited.
            BAS_ORG org = utMeathod.GetOrg(hisAppUID);
            if (org == null) return;
            BAS_ORG bOrg = dBasOrg.Copy(org);
            // A null copy stops here, so nothing is added and no attachments are copied.
            if (bOrg == null) return;
            bOrg.AppUID = appUID;
            // A new OrgUID is assigned so the copy does not share the key of the historic org.
            bOrg.OrgUID = Guid.NewGuid().ToString();

            dBasOrg.Add(bOrg);
            // The org's attachments are linked to its OrgUID: the copies follow the new one.
            InheritBinFile(appUID, bOrg.OrgUID, org.OrgUID, hisAppUID);
        }

        #region 继承工作场所

        /// <summary>
        /// 继承工作场所
        /// </summary>
        public static void InheritOrgWork(string appUID, List<BAS_ORGWORK> lstModel)
        {
            jaltaRel.BLL.BAS_ORGWORK dBasOrgwork = new jaltaRel.BLL.BAS_ORGWORK();
            // A null list means nothing to copy. An empty list just skips the loop.
            if (lstModel == null) return;

            foreach (BAS_ORGWORK model in lstModel)
            {
                BAS_ORGWORK bOrgwork = dBasOrgwork.Copy(model);
                bOrgwork.AppUID = appUID;
                bOrgwork.WorkUID = Guid.NewGuid().ToString();
                dBasOrgwork.Add(bOrgwork);

                //继承工作场所附件
                InheritBinFile(appUID, bOrgwork.WorkUID, model.WorkUID, model.AppUID);
            }


        }
        #endregion

        #region 继承单位人员

        /// <summary>
        /// 继承单位人员
        /// </summary>
        public static void InheritEmp(string appUID, List<BAS_EMP> lstModel)
        {
            // A null list here reads the rows stored under appUID itself.
            jaltaRel.BLL.BAS_EMP dBasEmp = new jaltaRel.BLL.BAS_EMP();
            // Passing null reads the staff already under appUID and copies them back into the same
            // application.
            if (lstModel == null)
            {
                string strWhere = "appuid ='" + EscapeSql(appUID) + "'";
                lstModel = dBasEmp.GetModelList(strWhere);
            }

            // When no staff are found, the method returns without error.
            if (lstModel == null || lstModel.Count == 0)
                return;

            foreach (BAS_EMP model in lstModel)
            {
                // Each copy gets a new empuid so it can carry its own attachment rows. model keeps
                // the old UIDs that are needed to find the source attachments.
                BAS_EMP bEmp = dBasEmp.Copy(model);
                bEmp.AppUID = appUID;
                bEmp.empuid = Guid.NewGuid().ToString();
                dBasEmp.Add(bEmp);


                //继承人员附件
                InheritBinFile(appUID, bEmp.empuid, model.empuid, model.AppUID);
            }


        }

        /// <summary>
        /// 继承单位人员(导入数据)
        /// </summary>
        public static bool InheritEmp(string fromAppUID, string toAppUID, ref string errorMsg)
        {
            // This returns false with a message when the source has no staff or any ID number
            // clashes. It returns true after copying everything.
            jaltaRel.BLL.BAS_EMP dBasEmp = new jaltaRel.BLL.BAS_EMP();

            string strWhere = "appuid ='" + EscapeSql(fromAppUID) + "'";
            List<BAS_EMP> lstBasEmp = dBasEmp.GetModelList(strWhere);
            if (lstBasEmp == null || lstBasEmp.Count == 0)
            {
                errorMsg = "该申请无单位人员，请选择其他申请！";
                return false;
            }

            strWhere = "appuid ='" + EscapeSql(toAppUID) + "'";
            // The target list is read once, before any copy is added. Duplicates among the source
            // rows themselves are therefore not caught, because only toLstBasEmp is searched.
            List<BAS_EMP> toLstBasEmp = dBasEmp.GetModelList(strWhere);

            foreach (BAS_EMP model in lstBasEmp)
            {
                // The import is all-or-nothing. If any staff member's ID number, compared
                // case-insensitively, already exists in the target, nothing is copied. A null
                // certno in the target throws.
                if (IsExistEmpDB(toLstBasEmp, model))
                {
                    errorMsg = string.Format(@"姓名【{0}】身份证号【{1}】库中已存在,请检查后导入！", model.empname, model.certno);
                    return false;
                }
            }

            // This loop runs only after every source row has passed the clash check.
            foreach (BAS_EMP model in lstBasEmp)
            {
                BAS_EMP bEmp = dBasEmp.Copy(model);
                bEmp.AppUID = toAppUID;
                bEmp.empuid = Guid.NewGuid().ToString();
                dBasEmp.Add(bEmp);

                //继承人员附件
                InheritBinFile(toAppUID, bEmp.empuid, model.empuid, model.AppUID);
            }

            return true;
        }

        /// <summary>
        /// Reports whether any target staff member has the same certno as model, ignoring case. For
        /// example, "ab12x" matches "AB12X".
        /// </summary>
        public static bool IsExistEmpDB(List<BAS_EMP> lstToModel, BAS_EMP model)
        {
            // A null or empty target list means there is nothing to clash with.
            if (lstToModel == null || lstToModel.Count == 0) return false;
            // A null model.certno matches nothing, because string.Equals with a null value returns
            // false.
            BAS_EMP tarmodel = lstToModel.Find(t => t.certno.Equals(model.certno, StringComparison.OrdinalIgnoreCase));
            return tarmodel != null;
        }

        #endregion

        #region 继承设备仪器

        /// <summary>
        /// 继承设备仪器(导入数据)
        /// </summary>
        public static bool InheritDevice(string fromAppUID, string toAppUID, ref string errorMsg)
        {
            // Unlike the staff import, there is no duplicate check. Devices already under toAppUID
            // stay, and the copies are added beside them.
            jaltaRel.BLL.BAS_DEVICE dBasDevice = new jaltaRel.BLL.BAS_DEVICE();

            string strWhere = "appuid ='" + EscapeSql(fromAppUID) + "'";
            List<BAS_DEVICE> lstBasDevice = dBasDevice.GetModelList(strWhere);
            if (lstBasDevice == null || lstBasDevice.Count == 0)
            {
                errorMsg = "该申请无设备仪器，请选择其他申请！";
                return false;
            }

            foreach (BAS_DEVICE model in lstBasDevice)
            {
                BAS_DEVICE tarModel = dBasDevice.Copy(model);
                // A device whose copy is null is skipped silently. The import still returns true.
                if (tarModel == null)
                    continue;

                tarModel.AppUID = toAppUID;
                tarModel.deviceuid = Guid.NewGuid().ToString();
                dBasDevice.Add(tarModel);

                //继承设备附件
                InheritBinFile(toAppUID, tarModel.deviceuid, model.deviceuid, model.AppUID);
            }

            // True means the source had at least one device. It does not say how many were
            // actually copied.
            return true;
        }

        /// <summary>
        /// 继承设备仪器
        /// </summary>
        private static void InheritDevice(string appUID, List<BAS_DEVICE> lstModel)
        {
            // This is used by the inheritance paths above, with a list already gathered from the
            // historic applications.
            jaltaRel.BLL.BAS_DEVICE dBasDevice = new jaltaRel.BLL.BAS_DEVICE();
            // As with staff, passing null re-copies the devices already under appUID.
            if (lstModel == null)
            {
                string strWhere = "appuid ='" + EscapeSql(appUID) + "'";
                lstModel = dBasDevice.GetModelList(strWhere);
            }

            if (lstModel == null || lstModel.Count == 0)
                return;

            foreach (BAS_DEVICE model in lstModel)
            {
                BAS_DEVICE tarModel = dBasDevice.Copy(model);
                if (tarModel == null)
                    continue;

                tarModel.AppUID = appUID;
                // A fresh deviceuid keeps the copy apart from its source. The source's deviceuid
                // and AppUID are still used to find its attachments.
                tarModel.deviceuid = Guid.NewGuid().ToString();
                dBasDevice.Add(tarModel);

                //继承设备附件
                InheritBinFile(appUID, tarModel.deviceuid, model.deviceuid, model.AppUID);
            }


        }
        #endregion
    }
}
