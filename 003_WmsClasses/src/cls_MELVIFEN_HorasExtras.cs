/*
 * Builds positional EXEC strings for four stored procedures from this object's properties. Each
 * runs through one shared DataAccess against BasedeDatos and returns the shared dsHorasExtras.
 * Text values pass through textoSql, and dates are sent as yyyyMMdd. Properties must be set before
 * calling the matching method, since each method reads them at that moment.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

public class cls_MELVIFEN_HorasExtras
{
    #region CONSTRUCTOR

    public cls_MELVIFEN_HorasExtras()
    {
    }

    #endregion

    #region Publicos
    /// <summary>
    /// Sends every ID, the four dates, both hour counts and both comments in a single call.
    /// </summary>
    public DataSet HorasExtraGuarda()
    {
        oData.DataBase = BasedeDatos;
        // The arguments are positional, so their order must match the parameter list of
        // sp_MELVIFEN_HorasExtras exactly.
        oData.Sentencia = "sp_MELVIFEN_HorasExtras " + ID_HorasExtras.ToString() + 
															","+ ID_Persona.ToString() +
															","+ ID_PersonaSupervisor.ToString() +","; 
        oData.Sentencia += ID_PersonaGerente.ToString() +
															"," + ID_EstatusSupervisor.ToString() +
															"," + ID_EstatusGerente.ToString() +
															"," + ID_Estatus.ToString() + 
															"," + ID_PersonaUsuario.ToString() + ",'";
        // Start and end each join a date and the hour text into one quoted value, such as yyyyMMdd
        // followed by a space and 08:30.
        oData.Sentencia += string.Format("{0:yyyyMMdd}", hrsx_FechaInicio) + " "+textoSql(hrsx_HoraInicio.Trim()) + "','" +
							string.Format("{0:yyyyMMdd}", hrsx_FechaTermino) + " " + textoSql(hrsx_HoraTermino.Trim()) + "','";
        // The supervisor and manager dates are sent without a time part.
        oData.Sentencia += string.Format("{0:yyyyMMdd}", hrsx_FechaSupervisor) + "','";
        // The hour counts are written with float.ToString(); a null comment concatenates as empty
        // and is sent as ''.
        oData.Sentencia += string.Format("{0:yyyyMMdd}", hrsx_FechaGerente) + "'," + 
															hrsx_HorasDobles.ToString() + "," + 
															hrsx_HorasTriples.ToString() + ",'" + 
															textoSql(hrsx_ComentarioSupervisor) + "','" + 
															textoSql(hrsx_ComentarioGerente) +"'" ;
                                                            
        oData.GetData(ref dsHorasExtras);
        return dsHorasExtras;
    }

    /// <summary>
    /// Sends ID_Persona, the start and end dates (dates only), ID_Estatus and ID_HorasExtras in
    /// that order.
    /// </summary>
    public DataSet HorasExtrasConsulta()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_MELVIFEN_HorasExtrasConsulta " + ID_Persona.ToString() + ",'";
        oData.Sentencia += string.Format("{0:yyyyMMdd}", hrsx_FechaInicio) + "','" + string.Format("{0:yyyyMMdd}", hrsx_FechaTermino) +
                          "'," + ID_Estatus.ToString() + "," + ID_HorasExtras.ToString(); 
                                                            
        oData.GetData(ref dsHorasExtras);
        return dsHorasExtras;
    }
    
    public DataSet HorasExtraAutoriza()
    {
        oData.DataBase = BasedeDatos;
        // TipoPersona is trimmed and upper-cased before quoting, so " abc " is sent as 'ABC'.
        oData.Sentencia = "exec sp_MELVIFEN_HorasExtrasAutorizacion " + ID_HorasExtras.ToString() + ",'" + textoSql(TipoPersona.ToString().Trim().ToUpper()) + "',";
        // Autorizacion is sent unquoted as a number, followed by the user and the quoted comment.
        oData.Sentencia += Autorizacion.ToString() + ","+ID_PersonaUsuario.ToString()+",'" + textoSql(Comentario) + "'";
        oData.GetData(ref dsHorasExtras);
        return dsHorasExtras;
    }

    public DataSet HoraExtraReactiva() // System.Data.DataSet
    {
        oData.DataBase = BasedeDatos;
        // Sends the record ID, ID_Persona and ID_PersonaUsuario, in that order.
        oData.Sentencia = "exec sp_MELVIFEN_HorasExtrasReactiva " + ID_HorasExtras.ToString() + ",";
        oData.Sentencia += ID_Persona.ToString() + "," + ID_PersonaUsuario.ToString();
        oData.GetData(ref dsHorasExtras);
        return dsHorasExtras;
    }

    /// <summary>
    /// Doubles single quotes, so O'K becomes O''K. Null returns null, which string concatenation
    /// renders as nothing.
    /// </summary>
    private static string textoSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }


    #endregion

    #region miembros

    /// <summary>
    /// Stored as long, unlike the other IDs.
    /// </summary>
    long lLo_ID_HorasExtras = 0;
    int lInt_ID_Persona;
    int lInt_ID_PersonaSupervisor = 0;
    int lInt_ID_PersonaGerente = 0;
    int lInt_ID_EstatusSupervisor = 0;
    int lInt_ID_EstatusGerente = 0;
    int lInt_ID_Estatus;
    int lInt_ID_PersonaUsuario;

    /// <summary>
    /// The text 01/01/1900 reads the same in day-first and month-first cultures, so an unset date
    /// is sent as 19000101.
    /// </summary>
    DateTime lDt_hrsx_FechaInicio = DateTime.Parse("01/01/1900");
    DateTime lDt_hrsx_FechaTermino = DateTime.Parse("01/01/1900");
    DateTime lDt_hrsx_FechaSupervisor = DateTime.Parse("01/01/1900");
    DateTime lDt_hrsx_FechaGerente = DateTime.Parse("01/01/1900");
	/// <summary>
	/// An unset start or end hour is sent as midnight.
	/// </summary>
	string lSt_horaInicio="00:00";
	string lSt_horaTermino="00:00";
    float lfl_hrsx_HorasTriples = 0;
    float lfl_hrsx_HorasDobles = 0;
    string lSt_hrsx_ComentarioSupervisor = "";
    string lSt_hrsx_ComentarioGerente = "";
    string lSt_DataBase = "";

    /// <summary>
    /// One DataAccess instance is reused; each method sets DataBase and Sentencia before calling
    /// GetData.
    /// </summary>
    DataAccess oData = new DataAccess();
    /// <summary>
    /// Passed by ref to GetData and returned by all four methods, so callers share one field.
    /// </summary>
    DataSet dsHorasExtras; 



    /// <summary>
    /// Autorizacion, TipoPersona and Comentario are read only by HorasExtraAutoriza.
    /// </summary>
    int lInt_Autorizacion;
    string lSt_tipoPersona = "";
    string lSt_Comentario = "";


    #endregion
    #region accessor
    public long ID_HorasExtras
    {
        get { return lLo_ID_HorasExtras; }
        set { lLo_ID_HorasExtras = value; }
    }

    public int ID_Persona
    {
        get { return lInt_ID_Persona; }
        set { lInt_ID_Persona = value; }
    }

    public int ID_PersonaSupervisor
    {
        get { return lInt_ID_PersonaSupervisor; }
        set { lInt_ID_PersonaSupervisor = value; }
    }

    public int ID_PersonaGerente
    {
        get { return lInt_ID_PersonaGerente; }
        set { lInt_ID_PersonaGerente = value; }
    }

    public int ID_EstatusSupervisor
    {
        get { return lInt_ID_EstatusSupervisor; }
        set { lInt_ID_EstatusSupervisor = value; }
    }

    public int ID_EstatusGerente
    {
        get { return lInt_ID_EstatusGerente; }
        set { lInt_ID_EstatusGerente = value; }
    }

    public int ID_Estatus
    {
        get { return lInt_ID_Estatus; }
        set { lInt_ID_Estatus = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lInt_ID_PersonaUsuario; }
        set { lInt_ID_PersonaUsuario = value; }
    }

    public DateTime hrsx_FechaInicio
    {
        get { return lDt_hrsx_FechaInicio; }
        set { lDt_hrsx_FechaInicio = value; }
    }

    public DateTime hrsx_FechaTermino
    {
        get { return lDt_hrsx_FechaTermino; }
        set { lDt_hrsx_FechaTermino = value; }
    }

    public DateTime hrsx_FechaSupervisor
    {
        get { return lDt_hrsx_FechaSupervisor; }
        set { lDt_hrsx_FechaSupervisor = value; }
    }

    public DateTime hrsx_FechaGerente
    {
        get { return lDt_hrsx_FechaGerente; }
        set { lDt_hrsx_FechaGerente = value; }
    }
	
	public string hrsx_HoraInicio
	{
        get { return lSt_horaInicio; }
		set { lSt_horaInicio = value; }
	}
	
	public string hrsx_HoraTermino
	{
        get { return lSt_horaTermino; }
		set { lSt_horaTermino = value; }
	}

    public float hrsx_HorasDobles
    {
        get { return lfl_hrsx_HorasDobles; }
        set { lfl_hrsx_HorasDobles = value; }
    }

    public float hrsx_HorasTriples
    {
        get { return lfl_hrsx_HorasTriples; }
        set { lfl_hrsx_HorasTriples = value; }
    }

    public string hrsx_ComentarioSupervisor
    {
        get { return lSt_hrsx_ComentarioSupervisor; }
        set { lSt_hrsx_ComentarioSupervisor = value; }
    }

    public string hrsx_ComentarioGerente
    {
        get { return lSt_hrsx_ComentarioGerente; }
        set { lSt_hrsx_ComentarioGerente = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public string TipoPersona
    {
        get { return lSt_tipoPersona; }
        set { lSt_tipoPersona = value; }
    }

    public string Comentario
    {
        get { return lSt_Comentario; }
        set { lSt_Comentario = value; }
    }

    public int Autorizacion
    {
        get { return lInt_Autorizacion; }
        set { lInt_Autorizacion = value; }
    }
    

    #endregion

}
