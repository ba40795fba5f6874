// Stand-in for FlexCel.Core.ExcelFile (FlexCel by TMS, not available here): the workbook type the
// code declares and hands to FlexCelReport / FlexCelPdfExport. Rows, columns and sheets are 1-based.
using System.IO;

namespace FlexCel.Core
{
    public abstract class ExcelFile
    {
        public abstract void Open(string fileName);
        public abstract void Open(Stream stream);
        public abstract void Save(string fileName);
        public abstract void Save(Stream stream);
        public abstract object GetCellValue(int row, int col);
        public abstract void SetCellValue(int row, int col, object value);
        public abstract void SetCellValue(int row, int col, object value, int XF);
        public abstract int GetCellFormat(int row, int col);
        public abstract int RowCount { get; }
        public abstract int ColCount { get; }
        public abstract int SheetCount { get; }
        public abstract int ActiveSheet { get; set; }
        public abstract string ActiveSheetByName { get; set; }
    }
}
