using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层BAS_ORG
	/// </summary>
	public interface IBAS_ORG
	{
		#region  BasicMethod
        /// <summary>
        /// Returns an int from the store; Exists and DeleteList take int-based keys here, while
        /// Delete and GetModel take orgUID strings, so callers must pass the kind of key each
        /// method declares.
        /// </summary>
        int GetMaxId();
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(int qtsb);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(jaltaRel.Model.BAS_ORG model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(jaltaRel.Model.BAS_ORG model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string orgUID);
        /// <summary>
        /// 批量删除数据
        /// </summary>
        bool DeleteList(string qtsblist);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        jaltaRel.Model.BAS_ORG GetModel(string orgUID);
        /// <summary>
        /// Builds a BAS_ORG from one row of a result set, such as a row from GetList, so a caller
        /// holding the row need not call GetModel with its orgUID.
        /// </summary>
        jaltaRel.Model.BAS_ORG DataRowToModel(DataRow row);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
		#endregion  BasicMethod
	}
}
