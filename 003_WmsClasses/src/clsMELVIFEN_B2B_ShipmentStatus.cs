/*
 * Saves and queries shipment status catalog entries, each with a key and description, through
 * stored procedures run by the helpers of clsFHL_ClaseBase. Besides the plain query,
 * sp_B2B_ShipmentStatus_Consulta_OnTransit_Ordenado offers a third one narrowed by incident.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Summary description for clsMELVIFEN_B2B_ShipmentStatus
/// </summary>
public class clsMELVIFEN_B2B_ShipmentStatus : clsFHL_ClaseBase
{
	public clsMELVIFEN_B2B_ShipmentStatus()
	{
    }

    /// <summary>
    /// Forwards the database name and status to clsFHL_ClaseBase; ID_Estatus, sent by all three
    /// methods, is not declared in this class.
    /// </summary>
    public clsMELVIFEN_B2B_ShipmentStatus(String _BaseDeDatos, int _ID_Estatus)
        : base(_BaseDeDatos, _ID_Estatus)
    {

    }
    
    #region "Metodo"

    public Boolean Guarda()
    {
        Sentencia = "EXEC sp_B2B_ShipmentStatus ";

        ParamAdd("@ID_B2B_ShipmentStatus");

        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@ID_Estatus");

        ParamAdd("@Bsp_FechaRegistro");
        ParamAdd("@Bsp_Clave");
        ParamAdd("@Bsp_Descripcion");

        return (ExecConResultadoStd());
    }

    /// <summary>
    /// Sends the same six parameters as Guarda to the query procedure.
    /// </summary>
    public DataSet Consulta()
    {
        Sentencia = "EXEC sp_B2B_ShipmentStatus_Consulta ";

        ParamAdd("@ID_B2B_ShipmentStatus");

        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@ID_Estatus");

        ParamAdd("@Bsp_FechaRegistro");
        ParamAdd("@Bsp_Clave");
        ParamAdd("@Bsp_Descripcion");

        return (GeneraSet());
    }

    /// <summary>
    /// Unlike Consulta, it sends only the status ID, ID_Estatus and ID_Incidencia, so the incident
    /// is its only input beyond the two status values.
    /// </summary>
    public DataSet Consulta_OnTransit_Ordenado()
    {
        Sentencia = "EXEC sp_B2B_ShipmentStatus_Consulta_OnTransit_Ordenado ";

        ParamAdd("@ID_B2B_ShipmentStatus");
        ParamAdd("@ID_Estatus");
        ParamAdd("@ID_Incidencia");

        return (GeneraSet());
    }

    #endregion

    #region "Propiedades"

    public int ID_Incidencia { get; set; }
    public int ID_B2B_ShipmentStatus { get; set; }
    public int ID_B2B_ShipmentStatus_Combo_Posiciona { get; set; }

    public int ID_PersonaUsuario { get; set; }

    public DateTime Bsp_FechaRegistro { get; set; }
    public string Bsp_Clave { get; set; }
    public string Bsp_Descripcion { get; set; }

    #endregion
}
