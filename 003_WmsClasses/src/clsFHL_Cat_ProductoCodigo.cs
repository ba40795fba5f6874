/*
 * Reads and saves product codes (description, EAN, SKU and three serial prefixes) by building one
 * text call to sp_FHL_ProductoCodigo per method and running it through DataAccess on the database
 * in BasedeDatos. Both methods send named parameters, including the Tipo property as @Tipo. Both
 * pass the same DataSet to GetData and return it. The string fields start as empty strings, so any
 * text property left unset goes out as ''.
 */
using System;
using System.Data;
 
public class clsFHL_Cat_ProductoCodigo
{
    private int lIID_ProductoCodigo;
    private int lIID_Producto;
    private int lIID_Almacen;
    private int lIID_EntidadNegocioGrupo;
    private int LIID_Estatus;
    private int lIID_ValorGrupo;
    private int lIID_PersonaUsuario;
    private int lITipo;

    #region Inicializando Variables

    /// <summary>
    /// These defaults let a new instance be saved without setting every text property. Assigning
    /// null later makes GuardaPrdCodigo throw for any of the fields it trims.
    /// </summary>
    private string lSt_Prcd_Descripcion = "";
    private string lSt_Prcd_EAN = "";
    private string lSt_Prcd_SKU = "";
    private string lSt_DataBase = "";
    private string lSt_Prcd_PrefijoSerie = "";
    private string lSt_Prcd_PrefijoSerieKit = "";
    private string lSt_Prcd_PrefijoSerieFabrica = "";
    #endregion

    DataSet ds = new DataSet();
    DataAccess loData = new DataAccess();

    public clsFHL_Cat_ProductoCodigo()
    {
    }
    public DataSet CargaPrdCodigo()
    {
        loData.DataBase = BasedeDatos;
        // Sends only the code id, the description and Tipo. A null description goes out as ''
        // through the ?? guard, and unlike in GuardaPrdCodigo the description is not trimmed here.
        loData.Sentencia = "execute sp_FHL_ProductoCodigo @ID_ProductoCodigo = " + ID_ProductoCodigo.ToString() + ",@Prcd_Descripcion = '" + (Prcd_Descripcion ?? "").Replace("'", "''") + "',@Tipo = " + Tipo.ToString();
        loData.GetData(ref ds);
        return ds;
    }
    public DataSet GuardaPrdCodigo()
    {
        loData.DataBase = BasedeDatos;
        // Every text value is trimmed and quote-escaped except Prcd_PrefijoSerieFabrica, which is
        // null-guarded but not trimmed. The other five throw NullReferenceException if null. For
        // example, Prcd_SKU " AB'1 " is sent as @Prcd_SKU = 'AB''1'.
        loData.Sentencia = "EXEC sp_FHL_ProductoCodigo @ID_ProductoCodigo = " + ID_ProductoCodigo.ToString() + ",@ID_Producto = " + ID_Producto.ToString() + ",@ID_Almacen = " + ID_Almacen.ToString() + ",@ID_EntidadNegocioGrupo = " + ID_EntidadNegocioGrupo.ToString() + ",@ID_ValorGrupo = " + ID_ValorGrupo.ToString() + ",@ID_Estatus = " + ID_Estatus.ToString() + ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() + ",@Prcd_Descripcion = '" + Prcd_Descripcion.Trim().Replace("'", "''") + "',@Prcd_EAN = '" + Prcd_EAN.Trim().Replace("'", "''") + "',@Prcd_SKU = '" + Prcd_SKU.Trim().Replace("'", "''") + "',@Prcd_PrefijoSerie = '" + Prcd_PrefijoSerie.Trim().Replace("'", "''") + "',@Prcd_PrefijoSerieKit = '" + Prcd_PrefijoSerieKit.Trim().Replace("'", "''") + "',@Prcd_PrefijoSerieFabrica = '" + (Prcd_PrefijoSerieFabrica ?? "").Replace("'", "''") + "',@Tipo = " + Tipo.ToString();
        loData.GetData(ref ds);
        return ds;
    }

    #region "Propiedades"
    public int Tipo
    {
        get { return lITipo; }
        set { lITipo = value; }
    }

    
    public int ID_ProductoCodigo
    {
        get { return lIID_ProductoCodigo; }
        set { lIID_ProductoCodigo = value; }
    }
    public int ID_Producto
    {
        get { return lIID_Producto; }
        set { lIID_Producto = value; }
    }
    public int ID_Almacen
    {
        get { return lIID_Almacen; }
        set { lIID_Almacen = value; }
    }
    public int ID_Estatus
    {
        get { return LIID_Estatus; }
        set { LIID_Estatus = value; }
    }
    public int ID_EntidadNegocioGrupo
    {
        get { return lIID_EntidadNegocioGrupo; }
        set { lIID_EntidadNegocioGrupo = value; }
    }
    public int ID_ValorGrupo
    {
        get { return lIID_ValorGrupo; }
        set { lIID_ValorGrupo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lIID_PersonaUsuario; }
        set { lIID_PersonaUsuario = value; }
    }
    public string Prcd_Descripcion
    {
        get { return lSt_Prcd_Descripcion; }
        set { lSt_Prcd_Descripcion = value; }
    }
    public string Prcd_EAN
    {
        get { return lSt_Prcd_EAN; }
        set { lSt_Prcd_EAN = value; }
    }
    public string Prcd_SKU
    {
        get { return lSt_Prcd_SKU; }
        set { lSt_Prcd_SKU = value; }
    }

    public string Prcd_PrefijoSerie
    {
        get { return lSt_Prcd_PrefijoSerie; }
        set { lSt_Prcd_PrefijoSerie = value; }
    }

    public string Prcd_PrefijoSerieKit
    {
        get { return lSt_Prcd_PrefijoSerieKit; }
        set { lSt_Prcd_PrefijoSerieKit = value; }
    }

    public string Prcd_PrefijoSerieFabrica
    {
        get { return lSt_Prcd_PrefijoSerieFabrica; }
        set { lSt_Prcd_PrefijoSerieFabrica = value; }
    }

    #region "Propiedades 'Base de datos'"
    public string BasedeDatos
    {
        get
        {
            return lSt_DataBase;
        }
        set
        {
            lSt_DataBase = value;
        }
    }
    #endregion

    #endregion

}
