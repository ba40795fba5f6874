/*
 * Loads the document-behaviour catalog by running sp_MELVIFEN_DocumentoComportamiento with two
 * fixed zero arguments through its own DataAccess. BasedeDatos must be set before CargaCombo,
 * because each call copies it into loData.
 */
using System.Data;

public class clsMELVIFEN_Cat_DocumentoComportamiento
{
    #region Private Variables

    private int lIn_ID_DocumentoComportamiento;

    private int lIn_ID_PersonaUsuario;

    private string lSt_DataBase;

    private string lSt_DocC_Descripcion;

    /// <summary>
    /// Starts as an empty string rather than null; no query in this class reads it.
    /// </summary>
    private string lSt_ID_Inicidencia="";

    #endregion

    DataAccess loData = new DataAccess();

    /// <summary>
    /// Filled by reference on each CargaCombo call and then returned, so every call hands back this
    /// same field.
    /// </summary>
    private DataSet lds_DocumentoComportamiento;

    public clsMELVIFEN_Cat_DocumentoComportamiento()
    { }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "Exec sp_MELVIFEN_DocumentoComportamiento 0,0";

        loData.GetData(ref this.lds_DocumentoComportamiento);

        return this.lds_DocumentoComportamiento;

    }

    #region Public Properties

    public int ID_DocumentoComportamiento
    {
        get { return lIn_ID_DocumentoComportamiento; }
        set { lIn_ID_DocumentoComportamiento = value; }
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
        get { return lSt_DocC_Descripcion; }
        set { lSt_DocC_Descripcion = value; }
    }

    public string ID_Inicidencia
    {
        get { return lSt_ID_Inicidencia; }
        set { lSt_ID_Inicidencia = value; }
    }


    #endregion
}
