// Stand-in for iTextSharp 5's PdfTextExtractor, which the served LGPL port (iTextSharp.LGPLv2.Core) lacks.
// It parses the page's content stream with the port's own parser, so a damaged page throws here, and
// returns the strings its text operators show.
using System.Collections.Generic;
using System.Text;

namespace iTextSharp.text.pdf.parser
{
    public static class PdfTextExtractor
    {
        public static string GetTextFromPage(PdfReader reader, int pageNumber)
        {
            PdfContentParser parser = new PdfContentParser(new PrTokeniser(reader.GetPageContent(pageNumber)));
            List<PdfObject> operands = new List<PdfObject>();
            StringBuilder text = new StringBuilder();
            while (parser.Parse(operands).Count > 0)
            {
                string op = operands[operands.Count - 1].ToString();
                if (op == "Tj" || op == "'" || op == "\"")
                    text.Append(((PdfString)operands[operands.Count - 2]).ToUnicodeString());
                else if (op == "TJ")
                {
                    foreach (PdfObject part in ((PdfArray)operands[0]).ArrayList)
                        if (part is PdfString) text.Append(((PdfString)part).ToUnicodeString());
                }
                else if (op == "ET")
                    text.AppendLine();
            }
            return text.ToString();
        }
    }
}
