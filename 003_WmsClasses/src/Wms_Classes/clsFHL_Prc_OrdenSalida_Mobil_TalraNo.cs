/*
 * Builds T-SQL EXEC strings for outbound-order stored procedures from this object's public
 * properties, runs each through one shared DataAccess object against the database named in
 * BaseDeDatos, and returns the resulting DataSet. Callers fill the properties a method reads and
 * then call it. Each method sets DataBase and Sentencia again before GetData, so methods can run
 * in any order once their inputs are set. Every method passes the same ds field by reference and
 * returns that field afterwards, so results from successive calls on one instance may be the same
 * DataSet object. Text values go through SqlTexto and are placed inside quoted literals, while
 * integer properties are appended unquoted.
 */
using System;
using System.Data;

namespace Wms_Classes
{
    public class clsFHL_Prc_OrdenSalida_Mobil_TalraNo : clsFHL_ClaseBase
    {
        /// <summary>
        /// Reused by every query method; each call overwrites DataBase and Sentencia, so the state
        /// one call leaves behind is replaced by the next.
        /// </summary>
        DataAccess oDataAccess = new DataAccess();
        /// <summary>
        /// Result holder passed by ref to GetData in every method; callers get this same field back
        /// rather than a new DataSet unless GetData assigns a different one through the ref.
        /// </summary>
        DataSet ds = new DataSet();

        public clsFHL_Prc_OrdenSalida_Mobil_TalraNo() { }

        /// <summary>
        /// BaseDeDatos must be set here or through the property before any query, because every
        /// method copies it into oDataAccess.DataBase.
        /// </summary>
        public clsFHL_Prc_OrdenSalida_Mobil_TalraNo(string _BaseDeDatos)
        {
            this.BaseDeDatos = _BaseDeDatos;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the surrounding '...' literal, e.g.
        /// O'Hara becomes O''Hara. Null returns null, and C# concatenation treats null as empty
        /// text, so a null property is sent as ''.
        /// </summary>
        private static string SqlTexto(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }
      
        /// <summary>
        /// Only the busquedaBus text, the status and the user and role vary; both date parameters
        /// are always sent as empty literals.
        /// </summary>
        public DataSet ConsultaOrdenesSalidaCab()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "Exec sp_FHL_OrdenSalidaCabConsulta_Mobil " + "@Referencia='" + SqlTexto(this.busquedaBus) + "' " + ",@fechaInicio='' " + ",@fechaTermino='' " + ",@EstatusSalida='" + SqlTexto(this.Estatus) + "' " + ",@ID_Persona=" + this.ID_PersonaUsuario.ToString() + " " + ",@ID_Roll=" + this.ID_Roll.ToString();

            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet CargaComboCuentaTalrano()
        {
            oDataAccess.DataBase = BaseDeDatos;
            // The user id is passed positionally, so it binds to the procedure's first parameter.
            oDataAccess.Sentencia = "Exec sp_FHL_ValidaUsuarioCliente_Mobil " + this.ID_PersonaUsuario.ToString();
            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet CargaComboAlmacen()
        {
            oDataAccess.DataBase = BaseDeDatos;
            // The entity id is the only, positional argument and is sent quoted.
            oDataAccess.Sentencia = "Exec sp_FHL_ConsultaCatAlmacen_Mobil " + "'" + SqlTexto(this.ID_PersonaEntidad) + "'";

            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet CargaComboProcedimientos()
        {
            oDataAccess.DataBase = BaseDeDatos;
            // ParaCombo 1, Tipo 'S' and a null procedure id are fixed; only the user id varies.
            oDataAccess.Sentencia = "Exec sp_FHL_ConsultaCatProcedimientos_Mobil  " +
                                    "@ParaCombo = 1 " +
                                    ",@Tipo = 'S' " +
                                    ",@id_Procedimiento = null " +
                                    ",@ID_PersonaUsuario=" + this.ID_PersonaUsuario.ToString();
            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet CargaComboEntidadNegocio()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "Exec sp_FHL_ConsultaCatCliente_Mobil " +
                                    "@ID_PersonaEntidad ='" + SqlTexto(this.ID_PersonaEntidad) + "'," +
                                    "@Id_EntidadNegocio= '" + SqlTexto(this.ID_EntidadNegocio) + "'," +
                                    " @Referencia='" + SqlTexto(this.Referencia) + "'," +
                                    "@ID_PersonaUsuario= " + this.ID_PersonaUsuario.ToString();

            oDataAccess.GetData(ref ds);
            return ds;
        }
        /// <summary>
        /// Looks up addresses of ID_EntidadNegocio with a fixed address id of 0 and tipo 1.
        /// </summary>
        public DataSet CargaComboEntidadNegocioDireccion()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "Exec sp_FHL_EntidadNegocioDireccionConsulta " +
                                    "@ID_EntidadNegocio='" + SqlTexto(this.ID_EntidadNegocio) + "'," +
                                    "@ID_EntidadNegocioDireccion= 0, " +
                                    "@tipo=1";
            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet CargaComboEstatus()
        {
            oDataAccess.DataBase = BaseDeDatos;
            // There is no EXEC keyword; SQL Server runs a bare procedure name only when it is the
            // first statement of the batch, so nothing may be put before this text. All three
            // arguments are fixed and positional.
            oDataAccess.Sentencia = " [sp_FHL_ConsultaCatEstatus] 2 , '-88888',''";
            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet CargaComboPrioridad()
        {
            oDataAccess.DataBase = BaseDeDatos;
            // Also relies on the bare-name rule; the user id is the single positional argument,
            // and the extra semicolon is an empty C# statement.
            oDataAccess.Sentencia = " [sp_FHL_ConsultaCatPrioridad] " + this.ID_PersonaUsuario.ToString(); ;
            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet CargaComboTipoEnvio()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "EXEC " + "[sp_FHL_ConsultaCatTipoServicioDistribucion_Mobil] ";
            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet CargaProductosDisponibles()
        {
            oDataAccess.DataBase = BaseDeDatos;
            // Bare-name call as well; all four filters are sent quoted, so a null property reaches
            // the procedure as an empty string, not as NULL.
            oDataAccess.Sentencia = " [sp_FHL_ProductoDisponibleAgrupado_Mobil] "
                                        + "  @Id_PersonaEntidad='" + SqlTexto(this.ID_PersonaEntidad) + "'"
                                        + ",  @Id_Almacen='" + SqlTexto(this.ID_Almacen) + "'"
                                        + ",  @Id_EntidadNegocio='" + SqlTexto(this.ID_EntidadNegocio) + "'"
                                        + ",  @Id_Incidencia ='" + SqlTexto(this.ID_Incidencia) + "'"
                ;
            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet CargaProductosDisponiblesConsultaInventario()
        {
            oDataAccess.DataBase = BaseDeDatos;
            // Bare-name call whose only filter is the user id.
            oDataAccess.Sentencia = " [sp_FHL_ProductoDisponibleAgrupado_MobilConsultaInventario] "
                                        + "@ID_PersonaUsuario=" + this.ID_PersonaUsuario.ToString()
                ;
            oDataAccess.GetData(ref ds);
            return ds;
        }

        public DataSet GeneraOrdensalida()
        {
            // Runs before the sentence is built because the sentence reads sFechaCita, and it
            // overwrites any value a caller put there. The pattern gives eight date digits, a
            // space and 24-hour hours:minutes; an unset FechaCompromisoTermino formats
            // DateTime.MinValue.
            sFechaCita = String.Format("{0:yyyyMMdd HH:mm}", FechaCompromisoTermino);
            oDataAccess.DataBase = BaseDeDatos;
            // Bare-name call. ID_TipoSalida is sent as the procedure id and ID_Estatus, which is
            // not declared in this class, is appended unquoted. The start date is always empty and
            // NoBultos is sent as quoted text.
            String strSentencia  = " [sp_FHL_OrdenSalidaCab_Mobil] "
                + "  @ID_Incidencia='" + SqlTexto(this.ID_Incidencia) + "'"
                + " ,@ID_PersonaEntidad = '" + SqlTexto(this.ID_PersonaEntidad) + "'"
                + " ,@ID_PersonaUsuario =" + this.ID_PersonaUsuario.ToString()
                + " ,@ID_ProcedimientoAlmacen='" + SqlTexto(this.ID_TipoSalida) + "'"
                + " ,@ID_EntidadNegocioClienteDestino='" + SqlTexto(this.ID_EntidadNegocio) + "'"
                + " ,@ID_EntidadNegocioClienteDestinoDireccion='" + SqlTexto(this.ID_EntidadNegocioDireccion) + "'"
                + " ,@ID_Estatus=" + this.ID_Estatus.ToString()
                + " ,@ID_Almacen='" + SqlTexto(this.ID_Almacen) + "'"
                + " ,@Osa_Referencia='" + SqlTexto(this.Referencia) + "'"

                + " ,@Osa_Observaciones='" + SqlTexto(this.Observaciones) + "'"
                + " ,@Osa_FechaCompromisoInicio=''" 
                + " ,@Osa_FechaCompromisoTermino='" + this.sFechaCita + "'"

                + " ,@Osa_Area='" + SqlTexto(this.Lugar) + "'"
                + " ,@Osa_ContactoArea='" + SqlTexto(this.Contacto) + "'"

                + " ,@ID_TipoServicioDistribucion ='" + SqlTexto(this.ID_TipoEnvio) + "'"
                + " ,@osa_bultos ='" + SqlTexto(NoBultos) + "'"
                ;
            oDataAccess.Sentencia = strSentencia;
                oDataAccess.GetData(ref ds);
            return ds;
        }

        /// <summary>
        /// Reads the ticket data for the incidence in ID_Incidencia.
        /// </summary>
        public DataSet CargaTicket()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "Exec sp_FHL_InfoOrdenSalida_Mobil " + "@Id_Incidencia ='" + SqlTexto(this.ID_Incidencia) + "'";
            oDataAccess.GetData(ref ds);
            return ds;
        }

        public string BaseDeDatos { get; set; }

        public int ID_PersonaUsuario { get; set; }

        public int ID_Roll { get; set; }

        public string busquedaBus { get; set; }

        public string ID_Incidencia { get; set; }

        public string Referencia { get; set; }

        public string ID_PersonaEntidad { get; set; }

        public string ID_Almacen { get; set; }

        public string Estatus { get; set; }

        public string ID_Prioridad { get; set; }

        public string ID_TipoSalida { get; set; }

        public string ID_TipoEnvio { get; set; }

        public string ID_EntidadNegocio { get; set; }

        public int ID_Producto { get; set; }

        public int ID_OrdenSalidaDetalle { get; set; }

        public int Cantidad { get; set; }

        public string Contacto { get; set; }

        public string ID_EntidadNegocioDireccion { get; set; }

        public string Lugar { get; set; }

        public string Factura { get; set; }

        public string Observaciones { get; set; }

        public DateTime FechaCompromisoInicio { get; set; }

        public DateTime FechaCompromisoTermino { get; set; }

        public string sFechaCita { get; set; }

        public string NoBultos { get; set; }

        /// <summary>
        /// Besides returning ds, stores it in Resultado, so later readers of Resultado see this
        /// result until something assigns it again.
        /// </summary>
        public DataSet TotalesPorTicket()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "EXEC p_GFH_OrdenSalidaMobil_ConsultaInfoBulto " +
                   "@Id_Incidencia ='" + SqlTexto(this.ID_Incidencia) + "'";
            oDataAccess.GetData(ref ds);
            this.Resultado = ds;
            return this.Resultado;
        }

        /// <summary>
        /// Adds a detail line to the incidence. The detail id is fixed at 0, and Factura fills both
        /// the lote and the serie parameters.
        /// </summary>
        public DataSet guardaDeatalle()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "Exec sp_FHL_OrdenSalidaDet_Mobil "
                 + "@Id_Incidencia ='" + SqlTexto(this.ID_Incidencia) + "'"
     + " , @ID_OrdenSalidaDetalle=0"
     + " , @ID_PersonaUsuario =" + this.ID_PersonaUsuario.ToString()
     + " , @ID_Producto=" + this.ID_Producto.ToString()
     + " , @Osd_Cantidad=" + this.Cantidad.ToString()
     + " , @Osd_Lote='" + SqlTexto(this.Factura) + "'"
     + " , @Osd_Serie='" + SqlTexto(this.Factura) + "'"
                ;
            oDataAccess.GetData(ref ds);
            return ds;
        }
        /// <summary>
        /// Sends the order for ID_Incidencia on behalf of ID_PersonaUsuario.
        /// </summary>
        public DataSet enviaTicketProduccion()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "Exec sp_FHL_EnviaOrdenSalidaMobil "
                 + "@Id_Incidencia ='" + SqlTexto(this.ID_Incidencia) + "'"
    
     + " , @ID_PersonaUsuario =" + this.ID_PersonaUsuario.ToString()
                ;
            oDataAccess.GetData(ref ds);
            return ds;
        }
        public DataSet eliminaDeatalle()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "Exec sp_FHL_EliminaDetalleMobil "
                 + "@Id_Incidencia ='" + SqlTexto(this.ID_Incidencia) + "'"
     + " , @ID_OrdenSalidaDetalleMob="+ this.ID_OrdenSalidaDetalle.ToString()

     + " , @Id_PersonaUsuario =" + this.ID_PersonaUsuario.ToString()
                ;
            oDataAccess.GetData(ref ds);
            return ds;
        }
        /// <summary>
        /// Mail data for the generated order, keyed only by ID_Incidencia.
        /// </summary>
        public DataSet ConsultaInformacionCorreo()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "Exec sp_FHL_InfoOrdenSalidaGenerada_Mobil "
                 + "@Id_Incidencia ='" + SqlTexto(this.ID_Incidencia) + "'"
                ;


            oDataAccess.GetData(ref ds);
            return ds;
        }
        /// <summary>
        /// Same key as ConsultaInformacionCorreo; only the procedure called differs.
        /// </summary>
        public DataSet ConsultaInformacionCorreoCliente()
        {
            oDataAccess.DataBase = BaseDeDatos;
            oDataAccess.Sentencia = "Exec sp_FHL_InfoOrdenSalidaGenerada_Mobil_Cliente "
                 + "@Id_Incidencia ='" + SqlTexto(this.ID_Incidencia) + "'"
                ;

            oDataAccess.GetData(ref ds);
            return ds;
        }
    }
}
