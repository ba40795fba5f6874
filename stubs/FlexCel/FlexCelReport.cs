// Stand-in for FlexCel.Report.FlexCelReport (FlexCel by TMS, not available here): fills a template
// workbook. A cell's <#name> tag takes the value given with SetValue; a named range __table__
// (whole rows) is a band repeated once per row of the DataTable added as "table", and inside it
// <#table.column> takes that row's column. A cell holding only one tag keeps the value's type.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace FlexCel.Report
{
    public class FlexCelReport : IDisposable
    {
        static readonly Regex Tag = new Regex("<#([^<>]+)>");
        static readonly Regex Band = new Regex("^__(.+)__$");
        readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, DataTable> tables = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);

        public FlexCelReport() { }

        /// <summary>
        /// aAllowOverwritingFiles is ignored in this stub, which has no Run overload that writes to
        /// a file name; in FlexCel the flag decides whether such a run may overwrite an existing
        /// file.
        /// </summary>
        public FlexCelReport(bool aAllowOverwritingFiles) { }

        public void SetValue(string name, object value) { values[name] = value; }

        public void AddTable(string tableName, DataTable table) { tables[tableName] = table; }

        public void ClearConnections() { tables.Clear(); }

        public void Dispose() { }

        public void Run(Stream templateStream, Stream outStream)
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(templateStream);
            Run(xls);
            xls.Save(outStream);
        }

        public void Run(ExcelFile workbook)
        {
            // The cast means only this stub's XlsFile can be filled, and any other ExcelFile
            // throws InvalidCastException, whereas FlexCel's Run accepts any ExcelFile.
            IWorkbook wb = ((XlsFile)workbook).Workbook;
            List<Tuple<ISheet, int, int, string>> bands = new List<Tuple<ISheet, int, int, string>>();
            for (int i = 0; i < wb.NumberOfNames; i++)
            {
                IName name = wb.GetNameAt(i);
                Match m = Band.Match(name.NameName);
                if (!m.Success) continue;
                if (!tables.ContainsKey(m.Groups[1].Value))
                    throw new ArgumentException("Table \"" + m.Groups[1].Value + "\" was not added to the report.");
                string refers = name.RefersToFormula;
                int bang = refers.LastIndexOf('!');
                ISheet sheet = bang < 0 ? wb.GetSheetAt(Math.Max(name.SheetIndex, 0))
                    : wb.GetSheet(refers.Substring(0, bang).Trim('\''));
                MatchCollection rows = Regex.Matches(refers.Substring(bang + 1), @"\$?[A-Za-z]*\$?(\d+)");
                bands.Add(Tuple.Create(sheet, int.Parse(rows[0].Groups[1].Value) - 1,
                    int.Parse(rows[rows.Count - 1].Groups[1].Value) - 1, m.Groups[1].Value));
            }
            // Lowest bands first, so inserting rows leaves the bands above in place.
            foreach (var b in bands.OrderByDescending(b => b.Item2))
                FillBand(b.Item1, b.Item2, b.Item3, b.Item4);

            for (int s = 0; s < wb.NumberOfSheets; s++)
            {
                foreach (IRow row in wb.GetSheetAt(s))
                    foreach (ICell cell in row)
                        FillCell(cell, null, null);
                string sheetName = wb.GetSheetName(s);
                if (sheetName.Contains("<#"))
                    wb.SetSheetName(s, Tag.Replace(sheetName, t => Convert.ToString(Lookup(t.Groups[1].Value, null, null))));
            }
        }

        void FillBand(ISheet sheet, int first, int last, string band)
        {
            DataTable table = tables[band];
            int height = last - first + 1, n = table.Rows.Count;
            if (n == 0)
            {
                for (int r = first; r <= last; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row != null) sheet.RemoveRow(row);
                }
                if (last < sheet.LastRowNum) sheet.ShiftRows(last + 1, sheet.LastRowNum, -height, true, false);
                return;
            }
            if (n > 1 && last < sheet.LastRowNum)
                sheet.ShiftRows(last + 1, sheet.LastRowNum, (n - 1) * height, true, false);
            List<CellRangeAddress> merged = new List<CellRangeAddress>();
            for (int i = 0; i < sheet.NumMergedRegions; i++)
            {
                CellRangeAddress a = sheet.GetMergedRegion(i);
                if (a.FirstRow >= first && a.LastRow <= last) merged.Add(a);
            }
            for (int k = 1; k < n; k++)
            {
                for (int r = first; r <= last; r++)
                    CopyRow(sheet, r, r + k * height);
                foreach (CellRangeAddress a in merged)
                    sheet.AddMergedRegion(new CellRangeAddress(a.FirstRow + k * height, a.LastRow + k * height, a.FirstColumn, a.LastColumn));
            }
            for (int k = 0; k < n; k++)
                for (int r = first; r <= last; r++)
                {
                    IRow row = sheet.GetRow(r + k * height);
                    if (row == null) continue;
                    foreach (ICell cell in row)
                        FillCell(cell, band, table.Rows[k]);
                }
        }

        static void CopyRow(ISheet sheet, int from, int to)
        {
            IRow src = sheet.GetRow(from);
            if (src == null) return;
            IRow dst = sheet.GetRow(to) ?? sheet.CreateRow(to);
            dst.Height = src.Height;
            foreach (ICell c in src)
            {
                ICell d = dst.CreateCell(c.ColumnIndex);
                d.CellStyle = c.CellStyle;
                switch (c.CellType)
                {
                    case CellType.String: d.SetCellValue(c.StringCellValue); break;
                    case CellType.Numeric: d.SetCellValue(c.NumericCellValue); break;
                    case CellType.Boolean: d.SetCellValue(c.BooleanCellValue); break;
                    case CellType.Formula: d.SetCellFormula(c.CellFormula); break;
                }
            }
        }

        void FillCell(ICell cell, string band, DataRow row)
        {
            if (cell.CellType != CellType.String) return;
            string text = cell.StringCellValue;
            if (text == null || !text.Contains("<#")) return;
            Match whole = Tag.Match(text);
            if (whole.Success && whole.Length == text.Length)
                XlsFile.SetValue(cell, Lookup(whole.Groups[1].Value, band, row));
            else
                cell.SetCellValue(Tag.Replace(text, t => Convert.ToString(Lookup(t.Groups[1].Value, band, row))));
        }

        // A tag's value: table.column from the band's row (or the table's first row outside its
        // band), else a SetValue name; unknown names give nothing.
        object Lookup(string tag, string band, DataRow row)
        {
            string name = tag.Split(';')[0].Trim();
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                string t = name.Substring(0, dot), col = name.Substring(dot + 1);
                DataTable dt;
                if (band != null && string.Equals(band, t, StringComparison.OrdinalIgnoreCase))
                    return row.Table.Columns.Contains(col) ? row[col] : null;
                if (tables.TryGetValue(t, out dt) && dt.Rows.Count > 0 && dt.Columns.Contains(col))
                    return dt.Rows[0][col];
                return null;
            }
            object v;
            return values.TryGetValue(name, out v) ? v : null;
        }
    }
}
