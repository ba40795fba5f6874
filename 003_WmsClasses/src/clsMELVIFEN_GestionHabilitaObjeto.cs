using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;


#region GestionHabilitaObjeto
/// <summary>
/// Queries which screen objects a user may enable for a business entity through
/// sp_MELVIFEN_HabilitaObjetos.
/// </summary>
public class clsMELVIFEN_GestionHabilitaObjeto
{
    #region contructor

    public clsMELVIFEN_GestionHabilitaObjeto()
	{
	}

    #endregion
    #region miembros

    int lStid_persona;
    int lStid_entidadnegocio;
    string lSt_DataBase;
    string lSt_Objeto;

    DataAccess loData = new DataAccess();
    /// <summary>
    /// The same DataSet is filled by every call, so results from earlier calls can build up in it.
    /// </summary>
    DataSet ldstasa = new DataSet();

    #endregion
    #region publicos

    /// <summary>
    /// Ayuda a habilitar botones en campos especificos dependiendo del usuario
    /// </summary>
    /// <returns></returns>
    public DataSet HabilitaObjeto()
    {
        loData.DataBase = BasedeDatos;
        // The first argument picks the mode: 0 for enabling objects and 1 for the ticket
        // calculation. Objeto must not be null, or ToString throws.
        loData.Sentencia = "sp_MELVIFEN_HabilitaObjetos 0,'" + Objeto.ToString().Replace("'", "''") + "'," + id_persona.ToString() + "," + id_entidadnegocio.ToString() + " ";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    /// <summary>
    /// Ayuda a habilitar el calculo del ticket en el formulario MELVIFEN240
    /// </summary>
    /// <returns></returns>
    public DataSet HabilitaCalculoPorTicket()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_HabilitaObjetos 1,'" + Objeto.ToString().Replace("'", "''") + "'," + id_persona.ToString() + "," + id_entidadnegocio.ToString() + " ";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    public int id_persona
    {
        get { return lStid_persona; }
        set { lStid_persona = value; }
    }
    public int id_entidadnegocio
    {
        get { return lStid_entidadnegocio; }
        set { lStid_entidadnegocio = value; }
    }

    public string Objeto
	{
        get { return lSt_Objeto ; }
		set { lSt_Objeto = value; }
	}

    public string BasedeDatos
	{
		get { return lSt_DataBase; }
		set { lSt_DataBase = value; }
	}

    #endregion
}
#endregion
