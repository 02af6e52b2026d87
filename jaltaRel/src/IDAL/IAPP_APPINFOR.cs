using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层APP_APPINFOR
	/// </summary>
	public interface IAPP_APPINFOR
	{
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		bool Exists(string AppUID);
		/// <summary>
		/// 增加一条数据
		/// </summary>
		bool Add(jaltaRel.Model.APP_APPINFOR model);
		/// <summary>
		/// 更新一条数据
		/// </summary>
		bool Update(jaltaRel.Model.APP_APPINFOR model);
		/// <summary>
		/// 删除一条数据
		/// </summary>
		bool Delete(string AppUID);
		/// <summary>
		/// 批量删除数据
		/// </summary>
		bool DeleteList(string AppUIDlist );
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		jaltaRel.Model.APP_APPINFOR GetModel(string AppUID);
        /// <summary>
        /// Builds an APP_APPINFOR from one row of a result set, such as a row from GetList, so a
        /// caller that already has the row need not call GetModel with its AppUID.
        /// </summary>
        jaltaRel.Model.APP_APPINFOR DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
