/*
 * Lists and saves vehicle events through a private DataAccess object, passing id_VeEvento and
 * veENombre as positional arguments; the save also sends the user id. Each method sets the
 * database on loData, sends its statement and returns the DataSet field filled by reference. The
 * two methods therefore share loData and ldsVehiculoEvento.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_VehiculoEvento
/// </summary>
public class clsMELVIFEN_Cat_VehiculoEvento
{
    #region variables
    int lIid_VeEvento;
    int lIID_PersonaUsuario;
    string lSt_veENombre;
    string lSt_DataBase;
    #endregion

    DataAccess loData = new DataAccess();
    System.Data.DataSet ldsVehiculoEvento = new System.Data.DataSet();
    public clsMELVIFEN_Cat_VehiculoEvento()
	{		
	}
    /// <summary>
    /// veENombre must be set, even to an empty string, because it is trimmed without a null check.
    /// Spaces are removed and single quotes doubled, so " Falla " is sent as 'Falla'.
    /// </summary>
    public DataSet CargaVehiculoEvento()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_VehiculoEventoCabConsulta " + id_VeEvento.ToString() +
            ",'" + veENombre.Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsVehiculoEvento);
        return ldsVehiculoEvento;
    }
    /// <summary>
    /// Uses the same arguments as the query plus the trimmed user id. The outcome comes back as a
    /// DataSet rather than a flag.
    /// </summary>
    public DataSet GuardaVehiculoEvento()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_VehiculoEventoCabEdit " + id_VeEvento.ToString() + 
            ",'" + veENombre.Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString().Trim(); 
        loData.GetData(ref ldsVehiculoEvento);
        return ldsVehiculoEvento;
    }

    /// <summary>
    /// Define las propiedades de la conexión
    /// </summary>
    public int id_VeEvento
    {
        get
        {
            return lIid_VeEvento;
        }
        set
        {
            lIid_VeEvento = value;
        }
    }
    public int ID_PersonaUsuario
    {
        get
        {
            return lIID_PersonaUsuario;
        }
        set
        {
            lIID_PersonaUsuario = value;
        }
    }
    public string veENombre
    {
        get
        {
            return lSt_veENombre;
        }
        set
        {
            lSt_veENombre = value;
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
}
