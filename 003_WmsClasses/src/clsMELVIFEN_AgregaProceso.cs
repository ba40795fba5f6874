/*
 * Registers a process against an incident by running sp_MELVIFEN_AgregaProcesos through a
 * DataAccess instance and returns the DataSet it yields; the three ID properties and BasedeDatos
 * are set before AgregaProceso is called.
 */
using System;
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_AgregaProceso
/// </summary>
public class clsMELVIFEN_AgregaProceso
{
    private DataSet ds_AgregaProceso;
    private string lSt_DataBase;
    /// <summary>
    /// One DataAccess per instance, so the DataBase set by AgregaProceso stays on it between calls.
    /// </summary>
    DataAccess loData = new DataAccess();
    private int lIn_ID_PersonaUsuario = 0;
    private int lIn_ID_Proceso = 0;
    private string lst_ID_Incidencia = "";
	public clsMELVIFEN_AgregaProceso()
	{
	}

    #region "Metodo"
    /// <summary>
    /// Registers process ID_Proceso against the incident and returns the DataSet that
    /// sp_MELVIFEN_AgregaProcesos produces. BasedeDatos should be set first, because it becomes the
    /// target database.
    /// </summary>
    public DataSet AgregaProceso()
    {
        loData.DataBase = BasedeDatos;
        // Only ID_Incidencia is text, so only it gets single quotes doubled; an incident A'1 goes
        // in as 'A''1'. The int IDs are quoted too, so process 7 becomes '7'.
        loData.Sentencia = "Exec sp_MELVIFEN_AgregaProcesos '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "','" + ID_Proceso.ToString().Trim() + "','" + ID_PersonaUsuario.ToString() + "'";
        // GetData replaces ds_AgregaProceso with a new DataSet on each call, so the earlier result
        // is dropped.
        loData.GetData(ref ds_AgregaProceso);
        return ds_AgregaProceso;
    }
    #endregion

    #region "Propiedades"
    public string ID_Incidencia
    {
        get
        {
            return lst_ID_Incidencia;
        }
        set
        {
            lst_ID_Incidencia = value;
        }
    }
    public int ID_PersonaUsuario
    {
        get
        {
            return lIn_ID_PersonaUsuario;
        }
        set
        {
            lIn_ID_PersonaUsuario = value;
        }
    }
    public int ID_Proceso
    {
        get
        {
            return lIn_ID_Proceso;
        }
        set
        {
            lIn_ID_Proceso = value;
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
    #endregion
}
