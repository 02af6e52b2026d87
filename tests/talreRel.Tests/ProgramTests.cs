/*
 * Tests the program's database maintenance and application data operations, starting each from a
 * fresh template copy: upgrade, backup comparison, same-year lookup, inheriting an org, deleting
 * an application and exporting its attachments. AddApplication seeds a full application whose
 * attachment bodies carry reference counts, meaning the number of attachment rows that point at
 * each body. The tests check that inheriting and deleting keep those counts in step with the rows.
 * Dump captures the whole file, so two states can be compared row for row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using jaltaRel.DBUtility;
using talreRel.Tools;
using talreRel.Utils;
using Model = jaltaRel.Model;
using BLL = jaltaRel.BLL;
using Xunit;

namespace talreRel.Tests
{
    public class ProgramTests
    {
        /// <summary>Every row of every table, in a stable order.</summary>
        private static List<string> Dump()
        {
            List<string> rows = new List<string>();
            // Tables come from the connection's schema list. Each row becomes its table name
            // followed by its values joined by bars, with binary values written as Base64 so they
            // compare as text.
            foreach (DataRow t in DbHelperOleDb.GetAllTable().Rows)
            {
                string table = t["TABLE_NAME"].ToString();
                foreach (DataRow r in DbHelperOleDb.Query("select * from " + table).Tables[0].Rows)
                    rows.Add(table + ":" + string.Join("|", r.ItemArray.Select(v => v is byte[] b ? Convert.ToBase64String(b) : Convert.ToString(v))));
            }
            // Ordinal sorting removes any dependence on the order of tables or rows, so two dumps
            // are equal only when they hold the same rows.
            rows.Sort(StringComparer.Ordinal);
            return rows;
        }

        /// <summary>An application with its org, one staff member, one device, one work record and one attachment each.</summary>
        private static void AddApplication(string appUID, string orgName, string sharedBody)
        {
            new BLL.APP_APPINFOR().Add(new Model.APP_APPINFOR { AppUID = appUID, AppType = "1", authtype = "1", authgrade = "2", AppDate = DateTime.Now, COldCertNO = "旧证" });
            new BLL.BAS_ORG().Add(new Model.BAS_ORG { OrgUID = "org-" + appUID, AppUID = appUID, OrgName = orgName });
            new BLL.BAS_EMP().Add(new Model.BAS_EMP { empuid = "emp-" + appUID, AppUID = appUID, empname = "张三", certno = "11010519491231002X" });
            new BLL.BAS_DEVICE().Add(new Model.BAS_DEVICE { deviceuid = "dev-" + appUID, AppUID = appUID, devicename = "全站仪" });
            new BLL.BAS_ORGWORK().Add(new Model.BAS_ORGWORK { WorkUID = "work-" + appUID, AppUID = appUID, projectname = "滑坡治理" });
            BLL.ADP_SYSBINFILEBODY bBody = new BLL.ADP_SYSBINFILEBODY();
            // The shared body is created once with a count of one, and each later application
            // raises the count by one, so after two calls it stands at two.
            Model.ADP_SYSBINFILEBODY shared = bBody.GetModel(sharedBody);
            if (shared == null)
                bBody.Add(new Model.ADP_SYSBINFILEBODY { contentUID = sharedBody, binfile = new byte[] { 7, 7 }, MD5 = "S", refcount = 1 });
            else
            {
                shared.refcount += 1;
                bBody.Update(shared);
            }
            // Each application also gets its own body, used only by its org attachment, so that
            // body's count stays at one.
            bBody.Add(new Model.ADP_SYSBINFILEBODY { contentUID = "own-" + appUID, binfile = new byte[] { 1, 2, 3 }, MD5 = "O", refcount = 1 });
            BLL.ADP_SYSBINFILE bFile = new BLL.ADP_SYSBINFILE();
            bFile.Add(new Model.ADP_SYSBINFILE { binfileuid = "f1-" + appUID, AppUID = appUID, linkuid = "org-" + appUID, linktablename = "BAS_ORG", binfiletype = 1, binfilename = "营业执照.pdf", ContentUID = "own-" + appUID });
            // The staff attachment points at the shared body, so deleting one application must
            // lower that body's count rather than remove it.
            bFile.Add(new Model.ADP_SYSBINFILE { binfileuid = "f2-" + appUID, AppUID = appUID, linkuid = "emp-" + appUID, linktablename = "BAS_EMP", binfiletype = 17, binfilename = "身份证.jpg", ContentUID = sharedBody });
        }

        [Fact]
        public void UpgradeRunTwiceLeavesTheFileAsRunOnce()
        {
            TestDb.NewCopy();
            string ver = "";
            // The version is passed by reference and comes back set to the version the upgrade
            // reached; that version is also written to the global parameter row.
            tlDBUpgrade.UpgradeDB(ref ver);
            List<string> once = Dump();
            Assert.Equal("1.3.4", ver);
            Assert.Equal(ver, new BLL.MGR_GLBPARA().GetModelList("")[0].AcceptBaopanVer);
            Assert.Contains("ADP_SYSBINFILEBODY_DELBUFFER", DbHelperOleDb.GetAllTable().AsEnumerable().Select(r => r["TABLE_NAME"].ToString().ToUpper()));
            Assert.Equal("毕业证", new BLL.MD_KCZZ_DICTIONARY().GetChildName("1", "19"));
            Assert.Equal("无", new BLL.MD_KCZZ_DICTIONARY().GetChildName("7", "99"));
            // Type "5" must have exactly one entry with code "14", so a rerun must not add it
            // twice.
            Assert.Equal(new[] { "14" }, new BLL.ADP_SYSBINFILE_DIC().GetModelList("apptype='5'").Select(d => d.ID_CHILD_CODE).Where(c => c == "14"));
            tlDBUpgrade.UpgradeDB(ref ver);
            // The second run must change no row in any table.
            Assert.Equal(once, Dump());
        }

        [Fact]
        public void UpgradeMakesTheGlobalParameterRowWhenItIsMissing()
        {
            TestDb.NewCopy();
            // With the global parameter row gone, the upgrade must create it, with a GUID as its
            // key and the reached version stored in it.
            DbHelperOleDb.ExecuteSql("delete from MGR_GLBPARA");
            string ver = "";
            tlDBUpgrade.UpgradeDB(ref ver);
            Model.MGR_GLBPARA glb = new BLL.MGR_GLBPARA().GetModelList("").Single();
            Assert.True(Guid.TryParse(glb.GlbParaUID, out _));
            Assert.Equal(ver, glb.AcceptBaopanVer);
        }

        [Fact]
        public void BackupMatchesTheLiveFileOnlyWithAllItsTablesAndColumns()
        {
            string live = TestDb.NewCopy();
            string ver = "";
            tlDBUpgrade.UpgradeDB(ref ver);
            // NewCopy also switches the connection, so from here on the SQL acts on the newest
            // copy, not on the upgraded live file.
            string backup = TestDb.NewCopy();
            Assert.True(DBCompare.OleDBCompare(live, backup));
            // Dropping a table in the backup makes the two files differ.
            DbHelperOleDb.ExecuteSql("drop table ADP_CANTON");
            Assert.False(DBCompare.OleDBCompare(live, backup));
            // Another fresh copy, now the connection's target, loses one column, which must also
            // count as a difference.
            string noColumn = TestDb.NewCopy();
            DbHelperOleDb.ExecuteSql("alter table BAS_EMP drop column notes");
            Assert.False(DBCompare.OleDBCompare(live, noColumn));
            // A path with no file behind it yields false rather than an error.
            Assert.False(DBCompare.OleDBCompare(live, backup + ".missing"));
        }

        [Fact]
        public void SameYearApplicationOfTheSameKindIsFound()
        {
            TestDb.NewCopy();
            new BLL.APP_APPINFOR().Add(new Model.APP_APPINFOR { AppUID = "a", AppType = "1", authtype = "2", authgrade = "1", AppDate = DateTime.Now });
            new BLL.APP_APPINFOR().Add(new Model.APP_APPINFOR { AppUID = "b", AppType = "3", authtype = "2", authgrade = "1", AppDate = DateTime.Now.AddYears(-1) });
            // This matches application "a": same type, authorization type and grade, in the
            // current year.
            Assert.True(tlDataOpration.IsSameYearApp(new Model.APP_APPINFOR { AppType = "1", authtype = "2", authgrade = "1" }));
            Assert.False(tlDataOpration.IsSameYearApp(new Model.APP_APPINFOR { AppType = "1", authtype = "2", authgrade = "2" }));
            // Application "b" has these values, but its date is a year back, so it doesn't count.
            Assert.False(tlDataOpration.IsSameYearApp(new Model.APP_APPINFOR { AppType = "3", authtype = "2", authgrade = "1" }));
            // No application of type "2" exists.
            Assert.False(tlDataOpration.IsSameYearApp(new Model.APP_APPINFOR { AppType = "2", authtype = "2", authgrade = "1" }));
        }

        [Fact]
        public void NewApplicationInheritsTheLatestOrg()
        {
            TestDb.NewCopy();
            AddApplication("old", "地勘院", "shared");
            // An org attachment whose body is gone is left behind; the others come along.
            new BLL.ADP_SYSBINFILE().Add(new Model.ADP_SYSBINFILE { binfileuid = "lost", AppUID = "old", linkuid = "org-old", linktablename = "BAS_ORG", binfiletype = 2, binfilename = "资质证书.jpg", ContentUID = "gone" });
            Model.APP_APPINFOR app = new Model.APP_APPINFOR { AppUID = "new", AppType = "3", authtype = "1", authgrade = "2" };
            // Inheriting copies the latest org under a new UID, together with those of its
            // attachments whose body exists. It also clears the old certificate number and sets
            // the visible flag to 1. The old staff attachment is not taken, so exactly one file
            // row belongs to the new application.
            Assert.True(tlDataOpration.InheritHisOrgInfo(app));
            Assert.Equal("", app.COldCertNO);
            Assert.Equal(1, app.visibleflag);
            Model.BAS_ORG org = new BLL.BAS_ORG().GetModelList("appuid='new'").Single();
            Assert.Equal("地勘院", org.OrgName);
            Assert.NotEqual("org-old", org.OrgUID);
            Model.ADP_SYSBINFILE orgFile = new BLL.ADP_SYSBINFILE().GetModelList("appuid='new'").Single();
            Assert.Equal(new[] { org.OrgUID, "BAS_ORG", "own-old" }, new[] { orgFile.linkuid, orgFile.linktablename, orgFile.ContentUID });
            // The copied attachment reuses the org body, which raises its count from one to two.
            Assert.Equal(2, new BLL.ADP_SYSBINFILEBODY().GetModel("own-old").refcount);

            TestDb.NewCopy();
            // With no earlier application there is no org to inherit, so the call returns false.
            Assert.False(tlDataOpration.InheritHisOrgInfo(new Model.APP_APPINFOR { AppUID = "first" }));
        }

        [Fact]
        public void DeletingAnApplicationRemovesAllItsRecordsAndKeepsSharedBodies()
        {
            TestDb.NewCopy();
            AddApplication("A", "甲", "shared");
            AddApplication("B", "乙", "shared");
            // Application "A" and every row it owns are removed.
            Assert.True(tlDataOpration.DelAppData(new BLL.APP_APPINFOR().GetModel("A")));
            Assert.Null(new BLL.APP_APPINFOR().GetModel("A"));
            foreach (string table in new[] { "BAS_ORG", "BAS_EMP", "BAS_DEVICE", "BAS_ORGWORK", "ADP_SYSBINFILE" })
                Assert.Equal(0, Convert.ToInt32(DbHelperOleDb.Query("select count(*) from " + table + " where appuid='A'").Tables[0].Rows[0][0]));
            // The application's own body drops from one to zero and is removed. The shared body
            // drops from two to one and stays for "B".
            Assert.Null(new BLL.ADP_SYSBINFILEBODY().GetModel("own-A"));
            Assert.Equal(1, new BLL.ADP_SYSBINFILEBODY().GetModel("shared").refcount);
            Assert.NotNull(new BLL.APP_APPINFOR().GetModel("B"));
        }

        [Fact]
        public void ScansAreExportedToAFolder()
        {
            TestDb.NewCopy();
            AddApplication("A", "地勘院", "shared");
            // The export names its folders with Windows separators; elsewhere they become part of the names.
            string parent = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(parent, "export");
            Directory.CreateDirectory(folder);
            string error = "";
            // Both bodies of the application are written: the org attachment's own bytes and the
            // staff attachment's shared bytes.
            Assert.True(tlDataOpration.ExportBinFile(new BLL.APP_APPINFOR().GetModel("A"), folder, ref error));
            List<byte[]> written = Directory.GetFiles(parent, "*", SearchOption.AllDirectories).Select(File.ReadAllBytes).ToList();
            Assert.Contains(written, b => b.SequenceEqual(new byte[] { 1, 2, 3 }));
            Assert.Contains(written, b => b.SequenceEqual(new byte[] { 7, 7 }));
            // A folder that doesn't exist fails the export, and the message is set in the error
            // argument.
            Assert.False(tlDataOpration.ExportBinFile(new BLL.APP_APPINFOR().GetModel("A"), folder + "-missing", ref error));
            Assert.Equal("存储路径不存在，请重新设置！", error);

            // An org attachment that can't be written (its name is too long for a file) fails the export.
            new BLL.ADP_SYSBINFILE().Add(new Model.ADP_SYSBINFILE { binfileuid = "long", AppUID = "A", linkuid = "org-A", linktablename = "BAS_ORG", binfiletype = 1, binfilename = new string('证', 90) + ".pdf", ContentUID = "own-A" });
            // The export returns false with the org attachment message, even though the folder
            // exists and the earlier export of the same application succeeded.
            Assert.False(tlDataOpration.ExportBinFile(new BLL.APP_APPINFOR().GetModel("A"), folder, ref error));
            Assert.Equal("导出单位附件失败！", error);
        }
    }
}
