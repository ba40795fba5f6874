/*
 * Answers a Wst_03 status query for one reference. Procesa stores the reference as Incidencia,
 * saves it as an incoming request, resolves the user and runs a status stored procedure keyed by
 * @Incidencia. The constructor sets the same definition path, file-name prefix and Xti_Nombre as
 * the Wst_02 handler.
 */
using clsXML_Functions;
using System;
using System.Web.Script.Serialization;

namespace clsXML_Functions
{ 
public class clsMELVIFEN_Wst_03 : clsMELVIFEN_ClaseBase_Wst
    {
        // clsMELVIFEN_Wst_03 Hereda métodos y propiedades de  clsMELVIFEN_ClaseBase_Wst
        #region CONSTRUCTOR
               public clsMELVIFEN_Wst_03() : this("")
                {

                }
                public clsMELVIFEN_Wst_03(string _BaseDeDatos) : base(_BaseDeDatos)
                {
                    XSD_Ruta = AppDomain.CurrentDomain.BaseDirectory + @"WS_Definition\Wst_02\Wst_02.json";

                    Wst_Json_ArchivoNombre = "MELVIFEN_Wst_02_" + ServerGetDate().ToString("yyyyMMdd_HHmmss_fff") + ".json";
                    Xti_Nombre = "Wst_02";
                    ID_Json_Tipo = 1;
                    ID_Estatus = 1;
                    
                }
        #endregion

        #region PROCESA Principal
        public string Procesa(string uuid, string referencia)
        {
            Incidencia = referencia;
            UUID = uuid;
            
            // Both branches build the Wst03R response the same way, so the result of the chain
            // only decides how many steps run; unlike Wst_02, no error result is recorded here on
            // failure.
            if (!Referencia_EntranteGuarda() || !ID_PersonaUsuario_get()|| !MELVIFEN_Wst03_ConsultaReferencia() )
            {
                GeneraWst03R();
            }
            else
            {
                GeneraWst03R();
            }
           
            return resultadoJson;
        }
        #endregion
        #region MELVIFEN_Wst03_ConsultaReferencia
        bool MELVIFEN_Wst03_ConsultaReferencia()
        {

            clsFHL_Log.Log("INICIA PROCESO MELVIFEN_Wst03_ConsultaReferencia");
            Sentencia = "EXEC sp_MELVIFEN_WST03_ConsultaEstatus ";
            ParamAdd("@Incidencia");
            clsFHL_Log.Log("TERMINA PROCESO MELVIFEN_Wst03_ConsultaReferencia: " + Sentencia);

            // Uses ExecConResultadoStatus rather than the ExecConResultadoStd used by the storing
            // steps of Wst_02.
            return ExecConResultadoStatus();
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
                // Reset to empty when the tag is absent, and false is returned.
                Osa_Referencia = "";
                return false;
            }
        }
        #endregion PROPIEDADES
    }
}
