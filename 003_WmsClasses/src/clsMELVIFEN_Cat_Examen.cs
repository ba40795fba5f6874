/*
 * Loads, saves and lists exams through one procedure, sp_MELVIFEN_Examen, choosing the action with
 * a literal @tipo. Load uses 0, save uses 1, and the combo uses 2 with no other arguments. The
 * load and save calls send every ID, key and description property as named parameters. Text values
 * are trimmed and their quotes doubled. All three methods fill and return the same dsExamen
 * instance.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Examen
/// </summary>
public class clsMELVIFEN_Cat_Examen
{
    private string lSt_DataBase;
    private DataAccess loData = new DataAccess();
    private int lI_ID_Estatus = 0;
    private int lI_ID_PersonaUsuario = 0;
    private int lI_ID_Examen = 0;
    private string lSt_Exa_Descripcion = "";
    private string lSt_Exa_Clave = "";
    /// <summary>
    /// All three methods fill this DataSet and return the same instance.
    /// </summary>
    private DataSet dsExamen = new DataSet();

	public clsMELVIFEN_Cat_Examen()
	{	    
    }

    public DataSet CargaExamen()
    {
        loData.DataBase = BasedeDatos;
        // Unset properties keep their defaults, so the procedure receives 0 for the IDs and '' for
        // the key and description.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_Examen " +
                        "@tipo = 0 " +                   
                        ",@ID_Examen = " + ID_Examen.ToString().Trim() +
                        ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + 
                        ",@ID_Estatus = " + ID_Estatus.ToString().Trim() + 
                        ",@Exa_Clave = '" + Exa_Clave.ToString().Trim().Replace("'", "''") +
                        "',@Exa_Descripcion = '" + Exa_Descripcion.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsExamen);
        return dsExamen;
    }

    public DataSet GuardaExamen()
    {
        loData.DataBase = BasedeDatos;
        // This is the same parameter list as CargaExamen, with @tipo = 1 selecting the save
        // action.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_Examen " +
                        "@tipo = 1 " +                    
                        ",@ID_Examen = " + ID_Examen.ToString().Trim() +
                        ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
                        ",@ID_Estatus = " + ID_Estatus.ToString().Trim() +
                        ",@Exa_Clave = '" + Exa_Clave.ToString().Trim().Replace("'", "''") +
                        "',@Exa_Descripcion = '" + Exa_Descripcion.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsExamen);
        return dsExamen;
    }

    public DataSet CargaComboExamen()
    {
        loData.DataBase = BasedeDatos;
        // Only @tipo is sent; the instance's ID and text values have no effect here.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_Examen " +
                        "@tipo = 2 ";
        loData.GetData(ref dsExamen);
        return dsExamen;
    }

    public int ID_Examen
    {
        get { return lI_ID_Examen; }
        set { lI_ID_Examen = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }
    public string Exa_Clave
    {
        get { return lSt_Exa_Clave; }
        set { lSt_Exa_Clave = value; }
    }

    public string Exa_Descripcion
    {
        get { return lSt_Exa_Descripcion; }
        set { lSt_Exa_Descripcion = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
