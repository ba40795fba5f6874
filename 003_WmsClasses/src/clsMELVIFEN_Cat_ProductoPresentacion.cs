/*
 * Loads and saves product presentation records through sp_MELVIFEN_ProductoPresentacion, using
 * @tipo 0 for the combo list, 1 for lookups and 2 for saves. CargaCombo uses BasedeDatos, but the
 * other methods take the database from the "sBase" session entry and so need a current HTTP
 * session. The single and list loaders both call the parameterless CargaProductoPresentacion and
 * copy the columns of its first table into objects. The save returns text from ValidaErrorSP
 * instead of a DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;

public class clsMELVIFEN_Cat_ProductoPresentacion
{
    int lIn_ID_ProductoPresentacion;
    int lIn_ID_PersonaUsuario;
    string lSt_Pps_Descripcion;
    DateTime lDt_Pps_FechaRegistro;

    DataSet lds_ProductoPresentacion = new DataSet();
    DataAccess loData = new DataAccess();
    string lSt_DataBase = string.Empty;

	public clsMELVIFEN_Cat_ProductoPresentacion()
	{
	}

    public int ID_ProductoPresentacion
    {
        get { return lIn_ID_ProductoPresentacion; }
        set { lIn_ID_ProductoPresentacion = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lIn_ID_PersonaUsuario; }
        set { lIn_ID_PersonaUsuario = value; }
    }

    public string Pps_Descripcion
    {
        get { return lSt_Pps_Descripcion; }
        set { lSt_Pps_Descripcion = value; }
    }

    public DateTime Pps_FechaRegistro
    {
        get { return lDt_Pps_FechaRegistro; }
        set { lDt_Pps_FechaRegistro = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_ProductoPresentacion @tipo=0,@ID_PersonaUsuario="+ID_PersonaUsuario.ToString();
        loData.GetData(ref lds_ProductoPresentacion);
        return lds_ProductoPresentacion;
    }

    public DataSet CargaProductoPresentacion()
    {
        // Ignores BasedeDatos; a missing "sBase" session value makes the ToString call throw.
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        // Sends the current ID_ProductoPresentacion and Pps_Descripcion as filters; a null
        // description goes as ''.
        loData.Sentencia = "exec sp_MELVIFEN_ProductoPresentacion @tipo = 1 " +
                                           ",@ID_ProductoPresentacion = " + ID_ProductoPresentacion.ToString() +
                                           ",@Pps_Descripcion = '" + (Pps_Descripcion ?? "").Replace("'", "''") + "'";

        loData.GetData(ref lds_ProductoPresentacion);
        return lds_ProductoPresentacion;
    }

    public clsMELVIFEN_Cat_ProductoPresentacion CargaProductoPresentacion(int ID_Producto)
    {
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        // The argument is stored in ID_ProductoPresentacion, and the current Pps_Descripcion is
        // sent along with it, so a description left from an earlier call still filters the lookup.
        this.ID_ProductoPresentacion = ID_Producto;
        lds_ProductoPresentacion = CargaProductoPresentacion();
        // Copies the first row into this instance and returns it. With no rows the method returns
        // null, and this instance keeps the argument as its id. int.Parse and DateTime.Parse throw
        // if a column is DBNull, since its ToString is empty.
        foreach (DataRow dr in lds_ProductoPresentacion.Tables[0].Rows)
        {
            this.ID_ProductoPresentacion = int.Parse(dr["ID_ProductoPresentacion"].ToString());
            this.ID_PersonaUsuario = int.Parse(dr["ID_PersonaUsuario"].ToString());
            this.Pps_Descripcion = dr["Pps_Descripcion"].ToString();
            this.Pps_FechaRegistro = DateTime.Parse(dr["Pps_FechaRegistro"].ToString());
            return this;
        }
        return null;
    }

    public List<clsMELVIFEN_Cat_ProductoPresentacion> CargaProductosPresentacion()
    {
        List<clsMELVIFEN_Cat_ProductoPresentacion> lstProdPres = new List<clsMELVIFEN_Cat_ProductoPresentacion>();
        lds_ProductoPresentacion = CargaProductoPresentacion();

        if (lds_ProductoPresentacion != null)
        {
            foreach (DataRow dr in lds_ProductoPresentacion.Tables[0].Rows)
            {
                // Each row becomes a new instance with its own DataAccess and an empty
                // BasedeDatos.
                clsMELVIFEN_Cat_ProductoPresentacion lobjProdPres = new clsMELVIFEN_Cat_ProductoPresentacion()
                {
                    ID_ProductoPresentacion = int.Parse(dr["ID_ProductoPresentacion"].ToString()),
                    ID_PersonaUsuario = int.Parse(dr["ID_PersonaUsuario"].ToString()),
                    Pps_Descripcion = dr["Pps_Descripcion"].ToString(),
                    Pps_FechaRegistro = DateTime.Parse(dr["Pps_FechaRegistro"].ToString())
                };
                lstProdPres.Add(lobjProdPres);
            }
        }

        return lstProdPres;
    }

    public string GuardarProductoPresentacion()
    {
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();

        loData.Sentencia = "exec sp_MELVIFEN_ProductoPresentacion @tipo = 2 " +
                                ",@ID_ProductoPresentacion = " + ID_ProductoPresentacion.ToString() +
                                ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() +
                                ",@Pps_Descripcion = '" + (Pps_Descripcion ?? "").Replace("'", "''") + "'";

        return ValidaErrorSP();
    }

    /// <summary>
    /// Runs the Sentencia the caller already set. It returns the first row's DescripcionError when
    /// that is non-empty, and the fixed success text otherwise, including when no table comes back.
    /// </summary>
    private string ValidaErrorSP()
    {
        loData.GetData(ref lds_ProductoPresentacion);
        if (lds_ProductoPresentacion.Tables.Count > 0)
        {
            if (!string.IsNullOrEmpty(lds_ProductoPresentacion.Tables[0].Rows[0]["DescripcionError"].ToString()))
                return lds_ProductoPresentacion.Tables[0].Rows[0]["DescripcionError"].ToString();
        }
        return "Registro Guardado con Exito!";
    }
}
