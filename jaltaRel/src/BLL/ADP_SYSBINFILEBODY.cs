/*
 * Business-layer wrapper for ADP_SYSBINFILEBODY rows: single-record calls and list queries go
 * through a factory-made dal, and AddRange inserts a batch by repeated Add calls. IsExistFile
 * instead queries DbHelperOleDb directly, counting rows whose md5 column equals the given value.
 */
using System;
using System.Data;
using System.Collections.Generic;
using jaltaRel.Model;
using jaltaRel.IDAL;
using jaltaRel.DALFactory;

namespace jaltaRel.BLL
{
	/// <summary>
	/// 二进制文件体表_ADP_SYSBINFILEBODY
	/// </summary>
	public class ADP_SYSBINFILEBODY
	{
		private readonly IADP_SYSBINFILEBODY dal=DataAccess.CreateADP_SYSBINFILEBODY();
		public ADP_SYSBINFILEBODY()
		{}

		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string contentUID)
		{
			return dal.Exists(contentUID);
		}

        /// <summary>
        /// 是否存在该记录,根据关键文件字段md5值判断
        /// </summary>
        public bool IsExistFile(string md5)
        {
            // Single quotes in the hash are doubled so the value stays inside the SQL literal; a
            // null md5 becomes an empty string.
            string strSql = string.Format("select count(md5) from adp_sysbinfilebody where md5 ='{0}'", (md5 ?? string.Empty).Replace("'", "''"));
            
            DataSet dsCount = jaltaRel.DBUtility.DbHelperOleDb.Query(strSql);
            // If the query yields no DataSet or no tables the method answers true, so a lookup
            // that returns nothing reads as "file exists" to callers.
            if (dsCount == null || dsCount.Tables.Count == 0)
                return true;
            // COUNT yields one row with one cell holding the match count; two stored bodies with
            // the same hash give 2, so the result is true.
            int nCount = Convert.ToInt32(dsCount.Tables[0].Rows[0][0]);
            return (nCount > 0);
        }
        /// <summary>
        /// 增加一批数据
        /// </summary>
        public bool AddRange(List<jaltaRel.Model.ADP_SYSBINFILEBODY> models)
        {
            // Null or empty input returns false without touching the database.
            if (models == null || models.Count ==0 )
                return false;
            bool blnRe = false;
            foreach (jaltaRel.Model.ADP_SYSBINFILEBODY objADP_SYSBINFILEBODY in models)
            {
                blnRe = Add(objADP_SYSBINFILEBODY);
                // The loop ends at the first Add that returns false; earlier inserts are not
                // undone here, and the returned flag reflects only the last attempt.
                if (!blnRe)
                    break;
            }
            return blnRe;
        }

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(jaltaRel.Model.ADP_SYSBINFILEBODY model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(jaltaRel.Model.ADP_SYSBINFILEBODY model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string contentUID)
		{
			
			return dal.Delete(contentUID);
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string contentUIDlist )
		{
			return dal.DeleteList(contentUIDlist );
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public jaltaRel.Model.ADP_SYSBINFILEBODY GetModel(string contentUID)
		{
			
			return dal.GetModel(contentUID);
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
		public List<jaltaRel.Model.ADP_SYSBINFILEBODY> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<jaltaRel.Model.ADP_SYSBINFILEBODY> DataTableToList(DataTable dt)
		{
			List<jaltaRel.Model.ADP_SYSBINFILEBODY> modelList = new List<jaltaRel.Model.ADP_SYSBINFILEBODY>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				jaltaRel.Model.ADP_SYSBINFILEBODY model;
				for (int i = 0; i < rowsCount; i++)
				{
					// Null results from the row mapper are dropped, so the list can hold fewer
					// entries than the table.
					model = dal.DataRowToModel(dt.Rows[i]);
					if (model != null)
					{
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

		#endregion  BasicMethod
	}
}
