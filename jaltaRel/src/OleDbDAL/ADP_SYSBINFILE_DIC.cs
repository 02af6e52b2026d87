/*
 * Data access for ADP_SYSBINFILE_DIC, whose rows are found by four columns together, so the base
 * constructor gets null where the other tables pass a key column. Exists, Delete and GetModel fill
 * the ? markers of Key with their four arguments. Update changes nothing and only reports whether
 * that row exists.
 */
using System;
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:ADP_SYSBINFILE_DIC(证书文件存档字典表), keyed by AppType, AuthType, ID_CHILD_CODE and DISPLAYORDER.
	/// </summary>
	public class ADP_SYSBINFILE_DIC : DALBase<jaltaRel.Model.ADP_SYSBINFILE_DIC>, IADP_SYSBINFILE_DIC
	{
		/// <summary>
		/// OleDb fills ? markers by position, so the values must come in this order: AppType,
		/// AuthType, ID_CHILD_CODE, DISPLAYORDER.
		/// </summary>
		private const string Key = "AppType=? and AuthType=? and ID_CHILD_CODE=? and DISPLAYORDER=?";

		public ADP_SYSBINFILE_DIC() : base("ADP_SYSBINFILE_DIC", null, "DISPLAYORDER")
		{ }

		public bool Exists(string AppType, string AuthType, string ID_CHILD_CODE, Int16 DISPLAYORDER)
		{
			return Count(Key, AppType, AuthType, ID_CHILD_CODE, DISPLAYORDER) > 0;
		}

		void IADP_SYSBINFILE_DIC.Add(jaltaRel.Model.ADP_SYSBINFILE_DIC model)
		{
			Add(model);
		}

		/// <summary>Every column is part of the key: nothing is left to change.</summary>
		public new bool Update(jaltaRel.Model.ADP_SYSBINFILE_DIC model)
		{
			return Exists(model.AppType, model.AuthType, model.ID_CHILD_CODE, model.DISPLAYORDER);
		}

		public bool Delete(string AppType, string AuthType, string ID_CHILD_CODE, Int16 DISPLAYORDER)
		{
			return Execute("delete from ADP_SYSBINFILE_DIC where " + Key, AppType, AuthType, ID_CHILD_CODE, DISPLAYORDER) > 0;
		}

		public jaltaRel.Model.ADP_SYSBINFILE_DIC GetModel(string AppType, string AuthType, string ID_CHILD_CODE, Int16 DISPLAYORDER)
		{
			return FirstModel(Key, AppType, AuthType, ID_CHILD_CODE, DISPLAYORDER);
		}
	}
}
