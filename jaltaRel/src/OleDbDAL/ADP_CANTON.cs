/*
 * Data access for the ADP_CANTON table; every member comes from DALBase, given the table and
 * ctn_code.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:ADP_CANTON(行政区划表)
	/// </summary>
	public class ADP_CANTON : DALBase<jaltaRel.Model.ADP_CANTON>, IADP_CANTON
	{
		public ADP_CANTON() : base("ADP_CANTON", "ctn_code", null)
		{ }
	}
}
