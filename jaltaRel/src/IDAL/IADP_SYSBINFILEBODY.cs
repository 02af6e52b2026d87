using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层ADP_SYSBINFILEBODY
	/// </summary>
	public interface IADP_SYSBINFILEBODY
	{
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		bool Exists(string contentUID);
		/// <summary>
		/// 增加一条数据
		/// </summary>
		bool Add(jaltaRel.Model.ADP_SYSBINFILEBODY model);
		/// <summary>
		/// 更新一条数据
		/// </summary>
		bool Update(jaltaRel.Model.ADP_SYSBINFILEBODY model);
		/// <summary>
		/// 删除一条数据
		/// </summary>
		bool Delete(string contentUID);
		/// <summary>
		/// 批量删除数据
		/// </summary>
		bool DeleteList(string contentUIDlist );
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		jaltaRel.Model.ADP_SYSBINFILEBODY GetModel(string contentUID);
        /// <summary>
        /// Builds an ADP_SYSBINFILEBODY from one row of a result set, such as a row from GetList,
        /// keyed by contentUID, so callers holding rows can skip a second lookup through GetModel.
        /// </summary>
        jaltaRel.Model.ADP_SYSBINFILEBODY DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
