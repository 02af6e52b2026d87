// Stand-in for the FastReport engine (not served by any registry here). A Report loads an .frx template
// (XML), finds its objects by name, takes registered tables, and lays out plain text pages: the texts of
// each ReportPage in order, a DataBand's texts once per row of its DataSource with [Table.Column] filled in.
// A page longer than a printed sheet (LinesPerPage lines) continues on the next page. Printing draws the
// pages' lines with System.Drawing.Printing; each export writes them in its own format (PDF through
// iTextSharp, xls/xlsx/docx through NPOI, RTF markup, JPEG through System.Drawing), a line a row or paragraph.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Windows.Forms;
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
        /// <summary>The lines of text that fill about one A4 sheet.</summary>
        internal const int LinesPerPage = 50;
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
                for (int i = 0; i == 0 || i < lines.Count; i += LinesPerPage)
                    Pages.Add(lines.GetRange(i, Math.Min(LinesPerPage, lines.Count - i)));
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

        /// <summary>Prints the prepared pages, on the printer chosen in the print dialog when PrintSettings.ShowDialog is true.</summary>
        public void PrintPrepared()
        {
            PrinterSettings printerSettings = new PrinterSettings();
            if (!PrintSettings.ShowDialog || ShowPrintDialog(out printerSettings))
                PrintPrepared(printerSettings);
        }

        public void PrintPrepared(PrinterSettings printerSettings)
        {
            int page = 0;
            using (PrintDocument doc = new PrintDocument { PrinterSettings = printerSettings })
            using (Font font = new Font("SimSun", 10))
            {
                doc.PrintPage += (s, e) =>
                {
                    float lineHeight = e.MarginBounds.Height / (float)LinesPerPage;
                    List<string> lines = Pages[page++];
                    for (int i = 0; i < lines.Count; i++)
                        e.Graphics.DrawString(lines[i], font, Brushes.Black, new RectangleF(e.MarginBounds.Left, e.MarginBounds.Top + i * lineHeight, e.MarginBounds.Width, lineHeight));
                    e.HasMorePages = page < Pages.Count;
                };
                if (Pages.Count > 0) doc.Print();
            }
        }

        /// <summary>The print dialog; true with the chosen printer when the user prints.</summary>
        public bool ShowPrintDialog(out PrinterSettings printerSettings)
        {
            using (PrintDialog dialog = new PrintDialog { PrinterSettings = new PrinterSettings(), UseEXDialog = true })
            {
                bool ok = dialog.ShowDialog() == DialogResult.OK;
                printerSettings = dialog.PrinterSettings;
                return ok;
            }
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
    using NPOI.SS.UserModel;

    /// <summary>Writes the prepared pages to a file as plain text, pages apart by a form feed.</summary>
    public class ExportBase
    {
        internal virtual void Export(Report report, string fileName)
        {
            File.WriteAllText(fileName, report.Text(), Encoding.UTF8);
        }

        /// <summary>A workbook with a sheet for each page, a line a row.</summary>
        internal static void Workbook(IWorkbook workbook, Report report, string fileName)
        {
            for (int p = 0; p < report.Pages.Count; p++)
            {
                ISheet sheet = workbook.CreateSheet("第" + (p + 1) + "页");
                for (int i = 0; i < report.Pages[p].Count; i++)
                    sheet.CreateRow(i).CreateCell(0).SetCellValue(report.Pages[p][i]);
            }
            using (FileStream fs = File.Create(fileName))
                workbook.Write(fs);
        }
    }
}

namespace FastReport.Export.Pdf
{
    using iTextSharp.text;
    using iTextSharp.text.pdf;

    public class PDFExport : FastReport.Export.ExportBase
    {
        internal override void Export(Report report, string fileName)
        {
            // SimSun from the Windows fonts folder, as the program's own PDF writer takes it, so the Chinese text shows.
            BaseFont simsun = BaseFont.CreateFont(Environment.GetEnvironmentVariable("windir") + "\\Fonts\\simsun.ttc,0", BaseFont.IDENTITY_H, false);
            iTextSharp.text.Font font = new iTextSharp.text.Font(simsun, 10);
            Document doc = new Document(PageSize.A4);
            PdfWriter.GetInstance(doc, new FileStream(fileName, FileMode.Create));
            doc.Open();
            foreach (List<string> page in report.Pages)
            {
                doc.NewPage();
                // An empty page is still a page.
                doc.Add(new Chunk(" ", font));
                foreach (string line in page) doc.Add(new Paragraph(line, font));
            }
            doc.Close();
        }
    }
}

namespace FastReport.Export.Xml
{
    using NPOI.HSSF.UserModel;

    /// <summary>The program saves this as its ".xls" file: an Excel 97 workbook.</summary>
    public class XMLExport : FastReport.Export.ExportBase
    {
        internal override void Export(Report report, string fileName) { Workbook(new HSSFWorkbook(), report, fileName); }
    }
}

namespace FastReport.Export.RichText
{
    public class RTFExport : FastReport.Export.ExportBase
    {
        internal override void Export(Report report, string fileName)
        {
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 SimSun;}}\uc1");
            for (int p = 0; p < report.Pages.Count; p++)
            {
                if (p > 0) rtf.Append(@"\page");
                foreach (string line in report.Pages[p])
                {
                    rtf.AppendLine();
                    foreach (char c in line)
                    {
                        if (c == '\\' || c == '{' || c == '}') rtf.Append('\\').Append(c);
                        else if (c > 127) rtf.Append(@"\u").Append((short)c).Append('?');
                        else rtf.Append(c);
                    }
                    rtf.Append(@"\par");
                }
            }
            File.WriteAllText(fileName, rtf.Append('}').ToString(), Encoding.ASCII);
        }
    }
}

namespace FastReport.Export.Text { internal static class Placeholder { } }

namespace FastReport.Export.OoXML
{
    using NPOI.XSSF.UserModel;
    using NPOI.XWPF.UserModel;

    public class Excel2007Export : FastReport.Export.ExportBase
    {
        internal override void Export(Report report, string fileName) { Workbook(new XSSFWorkbook(), report, fileName); }
    }

    /// <summary>A paragraph a line, a page break between pages.</summary>
    public class Word2007Export : FastReport.Export.ExportBase
    {
        internal override void Export(Report report, string fileName)
        {
            XWPFDocument doc = new XWPFDocument();
            for (int p = 0; p < report.Pages.Count; p++)
                for (int i = 0; i < report.Pages[p].Count; i++)
                {
                    XWPFParagraph paragraph = doc.CreateParagraph();
                    if (p > 0 && i == 0) paragraph.IsPageBreak = true;
                    paragraph.CreateRun().SetText(report.Pages[p][i]);
                }
            using (FileStream fs = File.Create(fileName))
                doc.Write(fs);
        }
    }
}

namespace FastReport.Export.Image
{
    public enum ImageExportFormat { Bmp, Png, Jpeg, Gif, Tiff, Metafile }

    /// <summary>A picture of each page: the first in the file named, the next ones beside it as name_2, name_3, ...</summary>
    public class ImageExport : FastReport.Export.ExportBase
    {
        public ImageExportFormat ImageFormat { get; set; }

        internal override void Export(Report report, string fileName)
        {
            System.Drawing.Imaging.ImageFormat format = ImageFormat == ImageExportFormat.Png ? System.Drawing.Imaging.ImageFormat.Png
                : ImageFormat == ImageExportFormat.Bmp ? System.Drawing.Imaging.ImageFormat.Bmp
                : ImageFormat == ImageExportFormat.Gif ? System.Drawing.Imaging.ImageFormat.Gif
                : ImageFormat == ImageExportFormat.Tiff ? System.Drawing.Imaging.ImageFormat.Tiff
                : System.Drawing.Imaging.ImageFormat.Jpeg;
            for (int p = 0; p < report.Pages.Count; p++)
            {
                // An A4 sheet at 96 dpi.
                using (Bitmap bmp = new Bitmap(794, 1123))
                using (Graphics g = Graphics.FromImage(bmp))
                using (System.Drawing.Font font = new System.Drawing.Font("SimSun", 10))
                {
                    g.Clear(Color.White);
                    for (int i = 0; i < report.Pages[p].Count; i++)
                        g.DrawString(report.Pages[p][i], font, Brushes.Black, 60, 60 + i * 20);
                    bmp.Save(p == 0 ? fileName : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), Path.GetFileNameWithoutExtension(fileName) + "_" + (p + 1) + Path.GetExtension(fileName)), format);
                }
            }
        }
    }
}
