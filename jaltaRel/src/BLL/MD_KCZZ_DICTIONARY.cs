/*
 * Business-layer front for the MD_KCZZ_DICTIONARY code table, which pairs parent and child codes
 * with child names. Add, Update, Delete, GetModel and the list methods forward to the DAL object
 * from DataAccess.CreateMD_KCZZ_DICTIONARY. GetChildName and GetChildCodeID query DbHelperOleDb
 * directly and work in opposite directions: from the two codes to a name, and from a parent code
 * plus a name to a child code.
 */
using System;
using System.Data;
using System.Collections.Generic;
using jaltaRel.Model;
namespace jaltaRel.BLL
{
    public class MD_KCZZ_DICTIONARY
    {
        private readonly IDAL.IMD_KCZZ_DICTIONARY dal=DALFactory.DataAccess.CreateMD_KCZZ_DICTIONARY();
		public MD_KCZZ_DICTIONARY()
		{}     

        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
	
		public bool Add(Model.MD_KCZZ_DICTIONARY model)
		{
			return dal.Add(model);
		}
		public bool Update(Model.MD_KCZZ_DICTIONARY model)
		{
			return dal.Update(model);
		}				
		/// <summary>
		/// Neither Delete nor GetModel takes a key; which row they touch is up to the DAL.
		/// </summary>
		public bool Delete()
		{
			return dal.Delete();
		}
		
		public Model.MD_KCZZ_DICTIONARY GetModel()
		{
			return dal.GetModel();
		}
        
		public DataSet GetList(string strWhere)
		{
			return dal.GetList(strWhere);
		}
				
		public List<Model.MD_KCZZ_DICTIONARY> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			return DataTableToList(ds.Tables[0]);
		}
      
		public List<Model.MD_KCZZ_DICTIONARY> DataTableToList(DataTable dt)
		{
			List<Model.MD_KCZZ_DICTIONARY> modelList = new List<Model.MD_KCZZ_DICTIONARY>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				Model.MD_KCZZ_DICTIONARY model;
				for (int n = 0; n < rowsCount; n++)
				{
					model = dal.DataRowToModel(dt.Rows[n]);
					if (model != null)
					{
						modelList.Add(model);
					}
				}
			}
			return modelList;
		}

		public DataSet GetAllList()
		{
			return GetList("");
		}

        /// <summary>
        /// 获取部门类型名称
        /// </summary>
        /// <param name="pID">部门大类ID</param>
        /// <param name="childID">部门子类ID</param>
        public string GetChildName(string pID, string childID)
        {
            // Matches on both parent and child code, with each value quote-escaped by SqlValue.
            string sql = string.Format("select NA_CHILD_NAME from MD_KCZZ_DICTIONARY where ID_PARENT_CODE ='{0}' and ID_CHILD_CODE='{1}'", SqlValue(pID), SqlValue(childID));
            try
            {
                DataSet ds = DBUtility.DbHelperOleDb.Query(sql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Takes the first row's only column; if several rows match, whichever the
                        // database returns first wins, since the query has no ORDER BY.
                        return Convert.ToString(ds.Tables[0].Rows[0][0]);
                    }
                }
            }
            catch
            {
            }
            // An empty string covers no match, no data and any exception swallowed above, so
            // callers cannot tell these cases apart.
            return "";
        }

        /// <summary>
        /// 根据部门名称获取对应编码
        /// </summary>
        public string GetChildCodeID(string pID, string childName)
        {
            string sql = string.Format("select ID_CHILD_CODE from MD_KCZZ_DICTIONARY where ID_PARENT_CODE ='{0}' and NA_CHILD_NAME='{1}'", SqlValue(pID), SqlValue(childName));
            try
            {
                DataSet ds = DBUtility.DbHelperOleDb.Query(sql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Returns the child code from the first row; if several children share the
                        // name under one parent, the row order of the result decides.
                        return Convert.ToString(ds.Tables[0].Rows[0][0]);
                    }
                }
            }
            catch
            {
            }
            return "";
        }
	}
}
