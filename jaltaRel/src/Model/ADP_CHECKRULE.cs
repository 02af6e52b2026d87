/*
 * Serializable data holder with fifteen string properties and one int, each backed by a private
 * field that is read or written with no validation or side effects. Strings start empty and
 * ColLength starts at zero, so a new instance returns no nulls until a caller assigns one.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// ADP_CHECKRULE:校验规则表
    /// </summary>
    [Serializable]
    public class ADP_CHECKRULE
    {
        public ADP_CHECKRULE()
        { }
        #region Model
        /// <summary>
        /// Because CHECKUID starts as an empty string rather than null, string operations on it do
        /// not throw for a new instance.
        /// </summary>
        private string _checkuid = "";
        public string CHECKUID
        {
            set { _checkuid = value; }
            get { return _checkuid; }
        }
        private string _colnamedesc = "";
        public string ColNameDesc
        {
            set { _colnamedesc = value; }
            get { return _colnamedesc; }
        }
        private string _coltype = "";
        public string ColType
        {
            set { _coltype = value; }
            get { return _coltype; }
        }
        private string _attcode = "";
        public string AttCode
        {
            set { _attcode = value; }
            get { return _attcode; }
        }
        private string _attdesc = "";
        public string AttDesc
        {
            set { _attdesc = value; }
            get { return _attdesc; }
        }
        private string _notes = "";
        public string Notes
        {
            set { _notes = value; }
            get { return _notes; }
        }
        private string _authtype = "";
        public string AuthType
        {
            set { _authtype = value; }
            get { return _authtype; }
        }
        private string _authgrade = "";
        public string AuthGrade
        {
            set { _authgrade = value; }
            get { return _authgrade; }
        }
        private string _apptype = "";
        public string AppType
        {
            set { _apptype = value; }
            get { return _apptype; }
        }
        /// <summary>
        /// RuleType and RuleTypeDesc are independent fields, so setting one does not update the
        /// other.
        /// </summary>
        private string _ruletype = "";
        public string RuleType
        {
            set { _ruletype = value; }
            get { return _ruletype; }
        }
        private string _ruletypedesc = "";
        public string RuleTypeDesc
        {
            set { _ruletypedesc = value; }
            get { return _ruletypedesc; }
        }
        /// <summary>
        /// DataTableName is a plain string, and nothing here ties it to an existing table.
        /// </summary>
        private string _datatablename = "";
        public string DataTableName
        {
            set { _datatablename = value; }
            get { return _datatablename; }
        }
        private string _datatabledesc = "";
        public string DataTableDesc
        {
            set { _datatabledesc = value; }
            get { return _datatabledesc; }
        }
        /// <summary>
        /// ColName is likewise unchecked and need not match any real column.
        /// </summary>
        private string _colname = "";
        public string ColName
        {
            set { _colname = value; }
            get { return _colname; }
        }
        /// <summary>
        /// ColLength is zero until a length is assigned, and the setter accepts any int, including
        /// negative values.
        /// </summary>
        private int _collength = 0;
        public int ColLength
        {
            set { _collength = value; }
            get { return _collength; }
        }
        /// <summary>
        /// CheckResults is writable like every other property here, so the holder carries a result
        /// value alongside the rule fields.
        /// </summary>
        private string _checkresults = "";
        public string CheckResults
        {
            set { _checkresults = value; }
            get { return _checkresults; }
        }
        #endregion Model
    }
}
