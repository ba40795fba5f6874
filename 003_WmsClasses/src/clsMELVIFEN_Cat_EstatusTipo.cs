/*
 * Fills a status-type combo by calling sp_MELVIFEN_ConsultaCatEstatusTipo with the type ID and
 * name filter, against the database in BasedeDatos.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_EstatusTipo
/// </summary>
public class clsMELVIFEN_Cat_EstatusTipo
{
    private int lI_ID_EstatusTipo;
    private string lSt_Eti_Nombre;
    private string lSt_DataBase;
    DataAccess loData = new DataAccess();
    DataSet ldsEstatusTipo = new DataSet();

	public clsMELVIFEN_Cat_EstatusTipo()
	{	
	}

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // Eti_Nombre has no default and must be set, or ToString() throws. For example, ID 0 and
        // "" give sp_MELVIFEN_ConsultaCatEstatusTipo 0,''.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEstatusTipo " + ID_EstatusTipo.ToString().Trim() + ",'" + Eti_Nombre.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsEstatusTipo);
        return ldsEstatusTipo ;
    }

    public int ID_EstatusTipo
    {
        get { return lI_ID_EstatusTipo; }
        set { lI_ID_EstatusTipo = value; }
    }

    public string Eti_Nombre
    {
        get { return lSt_Eti_Nombre; }
        set { lSt_Eti_Nombre = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
