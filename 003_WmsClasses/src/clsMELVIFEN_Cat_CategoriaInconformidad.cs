/*
 * Reads and saves inconformity categories through two stored procedures.
 * MuestaCatCategoriaInconformidad sends description, status and query type positionally and
 * returns dsInconformidad. Guardar sends ID, user, description and status, then reads the first
 * row of the first result table. When its Error column is 0, a new record's ID is copied back and
 * true is returned; otherwise the Descripcion column or the exception message goes into
 * ErrorTipoInconformidad and false is returned. Callers check the return value and read
 * ErrorTipoInconformidad on false.
 */
using System;
using System.Data;
public class clsMELVIFEN_Cat_CategoriaInconformidad
{
    #region Propiedades
    /// <summary>
    /// Reads and writes m_ID_Inconformidad, so its -1 default is what an unset ID sends to Guardar.
    /// </summary>
    public int ID_CategoriaInconformidad
    {
        get { return m_ID_Inconformidad; }
        set { m_ID_Inconformidad = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return m_ID_PersonaUsuario; }
        set { m_ID_PersonaUsuario = value; }
    }
    public string caIn_Descripcion
    {
        get { return m_inco_Descripcion; }
        set { m_inco_Descripcion = value; }
    }
    public string ErrorTipoInconformidad
    {
        get { return m_ErrorCat_Inconformidad; }
        set { m_ErrorCat_Inconformidad = value; }
    }
    public string BasedeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }
    public DateTime caIn_FechaRegistro
    {
        get { return m_inco_FechaRegistro; }
        set { m_inco_FechaRegistro = value; }
    }
    public int ID_Estatus
    {
        get { return m_ID_Estatus; }
        set { m_ID_Estatus = value; }
    }
    public int TipoConsulta
    {
        get { return m_TipoConsulta; }
        set { m_TipoConsulta = value; }
    }
    #endregion

    #region Declaraciones
    private DateTime m_inco_FechaRegistro;
    /// <summary>
    /// Not initialised at declaration; both methods pass it by reference to oData.GetData and then
    /// read or return it.
    /// </summary>
    private System.Data.DataSet dsInconformidad;
    /// <summary>
    /// -1 marks "not set". Guardar saves an ID of 0 or -1 as a new record.
    /// </summary>
    private int m_ID_Inconformidad = -1;
    private int m_ID_TipoInconformidad = -1;
    private int m_ID_CategoriaInconformidad = -1;
    private int m_ID_PersonaUsuario = -1;
    private int m_TipoConsulta = 0;
    private string m_inco_Descripcion = "";
    private string m_ErrorCat_Inconformidad = "";
    private string m_BasedeDatos = "";
    private int m_ID_Estatus = -1;
    private DataAccess oData = new DataAccess();
    #endregion Declaraciones

    #region Constructores
    public clsMELVIFEN_Cat_CategoriaInconformidad()
    { }
    public DataSet MuestaCatCategoriaInconformidad()
    {
        oData.DataBase = this.BasedeDatos;
        // Called without EXEC, with three positional arguments: the quoted description with single
        // quotes doubled, then ID_Estatus and TipoConsulta. With the defaults this sends '',-1,0.
        // A null description set by a caller would throw at Trim.
        oData.Sentencia = "sp_melvifen_categoriainconformidadConsulta  '" + this.caIn_Descripcion.Trim().Replace("'", "''") + "'," + this.ID_Estatus.ToString() + "," + this.TipoConsulta.ToString();
        oData.GetData(ref dsInconformidad);
        return dsInconformidad;
    }

    public Boolean Guardar()
    {
        Boolean lB_Bandera = false;
        oData.DataBase = this.BasedeDatos;
        // A null description is sent as ''. Example: ID 0, user 5, description Caja's and status 1
        // give exec sp_MELVIFEN_CategoriaInconformidad 0,5,'Caja''s',1.
        oData.Sentencia = "exec sp_MELVIFEN_CategoriaInconformidad "
        + this.ID_CategoriaInconformidad.ToString() + ","
        + this.ID_PersonaUsuario.ToString() + ","
        + "'" + (this.caIn_Descripcion ?? "").Replace("'", "''") + "',"
        + this.ID_Estatus.ToString();
        try
        {
            oData.GetData(ref dsInconformidad);

            // The Error column is parsed as an int. A missing table, row or column, or a
            // non-numeric value, throws and ends in the catch with false.
            if (int.Parse(dsInconformidad.Tables[0].Rows[0]["Error"].ToString()) == 0)
            {
                // A new record (ID 0 or the unset -1) takes back the ID the procedure generated; an existing
                // ID is kept.
                if (this.ID_CategoriaInconformidad <= 0)
                {
                    this.ID_CategoriaInconformidad = int.Parse(dsInconformidad.Tables[0].Rows[0]["ID_CategoriaInconformidad"].ToString());
                }

                lB_Bandera = true;
            }
            else
            {
                lB_Bandera = false;
                // On a nonzero Error the procedure's Descripcion text becomes the message and the
                // ID is left unchanged.
                ErrorTipoInconformidad = dsInconformidad.Tables[0].Rows[0]["Descripcion"].ToString();
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one from GetData itself, becomes a false result carrying
            // its message instead of propagating to the caller.
            ErrorTipoInconformidad = ex.Message;
            lB_Bandera = false;
        }

        return lB_Bandera;
    }
    #endregion Constructores
}
