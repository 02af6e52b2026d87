/*
 * Data access for ADP_CHECKRULE, built on DALBase with the table name and CHECKUID.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:ADP_CHECKRULE(校验规则表)
	/// </summary>
	public class ADP_CHECKRULE : DALBase<jaltaRel.Model.ADP_CHECKRULE>, IADP_CHECKRULE
	{
		public ADP_CHECKRULE() : base("ADP_CHECKRULE", "CHECKUID", null)
		{ }

		/// <summary>
		/// The interface's void Add only forwards to the Add inherited from DALBase.
		/// </summary>
		void IADP_CHECKRULE.Add(jaltaRel.Model.ADP_CHECKRULE model)
		{
			Add(model);
		}
	}
}
