/*
 * Looks up doors through sp_MELVIFEN_Puerta_Consulta using clsFHL_ClaseBase members. When
 * ID_PersonaEntidad is positive, it first switches to that person entity's database.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_Puerta : clsFHL_ClaseBase
{
    public clsMELVIFEN_Cat_Puerta()
    {
    }

    public DataSet Consulta()
    {
        if (ID_PersonaEntidad > 0)
        {
            this.setBaseDeDatos();
        }
        // Values at 0 or below and a blank description become NULL. Example: ID_Puerta 0,
        // ID_Estatus 1 and description " " give @ID_Puerta = NULL,@ID_Estatus = 1,@Pue_Descripcion
        // = NULL.
        this.Sentencia = "EXEC sp_MELVIFEN_Puerta_Consulta " +
                        "@ID_Puerta = " + (ID_Puerta <= 0 ? "NULL" : ID_Puerta.ToString()) +
                        ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
                        ",@Pue_Descripcion = " + (Pue_Descripcion == null || Pue_Descripcion.Trim().Length == 0 ? "NULL" : "'" + Pue_Descripcion.Trim().Replace("'", "''") + "'");


        return GeneraSet();
    }

    #region "Métodos Privados"
    /// <summary>
    /// Reads Pem_BaseDatos from the session database through Resultado and makes it BaseDeDatos.
    /// With no row, BaseDeDatos becomes "" and the result is false, which Consulta does not check.
    /// </summary>
    private bool setBaseDeDatos()
    {
        DataSet lds = new DataSet();
        this.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        this.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString();
        this.GeneraSet();
        if (this.Resultado.Tables.Count > 0 && this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows.Count > 0)
        {
            this.BaseDeDatos = this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            return true;
        }
        else
        {
            this.BaseDeDatos = "";
            return false;
        }
    }
    #endregion
    public int ID_Puerta { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public int ID_Estatus { get; set; }
    public string Pue_Descripcion { get; set; }
}
