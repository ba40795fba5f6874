using System.Data;

/// <summary>
/// Does not use the shared base class and fills the same DataSet on every call.
/// </summary>
public class clsMELVIFEN_Periodo
{
    //Variables Globales
    private string lSt_DataBase;
    DataAccess loData = new DataAccess();
    DataSet ldsPeriodo = new DataSet();

    public clsMELVIFEN_Periodo() { }

    //metodo para cargar en el combo el periodo del sistema
    public DataSet CargaPeriodo()
    {
        // The database must be set through BasedeDatos before loading.
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Periodo ";
        loData.GetData(ref ldsPeriodo);
        return ldsPeriodo;
    }

    //declaracion de variable para conexion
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
