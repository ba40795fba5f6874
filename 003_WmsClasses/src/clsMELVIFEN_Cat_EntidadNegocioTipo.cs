/*
 * Queries EntidadNegocio types through one stored procedure. CargaEntidadNegocioTipo writes the
 * ID, name, TipoBusqueda and user ID as positional arguments. It runs them with the DataAccess
 * field against BasedeDatos and returns the DataSet field it handed to GetData.
 */
using System; 
using System.Data; 
using System.Web; 

/// <summary>
/// Summary description for clsMELVIFEN_Cat_EntidadNegocioTipo
/// </summary>
public class clsMELVIFEN_Cat_EntidadNegocioTipo
{
    #region variables
    private int lI_ID_EntidadNegocioTipo;
    private int lI_ID_PersonaUsuario;
    private string lSt_Ent_Nombre;
    private System.DateTime lDt_Ent_FechaRegistro;
    private int lI_TipoBusqueda;
    private string lSt_BasedeDatos;
    DataAccess loData = new DataAccess();
    /// <summary>
    /// Every call returns this same field, so repeated calls give back the same object.
    /// </summary>
    DataSet dsEntidadNegT = new DataSet();
    #endregion

    #region constructores
    public clsMELVIFEN_Cat_EntidadNegocioTipo()
    {
    }
    #endregion

    #region metodos
    private static string EscapaSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public DataSet CargaEntidadNegocioTipo()
    {

        loData.DataBase = BasedeDatos;
        // Ent_Nombre must be non-null because it is dereferenced before EscapaSql. Integers go
        // unquoted, so ID 0, name "Ruta", TipoBusqueda 2 and user 9 give
        // sp_MELVIFEN_ConsultaCatEntidadNegocioTipo 0,'Ruta',2,9.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioTipo " + ID_EntidadNegocioTipo.ToString().Trim() + ",'" + EscapaSql(Ent_Nombre.ToString().Trim()) + "'," + TipoBusqueda.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim();
        loData.GetData(ref dsEntidadNegT);
        return dsEntidadNegT;

    }
    #endregion

    #region get y set

    public int ID_EntidadNegocioTipo
    {
        get { return lI_ID_EntidadNegocioTipo; }
        set { lI_ID_EntidadNegocioTipo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public string Ent_Nombre
    {
        get { return lSt_Ent_Nombre; }
        set { lSt_Ent_Nombre = value; }
    }
    public System.DateTime Ent_FechaRegistro
    {
        get { return lDt_Ent_FechaRegistro; }
        set { lDt_Ent_FechaRegistro = value; }
    }
    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }
    #endregion
}
