/*
 * Builds T-SQL EXEC statements for a unit-of-measure catalog and runs them. CargaCombo and
 * CargaComboUm_Tiempo query through a private DataAccess object and a DataSet field that both
 * methods reuse. Guarda writes through the Sentencia property and ExecConResultadoStd inherited
 * from clsFHL_ClaseBase. Callers fill the properties first, because every statement is built from
 * their values at the moment of the call. BasedeDatos forwards to the inherited BaseDeDatos, so
 * the query path and the save path use the same database setting.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_UnidadMedida
/// </summary>
public class clsMELVIFEN_Cat_UnidadMedida:clsFHL_ClaseBase
{
    private int lIID_UnidadMedida;
    private int lIID_PersonaUsuario;
    private string lStUnm_Unidad;
    private string lStUnm_Descripcion;
    private string lStUnm_DescripcionPlural;
    private string lStUnm_Redondea;
    private string lSt_DataBase;
    private float lFlUnm_CantidadReal;
    private DateTime lDtUnm_FAlta;
    private DateTime lDtUnm_FechaRegistro;
    int lIn_SoloMostrarPeso = 0;


    DataAccess loData = new DataAccess();
    System.Data.DataSet ldsUnidadMedida = new System.Data.DataSet();

    public clsMELVIFEN_Cat_UnidadMedida()
	{
	}
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatUnidadMedida @ParaCombo=1,@ID_Unidad=-88888,@Descripcion=''," +
            "@ID_PersonaUsuario=" + ID_PersonaUsuario;
        if (SoloPeso == 1)
            loData.Sentencia += ",@SoloPeso=1";
        loData.GetData(ref ldsUnidadMedida);
        return ldsUnidadMedida;
    }

    /// <summary>
    /// Runs the procedure with no arguments. It reuses the same loData and ldsUnidadMedida as
    /// CargaCombo, so both methods pass the same field to GetData and return it.
    /// </summary>
    public DataSet CargaComboUm_Tiempo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatUnidadMedidaTiempo";
        loData.GetData(ref ldsUnidadMedida);
        return ldsUnidadMedida;
    }
    public bool Guarda()
    {
        Sentencia = "EXEC sp_MELVIFEN_UnidadMedida @ID_UnidadMedida = " +
            (ID_UnidadMedida <= 0 ? "NULL" : ID_UnidadMedida.ToString()) +
            (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario) +
            (Unm_Unidad == null || Unm_Unidad.Trim().Length == 0 ? "" : ",@Unm_Unidad = '" + Unm_Unidad.Trim().Replace("'", "''") + "'") +
            (Unm_Descripcion == null || Unm_Descripcion.Trim().Length == 0 ? "" : ",@Unm_Descripcion = '" + Unm_Descripcion.Trim().Replace("'", "''") + "'") +
            (Unm_DescripcionPlural == null || Unm_DescripcionPlural.Trim().Length == 0 ? "" : ",@Unm_DescripcionPlural = '" + Unm_DescripcionPlural.Trim().Replace("'", "''") + "'") +
            (Unm_CantidadReal <= 0 ? "" : ",@Unm_CantidadReal = " + Unm_CantidadReal) +
            (Unm_Redondea == null || Unm_Redondea.Trim().Length == 0 ? "" : ",@Unm_Redondea = '" + Unm_Redondea.Trim().Replace("'", "''") + "'") +
            (Unm_ClaveUnidadMedidaDeCliente <= 0 ? "" : ",@Unm_ClaveUnidadMedidaDeCliente = " + Unm_ClaveUnidadMedidaDeCliente)
            ;
        return ExecConResultadoStd();
    }
    /// <summary>
    /// cargar datos en objeto
    /// </summary>
    public int ID_UnidadMedida
    {
        get
        {
            return lIID_UnidadMedida;
        }
        set
        {
            lIID_UnidadMedida = value;
        }
    }
    public int ID_PersonaUsuario
    {
        get
        {
            return lIID_PersonaUsuario;
        }
        set
        {
            lIID_PersonaUsuario = value;
        }
    }
    public string Unm_Unidad
    {
        get
        {
            return lStUnm_Unidad;
        }
        set
        {
            lStUnm_Unidad = value;
        }
    }
    public string Unm_Descripcion
    {
        get
        {
            return lStUnm_Descripcion;
        }
        set
        {
            lStUnm_Descripcion = value;
        }
    }
    public string Unm_DescripcionPlural
    {
        get
        {
            return lStUnm_DescripcionPlural;
        }
        set
        {
            lStUnm_DescripcionPlural = value;
        }
    }
    public float Unm_CantidadReal
    {
        get
        {
            return lFlUnm_CantidadReal;
        }
        set
        {
            lFlUnm_CantidadReal = value;
        }
    }
    public string Unm_Redondea
    {
        get
        {
            return lStUnm_Redondea;
        }
        set
        {
            lStUnm_Redondea = value;
        }
    }
    /// <summary>
    /// Unm_FAlta and Unm_FechaRegistro are held on the object only; Guarda sends neither of them.
    /// </summary>
    public DateTime Unm_FAlta
    {
        get
        {
            return lDtUnm_FAlta;
        }
        set
        {
            lDtUnm_FAlta = value;
        }
    }
    public DateTime Unm_FechaRegistro
    {
        get
        {
            return lDtUnm_FechaRegistro;
        }
        set
        {
            lDtUnm_FechaRegistro = value;
        }
    }

    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

    /// <summary>
    /// Starts at 0 and is read by CargaCombo, which adds the weight-only filter only when this is
    /// 1.
    /// </summary>
    public int SoloPeso
    {
        get { return lIn_SoloMostrarPeso; }
        set { lIn_SoloMostrarPeso = value; }
    }
    /// <summary>
    /// Guarda sends this only when it is above zero.
    /// </summary>
    public int Unm_ClaveUnidadMedidaDeCliente { get; set; }
}
