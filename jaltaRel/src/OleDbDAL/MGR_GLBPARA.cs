/*
 * Binds DALBase to MGR_GLBPARA, keyed by GlbParaUID, with GetList unordered.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:MGR_GLBPARA(全局参数表)
	/// </summary>
	public class MGR_GLBPARA : DALBase<jaltaRel.Model.MGR_GLBPARA>, IMGR_GLBPARA
	{
		public MGR_GLBPARA() : base("MGR_GLBPARA", "GlbParaUID", null)
		{ }
	}
}
