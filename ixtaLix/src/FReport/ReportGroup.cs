/*
 * Holds a named group of ReportInfo entries alongside a FastReport report, all as plain settable
 * properties.
 */
using System.Collections.Generic;

namespace ixtaLix.FReport
{
    public class ReportGroup
    {
        public string GroupName { get; set; }
        private List<ReportInfo> _items = new List<ReportInfo>();
        /// <summary>
        /// Items starts as an empty list; the setter swaps in whatever list is given, including
        /// null.
        /// </summary>
        public List<ReportInfo> Items { get { return _items; } set { _items = value; } }
        public FastReport.Report GroupReport { get; set; }
    }
}
