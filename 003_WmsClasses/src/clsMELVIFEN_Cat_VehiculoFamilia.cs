/*
 * Loads and saves vehicle-family catalogue rows by building EXECUTE text for stored procedures and
 * running it through one shared DataAccess object. Callers set BasedeDatos and the relevant
 * properties before calling a method. The same load procedure serves three modes, picked by its
 * second argument: 0 for the grid, 1 for combos and 2 for one record. For combos with a nonzero
 * ID_PersonaEntidad, the entity's server and database are first looked up, and the query then runs
 * over a separate connection built from them.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_VehiculoFamilia
/// </summary>
public class clsMELVIFEN_Cat_VehiculoFamilia
{
    #region variables
    int lIID_VehiculoFamilia;
    int lIID_PersonaUsuario;
    string lStVif_Descripcion = "";
    string lSt_DataBase;
    #endregion

    DataAccess loData = new DataAccess();
    /// <summary>
    /// Several methods fill and return this same instance by ref, so results from different calls
    /// share one object.
    /// </summary>
    System.Data.DataSet ldsVehiculoFamilia = new System.Data.DataSet();

    public clsMELVIFEN_Cat_VehiculoFamilia()
    {	
	}
    public DataSet CargaGrid()
    {
        loData.DataBase = BasedeDatos;
        // Doubling single quotes keeps a description that contains an apostrophe inside the SQL
        // string literal.
        loData.Sentencia = "execute sp_MELVIFEN_CargaGridVehiculoFamilia '" + Vif_Descripcion.Trim().Replace("'", "''") + "',0";
        loData.GetData(ref ldsVehiculoFamilia); 
        return ldsVehiculoFamilia;
    }
    public DataSet GuardaVehiculoFamilia()
    {
        loData.DataBase = BasedeDatos;
        // Unlike the load methods, the description is not trimmed here, so it is saved with its
        // spacing as given.
        loData.Sentencia = "execute sp_MELVIFEN_GuardaVehiculoFamilia " + ID_VehiculoFamilia.ToString() + "," + 
            ID_PersonaUsuario.ToString() + ",'" + Vif_Descripcion.Replace("'", "''") + "'";
        loData.GetData(ref ldsVehiculoFamilia);         
        return ldsVehiculoFamilia;
    }
    public DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        // The numeric ID goes in as a quoted string in the same parameter the other modes use for
        // the description.
        loData.Sentencia = "execute sp_MELVIFEN_CargaGridVehiculoFamilia '" + ID_VehiculoFamilia.ToString().Trim() + "',2";
        loData.GetData(ref ldsVehiculoFamilia);   
        return ldsVehiculoFamilia;
    }
    public DataSet CargaComboExt()
    {
        // The return value is ignored: when the lookup finds no row, Pem_Servidor is "", neither
        // test matches and an empty DataSet is returned.
        setConnectionData();
        if(Pem_Servidor.Contains(".4.4"))
        {
            return generaResultado("execute sp_MELVIFEN_CargaGridVehiculoFamilia '" + Vif_Descripcion.Trim().Replace("'", "''") + "',1");
        }
        else if(Pem_Servidor.Contains(".4.5"))
        {            
            // The database name is overridden with a fixed value and the connection string is
            // rebuilt. The first branch keeps the looked-up database.
            Pem_BaseDatos = "MELVIFEN";            
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("execute sp_MELVIFEN_CargaGridVehiculoFamilia '" + Vif_Descripcion.Trim().Replace("'", "''") + "',1");
        }
        else
            return new DataSet();
    }
    public DataSet CargaCombo()
    {
        // Zero means no external entity, so the query runs against BasedeDatos.
        if(ID_PersonaEntidad == 0)
        { 
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "execute sp_MELVIFEN_CargaGridVehiculoFamilia '" + Vif_Descripcion.Trim().Replace("'", "''") + "',1";
            loData.GetData(ref ldsVehiculoFamilia);     
            return ldsVehiculoFamilia;
        }
        else
        {        
            return CargaComboExt();
        }
    }
    bool setConnectionData()
    {
        DataSet ldsResultado = new DataSet();
        // This needs a current HTTP session holding "sBase". If that entry is null, ToString
        // throws.
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad;
        loData.GetData(ref ldsResultado);
        // Only the first row of the last returned table is read.
        if (ldsResultado.Tables.Count > 0 && ldsResultado.Tables[ldsResultado.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = ldsResultado.Tables[ldsResultado.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = ldsResultado.Tables[ldsResultado.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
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
    public DataSet generaResultado(string sqlQry)
    {
        // Open sits outside the try, so a failure to connect propagates. Query errors instead
        // yield an empty DataSet, and the finally block still closes the connection.
        IDbConnection loConexion = new SqlConnection(StringConnection);
        loConexion.Open();
        loData.Sentencia = sqlQry;
        DataSet ldsResultado;
        try
        {
            ldsResultado = loData.GetData(loConexion);
        }
        catch (Exception)
        {
            ldsResultado = new DataSet();
        }
        finally
        {
            loConexion.Close();
        }

        return ldsResultado;
    }


    /// <summary>
    /// Define las propiedades de la conexión
    /// </summary>

    public int ID_VehiculoFamilia
    {
        get
        {
            return lIID_VehiculoFamilia;
        }
        set
        {
            lIID_VehiculoFamilia = value;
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
    public string Vif_Descripcion
    {
        get
        {
            return lStVif_Descripcion;
        }
        set
        {
            lStVif_Descripcion = value;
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
    public int ID_PersonaEntidad { get; set; }

    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }
    /// <summary>
    /// This must be set before generaResultado is called. Only setConnectionData and CargaComboExt
    /// assign it.
    /// </summary>
    private string StringConnection { get; set; }
}
