/*
 * Runs the business-entity catalog classes against the shared test database, one test per class,
 * and checks that each saves, searches and refuses the repeat its own message names. Each test
 * takes a fresh key from TestDb.Unique and puts it at the front of every name, street or reference
 * it writes. Each count it asserts therefore covers only that run's rows. Rows the classes cannot
 * create here, such as groups, types and AX keys, go in by direct SQL first. Saved entities feed
 * the address tests, and saved addresses feed the area test.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>Business entities, their addresses, address areas, groups and types.</summary>
public class CatalogsCtoEEntidadTests
{
    /// <summary>
    /// The database name and the Mine row filter both come from CatalogsCtoETests, so all catalog
    /// test classes hit the same database.
    /// </summary>
    const string Db = CatalogsCtoETests.Db;
    static DataRow[] Mine(DataSet ds, string col, string key) => CatalogsCtoETests.Mine(ds, col, key);

    /// <summary>
    /// Saves a minimal entity under the given name and returns its new ID_EntidadNegocio, which the
    /// address tests need as a parent; a failed save stops the test with the class's own message.
    /// </summary>
    static int NuevaEntidad(string nombre)
    {
        var e = new clsMELVIFEN_Cat_EntidadNegocio { BasedeDatos = Db, Tipo = 1, Ene_RazonSocial = nombre, ID_PersonaUsuario = 1 };
        Assert.True(e.Guarda(), e.MensajeDeResultado);
        // The new id is read from the row LastRow returns after Guarda, not from a property of the
        // entity object.
        return Convert.ToInt32(e.LastRow()["ID_EntidadNegocio"]);
    }

    [Fact]
    public void EntidadNegocio_saves_both_ways_searches_by_name_group_and_AX_key_and_refuses_a_repeated_reference()
    {
        string u = TestDb.Unique("EN");
        // The group is created by SQL and its id read back by its unique name, because the insert
        // itself returns no id.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EntidadNegocioGrupo (Eng_Nombre) VALUES (@p0)", u);
        int g = Convert.ToInt32(TestDb.Query(Db, "SELECT ID_EntidadNegocioGrupo FROM MELVIFEN_EntidadNegocioGrupo WHERE Eng_Nombre = @p0", u).Rows[0][0]);
        // This entity carries reference u+"R1" and group g; the same reference is reused further
        // down to provoke the refusal.
        var e = new clsMELVIFEN_Cat_EntidadNegocio { BasedeDatos = Db, Tipo = 1, ID_PersonaUsuario = 1,
            Ene_RazonSocial = u + " uno", Ene_Referencia = u + "R1", ID_EntidadNegocioGrupo = g };
        Assert.True(e.Guarda(), e.MensajeDeResultado);
        // The second entity has no group and no reference, so only the first can match the group
        // searches.
        var p = new clsMELVIFEN_Cat_EntidadNegocio { BasedeDatos = Db, Tipo = 1, ID_PersonaUsuario = 1, Ene_RazonSocial = u + " dos" };
        Assert.Equal(0, Convert.ToInt32(p.EntidadNegocio().Tables[0].Rows[0]["Error"]));    // the positional save

        var q = new clsMELVIFEN_Cat_EntidadNegocio { BasedeDatos = Db, Tipo = 1, Ene_RazonSocial = u };
        // The name u is the prefix of both " uno" and " dos", so the count of 2 holds only if
        // CargaCombo matches by part of the name.
        Assert.Equal(2, q.CargaCombo().Tables[0].Rows.Count);
        q.ID_EntidadNegocioGrupo = g;
        // Group searches can return other groups' rows too, so rows are narrowed to this run's
        // prefix before expecting " uno" alone.
        Assert.Equal(u + " uno", Assert.Single(q.CargaComboPorGrupo().Tables[0].Rows.Cast<DataRow>().Where(r => r["Ene_RazonSocial"].ToString().StartsWith(u)))["Ene_RazonSocial"]);
        Assert.Equal(u + " uno", Assert.Single(q.EntidadNegocioxGrupo().Tables[0].Rows.Cast<DataRow>().Where(r => r["Ene_RazonSocial"].ToString().StartsWith(u)))["Ene_RazonSocial"]);
        // The AX key is written straight into ID_AxClienteContable of " dos";
        // buscaPorClaveContable must then match Ene_ClaveAx against that column.
        TestDb.Query(Db, "UPDATE MELVIFEN_EntidadNegocio SET ID_AxClienteContable = @p0 WHERE Ene_RazonSocial = @p1", u, u + " dos");
        q.Ene_ClaveAx = u;
        Assert.Equal(u + " dos", Assert.Single(q.buscaPorClaveContable().Tables[0].Rows.Cast<DataRow>())["Ene_RazonSocial"]);

        var d = new clsMELVIFEN_Cat_EntidadNegocio { BasedeDatos = Db, Tipo = 1, Ene_RazonSocial = u + " tres", Ene_Referencia = u + "R1" };
        // Guarda returns false and leaves the reason in MensajeDeResultado, quoting the reference
        // that is already taken.
        Assert.False(d.Guarda());
        Assert.Equal("La referencia " + u + "R1 ya pertenece a otra entidad.", d.MensajeDeResultado);
    }

    [Fact]
    public void EntidadNegocioDireccion_saves_as_the_order_page_does_searches_and_refuses_an_address_without_entity()
    {
        string u = TestDb.Unique("ED");
        int ent = NuevaEntidad(u);
        // Each street also makes the reference: " Reforma 1" gives End_Referencia u+"Reforma 1",
        // trimmed, without the space the street keeps.
        foreach (var calle in new[] { " Reforma 1", " Insurgentes 2" })
        {
            // MELVIFEN_Prc_OrdenSalidaCabEditEs.guardaEntidadNegocioDireccion
            var a = new clsMELVIFEN_Cat_EntidadNegocioDireccion { BaseDeDatos = Db, ID_Persona = 1, ID_PersonaUsuario = 1, ID_EntidadNegocio = ent,
                ID_Pais = "MEX", End_Pais = "MEX", End_Calle = u + calle, End_Contacto = "Ana", End_CP = "06000", End_Referencia = u + calle.Trim() };
            Assert.True(a.Guarda(), a.MensajeDeResultado);
            // Guarda alone leaves ID_EntidadNegocioDireccion unset; asignaValores fills it from
            // the save, which the next assertion checks.
            a.asignaValores();
            Assert.True(a.ID_EntidadNegocioDireccion > 0);
        }
        // The class has both BaseDeDatos and BasedeDatos; saves here set the first and queries the
        // second. An empty street lists every address of the entity.
        var q = new clsMELVIFEN_Cat_EntidadNegocioDireccion { BasedeDatos = Db, ID_EntidadNegocio = ent, End_Calle = "" };
        Assert.Equal(2, q.ConsultaEntidadNegocioDireccion().Tables[0].Rows.Count);
        // A street fragment narrows to the one address whose street contains it.
        q.End_Calle = "Insurgentes";
        Assert.Equal(u + " Insurgentes 2", Assert.Single(q.ConsultaEntidadNegocioDireccion().Tables[0].Rows.Cast<DataRow>())["End_Calle"]);
        q.End_Referencia = u + "Reforma 1";
        Assert.Equal(u + " Reforma 1", Assert.Single(q.buscaPorReferencia().Tables[0].Rows.Cast<DataRow>())["End_Calle"]);

        // the positional save, with an AX key, then the search by AX key
        var p = new clsMELVIFEN_Cat_EntidadNegocioDireccion { BasedeDatos = Db, OptWeb = 1, ID_EntidadNegocio = ent, ID_Estatus = 1, ID_Pais = "MEX",
            End_Calle = u + " Juarez 3", End_CP = "", End_Telefono = "", End_Telefono2 = "", End_Telefono3 = "", End_NoCelular = "", End_Fax = "",
            End_Contacto = "", End_Contacto2 = "", End_Contacto3 = "", End_Email = "", End_Referencia = "", End_Pais = "", End_Estado = "",
            End_Ciudad = "", End_Colonia = "", End_Numero = "", End_ContactoTerciado = "", End_Area = "", End_ZonaCliente = "", End_ClaveAx = u };
        // The positional save takes every text field, so each is set to an empty string;
        // End_ClaveAx = u is what the following search looks for.
        Assert.Equal(0, Convert.ToInt32(p.EntidadNegocioDireccion().Tables[0].Rows[0]["Error"]));
        // The AX-key search also needs the entity name, here u, the name NuevaEntidad saved.
        p.Ene_RazonSocial = u;
        Assert.Equal(u + " Juarez 3", Assert.Single(p.ConsultaEntidadNegocioDireccionClaveAx().Tables[0].Rows.Cast<DataRow>())["End_Calle"]);

        var sin = new clsMELVIFEN_Cat_EntidadNegocioDireccion { BaseDeDatos = Db, ID_Pais = "MEX", End_Calle = u + " sin entidad" };
        // With no ID_EntidadNegocio set, the save is refused before any address is written.
        Assert.False(sin.Guarda());
        Assert.Equal("La entidad de negocio no existe.", sin.MensajeDeResultado);
    }

    [Fact]
    public void EntidadNegocioDireccionArea_saves_searches_and_refuses_an_area_twice_on_one_address()
    {
        string u = TestDb.Unique("EA");
        int ent = NuevaEntidad(u);
        var a = new clsMELVIFEN_Cat_EntidadNegocioDireccion { BaseDeDatos = Db, ID_EntidadNegocio = ent, End_Calle = u };
        Assert.True(a.Guarda(), a.MensajeDeResultado);
        a.asignaValores();
        // One area object is reused for both saves; only ID_Area changes between them.
        var ar = new clsMELVIFEN_Cat_EntidadNegocioDireccionArea { BaseDeDatos = Db, ID_Entidadnegocio = ent,
            ID_EntidadNegocioDireccion = a.ID_EntidadNegocioDireccion, ID_PersonaUsuario = 1 };
        foreach (int area in new[] { 11, 12 })
        {
            ar.ID_Area = area;
            Assert.True(ar.Guarda(), ar.MensajeDeResultado);
        }
        // ID_Area 0 lists every area of the address; a nonzero value narrows to that area.
        ar.ID_Area = 0;
        Assert.Equal(2, ar.Consulta().Tables[0].Rows.Count);
        ar.ID_Area = 12;
        Assert.Single(ar.Consulta().Tables[0].Rows);
        // The object still holds area 12 on the same address, so this save repeats an existing
        // pair.
        Assert.False(ar.Guarda());
        Assert.Equal("El área ya está asignada a la dirección.", ar.MensajeDeResultado);
    }

    [Fact]
    public void EntidadNegocioGrupo_saves_searches_and_refuses_a_repeated_name()
    {
        string u = TestDb.Unique("EG");
        var g = new clsMELVIFEN_Cat_EntidadNegocioGrupo { BasedeDatos = Db, ID_PersonaUsuario = 1 };
        foreach (var k in new[] { " norte", " sur" })
        {
            g.Eng_Nombre = u + k;
            // GuardaMaterialPeligroso is the group's save; its result row has Error 0 on success.
            Assert.Equal(0, Convert.ToInt32(g.GuardaMaterialPeligroso().Tables[0].Rows[0]["Error"]));
        }
        Assert.Equal(2, g.CargaGrid(u).Tables[0].Rows.Count);
        Assert.Equal(2, Mine(g.CargaCombo(), "Eng_Nombre", u).Length);
        // The search text goes in Eng_Descripcion, yet it must find the group whose name is u+"
        // sur".
        g.Eng_Descripcion = u + " sur"; g.TipoBusqueda = 0;
        var sur = Assert.Single(g.CargaEntidadNegocioGrupo().Tables[0].Rows.Cast<DataRow>());
        g.ID_EntidadNegocioGrupo = Convert.ToInt32(sur["ID_EntidadNegocioGrupo"]);
        Assert.Equal(u + " sur", g.CargaDatos().Tables[0].Rows[0]["Eng_Nombre"]);
        // The id goes back to 0 before saving, so this is a new group that repeats " norte", not
        // an edit of " sur".
        g.ID_EntidadNegocioGrupo = 0; g.Eng_Nombre = u + " norte";
        var r = g.GuardaMaterialPeligroso().Tables[0].Rows[0];
        Assert.Equal(1, Convert.ToInt32(r["Error"]));
        Assert.Equal("El grupo " + u + " norte ya existe.", r["ErrorDesc"]);
    }

    [Fact]
    public void EntidadNegocioTipo_filters_by_name_and_id()
    {
        string u = TestDb.Unique("ET");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EntidadNegocioTipo (Ent_Nombre) VALUES (@p0), (@p1)", u + " cliente", u + " proveedor");
        var t = new clsMELVIFEN_Cat_EntidadNegocioTipo { BasedeDatos = Db, Ent_Nombre = u };
        var both = t.CargaEntidadNegocioTipo().Tables[0];
        Assert.Equal(2, both.Rows.Count);
        t.Ent_Nombre = "";
        // With the name cleared, only the id filters; the id is found in the earlier result with
        // DataTable.Select.
        t.ID_EntidadNegocioTipo = Convert.ToInt32(both.Select("Ent_Nombre = '" + u + " proveedor'")[0]["ID_EntidadNegocioTipo"]);
        Assert.Equal(u + " proveedor", Assert.Single(t.CargaEntidadNegocioTipo().Tables[0].Rows.Cast<DataRow>())["Ent_Nombre"]);
    }
}
