/*
 * Holds one customs-status record linked to a 3B18 header and saves it with a single stored
 * procedure call. Guarda sets the EXEC text, adds eleven named parameters in a fixed order and
 * returns the base class's standard result. The record's own key and the country, state and city
 * properties are not among the parameters sent.
 */
using System;
using System.Data.SqlClient;

public class clsB2B_3B18_Imp_Aduana_Estatus : clsFHL_ClaseBase
    {
        public clsB2B_3B18_Imp_Aduana_Estatus()
        {
        }
        /// <summary>
        /// Parameters are added by name after the EXEC text is set, so they must follow the
        /// Sentencia assignment. The return value is whatever ExecConResultadoStd reports for the
        /// procedure.
        /// </summary>
        public Boolean Guarda()
        {
            Sentencia = "EXEC sp_B2B_3b18_Imp_Aduana_Estatus ";
            ParamAdd("@ID_B2B_3B18_Cab");
            ParamAdd("@ID_PersonaUsuario");
            ParamAdd("@ID_Estatus");
            ParamAdd("@ID_Incidencia");
            ParamAdd("@IAE_Pedimento");
            ParamAdd("@IAE_AduanaClave");
            ParamAdd("@IAE_AduanaNombre");
            ParamAdd("@IAE_FechaAduanaLlegada");
            ParamAdd("@IAE_FechaAduanaLibera");
            ParamAdd("@IAE_FechaAduanaRetiene");
            ParamAdd("@IAE_Retenido");
            return ExecConResultadoStd();
        }

        #region metodos de acceso

        /// <summary>
        /// This key and IAE_AduanaPais, IAE_AduanaEstado and IAE_AduanaCiudad are never added as
        /// parameters in Guarda, so setting them does not change what gets saved.
        /// </summary>
        public int ID_B2B_3b18_Imp_Aduana_Estatus { get; set; }
        public int ID_B2B_3B18_Cab { get; set; }
        public int ID_PersonaUsuario { get; set; }
        public int ID_Estatus { get; set; }
        public int ID_Incidencia { get; set; }
        public string IAE_Pedimento { get; set; }
        public string IAE_AduanaClave { get; set; }
        public string IAE_AduanaNombre { get; set; }
        public string IAE_AduanaPais { get; set; }
        public string IAE_AduanaEstado { get; set; }
        public string IAE_AduanaCiudad { get; set; }
        public DateTime IAE_FechaAduanaLlegada { get; set; }
        public DateTime IAE_FechaAduanaRetiene { get; set; }
        public DateTime IAE_FechaAduanaLibera { get; set; }
        public Boolean IAE_Retenido { get; set; }
        #endregion
    }
