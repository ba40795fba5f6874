/*
 * Loads and saves product family records through sp_MELVIFEN_ConsultaCatProductoFamilia and
 * sp_MELVIFEN_ProductoFamilia. The two load methods return the refilled DataSet directly.
 * GuardaFamilia instead goes through ExecConResultadoStd, which stores the procedure output in
 * Resultado, reads the Error and ErrorDesc columns of its last table and reports success as a
 * bool. When that path raises an exception, generaResultado replaces Resultado with a one-row
 * Error/ErrorDesc table and, if lanzarExcepciones is true, throws.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_ProductoFamilia
{
    private int lI_ID_ProductoFamilia;
    private int lI_ID_PersonaUsuario;
    private string lSt_Fam_Descripcion;
    private DateTime lDt_Fam_FechaRegistro;
    private int lI_TipoBusqueda;
    private string lSt_BasedeDatos;
    DataAccess loData = new DataAccess();
    DataSet dsProducto = new DataSet();
    #region *** Propiedades ***

    public int ID_ProductoFamilia
    {
        get { return lI_ID_ProductoFamilia; }
        set { lI_ID_ProductoFamilia = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public string Fam_Descripcion
    {
        get { return lSt_Fam_Descripcion; }
        set { lSt_Fam_Descripcion = value; }
    }

    public DateTime Fam_FechaRegistro
    {
        get { return lDt_Fam_FechaRegistro; }
        set { lDt_Fam_FechaRegistro = value; }
    }

    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }
    public int ID_Estatus { get; set; }

    public DataSet Resultado {get; set;}
    /// <summary>
    /// When true, generaResultado throws an Exception carrying ErrorDesc for any error above 0, in
    /// addition to storing it in Resultado.
    /// </summary>
    public bool lanzarExcepciones { get; set; }
    public string MensajeDeResultado { get; set; }

    #endregion

    public clsMELVIFEN_Cat_ProductoFamilia()
	{
	}

    public DataSet CargaProductoFamilia() 
    {

        loData.DataBase = BasedeDatos; 
        // Positional arguments are family id, description, user and search type; a null
        // description is sent as ''.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatProductoFamilia " + ID_ProductoFamilia.ToString().Trim() + ",'" +
            (Fam_Descripcion == null ? "" :Fam_Descripcion.ToString().Trim().Replace("'", "''") )+"'," +
            ID_PersonaUsuario.ToString().Trim() + "," +
            TipoBusqueda.ToString().Trim();

        loData.GetData(ref dsProducto);
        return dsProducto;
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos; 
        // Uses fixed id 0, an empty description and search type 1; only the user id comes from the
        // properties.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatProductoFamilia 0,'',"+ID_PersonaUsuario.ToString()+",1" ;
            
        loData.GetData(ref dsProducto);
        return dsProducto;
    }

    public bool GuardaFamilia()
    {
        // Only non-default values are appended: an id of 0 or less becomes NULL, and user, status
        // and a blank description are left out. Example: id 0, user 5, status 0 and description
        // "Tapas" give "@ID_ProductoFamilia = NULL ,@ID_PersonaUsuario = 5,@Fam_Descripcion =
        // 'Tapas'".
        loData.Sentencia  = "EXEC sp_MELVIFEN_ProductoFamilia " + 
                            ( ID_ProductoFamilia<=0 ? "@ID_ProductoFamilia = NULL " : "@ID_ProductoFamilia = " + ID_ProductoFamilia.ToString()) +
                            (ID_PersonaUsuario<=0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() ) +
                            (ID_Estatus<=0? "" : ",@ID_Estatus = " + ID_Estatus.ToString() ) +
                            (Fam_Descripcion==null || Fam_Descripcion.Trim().Length==0 ? "" : ",@Fam_Descripcion = '" + Fam_Descripcion.Trim().Replace("'", "''") + "'" );
        
        return ExecConResultadoStd();
    }

    #region Métodos Privados

    /// <summary>
    /// Sets the database here because GuardaFamilia only assigns Sentencia. A fresh DataSet is
    /// used, so Resultado never shares dsProducto.
    /// </summary>
    private DataSet GeneraSet()
    {
        DataSet ldsResultado = new DataSet();
        loData.DataBase = BasedeDatos;
        loData.GetData(ref ldsResultado);
        return ldsResultado;
    }

    private bool ExecConResultadoStd()
    {
        bool lbMaster = false;
        try
        {
            this.Resultado = GeneraSet();
            // True only when the last table has a row whose Error column reads "0"; any other
            // value, or a table with no rows, gives false.
            lbMaster = (this.Resultado != null && this.Resultado.Tables.Count > 0 && this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows.Count > 0 && this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0" ? true : false);
            this.MensajeDeResultado = this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim(); ;
        }
        catch (Exception ex)
        {
            // MensajeDeResultado still holds its previous value at this point. If
            // lanzarExcepciones is true, generaResultado throws from inside this catch, so the
            // exception leaves the method instead of false being returned.
            this.generaResultado(1, this.MensajeDeResultado + " - " + ex.Message);
        }
        return lbMaster;
    }

    private void generaResultado(int Error, string ErrorDesc)
    {

        DataTable ldtResultado = new DataTable();
        ldtResultado.Columns.Add("Error", typeof(Int32));
        ldtResultado.Columns.Add("ErrorDesc", typeof(string));

        DataRow ler = ldtResultado.NewRow();
        ler["Error"] = Error;
        ler["ErrorDesc"] = ErrorDesc;
        ldtResultado.Rows.Add(ler);

        DataSet ldsResultado = new DataSet();
        ldsResultado.Tables.Add(ldtResultado);

        this.Resultado = ldsResultado;

        if (Error > 0 && this.lanzarExcepciones)
        {
            throw new Exception(ErrorDesc);
        }
    }

    #endregion
}
