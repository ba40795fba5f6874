/*
 * Reads and writes procedure catalogue rows through clsFHL_ClaseBase. Each method puts command
 * text in the inherited Sentencia and returns GeneraSet's DataSet; CargaCombo_Mobil also adds
 * parameters with ParamAdd. BasedeDatos passes straight through to the base BaseDeDatos, which the
 * constructors also receive. The three combo methods branch on ID_PersonaEntidad: zero builds a
 * per-user query, and any other value goes to CargaComboExt, which takes the database name from
 * the web session. Header saves go through GuardaProcedimiento and vehicle-type links through
 * GuardaProcedimientoVehiculoTipo, all keyed by ID_Procedimiento.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;

public class clsFH_Cat_Procedimiento : clsFHL_ClaseBase
{
    #region " Empty Constructor "

    /// <summary>
    /// Chains to the string constructor with an empty database name; set BasedeDatos afterwards.
    /// </summary>
    public clsFH_Cat_Procedimiento() : this("") { }

    #endregion

    #region " Constructors "

    /// <summary>
    /// Create an instance of the Procedimiento class
    /// </summary>
    /// <param name="_BaseDeDatos">Name of the database</param>
    public clsFH_Cat_Procedimiento(string _BaseDeDatos) : base(_BaseDeDatos) { }

    #endregion

    #region " Properties "

    public int ID_Procedimiento { set; get; }
    public int ID_VehiculoTipo { set; get; }
    public int ID_CuentaContable { set; get; }
    public int ID_Estatus { set; get; }
    public string Pro_Giro { set; get; }
    public string Pro_Nombre { set; get; }
    public int Pro_TiempoDeAtencion { set; get; }
    public string Pro_Tipo { set; get; }
    public int Pro_ValidaPrioridad { set; get; }
    public int Pro_ValidaZona { set; get; }
    public int Pro_FechaEntregaCalculada { set; get; }
    public int Pro_ActualizaFTerSoDistribucion { set; get; }
    public string Pro_Nombre_En_US { set; get; }
    public int Pro_AfectaInventario { set; get; }
    public int ID_PersonaUsuario { set; get; }
    public int ID_ProcedimientoTipo { set; get; }
    public int TipoBusqueda { set; get; }
    public string ValidacionCV { set; get; }
    /// <summary>
    /// Reads and writes the base class's BaseDeDatos directly, so the two names hold one value.
    /// </summary>
    public string BasedeDatos { set { base.BaseDeDatos = value; } get { return base.BaseDeDatos; } }
    public string Pro_CostoPresupuestado { set; get; }
    public int ID_PersonaEntidad { set; get; }
    private string Pem_BaseDatos { set; get; }
    private string Pem_Servidor { set; get; }
    private string StringConnection { set; get; }
    public int ID_Roll { set; get; }
    #endregion

    #region " Methods "

    /// <summary>
    /// Replaces the database with Session["sBase"], so it needs a live HTTP request with that key
    /// set; otherwise the Session lookup or ToString throws. It always sends mode 1 and only
    /// Pro_Tipo, whichever combo method called it.
    /// </summary>
    private DataSet CargaComboExt()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        Sentencia = "EXEC sp_FHL_ConsultaCatProcedimientos 1,'" + (Pro_Tipo ?? "").Replace("'", "''") + "'";
        return GeneraSet();
    }


    public DataSet CargaCombo()
    {
        // Zero selects the per-user query in the current database; any other entity goes through
        // CargaComboExt.
        if (this.ID_PersonaEntidad == 0)
        {
            // Example with Pro_Tipo "E" and user 9: sp_FHL_ConsultaCatProcedimientos @ParaCombo =
            // 1 ,@Tipo = 'E',@id_Procedimiento = null,@ID_PersonaUsuario=9. A null Pro_Tipo is
            // sent as ''.
            Sentencia = "sp_FHL_ConsultaCatProcedimientos @ParaCombo = 1 ," +
                "@Tipo = '" + (Pro_Tipo ?? "").Replace("'", "''") + "'," +
                "@id_Procedimiento = null," +
                "@ID_PersonaUsuario=" + ID_PersonaUsuario.ToString();

            return GeneraSet();
        }
        else
        {
            return CargaComboExt();
        }

    }


    public DataSet CargaCombo_Mobil()
    {
        if (this.ID_PersonaEntidad == 0)
        {
            Sentencia = "EXEC sp_FHL_ConsultaCatProcedimientos_Mobil ";
            // Adds parameters through ParamAdd instead of concatenation. The first two get
            // explicit values; @ID_PersonaUsuario and @ID_Roll are added by name only.
            ParamAdd("@ParaCombo", 1);
            ParamAdd("@Tipo", Pro_Tipo);
            ParamAdd("@ID_PersonaUsuario");
            ParamAdd("@ID_Roll");

            return GeneraSet();
        }
        else
        {
            return CargaComboExt();
        }
    }


    public DataSet CargaComboXPersona() 
	{
        // Same as CargaCombo except @ParaCombo = 2 on this branch; the other branch still sends
        // mode 1 through CargaComboExt.
        if (this.ID_PersonaEntidad == 0)
        {
            Sentencia = "sp_FHL_ConsultaCatProcedimientos @ParaCombo = 2 ," +
                "@Tipo = '" + (Pro_Tipo ?? "").Replace("'", "''") + "'," +
                "@id_Procedimiento = null ," +
                "@ID_PersonaUsuario =  " + ID_PersonaUsuario.ToString();
            return GeneraSet();
        }
        else
        {
            return CargaComboExt();
        }

    }

    public DataSet CargaComboGlobal()
    {     
          // No entity branch here: entity and user go as positional arguments, so 3 and 9 give
          // EXEC sp_FHL_ConsultaCatProcedimientosGlobal 3,9.
          Sentencia = "EXEC sp_FHL_ConsultaCatProcedimientosGlobal " + ID_PersonaEntidad.ToString().Trim() + "," + ID_PersonaUsuario.ToString();
          return GeneraSet();
    }

    public DataSet CargaProcedimiento()
    {
        // Unlike the combo methods, this does not null-coalesce Pro_Nombre and Pro_Tipo, so both
        // must be set or ToString throws.
        Sentencia = "sp_FHL_ProcedimientoCab " + ID_Procedimiento.ToString().Trim() + ",'" + Pro_Nombre.ToString().Trim().Replace("'", "''") + "','" + Pro_Tipo.ToString().Trim().Replace("'", "''") + "',";
        Sentencia += TipoBusqueda.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim();

        return GeneraSet();
    }


    public DataSet BorraProcedimientoVehiculoTipo()
    {
        // A plain DELETE rather than a procedure call; it removes every vehicle-type row whose
        // id_procedimiento equals ID_Procedimiento.
        Sentencia = "Delete FHL_Procedimientovehiculotipo where id_procedimiento=" + ID_Procedimiento.ToString();

        return GeneraSet();
    }

    public DataSet GuardaProcedimientoVehiculoTipo()
    {
        // Adds one procedure and vehicle-type pair per call; procedure 4, type 2 and user 9 give
        // sp_FHL_ProcedimientoVehiculoTipoCabedit 4,2,9.
        Sentencia = "sp_FHL_ProcedimientoVehiculoTipoCabedit " + ID_Procedimiento.ToString().Trim() + "," + ID_VehiculoTipo.ToString() + "," + ID_PersonaUsuario.ToString();

        return GeneraSet();
    }

    public DataSet CargaProcesoAsignados()
    {
        // The fh_ads..-qualified name makes it resolve in that database whatever BasedeDatos
        // holds.
        Sentencia = "fh_ads..sp_FHL_ProcedimientoCabEditProAsignados " + ID_Procedimiento.ToString().Trim();

        return GeneraSet();

    }

    public DataSet CargaVehiculosTipoAsignados()
    {
        Sentencia = "sp_FHL_ProcedimientoVehiculosTipoAsignados " + ID_Procedimiento.ToString().Trim();

        return GeneraSet();

    }

    public DataSet EliminaDetalle()
    {

        Sentencia = "sp_FHL_ProcedimientoEliminaDetalle " + ID_Procedimiento.ToString().Trim();

        return GeneraSet();
    }

    public DataSet GuardaProcedimiento()
    {
        decimal Costo;
        // A value that does not parse as a number is sent as SQL NULL; a number goes as 12.5.
        Pro_CostoPresupuestado = (decimal.TryParse(this.Pro_CostoPresupuestado, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out Costo)) ? Costo.ToString(System.Globalization.CultureInfo.InvariantCulture) : "NULL";
        // Pro_Giro, Pro_Nombre, Pro_Tipo, Pro_Nombre_En_US and ValidacionCV must all be non-null.
        // The seventeen positional arguments must stay in the procedure's order.
        Sentencia = "fh_ads..sp_FHL_ProcedimientoCabEdit " + ID_Procedimiento.ToString().Trim() + "," + ID_Estatus.ToString().Trim() + ",'" + Pro_Giro.ToString().Trim().Replace("'", "''") + "','" + Pro_Nombre.ToString().Trim().Replace("'", "''") + "',";
        Sentencia += Pro_TiempoDeAtencion.ToString().Trim() + ",'" + Pro_Tipo.ToString().Trim().Replace("'", "''") + "'," + Pro_ValidaPrioridad.ToString().Trim() + "," + Pro_ValidaZona.ToString().Trim() + "," + Pro_FechaEntregaCalculada.ToString().Trim() + ",";
        Sentencia += Pro_ActualizaFTerSoDistribucion.ToString().Trim() + ",'" + Pro_Nombre_En_US.ToString().Trim().Replace("'", "''") + "'," + Pro_AfectaInventario.ToString().Trim() + ",'" + ValidacionCV.ToString().Trim().Replace("'", "''") + "',";
        // Pro_CostoPresupuestado goes in unquoted because it now holds NULL or an invariant
        // number, and the property keeps that rewritten text after the call. Float allows no
        // thousands separator and the invariant culture uses a dot, so "12,5" and "1,234.5" are
        // sent as NULL, while "1e3" is sent as 1000.
        Sentencia += ID_PersonaUsuario.ToString().Trim() + "," + ID_ProcedimientoTipo.ToString().Trim() + "," + Pro_CostoPresupuestado + "," + ID_CuentaContable.ToString();

        return GeneraSet();
    }

    #endregion
}
