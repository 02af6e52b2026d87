using jaltaRel.IDAL;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类:MD_KCZZ_DICTIONARY(字典表). The table has no key: Update matches the parent and child
	/// codes, Delete and GetModel take the whole table as their interface declares.
	/// </summary>
	public class MD_KCZZ_DICTIONARY : DALBase<jaltaRel.Model.MD_KCZZ_DICTIONARY>, IMD_KCZZ_DICTIONARY
	{
		public MD_KCZZ_DICTIONARY() : base("MD_KCZZ_DICTIONARY", null, "displayorder")
		{ }

		public new bool Update(jaltaRel.Model.MD_KCZZ_DICTIONARY model)
		{
			return Execute("update MD_KCZZ_DICTIONARY set NA_PARENT_NAME=?,NA_CHILD_NAME=?,NA_CHILD_DESC=?,displayorder=?,Child_Class=? where ID_PARENT_CODE=? and ID_CHILD_CODE=?",
				model.NA_PARENT_NAME, model.NA_CHILD_NAME, model.NA_CHILD_DESC, model.displayorder, model.Child_Class, model.ID_PARENT_CODE, model.ID_CHILD_CODE) > 0;
		}

		public bool Delete()
		{
			return Execute("delete from MD_KCZZ_DICTIONARY") > 0;
		}

		public jaltaRel.Model.MD_KCZZ_DICTIONARY GetModel()
		{
			return FirstModel("1=1");
		}
	}
}
