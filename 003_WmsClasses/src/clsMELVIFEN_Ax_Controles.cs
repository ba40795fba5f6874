/*
 * Sends controls for a ticket (ID_Incidencia) toward Ax, after checking which entity owns the
 * ticket. enviaControlesAxPorTicket resolves the entity through clsMELVIFEN_Incidencia and
 * dispatches only entity 2921 to envioPorTicketStd; any other outcome records a numbered error
 * through generaResultado. The rows come from sp_MELVIFEN_OrdenSalidarelacioncontroles with @TIPO
 * = 3, run against the database that setConnectionData looks up for the entity, and
 * asignaVariables copies them into public properties by reflection. setConnectionData reads
 * oIncidencia, so enviaControlesAxPorTicket or EntidadImplementada must run before Control or
 * CountControles.
 */
using System;
using Wms_Classes;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;

public class clsMELVIFEN_Ax_Controles : clsFHL_ClaseBase
{
    /// <summary>
    /// Set only by enviaControlesAxPorTicket and EntidadImplementada; setConnectionData and
    /// setErrorPersonaEntidadNoImplementada read it.
    /// </summary>
    private clsMELVIFEN_Incidencia oIncidencia;
    clsMELVIFEN_AduanaIncidencia rc = new clsMELVIFEN_AduanaIncidencia();
    clsMELVIFEN_AxDataAccess oAxData = new clsMELVIFEN_AxDataAccess();

    #region Constructores

    public clsMELVIFEN_Ax_Controles() { }

    public clsMELVIFEN_Ax_Controles(string _ID_Incidencia)
    {
        this.ID_Incidencia = _ID_Incidencia;
    }
    #endregion

    public bool enviaControlesAxPorTicket()
    {
        bool resultado = false;

        // A null or whitespace ticket records error 2 and returns false without touching the
        // database.
        if (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length==0)
        {
            setErrorIncidenciaNoEspecificada(); return resultado;
        }
        else
        {
            oIncidencia = new clsMELVIFEN_Incidencia(this.ID_Incidencia);
            this.ID_PersonaEntidad = oIncidencia.ID_PersonaEntidad();
            // Per the error message, -1 and 0 mean the ticket was not found (error 3), 2921 is the
            // one entity with a sending path, and any other id records error 4.
            switch (ID_PersonaEntidad)
            {
                case -1:
                case 0: setErrorIncidenciaNoExiste(); break;
                case 2921: resultado = envioPorTicketStd(); break;
                default: setErrorPersonaEntidadNoImplementada(); break;
            }

            return resultado;
        }
    }
    #region Gastos por Ticket a Ax

    /// <summary>
    /// Checks the query result in three steps, each with its own error code: a null set gives 6, a
    /// set with no tables gives 7, and an empty last table gives 8.
    /// </summary>
    private bool envioPorTicketStd()
    {
        string Resultado = "";
        //Leer subtablas
        bool Envio = false;
        DataSet dsIncidenciaDetalle = consultaControlesPorTicketStd();
        oAxData = new clsMELVIFEN_AxDataAccess();

        if (dsIncidenciaDetalle == null)
            setErrorConsultaControlesNulo();
        else
            if (dsIncidenciaDetalle.Tables.Count == 0)
                setErrorConsultaControlesSinTablas();
            else
                if (dsIncidenciaDetalle.Tables[dsIncidenciaDetalle.Tables.Count - 1].Rows.Count == 0)
                    setErrorConsultaControlesSinRegistros();
                else
                {
                    // Only the last table is read, and a failed row assignment stops the loop and
                    // returns false.
                    foreach (DataRow dr in dsIncidenciaDetalle.Tables[dsIncidenciaDetalle.Tables.Count - 1].Rows)
                    {
                        if (!asignaVariables(dr))
                            return false;

                        try
                        {
                            // A result that is blank or has no '|' separator is treated as an
                            // insert with no error description (code 5).
                            if (Resultado.Trim().Length == 0 || Resultado.Trim().Split('|').Length == 1)
                            {
                                setErrorGuardaAxNoDesc();
                                return false;
                            }
                        }
                        catch (Exception Exc)
                        {
                            // Exceptions are recorded with code 1 and the name of this method.
                            generaResultado(1, Exc.Message + " Método : " + GetCurrentMethod());
                            return false;
                        }
                    }
                }

        return Envio;
    }

    private DataSet consultaControlesPorTicketStd()
    {
        // The ticket has its single quotes doubled; a null ticket concatenates as empty text,
        // giving @TICKET=''.
        return GetData("EXEC sp_MELVIFEN_OrdenSalidarelacioncontroles @TIPO = 3 , @TICKET='" + (this.ID_Incidencia == null ? null : this.ID_Incidencia.Replace("'", "''")) + "'");
    }

    /// <summary>
    /// setConnectionData runs first to point BaseDeDatos at the entity's database, and its false
    /// result is not checked, so a failed lookup leaves the session database in place. A failure in
    /// GeneraSet is recorded with code 1 and yields an empty DataSet, so callers see zero tables
    /// instead of an exception.
    /// </summary>
    private DataSet GetData(string sqlQry)
    {
        setConnectionData();
        Sentencia = sqlQry;
        DataSet dsFacturasBuscar;
        try
        {
            dsFacturasBuscar = GeneraSet();
        }
        catch (Exception Exc)
        {
            generaResultado(1, Exc.Message + " Método : " + GetCurrentMethod());
            dsFacturasBuscar = new DataSet();
        }
        return dsFacturasBuscar;
    }

    /// <summary>
    /// For each name, the public instance property of that name gets the column of the same name. A
    /// missing property or column, or a value of the wrong type (a DBNull into int Pedimento, for
    /// example), throws and is recorded with code 1, and the method returns false. Properties set
    /// before the failure keep their new values.
    /// </summary>
    private bool asignaVariables(System.Data.DataRow dr)
    {

        string[] Campos = generaArregloCampos();

        foreach (string Campo in Campos)
        {
            PropertyInfo oPropertyInfo = this.GetType().GetProperty(Campo, BindingFlags.Instance | BindingFlags.Public);

            try { oPropertyInfo.SetValue(this, dr[Campo], null); }
            catch (Exception Exc)
            {
                generaResultado(1, Exc.Message + " Método : " + GetCurrentMethod());
                return false;
            }
        }
        return true;
    }

    private string[] generaArregloCampos()
    {
        // Each name must match both a property and a result column exactly.
        string Campos = "Referencia|Pedimento|Aduana|Peso|Bultos|Alto|Largo|Ancho";
        return Campos.Split('|');
    }

    /// <summary>
    /// Values come in the same order as generaArregloCampos, so position i pairs with field i; a
    /// null string property concatenates as empty, and a value containing '|' splits into extra
    /// entries.
    /// </summary>
    private string[] generaArregloDatos()
    {
        string Valores = this.Referencia + "|" + 
                         this.Pedimento.ToString() + "|" + 
                         this.Aduana.ToString() + "|" +
                         this.Peso + "|" +
                         this.Bultos.ToString() + "|" +
                         this.Alto + "|"+
                         this.Largo + "|" +
                         this.Ancho;

        return Valores.Split('|');
    }
    #endregion

    public DataSet obtieneInformacionDeControl()
    {
        oAxData = new clsMELVIFEN_AxDataAccess();
        // Referencia must already be set, for example by Control, because it is trimmed.
        return oAxData.BuscaControles(this.Referencia.Trim());
    }

    #region Utilerias
    /// <summary>
    /// The lookup query runs in the session's sBase database, and only a found row switches
    /// BaseDeDatos to that entity's Pem_BaseDatos. Without a row, both fields are blanked and the
    /// method returns false.
    /// </summary>
    private bool setConnectionData()
    {
        BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + oIncidencia.ID_PersonaEntidad().ToString();
        
        DataSet ds = GeneraSet();

        if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            this.Pem_BaseDatos = ds.Tables[ds.Tables.Count-1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            this.BaseDeDatos = this.Pem_BaseDatos;
            this.Pem_Servidor = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            return true;
        }
        else
        {
            this.Pem_BaseDatos = "";
            this.Pem_Servidor = "";
            return false;
        }
        
    }
    #endregion

    /// <summary>
    /// Returns the Referencia of the first row of the last table and ignores the result of
    /// asignaVariables; with no rows it returns "".
    /// </summary>
    public string Control()
    {
        DataSet dsControles = consultaControlesPorTicketStd();
        foreach (DataRow dr in dsControles.Tables[dsControles.Tables.Count - 1].Rows)
        {
            asignaVariables(dr);
            return this.Referencia;
        }
        return "";
    }

    #region Propiedades

    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }

    public string ID_Incidencia { get; set; }
    public string GUIA { get; set; }
    public string Referencia { get; set; } 
    public int Pedimento { get; set; } 
    public string Aduana { get; set; } 
    public string Peso { get; set; } 
    public int Bultos { get; set; } 
    public string Alto { get; set; } 
    public string Largo { get; set; } 
    public string Ancho { get; set; }

    /// <summary>
    /// Runs the query again on every read, so each access costs a database round trip.
    /// </summary>
    public int CountControles
    {
        get
        {
            DataSet dsControles = consultaControlesPorTicketStd();
            if (dsControles != null && dsControles.Tables.Count > 0 && dsControles.Tables[dsControles.Tables.Count - 1].Rows.Count > 0)
                return dsControles.Tables[dsControles.Tables.Count - 1].Rows.Count;
            else
                return 0;
        }
    }

    /// <summary>
    /// Reading this refreshes oIncidencia and ID_PersonaEntidad as a side effect; only 2921 counts,
    /// matching the dispatch in enviaControlesAxPorTicket.
    /// </summary>
    public bool EntidadImplementada
    {
        get
        { 
            bool resultado = false;

            oIncidencia = new clsMELVIFEN_Incidencia(ID_Incidencia);
            ID_PersonaEntidad = oIncidencia.ID_PersonaEntidad();
            switch (ID_PersonaEntidad)
            {
                case 2921: resultado = true; break;
            }

            return resultado;
        }
    }

    public bool CedisEnviaControles
    {
        get { return true; }
    }

    #endregion

    #region Error

    /// <summary>
    /// NoInlining keeps this method in its own stack frame, so frame 0 is this method and frame 1
    /// is its caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetCurrentMethod()
    {
        StackTrace st = new StackTrace();
        StackFrame sf = st.GetFrame(1);

        return sf.GetMethod().Name;
    }

    /// <summary>
    /// The error helpers pass 2: frame 0 is this method, 1 is the helper and 2 is the method that
    /// called the helper.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetCurrentMethod(Int32 stackLevel)
    {
        StackTrace st = new StackTrace();
        StackFrame sf = st.GetFrame(stackLevel);

        return sf.GetMethod().Name;
    }

    /// <summary>
    /// The error helpers use codes 2 through 8, one for each failure case; code 1 is kept for
    /// caught exceptions.
    /// </summary>
    private void setErrorIncidenciaNoEspecificada()
    {
        generaResultado(2, "No se ha especificado ningún ID_Incidencia(Ticket). Método : " + GetCurrentMethod(2));
    }

    private void setErrorIncidenciaNoExiste()
    {
        generaResultado(3, "El ID_Incidencia(Ticket) '" + ID_Incidencia.Trim() + "' no existe. Método : " + GetCurrentMethod(2));
    }

    private void setErrorPersonaEntidadNoImplementada()
    {
        generaResultado(4, "No se implementado el envio de los gastos de la PersonaEntidad '" + oIncidencia.ID_PersonaEntidad().ToString().Trim() + ". Método : " + GetCurrentMethod(2));
    }

    private void setErrorGuardaAxNoDesc()
    {
        generaResultado(5, "El método de inserción a Ax no logró insertar. No hay descripción del error. Método : " + GetCurrentMethod(2));
    }

    private void setErrorConsultaControlesNulo()
    {
        generaResultado(6, "La consulta de gastos devolvio un set de datos nulo. No hay registros que enviar a Ax. Método : " + GetCurrentMethod(2));
    }

    private void setErrorConsultaControlesSinTablas()
    {
        generaResultado(7, "La consulta de gastos devolvio un set de datos sin tablas. No hay registros que enviar a Ax. Método : " + GetCurrentMethod(2));
    }

    private void setErrorConsultaControlesSinRegistros()
    {
        generaResultado(8, "La consulta de gastos devolvio un set de datos sin registros. No hay registros que enviar a Ax. Método : " + GetCurrentMethod(2));
    }
    #endregion
}
