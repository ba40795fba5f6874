/*
 * Loads a value-group list for a combo by running sp_MELVIFEN_ValorGrupo through its own
 * DataAccess object and DataSet field. Tipo and ID_ValorGrupo go as positional arguments and the
 * user id as a named one. The database name is kept in a plain field of this class.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_ValorGrupo
/// </summary>
public class clsMELVIFEN_Cat_ValorGrupo
{
    #region variables
    string lSt_DataBase;
    int lIID_ValorGrupo = 0;
    string lSt_Tipo;
    /// <summary>
    /// Starts at 27 and is sent unchanged unless a caller sets ID_PersonaUsuario.
    /// </summary>
    private int m_ID_PersonaUsuario = 27;


    #endregion

    DataAccess loData = new DataAccess();
    System.Data.DataSet ds = new System.Data.DataSet();

    public clsMELVIFEN_Cat_ValorGrupo()
	{
	}
    /// <summary>
    /// Tipo must be set first, because ToString is called on it. ID_ValorGrupo is sent as a quoted
    /// string, so the default 0 goes out as '0'.
    /// </summary>
    public System.Data.DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_ValorGrupo '" + Tipo.ToString().Trim().Replace("'", "''") + "','" + lIID_ValorGrupo.ToString().Trim() + "',@id_PersonaUsuario=" + ID_PersonaUsuario;
        loData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Define las propiedades de la conexión
    /// </summary>
    public int ID_ValorGrupo
    {
        get
        {
            return lIID_ValorGrupo;
        }
        set
        {
            lIID_ValorGrupo = value;
        }
    }
   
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
    public string Tipo
    {
        get
        {
            return lSt_Tipo;
        }
        set
        {
            lSt_Tipo = value;
        }
    }
    public int ID_PersonaUsuario { get { return m_ID_PersonaUsuario; } set { m_ID_PersonaUsuario = value; } }
}
