/*
 * Queries planning status through a DataAccess instance, running three stored procedures: a range
 * query, a per-day query and a per-day grid query. Callers set BasedeDatos and the filter
 * properties, then call a query method. Each method sets the database and the T-SQL on loData and
 * then calls GetData. All three return the same shared dsPlaneacion instance, so a later call
 * hands back the object an earlier caller already holds. Date filters are widened to whole days by
 * appending fixed start and end times.
 */
using System;
using System.Data;


public class clsFHL_Prc_Planeacion
{
    #region Variables

    /// <summary>
    /// Database name copied onto DataAccess at every query; it stays empty until set.
    /// </summary>
    string m_BasedeDatos = "";
    private DateTime vPla_FechaInicio;
    private DateTime vPla_FechaTermino;
    private DateTime vPla_FechaRegistro;
    private int vID_PlaneacionEstatus = 0;
    private int vID_Persona = 0;
    private int vID_Vehiculo = 0;
    private int vID_VehiculoTipo = 0;
    private int vID_Estatus = 0;
    private int vID_PersonaUsuario = 0;
    private int vID_PersonaSupervisor = 0;
    private string vID_Incidencia = "";
    private string vReferencia = "";
    /// <summary>
    /// loData and dsPlaneacion live as long as the object and are reused by every query.
    /// </summary>
    DataAccess loData = new DataAccess();
    DataSet dsPlaneacion = new DataSet();
	
    #endregion
    #region Contructor
    public clsFHL_Prc_Planeacion()
	{
		
	}
    #endregion
    #region Metodos
    /// <summary>
    /// Doubles single quotes for use inside a quoted literal; null becomes an empty string.
    /// </summary>
    private static string EscapaSql(string nValor)
    {
        return (nValor == null) ? "" : nValor.Replace("'", "''");
    }
    public DataSet PlaneacionEstatusConsulta()
    {
        loData.DataBase = BasedeDatos;
        // Arguments are positional. Person, vehicle and vehicle type go in as bare numbers, so 0
        // is sent as 0. Incidence and reference are always quoted, so empty text is sent as ''
        // rather than NULL. The start date becomes that day at 00:00:01 and the end date that day
        // at 23:59:59, with MinValue, or MaxValue for the end, meaning no bound.
        loData.Sentencia = "EXEC sp_FHL_PlaneacionEstatusConsulta " + vID_Persona.ToString() + "," + vID_Vehiculo.ToString() + "," + vID_VehiculoTipo.ToString() + ",'" + EscapaSql(vID_Incidencia) + "','" + EscapaSql(vReferencia) + "'," + (vPla_FechaInicio == DateTime.MinValue ? "NULL" : "'" + vPla_FechaInicio.ToString("yyyyMMdd") + " 00:00:01'") + "," + ((vPla_FechaTermino == DateTime.MaxValue || vPla_FechaTermino == DateTime.MinValue) ? "NULL" : "'" + vPla_FechaTermino.ToString("yyyyMMdd") + " 23:59:59'") + "," + (vID_PersonaSupervisor <= 0 ? "NULL" : vID_PersonaSupervisor.ToString());       
 
        // GetData receives the shared DataSet by reference, and the method returns that same
        // field.
        loData.GetData(ref dsPlaneacion);
        return dsPlaneacion;
    }   
    public DataSet PlaneacionEstatusConsultaDia()
    {
        loData.DataBase = BasedeDatos;
        // Sends the same arguments, with the same sentinels, as PlaneacionEstatusConsulta to the
        // per-day procedure.
        loData.Sentencia = "EXEC sp_FHL_PlaneacionEstatusConsultaDia " + vID_Persona.ToString() + "," + vID_Vehiculo.ToString() + "," + vID_VehiculoTipo.ToString() + ",'" + EscapaSql(vID_Incidencia) + "','" + EscapaSql(vReferencia) + "'," + (vPla_FechaInicio == DateTime.MinValue ? "NULL" : "'" + vPla_FechaInicio.ToString("yyyyMMdd") + " 00:00:01'") + "," + ((vPla_FechaTermino == DateTime.MaxValue || vPla_FechaTermino == DateTime.MinValue) ? "NULL" : "'" + vPla_FechaTermino.ToString("yyyyMMdd") + " 23:59:59'") + "," + (vID_PersonaSupervisor <= 0 ? "NULL" : vID_PersonaSupervisor.ToString()); 
 
        loData.GetData(ref dsPlaneacion);
        return dsPlaneacion;
    }
    public DataSet PlaneacionEstatusConsultaDíaGrid()
    {
        loData.DataBase = BasedeDatos;
        // Takes only the date range and the supervisor. An unset start or end defaults to today,
        // so with no dates set the grid covers today from 00:00:01 to 23:59:59.
        loData.Sentencia = "EXEC sp_FHL_PlaneacionEstatusConsultaDiaGrid " + (vPla_FechaInicio == DateTime.MinValue ? "'" + System.DateTime.Today.ToString("yyyyMMdd") + " 00:00:01'" : "'" + vPla_FechaInicio.ToString("yyyyMMdd") + " 00:00:01'") + "," + ((vPla_FechaTermino == DateTime.MaxValue || vPla_FechaTermino == DateTime.MinValue) ? "'" + System.DateTime.Today.ToString("yyyyMMdd") + " 23:59:59'" : "'" + vPla_FechaTermino.ToString("yyyyMMdd") + " 23:59:59'") + "," + (vID_PersonaSupervisor <= 0 ? "NULL" : vID_PersonaSupervisor.ToString());

        loData.GetData(ref dsPlaneacion);
        return dsPlaneacion;
    }
    #endregion
    #region Propiedades
    public string BasedeDatos
    {
        get
        {
            return m_BasedeDatos;
        }
        set
        {
            m_BasedeDatos = value;
        }
    }
    public int ID_PlaneacionEstatus
    {
        get
        {
            return vID_PlaneacionEstatus;
        }
        set
        {
            vID_PlaneacionEstatus = value;
        }
    }
    public int ID_Persona
    {
        get
        {
            return vID_Persona;
        }
        set
        {
            vID_Persona = value;
        }
    }
    public int ID_Vehiculo
    {
        get
        {
            return vID_Vehiculo;
        }
        set
        {
            vID_Vehiculo = value;
        }
    }
    public int ID_VehiculoTipo
    {
        get
        {
            return vID_VehiculoTipo;
        }
        set
        {
            vID_VehiculoTipo = value;
        }
    }
    public int ID_Estatus
    {
        get
        {
            return vID_Estatus;
        }
        set
        {
            vID_Estatus = value;
        }
    }
    public int ID_PersonaUsuario
    {
        get
        {
            return vID_PersonaUsuario;
        }
        set
        {
            vID_PersonaUsuario = value;
        }
    }
    /// <summary>
    /// Supervisor filter: a value of 0 or less is sent as NULL to all three queries.
    /// </summary>
    public int ID_PersonaSupervisor
    {
        get
        {
            return vID_PersonaSupervisor;
        }
        set
        {
            vID_PersonaSupervisor = value;
        }
    }
    public DateTime Pla_FechaInicio
    {
        get
        {
            return vPla_FechaInicio;
        }
        set
        {
            vPla_FechaInicio = value;
        }
    }
    /// <summary>
    /// Both DateTime.MinValue and DateTime.MaxValue mean no end bound. The grid query replaces
    /// either with today's end, and the other queries send NULL.
    /// </summary>
    public DateTime Pla_FechaTermino
    {
        get
        {
            return vPla_FechaTermino;
        }
        set
        {
            vPla_FechaTermino = value;
        }
    }
    public DateTime Pla_FechaRegistro
    {
        get
        {
            return vPla_FechaRegistro;
        }
        set
        {
            vPla_FechaRegistro = value;
        }
    }
    public string ID_Incidencia
    {
        get
        {
            return vID_Incidencia;
        }
        set
        {
            vID_Incidencia = value;
        }
    }
    public string Referencia
    {
        get
        {
            return vReferencia;
        }
        set
        {
            vReferencia = value;
        }
    }
    #endregion
}
