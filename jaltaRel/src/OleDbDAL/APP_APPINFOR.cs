/*
 * Data access for APP_APPINFOR; DALBase gets the table name, AppUID and AppDate.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:APP_APPINFOR(申请表)
	/// </summary>
	public class APP_APPINFOR : DALBase<jaltaRel.Model.APP_APPINFOR>, IAPP_APPINFOR
	{
		public APP_APPINFOR() : base("APP_APPINFOR", "AppUID", "AppDate")
		{ }
	}
}
