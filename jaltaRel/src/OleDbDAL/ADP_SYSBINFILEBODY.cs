/*
 * Binds DALBase to ADP_SYSBINFILEBODY, keyed by contentUID, with GetList unordered.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:ADP_SYSBINFILEBODY(二进制文件体表)
	/// </summary>
	public class ADP_SYSBINFILEBODY : DALBase<jaltaRel.Model.ADP_SYSBINFILEBODY>, IADP_SYSBINFILEBODY
	{
		public ADP_SYSBINFILEBODY() : base("ADP_SYSBINFILEBODY", "contentUID", null)
		{ }
	}
}
