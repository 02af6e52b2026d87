/*
 * Binds DALBase to AUTHORITYTYPES, keyed by TYPEID, with GetList unordered.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:AUTHORITYTYPES(认证系统类型表)
	/// </summary>
	public class AUTHORITYTYPES : DALBase<jaltaRel.Model.AUTHORITYTYPES>, IAUTHORITYTYPES
	{
		public AUTHORITYTYPES() : base("AUTHORITYTYPES", "TYPEID", null)
		{ }
	}
}
