// Stand-in for CrystalDecisions.Shared (SAP Crystal Reports runtime, not available here):
// the logon, parameter and export types the code uses, as plain holders.
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Only eight formats here; Crystal Reports' enum has others too, such as character-separated
    /// values.
    /// </summary>
    public enum ExportFormatType { NoFormat = 0, CrystalReport = 1, RichText = 2, WordForWindows = 3, Excel = 4, PortableDocFormat = 5, HTML32 = 6, HTML40 = 7 }

    public enum ReportObjectKind { FieldObject = 1, TextObject = 2, LineObject = 3, BoxObject = 4, SubreportObject = 5 }

    public class ConnectionInfo
    {
        public string ServerName { get; set; } = "";
        public string DatabaseName { get; set; } = "";
        public string UserID { get; set; } = "";
        public string Password { get; set; } = "";
    }

    public class TableLogOnInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
    }

    public class ReportInfo { }

    public abstract class ParameterValue { }

    public class ParameterDiscreteValue : ParameterValue
    {
        public object Value { get; set; }
    }

    public class ParameterValues : List<ParameterValue> { }

    public class ParameterField
    {
        public string Name { get; set; } = "";
        public ParameterValues CurrentValues { get; set; } = new ParameterValues();
    }

    public class ParameterFields : List<ParameterField> { }
}
