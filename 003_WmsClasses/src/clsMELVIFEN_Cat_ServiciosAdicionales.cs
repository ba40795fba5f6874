/*
 * Reads additional-service records for a combo box and for one selected service. Callers set
 * BasedeDatos, plus ID_ServicioAdicional for the single-record read. Both methods fill and return
 * the same DataSet field through the shared DataAccess.
 */
using System;
using System.Data;


public class clsMELVIFEN_Cat_ServiciosAdicionales
{
	
    private int lIn_ID_ServicioAdicional;
    public int ID_ServicioAdicional
    {
        set { lIn_ID_ServicioAdicional = value; }
        get { return lIn_ID_ServicioAdicional; }
    }

    private int lIn_ID_PersonaUsuario;
    public int ID_PersonaUsuario
    {
        set { lIn_ID_PersonaUsuario = value; }
        get { return lIn_ID_PersonaUsuario; }
    }

    private string lSt_Sea_Descripcion;
    public string Sea_Descripcion
    {
        set { lSt_Sea_Descripcion = value; }
        get { return lSt_Sea_Descripcion; }
    }

    private bool lBol_Sea_IncluyeMonto;
    public bool Sea_IncluyeMonto
    {
        set { lBol_Sea_IncluyeMonto = value; }
        get { return lBol_Sea_IncluyeMonto; }
    }

    private bool lBol_Sea_IncluyePersona;
    public bool Sea_IncluyePersona
    {
        set { lBol_Sea_IncluyePersona = value; }
        get { return lBol_Sea_IncluyePersona; }
    }

    private DateTime lDt_Sea_FechaRegistro;
    public DateTime Sea_FechaRegistro
    {
        set { lDt_Sea_FechaRegistro = value; }
        get { return lDt_Sea_FechaRegistro; }
    }

    private string lSt_DataBase;

    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }

    private DataAccess oData = new DataAccess();
    /// <summary>
    /// The same DataSet is filled by both methods and returned to the caller.
    /// </summary>
    private DataSet lds_ServicioAdicional = new DataSet();

    #region Constructor

    public clsMELVIFEN_Cat_ServiciosAdicionales()
    { }


    public DataSet CargaCombo()
    {
        oData.DataBase = BasedeDatos;
        // The procedure argument is the constant 1, so no property affects the list.
        oData.Sentencia = "Exec sp_MELVIFEN_ConsultaServiciosAdicionales 1";
        oData.GetData(ref lds_ServicioAdicional);

        return lds_ServicioAdicional;
    }

    public DataSet HabilitaCapturaServAd()
    {
        oData.DataBase = BasedeDatos;
        // This is a direct SELECT rather than a procedure call. The integer id is concatenated
        // unquoted. The NOLOCK hint lets SQL Server read the row without waiting on writers'
        // locks.
        oData.Sentencia = "select * from MELVIFEN_ServicioAdicional with (nolock) where id_servicioadicional=" + ID_ServicioAdicional;
        oData.GetData(ref lds_ServicioAdicional);

        return lds_ServicioAdicional;

    }
    #endregion
}
