/*
 * Builds EXECUTE statements for shipment-order stored procedures from the values held in this
 * object's properties, runs each one through a single DataAccess instance, and returns the
 * resulting DataSet. A caller sets BasedeDatos and whichever properties a call reads, then calls a
 * method; every method reads the properties at the moment it is called and checks none of them
 * beforehand. Three methods send the full header parameter list to sp_MELVIFEN_OrdenEmbarqueCab
 * with different @Tipo values. Those three, and the detach call, fill the shared ds field. The two
 * listing methods turn dd/MM/yyyy text into start and end values through EvaluaFecha and fill a
 * fresh local DataSet instead.
 */
using System;
using System.Data;
using System.Net.Mail;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Globalization;


/// <summary>
/// Holds one shipment order's values as mutable state. An instance can be reused across calls, so a
/// value set for one call stays in place for the next until it is overwritten.
/// </summary>
public class cls_MELVIFEN_Prc_OrdenEmbarque
{
    int m_Tipo;
    int m_ID_OrdenEmbarque; 
    int m_ID_Procedimiento; 
    int m_ID_Estatus; 
    int m_ID_PersonaUsuario; 
    int m_ID_Transportista; 
    int m_MostrarLog;
    /// <summary>
    /// Starts at 0 so that GuardaOrdenEmbarque sends NULL for this ID unless a positive value is
    /// set; the next field follows the same rule.
    /// </summary>
    int m_ID_PersonaResponsable = 0;
    int m_ID_PersonaMontacarguista = 0; 

    /// <summary>
    /// The string fields start as empty text rather than null because the query builders call
    /// ToString and Trim on them. A property set to null makes those methods throw a
    /// NullReferenceException.
    /// </summary>
    string m_ID_Incidencia = ""; 
    string m_Operador = ""; 
    string m_Referencia = ""; 
    string m_FechaSalida = ""; 
    string m_FechaEmbarque = ""; 
    string m_NumECO = ""; 
    string m_NumTractor = ""; 
    string m_NumRemolque = ""; 
    string m_NumPuerta = ""; 
    string m_Observaciones = ""; 
    string m_TipoTransporte = ""; 
    string m_PlacasUnidad = ""; 
    
    bool m_RevisionCheckList = false; 
    bool m_EquipoSeguridad = false; 
    bool m_RevisionExteriorUnidad = false; 
    bool m_RevisionInteriorUnidad = false; 
    string m_ResponsableInspeccion = ""; 

    /// <summary>
    /// Database name that every query method copies into loData.DataBase before running its
    /// statement.
    /// </summary>
    string lSt_DataBase = ""; 
    string sFechaInicio = ""; 
    string sFechaTermino = ""; 
    /// <summary>
    /// Backs Color, which only ConsultaMntEmbarqueCarga reads.
    /// </summary>
    string lI_Color = "";
    string m_ID_IncidenciaSalida = "";

    /// <summary>
    /// Shared by the three header methods and the detach method, which pass it by ref to GetData
    /// and then return it. The two listing methods declare their own local ds, which hides this
    /// field.
    /// </summary>
    System.Data.DataSet ds = new System.Data.DataSet(); 
    /// <summary>
    /// One DataAccess serves every call. Each method sets DataBase and Sentencia on it right before
    /// GetData, so the statement that runs is the one just built.
    /// </summary>
    DataAccess loData = new DataAccess();

    public cls_MELVIFEN_Prc_OrdenEmbarque()
    {
    }

    public DataSet CargaOrdenEmbarque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenEmbarqueCab @Tipo  = 1 " + 
                                                    ", @ID_OrdenEmbarque  = '" + ID_OrdenEmbarque.ToString().Trim() + "'" + 
                                                    ", @ID_Incidencia  = '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim() + "'" + 
                                                    ", @ID_Estatus  = '" + ID_Estatus.ToString().Trim() + "'" + 
                                                    ", @ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim() + "'" + 
                                                    ", @ID_Transportista  = '" + ID_Transportista.ToString().Trim() + "'" + 
                                                    ", @Ore_Operador  = '" + Operador.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_Referencia  = '" + Referencia.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_FechaEmbarque  = '" + FechaEmbarque.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_FechaSalida  = '" + FechaSalida.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_NumECO  = '" + NumECO.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_NumTractor  = '" + NumTractor.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_NumRemolque  = '" + NumRemolque.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_NumPuerta  = '" + NumPuerta.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_Observaciones  = '" + Observaciones.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_TipoTransporte  = '" + TipoTransporte.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_PlacasUnidad  = '" + PlacasUnidad.ToString().Trim().Replace("'", "''") + "'" + 
                                                    ", @Ore_RevisionCheckList = '" + RevisionCheckList.ToString() + "'" + 
                                                    ", @Ore_EquipoSeguridad  = '" + EquipoSeguridad.ToString() + "'" + 
                                                    ", @Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad.ToString() + "'" +
                                                    ", @Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad.ToString() + "'" +
                                                    ", @Ore_ResponsableInspeccion  = '" + ResponsableInspeccion.ToString().Replace("'", "''") + "'" +
                                                    ", @ID_Prioridad  = 0" +
                                                    ", @Error  = null" +
                                                    ", @ErrorDes = null" +
                                                    ", @MostrarLog = " + MostrarLog.ToString();
        // GetData receives the shared field by ref, and whatever it leaves there is what the
        // caller gets back.
        loData.GetData(ref ds);
        return ds;
    }

    public DataSet GuardaOrdenEmbarque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia =  "EXECUTE sp_MELVIFEN_OrdenEmbarqueCab @Tipo = 2" + 
                            ", @ID_OrdenEmbarque  = '" + ID_OrdenEmbarque.ToString().Trim() + "'" + 
                            ", @ID_Incidencia  = '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "'" +
                            ", @ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim() + "'" + 
                            ", @ID_Estatus  = '" + ID_Estatus.ToString().Trim() + "'" +
                            ", @ID_Puerta  = " + (ID_Puerta <= 0 ? "NULL" : ID_Puerta.ToString()) +
                            ", @ID_PersonaResponsable  = " + (ID_PersonaResponsable <= 0 ? "NULL" : ID_PersonaResponsable.ToString()) +
                            ", @ID_PersonaMontacarguista  = " + (ID_PersonaMontacarguista <= 0 ? "NULL" : ID_PersonaMontacarguista.ToString()) +
                            ", @ID_VehiculoTipo  = " + (ID_VehiculoTipo <= 0 ? "NULL" : ID_VehiculoTipo.ToString()) +
                            ", @ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim() + "'" + 
                            ", @ID_Transportista  = '" + ID_Transportista.ToString().Trim() + "'" + 
                            ", @Ore_Operador  = '" + Operador.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_Referencia  = '" + Referencia.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_FechaEmbarque  = '" + FechaEmbarque.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_FechaSalida  = '" + FechaSalida.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_NumECO  = '" + NumECO.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_NumTractor  = '" + NumTractor.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_NumRemolque  = '" + NumRemolque.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_NumPuerta  = '" + NumPuerta.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_Observaciones  = '" + Observaciones.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_TipoTransporte  = '" + TipoTransporte.ToString().Trim().Replace("'", "''") + "'" + 
                            ", @Ore_PlacasUnidad  = '" + PlacasUnidad.ToString().Trim().Replace("'", "''") + "'" +
                            ", @Ore_RevisionCheckList = '" + RevisionCheckList.ToString() + "'" +
                            ", @Ore_EquipoSeguridad  = '" + EquipoSeguridad.ToString() + "'" +
                            ", @Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad.ToString() + "'" +
                            ", @Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad.ToString() + "'" +
                            ", @Ore_ResponsableInspeccion  = '" + ResponsableInspeccion.ToString().Replace("'", "''") + "'" +
                            ", @ID_Prioridad  = 0" +
                            ", @Error  = null" +
                            ", @ErrorDes = null" +
                            ", @MostrarLog = " + MostrarLog.ToString();
        loData.GetData(ref ds);
        return ds;
    }

    public DataSet CargaOrdenEmbarqueTodas()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenEmbarqueCab @Tipo  = 3 " +
                                                    ", @ID_OrdenEmbarque  = '" + ID_OrdenEmbarque.ToString().Trim() + "'" +
                                                    ", @ID_Incidencia  = '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim() + "'" +
                                                    ", @ID_Estatus  = '" + ID_Estatus.ToString().Trim() + "'" +
                                                    ", @ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim() + "'" +
                                                    ", @ID_Transportista  = '" + ID_Transportista.ToString().Trim() + "'" +
                                                    ", @Ore_Operador  = '" + Operador.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_Referencia  = '" + Referencia.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_FechaEmbarque  = '" + FechaEmbarque.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_FechaSalida  = '" + FechaSalida.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_NumECO  = '" + NumECO.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_NumTractor  = '" + NumTractor.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_NumRemolque  = '" + NumRemolque.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_NumPuerta  = '" + NumPuerta.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_Observaciones  = '" + Observaciones.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_TipoTransporte  = '" + TipoTransporte.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_PlacasUnidad  = '" + PlacasUnidad.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Ore_RevisionCheckList = '" + RevisionCheckList.ToString() + "'" +
                                                    ", @Ore_EquipoSeguridad  = '" + EquipoSeguridad.ToString() + "'" +
                                                    ", @Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad.ToString() + "'" +
                                                    ", @Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad.ToString() + "'" +
                                                    ", @Ore_ResponsableInspeccion  = '" + ResponsableInspeccion.ToString().Replace("'", "''") + "'" +
                                                    ", @ID_Prioridad  = 0" +
                                                    ", @Error  = null" +
                                                    ", @ErrorDes = null" +
                                                    ", @MostrarLog = 0";
        loData.GetData(ref ds);
        return ds;
    }

    public DataSet OrdenEmbarqueDesasociar()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenEmbarqueDesaciar @Tipo  = 1 " +
                                                    ", @ID_IncidenciaSalida = '" + ID_IncidenciaSalida.ToString().Trim().Replace("'", "''") + "'" +
                                                    ", @Error  = null" +
                                                    ", @ErrorDesc = null" +
                                                    ", @MostrarLog = 1";
        loData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Lists orders through sp_MELVIFEN_Mnt_OrdenEmbarque using Tipo, a date range, Color and
    /// ID_Estatus. A blank FechaInicio or FechaTermino becomes an unquoted NULL. Otherwise the text
    /// is parsed as dd/MM/yyyy, with the start pinned to 00:00 and the end to 23:59, and sent as
    /// 'yyyyMMdd HH:mm'. Text that does not parse yields DateTime.MinValue and is sent as '00010101
    /// 00:00' rather than NULL.
    /// </summary>
    public DataSet ConsultaMntEmbarqueCarga()
    {
        string lFechaInicio = "";
        string lFechaFin = "";
        // This local DataSet hides the ds field, so each call returns a new DataSet and leaves the
        // shared one untouched.
        DataSet ds = new DataSet();
    
        // Whitespace-only text counts as blank because of the Trim, so it takes the NULL branch.
        if (FechaInicio.ToString().Trim() != "")
        {
            // Input shaped DD/MM/YYYY is parsed as DD/MM/YYYY 00:00 and reformatted as YYYYMMDD
            // 00:00, putting year, month and day in that order.
            lFechaInicio = EvaluaFecha(FechaInicio, "00:00").ToString("yyyyMMdd HH:mm");
            // Quotes are added only on this branch, so the else branch can send NULL bare.
            lFechaInicio = "'" + lFechaInicio + "'";
        }
        else
        {
            lFechaInicio = "NULL";
        }

        if (FechaTermino.ToString().Trim() != "")
        {
            // The end value uses 23:59, the last whole minute that the HH:mm pattern can express.
            lFechaFin = EvaluaFecha(FechaTermino, "23:59").ToString("yyyyMMdd HH:mm");
            lFechaFin = "'" + lFechaFin + "'";
        }
        else
        {
            lFechaFin = "NULL";
        }

        loData.DataBase = BasedeDatos;
        // @Tipo and @ID_Estatus are sent as unquoted integers. Color has every single quote
        // removed, not doubled, before it is wrapped in quotes, so a'b is sent as 'ab'.
        loData.Sentencia = "Execute sp_MELVIFEN_Mnt_OrdenEmbarque " +
                           " @Tipo = " + Tipo.ToString().Trim() +
                           ", @FechaInicio = " + lFechaInicio.ToString().Trim() +
                           ", @FechaTermino = " + lFechaFin.ToString().Trim() +
                           ", @Color = '" + Color.ToString().Trim().Replace("'","") + "'" +
                           ", @ID_Estatus = " + ID_Estatus.ToString().Trim().Replace("'", "");
        loData.GetData(ref ds);
        return ds;
    }

    public DataSet CargaGrigSeguimientoOperacion()
    {
        string lFechaInicio = "";
        string lFechaFin = "";
        DataSet ds = new DataSet();

        if (FechaInicio.ToString().Trim() != "")
        {
            lFechaInicio = EvaluaFecha(FechaInicio, "00:00").ToString("yyyyMMdd HH:mm");
            lFechaInicio = "'" + lFechaInicio + "'";
        }
        else
        {
            lFechaInicio = "NULL";
        }

        if (FechaTermino.ToString().Trim() != "")
        {
            lFechaFin = EvaluaFecha(FechaTermino, "23:59").ToString("yyyyMMdd HH:mm");
            lFechaFin = "'" + lFechaFin + "'";
        }
        else
        {
            lFechaFin = "NULL";
        }

        loData.DataBase = BasedeDatos;
        // ID_Estatus is an int, so removing quotes from its text changes nothing, and it is sent
        // unquoted.
        loData.Sentencia = "Execute sp_MELVIFEN_Mnt_SeguimientoOperaciones " +
                           " @Tipo = NULL " +
                           ", @FechaInicio = " + lFechaInicio.ToString().Trim() +
                           ", @FechaTermino = " + lFechaFin.ToString().Trim() +
                           ", @Color = NULL" +
                           ", @ID_Estatus = " + ID_Estatus.ToString().Trim().Replace("'", "");
        loData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Joins a date string with a fixed time and parses the result against exactly dd/MM/yyyy
    /// HH:mm. Because the culture is CurrentCulture, the slash and colon in the pattern match that
    /// culture's date and time separators. Any failure, including a null _Fecha throwing on Trim,
    /// is caught and turned into DateTime.MinValue, so callers never get an exception from this
    /// method.
    /// </summary>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try
        {
            return DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm",
                                            System.Globalization.CultureInfo.CurrentCulture);
        }
        catch
        {
            return DateTime.MinValue;
        }
    }

    #region Propiedades
    public int Tipo
    {
        get { return m_Tipo; }
        set { m_Tipo = value; }
    }

    public int MostrarLog
    {
        get { return m_MostrarLog; }
        set { m_MostrarLog = value; }
    }

    public int ID_OrdenEmbarque
    {
        get { return m_ID_OrdenEmbarque; }
        set { m_ID_OrdenEmbarque = value; }
    }

    public int ID_Procedimiento
    {
        get { return m_ID_Procedimiento; }
        set { m_ID_Procedimiento = value; }
    }

    public int ID_Estatus
    {
        get { return m_ID_Estatus; }
        set { m_ID_Estatus = value; }
    }

    /// <summary>
    /// Auto-property that defaults to 0. Only GuardaOrdenEmbarque reads it, sending 0 or any
    /// negative value as NULL.
    /// </summary>
    public int ID_Puerta { get; set; }

    public int ID_PersonaMontacarguista
    {
        get { return m_ID_PersonaMontacarguista; }
        set { m_ID_PersonaMontacarguista = value; }
    }

    public int ID_PersonaResponsable
    {
        get { return m_ID_PersonaResponsable; }
        set { m_ID_PersonaResponsable = value; }
    }

    /// <summary>
    /// Follows the same rule as ID_Puerta: only the save call reads it, and it is sent as NULL
    /// unless positive.
    /// </summary>
    public int ID_VehiculoTipo { get; set; }

    public int ID_PersonaUsuario
    {
        get { return m_ID_PersonaUsuario; }
        set { m_ID_PersonaUsuario = value; }
    }

    public int ID_Transportista
    {
        get { return m_ID_Transportista; }
        set { m_ID_Transportista = value; }
    }

    /// <summary>
    /// All three sp_MELVIFEN_OrdenEmbarqueCab calls send this value trimmed and with its single
    /// quotes doubled.
    /// </summary>
    public string ID_Incidencia
    {
        get { return m_ID_Incidencia; }
        set { m_ID_Incidencia = value; }
    }

    /// <summary>
    /// The only input that OrdenEmbarqueDesasociar takes; no other method reads it.
    /// </summary>
    public string ID_IncidenciaSalida
    {
        get { return m_ID_IncidenciaSalida; }
        set { m_ID_IncidenciaSalida = value; }
    }

    public string Operador
    {
        get { return m_Operador; }
        set { m_Operador = value; }
    }

    public string Referencia
    {
        get { return m_Referencia; }
        set { m_Referencia = value; }
    }

    /// <summary>
    /// Date text for the header calls, sent trimmed exactly as typed; unlike FechaInicio, it is not
    /// parsed here.
    /// </summary>
    public string FechaSalida
    {
        get { return m_FechaSalida; }
        set { m_FechaSalida = value; }
    }

    public string FechaEmbarque
    {
        get { return m_FechaEmbarque; }
        set { m_FechaEmbarque = value; }
    }

    public string NumECO
    {
        get { return m_NumECO; }
        set { m_NumECO = value; }
    }

    public string NumTractor
    {
        get { return m_NumTractor; }
        set { m_NumTractor = value; }
    }

    public string NumRemolque
    {
        get { return m_NumRemolque; }
        set { m_NumRemolque = value; }
    }

    public string NumPuerta
    {
        get { return m_NumPuerta; }
        set { m_NumPuerta = value; }
    }

    public string Observaciones
    {
        get { return m_Observaciones; }
        set { m_Observaciones = value; }
    }

    public string TipoTransporte
    {
        get { return m_TipoTransporte; }
        set { m_TipoTransporte = value; }
    }

    public string PlacasUnidad
    {
        get { return m_PlacasUnidad; }
        set { m_PlacasUnidad = value; }
    }

    /// <summary>
    /// The only text value sent without Trim, so any surrounding spaces reach the procedure; its
    /// single quotes are still doubled.
    /// </summary>
    public string ResponsableInspeccion
    {
        get { return m_ResponsableInspeccion; }
        set { m_ResponsableInspeccion = value; }
    }

    /// <summary>
    /// Every header call sends the four checklist flags quoted, as True or False.
    /// </summary>
    public bool RevisionCheckList
    {
        get { return m_RevisionCheckList; }
        set { m_RevisionCheckList = value; }
    }

    public bool EquipoSeguridad
    {
        get { return m_EquipoSeguridad; }
        set { m_EquipoSeguridad = value; }
    }

    public bool RevisionExteriorUnidad
    {
        get { return m_RevisionExteriorUnidad; }
        set { m_RevisionExteriorUnidad = value; }
    }

    public bool RevisionInteriorUnidad
    {
        get { return m_RevisionInteriorUnidad; }
        set { m_RevisionInteriorUnidad = value; }
    }

    /// <summary>
    /// Must be set before calling any query method, since each one copies it into loData.DataBase.
    /// </summary>
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    /// <summary>
    /// Expected as dd/MM/yyyy, and blank text is sent as NULL. FechaTermino follows the same rule,
    /// with 23:59 as its time.
    /// </summary>
    public string FechaInicio
    {
        get { return sFechaInicio; }
        set { sFechaInicio = value; }
    }

    public string FechaTermino
    {
        get { return sFechaTermino; }
        set { sFechaTermino = value; }
    }

    /// <summary>
    /// Only ConsultaMntEmbarqueCarga reads this value, and it strips single quotes from it before
    /// sending.
    /// </summary>
    public string Color
    {
        get { return lI_Color; }
        set { lI_Color = value; }
    }
    #endregion

}
