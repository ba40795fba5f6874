using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Data.OleDb;
using System.Net.Mail;


/// <summary>
/// Summary description for WST_ClaseBase
/// </summary>
public class clsMELVIFEN_Wst_ClaseBase : clsFHL_ClaseBase
{
    public clsMELVIFEN_Wst_ClaseBase()
        : base()
    { }

    /// <summary>
    /// Valida que el DataTable tenga los campos.
    /// </summary>
    /// <param name="dataTable">DataTable a validar.</param>
    /// <param name="p">Lista de columnas separadas por pipe ("|")</param>
    /// <returns></returns>
    public bool validaColumnas(DataTable dataTable, string p, string nombreDataTable)
    {
        // Names are not trimmed. "A|B" checks "A" and "B", while "A | B" looks for "A " and " B".
        // An empty string yields one empty name.
        var columnas = p.Split(new char[] { '|' });
        foreach (var columna in columnas)
        {
            // Stops at the first missing column, so only that one is reported.
            if (!dataTable.Columns.Contains(columna))
            {
                generaMensajeDeError("El objeto DataTable '" + nombreDataTable + "' no contiene una columna con el nombre \"" + columna + "\".");
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Realiza todas acciones de error, mensajes, bitacoración, etc.
    /// </summary>
    /// <param name="Mensaje"></param>
    public void generaMensajeDeError(string Mensaje)
    {
    }

    /// <summary>
    /// Valida que un DataSet no sea nulo
    /// </summary>
    /// <param name="ds">DataSet a validar.</param>
    /// <returns></returns>
    public bool DataSetEsNulo(DataSet ds)
    {
        // Returns true when the DataSet is null, the reverse of a pass/fail check.
        if (ds == null)
        {
            generaMensajeDeError("El objeto DataSet enviado es nulo.");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Valida que un DataSet no esté vacío
    /// </summary>
    /// <param name="ds">DataSet a validar.</param>
    /// <returns></returns>
    public bool DataSetSinTablas(DataSet ds)
    {
        // ds must not be null; run DataSetEsNulo first.
        if (ds.Tables.Count == 0)
        {
            generaMensajeDeError("El objeto DataSet enviado no contiene ningún objeto DataTable.");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Convierte el texto a un entero positivo o "NULL".
    /// </summary>
    /// <param name="s">Texto a convertir.</param>
    /// <returns></returns>
    protected string validaStrInt(string s)
    {
        int valor;
        // "12" and " 12 " give "12". "0", "-3", "abc" and blank give "NULL". Only values greater
        // than zero are kept.
        return s == null || s.Trim().Length == 0 || !int.TryParse(s, out valor) || valor <= 0 ? "NULL" : valor.ToString();
    }

    /// <summary>
    /// Convierte el texto a un flotante positivo o "NULL".
    /// </summary>
    /// <param name="s">Texto a convertir.</param>
    /// <returns></returns>
    protected string validaStrFloat(string s)
    {
        float valor;
        // Parsing and ToString both use the current culture. Zero, negative values and text that
        // does not parse give "NULL".
        return s == null || s.Trim().Length == 0 || !float.TryParse(s, out valor) || valor <= 0f ? "NULL" : valor.ToString();
    }

    /// <summary>
    /// Valida que un DataTable no esté vacío
    /// </summary>
    /// <param name="dt">DataTable a validar.</param>
    /// <returns></returns>
    public bool DataTableSinRows(DataTable dt, string nombreDataTable)
    {
        // dt must not be null.
        if (dt.Rows.Count == 0)
        {
            generaMensajeDeError("El objeto DataTable '" + nombreDataTable + "' no contiene ningún objeto DataRow.");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Valida que la cantidad de DataTables de un DataSet sea el especificado
    /// </summary>
    /// <param name="ds">DataSet a validar.</param>
    /// <param name="numeroDeTablas">Numero de registros que debe contener el DataSet.</param>
    /// <returns></returns>
    public bool DataSetTablesCount(DataSet ds, int numeroDeTablas)
    {
        // Any count other than the exact one fails; the number only changes the wording of the
        // message.
        if (ds.Tables.Count != numeroDeTablas)
        {
            if (numeroDeTablas == 1)
            {
                generaMensajeDeError("El objeto DataSet enviado solo puede contener un objeto DataTable.");
            }
            else if (numeroDeTablas != 1)
            {
                generaMensajeDeError("El objeto DataSet enviado solo puede contener " + numeroDeTablas.ToString() + " objetos DataTable.");
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Ontiene la base de datos especificada
    /// </summary>
    /// <param name="dr">DataRow que contiene el campo "ClaveEntidadConsumeWS"</param>
    /// <returns></returns>
    public string obtenerBaseDeDatos(DataRow dr)
    {
        try
        {
            // A null row or a missing column throws here and is reported as an invalid key,
            // returning "".
            return obtenerBaseDeDatos(dr["ClaveEntidadConsumeWS"].ToString());
        }
        catch
        {
            generaMensajeDeError("Clave de entidad que consume el Web Service incorrecta.");
            return "";
        }
    }

    /// <summary>
    /// Ontiene la base de datos especificada
    /// </summary>
    /// <param name="p">Clave de entidad que consume el Web Service</param>
    /// <returns></returns>
    public string obtenerBaseDeDatos(string p)
    {
        var r = "";
        try
        {
            // int.Parse throws on null, blank or non-numeric text, and the catch below turns that
            // into "". ID_PersonaEntidad is set before the lookup and stays set even if the lookup
            // finds nothing.
            this.ID_PersonaEntidad = int.Parse(p);
            r = obtenerBaseDeDatos();
            // An empty name from the lookup counts as failure, but it is still returned.
            if (r == "")
            {
                generaMensajeDeError("Clave de entidad que consume el Web Service incorrecta.");
            }
            return r;
        }
        catch (Exception)
        {
            generaMensajeDeError("Clave de entidad que consume el Web Service incorrecta.");
            return "";
        }
    }

    /// <summary>
    /// Valida que la cantidad de DataRows de un DataTable sea el especificado
    /// </summary>
    /// <param name="dt">DataTable a validar.</param>
    /// <param name="numeroDeRegistros">Numero de registros que debe contener el DataTable.</param>
    /// <returns></returns>
    public bool DataTableRowsCount(DataTable dt, int numeroDeRegistros, string nombreDataTable)
    {
        if (dt.Rows.Count != numeroDeRegistros)
        {
            if (numeroDeRegistros == 1)
            {
                generaMensajeDeError("El objeto DataTable '" + nombreDataTable + "' enviado solo puede contener un objeto DataRow.");
            }
            else if (numeroDeRegistros != 1)
            {
                generaMensajeDeError("El objeto DataTable '" + nombreDataTable + "' enviado solo puede contener " + numeroDeRegistros.ToString() + " objetos DataRow.");
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Valida que la UUID sea válida
    /// </summary>
    /// <returns>Al existir la UUID regresa "true".</returns>
    public bool validaSesion()
    {
        // A separate instance, so this object's BaseDeDatos and Resultado are untouched. Sessions
        // are always checked in "FH_ADS".
        var loData = new clsFHL_ClaseBase();
        loData.BaseDeDatos = "FH_ADS";
        loData.Sentencia = "EXEC sp_MELVIFEN_WST_ValidaSesion @Wst_Ses_UUID = " + (UUID == null || UUID.Trim().Length == 0 ? "NULL" : "'" + UUID.Trim().Replace("'", "''") + "'");
        // The session is valid whenever the call succeeds. If the user id cannot be read, the
        // error is swallowed, ID_PersonaUsuario keeps its previous value, and true is still
        // returned.
        if (loData.ExecConResultadoStd())
        {
            try
            {
                this.ID_PersonaUsuario = int.Parse(loData.Resultado.Tables[loData.Resultado.Tables.Count - 1].Rows[0]["ID_PersonaUsuario"].ToString());
            }
            catch
            {
                // Evita error
            }
            return true;
        }

        generaMensajeDeError(loData.MensajeDeResultado);
        return false;
    }

    /// <summary>
    /// Valida el campo de tipo entero.
    /// </summary>
    /// <param name="valor">Valor del campo.</param>
    /// <param name="nombreCampo">Nombre del campo que se desea validar.</param>
    /// <param name="esRequerido">Indica si el campo es requerido.</param>
    /// <returns></returns>
    public bool validaCampoEntero(string valor, string nombreCampo, bool esRequerido)
    {
        int temp;
        // valor must not be null, because Trim is called on it. When required, blank or unparsable
        // text fails. When optional, blank passes and only unparsable text fails. int.TryParse
        // accepts surrounding spaces.
        if ((valor.Trim() == "" || !int.TryParse(valor, out temp)) && esRequerido)
        {
            generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto y es requerido.");
            return false;
        }
        else if (valor.Trim() != "" && !int.TryParse(valor, out temp) && !esRequerido)
        {
            generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Valida el campo de tipo float.
    /// </summary>
    /// <param name="valor">Valor del campo.</param>
    /// <param name="nombreCampo">Nombre del campo que se desea validar.</param>
    /// <param name="esRequerido">Indica si el campo es requerido.</param>
    /// <returns></returns>
    public bool validaCampoFloat(string valor, string nombreCampo, bool esRequerido)
    {
        float temp;
        // Same rules as the integer check, but parsed as float in the current culture.
        if ((valor.Trim() == "" || !float.TryParse(valor, out temp)) && esRequerido)
        {
            generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto y es requerido.");
            return false;
        }
        else if (valor.Trim() != "" && !float.TryParse(valor, out temp) && !esRequerido)
        {
            generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Valida el campo de tipo string.
    /// </summary>
    /// <param name="valor">Valor del campo.</param>
    /// <param name="nombreCampo">Nombre del campo que se desea validar.</param>
    /// <param name="esRequerido">Indica si el campo es requerido.</param>
    /// <param name="longitudMáxima">Número de caracteres máximo.</param>
    /// <returns></returns>
    public bool validaCampoString(string valor, string nombreCampo, bool esRequerido, int longitudMáxima)
    {
        // Length is measured after trimming. A null value passes when not required.
        if ((valor == null || valor.Trim() == "") && esRequerido)
        {
            generaMensajeDeError("El valor del campo " + nombreCampo + " es requerido.");
            return false;
        }
        else if (valor != null && valor.Trim().Length > longitudMáxima)
        {
            generaMensajeDeError("La longitud máxima del valor para el campo " + nombreCampo + " es " + longitudMáxima.ToString() + ", la longitud del valor recibido es " + valor.Trim().Length.ToString() + ".");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Valida el campo de tipo booleano.
    /// </summary>
    /// <param name="valor">Valor del campo.</param>
    /// <param name="nombreCampo">Nombre del campo que se desea validar.</param>
    /// <param name="esRequerido">Indica si el campo es requerido.</param>
    /// <returns></returns>
    public bool validaCampoBool(string valor, string nombreCampo, bool esRequerido)
    {
        // When not required, a blank value passes; only text that does not parse fails.
        if ((valor == null || valor.Trim() == "") && esRequerido)
        {
            generaMensajeDeError("El valor del campo " + nombreCampo + " es requerido.");
            return false;
        }
        else
        {
            bool t;
            // Accepts "true" or "false" in any case, with surrounding spaces; "1" and "0" fail.
            if (valor != null && valor.Trim() != "" && !bool.TryParse(valor, out t))
            {
                generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto.");
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Valida el campo de tipo DateTime.
    /// </summary>
    /// <param name="valor">Valor del campo.</param>
    /// <param name="nombreCampo">Nombre del campo que se desea validar.</param>
    /// <param name="esRequerido">Indica si el campo es requerido.</param>
    /// <returns></returns>
    public bool validaCampoDateTime(string valor, string nombreCampo, bool esRequerido)
    {
        // As with the boolean check, a blank optional value passes. The date is
        // parsed in the current culture.
        if ((valor == null || valor.Trim() == "") && esRequerido)
        {
            generaMensajeDeError("El valor del campo " + nombreCampo + " es requerido.");
            return false;
        }
        else
        {
            DateTime t;
            if (valor != null && valor.Trim() != "" && !DateTime.TryParse(valor, out t))
            {
                generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto.");
                return false;
            }
            return true;
        }
    }

    public string UUID
    {
        get;
        set;
    }

    public int ClaveEntidadConsumeWS
    {
        get;
        set;
    }

    public int ID_PersonaUsuario
    {
        get;
        set;
    }
}
