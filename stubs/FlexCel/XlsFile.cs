// Stand-in for FlexCel.XlsAdapter.XlsFile (FlexCel by TMS, not available here): opens, reads,
// writes and saves .xls/.xlsx workbooks through NPOI. Rows, columns and sheets are 1-based;
// GetCellValue gives null for an empty cell, a double for a number, a string, a bool.
// Off Windows, a file name with backslashes that names no file is tried with / for \, as
// FlexCel on Windows would read the code's "...\informes\<account>\x.xls" paths.
using System;
using System.IO;
using FlexCel.Core;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace FlexCel.XlsAdapter
{
    public class XlsFile : ExcelFile
    {
        readonly bool allowOverwritingFiles;
        int activeSheet = 1;
        internal IWorkbook Workbook;

        public XlsFile(bool aAllowOverwritingFiles)
        {
            allowOverwritingFiles = aAllowOverwritingFiles;
            Workbook = new HSSFWorkbook();
            Workbook.CreateSheet("Sheet1");
        }

        public XlsFile(string fileName) : this(false)
        {
            Open(fileName);
        }

        public override void Open(string fileName)
        {
            if (!File.Exists(fileName) && Path.DirectorySeparatorChar != '\\')
                fileName = fileName.Replace('\\', '/');
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                Open(fs);
        }

        public override void Open(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            ms.Position = 0;
            Workbook = WorkbookFactory.Create(ms);
            activeSheet = Workbook.ActiveSheetIndex + 1;
        }

        public override void Save(string fileName)
        {
            if (File.Exists(fileName) && !allowOverwritingFiles)
                throw new IOException("File \"" + fileName + "\" already exists.");
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                Save(fs);
        }

        public override void Save(Stream stream)
        {
            for (int i = 0; i < Workbook.NumberOfSheets; i++)
                Workbook.GetSheetAt(i).IsSelected = i == activeSheet - 1;
            Workbook.SetActiveSheet(activeSheet - 1);
            // Writes in the format the workbook was opened or created in (.xls for a new XlsFile),
            // whatever the file name's extension, whereas FlexCel's Save picks the format from the
            // extension.
            Workbook.Write(stream, true);
        }

        internal ISheet Sheet { get { return Workbook.GetSheetAt(activeSheet - 1); } }

        ICell Cell(int row, int col)
        {
            IRow r = Sheet.GetRow(row - 1);
            return r == null ? null : r.GetCell(col - 1);
        }

        public override object GetCellValue(int row, int col)
        {
            ICell c = Cell(row, col);
            if (c == null) return null;
            // A formula cell yields its cached result, and an error cell its error text such as
            // #DIV/0!, whereas FlexCel's GetCellValue returns a TFormula object for a formula and
            // an error enum value for an error cell.
            CellType t = c.CellType == CellType.Formula ? c.CachedFormulaResultType : c.CellType;
            switch (t)
            {
                case CellType.Numeric: return c.NumericCellValue;
                case CellType.String: return c.StringCellValue;
                case CellType.Boolean: return c.BooleanCellValue;
                case CellType.Error: return FormulaError.ForInt(c.ErrorCellValue).String;
                default: return null;
            }
        }

        // The cell as it shows (number formats applied), for the PDF export.
        internal string GetCellText(int row, int col)
        {
            ICell c = Cell(row, col);
            return c == null ? "" : new DataFormatter().FormatCellValue(c, Workbook.GetCreationHelper().CreateFormulaEvaluator());
        }

        public override void SetCellValue(int row, int col, object value)
        {
            IRow r = Sheet.GetRow(row - 1) ?? Sheet.CreateRow(row - 1);
            ICell c = r.GetCell(col - 1) ?? r.CreateCell(col - 1);
            SetValue(c, value);
        }

        public override void SetCellValue(int row, int col, object value, int XF)
        {
            SetCellValue(row, col, value);
            Cell(row, col).CellStyle = Workbook.GetCellStyleAt(XF);
        }

        public override int GetCellFormat(int row, int col)
        {
            ICell c = Cell(row, col);
            if (c != null) return c.CellStyle.Index;
            // An empty cell gets a fixed index here, with no look at the row's or column's format,
            // whereas FlexCel falls back to the row or column format for an empty cell.
            return Workbook is HSSFWorkbook ? 15 : 0;
        }

        internal static void SetValue(ICell c, object value)
        {
            if (value == null || value is DBNull) c.SetBlank();
            else if (value is string) c.SetCellValue((string)value);
            else if (value is bool) c.SetCellValue((bool)value);
            else if (value is DateTime)
            {
                c.SetCellValue((DateTime)value);
                if (!DateUtil.IsCellDateFormatted(c)) c.CellStyle = DateStyle(c);
            }
            else if (value is IConvertible && !(value is char) && !(value is Enum))
            {
                double d;
                if (double.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d))
                    c.SetCellValue(d);
                else c.SetCellValue(value.ToString());
            }
            else c.SetCellValue(value.ToString());
        }

        static ICellStyle DateStyle(ICell c)
        {
            IWorkbook wb = c.Sheet.Workbook;
            ICellStyle s = wb.CreateCellStyle();
            s.CloneStyleFrom(c.CellStyle);
            s.DataFormat = wb.CreateDataFormat().GetFormat("dd/mm/yyyy");
            return s;
        }

        public override int RowCount
        {
            get { return Sheet.PhysicalNumberOfRows == 0 ? 0 : Sheet.LastRowNum + 1; }
        }

        public override int ColCount
        {
            get
            {
                int max = 0;
                foreach (IRow r in Sheet)
                    if (r.LastCellNum > max) max = r.LastCellNum;
                return max;
            }
        }

        public override int SheetCount { get { return Workbook.NumberOfSheets; } }

        public override int ActiveSheet
        {
            get { return activeSheet; }
            set
            {
                if (value < 1 || value > Workbook.NumberOfSheets)
                    throw new ArgumentOutOfRangeException("ActiveSheet");
                activeSheet = value;
            }
        }

        public override string ActiveSheetByName
        {
            get { return Sheet.SheetName; }
            set
            {
                int i = Workbook.GetSheetIndex(value);
                if (i < 0) throw new ArgumentException("Sheet \"" + value + "\" not found.");
                activeSheet = i + 1;
            }
        }
    }
}
