/*
 * Loads a combo list from sp_MELVIFEN_NivelCombustibleConsulta, which takes no arguments.
 */
using System.Data;
using System.Data.SqlClient;



/// <summary>
/// Summary description for clsMELVIFEN_Cat_NivelCombustible
/// </summary>
public class clsMELVIFEN_Cat_NivelCombustible
{

    #region "variables"
    private DataAccess loData = new DataAccess();
    private DataSet DS;
    #endregion
    #region "Metodos y Funciones"
    #region "Funciones Publicas"
    public DataSet CargaCombo()
    {
        // The database name is read from the session key "sBase" on every call. This needs a live
        // HttpContext with a session, and a missing key throws on ToString.
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString();
        loData.Sentencia = "EXEC sp_MELVIFEN_NivelCombustibleConsulta";
        loData.GetData(ref DS);
        return DS;
    }

    #endregion
    #endregion
}
