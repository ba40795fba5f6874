/*
 * Sends one XML message to an external SOAP gateway and reads the status from its reply. The
 * caller sets stringXML (the body content), MetodoWebService and ID_Incidencia, then calls Envia.
 * Envia wraps the body in a SOAP envelope, posts it with Basic authentication and keeps the raw
 * reply in Respuesta. The caller then calls ProcesaRespuesta, which pulls ID_Estatus, Mensaje and
 * Referencia from that reply. Failures in either step are reported through ErrorInterFaz.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Xml;
using System.IO;


public class clsMELVIFEN_WS_Interfaz : clsFHL_ClaseBase
{
    // Variables Globales...
    private String _Mensaje = "";
    private String _ErrorInterFaz = "";
    private String _Respuesta = "";

    public String ErrorInterFaz
    {
        get
        {
            return _ErrorInterFaz;
        }
        set
        {
            _ErrorInterFaz = value;
        }
    }


    public String Respuesta
    {
        get
        {
            return _Respuesta;
        }
        set
        {
            _Respuesta = value;
        }
    }


    /// <summary>
    /// Each member name is also the SOAP operation that Envia appends to the SOAPAction. ValidaXML
    /// maps each member to an XSD file name.
    /// </summary>
    public enum Metodos
    {
        MELVIFEN_Wst_02R,
        MELVIFEN_Wst_43R,
        MELVIFEN_Wst_44,
    }

    public String ArchivoXML { get; set; }

    public String stringXML { get; set; }

    public Metodos MetodoWebService { get; set; }

    public Int32 ID_Estatus { get; set; }

    public String Mensaje
    {
        get
        {
            return _Mensaje;
        }
        set
        {
            _Mensaje = value;
        }
    }

    public String Referencia { get; set; }

    public String ID_Incidencia { get; set; }


    public clsMELVIFEN_WS_Interfaz() { }

    /// <summary>
    /// Encodes the text as UTF-8 bytes, then Base64. For example, "u:p" becomes "dTpw". Envia uses
    /// it to build the Basic authorization value.
    /// </summary>
    private String Base64Encode(String plainText)
    {
        var plainTextBytes = System.Text.UTF8Encoding.UTF8.GetBytes(plainText);
        return System.Convert.ToBase64String(plainTextBytes);
    }


    /// <summary>
    /// Returns false only when an exception is caught. An HTTP error status makes EndGetResponse
    /// throw a WebException, so that case also ends in the catch with false. Envia does not read
    /// the status inside the SOAP reply.
    /// </summary>
    public bool Envia()
    {
	string smPrevioBitacora = null;
        // Saves the logger's path and process type so both can be put back at the end. The process
        // type is switched to this class while the lines below are written.
        smPrevioBitacora = clsFHL_Bitacora_Base.bitacoraPath;
        clsFHL_Bitacora_Base.TipoProceso? tpReentrada = clsFHL_Bitacora_Base.TipoProcesoActual;
        clsFHL_Bitacora_Base.TipoProcesoActual = clsFHL_Bitacora_Base.TipoProceso.clsMELVIFEN_WS_Interfaz;
        clsFHL_Bitacora_Base.Escribe("ID_Incidencia : " + ID_Incidencia);

        //Declaracion de Variables
        bool blBien = true;
        String XML = "";
        String auth = "";
        // A value outside the three cases leaves XML empty, so the SOAPAction ends in a bare
        // slash.
        switch (MetodoWebService)
        {
            case Metodos.MELVIFEN_Wst_02R:
                XML = "MELVIFEN_Wst_02R";
                break;
            case Metodos.MELVIFEN_Wst_43R:
                XML = "MELVIFEN_Wst_43R";
                break;
            case Metodos.MELVIFEN_Wst_44:
                XML = "MELVIFEN_Wst_44";
                break;
        }

        clsFHL_Bitacora_Base.Escribe("MetodoWebService : " + XML);



        try
        {
            // The gateway address comes from the PartnerGatewayUrl app setting, with a built-in
            // default when the key is missing.
            String _url = System.Configuration.ConfigurationManager.AppSettings["PartnerGatewayUrl"] ?? "https://gateway.partner.example:4080/int/services/SOAP/Mexico3PL/v1";
            clsFHL_Bitacora_Base.Escribe("_url : " + _url);
            String _action = "http://integration.partner.example/int/services/mexico3pl/v1/MEXICO3PLPortType/" + XML;
            clsFHL_Bitacora_Base.Escribe("_action : " + _action);

            // The credentials are two app settings joined as user:password. A missing key is
            // concatenated as an empty string, so an Authorization header is still sent.
            String authString = System.Configuration.ConfigurationManager.AppSettings["PartnerGatewayUsuario"] + ":" + System.Configuration.ConfigurationManager.AppSettings["PartnerGatewayPassword"];
            auth = "Basic " + Base64Encode(authString);
            clsFHL_Bitacora_Base.Escribe("Mensaje : " + ID_Incidencia);
            clsFHL_Bitacora_Base.Escribe(stringXML);


            // The envelope body is stringXML. If it is not well-formed XML, LoadXml throws and
            // Envia returns false before any request is made.
            XmlDocument soapEnvelopeXml = CreateSoapEnvelope(ArchivoXML);
            HttpWebRequest webRequest = CreateWebRequest(_url, _action);

            // These header and content-type lines run before the body is written and add to
            // what CreateWebRequest set.
            webRequest.Method = "POST";

            // These are sent as literal HTTP headers named defaultConnectTimeout and
            // defaultReadTimeout. They do not set HttpWebRequest's own Timeout properties.
            webRequest.Headers.Add("defaultConnectTimeout", "35000");
            webRequest.Headers.Add("defaultReadTimeout", "35000");
            webRequest.ContentType = "text/xml;charset=\"utf-8\"";
            webRequest.Headers.Add("Authorization", auth);
            // Writing the body opens the request stream, after which HttpWebRequest no longer
            // accepts header changes. This call must therefore follow every header line.
            InsertSoapEnvelopeIntoWebRequest(soapEnvelopeXml, webRequest);

            // BeginGetResponse followed by WaitOne blocks this thread until the reply arrives, so
            // the call behaves synchronously.
            IAsyncResult asyncResult = webRequest.BeginGetResponse(null, null);

            asyncResult.AsyncWaitHandle.WaitOne();
            string soapResult;
            using (WebResponse webResponse = webRequest.EndGetResponse(asyncResult))
            {
                using (StreamReader rd = new StreamReader(webResponse.GetResponseStream()))
                {
                    soapResult = rd.ReadToEnd();
                    clsFHL_Bitacora_Base.Escribe("Respuesta : " + ID_Incidencia);
                    clsFHL_Bitacora_Base.Escribe(soapResult);

                }
                // The full reply text is kept in Respuesta for ProcesaRespuesta, and is also
                // written to the console.
                Respuesta = soapResult;
                Console.Write(soapResult);
            }
        }
        catch (Exception ex)
        {

            // Only the exception message is kept. Respuesta still holds whatever value it had
            // before.
            ErrorInterFaz = ex.Message;
            clsFHL_Bitacora_Base.Escribe("Respuesta : " + ID_Incidencia);
            clsFHL_Bitacora_Base.Escribe(ErrorInterFaz);
            blBien = false;
        }
        // Restores the saved logger state after both success and a caught failure.
        clsFHL_Bitacora_Base.bitacoraPath = smPrevioBitacora;
        clsFHL_Bitacora_Base.TipoProcesoActual = tpReentrada;
        return blBien;

    }

    /// <summary>
    /// Must run after Envia has filled Respuesta. It returns true on every path, so callers must
    /// read ID_Estatus, Mensaje and ErrorInterFaz to learn the outcome.
    /// </summary>
    public bool ProcesaRespuesta()
    {
        bool blBien = true;
        String ID_Estatus1 = "";
        String strMensaje = "";
        try
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // A null XmlResolver stops the parser from fetching external DTDs or entities named in
            // the reply.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(Respuesta);
            System.Xml.XmlNode nodesa;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
            nsmgr.AddNamespace("soapenv", "http://schemas.xmlsoap.org/soap/envelope/");
            nsmgr.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            // The steps below Body have no prefix, so they match only elements in no namespace. If
            // a node is not found, SelectSingleNode returns null, InnerText then throws, and the
            // catch handles it.
            nodesa = xmlDoc.SelectSingleNode("soapenv:Envelope/soapenv:Body/MELVIFEN_Wst_03/MELVIFEN_Wst_03_Header/ID_Estatus", nsmgr);
            ID_Estatus1 = nodesa.InnerText;
            nodesa = xmlDoc.SelectSingleNode("soapenv:Envelope/soapenv:Body/MELVIFEN_Wst_03/Wst_03_Detail/Mensaje", nsmgr);
            strMensaje = nodesa.InnerText;
            nodesa = xmlDoc.SelectSingleNode("soapenv:Envelope/soapenv:Body/MELVIFEN_Wst_03/Wst_03_Detail/UUIDReferencia", nsmgr);
            Referencia = nodesa.InnerText;
            nodesa = null;
            xmlDoc = null;
            // ID_Estatus and Mensaje are set only after all three nodes were found. A missing node
            // or a non-numeric status leaves them unchanged, but Referencia may already have been
            // set.
            ID_Estatus = int.Parse(ID_Estatus1);
            Mensaje = strMensaje;
            // Any status other than 340 also copies the message into ErrorInterFaz. With 340,
            // ErrorInterFaz is left as it was.
            if (!(int.Parse(ID_Estatus1) == 340))
            {
                ErrorInterFaz = strMensaje;
            }
           
        }
        catch (System.Exception ex)
        {
            ID_Estatus1 = "341";
            // A null or malformed Respuesta, a missing node and a failed int.Parse all end here,
            // with a prefixed message in ErrorInterFaz.
            ErrorInterFaz = "Ordenentrada.ProcesaRespuesta.Excepcion: " + ex.Message;
        }
        return blBien;

    }


    /// <summary>
    /// Create an HttpWebRequest object utilized to send and
    /// receive SOAP requests and responses.
    /// </summary>
    /// <param name="url">The URL of the receiving web service.</param>
    /// <param name="action">The SOAPAction to be passed in the HTTP Header.</param>
    /// <returns>An HttpWebRequest.</returns>
    private HttpWebRequest CreateWebRequest(string url, string action)
    {
        // Sets the SOAPAction, XML content type, Accept and POST. Envia then adds the timeouts and
        // the authorization header.
        HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(url);
        webRequest.Headers.Add("SOAPAction", action);
        webRequest.ContentType = "text/xml;charset=\"utf-8\"";
        webRequest.Accept = "text/xml";
        webRequest.Method = "POST";
        return webRequest;
    }

    /// <summary>
    /// Create a soap envelope and inject the xml for the validation request.
    /// </summary>
    /// <returns>The XML document for the actual SOAP request.</returns>
    private XmlDocument CreateSoapEnvelope(String Archivo)
    {
        XmlDocument soapEnvelop = new XmlDocument();
        soapEnvelop.XmlResolver = null;

        // The v1 prefix is declared on the envelope, so elements inside stringXML can use v1:
        // without declaring it themselves.
        String strXML = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:v1=\"http://integration.partner.example/int/schemas/mexico3pl/v1/\"><soapenv:Header/><soapenv:Body>" + stringXML + "</soapenv:Body></soapenv:Envelope>";
        soapEnvelop.LoadXml(strXML);

        return soapEnvelop;
    }

    /// <summary>
    /// Overwrites the inherited BaseDeDatos with a fixed name before querying, and that value stays
    /// for any later call on this object. Returns the trimmed Valor column of the first row, or an
    /// empty string when the first table has no rows. A null Parametro is sent as ''.
    /// </summary>
    private String ObtieneParametro(String Parametro)
    {
        String ID_Parametro = "";
        BaseDeDatos = "FH_PRIRORIX";
        Sentencia = "exec sp_MELVIFEN_ObtieneParametro @Parametro='" + (Parametro == null ? "" : Parametro.Replace("'", "''")) + "'";
        DataSet ds = GeneraSet();
        if (ds.Tables[0].Rows.Count > 0)
        {
            ID_Parametro = ds.Tables[0].Rows[0]["Valor"].ToString().Trim();
        }
        return ID_Parametro;
    }


    /// <summary>
    /// Method to insert the xml for the soap envelope into the HttpWebRequest object.
    /// </summary>
    /// <param name="soapEnvelopeXml">The XmlDocument containing the SOAP request.</param>
    /// <param name="webRequest">The HttpWebRequest which will be transporting the SOAP request.</param>
    private void InsertSoapEnvelopeIntoWebRequest(XmlDocument soapEnvelopeXml, HttpWebRequest webRequest)
    {
        // Saving into the request stream sends the body. Disposing the stream closes it before the
        // response is requested.
        using (Stream stream = webRequest.GetRequestStream())
        {
            soapEnvelopeXml.Save(stream);
        }
    }

    /// <summary>
    /// Writes stringXML to a time-stamped .xml file, checks it against the XSD chosen by the
    /// switch, and returns the result of XML_ValidaEstructura. The file is deleted only when
    /// validation passes, and a failed delete is ignored.
    /// </summary>
    private Boolean ValidaXML(Metodos MetodoWebService)
    {
        Boolean Existe = false;
        String XML = "";
        switch (MetodoWebService)
        {
            case Metodos.MELVIFEN_Wst_02R:
                XML = "xsd1";
                break;
            case Metodos.MELVIFEN_Wst_43R:
                XML = "xsd2";
                break;
            case Metodos.MELVIFEN_Wst_44:
                XML = "xsd3";
                break;
        }

        // Creates the XML folder on first use. The path is built by appending to the entry
        // assembly's Location.
        if (!System.IO.Directory.Exists(System.Reflection.Assembly.GetEntryAssembly().Location + @"\XML\"))
        {
            System.IO.Directory.CreateDirectory(System.Reflection.Assembly.GetEntryAssembly().Location + @"\XML\");
        }

        String Archivo = System.Reflection.Assembly.GetEntryAssembly().Location + @"\XML\" + String.Format("{0:yyyyMMddHHmmss}", DateTime.Now) + ".xml";
	   
        StreamWriter sw = new StreamWriter(Archivo, true);
        sw.Write(stringXML);
        sw.Close();
        sw = null;


        clsXML_Functions.clsMELVIFEN_XML XMLF = new clsXML_Functions.clsMELVIFEN_XML();
        XMLF.strXML = stringXML;
        // XML holds the XSD file name picked above. An unmapped method leaves it empty, so
        // XSD_Ruta ends at the XSD folder.
        XMLF.XSD_Ruta = System.Reflection.Assembly.GetEntryAssembly().Location + @"\XSD\" + XML;
        XMLF.XML_Ruta = Archivo;
        Existe = XMLF.XML_ValidaEstructura();

        
        if (Existe) { 

        if (System.IO.File.Exists(Archivo))
            {
                try
                {
                    System.IO.File.Delete(Archivo);
                }
                catch
                {
                  
                }
            }
        }
            return Existe;
        
    }
}
