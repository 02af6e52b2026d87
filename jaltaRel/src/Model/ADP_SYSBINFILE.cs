/*
 * Serializable record for a stored file entry. It links by string to another row through linkuid
 * and linktablename, and to content through ContentUID. Every field defaults to empty or zero, and
 * the setters assign without checks.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// ADP_SYSBINFILE:二进制文件信息主表
    /// </summary>
    [Serializable]
    public class ADP_SYSBINFILE
    {
        public ADP_SYSBINFILE()
        { }
        #region Model
        private string _binfileuid = "";
        public string binfileuid
        {
            set { _binfileuid = value; }
            get { return _binfileuid; }
        }
        private string _appuid = "";
        public string AppUID
        {
            set { _appuid = value; }
            get { return _appuid; }
        }
        /// <summary>
        /// linkuid and linktablename are stored separately, so a caller must set both for the pair
        /// to point at one row.
        /// </summary>
        private string _linkuid = "";
        public string linkuid
        {
            set { _linkuid = value; }
            get { return _linkuid; }
        }
        private string _linktablename = "";
        public string linktablename
        {
            set { _linktablename = value; }
            get { return _linktablename; }
        }
        /// <summary>
        /// binfiletype is an int that starts at zero, and the class itself gives no meaning to
        /// particular values.
        /// </summary>
        private int _binfiletype = 0;
        public int binfiletype
        {
            set { _binfiletype = value; }
            get { return _binfiletype; }
        }
        private string _binfilename = "";
        public string binfilename
        {
            set { _binfilename = value; }
            get { return _binfilename; }
        }
        private string _contentuid = "";
        public string ContentUID
        {
            set { _contentuid = value; }
            get { return _contentuid; }
        }
        #endregion Model
    }
}
