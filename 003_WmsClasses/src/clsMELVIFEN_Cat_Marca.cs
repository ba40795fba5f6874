/*
 * Loads a combo list from sp_MELVIFEN_Marca against the database named in BasedeDatos, filtered by
 * the requesting user id. Set BasedeDatos and ID_PersonaUsuario before calling CargaCombo, because
 * it reads no other property.
 */
using System.Data;
using System.Data.SqlClient;



public class clsMELVIFEN_Cat_Marca
{ 

    #region Enumerado
    private int lI_ID_Marca;

    public int ID_Marca
    {
        get { return lI_ID_Marca; }
        set { lI_ID_Marca = value; }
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

    private int lI_ID_Fabricante;
    public int ID_Fabricante
    {
        get
        {
            return lI_ID_Fabricante;
        }
        set
        {
            lI_ID_Fabricante = value;
        }
    }

    private string lSt_Mar_Descripcion;
    public string Mar_Descripcion
    {
        get
        {
            return lSt_Mar_Descripcion;
        }
        set
        {
            lSt_Mar_Descripcion = value;
        }
    }
    private int lI_Tipo;
    public int Tipo
    {
        get
        {
            return lI_Tipo;
        }
        set
        {
            lI_Tipo = value;
        }
    }

    private string lSt_BasedeDatos;
    public string BasedeDatos
    {
        get
        {
            return lSt_BasedeDatos;
        }
        set
        {
            lSt_BasedeDatos = value;
        }
    }

    #endregion
    #region "variables"
    /// <summary>
    /// One DataAccess and one DataSet live for the whole life of the object. Every CargaCombo call
    /// reuses them and returns the same DataSet instance.
    /// </summary>
    private DataAccess loData = new DataAccess();
    private DataSet dsMarca = new DataSet();
    #endregion

    #region "Metodos y Funciones"
    #region "Funciones Publicas"
    public DataSet CargaCombo()
    {

        loData.DataBase = BasedeDatos;
        // The procedure name starts the batch, so SQL Server runs it without EXEC. The user id is
        // an int and is concatenated unquoted.
        loData.Sentencia = "sp_MELVIFEN_Marca @tipo=0,@ID_PesonaUsuario=" + ID_PersonaUsuario.ToString();
        loData.GetData(ref dsMarca);
        return dsMarca;
    }
    #endregion
    #endregion
}
