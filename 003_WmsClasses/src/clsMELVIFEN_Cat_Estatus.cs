/*
 * Reads and saves status records through the inherited clsFHL_ClaseBase. Each method writes the
 * base Sentencia text and returns GeneraSet(), and BasedeDatos maps to the base BaseDeDatos. The
 * three combo methods pass the type or procedure ID. CargaEstatus filters by ID and name.
 * GuardaEstatus sends fifteen positional arguments taken from the ID and text properties. String
 * properties have no defaults, so every one used by a method must be set before that method runs.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Estatus
/// </summary>
public class clsMELVIFEN_Cat_Estatus : clsFHL_ClaseBase
{
    private int lI_ID_Estatus;
    /// <summary>
    /// No method in this class puts this entity value into a statement.
    /// </summary>
    private int lI_ID_PersonaEntidad;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_Giro;
    private int lI_ID_VehiculoTipo;
    private int lI_ID_Procedimiento;

    private int lI_ID_EstatusResponsable;
    private int lI_Tipo;
    private string lSt_Est_Nombre;
    private string lSt_Est_Nombre_ES_US;
    private string lSt_Est_CodigoCliente;
    private string lSt_Est_Grupo;
    private string lSt_Est_Grupo_ES_US;
    private string lSt_Est_CodigoClienteA;
    private string lSt_Est_Alias;
    private string lSt_Est_Alias_ES_US;
    private string lSt_Est_Detecta;
    private string lSt_Est_Libera;

    private int lI_ID_EstatusTipo;
    private int lI_Est_DetieneAlerta;
    private int lI_Est_DetieneAlertaTiempo;
    private DateTime lDt_Est_FechaRegistro;

    public clsMELVIFEN_Cat_Estatus()
    {
    }

    public DataSet CargaCombo()
    {
        // The second and third arguments are fixed. For example, Tipo 2 gives Exec
        // sp_MELVIFEN_ConsultaCatEstatus 2,-88888,''.
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatEstatus " + this.Tipo.ToString() + ",-88888,''";
        return GeneraSet(); 

    }

    public DataSet CargaComboXProcedimiento()
    {
        // This uses named parameters: @ParaCombo is 4, the ID and description are sent as SQL
        // null, and only ID_Procedimiento comes from the instance.
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatEstatus @ParaCombo = 4 ," +
            "@id_Estatus = null ," +
            "@Descripcion  = null ," +
            "@ID_Procedimiento = " + this.ID_Procedimiento.ToString();
        return GeneraSet(); 
    }

    public DataSet CargaComboGlobal()
    {
        // Sends the same arguments as CargaCombo to the global procedure.
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatEstatusGlobal " + this.Tipo.ToString() + ",-88888,''";
        return GeneraSet();

    }

    public DataSet CargaEstatus()
    {
        // Est_Nombre must be non-null, because ToString() is called on it; its single quotes are
        // doubled.
        Sentencia = "Exec sp_MELVIFEN_EstatusCab " + 
            this.ID_Estatus.ToString().Trim() + ",'" +
            this.Est_Nombre.ToString().Trim().Replace("'", "''") + "'";
        return GeneraSet();
    }

    public DataSet GuardaEstatus()
    {
        // The argument order is the contract with the procedure. It runs status ID, user,
        // responsible, name, type, English name, client code, group, English group, second client
        // code, alert time, alias, English alias, detecta and libera.
        Sentencia = "Exec sp_MELVIFEN_EstatusCabEdit " + 
            this.ID_Estatus.ToString().Trim() + "," +
            this.ID_PersonaUsuario.ToString().Trim() + "," +
            this.ID_EstatusResponsable.ToString().Trim() + ",'";
        // Each piece ends with an opening quote that the next piece closes. Moving an argument
        // means keeping those quote pairs matched.
        Sentencia += this.Est_Nombre.ToString().Trim().Replace("'", "''") + "'," + 
            this.ID_EstatusTipo.ToString().Trim() + ",'" +
            this.Est_Nombre_ES_US.ToString().Trim().Replace("'", "''") + "','" +
            this.Est_CodigoCliente.ToString().Trim().Replace("'", "''") + "','";
        Sentencia += this.Est_Grupo.ToString().Trim().Replace("'", "''") + "','" +
            this.Est_Grupo_ES_US.ToString().Trim().Replace("'", "''") + "','" +
            this.Est_CodigoClienteA.ToString().Trim().Replace("'", "''") + "'," +
            this.Est_DetieneAlertaTiempo.ToString().Trim() + ",'";
        Sentencia += this.Est_Alias.ToString().Trim().Replace("'", "''") + "','" +
            this.Est_Alias_ES_US.ToString().Trim().Replace("'", "''") + "','" +
            this.Est_Detecta.ToString().Trim().Replace("'", "''") + "','" +
            this.Est_Libera.ToString().Trim().Replace("'", "''") + "'";

        return GeneraSet();
    }

    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }
    public int ID_PersonaEntidad
    {
        get { return lI_ID_PersonaEntidad; }
        set { lI_ID_PersonaEntidad = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_Giro
    {
        get { return lI_ID_Giro; }
        set { lI_ID_Giro = value; }
    }
    public int ID_Procedimiento
    {
        get { return lI_ID_Procedimiento; }
        set { lI_ID_Procedimiento = value; }
    }
    public int ID_VehiculoTipo
    {
        get { return lI_ID_VehiculoTipo; }
        set { lI_ID_VehiculoTipo = value; }
    }
    public int ID_EstatusResponsable
    {
        get { return lI_ID_EstatusResponsable; }
        set { lI_ID_EstatusResponsable = value; }
    }
    public string Est_Nombre
    {
        get { return lSt_Est_Nombre; }
        set { lSt_Est_Nombre = value; }
    }
    public int ID_EstatusTipo
    {
        get { return lI_ID_EstatusTipo; }
        set { lI_ID_EstatusTipo = value; }
    }
    public string Est_Nombre_ES_US
    {
        get { return lSt_Est_Nombre_ES_US; }
        set { lSt_Est_Nombre_ES_US = value; }
    }
    public string Est_CodigoCliente
    {
        get { return lSt_Est_CodigoCliente; }
        set { lSt_Est_CodigoCliente = value; }
    }
    public string Est_Grupo
    {
        get { return lSt_Est_Grupo; }
        set { lSt_Est_Grupo = value; }
    }
    public string Est_Grupo_ES_US
    {
        get { return lSt_Est_Grupo_ES_US; }
        set { lSt_Est_Grupo_ES_US = value; }
    }
    public string Est_CodigoClienteA
    {
        get { return lSt_Est_CodigoClienteA; }
        set { lSt_Est_CodigoClienteA = value; }
    }
    /// <summary>
    /// This value and Est_FechaRegistro are not among the arguments GuardaEstatus sends.
    /// </summary>
    public int Est_DetieneAlerta
    {
        get { return lI_Est_DetieneAlerta; }
        set { lI_Est_DetieneAlerta = value; }
    }
    public int Est_DetieneAlertaTiempo
    {
        get { return lI_Est_DetieneAlertaTiempo; }
        set { lI_Est_DetieneAlertaTiempo = value; }
    }
    public string Est_Alias
    {
        get { return lSt_Est_Alias; }
        set { lSt_Est_Alias = value; }
    }
    public string Est_Alias_ES_US
    {
        get { return lSt_Est_Alias_ES_US; }
        set { lSt_Est_Alias_ES_US = value; }
    }
    public string Est_Detecta
    {
        get { return lSt_Est_Detecta; }
        set { lSt_Est_Detecta = value; }
    }
    public string Est_Libera
    {
        get { return lSt_Est_Libera; }
        set { lSt_Est_Libera = value; }
    }
    public DateTime Est_FechaRegistro
    {
        get { return lDt_Est_FechaRegistro; }
        set { lDt_Est_FechaRegistro = value; }
    }
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

    public int Tipo
    {
        get { return lI_Tipo; }
        set { lI_Tipo = value; }
    }
}
