/*
 * Saves one outgoing EDI envelope row by building a single EXEC statement for
 * sp_MELVIFEN_EDI_Saliente from the object's properties, storing it in the inherited Sentencia and
 * running it with ExecConResultadoStd. Callers fill the properties first and then call Guarda;
 * nothing else reads them. Each argument is passed by name, so its position in the string does not
 * matter to SQL Server. Integer ids of zero or below and string values that are null or only
 * whitespace are all sent as NULL. Other strings are trimmed, have single quotes doubled and are
 * wrapped in quotes.
 */
using System;

namespace Wms_Classes
{
    /// <summary>
    /// One outgoing EDI interchange row: ISA, GS, ST, SE, GE and IEA header and trailer fields,
    /// plus the EDI and XML file names. Database work is inherited from clsFHL_ClaseBase.
    /// </summary>
    public class clsMELVIFEN_Prc_Edi_Saliente : clsFHL_ClaseBase
    {
        /// <summary>
        /// Only runs the base constructor and sets no property, so every int starts at 0 and every
        /// string at null, and Guarda sends all of those as NULL.
        /// </summary>
        public clsMELVIFEN_Prc_Edi_Saliente() : base()
        {

        }

        /// <summary>
        /// Saves the outgoing envelope record through sp_MELVIFEN_EDI_Saliente. It returns the
        /// result of the base ExecConResultadoStd call.
        /// </summary>
        public bool Guarda()
        {
            // The same null rule repeats for every argument; for example ID_EDI_Saliente = 0 gives
            // "@ID_EDI_Saliente = NULL", 57 gives "@ID_EDI_Saliente = 57", and ID_Estatus = -1
            // also gives NULL.
            Sentencia = "EXEC sp_MELVIFEN_EDI_Saliente " +
                "@ID_EDI_Saliente = " + (ID_EDI_Saliente <= 0 ? "NULL" : ID_EDI_Saliente.ToString()) +
                ",@ID_Edi_GrupoSegmento = " + (ID_Edi_GrupoSegmento <= 0 ? "NULL" : ID_Edi_GrupoSegmento.ToString()) +
                ",@ID_Incidencia = " + (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0 ? "'" + ID_Incidencia.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
                ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
                ",@Eds_ISA01 = " + (Eds_ISA01 != null && Eds_ISA01.Trim().Length > 0 ? "'" + Eds_ISA01.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA02 = " + (Eds_ISA02 != null && Eds_ISA02.Trim().Length > 0 ? "'" + Eds_ISA02.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA03 = " + (Eds_ISA03 != null && Eds_ISA03.Trim().Length > 0 ? "'" + Eds_ISA03.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA04 = " + (Eds_ISA04 != null && Eds_ISA04.Trim().Length > 0 ? "'" + Eds_ISA04.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA05 = " + (Eds_ISA05 != null && Eds_ISA05.Trim().Length > 0 ? "'" + Eds_ISA05.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA06 = " + (Eds_ISA06 != null && Eds_ISA06.Trim().Length > 0 ? "'" + Eds_ISA06.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA07 = " + (Eds_ISA07 != null && Eds_ISA07.Trim().Length > 0 ? "'" + Eds_ISA07.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA08 = " + (Eds_ISA08 != null && Eds_ISA08.Trim().Length > 0 ? "'" + Eds_ISA08.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA09 = " + (Eds_ISA09 != null && Eds_ISA09.Trim().Length > 0 ? "'" + Eds_ISA09.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA10 = " + (Eds_ISA10 != null && Eds_ISA10.Trim().Length > 0 ? "'" + Eds_ISA10.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA11 = " + (Eds_ISA11 != null && Eds_ISA11.Trim().Length > 0 ? "'" + Eds_ISA11.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA12 = " + (Eds_ISA12 != null && Eds_ISA12.Trim().Length > 0 ? "'" + Eds_ISA12.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA13 = " + (Eds_ISA13 != null && Eds_ISA13.Trim().Length > 0 ? "'" + Eds_ISA13.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA14 = " + (Eds_ISA14 != null && Eds_ISA14.Trim().Length > 0 ? "'" + Eds_ISA14.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA15 = " + (Eds_ISA15 != null && Eds_ISA15.Trim().Length > 0 ? "'" + Eds_ISA15.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ISA16 = " + (Eds_ISA16 != null && Eds_ISA16.Trim().Length > 0 ? "'" + Eds_ISA16.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GS01 = " + (Eds_GS01 != null && Eds_GS01.Trim().Length > 0 ? "'" + Eds_GS01.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GS02 = " + (Eds_GS02 != null && Eds_GS02.Trim().Length > 0 ? "'" + Eds_GS02.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GS03 = " + (Eds_GS03 != null && Eds_GS03.Trim().Length > 0 ? "'" + Eds_GS03.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GS04 = " + (Eds_GS04 != null && Eds_GS04.Trim().Length > 0 ? "'" + Eds_GS04.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GS05 = " + (Eds_GS05 != null && Eds_GS05.Trim().Length > 0 ? "'" + Eds_GS05.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GS06 = " + (Eds_GS06 != null && Eds_GS06.Trim().Length > 0 ? "'" + Eds_GS06.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GS07 = " + (Eds_GS07 != null && Eds_GS07.Trim().Length > 0 ? "'" + Eds_GS07.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GS08 = " + (Eds_GS08 != null && Eds_GS08.Trim().Length > 0 ? "'" + Eds_GS08.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ST01 = " + (Eds_ST01 != null && Eds_ST01.Trim().Length > 0 ? "'" + Eds_ST01.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_ST02 = " + (Eds_ST02 != null && Eds_ST02.Trim().Length > 0 ? "'" + Eds_ST02.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_SE01 = " + (Eds_SE01 != null && Eds_SE01.Trim().Length > 0 ? "'" + Eds_SE01.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_SE02 = " + (Eds_SE02 != null && Eds_SE02.Trim().Length > 0 ? "'" + Eds_SE02.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GE01 = " + (Eds_GE01 != null && Eds_GE01.Trim().Length > 0 ? "'" + Eds_GE01.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_GE02 = " + (Eds_GE02 != null && Eds_GE02.Trim().Length > 0 ? "'" + Eds_GE02.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_IEA01 = " + (Eds_IEA01 != null && Eds_IEA01.Trim().Length > 0 ? "'" + Eds_IEA01.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_IEA02 = " + (Eds_IEA02 != null && Eds_IEA02.Trim().Length > 0 ? "'" + Eds_IEA02.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_NombreArchivoEdi = " + (Eds_NombreArchivoEdi != null && Eds_NombreArchivoEdi.Trim().Length > 0 ? "'" + Eds_NombreArchivoEdi.Trim().Replace("'", "''") + "'" : "NULL") +
                ",@Eds_NombreArchivoXml = " + (Eds_NombreArchivoXml != null && Eds_NombreArchivoXml.Trim().Length > 0 ? "'" + Eds_NombreArchivoXml.Trim().Replace("'", "''") + "'" : "NULL");



            // Sentencia must hold the full statement before this call, which runs it and returns
            // its bool unchanged.
            return ExecConResultadoStd();

        }        


        #region Propiedades
        /// <summary>
        /// Zero or a negative value is sent as NULL, so leaving it unset passes no id to the
        /// procedure.
        /// </summary>
        public int ID_EDI_Saliente { get; set; }
        /// <summary>
        /// Sent as NULL when zero or negative, like the other int ids.
        /// </summary>
        public int ID_Edi_GrupoSegmento { get; set; }
        public string ID_Incidencia { get; set; }
        /// <summary>
        /// A status of 0 is not sent as 0 but as NULL.
        /// </summary>
        public int ID_Estatus { get; set; }
        /// <summary>
        /// Unset means 0, which goes to the procedure as NULL.
        /// </summary>
        public int ID_PersonaUsuario { get; set; }
        public string Eds_ISA01 { get; set; }
        public string Eds_ISA02 { get; set; }
        public string Eds_ISA03 { get; set; }
        public string Eds_ISA04 { get; set; }
        public string Eds_ISA05 { get; set; }
        public string Eds_ISA06 { get; set; }
        public string Eds_ISA07 { get; set; }
        public string Eds_ISA08 { get; set; }
        public string Eds_ISA09 { get; set; }
        public string Eds_ISA10 { get; set; }
        public string Eds_ISA11 { get; set; }
        public string Eds_ISA12 { get; set; }
        public string Eds_ISA13 { get; set; }
        public string Eds_ISA14 { get; set; }
        public string Eds_ISA15 { get; set; }
        public string Eds_ISA16 { get; set; }
        public string Eds_GS01 { get; set; }
        public string Eds_GS02 { get; set; }
        public string Eds_GS03 { get; set; }
        public string Eds_GS04 { get; set; }
        public string Eds_GS05 { get; set; }
        public string Eds_GS06 { get; set; }
        public string Eds_GS07 { get; set; }
        public string Eds_GS08 { get; set; }
        public string Eds_ST01 { get; set; }
        public string Eds_ST02 { get; set; }
        public string Eds_SE01 { get; set; }
        public string Eds_SE02 { get; set; }
        public string Eds_GE01 { get; set; }
        public string Eds_GE02 { get; set; }
        /// <summary>
        /// IEA01 and IEA02 are the last segment fields in the statement and follow the same rule.
        /// </summary>
        public string Eds_IEA01 { get; set; }
        public string Eds_IEA02 { get; set; }
        public string Eds_NombreArchivoEdi { get; set; }
        public string Eds_NombreArchivoXml { get; set; }
        #endregion
    }
}
