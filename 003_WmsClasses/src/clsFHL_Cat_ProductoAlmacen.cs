/*
 * Lists, saves and deactivates product-warehouse links by building text calls to the single stored
 * procedure sp_FHL_ProductoAlmacen and running them through DataAccess on the database in
 * BasedeDatos. The three methods send the same named parameters from the four id properties. They
 * differ only in @Tipo and @ID_Estatus, which are equal within each call: 0 in
 * ConsultaAlmacenProducto, 1 in GuardaAlmacenProducto and 2 in InactivaAlmacenProducto. All three
 * pass the one DataSet the instance holds to GetData and return it.
 */
using System.Data;

public class clsFHL_Cat_ProductoAlmacen
{

    /// <summary>
    /// The private fields carry the underscored names, and the public properties drop the
    /// underscore; for example, ID_Producto is exposed as IDProducto.
    /// </summary>
    private int ID_Producto;
    private int Id_Almacen;
    private int ID_PersonaUsuario;
    private int ID_ProductoAlmacen;    
    private string DataBase;

    DataAccess loData = new DataAccess();
    DataSet ldsCatProductoAlmacen = new DataSet();

    public clsFHL_Cat_ProductoAlmacen()
    {
    }

    public DataSet ConsultaAlmacenProducto()
    {

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_FHL_ProductoAlmacen @Tipo=0";
        // Each id is appended as a named argument. For example, ids 5, 12 and 3 with user 7 give
        // "exec sp_FHL_ProductoAlmacen @Tipo=0,@ID_ProductoAlmacen = 5,@ID_Producto =
        // 12,@ID_Almacen = 3,@ID_Estatus = 0,@ID_PersonaUsuario = 7".
        loData.Sentencia = loData.Sentencia + ",@ID_ProductoAlmacen = " + IDProductoAlmacen.ToString();
        loData.Sentencia = loData.Sentencia + ",@ID_Producto = " + IDProducto.ToString();
        loData.Sentencia = loData.Sentencia + ",@ID_Almacen = " + IDAlmacen.ToString();
        loData.Sentencia = loData.Sentencia + ",@ID_Estatus = 0";
        loData.Sentencia = loData.Sentencia + ",@ID_PersonaUsuario = " + IDPersonaUsuario.ToString();
        loData.GetData(ref ldsCatProductoAlmacen);

        return ldsCatProductoAlmacen;
    }

    public DataSet GuardaAlmacenProducto()
    {

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_FHL_ProductoAlmacen @Tipo=1";
        loData.Sentencia = loData.Sentencia + ",@ID_ProductoAlmacen = " + IDProductoAlmacen.ToString();
        loData.Sentencia = loData.Sentencia + ",@ID_Producto = " + IDProducto.ToString();
        loData.Sentencia = loData.Sentencia + ",@ID_Almacen = " + IDAlmacen.ToString();
        // Status 1 goes with @Tipo=1, and both values are hard-coded rather than taken from
        // properties.
        loData.Sentencia = loData.Sentencia + ",@ID_Estatus = 1";
        loData.Sentencia = loData.Sentencia + ",@ID_PersonaUsuario = " + IDPersonaUsuario.ToString();
        loData.GetData(ref ldsCatProductoAlmacen);

        return ldsCatProductoAlmacen;
    }

    public DataSet InactivaAlmacenProducto()
    {

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_FHL_ProductoAlmacen @Tipo=2";
        loData.Sentencia = loData.Sentencia + ",@ID_ProductoAlmacen = " + IDProductoAlmacen.ToString();
        loData.Sentencia = loData.Sentencia + ",@ID_Producto = " + IDProducto.ToString();
        loData.Sentencia = loData.Sentencia + ",@ID_Almacen = " + IDAlmacen.ToString();
        // Sends the same ids as the other calls, with @Tipo and @ID_Estatus both set to 2.
        loData.Sentencia = loData.Sentencia + ",@ID_Estatus = 2";
        loData.Sentencia = loData.Sentencia + ",@ID_PersonaUsuario = " + IDPersonaUsuario.ToString();
        loData.GetData(ref ldsCatProductoAlmacen);
        return ldsCatProductoAlmacen;
    }

    public int IDProductoAlmacen
    {
        get
        {
            return ID_ProductoAlmacen;
        }
        set
        {
            ID_ProductoAlmacen = value;
        }
    }

    public int IDProducto
    {
        get
        {
            return ID_Producto;
        }
        set
        {
            ID_Producto = value;
        }
    }

    public int IDAlmacen
    {
        get
        {
            return Id_Almacen;
        }
        set
        {
            Id_Almacen = value;
        }
    }

    public int IDPersonaUsuario
    {
        get
        {
            return ID_PersonaUsuario;
        }
        set
        {
            ID_PersonaUsuario = value;
        }
    }

    #region "Propiedades 'Base de datos'"
    public string BasedeDatos
    {
        get
        {
            return DataBase;
        }
        set
        {
            DataBase = value;
        }
    }

    #endregion

}
