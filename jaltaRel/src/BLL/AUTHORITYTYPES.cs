/*
 * Business-layer wrapper for AUTHORITYTYPES rows: every call forwards to a dal built by the
 * DataAccess factory, and the list methods convert the first table of the returned DataSet into
 * models through the dal's row mapper.
 */
using System.Data;
using System.Collections.Generic;
using jaltaRel.Model;
using jaltaRel.IDAL;
using jaltaRel.DALFactory;

namespace jaltaRel.BLL
{
	/// <summary>
	/// 认证系统类型表_AUTHORITYTYPES
	/// </summary>
	public class AUTHORITYTYPES
	{
		/// <summary>
		/// Built once per instance and never replaced; all methods share it.
		/// </summary>
		private readonly IAUTHORITYTYPES dal=DataAccess.CreateAUTHORITYTYPES();
		public AUTHORITYTYPES()
		{}
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string TYPEID)
		{
			return dal.Exists(TYPEID);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(jaltaRel.Model.AUTHORITYTYPES model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(jaltaRel.Model.AUTHORITYTYPES model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string TYPEID)
		{
			
			return dal.Delete(TYPEID);
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string TYPEIDlist )
		{
			return dal.DeleteList(TYPEIDlist );
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public jaltaRel.Model.AUTHORITYTYPES GetModel(string TYPEID)
		{
			
			return dal.GetModel(TYPEID);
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
		public List<jaltaRel.Model.AUTHORITYTYPES> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			// Assumes the data layer returns at least one table; only Tables[0] is read.
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<jaltaRel.Model.AUTHORITYTYPES> DataTableToList(DataTable dt)
		{
			List<jaltaRel.Model.AUTHORITYTYPES> modelList = new List<jaltaRel.Model.AUTHORITYTYPES>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				jaltaRel.Model.AUTHORITYTYPES model;
				for (int i = 0; i < rowsCount; i++)
				{
					// A null from the row mapper is skipped, so the list may be shorter than
					// dt.Rows.Count.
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
			// Forwards an empty filter string to GetList; which rows come back is up to the data
			// layer.
			return GetList("");
		}

		#endregion  BasicMethod
	}
}
