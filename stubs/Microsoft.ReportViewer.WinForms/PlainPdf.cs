// Part of the stand-in for Microsoft.Reporting.WinForms, written for this project's LocalReport.Render
// calls: lays a report's text lines out on pages and writes them as a plain PDF in the built-in
// Helvetica font.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Page size and margins in points: from the DeviceInfo, else from the report definition, else
    /// letter size with half-inch margins.
    /// </summary>
    internal sealed class PageLayout
    {
        public readonly float Width, Height, Top, Left, Right, Bottom;

        public PageLayout(XmlDocument definition, string deviceInfo)
        {
            var info = new XmlDocument();
            if (!string.IsNullOrEmpty(deviceInfo))
                info.LoadXml(deviceInfo);
            var ns = new XmlNamespaceManager(definition.NameTable);
            ns.AddNamespace("r", definition.DocumentElement.NamespaceURI);
            float Points(string infoName, string rdlName, string fallback)
            {
                string text = (info.SelectSingleNode("/DeviceInfo/" + infoName)?.InnerText
                    ?? definition.SelectSingleNode("/r:Report/r:" + rdlName, ns)?.InnerText ?? fallback).Trim();
                float n = float.Parse(text.Substring(0, text.Length - 2), CultureInfo.InvariantCulture);
                switch (text.Substring(text.Length - 2).ToLowerInvariant())
                {
                    case "in": return n * 72;
                    case "cm": return n * 72 / 2.54f;
                    case "mm": return n * 72 / 25.4f;
                    case "pc": return n * 12;
                    default: return n;
                }
            }
            Width = Points("PageWidth", "PageWidth", "8.5in");
            Height = Points("PageHeight", "PageHeight", "11in");
            Top = Points("MarginTop", "TopMargin", "0.5in");
            Left = Points("MarginLeft", "LeftMargin", "0.5in");
            Right = Points("MarginRight", "RightMargin", "0.5in");
            Bottom = Points("MarginBottom", "BottomMargin", "0.5in");
        }
    }

    internal static class PlainPdf
    {
        private const float TitleSize = 12, TextSize = 8, Leading = TextSize * 1.25f;
        private static readonly Encoding WinAnsi = Encoding.GetEncoding(1252);

        // Helvetica advance widths (1/1000 em) of ' ' to '~'.
        private static readonly short[] Widths =
        {
            278, 278, 355, 556, 556, 889, 667, 191, 333, 333, 389, 584, 278, 333, 278, 278,
            556, 556, 556, 556, 556, 556, 556, 556, 556, 556, 278, 278, 584, 584, 584, 556,
            1015, 667, 667, 722, 722, 667, 611, 778, 722, 278, 500, 667, 556, 833, 722, 778,
            667, 778, 722, 667, 611, 722, 667, 944, 667, 667, 611, 278, 278, 278, 469, 556,
            333, 556, 556, 500, 556, 556, 278, 556, 556, 222, 222, 500, 222, 833, 556, 556,
            556, 556, 333, 500, 278, 556, 500, 722, 500, 500, 500, 334, 260, 334, 584
        };

        /// <summary>
        /// Each page: the title, then (first page only) the parameters, the field names over a rule,
        /// the rows (a row too wide is wrapped, and kept on one page), and "page / pages" at the
        /// foot. A line with no text is the rule.
        /// </summary>
        public static List<List<(string Text, float Size, float Y)>> Pages(ReportContent content, PageLayout l)
        {
            float width = l.Width - l.Left - l.Right, top = l.Height - l.Top - TitleSize, bottom = l.Bottom + 2 * Leading;
            var pages = new List<List<(string Text, float Size, float Y)>>();
            var page = new List<(string Text, float Size, float Y)>();
            float y = 0;
            List<string> header = content.Header == null ? new List<string>() : Wrap(content.Header, width);
            void Put(IEnumerable<string> lines)
            {
                foreach (string line in lines)
                {
                    page.Add((line, TextSize, y));
                    y -= Leading;
                }
            }
            void NewPage()
            {
                page = new List<(string Text, float Size, float Y)> { (content.Title, TitleSize, top) };
                pages.Add(page);
                y = top - TitleSize * 1.5f;
            }
            void PutHeader()
            {
                Put(header);
                if (header.Count > 0)
                    page.Add((null, 0, y + Leading - 2));
            }

            NewPage();
            // Parameter values are always printed on the first page here, though the library shows
            // them only where the report's own items do.
            Put(content.Parameters.SelectMany(p => Wrap(p, width)));
            y -= Leading / 2;
            PutHeader();
            int rowsStart = page.Count;
            foreach (string row in content.Rows)
            {
                List<string> lines = Wrap(row, width);
                if (y - Leading * (lines.Count - 1) < bottom && page.Count > rowsStart)
                {
                    NewPage();
                    // The field-name header is repeated on every new page whatever the report's
                    // repeat settings say, while the library follows those settings.
                    PutHeader();
                    rowsStart = page.Count;
                }
                Put(lines);
            }
            for (int i = 0; i < pages.Count; i++)
                pages[i].Add(($"{i + 1} / {pages.Count}", TextSize, l.Bottom));
            return pages;
        }

        public static byte[] Write(List<List<(string Text, float Size, float Y)>> pages, PageLayout l)
        {
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            void Obj(string body)
            {
                offsets.Add(pdf.Length);
                pdf.Append(offsets.Count).Append(" 0 obj\n").Append(body).Append("\nendobj\n");
            }

            Obj("<< /Type /Catalog /Pages 2 0 R >>");
            Obj("<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => $"{4 + 2 * i} 0 R")) + $"] /Count {pages.Count} >>");
            // All text uses the standard Helvetica font at two fixed sizes and ignores the fonts
            // and styles the report names, which the library's PDF renderer applies.
            Obj("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            foreach (var page in pages)
            {
                Obj($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {N(l.Width)} {N(l.Height)}] /Resources << /Font << /F1 3 0 R >> >> /Contents {offsets.Count + 2} 0 R >>");
                var text = new StringBuilder();
                foreach (var line in page)
                {
                    if (line.Text == null)
                        text.Append($"0.5 w {N(l.Left)} {N(line.Y)} m {N(l.Width - l.Right)} {N(line.Y)} l S\n");
                    else
                        text.Append($"BT /F1 {N(line.Size)} Tf {N(l.Left)} {N(line.Y)} Td ({Escape(line.Text)}) Tj ET\n");
                }
                Obj($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>
        /// Breaks a line at the last space that fits the width, or inside a word too long for it.
        /// </summary>
        private static List<string> Wrap(string text, float width)
        {
            var lines = new List<string>();
            int start = 0, lastSpace = -1;
            float w = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == ' ')
                    lastSpace = i;
                w += CharWidth(text[i]);
                if (w > width && i > start)
                {
                    int end = lastSpace > start ? lastSpace : i;
                    lines.Add(text.Substring(start, end - start));
                    start = lastSpace > start ? lastSpace + 1 : i;
                    lastSpace = -1;
                    w = 0;
                    for (int j = start; j <= i; j++)
                        w += CharWidth(text[j]);
                }
            }
            lines.Add(text.Substring(start));
            return lines;
        }

        private static float CharWidth(char c)
        {
            return (c >= ' ' && c <= '~' ? Widths[c - ' '] : 556) * TextSize / 1000;
        }

        /// <summary>
        /// A PDF string body in WinAnsi: ( ) \ escaped, bytes past ASCII as octal, control
        /// characters as spaces.
        /// </summary>
        private static string Escape(string s)
        {
            var escaped = new StringBuilder();
            foreach (byte b in WinAnsi.GetBytes(s))
            {
                if (b == '(' || b == ')' || b == '\\')
                    escaped.Append('\\').Append((char)b);
                else if (b < ' ')
                    escaped.Append(' ');
                else if (b > '~')
                    escaped.Append('\\').Append(System.Convert.ToString(b, 8));
                else
                    escaped.Append((char)b);
            }
            return escaped.ToString();
        }

        private static string N(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
