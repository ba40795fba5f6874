using System;
using Wms_Classes;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using AxaptaCOMConnector;
using System.Runtime.CompilerServices;
using System.IO;
using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Envía los registros de tabla FHL_IngresoEgreso a Ax.
/// </summary>
public class clsFHL_Ax_Gasto : clsFHL_ClaseBase {

    //------------------------------------
    // Propiedades
    //------------------------------------
    public int ID_SolicitudDepositoSistemaContable {
        get;
        set;
    }

    // Variables de la conexión
    private clsMELVIFEN_AxDataAccess oAxData;
    private clsMELVIFEN_Incidencia oIncidencia = new clsMELVIFEN_Incidencia();

    /// <summary>
    /// Constructor de la clase.
    /// </summary>
    public clsFHL_Ax_Gasto() { }

    public clsFHL_Ax_Gasto(string _ID_Incidencia) {
        ID_Incidencia = _ID_Incidencia;
    }

    /// <summary>
    /// 2015.09.03. Genera una consulta de lista de gastos por solicitud de depósito.
    /// </summary>
    public DataSet Consulta_Gastos_SolicitudDeposito() {
        // An empty ticket, an id of 0 or less, or DateTime.MinValue is sent as NULL. Dates go as
        // yyyyMMdd, for example 20150903.
        Sentencia = "EXEC sp_FHL_Gastos_SolicitudDepositoConsulta " +
            "@ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + textoSql(ID_Incidencia) + "'") +
            ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
            ",@ID_PersonaOperador = " + (ID_PersonaOperador <= 0 ? "NULL" : ID_PersonaOperador.ToString()) +
            ",@FechaInicio = " + (FechaInicio == DateTime.MinValue ? "NULL" : "'" + FechaInicio.ToString("yyyyMMdd") + "'") +
            ",@FechaTermino = " + (FechaTermino == DateTime.MinValue ? "NULL" : "'" + FechaTermino.ToString("yyyyMMdd") + "'");
        return GeneraSet();
    }

    /// <summary>
    /// 2015.09.02. Cambia el estatus de la solicitud de depósito. 
    /// 
    /// Se modificó el procedimiento almacenado ya que funcionaba para la consulta de la SP.
    /// Sólo se necesitaba el nuevo estatus de la Solicitud de depósito
    /// </summary>
    public bool Gastos_SolicitudDeposito() {
        Sentencia = "sp_FHL_Gastos_SolicitudDeposito @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + textoSql(ID_Incidencia) + "'") +
        ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
        ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
        ",@ID_SolicitudDepositoSistemaContable = " + (ID_SolicitudDepositoSistemaContable <= 0 ? "NULL" : ID_SolicitudDepositoSistemaContable.ToString());
        return ExecConResultadoStd();
    }

    /// <summary>
    /// Método que genera la Solicitud de depósito,
    /// genera una EP en la tabla de FHL_IngresoEgreso y
    /// Modifica la solicitud que se registró en DMS.
    /// 2015.09.02
    /// ------------------------------------------------------------------
    /// </summary>
    public bool generaSolicitudDeposito() {
        bool blnResultado = false;
        oIncidencia = new clsMELVIFEN_Incidencia(ID_Incidencia);
        int iPersonaEntidad = oIncidencia.ID_PersonaEntidad();
        BaseDeDatos = oIncidencia.Pem_BaseDatos();
        switch (iPersonaEntidad) {
            // Only entity 2899 is handled. Any other entity leaves the result false without
            // setting a message.
            case 2899: // Ocurre
                blnResultado = enviaSolicitudDepositoStd();
                break;
            default:
                break;
        }
        // The status change runs only after the ERP step succeeds. Its own result is ignored, so
        // the method can return true even if that update fails.
        if (blnResultado) {
            ID_Estatus = 1;
            Gastos_SolicitudDeposito();
        }
        return blnResultado;
    }

    private bool enviaSolicitudDepositoStd() {
        bitacora("clsFHL_Ax_Gasto.enviaSolicitudDepositoStd");
        bool blnResultado = false;
        oAxData = new clsMELVIFEN_AxDataAccess();
        // Recupera la información de la gran incidencia.
        Sentencia = "EXEC sp_FHL_GastosSolicitudDeposito @ID_Incidencia = "
            + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + textoSql(ID_Incidencia) + "'");
        dsSolicitudDeposito = GeneraSet();

        // 2015.09.18. Debido a que el dataset de conceptos se va a recorrer en el AxData, se validó desde esta capa.
        // ---------------------------------------------------------
        if (!validaDataSetSolicitudDeposito()) {
            bitacora(MensajeDeResultado);
            return blnResultado;
        }
        // ---------------------------------------------------------

        // Obtiene el renglón principal.
        DataRow r = dsSolicitudDeposito.Tables[dsSolicitudDeposito.Tables.Count - 1].Rows[0];

        // 2015.09.16. Si existe la solicitud de depósito no la genera,
        // Se asumió que ya se había generado anteriormente.
        // --------------------------------------------------------------
        if (int.Parse(r["ID_SolicitudDepositoSistemaContable"].ToString().Trim()) != 0) {
            bitacora(r["ID_SolicitudDepositoSistemaContable"].ToString().Trim());
            return true;
        }
        // --------------------------------------------------------------

        // 2015.09.17. Toma el número de cuenta contable del dataset.
        // Llama a la función de clsMELVIFEN_AxDataAccess.guardaSolicitudDeposito() 
        RecIDSolicitud = oAxData.guardaSolicitudDeposito("DMS2AX", "InsertSolicitud", "SolicitudDepCheqTable",
            ("Folio|Tipo|Instrucciones|Concepto|Importe|VendAccount|FechaSolicitud|estatus|Unidad").Split(new char[] { '|' }),
            (ID_Incidencia.Trim() + "|" + //Folio
                "0" + "|" + //tipo
                "" + "|" + // instrucciones
                "Deposito por Viaje Foraneo" + "|" + // Concepto
                r["TotalSolicitudDeposito"].ToString() + "|" + //Importe
                r["CuentaContable"].ToString().Trim() + "|" + //Cuenta contable
                System.DateTime.Now.ToString("dd/MM/yyyy") + "|" + //Fecha solicitud
                "0" + "|" + //estatus
                r["EcoUnidad"].ToString().Trim() //Unidad
                ).Split(new char[] { '|' }));
        if (RecIDSolicitud == 0) {
            generaResultado(1, "No se pudo generar la solicitud de depósito en el sistema contable.");
            return blnResultado;
        }

        // Inserta el registro en la tabla de entrada.
        Sentencia = "EXEC sp_FHL_IngresoEgresoSolicitudDeposito @ID_Incidencia = "
            + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + textoSql(ID_Incidencia) + "'")
            + ",@ID_SolicitudDepositoSistemaContable = " + (RecIDSolicitud <= 0 ? "NULL" : RecIDSolicitud.ToString());
        // The property is set before the insert, so it holds the ERP id even if recording it
        // locally fails.
        ID_SolicitudDepositoSistemaContable = RecIDSolicitud;
        if (!ExecConResultadoStd()) {
            return blnResultado;
        }
        blnResultado = true;
        return blnResultado;
    }

    /// <summary>
    /// 2015.09.04. Envía los gastos por ticket a Ax.
    /// </summary>
    public bool enviaGastosAxPorTicket() {
        bitacora("clsFHL_Ax_Gasto.enviaGastosAxPorTicket");
        bool blnResultado = false;
        if (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) {
            setErrorIncidenciaNoEspecificada();
            bitacora(MensajeDeResultado);
            return blnResultado;
        }
        oIncidencia = new clsMELVIFEN_Incidencia(ID_Incidencia);
        int iPersonaEntidad = oIncidencia.ID_PersonaEntidad();
        switch (iPersonaEntidad) {
            case 2899: // OCURRE
                blnResultado = envioPorTicketStd();
                break;
            default:
                // A positive id means the ticket exists but its entity has no sending logic. 0 or
                // less is reported as a ticket that does not exist.
                if (iPersonaEntidad > 0) {
                    setErrorPersonaEntidadNoImplementada();
                } else {
                    setErrorIncidenciaNoExiste();
                }
                break;
        }

        if (blnResultado) {
            setResultadoEnvioOk();
            bitacora(MensajeDeResultado);
        }
        return blnResultado;
    }

    //--------------------
    // Métodos privados.
    //--------------------
    private DataSet consultaGastosPorTicketStd() {
        Sentencia = "EXEC sp_FHL_GastosConsulaPorTicket " + generaParametros();
        return GeneraSet();
    }

    private string generaParametros() {
        string strSentencia = "";
        // ID_Incidencia (Ticket)
        strSentencia += (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0) ? "@ID_Incidencia = '" + textoSql(ID_Incidencia) + "', " : "";
        // This drops the trailing ", ". Without a ticket the string stays empty and the procedure
        // runs with no parameters.
        return strSentencia.Length >= 2 ? strSentencia.Substring(0, strSentencia.Length - 2) : strSentencia;
    }

    private string textoSql(string valor) {
        // Quotes are doubled so the value stays a single SQL literal. For example, O'Neil becomes
        // O''Neil.
        return valor.Trim().Replace("'", "''");
    }

    private bool validaDataSetSolicitudDeposito() {
        bool blnResultado = false;
        // Called without the expense flag, so a null, tableless or empty set returns false without
        // setting a message.
        if (!validaDataSet(dsSolicitudDeposito)) {
            return blnResultado;
        }
        DataRow r = dsSolicitudDeposito.Tables[dsSolicitudDeposito.Tables.Count - 1].Rows[0];
        if (r["ID_Incidencia"].ToString().Trim() == "") {
            generaResultado(1, "El ticket indicado no corresponde a un Manifiesto activo.");
            return blnResultado;
        }
        if (int.Parse(r["ID_PersonaOperador"].ToString().Trim()) == 0) {
            generaResultado(1, "El Manifiesto no tiene asignado a un operador.");
            return blnResultado;
        }
        if (r["CuentaContable"].ToString().Trim() == "") {
            generaResultado(1, "El operador  no tiene asiganada cuenta contable.");
            return blnResultado;
        }
        // This uses the server culture's number format. A zero or negative total is rejected
        // before anything is sent.
        if (float.Parse(r["TotalSolicitudDeposito"].ToString().Trim()) <= 0) {
            generaResultado(1, "El total de la solicitud no puede ser menor o igual que cero.");
            return blnResultado;
        }
        if (r["EcoUnidad"].ToString().Trim() == "") {
            generaResultado(1, "El Manifiesto no tiene asignada una unidad.");
            return blnResultado;
        }
        blnResultado = true;
        return blnResultado;
    }

    private bool validaDataSetGastosAEnviar(DataSet dsGastos) {
        bool blnResultado = false;
        // Before the Error/ErrorDesc check, the set must be non-null, have tables and have rows.
        if (!validaDataSet(dsGastos, true)) {
            return blnResultado;
        }
        blnResultado = validaSetStd(dsGastos);
        return blnResultado;
    }

    private bool validaSetStd(DataSet setStd) {
        bool blnResultado = false;
        try {
            Resultado = setStd;
            // El resultado es bueno si el dataset tiene tablas y registros y el primer filegroup 
            // del ultimo dataset dice 0 (Error = 0).
            blnResultado = Resultado != null
                && Resultado.Tables.Count > 0
                && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0
                && Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";
            // ErrorDesc is read even when the check failed. If the set has no rows, this throws,
            // and the catch appends the exception text to the current message.
            MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
        } catch (Exception ex) {
            generaResultado(1, MensajeDeResultado + ex.Message);
        }
        return blnResultado;
    }

    /// <summary>
    /// Error codes 6 to 8 are set only for expense sets.
    /// </summary>
    private bool validaDataSet(DataSet ds, bool esSetDeGastos) {
        bool blnResultado = false;
        if (ds == null) {
            if (esSetDeGastos) {
                setErrorConsultaGastosNulo();
            }
            return blnResultado;
        }
        if (ds.Tables.Count == 0) {
            if (esSetDeGastos) {
                setErrorConsultaGastosSinTablas();
            }
            return blnResultado;
        }
        if (ds.Tables[ds.Tables.Count - 1].Rows.Count == 0) {
            if (esSetDeGastos) {
                setErrorConsultaGastosSinRegistros();
            }
            return blnResultado;
        }

        blnResultado = true;
        return blnResultado;
    }

    private bool validaDataSet(DataSet ds) {
        return validaDataSet(ds, false);
    }

    private bool envioPorTicketStd() {
        bool blnResultado = false;
        DataSet dsGastos = consultaGastosPorTicketStd();
        oAxData = new clsMELVIFEN_AxDataAccess();
        if (!validaDataSetGastosAEnviar(dsGastos)) {
            bitacora(MensajeDeResultado);
            return blnResultado;
        }
        // Obtiene el primer registro de la tabla. En un gasto por ticket los registros de cabecera siempre serán los mismos.
        DataRow drCabecera = dsGastos.Tables[dsGastos.Tables.Count - 1].Rows[0];
        // The header must exist before any detail, because the details hang from RecIDPadre.
        if (!generaCabeceraGastos(drCabecera)) { // Hace un insert en la tabla de CajaCReemGtosTable
            bitacora(MensajeDeResultado);
            return blnResultado;
        }
        // Recorrer el set de datos para ir actualizando la información detalle.
        foreach (DataRow dr in dsGastos.Tables[dsGastos.Tables.Count - 1].Rows) {
            // Every row is loaded into the header and detail properties again. Values from the
            // previous row stay only where a numeric column is empty, because empty numeric
            // columns are skipped.
            if (!asignaVariables(dr)) {
                bitacora(MensajeDeResultado);
                return blnResultado;
            }
            if (!generaDetalleGastos(dr)) {
                bitacora(MensajeDeResultado);
                return blnResultado;
            }
            // Actualización en la tabla de Ingreso Egreso
            if (!actualizaIngresoEgreso()) {
                bitacora(MensajeDeResultado);
                return blnResultado;
            }
        }
        blnResultado = true;
        return blnResultado;
    }

    // ------------------
    // 18/Sep/2015
    // Obtiene los conceptos de gasto.
    // ------------------
    public DataSet obtieneConceptos() {
        oAxData = new clsMELVIFEN_AxDataAccess();
        return oAxData.obtieneConceptos();
    }

    // ------------------
    // 18/Sep/2015
    // Inserta o actualiza los conceptos
    // ------------------
    public void actualizaConceptos() {
        DataSet ds = obtieneConceptos();

        // Rows are read only from the last table. A null or empty result leaves the catalog
        // unchanged.
        if (ds != null && ds.Tables.Count > 0
            && ds.Tables[ds.Tables.Count - 1].Rows.Count > 0) {
            foreach (DataRow row in ds.Tables[ds.Tables.Count - 1].Rows) {
                Ctc_NumeroCuenta = row["AccountNum"].ToString();
                Ctc_Descripcion = row["ItemId"].ToString();
                // Each ERP row becomes one call to the stored procedure.
                guardaConcepto();
            }
        }
    }

    /// <summary>
    /// 2015.09.18. Actualiza la tabla de Conceptos.
    /// </summary>
    private DataSet guardaConcepto() {
        // The catalog always lives in FH_DISTRIBUCION. The caller's database is restored once
        // GeneraSet returns, so later queries of this instance use it again.
        string baseDeDatosAnterior = BaseDeDatos;
        // This needs a web request whose session holds ID_Persona. Outside a request, or without
        // that key, it throws.
        int iPersonaUsuario = int.Parse(HttpContext.Current.Session["ID_Persona"].ToString());
        BaseDeDatos = "FH_DISTRIBUCION";
        Sentencia = "EXEC sp_FHL_Contabilidad_Cat_Cuenta_Actualiza  ";
        Sentencia += ((Ctc_NumeroCuenta == null || Ctc_NumeroCuenta.Trim().Length == 0) ? "" : "@Ctc_NumeroCuenta = '" + textoSql(Ctc_NumeroCuenta) + "', ");
        Sentencia += ((Ctc_Descripcion == null || Ctc_Descripcion.Trim().Length == 0) ? "" : "@Ctc_Descripcion = '" + textoSql(Ctc_Descripcion) + "', ");
        Sentencia += (iPersonaUsuario <= 0 ? "" : "@ID_PersonaUsuario = " + iPersonaUsuario.ToString() + ", ");
        // This cuts the trailing ", " of the last parameter. When no parameter is added, it cuts
        // the two spaces after the procedure name, leaving just "EXEC
        // sp_FHL_Contabilidad_Cat_Cuenta_Actualiza".
        Sentencia = Sentencia.Substring(0, Sentencia.Length - 2);
        DataSet dsConcepto = GeneraSet();
        BaseDeDatos = baseDeDatosAnterior;
        return dsConcepto;
    }

    /// <summary>
    /// 2015.09.09. Obtiene los proveedores.
    /// </summary>
    public DataSet obtieneProveedores() {
        oAxData = new clsMELVIFEN_AxDataAccess();
        return oAxData.obtieneProveedores();
    }

    public void actualizaProveedoresOperadores() {
        clsMELVIFEN_AxOperador axOp = new clsMELVIFEN_AxOperador();
        axOp.actualizaProveedoresOperadores(obtieneProveedores());
    }

    private bool generaDetalleGastos(DataRow dr) {
        bool blnResultado = false;
        try {
            // The current row's RecID goes to the ERP so it can locate the existing detail.
            RecID = int.Parse(dr["RecID"].ToString());
            // Pendientes por inicializar.
            ID_IngresoEgreso = int.Parse(dr["ID_IngresoEgreso"].ToString());
            ID_EstatusRegistro = int.Parse(dr["ID_EstatusRegistro"].ToString());
            // The returned id replaces the row's RecID, and 0 is treated as failure.
            RecID = oAxData.ActualizaDetalleGasto(Folio, Fecha_Doc, Importe.ToString(), AxConceptoGasto, AxTaxGroup, RecID);
            if (RecID == 0) {
                setErrorGuardaCabAxNoDesc();
                return blnResultado;
            }
            blnResultado = true;
        } catch (Exception ex) {
            generaResultado(1, ex.Message + GetCurrentMethod());
            return blnResultado;
        }
        return blnResultado;
    }

    private bool generaCabeceraGastos(DataRow drCabecera) {
        bool blnResultado = false;
        if (!asignaVariables(drCabecera)) {
            bitacora(MensajeDeResultado);
            return blnResultado;
        }
        if (!validaDatosDeCabecera()) {
            bitacora(MensajeDeResultado);
            return blnResultado;
        }
        try {
            // The header is inserted only when no parent id is known. RecIDPadre is also a detail
            // field, so a row that already carries a parent id (greater than 0) reuses that header
            // instead of creating a new one.
            if (RecIDPadre <= 0) {
                ID_IngresoEgreso = int.Parse(drCabecera["ID_IngresoEgreso"].ToString());
                ID_EstatusRegistro = int.Parse(drCabecera["ID_EstatusRegistro"].ToString());
                // Arrival and departure times go separately as HH:mm, because the date fields
                // carry only dd/MM/yyyy.
                RecIDPadre = oAxData.GuardaGasto("DMS2AX", "InsertCompGtos", "CajaCReemGtosTable", arregloCamposCab(), arregloDatosCab(),
                    Fecha_Llegada.ToString("HH:mm"), Fecha_Salida.ToString("HH:mm"));
            }
            // GuardaGasto returns 0 when the header was not stored.
            if (RecIDPadre == 0) {
                setErrorGuardaCabAxNoDesc();
                bitacora(MensajeDeResultado);
                return blnResultado;
            }
            // asignaVariables reloads RecIDPadre from every detail row. This copy keeps the header
            // id so actualizaIngresoEgreso can still link each row to the header used in this run.
            RecIDPadreTemp = RecIDPadre;
            blnResultado = true;
        } catch (Exception ex) {
            generaResultado(1, ex.Message + GetCurrentMethod());
            bitacora(MensajeDeResultado);
            return blnResultado;
        }
        return blnResultado;
    }

    private bool validaDatosDeCabecera() {
        // VendAccount comes from the row. A null value makes Trim throw here, and that throw
        // happens outside any try.
        if (VendAccount.Trim().Length == 0) {
            setErrorOperadorSinCuentaAx();
            return false;
        }
        return true;
    }

    private bool actualizaIngresoEgreso() {
        bool blnResultado = false;
        clsMELVIFEN_Prc_IngresoEgreso oIngresoEgreso = new clsMELVIFEN_Prc_IngresoEgreso();
        // The update runs against the entity's own database, not the one this object is using.
        oIngresoEgreso.BaseDeDatos = oIncidencia.Pem_BaseDatos();
        oIngresoEgreso.ID_Incidencia = ID_Incidencia;
        oIngresoEgreso.ID_PersonaRegistra = ID_PersonaUsuario;
        oIngresoEgreso.ID_IngresoEgreso = ID_IngresoEgreso;
        oIngresoEgreso.ID_EstatusRegistro = ID_EstatusRegistro;
        oIngresoEgreso.Ieg_AxRecID = RecID;
        // The header id kept from generaCabeceraGastos wins over whatever the current row loaded
        // into RecIDPadre.
        oIngresoEgreso.Ieg_AxRecIDPadre = RecIDPadreTemp > 0 ? RecIDPadreTemp : RecIDPadre;
        // Every row sent is recorded with status 405 and a send time in yyyyMMdd HH:mm:ss.fff.
        oIngresoEgreso.ID_Estatus = 405;
        oIngresoEgreso.Ieg_FechaEnvioAxapta = DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff");
        if (oIngresoEgreso.GuardaIngresoEgreso()) {
            blnResultado = true;
        } else {
            generaResultado(1, "Error al actualizar de la tabla Ingreso Egreso. ID_IngresoEgreso = " + ID_IngresoEgreso.ToString() + ", RecID = " + RecID.ToString() + ". Mensaje de error : " + oIngresoEgreso.MensajeDeResultado);
        }
        return blnResultado;
    }

    private bool asignaVariables(DataRow dr, string[] campos) {
        // Recorre el arreglo de los campos
        foreach (var campo in campos) {
            // Each name in campos must be a public instance property of this class. Otherwise
            // myPropInfo is null, the exception is caught and false is returned.
            PropertyInfo myPropInfo = this.GetType().GetProperty(campo, BindingFlags.Public | BindingFlags.Instance);
            try {
                // For numeric properties, empty values are skipped and the previous value is kept.
                // Other types receive the raw column value, so a DBNull in a string or DateTime
                // property throws and ends up in the catch.
                switch (myPropInfo.PropertyType.FullName) {
                    case "System.Double":
                        if (dr[campo] != null && dr[campo].ToString().Length > 0) {
                            myPropInfo.SetValue(this, double.Parse(dr[campo].ToString()), null);
                        }
                        break;
                    case "System.Int32":
                        if (dr[campo] != null && dr[campo].ToString().Length > 0) {
                            myPropInfo.SetValue(this, int.Parse(dr[campo].ToString()), null);
                        }
                        break;
                    default:
                        myPropInfo.SetValue(this, dr[campo], null);
                        break;
                }
            } catch (Exception ex) {
                generaResultado(1, ex.Message + ". Campo : '" + campo + "'. " + GetCurrentMethod());
                return false;
            }
        }
        return true;
    }

    private bool asignaVariables(DataRow dr) {
        return asignaVariables(dr, arregloCamposCab()) && asignaVariables(dr, arregloCamposDet());
    }
        
    /// <summary>
    /// Carga los datos de la conexión a SQL.
    /// </summary>
    private bool setConnectionData() {
        DataSet dsDatosConexion = new DataSet();
        // Entity lookup always runs on the database named in session key sBase.
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM FHL_PersonaEntidad WHERE ID_PersonaEntidad = " + oIncidencia.ID_PersonaEntidad().ToString();
        dsDatosConexion = GeneraSet();
        if (dsDatosConexion.Tables.Count > 0 && dsDatosConexion.Tables[dsDatosConexion.Tables.Count - 1].Rows.Count > 0) {
            Pem_BaseDatos = dsDatosConexion.Tables[dsDatosConexion.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = dsDatosConexion.Tables[dsDatosConexion.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            // Server and database come from the entity row, so each entity can point to a
            // different server.
            StringConnection = "server='" + Pem_Servidor + "'; user id='<USER>'; password='<PASSWORD>'; database='" + Pem_BaseDatos + "'";
            return true;
        } else {
            Pem_BaseDatos = "";
            Pem_Servidor = "";
            return false;
        }
    }

    // Variables del manejo de gastos.
    public string ID_Incidencia { get; set; }
    public string Folio { get; set; }                  //X
    public DateTime Fecha_Doc { get; set; }            //X
    public DateTime Fecha_Salida { get; set; }         //X
    public DateTime Fecha_Llegada { get; set; }        //X
    public string VendAccount { get; set; }            //X
    public string CustAccount { get; set; }
    public string Ciudad_Origen { get; set; }          //X
    public string Ciudad_Destino { get; set; }         //X
    public string Unidad { get; set; }                 //X
    public int KMInicial { get; set; }                 //X
    public int Monthsofyear { get; set; }              //X
    public int KMFinal { get; set; }                   //X
    public int KMRecorrido { get; set; }               //X
    public string Observaciones { get; set; }          //X
    public double Total { get; set; }                  //X
    public int RecID { get; set; }                     //       // en cada detalle
    public int RecIDSolicitud { get; set; }
    public int RecIDPadre { get; set; }                //       // en el insert de cabecera.
    private int RecIDPadreTemp { get; set; }           //       // el valor de refresco obtenido del método GuardaGasto() de axData.
    public double Importe { get; set; }                //X
    public string AxConceptoGasto { get; set; }        //X
    public string AxTaxGroup { get; set; }             //X
    private int ID_IngresoEgreso { get; set; }         // Entero que representa al id de la tabla de Ingreso Egreso.
    /// <summary>
    /// These codes describe ID_EstatusRegistro, which is copied from each row. ID_Estatus is a
    /// separate field.
    /// </summary>
    private int ID_EstatusRegistro { get; set; }       // 080: Incompleto, 302: Alta, 303: Baja, 405: Actualización.
    //------------------------
    // Consulta de solicitudes de depósito.
    public int ID_PersonaUsuario { get; set; }
    public int ID_PersonaOperador { get; set; }
    public int ID_Estatus { get; set; }
    public DateTime FechaInicio { get; set; }
    public DateTime FechaTermino { get; set; }
    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }
    private string StringConnection { get; set; }
    private string Ctc_NumeroCuenta { get; set; }
    private string Ctc_Descripcion { get; set; }

    //------------------------
    // Valores necesarios para motrar consulta en EnvioSolicitudDeposito.aspx
    private DateTime FechaInicioConsulta { get; set; }
    private DateTime FechaTerminoConsulta { get; set; }

    //-------------------
    // Solicitud de depósito.
    private DataSet dsSolicitudDeposito { get; set; }

    // 26/AGO/2015 esta funcion genera un archivo de texto y guarda en el directorio que le indicamos
    public void bitacora(string strBitacora) {
        // One folder per day, c:\tmp\Bitacora\SistemaContable\yyyy\MM\dd. The file, for example
        // 20150903.txt, is opened in append mode for each call.
        string strDirectorioBitacora = @"c:\tmp\Bitacora\SistemaContable\" + DateTime.Today.ToString("yyyy") + @"\" + DateTime.Today.ToString("MM") + @"\" + DateTime.Today.ToString("dd") + @"\";

        if (!Directory.Exists(strDirectorioBitacora)) {
            Directory.CreateDirectory(strDirectorioBitacora);
        }

        StreamWriter miStreamWriter = new StreamWriter(strDirectorioBitacora + DateTime.Today.ToString("yyyyMMdd") + ".txt", true);
        miStreamWriter.WriteLine(DateTime.Now.ToString("HH:mm:ss") + "| " + strBitacora);
        miStreamWriter.Close();
        miStreamWriter = null;
    }

    // ---------------------------------
    // Métodos para obtener el nombre del método actual.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetCurrentMethod() {
        StackTrace st = new StackTrace();
        // Frame 0 is this method and frame 1 is its caller. NoInlining keeps those frames in
        // place.
        StackFrame sf = st.GetFrame(1);

        return "<br/> Método : " + sf.GetMethod().Name;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetCurrentMethod(int stackLevel) {
        StackTrace st = new StackTrace();
        // The set* messages pass 2, so the name shown is the method that called the setter, not
        // the setter itself.
        StackFrame sf = st.GetFrame(stackLevel);

        return "<br/> Método : " + sf.GetMethod().Name;
    }
    // ---------------------------------


    //=============
    // Mensajes.
    private void setResultadoEnvioOk() {
        generaResultado(0, "Se ha enviado la información a Ax correctamente.");
    }
    private void setErrorIncidenciaNoEspecificada() {
        generaResultado(2, "No se ha especificado ningún ID_Incidencia(Ticket)." + GetCurrentMethod(2));
    }
    private void setErrorIncidenciaNoExiste() {
        generaResultado(3, "El ID_Incidencia(Ticket) '" + ID_Incidencia.Trim() + "' no existe." + GetCurrentMethod(2));
    }
    private void setErrorPersonaEntidadNoImplementada() {
        generaResultado(4, "No se implementado el envio de los gastos de la PersonaEntidad '" + oIncidencia.ID_PersonaEntidad().ToString().Trim() + "." + GetCurrentMethod(2));
    }
    private void setErrorGuardaCabAxNoDesc() {
        generaResultado(5, "El método de inserción de cabecera de gasto a Ax no logró insertar. No hay descripción del error." + GetCurrentMethod(2));
    }
    private void setErrorConsultaGastosNulo() {
        generaResultado(6, "La consulta de gastos devolvio un set de datos nulo. No hay registros que enviar a Ax." + GetCurrentMethod(2));
    }
    private void setErrorConsultaGastosSinTablas() {
        generaResultado(7, "La consulta de gastos devolvio un set de datos sin tablas. No hay registros que enviar a Ax." + GetCurrentMethod(2));
    }
    private void setErrorConsultaGastosSinRegistros() {
        generaResultado(8, "La consulta de gastos devolvio un set de datos sin registros. No hay registros que enviar a Ax." + GetCurrentMethod(2));
    }
    private void setErrorOperadorSinCuentaAx() {
        generaResultado(9, "El operador no cuenta con un número de cuenta para asignar la comprobación de gastos." + GetCurrentMethod(2));
    }
    private void setErrorTotalConceptosCero() {
        generaResultado(10, "La consulta devolvió una suma total de cero para los montos de los conceptos." + GetCurrentMethod(2));
    }

    private string[] arregloCamposDet() {
        // This list includes RecIDPadre, which lets each row carry the id of an existing header.
        string campos = "Folio|Fecha_Doc|Importe|AxConceptoGasto|AxTaxGroup|RecID|RecIDPadre";
        return campos.Split(new char[] { '|' });
    }

    private string[] arregloCamposCab() {
        // Header and detail lists share Folio, Fecha_Doc and RecID-related names, so assigning
        // both lists sets Folio and Fecha_Doc twice from the same row.
        string campos = "Folio|Fecha_Doc|Fecha_Salida|Fecha_Llegada|VendAccount|CustAccount|Ciudad_Origen|Ciudad_Destino|Unidad|KMInicial|KMFinal|KMRecorrido|Observaciones|Total|Monthsofyear";
        return campos.Split(new char[] { '|' });
    }

    /// <summary>
    /// The order must match arregloCamposCab exactly. Total is formatted with two decimals, so 12.5
    /// becomes "12.50". A null string property throws on Trim.
    /// </summary>
    private string[] arregloDatosCab() {
        string datos = Folio
            + "|" + Fecha_Doc.ToString("dd/MM/yyyy")
            + "|" + Fecha_Salida.ToString("dd/MM/yyyy")
            + "|" + Fecha_Llegada.ToString("dd/MM/yyyy")
            + "|" + VendAccount.Trim()
            + "|" + CustAccount.Trim()
            + "|" + Ciudad_Origen.Trim()
            + "|" + Ciudad_Destino.Trim()
            + "|" + Unidad.Trim()
            + "|" + KMInicial.ToString()
            + "|" + KMFinal.ToString()
            + "|" + KMRecorrido.ToString()
            + "|" + Observaciones.Trim()
            + "|" + Total.ToString("0.00")
            + "|" + Monthsofyear.ToString();
        return datos.Split(new char[] { '|' });
    }
}
