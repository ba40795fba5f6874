/*
 * Runs sp_MELVIFEN_ManifiestoTipo_Consulta with an id filter and a name filter. Any filter left
 * unset is sent as SQL NULL. The statement goes into the inherited Sentencia, and GeneraSet
 * returns the DataSet.
 */
using System;
using System.Web;
using System.Data;




/// <summary>
/// Summary description for clsMELVIFEN_Cat_ManifiestoTipo
/// </summary>
public class clsMELVIFEN_Cat_ManifiestoTipo : clsFHL_ClaseBase
{
    
    public clsMELVIFEN_Cat_ManifiestoTipo() { }



    #region PROPIEDADES

    public int ID_ManifiestoTipo
    {
        get;
        set;
    }

    public string Mat_Nombre
    {
        get;
        set;
    }

    #endregion

    #region FUNCIONES

    public DataSet Consulta()
    {
        // Ids of 0 or less and blank names become NULL. For example, ID 5 with name " a'b " gives
        // @ID_ManifiestoTipo = 5,@Mat_Nombre = 'a''b'.
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoTipo_Consulta @ID_ManifiestoTipo = " + (ID_ManifiestoTipo <= 0 ? "NULL" : ID_ManifiestoTipo.ToString()) +
                    ",@Mat_Nombre = " + (Mat_Nombre != null && Mat_Nombre.Trim().Length != 0 ? "'" + Mat_Nombre.Trim().Replace("'", "''") + "'" : "NULL");

        return GeneraSet();

    }


    #endregion
}
