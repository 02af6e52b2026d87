using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层BAS_ORGWORK
	/// </summary>
	public interface IBAS_ORGWORK
	{
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		bool Exists(string WorkUID);
		/// <summary>
		/// 增加一条数据
		/// </summary>
		bool Add(jaltaRel.Model.BAS_ORGWORK model);
		/// <summary>
		/// 更新一条数据
		/// </summary>
		bool Update(jaltaRel.Model.BAS_ORGWORK model);
		/// <summary>
		/// 删除一条数据
		/// </summary>
		bool Delete(string WorkUID);
		/// <summary>
		/// 批量删除数据
		/// </summary>
		bool DeleteList(string WorkUIDlist );
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		jaltaRel.Model.BAS_ORGWORK GetModel(string WorkUID);
        /// <summary>
        /// Builds a BAS_ORGWORK from one row of a result set, such as a row from GetList, so a
        /// caller that already has the row need not look it up again by WorkUID.
        /// </summary>
        jaltaRel.Model.BAS_ORGWORK DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
