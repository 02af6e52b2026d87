using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层BAS_EMP
	/// </summary>
	public interface IBAS_EMP
	{
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		bool Exists(string empuid);
		/// <summary>
		/// 增加一条数据
		/// </summary>
		bool Add(jaltaRel.Model.BAS_EMP model);
		/// <summary>
		/// 更新一条数据
		/// </summary>
		bool Update(jaltaRel.Model.BAS_EMP model);
		/// <summary>
		/// 删除一条数据
		/// </summary>
		bool Delete(string empuid);
		/// <summary>
		/// 批量删除数据
		/// </summary>
		bool DeleteList(string empuidlist );
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		jaltaRel.Model.BAS_EMP GetModel(string empuid);
        /// <summary>
        /// Builds a BAS_EMP from one row of a result set, such as a row from GetList, so a caller
        /// that already has the row need not look it up again by empuid.
        /// </summary>
        jaltaRel.Model.BAS_EMP DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
