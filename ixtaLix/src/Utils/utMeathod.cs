/*
 * Static helpers for a WPF desktop program. They read and write files as byte arrays and convert
 * between streams, GDI+ images, WPF bitmaps and bytes. They also list tables and columns of an OLE
 * DB database file, size files and drives in KB, validate DevExpress editors with warning dialogs,
 * and look up or create records through business-layer classes. No state is shared: each call
 * builds its own streams and BLL objects. Some helpers chain, such as GetImageSourceFromFile
 * reading through File2Byte and decoding through ByteArrayToBitmapImage, and failures differ
 * between helpers (null, an empty array, false, or a thrown exception). GetOrg and GetGlbPara
 * insert a row when none is found, so they write as well as read.
 */
using jaltaRel.BLL;
using jaltaRel.Model;
using APP_APPINFOR = jaltaRel.Model.APP_APPINFOR;
using telleTo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using jaltaRel.DBUtility;

namespace ixtaLix.Utils
{
    /// <summary>
    /// 文件操作类
    /// </summary>
    public class utMeathod
    {
        #region 公共方法

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="fileUrl">完全路径</param>
        public static Byte[] File2Byte(string fileUrl)
        {
            // The stream is opened before the try, so a missing or locked file throws to the
            // caller; only errors during the read return null, and finally closes the stream on
            // both paths.
            FileStream pFileStream = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);
            try
            {
                Byte[] pReadByte = new Byte[pFileStream.Length];
                pFileStream.Read(pReadByte, 0, (Int32)pFileStream.Length);
                return pReadByte;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (pFileStream != null)
                {
                    pFileStream.Close();
                }
            }

        }

        /// <summary>
        /// 据URL获取Byte型数据
        /// </summary>
        /// <param name="fileUrl">文件全路径</param>
        /// <returns></returns>
        protected Byte[] AuthGetFileData(String fileUrl)
        {
            // OpenOrCreate with ReadWrite means a missing path is created as an empty file and
            // gives a zero-length array, and the file must be writable even though nothing is
            // written to it.
            using (FileStream fs = new FileStream(fileUrl, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                Byte[] byData = new Byte[fs.Length]; //创建包含了要读取的字节数组

                using (BinaryReader reader = new BinaryReader(fs))//以二进制格式读取流的新实例
                {
                    // Reading starts at position 0 and fills the array with the file's bytes; the
                    // file is left as it was.
                    byData = reader.ReadBytes(byData.Length); //从流读取字节数组
                    // Closing the reader also closes fs; the outer using then disposes it again,
                    // which a FileStream tolerates.
                    reader.Close();//关闭
                }
                return byData; //返回Byte型的数据
            }
        }

        /// <summary>
        /// 获取access数据库文件里所有表名
        /// </summary>
        /// <param name="cnntPath"></param>
        /// <returns></returns>
        public static List<string> GetOleTableNames(string cnntPath)
        {
            // A missing file gives null rather than an empty list, so callers must check for null
            // as well as for no tables; a null result from the helper is passed on the same way.
            if (!File.Exists(cnntPath)) 
                return null;

            DataTable dtCols = DbHelperOleDb.GetAllTable(cnntPath);
            if (dtCols == null) return null;

            List<string> lst = new List<string>();
            string tbName ;
            foreach (DataRow dr in dtCols.Rows)
            {
                // Names are upper-cased, e.g. "tbUser" becomes "TBUSER", so lookups against this
                // list must use upper case; blank names are skipped.
                tbName = dr["TABLE_NAME"].ToString().ToUpper();
                if (string.IsNullOrEmpty(tbName.Trim()))
                    continue;

                lst.Add(tbName);
            }

            return lst;
        }

        
        /// <summary>
        /// 获取数据库文件里表字段信息
        /// </summary>
        /// <param name="tbName"></param>
        public static List<string> GetOleDbTableCols(string cnntPath,string tbName)
        {
            if (!File.Exists(cnntPath))
                return null;

            DataTable dtCols=DbHelperOleDb.GetAllCol(cnntPath, tbName);
            if (dtCols == null) return null;

            List<string> lstCols=new List<string>();
            string colName;
            foreach (DataRow dr in dtCols.Rows)
            {
                // Same pattern as GetOleTableNames: null for a missing file or a null helper
                // result, column names taken from COLUMN_NAME, upper-cased, blanks skipped.
                colName = dr["COLUMN_NAME"].ToString().ToUpper();
                if (string.IsNullOrEmpty(colName.Trim()))
                    continue;

                lstCols.Add(colName);
            }

            return lstCols;
        }

        /// <summary>
        /// 获取不覆盖的导出文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetExpBinFileName(string binFileName)
        {
            int i = 1;
            string file = Path.GetFileNameWithoutExtension(binFileName);
            string ext = Path.GetExtension(binFileName);
            string dir = Path.GetDirectoryName(binFileName);
            string expFile = binFileName;
            // If binFileName does not exist it is returned unchanged; otherwise numbered names are
            // tried from _1 upward in the same folder.
            while (File.Exists(expFile))
            {
                // For "D:\exp\a.bin" with a.bin and a_1.bin present, the loop tries a_1.bin, then
                // a_2.bin, and returns "D:\exp\a_2.bin".
                expFile = Path.Combine(dir, file + "_" + (i++).ToString() + ext);
            }
            return expFile;

        }
        /// <summary>
        /// 验证文件名（去掉文件禁用字符）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetValidFileName(string fileName)
        {
            //\/:*?"<>|以及控制字符1-31
            char pInvalidChar;
            // Every character from GetInvalidFileNameChars is removed, then all spaces: "my
            // file?.pdf" becomes "myfile.pdf". Path separators and colons are removed too, so
            // "C:\a\b.txt" becomes "Cab.txt"; pass only a bare file name.
            char[] pInvalidChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < pInvalidChars.Length; i++)
            {
                pInvalidChar = pInvalidChars[i];
                fileName = fileName.Replace(Convert.ToString(pInvalidChar), "");
            }
            if (fileName.IndexOf(" ")>-1)
            {
                fileName = fileName.Replace(" ", "");
            }
            return fileName;
        }

        /// <summary>
        /// 获取数据字典中的pdf文件描述信息
        /// </summary>
        /// <returns></returns>
        public static string GetSQLX(string sqlxCode)
        {
            // Each lookup builds a new dictionary BLL per call and asks GetChildName for the child
            // under a fixed parent code; GetZZLB and GetZZDJ below differ only in that code.
            jaltaRel.BLL.MD_KCZZ_DICTIONARY dicBll = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
            return dicBll.GetChildName("14", sqlxCode);
        }

        /// <summary>
        /// 获取数据字典中资质类别名称
        /// </summary>
        /// <param name="zzlbCode"></param>
        /// <returns></returns>
        public static string GetZZLB(string zzlbCode)
        {
            jaltaRel.BLL.MD_KCZZ_DICTIONARY dicBll = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
            return dicBll.GetChildName("2", zzlbCode);

        }

        /// <summary>
        /// 获取数据字典中资质等级名称
        /// </summary>
        /// <param name="zz"></param>
        /// <returns></returns>
        public static string GetZZDJ(string zzdjCode)
        {
            jaltaRel.BLL.MD_KCZZ_DICTIONARY dicBll = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
            return dicBll.GetChildName("3", zzdjCode);
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="fileNames">文件名</param>
        /// <returns>返回文件总大小(KB)</returns>
        public static long GetFileNamesLength(string[] fileNames)
        {
            // A null or empty array gives 0 without touching the disk.
            if (fileNames == null || fileNames.Length == 0)
                return 0;

            long fileSize = 0;
            foreach (var fileName in fileNames)
            {
                FileInfo fInfo = new FileInfo(fileName);
                // FileInfo.Length throws FileNotFoundException for a missing file, which reaches
                // the caller.
                fileSize +=  fInfo.Length;
            }

            // Bytes are summed before the integer division, so the remainder is dropped once: two
            // files of 1500 bytes give 3000 / 1024 = 2 KB.
            return fileSize/1024;
        }

        /// <summary>
        /// 获取硬盘剩余空间
        /// </summary>
        /// <param name="str_HardDiskName">硬盘名</param>
        /// <returns></returns>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long freeSpace = 0;
            // Only the drive letter is expected: "C" becomes "C:\" to match DriveInfo.Name,
            // compared ignoring case. If no drive matches, 0 is returned, the same as a full
            // drive.
            str_HardDiskName = str_HardDiskName + ":\\";
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (drive.Name.Equals(str_HardDiskName,StringComparison.OrdinalIgnoreCase))
                {
                    // TotalFreeSpace counts all free bytes on the volume, without regard to
                    // per-user quotas.
                    freeSpace = drive.TotalFreeSpace;
                    break;
                }
            }
            // Returned in KB like GetFileNamesLength, so the two results can be compared directly.
            return freeSpace/1024;
        }

        /// <summary>
        /// 根据文件名和文件流生成pdf文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static void CreatePDFByBytes(string fileName, byte[] buffer)
        {
            FileStream newFileStream = null;

            try
            {
                // FileMode.Create truncates an existing file. A write error is passed on to the
                // caller.
                newFileStream = new FileStream(fileName, FileMode.Create);
                // Bytes are written as given, with no check that they form a PDF. Closing the
                // writer also closes newFileStream; the later Close calls do nothing on a closed
                // stream, and finally still closes the stream if Write throws.
                BinaryWriter writer = new BinaryWriter(newFileStream);
                writer.Write(buffer);
                writer.Close();
                newFileStream.Close();                
            }
            finally
            {
                if (newFileStream != null)
                    newFileStream.Close();
            }
        }
        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="fileUrl">完全路径</param>
        public static Byte[] PDF2Bytes(string fileName)
        {
            // Same behaviour as File2Byte: an open failure throws, a read failure returns null.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            try
            {
                Byte[] bytes = new Byte[fs.Length];
                fs.Read(bytes, 0, (Int32)fs.Length);
                return bytes;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// 将Stream转换为byte[]
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static byte[] StreamToBytes(Stream stream)
        {
            // The stream must support Length and Seek; reading starts at its current position, so
            // callers pass it at position 0 to get the whole content.
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            // 设置当前流的位置为流的开始   
            stream.Seek(0, SeekOrigin.Begin);
            return bytes;
        }
        /// <summary>
        /// 将byte[]转换为Stream
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static Stream BytesToStream(byte[] bytes)
        {
            // The stream reads from position 0 over the given bytes; a null array makes the
            // MemoryStream constructor throw ArgumentNullException.
            return new MemoryStream(bytes);
        }

        /// <summary>
        /// 空值检查
        /// </summary>
        /// <param name="dicCombox"></param>
        /// <returns></returns>
        public static bool ComboxNullCheck(Dictionary<string, DevExpress.Xpf.Editors.ComboBoxEdit> dicCombox)
        {
            // A null dictionary counts as passing. Entries are checked in enumeration order; the
            // first control with empty Text gets a warning naming its key, takes focus, and ends
            // the check with false.
            if(dicCombox==null)
                return true;

            DevExpress.Xpf.Editors.ComboBoxEdit cmbEdit;
            foreach (KeyValuePair<string, DevExpress.Xpf.Editors.ComboBoxEdit> item in dicCombox)
            {
                cmbEdit = item.Value;
                if (string.IsNullOrEmpty(cmbEdit.Text))
                {
                    utMessageBox.ShowWarning(item.Key + "不能为空！");
                    cmbEdit.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 空值检查
        /// </summary>
        /// <param name="dicEdit"></param>
        /// <returns></returns>
        public static bool TextEditNullCheck(Dictionary<string, DevExpress.Xpf.Editors.TextEdit> dicEdit)
        {
            // As in ComboxNullCheck, keys are the labels shown in messages and the first failing
            // editor ends the check.
            if (dicEdit == null)
                return true;

            DevExpress.Xpf.Editors.TextEdit txtEdit;
            int tagLgth;
            string msg;
            foreach (KeyValuePair<string, DevExpress.Xpf.Editors.TextEdit> item in dicEdit)
            {
                txtEdit = item.Value;
                if (string.IsNullOrEmpty(txtEdit.Text))
                {
                    utMessageBox.ShowWarning(item.Key + "不能为空！");
                    txtEdit.Focus();
                    return false;
                }

                // A non-null Tag holds the maximum length and must convert with Convert.ToInt32.
                // With Tag "20", text of 25 characters shows "…输入字数超过20…" and returns false; 20
                // characters pass.
                if (txtEdit.Tag != null)
                {
                    tagLgth = Convert.ToInt32(txtEdit.Tag);
                    if (txtEdit.Text.Length > tagLgth)
                    {
                        msg = string.Format("{0}输入字数超过{1},请重新输入!",item.Key,tagLgth);
                        utMessageBox.ShowWarning(msg);
                        txtEdit.Focus();
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 空值检查
        /// </summary>
        /// <param name="dicEdit"></param>
        /// <returns></returns>
        public static bool TextEditLengthCheck(Dictionary<string, DevExpress.Xpf.Editors.TextEdit> dicEdit)
        {
            if (dicEdit == null)
                return true;

            DevExpress.Xpf.Editors.TextEdit txtEdit;
            int tagLgth;
            string msg;
            foreach (KeyValuePair<string, DevExpress.Xpf.Editors.TextEdit> item in dicEdit)
            {
                txtEdit = item.Value;

                // Same length rule as TextEditNullCheck, but empty text passes here, so this suits
                // optional fields.
                if (txtEdit.Tag != null)
                {
                    tagLgth = Convert.ToInt32(txtEdit.Tag);
                    if (txtEdit.Text.Length > tagLgth)
                    {
                        msg = string.Format("{0}输入字数超过{1},请重新输入!", item.Key, tagLgth);
                        utMessageBox.ShowWarning(msg);
                        txtEdit.Focus();
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 获取行政机构对象
        /// </summary>
        /// <returns></returns>
        public static jaltaRel.Model.BAS_ORG GetOrg(string appUID)
        {
            // A null or empty id gives null without touching the database.
            if (string.IsNullOrEmpty(appUID))
                return null;

            jaltaRel.BLL.BAS_ORG orgBll = new jaltaRel.BLL.BAS_ORG();

            // Single quotes are doubled so an id like a'b stays inside the literal as 'a''b'.
            List<jaltaRel.Model.BAS_ORG> lstOrg = orgBll.GetModelList("appuid ='" + appUID.Replace("'", "''") + "'");
            jaltaRel.Model.BAS_ORG org=null;
            // When no row matches, a new record with a fresh GUID and this appUID is added and
            // returned, so a later call finds it; with several matches the first in list order is
            // used.
            if (lstOrg == null || lstOrg.Count == 0)
            {
                org = new jaltaRel.Model.BAS_ORG();
                org.OrgUID = Guid.NewGuid().ToString();
                org.AppUID = appUID;
                orgBll.Add(org);
            }
            else
            {
                org = lstOrg[0];
            }

            return org;
        }

        /// <summary>
        /// 获取全局参数设置
        /// </summary>
        /// <returns></returns>
        public static jaltaRel.Model.MGR_GLBPARA GetGlbPara()
        {
            jaltaRel.BLL.MGR_GLBPARA glbBll = new jaltaRel.BLL.MGR_GLBPARA();
            jaltaRel.Model.MGR_GLBPARA glbPara = null;
            // An empty filter reads the whole table; only the first row is used.
            List<jaltaRel.Model.MGR_GLBPARA> lstGlb = glbBll.GetModelList("");
            if (lstGlb != null && lstGlb.Count > 0)
            {
                glbPara = lstGlb[0];
            }
            else
            {
                // If the table is empty, a row with id "0" is inserted and returned, so later
                // calls read that row instead of adding another.
                glbPara = new jaltaRel.Model.MGR_GLBPARA();
                glbPara.GlbParaUID = "0";
                glbPara.AcceptBaopanVer = "";
                glbBll.Add(glbPara);
            }

            return glbPara;
        }

        /// <summary>
        /// 通过url转换获取BitmapImage
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapImage GetImageSource(string url)
        {
            // A string that is not a valid URI makes the Uri constructor throw UriFormatException.
            return new System.Windows.Media.Imaging.BitmapImage(new System.Uri(url, System.UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 通过filename转换获取BitmapImage
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapImage GetImageSourceFromFile(string fileName)
        {
            // File2Byte throws if the file cannot be opened; a read failure or empty file returns
            // null here, and data that does not decode gives null through ByteArrayToBitmapImage.
            // The file is not held open afterwards, since decoding works from memory.
            byte[] buffer = File2Byte(fileName);
            if (buffer == null || buffer.Length == 0)
                return null;

            return ByteArrayToBitmapImage(buffer);
        }

        /// <summary>
        /// 删除目录下的文件
        /// </summary>
        /// <param name="aimPath">目录路径</param>
        public static void DeleteDir(string aimPath)
        {
            try
            {
                // 判断目标目录的路径是否为文件夹路径如果不是则在路径后加"\”
                if (Directory.Exists(aimPath))
                {
                    // "D:\tmp" becomes "D:\tmp\" so that aimPath plus an entry name forms the
                    // child's full path. A path that does not exist or is a file leads to nothing
                    // being deleted.
                    if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
                        aimPath += Path.DirectorySeparatorChar;
                    // GetFileSystemEntries returns files and subfolders; the files of subfolders are
                    // deleted through the Directory.Exists branch, while the folders themselves are
                    // left in place. All errors are swallowed.
                    string[] fileList = Directory.GetFileSystemEntries(aimPath);
                    foreach (string file in fileList)
                    {
                        // 先当作目录处理如果存在这个目录就递归Delete该目录下面的文件
                        if (Directory.Exists(file))
                        {
                            // Each recursive call has its own try, so an error inside a subfolder
                            // ends only that subfolder's pass, while an error at this level leaves
                            // the remaining entries here untouched.
                            DeleteDir(aimPath + Path.GetFileName(file));
                        }
                        else
                        {
                            File.Delete(aimPath + Path.GetFileName(file));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 将Image转换成Byte[]
        /// </summary>
        /// <param name="Image"></param>
        /// <returns></returns>
        public static byte[] ImageToBytes(System.Drawing.Image image)
        {
            // RawFormat is the format the image was decoded from.
            System.Drawing.Imaging.ImageFormat format = image.RawFormat;
            using (MemoryStream ms = new MemoryStream())
            {
                // JPEG, BMP, GIF and icon keep their format; PNG and any other format, such as a
                // bitmap made in memory, are saved as PNG.
                if (format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                else if (format.Equals(System.Drawing.Imaging.ImageFormat.Png))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                }
                else if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                else if (format.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                }
                else if (format.Equals(System.Drawing.Imaging.ImageFormat.Icon))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Icon);
                }
                else
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                }
                byte[] buffer = new byte[ms.Length];
                //Image.Save()会改变MemoryStream的Position，需要重新Seek到Begin
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }

        /// <summary>
        /// 将Byte[]转成Image
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static System.Drawing.Image BytesToImage(byte[] buffer)
        {
            // The MemoryStream is left open because GDI+ needs the stream for as long as the Image
            // is used; disposing the image is up to the caller. Data that is not an image makes
            // FromStream throw ArgumentException.
            MemoryStream ms = new MemoryStream(buffer);
            System.Drawing.Image image = System.Drawing.Image.FromStream(ms);
            return image;
        }

        /// <summary>
        /// 二进制字节流转换为BitmapImage
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static BitmapImage ByteArrayToBitmapImage(Byte[] byteArray)
        {
            BitmapImage bmp = null;
            try
            {
                using (var ms = new System.IO.MemoryStream(byteArray))
                {
                    bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.StreamSource = ms;
                    // OnLoad makes EndInit read all the data at once, so the stream can be
                    // disposed when the using block ends.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.EndInit();
                    // Freezing makes the bitmap read-only so it can be used on threads other than
                    // the one that created it.
                    bmp.Freeze();
                }
                return bmp;
            }
            catch (Exception ex)
            {
                // Null or undecodable input is logged and null is returned.
                WorkLog.Trace(ex);
                bmp = null;
            }

            return bmp;
        }

        /// <summary>
        /// 将文件转换成流
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static byte[] File2ByteArray(string fileName)
        {
            // Nothing is caught here: a missing file or a read error throws to the caller, unlike
            // File2Byte.
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            fileStream.Position = 0;
            byte[] pReadByte = new byte[fileStream.Length];
            fileStream.Read(pReadByte, 0, pReadByte.Length);
            fileStream.Close();
            return pReadByte;
        }

        /// <summary>
        /// 将流读成文件
        /// </summary>
        /// <param name="pReadByte"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool Byte2File(byte[] pReadByte, string fileName)
        {
            FileStream pFileStream = null;
            try
            {
                // FileMode.Create replaces any existing file; any failure, including a null array,
                // returns false, and finally closes the stream.
                pFileStream = new FileStream(fileName, FileMode.Create);
                pFileStream.Write(pReadByte, 0, pReadByte.Length);
            }
            catch
            {
                return false;
            }
            finally
            {
                if (pFileStream != null)
                    pFileStream.Close();
            }
            return true;
        }

        public static byte[] ConvertBitmapSourceToByteArray(BitmapSource image)
        {
            byte[] data = new byte[0];
            try
            {
                // Output is always JPEG whatever the source format, so transparency is lost. On
                // error the exception is logged and an empty array, not null, is returned.
                BitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));

                using (MemoryStream ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    data = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }
            return data;
        }

        public static byte[] ConvertBitmapSourceToByteArray(System.Windows.Media.ImageSource imageSource)
        {
            // The compile-time type picks the overload: a BitmapSource argument uses the one
            // above. Here nothing is caught, and an ImageSource that is not a BitmapSource gives a
            // null image, which BitmapFrame.Create rejects with an exception.
            BitmapSource image = imageSource as BitmapSource;

            BitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            byte[] data;
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                data = ms.ToArray();
            }

            return data;
        }

        public static byte[] BitmapImageToByteArray(BitmapImage bmp)
        {
            byte[] bytedata = null;
            try
            {
                System.IO.Stream stream = bmp.StreamSource;
                // Works only for images loaded from a stream; images loaded from a UriSource give
                // null. A memory stream gives its bytes even after it was disposed, and the reader
                // leaves any other stream open for the next call.
                if (stream is MemoryStream)
                    return ((MemoryStream)stream).ToArray();
                if (stream != null && stream.Length > 0)
                {
                    // Rewinds so the whole stream is read whatever position earlier decoding left;
                    // any error is swallowed and null is returned.
                    stream.Position = 0;
                    using (System.IO.BinaryReader br = new System.IO.BinaryReader(stream, System.Text.Encoding.UTF8, true))
                    {
                        bytedata = br.ReadBytes((int)stream.Length);
                    }
                }
            }
            catch
            {
            }

            return bytedata;
        }

        #endregion

        /// <summary>
        /// 减少应用数据字典，业务处理时避免重复查询，加快速度
        /// </summary>
        /// <param name="appInfo"></param>
        public static List<jaltaRel.Model.MD_KCZZ_DICTIONARY> GetAppDic(APP_APPINFOR appInfo, List<jaltaRel.Model.MD_KCZZ_DICTIONARY> lstDic)
        {
            jaltaRel.BLL.ADP_SYSBINFILE_DIC dicBll = new jaltaRel.BLL.ADP_SYSBINFILE_DIC();
            // A null appInfo gives null and no query is run.
            if (appInfo == null)
                return null;
            List<jaltaRel.Model.ADP_SYSBINFILE_DIC> lstAppDic = new List<jaltaRel.Model.ADP_SYSBINFILE_DIC>();
            //如果是提供方调取,更新所有数据字典;否则只更新调取业务所需数据字典
            if (appInfo.AppType == "1" || appInfo.AppType == "3")
            {
                // For AppType "1" or "3" the mapping rows are those with apptype '1' and authtype
                // '1', whatever the caller's own type; other types filter by their own apptype,
                // with quotes doubled.
                string strLoadType = "1";//字典加载方式 ：1 加载全部
                lstAppDic = dicBll.GetModelList(string.Format("apptype ='{0}' and authtype = '{1}'", "1", strLoadType));
            }
            else
            {
                lstAppDic = dicBll.GetModelList(string.Format("apptype ='{0}'", (appInfo.AppType ?? "").Replace("'", "''")));
            }

            List<jaltaRel.Model.MD_KCZZ_DICTIONARY> lstAppdic = new List<jaltaRel.Model.MD_KCZZ_DICTIONARY>();
            jaltaRel.Model.MD_KCZZ_DICTIONARY item;
            foreach (var adpDic in lstAppDic)
            {
                // Each mapping row is resolved in lstDic by ID_CHILD_CODE: the first match is
                // kept, unmatched rows are dropped, order follows lstAppDic, and duplicate mapping
                // rows repeat the entry. lstDic must be non-null whenever any mapping row is
                // found.
                item = lstDic.Find(s => s.ID_CHILD_CODE == adpDic.ID_CHILD_CODE);
                if (item != null) 
                    lstAppdic.Add(item);
            }
            return lstAppdic;
        }
    }
}
