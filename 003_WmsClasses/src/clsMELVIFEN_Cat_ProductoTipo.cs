/*
 * Loads and saves product type records through sp_MELVIFEN_ProductoTipo, with @tipo 0 for the
 * combo, 1 for lookups and 2 for saves. CargaCombo runs against BasedeDatos, while the lookup and
 * save use the "sBase" session entry untrimmed. Results come back as a DataSet, a filled instance,
 * a list of new instances, or the text from ValidaErrorSP.
 */
using System;
using System.Collections.Generic;
using System.Data;

public class clsMELVIFEN_Cat_ProductoTipo
{
    int li_ID_PersonaUsuario;
    int li_ID_ProductoTipo;
    int li_tipo;
    string lSt_Pit_Descripcion;
    string lSt_tipo;
    string lSt_DataBase;

    DataAccess loData = new DataAccess();
    DataSet dsProductoTipo = new DataSet();
	
	public clsMELVIFEN_Cat_ProductoTipo()
	{
	}
    #region "Métodos"
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_ProductoTipo @tipo=0,@ID_PersonaUsuario="+ID_PersonaUsuario.ToString();
        loData.GetData(ref dsProductoTipo);
        return dsProductoTipo;
    }

    public DataSet CargaProductoTipo()
    {
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString();
        // Filters on the current ID_ProductoTipo and Pit_Descripcion. Quotes in the description
        // are doubled, and a null description is sent as ''.
        loData.Sentencia = "exec sp_MELVIFEN_ProductoTipo @tipo = 1,@ID_ProductoTipo = " + ID_ProductoTipo.ToString() + ",@Pit_Descripcion = '" + (Pit_Descripcion ?? "").Replace("'", "''") + "'";
        loData.GetData(ref dsProductoTipo);
        return dsProductoTipo;
    }

    public clsMELVIFEN_Cat_ProductoTipo CargaProductoTipo(int ID_ProductoTipo)
    {
        // The current Pit_Descripcion is sent too, so clear it first if only the id should filter.
        this.ID_ProductoTipo = ID_ProductoTipo;

        dsProductoTipo = CargaProductoTipo();
        // Returns this instance filled from the first row only, or null when there are no rows. A
        // DBNull column makes int.Parse or DateTime.Parse throw FormatException.
        foreach (DataRow dr in dsProductoTipo.Tables[0].Rows)
        {
            this.ID_ProductoTipo = int.Parse(dr["ID_ProductoTipo"].ToString());
            this.ID_PersonaUsuario = int.Parse(dr["ID_PersonaUsuario"].ToString());
            this.Pit_Descripcion = dr["Pit_Descripcion"].ToString();
            this.Pit_FechaRegistro = DateTime.Parse(dr["Pit_FechaRegistro"].ToString());
            return this;
        }
        
        return null;
    }

    public List<clsMELVIFEN_Cat_ProductoTipo> CargaProductosTipo()
    {

        List<clsMELVIFEN_Cat_ProductoTipo> listaProducto = new List<clsMELVIFEN_Cat_ProductoTipo>();
        // Filters with whatever ID_ProductoTipo and Pit_Descripcion are set on this instance, and
        // reads Tables[0] with no null check.
        dsProductoTipo = CargaProductoTipo();

        foreach (DataRow dr in dsProductoTipo.Tables[0].Rows)
        {
            clsMELVIFEN_Cat_ProductoTipo lobjProdTipo = new clsMELVIFEN_Cat_ProductoTipo()
            {
                ID_ProductoTipo = int.Parse(dr["ID_ProductoTipo"].ToString()),
                ID_PersonaUsuario = int.Parse(dr["ID_PersonaUsuario"].ToString()),
                Pit_Descripcion = dr["Pit_Descripcion"].ToString(),
                Pit_FechaRegistro = DateTime.Parse(dr["Pit_FechaRegistro"].ToString())
            };

            listaProducto.Add(lobjProdTipo);
        }

        return listaProducto;
    }
    public string GuardaProductoTipo()
    {
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString();
        loData.Sentencia = "exec sp_MELVIFEN_ProductoTipo @tipo = 2 " +
                                                ",@ID_ProductoTipo = " + ID_ProductoTipo.ToString() +
                                                ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() +
                                                ",@Pit_Descripcion = '" + (Pit_Descripcion ?? "").Replace("'", "''") + "'";
        return ValidaErrorSP();
    }

    /// <summary>
    /// Executes the Sentencia already on loData, so GuardaProductoTipo sets it first. A non-empty
    /// DescripcionError in the first row is returned as is; otherwise the fixed success message is
    /// returned.
    /// </summary>
    public string ValidaErrorSP()
    {
        loData.GetData(ref dsProductoTipo);
        if (dsProductoTipo.Tables.Count > 0)
        {
            if (!string.IsNullOrEmpty(dsProductoTipo.Tables[0].Rows[0]["DescripcionError"].ToString()))
                return dsProductoTipo.Tables[0].Rows[0]["DescripcionError"].ToString();
        }
        return "Registro Guardado con Exito!";
    }
    #endregion "Métodos"
    #region "Propiedades
    public int ID_ProductoTipo
    {
        get { return li_ID_ProductoTipo; }
        set { li_ID_ProductoTipo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return li_ID_PersonaUsuario; }
        set { li_ID_PersonaUsuario = value; }
    }
    public string Pit_Descripcion
    {
        get { return lSt_Pit_Descripcion; }
        set { lSt_Pit_Descripcion = value; }
    }
    public string Tipo
    {
        get { return lSt_tipo; }
        set { lSt_tipo = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    /// <summary>
    /// Filled from the Pit_FechaRegistro column by both loaders; no statement sends it.
    /// </summary>
    public DateTime Pit_FechaRegistro { get; set; }
    #endregion "Propiedades
}
