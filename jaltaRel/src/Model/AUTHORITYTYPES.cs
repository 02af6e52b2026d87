/*
 * Row of AUTHORITYTYPES. It holds only TYPEID, which OleDbDAL.AUTHORITYTYPES uses as the key.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// AUTHORITYTYPES:认证系统类型表
    /// </summary>
    [Serializable]
    public class AUTHORITYTYPES
    {
        public AUTHORITYTYPES()
        { }
        #region Model
        private string _typeid = "";
        public string TYPEID
        {
            set { _typeid = value; }
            get { return _typeid; }
        }
        #endregion Model
    }
}
