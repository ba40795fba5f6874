/*
 * Reads and saves chart-of-accounts entries through three stored procedures with positional
 * arguments. Each method copies BasedeDatos, builds its statement, and fills and returns
 * ldsCatCuenta. ConsultaCuentaContable replaces a null account number or description with "" on
 * the object itself before building. GuardaCuentaContable has no such step, so both must be set
 * before a save.
 */
using System;
using System.Data;


public class clsMELVIFEN_Cat_CuentaContable
{
    #region Propiedades
    private int lI_ID_CuentaContable;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_Estatus;
    private string lSt_Ctc_NumeroCuenta;
    private string lSt_Ctc_Descripcion;
    private DateTime lDt_Ctc_FechaRegistro;
    private string lSt_BasedeDatos;

    DataAccess loData = new DataAccess();
    private DataSet ldsCatCuenta = new DataSet();

    /// <summary>
    /// Sent only as the last argument of ConsultaCuentaContable.
    /// </summary>
    private int lI_OptWeb;

    public int OptWeb
    {
        get { return lI_OptWeb; }
        set { lI_OptWeb = value; }
    }

    public int ID_CuentaContable
    {
        get { return lI_ID_CuentaContable; }
        set { lI_ID_CuentaContable = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }
    public string Ctc_NumeroCuenta
    {
        get { return lSt_Ctc_NumeroCuenta; }
        set { lSt_Ctc_NumeroCuenta = value; }
    }
    public string Ctc_Descripcion
    {
        get { return lSt_Ctc_Descripcion; }
        set { lSt_Ctc_Descripcion = value; }
    }
    public DateTime Ctc_FechaRegistro
    {
        get { return lDt_Ctc_FechaRegistro; }
        set { lDt_Ctc_FechaRegistro = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }

    #endregion
    #region Constructores
    public clsMELVIFEN_Cat_CuentaContable()
    {

    }
    #endregion
    #region Métodos
    public DataSet ConsultaCuentaContable()
    {
        loData.DataBase = this.BasedeDatos;
        // These assignments change the properties, so a later GuardaCuentaContable on the same
        // object sees "" instead of null.
        if (this.Ctc_NumeroCuenta == null)
            this.Ctc_NumeroCuenta = "";
        if (this.Ctc_Descripcion == null)
            this.Ctc_Descripcion = "";

        // ID 0, user 2, number 1101, a blank description and OptWeb 1 give
        // sp_MELVIFEN_ConsultaCatCuentaContable 0,2,'1101','',1.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatCuentaContable "
            + this.ID_CuentaContable.ToString().Trim() + ","
            + this.ID_PersonaUsuario.ToString().Trim()+ ",'"
            + this.Ctc_NumeroCuenta.Trim().Replace("'", "''") + "','"
            + this.Ctc_Descripcion.Trim().Replace("'", "''") + "'," + this.OptWeb.ToString().Trim();
        loData.GetData(ref ldsCatCuenta);
        return ldsCatCuenta;
    }
    public DataSet GuardaCuentaContable()
    {
        loData.DataBase = this.BasedeDatos;
        // Arguments are ID, user and status, then the quoted number and description with single
        // quotes doubled; a null number or description throws at Trim.
        loData.Sentencia = "sp_MELVIFEN_CuentaContable "
            + this.ID_CuentaContable.ToString().Trim() + ","
            + this.ID_PersonaUsuario.ToString().Trim() + ","
            + this.ID_Estatus.ToString().Trim() + ",'"
            + this.Ctc_NumeroCuenta.Trim().Replace("'", "''") + "','"
            + this.Ctc_Descripcion.Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsCatCuenta);
        return ldsCatCuenta;
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = this.BasedeDatos;
        // No arguments; no property is read.
        loData.Sentencia = "sp_MELVIFEN_CargaComboCuentaContable ";

        loData.GetData(ref ldsCatCuenta);
        return ldsCatCuenta;
    }


    #endregion
}
