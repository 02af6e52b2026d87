using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层MGR_GLBPARA
	/// </summary>
	public interface IMGR_GLBPARA
	{
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		bool Exists(string GlbParaUID);
		/// <summary>
		/// 增加一条数据
		/// </summary>
		bool Add(jaltaRel.Model.MGR_GLBPARA model);
		/// <summary>
		/// 更新一条数据
		/// </summary>
		bool Update(jaltaRel.Model.MGR_GLBPARA model);
		/// <summary>
		/// 删除一条数据
		/// </summary>
		bool Delete(string GlbParaUID);
		/// <summary>
		/// 批量删除数据
		/// </summary>
		bool DeleteList(string GlbParaUIDlist );
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		jaltaRel.Model.MGR_GLBPARA GetModel(string GlbParaUID);
        /// <summary>
        /// Builds an MGR_GLBPARA from one row of a result set, such as a row from GetList, so a
        /// caller that already has the row need not look it up again by GlbParaUID.
        /// </summary>
        jaltaRel.Model.MGR_GLBPARA DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
