/*
 * Reads and saves rate-table headers and details against the database that belongs to an entity.
 * Every public method builds an EXEC statement and passes it to generaResultado. That method first
 * calls setConnectionData, which looks up the entity's server and database from the session
 * database, and then runs the statement on a new SqlConnection. Results go to dsResultado and
 * errors to dsError, and the bool return says which of the two was filled. The header and detail
 * builders emit named parameters only for properties that carry a value.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;

public class clsMELVIFEN_Cat_Tarifa
{
    public int ID_PersonaEntidad { get; set; }
    public int ID_Tabulador { get; set; }
    public int ID_EstadoOrigen { get; set; }
    public int ID_EstadoDestino { get; set; }
    public int ID_EntidadNegocio { get; set; }
    public int ID_VehiculoFamilia { get; set; }
    public int ID_TipoServicioDistribucion { get; set; }
    public int ID_Procedimiento { get; set; }
    public int ID_Zona { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public int ID_Cedis { get; set; }
    public float Tab_KmTotales { get; set; }
    public int Tab_HotelesxViaje { get; set; }
    public int Tab_DiasTrasladoOperador { get; set; }
    public DateTime Tab_FechaRegistro { get; set; }
    
    public int ID_TabuladorDet { get; set; }
    public int ID_Concepto { get; set; }
    public int ID_Moneda { get; set; }
    public float TabDet_Cantidad { get; set; }
    public float TabDet_PrecioUnitario { get; set; }
    public float TabDet_Monto { get; set; }
    public string TabDet_UnidadMedida { get; set; }
    public float TabDet_RangoUnidadI { get; set; }
    public float TabDet_RangoUnidadF { get; set; }
    public float TabDet_CostoUnidad { get; set; }
    public float TabDet_MinimoUnidad { get; set; }
    public float TabDet_CostoManiobraPorUnidad { get; set; }
    public string TabDet_TiempoEntrega { get; set; }
    public float TabDet_CostoAF { get; set; }
    public float TabDet_CostoFleteDirecto { get; set; }
    
    /// <summary>
    /// These three values are written only by setConnectionData. StringConnection is used by
    /// generaResultado right after it is set.
    /// </summary>
    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }
    private string StringConnection { get; set; }
    
    /// <summary>
    /// dsError is assigned only on failure and is never cleared on success, so after a true return
    /// it may still hold an error from an earlier call.
    /// </summary>
    public DataSet dsError { get; set; }
    public DataSet dsResultado { get; set; }
    
    private DataAccess oData = new DataAccess();

    public clsMELVIFEN_Cat_Tarifa()
    { }

    public bool MuestraTodosDet()
    {
        // Both this method and BuscaTarifaDet call the same procedure. They differ only in which
        // named parameter they pass.
        return generaResultado("EXEC sp_MELVIFEN_TabuladorDetConsulta @ID_Tabulador = " + ID_Tabulador.ToString().Trim());
    }
    public bool BuscaTarifaDet()
    {
        return generaResultado("EXEC sp_MELVIFEN_TabuladorDetConsulta @ID_TabuladorDet = " + ID_TabuladorDet.ToString().Trim());
    }
    public bool MuestraTodosCab()
    {
        return generaResultado("EXEC sp_MELVIFEN_TabuladorCabConsulta");
    }
    public bool BuscaTarifaCab()
    {
        // With no header property set, the parameter string is empty and the bare procedure name
        // is sent with a trailing space.
        return generaResultado("EXEC sp_MELVIFEN_TabuladorCabConsulta "+ generaParametrosCab());
    }
    private bool generaResultado(string sqlQry)
    {
        // When no entity row is found, the query is not run and dsError is filled.
        if (!setConnectionData())
        {
            generaDataSetError(1, "No se encontró la entidad " + ID_PersonaEntidad.ToString());
            return false;
        }
        // Open is called before the try, so a failure to connect propagates to the caller instead
        // of filling dsError.
        IDbConnection cnn = new SqlConnection(StringConnection);
        cnn.Open();
        oData.Sentencia = sqlQry;
        try
        {
            dsResultado = oData.GetData(cnn);
        }
        catch (Exception e)
        {
            // The error text includes the full query, which keeps the statement that failed.
            generaDataSetError(1, "Error al ejecutar la consulta '" + sqlQry + "' :" + e.Message);
            cnn.Close();
            return false;
        }

        cnn.Close();
        return true;
    }

    public bool guardaCabecera()
    {
        // The parameter builder strips its last separator, so the user parameter is appended here
        // after its own comma.
        return generaResultado("EXEC sp_MELVIFEN_TabuladorCab " + generaParametrosCab() + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim());
    }

    public bool guardaDetalle()
    {
        return generaResultado("EXEC sp_MELVIFEN_TabuladorDet " + generaParametrosDet() + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim());
    }

    private string generaParametrosDet()
    {
        string qry = "";

        // Each numeric field is included only when it is greater than zero, so zero cannot be sent
        // as a value. Each included field adds "name = value, ".
        qry += ID_Tabulador <= 0 ? "" : "@ID_Tabulador = " + ID_Tabulador.ToString() + ", ";    
	    qry += ID_TabuladorDet <= 0 ? "" : "@ID_TabuladorDet = " + ID_TabuladorDet.ToString() + ", "; 
	    qry += ID_Concepto <= 0 ? "" : "@ID_Concepto = " + ID_Concepto.ToString() + ", "; 
	    qry += ID_Moneda <= 0 ? "" : "@ID_Moneda = " + ID_Moneda.ToString() + ", "; 
	    qry += TabDet_Cantidad <= 0 ? "" : "@TabDet_Cantidad = " + TabDet_Cantidad.ToString() + ", "; 
	    qry += TabDet_PrecioUnitario <= 0 ? "" : "@TabDet_PrecioUnitario = " + TabDet_PrecioUnitario.ToString() + ", "; 
	    qry += TabDet_Monto <= 0 ? "" : "@TabDet_Monto = " + TabDet_Monto.ToString() + ", "; 
	    // A string field that is unset (null) or blank is left out.
	    qry += string.IsNullOrWhiteSpace(TabDet_UnidadMedida) ? "" : "@TabDet_UnidadMedida = '" + TabDet_UnidadMedida.ToString().Trim().Replace("'", "''") + "', ";
	    qry += TabDet_RangoUnidadI <= 0 ? "" : "@TabDet_RangoUnidadI = " + TabDet_RangoUnidadI.ToString() + ", "; 
	    qry += TabDet_RangoUnidadF <= 0 ? "" : "@TabDet_RangoUnidadF = " + TabDet_RangoUnidadF.ToString() + ", "; 
	    qry += TabDet_CostoUnidad <= 0 ? "" : "@TabDet_CostoUnidad = " + TabDet_CostoUnidad.ToString() + ", "; 
	    qry += TabDet_MinimoUnidad <= 0 ? "" : "@TabDet_MinimoUnidad = " + TabDet_MinimoUnidad.ToString() + ", "; 
	    qry += TabDet_CostoManiobraPorUnidad <= 0 ? "" : "@TabDet_CostoManiobraPorUnidad = " + TabDet_CostoManiobraPorUnidad.ToString() + ", "; 
	    qry += string.IsNullOrWhiteSpace(TabDet_TiempoEntrega) ? "" : "@TabDet_TiempoEntrega = '" + TabDet_TiempoEntrega.ToString().Trim().Replace("'", "''") + "', "; 
	    qry += TabDet_CostoAF <= 0 ? "" : "@TabDet_CostoAF = " + TabDet_CostoAF.ToString() + ", "; 
	    qry += TabDet_CostoFleteDirecto <= 0 ? "" : "@TabDet_CostoFleteDirecto = " + TabDet_CostoFleteDirecto.ToString() + ", ";

        // This drops the final ", ". For example, ID_Tabulador 5 and TabDet_Monto 12.5 yield
        // "@ID_Tabulador = 5, @TabDet_Monto = 12.5". If nothing is included, the result is the
        // empty string.
        return qry.Length >= 2 ? qry.Substring(0, qry.Length - 2) : qry;
    }

    private string generaParametrosCab()
    {
        string qry = "";

        // The header uses the same rule as the detail builder: an id at or below zero is left out.
        qry += ID_Tabulador <= 0 ? "" :  "@ID_Tabulador = " + ID_Tabulador.ToString() + ", ";
	    qry += ID_EstadoOrigen <= 0 ? "" : "@ID_EstadoOrigen = " + ID_EstadoOrigen.ToString() + ", ";
	    qry += ID_EstadoDestino <= 0 ? "" : "@ID_EstadoDestino = " + ID_EstadoDestino.ToString() + ", ";
	    qry += ID_EntidadNegocio <= 0 ? "" : "@ID_EntidadNegocio = " + ID_EntidadNegocio.ToString() + ", ";
	    qry += ID_VehiculoFamilia <= 0 ? "" : "@ID_VehiculoFamilia = " + ID_VehiculoFamilia.ToString() + ", ";
	    qry += ID_TipoServicioDistribucion <= 0 ? "" : "@ID_TipoServicioDistribucion = " + ID_TipoServicioDistribucion.ToString() + ", ";
	    qry += ID_Procedimiento <= 0 ? "" : "@ID_Procedimiento = " + ID_Procedimiento.ToString() + ", ";
	    qry += ID_Zona <= 0 ? "" : "@ID_Zona = " + ID_Zona.ToString() + ", ";
	    qry += ID_Cedis <= 0 ? "" : "@ID_Cedis = " + ID_Cedis.ToString() + ", ";

        return qry.Length >= 2 ? qry.Substring(0, qry.Length - 2) : qry;
    }

    private bool setConnectionData()
    {
        DataSet ds = new DataSet();
        // The lookup query runs against the database named in the web session under "sBase". This
        // only works inside an HTTP request whose session holds that key.
        oData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        oData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();
        oData.GetData(ref ds);
        
        // Only the first row of the last table returned is read.
        if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return true;
        }
        else
        {
            // On a miss, StringConnection keeps whatever value it had before, but the caller stops
            // before using it.
            Pem_BaseDatos = "";
            Pem_Servidor = "";
            return false;
        }
    }
    
    /// <summary>
    /// Builds a one-table DataSet with an int Error column and a string ErrorDesc column, holding a
    /// single row. Both callers pass 1 as the code.
    /// </summary>
    private void generaDataSetError(int Error, string ErrorDesc)
    {
        DataSet ds = new DataSet();

        DataTable dt = new DataTable();
        dt.Columns.Add("Error", typeof(int));
        dt.Columns.Add("ErrorDesc", typeof(string));
        DataRow dr = dt.NewRow();
        dr["Error"] = Error;
        dr["ErrorDesc"] = ErrorDesc;
        dt.Rows.Add(dr);
        ds.Tables.Add(dt);
        dsError = ds;
    }
}
