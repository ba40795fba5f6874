/*
 * Queries manifest data from the FH_DISTRIBUCION database by building EXEC statements for two
 * stored procedures from the ID_Incidencia property. Each query method stores its text in the
 * inherited Sentencia and runs it with the inherited GeneraSet, so ID_Incidencia (and BasedeDatos,
 * if another database is wanted) must be set before calling.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.Mail;


public class clsFHL_Prc_Manifiesto : clsFHL_ClaseBase
{
    public clsFHL_Prc_Manifiesto()
    {
        // Sets the inherited database name; callers can change it later through BasedeDatos.
        BaseDeDatos = "FH_DISTRIBUCION";
    }


    #region tickets

    public DataSet CargaTicketsManifiesto()
    {
        // A null, empty or whitespace-only ID_Incidencia is sent as SQL NULL; otherwise it is
        // trimmed and quoted with single quotes doubled, e.g. " A'1 " gives @tipo =
        // 0,@ID_Incidencia = 'A''1'.
        Sentencia = "EXEC sp_FHL_ManifiiestosConsultaEspecifica "
        + "@tipo = 0,"
        + "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
        return GeneraSet();
    }

    #endregion

    #region Manifiesto

    public DataSet Consulta()
    {
        // Uses the same NULL and quoting rule as CargaTicketsManifiesto, but passes the
        // ID_Incidencia text as the @ID_Manifiesto argument; the int ID_Manifiesto property is not
        // read here.
        Sentencia = "EXEC sp_fhl_ManifiestoCargaDatos "
        + "@ID_Manifiesto = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
        return GeneraSet();
    }

    #endregion

    #region Propiedades
    public int ID_Manifiesto { get; set; }

    public string ID_Incidencia { get; set; }

    public string ID_IncidenciaPadre { get; set; }

    public int ID_PersonaSupervisor { get; set; }

    public int ID_Estatus { get; set; }

    public int ID_PersonaOperador { get; set; }

    public int ID_Vehiculo { get; set; }

    public int ID_VehiculoRemolcable { get; set; }

    public int ID_Zona { get; set; }

    public int ID_VehiculoTipo { get; set; }

    public int ID_EntidadNegocio_CeDis { get; set; }

    public int ID_Transportista { get; set; }

    public int ID_EstadoOrigen { get; set; }

    public int ID_Estado { get; set; }

    public int ID_MotivoReasignacion { get; set; }

    public int ID_ManifiestoTipo { get; set; }

    public string BasedeDatos { get { return BaseDeDatos; } set { BaseDeDatos = value; } }

    public DateTime Man_FechaMonitoreoInicio { get; set; }

    public DateTime Man_FechaRegistro { get; set; }

    public DateTime Man_FechaEmbarqueDateTime { get; set; }

    public DateTime Man_FechaEstimadaRegreso2 { get; set; }

    public DateTime Man_FechaEjecucionManifiesto { get; set; }

    public int Man_TiempoMonitoreo { get; set; }

    public string Man_Placas { get; set; }

    public string Man_CajaTrailer { get; set; }

    public string Man_Referencia { get; set; }
    #endregion
}
