/*
 * Runs a stored-procedure query with no parameters through the inherited Sentencia and GeneraSet,
 * and returns its DataSet.
 */
using System.Data;

namespace Wms_Classes
{
    public class clsMELVIFEN_Cat_ProductoNegocio : clsFHL_ClaseBase
    {
        public DataSet Consulta()
        {

            Sentencia = "EXEC sp_MELVIFEN_ProductoNegocio_Consulta ";
            return GeneraSet();
        }
    }
}
