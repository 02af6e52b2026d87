/*
 * Checks the seeded data that the data check and the print job read, starting each database test
 * from a fresh template copy. The early tests query the check rules and attachment dictionaries
 * through the business classes. The org and attachment steps of the check are private methods of
 * tlCheck. The tests set its fields and call those steps by reflection, so the names and
 * signatures of those members are part of what the tests rely on. The last test reads the report
 * templates copied beside the tests and looks for the objects the print job fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using jaltaRel.DBUtility;
using Model = jaltaRel.Model;
using BLL = jaltaRel.BLL;
using Xunit;

namespace talreRel.Tests
{
    /// <summary>
    /// The rows and files the data check and the print job open. Both jobs show the wait window (WPF) while they
    /// run, so they are not run here; these tests hold the data they rest on.
    /// </summary>
    public class JobDataTests
    {
        [Fact]
        public void EveryApplicationTypeHasCheckRulesOverColumnsTheirTablesHave()
        {
            TestDb.NewCopy();
            BLL.ADP_CHECKRULE bRule = new BLL.ADP_CHECKRULE();
            // These are the application types looped over; each must have at least one rule of
            // type "1".
            foreach (string appType in new[] { "1", "2", "4", "5" })
            {
                List<Model.ADP_CHECKRULE> rules = bRule.GetModelList("apptype = '" + appType + "'");
                Assert.Contains(rules, r => r.RuleType == "1");
                // Each rule's column is selected from its table with an empty-key filter, so the
                // query only proves that the table and column exist; a missing one throws and
                // fails the test.
                foreach (Model.ADP_CHECKRULE rule in rules)
                    DbHelperOleDb.Query(string.Format("select {0} from {1} where appuid = ''", rule.ColName, rule.DataTableName));
            }
        }

        [Fact]
        public void OrgAttachmentKindsOfEveryTypeAreRequiredDictionaryEntries()
        {
            TestDb.NewCopy();
            // Only first-level children under parent code "1" count as attachment kinds. Each code
            // must appear once in this list, or Single below throws.
            List<Model.MD_KCZZ_DICTIONARY> kinds = new BLL.MD_KCZZ_DICTIONARY().GetModelList("ID_PARENT_CODE='1' and Child_Class=1");
            foreach (string where in new[] { "apptype='1' and authtype='1'", "apptype='1' and authtype='2'", "apptype='2'", "apptype='4'", "apptype='5'" })
            {
                List<Model.ADP_SYSBINFILE_DIC> dic = new BLL.ADP_SYSBINFILE_DIC().GetModelList(where);
                Assert.NotEmpty(dic);
                // Every listed kind must be one of those dictionary entries. At least one kind per
                // filter must be required, which the dictionary marks with a leading asterisk in
                // its name.
                Assert.All(dic, d => Assert.Contains(kinds, k => k.ID_CHILD_CODE == d.ID_CHILD_CODE));
                Assert.Contains(dic, d => kinds.Single(k => k.ID_CHILD_CODE == d.ID_CHILD_CODE).NA_CHILD_NAME.StartsWith("*"));
            }
        }

        [Fact]
        public void ConstructionApplicationWithEveryKindTheAttachmentTreeOffersMissesNone()
        {
            TestDb.NewCopy();
            Model.APP_APPINFOR app = new Model.APP_APPINFOR { AppUID = "a", AppType = "1", authtype = "4", authgrade = "1", AppDate = DateTime.Now };
            new BLL.APP_APPINFOR().Add(app);
            new BLL.BAS_ORG().Add(new Model.BAS_ORG { OrgUID = "o", AppUID = "a", OrgName = "治理公司" });
            // GetAppDic narrows the kinds to those offered for this application. One attachment of
            // each is then added against the org, with its file type parsed from the kind code, so
            // a code that isn't numeric throws here.
            List<Model.MD_KCZZ_DICTIONARY> offered = ixtaLix.Utils.utMeathod.GetAppDic(app, new BLL.MD_KCZZ_DICTIONARY().GetModelList("ID_PARENT_CODE='1' and Child_Class=1"));
            foreach (Model.MD_KCZZ_DICTIONARY kind in offered)
                new BLL.ADP_SYSBINFILE().Add(new Model.ADP_SYSBINFILE { binfileuid = "f" + kind.ID_CHILD_CODE, AppUID = "a", linkuid = "o", linktablename = "BAS_ORG", binfiletype = int.Parse(kind.ID_CHILD_CODE) });

            // The org step of the data check, as DoCheck runs it (DoCheck itself shows the wait window).
            Tools.tlCheck check = new Tools.tlCheck();
            // The check's private fields are set before its private steps run, because those steps
            // read the application from the fields rather than from arguments.
            BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(Tools.tlCheck).GetField("_appUID", own).SetValue(check, "a");
            typeof(Tools.tlCheck).GetField("_appInfo", own).SetValue(check, app);
            object must = typeof(Tools.tlCheck).GetMethod("GetMustDic", own).Invoke(check, new object[] { 1 });
            // MustDicOrgCheck takes the result of GetMustDic and a table name and returns the
            // rules left unmet. With one attachment per offered kind, none should remain, and kind
            // "6" must be among those offered.
            List<Model.ADP_CHECKRULE> missing = (List<Model.ADP_CHECKRULE>)typeof(Tools.tlCheck).GetMethod("MustDicOrgCheck", own).Invoke(check, new[] { must, "BAS_ORG" });
            Assert.Contains(offered, k => k.ID_CHILD_CODE == "6");
            Assert.Empty(missing);
        }

        [Fact]
        public void DataCheckTakesAnAttachmentNamedWithoutADot()
        {
            TestDb.NewCopy();
            new BLL.ADP_SYSBINFILEBODY().Add(new Model.ADP_SYSBINFILEBODY { contentUID = "c", binfile = new byte[] { 0xFF, 0xD8, 0, 0xFF, 0xD9 }, refcount = 1 });
            new BLL.ADP_SYSBINFILE().Add(new Model.ADP_SYSBINFILE { binfileuid = "f", AppUID = "a", linkuid = "o", linktablename = "BAS_ORG", binfiletype = 1, binfilename = "营业执照", ContentUID = "c" });

            // The attachment step of the data check, as DoCheck runs it (DoCheck itself shows the wait window).
            object damaged = typeof(Tools.tlCheck).GetMethod("SysBinfileValidCheck", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new Tools.tlCheck(), new object[] { "a" });
            // A file name without an extension must not make the attachment count as damaged, so
            // the returned list stays empty.
            Assert.Empty((List<Model.ADP_CHECKRULE>)damaged);
        }

        [Fact]
        public void ReportTemplatesHoldTheObjectsThePrintJobFills()
        {
            // Maps each template file name, without its extension, to the object names the print
            // job sets in it.
            Dictionary<string, string[]> filled = new Dictionary<string, string[]>
            {
                { "shouye", new[] { "tbDWMC", "tbZZLB", "tbSQDJ", "tbYZZZH", "tbSQLX", "tbTBRQN", "tbTBRQM", "tbTBRQD" } },
                { "xs-dwjbxx", new[] { "tbDWMC", "tbFRZC", "tbSSXZQ", "tbJGDM", "tbDWJJ" } },
                { "xs-zysbtj", new[] { "tbGCDZGJ", "tbZJHJ", "cellFJSYRHJZJ", "tbP5HJ", "tbQT" } },
                { "xs-dwqtxx", new[] { "tbZLFZJG", "tbSGDWZMQK" } },
                { "emp-fm", new[] { "tbSQDW", "tbYear", "tbMonth", "tbDay" } },
                { "device-fm", new[] { "tbSQDW", "tbYear", "tbMonth", "tbDay" } },
                { "biangeng", new[] { "tbDWMC", "tbYDWMC", "tbXDWMC", "tbXDZ" } },
                { "buzheng", new[] { "tbDWMC", "tbYSSM" } },
                { "zhuxiao", new[] { "tbDWMC", "tbLXR", "tbDH", "tbSJ", "tbZXYY" } },
                { "pg-gzyj", new[] { "[Table1.xmmc]", "[Table1.SNO]" } },
                { "fpg-gzyj", new[] { "[Table1.hte]", "[Table1.bhcc]" } },
                { "emp-lb", new[] { "[Table1.zsh]", "[Table1.csdzfzsj]" } },
                { "device-lb", new[] { "[Table1.sbyqmc]", "[Table1.sbyqlb]" } },
            };
            string dir = Path.Combine(AppContext.BaseDirectory, "fr");
            // The total number of templates is fixed, so adding or removing a template file fails
            // this line until the count is updated.
            Assert.Equal(31, Directory.GetFiles(dir, "*.frx").Length);
            foreach (KeyValuePair<string, string[]> t in filled)
            {
                string frx = File.ReadAllText(Path.Combine(dir, t.Key + ".frx"));
                // A name in brackets is a data expression and is looked for as an object's text;
                // any other name is looked for as an object's name. So "tbDWMC" must appear as
                // Name="tbDWMC", and "[Table1.xmmc]" as Text="[Table1.xmmc]".
                foreach (string name in t.Value)
                    Assert.Contains(name.StartsWith("[") ? "Text=\"" + name + "\"" : "Name=\"" + name + "\"", frx);
            }
        }
    }
}
