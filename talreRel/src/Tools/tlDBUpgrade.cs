/*
 * Brings the database file that DbHelperOleDb currently points to up to the schema and reference
 * data this build expects, then reports the version it saved. InitGlbPara runs first so that a
 * global-parameter row exists and holds the assembly version. The private UpgradeDB then reads
 * that row by index, overwrites the version with a fixed one, and applies schema and data changes.
 * Each insert follows a delete of the same key, each rename matches only the old text, and the
 * extra table is created only when the schema listing lacks it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using jaltaRel.DBUtility;
using jaltaRel.Model;
using talreRel.Utils;

namespace talreRel.Tools
{
    /// <summary>
    /// 数据库升级：每次启动和还原之后执行，多次执行与执行一次结果相同
    /// </summary>
    public static class tlDBUpgrade
    {
        /// <summary>
        /// Shared by both UpgradeDB methods; only the first row of MGR_GLBPARA is ever read or
        /// written through it.
        /// </summary>
        private static jaltaRel.BLL.MGR_GLBPARA _bGlbPara = new jaltaRel.BLL.MGR_GLBPARA();

        /// <summary>
        /// 升级当前数据库（DbHelperOleDb 所指的文件）；curVer 返回升级后保存的版本
        /// </summary>
        public static void UpgradeDB(ref string curVer)
        {
            InitGlbPara();
            UpgradeDB();
            // Re-read after the upgrade, so the caller gets the fixed value written below rather
            // than the assembly version InitGlbPara stored.
            curVer = _bGlbPara.GetModelList("")[0].AcceptBaopanVer;
        }

        private static void UpgradeDB()
        {
            // Indexing [0] depends on InitGlbPara having run first, which adds a row when the
            // table is empty.
            MGR_GLBPARA glbPara = _bGlbPara.GetModelList("")[0];

            glbPara.AcceptBaopanVer = "1.3.4";

            _bGlbPara.Update(glbPara);

            string sql = "alter table app_appinfor alter COLUMN COldCertNO Text(255)";
            DbHelperOleDb.ExecuteSql(sql);

            // Enum ToString gives the member name, for example "LinkManCertNo", which is matched
            // against colname.
            sql = string.Format("delete from adp_checkrule where colname = '{0}'",RuleFiledEnum.LinkManCertNo.ToString());
            DbHelperOleDb.ExecuteSql(sql);

            sql = string.Format("delete from adp_checkrule where colname = '{0}'", RuleFiledEnum.LinkManMail.ToString());
            DbHelperOleDb.ExecuteSql(sql);
            sql = string.Format("delete from adp_checkrule where ruletype = '{0}'", "3");
            DbHelperOleDb.ExecuteSql(sql);

            // Strips the leading asterisk and respaces the slash for child 16 of parent 1; once
            // renamed, a later run matches no row.
            sql = string.Format("update MD_KCZZ_DICTIONARY set NA_CHILD_NAME = '{0}'  where NA_CHILD_NAME = '{1}' and ID_PARENT_CODE = '1' and ID_CHILD_CODE = '16' ","技术人员专业技术职称 / 职务资格证明","*技术人员专业技术职称/职务资格证明");
            DbHelperOleDb.ExecuteSql(sql);

            sql = string.Format("update MD_KCZZ_DICTIONARY set NA_CHILD_NAME = '{0}'  where NA_CHILD_NAME = '{1}' and ID_PARENT_CODE = '1' and ID_CHILD_CODE = '19' ", "毕业证", "*毕业证");
            DbHelperOleDb.ExecuteSql(sql);

            // The delete before the insert below keeps exactly one parent 7, child 99 row however
            // often this runs.
            sql = "delete from MD_KCZZ_DICTIONARY  where ID_PARENT_CODE = '7' and ID_CHILD_CODE = '99' ";
            DbHelperOleDb.ExecuteSql(sql);

            sql = string.Format("insert into MD_KCZZ_DICTIONARY( ID_PARENT_CODE,NA_PARENT_NAME,ID_CHILD_CODE,NA_CHILD_NAME, displayorder,Child_Class) values ('{0}', '{1}','{2}', '{3}',{4}, {5})", "7", "专业等级", "99", "无", 99, 0);

            DbHelperOleDb.ExecuteSql(sql);

            // GetTableNames upper-cases every name, so this check finds the table whatever case
            // the file stores it in.
            DataTable dt = DbHelperOleDb.GetAllTable();
            List<string> tbNames = GetTableNames(dt);


            if (!tbNames.Contains("ADP_SYSBINFILEBODY_DELBUFFER"))
            {
                CreateADP_SYSBINFILEBODY_DELBUFFER();
            }

            DbHelperOleDb.ExecuteSqlTran(new System.Collections.ArrayList(){
                    @"delete from adp_checkrule where apptype='5' and ruletype='1' and colname='OrgAddress'",
                    @"delete from adp_checkrule where apptype='5' and ruletype='1' and colname='OrgPhone'",
                    @"delete from adp_checkrule where apptype='5' and ruletype='1' and colname='ZipCode'",
                    @"delete from adp_checkrule where apptype='5' and ruletype='1' and colname='FarenName'",

            });

            // The deletes commit in their own transaction before the inserts run, leaving one
            // child 14 row at order 99 for app types 2, 4 and 5.
            System.Collections.ArrayList sqlList = new System.Collections.ArrayList();

            sqlList.Add("delete from ADP_SYSBINFILE_DIC where apptype ='2' and id_child_code ='14' ");
            sqlList.Add("delete from ADP_SYSBINFILE_DIC where apptype ='4' and id_child_code ='14' ");
            sqlList.Add("delete from ADP_SYSBINFILE_DIC where apptype ='5' and id_child_code ='14' ");

            DbHelperOleDb.ExecuteSqlTran(sqlList);

            sqlList.Clear();

            sqlList.Add("insert into ADP_SYSBINFILE_DIC(apptype,id_child_code,displayorder) values ('2','14',99)");
            sqlList.Add("insert into ADP_SYSBINFILE_DIC(apptype,id_child_code,displayorder) values ('4','14',99)");
            sqlList.Add("insert into ADP_SYSBINFILE_DIC(apptype,id_child_code,displayorder) values ('5','14',99)");

            DbHelperOleDb.ExecuteSqlTran(sqlList);
        }
        private static bool CreateADP_SYSBINFILEBODY_DELBUFFER()
        {
            
            string strSql = "create table ADP_SYSBINFILEBODY_DELBUFFER (contentUID TEXT(50), binfile OleObject, MD5 memo, refcount Int )";
            int rtn = DbHelperOleDb.ExecuteSql(strSql);
            // Any result above -1 counts as success.
            return rtn > -1;
        }
        private static List<string> GetTableNames(DataTable dt)
        {
            // With no schema table there are no names to return.
            if (dt == null) return null;
            int rowCounts = dt.Rows.Count;


            // Looked up by name so the column's position in the schema table does not matter.
            int tableNameIndex = dt.Columns.IndexOf("TABLE_NAME");
            List<string> tbValues = new List<string>();
            for (int i = 0; i < rowCounts; ++i)
            {
                DataRow dr = dt.Rows[i];
                string tmpTB = dr.ItemArray.GetValue(tableNameIndex).ToString();
                tbValues.Add(tmpTB.ToUpper());
            }
            return tbValues;
        }
        private static void InitGlbPara()
        {
            jaltaRel.BLL.MGR_GLBPARA bll = new jaltaRel.BLL.MGR_GLBPARA();

            List<MGR_GLBPARA> glbParas = bll.GetModelList("");

            //版本标识
            Assembly asm = Assembly.GetExecutingAssembly();
            string strAssInfo = asm.FullName;
            string[] strTemp = strAssInfo.Split(',');

            string strCurVer = strTemp[1].Substring(strTemp[1].IndexOf('=') + 1);


            jaltaRel.Model.MGR_GLBPARA glbPara = null;
            // On an empty table a row is created with a new GUID key, so later reads by index find
            // one.
            if (glbParas == null || glbParas.Count == 0)
            {
                glbPara = new jaltaRel.Model.MGR_GLBPARA();
                glbPara.GlbParaUID = Guid.NewGuid().ToString();
                glbPara.AcceptBaopanVer = strCurVer;
                bll.Add(glbPara);
            }
            else
            {
                glbPara = glbParas[0];
                // Compared without regard to case, and written back only when it differs.
                if (!glbPara.AcceptBaopanVer.Equals(strCurVer, StringComparison.OrdinalIgnoreCase))
                {
                    glbPara.AcceptBaopanVer = strCurVer;
                    bll.Update(glbPara);
                }
            }
        }
    }
}
