using System;
using System.Data;
using jaltaRel.DBUtility;
using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:BAS_ORG(单位信息); rows are deleted and read by OrgUID, counted and listed by qtsb.
	/// </summary>
	public class BAS_ORG : DALBase<jaltaRel.Model.BAS_ORG>, IBAS_ORG
	{
		public BAS_ORG() : base("BAS_ORG", "OrgUID", null)
		{ }

		public int GetMaxId()
		{
			DataSet ds = DbHelperOleDb.Query("select max(qtsb)+1 from BAS_ORG");
			object max = ds.Tables[0].Rows[0][0];
			return max == DBNull.Value ? 1 : Convert.ToInt32(max);
		}

		public bool Exists(int qtsb)
		{
			return Count("qtsb=?", qtsb) > 0;
		}

		public new bool DeleteList(string qtsblist)
		{
			return DeleteIn("qtsb", qtsblist);
		}
	}
}
