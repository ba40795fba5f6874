/*
 * Saves an outgoing XML document to the database, either from property values already set or from
 * a file named in RutaArchivo. GuardaPorRutaArchivo checks the path, loads the file name and text
 * into Xsa_XML_ArchivoNombre and Xsa_XML, and then calls Guarda. The first step that fails stops
 * the chain. Path and read failures record their message through generaResultado, and Guarda
 * returns the outcome of ExecConResultadoStd.
 */
using System;
using System.IO;

/// <summary>
/// Stores an outgoing XML file's name and content through sp_MELVIFEN_XML_Saliente.
/// </summary>
public class clsMELVIFEN_XML_Saliente : clsFHL_ClaseBase
{
    public clsMELVIFEN_XML_Saliente()
        : base()
    {
    }

    #region Metodos

    /// <summary>
    /// Guarda los datos a partir de la ruta del archivo.
    /// </summary>
    /// <returns></returns>
    public bool GuardaPorRutaArchivo()
    {
        // The order matters: Guarda must run after the file's name and text have been loaded into
        // the properties.
        if (!validaRutaArchivo())
        {
            return false;
        }
        else if (!asignaDatosDesdeArchivo())
        {
            return false;
        }
        else if (!Guarda())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Asigna datos desde archivo.
    /// </summary>
    /// <returns></returns>
    public bool asignaDatosDesdeArchivo()
    {
        try
        {
            // Keeps only the name and extension and drops the directory. File.ReadAllText then
            // loads the whole file as one string, detecting the encoding from a byte order mark
            // and otherwise reading UTF-8.
            Xsa_XML_ArchivoNombre = Path.GetFileName(this.RutaArchivo);
            Xsa_XML = File.ReadAllText(RutaArchivo);
        }
        catch (Exception ex)
        {
            generaResultado(1, "No fue posible asignar los valores del archivo indicado. " + ex.Message);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Valida ruta de archivo.
    /// </summary>
    /// <returns></returns>
    public bool validaRutaArchivo()
    {
        // A null, empty or all-space path fails before any file-system call.
        if (RutaArchivo == null || RutaArchivo.Trim().Length == 0)
        {
            generaResultado(1, "Debe especificar la ruta del archivo.");
            return false;
        }

        try
        {
            // File.Exists returns false rather than throwing for a missing file or one the process
            // cannot reach, so both cases land in this branch.
            if (!File.Exists(RutaArchivo))
            {
                generaResultado(1, "No existe el archivo en la tura especificada o este no es accesible.");
                return false;
            }
        }
        catch (Exception ex)
        {
            generaResultado(1, "No fue posible acceder al archivo indicado. " + ex.Message);
            return false;
        }
        return true;
    }
    #endregion

    #region Data

    /// <summary>
    /// Guarda los datos del XML saliente.
    /// </summary>
    /// <returns></returns>
    public bool Guarda()
    {
        // Parameters are added by name in this order. Xsa_Xti_Nombre and RutaArchivo are not among
        // them.
        this.Sentencia = "EXEC sp_MELVIFEN_XML_Saliente ";
        this.ParamAdd("@ID_XML_Saliente");
        this.ParamAdd("@ID_XML_Tipo");
        this.ParamAdd("@ID_PersonaUsuario");
        this.ParamAdd("@ID_Estatus");
        this.ParamAdd("@Xsa_XML_ArchivoNombre");
        this.ParamAdd("@Xsa_XML");
        this.ParamAdd("@Xsa_FechaGeneracionArchivo");
        this.ParamAdd("@Xsa_FechaEnvio");
        return this.ExecConResultadoStd();
    }

    #endregion

    #region Propiedades
    public int ID_XML_Saliente
    {
        get;
        set;
    }

    public int ID_XML_Tipo
    {
        get;
        set;
    }

    public int ID_PersonaUsuario
    {
        get;
        set;
    }

    public int ID_Estatus
    {
        get;
        set;
    }

    public string Xsa_Xti_Nombre
    {
        get;
        set;
    }

    public string Xsa_XML_ArchivoNombre
    {
        get;
        set;
    }

    public string Xsa_XML
    {
        get;
        set;
    }

    public DateTime Xsa_FechaGeneracionArchivo
    {
        get;
        set;
    }

    public DateTime Xsa_FechaEnvio
    {
        get;
        set;
    }

    public string RutaArchivo
    {
        get;
        set;
    }

    #endregion
}
