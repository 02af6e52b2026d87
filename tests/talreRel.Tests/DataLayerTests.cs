/*
 * xUnit tests of the data layer against a database file. Most tests start with TestDb.NewCopy,
 * which gives a fresh file that the later BLL and DbHelperOleDb calls use; the SetConStr test
 * shows rows written to one copy are absent from the next. They cover adding, reading, updating
 * and deleting rows, defaults on read, lookups, transactions and schema listing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using jaltaRel.DBUtility;
using Model = jaltaRel.Model;
using BLL = jaltaRel.BLL;
using Xunit;

namespace talreRel.Tests
{
    public class DataLayerTests
    {
        [Fact]
        public void ApplicationWithItsRecordsIsAddedReadUpdatedAndDeleted()
        {
            TestDb.NewCopy();
            string appUID = Guid.NewGuid().ToString();
            BLL.APP_APPINFOR bApp = new BLL.APP_APPINFOR();
            Assert.True(bApp.Add(new Model.APP_APPINFOR { AppUID = appUID, AppType = "1", authtype = "2", authgrade = "1", AppDate = new DateTime(2026, 3, 4) }));
            Assert.True(new BLL.BAS_ORG().Add(new Model.BAS_ORG { OrgUID = Guid.NewGuid().ToString(), AppUID = appUID, OrgName = "测试单位", qtsb = 3 }));
            Assert.True(new BLL.BAS_EMP().Add(new Model.BAS_EMP { empuid = "e1", AppUID = appUID, empname = "张三", certno = "110101199003071234", graduatedate = new DateTime(2012, 7, 1) }));
            Assert.True(new BLL.BAS_DEVICE().AddRange(new List<Model.BAS_DEVICE> { new Model.BAS_DEVICE { deviceuid = "d1", AppUID = appUID, devicename = "全站仪", deviceqty = 2 } }));
            Assert.True(new BLL.BAS_ORGWORK().Add(new Model.BAS_ORGWORK { WorkUID = "w1", AppUID = appUID, projectname = "滑坡治理", bhry = 12 }));
            // Holds a zero byte and a 0xFF byte, so the read-back comparison catches truncated or
            // altered binary data.
            byte[] body = { 0x25, 0x50, 0x44, 0x46, 0x00, 0xFF, 0x10 };
            Assert.True(new BLL.ADP_SYSBINFILEBODY().Add(new Model.ADP_SYSBINFILEBODY { contentUID = "c1", binfile = body, MD5 = "ABC", refcount = 1 }));
            Assert.True(new BLL.ADP_SYSBINFILE().Add(new Model.ADP_SYSBINFILE { binfileuid = "b1", AppUID = appUID, linkuid = "e1", linktablename = "BAS_EMP", binfiletype = 17, binfilename = "身份证.pdf", ContentUID = "c1" }));

            Model.APP_APPINFOR app = bApp.GetModel(appUID);
            Assert.Equal(new DateTime(2026, 3, 4), app.AppDate);
            // Fields left unset on Add read back with defaults: visibleflag as 1 and COldCertNO as
            // an empty string.
            Assert.Equal(1, app.visibleflag);
            Assert.Equal("", app.COldCertNO);
            Model.BAS_EMP emp = new BLL.BAS_EMP().GetModelList("appuid='" + appUID + "'").Single();
            Assert.Equal("张三", emp.empname);
            // An unset date reads back as DateTime.MinValue, while the unset bhcc below reads back
            // as DBNull.Value rather than zero.
            Assert.Equal(DateTime.MinValue, emp.zhichengdate);
            Assert.Equal(2, new BLL.BAS_DEVICE().GetModelList("").Single().deviceqty);
            Model.BAS_ORGWORK work = new BLL.BAS_ORGWORK().GetModelList("").Single();
            Assert.Equal(12, Convert.ToInt32(work.bhry));
            Assert.Equal(DBNull.Value, work.bhcc);
            Assert.Equal(body, new BLL.ADP_SYSBINFILEBODY().GetModel("c1").binfile);
            Assert.Equal("c1", new BLL.ADP_SYSBINFILE().GetModelList("linkuid='e1'").Single().ContentUID);

            app.COldCertNO = "甲123";
            app.visibleflag = 0;
            Assert.True(bApp.Update(app));
            Assert.Equal("甲123", bApp.GetModel(appUID).COldCertNO);
            // With visibleflag now 0, the only application no longer matches the filter.
            Assert.Empty(bApp.GetModelList("visibleflag = 1"));

            // The employee is deleted explicitly by key, which is why BAS_EMP is empty afterwards.
            Assert.True(new BLL.BAS_EMP().Delete("e1"));
            Assert.True(new BLL.BAS_ORG().DeleteByAppUID(appUID));
            Assert.True(bApp.Delete(appUID));
            Assert.Null(bApp.GetModel(appUID));
            Assert.Empty(new BLL.BAS_EMP().GetModelList(""));
            Assert.False(new BLL.BAS_ORG().ExistsByAppUID(appUID));
        }

        [Fact]
        public void CopyToFillsTheTargetInPlaceOrANewModel()
        {
            Model.APP_APPINFOR ori = new Model.APP_APPINFOR { AppUID = "a", AppType = "3", visibleflag = 0 };
            Model.APP_APPINFOR target = new Model.APP_APPINFOR();
            // CopyTo fills an existing target in place, while Copy below returns a new model.
            new BLL.APP_APPINFOR().CopyTo(ori, target);
            Assert.Equal("3", target.AppType);
            Assert.Equal(0, target.visibleflag);
            Model.ADP_CHECKRULE copy = new BLL.ADP_CHECKRULE().Copy(new Model.ADP_CHECKRULE { ColName = "OrgName" });
            Assert.Equal("OrgName", copy.ColName);
        }

        [Fact]
        public void StaffIdNumbersRepeatedWithinOneApplicationAreFound()
        {
            TestDb.NewCopy();
            BLL.BAS_EMP bEmp = new BLL.BAS_EMP();
            bEmp.Add(new Model.BAS_EMP { empuid = "1", AppUID = "A", certno = "X1" });
            bEmp.Add(new Model.BAS_EMP { empuid = "2", AppUID = "A", certno = "X1" });
            bEmp.Add(new Model.BAS_EMP { empuid = "3", AppUID = "A", certno = "X2" });
            bEmp.Add(new Model.BAS_EMP { empuid = "4", AppUID = "B", certno = "X2" });
            // Only repeats inside one application count: X1 appears twice under A, while X2
            // appears once under A and once under B.
            Assert.Equal(new[] { "X1" }, bEmp.SFZHRepCheck("A"));
            Assert.True(bEmp.IsExistSFZH("B", "X2"));
            Assert.False(bEmp.IsExistSFZH("B", "X1"));
        }

        [Fact]
        public void DictionaryNamesAndCodesAreLookedUpBothWays()
        {
            TestDb.NewCopy();
            BLL.MD_KCZZ_DICTIONARY bDic = new BLL.MD_KCZZ_DICTIONARY();
            // An unknown child code gives an empty string, not null.
            Assert.Equal("乙级", bDic.GetChildName("3", "2"));
            Assert.Equal("2", bDic.GetChildCodeID("3", "乙级"));
            Assert.Equal("", bDic.GetChildName("3", "9"));
            // Children come back ordered by their code.
            Assert.Equal(new[] { "1", "2", "3" }, bDic.GetModelList("ID_PARENT_CODE = '3'").Select(d => d.ID_CHILD_CODE));

            // The attachment kinds of a type carry their whole key, so each is found and deleted again by it.
            BLL.ADP_SYSBINFILE_DIC bKinds = new BLL.ADP_SYSBINFILE_DIC();
            Model.ADP_SYSBINFILE_DIC kind = bKinds.GetModelList("apptype='1' and authtype='1' and id_child_code='3'").Single();
            Assert.Equal(3, kind.DISPLAYORDER);
            Assert.True(bKinds.Delete(kind.AppType, kind.AuthType, kind.ID_CHILD_CODE, kind.DISPLAYORDER));
            Assert.Empty(bKinds.GetModelList("apptype='1' and authtype='1' and id_child_code='3'"));
        }

        [Fact]
        public void InheritListHoldsVisibleNewAndContinueApplicationsInNumericOrder()
        {
            TestDb.NewCopy();
            BLL.APP_APPINFOR bApp = new BLL.APP_APPINFOR();
            bApp.Add(new Model.APP_APPINFOR { AppUID = "a10", AppType = "1", authtype = "10", authgrade = "1" });
            bApp.Add(new Model.APP_APPINFOR { AppUID = "a2", AppType = "3", authtype = "2", authgrade = "1" });
            bApp.Add(new Model.APP_APPINFOR { AppUID = "a2b", AppType = "2", authtype = "2", authgrade = "1" });
            bApp.Add(new Model.APP_APPINFOR { AppUID = "hidden", AppType = "1", authtype = "1", authgrade = "1", visibleflag = 0 });
            bApp.Add(new Model.APP_APPINFOR { AppUID = "self", AppType = "1", authtype = "1", authgrade = "1" });
            // "self" is excluded, "hidden" has visibleflag 0 and "a2b" has app type 2, so only
            // types 1 and 3 remain; authtype 2 sorts before 10 numerically, whereas as text "10"
            // would come first.
            Assert.Equal(new[] { "a2", "a10" }, bApp.GetInheritModelList("self").Select(a => a.AppUID));
        }

        [Fact]
        public void SetConStrMovesEveryCallToTheOtherFile()
        {
            string first = TestDb.NewCopy();
            new BLL.ADP_CANTON().Add(new Model.ADP_CANTON { ctn_code = "999", ctn_name = "新区" });
            TestDb.NewCopy();
            Assert.Null(new BLL.ADP_CANTON().GetModel("999"));
            // Pointing back at the first copy makes its row visible again; the one-argument
            // overload below targets a file that does not exist, so TestConnect returns false
            // instead of throwing.
            DbHelperOleDb.SetConStr(first, "", "");
            Assert.Equal("新区", new BLL.ADP_CANTON().GetModel("999").ctn_name);
            Assert.True(DbHelperOleDb.TestConnect());
            DbHelperOleDb.SetConStr(first + ".missing");
            Assert.False(DbHelperOleDb.TestConnect());
        }

        [Fact]
        public void TransactionLeavesNothingWhenOneStatementFails()
        {
            TestDb.NewCopy();
            // The first statement empties adp_checkrule and the second fails, so rules still being
            // present proves the delete was rolled back.
            ArrayList sqls = new ArrayList { "delete from adp_checkrule", "insert into no_such_table values (1)" };
            Assert.ThrowsAny<Exception>(() => DbHelperOleDb.ExecuteSqlTran(sqls));
            Assert.NotEmpty(new BLL.ADP_CHECKRULE().GetModelList("apptype = '1'"));
        }

        [Fact]
        public void SchemaOfAFileListsItsTablesAndColumns()
        {
            string path = TestDb.NewCopy();
            List<string> tables = DbHelperOleDb.GetAllTable(path).AsEnumerable().Select(r => r["TABLE_NAME"].ToString().ToUpper()).ToList();
            Assert.Contains("ADP_SYSBINFILE_DIC", tables);
            // The overload without a path reads the current file, which is the same copy.
            Assert.Equal(tables.Count, DbHelperOleDb.GetAllTable().Rows.Count);
            List<string> cols = DbHelperOleDb.GetAllCol(path, "MGR_GLBPARA").AsEnumerable().Select(r => r["COLUMN_NAME"].ToString()).ToList();
            // Columns are listed in their defined order.
            Assert.Equal(new[] { "GlbParaUID", "AcceptBaopanVer" }, cols);
            // A file that cannot be opened yields null instead of an exception.
            Assert.Null(DbHelperOleDb.GetAllTable(path + ".missing"));
        }

        [Fact]
        public void GetModelOfAMissingKeyIsNull()
        {
            TestDb.NewCopy();
            Assert.Null(new BLL.BAS_ORGWORK().GetModel("none"));
            Assert.Null(new BLL.MGR_GLBPARA().GetModel("10000"));
            // A fresh copy already holds one global-parameter row.
            Assert.NotNull(new BLL.MGR_GLBPARA().GetModelList("")[0].GlbParaUID);
        }
    }
}
