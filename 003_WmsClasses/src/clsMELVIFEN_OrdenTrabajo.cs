/*
 * Loads, saves and assigns OrdenTrabajo records, and loads the lists used to fill them:
 * procedures, priorities and responsible people. Each method writes a T-SQL statement into the
 * inherited Sentencia and then runs it through GeneraSet or ExecConResultadoStd, so the properties
 * must be set before the call. The search and save methods use named parameters and leave out
 * anything not set. The assignment method passes a fixed list of positional arguments instead.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

public class clsMELVIFEN_OrdenTrabajo : clsFHL_ClaseBase
{
    // Variables Globales...
    public SqlTransaction stranValidaPaso;
    public SqlConnection oConnectionValidaPaso;
    //=======================================  Metodos  =================================
    public clsMELVIFEN_OrdenTrabajo() { }

    public DataSet CargaOrdenTrabajo()
    {
        //Carga todas las ordenes de trabajo
        Sentencia = "EXEC Sp_MELVIFEN_OrdenTrabajoConsulta " + (ID_OrdenTrabajo <= 0 ? "@ID_OrdenTrabajo = NULL" : "@ID_OrdenTrabajo = " + ID_OrdenTrabajo.ToString())
        + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") + (ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + ID_Procedimiento.ToString())
        + (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString()) + (ID_PersonaSolicitaServicio <= 0 ? "" : ",@ID_PersonaSolicitaServicio = " + ID_PersonaSolicitaServicio.ToString())
        + (ID_PersonaAsigna <= 0 ? "" : ",@ID_PersonaAsigna = " + ID_PersonaAsigna.ToString()) + (ID_PersonaResponsable <= 0 ? "" : ",@ID_PersonaResponsable = " + ID_PersonaResponsable.ToString())
        + (ID_PrioridadUsuario <= 0 ? "" : ",@ID_PrioridadUsuario = " + ID_PrioridadUsuario.ToString()) + (ID_PrioridadDepartamento <= 0 ? "" : ",@ID_PrioridadDepartamento = " + ID_PrioridadDepartamento.ToString())
        + (ID_PersonaEntidad <= 0 ? "" : ",@ID_PersonaEntidad = " + ID_PersonaEntidad.ToString()) + (Otr_Referencia == null || Otr_Referencia.Trim().Length == 0 ? "" : ",@Otr_Referencia = '" + Otr_Referencia.Trim().Replace("'", "''") + "'");
        return GeneraSet();
    }

    /// <summary>
    /// Has no EXEC keyword: SQL Server still runs a procedure named as the first statement of a
    /// batch. The 3 is the first positional argument to the same Sp_MELVIFEN_OrdenTrabajo that the
    /// two save methods call.
    /// </summary>
    public DataSet CargaProcedimiento()
    {
        //Carga Procedimiento
        Sentencia = "Sp_MELVIFEN_OrdenTrabajo 3 ";
        return GeneraSet();
    }
    public DataSet CargaPrioridad()
    {
        //Carga Prioridad
        Sentencia = "EXEC sp_MELVIFEN_PrioridadConsulta";
        return GeneraSet();
    }
    /// <summary>
    /// Also called without EXEC, and with no arguments.
    /// </summary>
    public DataSet CargaResponsable()
    {
        //Carga Persona Responsable
        Sentencia = "sp_MELVIFEN_PersonaResponsable ";
        return GeneraSet();
    }

    /// <summary>
    /// Uses the same named-parameter pattern as CargaOrdenTrabajo, against
    /// Sp_MELVIFEN_OrdenTrabajo. It adds the two dates (left out when DateTime.MinValue), the
    /// request reason and the notes, and returns the bool from ExecConResultadoStd.
    /// </summary>
    public bool GuardaOrdenTrabajo()
    {
        Sentencia = "EXEC [Sp_MELVIFEN_OrdenTrabajo] " + (ID_OrdenTrabajo <= 0 ? "@ID_OrdenTrabajo = NULL" : "@ID_OrdenTrabajo = " + ID_OrdenTrabajo.ToString())
        + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "'") + (ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + ID_Procedimiento.ToString())
        + (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString()) + (ID_PersonaSolicitaServicio <= 0 ? "" : ",@ID_PersonaSolicitaServicio = " + ID_PersonaSolicitaServicio.ToString())
        + (ID_PersonaAsigna <= 0 ? "" : ",@ID_PersonaAsigna = " + ID_PersonaAsigna.ToString()) + (ID_PersonaResponsable <= 0 ? "" : ",@ID_PersonaResponsable = " + ID_PersonaResponsable.ToString())
        + (ID_PrioridadUsuario <= 0 ? "" : ",@ID_PrioridadUsuario = " + ID_PrioridadUsuario.ToString()) + (ID_PrioridadDepartamento <= 0 ? "" : ",@ID_PrioridadDepartamento = " + ID_PrioridadDepartamento.ToString())
        + (ID_PersonaEntidad <= 0 ? "" : ",@ID_PersonaEntidad = " + ID_PersonaEntidad.ToString()) + (Otr_Referencia == null || Otr_Referencia.Trim().Length == 0 ? "" : ",@Otr_Referencia = '" + Otr_Referencia.Trim().Replace("'", "''") + "'") + (Otr_FechaSolicitaEntrega == DateTime.MinValue ? "" : ",@Otr_FechaSolicitaEntrega = '" + Otr_FechaSolicitaEntrega.ToString("yyyMMdd HH:mm:ss") + "'") + (Otr_FechaCompromisoEntrega == DateTime.MinValue ? "" : ",@Otr_FechaCompromisoEntrega = '" + Otr_FechaCompromisoEntrega.ToString("yyyMMdd HH:mm:ss") + "'")
        + (Otr_MotivoSolicitud == null || Otr_MotivoSolicitud.Trim().Length == 0 ? "" : ",@Otr_MotivoSolicitud = '" + Otr_MotivoSolicitud.Trim().Replace("'", "''") + "'") + (Otr_Notas == null || Otr_Notas.Trim().Length == 0 ? "" : ",@Otr_Notas = '" + Otr_Notas.Trim().Replace("'", "''") + "'");
        return ExecConResultadoStd();
    }

    /// <summary>
    /// Calls Sp_MELVIFEN_OrdenTrabajo by position with 7 as the first argument, so the argument
    /// order must match the procedure's parameter order. ID_Incidencia must not be null, because
    /// Trim is called on it directly. Priority comes from ID_PrioridadDepto, not
    /// ID_PrioridadDepartamento.
    /// </summary>
    public DataSet GuardaOrdenTrabajoAsignacion()
    {
        string strFecha = "";
        // Only the date part is sent. DateTime.MinValue gives an empty string, so the last
        // argument becomes ''.
        strFecha = Otr_FechaCompromisoEntrega == DateTime.MinValue ? "" : string.Format("{0:yyyyMMdd}", Otr_FechaCompromisoEntrega);
        // Example: ID_Incidencia "X1", ID_PersonaAsigna 5, ID_PersonaResponsable 7,
        // ID_PrioridadDepto 2 and no date give Sp_MELVIFEN_OrdenTrabajo 7,'X1',0,0,0
        // ,5,7,0,2,'','',''. The integers go in unquoted, so an unset one is sent as 0, not NULL.
        Sentencia = "Sp_MELVIFEN_OrdenTrabajo 7,'" + ID_Incidencia.Trim().Replace("'", "''") + "',0,0,0  ," + ID_PersonaAsigna
        + "," + ID_PersonaResponsable + ",0," + ID_PrioridadDepto + ",'','','" + strFecha + "'  ";
        return GeneraSet();
    }

    public Int32 ID_PersonaSolicitaServicio { get; set; }

    public Int32 ID_PrioridadDepartamento { get; set; }

    public Int32 ID_PersonaEntidad { get; set; }

    public Int32 ID_OrdenTrabajo { get; set; }

    public Int32 ID_PrioridadDepto { get; set; }

    public Int32 ID_PrioridadUsuario { get; set; }

    public Int32 ID_Estatus { get; set; }

    public Int32 ID_Procedimiento { get; set; }

    public Int32 ID_PersonaUsuario { get; set; }

    public Int32 ID_PersonaResponsable { get; set; }

    public Int32 ID_PersonaAsigna { get; set; }

    public string ID_Incidencia { get; set; }

    public string Otr_Referencia { get; set; }

    public string Otr_Notas { get; set; }

    public string Otr_MotivoSolicitud { get; set; }

    public DateTime Otr_FechaSolicitaEntrega { get; set; }

    public DateTime Otr_FechaCompromisoEntrega { get; set; }
}
