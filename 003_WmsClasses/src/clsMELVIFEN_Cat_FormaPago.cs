/*
 * Fills a payment-method combo by calling sp_MELVIFEN_ConsultaCatFormaPago with no arguments
 * against the database in BasedeDatos.
 */
using System.Data;
/// <summary>
/// Summary description for clsMELVIFEN_Cat_FormaPago
/// </summary>
public class clsMELVIFEN_Cat_FormaPago
{
    private int lI_ID_FormaPago;
    private string lSt_Fop_Descripcion;
    private string lSt_DataBase;
    DataAccess loData = new DataAccess();
    /// <summary>
    /// CargaCombo fills this DataSet and returns the same instance each time.
    /// </summary>
    DataSet ldsFormaPago = new DataSet();

    public clsMELVIFEN_Cat_FormaPago()
    {
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // The procedure takes no arguments, so only BasedeDatos changes the result; ID_FormaPago
        // and Fop_Descripcion are not read.
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatFormaPago";
        loData.GetData(ref ldsFormaPago);
        return ldsFormaPago;
    }

    public int ID_FormaPago
    {
        get { return lI_ID_FormaPago; }
        set { lI_ID_FormaPago = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public string Fop_Descripcion
    {
        get { return lSt_Fop_Descripcion; }
        set { lSt_Fop_Descripcion = value; }
    }
}
