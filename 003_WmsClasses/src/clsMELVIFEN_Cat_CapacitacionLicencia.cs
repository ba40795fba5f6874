/*
 * Wraps the stored procedure sp_MELVIFEN_CapacitacionLicencia, whose @tipo argument selects the
 * operation: 0 for the load, 1 for the save and 2 for the combo list. Callers set BasedeDatos and
 * the property values first, then call a method. Each method copies BasedeDatos onto the shared
 * DataAccess, builds the EXECUTE text and passes the one dsCapacitacion field to GetData. Every
 * call therefore returns the same DataSet instance.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_CapacitacionLicencia
{
    #region Propiedades
    /// <summary>
    /// Database name copied onto loData before each call; it has no initializer, so it stays null
    /// until a caller sets BasedeDatos.
    /// </summary>
    private string lSt_DataBase;
    public int ID_Capacitacion
    {
        get { return lI_ID_Capacitacion; }
        set { lI_ID_Capacitacion = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }
    public string CapL_Clave
    {
        get { return lSt_Cap_Clave; }
        set { lSt_Cap_Clave = value; }
    }
    public string CapL_Descripcion
    {
        get { return lSt_Cap_Descripcion; }
        set { lSt_Cap_Descripcion = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    #endregion

    #region Atributos
    DataAccess loData = new DataAccess();
    private int lI_ID_Estatus = 0;
    private int lI_ID_PersonaUsuario = 0;
    private int lI_ID_Capacitacion = 0;
    private string lSt_Cap_Descripcion = "";
    private string lSt_Cap_Clave = "";
    /// <summary>
    /// The one DataSet reused by all three methods, so a later call fills and returns the same
    /// object an earlier call returned.
    /// </summary>
    private DataSet dsCapacitacion = new DataSet();
    #endregion

    #region Constructores
    public clsMELVIFEN_Cat_CapacitacionLicencia()
    { }
    #endregion

    #region Métodos Públicos
    public DataSet CargaCapacitacion()
    {
        loData.DataBase = this.BasedeDatos;
        // Numbers are sent bare. The two strings are trimmed, wrapped in quotes and have each
        // single quote doubled, so a clave of O'Neil is sent as 'O''Neil'. The strings start as
        // "", but a null assigned through the setter would throw at ToString before any call.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_CapacitacionLicencia "
            + "@tipo = " + "0 "
            + ",@ID_CapacitacionLicencia = " + this.ID_Capacitacion.ToString().Trim()
            + ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()
            + ",@ID_Estatus = " + this.ID_Estatus.ToString().Trim()
            + ",@CapL_Clave = '" + this.CapL_Clave.ToString().Trim().Replace("'", "''") + "'"
            + ",@CapL_Descripcion = '" + this.CapL_Descripcion.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsCapacitacion);
        return dsCapacitacion;
    }

    public DataSet GuardaCapacitacion()
    {
        loData.DataBase = this.BasedeDatos;
        // Same argument list as the load, differing only in @tipo = 1, so the save sends every
        // property, with ID_Capacitacion going out as @ID_CapacitacionLicencia.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_CapacitacionLicencia "
            + "@tipo = " + "1 "
            + ",@ID_CapacitacionLicencia = " + this.ID_Capacitacion.ToString().Trim()
            + ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()
            + ",@ID_Estatus = " + this.ID_Estatus.ToString().Trim()
            + ",@CapL_Clave = '" + this.CapL_Clave.ToString().Trim().Replace("'", "''") + "'"
            + ",@CapL_Descripcion = '" + this.CapL_Descripcion.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsCapacitacion);
        return dsCapacitacion;
    }

    public DataSet CargaComboCapacitacion()
    {
        loData.DataBase = this.BasedeDatos;
        // Only @tipo = 2 is sent; no property affects this call.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_CapacitacionLicencia "
            + "@tipo = " + "2 ";
        loData.GetData(ref dsCapacitacion);
        return dsCapacitacion;
    }
    #endregion
}
