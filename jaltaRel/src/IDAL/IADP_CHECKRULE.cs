/*
 * Data-access contract for ADP_CHECKRULE rows, keyed by CHECKUID. Unlike IADP_CANTON, Add returns
 * nothing, and GetList also has a form with a row limit and an order.
 */
using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层校验规则表
	/// </summary>
	public interface IADP_CHECKRULE
	{
		#region  BasicMethod
		bool Exists(string CHECKUID);
		void Add(jaltaRel.Model.ADP_CHECKRULE model);
		bool Update(jaltaRel.Model.ADP_CHECKRULE model);
		bool Delete(string CHECKUID);
		jaltaRel.Model.ADP_CHECKRULE GetModel(string CHECKUID);
		DataSet GetList(string strWhere);
		DataSet GetList(int Top, string strWhere, string filedOrder);
		#endregion  BasicMethod
	}
}
