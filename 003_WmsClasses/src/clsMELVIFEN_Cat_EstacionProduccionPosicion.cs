/*
 * Loads position rows for a combo by calling sp_MELVIFEN_EstacionProduccionPosicion with @tipo = 0
 * against the database in BasedeDatos. The other properties only hold values for callers; they do
 * not enter the statement.
 */
using System.Data;
/// <summary>
/// Summary description for clsMELVIFEN_Cat_EstacionProduccionPosicion
/// </summary>
public class clsMELVIFEN_Cat_EstacionProduccionPosicion
{
    private int lI_Tipo;
    private int lI_ID_PersonaEntidad;
    private int lI_ID_Persona;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_EstacionProduccion;
    private int lI_ID_Estatus;
    private int lI_ID_EstacionProduccionPosicion;
    private string lSt_DataBase;
    private string lSt_FechaAsignacion; 
    DataAccess loData = new DataAccess();
    /// <summary>
    /// cargaCombo fills this DataSet and returns the same instance on every call.
    /// </summary>
    DataSet ldsEPP = new DataSet();

    private int lI_ID_EstacionProduccionPersona = 0;
	
	public clsMELVIFEN_Cat_EstacionProduccionPosicion()
	{		
	}

    /// <summary>
    /// BasedeDatos is the only property that affects this call; the statement takes no other
    /// values.
    /// </summary>
    public DataSet cargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_EstacionProduccionPosicion @tipo = 0 ";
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
    public string FechaAsignacion
    {
        get { return lSt_FechaAsignacion; }
        set { lSt_FechaAsignacion = value; }
    }
    /// <summary>
    /// cargaCombo needs this set first, because it passes the value to the data access object.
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
}
