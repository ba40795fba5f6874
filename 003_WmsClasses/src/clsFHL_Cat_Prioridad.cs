/*
 * Fetches combo data sets for priorities and statuses through one DataAccess instance, sending
 * ID_PersonaUsuario as the named @id_PersonaUsuario argument.
 */
using System; 
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;


public class clsFHL_Cat_Prioridad
{
	
    int lI_ID_Prioridad;
    int li_Id_PersonaUsuario;
    String lSt_Pri_nombre;
    String lSt_Pri_Nombre_EN_US;
    String lSt_DataBase;
	
    DataAccess loData = new DataAccess();
    /// <summary>
    /// Both combo methods pass this one field to GetData and return it.
    /// </summary>
    DataSet ldsEstatus = new DataSet();
		
    public int ID_Prioridad
    {
        get { return lI_ID_Prioridad; }
        set { lI_ID_Prioridad = value; }
    }

    public String BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public String Pri_nombre
    {
        get { return lSt_Pri_nombre; }
        set { lSt_Pri_nombre = value; }
    }

    public string Pri_Nombre_EN_US
    {
        get { return lSt_Pri_Nombre_EN_US; }
        set { lSt_Pri_Nombre_EN_US = value; }
    }

    public int ID_PersonaUsuario
    {
        set { li_Id_PersonaUsuario = value; }
        get { return li_Id_PersonaUsuario; }
    }
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // The integer is appended without quotes; with ID_PersonaUsuario 4 the text is Exec
        // sp_FHL_ConsultaCatPrioridad @id_PersonaUsuario=4.
        loData.Sentencia = "Exec sp_FHL_ConsultaCatPrioridad @id_PersonaUsuario=" + ID_PersonaUsuario;

        loData.GetData(ref ldsEstatus);

        return ldsEstatus;
    }
		
    /// <summary>
    /// Follows the same pattern as CargaCombo but calls sp_FHL_ConsultaComboEstatus.
    /// </summary>
    public DataSet CargaComboMotivo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_FHL_ConsultaComboEstatus @id_PersonaUsuario=" + ID_PersonaUsuario;

        loData.GetData(ref ldsEstatus);

        return ldsEstatus;
    }
}
