/*
 * Pushes per-product stock levels to an external REST service and records each exchange in the
 * database. ProcesaActualizaStock loads the service URL, credentials and paths into the WS_*
 * properties, then reads stock rows for a movement type and incident. For each row with an EAN it
 * builds a small JSON body, obtains a bearer token by POST, sends the body by PUT to that
 * product's URL, and logs request and response through sp_MELVIFEN_Wst_Saliente_Stock. The per-row
 * results are joined into one summary string.
 */
using clsXML_Functions;
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using System.Net.Http;

namespace clsXML_Functions
{ 
public class clsMELVIFEN_Wst_43 : clsMELVIFEN_ClaseBase_Wst
    {
        public clsMELVIFEN_Wst_43() : this("")
        {
            
        }
        /// <summary>
        /// One data-access object reused for every query; each call overwrites its DataBase and
        /// Sentencia before running.
        /// </summary>
        DataAccess loData = new DataAccess();
        /// <summary>
        /// Both loaders fill this same DataSet field, and CargaProductoStock returns it directly.
        /// </summary>
        DataSet lds = new DataSet();

        // clsMELVIFEN_Wst_43 Hereda métodos y propiedades de  clsMELVIFEN_ClaseBase_Wst
        #region CONSTRUCTOR
               public clsMELVIFEN_Wst_43(string _BaseDeDatos) : base(_BaseDeDatos)
                {
            // Every loData query uses this property; the parameterless constructor leaves it
            // empty.
            BasedeDatos = _BaseDeDatos;
            ID_Json_Tipo = 1;
            ID_Estatus = 1;
                    
                }
        #endregion

        #region PROCESA ACTUALIZA STOCK
        public string ProcesaActualizaStock(string tipo, string incidencia)
        {
            // Must run first: the WS_* values it fills are needed for both the token request and
            // the product URL.
            CargaParametros();
            DataSet ds = new DataSet();

            string resultado = "";
            string str1 = "";
            DataSet ds0 = CargaProductoStock(tipo, incidencia);
            // Only "0" maps to ENTRADA; any other value, including null, is logged as SALIDA.
            string tip1 = tipo == "0" ? "ENTRADA" : "SALIDA";

            foreach (DataRow dr in ds0.Tables[0].Rows)
            {
                StringBuilder jsonPart1 = new StringBuilder();
                // A DBNull EAN converts to an empty string, so rows without an EAN are skipped and
                // no request is sent for them.
                if (string.IsNullOrEmpty(dr["Prd_EAN"].ToString()))
                {           
                    continue;
                }
                else
                {
                    // The placeholder words cantidad and disponible are swapped by plain text
                    // replacement. For example, Disponible "5" gives "qty": 5, "is_in_stock":true,
                    // and "0" gives "qty": 0, "is_in_stock":false. The quantity is inserted
                    // unquoted.
                    jsonPart1.Append(
                        "{\"product\":" +
                        "{\"extension_attributes\": {" +
                        "\"stock_item\": {" +
                        "\"qty\": cantidad, \"is_in_stock\":disponible}}}}");

                    str1 = jsonPart1.ToString().Replace("cantidad", dr["Disponible"].ToString());
                    // A new token is requested for every row, with double quotes stripped from the
                    // raw response body; if that request failed, the body is empty and the header
                    // becomes just "Bearer ".
                    string ss = ObtieneToken().Replace("\"", "").ToString();
                    // The EAN is appended to the product path, so each product gets its own URL.
                    string ss1 = WS_Url + WS_UrlProducto + dr["Prd_EAN"].ToString();
                    string disp = dr["Disponible"].ToString() == "0" ? "false" : "true";
                    str1 = str1.Replace("disponible", disp);
                    // Appends one fragment per product, e.g. "ID_Producto: 7501 --> Resultado:
                    // <response>. ". The response is the service body, an empty string after an
                    // HTTP failure, or an exception message from the logging step.
                    resultado = resultado + "ID_Producto: " + dr["Prd_EAN"].ToString() + " --> Resultado: " + tagValue_get(ss, ss1, str1, tip1, incidencia) + ". ";

                }

            }           
            

            return resultado;

        }

        public DataSet CargaProductoStock(string tipo,string incidencia)
        {
            loData.DataBase = BasedeDatos;
            // Both values go in as quoted string literals after SqlTexto doubles any single
            // quotes.
            loData.Sentencia = "Execute sp_MELVIFEN_Wst_Consulta_Stock @tipo = '" + SqlTexto(tipo) + "',@incidencia = '" + SqlTexto(incidencia) + "'";
            loData.GetData(ref lds);
            return lds;
        }

        public void CargaParametros()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "Execute sp_MELVIFEN_Wst_Consulta_Credenciales";
            loData.GetData(ref lds);
            if (lds.Tables.Count > 0)
            {
                if (lds.Tables[0].Rows.Count > 0)
                {
                    // Values are read by row position, so the procedure must return at least five
                    // rows in the order URL, user, password, token path, product path. With no
                    // table or no rows, the WS_* properties keep whatever they held before.
                    WS_Url = lds.Tables[0].Rows[0]["valor"].ToString();
                    WS_Usuario = lds.Tables[0].Rows[1]["valor"].ToString();
                    WS_Contrasena = lds.Tables[0].Rows[2]["valor"].ToString();
                    WS_Token = lds.Tables[0].Rows[3]["valor"].ToString();
                    WS_UrlProducto = lds.Tables[0].Rows[4]["valor"].ToString();
                }
                
            }
        }

        public string tagValue_get(string token,string url,string js,string tipo,string Incidencia)
        {
            string tVal = "";

            try
            {
                // An empty body means nothing is sent or logged, and an empty string is returned.
                if (!string.IsNullOrEmpty(js))
                {
                    // ActualizaStock catches its own failures, so an exception reaching the catch
                    // below comes from the logging query, and its message then replaces the
                    // service response as the return value.
                    tVal = ActualizaStock( token, url,js);
                    string tabla = "Wst_Stock_Saliente" + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day;
                    DataSet ds = new DataSet();
                    loData.DataBase = BasedeDatos;
                    loData.Sentencia = "SET ARITHABORT ON; EXEC sp_MELVIFEN_Wst_Saliente_Stock " +
                    " @ID_Incidencia = '" + SqlTexto(Incidencia) + "'" +
                    ", @ID_Wst_Tipo = '"+ SqlTexto(tipo) + "'"+
                    ", @ID_PersonaUsuario = 27 " +
                    ", @Wst_Token = '" + SqlTexto(token) + "'" +
                     ", @Wst_Url_Stock = '" + SqlTexto(url) + "'" +
                     ", @Wst_Json_Salida = '" + SqlTexto(js) + "'" +
                     ", @Wst_Json_Respuesta = '" + SqlTexto(tVal) + "'";
                    
                    loData.GetData(ref ds);
                }

            }

            catch (Exception ex)
            {
                tVal = ex.Message.ToString();
            }


            return tVal;
        }

        static string SqlTexto(string valor)
        {
            // Doubles single quotes, e.g. O'Neil becomes O''Neil; null becomes an empty string.
            return valor == null ? "" : valor.Replace("'", "''");
        }

        /// <summary>
        /// Performs a GET with network credentials built from WS_Usuario and WS_Contrasena, and
        /// returns the body, or the exception message on failure.
        /// </summary>
        public string ObtieneXML(string url)
        {
            string tVal = "";

            try
            {
                string username = WS_Usuario;
                string password = WS_Contrasena;
                //Consumo De Servicio
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Credentials = new NetworkCredential(username, password);
                //de aqui para baja, Consume el Webservice
                using (WebResponse response = request.GetResponse())
                {
                    using (StreamReader stream = new StreamReader(response.GetResponseStream()))
                    {
                        tVal = stream.ReadToEnd();
                    }

                }
            }
            catch (Exception ex)
            {
                tVal = ex.Message.ToString();
            }


            return tVal;
        }

        /// <summary>
        /// HttpWebRequest.GetResponse throws on error status codes, so an HTTP error and a network
        /// failure both end in the catch and return an empty string after logging.
        /// </summary>
        public string ActualizaStock(string token, string url,string jsonResultado)
        {
            string tVal = "";
           
            try
            {
                string strToken = "Bearer "+ token;
                //Consumo De Servicio
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/json";
                request.Method = "PUT";
                request.Headers.Add("Authorization", strToken);
                

                //de aqui para baja, Consume el Webservice
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(jsonResultado);

                }
                var result = (HttpWebResponse)request.GetResponse();
                using (var streamReader = new StreamReader(result.GetResponseStream()))
                {
                    tVal = streamReader.ReadToEnd();
                }

                
                

            }
            catch (Exception ex)
            {
                clsFHL_Log.Log(ex.Message.ToString());
                tVal = "";
            }


            return tVal;
        }

        /// <summary>
        /// Posts the user name and password, serialized as {"username":..,"password":..}, to WS_Url
        /// + WS_Token and returns the raw response body, or an empty string after logging any
        /// exception.
        /// </summary>
        public string ObtieneToken()
        {
            string tVal = "";

            try
            {
                // ServicePointManager.SecurityProtocol is process-wide, so TLS 1.2 also applies to
                // any request made afterwards.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var request = (HttpWebRequest)WebRequest.Create(WS_Url + WS_Token);
                request.ContentType = "application/json";
                request.Method = "POST";
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {

                    string json = new JavaScriptSerializer().Serialize(new
                    {
                        username = WS_Usuario,
                        password = WS_Contrasena
                    });
                    streamWriter.Write(json);
                }
                var httpResponse = (HttpWebResponse)request.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    tVal = streamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                clsFHL_Log.Log(ex.Message.ToString());
                tVal = "";
            }
            return tVal;
        }
        #endregion PROCESA ACTUALIZA STOCK

        #region PROPIEDADES
        public string BasedeDatos { get; set; }
        public string WS_Url { get; set; }
        public string WS_Usuario { get; set; }
        public string WS_Contrasena { get; set; }
        public string WS_Token { get; set; }
        public string WS_UrlProducto { get; set;}
        #endregion
    }

    public class stock_available
    {
        public string url_stock { get; set; }

        public stock_available()
        {
            
        }
    }
}
