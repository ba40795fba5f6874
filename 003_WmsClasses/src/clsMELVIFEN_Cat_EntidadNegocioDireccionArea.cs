/*
 * Saves and reads a link between an EntidadNegocio address and an area through two stored
 * procedures. Each method sets the base class's Sentencia, names six parameters with ParamAdd,
 * then runs the text with ExecConResultadoStd or GeneraSet.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_EntidadNegocioDireccionArea
/// </summary>
public class clsMELVIFEN_Cat_EntidadNegocioDireccionArea : clsFHL_ClaseBase
{
    public clsMELVIFEN_Cat_EntidadNegocioDireccionArea()
    {
    }

    #region Propiedades

    public int ID_EntidadNegocioDireccionArea { set; get; }
    public int ID_Entidadnegocio { set; get; }
    public int ID_EntidadNegocioDireccion { set; get; }
    public int ID_Area { set; get; }
    public int ID_PersonaUsuario { set; get; }
    public System.DateTime Eda_FechaRegistro { set; get; }

    #endregion

    #region Metodos

    /// <summary>
    /// Uses the same six parameter names, in the same order, as Consulta. A parameter added to one
    /// list must be added to the other by hand.
    /// </summary>
    public bool Guarda()
    {
        Sentencia = "EXEC sp_MELVIFEN_EntidadNegocioDireccionArea ";
        ParamAdd("@ID_EntidadNegocioDireccionArea");
        ParamAdd("@ID_Entidadnegocio");
        ParamAdd("@ID_EntidadNegocioDireccion");
        ParamAdd("@ID_Area");
        ParamAdd("@ID_Estatus");
        ParamAdd("@ID_PersonaUsuario");

        return ExecConResultadoStd();
    }

    public DataSet Consulta()
    {
        Sentencia = "EXEC sp_MELVIFEN_EntidadNegocioDireccionArea_Consulta ";
        ParamAdd("@ID_EntidadNegocioDireccionArea");
        ParamAdd("@ID_Entidadnegocio");
        ParamAdd("@ID_EntidadNegocioDireccion");
        ParamAdd("@ID_Area");
        ParamAdd("@ID_Estatus");
        ParamAdd("@ID_PersonaUsuario");

        return GeneraSet();
    }

    #endregion Metodos
}
