/*
 * Computes MD5 or SHA-1 digests of files, streams and strings and renders them as uppercase
 * hexadecimal text. File hashing opens the file read-only, passes the stream to HashData to pick
 * the algorithm by name, and converts the digest with byteToHexStr. Any failure on the file path
 * becomes an empty string.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace ixtaLix.Utils
{
    public class utMD5
    {
        /// <summary>
        /// 获取文件MD5
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string MD5File(string fileName)
        {
            return HashFile(fileName, "md5");
        }
        /// <summary>
        /// 计算文件哈希
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="algName"></param>
        /// <returns></returns>
        public static string HashFile(string fileName, string algName)
        {
            try
            {
                // A missing file and any error both yield an empty string, so callers cannot tell
                // them apart. Errors include an unreadable file and an algorithm name other than
                // sha1 or md5.
                if (!File.Exists(fileName)) return string.Empty;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    byte[] hashBytes = HashData(fs, algName);
                    fs.Close();
                    return byteToHexStr(hashBytes);
                }
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Names match case-insensitively, so "MD5" and "Sha1" both work. Hashing reads from the
        /// stream's current position to its end.
        /// </summary>
        public static byte[] HashData(Stream stream, string algName)
        {
            if (algName == null)
            {
                throw new ArgumentNullException("algName 不能为 null");
            }
            HashAlgorithm alg;
            if (string.Compare(algName, "sha1", true) == 0)
            {
                alg = SHA1.Create();
            }
            else if (string.Compare(algName, "md5", true) == 0)
            {
                alg = MD5.Create();
            }
            else
            {
                throw new Exception("algName 只能使用 sha1 或 md5");
            }
            return alg.ComputeHash(stream);
        }
        /// <summary>
        /// 获取字串的MD5值
        /// </summary>
        /// <param name="toAlgorithmValue"></param>
        /// <returns></returns>
        public static string GetStringMD5Value(string toAlgorithmValue)
        {
            // The string is UTF-8-encoded, so ASCII text hashes as its ASCII bytes and other
            // characters keep their own bytes. A null input throws.
            MD5 mD5 = MD5.Create();

            //将字符编码为一个字节序列 
            byte[] btSourceData = System.Text.Encoding.UTF8.GetBytes(toAlgorithmValue);
            byte[] btTargetData = mD5.ComputeHash(btSourceData);

            return byteToHexStr(btTargetData);
        }

        /// <summary>
        /// 二进制转16进制
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string byteToHexStr(byte[] bytes)
        {
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Two uppercase hex digits per byte, so 0x0A becomes "0A". An MD5 digest gives
                    // 32 characters and SHA-1 gives 40, while a null array gives an empty string.
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }    
    }
}
