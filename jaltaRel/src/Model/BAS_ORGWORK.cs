/*
 * Row of BAS_ORGWORK, mapped to the table by property name in DALBase. Strings default to empty
 * and numbers to 0. Dates default to DateTime.MinValue, which is written as NULL. bhry and bhcc
 * are typed object with a DBNull default, so DALBase passes their values through without any
 * conversion. A NULL column read back leaves each property at its default.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// BAS_ORGWORK:工作业绩
    /// </summary>
    [Serializable]
    public class BAS_ORGWORK
    {
        public BAS_ORGWORK()
        { }
        #region Model
        /// <summary>
        /// Key that OleDbDAL.BAS_ORGWORK uses for Exists, GetModel, Update and Delete.
        /// </summary>
        private string _workuid = "";
        public string WorkUID
        {
            set { _workuid = value; }
            get { return _workuid; }
        }
        private string _appuid = "";
        public string AppUID
        {
            set { _appuid = value; }
            get { return _appuid; }
        }
        private string _projectname = "";
        public string projectname
        {
            set { _projectname = value; }
            get { return _projectname; }
        }
        private string _yzdw = "";
        public string yzdw
        {
            set { _yzdw = value; }
            get { return _yzdw; }
        }
        /// <summary>
        /// An unset wcsj (year 1) goes in as NULL, and NULL read back leaves MinValue.
        /// </summary>
        private DateTime _wcsj = DateTime.MinValue;
        public DateTime wcsj
        {
            set { _wcsj = value; }
            get { return _wcsj; }
        }
        /// <summary>
        /// Filled through Convert.ChangeType from whatever numeric type the column has.
        /// </summary>
        private int _hte = 0;
        public int hte
        {
            set { _hte = value; }
            get { return _hte; }
        }
        private string _yszj = "";
        public string yszj
        {
            set { _yszj = value; }
            get { return _yszj; }
        }
        private string _xmgm = "";
        public string xmgm
        {
            set { _xmgm = value; }
            get { return _xmgm; }
        }
        private string _dj = "";
        public string dj
        {
            set { _dj = value; }
            get { return _dj; }
        }
        /// <summary>
        /// DataRowToModel stores this value unconverted, whatever type the column gives, and
        /// ColumnValues writes it back as it is. The DBNull default therefore stays NULL.
        /// </summary>
        private object _bhry = DBNull.Value;
        public object bhry
        {
            set { _bhry = value; }
            get { return _bhry; }
        }
        /// <summary>
        /// Handled the same way as bhry.
        /// </summary>
        private object _bhcc = DBNull.Value;
        public object bhcc
        {
            set { _bhcc = value; }
            get { return _bhcc; }
        }
        private string _ywsc = "";
        public string ywsc
        {
            set { _ywsc = value; }
            get { return _ywsc; }
        }
        private string _gznr = "";
        public string gznr
        {
            set { _gznr = value; }
            get { return _gznr; }
        }
        /// <summary>
        /// OleDbDAL.BAS_ORGWORK orders GetList by this column.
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
