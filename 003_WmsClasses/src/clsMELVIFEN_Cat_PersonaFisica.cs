/*
 * Reads and writes person records, their relatives and their menu permissions by building SQL EXEC
 * strings from property values and running them. Three classes do this. Each holds its values in
 * private fields behind properties, and each query method copies BasedeDatos into its own
 * DataAccess object, sets Sentencia, and returns the DataSet that GetData filled. The person class
 * also uses base-class helpers (Sentencia, GeneraSet, ExecConResultadoStd, generaResultado) for
 * the e-mail, supplier lookup and supplier-link steps. generaClaveProveedorClienteContable chains
 * those steps in a fixed order: lookup, validation, external insert, local save, then link.
 */
using System;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// Person record with its queries. Set BasedeDatos before calling any method, because every
/// loData-based query copies it into loData.DataBase and the base-class paths rely on the
/// BaseDeDatos value the same setter writes.
/// </summary>
public class clsMELVIFEN_Cat_PersonaFisica: clsFHL_ClaseBase
{
    #region "Propiedades" 
    /// <summary>
    /// Integer identifiers default to 0, and a 0 is sent as the quoted text '0' in most queries
    /// rather than as NULL.
    /// </summary>
    int li_ID_ParentescoBeneficiario = 0, li_ID_PersonaFisica = 0, li_ID_RelacionLaboral = 0, li_ID_EstadoCivil = 0, li_ID_PersonaUsuario = 0
        , li_ID_PersonaSupervisor = 0, li_ID_Empresa = 0, li_ID_Estatus = 0, li_ID_Departamento = 0, li_ID_Puesto = 0, li_ID_VehiculoFamilia = 0, li_ID_Estado_LugarTrabajo = 0;
    /// <summary>
    /// The employee number is kept as text, defaulting to "0". Queries trim it and double any
    /// apostrophe inside it.
    /// </summary>
    string li_PerF_NumeroEmpleado = "0";
    /// <summary>
    /// li_ID_Persona is a string despite its prefix, and GuardaPersonaFisica escapes it like the
    /// other text fields.
    /// </summary>
    string lst_PerF_Nombre = "", lst_PerF_Paterno = "", lst_PerF_Materno = "", lst_PerF_Sexo = "", li_ID_Persona = "", lst_PerF_Domicilio = ""
        , lst_PerF_CP = "", lst_PerF_Telefono1 = "", lst_PerF_Telefono2 = "";
    int li_ID_Estados = 0, li_ID_CodigoPostal = 0, li_ID_Municipio = 0, li_ID_Roll = 0, li_WMS = 0;
    string lst_PerF_RFC = "", lst_PerF_CURP = "", lst_PerF_NSS = "", lst_PerF_FechaIngreso = "", lst_PerF_FechaNacimiento = ""
        , lst_PerF_NombreBeneficiario = "", lst_PerF_FechaBaja = "", lst_PerF_Observaciones = "";
    /// <summary>
    /// Backing value for BasedeDatos. It starts empty, so queries run against an empty database
    /// name until it is set.
    /// </summary>
    string lSt_DataBase = "";
    private string lst_PerF_FechaNomina = "";
    String lst_PerF_MotivoSalida = "";
    public String PerF_MotivoSalida
    {
        get { return lst_PerF_MotivoSalida; }
        set { lst_PerF_MotivoSalida = value; }
    }

    public string PerF_Imagen { get; set; }

    #endregion

    #region "Contructor" 

    public clsMELVIFEN_Cat_PersonaFisica()
    { }
    #endregion

    /// <summary>
    /// One DataSet per instance, passed by ref to every loData query and then returned, so callers
    /// of different methods receive this same field.
    /// </summary>
    DataSet dsPersonaFisica = new DataSet();
    /// <summary>
    /// Single DataAccess reused by every query method. DataBase and Sentencia are overwritten on
    /// each call.
    /// </summary>
    DataAccess loData = new DataAccess();

    #region "Métodos"
    
    /// <summary>
    /// Calls the procedure with a leading positional 2, then the ID and name as quoted text. For
    /// example, ID 15 and name O'Neil give: exec sp_MELVIFEN_PersonaFisica 2,'15','O''Neil'.
    /// </summary>
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisica 2" + ",'" + ID_PersonaFisica.ToString().Trim() + "'" +
            ",'" + PerF_Nombre.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }
    /// <summary>
    /// Mode 0 with seven positional, quoted filters. Their order must match the procedure's
    /// parameter order because no names are given.
    /// </summary>
    public DataSet CargaPersonaFisica()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisica 0"
            + ",'" + ID_PersonaFisica.ToString().Trim() + "'"
            + ",'" + PerF_Nombre.ToString().Trim().Replace("'", "''") + "'"
            + ",'" + ID_RelacionLaboral.ToString().Trim() + "'"
            + ",'" + ID_EstadoCivil.ToString().Trim() + "'"
            + ",'" + ID_PersonaUsuario.ToString().Trim() + "'"
            + ",'" + ID_Estatus.ToString().Trim() + "'"
            + ",'" + PerF_NumeroEmpleado.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }

    /// <summary>
    /// Saves one document row for the current ID_PersonaFisica. Ids and the received flag are sent
    /// unquoted, and the date is sent quoted or as NULL.
    /// </summary>
    public DataSet GuardaDocumentoPersonaFisica(Int64 id_documentoPersonaFisica, Int32 id_Documento, bool docPF_Recibido, DateTime FechaRecepcion)
     {
         string lFechaRecepcion = "null";
         // The 1900-01-01 literal acts as a "no date" marker and becomes SQL NULL. Any other date
         // is formatted as eight digits (year, month, day) inside quotes, which does not depend on
         // culture.
         if (FechaRecepcion != DateTime.Parse("01/01/1900"))
         {lFechaRecepcion = "'" + string.Format("{0:yyyyMMdd}", FechaRecepcion) + "'";}
         else
             lFechaRecepcion = "null";

         loData.DataBase = BasedeDatos;
        // The statement has no exec keyword and starts with the procedure name. The bool renders
        // as True or False without quotes.
        loData.Sentencia = " sp_MELVIFEN_PersonaFisicaDocumentoCabEdit " +
                " @ID_DocumentoPersonaFisica =" + id_documentoPersonaFisica.ToString() +
                " ,@id_personafisica =" + ID_PersonaFisica.ToString() +
                ", @id_Documento=" + id_Documento.ToString() + "," +
                " @docPF_Recibido =" + docPF_Recibido.ToString() +
                ",@docPF_FechaRecepcion =" + lFechaRecepcion;
        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }

    public DataSet GuardaPersonaFisica()
    {
        // Text values are trimmed and have apostrophes doubled inside quotes. Ints and bools
        // (sizes, Apto flags, CuentaBancaria, supervisor) go unquoted, and bools render as True or
        // False. The MotivoSalida fragment ends with a comma so the two validarParametro fragments
        // follow as further parameters. The whole text passes through RemoverUltimaComa before the
        // optional tails below are added.
        string ls_parametros = clsFHL_ClaseBase.RemoverUltimaComa(
              "@tipo = 1"
            +",@ID_PersonaFisica = '" + ID_PersonaFisica.ToString().Trim() + "'"
            +",@PerF_Nombre = '" + PerF_Nombre.ToString().Trim().Replace("'","''") +"'"
            +",@ID_RelacionLaboral = '" + ID_RelacionLaboral.ToString().Trim() + "'"
            +",@ID_EstadoCivil = '" + ID_EstadoCivil.ToString().Trim() + "'"
            +",@ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "'"
            +",@ID_Estatus = '" + ID_Estatus.ToString().Trim() + "'"
            +",@PerF_NumeroEmpleado = '" + PerF_NumeroEmpleado.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_Paterno = '" + PerF_Paterno.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_Materno = '" + PerF_Materno.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_Sexo = '" + PerF_Sexo.ToString().Trim().Replace("'", "''") + "'"
            +",@PerF_Domicilio = '" + PerF_Domicilio.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_CP = '" + PerF_CP.ToString().Trim().Replace("'", "''") + "'"
            +",@PerF_Telefono1 = '" + PerF_Telefono1.ToString().Trim().Replace("'", "''") + "'"
            +",@PerF_Telefono2 = '" + PerF_Telefono2.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_RFC = '" + PerF_RFC.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_CURP = '" + PerF_CURP.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_NSS = '" + PerF_NSS.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_FechaIngreso = '" + PerF_FechaIngreso.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_FechaNacimiento = '" + PerF_FechaNacimiento.ToString().Trim().Replace("'", "''") +"'"
            +",@PerF_NombreBeneficiario = '" + PerF_NombreBeneficiario.ToString().Trim().Replace("'","''")+"'"
            +",@ID_Persona = '" + ID_Persona.ToString().Trim().Replace("'", "''") + "'"
            +",@ID_Departamento = '" + ID_Departamento.ToString().Trim() + "'"
            +",@ID_Puesto = '" + ID_Puesto.ToString().Trim() + "'"
            +",@ID_ParentescoBeneficiario = '" + ID_ParentescoBeneficiario.ToString().Trim() + "'"
            +",@ID_Estados = '" + ID_Estados.ToString().Trim() + "'"
            +",@ID_Municipios = '" + ID_Municipio.ToString().Trim().Replace("'", "''") +"'"
            +",@ID_CodigoPostal = '" + ID_CodigoPostal.ToString().Trim() + "'"
            +",@ID_Roll = '" + ID_Roll.ToString().Trim() + "'"
            +",@PerF_WMS = '" + WMS.ToString().Trim() + "'"
            +",@PerF_FechaBaja = '" + PerF_FechaBaja.ToString().Trim().Replace("'", "''") + "'"
            +",@PerF_Observaciones = '" + PerF_Observaciones.ToString().Trim().Replace("'", "''") +"'"
            +",@ID_VehiculoFamilia = '" + ID_VehiculoFamilia.ToString().Trim() + "'"
            +",@ID_Estado_LugarTrabajo = '" + ID_Estado_LugarTrabajo.ToString().Trim() + "'"
            +",@ID_CertificadoTipo = '" + ID_CertificadoTipo.ToString().Trim()+"'"
            +",@PerF_FechaNomina = '" + PerF_FechaNomina.ToString().Trim().Replace("'", "''") +"'"
            +",@ID_Empresa = '" + ID_Empresa.ToString()+"'"
            +",@ID_PersonaSupervisor="+ID_PersonaSupervisor.ToString()+" "
            +",@PerF_TallaCamisa="+PerF_TallaCamisa.ToString()+" "
            +",@PerF_TallaPantalon="+PerF_TallaPantalon.ToString()+" "
            +",@PerF_TallaZapatos="+PerF_TallaZapatos.ToString()+" "
            +",@PerF_Apto="+PerF_Apto.ToString()+" "
            +",@PerF_AConsideracion="+PerF_AConsideracion.ToString()+" "
            +",@PerF_NoApto="+PerF_NoApto.ToString()+" "
            +",@PerF_PrestacionesAdionales ='" + PerF_PrestacionesAdionales.Trim().Replace("'", "''") + "'"
            +",@PerF_Sustituye ='" + PerF_Sustituye.Trim().Replace("'", "''") + "'"
            +",@PerF_Nota ='" + PerF_Nota.Trim().Replace("'", "''") + "'"
            +",@PerF_CorreoElectronico='" + PerF_CorreoElectronico.Trim().Replace("'", "''") + "'"
            + ",@PerF_CuentaBancaria=" + PerF_CuentaBancaria.ToString() + " "
            + ",@PerF_MotivoSalida = '" + PerF_MotivoSalida.ToString().Trim().Replace("'", "''") +"',"
            + clsFHL_ClaseBase.validarParametro("@PerF_CuentaBancaria_Numero", PerF_CuentaBancaria_Numero, true)
            + clsFHL_ClaseBase.validarParametro("@PerF_CuentaBancaria_Estatus", PerF_CuentaBancaria_Estatus, true));

        // Appended after comma removal, so this fragment carries its own leading comma. It is
        // skipped when the image is null or only whitespace.
        ls_parametros+= ((PerF_Imagen != null) && (PerF_Imagen.Trim() != "")) ? ",@PerF_Imagen = '" + PerF_Imagen.Trim().Replace("'", "''") + "'" : "";
        // Same optional pattern for the external supplier key. A blank key sends nothing, leaving
        // the parameter to the procedure's default.
        ls_parametros += ((ID_AxProveedor != null) && (ID_AxProveedor.Trim().Length > 0)) ? ",@ID_AxProveedor = '" + ID_AxProveedor.Trim().Replace("'", "''") + "'" : "";

        // The database is assigned only now because the parameter text above reads properties only
        // and does not touch loData.
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisica "
            + ls_parametros;
        loData.GetData(ref dsPersonaFisica);        
        return dsPersonaFisica;
    }

    /// <summary>
    /// Mode 3 lookup by ID_PersonaFisica. The result is PerF_Imagen from the first row of the first
    /// table, trimmed, or "" when no table or row comes back. A result missing that column throws
    /// from the DataRow indexer.
    /// </summary>
    public string CargaPersonaFisicaPathImagen()
    {
        string ls_Drt = "";

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisica "
            + "@tipo = 3"
            + ",@ID_PersonaFisica = '" + ID_PersonaFisica.ToString().Trim() + "'";
        loData.GetData(ref dsPersonaFisica);
        if (dsPersonaFisica.Tables.Count > 0)
        {
            if (dsPersonaFisica.Tables[0].Rows.Count > 0)
            { 
                ls_Drt = dsPersonaFisica.Tables[0].Rows[0]["PerF_Imagen"].ToString().Trim(); 
            }
        }
        return ls_Drt;
    }

    /// <summary>
    /// The ID_Roll parameter hides the property of the same name, so the value passed in is sent,
    /// not the stored one.
    /// </summary>
    public DataSet MuestraPersonaporRoll(int ID_Roll)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_Cat_PersonaFisicaConsultaxRol @id_roll=" + ID_Roll.ToString();
        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }

    /// <summary>
    /// Takes no filter: the procedure is called without arguments.
    /// </summary>
    public DataSet MuestraPersonaporPuesto()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_Cat_PersonaFisicaConsultaxPuesto ";
        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }
   
    #endregion
    /// <summary>
    /// Key used by nearly every query. The event, supplier and link queries turn a value of 0 or
    /// less into NULL, while the other queries send it as '0'.
    /// </summary>
    public int ID_PersonaFisica
    {
        get { return li_ID_PersonaFisica; }
        set { li_ID_PersonaFisica = value; }
    }

    public int ID_RelacionLaboral
    {
        get { return li_ID_RelacionLaboral; }
        set { li_ID_RelacionLaboral = value; }
    }
    public int ID_EstadoCivil
    {
        get { return li_ID_EstadoCivil; }
        set { li_ID_EstadoCivil = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return li_ID_PersonaUsuario; }
        set { li_ID_PersonaUsuario = value; }
    }
    public int ID_PersonaSupervisor
    {
        get { return li_ID_PersonaSupervisor; }
        set { li_ID_PersonaSupervisor = value; }
    }

    public int ID_Estatus
    {
        get { return li_ID_Estatus; }
        set { li_ID_Estatus = value; }
    }


    /// <summary>
    /// Kept as text, unlike the other ID properties.
    /// </summary>
    public string ID_Persona
    {
        get { return li_ID_Persona; }
        set { li_ID_Persona = value; }
    }




    public int ID_Departamento
    {
        get { return li_ID_Departamento; }
        set { li_ID_Departamento = value; }
    }
    public int ID_Puesto
    {
        get { return li_ID_Puesto; }
        set { li_ID_Puesto = value; }
    }

    public int ID_ParentescoBeneficiario
    {
        get { return li_ID_ParentescoBeneficiario; }
        set { li_ID_ParentescoBeneficiario = value; }
    }

    public int ID_Estados
    {
        get { return li_ID_Estados; }
        set { li_ID_Estados = value; }
    }
    public int ID_Municipio
    {
        get { return li_ID_Municipio; }
        set { li_ID_Municipio = value; }
    }
    public int ID_CodigoPostal
    {
        get { return li_ID_CodigoPostal; }
        set { li_ID_CodigoPostal = value; }
    }
    public int ID_Empresa
    {
        get { return li_ID_Empresa; }
        set { li_ID_Empresa = value; }
    }
    public int ID_Roll
    {
        get { return li_ID_Roll; }
        set { li_ID_Roll = value; }
    }
    public int WMS
    {
        get { return li_WMS; }
        set { li_WMS = value; }
    }

    public int ID_VehiculoFamilia
    {
        get { return li_ID_VehiculoFamilia; }
        set { li_ID_VehiculoFamilia = value; }
    }

    public int ID_Estado_LugarTrabajo
    {
        get { return li_ID_Estado_LugarTrabajo; }
        set { li_ID_Estado_LugarTrabajo = value; }
    }
    /// <summary>
    /// The string default of "0" means an unset employee number is sent as '0', not as empty text.
    /// </summary>
    public string PerF_NumeroEmpleado
    {
        get { return li_PerF_NumeroEmpleado; }
        set { li_PerF_NumeroEmpleado = value; }
    }

    public string PerF_Nombre
    {
        get { return lst_PerF_Nombre; }
        set { lst_PerF_Nombre = value; }
    }
    public string PerF_Paterno
    {
        get { return lst_PerF_Paterno; }
        set { lst_PerF_Paterno = value; }
    }
    public string PerF_Materno
    {
        get { return lst_PerF_Materno; }
        set { lst_PerF_Materno = value; }
    }
    public string PerF_Sexo
    {
        get { return lst_PerF_Sexo; }
        set { lst_PerF_Sexo = value; }
    }
    public string PerF_Domicilio
    {
        get { return lst_PerF_Domicilio; }
        set { lst_PerF_Domicilio = value; }
    }
    public string PerF_CP
    {
        get { return lst_PerF_CP; }
        set { lst_PerF_CP = value; }
    }
    public string PerF_Telefono1
    {
        get { return lst_PerF_Telefono1; }
        set { lst_PerF_Telefono1 = value; }
    }
    public string PerF_Telefono2
    {
        get { return lst_PerF_Telefono2; }
        set { lst_PerF_Telefono2 = value; }
    }

    public string PerF_RFC
    {
        get { return lst_PerF_RFC; }
        set { lst_PerF_RFC = value; }
    }
    public string PerF_CURP
    {
        get { return lst_PerF_CURP; }
        set { lst_PerF_CURP = value; }
    }
    public string PerF_NSS
    {
        get { return lst_PerF_NSS; }
        set { lst_PerF_NSS = value; }
    }
    public string PerF_FechaIngreso
    {
        get { return lst_PerF_FechaIngreso; }
        set { lst_PerF_FechaIngreso = value; }
    }
    public string PerF_FechaNacimiento
    {
        get { return lst_PerF_FechaNacimiento; }
        set { lst_PerF_FechaNacimiento = value; }
    }
    public string PerF_FechaBaja
    {
        get { return lst_PerF_FechaBaja; }
        set { lst_PerF_FechaBaja = value; }
    }
    public string PerF_FechaNomina
    {
        get { return lst_PerF_FechaNomina; }
        set { lst_PerF_FechaNomina = value; }
    }

    public string PerF_Observaciones
    {
        get { return lst_PerF_Observaciones; }
        set { lst_PerF_Observaciones = value; }
    }

    public string PerF_NombreBeneficiario
    {
        get { return lst_PerF_NombreBeneficiario; }
        set { lst_PerF_NombreBeneficiario = value; }
    }

    #region "DataBase"
    /// <summary>
    /// Writes both the local field and the base class's BaseDeDatos, so loData queries and
    /// base-class Sentencia/GeneraSet calls target the same database.
    /// </summary>
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; BaseDeDatos = value; }
    }

    #endregion

    /// <summary>
    /// Null until set by the caller or by a successful generaClaveProveedorClienteContable. The
    /// save and link queries treat null or blank as absent.
    /// </summary>
    public string ID_AxProveedor { get; set; }
    

    //Cuerpo
    public int PerF_TallaCamisa { get; set; }
    public int PerF_TallaPantalon { get; set; }
    public int PerF_TallaZapatos { get; set; }
    /// <summary>
    /// These three flags go unquoted into the save statement as True or False.
    /// </summary>
    public bool PerF_Apto { get; set; }
    public bool PerF_AConsideracion { get; set; }
    public bool PerF_NoApto { get; set; }
    /// <summary>
    /// GuardaPersonaFisica calls Trim on this and the next three properties without a null check,
    /// so they must stay non-null. The empty default satisfies that.
    /// </summary>
    public string PerF_PrestacionesAdionales { get; set; } = "";
    public string PerF_Sustituye { get; set; } = "";
    public string PerF_Nota { get; set; } = "";
    public string PerF_CorreoElectronico { get; set; } = "";
    public int PerF_CuentaBancaria { get; set; }
    public int ID_CertificadoTipo { get; set; }

    public DocumentosPFCollection colDocs { get; set; }

    /// <summary>
    /// Typed wrapper over CollectionBase that stores clsMELVIFEN_Cat_DocumentosPersonaFisica items
    /// in its inner List.
    /// </summary>
    public class DocumentosPFCollection : System.Collections.CollectionBase
    {
        public void Add(clsMELVIFEN_Cat_DocumentosPersonaFisica objProducto)
        {
            List.Add(objProducto);
        }

        /// <summary>
        /// An index below 0 or at or beyond Count is ignored silently instead of throwing.
        /// </summary>
        public void Remove(int index)
        {
            // check to see if there is a producto
            // at the supplied index
            if (index > Count - 1 || index < 0)
            {
                // do nothing
            }
            else
            {
                List.RemoveAt(index);
            }
        }

        /// <summary>
        /// Out-of-range reads and writes throw from the inner list. Reads cast the stored object
        /// back to the document type.
        /// </summary>
        public clsMELVIFEN_Cat_DocumentosPersonaFisica this[int index]
        {
            get
            {
                return (clsMELVIFEN_Cat_DocumentosPersonaFisica)List[index];
            }
            set
            {
                List[index] = value;
            }
        }
    }

    /// <summary>
    /// consulta de las personas fisicas que estan de vacaciones.
    /// </summary>
    public DataSet CargaPersonaFisicaVacaciones()
    {
        // Event query with a fixed procedure code of 180. An ID of 0 or less becomes NULL, and the
        // employee number is always NULL here.
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaEventoCabConsulta " +
            " @ID_PersonaFisica = " + ((ID_PersonaFisica <= 0) ? "NULL" : ID_PersonaFisica.ToString()) +
            ", @ID_NumeroEmpleado = NULL " +
            " , @ID_Procedimiento = 180";
        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }
    /// <summary>
    /// consulta de las personas fisicas que estan en Incapacidad.
    /// </summary>
    public DataSet CargaPersonaFisicaIncapacidad()
    {
        // Same event query as the vacations method, differing only in the procedure code 179.
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaEventoCabConsulta "+
            " @ID_PersonaFisica = "+((ID_PersonaFisica<=0)?"NULL":ID_PersonaFisica.ToString()) +
            ", @ID_NumeroEmpleado = NULL " +
            " , @ID_Procedimiento = 179";
        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }
     public void Envia_Correo_PersonalNuevoIngreso()
    {
         Sentencia = "exec sp_MELVIFEN_EnviaCorreo_Personal_NuevoIngreso "+clsFHL_ClaseBase.RemoverUltimaComa(
             clsFHL_ClaseBase.validarParametro("@NOMBRE", PerF_Nombre, true)
             +clsFHL_ClaseBase.validarParametro("@PUESTO", PerF_Observaciones, true)
             +clsFHL_ClaseBase.validarParametro("@AREA", PerF_Nota,true));
        GeneraSet();
    }
    /// <summary>
    /// Generación de Clave de Proveedor/Cliente Contable (ID_AxProveedor) por medio de la Persona Física y
    /// del servicio wcf de Axapta para la inserción del proveedor.
    /// </summary>
    /// <returns>Bool: true si la clave se generó y false si no</returns>
    public Boolean generaClaveProveedorClienteContable()
    {
        // Stays false unless every check passes, the external insert returns a positive number and
        // the final link succeeds.
        Boolean lBoo_Valido = false;
        DataSet ldtb_Datos = Proveedor_Consulta();
        // Reads the last table of the result, not the first. A null result, no tables or an empty
        // last table stops here.
        if (ldtb_Datos == null || ldtb_Datos.Tables.Count == 0 || ldtb_Datos.Tables[ldtb_Datos.Tables.Count - 1].Rows.Count==0)
        {
            generaResultado(1, "La consulta no devolvió ningún resultado.");
            return lBoo_Valido;
        }

        // Only the first row of that last table is used.
        DataRow ldr_Datos = ldtb_Datos.Tables[ldtb_Datos.Tables.Count - 1].Rows[0];
        // DBNull converts to "", so a NULL column fails these emptiness checks just like empty
        // text. Each failure records code 1 with a message and returns false.
        if (ldr_Datos["ID_PersonaFisica"].ToString() == "")
        {
            generaResultado(1, "No se encontró la Persona Física.");
            return lBoo_Valido;
        }
        if(ldr_Datos["ID_Persona"].ToString()=="")
        {
            generaResultado(1, "La Persona Física no está relacionada en la base de datos de ADS.");
            return lBoo_Valido;
        }
        // A row that already carries a supplier key is rejected, which prevents creating a second
        // supplier for the same person.
        if (ldr_Datos["ID_AxProveedor"].ToString() != "")
        {
            generaResultado(1, "La Persona Física ya está relacionada a un Proveedor.");
            return lBoo_Valido;
        }
        // The role and status checks compare text, so the role must be exactly "6" and a status of
        // "2" is refused.
        if (ldr_Datos["ID_Roll"].ToString()!="6")
        {
            generaResultado(1, "El roll de la persona no es el de Operador.");
            return lBoo_Valido;
        }
        if (ldr_Datos["ID_Estatus"].ToString()=="2")
        {
            generaResultado(1, "La persona está inactiva.");
            return lBoo_Valido;
        }

        // A fresh helper object does the external insert and, on success, the local save of the
        // supplier.
        clsMELVIFEN_AxOperador loAxOp = new clsMELVIFEN_AxOperador();
        // Sends 21 row values joined by "|" in a fixed order, from Name to Street. The receiver
        // depends on that order, so columns must not be added or reordered without changing both
        // sides.
        String ls_Axapta = loAxOp.InsertarProveedor(
             ldr_Datos["Name"].ToString()+"|"
            +ldr_Datos["Address"].ToString() + "|"
            + ldr_Datos["Phone"].ToString() + "|"
            + ldr_Datos["TeleFax"].ToString() + "|"
            + ldr_Datos["VendGroup"].ToString() + "|"
            + ldr_Datos["Currency"].ToString() + "|"
            + ldr_Datos["VATNum"].ToString() + "|"
            + ldr_Datos["Country"].ToString() + "|"
            + ldr_Datos["PaymMode"].ToString() + "|"
            + ldr_Datos["ZipCode"].ToString() + "|"
            + ldr_Datos["State"].ToString() + "|"
            + ldr_Datos["County"].ToString() + "|"
            + ldr_Datos["URL"].ToString() + "|"
            + ldr_Datos["Email"].ToString() + "|"
            + ldr_Datos["CellularPhone"].ToString() + "|"
            + ldr_Datos["PhoneLocal"].ToString() + "|"
            + ldr_Datos["TaxGroup"].ToString()+"|"
            + ldr_Datos["NameAlias"].ToString() + "|"
            + ldr_Datos["LanguageId"].ToString()+"|"
            + ldr_Datos["City"].ToString()+"|"
            + ldr_Datos["Street"].ToString());

        Int32 li_ID_AxProveedor;
        // If the reply does not parse as an Int32, li_ID_AxProveedor becomes 0 and nothing else
        // runs. For example, a reply of "1234" proceeds, while an error text returns false without
        // a generaResultado message.
        Int32.TryParse(ls_Axapta, out li_ID_AxProveedor);
        if (li_ID_AxProveedor > 0)
        {
            // The supplier is saved locally first. The key is then copied to this.ID_AxProveedor
            // before linking, because relacionaPersonaFisicaProveedor reads that property.
            loAxOp.ID_AxProveedor = ls_Axapta;
            loAxOp.AxPrv_Nombre = ldr_Datos["Name"].ToString();
            loAxOp.guardaProcOperador();
            this.ID_AxProveedor = ls_Axapta;
            lBoo_Valido = relacionaPersonaFisicaProveedor();
        }

        return lBoo_Valido;
    }
    /// <summary>
    /// Consulta de datos de la Persona Física a relacionar con el Proveedor contable
    /// </summary>
    /// <returns>Dataset con la consulta</returns>
    public DataSet Proveedor_Consulta()
    {
        // Uses the base-class statement runner. An ID of 0 or less becomes NULL.
        Sentencia = "EXEC sp_MELVIFEN_PersonaFisicaProveedor_Consulta @ID_PersonaFisica = " + ((ID_PersonaFisica <= 0) ? "NULL" : ID_PersonaFisica.ToString());
        return GeneraSet();
    }
    public Boolean relacionaPersonaFisicaProveedor()
    {
        // Links the person to ID_AxProveedor, sending NULL when the key is null or blank. The
        // result comes from ExecConResultadoStd.
        Sentencia = "EXEC sp_MELVIFEN_PersonaFisica_Proveedor @ID_PersonaFisica = " + ((ID_PersonaFisica <= 0) ? "NULL" : ID_PersonaFisica.ToString())
            + ",@ID_AxProveedor = " + ((ID_AxProveedor != null && ID_AxProveedor.Trim().Length > 0) ? "'" + ID_AxProveedor.Trim().Replace("'", "''") + "'":"NULL");
        return ExecConResultadoStd();
    }

    /// <summary>
    /// Both bank fields are added to the save statement through validarParametro with the flag
    /// true.
    /// </summary>
    public string PerF_CuentaBancaria_Numero { get; set; }
    public string PerF_CuentaBancaria_Estatus { get; set; }
}

//clase parentesco, aqui se guardaran los beneficiarios
#region Comentario
/*************** PersonaFisicaParentesco*******************/
#region "Declaración de Variables"
public class clsMELVIFEN_Cat_PersonaFisicaParentesco
{
    /// <summary>
    /// Unlike the person class, this class only stores the database name locally and starts with it
    /// null.
    /// </summary>
    string lSt_DataBase;
    int li_ID_PersonaFisicaParentesco = 0, li_ID_PersonaFisica = 0, li_ID_Parentesco = 0, li_ID_PersonaUsuario = 0;
    string lst_FechaNacimientoParentesco = "", lst_NombrePariente = "";

    DataAccess loData = new DataAccess();
    DataSet dsPersonaFisicaParentesco = new DataSet();
    #endregion
    #region "Constructor"
    public clsMELVIFEN_Cat_PersonaFisicaParentesco()
    {
    }
    #endregion
    #region "Métodos"

    /// <summary>
    /// Mode 0 sends all six values positionally and quoted, in the order user, relative id, person,
    /// relationship, birth date, name.
    /// </summary>
    public DataSet CargaaPersonaFisicaParentesco()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaParentesco 0"
            + ",'" + ID_PersonaUsuario.ToString().Trim() + "'"
            + ",'" + ID_PersonaFisicaParentesco.ToString().Trim() + "'"
            + ",'" + ID_PersonaFisica.ToString().Trim() + "'"
            + ",'" + ID_Parentesco.ToString().Trim() + "'"
            + ",'" + Pfp_FechaNacimientoParentesco.ToString().Trim().Replace("'", "''") + "'"
            + ",'" + Pfp_NombrePariente.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsPersonaFisicaParentesco);
        return dsPersonaFisicaParentesco;
    }
    /// <summary>
    /// Mode 1 uses the same argument list as the query, so every property is sent on save.
    /// </summary>
    public DataSet GuardaPersonaFisicaParentesco()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaParentesco 1"
            + ",'" + ID_PersonaUsuario.ToString().Trim() + "'"
            + ",'" + ID_PersonaFisicaParentesco.ToString().Trim() + "'"
            + ",'" + ID_PersonaFisica.ToString().Trim() + "'"
            + ",'" + ID_Parentesco.ToString().Trim() + "'"
            + ",'" + Pfp_FechaNacimientoParentesco.ToString().Trim().Replace("'", "''") + "'"
            + ",'" + Pfp_NombrePariente.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsPersonaFisicaParentesco);
        return dsPersonaFisicaParentesco;
    }
    /// <summary>
    /// Mode 2 also sends every property, not just the key of the row to remove.
    /// </summary>
    public DataSet BorraPersonaFisicaParentesco()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaParentesco 2"
            + ",'" + ID_PersonaUsuario.ToString().Trim() + "'"
            + ",'" + ID_PersonaFisicaParentesco.ToString().Trim() + "'"
            + ",'" + ID_PersonaFisica.ToString().Trim() + "'"
            + ",'" + ID_Parentesco.ToString().Trim() + "'"
            + ",'" + Pfp_FechaNacimientoParentesco.ToString().Trim().Replace("'", "''") + "'"
            + ",'" + Pfp_NombrePariente.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsPersonaFisicaParentesco);
        return dsPersonaFisicaParentesco;
    }
    #endregion

    #region "Propiedades"
    public int ID_PersonaFisicaParentesco
    {
        get { return li_ID_PersonaFisicaParentesco; }
        set { li_ID_PersonaFisicaParentesco = value; }
    }
    public int ID_PersonaFisica
    {
        get { return li_ID_PersonaFisica; }
        set { li_ID_PersonaFisica = value; }
    }
    public int ID_Parentesco
    {
        get { return li_ID_Parentesco; }
        set { li_ID_Parentesco = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return li_ID_PersonaUsuario; }
        set { li_ID_PersonaUsuario = value; }
    }

    /// <summary>
    /// Kept as text. The three queries trim it and double apostrophes but do not parse or format it
    /// as a date.
    /// </summary>
    public string Pfp_FechaNacimientoParentesco
    {
        get { return lst_FechaNacimientoParentesco; }
        set { lst_FechaNacimientoParentesco = value; }
    }
    public string Pfp_NombrePariente
    {
        get { return lst_NombrePariente; }
        set { lst_NombrePariente = value; }
    }
    #endregion

    #region "DataBase"
    /// <summary>
    /// This setter writes only the local field, because this class does not derive from the base
    /// class.
    /// </summary>
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    #endregion
}
#endregion
/***********************************/
/*************** PersonaPermisoGlobal*******************/
#region "Declaración de Variables"
public class clsMELVIFEN_Cat_PersonaPermiso
{
    /// <summary>
    /// Plain backing fields. The string ones start null because they have no initializer.
    /// </summary>
    int vID_Permiso;
    int vID_Roll ;
    int vID_Persona ;
    int vID_PersonaUsuario;
    int vID_Menu;
    int vID_PersonaEntidad;
    int vPermitido;
    string vBasedeDatos;
    string vPer_Lectura ;
    string vPer_Escritura;
    string vPer_Visible ;

    /// <summary>
    /// One DataAccess and one DataSet per instance, reused and returned by both query methods.
    /// </summary>
    DataAccess loData = new DataAccess();
    DataSet dsPersonaPermiso = new DataSet();
    #endregion
    #region "Constructor"
    public clsMELVIFEN_Cat_PersonaPermiso()
    {
    }
    #endregion
    #region "Métodos"
    /// <summary>
    /// Six unquoted integers are sent positionally to the same procedure used for the read.
    /// </summary>
    public DataSet PersonaPermisoGlobal()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXEC sp_MELVIFEN_PersonaPermisoGlobal "
            + ID_PersonaEntidad.ToString() + ", " + ID_Persona.ToString()
            + ", " + ID_Roll.ToString() + ", " + ID_Menu.ToString()
            + ", " + Permitido.ToString() + ", " + ID_PersonaUsuario.ToString();
        loData.GetData(ref dsPersonaPermiso);
        return dsPersonaPermiso;
    }
    /// <summary>
    /// Sends only the first three integers. For example, entity 1, person 20 and role 3 give: EXEC
    /// sp_MELVIFEN_PersonaPermisoGlobal 1, 20, 3.
    /// </summary>
    public DataSet PersonaPermisoConsulta()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXEC sp_MELVIFEN_PersonaPermisoGlobal " + ID_PersonaEntidad.ToString() + ", " + ID_Persona.ToString()+ ", " + ID_Roll.ToString() ;
        loData.GetData(ref dsPersonaPermiso);
        return dsPersonaPermiso;
    }
    #endregion

    #region "Propiedades"

    public string BasedeDatos
    {
        get { return vBasedeDatos; }
        set { vBasedeDatos = value; }
    }






    public int ID_Permiso
    {
        get { return vID_Permiso; }
        set { vID_Permiso = value; }
    }

    public int ID_Roll
    {
        get { return vID_Roll; }
        set { vID_Roll = value; }
    }

    public int ID_Persona
    {
        get { return vID_Persona; }
        set { vID_Persona = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return vID_PersonaUsuario; }
        set { vID_PersonaUsuario = value; }
    }

    public int ID_Menu
    {
        get { return vID_Menu; }
        set { vID_Menu = value; }
    }

    public string Per_Lectura
    {
        get { return vPer_Lectura; }
        set { vPer_Lectura = value; }
    }

    public string Per_Escritura
    {
        get { return vPer_Escritura; }
        set { vPer_Escritura = value; }
    }

    public string Per_Visible
    {
        get { return vPer_Visible; }
        set { vPer_Visible = value; }
    }

    
    public int ID_PersonaEntidad
    {
        get { return vID_PersonaEntidad; }
        set { vID_PersonaEntidad = value; }
    }

    /// <summary>
    /// Sent as the fifth positional argument by PersonaPermisoGlobal only.
    /// </summary>
    public int Permitido
    {
        get { return vPermitido; }
        set { vPermitido = value; }
    }
    #endregion
}
