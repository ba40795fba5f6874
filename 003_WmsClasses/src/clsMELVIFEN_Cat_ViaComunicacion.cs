/*
 * Fetches the list of communication routes for a combo by running sp_MELVIFEN_ViaComunicacion with
 * no arguments through its own DataAccess object. It returns the DataSet field that GetData fills
 * by reference.
 */
using System.Data;
using System.Data.SqlClient; 

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_ViaComunicacion
/// </summary>

public class clsMELVIFEN_Cat_ViaComunicacion
{
    #region variables
    int lI_ID_ViaComunicacion;
    string lSt_Via_Descripcion;
    string lSt_DataBase;

    #endregion

    DataAccess loData = new DataAccess();
    System.Data.DataSet ldsCatViaComunicaion = new System.Data.DataSet();
    public clsMELVIFEN_Cat_ViaComunicacion()
	{		
	}
    public System.Data.DataSet CargaComboViaComunicacion()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ViaComunicacion ";
        loData.GetData(ref ldsCatViaComunicaion);
        return ldsCatViaComunicaion;
    }
    /// <summary>
    /// Define las propiedades de la conexión
    /// </summary>
    public int ID_ViaComunicacion
    {
        get
        {
            return lI_ID_ViaComunicacion;
        }
        set
        {
            lI_ID_ViaComunicacion = value;
        }
    }
     public string Via_Descripcion
    {
        get
        {
            return lSt_Via_Descripcion;
        }
        set
        {
            lSt_Via_Descripcion = value;
        }
    }
    /// <summary>
    /// The database name is kept in this class's own field and copied to loData on each call.
    /// </summary>
    public string BasedeDatos
    {
        get
        {
            return lSt_DataBase;
        }
        set
        {
            lSt_DataBase = value;
        }
    }
}
