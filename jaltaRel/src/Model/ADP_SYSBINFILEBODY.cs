/*
 * Row of ADP_SYSBINFILEBODY: file content that file rows point at through its contentUID. refcount
 * tells how many rows use it. DelSysBin lowers the count, or deletes the body when the count is
 * under 2.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// ADP_SYSBINFILEBODY:二进制文件体表
    /// </summary>
    [Serializable]
    public class ADP_SYSBINFILEBODY
    {
        public ADP_SYSBINFILEBODY()
        { }
        #region Model
        private string _contentuid = "";
        public string contentUID
        {
            set { _contentuid = value; }
            get { return _contentuid; }
        }
        private byte[] _binfile = null;
        public byte[] binfile
        {
            set { _binfile = value; }
            get { return _binfile; }
        }
        private string _md5 = "";
        public string MD5
        {
            set { _md5 = value; }
            get { return _md5; }
        }
        /// <summary>
        /// Starts at 0. DelSysBin deletes a body with a count under 2 instead of lowering it.
        /// </summary>
        private int _refcount = 0;
        public int refcount
        {
            set { _refcount = value; }
            get { return _refcount; }
        }
        #endregion Model
    }
}
