/*
 * Binds DALBase to BAS_EMP, keyed by empuid, listing by CreateTime.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:BAS_EMP(单位人员)
	/// </summary>
	public class BAS_EMP : DALBase<jaltaRel.Model.BAS_EMP>, IBAS_EMP
	{
		public BAS_EMP() : base("BAS_EMP", "empuid", "CreateTime")
		{ }
	}
}
