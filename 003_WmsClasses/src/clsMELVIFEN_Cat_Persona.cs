/*
 * Holds person fields used by a set of stored procedures and one direct query. Callers set the
 * relevant properties, then call a method that writes SQL text into the inherited Sentencia and
 * runs it. Most methods return the DataSet from GeneraSet. VerificaEmpresa reads the inherited
 * Resultado afterwards, and the last two methods use ExecConResultadoStd for a message or a bool.
 * Text inputs are trimmed, blank ones become '' or NULL, and single quotes are doubled inside
 * literals.
 */
using System;
using System.Web;
using System.Data;





/// <summary>
/// Summary description for clsMELVIFEN_Cat_Persona
/// </summary>
public class clsMELVIFEN_Cat_Persona : clsFHL_ClaseBase
{    

    public clsMELVIFEN_Cat_Persona() { }



    #region PROPIEDADES

    /// <summary>
    /// Only PersonaCabEditGlobal reads this, sending it as the first positional argument.
    /// </summary>
    public int OptWeb
    {
        get;
        set;
    }

    public int ID_Persona
    {
        get;
        set;
    }

    public int ID_PersonaPadre
    {
        get;
        set;
    }

    public int ID_EntidadNegocioEmpresa
    {
        get;
        set;
    }

    public int ID_Horario
    {
        get;
        set;
    }

    public int ID_JerarquiaPadre
    {
        get;
        set;
    }

    public int ID_Empresa
    {
        get;
        set;
    }

    public int ID_EntidadNegocioCliente
    {
        get;
        set;
    }

    public int ID_Estatus
    {
        get;
        set;
    }
    
    public int ID_Roll
    {
        get;
        set;
    }

    public int ID_PersonaUsuario
    {
        get;
        set;
    }

    public string Per_Nombre
    {
        get;
        set;
    }

    public string Per_Paterno
    {
        get;
        set;
    }

    public string Per_Materno
    {
        get;
        set;
    }

    public string Per_RazonSocial
    {
        get;
        set;
    }


    public string Per_Alias
    {
        get;
        set;
    }

    public string Per_Contrasena
    {
        get;
        set;
    }

    public string Per_Imagen
    {
        get;
        set;
    }

    public string Per_Correo
    {
        get;
        set;
    }

    public string Per_RazonFiscal
    {
        get;
        set;
    }

    public string Per_RFC
    {
        get;
        set;
    }

    public string Per_Direccion
    {
        get;
        set;
    }

    public string Per_CuentaContable
    {
        get;
        set;
    }

    public string Per_IMEI
    {
        get;
        set;
    }

    /// <summary>
    /// This is an alias for the inherited BaseDeDatos, so setting either name changes the database
    /// used by every method here.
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

    public DateTime Per_FechaUltCambioPwd
    {
        get;
        set;
    }

    public DateTime Per_FechaRegistro
    {
        get;
        set;
    }

    public string Opt_Clave
    {
        get;
        set;
    }
   
    public string Per_Marcacion
    {
        get;
        set;
    }
    public int ID_EntidadNegocioTipo
    {
        get;
        set;
    }

    public string Per_NumeroEmpleado
    {
        get;
        set;
    }
    public string Per_CodigoAx_Proveedor
    {
        get;
        set;
    }
    #endregion

    #region FUNCIONES



    /// <summary>
    /// Sends thirteen positional arguments in a fixed order. They are OptWeb, ID_Persona, a quoted
    /// ID_Estatus, then nine text fields as trimmed quoted literals, with null or blank sent as ''.
    /// ID_PersonaUsuario comes last and is unquoted. Nothing is named, so the procedure's parameter
    /// order must match this one.
    /// </summary>
    public DataSet PersonaCabEditGlobal()
    {
        Sentencia = "EXEC sp_MELVIFEN_PersonaCabEditGlobal " + OptWeb.ToString() + "," + ID_Persona.ToString() + ",'" +  ID_Estatus.ToString() + "','" + (Per_Nombre != null && Per_Nombre.Trim().Length != 0 ? Per_Nombre.Trim().Replace("'", "''") : "") +
            "','" + (Per_Paterno != null && Per_Paterno.Trim().Length != 0 ? Per_Paterno.Trim().Replace("'", "''") : "") +
            "','" + (Per_Materno != null && Per_Materno.Trim().Length != 0 ? Per_Materno.Trim().Replace("'", "''") : "") +
            "','" + (Per_Alias != null && Per_Alias.Trim().Length != 0 ? Per_Alias.Trim().Replace("'", "''") : "") +
            "','" + (Per_Contrasena != null && Per_Contrasena.Trim().Length != 0 ? Per_Contrasena.Trim().Replace("'", "''") : "") +
            "','" + (Per_Correo != null && Per_Correo.Trim().Length != 0 ? Per_Correo.Trim().Replace("'", "''") : "") +
            "','" + (Per_RazonSocial != null && Per_RazonSocial.Trim().Length != 0 ? Per_RazonSocial.Trim().Replace("'", "''") : "") +
            "','" + (Per_Direccion != null && Per_Direccion.Trim().Length != 0 ? Per_Direccion.Trim().Replace("'", "''") : "") +
            "','" + (Per_RFC != null && Per_RFC.Trim().Length != 0 ? Per_RFC.Trim().Replace("'", "''") : "") +
            "'," + ID_PersonaUsuario.ToString();

        // Three named parameters are appended after a comma only when the database name uppercases
        // to FH_ADS. The ToUpper call needs BasedeDatos to be non-null. The joined text goes
        // through RemoverUltimaComa before it replaces Sentencia.
        if (BaseDeDatos.ToUpper().Equals("FH_ADS"))
        {
            Sentencia = RemoverUltimaComa(Sentencia + "," +
                                          validarParametro("@Per_CodigoAx_Proveedor", Per_CodigoAx_Proveedor, true) +
                                          validarParametro("@ID_EntidadNegocioTipo",
                                              ID_EntidadNegocioTipo.ToString(), false) +
                                          validarParametro("@Per_Marcacion", Per_Marcacion, true));
               
        }


        return GeneraSet();
    }

    /// <summary>
    /// Builds a direct SELECT rather than a procedure call. The CASE maps ID_Estatus '2' to
    /// INACTIVO and any other value to ACTIVO. WITH(NOLOCK) reads without shared locks, so
    /// uncommitted rows can appear. For example, ID_Persona 15 ends the text with WHERE
    /// p.ID_Persona=15.
    /// </summary>
    public DataSet CargaPersona()
    {
        Sentencia = "SELECT p.ID_Persona, p.Per_Nombre, p.Per_Paterno, p.Per_Materno, p.Per_RazonSocial, ";
        Sentencia += "p.Per_Alias, p.Per_Contrasena, p.Per_Correo ,p.Per_RFC, ";
        Sentencia += "CASE WHEN p.ID_Estatus = '2' THEN 'INACTIVO' ELSE 'ACTIVO' END AS Estatus, p.ID_Estatus ";
        Sentencia += "FROM MELVIFEN_Persona p WITH(NOLOCK) ";
        //Consulta usuarios por campo seleccionadoo
        Sentencia = Sentencia + "WHERE p.ID_Persona=" + ID_Persona.ToString().Trim();
        return GeneraSet();
    }


    public DataSet CargaPersonaGlobal()
    {
        Sentencia = "EXEC sp_MELVIFEN_CargaPersonaGlobal " + ID_Persona.ToString().Trim();        
        return GeneraSet();
    }


    /// <summary>
    /// Uses the same procedure as CargaComboPersonaOperador but leaves out the trailing argument 1.
    /// The id is sent quoted, and a blank Per_Nombre is sent as ''.
    /// </summary>
    public DataSet CargaPersonaOperador()
    {
        Sentencia = "EXEC sp_MELVIFEN_PersonaRollOperador '" + ID_Persona.ToString().Trim() + "','" + (Per_Nombre != null && Per_Nombre.Trim().Length != 0 ? Per_Nombre.Trim().Replace("'", "''") : "") + "'";

        return GeneraSet();
    }


    public DataSet CargaComboPersonaOperador()
    {
        Sentencia = "EXEC sp_MELVIFEN_PersonaRollOperador '" + ID_Persona.ToString().Trim() + "','" + (Per_Nombre != null && Per_Nombre.Trim().Length != 0 ? Per_Nombre.Trim().Replace("'", "''") : "") + "',1";

        return GeneraSet();
    }


    public DataSet CargaComboPersonaSupervisor()
    {
        Sentencia = "EXEC sp_MELVIFEN_PersonaRollSupervisor ";

        return GeneraSet();
    }

    /// <summary>
    /// Follows the CargaComboPersonaOperador pattern against sp_MELVIFEN_PersonaRollAuxiliar: a
    /// quoted id, a quoted trimmed name, then 1.
    /// </summary>
    public DataSet CargaComboPersonaAuxiliar()
    {
        Sentencia = "EXEC sp_MELVIFEN_PersonaRollAuxiliar '" + ID_Persona.ToString().Trim() + "','" + (Per_Nombre != null && Per_Nombre.Trim().Length != 0 ? Per_Nombre.Trim().Replace("'", "''") : "") + "',1";

        return GeneraSet();
    }


    public DataSet CargaPersonaUsuario()
    {
        // Sends the unquoted id, then alias and password as trimmed quoted literals, with blank
        // ones sent as ''.
        Sentencia = "EXEC sp_MELVIFEN_PersonaUsuario " + ID_Persona.ToString().Trim() + ",'" + (Per_Alias != null && Per_Alias.Trim().Length != 0 ? Per_Alias.Trim().Replace("'", "''") : "") + "','" + (Per_Contrasena != null && Per_Contrasena.Trim().Length != 0 ? Per_Contrasena.Trim().Replace("'", "''") : "") + "'";
        return GeneraSet();
    }

    public DataSet CargaPersonaInfo()
    {
        Sentencia = "EXEC sp_MELVIFEN_PersonaEventoCabEditPersona '" + ID_Persona.ToString().Trim() + "'";
        return GeneraSet();
    }

    public DataSet CargaPersonaConNumeroEmpleado()
    {
        Sentencia = "Execute sp_MELVIFEN_PersonaConNumeroDeEmpleado ";
        return GeneraSet();
    }

    public DataSet CargaComboPersona()
    {
        // Alias and password go as SQL null with @tipo = 1, so only ID_Roll varies. An unset
        // ID_Roll is sent as 0.
        Sentencia = "Execute sp_MELVIFEN_Persona @Per_Alias = null , @Per_Contrasena = null , @tipo = 1 , @ID_Roll = "+ID_Roll.ToString();
        return GeneraSet();
    }

    /// <summary>
    /// Runs the query, then reads column verifica from the first row of the first table in the
    /// inherited Resultado. With no rows it returns 0.
    /// </summary>
    public int VerificaEmpresa()
    {
        Sentencia = " Execute sp_MELVIFEN_PersonaConsulaEmpresa @tipo = 1 , @ID_Persona  = " + ID_Persona.ToString() +", @ID_Empresa = " + ID_Empresa.ToString(); 
        GeneraSet();
        if (Resultado.Tables[0].Rows.Count>0)
            {
                // int.Parse throws if verifica is null or non-numeric, so the procedure has to
                // return an integer in that column.
                return int.Parse(Resultado.Tables[0].Rows[0]["verifica"].ToString());
            }
            else
            {
                return 0;
        }
    }

    public DataSet PersonaOrdenProduccion()
    {
        // A blank or null Opt_Clave becomes NULL rather than an empty literal.
        Sentencia = "Execute sp_MELVIFEN_PersonaOrdenProduccion @Opt_Clave = " + (Opt_Clave != null && Opt_Clave.Trim().Length != 0 ? "'" + Opt_Clave.Trim().Replace("'", "''") + "'" : "NULL");
        return GeneraSet();
    }

    public string EnviaCorreoConfirmacion()
    {
        // ID_Persona, not ID_PersonaUsuario, is what gets sent as @ID_PersonaUsuario, so set
        // ID_Persona to the target user. The returned text is MensajeDeResultado as
        // ExecConResultadoStd leaves it.
        Sentencia = "exec sp_MELVIFEN_Correo_ConfirmaUsuario @ID_PersonaUsuario=" + ID_Persona.ToString();
        ExecConResultadoStd();
        return MensajeDeResultado;
    }

    public bool Inactiva_Activa_Usuario()
    {
        // Overwrites the database with the session value under "sBase", discarding any BasedeDatos
        // set earlier. This needs a live HttpContext session with that key.
        BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        // Uses named parameters with @Tipo = 3. The two validarParametro results are appended, and
        // RemoverUltimaComa is applied to the whole text before it runs.
        Sentencia = RemoverUltimaComa("exec sp_MELVIFEN_Ax_Proveedores @Tipo = 3," +
                                        validarParametro("@ID_Estatus", ID_Estatus.ToString(), false) +
                                        validarParametro("@ID_Persona", ID_Persona.ToString(), false));

        return ExecConResultadoStd();
    }


    #endregion
}
