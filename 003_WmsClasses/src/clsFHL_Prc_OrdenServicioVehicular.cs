/*
 * Builds T-SQL EXEC strings for vehicle service orders from the public properties. Each method
 * assigns its string to the inherited Sentencia and runs it through the inherited GeneraSet,
 * returning the resulting DataSet. Callers set the properties first and then call a load, save or
 * notify method, and each method reads the property values current at call time. Text values pass
 * through EscapaSql before being quoted, and unset integer IDs and dates are sent as SQL NULL. The
 * start-of-service notification reuses the header query, renders its rows as an HTML table and
 * hands the result to ClsUtilities for sending.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;

public class clsFHL_Prc_OrdenServicioVehicular : clsFHL_ClaseBase
{

    #region "Variables"
    /// <summary>
    /// Helper used here only to send the notification mail.
    /// </summary>
    private ClsUtilities loUtils = new ClsUtilities();   
    #endregion

    #region "Constructor"
    public clsFHL_Prc_OrdenServicioVehicular()
	{

	}
    #endregion

    #region "Métodos"
    /// <summary>
    /// Doubles each single quote so a value can sit inside a quoted T-SQL literal, e.g. a'b becomes
    /// a''b, and turns null into an empty string. It does not add the surrounding quotes; each
    /// caller adds them.
    /// </summary>
    private static string EscapaSql(string nValor)
    {
        return (nValor == null) ? "" : nValor.Replace("'", "''");
    }
    public DataSet CargaVehiculoProcedimiento()
    {
        // The procedure ID is appended as a bare number, so 0 is sent as 0 rather than NULL.
        Sentencia = "sp_FHL_CargaComboVehiculoProcedimiento " + ID_Procedimiento.ToString();
        return this.GeneraSet();
    }
    public DataSet CargaOrdenServicioVehicular()
    {
        DateTime lFecha;
        // Every filter is optional. IDs of 0 or less, blank strings, and dates that are unparsable
        // or equal to DateTime.MinValue are all sent as NULL. Dates use the unseparated yyyyMMdd
        // HH:mm:ss form. SoloMantto is always sent, as 1 or 0.
        Sentencia = "EXEC sp_FHL_OrdenServicioVehicularCab @ID_OrdenServicioVehicular = " + ((ID_OrdenServicioVehicular <= 0) ? "NULL" : ID_OrdenServicioVehicular.ToString().Trim()) +
            ",@ID_Incidencia = " + ((ID_Incidencia != null && ID_Incidencia.Trim().Length > 0) ? "'" + EscapaSql(ID_Incidencia.ToString().Trim()) + "'" : "NULL")
            + ",@ID_Estatus = " + ((ID_Estatus) <= 0 ? "NULL" : ID_Estatus.ToString().Trim())
            + ",@FechaInicio = " + ((DateTime.TryParse(FechaInicio, out lFecha)) ? ((lFecha != DateTime.MinValue) ? "'" + lFecha.ToString("yyyyMMdd HH:mm:ss") + "'" : "NULL") : "NULL")
            + ",@FechaTermino = " + ((DateTime.TryParse(FechaTermino, out lFecha)) ? ((lFecha != DateTime.MinValue) ? "'" + lFecha.ToString("yyyyMMdd HH:mm:ss") + "'" : "NULL") : "NULL")
            + ",@Referencia = " + ((Referencia != null && Referencia.Trim().Length > 0) ? "'" + EscapaSql(Referencia.ToString().Trim()) + "'" : "NULL")
            + ",@SoloMantto = " + ((SoloMantto == true) ? "1" : "0")   
            + ",@ID_Vehiculo = " + ((ID_Vehiculo <= 0) ? "NULL" : ID_Vehiculo.ToString().Trim());
        
        return this.GeneraSet();
    }   
    public DataSet CargaIVA()
    {
        Sentencia = "sp_FHL_ConsultaIVA ";
        return this.GeneraSet();
    }   
    public DataSet CargaProcesosProcedimientos()
    {
        Sentencia = "Execute sp_FHL_CargaGridProcedimientoDetalle " + ID_Procedimiento.ToString();
        return this.GeneraSet();
    }
    public void EnviaNotificacionInicioServicio()
    {
        // Overload that notifies for the incidence currently held in ID_Incidencia.
        EnviaNotificacionInicioServicio(ID_Incidencia);
    }
    public void EnviaNotificacionInicioServicio(string nID_Incidencia)
    {
        // Recipients come from a configuration parameter. An empty value turns notifications off,
        // and the method returns before running any query.
        string lDestinos =clsFHL_Cat_GestionParametro.ObtieneParametro("ID_CorreosNotificacionServicoVehicularInicia").ToString();

        if (lDestinos.Trim().Length==0)
        {
            return;
        }
        DataSet ldsIncidencia= new DataSet();

        // Reuses the header procedure filtered only by incidence, so one ticket can yield several
        // order rows.
        Sentencia = "EXEC sp_FHL_OrdenServicioVehicularCab @ID_Incidencia = " + ((nID_Incidencia != null && nID_Incidencia.Trim().Length > 0) ? "'" + EscapaSql(nID_Incidencia.ToString().Trim()) + "'" : "NULL");

        ldsIncidencia=GeneraSet();

        // Each of these three checks (null set, no tables, empty last table) ends the method
        // silently without sending mail.
        if (ldsIncidencia == null)
        {
            return;
        }

        if (ldsIncidencia.Tables.Count==0)
        {
            return;
        }

        // This emptiness check looks at the last table, while the loop below reads table 0; with a
        // single result set they are the same table.
        if (ldsIncidencia.Tables[ldsIncidencia.Tables.Count - 1].Rows.Count == 0)
        {
            return;
        }


        string lEstilotabla = "style='border-width: 1px;border-spacing: 3px;border-style: outset;border-color: black;border-collapse: collapse;background-color: white;'";        
        string lEstiloTit   = "style='height: 20px;background: #6699FF;color: #FFFFFF;font-size: 12px;font-family: Verdana;font-weight: normal;text-align: center;vertical-align: middle;border-width: 1px;padding: 5px;border-style: inset;border-color: black;'";
        string lEstiloCelda = "style='background: #FFFFFF;color: #000018;font-size: 11px;font-family: Verdana;font-weight: normal;text-align: center;vertical-align: middle;border-width: 1px;padding: 5px;border-style: inset;border-color: black;'";

        string lCuerpoHtml = "<HTML><BODY>";
            lCuerpoHtml += "<table><tr><td>";
            lCuerpoHtml += "<table " + lEstilotabla + " ><tr><td " + lEstiloTit + " >Ticket</td>";
            lCuerpoHtml += "<td " + lEstiloTit + " >ECO</td>";
            lCuerpoHtml += "<td " + lEstiloTit + " >Vehiculo</td>";
            lCuerpoHtml += "<td " + lEstiloTit + " >Operador</td>";
            lCuerpoHtml += "<td " + lEstiloTit + " >Servicio</td>";
            lCuerpoHtml += "<td " + lEstiloTit + " >Fecha Inicio</td>";
            lCuerpoHtml += "<td " + lEstiloTit + " >Fecha Término</td>";
            lCuerpoHtml += "<td " + lEstiloTit + " >Estado</td></tr>";

            // Builds one HTML row per order. Text columns are HTML-encoded so characters such as <
            // or & cannot break the markup. The state column is fixed text and is not read from
            // the data.
            foreach (DataRow ldRow in ldsIncidencia.Tables[0].Rows)
            {
                lCuerpoHtml += "<tr><td " + lEstiloCelda + " >" + WebUtility.HtmlEncode(ldRow["ID_Incidencia"].ToString().Trim()) + "</td>";
                lCuerpoHtml += "<td " + lEstiloCelda + " >" + WebUtility.HtmlEncode(ldRow["ECO"].ToString().Trim()) + "</td>";
                lCuerpoHtml += "<td " + lEstiloCelda + " >" + WebUtility.HtmlEncode(ldRow["Vit_Descripcion"].ToString().Trim()) + "</td>";
                lCuerpoHtml += "<td " + lEstiloCelda + " >" + WebUtility.HtmlEncode(ldRow["PersonaOperador"].ToString().Trim()) + "</td>";
                lCuerpoHtml += "<td " + lEstiloCelda + " >" + WebUtility.HtmlEncode(ldRow["Pro_Nombre"].ToString().Trim()) + "</td>";
                // Dates are rebuilt from their string form and shown as dd/MM/yyyy HH:mm. A null
                // column converts to an empty string, which DateTime.Parse rejects with a
                // FormatException.
                lCuerpoHtml += "<td " + lEstiloCelda + " >" + DateTime.Parse( ldRow["Osv_FechaInicio"].ToString().Trim()).ToString("dd/MM/yyyy HH:mm") + "</td>";
                lCuerpoHtml += "<td " + lEstiloCelda + " >" + DateTime.Parse(ldRow["Osv_FechaEstimadaTerminoVehiculo"].ToString().Trim()).ToString("dd/MM/yyyy HH:mm") + "</td>";
                lCuerpoHtml += "<td " + lEstiloCelda + " >Pendiente de aprobación</td></tr>";
            }
            lCuerpoHtml +="</table>";

            lCuerpoHtml += "</td></tr><tr><td>";
            lCuerpoHtml += "<BR/>";
            lCuerpoHtml += "</td></tr></table>";

        lCuerpoHtml += "<BODY><HTML>";

        // Sends to the configured recipients with the trimmed ticket ID in the subject, passing
        // the current database name along.
        loUtils.EnviaNotificacion(this.BasedeDatos, lDestinos, "Notificación de Programación de Servicio Vehicular. Ticket "+nID_Incidencia.Trim()+"." , lCuerpoHtml);
    }   
    /// <summary>
    /// Integer IDs use 0 or less to mean not set, and the filter and save methods send such values
    /// as NULL except where noted. FechaInicio and FechaTermino are free-text filters parsed at
    /// query time. The Osv_ dates are DateTime values, each paired with a separate Osv_Hora time
    /// string.
    /// </summary>
    public int ID_OrdenServicioVehicular     { get ; set ; }
    public int ID_Vehiculo                   { get ; set ; }
    public int ID_Procedimiento              { get ; set ; }
    public int ID_PersonaUsuariuo            { get ; set ; }
    public int ID_EntidadNegocioProveedor    { get ; set ; }
    public int ID_Moneda                     { get ; set ; }
    public int ID_PersonaOperador            { get ; set ; }
    public int ID_Estatus                    { get ; set ; }
    public int ID_CuentaContable             { get ; set ; }
    public int Osv_Kilometraje               { get ; set ; }
    public int ID_PersonaEntidad             { get ; set ; }
    public int ID_NivelCombustible           { get ; set ; }
    public string ID_Incidencia              { get ; set ; }
    public string Osv_ContactoProveedor      { get ; set ; }
    public string Osv_Documento              { get ; set ; }
    public string Osv_IVApor                 { get ; set ; }
    public string Osv_Importe                { get ; set ; }
    public string Osv_ImporteIVA             { get ; set ; }
    public string Referencia                 { get ; set ; }
    public string Inc_Notas                  { get ; set ; }
    public string Osv_TrabajoARealizar       { get ; set ; }
    public bool SoloMantto                    { get ; set ; }
    public string FechaInicio                { get ; set ; }
    public string FechaTermino               { get ; set ; }
    public DateTime Osv_FechaRegistro        { get ; set ; }
    public DateTime Osv_FechaInicio          { get ; set ; }
    public DateTime Osv_FechaEstimadaTerminoOperador { get ; set ; }
    public DateTime Osv_FechaEstimadaTerminoVehiculo { get ; set ; }
    public DateTime Osv_FechaTermino         { get ; set ; }   
    public string Osv_HoraFechaInicio { get; set; }
    public string Osv_HoraFechaEstimadaTerminoOperador { get; set; }
    public string Osv_HoraFechaEstimadaTerminoVehiculo { get; set; }
    public string Osv_HoraFechaTermino { get; set; }
    public bool Osv_PreAprobar { get; set; }
    public int ID_MotivoOrdServVehicular { get; set; }
    /// <summary>
    /// Exposes the inherited BaseDeDatos under this spelling; both names read and write the same
    /// value.
    /// </summary>
    public string BasedeDatos { get { return BaseDeDatos; } set { BaseDeDatos = value; } }

    /// <summary>
    /// Builds the EXEC for the edit procedure from all the order properties and returns its result
    /// set unchanged for the caller to inspect.
    /// </summary>
    public DataSet GuardarServicioVehicular()
    {

        decimal lImporte;

        // Normalises the amounts in place: a parseable value such as 1234.5 becomes 1234.50, and
        // anything else becomes the literal NULL. Because the properties are overwritten, a second
        // call re-parses the already formatted text. Parsing follows the current culture.
        Osv_Importe = decimal.TryParse(Osv_Importe, out lImporte) ? lImporte.ToString("0.00") : "NULL";
        Osv_ImporteIVA = decimal.TryParse(Osv_ImporteIVA, out lImporte) ? lImporte.ToString("0.00") : "NULL";   

        // Each date is sent as its yyyyMMdd date part followed by the matching Osv_Hora string,
        // e.g. a start date with Osv_HoraFechaInicio 08:30 gives 'yyyyMMdd 08:30'. The start date
        // is always sent, even when it is DateTime.MinValue.
        Sentencia = "EXEC sp_FHL_OrdenServicioVehicularCabEdit @ID_OrdenServicioVehicular = " + ((ID_OrdenServicioVehicular <= 0) ? "NULL" : ID_OrdenServicioVehicular.ToString().Trim()) +
                    ",@ID_Incidencia = " + ((ID_Incidencia != null && ID_Incidencia.Trim().Length > 0) ? "'" + EscapaSql(ID_Incidencia.ToString().Trim()) + "'" : "NULL") +
                    ",@ID_Vehiculo = " + ((ID_Vehiculo <= 0) ? "NULL" : ID_Vehiculo.ToString().Trim()) +
                    ",@ID_Procedimiento = " + ((ID_Procedimiento <= 0) ? "NULL" : ID_Procedimiento.ToString().Trim()) +
                    ",@ID_PersonaUsuariuo = " + ((ID_PersonaUsuariuo <= 0) ? "NULL" : ID_PersonaUsuariuo.ToString().Trim()) +
                    ",@ID_EntidadNegocioProveedor = " + ((ID_EntidadNegocioProveedor <= 0) ? "NULL" : ID_EntidadNegocioProveedor.ToString().Trim()) +
                    ",@ID_Moneda = " + ((ID_Moneda <= 0) ? "NULL" : ID_Moneda.ToString().Trim()) +
                    ",@ID_PersonaOperador = " + ((ID_PersonaOperador <= 0) ? "NULL" : ID_PersonaOperador.ToString().Trim()) +
                    ",@ID_Estatus = " + ((ID_Estatus <= 0) ? "NULL" : ID_Estatus.ToString().Trim()) +
                    ",@Osv_ContactoProveedor = " + ((Osv_ContactoProveedor != null && Osv_ContactoProveedor.Trim().Length > 0) ? "'" + EscapaSql(Osv_ContactoProveedor.ToString().Trim()) + "'" : "NULL") +
                    ",@Osv_FechaInicio = " + "'" + string.Format("{0:yyyyMMdd}", Osv_FechaInicio) + " " + EscapaSql(Osv_HoraFechaInicio) + "'"
                    ;

                    // Of the four dates, only the end date treats DateTime.MinValue as unset and
                    // sends NULL.
                    if (Osv_FechaTermino == DateTime.MinValue) 
                    {
                        Sentencia = Sentencia + ",@Osv_FechaTermino = NULL";
                    }
                    else
                    {
                        Sentencia = Sentencia + ",@Osv_FechaTermino = " + "'" + string.Format("{0:yyyyMMdd}", Osv_FechaTermino) + " " + EscapaSql(Osv_HoraFechaTermino) + "'";
                    }

            // Both estimated end dates are always sent. Kilometraje, ID_PersonaEntidad and
            // ID_NivelCombustible go in as bare numbers, so 0 is sent as 0. Only the motive ID
            // falls back to NULL when it is 0 or less.
            Sentencia = Sentencia + ",@Osv_FechaEstimadaTerminoVehiculo = " + "'" + string.Format("{0:yyyyMMdd}", Osv_FechaEstimadaTerminoVehiculo) + " " + EscapaSql(Osv_HoraFechaEstimadaTerminoVehiculo) + "'" +
                    ",@Osv_FechaEstimadaTerminoOperador = " + "'" + string.Format("{0:yyyyMMdd}", Osv_FechaEstimadaTerminoOperador) + " " + EscapaSql(Osv_HoraFechaEstimadaTerminoOperador) + "'" +
                    ",@Osv_Documento = " + "'" + ((Osv_Documento != null) ? EscapaSql(Osv_Documento.ToString().Trim()) : "") + "'" +
                    ",@Osv_Importe = " + ((Osv_Importe != null) ? Osv_Importe : "0.00") +
                    ",@Osv_ImporteIVA = " + ((Osv_ImporteIVA != null) ? Osv_ImporteIVA : "0.00") +
                    ",@Osv_Kilometraje = " + Osv_Kilometraje.ToString().Trim() +                    
                    ",@Inc_Notas = '" + EscapaSql((Inc_Notas ?? "").Trim())+"'" +
                    ",@ID_PersonaEntidad = "+ID_PersonaEntidad.ToString().Trim()+
                    ",@ID_NivelCombustible = "+ID_NivelCombustible.ToString().Trim()+
                    ",@Osv_TrabajoARealizar = '"+EscapaSql((Osv_TrabajoARealizar ?? "").Trim())+"'"+
                    ",@Osv_PreAprobar = " + (Osv_PreAprobar ? "1" : "0") +
                    ",@ID_MotivoOrdServVehicular = "+(ID_MotivoOrdServVehicular>0? ID_MotivoOrdServVehicular.ToString() : "NULL");

        // The procedure's last result table carries an Error column in its first row. The nested
        // checks guard each level (set, tables, rows) before that column is read.
        DataSet ldsOrdenServicioVehicular = GeneraSet();
        if (ldsOrdenServicioVehicular != null)
        {
            if (ldsOrdenServicioVehicular.Tables.Count > 0)
            {
                if (ldsOrdenServicioVehicular.Tables[ldsOrdenServicioVehicular.Tables.Count - 1].Rows.Count > 0)
                {
                    try
                    {
                        if (ldsOrdenServicioVehicular.Tables[ldsOrdenServicioVehicular.Tables.Count - 1].Rows[0]["Error"].ToString().Trim() == "0")
                        {
                            
                        }
                    }
                    catch { }
                }
            }
        }
        return ldsOrdenServicioVehicular;
    }  
    #endregion


}
