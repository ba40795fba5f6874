/*
 * Builds T-SQL command text for warehouse entry records and runs it. A record is a header keyed by
 * ID_Incidencia plus its lines, and the class also handles labels, pallets and lookups. Callers
 * fill the public properties, then call one method, which turns them into a stored-procedure call
 * or query. Strings pass through EscapaSql; numbers and dates are concatenated as formatted text.
 * Most methods run through one DataAccess (loData) and leave their result in the shared
 * lds_Ordenentrada, while posting, pallet and e-mail methods use the inherited
 * Sentencia/GeneraSet/ExecConResultadoStd members. Save and posting methods return a bool, put
 * failure text in Error_OrdenEntrada, and several record the last command through
 * BitacoraEntradas; postings may also send an HTML e-mail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.OleDb;
using System.ServiceModel;
using clsXML_Functions;

/// <summary>
/// One instance holds one header's values and one line's values at a time, so a caller saving
/// several lines reuses the object and resets the line properties between GuardaOrdenEntradaDetalle
/// calls.
/// </summary>
public class clsFHL_prc_OrdenEntrada : clsFHL_ClaseBase
{
    #region DECLARACIONES
    private string lSt_ID_Incidencia;
    private long lLng_ID_OrdenEntrada;
    private string lSt_Oen_Orden;
    private string lSt_Oen_Referencia;
    private string lSt_Oen_Job;
    private string lSt_Oen_PackingList;
    private string lSt_Oen_PedimentoAmericano;
    private string lSt_Oen_Pedimento;
    private string lSt_Oen_Observaciones;
    private string lSt_Oen_Documento;
    private string lSt_Oen_NumeroControl;
    private string lSt_Oen_Factura;
    private string lSt_Oen_SalesOrdeNumber;
    private string lSt_Oen_GuiaAmericana;
    private string lSt_Oen_NumeroRemolque;
    #region Sellos
    private int m_ID_Proveedor = -1;

    private int m_id_MaterialPeligroso = -1;
    private int m_NoBultos = 0;
    private string m_Sello = "";
    #endregion

    /// <summary>
    /// Float header amounts are concatenated into the SQL with float.ToString, so the decimal
    /// separator in the command text follows the current thread culture.
    /// </summary>
    private float lFl_Oen_ValorFactura;
    private float lFl_Oen_TipoCambio;
    private float lFl_Oen_CostoTotalFlete;
    private float lFl_Oen_PesoNetoTotal;
    private float lFl_Oen_PesoBrutoTotal;
    private DateTime lDt_Oen_FechaRegistro;
    private int lIn_ID_Procedimiento;
    private int lIn_ID_PersonaEntidad;
    private int lIn_ID_PersonaUsuario;
    private int lIn_ID_Estatus;
    private int lIn_ID_EntidadNegocioCliente;
    private int lIn_ID_EntidadNegocioProveedor = 0;
    private int lIn_ID_Transportista;
    private int lIn_ID_DivisaFlete;
    private int lIn_ID_TipoEnvio;
    private int lIn_ID_Moneda;
    private int lIn_ID_UnidadMedidaPesoNeto;
    private int lIn_ID_UnidadMedidaPesoBruto;
    private int lIn_Oen_Incoterm;
    private int lIn_Oen_Compex;
    private int lIn_Aduana = 0;
    private int lIn_EntidadRelacionada = 0;
    private int lIn_ID_InconformidadCIL = 0;
    private int lIn_ID_Inconformidad = 0;
    private int lIn_Id_OrdenEntradaDetalleInconformidad = 0;
    /// <summary>
    /// Header dates start at their 1900 default instead of DateTime.MinValue, so a save that never
    /// sets them still sends a valid yyyyMMdd string.
    /// </summary>
    private DateTime lDt_Oen_FechaLlegadaMexico = DateTime.Parse("1900/01/01");
    private DateTime lDt_Oen_FechaFactura = DateTime.Parse("1900/01/01");
    private DateTime lDt_Oen_FechaSalidaMexico = DateTime.Parse("1900/01/01");
    private DateTime lDt_Oen_FechaLlegadaAlmacen = DateTime.Parse("1900/01/01");
    private DateTime lDt_Oen_FechaPedimento = DateTime.Parse("1900/01/01");
    /// <summary>
    /// The day and month parts of this literal are equal, so DateTime.Parse gives the same value
    /// under day-first and month-first cultures.
    /// </summary>
    private DateTime lDt_Oen_FechaEmbarque = DateTime.Parse("01/01/1900");


    private long lLo_ID_OrdenEntrada;
    /// <summary>
    /// 0 means the line has no id yet; GuardaOrdenEntradaDetalle adopts the id the procedure
    /// returns in that case, while ElminaPartida, AfectaPartida and the inconformidad methods send
    /// the value as it stands.
    /// </summary>
    private long lLo_ID_OrdenEntradaDetalle = 0;
    private long lLo_ID_OrdenEntradaDetallePadre;
    private int lIn_ID_EntidadNegocioProveedoretalle = 0;
    private int lIn_ID_ProductoPresentacion;
    private int lin_ID_Ingeniero = 0;
    private int Lin_ID_Estatus;
    private int Lin_ID_Almacen;
    private string lSt_ID_Localidad;
    private long lLo_ID_Producto;
    private long lLo_ID_ProductoKit;
    private int Lin_ID_UnidadMedida;
    private float lFl_Oed_CantidadAsn;
    private float lFl_Oed_CantidadRecibida;
    private float lFl_Oed_CantidadDisponible;
    private float lFl_Oed_CantidadApartada;
    private float lFl_Oed_CantidadUnidaVenta = 0;
    private string lSt_ID_Pais;
    private string lSt_Oed_Lote;
    private string lSt_Oed_Serie;
    private string lSt_Oed_SerieKit;
    /// <summary>
    /// Starts empty rather than null because the label queries and GuardaOrdenEntradaDetalle call
    /// ToString().Trim() on it directly, which would throw on null.
    /// </summary>
    private string lSt_Oed_Tarima = "";
    private string lSt_Oed_ProductoKit = "";
    private string lSt_Oed_SerieFabrica;
    private decimal ldc_Oed_Peso;
    private decimal ldc_Oed_PrecioUnitarioCompra;
    private decimal ldc_Oed_PrecioUnitarioVenta;
    private string lSt_Oed_NOM;
    private int Lin_Oed_SecuenciaFactura;
    private DateTime lDt_Oed_FechaFabricacion;
    private DateTime lDt_Oed_FechaCaducidad;
    private DateTime lDt_Oed_FechaAntiguedad;
    private DateTime lDt_Oed_FeStringegistro;
    private DateTime lDt_Oed_FechaAfectacionInventario;
    private string lSt_Oed_Pedimento;
    private DateTime lDt_Oed_PedimentoFecha;
    private string lSt_Oed_PedimentoAduana;
    private decimal lDc_Oed_PesoBruto;
    private int Lin_ID_UnidadMedidaPesoBruto;
    private decimal lDc_Oed_PesoNeto;
    private int Lin_ID_UnidadMedidaPesoNeto;

    /// <summary>
    /// ConsultaOrdenEntradaDetalle sends this quoted as its second argument, so an unset value goes
    /// out as '0', not as an empty string.
    /// </summary>
    private string lSt_ClaveProducto = "0";
    private int lI_ID_Roll;
    private int Lin_ID_PersonaUsuario;
    private int lI_ID_Menu;
    /// <summary>
    /// Empty by default for the same reason as Oed_Tarima: the carton label query and the line save
    /// trim it without a null check.
    /// </summary>
    private string lSt_Oed_Carton = "";
    /// <summary>
    /// No default, so it is null until set; ConsultaTarimaPorTicketElverix and
    /// GuardaOrdenEntradaDetalle call ToString on it and throw a NullReferenceException if it was
    /// never assigned.
    /// </summary>
    private string lSt_oed_PO;
    private string lSt_oed_SalesOrder;
    private string lSt_Oed_Proyecto = "";
    /// <summary>
    /// Status text handed to the bitacora. Successful header and line saves set it to "0", failures
    /// set "1", and AfectaPartida sets it from its own result just before logging.
    /// </summary>
    private string lI_EstatusBitacora;
    /// <summary>
    /// Empty until a save, delete or posting fails; ElminaPartida and Afecta_Entrada can also leave
    /// non-error text here on success.
    /// </summary>
    private string lSt_Error_OrdenEntrada = "";
    private string lSt_FechaInicio = "";
    private string lSt_FechaTermino = "";
    private string lSt_EstatusEntrada = "";
    private string lSt_Busqueda = "";
    private bool lBol_MostrarSoloCantidadRecibida = false;
    /// <summary>
    /// Shared result set. Most query methods pass this field to GetData and return it, and the save
    /// methods read their status row from it. A DataSet returned by one call is therefore the same
    /// field the next call on this object passes to GetData again.
    /// </summary>
    private System.Data.DataSet lds_Ordenentrada;
    /// <summary>
    /// Used only by GuardaOrdenEntradaDetalle to turn the key typed in Oed_ProductoKit into a
    /// product id.
    /// </summary>
    private clsFHL_Cat_Producto lo_Producto = new clsFHL_Cat_Producto();
    /// <summary>
    /// Result flag shared by the header saves, the line save and Afecta_Entrada; Afecta_Entrada
    /// resets it to false before doing anything else.
    /// </summary>
    private bool lb_Retorno = false;
    /// <summary>
    /// Sends the HTML notices built by AfectaPartida and EnviaNotificacionEntradaAfectada.
    /// </summary>
    private ClsUtilities loUtils = new ClsUtilities();

    #endregion
   
    #region PROPIEDADES
    /// <summary>
    /// 0 marks a header that has not been saved yet; GuardaOrdenEntrada and GuardaOrdenEntradaCIL
    /// then take both this id and ID_Incidencia from the procedure's result.
    /// </summary>
    public long ID_OrdenEntrada
    {
        get
        {
            return lLng_ID_OrdenEntrada;
        }
        set {
            lLng_ID_OrdenEntrada = value;
        }
    }
    public string ID_Incidencia
    {
        get
        {
            return lSt_ID_Incidencia;
        }
        set {
            lSt_ID_Incidencia = value;
        }
    }

    public int ID_Procedimiento
    {
        get
        {
            return lIn_ID_Procedimiento;
        }
        set {
            lIn_ID_Procedimiento = value;
        }
    }
    public int ID_PersonaEntidad
    {
        get
        {
            return lIn_ID_PersonaEntidad;
        }
        set {
            lIn_ID_PersonaEntidad = value;
        }
    }
    public int ID_PersonaUsuario
    {
        get
        {
            return lIn_ID_PersonaUsuario;
        }
        set {
            lIn_ID_PersonaUsuario = value;
        }
    }
    public int ID_Estatus
    {
        get
        {
            return lIn_ID_Estatus;
        }
        set {
            lIn_ID_Estatus = value;
        }
    }
    public int ID_EntidadNegocioProveedor
    {
        get { return lIn_ID_EntidadNegocioProveedor; }
        set { lIn_ID_EntidadNegocioProveedor = value; }
    }

    public int ID_Transportista
    {
        get
        {
            return lIn_ID_Transportista;
        }
        set {
            lIn_ID_Transportista = value;
        }
    }
    public int ID_DivisaFlete
    {
        get
        {
            return lIn_ID_DivisaFlete;
        }
        set {
            lIn_ID_DivisaFlete = value;
        }
    }
    public int ID_TipoEnvio
    {
        get
        {
            return lIn_ID_TipoEnvio;
        }
        set {
            lIn_ID_TipoEnvio = value;
        }
    }
    public int ID_Moneda
    {
        get
        {
            return lIn_ID_Moneda;
        }
        set {
            lIn_ID_Moneda = value;
        }
    }
    public int ID_UnidadMedidaPesoNeto
    {
        get
        {
            return lIn_ID_UnidadMedidaPesoNeto;
        }
        set {
            lIn_ID_UnidadMedidaPesoNeto = value;
        }
    }
    public int ID_UnidadMedidaPesoBruto
    {
        get
        {
            return lIn_ID_UnidadMedidaPesoBruto;
        }
        set {
            lIn_ID_UnidadMedidaPesoBruto = value;
        }
    }
    public int ID_Aduana
    {
        get
        {
            return lIn_Aduana;
        }
        set {
            lIn_Aduana = value;
        }
    }
    public string Oen_Orden
    {
        get
        {
            return lSt_Oen_Orden;
        }
        set {
            lSt_Oen_Orden = value;
        }
    }
    public string Oen_Referencia
    {
        get
        {
            return lSt_Oen_Referencia;
        }
        set {
            lSt_Oen_Referencia = value;
        }
    }
    public string Oen_Job
    {
        get
        {
            return lSt_Oen_Job;
        }
        set {
            lSt_Oen_Job = value;
        }
    }
    public string Oen_PackingList
    {
        get
        {
            return lSt_Oen_PackingList;
        }
        set {
            lSt_Oen_PackingList = value;
        }
    }
    public string Oen_PedimentoAmericano
    {
        get
        {
            return lSt_Oen_PedimentoAmericano;
        }
        set {
            lSt_Oen_PedimentoAmericano = value;
        }
    }
    public string Oen_Pedimento
    {
        get
        {
            return lSt_Oen_Pedimento;
        }
        set {
            lSt_Oen_Pedimento = value;
        }
    }
    public DateTime Oen_FechaRegistro
    {
        get
        {
            return lDt_Oen_FechaRegistro;
        }
        set {
            lDt_Oen_FechaRegistro = value;
        }
    }
    public string Oen_Observaciones
    {
        get
        {
            return lSt_Oen_Observaciones;
        }
        set {
            lSt_Oen_Observaciones = value;
        }
    }
    public string Oen_Documento
    {
        get
        {
            return lSt_Oen_Documento;
        }
        set {
            lSt_Oen_Documento = value;
        }
    }
    public string Oen_Factura
    {
        get
        {
            return lSt_Oen_Factura;
        }
        set {
            lSt_Oen_Factura = value;
        }
    }
    public string Oen_NumeroControl
    {
        get
        {
            return lSt_Oen_NumeroControl;
        }
        set {
            lSt_Oen_NumeroControl = value;
        }
    }
    public DateTime Oen_FechaFactura
    {
        get
        {
            return lDt_Oen_FechaFactura;
        }
        set {
            lDt_Oen_FechaFactura = value;
        }
    }
    public float Oen_ValorFactura
    {
        get
        {
            return lFl_Oen_ValorFactura;
        }
        set {
            lFl_Oen_ValorFactura = value;
        }
    }
    public DateTime Oen_FechaLlegadaMexico
    {
        get
        {
            return lDt_Oen_FechaLlegadaMexico;
        }
        set {
            lDt_Oen_FechaLlegadaMexico = value;
        }
    }
    public DateTime Oen_FechaSalidaMexico
    {
        get
        {
            return lDt_Oen_FechaSalidaMexico;
        }
        set {
            lDt_Oen_FechaSalidaMexico = value;
        }
    }
    public DateTime Oen_FechaLlegadaAlmacen
    {
        get
        {
            return lDt_Oen_FechaLlegadaAlmacen;
        }
        set {
            lDt_Oen_FechaLlegadaAlmacen = value;
        }
    }
    public DateTime oen_Fechapedimento
    {
        get
        {
            return lDt_Oen_FechaPedimento;
        }
        set {
            lDt_Oen_FechaPedimento = value;
        }
    }
    public int Oen_Incoterm
    {
        get
        {
            return lIn_Oen_Incoterm;
        }
        set {
            lIn_Oen_Incoterm = value;
        }
    }
    public string Oen_SalesOrdeNumber
    {
        get
        {
            return lSt_Oen_SalesOrdeNumber;
        }
        set {
            lSt_Oen_SalesOrdeNumber = value;
        }
    }
    public float Oen_TipoCambio
    {
        get
        {
            return lFl_Oen_TipoCambio;
        }
        set {
            lFl_Oen_TipoCambio = value;
        }
    }
    public float Oen_CostoTotalFlete
    {
        get
        {
            return lFl_Oen_CostoTotalFlete;
        }
        set {
            lFl_Oen_CostoTotalFlete = value;
        }
    }
    public float Oen_PesoNetoTotal
    {
        get
        {
            return lFl_Oen_PesoNetoTotal;
        }
        set {
            lFl_Oen_PesoNetoTotal = value;
        }
    }
    public float Oen_PesoBrutoTotal
    {
        get
        {
            return lFl_Oen_PesoBrutoTotal;
        }
        set {
            lFl_Oen_PesoBrutoTotal = value;
        }
    }

    public string Oen_GuiaAmericana
    {
        get
        {
            return lSt_Oen_GuiaAmericana;
        }
        set {
            lSt_Oen_GuiaAmericana = value;
        }
    }
    public int Oen_Compex
    {
        get
        {
            return lIn_Oen_Compex;
        }
        set {
            lIn_Oen_Compex = value;
        }
    }
    public string Oen_NumeroRemolque
    {
        get
        {
            return lSt_Oen_NumeroRemolque;
        }
        set {
            lSt_Oen_NumeroRemolque = value;
        }
    }
    /// <summary>
    /// Reads and writes the inherited BaseDeDatos, so CargaComboMotivoRetraso, which assigns
    /// BaseDeDatos from the session, also changes the database every later loData call on this
    /// object uses.
    /// </summary>
    public string BasedeDatos { get { return BaseDeDatos; } set { BaseDeDatos = value; } }
    public int ID_Proveedor
    {
        get { return m_ID_Proveedor; }
        set { m_ID_Proveedor = value; }
    }

    public string Sello
    {
        get { return m_Sello; }
        set { m_Sello = value; }
    }

    private string lSt_Oen_GuiaMaster = "";

    public string Oen_GuiaMaster
    {
        get { return lSt_Oen_GuiaMaster; }
        set { lSt_Oen_GuiaMaster = value; }
    }

    private string lSt_Oen_GuiaHouse = "";

    public string Oen_GuiaHouse
    {
        get { return lSt_Oen_GuiaHouse; }
        set { lSt_Oen_GuiaHouse = value; }
    }

    public int id_MaterialPeligroso
    {
        get { return m_id_MaterialPeligroso; }
        set { m_id_MaterialPeligroso = value; }
    }

    public int oen_Bultos
    {
        get { return m_NoBultos; }
        set { m_NoBultos = value; }
    }
    #endregion



    #region Propiedades clsFHL_prc_OrdenEntradaDetalle
    public long ID_OrdenEntradaDetalle
    {
        get
        {
            return lLo_ID_OrdenEntradaDetalle;
        }
        set {
            lLo_ID_OrdenEntradaDetalle = value;
        }
    }
    public long ID_OrdenEntradaDetallePadre
    {
        get
        {
            return lLo_ID_OrdenEntradaDetallePadre;
        }
        set {
            lLo_ID_OrdenEntradaDetallePadre = value;
        }
    }
    /// <summary>
    /// The line's provider, apart from the header's ID_EntidadNegocioProveedor.
    /// </summary>
    public int ID_EntidadNegocioProveedorDetalle
    {
        get { return lIn_ID_EntidadNegocioProveedoretalle; }
        set { lIn_ID_EntidadNegocioProveedoretalle = value; }
    }

    public int ID_EntidadNegocioCliente
    {
        get
        {
            return lIn_ID_EntidadNegocioCliente;
        }
        set {
            lIn_ID_EntidadNegocioCliente = value;
        }
    }
    public int ID_Almacen
    {
        get
        {
            return Lin_ID_Almacen;
        }
        set {
            Lin_ID_Almacen = value;
        }
    }
    public string ID_Localidad
    {
        get
        {
            return lSt_ID_Localidad;
        }
        set {
            lSt_ID_Localidad = value;
        }
    }
    public long ID_Producto
    {
        get
        {
            return lLo_ID_Producto;
        }
        set {
            lLo_ID_Producto = value;
        }
    }
    public long ID_ProductoKit
    {
        get
        {
            return lLo_ID_ProductoKit;
        }
        set {
            lLo_ID_ProductoKit = value;
        }
    }
    public int ID_UnidadMedida
    {
        get
        {
            return Lin_ID_UnidadMedida;
        }
        set {
            Lin_ID_UnidadMedida = value;
        }
    }
    public int ID_Ingeniero
    {
        get { return lin_ID_Ingeniero; }
        set { lin_ID_Ingeniero = value; }
    }

    public string ID_Pais
    {
        get
        {
            return lSt_ID_Pais;
        }
        set {
            lSt_ID_Pais = value;
        }
    }
    public float Oed_CantidadAsn
    {
        get
        {
            return lFl_Oed_CantidadAsn;
        }
        set {
            lFl_Oed_CantidadAsn = value;
        }
    }
    public float Oed_CantidadRecibida
    {
        get
        {
            return lFl_Oed_CantidadRecibida;
        }
        set {
            lFl_Oed_CantidadRecibida = value;
        }
    }
    public float Oed_CantidadDisponible
    {
        get
        {
            return lFl_Oed_CantidadDisponible;
        }
        set {
            lFl_Oed_CantidadDisponible = value;
        }
    }
    public float Oed_CantidadApartada
    {
        get
        {
            return lFl_Oed_CantidadApartada;
        }
        set {
            lFl_Oed_CantidadApartada = value;
        }
    }

    public float Oed_CantidadUnidaVenta
    {
        get { return lFl_Oed_CantidadUnidaVenta; }
        set { lFl_Oed_CantidadUnidaVenta = value; }
    }
    public string Oed_Lote
    {
        get
        {
            return lSt_Oed_Lote;
        }
        set {
            lSt_Oed_Lote = value;
        }
    }
    public string Oed_Serie
    {
        get
        {
            return lSt_Oed_Serie;
        }
        set {
            lSt_Oed_Serie = value;
        }
    }
    public string Oed_SerieKit
    {
        get
        {
            return lSt_Oed_SerieKit;
        }
        set {
            lSt_Oed_SerieKit = value;
        }
    }
    public string Oed_ProductoKit
    {
        get
        {
            return lSt_Oed_ProductoKit;
        }
        set {
            lSt_Oed_ProductoKit = value;
        }
    }
    public string Oed_SerieFabrica
    {
        get
        {
            return lSt_Oed_SerieFabrica;
        }
        set {
            lSt_Oed_SerieFabrica = value;
        }
    }
    public string Oed_Tarima
    {
        get
        {
            return lSt_Oed_Tarima;
        }
        set
        {
            lSt_Oed_Tarima = value;
        }
    }

    public string oed_TarimaFH { get; set; }

    public decimal Oed_Peso
    {
        get
        {
            return ldc_Oed_Peso;
        }
        set {
            ldc_Oed_Peso = value;
        }
    }
    public decimal Oed_PrecioUnitarioCompra
    {
        get
        {
            return ldc_Oed_PrecioUnitarioCompra;
        }
        set {
            ldc_Oed_PrecioUnitarioCompra = value;
        }
    }
    public decimal Oed_PrecioUnitarioVenta
    {
        get
        {
            return ldc_Oed_PrecioUnitarioVenta;
        }
        set {
            ldc_Oed_PrecioUnitarioVenta = value;
        }
    }
    public string Oed_NOM
    {
        get
        {
            return lSt_Oed_NOM;
        }
        set {
            lSt_Oed_NOM = value;
        }
    }
    public int Oed_SecuenciaFactura
    {
        get
        {
            return Lin_Oed_SecuenciaFactura;
        }
        set {
            Lin_Oed_SecuenciaFactura = value;
        }
    }
    public DateTime Oed_FechaFabricacion
    {
        get
        {
            return lDt_Oed_FechaFabricacion;
        }
        set {
            lDt_Oed_FechaFabricacion = value;
        }
    }
    public DateTime Oed_FechaCaducidad
    {
        get
        {
            return lDt_Oed_FechaCaducidad;
        }
        set {
            lDt_Oed_FechaCaducidad = value;
        }
    }
    public DateTime Oed_FechaAntiguedad
    {
        get
        {
            return lDt_Oed_FechaAntiguedad;
        }
        set {
            lDt_Oed_FechaAntiguedad = value;
        }
    }
    public DateTime Oed_FeStringegistro
    {
        get
        {
            return lDt_Oed_FeStringegistro;
        }
        set {
            lDt_Oed_FeStringegistro = value;
        }
    }
    public DateTime Oed_FechaAfectacionInventario
    {
        get
        {
            return lDt_Oed_FechaAfectacionInventario;
        }
        set {
            lDt_Oed_FechaAfectacionInventario = value;
        }
    }
    public string Oed_Pedimento
    {
        get
        {
            return lSt_Oed_Pedimento;
        }
        set {
            lSt_Oed_Pedimento = value;
        }
    }
    public string Oed_PO
    {
        get
        {
            return lSt_oed_PO;
        }
        set {
            lSt_oed_PO = value;
        }
    }

    public string Oed_SalesOrder
    {
        get
        {
            return lSt_oed_SalesOrder;
        }
        set {
            lSt_oed_SalesOrder = value;
        }
    }


    public DateTime Oed_PedimentoFecha
    {
        get
        {
            return lDt_Oed_PedimentoFecha;
        }
        set {
            lDt_Oed_PedimentoFecha = value;
        }
    }
    public string Oed_PedimentoAduana
    {
        get
        {
            return lSt_Oed_PedimentoAduana;
        }
        set {
            lSt_Oed_PedimentoAduana = value;
        }
    }


    public decimal Oed_PesoBruto
    {
        get
        {
            return lDc_Oed_PesoBruto;
        }
        set {
            lDc_Oed_PesoBruto = value;
        }
    }

    public decimal Oed_PesoNeto
    {
        get
        {
            return lDc_Oed_PesoNeto;
        }
        set {
            lDc_Oed_PesoNeto = value;
        }
    }
    public string ClaveProducto
    {
        get
        {
            return lSt_ClaveProducto;
        }
        set {
            lSt_ClaveProducto = value;
        }
    }
    public int ID_ProductoPresentacion
    {
        get
        {
            return lIn_ID_ProductoPresentacion;
        }
        set
        {
            lIn_ID_ProductoPresentacion = value;
        }
    }


    public string Oed_Carton
    {
        get
        {
            return lSt_Oed_Carton;
        }
        set
        {
            lSt_Oed_Carton = value;
        }
    }
    public string Oed_Proyecto
    {
        get
        {
            return lSt_Oed_Proyecto;
        }
        set
        {
            lSt_Oed_Proyecto = value;
        }
    }
    public int ID_Inconformidad
    {
        get { return lIn_ID_Inconformidad; }
        set { lIn_ID_Inconformidad = value; }
    }

    #endregion
    /// <summary>
    /// 0 tells GuardaOrdenentradaDetalleInconformidad that no record exists yet; after a successful
    /// call it holds the id the procedure returned.
    /// </summary>
    public int Id_OrdenEntradaDetalleInconformidad {
        get {
            return lIn_Id_OrdenEntradaDetalleInconformidad;
        }
        set {
            lIn_Id_OrdenEntradaDetalleInconformidad = value;
        }
    }
    public int ID_UnidadMedidaUnidadVenta { get; set; }

    #region Propiedades clsFHL_prc_OrdenEntradaReporte
    public string Error_OrdenEntrada
    {
        get
        {
            return lSt_Error_OrdenEntrada;
        }
        set
        {
            lSt_Error_OrdenEntrada = value;
        }
    }
    public string FechaInicio
    {
        get
        {
            return lSt_FechaInicio;
        }
        set
        {
            lSt_FechaInicio = value;
        }
    }
    public string FechaTermino
    {
        get
        {
            return lSt_FechaTermino;
        }
        set
        {
            lSt_FechaTermino = value;
        }
    }
    public string EstatusEntrada
    {
        get
        {
            return lSt_EstatusEntrada;
        }
        set
        {
            lSt_EstatusEntrada = value;
        }
    }
    public string Busqueda
    {
        get
        {
            return lSt_Busqueda;
        }
        set
        {
            lSt_Busqueda = value;
        }
    }

    /// <summary>
    /// ConsultaOrdenEntradaDetalle appends this bare through bool.ToString, so the procedure
    /// receives the word True or False as the last argument.
    /// </summary>
    public bool MostrarSoloCantidadRecibida
    {
        get { return lBol_MostrarSoloCantidadRecibida; }
        set { lBol_MostrarSoloCantidadRecibida = value; }
    }

    public DateTime Oen_FechaEmbarque
    {
        get { return lDt_Oen_FechaEmbarque; }
        set { lDt_Oen_FechaEmbarque = value; }
    }

    private int Lin_IdEstado = 0;
    public int ID_Estado
    {
        get { return Lin_IdEstado; }
        set { Lin_IdEstado = value; }
    }

    /// <summary>
    /// Passed as the last argument of the header and production queries and copied into the
    /// bitacora entry.
    /// </summary>
    public int ID_Roll
    {
        get { return lI_ID_Roll; }
        set { lI_ID_Roll = value; }
    }
    public int ID_Menu
    {
        get { return lI_ID_Menu; }
        set { lI_ID_Menu = value; }
    }

    public string EstatusBitacora
    {
        get { return lI_EstatusBitacora; }
        set { lI_EstatusBitacora = value; }
    }

    public int ID_EntidadRelacionada
    {
        get { return lIn_EntidadRelacionada; }
        set { lIn_EntidadRelacionada = value; }
    }

    #endregion

    #region Constructor
    /// <summary>
    /// One DataAccess shared by the loData-based methods; each of them sets DataBase before
    /// Sentencia, and BitacoraEntradas later logs whatever Sentencia holds.
    /// </summary>
    DataAccess loData = new DataAccess();
    clsFH_Cat_Procedimiento loProcedimiento = new clsFH_Cat_Procedimiento();
    /// <summary>
    /// Reused for every bitacora entry this object writes; BitacoraEntradas overwrites all its
    /// fields before each call.
    /// </summary>
    clsFHL_Bitacora oBitacora = new clsFHL_Bitacora();
    #endregion
    #region clsFHL_prc_OrdenEntradaReporte

    /// <summary>
    /// //consulta de bultos y pallets por ticket
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet BultosPorPallet()
    {
        loData.DataBase = BasedeDatos;
        // ID_Incidencia is the only argument; a null value concatenates as an empty string, so the
        // procedure then receives ''.
        loData.Sentencia = "sp_FHL_BultosPorPallet '" + EscapaSql(ID_Incidencia) + "' ";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }


    /// <summary>
    /// //Consultas Ordenenes Entrada
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet ConsultaCantidadesOrdenesEntrada()
    {
        loData.DataBase = BasedeDatos;
        // The dates travel as the caller's strings, quoted but never parsed here, so FechaInicio
        // and FechaTermino must already be in a form the procedure accepts.
        loData.Sentencia = "sp_FHL_CantidadesOrdenesEntrada '" + EscapaSql(FechaInicio) + "','" + EscapaSql(FechaTermino) + "', '" + EscapaSql(Oen_Referencia) + "' ";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }
    /// <summary>
    /// Consulta detalle del datagrid del modal de inconformidades
    /// </summary>
    /// <returns></returns>
    public DataSet EditaOrdeneEntradaDetalleIncoformidades() {
        // Uses a new local DataSet rather than lds_Ordenentrada, so the returned set is not passed
        // to GetData again by later calls on this object.
        DataSet dsReturn = new DataSet();
        loData.DataBase = BasedeDatos;
        // ID_OrdenEntradaDetalle goes bare after the quoted ticket, so 0 is sent for a line that
        // has no id.
        loData.Sentencia = "exec sp_FHL_OrdenentradaDetalleInconformidadConsulta '" + EscapaSql(ID_Incidencia) + "'," + ID_OrdenEntradaDetalle.ToString();
        loData.GetData(ref dsReturn);

        return dsReturn;
    }

    public System.Data.DataSet MuestraAgrupamiento()
    {
        loData.DataBase = BasedeDatos;
        // The second argument is always an empty string.
        loData.Sentencia = "sp_FHL_OrdenEntradaAgrupamiento '" + EscapaSql(this.ID_Incidencia) + "',''";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }

    public System.Data.DataSet ConsultaAgrupamiento()
    {
        loData.DataBase = BasedeDatos;
        // Reuses the detail procedure with ClaveProducto '0' and the 'Detalle' flag. It passes ''
        // where ConsultaOrdenEntradaDetalle passes 'es-MX', and Oed_Lote where that method passes
        // Oed_Tarima.
        loData.Sentencia = "Sp_FHL_OrdenEntradaDetConsulta '" + EscapaSql(this.ID_Incidencia) + "','0','Detalle','','" + EscapaSql(this.Oed_Lote) + "'";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }

    /// <summary>
    /// //consulta de ordenes de entrada por ticket
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet ConsultaOrdenesEntradaxIncidencia()
    {
        loData.DataBase = BasedeDatos;
        // Plain SELECT with nolock hints returning oen.* plus the Ene_RazonSocial of
        // ID_EntidadNegocioCliente, the warehouse description as Almacen and the procedure name as
        // Procedimiento. The left joins keep the header row when a joined id has no match.
        // EnviaNotificacionEntradaAfectada reads ID_Almacen, ALMACEN, oen_referencia and
        // procedimiento from this result.
        loData.Sentencia = "select oen.*,Ene_RazonSocial,alm_descripcion Almacen,PR.Pro_Nombre Procedimiento";
        loData.Sentencia += " from fhl_ordenentrada  oen with (nolock) ";
        loData.Sentencia += " left outer join FHL_EntidadNegocio en with (nolock) on en.ID_EntidadNegocio=oen.ID_EntidadNegocioCliente ";
        loData.Sentencia += " left outer join FHL_Almacen AL with (nolock) on oen.ID_Almacen=AL.ID_Almacen ";
        loData.Sentencia += " left outer join FHL_Procedimiento PR with (nolock) on oen.ID_Procedimiento=PR.ID_Procedimiento ";
        loData.Sentencia += " where id_incidencia='" + EscapaSql(this.ID_Incidencia) + "'";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }

    /// <summary>
    /// //consulta producto para agrupamiento
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet ConsultaProductosAgrupadoOrdenesEntrada()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_ConsultaOrdEntDetalleAgrupado '" + EscapaSql(this.ID_Incidencia) + "'";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }

    //ORDENES ENTRADA DISPONIBLES
    /// <summary>
    /// //consulta ordenes de entrada disponibles
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet ConsultaOrdenesEntradaConDisponible()
    {
        loData.DataBase = BasedeDatos;
        // Takes no arguments; only the database selects what comes back.
        loData.Sentencia = "sp_FHL_OrdenEntrada_TicketsConDisponible";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }

    /// <summary>
    /// Carga combo de motivos de retraso
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet CargaComboMotivoRetraso()
    {
        // Needs a current web request whose session holds sBase; assigning BaseDeDatos here also
        // changes BasedeDatos for every later call on this object.
        BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        Sentencia = "EXEC sp_FHL_CargaComboMotivoRetraso ";
        return GeneraSet();
    }

    /// <summary>
    /// //consulta orden de entrada cabecera
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet ConsultaOrdenesEntrada()
    {
        loData.DataBase = BasedeDatos;
        // ID_Estatus is sent quoted while the other ids are bare, and the sixth argument is always
        // ''. The overload that takes tipo sends the same list plus one more argument.
        loData.Sentencia = "sp_FHL_OrdenEntradaCabConsulta " + this.ID_OrdenEntrada.ToString() + ", '" + EscapaSql(this.Oen_Referencia) + "','" + EscapaSql(this.FechaInicio) + "','" + EscapaSql(this.FechaTermino) + "','" + this.ID_Estatus.ToString() + "',''," + this.ID_PersonaUsuario.ToString() + "," + this.ID_Roll.ToString();

        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }
    /// <summary>
    /// //consulta orden entrada detalle
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet ConsultaOrdenEntradaDetalle(bool Detallado)
    {
        loData.DataBase = BasedeDatos;
        // Detallado false sends '' and true sends 'Detalle'; the culture text is fixed. With
        // detail id 0 and the flag off, the command ends in ,0,False.
        loData.Sentencia = "Sp_FHL_OrdenEntradaDetConsulta '" + EscapaSql(this.ID_Incidencia) + "','" + EscapaSql(this.ClaveProducto) + "'," + (!Detallado ? "''" : "'Detalle'") + ",'es-MX','" + EscapaSql(Oed_Tarima) + "'," + ID_OrdenEntradaDetalle.ToString() + "," + MostrarSoloCantidadRecibida.ToString();
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }

    public System.Data.DataSet ConsultaTarimaPorTicket()
    {
        loData.DataBase = BasedeDatos;
        // Both values are trimmed after ToString, so a null ID_Incidencia throws here before any
        // query runs.
        loData.Sentencia = "Exec sp_FHL_Rpt_EtiquetaTarima @id_incidencia = '" + EscapaSql(this.ID_Incidencia.ToString().Trim()) + "', @Tarima = '" + EscapaSql(this.Oed_Tarima.ToString().Trim()) + "'";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;

    }
    public System.Data.DataSet ConsultaTarimaPorTicketElverix()
    {
        loData.DataBase = BasedeDatos;
        // Same label query as ConsultaTarimaPorTicket plus @Oed_PO, which must be set because it
        // is read through ToString().Trim().
        loData.Sentencia = "Exec sp_FHL_Rpt_EtiquetaTarima @id_incidencia = '" + EscapaSql(this.ID_Incidencia.ToString().Trim()) + "', @Tarima = '" + EscapaSql(this.Oed_Tarima.ToString().Trim()) + "', @Oed_PO = '" + EscapaSql(this.Oed_PO.ToString().Trim()) + "'";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;

    }

    public System.Data.DataSet ConsultaCartonPorTicket()
    {
        loData.DataBase = BasedeDatos;
        // Adds @Carton to the pallet arguments; Oed_Carton starts empty, so an unset carton is
        // sent as ''.
        loData.Sentencia = "Exec sp_FHL_Rpt_EtiquetaCarton @id_incidencia = '" + EscapaSql(this.ID_Incidencia.ToString().Trim()) +
            "', @Tarima = '" + EscapaSql(this.Oed_Tarima.ToString().Trim()) + "', @Carton = '" + EscapaSql(this.Oed_Carton.ToString().Trim()) + "'";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;

    }
    public bool ElminaPartida()
    {
        // Starts false and is set true only after the status row passes its check.
        bool lb = false;

        loData.DataBase = BasedeDatos;
        // The product and line ids are concatenated bare, so both must be meaningful numbers (0
        // when unset).
        loData.Sentencia = "Exec sp_FHL_BorraOrdenEntradaDet @id_incidencia = '" + EscapaSql(this.ID_Incidencia.ToString().Trim()) + "', @id_producto = "
            + this.ID_Producto.ToString() + ", @id_ordenentradadetalle = " + this.ID_OrdenEntradaDetalle.ToString().Trim();

        try
        {
            loData.GetData(ref this.lds_Ordenentrada);
            // Any Error value above 0 is turned into an exception carrying Descripcion, so the
            // catch records it. 0 or a negative value counts as success. A non-numeric value, or
            // an empty first table, fails inside the try and is caught the same way.
            if (int.Parse(this.lds_Ordenentrada.Tables[0].Rows[0]["Error"].ToString()) > 0)
            {
                throw new System.InvalidProgramException(this.lds_Ordenentrada.Tables[0].Rows[0]["Descripcion"].ToString().Trim());
            }
            // On success Error_OrdenEntrada receives the Error text itself, such as "0", not an
            // empty string; this method writes no bitacora entry.
            Error_OrdenEntrada = this.lds_Ordenentrada.Tables[0].Rows[0]["Error"].ToString();
            lb = true;

        }
        catch (Exception lEx)
        {
            lb = false;
            Error_OrdenEntrada = lEx.Message;

        }
        return lb;


    }
    public bool AfectaPartida()
    {
        loData.DataBase = BasedeDatos;
        bool lb = false;
        // Line id and user id go bare in that order; the procedure's answer decides the result
        // below.
        loData.Sentencia = "sp_FHL_OrdenEntradaDetAfectaPartida " + this.ID_OrdenEntradaDetalle.ToString() + "," + this.ID_PersonaUsuario.ToString();

        try
        {
            loData.GetData(ref this.lds_Ordenentrada);

            // An empty first table skips every check, leaving lb false and Error_OrdenEntrada with
            // its earlier text; the bitacora still records status "1".
            if (this.lds_Ordenentrada.Tables[0].Rows.Count > 0)
            {
                {
                    // Exactly one table means only the status row came back; with more than one,
                    // the last table carries TicketAfectado.
                    if (this.lds_Ordenentrada.Tables.Count == 1)
                    {
                        // An empty ErrorAfectaPartida counts as success; otherwise it must parse
                        // as an int. With "12", Error_OrdenEntrada becomes "No. de error: 12<br>"
                        // plus Descripcion and the method returns false; with "0" the message is
                        // cleared and it returns true.
                        if (this.lds_Ordenentrada.Tables[0].Rows[0]["ErrorAfectaPartida"].ToString().Trim().Length > 0)
                        {
                            if (this.lds_Ordenentrada.Tables[0].Rows[0]["ErrorAfectaPartida"] != null)
                            {
                                if (int.Parse(this.lds_Ordenentrada.Tables[0].Rows[0]["ErrorAfectaPartida"].ToString()) > 0)
                                {
                                    Error_OrdenEntrada = "No. de error: " + this.lds_Ordenentrada.Tables[0].Rows[0]["ErrorAfectaPartida"].ToString().Trim() + "<br>" + this.lds_Ordenentrada.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
                                    lb = false;
                                }
                                else
                                {
                                    Error_OrdenEntrada = "";
                                    lb = true;
                                }
                            }
                            else
                            {
                                Error_OrdenEntrada = "";
                                lb = true;
                            }
                        }
                        else
                        {
                            Error_OrdenEntrada = "";
                            lb = true;
                        }
                    }
                    else
                    {
                        // TicketAfectado equal to 1 triggers the notice; any other number skips it
                        // and the line is still reported as done.
                        if (int.Parse(this.lds_Ordenentrada.Tables[this.lds_Ordenentrada.Tables.Count - 1].Rows[0]["TicketAfectado"].ToString()) == 1)
                        {
                            //enviar notificacion de entrada afectada
                            string lemails = "";
                            // The recipient list is read through loData, which replaces
                            // lds_Ordenentrada. With no parameter row the method returns true
                            // immediately, so no bitacora entry is written on that path.
                            loData.Sentencia = "select pag_valor from fhl_gestionparametro where pag_parametro='ID_CorreosNotificacionEntrada'";
                            loData.GetData(ref lds_Ordenentrada);
                            if (lds_Ordenentrada.Tables[0].Rows.Count == 0)
                            {
                                Error_OrdenEntrada = "";
                                return true;
                            }
                            lemails = lds_Ordenentrada.Tables[0].Rows[0]["pag_valor"].ToString();

                            // FH_Renvevel builds its own summary mail from the totals query below;
                            // every other database uses EnviaNotificacionEntradaAfectada.
                            switch (this.BasedeDatos)
                            {
                              
                                case "FH_Renvevel":
                                    // Groups by invoice, document, reference, client and warehouse
                                    // and sums received and expected quantities. Only the first
                                    // row's Almacen and Factura reach the message; the sums are
                                    // not printed.
                                    loData.Sentencia = "select SUM(oed_cantidadrecibida) Cantidadrecibida,SUM(isnull(Oed_CantidadAsn,0)) CantidadEsperada,isnull(oe.Oen_Factura,'') Factura, isnull(oe.Oen_Documento,'') oen_Documento, isnull(oe.Oen_Referencia,'') Oen_Referencia, isnull(Ene_RazonSocial  ,'') Cliente,";
                                    loData.Sentencia += " rtrim(Alm_Descripcion) Almacen";
                                    loData.Sentencia += " from FHL_OrdenEntradaDetalle oed";
                                    loData.Sentencia += " inner join FHL_OrdenEntrada oe on oed.ID_Incidencia =oe.ID_Incidencia ";
                                    loData.Sentencia += " left outer join FHL_EntidadNegocio en on en.ID_EntidadNegocio =oed.ID_EntidadNegociocliente";
                                    loData.Sentencia += " inner join FHL_Almacen a on a.ID_Almacen =oed.ID_Almacen ";
                                    loData.Sentencia += " where oed.ID_Incidencia='" + EscapaSql(ID_Incidencia) + "'";
                                    loData.Sentencia += " group by oe.Oen_Factura,oe.Oen_Documento,oe.Oen_Referencia,Ene_RazonSocial,Alm_Descripcion";
                                    loData.GetData(ref lds_Ordenentrada);
                                    if (lds_Ordenentrada.Tables[0].Rows.Count > 0)
                                    {
                                        string lEmail;
                                        // Fixed two-column Tahoma table: ticket, database name,
                                        // warehouse, invoice, then constant service, process and
                                        // alert-code rows.
                                        lEmail = "<HTML><BODY><Table>";
                                        lEmail = lEmail + "<tr><td><font face='Tahoma' Size=2>Ticket:</font></td><td><font face='Tahoma' Size=2>" + this.ID_Incidencia + "</Font></td></tr>";
                                        lEmail += "<tr><td>&nbsp;</td><td>&nbsp;</td></tr>";
                                        lEmail = lEmail + "<tr><td><font face='Tahoma' Size=2>Entidad:</font></td><td><font face='Tahoma' Size=2>" + this.BasedeDatos + "</Font></td></tr>";
                                        lEmail = lEmail + "<tr><td><font face='Tahoma' Size=2>Almacen:</font></td><td><font face='Tahoma' Size=2>" + lds_Ordenentrada.Tables[0].Rows[0]["Almacen"].ToString() + "</Font></td></tr>";
                                        lEmail = lEmail + "<tr><td><font face='Tahoma' Size=2>Identificador:</font></td><td><font face='Tahoma' Size=2>" + lds_Ordenentrada.Tables[0].Rows[0]["Factura"].ToString() + "</Font></td></tr>";
                                        lEmail += "<tr><td><font face='Tahoma' Size=2>Servicio:</font></td><td><font face='Tahoma' Size=2>Entrada a Almacen</Font></td></tr>";
                                        lEmail += "<tr><td><font face='Tahoma' Size=2>Proceso:</font></td><td><font face='Tahoma' Size=2>Pick</Font></td></tr>";
                                        lEmail += "<tr><td>&nbsp;</td><td>&nbsp;</td></tr>";
                                        lEmail += "<tr><td><font face='Tahoma' Size=2>Codigo de alerta</font></td><td><font face='Tahoma' Size=2>WMS</font></td></tr>";
                                        lEmail += "</Table></BODY></HTML>";
                                        // Recipients are the raw pag_valor text; the subject
                                        // carries the fixed FH_RENVEVEL label and ID_Incidencia.
                                        loUtils.EnviaNotificacion(this.BasedeDatos, lemails, "Administrador de Servicios FHL.   FH_RENVEVEL   Ticket " + ID_Incidencia + " Orden de Entrada", lEmail);
                                    }
                                    break;
                                default:
                                    EnviaNotificacionEntradaAfectada();
                                    break;
                            }


                        }
                        Error_OrdenEntrada = "";
                        lb = true;
                    }
                }
            }
        }
        catch (Exception lEx)
        {
            Error_OrdenEntrada = lEx.Message;
            lb = false;

        }
        // The bitacora logs loData.Sentencia, so after a notification it records the last query
        // run (the parameter or totals query), not the procedure call.
        if (lb)
        {
            this.EstatusBitacora = "0";
        }
        else
            this.EstatusBitacora = "1";

        this.BitacoraEntradas();
        return lb;

    }



    /// <summary>
    /// graba orden de entrada
    /// </summary>
    /// <returns></returns>
    public bool GuardaOrdenEntrada()
    {
        loData.DataBase = BasedeDatos;

        // Client, freight currency, shipment type and ClavePedimento are sent as literal null, so
        // ID_EntidadNegocioCliente, ID_DivisaFlete and ID_TipoEnvio never reach this procedure.
        loData.Sentencia = "sp_FHL_OrdenentradaCabEdit @id_incidencia='" + EscapaSql(this.ID_Incidencia) + "',@id_procedimiento=" + this.ID_Procedimiento.ToString() + ",@id_personaEntidad=" + ID_PersonaEntidad.ToString() + ",@id_personaUsuario=" + ID_PersonaUsuario.ToString() + ",@id_Estatus=";
        loData.Sentencia = loData.Sentencia + ID_Estatus.ToString() + ",@id_entidadnegocioCliente=null,@id_entidadNegocioProveedor=" + ID_EntidadNegocioProveedor + ",@id_Transportista=" + ID_Transportista + ",@id_DivisaFlete=null";
        loData.Sentencia = loData.Sentencia + ",@id_tipoEnvio=null,@id_moneda=" + ID_Moneda + ",@id_unidadMedidaPesoNeto=" + ID_UnidadMedidaPesoNeto + ",@id_unidadMedidaPesoBruto=" + ID_UnidadMedidaPesoBruto + ",@Oen_Referencia='" + EscapaSql(Oen_Referencia);
        loData.Sentencia = loData.Sentencia + "',@Oen_Job='" + EscapaSql(Oen_Job) + "',@Oen_PackingList='" + EscapaSql(Oen_PackingList) + "',@Oen_PedimentoAmericano='" + EscapaSql(Oen_PedimentoAmericano) + "',@Oen_Pedimento='" + EscapaSql(Oen_Pedimento) + "',@Oen_Observaciones='" + EscapaSql(Oen_Observaciones) ;
        // Dates are formatted as yyyyMMdd inside quotes, and Oen_ValorFactura is a bare float
        // whose text follows the current culture.
        loData.Sentencia = loData.Sentencia + "',@Oen_Documento='" + EscapaSql(Oen_Documento) + "',@Oen_NumeroControl='" + EscapaSql(Oen_NumeroControl) + "',@Oen_FechaFactura='" + String.Format("{0:yyyyMMdd}", Oen_FechaFactura) + "',@Oen_ValorFactura=" + Oen_ValorFactura + ",@Oen_FechaLlegadaMexico='" + String.Format("{0:yyyyMMdd}", Oen_FechaLlegadaMexico);
        loData.Sentencia = loData.Sentencia + "',@Oen_Incoterm=" + Oen_Incoterm + ",@Oen_SalesOrdeNumber='" + EscapaSql(Oen_SalesOrdeNumber) + "',@Oen_TipoCambio=" + Oen_TipoCambio + ",@Oen_CostoTotalFlete=" + Oen_CostoTotalFlete + ",@Oen_PesoNetoTotal=" + Oen_PesoNetoTotal;
        // Oen_FechaLlegadaAlmacen alone keeps hours and minutes (yyyyMMdd HH:mm); the other header
        // dates are cut to the day.
        loData.Sentencia = loData.Sentencia + ",@Oen_PesoBrutoTotal=" + Oen_PesoBrutoTotal + ",@Oen_GuiaAmericana='" + EscapaSql(Oen_GuiaAmericana) + "',@Oen_Compex=" + Oen_Compex + ",@Oen_NumeroRemolque='" + EscapaSql(Oen_NumeroRemolque) + "',@id_aduana=" + ID_Aduana + ",@oen_factura='" + EscapaSql(Oen_Factura) + "',@mostrarresultado=1,@oen_FEchapedimento='" + String.Format("{0:yyyyMMdd}", oen_Fechapedimento) + "',@Oen_FechaLlegadaAlmacen='" + String.Format("{0:yyyyMMdd HH:mm}", Oen_FechaLlegadaAlmacen) + "',@Oen_FechaEmbarque=";
        loData.Sentencia = loData.Sentencia + "'" + String.Format("{0:yyyyMMdd}", Oen_FechaEmbarque) + "',@id_estado=" + ID_Estado.ToString() + ",@Oen_ClavePedimento=null,@Oen_Sello='" + EscapaSql(Sello) + "',";
        
        loData.Sentencia += "@oen_GuiaMaster='" + EscapaSql(Oen_GuiaMaster) + "'";
        loData.Sentencia += ",@oen_GuiaHouse='" + EscapaSql(Oen_GuiaHouse) + "'";
        loData.Sentencia = loData.Sentencia + ",@id_MaterialPeligroso=" + id_MaterialPeligroso + ",@oen_bultos=" + oen_Bultos + ",@Oen_FechaSalidaMexico ='" + String.Format("{0:yyyyMMdd}", Oen_FechaSalidaMexico) + "'";
        // -1 becomes SQL null and any other value goes bare: -1 sends null, 0 sends 0, 7 sends 7.
        loData.Sentencia += ",@id_EntidadRelacionada=" + (ID_EntidadRelacionada.ToString().Trim() == "-1" ? "null" : ID_EntidadRelacionada.ToString());

        try
        {

            // Built inside the try, so an exception from validarParametro or RemoverUltimaComa is
            // reported through Error_OrdenEntrada like a database failure.
            loData.Sentencia = RemoverUltimaComa(loData.Sentencia + "," + validarParametro("@ID_IncidenciaOrdenRecepcion", ID_IncidenciaRecepcion, true));

            // These two parameters exist only for FH_ZALTAREX_LANSAVO; they are appended after the
            // recepcion parameter so the comma handling above is not affected.
            if (loData.DataBase == "FH_ZALTAREX_LANSAVO")
            {
                loData.Sentencia += ",@ID_ALMACEN =" + ID_Almacen.ToString();
                loData.Sentencia += ",@Oen_FolioTicket = '" + EscapaSql(Oen_FolioTicket) + "'";
            }

            // Compared after Trim, unlike the exact FH_ZALTAREX_LANSAVO match above, so trailing
            // spaces in the database name still select this branch.
            if (loData.DataBase.Trim() == "FH_ADUANA_AEPTO") 
            {
                loData.Sentencia += ", @Oen_BultosEtiquetas = " + this.Oen_BultosEtiquetas.ToString();
            }

            loData.GetData(ref lds_Ordenentrada);
            // Only a new header takes id_incidencia and id_OrdenEntrada from the last table, and
            // this happens before the error check, so the object can carry the new keys even when
            // error is not "0". GuardaOrdenEntradaDetalle then sends these keys with each line.
            if (ID_OrdenEntrada == 0)
            {
                this.ID_Incidencia = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["id_incidencia"].ToString();
                this.ID_OrdenEntrada = long.Parse(lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["id_OrdenEntrada"].ToString());
            }
            // Any error text other than "0" fails; code 5 with description X gives "5 X".
            if (lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["error"].ToString().Trim() != "0")
            {
                Error_OrdenEntrada = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["error"].ToString().Trim() + " " + this.lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["DescripcionError"].ToString().Trim();


                lb_Retorno = false;

            }
            else
            {
                // Copies the "0" from the status row, which the bitacora records as success.
                this.EstatusBitacora = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
                lb_Retorno = true;
            }
        }
        catch (Exception lEx)
        {
            // Any exception, including a missing column or an empty result, is reported as failure
            // with status "1".
            Error_OrdenEntrada = lEx.Message;
            lb_Retorno = false;
            this.EstatusBitacora = "1";


        }
        // Runs on success and failure alike, logging the full command built above.
        BitacoraEntradas();
        return lb_Retorno;
    }
    /// <summary>
    /// //afectar entrada 
    /// </summary>
    /// <returns></returns>

    public bool Afecta_Entrada()
    {
        // Only FH_BOSTON opens an explicit transaction; other databases post without one, and
        // every Commit and Rollback below is behind the same name check.
        lb_Retorno = false;
        if (this.BasedeDatos == "FH_BOSTON")
        {
            BeginTransaction();
            transaccionIniciada = true;
        }
        // Posting uses the inherited Sentencia and GeneraSet rather than loData, like the
        // FH_BOSTON steps in EnviaNotificacionBostonEntradaAfectada.
        Sentencia = "EXEC sp_FHL_AfectaEntrada @ID_Incidencia = '" + EscapaSql(ID_Incidencia) + "',@ID_Persona = " + ID_PersonaUsuario.ToString();
        try
        {
            lds_Ordenentrada = GeneraSet();
            // The last table's error column decides; anything but "0" fails and, on FH_BOSTON,
            // rolls the transaction back.
            if (lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["error"].ToString().Trim() != "0")
            {
                Error_OrdenEntrada = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["error"].ToString().Trim() + " " + lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["DescripcionError"].ToString().Trim();
                if (this.BasedeDatos == "FH_BOSTON")
                {
                    Rollback();
                    lb_Retorno = false;
                }

            }
            else
            {
                // On success DescripcionError is still copied, so Error_OrdenEntrada can hold a
                // message from the procedure even when the method returns true.
                Error_OrdenEntrada = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["DescripcionError"].ToString().Trim();
                if (this.BasedeDatos == "FH_BOSTON")
                {
                    // EnviaNotificacionBostonEntradaAfectada settles the transaction itself on
                    // most paths and clears transaccionIniciada, so the guarded Commit and
                    // Rollback here act only on its early returns. Error 1001 returns true with
                    // the transaction open and it is committed here; other Wst errors return false
                    // and it is rolled back here.
                    if (EnviaNotificacionBostonEntradaAfectada())
                    {
                        if (transaccionIniciada) Commit();
                        lb_Retorno = true;
                    }
                    else
                    {
                        if (transaccionIniciada) Rollback();
                        lb_Retorno = false;
                    }
                }
                else
                    lb_Retorno = true;
            }
        }
        catch (Exception lEx)
        {
            // lb_Retorno stays false; only an open FH_BOSTON transaction is rolled back, and the
            // exception text goes to Error_OrdenEntrada.
            if (this.BasedeDatos == "FH_BOSTON")
            {
                if (transaccionIniciada)
                {
                    Rollback();                   
                }
            }
            Error_OrdenEntrada = lEx.Message;
        }
        // The settled transaction's connection is closed, so a later posting on this object opens its own.
        if (oConexion != null) { oConexion.Close(); oConexion = null; transaccionIniciada = false; }
        // The e-mail notice goes out for every successful posting except databases whose name
        // contains "renvevel", in any case ("FH_Renvevel" sends its own).
        if (lb_Retorno && !BasedeDatos.ToLower().Contains("renvevel"))
        {
            // Runs after the transaction is settled and outside the try, so an exception while
            // building or sending the notice reaches the caller even though the posting itself
            // succeeded.
            EnviaNotificacionEntradaAfectada();
        }

        return lb_Retorno;

    }
    public bool EnviaCorreo()
    {
        // Ruta must be set first; the result comes from the inherited ExecConResultadoStd.
        Sentencia = "EXEC sp_FHL_EnviaArchivoEntrada @Ruta = '" + EscapaSql(Ruta) + "',@ID_Incidencia = '" + EscapaSql(ID_Incidencia) + "'";
        return ExecConResultadoStd();
    }

    //VALIDAR KPI METRICA
    public bool ValidaKPIMetrica()
    {
        // Sends only the ticket; the bool comes from the inherited ExecConResultadoStd.
        Sentencia = "EXEC sp_FHL_ValidacionKPIMetrica @ID_Incidencia = '" + EscapaSql(ID_Incidencia) + "'";
        return ExecConResultadoStd();
    }


    private bool EnviaNotificacionBostonEntradaAfectada()
    {
        // Starts true so the paths with nothing to send commit and report success.
        bool retorno = true;
        int idXmlS = 0;
        // The first call names the pending message: its Transaccion column selects the Wst_02R or
        // Wst_43R path. No rows means nothing to send, so the transaction is committed and true
        // returned.
        Sentencia = "exec sp_FHL_ObtieneMensajeAEnviar @id_incidencia ='" + EscapaSql(ID_Incidencia) + "', @Id_PersonaUsuario =" + ID_PersonaUsuario.ToString();
        lds_Ordenentrada = GeneraSet();
        if (lds_Ordenentrada.Tables[0].Rows.Count > 0)
        {
            clsMELVIFEN_WS_Interfaz lInterfaz = new clsMELVIFEN_WS_Interfaz();
            lInterfaz.BaseDeDatos = "FH_BOSTON";
            if (lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["Transaccion"].ToString().Trim() == "Wst_02R")
            {
                // One batch declares output variables, runs sp_FHL_Wst_02R_EnviaXML with
                // DevuelveSet 0, and selects the outputs as a row with columns Error, ErrorDesc,
                // XML and idXmlSaliente for the checks that follow.
                Sentencia = "Declare @ErrorEx int=0,@ErrorDescEx varchar(250)='',@XMLEnv varchar(max), @idXmlSalienteEnv int; exec sp_FHL_Wst_02R_EnviaXML @ID_Incidencia ='" + EscapaSql(ID_Incidencia) + "',@ID_PersonaUsuario=" + ID_PersonaUsuario.ToString() + ", @DevuelveSet=0,@Err=@ErrorEx OUTPUT, @ErrDesc =@ErrorDescEx OUTPUT,@xml=@XMLEnv Output,@idXmlSaliente =@idXmlSalienteEnv output;Select @ErrorEx Error,@ErrorDescEx ErrorDesc,@XMLEnv [XML], @idXmlSalienteEnv  idXmlSaliente";
                lds_Ordenentrada = GeneraSet();
                if (int.Parse(lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["Error"].ToString()) != 0)
                {
                    // Error 1001 returns true without sending; any other nonzero code returns
                    // false. Both returns leave the transaction open for Afecta_Entrada to settle.
                    if (int.Parse(lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["Error"].ToString()) == 1001)
                    {
                        return true;
                    }

                    return false;
                }
                // The pending-message query runs again so the XML and ID_XML_Saliente come from
                // the message just generated.
                Sentencia = "exec sp_FHL_ObtieneMensajeAEnviar @id_incidencia ='" + EscapaSql(ID_Incidencia) + "', @Id_PersonaUsuario =" + ID_PersonaUsuario.ToString();
                lds_Ordenentrada = GeneraSet();
                lInterfaz.stringXML = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["XML"].ToString();
                lInterfaz.MetodoWebService = clsMELVIFEN_WS_Interfaz.Metodos.MELVIFEN_Wst_02R;
            }
            // Tested on the current lds_Ordenentrada, so after the Wst_02R branch this reads the
            // Transaccion of the message fetched there.
            if (lds_Ordenentrada.Tables[0].Rows[0]["Transaccion"].ToString().Trim() == "Wst_43R")
            {
                // Sends the fixed user id 27 instead of ID_PersonaUsuario and DevuelveSet 1; a
                // nonzero Error returns false with the transaction still open.
                Sentencia = "EXEC sp_FHL_GeneraWst_43R @ID_Incidencia ='" + EscapaSql(ID_Incidencia) + "',@ID_PersonaUsuario = 27,@DevuelveSet = 1";
                lds_Ordenentrada = GeneraSet();
                if (int.Parse(lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["Error"].ToString()) != 0)
                {
                    return false;
                }
                Sentencia = "exec sp_FHL_ObtieneMensajeAEnviar @id_incidencia ='" + EscapaSql(ID_Incidencia) + "', @Id_PersonaUsuario =" + ID_PersonaUsuario.ToString();
                lds_Ordenentrada = GeneraSet();
                lInterfaz.stringXML = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["XML"].ToString();
                lInterfaz.MetodoWebService = clsMELVIFEN_WS_Interfaz.Metodos.MELVIFEN_Wst_43R;
            }
            // An empty ID_XML_Saliente leaves idXmlS at 0; a non-numeric value throws from
            // int.Parse.
            if (lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["ID_XML_Saliente"].ToString() != "")
            {
                idXmlS = int.Parse(lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["ID_XML_Saliente"].ToString());
            }
            lInterfaz.ID_Incidencia = ID_Incidencia;
            // Only non-blank XML is sent; otherwise the else branch commits and returns true.
            if (lInterfaz.stringXML != null && lInterfaz.stringXML.Trim().Length > 0)
            {
                // A failed send rolls back here and copies the interface's error text into
                // Error_OrdenEntrada.
                if (!lInterfaz.Envia())
                {
                    retorno = false;
                    Error_OrdenEntrada = lInterfaz.ErrorInterFaz;
                    Rollback();
                }
                else
                {
                    if (lInterfaz.ProcesaRespuesta())
                    {
                        // Only interface status 340 after ProcesaRespuesta commits; any other
                        // status rolls back with the interface's error text.
                        if (lInterfaz.ID_Estatus == 340)
                        {
                            retorno = true;
                            Commit();
                        }
                        else
                        {
                            Error_OrdenEntrada = lInterfaz.ErrorInterFaz;
                            retorno = false;
                            Rollback();
                        }
                    }
                    else
                    {
                        retorno = false;
                        Rollback();
                    }
                }
                // By this point every send path has already committed or rolled back, so clearing
                // the flag keeps Afecta_Entrada from settling the transaction a second time.
                transaccionIniciada = false;
                // A reply is stored as an incoming XML record only when it is non-empty and the
                // interface reported no error. It is then linked to idXmlS through
                // sp_FHL_ActualizaXMLSaliente, and any exception in this block is swallowed, so it
                // cannot change retorno.
                if (lInterfaz.Respuesta.Trim().Length > 0 && lInterfaz.ErrorInterFaz.Trim().Length == 0)
                {
                    try
                    {
                        clsMELVIFEN_XML_Entrante loXML = new clsMELVIFEN_XML_Entrante();
                        loXML.BaseDeDatos = this.BasedeDatos;
                        loXML.ID_PersonaUsuario = this.ID_PersonaUsuario;
                        loXML.strXML = lInterfaz.Respuesta;
                        loXML.ID_Estatus = 1;
                        if (loXML.XML_Entrante_Guarda())
                        {
                            Sentencia = "Exec sp_FHL_ActualizaXMLSaliente @id_XMLSaliente =" + idXmlS.ToString() + ", @ID_XMlEntrante =" + loXML.ID_XML_Entrante.ToString();
                            GeneraSet();
                        }
                        loXML = null;
                    }
                    catch
                    { }
                }

            }
            else
            {
                retorno = true;
                Commit();
                transaccionIniciada = false;
            }
        }
        else
        {
            retorno = true;
            Commit();
            transaccionIniciada = false;
        }
        return retorno;

    }

    private void EnviaNotificacionEntradaAfectada()
    {
        // Both parameters are read before anything else; the warehouse list is matched as
        // comma-delimited text further down.
        string lemails = clsFHL_Cat_GestionParametro.ObtieneParametro("ID_CorreosNotificacionEntrada").ToString();
        string ids_Almacen = clsFHL_Cat_GestionParametro.ObtieneParametro("ID_AlmacenNotificacionEntrada").ToString();
        string lEmail = "<HTML><BODY>";

        // An empty recipient list ends the method before any query runs.
        if (lemails.Trim().Length == 0)
        { return; }

        // Header rows come from ConsultaOrdenesEntradaxIncidencia; the method reads the first
        // row's ID_Almacen, so at least one header row must exist.
        DataSet loEntrada = this.ConsultaOrdenesEntradaxIncidencia();
        DataSet loEntradaDetalle = this.ConsultaOrdenesEntradaxIncidencia();

        this.loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "Sp_FHL_OrdenEntradaDetConsulta '" + EscapaSql(this.ID_Incidencia) + "','',''";
        // Detail rows come from the detail procedure with an empty ClaveProducto and an empty
        // detail flag.
        loData.GetData(ref loEntradaDetalle);

        int id_almacen = 0;
        // An unparsable ID_Almacen leaves id_almacen at 0, so the test below then looks for ",0,".
        int.TryParse(loEntrada.Tables[0].Rows[0]["ID_Almacen"].ToString().Trim(), out id_almacen);
        // The list needs commas on both sides of each id: ",3,7," lets warehouse 7 through, while
        // "3,7" matches neither 3 nor 7.
        if (!ids_Almacen.Contains("," + id_almacen.ToString().Trim() + ","))
        {
            return;
        }

        // Inline styles are used because the body is sent as a standalone HTML mail.
        string estilotabla = "style='border-width: 1px;border-spacing: 3px;border-style: outset;border-color: black;border-collapse: collapse;background-color: white;'";
        string estilocolumna = "style='height: 20px;background: #6699FF;color: #FFFFFF;font-size: 12px;font-family: Verdana;font-weight: normal;text-align: center;vertical-align: middle;border-width: 1px;padding: 5px;border-style: inset;border-color: black;'";
        string estilofila = "style='background: #FFFFFF;color: #000018;font-size: 11px;font-family: Verdana;font-weight: normal;text-align: center;vertical-align: middle;border-width: 1px;padding: 5px;border-style: inset;border-color: black;'";
        lEmail += "<table><tr><td>";
        lEmail = lEmail + "<table " + estilotabla + " ><tr><td " + estilocolumna + " >Ticket</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >Entidad</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >Almacén</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >Identificador</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >Servicio</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >Proceso</td></tr>";

        // One row per header in the result, with constant service text in the last column.
        foreach (DataRow lRow in loEntrada.Tables[0].Rows)
        {
            lEmail = lEmail + "<tr><td " + estilofila + " >" + lRow["ID_Incidencia"].ToString().Trim() + "</td>";
            // Only an upper-case "FH_" prefix is removed here: FH_BOSTON shows as BOSTON.
            lEmail = lEmail + "<td " + estilofila + " >" + this.BasedeDatos.Replace("FH_","") + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >" + lRow["ALMACEN"].ToString().Trim() + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >" + lRow["oen_referencia"].ToString().Trim() + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >" + lRow["procedimiento"].ToString().Trim() + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >Afectación al inventario</td></tr>";

        }

        lEmail += "</table>";
        lEmail += "</td></tr><tr><td>";
        lEmail += "<BR/>";
        lEmail = lEmail + "<table " + estilotabla + " ><tr><td " + estilocolumna + " >CUST PO#</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >PROD</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >SERIE</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >S.O.#</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >No. CONTROL</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >FECHA</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >LOC</td>";
        lEmail = lEmail + "<td " + estilocolumna + " >CANTIDAD</td></tr>";

        // One row per detail line; the No. CONTROL column shows Oen_Referencia.
        foreach (DataRow lRow in loEntradaDetalle.Tables[0].Rows)
        {
            lEmail = lEmail + "<tr><td " + estilofila + " >" + lRow["Oed_PO"].ToString().Trim() + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >" + lRow["Prd_Descripcion"].ToString().Trim() + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >" + lRow["Oed_Serie"].ToString().Trim() + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >" + lRow["Oed_SalesOrder"].ToString().Trim() + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >" + lRow["Oen_Referencia"].ToString().Trim() + "</td>";
            // DateTime.Parse throws on an empty date, so every line must carry
            // Oed_FechaAfectacionInventario; the month is printed as the culture's abbreviation.
            lEmail = lEmail + "<td " + estilofila + " >" + DateTime.Parse(lRow["Oed_FechaAfectacionInventario"].ToString()).ToString("dd/MMM/yyyy") + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >" + lRow["ID_Localidad"].ToString().Trim() + "</td>";
            lEmail = lEmail + "<td " + estilofila + " >" + lRow["Oed_CantidadRecibida"].ToString().Trim() + "</td></tr>";
        }

        lEmail += "</table>";
        lEmail += "</td></tr></table>";

        lEmail += "<BODY><HTML>";
        // The subject upper-cases the database name before removing FH_, so fh_boston also becomes
        // BOSTON.
        loUtils.EnviaNotificacion(this.BasedeDatos, lemails, "Administrador de Servicios FHL. " + this.BasedeDatos.ToUpper().Replace("FH_", "") + " Ticket " + ID_Incidencia.Trim() + " Orden de Entrada", lEmail);
    }


    #endregion

    #region clsFHL_prc_OrdenEntradaDetalle
    /// <summary>
    /// tipo is passed unchanged as the last bare argument; the procedure decides what each value
    /// means.
    /// </summary>
    public bool GuardaOrdenentradaDetalleInconformidad(int tipo)
    {
        bool resultado = false;
        DataSet dsTemp = new DataSet();

        this.loData.DataBase = this.BasedeDatos;
        // Every id goes bare; the ticket is trimmed before escaping, so a null ID_Incidencia
        // throws here.
        loData.Sentencia = "exec sp_FHL_OrdenEntradaDetalleInconformidad " + this.Id_OrdenEntradaDetalleInconformidad.ToString() + ","+
            this.ID_OrdenEntradaDetalle.ToString()
            + ",'" + EscapaSql(this.ID_Incidencia.Trim()) + "'," + this.ID_Producto + "," + this.ID_Inconformidad + "," + this.ID_PersonaUsuario + "," + tipo;
        loData.GetData(ref dsTemp);
        // A nonzero Error copies Descripcion into Error_OrdenEntrada and returns false; this
        // method writes no bitacora entry.
        if (int.Parse(dsTemp.Tables[0].Rows[0]["Error"].ToString()) != 0)
        {
            Error_OrdenEntrada = dsTemp.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            resultado = false;
        }
        else {
            // A new record adopts the returned id: Id_OrdenEntradaDetalleInconformidad 0 and a
            // returned 15 make the property 15, so later calls send 15.
            if (Id_OrdenEntradaDetalleInconformidad == 0 && int.Parse(dsTemp.Tables[0].Rows[0]["Id_OrdenEntradaDetalleInconformidad"].ToString()) > 0)
                Id_OrdenEntradaDetalleInconformidad = int.Parse(dsTemp.Tables[0].Rows[0]["Id_OrdenEntradaDetalleInconformidad"].ToString());
            resultado = true;
        }

        return resultado;
    }
    public bool GuardaOrdenEntradaDetalle()
    {
        //ProductoKit
        string invPRODH = "";
        string auxpais = "";
        if (this.ID_ProductoKit == 0)
        {
            invPRODH = "null";
        }

        //pais nulo
        if (this.ID_Pais.Trim().Length == 0)
        {
            auxpais = "null";
        }
        else
        {
            auxpais = "'" + EscapaSql(this.ID_Pais.Trim()) + "'";
        }
        loData.DataBase = this.BasedeDatos;

        // The kit key typed by the user is sent as its product id, or as the literal null when
        // empty or not found; Oed_ProductoKit keeps the key.
        string lsProductoKit;
        // BuscaProducto's result replaces lds_Ordenentrada; its first row's id_Producto becomes
        // @ID_ProductoKit, and no match sends null.
        if (Oed_ProductoKit.Trim().Length > 0)
        {
            lo_Producto.BasedeDatos = this.BasedeDatos;
            lo_Producto.Prd_ClaveProducto = Oed_ProductoKit;
            lds_Ordenentrada = lo_Producto.BuscaProducto();
            if (lds_Ordenentrada.Tables[0].Rows.Count > 0)
            {
                lsProductoKit = lds_Ordenentrada.Tables[0].Rows[0]["id_Producto"].ToString();
            }
            else
                lsProductoKit = "null";
        }
        else
            lsProductoKit = "null";





        // Every string read with ToString().Trim() must be non-null, or this throws before the
        // try. That covers ID_Localidad, Oed_Lote, Oed_Serie, Oed_SerieKit, Oed_SerieFabrica,
        // Oed_NOM, Oed_Pedimento, Oed_PedimentoAduana, Oed_PO, Oed_SalesOrder and oed_TarimaFH.
        // @id_ordenentradaPadre is always null, and @ID_EntidadNegocioProveedor takes the line's
        // provider.
        loData.Sentencia = "Execute sp_FHL_OrdenentradaDetEdit @id_ordenentradadetalle = " + this.ID_OrdenEntradaDetalle.ToString().Trim() +
            ",@id_ordenentradaPadre = null " + ",@id_ordenentrada = " + this.ID_OrdenEntrada.ToString().Trim() + ",@id_incidencia = '" + EscapaSql(this.ID_Incidencia.ToString().Trim()) + "',@id_estatus= " + this.ID_Estatus.ToString().Trim() + ",@ID_Almacen = " +
            this.ID_Almacen.ToString().Trim() + ",@ID_Localizacion = '" + EscapaSql(this.ID_Localidad.ToString().Trim()) + "',@ID_Producto = " + this.ID_Producto.ToString().Trim() +
            ",@ID_ProductoKit= "+ EscapaSql(lsProductoKit.Trim())+",@ID_UnidadMedidaAsn= " + this.ID_UnidadMedida.ToString().Trim() + ",@ID_Pais= " + auxpais.ToString().Trim() +
            ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim() +
            ",@Oed_CantidadAsn = " + this.Oed_CantidadAsn.ToString().Trim() + ",@Oed_CantidadRecibida = " + this.Oed_CantidadRecibida.ToString().Trim() +
            ",@Oed_Lote = '"  + EscapaSql(this.Oed_Lote.ToString().Trim()) + "',@Oed_Serie = '" + EscapaSql(this.Oed_Serie.ToString().Trim()) + "',@Oed_SerieKit = '"  + EscapaSql(this.Oed_SerieKit.ToString().Trim()) + "',@Oed_SerieFabrica = '" + EscapaSql(this.Oed_SerieFabrica.ToString().Trim()) +
                                                            "',@Oed_Tarima = '"+ EscapaSql(this.Oed_Tarima.ToString().Trim()) + "',@Oed_Peso = " + this.Oed_Peso.ToString().Trim() + ",@Oed_PrecioUnitarioCompra = " + this.Oed_PrecioUnitarioCompra.ToString().Trim() + ",@Oed_PrecioUnitarioVenta = " +
            this.Oed_PrecioUnitarioVenta.ToString().Trim() + ",@Oed_NOM= '" + EscapaSql(this.Oed_NOM.ToString().Trim()) + "',@Oed_SecuenciaFactura = '" + this.Oed_SecuenciaFactura.ToString().Trim() +
            "',@Oed_FechaFabricacion = '" + String.Format("{0:yyyyMMdd}", this.Oed_FechaFabricacion).ToString().Trim() +
            "',@Oed_FechaCaducidad = '" + String.Format("{0:yyyyMMdd}", this.Oed_FechaCaducidad).ToString().Trim() +
            "',@Oed_FechaAntiguedad = '" + String.Format("{0:yyyyMMdd}", this.Oed_FechaAntiguedad).ToString().Trim() +
            "',@Oed_Pedimento = '" + EscapaSql(this.Oed_Pedimento.ToString().Trim()) +
            "',@Oed_PedimentoFecha = '" + String.Format("{0:yyyyMMdd}", this.Oed_PedimentoFecha).ToString().Trim() +
            "',@Oed_PedimentoAduana = '" + EscapaSql(this.Oed_PedimentoAduana.ToString().Trim()) + "',@Oed_PesoBruto = " + this.Oed_PesoBruto.ToString().Trim() +
            ",@ID_UnidadMedidaPesoBruto = " + this.ID_UnidadMedidaPesoBruto.ToString().Trim() +
            ",@Oed_PesoNeto = " + this.Oed_PesoNeto.ToString().Trim() + ",@ID_UnidadMedidaPesoNeto= " + this.ID_UnidadMedidaPesoNeto.ToString().Trim() + ",@id_Aduana = " + this.ID_Aduana.ToString().Trim() +
            ",@id_moneda = " + this.ID_Moneda.ToString().Trim() + ",@Oed_PO= '" + EscapaSql(this.Oed_PO.ToString().Trim()) + "',@Oed_SalesOrder= '" + EscapaSql(this.Oed_SalesOrder.ToString().Trim()) +
            "',@ID_ProductoPresentacion= " + this.ID_ProductoPresentacion.ToString().Trim() + ",@Oed_CantidadUnidaVenta = " + this.Oed_CantidadUnidaVenta.ToString().Trim() +
            ",@ID_EntidadNegocioCliente= " + this.ID_EntidadNegocioCliente.ToString().Trim() + ",@Oed_Carton = '" + EscapaSql(this.Oed_Carton.ToString().Trim()) + "'"
        + ",@Oed_Proyecto = '" + EscapaSql(this.Oed_Proyecto.ToString().Trim()) + "'"
        + ",@MostrarLog = 1,@ID_UnidadMedidaUnidadVenta = " + this.ID_UnidadMedidaUnidadVenta.ToString().Trim() 
        +",@Oed_Tarimafh = '" + EscapaSql(this.oed_TarimaFH.ToString().Trim()) + "'"
        + ",@ID_EntidadNegocioProveedor  = " + this.ID_EntidadNegocioProveedorDetalle.ToString().Trim()
        + ",@id_inconformidad=" + ID_Inconformidad.ToString() +", @ID_Ingeniero = "+this.ID_Ingeniero.ToString();
        
        
        try
        {
            loData.GetData(ref this.lds_Ordenentrada);

            // The first row's error text is stored as the bitacora status before it is tested, so
            // "0" is logged on success.
            this.EstatusBitacora = lds_Ordenentrada.Tables[0].Rows[0]["error"].ToString().Trim();
            if (this.EstatusBitacora== "0")
            {
                // A new line adopts the id the procedure returns; if that column is missing or
                // unparsable the id stays 0 and no error is raised.
                if (this.ID_OrdenEntradaDetalle == 0)
                {
                    try
                    {
                        this.ID_OrdenEntradaDetalle = long.Parse(this.lds_Ordenentrada.Tables[0].Rows[0]["id_ordenentradadetalle"].ToString());
                    }
                    catch (Exception)
                    {
                    }
                }
                try
                {
                    // TarimaFH is optional in the result; a missing column leaves oed_TarimaFH as
                    // it was sent.
                    oed_TarimaFH = this.lds_Ordenentrada.Tables[0].Rows[0]["TarimaFH"].ToString();
                }
                catch { }
                this.lb_Retorno = true;

            }
            else
            {
                //SE AGREGA ESTE CODIGO PARA QUE CUANDO SE FALLE DEVUELVA EL ERROR
                Error_OrdenEntrada = this.lds_Ordenentrada.Tables[0].Rows[0]["myErrorDesc"].ToString().Trim();
                // The status returned by the procedure is replaced by "1" so the bitacora records
                // a failure.
                this.lb_Retorno = false;
                this.EstatusBitacora = "1";

            }

        }
        catch (Exception lEx)
        {
            Error_OrdenEntrada = lEx.Message;
            lb_Retorno = false;
            EstatusBitacora = "1";


        }
        // Runs on every outcome and logs the full line command.
        this.BitacoraEntradas();

        return this.lb_Retorno;
    }
    #endregion
   
    #region bultos

    public System.Data.DataSet ConsultaBultosAduana()
    {
        loData.DataBase = BasedeDatos;
        // Takes no arguments; only the database selects what comes back.
        loData.Sentencia = "sp_FHL_ConsultaBultos ";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }
    #endregion
    #region valorfactura


    /// <summary>
    /// //consulta en base a los parametros el valor de factura para la recepcion
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet ValorFactura()
    {
        loData.DataBase = BasedeDatos;
        // Argument order is sales order, purchase unit price, user, header id and ticket; the
        // price is decimal.ToString, so its separator follows the current culture.
        loData.Sentencia = "EXECUTE sp_FHL_OrdenEntradaDetalleValorFactura '" + EscapaSql(Oed_SalesOrder.Trim()) + "'," + Oed_PrecioUnitarioCompra.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim() + "," + ID_OrdenEntrada.ToString().Trim() + ",'" + EscapaSql(ID_Incidencia) + "'";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;

    }

    #endregion



    #region metodos

    private void BitacoraEntradas()
    {

        // PersonaEntidad receives the database name as well; the menu id is a fixed 9.
        this.oBitacora.BasedeDatos = this.BasedeDatos.ToString().Trim();
        this.oBitacora.PersonaEntidad = this.BasedeDatos.ToString().Trim();
        this.oBitacora.ID_Menu = 9;
        // Logs loData.Sentencia, so callers must run their command through loData before calling
        // here.
        this.oBitacora.Mensaje = loData.Sentencia;
        this.oBitacora.ID_PersonaUsuario = this.ID_PersonaUsuario;
        this.oBitacora.ID_Roll = this.ID_Roll;
        this.oBitacora.Estatus = this.EstatusBitacora;
        this.oBitacora.BitacoraVerificaPermiso();

    }

    /// <summary>
    /// Doubles each single quote so the value stays inside its T-SQL string literal: ab'c becomes
    /// ab''c. Null stays null, and concatenating null gives an empty string, so a null property
    /// reaches the procedure as ''.
    /// </summary>
    private static string EscapaSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    #endregion

    #region Modificaciones4.18

    public bool GuardaPalletId(string pPalletId)
    {
        // The pallet id is taken as an argument rather than a property; the result comes from
        // ExecConResultadoStd.
        Sentencia = "EXEC sp_FHL_InsertaPalletId  @ID_Incidencia = '" + EscapaSql(ID_Incidencia) + "', @ID_PalletId = '" + EscapaSql(pPalletId) + "' ";
        return ExecConResultadoStd();
    }

    public System.Data.DataSet ConsultaTicketsPallets()
    {
        loData.DataBase = BasedeDatos;
        // FechaTermino is sent as @FechaFin; all three values are quoted text.
        loData.Sentencia = "Exec sp_FHL_ConsultaTicketsPallets @FechaInicio = '" + EscapaSql(FechaInicio) + "', @FechaFin = '" + EscapaSql(FechaTermino) + "', @ID_Incidencia = '" + EscapaSql(ID_Incidencia) + "' ";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }

    public System.Data.DataSet ConsultaOrdenesEntrada(string tipo)
    {
        int lIn_Tipo;
        // A blank or non-numeric tipo becomes 0: "" and "abc" send 0, while " 3 " sends 3 after
        // Trim. A null tipo throws at Trim.
        if (tipo.Trim() == "" || !int.TryParse(tipo.Trim(), out lIn_Tipo))
        {
            tipo = "0";
        }
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_OrdenEntradaCabConsulta " + this.ID_OrdenEntrada.ToString() + ", '" + EscapaSql(this.Oen_Referencia) + "','" +
            EscapaSql(this.FechaInicio) + "','" +
            EscapaSql(this.FechaTermino) + "','" +
            this.ID_Estatus.ToString() + "',''," +
            this.ID_PersonaUsuario.ToString() + "," +
            this.ID_Roll.ToString() + "," + tipo.Trim();
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }

    public System.Data.DataSet ConsultaOrdenesProduccion()
    {
        loData.DataBase = BasedeDatos;
        // Same argument list as ConsultaOrdenesEntrada() sent to the production header procedure.
        loData.Sentencia = "sp_FHL_OrdenProduccionCabConsulta " + this.ID_OrdenEntrada.ToString() + ", '" + EscapaSql(this.Oen_Referencia) + "','" + 
            EscapaSql(this.FechaInicio) + "','" + 
            EscapaSql(this.FechaTermino) + "','" + 
            this.ID_Estatus.ToString() + "',''," + 
            this.ID_PersonaUsuario.ToString() + "," + 
            this.ID_Roll.ToString();
        loData.GetData(ref lds_Ordenentrada);

        return lds_Ordenentrada;
    }

    public System.Data.DataSet ConsultaTarimaProduccionPorTicket()
    {
        loData.DataBase = BasedeDatos;
        // Production version of the pallet label query, with the same trimmed and escaped ticket
        // and pallet arguments.
        loData.Sentencia = "Exec sp_FHL_Rpt_EtiquetaTarimaProduccion @id_incidencia = '" + EscapaSql(this.ID_Incidencia.ToString().Trim()) + "', @Tarima = '" + EscapaSql(this.Oed_Tarima.ToString().Trim()) + "'";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;

    }
    #endregion
    /// <summary>
    /// Plain pair of pallet and ticket strings filled by ConsultaTotalTarimas.
    /// </summary>
    public class Tarimas
    {
        public string Oed_Tarima
        {
            get;
            set;
        }
        public string ID_Incidencia
        {
            get;
            set;
        }
    }


    #region cadenafrio


    /// <summary>
    /// Obtiene todas las tarimas con su ticket
    /// </summary>
    /// <returns></returns>
    public List<Tarimas> ConsultaTotalTarimas()
    {
        // The database comes from the session's sBase, not from BasedeDatos, so this needs a
        // current web request.
        this.loData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();

        this.loData.Sentencia = "exec sp_FHL_ConsultaTarimas ";

        loData.GetData(ref lds_Ordenentrada);
        List<Tarimas> lTarimas = new List<Tarimas>();
        // One Tarimas per row, with both values trimmed; an empty result gives an empty list.
        for (int x = 0; x < lds_Ordenentrada.Tables[0].Rows.Count; x++)
        {
            Tarimas lTarima = new Tarimas();
            lTarima.Oed_Tarima = lds_Ordenentrada.Tables[0].Rows[x]["Oed_Tarima"].ToString().Trim();
            lTarima.ID_Incidencia = lds_Ordenentrada.Tables[0].Rows[x]["ID_Incidencia"].ToString().Trim();
            lTarimas.Add(lTarima);
        }
        return lTarimas;
    }

    #endregion

    #region Zebra

    public bool GuardaOrdenEntradaCIL()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_OrdenentradaCabEdit @id_incidencia='" + EscapaSql(this.ID_Incidencia) + "',@id_procedimiento=" + this.ID_Procedimiento.ToString() + ",@id_personaEntidad=" + ID_PersonaEntidad.ToString() + ",@id_personaUsuario=" + ID_PersonaUsuario.ToString() + ",@id_Estatus=";
        loData.Sentencia = loData.Sentencia + ID_Estatus.ToString() + ",@id_entidadnegocioCliente=null,@id_entidadNegocioProveedor=" + ID_EntidadNegocioProveedor + ",@id_Transportista=" + ID_Transportista + ",@id_DivisaFlete=null";
        loData.Sentencia = loData.Sentencia + ",@id_tipoEnvio=null,@id_moneda=" + ID_Moneda + ",@id_unidadMedidaPesoNeto=" + ID_UnidadMedidaPesoNeto + ",@id_unidadMedidaPesoBruto=" + ID_UnidadMedidaPesoBruto + ",@Oen_Referencia='" + EscapaSql(Oen_Referencia);
        loData.Sentencia = loData.Sentencia + "',@Oen_Job='" + EscapaSql(Oen_Job) + "',@Oen_PackingList='" + EscapaSql(Oen_PackingList) + "',@Oen_PedimentoAmericano='" + EscapaSql(Oen_PedimentoAmericano) + "',@Oen_Pedimento='" + EscapaSql(Oen_Pedimento) + "',@Oen_Observaciones='" + EscapaSql(Oen_Observaciones);
        loData.Sentencia = loData.Sentencia + "',@Oen_Documento='" + EscapaSql(Oen_Documento) + "',@Oen_NumeroControl='" + EscapaSql(Oen_NumeroControl) + "',@Oen_FechaFactura='" + String.Format("{0:yyyyMMdd}", Oen_FechaFactura) + "',@Oen_ValorFactura=" + Oen_ValorFactura + ",@Oen_FechaLlegadaMexico='" + String.Format("{0:yyyyMMdd}", Oen_FechaLlegadaMexico);
        loData.Sentencia = loData.Sentencia + "',@Oen_Incoterm=" + Oen_Incoterm + ",@Oen_SalesOrdeNumber='" + EscapaSql(Oen_SalesOrdeNumber) + "',@Oen_TipoCambio=" + Oen_TipoCambio + ",@Oen_CostoTotalFlete=" + Oen_CostoTotalFlete + ",@Oen_PesoNetoTotal=" + Oen_PesoNetoTotal;
        loData.Sentencia = loData.Sentencia + ",@Oen_PesoBrutoTotal=" + Oen_PesoBrutoTotal + ",@Oen_GuiaAmericana='" + EscapaSql(Oen_GuiaAmericana) + "',@Oen_Compex=" + Oen_Compex + ",@Oen_NumeroRemolque='" + EscapaSql(Oen_NumeroRemolque) + "',@id_aduana=" + ID_Aduana + ",@oen_factura='" + EscapaSql(Oen_Factura) + "',@mostrarresultado=1,@oen_FEchapedimento='" + String.Format("{0:yyyyMMdd}", oen_Fechapedimento) + "',@Oen_FechaLlegadaAlmacen='" + String.Format("{0:yyyyMMdd HH:mm}", Oen_FechaLlegadaAlmacen) + "',@Oen_FechaEmbarque=";
        loData.Sentencia = loData.Sentencia + "'" + String.Format("{0:yyyyMMdd}", Oen_FechaEmbarque) + "',@id_estado=" + ID_Estado.ToString() + ",@Oen_ClavePedimento=null,@Oen_Sello='" + EscapaSql(Sello) + "',";
        loData.Sentencia += "@oen_GuiaMaster='" + EscapaSql(Oen_GuiaMaster) + "'";
        loData.Sentencia += ",@oen_GuiaHouse='" + EscapaSql(Oen_GuiaHouse) + "'";
        loData.Sentencia = loData.Sentencia + ",@id_MaterialPeligroso=" + id_MaterialPeligroso + ",@oen_bultos=" + oen_Bultos + ",@Oen_FechaSalidaMexico ='" + String.Format("{0:yyyyMMdd}", Oen_FechaSalidaMexico) + "'";
        loData.Sentencia += ",@id_EntidadRelacionada=" + (ID_EntidadRelacionada.ToString().Trim() == "-1" ? "null" : ID_EntidadRelacionada.ToString());
        // Sent quoted, so 0 goes as '0' rather than null.
        loData.Sentencia += ",@Id_Inconformidad='" + ID_InconformidadCIL.ToString() + "'";
        try
        {
            // No database-specific parameters follow here, unlike GuardaOrdenEntrada.
            loData.Sentencia = RemoverUltimaComa(loData.Sentencia + "," + validarParametro("@ID_IncidenciaOrdenRecepcion", ID_IncidenciaRecepcion, true));

            loData.GetData(ref lds_Ordenentrada);
            if (ID_OrdenEntrada == 0)
            {
                this.ID_Incidencia = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["id_incidencia"].ToString();
                this.ID_OrdenEntrada = long.Parse(lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["id_OrdenEntrada"].ToString());
            }
            if (lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["error"].ToString().Trim() != "0")
            {
                Error_OrdenEntrada = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["error"].ToString().Trim() + " " + this.lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["DescripcionError"].ToString().Trim();
                lb_Retorno = false;

            }
            else
            {
                this.EstatusBitacora = lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
                lb_Retorno = true;
            }
        }
        catch (Exception lEx)
        {
            Error_OrdenEntrada = lEx.Message;
            lb_Retorno = false;
            this.EstatusBitacora = "1";


        }
        BitacoraEntradas();
        return lb_Retorno;
    }
    public bool EditaOrdenEntradaCIL()
    {
        loData.DataBase = BasedeDatos;
        // Values above 0 are sent as @ID_Inconformidad; 0 or a negative value sends null.
        // @id_almacen is a fixed 1 in both branches.
        if (ID_InconformidadCIL > 0)
        {
            loData.Sentencia = "[sp_FHL_OrdenentradaCabEditUpdate] @id_incidencia='" + EscapaSql(this.ID_Incidencia) + "',@id_procedimiento=" + this.ID_Procedimiento.ToString() + ",@id_personaEntidad=" + ID_PersonaEntidad.ToString() + ",@id_personaUsuario=" + ID_PersonaUsuario.ToString() + ",@id_Estatus=" + ID_Estatus.ToString() +
                ",@id_entidadnegocioCliente=null,@Oen_Referencia='" + EscapaSql(Oen_Referencia.ToString()) + "'" +
                        ",@Oen_FechaLlegadaAlmacen='" + String.Format("{0:yyyyMMdd HH:mm}", Oen_FechaLlegadaAlmacen) + "',@id_almacen= 1,@ID_Inconformidad=" + this.ID_InconformidadCIL.ToString();

        }
        else
        {
            loData.Sentencia = "[sp_FHL_OrdenentradaCabEditUpdate] @id_incidencia='" + EscapaSql(this.ID_Incidencia) + "',@id_procedimiento=" + this.ID_Procedimiento.ToString() + ",@id_personaEntidad=" + ID_PersonaEntidad.ToString() + ",@id_personaUsuario=" + ID_PersonaUsuario.ToString() + ",@id_Estatus=" + ID_Estatus.ToString() +
                ",@id_entidadnegocioCliente=null,@Oen_Referencia='" + EscapaSql(Oen_Referencia.ToString()) + "'" +
                        ",@Oen_FechaLlegadaAlmacen='" + String.Format("{0:yyyyMMdd HH:mm}", Oen_FechaLlegadaAlmacen) + "',@id_almacen= 1,@ID_Inconformidad=null";
        }


        try
        {
            // Success means only that no exception was thrown; the result set is not inspected,
            // and EstatusBitacora keeps its earlier value on success.
            loData.Sentencia = RemoverUltimaComa(loData.Sentencia + "," + validarParametro("@ID_IncidenciaOrdenRecepcion", ID_IncidenciaRecepcion, true));
            loData.GetData(ref lds_Ordenentrada);

            lb_Retorno = true;
        }
        catch (Exception lEx)
        {
            Error_OrdenEntrada = lEx.Message;
            lb_Retorno = false;
            EstatusBitacora = "1";
        }


        BitacoraEntradas();
        return lb_Retorno;

    }

    public DataSet CargaGridTicketsAccessorize(string pTipo)
    {
        loData.DataBase = BasedeDatos;
        // The type and both date strings are quoted as given.
        loData.Sentencia = "sp_FHL_OrdenEntradaEtiquetasConsulta @Tipo = '" + EscapaSql(pTipo) + "', @FechaInicio = '" + EscapaSql(FechaInicio) + "', @FechaTermino = '" + EscapaSql(FechaTermino) + "' ";

        loData.GetData(ref lds_Ordenentrada);
        
        return lds_Ordenentrada;
    }
    public DataSet CargaGridTicketsDetalleAccessorize(string pTipo)
    {
        loData.DataBase = BasedeDatos;
        // Oen_Referencia travels as the search text @CadBusqueda.
        loData.Sentencia = "sp_FHL_OrdenEntradaDetalleEtiquetasConsulta @Tipo = '" + EscapaSql(pTipo) + "', @CadBusqueda = '" + EscapaSql(Oen_Referencia) + "' ";
        loData.GetData(ref lds_Ordenentrada);
        return lds_Ordenentrada;
    }
    /// <summary>
    /// Appended through validarParametro by GuardaOrdenEntrada, GuardaOrdenEntradaCIL and
    /// EditaOrdenEntradaCIL.
    /// </summary>
    public string ID_IncidenciaRecepcion { get; set; }


    #region inconformidad

    /// <summary>
    /// Header-level value sent by GuardaOrdenEntradaCIL and tested by EditaOrdenEntradaCIL; the
    /// line save uses ID_Inconformidad instead.
    /// </summary>
    public int ID_InconformidadCIL
    {
        get { return lIn_ID_InconformidadCIL; }
        set { lIn_ID_InconformidadCIL = value; }
    }

    #endregion


    #endregion

    public string Ruta { get; set; }

    /// <summary>
    /// Sent by GuardaOrdenEntrada only when the database is FH_ZALTAREX_LANSAVO.
    /// </summary>
    public string Oen_FolioTicket {get; set;}

    /// <summary>
    /// Sent bare by GuardaOrdenEntrada only for FH_ADUANA_AEPTO.
    /// </summary>
    public int Oen_BultosEtiquetas { get; set; }

    /// <summary>
    /// Standalone holder whose string properties feed AsignaUbicacionPartida; it inherits the base
    /// class so it can run its own command.
    /// </summary>
    public class csParametrosUbicacionPartida : clsFHL_ClaseBase
    { 
        public string ID_Incidencia { get; set; }
        public string ID_OrdenEntradaDetalle { get; set; }
        public string ID_Almacen { get; set; }
        public string ID_Localidad { get; set; }
        public string ID_Producto { get; set; }
        public string ClaveProducto { get; set; }
        public string ID_ordenentrada { get; set; }
        public string ID_PersonaUsuario { get; set; }
        public string Oed_Pedimento { get; set; }
        public string ID_Aduana { get; set; }

        public bool AsignaUbicacionPartida(clsFHL_prc_OrdenEntrada.csParametrosUbicacionPartida p)
        {
            // Reads its values from p rather than from this, and takes the database from the
            // session's sBase.
            this.BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
            // Text values pass true to ValidaParametro and numeric ones false after ValorEntero;
            // only the first name has no leading comma.
            this.Sentencia = "exec sp_FHL_ActualizaUbicacion "
                + ValidaParametro("@ID_Incidencia", p.ID_Incidencia, true)
                + ValidaParametro(",@ID_OrdenEntradaDetalle", ValorEntero(p.ID_OrdenEntradaDetalle), false)
                + ValidaParametro(",@ID_Almacen", ValorEntero(p.ID_Almacen), false)
                + ValidaParametro(",@ID_Localidad", p.ID_Localidad, true)
                + ValidaParametro(",@ID_Producto", ValorEntero(p.ID_Producto), false)
                + ValidaParametro(",@ClaveProducto", p.ClaveProducto, true)
                + ValidaParametro(",@id_ordenentrada", ValorEntero(p.ID_ordenentrada), false)
                + ValidaParametro(",@ID_PersonaUsuario", ValorEntero(p.ID_PersonaUsuario), false)
                + ValidaParametro(",@Oed_Pedimento", p.Oed_Pedimento, true)
                + ValidaParametro(",@id_Aduana", ValorEntero(p.ID_Aduana), false);
            return this.ExecConResultadoStd();
        }

        /// <summary>
        /// Returns the value unchanged when it is null, blank or parses as a long. "12" and " 5 "
        /// come back as given, untrimmed, while "12a" throws a FormatException naming the bad text.
        /// </summary>
        private static string ValorEntero(string valor)
        {
            long lNumero;
            if (string.IsNullOrWhiteSpace(valor) || long.TryParse(valor.Trim(), out lNumero))
            {
                return valor;
            }
            throw new FormatException("Valor numérico no válido: " + valor);
        }
    }

}
