/*
 * Loads currency catalog DataSets through stored procedures for combo lists. Callers set
 * BasedeDatos, ID_PersonaUsuario and ID_PersonaEntidad first. CargaComboMonedasFacturacion queries
 * BasedeDatos through the shared DataAccess when ID_PersonaEntidad is 0. Otherwise it looks up the
 * entity's server and database, builds a connection string, and runs the procedure on its own
 * SqlConnection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;



public class clsMELVIFEN_Cat_Moneda
{

    #region Enumerado
    private int lI_ID_Moneda;
    public int ID_Moneda
    {
        get
        {
            return lI_ID_Moneda;
        }
        set
        {
            lI_ID_Moneda = value;
        }
    }

    private int li_ID_PersonaUsuario;
    public int ID_PersonaUsuario
    {
        get
        {
            return li_ID_PersonaUsuario;
        }
        set
        {
            li_ID_PersonaUsuario = value;
        }
    }

    private string lSt_Mon_Descripcion;
    public string Mon_Descripcion
    {
        get
        {
            return lSt_Mon_Descripcion;
        }
        set
        {
            lSt_Mon_Descripcion = value;
        }
    }

    private string lSt_Mon_Clave;
    public string Mon_Clave
    {
        get
        {
            return lSt_Mon_Clave;
        }
        set
        {
            lSt_Mon_Clave = value;
        }
    }
    private string lSt_DataBase;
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
    public int ID_PersonaEntidad { get; set; }

    #endregion
    #region "variables"
    /// <summary>
    /// Shared by every method, each of which sets Sentencia again before calling GetData.
    /// </summary>
    private DataAccess loData = new DataAccess();
    /// <summary>
    /// CargaCombo and CargaComboMonedasFacturacion both fill and return this same DataSet instance,
    /// so callers of one instance get the same object.
    /// </summary>
    private DataSet ldsMoneda = new DataSet();
    #endregion

    #region "Metodos y Funciones"
    #region "Funciones Publicas"
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatModena @ParaCombo=1,@id_Moneda=-88888,@Descripcion='',@ID_PersonaUsuario=" + ID_PersonaUsuario.ToString();
        loData.GetData(ref ldsMoneda);
        return ldsMoneda;
    }

    #region "FUNCIONES PRIVADAS"
    /// <summary>
    /// The return value of setConnectionData is ignored. When no entity row is found, Pem_Servidor
    /// is "", neither Contains check matches, and an empty DataSet is returned.
    /// </summary>
    private DataSet CargaComboMonedasFacturacionExt()
    {
        setConnectionData();
      
        if (Pem_Servidor.Contains(".4.4"))
        {
            return generaResultado("Exec sp_MELVIFEN_ConsultaCatModenaFacturacion ");
        }
        else if (Pem_Servidor.Contains(".4.5"))
        {
            // For a ".4.5" server, the looked-up database name is replaced and the connection
            // string rebuilt. For ".4.4", the looked-up database is kept.
            Pem_BaseDatos = "MELVIFEN";
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("Exec sp_MELVIFEN_ConsultaCatModenaFacturacion ");
        }
        else
            return new DataSet(); 
    }
    #endregion
    public DataSet CargaComboMonedasFacturacion()
    {
        if (ID_PersonaEntidad == 0)
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatModenaFacturacion ";
            loData.GetData(ref ldsMoneda);
            return ldsMoneda;
        }
        else
        {
            return CargaComboMonedasFacturacionExt();
        }
    }

#endregion
    #endregion
    #region " Conexion Externa "
    /// <summary>
    /// Queries the database named in the session's "sBase" entry, so an HTTP session must exist.
    /// Values come from the first row of the last returned table. Returns true and sets
    /// StringConnection only when that row exists.
    /// </summary>
    private bool setConnectionData()
    {
        DataSet dsInfo = new DataSet();

        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();
        loData.GetData(ref dsInfo);

        if (dsInfo.Tables.Count > 0 && dsInfo.Tables[dsInfo.Tables.Count -1].Rows.Count > 0)
        {
            Pem_BaseDatos = dsInfo.Tables[dsInfo.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = dsInfo.Tables[dsInfo.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return true;
        } else
        {
            Pem_BaseDatos = "";
            Pem_Servidor = "";
            return false;
        }
    }

    /// <summary>
    /// StringConnection must already be set by setConnectionData. Any exception from GetData yields
    /// an empty DataSet, and the connection is closed either way.
    /// </summary>
    public DataSet generaResultado(String sqlQry)
    {
        System.Data.IDbConnection connection = new SqlConnection(StringConnection);
        connection.Open();
        loData.Sentencia = sqlQry;

        DataSet ds;
        try
        {
            ds = loData.GetData(connection);
            
        }
        catch (Exception)
        {
            ds = new DataSet();
        }
        finally
        {
            connection.Close();
        }
        return ds;
    }
    #endregion
    /// <summary>
    /// These three values are written by setConnectionData and read by
    /// CargaComboMonedasFacturacionExt and generaResultado.
    /// </summary>
    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }
    private string StringConnection { get; set; }
}
