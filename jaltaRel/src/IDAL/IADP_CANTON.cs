/*
 * Data-access contract for ADP_CANTON rows, keyed by the string ctn_code. DeleteList takes several
 * codes in one string.
 */
using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层行政区划表
	/// </summary>
	public interface IADP_CANTON
	{
		#region  BasicMethod
		bool Exists(string ctn_code);
		bool Add(jaltaRel.Model.ADP_CANTON model);
		bool Update(jaltaRel.Model.ADP_CANTON model);
		bool Delete(string ctn_code);
		bool DeleteList(string ctn_codelist );
		jaltaRel.Model.ADP_CANTON GetModel(string ctn_code);
		jaltaRel.Model.ADP_CANTON DataRowToModel(DataRow row);
		DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
