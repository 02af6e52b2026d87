/*
 * Tests helpers in ixtaLix.Utils: workbook writing and reading, copying staff and devices between
 * applications, deleting a record's attachments, field validators, MD5 digests, reading a file,
 * and the org and global parameter lookups. Database tests start from a fresh template copy; the
 * rest work on temp files or plain strings. One test reaches a private instance method by
 * reflection, so that method's name is part of what it relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ixtaLix.Utils;
using NPOI.SS.UserModel;
using Model = jaltaRel.Model;
using BLL = jaltaRel.BLL;
using Xunit;

namespace talreRel.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void SheetWrittenIsReadBackAsTheImportReadsItsCells()
        {
            // The file uses the .xls extension, is written through utExcel and is read back
            // through utExcel.Open.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            IWorkbook wb = utExcel.CreateWorkbook();
            IRow row = utExcel.CreateSheet(wb, "人员").CreateRow(0);
            utExcel.CreateStringCell(row, 0, "张三");
            utExcel.CreateIntCell(row, 1, 12);
            ICell date = row.CreateCell(2);
            date.SetCellValue(new DateTime(2012, 7, 1));
            date.CellStyle = wb.CreateCellStyle();
            // The date cell gets a date format, so the reader returns text that DateTime.Parse
            // accepts; without the format the cell holds only a number.
            date.CellStyle.DataFormat = wb.CreateDataFormat().GetFormat("yyyy-mm-dd");
            Assert.True(utExcel.Save(file, wb));

            IRow back = utExcel.Open(file).GetSheetAt(0).GetRow(0);
            Assert.Equal("张三", utExcel.GetCellValue(back.GetCell(0)));
            // The integer cell is read back as "12", with no decimal part.
            Assert.Equal("12", utExcel.GetCellValue(back.GetCell(1)));
            Assert.Equal(new DateTime(2012, 7, 1), DateTime.Parse(utExcel.GetCellValue(back.GetCell(2))));
            // Column 3 was never created, so GetCell returns null, and GetCellValue must return an
            // empty string for it.
            Assert.Equal("", utExcel.GetCellValue(back.GetCell(3)));
        }

        [Fact]
        public void StaffAndDevicesAreCopiedFromAnotherApplicationWithTheirAttachments()
        {
            TestDb.NewCopy();
            new BLL.BAS_EMP().Add(new Model.BAS_EMP { empuid = "e1", AppUID = "from", empname = "张三", certno = "11010519491231002X" });
            new BLL.BAS_DEVICE().Add(new Model.BAS_DEVICE { deviceuid = "d1", AppUID = "from", devicename = "全站仪" });
            new BLL.ADP_SYSBINFILEBODY().Add(new Model.ADP_SYSBINFILEBODY { contentUID = "c1", binfile = new byte[] { 1 }, refcount = 1 });
            // The source employee has one attachment on body "c1", whose count starts at one.
            new BLL.ADP_SYSBINFILE().Add(new Model.ADP_SYSBINFILE { binfileuid = "b1", AppUID = "from", linkuid = "e1", linktablename = "BAS_EMP", ContentUID = "c1" });

            string error = "";
            Assert.True(utInheritData.InheritEmp("from", "to", ref error));
            Assert.True(utInheritData.InheritDevice("from", "to", ref error));
            Model.BAS_EMP copy = new BLL.BAS_EMP().GetModelList("appuid='to'").Single();
            Assert.Equal("张三", copy.empname);
            // The copy gets a new UID. Its attachment is relinked to that UID and keeps the same
            // body, whose count rises to two.
            Assert.NotEqual("e1", copy.empuid);
            Assert.Equal("全站仪", new BLL.BAS_DEVICE().GetModelList("appuid='to'").Single().devicename);
            Assert.Equal(copy.empuid, new BLL.ADP_SYSBINFILE().GetModelList("appuid='to'").Single().linkuid);
            Assert.Equal(2, new BLL.ADP_SYSBINFILEBODY().GetModel("c1").refcount);

            // The target already holds an employee with this ID card number, so a second copy
            // fails and the error names the number.
            Assert.False(utInheritData.InheritEmp("from", "to", ref error));
            Assert.Contains("11010519491231002X", error);
            // A source with no devices yields false.
            Assert.False(utInheritData.InheritDevice("none", "to", ref error));
        }

        [Fact]
        public void DeletingARecordsAttachmentsKeepsBodiesStillReferenced()
        {
            TestDb.NewCopy();
            BLL.ADP_SYSBINFILEBODY bBody = new BLL.ADP_SYSBINFILEBODY();
            BLL.ADP_SYSBINFILE bFile = new BLL.ADP_SYSBINFILE();
            bBody.Add(new Model.ADP_SYSBINFILEBODY { contentUID = "shared", binfile = new byte[] { 1 }, refcount = 2 });
            bBody.Add(new Model.ADP_SYSBINFILEBODY { contentUID = "own", binfile = new byte[] { 2 }, refcount = 1 });
            // Record d1 has two attachments, one on the shared body and one on its own body;
            // record d2 also uses the shared body.
            bFile.Add(new Model.ADP_SYSBINFILE { binfileuid = "1", AppUID = "A", linkuid = "d1", linktablename = "BAS_DEVICE", ContentUID = "shared" });
            bFile.Add(new Model.ADP_SYSBINFILE { binfileuid = "2", AppUID = "A", linkuid = "d1", linktablename = "BAS_DEVICE", ContentUID = "own" });
            bFile.Add(new Model.ADP_SYSBINFILE { binfileuid = "3", AppUID = "A", linkuid = "d2", linktablename = "BAS_DEVICE", ContentUID = "shared" });

            // Only d1's rows are removed. The shared body's count falls from two to one and the
            // body stays, while the own body falls to zero and is removed.
            Assert.True(utSysBin.DelSysBin("A", "d1", "BAS_DEVICE", 3));
            Assert.Equal(new[] { "3" }, bFile.GetModelList("").Select(f => f.binfileuid));
            Assert.Equal(1, bBody.GetModel("shared").refcount);
            Assert.Null(bBody.GetModel("own"));
        }

        [Fact]
        public void FormFieldRulesAcceptValidAndRefuseMalformedValues()
        {
            Assert.True(utCheck.IsIDCard("11010519491231002X"));
            Assert.True(utCheck.IsIDCard("450102199003071238"));
            // This differs from the accepted number only in its last character, so the check digit
            // refuses it.
            Assert.False(utCheck.IsIDCard("450102199003071237"));
            // This is the accepted number with only its first two digits changed, and it must be
            // refused.
            Assert.False(utCheck.IsIDCard("990102199003071238"));
            Assert.True(utCheck.IsEntyNoOrBusinessNo("91350100M000100Y43"));
            // Only the last character differs from the accepted code.
            Assert.False(utCheck.IsEntyNoOrBusinessNo("91350100M000100Y44"));
            Assert.True(utCheck.IsEntyNoOrBusinessNo("D2143569X"));
            // This ends in a digit where the accepted code ends in X.
            Assert.False(utCheck.IsEntyNoOrBusinessNo("D21435690"));
            Assert.True(utCheck.IsValidPhone("0771-5551234"));
            Assert.False(utCheck.IsValidPhone("12345"));
            Assert.True(utCheck.IsValidMobile("13800138000"));
            // This is one digit short of the accepted number.
            Assert.False(utCheck.IsValidMobile("1380013800"));
            Assert.True(utCheck.IsPostCode("530022"));
            Assert.False(utCheck.IsPostCode("53002a"));
            Assert.True(utCheck.IsValidEmail("a.b@example.cn"));
            // This is refused because its domain has no dot.
            Assert.False(utCheck.IsValidEmail("a.b@example"));
        }

        [Fact]
        public void Md5OfAFileBodyIsItsUpperCaseHexDigest()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "abc");
            // The digest is upper-case hex, and the file and string forms agree for the same
            // bytes.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", utMD5.MD5File(file));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", utMD5.GetStringMD5Value("abc"));
            // Different text must give different digests.
            Assert.NotEqual(utMD5.GetStringMD5Value("地质灾害"), utMD5.GetStringMD5Value("治理工程"));
        }

        [Fact]
        public void FileDataIsReadWithoutChangingTheFile()
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            object read = typeof(utMeathod).GetMethod("AuthGetFileData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(new utMeathod(), new object[] { file });
            // The private method returns the file's bytes, and the file still holds the same bytes
            // afterwards.
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])read);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
        }

        [Fact]
        public void OrgAndGlobalParametersAreReadOrMadeWhenMissing()
        {
            TestDb.NewCopy();
            // GetOrg creates an org for an application that has none, and a second call returns
            // the same row.
            Model.BAS_ORG org = utMeathod.GetOrg("A");
            Assert.Equal("A", org.AppUID);
            Assert.Equal(org.OrgUID, utMeathod.GetOrg("A").OrgUID);
            // The template's existing row is returned as it is.
            Assert.NotEqual("10000", utMeathod.GetGlbPara().GlbParaUID);
            jaltaRel.DBUtility.DbHelperOleDb.ExecuteSql("delete from MGR_GLBPARA");
            // With the table empty, GetGlbPara creates exactly one row, with UID "0".
            Assert.Equal("0", utMeathod.GetGlbPara().GlbParaUID);
            Assert.Single(new BLL.MGR_GLBPARA().GetModelList(""));
        }
    }
}
