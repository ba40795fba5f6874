/*
 * Exercises the product catalogs against the account database, each test creating its own products
 * or descriptions with a fresh key. Producto inserts a product whose key and description are both
 * the given text and returns its new id, and Last reads the outcome row of the save methods. Each
 * test saves twice, searches by key or id, then repeats a save that must be refused with a
 * specific message. Presentation and type classes return typed objects and plain text messages
 * instead of data sets, and their single-record loads run on fresh objects, so the session is set
 * first.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>Product catalogs: ProductoEntidadNegocio, ProductoFamilia, ProductoKit, ProductoNegocio, ProductoPresentacion, ProductoTipo.</summary>
public class CatalogsFtoZTestsProducto
{
    const string Db = CatalogsFtoZTests.Db;

    /// <summary>
    /// Key and description get the same text, so a search by key also finds the product by
    /// description.
    /// </summary>
    static int Producto(string clave) =>
        Convert.ToInt32(TestDb.Query(Db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, @p0) RETURNING ID_Producto", clave).Rows[0][0]);

    static DataRow Last(DataSet ds) => ds.Tables[ds.Tables.Count - 1].Rows[0];

    [Fact]
    public void ProductoEntidadNegocio_saves_searches_and_refuses_a_second_row_for_the_entity()
    {
        string k = TestDb.Unique("Pen");
        int a = Producto(k + "a"), b = Producto(k + "b");
        var pe = new clsMELVIFEN_Cat_ProductoEntidadNegocio { BasedeDatos = Db, ID_Producto = a, ID_EntidadNegocio = 5, PrEnt_CantidadPorCaja = 12.5f, ID_PersonaUsuario = 1 };
        Assert.Equal("0", Last(pe.GuardaProductoEntidadNegocio())["Error"].ToString());
        pe.ID_Producto = b;
        Assert.Equal("0", Last(pe.GuardaProductoEntidadNegocio())["Error"].ToString());
        pe.Busqueda = k;
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(pe.CargaGrid(), "Prd_ClaveProducto", k));
        // The lookup uses the current ID_Producto, which is now b, and must return only b's row.
        DataTable byProduct = pe.CargaProductoEntidadNegocioPorProducto().Tables[0];
        Assert.Single(byProduct.Rows);
        Assert.Equal(k + "b", byProduct.Rows[0]["Prd_ClaveProducto"]);
        Assert.Equal(12.5, Convert.ToDouble(byProduct.Rows[0]["PrEnt_CantidadPorCaja"]));
        // Saving b again for the same entity is refused; here the outcome is read from the first
        // table.
        DataRow r = pe.GuardaProductoEntidadNegocio().Tables[0].Rows[0];
        Assert.Equal("1", r["Error"].ToString());
        Assert.Equal("El producto ya tiene datos para esa entidad de negocio", r["ErrorDesc"]);
    }

    [Fact]
    public void ProductoFamilia_saves_searches_and_refuses_a_repeated_description()
    {
        string k = TestDb.Unique("Fam");
        var f = new clsMELVIFEN_Cat_ProductoFamilia { BasedeDatos = Db, ID_PersonaUsuario = 1, Fam_Descripcion = k + "a" };
        // GuardaFamilia returns a bool and leaves any refusal text in MensajeDeResultado, as the
        // last assert shows.
        Assert.True(f.GuardaFamilia());
        f.Fam_Descripcion = k + "b";
        Assert.True(f.GuardaFamilia());
        f.Fam_Descripcion = k;
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(f.CargaProductoFamilia(), "Fam_Descripcion", k));
        Assert.Equal(2, CatalogsFtoZTests.Col(f.CargaCombo(), "Fam_Descripcion", k).Length);
        f.Fam_Descripcion = k + "b";
        // The exact name k+"b" matches a single family.
        Assert.Single(f.CargaProductoFamilia().Tables[0].Rows);
        f.Fam_Descripcion = k + "a";
        Assert.False(f.GuardaFamilia());
        Assert.Equal("Ya existe la familia " + k + "a", f.MensajeDeResultado);
    }

    [Fact]
    public void ProductoKit_puts_components_in_a_kit_and_refuses_a_kit_made_of_itself()
    {
        string k = TestDb.Unique("Kit");
        int kit = Producto(k + "K"), c1 = Producto(k + "c1"), c2 = Producto(k + "c2"), padre = Producto(k + "P");
        // TipoBusqueda 1 is set while adding components; it is switched to 0 below for the search
        // by key.
        var pk = new clsMELVIFEN_Cat_ProductoKit { BasedeDatos = Db, ID_ProductoKit = kit, ID_ProductoComponente = c1, Prk_Cantidad = 2, ID_PersonaUsuario = 1, TipoBusqueda = 1 };
        Assert.Equal("0", Last(pk.ProductoKit())["Error"].ToString());
        pk.ID_ProductoComponente = c2;
        Assert.Equal("0", Last(pk.ProductoKit())["Error"].ToString());
        // Clearing the component and switching TipoBusqueda to 0 lists components by product key:
        // c1 and c2, not the kit or parent.
        pk.ID_ProductoComponente = 0; pk.TipoBusqueda = 0; pk.Prd_ClaveProducto = k;
        Assert.Equal(new[] { k + "c1", k + "c2" }, CatalogsFtoZTests.Col(pk.CargaProductoComponente(), "Prd_ClaveProducto", k));
        pk.Prd_ClaveProducto = k + "c2";
        Assert.Equal(new[] { k + "c2" }, CatalogsFtoZTests.Col(pk.CargaProductoComponente(), "Prd_ClaveProducto", k));
        pk.ID_ProductoKitPadre = padre;
        // Links the kit to the parent product set on the line above.
        Assert.True(pk.ProductoKit_ProductoKitFamilia());
        // CargaDatos returns a row per kit; the kit's row must count 2 components as a 64-bit
        // number and carry the parent id.
        DataRow kitRow = pk.CargaDatos().Tables[0].Select("ID_ProductoKit = " + kit).Single();
        Assert.Equal(2L, Convert.ToInt64(kitRow["Componentes"]));
        Assert.Equal(padre, Convert.ToInt32(kitRow["ID_ProductoKitPadre"]));
        // Using the kit as its own component must be refused.
        pk.ID_ProductoComponente = kit; pk.TipoBusqueda = 1;
        Assert.Equal("El kit y el componente deben ser productos distintos y existentes", Last(pk.ProductoKit())["ErrorDesc"]);
    }

    [Fact]
    public void ProductoNegocio_consulta_lists_the_active_lines()
    {
        string k = TestDb.Unique("Prn");
        // The row with status 2 is not active and must not be listed.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_ProductoNegocio (Prn_Descripcion, ID_Estatus) VALUES (@p0, 1), (@p1, 1), (@p2, 2)", k + "a", k + "b", k + "c");
        // This class lives in namespace Wms_Classes, uses BaseDeDatos, and returns the description
        // as Pdn_Nombre.
        var pn = new Wms_Classes.clsMELVIFEN_Cat_ProductoNegocio { BaseDeDatos = Db };
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(pn.Consulta(), "Pdn_Nombre", k));
    }

    [Fact]
    public void ProductoPresentacion_and_ProductoTipo_save_search_and_refuse_a_repeated_description()
    {
        string k = TestDb.Unique("Pps");
        CatalogsFtoZTests.Session();
        var pp = new clsMELVIFEN_Cat_ProductoPresentacion { BasedeDatos = Db, ID_PersonaUsuario = 1, Pps_Descripcion = k + "a" };
        // Saves return plain text; this string means success, any other is a refusal message.
        Assert.Equal("Registro Guardado con Exito!", pp.GuardarProductoPresentacion());
        pp.Pps_Descripcion = k + "b";
        Assert.Equal("Registro Guardado con Exito!", pp.GuardarProductoPresentacion());
        pp.Pps_Descripcion = k;
        // CargaProductosPresentacion returns typed objects filtered by the description prefix, not
        // a data set.
        Assert.Equal(new[] { k + "a", k + "b" }, pp.CargaProductosPresentacion().Select(x => x.Pps_Descripcion).OrderBy(x => x).ToArray());
        Assert.Equal(2, CatalogsFtoZTests.Col(pp.CargaCombo(), "Pps_Descripcion", k).Length);
        pp.Pps_Descripcion = k + "b";
        // The exact description k+"b" leaves a single object, whose id is used for the load below.
        int idB = pp.CargaProductosPresentacion().Single().ID_ProductoPresentacion;
        Assert.Equal(k + "b", new clsMELVIFEN_Cat_ProductoPresentacion().CargaProductoPresentacion(idB).Pps_Descripcion);
        pp.Pps_Descripcion = k + "a";
        Assert.Equal("Ya existe la presentacion " + k + "a", pp.GuardarProductoPresentacion());

        var pt = new clsMELVIFEN_Cat_ProductoTipo { BasedeDatos = Db, ID_PersonaUsuario = 1, Pit_Descripcion = k + "a" };
        Assert.Equal("Registro Guardado con Exito!", pt.GuardaProductoTipo());
        pt.Pit_Descripcion = k + "b";
        Assert.Equal("Registro Guardado con Exito!", pt.GuardaProductoTipo());
        pt.Pit_Descripcion = k;
        Assert.Equal(new[] { k + "a", k + "b" }, pt.CargaProductosTipo().Select(x => x.Pit_Descripcion).OrderBy(x => x).ToArray());
        Assert.Equal(2, CatalogsFtoZTests.Col(pt.CargaCombo(), "Pit_Descripcion", k).Length);
        pt.Pit_Descripcion = k + "b";
        var tipoB = pt.CargaProductosTipo().Single();
        // an edit of the type (its id is sent) renames it instead of adding another
        tipoB.Pit_Descripcion = k + "c";
        // The loaded object carries its id, so this save renames k+"b" to k+"c" instead of adding
        // a row.
        Assert.Equal("Registro Guardado con Exito!", tipoB.GuardaProductoTipo());
        Assert.Equal(k + "c", new clsMELVIFEN_Cat_ProductoTipo().CargaProductoTipo(tipoB.ID_ProductoTipo).Pit_Descripcion);
        pt.Pit_Descripcion = k + "a";
        // The repeated description k+"a" is refused with this message.
        Assert.Equal("Ya existe el tipo " + k + "a", pt.GuardaProductoTipo());
    }
}
