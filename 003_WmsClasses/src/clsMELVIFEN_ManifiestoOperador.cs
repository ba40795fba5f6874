/*
 * Adds, sets status 2 on, and lists the operators of a manifest through
 * sp_MELVIFEN_ManifiestoOperador and sp_MELVIFEN_ManifiestoOperador_Consulta. Each method writes
 * an EXEC string into the inherited Sentencia from the properties and then runs it. IDs not above
 * zero, and a null or blank ID_Incidencia, are sent as NULL, and single quotes in ID_Incidencia
 * are doubled.
 */
using System;
using System.Data.SqlClient;
using System.Data;

public class clsMELVIFEN_ManifiestoOperador : clsFHL_ClaseBase
{
    public clsMELVIFEN_ManifiestoOperador() { }

    public bool Agrega()
    {
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoOperador @ID_ManifiestoOperador = NULL,@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
        ",@ID_PersonaOperador = " + (ID_PersonaOperador <= 0 ? "NULL" : ID_PersonaOperador.ToString()) +
        ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
        ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
        ",@ID_Vehiculo = " + (ID_Vehiculo <= 0 ? "NULL" : ID_Vehiculo.ToString());

        return ExecConResultadoStd();

    }


    public bool Inhabilita()
    {
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoOperador @ID_ManifiestoOperador = " + (ID_ManifiestoOperador <= 0 ? "NULL" : ID_ManifiestoOperador.ToString()) +
        ",@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
        ",@ID_PersonaOperador = " + (ID_PersonaOperador <= 0 ? "NULL" : ID_PersonaOperador.ToString()) +
        ",@ID_Estatus = 2,@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
        ",@ID_Vehiculo = " + (ID_Vehiculo <= 0 ? "NULL" : ID_Vehiculo.ToString());

        return ExecConResultadoStd();

    }

    public DataSet ConsultaPorManifiesto()
    {

        Sentencia = "EXEC sp_MELVIFEN_ManifiestoOperador_Consulta @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
        ",@ID_Estatus = 1";

        return GeneraSet();

    }

    public Int32 ID_ManifiestoOperador { get; set; }

    public String ID_Incidencia { get; set; }

    public Int32 ID_PersonaOperador { get; set; }

    public Int32 ID_Estatus { get; set; }

    public Int32 ID_PersonaUsuario { get; set; }

    public Int32 ID_Vehiculo { get; set; }
}
