using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层ADP_SYSBINFILE
	/// </summary>
	public interface IADP_SYSBINFILE
	{
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		bool Exists(string binfileuid);
		/// <summary>
		/// 增加一条数据
		/// </summary>
		bool Add(jaltaRel.Model.ADP_SYSBINFILE model);
		/// <summary>
		/// 更新一条数据
		/// </summary>
		bool Update(jaltaRel.Model.ADP_SYSBINFILE model);
		/// <summary>
		/// 删除一条数据
		/// </summary>
		bool Delete(string binfileuid);
		/// <summary>
		/// 批量删除数据
		/// </summary>
		bool DeleteList(string binfileuidlist );
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		jaltaRel.Model.ADP_SYSBINFILE GetModel(string binfileuid);
        /// <summary>
        /// Builds an ADP_SYSBINFILE from one row of a result set, such as a row of the DataSet from
        /// GetList, so callers that already hold rows need not query again by binfileuid.
        /// </summary>
        jaltaRel.Model.ADP_SYSBINFILE DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
