/*
 * Saves a manifest expense record by building a positional stored-procedure call from property
 * values and running it through a DataAccess instance. The caller sets the properties, including
 * BasedeDatos, then calls GuardaManifiestoGasto. That method points loData at the database, builds
 * the command text, fills ldsCatCuenta and returns it. loData and ldsCatCuenta are per-instance
 * fields, so repeated calls on one object reuse them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.Mail;


public class clsFHL_Prc_ManifiestoCuenta
{

    private Int32 lI_Id_ManifiestoGasto;
    private String lSt_Id_Incidencia;
    private Int32 lI_Id_PersonaRegistra;    
    private Int32 lI_Id_PersonaAutoriza;    
    private Int32 lI_id_CuentaContable;
    private String lSt_ManGas_Documento;
    private Double lSt_ManGas_Importe;
    private Double lSt_ManGas_ImporteConIva;
    private Int32 lSt_ManGas_Iva;
    private string lSt_ManGas_FechaGasto;
    private string lSt_ManGas_FechaAutorizacion;
    private string lSt_BasedeDatos;

    /// <summary>
    /// Per-instance data access object; GuardaManifiestoGasto sets its DataBase and Sentencia
    /// before each call.
    /// </summary>
    DataAccess loData = new DataAccess();
  #region VALUE MEMBERS
    /// <summary>
    /// Filled by reference in GuardaManifiestoGasto and returned as is, so every call on one
    /// instance hands back this same DataSet object.
    /// </summary>
    DataSet ldsCatCuenta = new DataSet();
    #endregion

    #region CONTRUCTORES Y DESTRUCCTORES
    public clsFHL_Prc_ManifiestoCuenta()
    { }
    #endregion
    public DataSet GuardaManifiestoGasto()
    {
        // BasedeDatos starts as null and must be assigned by the caller beforehand; it is copied
        // on each call, so later changes take effect on the next save.
        loData.DataBase = BasedeDatos;
        // The arguments are positional and must keep the procedure's parameter order.
        // Id_Incidencia, ManGas_Documento and ManGas_FechaGasto must not be null, or building the
        // string throws NullReferenceException. Text values have single quotes doubled. Numbers
        // are written with ToString; amounts use the invariant culture. ManGas_FechaAutorizacion is never sent.
        loData.Sentencia = "sp_FHL_GuardaManifiestoGastos "
            + Id_ManifiestoGasto.ToString() + ",'" 
            + Id_Incidencia.ToString().Trim().Replace("'", "''") + "',"
            + Id_PersonaRegistra.ToString() + ","
            + Id_PersonaAutoriza.ToString() + ","
            + id_CuentaContable.ToString() + ",'"
            + ManGas_Documento.Trim().Replace("'", "''") + "'," 
            + ManGas_Importe.ToString(CultureInfo.InvariantCulture) + "," 
            + ManGas_ImporteConIva.ToString(CultureInfo.InvariantCulture) + "," 
            + ManGas_Iva.ToString() + ",'"
            + ManGas_FechaGasto.ToString().Replace("'", "''") + "'"; 
        // For example, with Id_ManifiestoGasto 0, Id_Incidencia " X1 ", ids 5, 7 and 3, document
        // "F'2", amounts 100.5 and 116.58 and ManGas_Iva 16, the executed text begins
        // sp_FHL_GuardaManifiestoGastos 0,'X1',5,7,3,'F''2',100.5,116.58,16, followed by the
        // quoted date text.
        loData.GetData(ref ldsCatCuenta);
        return ldsCatCuenta;
    }

    #region PROPIEDADES PUBLICAS

    /// <summary>
    /// Sent as raw text inside quotes, so its format must be one the procedure accepts; only single
    /// quotes are doubled.
    /// </summary>
    public String ManGas_FechaGasto
    {
        get { return lSt_ManGas_FechaGasto; }
        set { lSt_ManGas_FechaGasto = value; }
    }

    public String ManGas_FechaAutorizacion
    {
        get { return lSt_ManGas_FechaAutorizacion; }
        set { lSt_ManGas_FechaAutorizacion = value; }
    }

    public String Id_Incidencia
    {
        get { return lSt_Id_Incidencia; }
        set { lSt_Id_Incidencia = value; }
    }

    public Int32 Id_ManifiestoGasto
    { 
        get { return lI_Id_ManifiestoGasto; }
        set { lI_Id_ManifiestoGasto = value; }
    }

    public Int32 Id_PersonaRegistra
    {
        get { return lI_Id_PersonaRegistra; }
        set { lI_Id_PersonaRegistra = value; }
    }

    public Int32 Id_PersonaAutoriza
    {
        get { return lI_Id_PersonaAutoriza; }
        set { lI_Id_PersonaAutoriza = value; }
    }

    public Int32 id_CuentaContable
    {
        get { return lI_id_CuentaContable; }
        set { lI_id_CuentaContable = value; }
    }

    public string ManGas_Documento
    {
        get { return lSt_ManGas_Documento; }
        set { lSt_ManGas_Documento = value; }
    }

    public Double ManGas_Importe
    {
        get { return lSt_ManGas_Importe; }
        set { lSt_ManGas_Importe = value; }
    }

    public Double ManGas_ImporteConIva
    {
        get { return lSt_ManGas_ImporteConIva; }
        set { lSt_ManGas_ImporteConIva = value; }
    }

    public Int32 ManGas_Iva
    {
        get { return lSt_ManGas_Iva; }
        set { lSt_ManGas_Iva = value; }
    }
    public String BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }
    #endregion
}
