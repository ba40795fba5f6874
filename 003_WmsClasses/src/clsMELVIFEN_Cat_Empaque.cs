/*
 * Loads the packaging catalog by running sp_MelviFen_ConsultaEmpaque with the fixed argument 1
 * through a private DataAccess set to BasedeDatos. ID_Empaque and Descripcion only hold values,
 * and the query reads neither.
 */
using System.Data;

public class clsMELVIFEN_Cat_Empaque
{
    #region Private Variables

    private int lIn_ID_Empaque;

    private string lSt_DataBase;

    private string lSt_Imp_Descripcion;

    #endregion

	DataAccess loData = new DataAccess();

    /// <summary>
    /// Filled by reference and returned, so repeated CargaCombo calls return this same field.
    /// </summary>
    private DataSet lds_Empaque;

    public clsMELVIFEN_Cat_Empaque()
	{}

	public DataSet CargaCombo()
	{
		loData.DataBase	= BasedeDatos;
		
        loData.Sentencia = "Exec sp_MelviFen_ConsultaEmpaque 1";
		
        loData.GetData(ref this.lds_Empaque);
		
        return this.lds_Empaque;
		
	}

    #region Public Properties

    public int ID_Empaque
    {
        get { return lIn_ID_Empaque; }
        set { lIn_ID_Empaque = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
   
    public string Descripcion
    {
        get { return lSt_Imp_Descripcion; }
        set { lSt_Imp_Descripcion = value; }
    }
    #endregion
}
