/*
 * Builds and sends a 3B3 shipment-status message inside one database transaction. A stored
 * procedure creates a new B2B_3B3CAB row, and that row is read back and written as a
 * pipe-delimited text file in a date-based folder. The ATEB translator turns that file into XML,
 * which is then registered as an outgoing XML record and linked back to the 3B3 row. Genera3b3
 * drives every step: validaDatos fills in missing identifiers, inserta3b3 detects the new row by
 * comparing IDs before and after, and ReemplazaCaractersNoPermitidos cleans each written line. The
 * properties carry state between these steps, and linea_truncada records progress so the catch
 * block can report where a failure happened.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using ATEB.Traductor;
using System.IO;

    public class clsMELVIFEN_B2B_3b3_v11_01 : clsFHL_ClaseBase
    {


        /// <summary>
        /// Progress marker that is overwritten around each step of Genera3b3 and appended to the
        /// exception message in its catch block. Some markers are set after the step they name, so
        /// on failure the text points at the last step that finished or the one about to start.
        /// </summary>
        public string linea_truncada { get; set; }
        public String Archivo { get; set; }
        public String CarpetaDestino { get; set; }
        public String strError { get; set; }
        /// <summary>
        /// Receives the full SSH line just before it is written, so the line stays readable on the
        /// object after the call.
        /// </summary>
        public String Sinserta { get; set; }
        public String mensajes { get; set; }
        public String MensajeError { get; set; }
        public String Inc_Identificador { get; set; }
        public String DirectorioSalida { get; set; }
        public String RutaSalida { get; set; }
        /// <summary>
        /// Holds the highest existing ID before the insert and then the ID of the new row; both
        /// Genera3b3's read-back query and the edit calls use it.
        /// </summary>
        public int ID_B2B_3B3_Cab { get; set; }
        public string Bsp_Clave { get; set; }
        public String Bsp_Descripcion { get; set; }

        /// <summary>
        /// If empty, this is filled from the shipment-status catalog by validaDatos. An exact value
        /// of "DPD" switches the ship type taken into the SSH line.
        /// </summary>
        public String C3B3_SSHShipCode { get; set; }
        public String C3B3_SSHShipDescription { get; set; }
        public DateTime C3B3_SSHDateTimeEvent { get; set; }
        public DateTime C3B3_DocDateTime { get; set; }
        public DateTime C3B3_SSHMessageDate { get; set; }

        public int ID_Incidencia { get; set; }
        public int ID_PersonaUsuario { get; set; }
        public int ID_Carrier { get; set; }
        public int ID_B2B_ShipmentStatus { get; set; }
        public int ID_XML_Saliente { get; set; }

        /// <summary>
        /// Returns true after commit, false after rollback on any failure. It also returns true,
        /// after a rollback and with no file written, when the created row cannot be read back.
        /// Files already written to disk are not removed by a rollback.
        /// </summary>
        public Boolean Genera3b3()
        {
            // Default output folder. The yyyy, MM and dd placeholders are replaced with the
            // current date further down, and the ID_b2b_out parameter replaces the whole path when
            // it is non-empty.
            DirectorioSalida = @"C:\TMP\Bitacora\FH_CALRANEX\B2B_3B3_v11_Estatus\yyyy\MM\dd";
            // Runs before the try block, so an exception from these lookups, such as a null
            // Bsp_Descripcion, reaches the caller instead of becoming a false return.
            validaDatos();
            String consulta = "";
            String Consecutivo_3B11_Cab = "";
            String EntidadActual = "3b3";
            string ID_incidente = "";


            //Traductor

            ATEB.Traductor.CallTraduction ct = new ATEB.Traductor.CallTraduction();
            try
            {
                #region inserta a la 3b3 Cab
                // Every query below runs after this point, so the inserted 3B3 row and the
                // outgoing XML record are committed or rolled back together.
                this.BeginTransaction();

                if (!inserta3b3())
                {
                    this.Rollback();
                    return false;
                }
                #endregion

                #region obtenemos el numero de incidencia
                // Single quotes in the identifier are doubled so it stays one SQL literal; a null
                // identifier is treated as empty. With "order by 1", the lowest matching incident
                // ID is taken.
                this.Sentencia = "select top 1 id_incidencia from fh_Gestion..fh_incidencia where inc_identificador='" + (this.Inc_Identificador ?? "").Replace("'", "''") + "' order by 1 ";
                DataSet ds_temporal = this.GeneraSet();
                if (ds_temporal.Tables[0].Rows.Count > 0)
                {
                    ID_incidente = ds_temporal.Tables[0].Rows[0][0].ToString();
                }
                #endregion

                #region generamos el consecutivo para el archivo de salida
                // isnull turns an empty table into 0, so this always yields a number.
                this.Sentencia = "select isnull(MAX(Id_B2B_3B11_Cab),0) from B2B_3B11CAB";
                ds_temporal = this.GeneraSet();
                if (ds_temporal.Tables[0].Rows.Count > 0)
                {
                    Consecutivo_3B11_Cab = ds_temporal.Tables[0].Rows[0][0].ToString();
                }
                #endregion

                linea_truncada = "Obtuvo el parametro del maximo del 3b11cab";

                #region genera consulta para obtener datos a generar el txt
                this.Sentencia = "declare @id_3b11_cab numeric(18); set @id_3b11_cab = " + Consecutivo_3B11_Cab + "; ";
                this.Sentencia = "";
                // Reads back the row inserta3b3 just created, because ID_B2B_3B3_Cab now holds the
                // new row's ID.
                this.Sentencia += "select  top 1 ";
                this.Sentencia += "Id_B2B_3B3_cab,Id_Incidencia,almacen,C3B3_DocRegId,C3B3_DocPipId,";
                this.Sentencia += "C3B3_DocFunCode,C3B3_DocDocId,C3B3_DocDocVersion,C3B3_F_RRegId,";
                this.Sentencia += "C3B3_F_RClassCode,C3B3_F_RPartnerId,C3B3_F_RPartnerName,";
                this.Sentencia += "C3B3_F_RChainCode,C3B3_F_RPartClassCode,C3B3_F_RContactName,";
                this.Sentencia += "C3B3_F_REmail,C3B3_F_RTelephone,C3B3_T_RRegId,C3B3_T_RClassCode,";
                this.Sentencia += "C3B3_T_RPartnerId,C3B3_T_RPartnerName,C3B3_T_RChainCode,";
                this.Sentencia += "C3B3_T_RPartClassCode,C3B3_T_RContactName,C3B3_T_REmail,";
                this.Sentencia += "C3B3_T_RTelephone,C3B3_SSHRegId,C3B3_SSHOrderNumber,";
                this.Sentencia += "C3B3_SSHSignature,C3B3_SSHScacCode,C3B3_SSHShipCode,";
                this.Sentencia += "C3B3_SSHShipDescription,C3B3_SSHShipReporting,C3B3_SSHShipReference,";
                this.Sentencia += "C3B3_SSHShipType,C3B3_SSHTpAccount,C3B3_SSHTpLocation,";
                this.Sentencia += "C3B3_SSHService,C3B3_SSHWeigth,C3B3_SSHUom,C3B3_DocDateTime,C3B3_SSHMessageDate,";
                this.Sentencia += "C3B3_SSHDateTimeEvent,C3B3_SSHWeigth,C3B3_SSHPhoneContact,C3B3_SSHDateTimeEvent_GMT from B2B_3B3CAB ";
                this.Sentencia += "where Id_B2B_3B3_cab = " + this.ID_B2B_3B3_Cab.ToString();
                consulta = Sentencia;
                #endregion

                #region ejecutar la consulta anterior
                DataSet ds = this.GeneraSet();
                linea_truncada = "Genero el query para generar archivo 3b3";
                // No row means nothing can be written. The transaction is undone, but true is
                // returned, so the caller sees this the same as a success.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    linea_truncada = "NO encontro datos para generar el archivo";
                    this.Rollback();
                    return true;
                }
                linea_truncada = "Encontro datos para generar archivo 3b3";
                #endregion

                #region Obtener disco y conditiones

                this.Sentencia = "select pag_valor from fh_gestion..fh_gestionparametro where pag_parametro ='ID_b2b_out'";
                DataSet ds_disco = this.GeneraSet();
                if (ds_disco.Tables[0].Rows.Count > 0)
                {
                    CarpetaDestino = ds_disco.Tables[0].Rows[0][0].ToString();
                }
                // An empty or missing parameter keeps the default template path.
                if (!string.IsNullOrEmpty(CarpetaDestino)) DirectorioSalida = CarpetaDestino;
                linea_truncada = "Obtuvo la carpeta destino para generar el archivo";

                this.Sentencia = "select  fh_calranex.dbo.nombrearchivo ('" + EntidadActual + "')";
                ds_temporal = this.GeneraSet();
                if (ds_temporal.Tables[0].Rows.Count > 0)
                {
                    Archivo = ds_temporal.Tables[0].Rows[0][0].ToString();
                }
                #endregion

                #region generar nombre de archivo
                // Plain text replacement, so any occurrence of these tokens in a path taken from
                // the parameter is also replaced. For example, on day 5 the token dd becomes 05.
                DirectorioSalida = DirectorioSalida.Replace("dd", DateTime.Now.ToString("dd"));
                DirectorioSalida = DirectorioSalida.Replace("MM", DateTime.Now.ToString("MM"));
                DirectorioSalida = DirectorioSalida.Replace("yyyy", DateTime.Now.ToString("yyyy"));
                // CreateDirectory also creates any missing parent folders of the dated path.
                if (!Directory.Exists(DirectorioSalida))
                {
                    Directory.CreateDirectory(DirectorioSalida);
                }
                // The timestamp has 8 date digits, an underscore and 9 time digits including
                // milliseconds. It is shared by the TXT and XML names so the two files pair up.
                String sTimeStamp = DateTime.Now.ToString("yyyyMMdd_HHmmssfff");
                string RutaXml = DirectorioSalida + Path.DirectorySeparatorChar.ToString() + "MELVIFEN_3B3_" + sTimeStamp + ".TXT";
                linea_truncada = "Armo correctamente el nombre del archivo para la generacion";
                #endregion

                #region Generar Archivo
                FileStream fs = new FileStream(RutaXml, FileMode.OpenOrCreate, FileAccess.Write);
                StreamWriter m_streamWriter = new StreamWriter(fs);
                String valorenlinea = "";

                #region DOC

                // A null column gives an empty string, and DateTime.Parse throws on it. The outer
                // catch then rolls back with this marker in the message.
                linea_truncada = "Formateara el campo de fecha del documento";
                valorenlinea = ds.Tables[0].Rows[0]["C3B3_DocDateTime"].ToString();
                // Parsing uses the current culture. The output is rebuilt with a T separator and a
                // fixed ".001Z" suffix, so a time of 13:45:07 ends up as ...T13:45:07.001Z, with
                // the real milliseconds and time zone dropped.
                valorenlinea = DateTime.Parse(valorenlinea).ToString("yyyy-MM-dd HH:mm:ss");
                valorenlinea = valorenlinea.Replace(' ', 'T');
                valorenlinea += ".001Z";
                linea_truncada = "Logro formatear el campo de fecha del documento";

                // Six fields, each followed by a pipe, so the line ends with "|". Accented
                // characters are replaced across the whole joined line.
                m_streamWriter.WriteLine(ReemplazaCaractersNoPermitidos(ds.Tables[0].Rows[0]["C3B3_DocRegId"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_DocPipId"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_DocFunCode"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_DocDocId"].ToString().Trim() + "|" +
                                valorenlinea + "|" +
                                ds.Tables[0].Rows[0]["C3B3_DocDocVersion"].ToString().Trim() + "|"));
                linea_truncada = "Estaba escribiendo la linea del DOC en el archivo";
                #endregion

                #region T_R
                // The first field is the T_R register ID, and the remaining eight fields are the
                // F_R partner columns in the order shown.
                m_streamWriter.WriteLine(ReemplazaCaractersNoPermitidos(ds.Tables[0].Rows[0]["C3B3_T_RRegId"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_F_RClassCode"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_F_RPartnerId"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_F_RPartnerName"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_F_RChainCode"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_F_RPartClassCode"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_F_RContactName"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_F_REmail"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_F_RTelephone"].ToString().Trim() + "|"));
                linea_truncada = "Estaba escribiendo la linea del T_R en el archivo";
                #endregion

                #region F_R

                // Mirrors the previous line: the F_R register ID comes first, followed by the
                // eight T_R partner columns.
                m_streamWriter.WriteLine(ReemplazaCaractersNoPermitidos(ds.Tables[0].Rows[0]["C3B3_F_RRegId"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_T_RClassCode"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_T_RPartnerId"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_T_RPartnerName"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_T_RChainCode"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_T_RPartClassCode"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_T_RContactName"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_T_REmail"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_T_RTelephone"].ToString().Trim() + "|"));
                linea_truncada = "Estaba escribiendo la linea del F_R en el archivo";

                linea_truncada = "Formateara el campo de fecha del SSHMessageDate";
                String C3B3_SSHMessageDate = ds.Tables[0].Rows[0]["C3B3_SSHMessageDate"].ToString();
                C3B3_SSHMessageDate = DateTime.Parse(C3B3_SSHMessageDate).ToString("yyyy-MM-dd HH:mm:ss");
                C3B3_SSHMessageDate = C3B3_SSHMessageDate.Replace(' ', 'T');
                C3B3_SSHMessageDate += ".001Z";
                linea_truncada = "Logro formatear la fecha del SSHMessageDate";



                linea_truncada = "Formateara el campo de fecha del SSHDateTimeEvent";
                // The inner try only protects the log calls. The same column is read again below
                // outside it, so a missing column still fails the whole method.
                try
                {
                    clsFHL_Bitacora_Base.Escribe("ds.Tables[0].Rows[0][\"C3B3_SSHDateTimeEvent_GMT\"].ToString()");
                    clsFHL_Bitacora_Base.Escribe(ds.Tables[0].Rows[0]["C3B3_SSHDateTimeEvent_GMT"].ToString());
                }
                catch (Exception ex)
                {
                    clsFHL_Bitacora_Base.Escribe(ex.Message);
                }
                // The event time written to the file comes from the GMT column, not from
                // C3B3_SSHDateTimeEvent, and is formatted the same way as the other two dates.
                String SSHDateTimeEvent = ds.Tables[0].Rows[0]["C3B3_SSHDateTimeEvent_GMT"].ToString();
                SSHDateTimeEvent = DateTime.Parse(SSHDateTimeEvent).ToString("yyyy-MM-dd HH:mm:ss");
                SSHDateTimeEvent = SSHDateTimeEvent.Replace(' ', 'T');
                SSHDateTimeEvent += ".001Z";
                linea_truncada = "Logro formatear la fecha del SSHDateTimeEvent";

                //Validaciones JOB NUMBER
                String JOB_NUMBER;
                linea_truncada = "Hara validaciones del Job Number";
                // Falls back to the row's own ID when the reference is null or empty. A reference
                // made only of spaces passes the length check and trims to an empty field.
                if (ds.Tables[0].Rows[0]["C3B3_SSHShipReference"] == DBNull.Value)
                {
                    JOB_NUMBER = ds.Tables[0].Rows[0]["Id_B2B_3B3_cab"].ToString().Trim();
                }
                else
                    if (ds.Tables[0].Rows[0]["C3B3_SSHShipReference"].ToString().Length == 0)
                    {
                        JOB_NUMBER = ds.Tables[0].Rows[0]["Id_B2B_3B3_cab"].ToString().Trim();
                    }
                    else
                    {
                        JOB_NUMBER = ds.Tables[0].Rows[0]["C3B3_SSHShipReference"].ToString().Trim();
                    }

                // "SRN" is used unless the ship code property, not the column, is exactly "DPD"
                // with case matching. In that case the row's own ship type is used.
                String C3B3_SSHShipType = "SRN";

                if (C3B3_SSHShipCode == "DPD")
                    C3B3_SSHShipType = ds.Tables[0].Rows[0]["C3B3_SSHShiptype"].ToString().Trim();


                // The SSH line has seventeen pipe-terminated fields. The two formatted dates go in
                // the second and sixth positions, and JOB_NUMBER and the ship type go in the tenth
                // and eleventh.
                this.Sinserta = ds.Tables[0].Rows[0]["C3B3_SSHRegId"].ToString().Trim() + "|" +
                                C3B3_SSHMessageDate + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHOrderNumber"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHSignature"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHScacCode"].ToString().Trim() + "|" +
                                SSHDateTimeEvent + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHShipCode"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHShipDescription"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHShipReporting"].ToString().Trim() + "|" +
                                JOB_NUMBER + "|" +
                                (C3B3_SSHShipType).Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHTpLocation"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHTpAccount"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHService"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHWeigth"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHUom"].ToString().Trim() + "|" +
                                ds.Tables[0].Rows[0]["C3B3_SSHPhoneContact"].ToString().Trim() + "|";

                m_streamWriter.WriteLine(ReemplazaCaractersNoPermitidos(Sinserta));

                linea_truncada = "Estaba escribiendo la linea del SSH en el archivo";
                #endregion

                // Closing flushes the writer and releases the file, which must happen before the
                // translator reads the TXT below.
                m_streamWriter.Close();                //cerramos archivo
                linea_truncada = "Cerro el archivo de generacion";
                #endregion




                #region traduccion de archivo completa 
                DirectorioSalida = DirectorioSalida.Replace("dd", DateTime.Now.ToString("dd"));
                DirectorioSalida = DirectorioSalida.Replace("MM", DateTime.Now.ToString("MM"));
                DirectorioSalida = DirectorioSalida.Replace("yyyy", DateTime.Now.ToString("yyyy"));
                if (!Directory.Exists(DirectorioSalida))
                {
                    Directory.CreateDirectory(DirectorioSalida);
                }
                // The XML output sits next to the TXT file, with the same timestamp and an .XML
                // extension.
                RutaSalida = DirectorioSalida + Path.DirectorySeparatorChar.ToString() + "MELVIFEN_3B3_" + sTimeStamp + ".XML";
                ct.FileNameResponse = RutaSalida;
                ct.MapsPath = @"c:\proyectos\Calranex\Maps\CALRANEX";
                linea_truncada = "Obtuvo los mapas para la traduccion del archivo";
                // Translates the TXT at RutaXml into the XML path set above. On failure, strError
                // keeps the translator's detail, but the thrown exception only carries its default
                // message into mensajes along with the current marker.
                if (!ct.RunTraduction("MiviTec", "CALRANEX", "3B3", RutaXml))
                {
                    strError = "Al traducir: " + ct.Error + "\n" + RutaXml + "     Orden:  " + this.Inc_Identificador + "    Tipo:  " + C3B3_SSHShipCode;
                    throw new System.ArgumentNullException();
                }
                #endregion

                #region obtenemos el id del 3b3 del archivo generado

                // Doubles single quotes as above. ID_incidente is cleared when the query returns
                // no table or no rows.
                this.Sentencia = "select id_incidencia from b2b_3b3cab where c3b3_sshordernumber='" + (this.Inc_Identificador ?? "").Replace("'", "''") + "'";
                DataSet ds_temporal1 = this.GeneraSet();
                if (ds_temporal1.Tables.Count > 0)
                {
                    if (ds_temporal1.Tables[0].Rows.Count > 0)
                    {
                        ID_incidente = ds_temporal1.Tables[0].Rows[0][0].ToString();
                    }
                    else ID_incidente = "";
                }
                else ID_incidente = "";
                #endregion

                #region obtenemos el disco de salida del grupo
                // Re-reads the output-folder parameter into CarpetaDestino, which is cleared when
                // no row is found.
                this.Sentencia = "select pag_valor from fh_gestion..fh_gestionparametro where pag_parametro ='ID_b2b_out'";
                ds_temporal1 = this.GeneraSet();
                if (ds_temporal1.Tables[0].Rows.Count > 0)
                {
                    CarpetaDestino = ds_temporal1.Tables[0].Rows[0][0].ToString();
                }
                else CarpetaDestino = "";
                this.GeneraSet();
                #endregion

                linea_truncada = "Tradujo el archivo de txt a xml";

                //Registra en la tabla Nueva B2B_XMLSaliente
                clsMELVIFEN_XML_Saliente XMLS = new clsMELVIFEN_XML_Saliente();
                XMLS.BaseDeDatos = this.BaseDeDatos;
                XMLS.getTran(this);
                XMLS.ID_XML_Tipo = 4; //4=3b3
                XMLS.ID_PersonaUsuario = this.ID_PersonaUsuario;
                XMLS.ID_Estatus = 1; //1=creado
                // Records the XML path produced by the translator, not the TXT source.
                XMLS.RutaArchivo = ct.FileNameResponse;

                if (!XMLS.GuardaPorRutaArchivo()) //Intenta guardar y si no puede genera mensajes
                {
                    generaResultado(1, XMLS.MensajeDeResultado);
                    this.Rollback();
                    return false;
                }

                this.ID_XML_Saliente = 0;
                // The new outgoing-XML ID is taken from XMLS after its asignaValores, so
                // actualizaID_XML_Saliente can write it onto the 3B3 row.
                XMLS.asignaValores();
                this.ID_XML_Saliente = XMLS.ID_XML_Saliente;

                if (!actualizaID_XML_Saliente()) //Intenta actualizar y si no puede genera mensajes
                {
                    generaResultado(1, this.MensajeDeResultado);
                    this.Rollback();
                    return false;
                }

                // Commit happens only after the row is created, both files are written, the XML is
                // registered and the link is updated.
                this.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // The exception text is joined with the last progress marker and stored in both
                // message properties before rolling back.
                this.mensajes = ex.Message + "\n" + this.linea_truncada;
                this.MensajeError = this.mensajes;
                this.Rollback();
                return false;
            }
        }

        /// <summary>
        /// Calls the same edit procedure as inserta3b3, adding ID_XML_Saliente so the 3B3 row
        /// points to its outgoing XML record. The ship code, description and three dates are sent
        /// again from the properties.
        /// </summary>
        private bool actualizaID_XML_Saliente()
        {
            Sentencia = "EXEC sp_B2B_3B3CAB_Edit ";
            ParamAdd("@ID_B2B_3B3_Cab");
            ParamAdd("@C3B3_SSHShipCode");
            ParamAdd("@ID_XML_Saliente");
            ParamAdd("@C3B3_SSHShipDescription");
            ParamAdd("@C3B3_SSHDateTimeEvent");
            ParamAdd("@C3B3_DocDateTime");
            ParamAdd("@C3B3_SSHMessageDate");
            return ExecConResultadoStd();
        }


        /// <summary>
        /// Each lookup runs only when its ID is positive and the matching text is null or blank.
        /// Values the caller set are therefore never overwritten.
        /// </summary>
        private void validaDatos()
        {
            if (this.ID_Incidencia > 0 && (this.Inc_Identificador == null || this.Inc_Identificador.Trim().Length == 0))
            {
                buscaInc_Identificador();
            }
            if (ID_B2B_ShipmentStatus > 0 && (C3B3_SSHShipCode == null || C3B3_SSHShipCode.Trim().Length == 0))
            {
                buscaB2B_ShipmentStatus();
            }
        }

        /// <summary>
        /// The description is cut before the first "/", so "Entregado/Delivered" becomes
        /// "Entregado"; without a slash it is kept whole. A null Bsp_Descripcion throws here.
        /// </summary>
        private void buscaB2B_ShipmentStatus()
        {
            Sentencia = "EXEC sp_B2B_ShipmentStatus_Consulta ";
            ParamAdd("@ID_B2B_ShipmentStatus");
            GeneraSet();
            asignaValores();
            C3B3_SSHShipCode = this.Bsp_Clave;
            if (Bsp_Descripcion.Contains("/"))
            {
                C3B3_SSHShipDescription = this.Bsp_Descripcion.Substring(0, this.Bsp_Descripcion.IndexOf("/"));
            }
            else
            {
                C3B3_SSHShipDescription = this.Bsp_Descripcion;
            }
        }

        /// <summary>
        /// Called only when Inc_Identificador is blank and ID_Incidencia is positive. It relies on
        /// asignaValores to bring the identifier back from the query result.
        /// </summary>
        private void buscaInc_Identificador()
        {
            Sentencia = "EXEC sp_MELVIFEN_Incidencia_Info ";
            ParamAdd("@ID_Incidencia");
            GeneraSet();
            asignaValores();
        }

        /// <summary>
        /// Takes the current highest ID, runs the creation procedure for entity 173, then reads
        /// ID_B2B_3B3_Cab again. If the highest ID was 120 and the procedure made 121, the ID is
        /// now 121 and the edit runs. If it is still 120, no row was created and false is returned.
        /// </summary>
        private Boolean inserta3b3()
        {
            if (!obtiene_max_ID_B2B_3B3_Cab())
            {
                generaResultado(1, "No se pudo obtener el ID del último 3B3 previo a la generación.");
                return false;
            }
            int maxID_B2B_3B3_Cab = ID_B2B_3B3_Cab;
            Sentencia = "EXEC Sp_B2B3B3_V11_01 ";
            ParamAdd("@Id_Entidad", 173); //B2b_3b3Cab=173
            ParamAdd("@ID_Incidencia");
            ParamAdd("@ID_Carrier");
            ParamAdd("@ID_B2B_ShipmentStatus");
            ParamAdd("@ID_PersonaUsuario");
            if (!ExecConResultadoStd())
            {
                return false;
            }
            asignaValores();
            if (maxID_B2B_3B3_Cab == ID_B2B_3B3_Cab)
            {
                generaResultado(1, "No se generó la transacción 3B3.");
                return false;
            }

            // The second call writes ship code, description and the three dates onto the newly
            // created row, before anything is read back for the file.
            Sentencia = "EXEC sp_B2B_3B3CAB_Edit ";
            ParamAdd("@ID_B2B_3B3_Cab");
            ParamAdd("@C3B3_SSHShipCode");
            ParamAdd("@C3B3_SSHShipDescription");
            ParamAdd("@C3B3_SSHDateTimeEvent");
            ParamAdd("@C3B3_DocDateTime");
            ParamAdd("@C3B3_SSHMessageDate");
            return ExecConResultadoStd();
        }

        private Boolean obtiene_max_ID_B2B_3B3_Cab()
        {
            // On an empty table the ID stays at 0, so the first 3B3 compares against 0.
            Sentencia = "SELECT TOP 1 BB.ID_B2B_3B3_Cab FROM B2B_3B3CAB BB ORDER BY BB.ID_B2B_3B3_Cab DESC";
            GeneraSet();
            asignaValores();
            // Only a negative value counts as a failure, so 0 from an empty table is accepted as
            // the starting point.
            if (ID_B2B_3B3_Cab < 0)
            {
                generaResultado(1,
                                "No se pudo obtener el ID del último 3B3.");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Each listed accented vowel and ñ/Ñ is swapped for its plain letter one Replace at a
        /// time. Characters not in the list, such as ç or â, pass through unchanged. Callers always
        /// pass a concatenated string, so Cadena is never null here.
        /// </summary>
        private string ReemplazaCaractersNoPermitidos(string Cadena)
        {
            string reemplazarCadena = "";
            reemplazarCadena = Cadena.Replace("ü", "u");
            reemplazarCadena = reemplazarCadena.Replace("é", "e");
            reemplazarCadena = reemplazarCadena.Replace("à", "a");
            reemplazarCadena = reemplazarCadena.Replace("è", "e");
            reemplazarCadena = reemplazarCadena.Replace("É", "E");
            reemplazarCadena = reemplazarCadena.Replace("È", "E");
            reemplazarCadena = reemplazarCadena.Replace("ò", "o");
            reemplazarCadena = reemplazarCadena.Replace("ù", "u");
            reemplazarCadena = reemplazarCadena.Replace("Ü", "U");
            reemplazarCadena = reemplazarCadena.Replace("á", "a");
            reemplazarCadena = reemplazarCadena.Replace("í", "i");
            reemplazarCadena = reemplazarCadena.Replace("ó", "o");
            reemplazarCadena = reemplazarCadena.Replace("ú", "u");
            reemplazarCadena = reemplazarCadena.Replace("ñ", "n");
            reemplazarCadena = reemplazarCadena.Replace("Ñ", "N");

            reemplazarCadena = reemplazarCadena.Replace("Á", "A");
            reemplazarCadena = reemplazarCadena.Replace("À", "A");
            reemplazarCadena = reemplazarCadena.Replace("È", "E");
            reemplazarCadena = reemplazarCadena.Replace("Í", "I");
            reemplazarCadena = reemplazarCadena.Replace("Ì", "I");
            reemplazarCadena = reemplazarCadena.Replace("Ó", "O");
            reemplazarCadena = reemplazarCadena.Replace("Ò", "O");
            reemplazarCadena = reemplazarCadena.Replace("Ú", "U");
            reemplazarCadena = reemplazarCadena.Replace("Ù", "U");

            return reemplazarCadena;
        }

    }
