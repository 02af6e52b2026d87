/*
 * Row of BAS_EMP. DALBase maps each property to the column of the same name, so renaming one drops
 * it from both reads and writes. The defaults are empty strings, 0 and DateTime.MinValue. DALBase
 * writes MinValue dates as NULL, and a NULL column read back keeps the default, so an unset date
 * makes the round trip unchanged.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// BAS_EMP:单位人员
    /// </summary>
    [Serializable]
    public class BAS_EMP
    {
        public BAS_EMP()
        { }
        #region Model
        /// <summary>
        /// Key that OleDbDAL.BAS_EMP uses for Exists, GetModel, Update and Delete.
        /// </summary>
        private string _empuid = "";
        public string empuid
        {
            set { _empuid = value; }
            get { return _empuid; }
        }
        private string _appuid = "";
        public string AppUID
        {
            set { _appuid = value; }
            get { return _appuid; }
        }
        private string _empname = "";
        public string empname
        {
            set { _empname = value; }
            get { return _empname; }
        }
        private string _empsex = "";
        public string empsex
        {
            set { _empsex = value; }
            get { return _empsex; }
        }
        /// <summary>
        /// Filled through Convert.ChangeType: a Double of 12.0 from the column gives 12.
        /// </summary>
        private int _empyear = 0;
        public int empyear
        {
            set { _empyear = value; }
            get { return _empyear; }
        }
        /// <summary>
        /// Any non-null column value is turned into text with ToString, so a numeric column still
        /// fills this string.
        /// </summary>
        private string _certno = "";
        public string certno
        {
            set { _certno = value; }
            get { return _certno; }
        }
        private string _empschoole = "";
        public string empschoole
        {
            set { _empschoole = value; }
            get { return _empschoole; }
        }
        /// <summary>
        /// MinValue is year 1, under DALBase's year-100 limit, so an unset graduatedate is written
        /// as NULL.
        /// </summary>
        private DateTime _graduatedate = DateTime.MinValue;
        public DateTime graduatedate
        {
            set { _graduatedate = value; }
            get { return _graduatedate; }
        }
        private string _zhichenglevel = "";
        public string zhichenglevel
        {
            set { _zhichenglevel = value; }
            get { return _zhichenglevel; }
        }
        private string _zhichengspecialty = "";
        public string zhichengspecialty
        {
            set { _zhichengspecialty = value; }
            get { return _zhichengspecialty; }
        }
        /// <summary>
        /// The same NULL rule as graduatedate applies.
        /// </summary>
        private DateTime _zhichengdate = DateTime.MinValue;
        public DateTime zhichengdate
        {
            set { _zhichengdate = value; }
            get { return _zhichengdate; }
        }
        private int _specialdate = 0;
        public int specialdate
        {
            set { _specialdate = value; }
            get { return _specialdate; }
        }
        private string _notes = "";
        public string notes
        {
            set { _notes = value; }
            get { return _notes; }
        }
        /// <summary>
        /// OleDbDAL.BAS_EMP orders GetList by this column.
        /// </summary>
        private DateTime _createtime = DateTime.MinValue;
        public DateTime CreateTime
        {
            set { _createtime = value; }
            get { return _createtime; }
        }
        private int _id = 0;
        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        #endregion Model
    }
}
