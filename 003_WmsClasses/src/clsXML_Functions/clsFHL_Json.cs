/*
 * Handles one received JSON message for a WMS transaction on top of clsFHL_ClaseBase. It writes
 * the text to a dated folder under the web application, can move a file into a final dated folder,
 * checks file paths, and serializes a reply with result code 340 or 341. Most steps report their
 * outcome through generaResultado and return a bool, so callers chain them and stop at the first
 * false. State passes between steps through properties: Xti_Nombre and Json_ArchivoNombre shape
 * the paths, Json_Ruta follows the file as it is written or moved, and resultadoJson holds the
 * reply. Both folder-building methods check their target with RutaDentroDe before creating folders
 * or files.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Web;
using System.Data.SqlClient;

namespace clsXML_Functions
{
    public class clsFHL_Json : clsFHL_ClaseBase
    {
        /// <summary>
        /// Reply body for Wst02: JsonConvert writes the two properties under these names, e.g.
        /// {"CodigoResultado":"340","MensajeResultado":"Transacción Exitosa"}.
        /// </summary>
        public class Resultado_Wst02
        {
            public string CodigoResultado { get; set; }
            public string MensajeResultado { get; set; }
        }

        /// <summary>
        /// Same shape as Resultado_Wst02, but filled by GeneraWst03R, whose success reply carries
        /// the current result message instead of a fixed text.
        /// </summary>
        public class Resultado_Wst03
        {
            public string CodigoResultado { get; set; }
            public string MensajeResultado { get; set; }
        }

        /// <summary>
        /// Chains to the database-name constructor with no database name; RecepcionFecha is taken
        /// from ServerGetDate.
        /// </summary>
        public clsFHL_Json() : this("") { RecepcionFecha = ServerGetDate(); }

        public clsFHL_Json (string _BaseDeDatos) : base(_BaseDeDatos) { RecepcionFecha = ServerGetDate(); }
        public string UUID { get; set; }

        public string Json_Ruta { get; set; }

        public string Json_Ruta_Saliente { get; set; }

        public string Json_Directorio { get; set; }

        public string XSD_Ruta { get; set; }

        public string resultadoJson { get; set; }

        public bool XSD_Valida_Json_Resultado { get; set; }

        public string XSD_Valida_Json_Resultado_Mensaje { get; set; }

        public int ID_Json_Tipo { get; set; }

        public int ID_PersonaUsuario { get; set; }

        public string Xti_Nombre { get; set; }

        public string strJson { get; set; }

        public string Json_ArchivoNombre { get; set; }

        private const string strWMS_Transaccion_Conocida = "|FHL_Wst_00|FHL_Wst_01|FHL_Wst_02|FHL_Wst_42|";


        public DateTime RecepcionFecha { get; set; }


        /// <summary>
        /// Maps the five acute vowels in both cases to plain letters and turns each single quote
        /// into a space, e.g. "Ángel's" becomes "Angel s"; other characters such as ñ or ü are left
        /// as they are.
        /// </summary>
        private string quitaAcentos(string unescaped)
        {
            unescaped = unescaped.Replace("á", "a");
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
        /// Resolves both paths to absolute form, so ".." segments are collapsed, then accepts
        /// strRuta only if it starts with the base plus a separator, ignoring case; e.g. base C:\in
        /// accepts C:\in\a.json but rejects C:\in\..\x.json, which resolves to C:\x.json.
        /// </summary>
        private static bool RutaDentroDe(string strBase, string strRuta)
        {
            string strBaseCompleta = Path.GetFullPath(strBase);
            // Without the trailing separator, base C:\in would also accept C:\inbox\a.json.
            if (!strBaseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()) && !strBaseCompleta.EndsWith("\\"))
            { strBaseCompleta += Path.DirectorySeparatorChar; }
            return Path.GetFullPath(strRuta).StartsWith(strBaseCompleta, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Moves the file at Json_Ruta into XML_Entrante\&lt;Xti_Nombre&gt;\yyyy\MM\dd\ under the
        /// current request's folder and points Json_Ruta at the new location; it needs an HTTP
        /// context, and Xti_Nombre must be non-null because it is trimmed before the try block.
        /// </summary>
        private bool XML_MoverACarpetas()
        {
            string strBase = HttpContext.Current.Server.MapPath(".") + "\\XML_Entrante\\";
            string strDir = strBase + Xti_Nombre.Trim() + "\\yyyy\\MM\\dd\\";
            DateTime fecha;
            fecha = ServerGetDate();
            // The placeholders are replaced in this order, so on 2024-03-05 "\yyyy\MM\dd\" becomes
            // "\2024\03\05\". Xti_Nombre is part of the string at this point and is also subject
            // to the replacement; the application's folder is not.
            strDir = strBase + strDir.Substring(strBase.Length).Replace("yyyy", fecha.ToString("yyyy")).Replace("MM", fecha.ToString("MM")).Replace("dd", fecha.ToString("dd"));

            try
            {
                // The first check keeps the dated folder under XML_Entrante even if Xti_Nombre
                // holds ".." segments; the second keeps Json_ArchivoNombre, e.g. "..\a.json", from
                // climbing out of that folder.
                if (!RutaDentroDe(strBase, strDir) || !RutaDentroDe(strDir, strDir + Json_ArchivoNombre))
                { return generaResultado(1, "No fue posible mover el Json recibido a su carpeta final. La ruta de destino no es válida."); }

                // GetDirectoryName of a path ending in a separator returns that path without it,
                // so the whole dated folder chain is created here, intermediate levels included.
                if (!Directory.Exists(Path.GetDirectoryName(strDir)))
                { Directory.CreateDirectory(Path.GetDirectoryName(strDir)); }

                strDir = strDir + Json_ArchivoNombre;

                // File.Move throws if a file of that name already exists at the destination; the
                // catch reports it and Json_Ruta keeps the old path.
                File.Move(Json_Ruta, strDir);
                Json_Ruta = strDir;
                return generaResultado(0, "El Json recibido fue movido a su carpeta final.");

            }
            catch (Exception e)
            { return generaResultado(1, "No fue posible mover el Json recibido a su carpeta final. " + e.Message); }
        }

        /// <summary>
        /// Reads the database name linked to ID_PersonaEntidad, which must already be set, e.g. by
        /// ID_PersonaEntidad_get, and stores it in BaseDeDatos.
        /// </summary>
        private bool BaseDeDatos_set()
        {
            try
            {
                clsFHL_Cat_PersonaEntidad cPersonaEntidad = new clsFHL_Cat_PersonaEntidad();
                cPersonaEntidad.ID_PersonaEntidad = ID_PersonaEntidad;
                // A null name from the lookup fails at Trim and is reported by the catch branch; a
                // blank one is reported by the else branch.
                BaseDeDatos = cPersonaEntidad.obtenerBaseDeDatos().Trim();

                if (BaseDeDatos != null && BaseDeDatos.Trim().Length > 0)
                { return generaResultado(0, "Se obtuvo la base de datos = " + BaseDeDatos.Trim() + " relacionada al ID_PersonaEntidad = " + ID_PersonaEntidad.ToString() + "."); }
                else
                { return generaResultado(1, "No se pudo obtener la base de datos."); }

            }
            catch (Exception e)
            { return generaResultado(1, "No se pudo obtener la base de datos. " + e.Message); }
        }

        /// <summary>
        /// Checks that XSD_Ruta is set before checking that the file exists, so an empty path gets
        /// the "not set" message rather than a missing-file one.
        /// </summary>
        private bool XSD_ValidacionGeneral()
        {
            if (!XSD_Establecido()) { return false; }
            if (!XDS_RutaValida()) { return false; }
            return true;
        }

        private bool XDS_RutaValida()
        {
            return Ruta_Valida(XSD_Ruta, "XSD");
        }

        /// <summary>
        /// File.Exists returns false rather than throwing for null, empty or malformed paths, so
        /// those land in the first branch; tipoArchivo only labels the message.
        /// </summary>
        private bool Ruta_Valida(string strRuta, string tipoArchivo)
        {
            try
            {
                if (!File.Exists(strRuta))
                { return generaResultado(1, "La ruta del " + tipoArchivo + " no existe o no es válida." + tipoArchivo + "_Ruta : " + strRuta); }
                else
                { return generaResultado(0, "La ruta del " + tipoArchivo + " es válida. " + tipoArchivo + "_Ruta : " + strRuta); }
            }
            catch (Exception e)
            { return generaResultado(1, "La ruta del " + tipoArchivo + " no existe o no es válida. " + tipoArchivo + "_Ruta : " + strRuta + ". Exception : " +e.Message); }
        }

        private bool XSD_Establecido()
        {
            return Str_Establecida(XSD_Ruta, "XSD");
        }

        /// <summary>
        /// Whitespace-only text counts as not set, the same as null or empty.
        /// </summary>
        private bool Str_Establecida(string str, string tipoArchivo)
        {
            if (str == null || str.Trim().Length == 0)
            { return generaResultado(1, "No se ha establecido la ruta del " + tipoArchivo + "."); }
            else
            { return generaResultado(0, "Se ha establecido la ruta del " + tipoArchivo + "."); }
        }




        private bool XML_ValidacionGeneral()
        {
            if (!XML_Establecido()) { return false; }
            if (!XML_RutaValida()) { return false; }
            return true;
        }

        private bool XML_Establecido()
        {
            return Str_Establecida(Json_Ruta, "XML");
        }

        private bool XML_RutaValida()
        {
            return Ruta_Valida(Json_Ruta,"XML");
        }

        private bool XSD_Valida_XML()
        {
            
            try
            {
                XSD_Valida_Json_Resultado = true;

                if (!XSD_Valida_Json_Resultado)
                { return generaResultado(1, "El XML no supero el proceso de validación. " + XSD_Valida_Json_Resultado_Mensaje); }

                // Keeps the bare file name of Json_Ruta, which the folder-building methods append
                // to their dated directory.
                Json_ArchivoNombre = System.IO.Path.GetFileName(Json_Ruta);
                strJson = XML_ToString();

                return generaResultado(0, "El XML supero la validación del XSD.");
            }
            catch (Exception e)
            { return generaResultado(1, "El XML no supero el proceso de validación. " + e.Message); }
        }


        public string XML_ToString()
        {
            return "";
        }


        public string PrintXML(string XML)
        {
            return "";
        }

        private bool XSD_Load()
        {
            try
            {
                return generaResultado(0, "XSD Cargado con éxito.");

            }
            catch (System.Exception e)
            { return generaResultado(1, "El XSD no pudo ser cargado. " + e.Message); }
        }

        /// <summary>
        /// Reads the ID_PersonaEntidad tag as an integer and accepts it only when positive; when
        /// the tag cannot be read, the id is reset to 0 and false is returned with no new message
        /// of its own.
        /// </summary>
        private bool ID_PersonaEntidad_get()
        {
            string aux = "";
            if (this.tagValue_get("ID_PersonaEntidad", out aux))
            {
                int numParse;
                // TryParse leaves 0 on failure, so "abc" or an overflowing "99999999999" falls
                // into the not-positive branch, as does "-3".
                int.TryParse(aux, out numParse);
                this.ID_PersonaEntidad = numParse;
                if (this.ID_PersonaEntidad > 0)
                { return true; }
                else
                { return generaResultado(1, "El valor obtenido de ID_PersonaEntidad es menor o igual que cero."); }
            }
            else
            {
                this.ID_PersonaEntidad = 0;
                return false;
            }
        }

        public bool ID_PersonaUsuario_get()
        {
            clsFHL_Log.Log("INICIA PROCESO ID_PersonaUsuario_get");
            clsFHL_Log.Log("INICIA VALIDA ID_PersonaUsuario_get UUID");
            Sentencia = "EXEC sp_FHL_validaUUID ";
            ParamAdd("@UUID");
            clsFHL_Log.Log("EJECUTA VALIDA ID_PersonaUsuario_get UUID: " + Sentencia);
            if (ExecConResultadoStd())
            {
                                asignaValores();
                clsFHL_Log.Log("TERMINA VALIDA ID_PersonaUsuario_get UUID: " + Sentencia);
                return true;
            }
            else
            {
                clsFHL_Log.Log("TERMINA VALIDA ID_PersonaUsuario_get UUID ERROR: " + MensajeDeResultado);
                return generaResultado(1, MensajeDeResultado);
            }
        }

        /// <summary>
        /// Copies the ID_Token tag into UUID, clearing UUID when the tag cannot be read so no
        /// earlier token survives a failed read.
        /// </summary>
        public bool UUID_get()
        {
            string aux = "";
            if (this.tagValue_get("ID_Token", out aux))
            {
                this.UUID =aux;
                return true;
            }
            else
            {
                this.UUID = "";
                return false;
            }
        }

        private bool XML_Load()
        {
            try
            {
                return generaResultado(0, "Archivo XML cargado con éxito.");
            }
            catch (System.Exception e)
            { return generaResultado(1, "No fue posible cargar el archivo XML. " + e.Message); }
        }

        /// <summary>
        /// tagValue is cleared first because an out parameter must be assigned on every path, and a
        /// blank tag name is refused before any loading is tried.
        /// </summary>
        public bool tagValue_get(string tagName, out string tagValue)
        {
            tagValue = "";

            if (tagName == null || tagName.Trim().Length == 0)
            { return generaResultado(1, "No se ha indicado el nombre del tag para extraer el valor correspondiente."); }

            try
            {
                if (!this.XML_Load()) { return false; }
                return generaResultado(1, tagName + " no extraído.");
            }
            catch (System.Exception e)
            { return generaResultado(1, tagName + " no extraído. " + e.Message); }
        }

        /// <summary>
        /// Writes strJson_0 to
        /// JSON_Entrante\Pendiente\&lt;Xti_Nombre&gt;\yyyy\MM\dd\&lt;Json_ArchivoNombre&gt; under
        /// the current request's folder, with the same path checks as XML_MoverACarpetas;
        /// Xti_Nombre and Json_ArchivoNombre must be set first.
        /// </summary>
        public bool Json_EscribeEnDisco(string strJson_0)
        {
            clsFHL_Log.Log("INICIA PROCESO Json_EscribeEnDisco");
            string strBase = HttpContext.Current.Server.MapPath(".") + "\\JSON_Entrante\\Pendiente\\";
            string strDir = strBase + Xti_Nombre.Trim() + "\\yyyy\\MM\\dd\\";
            DateTime fecha;
            fecha = ServerGetDate();
            strDir = strBase + strDir.Substring(strBase.Length).Replace("yyyy", fecha.ToString("yyyy")).Replace("MM", fecha.ToString("MM")).Replace("dd", fecha.ToString("dd"));
                
            try
            {
                if (!RutaDentroDe(strBase, strDir) || !RutaDentroDe(strDir, strDir + Json_ArchivoNombre))
                {
                    clsFHL_Log.Log("ERROR: PROCESO Json_EscribeEnDisco ruta no válida");
                    return generaResultado(1, "No fue posible escribir el Json recibido a disco. La ruta de destino no es válida.");
                }

                if (!Directory.Exists(Path.GetDirectoryName(strDir)))
                { Directory.CreateDirectory(Path.GetDirectoryName(strDir)); }

                strDir = strDir + Json_ArchivoNombre;
                // WriteAllText replaces any existing file of that name instead of failing, unlike
                // the File.Move in XML_MoverACarpetas.
                File.WriteAllText(strDir, strJson_0);
                clsFHL_Log.Log("GUARDA PROCESO Json_EscribeEnDisco " + strDir);
                // Json_Ruta now points at the written file, which is what XML_ValidacionGeneral
                // and XML_MoverACarpetas read.
                Json_Ruta = strDir;
                clsFHL_Log.Log("TERMINA PROCESO Json_EscribeEnDisco");
                return generaResultado(0, "Json recibido fue grabado a disco. Json_Ruta = " + Json_Ruta);
            }
            catch (Exception e)
            {
                clsFHL_Log.Log("ERROR: PROCESO Json_EscribeEnDisco "+e.Message);
                return generaResultado(1, "No fue posible escribir el Json recibido a disco. " + e.Message); }
        }

        /// <summary>
        /// Returns true only when loading and the transaction check both pass, stopping at the
        /// first failure.
        /// </summary>
        public bool Xti_Nombre_Get()
        {
            if (!XML_Load()) { return false; }
            if (!XML_Transaccion_WMS_Conocida()) { return false; }
            return true;
        }

        private bool XML_Transaccion_WMS_Conocida()
        {
            { return generaResultado(1, "No se reconoce el elemento raíz como elemento raíz de una transacción de WMS."); }
        }

        /// <summary>
        /// Builds the Wst02 reply from lastErrorCode: 0 gives code "340" with a fixed success text,
        /// anything else "341" with MensajeDeResultado; the JSON goes to resultadoJson.
        /// </summary>
        public bool GeneraWst02R()
        {
            try
            {
                Resultado_Wst02 ResultadoJson = new Resultado_Wst02();

                if (this.lastErrorCode == 0)
                {
                    ResultadoJson.CodigoResultado = "340";
                    ResultadoJson.MensajeResultado = "Transacción Exitosa";
                }
                else
                {
                    ResultadoJson.CodigoResultado = "341";
                    ResultadoJson.MensajeResultado = this.MensajeDeResultado;
                }

                this.resultadoJson = JsonConvert.SerializeObject(ResultadoJson);
            }
            catch (Exception e)
            {
                return generaResultado(1, e.Message);
            }
            // True means the reply was serialized, not that the earlier step succeeded; a "341"
            // reply also returns true.
            return true;

        }
        /// <summary>
        /// Like GeneraWst02R, but the "340" reply carries MensajeDeResultado instead of a fixed
        /// text.
        /// </summary>
        public bool GeneraWst03R()
        {
            try
            {
                Resultado_Wst03 ResultadoJson = new Resultado_Wst03();

                if (this.lastErrorCode == 0)
                {
                    ResultadoJson.CodigoResultado = "340";
                    ResultadoJson.MensajeResultado = this.MensajeDeResultado;
                }
                else
                {
                    ResultadoJson.CodigoResultado = "341";
                    ResultadoJson.MensajeResultado = this.MensajeDeResultado;
                }

                this.resultadoJson = JsonConvert.SerializeObject(ResultadoJson);
            }
            catch (Exception e)
            {
                return generaResultado(1, e.Message);
            }
            return true;

        }



    }
}
