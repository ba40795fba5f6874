/*
 * Fills a manufacturer combo by calling sp_MELVIFEN_Fabricante with @tipo = 0 and the current
 * user's ID, against the database in BasedeDatos.
 */
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_Fabricante
/// </summary>
public class clsMELVIFEN_Cat_Fabricante
{
    int li_ID_PersonaUsuario;
    int li_ID_Fabricante;
    string lSt_Fab_Descripcion;
	string lSt_tipo = "";
	string lSt_DataBase = "";
	DataAccess loData = new DataAccess();
    DataSet dsFabricante = new DataSet();
	public clsMELVIFEN_Cat_Fabricante()
	{		
	}

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // @tipo is the literal 0, separate from the string Tipo property. An unset
        // ID_PersonaUsuario keeps the int default and is sent as 0.
        loData.Sentencia = "sp_MELVIFEN_Fabricante @tipo=0,@ID_PersonaUsuario=" + ID_PersonaUsuario.ToString();
        loData.GetData(ref dsFabricante);
        return dsFabricante;
    }

    public int ID_Fabricante
    {
        get { return li_ID_Fabricante; }
        set { li_ID_Fabricante = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return li_ID_PersonaUsuario; }
        set { li_ID_PersonaUsuario = value;}
    }
  
    public string Fab_Descripcion
    {
        get { return lSt_Fab_Descripcion; }
        set { lSt_Fab_Descripcion = value; }
    }   

    /// <summary>
    /// This is a string that defaults to empty; CargaCombo does not read it.
    /// </summary>
    public string Tipo
    {
        get { return lSt_tipo; }
        set { lSt_tipo = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    } 
}
