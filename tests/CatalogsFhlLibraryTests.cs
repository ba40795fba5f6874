/*
 * Exercises the catalog classes against the FH_RENVEVEL database by setting their properties and
 * then calling their query, combo and save methods, the way calling code would. Each test writes
 * its rows either directly through TestDb.Query or through the class's own save method. It tags
 * the text with a prefix k from TestDb.Unique, so prefix filters and the Count helper pick out
 * only that test's rows. Save methods report their outcome in one of two ways: in the first row of
 * the last returned table (Error, ErrorDesc and new ids), or through a bool plus a message
 * property.
 */
using System;
using System.Data;
using Xunit;
using static CatalogsFhlTests;

/// <summary>The classes of FH_Library.cs.</summary>
public class CatalogsFhlLibraryTests
{
    const string Db = "FH_RENVEVEL";

    [Fact]
    public void CargaObjetos_combos_by_type_and_feature_flags_from_GestionParametro()
    {
        string k = TestDb.Unique("O");
        int t = Num();
        // Writes two rows in group 'O' and one in group 'E', all of type t, so the combos below
        // can be told apart by what they return.
        TestDb.Query(Db, "INSERT INTO FHL_CargaObjetos (Obj_Grupo, Obj_Tipo, ID_Objeto, Obj_Descripcion) VALUES ('O', @p0, '1', @p1), ('O', @p0, '2', @p2), ('E', @p0, '1', @p3)",
            t, k + "a", k + "b", k + "e");
        var o = new clsFHL_CargaObjetos { BasedeDatos = Db, Tipo = t };
        // Both CargaCombo and CargaComboTipoFiltro are expected to return two rows for type t; the
        // single 'E' row is what CargaComboTipoEntrada returns.
        Assert.Equal(2, o.CargaCombo().Tables[0].Rows.Count);
        Assert.Equal(2, o.CargaComboTipoFiltro().Tables[0].Rows.Count);
        Assert.Equal(k + "e", o.CargaComboTipoEntrada().Tables[0].Rows[0]["Obj_Descripcion"]);
        // This test writes no rows of type t+1, so CargaComboTipoCarga must come back with an
        // empty first table.
        o.Tipo = t + 1;
        Assert.Empty(o.CargaComboTipoCarga().Tables[0].Rows);
        Assert.NotNull(o.CargaComboFiltroSeguiminetoRecepcion_SinEntrada().Tables[0]);
        // The test writes no parameter rows, so these two flags follow data already in the
        // database.
        Assert.True(o.FiltroFechasSalida());
        Assert.False(o.InventarioHistoricoDinamico());
    }

    [Fact]
    public void EntidadNegocioDireccion_lists_addresses_and_the_contact_of_one()
    {
        int en = Num();
        TestDb.Query(Db, "INSERT INTO FHL_EntidadNegocioDireccion (ID_EntidadNegocio, End_Calle, End_contacto) VALUES (@p0, 'Calle 1', 'Ana'), (@p0, 'Calle 2', 'Luis')", en);
        var d = new clsFHL_CatEntidadNegocioDireccion { BasedeDatos = Db, ID_EntidadNegocio = en, Tipo = 1 };
        var rows = d.ConsultaEntidadNegocioDireccion().Tables[0];
        Assert.Equal(2, rows.Rows.Count);
        // DataTable.Select finds the 'Calle 2' row to learn its generated id. Tipo 2 then asks for
        // that single address, where Tipo 1 asked for the whole list of the entity.
        d.ID_EntidadNegocioDireccion = Convert.ToInt32(rows.Select("End_Calle = 'Calle 2'")[0]["ID_EntidadNegocioDireccion"]);
        d.Tipo = 2;
        Assert.Equal("Luis", d.ConsultaEntidadNegocioDireccion().Tables[0].Rows[0]["End_contacto"]);
    }

    [Fact]
    public void Aduana_search_filters_by_name_and_key_section()
    {
        string k = TestDb.Unique("A");
        TestDb.Query(Db, "INSERT INTO FHL_Aduana (Adu_Clave, Adu_Seccion, Adu_Nombre) VALUES ('470', '0', @p0), ('471', '1', @p1)", k + "a", k + "b");
        // An empty ClaveSeccion leaves only the name prefix as a filter, so both rows match.
        var a = new clsFHL_Cat_Aduana { BasedeDatos = Db, Adu_Nombre = k, ClaveSeccion = "" };
        Assert.Equal(2, a.BuscaAduana().Tables[0].Rows.Count);
        // '4711' is key '471' followed by section '1', which matches only the second row; the next
        // two asserts confirm both its name and that it is alone.
        a.ClaveSeccion = "4711";
        Assert.Equal(k + "b", a.BuscaAduana().Tables[0].Rows[0]["Adu_Nombre"]);
        Assert.Single(a.BuscaAduana().Tables[0].Rows);
        // Count keeps only combo rows whose Adu_Nombre starts with k, whatever else the combo
        // holds.
        Assert.Equal(2, Count(a.CargaCombo(), "Adu_Nombre", k));
    }

    [Fact]
    public void Almacen_saves_queries_loads_combos_and_refuses_a_duplicate()
    {
        string k = TestDb.Unique("W");
        var a = new clsFHL_Cat_Almacen { BasedeDatos = Db, OptWeb = 1, ID_EntidadNegocio = "0", ID_PersonaUsuario = 1, Alm_Descripcion = k + "a", Alm_Clave = "A1", Alm_DiferenciaZonaHoraria = -6 };
        // The first save returns the new ID_Almacen in the last table; it is kept for CargaAlmacen
        // at the end.
        int id = Convert.ToInt32(Last(a.GuardaAlmacen())["ID_Almacen"]);
        a.Alm_Descripcion = k + "b";
        // Every GuardaAlmacen call saves again. This call stores k+'b' with Error '0', and the
        // next call repeats k+'b' to reach the duplicate check.
        Assert.Equal("0", Last(a.GuardaAlmacen())["Error"].ToString());
        Assert.Equal("Ya existe un almacen con esa descripcion.", Last(a.GuardaAlmacen())["ErrorDesc"]);
        var q = new clsFHL_Cat_Almacen { BasedeDatos = Db, Alm_Descripcion = k };
        // Prefix k matches both descriptions, while k+'a' further down matches only the first.
        Assert.Equal(2, q.ConsultaAlmacen().Tables[0].Rows.Count);
        Assert.Equal(2, Count(q.CargaCombo(), "Alm_Descripcion", k));
        Assert.Equal(2, Count(q.CargaComboGlobal(), "Alm_Descripcion", k));
        q.Alm_Descripcion = k + "a";
        Assert.Single(q.ConsultaAlmacen().Tables[0].Rows);
        q.ID_Almacen = id;
        // The -6 time zone offset from the first save is read back and compared as a double.
        Assert.Equal(-6.0, Convert.ToDouble(q.CargaAlmacen().Tables[0].Rows[0]["Alm_DiferenciaZonaHoraria"]));
    }

    [Fact]
    public void Area_saves_queries_and_refuses_a_duplicate_with_the_procedure_message()
    {
        string k = TestDb.Unique("R");
        var a = new clsFHL_Cat_Area { BaseDeDatos = Db, ID_PersonaUsuario = 1, Are_Nombre = k + "a" };
        // MensajeDeResultado is the failure text, so a refused save shows its reason.
        Assert.True(a.Guarda(), a.MensajeDeResultado);
        a.Are_Nombre = k + "b";
        Assert.True(a.Guarda(), a.MensajeDeResultado);
        // The third save repeats k+'b' and must return false with the procedure's message.
        Assert.False(a.Guarda());
        Assert.Equal("Ya existe un area con ese nombre.", a.MensajeDeResultado);
        var q = new clsFHL_Cat_Area { BaseDeDatos = Db, Are_Nombre = k };
        Assert.Equal(2, q.Consulta().Tables[0].Rows.Count);
        q.Are_Nombre = k + "a";
        Assert.Single(q.Consulta().Tables[0].Rows);
    }

    [Fact]
    public void Capacitacion_saves_searches_combo_and_refuses_a_duplicate_key()
    {
        string k = TestDb.Unique("K");
        var c = new clsFHL_Cat_Capacitacion { BasedeDatos = Db, Cap_Clave = k + "a", Cap_Descripcion = k + " uno" };
        // Error '0' in the last table marks a save that went through.
        Assert.Equal("0", Last(c.GuardaCapacitacion())["Error"].ToString());
        c.Cap_Clave = k + "b"; c.Cap_Descripcion = k + " dos";
        Assert.Equal("0", Last(c.GuardaCapacitacion())["Error"].ToString());
        // Repeats key k+'b' from the second save, so the duplicate text comes back in ErrorDesc.
        Assert.Equal("Ya existe una capacitacion con esa clave.", Last(c.GuardaCapacitacion())["ErrorDesc"]);
        var q = new clsFHL_Cat_Capacitacion { BasedeDatos = Db, Cap_Clave = k };
        Assert.Equal(2, q.CargaCapacitacion().Tables[0].Rows.Count);
        Assert.Equal(2, Count(q.CargaComboCapacitacion(), "Cap_Descripcion", k));
        q.Cap_Clave = k + "a";
        Assert.Single(q.CargaCapacitacion().Tables[0].Rows);
    }
}
