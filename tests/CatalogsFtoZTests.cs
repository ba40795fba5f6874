/*
 * Exercises catalog classes F to Z the way a page calls them, against the shared account database.
 * Each test seeds rows whose text starts with a fresh key from TestDb.Unique and asserts only on
 * rows carrying that key, so rows left by other tests or earlier runs don't change the counts. Col
 * is the common filter: it reads one column of one result table, keeps the values starting with
 * the key and sorts them, so expected arrays can be written in order. Session prepares the web
 * request for classes that take their database from the session instead of a property, and it must
 * run before those calls.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Xunit;

/// <summary>Catalogs F..Z (clsMELVIFEN_Cat_Fabricante ... _ViaComunicacion), each called as a page would call it.</summary>
public class CatalogsFtoZTests
{
    /// <summary>
    /// Database that every test in these files writes to; the other test classes reuse it through
    /// this constant.
    /// </summary>
    internal const string Db = "FH_RENVEVEL";

    /// <summary>The web request a page runs in, with Session["sBase"] = the account database, as the sign-in leaves it.</summary>
    internal static void Session(string db = Db) => TestDb.Session(db);

    /// <summary>The values of a column of the first table whose text starts with the test's key.</summary>
    internal static string[] Col(DataSet ds, string col, string key, int table = 0) =>
        ds.Tables[table].Rows.Cast<DataRow>().Select(r => r[col].ToString()).Where(s => s.StartsWith(key)).OrderBy(s => s).ToArray();

    static void Ins(string table, string col, params string[] values)
    {
        foreach (var v in values) TestDb.Query(Db, "INSERT INTO " + table + " (" + col + ") VALUES (@p0)", v);
    }

    [Fact]
    public void Fabricante_and_Marca_combos_list_the_users_rows()
    {
        string k = TestDb.Unique("Fab");
        // Random owner id in 100000..899999, so the user filter below sees only this test's rows;
        // user + 1 serves as a second owner.
        int user = new Random().Next(100000, 900000);
        // Binds @p0 = k+"a", @p1 = k+"b", @p2 = user, @p3 = user + 1: two rows for user and a
        // third k+"a" row for the other owner.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Fabricante (Fab_Descripcion, ID_PersonaUsuario) VALUES (@p0, @p2), (@p1, @p2), (@p0, @p3)", k + "a", k + "b", user, user + 1);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Marca (Mar_Descripcion, ID_PersonaUsuario) VALUES (@p0, @p2), (@p1, @p2), (@p0, @p3)", k + "a", k + "b", user, user + 1);
        // With no ID_PersonaUsuario set, all three keyed rows come back, so the user filter only
        // applies when an owner is given.
        Assert.Equal(3, Col(new clsMELVIFEN_Cat_Fabricante { BasedeDatos = Db }.CargaCombo(), "Fab_Descripcion", k).Length);
        // With the owner set, only that owner's two rows remain; the duplicate k+"a" of user + 1
        // is dropped.
        Assert.Equal(new[] { k + "a", k + "b" }, Col(new clsMELVIFEN_Cat_Fabricante { BasedeDatos = Db, ID_PersonaUsuario = user }.CargaCombo(), "Fab_Descripcion", k));
        Assert.Equal(new[] { k + "a", k + "b" }, Col(new clsMELVIFEN_Cat_Marca { BasedeDatos = Db, ID_PersonaUsuario = user }.CargaCombo(), "Mar_Descripcion", k));
    }

    [Fact]
    public void Simple_combos_return_their_rows()
    {
        string k = TestDb.Unique("Cmb");
        Ins("MELVIFEN_FormaPago", "Fop_Descripcion", k + "1", k + "2");
        Ins("MELVIFEN_Parentesco", "Par_Descripcion", k + "1", k + "2");
        Ins("MELVIFEN_NivelCombustible", "Nic_Descripcion", k + "1", k + "2");
        Assert.Equal(2, Col(new clsMELVIFEN_Cat_FormaPago { BasedeDatos = Db }.CargaCombo(), "Fop_Descripcion", k).Length);
        Assert.Equal(2, Col(new clsMELVIFEN_Cat_Parentesco { BasedeDatos = Db }.CargaCombo(), "Par_Descripcion", k).Length);
        // NivelCombustible is built without BasedeDatos, so it depends on the session prepared
        // here, unlike the two catalogs above.
        Session();
        Assert.Equal(2, Col(new clsMELVIFEN_Cat_NivelCombustible().CargaCombo(), "Nic_Descripcion", k).Length);
    }

    [Fact]
    public void ManifiestoTipo_consulta_filters_by_name_and_id()
    {
        string k = TestDb.Unique("Mat");
        Ins("MELVIFEN_ManifiestoTipo", "Mat_Nombre", k + "a", k + "b");
        // ManifiestoTipo spells its property BaseDeDatos; a name of k matches both rows, so the
        // name filter is a prefix match.
        var mt = new clsMELVIFEN_Cat_ManifiestoTipo { BaseDeDatos = Db, Mat_Nombre = k };
        DataSet ds = mt.Consulta();
        Assert.Equal(2, Col(ds, "Mat_Nombre", k).Length);
        mt.Mat_Nombre = k + "b";
        // Narrowing the name to k+"b" yields a single row, so Rows[0] is that row's id.
        int id = Convert.ToInt32(mt.Consulta().Tables[0].Rows[0]["ID_ManifiestoTipo"]);
        // The name is cleared so the id is the only filter; Col with an empty key keeps every
        // returned row, and exactly one is expected.
        mt.Mat_Nombre = null; mt.ID_ManifiestoTipo = id;
        Assert.Equal(new[] { k + "b" }, Col(mt.Consulta(), "Mat_Nombre", ""));
    }

    [Fact]
    public void MaterialPeligroso_saves_searches_and_refuses_a_repeated_name()
    {
        string k = TestDb.Unique("Mp");
        var mp = new clsMELVIFEN_Cat_MaterialPeligroso { BasedeDatos = Db, ID_PersonaUsuario = 1, MatP_Nombre = k + "a" };
        // A successful save reports Error "0" in the first row of the first table.
        Assert.Equal("0", mp.GuardaMaterialPeligroso().Tables[0].Rows[0]["Error"].ToString());
        mp.MatP_Nombre = k + "b";
        Assert.Equal("0", mp.GuardaMaterialPeligroso().Tables[0].Rows[0]["Error"].ToString());
        mp.MatP_Nombre = k;
        Assert.Equal(2, Col(mp.CargaGrid(), "MatP_Nombre", k).Length);
        mp.MatP_Nombre = k + "b";
        DataTable one = mp.CargaGrid().Tables[0];
        Assert.Single(one.Rows);
        mp.ID_MaterialPeligroso = Convert.ToInt32(one.Rows[0]["ID_MaterialPeligroso"]);
        Assert.Equal(k + "b", mp.CargaDatos().Tables[0].Rows[0]["MatP_Nombre"]);
        // The combo still returns both keyed rows while the id and name point at k+"b", so it
        // ignores those filters.
        Assert.Equal(2, Col(mp.CargaCombo(), "MatP_Nombre", k).Length);
        // Resetting the id to 0 makes this a new insert, and reusing k+"a" must be refused with
        // Error "1" and the message below.
        mp.ID_MaterialPeligroso = 0; mp.MatP_Nombre = k + "a";
        DataRow r = mp.GuardaMaterialPeligroso().Tables[0].Rows[0];
        Assert.Equal("1", r["Error"].ToString());
        Assert.Equal("Ya existe el material " + k + "a", r["ErrorDesc"]);
    }

    [Fact]
    public void Menu_reportes_lists_the_pages_and_filters_by_description()
    {
        string k = TestDb.Unique("Rep");
        // The third row has no URL, unlike the two rows whose URLs sit under informes/.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Menu (Men_Descripcion, Men_URL) VALUES (@p0, 'informes/a.aspx'), (@p1, 'informes/b.aspx'), (@p2, NULL)", k + "a", k + "b", k + "c");
        var m = new clsMELVIFEN_Cat_Menu { BasedeDatos = Db, Men_Descripcion = k };
        // Only the two rows with a URL are listed; the NULL-URL row k+"c" is left out even though
        // its description matches.
        Assert.Equal(new[] { k + "a", k + "b" }, Col(m.MuestraMenuReportes(), "Men_Descripcion", k));
        m.Men_Descripcion = k + "b";
        Assert.Equal(new[] { k + "b" }, Col(m.MuestraMenuReportes(), "Men_Descripcion", k));
    }

    [Fact]
    public void Moneda_combos_list_currencies_and_the_invoicing_ones()
    {
        string k = TestDb.Unique("Mon");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Moneda (Mon_Descripcion, Mon_Facturacion) VALUES (@p0, 1), (@p1, 0)", k + "a", k + "b");
        var m = new clsMELVIFEN_Cat_Moneda { BasedeDatos = Db, ID_PersonaUsuario = 1 };
        Assert.Equal(2, Col(m.CargaCombo(), "Mon_Descripcion", k).Length);
        // Only k+"a", stored with Mon_Facturacion 1, is an invoicing currency.
        Assert.Equal(new[] { k + "a" }, Col(m.CargaComboMonedasFacturacion(), "Mon_Descripcion", k));
    }

    [Fact]
    public void Municipio_combo_lists_the_states_municipalities()
    {
        string k = TestDb.Unique("Mun");
        int edo = new Random().Next(100000, 900000);
        // Two municipalities under state edo and one under edo + 1; the combo must return only the
        // first two.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Municipios (ID_Pais, ID_Estados, Mun_Descripcion) VALUES ('MEX', @p2, @p0), ('MEX', @p2, @p1), ('MEX', @p3, @p0)", k + "a", k + "b", edo, edo + 1);
        var m = new clsMELVIFEN_Cat_Municipio { BasedeDatos = Db, ID_Pais = "MEX", ID_Estados = edo };
        Assert.Equal(new[] { k + "a", k + "b" }, Col(m.CargaCombo(), "Mun_Descripcion", k));
    }
}
