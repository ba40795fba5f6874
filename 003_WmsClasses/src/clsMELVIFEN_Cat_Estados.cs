/*
 * Fills a state combo for one country by calling sp_MELVIFEN_Estados with the country code in
 * ID_Pais.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Estados
/// </summary>
public class clsMELVIFEN_Cat_Estados
{
    private string lSt_DataBase;
	private string lst_ID_Pais = "";
    DataSet ds = new DataSet();
    DataAccess loData = new DataAccess();

    
	public clsMELVIFEN_Cat_Estados()
	{	    
	}

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // The code is trimmed and its single quotes doubled. For example, ID_Pais "MX" gives exec
        // sp_MELVIFEN_Estados 0,'MX', and an unset ID_Pais sends ''.
        loData.Sentencia = "exec sp_MELVIFEN_Estados 0,'" + ID_Pais.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ds);
        return ds;
    }
    public string ID_Pais
    {
        get { return lst_ID_Pais; }
        set { lst_ID_Pais = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
