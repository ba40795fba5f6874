/*
 * Describes one EDIFACT data element: its character class, its length, whether that length is
 * fixed, its value and whether the element is mandatory. The class only holds data.
 */
namespace Wms_Classes
{
    public class clsMELVIFEN_EDIFACT_DataType
    {
        public EDIFACT_DataType DataType { get; set; }
        public int Length { get; set; }
        public bool isFixedLength { get; set; }
        public string Value { get; set; }
        public bool esObligatorio { get; set; }
        public enum EDIFACT_DataType
        {
            Alphabetic = 0,
            Numeric = 1,
            AlphaNumeric = 2
        }
        public clsMELVIFEN_EDIFACT_DataType()
        {
        }
        
    }
}
