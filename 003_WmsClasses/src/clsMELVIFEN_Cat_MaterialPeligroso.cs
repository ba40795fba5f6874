/*
 * Reads and saves rows through the single procedure sp_MELVIFEN_MaterialPeligroso. The combo call
 * passes @tipo=0, and the other calls pass a leading 1 for lookups or 2 for saving. Each method
 * points the shared DataAccess at BasedeDatos and builds the call text from the properties. It
 * then passes the same DataSet field to GetData and returns it.
 */
using System;
using System.Data;
using System.Data.SqlClient;



public class clsMELVIFEN_Cat_MaterialPeligroso
{ 

    #region Enumerado
    private int lIID_MaterialPeligroso;
    public int ID_MaterialPeligroso
    {
        get
        {
            return lIID_MaterialPeligroso;
        }
        set
        {
            lIID_MaterialPeligroso = value;
        }
    }
    private int lIID_PersonaUsuario;
    public int ID_PersonaUsuario
    {
        get
        {
            return lIID_PersonaUsuario;
        }
        set
        {
            lIID_PersonaUsuario = value;
        }
    }
    private string lStMatP_Nombre;
    public string MatP_Nombre
    {
        get
        {
            return lStMatP_Nombre;
        }
        set
        {
            lStMatP_Nombre = value;
        }
    }
    private string lStAdu_Seccion;
    private string lStAdu_Nombre;
    private string lSt_DataBase;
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
    private DataSet ldsMaterialPeligroso = new DataSet();
    #endregion

    #region "Metodos y Funciones"
    #region "Funciones Publicas"
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_MaterialPeligroso @tipo=0,@id_PersonaUsuario=" + ID_PersonaUsuario.ToString();
        loData.GetData(ref ldsMaterialPeligroso);
        return ldsMaterialPeligroso;
    }
    /// <summary>
    /// Sends 1, then 0, then the id, then an empty name, so only the id is filled. CargaGrid does
    /// the reverse, sending the id as 0 and filling the name.
    /// </summary>
    public DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_MaterialPeligroso 1, 0," + ID_MaterialPeligroso.ToString().Trim() + ",''";
        loData.GetData(ref ldsMaterialPeligroso);
        return ldsMaterialPeligroso;
    }
    public DataSet CargaGrid()
    {
        loData.DataBase = BasedeDatos;
        // MatP_Nombre must be set, because ToString on null throws. Trimming and doubling quotes
        // turns " a'b " into 'a''b'.
        loData.Sentencia = "execute sp_MELVIFEN_MaterialPeligroso 1,0,0,'" + MatP_Nombre.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsMaterialPeligroso);
        return ldsMaterialPeligroso;
    }
    public DataSet GuardaMaterialPeligroso()
    {
        loData.DataBase = BasedeDatos;
        // For example, ID_PersonaUsuario 7, ID_MaterialPeligroso 3 and name "x" give execute
        // sp_MELVIFEN_MaterialPeligroso  2,7,3,'x'.
        loData.Sentencia = "execute sp_MELVIFEN_MaterialPeligroso  2," + ID_PersonaUsuario.ToString().Trim() + "," + ID_MaterialPeligroso.ToString().Trim() + ",'" + MatP_Nombre.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsMaterialPeligroso);
        return ldsMaterialPeligroso;
    }
    #endregion
    #endregion
}
