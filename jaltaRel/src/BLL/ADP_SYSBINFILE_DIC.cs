using System;
using System.Data;
using System.Collections.Generic;
using jaltaRel.Model;
using jaltaRel.IDAL;
using jaltaRel.DALFactory;

namespace jaltaRel.BLL
{
	/// <summary>
	/// 证书文件存档字典表_ADP_SYSBINFILE_DIC
	/// </summary>
	public class ADP_SYSBINFILE_DIC
	{
		private readonly IADP_SYSBINFILE_DIC dal=DataAccess.CreateADP_SYSBINFILE_DIC();
		public ADP_SYSBINFILE_DIC()
		{}

		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string AppType,string AuthType,string ID_CHILD_CODE,Int16 DISPLAYORDER)
		{
			return dal.Exists(AppType,AuthType,ID_CHILD_CODE,DISPLAYORDER);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public void Add(jaltaRel.Model.ADP_SYSBINFILE_DIC model)
		{
			dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(jaltaRel.Model.ADP_SYSBINFILE_DIC model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string AppType,string AuthType,string ID_CHILD_CODE,Int16 DISPLAYORDER)
		{
			
			return dal.Delete(AppType,AuthType,ID_CHILD_CODE,DISPLAYORDER);
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public jaltaRel.Model.ADP_SYSBINFILE_DIC GetModel(string AppType,string AuthType,string ID_CHILD_CODE,Int16 DISPLAYORDER)
		{
			
			return dal.GetModel(AppType,AuthType,ID_CHILD_CODE,DISPLAYORDER);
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
		public DataSet GetList(int Top,string strWhere,string filedOrder)
		{
			return dal.GetList(Top,strWhere,filedOrder);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<jaltaRel.Model.ADP_SYSBINFILE_DIC> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<jaltaRel.Model.ADP_SYSBINFILE_DIC> DataTableToList(DataTable dt)
		{
			List<jaltaRel.Model.ADP_SYSBINFILE_DIC> modelList = new List<jaltaRel.Model.ADP_SYSBINFILE_DIC>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				jaltaRel.Model.ADP_SYSBINFILE_DIC model;
				for (int i = 0; i < rowsCount; i++)
				{
					// All four key columns are mapped, so these models rebuild the full key for
					// Delete or GetModel; a NULL DISPLAYORDER keeps the default 0.
					model = new jaltaRel.Model.ADP_SYSBINFILE_DIC();
					model.AppType=dt.Rows[i]["AppType"].ToString();
					model.AuthType=dt.Rows[i]["AuthType"].ToString();
					model.ID_CHILD_CODE=dt.Rows[i]["ID_CHILD_CODE"].ToString();
					if (dt.Rows[i]["DISPLAYORDER"] != DBNull.Value)
						model.DISPLAYORDER=Convert.ToInt16(dt.Rows[i]["DISPLAYORDER"]);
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
			return GetList("");
		}

		#endregion  BasicMethod
	}
}
