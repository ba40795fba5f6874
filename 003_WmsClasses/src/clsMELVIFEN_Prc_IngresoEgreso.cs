/*
 * Builds stored-procedure calls for income and expense records from the object's properties,
 * stores each one in the inherited Sentencia and runs it through the inherited GeneraSet
 * (returning a DataSet) or ExecConResultadoStd (returning a Boolean). Callers set the properties
 * first and then call one method. Each method reads the properties at call time, so one instance
 * can serve several calls by changing properties in between. Text goes through SqlTexto before it
 * is placed between single quotes. Many numeric and date values are sent as NULL, or left out of
 * the call, when they are zero, negative or DateTime.MinValue. The billing methods add extra
 * arguments only when the inherited BaseDeDatos equals "FH_CLIENTE".
 */
using System;
using System.Data;
using System.Web;

/// <summary>
/// Sentencia, BaseDeDatos, GeneraSet, ExecConResultadoStd and generaResultado are not declared
/// here, so they come from clsFHL_ClaseBase.
/// </summary>
public class clsMELVIFEN_Prc_IngresoEgreso: clsFHL_ClaseBase
{
    public clsMELVIFEN_Prc_IngresoEgreso()
	{
    }

    #region Propiedades

    public enum TipoOperacion
    {
        Calculo =1,
        Reporte,
        Agrupado
    };

    public int ID_IngresoEgreso { get; set; }
    public string ID_Incidencia { get; set; }
    public int ID_PersonaRegistra { get; set; }
    public int ID_PersonaAutoriza { get; set; }
    public int ID_Concepto { get; set; }
    public int ID_Estatus { get; set; }
    public int ID_EstatusRegistro { get; set; }
    public int ID_IngresoEgresoTipo { get; set; }
    public int ID_EntidadNegocio { get; set; }
    public int ID_PersonaEntidad { get; set; }
    public int ID_Moneda { get; set; }
    public int ID_Empresa { get; set; }
    public int ID_EntidadCuentaContable { get; set;}
    public int ID_GrupoImpuesto { get; set; }
    public int ID_Mes { get; set; }
    public string Ieg_Documento { get; set; }
    /// <summary>
    /// Unlike the ID fields, only a negative quantity becomes NULL, so 0 is sent as 0.
    /// </summary>
    public int Ieg_Cantidad { get; set; }
    /// <summary>
    /// The float amounts are never sent as NULL; GuardaIngresoEgreso always formats them with two
    /// decimals, so 12.345 becomes 12.35 (or 12.34, depending on float rounding).
    /// </summary>
    public float Ieg_PrecioUnitario { get; set; }
    public float Ieg_IvaUnitario { get; set; }
    public float Ieg_Importe { get; set; }
    public float Ieg_ImporteConIva { get; set; }
    public float Ieg_Iva { get; set; }
    public DateTime Ieg_FechaGasto { get; set; }
    public DateTime Ieg_FechaRegistro { get; set; }
    public DateTime Ieg_FechaAutorizacion { get; set; }
    /// <summary>
    /// The Ax numbers become NULL when they are zero or less in GuardaIngresoEgreso, but
    /// ActualizaDatosAxIngresoEgreso sends them exactly as they are.
    /// </summary>
    public double Ieg_AxConsecutivoPV { get; set; }
    public double Ieg_AxNoInventario { get; set; }
    public int Ieg_AxNoLinea { get; set; }
    public double Ieg_AxSigAsiento { get; set; }
    public double Ieg_AxRecID { get; set; }
    public int Ieg_AxRecIDPadre { get; set; }
    public string Ieg_FolioGasto { get; set; }
    /// <summary>
    /// This date is held as text and sent as given after quote escaping, with no reformatting.
    /// </summary>
    public string Ieg_FechaEnvioAxapta { get; set; }
    /// <summary>
    /// Defaults to 0 and is left out of the save only when negative, so an unset value is still
    /// sent as 0.00.
    /// </summary>
    public float Ieg_MontoSolicitado { get; set; }
    public string ErrorIngresoEgreso { get;  set; }
    /// <summary>
    /// Only GuardaIngresoEgreso reads these two properties; the billing methods take parameters
    /// with the same names, and those hide them.
    /// </summary>
    public DateTime FechaInicio { get; set; }
    public DateTime FechaTermino { get; set; }
    /// <summary>
    /// Reads and writes the inherited BaseDeDatos, which ConsultaIngresoEgresoParaEnvio and
    /// MELVIFEN_RTP_Facturacion_Std compare with "FH_CLIENTE".
    /// </summary>
    public string BasedeDatos
    {
        get
        {
            return BaseDeDatos;

        }
        set
        {
            BaseDeDatos = value;

        }
    }

    #endregion

    /// <summary>
    /// Doubles each single quote so the text stays inside one SQL literal; "O'Hara" becomes
    /// "O''Hara". Null returns null, and concatenating null adds nothing, so a null value ends up
    /// as an empty literal ''.
    /// </summary>
    private static string SqlTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public DataSet ConsultaIngresoEgreso()
    {
        // Blank or all-space ID_Incidencia becomes NULL and an ID of zero or less becomes NULL;
        // for example "  " and 5 give "EXEC sp_MELVIFEN_IngresoEgresoConsulta NULL,5".
        // ID_Incidencia must not be null, because Trim is called on it.
        Sentencia = "EXEC sp_MELVIFEN_IngresoEgresoConsulta " + (ID_Incidencia.Trim()==""?"NULL":"'"+ SqlTexto(ID_Incidencia.Trim()) + "'") + "," + (ID_IngresoEgreso <= 0 ? "NULL" : ID_IngresoEgreso.ToString());
        return GeneraSet();
    }

    public DataSet ConsultaInactivosPorTicket()
    {
        // When ID_Incidencia is blank, no argument is written at all, so the procedure runs with
        // none rather than with NULL.
        Sentencia = "EXEC sp_MELVIFEN_IngresoEgresoConsultaInactivos " + (ID_Incidencia.Trim() == "" ? "" : "@ID_Incidencia = '" + SqlTexto(ID_Incidencia.Trim()) + "'" );
        return GeneraSet();
    }

    public DataSet ConsultaIncidenciaInfo()
    {
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaInfo " + (ID_Incidencia.Trim() == "" ? "NULL" : "'" + SqlTexto(ID_Incidencia.Trim()) + "'");
        return GeneraSet();
    }

    public DataSet ConsultaIngresoEgresoTipo()
    {
        Sentencia = "EXEC sp_MELVIFEN_IngresoEgresoTipoConsulta ";

        return GeneraSet();
    }

    public Boolean GuardaIngresoEgreso()
    {
        // Arguments are passed by name. ID fields of zero or less and empty strings become NULL,
        // and dates equal to DateTime.MinValue become NULL. The last eight arguments are left out
        // entirely when unset, so the procedure uses its own handling for absent values.
        // @Id_Incidencia is always quoted, and @Ieg_AxRecID is cast to long, which drops any
        // fraction: 123.9 becomes 123. @ID_PersonaEntidad is written inside quotes even though it
        // is a number.
        Sentencia = "EXEC sp_MELVIFEN_IngresoEgreso @Id_IngresoEgreso = " + ID_IngresoEgreso.ToString() +
                                                ",@Id_Incidencia = '" + SqlTexto(ID_Incidencia.Trim()) + "'" +
                                                ",@Id_PersonaRegistra = " + (ID_PersonaRegistra <= 0 ? "NULL" : ID_PersonaRegistra.ToString()) +
                                                ",@Id_PersonaAutoriza = " + (ID_PersonaAutoriza <= 0 ? "NULL" : ID_PersonaAutoriza.ToString()) +
                                                ",@ID_Concepto = " + (ID_Concepto <= 0 ? "NULL" : ID_Concepto.ToString()) +
                                                ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
                                                ",@Ieg_Documento = " + (Ieg_Documento == null || Ieg_Documento.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(Ieg_Documento.Trim()) + "'") +
                                                ",@Ieg_Cantidad = " + (Ieg_Cantidad < 0 ? "NULL" : Ieg_Cantidad.ToString()) +
                                                ",@Ieg_PrecioUnitario = " + Ieg_PrecioUnitario.ToString("0.00") +
                                                ",@Ieg_Importe = " + Ieg_Importe.ToString("0.00") +
                                                ",@Ieg_ImporteConIva = " + Ieg_ImporteConIva.ToString("0.00") +
                                                ",@Ieg_Iva = " + Ieg_Iva.ToString("0.00") +
                                                ",@Ieg_FechaGasto = " + (Ieg_FechaGasto == DateTime.MinValue ? "NULL" : "'" + Ieg_FechaGasto.ToString("yyyyMMdd HH:mm") + "'") +
                                                ",@Ieg_FechaAutorizacion = " + (Ieg_FechaAutorizacion == DateTime.MinValue ? "NULL" : "'" + Ieg_FechaAutorizacion.ToString("yyyyMMdd HH:mm") + "'") +
                                                ",@Id_IngresoEgresoTipo = " + (ID_IngresoEgresoTipo <= 0 ? "NULL" : ID_IngresoEgresoTipo.ToString()) +
                                                ",@ID_EntidadNegocio = " + (ID_EntidadNegocio <= 0 ? "NULL" : ID_EntidadNegocio.ToString()) +
                                                ",@ID_EstatusRegistro = " + (ID_EstatusRegistro <= 0 ? "NULL" : ID_EstatusRegistro.ToString()) +
                                                ",@Ieg_IvaUnitario = " + Ieg_IvaUnitario.ToString("0.00") +
                                                ",@ID_GrupoImpuesto = " + (ID_GrupoImpuesto <= 0 ? "NULL" : ID_GrupoImpuesto.ToString()) +
                                                ",@ID_Moneda = " + (ID_Moneda <= 0 ? "NULL" : ID_Moneda.ToString()) +
                                                ",@Ieg_MesAplicacion = " + (ID_Mes <= 0 ? "NULL" : ID_Mes.ToString()) +
                                                ",@Ieg_AxConsecutivoPV = " + (Ieg_AxConsecutivoPV <= 0 ? "NULL" : Ieg_AxConsecutivoPV.ToString()) +
                                                ",@Ieg_AxNoInventario = " + (Ieg_AxNoInventario <= 0 ? "NULL" : Ieg_AxNoInventario.ToString()) +
                                                ",@Ieg_AxNoLinea = " + (Ieg_AxNoLinea <= 0 ? "NULL" : Ieg_AxNoLinea.ToString()) +
                                                ",@Ieg_AxSigAsiento = " + (Ieg_AxSigAsiento <= 0 ? "NULL" : Ieg_AxSigAsiento.ToString()) +
                                                ",@Ieg_AxRecID = " + (Ieg_AxRecID <= 0 ? "NULL" : ((long)Ieg_AxRecID).ToString()) +
                                                ",@Ieg_FechaEnvioAxapta = " + (Ieg_FechaEnvioAxapta == null || Ieg_FechaEnvioAxapta.Trim().Length <= 0 ? "NULL" : "'" + SqlTexto(Ieg_FechaEnvioAxapta) + "'") +
                                                (FechaInicio == DateTime.MinValue ? "" : ",@FechaInicio = '" + FechaInicio.ToString("yyyyMMdd HH:mm:ss") + "'") +
                                                (FechaTermino == DateTime.MinValue ? "" : ",@FechaTermino = '" + FechaTermino.ToString("yyyyMMdd HH:mm:ss") + "'") +
                                                (Ieg_AxRecIDPadre <= 0 ? "" : ",@Ieg_AxRecIDPadre = " + Ieg_AxRecIDPadre.ToString()) +
                                                (Ieg_FolioGasto == null || Ieg_FolioGasto.Trim().Length == 0 ? "" : ",@Ieg_FolioGasto = '" + SqlTexto(Ieg_FolioGasto.Trim()) + "'") +
                                                (ID_PersonaEntidad <= 0 ? "" : ",@ID_PersonaEntidad = '" + ID_PersonaEntidad.ToString() + "'") +
                                                (Ieg_MontoSolicitado < 0 ? "" : ",@Ieg_MontoSolicitado = " + Ieg_MontoSolicitado.ToString("0.00")) +
                                                (ID_Empresa <= 0 ? "" : ",@ID_Empresa = " + ID_Empresa.ToString()) +
                                                (ID_EntidadCuentaContable <= 0 ? "" : ",@ID_EntidadCuentaContable = " + ID_EntidadCuentaContable.ToString()) ;

        // Returns whatever the inherited ExecConResultadoStd decides about the procedure's result;
        // this method does no checking of its own.
        return ExecConResultadoStd();

    }

    public Boolean cambiaEstatusIngresoEgreso()
    {
        // Positional arguments in the order ID, incidence, status, with none of the NULL mapping
        // used elsewhere, so 0 is sent as 0 and a null incidence becomes ''.
        Sentencia = "Exec ActualizaEstatusIngresoEgreso " + ID_IngresoEgreso.ToString() + ",'" + SqlTexto(ID_Incidencia) + "'," + ID_Estatus.ToString();

        return ExecConResultadoStd();

    }
    public bool ActualizaDatosAxIngresoEgreso()
    {
        // The four Ax values follow the record ID in this fixed order, and doubles are written
        // with their default ToString.
        Sentencia = "Exec sp_MELVIFEN_ActualizaAxIngresoEgreso " + ID_IngresoEgreso.ToString() + "," + Ieg_AxConsecutivoPV.ToString() + "," + Ieg_AxNoInventario.ToString() + "," + Ieg_AxNoLinea.ToString() + "," + Ieg_AxSigAsiento.ToString();

        return ExecConResultadoStd();
    }


    #region facturacionEnvioCuentas

    public DataSet ConsultaPendientesxEnviar(DateTime FechaInicio, DateTime FechaTermino, string Referencia)
    {

        // Both dates use the yyyyMMdd HH:mm format, which drops the seconds. ID_Estatus comes from
        // the property, while the dates and Referencia come from the arguments.
        Sentencia = "exec sp_MELVIFEN_PrcPedidoVentaConsulta '" + String.Format("{0:yyyyMMdd HH:mm}", FechaInicio) + "','" + String.Format("{0:yyyyMMdd HH:mm}", FechaTermino) + "'," + ID_Estatus + ",'" + SqlTexto(Referencia) + "'";

        return GeneraSet();
    }

    public DataSet ConsultaIngresoEgresoParaEnvio(TipoOperacion Tipo, DateTime FechaInicio, DateTime FechaTermino, string Referencia)
    {

        int r;
        // Turns the enum into 1, 2 or 3 for @ID_Reporte; for example, TipoOperacion.Reporte gives
        // "@ID_Reporte = 2".
        r = (int)Tipo;
        // An exact, case-sensitive string match; only that database gets the extra
        // @ID_EntidadNegocioFiltro and @ID_PersonaEntidad arguments.
        if (BaseDeDatos == "FH_CLIENTE")
        {
            Sentencia = "exec sp_MELVIFEN_FacturacionEnvioCuentas " +
           "@ID_Reporte = " + r + "," +
           "@ID_Incidencia = '" + SqlTexto(ID_Incidencia) + "'," +
           "@ID_PersonaRegistra = " + ID_PersonaRegistra + "," +
           "@FechaInicio = '" + String.Format("{0:yyyyMMdd HH:mm}", FechaInicio) + "'," +
           "@FechaTermino = '" + String.Format("{0:yyyyMMdd HH:mm}", FechaTermino) + "'," +
           "@ID_Estatus = " + ID_Estatus.ToString() + "," +
           "@Referencia = '" + SqlTexto(Referencia) + "'," +
           "@ID_EntidadNegocioFiltro = NULL," +
           "@ID_PersonaEntidad = " + (ID_PersonaEntidad <= 0 ? "NULL" : ID_PersonaEntidad.ToString());
        }
        else
        {
            // The same call without the last two arguments, for any other database name.
            Sentencia = "exec sp_MELVIFEN_FacturacionEnvioCuentas " +
           "@ID_Reporte = " + r + "," +
           "@ID_Incidencia = '" + SqlTexto(ID_Incidencia) + "'," +
           "@ID_PersonaRegistra = " + ID_PersonaRegistra + "," +
           "@FechaInicio = '" + String.Format("{0:yyyyMMdd HH:mm}", FechaInicio) + "'," +
           "@FechaTermino = '" + String.Format("{0:yyyyMMdd HH:mm}", FechaTermino) + "'," +
           "@ID_Estatus = " + ID_Estatus.ToString() + "," +
           "@Referencia = '" + SqlTexto(Referencia) + "'";
        }
        return GeneraSet();
    }

    public bool MELVIFEN_RTP_Facturacion_Std(DateTime FechaInicio, DateTime FechaTermino, string Referencia)
    {
        bool res = false;

        if (BaseDeDatos == "FH_CLIENTE")
        {
            // Unlike ConsultaIngresoEgresoParaEnvio, blank text, IDs of zero or less and MinValue
            // dates become NULL, and the incidence and reference are trimmed.
            Sentencia = " EXEC sp_MELVIFEN_RTP_Facturacion_Std " +
                         "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(ID_Incidencia.Trim()) + "'") + "," +
                         "@ID_PersonaRegistra = " + (ID_PersonaRegistra <= 0 ? "NULL" : ID_PersonaRegistra.ToString()) + "," +
                         "@FechaInicio = " + (FechaInicio == DateTime.MinValue ? "NULL" : "'" + FechaInicio.ToString("yyyyMMdd HH:mm") + "'") + "," +
                         "@FechaTermino = " + (FechaTermino == DateTime.MinValue ? "NULL" : "'" + FechaTermino.ToString("yyyyMMdd HH:mm") + "'") + "," +
                         "@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) + "," +
                         "@Referencia = " + (Referencia == null || Referencia.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(Referencia.Trim()) + "'") + "," +
                         "@ID_PersonaEntidad = " + (ID_PersonaEntidad <= 0 ? "NULL" : ID_PersonaEntidad.ToString());
        }
        else
        {
            Sentencia = " EXEC sp_MELVIFEN_RTP_Facturacion_Std " +
                         "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(ID_Incidencia.Trim()) + "'") + "," +
                         "@ID_PersonaRegistra = " + (ID_PersonaRegistra <= 0 ? "NULL" : ID_PersonaRegistra.ToString()) + "," +
                         "@FechaInicio = " + (FechaInicio == DateTime.MinValue ? "NULL" : "'" + FechaInicio.ToString("yyyyMMdd HH:mm") + "'") + "," +
                         "@FechaTermino = " + (FechaTermino == DateTime.MinValue ? "NULL" : "'" + FechaTermino.ToString("yyyyMMdd HH:mm") + "'") + "," +
                         "@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) + "," +
                         "@Referencia = " + (Referencia == null || Referencia.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(Referencia.Trim()) + "'");

        }
        // The DataSet that GeneraSet returns is thrown away; the caller only learns whether the
        // call completed without an exception.
        try
        {
            GeneraSet();
            res = true;
        }
        catch (Exception Exception)
        {

             // Records the failure through the inherited generaResultado with error code 1, and
             // res stays false.
             generaResultado(1, "No se pudo generar el DataSet. " + Exception.Message);
        }

        return res;
    }

    public DataSet ConsultaCruceCompartivo(string FechaInicio, string FechaTermino, string Referencia)
    {
        // The dates arrive as strings and are passed as given after quote escaping, so the caller
        // decides their format; note that Referencia comes first here.
        Sentencia = "exec sp_MELVIFEN_RPT_ImportacionFacturacion  '" + SqlTexto(Referencia) + "','" + SqlTexto(FechaInicio) + "','" + SqlTexto(FechaTermino) + "'";

        return GeneraSet();
    }
    #endregion


}
