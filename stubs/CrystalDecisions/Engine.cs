// Stand-in for CrystalDecisions.CrystalReports.Engine (SAP Crystal Reports runtime, not available here).
// A ReportDocument loads the named .rpt (the file must exist; lines "table: <name>" and "subreport: <name>"
// in it declare its tables and subreports, else it has one table named after the file), records the
// logons, parameters, formulas and record selection it is given, and ExportToDisk writes them to the
// named file (a one-page PDF for PortableDocFormat, plain text otherwise). PrintToPrinter appends the
// same text to "<PrinterName>.printed.txt" in the working folder. Off Windows, a name that names no file is
// looked for as Windows would find it, \ a separator and each part in any case (the code's "<app>\Informes\<account>\x.rpt"
// is the app's informes/<account>/x.rpt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// Only two error IDs exist here, while Crystal Reports' EngineExceptionErrorID has many more.
    /// </summary>
    public enum EngineExceptionErrorID { ArgumentInvalidArgumentException = 1, LoadingReportFailed = 2 }

    public class EngineException : Exception
    {
        public EngineException(string message, EngineExceptionErrorID id) : base(message) { ErrorID = id; }
        public EngineExceptionErrorID ErrorID { get; }
    }

    public class InvalidArgumentException : EngineException
    {
        public InvalidArgumentException(string message, EngineExceptionErrorID id) : base(message, id) { }
    }

    public class LoadSaveReportException : EngineException
    {
        public LoadSaveReportException(string message) : base(message, EngineExceptionErrorID.LoadingReportFailed) { }
    }

    public class Table
    {
        public string Name { get; internal set; }
        public TableLogOnInfo LogOnInfo { get; set; } = new TableLogOnInfo();
        internal string AppliedLogon;

        /// <summary>
        /// Only keeps the server, database and user as text for the description; the password is
        /// dropped and no connection is set up, unlike Crystal Reports, which applies the logon to
        /// the table's data source.
        /// </summary>
        public void ApplyLogOnInfo(TableLogOnInfo info)
        {
            ConnectionInfo c = info.ConnectionInfo;
            AppliedLogon = "server=" + c.ServerName + " database=" + c.DatabaseName + " user=" + c.UserID;
        }
    }

    public class Tables : List<Table> { }

    public class Database
    {
        public Tables Tables { get; } = new Tables();
    }

    public class ReportObject
    {
        public ReportObjectKind Kind { get; protected set; }
    }

    public class SubreportObject : ReportObject
    {
        internal ReportDocument Owner;
        public SubreportObject() { Kind = ReportObjectKind.SubreportObject; }
        public string SubreportName { get; internal set; }
        public ReportDocument OpenSubreport(string name) { return Owner.Subreport(name); }
    }

    public class ReportObjects : List<ReportObject> { }

    public class Section
    {
        public ReportObjects ReportObjects { get; } = new ReportObjects();
    }

    public class Sections : List<Section> { }

    public class ReportDefinition
    {
        public Sections Sections { get; } = new Sections();
    }

    public class FormulaFieldDefinition
    {
        public string Name { get; internal set; }
        public string Text { get; set; } = "";
    }

    public class FormulaFieldDefinitions
    {
        internal readonly List<FormulaFieldDefinition> Items = new List<FormulaFieldDefinition>();
        /// <summary>
        /// An unknown name adds a new empty formula here, while in Crystal Reports the collection
        /// holds only the formulas defined in the loaded report.
        /// </summary>
        public FormulaFieldDefinition this[string name]
        {
            get
            {
                FormulaFieldDefinition f = Items.Find(x => x.Name == name);
                if (f == null) { f = new FormulaFieldDefinition { Name = name }; Items.Add(f); }
                return f;
            }
        }
    }

    public class ParameterFieldDefinition
    {
        public string Name { get; internal set; }
        public ParameterValues CurrentValues { get; private set; } = new ParameterValues();
        public void ApplyCurrentValues(ParameterValues values) { CurrentValues = values; }
    }

    public class ParameterFieldDefinitions
    {
        internal readonly List<ParameterFieldDefinition> Items = new List<ParameterFieldDefinition>();
        public ParameterFieldDefinition this[string name]
        {
            get
            {
                ParameterFieldDefinition p = Items.Find(x => x.Name == name);
                if (p == null) { p = new ParameterFieldDefinition { Name = name }; Items.Add(p); }
                return p;
            }
        }
    }

    public class DataDefinition
    {
        public FormulaFieldDefinitions FormulaFields { get; } = new FormulaFieldDefinitions();
        public ParameterFieldDefinitions ParameterFields { get; } = new ParameterFieldDefinitions();
        public string RecordSelectionFormula { get; set; } = "";
    }

    public class PrintOptions
    {
        public string PrinterName { get; set; } = "";
    }

    public class ReportDocument : IDisposable
    {
        string fileName = "";
        string logon = "";
        readonly List<string> subParameters = new List<string>();
        readonly List<ReportDocument> subreports = new List<ReportDocument>();

        public string Name { get; private set; } = "";
        public Database Database { get; } = new Database();
        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();
        public DataDefinition DataDefinition { get; } = new DataDefinition();
        public PrintOptions PrintOptions { get; } = new PrintOptions();

        /// <summary>
        /// Reads the file as plain text lines, unlike Crystal Reports, which opens the binary .rpt
        /// format; a real .rpt normally ends up here with just the one table named after the file.
        /// </summary>
        public void Load(string filename)
        {
            if (!File.Exists(filename) && Path.DirectorySeparatorChar != '\\') filename = ComoEnWindows(filename);
            if (!File.Exists(filename)) throw new LoadSaveReportException("Load report failed: " + filename);
            fileName = filename;
            Name = Path.GetFileNameWithoutExtension(filename.Replace('\\', '/'));
            Section section = new Section();
            foreach (string line in File.ReadAllLines(filename))
            {
                string l = line.Trim();
                if (l.StartsWith("table:")) Database.Tables.Add(new Table { Name = l.Substring(6).Trim() });
                if (l.StartsWith("subreport:")) section.ReportObjects.Add(new SubreportObject { Owner = this, SubreportName = l.Substring(10).Trim() });
            }
            if (Database.Tables.Count == 0) Database.Tables.Add(new Table { Name = Name });
            ReportDefinition.Sections.Add(section);
        }

        static string ComoEnWindows(string filename)
        {
            string path = filename.StartsWith("/") ? "/" : "";
            foreach (string part in filename.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string next = Path.Combine(path, part), dir = path.Length == 0 ? "." : path;
                if (!File.Exists(next) && !Directory.Exists(next) && Directory.Exists(dir))
                    foreach (string e in Directory.GetFileSystemEntries(dir))
                        if (string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) next = e;
                path = next;
            }
            return path;
        }

        internal ReportDocument Subreport(string name)
        {
            ReportDocument sub = subreports.Find(s => s.Name == name);
            if (sub == null)
            {
                sub = new ReportDocument { Name = name };
                sub.Database.Tables.Add(new Table { Name = name });
                subreports.Add(sub);
            }
            return sub;
        }

        /// <summary>
        /// Empty here, while Crystal Reports checks the report's database against its data source.
        /// </summary>
        public void VerifyDatabase() { }

        /// <summary>
        /// The password is ignored in this stub, unlike Crystal Reports, which uses it to log on.
        /// </summary>
        public void SetDatabaseLogon(string user, string password, string server, string database)
        {
            logon = "server=" + server + " database=" + database + " user=" + user;
        }

        /// <summary>
        /// Only adds a line to the description: unlike Crystal Reports, no subreport's parameter
        /// takes the value, so a subreport from OpenSubreport never sees it.
        /// </summary>
        public void SetParameterValue(string name, object value, string subreportName)
        {
            subParameters.Add("Parameter " + name + " [" + subreportName + "] = " + Texto(value));
        }

        public void SetParameterValue(string name, object value)
        {
            DataDefinition.ParameterFields[name].ApplyCurrentValues(new ParameterValues { new ParameterDiscreteValue { Value = value } });
        }

        string Describe()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Report: " + fileName);
            sb.AppendLine("Logon: " + logon);
            foreach (Table t in Database.Tables) sb.AppendLine("Table " + t.Name + ": " + t.AppliedLogon);
            foreach (ReportDocument s in subreports)
                foreach (Table t in s.Database.Tables) sb.AppendLine("Subreport " + s.Name + " table " + t.Name + ": " + t.AppliedLogon);
            foreach (ParameterFieldDefinition p in DataDefinition.ParameterFields.Items)
                foreach (ParameterValue v in p.CurrentValues)
                    sb.AppendLine("Parameter " + p.Name + " = " + Texto(((ParameterDiscreteValue)v).Value));
            foreach (string s in subParameters) sb.AppendLine(s);
            foreach (FormulaFieldDefinition f in DataDefinition.FormulaFields.Items) sb.AppendLine("Formula " + f.Name + " = " + f.Text);
            sb.AppendLine("Selection: " + DataDefinition.RecordSelectionFormula);
            return sb.ToString();
        }

        static string Texto(object value) { return value == null || value is DBNull ? "(null)" : value.ToString(); }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            if (formatType == ExportFormatType.PortableDocFormat) File.WriteAllBytes(fileName, Pdf(Describe()));
            else File.WriteAllText(fileName, Describe());
        }

        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            for (int i = 0; i < Math.Max(nCopies, 1); i++) File.AppendAllText(PrintOptions.PrinterName + ".printed.txt", Describe());
        }

        // One A4 page of Helvetica text lines.
        static byte[] Pdf(string text)
        {
            StringBuilder content = new StringBuilder("BT /F1 9 Tf 40 800 Td 11 TL\n");
            foreach (string line in text.Split(new[] { Environment.NewLine }, StringSplitOptions.None))
                content.Append("(").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
            content.Append("ET");
            string[] objs = {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + Encoding.GetEncoding(28591).GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream" };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objs.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objs.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objs.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
        }

        /// <summary>
        /// Close and Dispose do nothing here, while in Crystal Reports they release the loaded
        /// report.
        /// </summary>
        public void Close() { }
        public void Dispose() { }
    }
}
