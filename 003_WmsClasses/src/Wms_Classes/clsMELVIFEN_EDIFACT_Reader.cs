/*
 * Declares an EDIFACT reader class whose only member is an empty constructor.
 */
namespace Wms_Classes
{
    public class clsMELVIFEN_EDIFACT_Reader
    {
        public clsMELVIFEN_EDIFACT_Reader()
        {
        }
    }
}
