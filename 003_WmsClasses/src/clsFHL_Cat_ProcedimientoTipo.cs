/*
 * Loads lists of procedure types by running one of two stored procedures that take the same four
 * positional arguments: Tipo, ID_ProcedimientoTipo, the quoted description and ID_PersonaUsuario.
 * Both methods take the database from BasedeDatos, pass the one DataSet the instance holds to
 * GetData and return it.
 */
using System;
using System.Data;

public class clsFHL_Cat_ProcedimientoTipo
{
    private int lI_ID_ProcedimientoTipo;
    private int lI_Tipo;
    private int lI_ID_PersonaUsuario;
    /// <summary>
    /// Starts as null. Both load methods call ToString and Trim on it, so it must be set, even to
    /// an empty string, before either call.
    /// </summary>
    private string lSt_Ppr_Descripcion;

    #region "Base de datos"
    private string lSt_DataBase;
    #endregion

    DataAccess loData = new DataAccess();
    DataSet ldsCatGiro = new DataSet();

    public clsFHL_Cat_ProcedimientoTipo()
    {
    }


    public DataSet CargaComboProTipo()
    {
        loData.DataBase = BasedeDatos;
        // Single quotes in the description are doubled so the quoted literal stays intact; for
        // example, Tipo 1, id 0, "Dock's" and user 4 give "... 1,0,'Dock''s',4".
        loData.Sentencia = "sp_FHL_ConsultaCatProcedimeintoTipo " + Tipo.ToString().Trim() + "," + ID_ProcedimientoTipo.ToString().Trim() + ",'" + Ppr_Descripcion.ToString().Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString();
        loData.GetData(ref ldsCatGiro);
        return ldsCatGiro;
    }

    public DataSet CargaComboProTipoGlobal()
    {
        loData.DataBase = BasedeDatos;
        // Uses the same argument list as CargaComboProTipo; only the procedure name differs.
        loData.Sentencia = "sp_FHL_ConsultaCatProcedimeintoTipoGlobal " + Tipo.ToString().Trim() + "," + ID_ProcedimientoTipo.ToString().Trim() + ",'" + Ppr_Descripcion.ToString().Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString();
        loData.GetData(ref ldsCatGiro);
        return ldsCatGiro;
    }

    public int ID_ProcedimientoTipo
    {
        get
        {
            return lI_ID_ProcedimientoTipo;
        }
        set
        {
            lI_ID_ProcedimientoTipo = value;
        }
    }

    public int Tipo
    {
        get
        {
            return lI_Tipo;
        }
        set
        {
            lI_Tipo = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return lI_ID_PersonaUsuario;
        }
        set
        {
            lI_ID_PersonaUsuario = value;
        }
    }

    public string Ppr_Descripcion
    {
        get
        {
            return lSt_Ppr_Descripcion;
        }
        set
        {
            lSt_Ppr_Descripcion = value;
        }
    }

    #region "Propiedades 'Base de datos'"
    public string BasedeDatos
    {
        get
        {
            return lSt_DataBase;
        }
        set
        {
            lSt_DataBase = value;
        }
    }
    #endregion
}
