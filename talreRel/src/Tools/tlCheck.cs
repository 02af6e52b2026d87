/*
 * Runs the pre-submission checks for one application and gathers every problem found as a list of
 * ADP_CHECKRULE records. DoCheck is the only entry point: it stores the application and its UID in
 * two fields, loads the rules for the application type, then calls each check in turn and appends
 * whatever it reports. The checks cover database column values (required and length), name and
 * code formats, old and new values on a change application, duplicate ID numbers, attachments with
 * no stored body, attachments whose stored bytes do not open as a PDF or an image, and required
 * attachment types that were never uploaded. Most checks read the stored fields rather than taking
 * parameters, so they return correct results only after DoCheck has set them. Failures are turned
 * into check records; DoCheck catches and logs anything thrown, and so does the upload check.
 */
using System;
using System.Collections.Generic;
using jaltaRel.Model;
using System.Data;
using ixtaLix.Utils;
using System.Drawing;
using System.Linq;

namespace talreRel.Tools
{
    /// <summary>
    /// 检查工具类
    /// </summary>
    class tlCheck
    {
        /// <summary>
        /// Business-layer objects used for the database reads. Each is created once for this
        /// instance and reused by every check.
        /// </summary>
        jaltaRel.BLL.ADP_CHECKRULE _bCheckRule = new jaltaRel.BLL.ADP_CHECKRULE();
        jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        jaltaRel.BLL.ADP_SYSBINFILE _bSysBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
        
        jaltaRel.BLL.ADP_SYSBINFILEBODY _bSysBinFileBody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();
        jaltaRel.BLL.BAS_ORGWORK _bOrgWork = new jaltaRel.BLL.BAS_ORGWORK();
        jaltaRel.BLL.BAS_EMP _bEmp = new jaltaRel.BLL.BAS_EMP();
        jaltaRel.BLL.BAS_DEVICE _bDevice = new jaltaRel.BLL.BAS_DEVICE();
        jaltaRel.BLL.ADP_SYSBINFILE_DIC _bFJDic = new jaltaRel.BLL.ADP_SYSBINFILE_DIC();
        /// <summary>
        /// Set by DoCheck before any check runs. FieldCheck, the upload checks and GetFJCount read
        /// this value instead of taking the UID as a parameter.
        /// </summary>
        string _appUID = "";
        /// <summary>
        /// The application passed to DoCheck. BinFileUpCheck, MustDicOrgCheck and GetAppDic read
        /// its type, authtype, grade and old certificate number from here.
        /// </summary>
        jaltaRel.Model.APP_APPINFOR _appInfo = null;

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Null becomes an empty string. Every other single quote is doubled, so O'Brien
            // becomes O''Brien and can be placed inside a quoted SQL literal.
            if (value == null) return "";
            return value.Replace("'", "''");
        }

        /// <summary>
        /// 检查入口
        /// </summary>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        public List<ADP_CHECKRULE> DoCheck(jaltaRel.Model.APP_APPINFOR appInfo)
        {
            try
            {
                // Type "3" uses the same rule set as type "1", so the rule query uses the mapped
                // value. The later checks still see the original AppType from appInfo.
                string appType = appInfo.AppType;
                if (appType == "3") appType = "1";

                _appUID = appInfo.AppUID;
                _appInfo = appInfo;

                // If no rules exist for the type, the method returns null and none of the other
                // checks run, including the checks that do not use these rules.
                List<ADP_CHECKRULE> lst1 = _bCheckRule.GetModelList("apptype = '" + SqlText(appType) + "'");
                if (lst1 == null || lst1.Count == 0) return null;

                // Results are added in a fixed order: field rules, old certificate number, name
                // formats, organisation code, attachment body links, required uploads, file
                // validity, duplicate ID numbers, and change-data consistency.
                List<ADP_CHECKRULE> lstRule = new List<ADP_CHECKRULE>();

                // lst1 is also passed to SFZHCheck later, and that check runs only if lst1
                // contains a rule with RuleType "3".
                List<ADP_CHECKRULE> lstTmp = FieldCheck(lst1);
                if (lstTmp != null && lstTmp.Count > 0) lstRule.AddRange(lstTmp);

                // The single-record checks return null when nothing is wrong, so only non-null
                // results are added.
                ADP_CHECKRULE rule1 = OldCertNoCheck(appInfo);
                if (rule1 != null)
                    lstRule.Add(rule1);

                //单位名称录入检查
                List<ADP_CHECKRULE> lstTmp2 = OrgNameInputCheck(appInfo);
                if (lstTmp2 != null && lstTmp2.Count > 0) lstRule.AddRange(lstTmp2);

                ADP_CHECKRULE rule2 = OrgCodeCheck(appInfo);
                if (rule2 != null)
                    lstRule.Add(rule2);

                //附件链接检查
                lstTmp = BinFileLinkCheck(_appUID);
                if (lstTmp != null && lstTmp.Count > 0) lstRule.AddRange(lstTmp);
                //附件上传检查
                lstTmp = BinFileUpCheck();
                if (lstTmp != null && lstTmp.Count > 0) lstRule.AddRange(lstTmp);
                //副附件有效检查
                lstTmp = SysBinfileValidCheck(appInfo.AppUID);
                if (lstTmp != null && lstTmp.Count > 0) lstRule.AddRange(lstTmp);

                lstTmp = SFZHCheck(lst1, appInfo.AppUID);
                if (lstTmp != null && lstTmp.Count > 0) lstRule.AddRange(lstTmp);

                //变更数据与原数据一样检查
                lstTmp = BianGengDataSameCheck(appInfo);
                if (lstTmp != null && lstTmp.Count > 0) lstRule.AddRange(lstTmp);

                // The list may be empty when every check passes. The caller gets null only when no
                // rules exist for the type or when an exception was logged.
                return lstRule;
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
            }
            return null;
        }

        /// <summary>
        /// 单位名称输入
        /// </summary>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        private List<ADP_CHECKRULE> OrgNameInputCheck(jaltaRel.Model.APP_APPINFOR appInfo)
        {
            // The current name in the organisation record is always checked. The names typed on
            // the change form are checked only for type "2".
            BAS_ORG org = utMeathod.GetOrg(appInfo.AppUID);
            bool isGoodDwmc = utCheck.IsValidDWMC(org.OrgName);
            ADP_CHECKRULE rule = null;
            List<ADP_CHECKRULE> lst = new List<ADP_CHECKRULE>();
            if (!isGoodDwmc)
            {
                // Each failing name adds its own record, so a type "2" application can yield up to
                // three records here.
                rule = new ADP_CHECKRULE()
                {
                    RuleTypeDesc = "数据输入格式",
                    CheckResults = "格式不正确",
                    ColNameDesc = "申请单位名称"
                };

                lst.Add(rule);
            }

            if (appInfo.AppType == "2")//变更的时候，需要检查变更的原单位名称与变更后的单位名称
            {
                isGoodDwmc = utCheck.IsValidDWMC(appInfo.COldOrgName);
                if (!isGoodDwmc)
                {
                    rule = new ADP_CHECKRULE()
                    {
                        RuleTypeDesc = "数据输入格式",
                        CheckResults = "格式不正确",
                        ColNameDesc = "原单位名称"
                    };

                    lst.Add(rule);
                }
                isGoodDwmc = utCheck.IsValidDWMC(appInfo.CNewOrgName);
                if (!isGoodDwmc)
                {
                    rule = new ADP_CHECKRULE()
                    {
                        RuleTypeDesc = "数据输入格式",
                        CheckResults = "格式不正确",
                        ColNameDesc = "变更后单位名称"
                    };

                    lst.Add(rule);
                }
            }
            return lst;
        }

        /// <summary>
        /// 单位代码检查
        /// </summary>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        private ADP_CHECKRULE OrgCodeCheck(jaltaRel.Model.APP_APPINFOR appInfo)
        {
            if (appInfo == null) return null;
            // Type "5" applications skip the code check. Every other type validates the
            // organisation record's code with utCheck.IsEntyNoOrBusinessNo.
            if (appInfo.AppType == "5") return null;//材料更新
            BAS_ORG org = utMeathod.GetOrg(appInfo.AppUID);
            bool isGoodOrgCode = utCheck.IsEntyNoOrBusinessNo(org.orgcode);
            ADP_CHECKRULE rule = null;
            if (!isGoodOrgCode)
            {               
                rule = new ADP_CHECKRULE()
                {
                    RuleTypeDesc = "数据有效性",
                    CheckResults = "无效",
                    ColNameDesc = "组织机构代码（统一信用代码）"
                };
            }
            return rule;
        }

        /// <summary>
        /// 原资质证书编号检查
        /// </summary>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        private ADP_CHECKRULE OldCertNoCheck(jaltaRel.Model.APP_APPINFOR appInfo)
        {
            // Only types "1" and "3" require the old certificate number. Type "1" requires it only
            // at authgrade "1" or "2". Type "3" requires it at any grade.
            if (appInfo.AppType != "1" && appInfo.AppType != "3") return null;
            ADP_CHECKRULE rule = null;
            if (appInfo.AppType == "1")
            {
                if (appInfo.authgrade == "1" || appInfo.authgrade == "2")
                {
                    if (string.IsNullOrEmpty(appInfo.COldCertNO))
                    {
                        rule = new ADP_CHECKRULE()
                        {
                            RuleTypeDesc = "字段必填",
                            CheckResults = "未填写",
                            ColNameDesc = "原资质证书编号"
                        };
                    }
                }
            } 
            else
            {
                if (string.IsNullOrEmpty(appInfo.COldCertNO))
                {
                    rule = new ADP_CHECKRULE()
                    {
                        RuleTypeDesc = "字段必填",
                        CheckResults = "未填写",
                        ColNameDesc = "原资质证书编号"
                    };
                }
            }

            return rule;
        }

        /// <summary>
        /// 变更数据与原数据一样检查
        /// </summary>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        private List<ADP_CHECKRULE> BianGengDataSameCheck(jaltaRel.Model.APP_APPINFOR appInfo)
        {
            if (appInfo == null) return null;
            // Only change applications (type "2") are compared. Each of the four fields goes
            // through both the fill-in check and the comparison with the organisation record, so
            // one field can produce two records.
            if (!appInfo.AppType.Equals("2")) return null;
            BAS_ORG org = utMeathod.GetOrg(appInfo.AppUID);

            List<ADP_CHECKRULE> lst = new List<ADP_CHECKRULE>();
            ADP_CHECKRULE rule = null;

            //原信息之间必须两者都有
            rule = BianGengDataDouble(appInfo.COldOrgName, appInfo.CNewOrgName, "单位名称");
            if (rule != null) lst.Add(rule);
            rule = BianGengDataDouble(appInfo.COldFaRen, appInfo.CNewFaRen, "法定代表人");
            if (rule != null) lst.Add(rule);
            rule = BianGengDataDouble(appInfo.COldTechManager, appInfo.CNewTechManager, "技术负责人");
            if (rule != null) lst.Add(rule);
            rule = BianGengDataDouble(appInfo.COldAddress, appInfo.CNewAddress, "地址");
            if (rule != null) lst.Add(rule);

            //原信息与基本信息一致, 变更信息与基本信息不一致
            rule = BianGengDataSame(org.OrgName, appInfo.COldOrgName, appInfo.CNewOrgName, "单位名称");
            if (rule != null) lst.Add(rule);
            rule = BianGengDataSame(org.FarenName, appInfo.COldFaRen, appInfo.CNewFaRen, "法定代表人");
            if (rule != null) lst.Add(rule);
            rule = BianGengDataSame(org.TechManager, appInfo.COldTechManager, appInfo.CNewTechManager, "技术负责人");
            if (rule != null) lst.Add(rule);
            rule = BianGengDataSame(org.OrgAddress, appInfo.COldAddress, appInfo.CNewAddress, "地址");
            if (rule != null) lst.Add(rule);

            return lst;
        }

        /// <summary>
        /// 基本数据与变更后数据进行检查,原值与变更后值都填写时，变更后值须与基本信息一致
        /// </summary>
        /// <param name="baseValue"></param>
        /// <param name="oriValue"></param>
        /// <param name="newValue"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private static ADP_CHECKRULE BianGengDataSame(string baseValue, string oriValue, string newValue, string fieldName)
        {
            // With no value on the organisation record there is nothing to compare against, so
            // nothing is flagged.
            if (string.IsNullOrEmpty(baseValue))
            {
                return null;
            }

            baseValue = baseValue.Trim();
            oriValue = oriValue.Trim();
            newValue = newValue.Trim();
            ADP_CHECKRULE rule = null;
            if (!string.IsNullOrEmpty(oriValue) && !string.IsNullOrEmpty(newValue))
            {
                // Values are trimmed and compared without regard to case. Example: base "ABC Ltd",
                // old "Old Co", new "abc ltd " gives no record, while new "XYZ Ltd" gives a record
                // for the new field.
                if (!newValue.Equals(baseValue, StringComparison.OrdinalIgnoreCase))
                {
                    rule = new ADP_CHECKRULE()
                    {
                        RuleTypeDesc = "数据一致性检查",
                        CheckResults = string.Format("与单位基本信息中的{0}不一致", fieldName),
                        ColNameDesc = string.Format("变更后{0}", fieldName)
                    };
                }
            }

            return rule;
        }

        /// <summary>
        /// 基本数据与变更后数据进行检查,一个为空则是未填写,两个数据都不能为空
        /// </summary>
        /// <param name="oriValue"></param>
        /// <param name="newValue"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private static ADP_CHECKRULE BianGengDataDouble(string oriValue, string newValue, string fieldName)
        {
            ADP_CHECKRULE rule = null;

            oriValue = oriValue.Trim();
            newValue = newValue.Trim();
            // The outer test skips the case where both values are empty. The inner test flags the
            // case where exactly one is empty, so a record appears only when one side is filled
            // and the other is not.
            if (!string.IsNullOrEmpty(oriValue) || !string.IsNullOrEmpty(newValue))
            {
                //一个为空则未填写
                if (string.IsNullOrEmpty(oriValue) || string.IsNullOrEmpty(newValue))
                {
                    // The record names the empty side. It starts as the old value and is switched
                    // to the new value when newValue is the empty one. Example: old "X" with an
                    // empty new value on "地址" gives "变更后地址".
                    string colDesc = "原" + fieldName;
                    if (string.IsNullOrEmpty(newValue)) colDesc = "变更后" + fieldName;
                    rule = new ADP_CHECKRULE()
                    {
                        RuleTypeDesc = "数据填写检查",
                        CheckResults = "未填写",
                        ColNameDesc = colDesc
                    };
                }
            }
            return rule;
        }

        #region SFZHCheck

        /// <summary>
        /// 身份证号重复检查
        /// </summary>
        /// <param name="lstChkRules"></param>
        /// <param name="appUID"></param>
        /// <returns></returns>
        private List<ADP_CHECKRULE> SFZHCheck(
            List<ADP_CHECKRULE> lstChkRules, string appUID
            )
        {
            if (lstChkRules == null || lstChkRules.Count == 0) return null;
            // The duplicate check runs only when the type's rule set contains a rule with RuleType
            // "3". That rule is used only as a switch, and its own fields are not read.
            ADP_CHECKRULE rule = lstChkRules.Find(s => s.RuleType == "3");
            if (rule == null) return null;

            // Without any staff rows for the application there is nothing to compare, so the
            // method returns null before the duplicate query runs.
            List<BAS_EMP> lstEmp = _bEmp.GetModelList("appuid = '" + SqlText(appUID) + "'");
            if (lstEmp == null || lstEmp.Count == 0) return null;

            List<ADP_CHECKRULE> lst = new List<ADP_CHECKRULE>();
            ADP_CHECKRULE err = null;

            utLoadWait.SetDescription("正在进行身份证号重复检查");
            //身份证重复
            List<string> repeatEmp = _bEmp.SFZHRepCheck(this._appUID);
            if (repeatEmp != null && repeatEmp.Count > 0)
            {
                foreach (var s in repeatEmp)
                {
                    err = new ADP_CHECKRULE()
                    {
                        RuleTypeDesc = "身份证号重复检查",
                        CheckResults = "重复",
                        ColNameDesc = s
                    };

                    lst.Add(err);
                }
            }
            return lst;
        }

        #endregion

        /// <summary>
        /// 字段检查
        /// </summary>
        /// <param name="lstRules"></param>
        /// <returns></returns>
        private List<ADP_CHECKRULE> FieldCheck(List<ADP_CHECKRULE> lstRules)
        {
            if (lstRules == null | lstRules.Count == 0) return null;
            List<ADP_CHECKRULE> lstError = new List<ADP_CHECKRULE>();
            ADP_CHECKRULE err = null;
            string tableName = "";
            string colName = "";
            string sql = "";
            int cnt = 1;

            // Each rule reads one column from one table for the current application and yields at
            // most one error record. The progress text counts from 1, for example "3/10".
            foreach (ADP_CHECKRULE rule in lstRules)
            {
                utLoadWait.SetDescription(string.Format("正在进行字段检查：{0}/{1}", cnt++, lstRules.Count));
                tableName = rule.DataTableName;
                colName = rule.ColName;

                // Rules on these two contact columns are always skipped, as are rules that lack a
                // table or a column name.
                if (colName.Equals("LinkManCertNo", StringComparison.OrdinalIgnoreCase) ||
                    colName.Equals("LinkManMail", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                else
                {
                    if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(colName))
                    {
                        continue;
                    }
                }
                

                sql = string.Format("select {0} from {1} where appuid = '{2}'", colName, tableName, SqlText(this._appUID));
                // A null here means the query failed or returned no row or table. DBNull means a
                // row exists but the column is empty.
                object v = GetExeSqlValue(sql);
                string result = "";//非空检查结果
                // RuleType "1" is a required-field rule. A null value is reported as not filled,
                // whatever the column type.
                if (rule.RuleType == "1")//非空
                {
                    if (v == null)
                    {
                        result = "未填写";
                    }
                    else
                    {
                        if (rule.ColType == "1")
                        {
                            // Convert.ToString turns DBNull into an empty string, so a NULL text
                            // column is caught by the same emptiness test.
                            string v1 = Convert.ToString(v);
                            if (string.IsNullOrEmpty(v1)) 
                            {
                                // When the rule's description mentions attachments, the empty
                                // value is reported as not uploaded rather than not filled.
                                if (rule.RuleTypeDesc.Contains("附件"))
                                    result = "未上传";
                                else
                                    result = "未填写";
                            } 
                        }
                        else if (rule.ColType == "2")
                        {
                            double d1 = v is DBNull ? 0d : Convert.ToDouble(v);
                            // For numeric columns, zero or NULL counts as unfilled.
                            if (d1 == 0d) result = "未填写";
                        }
                        else if (rule.ColType == "3")
                        {
                            DateTime d1 = v is DBNull ? DateTime.MinValue : Convert.ToDateTime(v);
                            // A date with a year below 1000, or NULL, counts as unfilled. For
                            // example, DateTime.MinValue has year 1.
                            if (d1.Year < 1000) result = "未填写";
                        }
                    }
                }
                else if(rule.RuleType=="2")//值域
                {
                    if (v == null)
                    {
                        continue;    
                    }
                    else 
                    {
                        if (rule.ColType == "1")
                        {
                            string v1 = Convert.ToString(v);
                            if (!string.IsNullOrEmpty(v1))
                            {
                                if (v1.Length > rule.ColLength)
                                {
                                    // Example: a 60-character value with ColLength 50 gives the
                                    // text "字段超长，实际值：60,标准值：50".
                                    result = string.Format("字段超长，实际值：{0},标准值：{1}", v1.Length, rule.ColLength);
                                }
                            }
                        }
                    }
                
                }
                
                // An empty result means the rule passed. Otherwise the error text is set on the
                // copy returned by Copy and not on the rule from lstRules, so the result is
                // reported under that rule's own descriptions.
                if (string.IsNullOrEmpty(result))
                {
                    continue;
                }
                else
                {
                    err = this._bCheckRule.Copy(rule);
                    err.CheckResults = result;
                    lstError.Add(err);
                }
            }
            return lstError;
        }

        /// <summary>
        /// Returns the first column of the first row of the query. Any exception, including an
        /// empty result table where Rows[0] fails, is swallowed and returns null, which FieldCheck
        /// reads as a missing value.
        /// </summary>
        private object GetExeSqlValue(string sql)
        {
            try
            {
                DataSet ds = jaltaRel.DBUtility.DbHelperOleDb.Query(sql);
                if (ds == null || ds.Tables.Count == 0)
                {
                    return null;
                }
                return ds.Tables[0].Rows[0][0];

            }
            catch
            {
            }
            return null;
        }

        #region ADP_SYSBINFILE
      
        /// <summary>
        /// 附件链接检查
        /// </summary>
        /// <returns></returns>
        private List<ADP_CHECKRULE> BinFileLinkCheck(string appuid)
        {
            List<ADP_CHECKRULE> lst = new List<ADP_CHECKRULE>();
            // The left join keeps every attachment record of the application. The where clause
            // then keeps only those with no matching body row, that is, records whose content
            // cannot be opened.
            string strSql = "select a.*,b.contentUID as FileBodyUID,  b.binfile from adp_sysbinfile a left join adp_sysbinfilebody b on a.contentuid=b.contentuid ";
            strSql += " where b.contentuid is null and b.binfile is null";
            strSql += " and  a.appuid ='" + SqlText(appuid) + "' ";
            DataSet ds1 = jaltaRel.DBUtility.DbHelperOleDb.Query(strSql);
            ADP_CHECKRULE rule = null;
            // A missing result set is reported as a single "无附件" record. An empty table, meaning
            // every attachment has a body, returns an empty list.
            if (ds1 == null || ds1.Tables.Count == 0) 
            {
                rule = new ADP_CHECKRULE 
                {
                    RuleTypeDesc = "附件浏览",
                    CheckResults = "无附件"
                };
                lst.Add(rule);
                return lst;
            }
            int cnt = ds1.Tables[0].Rows.Count;
            if (cnt == 0) return lst;

            string binName = "";
            string tableName = "";
            string linkGuid = "";
            foreach (DataRow row in ds1.Tables[0].Rows)
            {
                // binfilename, linktablename and linkuid come from the attachment record through
                // a.*. They let GetBinFileDesc name the owner of the file.
                binName = Convert.ToString(row["binfilename"]);
                tableName = Convert.ToString(row["linktablename"]);
                linkGuid = Convert.ToString(row["linkuid"]);
                rule = GetBinFileDesc(binName, tableName, linkGuid,"无法浏览");
                if(rule!=null) lst.Add(rule);
            }
            return lst;
        }
        
        /// <summary>
        /// 副附件有效性检查
        /// </summary>
        /// <returns></returns>
        private List<ADP_CHECKRULE> SysBinfileValidCheck(string appUID)
        {
            List<ADP_CHECKRULE> lst = new List<ADP_CHECKRULE>();
            ADP_CHECKRULE rule = null;
            // This is the reverse of BinFileLinkCheck: only attachments that do have a body row
            // are read here, together with their stored bytes.
            string sql = "select a.binfileuid, a.binfilename,a.linktablename,a.linkuid, b.contentuid,b.binfile  from adp_sysbinfile a left join adp_sysbinfilebody b on a.contentuid=b.contentuid";
            sql += " where b.contentuid is not null and a.appuid = '" + SqlText(appUID) + "'";
            System.Data.DataTable da = jaltaRel.DBUtility.DbHelperOleDb.QueryUseDataReader(sql);
            // A null table is reported as "无附件". A table with no rows passes with an empty list.
            if (da == null)
            {
                rule = new ADP_CHECKRULE()
                {
                    RuleTypeDesc = "附件有效",
                    CheckResults = "无附件"
                };
                lst.Add(rule);
                return lst;
            }

            string binFileName = "";
            string binFileExt = "";
            string conUID = "";
            byte[] bytes = null;

            List<string> lstError = new List<string>();

            foreach (DataRow row in da.Rows)
            {
                bytes = null;
                binFileName = "";
                binFileExt = "";
                conUID = "";
                binFileName = Convert.ToString(row["binfilename"]);
                conUID = Convert.ToString(row["contentuid"]);

                string tableName = Convert.ToString(row["linktablename"]);
                string linkGuid = Convert.ToString(row["linkuid"]);

                // The extension is taken from the first '.', so "a.b.pdf" gives ".b.pdf"; a name
                // without a dot has none. Any extension containing "PDF" in any letter case goes
                // to the PDF check, and everything else is treated as an image.
                binFileExt = binFileName.IndexOf(".") < 0 ? "" : binFileName.Substring(binFileName.IndexOf("."));
                // A body row whose binfile column is NULL is not checked here.
                if (row["binfile"] == DBNull.Value)
                {
                }
                else
                {
                    bytes = (byte[])row["binfile"];
                    bool isGoodFile = false;
                    if (binFileExt.ToUpper().Contains("PDF"))
                    {
                        isGoodFile = IsValidPDF(bytes);
                    }
                    else
                    {
                        isGoodFile = IsValidImage(bytes);
                    }
                    // Only files that fail to open are reported, each labelled with its owning
                    // entity through GetBinFileDesc.
                    if (!isGoodFile)
                    {
                        rule = GetBinFileDesc(binFileName, tableName, linkGuid, "文件损坏");
                        lst.Add(rule);
                    }
                }
                
            }

            return lst;
        }

        /// <summary>
        /// A PDF counts as valid only if iTextSharp can open it and extract text from every page,
        /// numbered from 1 to NumberOfPages. Any exception at either stage returns false.
        /// </summary>
        static bool IsValidPDF(byte[] bytes)
        {
            // Null or empty content counts as valid, the same as in IsValidImage.
            if (bytes == null || bytes.Length == 0) return true;
            iTextSharp.text.pdf.PdfReader reader = null;
            try
            {
                 reader = new iTextSharp.text.pdf.PdfReader(bytes);
            }
            catch (Exception) 
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                return false;
            }
            try
            {
                for (int page = 1; page <= reader.NumberOfPages; page++)
                {
                    iTextSharp.text.pdf.parser.PdfTextExtractor.GetTextFromPage(reader, page);
                }
            }
            catch
            {
                return false;
            }
            finally
            { 
                // The reader is closed in finally, so it is released whether extraction succeeds,
                // fails or the method returns early.
                if(reader!=null)
                {
                    reader.Close();
                    reader = null;
                }
            }
            return true;
        }

        /// <summary>
        /// First checks the last two bytes: 255,217 is the JPEG end marker and 96,130 are the final
        /// bytes of a standard PNG ending. A file that matches passes without being decoded.
        /// Otherwise it passes only if GDI+ can load it.
        /// </summary>
        public static bool IsValidImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return true;
            bool goodBytes = false;
            int secondLastByte = bytes[bytes.Length - 2];
            int lastByte = bytes[bytes.Length - 1];
            if ((secondLastByte == 255 && lastByte == 217) || (secondLastByte == 96 && lastByte == 130)) //检测图片结尾字节：JPG为255,217，PNG为96,130
                goodBytes = true;
            if (!goodBytes)
            {
                // Other formats, and JPEG or PNG files with trailing bytes after the end marker,
                // are judged by trying to build a Bitmap from them.
                goodBytes = BytesToBitmap(bytes);
            }
            return goodBytes;
        }

        /// <summary>
        /// Returns true only if the bytes load into a Bitmap and a second Bitmap can be built from
        /// the first. Any exception during either step returns false. The stream is closed in
        /// finally in both cases.
        /// </summary>
        public static bool BytesToBitmap(byte[] Bytes)
        {
             System.IO.MemoryStream stream = null;
            try
            {
                 stream = new System.IO.MemoryStream(Bytes);
                using (Bitmap src = new Bitmap(stream))
                using (Bitmap bm = new Bitmap(src))
                    return true;
            }
            catch
            {
                return false;
            }
            finally 
            {
                if(stream!=null)stream.Close();
            }
        }

        /// <summary>
        /// Builds a "附件浏览" record whose column text reads entity type, entity name, then file name,
        /// for example 单位人员【name】-file.pdf. For organisation files the text uses 【附件】 in place of a
        /// name and needs no lookup.
        /// </summary>
        public static ADP_CHECKRULE GetBinFileDesc(string binFileName, string linkTableName, string linkGuid,string errorDesc)
        {
            string nameSql = "";//实体名称
            string entityDesc = "";//实体描述
            ADP_CHECKRULE rule = null;
            // The table name is compared in upper case, so "bas_emp" and "BAS_EMP" select the same
            // case.
            switch (linkTableName.ToUpper())
            {
                case "BAS_ORG":
                    entityDesc = "单位";
                    rule = new ADP_CHECKRULE()
                    {
                        RuleTypeDesc = "附件浏览",
                        ColNameDesc = string.Format("{0}【附件】-{1}", entityDesc, binFileName),
                        CheckResults = errorDesc
                    };

                    return rule;
                case "BAS_ORGWORK":
                    // For work, staff and device files, the display name is read from the owning
                    // row by its UID, which is escaped with SqlText.
                    nameSql = "select projectname from BAS_ORGWORK where workuid='" + SqlText(linkGuid) + "'";
                    entityDesc = "工作业绩";
                    break;
                case "BAS_EMP":
                    nameSql = "select empname from bas_emp where empuid ='" + SqlText(linkGuid) + "'";
                    entityDesc = "单位人员";
                    break;
                case "BAS_DEVICE":
                    nameSql = "select devicename from BAS_DEVICE where deviceuid ='" + SqlText(linkGuid) + "'";
                    entityDesc = "设备仪器";
                    break;
            }

            DataSet ds1 = jaltaRel.DBUtility.DbHelperOleDb.Query(nameSql);
            // If the owning row or its name cannot be found, the method returns a plain "无附件"
            // record with no column text instead of the requested error text.
            if (ds1 == null || ds1.Tables.Count == 0 || ds1.Tables[0].Rows.Count == 0 || ds1.Tables[0].Rows[0][0] == DBNull.Value)
            {
                rule = new ADP_CHECKRULE()
                {
                    RuleTypeDesc = "附件浏览",
                    CheckResults = "无附件"
                };
                return rule;
            }

            string tName = Convert.ToString(ds1.Tables[0].Rows[0][0]);
            if (linkTableName == "BAS_ORG") tName = "附件";
            rule = new ADP_CHECKRULE()
            {
                RuleTypeDesc = "附件浏览",
                ColNameDesc = string.Format("{0}【{1}】-{2}", entityDesc, tName, binFileName),
                CheckResults = errorDesc
            };

            return rule;
        }


        #endregion

        #region ADP_SYSBINFILE_DIC

      
        //附件上传检查
        private List<ADP_CHECKRULE> BinFileUpCheck()
        {
            string linkTableName = "";
            List<ADP_CHECKRULE> lstError = new List<ADP_CHECKRULE>();
            try
            {
                // The progress text is set before each group so the wait dialog shows which
                // attachment group is being checked.
                utLoadWait.SetDescription("正在进行申请书附件上传检查……");
                //2.1单位附件
                linkTableName = "BAS_ORG";
                // The unit attachments use dictionary class 1. Unit attachments
                // are checked for every type, but the work, staff and device attachments only for
                // types "1" and "3".
                List<MD_KCZZ_DICTIONARY> lstMustDic = GetMustDic(1);
                List<ADP_CHECKRULE> lstRule = MustDicOrgCheck(lstMustDic, linkTableName);
                if (lstRule != null && lstRule.Count > 0) lstError.AddRange(lstRule);

               
                //2.2工作业绩
                if (_appInfo.AppType == "1" || _appInfo.AppType == "3")
                {
                    utLoadWait.SetDescription("正在进行工作业绩附件上传检查……");
                    linkTableName = "BAS_ORGWORK";
                    lstMustDic = GetMustDic(4);
                    lstRule = MustDicOrgWorkCheck(lstMustDic);
                    if (lstRule != null && lstRule.Count > 0) lstError.AddRange(lstRule);
                    //3单位人员附件
                    utLoadWait.SetDescription("正在进行单位人员附件上传检查……");
                    lstMustDic = GetMustDic(2);
                    lstRule = MustDicEmpCheck(lstMustDic);
                    if (lstRule != null && lstRule.Count > 0) lstError.AddRange(lstRule);
                    //4设备仪器附件
                    utLoadWait.SetDescription("正在进行设备仪器附件上传检查……");
                    lstMustDic = GetMustDic(3);
                    lstRule = MustDicDeviceCheck(lstMustDic);
                    if (lstRule != null && lstRule.Count > 0) lstError.AddRange(lstRule);
                }

                // Records from groups that finished are kept even if a later group throws, because
                // the catch below logs the exception and returns the list as it stands.
                return lstError;
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
            }
            return lstError;
        }

        private int GetOrgSMJType()
        {
            int smjType = 1;
            if(_appInfo.AppType == "1" && _appInfo.authtype == "1")
            {
                smjType = 8;
            }
            else if(_appInfo.AppType== "2")
            {
                smjType = 7;
            }
            else if (_appInfo.AppType == "4")
            {
                smjType = 5;
            }
            else if (_appInfo.AppType == "5")
            {
               smjType = 6;
            }
            return smjType;
        }


        /// <summary>
        /// 必须附件字典检查：设备仪器
        /// </summary>
        /// <param name="lstMustDic"></param>
        /// <returns></returns>
        private List<ADP_CHECKRULE> MustDicDeviceCheck(List<MD_KCZZ_DICTIONARY> lstMustDic)
        {
            // Every device is checked against every required device attachment type, so n devices
            // and m types can yield up to n×m records.
            if (lstMustDic == null || lstMustDic.Count == 0) return null;
            List<BAS_DEVICE> lstDevice = _bDevice.GetModelList("appuid ='" + SqlText(this._appUID) + "'");
            if (lstDevice == null || lstDevice.Count == 0) return null;

            List<ADP_CHECKRULE> lstError = new List<ADP_CHECKRULE>();
            ADP_CHECKRULE error = null;
            int cnt = 0;

            foreach (BAS_DEVICE dev in lstDevice)
            {
                foreach (var dic in lstMustDic)
                {
                    // Type code "22" is required only for devices whose IsHired value is "是". Any
                    // other value skips that type for the device.
                    if (dic.ID_CHILD_CODE == "22" && !dev.IsHired.Equals("是"))//是否聘用专家，如果选择的是否，不需要照片
                    {
                        continue;
                    }

                    cnt = GetFJCount("BAS_DEVICE", dev.deviceuid, dic.ID_CHILD_CODE);
                    if (cnt != 0) continue;

                    error = new ADP_CHECKRULE();
                    error.RuleTypeDesc = "附件上传";
                    // GetMustDic keeps only names that contain '*', so this branch runs for each
                    // entry it returns. Substring(1) drops the first character of the name, which
                    // removes a leading star marker.
                    if (dic.NA_CHILD_NAME.IndexOf('*') > -1)
                    {
                        error.ColNameDesc = string.Format("{0}[{1}]", dev.devicename, dic.NA_CHILD_NAME.Substring(1));
                    }
                    error.CheckResults = "未上传";
                    lstError.Add(error);
                }
            }

            return lstError;
        }

        /// <summary>
        /// 必须附件字典检查：单位人员
        /// </summary>
        /// <param name="lstMustDic"></param>
        /// <returns></returns>
        private List<ADP_CHECKRULE> MustDicEmpCheck(List<MD_KCZZ_DICTIONARY> lstMustDic)
        {
            // Same scheme as the device check, with one record for each staff member and each
            // required type that has no uploaded file, and no exemptions.
            if (lstMustDic == null || lstMustDic.Count == 0) return null;
            List<BAS_EMP> lstEmp = _bEmp.GetModelList("appuid ='" + SqlText(this._appUID) + "'");
            if (lstEmp == null || lstEmp.Count == 0) return null;

            List<ADP_CHECKRULE> lstError = new List<ADP_CHECKRULE>();
            ADP_CHECKRULE error = null;
            int cnt = 0;

            foreach (BAS_EMP emp in lstEmp)
            {
                foreach (var dic in lstMustDic)
                {
                    cnt = GetFJCount("BAS_EMP", emp.empuid, dic.ID_CHILD_CODE);
                    if (cnt != 0) continue;

                    error = new ADP_CHECKRULE();
                    error.RuleTypeDesc = "附件上传";
                    if (dic.NA_CHILD_NAME.IndexOf('*') > -1)
                    {
                        error.ColNameDesc = string.Format("{0}[{1}]", emp.empname, dic.NA_CHILD_NAME.Substring(1));
                    }
                    error.CheckResults = "未上传";
                    lstError.Add(error);
                }
            }

            return lstError;
        }

        /// <summary>
        /// 必须附件字典检查工作业绩
        /// </summary>
        /// <param name="lstMustDic"></param>
        /// <returns></returns>
        private List<ADP_CHECKRULE> MustDicOrgWorkCheck(List<MD_KCZZ_DICTIONARY> lstMustDic)
        {
            // Same scheme for work records, labelled with each record's project name.
            if (lstMustDic == null || lstMustDic.Count == 0) return null;
            List<BAS_ORGWORK> lstOrgWork = _bOrgWork.GetModelList("appuid ='" + SqlText(_appUID) + "'");
            if (lstOrgWork == null || lstOrgWork.Count == 0) return null;

            List<ADP_CHECKRULE> lstError = new List<ADP_CHECKRULE>();
            ADP_CHECKRULE error = null;
            int cnt = 0;

            //必须
            foreach (BAS_ORGWORK work in lstOrgWork)
            {
                foreach (var dic in lstMustDic)
                {
                    cnt = GetFJCount("BAS_ORGWORK", work.WorkUID, dic.ID_CHILD_CODE);
                    if (cnt != 0) continue;

                    error = new ADP_CHECKRULE();
                    error.RuleTypeDesc = "附件上传";
                    if (dic.NA_CHILD_NAME.IndexOf('*') > -1)
                    {
                        error.ColNameDesc = string.Format("{0}[{1}]", work.projectname, dic.NA_CHILD_NAME.Substring(1));
                    }
                    error.CheckResults = "未上传";
                    lstError.Add(error);
                }
            }

            return lstError;
        }

        /// <summary>
        /// 必须附件字典检查：单位
        /// </summary>
        /// <param name="lstMustDic"></param>
        /// <returns></returns>
        private List<ADP_CHECKRULE> MustDicOrgCheck(List<MD_KCZZ_DICTIONARY> lstMustDic, string linkTableName)
        {
            if (lstMustDic == null || lstMustDic.Count == 0) return null;
            // The organisation's required types are first narrowed to those listed for this
            // application type and authtype in the attachment dictionary. A type that is not
            // listed is never demanded.
            lstMustDic = GetAppDic(lstMustDic);
            BAS_ORG org = utMeathod.GetOrg(_appUID);
            List<ADP_CHECKRULE> lstError = new List<ADP_CHECKRULE>();
            ADP_CHECKRULE error = null;
            int cnt = 0;

            foreach (var dic in lstMustDic)
            {
                cnt = GetFJCount(linkTableName, org.OrgUID, dic.ID_CHILD_CODE);
                if (cnt != 0) continue;

                // Type "4" is always demanded for types other than "1". For type "1", it is
                // skipped at grade "3" or when no old certificate number was entered.
                if (dic.ID_CHILD_CODE == "4")//原资质证书附件
                {
                    if (_appInfo.AppType == "1")
                    {
                        //三级资质不检查原资质证书附件
                        if (_appInfo.authgrade == "3")
                            continue;

                        //有原资质证书的时候才去检查原资质附件
                        if (string.IsNullOrEmpty(_appInfo.COldCertNO))
                        {
                            continue;
                        }
                    }
                }
                // Type "6" is demanded only when the application's authtype is "4".
                if(dic.ID_CHILD_CODE=="6" && _appInfo.authtype != "4")
                {
                    continue;
                }

                error = new ADP_CHECKRULE();
                error.RuleTypeDesc = "附件上传";
                if (dic.NA_CHILD_NAME.IndexOf('*') > -1)
                {
                    error.ColNameDesc = string.Format("{0}[{1}]", org.OrgName, dic.NA_CHILD_NAME.Substring(1));
                }
                error.CheckResults = "未上传";
                lstError.Add(error);
            }

            return lstError;
        }

        /// <summary>
        /// 获取应用附件，必填项一致
        /// </summary>
        /// <param name="lstDic"></param>
        /// <returns></returns>
        private List<MD_KCZZ_DICTIONARY> GetAppDic(List<MD_KCZZ_DICTIONARY> lstDic)
        {
            // Types "1" and "3" share the attachment list stored under apptype '1'. Any authtype
            // other than "1" is looked up as "2". Other types use their own apptype directly.
            if (_appInfo == null) return null;

            List<ADP_SYSBINFILE_DIC> lst = new List<ADP_SYSBINFILE_DIC>();

            if (_appInfo.AppType == "1" || _appInfo.AppType == "3")
            {
                string authType = "1";
                if (_appInfo.authtype != "1") authType = "2";
                lst = _bFJDic.GetModelList(string.Format("apptype ='{0}' and authtype = '{1}'", "1",authType));
            }
            else
            {
                lst = _bFJDic.GetModelList(string.Format("apptype ='{0}'", SqlText(_appInfo.AppType)));
            }

            List<MD_KCZZ_DICTIONARY> lst1 = new List<MD_KCZZ_DICTIONARY>();
            // The result keeps the order of the attachment dictionary. Each listed code brings
            // back the first matching required entry, and codes with no required entry are
            // dropped.
            foreach (ADP_SYSBINFILE_DIC item in lst)
            {
                MD_KCZZ_DICTIONARY dic = lstDic.Find(s => s.ID_CHILD_CODE == item.ID_CHILD_CODE);
                if (dic != null) lst1.Add(dic);
            }
            return lst1;
        }

        /// <summary>
        /// Returns only 0 or 1, which tells whether at least one attachment exists for this
        /// application, owner row and type. smjClass must be a numeric string, because
        /// Convert.ToInt32 throws on anything else.
        /// </summary>
        private int GetFJCount(string linkTableName, string linkUID, string smjClass)
        {
            int binFileType = System.Convert.ToInt32(smjClass);
            string where = string.Format("appuid='{0}' and linkuid='{1}' and linktablename='{2}' and binfiletype={3}", SqlText(this._appUID), SqlText(linkUID), SqlText(linkTableName), binFileType);
            List<ADP_SYSBINFILE> lst = _bSysBinFile.GetModelList(where);
            if (lst == null || lst.Count == 0) return 0;
            return 1;
        }

        /// <summary>
        /// 计算必须的附件类型
        /// </summary>
        /// <param name="smjClass"></param>
        /// <returns></returns>
        private List<MD_KCZZ_DICTIONARY> GetMustDic(int smjClass)
        {
            // Loads the attachment types under parent '1' for one class: 1 for the organisation, 2
            // for staff, 3 for devices and 4 for work records, as BinFileUpCheck uses them.
            string where = string.Format("ID_PARENT_CODE='1' and Child_Class={0}", smjClass);
            List<MD_KCZZ_DICTIONARY> lst = _bDic.GetModelList(where);
           
            // No rows gives null, which the callers treat as nothing to check. A class with rows
            // but no starred names gives an empty list.
            if (lst == null || lst.Count == 0) return null;
            // Only names containing '*' are kept, and these are the types the Must* checks treat
            // as required.
            List<MD_KCZZ_DICTIONARY> lst1 = lst.Where(s => s.NA_CHILD_NAME.Contains('*')).ToList();
            return lst1;
        }
   

        #endregion
    }
}
