using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层BAS_DEVICE
	/// </summary>
	public interface IBAS_DEVICE
	{
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		bool Exists(string deviceuid);
		/// <summary>
		/// 增加一条数据
		/// </summary>
		bool Add(jaltaRel.Model.BAS_DEVICE model);
		/// <summary>
		/// 更新一条数据
		/// </summary>
		bool Update(jaltaRel.Model.BAS_DEVICE model);
		/// <summary>
		/// 删除一条数据
		/// </summary>
		bool Delete(string deviceuid);
		/// <summary>
		/// 批量删除数据
		/// </summary>
		bool DeleteList(string deviceuidlist );
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		jaltaRel.Model.BAS_DEVICE GetModel(string deviceuid);
        /// <summary>
        /// Builds a BAS_DEVICE from one row of a result set, such as a row from GetList, so a
        /// caller that already has the row need not look it up again by deviceuid.
        /// </summary>
        jaltaRel.Model.BAS_DEVICE DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
