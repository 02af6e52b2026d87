/*
 * Serializable holder for a code and name pair. Both fields start as empty strings, and the
 * setters store whatever is assigned, null included, without checks.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// ADP_CANTON:行政区划表
    /// </summary>
    [Serializable]
    public class ADP_CANTON
    {
        public ADP_CANTON()
        { }
        #region Model
        private string _ctn_code = "";
        public string ctn_code
        {
            set { _ctn_code = value; }
            get { return _ctn_code; }
        }
        private string _ctn_name = "";
        public string ctn_name
        {
            set { _ctn_name = value; }
            get { return _ctn_name; }
        }
        #endregion Model
    }
}
