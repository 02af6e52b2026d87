// Stand-in for the FastReport engine (not served by any registry here). A Report loads an .frx template
// (XML), finds its objects by name, takes registered tables, and lays out plain text pages: the texts of
// each ReportPage in order, a DataBand's texts once per row of its DataSource with [Table.Column] filled in.
// Exports write those pages to the file as plain text; there is no printer here.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using FastReport.Export;

namespace FastReport
{
    /// <summary>A named object of the template.</summary>
    public class Base
    {
        internal XElement Element;
        public string Name { get { return (string)Element.Attribute("Name"); } }
    }

    public class TextObject : Base
    {
        public string Text
        {
            get { return (string)Element.Attribute("Text") ?? ""; }
            set { Element.SetAttributeValue("Text", value); }
        }
    }

    public class PrintSettings
    {
        public bool ShowDialog { get; set; } = true;
    }

    public class ReportSettings
    {
        public bool ShowProgress { get; set; } = true;
    }

    public class EnvironmentSettings
    {
        public ReportSettings ReportSettings { get; } = new ReportSettings();
    }

    public class Report
    {
        private static readonly Regex Field = new Regex(@"\[([^\[\]\.]+)\.([^\[\]]+)\]");
        private XDocument template;
        private readonly DataSet data = new DataSet();

        /// <summary>The prepared pages, each its lines of text.</summary>
        internal List<List<string>> Pages { get; } = new List<List<string>>();

        public PrintSettings PrintSettings { get; } = new PrintSettings();

        /// <summary>Loads a template in place of the one held; a Windows path works on any system.</summary>
        public void Load(string fileName)
        {
            template = XDocument.Load(fileName.Replace('\\', Path.DirectorySeparatorChar));
        }

        public Base FindObject(string name)
        {
            XElement e = template.Descendants().FirstOrDefault(x => (string)x.Attribute("Name") == name);
            if (e == null) return null;
            Base found = e.Name.LocalName == "TableCell" ? new Table.TableCell() : e.Attribute("Text") != null ? new TextObject() : new Base();
            found.Element = e;
            return found;
        }

        public void RegisterData(DataSet dataSet)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                if (data.Tables.Contains(table.TableName)) data.Tables.Remove(table.TableName);
                data.Tables.Add(table.Copy());
            }
        }

        public bool Prepare()
        {
            return Prepare(false);
        }

        /// <summary>Lays out the template's pages, after those prepared before when append is true.</summary>
        public bool Prepare(bool append)
        {
            if (!append) Pages.Clear();
            foreach (XElement page in template.Root.Elements("ReportPage"))
            {
                List<string> lines = new List<string>();
                Lay(page, null, lines);
                Pages.Add(lines);
            }
            return true;
        }

        private void Lay(XElement element, DataRow row, List<string> lines)
        {
            foreach (XElement child in element.Elements())
            {
                string source = (string)child.Attribute("DataSource");
                if (child.Name.LocalName == "DataBand" && source != null)
                {
                    if (data.Tables.Contains(source))
                        foreach (DataRow r in data.Tables[source].Rows) Lay(child, r, lines);
                    continue;
                }
                string text = (string)child.Attribute("Text");
                if (text != null)
                    lines.Add(Field.Replace(text, m => row != null && row.Table.Columns.Contains(m.Groups[2].Value) ? Convert.ToString(row[m.Groups[2].Value]) : ""));
                Lay(child, row, lines);
            }
        }

        public void Export(ExportBase export, string fileName)
        {
            export.Export(this, fileName);
        }

        /// <summary>There is no printer here: nothing is printed.</summary>
        public void PrintPrepared()
        {
        }

        public void PrintPrepared(PrinterSettings printerSettings)
        {
        }

        /// <summary>There is no printer to choose here, so the dialog is always cancelled.</summary>
        public bool ShowPrintDialog(out PrinterSettings printerSettings)
        {
            printerSettings = null;
            return false;
        }

        internal string Text()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Pages.Count; i++)
            {
                if (i > 0) sb.Append('\f').AppendLine();
                foreach (string line in Pages[i]) sb.AppendLine(line);
            }
            return sb.ToString();
        }
    }
}

namespace FastReport.Table
{
    public class TableCell : FastReport.TextObject
    {
    }
}

namespace FastReport.Export
{
    /// <summary>Writes the prepared pages to a file as plain text, pages apart by a form feed.</summary>
    public class ExportBase
    {
        internal void Export(Report report, string fileName)
        {
            File.WriteAllText(fileName, report.Text(), Encoding.UTF8);
        }
    }
}

namespace FastReport.Export.Pdf { public class PDFExport : FastReport.Export.ExportBase { } }
namespace FastReport.Export.Xml { public class XMLExport : FastReport.Export.ExportBase { } }
namespace FastReport.Export.Csv { public class CSVExport : FastReport.Export.ExportBase { } }
namespace FastReport.Export.RichText { public class RTFExport : FastReport.Export.ExportBase { } }
namespace FastReport.Export.Text { internal static class Placeholder { } }

namespace FastReport.Export.OoXML
{
    public class Excel2007Export : FastReport.Export.ExportBase { }
    public class Word2007Export : FastReport.Export.ExportBase { }
}

namespace FastReport.Export.Image
{
    public enum ImageExportFormat { Bmp, Png, Jpeg, Gif, Tiff, Metafile }

    public class ImageExport : FastReport.Export.ExportBase
    {
        public ImageExportFormat ImageFormat { get; set; }
    }
}
