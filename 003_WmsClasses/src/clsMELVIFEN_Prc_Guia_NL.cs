/*
 * Sends the shipping guide of one incident (ticket) to Ax: a stored procedure returns the guide
 * rows, one header record is saved first and then one detail record is saved per row.
 * enviaGuiaAxPorTicket is the entry point and picks a sender by the incident's ID_PersonaEntidad.
 * envioPorTicketStd validates the query result, saves the header, stamps the send date, then for
 * each row copies columns into the public properties, inserts or updates the detail and stamps its
 * control record. The public properties hold the current row, and RecIDPadre and RecID carry Ax
 * record ids from one step to the next. Every outcome is reported through generaResultado with a
 * numeric code and written to the bitacora log.
 */
using System;
using Wms_Classes;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Summary description for clsMELVIFEN_Prc_Guia_NL
/// </summary>
public class clsMELVIFEN_Prc_Guia_NL : clsFHL_ClaseBase
{
    public clsMELVIFEN_Prc_Guia_NL() {
    }

    /// <summary>
    /// Ax data access object: created lazily by obtieneDireccionesDeEntrega and replaced by
    /// guardaCabeceraGUIA, which must run before generaDetalleGUIA uses it.
    /// </summary>
    private clsMELVIFEN_AxDataAccess ocon;
    /// <summary>
    /// Incident used by setConnectionData to find the entity's database, so every GetData call
    /// needs it set, either by the string constructor or by enviaGuiaAxPorTicket.
    /// </summary>
    private clsMELVIFEN_Incidencia oIncidencia;

    //
    //constructor
    public clsMELVIFEN_Prc_Guia_NL(string _ID_Incidencia)
        : this()
    {
        ID_Incidencia = _ID_Incidencia;
        oIncidencia = new clsMELVIFEN_Incidencia(ID_Incidencia);

        clsMELVIFEN_AxDataAccess.bitacora("Inicializa clsMELVIFEN_Prc_Guia_NL : ID_Incidencia : " + _ID_Incidencia);
    }

    public DataSet obtieneDireccionesDeEntrega()
    {
        try
        {
            // Reuses ocon if it exists, otherwise creates and keeps it; the lookup uses
            // ClaveCliente as it is set at the time of the call.
            return (ocon ?? (ocon = new clsMELVIFEN_AxDataAccess())).BuscaLugarEntregaxCliente("DMS2AX", "lookupDestinos", ClaveCliente);
        }
        catch (Exception)
        {
            // Any failure yields an empty DataSet, so callers see a failure the same way as having
            // no addresses.
            return new DataSet();
        }
    }

    #region Proceso de registro y envio de la guia

    public bool enviaGuiaAxPorTicket()
    {
        bool flag = false;

        // A null, empty or all-blank ticket id stops here with result code 2, before any database
        // access.
        if (ID_Incidencia == null || !(ID_Incidencia.Trim().Length > 0))
        {
            setErrorIncidenciaNoEspecificada();
            return flag;
        }

        // Rebuilt here so the entity id reflects the current ID_Incidencia, even if the property
        // changed after construction.
        oIncidencia = new clsMELVIFEN_Incidencia(ID_Incidencia);
        int num = oIncidencia.ID_PersonaEntidad();
        clsMELVIFEN_AxDataAccess.bitacora("ID_PersonaEntidad : " + num.ToString());

        switch (num)
        {
            // Only entity 2921 has a sender; any other positive id gives code 4, and zero or a
            // negative id gives code 3 (incident not found).
            case 2921: { flag = envioPorTicketStd(); break; }
            default:
                {
                    if (num > 0) { setErrorPersonaEntidadNoImplementada(); }
                    else { setErrorIncidenciaNoExiste(); }
                    break;
                }
        }

        // Code 0 is set only on full success; the failing steps have already recorded their own
        // code.
        if (flag) { setResultadoEnvioOk(); }

        return flag;

    }

    private bool envioPorTicketStd()
    {
        bool flag = false;
        DataSet set = consultaGuiaAEnviarStd();
        if (!validaSetGuiaEnviar(set))
        {
            return flag;
        }

        // The header comes from the first row of the last table; the detail loop below also starts
        // with that same row.
        DataRow last = set.Tables[set.Tables.Count - 1].Rows[0];
        if (!guardaCabeceraGUIA(last))
        {
            return flag;
        }

        // Runs after the header save so that the new RecIDPadre goes into the send-date call; its
        // result does not stop the send.
        registraFechaEnvioAxGUIA();

        foreach (DataRow dr in set.Tables[set.Tables.Count - 1].Rows)
        {
            // Each row is copied into both header and detail properties, so RecID and
            // ID_OrdenSalidaRelacionControles are the row's own before the detail is saved.
            if (!asignaVariables(dr))
            {
                return flag;
            }
            if (!generaDetalleGUIA(dr))
            {
                return flag;
            }
            // Must follow generaDetalleGUIA, because it sends the RecID just returned by Ax for
            // this row.
            actualizaControles();
        }

        flag = true;
        return flag;
    }
    /// <summary>
    /// Inserts the detail when the row's RecID is 0, otherwise updates that Ax record; the returned
    /// id replaces RecID, and 0 counts as failure (code 5). A null or non-numeric RecID throws and
    /// is reported as code 1.
    /// </summary>
    private bool generaDetalleGUIA(DataRow dr) 
    {
        bool flag = false;
        try
        {
            ID_OrdenSalidaRelacionControles = int.Parse(dr["ID_OrdenSalidaRelacionControles"].ToString());

            if (int.Parse(RecID) == 0)
            {
                RecID = ocon.GuardaGuiaDet("DMS2AX", "InsertGDetalle", "Guias_Detalle", arregloCamposDet(), arregloValoresDet(), RecID.ToString()).ToString();
            }
            else
            {
                RecID = ocon.ActualizaDetalleGuia(int.Parse(RecID), arregloCamposDet(), arregloValoresDet()).ToString();
            }

            if (int.Parse(RecID) == 0)
            {
                setErrorGuardaCabAxNoDesc();
                return flag;
            }

            flag = true;
        }
        catch (Exception exception)
        {
            generaResultado(1, exception.Message + " Método : " + GetCurrentMethod());
            return flag;
        }

        return flag;
    }
    /// <summary>
    /// Creates a new ocon, loads the row's header fields, then updates the Ax header if RecIDPadre
    /// is non-zero or registers a new one if it is 0; success means a non-zero id came back.
    /// </summary>
    private bool guardaCabeceraGUIA(DataRow drCabecera)
    {
        ocon = new clsMELVIFEN_AxDataAccess();
        bool flag = false;

        if (!asignaVariables(drCabecera))
        {
            return flag;
        }

        try
        {
            if (RecIDPadre != 0)
            {
                RecIDPadre = ocon.ActualizaGuiaCab("InsertGuia", RecIDPadre.ToString(), Destino, FechaGUIA, HoraGUIA);
            }
            else
            {
                RecIDPadre = ocon.RegistraGuiaCab("InsertGuia", No_Guia, Factura, ClaveCliente, Destino, FechaGUIA, HoraGUIA);
            }
            
        }
        catch (Exception exception)
        {
            // The true flag adds the caller's method name, here guardaCabeceraGUIA, to the
            // message.
            generaResultado(1, exception.Message, true);
            return flag;
        }

        flag = RecIDPadre != 0;
        return flag;
    }
    private DataSet consultaGuiaAEnviarStd()
    {
        // textoSql doubles quotes inside the ticket id, so the literal stays closed; a null
        // ID_Incidencia throws inside textoSql.
        return GetData("EXEC sp_MELVIFEN_IncidenciaGUIACabConsulta '" + textoSql(ID_Incidencia) + "'");
    }
    /// <summary>
    /// Same query as the send, but it reports no error code; true only when the last table has at
    /// least one row.
    /// </summary>
    public bool hayRegistrosParaEnviar()
    {
        bool flag = false;
        DataSet set = consultaGuiaAEnviarStd();

        if (set != null && set.Tables.Count > 0 && set.Tables[set.Tables.Count - 1].Rows.Count > 0)
        {
            flag = true;
        }

        return flag;
    }
    private bool registraFechaEnvioAxGUIA()
    {
        // With RecIDPadre = 0 the call carries only @ID_Incidencia; with 45 it becomes "...
        // @ID_Incidencia = 'T1',@RecID = 45".
        DataSet set = GetData("EXEC sp_MELVIFEN_OrdenSalidaRegistraFechaEnvioAx @ID_Incidencia = '" 
                                                                                + textoSql(ID_Incidencia) + "'"
                                                                                + (RecIDPadre <= 0 ? "" : ",@RecID = " + RecIDPadre.ToString()));

        return validaDataSet(set);
    }

    /// <summary>
    /// True unless the first cell of the last table is missing, DBNull or "0"; for example "1"
    /// gives true and "0" gives false.
    /// </summary>
    public bool debeEnviarControles()
    {
        bool flag = true;
        DataSet set = GetData("EXEC sp_MELVIFEN_Controles_DebeEnviar @ID_Incidencia = '"
                                                                                 + textoSql(ID_Incidencia) + "',"
                                                                                 + "@DevuelveSet = 1");

        if (set == null
                    || set.Tables.Count == 0
                    || set.Tables[set.Tables.Count - 1].Rows.Count == 0
                    || set.Tables[set.Tables.Count - 1].Rows[0][0] == DBNull.Value
                    || set.Tables[set.Tables.Count - 1].Rows[0][0].ToString() == "0")
        {
            flag = false;
        }

        return flag;
    }
    public bool actualizaControles()
    {
        DataSet set = GetData("EXEC sp_MELVIFEN_OrdenSalidaRegistraFechaEnvioControlAx "
                                                                                + (ID_OrdenSalidaRelacionControles <= 0 ? "" : "@ID_OrdenSalidaRelacionControles = " + ID_OrdenSalidaRelacionControles.ToString())
                                                                                + (RecID == null || !(RecID.Trim().Length > 0) || RecID.Trim() == "0" ? "" : (ID_OrdenSalidaRelacionControles <= 0 ? "" : ",") + "@RecID = " + RecID.Trim())
                                                                                );
        
        return validaDataSet(set);
    }
    private DataSet GetData(string sqlQry)
    {
        // Must run before Sentencia is set, because it runs its own lookup through Sentencia and
        // would otherwise overwrite the caller's query.
        setConnectionData();
        Sentencia = sqlQry;
        DataSet set;
        try
        {
            set = GeneraSet();
        }
        catch (Exception exception)
        {
            // Errors become code 1 plus an empty DataSet, which the validators then read as "no
            // tables".
            generaResultado(1, exception.Message + " Método : " + GetCurrentMethod());
            clsMELVIFEN_AxDataAccess.bitacora(exception.Message + " Método : " + GetCurrentMethod());
            set = new DataSet();
        }
        return set;
    }
    private string textoSql(string valor)
    {
        // Trims, then doubles each single quote: O'Brien becomes O''Brien.
        return valor.Trim().Replace("'", "''");
    }

    #endregion

    /// <summary>
    /// Starts from the session database (Session["sBase"]), looks up the entity's database and
    /// server there, then points BaseDeDatos at the entity's database for the next query. If
    /// nothing is found, both values are cleared, BaseDeDatos keeps the session value and the
    /// method returns false.
    /// </summary>
    private bool setConnectionData()
    {

        BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();

        Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + oIncidencia.ID_PersonaEntidad().ToString();
        DataSet set = GeneraSet();
        if (set.Tables.Count > 0 && set.Tables[set.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = set.Tables[set.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            BaseDeDatos = Pem_BaseDatos;

            clsMELVIFEN_AxDataAccess.bitacora("BaseDeDatos : " + BaseDeDatos);

            Pem_Servidor = set.Tables[set.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            return true;
        }
        else
        {
            Pem_BaseDatos = "";
            Pem_Servidor = "";
            return false;
        }
    }
    private bool validaSetGuiaEnviar(DataSet dsGuia)
    {
        return validaDataSet(dsGuia, true);
    }
    private bool validaDataSet(DataSet ds)
    {
        return validaDataSet(ds, false);
    }
    /// <summary>
    /// Checks null, then no tables, then no rows in the last table, in that order; error codes 6, 7
    /// and 8 are set only when esSetDeGuia is true, and other callers just get false.
    /// </summary>
    private bool validaDataSet(DataSet ds, bool esSetDeGuia)
    {
        bool flag = false;
        if (ds == null) 
        {
            if (esSetDeGuia) { setErrorConsultaGuiaNulo(); }
        }
        else if (ds.Tables.Count == 0) 
        {
            if (esSetDeGuia) { setErrorConsultaGuiaSinTablas(); }
        }
        else if (ds.Tables[ds.Tables.Count - 1].Rows.Count == 0) 
        {
            if (esSetDeGuia) { setErrorConsultaGuiaSinRegistros(); }
        }
        else
        {
            flag = true;
        }
        return flag;
    }
    /// <summary>
    /// Header fields are copied first, and the detail copy is skipped if the header copy fails.
    /// </summary>
    private bool asignaVariables(DataRow dr) 
    {
        return asignaVariables(dr, arregloCamposCab()) &&
                    asignaVariables(dr, arregloCamposDet());
    }
    /// <summary>
    /// Each name must match a public instance property; a missing property, a missing column or a
    /// failed parse throws and stops with code 1, naming the field. Double and Int32 properties
    /// keep their old value when the cell text is empty, and other properties take the raw cell
    /// object.
    /// </summary>
    private bool asignaVariables(DataRow dr, string[] campos)
    {
        foreach (string camp in campos)
        {
            PropertyInfo pi = GetType().GetProperty(camp, BindingFlags.Public | BindingFlags.Instance);
            try
            {
                switch (pi.PropertyType.FullName) 
                {
                    case "System.Double": 
                        if ( dr[camp] != null && dr[camp].ToString().Length > 0 ) 
                        {
                            pi.SetValue(this, double.Parse(dr[camp].ToString()), null);
                        }
                        break;
                    case "System.Int32": 
                        if (dr[camp] != null && dr[camp].ToString().Length > 0)
                        {
                            pi.SetValue(this, int.Parse(dr[camp].ToString()), null);
                        }
                        break;
                    default: 
                        pi.SetValue(this, dr[camp], null);
                        break;
                } 
            }
            catch (Exception exception)
            {
                generaResultado(1, exception.Message + ". Campo : '" + camp + "'" + ". Método : " + GetCurrentMethod());
                return false;
            }
        }

        return true;
    }
    private string[] arregloCamposDet() 
    {
        // The order must match arregloValoresDet position by position, since the two arrays are
        // paired when the detail is saved.
        string camposDet = "No_Guia|Referencia|Pedimento|Aduana|Peso|Bultos|Alto|Largo|Ancho|RecID";

        return camposDet.Split('|');
    }
    private string[] arregloValoresDet() 
    {
        // A null property adds an empty segment; a value that contains '|' would split into extra
        // elements and shift every later value against the field names.
        string valoresDet = No_Guia + "|" +
                            Referencia + "|" +
                            Pedimento + "|" +
                            Aduana + "|" +
                            Peso + "|" +
                            Bultos + "|" +
                            Alto + "|" +
                            Largo + "|" +
                            Ancho + "|" +
                            RecID;

        return valoresDet.Split('|');
    }
    private string[] arregloCamposCab()
    {
        string camposCab = "Factura|ClaveCliente|Destino|FechaGUIA|HoraGUIA|RecIDPadre";

        return camposCab.Split('|');
    }
    /// <summary>
    /// GetCurrentMethod(2) skips its own frame and this method's frame, so it names the method that
    /// called generaResultado.
    /// </summary>
    private void generaResultado(int Error, string ErrorDesc, bool conNombreDeMétodo)
    {
        if (conNombreDeMétodo)
        {
            generaResultado(Error, ErrorDesc + " Método : " + GetCurrentMethod(2));
            clsMELVIFEN_AxDataAccess.bitacora(ErrorDesc + " Método : " + GetCurrentMethod(2));
        }
        else 
        {
            generaResultado(Error, ErrorDesc);
            clsMELVIFEN_AxDataAccess.bitacora(ErrorDesc);
        }
    }
    /// <summary>
    /// NoInlining keeps this method's own stack frame, so frame 1 is always its direct caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetCurrentMethod()
    {
        StackTrace st = new StackTrace();
        StackFrame sf = st.GetFrame(1);

        return sf.GetMethod().Name;
    }
    /// <summary>
    /// Level 2 is the caller's caller: the setError helpers call it to name the method that raised
    /// the error, for example enviaGuiaAxPorTicket.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetCurrentMethod(int stackLevel)
    {
        StackTrace st = new StackTrace();
        StackFrame sf = st.GetFrame(stackLevel);

        return sf.GetMethod().Name;
    }
    private void setResultadoEnvioOk() 
    {
        generaResultado(0, "Se ha enviado la información a Ax correctamente.");
        clsMELVIFEN_AxDataAccess.bitacora("Se ha enviado la información a Ax correctamente.");
    }
    private void setErrorIncidenciaNoEspecificada() 
    {
        generaResultado(2, "No se ha especificado ningún ID_Incidencia(Ticket). Método : " + GetCurrentMethod(2));
        clsMELVIFEN_AxDataAccess.bitacora("No se ha especificado ningún ID_Incidencia(Ticket). Método : " + GetCurrentMethod(2));
    }
    private void setErrorIncidenciaNoExiste()
    {
        generaResultado(3, "El ID_Incidencia(Ticket) '" + ID_Incidencia.Trim() + "' no existe. Método : " + GetCurrentMethod(2));
        clsMELVIFEN_AxDataAccess.bitacora("El ID_Incidencia(Ticket) '" + ID_Incidencia.Trim() + "' no existe. Método : " + GetCurrentMethod(2));
    }
    private void setErrorPersonaEntidadNoImplementada()
    {
        generaResultado(4, "No se implementado el envio de la Guia de la PersonaEntidad '" + oIncidencia.ID_PersonaEntidad().ToString().Trim() + ". Método : " + GetCurrentMethod(2));
        clsMELVIFEN_AxDataAccess.bitacora("No se implementado el envio de la Guia de la PersonaEntidad '" + oIncidencia.ID_PersonaEntidad().ToString().Trim() + ". Método : " + GetCurrentMethod(2));
    }
    private void setErrorGuardaCabAxNoDesc()
    {
        generaResultado(5, "El método de inserción de cabecera de Guia a Ax no logró insertar. No hay descripción del error. Método : " + GetCurrentMethod(2));
        clsMELVIFEN_AxDataAccess.bitacora("El método de inserción de cabecera de Guia a Ax no logró insertar. No hay descripción del error. Método : " + GetCurrentMethod(2));
    }
    /// <summary>
    /// When called through validaDataSet, the name reported is validaDataSet rather than
    /// envioPorTicketStd.
    /// </summary>
    private void setErrorConsultaGuiaNulo()
    {
        generaResultado(6, "La consulta de Guia devolvio un set de datos nulo. No hay registros que enviar a Ax. Método : " + GetCurrentMethod(2));
        clsMELVIFEN_AxDataAccess.bitacora("La consulta de Guia devolvio un set de datos nulo. No hay registros que enviar a Ax. Método : " + GetCurrentMethod(2));
    }
    private void setErrorConsultaGuiaSinTablas()
    {
        generaResultado(7, "La consulta de Guia devolvio un set de datos sin tablas. No hay registros que enviar a Ax. Método : " + GetCurrentMethod(2));
        clsMELVIFEN_AxDataAccess.bitacora("La consulta de Guia devolvio un set de datos sin tablas. No hay registros que enviar a Ax. Método : " + GetCurrentMethod(2));
    }
    private void setErrorConsultaGuiaSinRegistros()
    {
        generaResultado(8, "La consulta de Guia devolvio un set de datos sin registros. No hay registros que enviar a Ax. Método : " + GetCurrentMethod(2));
        clsMELVIFEN_AxDataAccess.bitacora("La consulta de Guia devolvio un set de datos sin registros. No hay registros que enviar a Ax. Método : " + GetCurrentMethod(2));
    }

    #region Propiedades
//CAMPOS DE CABECERA
    public string Factura { get; set; }
    public string ClaveCliente { get; set; }
    public string Destino { get; set; }
    public string FechaGUIA { get; set; }
    public string HoraGUIA { get; set; }
    public string ID_Incidencia { get; set; }
    /// <summary>
    /// 0 means no Ax header yet; a non-zero value from the row makes guardaCabeceraGUIA update
    /// instead of insert.
    /// </summary>
    public int RecIDPadre { get; set; }
//CAMPOS DE DETALLE
    public string No_Guia { get; set; }
    public string Referencia { get; set; }
    public string Pedimento { get; set; }
    public string Aduana { get; set; }
    public string Peso { get; set; }
    public string Bultos { get; set; }
    public string Alto { get; set; }
    public string Largo { get; set; }
    public string Ancho { get; set; }
    /// <summary>
    /// Kept as text; "0" selects an insert, and after a save it holds the id returned by Ax.
    /// </summary>
    public string RecID { get; set; }
    /// <summary>
    /// Values of 0 or below leave this parameter out of actualizaControles.
    /// </summary>
    public int ID_OrdenSalidaRelacionControles { get; set; }

    public string ErrorAx { get; private set; }

    private string Pem_BaseDatos { get; set; }
    private string Pem_Servidor { get; set; }
    private string StringConnection { get; set; }
    #endregion
}
