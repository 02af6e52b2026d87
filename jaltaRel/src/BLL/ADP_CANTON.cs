/*
 * Business-layer wrapper over the ADP_CANTON data-access object: each method forwards its key,
 * model or filter to a dal instance obtained from the DataAccess factory and returns the dal's
 * result unchanged. The list methods add one step, turning the first table of the returned DataSet
 * into model objects through the dal's row mapper.
 */
using System.Data;
using System.Collections.Generic;
using jaltaRel.Model;
using jaltaRel.IDAL;
using jaltaRel.DALFactory;

namespace jaltaRel.BLL
{
	/// <summary>
	/// 行政区划表_ADP_CANTON
	/// </summary>
	public class ADP_CANTON
	{
		/// <summary>
		/// Created once per instance by the factory; it is the only state the class holds, and
		/// every method below goes through it.
		/// </summary>
		private readonly IADP_CANTON dal=DataAccess.CreateADP_CANTON();
		public ADP_CANTON()
		{}
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string ctn_code)
		{
			return dal.Exists(ctn_code);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(jaltaRel.Model.ADP_CANTON model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(jaltaRel.Model.ADP_CANTON model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string ctn_code)
		{
			
			return dal.Delete(ctn_code);
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string ctn_codelist )
		{
			return dal.DeleteList(ctn_codelist );
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public jaltaRel.Model.ADP_CANTON GetModel(string ctn_code)
		{
			
			return dal.GetModel(ctn_code);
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
		public List<jaltaRel.Model.ADP_CANTON> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			// Only the first table is read, so the data layer must return at least one table.
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<jaltaRel.Model.ADP_CANTON> DataTableToList(DataTable dt)
		{
			List<jaltaRel.Model.ADP_CANTON> modelList = new List<jaltaRel.Model.ADP_CANTON>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
                jaltaRel.Model.ADP_CANTON objADP_CANTON = null;
				for (int i = 0; i < rowsCount; i++)
				{
                    // Rows the mapper turns into null are skipped, so the list can be shorter than
                    // the table.
                    objADP_CANTON = dal.DataRowToModel(dt.Rows[i]);
                    if (objADP_CANTON != null)
                    {
                        modelList.Add(objADP_CANTON);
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
