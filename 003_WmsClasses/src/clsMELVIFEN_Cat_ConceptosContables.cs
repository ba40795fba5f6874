/*
 * Saves and reads accounting concepts through the base class members Sentencia, BaseDeDatos and
 * Resultado. Guarda and Consulta send any ID of 0 or less and a blank description as NULL; Guarda
 * returns ExecConResultadoStd's result. CargaCombo chooses the database. With ID_PersonaEntidad 0
 * it uses the session's sBase. Otherwise CargaComboExt first looks up the entity in
 * MELVIFEN_PersonaEntidad, switches BaseDeDatos to its Pem_BaseDatos, then lists all concepts.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Cat_ConceptosContables : clsFHL_ClaseBase
{
    #region Propiedades
    public int ID_PersonaEntidad { get; set; }
    
    public int ID_Concepto { get; set; }

    public int ID_Estatus { get; set; }

    public int ID_CuentaContable { get; set; }

    public string Con_Descripcion { get; set; }

    public int ID_Usuario { get; set; }
    #endregion

    #region Metodos

    public bool Guarda()
    {
        // Arguments are concept, account, user, description and status. A new concept for account
        // 4 by user 7 named Fletes with status 1 gives @ID_Concepto = NULL,@ID_CuentaContable =
        // 4,@ID_Usuario = 7,@Con_Descripcion = 'Fletes',@ID_Estatus = 1.
        Sentencia = "EXEC sp_MELVIFEN_ConceptoContable "
            + "@ID_Concepto = " + ((ID_Concepto <= 0) ? "NULL" : ID_Concepto.ToString())
            + ",@ID_CuentaContable = " + ((ID_CuentaContable <= 0) ? "NULL" : ID_CuentaContable.ToString())
            + ",@ID_Usuario = " + ((ID_Usuario <= 0) ? "NULL" : ID_Usuario.ToString())
            + ",@Con_Descripcion = " + (this.Con_Descripcion != null && this.Con_Descripcion.Trim().Length > 0 ? "'" + this.Con_Descripcion.Trim().Replace("'", "''") + "'" : "NULL")
            + ",@ID_Estatus = " + ((ID_Estatus <= 0) ? "NULL" : ID_Estatus.ToString());

        if (ExecConResultadoStd())
            return true;
        else
            return false;        
    }

    public DataSet Consulta()
    {
        // Same NULL rule as Guarda, but ID_Usuario is not sent and the argument order differs.
        Sentencia = "EXEC sp_MELVIFEN_ConceptosContablesConsulta "
            + "@ID_Concepto = " + ((ID_Concepto <= 0) ? "NULL" : ID_Concepto.ToString())
            + ",@Con_Descripcion = " + (this.Con_Descripcion != null && this.Con_Descripcion.Trim().Length > 0 ? "'" + this.Con_Descripcion.Trim().Replace("'", "''") + "'" : "NULL")
            + ",@ID_Estatus = " + ((ID_Estatus <= 0) ? "NULL" : ID_Estatus.ToString())
            + ",@ID_CuentaContable = " + ((ID_CuentaContable <= 0) ? "NULL" : ID_CuentaContable.ToString());

        return GeneraSet();
    }

    public DataSet CargaComboExt()
    {
        // The return value is ignored. When no row is found BaseDeDatos is "" and the listing
        // below runs with that.
        setBaseDeDatos();

        Sentencia = "EXEC sp_MELVIFEN_ConceptosContablesConsulta ";
        return GeneraSet();
    }

    public DataSet CargaCombo()
    {
        if (this.ID_PersonaEntidad == 0)
        {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            Sentencia = "EXEC sp_MELVIFEN_ConceptosContablesConsulta ";
            return GeneraSet();
        }
        else
        {
            return CargaComboExt();
        }
    }

    private bool setBaseDeDatos()
    {
        DataSet ds = new DataSet();
        // The lookup runs on the session database and needs "sBase" in the current session.
        // Sentencia is overwritten here, so CargaComboExt must set its own statement afterwards.
        this.BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        this.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad;

        GeneraSet();
        // The lookup row is read from the inherited Resultado, not from GeneraSet's return value;
        // only the last table's first row counts.
        if (Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)
        {
            this.BaseDeDatos = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            return true;
        }
        else
        {
            this.BaseDeDatos = "";
            return false;
        }

    }
    #endregion

    #region Constructores
    public clsMELVIFEN_Cat_ConceptosContables()
    { }
    #endregion
}
