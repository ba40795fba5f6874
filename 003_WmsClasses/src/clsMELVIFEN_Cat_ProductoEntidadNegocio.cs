/*
 * Builds EXECUTE statements for sp_MELVIFEN_ProductoEntidadNegocio by writing the current property
 * values into the SQL text. It runs them through DataAccess against the database named in
 * BasedeDatos. Callers set BasedeDatos and the needed properties first, then call one load or save
 * method. The @tipo value picks the operation: 0 for the search and single-record loads, 2 for the
 * per-product load and 1 for the save. Properties are plain fields with no checks, so an unset int
 * goes out as 0, and the two float quantities are written with the invariant culture.
 */
using System;
using System.Data;
using System.Globalization;

/// <summary>
/// Wraps sp_MELVIFEN_ProductoEntidadNegocio; each instance keeps one DataAccess and one DataSet
/// that every call refills and returns.
/// </summary>
public class clsMELVIFEN_Cat_ProductoEntidadNegocio
{
    /// <summary>
    /// DataBase is reassigned from BasedeDatos at the start of every method, so a change to
    /// BasedeDatos between calls takes effect on the next call.
    /// </summary>
    DataAccess loData = new DataAccess();
    DataSet ldsPrdEntNeg = new DataSet();

    private int lIID_Estatus;
    private int lI_ID_ProductoEntidadNegocio;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_Producto;
    private int lI_ID_EntidadNegocio;
    private int lI_ID_UnidadMedida;
    private int lI_ID_ProductoPresentacion;
    private int lI_PrEnt_CantidadPorPresentacion;

    /// <summary>
    /// These two quantities are float, unlike the other quantity fields, and they are the only
    /// values the statements format with CultureInfo.InvariantCulture.
    /// </summary>
    private float lI_PrEnt_CantidadPorPallet;
    private float lI_PrEnt_CantidadPorCaja;
    private int lI_PrEnt_CantidadCajaPorPallet;
    private int lI_PrEnt_CantidadFacturacion;
    private int lI_PrEnt_CARTONID;
    private int lI_PrEnt_PalletID;
    private string lSt_DataBase;

    string lst_Busqueda = "";

    public clsMELVIFEN_Cat_ProductoEntidadNegocio()
    {
    }
    #region ***************Propiedades***************
    public int ID_Estatus
    {
        get { return lIID_Estatus; }
        set { lIID_Estatus = value; }
    }
    public int ID_ProductoEntidadNegocio
    {
        get { return lI_ID_ProductoEntidadNegocio; }
        set { lI_ID_ProductoEntidadNegocio = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_Producto
    {
        get { return lI_ID_Producto; }
        set { lI_ID_Producto = value; }
    }
    public int ID_EntidadNegocio
    {
        get { return lI_ID_EntidadNegocio; }
        set { lI_ID_EntidadNegocio = value; }
    }

    public int ID_UnidadMedida
    {
        get { return lI_ID_UnidadMedida; }
        set { lI_ID_UnidadMedida = value; }
    }

    public int ID_ProductoPresentacion
    {
        get { return lI_ID_ProductoPresentacion; }
        set { lI_ID_ProductoPresentacion = value; }
    }

    public int PrEnt_CantidadPorPresentacion
    {
        get { return lI_PrEnt_CantidadPorPresentacion; }
        set { lI_PrEnt_CantidadPorPresentacion = value; }
    }

    public float PrEnt_CantidadPorCaja
    {
        get { return lI_PrEnt_CantidadPorCaja; }
        set { lI_PrEnt_CantidadPorCaja = value; }
    }

    public float PrEnt_CantidadPorPallet
    {
        get { return lI_PrEnt_CantidadPorPallet; }
        set { lI_PrEnt_CantidadPorPallet = value; }
    }
    public int PrEnt_CantidadCajaPorPallet
    {
        get { return lI_PrEnt_CantidadCajaPorPallet; }
        set { lI_PrEnt_CantidadCajaPorPallet = value; }
    }
    public int PrEnt_CantidadFacturacion
    {
        get { return lI_PrEnt_CantidadFacturacion; }
        set { lI_PrEnt_CantidadFacturacion = value; }
    }
    public int PrEnt_PalletID
    {
        get { return lI_PrEnt_PalletID; }
        set { lI_PrEnt_PalletID = value; }
    }
    public int PrEnt_CARTONID
    {
        get { return lI_PrEnt_CARTONID; }
        set { lI_PrEnt_CARTONID = value; }
    }

    public string Busqueda
    {
        get { return lst_Busqueda; }
        set { lst_Busqueda = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    #endregion
    public DataSet CargaGrid()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEntidadNegocio @tipo = 0 " +
                          " , @Busqueda = '" + Busqueda.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref ldsPrdEntNeg);
        return ldsPrdEntNeg;
    }

    public DataSet CargaProductoEntidadNegocio()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEntidadNegocio @tipo = 0 " +
                                     ",@ID_ProductoEntidadNegocio = " + ID_ProductoEntidadNegocio.ToString().Trim();

        loData.GetData(ref ldsPrdEntNeg);
        return ldsPrdEntNeg;
    }

    public DataSet CargaProductoEntidadNegocioPorProducto()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEntidadNegocio @tipo = 2 " +
                                     ",@ID_ProductoEntidadNegocio = " + ID_ProductoEntidadNegocio.ToString().Trim() +
                                      " ,@ID_PersonaUsuario  = " + ID_PersonaUsuario.ToString().Trim() +
                                      " ,@ID_Producto  = " + ID_Producto.ToString().Trim() +
                                      " ,@ID_EntidadNegocio  = " + ID_EntidadNegocio.ToString().Trim() +
                                      " ,@ID_UnidadMedida   = " + ID_UnidadMedida.ToString().Trim() +
                                      " ,@ID_Estatus   = " + ID_Estatus.ToString().Trim() +
                                      " ,@ID_ProductoPresentacion  = " + ID_ProductoPresentacion.ToString().Trim() +
                                      " ,@PrEnt_CantidadPorPresentacion  = " + PrEnt_CantidadPorPresentacion.ToString().Trim() +
                                      " ,@PrEnt_CantidadPorCaja   = " + PrEnt_CantidadPorCaja.ToString(CultureInfo.InvariantCulture).Trim() +
                                      " ,@PrEnt_CantidadPorPallet  = " + PrEnt_CantidadPorPallet.ToString(CultureInfo.InvariantCulture).Trim() +
                                      " ,@PrEnt_CantidadCajaPorPallet  = " + PrEnt_CantidadCajaPorPallet.ToString().Trim() +
                                      " ,@PrEnt_CantidadFacturacion   = " + PrEnt_CantidadFacturacion.ToString().Trim() +
                                      " ,@PrEnt_PalletID  = " + PrEnt_PalletID.ToString().Trim() +
                                      " ,@PrEnt_CARTONID  = " + PrEnt_CARTONID.ToString().Trim() +
                                      ", @Busqueda = '" + Busqueda.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref ldsPrdEntNeg);
        return ldsPrdEntNeg;
    }

    public DataSet GuardaProductoEntidadNegocio()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEntidadNegocio @tipo = 1 " +
                                        ",@ID_ProductoEntidadNegocio = " + ID_ProductoEntidadNegocio.ToString().Trim() +
                                          " ,@ID_PersonaUsuario  = " + ID_PersonaUsuario.ToString().Trim() +
                                          " ,@ID_Producto  = " + ID_Producto.ToString().Trim() +
                                          " ,@ID_EntidadNegocio  = " + ID_EntidadNegocio.ToString().Trim() +
                                          " ,@ID_UnidadMedida   = " + ID_UnidadMedida.ToString().Trim() +
                                          " ,@ID_Estatus   = " + ID_Estatus.ToString().Trim() +
                                          " ,@ID_ProductoPresentacion  = " + ID_ProductoPresentacion.ToString().Trim() +
                                          " ,@PrEnt_CantidadPorPresentacion  = " + PrEnt_CantidadPorPresentacion.ToString().Trim() +
                                          " ,@PrEnt_CantidadPorCaja   = " + PrEnt_CantidadPorCaja.ToString(CultureInfo.InvariantCulture).Trim() +
                                          " ,@PrEnt_CantidadPorPallet  = " + PrEnt_CantidadPorPallet.ToString(CultureInfo.InvariantCulture).Trim() +
                                          " ,@PrEnt_CantidadCajaPorPallet  = " + PrEnt_CantidadCajaPorPallet.ToString().Trim() +
                                          " ,@PrEnt_CantidadFacturacion   = " + PrEnt_CantidadFacturacion.ToString().Trim() +
                                          " ,@PrEnt_PalletID  = " + PrEnt_PalletID.ToString().Trim() +
                                          " ,@PrEnt_CARTONID  = " + PrEnt_CARTONID.ToString().Trim();

        loData.GetData(ref ldsPrdEntNeg);
        return ldsPrdEntNeg;
    }
}
