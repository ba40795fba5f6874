/*
 * Thin subclass of clsFHL_Json_Entrante whose parameterless constructor chains to the
 * database-name constructor with an empty string.
 */
using System.Web.Script.Serialization;

namespace clsXML_Functions
{
    public class clsMELVIFEN_ClaseBase_Wst : clsFHL_Json_Entrante
    {
        public clsMELVIFEN_ClaseBase_Wst() : this("")
        {

        }
        public clsMELVIFEN_ClaseBase_Wst(string _BaseDeDatos) : base(_BaseDeDatos)
        {

        }
    }
}
