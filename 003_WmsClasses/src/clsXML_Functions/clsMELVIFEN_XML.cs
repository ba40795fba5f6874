/*
 * Takes in an XML transaction, validates it against an XSD, files it on disk and builds a Wst_03
 * acknowledgement. The properties hold the state these steps share. Xti_Nombre_Get parses the text
 * and names the transaction after its root element. XML_EscribeEnDisco writes the text to a
 * pending folder and points XML_Ruta at it. XML_ValidaEstructura then checks the paths and
 * validates the file, resolves the entity and its database, moves the file and reads the UUID.
 * Each step reports through the inherited generaResultado, and GeneraWst03 builds the response
 * from lastErrorCode and MensajeDeResultado.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Web;
using System.ServiceModel.Channels;

namespace clsXML_Functions
{
    public class clsMELVIFEN_XML : clsFHL_ClaseBase
    {
        //Se agregó la filosofía de que la trasancción wst_00 será el estándar de XML validación.
        private const string strWMS_Transaccion_Conocida = "|MELVIFEN_Wst_00|MELVIFEN_Wst_01|MELVIFEN_Wst_02|MELVIFEN_Wst_42|";
        public System.Xml.XmlDocument XML_XmlDocument{ get; set; }
        public string UUID { get; set; }
        public string XML_Ruta { get; set; }
        public string XML_Directorio { get; set; }
        public string XSD_Ruta { get; set; }
        /// <summary>
        /// XSD_Load builds these settings and XSD_Valida_XML passes them to XmlReader.Create. They
        /// stay null until XSD_Load succeeds.
        /// </summary>
        private System.Xml.XmlReaderSettings XSD_XmlReaderSettings { get; set; }

        /// <summary>
        /// XSD_Valida_XML sets this flag to true before it validates, and
        /// ValidationEventHandlerMethod rewrites it on every validation event.
        /// </summary>
        public bool XSD_Valida_XML_Resultado { get; set; }
        public string XSD_Valida_XML_Resultado_Mensaje { get; set; }
        public int ID_XML_Tipo { get; set; }
        public int ID_PersonaUsuario { get; set; }
        public string Xti_Nombre { get; set; }
        public string strXML { get; set; }
        public string XML_ArchivoNombre { get; set; }
        public MELVIFEN_Wst_03 MELVIFEN_Wst_03_Resp { get; set; }
        /// <summary>
        /// This time is stamped at construction and later reported as the receipt time in the
        /// Wst_03 header.
        /// </summary>
        public DateTime RecepcionFecha { get; set; }
        public clsMELVIFEN_XML():
            this("")
        {
            RecepcionFecha = ServerGetDate();
        }
        public clsMELVIFEN_XML(string _BaseDeDatos):
            base(_BaseDeDatos)
        {
            RecepcionFecha = ServerGetDate();
        }
        /// <summary>
        /// The checks run in order, and short-circuit evaluation stops at the first failure. The
        /// order matters: XSD_Valida_XML captures XML_ArchivoNombre and strXML, BaseDeDatos_set
        /// needs the ID_PersonaEntidad read just before it, and XML_MoverACarpetas needs both the
        /// database name and the file name for its target path. The UUID is read last, from the
        /// file at its new location.
        /// </summary>
        public bool XML_ValidaEstructura()
        {
            if(!XSD_ValidacionGeneral()|| !XML_ValidacionGeneral())
            {
                return false;
            }
            if (!(XSD_Load() &&
                  XSD_Valida_XML() &&
                  ID_PersonaEntidad_get() &&
                  BaseDeDatos_set() &&
                  XML_MoverACarpetas()
                )
               )
            {
                return false;
            }
            if (!UUID_get())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Agrega escapes a un string para ser interepretado por XML.
        /// </summary>
        /// <param name="unescaped">String con caracteres a escapar.</param>
        /// <returns>String escapado.</returns>
        public string XmlEscape(string unescaped)
        {
            // The input passes through three stages: accent removal, HTML encoding and XML text
            // escaping. For example, Área's <x> becomes Area s <x>, then Area s &lt;x&gt;, and
            // finally Area s &amp;lt;x&amp;gt;. A null argument throws in quitaAcentos.
            unescaped = quitaAcentos(unescaped);

            unescaped = HttpUtility.HtmlEncode(unescaped);
            // XText.ToString escapes again, so an ampersand already encoded as &amp; comes out as
            // &amp;amp;.
            return new System.Xml.Linq.XText(unescaped).ToString();
        }
        /// <summary>
        /// Only the ten acute-accented vowels, in lower and upper case, are mapped to plain
        /// letters. Other accented letters pass through unchanged. Apostrophes become spaces.
        /// </summary>
        private string quitaAcentos(string unescaped)
        {
            //Problemas con normalización por xsd.
            unescaped = unescaped.Replace("á","a");
            unescaped = unescaped.Replace("é", "e");
            unescaped = unescaped.Replace("í", "i");
            unescaped = unescaped.Replace("ó", "o");
            unescaped = unescaped.Replace("ú", "u");
            unescaped = unescaped.Replace("Á", "A");
            unescaped = unescaped.Replace("É", "E");
            unescaped = unescaped.Replace("Í", "I");
            unescaped = unescaped.Replace("Ó", "O");
            unescaped = unescaped.Replace("Ú", "U");
            unescaped = unescaped.Replace("'", " ");
            return unescaped;
        }
        /// <summary>
        /// Moves the validated file into a folder per database, per transaction and per day,
        /// C:\TMP\XML_Entrante\&lt;BaseDeDatos&gt;\&lt;Xti_Nombre&gt;\&lt;year&gt;\&lt;month&gt;\&lt;day&gt;\,
        /// keeping XML_ArchivoNombre as the file name. XML_Ruta is updated only after the move
        /// succeeds.
        /// </summary>
        private bool XML_MoverACarpetas()
        {
            string rutaFinal = 
                "C:\\TMP\\XML_Entrante\\" + BaseDeDatos + "\\" + Xti_Nombre + "\\yyyy\\MM\\dd\\";
            DateTime fecha = ServerGetDate();
            rutaFinal = rutaFinal.Replace("yyyy",fecha.ToString("yyyy"));
            rutaFinal = rutaFinal.Replace("MM", fecha.ToString("MM"));
            rutaFinal = rutaFinal.Replace("dd", fecha.ToString("dd"));
            try
            {
                // The path ends in a separator, so GetDirectoryName returns the day folder itself,
                // and CreateDirectory also creates any missing parent folders.
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(rutaFinal))))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(rutaFinal)));
                }
                rutaFinal += XML_ArchivoNombre;
                // File.Move throws if a file with the same name already exists in the target
                // folder. That case lands in the catch and is reported with code 1.
                System.IO.File.Move(XML_Ruta, rutaFinal);
                XML_Ruta = rutaFinal;
                return generaResultado(0, "El XML recibido fue movido a su carpeta final.");
            }
            catch (Exception e)
            {
                return generaResultado(1, "No fue posible mover el XML recibido a su carpeta final. " + e.Message);
            }
        }

        /// <summary>
        /// Looks up the database tied to the ID_PersonaEntidad taken from the XML and stores the
        /// result in the inherited BaseDeDatos. A null lookup result throws on Trim and is reported
        /// through the catch.
        /// </summary>
        private bool BaseDeDatos_set()
        {
            try { 
                clsFHL_Cat_PersonaEntidad persona = new clsFHL_Cat_PersonaEntidad();
                persona.ID_PersonaEntidad = ID_PersonaEntidad;
                BaseDeDatos = persona.obtenerBaseDeDatos().Trim();
                if(BaseDeDatos != null && BaseDeDatos.Trim().Length > 0)
                {
                    return generaResultado(0, "Se obtuvo la base de datos = " + BaseDeDatos.Trim() + "" +
                        " relacionada al ID_PersonaEntidad = " + ID_PersonaEntidad.ToString() + ".");
                }
                return generaResultado(1, "No se pudo obtener la base de datos.");
            }
            catch (Exception e)
            {
                return generaResultado(1, "No se pudo obtener la base de datos. " + e.Message);
            }
        }

        private bool XSD_ValidacionGeneral()
        {
            if(!XSD_Establecido() || !XDS_RutaValida())
            {
                return false;
            }
            return true;
        }

        private bool XDS_RutaValida()
        {
            return Ruta_Valida(XSD_Ruta,"XSD");
        }

        private bool Ruta_Valida(string strRuta,string tipoArchivo)
        {
            try
            {
                // File.Exists returns false, rather than throwing, for a missing file, a directory
                // or a malformed path, so most bad paths are reported here and not in the catch.
                if (!File.Exists(strRuta))
                {
                    return generaResultado(1, "La ruta del " + tipoArchivo + " no existe o no es válida. " + 
                        tipoArchivo + "_Ruta : " + strRuta);
                }
                return generaResultado(0, "La ruta del " + tipoArchivo + " es válida. " + tipoArchivo + 
                    "_Ruta : " + strRuta);
            }
            catch(Exception e)
            {
                return generaResultado(1, "La ruta del " + tipoArchivo + " no existe o no es válida. " + 
                    tipoArchivo + "_Ruta : " + strRuta + ". Exception : " + e.Message);
            }
        }

        private bool XSD_Establecido()
        {
            return Str_Establecida(XSD_Ruta, "XSD");
        }
        private bool Str_Establecida(string str,string tipoArchivo)
        {
            // Null, empty and whitespace-only strings all count as not set.
            if (str == null || str.Trim().Length == 0)
            {
                return generaResultado(1, "No se ha establecido la ruta del " + tipoArchivo + ".");
            }
            return generaResultado(0, "Se ha establecido la ruta del " + tipoArchivo + ".");
        }

        private bool XML_ValidacionGeneral()
        {
            if (!XML_Establecido() || !XML_RutaValida())
            {
                return false;
            }
            return true;
        }

        private bool XML_Establecido()
        {
            return Str_Establecida(XML_Ruta, "XML");
        } 

        private bool XML_RutaValida()
        {
            return Ruta_Valida(XML_Ruta, "XML");
        } 


        /// <summary>
        /// Validation happens in two places. The reader built with the schema settings validates
        /// while Load reads, and because those settings have no event handler, a schema error there
        /// throws into the catch. Validate then checks the loaded document again and reports
        /// through ValidationEventHandlerMethod.
        /// </summary>
        private bool XSD_Valida_XML()
        {
            System.Xml.XmlReader xmlReader = null;
            try
            {
                xmlReader = System.Xml.XmlReader.Create(XML_Ruta, XSD_XmlReaderSettings);
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                xmlDocument.Load(xmlReader);
                System.Xml.Schema.ValidationEventHandler validationEventHandler = new System.Xml.Schema.ValidationEventHandler(ValidationEventHandlerMethod);
                XSD_Valida_XML_Resultado = true;
                xmlDocument.Validate(validationEventHandler);
                if(!XSD_Valida_XML_Resultado)
                {
                    return generaResultado(1, "El XML no supero el proceso de validación. " + 
                        XSD_Valida_XML_Resultado_Mensaje);
                }
                // The file name and text are captured only when validation passes. On the failure
                // path the reader is closed in the finally block.
                XML_ArchivoNombre = System.IO.Path.GetFileName(XML_Ruta.Replace('\\', System.IO.Path.DirectorySeparatorChar));
                // XML_ToString reloads the file from XML_Ruta, so strXML stores the indented form
                // of the file and not the raw text.
                strXML = XML_ToString();
                xmlReader.Close();
                xmlReader = null;
                xmlDocument = null;
                return generaResultado(0, "El XML supero la validación del XSD.");          
            }
            catch(Exception e)
            {
                return generaResultado(1, "El XML no supero el proceso de validación. " + e.Message);
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Reloads the file at XML_Ruta with external resolution turned off and returns PrintXML's
        /// indented text. The result is empty if PrintXML cannot parse the file.
        /// </summary>
        public string XML_ToString()
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(XML_Ruta);
            return PrintXML(xmlDocument.OuterXml);
        }
        /*=============================================
        * Método : PrintXML:
        * Objetivo : Imprimir texto XML para mostarlo en un label
        * Entradas : XML : string : texto XML.
        * Salida : string : XML con sangría, vacío si el texto no es XML válido.
        ==============================================*/
        public string PrintXML(string XML)
        {
            string result = "";

            System.IO.MemoryStream mStream = new System.IO.MemoryStream();
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(mStream, System.Text.Encoding.Unicode);
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.XmlResolver = null;

            try
            {
                // Load the XmlDocument with the XML.
                document.LoadXml(XML);

                // XmlTextWriter indents with two spaces per level by default, and the replacement
                // below depends on that width.
                writer.Formatting = System.Xml.Formatting.Indented;

                // Write the XML into a formatting XmlTextWriter
                document.WriteContentTo(writer);
                writer.Flush();
                mStream.Flush();

                // Have to rewind the MemoryStream in order to read
                // its contents.
                mStream.Position = 0;

                // Read MemoryStream contents into a StreamReader.
                System.IO.StreamReader sReader = new System.IO.StreamReader(mStream);

                // Extract the text from the StreamReader.
                string FormattedXML = sReader.ReadToEnd();

                // The last two spaces before each tag become a tab, and the loop converts the
                // remaining pairs. For example, four spaces then < turns into two spaces, a tab
                // and <, and then into two tabs and <. Six spaces need two passes of the loop to
                // become three tabs.
                result = FormattedXML.Replace("  <", "\t<");
                while (result.Contains("  \t"))
                {
                    result = result.Replace("  \t", "\t\t");
                }
            }
            catch (System.Xml.XmlException)
            {
            }

            mStream.Close();
            writer.Close();

            return result;
        }
        /// <summary>
        /// Every event overwrites the flag. It is first set to true, and an Error-severity event
        /// then sets it to false and keeps that event's message. Warnings leave the flag true.
        /// </summary>
        protected void ValidationEventHandlerMethod(object sender,System.Xml.Schema.ValidationEventArgs e)
        {
            XSD_Valida_XML_Resultado = true;
            switch (e.Severity)
            {
                case System.Xml.Schema.XmlSeverityType.Error:
                    XSD_Valida_XML_Resultado = false;
                    XSD_Valida_XML_Resultado_Mensaje = e.Message;
                    break;
                case System.Xml.Schema.XmlSeverityType.Warning:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Reads the schema with no validation callback, so a malformed XSD throws and is reported
        /// through the catch.
        /// </summary>
        private bool XSD_Load()
        {
            try
            {
                System.Xml.XmlTextReader myXmlTextReader = new System.Xml.XmlTextReader(XSD_Ruta);
                System.Xml.Schema.XmlSchema myXmlSchame = System.Xml.Schema.XmlSchema.Read(myXmlTextReader, null);
                XSD_XmlReaderSettings = new System.Xml.XmlReaderSettings();
                XSD_XmlReaderSettings.Schemas.Add(myXmlSchame);
                XSD_XmlReaderSettings.ValidationType = System.Xml.ValidationType.Schema;
                return generaResultado(0, "XSD Cargado con éxito.");
            }
            catch(Exception e)
            {
                return generaResultado(1, "El XSD no pudo ser cargado. " + e.Message);
            }
        }

        /// <summary>
        /// Takes the first non-blank ID_PersonaEntidad element. If the tag is missing, tagValue_get
        /// has already reported code 1, and this method sets the id to 0 and returns false.
        /// </summary>
        private bool ID_PersonaEntidad_get()
        {
            string strID_PersonaEntidad = "";
            if (tagValue_get("ID_PersonaEntidad", out strID_PersonaEntidad))
            {
                int idPersonaEntidad = 0;
                // Non-numeric text parses to 0, so abc fails the positive-value check below, and
                // so does -3.
                int.TryParse(strID_PersonaEntidad, out idPersonaEntidad);
                ID_PersonaEntidad = idPersonaEntidad;
                if(ID_PersonaEntidad > 0)
                {
                    return true;
                }
                return generaResultado(1, "El valor obtenido de ID_PersonaEntidad es menor o igual que cero.");
            }
            ID_PersonaEntidad = 0;
            return false;
        }
        /// <summary>
        /// The result of UUID_get is ignored, so a missing UUID element leaves UUID empty before
        /// the validation procedure runs. On success asignaValores runs; on failure
        /// MensajeDeResultado is reported with code 1.
        /// </summary>
        public bool ID_PersonaUsuario_get()
        {
            UUID_get();
            Sentencia = "EXEC sp_MELVIFEN_validaUUID "; ParamAdd("@UUID");
            if (ExecConResultadoStd())
            {
                asignaValores();
                return true;
            }
            return generaResultado(1, MensajeDeResultado);
        }

        public bool UUID_get()
        {
            string strUUID = "";
            // This is a substring test, so any Xti_Nombre that contains Wst_00 succeeds with an
            // empty UUID. Xti_Nombre must be set first, or Contains throws.
            if (Xti_Nombre.Contains("Wst_00"))
            {
                UUID = "";
                return true;
            }
            if (tagValue_get("UUID", out strUUID))
            {
                UUID = strUUID;
                return true;
            }
            UUID = "";
            return false;
        }

        /// <summary>
        /// Each call replaces XML_XmlDocument with a new parse. The file at XML_Ruta is preferred
        /// and strXML is used otherwise. XmlResolver is null, so DTDs and external entities are not
        /// fetched. When neither source is set, Load is called with the empty path, throws, and the
        /// catch reports code 1.
        /// </summary>
        private bool XML_Load()
        {
            try
            {
                XML_XmlDocument = new System.Xml.XmlDocument();
                XML_XmlDocument.XmlResolver = null;
                if (XML_Ruta != null && XML_Ruta.Trim().Length > 0)
                {
                    XML_XmlDocument.Load(XML_Ruta);
                }else if (strXML != null && strXML.Trim().Length > 0)
                {
                    XML_XmlDocument.LoadXml(strXML);
                }
                else
                {
                    XML_XmlDocument.Load(XML_Ruta);
                }
                return generaResultado(0, "Archivo XML cargado con éxito.");
            }catch(Exception e)
            {
                return generaResultado(1, "No fue posible cargar el archivo XML. " + e.Message);
            }
        }

        /// <summary>
        /// Loads the document again on every call, then checks the elements with the given
        /// qualified name in document order. For example, &lt;UUID/&gt; followed by &lt;UUID&gt; ab
        /// &lt;/UUID&gt; yields ab. An element with a namespace prefix is matched only when the
        /// prefix is included in tagName.
        /// </summary>
        public bool tagValue_get(string tagName, out string tagValue)
        {
            tagValue = "";
            if(tagName == null || tagName.Trim().Length == 0)
            {
                return generaResultado(1, "No se ha indicado el nombre del tag para extraer el valor correspondiente.");
            }
            try
            {
                if (!XML_Load())
                {
                    return false;
                }
                System.Xml.XmlNodeList xmlNodeList = XML_XmlDocument.GetElementsByTagName(tagName);
                foreach (System.Xml.XmlNode xmlNode in xmlNodeList)
                {
                    if (xmlNode.InnerText.Trim().Length > 0)
                    {
                        tagValue = xmlNode.InnerText.Trim();
                        return generaResultado(0, tagName + " extraído : " + tagValue);
                    }
                }
                return generaResultado(1, tagName + " no extraído.");
            }
            catch(Exception e)
            {
                return generaResultado(1, tagName + " no extraído. " + e.Message);
            }
        }
        public bool XML_EscribeEnDisco(string strXml_0)
        {
            // Xti_Nombre is trimmed before the try block, so a null value throws to the caller
            // instead of being reported. XML_ArchivoNombre must also be set, because it is used as
            // the file name.
            string rutaFinal =
                "C:\\TMP\\XML_Entrante\\Pendiente\\" + Xti_Nombre.Trim() + "\\yyyy\\MM\\dd\\";
            DateTime fecha = ServerGetDate();
            rutaFinal = rutaFinal.Replace("yyyy", fecha.ToString("yyyy"));
            rutaFinal = rutaFinal.Replace("MM", fecha.ToString("MM"));
            rutaFinal = rutaFinal.Replace("dd", fecha.ToString("dd"));
            try
            {
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(rutaFinal))))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(rutaFinal)));
                }
                rutaFinal += XML_ArchivoNombre;
                // WriteAllText overwrites any existing file with the same name. Pointing XML_Ruta
                // at the new file is what lets XML_ValidaEstructura read it afterwards.
                File.WriteAllText(rutaFinal,strXml_0);
                XML_Ruta = rutaFinal;
                return generaResultado(0, "XML recibido fue grabado a disco. XML_Ruta = " + XML_Ruta);
            }
            catch (Exception e)
            {
                return generaResultado(1, "No fue posible escribir el XML recibido a disco. " + e.Message);
            }
        }
        /// <summary>
        /// Parses the file or strXML and, if the root element names a known transaction, sets
        /// Xti_Nombre to that name.
        /// </summary>
        public bool Xti_Nombre_Get()
        {
            if(!XML_Load() || !XML_Transaccion_WMS_Conocida())
            {
                return false;
            }
            return true;
        }
        private bool XML_Transaccion_WMS_Conocida()
        {
            string nombreXml = "";
            // When the document begins with an XML declaration, FirstChild is that declaration,
            // whose Name is xml, and the root element is its next sibling.
            if(XML_XmlDocument.FirstChild.Name=="xml")
            {
                nombreXml = XML_XmlDocument.FirstChild.NextSibling.Name;
            }
            else
            {
                nombreXml = XML_XmlDocument.FirstChild.Name;
            }
            // Each known name in the list is surrounded by pipes, so the lookup matches whole
            // entries only. For example, |MELVIFEN_Wst_0| does not match even though it is a
            // prefix of listed names.
            if (strWMS_Transaccion_Conocida.Contains("|" + nombreXml + "|"))
            {
                Xti_Nombre = nombreXml;
                return generaResultado(0,"Elemento raíz " + Xti_Nombre + " reconocido como transacción de WMS.");
            }
            else
            {
                return generaResultado(1,"No se reconoce el elemento raíz " + nombreXml + " como elemento raíz de una transacción de WMS.");
            }
        }
        /// <summary>
        /// Builds the acknowledgement from the result recorded before the call. The header repeats
        /// Xti_Nombre, UUID and RecepcionFecha, and the single detail row carries
        /// MensajeDeResultado passed through XmlEscape. MELVIFEN_Wst_03_Resp is replaced only when
        /// the whole build succeeds.
        /// </summary>
        public bool GeneraWst03()
        {

            try
            {
                MELVIFEN_Wst_03 Wst_03 = new MELVIFEN_Wst_03();
                MELVIFEN_Wst_03MELVIFEN_Wst_03_Header Wst_03_Header = new MELVIFEN_Wst_03MELVIFEN_Wst_03_Header();
                Wst_03_Header.MELVIFEN_Wst_Transaction = Xti_Nombre;
                if(lastErrorCode == 0)
                {
                    Wst_03_Header.ID_Estatus = 340;
                }
                else
                {
                    Wst_03_Header.ID_Estatus = 341;
                }
                Wst_03_Header.RecepcionFecha = RecepcionFecha;
                Wst_03_Header.UUID = UUID;
                Wst_03.MELVIFEN_Wst_03_Header = Wst_03_Header;
                Wst_03.Wst_03_Detail = new List<MELVIFEN_Wst_03Wst_03_Detail>();
                MELVIFEN_Wst_03Wst_03_Detail Wst_03_Detail = new MELVIFEN_Wst_03Wst_03_Detail();
                Wst_03_Detail.Mensaje = XmlEscape(MensajeDeResultado);
                Wst_03_Detail.Referencia = "";
                Wst_03.Wst_03_Detail.Add(Wst_03_Detail);

                MELVIFEN_Wst_03_Resp = Wst_03;
                setRespuestaFecha();
            }
            catch(Exception e)
            {
                return generaResultado(1, e.Message);
            }

            return true;
        }
        public void setRespuestaFecha()
        {
            // MELVIFEN_Wst_03_Resp must already be set, normally by GeneraWst03; otherwise this
            // line throws.
            MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.RespuestaFecha = ServerGetDate();
        }
        /// <summary>
        /// Serializes through a per-call temporary file on disk, which is removed after reading.
        /// </summary>
        public string MELVIFEN_Wst_03_Resp_ToString()
        {
            //Definir ruta temporar r del archivo para luego leerlo.
            string path = "c:\\tmp\\WST_03_" + Guid.NewGuid().ToString("N") + ".xml";

            //Convertir MELVIFEN_Wst_03_Resp a xml
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(MELVIFEN_Wst_03));

            //Generar escritor de archivo físico.
            TextWriter writer = new StreamWriter(path);

            //hacer la escritura.
            xmlSerializer.Serialize(writer, MELVIFEN_Wst_03_Resp);

            //remover referencias.
            xmlSerializer = null;

            //cerrar escritor de archivo físico.
            writer.Close();

            //Leer archivo.
            string rutaTemporal = path;
            // The variable that held the file path now holds the serialized text. The temporary
            // file is deleted once its content has been read.
            path = System.IO.File.ReadAllText(path);
            System.IO.File.Delete(rutaTemporal);

            /*Quitar estas líneas que sobran....
                <MELVIFEN_Wst_03Wst_03_Detail>
                -----
                -----
                -----
                </MELVIFEN_Wst_03Wst_03_Detail>
            * */
            path = path.Replace("<MELVIFEN_Wst_03Wst_03_Detail>", "");
            // With the item tags removed, Referencia and Mensaje sit directly inside
            // Wst_03_Detail.
            path = path.Replace("</MELVIFEN_Wst_03Wst_03_Detail>", "");
            // The removed tags leave lines that hold only indentation. The serializer indents two
            // spaces per level, and the item tags sit at the third level (root, Wst_03_Detail,
            // item), so their lines have four spaces and this replacement removes them.
            path = path.Replace("\r\n    \r\n", "\r\n");

            return path;
        }

    }
}
