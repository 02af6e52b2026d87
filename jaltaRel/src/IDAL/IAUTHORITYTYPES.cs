using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层AUTHORITYTYPES
	/// </summary>
	public interface IAUTHORITYTYPES
	{
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		bool Exists(string TYPEID);
		/// <summary>
		/// 增加一条数据
		/// </summary>
		bool Add(jaltaRel.Model.AUTHORITYTYPES model);
		/// <summary>
		/// 更新一条数据
		/// </summary>
		bool Update(jaltaRel.Model.AUTHORITYTYPES model);
		/// <summary>
		/// 删除一条数据
		/// </summary>
		bool Delete(string TYPEID);
		/// <summary>
		/// 批量删除数据
		/// </summary>
		bool DeleteList(string TYPEIDlist );
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		jaltaRel.Model.AUTHORITYTYPES GetModel(string TYPEID);
        /// <summary>
        /// Builds an AUTHORITYTYPES from one row of a result set, such as a row from GetList, so a
        /// caller that already has the row need not look it up again by TYPEID.
        /// </summary>
        jaltaRel.Model.AUTHORITYTYPES DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
