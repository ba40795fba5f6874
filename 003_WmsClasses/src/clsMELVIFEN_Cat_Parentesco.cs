/*
 * Loads a fixed combo list by running sp_MELVIFEN_Parentesco, with the single argument 0, against
 * the database named in BasedeDatos.
 */
using System.Data;
using System.Data.SqlClient;


public class clsMELVIFEN_Cat_Parentesco
{

    #region Enumerado

    private string lSt_DataBase;

    #endregion

    #region Propiedades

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

    #endregion
    #region "variables"
    private DataAccess loData = new DataAccess();
    private DataSet ds = new DataSet();
    #endregion

    #region "Metodos y Funciones"
    #region "Funciones Publicas"
    /// <summary>
    /// Takes no input beyond BasedeDatos, and every call passes and returns the same ds field.
    /// </summary>
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_Parentesco 0";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion
    #endregion
}
