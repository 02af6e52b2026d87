/*
 * Data access for ADP_SYSBINFILE; DALBase supplies every member from the table name and
 * binfileuid.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:ADP_SYSBINFILE(二进制文件信息主表)
	/// </summary>
	public class ADP_SYSBINFILE : DALBase<jaltaRel.Model.ADP_SYSBINFILE>, IADP_SYSBINFILE
	{
		public ADP_SYSBINFILE() : base("ADP_SYSBINFILE", "binfileuid", null)
		{ }
	}
}
