/*
 * Queries state data through sp_MELVIFEN_ConsultaCatEstado and
 * sp_MELVIFEN_EstadoContenidoEnTabulador, on one of two targets. When ID_PersonaEntidad is 0, the
 * call runs against BasedeDatos through the shared data access object and fills the shared
 * dsEstado. Otherwise setConnectionData first reads Pem_BaseDatos and Pem_Servidor for that entity
 * from the session's "sBase" database and builds StringConnection. generaResultado then runs the
 * statement over a new SqlConnection. BasedeDatos and ConsultaOnTransit go through the inherited
 * clsFHL_ClaseBase members, so this class needs an HTTP session when the entity path is used.
 */
using System;
using System.Data;
using System.Web;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Estado
/// </summary>
public class clsMELVIFEN_Cat_Estado: clsFHL_ClaseBase
{
    private int lI_ID_Estado;
    /// <summary>
    /// ID_Pais has no default, so it must be set before any query. Each statement calls ToString()
    /// on it, which throws on null.
    /// </summary>
    private string lSt_ID_Pais;
    /// <summary>
    /// The description and city default to empty strings, so their ToString().Trim() calls work
    /// even when unset.
    /// </summary>
    private string lSt_Ciu_Descripcion = "";
    private string lSt_Ciu_Ciudad = "";
    private int lI_TipoBusqueda;
    private int lI_ID_PersonaUsuario;
    private DataAccess loData = new DataAccess();
    /// <summary>
    /// The local-path methods fill this DataSet and return the same instance.
    /// </summary>
    private DataSet dsEstado = new DataSet();

	public clsMELVIFEN_Cat_Estado()
	{
	    
    }
    
    public DataSet CargaEstado()
    {
        loData.DataBase = BasedeDatos;
        // The procedure takes positional arguments in this order: state, country, description,
        // city, search type, user. For example, ID_Estado 5, ID_Pais "MX", empty texts,
        // TipoBusqueda 1 and user 7 give sp_MELVIFEN_ConsultaCatEstado 5,'MX','','',1,7.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEstado " +
            ID_Estado.ToString().Trim() +
            ",'" +
            ID_Pais.ToString().Trim().Replace("'", "''") +
            "','" +
            Ciu_Descripcion.ToString().Trim().Replace("'", "''");
        loData.Sentencia += "','" +
            Ciu_Ciudad.ToString().Trim().Replace("'", "''") +
            "'," +
            TipoBusqueda.ToString().Trim() +
            "," +
            ID_PersonaUsuario.ToString().Trim();
        loData.GetData(ref dsEstado);
        return dsEstado;
    }

    public DataSet CargaComboEstados()
    {
        loData.DataBase = BasedeDatos;
        // Only the country code is sent, with its single quotes doubled.
        loData.Sentencia = "Exec sp_MELVIFEN_CargaComboEstados '" + ID_Pais.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsEstado);
        return dsEstado;
    }

    /// <summary>
    /// Runs the same state query against an entity's own server. A server name holding ".4.4" uses
    /// the database read from the entity row. One holding ".4.5" is forced to the database named
    /// "MELVIFEN". Any other server returns an empty DataSet.
    /// </summary>
    private DataSet CargaEstadoCiudadExt()
    {
        // The return value is not checked. If no entity row is found, Pem_Servidor becomes "",
        // neither test below matches, and the caller gets an empty DataSet.
        setConnectionData();

        // The ".4.4" test runs first, so a server name that contains both substrings takes this
        // branch.
        if (this.Pem_Servidor.Contains(".4.4"))
            return generaResultado("sp_MELVIFEN_ConsultaCatEstado " +
                                ID_Estado.ToString().Trim() +
                                ",'" +
                                ID_Pais.ToString().Trim().Replace("'", "''") +
                                "','" +
                                Ciu_Descripcion.ToString().Trim().Replace("'", "''") +
                                "','" +
                                Ciu_Ciudad.ToString().Trim().Replace("'", "''") +
                                "'," +
                                TipoBusqueda.ToString().Trim() +
                                "," +
                                ID_PersonaUsuario.ToString().Trim());
        else
            if (this.Pem_Servidor.Contains(".4.5"))
            {
                this.Pem_BaseDatos = "MELVIFEN";
                // The connection string is rebuilt here because setConnectionData built it with
                // the database read from the entity row.
                this.StringConnection = DataAccess.CadenaConeccion(this.Pem_Servidor, this.Pem_BaseDatos);

                return generaResultado("sp_MELVIFEN_ConsultaCatEstado " +
                                    ID_Estado.ToString().Trim() +
                                    ",'" +
                                    ID_Pais.ToString().Trim().Replace("'", "''") +
                                    "','" +
                                    Ciu_Descripcion.ToString().Trim().Replace("'", "''") +
                                    "','" +
                                    Ciu_Ciudad.ToString().Trim().Replace("'", "''") +
                                    "'," +
                                    TipoBusqueda.ToString().Trim() +
                                    "," +
                                    ID_PersonaUsuario.ToString().Trim());
            }
            else
                return new DataSet();

    }

    /// <summary>
    /// With ID_PersonaEntidad 0, this runs the same statement as CargaEstado locally; any other
    /// value sends it to the entity's server.
    /// </summary>
    public DataSet CargaEstadoCiudad()
    {
        if (this.ID_PersonaEntidad == 0)
        {

            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_ConsultaCatEstado " +
                ID_Estado.ToString().Trim() +
                ",'" +
                ID_Pais.ToString().Trim().Replace("'", "''") +
                "','" +
                Ciu_Descripcion.ToString().Trim().Replace("'", "''");
            loData.Sentencia += "','" +
                Ciu_Ciudad.ToString().Trim().Replace("'", "''") +
                "'," +
                TipoBusqueda.ToString().Trim() +
                "," +
                ID_PersonaUsuario.ToString().Trim();
            loData.GetData(ref dsEstado);

            return dsEstado;

        }
        else
            return CargaEstadoCiudadExt();
    }

    /// <summary>
    /// Takes the same parameters and makes the same local-or-entity choice as CargaEstadoCiudad,
    /// but calls the tabulator procedure.
    /// </summary>
    public DataSet EstadoContenidoEnTabulador()
    {
        if (this.ID_PersonaEntidad == 0)
        {

            loData.DataBase = BasedeDatos;
            loData.Sentencia = "EXEC sp_MELVIFEN_EstadoContenidoEnTabulador " +
                ID_Estado.ToString().Trim() +
                ",'" +
                ID_Pais.ToString().Trim().Replace("'", "''") +
                "','" +
                Ciu_Descripcion.ToString().Trim().Replace("'", "''");
            loData.Sentencia += "','" +
                Ciu_Ciudad.ToString().Trim().Replace("'", "''") +
                "'," +
                TipoBusqueda.ToString().Trim() +
                "," +
                ID_PersonaUsuario.ToString().Trim();
            loData.GetData(ref dsEstado);

            return dsEstado;

        }
        else
            return EstadoContenidoEnTabuladorExt();
    }

    /// <summary>
    /// Has the same server selection as CargaEstadoCiudadExt. ".4.4" keeps the stored database,
    /// ".4.5" forces "MELVIFEN", and anything else returns an empty DataSet.
    /// </summary>
    private DataSet EstadoContenidoEnTabuladorExt()
    {
        // As in CargaEstadoCiudadExt, a failed lookup leaves Pem_Servidor empty, so an empty
        // DataSet is returned.
        setConnectionData();

        if (this.Pem_Servidor.Contains(".4.4"))
            return generaResultado("EXEC sp_MELVIFEN_EstadoContenidoEnTabulador " +
                                    ID_Estado.ToString().Trim() +
                                    ",'" +
                                    ID_Pais.ToString().Trim().Replace("'", "''") +
                                    "','" +
                                    Ciu_Descripcion.ToString().Trim().Replace("'", "''") +
                                    "','" +
                                    Ciu_Ciudad.ToString().Trim().Replace("'", "''") +
                                    "'," +
                                    TipoBusqueda.ToString().Trim() +
                                    "," +
                                    ID_PersonaUsuario.ToString().Trim());
        else
            if (this.Pem_Servidor.Contains(".4.5"))
            {
                this.Pem_BaseDatos = "MELVIFEN";
                this.StringConnection = DataAccess.CadenaConeccion(this.Pem_Servidor, this.Pem_BaseDatos);

                return generaResultado("EXEC sp_MELVIFEN_EstadoContenidoEnTabulador " +
                                    ID_Estado.ToString().Trim() +
                                    ",'" +
                                    ID_Pais.ToString().Trim().Replace("'", "''") +
                                    "','" +
                                    Ciu_Descripcion.ToString().Trim().Replace("'", "''") +
                                    "','" +
                                    Ciu_Ciudad.ToString().Trim().Replace("'", "''") +
                                    "'," +
                                    TipoBusqueda.ToString().Trim() +
                                    "," +
                                    ID_PersonaUsuario.ToString().Trim());
            }
            else
                return new DataSet();
    }

    /// <summary>
    /// Looks up the entity's server and database in the database named by Session["sBase"], not
    /// BasedeDatos. This requires HttpContext.Current and that session key. It overwrites
    /// loData.DataBase, which is why each local-path method sets it again first.
    /// </summary>
    private bool setConnectionData()
    {
        DataSet loDataSet = new DataSet();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString();

        loData.GetData(ref loDataSet);

        // Only the first row of the last table returned is read.
        if (loDataSet.Tables.Count > 0 && loDataSet.Tables[loDataSet.Tables.Count - 1].Rows.Count > 0)
        {

            this.Pem_BaseDatos = loDataSet.Tables[loDataSet.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            this.Pem_Servidor = loDataSet.Tables[loDataSet.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            this.StringConnection = DataAccess.CadenaConeccion(this.Pem_Servidor, this.Pem_BaseDatos);

            return true;

        }
        else
        {
            // Clearing both values makes the Ext methods fall through to their empty-DataSet
            // branch.
            this.Pem_BaseDatos = "";
            this.Pem_Servidor = "";
            return false;
        }
    }

    public DataSet ConsultaOnTransit()
    {
        Sentencia = "EXEC sp_MELVIFEN_Estado_ConsultaOnTransit ";
        ParamAdd("@Ciu_Ciudad");

        return GeneraSet();
    }

    /// <summary>
    /// Opens its own SqlConnection from StringConnection and runs the query on it. Any exception is
    /// swallowed and returns an empty DataSet, so callers cannot tell a failure from no rows. The
    /// connection is released once the query finishes, whether or not it fails.
    /// </summary>
    public DataSet generaResultado(string sqlQry)
    {
        System.Data.IDbConnection lisqlConnect = new System.Data.SqlClient.SqlConnection(StringConnection);
        // The connection is opened outside the try block, so a bad StringConnection throws to the
        // caller instead of producing the empty DataSet.
        lisqlConnect.Open();

        DataSet dsDataSet;

        // GetData runs this statement over the connection passed to it, not over loData.DataBase.
        loData.Sentencia = sqlQry;

        try
        {
            dsDataSet = loData.GetData(lisqlConnect);

        }
        catch (Exception)
        {
            lisqlConnect.Close();
            dsDataSet = new DataSet();
        }
        finally
        {
            lisqlConnect.Dispose();
        }

        return dsDataSet;

    }

    public int ID_Estado
    {
        get { return lI_ID_Estado; }
        set { lI_ID_Estado = value; }
    }
    public string ID_Pais
    {
        get { return lSt_ID_Pais; }
        set { lSt_ID_Pais = value; }
    }
    public string Ciu_Descripcion
    {
        get { return lSt_Ciu_Descripcion; }
        set { lSt_Ciu_Descripcion = value; }
    }
    public string Ciu_Ciudad
    {
        get { return lSt_Ciu_Ciudad; }
        set { lSt_Ciu_Ciudad = value; }
    }
    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    /// <summary>
    /// This maps to the base class BaseDeDatos, so the local-path queries and ConsultaOnTransit
    /// share one database setting.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }
    /// <summary>
    /// The value 0 selects the local database; any other value makes CargaEstadoCiudad and
    /// EstadoContenidoEnTabulador query that entity's own server.
    /// </summary>
    public int ID_PersonaEntidad { get; set; }
    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }

    /// <summary>
    /// setConnectionData sets this, and the ".4.5" branches rebuild it; generaResultado opens its
    /// connection from it.
    /// </summary>
    private string StringConnection { get; set; }
}
