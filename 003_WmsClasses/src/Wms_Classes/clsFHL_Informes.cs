/*
 * Builds the database request for each report the application offers from the values set on this
 * object's properties, and writes a few spreadsheet and text reports itself. Informes runs through
 * a long chain of independent checks on Reporte. Most matching blocks produce either a list of
 * parameter names with a comma-separated value list and a .rpt file name, or a complete EXECUTE
 * statement with a short label and the Excel flag set to 2. Many blocks also rewrite the
 * properties they read, for example a blank warehouse becomes 0 or a blank status becomes -1, and
 * those changes stay on the instance after the call. InformesExcel and InformesExcelFacturacion
 * instead run a stored procedure through the shared DataAccess object, fill a FlexCel template
 * from the given folder or a text file, and save the result under c:\tmp. EvaluaFecha parses
 * day-first date text for the maintenance reports.
 */
#region usage

using System;
using System.Linq;
using System.Data;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Globalization;
using System.IO;
using Wms_Classes;
using System.Web;

#endregion usage

/*			@FechaInicio,@FechaTermino--->Fecha de Inicio y Termino del Reporte   */
/*			@Id_Persona --->Usuario que genero el Reporte   */
/*			@Id_Incidencia ---> Numero de Folio  */
/*           @lang---->Idioma del Reporte */
/*          @EstatusSalida---->Estatus de Orden Trabajo*/
/*          @ID_Incidencia_Produccion---> # Orden del GIS para Salida*/
/*          @ID_Incidencia_Produccion---> # Orden del GIS para Entrada*/

namespace Wms_Classes
{
    /// <summary>
    /// Members such as ValidaParametro, validarParametro, Valida_Fecha and ID_PersonaEntidad are
    /// used here unqualified and come from the base class. RemoverUltimaComa is called through the
    /// base class name.
    /// </summary>
    public class clsFHL_Informes : clsFHL_ClaseBase
    {
        #region PROPERTIES

        /// <summary>
        /// The Excel flag works as both input and output. A value of 1 on entry asks for the
        /// spreadsheet form of a report, and Informes sets it to 2 whenever it has built a complete
        /// statement instead of a parameter list. The field has no initializer, so it starts null,
        /// and a null never equals any literal the method compares it with.
        /// </summary>
        string m_Excel;
        string m_Archivo = "";
        string m_ticket = "";
        string m_referencia = "";
        string m_servidor = "";
        string m_baseDatos = "";
        /// <summary>
        /// The start and end dates are kept as raw text. Depending on the report, Informes passes
        /// them through unchanged, parses them with DateTime.Parse or TryParse under the current
        /// culture, or replaces a blank value with a quote placeholder.
        /// </summary>
        string m_fechaInicio = "";
        string m_fechaTermino = "";
        string m_estatus = "";
        string m_almacen = "";
        string m_localidad = "";
        string m_producto = "";
        string m_serie = "";
        string m_Reporte = "";
        string m_Pallet = "";
        string m_idpersona = "";
        string m_Cuenta = "";
        string m_grupoEntidad = "";
        string m_zona = "";
        string m_RegConteo = "";
        string m_UsuarioRegConteo = "";
        string m_ClienteFiltro = "";
        string m_Color = "";
        string m_tablaPlantilla = "";
        string m_CuentaReporte = "0";
        /// <summary>
        /// sBase holds the database name. Only the four-argument Informes overload sets it.
        /// EntradasDetallado, InventariosFH and Remision branch on it, and a call through the
        /// three-argument overload sees whatever value an earlier call left, or the empty string on
        /// a fresh instance.
        /// </summary>
        string sBase = "";

        int m_tipo = 0;

        public string Archivo { get { return m_Archivo; } set { m_Archivo = value; } }
        public string ticket { get { return m_ticket; } set { m_ticket = value; } }
        public string referencia { get { return m_referencia; } set { m_referencia = value; } }
        public string Cuenta { get { return m_Cuenta; } set { m_Cuenta = value; } }
        public string CuentaReporte { get { return m_CuentaReporte; } set { m_CuentaReporte = value; } }
        public string fechaInicio { get { return m_fechaInicio; } set { m_fechaInicio = value; } }
        public string fechaTermino { get { return m_fechaTermino; } set { m_fechaTermino = value; } }
        public string estatus { get { return m_estatus; } set { m_estatus = value; } }
        public string almacen { get { return m_almacen; } set { m_almacen = value; } }
        public string localidad { get { return m_localidad; } set { m_localidad = value; } }
        public string producto { get { return m_producto; } set { m_producto = value; } }
        public string serie { get { return m_serie; } set { m_serie = value; } }
        public string Reporte { get { return m_Reporte; } set { m_Reporte = value; } }
        public string Id_Persona { get { return m_idpersona; } set { m_idpersona = value; } }
        public string Excel { get { return m_Excel; } set { m_Excel = value; } }
        public string Pallet { get { return m_Pallet; } set { m_Pallet = value; } }
        public string GrupoEntidad { get { return m_grupoEntidad; } set { m_grupoEntidad = value; } }
        public string tablaPlantilla { get { return m_tablaPlantilla; } set { m_tablaPlantilla = value; } }

        public string zona { get { return m_zona; } set { m_zona = value; } }
        public string RegConteo { get { return m_RegConteo; } set { m_RegConteo = value; } }
        public string UsuarioRegConteo { get { return m_UsuarioRegConteo; } set { m_UsuarioRegConteo = value; } }

        public string ClienteFiltro { get { return m_ClienteFiltro; } set { m_ClienteFiltro = value; } }
        public int ID_Proveedor { get; set; }
        public int ID_Transportista { get; set; }
        /// <summary>
        /// Lote, NoRemolque, TarimaCte, ID_Incidencia_Produccion and CuentraPrevio are
        /// auto-properties with no initializer, so they start null. Plain string concatenation
        /// turns null into an empty piece, but the blocks that call Trim on them need them set
        /// first: Lote in Kardex without a pallet and CuentraPrevio in DiferenciasPrevio.
        /// </summary>
        public string Lote { get; set; }
        public string NoRemolque { get; set; }
        public int ID_Procedimiento { get; set; }
        public string ID_Incidencia_Produccion { get; set; }
        public int ID_Cliente { get; set; }
        public string TarimaCte { get; set; }
        public int Tipo { get { return m_tipo; } set { m_tipo = value; } }
        public string Color { get { return m_Color; } set { m_Color = value; } }
        public string CuentraPrevio { get; set; }

        #endregion PROPERTIES

        /// <summary>
        /// The spreadsheet methods share this data access object. Each one sets DataBase and
        /// Sentencia before calling GetData, so the values from one call remain on it until the
        /// next.
        /// </summary>
        DataAccess oData = new DataAccess();

        public cls_MELVIFEN_Prc_OrdenRecepcion oOrdenRecepcion = new cls_MELVIFEN_Prc_OrdenRecepcion();
        /// <summary>
        /// The caller fills this object before asking for MntSalida_Embarque. That block takes its
        /// type, dates, color, statuses, user and shipment fields from here rather than from this
        /// class's own properties.
        /// </summary>
        public clsFHL_Prc_OrdenSalida oOrdenSalida = new clsFHL_Prc_OrdenSalida();


        /// <summary>
        /// Trims the database name and stores it in sBase before delegating to the three-argument
        /// overload, so the branches that depend on the database see it. The value persists on the
        /// instance for later calls. A null _sBase throws on Trim before any report logic runs.
        /// </summary>
        public void Informes(ref string Params, ref string ValParams, ref string ReporteCrystal, string _sBase)
        {
            
            sBase = _sBase.Trim();       
            Informes(ref Params, ref ValParams, ref ReporteCrystal);
        }

        /// <summary>
        /// Fills Params, ValParams and ReporteCrystal for the report named in Reporte. The checks
        /// below are separate if statements with no else between them, so when a name appears in
        /// more than one block, the later block's assignments replace the earlier ones. Params is
        /// either a comma-separated list of parameter names, whose values sit at the same positions
        /// in ValParams, or a complete command text, in which case ValParams carries a label. For a
        /// name that no block matches, Params and ValParams come back empty and ReporteCrystal
        /// keeps the caller's value.
        /// </summary>
        public void Informes(ref string Params, ref string ValParams, ref string ReporteCrystal)
        {
            // dtParse is the TryParse target used by FacturaRevision and TomaDeFolios. A failed
            // parse leaves it at DateTime.MinValue.
            DateTime dtParse;
            string Parametros = "";
            string vParametros = "";
            string strFecInicio = "";
            string strFecTermino = "";
            /*			@FechaInicio,@FechaTermino--->Fecha de Inicio y Termino del Reporte   */
            /*			@Id_Persona --->Usuario que genero el Reporte   */
            /*			@Id_Incidencia ---> Numero de Folio  */
            /*           @lang---->Idioma del Reporte */
            /*          @EstatusSalida---->Estatus de Orden Trabajo*/
            /*          @ID_Incidencia_Produccion---> # Orden del GIS para Salida*/
            /*          @ID_Incidencia_Produccion---> # Orden del GIS para Entrada*/

            /*Para usar parametro si es vacio envie comillas simples sin espacios*/

            strFecInicio = fechaInicio.Trim().Length == 0 ? "''" : fechaInicio.Trim();
            // A blank date becomes two single quotes. Later code handles this placeholder in one
            // of three ways: it keeps it as an empty SQL string literal, removes it with Replace,
            // or treats it as no date because its length is only 2. For example, a blank
            // fechaInicio gives '' here, and the Length > 2 checks below turn that into an empty
            // string.
            strFecTermino = fechaTermino.Trim().Length == 0 ? "''" : fechaTermino.Trim();

            

            // Normalizes the counting filters before building the command: a blank or -1 location
            // becomes empty, a blank or -1 warehouse becomes the word NULL, and a blank product,
            // count register or user becomes 0. These values are written back to the properties. A
            // second InventarioConteo block further down can only build its command when Excel is
            // 1, and this block sets Excel to 2 first, so the command built here is the one
            // returned.
            if (Reporte == "InventarioConteo")
            {
                if (localidad.Trim() == "" || localidad.Trim() == "-1")
                {
                    localidad = "";
                }
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    // The bare word NULL is appended without quotes as the last argument, so the
                    // procedure receives SQL NULL for the warehouse.
                    almacen = "NULL";
                }

                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (RegConteo.Trim() == "" || RegConteo.Trim() == "-1")
                {
                    RegConteo = "0";
                }
                if (UsuarioRegConteo.Trim() == "" || UsuarioRegConteo.Trim() == "-1")
                {
                    UsuarioRegConteo = "0";
                }


                if (Excel == "1")
                {

                    // Numeric filters are appended without quotes, and only the location is
                    // quoted. Example: register 3, user 0, product 0, an empty location and no
                    // warehouse give the arguments 3,0,0,'',NULL.
                    Parametros = "EXECUTE sp_FHL_ScaneoInventarioReporte " + RegConteo.Trim() + "," + UsuarioRegConteo.Trim() + "," + producto.Trim() + ",'" + localidad.Trim() + "'," + almacen.Trim();
                    vParametros = "InventarioConteo";

                    // In the spreadsheet form, ReporteCrystal carries a short code rather than a
                    // .rpt file name, and vParametros carries a label instead of values.
                    ReporteCrystal = "SalidaE";
                    Excel = "2";
                }
            }
            // ReubicacionReporte is checked again further down with the same three values, so the
            // result is the same whichever block runs last.
            if (Reporte == "ReubicacionReporte")
            {
                Parametros = "@ID_Incidencia";
                vParametros = ticket;
                ReporteCrystal = "ReubicacionReporte.rpt";
            }

            // WareHouseRelease is also repeated later with identical assignments.
            if (Reporte == "WareHouseRelease")
            {

                Parametros = "@id_incidencia";
                vParametros = ticket;

                ReporteCrystal = "WareHouse_Release.rpt";
            }
            // Two account values get a direct procedure call with the dates rewritten as yyyyMMdd.
            // Every other account gets the parameter-list form, with the dates passed as received.
            if (Reporte == "EntradasConcentrado")
            {
                // The dates are reformatted only inside this account branch; the default branch
                // below still holds the raw text or the '' placeholder.
                if (Cuenta == "FH_HOLSTER")
                {
                    /*Aqui nos traemos la misma funcion de envio de parametos, pero como son fecha no validamos las 
                    comillas, las armamos aqui en esta validacion*/
                    if (strFecInicio.Trim().Length > 2)
                    {
                        // A length greater than 2 separates real date text from the two-quote
                        // placeholder. Real text is parsed under the current culture and written
                        // as yyyyMMdd, and text that is not a date makes DateTime.Parse throw.
                        strFecInicio = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecInicio));
                    }
                    else
                        strFecInicio = "";
                    if (strFecTermino.Trim().Length > 2)
                    {
                        strFecTermino = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecTermino));
                    }
                    else
                        strFecTermino = "";
                    // The command starts with the procedure name and no EXECUTE keyword. Ticket
                    // and reference are quoted, status is appended unquoted, and a blank date
                    // becomes ''. The language is always es-MX.
                    Parametros = "sp_FHL_Rpt_EntradaCab '" + ticket + "','" + referencia + "','" + strFecInicio + "','" + strFecTermino
                    + "'," + estatus.Trim() +
                    ",'es-MX'";
                    vParametros = "FHL_Rpt_EntradasConcentrado";

                    ReporteCrystal = "EntCon";
                    Excel = "2";
                }
                else if (Cuenta == "FH_ACCESSORIZE")
                {
                    // This branch repeats the date handling of the branch above for the second
                    // account, and only the procedure, label and code differ.
                    if (strFecInicio.Trim().Length > 2)
                    {
                        strFecInicio = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecInicio));
                    }
                    else
                        strFecInicio = "";
                    if (strFecTermino.Trim().Length > 2)
                    {
                        strFecTermino = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecTermino));
                    }
                    else
                        strFecTermino = "";
                    // The argument order is the same as in the first account's call: ticket,
                    // reference, start, end, status and language.
                    Parametros = "sp_FHL_Rpt_EntradaConcentradoSKU '" + ticket + "','" + referencia + "','" + strFecInicio + "','" + strFecTermino
                    + "'," + estatus.Trim() +
                    ",'es-MX'";
                    vParametros = "Rpt_EntradasConcentrado";

                    ReporteCrystal = "EntC";
                    Excel = "2";
                }
                else
                {
                    // Seven names are matched by seven values in the same order. Here es-MX has no
                    // quotes, unlike in the command forms, and the dates are the raw text or the
                    // '' placeholder.
                    Parametros = "@Id_Incidencia,@Oen_entrada,@FechaInicio,@FechaTermino,@EstatusEntrada,@lang,@Id_Persona";
                    vParametros = ticket + "," + referencia + "," + strFecInicio + "," + strFecTermino + "," + estatus.Trim() +
                    ",es-MX," + Id_Persona;

                    ReporteCrystal = "EntradasCab.rpt";
                }
            }

            // Requests the personnel record with @tipo 4, the person id from Id_Persona, and the
            // employee number from referencia in the eighth position. Every other parameter in the
            // list receives an empty quoted string.
            if (Reporte == "AltaPersonal")
            {
                Parametros = "@tipo,@ID_PersonaFisica,@PerF_Nombre,@ID_RelacionLaboral,@ID_EstadoCivil,@ID_PersonaUsuario,@ID_Estatus,@PerF_NumeroEmpleado,@PerF_Paterno,@PerF_Materno";
                Parametros += ",@PerF_Sexo,@PerF_Domicilio,@PerF_CP,@PerF_Telefono1,@PerF_Telefono2,@PerF_RFC,@PerF_CURP,@PerF_NSS,@PerF_FechaIngreso,@PerF_FechaNacimiento";
                Parametros += ",@PerF_NombreBeneficiario,@ID_Persona,@ID_Departamento,@ID_Puesto,@ID_Estados,@ID_ParentescoBeneficiario,@ID_Municipios,@ID_CodigoPostal,@ID_Roll,@PerF_WMS";
                Parametros += ",@PerF_FechaBaja,@PerF_Observaciones,@ID_VehiculoFamilia,@ID_Estado_LugarTrabajo,@PerF_FechaNomina,@PerF_Imagen,@ID_AxProveedor,@ID_Empresa";
                Parametros += ",@ID_PersonaSupervisor,@PerF_TallaCamisa,@PerF_TallaPantalon,@PerF_TallaZapatos,@PerF_Apto,@PerF_AConsideracion,@PerF_NoApto,@PerF_PrestacionesAdionales";
                Parametros += ",@PerF_Sustituye,@PerF_Nota,@PerF_CorreoElectronico,@PerF_CuentaBancaria";
                Parametros += ",@ID_CertificadoTipo,@Perf_MotivoSalida,@PerF_CuentaBancaria_Numero,@PerF_CuentaBancaria_Estatus";

                // Positions follow the name list: 4, the person, five empty strings for name
                // through status, then the employee number from referencia.
                vParametros = "4," + Id_Persona + ",'','','','',''," + referencia + ",'','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','','',''";

                ReporteCrystal = "Alta Personal.rpt";
            }

            // A blank or -1 warehouse and a blank product default to 0. The database name in sBase
            // chooses between the base set of nine arguments and an extended set that adds
            // supplier, carrier, lot, trailer and customer pallet. The Excel flag chooses between
            // a direct command and a parameter list.
            if (Reporte == "EntradasDetallado")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                // The spreadsheet path builds the full command and sets Excel to 2; any other flag
                // value falls to the parameter-list path.
                if (Excel == "1")
                {
                    // Unlike SalidasDetallado, which tests the same two names against Cuenta, this
                    // check uses the database name in sBase.
                    if (sBase != "FH_PRIVANEX_PR" && sBase != "FH_PRIVANEX_PROD")
                    {
                        if (strFecInicio.Trim().Length > 2)
                        {
                            strFecInicio = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecInicio));
                        }
                        else
                            strFecInicio = "";
                        if (strFecTermino.Trim().Length > 2)
                        {
                            strFecTermino = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecTermino));
                        }
                        else
                            strFecTermino = "";

                        // Nine positional arguments: ticket, reference, start, end, status,
                        // language, user, warehouse and product. The ids go unquoted and the texts
                        // quoted.
                        Parametros = "EXECUTE sp_FHL_Rpt_EntradaDet '" + ticket + "','" + referencia + "','" + strFecInicio + "','" + strFecTermino + "'," + estatus.Trim() + ",'es-MX',"
                                    + Id_Persona + "," + almacen.Trim() + "," + producto.Trim();
                    }
                    else
                    {
                        // Both dates are parsed directly here without the length check, so this
                        // path needs both to be filled in; the '' placeholder left by a blank date
                        // makes DateTime.Parse throw. Lot, trailer and customer pallet are quoted,
                        // so null values become ''.
                        Parametros = "EXECUTE sp_FHL_Rpt_EntradaDet '" + ticket + "','" + referencia + "','" + string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecInicio)) + "','" + string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecTermino)) + "'," + estatus.Trim() + ",'es-MX',"
                                    + Id_Persona + "," + almacen.Trim() + "," + producto.Trim() + "," + ID_Proveedor.ToString()
                                    + "," + ID_Transportista.ToString() + ",'" + Lote + "','" + NoRemolque + "','" + TarimaCte + "'";
                    }

                    // The label and the EntradaD code are shared by both database variants.
                    vParametros = "Entrada Detallado";

                    ReporteCrystal = "EntradaD";
                    Excel = "2";
                }
                else
                {
                    // The parameter-list path also branches on the database to decide whether the
                    // extra five filters are included.
                    if (sBase != "FH_PRIVANEX_PR" && sBase != "FH_PRIVANEX_PROD")
                    {
                        // Nine names and nine values in the same order. Dates stay as the raw text
                        // or the '' placeholder.
                        Parametros = "@Id_Incidencia,@Oen_entrada,@FechaInicio,@FechaTermino,@EstatusEntrada,@lang,@Id_Persona,@ID_AlmacenDet,@ID_Producto";
                        vParametros = ticket + "," + referencia + "," + strFecInicio + "," + strFecTermino + "," + estatus.Trim() +
                        ",es-MX," + Id_Persona + "," + almacen.Trim() + "," + producto.Trim();
                    }
                    else
                    {
                        // Fourteen names matched by fourteen values. The supplier and carrier ids
                        // are written with ToString, while lot, trailer and customer pallet are
                        // appended as they are, so a null one leaves an empty slot between its
                        // commas.
                        Parametros = "@Id_Incidencia,@Oen_entrada,@FechaInicio,@FechaTermino,@EstatusEntrada,@lang,@Id_Persona,@ID_AlmacenDet,@ID_Producto,@id_Proveedor,@id_Transportista,@Lote,@NoRemolque,@TarimaCte";
                        vParametros = ticket + "," + referencia + "," + strFecInicio + "," + strFecTermino + "," + estatus.Trim() +
                        ",es-MX," + Id_Persona + "," + almacen.Trim() + "," + producto.Trim() + "," + ID_Proveedor.ToString()
                        + "," + ID_Transportista.ToString() + "," + Lote + "," + NoRemolque + "," + TarimaCte;
                    }

                    // Both parameter-list variants use the same layout file.
                    ReporteCrystal = "EntradasDet.rpt";
                }

                // This account check runs after the branches above and replaces whatever they
                // built with a shorter four-argument call, whatever the Excel flag was. At this
                // point the dates may be yyyyMMdd or empty (Excel path) or still the ''
                // placeholder (report path), and Replace removes the placeholder in either case.
                if (Cuenta == "FH_SYNONIX")
                {
                    if (almacen.Trim() == "" || almacen.Trim() == "-1")
                    {
                        almacen = "0";
                    }
                    if (producto.Trim() == "")
                    {
                        producto = "0";
                    }

                    // Only ticket, start, end and status are sent, and the status goes unquoted.
                    Parametros = "EXECUTE sp_FHL_Rpt_EntradaDet '" + ticket + "','" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim();

                    vParametros = "Entrada Detallado";

                    ReporteCrystal = "EntradaD";
                    Excel = "2";
                }
            }

            // Only the spreadsheet form exists. With any other flag value nothing is assigned, and
            // the outputs stay as previous blocks left them.
            if (Reporte == "EntradasOrdendeVenta")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (Excel == "1")
                {
                    // Sends a fixed empty first argument and zeros around the user id, with the
                    // ticket quoted last.
                    Parametros = "EXECUTE sp_FHL_OrdenEntradaDetalleValorFactura '',0," + Id_Persona + ",0,'" + ticket + "'";
                    vParametros = "OrdenEntrada";


                    ReporteCrystal = "SalidaE";
                    Excel = "2";
                }
            }

            // A six-position parameter list; the dates are the trimmed text or the '' placeholder.
            if (Reporte == "EntradasSalidasXMes")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }

                // Names and values line up as start, end, status, language, user and warehouse.
                Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Almacen";
                vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + almacen.Trim();

                ReporteCrystal = "EntradaSalidaPorMes.rpt";
            }

            // Uses the same six parameters as the monthly report.
            if (Reporte == "EntradasSalidasXSemana")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }

                Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Almacen";
                // The dates come from the properties, trimmed, rather than from strFecInicio, so a
                // blank date is sent as an empty value instead of the '' placeholder.
                vParametros = fechaInicio.Trim() + "," + fechaTermino.Trim() + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + almacen.Trim();

                ReporteCrystal = "EntradaSalidaPorSemana.rpt";
            }

            // Builds named arguments with the dates inserted as text with no added quotes, so a
            // blank one is the '' placeholder, which is an empty string literal.
            if (Reporte == "EntradasAfectadas")
            {
                // The ticket is quoted, but the start and end are appended as they are.
                Parametros = "EXECUTE sp_FHL_RPT_OrdenEntradadetalleAfectado2 @id_incidencia='" + ticket + "' ,@FechaInicio = " + strFecInicio 
                    + ",@FechaTermino =" + strFecTermino;

                vParametros = ticket + "," + strFecInicio + "," + strFecTermino + ",";

                ReporteCrystal = "OrdenEntradaDetalladoAfectado";


                // vParametros and ReporteCrystal are each assigned twice in this block. The second
                // values, Entrada Detallado and EntradaD, are the ones the caller receives.
                vParametros = "Entrada Detallado";

                ReporteCrystal = "EntradaD";
                Excel = "2";

            }

            // A blank or -1 warehouse and a blank product default to 0. Without a pallet the
            // report sends the lot as a sixth parameter and uses the general layout. With a pallet
            // it drops the lot and switches to the pallet layout.
            if (Reporte == "Kardex")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                // On this path Lote is trimmed, so it must not be null.
                if (Pallet.Trim().Length == 0)
                {
                    // A blank pallet is stored back as two quotes, so the value list carries an
                    // empty string literal, and the Pallet property itself now holds that text.
                    Pallet = "''";
                    Parametros = "@Id_Producto,@lang,@Id_Persona,@ID_Almacen,@Pallet,@Lote";
                    // 'es-MX' keeps its quotes in this value list, unlike most other
                    // parameter-list reports in this method.
                    vParametros = producto + ",'es-MX'," + Id_Persona + "," + almacen.Trim() + "," + Pallet + "," + Lote.Trim();

                    ReporteCrystal = "Kardex.rpt";
                }
                else
                {
                    // The lot is left out here, so there are five names and five values.
                    Parametros = "@Id_Producto,@lang,@Id_Persona,@ID_Almacen,@Pallet";
                    vParametros = producto + ",'es-MX'," + Id_Persona + "," + almacen.Trim() + "," + Pallet;
                    ReporteCrystal = "Kardex_Pallet.rpt";
                }
            }

            // The warehouse goes in unquoted and is not defaulted in this block, so it must
            // already hold a number. The location is quoted.
            if (Reporte == "KardexIngeniero")
            {
                Parametros = "EXECUTE sp_FHL_Rpt_Kardex_Ingeniero " + almacen.Trim() + ",'" + localidad.Trim() + "'";
                vParametros = "Kardex Ingeniero";

                ReporteCrystal = "KardexIng";
                Excel = "2";
            }

            // Each filter becomes NULL when it is not usable, and the command uses named
            // arguments.
            if (Reporte == "IngresoEgreso")
            {

                DateTime dtIni, dtFin;
                // TryParse leaves DateTime.MinValue when the text is not a date, and the checks
                // below turn that into NULL.
                DateTime.TryParse(fechaInicio, out dtIni);
                DateTime.TryParse(fechaTermino, out dtFin);


                // A blank or null ticket becomes NULL. A parsed date is sent quoted as yyyyMMdd
                // HH:mm:ss, and the time part comes from the input text.
                Parametros = "EXECUTE sp_FHL_RPT_IngresoEgreso @ID_Incidencia = "
                    +(ticket != null && ticket.Trim().Length > 0 ? "'" + ticket.Trim() + "'" : "NULL")
                    + ",@FechaInicio = " + (dtIni == DateTime.MinValue ? "NULL" : "'" + dtIni.ToString("yyyyMMdd HH:mm:ss") + "'")
                    + ",@FechaTermino = " + (dtFin == DateTime.MinValue ? "NULL" : "'" + dtFin.ToString("yyyyMMdd HH:mm:ss") + "'");

                vParametros = "IngresoEgreso";

                ReporteCrystal = "IngresoEgreso";
                Excel = "2";
            }

            // Uses the same date handling as IngresoEgreso, without a ticket.
            if (Reporte == "DistribucionDetallado")
            {

                DateTime dtIni, dtFin;
                DateTime.TryParse(fechaInicio, out dtIni);
                DateTime.TryParse(fechaTermino, out dtFin);


                // An unparsable or blank date is sent as NULL, and a parsed one as quoted yyyyMMdd
                // HH:mm:ss.
                Parametros = "EXECUTE sp_FHL_RPT_DistribucionDetallado @FechaInicio = "
                    + (dtIni == DateTime.MinValue ? "NULL" : "'" + dtIni.ToString("yyyyMMdd HH:mm:ss") + "'")
                    + ",@FechaTermino = " + (dtFin == DateTime.MinValue ? "NULL" : "'" + dtFin.ToString("yyyyMMdd HH:mm:ss") + "'");

                vParametros = "DistribucionDetallado";

                ReporteCrystal = "DistribucionDetallado";
                Excel = "2";
            }

            // Takes only the ticket; a blank or null ticket is sent as NULL.
            if (Reporte == "PrevioDiferenciaEscaneo")
            {
                Parametros = "EXECUTE sp_FHL_RPT_PrevioDiferenciaEscaneo @ID_Incidencia = "
                    + (ticket != null && ticket.Trim().Length > 0 ? "'" + ticket.Trim() + "'" : "NULL");
                vParametros = "PrevioDiferenciaEscaneo";

                ReporteCrystal = "PrevioDiferenciaEscaneo";
                Excel = "2";
            }

            // The file name comes from Archivo and is quoted. Archivo defaults to empty, so an
            // unset name is sent as ''.
            if (Reporte == "DetalleEscaneoCajas")
            {
                Parametros = "EXECUTE sp_FHL_RPT_OrdenSalidaDetalleEmpaqueLectora @ImpSal_Archivo = '" + Archivo.Trim() + "'";

                vParametros = "Detalle Escaneo Cajas";

                ReporteCrystal = "DetalleEscaneoCajas";
                Excel = "2";
            }

            // Each optional filter becomes NULL when it is unset. The warehouse goes in as it is.
            if (Reporte == "ControlEquipoReparado")
            {
                // The length check does not trim, so a date holding only spaces is still parsed,
                // and DateTime.Parse throws on it.
                String paramFecInicio = (fechaInicio.Length == 0 ? "NULL" : "'" + string.Format("{0:yyyyMMdd}", DateTime.Parse(fechaInicio)) + "'");
                String paramFecTermino = (fechaTermino.Length == 0 ? "NULL" : "'" + string.Format("{0:yyyyMMdd}", DateTime.Parse(fechaTermino)) + "'");
                // estatus must parse as an integer, so a blank or non-numeric status throws here.
                // Example: 0 or -1 gives NULL, and 3 is passed as 3.
                String paramEstatus = (int.Parse(estatus) <= 0 ? "NULL" : estatus);
                String paramSerie = (serie.Trim().Length == 0 ? "NULL" : "'" + serie.Trim() + "'");
                String paramProducto = (referencia.Trim().Length == 0 ? "NULL" : "'" + referencia.Trim() + "'");
                // A zona containing three dots is sent as NULL; any other text is trimmed and
                // quoted.
                String paramZona = (zona.Contains("...") ? "NULL" : "'" + zona.Trim() + "'");

                // Argument order: warehouse, start, end, status, serie, reference as product, and
                // zone.
                Parametros = "EXECUTE sp_FHL_Rpt_Flujo_Equipo_Reparado " + almacen + "," + paramFecInicio + "," + paramFecTermino + "," + paramEstatus + "," + paramSerie + "," + paramProducto + "," + paramZona;
                vParametros = "ControlEquipoReparado";

                ReporteCrystal = "ControlEquipo";
                Excel = "2";
            }

            // Defaults: a blank or -1 warehouse becomes 0, a blank status -1, and a blank product
            // or count register 0. In the spreadsheet form, serie and the account choose among
            // four variants of the same procedure. The report form always uses the same parameter
            // list.
            if (Reporte == "SalidasDetallado")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }

                if (RegConteo.Trim() == "")
                {
                    RegConteo = "0";
                }


                // Setting Excel to 2 in each inner branch tells the caller a complete command was
                // built.
                if (Excel == "1")
                {
                    // Without a serie, the variants differ in how dates are formatted and which
                    // trailing filters are added.
                    if (serie.Trim() == "")
                    {
                        // Two account values get the production order, customer and procedure ids.
                        // Every other account gets reformatted dates and the count register.
                        if (Cuenta != "FH_PRIVANEX_PR" && Cuenta != "FH_PRIVANEX_PROD")
                        {


                            if (strFecInicio.Trim().Length > 2)
                            {
                                strFecInicio = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecInicio));
                            }
                            else
                                strFecInicio = "";
                            if (strFecTermino.Trim().Length > 2)
                            {
                                strFecTermino = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecTermino));
                            }
                            else
                                strFecTermino = "";

                            // The last argument is the named @Reg_conteo. T-SQL does not allow a
                            // positional argument after a named one, so it has to stay at the end.
                            // Dates here are yyyyMMdd or empty.
                            Parametros = "EXECUTE sp_FHL_Rpt_Salida '" + strFecInicio + "','" + strFecTermino + "'," + estatus.Trim() + ",'es-MX',"
                                   + Id_Persona + "," + almacen + "," + producto + ",'" + ticket.Trim() + "','" + referencia.Trim() + "', @Reg_conteo = '" + RegConteo.ToString().Trim() + "'";

                            vParametros = "Salida Detallado";

                            ReporteCrystal = "Sal";
                            Excel = "2";
                        }
                        else
                        {
                            // In this variant the dates keep the text as typed, with only the
                            // placeholder removed, rather than being reformatted as in the branch
                            // above.
                            Parametros = "EXECUTE sp_FHL_Rpt_Salida '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                                    + Id_Persona + "," + almacen + "," + producto + ",'" + ticket.Trim() + "','" + referencia.Trim() + "','" + ID_Incidencia_Produccion + "'," + ID_Cliente.ToString()
                                    + "," + ID_Procedimiento.ToString();

                            vParametros = "Salida Detallado";

                            ReporteCrystal = "Sal";
                            Excel = "2";
                        }

                    }
                    else
                    {

                        // With a serie, it is appended quoted after the reference; the same two
                        // accounts also get the three extra ids.
                        if (Cuenta != "FH_PRIVANEX_PR" && Cuenta != "FH_PRIVANEX_PROD")
                        {
                            // The count register is not sent in this variant.
                            Parametros = "EXECUTE sp_FHL_Rpt_Salida '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                                        + Id_Persona + "," + almacen + "," + producto + ",'" + ticket.Trim() + "','" + referencia.Trim() + "','" + serie.Trim() + "'";

                            vParametros = "Salida Detallado";

                            ReporteCrystal = "Sal";
                            Excel = "2";
                        }
                        else
                        {
                            // The three extra ids follow the serie: production order quoted, then
                            // customer and procedure unquoted.
                            Parametros = "EXECUTE sp_FHL_Rpt_Salida '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                                    + Id_Persona + "," + almacen + "," + producto + ",'" + ticket.Trim() + "','" + referencia.Trim() + "','" + serie.Trim()
                                    + "','" + ID_Incidencia_Produccion + "'," + ID_Cliente.ToString() + "," + ID_Procedimiento.ToString();

                            vParametros = "Salida Detallado";

                            ReporteCrystal = "Sal";
                            Excel = "2";
                        }

                    }

                }
                else
                {
                    // Twelve names and twelve values in the same order. Serie and the count
                    // register are not part of this form.
                    Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Almacen,@ID_Producto,@ID_Incidencia,@Referencia,@ID_Incidencia_Produccion,@ID_Cliente,@id_Procedimiento";
                    vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + almacen + "," + producto + "," + ticket.Trim() + "," + referencia.Trim()
                                    + "," + ID_Incidencia_Produccion
                                    + "," + ID_Cliente.ToString() + "," + ID_Procedimiento.ToString();

                    ReporteCrystal = "SalidaDet.rpt";
                }
            }

            // Six parameters like the weekly report, with the dates trimmed from the properties
            // rather than the placeholder.
            if (Reporte == "SalidasXCliente")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }

                Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Almacen";
                // The warehouse is appended after the user id without trimming.
                vParametros = fechaInicio.Trim() + "," + fechaTermino.Trim() + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + almacen;

                ReporteCrystal = "SalidaPorCliente.rpt";
            }

            // Identical parameters to SalidasXCliente; only the layout differs.
            if (Reporte == "SalidasXTransportista")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }

                Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Almacen";
                vParametros = fechaInicio.Trim() + "," + fechaTermino.Trim() + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + almacen;

                ReporteCrystal = "SalidaPorTransportista.rpt";
            }

            // A blank or -1 warehouse and a blank product default to 0.
            if (Reporte == "Inventario")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (Excel == "1")
                {
                    // Status and language are quoted, while warehouse, user and product are left
                    // bare.
                    Parametros = "EXECUTE sp_FHL_Rpt_Inventario " + almacen + ",'" + estatus.Trim() + "','es-MX'," + Id_Persona + "," + producto.Trim();
                    vParametros = "Inventario Valuado";

                    ReporteCrystal = "Inv";
                    Excel = "2";
                }
                else
                {
                    // The report form passes the same five values as a list, with the language
                    // still quoted.
                    Parametros = "@Almacen,@EstatusSalida,@lang,@Id_Persona,@ID_Producto";
                    vParametros = almacen + "," + estatus.Trim() + ",'es-MX'," + Id_Persona + "," + producto.Trim();

                    ReporteCrystal = "Inventario.rpt";
                }
            }
            // Same defaults and arguments as Inventario, sent to the price variant of the
            // procedure and layout.
            if (Reporte == "InventarioPrecios")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (Excel == "1")
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_InventarioPrecios " + almacen + ",'" + estatus.Trim() + "','es-MX'," + Id_Persona + "," + producto.Trim();
                    vParametros = "Inventario Valuado Precios";

                    ReporteCrystal = "Inv";
                    Excel = "2";
                }
                else
                {
                    Parametros = "@Almacen,@EstatusSalida,@lang,@Id_Persona,@ID_Producto";
                    vParametros = almacen + "," + estatus.Trim() + ",'es-MX'," + Id_Persona + "," + producto.Trim();

                    ReporteCrystal = "Inventario Precios.rpt";
                }
            }
            
            // Same defaults as Inventario. In the spreadsheet form, three listed accounts add
            // reference and serie as two extra quoted arguments, and all other accounts get the
            // five-argument call.
            if (Reporte == "InventarioNoValuado")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (Excel == "1")
                {
                    // Account values are compared exactly, with no trimming.
                    if (Cuenta == "FH_CALRANEX_PREVENTA" || Cuenta == "FH_EVRORIA" || Cuenta == "FH_BRAVOMEX")
                    {
                        // The command is built in two steps: the quote opened before the status is
                        // closed at the start of the next line.
                        Parametros = "EXECUTE sp_FHL_Rpt_Inventario " + almacen + ",'" + estatus.Trim();
                        Parametros = Parametros + "','es-MX'," + Id_Persona + "," + producto.Trim() + ",'" + referencia.Trim() + "','" + serie.Trim() + "'";

                        vParametros = "InventarioNoValuado";

                        ReporteCrystal = "Inv";
                        Excel = "2";
                    }
                    else
                    {
                        // The five-argument call is the same one Inventario builds, under a
                        // different label.
                        Parametros = "EXECUTE sp_FHL_Rpt_Inventario " + almacen + ",'" + estatus.Trim() + "','es-MX'," + Id_Persona + "," + producto.Trim();

                        vParametros = "InventarioNoValuado";

                        ReporteCrystal = "Inv";
                        Excel = "2";
                    }

                }
                else
                {
                    Parametros = "@Almacen,@EstatusSalida,@lang,@Id_Persona,@ID_Producto";
                    vParametros = almacen + "," + estatus.Trim() + ",'es-MX'," + Id_Persona + "," + producto.Trim();

                    ReporteCrystal = "InventarioNoValuado.rpt";
                }
            }

            // Each account gets its own parameter set. Branches that build a full command set
            // Excel to 2, so the check after the chain leaves their ReporteCrystal as they set it.
            // For every other branch the serie layout is applied. A non-empty product is converted
            // with int.Parse, so a product that is not numeric throws in every branch that formats
            // it.
            if (Reporte == "DiferenciasEscaneoEntradasSerie")
            {

                // Two accounts share a direct call with only the ticket, returned under the
                // EntradaD code.
                if (Cuenta == "FH_ADUANA_AEPTO" || Cuenta == "FH_OUTSHINE")
                {
                    Parametros = "Execute sp_FHL_Rpt_DiferenciasEscanerEntradas  @ID_Incidencia = '" + ticket.Trim() + "'";
                    vParametros = "DiferenciasEntrada";

                    ReporteCrystal = "EntradaD";
                    Excel = "2";
                }
                else if (Cuenta == "FH_HOLSTER" || Cuenta == "FH_HOLSTER_V2")
                {
                    Parametros = "Execute sp_FHL_Rpt_DiferenciasEscanerEntradas  @ID_Incidencia = '" + ticket.Trim() + "'";
                    vParametros = "FHL_Rpt_DiferenciasEscaneoEntrada";

                    // These two accounts get an empty ReporteCrystal.
                    ReporteCrystal = "";
                    Excel = "2";
                }
                else if (Cuenta == "FH_EVDAVIA")
                {
                    Parametros = "@Id_Incidencia,@ID_Producto,@Oed_Serie,@Oed_Tarima";

                    // Example: ticket T1, product 7, serie S and pallet P give T1,7,S,P. A blank
                    // product becomes 0.
                    vParametros = string.Format("{0},{1},{2},{3}", ticket, (!String.IsNullOrEmpty(producto) ? int.Parse(producto) : 0),

                                                serie,
                                                Pallet);

                    ReporteCrystal = "DiferenciasEscaneoEntradasSerie.rpt";
                }
                else if (Cuenta == "FH_ELVERIX")
                {
                    // The fourth value is referencia. This branch sets no layout, and the check
                    // after the chain supplies it.
                    Parametros = "@Id_Incidencia,@ID_Producto,@Oed_Serie,@OED_NUMEROCONTROL";
                    vParametros = string.Format("{0},{1},{2},{3}", ticket, (!String.IsNullOrEmpty(producto) ? int.Parse(producto) : 0),
                                                                    serie,
                                                                    referencia);

                }


                else if (Cuenta == "FH_PRIRORIX" || Cuenta == "FH_SYNONIX")
                {
                    Parametros = "@Id_Incidencia";
                    // The format string holds only {0}, so only the ticket reaches the value. The
                    // other arguments are still evaluated, including int.Parse on a non-empty
                    // product.
                    vParametros = string.Format("{0}", ticket, (!String.IsNullOrEmpty(producto) ? int.Parse(producto) : 0),
                                                            serie,
                                                            referencia);
                }


                else
                {
                    // Default accounts send ticket, product and serie.
                    Parametros = "@Id_Incidencia,@ID_Producto,@Oed_Serie";
                    vParametros = string.Format("{0},{1},{2}", ticket, (!String.IsNullOrEmpty(producto) ? int.Parse(producto) : 0),
                                                            serie);
                }

                // Runs for every account. When Excel is anything other than 2, the serie layout is
                // set even if a branch above chose a layout. Branches that build a command set
                // Excel to 2 first, so they are not affected.
                if (Excel != "2")
                    ReporteCrystal = "DiferenciasEscaneoEntradasSerie.rpt";
            }

            // Takes only the ticket for the pallet-difference layout.
            if (Reporte == "DiferenciasEscaneoEntradasPallet")
            {
                Parametros = "@Id_Incidencia";
                vParametros = ticket;

                ReporteCrystal = "DiferenciasEscaneoEntradasPallet.rpt";
            }

            // ExcepcionesOSD and ScanningExceptions call two different procedures with only the
            // quoted ticket, and both return the EntradaD code.
            if (Reporte == "ExcepcionesOSD")
            {
                Parametros = "Execute sp_FHL_Rpt_ExcepcionesOSDE  @ID_Incidencia = '" + ticket.Trim() + "'";
                vParametros = "ExcepcionesOSD";

                ReporteCrystal = "EntradaD";
                Excel = "2";
            }

            // The trailing space in the procedure name position does not affect the call, since
            // T-SQL ignores extra spaces.
            if (Reporte == "ScanningExceptions")
            {
                Parametros = "Execute sp_FHL_Rpt_ExcepctionOSD  @ID_Incidencia = '" + ticket.Trim() + "'";
                vParametros = "ScanningExceptions";

                ReporteCrystal = "EntradaD";
                Excel = "2";
            }

            // Same single ticket parameter as the entry pallet differences, for the outbound
            // layout.
            if (Reporte == "DiferenciasEscaneoSalidasPallet")
            {
                Parametros = "@Id_Incidencia";
                vParametros = ticket;

                ReporteCrystal = "DiferenciasEscaneoSalidasPallet.rpt";
            }

            // Two accounts get a direct call with a range of tickets. The rest get the
            // ListaSurtido layout with a parameter list that depends on the account. Several
            // branches rewrite the ticket property itself, so later code and later calls on this
            // instance see the combined value.
            if (Reporte == "ListaSurtido")
            {
                // Account values are compared exactly, with no trimming.
                if (Cuenta == "FH_BRIVOTIX" || Cuenta == "FH_ZALTAREX_OUTSHINE")
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_ListaSurtido ";
                    // A single ticket is sent as both ends of the range.
                    if (ticket.IndexOf(",") == -1)
                    {
                        Parametros = Parametros + " '" + ticket + "','" + ticket + "' ";
                    }
                    else
                    {
                        // With a comma, the parts before and after the first comma become the two
                        // ends. Example: T1,T5 gives 'T1','T5', and anything after a second comma
                        // is ignored.
                        string[] arrTicket = ticket.Split(',');

                        Parametros = Parametros + " '" + arrTicket[0] + "','" + arrTicket[1] + "' ";
                    }

                    vParametros = "ListaSurtido";

                    ReporteCrystal = "SalidaE";
                    Excel = "2";
                }
                else
                {
                    if (Cuenta == "FH_EVRORIA" || Cuenta == "FH_BRAVOMEX")
                    {
                        // Two parameters are filled from the ticket, which already holds both
                        // values when it contains a comma.
                        Parametros = "@Id_Incidencia,@Id_Incidencia2";
                        if (ticket.IndexOf(",") == -1)
                        {

                            // A lone ticket is duplicated into the two-value form. For example, T1
                            // becomes T1,T1, and this is written back to the ticket property.
                            ticket = ticket + "," + ticket;
                        }
                        vParametros = ticket;
                    }
                    else if (Cuenta == "FH_ELVERIX")
                    {
                        // A start date that does not parse falls back to the fixed date
                        // constructed below, used as the commitment-date filter.
                        DateTime dtFec;

                        DateTime.TryParse(fechaInicio, out dtFec);
                        if (dtFec == DateTime.MinValue)
                        {
                            dtFec = new DateTime(2000, 01, 01);
                        }
                        Parametros = "@Id_Incidencia,@Id_Incidencia2,@ID_EntidadNegocio,@Osa_FechaCompromisoInicio";
                        // A blank ticket becomes a single comma, which stands for two empty
                        // values; otherwise the ticket is doubled.
                        ticket = (ticket != null && ticket.Trim().Length > 0 ? ticket + "," + ticket : ",");
                        ticket = ticket + "," + ID_Cliente.ToString();
                        // Appends the customer id and then the date text, which DateTime.ToString
                        // writes in the current culture's format. Example: ticket T1 and customer
                        // 5 give T1,T1,5 followed by the date text.
                        ticket = ticket + "," + dtFec.ToString();

                        vParametros = ticket;
                    }
                    else if (Cuenta == "FH_IXROVEL" || Cuenta == "FH_HOLSTER_V2")
                    {
                        // The two extra parameters get 1 and an empty quoted string.
                        Parametros = "@Id_Incidencia,@MuestraResultado,@GuardaEnTabla";
                        vParametros = ticket + ",1,''";
                    }
                    else
                    {
                        // Every other account sends only the ticket.
                        Parametros = "@Id_Incidencia";
                        vParametros = ticket;
                    }

                    ReporteCrystal = "ListaSurtido.rpt";
                }

            }

            // Only one account gets a command here. The dates are passed quoted as typed, and both
            // the label and the code are B.
            if (Reporte == "EntradasOrdenCompraFechaInv")
            {
                if (Cuenta == "FH_SYNONIX")
                {
                    // The procedure name is in brackets, which T-SQL accepts as a delimited
                    // identifier.
                    Parametros = "EXECUTE [sp_FHL_Rpt_KPIRecepcionEntradaUbicacion] '" + fechaInicio + "','" + fechaTermino + "'";
                    vParametros = "B";
                    ReporteCrystal = "B";
                    Excel = "2";
                }
            }

            if (Reporte == "EntradasOrdenCompraFechaReu")
            {
                if (Cuenta == "FH_SYNONIX")
                {
                    Parametros = "EXECUTE [sp_FHL_Rpt_KPIRecepcionEntradaUbicacionFechaReu] '" + fechaInicio + "','" + fechaTermino + "'";
                    vParametros = "B";
                    ReporteCrystal = "B";
                    Excel = "2";
                }
            }

            // The warehouse is sent as it is, without defaulting.
            if (Reporte == "LocalidadesDisponibles")
            {
                Parametros = "@ID_Almacen";
                vParametros = almacen;

                ReporteCrystal = "LocalidadesDisponibles.rpt";
            }

            // A blank or -1 warehouse defaults to 0 and a blank status to -1. One account gets a
            // direct call with yyyyMMdd dates. All others use the same eight-parameter list with
            // the SalidaCab layout.
            if (Reporte == "SalidasConcentrado")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }

                // This branch is the only one that reformats the dates; the parameter lists below
                // keep the raw text or the '' placeholder.
                if (Cuenta == "FH_HOLSTER")
                {
                    /*Aqui nos traemos la misma funcion de envio de parametos, pero como son fecha no validamos las 
                    comillas, las armamos aqui en esta validacion*/
                    if (strFecInicio.Trim().Length > 2)
                    {
                        strFecInicio = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecInicio));
                    }
                    else
                        strFecInicio = "";
                    if (strFecTermino.Trim().Length > 2)
                    {
                        strFecTermino = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecTermino));
                    }
                    else
                        strFecTermino = "";
                    // Eight positional arguments starting with the reference. The ticket goes
                    // last, quoted, and the command has no EXECUTE keyword in front of the
                    // procedure... it does; it begins with EXECUTE and the procedure name.
                    Parametros = "EXECUTE sp_FHL_Rpt_SalidaCab '" + referencia.Trim() + "','" + strFecInicio + "','" + strFecTermino
                    + "'," + estatus.Trim() + ",'es-MX',"
                                    + Id_Persona + "," + almacen + ",'" + ticket.Trim() + "'";
                    vParametros = "FHL_Rpt_SalidasConcentrado";

                    ReporteCrystal = "SalidaCon";
                    Excel = "2";
                }
                else if (Cuenta == "FH_SYNONIX")
                {
                    if (almacen.Trim() == "" || almacen.Trim() == "-1")
                    {
                        almacen = "0";
                    }
                    if (estatus.Trim() == "")
                    {
                        estatus = "-1";
                    }

                    // Eight names and eight values: reference, start, end, status, language, user,
                    // warehouse and ticket.
                    Parametros = "@Referencia,@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Almacen,@ID_Incidencia";
                    vParametros = referencia.Trim() + "," + strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX,"
                                    + Id_Persona + "," + almacen + "," + ticket.Trim();

                    ReporteCrystal = "SalidaCab.rpt";
                }
                else
                {
                    Parametros = "@Referencia,@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Almacen,@ID_Incidencia";
                    vParametros = referencia.Trim() + "," + strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX,"
                                    + Id_Persona + "," + almacen + "," + ticket.Trim();

                    ReporteCrystal = "SalidaCab.rpt";
                }
            }
            // A blank status defaults to -1. One account adds the entity group as an extra
            // trailing argument or parameter. In the spreadsheet form two other accounts may
            // append an @ID_Almacen argument through ValidaParametro. The dates keep the typed
            // text, with only the placeholder removed.
            if (Reporte == "SalidasEstatus")
            {
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (Excel == "1")
                {
                    // Cuenta is trimmed before this comparison, unlike most other account checks
                    // in this method.
                    if(Cuenta.Trim() == "FH_TELBEDOR"  )
                    {
                        

                    // GrupoEntidad is appended unquoted as the last positional argument.
                    Parametros = "EXECUTE sp_FHL_Rpt_SalidasEstaus '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                            + Id_Persona + ",'" + ticket.Trim() + "','" + referencia.Trim() + "'," + GrupoEntidad.Trim();

                    vParametros = "Salidas Estatus";

                    ReporteCrystal = "SalidaE";
                    Excel = "2";
                    }
                    else
                    {
                        Parametros = "EXECUTE sp_FHL_Rpt_SalidasEstaus '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                            + Id_Persona + ",'" + ticket.Trim() + "','" + referencia.Trim() + "'";
                        // The appended piece begins with a comma because it follows the quoted
                        // reference.
                        if (Cuenta.Trim() == "FH_IXBENO" || Cuenta.Trim() == "FH_DISTRIBUCION")
                            Parametros += ValidaParametro(",@ID_Almacen", almacen, false);

                        vParametros = "Salidas Estatus";

                        ReporteCrystal = "SalidaE";
                        Excel = "2";
                    }
                }
                else
                {
                    // The report form uses the same account split as the spreadsheet form.
                    if (Cuenta.Trim() == "FH_TELBEDOR")
                    {
                        // This branch has eight names against seven in the default branch; the
                        // group is the extra value.
                        Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Incidencia,@Referencia,@Grupo";
                        vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + ticket
                                     + "," + referencia + "," + GrupoEntidad.Trim();

                        ReporteCrystal = "SalidasEstatus.rpt";
                    }
                    else
                    {
                        Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Incidencia,@Referencia";
                        vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + ticket
                                     + "," + referencia;

                        ReporteCrystal = "SalidasEstatus.rpt";
                    }
                }
            }

            // Same structure as SalidasEstatus, calling the customer variant of the procedure and
            // labelling the result Salidas Estatus Cliente. The report form reuses the
            // SalidasEstatus layout.
            if (Reporte == "SalidasEstatusCliente")
            {
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (Excel == "1")
                {
                    if (Cuenta.Trim() == "FH_TELBEDOR")
                    {
                        Parametros = "EXECUTE sp_FHL_Rpt_SalidasEstatusCliente '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                            + Id_Persona + ",'" + ticket.Trim() + "','" + referencia.Trim() + "'," + GrupoEntidad.Trim();

                        vParametros = "Salidas Estatus Cliente";

                        ReporteCrystal = "SalidaEC";
                        Excel = "2";
                    }
                    else
                    {
                        Parametros = "EXECUTE sp_FHL_Rpt_SalidasEstatusCliente '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                            + Id_Persona + ",'" + ticket.Trim() + "','" + referencia.Trim() + "'";

                        if (Cuenta.Trim() == "FH_IXBENO" || Cuenta.Trim() == "FH_DISTRIBUCION")
                            Parametros += ValidaParametro(",@ID_Almacen", almacen, false);
                        vParametros = "Salidas Estatus Cliente";

                        ReporteCrystal = "SalidaEC";
                        Excel = "2";
                    }
                 }
                else
                {
                    if (Cuenta.Trim() == "FH_TELBEDOR")
                    {
                        Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Incidencia,@Referencia,@Grupo";
                        vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + ticket
                                     + "," + referencia + "," + GrupoEntidad.Trim();

                        ReporteCrystal = "SalidasEstatus.rpt";
                    }
                    else
                    {
                        Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Incidencia,@Referencia";
                        vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + ticket
                                     + "," + referencia;

                        ReporteCrystal = "SalidasEstatus.rpt";
                    }
                }
            }


            // Same structure again, with the shipment-status procedure. In the spreadsheet form
            // the special account is labelled Salidas Estatus and the others EstatusEnvios. The
            // report form also uses the SalidasEstatus layout.
            if (Reporte == "EstatusEnvios")
            {
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (Excel == "1")
                {
                    if (Cuenta.Trim() == "FH_TELBEDOR")
                    {
                        Parametros = "EXECUTE sp_FHL_Rpt_EstatusEnvio '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                            + Id_Persona + ",'" + ticket.Trim() + "','" + referencia.Trim() + "'," + GrupoEntidad.Trim();

                        vParametros = "Salidas Estatus";

                        ReporteCrystal = "SalidaE";
                        Excel = "2";
                    }
                    else
                    {
                        Parametros = "EXECUTE sp_FHL_Rpt_EstatusEnvio '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                            + Id_Persona + ",'" + ticket.Trim() + "','" + referencia.Trim() + "'";

                        if (Cuenta.Trim() == "FH_IXBENO" || Cuenta.Trim() == "FH_DISTRIBUCION")
                            Parametros += ValidaParametro(",@ID_Almacen", almacen, false);
                        vParametros = "EstatusEnvios";

                        ReporteCrystal = "SalidaE";
                        Excel = "2";
                    }
                }
                else
                {
                    if (Cuenta.Trim() == "FH_TELBEDOR")
                    {
                        Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Incidencia,@Referencia,@Grupo";
                        vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + ticket
                                     + "," + referencia + "," + GrupoEntidad.Trim();

                        ReporteCrystal = "SalidasEstatus.rpt";
                    }
                    else
                    {
                        Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Incidencia,@Referencia";
                        vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + ticket
                                     + "," + referencia;

                        ReporteCrystal = "SalidasEstatus.rpt";
                    }
                }
            }

            // There are no account variants: seven arguments in the spreadsheet form and seven
            // parameters otherwise. A blank status defaults to -1.
            if (Reporte == "SalidasEstatusFacturacion")
            {
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (Excel == "1")
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_SalidasEstausFacturacion '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                            + Id_Persona + ",'" + ticket.Trim() + "','" + referencia.Trim() + "'";

                    vParametros = "Salidas Estatus Facturacion";

                    ReporteCrystal = "SalidaE";
                    Excel = "2";
                }
                else
                {
                    Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Incidencia,@Referencia";
                    vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + ticket
                                 + "," + referencia;

                    ReporteCrystal = "SalidasEstatusFacturacion.rpt";
                }
            }

            // The only value is Id_Persona.
            if (Reporte == "CodigosPostales")
            {
                Parametros = "@Id_Persona";
                vParametros = Id_Persona;

                ReporteCrystal = "CodigosPostales.rpt";
            }

            // A blank reference is stored back as 0 for the manifest id, and the property keeps
            // that value.
            if (Reporte == "DesglosePallets")
            {
                // The length check trims, but the value sent below is referencia as it is.
                if (referencia.Trim().Length == 0)
                    referencia = "0";

                Parametros = "@ID_Manifiesto,@lang,@ID_PersonaUsuario,@ID_Incidencia";
                vParametros = referencia + ",es-MX," + Id_Persona + "," + ticket;

                ReporteCrystal = "DesglocePallets.rpt";
            }

            // Same defaults as EntradasDetallado.
            if (Reporte == "EntradasDetalladoPallet")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (Excel == "1")
                {
                    // In this command the status is quoted, unlike EntradasDetallado, and the
                    // dates have only the placeholder removed.
                    Parametros = "EXECUTE sp_FHL_Rpt_EntradaDet '" + ticket + "','" + referencia + "','" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "','" + estatus.Trim() + "','es-MX',"
                                + Id_Persona + "," + almacen.Trim() + "," + producto.Trim();

                    vParametros = "Entrada Detallado";

                    ReporteCrystal = "EntradaD";
                    Excel = "2";
                }
                else
                {
                    Parametros = "@Id_Incidencia,@Oen_entrada,@FechaInicio,@FechaTermino,@EstatusEntrada,@lang,@Id_Persona,@ID_AlmacenDet,@ID_Producto";
                    vParametros = ticket + "," + referencia + "," + strFecInicio + "," + strFecTermino + "," + estatus.Trim() +
                        ",es-MX," + Id_Persona + "," + almacen.Trim() + "," + producto.Trim();

                    ReporteCrystal = "EntradasDetPallet.rpt";
                }
            }

            // The defaults match SalidasDetallado, but there are no serie or account variants.
            if (Reporte == "SalidasDetalladoPallet")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }

                if (Excel == "1")
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_SalidaDetPallet '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                            + Id_Persona + "," + almacen + "," + producto + ",'" + ticket.Trim() + "','" + referencia.Trim() + "'";

                    vParametros = "Salida Detallado Pallet";

                    ReporteCrystal = "Sal";
                    Excel = "2";
                }
                else
                {
                    Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Almacen,@ID_Producto,@ID_Incidencia,@Referencia";
                    vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + almacen + "," + producto + "," + ticket.Trim() + "," + referencia.Trim();

                    ReporteCrystal = "SalidaDetPallet.rpt";
                }
            }

            // Same defaults and argument shape as Inventario, sent to the pallet procedure and
            // layout.
            if (Reporte == "InventarioValuadoPallet")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (Excel == "1")
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_InventarioPallet " + almacen + ",'" + estatus.Trim() + "','es-MX'," + Id_Persona + "," + producto.Trim();
                    vParametros = "Inventario Valuado Pallet";

                    ReporteCrystal = "Inv";
                    Excel = "2";
                }
                else
                {
                    Parametros = "@Almacen,@EstatusSalida,@lang,@Id_Persona,@ID_Producto";
                    vParametros = almacen + "," + estatus.Trim() + ",'es-MX'," + Id_Persona + "," + producto.Trim();

                    ReporteCrystal = "InventarioPallet.rpt";
                }
            }

            // Named arguments for ticket and a date range.
            if (Reporte == "NotaDeCarga")
            {
                // The dates are the typed text with only the placeholder removed, so a blank date
                // becomes ''.
                Parametros = "EXECUTE sp_FHL_Rpt_OrdenPrevioNotaCarga   @ID_Incidencia = '" + ticket.Trim()
                    + "', @fechaInicio = '" + strFecInicio.Replace("''","").Trim()
                    + "', @fechaFin = '" + strFecTermino.Replace("''","").Trim() + "'";
                vParametros = "NotaDeCarga";
                
                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Ticket, reference and dates are sent as named quoted arguments, with the placeholder
            // removed from blank dates.
            if (Reporte == "ReporteDeSeries")
            {
                Parametros = "Execute sp_FHL_Rpt_OrdenPrevioDetalleLectoraSerie  @ID_Incidencia = '" + ticket.Trim()
                    + "', @referencia = '" + referencia.Trim() + "', @fechaIni = '" + strFecInicio.Replace("''","").Trim()
                    + "', @fechaFin = '" + strFecTermino.Replace("''","").Trim() + "'";
                vParametros = "ReporteSeries";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            
            // Takes only the ticket.
            if (Reporte == "DiferenciasEscaneoEntradasMx")
            {
                Parametros = "@Id_Incidencia";
                vParametros = ticket;

                ReporteCrystal = "DiferenciasEscaneoEntradasMx.rpt";
            }

            // A blank status defaults to -1.
            if (Reporte == "ServiciosFacturacion")
            {
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }

                Parametros = "@FechaInicio,@FechaTermino,@EstatusSalida,@lang,@Id_Persona,@ID_Incidencia,@Referencia,@Grupo";
                // The eighth value, for @Grupo, is always 0.
                vParametros = strFecInicio + "," + strFecTermino + "," + estatus.Trim() + ",es-MX," + Id_Persona + "," + ticket + "," + referencia + ",0";

                ReporteCrystal = "ServiciosFacturacion.rpt";
            }

            // Seven positional arguments are followed by the named @ID_PersonaEntidad.
            if (Reporte == "DetalladoOrdenSalida")
            {
                // CuentaReporte defaults to 0 and is passed quoted.
                Parametros = "EXECUTE sp_FHL_Rpt_OrdenSalidaDetallado '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                                   + Id_Persona + ",'" + ticket.Trim() + "','" + referencia.Trim() + "'"
                                   +",@ID_PersonaEntidad = '" + CuentaReporte + "'";


                vParametros = "Ordenes Salidas Estatus";

                ReporteCrystal = "SalidaE";
                Excel = "2";
            }

            // Chooses the procedure by the database name in sBase.
            if (Reporte == "InventariosFH")
            {
                // A switch on sBase, so the three-argument overload uses whatever value an earlier
                // call stored.
                switch (sBase)
                {
                    case "FH_RENVEVEL":
                        Parametros = "EXECUTE sp_FHL_RptLevamtamientoInventario '" + referencia.Trim() + "'";
                        vParametros = "Reporte de Levantamiento de Inventario";

                        ReporteCrystal = "SalidaE";
                        Excel = "2";
                        break;

                    // Every database except the one in the case above, including an empty sBase,
                    // uses the scanner inventory procedure.
                    default:
                        Parametros = "EXECUTE sp_FHL_RPT_ScaneoInventario '" + referencia.Trim() + "'";
                        vParametros = "Inventarios FENRADEX Lectoras";

                        ReporteCrystal = "InventariosFH";
                        Excel = "2";
                        break;
                }
            }

            // The template table name is quoted as the only argument.
            if (Reporte == "PlantillaImportacion")
            {
                Parametros = "EXECUTE sp_FHL_TablaXyRelacionadas '" + tablaPlantilla + "'";
                vParametros = "PlantillaImportacion";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            

            // Only blank values default to 0 here, so -1 passes through unchanged.
            if (Reporte == "InventarioAntiguedad")
            {
                if (almacen.ToString().Trim() == "")
                {
                    almacen = "0";
                }
                if (producto.ToString().Trim() == "")
                {
                    producto = "0";
                }
                Parametros = "EXECUTE sp_FHL_Rpt_InventarioAntiguedad " + almacen.Trim() + "," + producto.Trim();
                vParametros = "InventarioAntiguedad";

                ReporteCrystal = "InventarioAntiguedad";

                // ReporteCrystal is assigned twice, and Inv is the value returned.
                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Widens the range to whole days: the parsed start gets 00:00:01 and the parsed end
            // gets 23:59:59. A date that does not parse becomes NULL.
            if (Reporte == "AsignacionDeServicios")
            {
                DateTime dtFecha = DateTime.MinValue;

                // dtFecha is reused for both TryParse calls. The concatenation is evaluated left
                // to right, so the start is formatted before the end is parsed.
                Parametros = "EXECUTE sp_FHL_Rpt_AsignacionDeServicios "
                    + (DateTime.TryParse(fechaInicio, out dtFecha) ? "'" + dtFecha.ToString("yyyyMMdd") + " 00:00:01'" : "NULL")
                    + "," + (DateTime.TryParse(fechaTermino, out dtFecha) ? "'" + dtFecha.ToString("yyyyMMdd") + " 23:59:59'" : "NULL");

                vParametros = "AsignacionDeServicios";

                ReporteCrystal = "AsignacionDeServicios";

                ReporteCrystal = "Asg";
                Excel = "2";
            }

            // The person id is the only argument and is appended unquoted.
            if (Reporte == "Empleados")
            {
                Parametros = "EXECUTE sp_FHL_Rpt_Empleados  @ID_Persona = " + Id_Persona.ToString().Trim();
                vParametros = "Empleados";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Sends only the date range, with blank dates as ''.
            if (Reporte == "EmpleadoCumple")
            {
                Parametros = "EXECUTE sp_FHL_EmpleadoCumple '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'";
                vParametros = "EmpleadosCumple";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // A blank customer filter becomes 0 and is stored back on the property.
            if (Reporte == "FacturaDistribucion")
            {
                if (ClienteFiltro.ToString().Trim() == "")
                {
                    ClienteFiltro = "0";
                }
                // The fixed leading values 2, null and 0 come before the quoted dates, and the
                // customer filter goes last, unquoted.
                Parametros = "EXECUTE sp_FHL_FacturacionEnvioCuentas 2,null,0,'" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "',"
                    + ClienteFiltro.ToString() + "  ";
                vParametros = "ReporteFacturacionDistribucion";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Every argument is named and quoted, and the option is fixed at '0'.
            if (Reporte == "EnvioValija")
            {
                Parametros = "EXECUTE sp_FHL_Rpt_EnvioDeValija @Opcion = '0',@ID_Persona = '"
                + Id_Persona.ToString().Trim() + "',@ID_Incidencia = '" + ticket.ToString().Trim()
                + "',@ID_PersonaEntidad = '" + CuentaReporte.ToString().Trim() + "'";

                vParametros = "EnvioValija";

                ReporteCrystal = "SalidaE";
                Excel = "2";
            }

            // Ticket, reference and dates are quoted; the status goes last, unquoted.
            if (Reporte == "VacacionesDetallado")
            {
                // The status is not defaulted in this block, so it is sent exactly as set.
                Parametros = "EXECUTE sp_FHL_Rpt_VacacionesDetallado @Id_incidencia = '" + ticket.ToString().Trim() 
                    + "',@Referencia = '" + referencia.ToString().Trim() 
                    + "',@FechaInicial = '" + strFecInicio.Replace("''", "") 
                    + "',@FechaFinal = '" + strFecTermino.Replace("''", "") 
                    + "',@ID_Estatus = " + estatus.ToString().Trim();

                vParametros = "VacacionesDetallado";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            if (Reporte == "CheckList")
            {
                Parametros = "EXECUTE sp_FHL_Rpt_EntradaCheckList @Id_incidencia = '" + ticket.ToString().Trim() + "'";
                vParametros = "CheckList";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            if (Reporte == "ScaneoUsuario")
            {
                Parametros = "EXECUTE sp_FHL_Rpt_ScaneoConteoUsuario @Id_incidencia = '" + ticket.ToString().Trim() + "'";
                vParametros = "ScaneoUsuario";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // This report has no parameters: both lists are empty and only the layout is set.
            if (Reporte == "CatalogoOperadoresAuxiliares")
            {
                Parametros = "";
                vParametros = "";

                ReporteCrystal = "CatalogoOperadoresAuxiliares.rpt";
            }

            // Builds one command text that holds two EXECUTE statements separated by a semicolon,
            // each given the same year filter.
            if (Reporte == "BitacoraGastosMantto")
            {
                // Removing every single quote turns the '' placeholder into an empty string.
                strFecInicio = strFecInicio.Replace("'", "");

                // A blank start leaves the procedure without arguments; otherwise only the year of
                // the parsed date is sent. DateTime.Parse throws on text that is not a date.
                Parametros = "EXECUTE sp_FHL_RPT_BitacoraMantenimientoConcentrado " + (strFecInicio.Trim() == "" ? "" : "@Año = " + DateTime.Parse(strFecInicio).ToString("yyyy"));
                Parametros += "; EXECUTE sp_FHL_RPT_BitacoraMantenimiento " + (strFecInicio.Trim() == "" ? "" : "@Año = " + DateTime.Parse(strFecInicio).ToString("yyyy"));

                vParametros = "Bitácora Gastos Mannto";

                ReporteCrystal = "Bitacora";
                Excel = "2";
            }


            // The option is fixed at 2, and only the ticket is sent.
            if (Reporte == "ListaSurtidoDetalle")
            {
                Parametros = "EXECUTE sp_FHL_ScannerSalidas @Opt = 2, @Id_incidencia = '" + ticket.ToString().Trim() + "'";
                vParametros = "ListaSurtidoDetalle";

                ReporteCrystal = "Inv";
                Excel = "2";

            }

            // All four filters are quoted, including the warehouse, status and product, and none
            // of them is defaulted first.
            if (Reporte == "InventarioConcentrado")
            {
                 Parametros = "Execute sp_FHL_Rpt_InventarioConcentrado @Almacen  = '" + almacen.Trim() + "', @EstatusSalida = '" + estatus.Trim() + "', @ID_Producto  = '" + producto.Trim() + "', @Referencia  =  '" + referencia.Trim() + "'";
                 vParametros = "InventarioConcentrado";

                 ReporteCrystal = "Inv";
                 Excel = "2";
            }

            // The option is fixed at 1, with no date range.
            if (Reporte == "VehiculoSeguimiento")
            {
                Parametros = "Execute sp_FHL_VehiculoSeguimiento  @opcion   = 1";
                vParametros = "VehiculoSeguimiento";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // The dates are the typed text, with only the placeholder removed.
            if (Reporte == "InventarioHistorico")
            {
                Parametros = "Execute sp_FHL_Rpt_InventarioHistorico @fechaInicio  = '" + strFecInicio.Replace("''","") + "', @fechaFin = '" + strFecTermino.Replace("''","") + "'";
                vParametros = "InventarioHistorico";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Takes only the quoted ticket.
            if (Reporte == "OrdenEntradaDetalleAfectado")
            {
                Parametros = "Execute sp_FHL_Rpt_OrdenEntradaDetalladoDiferencias '" + ticket.Trim() + "'";
                vParametros = "FH_WebRpt_ServiciosEntradaDetalladoAfectado";


                ReporteCrystal = "ServicioEntradas";
                Excel = "2";
            }


            // Same procedure and option as VehiculoSeguimiento, with a date range added.
            if (Reporte == "VerificarSeguimientoVehiculo")
            {
                Parametros = "Execute  sp_FHL_VehiculoSeguimiento @opcion = 1, @fechaInicio = '" + strFecInicio.Replace("''", "") + "', @fechaFin = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "VerificarSeguimientoVehiculo";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // @tipo is fixed at 0; the user and CuentaReporte are quoted.
            if (Reporte == "ConsultaTarifas")
            {
                Parametros = "Execute sp_FHL_RPT_ConsultaTarifas @tipo = 0 , @ID_Persona  = '"
                    + Id_Persona.ToString().Trim() + "', @ID_PersonaEntidad = '"
                    + CuentaReporte.ToString().Trim() + "'";
                vParametros = "ConsultaTarifas";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // The single parameter's value comes from referencia, trimmed.
            if (Reporte == "ProductoLiberado")
            {
                Parametros = "@TarimaFH";
                vParametros = referencia.ToString().Trim();

                ReporteCrystal = "RptProductoTerminado.rpt";
            }

            // The single parameter is filled from referencia, trimmed.
            if (Reporte == "MaterialApartado")
            {
                Parametros = "@TicketSalida";
                vParametros = referencia.ToString().Trim();

                ReporteCrystal = "RptMaterialApartado.rpt";
            }

            // Reference and ticket are sent as named quoted arguments. The production inconformity
            // reports below follow the same pattern.
            if (Reporte == "DiferenciasEscaneoProduccion")
            {
                Parametros = "Execute sp_FHL_Rpt_DiferenciasEscanerProduccion  @Referencia  =  '" + referencia.Trim() + "', @ID_Incidencia  =  '" + ticket.Trim() + "'";
                vParametros = "DiferenciasEscaneoProduccion";

                ReporteCrystal = "SalidaE";
                Excel = "2";
            }

            if (Reporte == "EscaneoPackinglist")
            {
                Parametros = "Execute sp_FHL_Rpt_EscanerProduccionPackinList  @Referencia  =  '" + referencia.Trim() + "', @ID_Incidencia =  '" + ticket.Trim() + "'";
                vParametros = "EscaneoPackingList";

                ReporteCrystal = "SalidaE";
                Excel = "2";
            }

            if (Reporte == "EscaneoMaquilaDetallado")
            {
                Parametros = "Execute sp_FHL_Rpt_EscanerProduccionMaquilaDetallado  @Referencia  =  '" + referencia.Trim() + "', @ID_Incidencia  =  '" + ticket.Trim() + "'";
                vParametros = "EscaneoMaquilaDetallado";

                ReporteCrystal = "SalidaE";
                Excel = "2";
            }

            // The same reference is passed as all three named arguments.
            if (Reporte == "ConsultaSplit")
            {
                Parametros = "Execute sp_FHL_RPT_Subdivision  @GuiaMaster = '" + referencia.Trim() + "', @GuiaHouse = '" + referencia.Trim() + "', @Control = '" + referencia.Trim() + "'";
                vParametros = "ConsultaSplit";

                ReporteCrystal = "EntradaD";
                Excel = "2";
            }

            // The dates are trimmed and quoted without removing the placeholder.
            if (Reporte == "LicenciaManejo")
            {
                // A blank date arrives as four single quotes, which T-SQL reads as a string
                // holding one quote character.
                Parametros = "Execute sp_FHL_Rpt_LicenciaManejo @FechaInicio = '" + strFecInicio.Trim() + "', @FechaTermino = '" + strFecTermino.Trim() + "'";
                vParametros = "LicenciaManejo";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // This report has no arguments.
            if (Reporte == "LicenciaManejoDetalle")
            {
                Parametros = "Execute sp_FHL_Rpt_LicenciaManejoDetalle ";
                vParametros = "LicenciaManejoDetalle";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Reference and ticket are named and quoted.
            if (Reporte == "InconformidadesDetalle")
            {
                Parametros = "Execute sp_FHL_EscanerProduccionInconformidadesDetalle  @Referencia  =  '" + referencia.Trim() + "', @ID_Incidencia =  '" + ticket.Trim() + "'";
                vParametros = "InconformidadesDetalle";

                ReporteCrystal = "SalidaE";
                Excel = "2";

            }

            if (Reporte == "Inconformidades")
            {
                Parametros = "Execute sp_FHL_EscanerProduccionInconformidades  @Referencia  =  '" + referencia.Trim() + "', @ID_Incidencia =  '" + ticket.Trim() + "'";
                vParametros = "Inconformidades";

                ReporteCrystal = "SalidaE";
                Excel = "2";
            }

            // The dates are quoted as they are, so a blank one becomes four quotes, just as in
            // LicenciaManejo.
            if (Reporte == "OrdenSalidaDetalleIncidenciaRelaccion")
            {
                Parametros = "Execute sp_FHL_Rpt_OrdenSalidaDetalleIncidenciaRelaccion  @ID_Incidencia = '" + ticket.Trim() + "', @FechaInicio = '" + strFecInicio.Trim() + "', @FechaTermino = '" + strFecTermino.Trim() + "'";
                vParametros = "OrdenSalidaDetalleIncidenciaRelaccion";

                ReporteCrystal = "SalidaE";
                Excel = "2";
            }

            // A filled date is parsed and wrapped in quotes as yyyyMMdd. A blank one keeps the ''
            // placeholder, which is already an empty string literal, so both forms can go straight
            // into the command.
            if (Reporte == "validacionDeSalidas")
            {
                // This check reads fechaInicio while the parse reads strFecInicio; both hold the
                // same trimmed text when the date is not blank.
                if (fechaInicio.Trim().Length > 0)
                    strFecInicio = "'" + string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecInicio)) + "'";

                if (fechaTermino.Trim().Length > 0)
                    strFecTermino = "'" + string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecTermino)) + "'";

                // The dates are not quoted again here, because the step above already supplied the
                // quotes.
                Parametros = "Execute sp_FHL_Rpt_ValidacionSalidas @FechaInicio = " + strFecInicio.Trim() + ", @FechaTermino = " + strFecTermino.Trim() + ", @ID_Incidencia = '" + ticket.Trim() + "', @Referencia = '" + referencia.Trim() + "'";
                vParametros = "validacionDeSalidas";

                ReporteCrystal = "EntradaD";
                Excel = "2";
            }

            // This report has no arguments.
            if (Reporte == "OrdenSalidaDetalleApartadoLectora")
            {
                Parametros = "Execute sp_FHL_Rpt_OrdenSalidaDetalleApartadoLectora ";
                vParametros = "OrdenSalidaDetalleApartadoLectora";

                ReporteCrystal = "EntradaD";
                Excel = "2";
            }
            // The same block appears twice with identical assignments.
            if (Reporte == "OrdenSalidaDetalleApartadoLectora")
            {
                Parametros = "Execute sp_FHL_Rpt_OrdenSalidaDetalleApartadoLectora ";
                vParametros = "OrdenSalidaDetalleApartadoLectora";

                ReporteCrystal = "EntradaD";
                Excel = "2";
            }

            // Sends only the date range, with blank dates as ''.
            if (Reporte == "Rendimientos")
            {
                Parametros = "EXECUTE sp_FHL_RPT_Rendimientos @FechaInicio = '" + strFecInicio.Replace("''", "") + "', @FechaTermino = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "Rendimientos";

                ReporteCrystal = "Rendimientos";
                Excel = "2";
            }

            // This second InventarioConteo block runs after the first. The property defaults here
            // take effect again.
            if (Reporte == "InventarioConteo")
            {
                if (localidad.Trim() == "" || localidad.Trim() == "-1")
                {
                    localidad = "";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (RegConteo.Trim() == "" || RegConteo.Trim() == "-1")
                {
                    RegConteo = "0";
                }
                if (UsuarioRegConteo.Trim() == "" || UsuarioRegConteo.Trim() == "-1")
                {
                    UsuarioRegConteo = "0";
                }


                // This branch only runs when Excel is 1, and the first InventarioConteo block has
                // already set it to 2 in that case, so the command built here is not the one
                // returned.
                if (Excel == "1")
                {

                    Parametros = "EXECUTE sp_FHL_ScaneoInventarioReporte " + RegConteo.Trim() + "," + UsuarioRegConteo.Trim() + "," + producto.Trim() + ",'" + localidad.Trim() + "'";
                    vParametros = "InventarioConteo";

                    ReporteCrystal = "SalidaE";
                    Excel = "2";
                }
            }


            // The dates are quoted as they are, so a blank one becomes four quotes.
            if (Reporte == "TransferenciaAduana")
            {
                Parametros = "Execute sp_FHL_RPT_TransferenciaAduana @FechaConfrontaInicio = '" + strFecInicio.Trim() + "', @FechaConfrontaTermino = '" + strFecTermino.Trim() + "'";
                vParametros = "TransferenciaAduana";

                ReporteCrystal = "FacturacionProduccion";
                Excel = "2";
            }

            // The id is always null.
            if (Reporte == "MetricasCalidad")
            {

                Parametros = "EXECUTE sp_FHL_Rpt_Produccion_MetricosCalidad @ID_Incidencia = null";
                vParametros = "ProduccionMetricosCalidad";

                ReporteCrystal = "Pro";
                Excel = "2";
            }

            // The three optional filters are produced by ValidaParametro.
            if (Reporte == "Incoming")
            {
                // TrimStart drops any leading comma from the joined pieces, so the argument list
                // never starts with a comma.
                Parametros = "exec sp_FHL_Rpt_Incoming " +
                    (ValidaParametro("@ID_Incidencia", ticket, true) +
                    ValidaParametro(",@FechaInicio", fechaInicio, true) +
                    ValidaParametro(",@FechaTermino", fechaTermino, true)).TrimStart(',');

                vParametros = "Incoming";

                ReporteCrystal = "Inc";
                Excel = "2";
            }


            // The option is always 4, and the warehouse is added through ValidaParametro.
            if (Reporte == "Localidades")
            {
                Parametros = "exec sp_FHL_Localidad " +
                    ValidaParametro("@OptWeb", "4", false) +
                    ValidaParametro(",@ID_Almacen", almacen, false);

                vParametros = "RPT_Localidades";

                ReporteCrystal = "Loc";
                Excel = "2";
            }


            // Takes only the ticket through ValidaParametro.
            if (Reporte == "Prorrateo")
            {
                Parametros = "exec spFHL_Rpt__Prorrateo " +
                    ValidaParametro("@ID_Incidencia", ticket, true);

                vParametros = "Prorrateo";

                ReporteCrystal = "Pro";
                Excel = "2";
            }

            // A warehouse of -1 means no filter, and then no argument is added. This block appears
            // again later with the same result.
            if (Reporte == "Inventory")
            {
                Parametros = "exec sp_FHL_RPT_Inventory " +
                    (almacen != "-1" ? ValidaParametro("@Almacen", almacen, true) : "");

                vParametros = "Inventory";

                ReporteCrystal = "Inv";
                Excel = "2";
            }


            // Two later UnloadGuied blocks set Parametros to the plain @TickedSalida name, so the
            // text built here is replaced before the method returns.
            if (Reporte == "UnloadGuied")
            {
                Parametros = "@TickedSalida = '5610-1'";
                vParametros = ticket;

                ReporteCrystal = "Unload_Guied.rpt";
            }


            // Only two database names produce output. For any other sBase nothing is assigned for
            // this report.
            if (Reporte == "Remision")
            {
                // The first case uses a parameter list with a .rpt layout; the second builds a
                // command.
                switch (sBase)
                {
                    case "FH_CISCOTELMEX":
                        Parametros = "@ID_Incidencia";
                        vParametros = ticket;
                        ReporteCrystal = "OrdenRemision_CalranexDallatec.rpt";
                        break;

                    case "FH_ELVERIX":
                        // A blank or null ticket or delivery key becomes NULL rather than an empty
                        // string.
                        Parametros = "EXEC sp_FHL_RPT_OrdenSalida_Remision @ID_Incidencia = "
                            + (ticket != null && ticket.Trim().Length > 0 ? "'" + ticket.Trim() + "'" : "NULL")
                            + ",@Ocd_ClaveEntrega = "
                            + (referencia != null && referencia.Trim().Length > 0 ? "'" + referencia.Trim() + "'" : "NULL");
                        vParametros = "Remision";
                        ReporteCrystal = "Remision";
                        Excel = "2";
                        break;
                }
            }

            // Ticket and reference are named and quoted.
            if (Reporte == "ReubicacionDetalle")
            {
                Parametros = "Execute sp_FHL_RptOrdenReubicacion  @ID_Incidencia=  '" + ticket.Trim() + "', @Referencia   =  '" + referencia.Trim() + "'";
                vParametros = "ReubicacionDetalle";

                ReporteCrystal = "Sal";
                Excel = "2";
            }

            // The trimmed warehouse is the only value.
            if (Reporte == "LocalidadesPorAlmacen")
            {
                Parametros = "@ID_Almacen";
                vParametros = almacen.Trim();

                ReporteCrystal = "ReubicacionPasillo.rpt";
            }


            if (Reporte == "ReubicacionReporte")
            {
                Parametros = "@ID_Incidencia";
                vParametros = ticket;

                ReporteCrystal = "ReubicacionReporte.rpt";
            }
            // referencia is sent as the user filter.
            if (Reporte == "InventarioIngeniero")
            {
                Parametros = "Execute sp_FHL_Rpt_InventarioIngeniero  @Ing_Usuario=  '" + referencia.Trim() + "'";
                vParametros = "InventarioIngeniero";

                ReporteCrystal = "Inv";
                Excel = "2";
            }
            






            // Para ordenes de salida
            if (Reporte == "WareHouseReceipt")
            {
                // The same ticket fills both parameter slots, which share one name.
                Parametros = "@ID_Incidencia,@ID_Incidencia";
                vParametros = ticket + "," + ticket;

                ReporteCrystal = "WAREHOUSE_RECEIPT.rpt";
            }

            // This later block replaces the text set by the first UnloadGuied block.
            if (Reporte == "UnloadGuied")
            {
                Parametros = "@TickedSalida";
                vParametros = ticket;

                ReporteCrystal = "Unload_Guied.rpt";
            }

            if (Reporte == "Inventory")
            {
                Parametros = "exec sp_FHL_RPT_Inventory " +
                    (almacen != "-1" ? ValidaParametro("@Almacen", almacen, true) : "");

                vParametros = "Inventory";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Four parameters: start, end, ticket and warehouse.
            if (Reporte == "OutboundActivityReport")
            {
                Parametros = "@FechaInicio,@FechaFin,@id_incidencia,@id_almacen";
                // The ticket is wrapped in quotes inside the value list. The dates are the raw
                // text or the '' placeholder, and the warehouse is not defaulted.
                vParametros = strFecInicio + "," + strFecTermino + ",'" + ticket + "'," + almacen;

                ReporteCrystal = "Outbound Activity Report.rpt";
            }

            // Repeats the earlier WareHouseRelease block with the same values.
            if (Reporte == "WareHouseRelease")
            {

                Parametros = "@id_incidencia";
                vParametros = ticket;

                ReporteCrystal = "WareHouse_Release.rpt";
            }


            // The KPI blocks share one pattern: Tipo unquoted as @Tipo, ticket and reference
            // quoted, and dates as typed with the placeholder removed. They set no ReporteCrystal,
            // so the caller's value, or one an earlier block set, comes back together with Excel
            // 2.
            if (Reporte == "KPIRecepcionEmbarque")
            {
                Parametros = "EXEC sp_FHL_Rpt_KPIRecepcionEmbarque  @Tipo = " + Tipo.ToString().Trim()
                    + ", @ID_Incidencia ='" + ticket.Trim() + "', @Referencia = '" + referencia.Trim()
                    + "', @FechaInicio = '" + strFecInicio.Replace("''", "")
                    + "', @FechaTermino = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "KPI_RecepcionEmbarque";

                Excel = "2";
            }


            // Same arguments as KPIRecepcionEmbarque, sent to the order-picking procedure.
            if (Reporte == "KPISurtidoOrden")
            {
                Parametros = "EXEC sp_FHL_Rpt_KPISurtidoOrden  @Tipo = " + Tipo.ToString().Trim()
                    + ", @ID_Incidencia ='" + ticket.Trim() + "', @Referencia = '" + referencia.Trim()
                    + "', @FechaInicio = '" + strFecInicio.Replace("''", "")
                    + "', @FechaTermino = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "KPI_SurtidoDeOrdenes";

                Excel = "2";
            }


            // Same arguments again, for picking reliability.
            if (Reporte == "KPIConfiabilidadSurtido")
            {
                Parametros = "EXEC sp_FHL_Rpt_KPIConfiabilidadSurtidoOrden  @Tipo = " + Tipo.ToString().Trim()
                    + ", @ID_Incidencia ='" + ticket.Trim() + "', @Referencia = '" + referencia.Trim()
                    + "', @FechaInicio = '" + strFecInicio.Replace("''", "")
                    + "', @FechaTermino = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "KPI_ConfiabilidadSurtidoOrden";

                Excel = "2";
            }

            // Same arguments, for the transport loading procedure.
            if (Reporte == "KPICargaUnidadesTransporte")
            {
                Parametros = "EXEC sp_FHL_Rpt_KPICargaUnidadesTransporte  @Tipo = " + Tipo.ToString().Trim()
                    + ", @ID_Incidencia ='" + ticket.Trim() + "', @Referencia = '" + referencia.Trim()
                    + "', @FechaInicio = '" + strFecInicio.Replace("''", "")
                    + "', @FechaTermino = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "KPI_CargaUnidadesTransporte";

                Excel = "2";
            }

            // Same arguments, for the cyclic count program and its reliability just below.
            if (Reporte == "KPIProgramaCiclico")
            {
                Parametros = "EXEC sp_FHL_Rpt_KPIProgramaConteoCiclico  @Tipo = " + Tipo.ToString().Trim()
                    + ", @ID_Incidencia ='" + ticket.Trim() + "', @Referencia = '" + referencia.Trim()
                    + "', @FechaInicio = '" + strFecInicio.Replace("''", "")
                    + "', @FechaTermino = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "KPI_ProgramaConteosCiclicos";

                Excel = "2";
            }

            if (Reporte == "KPIConfiabilidadCiclico")
            {
                Parametros = "EXEC sp_FHL_Rpt_KPIConfiabilidadConteoCiclico  @Tipo = " + Tipo.ToString().Trim()
                    + ", @ID_Incidencia ='" + ticket.Trim() + "', @Referencia = '" + referencia.Trim()
                    + "', @FechaInicio = '" + strFecInicio.Replace("''", "")
                    + "', @FechaTermino = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "KPI_ConfiabilidadConteosCiclicos";

                Excel = "2";
            }

            if (Reporte == "KPIConfiabilidadWallToWall")
            {
                Parametros = "EXEC sp_FHL_Rpt_KPIConfiabilidadInventarioWallToWall  @Tipo = " + Tipo.ToString().Trim()
                    + ", @ID_Incidencia ='" + ticket.Trim() + "', @Referencia = '" + referencia.Trim()
                    + "', @FechaInicio = '" + strFecInicio.Replace("''", "")
                    + "', @FechaTermino = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "KPI_ConfiabilidadInventarioWallToWall";

                Excel = "2";
            }

            // This report has no arguments.
            if (Reporte == "ProductoCat")
            {
                Parametros = "Execute sp_FHL_Rpt_ProductoCat ";
                vParametros = "ProductoCat";

                ReporteCrystal = "ProductoCat";
                Excel = "2";
            }

            // Sends only Tipo and the date range; there is no ticket or reference.
            if (Reporte == "KPISystemToSystem")
            {
                Parametros = "EXEC sp_FHL_Rpt_KPISystemToSystem  @Tipo = " + Tipo.ToString().Trim()
                    + ", @FechaInicio = '" + strFecInicio.Replace("''", "")
                    + "', @FechaTermino = '" + strFecTermino.Replace("''", "") + "'";
                vParametros = "KPI_SystemToSystem";

                Excel = "2";
            }

            // This report has no arguments.
            if (Reporte == "ManifiestoSinComprobar")
            {
                Parametros = "EXECUTE sp_FHL_RPT_ManifiestoSinComprobar " ;
                vParametros = "ManifiestoSinComprobar";

                ReporteCrystal = "ManifiestoSinComprobar";
                Excel = "2";
            }

            // The third UnloadGuied block sets the same values as the second.
            if (Reporte == "UnloadGuied")
            {
                Parametros = "@TickedSalida";
                vParametros = ticket;

                ReporteCrystal = "Unload_Guied.rpt";
            }

            // Like ControlEquipoReparado, a blank date becomes NULL, and filled dates are parsed
            // and quoted as yyyyMMdd.
            if (Reporte == "Recepcion/Embarque")
            {
                String paramFecInicio = (fechaInicio.Length == 0 ? "NULL" : "'" + string.Format("{0:yyyyMMdd}", DateTime.Parse(fechaInicio)) + "'");
                String paramFecTermino = (fechaTermino.Length == 0 ? "NULL" : "'" + string.Format("{0:yyyyMMdd}", DateTime.Parse(fechaTermino)) + "'");

                Parametros = "EXECUTE sp_FHL_RptOrdenRecepcionEmbarque @fechaInicio=" + paramFecInicio + ",@FechaTermino=" + paramFecTermino;
                vParametros = "TiemposCargaDescarga";

                ReporteCrystal = "TiemposCargaDescarga";
                Excel = "2";
            }
           
            // Only the spreadsheet form exists.
            if (Reporte == "Lineas")
            {
                if (Excel == "1")
                {

                    // The procedure is named with a server and database prefix, so it runs there
                    // rather than in the default database. Both status filters are fixed at 1.
                    Parametros = "EXECUTE [reportdb.example].FH_Gestion..FHLsp_RptEmpleadosFH_Mobile "
                        + ValidaParametro("@per_Estatus","1",false)
                        + ValidaParametro(",@ID_Estatus","1",false);

                    vParametros = "FH_WebRpt_EmpleadosAsignadosFH_Mobile.es-MX";

                    ReporteCrystal = "Persona";
                    Excel = "2";
                }
            }

            #region SynonixInventarios
            // The ticket and the raw dates, trimmed, are quoted, so a blank date is sent as ''.
            if (Reporte == "InventarioLectora")
            {
                Parametros = "EXECUTE sp_FHL_Rpt_EscaneoLectora @ID_Incidencia = '" + ticket.ToString().Trim() 
                    +"', @FechaInicio = '" + fechaInicio.ToString().Trim() + "', @FechaFin = '" 
                    + fechaTermino.ToString().Trim() + "'";

                vParametros = "InventarioLectora";

                ReporteCrystal = "Lec";
                Excel = "2";
            }
            #endregion

            #region FacturacionRevision
            // Instead of returning a command, this block has the order object generate the report
            // data itself.
            if (Reporte == "FacturaRevision")
            {

                // The order object is created for the account in Cuenta, with two empty strings.
                clsMELVIFEN_Ax_OrdenCompra ordenCompra = new clsMELVIFEN_Ax_OrdenCompra(Cuenta,"","");

                // The company comes from the inherited ID_PersonaEntidad value.
                ordenCompra.Oc_ID_Empresa = ID_PersonaEntidad;
                // Each date is copied only when it parses, so an unparsable date leaves the order
                // object's own value in place.
                if (DateTime.TryParse(fechaInicio, out dtParse))
                    ordenCompra.Oc_FechaAlta = dtParse;
                if (DateTime.TryParse(fechaTermino, out dtParse))
                    ordenCompra.Oc_FechaEntrega = dtParse;


                // Parametros is not touched here, so Params returns whatever was built before,
                // which is empty unless another block matched.
                ordenCompra.GeneraDatos_OrdenCompra_Reporte();

                vParametros = "FacturaRevision";

                ReporteCrystal = "Inv";
                Excel = "2";
            }
            #endregion
            #region SynonixMantenimiento

            // Builds @Tipo, @Color and @ID_Estatus, adds the session user, then the two optional
            // dates through validarParametro, and passes the joined text through
            // RemoverUltimaComa.
            if (Reporte == "MntEmbarqueCargaUnidades")
            {
                // Single quotes are removed from the color and status. Reading
                // HttpContext.Current.Session needs a live web request with session state; outside
                // one, Current is null and this line throws.
                Parametros = "Execute sp_FHL_Mnt_OrdenEmbarque " +
                clsFHL_ClaseBase.RemoverUltimaComa(" @Tipo = " + Tipo.ToString().Trim()
                    + ", @Color = '" + Color.ToString().Trim().Replace("'", "") + "', @ID_Estatus = " + estatus.ToString().Trim().Replace("'", "")
                    + ",@ID_PersonaUsuario =" + HttpContext.Current.Session["ID_Persona"].ToString().Trim()
                    + ","
                    + validarParametro("@FechaInicio",Valida_Fecha(strFecInicio, "Inicio"),true) 
                    + validarParametro("@FechaTermino", Valida_Fecha(strFecTermino, "Termino"),true));
                vParametros = "MntEmbarqueCargaUnidades";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Same shape as the shipment version, but the user comes from Id_Persona with quotes
            // removed rather than from the session.
            if (Reporte == "MntSalidaApartado")
            {
                Parametros = "Execute sp_FHL_Mnt_OrdenSalida " +
                clsFHL_ClaseBase.RemoverUltimaComa(" @Tipo = " + Tipo.ToString().Trim()
                + ", @Color = '" + Color.ToString().Trim().Replace("'", "") + "', @ID_Estatus = " + estatus.ToString().Trim().Replace("'", "")
                + ", @ID_PersonaUsuario = " + Id_Persona.Trim().Replace("'", "")
                + ","
                + validarParametro("@FechaInicio",Valida_Fecha(strFecInicio, "Inicio"),true) 
                + validarParametro("@FechaTermino", Valida_Fecha(strFecTermino, "Termino"),true));
                vParametros = "MntSalidaApartado";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Same arguments without any user.
            if (Reporte == "MntSalidaAfectado")
            {
                Parametros = "Execute sp_FHL_Mnt_OrdenSalida " +
                clsFHL_ClaseBase.RemoverUltimaComa(" @Tipo = " + Tipo.ToString().Trim()
                + ", @Color = '" + Color.ToString().Trim().Replace("'", "") + "', @ID_Estatus = " + estatus.ToString().Trim().Replace("'", "")
                + ","
                + validarParametro("@FechaInicio",Valida_Fecha(strFecInicio, "Inicio"),true) 
                + validarParametro("@FechaTermino", Valida_Fecha(strFecTermino, "Termino"),true));
                vParametros = "MntSalidaAfectado";
                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Same as the shipment version for the reception procedure, with the user taken from
            // the session.
            if (Reporte == "MntRecepcionDescarga")
            {
                Parametros = "Execute sp_FHL_Mnt_OrdenRecepcion " +
                clsFHL_ClaseBase.RemoverUltimaComa(" @Tipo = " + Tipo.ToString().Trim()
                + ", @Color = '" + Color.ToString().Trim().Replace("'", "") + "', @ID_Estatus = " + estatus.ToString().Trim().Replace("'", "")
                + ",@ID_PersonaUsuario =" + HttpContext.Current.Session["ID_Persona"].ToString().Trim()
                + ","
                + validarParametro("@FechaInicio",Valida_Fecha(strFecInicio, "Inicio"),true) 
                + validarParametro("@FechaTermino", Valida_Fecha(strFecTermino, "Termino"),true));
            
                vParametros = "MntRecepcionDescarga";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Builds the list by hand instead of through validarParametro.
            if (Reporte == "MntRecepcionAfectado")
            {
                // The dates go in unquoted and as received, so a blank date becomes an empty
                // string literal from the placeholder, and a typed date must already form a valid
                // SQL value.
                Parametros = "Execute sp_FHL_Mnt_OrdenRecepcion  @Tipo = " + Tipo.ToString().Trim() + ", @FechaInicio = " + strFecInicio.Trim()
                + ", @FechaTermino = " + strFecTermino.Trim() + ", @Color = '" + Color.ToString().Trim().Replace("'", "") + "', @ID_Estatus = " + estatus.ToString().Trim().Replace("'", "");
                vParametros = "MntRecepcionAfectado";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Same arguments as MntRecepcionDescarga, with a different label.
            if (Reporte == "MntRecepcionReubicar")
            {
                Parametros = "Execute sp_FHL_Mnt_OrdenRecepcion " +
                clsFHL_ClaseBase.RemoverUltimaComa(" @Tipo = " + Tipo.ToString().Trim()
                    + ", @Color = '" + Color.ToString().Trim().Replace("'", "") + "', @ID_Estatus = " + estatus.ToString().Trim().Replace("'", "")
                    + ",@ID_PersonaUsuario =" + HttpContext.Current.Session["ID_Persona"].ToString().Trim()
                    + ","
                    + validarParametro("@FechaInicio",Valida_Fecha(strFecInicio, "Inicio"),true) 
                    + validarParametro("@FechaTermino", Valida_Fecha(strFecTermino, "Termino"),true));

                vParametros = "MntRecepcionReubicar";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // The start gets 00:00 and the end 23:59 before parsing.
            if (Reporte == "MntArribo")
            {
                if (strFecInicio.ToString().Trim() != "")
                {
                    // EvaluaFecha expects dd/MM/yyyy. Text that does not match comes back as
                    // DateTime.MinValue and is formatted like any other date; a match is quoted as
                    // yyyyMMdd HH:mm.
                    strFecInicio = EvaluaFecha(strFecInicio, "00:00").ToString("yyyyMMdd HH:mm");
                    strFecInicio = "'" + strFecInicio + "'";
                }
                else
                {
                    strFecInicio = "NULL";
                }

                if (strFecTermino.ToString().Trim() != "")
                {
                    strFecTermino = EvaluaFecha(strFecTermino, "23:59").ToString("yyyyMMdd HH:mm");
                    strFecTermino = "'" + strFecTermino + "'";
                }
                else
                {
                    strFecTermino = "NULL";
                }

                // The reference is trimmed and quoted.
                Parametros = "EXECUTE sp_FHL_Mnt_Arribo @FechaInicio = " + strFecInicio + ",@FechaTermino = " + strFecTermino + ",@Referencia = '" + referencia.ToString().Trim() + "'";
                vParametros = "MntArribo";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Tipo, color and status are sent as explicit NULL, the dates go in unquoted, and the
            // user comes from the session.
            if (Reporte == "MntGeneral")
            {
                Parametros = "Execute sp_FHL_Mnt_SeguimientoOperaciones  @Tipo = NULL, @FechaInicio = " + strFecInicio.Trim() + ", @FechaTermino = " + strFecTermino.Trim()
                                + ", @Color = NULL, @ID_Estatus = NULL, @ID_PersonaUsuario =  " + HttpContext.Current.Session["ID_Persona"].ToString();
                vParametros = "MntGeneral";

                ReporteCrystal = "Inv";
                Excel = "2";
            }
            #endregion

            #region Embarques
            // Tipo and MostrarLog are fixed at 1, and Error and ErrorDesc at NULL; only the ticket
            // varies.
            if (Reporte == "EmbarqueLectora")
            {
                Parametros = "EXECUTE sp_FHL_RPT_OrdenSalidaDetLectoraPallet  @Tipo = 1 , @ID_Incidencia = '" + ticket.ToString().Trim()
                + "', @Error = NULL , @ErrorDesc = NULL , @MostrarLog = 1 ";

                vParametros = "EmbarqueLectora";

                ReporteCrystal = "Inv";
                Excel = "2";
            }
            #endregion

            // This first block sends only a start date. A second OrdenSalidaNoOrdenCompra block
            // further down replaces Parametros with a version that has both start and end, and
            // that one is returned.
            if (Reporte == "OrdenSalidaNoOrdenCompra")
            {
                DateTime dtFecha = DateTime.MinValue;
                Parametros = "EXECUTE sp_FHL_OrdenSalidaNoOrdenCompra @FechaInicio = " + (DateTime.TryParse(fechaInicio, out dtFecha) ? "'" + dtFecha.ToString("yyyyMMdd") + " 00:00:01'" : "NULL");

                vParametros = "OrdenSalidaNoOrdenCompra";
                Excel = "2";
            }

            // This report has no arguments and no layout code.
            if (Reporte == "ProductoRelacion")
            {
                Parametros = "EXECUTE sp_FHL_RPT_ProductoRelacion ";
                vParametros = "ProductoRelacion";
                Excel = "2";
            }

            // Like AsignacionDeServicios, the range is widened to 00:00:01 and 23:59:59, and an
            // unparsable date becomes NULL.
            if (Reporte == "OrdenSalidaRelacionDestinoCajaEstilo")
            {
                DateTime dtFecha = DateTime.MinValue;
                Parametros = "EXECUTE sp_FHL_RPT_OrdenSalidaRelacionDestinoCajaEstilo"
                    + " @FechaInicio = " + (DateTime.TryParse(fechaInicio, out dtFecha) ? "'" + dtFecha.ToString("yyyyMMdd") + " 00:00:01'" : "NULL")
                    + ",@FechaTermino = " + (DateTime.TryParse(fechaTermino, out dtFecha) ? "'" + dtFecha.ToString("yyyyMMdd") + " 23:59:59'" : "NULL");

                vParametros = "OrdenSalidaRelacionDestinoCajaEstilo";

                ReporteCrystal = "OrdenSalidaRelacionDestinoCajaEstilo";
                Excel = "2";
            }


            // This report has no arguments.
            if (Reporte == "ProductoPrecio")
            {
                Parametros = "EXECUTE sp_FHL_RPT_ProductoPrecio ";
                vParametros = "ProductoPrecio";

                ReporteCrystal = "ProductoPrecio";
                Excel = "2";
            }

            // Sets only the label, the code and the flag. Parametros keeps whatever was built
            // before, which is empty unless another block matched.
            if (Reporte == "Mnt_Recibido")
            {
                vParametros = "MntRecibido";

                ReporteCrystal = "Inv";
                Excel = "2";
            }

            // Every argument is taken from oOrdenSalida, which the caller must fill first. The
            // inner braces only open a nested scope.
            if (Reporte == "MntSalida_Embarque")
            {

                {
                    // The dates are converted with ToString before Valida_Fecha, so their text
                    // depends on the type of those properties and the current culture.
                    Parametros = "Execute sp_FHL_Mnt_OrdenSalida " +
                   clsFHL_ClaseBase.RemoverUltimaComa(
                   validarParametro("@Tipo", oOrdenSalida.Tipo,false)
                   + validarParametro("@FechaInicio", Valida_Fecha(oOrdenSalida.FechaInicio.ToString(), "Inicio"), true)
                   + validarParametro("@FechaTermino", Valida_Fecha(oOrdenSalida.FechaTermino.ToString(), "Termino"), true)
                   + validarParametro("@Color", oOrdenSalida.Color,true)
                   + validarParametro("@ID_Estatus", oOrdenSalida.ID_Estatus.ToString(),false)   
                   + validarParametro("@ID_PersonaUsuario", oOrdenSalida.ID_PersonaUsuario.ToString(),false)
                   + validarParametro("@ID_IncidenciaEmbarque", oOrdenSalida.ID_IncidenciaOrdenEmbarque,true)
                   + validarParametro("@ID_Estatus_Embarque", oOrdenSalida.ID_Estatus_Embarque.ToString(),false));
                    vParametros = "MntSalida_Embarque";

                    ReporteCrystal = "Inv";
                    Excel = "2";
                }

            }

            // Same shape as KardexIngeniero: the warehouse unquoted and the location quoted.
            if (Reporte == "KardexLocalidad")
            {
                Parametros = "EXECUTE sp_FHL_Rpt_Kardex_Localidad " + almacen.Trim() + ",'" + localidad.Trim() + "'";
                vParametros = "Kardex Localidad";

                ReporteCrystal = "KardexIng";
                Excel = "2";
            }


            // This is the later of the two OrdenSalidaNoOrdenCompra blocks, so its start-and-end
            // command replaces the earlier start-only one.
            if (Reporte == "OrdenSalidaNoOrdenCompra")
            {
                DateTime dtFecha = DateTime.MinValue;
                Parametros = "EXECUTE sp_FHL_OrdenSalidaNoOrdenCompra @FechaInicio = " + (DateTime.TryParse(fechaInicio, out dtFecha) ? "'" + dtFecha.ToString("yyyyMMdd") + " 00:00:01'" : "NULL")
                   + ",@FechaTermino = " + (DateTime.TryParse(fechaTermino, out dtFecha) ? "'" + dtFecha.ToString("yyyyMMdd") + " 23:59:59'" : "NULL");

                vParametros = "OrdenSalidaNoOrdenCompra";
                Excel = "2";
            }

            // The representative number is the inherited ID_PersonaEntidad, quoted.
            if (Reporte == "Representante")
            {
                Parametros = "EXEC sp_FHL_rpt_Representantes @NumRepresentante = '" + ID_PersonaEntidad.ToString().Trim() +"'";
                vParametros = "Reporte Representantes";

                ReporteCrystal = "Rep";
                Excel = "2";
            }

            // The ticket is quoted without trimming.
            if (Reporte == "ListaReubicacionDetallada")
            {

                Parametros = "EXEC sp_FHL_RPTListaReubicacion @id_incidencia='" + ticket + "'";
                vParametros = "ListaReubicacion";

                ReporteCrystal = "ListaReubica";
                Excel = "2";
            }

            // This report has no arguments.
            if (Reporte == "PlantillaImportacionOrdenSalida")
            {
                Parametros = "EXECUTE sp_FHL_RPT_PlantillaImportacionOrdenSalida ";
                vParametros = "PlantillaImportacionOrdenSalida";

                ReporteCrystal = "PlantillaImportacionOrdenSalida";
                Excel = "2";
            }


            // The trimmed reference is the single named argument.
            if (Reporte == "OrdenCompra")
            {
                Parametros = "Execute sp_FHL_RPT_OrdenCompra @E850_BEG03 ='" + referencia.Trim() + "'";
                vParametros = "OrdenCompra";

                ReporteCrystal = "OrdenCompra";
                Excel = "2";
            }

            // The warehouse and status defaults are written to the properties, but the command
            // uses only the two raw dates, quoted as typed.
            if (Reporte == "FacturacionPrevia")
            {
                // The catch block discards any exception, leaving the outputs as they stood before
                // the failing step.
                try
                {
                   if (almacen.Trim() == "" || almacen.Trim() == "-1")
                    {
                        almacen = "0";
                    }
                    if (estatus.Trim() == "")
                    {
                        estatus = "-1";
                    }
                    // A blank date gives the placeholder inside quotes, so four quote characters
                    // in a row.
                    Parametros = "Execute sp_FHL_RPT_FacturacionPrevio @FechaInico = '" + fechaInicio + "',@FechaTermino = '" + fechaTermino + "'";
                    vParametros = "FacturacionPrevia";

                    ReporteCrystal = "FP";
                    Excel = "2";

                    }
                catch (Exception)
                {}
            }

            // The warehouse and status defaults are stored on the properties, but the command uses
            // only the ticket.
            if (Reporte == "DiferenciasEscaneoSalidasValidacion")
            {
                try
                {
                    if (almacen.Trim() == "" || almacen.Trim() == "-1")
                    {
                        almacen = "0";
                    }
                    if (estatus.Trim() == "")
                    {
                        estatus = "-1";
                    }

                    // m_ticket is the field behind ticket, read directly without trimming.
                    Parametros = "Execute [sp_FHL_Rpt_DiferenciasEscanerSalidasValidacion] @ID_Incidencia = '" + m_ticket + "'";
                    vParametros = "DESV";

                    ReporteCrystal = "DESV";
                    Excel = "2";
                    
                }
                catch (Exception)
                { }
            }

            // Takes only the trimmed ticket.
            if (Reporte == "ListaProduccion")
            {
                Parametros = "@Id_Incidencia";
                vParametros = ticket.Trim();

                ReporteCrystal = "ListaProduccion.rpt";
            }

            // Only one account gets a command; no argument is sent.
            if (Reporte == "InventarioKits")
            {
                if (Cuenta == "FH_SYNONIX")
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_InventarioComponentesKits";
                    vParametros = "InventarioKits";
                    ReporteCrystal = "Inv";
                    Excel = "2";
                }
            }

            // Takes only the trimmed ticket.
            if (Reporte == "ListaSurtidoKits")
            {
                Parametros = "@Id_Incidencia";
                vParametros = ticket.Trim();

                ReporteCrystal = "ListaSurtidoKits.rpt";
            }

            // Same defaults and account split as InventarioNoValuado in its spreadsheet form,
            // whatever the Excel flag.
            if (Reporte == "InventarioComponentes")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (Cuenta == "FH_CALRANEX_PREVENTA" || Cuenta == "FH_EVRORIA" || Cuenta == "FH_BRAVOMEX")
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_Inventario " + almacen + ",'" + estatus.Trim();
                    Parametros = Parametros + "','es-MX'," + Id_Persona + "," + producto.Trim() + ",'" + referencia.Trim() + "','" + serie.Trim() + "'";

                    vParametros = "InventarioNoValuado";

                    ReporteCrystal = "Inv";
                    Excel = "2";
                }
                else
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_Inventario " + almacen + ",'" + estatus.Trim() + "','es-MX'," + Id_Persona + "," + producto.Trim();

                    vParametros = "InventarioNoValuado";

                    ReporteCrystal = "Inv";
                    Excel = "2";
                }

                // For this account the command built above is replaced by a call that passes only
                // the text Componentes.
                if (Cuenta == "FH_SYNONIX")
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_Inventario   'Componentes'";

                    vParametros = "InventarioNoValuado";

                    ReporteCrystal = "Inv";
                    Excel = "2";
                }
            }

            // Only the spreadsheet form for one account produces a command; the status default is
            // stored on the property either way.
            if (Reporte == "PreparacionPedidos")
            {
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (Excel == "1")
                {
                    if (Cuenta.Trim() == "FH_SYNONIX")
                    {
                        Parametros = "EXECUTE sp_FHL_Rpt_KPIPreparacionPedidos '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'";
                        vParametros = "PreparacionPedidos";

                        ReporteCrystal = "SYNONIX";
                        Excel = "2";
                    }
                }
            }

            // Same pattern as PreparacionPedidos, with a different procedure and label.
            if (Reporte == "GuiasUPS")
            {
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (Excel == "1")
                {
                    if (Cuenta.Trim() == "FH_SYNONIX" )
                    {
                        Parametros = "EXECUTE sp_FHL_Rpt_KPIReferenciasNoEmbarcadas '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'";
                        vParametros = "GuiasUPS";

                        ReporteCrystal = "SYNONIX";
                        Excel = "2";
                    }
                }
            }

            // Only the spreadsheet form for one account produces a command.
            if (Reporte == "DiferenciasValidacion")
            {
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (Excel == "1")
                {
                    if (Cuenta.Trim() == "FH_ELVERIX" )
                    {
                        // Any doubled quote pair is removed from the ticket as well as from the
                        // dates.
                        Parametros = "EXECUTE sp_FHL_Rpt_DiferenciasValidacion '" + ticket.Replace("''", "") + "','" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'";
                        vParametros = "DiferenciasValidacion";

                        ReporteCrystal = "Elverix";
                        Excel = "2";
                    }
                }
            }

            // This block rewrites fechaInicio, fechaTermino and referencia into their quoted
            // forms, so later code in this call and later calls on the instance see the quoted
            // text.
            if (Reporte == "TomaDeFolios")
            {
              
                // TryParse leaves dtParse at DateTime.MinValue on failure, and that marks a
                // missing date.
                DateTime.TryParse(fechaInicio, out dtParse);
                // A parseable start becomes quoted yyyyMMdd, and a blank or unparsable one becomes
                // ''. A second call on the same instance tries to parse the quoted text.
                fechaInicio = dtParse == DateTime.MinValue ? "''" : "'" + dtParse.ToString("yyyyMMdd") + "'";

                DateTime.TryParse(fechaTermino, out dtParse);
                // A blank reference becomes an empty value rather than '', unlike the dates.
                referencia = (referencia != null && referencia.Trim().Length > 0 ? "'" + referencia.Trim() + "'" : "");
                fechaTermino = dtParse == DateTime.MinValue ? "''" : "'" + dtParse.ToString("yyyyMMdd") + "'";

                Parametros = "@ID_Incidencia,@Osa_Referencia,@FechaInicio,@FechaTermino";
                // Four names and four values: ticket, reference, start and end.
                vParametros = ticket + "," + referencia + "," + fechaInicio + "," + fechaTermino;

                ReporteCrystal = "TomaDeFolios.rpt";
            }

            // Mirrors the spreadsheet form of SalidasDetallado with the per-kit procedure,
            // including the same four variants chosen by serie and account.
            if (Reporte == "SalidasDetalladoPorKit")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (estatus.Trim() == "")
                {
                    estatus = "-1";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }

                if (RegConteo.Trim() == "")
                {
                    RegConteo = "0";
                }


                // There is no report form. With any flag value other than 1 only the defaults are
                // stored.
                if (Excel == "1")
                {
                    if (serie.Trim() == "")
                    {
                        if (Cuenta != "FH_PRIVANEX_PR" && Cuenta != "FH_PRIVANEX_PROD")
                        {

                            Parametros = "EXECUTE [sp_FHL_Rpt_SalidasDetalladoPorKit] '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                                   + Id_Persona + "," + almacen + "," + producto + ",'" + ticket.Trim() + "','" + referencia.Trim() + "', @Reg_conteo = '" + RegConteo.ToString().Trim() + "'";

                            vParametros = "Salida DetalladoKits";

                            ReporteCrystal = "Sal";
                            Excel = "2";
                        }
                        else
                        {
                            Parametros = "EXECUTE [sp_FHL_Rpt_SalidasDetalladoPorKit] '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                                    + Id_Persona + "," + almacen + "," + producto + ",'" + ticket.Trim() + "','" + referencia.Trim() + "','" + ID_Incidencia_Produccion + "'," + ID_Cliente.ToString()
                                    + "," + ID_Procedimiento.ToString();

                            vParametros = "Salida DetalladoKits";

                            ReporteCrystal = "Sal";
                            Excel = "2";
                        }

                    }
                    else
                    {

                        if (Cuenta != "FH_PRIVANEX_PR" && Cuenta != "FH_PRIVANEX_PROD")
                        {
                            Parametros = "EXECUTE [sp_FHL_Rpt_SalidasDetalladoPorKit] '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                                        + Id_Persona + "," + almacen + "," + producto + ",'" + ticket.Trim() + "','" + referencia.Trim() + "','" + serie.Trim() + "'";

                            vParametros = "Salida DetalladoKits";

                            ReporteCrystal = "Sal";
                            Excel = "2";
                        }
                        else
                        {
                            Parametros = "EXECUTE [sp_FHL_Rpt_SalidasDetalladoPorKit] '" + strFecInicio.Replace("''", "") + "','" + strFecTermino.Replace("''", "") + "'," + estatus.Trim() + ",'es-MX',"
                                    + Id_Persona + "," + almacen + "," + producto + ",'" + ticket.Trim() + "','" + referencia.Trim() + "','" + serie.Trim()
                                    + "','" + ID_Incidencia_Produccion + "'," + ID_Cliente.ToString() + "," + ID_Procedimiento.ToString();

                            vParametros = "Salida DetalladoKitss";

                            ReporteCrystal = "Sal";
                            Excel = "2";
                        }

                    }
                }
            }

            // Dates are quoted as they are, so a blank date becomes four quotes. ReporteCrystal is
            // left empty.
            if (Reporte == "Rpt_Facturacion_Throughput")
            {

                // The same date handling applies to the two occupancy and work order reports that
                // follow.
                Parametros = "Execute sp_FHL_RTP_Facturacion_Throughput @FechaInicio = '" + strFecInicio.Trim() + "',@FechaTermino = '" + strFecTermino.Trim() + "'";
                vParametros = "FH_Rpt_Facturacion_Throughput";

                ReporteCrystal = "";
                Excel = "2";
            }

            if (Reporte == "Rpt_Localidades_Ocupadas")
            {

                Parametros = "Execute sp_FHL_RTP_Localidades_Ocupadas @FechaInicio = '" + strFecInicio.Trim() + "',@FechaTermino = '" + strFecTermino.Trim() + "'";
                vParametros = "FH_Rpt_Localidades_Ocupadas";

                ReporteCrystal = "";
                Excel = "2";
            }

            // The label differs from the report name; the caller receives
            // FH_Rpt_ProduccionNoConcluida.
            if (Reporte == "OrdenesTrabajo")
            {
                Parametros = "Execute sp_FHL_Rpt_OrdenesTrabajo @FechaInicio = '" + strFecInicio.Trim() + "',@FechaTermino = '" + strFecTermino.Trim() + "'";
                vParametros = "FH_Rpt_ProduccionNoConcluida";

                ReporteCrystal = "ProdN";
                Excel = "2";
            }

            // Uses quoted dates, as in the previous reports.
            if (Reporte == "TratamientoDevoluciones")
            {
                Parametros = "EXEC sp_FHL_Rpt_KPIEntradas @FechaInicio = '" + strFecInicio.Trim() + "',@FechaTermino = '" + strFecTermino.Trim() + "'";
                vParametros = "FH_Rpt_Devoluciones";
                ReporteCrystal = "SynonixD";
                Excel = "2";
            }

            // This report has no arguments.
            if (Reporte == "Rpt_EntidadNegocio")
            {
                Parametros = "EXEC sp_FHL_Rpt_EntidadNegocio ";
                vParametros = "FH_Rpt_EntidadNegocio";
                ReporteCrystal = "EntNeg";
                Excel = "2";
            }

            // This report has no arguments.
            if (Reporte == "LicenciaTipo")
            {
                Parametros = "Execute sp_FHL_RPT_LicenciaTipo";
                vParametros = "Licencia_Tipo";
                ReporteCrystal = "LicenciaTipo";
                Excel = "2";
            }

            // Takes only the quoted ticket. It returns the LicenciaTipo code, as RemisionEntrada
            // does.
            if (Reporte == "RemisionAlmacen")
            {
                Parametros = "Execute sp_FHL_Rpt_RemisionAlmacenGenral @ID_Incidencia = '" + ticket.Trim() + "'";
                vParametros = "FH_Rpt_RemisionAlmacenGeneral";
                ReporteCrystal = "LicenciaTipo";
                Excel = "2";
            }
            

            if (Reporte == "RemisionEntrada")
            {
                Parametros = "Execute sp_FHL_Rpt_RemisionEntradas @ID_Incidencia = '" + ticket.Trim() + "'";
                vParametros = "FH_Rpt_RemisionEntradas";
                ReporteCrystal = "LicenciaTipo";
                Excel = "2";
            }

            // The ticket is sent as the import file name @ImpSTS_Archivo.
            if (Reporte == "SystemToSystem")
            {
                Parametros = "Execute sp_FHL_ComparacionSystemToSystem @ImpSTS_Archivo = '" + ticket.Trim() + "'";
                vParametros = "FH_SystemToSystem";
                ReporteCrystal = "STS";
                Excel = "2";
            }

            // The dates are inserted untrimmed with the placeholder kept, so a blank one becomes
            // four quotes; the next metric report works the same way.
            if (Reporte == "MetricasCalranexBolivia")
            {
                Parametros = "EXECUTE sp_FHL_MetricasCalranexBolivia  @FechaInicio = '" + strFecInicio + "' ,@FechaTermino = '" + strFecTermino + "'";
                vParametros = "MetricasCalranexBolivia";
                ReporteCrystal = "Metrica1";
                Excel = "2";
            }

            if (Reporte == "MetricaMotivosRetraso")
            {
                Parametros = "EXECUTE  sp_FHL_Rpt_MetricaMotivosRetraso  @FechaInicio = '" + strFecInicio + "' ,@FechaTermino = '" + strFecTermino + "'";
                vParametros = "MetricaMotivosRetraso";
                ReporteCrystal = "Metrica1";
                Excel = "2";
            }

            // This report has no arguments.
            if (Reporte == "SalidasDespacho")
            {
                Parametros = "Execute sp_RPT_TipoSalidas ";
                vParametros = "FH_Rpt_SalidaDespacho" ;
                ReporteCrystal = "Sdesp";
                Excel = "2";
            }

            // Sends a fixed person id literal rather than Id_Persona.
            if (Reporte == "CatalogoDeProducto")
            {
                Parametros = "EXECUTE sp_FHL_RPT_CatalogoProducto @id_persona = 27  ";
                vParametros = "CatalogoDeProducto";
                ReporteCrystal = "SalidaE";
                Excel = "2";
            }

            // Two accounts get a direct command with an empty layout code and Excel 2. For
            // everything else, or whenever Excel is not 2, the relocation layout is set.
            if (Reporte == "DiferenciasEscaneoReubicacion")
            {
                if (Cuenta == "FH_HOLSTER" || Cuenta == "FH_HOLSTER_V2")
                {
                    Parametros = "Execute sp_FHL_Rpt_DiferenciasEscanerReubicacion  @ID_Incidencia = '" + ticket.Trim() + "'";
                    vParametros = "FHL_Rpt_DiferenciasEscaneoReubicacion";

                    ReporteCrystal = "";
                    Excel = "2";
                }

                // For the two accounts above Excel is 2 by now, so their empty code is kept.
                if (Excel != "2")
                    ReporteCrystal = "DiferenciasEscaneoReubicacion.rpt";
            }


            // Same defaults as InventarioNoValuado, and the same layout in the report form.
            if (Reporte == "CrossDock")
            {
                if (almacen.Trim() == "" || almacen.Trim() == "-1")
                {
                    almacen = "0";
                }
                if (producto.Trim() == "")
                {
                    producto = "0";
                }
                if (Excel == "1")
                {
                    if (Cuenta == "FH_CALRANEX_PREVENTA" || Cuenta == "FH_EVRORIA" || Cuenta == "FH_BRAVOMEX")
                    {
                        Parametros = "EXECUTE sp_FHL_Rpt_Inventario " + almacen + ",'" + estatus.Trim();
                        Parametros = Parametros + "','es-MX'," + Id_Persona + "," + producto.Trim() + ",'" + referencia.Trim() + "','" + serie.Trim() + "'";

                        vParametros = "InventarioNoValuado";

                        ReporteCrystal = "Inv";
                        Excel = "2";
                    }
                    else
                    {
                        // In the spreadsheet form, accounts other than the three listed get a
                        // cross-dock call with no arguments.
                        Parametros = "EXECUTE sp_Rpt_CrossDock ";

                        vParametros = "Rpt_CrossDock";

                        ReporteCrystal = "Cros";
                        Excel = "2";
                    }
                }
                else
                {
                    Parametros = "@Almacen,@EstatusSalida,@lang,@Id_Persona,@ID_Producto";
                    vParametros = almacen + "," + estatus.Trim() + ",'es-MX'," + Id_Persona + "," + producto.Trim();

                    ReporteCrystal = "InventarioNoValuado.rpt";
                }
            }

            // Same date handling and argument order as the first account's EntradasConcentrado
            // call: ticket, reference, yyyyMMdd or empty dates, status unquoted, and es-MX.
            if (Reporte == "ConcentradoCaja")
            {
                /*Aqui nos traemos la misma funcion de envio de parametos, pero como son fecha no validamos las 
                comillas, las armamos aqui en esta validacion*/
                if (strFecInicio.Trim().Length > 2)
                {
                    strFecInicio = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecInicio));
                }
                else
                    strFecInicio = "";
                if (strFecTermino.Trim().Length > 2)
                {
                    strFecTermino = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecTermino));
                }
                else
                    strFecTermino = "";
                Parametros = "sp_FHL_Rpt_EntradaConcentradoCaja '" + ticket + "','" + referencia + "','" + strFecInicio + "','" + strFecTermino
                + "'," + estatus.Trim() +
                ",'es-MX'";
                vParametros = "Rpt_EntradasConcentradoCaja";

                ReporteCrystal = "EntCa";
                Excel = "2";
            }

            // Only the start date is sent; a blank one arrives as four quotes.
            if (Reporte == "InventarioSystemToSystem")
            {
                Parametros = "Execute sp_FHL_Rpt_InventarioSystemToSystem @Fecha = '" + strFecInicio + "'";
                vParametros = "InventarioSystemToSystem";

                ReporteCrystal = "InventarioSystemToSystem";
                Excel = "2";
            }

            // Same arguments as ConcentradoCaja, for the packing list procedure.
            if (Reporte == "PackingListCaja")
            {
                /*Aqui nos traemos la misma funcion de envio de parametos, pero como son fecha no validamos las 
                comillas, las armamos aqui en esta validacion*/
                if (strFecInicio.Trim().Length > 2)
                {
                    strFecInicio = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecInicio));
                }
                else
                    strFecInicio = "";
                if (strFecTermino.Trim().Length > 2)
                {
                    strFecTermino = string.Format("{0:yyyyMMdd}", DateTime.Parse(strFecTermino));
                }
                else
                    strFecTermino = "";
                Parametros = "sp_FHL_Rpt_PackingListCaja '" + ticket + "','" + referencia + "','" + strFecInicio + "','" + strFecTermino
                + "'," + estatus.Trim() +
                ",'es-MX'";
                vParametros = "Rpt_PackingListCaja";

                ReporteCrystal = "Pack";
                Excel = "2";
            }

            // Only one account gets a command, with no arguments.
            if (Reporte == "PaqueteriaPrirorix")
            {
                if (Cuenta.Trim() == "FH_PRIRORIX")
                {
                    Parametros = "EXECUTE sp_FHL_Rpt_Paqueteria ";
                    vParametros = "Paqueteria";
                    ReporteCrystal = "SalidaE";
                    Excel = "2";
                }
            }

            // Sends the account from CuentraPrevio and the ticket as the control value.
            if (Reporte == "DiferenciasPrevio")
            {
                // CuentraPrevio is trimmed here, so it must be set before this report is
                // requested.
                Parametros = "Execute sp_FHL_Rpt_DiferenciasPrevio @Cuenta = '" + CuentraPrevio.Trim() + "',@Control = '" + ticket.Trim() + "'";
                vParametros = "FH_Rpt_DiferenciasPrevio";
                ReporteCrystal = "DifP";
                Excel = "2";
            }


            // The outputs are copied only at the end, so if any block above throws, the caller's
            // Params and ValParams stay unchanged, while ReporteCrystal and the properties may
            // already have been changed.
            Params = Parametros;
            ValParams = vParametros;
        }

        /// <summary>
        /// Fills the spreadsheet template named after Reporte with data from a stored procedure and
        /// saves it. The template is opened from path before the switch, so a missing template
        /// throws even for a report name the switch does not handle, and an unhandled name saves
        /// nothing. Each case points oData at BaseDeDatos, runs its procedure, writes headers and
        /// rows using FlexCel's 1-based row and column numbers, and saves a copy named log_ plus
        /// the template name under c:\tmp.
        /// </summary>
        public void InformesExcel(string BaseDeDatos, string path)
        {
            //No se ha realizado la validacion de que sea una fecha, pero se hace de esta manera pues asi es 
            //como se compara en los queryes.
            string strFecInicio = fechaInicio.Trim().Length == 0 ? "''" : fechaInicio.Trim();
            // A blank date becomes the '' placeholder; the cases below remove it again before
            // using the date.
            string strFecTermino = fechaTermino.Trim().Length == 0 ? "''" : fechaTermino.Trim();

            DataSet ds = new DataSet();

            string Layout = Reporte.ToString().Trim() + ".xls";
            // Passing true to XlsFile allows Save to overwrite an existing file, so each run
            // replaces the previous copy.
            FlexCel.XlsAdapter.XlsFile Template = new FlexCel.XlsAdapter.XlsFile(true);
            Template.Open(path + "\\" + Layout);

            switch (Reporte.ToString().Trim())
            {
                // Table 0 is a status row whose Error column must read 0, and table 1 holds the
                // data.
                case "Surtido":
                    oData.DataBase = BaseDeDatos;
                    // The trailing 0 is the option that separates this call from the Empaque case,
                    // which sends 1 to the same procedure.
                    oData.Sentencia = "sp_FHL_Rpt_TiendasSurtido '" + ticket.ToString().Trim() + "',0";
                    oData.GetData(ref ds);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                        {
                            if (ds.Tables[1].Rows.Count > 0)
                            {
                                for (int l = 0; l <= ds.Tables[1].Columns.Count - 1; l++)
                                {
                                    // Column names go to row 10, with DataTable column l written
                                    // to spreadsheet column l + 1.
                                    Template.SetCellValue(10, l + 1, ds.Tables[1].Columns[l].ColumnName.ToString().Trim());
                                }
                               
                                for (int k = 0; k <= ds.Tables[1].Rows.Count - 1; k++)
                                {
                                    for (int l = 0; l <= ds.Tables[1].Columns.Count - 1; l++)
                                    {
                                        // Data starts at row 11. For example, the third data row
                                        // (k = 2) lands on row 13.
                                        Template.SetCellValue(k + 11, l + 1, ds.Tables[1].Rows[k][l].ToString().Trim());
                                    }
                                }                            
                            }
                        }
                       
                    }

                    // The file is saved even when the status row reported an error or there was no
                    // data.
                    Template.Save(@"c:\tmp\log_" + Layout);

                    break;


                // This procedure takes no arguments.
                case "Stock":
                    oData.DataBase = BaseDeDatos;
                    oData.Sentencia = "sp_FHL_Rpt_StockReportOnHand ";
                    oData.GetData(ref ds);
                    // Copies the formats of cell (9,3) for headers and cell (12,1) for data from
                    // the template, so the new cells look like those template cells.
                    int f001 = Template.GetCellFormat(9, 3);
                    int f002 = Template.GetCellFormat(12, 1);
                    

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                        {
                            if (ds.Tables[1].Rows.Count > 0)
                            {
                                for (int k = 0; k <= ds.Tables[1].Rows.Count - 1; k++)
                                {
                                    for (int l = 0; l <= ds.Tables[1].Columns.Count - 1; l++)
                                    {
                                        // Headers go to row 9 and data from row 10. The header row
                                        // is rewritten with the same names on every pass of the
                                        // outer loop.
                                        Template.SetCellValue(9, l + 1, ds.Tables[1].Columns[l].ColumnName.ToString().Trim(), f001);
                                        Template.SetCellValue(k + 10, l + 1, ds.Tables[1].Rows[k][l].ToString().Trim(), f002);
                                    }
                                }
                            }
                        }
                    }
                    Template.Save(@"c:\tmp\log_" + Layout);
                            break;

                case "StockOnHand":
                            oData.DataBase = BaseDeDatos;
                            // The warehouse is appended unquoted and is not defaulted.
                            oData.Sentencia = "EXEC sp_FHL_Rpt_StockReportOnHand @Id_Almacen = " + almacen.ToString().Trim();
                            oData.GetData(ref ds);

                            int i001 = Template.GetCellFormat(9, 3);
                            int i002 = Template.GetCellFormat(12, 1);

                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                                {
                                    if (ds.Tables[1].Rows.Count > 0)
                                    {
                                        for (int k = 0; k <= ds.Tables[1].Rows.Count - 1; k++)
                                        {
                                            for (int l = 0; l <= ds.Tables[1].Columns.Count - 1; l++)
                                            {
                                                Template.SetCellValue(9, l + 1, ds.Tables[1].Columns[l].ColumnName, i001);
                                                // Values are passed as the raw column objects rather
                                                // than trimmed strings.
                                                Template.SetCellValue(k + 10, l + 1, ds.Tables[1].Rows[k][l], i002);
                                            }
                                        }
                                    }
                                }
                            }
                            Template.Save(@"c:\tmp\log_" + Layout);
                            break;

                case "StockDetails":
                            oData.DataBase = BaseDeDatos;
                            oData.Sentencia = "sp_FHL_Rpt_StockReportDetails ";
                            oData.GetData(ref ds);
                            // Header format comes from cell (9,4) and data format from (12,1).
                            int i003 = Template.GetCellFormat(9, 4);
                            int i004 = Template.GetCellFormat(12, 1);

                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                                {
                                    if (ds.Tables[1].Rows.Count > 0)
                                    {
                                        for (int k = 0; k <= ds.Tables[1].Rows.Count - 1; k++)
                                        {
                                            for (int l = 0; l <= ds.Tables[1].Columns.Count - 1; l++)
                                            {
                                                Template.SetCellValue(9, l + 1, ds.Tables[1].Columns[l].ColumnName.ToString().Trim(), i003);
                                                // Headers stay on row 9, but data starts at row 12,
                                                // leaving rows 10 and 11 as in the template.
                                                Template.SetCellValue(k + 12, l + 1, ds.Tables[1].Rows[k][l].ToString().Trim(), i004);
                                            }
                                        }
                                    }
                                }
                            }
                            Template.Save(@"c:\tmp\log_" + Layout);

                    break;

                case "Empaque":
                            oData.DataBase = BaseDeDatos;
                            // Same procedure as Surtido, with option 1, and the same layout of
                            // headers on row 10 and data from row 11.
                            oData.Sentencia = "sp_FHL_Rpt_TiendasSurtido '" + ticket.ToString().Trim() + "',1";
                            oData.GetData(ref ds);

                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                                {
                                    if (ds.Tables[1].Rows.Count > 0)
                                    {
                                        for (int l = 0; l <= ds.Tables[1].Columns.Count - 1; l++)
                                        {
                                            Template.SetCellValue(10, l + 1, ds.Tables[1].Columns[l].ColumnName.ToString().Trim());
                                        }

                                        for (int k = 0; k <= ds.Tables[1].Rows.Count - 1; k++)
                                        {
                                            for (int l = 0; l <= ds.Tables[1].Columns.Count - 1; l++)
                                            {
                                                Template.SetCellValue(k + 11, l + 1, ds.Tables[1].Rows[k][l].ToString().Trim());
                                            }
                                        }
                                    }
                                }
                            }

                            Template.Save(@"c:\tmp\log_" + Layout);
                    break;


                case "InventarioDetalle":
                    string columna = " ";
                    oData.DataBase = BaseDeDatos;
                    // The option is fixed at 1, and every table returned is written out.
                    oData.Sentencia = "exec sp_FHL_InventarioTemp 1";
                    oData.GetData(ref ds);

                    int formato;

                    for (int i = 0; i <= ds.Tables.Count -1; i++)
                    {
                        // Table i goes to sheet i + 1, because FlexCel numbers sheets from 1.
                        Template.ActiveSheet = (i + 1);
                        if (ds.Tables[i].Rows.Count > 0)
                        {
                            // This repeats the check just above and does not change the flow.
                            if (ds.Tables[i].Rows.Count > 0)
                            {

                                for (int j = 0; j <= ds.Tables[i].Rows.Count - 1; j++)
                                {

                                    for (int k = 0; k <= ds.Tables[i].Columns.Count - 1; k++)
                                    {
                                        // k > 0 && k > 1 means k > 1. From the third column on, a
                                        // column name with a space is split over two header rows.
                                        if (j == 0 && k > 0 && k > 1)
                                        {
                                            columna = " ";
                                            columna = ds.Tables[i].Columns[k].ColumnName.ToString().Trim();
                                            if (columna.IndexOf(" ") > 0)
                                            {
                                                // Example: a column named North 12 becomes North-12,
                                                // which splits into North and 12. Row 9 gets 12 and
                                                // row 10 gets North, and any words after the second
                                                // are dropped.
                                                columna = columna.Replace(" ", "-");
                                                string[] Columna;
                                                Columna = null;
                                                Columna = columna.Split('-');

                                                Template.SetCellValue(9, k + 1, Columna[1]);
                                                Template.SetCellValue(10, k + 1, Columna[0]);
                                            }
                                            else
                                            {
                                                Template.SetCellValue(10, k + 1, columna);
                                            }
                                        }
                                        else if (j == 0)
                                        {
                                            // The first two columns get their name on row 10 only.
                                            columna = " ";
                                            columna = ds.Tables[i].Columns[k].ColumnName.ToString().Trim();
                                            Template.SetCellValue(10, k + 1, columna);
                                            
                                        }

                                        // From the third column on, values are written as integers
                                        // when possible.
                                        if (k > 0 && k > 1)
                                        {
                                            try
                                            {
                                                if (ds.Tables[i].Rows[j][k].ToString().Trim() == "")
                                                {
                                                    // A blank value becomes 0, and digits such as 12
                                                    // become the number 12.
                                                    formato = 0;
                                                }
                                                else
                                                {
                                                    formato = int.Parse(ds.Tables[i].Rows[j][k].ToString().Trim());
                                                }

                                                Template.SetCellValue(j + 11, k + 1, formato);
                                            }
                                            catch (Exception)
                                            {
                                                // Text that int.Parse rejects, such as 12.5, ends up
                                                // in this catch and is written as text.
                                                Template.SetCellValue(j + 11, k + 1, ds.Tables[i].Rows[j][k].ToString().Trim());
                                            }
                                        }
                                        else
                                        {
                                            // The first two columns are always written as text.
                                            Template.SetCellValue(j + 11, k + 1, ds.Tables[i].Rows[j][k].ToString().Trim());
                                        }
                                        

                                    }
                                }
                                
                            }
                        }
                    }

                    Template.Save(@"c:\tmp\log_" + Layout);

                    break;



                case "InventarioHistorico":
                    string col = " ";

                    oData.DataBase = BaseDeDatos;
                    // The warehouse is quoted, and the Replace calls only remove a doubled quote
                    // pair if there is one.
                    oData.Sentencia = "exec sp_FHL_Rpt_InventarioHistorico  @tipo = 1, @fechaInicio  = '" + strFecInicio.Replace("''", "") + "', @fechaFin = '" + strFecTermino.Replace("''","") + "', @almacen_Id = '" + almacen.Replace("''","") + "'";
                    oData.GetData(ref ds);
                    // Every table goes to its own sheet, from sheet 1 up.
                    for (int i = 0; i <= ds.Tables.Count - 1; i++)
                    {
                        Template.ActiveSheet = (i + 1);
                        // The first sheet shows the date range at row 5, column 7, and later
                        // sheets at column 6. The text uses the dates as typed.
                        if (i == 0)
                        {
                            Template.SetCellValue(5, 7, "Rango del " + strFecInicio.Replace("''", "") + " al " + strFecTermino.Replace("''", ""));
                        }
                        else
                        {
                            Template.SetCellValue(5, 6, "Rango del " + strFecInicio.Replace("''", "") + " al " + strFecTermino.Replace("''", ""));
                        }
                            

                        if (ds.Tables[i].Rows.Count > 0)
                        {
                            if (ds.Tables[i].Rows.Count > 0)
                            {

                                for (int j = 0; j <= ds.Tables[i].Rows.Count - 1; j++)
                                {

                                    for (int k = 0; k <= ds.Tables[i].Columns.Count - 1; k++)
                                    {
                                        // Both header branches write the plain name to row 10,
                                        // unlike the two-row split in InventarioDetalle.
                                        if (j == 0 && k > 0 && k > 1)
                                        {
                                            col = " ";
                                            col = ds.Tables[i].Columns[k].ColumnName.ToString().Trim();
                                            Template.SetCellValue(10, k + 1, col);
                                        }
                                        else if (j == 0)
                                        {
                                            col = " ";
                                            col = ds.Tables[i].Columns[k].ColumnName.ToString().Trim();
                                            Template.SetCellValue(10, k + 1, col);

                                        }

                                        if (k > 0 && k > 1)
                                        {
                                            try
                                            {
                                                if (ds.Tables[i].Rows[j][k].ToString().Trim() == "")
                                                {
                                                    // formato is declared in the InventarioDetalle
                                                    // section. Switch sections share one scope, and it
                                                    // is assigned on each path before use.
                                                    formato = 0;
                                                }
                                                else
                                                {
                                                    // Values are converted as in InventarioDetalle:
                                                    // blank to 0, integer text to a number, anything
                                                    // else to text through the catch.
                                                    formato = int.Parse(ds.Tables[i].Rows[j][k].ToString().Trim());
                                                }

                                                Template.SetCellValue(j + 11, k + 1, formato);
                                            }
                                            catch (Exception)
                                            {
                                                Template.SetCellValue(j + 11, k + 1, ds.Tables[i].Rows[j][k].ToString().Trim());
                                            }
                                        }
                                        else
                                        {
                                            Template.SetCellValue(j + 11, k + 1, ds.Tables[i].Rows[j][k].ToString().Trim());
                                        }
                                    }
                                }
                            }
                        }

                    }
                    Template.Save(@"c:\tmp\log_" + Layout);

                    break;
                case "SeguimientoBultos":
                    oData.DataBase = BaseDeDatos;
                    // Reads table 0 directly, without a status row check.
                    oData.Sentencia = "sp_FHL_Rpt_OrdenProduccionTarimaSeguimientoDinamico @ID_Incidencia = '" + ticket.ToString().Trim() + "'";
                    oData.GetData(ref ds);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        for (int k = 0; k <= ds.Tables[0].Rows.Count - 1; k++)
                        {
                            for (int l = 0; l <= ds.Tables[0].Columns.Count - 1; l++)
                            {
                                // The header row 10 is rewritten with the same names for each data
                                // row, and data starts at row 11.
                                Template.SetCellValue(10, l + 1, ds.Tables[0].Columns[l].ColumnName.ToString().Trim());
                                Template.SetCellValue(k + 11, l + 1,ds.Tables[0].Rows[k][l].ToString().Trim());
                            }
                        }
                    }
                    Template.Save(@"c:\tmp\log_" + Layout);

                    break;

                case "KPIInventario":
                    oData.DataBase = BaseDeDatos;
                    // Tipo is fixed at 2; the dates are the typed text with the placeholder
                    // removed.
                    oData.Sentencia = "EXEC sp_FHL_Rpt_KPIInventario  @Tipo = 2 , @FechaInicio = '" + strFecInicio.Replace("''", "") + "', @FechaFin = '" + strFecTermino.Replace("''", "") + "'";
                    oData.GetData(ref ds);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        for (int k = 0; k <= ds.Tables[0].Rows.Count - 1; k++)
                        {
                            for (int l = 0; l <= ds.Tables[0].Columns.Count - 1; l++)
                            {
                                
                                // Table 0 goes to whichever sheet is active after opening,
                                // starting at row 11 with no header row written.
                                Template.SetCellValue(k + 11, l + 1, ds.Tables[0].Rows[k][l].ToString().Trim());
                            }
                        }
                    }

                    // Tables from index 1 on go to sheets 2 and up. Column 0 of each row is
                    // written to cell (5,5), so the last row's value remains there, and the other
                    // columns shift one to the left.
                    for (int i = 1; i <= ds.Tables.Count - 1; i++)
                    {
                        if (ds.Tables[i].Rows.Count > 0)
                        {
                            // Only tables that have rows switch sheets, so an empty table leaves
                            // its sheet untouched.
                            Template.ActiveSheet = (i + 1);

                            for (int j = 0; j <= ds.Tables[i].Rows.Count - 1; j++)
                            {

                                for (int k = 0; k <= ds.Tables[i].Columns.Count - 1; k++)
                                {
                                    if (k == 0)
                                    {
                                        Template.SetCellValue(5, 5, ds.Tables[i].Rows[j][k].ToString().Trim());
                                    }
                                    else
                                    {
                                        // Example: a row with columns [title, A, B] puts A in
                                        // column 1 and B in column 2 of row j + 11.
                                        Template.SetCellValue(j + 11, k, ds.Tables[i].Rows[j][k].ToString().Trim());
                                    }
                                }
                            }
                        }
                    }
                    

                    // Makes the first sheet active again before saving.
                    Template.ActiveSheet = 1;
                    Template.Save(@"c:\tmp\log_" + Layout);

                    break;
            }


        }

        /// <summary>
        /// Joins the date and time text and parses them with the exact pattern dd/MM/yyyy HH:mm.
        /// With CurrentCulture as the provider, the / in the pattern stands for that culture's date
        /// separator, so input with slashes only matches where the separator is a slash. Any
        /// failure, including a null argument, which throws inside the try, returns
        /// DateTime.MinValue.
        /// </summary>
        private DateTime EvaluaFecha(string _Fecha, string _Hora)
        {
            try
            {
                return DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture);

            }
            catch
            {
                return DateTime.MinValue;
            }

        }

        /// <summary>
        /// Produces an invoice from one procedure call that returns several tables: 0 status, 1 a
        /// header block, 2 product lines, 3 a second name and address block, 4 order data, 5
        /// discounts, 6 totals. The output goes either into the Reporte.xls template or into a text
        /// file named ArchivoT under c:\tmp. When table 0 reports an error, table 1 is read as
        /// messages in a descerror column. A Tipo other than XLS or TXT, compared after trimming
        /// and upper-casing, does nothing.
        /// </summary>
        public void InformesExcelFacturacion(string BaseDeDatos, string path, string Tipo, string ArchivoT)
        {
            DataSet ds = new DataSet();
            string Layout = Reporte.ToString().Trim() + ".xls";
            string doc;

            if (Tipo.Trim().ToUpper() == "XLS")
            {
                FlexCel.XlsAdapter.XlsFile Template = new FlexCel.XlsAdapter.XlsFile(true);
                Template.Open(path + "\\" + Layout);

                oData.DataBase = BaseDeDatos;
                // The option 4 with the quoted ticket selects the invoice; the TXT branch makes
                // the same call.
                oData.Sentencia = "sp_FHL_Facturacion 4, '" + ticket.ToString().Trim() + "' ";
                oData.GetData(ref ds);
                // The success branch reads tables 1 through 6, so the procedure must return at
                // least seven tables there.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                    {
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            //PARTE DEL ARCHIVO DONDE SE MUESTRAN DATOS DE LA EMPRESA
                            Template.SetCellValue(4, 2, ds.Tables[1].Rows[0]["RazonSocial"].ToString().Trim());
                            Template.SetCellValue(5, 2, ds.Tables[1].Rows[0]["DIR1"].ToString().Trim());
                            Template.SetCellValue(6, 2, ds.Tables[1].Rows[0]["DIR2"].ToString().Trim());
                            // With no DIR3 the RFC moves up to row 7; otherwise DIR3 takes row 7
                            // and the RFC row 8.
                            if (ds.Tables[1].Rows[0]["DIR3"].ToString().Trim() == "")
                            {
                                Template.SetCellValue(7, 2, ds.Tables[1].Rows[0]["RFC"].ToString().Trim());
                            }
                            else
                            {
                                Template.SetCellValue(7, 2, ds.Tables[1].Rows[0]["DIR3"].ToString().Trim());
                                Template.SetCellValue(8, 2, ds.Tables[1].Rows[0]["RFC"].ToString().Trim());
                            }
                        }
                        // Product lines start at row 16 and move down one row each, in columns 1,
                        // 2, 5 and 6. The blocks below write from row 42, so rows 16 to 41 hold 26
                        // lines.
                        int l = 16;
                        if (ds.Tables[2].Rows.Count > 0)
                        {
                            //PARTE DEL ARCHIVO CORRESPONDIENTE A LOS PRODUCTOS
                            foreach (DataRow row in ds.Tables[2].Rows)
                            {
                                Template.SetCellValue(l, 1, row["osd_cantidad"].ToString());
                                Template.SetCellValue(l, 2, row["producto"].ToString());
                                Template.SetCellValue(l, 5, row["costo"].ToString());
                                Template.SetCellValue(l, 6, row["costototal"].ToString());
                                l++;
                            }
                        }
                        if (ds.Tables[3].Rows.Count > 0)
                        {
                            // The second name and address block goes in column 3, rows 42 to 45.
                            Template.SetCellValue(42, 3, ds.Tables[3].Rows[0]["RazonSocial"].ToString().Trim());
                            Template.SetCellValue(43, 3, ds.Tables[3].Rows[0]["RazonSocial2"].ToString().Trim());
                            Template.SetCellValue(44, 3, ds.Tables[3].Rows[0]["DIR1"].ToString().Trim());
                            Template.SetCellValue(45, 3, ds.Tables[3].Rows[0]["DIR2"].ToString().Trim());
                        }

                        if (ds.Tables[4].Rows.Count > 0)
                        {
                            Template.SetCellValue(47, 4, ds.Tables[4].Rows[0]["OrdenCompra"].ToString().Trim());
                            Template.SetCellValue(48, 4, ds.Tables[4].Rows[0]["Proveedor"].ToString().Trim());
                            Template.SetCellValue(49, 3, ds.Tables[4].Rows[0]["Condiciones"].ToString().Trim());
                            // FechaAfecta goes near the top, at row 8, column 5, not beside the
                            // other order data.
                            Template.SetCellValue(8, 5, ds.Tables[4].Rows[0]["FechaAfecta"].ToString().Trim());
                        }
                        //TABLA DEL ARCHIVO CORRESPONDIENTE SOLO A UN SET DE DATOS (1)
                        if (ds.Tables[5].Rows.Count > 0)
                        {
                            // l is reset to 51 for the discount list in column 4. The totals below
                            // write column 6 of rows 51 and 52.
                            l = 51;
                            foreach (DataRow mrw in ds.Tables[5].Rows)
                            {
                                Template.SetCellValue(l, 4, mrw["Descuento"].ToString());
                                l++;
                            }                           
                        }
                        //// TABLA DEL ARCHIVO CORRESPONDIENTE SOLO A UN SET DE DATOS (2)
                        if (ds.Tables[6].Rows.Count > 0)
                        {
                            // Totals fill column 6 at rows 51, 52, 54, 56 and 58. The amount in
                            // words goes to row 50, and the piece count and legend go to rows 42
                            // and 43 in column 1.
                            Template.SetCellValue(51, 6, ds.Tables[6].Rows[0]["DescuentoPublicidad"].ToString().Trim());
                            Template.SetCellValue(52, 6, ds.Tables[6].Rows[0]["DescuentoLogistica"].ToString().Trim());
                            Template.SetCellValue(54, 6, ds.Tables[6].Rows[0]["TotalConDescuento"].ToString().Trim());
                            Template.SetCellValue(56, 6, ds.Tables[6].Rows[0]["MontoIva"].ToString().Trim());
                            Template.SetCellValue(58, 6, ds.Tables[6].Rows[0]["Total"].ToString().Trim());
                            Template.SetCellValue(50, 3, ds.Tables[6].Rows[0]["TotalLetra"].ToString().Trim());
                            Template.SetCellValue(42, 1, ds.Tables[6].Rows[0]["TotalPiezas"].ToString().Trim());
                            Template.SetCellValue(43, 1, ds.Tables[6].Rows[0]["LeyendaTotal"].ToString().Trim());
                        }
                    }
                    else
                    {
                        // On error, each descerror row is written down column 1 from row 1 of the
                        // same template, which is then saved under the usual name.
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            int l = 1;
                            foreach (DataRow mrw in ds.Tables[1].Rows)
                            {
                                Template.SetCellValue(l, 1, mrw["descerror"].ToString());
                                l++;
                            }
                        }
                    }
                }

                // Saved even when table 0 had no rows; the template is then saved as it was
                // opened.
                Template.Save(@"c:\tmp\log_" + Layout);
            }
            else if (Tipo.Trim().ToUpper() == "TXT")
            {
                string Contenido1 = "";
                string Contenido2 = "";
                string Contenido3 = "";
                oData.DataBase = BaseDeDatos;
                oData.Sentencia = "sp_FHL_Facturacion 4, '" + ticket.ToString().Trim() + "' ";
                // The TXT branch makes the same call and writes the same sections as text lines.
                oData.GetData(ref ds);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                    {
                        // The file goes to c:\tmp under the caller's name. FileInfo.CreateText
                        // creates it or overwrites an existing one.
                        doc = "c:\\tmp\\" + ArchivoT;

                        FileInfo nfoDoc = new FileInfo(doc);
                        if (nfoDoc.Exists)
                        {
                            doc = "c:\\tmp\\" + ArchivoT;
                        }

                        using (StreamWriter fiDoc = nfoDoc.CreateText())
                        {
                            // The totals text from table 6 is read only when the header table has
                            // rows; otherwise Contenido1 to Contenido3 stay empty for the later
                            // lines that use them.
                            if (ds.Tables[1].Rows.Count > 0)
                            {
                                if (ds.Tables[6].Rows.Count > 0)
                                {
                                    Contenido1 = ds.Tables[6].Rows[0]["TotalLetra"].ToString().Trim();
                                    Contenido2 = ds.Tables[6].Rows[0]["TotalPiezas"].ToString().Trim();
                                    Contenido3 = ds.Tables[6].Rows[0]["LeyendaTotal"].ToString().Trim();
                                }

                                // Blank lines and tab indents set where the text falls, so
                                // changing their number shifts every line after them.
                                fiDoc.WriteLine("");
                                fiDoc.WriteLine("");
                                fiDoc.WriteLine("\t " + ds.Tables[1].Rows[0]["RazonSocial"].ToString().Trim());
                                fiDoc.WriteLine("\t " + ds.Tables[1].Rows[0]["DIR1"].ToString().Trim());
                                fiDoc.WriteLine("\t " + ds.Tables[1].Rows[0]["DIR2"].ToString().Trim());
                                if (ds.Tables[1].Rows[0]["DIR3"].ToString().Trim() == "")
                                {
                                    fiDoc.WriteLine("\t " + ds.Tables[1].Rows[0]["RFC"].ToString().Trim());
                                }
                                else
                                {
                                    fiDoc.WriteLine("\t " + ds.Tables[1].Rows[0]["DIR3"].ToString().Trim());
                                    fiDoc.WriteLine("\t " + ds.Tables[1].Rows[0]["RFC"].ToString().Trim());
                                }
                            }
                            fiDoc.WriteLine("");
                            fiDoc.WriteLine("");
                            fiDoc.WriteLine("");
                            fiDoc.WriteLine("");

                            //Parte del archivo txt correspondiente a los productos a facturar
                            if (ds.Tables[2].Rows.Count > 0)
                            {
                                foreach (DataRow row in ds.Tables[2].Rows)
                                {
                                    // One line per product, separated by tabs: quantity, product,
                                    // unit cost and line total.
                                    fiDoc.WriteLine(row["osd_cantidad"].ToString() + "\t\t" + row["producto"].ToString() + "  \t\t" + row["costo"].ToString() + "\t" + row["costototal"].ToString());
                                }
                            }

                            // tablas en archivo sin encabezado
                            if (ds.Tables[3].Rows.Count > 0)
                            {
                                fiDoc.WriteLine("");
                                // The piece count and legend from table 6 are interleaved with the
                                // second name and address block.
                                fiDoc.WriteLine(Contenido2.Trim());
                                fiDoc.WriteLine("\t \t         " + ds.Tables[3].Rows[0]["RazonSocial"].ToString().Trim());
                                fiDoc.WriteLine(Contenido3.Trim() + "\t \t         " + ds.Tables[3].Rows[0]["RazonSocial2"].ToString().Trim());
                                fiDoc.WriteLine("\t \t         " + ds.Tables[3].Rows[0]["DIR1"].ToString().Trim());
                                fiDoc.WriteLine("\t \t         " + ds.Tables[3].Rows[0]["DIR2"].ToString().Trim());
                            }

                            if (ds.Tables[4].Rows.Count > 0)
                            {
                                fiDoc.WriteLine("");
                                fiDoc.WriteLine("");
                                fiDoc.WriteLine("\t\t\t " + ds.Tables[4].Rows[0]["OrdenCompra"].ToString().Trim());
                                fiDoc.WriteLine(" \t\t\t " + ds.Tables[4].Rows[0]["Proveedor"].ToString().Trim());
                                fiDoc.WriteLine("\t               \t      " + ds.Tables[4].Rows[0]["Condiciones"].ToString().Trim());
                                // The amount in words from table 6 follows the order data.
                                fiDoc.WriteLine("\t\t  " + Contenido1.Trim());
                            }

                            if (ds.Tables[6].Rows.Count > 0)
                            {
                                fiDoc.WriteLine("");
                                fiDoc.WriteLine("");
                                fiDoc.WriteLine("");
                                // Each discount line prints a label column (DescPubli, DescLogi)
                                // next to its amount.
                                fiDoc.WriteLine("              " + ds.Tables[6].Rows[0]["DescPubli"].ToString().Trim() + "              " + ds.Tables[6].Rows[0]["DescuentoPublicidad"].ToString().Trim());
                                fiDoc.WriteLine("              " + ds.Tables[6].Rows[0]["DescLogi"].ToString().Trim() + "              " + ds.Tables[6].Rows[0]["DescuentoLogistica"].ToString().Trim());
                                fiDoc.WriteLine("");
                                fiDoc.WriteLine("                                                        " + ds.Tables[6].Rows[0]["TotalConDescuento"].ToString().Trim());
                                fiDoc.WriteLine("");
                                fiDoc.WriteLine("                                                        " + ds.Tables[6].Rows[0]["MontoIva"].ToString().Trim());
                                fiDoc.WriteLine("");
                                fiDoc.WriteLine("                                                        " + ds.Tables[6].Rows[0]["Total"].ToString().Trim());
                            }

                            fiDoc.Close();
                        }
                    }
                    else
                    {
                        // On error, the text file holds one descerror message per line and is
                        // written only when table 1 has rows.
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            //Parte donde genera archivo en txt en caso de que tenga error
                            doc = "c:\\tmp\\" + ArchivoT;

                            FileInfo nfoDoc = new FileInfo(doc);
                            if (nfoDoc.Exists)
                            {
                                doc = "c:\\tmp\\" + ArchivoT;
                            }

                            using (StreamWriter fiDoc = nfoDoc.CreateText())
                            {
                                foreach (DataRow row in ds.Tables[1].Rows)
                                {
                                    fiDoc.WriteLine(row["descerror"].ToString());
                                }
                                fiDoc.Close();
                            }
                        }


                    }
                }
            }
        }
    }
}
