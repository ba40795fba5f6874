/*
 * Queries transaction monitoring records between two registration dates, filtered by a search
 * text, against the database given to the constructor.
 */
using System;
using System.Data;

public class clsMELVIFEN_TransaccionMonitoreo : clsFHL_ClaseBase
{
    public clsMELVIFEN_TransaccionMonitoreo(string _BaseDeDatos)
        : base()
    {
        BaseDeDatos = _BaseDeDatos;
    }

    public DataSet Consulta()
    {
        // ARITHABORT is switched on in the same batch, before the procedure call.
        Sentencia = "SET ARITHABORT ON;EXEC sp_MELVIFEN_TransaccionMonitoreo_Consulta ";
        ParamAdd("@Xen_FechaRegistro_Inicio");
        ParamAdd("@Xen_FechaRegistro_Termino");
        ParamAdd("@Busqueda");

        return GeneraSet();
    }

    #region Propiedades

    public DateTime Xen_FechaRegistro_Inicio
    {
        get;
        set;
    }

    public DateTime Xen_FechaRegistro_Termino
    {
        get;
        set;
    }

    public string Busqueda
    {
        get;
        set;
    }

    #endregion
}
