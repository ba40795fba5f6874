/*
 * Loads the distribution service type list through the base class's statement and data-set
 * helpers. With no entity set, the query runs on the current database. Otherwise CargaComboExt
 * looks up the entity's server and database from the session database and runs the same procedure
 * there through generaResultado. Note that setConnectionData overwrites BaseDeDatos with the
 * session value.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;

public class clsMELVIFEN_Cat_TipoServicioDistribucion : clsFHL_ClaseBase
{
    public int TipoConsulta { get; set; }
    /// <summary>
    /// BasedeDatos is only an alias for the inherited BaseDeDatos, so setting either one changes
    /// the same value.
    /// </summary>
    public string BasedeDatos { get { return BaseDeDatos; } set { this.BaseDeDatos = value; } }
    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }
    private string StringConnection { get; set; }

    public clsMELVIFEN_Cat_TipoServicioDistribucion()
        : base()
    { }

    public DataSet CargaCombo()
    {
        DataSet ds = new DataSet();
        // Zero means no entity. In that case, the base class's current database runs the query.
        if (this.ID_PersonaEntidad == 0)
        {
            this.Sentencia = "Exec sp_MELVIFEN_TipoServicioDistribucion " + this.TipoConsulta.ToString().Trim();
            return this.GeneraSet();
        }
        else
        {
            return CargaComboExt();
        }
    }

    /// <summary>
    /// The server address decides the path. For ".4.4" servers the database looked up for the
    /// entity is used; for ".4.5" servers the database is forced to MELVIFEN; any other server gets
    /// an empty DataSet.
    /// </summary>
    private DataSet CargaComboExt()
    {
        // The return value is ignored. When the entity has no row, Pem_Servidor becomes "",
        // neither Contains test matches, and the empty DataSet is returned.
        setConnectionData();
        if (Pem_Servidor.Contains(".4.4"))
            return generaResultado("Exec sp_MELVIFEN_TipoServicioDistribucion " + this.TipoConsulta.ToString().Trim());
        else if (Pem_Servidor.Contains(".4.5"))
        {
            Pem_BaseDatos = "MELVIFEN";
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("Exec sp_MELVIFEN_TipoServicioDistribucion " + this.TipoConsulta.ToString().Trim());
        }
        else
            return new DataSet();
    }

    private bool setConnectionData()
    {
        DataSet ds = new DataSet();
        // This replaces the instance's database with the session's "sBase" value, and it stays
        // changed after the call returns.
        this.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        this.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString();
        ds = this.GeneraSet();
        
        if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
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
    /// A fresh DataAccess runs on its own SqlConnection. A failed query returns an empty DataSet
    /// instead of throwing, but Open runs outside the try.
    /// </summary>
    public DataSet generaResultado(string sqlQry)
    {
        DataAccess oData = new DataAccess();
        IDbConnection cnn = new SqlConnection(StringConnection);
        cnn.Open();
        oData.Sentencia = sqlQry;
        DataSet dsResultado;
        try
        {
            dsResultado = oData.GetData(cnn);
        }
        catch (Exception)
        {
            cnn.Close();
            dsResultado = new DataSet();
        }
        cnn.Close();
        return dsResultado;
    }
}
