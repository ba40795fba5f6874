/*
 * Builds SQL Server stored-procedure calls as text from each object's own properties and runs them
 * through helpers inherited from clsFHL_ClaseBase. Each public method fills Sentencia, sometimes
 * picks the database first, and then calls GeneraSet or ExecConResultadoStd, so callers must set
 * the needed properties before calling. The entity class leaves out unset values or sends NULL for
 * them: an int counts as unset when it is zero or less, and a string when it is null or blank. The
 * event class wraps its save and ticket-closing calls in transactions, and one lookup goes through
 * its own DataAccess object instead of the base helpers. Text values pass through EscapaComillas,
 * which doubles single quotes.
 */
using System;
using System.Data;
using System.Data.SqlClient;


/// <summary>
/// Holds the entity fields as properties and turns them into parameter lists; several methods
/// overwrite BasedeDatos, TipoBusqueda or ID_OpcionConfiguracion, and these values stay set for
/// later calls on the same instance.
/// </summary>
public class clsFHL_Cat_PersonaEntidad : clsFHL_ClaseBase
{
    public clsFHL_Cat_PersonaEntidad()
    {
    }

    //Duplica las comillas simples para que el texto no altere la sentencia
    private static string EscapaComillas(string valor)
    {
        // Null comes back as null, and C# concatenation treats it as empty text. O'Brien becomes
        // O''Brien, so the quote stays inside the SQL literal.
        return valor == null ? null : valor.Replace("'", "''");
    }

    //Se realiza la Consulta de todos las entidades
    public DataSet ConsultaPersonaEntidad()
    {
        //Creo el Query de Select 
        Sentencia = "sp_FHL_PersonaEntidadConsulta @ID_PersonaEntidad = " + ID_PersonaEntidad.ToString().Trim() +
                    ", @Pem_RazonSocial = " + (Pem_RazonSocial == null || Pem_RazonSocial.Trim().Length < 1 ? "NULL" : "'" + EscapaComillas(Pem_RazonSocial.ToString().Trim()) + "'") +
                    ", @Pem_Alias = " + (Pem_Alias == null || Pem_Alias.Trim().Length < 1 ? "NULL" : "'" + EscapaComillas(Pem_Alias.ToString().Trim()) + "'") +
                    ", @ID_Persona = " + (ID_Persona <= 0 ? "NULL" : ID_Persona.ToString().Trim()) +
                    ", @ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString().Trim()) +
                    ", @TipoBusqueda = " + (TipoBusqueda < 0 ? "NULL" : TipoBusqueda.ToString().Trim()); 
        
        //Ejecuta el Query de Select 
        return GeneraSet();
    }

    /// <summary>
    /// The three shortcuts below differ only in the option id (9, 8 or 7) they store before
    /// delegating; the id stays on the object afterwards.
    /// </summary>
    public DataSet PersonaEntidadTarifaEdicion()
    {
        ID_OpcionConfiguracion = 9;

        return PersonaEntidadOpcionConfiguracionConsulta();
    }

    public DataSet PersonaEntidadPanelDireccion()
    {
        ID_OpcionConfiguracion = 8;

        return PersonaEntidadOpcionConfiguracionConsulta();
    }

    public DataSet PersonaEntidadPanelFacturacion()
    {
        ID_OpcionConfiguracion = 7;

        return PersonaEntidadOpcionConfiguracionConsulta();
    }

    /// <summary>
    /// Switches to FH_ADS and forces TipoBusqueda to 1, replacing whatever the caller set; a later
    /// ConsultaPersonaEntidad on the same object will also send 1.
    /// </summary>
    public DataSet PersonaEntidadOpcionConfiguracionConsulta()
    {
        BasedeDatos = "FH_ADS";
        TipoBusqueda = 1;

        // TipoBusqueda was just set to 1, so its NULL branch is not reached here. ID_Cedis of 0
        // becomes NULL, while ID_OpcionConfiguracion becomes NULL only when it is negative, so 0
        // is sent as 0. ID_PersonaEntidad is always sent as a number.
        Sentencia = "sp_FHL_PersonaEntidadOpcionConfiguracionConsulta @ID_PersonaEntidad = " + ID_PersonaEntidad.ToString().Trim() + 
                    (ID_Cedis <= 0 ? ", @ID_Cedis = NULL" : ", @ID_Cedis = " + ID_Cedis.ToString()) + 
                    (TipoBusqueda < 0 ? ", @TipoBusqueda = NULL" : ", @TipoBusqueda = " + TipoBusqueda.ToString()) +
                    (ID_OpcionConfiguracion < 0 ? ", @ID_OpcionConfiguracion = NULL" : ", @ID_OpcionConfiguracion = " + ID_OpcionConfiguracion.ToString());

        return GeneraSet();
    }

    /// <summary>
    /// Unlike ConsultaPersonaEntidad, which always sends every parameter (NULL when unset), this
    /// version leaves out the unset ones and runs against FH_ADS.
    /// </summary>
    public DataSet ConsultaPersonaEntidadADS()
    {
        //Creo el Query de Select 
        BasedeDatos = "FH_ADS";
        // TipoBusqueda defaults to 0, which passes the >= 0 test, so a fresh object still sends
        // "@TipoBusqueda = 0" and the parameter list is not empty.
        Sentencia = "EXEC sp_FHL_PersonaEntidadConsulta " + generaParametrosConsulta();

        //Ejecuta el Query de Select 
        return GeneraSet();
    }

    //Se realiza la carga  de una entidad
    public DataSet GuardaPersonaEntidadADS()
    {
        // ARITHABORT is switched on in the same batch, so it applies to this EXEC. BaseDeDatos is
        // not set here, so the call runs against whatever database the object last used.
        Sentencia = "SET ARITHABORT ON;EXEC sp_FHL_PersonaEntidad " + generaParametrosCarga();

        return GeneraSet();
    }

    //Se realiza la carga de panales a nivel entidad  por usuario
    public DataSet CargaPersonaEntidadPorUsuario()
    {
        //Creo el Query de Select 
        Sentencia = "EXEC sp_FHL_PersonaEntidad  @Tipo = 1  ,@ID_PersonaUsuario  = '" + ID_Persona.ToString() + "'";

        //Ejecuta el Query de Select 
        return GeneraSet();
    }

    public DataSet CargaOpcionPorCedis()
    {
        //Creo el Query de Select 
        Sentencia = "EXEC sp_FHL_PersonaEntidadOpcionConfiguracionConsulta  " + (ID_PersonaEntidad <= 0 ? "" : "@ID_PersonaEntidad = " + ID_PersonaEntidad.ToString().Trim() + ", ") +
                (ID_Cedis <= 0 ? "" : "@ID_Cedis = " + ID_Cedis.ToString().Trim() + ", ");

        // Drops the last two characters. With ID_PersonaEntidad 5 and ID_Cedis 0 this cuts the
        // trailing ", " after "= 5". With both unset it removes the two spaces after the procedure
        // name, leaving a bare EXEC.
        Sentencia = Sentencia.Substring(0, Sentencia.Length - 2);
        //Ejecuta el Query de Select 
        return GeneraSet();
    }

    public DataSet GuardaOpcionPorCedis()
    {
        // DevuelveSet is always added last, so the text always ends in ", ". Only the int ids that
        // are zero or less are left out.
        Sentencia = "EXEC sp_FHL_PersonaEntidadOpcionConfiguracion  " + (ID_OpcionConfiguracion <= 0 ? "" : "@ID_OpcionConfiguracion = " + ID_OpcionConfiguracion.ToString().Trim() + ", ") +
                    (ID_PersonaEntidad <= 0 ? "" : "@ID_PersonaEntidad = " + ID_PersonaEntidad.ToString().Trim() + ", ") +
                    (ID_Cedis <= 0 ? "" : "@ID_Cedis = " + ID_Cedis.ToString().Trim() + ", ") +
                    (ID_Estatus <= 0 ? "" : "@ID_Estatus = " + ID_Estatus.ToString().Trim() + ", ") +
                    (ID_PersonaUsuario <= 0 ? "" : "@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + ", ") +
                    "@DevuelveSet = " + (DevuelveSet ? "1" : "0") + ", ";

        // Removes that final ", ". For example "... @ID_Cedis = 3, @DevuelveSet = 1, " ends as
        // "... @DevuelveSet = 1".
        Sentencia = Sentencia.Substring(0, Sentencia.Length - 2);
        return GeneraSet();
    }

    //Se realiza la carga de opciones para el combo
    public DataSet CargaCombo()
    {
        //Creo el Query de Select 
        Sentencia = "EXEC sp_FHL_PersonaEntidad  @Tipo = 2 ";

        //Ejecuta el Query de Select 
        return GeneraSet();
    }


    //Genera los parametros del query para un grabado
    private string generaParametrosCarga()
    {
        // Each parameter is added with a trailing ", " only when it has a value. The parameters
        // are named, so their order does not matter to the procedure.
        string Parametros = "";

        Parametros = Parametros + (ID_PersonaEntidad <= 0 ? "" : "@ID_PersonaEntidad = " + ID_PersonaEntidad.ToString().Trim() + ", ");

        Parametros = Parametros + (ID_Estatus <= 0 ? "" : "@ID_Estatus = " + ID_Estatus.ToString().Trim() + ", ");

        Parametros = Parametros + (Pem_RazonSocial == null || Pem_RazonSocial.Trim() == "" ? "" : "@Pem_RazonSocial = '" + EscapaComillas(Pem_RazonSocial.ToString().Trim()) + "', ");

        Parametros = Parametros + (Pem_RFC == null || Pem_RFC.Trim() == "" ? "" : "@Pem_RFC = '" + EscapaComillas(Pem_RFC.ToString().Trim()) + "', ");

        Parametros = Parametros + (Pem_Direccion == null || Pem_Direccion.Trim() == "" ? "" : "@Pem_Direccion = '" + EscapaComillas(Pem_Direccion.ToString().Trim()) + "', ");

        Parametros = Parametros + (Pem_Alias == null || Pem_Alias.Trim() == "" ? "" : "@Pem_Alias = '" + EscapaComillas(Pem_Alias.ToString().Trim()) + "', ");

        // In this save list an id of "-1" is sent as given. The query list below leaves "-1" out.
        Parametros = Parametros + (ID_AxClienteContable == null || ID_AxClienteContable.Trim() == "" ? "" : "@ID_AxClienteContable = '" + EscapaComillas(ID_AxClienteContable.ToString().Trim()) + "', ");

        Parametros = Parametros + (ID_PersonaUsuario <= 0 ? "" : "@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + ", ");

        // The length check keeps Substring from getting a negative length when nothing was added:
        // an empty string is returned as it is, and the EXEC then runs with no parameters.
        return Parametros.Trim().Length > 2 ? Parametros.Substring(0, Parametros.Length - 2) : Parametros;
    }

    //Genera los parametros del query para una consulta
    private string generaParametrosConsulta()
    {
        // Builds the same kind of list for queries. It includes ID_Persona and TipoBusqueda, which
        // the save list does not.
        string Parametros = "";

        Parametros = Parametros + (ID_PersonaEntidad <= 0 ? "" : "@ID_PersonaEntidad = " + ID_PersonaEntidad.ToString().Trim() + ", ");

        Parametros = Parametros + (Pem_RazonSocial == null || Pem_RazonSocial.Trim() == "" ? "" : "@Pem_RazonSocial = '" + EscapaComillas(Pem_RazonSocial.ToString().Trim()) + "', ");

        Parametros = Parametros + (Pem_Alias == null || Pem_Alias.Trim() == "" ? "" : "@Pem_Alias = '" + EscapaComillas(Pem_Alias.ToString().Trim()) + "', ");

        Parametros = Parametros + (Pem_RFC == null || Pem_RFC.Trim() == "" ? "" : "@Pem_RFC = '" + EscapaComillas(Pem_RFC.ToString().Trim()) + "', ");

        Parametros = Parametros + (Pem_Direccion == null || Pem_Direccion.Trim() == "" ? "" : "@Pem_Direccion = '" + EscapaComillas(Pem_Direccion.ToString().Trim()) + "', ");

        Parametros = Parametros + (ID_Persona <= 0 ? "" : "@ID_Persona = " + ID_Persona.ToString().Trim() + ", ");

        Parametros = Parametros + (ID_PersonaUsuario <= 0 ? "" : "@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + ", ");

        Parametros = Parametros + (ID_Estatus <= 0 ? "" : "@ID_Estatus = " + ID_Estatus.ToString().Trim() + ", ");

        // Only a negative TipoBusqueda leaves this out, so 0 is sent.
        Parametros = Parametros + (TipoBusqueda < 0 ? "" : "@TipoBusqueda = " + TipoBusqueda.ToString().Trim() + ", ");

        // Null, blank and "-1" all count as no filter here.
        Parametros = Parametros + (ID_AxClienteContable == null || ID_AxClienteContable.Trim() == "" || ID_AxClienteContable.Trim() == "-1"? "" : "@ID_AxClienteContable = '" + EscapaComillas(ID_AxClienteContable.ToString().Trim()) + "', ");

        // Same trimming rule as in generaParametrosCarga. Because TipoBusqueda is usually 0 or
        // more, the list is rarely empty.
        return Parametros.Trim().Length > 2 ? Parametros.Substring(0, Parametros.Length - 2) : Parametros;
    }

    //Variables que contendran la informacion a mostrar
    public int ID_Persona { get; set; }
    public int ID_Estatus { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public int TipoBusqueda { get; set; }
    public string Pem_RazonSocial { get; set; }
    public string Pem_Alias { get; set; }
    public string Pem_Imagen { get; set; }
    public string Pem_CuentaContable { get; set; }
    public string Pem_RFC { get; set; }
    public string Pem_Direccion { get; set; }
    /// <summary>
    /// Forwards to the inherited BaseDeDatos, so setting it here changes the database that
    /// GeneraSet uses.
    /// </summary>
    public string BasedeDatos
    {
        get
        {
            return BaseDeDatos;
        }

        set
        {
            BaseDeDatos = value;
        }
    }
    public DateTime Pem_FechaRegistro { get; set; }
    /// <summary>
    /// Kept as text, quoted and escaped when added to a statement.
    /// </summary>
    public string ID_AxClienteContable
    {
        get; set;
    }
    public int ID_Cedis { get; set; }
    public int ID_OpcionConfiguracion { get; set; }
    /// <summary>
    /// Sent as 1 or 0 in GuardaOpcionPorCedis only.
    /// </summary>
    public bool DevuelveSet { get; set; }
}

/// <summary>
/// Keeps its own database name in lSt_DataBase, and each method copies it into the inherited
/// BaseDeDatos (CargaPersonaInfo into loData) before running.
/// </summary>
public class clsFHL_Cat_PersonaEvento : clsFHL_ClaseBase
{
    #region "Variables"

    /// <summary>
    /// Used only by CargaPersonaInfo, which goes through this object instead of the inherited
    /// GeneraSet.
    /// </summary>
    private DataAccess loData = new DataAccess();
    /// <summary>
    /// CargaPersonaEvento and GuardaPersonaEvento store their results here, and CargaPersonaInfo
    /// passes it by ref to GetData. Each of the three returns this field.
    /// </summary>
    private DataSet ldsPersonaEvento = new DataSet();
    private int lI_ID_PersonaEvento = 0;
    private int lI_ID_PersonaEmpleado = 0;
    private int lI_ID_EstatusEvento = 0;
    private int lI_ID_PersonaUsuario = 0;
    private int lI_ID_EstatusIncidencia = 0;
    private int lI_ID_PersonaFisica = 0;
    private int lI_CantidadDias = 0;
    private int lI_ID_Procedimiento = 0;
    private int lI_NumeroEmpleado = 0;
    DateTime lDt_Pev_FechaRegistro;
    DateTime lDt_Pev_FechaInicial;
    DateTime lDt_Pev_FechaTermino;
    string lSt_ID_Incidencia;
    string lSt_Pev_Nota;
    string lSt_DataBase;

    string lSt_Pev_Referencia;
    string lSt_Pev_Periodo;

    string lSt_FechaInicio;
    string lSt_FechaTermino;
    string lSt_RazonSocial;
    string lSt_Pev_GocedeSueldo;
    string lSt_Pev_Motivo;
    #endregion

    #region "Metodos Publicos"

    /// <summary>
    /// Opens the transaction before the statement is built, so the finally block below always ends
    /// it: commit on true, rollback on false or on any exception.
    /// </summary>
    public bool TerminaTicket()
    {
        bool okProceso = false;

        // Copies this class's own database name into the inherited field the base helpers read.
        BaseDeDatos = BasedeDatos;

        BeginTransaction();

        // A null or blank ID_Incidencia is sent as NULL; otherwise it is sent quoted and escaped.
        Sentencia = "EXEC sp_FHL_PersonaEventoTerminaTicket " +
            "@ID_Incidencia = " + (ID_Incidencia == null|| ID_Incidencia.Trim().Length < 1 ? "NULL" : "'" + EscapaComillas(ID_Incidencia.Trim()) + "'");

        try
        {
            okProceso = ExecConResultadoStd();
        }
        catch
        {
            // Any exception is swallowed and reported as false, so callers learn of a failure only
            // from the return value.
            okProceso = false;
        }
        finally
        {
            if (okProceso)
            {
                this.Commit();
            }
            else
            {
                this.Rollback();
            }
        }

        return okProceso;
    }
    /// <summary>
    /// ID_Incidencia, FechaInicio, FechaTermino and RazonSocial must be non-null before calling,
    /// because ToString is called on each of them.
    /// </summary>
    public DataSet CargaPersonaEvento()
    {
        BaseDeDatos = BasedeDatos;

        // The numeric values are sent as quoted text, and zero is still sent. Only
        // ID_EstatusIncidencia is left out when it is zero or less, and it goes under the
        // parameter name @ID_Estatus.
        Sentencia = "sp_FHL_PersonaEventoCab @ID_Incidencia = '" + EscapaComillas(ID_Incidencia.ToString().Trim()) + "'" +
                    ",@FechaInicio = '" + EscapaComillas(FechaInicio.ToString().Trim()) + "'" +
                    ",@FechaTermino = '" + EscapaComillas(FechaTermino.ToString().Trim()) + "'" +
                    ",@RazonSocial = '" + EscapaComillas(RazonSocial.ToString().Trim()) + "'" +
                    ",@ID_EstatusEvento = '" + ID_EstatusEvento.ToString().Trim() + "'" +
                    ",@ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "'" +
                    ",@ID_NumeroEmpleado = '" + NumeroEmpleado.ToString().Trim() + "'" +
                    (ID_EstatusIncidencia <= 0 ? "" : ",@ID_Estatus = " + ID_EstatusIncidencia.ToString()) ;

        ldsPersonaEvento = GeneraSet();

        return ldsPersonaEvento;
    }

    /// <summary>
    /// ID_Incidencia and every text Pev_ property must be non-null, because each is trimmed or
    /// converted with ToString. The statement is built before the transaction starts, so an error
    /// while building it leaves no transaction open.
    /// </summary>
    public DataSet GuardaPersonaEvento()
    {
        BaseDeDatos = BasedeDatos;

        // Dates use the yyyyMMdd HH:mm:ss pattern with a 24-hour clock, so 2:30 pm is written as
        // 14:30:00 after the eight-digit date.
        Sentencia = "sp_FHL_PersonaEventoCabEdit " +
                    "@id_incidencia = '" + EscapaComillas(ID_Incidencia.ToString().Trim()) + "'" +
                    ",@ID_PersonaEmpleado = " + ID_PersonaEmpleado.ToString().Trim() +
                    ",@ID_EstatusEvento = " + ID_EstatusEvento.ToString().Trim() +
                    ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
                    ",@Pev_FechaInicial = '" + String.Format("{0:yyyyMMdd HH:mm:ss}", Pev_FechaInicial) + "'" +
                    ",@Pev_FechaTermino = '" + String.Format("{0:yyyyMMdd HH:mm:ss}", Pev_FechaTermino) + "'" +
                    ",@Pev_Nota = '" + EscapaComillas(Pev_Nota.ToString().Trim()) + "'" +
                    ",@Pev_GocedeSueldo = '" + EscapaComillas(Pev_GocedeSueldo.ToString().Trim()) + "'" +
                    ",@ID_EstatusIncidencia = '" + ID_EstatusIncidencia.ToString() + "'" +
                    ",@Id_PersonaFisica = '" + ID_PersonaFisica.ToString() + "'" +
                    ",@Pev_Motivo = '" + EscapaComillas(Pev_Motivo.Trim()) + "'" +
                    ",@Pev_CantidadDias = '" + Pev_CantidadDias.ToString().Trim() + "'" +
                    ",@Pev_Referencia = '" + EscapaComillas(Pev_Referencia.ToString().Trim()) + "'" +
                    ",@Id_Procedimiento = " + ID_Procedimiento.ToString().Trim() +
                    ",@Pev_periodo = '" + EscapaComillas(Pev_Periodo.ToString().Trim()) + "'" ;

        // Begins the transaction just before execution; Commit runs only if GeneraSet returns
        // without throwing.
        BeginTransaction();

        try
        {
            ldsPersonaEvento = GeneraSet();
            Commit();
        }
        catch (Exception)
        {
            // Rolls back before throw rethrows the original exception, so the caller still sees it
            // and no transaction is left open.
            Rollback();
            throw;
        }
        return ldsPersonaEvento;
    }

    public DataSet CargaPersonaInfo()
    {    
        // Sets the database on loData, not on the inherited field, and runs without a transaction.
        loData.DataBase = this.BasedeDatos;

        // The employee id is passed as a quoted positional argument with no parameter name.
        loData.Sentencia = "sp_FHL_PersonaEventoCabEditPersona '" + ID_PersonaEmpleado.ToString().Trim() + "'";

        loData.GetData(ref ldsPersonaEvento);

        return ldsPersonaEvento;
    }

    #endregion

    #region "Metodos Privados"

    //Duplica las comillas simples para que el texto no altere la sentencia
    private static string EscapaComillas(string valor)
    {
        // Same quote doubling as in the entity class; null stays null.
        return valor == null ? null : valor.Replace("'", "''");
    }

    #endregion

    #region "Constructor"

    public clsFHL_Cat_PersonaEvento()
	{
	}

    #endregion

    #region "Propiedades Publicas"
    public int ID_PersonaEvento
    {
        get
        {
            return lI_ID_PersonaEvento;
        }

        set
        {
            lI_ID_PersonaEvento = value;
        }
    }

    public int ID_PersonaEmpleado
    {
        get
        {
            return lI_ID_PersonaEmpleado;
        }

        set
        {
            lI_ID_PersonaEmpleado = value;
        }
    }

    public int ID_PersonaFisica
    {
        get
        {
            return lI_ID_PersonaFisica;
        }

        set
        {
            lI_ID_PersonaFisica = value;
        }
    }

    public int ID_EstatusEvento
    {
        get
        {
            return lI_ID_EstatusEvento;
        }

        set
        {
            lI_ID_EstatusEvento = value;
        }
    }

    public int ID_EstatusIncidencia
    {
        get
        {
            return lI_ID_EstatusIncidencia;
        }

        set
        {
            lI_ID_EstatusIncidencia = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return lI_ID_PersonaUsuario;
        }

        set
        {
            lI_ID_PersonaUsuario = value;
        }
    }

    public int ID_Procedimiento
    {
        get
        {
            return lI_ID_Procedimiento;
        }

        set
        {
            lI_ID_Procedimiento = value;
        }
    }
    public int NumeroEmpleado
    {
        get
        {
            return lI_NumeroEmpleado;
        }

        set
        {
            lI_NumeroEmpleado = value;
        }
    }

    public DateTime Pev_FechaRegistro
    {
        get
        {
            return lDt_Pev_FechaRegistro;
        }

        set
        {
            lDt_Pev_FechaRegistro = value;
        }
    }

    public DateTime Pev_FechaInicial
    {
        get
        {
            return lDt_Pev_FechaInicial;
        }

        set
        {
            lDt_Pev_FechaInicial = value;
        }
    }

    public DateTime Pev_FechaTermino
    {
        get
        {
            return lDt_Pev_FechaTermino;
        }

        set
        {
            lDt_Pev_FechaTermino = value;
        }
    }

    /// <summary>
    /// Sent quoted in the load and save calls. In TerminaTicket a null or blank value becomes NULL.
    /// </summary>
    public string ID_Incidencia
    {
        get
        {
            return lSt_ID_Incidencia;
        }

        set
        {
            lSt_ID_Incidencia = value;
        }
    }

    public string Pev_Nota
    {
        get
        {
            return lSt_Pev_Nota;
        }

        set
        {
            lSt_Pev_Nota = value;
        }
    }

    /// <summary>
    /// Kept as text and sent escaped but not reformatted, unlike Pev_FechaInicial, which is
    /// formatted from a DateTime.
    /// </summary>
    public string FechaInicio
    {
        get
        {
            return lSt_FechaInicio;
        }

        set
        {
            lSt_FechaInicio = value;
        }
    }

    public string FechaTermino
    {
        get
        {
            return lSt_FechaTermino;
        }

        set
        {
            lSt_FechaTermino = value;
        }
    }

    public string RazonSocial
    {
        get
        {
            return lSt_RazonSocial;
        }

        set
        {
            lSt_RazonSocial = value;
        }
    }

    public string Pev_GocedeSueldo
    {
        get
        {
            return lSt_Pev_GocedeSueldo;
        }

        set
        {
            lSt_Pev_GocedeSueldo = value;
        }
    }

    public string Pev_Motivo
    {
        get
        {
            return lSt_Pev_Motivo;
        }

        set
        {
            lSt_Pev_Motivo = value;
        }
    }

    public string Pev_Referencia
    {
        get
        {
            return lSt_Pev_Referencia;
        }

        set
        {
            lSt_Pev_Referencia = value;
        }
    }

    public string Pev_Periodo
    {
        get
        {
            return lSt_Pev_Periodo;
        }

        set
        {
            lSt_Pev_Periodo = value;
        }
    }


    public int Pev_CantidadDias
    {
        get
        {
            return lI_CantidadDias;
        }

        set
        {
            lI_CantidadDias = value;
        }
    }

    /// <summary>
    /// Holds only this class's database name. The methods copy it into the inherited BaseDeDatos or
    /// into loData before each call, so setting it has no effect until one of them runs.
    /// </summary>
    public string BasedeDatos
    {
        get
        {
            return lSt_DataBase;
        }

        set
        {
            lSt_DataBase = value;
        }
    }
    #endregion

}
