/*
 * Adds, sets status 2 on, and lists the auxiliary people of a manifest through
 * sp_MELVIFEN_ManifiestoAxuliares and sp_MELVIFEN_ManifiestoAuxiliar_Consulta. Each method writes
 * an EXEC string into the inherited Sentencia from the properties and then runs it. Any ID not
 * above zero, and a null or blank ID_Incidencia, is sent as NULL.
 */
using System;
using System.Data.SqlClient;
using System.Data;

public class clsMELVIFEN_ManifiestoAuxiliar : clsFHL_ClaseBase
{
    public clsMELVIFEN_ManifiestoAuxiliar() { }

    public bool Agrega()
    {
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoAxuliares @ID_Manifiesto = " + (ID_Manifiesto <= 0 ? "NULL" : ID_Manifiesto.ToString()) +
        ",@ID_Auxiliar = " + (ID_PersonaAuxiliar <= 0 ? "NULL" : ID_PersonaAuxiliar.ToString()) +
        ",@ID_Usuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
        ",@ID_Transportista = " + (ID_Transportista <= 0 ? "NULL" : ID_Transportista.ToString()) +
        ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
         ",@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");

        return ExecConResultadoStd();

    }


    public bool Inhabilita()
    {
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoAxuliares @ID_Manifiesto = " + (ID_Manifiesto <= 0 ? "NULL" : ID_Manifiesto.ToString()) +
        ",@ID_Auxiliar = " + (ID_PersonaAuxiliar <= 0 ? "NULL" : ID_PersonaAuxiliar.ToString()) +
        ",@ID_Usuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
        ",@ID_Transportista = " + (ID_Transportista <= 0 ? "NULL" : ID_Transportista.ToString()) +
        ",@ID_Estatus = 2" ;

        return ExecConResultadoStd();

    }

    public DataSet ConsultaPorManifiesto()
    {

        Sentencia = "EXEC sp_MELVIFEN_ManifiestoAuxiliar_Consulta @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
        ",@ID_Estatus = 1";

        return GeneraSet();

    }

    public Int32 ID_Manifiesto { get; set; }

    public Int32 ID_PersonaAuxiliar { get; set; }

    public Int32 ID_PersonaUsuario { get; set; }

    public Int32 ID_Transportista { get; set; }

    public Int32 ID_Estatus { get; set; }

    public Int32 ID_ManifiestoAuxiliar { get; set; }

    public String ID_Incidencia { get; set; }
}
