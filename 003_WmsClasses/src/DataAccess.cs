/*
 * Runs SQL text against SQL Server and returns either the first column of the first row as an int
 * or a filled DataSet. A caller sets the statement in Sentencia and the target database in
 * DataBase before calling. The overloads without a connection argument build their own connection
 * from CadenaConeccion, which resolves server and login through FH.Seguridad.Proteccion keyed on
 * DataBase. The overloads that take a connection leave opening, closing and transactions to the
 * caller. Sentencia and DataBase persist on the instance, so one object can run successive
 * statements against the same database.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using System.Threading;
using System.Diagnostics;

using System.Security.Cryptography;

public class DataAccess
{
    /// <summary>
    /// Filled inside SQLExecute() and GetData(ref DataSet), the Docufy string included;
    /// GetData(string) only reads it and never builds one itself.
    /// </summary>
    private string connectionString = "";
    private string m_Sentencia = "";
    /// <summary>
    /// Default target, used both as the Origen that picks the connection tokens and as the database
    /// switched to after opening, until DataBase is set.
    /// </summary>
    private string m_DataBase = "FH_Renvevel";
    /// <summary>
    /// When true, GetData(ref DataSet) connects with the Docufy entry of the configured connection
    /// strings instead of the token-built one.
    /// </summary>
    private bool lbo_EsDocufy = false;

    public string Token1 = "";
    public string Token2 = "";
    public string Token3 = "";
    public string Token4 = "";
    public static string urlInicioSesion = "";

    #region "Sobre carga de metodos"
    /// <summary>
    /// Runs Sentencia on the caller's connection inside oTran; the connection must already be open,
    /// and nothing here opens, closes or commits.
    /// </summary>
    public int SQLExecute(SqlConnection osqlCon, SqlTransaction oTran)
    {
        Object lObj;

        using (SqlCommand oCmd = new SqlCommand(Sentencia, osqlCon, oTran))
        {
            oCmd.CommandTimeout = 90000;
            oCmd.CommandType = CommandType.Text;
            lObj = oCmd.ExecuteScalar();
        }

        // Convert.ToInt32 turns a null result (no rows) into 0, while a DBNull first column throws
        // InvalidCastException and non-numeric text throws FormatException.
        return Convert.ToInt32(lObj);
    }

    public int SQLExecute()
    {
        connectionString = CadenaConeccion();
        Object lObj;

        using (SqlConnection osqlCon = new SqlConnection(connectionString))
        {
            osqlCon.Open();
            osqlCon.ChangeDatabase(DataBase);

            using (SqlCommand oCmd = new SqlCommand(Sentencia, osqlCon))
            {
                oCmd.CommandTimeout = 90000;
                oCmd.CommandType = CommandType.Text;
                lObj = oCmd.ExecuteScalar();
            }

            osqlCon.Close();
        }

        return Convert.ToInt32(lObj);
    }
    
    public void GetData(ref DataSet Info)
    {
        connectionString = CadenaConeccion();
        DataSet data = new DataSet();

        // The tokens are still resolved above and then discarded; ChangeDatabase below still
        // switches even the Docufy connection to DataBase.
        if(EsDocufy)
            connectionString = ConfigurationManager.ConnectionStrings["Docufy"].ConnectionString;            
        
        Debug.Print(Sentencia);

        using (SqlConnection osqlCon = new SqlConnection(connectionString))
        {
            using (SqlCommand oCmd = new SqlCommand(Sentencia, osqlCon))
            {
                osqlCon.Open();
            
                osqlCon.ChangeDatabase(DataBase);
                
                oCmd.CommandTimeout = 90000;
                SqlDataAdapter da = new SqlDataAdapter();
                oCmd.CommandType = CommandType.Text;
                oCmd.CommandText = Sentencia;

                da.SelectCommand = oCmd;
                da.Fill(data);
            }
            osqlCon.Close();
        }
        // Info is replaced by a new DataSet, so whatever the caller passed in is neither filled
        // nor kept.
        Info = data;
    }
    /// <summary>
    /// Runs qry instead of Sentencia, on the connection string left by an earlier SQLExecute() or
    /// GetData(ref DataSet).
    /// </summary>
    public DataSet GetData(string qry)
    {
        DataSet data = new DataSet();

        using (SqlConnection osqlCon = new SqlConnection(connectionString))
        {
            using (SqlCommand oCmd = new SqlCommand(qry, osqlCon))
            {
                osqlCon.Open();

                osqlCon.ChangeDatabase(DataBase);

                oCmd.CommandTimeout = 90000;
                SqlDataAdapter da = new SqlDataAdapter();
                oCmd.CommandType = CommandType.Text;
                oCmd.CommandText = qry;

                da.SelectCommand = oCmd;
                da.Fill(data);
            }
            osqlCon.Close();
        }
        return data;
    }
    /// <summary>
    /// Uses a 9000-second timeout and issues no ChangeDatabase, so the statement runs in whatever
    /// database the connection is on. If the connection is closed, SqlDataAdapter.Fill opens it and
    /// closes it again.
    /// </summary>
    public DataSet GetData(IDbConnection osqlCon, IDbTransaction oTran)
    {
        Debug.Print(Sentencia);
        IDbCommand oCmd = new SqlCommand();
        oCmd.CommandText = Sentencia;
        oCmd.CommandTimeout = 9000;
        oCmd.Connection = osqlCon;
        oCmd.Transaction = oTran;
        IDbDataAdapter da = new SqlDataAdapter();
        da.SelectCommand = oCmd;
        DataSet data = new DataSet();
        da.Fill(data);
        return data;
    }
    /// <summary>
    /// Same as above without a transaction, which only works while the connection has no pending
    /// transaction.
    /// </summary>
    public DataSet GetData(IDbConnection osqlCon)
    {        
        IDbCommand oCmd = new SqlCommand();
        oCmd.CommandText = Sentencia;
        oCmd.CommandTimeout = 9000;
        oCmd.Connection = osqlCon;
        IDbDataAdapter da = new SqlDataAdapter();
        da.SelectCommand = oCmd;
        DataSet data = new DataSet();
        da.Fill(data);
        return data;
    }
    #endregion
    /// <summary>
    /// Resolves the login for DataBase through Proteccion (application 6) and assembles it as text.
    /// Token1 is the server, Token3 the user, Token4 the password and Token2 the database, each
    /// trimmed and single-quoted.
    /// </summary>
    public string CadenaConeccion()
    {
        FH.Seguridad.Proteccion loData = new FH.Seguridad.Proteccion();
        loData.Origen = DataBase;
        loData.Id_Aplicacion = 6;
        String lcStr = "";
        loData.InicioV2 = false;
        loData.Valida();
        lcStr = "server='" + loData.Token1.Trim() + "'; user id='" + loData.Token3.Trim() + "'; password='" + loData.Token4.Trim() + "'; database='" + loData.Token2.Trim() + "';Connection Timeout=90000";
        loData = null;
        return (lcStr);
    }
    /// <summary>
    /// Connection string for an entity's own server and database, with the login of the
    /// SqlUsuario and SqlPassword settings.
    /// </summary>
    public static string CadenaConeccion(string servidor, string baseDatos)
    {
        return new SqlConnectionStringBuilder { DataSource = servidor, InitialCatalog = baseDatos,
            UserID = ConfigurationManager.AppSettings["SqlUsuario"], Password = ConfigurationManager.AppSettings["SqlPassword"] }.ConnectionString;
    }
    /// <summary>
    /// Resolves the same tokens as CadenaConeccion() for BasedeDatos into the public Token fields.
    /// Token2 takes BasedeDatos itself rather than what Proteccion returned.
    /// </summary>
    public void ObtieneTokens(string BasedeDatos)
    {
        FH.Seguridad.Proteccion loData = new FH.Seguridad.Proteccion();
        loData.Origen = BasedeDatos;
        loData.Id_Aplicacion = 6;
        loData.InicioV2 = false;
        loData.Valida();
        Token1 = loData.Token1;
        Token2 = BasedeDatos;
        Token3 = loData.Token3;
        Token4 = loData.Token4;
        loData = null;
    }

    public bool EsDocufy
    {
        get
        {
            return this.lbo_EsDocufy;
        }
        set
        {
            this.lbo_EsDocufy = value;
        }
    }

    public string Sentencia
    {
        get
        {
            return this.m_Sentencia;
        }
        set
        {
            this.m_Sentencia = value;
        }
    }
    public string DataBase
    {
        get
        {
            return m_DataBase;
        }
        set
        {
            this.m_DataBase = value;
        }
    }

}
