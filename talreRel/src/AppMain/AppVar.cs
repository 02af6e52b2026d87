/*
 * Shared static state: a database connection string, plus the LoadWait grid with its title and
 * description text blocks.
 */
#pragma warning disable CS1591
using System.Windows;

namespace talreRel.AppMain
{
    class AppVar
    {
        public static string DBConnectString = "";
        /// <summary>
        /// These three start null and stay so until assigned, so callers must check before use.
        /// </summary>
        public static System.Windows.Controls.Grid LoadWait =null;
        public static System.Windows.Controls.TextBlock LoadWaitTitle = null;
        public static System.Windows.Controls.TextBlock LoadWaitDesc = null;
    }
}
