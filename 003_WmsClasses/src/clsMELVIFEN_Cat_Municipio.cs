/*
 * Loads a combo list from sp_MELVIFEN_Municipios, filtered by ID_Pais and ID_Estados. The call
 * runs against the database named in BasedeDatos and fills the one ds field.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Municipio
/// </summary>


public class clsMELVIFEN_Cat_Municipio
{

    #region Enumerado

    private string lSt_DataBase;
    private string lst_ID_Pais = "";
    private Int32 lst_ID_Estados = 0;
    private DataSet ds = new DataSet();
    #endregion

    #region Propiedades

    public string ID_Pais
    {
        get { return lst_ID_Pais; }
        set { lst_ID_Pais = value; }
    }
    public Int32 ID_Estados
    {
        get { return lst_ID_Estados; }
        set { lst_ID_Estados = value; }
    }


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

    #endregion

    #region "Metodos y Funciones"
    #region "Funciones Publicas"
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // Both filters are sent as quoted text, including the int state id. For example, ID_Pais "
        // ab " and ID_Estados 12 give exec sp_MELVIFEN_Municipios 0,'ab','12'. ID_Pais defaults to
        // "", but if it is set to null, ToString throws.
        loData.Sentencia = "exec sp_MELVIFEN_Municipios 0,'" + ID_Pais.ToString().Trim().Replace("'", "''") + "','" + ID_Estados.ToString().Trim() + "'";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion
    #endregion
}
