/*
 * Loads the document-type catalog by running sp_MELVIFEN_DocumentoTipo with a fixed 0 argument
 * through a private DataAccess, using the database copied from BasedeDatos on each call.
 */
using System.Data;

public class clsMELVIFEN_Cat_DocumentoTipo
{
    #region Private Variables

    private int lIn_ID_DocumentoTipo;

    private int lIn_ID_PersonaUsuario;

    private string lSt_DataBase;

    private string lSt_DocT_Descripcion;

    #endregion

    DataAccess loData = new DataAccess();

    /// <summary>
    /// Passed by reference to GetData and returned as is by CargaCombo.
    /// </summary>
    private DataSet lds_DocumentoTipo;

    public clsMELVIFEN_Cat_DocumentoTipo()
    { }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "Exec sp_MELVIFEN_DocumentoTipo 0";

        loData.GetData(ref this.lds_DocumentoTipo);

        return this.lds_DocumentoTipo;

    }

    #region Public Properties

    /// <summary>
    /// This property reads and writes the document-type id field lIn_ID_DocumentoTipo, despite its
    /// name.
    /// </summary>
    public int ID_Empaque
    {
        get { return lIn_ID_DocumentoTipo; }
        set { lIn_ID_DocumentoTipo = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lIn_ID_PersonaUsuario; }
        set { lIn_ID_PersonaUsuario = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public string Descripcion
    {
        get { return lSt_DocT_Descripcion; }
        set { lSt_DocT_Descripcion = value; }
    }
    #endregion
}
