/*
 * Builds T-SQL EXEC statements by concatenating property values into text and runs them through a
 * DataAccess object, for quality records: returns for nonconformity found on the line, defect
 * registrations and analysis certificates. In clsMELVIFEN_Prc_Calidad the caller fills properties
 * and calls a save, query or run method; saves and runs go through ExecConResultadoStd, which
 * reads Error and ErrorDesc from the last result table into Resultado and MensajeDeRespuesta. Its
 * two grid queries share the sentenciaGenerada field so that a caller-supplied Sentencia can
 * replace the generated statement. clsMELVIFEN_Prc_CertificadoAnalisis passes arguments by
 * position and reads its status from the first result table. Text values have single quotes
 * doubled before they are put between quotes in the statement.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Caching;
using System.Web.Script.Serialization;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Data.SqlClient;


/// <summary>
/// Each instance holds one set of input properties and one DataAccess object that every method
/// reuses, so each call overwrites the previous statement. A value of zero or less in an int
/// property means "not given": depending on the method, that parameter is either sent as NULL or
/// left out so the procedure's default applies. As a result, a real zero, such as a quantity of 0,
/// can't be sent.
/// </summary>
public class clsMELVIFEN_Prc_Calidad
{
    /// <summary>
    /// Shared by all methods; each method sets Sentencia (and DataBase, directly or through
    /// ExecConResultadoStd) before calling GetData.
    /// </summary>
    private DataAccess oData = new DataAccess();
    /// <summary>
    /// Last statement built by a grid query. It lets the grid methods tell whether Sentencia still
    /// holds their own earlier output or was set by the caller. It is shared by both grid methods.
    /// </summary>
    private string sentenciaGenerada;

    /// <summary>Inicializa Clase</summary>
    public clsMELVIFEN_Prc_Calidad()
    {
    }

    #region POs-Cartoncillo

    /// <summary>Ejecuta Devolución de Inconformidad en Linea.</summary>
    public bool EjecutaDevolucionInconformidadEnLinea()
    {
        // Both parameters are always written, as NULL when the property is zero or less. With ID 7
        // and user 3 the text ends in "= 7,@ID_PersonaUsuario = 3".
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaEjecuta " +
            "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString()) +
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());
        // Set before the call because ExecConResultadoStd puts this text in front of any exception
        // message. On a normal return it is replaced by the procedure's ErrorDesc.
        MensajeDeRespuesta = "No se pudo ejecutar Devolución por Inconformidad en Linea.";
        return ExecConResultadoStd();
    }

    /// <summary>Guarda Devolución de Inconformidad en Linea Cabecera.</summary>
    public bool DevolucionInconformidadEnLineaGuarda()
    {
        // Only the header ID is always present, as NULL when zero or less. The other parameters
        // are added only when set. With ID 0, pallet 15 and Opt_Clave "A'B", and everything else
        // empty, the result is "... = NULL,@ID_OrdenProduccionTarima = 15,@Opt_Clave = 'A''B'".
        // Blank or whitespace-only strings are left out, not sent as ''.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLinea " +
            "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString()) +
            (ID_OrdenProduccionTarima <= 0 ? "" : ",@ID_OrdenProduccionTarima = " + ID_OrdenProduccionTarima.ToString()) +
            (Opt_Clave == null || Opt_Clave.Trim().Length == 0 ? "" : ",@Opt_Clave = '" + Opt_Clave.ToString().Replace("'", "''") + "'") +
            (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString()) +
            (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString()) +
            (Cdl_Observaciones == null || Cdl_Observaciones.Trim().Length == 0 ? "" : ",@Cdl_Observaciones = '" + Cdl_Observaciones.ToString().Replace("'", "''") + "'");
        MensajeDeRespuesta = "No se pudo guardar cabecera de la Devolución por Inconformidad en Linea.";
        return ExecConResultadoStd();
    }

    /// <summary>Consulta Devolución de Inconformidad en Linea para GRID.</summary>
    public DataSet DevolucionInconformidadEnLineaConsultaGrid()
    {
        // DataBase is set here because query methods call GetData directly instead of going
        // through ExecConResultadoStd.
        oData.DataBase = DataBase;
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaConsulta " +
            "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString());
        // There are three cases. If Sentencia is empty or still equals the last generated text,
        // the new generated statement is used and remembered. If the caller put different
        // non-blank text in Sentencia, that text runs instead and sentenciaGenerada is left alone.
        // Because Sentencia is then written back with the text that ran, a custom statement keeps
        // running on later calls until the caller clears it. A previously generated statement is
        // always replaced, even if the ID has changed since.
        if (Sentencia != null && Sentencia.Trim().Length > 0 && Sentencia != sentenciaGenerada)
        {
            oData.Sentencia = Sentencia;
        }
        else
        {
            sentenciaGenerada = oData.Sentencia;
        }
        // Shows the caller the statement that actually ran, which the next call compares against
        // sentenciaGenerada.
        Sentencia = oData.Sentencia;

        DataSet dsResultado = new DataSet();
        oData.GetData(ref dsResultado);
        return dsResultado;
    }

    /// <summary>
    /// Runs the same statement as DevolucionInconformidadEnLineaConsultaGrid, but always the
    /// generated one: it neither reads nor changes Sentencia or sentenciaGenerada.
    /// </summary>
    public DataSet DevolucionInconformidadEnLineaConsulta()
    {
        oData.DataBase = DataBase;
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaConsulta " +
            "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString());

        DataSet dsResultado = new DataSet();
        oData.GetData(ref dsResultado);
        return dsResultado;
    }

    /// <summary>Guarda Devolución de Inconformidad en Linea Detalle.</summary>
    public bool DevolucionInconformidadEnLineaDetGuarda()
    {
        // The header ID is always written (NULL when zero or less). The detail ID, product,
        // nonconformity, quantity and user are added only when greater than zero. A zero detail ID
        // leaves that parameter to the procedure's default.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet " +
            "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString()) +
            (ID_Calidad_DevolucionInconformidadEnLineaDet <= 0 ? "" : ",@ID_Calidad_DevolucionInconformidadEnLineaDet = " + ID_Calidad_DevolucionInconformidadEnLineaDet.ToString()) +
            (ID_Producto <= 0 ? "" : ",@ID_Producto = " + ID_Producto.ToString()) +
            (ID_Inconformidad <= 0 ? "" : ",@ID_Inconformidad = " + ID_Inconformidad.ToString()) +
            (Cdd_Cantidad <= 0 ? "" : ",@Cdd_Cantidad = " + Cdd_Cantidad.ToString()) +
            (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString());
        MensajeDeRespuesta = "No se pudo guardar cabecera de la Devolución por Inconformidad en Linea.";
        return ExecConResultadoStd();
    }

    /// <summary>Consulta Devolución de Inconformidad en Linea Detalle.</summary>
    public DataSet DevolucionInconformidadEnLineaDetConsulta()
    {
        oData.DataBase = DataBase;
        // The detail ID filter is added only when it is greater than zero. Otherwise only the
        // header ID is sent, which leaves the detail parameter to the procedure's default.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaDetConsulta " +
            "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString()) +
            (ID_Calidad_DevolucionInconformidadEnLineaDet <= 0 ? "" : ",@ID_Calidad_DevolucionInconformidadEnLineaDet = " + ID_Calidad_DevolucionInconformidadEnLineaDet.ToString());

        DataSet dsResultado = new DataSet();
        oData.GetData(ref dsResultado);
        return dsResultado;
    }

    /// <summary> Guardar Registro Defectos.</summary>
    public bool RegistroDefectosGuarda()
    {
        // Every parameter except Opt_Clave is always written. IDs of zero or less become NULL, and
        // Crd_SinInconformidad becomes 1 or 0, so false is sent explicitly rather than left to a
        // default.
        oData.Sentencia =
            "EXEC sp_MELVIFEN_Calidad_RegistroDefectos " +
            "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString()) +
            ",@ID_Calidad_RegistroDefectosTipo = " + (ID_Calidad_RegistroDefectosTipo <= 0 ? "NULL" : ID_Calidad_RegistroDefectosTipo.ToString()) +
            ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
            (Opt_Clave == null || Opt_Clave.Trim().Length == 0 ? "" : ",@Opt_Clave = '" + Opt_Clave.ToString().Replace("'", "''") + "'") +
            ",@ID_CalidadEntidad = " + (ID_CalidadEntidad <= 0 ? "NULL" : ID_CalidadEntidad.ToString()) +
            ",@Crd_SinInconformidad = " + (Crd_SinInconformidad == true ? "1" : "0") +
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());
        MensajeDeRespuesta = "No se pudo guardar la cabecera de Registro de Defectos.";
        return ExecConResultadoStd();
    }

    /// <summary> Guarda Registro Defectos Detalle .</summary>
    public bool RegistroDefectosDetalleGuarda()
    {
        // All parameters are always written, with NULL for values of zero or less. The procedure's
        // @ID_PersonaAuxiliar parameter is fed from the ID_PersonaOperador property.
        oData.Sentencia =
            "EXEC sp_MELVIFEN_Calidad_RegistroDefectosDetalle " +
            "@ID_Calidad_RegistroDefectosDetalle = " + (ID_Calidad_RegistroDefectosDetalle <= 0 ? "NULL" : ID_Calidad_RegistroDefectosDetalle.ToString()) +
            ",@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString()) +
            ",@ID_Inconformidad = " + (ID_Inconformidad <= 0 ? "NULL" : ID_Inconformidad.ToString()) +
            ",@ID_InconformidadGrado = " + (ID_InconformidadGrado <= 0 ? "NULL" : ID_InconformidadGrado.ToString()) +
            ",@Cdd_Cantidad = " + (Cdd_Cantidad <= 0 ? "NULL" : Cdd_Cantidad.ToString()) +
            ",@ID_PersonaAuxiliar = " + (ID_PersonaOperador <= 0 ? "NULL" : ID_PersonaOperador.ToString()) +
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());
        MensajeDeRespuesta = "No se pudo guardar la cabecera de Registro de Defectos.";
        return ExecConResultadoStd();
    }

    /// <summary> Consulta Registro Defectos.</summary>
    public DataSet RegistroDefectosConsulta()
    {
        oData.DataBase = DataBase;
        // The type filter is added only when ID_Calidad_RegistroDefectosTipo is greater than zero.
        // The header ID is always sent, as NULL when zero or less.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_RegistroDefectosConsulta " +
            "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString()) +
            (ID_Calidad_RegistroDefectosTipo <= 0 ? "" : ",@ID_Calidad_RegistroDefectosTipo = " + ID_Calidad_RegistroDefectosTipo.ToString());

        DataSet dsResultado = new DataSet();
        oData.GetData(ref dsResultado);
        return dsResultado;
    }

    /// <summary> Consulta Registro Defectos para GRID.</summary>
    public DataSet RegistroDefectosConsultaGrid()
    {
        oData.DataBase = DataBase;
        // The same statement as RegistroDefectosConsulta, but built so that a caller-supplied
        // Sentencia can replace it. This uses the sentenciaGenerada field shared with the other
        // grid method.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_RegistroDefectosConsulta " +
            "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString()) +
            (ID_Calidad_RegistroDefectosTipo <= 0 ? "" : ",@ID_Calidad_RegistroDefectosTipo = " + ID_Calidad_RegistroDefectosTipo.ToString());
        // Unlike DevolucionInconformidadEnLineaConsultaGrid, there is no Trim here, so any
        // non-empty Sentencia set by the caller is used as the statement.
        if (Sentencia != null && Sentencia.Length > 0 && Sentencia != sentenciaGenerada)
        {
            oData.Sentencia = Sentencia;
        }
        else
        {
            // If the other grid method ran last, Sentencia still holds that method's generated
            // text, which equals sentenciaGenerada. That text is therefore replaced, not run
            // against the wrong procedure.
            sentenciaGenerada = oData.Sentencia;
        }
        Sentencia = oData.Sentencia;

        DataSet dsResultado = new DataSet();
        oData.GetData(ref dsResultado);
        return dsResultado;
    }

    /// <summary> Consulta Registro Defectos Detalle.</summary>
    public DataSet RegistroDefectosDetalleConsulta()
    {
        oData.DataBase = DataBase;
        // The type and detail filters are each added only when greater than zero. The header ID is
        // always sent.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_RegistroDefectosDetalleConsulta " +
            "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString()) +
            (ID_Calidad_RegistroDefectosTipo <= 0 ? "" : ",@ID_Calidad_RegistroDefectosTipo = " + ID_Calidad_RegistroDefectosTipo.ToString()) +
            (ID_Calidad_RegistroDefectosDetalle <= 0 ? "" : ",@ID_Calidad_RegistroDefectosDetalle = " + ID_Calidad_RegistroDefectosDetalle.ToString());

        DataSet dsResultado = new DataSet();
        oData.GetData(ref dsResultado);
        return dsResultado;

    }

    /// <summary> Ejecutar Registro Defectos.</summary>
    public bool EjecutaRegistroDefectos()
    {
        // Both parameters are always present, with NULL for values of zero or less.
        oData.Sentencia =
            "EXEC sp_MELVIFEN_Calidad_RegistroDefectosEjecuta " +
            "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString()) +
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());
        MensajeDeRespuesta = "No se pudo ejecutar el Registro de Defectos.";
        return ExecConResultadoStd();
    }

    #endregion

    /// <summary>Ejecuta query con retorno de recordset estandar y lo pasa a xml resultado.</summary>
    private bool ExecConResultadoStd()
    {
        // Stays false unless the last table's first row has Error equal to the text "0". Any other
        // code, no tables, no rows or an exception all return false.
        bool blnResultado = false;
        DataSet orecResultado = new DataSet();
        // Every save and run method sets only Sentencia and relies on this line to choose the
        // database.
        oData.DataBase = DataBase;
        try
        {
            oData.GetData(ref orecResultado);
            Resultado = orecResultado;
            // The status row is taken from the last table, so a procedure can return data tables
            // first and the status table last. For example, with three tables, Tables[2].Rows[0]
            // is read.
            blnResultado = Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0 &&
                Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";
            // Runs only after the checks above and has no guard of its own. With no tables or no
            // rows, the index fails and control goes to the catch block, which builds a status row
            // for the caller.
            MensajeDeRespuesta = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
        }
        catch (System.Exception er)
        {
            // Gives Resultado a one-row table with Error = 1 and a message made of the caller's
            // preset text followed by the exception text. If lanzarExcepciones is true, an
            // exception is thrown instead of returning false.
            generaResultado(1, MensajeDeRespuesta + er.Message);
        }
        return blnResultado;
    }

    /// <summary>Genera tabla de resultado.</summary>
    private void generaResultado(int Error, string ErrorDesc)
    {
        // Builds a DataSet shaped like a procedure status reply: one table, columns Error and
        // ErrorDesc, one row. Code that reads Resultado after a failure finds the same columns as
        // after a normal call.
        MensajeDeRespuesta = ErrorDesc;

        DataTable otbResultado = new DataTable();
        otbResultado.Columns.Add("Error", typeof(int));
        otbResultado.Columns.Add("ErrorDesc", typeof(string));

        DataRow oreResultado = otbResultado.NewRow();
        oreResultado["Error"] = Error;
        oreResultado["ErrorDesc"] = ErrorDesc;
        otbResultado.Rows.Add(oreResultado);

        DataSet dsResultado = new DataSet();
        dsResultado.Tables.Add(otbResultado);

        Resultado = dsResultado;

        // Only an Error greater than zero with lanzarExcepciones set throws. The message is the
        // same text stored in MensajeDeRespuesta and Resultado.
        if (Error > 0 && lanzarExcepciones)
        {
            throw new System.Exception(ErrorDesc);
        }
    }

    /// <summary>
    /// Inputs to the statements above. For every int here, a value of zero or less is treated as
    /// "not given" and becomes NULL or a missing parameter.
    /// </summary>
    public int ID_Calidad_DevolucionInconformidadEnLinea { get; set; }
    public int ID_OrdenProduccionTarima { get; set; }
    public string Opt_Clave { get; set; }
    public int ID_Estatus { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public string Cdl_Observaciones { get; set; }

    public int ID_Calidad_DevolucionInconformidadEnLineaDet { get; set; }

    public int ID_Calidad_RegistroDefectosTipo { get; set; }
    public int ID_Calidad_RegistroDefectos { get; set; }
    public int ID_Calidad_RegistroDefectosDetalle { get; set; }
    public int ID_InconformidadGrado { get; set; }

    public int ID_PersonaOperador { get; set; }
    public int ID_CalidadEntidad { get; set; }

    public int ID_Producto { get; set; }
    public int ID_Inconformidad { get; set; }
    /// <summary>
    /// A quantity of zero or less is never sent as a number: the detail save leaves it out, and
    /// RegistroDefectosDetalleGuarda sends NULL.
    /// </summary>
    public int Cdd_Cantidad { get; set; }

    /// <summary>Nombre de Base de Datos.</summary>
    public string DataBase { get; set; }
    /// <summary>Dataset de los datos que retorna el procedimiento.</summary>
    public DataSet Resultado { get; set; }
    /// <summary>Bandera para generar excepcciones.</summary>
    public bool lanzarExcepciones { get; set; }
    /// <summary>Mensaje de respuesta a la ultima instruccion.</summary>
    public string MensajeDeRespuesta { get; set; }
    /// <summary>Expresión SQL para ejecutar.</summary>
    public string Sentencia { get; set; }

    /// <summary>
    /// Always sent by RegistroDefectosGuarda, as 1 for true and 0 for false.
    /// </summary>
    public bool Crd_SinInconformidad { get; set; }

}



/// <summary>
/// Holds the fields of one analysis certificate and saves or queries it through stored procedures
/// whose arguments are passed by position. All three methods fill and return the same
/// dsCertificadoAnalisisMaquila field. None of them catches exceptions, so database or parse errors
/// reach the caller.
/// </summary>
public class clsMELVIFEN_Prc_CertificadoAnalisis
{
    private long m_ID_CertificadoAnalisis = 0;
    private string m_ID_Incidencia = "";
    private int m_ID_Producto = 0;
    private int m_ID_PersonaUsuario = 0;
    private int m_ID_Estatus = 0;
    private string m_cean_Lote = "";
    /// <summary>
    /// The date fields start at the time the object was created. A certificate saved without
    /// setting them sends that time.
    /// </summary>
    private DateTime m_cean_FechaProduccionInicial = DateTime.Now;
    private DateTime m_cean_FechaProduccionFinal = DateTime.Now;
    private string m_cean_LineaCondicionamiento = "";
    private int m_cean_TamanoLote = 0;
    private DateTime m_cean_FechaControl = DateTime.Now;
    private string m_cean_Muestreo1 = "";
    private string m_cean_MuestreoFirmezaLote = "";
    private string m_cean_MuestreoCerradoDeEstuche = "";
    private string m_cean_MuestreoLegibilidadCodigoDeBarras = "";
    private string m_cean_MuestreoPosicionDeEtiqueta = "";
    private string m_cean_LimiteAceptacionCritico = "";
    private string m_cean_LimiteAceptacionMayor = "";
    private string m_cean_LimiteAceptacionMenor = "";
    private string m_cean_LimiteAceptacionFirmezDelLote = "";
    private string m_cean_LimiteAceptacionCerradoDeEstuche = "";
    private string m_cean_LimiteAceptacionLegibilidadCodigoDeBarras = "";
    private string m_cean_LimiteAceptacionPosicionEtiqueta = "";
    private string m_cean_LimiteAceptacionCalidadDeUso = "";
    private string m_cean_ResultadoCeroDefectos = "";
    private string m_cean_ResultadoCritico = "";
    private string m_cean_ResultadoMayor = "";
    private string m_cean_ResultadoMenor = "";
    private string m_cean_ResultadoFirmezaDelLote = "";
    private string m_cean_ResultadoCerradoEstuche = "";
    private string m_cean_ResultadoLegibilidadCodigodeBarras = "";
    private string m_cean_ResultadoPosiciondeEtiqueta = "";
    private string m_cean_ResultadoCalidadDeUso = "";
    private DateTime m_cean_FechaRegistro = DateTime.Now;
    private string m_cean_Comentarios = "";
    private bool m_cean_LoteAceptadoporCalidadFH = false;
    private bool m_cean_LoteRechazadoporCalidadFH = false;
    private bool m_cean_LoteAceptadoporCalidadPrivanex = false;
    private bool m_cean_LoteRechazadoporCalidadPrivanex = false;
    private bool m_cean_LoteRetrabajado2aInspeccion = false;
    private string m_cean_LoteAceptadoporCalidadFH_Nombre;
    private string m_cean_LoteRechazadoporCalidadFH_Nombre;
    private string m_cean_LoteAceptadoporCalidadPrivanex_Nombre;
    private string m_cean_LoteRechazadoporCalidadPrivanex_Nombre;
    private string m_cean_LoteRetrabajado2aInspeccionNombre;
    private string m_ErrorCertificadoAnalisis = "";
    private string m_BasedeDatos = "";
    /// <summary>
    /// One DataAccess per instance. Each method sets DataBase from BasedeDatos before running a
    /// statement.
    /// </summary>
    DataAccess oData = new DataAccess();
    /// <summary>
    /// Passed by ref to GetData and then returned by every method. All three methods read and
    /// return whatever this field holds after the last call.
    /// </summary>
    private DataSet dsCertificadoAnalisisMaquila = new DataSet();


    public clsMELVIFEN_Prc_CertificadoAnalisis( )
    {
    }

    private static string Sql(string valor)
    {
        // Doubles single quotes so the value stays inside the surrounding quotes: "A'B" becomes
        // "A''B". A null input returns null, and concatenating null adds nothing, so a null
        // property is sent as ''.
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Saves the certificate and returns true when the procedure reports Error 0. On failure it
    /// returns false and puts the procedure's message in ErrorCertificadoAnalisis.
    /// </summary>
    public Boolean Guarda()
    {
        Boolean Respuesta = false;
        oData.DataBase = BasedeDatos;
        // The arguments have no names, so their order must match the procedure's parameter list
        // exactly. Dates are written in the pattern yyyyMMdd HH:mm, which drops seconds. The
        // boolean flags are written unquoted through bool.ToString, as True or False.
        // cean_FechaRegistro and cean_NoMuestreo are not sent.
        oData.Sentencia = "Exec sp_MELVIFEN_CertificadoAnalisisMaquila " + ID_CertificadoAnalisis.ToString() + ",'" + Sql(ID_Incidencia) + "'," + ID_Producto.ToString() + "," + ID_PersonaUsuario.ToString() + "," + ID_Estatus.ToString() + ",'" + Sql(cean_Lote) + "','" + string.Format("{0:yyyyMMdd HH:mm}", cean_FechaProduccionInicial) + "','" + string.Format("{0:yyyyMMdd HH:mm}", cean_FechaProduccionFinal) + "','" + Sql(cean_LineaCondicionamiento) + "'," + cean_TamanoLote.ToString() + ",'" + string.Format("{0:yyyyMMdd HH:mm}", cean_FechaControl) + "','" + Sql(cean_Muestreo1) + "','" + Sql(cean_MuestreoFirmezaLote) + "','" + Sql(cean_MuestreoCerradoDeEstuche) + "','" + Sql(cean_MuestreoLegibilidadCodigoDeBarras) + "','" + Sql(cean_MuestreoPosicionDeEtiqueta) + "','" + Sql(cean_LimiteAceptacionCritico) + "','" + Sql(cean_LimiteAceptacionMayor) + "','" + Sql(cean_LimiteAceptacionMenor) + "','" + Sql(cean_LimiteAceptacionFirmezDelLote) + "','" + Sql(cean_LimiteAceptacionCerradoDeEstuche) + "','" + Sql(cean_LimiteAceptacionLegibilidadCodigoDeBarras) + "','" + Sql(cean_LimiteAceptacionPosicionEtiqueta) + "','" + Sql(cean_LimiteAceptacionCalidadDeUso) + "','" + Sql(cean_ResultadoCeroDefectos) + "','" + Sql(cean_ResultadoCritico) + "','" + Sql(cean_ResultadoMayor) + "','" + Sql(cean_ResultadoMenor) + "','" + Sql(cean_ResultadoFirmezaDelLote) + "','" + Sql(cean_ResultadoCerradoEstuche) + "','" + Sql(cean_ResultadoLegibilidadCodigodeBarras) + "','" + Sql(cean_ResultadoPosiciondeEtiqueta) + "','" + Sql(cean_ResultadoCalidadDeUso) + "','" + Sql(cean_Comentarios) + "'," + cean_LoteAceptadoporCalidadFH.ToString() + "," + cean_LoteRechazadoporCalidadFH.ToString() + "," + cean_LoteAceptadoporCalidadPrivanex.ToString() + "," + cean_LoteRechazadoporCalidadPrivanex.ToString() + "," + cean_LoteRetrabajado2aInspeccion.ToString()+ ",'"+Sql(cean_LoteAceptadoporCalidadFH_Nombre)+ "','" + Sql(cean_LoteRechazadoporCalidadFH_Nombre)+ "','" + Sql(cean_LoteAceptadoporCalidadPrivanex_Nombre)+ "','" + Sql(cean_LoteRechazadoporCalidadPrivanex_Nombre)+ "','" + Sql(cean_LoteRetrabajado2aInspeccionNombre)  + "','"+ Sql(cean_Referencia)+ "'";
        oData.GetData(ref dsCertificadoAnalisisMaquila);
        // Success is read from the first table, first row, where an Error value of 0 means
        // success. This class reads the message from the "Descripcion" column, unlike
        // clsMELVIFEN_Prc_Calidad, which reads ErrorDesc from the last table.
        if (Int32.Parse(dsCertificadoAnalisisMaquila.Tables[0].Rows[0]["Error"].ToString()) == 0)
        {
            // An ID of zero marks a new certificate. Only then are the new ID and sample number
            // read back from the same status row. An update leaves cean_NoMuestreo unchanged.
            if (ID_CertificadoAnalisis == 0)
            {
                // Int32.Parse throws if the returned ID is not a whole number within int range,
                // even though the property is a long.
                ID_CertificadoAnalisis = Int32.Parse(dsCertificadoAnalisisMaquila.Tables[0].Rows[0]["ID_CertificadoAnalisis"].ToString());
                cean_NoMuestreo = Int32.Parse(dsCertificadoAnalisisMaquila.Tables[0].Rows[0]["NoMuestreo"].ToString());
            }
            Respuesta = true;
        }
        else
        {
            Respuesta = false;
            // Set only on failure and never cleared on success, so after a later successful save
            // it may still hold an earlier message.
            ErrorCertificadoAnalisis = dsCertificadoAnalisisMaquila.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
        }
        return Respuesta;
    }

    /// <summary>
    /// Sends ID_Incidencia as the one quoted argument and returns the shared DataSet as GetData
    /// leaves it.
    /// </summary>
    public DataSet ConsultaTicketOrdenProduccion()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_MELVIFEN_OrdenProduccionConsultaTicket '"+ Sql(ID_Incidencia) +"'";
        oData.GetData(ref dsCertificadoAnalisisMaquila);

        return dsCertificadoAnalisisMaquila;

    }

    /// <summary>
    /// Both arguments must be non-null, because Trim is called on them. Blank text becomes the
    /// unquoted SQL keyword null. Other text is parsed with DateTime.Parse under the current
    /// culture, which throws on text it can't read.
    /// </summary>
    public DataSet Consulta(string FechaInicio, string FechaTermino)
    {
        oData.DataBase = BasedeDatos;
        if (FechaInicio.Trim().Length == 0)
            FechaInicio = "null";
        else
            FechaInicio ="'"+ string.Format("{0:yyyyMMdd}", DateTime.Parse(FechaInicio))+" 00:00'";
        if (FechaTermino.Trim().Length == 0)
            FechaTermino = "null";
        else
            FechaTermino = "'" + string.Format("{0:yyyyMMdd}", DateTime.Parse(FechaTermino)) + " 23:59'";
        oData.DataBase = BasedeDatos;
        // Positional order: certificate ID, start, end, quoted ID_Incidencia, status. The ID and
        // status are always written as numbers, including 0.
        oData.Sentencia = "Exec sp_MELVIFEN_CertificadoAnalisisMaquilaConsulta " + ID_CertificadoAnalisis.ToString() + "," + FechaInicio + "," + FechaTermino + ",'" + Sql(ID_Incidencia) + "'," + ID_Estatus.ToString();
        oData.GetData(ref dsCertificadoAnalisisMaquila);
        return dsCertificadoAnalisisMaquila;
    }

    /// <summary>
    /// Zero before the first save. Guarda then sets it from the value the procedure returns, and
    /// later saves send it so the record is updated.
    /// </summary>
    public long ID_CertificadoAnalisis
    {
	    get { return m_ID_CertificadoAnalisis;}
	    set { m_ID_CertificadoAnalisis = value;}
    }

    /// <summary>
    /// A string, unlike the other IDs. It is quoted in the save, ticket and query statements, with
    /// single quotes doubled.
    /// </summary>
    public string ID_Incidencia
    {
	    get { return m_ID_Incidencia;}
	    set { m_ID_Incidencia = value;}
    }

    public int ID_Producto
    {
	    get { return m_ID_Producto;}
	    set { m_ID_Producto = value;}
    }

    public int ID_PersonaUsuario
    {
	    get { return m_ID_PersonaUsuario;}
	    set { m_ID_PersonaUsuario = value;}
    }

    public int ID_Estatus
    {
	    get { return m_ID_Estatus;}
	    set { m_ID_Estatus = value;}
    }

    public string cean_Lote
    {
	    get { return m_cean_Lote;}
	    set { m_cean_Lote = value;}
    }

    /// <summary>
    /// Sent by Guarda as yyyyMMdd HH:mm, so seconds and milliseconds are not stored.
    /// </summary>
    public DateTime cean_FechaProduccionInicial
    {
	    get { return m_cean_FechaProduccionInicial;}
	    set { m_cean_FechaProduccionInicial = value;}
    }

    public DateTime cean_FechaProduccionFinal
    {
	    get { return m_cean_FechaProduccionFinal;}
	    set { m_cean_FechaProduccionFinal = value;}
    }

    public string cean_LineaCondicionamiento
    {
	    get { return m_cean_LineaCondicionamiento;}
	    set { m_cean_LineaCondicionamiento = value;}
    }

    public int cean_TamanoLote
    {
	    get { return m_cean_TamanoLote;}
	    set { m_cean_TamanoLote = value;}
    }

    public DateTime cean_FechaControl
    {
	    get { return m_cean_FechaControl;}
	    set { m_cean_FechaControl = value;}
    }

    public string cean_Muestreo1
    {
	    get { return m_cean_Muestreo1;}
	    set { m_cean_Muestreo1 = value;}
    }

    public string cean_MuestreoFirmezaLote
    {
	    get { return m_cean_MuestreoFirmezaLote;}
	    set { m_cean_MuestreoFirmezaLote = value;}
    }

    public string cean_MuestreoCerradoDeEstuche
    {
	    get { return m_cean_MuestreoCerradoDeEstuche;}
	    set { m_cean_MuestreoCerradoDeEstuche = value;}
    }

    public string cean_MuestreoLegibilidadCodigoDeBarras
    {
	    get { return m_cean_MuestreoLegibilidadCodigoDeBarras;}
	    set { m_cean_MuestreoLegibilidadCodigoDeBarras = value;}
    }

    public string cean_MuestreoPosicionDeEtiqueta
    {
	    get { return m_cean_MuestreoPosicionDeEtiqueta;}
	    set { m_cean_MuestreoPosicionDeEtiqueta = value;}
    }

    public string cean_LimiteAceptacionCritico
    {
	    get { return m_cean_LimiteAceptacionCritico;}
	    set { m_cean_LimiteAceptacionCritico = value;}
    }

    public string cean_LimiteAceptacionMayor
    {
	    get { return m_cean_LimiteAceptacionMayor;}
	    set { m_cean_LimiteAceptacionMayor = value;}
    }

    public string cean_LimiteAceptacionMenor
    {
	    get { return m_cean_LimiteAceptacionMenor;}
	    set { m_cean_LimiteAceptacionMenor = value;}
    }

    public string cean_LimiteAceptacionFirmezDelLote
    {
	    get { return m_cean_LimiteAceptacionFirmezDelLote;}
	    set { m_cean_LimiteAceptacionFirmezDelLote = value;}
    }

    public string cean_LimiteAceptacionCerradoDeEstuche
    {
	    get { return m_cean_LimiteAceptacionCerradoDeEstuche;}
	    set { m_cean_LimiteAceptacionCerradoDeEstuche = value;}
    }

    public string cean_LimiteAceptacionLegibilidadCodigoDeBarras
    {
	    get { return m_cean_LimiteAceptacionLegibilidadCodigoDeBarras;}
	    set { m_cean_LimiteAceptacionLegibilidadCodigoDeBarras = value;}
    }

    public string cean_LimiteAceptacionPosicionEtiqueta
    {
	    get { return m_cean_LimiteAceptacionPosicionEtiqueta;}
	    set { m_cean_LimiteAceptacionPosicionEtiqueta = value;}
    }

    public string cean_LimiteAceptacionCalidadDeUso
    {
	    get { return m_cean_LimiteAceptacionCalidadDeUso;}
	    set { m_cean_LimiteAceptacionCalidadDeUso = value;}
    }

    public string cean_ResultadoCeroDefectos
    {
	    get { return m_cean_ResultadoCeroDefectos;}
	    set { m_cean_ResultadoCeroDefectos = value;}
    }

    public string cean_ResultadoCritico
    {
	    get { return m_cean_ResultadoCritico;}
	    set { m_cean_ResultadoCritico = value;}
    }

    public string cean_ResultadoMayor
    {
	    get { return m_cean_ResultadoMayor;}
	    set { m_cean_ResultadoMayor = value;}
    }

    public string cean_ResultadoMenor
    {
	    get { return m_cean_ResultadoMenor;}
	    set { m_cean_ResultadoMenor = value;}
    }

    public string cean_ResultadoFirmezaDelLote
    {
	    get { return m_cean_ResultadoFirmezaDelLote;}
	    set { m_cean_ResultadoFirmezaDelLote = value;}
    }

    public string cean_ResultadoCerradoEstuche
    {
	    get { return m_cean_ResultadoCerradoEstuche;}
	    set { m_cean_ResultadoCerradoEstuche = value;}
    }

    public string cean_ResultadoLegibilidadCodigodeBarras
    {
	    get { return m_cean_ResultadoLegibilidadCodigodeBarras;}
	    set { m_cean_ResultadoLegibilidadCodigodeBarras = value;}
    }

    public string cean_ResultadoPosiciondeEtiqueta
    {
	    get { return m_cean_ResultadoPosiciondeEtiqueta;}
	    set { m_cean_ResultadoPosiciondeEtiqueta = value;}
    }

    public string cean_ResultadoCalidadDeUso
    {
	    get { return m_cean_ResultadoCalidadDeUso;}
	    set { m_cean_ResultadoCalidadDeUso = value;}
    }

    public DateTime cean_FechaRegistro
    {
	    get { return m_cean_FechaRegistro;}
	    set { m_cean_FechaRegistro = value;}
    }

    public string cean_Comentarios
    {
	    get { return m_cean_Comentarios;}
	    set { m_cean_Comentarios = value;}
    }

    /// <summary>
    /// The five status flags are each sent as a separate True/False argument. Guarda does not check
    /// how they combine.
    /// </summary>
    public bool cean_LoteAceptadoporCalidadFH
    {
	    get { return m_cean_LoteAceptadoporCalidadFH;}
	    set { m_cean_LoteAceptadoporCalidadFH = value;}
    }

    public bool cean_LoteRechazadoporCalidadFH
    {
	    get { return m_cean_LoteRechazadoporCalidadFH;}
	    set { m_cean_LoteRechazadoporCalidadFH = value;}
    }

    public bool cean_LoteAceptadoporCalidadPrivanex
    {
	    get { return m_cean_LoteAceptadoporCalidadPrivanex;}
	    set { m_cean_LoteAceptadoporCalidadPrivanex = value;}
    }

    public bool cean_LoteRechazadoporCalidadPrivanex
    {
	    get { return m_cean_LoteRechazadoporCalidadPrivanex;}
	    set { m_cean_LoteRechazadoporCalidadPrivanex = value;}
    }

    public bool cean_LoteRetrabajado2aInspeccion
    {
	    get { return m_cean_LoteRetrabajado2aInspeccion;}
	    set { m_cean_LoteRetrabajado2aInspeccion = value;}
    }

    /// <summary>
    /// The five name fields start as null. Sql turns null into an empty quoted string when Guarda
    /// builds its statement.
    /// </summary>
    public string cean_LoteAceptadoporCalidadFH_Nombre
    {
	    get { return m_cean_LoteAceptadoporCalidadFH_Nombre;}
	    set { m_cean_LoteAceptadoporCalidadFH_Nombre = value;}
    }

    public string cean_LoteRechazadoporCalidadFH_Nombre
    {
	    get { return m_cean_LoteRechazadoporCalidadFH_Nombre;}
	    set { m_cean_LoteRechazadoporCalidadFH_Nombre = value;}
    }

    public string cean_LoteAceptadoporCalidadPrivanex_Nombre
    {
	    get { return m_cean_LoteAceptadoporCalidadPrivanex_Nombre;}
	    set { m_cean_LoteAceptadoporCalidadPrivanex_Nombre = value;}
    }

    public string cean_LoteRechazadoporCalidadPrivanex_Nombre
    {
	    get { return m_cean_LoteRechazadoporCalidadPrivanex_Nombre;}
	    set { m_cean_LoteRechazadoporCalidadPrivanex_Nombre = value;}
    }

    public string cean_LoteRetrabajado2aInspeccionNombre
    {
	    get { return m_cean_LoteRetrabajado2aInspeccionNombre;}
	    set { m_cean_LoteRetrabajado2aInspeccionNombre = value;}
    }

    /// <summary>
    /// Holds the procedure's Descripcion text from the last failed Guarda, trimmed.
    /// </summary>
    public string ErrorCertificadoAnalisis
    {
	    get { return m_ErrorCertificadoAnalisis;}
	    set { m_ErrorCertificadoAnalisis = value;}
    }

    /// <summary>
    /// The last positional argument of Guarda. Null is sent as ''.
    /// </summary>
    public string cean_Referencia { get; set; }

    /// <summary>
    /// Filled only by a Guarda that creates a new certificate, from the NoMuestreo column of the
    /// status row.
    /// </summary>
    public int cean_NoMuestreo { get; set; }

    /// <summary>
    /// The database name given to DataAccess by every method. It starts as an empty string.
    /// </summary>
    public string BasedeDatos
    {
	    get { return m_BasedeDatos;}
	    set { m_BasedeDatos = value;}
    }
}
