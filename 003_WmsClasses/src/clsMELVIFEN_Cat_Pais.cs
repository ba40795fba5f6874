/*
 * Calls sp_MELVIFEN_PaisConsulta in two ways. CargaPais passes id, description, search type and
 * user, while CargaCombo passes blank filters, search type 0 and the user. Both point the shared
 * DataAccess at BasedeDatos, then fill and return the one ldsCatPais DataSet. Pai_Clave,
 * Pai_DescripcionLocal, Pai_Continente, Pai_Region and ID_EstadoCapital are stored but read by
 * neither method.
 */
using System;
using System.Data;
using System.Data.SqlClient;





public class clsMELVIFEN_Cat_Pais
{

    #region Enumerado

    private string lSt_ID_Pais;
    public string ID_Pais
    {
        get
        {
            return lSt_ID_Pais;
        }
        set
        {
            lSt_ID_Pais = value;
        }
    }

    private int lI_ID_EstadoCapital;
    public int ID_EstadoCapital
    {
        get
        {
            return lI_ID_EstadoCapital;
        }
        set
        {
            lI_ID_EstadoCapital = value;
        }
    }
    private string lSt_Pai_Clave;
    public string Pai_Clave
    {
        get
        {
            return lSt_Pai_Clave;
        }
        set
        {
            lSt_Pai_Clave = value;
        }
    }

    private string lSt_Pai_Descripcion;
    public string Pai_Descripcion
    {
        get
        {
            return lSt_Pai_Descripcion;
        }
        set
        {
            lSt_Pai_Descripcion = value;
        }
    }
    private string lSt_Pai_DescripcionLocal;
    public string Pai_DescripcionLocal
    {
        get
        {
            return lSt_Pai_DescripcionLocal;
        }
        set
        {
            lSt_Pai_DescripcionLocal = value;
        }
    }
    private string lSt_Pai_Continente;
    public string Pai_Continente
    {
        get
        {
            return lSt_Pai_Continente;
        }
        set
        {
            lSt_Pai_Continente = value;
        }
    }

    private string lSt_Pai_Region;
    public string Pai_Region
    {
        get
        {
            return lSt_Pai_Region;
        }
        set
        {
            lSt_Pai_Region = value;
        }
    }

    /// <summary>
    /// CargaPais sends this as the third procedure argument, while CargaCombo always sends 0 in its
    /// place.
    /// </summary>
    private int lI_TipoBusqueda;
    public int TipoBusqueda
    {
        get
        {
            return lI_TipoBusqueda;
        }
        set
        {
            lI_TipoBusqueda = value;
        }
    }

    private int lI_ID_PersonaUsuario;
    public int ID_PersonaUsuario
    {
        get
        {
            return lI_ID_PersonaUsuario;
        }
        set
        {
            lI_ID_PersonaUsuario = value;
        }
    }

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
    /// <summary>
    /// A single instance is filled and returned by both methods, so callers holding an earlier
    /// result share it with later calls.
    /// </summary>
    private DataSet ldsCatPais = new DataSet();
    #endregion

    #region "Metodos y Funciones"
    #region "Funciones Publicas"
    public DataSet CargaPais()
    {
        loData.DataBase = BasedeDatos;
        // ID_Pais and Pai_Descripcion must both be non-null, because ToString on null throws. Each
        // is trimmed and has its quotes doubled. The statement is built in two parts: for example,
        // ID_Pais "ab", an empty description, TipoBusqueda 1 and user 4 give
        // sp_MELVIFEN_PaisConsulta 'ab','',1,4.
        loData.Sentencia = "sp_MELVIFEN_PaisConsulta '" + ID_Pais.ToString().Trim().Replace("'", "''") + "','" + Pai_Descripcion.ToString().Trim().Replace("'", "''") + "',";
        loData.Sentencia += TipoBusqueda.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim();
        loData.GetData(ref ldsCatPais);
        return ldsCatPais;
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // No EXEC is needed because the procedure name starts the batch. The two empty literals
        // and the 0 send no id, description or search type, only the user id.
        loData.Sentencia = "sp_MELVIFEN_PaisConsulta '','',0," + ID_PersonaUsuario.ToString().Trim();
        loData.GetData(ref ldsCatPais);
        return ldsCatPais;
    }
    #endregion
    #endregion
}
