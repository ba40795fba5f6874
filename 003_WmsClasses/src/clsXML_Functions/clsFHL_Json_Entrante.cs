/*
 * Extends the JSON handler with saving to the database: the incoming message, the outgoing reply
 * and an incident reference each go through a stored procedure. Each save method sets Sentencia,
 * adds its parameters, runs ExecConResultadoStd, calls asignaValores on success and reports the
 * procedure's message with code 0 or 1, logging along the way.
 */
using System;
using System.Web;

namespace clsXML_Functions
{
    public class clsFHL_Json_Entrante : clsFHL_Json
    {


        public clsFHL_Json_Entrante() : this("") { }

        public clsFHL_Json_Entrante(string _BaseDeDatos) : base  (_BaseDeDatos)  { }

        public int ID_Json_Entrante { get; set; }

        /// <summary>
        /// Alias for the inherited Json_ArchivoNombre, so a name set here is the one the
        /// path-building methods use; Wst_Json does the same for strJson.
        /// </summary>
        public string Wst_Json_ArchivoNombre { get { return Json_ArchivoNombre; } set { Json_ArchivoNombre = value; } }

        public string Wst_Json { get { return strJson; } set { strJson = value; } }

        /// <summary>
        /// Hides the inherited UUID: code holding this type reads this property, while UUID_get
        /// fills the base one, so the two hold separate values.
        /// </summary>
        public string UUID { get; set; }

		public string REF { get; set; }

		public string Incidencia { get; set; }

		public bool JSON_Entrante_Guarda()
		{
			clsFHL_Log.Log("INICIA PROCESO Json_Entrante_Guarda");
			Sentencia = "EXEC sp_FHL_Wst_Entrante ";
			ParamAdd("@ID_Json_Entrante");
			ParamAdd("@ID_Estatus");
			ParamAdd("@Wst_Json_ArchivoNombre");
			ParamAdd("@Wst_Json");
			clsFHL_Log.Log("PROCESO JSON_Entrante_Guarda: "+ Sentencia);

			bool resultado = ExecConResultadoStd();

			clsFHL_Log.Log("EJECUTA JSON_Entrante_Guarda: "+ resultado.ToString());

			if (resultado)
			{
				asignaValores();
				clsFHL_Log.Log("TERMINA PROCESO JSON_Entrante_Guarda: "+ MensajeDeResultado);
				return generaResultado(0, MensajeDeResultado);
			}
			else
			{
				clsFHL_Log.Log("TERMINA PROCESO JSON_Entrante_Guarda ERROR: "+ MensajeDeResultado);
				return generaResultado(1, MensajeDeResultado);
			}
		}

        public bool Json_Saliente_Guarda_Wst_02()
        {
            // A null or blank database name falls back to a fixed default before the call.
            if (BaseDeDatos == null || BaseDeDatos.Trim().Length == 0) { BaseDeDatos = "FH_ELVERIX_EC"; }

            clsFHL_Log.Log("INICIA PROCESO Json_Saliente_Guarda");
            Sentencia = "EXEC sp_FHL_Wst_Saliente ";
            ParamAdd("@ID_Json_Entrante");
            ParamAdd("@Jsa_Json", this.resultadoJson);

            bool resultado = ExecConResultadoStd();
            // Logged after the procedure has run, unlike the other save methods, which log
            // Sentencia before it.
            clsFHL_Log.Log("EJECUTA PROCESO XML_Saliente_Guarda: "+ Sentencia);

            if (resultado)
            {
                asignaValores();
                clsFHL_Log.Log("TERMINA PROCESO XML_Saliente_Guarda: "+ MensajeDeResultado);
                return generaResultado(0, MensajeDeResultado);
            }
            else
            {
                clsFHL_Log.Log("TERMINA PROCESO XML_Saliente_Guarda ERROR: "+ MensajeDeResultado);
                return generaResultado(1, MensajeDeResultado);
            }
        }

        public bool Referencia_EntranteGuarda()
        {
            clsFHL_Log.Log("INICIA PROCESO Referencia_EntranteGuarda");
            Sentencia = "EXEC sp_FHL_Wst_ReferenciaEntrante ";
            ParamAdd("@Incidencia");
            clsFHL_Log.Log("PROCESO Referencia_Entrante_Guarda: "+ Sentencia);

            bool resultado = ExecConResultadoStd();

            clsFHL_Log.Log("EJECUTA Referencia_Entrante_Guarda: " + resultado.ToString());

            if (resultado)
            {
                asignaValores();
                clsFHL_Log.Log("TERMINA PROCESO Referencia_Entrante_Guarda: " + MensajeDeResultado);
                return generaResultado(0, MensajeDeResultado);
            }
            else
            {
                clsFHL_Log.Log("TERMINA PROCESO Referencia_Entrante_Guarda ERROR: " + MensajeDeResultado);
                return generaResultado(1, MensajeDeResultado);
            }
        }

    }
}
