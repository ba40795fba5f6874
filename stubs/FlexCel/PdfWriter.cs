// Stand-in for FlexCel.Pdf (FlexCel by TMS, not available here): a plain PDF writer that lays
// out lines of text in Helvetica on A4 pages; FlexCelPdfExport uses it.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FlexCel.Pdf
{
    public class PdfWriter
    {
        public const int LinesPerPage = 70;
        readonly List<List<string>> pages = new List<List<string>>();

        public void AddPage(IEnumerable<string> lines) { pages.Add(new List<string>(lines)); }

        public void Write(Stream stream)
        {
            if (pages.Count == 0) pages.Add(new List<string>());
            Encoding latin1 = Encoding.GetEncoding(28591);
            MemoryStream ms = new MemoryStream();
            List<long> offsets = new List<long>();
            Write(ms, "%PDF-1.4\n");
            // 1 catalog, 2 page tree, 3 font, then page and content pairs.
            StringBuilder kids = new StringBuilder();
            for (int i = 0; i < pages.Count; i++) kids.Append(4 + 2 * i).Append(" 0 R ");
            string[] heads = {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            for (int i = 0; i < heads.Length; i++)
            {
                offsets.Add(ms.Position);
                Write(ms, (i + 1) + " 0 obj\n" + heads[i] + "\nendobj\n");
            }
            for (int p = 0; p < pages.Count; p++)
            {
                int id = 4 + 2 * p;
                offsets.Add(ms.Position);
                Write(ms, id + " 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (id + 1) + " 0 R >>\nendobj\n");
                // Every line is drawn in 8-point Helvetica with 10-point leading from 36,806 on an
                // A4 page, so no sheet fonts, colours, borders or pictures reach the PDF, unlike
                // FlexCel's PDF export, which renders them.
                StringBuilder text = new StringBuilder("BT /F1 8 Tf 10 TL 36 806 Td\n");
                foreach (string line in pages[p])
                    text.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
                text.Append("ET\n");
                byte[] content = latin1.GetBytes(text.ToString());
                offsets.Add(ms.Position);
                Write(ms, (id + 1) + " 0 obj\n<< /Length " + content.Length + " >>\nstream\n");
                ms.Write(content, 0, content.Length);
                Write(ms, "endstream\nendobj\n");
            }
            long xref = ms.Position;
            StringBuilder x = new StringBuilder("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long o in offsets) x.Append(o.ToString("0000000000")).Append(" 00000 n \n");
            x.Append("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            Write(ms, x.ToString());
            ms.Position = 0;
            ms.CopyTo(stream);
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.GetEncoding(28591).GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
