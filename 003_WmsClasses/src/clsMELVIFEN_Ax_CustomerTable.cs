/*
 * Queries sp_MELVIFEN_Ax_CustomerTableConsulta through DataAccess in the database named by
 * BaseDeDatos, with an optional @Descripcion filter. The result is filled into dsAx_CustTable and
 * returned.
 */
using System;
using System.Data;

public class clsMELVIFEN_Ax_CustomerTable
{
   DataSet dsAx_CustTable;
    DataAccess loData = new DataAccess();

    public clsMELVIFEN_Ax_CustomerTable() { }

    #region propiedades
    public string BaseDeDatos { get; set; }
    public int ID_PersonaEntidad { get; set; }
    public string Descripcion { get; set; }
    #endregion

    #region Metodos
    public DataSet ConsultaAx_CustomerTableADS()
    {
        loData.DataBase = BaseDeDatos;
        loData.Sentencia = "sp_MELVIFEN_Ax_CustomerTableConsulta " + generaParametrosConsulta();
        loData.GetData(ref dsAx_CustTable);
        return dsAx_CustTable;
    }

    private string generaParametrosConsulta()
    {
        string Parametros = "";
        // Descripcion must not be null, because it is trimmed; a blank value adds no parameter.
        Parametros += (Descripcion.Trim() == "") ? "" : "@Descripcion = '" + Descripcion.ToString().Trim().Replace("'", "''") + "', ";
        // Removes the trailing ", " when a parameter was added, and otherwise returns the empty
        // text unchanged.
        return (Parametros.Trim().Length > 2) ? Parametros.Substring(0, Parametros.Length - 2) : Parametros;
    }
    #endregion
}
