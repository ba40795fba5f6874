/*
 * Holds menu fields and fetches a report menu by running sp_MELVIFEN_MuestraMenuReportes against
 * the database named in BasedeDatos. Men_Descripcion is its only argument. The other id and text
 * properties are only stored here, and MuestraMenuReportes reads none of them. The DataAccess and
 * DataSet fields are created once per instance and reused by every call.
 */
using System;
using System.Data;
using System.Data.SqlClient;


/// <summary>
/// Summary description for clsMELVIFEN_Cat_Menu
/// </summary>
public class clsMELVIFEN_Cat_Menu
{
	public clsMELVIFEN_Cat_Menu()
	{
	}
    public string BasedeDatos
    {
        get;
        set;
    }
    #region "Enumerado"
    /// <summary>
    /// Every backing field starts at 0 or the empty string, so an unset property reads as zero or
    /// "" rather than null.
    /// </summary>
    private int m_ID_Menu = 0;
    private int m_ID_Aplicacion = 0;
    private int m_ID_Modulo = 0;
    private int m_ID_Padre = 0;
    private int m_ID_MenuTipo = 0;
    private string m_Men_Descripcion = "";
    private string m_Men_URL = "";
    private string m_Men_Imagen = "";
    private string m_Men_Target = "";
    private string m_Men_en_US = "";

    public int ID_Menu
    {
        get
        {
            return m_ID_Menu;
        }
        set
        {
            m_ID_Menu = value;
        }
    }

    public int ID_Aplicacion
    {
        get
        {
            return m_ID_Aplicacion;
        }
        set
        {
            m_ID_Aplicacion = value;
        }
    }

    public int ID_Modulo
    {
        get
        {
            return m_ID_Modulo;
        }
        set
        {
            m_ID_Modulo = value;
        }
    }

    public int ID_Padre
    {
        get
        {
            return m_ID_Padre;
        }
        set
        {
            m_ID_Padre = value;
        }
    }

    public int ID_MenuTipo
    {
        get
        {
            return m_ID_MenuTipo;
        }
        set
        {
            m_ID_MenuTipo = value;
        }
    }

    public string Men_Descripcion
    {
        get
        {
            return m_Men_Descripcion;
        }
        set
        {
            m_Men_Descripcion = value;
        }
    }

    public string Men_URL
    {
        get
        {
            return m_Men_URL;
        }
        set
        {
            m_Men_URL = value;
        }
    }

    public string Men_Imagen
    {
        get
        {
            return m_Men_Imagen;
        }
        set
        {
            m_Men_Imagen = value;
        }
    }

    public string Men_Target
    {
        get
        {
            return m_Men_Target;
        }
        set
        {
            m_Men_Target = value;
        }
    }

    public string Men_en_US
    {
        get
        {
            return m_Men_en_US;
        }
        set
        {
            m_Men_en_US = value;
        }
    }
    #endregion
    #region "Variables"
    /// <summary>
    /// These are kept across calls, so MuestraMenuReportes returns the same DataSet object each
    /// time.
    /// </summary>
    DataSet dsMenu = new DataSet();
    DataAccess oData = new DataAccess();
    #endregion
    #region "Metodos y Funciones"
    #region "Funciones Publicas"
    /// <summary>
    /// A null Men_Descripcion is sent as an empty literal, and single quotes are doubled, so "a'b"
    /// becomes 'a''b'. The text is not trimmed. BasedeDatos has no default, so it is handed to
    /// DataAccess as null unless it was set.
    /// </summary>
    public DataSet MuestraMenuReportes()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_MELVIFEN_MuestraMenuReportes '" + (Men_Descripcion ?? "").Replace("'", "''") + "'";
        oData.GetData(ref dsMenu);
        return dsMenu;
    }
    #endregion
    #endregion
}
