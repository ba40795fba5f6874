// Stand-in for FlexCel.Render.FlexCelPdfExport (FlexCel by TMS, not available here): exports the
// workbook's active sheet as plain text pages (each row's shown cell values) into one PDF between
// BeginExport and EndExport.
using System;
using System.Collections.Generic;
using System.IO;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;

namespace FlexCel.Render
{
    public class FlexCelPdfExport : IDisposable
    {
        PdfWriter writer;
        Stream output;

        /// <summary>
        /// This stub ignores aAllowOverwritingFiles; in FlexCel it decides whether an export to an
        /// existing file name may replace that file.
        /// </summary>
        public FlexCelPdfExport(ExcelFile aWorkbook, bool aAllowOverwritingFiles)
        {
            Workbook = aWorkbook;
        }

        public ExcelFile Workbook { get; set; }

        public void BeginExport(Stream outStream)
        {
            output = outStream;
            writer = new PdfWriter();
        }

        public void ExportSheet(int firstPageNumber, int totalPages)
        {
            XlsFile xls = (XlsFile)Workbook;
            List<string> lines = new List<string>();
            int cols = xls.ColCount;
            for (int r = 1; r <= xls.RowCount; r++)
            {
                List<string> cells = new List<string>();
                for (int c = 1; c <= cols; c++) cells.Add(xls.GetCellText(r, c));
                lines.Add(string.Join("  ", cells).TrimEnd());
                if (lines.Count == PdfWriter.LinesPerPage) { writer.AddPage(lines); lines = new List<string>(); }
            }
            if (lines.Count > 0 || xls.RowCount == 0) writer.AddPage(lines);
        }

        public void EndExport()
        {
            writer.Write(output);
            output.Flush();
        }

        /// <summary>
        /// Dispose does nothing in this stub.
        /// </summary>
        public void Dispose() { }
    }
}
