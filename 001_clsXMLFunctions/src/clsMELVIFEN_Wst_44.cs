/*
 * Sends a full inventory snapshot to the external REST service in a single request and records it
 * in the database. ProcesaActualizaStock loads the service settings, reads every stock row from
 * sp_MELVIFEN_Wst_Consulta_StockPicture, and joins one JSON element per product with an EAN into a
 * JSON array. After the loop it fetches one bearer token, PUTs the whole array to WS_Url +
 * WS_UrlProducto, and logs the exchange as type PICTURE. The loData and lds fields are shared by
 * every database call.
 */
using clsXML_Functions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using System.Net.Http;

namespace clsXML_Functions
{ 
public class clsMELVIFEN_Wst_44 : clsMELVIFEN_ClaseBase_Wst
    {
        public clsMELVIFEN_Wst_44() : this("")
        {

        }
        /// <summary>
        /// Shared by all queries; each call resets DataBase and Sentencia first.
        /// </summary>
        DataAccess loData = new DataAccess();
        DataSet lds = new DataSet();

        // clsMELVIFEN_Wst_44 Hereda métodos y propiedades de  clsMELVIFEN_ClaseBase_Wst
        #region CONSTRUCTOR
        public clsMELVIFEN_Wst_44(string _BaseDeDatos) : base(_BaseDeDatos)
                {
            BasedeDatos = _BaseDeDatos;
            ID_Json_Tipo = 1;
            ID_Estatus = 1;

        }
        #endregion

        #region PROCESA ACTUALIZA STOCK

        public string ProcesaActualizaStock()
        {
            // Fills the WS_* properties first; the URL and the token request both depend on them.
            CargaParametros();
            DataSet ds = new DataSet();

            string resultado = "";
            string str1 = "";
            // The array is built as text: each element ends with a comma, and the last comma is
            // swapped for the closing bracket after the loop.
            string cadena = "[";
            string ss = "";
            string ss1 = "";

            foreach (DataRow dr in CargaProductoStock().Tables[0].Rows)
            {
                StringBuilder jsonPart1 = new StringBuilder();
                // Rows whose EAN is null or empty add nothing to the array.
                if (string.IsNullOrEmpty(dr["Prd_EAN"].ToString()))
                {
                    continue;
                }
                else
                {
                    // Example: EAN 7501 with Disponible 3 gives {"product":{"sku":"7501",
                    // "extension_attributes": {"stock_item": {"qty": 3}}}} followed by a comma.
                    // EAN is replaced before cantidad, both by plain text replacement, and the
                    // quantity is left unquoted.
                    jsonPart1.Append(
            "{\"product\":" +
                "{\"sku\":\"EAN\", " +
                "\"extension_attributes\": {" +
                    "\"stock_item\": {" +
                        "\"qty\": cantidad}}}},");

                    str1 = jsonPart1.ToString().Replace("EAN", dr["Prd_EAN"].ToString());
                    str1 = str1.Replace("cantidad", dr["Disponible"].ToString());

                    // The same URL is set on every pass; unlike Wst_43, no EAN is appended,
                    // because all products travel in one body.
                    ss1 = WS_Url + WS_UrlProducto;

                    cadena = cadena + str1;

                    
                }

            }
            // One token serves the whole batch, with double quotes stripped from the raw response
            // body.
            ss = ObtieneToken().Replace("\"", "").ToString();

            // For two products, the text "[{A},{B}," becomes "[{A},{B}]".
            cadena = cadena.Remove(cadena.Length - 1, 1) + "]";
            // A single summary fragment holding the service response, an empty string after an
            // HTTP failure, or an exception message from the logging step.
            resultado = resultado + "Inventory Picture --> Resultado: " + tagValue_get(ss, ss1, cadena) + ". ";

            return resultado;

        }

        public DataSet CargaProductoStock()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "Execute sp_MELVIFEN_Wst_Consulta_StockPicture ";
            // Fills and returns the shared lds field.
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
                    // Read by row position: this class takes the product path from the sixth row
                    // (index 5), not the fifth as Wst_43 does, so the procedure must return at
                    // least six rows.
                    WS_Url = lds.Tables[0].Rows[0]["valor"].ToString();
                    WS_Usuario = lds.Tables[0].Rows[1]["valor"].ToString();
                    WS_Contrasena = lds.Tables[0].Rows[2]["valor"].ToString();
                    WS_Token = lds.Tables[0].Rows[3]["valor"].ToString();
                    WS_UrlProducto = lds.Tables[0].Rows[5]["valor"].ToString();
                }

            }
        }

        public string tagValue_get(string token, string url, string js)
        {
            string tVal = "";

            try
            {
                // Nothing is sent or logged for an empty body.
                if (!string.IsNullOrEmpty(js))
                {
                    tVal = ActualizaStock(token, url, js);
                    string tabla = "Wst_Stock_Saliente" + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day;
                    DataSet ds = new DataSet();
                    loData.DataBase = BasedeDatos;
                    // The incident comes from the inherited Incidencia property rather than a
                    // parameter, and the type is fixed to PICTURE; every other value goes through
                    // SqlTexto inside quotes.
                    loData.Sentencia = "SET ARITHABORT ON; EXEC sp_MELVIFEN_Wst_Saliente_Stock " +
                    " @ID_Incidencia = '" + SqlTexto(Incidencia) + "'" +
                    ", @ID_Wst_Tipo = 'PICTURE'" +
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
                // ActualizaStock handles its own failures, so this catch sees errors from the
                // logging query and returns their message in place of the response.
                tVal = ex.Message.ToString();
            }


            return tVal;
        }

        static string SqlTexto(string valor)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal; null becomes
            // empty.
            return valor == null ? "" : valor.Replace("'", "''");
        }

        /// <summary>
        /// Performs a GET with network credentials from WS_Usuario and WS_Contrasena; returns the
        /// body or the exception message.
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
        /// Sends the body as a PUT with a Bearer header; error status codes make GetResponse throw,
        /// so any failure is logged and an empty string is returned.
        /// </summary>
        public string ActualizaStock(string token, string url, string jsonResultado)
        {
            string tVal = "";

            try
            {
                
                
                string strToken = "Bearer " + token;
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
        /// POSTs the username and password from the WS_* properties to WS_Url + WS_Token and
        /// returns the raw body, or an empty string after logging a failure.
        /// </summary>
        public string ObtieneToken()
        {
            string tVal = "";

            try
            {
                // This setting is process-wide, not per request.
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
        public string WS_UrlProducto { get; set; }
        #endregion
    }

    public class InventoryPicture
    {
        public string url_stock { get; set; }

        public InventoryPicture()
        {

        }
    }
}
