/*
 * Serializable dictionary entry made of three strings and a sort number, each a plain property
 * with no validation.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// ADP_SYSBINFILE_DIC:证书文件存档字典表
    /// </summary>
    [Serializable]
    public class ADP_SYSBINFILE_DIC
    {
        public ADP_SYSBINFILE_DIC()
        { }
        #region Model
        private string _apptype = "";
        public string AppType
        {
            set { _apptype = value; }
            get { return _apptype; }
        }
        private string _authtype = "";
        public string AuthType
        {
            set { _authtype = value; }
            get { return _authtype; }
        }
        private string _id_child_code = "";
        public string ID_CHILD_CODE
        {
            set { _id_child_code = value; }
            get { return _id_child_code; }
        }
        /// <summary>
        /// Int16 limits DISPLAYORDER to the range -32768 through 32767. It starts at zero, so
        /// entries that were never set share one position when sorted by it.
        /// </summary>
        private Int16 _displayorder = 0;
        public Int16 DISPLAYORDER
        {
            set { _displayorder = value; }
            get { return _displayorder; }
        }
        #endregion Model
    }
}
