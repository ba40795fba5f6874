/*
 * Queries the account-entity catalog: it builds an EXEC statement into the inherited Sentencia
 * from the current property values and returns the DataSet that GeneraSet produces. Sentencia must
 * be assigned before GeneraSet runs.
 */
using System;
using System.Data;

namespace Wms_Classes
{
    public class clsMELVIFEN_Cat_EntidadCuentaContable : clsFHL_ClaseBase
    {
        public int ID_EntidadCuentaContable { get; set; }
        public int ID_Estatus { get; set; }
        public int ID_PersonaRegistra { get; set; }
        public string Enc_Nombre { get; set; }

        public clsMELVIFEN_Cat_EntidadCuentaContable()
        {
        }
        public DataSet EntidadCuentaContableConsulta()
        {
            // A zero or negative id, and a null or blank name, are sent as SQL NULL so the
            // procedure does not filter on them. A name is wrapped in quotes with each single
            // quote doubled, so a'b is sent as 'a''b'.
            Sentencia =
                "EXEC sp_MELVIFEN_EntidadCuentaContableConsulta " +
                "@ID_EntidadCuentaContable = " + ((ID_EntidadCuentaContable <= 0) ? "NULL" : ID_EntidadCuentaContable.ToString()) + "," +
                "@ID_Estatus = " + ((ID_Estatus <= 0) ? "NULL" : ID_Estatus.ToString()) + "," +
                "@Enc_Nombre = " + ((Enc_Nombre != null && Enc_Nombre.Trim().Length > 0) ? "'" + Enc_Nombre.Replace("'", "''") + "'" : "NULL") + "";
            return GeneraSet();
        }

    }
}
