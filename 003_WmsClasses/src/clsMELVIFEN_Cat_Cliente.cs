/*
 * Loads client and business-entity lists through three stored procedures. Each method sets the
 * DataAccess database from BasedeDatos, builds its statement from at most one property, and fills
 * and returns ldsCliente. All three methods therefore hand back the same DataSet object.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_Cliente
{
    #region Propiedades
    private int lIID_EntidadNegocio;
    private int lIID_EntidadNegocioGrupo;
    private int lIID_EntidadNegocioTipo;
    private int lIID_PersonaUsuario;
    private string lStEne_Referencia;
    private string lStEne_RazonSocial;
    private DateTime lDtEne_FechaRegistro;
    private string lSt_DataBase;
    private string lds_Busqueda;

    public int ID_EntidadNegocio
    {
        get { return lIID_EntidadNegocio; }
        set { lIID_EntidadNegocio = value; }
    }
    public int ID_EntidadNegocioGrupo
    {
        get { return lIID_EntidadNegocioGrupo; }
        set { lIID_EntidadNegocioGrupo = value; }
    }
    public int ID_EntidadNegocioTipo
    {
        get { return lIID_EntidadNegocioTipo; }
        set { lIID_EntidadNegocioTipo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lIID_PersonaUsuario; }
        set { lIID_PersonaUsuario = value; }
    }
    public string Ene_Referencia
    {
        get { return lStEne_Referencia; }
        set { lStEne_Referencia = value; }
    }
    public string Ene_RazonSocial
    {
        get { return lStEne_RazonSocial; }
        set { lStEne_RazonSocial = value; }
    }
    public DateTime Ene_FechaRegistro
    {
        get { return lDtEne_FechaRegistro; }
        set { lDtEne_FechaRegistro = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public string ls_Busqueda
    {
        get { return lds_Busqueda; }
        set { lds_Busqueda = value; }
    }

    private DataAccess loData = new DataAccess();
    private DataSet ldsCliente = new DataSet();
    #endregion
    #region Constructores
        public clsMELVIFEN_Cat_Cliente()
    { }
    #endregion
    #region Métodos

    public DataSet CargaCombo()
    {
        loData.DataBase = this.BasedeDatos;
        // Sends the fixed arguments 1 and -88888, then ls_Busqueda in quotes with single quotes
        // doubled; a null search is sent as ''.
        loData.Sentencia = "exec sp_MELVIFEN_ConsultaCatCliente " +"1," +"-88888,'" + (this.ls_Busqueda ?? "").Replace("'", "''") + "'";
        loData.GetData(ref ldsCliente);
        return ldsCliente;
    }

    public DataSet ConsultaEntidadNegocioporGrupo()
    {
        loData.DataBase = this.BasedeDatos;
        // The group ID is appended bare, so group 12 gives
        // dbo.sp_MELVIFEN_ConsultaCatEntidadNegocioxGrupo 12; an unset group sends 0.
        loData.Sentencia = "dbo.sp_MELVIFEN_ConsultaCatEntidadNegocioxGrupo " + this.ID_EntidadNegocioGrupo.ToString();
        loData.GetData(ref ldsCliente);
        return ldsCliente;
    }

    public DataSet ConsultaEntidadNoVarios()
    {
        loData.DataBase = this.BasedeDatos;
        // Fixed argument 2; no property affects this query.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocio 2";
        loData.GetData(ref ldsCliente);
        return ldsCliente;
    }

    
    #endregion
}
