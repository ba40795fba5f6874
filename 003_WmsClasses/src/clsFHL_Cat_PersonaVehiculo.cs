/*
 * Loads and saves person-to-vehicle rows by building calls to sp_FHL_PersonaVehiculoCab and
 * sp_FHL_PersonaVehiculoCabEdit from the properties. Both calls run through one DataAccess
 * instance against BasedeDatos. Both methods pass the same ldsPersonaVehiculo field to GetData and
 * return it, so the properties and BasedeDatos must be set before either call.
 */
using System; 
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;


public class clsFHL_Cat_PersonaVehiculo
{
    int lI_ID_PersonaVehiculo;
    int lI_ID_PersonaOperador;
    int lI_ID_Vehiculo;
    int lI_ID_PersonaUsuario;
    int lI_TipoBusqueda;
    DateTime lDt_Pve_FechaRegistro;
    String lSt_PersonaOperador;
    String lSt_PersonaUsuario;
    String lSt_Vit_Descripcion;
    String lSt_Vit_VECO;
    int lI_ID_Estatus;
    String lSt_BasedeDatos;

    /// <summary>
    /// Shared by both methods; each one overwrites DataBase and Sentencia before calling GetData.
    /// </summary>
    DataAccess loData = new DataAccess();
    DataSet ldsPersonaVehiculo = new DataSet();

    public int ID_PersonaVehiculo
    {
        get { return lI_ID_PersonaVehiculo; }
        set { lI_ID_PersonaVehiculo = value; }
    }

    public int ID_PersonaOperador
    {
        get { return lI_ID_PersonaOperador; }
        set { lI_ID_PersonaOperador = value; }
    }

    public int ID_Vehiculo
    {
        get { return lI_ID_Vehiculo; }
        set { lI_ID_Vehiculo = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public DateTime Pve_FechaRegistro
    {
        get { return lDt_Pve_FechaRegistro; }
        set { lDt_Pve_FechaRegistro = value; }
    }

    public String PersonaOperador
    {
        get { return lSt_PersonaOperador; }
        set { lSt_PersonaOperador = value; }
    }

    public String PersonaUsuario
    {
        get { return lSt_PersonaUsuario; }
        set { lSt_PersonaUsuario = value; }
    }

    public String Vit_Descripcion
    {
        get { return lSt_Vit_Descripcion; }
        set { lSt_Vit_Descripcion = value; }
    }

    public String Vit_VECO
    {
        get { return lSt_Vit_VECO; }
        set { lSt_Vit_VECO = value; }
    }
	    
    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }

    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }

    public String BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }

    public DataSet CargaPersonaVehiculo()
    {
        loData.DataBase = BasedeDatos;
        // Sends the ID, three quoted texts and the user. Vit_Descripcion, Vit_VECO and
        // PersonaOperador must all be non-null or ToString throws. Quotes are doubled, so a'b goes
        // as 'a''b'.
        loData.Sentencia = "sp_FHL_PersonaVehiculoCab " + ID_PersonaVehiculo.ToString().Trim() + ",'" + Vit_Descripcion.ToString().Trim().Replace("'", "''") + "','" + Vit_VECO.ToString().Trim().Replace("'", "''") + "','" + PersonaOperador.ToString().Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString().Trim();

        loData.GetData(ref ldsPersonaVehiculo);
        return ldsPersonaVehiculo;
    }

    public DataSet GuardaPersonaVehiculo()
    {
        loData.DataBase = BasedeDatos;
        // All five arguments are integers, so nothing is quoted; IDs 5, 12 and 3, user 1 and
        // status 1 give sp_FHL_PersonaVehiculoCabEdit 5,12,3,1,1.
        loData.Sentencia = "sp_FHL_PersonaVehiculoCabEdit " + ID_PersonaVehiculo.ToString().Trim() + "," + ID_PersonaOperador.ToString().Trim() + "," + ID_Vehiculo.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim() + "," + ID_Estatus.ToString().Trim();

        loData.GetData(ref ldsPersonaVehiculo);
        return ldsPersonaVehiculo;
    }
}
