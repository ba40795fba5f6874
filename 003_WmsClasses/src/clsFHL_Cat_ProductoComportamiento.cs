/*
 * Queries product behaviors through one stored procedure with four positional arguments: the
 * behavior id, the quoted description, the user id and a search type. CargaProductoComportamiento
 * takes the search type from TipoBusqueda, while CargaCombo always sends 1. Both methods pass the
 * same DataSet to GetData and return it.
 */
using System;
using System.Data;

public class clsFHL_Cat_ProductoComportamiento
{
    private int lI_ID_ProductoComportamiento;
    /// <summary>
    /// Starts as null. Both methods call ToString and Trim on it, so it must be set before either
    /// call.
    /// </summary>
    private string lSt_Pcc_Descripcion;
    private int lI_ID_PersonaUsuario;
    private int lI_TipoBusqueda;
    private string lSt_BasedeDatos;

    DataAccess loData = new DataAccess();
    DataSet dsProducto = new DataSet();

    public clsFHL_Cat_ProductoComportamiento()
    {

    }

    public DataSet CargaProductoComportamiento()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_ConsultaCatProductoComportamiento " + ID_ProductoComportamiento.ToString().Trim() + ",'" + Pcc_Descripcion.ToString().Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString().Trim() + "," + TipoBusqueda.ToString().Trim();
        loData.GetData(ref dsProducto);
        return dsProducto;
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // The fourth argument is fixed at 1, so TipoBusqueda has no effect here; for example, id
        // 0, "Caja" and user 9 give "sp_FHL_ConsultaCatProductoComportamiento 0,'Caja',9,1".
        loData.Sentencia = "sp_FHL_ConsultaCatProductoComportamiento " + ID_ProductoComportamiento.ToString().Trim() + ",'" + Pcc_Descripcion.ToString().Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString().Trim() + ",1";
        loData.GetData(ref dsProducto);
        return dsProducto;
    }


    public int ID_ProductoComportamiento
    {
        get
        {
            return lI_ID_ProductoComportamiento;
        }
        set
        {
            lI_ID_ProductoComportamiento = value;
        }
    }

    public string Pcc_Descripcion
    {
        get
        {
            return lSt_Pcc_Descripcion;
        }
        set
        {
            lSt_Pcc_Descripcion = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return lI_ID_PersonaUsuario;
        }
        set
        {
            lI_ID_PersonaUsuario = value;
        }
    }

    public int TipoBusqueda
    {
        get
        {
            return lI_TipoBusqueda;
        }
        set
        {
            lI_TipoBusqueda = value;
        }
    }

    public string BasedeDatos
    {
        get
        {
            return lSt_BasedeDatos;
        }
        set
        {
            lSt_BasedeDatos = value;
        }
    }
}
