using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层MD_KCZZ_DICTIONARY
	/// </summary>
	public interface IMD_KCZZ_DICTIONARY
	{
		#region  BasicMethod

		/// <summary>
		/// 增加一条数据
		/// </summary>
		bool Add(jaltaRel.Model.MD_KCZZ_DICTIONARY model);
		/// <summary>
		/// 更新一条数据
		/// </summary>
		bool Update(jaltaRel.Model.MD_KCZZ_DICTIONARY model);
		/// <summary>
		/// 删除一条数据
		/// </summary>
		bool Delete();
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		jaltaRel.Model.MD_KCZZ_DICTIONARY GetModel();
        /// <summary>
        /// Builds an MD_KCZZ_DICTIONARY from one row of a result set; Delete and GetModel take no
        /// key, so this and GetList are the ways to reach particular rows.
        /// </summary>
        jaltaRel.Model.MD_KCZZ_DICTIONARY DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
