/*
 * Holds one organisation record as a flat set of mutable properties: identity and address text, a
 * contact person's details, two trios of name, state and title strings, a long run of integer
 * counts mostly grouped in fours by shared prefix, several free-text strings, and a second text
 * identifier. Every property is a plain get/set over its own private backing field, with no
 * validation, conversion or cross-field logic, so a later read returns exactly what the caller
 * last assigned. Text fields start as empty strings and numbers as zero, so a freshly constructed
 * instance can be read without null checks. The [Serializable] attribute lets formatter-based
 * serialization copy the whole object by its fields.
 */
using System;

namespace jaltaRel.Model
{
    /// <summary>
    /// Formatter-based serialization writes every instance field, private ones included, keyed by
    /// field name, so renaming or retyping a backing field changes the stored shape and can stop
    /// data written before the change from being read back.
    /// </summary>
    [Serializable]
	public class BAS_ORG
	{
        /// <summary>
        /// Does nothing itself; the field initializers below run first, so a new instance has every
        /// string set to an empty string and every int set to zero. Formatter-based deserialization
        /// restores field values without running this constructor or those initializers.
        /// </summary>
        public BAS_ORG()
		{ }
        #region Model
		/// <summary>
		/// The empty-string default only covers fresh objects: every setter in this class stores
		/// its value unchecked, so assigning null is accepted and later returned as null.
		/// </summary>
		private string _orguid="";
        /// <summary>
        /// Kept as text with no format or uniqueness check; nothing in the class generates this
        /// value, so whatever identifies the record comes entirely from the code that sets it.
        /// </summary>
        public string OrgUID
        {
            set { _orguid = value; }
            get { return _orguid; }
        }
        /// <summary>
        /// The contact's address, certificate number, postcode, mail and fax are independent
        /// fields, as are LinkMan, LinkManPhone and LinkManHPhone further down; setting one never
        /// clears or fills another.
        /// </summary>
        private string _linkmanaddress = "";
        public string LinkManAddress
        {
            set { _linkmanaddress = value; }
            get { return _linkmanaddress; }
        }
        private string _linkmancertno = "";
        public string LinkManCertNo
        {
            set { _linkmancertno = value; }
            get { return _linkmancertno; }
        }
        private string _linkmanpostcode = "";
        public string LinkManPostCode
        {
            set { _linkmanpostcode = value; }
            get { return _linkmanpostcode; }
        }
        private string _linkmanmail = "";
        public string LinkManMail
        {
            set { _linkmanmail = value; }
            get { return _linkmanmail; }
        }
        private string _linkmanfax = "";
        public string LinkManFax
        {
            set { _linkmanfax = value; }
            get { return _linkmanfax; }
        }
		private string _orgname="";
        public string OrgName
        {
            set { _orgname = value; }
            get { return _orgname; }
        }
		/// <summary>
		/// FarenName, FarenState and FarenZhiCheng form one trio, and TechManager, TechState and
		/// TechZhicheng a parallel one; all six are free text, so no list of allowed values is
		/// enforced here.
		/// </summary>
		private string _farenname="";
        public string FarenName
        {
            set { _farenname = value; }
            get { return _farenname; }
        }
		private string _farenstate=""; 
        public string FarenState
        {
            set { _farenstate = value; }
            get { return _farenstate; }
        }
		private string _farenzhicheng="";
        public string FarenZhiCheng
        {
            set { _farenzhicheng = value; }
            get { return _farenzhicheng; }
        }
		private string _techmanager="";
        public string TechManager
        {
            set { _techmanager = value; }
            get { return _techmanager; }
        }
		private string _techstate="";
        public string TechState
        {
            set { _techstate = value; }
            get { return _techstate; }
        }
		private string _techzhicheng="";
        /// <summary>
        /// Spelled with a lower-case c, unlike FarenZhiCheng; anything that binds properties by
        /// name, such as reflection or data-binding, has to use this exact spelling.
        /// </summary>
        public string TechZhicheng
        {
            set { _techzhicheng = value; }
            get { return _techzhicheng; }
        }
		private string _orgaddress="";
        public string OrgAddress
        {
            set { _orgaddress = value; }
            get { return _orgaddress; }
        }
		/// <summary>
		/// Separate from LinkManPostCode above; the organisation's code and the contact's code are
		/// stored and read independently.
		/// </summary>
		private string _zipcode="";
        public string ZipCode
        {
            set { _zipcode = value; }
            get { return _zipcode; }
        }
		private string _orgphone="";
        public string OrgPhone
        {
            set { _orgphone = value; }
            get { return _orgphone; }
        }
		private string _orgfax="";
        public string OrgFax
        {
            set { _orgfax = value; }
            get { return _orgfax; }
        }
		private string _orgmail="";
        public string OrgMail
        {
            set { _orgmail = value; }
            get { return _orgmail; }
        }
        private string _orgkind = "";
        /// <summary>
        /// This name and canton_name and orgcode below are lower-case, unlike most of the text
        /// properties; name-based binding must match them exactly.
        /// </summary>
        public string orgkind
        {
            set { _orgkind = value; }
            get { return _orgkind; }
        }
        private string _canton_name = "";
        public string canton_name
        {
            set { _canton_name = value; }
            get { return _canton_name; }
        }
        private string _orgcode = "";
        public string orgcode
        {
            set { _orgcode = value; }
            get { return _orgcode; }
        }
		private string _linkman="";
        public string LinkMan
        {
            set { _linkman = value; }
            get { return _linkman; }
        }
		private string _linkmanphone="";
        public string LinkManPhone
        {
            set { _linkmanphone = value; }
            get { return _linkmanphone; }
        }
		private string _linkmanhphone="";
        public string LinkManHPhone
        {
            set { _linkmanhphone = value; }
            get { return _linkmanhphone; }
        }
		private string _orgdesc="";
        public string OrgDesc
        {
            set { _orgdesc = value; }
            get { return _orgdesc; }
        }
		/// <summary>
		/// First of the integer counts. Most come in groups of four that share a prefix and end in
		/// gj, zj, cj and zongj. Each is an independent int that defaults to 0 and accepts any
		/// value, negatives included, and nothing here computes one member of a group from the
		/// others or compares them, so any consistency between them must be kept by the code that
		/// assigns them.
		/// </summary>
		private int _gcdzgj=0;
        public int gcdzgj
        {
            set { _gcdzgj = value; }
            get { return _gcdzgj; }
        }
		private int _gcdzzj=0;
        public int gcdzzj
        {
            set { _gcdzzj = value; }
            get { return _gcdzzj; }
        }
		private int _gcdzcj=0;
        public int gcdzcj
        {
            set { _gcdzcj = value; }
            get { return _gcdzcj; }
        }
		/// <summary>
		/// Set on its own, like the three before it. For example, after setting gcdzgj to 3 on a
		/// new instance, gcdzzongj still reads 0; a zero here says nothing about the other three
		/// counts.
		/// </summary>
		private int _gcdzzongj=0;
        public int gcdzzongj
        {
            set { _gcdzzongj = value; }
            get { return _gcdzzongj; }
        }
		private int _swdzgj=0;
        public int swdzgj
        {
            set { _swdzgj = value; }
            get { return _swdzgj; }
        }
		private int _swdzzj=0;
        public int swdzzj
        {
            set { _swdzzj = value; }
            get { return _swdzzj; }
        }
		private int _swdzcj=0;
        public int swdzcj
        {
            set { _swdzcj = value; }
            get { return _swdzcj; }
        }
		private int _swdzzongj=0;
        public int swdzzongj
        {
            set { _swdzzongj = value; }
            get { return _swdzzongj; }
        }
		private int _hjdzgj=0;
        public int hjdzgj
        {
            set { _hjdzgj = value; }
            get { return _hjdzgj; }
        }
		private int _hjdzzj=0;
        public int hjdzzj
        {
            set { _hjdzzj = value; }
            get { return _hjdzzj; }
        }
		private int _hjdzcj=0;
        public int hjdzcj
        {
            set { _hjdzcj = value; }
            get { return _hjdzcj; }
        }
		private int _hjdzzongj=0;
        public int hjdzzongj
        {
            set { _hjdzzongj = value; }
            get { return _hjdzzongj; }
        }
		private int _ytgcgj=0;
        public int ytgcgj
        {
            set { _ytgcgj = value; }
            get { return _ytgcgj; }
        }
		private int _ytgczj=0;
        public int ytgczj
        {
            set { _ytgczj = value; }
            get { return _ytgczj; }
        }
		private int _ytgccj=0;
        public int ytgccj
        {
            set { _ytgccj = value; }
            get { return _ytgccj; }
        }
		private int _ytgczongj=0;
        public int ytgczongj
        {
            set { _ytgczongj = value; }
            get { return _ytgczongj; }
        }
		private int _jgsjgj=0;
        public int jgsjgj
        {
            set { _jgsjgj = value; }
            get { return _jgsjgj; }
        }
		private int _jgsjzj=0;
        public int jgsjzj
        {
            set { _jgsjzj = value; }
            get { return _jgsjzj; }
        }
		private int _jgsjcj=0;
        public int jgsjcj
        {
            set { _jgsjcj = value; }
            get { return _jgsjcj; }
        }
		private int _jgsjzongj=0;
        public int jgsjzongj
        {
            set { _jgsjzongj = value; }
            get { return _jgsjzongj; }
        }
		private int _gcclgj=0;
        public int gcclgj
        {
            set { _gcclgj = value; }
            get { return _gcclgj; }
        }
		private int _gcclzj=0;
        public int gcclzj
        {
            set { _gcclzj = value; }
            get { return _gcclzj; }
        }
		private int _gcclcj=0;
        public int gcclcj
        {
            set { _gcclcj = value; }
            get { return _gcclcj; }
        }
		private int _gcclzongj=0;
        public int gcclzongj
        {
            set { _gcclzongj = value; }
            get { return _gcclzongj; }
        }
		private int _gcysgj=0;
        public int gcysgj
        {
            set { _gcysgj = value; }
            get { return _gcysgj; }
        }
		private int _gcyszj=0;
        public int gcyszj
        {
            set { _gcyszj = value; }
            get { return _gcyszj; }
        }
		private int _gcyscj=0;
        public int gcyscj
        {
            set { _gcyscj = value; }
            get { return _gcyscj; }
        }
		private int _gcyszongj=0;
        public int gcyszongj
        {
            set { _gcyszongj = value; }
            get { return _gcyszongj; }
        }
		private int _qtxggj=0;
        public int qtxggj
        {
            set { _qtxggj = value; }
            get { return _qtxggj; }
        }
		private int _qtxgzj=0;
        public int qtxgzj
        {
            set { _qtxgzj = value; }
            get { return _qtxgzj; }
        }
		private int _qtxgcj=0;
        public int qtxgcj
        {
            set { _qtxgcj = value; }
            get { return _qtxgcj; }
        }
		private int _qtxgzongj=0;
        public int qtxgzongj
        {
            set { _qtxgzongj = value; }
            get { return _qtxgzongj; }
        }
		/// <summary>
		/// Same four-way pattern under the y5 prefix, with the same independence between the
		/// members.
		/// </summary>
		private int _y5gj=0;
        public int y5gj
        {
            set { _y5gj = value; }
            get { return _y5gj; }
        }
		private int _y5zj=0;
        public int y5zj
        {
            set { _y5zj = value; }
            get { return _y5zj; }
        }
		private int _y5cj=0;
        public int y5cj
        {
            set { _y5cj = value; }
            get { return _y5cj; }
        }
		private int _y5zongj=0;
        public int y5zongj
        {
            set { _y5zongj = value; }
            get { return _y5zongj; }
        }
		/// <summary>
		/// The twelve counts ending in sb, from ywdcsb to qtsb, stand alone rather than in groups
		/// of four; each is a separate int defaulting to 0, and none is derived from the others.
		/// </summary>
		private int _ywdcsb=0;
        public int ywdcsb
        {
            set { _ywdcsb = value; }
            get { return _ywdcsb; }
        }
		private int _zljcsb=0;
        public int zljcsb
        {
            set { _zljcsb = value; }
            get { return _zljcsb; }
        }
		private int _jccssb=0;
        public int jccssb
        {
            set { _jccssb = value; }
            get { return _jccssb; }
        }
		private int _hntjbsb=0;
        public int hntjbsb
        {
            set { _hntjbsb = value; }
            get { return _hntjbsb; }
        }
		private int _jsjjztsb=0;
        public int jsjjztsb
        {
            set { _jsjjztsb = value; }
            get { return _jsjjztsb; }
        }
		private int _gjzzsb=0;
        public int gjzzsb
        {
            set { _gjzzsb = value; }
            get { return _gjzzsb; }
        }
		private int _cldwsb=0;
        public int cldwsb
        {
            set { _cldwsb = value; }
            get { return _cldwsb; }
        }
		private int _dzsb=0;
        public int dzsb
        {
            set { _dzsb = value; }
            get { return _dzsb; }
        }
		private int _wtztsb=0;
        public int wtztsb
        {
            set { _wtztsb = value; }
            get { return _wtztsb; }
        }
		private int _sjsb=0;
        public int sjsb
        {
            set { _sjsb = value; }
            get { return _sjsb; }
        }
		private int _gzccsb=0;
        public int gzccsb
        {
            set { _gzccsb = value; }
            get { return _gzccsb; }
        }
		private int _qtsb=0;
        public int qtsb
        {
            set { _qtsb = value; }
            get { return _qtsb; }
        }
		/// <summary>
		/// The strings from zlfzjg through sgdwzmqk are free text with empty defaults; their length
		/// and content are not checked here.
		/// </summary>
		private string _zlfzjg="";
        public string zlfzjg
        {
            set { _zlfzjg = value; }
            get { return _zlfzjg; }
        }
		private string _zlglzd="";
        public string zlglzd
        {
            set { _zlglzd = value; }
            get { return _zlglzd; }
        }
		private string _zlgltxrz="";
        public string zlgltxrz
        {
            set { _zlgltxrz = value; }
            get { return _zlgltxrz; }
        }
		private string _zlqt="";
        public string zlqt
        {
            set { _zlqt = value; }
            get { return _zlqt; }
        }
		private string _aqglzd="";
        public string aqglzd
        {
            set { _aqglzd = value; }
            get { return _aqglzd; }
        }
		private string _zzzsqdqk="";
        public string zzzsqdqk
        {
            set { _zzzsqdqk = value; }
            get { return _zzzsqdqk; }
        }
		private string _aqscqk="";
        public string aqscqk
        {
            set { _aqscqk = value; }
            get { return _aqscqk; }
        }
        private string _aqscqklinkimage = "";
		private string _sgdwzmqk="";
        public string sgdwzmqk
        {
            set { _sgdwzmqk = value; }
            get { return _sgdwzmqk; }
        }
        private string _sgdwzmqklinkimage = "";
		private string _appuid="";
        /// <summary>
        /// A second text identifier, independent of OrgUID; the class neither fills it nor links it
        /// to OrgUID.
        /// </summary>
        public string AppUID
        {
            set { _appuid = value; }
            get { return _appuid; }
        }
        /// <summary>
        /// Same four-way pattern under the jsryhj prefix, but the last member ends in zongji rather
        /// than zongj, so code that builds these names from a suffix needs that spelling.
        /// </summary>
        private int _jsryhjgj = 0;
        public int jsryhjgj
        {
            set { _jsryhjgj = value; }
            get { return _jsryhjgj; }
        }
        private int _jsryhjzj = 0;
        public int jsryhjzj
        {
            set { _jsryhjzj = value; }
            get { return _jsryhjzj; }
        }
        private int _jsryhjcj = 0;
        public int jsryhjcj
        {
            set { _jsryhjcj = value; }
            get { return _jsryhjcj; }
        }
        private int _jsryhjzongji = 0;
        public int jsryhjzongji
        {
            set { _jsryhjzongji = value; }
            get { return _jsryhjzongji; }
        }
        /// <summary>
        /// Has no gj, zj or cj companions and is not computed from the jsryhj counts; it defaults
        /// to 0 like the rest.
        /// </summary>
        private int _fjsryhjzongji = 0;
        public int fjsryhjzongji
        {
            set { _fjsryhjzongji = value; }
            get { return _fjsryhjzongji; }
        }
 
		#endregion Model
	}
}
