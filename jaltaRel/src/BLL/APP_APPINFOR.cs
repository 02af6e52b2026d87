/*
 * Business layer for application records in APP_APPINFOR. The standard methods forward keys,
 * models and filters to a factory-made dal and use its row mapper, while DataTableToList also
 * stamps a one-based SNO on each model. Three query methods build their own SQL and run it through
 * DbHelperOleDb: GetBPModelList selects a fixed column list and maps rows with DataRowToBPModel,
 * GetModelListByXZQ joins to bas_org by canton name and maps with DataRowToOrgModel, and
 * GetInheritModelList filters by application type and visibility and maps with the dal. The CopyTo
 * overloads pass a model to its generic CopyTo extension, with or without a target.
 */
using System;
using System.Data;
using System.Collections.Generic;
using jaltaRel.Model;
using jaltaRel.IDAL;
using jaltaRel.DALFactory;
using jaltaRel.DBUtility;
using System.Text;

namespace jaltaRel.BLL
{
	/// <summary>
	/// 申请表_APP_APPINFOR
	/// </summary>
	public class APP_APPINFOR
	{
		/// <summary>
		/// Factory-made data-access object; the only state the class keeps, shared by every
		/// forwarding method and by GetInheritModelList.
		/// </summary>
		private readonly IAPP_APPINFOR dal=DataAccess.CreateAPP_APPINFOR();
		public APP_APPINFOR()
		{}

        public jaltaRel.Model.APP_APPINFOR CopyTo(jaltaRel.Model.APP_APPINFOR ori)
        {
            // Passes a null target to the extension, so this overload is the target-less form of
            // the one below.
            return ori.CopyTo<jaltaRel.Model.APP_APPINFOR>(null);
        }
        /// <summary>
        /// 拷贝到指定的对象属性，如指定对象为空，创建新的对象返回
        /// </summary>
        /// <param name="ori">原对象</param>
        /// <param name="target">指定目标对象，一般为空</param>
        /// <returns></returns>
        public jaltaRel.Model.APP_APPINFOR CopyTo(jaltaRel.Model.APP_APPINFOR ori, jaltaRel.Model.APP_APPINFOR target)
        {
            // Fills the given target through the same extension and returns whatever the extension
            // returns.
            return ori.CopyTo<jaltaRel.Model.APP_APPINFOR>(target);
        }

		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string AppUID)
		{
			return dal.Exists(AppUID);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(jaltaRel.Model.APP_APPINFOR model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(jaltaRel.Model.APP_APPINFOR model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string AppUID)
		{
			return dal.Delete(AppUID);
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string AppUIDlist )
		{
			return dal.DeleteList(AppUIDlist );
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public jaltaRel.Model.APP_APPINFOR GetModel(string AppUID)
		{
			return dal.GetModel(AppUID);
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(string strWhere)
		{
			return dal.GetList(strWhere);
		}
		
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<jaltaRel.Model.APP_APPINFOR> GetModelList(string strWhere)
		{
		    // Only the first table of the result is read; the data layer must return at least one.
		    DataSet  ds = dal.GetList(strWhere);
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
        public List<jaltaRel.Model.APP_APPINFOR> DataTableToList(DataTable dt)
		{
			List<jaltaRel.Model.APP_APPINFOR> modelList = new List<jaltaRel.Model.APP_APPINFOR>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
                jaltaRel.Model.APP_APPINFOR model;
				for (int i = 0; i < rowsCount; i++)
				{
					model = dal.DataRowToModel(dt.Rows[i]);
					if (model != null)
					{
                        // SNO comes from the row index, not a running count: if the second of
                        // three rows maps to null, the kept models get 1 and 3.
                        model.SNO = i + 1;
						modelList.Add(model);
					}
				}
			}
			return modelList;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetAllList()
		{
			return GetList("");
		}


        /// <summary>
        /// 获得特殊格式的数据列表
        /// </summary>
        public List<jaltaRel.Model.APP_APPINFOR> GetBPModelList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // The select names exactly the columns DataRowToBPModel reads; a column dropped here
            // makes its indexer throw ArgumentException there.
            strSql.Append("select AppUID,AppType,AppDate,COldCertNO,authtype,authgrade,COldFaRen,CNewFaRen,COldOrgName,CNewOrgName,COldTechManager,CNewTechManager,COldAddress,CNewAddress,BLoseDesc,visibleflag, APPRECEIVETYPE,URGENCYLEVEL,SECURITYCLASS ");
            strSql.Append(" FROM APP_APPINFOR ");
            // strWhere must not be null, because Trim is called on it; a blank or whitespace-only
            // filter leaves the WHERE clause off.
            if (strWhere.Trim() != "")
            {
                // The condition is appended verbatim, so the caller supplies complete SQL syntax
                // such as "AppType='1'".
                strSql.Append(" where " + strWhere);
            }
            DataSet ds = DbHelperOleDb.Query(strSql.ToString());
            // A missing DataSet or one with no tables returns null, while a query with no matching
            // rows returns an empty list, so callers must handle both.
            if (ds == null || ds.Tables.Count == 0)
                return null;
            List<jaltaRel.Model.APP_APPINFOR> modelList = new List<jaltaRel.Model.APP_APPINFOR>();
            int rowsCount = ds.Tables[0].Rows.Count;
            if (rowsCount > 0)
            {
                jaltaRel.Model.APP_APPINFOR model;
                for (int i = 0; i < rowsCount; i++)
                {
                    model = DataRowToBPModel(ds.Tables[0].Rows[i]);
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }

        /// <summary>
        /// Maps only the columns listed in GetBPModelList's select; a null row yields an empty
        /// model rather than null.
        /// </summary>
        public jaltaRel.Model.APP_APPINFOR DataRowToBPModel(DataRow row)
        {
            jaltaRel.Model.APP_APPINFOR model = new jaltaRel.Model.APP_APPINFOR();
            if (row != null)
            {
                // DataRow's indexer returns DBNull.Value for NULL cells, whose ToString is an
                // empty string, so NULL text columns become "" in the model.
                if (row["AppUID"] != null)
                {
                    model.AppUID = row["AppUID"].ToString();
                }
                if (row["AppType"] != null)
                {
                    model.AppType = row["AppType"].ToString();
                }
                // The empty-string check skips NULL dates, which would make DateTime.Parse throw;
                // a non-empty value is parsed with the current culture's rules.
                if (row["AppDate"] != null && row["AppDate"].ToString() != "")
                {
                    model.AppDate = DateTime.Parse(row["AppDate"].ToString());
                }
                if (row["COldCertNO"] != null)
                {
                    model.COldCertNO = row["COldCertNO"].ToString();
                }
                if (row["authtype"] != null)
                {
                    model.authtype = row["authtype"].ToString();
                }
                if (row["authgrade"] != null)
                {
                    model.authgrade = row["authgrade"].ToString();
                }
                if (row["COldFaRen"] != null)
                {
                    model.COldFaRen = row["COldFaRen"].ToString();
                }
                if (row["CNewFaRen"] != null)
                {
                    model.CNewFaRen = row["CNewFaRen"].ToString();
                }
                if (row["COldOrgName"] != null)
                {
                    model.COldOrgName = row["COldOrgName"].ToString();
                }
                if (row["CNewOrgName"] != null)
                {
                    model.CNewOrgName = row["CNewOrgName"].ToString();
                }
                if (row["COldTechManager"] != null)
                {
                    model.COldTechManager = row["COldTechManager"].ToString();
                }
                if (row["CNewTechManager"] != null)
                {
                    model.CNewTechManager = row["CNewTechManager"].ToString();
                }
                if (row["COldAddress"] != null)
                {
                    model.COldAddress = row["COldAddress"].ToString();
                }
                if (row["CNewAddress"] != null)
                {
                    model.CNewAddress = row["CNewAddress"].ToString();
                }
                if (row["BLoseDesc"] != null)
                {
                    model.BLoseDesc = row["BLoseDesc"].ToString();
                }
                if (row["visibleflag"] != null && row["visibleflag"].ToString() != "")
                {
                    // int.Parse throws FormatException for a non-empty value that is not an
                    // integer, for example "1.0"; NULL is skipped by the empty check.
                    model.visibleflag = int.Parse(row["visibleflag"].ToString());
                }
                if (row["APPRECEIVETYPE"] != null && row["APPRECEIVETYPE"].ToString() != "")
                {
                    model.APPRECEIVETYPE =row["APPRECEIVETYPE"].ToString();
                }
                if (row["URGENCYLEVEL"] != null && row["URGENCYLEVEL"].ToString() != "")
                {
                    model.URGENCYLEVEL = row["URGENCYLEVEL"].ToString();
                }
                if (row["SECURITYCLASS"] != null && row["SECURITYCLASS"].ToString() != "")
                {
                    model.SECURITYCLASS = row["SECURITYCLASS"].ToString();
                }
            }

            return model;
      
        }

        /// <summary>
        /// 根据行政区划获得申请列表
        /// </summary>
        /// <param name="xzqCode">行政区划名称</param>
        /// <returns></returns>
        public   List<jaltaRel.Model.APP_APPINFOR> GetModelListByXZQ(string xzqCode)
        {
            List<jaltaRel.Model.APP_APPINFOR> modelList = new List<jaltaRel.Model.APP_APPINFOR>();
            // xzqCode is matched against bas_org.canton_name, with single quotes doubled and null
            // turned into an empty string; rows come back ordered by appdate.
            string strSql = "select a.* from APP_APPINFOR a, bas_org b where a.appuid=b.appuid and b.canton_name='" + (xzqCode ?? string.Empty).Replace("'", "''") + "' order by a.appdate";
            DataSet ds = DbHelperOleDb.Query(strSql);
            int i = 1;
            // Query must return a DataSet with at least one table for this loop to run.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                 jaltaRel.Model.APP_APPINFOR model=this.DataRowToOrgModel(dr);
                 // SNO counts from 1 in appdate order, giving each model its position in this
                 // list.
                 model.SNO = i++; 
                 modelList .Add(model);
            }
            return modelList;
        }

        /// <summary>
        /// Same mapping as DataRowToBPModel plus OrgName, so every row passed in must carry an
        /// OrgName column as well as all the application columns.
        /// </summary>
        public jaltaRel.Model.APP_APPINFOR DataRowToOrgModel(DataRow row)
        {
            jaltaRel.Model.APP_APPINFOR model = new jaltaRel.Model.APP_APPINFOR();
            if (row != null)
            {
                if (row["OrgName"] != null)
                {
                    model.OrgName = row["OrgName"].ToString();
                }
                if (row["AppUID"] != null)
                {
                    model.AppUID = row["AppUID"].ToString();
                }
                if (row["AppType"] != null)
                {
                    model.AppType = row["AppType"].ToString();
                }
                if (row["AppDate"] != null && row["AppDate"].ToString() != "")
                {
                    model.AppDate = DateTime.Parse(row["AppDate"].ToString());
                }
                if (row["COldCertNO"] != null)
                {
                    model.COldCertNO = row["COldCertNO"].ToString();
                }
                if (row["authtype"] != null)
                {
                    model.authtype = row["authtype"].ToString();
                }
                if (row["authgrade"] != null)
                {
                    model.authgrade = row["authgrade"].ToString();
                }
                if (row["COldFaRen"] != null)
                {
                    model.COldFaRen = row["COldFaRen"].ToString();
                }
                if (row["CNewFaRen"] != null)
                {
                    model.CNewFaRen = row["CNewFaRen"].ToString();
                }
                if (row["COldOrgName"] != null)
                {
                    model.COldOrgName = row["COldOrgName"].ToString();
                }
                if (row["CNewOrgName"] != null)
                {
                    model.CNewOrgName = row["CNewOrgName"].ToString();
                }
                if (row["COldTechManager"] != null)
                {
                    model.COldTechManager = row["COldTechManager"].ToString();
                }
                if (row["CNewTechManager"] != null)
                {
                    model.CNewTechManager = row["CNewTechManager"].ToString();
                }
                if (row["COldAddress"] != null)
                {
                    model.COldAddress = row["COldAddress"].ToString();
                }
                if (row["CNewAddress"] != null)
                {
                    model.CNewAddress = row["CNewAddress"].ToString();
                }
                if (row["BLoseDesc"] != null)
                {
                    model.BLoseDesc = row["BLoseDesc"].ToString();
                }
                if (row["visibleflag"] != null && row["visibleflag"].ToString() != "")
                {
                    model.visibleflag = int.Parse(row["visibleflag"].ToString());
                }
                if (row["APPRECEIVETYPE"] != null && row["APPRECEIVETYPE"].ToString() != "")
                {
                    model.APPRECEIVETYPE = row["APPRECEIVETYPE"].ToString();
                }
                if (row["URGENCYLEVEL"] != null && row["URGENCYLEVEL"].ToString() != "")
                {
                    model.URGENCYLEVEL = row["URGENCYLEVEL"].ToString();
                }
                if (row["SECURITYCLASS"] != null && row["SECURITYCLASS"].ToString() != "")
                {
                    model.SECURITYCLASS = row["SECURITYCLASS"].ToString();
                }
            }

            return model;

        }
        /// <summary>
        /// 获得继承工具包申请
        /// </summary>
        public List<jaltaRel.Model.APP_APPINFOR> GetInheritModelList(string appUID)
        {
            // Only rows with apptype '1' or '3' and visibleflag 1 qualify; no other filter is
            // applied when appUID is empty.
            string strSql = "select * from app_appinfor where apptype in ('1','3')  and visibleflag=1";
            if (!String.IsNullOrEmpty(appUID))
            {
                // A non-empty appUID is excluded from the list, with its single quotes doubled for
                // the SQL literal.
                strSql = strSql + " and  appuid <> '" + appUID.Replace("'", "''") + "' ";
            }
            // cint converts the text columns to integers so sorting is numeric: authtype "10"
            // sorts after "2", where a text sort would put it first.
            strSql = strSql + " order by cint(authtype),cint(authgrade), cint(apptype)";
            DataSet ds = DbHelperOleDb.Query(strSql);
            // Null for a missing DataSet or table, an empty list for no matching rows.
            if (ds == null || ds.Tables.Count == 0)
                return null;
            List<jaltaRel.Model.APP_APPINFOR> objMList=new List < jaltaRel.Model.APP_APPINFOR >();
            foreach (DataRow objDataRow in ds.Tables[0].Rows)
            {
                // The dal's mapper result is added as-is with no null check, unlike
                // DataTableToList, and no SNO is set.
                objMList.Add(dal.DataRowToModel(objDataRow));
            }
            return objMList;
        }

        #endregion  BasicMethod
    }
}
