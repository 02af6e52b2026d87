/*
 * Row of BAS_DEVICE. DALBase maps properties to columns by name, both when reading and when
 * writing, so a property whose name no longer matches a column is skipped without error. Strings
 * default to empty, numbers to 0, and CreateTime to DateTime.MinValue, which DALBase writes as
 * NULL.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// BAS_DEVICE:设备仪器
    /// </summary>
    [Serializable]
    public class BAS_DEVICE
    {
        public BAS_DEVICE()
        { }
        #region Model
        /// <summary>
        /// Key that OleDbDAL.BAS_DEVICE uses for Exists, GetModel, Update and Delete.
        /// </summary>
        private string _deviceuid = "";
        public string deviceuid
        {
            set { _deviceuid = value; }
            get { return _deviceuid; }
        }
        private string _appuid = "";
        public string AppUID
        {
            set { _appuid = value; }
            get { return _appuid; }
        }
        private string _devicename = "";
        public string devicename
        {
            set { _devicename = value; }
            get { return _devicename; }
        }
        private string _deviceunit = "";
        public string deviceunit
        {
            set { _deviceunit = value; }
            get { return _deviceunit; }
        }
        /// <summary>
        /// Read through Convert.ChangeType, so a column of another numeric type fits while its
        /// value is within Int32 range.
        /// </summary>
        private int _deviceqty = 0;
        public int deviceqty
        {
            set { _deviceqty = value; }
            get { return _deviceqty; }
        }
        private string _deviceclass = "";
        public string deviceclass
        {
            set { _deviceclass = value; }
            get { return _deviceclass; }
        }
        private string _notes = "";
        public string notes
        {
            set { _notes = value; }
            get { return _notes; }
        }
        private string _ishired = "";
        public string IsHired
        {
            set { _ishired = value; }
            get { return _ishired; }
        }
        /// <summary>
        /// OleDbDAL.BAS_DEVICE orders GetList by this column. MinValue (year 1) is stored as NULL,
        /// and a NULL read back leaves MinValue.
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
