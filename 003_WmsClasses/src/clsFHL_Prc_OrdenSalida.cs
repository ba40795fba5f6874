/*
 * Holds the header, detail, stock-reservation, additional-service and parcel-import values of one
 * outbound order as settable properties. Each public method turns the current property values into
 * a stored-procedure call and runs it against the database named by BasedeDatos. Many methods go
 * through the private DataAccess instance loData and leave their result in shared DataSet fields,
 * so a later call on the same object overwrites what an earlier one returned. Others build the
 * statement in the base class's Sentencia and run it with GeneraSet or ExecConResultadoStd.
 * Writing methods read an error code from the result into EstatusBitacora and then call
 * BitacoraSalidas, which logs loData's last statement.
 */
using System;
using System.Data;
using System.Web;

public class clsFHL_Prc_OrdenSalida : clsFHL_ClaseBase
{
    //Variables
    int lIn_ID_Cedis;

    /// <summary>
    /// Zero marks an order that is not yet saved: GuardaOrdenSalida copies the generated ticket,
    /// commitment dates and billing values back from the result only while this is 0.
    /// </summary>
    private long lLo_ID_OrdenSalida;
    /// <summary>
    /// The ticket text that identifies the order in almost every call here; many methods call Trim
    /// on it, so it must be set before those calls.
    /// </summary>
    private string lSt_ID_Incidencia;
    private string lSt_ID_IncidenciaPadre;
    private int lIn_ID_EstadoOrigen;
    private int lIn_ID_EstadoDestino;
    private int lIn_TipoServicioFacturacion;
    private int lIn_ID_PersonaEntidad;
    private int lIn_ID_PersonaUsuario;
    /// <summary>
    /// Zero means "no call-center contact" and is sent as NULL by GuardaOrdenSalida.
    /// </summary>
    private int lIn_ID_PersonaContactoCallCenter;
    private int lIn_ID_EntidadNegocioClienteOrigen;
    private int lIn_ID_EntidadNegocioClienteDestino;
    private int lIn_ID_EntidadNegocioDireccionOrigen;
    private int lIn_ID_EntidadNegocioDireccionDestino;
    private int lIn_ID_EntidadNegocioDireccionConfirmado;
    private int lIn_ID_Vehiculo;
    private int lIn_ID_ZonaEntrega;
    /// <summary>
    /// -1 is the "none" value for both procedure ids; GuardaOrdenSalida sends NULL for it.
    /// </summary>
    private int lIn_ID_ProcedimientoAlmacen;
    private int lIn_ID_ProcedimientoDistribucion;
    private int lIn_ID_UnidadMedida;
    private int lIn_ID_Transportista;
    private int lIn_ID_Estatus;
    private int lIn_ID_Zona;
    /// <summary>
    /// -1 means no warehouse is chosen; GuardaOrdenSalida then sends NULL, and the stock queries
    /// pass the value unchanged.
    /// </summary>
    private int Lsm_ID_Almacen;
    private int Lsm_ID_AlmacenLDD;
    /// <summary>
    /// Zero in either service-type id is sent as NULL by GuardaOrdenSalida.
    /// </summary>
    private int lIn_ID_TipoServicioDistribucion;
    private int lIn_ID_TipoServicioDistribucionFtl;
    private int lIn_ID_TipoEnvio;
    private int lIn_ID_TipoEnvioHot;
    private int lIn_ID_PersonaIngeniero;
    private int lIn_ID_EntidadNegocioClientePartner;
    private int lIn_ID_Prioridad;
    private int lIn_ID_FormaPago;

    private string lSt_Osa_Orden;
    private DateTime lDt_Osa_FechaRegistro;
    /// <summary>
    /// DateTime.MinValue (the default) marks an unset date; GuardaOrdenSalida turns it into NULL
    /// or, for the pickup date, a copy of the commitment end date.
    /// </summary>
    private DateTime lDt_Osa_FechaEmbarque;
    private DateTime lDt_Osa_FechaCompromisoInicio;
    private DateTime lDt_Osa_FechaCompromisoTermino;
    private DateTime lDt_Osa_FechaRecoleccion;
    private string lSt_Osa_Guia;
    /// <summary>
    /// Sent with exactly three decimals, for example 2.5 becomes 2.500.
    /// </summary>
    private float lFl_Osa_Cantidad;
    private float lFl_Osa_Peso;
    private bool lBi_Osa_RestriccionTracCam;
    private bool lBi_Osa_MaterialPeligroso;
    /// <summary>
    /// Passed through ComillaSql and quoted, so embedded apostrophes reach the procedure doubled.
    /// </summary>
    private string lSt_Osa_Observaciones;
    private bool lBi_Osa_MayoristaMinorista;
    private bool lBi_Osa_ImportaExporta;
    private float lMo_Osa_MontoImportaExporta;
    private string lSt_Osa_Referencia;
    private float lFl_Osa_FacturarBultos;
    private int lIn_Osa_FacturarFH;
    private int lIn_ID_Ingeniero;
    private float lFl_Osa_LDD_Kilometraje;
    private string lSt_Osa_LDD_Autorizacion;
    private DateTime lDt_Osa_LDD_FechaAutoriza;
    /// <summary>
    /// GuardaOrdenSalida calls Trim on this value, so it must be non-null before saving.
    /// </summary>
    private string lSt_Osa_TarimaDoc;
    /// <summary>
    /// Product filter for ObtienePartidasDetalle, which also trims it and therefore needs a
    /// non-null value.
    /// </summary>
    private string lSt_Osa_ProductoDet;

    private int lIn_ID_EntidadNegocioResponsable;

    /// <summary>
    /// DateTime range for the list query ConsultaOrdenesSalidaCab; the string properties
    /// FechaInicio and FechaTermino use separate fields.
    /// </summary>
    private DateTime fechaInicio;
    private DateTime fechaTermino;

    /// <summary>
    /// A second public name for the same pickup-date field exposed by Osa_FechaRecoleccion; setting
    /// either changes both.
    /// </summary>
    public DateTime LDt_Osa_FechaRecoleccion
    {
        get { return lDt_Osa_FechaRecoleccion; }
        set { lDt_Osa_FechaRecoleccion = value; }
    }

    /// <summary>
    /// Free-text search for ConsultaOrdenesSalidaCab, which trims it, so it must be non-null there.
    /// </summary>
    private string Busqueda;
    private string Estatus;
    /// <summary>
    /// Block-type code sent with both lock calls; it is the only caller-set value that
    /// distinguishes a lock request from an unlock request.
    /// </summary>
    private string lst_TipoBlo;

    /// <summary>
    /// "0" means success throughout; GuardaOrdenSalida overwrites it from the result or with "10"
    /// when the save throws.
    /// </summary>
    string lI_Error = "0";
    string lI_ErrorDesc = "";
    string lI_Tipo = "0";
    /// <summary>
    /// Filled only when a new order is saved; a missing or unreadable column leaves 0 and an empty
    /// validation flag.
    /// </summary>
    double l_MontoFacturarDist = 0;
    string lI_AplicaValidacionFacturacionDist = "";
    string lI_Color = "";

    /// <summary>
    /// Chooses between the two ticket-edit query modes and decides whether GuardaOrdenSalida
    /// appends the long list of delivery, document and dimension parameters.
    /// </summary>
    bool lb_OS_Estandar = false;
    int lIn_ID_EntidadNegocioFacturar = 0;

    String lStr_Osa_TipoMaterialPeligroso;
    bool lBo_Osa_EquipoSeguridad;
    bool lBo_Osa_EntregaADetalle;
    bool lBo_Osa_EntregaCajaCerrada;
    bool lBo_Osa_Entregar_FACTURAS;
    bool lBo_Osa_Entregar_OrdenesDeCompra;
    bool lBo_Osa_Entregar_Remision;
    bool lBo_Osa_Entregar_HojDeSeguridad;
    bool lBo_Osa_Entregar_Pedimentos;
    bool lBo_Osa_Entregar_PackingList;
    bool lBo_Osa_Entregar_Otros;
    bool lBo_Osa_Entregar_CertificadoAnalisis;
    bool lBo_Osa_Recolectar_IMR;
    bool lBo_Osa_Recolectar_Folios;
    bool lBo_Osa_Recolectar_GR;
    bool lBo_Osa_Recolectar_FacturaConFirma;
    bool lBo_Osa_Recolectar_FacturaConSello;
    bool lBo_Osa_Recolectar_TalonDeEmbarque;
    bool lBo_Osa_Recolectar_GuiaDeEmbarque;
    bool lBo_Osa_Recolectar_NotaDentrega;
    bool lBo_Osa_Recolectar_Pedimentos;
    String lStr_Osa_InstruccionesEspecialesEntrega;
    String lStr_Osa_Control;
    String lStr_Osa_SalesOrder;
    String lStr_Osa_Pedido;
    String lStr_Osa_Pedimento;
    float lFlo_Osa_Volumen;
    int lInt_Osa_Piezas;
    int lInt_Osa_Bultos;
    int lInt_Osa_Tarimas;
    float lInt_Osa_Longitud;
    float lInt_Osa_Ancho;
    float lInt_Osa_Alto;

    /// <summary>
    /// GuardaOrdenSalida replaces "-1", "0" or an empty value here with the literal text NULL, so
    /// the property keeps that text after the save.
    /// </summary>
    private string ls_ValorGrupo = "";

    private long lLo_ID_OrdenSalidaDetalle;
    private long lLo_Id_OrdenSalida;
    private int lLi_ID_PersonaUsuario;
    private long lLo_ID_Producto;
    /// <summary>
    /// A decimal appended straight into the statement text, so its printed form follows the current
    /// culture.
    /// </summary>
    private decimal lDt_Osd_Cantidad;
    private DateTime lDt_Osd_FechaRegistro;

    private bool m_Flejado = false;

    //--Variables
    private string lSt_Filtro;
    /// <summary>
    /// Filter, sort and reference texts for CargaGridApartadoDisponible, each trimmed there and so
    /// required to be non-null.
    /// </summary>
    private string lSt_Ordenamiento;
    private string lSt_Referencia;
    /// <summary>
    /// Appended as a bare number to the available-stock grid query.
    /// </summary>
    private int lSt_TipoDoA;


    private int lInt_ID_PersonaEntidad;
    private int lInt_ID_ServicioAdicional;
    private int lInt_ID_PersonaUsuario;
    private int lInt_ID_OrdenSalidaServicioAdicional;
    private int lInt_Sda_Cantidad;
    /// <summary>
    /// The additional-service amount, appended as its default float text.
    /// </summary>
    private float Dou_Sda_Monto;
    private int lInt_Sda_NumerodePersona;
    /// <summary>
    /// Zero is sent as the literal null to the additional-service procedure.
    /// </summary>
    private int lInt_ID_Empaque;
    /// <summary>
    /// Date range kept as text; SeguimientoRecolecciones fills it from the result and the report
    /// and maintenance queries read it back.
    /// </summary>
    string sFechaInicio;
    string sFechaTermino;
    /// <summary>
    /// Parcel-import fields start as empty strings so the Trim calls in GuardaImportacionBRIVOTIX
    /// work even for fields the caller never set.
    /// </summary>
    String fGuia = "";
    String fIdentificadorUnico = "";
    String fStatus = "";
    String fCarrier = "";
    String fReferencia = "";
    String fInfoServicio = "";
    String fPesoEnvio = "";
    String fPesoPaquete = "";
    String fSecuenciaPaquete = "";
    String fContadorPaquete = "";
    String fEmbalage = "";
    String fFechaEstatus = "";
    String fDestino = "";
    String fContactoEntrega = "";
    String fUMPesoEnvio = "";
    String fUMPesoPaquete = "";

    private int lIn_ID_VehiculoFamilia = -1;
    DateTime lDt_Sda_FechaRegistro;

    /// <summary>
    /// Empty defaults let Trim and ToUpper run on values the caller left unset.
    /// </summary>
    private string lSt_Serie = "";
    private String lSt_Sda_Observacion = "";
    /// <summary>
    /// Public field that is also exposed through ID_OrdenSalidaDetalleApartado; the label query
    /// reads the field directly.
    /// </summary>
    public long lLo_ID_OrdenSalidaDetalleApartado;
    private long lLo_ID_OrdenEntradaDetalle;
    private decimal lFl_Oda_Cantidad;
    private DateTime lDt_Oda_FechaRegistro;
    private string lSt_Osl_Tarima;
    private string lSt_Oed_Serie;

    /// <summary>
    /// Role id sent with the header list query and recorded in every log entry.
    /// </summary>
    private int lI_ID_Roll;
    private int lI_ID_Menu;
    /// <summary>
    /// Status code handed to the log; the writing methods copy the procedure's error column here
    /// before calling BitacoraSalidas.
    /// </summary>
    private string lI_EstatusBitacora;

    /// <summary>
    /// Shared result holders: each query on this instance refills one of these, so a DataSet
    /// returned earlier is the same field a later call passes to GetData.
    /// </summary>
    private DataSet lds_OrdenSalida;
    private DataSet lds_OrdenSalidaDetalleApartado;
    private DataSet lds_OrdenSalidaDetalleDisponible;
    private DataSet lds_OrdenSalidaDetalleDisponiblePallet;

    /// <summary>
    /// One DataAccess instance for the object; each method sets its DataBase and Sentencia before
    /// GetData, so the last statement run stays readable for the log.
    /// </summary>
    private DataAccess loData = new DataAccess();
    private clsFH_Cat_Procedimiento loProcedimiento = new clsFH_Cat_Procedimiento();
    /// <summary>
    /// Reused log object; BitacoraSalidas overwrites all its values before each entry.
    /// </summary>
    private clsFHL_Bitacora oBitacora = new clsFHL_Bitacora();
    /// <summary>
    /// Result flag of GuardaOrdenSalida kept as a field; GuardaOrdenSalidaServicioAdicional
    /// declares its own local with the same name.
    /// </summary>
    bool lb_Retorno = false;

    public clsFHL_Prc_OrdenSalida()
    {
    }

    /// <summary>
    /// Loads the order for editing by ticket, using mode 2 of the procedure for standard orders and
    /// mode 1 otherwise.
    /// </summary>
    public DataSet EditaXTicket()
    {
        loData.DataBase = BasedeDatos;

        // OS_Estandar must be set before this call, because it alone picks the mode number passed
        // first.
        if (lb_OS_Estandar)
        {
            loData.Sentencia = " execute sp_FHL_ConsultaEditaXTicket 2,'" + ComillaSql(ID_Incidencia) + "' ";
        }
        else
        {
            loData.Sentencia = "execute sp_FHL_ConsultaEditaXTicket 1,'" + ComillaSql(ID_Incidencia) + "' ";
        }

        // The result lands in lds_OrdenSalida and that same field is returned.
        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Reads the additional-service lines of the ticket; the trimmed ticket is quoted with
    /// apostrophes doubled.
    /// </summary>
    public DataSet ObtienePartidasServicioAdicional()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_FHL_OrdenSalidaServiciosAdicionalesConsulta '" + ComillaSql(ID_Incidencia.Trim()) + "'";
        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Reports whether the origin business entity may be edited, from a row in the parameter table.
    /// </summary>
    public bool EditarEntidadOrigen()
    {
        //Bandera para saber si se puede editar o no el entidad nogcio Origen
        //Si que puede editar = true en caso de no poder = false.
        bool b = false;
        loData.DataBase = BasedeDatos;
        // Reads the parameter directly from the table rather than through a procedure.
        loData.Sentencia = "select pag_valor from fhl_Gestionparametro where pag_parametro ='ID_Editar_OS_Entidad_Origen' ";
        loData.GetData(ref lds_OrdenSalida);

        // A missing parameter row gives false, so the edit is allowed only when the row exists and
        // its value is 1.
        if (lds_OrdenSalida.Tables[0].Rows.Count > 0)
        {
            // Only the exact trimmed text "1" counts as true; values such as "true" or "2" give
            // false.
            b = (lds_OrdenSalida.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1") ? true : false;
        }
        else
            b = false;
        return b;
    }

    /// <summary>
    /// Stores the QR code for the ticket and returns the base class's standard result flag.
    /// </summary>
    public bool actualizaQR()
    {
        // A blank ticket is sent as NULL, and a blank QR code leaves the @Osa_QrCode argument out
        // of the call entirely.
        Sentencia = "EXEC sp_FHL_OrdenSalidaQRActualiza @ID_Incidencia = " +
            ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + ComillaSql(ID_Incidencia.Trim()) + "'") +
            ((Osa_QrCode == null || Osa_QrCode.Trim().Length == 0) ? "" : ",@Osa_QrCode = '" + ComillaSql(Osa_QrCode.Trim()) + "'");

        return ExecConResultadoStd();
    }

    /// <summary>
    /// Locks the order through the block procedure, then records the first result row's error code
    /// in the log.
    /// </summary>
    public DataSet BloquearOrden()
    {
        loData.DataBase = BasedeDatos;

        // Sends ticket, block type and user id; TipoBlo must be non-null for ComillaSql and the
        // ticket must be non-null for Trim.
        loData.Sentencia = "execute sp_FHL_BloquearOrdenSalida '" + ComillaSql(ID_Incidencia.Trim()) + "','" + ComillaSql(TipoBlo) + "'," +
           ID_PersonaUsuario.ToString();

        loData.GetData(ref lds_OrdenSalida);

        // Reads the error column of the first table's first row; an empty result would throw here
        // before the log entry is written.
        EstatusBitacora = lds_OrdenSalida.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Sends the same procedure and argument list as BloquearOrden, so the two calls differ only by
    /// the TipoBlo value the caller has set.
    /// </summary>
    public DataSet DesBloquearOrden()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_FHL_BloquearOrdenSalida '" + ComillaSql(ID_Incidencia.Trim()) + "','" + ComillaSql(TipoBlo) + "'," +
           ID_PersonaUsuario.ToString();

        loData.GetData(ref lds_OrdenSalida);

        EstatusBitacora = lds_OrdenSalida.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Loads the detail lines of the ticket filtered by Osa_ProductoDet; both values are trimmed
    /// and need to be non-null.
    /// </summary>
    public DataSet ObtienePartidasDetalle()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_FHL_OrdenSalidaDetGrid '" + ComillaSql(ID_Incidencia.Trim()) + "','" +
            ComillaSql(Osa_ProductoDet.Trim()) + "'";

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    #region Propiedades

    /// <summary>
    /// Read by EditaXTicket and GuardaOrdenSalida to choose the standard-order path.
    /// </summary>
    public bool OS_Estandar
    {
        get { return lb_OS_Estandar; }
        set { lb_OS_Estandar = value; }
    }
    /// <summary>
    /// DateTime range used only by ConsultaOrdenesSalidaCab, formatted there as yyyyMMdd.
    /// </summary>
    public DateTime fechaInicioBus
    {
        get { return fechaInicio; }
        set
        {
            fechaInicio = value;
        }
    }
    public DateTime fechaTerminoBus
    {
        get
        {
            return fechaTermino;
        }
        set
        {
            fechaTermino = value;
        }
    }
    public string busquedaBus
    {
        get
        {
            return Busqueda;
        }
        set
        {
            Busqueda = value;
        }
    }
    /// <summary>
    /// Status filter for ConsultaOrdenesSalidaCab, quoted with apostrophes doubled.
    /// </summary>
    public string EstatusBus
    {
        get
        {
            return Estatus;
        }
        set
        {
            Estatus = value;
        }
    }

    public long ID_OrdenSalida
    {
        get
        {
            return lLo_ID_OrdenSalida;
        }
        set
        {
            lLo_ID_OrdenSalida = value;
        }
    }
    /// <summary>
    /// GuardaOrdenSalida replaces this with the id_incidencia returned for a new order, so read it
    /// after saving to get the generated ticket.
    /// </summary>
    public String ID_Incidencia
    {
        get
        {
            return lSt_ID_Incidencia;
        }
        set
        {
            lSt_ID_Incidencia = value;
        }
    }

    public String ID_IncidenciaPadre
    {
        get
        {
            return lSt_ID_IncidenciaPadre;
        }
        set
        {
            lSt_ID_IncidenciaPadre = value;
        }
    }
    public int ID_PersonaEntidad
    {
        get
        {
            return lIn_ID_PersonaEntidad;
        }
        set
        {
            lIn_ID_PersonaEntidad = value;
        }
    }
    public int ID_PersonaUsuario
    {
        get
        {
            return lIn_ID_PersonaUsuario;
        }
        set
        {
            lIn_ID_PersonaUsuario = value;
        }
    }
    public int ID_Zona
    {
        get
        {
            return lIn_ID_Zona;
        }
        set
        {
            lIn_ID_Zona = value;
        }
    }
    public int ID_PersonaContactoCallCenter
    {
        get
        {
            return lIn_ID_PersonaContactoCallCenter;
        }
        set
        {
            lIn_ID_PersonaContactoCallCenter = value;
        }
    }
    public int ID_EntidadNegocioClienteOrigen
    {
        get
        {
            return lIn_ID_EntidadNegocioClienteOrigen;
        }
        set
        {
            lIn_ID_EntidadNegocioClienteOrigen = value;
        }
    }
    public int ID_EntidadNegocioClienteDestino
    {
        get
        {
            return lIn_ID_EntidadNegocioClienteDestino;
        }
        set
        {
            lIn_ID_EntidadNegocioClienteDestino = value;
        }
    }
    public int ID_EntidadNegocioDireccionOrigen
    {
        get
        {
            return lIn_ID_EntidadNegocioDireccionOrigen;
        }
        set
        {
            lIn_ID_EntidadNegocioDireccionOrigen = value;
        }
    }
    public int ID_EntidadNegocioDireccionDestino
    {
        get
        {
            return lIn_ID_EntidadNegocioDireccionDestino;
        }
        set
        {
            lIn_ID_EntidadNegocioDireccionDestino = value;
        }
    }
    public int ID_EntidadNegocioDireccionConfirmado
    {
        get
        {
            return lIn_ID_EntidadNegocioDireccionConfirmado;
        }
        set
        {
            lIn_ID_EntidadNegocioDireccionConfirmado = value;
        }
    }
    public int ID_Vehiculo
    {
        get
        {
            return lIn_ID_Vehiculo;
        }
        set
        {
            lIn_ID_Vehiculo = value;
        }
    }

    public int ID_EstadoOrigen
    {
        get
        {
            return lIn_ID_EstadoOrigen;
        }
        set
        {
            lIn_ID_EstadoOrigen = value;
        }
    }

    public int ID_EstadoDestino
    {
        get
        {
            return lIn_ID_EstadoDestino;
        }
        set
        {
            lIn_ID_EstadoDestino = value;
        }
    }

    public int ID_TipoServicioFacturacion
    {
        get
        {
            return lIn_TipoServicioFacturacion;
        }
        set
        {
            lIn_TipoServicioFacturacion = value;
        }
    }

    public string ID_ValorGrupo
    {
        get
        {
            return ls_ValorGrupo;
        }
        set
        {
            ls_ValorGrupo = value;
        }
    }

    public int ID_ZonaEntrega
    {
        get
        {
            return lIn_ID_ZonaEntrega;
        }
        set
        {
            lIn_ID_ZonaEntrega = value;
        }
    }
    public int ID_ProcedimientoAlmacen
    {
        get
        {
            return lIn_ID_ProcedimientoAlmacen;
        }
        set
        {
            lIn_ID_ProcedimientoAlmacen = value;
        }
    }
    public int ID_ProcedimientoDistribucion
    {
        get
        {
            return lIn_ID_ProcedimientoDistribucion;
        }
        set
        {
            lIn_ID_ProcedimientoDistribucion = value;
        }
    }
    public int ID_UnidadMedida
    {
        get
        {
            return lIn_ID_UnidadMedida;
        }
        set
        {
            lIn_ID_UnidadMedida = value;
        }
    }
    public int ID_Transportista
    {
        get
        {
            return lIn_ID_Transportista;
        }
        set
        {
            lIn_ID_Transportista = value;
        }
    }
    public int ID_Estatus
    {
        get
        {
            return lIn_ID_Estatus;
        }
        set
        {
            lIn_ID_Estatus = value;
        }
    }

    public int ID_Proceso { get; set; }

    public int ID_Almacen
    {
        get
        {
            return Lsm_ID_Almacen;
        }
        set
        {
            Lsm_ID_Almacen = value;
        }
    }
    public int ID_AlmacenLDD
    {
        get
        {
            return Lsm_ID_AlmacenLDD;
        }
        set
        {
            Lsm_ID_AlmacenLDD = value;
        }
    }
    public int ID_TipoServicioDistribucion
    {
        get
        {
            return lIn_ID_TipoServicioDistribucion;
        }
        set
        {
            lIn_ID_TipoServicioDistribucion = value;
        }
    }
    public int ID_TipoServicioDistribucionFtl
    {
        get
        {
            return lIn_ID_TipoServicioDistribucionFtl;
        }
        set
        {
            lIn_ID_TipoServicioDistribucionFtl = value;
        }
    }
    public int ID_TipoEnvio
    {
        get
        {
            return lIn_ID_TipoEnvio;
        }
        set
        {
            lIn_ID_TipoEnvio = value;
        }
    }
    public int ID_TipoEnvioHot
    {
        get
        {
            return lIn_ID_TipoEnvioHot;
        }
        set
        {
            lIn_ID_TipoEnvioHot = value;
        }
    }
    public int ID_PersonaIngeniero
    {
        get
        {
            return lIn_ID_PersonaIngeniero;
        }
        set
        {
            lIn_ID_PersonaIngeniero = value;
        }
    }
    public int ID_EntidadNegocioClientePartner
    {
        get
        {
            return lIn_ID_EntidadNegocioClientePartner;
        }
        set
        {
            lIn_ID_EntidadNegocioClientePartner = value;
        }
    }
    public string Osa_Orden
    {
        get
        {
            return lSt_Osa_Orden;
        }
        set
        {
            lSt_Osa_Orden = value;
        }
    }
    public DateTime Osa_FechaRegistro
    {
        get
        {
            return lDt_Osa_FechaRegistro;
        }
        set
        {
            lDt_Osa_FechaRegistro = value;
        }
    }
    public DateTime Osa_FechaEmbarque
    {
        get
        {
            return lDt_Osa_FechaEmbarque;
        }
        set
        {
            lDt_Osa_FechaEmbarque = value;
        }
    }
    public DateTime Osa_FechaCompromisoInicio
    {
        get
        {
            return lDt_Osa_FechaCompromisoInicio;
        }
        set
        {
            lDt_Osa_FechaCompromisoInicio = value;
        }
    }
    public DateTime Osa_FechaCompromisoTermino
    {
        get
        {
            return lDt_Osa_FechaCompromisoTermino;
        }
        set
        {
            lDt_Osa_FechaCompromisoTermino = value;
        }
    }
    public DateTime Osa_FechaRecoleccion
    {
        get
        {
            return lDt_Osa_FechaRecoleccion;
        }
        set
        {
            lDt_Osa_FechaRecoleccion = value;
        }
    }
    public string Osa_Guia
    {
        get
        {
            return lSt_Osa_Guia;
        }
        set
        {
            lSt_Osa_Guia = value;
        }
    }
    public float Osa_Cantidad
    {
        get
        {
            return lFl_Osa_Cantidad;
        }
        set
        {
            lFl_Osa_Cantidad = value;
        }
    }
    public float Osa_Peso
    {
        get
        {
            return lFl_Osa_Peso;
        }
        set
        {
            lFl_Osa_Peso = value;
        }
    }
    public bool Osa_RestriccionTracCam
    {
        get
        {
            return lBi_Osa_RestriccionTracCam;
        }
        set
        {
            lBi_Osa_RestriccionTracCam = value;
        }
    }
    public bool Osa_MaterialPeligroso
    {
        get
        {
            return lBi_Osa_MaterialPeligroso;
        }
        set
        {
            lBi_Osa_MaterialPeligroso = value;
        }
    }
    public string Osa_Observaciones
    {
        get
        {
            return lSt_Osa_Observaciones;
        }
        set
        {
            lSt_Osa_Observaciones = value;
        }
    }
    public bool Osa_MayoristaMinorista
    {
        get
        {
            return lBi_Osa_MayoristaMinorista;
        }
        set
        {
            lBi_Osa_MayoristaMinorista = value;
        }
    }
    public bool Osa_ImportaExporta
    {
        get
        {
            return lBi_Osa_ImportaExporta;
        }
        set
        {
            lBi_Osa_ImportaExporta = value;
        }
    }
    public float Osa_MontoImportaExporta
    {
        get
        {
            return lMo_Osa_MontoImportaExporta;
        }
        set
        {
            lMo_Osa_MontoImportaExporta = value;
        }
    }
    public string Osa_Referencia
    {
        get
        {
            return lSt_Osa_Referencia;
        }
        set
        {
            lSt_Osa_Referencia = value;
        }
    }
    public float Osa_FacturarBultos
    {
        get
        {
            return lFl_Osa_FacturarBultos;
        }
        set
        {
            lFl_Osa_FacturarBultos = value;
        }
    }
    public int Osa_FacturarFH
    {
        get
        {
            return lIn_Osa_FacturarFH;
        }
        set
        {
            lIn_Osa_FacturarFH = value;
        }
    }
    public float Osa_LDD_Kilometraje
    {
        get
        {
            return lFl_Osa_LDD_Kilometraje;
        }
        set
        {
            lFl_Osa_LDD_Kilometraje = value;
        }
    }
    public string Osa_LDD_Autorizacion
    {
        get
        {
            return lSt_Osa_LDD_Autorizacion;
        }
        set
        {
            lSt_Osa_LDD_Autorizacion = value;
        }
    }
    public DateTime Osa_LDD_FechaAutoriza
    {
        get
        {
            return lDt_Osa_LDD_FechaAutoriza;
        }
        set
        {
            lDt_Osa_LDD_FechaAutoriza = value;
        }
    }

    public int ID_Prioridad
    {
        get
        {
            return lIn_ID_Prioridad;
        }
        set
        {
            lIn_ID_Prioridad = value;
        }
    }

    /// <summary>
    /// Wraps the base class's BaseDeDatos, so setting it here also sets the database used by
    /// GeneraSet and the other base-class calls.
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

    public int ID_FormaPago
    {
        get
        {
            return lIn_ID_FormaPago;
        }
        set
        {
            lIn_ID_FormaPago = value;
        }
    }

    public int ID_Ingeniero
    {
        get
        {
            return lIn_ID_Ingeniero;
        }
        set
        {
            lIn_ID_Ingeniero = value;
        }
    }

    public string Osa_TarimaDoc
    {
        get
        {
            return lSt_Osa_TarimaDoc;
        }
        set
        {
            lSt_Osa_TarimaDoc = value;
        }
    }

    public string Osa_ProductoDet
    {
        get
        {
            return lSt_Osa_ProductoDet;
        }
        set
        {
            lSt_Osa_ProductoDet = value;
        }
    }

    /// <summary>
    /// Must be set before either lock call; a null value is passed through ComillaSql as null and
    /// appended as empty text.
    /// </summary>
    public string TipoBlo
    {
        get
        {
            return lst_TipoBlo;
        }
        set
        {
            lst_TipoBlo = value;
        }
    }

    /// <summary>
    /// Defaults to -1 and is appended as is, not turned into NULL.
    /// </summary>
    public int ID_VehiculoFamilia
    {
        get { return lIn_ID_VehiculoFamilia; }
        set { lIn_ID_VehiculoFamilia = value; }
    }

    public int ID_EntidadNegocioResponsable
    {
        get
        {
            return lIn_ID_EntidadNegocioResponsable;
        }
        set
        {
            lIn_ID_EntidadNegocioResponsable = value;
        }
    }

    public int ID_Cedis
    {
        get { return lIn_ID_Cedis; }
        set { lIn_ID_Cedis = value; }
    }

    /// <summary>
    /// Appended as True or False in the standard save.
    /// </summary>
    public bool osa_flejado
    {
        get { return m_Flejado; }
        set { m_Flejado = value; }
    }

    /// <summary>
    /// Read only by actualizaQR, which omits it when blank.
    /// </summary>
    public string Osa_QrCode { get; set; }

    public int ID_EntidadNegocioFacturar
    {
        get { return lIn_ID_EntidadNegocioFacturar; }
        set { lIn_ID_EntidadNegocioFacturar = value; }
    }

    #endregion

    #region PropiedadesdelaD

    /// <summary>
    /// Both area values are appended to the save only when non-blank.
    /// </summary>
    public string Osa_Area { get; set; }

    public string Osa_AreaContacto { get; set; }

    /// <summary>
    /// Sent as the note text by SeguimientoRETA.
    /// </summary>
    public string Inc_Nota { get; set; }

    /// <summary>
    /// The next group feeds the standard save; each bool is appended through its ToString text,
    /// True or False.
    /// </summary>
    public String Osa_TipoMaterialPeligroso { get { return lStr_Osa_TipoMaterialPeligroso; } set { lStr_Osa_TipoMaterialPeligroso = value; } }
    public bool Osa_EquipoSeguridad { get { return lBo_Osa_EquipoSeguridad; } set { lBo_Osa_EquipoSeguridad = value; } }
    public bool Osa_EntregaADetalle { get { return lBo_Osa_EntregaADetalle; } set { lBo_Osa_EntregaADetalle = value; } }
    public bool Osa_EntregaCajaCerrada { get { return lBo_Osa_EntregaCajaCerrada; } set { lBo_Osa_EntregaCajaCerrada = value; } }
    public bool Osa_Entregar_FACTURAS { get { return lBo_Osa_Entregar_FACTURAS; } set { lBo_Osa_Entregar_FACTURAS = value; } }
    public bool Osa_Entregar_OrdenesDeCompra { get { return lBo_Osa_Entregar_OrdenesDeCompra; } set { lBo_Osa_Entregar_OrdenesDeCompra = value; } }
    public bool Osa_Entregar_Remision { get { return lBo_Osa_Entregar_Remision; } set { lBo_Osa_Entregar_Remision = value; } }
    public bool Osa_Entregar_HojDeSeguridad { get { return lBo_Osa_Entregar_HojDeSeguridad; } set { lBo_Osa_Entregar_HojDeSeguridad = value; } }
    public bool Osa_Entregar_Pedimentos { get { return lBo_Osa_Entregar_Pedimentos; } set { lBo_Osa_Entregar_Pedimentos = value; } }
    public bool Osa_Entregar_PackingList { get { return lBo_Osa_Entregar_PackingList; } set { lBo_Osa_Entregar_PackingList = value; } }
    public bool Osa_Entregar_Otros { get { return lBo_Osa_Entregar_Otros; } set { lBo_Osa_Entregar_Otros = value; } }
    public bool Osa_Entregar_CertificadoAnalisis { get { return lBo_Osa_Entregar_CertificadoAnalisis; } set { lBo_Osa_Entregar_CertificadoAnalisis = value; } }
    public bool Osa_Recolectar_IMR { get { return lBo_Osa_Recolectar_IMR; } set { lBo_Osa_Recolectar_IMR = value; } }
    public bool Osa_Recolectar_Folios { get { return lBo_Osa_Recolectar_Folios; } set { lBo_Osa_Recolectar_Folios = value; } }
    public bool Osa_Recolectar_GR { get { return lBo_Osa_Recolectar_GR; } set { lBo_Osa_Recolectar_GR = value; } }
    public bool Osa_Recolectar_FacturaConFirma { get { return lBo_Osa_Recolectar_FacturaConFirma; } set { lBo_Osa_Recolectar_FacturaConFirma = value; } }
    public bool Osa_Recolectar_FacturaConSello { get { return lBo_Osa_Recolectar_FacturaConSello; } set { lBo_Osa_Recolectar_FacturaConSello = value; } }
    public bool Osa_Recolectar_TalonDeEmbarque { get { return lBo_Osa_Recolectar_TalonDeEmbarque; } set { lBo_Osa_Recolectar_TalonDeEmbarque = value; } }
    public bool Osa_Recolectar_GuiaDeEmbarque { get { return lBo_Osa_Recolectar_GuiaDeEmbarque; } set { lBo_Osa_Recolectar_GuiaDeEmbarque = value; } }
    public bool Osa_Recolectar_NotaDentrega { get { return lBo_Osa_Recolectar_NotaDentrega; } set { lBo_Osa_Recolectar_NotaDentrega = value; } }
    public bool Osa_Recolectar_Pedimentos { get { return lBo_Osa_Recolectar_Pedimentos; } set { lBo_Osa_Recolectar_Pedimentos = value; } }
    public String Osa_InstruccionesEspecialesEntrega { get { return lStr_Osa_InstruccionesEspecialesEntrega; } set { lStr_Osa_InstruccionesEspecialesEntrega = value; } }
    public String Osa_Control { get { return lStr_Osa_Control; } set { lStr_Osa_Control = value; } }
    public String Osa_SalesOrder { get { return lStr_Osa_SalesOrder; } set { lStr_Osa_SalesOrder = value; } }
    public String Osa_Pedido { get { return lStr_Osa_Pedido; } set { lStr_Osa_Pedido = value; } }
    public String Osa_Pedimento { get { return lStr_Osa_Pedimento; } set { lStr_Osa_Pedimento = value; } }
    public float Osa_Volumen { get { return lFlo_Osa_Volumen; } set { lFlo_Osa_Volumen = value; } }
    public int Osa_Piezas { get { return lInt_Osa_Piezas; } set { lInt_Osa_Piezas = value; } }
    public int Osa_Bultos { get { return lInt_Osa_Bultos; } set { lInt_Osa_Bultos = value; } }
    public int Osa_Tarimas { get { return lInt_Osa_Tarimas; } set { lInt_Osa_Tarimas = value; } }
    public float Osa_Longitud { get { return lInt_Osa_Longitud; } set { lInt_Osa_Longitud = value; } }
    public float Osa_Ancho { get { return lInt_Osa_Ancho; } set { lInt_Osa_Ancho = value; } }
    public float Osa_Alto { get { return lInt_Osa_Alto; } set { lInt_Osa_Alto = value; } }

    public long ID_OrdenSalidaDetalle
    {
        get
        {
            return lLo_ID_OrdenSalidaDetalle;
        }
        set
        {
            lLo_ID_OrdenSalidaDetalle = value;
        }
    }

    public long ID_Producto
    {
        get
        {
            return lLo_ID_Producto;
        }
        set
        {
            lLo_ID_Producto = value;
        }
    }
    public decimal Osd_Cantidad
    {
        get
        {
            return lDt_Osd_Cantidad;
        }
        set
        {
            lDt_Osd_Cantidad = value;
        }
    }

    public DateTime Osd_FechaRegistro
    {
        get
        {
            return lDt_Osd_FechaRegistro;
        }
        set
        {
            lDt_Osd_FechaRegistro = value;
        }
    }

    /// <summary>
    /// Serial number searched by BuscaSerie.
    /// </summary>
    public String Serie
    {
        get
        {
            return lSt_Serie;
        }
        set { lSt_Serie = value; }
    }

    public long ID_OrdenSalidaDetalleApartado
    {
        get
        {
            return lLo_ID_OrdenSalidaDetalleApartado;
        }
        set
        {
            lLo_ID_OrdenSalidaDetalleApartado = value;
        }
    }

    public long ID_OrdenEntradaDetalle
    {
        get
        {
            return lLo_ID_OrdenEntradaDetalle;
        }
        set
        {
            lLo_ID_OrdenEntradaDetalle = value;
        }
    }

    /// <summary>
    /// Quantity taken from an entry detail line; it is appended unformatted to the detail and
    /// reservation saves.
    /// </summary>
    public decimal Oda_Cantidad
    {
        get
        {
            return lFl_Oda_Cantidad;
        }
        set
        {
            lFl_Oda_Cantidad = value;
        }
    }

    public DateTime Oda_FechaRegistro
    {
        get
        {
            return lDt_Oda_FechaRegistro;
        }
        set
        {
            lDt_Oda_FechaRegistro = value;
        }
    }

    /// <summary>
    /// Pallet filter used by the stock and reservation queries; several of them call Trim on it, so
    /// it must be non-null.
    /// </summary>
    public String Osl_Tarima
    {
        get
        {
            return lSt_Osl_Tarima;
        }
        set
        {
            lSt_Osl_Tarima = value;
        }
    }

    public String Filtro
    {
        get
        {
            return lSt_Filtro;
        }
        set
        {
            lSt_Filtro = value;
        }
    }
    public String Ordenamiento
    {
        get
        {
            return lSt_Ordenamiento;
        }
        set
        {
            lSt_Ordenamiento = value;
        }
    }
    public String Referencia
    {
        get
        {
            return lSt_Referencia;
        }
        set
        {
            lSt_Referencia = value;
        }
    }
    /// <summary>
    /// Property over lSt_TipoDoA, which CargaGridApartadoDisponible reads directly.
    /// </summary>
    public int TipoDoA
    {
        get
        {
            return lSt_TipoDoA;
        }
        set { lSt_TipoDoA = value; }
    }

    public String Oed_Serie
    {
        get
        {
            return lSt_Oed_Serie;
        }
        set { lSt_Oed_Serie = value; }
    }

    public int ID_ServicioAdicional
    {
        get
        {
            return lInt_ID_ServicioAdicional;
        }
        set
        {
            lInt_ID_ServicioAdicional = value;
        }
    }

    public int ID_Empaque
    {
        get
        {
            return lInt_ID_Empaque;
        }
        set
        {
            lInt_ID_Empaque = value;
        }
    }

    public int ID_OrdenSalidaServicioAdicional
    {
        get
        {
            return lInt_ID_OrdenSalidaServicioAdicional;
        }
        set
        {
            lInt_ID_OrdenSalidaServicioAdicional = value;
        }
    }

    public int Sda_Cantidad
    {
        get
        {
            return lInt_Sda_Cantidad;
        }
        set
        {
            lInt_Sda_Cantidad = value;
        }
    }
    public float Sda_Monto
    {
        get
        {
            return Dou_Sda_Monto;
        }
        set
        {
            Dou_Sda_Monto = value;
        }
    }
    public int Sda_NumerodePersona
    {
        get
        {
            return lInt_Sda_NumerodePersona;
        }
        set
        {
            lInt_Sda_NumerodePersona = value;
        }
    }
    public String Sda_Observacion
    {
        get
        {
            return lSt_Sda_Observacion;
        }
        set
        {
            lSt_Sda_Observacion = value;
        }
    }
    public DateTime Sda_FechaRegistro
    {
        get
        {
            return lDt_Sda_FechaRegistro;
        }
        set
        {
            lDt_Sda_FechaRegistro = value;
        }
    }

    public int ID_Roll
    {
        get
        {
            return lI_ID_Roll;
        }
        set
        {
            lI_ID_Roll = value;
        }
    }
    public int ID_Menu
    {
        get
        {
            return lI_ID_Menu;
        }
        set
        {
            lI_ID_Menu = value;
        }
    }
    /// <summary>
    /// After GuardaOrdenSalidaDetalleDesdeTicketEntrada this holds the description text instead of
    /// the error code, because that method overwrites it after logging.
    /// </summary>
    public string EstatusBitacora
    {
        get
        {
            return lI_EstatusBitacora;
        }
        set
        {
            lI_EstatusBitacora = value;
        }
    }

    public string Color
    {
        get
        {
            return lI_Color;
        }
        set
        {
            lI_Color = value;
        }
    }

    /// <summary>
    /// Text dates for the recolección, report and maintenance queries; SeguimientoRecolecciones
    /// with type 1 fills both from the commitment dates.
    /// </summary>
    public String FechaInicio
    {
        get { return sFechaInicio; }
        set { sFechaInicio = value; }
    }
    public String FechaTermino
    {
        get { return sFechaTermino; }
        set { sFechaTermino = value; }
    }


    /// <summary>
    /// Error code of the last save: "0" on success, the procedure's code on failure, or "10" when
    /// the save threw.
    /// </summary>
    public String Error
    {
        get
        {
            return lI_Error;
        }
        set
        {
            lI_Error = value;
        }
    }
    /// <summary>
    /// Filled with the procedure's description or, in GuardaOrdenSalida, with the full exception
    /// text.
    /// </summary>
    public String ErrorDesc
    {
        get
        {
            return lI_ErrorDesc;
        }
        set
        {
            lI_ErrorDesc = value;
        }
    }


    /// <summary>
    /// Set only when a new order is saved; 0 when the column is missing or unreadable.
    /// </summary>
    public double MontoFacturarDist
    {
        get
        {
            return l_MontoFacturarDist;
        }
        set
        {
            l_MontoFacturarDist = value;
        }
    }

    public string AplicaValidacionFacturacionDist
    {
        get
        {
            return lI_AplicaValidacionFacturacionDist;
        }
        set
        {
            lI_AplicaValidacionFacturacionDist = value;
        }
    }

    public string Tipo
    {
        get
        {
            return lI_Tipo;
        }
        set
        {
            lI_Tipo = value;
        }
    }

    public DataSet Resultado { get; set; }

    public bool lanzarExcepciones { get; set; }

    /// <summary>
    /// ObtieneGuias takes a parameter with this same name, which hides this property inside that
    /// method.
    /// </summary>
    public String Guia
    {
        get { return fGuia; }
        set { fGuia = value; }
    }

    public String IdentificadorUnico
    {
        get { return fIdentificadorUnico; }
        set { fIdentificadorUnico = value; }
    }

    public String Status
    {
        get { return fStatus; }
        set { fStatus = value; }
    }

    public String Carrier
    {
        get { return fCarrier; }
        set { fCarrier = value; }
    }

    public String InfoServicio
    {
        get { return fInfoServicio; }
        set { fInfoServicio = value; }
    }
    public String PesoEnvio
    {
        get { return fPesoEnvio; }
        set { fPesoEnvio = value; }
    }

    public String PesoPaquete
    {
        get { return fPesoPaquete; }
        set { fPesoPaquete = value; }
    }

    public String SecuenciaPaquete
    {
        get { return fSecuenciaPaquete; }
        set { fSecuenciaPaquete = value; }
    }

    public String ContadorPaquete
    {
        get { return fContadorPaquete; }
        set { fContadorPaquete = value; }
    }
    public String Embalage
    {
        get { return fEmbalage; }
        set { fEmbalage = value; }
    }

    public String FechaEstatus
    {
        get { return fFechaEstatus; }
        set { fFechaEstatus = value; }
    }

    public String Destino
    {
        get { return fDestino; }
        set { fDestino = value; }
    }


    public String ContactoEntrega
    {
        get { return fContactoEntrega; }
        set { fContactoEntrega = value; }
    }

    public String UMPesoEnvio
    {
        get { return fUMPesoEnvio; }
        set { fUMPesoEnvio = value; }
    }

    public String UMPesoPaquete
    {
        get { return fUMPesoPaquete; }
        set { fUMPesoPaquete = value; }
    }


    #endregion

    #region Metodos

    /// <summary>
    /// Lists order headers for a search text, date range, status, user and role.
    /// </summary>
    public DataSet ConsultaOrdenesSalidaCab()
    {
        loData.DataBase = BasedeDatos;

        // Dates go as yyyyMMdd text without time; Busqueda is trimmed, so it must be set, while a
        // null Estatus becomes empty quotes.
        loData.Sentencia = "sp_FHL_OrdenSalidaCabConsulta '" + ComillaSql(Busqueda.Trim()) + "','" +
          string.Format("{0:yyyyMMdd}", fechaInicio) + "','" + string.Format("{0:yyyyMMdd}", fechaTermino) + "'," +
          "'" + ComillaSql(Estatus) + "'," + ID_PersonaUsuario.ToString() + "," + ID_Roll.ToString();

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }


    /// <summary>
    /// Runs the pickup follow-up procedure for one ticket; returns true when the first row's Error
    /// column is "0", otherwise stores the row's description in ErrorDesc.
    /// </summary>
    public bool SeguimientoRecolecciones(int Tipo, string ID_Incidencia, String FechadeInicio, String FechadeTermino)
    {
        bool b = false;
        DataSet Consulta = new DataSet();
        loData.DataBase = BasedeDatos;
        // The ticket and date arguments are the method's parameters, which hide the ID_Incidencia
        // property inside this method.
        loData.Sentencia = "sp_FHL_SeguimientoRecolecciones @tipo =" + Tipo.ToString() + ", @id_incidencia ='" + ComillaSql(ID_Incidencia) +
                       "' ,@fechaInicio ='" + ComillaSql(FechadeInicio) + "', @fechaTermino='" + ComillaSql(FechadeTermino) + "'";

        loData.GetData(ref Consulta);

        // Only the first row of the first table is read; an empty result throws instead of
        // returning false.
        if (Consulta.Tables[0].Rows[0]["Error"].ToString() == "0")
        {
            // Type 1 also copies the commitment start and end back into the text properties
            // FechaInicio and FechaTermino, in the format the database driver gives.
            if (Tipo == 1)
            {
                FechaInicio = Consulta.Tables[0].Rows[0]["Osa_FechaCompromisoInicio"].ToString();
                FechaTermino = Consulta.Tables[0].Rows[0]["Osa_FechaCompromisoTermino"].ToString();
            }
            b = true;
        }
        else
        {
            b = false;
            ErrorDesc = Consulta.Tables[0].Rows[0]["Descripcion"].ToString();
        }

        return b;

    }

    #region Reta
    /// <summary>
    /// Saves the follow-up data of the ticket when Tipo is "1"; with any other Tipo it returns
    /// false without touching the database.
    /// </summary>
    public bool SeguimientoRETA()
    {
        bool b = false;
        DataSet Consulta = new DataSet();


        if (Tipo == "1")
        {
            // Takes the database from the web session's sBase entry, so this needs an active HTTP
            // request and session.
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();


            // Commitment dates are sent as yyyyMMdd HH:mm; each argument is built by
            // validarParametro and the joined text is passed through RemoverUltimaComa.
            Sentencia = "exec sp_FHL_OrdenSalidaRETA " +

                RemoverUltimaComa(
                    validarParametro("@ID_Incidencia", ID_Incidencia.ToString(), true) +
                    validarParametro("@ID_Persona", ID_Persona.ToString(), false) +
                    validarParametro("@Osa_FechaInicio", Osa_FechaCompromisoInicio.ToString("yyyyMMdd HH:mm"), true) +
                    validarParametro("@Osa_FechaTermino", Osa_FechaCompromisoTermino.ToString("yyyyMMdd HH:mm"), true) +
                    validarParametro("@ID_Prioridad", ID_Prioridad.ToString(), false) +
                    validarParametro("@Inc_Nota", Inc_Nota, true) +
                    validarParametro("@ID_Estatus", ID_Estatus.ToString(), false) +
                    validarParametro("@ID_Proceso", ID_Proceso.ToString(), false));

            Consulta = GeneraSet();

            // Success is the text "0" in the Error column; otherwise the Descripcion column goes
            // to ErrorDesc.
            if (Consulta.Tables[0].Rows[0]["Error"].ToString() == "0")
            {
                b = true;
            }
            else
            {
                b = false;
                ErrorDesc = Consulta.Tables[0].Rows[0]["Descripcion"].ToString();
            }
        }
        return b;
    }
    #endregion

    //Genera Orden de salida de Uniformes
    public bool GeneraOrdenSalidaUniforme()
    {
        loData.DataBase = BasedeDatos;


        loData.Sentencia = "exec sp_FHL_prc_OrdensalidaUniformes @ID_EntidadNegocioCliente=" + ID_EntidadNegocioClienteDestino +
            ", @id_producto=" + ID_Producto + ",@Cantidad=" + Osd_Cantidad + ",@id_PersonaUsuario =" + ID_PersonaUsuario;

        loData.GetData(ref lds_OrdenSalida);


        // The status row is read from the last table of the result, not the first, so any earlier
        // tables are skipped.
        if (lds_OrdenSalida.Tables[lds_OrdenSalida.Tables.Count - 1].Rows[0]["Error"].ToString() != "0")
        {
            ErrorDesc = lds_OrdenSalida.Tables[lds_OrdenSalida.Tables.Count - 1].Rows[0]["Descripcion"].ToString();
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Saves the order header in one procedure call and returns whether the procedure reported
    /// error "0". Sentinel values become NULL, the standard flag adds a long parameter block, and
    /// the session's database name adds extra arguments. For a new order the generated ticket,
    /// commitment dates and billing values are read back into the properties. The outcome is always
    /// logged through BitacoraSalidas, including when the call throws.
    /// </summary>
    public bool GuardaOrdenSalida()
    {

        int tablas = 0;
        String Confirmado = "";
        String lSt_ID_ZonaEntrega = "";
        String ID_ProcedimientoDist = "";
        String lSt_ID_ProcedimientoAlmacen = "";
        String ID_AlmacenCab = "";
        String lSt_ID_UnidadMedida = "";
        String lSt_ID_AlmacenLDD = "";
        String Converfecha = "";
        String ConverfechaCompromisoInicio = "";
        String ConverfechaCompromisoTermino = "";
        String ConverFechRecoleccion = "";
        string lSt_ID_TipoServicioDistribucion = "";
        string lSt_ID_TipoServicioDistribucionFtl = "";
        string lSt_tipoenviohot = "";

        // Each of the following blocks converts a "none" value into the literal NULL: -1 for send
        // type, procedures, warehouses and payment form; 0 for confirmed address, service types,
        // contact and unit.
        if (ID_TipoEnvioHot == -1)
        {
            lSt_tipoenviohot = "NULL";
        }
        else
        {
            lSt_tipoenviohot = ID_TipoEnvioHot.ToString();
        }
        if (ID_EntidadNegocioDireccionConfirmado == 0)
        {
            Confirmado = "NULL";
        }
        else
        {
            Confirmado = ID_EntidadNegocioDireccionConfirmado.ToString();
        }
        if (ID_TipoServicioDistribucion == 0)
        {
            lSt_ID_TipoServicioDistribucion = "NULL";
        }
        else
        {
            lSt_ID_TipoServicioDistribucion = ID_TipoServicioDistribucion.ToString();
        }
        if (ID_TipoServicioDistribucionFtl == 0)
        {
            lSt_ID_TipoServicioDistribucionFtl = "NULL";
        }
        else
        {
            lSt_ID_TipoServicioDistribucionFtl = ID_TipoServicioDistribucionFtl.ToString();
        }

        // The local named lSt_ID_ZonaEntrega carries the call-center contact id, which is what is
        // sent as @ID_PersonaContactoCallCenter; the delivery zone is sent directly from
        // ID_ZonaEntrega.
        if (ID_PersonaContactoCallCenter == 0)
        {
            lSt_ID_ZonaEntrega = "NULL";
        }
        else
        {
            lSt_ID_ZonaEntrega = ID_PersonaContactoCallCenter.ToString();
        }
        if (ID_ProcedimientoDistribucion == -1)
        {
            ID_ProcedimientoDist = "NULL";
        }
        else
        {
            ID_ProcedimientoDist = ID_ProcedimientoDistribucion.ToString();
        }
        if (ID_ProcedimientoAlmacen == -1)
        {
            lSt_ID_ProcedimientoAlmacen = "NULL";
        }
        else
        {
            lSt_ID_ProcedimientoAlmacen = ID_ProcedimientoAlmacen.ToString();
        }
        // The warehouse ids are compared through their text, so only exactly -1 becomes NULL; 0 is
        // sent as 0.
        if (ID_Almacen.ToString() == "-1")
        {
            ID_AlmacenCab = "NULL";
        }
        else
        {
            ID_AlmacenCab = ID_Almacen.ToString();
        }
        if (ID_UnidadMedida == 0)
        {
            lSt_ID_UnidadMedida = "NULL";
        }
        else
        {
            lSt_ID_UnidadMedida = ID_UnidadMedida.ToString();
        }
        // An unset shipping date switches the whole date block below to NULLs, even if the
        // commitment dates are filled.
        if (Osa_FechaEmbarque == DateTime.MinValue)
        {
            Converfecha = "NULL";
        }
        else
        {
            Converfecha = string.Format("{0:yyyyMMdd}", Osa_FechaEmbarque);
        }

        if (Osa_FechaCompromisoInicio == DateTime.MinValue)
        {
            ConverfechaCompromisoInicio = "NULL";
        }
        else
        {
            ConverfechaCompromisoInicio = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoInicio);
        }
        if (Osa_FechaCompromisoTermino == DateTime.MinValue)
        {
            ConverfechaCompromisoTermino = "NULL";
        }
        else
        {
            ConverfechaCompromisoTermino = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino);
        }

        if (ID_AlmacenLDD.ToString() == "-1")
        {
            lSt_ID_AlmacenLDD = "NULL";
        }
        else
        {
            lSt_ID_AlmacenLDD = ID_AlmacenLDD.ToString();
        }

        // This writes the text NULL back into the property, so ID_ValorGrupo is changed by the
        // save itself.
        if (ID_ValorGrupo.ToString() == "-1" || ID_ValorGrupo.ToString() == "0" || ID_ValorGrupo.ToString() == "")
        {
            ID_ValorGrupo = "NULL";
        }

        // Outside the one database named here, an unset pickup date is filled with the commitment
        // end date and kept in the property; for example, an end of 18:00 becomes a pickup of
        // 18:00.
        if (Osa_FechaRecoleccion == DateTime.MinValue && BasedeDatos != "FH_CALRANEX_PREVENTA")
        {
            ConverFechRecoleccion = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino);
            Osa_FechaRecoleccion = Osa_FechaCompromisoTermino;
        }
        else
        {
            if (BasedeDatos != "FH_CALRANEX_PREVENTA")
                ConverFechRecoleccion = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaRecoleccion);
        }

        loData.DataBase = BasedeDatos;
        // The header part: ids are appended as numbers, texts are quoted with apostrophes doubled,
        // and a blank Osa_Orden is sent as empty quotes.
        loData.Sentencia = "EXEC sp_fhl_OrdenSalidaCab @ID_Incidencia = '" + ComillaSql(ID_Incidencia) + "',@ID_IncidenciaPadre = '',@ID_PersonaEntidad = " + ID_PersonaEntidad + ",@ID_PersonaUsuario = " + ID_PersonaUsuario + ",@ID_PersonaContactoCallCenter = " + lSt_ID_ZonaEntrega + ",@ID_EntidadNegocioClienteOrigen = " + ID_EntidadNegocioClienteOrigen + ",@ID_EntidadNegocioClienteDestino = " + ID_EntidadNegocioClienteDestino +
    ",@ID_EntidadNegocioDireccionOrigen = " + ID_EntidadNegocioDireccionOrigen + ",@ID_EntidadNegocioDireccionDestino = " + ID_EntidadNegocioDireccionDestino + ",@ID_EntidadNegocioDireccionConfirmado = " + Confirmado + ",@ID_Vehiculo = " + ID_Vehiculo + ",@ID_ZonaEntrega = " + ID_ZonaEntrega +
    ",@ID_ProcedimientoAlmacen = " + lSt_ID_ProcedimientoAlmacen + ",@ID_ProcedimientoDistribucion = " + ID_ProcedimientoDist + ",@ID_UnidadMedida = " + lSt_ID_UnidadMedida + ",@ID_Carrier = " + ID_Transportista +
    ",@ID_Estatus = " + ID_Estatus + ",@ID_Almacen = " + ID_AlmacenCab + ",@ID_AlmacenLDD = " + lSt_ID_AlmacenLDD + ",@ID_TipoServicioDistribucion = " + lSt_ID_TipoServicioDistribucion +
    ",@ID_TipoEnvio = " + lSt_tipoenviohot.Trim() + ",@ID_Ingeniero = NULL" +
    ",@ID_EntidadNegocioClientePartner = NULL,@ID_FormaPago = " + (ID_FormaPago == -1 ? "NULL" : ID_FormaPago.ToString()) +
    ",@ID_Prioridad = " + ID_Prioridad + ((Osa_Orden == null || Osa_Orden.Trim().Length == 0) ? ",@Osa_Orden = ''" : ",@Osa_Orden = '" + ComillaSql(Osa_Orden) + "'");

        // With a shipping date, all four dates are sent; commitment and pickup dates carry hour
        // and minute, the shipping date only the day.
        if (Converfecha != "NULL")
        {
            //validacion de Fecha de Recoleccion =NULL
            String FechaIni = "'" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaRecoleccion) + "'";
            // A pickup date still at DateTime.MinValue formats as 00010101 00:00, which contains
            // 0001, so it is sent as NULL.
            FechaIni = (FechaIni.Contains("0001")) ? "NULL" : FechaIni;
            loData.Sentencia = loData.Sentencia + ",@Osa_FechaEmbarque = '" + string.Format("{0:yyyyMMdd}", Osa_FechaEmbarque) + "',@Osa_FechaCompromisoInicio = '" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoInicio) +
        "',@Osa_FechaCompromisoTermino = '" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino) + "',@Osa_FechaRecoleccion = " +
        FechaIni + ",@Osa_Guia = '" + ComillaSql(Osa_Guia) + "',@Osa_Cantidad = " + Osa_Cantidad.ToString("0.000") + ",@Osa_Peso = " + Osa_Peso + ",@Osa_RestriccionTracCam = " + Osa_RestriccionTracCam +
        ",@Osa_MaterialPeligroso = " + Osa_MaterialPeligroso + ",@Osa_Observaciones = '" + ComillaSql(Osa_Observaciones) + "',@Osa_MayoristaMinorista = " + Osa_MayoristaMinorista +
        ",@Osa_ImportaExporta = " + Osa_ImportaExporta + ",@Osa_MontoImportaExporta = " + Osa_MontoImportaExporta + ",@Osa_Referencia = '" + ComillaSql(Osa_Referencia) +
        "',@Osa_FacturarBultos = " + Osa_FacturarBultos + ",@Osa_FacturarFH = " + Osa_FacturarFH + ",@Osa_LDD_Kilometraje = " + Osa_LDD_Kilometraje +
        ",@Osa_LDD_Autorizacion = '" + ComillaSql(Osa_LDD_Autorizacion) + "',@Osa_LDD_FechaAutoriza = NULL,@Osa_TarimaDoc = '" + ComillaSql(Osa_TarimaDoc.Trim()) +
        "',@ID_TipoServicioDistribucionFtl = " + lSt_ID_TipoServicioDistribucionFtl + ",@Osa_TipoMaterialPeligroso = '" + ComillaSql(Osa_TipoMaterialPeligroso) + "'";
        }
        else
        {
            // Without a shipping date, every date argument is NULL and the remaining values are
            // sent the same way as in the other branch.
            loData.Sentencia = loData.Sentencia + ",@Osa_FechaEmbarque = NULL,@Osa_FechaCompromisoInicio = NULL,@Osa_FechaCompromisoTermino = NULL,@Osa_FechaRecoleccion = NULL,@Osa_Guia = '" + ComillaSql(Osa_Guia) + "',@Osa_Cantidad = " + Osa_Cantidad.ToString("0.000") +
        ",@Osa_Peso = " + Osa_Peso + ",@Osa_RestriccionTracCam = " + Osa_RestriccionTracCam + ",@Osa_MaterialPeligroso = " + Osa_MaterialPeligroso + ",@Osa_Observaciones = '" + ComillaSql(Osa_Observaciones) +
        "',@Osa_MayoristaMinorista = " + Osa_MayoristaMinorista + ",@Osa_ImportaExporta = " + Osa_ImportaExporta + ",@Osa_MontoImportaExporta = " + Osa_MontoImportaExporta + ",@Osa_Referencia = '" + ComillaSql(Osa_Referencia) +
        "',@Osa_FacturarBultos = " + Osa_FacturarBultos + ",@Osa_FacturarFH = " + Osa_FacturarFH + ",@Osa_LDD_Kilometraje = " + Osa_LDD_Kilometraje + ",@Osa_LDD_Autorizacion = '" + ComillaSql(Osa_LDD_Autorizacion) +
        "',@Osa_LDD_FechaAutoriza = NULL,@Osa_TarimaDoc = '" + ComillaSql(Osa_TarimaDoc.Trim()) + "',@ID_TipoServicioDistribucionFtl = " + lSt_ID_TipoServicioDistribucionFtl + ",@Osa_TipoMaterialPeligroso = '" + ComillaSql(Osa_TipoMaterialPeligroso) + "'";
        }

        // Standard orders add the delivery, document-collection, dimension, zone and billing
        // arguments; these are appended only here, so non-standard saves never send them.
        if (lb_OS_Estandar)
        {
            loData.Sentencia += ",@Osa_EquipoSeguridad = " + Osa_EquipoSeguridad + ",@Osa_EntregaADetalle = " + Osa_EntregaADetalle +
              ",@Osa_EntregaCajaCerrada = " + Osa_EntregaCajaCerrada + ",@Osa_Entregar_FACTURAS = " + Osa_Entregar_FACTURAS + ",@Osa_Entregar_OrdenesDeCompra = " + Osa_Entregar_OrdenesDeCompra + ",@Osa_Entregar_Remision = " + Osa_Entregar_Remision + ",@Osa_Entregar_HojDeSeguridad = " + Osa_Entregar_HojDeSeguridad + ",@Osa_Entregar_Pedimentos = " + Osa_Entregar_Pedimentos + ",@Osa_Entregar_PackingList = " + Osa_Entregar_PackingList + ",@Osa_Entregar_Otros = " + Osa_Entregar_Otros +
              ",@Osa_Recolectar_IMR = " + Osa_Recolectar_IMR + ",@Osa_Recolectar_Folios = " + Osa_Recolectar_Folios + ",@Osa_Recolectar_GR = " + Osa_Recolectar_GR + ",@Osa_Recolectar_FacturaConFirma = " + Osa_Recolectar_FacturaConFirma + ",@Osa_Recolectar_FacturaConSello = " + Osa_Recolectar_FacturaConSello + ",@Osa_Recolectar_TalonDeEmbarque = " + Osa_Recolectar_TalonDeEmbarque + ",@Osa_Recolectar_GuiaDeEmbarque = " + Osa_Recolectar_GuiaDeEmbarque +
              ",@Osa_Recolectar_NotaDentrega = " + Osa_Recolectar_NotaDentrega + ",@Osa_Recolectar_Pedimentos = " + Osa_Recolectar_Pedimentos + ",@Osa_InstruccionesEspecialesEntrega = '" + ComillaSql(Osa_InstruccionesEspecialesEntrega) +
              "',@Osa_Control = '" + ComillaSql(Osa_Control) + "',@Osa_SalesOrder = '" + ComillaSql(Osa_SalesOrder) + "',@Osa_Pedido = '" + ComillaSql(Osa_Pedido) + "',@Osa_Pedimento = '" + ComillaSql(Osa_Pedimento) +
              "',@Osa_Volumen = " + Osa_Volumen + ",@osa_Piezas = " + Osa_Piezas + ",@Osa_Bultos = " + Osa_Bultos + ",@Osa_Tarimas = " + Osa_Tarimas + ",@Osa_Longitud = " + Osa_Longitud +
              ",@Osa_Ancho = " + Osa_Ancho + ",@Osa_Alto = " + Osa_Alto + ",@Osa_Entregar_CertificadoAnalisis = " + lBo_Osa_Entregar_CertificadoAnalisis + ",@FechaCreacion3B11 = NULL" +
              ",@Premium = NULL,@ImpSal_Contacto = '" + ComillaSql(ContactoEntrega.Trim()) + "',@ID_VehiculoFamilia = " + ID_VehiculoFamilia + ",@ID_ValorGrupo = " + ID_ValorGrupo.Trim() + "" +
              ",@ID_EntidadNegocioResponsable = " + ID_EntidadNegocioResponsable + ",@ID_EstadoOrigen = " + ID_EstadoOrigen + ",@ID_EstadoDestino = " + ID_EstadoDestino + ",@ID_TipoServicioFacturacion = " + ID_TipoServicioFacturacion + ",@ID_Zona = '" + ID_Zona + "',@ID_Cedis = '" + ID_Cedis + "',@osa_Flejado=" + osa_flejado + ",@ID_EntidadNegocioFacturar = " + ID_EntidadNegocioFacturar;
        }

        // The embark ticket is added through validarParametro and the whole text goes through
        // RemoverUltimaComa before the optional endings are appended.
        loData.Sentencia = RemoverUltimaComa(
            loData.Sentencia + "," + validarParametro("@ID_IncidenciaOrdenEmbarque", ID_IncidenciaOrdenEmbarque, true));

        // The related-entity argument is appended only for one database name in the session, and a
        // value of 0 or less is sent as NULL.
        if (HttpContext.Current.Session["sBase"].ToString().ToUpper() == "FH_BOSTON")
        {
            loData.Sentencia += ",@ID_EntidadNegocioRelacionada = " + (ID_EntidadNegocioRelacionada <= 0 ? "NULL" : ID_EntidadNegocioRelacionada.ToString());
        }

        // Area and area contact are appended only when non-blank, so the procedure's defaults
        // apply otherwise.
        loData.Sentencia += (Osa_Area == null || Osa_Area.Trim().Length == 0) ? "" : ",@Osa_Area = '" + ComillaSql(Osa_Area) + "'";
        loData.Sentencia += (Osa_AreaContacto == null || Osa_AreaContacto.Trim().Length == 0) ? "" : ",@Osa_AreaContacto = '" + ComillaSql(Osa_AreaContacto) + "'";

        // For one other session database, the trimmed Responsable and Asignado texts are appended;
        // both must then be non-null.
        if (HttpContext.Current.Session["sBase"].ToString().ToUpper() == "FH_Calranex_Preventa2014".ToUpper())
        {
            loData.Sentencia += ",@Osa_Responsable = '" + ComillaSql(Responsable.Trim()) + "'" + ",@Osa_Asignado = '" + ComillaSql(Asignado.Trim()) + "'";
        }
        #region Try
        try
        {

            loData.GetData(ref lds_OrdenSalida);
            // The status row is in the last table of the result, so the index is the table count
            // minus one.
            tablas = lds_OrdenSalida.Tables.Count;
            tablas--;
            //validacion de mensaje y error regreso de Store procedure

            if (lds_OrdenSalida.Tables[tablas].Rows[0]["Error"].ToString().Trim() != "0")
            {
                Error = lds_OrdenSalida.Tables[tablas].Rows[0]["Error"].ToString().Trim();
                ErrorDesc = lds_OrdenSalida.Tables[tablas].Rows[0]["ErrorDes"].ToString().Trim();
                lb_Retorno = false;
                EstatusBitacora = "1";
            }
            //Validacion de Valores para los parametros
            //Validacion de ID_OrdenSalida controla existente o entrada nueva
            if (ID_OrdenSalida == 0)
            {
                //asignacion de valores para el retorno
                Error = lds_OrdenSalida.Tables[tablas].Rows[0]["Error"].ToString().Trim();
                ErrorDesc = lds_OrdenSalida.Tables[tablas].Rows[0]["ErrorDes"].ToString().Trim();
                ID_Incidencia = lds_OrdenSalida.Tables[tablas].Rows[0]["id_incidencia"].ToString().Trim();
                if (lds_OrdenSalida.Tables[tablas].Rows[0]["Osa_FechaCompromisoInicio"] != System.DBNull.Value && lds_OrdenSalida.Tables[tablas].Rows[0]["Osa_FechaCompromisoInicio"].ToString().Trim().Length > 0)
                {
                    Osa_FechaCompromisoInicio = DateTime.Parse(lds_OrdenSalida.Tables[tablas].Rows[0]["Osa_FechaCompromisoInicio"].ToString());
                }
                if (lds_OrdenSalida.Tables[tablas].Rows[0]["Osa_FechaCompromisoTermino"] != System.DBNull.Value && lds_OrdenSalida.Tables[tablas].Rows[0]["Osa_FechaCompromisoTermino"].ToString().Trim().Length > 0)
                {
                    Osa_FechaCompromisoTermino = DateTime.Parse(lds_OrdenSalida.Tables[tablas].Rows[0]["Osa_FechaCompromisoTermino"].ToString());
                }

                // The billing amount and validation flag are optional columns; a missing column or
                // a non-numeric amount falls back to 0 and an empty flag instead of failing the
                // save.
                try
                {
                    MontoFacturarDist = Convert.ToDouble(lds_OrdenSalida.Tables[tablas].Rows[0]["MontoFacturarDist"].ToString());
                    AplicaValidacionFacturacionDist = lds_OrdenSalida.Tables[tablas].Rows[0]["AplicaValidacionFacturacionDist"].ToString();
                }
                catch
                {
                    MontoFacturarDist = 0;
                    AplicaValidacionFacturacionDist = "";
                }

            }
            // The return value is true only when the trimmed Error column is "0", whatever
            // happened in the branches above.
            lb_Retorno = lds_OrdenSalida.Tables[tablas].Rows[0]["Error"].ToString().Trim() == "0";
            EstatusBitacora = lds_OrdenSalida.Tables[tablas].Rows[0]["error"].ToString();
        }
        catch (Exception lEx_Excepcion)
        {
            lb_Retorno = false;
            EstatusBitacora = "1";
            Error = "10";
            ErrorDesc = lEx_Excepcion.ToString().Trim();
        }
        #endregion
        // Runs after both the success and the failure path, so each save attempt is logged with
        // the statement text and status.
        BitacoraSalidas();
        return lb_Retorno;
    }

    /// <summary>
    /// Runs the scan-validation procedure for the ticket and returns its result as is.
    /// </summary>
    public DataSet ValidaSalida()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_fhl_ValidaScaneado '" + ComillaSql(ID_Incidencia) + "'";

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Applies the order through the base class's statement and GeneraSet, then logs the error
    /// column of the result's last table.
    /// </summary>
    public DataSet Afecta_Salida()
    {
        Sentencia = "EXEC sp_FHL_OrdenSalidaAfecta @ID_Incidencia = '" + ComillaSql(ID_Incidencia) + "',@ID_Persona = " + ID_PersonaUsuario;
        DataSet Afecta_Salidad = GeneraSet();
        EstatusBitacora = Afecta_Salidad.Tables[Afecta_Salidad.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return Afecta_Salidad;
    }

    /// <summary>
    /// Cancels the order for the ticket and user, taking the logged status from the first table's
    /// first row.
    /// </summary>
    public DataSet Cancela_Salida()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_FHL_OrdenSalidaCancela '" + ComillaSql(ID_Incidencia) + "'," + ID_PersonaUsuario.ToString();

        loData.GetData(ref lds_OrdenSalida);

        EstatusBitacora = lds_OrdenSalida.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Saves one detail line; every value is appended bare except the quoted ticket, and the first
    /// row's error column goes to the log.
    /// </summary>
    public DataSet GuardaOrdenSalidaDetalle()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_ordensalidaDet " + ID_OrdenSalidaDetalle + ",'" + ComillaSql(ID_Incidencia) +
          "'," + ID_PersonaUsuario + "," + ID_Producto + "," + Osd_Cantidad + "," + ID_OrdenEntradaDetalle + "," + Oda_Cantidad;

        loData.GetData(ref lds_OrdenSalida);

        EstatusBitacora = lds_OrdenSalida.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Queries the stock of ID_Producto in ID_Almacen.
    /// </summary>
    public DataSet Existencia()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_FHL_ExistenciaSalidaDetalle " + ID_Producto + "," + ID_Almacen;

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Queries stock available for a product and warehouse, filtered by the trimmed pallet and
    /// serial texts, into the available-stock DataSet.
    /// </summary>
    public DataSet ConsultaOrdenSalidaDetalleDisponible()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_OrdenSalidaDetDisponible " + ID_Producto + "," + ID_Almacen + ",'" + ComillaSql(Osl_Tarima.ToString().Trim()) + "','" + ComillaSql(Oed_Serie.ToString().Trim()) + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleDisponible);

        return lds_OrdenSalidaDetalleDisponible;
    }

    /// <summary>
    /// Reserves stock for a detail line; the process text is passed last, and the log status comes
    /// from the last table of the result.
    /// </summary>
    public DataSet GuardaOrdenSalidaDetalleAparta(String lsProceso)
    {
        loData.DataBase = BasedeDatos;


        loData.Sentencia = "Exec sp_FHL_OrdenSalidaDetApartado2 " + ID_OrdenSalidaDetalle + ",'" + ComillaSql(ID_Incidencia.ToString().Trim()) + "'" +
                  "," + ID_PersonaUsuario + "," + ID_Producto + "," + ID_OrdenEntradaDetalle + "," + Oda_Cantidad + ",'" + ComillaSql(Osl_Tarima.ToString().Trim()) + "','" + ComillaSql(lsProceso.Trim()) + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleApartado);

        EstatusBitacora = lds_OrdenSalidaDetalleApartado.Tables[lds_OrdenSalidaDetalleApartado.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();

        return lds_OrdenSalidaDetalleApartado;
    }

    #region ServicioAdicional

    /// <summary>
    /// Deletes every additional-service row stored for the ticket with a direct statement, then
    /// logs the action with status "0".
    /// </summary>
    public void InicializaSalidaServicioAdicionalOrdenSalida()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "delete FHL_ordensalidaservicioadicional where id_incidencia='" + ComillaSql(ID_Incidencia.ToString().Trim()) + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleApartado);
        try
        {
            EstatusBitacora = "0";
        }
        catch (Exception)
        {
            EstatusBitacora = "1";
        }
        BitacoraSalidas();
    }

    /// <summary>
    /// Saves one additional-service line and returns true when the first row's ID_ERROR column is
    /// "0".
    /// </summary>
    public bool GuardaOrdenSalidaServicioAdicional()
    {
        bool lb_Retorno = false;


        String IDEmpaque = (ID_Empaque == 0) ? "null" : ID_Empaque.ToString();


        loData.DataBase = BasedeDatos;

        loData.Sentencia = "EXEC sp_FHL_OrdenSalidaServicioAdicional " + ID_OrdenSalida + ",'" + ComillaSql(ID_Incidencia.ToString().Trim()) + "'," + ID_PersonaEntidad +
                     "," + ID_ServicioAdicional;

        // The observation is trimmed and upper-cased before quoting; the amount is appended as its
        // float text.
        loData.Sentencia += "," + ID_PersonaUsuario + "," + ID_OrdenSalidaServicioAdicional + "," + IDEmpaque + "," +
                     Sda_Cantidad + "," + Sda_Monto + "," +
                    Sda_NumerodePersona + ",'" + ComillaSql(Sda_Observacion.Trim().ToUpper()) + "'";

        try
        {
            loData.GetData(ref lds_OrdenSalidaDetalleApartado);

            EstatusBitacora = lds_OrdenSalidaDetalleApartado.Tables[0].Rows[0]["ID_ERROR"].ToString().Trim();
            lb_Retorno = EstatusBitacora == "0";

        }
        catch (Exception)
        {
            lb_Retorno = false;
            EstatusBitacora = "1";
        }
        BitacoraSalidas();
        return lb_Retorno;
    }
    #endregion

    /// <summary>
    /// Lists available pallets for the product and warehouse, filtered by the trimmed pallet text,
    /// into the pallet DataSet.
    /// </summary>
    public DataSet CargaComboPallet()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_OrdenSalidaDetDisponiblePallet " + ID_Producto + "," + ID_Almacen +
                     ",'" + ComillaSql(Osl_Tarima.Trim()) + "'";
        loData.GetData(ref lds_OrdenSalidaDetalleDisponiblePallet);

        return lds_OrdenSalidaDetalleDisponiblePallet;
    }

    /// <summary>
    /// Lists available boxes by serial, reusing the pallet DataSet field as its result holder.
    /// </summary>
    public DataSet CargaComboCajaDiponible()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_ConsultaCajaDisponible " + ID_Producto + "," + ID_Almacen + ",'" +
                     ComillaSql(Oed_Serie.Trim()) + "'";
        loData.GetData(ref lds_OrdenSalidaDetalleDisponiblePallet);

        return lds_OrdenSalidaDetalleDisponiblePallet;
    }

    /// <summary>
    /// Loads the filter fields for the given type; the parameter hides the Tipo property here.
    /// </summary>
    public DataSet CamposFiltro(string Tipo)
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_fhl_CamposFiltro '" + ComillaSql(Tipo) + "'";
        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Loads the reservation grid of available stock, using the ticket, product, filter, order,
    /// reference, type and warehouse; the four texts must be non-null because they are trimmed.
    /// </summary>
    public DataSet CargaGridApartadoDisponible()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_FHL_OrdensalidaDetApartadoDisponible '" + ComillaSql(ID_Incidencia.ToString().Trim()) + "'," + ID_Producto + ",'" + ComillaSql(Filtro.Trim()) + "'" +
                     ",'" + ComillaSql(Ordenamiento.Trim()) + "'" + ",'" + ComillaSql(Referencia.Trim()) + "'," + lSt_TipoDoA + "," + ID_Almacen;
        loData.GetData(ref lds_OrdenSalidaDetalleApartado);

        return lds_OrdenSalidaDetalleApartado;
    }

    /// <summary>
    /// Lists what is already reserved on a detail line, filtered by pallet and serial.
    /// </summary>
    public DataSet ConsultaOrdenSalidaDetalleApartado()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_OrdenSalidaDetApartadoConsulta " + ID_OrdenSalidaDetalle + ",'" + ComillaSql(ID_Incidencia.ToString().Trim()) + "'" +
                     ",'" + ComillaSql(Osl_Tarima.ToString().Trim()) + "','" + ComillaSql(Oed_Serie.ToString().Trim()) + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleApartado);

        return lds_OrdenSalidaDetalleApartado;
    }

    /// <summary>
    /// The next two queries list reserved pallets and reserved boxes of a detail line into the
    /// reservation DataSet.
    /// </summary>
    public DataSet CargaComboPalletApartado()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_OrdenSalidaDetApartadoConsultaPallet " + ID_OrdenSalidaDetalle + ",'" + ComillaSql(ID_Incidencia.ToString().Trim()) +
                     "','" + ComillaSql(Osl_Tarima.ToString().Trim()) + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleApartado);

        return lds_OrdenSalidaDetalleApartado;
    }

    public DataSet CargaComboCajaApartado()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_ConsultaCajaApartado " + ID_OrdenSalidaDetalle + ",'" + ComillaSql(ID_Incidencia.ToString().Trim()) +
                     "','" + ComillaSql(Oed_Serie.ToString().Trim()) + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleApartado);

        return lds_OrdenSalidaDetalleApartado;
    }

    /// <summary>
    /// Loads the data for the ticket's export file.
    /// </summary>
    public DataSet GeneraDatosArchivoSAP()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FEHL_GeneraArchivoSap '" + ComillaSql(ID_Incidencia.ToString().Trim()) + "'";

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Builds outbound detail lines from an inbound ticket into this order's ticket, for the
    /// current user.
    /// </summary>
    public DataSet GuardaOrdenSalidaDetalleDesdeTicketEntrada(string id_IncidenciaEntrada)
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_GeneraDetSalidaxTicketEntrada '" + ComillaSql(id_IncidenciaEntrada) + "','" + ComillaSql(ID_Incidencia) + "'," + ID_PersonaUsuario;

        loData.GetData(ref lds_OrdenSalida);

        EstatusBitacora = lds_OrdenSalida.Tables[lds_OrdenSalida.Tables.Count - 1].Rows[0]["error"].ToString().Trim();

        BitacoraSalidas();

        // After the log entry, EstatusBitacora is replaced with the description text so the caller
        // can read the message.
        EstatusBitacora = lds_OrdenSalida.Tables[lds_OrdenSalida.Tables.Count - 1].Rows[0]["Descripcion"].ToString().Trim();

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Searches by the Serie property, quoted with apostrophes doubled.
    /// </summary>
    public DataSet BuscaSerie()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_Rpt_ConsultaSeries '" + ComillaSql(Serie) + "'";

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Uses a fresh local DataSet, so this result does not share the lds_OrdenSalida field.
    /// </summary>
    public DataSet ConsultaOrdensalidaIngresoEgreso()
    {
        DataSet lDS_Datos = new DataSet();

        loData.DataBase = BasedeDatos;

        loData.Sentencia = "exec sp_FHL_OrdensalidaIngresoEgreso '" + ComillaSql(ID_Incidencia) + "'";

        loData.GetData(ref lDS_Datos);

        return lDS_Datos;
    }
    #endregion

    #region Funciones Propias
    /// <summary>
    /// Writes one log entry: the database name is also used as the entity, the menu id is fixed at
    /// 12, and the message is loData's last statement.
    /// </summary>
    private void BitacoraSalidas()
    {
        oBitacora.BasedeDatos = BasedeDatos.ToString().Trim();
        oBitacora.PersonaEntidad = BasedeDatos.ToString().Trim();
        oBitacora.ID_Menu = 12;
        oBitacora.Mensaje = loData.Sentencia;
        oBitacora.ID_PersonaUsuario = ID_PersonaUsuario;
        oBitacora.ID_Roll = ID_Roll;
        oBitacora.Estatus = EstatusBitacora;

        // BasedeDatos must be set, because the two Trim calls above would fail on null.
        oBitacora.BitacoraVerificaPermiso();
    }

    /// <summary>
    /// Doubles each apostrophe so the text stays inside a quoted SQL literal, for example a'b
    /// becomes a''b; null stays null and prints as empty text when concatenated.
    /// </summary>
    private static string ComillaSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Looks up parcel guides; the Guia and Tipo parameters hide the properties of the same names,
    /// while Referencia and ID_Incidencia come from the properties.
    /// </summary>
    public DataSet ObtieneGuias(String Guia, String Tipo, String id_Entidad)
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "Execute SP_FHL_ImpPaqueteriaA  @tipo = '" + ComillaSql(Tipo) + "',@ImpPaq_Guia='" + ComillaSql(Guia) + "',@id_Entidad='" + ComillaSql(id_Entidad) + "'"
            + ",@ImpPaq_Referencia='" + ComillaSql(Referencia) + "',@id_incidencia='" + ComillaSql(ID_Incidencia) + "'";

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Reads guides with type 0 from a fixed database name rather than BasedeDatos.
    /// </summary>
    public DataSet ObtieneGuiasBRIVOTIX()
    {
        // This changes loData's database, but each other method sets loData.DataBase again before
        // its own call.
        loData.DataBase = "FH_BRIVOTIX";

        loData.Sentencia = "Execute SP_FHL_ImpPaqueteriaA  @tipo = 0";

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Saves one imported parcel record with type 2 into BasedeDatos, with every field trimmed and
    /// quoted.
    /// </summary>
    public DataSet GuardaImportacionBRIVOTIX()
    {
        DataSet lsd_Data = new DataSet();
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "Execute SP_FHL_ImpPaqueteriaA  @tipo = 2, @ImpPaq_Guia = '" + ComillaSql(Guia.ToString().Trim()) + "', @ImpPaq_Identificador = '" + ComillaSql(IdentificadorUnico.ToString().Trim()) + "', " +
                          "@ImpPaq_Estatus = '" + ComillaSql(Status.ToString().Trim()) + "', @ImpPaq_Carrier  = '" + ComillaSql(Carrier.ToString().Trim()) + "', @ImpPaq_Referencia = '" + ComillaSql(Referencia.ToString().Trim()) + "', " +
                          "@ImpPaq_InfoServicio = '" + ComillaSql(InfoServicio.ToString().Trim()) + "', @ImpPaq_PesoEnvio = '" + ComillaSql(PesoEnvio.ToString().Trim()) + "', @ImpPaq_PesoPaquete = '" + ComillaSql(PesoPaquete.ToString().Trim()) + "', " +
                          "@ImpPaq_SecuenciaPaquete = '" + ComillaSql(SecuenciaPaquete.ToString().Trim()) + "', @ImpPaq_ContadorPaquete = '" + ComillaSql(ContadorPaquete.ToString().Trim()) + "', @ImpPaq_Embalage = '" + ComillaSql(Embalage.ToString().Trim()) + "', " +
                          "@ImpPaq_FechaEstatus = '" + ComillaSql(FechaEstatus.ToString().Trim()) + "', @ImpPaq_ContactoEntrega= '" + ComillaSql(ContactoEntrega.ToString().Trim()) + "', @ImpPaq_UMPesoEnvio = '" + ComillaSql(UMPesoEnvio.ToString().Trim()) + "', " +
                          "@ImpPaq_UMPesoPaquete  = '" + ComillaSql(UMPesoPaquete.ToString().Trim()) + "', @ImpPaq_Destino = '" + ComillaSql(Destino.ToString().Trim()) + "'";
        loData.GetData(ref lsd_Data);

        return lsd_Data;
    }


    /// <summary>
    /// Runs the maintenance query on a separate base-class instance that has only the database set,
    /// so this object's own Sentencia is not changed.
    /// </summary>
    public DataSet ConsultaMntApartarAfectar()
    {
        clsFHL_ClaseBase clasebase = new clsFHL_ClaseBase();
        clasebase.BaseDeDatos = BasedeDatos;

        // Both text dates pass through Valida_Fecha with Inicio and Termino; FechaInicio and
        // FechaTermino must be non-null because ToString is called on them.
        clasebase.Sentencia = "Execute sp_FHL_Mnt_OrdenSalida " + RemoverUltimaComa(

                validarParametro("@Tipo", Tipo, false) +
                validarParametro("@FechaInicio", Valida_Fecha(FechaInicio.ToString(), "Inicio"), true) +
                validarParametro("@FechaTermino", Valida_Fecha(FechaTermino.ToString(), "Termino"), true) +
                validarParametro("@Color", Color, true) +
                validarParametro("@ID_Estatus", ID_Estatus.ToString(), false) +
                validarParametro("@ID_PersonaUsuario", ID_PersonaUsuario.ToString(), false) +
                validarParametro("@ID_IncidenciaEmbarque", ID_IncidenciaOrdenEmbarque, true) +
                validarParametro("@ID_Estatus_Embarque", ID_Estatus_Embarque.ToString(), false)
                );
        return clasebase.GeneraSet();
    }
    #endregion

    #region ModuloFlujoDeSalidas

    /// <summary>
    /// Lists the pallets of the ticket with type 1; any failure returns null instead of throwing,
    /// so callers must check for null.
    /// </summary>
    public DataSet ConsultaTarimaPorTicket()
    {
        try
        {
            loData.DataBase = BasedeDatos;

            loData.Sentencia = RemoverUltimaComa("Exec sp_FHL_ConsultaTarimaxTicketSalida @Tipo = 1," +
                validarParametro("@Ticket", ID_Incidencia.ToString().Trim(), true));

            loData.GetData(ref lds_OrdenSalida);

            return lds_OrdenSalida;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Asks with type 3 whether the ticket has partial shipments and returns true when the
    /// Parcialidad count is above 0.
    /// </summary>
    public bool TicketConParcialidad()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = RemoverUltimaComa("exec sp_FHL_ConsultaTarimaxTicketSalida @Tipo = 3, " +
            validarParametro("@Ticket", ID_Incidencia.Trim(), true));

        loData.GetData(ref lds_OrdenSalida);

        // A missing row or non-integer value throws here rather than returning false.
        return int.Parse(lds_OrdenSalida.Tables[0].Rows[0]["Parcialidad"].ToString()) > 0;
    }

    /// <summary>
    /// Loads the label data with type 2 for the ticket and the reserved line held in
    /// lLo_ID_OrdenSalidaDetalleApartado; failure returns null.
    /// </summary>
    public DataSet ConsultaDatosEtiquetaxTicketSalida()
    {
        try
        {
            loData.DataBase = BasedeDatos;

            loData.Sentencia = RemoverUltimaComa("Exec sp_FHL_ConsultaTarimaxTicketSalida @Tipo = 2," +
                validarParametro("@Ticket", ID_Incidencia.Trim(), true) +
                validarParametro("@ID_OrdenSalidaDetalleApartado", lLo_ID_OrdenSalidaDetalleApartado.ToString().Trim(), true));

            loData.GetData(ref lds_OrdenSalida);

            return lds_OrdenSalida;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Runs the status report with the text date range; the ticket and user sent come from the
    /// properties, while Referencia is the parameter, which hides the property.
    /// </summary>
    public DataSet SeguimientoSalidas(string EstatusSalida, string idioma, string Id_persona, string id_incidencia, string Referencia)
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "EXEC sp_FHL_Rpt_SalidasEstaus @FechaInicio='" + ComillaSql(FechaInicio) + "',@FechaTermino='" + ComillaSql(FechaTermino) +
            "',@EstatusSalida='" + ComillaSql(EstatusSalida) + "',@lang='" + ComillaSql(idioma) + "',@Id_Persona =" + ID_PersonaUsuario +
            ",@ID_Incidencia='" + ComillaSql(ID_Incidencia) + "',@Referencia='" + ComillaSql(Referencia) + "', @id_procedimiento=" + ID_ProcedimientoDistribucion;

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Parses a day text and a time text in the dd/MM/yyyy HH:mm pattern; any parse failure returns
    /// DateTime.MinValue, the value GuardaOrdenSalida treats as an unset date.
    /// </summary>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try
        {
            return DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
        }
        catch
        {
            return DateTime.MinValue;
        }
    }

    /// <summary>
    /// Runs the follow-up procedure with no arguments; the values passed in are not sent.
    /// </summary>
    public DataSet SeguimientoDeSalidas(string EstatusSalida, string idioma, string Id_persona, string id_incidencia, string Referencia)
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "EXEC sp_FHL_SeguimientoDeSalidas";

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Overload that lists headers for a text of several tickets, together with the current user.
    /// </summary>
    public DataSet ConsultaOrdenesSalidaCab(string tickets)
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_OrdenSalidaCabConsultaVariosTickets  @tickets = '" + ComillaSql(tickets) + "' ,@ID_Persona = " +
          ID_PersonaUsuario;

        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }




    #endregion
    #region WMES
    /// <summary>
    /// Embark ticket sent by the save and by the maintenance query through validarParametro.
    /// </summary>
    public String ID_IncidenciaOrdenEmbarque { get; set; }

    public int ID_Estatus_Embarque { get; set; }

    public String CorreoDestinatario { get; set; }

    /// <summary>
    /// Zero or less is sent as NULL by the save, and only for one session database.
    /// </summary>
    public int ID_EntidadNegocioRelacionada { get; set; }

    /// <summary>
    /// Required, non-null, only when the session database is the one that appends these two values.
    /// </summary>
    public String Responsable { get; set; }
    public String Asignado { get; set; }

    #endregion


    /// <summary>
    /// Holds the web-service interface error after a failed notification.
    /// </summary>
    public string Error_OrdenSalida { get; set; }

    #region HOLSTER

    public string CaseSize { get; set; }

    public string Prd_ClaveProducto2 { get; set; }

    /// <summary>
    /// Saves a detail line through the base class: the statement text is set first and the argument
    /// names are added after it in this order, then ExecConResultadoStd gives the result.
    /// </summary>
    public bool GuardaPartidaHolster()
    {

        Sentencia = "EXEC sp_FHL_OrdensalidaDetHolster ";
        ParamAdd("@ID_Incidencia");
        ParamAdd("@Prd_ClaveProducto2");
        ParamAdd("@CaseSize");
        ParamAdd("@Osd_Cantidad");
        ParamAdd("@ID_PersonaUsuario");

        return ExecConResultadoStd();

    }


    /// <summary>
    /// Lists the detail lines of the ticket in the same way, through GeneraSet.
    /// </summary>
    public DataSet OrdenSalidaDetalle_Holster_Consulta()
    {

        Sentencia = "EXEC sp_FHL_OrdenSalidaDetalle_Holster_Consulta ";
        ParamAdd("@ID_Incidencia");
        return GeneraSet();

    }
    #endregion


    #region BOSTON
    /// <summary>
    /// Builds the outgoing XML for the ticket, sends it through the web-service interface and
    /// commits or rolls back through the base class depending on the outcome. When the first result
    /// table has no rows, nothing is sent and the method commits and returns true. Afterward it
    /// tries to store the reply as incoming XML and link it to the outgoing record.
    /// </summary>
    public bool EnviaNotificacionBostonSalidaAfectada()
    {
        bool b = true;
        int ID = 0;
        Sentencia = "exec [sp_FHL_Wst_02R_EnviaXML]  @id_incidencia ='" + ComillaSql(ID_Incidencia) + "', @Id_PersonaUsuario =" + ID_PersonaUsuario;

        lds_OrdenSalida = GeneraSet();


        if (lds_OrdenSalida.Tables[0].Rows.Count > 0)
        {
            // The outgoing record id, the XML and the transaction code are all read from the last
            // table's first row.
            ID = int.Parse(lds_OrdenSalida.LastTable().Rows[0]["ID_XML_Saliente"].ToString());

            clsMELVIFEN_WS_Interfaz ws = new clsMELVIFEN_WS_Interfaz();
            ws.BaseDeDatos = "FH_BOSTON";
            ws.stringXML = lds_OrdenSalida.LastTable().Rows[0]["XML"].ToString();

            // Only these two transaction codes set the interface method; any other code leaves the
            // interface's own default.
            if (lds_OrdenSalida.LastTable().Rows[0]["Transaccion"].ToString().Trim() == "Wst_02R")
            {
                ws.MetodoWebService = clsMELVIFEN_WS_Interfaz.Metodos.MELVIFEN_Wst_02R;
            }
            if (lds_OrdenSalida.LastTable().Rows[0]["Transaccion"].ToString().Trim() == "Wst_43R")
            {
                ws.MetodoWebService = clsMELVIFEN_WS_Interfaz.Metodos.MELVIFEN_Wst_43R;
            }

            ws.ID_Incidencia = ID_Incidencia;

            // A failed send rolls back and keeps the interface error in Error_OrdenSalida.
            if (!ws.Envia())
            {
                b = false;
                Rollback();
                Error_OrdenSalida = ws.ErrorInterFaz;

            }
            else
            {
                //La respuesta actualiza el status
                if (ws.ProcesaRespuesta())
                {
                    // A processed reply commits only when the interface status is 340; any other
                    // status or an unprocessed reply rolls back and returns false.
                    if (ws.ID_Estatus == 340)
                    {
                        b = true;
                        Commit();
                    }
                    else
                    {
                        Error_OrdenSalida = ws.ErrorInterFaz;
                        b = false;
                        Rollback();
                    }
                }
                else
                {
                    b = false;
                    Rollback();
                }
            }
            // Cleared after either commit or rollback on the send path.
            transaccionIniciada = false;
            // The reply is stored only when it is non-blank and no interface error was reported.
            if (ws.Respuesta.Trim().Length > 0 && ws.ErrorInterFaz.Trim().Length == 0)
            {
                try
                {

                    clsXML_Functions.clsMELVIFEN_XML_Entrante oXML = new clsXML_Functions.clsMELVIFEN_XML_Entrante();
                    oXML.BaseDeDatos = BasedeDatos;
                    oXML.ID_PersonaUsuario = ID_PersonaUsuario;
                    oXML.strXML = ws.Respuesta;
                    oXML.ID_Estatus = 1;
                    // When the incoming XML is saved, its new id is linked to the outgoing record
                    // id read earlier.
                    if (oXML.XML_Entrante_Guarda())
                    {
                        Sentencia = "Exec sp_FHL_ActualizaXMLSaliente @id_XMLSaliente =" + ID + ", @ID_XMlEntrante =" + oXML.ID_XML_Entrante;
                        GeneraSet();
                    }

                    oXML = null;
                }
                catch
                {
                }

            }
        }
        else
        {
            b = true;
            Commit();
            transaccionIniciada = false;
        }
        return b;
    }
    #endregion
}
