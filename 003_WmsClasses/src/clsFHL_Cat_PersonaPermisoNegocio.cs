/*
 * Builds stored-procedure calls that remove, save and list a person's permission rows, and runs
 * them through one DataAccess instance. Every method sets loData.DataBase from BasedeDatos, writes
 * the command text into loData.Sentencia and calls GetData on the shared ldsCatPersona field, so
 * BasedeDatos and the IDs a method reads must be set before calling it. The Baja methods turn the
 * first result row into a bool. GuardaPersonaPermisoNegocio returns the DataSet and puts any
 * failure text in ErrorPersonaPermisoNegocio. The Consulta methods return the DataSet as it comes
 * back, and their third argument is a mode letter.
 */
using System; 
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;


public class clsFHL_Cat_PersonaPermisoNegocio
{
    int lI_ID_PersonaNegocio;
    int lI_ID_Persona;
    int lI_ID_PersonaEntidad;
    int lI_ID_Roll;
    int lI_ID_Procedimiento;
    int lI_ID_EntidadNegocio;
    int lI_ID_Almacen;
    int lI_ID_Estatus;
    int lI_ID_PersonaUsuario;
    int lI_ID_ProcedimientoTipo;
    int lI_TipoBusqueda;
    /// <summary>
    /// Starts at 0 and is the first argument of sp_FHL_PersonaPermisoNegocioGlobal; it is the only
    /// long ID here.
    /// </summary>
    long lL_ID_PersonaPermisoNegocio = 0;
    /// <summary>
    /// Starts at 0 and is read only by BajaVehiculo.
    /// </summary>
    int lI_ID_Vehiculo = 0;
    DateTime lDt_Pnn_FechaRegistro;
    String lSt_Tipo;
    String lSt_Pem_Alias;
    String lSt_Rol_Nombre;
    String lSt_Pro_Nombre;    
    String lSt_Ene_RazonSocial;
    String lSt_Alm_Descripcion;
    String lSt_DataBase;
    String lSt_Entidad;
    String lSt_Error;
    /// <summary>
    /// String copies of the IDs, filled just before a statement is built. Only
    /// ConsultaPersonaPermisoNegocioEntidadNegocio, ConsultaPersonaPermisoNegocioAlmacen and the
    /// two 'S' queries put them into command text.
    /// </summary>
    string Roll;
    string Procedimiento;
    string EntidadNegocio;
    string Almacen;
    string Persona;
    string PersonaEntidad;
    string Estatus;
    string PersonaUsuario;
    string ProcedimientoTipo;

    /// <summary>
    /// Each method overwrites DataBase and Sentencia on this one shared instance before running it.
    /// </summary>
    DataAccess loData = new DataAccess();
    /// <summary>
    /// Every method passes this one field by reference to GetData and then returns it or reads it;
    /// the object keeps no other result.
    /// </summary>
    DataSet ldsCatPersona = new DataSet();
			
    public long ID_PersonaPermisoNegocio
    {
        get { return lL_ID_PersonaPermisoNegocio; }
        set { lL_ID_PersonaPermisoNegocio = value; }
    }

    public int ID_PersonaNegocio
    {
        get { return lI_ID_PersonaNegocio; }
        set { lI_ID_PersonaNegocio = value; }
    }

    public int ID_Persona
    {
        get { return lI_ID_Persona; }
        set { lI_ID_Persona = value; }
    }

    public int ID_PersonaEntidad
    {
        get { return lI_ID_PersonaEntidad; }
        set { lI_ID_PersonaEntidad = value; }
    }

    public int ID_Roll
    {
        get { return lI_ID_Roll; }
        set { lI_ID_Roll = value; }
    }

    public int ID_Procedimiento
    {
        get { return lI_ID_Procedimiento; }
        set { lI_ID_Procedimiento = value; }
    }

    public int ID_EntidadNegocio
    {
        get { return lI_ID_EntidadNegocio; }
        set { lI_ID_EntidadNegocio = value; }
    }

    public int ID_Almacen
    {
        get { return lI_ID_Almacen; }
        set { lI_ID_Almacen = value; }
    }

    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public int ID_ProcedimientoTipo
    {
        get { return lI_ID_ProcedimientoTipo; }
        set { lI_ID_ProcedimientoTipo = value; }
    }

    public int ID_Vehiculo
    {
        get { return lI_ID_Vehiculo; }
        set { lI_ID_Vehiculo = value; }
    }

    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }

    public DateTime Pnn_FechaRegistro
    {
        get { return lDt_Pnn_FechaRegistro; }
        set { lDt_Pnn_FechaRegistro = value; }
    }

    public String Tipo
    {
        get { return lSt_Tipo; }
        set { lSt_Tipo = value; }
    }

    public String Pem_Alias
    {
        get { return lSt_Pem_Alias; }
        set { lSt_Pem_Alias = value; }
    }

    public String Rol_Nombre
    {
        get { return lSt_Rol_Nombre; }
        set { lSt_Rol_Nombre = value; }
    }

    public String Pro_Nombre
    {
        get { return lSt_Pro_Nombre; }
        set { lSt_Pro_Nombre = value; }
    }

    public String Ene_RazonSocial
    {
        get { return lSt_Ene_RazonSocial; }
        set { lSt_Ene_RazonSocial = value; }
    }

    public String Alm_Descripcion
    {
        get { return lSt_Alm_Descripcion; }
        set { lSt_Alm_Descripcion = value; }
    }

    public String BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public String Entidad
    {
        get { return lSt_Entidad; }
        set { lSt_Entidad = value; }
    }

    /// <summary>
    /// Set only when a Baja or Guarda call fails, and no method here clears it, so read it only
    /// after a false or failing result.
    /// </summary>
    public String ErrorPersonaPermisoNegocio
    {
        get { return lSt_Error; }
        set { lSt_Error = value; }
    }

    /// <summary>
    /// Sends entity, person, role and procedure as positional arguments. A first cell of "0" means
    /// success; any other value copies the second cell into ErrorPersonaPermisoNegocio and returns
    /// false. For example, a row of (5, "text") gives false with the error set to "text".
    /// </summary>
    public bool BajaServicios()
    {
        Boolean lbExito = false;

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_PermisoBajaServicioGlobal " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString() + "," + ID_Roll.ToString() + "," + ID_Procedimiento.ToString();
        loData.GetData(ref ldsCatPersona);

        // Tables[0].Rows[0] is read without checking counts, so a result with no table or no row
        // throws here instead of returning false.
        if (ldsCatPersona.Tables[0].Rows[0][0].ToString() != "0")
        {
            ErrorPersonaPermisoNegocio = ldsCatPersona.Tables[0].Rows[0][1].ToString();
            lbExito = false;
        }
        else lbExito = true;

        return lbExito;
    }

    /// <summary>
    /// Uses the same result check as BajaServicios, with ID_Almacen as the fourth argument in place
    /// of ID_Procedimiento.
    /// </summary>
    public bool BajaAlmacen()
    {
        Boolean lbExito = false;

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_PermisoBajaAlmacenGlobal " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString() + "," + ID_Roll.ToString() + "," + ID_Almacen.ToString();
        loData.GetData(ref ldsCatPersona);

        if (ldsCatPersona.Tables[0].Rows[0][0].ToString() != "0")
        {
            ErrorPersonaPermisoNegocio = ldsCatPersona.Tables[0].Rows[0][1].ToString();
            lbExito = false;
        }
        else lbExito = true;

        return lbExito;
    }

    /// <summary>
    /// Sends only ID_Persona and ID_Vehiculo, with an explicit exec prefix; the result is read the
    /// same way as in the other Baja methods.
    /// </summary>
    public bool BajaVehiculo()
    {
        Boolean lbExito = false;

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_FHL_PermisoBajaVehiculo " + ID_Persona.ToString() + "," + ID_Vehiculo.ToString();
        loData.GetData(ref ldsCatPersona);

        if (ldsCatPersona.Tables[0].Rows[0][0].ToString() != "0")
        {
            ErrorPersonaPermisoNegocio = ldsCatPersona.Tables[0].Rows[0][1].ToString();
            lbExito = false;
        }
        else lbExito = true;

        return lbExito;
    }

    /// <summary>
    /// Sends nine IDs and a quoted Tipo. It judges the result from the last table, where "0" in the
    /// first cell means failure, the opposite of the Baja methods.
    /// </summary>
    public DataSet GuardaPersonaPermisoNegocio()
    {
        if (ID_Roll == 0)
        {
            Roll = "NULL";
        }
        else
        {
            Roll = ID_Roll.ToString().Trim();
        }
        if (ID_Procedimiento == 0)
        {
            Procedimiento = "NULL";
        }
        else
        {
            Procedimiento = ID_Procedimiento.ToString().Trim();
        }
        if (ID_EntidadNegocio == 0)
        {
            EntidadNegocio = "NULL";
        }
        else
        {
            EntidadNegocio = ID_EntidadNegocio.ToString().Trim();
        }
        if (ID_Almacen == 0)
        {
            Almacen = "NULL";
        }
        else
        {
            Almacen = ID_Almacen.ToString().Trim();
        }
        // Tipo defaults to empty so that its ToString cannot throw, and quotes are doubled, so a'b
        // goes as 'a''b'.
        if (Tipo == null)
            Tipo = "";
        loData.DataBase = BasedeDatos;
        // Example: save ID 0, person 7, entity 3, role 2, procedure 5, business entity 0,
        // warehouse 0, status 1, user 1 and Tipo "P" give sp_FHL_PersonaPermisoNegocioGlobal
        // 0,7,3,2,5,0,0,1,1,'P'.
        loData.Sentencia = "sp_FHL_PersonaPermisoNegocioGlobal " + ID_PersonaPermisoNegocio.ToString() + "," + ID_Persona.ToString() + "," + ID_PersonaEntidad.ToString() + "," + ID_Roll.ToString() + "," + ID_Procedimiento.ToString() + "," + ID_EntidadNegocio.ToString() + "," + ID_Almacen.ToString() + "," + ID_Estatus.ToString() + "," + ID_PersonaUsuario.ToString() + ",'" + Tipo.ToString().Replace("'", "''") + "'";

        // GetData errors and a "0" result both end in ErrorPersonaPermisoNegocio through the one
        // catch; the method still returns the DataSet rather than rethrowing.
        try
        {
            loData.GetData(ref ldsCatPersona);

            // Tables.Count - 1 picks the last table. An empty DataSet gives index -1, and a table
            // with no rows also fails; both throw inside the try and are caught like any other
            // error.
            if (ldsCatPersona.Tables[ldsCatPersona.Tables.Count - 1].Rows[0][0].ToString() == "0")
            {
                throw new System.InvalidProgramException(ldsCatPersona.Tables[ldsCatPersona.Tables.Count - 1].Rows[0][1].ToString());
            }

        }
        catch (Exception ex)
        {
            ErrorPersonaPermisoNegocio = ex.Message;
        }

        return (ldsCatPersona);

    }

    /// <summary>
    /// The fh_ADS..-qualified name makes the call resolve in that database whatever BasedeDatos
    /// names; 'C' is the mode.
    /// </summary>
    public DataSet ConsultaPersonaPermisoNegocioEntidad()
    {        
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "fh_ADS..sp_FHL_Consulta_PersonaPermisoNegocio " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString().Trim() + ",'C'";
        loData.GetData(ref ldsCatPersona);

        return (ldsCatPersona);
    }

    /// <summary>
    /// The Global argument's value is never read. Picking this overload only drops the fh_ADS
    /// qualifier, so the procedure resolves in BasedeDatos.
    /// </summary>
    public DataSet ConsultaPersonaPermisoNegocioEntidad(Boolean Global)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_Consulta_PersonaPermisoNegocio " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString().Trim() + ",'C'";
        loData.GetData(ref ldsCatPersona);

        return (ldsCatPersona);
    }
    
    /// <summary>
    /// Seven arguments: entity, person, 'R', user, quoted Rol_Nombre, ID_Roll and TipoBusqueda.
    /// Rol_Nombre must be non-null or its ToString throws. Example: 3, 7, user 1, "Admin", role 0
    /// and search 2 give sp_FHL_Consulta_PersonaPermisoNegocio 3,7,'R',1,'Admin',0,2.
    /// </summary>
    public DataSet ConsultaPersonaPermisoNegocioRoll()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_Consulta_PersonaPermisoNegocio " + ID_PersonaEntidad.ToString().Trim() + "," + ID_Persona.ToString().Trim() + ",'R'";
        loData.Sentencia += "," + ID_PersonaUsuario.ToString().Trim() + ",'" + Rol_Nombre.ToString().Trim().Replace("'", "''") + "'," + ID_Roll.ToString().Trim() + "," + TipoBusqueda.ToString().Trim();

        loData.GetData(ref ldsCatPersona);

        return (ldsCatPersona);
    }

    public DataSet ConsultaPersonaPermisoNegocioProcedimientoAsignados()
    {
        Persona = ID_Persona.ToString().Trim();
        PersonaEntidad = ID_PersonaEntidad.ToString().Trim();
        Estatus = ID_Estatus.ToString().Trim();
        PersonaUsuario = ID_PersonaUsuario.ToString().Trim();
        Roll = ID_Roll.ToString().Trim();
        Procedimiento = ID_Procedimiento.ToString().Trim();
        ProcedimientoTipo = ID_ProcedimientoTipo.ToString().Trim();
        if (Pro_Nombre == null)
        {
            Pro_Nombre = "";
        }

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_Consulta_PersonaPermisoNegocio " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString() + ",";
        // Mode 'S' with a fixed 0 as fourth argument and the role as fifth; entity 3, person 7 and
        // role 2 give ...3,7,'S',0,2.
        loData.Sentencia += "'S',0," + Roll.ToString();

        loData.GetData(ref ldsCatPersona);

        return (ldsCatPersona);

    }

    /// <summary>
    /// Builds exactly the same 'S' command text as
    /// ConsultaPersonaPermisoNegocioProcedimientoAsignados.
    /// </summary>
    public DataSet ConsultaPersonaPermisoNegocioProcedimiento()
    {
        Persona = ID_Persona.ToString().Trim();
        PersonaEntidad = ID_PersonaEntidad.ToString().Trim();
        Estatus = ID_Estatus.ToString().Trim();
        PersonaUsuario = ID_PersonaUsuario.ToString().Trim();
        Roll = ID_Roll.ToString().Trim();
        Procedimiento = ID_Procedimiento.ToString().Trim();
        ProcedimientoTipo = ID_ProcedimientoTipo.ToString().Trim();
        if (Pro_Nombre == null)
        {
            Pro_Nombre = "";
        }

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_Consulta_PersonaPermisoNegocio " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString() + ",";
        loData.Sentencia += "'S',0," + Roll.ToString();

        loData.GetData(ref ldsCatPersona);

        return (ldsCatPersona);

    }

    public DataSet ConsultaPersonaPermisoNegocioEntidadNegocio() 
	{
        Persona = ID_Persona.ToString().Trim();
        PersonaEntidad = ID_PersonaEntidad.ToString().Trim();
        Estatus = ID_Estatus.ToString().Trim();
        PersonaUsuario = ID_PersonaUsuario.ToString().Trim();
        Roll = ID_Roll.ToString().Trim();
        Procedimiento = ID_Procedimiento.ToString().Trim();
			
        loData.DataBase = BasedeDatos;
        // Person comes before entity here, the reverse of the
        // sp_FHL_Consulta_PersonaPermisoNegocio calls; status, user, role, procedure, business
        // entity, quoted Ene_RazonSocial and TipoBusqueda follow.
        loData.Sentencia = "sp_FHL_PersonaPermisoNegocioEntidadNegocioConsulta " + Persona.ToString().Trim() + "," + PersonaEntidad.ToString().Trim();
        loData.Sentencia += "," + Estatus.ToString().Trim() + "," + PersonaUsuario.ToString().Trim();
        loData.Sentencia += "," + Roll.ToString().Trim() + "," + Procedimiento.ToString().Trim();
        // Ene_RazonSocial must be non-null; an empty value still goes as '' so that all nine
        // arguments are sent.
        loData.Sentencia += "," + ID_EntidadNegocio.ToString().Trim() + ",'" + Ene_RazonSocial.ToString().Trim().Replace("'", "''") + "'," + TipoBusqueda.ToString().Trim();

        loData.GetData(ref ldsCatPersona);

        return (ldsCatPersona);

	}

    public DataSet ConsultaAlmacenesAsinados()
    {                
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_Consulta_PersonaPermisoNegocio " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString() + ",";
        // Mode 'A', built straight from the properties.
        loData.Sentencia += "'A',0," + ID_Roll.ToString();

        loData.GetData(ref ldsCatPersona);

        return (ldsCatPersona);

    }

    /// <summary>
    /// 'V' mode lists vehicles.
    /// </summary>
    public DataSet ConsultaVehiculosAsignados()
    {        
        loData.DataBase = BasedeDatos;
        // Same shape as the 'A' call (entity, person, mode, 0, role), with only the mode letter
        // changed.
        loData.Sentencia = "sp_FHL_Consulta_PersonaPermisoNegocio " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString() + ",";
        loData.Sentencia += "'V',0," + ID_Roll.ToString();

        loData.GetData(ref ldsCatPersona);

        return (ldsCatPersona);

    }

    public DataSet ConsultaPersonaPermisoNegocioAlmacen()
    {
        Persona = ID_Persona.ToString().Trim();
        PersonaEntidad = ID_PersonaEntidad.ToString().Trim();
        Estatus = ID_Estatus.ToString().Trim();
        PersonaUsuario = ID_PersonaUsuario.ToString().Trim();
        Roll = ID_Roll.ToString().Trim();
        Procedimiento = ID_Procedimiento.ToString().Trim();

        loData.DataBase = BasedeDatos;
        // Trim on the integer strings changes nothing, so the text matches
        // ConsultaAlmacenesAsinados; entity 3, person 7 and role 2 give ...3,7,'A',0,2.
        loData.Sentencia = "sp_FHL_Consulta_PersonaPermisoNegocio " + PersonaEntidad.ToString().Trim() + "," + Persona.ToString().Trim() + ",'A',0," + Roll.ToString().Trim();

        loData.GetData(ref ldsCatPersona);

        return (ldsCatPersona);

    }
}
