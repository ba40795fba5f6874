/*
 * Runs stored procedures for production orders and returns their result sets. Each public method
 * builds an EXEC statement from the object's properties, puts it in the shared DataAccess
 * instance, and runs it through GeneraSet. Save and action methods go through ExecConResultadoStd,
 * which reads Error and ErrorDesc from the returned set into Resultado and MensajeDeResultado;
 * query methods return the DataSet as it comes. Callers set DataBase and the relevant properties
 * first, then call a method. Integer properties at zero or below, blank strings and
 * DateTime.MinValue dates are left out of the statement or, for the leading key, sent as NULL.
 */
using System;
using System.Web;
using System.Data;

using System.Data.SqlTypes;
using System.Data.SqlClient;


public class clsFHL_Prc_OrdenProduccion : clsFHL_ClaseBase
{

    /// <summary>
    /// One DataAccess instance is reused by every method, and each call overwrites its Sentencia.
    /// This means only one statement is prepared at a time per object.
    /// </summary>
    private DataAccess oData = new DataAccess();
    /// <summary>
    /// Text of the last statement GeneraSet ran. ConsultaCabListadoGrid compares Sentencia with it
    /// to tell a statement the caller supplied from the one left over from the previous call.
    /// </summary>
    private string sentenciaGenerada;

    public clsFHL_Prc_OrdenProduccion()
	{
	}

    public bool DivideOrdenDeProduccion()
    {
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionDividir " + 
            (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") +             
            (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim());
        
        // This text only survives if the call throws, where it prefixes the exception message.
        // When a result row comes back, ExecConResultadoStd replaces it with the procedure's
        // ErrorDesc.
        this.MensajeDeResultado = "No se pudo dividir la Orden de Producción. ";
        return this.ExecConResultadoStd();
    }

    public bool Ejecuta()
    {
       
        // Unlike the other methods, the user id is always sent, even when 0, and it is written as
        // a quoted string. The incidence is appended only when it is not blank.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionEjecuta " +      
                    "@ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString() + "'" + 
                 (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'");
        this.MensajeDeResultado = "No se pudo ejecutar la Orden de Producción. ";
        return this.ExecConResultadoStd();
    }

    public bool GeneraTicketEnvio()
    {

        // A non-positive ID_OrdenProduccion is sent as NULL rather than omitted, so the procedure
        // always receives that parameter.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionTicketEnvio " +
                    "@ID_OrdenProduccion = " + (ID_OrdenProduccion <= 0 ? "NULL" : ID_OrdenProduccion.ToString()) +
                 (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString());
        this.MensajeDeResultado = "No se pudo generar la cabecera de la Orden de Salida.";
        
        return this.ExecConResultadoStd();
    }


    public bool GuardaCab()
    {
                       // The order key is sent as NULL when not positive, and every other
                       // parameter only when set. Text values are trimmed and have single quotes
                       // doubled to form SQL string literals. Dates are sent in the form yyyyMMdd
                       // HH:mm:ss.
                       oData.Sentencia = "EXEC sp_FHL_OrdenProduccion " +
                        "@ID_OrdenProduccion = " + (ID_OrdenProduccion <= 0 ? "NULL" : ID_OrdenProduccion.ToString()) +
                     (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
                     (ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + ID_Procedimiento.ToString()) +
                        (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString()) +
                        (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString()) +
                    (Opr_Referencia == null || Opr_Referencia.Trim().Length == 0 ? "" : ",@Opr_Referencia = '" + Opr_Referencia.Trim().Replace("'", "''") + "'") +
                    (Opr_FechaInicioProduccion == System.DateTime.MinValue ? "" : ",@Opr_FechaInicioProduccion = '" + Opr_FechaInicioProduccion.ToString("yyyyMMdd HH:mm:ss") + "'") +
                    (Opr_FechaTerminoProduccion == System.DateTime.MinValue ? "" : ",@Opr_FechaTerminoProduccion = '" + Opr_FechaTerminoProduccion.ToString("yyyyMMdd HH:mm:ss") + "'") +
                        (Opr_Observaciones == null || Opr_Observaciones.Trim().Length == 0 ? "" : ",@Opr_Observaciones = '" + Opr_Observaciones.Trim().Replace("'", "''") + "'");

        this.MensajeDeResultado = "No se pudo guardar la cabecera de la Orden de Producción. ";
        return this.ExecConResultadoStd();
    }


    public bool GuardaDet()
    {
        // Because zero counts and percentages are dropped, this method cannot send an explicit 0
        // for them. Opd_CantidadCajas is an int but is sent quoted. Opd_FechaCaducidad is passed
        // as the caller's text, not formatted.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionDet " +
                        "@ID_OrdenProduccionDetalle = " + (ID_OrdenProduccionDetalle <= 0 ? "NULL" : ID_OrdenProduccionDetalle.ToString()) +
                     (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
                     (ID_Producto <= 0 ? "" : ",@ID_Producto = " + ID_Producto.ToString()) +
                        (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString()) +
                        (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString()) +
                     (Opd_Cantidad <= 0 ? "" : ",@Opd_Cantidad = " + Opd_Cantidad.ToString()) +
                     (Opd_Gtin14Case == null || Opd_Gtin14Case.Trim().Length == 0 ? "" : ",@Opd_Gtin14Case = '" + Opd_Gtin14Case.Trim().Replace("'", "''") + "'") +
                     (Opd_Gtin12 == null || Opd_Gtin12.Trim().Length == 0 ? "" : ",@Opd_Gtin12 = '" + Opd_Gtin12.Trim().Replace("'", "''") + "'") +
                     (Opd_PesoEnG == null || Opd_PesoEnG.Trim().Length == 0 ? "" : ",@Opd_PesoEnG = '" + Opd_PesoEnG.Trim().Replace("'", "''") + "'") +

                     (Opd_MuestreoEnLineaPorcentaje <= 0 ? "" : ",@Opd_MuestreoEnLineaPorcentaje = " + Opd_MuestreoEnLineaPorcentaje.ToString()) +
                     (Opd_MuestreoFueraLineaPorcentaje <= 0 ? "" : ",@Opd_MuestreoFueraLineaPorcentaje = " + Opd_MuestreoFueraLineaPorcentaje.ToString()) +
                     (Opd_MaximaDuracionLoteDias <= 0 ? "" : ",@Opd_MaximaDuracionLoteDias = " + Opd_MaximaDuracionLoteDias.ToString()) +
                     (Opd_PiezasPorPersonaPorDia <= 0 ? "" : ",@Opd_PiezasPorPersonaPorDia = " + Opd_PiezasPorPersonaPorDia.ToString()) +
                     (Opd_Unidades == null || Opd_Unidades.Trim().Length == 0 ? "" : ",@Opd_Unidades = '" + Opd_Unidades.Trim().Replace("'", "''") + "'") +
                     (Opd_ConsumerCommodity == null || Opd_ConsumerCommodity.Trim().Length == 0 ? "" : ",@Opd_ConsumerCommodity = '" + Opd_ConsumerCommodity.Trim().Replace("'", "''") + "'") +
                     (Opd_CantidadCajas <= 0 ? "" : ",@Opd_CantidadCajas = '" + Opd_CantidadCajas.ToString().Trim() + "'") +
                    (Opd_FechaCaducidad == null || Opd_FechaCaducidad.Trim().Length == 0 ? "" : ",@Opd_FechaCaducidad = '" + Opd_FechaCaducidad.Trim().Replace("'", "''") + "'");

        this.MensajeDeResultado = "No se pudo guardar el Detalle de la Orden de Producción. ";
        return this.ExecConResultadoStd();
    }

    public bool GuardaOrdenProduccionSuministro()
    {
        // The supply key is sent as NULL when not positive; the incidence, product and user are
        // sent only when set.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionSuministro " +
                        "@ID_OrdenProduccionSuministro = " + (ID_OrdenProduccionSuministro <= 0 ? "NULL" : ID_OrdenProduccionSuministro.ToString()) +
                     (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
                     (ID_Producto <= 0 ? "" : ",@ID_Producto = " + ID_Producto.ToString()) +
                        (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString());

        this.MensajeDeResultado = "No se pudo guardar el Suministro de la Orden de Producción. ";
        return this.ExecConResultadoStd();
    }


    public bool GuardaEstacionProduccion()
    {
        // Links a detail row to a production station. The key is NULL when not positive, and the
        // detail, station, percentage, pallet count and user are sent only when positive.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionEstacionProduccion " +
                        "@ID_OrdenProduccionEstacionProduccion = " + (ID_OrdenProduccionEstacionProduccion <= 0 ? "NULL" : ID_OrdenProduccionEstacionProduccion.ToString()) +
                     (ID_OrdenProduccionDetalle <= 0 ? "" : ",@ID_OrdenProduccionDetalle = " + ID_OrdenProduccionDetalle.ToString()) +
                     (ID_EstacionProduccion <= 0 ? "" : ",@ID_EstacionProduccion = " + ID_EstacionProduccion.ToString()) +
                     (Ope_Porcentaje <= 0 ? "" : ",@Ope_Porcentaje = " + Ope_Porcentaje.ToString()) +
                     (Ope_CantidadTarimas <= 0 ? "" : ",@Ope_CantidadTarimas = " + Ope_CantidadTarimas.ToString()) +
                        (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString());

        this.MensajeDeResultado = "No se pudo guardar la asignación de Estacion de Produccion. ";
        return this.ExecConResultadoStd();
    }

    /// <summary>
    /// The incidence is always sent, as NULL when blank. The concept, clearance date and user are
    /// appended only when set.
    /// </summary>
    public bool GuardaSeleccionDespejeLinea()
    {
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionDespejeLinea " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") + 
                        (ID_DespejeLineaConcepto > 0 ? ",@ID_DespejeLineaConcepto = " + this.ID_DespejeLineaConcepto.ToString().Trim() : "" )+
                        (Odl_FechaDespejeLinea == System.DateTime.MinValue ? "" : ",@Odl_FechaDespejeLinea = '" + Odl_FechaDespejeLinea.ToString("yyyyMMdd HH:mm:ss") + "'")+                        
                        (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim());

        this.MensajeDeResultado = "No se pudo eliminar la selección de Despeje de Linea. ";
        return this.ExecConResultadoStd();
    }



public bool EliminaSeleccionDespejeLinea()
{
    // Sends only the incidence, as NULL when blank.
    oData.Sentencia = "EXEC sp_FHL_OrdenProduccionDespejeLineaEliminaSeleccion " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'");

    this.MensajeDeResultado = "No se pudo eliminar la selección de Despeje de Linea. ";
    return this.ExecConResultadoStd();
}



/// <summary>
/// Returns the procedure's rows unchanged. The key is NULL when not positive, and the incidence
/// filter is added only when not blank.
/// </summary>
public DataSet ConsultaEstacionProduccion()
    {
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionEstacionProduccionConsulta " +
                        "@ID_OrdenProduccionEstacionProduccion = " + (ID_OrdenProduccionEstacionProduccion <= 0 ? "NULL" : ID_OrdenProduccionEstacionProduccion.ToString()) +
                     (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'");

        return this.GeneraSet();
    }

    public DataSet ConsultaOrdenProduccionSuministro()
    {
        // Same key and incidence handling as the save method, with an optional product filter.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionSuministroConsulta " +
                        "@ID_OrdenProduccionSuministro = " + (ID_OrdenProduccionSuministro <= 0 ? "NULL" : ID_OrdenProduccionSuministro.ToString()) +
                     (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
                     (ID_Producto <= 0 ? "" : ",@ID_Producto = " + ID_Producto.ToString());

        return this.GeneraSet();
    }

   public DataSet ConsultaCabListadoGrid()
    {
         // Builds the same header query as ConsultaCab, using FechaInicioConsulta and
         // FechaTerminoConsulta as @Opr_FechaInicio and @Opr_FechaTermino.
         oData.Sentencia = "EXEC sp_FHL_OrdenProduccionConsulta " +
                        "@ID_OrdenProduccion = " + (ID_OrdenProduccion <= 0 ? "NULL" : ID_OrdenProduccion.ToString()) +
                     (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
                     (ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + ID_Procedimiento.ToString()) +
                        (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString()) +
                     (Opr_Referencia == null || Opr_Referencia.Trim().Length == 0 ? "" : ",@Opr_Referencia = '" + Opr_Referencia.Trim().Replace("'", "''") + "'") +
                     (FechaInicioConsulta == System.DateTime.MinValue ? "" : ",@Opr_FechaInicio = '" + FechaInicioConsulta.ToString("yyyyMMdd HH:mm:ss") + "'") +
                     (FechaTerminoConsulta == System.DateTime.MinValue ? "" : ",@Opr_FechaTermino = '" + FechaTerminoConsulta.ToString("yyyyMMdd HH:mm:ss") + "'");

        // If the caller put non-blank text in Sentencia that differs from the last generated
        // statement, that text runs instead. GeneraSet then sets both Sentencia and
        // sentenciaGenerada to it, so the next call builds its own statement again unless
        // Sentencia is changed once more.
        if (this.Sentencia != null && this.Sentencia.Trim().Length > 0 && this.Sentencia != sentenciaGenerada)
        {
            oData.Sentencia = Sentencia;
        }
        return this.GeneraSet();
    }

   public DataSet ConsultaDisponible()
    {
        // Always adds @DevuelveSet = 1 after the incidence parameter, which is sent as NULL when
        // blank.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionConsultaDisponible " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") +  ",@DevuelveSet = 1";
        return GeneraSet();
    }

   public DataSet ConsultaPropuestos()
   {
       // Sends only the incidence, as NULL when blank.
       oData.Sentencia = "EXEC sp_FHL_OrdenProduccionSugerido " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'");
       return GeneraSet();
   }


   public DataSet ConsultaValidacionBasica()
   {
       // Same shape as ConsultaDisponible: incidence or NULL, followed by @DevuelveSet = 1.
       oData.Sentencia = "EXEC sp_FHL_OrdenProduccionValidacionBasica " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") + ",@DevuelveSet = 1";
       return GeneraSet();
   }

   public DataSet ConsultaEstacionProduccionValida()
   {
       // Also adds @DevuelveSet = 1. Note that the procedure name here has no sp_FHL_ prefix.
       oData.Sentencia = "EXEC sp_OrdenProduccionEstacionProduccionValida " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'")+ ",@DevuelveSet = 1";
       return GeneraSet();
   }
    public DataSet ConsultaCab()
    {
        // Same filters as ConsultaCabListadoGrid, without the caller-supplied statement override.
        // OPEnEjecucion uses this method.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionConsulta " +
                        "@ID_OrdenProduccion = " + (ID_OrdenProduccion <= 0 ? "NULL" : ID_OrdenProduccion.ToString()) +
                     (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
                     (ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + ID_Procedimiento.ToString()) +
                        (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString()) +
                     (Opr_Referencia == null || Opr_Referencia.Trim().Length == 0 ? "" : ",@Opr_Referencia = '" + Opr_Referencia.Trim().Replace("'", "''") + "'") +
                     (FechaInicioConsulta == System.DateTime.MinValue ? "" : ",@Opr_FechaInicio = '" + FechaInicioConsulta.ToString("yyyyMMdd HH:mm:ss") + "'") +
                     (FechaTerminoConsulta == System.DateTime.MinValue ? "" : ",@Opr_FechaTermino = '" + FechaTerminoConsulta.ToString("yyyyMMdd HH:mm:ss") + "'");
        
        return this.GeneraSet();
    }

  public DataSet ConsultaTarimas()
    {
        // Both parameters are optional, and the comma is inserted only when the incidence is
        // present. With incidence blank and station 5 the call is "EXEC
        // sp_FHL_OrdenProduccionTarimaConsulta @ID_OrdenProduccionEstacionProduccion = 5". With
        // neither set, the procedure runs with no arguments.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionTarimaConsulta " +
                        (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'")+
                     (ID_OrdenProduccionEstacionProduccion <= 0 ? "" : (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",") + "@ID_OrdenProduccionEstacionProduccion = " + ID_OrdenProduccionEstacionProduccion.ToString());


        return this.GeneraSet();
    }
    

   public DataSet ConsultaDespejeDeLinea()
    {
        // The incidence is sent as NULL when blank, so the procedure always gets the parameter.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionDespejeLineaConsulta " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL " : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'");


        return this.GeneraSet();
    }

   public DataSet ConsultaTarimasAProducir()
   {
       // Uses the same optional-comma pattern as ConsultaTarimas, here with the detail id as the
       // second parameter.
       oData.Sentencia = "EXEC sp_FHL_OrdenProduccionTarimasAProducir " +
                       (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
                    (ID_OrdenProduccionDetalle <= 0 ? "" : (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",") + "@ID_OrdenProduccionDetalle = " + ID_OrdenProduccionDetalle.ToString());


       return this.GeneraSet();
   }
   public DataSet ConsultaDet()
    {
        
        // The detail key is NULL when not positive, and the incidence is added only when not
        // blank.
        oData.Sentencia = "EXEC sp_FHL_OrdenProduccionDetConsulta " +
                     "@ID_OrdenProduccionDetalle = " + (ID_OrdenProduccionDetalle <= 0 ? "NULL" : ID_OrdenProduccionDetalle.ToString()) +
                  (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'");
        return GeneraSet();
    }

    /// <summary>
    /// Single point where every statement runs. Every public method ends here, directly or through
    /// ExecConResultadoStd.
    /// </summary>
    private DataSet GeneraSet()
    {
        DataSet ODataSet = new DataSet();

        // Copied on every call, so changing DataBase between calls redirects later statements.
        oData.DataBase = this.DataBase;

        oData.GetData(ref ODataSet);

        // Recording the statement in both places makes them equal. This is what lets
        // ConsultaCabListadoGrid ignore a Sentencia that was only echoed back from the previous
        // call.
        this.Sentencia = oData.Sentencia;
        sentenciaGenerada = oData.Sentencia;

        return ODataSet;
    }

    /// <summary>
    /// Success means the first row of the last returned table has an Error column whose text is
    /// "0".
    /// </summary>
    private bool ExecConResultadoStd()
    {
        bool bCorrecto = false;

        try 
        {
            this.Resultado = this.GeneraSet();

            // The last table is used, not the first. A procedure that returns several sets must
            // therefore put its status row at the end.
            bCorrecto = Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";
            // Any ErrorDesc found replaces MensajeDeResultado, including on success. If there is
            // no table or row, this line throws into the catch block, and false is returned.
            MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();

        }
        catch (Exception ex)
        {
            // Replaces Resultado with a one-row set holding Error 1 and the prefixed exception
            // message. With lanzarExcepciones on, that message is thrown again to the caller.
            generaResultado(1, this.MensajeDeResultado + ex.Message);
        }
        return bCorrecto;
    }

    /// <summary>
    /// Builds a DataSet with the same Error and ErrorDesc columns a procedure returns, so callers
    /// read Resultado the same way after a failure.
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

        // Only errors above zero are thrown, and only when lanzarExcepciones is true. Otherwise
        // the caller must check the returned flag or Resultado.
        if (Error > 0 && this.lanzarExcepciones)
        {
            throw new Exception(ErrorDesc);
        }
    }

    /// <summary>
    /// Runs ConsultaCab with the current properties, which also overwrites Sentencia. It returns
    /// true when CantidadTarimas in the first row of the last table is non-null, non-blank and
    /// parses to an integer above 0. Text that is not an integer makes int.Parse throw.
    /// </summary>
    private bool OPEnEjecucion()
    {
        DataSet dsCab = this.ConsultaCab();

        return dsCab != null && dsCab.Tables.Count > 0 && dsCab.Tables[dsCab.Tables.Count-1].Rows.Count > 0 && dsCab.Tables[dsCab.Tables.Count-1].Rows[0]["CantidadTarimas"] != DBNull.Value &&
            dsCab.Tables[dsCab.Tables.Count-1].Rows[0]["CantidadTarimas"].ToString().Trim().Length > 0 && int.Parse(dsCab.Tables[dsCab.Tables.Count-1].Rows[0]["CantidadTarimas"].ToString().Trim()) > 0;
    }

    /// <summary>
    /// In all methods, integer ids of zero or below count as not set.
    /// </summary>
    public int ID_OrdenProduccion { get; set; }
    public string ID_Incidencia { get; set; }
    public int ID_Procedimiento { get; set; }
    public int ID_Estatus { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public string Opr_Referencia { get; set; }
    /// <summary>
    /// DateTime.MinValue, the default for an unset DateTime, counts as not set and is not sent.
    /// </summary>
    public DateTime Opr_FechaInicioProduccion { get; set; }
    public DateTime Opr_FechaTerminoProduccion { get; set; }
    public string Opr_Observaciones { get; set; }

    /// <summary>
    /// Used only as query filters. They are not saved with the order.
    /// </summary>
    public DateTime FechaInicioConsulta { get; set; }
    public DateTime FechaTerminoConsulta { get; set; }
    public int ID_OrdenProduccionDetalle { get; set; }
    public int ID_Producto { get; set; }
    public int Opd_Cantidad { get; set; }
    public int Opd_CantidadCajas { get; set; }
    public string Opd_Gtin14Case { get; set; }
    public string Opd_Gtin12 { get; set; }
    public string Opd_PesoEnG { get; set; }
    public int Opd_MuestreoEnLineaPorcentaje { get; set; }
    public int Opd_MuestreoFueraLineaPorcentaje { get; set; }
    

    public int ID_OrdenProduccionEstacionProduccion { get; set; }
    public int Ope_Porcentaje { get; set; }
    public int Ope_CantidadTarimas { get; set; }
    public int ID_EstacionProduccion { get; set; }
    public int ID_OrdenProduccionTarima { get; set; }
    public int ID_DespejeLineaConcepto { get; set; }
    public int ID_OrdenProduccionSuministro { get; set; }

    public string DataBase { get; set; }
    /// <summary>
    /// After a save or action method, holds either the procedure's returned set or the one-row set
    /// built by generaResultado.
    /// </summary>
    public DataSet Resultado { get; set; }
    /// <summary>
    /// Defaults to false, so failures are reported only through the return value and Resultado
    /// unless the caller turns this on.
    /// </summary>
    public bool lanzarExcepciones { get; set; }
    /// <summary>
    /// Holds the procedure's ErrorDesc after a call, or the method's fixed prefix plus the
    /// exception text if the call threw.
    /// </summary>
    public string MensajeDeResultado { get; set; }


    public string Opd_Unidades{get;set;}
    public string Opd_ConsumerCommodity{get;set;}
    public int Opd_MaximaDuracionLoteDias{get;set;}
    public int Opd_PiezasPorPersonaPorDia{get;set;}
    /// <summary>
    /// After any call, holds the last statement run. A caller can also set it to override the
    /// statement in ConsultaCabListadoGrid.
    /// </summary>
    public string Sentencia { get; set; }

    /// <summary>
    /// Every read runs a database query through OPEnEjecucion and changes Sentencia. The setter
    /// does nothing.
    /// </summary>
    public bool EnEjecucion { get { return this.OPEnEjecucion();} private set { } }
    public DateTime Odl_FechaDespejeLinea { get; set; }
    /// <summary>
    /// Kept as a string and sent as given after trimming and doubling single quotes; it is not
    /// parsed as a date.
    /// </summary>
    public string Opd_FechaCaducidad { get; set; }
}
