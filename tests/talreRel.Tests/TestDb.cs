using System;
using System.IO;
using jaltaRel.DBUtility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace talreRel.Tests
{
    /// <summary>A fresh copy of the template DBModel.mdb that the build puts beside the tests, opened as the program opens its file.</summary>
    public static class TestDb
    {
        public static string NewCopy()
        {
            string path = Path.Combine(Path.GetTempPath(), "talreRel-" + Guid.NewGuid().ToString("N") + ".mdb");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "DBModel.mdb"), path);
            DbHelperOleDb.SetConStr(path);
            return path;
        }
    }
}
