/*
 * Builds and runs stored-procedure calls for an outbound order and its detail lines, keeping
 * inputs and outputs in properties of one instance. A caller sets the properties a call needs and
 * then calls one method. Most methods first overwrite the inherited Sentencia with an EXEC text,
 * add parameters, and run it through inherited helpers that return a DataSet or a success flag.
 * GuardaOrdenSalida saves the header and writes the error text, and for a new order the incidence
 * id and commitment dates, back into properties. enviarOrdenSalidaATablasProduccion later sends
 * that incidence id on. It wraps generation in a transaction and, for four procedure ids, commits
 * only after a web-service reply reports status 340.
 */
using System;
using System.Data;
using System.Web;

/// <summary>
/// Descripción breve de clsMELVIFEN_Prc_OrdenSalida_Mobil
/// </summary>
        public class clsMELVIFEN_Prc_OrdenSalida_Mobil : clsFHL_ClaseBase
        {
            #region Variables de Estado

           
            
                /// <summary>
                /// Clase utilizada para guardar y actualizar la orden de salida e incidencia.
                /// </summary>
     
                public clsMELVIFEN_Prc_OrdenSalida_Mobil()
                {
                }

                 
                
                /// <summary>
                /// Clase utilizada para guardar y actualizar la orden de salida e incidencia.
                /// </summary>
                /// <param name="_BaseDeDatos"></param>
                public clsMELVIFEN_Prc_OrdenSalida_Mobil(String _BaseDeDatos)
                {
                    // Only this overload sets the inherited BaseDeDatos when the object is built.
                    // The parameterless constructor leaves it untouched, so a caller of that one
                    // assigns BaseDeDatos separately when a specific database is needed.
                    BaseDeDatos = _BaseDeDatos;
                }

                #endregion
                #region Variables
                /// <summary>
                /// Text for the embarkation incidence. It joins the header call through
                /// validarParametro rather than ParamAdd, after all other header parameters except
                /// the FH_BOSTON-only one.
                /// </summary>
                private string _ID_IncidenciaOrdenEmbarque;
                /// <summary>
                /// Sent only when the session database is FH_BOSTON. Zero or negative values go out
                /// as SQL NULL instead of a number.
                /// </summary>
                private int _ID_EntidadNegocioRelacionada;
                private String _Osa_Area;
                private String _Osa_AreaContacto;
                private String _Osa_TiempoEstimadoServicio;
                private int _ID_EntidadNegocio;
                private int _ID_EntidadNegocioDireccion;
                private int _HorasServicio;
                private int _MinutosServicio;
                private int _HorasServicioFH_Sur;
                private int _MinutosServicioFH_Sur;
                private string _Osa_TiempoEstimadoServicioFH_Sur;
                private string _Busqueda;
                private DateTime _fechaInicio;
                private DateTime _fechaTermino;
                private string _Estatus;
                /// <summary>
                /// Controls the long form of the header save. When true, the delivery, collection,
                /// dimension and responsible-party parameters are appended; when false they are
                /// left out of the EXEC text entirely.
                /// </summary>
                private bool _OS_Estandar;
                
                private String _busquedaBus;
                private String _EstatusBus;
                /// <summary>
                /// Zero marks a new order. Only then does GuardaOrdenSalida read the incidence id,
                /// commitment dates and billing values back from the procedure's result.
                /// </summary>
                private long _ID_OrdenSalida;
                /// <summary>
                /// Held as a string. After a new-order save it is replaced by the trimmed
                /// id_incidencia value from the last result table.
                /// </summary>
                private String _ID_Incidencia;
                private int _ID_PersonaUsuario;
                private int _ID_Zona;
                private int _ID_PersonaContactoCallCenter;
                private int _ID_EntidadNegocioClienteOrigen;
                private int _ID_EntidadNegocioClienteDestino;
                private int _ID_EntidadNegocioDireccionOrigen;
                private int _ID_EntidadNegocioDireccionDestino;
                private int _ID_EntidadNegocioDireccionConfirmado;
                private int _ID_Vehiculo;
                private int _ID_EstadoOrigen;
                private int _ID_EstadoDestino;
                private int _ID_TipoServicioFacturacion;
                private String _ID_ValorGrupo;
                private int _ID_ZonaEntrega;
                private int _ID_ProcedimientoAlmacen;
                /// <summary>
                /// Overwritten by enviarOrdenSalidaATablasProduccion with the value the generation
                /// procedure returns, so whatever the caller set is replaced after that call
                /// succeeds.
                /// </summary>
                private int _ID_ProcedimientoDistribucion;
                private int _ID_UnidadMedida;
                private int _ID_Transportista;
                private int _ID_Almacen;
                private int _ID_AlmacenLDD;
                private int _ID_TipoServicioDistribucion;
                private int _ID_TipoServicioDistribucionFtl;
                private int _ID_TipoEnvio;
                private int _ID_TipoEnvioHot;
                private int _ID_EntidadNegocioClientePartner;
                private string _Osa_Orden;
                /// <summary>
                /// Only the date part is sent, as yyyyMMdd. The two commitment dates below also
                /// carry hours and minutes.
                /// </summary>
                private DateTime _Osa_FechaEmbarque;
                private DateTime _Osa_FechaCompromisoInicio;
                private DateTime _Osa_FechaCompromisoTermino;
                private DateTime _Osa_FechaRecoleccion;
                private string _Osa_Guia;
                /// <summary>
                /// Written with exactly three decimals, so 2.5 goes out as 2.500 and 1.23456 as
                /// 1.235.
                /// </summary>
                private float _Osa_Cantidad;
                private float _Osa_Peso;
                private bool _Osa_RestriccionTracCam;
                private bool _Osa_MaterialPeligroso;
                private string _Osa_Observaciones;
                private bool _Osa_MayoristaMinorista;
                private bool _Osa_ImportaExporta;
                private float _Osa_MontoImportaExporta;
                private string _Osa_Referencia;
                private float _Osa_FacturarBultos;
                private int _Osa_FacturarFH;
                private float _Osa_LDD_Kilometraje;
                private string _Osa_LDD_Autorizacion;
                private int _ID_Prioridad;
                private int _ID_FormaPago;
                /// <summary>
                /// Trimmed before sending, so it must not be null when GuardaOrdenSalida runs.
                /// </summary>
                private string _Osa_TarimaDoc;
                private string _Osa_ProductoDet;
                private int _ID_VehiculoFamilia;

                private int _ID_EntidadNegocioResponsable;
                private int _ID_Cedis;
                /// <summary>
                /// Sent only in the standard block, written as True or False without quotes like
                /// the other flags there.
                /// </summary>
                private bool _osa_flejado;
                private int _ID_EntidadNegocioFacturar;
                private string _Osa_TipoMaterialPeligroso;
                private bool _Osa_EquipoSeguridad;
                private bool _Osa_EntregaADetalle;
                private bool _Osa_EntregaCajaCerrada;
                private bool _Osa_Entregar_FACTURAS;
                private bool _Osa_Entregar_OrdenesDeCompra;
                private bool _Osa_Entregar_Remision;
                private bool _Osa_Entregar_HojDeSeguridad;
                private bool _Osa_Entregar_Pedimentos;
                private bool _Osa_Entregar_PackingList;
                private bool _Osa_Entregar_Otros;
                private bool _Osa_Entregar_CertificadoAnalisis;
                private bool _Osa_Recolectar_IMR;
                private bool _Osa_Recolectar_Folios;
                private bool _Osa_Recolectar_GR;
                private bool _Osa_Recolectar_FacturaConFirma;
                private bool _Osa_Recolectar_FacturaConSello;
                private bool _Osa_Recolectar_TalonDeEmbarque;
                private bool _Osa_Recolectar_GuiaDeEmbarque;
                private bool _Osa_Recolectar_NotaDentrega;
                private bool _Osa_Recolectar_Pedimentos;
                private string _Osa_InstruccionesEspecialesEntrega;
                private string _Osa_Control;
                private string _Osa_SalesOrder;
                private string _Osa_Pedido;
                private string _Osa_Pedimento;
                private float _Osa_Volumen;
                private int _Osa_Piezas;
                private int _Osa_Bultos;
                private int _Osa_Tarimas;
                private float _Osa_Longitud;
                private float _Osa_Ancho;
                private float _Osa_Alto;

                private long _ID_OrdenSalidaDetalle;
                private long _ID_Producto;
                private long _ID_ProductoKit;
                
                private decimal _Osd_Cantidad;
                private decimal _Oda_Cantidad;
                private String _Osd_Lote;
                private String _Osd_Serie;
                private int _ID_Roll;
                /// <summary>
                /// Status kept after a save. It ends up holding the Error value returned by the
                /// procedure, or 1 when the save threw.
                /// </summary>
                private string _EstatusBitacora;
                /// <summary>
                /// The text 0 means success in GuardaOrdenSalida. Any other returned value means
                /// failure, and 10 is written locally when an exception was caught.
                /// </summary>
                private String _Error;
                private String _ErrorDesc;
                /// <summary>
                /// Read back only for new orders. Both fall back to 0 and an empty string when the
                /// columns are absent or the amount is not numeric.
                /// </summary>
                private double _MontoFacturarDist;
                private String _AplicaValidacionFacturacionDist;

                private String _Osa_ContactoEntrega;

                /// <summary>
                /// Search text for DatosBusquedaProductoMaleta. It is kept apart from
                /// _Osa_ProductoDet, which filters the detail grid instead.
                /// </summary>
                private String _Osa_Producto;
      
      

                #endregion
                #region Metodos
            //Validacion para determinar si la base de datos permite a los despachadores editar la entidad origen:
            public Boolean EditarEntidadOrigen()
            {
                // The setting value is fetched by its key each time; nothing is cached on the
                // instance, so a changed setting takes effect on the next call.
                String ValorParametro = clsFHL_Cat_GestionParametro.ObtieneParametro("ID_Editar_OS_Entidad_Origen");
                // Only the exact text 1 yields true. Values such as 01, a padded " 1", or a null
                // result all compare unequal and give false.
                return (ValorParametro == "1");
            }

              

                //Obtiene los detalles de la orden de salida.
                public DataSet ObtienePartidasDetalle()
                {
                    // Detail grid for one incidence. The product text sent as @Producto comes from
                    // Osa_ProductoDet, so set that first, even if only to an empty value.
                    Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaDetGrid_Mobil ";
                    ParamAdd("@ID_Incidencia");
                    ParamAdd("@Producto", Osa_ProductoDet);
                    return GeneraSet();
                }

                //Función que obtiene las ordenese de salida de los agentes de la consola.
                public DataSet ConsultaOrdenesSalidaCab()
                {
                    // Console header query. busquedaBus feeds @Referencia, Estatus feeds
                    // @EstatusSalida and ID_PersonaUsuario feeds @ID_Persona, because those names
                    // differ from the parameter names. ID_Roll is sent alongside to scope the
                    // result.
                    Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaCabConsulta_Mobil ";
                    ParamAdd("@Referencia", busquedaBus);
                    ParamAdd("@fechaInicio");
                    ParamAdd("@fechaTermino");
                    ParamAdd("@EstatusSalida", Estatus);
                    ParamAdd("@ID_Persona", ID_PersonaUsuario);
                    ParamAdd("@ID_Roll", ID_Roll);
                    return GeneraSet();
                }
            
                /// <summary>
                /// Función que calcula el tiempo de servicio estimado.
                /// </summary>
                /// <returns></returns>
                public DataSet TiempoEstimadoServicio()
                {
                    // The estimate comes back only in the returned DataSet. Nothing is copied into
                    // HorasServicio, MinutosServicio or the estimate properties by this method.
                    Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_Mobil_TiempoEstimadoServicio ";
                    ParamAdd("@ID_Incidencia");
                    ParamAdd("@ID_EntidadNegocioDireccion");
                    return GeneraSet();

                }

                /// <summary>
                /// Funcion que permite guardar la Orden de Salida.
                /// </summary>
                /// <returns></returns>
                public Boolean GuardaOrdenSalida()
                {
                    // bExito stays false unless the last result table reports Error 0. TotalTables
                    // is turned into the index of that last table further down.
                    Boolean bExito = false;
                    int TotalTables = 0;
                    
                    // One EXEC text is built from ParamAdd entries mixed with pieces appended
                    // straight onto Sentencia. Each hand-built piece starts with a comma so it
                    // continues the list after the preceding ParamAdd.
                    Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaCab_Mobil ";
                    ParamAdd("@ID_Incidencia");
                    ParamAdd("@ID_IncidenciaPadre");
                    ParamAdd("@ID_PersonaEntidad");
                    ParamAdd("@ID_PersonaUsuario");
                    ParamAdd("@ID_PersonaContactoCallCenter");
                    ParamAdd("@ID_EntidadNegocioClienteOrigen");
                    ParamAdd("@ID_EntidadNegocioClienteDestino");
                    ParamAdd("@ID_EntidadNegocioDireccionOrigen");
                    ParamAdd("@ID_EntidadNegocioDireccionDestino");
                    ParamAdd("@ID_EntidadNegocioDireccionConfirmado");
                    ParamAdd("@ID_Vehiculo");
                    ParamAdd("@ID_ZonaEntrega");
                    ParamAdd("@ID_ProcedimientoAlmacen");
                    ParamAdd("@ID_ProcedimientoDistribucion");
                    ParamAdd("@ID_UnidadMedida");
                    // Carrier id comes from ID_Transportista, whose name differs from the
                    // parameter's.
                    ParamAdd("@ID_Carrier", ID_Transportista);
                    ParamAdd("@ID_Estatus");
                    ParamAdd("@ID_Almacen");
                    ParamAdd("@ID_AlmacenLDD");
                    ParamAdd("@ID_TipoServicioDistribucion");
                    ParamAdd("@ID_TipoEnvio");
                    // Engineer and partner are both sent as a fixed -1, whatever the matching
                    // properties hold.
                    ParamAdd("@ID_Ingeniero", -1);
                    ParamAdd("@ID_EntidadNegocioClientePartner", -1);
                    ParamAdd("@Osa_Area");
                    // The contact area comes from Osa_AreaContacto, sent under the name
                    // @Osa_ContactoArea.
                    ParamAdd("@Osa_ContactoArea", Osa_AreaContacto);

                    ParamAdd("@ID_FormaPago");
                    ParamAdd("@ID_Prioridad");
                    ParamAdd("@Osa_Orden");

                    
                    // The shipping date uses yyyyMMdd with no time, while both commitment dates
                    // add HH:mm in 24-hour form, so 2:30 PM is written as 14:30. All three are
                    // quoted, so the procedure receives them as text.
                    Sentencia += ",@Osa_FechaEmbarque = '" + string.Format("{0:yyyyMMdd}", Osa_FechaEmbarque) + "',@Osa_FechaCompromisoInicio = '" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoInicio) + "',@Osa_FechaCompromisoTermino = '" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino) + "'";

                    ParamAdd("@Osa_FechaRecoleccion");
                    ParamAdd("@Osa_Guia", Osa_Guia);
                    // Quantity uses the fixed 0.000 format. Weight uses the default float text,
                    // and the two bools are written as True or False without quotes.
                    Sentencia += ",@Osa_Cantidad = " + Osa_Cantidad.ToString("0.000") + ",@Osa_Peso = " + Osa_Peso.ToString() + ",@Osa_RestriccionTracCam = " + Osa_RestriccionTracCam.ToString() + ",@Osa_MaterialPeligroso = " + Osa_MaterialPeligroso.ToString();
                    ParamAdd("@Osa_Observaciones", Osa_Observaciones);
                    Sentencia += ",@Osa_MayoristaMinorista = " + Osa_MayoristaMinorista.ToString() + ",@Osa_ImportaExporta = " + Osa_ImportaExporta.ToString() + ",@Osa_MontoImportaExporta = " + Osa_MontoImportaExporta.ToString();
                    ParamAdd("@Osa_Referencia", Osa_Referencia);
                    // Billed packages and kilometres use the default float text, and the billing
                    // flag is an integer, all unquoted.
                    Sentencia += ",@Osa_FacturarBultos = " + Osa_FacturarBultos.ToString() + ",@Osa_FacturarFH = " + Osa_FacturarFH.ToString() + ",@Osa_LDD_Kilometraje = " + Osa_LDD_Kilometraje.ToString();
                    ParamAdd("@Osa_LDD_Autorizacion", Osa_LDD_Autorizacion);
                    // The authorization date is always sent as NULL here, with no property
                    // supplying it.
                    Sentencia += ",@Osa_LDD_FechaAutoriza = NULL";
                    // Trim is called before the try block, so a null Osa_TarimaDoc throws out of
                    // the method instead of becoming Error 10.
                    ParamAdd("@Osa_TarimaDoc", Osa_TarimaDoc.Trim());
                
                    ParamAdd("@ID_TipoServicioDistribucionFtl");
                    ParamAdd("@Osa_TipoMaterialPeligroso", Osa_TipoMaterialPeligroso);

                    // The standard block is added only when OS_Estandar is true. Otherwise none of
                    // the delivery, collection, dimension or responsible-party parameters appear
                    // in the call.
                    if (OS_Estandar)
                    {
                        // Each delivery and collection flag is written as True or False. The
                        // certificate-of-analysis flag is not here; it is sent later with the
                        // dimensions.
                        Sentencia += ",@Osa_EquipoSeguridad = " + Osa_EquipoSeguridad.ToString() + ",@Osa_EntregaADetalle = " + Osa_EntregaADetalle.ToString() + ",@Osa_EntregaCajaCerrada = " + Osa_EntregaCajaCerrada.ToString() + ",@Osa_Entregar_FACTURAS = " + Osa_Entregar_FACTURAS.ToString() + ",@Osa_Entregar_OrdenesDeCompra = " + Osa_Entregar_OrdenesDeCompra.ToString() + ",@Osa_Entregar_Remision = " + Osa_Entregar_Remision.ToString() + ",@Osa_Entregar_HojDeSeguridad = " + Osa_Entregar_HojDeSeguridad.ToString() + ",@Osa_Entregar_Pedimentos = " + Osa_Entregar_Pedimentos.ToString() + ",@Osa_Entregar_PackingList = " + Osa_Entregar_PackingList.ToString() + ",@Osa_Entregar_Otros = " + Osa_Entregar_Otros.ToString() + ",@Osa_Recolectar_IMR = " + Osa_Recolectar_IMR.ToString() + ",@Osa_Recolectar_Folios = " + Osa_Recolectar_Folios.ToString() + ",@Osa_Recolectar_GR = " + Osa_Recolectar_GR.ToString() + ",@Osa_Recolectar_FacturaConFirma = " + Osa_Recolectar_FacturaConFirma.ToString() + ",@Osa_Recolectar_FacturaConSello = " + Osa_Recolectar_FacturaConSello.ToString() + ",@Osa_Recolectar_TalonDeEmbarque = " + Osa_Recolectar_TalonDeEmbarque.ToString() + ",@Osa_Recolectar_GuiaDeEmbarque = " + Osa_Recolectar_GuiaDeEmbarque.ToString() + ",@Osa_Recolectar_NotaDentrega = "
                    + Osa_Recolectar_NotaDentrega.ToString() + ",@Osa_Recolectar_Pedimentos = " + Osa_Recolectar_Pedimentos.ToString();
                        ParamAdd("@Osa_InstruccionesEspecialesEntrega", Osa_InstruccionesEspecialesEntrega);
                        ParamAdd("@Osa_Control", Osa_Control);
                        ParamAdd("@Osa_SalesOrder", Osa_SalesOrder);
                        ParamAdd("@Osa_Pedido", Osa_Pedido);
                        ParamAdd("@Osa_Pedimento", Osa_Pedimento);
                        // Dimensions use the default numeric text. FechaCreacion3B11 and Premium
                        // are always sent as NULL.
                        Sentencia += ",@Osa_Volumen = " + Osa_Volumen.ToString() + ",@osa_Piezas = " + Osa_Piezas.ToString() + ",@Osa_Bultos = " + Osa_Bultos.ToString() + ",@Osa_Tarimas = " + Osa_Tarimas.ToString() + ",@Osa_Longitud = " + Osa_Longitud.ToString() + ",@Osa_Ancho = " + Osa_Ancho.ToString() + ",@Osa_Alto = " + Osa_Alto.ToString() + ",@Osa_Entregar_CertificadoAnalisis = " + Osa_Entregar_CertificadoAnalisis.ToString() + ",@FechaCreacion3B11 = NULL,@Premium = NULL";
                        // Trimmed here, so Osa_ContactoEntrega must be non-null whenever
                        // OS_Estandar is true; a null throws before the try block.
                        ParamAdd("@ImpSal_Contacto", Osa_ContactoEntrega.Trim());
                        Sentencia += ",@ID_VehiculoFamilia = " + ID_VehiculoFamilia.ToString();
                        ParamAdd("@ID_ValorGrupo"); 
                        // ID_Zona and ID_Cedis are wrapped in quotes, so zone 7 goes out as '7',
                        // while the other ids and the strapping flag go unquoted.
                        Sentencia += ",@ID_EntidadNegocioResponsable = " + ID_EntidadNegocioResponsable.ToString() + ",@ID_EstadoOrigen = " + ID_EstadoOrigen.ToString() + ",@ID_EstadoDestino = " + ID_EstadoDestino.ToString() + ",@ID_TipoServicioFacturacion = " + ID_TipoServicioFacturacion.ToString() + ",@ID_Zona = '" + ID_Zona.ToString() + "',@ID_Cedis = '" + ID_Cedis.ToString() + "',@osa_Flejado=" + osa_flejado.ToString() + ",@ID_EntidadNegocioFacturar = " + ID_EntidadNegocioFacturar.ToString();
                
                    }

                    // A comma plus the validarParametro text for ID_IncidenciaOrdenEmbarque is
                    // appended. The whole statement then passes through RemoverUltimaComa before
                    // the FH_BOSTON check adds anything.
                    Sentencia = RemoverUltimaComa(Sentencia + ","
                        + validarParametro("@ID_IncidenciaOrdenEmbarque", ID_IncidenciaOrdenEmbarque, true));  
                    
                    // Needs an active HTTP request whose session holds sBase. This runs before the
                    // try block, so a missing value throws out of the method. ToUpper makes
                    // fh_boston match as well.
                    if (System.Web.HttpContext.Current.Session["sBase"].ToString().ToUpper() == "FH_BOSTON")
                    {
                        // Values of zero or below are sent as NULL, so 0 becomes NULL while 15 is
                        // sent as 15.
                        Sentencia += ",@ID_EntidadNegocioRelacionada = " + (ID_EntidadNegocioRelacionada <= 0 ? "NULL" : ID_EntidadNegocioRelacionada.ToString());
                    }

                    try
                    {
                        // Running the call sits inside the try, so a database error also ends in
                        // the catch below with Error 10.
                        DataSet Result = GeneraSet();

                        // The status row lives in the last table. With three tables TotalTables
                        // goes from 3 to 2. An empty result makes the index -1, the lookup throws,
                        // and the catch sets Error 10.
                        TotalTables = Result.Tables.Count;
                        TotalTables--;

                        // Error is captured here so the final check below also works for existing
                        // orders, which skip the new-order block.
                        Error = Result.Tables[TotalTables].Rows[0]["Error"].ToString().Trim();
                        if (Result.Tables[TotalTables].Rows[0]["Error"].ToString().Trim() != "0")
                        {
                            // A nonzero Error also loads ErrorDes and sets EstatusBitacora to 1.
                            // EstatusBitacora is assigned again from the same row after the
                            // new-order block.
                            Error = Result.Tables[TotalTables].Rows[0]["Error"].ToString().Trim();
                            ErrorDesc = Result.Tables[TotalTables].Rows[0]["ErrorDes"].ToString().Trim();
                            bExito = false;
                            EstatusBitacora = "1";
                        }

                        // The incidence id, the commitment dates and the billing values are read
                        // back only for a new order (ID_OrdenSalida is 0). For an existing order,
                        // the success result depends on the Error value read above.
                        if (ID_OrdenSalida == 0)
                        {
                            // For new orders the error fields are reloaded and the generated
                            // incidence id is taken from id_incidencia. Reading that column throws
                            // to the outer catch if the result lacks it.
                            Error = Result.Tables[TotalTables].Rows[0]["Error"].ToString().Trim();
                            ErrorDesc = Result.Tables[TotalTables].Rows[0]["ErrorDes"].ToString().Trim();
                            ID_Incidencia = Result.Tables[TotalTables].Rows[0]["id_incidencia"].ToString().Trim();
                            // A commitment date is replaced only when its column is non-null and
                            // non-blank; otherwise the value sent remains. DateTime.Parse uses the
                            // current culture, and text it cannot read throws to the outer catch.
                            if (Result.Tables[TotalTables].Rows[0]["Osa_FechaCompromisoInicio"] != System.DBNull.Value && Result.Tables[TotalTables].Rows[0]["Osa_FechaCompromisoInicio"].ToString().Trim().Length > 0)
                            {
                                Osa_FechaCompromisoInicio = DateTime.Parse(Result.Tables[TotalTables].Rows[0]["Osa_FechaCompromisoInicio"].ToString());
                            }
                            if (Result.Tables[TotalTables].Rows[0]["Osa_FechaCompromisoTermino"] != System.DBNull.Value && Result.Tables[TotalTables].Rows[0]["Osa_FechaCompromisoTermino"].ToString().Trim().Length > 0)
                            {
                                Osa_FechaCompromisoTermino = DateTime.Parse(Result.Tables[TotalTables].Rows[0]["Osa_FechaCompromisoTermino"].ToString());
                            }

                            // Absent billing columns or a non-numeric amount fall back to 0 and an
                            // empty string, so they never fail the save.
                            try
                            {
                                MontoFacturarDist = Convert.ToDouble(Result.Tables[TotalTables].Rows[0]["MontoFacturarDist"].ToString());
                                AplicaValidacionFacturacionDist = Result.Tables[TotalTables].Rows[0]["AplicaValidacionFacturacionDist"].ToString();
                            }
                            catch
                            {
                                MontoFacturarDist = 0;
                                AplicaValidacionFacturacionDist = "";
                            }

                        }

                        // Success depends only on Error equal to the text 0. A value such as 00
                        // counts as failure.
                        if (Error == "0")
                        {
                            bExito = true;
                        }

                        // DataTable column lookup ignores case by default, so error reads the same
                        // Error column. EstatusBitacora therefore ends as the untrimmed Error
                        // value.
                        EstatusBitacora = Result.Tables[TotalTables].Rows[0]["error"].ToString();

                    }
                    catch (Exception ex)
                    {
                        // Any exception while running the call or reading its result gives false,
                        // EstatusBitacora 1, Error 10, and the full exception text with stack
                        // trace in ErrorDesc.
                        bExito = false;
                        EstatusBitacora = "1";
                        Error = "10";
                        ErrorDesc = ex.ToString().Trim();
                    }

                    return bExito;
                }

                /// <summary>
                /// Función que permite guardar los detalles de la orden de salida.
                /// </summary>
                /// <returns></returns>
                public DataSet GuardaOrdenSalidaDetalle()
                {
                    // Saves one detail line for the incidence. Its quantities come from
                    // Osd_Cantidad and Oda_Cantidad, plus lot and serial text.
                    Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaDet_Mobil ";
                    ParamAdd("@ID_OrdenSalidaDetalle");
                    ParamAdd("@ID_Incidencia");
                    ParamAdd("@ID_PersonaUsuario");
                    ParamAdd("@ID_Producto");
                    ParamAdd("@Osd_Cantidad");
                    ParamAdd("@ID_OrdenEntradaDetalle");
                    // The decimal Oda_Cantidad is narrowed to float, so a value like 0.1 is sent
                    // as the nearest float rather than the exact decimal.
                    ParamAdd("@Osd_CantidadApartado", (float)Oda_Cantidad);
                    ParamAdd("@Osd_Lote");
                    ParamAdd("@Osd_Serie");

                    // The success flag from ExecConResultadoStd is not returned. Callers get the
                    // inherited Resultado DataSet and read the outcome from it.
                    ExecConResultadoStd();
                    return Resultado;
                }

                /// <summary>
                /// Generates the order within one transaction and, for some distribution
                /// procedures, confirms it through the web-service interface before committing.
                /// </summary>
                public bool enviarOrdenSalidaATablasProduccion()//solo Boston y Sur
                {
                    bool bExito = false;
                    // The transaction starts before generation, and transaccionIniciada is set on
                    // the base class so its helpers know one is open. The branches below end in
                    // Commit or Rollback depending on generation and the reply.
                    BeginTransaction();
                    transaccionIniciada = true;
                    Sentencia = "EXEC sp_MELVIFEN_GeneraOrdenSalidaMobil ";
                    ParamAdd("@ID_Incidencia");
                    ParamAdd("@ID_PersonaUsuario");

                    // If generation fails, the transaction is rolled back and nothing is sent.
                    if (ExecConResultadoStd())
                    {
                        // Takes the procedure id from the first row of the last result table.
                        // int.Parse throws for blank or non-numeric text, and no catch surrounds
                        // this line.
                        ID_ProcedimientoDistribucion = int.Parse(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ID_ProcedimientoDistribucion"].ToString());
                        // Only procedure ids 134, 136, 221 and 222 go through the web-service
                        // exchange; any other id commits straight away.
                        if (ID_ProcedimientoDistribucion == 134 || ID_ProcedimientoDistribucion == 136 || ID_ProcedimientoDistribucion == 222 || ID_ProcedimientoDistribucion == 221)//comprometidos con boston o PDA Sur
                        {
                            DataSet Resultado1 = new DataSet();
                            // The interface object is pointed at FH_BOSTON regardless of this
                            // instance's BaseDeDatos, and it gets the current incidence id.
                            clsMELVIFEN_WS_Interfaz Boston = new clsMELVIFEN_WS_Interfaz();
                            Boston.BaseDeDatos = "FH_BOSTON";
                            Boston.ID_Incidencia = ID_Incidencia;
                            // Sentencia is reused for the message query, replacing the generation
                            // call text. The XML and the transaction code are read from the first
                            // row of the first table.
                            Sentencia = "exec sp_MELVIFEN_ObtieneMensajeAEnviar ";
                            ParamAdd("@id_incidencia", ID_Incidencia);
                            ParamAdd("@Id_PersonaUsuario", ID_PersonaUsuario);
                            Resultado1 = GeneraSet();
                            if (Resultado1.Tables.Count > 0)
                            {
                                Boston.stringXML = Resultado1.Tables[0].Rows[0]["XML"].ToString();
                                // Only the trimmed text Wst_44 selects the MELVIFEN_Wst_44 method.
                                // Other codes leave MetodoWebService as the interface object
                                // already had it.
                                if (Resultado1.Tables[0].Rows[0]["Transaccion"].ToString().Trim() == "Wst_44")
                                {
                                    Boston.MetodoWebService = clsMELVIFEN_WS_Interfaz.Metodos.MELVIFEN_Wst_44;
                                }
                                // A send failure, a response that cannot be processed, or a status
                                // other than 340 each roll back. Only status 340 leads to Commit.
                                if (Boston.Envia())
                                {
                                    if (Boston.ProcesaRespuesta())
                                    {
                                        if (Boston.ID_Estatus == 340)
                                        {
                                            // If the reference update throws, the exception is
                                            // caught and the order is still committed and reported
                                            // as successful.
                                            try
                                            {
                                                Sentencia = "Exec sp_MELVIFEN_ActualizaReferencia_Wst44 ";
                                                ParamAdd("@id_incidencia", ID_Incidencia);
                                                ParamAdd("@referencia", Boston.Referencia);
                                                ParamAdd("@XML", Boston.Respuesta);
                                                Resultado1 = GeneraSet();
                                            }
                                            catch
                                            {

                                            }
                                            Commit();
                                            bExito = true;
                                        }
                                        else
                                        {
                                            // Rejected status rolls back and builds
                                            // MensajeDeResultado from the interface error text.
                                            Rollback();
                                            MensajeDeResultado = "No fue posible enviar la orden debido a un error en el Web Service de Boston. " + Boston.ErrorInterFaz;
                                            bExito = false;

                                        }
                                    }
                                    else
                                    {
                                        // A response that cannot be processed rolls back without
                                        // setting MensajeDeResultado or ErrorDesc.
                                        Rollback();
                                        bExito = false;
                                    }
                                }
                                else
                                {
                                    // A null ErrorInterFaz is replaced by an empty string on the
                                    // interface object itself. The message is then copied to
                                    // ErrorDesc as well as MensajeDeResultado.
                                    if (Boston.ErrorInterFaz == null) { Boston.ErrorInterFaz = ""; }
                                    MensajeDeResultado = "No fue posible enviar la orden debido a un error en el Web Service de Boston. " + Boston.ErrorInterFaz;
                                    ErrorDesc = MensajeDeResultado;
                                    Rollback();
                                    bExito = false;
                                }
                            }
                        }
                        else
                        {
                            // Procedures outside the four ids need no external confirmation and
                            // commit at once.
                            Commit();
                            bExito = true;
                        }
                    }
                    else
                    {
                        // Failed generation leaves MensajeDeResultado and ErrorDesc as this method
                        // found them.
                        Rollback();
                        bExito = false;
                    }
                    return bExito;
                }

                /// <summary>
                /// Función que consulta los detalles agrupados de la orden de salida.
                /// </summary>
                /// <returns></returns>
                public DataSet Detalle_Consulta_Agrupado()
                {
                    // Grouped detail lines for an incidence, returned as the procedure produced
                    // them.
                    Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_Agrupado ";
                    ParamAdd("@ID_Incidencia");                    
                    return GeneraSet();
                }


                /// <summary>
                /// Función que consulta el detalle del kit en la orden de salida.
                /// </summary>
                /// <returns></returns>
                public DataSet Detalle_Consulta_DetalleKit()
                {
                    // ID_ProductoKit chooses which kit's components are listed within the
                    // incidence.
                    Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_DetalleKit ";
                    ParamAdd("@ID_Incidencia");
                    ParamAdd("@ID_ProductoKit");
                    return GeneraSet();
                }

                public Boolean ValidaDisponible()
                {
                    // Returns the ExecConResultadoStd flag, so false may mean the check failed or
                    // the call itself failed. Any returned rows stay in the inherited Resultado.
                    Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_Mobil_ValidaDisponible ";
                    ParamAdd("@ID_Incidencia");
                    return ExecConResultadoStd();
                }

            public DataSet MaletaPendieteRecoleccion_DataList()
            {
                // Scoped only by the user in ID_PersonaUsuario; no incidence is passed.
                Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_MaletaPendieteRecoleccion_DataList ";
                ParamAdd("@ID_PersonaUsuario");
                return GeneraSet();
            }

            public DataSet DatosEntrega_Consulta()
            {
                // Delivery data needs both the user and the incidence.
                Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_DatosEntrega_Consulta ";
                ParamAdd("@ID_PersonaUsuario");
                ParamAdd("@ID_Incidencia");
                return GeneraSet();
            }

            public DataSet DatosBusquedaProductoMaleta()
            {
                // Unlike ObtienePartidasDetalle, the product text comes from Osa_Producto, and the
                // incidence id is passed explicitly.
                Sentencia = "EXEC sp_MELVIFEN_BuscaProductoMaletaMobil ";
                ParamAdd("@ID_Incidencia", ID_Incidencia);
                ParamAdd("@Producto", Osa_Producto);
                return GeneraSet();
            }

            public DataSet ReporteCaducidades()
            {
                // Takes no parameters, so no state on the instance changes the report.
                Sentencia = "EXEC sp_MELVIFEN_Rpt_CaducidadProductos";
                return GeneraSet();
            }
            #endregion
            #region Propiedades
                /// <summary>
                /// Fed to validarParametro at the end of the header save, after the standard block
                /// and before the FH_BOSTON-only parameter.
                /// </summary>
                public string ID_IncidenciaOrdenEmbarque
                {
                    get { return _ID_IncidenciaOrdenEmbarque; }
                    set { _ID_IncidenciaOrdenEmbarque = value; }
                }
                /// <summary>
                /// Read only when sBase is FH_BOSTON. Keep it at 0 or below to send NULL.
                /// </summary>
                public int ID_EntidadNegocioRelacionada
                {
                    get { return _ID_EntidadNegocioRelacionada; }
                    set { _ID_EntidadNegocioRelacionada = value; }
                }
                public String Osa_Area
                {
                    get { return _Osa_Area; }
                    set { _Osa_Area = value; }
                }
                public String Osa_AreaContacto
                {
                    get { return _Osa_AreaContacto; }
                    set { _Osa_AreaContacto = value; }
                }
                public String Osa_TiempoEstimadoServicio
                {
                    get { return _Osa_TiempoEstimadoServicio; }
                    set { _Osa_TiempoEstimadoServicio = value; }
                }
                public int ID_EntidadNegocio
                {
                    get { return _ID_EntidadNegocio; }
                    set { _ID_EntidadNegocio = value; }
                }
                public int ID_EntidadNegocioDireccion
                {
                    get { return _ID_EntidadNegocioDireccion; }
                    set { _ID_EntidadNegocioDireccion = value; }
                }
                public int HorasServicio
                {
                    get { return _HorasServicio; }
                    set { _HorasServicio = value; }
                }
                public int MinutosServicio
                {
                    get { return _MinutosServicio; }
                    set { _MinutosServicio = value; }
                }
                public int HorasServicioFH_Sur
                {
                    get { return _HorasServicioFH_Sur; }
                    set { _HorasServicioFH_Sur = value; }
                }
                public int MinutosServicioFH_Sur
                {
                    get { return _MinutosServicioFH_Sur; }
                    set { _MinutosServicioFH_Sur = value; }
                }
                public string Osa_TiempoEstimadoServicioFH_Sur
                {
                    get { return _Osa_TiempoEstimadoServicioFH_Sur; }
                    set { _Osa_TiempoEstimadoServicioFH_Sur = value; }
                }
                public string Busqueda
                {
                    get { return _Busqueda; }
                    set { _Busqueda = value; }
                }
                public DateTime fechaInicio
                {
                    get { return _fechaInicio; }
                    set { _fechaInicio = value; }
                }
                public DateTime fechaTermino
                {
                    get { return _fechaTermino; }
                    set { _fechaTermino = value; }
                }
                public string Estatus
                {
                    get { return _Estatus; }
                    set { _Estatus = value; }
                }
                /// <summary>
                /// Defaults to false, so a new instance sends the short header form unless the
                /// caller turns it on.
                /// </summary>
                public bool OS_Estandar
                {
                    get { return _OS_Estandar; }
                    set { _OS_Estandar = value; }
                }
                public String busquedaBus
                {
                    set { _busquedaBus = value; }
                    get { return _busquedaBus; }
                }
                public String EstatusBus
                {
                    set { _EstatusBus = value; }
                    get { return _EstatusBus; }
                }
                /// <summary>
                /// Defaults to 0, so GuardaOrdenSalida treats a fresh instance as a new order
                /// unless an existing id is set.
                /// </summary>
                public long ID_OrdenSalida
                {
                    set { _ID_OrdenSalida = value; }
                    get { return _ID_OrdenSalida; }
                }
                /// <summary>
                /// Replaced after a new-order save. enviarOrdenSalidaATablasProduccion passes it to
                /// the message query, the reference update and the interface object.
                /// </summary>
                public String ID_Incidencia
                {
                    set { _ID_Incidencia = value; }
                    get { return _ID_Incidencia; }
                }
                public int ID_PersonaUsuario
                {
                    set { _ID_PersonaUsuario = value; }
                    get { return _ID_PersonaUsuario; }
                }
                /// <summary>
                /// Sent quoted in the standard block, unlike most ids.
                /// </summary>
                public int ID_Zona
                {
                    set { _ID_Zona = value; }
                    get { return _ID_Zona; }
                }
                public int ID_PersonaContactoCallCenter
                {
                    set { _ID_PersonaContactoCallCenter = value; }
                    get { return _ID_PersonaContactoCallCenter; }
                }
                public int ID_EntidadNegocioClienteOrigen
                {
                    set { _ID_EntidadNegocioClienteOrigen = value; }
                    get { return _ID_EntidadNegocioClienteOrigen; }
                }
                public int ID_EntidadNegocioClienteDestino
                {
                    set { _ID_EntidadNegocioClienteDestino = value; }
                    get { return _ID_EntidadNegocioClienteDestino; }
                }
                public int ID_EntidadNegocioDireccionOrigen
                {
                    set { _ID_EntidadNegocioDireccionOrigen = value; }
                    get { return _ID_EntidadNegocioDireccionOrigen; }
                }
                public int ID_EntidadNegocioDireccionDestino
                {
                    set { _ID_EntidadNegocioDireccionDestino = value; }
                    get { return _ID_EntidadNegocioDireccionDestino; }
                }
                public int ID_EntidadNegocioDireccionConfirmado
                {
                    set { _ID_EntidadNegocioDireccionConfirmado = value; }
                    get { return _ID_EntidadNegocioDireccionConfirmado; }
                }
                public int ID_Vehiculo
                {
                    set { _ID_Vehiculo = value; }
                    get { return _ID_Vehiculo; }
                }
                public int ID_EstadoOrigen
                {
                    set { _ID_EstadoOrigen = value; }
                    get { return _ID_EstadoOrigen; }
                }
                public int ID_EstadoDestino
                {
                    set { _ID_EstadoDestino = value; }
                    get { return _ID_EstadoDestino; }
                }
                public int ID_TipoServicioFacturacion
                {
                    set { _ID_TipoServicioFacturacion = value; }
                    get { return _ID_TipoServicioFacturacion; }
                }
                public String ID_ValorGrupo
                {
                    set { _ID_ValorGrupo = value; }
                    get { return _ID_ValorGrupo; }
                }
                public int ID_ZonaEntrega
                {
                    set { _ID_ZonaEntrega = value; }
                    get { return _ID_ZonaEntrega; }
                }
                public int ID_ProcedimientoAlmacen
                {
                    set { _ID_ProcedimientoAlmacen = value; }
                    get { return _ID_ProcedimientoAlmacen; }
                }
                /// <summary>
                /// Set from the generation result by enviarOrdenSalidaATablasProduccion.
                /// </summary>
                public int ID_ProcedimientoDistribucion
                {
                    set { _ID_ProcedimientoDistribucion = value; }
                    get { return _ID_ProcedimientoDistribucion; }
                }
                public int ID_UnidadMedida
                {
                    set { _ID_UnidadMedida = value; }
                    get { return _ID_UnidadMedida; }
                }
                public int ID_Transportista
                {
                    set { _ID_Transportista = value; }
                    get { return _ID_Transportista; }
                }
                public int ID_Almacen
                {
                    set { _ID_Almacen = value; }
                    get { return _ID_Almacen; }
                }
                public int ID_AlmacenLDD
                {
                    set { _ID_AlmacenLDD = value; }
                    get { return _ID_AlmacenLDD; }
                }
                public int ID_TipoServicioDistribucion
                {
                    set { _ID_TipoServicioDistribucion = value; }
                    get { return _ID_TipoServicioDistribucion; }
                }
                public int ID_TipoServicioDistribucionFtl
                {
                    set { _ID_TipoServicioDistribucionFtl = value; }
                    get { return _ID_TipoServicioDistribucionFtl; }
                }
                public int ID_TipoEnvio
                {
                    set { _ID_TipoEnvio = value; }
                    get { return _ID_TipoEnvio; }
                }
                public int ID_TipoEnvioHot
                {
                    set { _ID_TipoEnvioHot = value; }
                    get { return _ID_TipoEnvioHot; }
                }
                /// <summary>
                /// GuardaOrdenSalida sends -1 for this parameter instead.
                /// </summary>
                public int ID_EntidadNegocioClientePartner
                {
                    set { _ID_EntidadNegocioClientePartner = value; }
                    get { return _ID_EntidadNegocioClientePartner; }
                }
                public String Osa_Orden
                {
                    set { _Osa_Orden = value; }
                    get { return _Osa_Orden; }
                }
                /// <summary>
                /// Only the date part reaches the procedure.
                /// </summary>
                public DateTime Osa_FechaEmbarque
                {
                    set { _Osa_FechaEmbarque = value; }
                    get { return _Osa_FechaEmbarque; }
                }
                /// <summary>
                /// May be replaced after a new-order save when the procedure returns a non-blank
                /// date.
                /// </summary>
                public DateTime Osa_FechaCompromisoInicio
                {
                    set { _Osa_FechaCompromisoInicio = value; }
                    get { return _Osa_FechaCompromisoInicio; }
                }
                public DateTime Osa_FechaCompromisoTermino
                {
                    set { _Osa_FechaCompromisoTermino = value; }
                    get { return _Osa_FechaCompromisoTermino; }
                }
                public DateTime Osa_FechaRecoleccion
                {
                    set { _Osa_FechaRecoleccion = value; }
                    get { return _Osa_FechaRecoleccion; }
                }
                public String Osa_Guia
                {
                    set { _Osa_Guia = value; }
                    get { return _Osa_Guia; }
                }
                /// <summary>
                /// Formatted with three decimals when sent.
                /// </summary>
                public float Osa_Cantidad
                {
                    set { _Osa_Cantidad = value; }
                    get { return _Osa_Cantidad; }
                }
                public float Osa_Peso
                {
                    set { _Osa_Peso = value; }
                    get { return _Osa_Peso; }
                }
                public bool Osa_RestriccionTracCam
                {
                    set { _Osa_RestriccionTracCam = value; }
                    get { return _Osa_RestriccionTracCam; }
                }
                public bool Osa_MaterialPeligroso
                {
                    set { _Osa_MaterialPeligroso = value; }
                    get { return _Osa_MaterialPeligroso; }
                }
                public String Osa_Observaciones
                {
                    set { _Osa_Observaciones = value; }
                    get { return _Osa_Observaciones; }
                }
                public bool Osa_MayoristaMinorista
                {
                    set { _Osa_MayoristaMinorista = value; }
                    get { return _Osa_MayoristaMinorista; }
                }
                public bool Osa_ImportaExporta
                {
                    set { _Osa_ImportaExporta = value; }
                    get { return _Osa_ImportaExporta; }
                }
                public float Osa_MontoImportaExporta
                {
                    set { _Osa_MontoImportaExporta = value; }
                    get { return _Osa_MontoImportaExporta; }
                }
                public String Osa_Referencia
                {
                    set { _Osa_Referencia = value; }
                    get { return _Osa_Referencia; }
                }
                public float Osa_FacturarBultos
                {
                    set { _Osa_FacturarBultos = value; }
                    get { return _Osa_FacturarBultos; }
                }
                public int Osa_FacturarFH
                {
                    set { _Osa_FacturarFH = value; }
                    get { return _Osa_FacturarFH; }
                }
                public float Osa_LDD_Kilometraje
                {
                    set { _Osa_LDD_Kilometraje = value; }
                    get { return _Osa_LDD_Kilometraje; }
                }
                public String Osa_LDD_Autorizacion
                {
                    set { _Osa_LDD_Autorizacion = value; }
                    get { return _Osa_LDD_Autorizacion; }
                }
                public int ID_Prioridad
                {
                    set { _ID_Prioridad = value; }
                    get { return _ID_Prioridad; }
                }
                public int ID_FormaPago
                {
                    set { _ID_FormaPago = value; }
                    get { return _ID_FormaPago; }
                }
                /// <summary>
                /// Must be non-null before GuardaOrdenSalida, which trims it.
                /// </summary>
                public string Osa_TarimaDoc
                {
                    set { _Osa_TarimaDoc = value; }
                    get { return _Osa_TarimaDoc; }
                }
                /// <summary>
                /// Product filter for ObtienePartidasDetalle.
                /// </summary>
                public string Osa_ProductoDet
                {
                    set { _Osa_ProductoDet = value; }
                    get { return _Osa_ProductoDet; }
                }
                public int ID_VehiculoFamilia
                {
                    set { _ID_VehiculoFamilia = value; }
                    get { return _ID_VehiculoFamilia; }
                }
                public int ID_EntidadNegocioResponsable
                {
                    set { _ID_EntidadNegocioResponsable = value; }
                    get { return _ID_EntidadNegocioResponsable; }
                }                
                    /// <summary>
                    /// Sent quoted in the standard block.
                    /// </summary>
                    public int ID_Cedis
                {
                    set { _ID_Cedis = value; }
                    get { return _ID_Cedis; }
                }
                    /// <summary>
                    /// Sent only in the standard block, as True or False.
                    /// </summary>
                    public bool osa_flejado
                    {
                        set { _osa_flejado= value; }
                        get { return _osa_flejado; }
                    }
                    public int ID_EntidadNegocioFacturar
                {
                    set { _ID_EntidadNegocioFacturar = value; }
                    get { return _ID_EntidadNegocioFacturar; }
                }
                public string Osa_TipoMaterialPeligroso
                {
                    set { _Osa_TipoMaterialPeligroso = value; }
                    get { return _Osa_TipoMaterialPeligroso; }
                }
                public bool Osa_EquipoSeguridad
                {
                    set { _Osa_EquipoSeguridad = value; }
                    get { return _Osa_EquipoSeguridad; }
                }
                public bool Osa_EntregaADetalle
                {
                    set { _Osa_EntregaADetalle = value; }
                    get { return _Osa_EntregaADetalle; }
                }
                public bool Osa_EntregaCajaCerrada
                {
                    set { _Osa_EntregaCajaCerrada = value; }
                    get { return _Osa_EntregaCajaCerrada; }
                }
                public bool Osa_Entregar_FACTURAS
                {
                    set { _Osa_Entregar_FACTURAS = value; }
                    get { return _Osa_Entregar_FACTURAS; }
                }
                public bool Osa_Entregar_OrdenesDeCompra
                {
                    set { _Osa_Entregar_OrdenesDeCompra = value; }
                    get { return _Osa_Entregar_OrdenesDeCompra; }
                }
                public bool Osa_Entregar_Remision
                {
                    set { _Osa_Entregar_Remision = value; }
                    get { return _Osa_Entregar_Remision; }
                }
                public bool Osa_Entregar_HojDeSeguridad
                {
                    set { _Osa_Entregar_HojDeSeguridad = value; }
                    get { return _Osa_Entregar_HojDeSeguridad; }
                }
                public bool Osa_Entregar_Pedimentos
                {
                    set { _Osa_Entregar_Pedimentos = value; }
                    get { return _Osa_Entregar_Pedimentos; }
                }
                public bool Osa_Entregar_PackingList
                {
                    set { _Osa_Entregar_PackingList = value; }
                    get { return _Osa_Entregar_PackingList; }
                }
                public bool Osa_Entregar_Otros
                {
                    set { _Osa_Entregar_Otros = value; }
                    get { return _Osa_Entregar_Otros; }
                }
                /// <summary>
                /// Sent with the dimensions rather than with the other delivery flags.
                /// </summary>
                public bool Osa_Entregar_CertificadoAnalisis
                {
                    set { _Osa_Entregar_CertificadoAnalisis = value; }
                    get { return _Osa_Entregar_CertificadoAnalisis; }
                }
                public bool Osa_Recolectar_IMR
                {
                    set { _Osa_Recolectar_IMR = value; }
                    get { return _Osa_Recolectar_IMR; }
                }
                public bool Osa_Recolectar_Folios
                {
                    set { _Osa_Recolectar_Folios = value; }
                    get { return _Osa_Recolectar_Folios; }
                }
                public bool Osa_Recolectar_GR
                {
                    set { _Osa_Recolectar_GR = value; }
                    get { return _Osa_Recolectar_GR; }
                }
                public bool Osa_Recolectar_FacturaConFirma
                {
                    set { _Osa_Recolectar_FacturaConFirma = value; }
                    get { return _Osa_Recolectar_FacturaConFirma; }
                }
                public bool Osa_Recolectar_FacturaConSello
                {
                    set { _Osa_Recolectar_FacturaConSello = value; }
                    get { return _Osa_Recolectar_FacturaConSello; }
                }
                public bool Osa_Recolectar_TalonDeEmbarque
                {
                    set { _Osa_Recolectar_TalonDeEmbarque = value; }
                    get { return _Osa_Recolectar_TalonDeEmbarque; }
                }
                public bool Osa_Recolectar_GuiaDeEmbarque
                {
                    set { _Osa_Recolectar_GuiaDeEmbarque = value; }
                    get { return _Osa_Recolectar_GuiaDeEmbarque; }
                }
                public bool Osa_Recolectar_NotaDentrega
                {
                    set { _Osa_Recolectar_NotaDentrega = value; }
                    get { return _Osa_Recolectar_NotaDentrega; }
                }
                public bool Osa_Recolectar_Pedimentos
                {
                    set { _Osa_Recolectar_Pedimentos = value; }
                    get { return _Osa_Recolectar_Pedimentos; }
                }
                public string Osa_InstruccionesEspecialesEntrega
                {
                    set { _Osa_InstruccionesEspecialesEntrega = value; }
                    get { return _Osa_InstruccionesEspecialesEntrega; }
                }
                public string Osa_Control
                {
                    set { _Osa_Control = value; }
                    get { return _Osa_Control; }
                }
                public string Osa_SalesOrder
                {
                    set { _Osa_SalesOrder = value; }
                    get { return _Osa_SalesOrder; }
                }
                public string Osa_Pedido
                {
                    set { _Osa_Pedido = value; }
                    get { return _Osa_Pedido; }
                }
                public string Osa_Pedimento
                {
                    set { _Osa_Pedimento = value; }
                    get { return _Osa_Pedimento; }
                }
                public float Osa_Volumen
                {
                    set { _Osa_Volumen = value; }
                    get { return _Osa_Volumen; }
                }
                public int Osa_Piezas
                {
                    set { _Osa_Piezas = value; }
                    get { return _Osa_Piezas; }
                }
                public int Osa_Bultos
                {
                    set { _Osa_Bultos = value; }
                    get { return _Osa_Bultos; }
                }
                public int Osa_Tarimas
                {
                    set { _Osa_Tarimas = value; }
                    get { return _Osa_Tarimas; }
                }
                public float Osa_Longitud
                {
                    set { _Osa_Longitud = value; }
                    get { return _Osa_Longitud; }
                }
                public float Osa_Ancho
                {
                    set { _Osa_Ancho = value; }
                    get { return _Osa_Ancho; }
                }
                public float Osa_Alto
                {
                    set { _Osa_Alto = value; }
                    get { return _Osa_Alto; }
                }

                public long ID_OrdenSalidaDetalle
                {
                    set { _ID_OrdenSalidaDetalle = value; }
                    get { return _ID_OrdenSalidaDetalle; }
                }
                public long ID_Producto
                {
                    set { _ID_Producto = value; }
                    get { return _ID_Producto; }
                }
                /// <summary>
                /// Selects the kit in Detalle_Consulta_DetalleKit.
                /// </summary>
                public long ID_ProductoKit
                {
                    set { _ID_ProductoKit = value; }
                    get { return _ID_ProductoKit; }
                }
                public decimal Osd_Cantidad
                {
                    set { _Osd_Cantidad = value; }
                    get { return _Osd_Cantidad; }
                }
                /// <summary>
                /// Narrowed to float when sent with a detail line.
                /// </summary>
                public decimal Oda_Cantidad
                {
                    set { _Oda_Cantidad = value; }
                    get { return _Oda_Cantidad; }
                }
                public String Osd_Lote
                {
                    set { _Osd_Lote = value; }
                    get { return _Osd_Lote; }
                }
                public String Osd_Serie
                {
                    set { _Osd_Serie = value; }
                    get { return _Osd_Serie; }
                }
                /// <summary>
                /// Sent together with ID_PersonaUsuario in the console query.
                /// </summary>
                public int ID_Roll
                {
                    set { _ID_Roll = value; }
                    get { return _ID_Roll; }
                }
               
            /// <summary>
            /// After a save, equals the returned Error text, or 1 when the save threw.
            /// </summary>
            public string EstatusBitacora
            {
                set { _EstatusBitacora = value; }
                get { return _EstatusBitacora; }
            }
              /// <summary>
              /// The text 0 means success; 10 is set when the save threw.
              /// </summary>
              public String Error
                {
                    set { _Error = value; }
                    get { return _Error; }
                } 
                 /// <summary>
                 /// Holds ErrorDes from the procedure, the full exception text, or the web-service
                 /// failure message.
                 /// </summary>
                 public String ErrorDesc
                {
                    set { _ErrorDesc = value; }
                    get { return _ErrorDesc; }
                }
                 /// <summary>
                 /// 0 when the column was not returned or was not numeric.
                 /// </summary>
                 public double MontoFacturarDist
                {
                    set { _MontoFacturarDist = value; }
                    get { return _MontoFacturarDist; }
                }
                 /// <summary>
                 /// Empty when the billing columns could not be read.
                 /// </summary>
                 public String AplicaValidacionFacturacionDist
                {
                    set { _AplicaValidacionFacturacionDist = value; }
                    get { return _AplicaValidacionFacturacionDist; }
                }

               


                /// <summary>
                /// Must be non-null whenever OS_Estandar is true.
                /// </summary>
                public string Osa_ContactoEntrega
                {
                    set { _Osa_ContactoEntrega = value; }
                    get { return _Osa_ContactoEntrega; }
                }

                /// <summary>
                /// Search text for DatosBusquedaProductoMaleta.
                /// </summary>
                public String Osa_Producto
                {
                    set { _Osa_Producto = value; }
                    get { return _Osa_Producto; }
                }

               

                #endregion        
        }
