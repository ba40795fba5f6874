/*
 * Handles an incoming Wst_02 JSON message. The constructor fixes the definition path, a
 * timestamped file name and the type identifiers. Procesa then runs a fixed chain of steps that
 * stores the message, resolves the user and calls two stored procedures keyed by
 * @ID_Json_Entrante. Each step returns a bool, and a failure anywhere stops the chain and records
 * an error result before the Wst02R response is built and returned from the inherited
 * resultadoJson.
 */
using clsXML_Functions;
using System;
using System.Web.Script.Serialization;

namespace clsXML_Functions
{ 
public class clsMELVIFEN_Wst_02 : clsMELVIFEN_ClaseBase_Wst
    {
        // clsMELVIFEN_Wst_02 Hereda métodos y propiedades de  clsMELVIFEN_ClaseBase_Wst
        #region CONSTRUCTOR
               public clsMELVIFEN_Wst_02() : this("")
                {

                }
                public clsMELVIFEN_Wst_02(string _BaseDeDatos) : base(_BaseDeDatos)
                {
                    XSD_Ruta = AppDomain.CurrentDomain.BaseDirectory + @"WS_Definition\Wst_02\Wst_02.json";

                    // The "yyyyMMdd_HHmmss_fff" stamp comes from the server clock and gives each
                    // file a name unique to the millisecond.
                    Wst_Json_ArchivoNombre = "MELVIFEN_Wst_02_" + ServerGetDate().ToString("yyyyMMdd_HHmmss_fff") + ".json";
                    Xti_Nombre = "Wst_02";
                    ID_Json_Tipo = 1;
                    ID_Estatus = 1;
                    
                }
        #endregion

        #region PROCESA Principal
        public string Procesa(string uuid, string strJson_WsT_02)
        {
            Wst_Json = strJson_WsT_02;
            UUID = uuid;
            
            // The || chain short-circuits, so the steps run strictly in this order and the first
            // one that returns false skips all later ones; generaResultado then stores code 1 with
            // MensajeDeResultado before the response is generated.
            if (!Json_EscribeEnDisco(strJson_WsT_02) || !JSON_Entrante_Guarda() || !ID_PersonaUsuario_get() ||  !GuardaEnTablas_MELVIFEN_Wst_02() || !MELVIFEN_Wst02_Genera_OrdenSalida())
            {
                generaResultado(1, MensajeDeResultado);
                GeneraWst02R();
            }
            else
            {
                GeneraWst02R();
            }
           
            return resultadoJson;
        }
        #endregion
        #region GuardaEnTablas_MELVIFEN_Wst_02
        bool GuardaEnTablas_MELVIFEN_Wst_02()
        {

            clsFHL_Log.Log("INICIA PROCESO GuardaEnTablas_MELVIFEN_Wst_02");
            Sentencia = "SET ARITHABORT ON;EXEC sp_MELVIFEN_Wst_02 ";
            ParamAdd("@ID_Json_Entrante");
            // Logged after ParamAdd has run, so the entry records Sentencia as it stands at that
            // point.
            clsFHL_Log.Log("TERMINA PROCESO GuardaEnTablas_MELVIFEN_Wst_02: " + Sentencia);

            return ExecConResultadoStd();
        }
        #endregion
        #region MELVIFEN_Wst02_Genera_OrdenSalida
        bool MELVIFEN_Wst02_Genera_OrdenSalida()
        {

            clsFHL_Log.Log("INICIA PROCESO MELVIFEN_Wst02_Genera_OrdenSalida");
            Sentencia = "EXEC sp_MELVIFEN_Wst02_Genera_OrdenSalida ";
            ParamAdd("@ID_Json_Entrante");
            clsFHL_Log.Log("TERMINA PROCESO MELVIFEN_Wst02_Genera_OrdenSalida: " + Sentencia);

            return ExecConResultadoStd();
        }
        #endregion

        #region PROPIEDADES
        public string Osa_Referencia { get; set; }
        public bool Osa_Referencia_get()
        {
            string tValor = "";
            if (tagValue_get("Osa_Referencia", out tValor))
            {
                Osa_Referencia = tValor;
                return true;
            }
            else
            {
                // Cleared on a miss so a value from an earlier lookup is not left behind; the
                // return value tells the caller whether the tag was found.
                Osa_Referencia = "";
                return false;
            }
        }
        #endregion PROPIEDADES
    }
}
