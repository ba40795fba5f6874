/*
 * Returns a DataSet from sp_MELVIFEN_RelacionLaboral with the fixed argument 0, run against
 * BasedeDatos.
 */
using System.Data;

public class clsMELVIFEN_Cat_RelacionLaboral
{
    #region "Variables Locales"

    /// <summary>
    /// Strings start empty and ints at 0, so the properties return those defaults until set.
    /// </summary>
    private string lStRlab_Descripcion = ""; 
    private string lSt_DataBase = "";
    private int lIID_RelacionLaboral = 0;
    private int lIID_PersonaUsuario = 0;

    DataAccess loData = new DataAccess();
    DataSet ds = new DataSet();
    #endregion

    public clsMELVIFEN_Cat_RelacionLaboral()
	{
    }
    #region "Métodos"
     /// <summary>
     /// Sends no property values, so only BasedeDatos changes what this returns; its default empty
     /// string is passed to DataAccess as is.
     /// </summary>
     public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_RelacionLaboral 0";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion

    #region "Propiedades"
    public int ID_RelacionLaboral
    {
        get { return lIID_RelacionLaboral; }
        set { lIID_RelacionLaboral = value; }
    }
    public string Rlab_Descripcion
    {
        get { return lStRlab_Descripcion; }
        set { lStRlab_Descripcion = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lIID_PersonaUsuario; }
        set { lIID_PersonaUsuario = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    #endregion
}
