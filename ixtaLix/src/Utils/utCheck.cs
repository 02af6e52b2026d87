/*
 * Static validators for form-style strings: numbers, organisation names, postal codes, email,
 * phone numbers, organisation and unified credit codes, and 15- or 18-character ID numbers. Most
 * of them return true for null or empty input, so they reject only a value that is present, and
 * callers must check whether a value is required. IsEntyNoOrBusinessNo picks one of the two
 * checksum validators by length and, when that fails, compares the value with a code kept in
 * OrgConfig.xml beside the application. IsIDCard likewise passes the value to IsIDCard15 or
 * IsIDCard18 by length. The class holds no state, so the methods may be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ixtaLix.Utils
{
    /// <summary>
    /// 校验帮助类
    /// </summary>
    public class utCheck
    {
        public static bool IsNumber(string s)
        {
            if (string.IsNullOrEmpty(s))
                return true;
            else
            {
                try
                {
                    Convert.ToDouble(s);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 单位名称
        /// </summary>
        public static bool IsValidDWMC(string input)
        {
            // Whitespace-only input counts as empty and is accepted. Spaces are removed before
            // matching, so "A B" is checked as "AB", but other whitespace such as tabs is not
            // removed and fails the pattern.
            if (string.IsNullOrEmpty(input.Trim()))
                return true;
            if (input.IndexOf(" ") > -1)
            {
                input = input.Replace(" ", "");
            }
            // Every remaining character must be an ASCII letter or digit, a CJK ideograph in
            // U+4E00–U+9FA5, or one of the listed full-width or ASCII brackets and punctuation
            // marks.
            bool ret = Regex.IsMatch(input, @"^[a-zA-Z0-9（）：；，、()【】{}〇\u4e00-\u9fa5]+$");
            return ret;
        }

        /// <summary>
        /// 验证邮编
        /// </summary>
        public static bool IsPostCode(string input)
        {
            if (string.IsNullOrEmpty(input))
                return true;
            // The length check makes the unanchored pattern act as a full match, because six
            // characters that contain six digits must all be digits.
            if (input.Length != 6)
                return false;
            string pattern = @"\d{6}";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 是否有效的Email地址
        /// </summary>
        public static bool IsValidEmail(string input)
        {
            if (string.IsNullOrEmpty(input))
                return true;
            // The pattern is anchored, so the whole input must be the address.
            const string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 手机和固话
        /// </summary>
        public static bool IsValidMobile(string input)
        {
            if (string.IsNullOrEmpty(input))
                return true;
            // Inputs of any other length are rejected before the pattern runs, so a dashed form
            // must also total exactly 11 characters, e.g. 010-1234567 (3 + 1 + 7).
            if (input.Length != 11)
                return false;
            const string pattern = @"^(\d{11})$|^((\d{7,8})|(\d{4}|\d{3})-(\d{7,8})|(\d{4}|\d{3})-(\d{7,8})-(\d{4}|\d{3}|\d{2}|\d{1})|(\d{7,8})-(\d{4}|\d{3}|\d{2}|\d{1}))$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 手机或固话
        /// </summary>
        public static bool IsValidPhone(string input)
        {
            if (string.IsNullOrEmpty(input))
                return true;
            // The first alternative takes 1 followed by ten digits. The second allows an optional
            // prefix (an optional + with 2–4 digits, then digits optionally in parentheses, then
            // an optional dash) before a final 7 or 8 digits, so "(010)-12345678" and "12345678"
            // both match.
            const string pattern = @"^1([\d]{10})$|^((\+[0-9]{2,4})?\(?[0-9]+\)?-?)?[0-9]{7,8}$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 验证单位代码证
        /// </summary>
        public static bool IsEntyNoOrBusinessNo(string strNo)
        {
            if (string.IsNullOrEmpty(strNo))
                return true;

            bool result = false;

            // Length picks the checker: 9 characters go to IsValidEntpCode and 18 go to
            // IsBusinessNo. Any other length leaves result false and falls through to the file
            // check.
            if (strNo.Length == 9) //组织机构代码
            {
                result = IsValidEntpCode(strNo);
            }
            else if (strNo.Length == 18)  //统一社会信用代码
            {
                result = IsBusinessNo(strNo);
            }

            if (!result)
            {
                // When the checksum fails, a file named OrgConfig.xml in the application base
                // directory can admit one extra value. If the file exists, the method returns
                // whether strNo exactly equals the text of Config/OrgCode. If the file is absent,
                // the false result stands.
                string filePath = AppDomain.CurrentDomain.BaseDirectory + "OrgConfig.xml";
                if (System.IO.File.Exists(filePath))
                {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    // With XmlResolver set to null, the loader resolves no external resources that
                    // the document references.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(filePath);

                    string codeValue = xmlDoc.SelectSingleNode("Config/OrgCode").InnerText;
                    return codeValue.Equals(strNo);
                }
            }

            return result;
        }

        /// <summary>
        /// 验证企业统一社会信用代码
        /// </summary>
        /// <param name="businessCode"></param>
        /// <returns></returns>
        public static bool IsBusinessNo(string businessCode)
        {
            if (string.IsNullOrWhiteSpace(businessCode) || businessCode.Length != 18)
            {
                return false;
            }

            //基数值
            string radix = "0123456789ABCDEFGHJKLMNPQRTUWXY";

            //字典
            Dictionary<char, int> charDictionary = new Dictionary<char, int>();
            // Maps each radix character to its position, 0 to 30, so the base is 31, which is why
            // the sum below is taken modulo 31. Lowercase letters are not in the radix and fail.
            for (int i = 0; i < radix.Length; i++)
            {
                charDictionary.Add(radix[i], i);
            }

            //末位校验值
            char endChar = businessCode[17];

            //末位必须包含在基数值中
            if (!radix.Contains(endChar))
            {
                return false;
            }


            // Weight i applies to character i of the first 17, and the array has exactly 17
            // entries to match the loop.
            int[] weigh = new int[] { 1, 3, 9, 27, 19, 26, 16, 17, 20, 29, 25, 13, 8, 24, 10, 30, 28 };

            int total = 0;
            for (int i = 0; i < 17; i++)
            {
                char s = businessCode[i];
                if (!radix.Contains(s))
                {
                    return false;
                }

                total += charDictionary[s] * weigh[i];
            }

            // The check value is 31 minus the remainder, with 31 folded back to 0. For example,
            // total 100 gives 100 % 31 = 7, so verify = 24, and total 62 gives remainder 0, so 31
            // becomes 0. The 18th character must map to that value.
            int verify = 31 - total % 31;
            if (verify == 31) verify = 0;

            return verify.Equals(charDictionary[endChar]);
        }

        /// <summary>
        /// 验证企业组织机构代码证
        /// </summary>
        /// <param name="str_in"></param>
        /// <returns></returns>
        public static bool IsValidEntpCode(string str_in)
        {
            // There are eight weights for the first eight characters, and the ninth character is
            // the check character. Input is upper-cased first, so lowercase letters are accepted,
            // and fewer than 8 characters make Substring throw.
            int[] weigh = new int[] { 3, 7, 9, 10, 5, 8, 4, 2 };
            string str_in_u = str_in.ToUpper();
            char tmpChar;
            int total = 0;
            int tmpVal = 0;

            for (int i = 0; i <= 7; i++)
            {
                tmpChar = char.Parse(str_in_u.Substring(i, 1));

                if (tmpChar >= 'A' && tmpChar <= 'Z')
                {
                    // Letters map to 10–35 because 'A' is 65 and 65 - 55 = 10, while digits keep
                    // their own value.
                    tmpVal = (tmpChar - 55) * weigh[i];
                }
                else if (tmpChar >= '0' && tmpChar <= '9')
                {
                    tmpVal = int.Parse(tmpChar.ToString()) * weigh[i];
                }
                else
                {
                    return false;
                }

                total += tmpVal;
            }

            string tmpStr = "";
            // The check character is 11 minus the remainder: remainder 1 gives 10, written X, and
            // remainder 0 gives 11, written 0. For example, total 100 gives 100 % 11 = 1, so the
            // ninth character must be X.
            int tmpInt = 11 - total % 11;

            if (tmpInt == 10)
            {
                tmpStr = "X";
            }
            else if (tmpInt == 11)
            {
                tmpStr = "0";
            }
            else
            {
                tmpStr = tmpInt.ToString().Trim();
            }
            return str_in_u.Substring(8).Equals(tmpStr);
        }

        #region 验证身份证号
        /// <summary>
        /// 验证身份证是否有效
        /// </summary>
        public static bool IsIDCard(string input)
        {
            if (input.Length == 18)
                return IsIDCard18(input);
            if (input.Length == 15)
                return IsIDCard15(input);
            return false;
        }

        /// <summary>
        /// 验证15位身份证
        /// </summary>
        public static bool IsIDCard15(string input)
        {
            long n = 0;
            // Round-tripping through long rejects signs, spaces and a leading zero: "012…" parses
            // but prints with 14 digits, so it fails.
            if (long.TryParse(input, out n) == false || n.ToString().Length != 15)
                return false;

            string address = "11,12,13,14,15,21,22,23,31,32,33,34,35,36,37,41,42,43,44,45,46,50,51,52,53,54,61,62,63,64,65,71,81,82,91,";
            // The first two characters followed by a comma must appear in the comma-separated
            // list.
            if (address.Contains(input.Remove(2) + ",") == false)
                return false;

            // Characters 7–12 hold a date with a two-digit year: "850317" becomes "8503/17" and
            // then "85/03/17", which is parsed with the current culture's date rules. Inserting at
            // 4 first keeps index 2 valid.
            string birth = input.Substring(6, 6).Insert(4, "/").Insert(2, "/");
            DateTime time = new DateTime();
            if (DateTime.TryParse(birth, out time) == false)
                return false;

            return true;
        }

        /// <summary>
        /// 验证18位身份证
        /// </summary>
        public static bool IsIDCard18(string input)
        {
            if (input.Length != 18)
                return false;

            long n = 0;
            // The first 17 characters must form a 17-digit number with no leading zero or sign.
            // The whole string must also parse once x or X is read as 0, so the last character is
            // a digit, x or X.
            if (long.TryParse(input.Remove(17), out n) == false
                || n.ToString().Length != 17 || long.TryParse(input.Replace('x', '0').Replace('X', '0'), out n) == false)
            {
                return false;//数字验证
            }

            string address = "11,12,13,14,15,21,22,23,31,32,33,34,35,36,37,41,42,43,44,45,46,50,51,52,53,54,61,62,63,64,65,71,81,82,91,";
            if (address.Contains(input.Remove(2) + ",") == false)
                return false;

            // Characters 7–14 form YYYYMMDD: "19850317" becomes "198503/17" and then "1985/03/17".
            // Inserting at 6 first keeps index 4 valid.
            string birth = input.Substring(6, 8).Insert(6, "/").Insert(4, "/");
            DateTime time = new DateTime();
            if (DateTime.TryParse(birth, out time) == false)
            {
                return false;
            }

            // A birth year after the current year is rejected, but a later date within the current
            // year is not.
            if (time.Year > DateTime.Now.Year)
                return false;

            // The weighted sum of the first 17 digits modulo 11 indexes this table. For example,
            // remainder 2 requires a final x, and the comparison is lowercase, so X also passes.
            string[] arrVarifyCode = "1,0,x,9,8,7,6,5,4,3,2".Split(',');
            string[] Wi = "7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2".Split(',');
            char[] Ai = input.Remove(17).ToCharArray();
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                sum += int.Parse(Wi[i]) * int.Parse(Ai[i].ToString());
            }

            int y = -1;
            Math.DivRem(sum, 11, out y);
            if (arrVarifyCode[y] != input.Substring(17, 1).ToLower())
            {
                return false;
            }

            return true;
        }
        #endregion

    }
}
