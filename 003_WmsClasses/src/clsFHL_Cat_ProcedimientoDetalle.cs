/*
 * Reads and saves the detail rows of a procedure by building stored-procedure calls as text and
 * running them through DataAccess against the database named in BasedeDatos. Callers set the
 * properties first. CargaProcedimientoDet needs only ID_Procedimiento, while
 * GuardaProcedimientoDet sends every field. Both methods pass the one DataSet the instance holds
 * to GetData and then return it.
 */
using System;
using System.Data;

public class clsFHL_Cat_ProcedimientoDetalle 
{
    private int lI_ID_ProcedimientoDetalle;
    private int lI_ID_Procedimiento;
    private int lI_ID_Proceso;
    private int lI_Det_Secuencia;
    private string lSt_Det_SecuenciaCodigo;
    private string lSt_Det_ProcesoInicia;
    private string lSt_Det_ProcesoTermina;
    /// <summary>
    /// All four string fields start as null. GuardaProcedimientoDet calls ToString on each of them,
    /// so all four must be assigned before a save or the call throws NullReferenceException.
    /// </summary>
    private string  lSt_Det_ProcesoAntecesor;

    #region "Base de datos"
    private string lSt_DataBase;
    #endregion

    DataAccess loData = new DataAccess();
    /// <summary>
    /// Both methods pass this same object by ref and return it, so their results are the same
    /// object unless GetData assigns a new one through the ref parameter.
    /// </summary>
    DataSet ldsProcedimientoDet = new DataSet();                

    public clsFHL_Cat_ProcedimientoDetalle()
    {

    }

    public DataSet CargaProcedimientoDet()
    {
        loData.DataBase = BasedeDatos;
        // The id is the procedure's only positional argument; for example, ID_Procedimiento 15
        // gives "sp_FHL_ProcedimientoDetCab 15".
        loData.Sentencia = "sp_FHL_ProcedimientoDetCab " + ID_Procedimiento.ToString().Trim();
        loData.GetData(ref ldsProcedimientoDet);
        return ldsProcedimientoDet;
    }

    public DataSet GuardaProcedimientoDet()
    {
        loData.DataBase = BasedeDatos;
        // The arguments are positional, so their order here must match the procedure's parameter
        // list. The procedure is named through the fh_ads database in the statement itself.
        loData.Sentencia = "fh_ads..sp_FHL_ProcedimientoDetCabEdit " + ID_ProcedimientoDetalle.ToString().Trim() + "," + ID_Procedimiento.ToString().Trim() + "," + ID_Proceso.ToString().Trim() + ",";
        // Each text value is trimmed and its single quotes are doubled before it is wrapped in
        // quotes, so a code " A'1 " is sent as 'A''1'.
        loData.Sentencia += Det_Secuencia.ToString().Trim() + ",'" + Det_SecuenciaCodigo.ToString().Trim().Replace("'", "''") + "','" + Det_ProcesoInicia.ToString().Trim().Replace("'", "''") + "','" + Det_ProcesoTermina.ToString().Trim().Replace("'", "''") + "','";
        loData.Sentencia += Det_ProcesoAntecesor.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsProcedimientoDet);
        return ldsProcedimientoDet;
    }

    public int ID_ProcedimientoDetalle
    {
        get
        {
            return lI_ID_ProcedimientoDetalle;
        }
        set
        {
            lI_ID_ProcedimientoDetalle = value;
        }
    }

    public int ID_Procedimiento
    {
        get
        {
            return lI_ID_Procedimiento;
        }
        set
        {
            lI_ID_Procedimiento = value;
        }
    }

    public int ID_Proceso
    {
        get
        {
            return lI_ID_Proceso;
        }
        set
        {
            lI_ID_Proceso = value;
        }
    }

    public int Det_Secuencia
    {
        get
        {
            return lI_Det_Secuencia;
        }
        set
        {
            lI_Det_Secuencia = value;
        }
    }

    public string Det_SecuenciaCodigo
    {
        get
        {
            return lSt_Det_SecuenciaCodigo;
        }
        set
        {
            lSt_Det_SecuenciaCodigo = value;
        }
    }

    public string Det_ProcesoInicia
    {
        get
        {
            return lSt_Det_ProcesoInicia;
        }
        set
        {
            lSt_Det_ProcesoInicia = value;
        }
    }

    public string Det_ProcesoTermina
    {
        get
        {
            return lSt_Det_ProcesoTermina;
        }
        set
        {
            lSt_Det_ProcesoTermina = value;
        }
    }

    public string Det_ProcesoAntecesor
    {
        get
        {
            return lSt_Det_ProcesoAntecesor;
        }
        set
        {
            lSt_Det_ProcesoAntecesor = value;
        }
    }

    #region "Propiedades 'Base de datos'"
    public string BasedeDatos
    {
        get
        {
            return lSt_DataBase;
        }
        set
        {
            lSt_DataBase = value;
        }
    }
    #endregion

}
