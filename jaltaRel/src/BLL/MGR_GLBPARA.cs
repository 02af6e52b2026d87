/*
 * Exists, Add, Update, Delete, DeleteList, GetModel and GetList forward straight to the DAL object
 * from DataAccess.CreateMGR_GLBPARA, adding no SQL or checks of their own. GetModelList converts
 * the first table of GetList into models through DataTableToList.
 */
using System.Data;
using System.Collections.Generic;
using jaltaRel.Model;
namespace jaltaRel.BLL
{
	public class MGR_GLBPARA
	{
		private readonly IDAL.IMGR_GLBPARA dal=DALFactory.DataAccess.CreateMGR_GLBPARA();
		public MGR_GLBPARA()
		{}
		public bool Exists(string GlbParaUID)
		{
			return dal.Exists(GlbParaUID);
		}

		public bool Add(Model.MGR_GLBPARA model)
		{
			return dal.Add(model);
		}		
		public bool Update(Model.MGR_GLBPARA model)
		{
			return dal.Update(model);
		}
		public bool Delete(string GlbParaUID)
		{
			return dal.Delete(GlbParaUID);
		}
		public bool DeleteList(string GlbParaUIDlist )
		{
			return dal.DeleteList(GlbParaUIDlist );
		}
		
		public Model.MGR_GLBPARA GetModel(string GlbParaUID)
		{
			return dal.GetModel(GlbParaUID);
		}
        
		public DataSet GetList(string strWhere)
		{
			return dal.GetList(strWhere);
		}
				
		public List<Model.MGR_GLBPARA> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			return DataTableToList(ds.Tables[0]);
		}
      
		public List<Model.MGR_GLBPARA> DataTableToList(DataTable dt)
		{
			List<Model.MGR_GLBPARA> modelList = new List<Model.MGR_GLBPARA>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				Model.MGR_GLBPARA model;
				for (int n = 0; n < rowsCount; n++)
				{
					model = dal.DataRowToModel(dt.Rows[n]);
					// Rows the DAL maps to null are skipped, so the list may hold fewer items than
					// the table.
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
	}
}
