/*
 * Describes an EDIFACT segment by its name, its ordered list of data elements, whether it is
 * mandatory and its maximum number of occurrences.
 */
using System.Collections.Generic;

namespace Wms_Classes
{
    public class clsMELVIFEN_EDIFACT_Segment
    {
        public string Name { get; set; }
        public List<clsMELVIFEN_EDIFACT_DataType> Data { get; set; }
        public bool esObligatorio { get; set; }
        public int maxOcur { get; set; }
        public clsMELVIFEN_EDIFACT_Segment()
        {
        }
    }
}
