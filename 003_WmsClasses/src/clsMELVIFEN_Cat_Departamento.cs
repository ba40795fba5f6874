/*
 * Loads the department list: CargaCombo points the DataAccess at BasedeDatos, runs
 * sp_MELVIFEN_DEPARTAMENTO with the fixed argument 0, and returns the shared DataSet it filled.
 */
using System.Data;


public class clsMELVIFEN_Cat_Departamento
{
    #region Propiedades
    private string lSt_DataBase;
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    #endregion

    #region Atributos
    DataSet ds = new DataSet();
    DataAccess loData = new DataAccess();
    #endregion

    #region Constructores
    public clsMELVIFEN_Cat_Departamento()
    { }
    #endregion

    #region Métodos Públicos
    public DataSet CargaCombo()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_DEPARTAMENTO 0";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion
}
