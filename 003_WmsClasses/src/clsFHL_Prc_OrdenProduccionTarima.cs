/*
 * Builds EXEC statements for the tarima stored procedures from the public properties and runs them
 * through a DataAccess instance against the database named in DataBase. Callers set the properties
 * first, then call a public method; each method writes oData.Sentencia and then calls GeneraSet.
 * Query methods return the DataSet directly, while AvanzaProceso reads the last returned table's
 * Error and ErrorDesc into Resultado and MensajeDeResultado. Text values are trimmed and have
 * single quotes doubled before being embedded as literals.
 */
using System;
using System.Web;
using System.Data;

using System.Data.SqlTypes;
using System.Data.SqlClient;


public class clsFHL_Prc_OrdenProduccionTarima
{

    private DataAccess oData = new DataAccess();

    public string TarimaProduccionFH { get; set; }
    public int ID_OrdenProduccionTarima { get; set; }
    public string TarimaProduccionCliente { get; set; }
    public string TarimaComponentesFH { get; set; }
    public string TarimaComponentesCliente { get; set; }
    public int ID_Proceso { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public string Opt_Clave { get; set; }
    public DateTime Opts_FFinProceso { get; set; }
    public string DataBase { get; set; }
    public DataSet Resultado { get; set; }
    public bool lanzarExcepciones { get; set; }
    public string MensajeDeResultado { get; set; }
    public string ID_Incidencia { get; set; }

    public clsFHL_Prc_OrdenProduccionTarima()
	{
	}



    public DataSet ConsultaSeguimiento()
    {
        // A null or blank Opt_Clave is sent as SQL NULL; otherwise it is trimmed and each '
        // becomes '', so O'Neil is sent as 'O''Neil'.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionTarimaSeguimientoConsulta " +
                     (Opt_Clave == null || Opt_Clave.Trim().Length == 0 ? "@Opt_Clave = NULL " : "@Opt_Clave = '" + Opt_Clave.Trim().Replace("'", "''") + "'");


        return this.GeneraSet();
    }

   public bool AvanzaProceso()
    {
        // Optional parameters are appended only when set: IDs of zero or less and
        // DateTime.MinValue are omitted, so the procedure's own defaults apply.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionTarimaSeguimientoAvanza " +
     (Opt_Clave == null || Opt_Clave.Trim().Length == 0 ? "@Opt_Clave = NULL " : "@Opt_Clave = '" + Opt_Clave.Trim().Replace("'", "''") + "'") +
        (ID_Proceso <= 0 ? "" : ",@ID_Proceso = " + ID_Proceso.ToString().Trim()) +
        (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim())+
        (Opts_FFinProceso == System.DateTime.MinValue ? "" : ",@Opts_FFinProceso = '" + Opts_FFinProceso.ToString("yyyyMMdd HH:mm:ss") + "'");

        return this.ExecConResultadoStd();

    }
    public DataSet ConsultaTarimas()
    {
        // Unlike ConsultaSeguimiento, a blank Opt_Clave is left out entirely here rather than
        // passed as NULL, and the leading comma is added only with it.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionTarimaConsulta " +
                     (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL " : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'")+
                      (Opt_Clave == null || Opt_Clave.Trim().Length == 0 ? "" : ",@Opt_Clave = '" + Opt_Clave.Trim().Replace("'", "''") + "'");
        return this.GeneraSet();
    }
    public DataSet DetalleComponentesTarima()
    {
        // ConsultaContraSolicitado is sent as 1 on every call.
        oData.Sentencia = "EXEC sp_FHL_RPT_DetalleComponentesTarima " +
                     (Opt_Clave == null || Opt_Clave.Trim().Length == 0 ? "@Opt_Clave = NULL" : "@Opt_Clave = '" + Opt_Clave.Trim().Replace("'", "''") + "'")+ ",@ConsultaContraSolicitado = 1";
        return this.GeneraSet();

    }


    
    /// <summary>
    /// DataBase is copied into oData on each call, so changing it between calls switches the
    /// target; GetData fills the new DataSet by reference.
    /// </summary>
    private DataSet GeneraSet()
    {
        DataSet ODataSet = new DataSet();

        oData.DataBase = this.DataBase;

        oData.GetData(ref ODataSet);

        return ODataSet;
    }

    private bool ExecConResultadoStd()
    {
        bool bCorrecto = false;

        try
        {
            this.Resultado = this.GeneraSet();

            // Success needs at least one table whose last table's first row has Error equal to
            // "0"; any other shape leaves bCorrecto false.
            bCorrecto = Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";
            // When there are no tables, or the last table has no rows, this indexing throws and
            // the catch path replaces Resultado.
            MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();

        }
        catch (Exception ex)
        {
            // Resultado becomes a single Error=1 row holding any message already read plus the
            // exception text; with lanzarExcepciones set, generaResultado throws instead of the
            // method returning false.
            generaResultado(1, this.MensajeDeResultado + ex.Message);
        }
        return bCorrecto;
    }

    /// <summary>
    /// Builds a one-table DataSet shaped like the procedures' Error/ErrorDesc result, so callers
    /// read local failures the same way.
    /// </summary>
    private void generaResultado(int Error, string ErrorDesc)
    {
        DataTable dtRes = new DataTable();
        dtRes.Columns.Add("Error", typeof(int));
        dtRes.Columns.Add("ErrorDesc", typeof(string));

        DataRow dr = dtRes.NewRow();
        dr["Error"] = Error;
        dr["ErrorDesc"] = ErrorDesc;
        dtRes.Rows.Add(dr);

        DataSet ds = new DataSet();
        ds.Tables.Add(dtRes);
        this.Resultado = ds;

        // Only positive codes throw, and only when lanzarExcepciones is true; otherwise failure is
        // reported through Resultado alone.
        if (Error > 0 && this.lanzarExcepciones)
        {
            throw new Exception(ErrorDesc);
        }
    }

    public DataSet BuscaTarimas()
    {
        // Arguments are positional in the order components FH, components client, production FH,
        // production client; all four properties must be non-null because each is trimmed.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionBuscaTarima '" + TarimaComponentesFH.Trim().Replace("'", "''") + "', '" + TarimaComponentesCliente.Trim().Replace("'", "''") + "', '" + TarimaProduccionFH.Trim().Replace("'", "''") + "', '" + TarimaProduccionCliente.Trim().Replace("'", "''") + "' ";

        return this.GeneraSet();
    
    }

}
