/*
 * Queries the distribution-centre catalogue through sp_MELVIFEN_ConsultaCedis, either on
 * BaseDeDatos or on a server looked up per entity. With ID_PersonaEntidad 0, ConsultaCatCedis
 * fills and returns the shared dsCedis. Otherwise setConnectionData reads the entity's database
 * and server from MELVIFEN_PersonaEntidad on the session database and builds StringConnection, and
 * generaResultado runs the query on a fresh SqlConnection. The server text picks the branch:
 * containing ".4.4" keeps the looked-up database, ".4.5" forces MELVIFEN, and any other value
 * returns an empty DataSet.
 */
using System;

public class clsMELVIFEN_Cat_Cedis
{
    private DataAccess oData = new DataAccess();
    private int m_ID_Cedis = -1;
    private string m_Cedis_Descripcion = "";

    private string m_BasedeDatos = "";

    private System.Data.DataSet dsCedis = new System.Data.DataSet();

    public string BaseDeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }

    public string Cedis_Descripcion
    {
        get { return m_Cedis_Descripcion; }
        set { m_Cedis_Descripcion = value; }
    }
    public int ID_Cedis
    {
        get { return m_ID_Cedis; }
        set { m_ID_Cedis = value; }
    }
    /// <summary>
    /// 0, the default, selects the local path in ConsultaCatCedis; any other value triggers the
    /// per-entity lookup.
    /// </summary>
    public int ID_PersonaEntidad { get; set; }
    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }
    private string StringConnection { get; set; }

    public clsMELVIFEN_Cat_Cedis()
    { }

    public System.Data.DataSet ConsultaCatCedis(int EnlazarCombo)
    {
        if (ID_PersonaEntidad == 0)
        {
            oData.DataBase = BaseDeDatos;
            // The description is quoted with single quotes doubled and null sent as '', and
            // EnlazarCombo is appended bare. For example, Norte and 1 give EXEC
            // sp_MELVIFEN_ConsultaCedis  'Norte',1.
            oData.Sentencia = "EXEC sp_MELVIFEN_ConsultaCedis  '" + (Cedis_Descripcion ?? "").Replace("'", "''") + "'," + EnlazarCombo;
            oData.GetData(ref dsCedis);
            return dsCedis;
        }
        else
        {
            // The return value is ignored. When no row is found Pem_Servidor becomes "", which
            // matches neither marker, so the method returns an empty DataSet.
            this.setConnectionData();
            if (this.Pem_Servidor.Contains(".4.4"))
            {
                return this.generaResultado("EXEC sp_MELVIFEN_ConsultaCedis  '" + (Cedis_Descripcion ?? "").Replace("'", "''") + "'," + EnlazarCombo);
            }
            else if (this.Pem_Servidor.Contains(".4.5"))
            {
                // The database name is overwritten before the connection string is rebuilt, so the
                // query runs against MELVIFEN on the looked-up server.
                this.Pem_BaseDatos = "MELVIFEN";
                this.StringConnection = DataAccess.CadenaConeccion(this.Pem_Servidor, this.Pem_BaseDatos);
                return this.generaResultado("EXEC sp_MELVIFEN_ConsultaCedis  '" + (Cedis_Descripcion ?? "").Replace("'", "''") + "'," + EnlazarCombo);
            }
            else
            {
                return new System.Data.DataSet();
            }
        }
    }

    private bool setConnectionData()
    {
        System.Data.DataSet ds = new System.Data.DataSet();
        // Needs a current HttpContext whose session holds "sBase"; without it this line throws.
        this.oData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        this.oData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad;

        this.oData.GetData(ref ds);
        // Only the last returned table and its first row are read.
        if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            this.Pem_BaseDatos = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            this.Pem_Servidor = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();

            this.StringConnection = DataAccess.CadenaConeccion(this.Pem_Servidor, this.Pem_BaseDatos);

            return true;
        }
        else
        {
            this.Pem_BaseDatos = "";
            this.Pem_Servidor = "";
            return false;
        }

    }

    public System.Data.DataSet generaResultado(string sqlQry)
    {
        // Opens its own connection from StringConnection. The connection is closed before
        // returning, on success and on failure.
        System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(this.StringConnection);

        // Opened before the try, so a failure to connect propagates to the caller instead of
        // giving an empty DataSet.
        sqlConn.Open();
        this.oData.Sentencia = sqlQry;
        System.Data.DataSet ds;

        try
        {
            // Uses the GetData overload that takes the open connection and returns a DataSet, so
            // dsCedis is not touched on this path.
            ds = this.oData.GetData(sqlConn);
        }
        catch (Exception)
        {
            // A failed query yields an empty DataSet, which callers see the same way as a query
            // with no rows.
            sqlConn.Close();
            ds = new System.Data.DataSet();
        }
        sqlConn.Close();
        return ds;
    }
}
