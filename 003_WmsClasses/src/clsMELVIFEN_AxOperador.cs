/*
 * Reads, saves and creates supplier records for operators, in the FH_DISTRIBUCION database and in
 * Ax. CargaDatos and guardaProcOperador both build an EXEC text from ID_AxProveedor and
 * AxPrv_Nombre and run it through the inherited GeneraSet. actualizaProveedoresOperadores feeds
 * each row of a supplied DataSet through those two properties into guardaProcOperador.
 * InsertarProveedor passes a pipe-separated record to clsMELVIFEN_AxDataAccess with a fixed list
 * of VendTable field names.
 */
using System;
using Wms_Classes;
using System.Data;
using System.Data.SqlClient;

public class clsMELVIFEN_AxOperador : clsFHL_ClaseBase
{
    public clsMELVIFEN_AxOperador()
    {
    }

    #region Propiedades

    public string ID_AxProveedor { get; set; }

    public string AxPrv_Nombre { get; set; }

    #endregion

    #region Metodos

    public DataSet CargaDatos()
    {
        BaseDeDatos = "FH_DISTRIBUCION";

        Sentencia = "EXEC sp_MELVIFEN_Ax_Operador_Proveedor_Consulta  ";

        // Each non-blank value is trimmed and its single quotes are doubled so it stays inside the
        // SQL literal, then it is appended with a trailing ", ".
        Sentencia += ID_AxProveedor != null && ID_AxProveedor.Trim().Length > 0 ? "@ID_AxProveedor = '" + ID_AxProveedor.Trim().Replace("'", "''") + "', " : "";
        Sentencia += AxPrv_Nombre != null && AxPrv_Nombre.Trim().Length > 0 ? "@AxPrv_Nombre = '" + AxPrv_Nombre.Trim().Replace("'", "''") + "', " : "";

        // Cuts the last two characters, which is the trailing ", " of the final parameter; with no
        // parameters it removes the two spaces after the procedure name instead.
        Sentencia = Sentencia.Substring(0, Sentencia.Length - 2);
        return GeneraSet();
    }

    public void actualizaProveedoresOperadores(DataSet dsProvOperadores)
    {
        if (dsProvOperadores != null && dsProvOperadores.Tables.Count > 0 && dsProvOperadores.Tables[dsProvOperadores.Tables.Count - 1].Rows.Count > 0)
        {
            // Only the last table of the set is read; after the loop the two properties keep the
            // values of the final row.
            foreach (DataRow row in dsProvOperadores.Tables[dsProvOperadores.Tables.Count - 1].Rows)
            {
                ID_AxProveedor = row["AccountNum"].ToString();
                AxPrv_Nombre = row["Name"].ToString();
                guardaProcOperador();
            }
        }
    }

    public DataSet guardaProcOperador()
    {
        BaseDeDatos = "FH_DISTRIBUCION";

        Sentencia = "EXEC sp_MELVIFEN_Ax_Operador_Proveedor  ";

        Sentencia += ID_AxProveedor != null && ID_AxProveedor.Trim().Length > 0 ? "@ID_AxProveedor = '" + ID_AxProveedor.Trim().Replace("'", "''") + "', " : "";
        Sentencia += AxPrv_Nombre != null && AxPrv_Nombre.Trim().Length > 0 ? "@AxPrv_Nombre = '" + AxPrv_Nombre.Trim().Replace("'", "''") + "', " : "";

        Sentencia = Sentencia.Substring(0, Sentencia.Length - 2);
        return GeneraSet();
    }

    /// <summary>
    /// datos must list its values in the same order as the 21 field names, so index i of each split
    /// array pairs up; a value containing '|' shifts every later field.
    /// </summary>
    public string InsertarProveedor(string datos)
    {
        clsMELVIFEN_AxDataAccess daoAxBtn = new clsMELVIFEN_AxDataAccess();
        string Result = daoAxBtn.InsertarProveedor(
            "AXNET_DAO",
            "InsertarProveedor",
            "VendTable",
            "Name|Address|Phone|TeleFax|VendGroup|Currency|VATNum|Country|PaymMode|ZipCode|State|County|URL|Email|CellularPhone|PhoneLocal|TaxGroup|NameAlias|LanguageId|City|Street".Split('|'),
            datos.Split('|')
        );
        return Result;
    }
    #endregion
}
