/*
 * Loads zone lists through the sp_MELVIFEN_Zona procedure, with each method passing 0, 1 or 2 as
 * the first argument. CargaZonaLocalForaneo chooses between the BasedeDatos connection and an
 * external one. For a nonzero ID_PersonaEntidad, it looks up that entity's server and database in
 * the session's database, builds a connection string and runs the query through generaResultado.
 */
using System;
using System.Data;
using System.Web;


public class clsMELVIFEN_Zona
{
    private string lSt_DataBase;
    /// <summary>
    /// Shared by every method. setConnectionData points it at the session database, but the other
    /// loaders set DataBase again before each query, so that choice does not carry over between
    /// calls.
    /// </summary>
    private DataAccess loData = new DataAccess();
    private int lITipo = 0;
    private DataSet ldsZona = new DataSet();

    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }
    private string StringConnection { get; set; }

    public int ID_CodigoPostal
    {
        get { return lITipo; }
        set { lITipo = value; }
    }

    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }

    public int ID_PersonaEntidad { get; set; }
    public int ID_PersonaUsuario { get; set; }

    public clsMELVIFEN_Zona()
    {
    }

    public DataSet CargaZona()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_MELVIFEN_Zona 0";
        loData.GetData(ref ldsZona);
        return ldsZona;
    }

    public DataSet CargaZonaLocalForaneoExt()
    {
        setConnectionData();

        // If the entity lookup found no row, Pem_Servidor is empty, neither match succeeds and an
        // empty DataSet comes back.
        if (Pem_Servidor.Contains(".4.4"))
        {
            return generaResultado("execute sp_MELVIFEN_Zona 1");
        }
        else if (Pem_Servidor.Contains(".4.5")) //SE HACE ESTO YA QUE SE TIENE UN ERROR CON EL SERVIDOR 5 Y CON SU BASE
        {
            Pem_BaseDatos = "MELVIFEN";
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("execute sp_MELVIFEN_Zona 1");
        }
        else
        {
            return new DataSet();
        }
    }

    public DataSet CargaZonaLocalForaneo()
    {
        if (ID_PersonaEntidad == 0){
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "execute sp_MELVIFEN_Zona 1, @id_PersonaUsuario=" + ID_PersonaUsuario;
            loData.GetData(ref ldsZona);
            return ldsZona;
        }
        else{
            return CargaZonaLocalForaneoExt();
        }
    }
    
    public DataSet CargaZonaLocalForaneoAmbas()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_MELVIFEN_Zona 2";
        loData.GetData(ref ldsZona);
        return ldsZona;
    }
    
    

    /// <summary>
    /// Reads only the first row of the last table in the result. Its caller ignores the return
    /// value and instead relies on Pem_Servidor being reset to empty on failure. Requires a current
    /// HTTP request with an sBase session value.
    /// </summary>
    private Boolean setConnectionData()
    {
        DataSet ltsTablas = new DataSet();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad;
        loData.GetData(ref ltsTablas);

        if (ltsTablas.Tables.Count > 0 && ltsTablas.Tables[ltsTablas.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = ltsTablas.Tables[ltsTablas.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = ltsTablas.Tables[ltsTablas.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();

            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);

            return true;
        }
        else
        {
            Pem_BaseDatos = "";
            Pem_Servidor = "";
            return false;
        }        
    }

    /// <summary>
    /// A failure while opening the connection reaches the caller, while a failing query yields an
    /// empty DataSet. Once opened, the connection is closed in either case.
    /// </summary>
    public DataSet generaResultado(String sqlQry)
    {
        System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(StringConnection);

        conn.Open();

        loData.Sentencia = sqlQry;

        System.Data.DataSet result;
        try
        {
            result = loData.GetData(conn);
        }
        catch (Exception)
        {
            result = new System.Data.DataSet();
        }
        finally
        {
            conn.Close();
        }

        return result;
    }
}
