/*
 * Maintains service-interval records in the database named by BasedeDatos, which starts empty and
 * must be set before any call. Guarda inserts or updates one record from the properties.
 * CargaCombo and MuestraCatPeriocidadServicios read rows back through the same listing procedure,
 * and ConsultaPeriocidad reads one record by ID_Periocidad. Every method fills the shared dsDatos
 * field and returns it. Guarda reports a rejection from the procedure through Error, but a
 * database exception reaches the caller.
 */
using System;
using System.Data;

public class cls_FHL_PeriocidadServicio
{
    DataAccess loData = new DataAccess();
    int m_ID_Periocidad = 0;
    int m_ID_Procedimiento = 0;
    int m_Id_VehiculoTipo = 0;
    int m_ID_TipoPeriocidad = 0;
    int m_pers_Kilometraje = 0;
    int m_pers_TiempoUnidad = 0;
    int m_pers_Tiempo = 0;
    /// <summary>
    /// Status defaults to 1 and the user id to 27; Guarda sends these values whenever the caller
    /// leaves them unset.
    /// </summary>
    int m_id_Estatus = 1;
    int m_id_PersonaUsuario = 27;
    int m_Id_Vehiculo = 0;
    string m_Observaciones = "";
    string m_BasedeDatos = "";
    string m_Error = "";
    DataSet dsDatos = new DataSet();
    /// <summary>
    /// All four semester dates start at the same fixed default, parsed from text under the current
    /// culture, and Guarda sends that value whenever a date is left unset.
    /// </summary>
    DateTime m_pers_FechaInicioSemestre1 = DateTime.Parse ("01/01/1900") ;
    DateTime m_pers_FechaInicioSemestre2 = DateTime.Parse ("01/01/1900") ;
    DateTime m_pers_FechaTerminoSemestre1 =DateTime.Parse ("01/01/1900") ;
    DateTime m_pers_FechaTerminoSemestre2 =DateTime.Parse ("01/01/1900");

   public cls_FHL_PeriocidadServicio(){}

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // Uses an empty filter, while MuestraCatPeriocidadServicios passes Observaciones as the
        // filter text.
        loData.Sentencia = "EXEC sp_FHL_Consulta_PeriocidadServicios ''";
        loData.GetData(ref dsDatos);
        return dsDatos;
    }
    public bool Guarda()
    {
        bool Correcto = false;
        loData.DataBase = BasedeDatos;
        // ID_Periocidad 0 makes the procedure create a record; any other value names the record to
        // update.
        if (ID_Periocidad == 0)
        {
            loData.Sentencia = "sp_FHL_PeriocidadServicioCab 0,";
        }
        else
            loData.Sentencia = "sp_FHL_PeriocidadServicioCab " + ID_Periocidad.ToString() + ",";
        // Arguments are positional: ID_Periocidad, ID_Procedimiento, Id_VehiculoTipo,
        // ID_TipoPeriocidad, pers_Kilometraje, pers_Tiempo, pers_TiempoUnidad, Observaciones,
        // id_Estatus, id_PersonaUsuario, Id_Vehiculo and the four semester dates, 15 in all.
        // pers_Tiempo comes before pers_TiempoUnidad here, unlike the property order, so keep this
        // order when editing.
        loData.Sentencia += ID_Procedimiento.ToString() + "," +
        Id_VehiculoTipo.ToString() + "," + ID_TipoPeriocidad.ToString() + "," +
        pers_Kilometraje.ToString() + "," +
        pers_Tiempo.ToString() + ",";
        loData.Sentencia += pers_TiempoUnidad.ToString() + ",'" +
        Observaciones.Trim().Replace("'", "''") + "'," +
        id_Estatus.ToString() + "," +
        id_PersonaUsuario.ToString()  + "," +
        Id_Vehiculo.ToString() +",'" +
        string.Format("{0:yyyyMMdd}", pers_FechaInicioSemestre1) + "','";
        loData.Sentencia += 
        string.Format("{0:yyyyMMdd}", pers_FechaInicioSemestre2) + "','" +
        string.Format("{0:yyyyMMdd}", pers_FechaTerminoSemestre1) + "','" +
        string.Format("{0:yyyyMMdd}", pers_FechaTerminoSemestre2) +"'";
        loData.GetData(ref dsDatos);
        // The first result row decides success: Error 0 succeeds, and any other value copies
        // Descripcion into Error and returns false.
        if (int.Parse(dsDatos.Tables[0].Rows[0]["Error"].ToString()) == 0)
        {
            if (ID_Periocidad == 0)
            {
                // For a new record the generated id is stored back, so a second Guarda call
                // updates that record instead of inserting another.
                ID_Periocidad = int.Parse(dsDatos.Tables[0].Rows[0]["ID_Periocidad"].ToString());
            }
            Correcto = true;
        }
        else
        {
            Error = dsDatos.Tables[0].Rows[0]["Descripcion"].ToString();
        }
        return Correcto;
    }
    public DataSet MuestraCatPeriocidadServicios()
    {
        loData.DataBase = BasedeDatos;
        // Observaciones is the filter text here and must not be null.
        loData.Sentencia = "sp_FHL_Consulta_PeriocidadServicios '" + Observaciones.Trim().Replace("'", "''") + "'" ;
        loData.GetData(ref dsDatos);
        return dsDatos;
    }
    public DataSet ConsultaPeriocidad()
    {
        loData.DataBase = BasedeDatos;
        // Looks up a single record by ID_Periocidad; the trailing empty string adds nothing to the
        // statement.
        loData.Sentencia = " EXEC sp_FHL_ConsultaPeriodicadxID " + ID_Periocidad.ToString() + "";
        loData.GetData(ref dsDatos);
        return dsDatos;
    }
    public string BasedeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }
    public string Error
    {
        get { return m_Error; }
        set { m_Error= value; }
    }
    public int id_Estatus
    {
        get { return m_id_Estatus; }
        set { m_id_Estatus = value; }
    }
    public int id_PersonaUsuario
    {
        get { return m_id_PersonaUsuario; }
        set { m_id_PersonaUsuario = value; }
    }
    public int ID_Periocidad
    {
        get { return m_ID_Periocidad; }
        set { m_ID_Periocidad = value; }
    }
    public int ID_Procedimiento
    {
        get { return m_ID_Procedimiento; }
        set { m_ID_Procedimiento = value; }
    }
    public int Id_VehiculoTipo
    {
        get { return m_Id_VehiculoTipo; }
        set { m_Id_VehiculoTipo = value; }
    }
    public int Id_Vehiculo
    {
        get { return m_Id_Vehiculo; }
        set { m_Id_Vehiculo = value; }
    }
    public int ID_TipoPeriocidad
    {
        get { return m_ID_TipoPeriocidad; }
        set { m_ID_TipoPeriocidad = value; }
    }
    public string Observaciones
    {
        get { return m_Observaciones; }
        set { m_Observaciones = value; }
    }
    public int pers_Tiempo
    {
        get { return m_pers_Tiempo; }
        set { m_pers_Tiempo = value; }
    }
    public int pers_Kilometraje
    {
        get { return m_pers_Kilometraje; }
        set { m_pers_Kilometraje = value; }
    }
    public int pers_TiempoUnidad
    {
        get { return m_pers_TiempoUnidad; }
        set { m_pers_TiempoUnidad = value; }
    }
    public DateTime pers_FechaInicioSemestre1
    {
        get { return m_pers_FechaInicioSemestre1; }
        set { m_pers_FechaInicioSemestre1 = value; }
    }
    public DateTime pers_FechaInicioSemestre2
    {
        get { return m_pers_FechaInicioSemestre2; }
        set { m_pers_FechaInicioSemestre2 = value; }
    }
    public DateTime pers_FechaTerminoSemestre1
    {
        get { return m_pers_FechaTerminoSemestre1; }
        set { m_pers_FechaTerminoSemestre1 = value; }
    }
    public DateTime pers_FechaTerminoSemestre2
    {
        get { return m_pers_FechaTerminoSemestre2; }
        set { m_pers_FechaTerminoSemestre2 = value; }
    }
}
