/*
 * Serializable record of one application: the AppUID key, type and grade codes, a date, COld/CNew
 * value pairs, and flags. Every value is a plain field behind a getter and setter with no
 * validation, so the defaults matter. Strings start empty, AppDate starts at DateTime.MinValue,
 * visibleflag starts at 1, SNO starts at 0 and IsChecked starts at false.
 */
using System;
namespace jaltaRel.Model
{
    /// <summary>
    /// APP_APPINFOR:申请表
    /// </summary>
    [Serializable]
    public class APP_APPINFOR
    {
        public APP_APPINFOR()
        { }
        #region Model
        /// <summary>
        /// AppUID starts as an empty string, so a new instance has no key until one is assigned.
        /// </summary>
        private string _appuid = "";
        public string AppUID
        {
            set { _appuid = value; }
            get { return _appuid; }
        }
        private string _apptype = "";
        public string AppType
        {
            set { _apptype = value; }
            get { return _apptype; }
        }
        private string _authtype = "";
        public string authtype
        {
            set { _authtype = value; }
            get { return _authtype; }
        }
        private string _authgrade = "";
        public string authgrade
        {
            set { _authgrade = value; }
            get { return _authgrade; }
        }
        /// <summary>
        /// DateTime.MinValue marks an unset date. Code that checks for a missing date must compare
        /// against it, because a DateTime cannot be null.
        /// </summary>
        private DateTime _appdate = DateTime.MinValue;
        public DateTime AppDate
        {
            set { _appdate = value; }
            get { return _appdate; }
        }
        /// <summary>
        /// The COld and CNew fields are independent of each other. Setting one side never changes
        /// the other, and each starts empty.
        /// </summary>
        private string _coldcertno = "";
        public string COldCertNO
        {
            set { _coldcertno = value; }
            get { return _coldcertno; }
        }
        private string _coldfaren = "";
        public string COldFaRen
        {
            set { _coldfaren = value; }
            get { return _coldfaren; }
        }
        private string _cnewfaren = "";
        public string CNewFaRen
        {
            set { _cnewfaren = value; }
            get { return _cnewfaren; }
        }
        private string _coldorgname = "";
        public string COldOrgName
        {
            set { _coldorgname = value; }
            get { return _coldorgname; }
        }
        private string _cneworgname = "";
        public string CNewOrgName
        {
            set { _cneworgname = value; }
            get { return _cneworgname; }
        }
        private string _coldtechmanager = "";
        public string COldTechManager
        {
            set { _coldtechmanager = value; }
            get { return _coldtechmanager; }
        }
        private string _cnewtechmanager = "";
        public string CNewTechManager
        {
            set { _cnewtechmanager = value; }
            get { return _cnewtechmanager; }
        }
        private string _coldaddress = "";
        public string COldAddress
        {
            set { _coldaddress = value; }
            get { return _coldaddress; }
        }
        private string _cnewaddress = "";
        public string CNewAddress
        {
            set { _cnewaddress = value; }
            get { return _cnewaddress; }
        }
        /// <summary>
        /// BLoseDesc is a single free-text string with no COld/CNew pair, unlike the neighbouring
        /// C-prefixed fields.
        /// </summary>
        private string _blosedesc = "";
        public string BLoseDesc
        {
            set { _blosedesc = value; }
            get { return _blosedesc; }
        }
        /// <summary>
        /// Unlike the other ints here, visibleflag starts at 1 rather than 0.
        /// </summary>
        private int _visibleflag = 1;
        public int visibleflag
        {
            set { _visibleflag = value; }
            get { return _visibleflag; }
        }
        private string _appreceivetype = "";
        public string APPRECEIVETYPE
        {
            set { _appreceivetype = value; }
            get { return _appreceivetype; }
        }
        private string _urgencylevel = "";
        public string URGENCYLEVEL
        {
            set { _urgencylevel = value; }
            get { return _urgencylevel; }
        }
        private string _securityclass = "";
        public string SECURITYCLASS
        {
            set { _securityclass = value; }
            get { return _securityclass; }
        }
        private string _orgname = "";
        public string OrgName
        {
            set { _orgname = value; }
            get { return _orgname; }
        }
        private string _appstate = "";
        public string AppState
        {
            set { _appstate = value; }
            get { return _appstate; }
        }
        /// <summary>
        /// SNO starts at zero and accepts any int, and nothing here assigns or enforces a sequence.
        /// </summary>
        private int _sno = 0;
        public int SNO
        {
            set { _sno = value; }
            get { return _sno; }
        }
        /// <summary>
        /// IsChecked defaults to false and has no link to any other field. Only callers change it.
        /// </summary>
        private bool _ischecked = false;
        public bool IsChecked
        {
            set { _ischecked = value; }
            get { return _ischecked; }
        }
        #endregion Model
    }
}
