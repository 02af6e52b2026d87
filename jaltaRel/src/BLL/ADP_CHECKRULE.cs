/*
 * Business-layer wrapper for ADP_CHECKRULE rows that forwards existence checks, inserts, updates,
 * deletes and queries to a factory-made dal. Unlike the other list mappers here, DataTableToList
 * builds each model itself by column name instead of calling the dal's row mapper, so the table
 * must carry every listed column. Copy hands the model to its CopyTo extension with a null target.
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
	/// 校验规则表（仅后台管理）_ADP_CHECKRULE
	/// </summary>
	public class ADP_CHECKRULE
	{
		private readonly IADP_CHECKRULE dal=DataAccess.CreateADP_CHECKRULE();
		public ADP_CHECKRULE()
		{}

        public jaltaRel.Model.ADP_CHECKRULE Copy(jaltaRel.Model.ADP_CHECKRULE ori)
        {
            return ori.CopyTo<jaltaRel.Model.ADP_CHECKRULE>(null);
        }

		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string CHECKUID)
		{
			return dal.Exists(CHECKUID);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public void Add(jaltaRel.Model.ADP_CHECKRULE model)
		{
			// Unlike Update and Delete, this method returns no success flag.
			dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(jaltaRel.Model.ADP_CHECKRULE model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string CHECKUID)
		{
			
			return dal.Delete(CHECKUID);
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public jaltaRel.Model.ADP_CHECKRULE GetModel(string CHECKUID)
		{
			
			return dal.GetModel(CHECKUID);
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(string strWhere)
		{
			return dal.GetList(strWhere);
		}
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataSet GetList(int Top, string strWhere, string filedOrder)
        {
            // Top, strWhere and filedOrder pass through untouched; how they become SQL is decided
            // in the data layer.
            return dal.GetList(Top, strWhere, filedOrder);
        }
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<jaltaRel.Model.ADP_CHECKRULE> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<jaltaRel.Model.ADP_CHECKRULE> DataTableToList(DataTable dt)
		{
			List<jaltaRel.Model.ADP_CHECKRULE> modelList = new List<jaltaRel.Model.ADP_CHECKRULE>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				jaltaRel.Model.ADP_CHECKRULE model;
				for (int i = 0; i < rowsCount; i++)
				{
					model = new jaltaRel.Model.ADP_CHECKRULE();
					// ToString turns a DBNull cell into an empty string, so NULL text columns
					// become "" rather than null.
					model.CHECKUID=dt.Rows[i]["CHECKUID"].ToString();
					model.ColNameDesc=dt.Rows[i]["ColNameDesc"].ToString();
					model.ColType=dt.Rows[i]["ColType"].ToString();
					model.AttCode=dt.Rows[i]["AttCode"].ToString();
					model.AttDesc=dt.Rows[i]["AttDesc"].ToString();
					model.Notes=dt.Rows[i]["Notes"].ToString();
					model.AuthType=dt.Rows[i]["AuthType"].ToString();
					model.AuthGrade=dt.Rows[i]["AuthGrade"].ToString();
					model.AppType=dt.Rows[i]["AppType"].ToString();
					model.RuleType=dt.Rows[i]["RuleType"].ToString();
					model.RuleTypeDesc=dt.Rows[i]["RuleTypeDesc"].ToString();
					model.DataTableName=dt.Rows[i]["DataTableName"].ToString();
					model.DataTableDesc=dt.Rows[i]["DataTableDesc"].ToString();
					model.ColName=dt.Rows[i]["ColName"].ToString();
					// ColLength is the only numeric column; Convert.ToInt32 throws
					// InvalidCastException on a DBNull cell, so a NULL ColLength stops the whole
					// conversion.
					model.ColLength=Convert.ToInt32(dt.Rows[i]["ColLength"]);
					modelList.Add(model);
				}
			}
			return modelList;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetAllList()
		{
			// Calls this class's GetList with an empty filter string; the rows returned are
			// whatever the data layer yields for that.
			return GetList("");
		}

		#endregion  BasicMethod
	}
}
