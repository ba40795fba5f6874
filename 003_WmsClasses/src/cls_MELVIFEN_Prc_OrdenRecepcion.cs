/*
 * Builds EXECUTE statements for sp_MELVIFEN_OrdenRecepcionCab and sp_MELVIFEN_Mnt_OrdenRecepcion
 * from the values held in this object's properties, runs them and returns the resulting DataSet. A
 * caller sets BasedeDatos and the relevant properties first, then calls one query method, which
 * reads those properties at call time and does not change them. Six methods put their text in the
 * shared DataAccess field loData and return the shared field ds. ConsultaMntRecepcion also uses
 * loData but fills a local DataSet, and Consulta_OrdenRecepcion_SinEntrada goes through the base
 * class instead. Text values become quoted SQL literals after SqlTexto doubles their single
 * quotes.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Derives from clsFHL_ClaseBase. Only Consulta_OrdenRecepcion_SinEntrada uses the inherited
/// members BaseDeDatos, Sentencia, validarParametro, RemoverUltimaComa and GeneraSet; every other
/// query goes through loData.
/// </summary>
public class cls_MELVIFEN_Prc_OrdenRecepcion : clsFHL_ClaseBase
{
    public cls_MELVIFEN_Prc_OrdenRecepcion()
    {
    }
    #region Propiedades
    
    private int m_Tipo;
    private int m_ID_OrdenRecepcion;
    private int m_ID_Procedimiento;
    private int m_ID_Estatus;
    private int m_ID_PersonaUsuario;
    private int m_ID_Transportista;
    private int m_MostrarLog;
    /// <summary>
    /// These two start at 0, and the save methods turn 0 or any negative value into an unquoted
    /// NULL. ID_PersonaResponsable is sent by both save methods, ID_PersonaMontacarguista only by
    /// GuardaOrdenRecepcion.
    /// </summary>
    private int m_ID_PersonaResponsable = 0;
    private int m_ID_PersonaMontacarguista = 0;
    /// <summary>
    /// Each flag reaches the procedure as the quoted text 'True' or 'False' produced by
    /// Boolean.ToString, in every OrdenRecepcionCab call.
    /// </summary>
    private Boolean m_RevisionCheckList = false;
    private Boolean m_EquipoSeguridad = false;
    private Boolean m_RevisionExteriorUnidad = false;
    private Boolean m_RevisionInteriorUnidad = false;
    /// <summary>
    /// String fields start as empty strings because the builders call ToString().Trim() on them
    /// with no null check. Assigning null to one of these properties makes those calls throw
    /// NullReferenceException.
    /// </summary>
    private String m_ID_Incidencia = "";
    private String m_Operador = "";
    private String m_Referencia = "";
    private String m_FechaLlegada = "";
    private String m_FechaDescarga = "";
    private String m_NumECO = "";
    private String m_NumTractor = "";
    private String m_NumRemolque = "";
    private String m_NumPuerta = "";
    private String m_Observaciones = "";
    private String m_TipoTransporte = "";
    private String m_PlacasUnidad = "";
    private String m_ResponsableInspeccion = "";
    /// <summary>
    /// Target database name. Each query method copies it to loData.DataBase or to the inherited
    /// BaseDeDatos before building its statement, so it must be set before the call.
    /// </summary>
    private String lSt_DataBase = "";
    /// <summary>
    /// ConsultaMntRecepcion expects these two in dd/MM/yyyy form and converts them, while
    /// Consulta_OrdenRecepcion_SinEntrada hands the raw text to validarParametro.
    /// </summary>
    private String sFechaInicio = "";
    private String sFechaTermino = "";
    /// <summary>
    /// Used only by the two Mnt_OrdenRecepcion queries. ConsultaMntRecepcion strips single quotes
    /// from it instead of doubling them.
    /// </summary>
    private String lI_Color = "";
    private String m_NumeroTracking = "";
    /// <summary>
    /// Shared result set. The six OrdenRecepcionCab methods pass this same instance to GetData and
    /// return it, so two results from one object can be the same DataSet reference.
    /// </summary>
    DataSet ds = new DataSet();
    /// <summary>
    /// A single DataAccess is reused by every call except Consulta_OrdenRecepcion_SinEntrada. Each
    /// method overwrites its DataBase and Sentencia before GetData, so afterwards it holds the last
    /// call's statement.
    /// </summary>
    DataAccess loData = new DataAccess();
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
        public int ID_OrdenRecepcion
        {
            get { return m_ID_OrdenRecepcion; }
            set { m_ID_OrdenRecepcion = value; }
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
        public int ID_Puerta { set; get; }
        public int ID_PersonaResponsable
        {
            get { return m_ID_PersonaResponsable; }
            set { m_ID_PersonaResponsable = value; }
        }
        public int ID_PersonaMontacarguista
        {
            get { return m_ID_PersonaMontacarguista; }
            set { m_ID_PersonaMontacarguista = value; }
        }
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
        public String ID_Incidencia
        {
            get { return m_ID_Incidencia; }
            set { m_ID_Incidencia = value; }
        }
        public String Operador
        {
            get { return m_Operador; }
            set { m_Operador = value; }
        }
        public String Referencia
        {
            get { return m_Referencia; }
            set { m_Referencia = value; }
        }
        public String FechaLlegada
        {
            get { return m_FechaLlegada; }
            set { m_FechaLlegada = value; }
        }
        public String FechaDescarga
        {
            get { return m_FechaDescarga; }
            set { m_FechaDescarga = value; }
        }
        /// <summary>
        /// Unlike the other date fields, this auto-property starts as null. The save methods send
        /// NULL when it is null or blank, and otherwise send the untrimmed text in quotes.
        /// </summary>
        public String FechaDescargaTermino { get; set; }
        public String NumECO
        {
            get { return m_NumECO; }
            set { m_NumECO = value; }
        }
        public String NumTractor
        {
            get { return m_NumTractor; }
            set { m_NumTractor = value; }
        }
        public String NumRemolque
        {
            get { return m_NumRemolque; }
            set { m_NumRemolque = value; }
        }
        public String NumPuerta
        {
            get { return m_NumPuerta; }
            set { m_NumPuerta = value; }
        }
        public String Observaciones
        {
            get { return m_Observaciones; }
            set { m_Observaciones = value; }
        }
        public String TipoTransporte
        {
            get { return m_TipoTransporte; }
            set { m_TipoTransporte = value; }
        }
        public String PlacasUnidad
        {
            get { return m_PlacasUnidad; }
            set { m_PlacasUnidad = value; }
        }
        public String ResponsableInspeccion
        {
            get { return m_ResponsableInspeccion; }
            set { m_ResponsableInspeccion = value; }
        }
        public Boolean RevisionCheckList
        {
            get { return m_RevisionCheckList; }
            set { m_RevisionCheckList = value; }
        }
        public Boolean EquipoSeguridad
        {
            get { return m_EquipoSeguridad; }
            set { m_EquipoSeguridad = value; }
        }
        public Boolean RevisionExteriorUnidad
        {
            get { return m_RevisionExteriorUnidad; }
            set { m_RevisionExteriorUnidad = value; }
        }
        public Boolean RevisionInteriorUnidad
        {
            get { return m_RevisionInteriorUnidad; }
            set { m_RevisionInteriorUnidad = value; }
        }
        public String BasedeDatos
        {
            get { return lSt_DataBase; }
            set { lSt_DataBase = value; }
        }
        public String FechaInicio
        {
            get { return sFechaInicio; }
            set { sFechaInicio = value; }
        }
        public String FechaTermino
        {
            get { return sFechaTermino; }
            set { sFechaTermino = value; }
        }
        public String Color
        {
            get { return lI_Color; }
            set { lI_Color = value; }
        }
        /// <summary>
        /// These two start as null and are passed only by Consulta_OrdenRecepcion_SinEntrada.
        /// </summary>
        public String ID_Incidencia_OR { get; set; }
        public String ID_Incidencia_OE { get; set; }
        /// <summary>
        /// Passed only by Consulta_OrdenRecepcion_SinEntrada, where 0 becomes an empty string
        /// before validarParametro sees it.
        /// </summary>
        public int ID_Estatus_OR { get; set; }
        /// <summary>
        /// Passed as it is, 0 included, and only by Consulta_OrdenRecepcion_SinEntrada.
        /// </summary>
        public int Muestra_Todo { get; set; }
        public String NumeroTracking
        {
            get { return m_NumeroTracking; }
            set { m_NumeroTracking = value; }
        }

        #endregion Propiedades

    /// <summary>
    /// Duplica las comillas simples para usar el valor dentro de un literal SQL
    /// </summary>
    private static string SqlTexto(string valor)
    {
        // Doubling keeps a quote inside the literal, so a'b is written as 'a''b' in the statement.
        // A null input returns null, which string concatenation then writes as nothing.
        return valor == null ? null : valor.Replace("'", "''");
    }

    public DataSet GuardaOrdenRecepcionCIL()
    {
        loData.DataBase = BasedeDatos;
        // Integer ids are written as quoted text such as '15'. The exception is the optional ids,
        // which go unquoted or as NULL when 0 or below, so ID_Puerta 0 yields the fragment
        // @ID_Puerta  = NULL followed by a comma.
        loData.Sentencia =
                       "EXECUTE sp_MELVIFEN_OrdenRecepcionCab " +
                       "@Tipo  = 2 , " +
                       "@ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim() + "', " +
                       "@ID_Incidencia  = '" + SqlTexto(ID_Incidencia.ToString().Trim()) + "', " +
                       "@ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim() + "', " +
                       "@ID_Puerta  = " + (ID_Puerta <= 0 ? "NULL" : ID_Puerta.ToString()) + ", " +
                       "@ID_PersonaResponsable  = " + (ID_PersonaResponsable <= 0 ? "NULL" : ID_PersonaResponsable.ToString()) + ", " +
                       "@ID_VehiculoTipo  = " + (ID_VehiculoTipo <= 0 ? "NULL" : ID_VehiculoTipo.ToString()) + ", " +
                       "@ID_Estatus  = '" + ID_Estatus.ToString().Trim() + "', " +
                       "@ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim() + "', " +
                       "@ID_Transportista  = '" + ID_Transportista.ToString().Trim() + "', " +
                       "@Ore_Operador  = '" + SqlTexto(Operador.ToString().Trim()) + "', " +
                       "@Ore_Referencia  = '" + SqlTexto(Referencia.ToString().Trim()) + "', " +
                       "@Ore_FechaLlegada  = '" + SqlTexto(FechaLlegada.ToString().Trim()) + "', " +
                       "@Ore_FechaDescarga  = '" + SqlTexto(FechaDescarga.ToString().Trim()) + "', " +
                       "@Ore_FechaDescargaTermino = " + ((FechaDescargaTermino == null || FechaDescargaTermino.Trim().Length == 0) ? "NULL" : "'" + SqlTexto(FechaDescargaTermino) + "'") + ", " +
                       "@Ore_NumECO  = '" + SqlTexto(NumECO.ToString().Trim()) + "', " +
                       "@Ore_NumTractor  = '" + SqlTexto(NumTractor.ToString().Trim()) + "', " +
                       "@Ore_NumRemolque  = '" + SqlTexto(NumRemolque.ToString().Trim()) + "', " +
                       "@Ore_NumPuerta  = '" + SqlTexto(NumPuerta.ToString().Trim()) + "', " +
                       "@Ore_Observaciones  = '" + SqlTexto(Observaciones.ToString().Trim()) + "', " +
                       "@Ore_TipoTransporte  = '" + SqlTexto(TipoTransporte.ToString().Trim()) + "', " +
                       "@Ore_PlacasUnidad  = '" + SqlTexto(PlacasUnidad.ToString().Trim()) + "', " +
                       "@Ore_RevisionCheckList = '" + RevisionCheckList.ToString() + "', " +
                       "@Ore_EquipoSeguridad  = '" + EquipoSeguridad.ToString() + "', " +
                       "@Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad.ToString() + "', " +
                       "@Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad.ToString() + "', " +
                       "@Ore_ResponsableInspeccion  = '" + SqlTexto(ResponsableInspeccion.ToString()) + "', " +
                       "@ID_Prioridad  = 0, " +
                       "@Error  = null, " +
                       "@ErrorDes = null, " +
                       "@MostrarLog = " + MostrarLog.ToString() + ", " +
                       "@NumeroTracking  = '" + SqlTexto(NumeroTracking.ToString()) + "'";

        // GetData receives ds by reference and may replace the field with another DataSet, so the
        // method returns whatever ds refers to afterwards.
        loData.GetData(ref ds);
        return ds;
    }

    public DataSet CargaOrdenRecepcionTodasCIL()
    {
        loData.DataBase = BasedeDatos;
        // Every text field except ResponsableInspeccion and NumeroTracking is trimmed before
        // escaping, so leading or trailing spaces survive only in those two.
        loData.Sentencia =
                       "EXECUTE sp_MELVIFEN_OrdenRecepcionCab " +
                       "@Tipo  = 3 , " +
                       "@ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim() + "', " +
                       "@ID_Incidencia  = '" + SqlTexto(ID_Incidencia.ToString().Trim()) + "', " +
                       "@ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim() + "', " +
                       "@ID_Estatus  = '" + ID_Estatus.ToString().Trim() + "', " +
                       "@ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim() + "', " +
                       "@ID_Transportista  = '" + ID_Transportista.ToString().Trim() + "', " +
                       "@Ore_Operador  = '" + SqlTexto(Operador.ToString().Trim()) + "', " +
                       "@Ore_Referencia  = '" + SqlTexto(Referencia.ToString().Trim()) + "', " +
                       "@Ore_FechaLlegada  = '" + SqlTexto(FechaLlegada.ToString().Trim()) + "', " +
                       "@Ore_FechaDescarga  = '" + SqlTexto(FechaDescarga.ToString().Trim()) + "', " +
                       "@Ore_NumECO  = '" + SqlTexto(NumECO.ToString().Trim()) + "', " +
                       "@Ore_NumTractor  = '" + SqlTexto(NumTractor.ToString().Trim()) + "', " +
                       "@Ore_NumRemolque  = '" + SqlTexto(NumRemolque.ToString().Trim()) + "', " +
                       "@Ore_NumPuerta  = '" + SqlTexto(NumPuerta.ToString().Trim()) + "', " +
                       "@Ore_Observaciones  = '" + SqlTexto(Observaciones.ToString().Trim()) + "', " +
                       "@Ore_TipoTransporte  = '" + SqlTexto(TipoTransporte.ToString().Trim()) + "', " +
                       "@Ore_PlacasUnidad  = '" + SqlTexto(PlacasUnidad.ToString().Trim()) + "', " +
                       "@Ore_RevisionCheckList = '" + RevisionCheckList.ToString() + "', " +
                       "@Ore_EquipoSeguridad  = '" + EquipoSeguridad.ToString() + "', " +
                       "@Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad.ToString() + "', " +
                       "@Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad.ToString() + "', " +
                       "@Ore_ResponsableInspeccion  = '" + SqlTexto(ResponsableInspeccion.ToString()) + "', " +
                       "@ID_Prioridad  = 0, " +
                       "@Error  = null, " +
                       "@ErrorDes = null, " +
                       "@MostrarLog = 0, " +
                       "@NumeroTracking  = '" + SqlTexto(NumeroTracking.ToString()) + "'";

        loData.GetData(ref ds);
        return ds;
    }

    public DataSet CargaOrdenRecepcionCIL()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia =
            "EXECUTE sp_MELVIFEN_OrdenRecepcionCab " +
            "@Tipo  = 1 , " +
            "@ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim() + "', " +
            "@ID_Incidencia  = '" + SqlTexto(ID_Incidencia.ToString().Trim()) + "', " +
            "@ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim() + "', " +
            "@ID_Estatus  = '" + ID_Estatus.ToString().Trim() + "', " +
            "@ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim() + "', " +
            "@ID_Transportista  = '" + ID_Transportista.ToString().Trim() + "', " +
            "@Ore_Operador  = '" + SqlTexto(Operador.ToString().Trim()) + "', " +
            "@Ore_Referencia  = '" + SqlTexto(Referencia.ToString().Trim()) + "', " +
            "@Ore_FechaLlegada  = '" + SqlTexto(FechaLlegada.ToString().Trim()) + "', " +
            "@Ore_FechaDescarga  = '" + SqlTexto(FechaDescarga.ToString().Trim()) + "', " +
            "@Ore_NumECO  = '" + SqlTexto(NumECO.ToString().Trim()) + "', " +
            "@Ore_NumTractor  = '" + SqlTexto(NumTractor.ToString().Trim()) + "', " +
            "@Ore_NumRemolque  = '" + SqlTexto(NumRemolque.ToString().Trim()) + "', " +
            "@Ore_NumPuerta  = '" + SqlTexto(NumPuerta.ToString().Trim()) + "', " +
            "@Ore_Observaciones  = '" + SqlTexto(Observaciones.ToString().Trim()) + "', " +
            "@Ore_TipoTransporte  = '" + SqlTexto(TipoTransporte.ToString().Trim()) + "', " +
            "@Ore_PlacasUnidad  = '" + SqlTexto(PlacasUnidad.ToString().Trim()) + "', " +
            "@Ore_RevisionCheckList = '" + RevisionCheckList.ToString() + "', " +
            "@Ore_EquipoSeguridad  = '" + EquipoSeguridad.ToString() + "', " +
            "@Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad.ToString() + "', " +
            "@Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad.ToString() + "', " +
            "@Ore_ResponsableInspeccion  = '" + SqlTexto(ResponsableInspeccion.ToString()) + "', " +
            "@ID_Prioridad  = 0, " +
            "@Error  = null, " +
            "@ErrorDes = null, " +
            "@MostrarLog = " + MostrarLog.ToString() + ", " +
            "@NumeroTracking  = '" + SqlTexto(NumeroTracking.ToString()) + "'";

        loData.GetData(ref ds);
        return ds;
    }

    public DataSet CargaOrdenRecepcion()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia =
            "EXECUTE sp_MELVIFEN_OrdenRecepcionCab " +
            "@Tipo  = 1 , " +
            "@ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim() + "', " +
            "@ID_Incidencia  = '" + SqlTexto(ID_Incidencia.ToString().Trim()) + "', " +
            "@ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim() + "', " +
            "@ID_Estatus  = '" + ID_Estatus.ToString().Trim() + "', " +
            "@ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim() + "', " +
            "@ID_Transportista  = '" + ID_Transportista.ToString().Trim() + "', " +
            "@Ore_Operador  = '" + SqlTexto(Operador.ToString().Trim()) + "', " +
            "@Ore_Referencia  = '" + SqlTexto(Referencia.ToString().Trim()) + "', " +
            "@Ore_FechaLlegada  = '" + SqlTexto(FechaLlegada.ToString().Trim()) + "', " +
            "@Ore_FechaDescarga  = '" + SqlTexto(FechaDescarga.ToString().Trim()) + "', " +
            "@Ore_NumECO  = '" + SqlTexto(NumECO.ToString().Trim()) + "', " +
            "@Ore_NumTractor  = '" + SqlTexto(NumTractor.ToString().Trim()) + "', " +
            "@Ore_NumRemolque  = '" + SqlTexto(NumRemolque.ToString().Trim()) + "', " +
            "@Ore_NumPuerta  = '" + SqlTexto(NumPuerta.ToString().Trim()) + "', " +
            "@Ore_Observaciones  = '" + SqlTexto(Observaciones.ToString().Trim()) + "', " +
            "@Ore_TipoTransporte  = '" + SqlTexto(TipoTransporte.ToString().Trim()) + "', " +
            "@Ore_PlacasUnidad  = '" + SqlTexto(PlacasUnidad.ToString().Trim()) + "', " +
            "@Ore_RevisionCheckList = '" + RevisionCheckList.ToString() + "', " +
            "@Ore_EquipoSeguridad  = '" + EquipoSeguridad.ToString() + "', " +
            "@Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad.ToString() + "', " +
            "@Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad.ToString() + "', " +
            "@Ore_ResponsableInspeccion  = '" + SqlTexto(ResponsableInspeccion.ToString()) + "', " +
            "@ID_Prioridad  = 0, " +
            "@Error  = null, " +
            "@ErrorDes = null, " +
            "@MostrarLog = " + MostrarLog.ToString();

        loData.GetData(ref ds);
        return ds;
    }

    public DataSet GuardaOrdenRecepcion()
    {
        loData.DataBase = BasedeDatos;
        // Every argument is passed by name, so fragments can be reordered, but each fragment
        // except the last must end with a comma and space.
        loData.Sentencia =
                       "EXECUTE sp_MELVIFEN_OrdenRecepcionCab " +
                       "@Tipo  = 2 , " +
                       "@ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim() + "', " +
                       "@ID_Incidencia  = '" + SqlTexto(ID_Incidencia.ToString().Trim()) + "', " +
                       "@ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim() + "', " +
                       "@ID_Puerta  = " + (ID_Puerta <= 0 ? "NULL" : ID_Puerta.ToString()) + ", " +
                       "@ID_PersonaResponsable  = " + (ID_PersonaResponsable <= 0 ? "NULL" : ID_PersonaResponsable.ToString()) + ", " +
                       "@ID_PersonaMontacarguista  = " + (ID_PersonaMontacarguista <= 0 ? "NULL" : ID_PersonaMontacarguista.ToString()) + ", " +
                       "@ID_VehiculoTipo  = " + (ID_VehiculoTipo <= 0 ? "NULL" : ID_VehiculoTipo.ToString()) + ", " +
                       "@ID_Estatus  = '" + ID_Estatus.ToString().Trim() + "', " +
                       "@ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim() + "', " +
                       "@ID_Transportista  = '" + ID_Transportista.ToString().Trim() + "', " +
                       "@Ore_Operador  = '" + SqlTexto(Operador.ToString().Trim()) + "', " +
                       "@Ore_Referencia  = '" + SqlTexto(Referencia.ToString().Trim()) + "', " +
                       "@Ore_FechaLlegada  = '" + SqlTexto(FechaLlegada.ToString().Trim()) + "', " +
                       "@Ore_FechaDescarga  = '" + SqlTexto(FechaDescarga.ToString().Trim()) + "', " +
                       "@Ore_FechaDescargaTermino = " + ((FechaDescargaTermino == null || FechaDescargaTermino.Trim().Length == 0) ? "NULL" : "'" + SqlTexto(FechaDescargaTermino) + "'") + ", " +
                       "@Ore_NumECO  = '" + SqlTexto(NumECO.ToString().Trim()) + "', " +
                       "@Ore_NumTractor  = '" + SqlTexto(NumTractor.ToString().Trim()) + "', " +
                       "@Ore_NumRemolque  = '" + SqlTexto(NumRemolque.ToString().Trim()) + "', " +
                       "@Ore_NumPuerta  = '" + SqlTexto(NumPuerta.ToString().Trim()) + "', " +
                       "@Ore_Observaciones  = '" + SqlTexto(Observaciones.ToString().Trim()) + "', " +
                       "@Ore_TipoTransporte  = '" + SqlTexto(TipoTransporte.ToString().Trim()) + "', " +
                       "@Ore_PlacasUnidad  = '" + SqlTexto(PlacasUnidad.ToString().Trim()) + "', " +
                       "@Ore_RevisionCheckList = '" + RevisionCheckList.ToString() + "', " +
                       "@Ore_EquipoSeguridad  = '" + EquipoSeguridad.ToString() + "', " +
                       "@Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad.ToString() + "', " +
                       "@Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad.ToString() + "', " +
                       "@Ore_ResponsableInspeccion  = '" + SqlTexto(ResponsableInspeccion.ToString()) + "', " +
                       "@ID_Prioridad  = 0, " +
                       "@Error  = null, " +
                       "@ErrorDes = null, " +
                       "@MostrarLog = " + MostrarLog.ToString();

        loData.GetData(ref ds);
        return ds;
    }

    public DataSet CargaOrdenRecepcionTodas()
    {
        loData.DataBase = BasedeDatos;
        // The verbatim @-strings change nothing here because no fragment contains a backslash or a
        // doubled quote. The @ inside the text is the T-SQL parameter marker.
        loData.Sentencia =
                       @"EXECUTE sp_MELVIFEN_OrdenRecepcionCab " + 
                       @"@Tipo = 3 , " +
                       @"@ID_OrdenRecepcion = '" + ID_OrdenRecepcion.ToString().Trim() + "', " +
                       @"@ID_Incidencia = '" + SqlTexto(ID_Incidencia.ToString().Trim()) + "', " +
                       @"@ID_Procedimiento = '" + ID_Procedimiento.ToString().Trim() + "', " +
                       @"@ID_Estatus = '" + ID_Estatus.ToString().Trim() + "', " +
                       @"@ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "', " +
                       @"@ID_Transportista = '" + ID_Transportista.ToString().Trim() + "', " +
                       @"@Ore_Operador = '" + SqlTexto(Operador.ToString().Trim()) + "', " +
                       @"@Ore_Referencia = '" + SqlTexto(Referencia.ToString().Trim()) + "', " +
                       @"@Ore_FechaLlegada = '" + SqlTexto(FechaLlegada.ToString().Trim()) + "', " +
                       @"@Ore_FechaDescarga = '" + SqlTexto(FechaDescarga.ToString().Trim()) + "', " +
                       @"@Ore_NumECO = '" + SqlTexto(NumECO.ToString().Trim()) + "', " +
                       @"@Ore_NumTractor = '" + SqlTexto(NumTractor.ToString().Trim()) + "', " +
                       @"@Ore_NumRemolque = '" + SqlTexto(NumRemolque.ToString().Trim()) + "', " +
                       @"@Ore_NumPuerta = '" + SqlTexto(NumPuerta.ToString().Trim()) + "', " +
                       @"@Ore_Observaciones = '" + SqlTexto(Observaciones.ToString().Trim()) + "', " +
                       @"@Ore_TipoTransporte = '" + SqlTexto(TipoTransporte.ToString().Trim()) + "', " +
                       @"@Ore_PlacasUnidad = '" + SqlTexto(PlacasUnidad.ToString().Trim()) + "', " +
                       @"@Ore_RevisionCheckList = '" + RevisionCheckList.ToString() + "', " +
                       @"@Ore_EquipoSeguridad = '" + EquipoSeguridad.ToString() + "', " +
                       @"@Ore_RevisionExteriorUnidad = '" + RevisionExteriorUnidad.ToString() + "', " +
                       @"@Ore_RevisionInteriorUnidad = '" + RevisionInteriorUnidad.ToString() + "', " +
                       @"@Ore_ResponsableInspeccion = '" + SqlTexto(ResponsableInspeccion.ToString()) + "', " +
                       @"@ID_Prioridad = 0, " +
                       @"@Error = null, " +
                       @"@ErrorDes = null, " +
                       @"@MostrarLog = 0";

        loData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Queries sp_MELVIFEN_Mnt_OrdenRecepcion over a date window built from FechaInicio and
    /// FechaTermino, with Tipo, Color, ID_Estatus and the session user.
    /// </summary>
    public DataSet ConsultaMntRecepcion()
    {
        String FechaI = "";
        String FechaT = "";
        // This local hides the ds field, so the shared DataSet is not touched and each call
        // returns a new DataSet.
        DataSet ds = new DataSet();

        //Valida la Fecha Inicio
        if (FechaInicio.ToString().Trim() != "")
        {
            // The start date is pinned to 00:00 and rendered as yyyyMMdd HH:mm. A date EvaluaFecha
            // cannot parse comes back as DateTime.MinValue and is sent as '00010101 00:00' rather
            // than raising an error.
            FechaI = EvaluaFecha(FechaInicio, "00:00").ToString("yyyyMMdd HH:mm");
            FechaI = "'" + FechaI + "'";
        }
        else
        {
            // A blank or whitespace-only date becomes the unquoted SQL NULL.
            FechaI = "NULL";
        }

        //Valida la Fecha Termino
        if (FechaTermino.ToString().Trim() != "")
        {
            // The end date uses 23:59, so the same dd/MM/yyyy on both sides gives a window from
            // 00:00 to 23:59 of that day.
            FechaT = EvaluaFecha(FechaTermino, "23:59").ToString("yyyyMMdd HH:mm");
            FechaT = "'" + FechaT + "'";
        }
        else
        {
            FechaT = "NULL";
        }


        loData.DataBase = BasedeDatos;
        // Tipo and ID_Estatus go in unquoted, and Color goes inside quotes with its own quotes
        // removed. @ID_PersonaUsuario comes from the ASP.NET session key ID_Persona rather than
        // from the ID_PersonaUsuario property, and a missing session or key makes ToString throw
        // NullReferenceException.
        loData.Sentencia = "Execute sp_MELVIFEN_Mnt_OrdenRecepcion " +
                        " @Tipo = " + Tipo.ToString().Trim() +
                        ", @FechaInicio = " + FechaI.ToString().Trim() +
                        ", @FechaTermino = " + FechaT.ToString().Trim() +
                        ", @Color = '" + Color.ToString().Trim().Replace("'", "") + "'" +
                        ", @ID_Estatus = " + ID_Estatus.ToString().Trim().Replace("'", "") +
                        ", @ID_PersonaUsuario = " + System.Web.HttpContext.Current.Session["ID_Persona"].ToString();

        loData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Generar fecha valida
    /// </summary>
    /// <param name="_Fecha">Ingresar fecha en formato dd/MM/yyyy</param>
    /// <param name="_Hora">Ingresar hora en formato HH:mm</param>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        // ParseExact needs the text to match dd/MM/yyyy HH:mm. Because CurrentCulture is passed,
        // the slash and colon stand for that culture's date and time separators.
        try
        {
            //Generamos y devolvemos fecha
            return DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
        }
        catch
        {
            // Any parse failure, including a null _Fecha whose Trim throws inside the try, yields
            // DateTime.MinValue, so callers always get a date back.
            return DateTime.MinValue;
        }
    }


    /// <summary>
    /// Builds the sp_MELVIFEN_Mnt_OrdenRecepcion call through the base class helpers instead of
    /// loData. On top of the ConsultaMntRecepcion inputs it adds ID_Incidencia_OE,
    /// ID_Incidencia_OR, ID_Estatus_OR and Muestra_Todo.
    /// </summary>
    public DataSet Consulta_OrdenRecepcion_SinEntrada(){
        // BaseDeDatos is the inherited member, distinct from this class's BasedeDatos property,
        // which is copied into it here.
        BaseDeDatos = BasedeDatos;
        // Dates reach validarParametro as raw text, not through EvaluaFecha, and a status of 0 is
        // passed as an empty string rather than "0". The concatenated fragments then pass through
        // RemoverUltimaComa.
        Sentencia =
            "exec sp_MELVIFEN_Mnt_OrdenRecepcion " +
            RemoverUltimaComa(
                validarParametro("@Tipo", Tipo.ToString(), false) +
                validarParametro("@ID_PersonaUsuario", System.Web.HttpContext.Current.Session["ID_Persona"].ToString(), false)+
                validarParametro("@FechaInicio", FechaInicio, true) +
                validarParametro("@FechaTermino" , FechaTermino, true) +
                validarParametro("@Color"        , Color        , true) +
                validarParametro("@ID_Incidencia_OE", ID_Incidencia_OE, true) +
                validarParametro("@ID_Incidencia_OR", ID_Incidencia_OR, true) +
                validarParametro("@ID_Estatus", ID_Estatus.ToString() == "0" ? "" : ID_Estatus.ToString(), false) +
                validarParametro("@ID_Estatus_OR", ID_Estatus_OR.ToString() == "0" ? "" : ID_Estatus_OR.ToString(), false) +
                validarParametro("@Muestra_Todo", Muestra_Todo.ToString(), false)
                );
        // Returns the DataSet from GeneraSet, so neither the ds field nor loData is involved.
        return GeneraSet();
    }
	}
