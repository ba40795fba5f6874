/*
 * Fills and returns a DataSet from sp_MELVIFEN_Puesto with the fixed argument 0, against the
 * database set in BasedeDatos.
 */
using System.Data;

public class clsMELVIFEN_Cat_Puesto
{
    string lSt_DataBase;

    DataSet ds = new DataSet();
    DataAccess loData = new DataAccess();

    public clsMELVIFEN_Cat_Puesto()
    {
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_Puesto 0";
        loData.GetData(ref ds);
        return ds;
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
