using System.Collections.Generic;
using ixtaLix.Utils;

namespace talreRel.Utils
{
    /// <summary>
    /// 数据库结构比较
    /// </summary>
    public static class DBCompare
    {
        /// <summary>
        /// 升级时添加的表，旧库中可以没有
        /// </summary>
        private static readonly List<string> UpgradeTables = new List<string>() { "ADP_SYSBINFILEBODY_DELBUFFER" };

        /// <summary>
        /// True when the other file holds every table of the live file with all its columns (the tables the
        /// upgrade adds aside); false when one is missing or a file can't be read.
        /// </summary>
        public static bool OleDBCompare(string liveDbPath, string otherDbPath)
        {
            List<string> liveTables = utMeathod.GetOleTableNames(liveDbPath);
            List<string> otherTables = utMeathod.GetOleTableNames(otherDbPath);
            if (liveTables == null || otherTables == null)
                return false;

            foreach (string table in liveTables)
            {
                if (UpgradeTables.Contains(table))
                    continue;
                if (!otherTables.Contains(table))
                    return false;

                List<string> liveCols = utMeathod.GetOleDbTableCols(liveDbPath, table);
                List<string> otherCols = utMeathod.GetOleDbTableCols(otherDbPath, table);
                if (liveCols == null || otherCols == null)
                    return false;
                foreach (string col in liveCols)
                {
                    if (!otherCols.Contains(col))
                        return false;
                }
            }
            return true;
        }
    }
}
