/*
 * Binds DALBase to BAS_DEVICE, keyed by deviceuid, listing by CreateTime.
 */
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:BAS_DEVICE(设备仪器)
	/// </summary>
	public class BAS_DEVICE : DALBase<jaltaRel.Model.BAS_DEVICE>, IBAS_DEVICE
	{
		public BAS_DEVICE() : base("BAS_DEVICE", "deviceuid", "CreateTime")
		{ }
	}
}
