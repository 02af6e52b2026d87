/*
 * Declares the data-access contract for ADP_SYSBINFILE_DIC records, each identified by four values
 * together (AppType, AuthType, ID_CHILD_CODE and the Int16 DISPLAYORDER), so Exists, Delete and
 * GetModel all need the full key. Add returns void, so unlike Update and Delete it gives callers
 * no success flag.
 */
using System;
using System.Data;
using jaltaRel.Model;
namespace jaltaRel.IDAL
{
	/// <summary>
	/// 接口层ADP_SYSBINFILE_DIC
	/// </summary>
	public interface IADP_SYSBINFILE_DIC
	{
        #region  BasicMethod
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string AppType, string AuthType, string ID_CHILD_CODE, Int16 DISPLAYORDER);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        void Add(jaltaRel.Model.ADP_SYSBINFILE_DIC model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(jaltaRel.Model.ADP_SYSBINFILE_DIC model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string AppType, string AuthType, string ID_CHILD_CODE, Int16 DISPLAYORDER);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        jaltaRel.Model.ADP_SYSBINFILE_DIC GetModel(string AppType, string AuthType, string ID_CHILD_CODE, Int16 DISPLAYORDER);

        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataSet GetList(string strWhere);
        /// <summary>
        /// Overload of GetList that takes a Top count and a filedOrder argument besides the filter;
        /// how they are applied is up to the implementing class.
        /// </summary>
        DataSet GetList(int Top, string strWhere, string filedOrder);
		#endregion  BasicMethod
	}
}
