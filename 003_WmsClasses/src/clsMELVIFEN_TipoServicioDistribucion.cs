/*
 * Loads the distribution service types for a combo box by running
 * sp_MELVIFEN_TipoServicioDistribucion against the database set in BasedeDatos.
 */
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

/// <summary>
/// Summary description for MELVIFEN_TipoServicioDistribucion
/// </summary>
public class clsMELVIFEN_TipoServicioDistribucion
{

    string lSt_DataBase;
    DataAccess loData = new DataAccess();
    DataSet ldsEstatus = new DataSet();

    /// <summary>
    /// The user id sent with the query when the caller sets none.
    /// </summary>
    int m_Id_PersonaUsuario = 27;	
    public clsMELVIFEN_TipoServicioDistribucion()
	{
	}

    /// <summary>
    /// Carga combo de tipos de servicio de distribución
    /// </summary>
    /// <returns></returns>
    public DataSet CargaCombo()
    {
        loData.DataBase = this.BasedeDatos;
        // Passes 0 as the first positional argument, ahead of the named user id.
        loData.Sentencia = "Exec sp_MELVIFEN_TipoServicioDistribucion 0,@id_personaUsuario=" + ID_PersonaUsuario.ToString();
        // Fills and returns the field ldsEstatus, so every call hands back the same DataSet
        // instance.
        loData.GetData(ref ldsEstatus);
        return ldsEstatus;
    }

    #region Propiedades

	public string BasedeDatos
	{
		get { return lSt_DataBase; }
		set { lSt_DataBase = value; }
	}

	public int ID_PersonaUsuario
	{
        get { return m_Id_PersonaUsuario; }
		set { m_Id_PersonaUsuario = value; }
	}

	#endregion

}
