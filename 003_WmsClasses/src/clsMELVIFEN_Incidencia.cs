/*
 * Reads incidence data through stored procedures. Each query method sets the target database and
 * statement, adds parameters and returns the DataSet from GeneraSet. The value getters run one of
 * those queries and read the first row of the last returned table. Each getter runs its own query,
 * so asking for two values queries the database twice.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;


public class clsMELVIFEN_Incidencia : clsFHL_ClaseBase
{
    public clsMELVIFEN_Incidencia()
    {
    }

    public clsMELVIFEN_Incidencia(string _ID_Incidencia)
    {
        this.ID_Incidencia = _ID_Incidencia;
    }

    public clsMELVIFEN_Incidencia(string _ID_Incidencia, string _BaseDeDatos)
        : base(_BaseDeDatos)
    {
        this.ID_Incidencia = _ID_Incidencia;
    }

    public string ID_Incidencia { get; set; }
    public Int32 ID_Proceso { get; set; }

    /// <summary>
    /// Obtiene información de la incidencia.
    /// </summary>
    public DataSet infoIncidencia()
    {
        string iIncidencia = ID_Incidencia ?? "";
        // The database is fixed here, replacing any name passed to the constructor.
        BaseDeDatos = "FH_DISTRIBUCION";
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaExistencia ";
        ParamAdd("@ID_Incidencia");
        ParamAdd("@DevolverSet", 1);
        return GeneraSet();
    }

    public DataSet infoIncidenciaClienteContable()
    {
        BaseDeDatos = "FH_ADS";
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaObtieneClienteContable ";
        ParamAdd("@ID_Incidencia");
        ParamAdd("@DevuelveSet", 1);
        return GeneraSet();
    }

    public DataSet terminaProceso()
    {
        int prsona;
        // The user comes from the session, and text that is not an integer leaves prsona at 0. The
        // database also comes from the session, not from this object.
        int.TryParse(HttpContext.Current.Session["ID_Persona"].ToString().Trim(), out prsona);
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        Sentencia = "EXEC Sp_MELVIFEN_ADS_ActualizaEstatusA ";
        ParamAdd("@ID_Incidencia");
        ParamAdd("@ID_Proceso");
        ParamAdd("@Id_IncidenciaDetalle", -1);
        ParamAdd("@Id_Persona", prsona);
        ParamAdd("@Fecha", -1);
        ParamAdd("@Condicion", "T");
        return GeneraSet();
    }

    public string ClaveClienteContable()
    {
        DataSet ds = infoIncidenciaClienteContable();
        // Only the last table is read; when it has no rows the caller gets an empty string.
        if (ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            return ds.Tables[ds.Tables.Count - 1].Rows[0]["ClienteContable"].ToString().Trim();
        }
        else
        {
            return "";
        }
    }

    public int ID_PersonaEntidad()
    {
        DataSet ds = infoIncidencia();
        if (ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            // int.Parse throws when the value is not an integer, unlike ID_ProcesoIniciado, which
            // falls back to -1; here -1 means no row was returned.
            return int.Parse(ds.Tables[ds.Tables.Count - 1].Rows[0]["ID_PersonaEntidad"].ToString().Trim());
        }
        else
        {
            return -1;
        }
    }

    public int ID_ProcesoIniciado()
    {
        int iva = -1;
        DataSet ds = infoIncidencia();
        if (ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            try
            {
                // A missing or non-integer ID_Proceso leaves iva at -1, the same value returned
                // when no row exists.
                iva = int.Parse(ds.Tables[ds.Tables.Count - 1].Rows[0]["ID_Proceso"].ToString().Trim());
            }
            catch
            {
            }
        }
        return iva;
    }

    public string Pem_BaseDatos()
    {
        DataSet ds = infoIncidencia();
        if (ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            // clsMELVIFEN_IncidenciaDetalle uses this value as the database to query.
            return ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
        }
        else
        {
            return "";
        }
    }
}
