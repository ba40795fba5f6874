/*
 * Runs one stored procedure, sp_MELVIFEN_EstacionProduccionPersona, for three actions chosen by a
 * literal @tipo: 0 in GuardaEstacionProduccionPersona, 1 in CargaDatos and 2 in TranferirPersona.
 * A caller sets the ID, status, date and BasedeDatos properties first. Each method then copies
 * BasedeDatos into the data access object, builds the whole EXECUTE text from those values and
 * fills the one DataSet field. All three methods return that same DataSet instance. Only
 * TranferirPersona sends @Es_Transferencia = 1; the other two send 0.
 */
using System;
using System.Data;
/// <summary>
/// Summary description for clsMELVIFEN_Cat_EstacionProduccionPersona
/// </summary>
public class clsMELVIFEN_Cat_EstacionProduccionPersona
{
    private int lI_Tipo;
    private string lSt_DataBase;
    /// <summary>
    /// This data access object is shared by the three query methods and reused on each call.
    /// </summary>
    DataAccess loData = new DataAccess();
    /// <summary>
    /// This is the result object that every query method fills and returns, so repeated calls hand
    /// back the same DataSet instance.
    /// </summary>
    DataSet ldsEPP = new DataSet();
    
    /// <summary>
    /// IDs the caller never sets keep their default of 0, and the statements send them as 0.
    /// </summary>
    private int lI_ID_EstacionProduccionPersona = 0;
    private int lI_ID_EstacionProduccion = 0;
    private int lI_ID_Persona = 0;
    private int lI_ID_PersonaUsuario = 0;
    private int lI_Es_Tranferencia = 0;
    private int lI_ID_EstacionProduccionPosicion = 0;
    private int lI_ID_Estatus = 0;
    /// <summary>
    /// When unset, the assignment date goes to the procedure as an empty quoted literal, ''.
    /// </summary>
    private string lSt_FechaAsignacion = "" ;
          
	public clsMELVIFEN_Cat_EstacionProduccionPersona()
	{
		
	}

    public DataSet GuardaEstacionProduccionPersona()
    {
        FechaAsignacion = string.Format("{0:yyyyMMdd HH:mm}", FechaAsignacion);
        
        loData.DataBase = BasedeDatos;
        // A null FechaAsignacion becomes an empty string, and single quotes are doubled so the
        // value stays inside its literal. The position is read from its field, which holds the
        // same value as the property.
        loData.Sentencia = "execute sp_MELVIFEN_EstacionProduccionPersona @tipo = 0 , @ID_EstacionProduccionPersona = " + ID_EstacionProduccionPersona.ToString() + ", @ID_EstacionProduccion = " + ID_EstacionProduccion.ToString() + ", @ID_Persona = " + ID_Persona.ToString() + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() + ", @ID_EstacionProduccionPosicion = " + lI_ID_EstacionProduccionPosicion.ToString() + ", @ID_Estatus = " + ID_Estatus.ToString() + ", @Epp_FechaAsignacion = '" + (FechaAsignacion ?? "").Replace("'", "''") + "', @Es_Transferencia = 0";
        loData.GetData(ref ldsEPP);
        return ldsEPP;
    }

    public DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_EstacionProduccionPersona @tipo = 1 , @ID_EstacionProduccionPersona = " + ID_EstacionProduccionPersona.ToString() + ", @ID_EstacionProduccion = " + ID_EstacionProduccion.ToString() + ", @ID_Persona = " + ID_Persona.ToString() + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() + ", @ID_EstacionProduccionPosicion = " + lI_ID_EstacionProduccionPosicion.ToString() + ", @ID_Estatus = " + ID_Estatus.ToString() + ", @Epp_FechaAsignacion = '" + (FechaAsignacion ?? "").Replace("'", "''") + "', @Es_Transferencia = 0";
        loData.GetData(ref ldsEPP);
        return ldsEPP;
    }

    public DataSet TranferirPersona()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_EstacionProduccionPersona @tipo = 2 , @ID_EstacionProduccionPersona = " + ID_EstacionProduccionPersona.ToString() + ", @ID_EstacionProduccion = " + ID_EstacionProduccion.ToString() + ", @ID_Persona = " + ID_Persona.ToString() + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() + ", @ID_EstacionProduccionPosicion = " + lI_ID_EstacionProduccionPosicion.ToString() + ", @ID_Estatus = " + ID_Estatus.ToString() + ", @Epp_FechaAsignacion = '" + (FechaAsignacion ?? "").Replace("'", "''") + "', @Es_Transferencia = 1";
        loData.GetData(ref ldsEPP);
        return ldsEPP;
    }


    public int ID_EstacionProduccionPersona
    {
        get { return lI_ID_EstacionProduccionPersona; }
        set { lI_ID_EstacionProduccionPersona = value; }
    }
    public int ID_EstacionProduccion
    {
        get { return lI_ID_EstacionProduccion; }
        set { lI_ID_EstacionProduccion = value; }
    }
    public int ID_EstacionProduccionPosicion
    {
        get { return lI_ID_EstacionProduccionPosicion; }
        set { lI_ID_EstacionProduccionPosicion = value; }
    }
    public int ID_Persona
    {
        get { return lI_ID_Persona; }
        set { lI_ID_Persona = value; }
    }
    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    /// <summary>
    /// The string goes into the statement as written, inside single quotes.
    /// </summary>
    public string FechaAsignacion
    {
        get { return lSt_FechaAsignacion; }
        set { lSt_FechaAsignacion = value; }
    }
    /// <summary>
    /// This must be set before any query method runs, because each one copies it into the data
    /// access object.
    /// </summary>
    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }
    public int Tipo
    {
        set { lI_Tipo = value; }
        get { return lI_Tipo; }
    }

    public int Es_Tranferencia
    {
        set { lI_Es_Tranferencia = value; }
        get { return lI_Es_Tranferencia; }
    }   
}
