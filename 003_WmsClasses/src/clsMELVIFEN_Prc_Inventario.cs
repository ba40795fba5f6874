/*
 * Drives the inventory-count stored procedures: it starts and closes counts, records scanned
 * detail lines, and loads count headers and details. Each write method builds a call in
 * oData.Sentencia and passes it to ExecConResultadoStd or ExecConResultadoConIncidencia. Those run
 * GeneraSet and read the Error and ErrorDesc columns from the first row of the last table
 * returned. On an exception, generaResultado replaces Resultado with a one-row Error/ErrorDesc
 * table, and it throws when lanzarExcepciones is set. The write methods run against the DataBase
 * property, while the CargaOrden methods use BasedeDatos, so both may need setting.
 */
using System;
using System.Data;

public class clsMELVIFEN_Prc_Inventario
    {
        /// <summary>
        /// Starts as an empty string rather than null, so the Trim calls on ID_Incidencia work
        /// before it is set.
        /// </summary>
        string m_ID_Incidencia = "";
        int m_ID_InventarioConteo=0;
        int m_ID_Estatus=0;
        int m_ID_Almacen = 0;
        int m_ID_InventarioConteoDetalleWMS = 0;
        DateTime lDt_FechaInicio;
        DateTime lDt_FechaTermino;
        string m_MensajeDeResultado = "";

        /// <summary>
        /// Not initialised here; it is passed by ref to GetData, which fills it for
        /// ConsultaInventario and the CargaOrden methods.
        /// </summary>
        DataSet lds_Inventario;
        /// <summary>
        /// Shared by every method, so the DataBase and Sentencia left by one call stay in place
        /// until the next call replaces them.
        /// </summary>
        DataAccess oData = new DataAccess();

        public string ID_Incidencia
        {
            get
            {
                return m_ID_Incidencia;
            }

            set
            {
                m_ID_Incidencia = value;
            }
        }

        public string TarimaProduccionFH { get; set; }
        public string TarimaProduccionCliente { get; set; }
        public string TarimaComponentesFH { get; set; }
        public string TarimaComponentesCliente { get; set; }

        public int ID_InventarioConteo
        {
            get
            {
                return m_ID_InventarioConteo;
            }

            set
            {
                m_ID_InventarioConteo = value;
            }
        }

        public int ID_InventarioConteoDetalleWMS
        {
            get
            {
                return m_ID_InventarioConteoDetalleWMS;
            }

            set
            {
                m_ID_InventarioConteoDetalleWMS = value;
            }
        }

        public int ID_Estatus
        {
            get
            {
                return m_ID_Estatus;
            }

            set
            {
                m_ID_Estatus = value;
            }
        }

        public int ID_Almacen
        {
            get
            {
                return m_ID_Almacen;
            }

            set
            {
                m_ID_Almacen = value;
            }
        }
        public int ID_OrdenProduccionTarima { get; set; }
        public int ID_Proceso { get; set; }
        public int TipoInventario { get; set; }
        public int ID_PersonaUsuario { get; set; }
        public string Opt_Clave { get; set; }
        public string ReferenciaInventario { get; set; }
        public string ID_Localidad { get; set; }
        public int ID_Producto { get; set; }
        public string Inv_Serie { get; set; }
        public string Inv_Lote { get; set; }
        public DateTime Opts_FFinProceso { get; set; }
        public DateTime FechaInicio
        {
            get
            {
                return lDt_FechaInicio;
            }

            set
            {
                lDt_FechaInicio = value;
            }
        }
        public DateTime FechaTermino
        {
            get
            {
                return lDt_FechaTermino;
            }

            set
            {
                lDt_FechaTermino = value;
            }
        }
        /// <summary>
        /// Used by GeneraSet and ConsultaInventario, so every write method runs against this
        /// database.
        /// </summary>
        public string DataBase { get; set; }
        public DataSet Resultado { get; set; }
        /// <summary>
        /// When true, generaResultado rethrows failures with their description; when false,
        /// failures only show in Resultado, MensajeDeResultado and the false return value.
        /// </summary>
        public bool lanzarExcepciones { get; set; }
        public string MensajeDeResultado
        {
            get
            {
                return m_MensajeDeResultado;
            }

            set
            {
                m_MensajeDeResultado = value;
            }
        }

        /// <summary>
        /// Used only by CargaOrdenInventario and CargaOrdenInventarioDetalle.
        /// </summary>
        public string BasedeDatos { get; set; }


        public clsMELVIFEN_Prc_Inventario()
        {

        }

        private static string SqlTexto(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        public Boolean Generaconteo()
        {
            // Status is fixed at 1 and the person is left out when zero or less. TipoInventario is
            // sent as quoted text, for example '2'. ReferenciaInventario must not be null.
            oData.Sentencia =
                "EXEC sp_MELVIFEN_ScaneoInventarioRegConteo " +
                "@id_estatus = 1" +
                (ID_PersonaUsuario <= 0 ? "" : ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim()) +
                ", @inv_referencia = '" + SqlTexto(ReferenciaInventario.Trim()) + "'" +
                ", @TipoInventario = '" + TipoInventario.ToString().Trim() + "'";

            return ExecConResultadoStd();
        }

        public Boolean Cierraconteo()
        {
            // Same arguments as Generaconteo, sent to the close-count procedure.
            oData.Sentencia =
                "EXEC sp_MELVIFEN_ScaneoInventarioCierraConteo " +
                "@id_estatus = 1" +
                (ID_PersonaUsuario <= 0 ? "" : ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim()) +
                ", @inv_referencia = '" + SqlTexto(ReferenciaInventario.Trim()) + "'" +
                ", @TipoInventario = '" + TipoInventario.ToString().Trim() + "'";

            return ExecConResultadoStd();
        }

        public Boolean GeneraconteoDetalle()
        {
            // Numeric IDs are sent quoted, like text. Inv_Serie is escaped but not trimmed, while
            // the other text values are trimmed. None of these properties may be null.
            oData.Sentencia =
            "EXEC sp_MELVIFEN_ScaneoInventarioRegConteoDetalle " +
            "  @inv_referencia = '" + SqlTexto(ReferenciaInventario.Trim()) + "', @ID_Almacen = '" + ID_Almacen.ToString() + "', @ID_Localidad = '" + SqlTexto(ID_Localidad.Trim()) +
            "', @ID_Producto = '" + ID_Producto.ToString() + "', @Inv_Serie = '" + SqlTexto(Inv_Serie.ToString()) + "', @Inv_Lote = '" + SqlTexto(Inv_Lote.Trim())+"'"
            ;

            return ExecConResultadoStd();
        }

        public DataSet ConsultaInventario()
        {
            // The statement has no EXEC keyword and runs against DataBase; it returns the field
            // that GetData filled by ref.
            oData.DataBase = DataBase;
            oData.Sentencia =
                "sp_MELVIFEN_InventarioCabConsulta " +
                "'" + SqlTexto(ReferenciaInventario.Trim()) + "' ";
            oData.GetData(ref lds_Inventario);

            return lds_Inventario;
        }

        /// <summary>
        /// Sets the database on every call, so it undoes any BasedeDatos that a CargaOrden method
        /// left in oData. It runs whatever statement is currently in oData.Sentencia.
        /// </summary>
        DataSet GeneraSet()
        {
            DataSet Res = new DataSet();
            oData.DataBase = DataBase;
            oData.GetData(ref Res);
            return Res;
        }

        /// <summary>
        /// Returns true only when the last table's first row has Error equal to "0". On success it
        /// sets MensajeDeResultado from that row's ErrorDesc.
        /// </summary>
        Boolean ExecConResultadoStd()
        {
            Boolean Res = false;
            try
            {
                Resultado = GeneraSet();

                // The single & operators evaluate every operand. With no tables, or no rows in the
                // last table, the indexing throws, which leads to the catch block and a false
                // result.
                Res = Resultado != null & (Resultado.Tables.Count > 0) &
                    (Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0) &
                    (Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0");
                // "Error" es la columna del campo de estatus que se envía al ejecutar la línea de Sentencia
                MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
            }
            catch (Exception Exception)
            {

                // The message is built from any earlier MensajeDeResultado plus the exception
                // text. Resultado is replaced by the error table, and the call throws again if
                // lanzarExcepciones is set.
                generaResultado(1, MensajeDeResultado + Exception.Message);
            }

            return Res;
        }

        /// <summary>
        /// Builds the same Error/ErrorDesc shape that the Exec methods read, so code reading
        /// Resultado sees one layout whether the error came from the procedure or from an
        /// exception.
        /// </summary>
        void generaResultado(int Error, string ErrorDesc)
        {
            DataTable Tb = new DataTable();

            Tb.Columns.Add("Error", typeof(int));
            Tb.Columns.Add("ErrorDesc", typeof(string));

            DataRow Rw = Tb.NewRow();

            Rw["Error"] = Error;
            Rw["ErrorDesc"] = ErrorDesc;
            Tb.Rows.Add(Rw);

            DataSet Ds = new DataSet();
            Ds.Tables.Add(Tb);
            Resultado = Ds;

            // Only a positive error code combined with lanzarExcepciones throws; a code of 0 just
            // stores the table.
            if (Error > 0 & lanzarExcepciones)
            {
                throw (new Exception(ErrorDesc));

            }
        }

        /// <summary>
        /// Same check as ExecConResultadoStd, but it also copies the ID_Incidencia column from the
        /// result row into the ID_Incidencia property.
        /// </summary>
        Boolean ExecConResultadoConIncidencia()
        {
            Boolean Res = false;
            try
            {
                Resultado = GeneraSet();
                // BUSCAR EL ERROR y descripción en la última tabla del DataSet
                Res = Resultado != null & (Resultado.Tables.Count > 0) &
                    (Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0) &
                    (Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0");
                // "Error" es la columna del campo de estatus que se envía al ejecutar la línea de Sentencia
                MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
                // This overwrites the incidence the caller set with the one the procedure returns,
                // so the following Guarda calls on this instance send the returned value.
                ID_Incidencia = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ID_Incidencia"].ToString().Trim();
            }
            catch (Exception Exception)
            {
                // Adds the exception text to MensajeDeResultado before building the error table
                // from it.
                MensajeDeResultado = MensajeDeResultado + Exception.Message;
                generaResultado(1, MensajeDeResultado + Exception.Message);
            }

            return Res;
        }

        public DataSet CargaOrdenInventario()
        {
            // Points oData at BasedeDatos; the next GeneraSet call switches it back to DataBase.
            oData.DataBase = BasedeDatos;
            // The count ID is written without quotes, and the incidence is trimmed and escaped.
            oData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenInventarioConteo " +
                                      "@ID_Incidencia = '" + SqlTexto(ID_Incidencia.ToString().Trim()) + "', @ID_InventarioConteo = " + ID_InventarioConteo.ToString().Trim();
            oData.GetData(ref lds_Inventario);

            return lds_Inventario;
        }

        public DataSet CargaOrdenInventarioDetalle()
        {
            oData.DataBase = BasedeDatos;
            oData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenInventarioConteoDetalleWMS " +
                                      "@ID_Incidencia = '" + SqlTexto(ID_Incidencia.ToString().Trim())+"'" ;
            oData.GetData(ref lds_Inventario);

            return lds_Inventario;
        }

        /// <summary>
        /// Unset dates keep DateTime.MinValue and are sent as NULL; set dates use yyyyMMdd HH:mm,
        /// so 5 March 2024 14:30 becomes '20240305 14:30'.
        /// </summary>
        public Boolean GuardaOrdenInventario()
        {
            string svFechaInicio = "";
            string svFechaTermino = "";

            if (FechaInicio == DateTime.MinValue)
            {
                svFechaInicio = "NULL";
            }
            else
            {
                svFechaInicio = "'" + String.Format("{0:yyyyMMdd HH:mm}", FechaInicio) + "'";
            }

            if (FechaTermino == DateTime.MinValue)
            {
                svFechaTermino = "NULL";
            }
            else
            {
                svFechaTermino = "'" + String.Format("{0:yyyyMMdd HH:mm}", FechaTermino) + "'";
            }

            // Same procedure as Generaconteo, but with named arguments. Status and person are left
            // out when zero or less, @Error and @ErrorDescripcion are passed as null, and the
            // returned incidence is captured through ExecConResultadoConIncidencia.
            oData.Sentencia =
                  "EXEC sp_MELVIFEN_ScaneoInventarioRegConteo " +
                   "@Inv_referencia = '" + SqlTexto(ReferenciaInventario.Trim()) + "'" +
                   (ID_PersonaUsuario <= 0 ? "" : ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim()) +
                   (ID_Estatus <= 0 ? "" : ", @ID_Estatus = " + ID_Estatus.ToString().Trim()) +
                   ", @TipoInventario = '" + TipoInventario.ToString().Trim() + "'" +
                   ", @Error = null" +
                   ", @ErrorDescripcion = null" +
                   ", @Inv_FechaInicio = " + svFechaInicio.ToString().Trim() +
                   ", @Inv_FechaTermino = " + svFechaTermino.ToString().Trim() +
                   ", @ID_Incidencia = '"+SqlTexto(ID_Incidencia.ToString().Trim())+"'"+
                   ", @ID_Almacen = '" + ID_Almacen.ToString()+"'";

            return ExecConResultadoConIncidencia();
        }

        public Boolean GuardaOrdenInventarioDetalle()
        {
            // Unlike GuardaOrdenInventario, status and person are always sent, even when they are
            // 0. The detail ID is quoted like text, and the returned incidence replaces
            // ID_Incidencia.
            oData.Sentencia =
            "EXECUTE sp_MELVIFEN_ScaneoInventarioRegConteoDetalle " +
              "  @Inv_referencia = '" + SqlTexto(ReferenciaInventario.Trim()) + "'" +
              ", @ID_Almacen  = '" + ID_Almacen.ToString() + "'" +
              ", @ID_Localidad  = '" + SqlTexto(ID_Localidad.Trim()) + "'" +
              ", @ID_Producto  = '" + ID_Producto.ToString() + "'" +
              ", @Inv_Serie  = '" + SqlTexto(Inv_Serie.ToString()) + "'" +
              ", @Inv_Lote  = '" + SqlTexto(Inv_Lote.Trim()) + "'" +
              ", @Error = null" +
              ", @ErrorDescripcion = null" +
              ", @ID_InventarioConteoDetalleWMS  = '" + ID_InventarioConteoDetalleWMS.ToString().Trim() + "'" +
              ", @ID_Incidencia = '" + SqlTexto(ID_Incidencia.Trim()) + "'" +
              ", @ID_Estatus = " + ID_Estatus.ToString().Trim() +
              ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim();

            return ExecConResultadoConIncidencia();
        }

    }
