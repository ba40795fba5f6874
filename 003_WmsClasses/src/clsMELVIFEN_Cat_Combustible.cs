/*
 * Queries the fuel catalogue through the base class: CombustibleConsulta puts its statement in the
 * inherited Sentencia and returns what GeneraSet returns. An ID of 0 or less and a null or blank
 * description are sent as NULL, so ID 0 and "Diesel" give @ID_Combustible = NULL,@Com_Descripcion
 * = 'Diesel'.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Cat_Combustible: clsFHL_ClaseBase
{
    #region Propiedades
    public int ID_Combustible { get; set; }

    public string Com_Descripcion { get; set; }
    #endregion

   

    #region Métodos
    public DataSet CombustibleConsulta()
    {
        Sentencia = "EXEC sp_MELVIFEN_CombustibleConsulta "
            + "@ID_Combustible = " + ((ID_Combustible <= 0) ? "NULL" : ID_Combustible.ToString())
            + ",@Com_Descripcion = " + (this.Com_Descripcion != null && this.Com_Descripcion.Trim().Length > 0 ? "'" + this.Com_Descripcion.Trim().Replace("'", "''") + "'" : "NULL");
        return GeneraSet();
    }
    #endregion

    #region Constructores
    public clsMELVIFEN_Cat_Combustible()
    {

    }
    #endregion
}
