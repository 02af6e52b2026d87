/*
 * Runs private steps of utPrintReport one at a time through reflection and reads the prepared
 * report back by exporting it to xlsx and opening that with NPOI. NewApplication seeds one
 * application and its org in a fresh database copy. Each test then adds rows, runs a step on a
 * report and checks the text in the first column of every exported sheet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FastReport;
using FastReport.Export.OoXML;
using ixtaLix.FReport;
using ixtaLix.Utils;
using NPOI.SS.UserModel;
using Model = jaltaRel.Model;
using BLL = jaltaRel.BLL;
using Xunit;

namespace talreRel.Tests
{
    /// <summary>
    /// The print job's own steps: GetPrintReportInfo shows the wait window (WPF) around them, so each step is
    /// called here as it calls it, and the prepared pages are read back from the report's xlsx export.
    /// </summary>
    public class PrintTests
    {
        /// <summary>
        /// The base directory without a trailing separator is the form passed to the steps as their
        /// path; the templates sit under its fr subfolder.
        /// </summary>
        private static readonly string CurPath = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        private static void Step(string name, params object[] args)
        {
            // A renamed or misspelled step makes GetMethod return null, and the call then throws.
            // An exception raised inside the step reaches the test wrapped in a
            // TargetInvocationException.
            typeof(utPrintReport).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>The sheets of the saved workbook, each its lines.</summary>
        private static List<List<string>> SavedPages(Report report)
        {
            // Each call writes a new, uniquely named file in the temp folder.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            report.Export(new Excel2007Export(), file);
            IWorkbook wb = WorkbookFactory.Create(file);
            List<List<string>> pages = new List<List<string>>();
            for (int s = 0; s < wb.NumberOfSheets; s++)
            {
                ISheet sheet = wb.GetSheetAt(s);
                // Every row from the first to the last must exist and hold a text cell in column
                // 0, or GetRow or GetCell returns null and this line throws. Each sheet becomes
                // one page's list of lines.
                pages.Add(Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r).GetCell(0).StringCellValue).ToList());
            }
            return pages;
        }

        private static Model.APP_APPINFOR NewApplication(string authtype)
        {
            // The application and org UIDs are fixed, so this helper can run only once per fresh
            // database copy.
            Model.APP_APPINFOR app = new Model.APP_APPINFOR { AppUID = "a", AppType = "1", authtype = authtype, authgrade = "1", AppDate = new DateTime(2026, 3, 1) };
            new BLL.APP_APPINFOR().Add(app);
            new BLL.BAS_ORG().Add(new Model.BAS_ORG { OrgUID = "o", AppUID = "a", OrgName = "省地质测绘院" });
            return app;
        }

        [Fact]
        public void StaffListRunsOnOverSeveralPagesWithTheYearsOfThoseWhoHaveThem()
        {
            TestDb.NewCopy();
            Model.APP_APPINFOR app = NewApplication("1");
            // There are sixty staff members, and the first has default dates. So the two year
            // lines are each expected 59 times rather than 60.
            for (int i = 0; i < 60; i++)
                new BLL.BAS_EMP().Add(new Model.BAS_EMP { empuid = "e" + i, AppUID = "a", empname = "人员" + i.ToString("00"), certno = "11010519491231002X", zhichenglevel = "1", zhichengspecialty = "1",
                    graduatedate = i == 0 ? new DateTime() : new DateTime(2015, 1, 1), zhichengdate = i == 0 ? new DateTime() : new DateTime(2018, 1, 1) });

            Report whole = new Report();
            List<ReportGroup> groups = new List<ReportGroup>();
            // GetEmpReportInfo adds the staff pages into the single report passed in; the groups
            // list is passed because the step's signature takes it.
            Step("GetEmpReportInfo", groups, whole, CurPath, app, utMeathod.GetOrg("a"));

            List<List<string>> pages = SavedPages(whole);
            Assert.True(pages.Count > 10);
            // No exported sheet may be empty or run past 50 lines, and 60 staff must fill more
            // than ten sheets.
            Assert.All(pages, p => Assert.InRange(p.Count, 1, 50));
            List<string> lines = pages.SelectMany(p => p).ToList();
            Assert.Contains("省地质测绘院", lines);
            Assert.Equal(60, lines.Count(l => l.StartsWith("人员")));
            Assert.Equal(59, lines.Count(l => l == "2015年"));
            Assert.Equal(59, lines.Count(l => l == "2018年"));
        }

        [Fact]
        public void WorkRecordListPrintsProtectedCountsAndBlanksForThoseNotGiven()
        {
            TestDb.NewCopy();
            Model.APP_APPINFOR app = NewApplication("2");
            BLL.BAS_ORGWORK bWork = new BLL.BAS_ORGWORK();
            // The first record has counts but no completion time, and the second has a completion
            // time but no counts, so each blank case is printed once.
            bWork.Add(new Model.BAS_ORGWORK { WorkUID = "w1", AppUID = "a", projectname = "滑坡治理", xmgm = "1", bhry = 12, bhcc = 30, CreateTime = new DateTime(2026, 1, 1) });
            bWork.Add(new Model.BAS_ORGWORK { WorkUID = "w2", AppUID = "a", projectname = "泥石流勘查", xmgm = "1", wcsj = new DateTime(2025, 6, 1), CreateTime = new DateTime(2026, 1, 2) });

            Report list = new Report();
            list.Load(Path.Combine(CurPath, "fr", "fpg-gzyj.frx"));
            Step("SetGZYJValue", new List<Report> { list }, app);
            // Prepare must run after the values are set, because the export reads the prepared
            // pages.
            list.Prepare();

            List<string> lines = SavedPages(list).Single();
            Assert.Equal(new[] { "滑坡治理", "泥石流勘查" }, lines.Where(l => l.Contains("治理") || l.Contains("勘查")));
            Assert.Contains("12", lines);
            Assert.Contains("30", lines);
            // The completion month is printed with a two-digit month.
            Assert.Contains("2025年06月", lines);
        }
    }
}
