/*
 * Fills a marital-status combo by calling sp_MELVIFEN_EstadoCivil with the literal argument 0
 * against the database in BasedeDatos.
 */
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_EstadoCivil
/// </summary>
public class clsMELVIFEN_Cat_EstadoCivil
{
    private string lStEscv_Descripcion = "";
    private string lSt_DataBase = "";
    private int lIID_EstadoCivil = 0;
    private int lIID_PersonaUsuario = 0;
    DataAccess loData = new DataAccess();
    /// <summary>
    /// CargaCombo fills this DataSet and returns the same instance on every call.
    /// </summary>
    DataSet ds = new DataSet();

    public clsMELVIFEN_Cat_EstadoCivil()
	{
	}

    /// <summary>
    /// The ID, description and user properties are not part of this statement; only BasedeDatos
    /// changes what runs.
    /// </summary>
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_EstadoCivil 0";
        loData.GetData(ref ds);
        return ds;
    }
    
    public int ID_EstadoCivil
    {
        get { return lIID_EstadoCivil; }
        set { lIID_EstadoCivil = value; }
    } 

    public string Escv_Descripcion
    {
        get { return lStEscv_Descripcion; }
        set { lStEscv_Descripcion = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lIID_PersonaUsuario; }
        set { lIID_PersonaUsuario = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
