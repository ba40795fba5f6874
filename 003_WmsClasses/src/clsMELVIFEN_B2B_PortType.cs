/*
 * Saves and queries port type catalog entries, each with a key and description, through
 * sp_B2B_PortType and sp_B2B_PortType_Consulta, using the parameter helpers of clsFHL_ClaseBase.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Summary description for clsMELVIFEN_B2B_PortType
/// </summary>
public class clsMELVIFEN_B2B_PortType : clsFHL_ClaseBase
{
	public clsMELVIFEN_B2B_PortType()
	{
    }

    /// <summary>
    /// Hands the database name and status to clsFHL_ClaseBase; ID_Estatus, sent by both methods,
    /// has no property in this class.
    /// </summary>
    public clsMELVIFEN_B2B_PortType(String _BaseDeDatos, int _ID_Estatus)
        : base(_BaseDeDatos, _ID_Estatus)
    {

    }
    
    #region "Metodo"

    public Boolean Guarda()
    {
        Sentencia = "EXEC sp_B2B_PortType ";

        ParamAdd("@ID_B2B_PortType");

        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@ID_Estatus");

        ParamAdd("@BPT_FechaRegistro");
        ParamAdd("@BPT_Clave");
        ParamAdd("@BPT_Descripcion");

        return (ExecConResultadoStd());
    }

    /// <summary>
    /// Sends the same six parameters as Guarda, so the query procedure receives all six values
    /// whether or not they were set.
    /// </summary>
    public DataSet Consulta()
    {
        Sentencia = "EXEC sp_B2B_PortType_Consulta ";

        ParamAdd("@ID_B2B_PortType");

        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@ID_Estatus");

        ParamAdd("@BPT_FechaRegistro");
        ParamAdd("@BPT_Clave");
        ParamAdd("@BPT_Descripcion");

        return (GeneraSet());
    }

    #endregion

    #region "Propiedades"

    public int ID_B2B_PortType { get; set; }

    public int ID_PersonaUsuario { get; set; }

    public DateTime BPT_FechaRegistro { get; set; }
    public string BPT_Clave { get; set; }
    public string BPT_Descripcion { get; set; }    

    #endregion
}
