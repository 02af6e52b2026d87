/*
 * Binds DALBase to BAS_ORGWORK, keyed by WorkUID, listing by CreateTime.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:BAS_ORGWORK(工作业绩)
	/// </summary>
	public class BAS_ORGWORK : DALBase<jaltaRel.Model.BAS_ORGWORK>, IBAS_ORGWORK
	{
		public BAS_ORGWORK() : base("BAS_ORGWORK", "WorkUID", "CreateTime")
		{ }
	}
}
