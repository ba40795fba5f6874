/*
 * Loads company lists in two ways. CargaCombo runs sp_MELVIFEN_Empresa mode 0 through a private
 * DataAccess on BasedeDatos, while CargaComboAx runs mode 1 through the base class on a fixed
 * database name.
 */
using System.Data;

public class clsMELVIFEN_Cat_Empresa:clsFHL_ClaseBase
{
    DataAccess loData = new DataAccess();

    private DataSet ldsEmpresa = new DataSet();


    #region Private Variables

    private string lSt_DataBase;


    #endregion

	public clsMELVIFEN_Cat_Empresa()
	{		
	}

    public DataSet CargaCombo()
    {
        loData.DataBase		= BasedeDatos;
        
        loData.Sentencia	= "Execute sp_MELVIFEN_Empresa @tipo = 0";
        
        loData.GetData(ref this.ldsEmpresa);
        
        return this.ldsEmpresa;
    }

    public DataSet CargaComboAx()
    {
        // Overwrites the inherited BaseDeDatos, which the BasedeDatos property never touches, so
        // it stays changed after this call.
        this.BaseDeDatos = "FH_ADS";
        
        this.Sentencia = "EXEC sp_MELVIFEN_Empresa " +
                    " @Tipo = 1 ";

        return GeneraSet();
    }

    #region Public Properties

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    #endregion
}
