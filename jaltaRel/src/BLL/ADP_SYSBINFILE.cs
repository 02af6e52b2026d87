/*
 * Business-layer wrapper for ADP_SYSBINFILE records that forwards single-record work to a
 * factory-made dal and adds batch insert, deletion by application id, and copying. AddRange goes
 * through Add one model at a time, while DeleteByAppUID bypasses the dal and runs its own SQL
 * through DbHelperOleDb.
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
	/// 二进制文件信息主表_ADP_SYSBINFILE
	/// </summary>
	public class ADP_SYSBINFILE
	{
		private readonly IADP_SYSBINFILE dal=DataAccess.CreateADP_SYSBINFILE();
		public ADP_SYSBINFILE()
		{}

        public bool DeleteByAppUID(string appUID)
        {
            // Doubling each single quote keeps the value inside the quoted literal; a null appUID
            // is turned into an empty string instead of throwing.
            string strWhere = string.Format("delete from ADP_SYSBINFILE where appuid='{0}'", (appUID ?? string.Empty).Replace("'", "''"));
            int returnInt = jaltaRel.DBUtility.DbHelperOleDb.ExecuteSql(strWhere);
            // Any result of zero or more counts as success, so deleting no rows still returns
            // true.
            return returnInt > -1;

        }
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string binfileuid)
		{
			return dal.Exists(binfileuid);
		}
        /// <summary>
        /// 增加一批数据
        /// </summary>
        public bool AddRange(List< jaltaRel.Model.ADP_SYSBINFILE> models)
        {
            // A null or empty list returns false even though nothing failed.
            if (models == null || models.Count == 0)
                return false ;
            bool blnRe = false;
            foreach(jaltaRel.Model.ADP_SYSBINFILE objADP_SYSBINFILE in models)
            {
                blnRe = Add(objADP_SYSBINFILE);
                // Stops at the first failed insert, and nothing here removes the ones already
                // added: with three models where the second fails, the first stays, the third is
                // never tried and the result is false.
                if (!blnRe)
                    break;
            }
            return blnRe;
        }

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(jaltaRel.Model.ADP_SYSBINFILE model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(jaltaRel.Model.ADP_SYSBINFILE model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string binfileuid)
		{
			
			return dal.Delete(binfileuid);
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string binfileuidlist )
		{
			return dal.DeleteList(binfileuidlist );
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public jaltaRel.Model.ADP_SYSBINFILE GetModel(string binfileuid)
		{
			
			return dal.GetModel(binfileuid);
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
		public List<jaltaRel.Model.ADP_SYSBINFILE> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<jaltaRel.Model.ADP_SYSBINFILE> DataTableToList(DataTable dt)
		{
			List<jaltaRel.Model.ADP_SYSBINFILE> modelList = new List<jaltaRel.Model.ADP_SYSBINFILE>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				jaltaRel.Model.ADP_SYSBINFILE model;
				for (int i = 0; i < rowsCount; i++)
				{
                    model = dal.DataRowToModel(dt.Rows[ i]);
					if (model!= null)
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
        //拷贝备份对象
        public jaltaRel.Model.ADP_SYSBINFILE Copy(jaltaRel.Model.ADP_SYSBINFILE oriBinFile)
        {
            // Returns null for null input before the CopyTo extension is called, so callers can
            // pass an absent record straight through.
            if (oriBinFile == null)
                return null;
            return oriBinFile.CopyTo<jaltaRel.Model.ADP_SYSBINFILE>(null);
        }
       

        #endregion  BasicMethod
    }
}
