/*
 * Runs the station, state, marital-status, status, status-type, exam and accounting-entity catalog
 * classes against the shared database, one test per class. Each test makes its own unique key and
 * filters or counts only rows carrying it. Setup rows go in by direct SQL when the class under
 * test only reads. Saves report through a result table whose Error is 0 on success and 1 with an
 * ErrorDesc text on refusal. Some classes report through a boolean and a Resultado table instead.
 * DosEstados builds a private country with two states and two cities, which both state tests read.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>Production stations, states, marital status, statuses, exams, accounting entities.</summary>
public class CatalogsCtoEEstadoTests
{
    const string Db = CatalogsCtoETests.Db;
    static DataRow[] Mine(DataSet ds, string col, string key) => CatalogsCtoETests.Mine(ds, col, key);

    [Fact]
    public void EstacionProduccion_saves_searches_and_refuses_a_repeated_key()
    {
        string u = TestDb.Unique("EP");
        // One station object is reused for both saves; key and description change each time round.
        var s = new clsMELVIFEN_Cat_EstacionProduccion { DataBase = Db, ID_LineaProduccion = 3, ID_PersonaUsuario = 1 };
        foreach (var k in new[] { "A", "B" })
        {
            s.Esp_Clave = u + k; s.Esp_Descripcion = "Estacion " + k;
            // This class's Guarda returns only a boolean; the refusal text is read from Resultado
            // further down.
            Assert.True(s.Guarda());
        }
        var q = new clsMELVIFEN_Cat_EstacionProduccion { DataBase = Db, Esp_Clave = u };
        Assert.Equal(2, q.CargaDatos().Tables[0].Rows.Count);
        q.Esp_Clave = u + "B";
        Assert.Single(q.CargaDatos().Tables[0].Rows);
        // s still holds the key u+"B" from the last loop pass, so this save repeats an existing
        // key.
        Assert.False(s.Guarda());
        Assert.Equal("La estación " + u + "B ya existe.", s.Resultado.Tables[0].Rows[0]["ErrorDesc"]);
    }

    [Fact]
    public void EstacionProduccionPersona_assigns_loads_transfers_and_refuses_a_second_assignment()
    {
        string u = TestDb.Unique("PP");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EstacionProduccion (Esp_Clave) VALUES (@p0), (@p1)", u + "1", u + "2");
        // Ordering by key makes the first row u+"1" and the second u+"2", so e1 and e2 are known
        // apart.
        var est = TestDb.Query(Db, "SELECT ID_EstacionProduccion FROM MELVIFEN_EstacionProduccion WHERE Esp_Clave LIKE CONCAT(@p0, '%') ORDER BY Esp_Clave", u);
        int e1 = Convert.ToInt32(est.Rows[0][0]), e2 = Convert.ToInt32(est.Rows[1][0]);
        // Random.Next excludes its upper bound, so p1 falls in 100000000..199999999; high random
        // ids keep these persons apart from other runs, since a person may sit at only one
        // station.
        int p1 = new Random().Next(100000000, 200000000), p2 = p1 + 1;
        // The assignment time is given as day-first text; the read-back below expects the same day
        // and hour as a DateTime.
        var a = new clsMELVIFEN_Cat_EstacionProduccionPersona { BasedeDatos = Db, ID_EstacionProduccion = e1, ID_PersonaUsuario = 1, FechaAsignacion = "31/12/2024 10:00" };
        foreach (int p in new[] { p1, p2 })
        {
            a.ID_Persona = p;
            Assert.Equal(0, Convert.ToInt32(a.GuardaEstacionProduccionPersona().Tables[0].Rows[0]["Error"]));
        }
        var q = new clsMELVIFEN_Cat_EstacionProduccionPersona { BasedeDatos = Db, ID_EstacionProduccion = e1 };
        var rows = q.CargaDatos().Tables[0];
        Assert.Equal(2, rows.Rows.Count);
        // Both persons got the same time, so checking the first row suffices whatever the order.
        Assert.Equal(new DateTime(2024, 12, 31, 10, 0, 0), rows.Rows[0]["Epp_FechaAsignacion"]);
        q.ID_Persona = p2;
        Assert.Single(q.CargaDatos().Tables[0].Rows);
        // a still holds p2 at e1, so the second assignment is refused with the message checked
        // next.
        var r = a.GuardaEstacionProduccionPersona().Tables[0].Rows[0];
        Assert.Equal(1, Convert.ToInt32(r["Error"]));
        Assert.Equal("La persona ya está asignada a una estación.", r["ErrorDesc"]);
        a.ID_EstacionProduccion = e2;
        // TranferirPersona moves p2 to e2, which a now names; the new row at e2 is flagged
        // Epp_EsTransferencia = 1.
        Assert.Equal(0, Convert.ToInt32(a.TranferirPersona().Tables[0].Rows[0]["Error"]));
        q.ID_EstacionProduccion = e2;
        Assert.Equal(1, Convert.ToInt32(Assert.Single(q.CargaDatos().Tables[0].Rows.Cast<DataRow>())["Epp_EsTransferencia"]));
    }

    [Fact]
    public void EstacionProduccionPosicion_combo_lists_the_active_positions()
    {
        string u = TestDb.Unique("PO");
        // Two positions have ID_Estatus 1 and one has 2; the combo must return only the first two,
        // in description order.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EstacionProduccionPosicion (Epo_Descripcion, ID_Estatus) VALUES (@p0, 1), (@p1, 1), (@p2, 2)", u + " a", u + " b", u + " baja");
        var rows = Mine(new clsMELVIFEN_Cat_EstacionProduccionPosicion { BasedeDatos = Db }.cargaCombo(), "Epo_Descripcion", u);
        Assert.Equal(new[] { u + " a", u + " b" }, rows.Select(r => r["Epo_Descripcion"].ToString()));
    }

    /// <summary>A country of its own with two states: one in a rate table, with an OnTransit city.</summary>
    static string DosEstados()
    {
        // The first 8 characters of a unique key serve as a country id, so the two states belong
        // to this run alone.
        string pais = TestDb.Unique("").Substring(0, 8);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Estado (ID_Pais, Edo_Descripcion, Edo_EnTabulador) VALUES (@p0, 'Jalisco', 1), (@p0, 'Sonora', 0)", pais);
        // One city per state: the city name ends in the country key and Ciu_OnTransit copies
        // Edo_EnTabulador, so only Guadalajara is OnTransit.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Ciudad (ID_Estado, Ciu_Ciudad, Ciu_Descripcion, Ciu_OnTransit) " +
            "SELECT ID_Estado, IF(Edo_Descripcion = 'Jalisco', CONCAT('Guadalajara ', @p0), CONCAT('Hermosillo ', @p0)), Edo_Descripcion, Edo_EnTabulador " +
            "FROM MELVIFEN_Estado WHERE ID_Pais = @p0", pais);
        return pais;
    }

    [Fact]
    public void Estado_searches_states_and_cities_combos_tariff_states_and_OnTransit_cities()
    {
        string pais = DosEstados();
        var e = new clsMELVIFEN_Cat_Estado { BasedeDatos = Db, ID_Pais = pais };
        Assert.Equal(2, e.CargaEstado().Tables[0].Rows.Count);
        // The fragment "Hermosillo" matches the city "Hermosillo <key>" and yields its state.
        e.Ciu_Ciudad = "Hermosillo";
        Assert.Equal("Sonora", Assert.Single(e.CargaEstadoCiudad().Tables[0].Rows.Cast<DataRow>())["Edo_Descripcion"]);
        e.Ciu_Ciudad = "";
        Assert.Equal(new[] { "Jalisco", "Sonora" }, e.CargaComboEstados().Tables[0].Rows.Cast<DataRow>().Select(r => r["Edo_Descripcion"].ToString()));
        Assert.Equal("Jalisco", Assert.Single(e.EstadoContenidoEnTabulador().Tables[0].Rows.Cast<DataRow>())["Edo_Descripcion"]);
        // The country key is in both city names, so the single row shows the OnTransit filter
        // dropping Hermosillo.
        e.Ciu_Ciudad = pais;
        var ot = Assert.Single(e.ConsultaOnTransit().Tables[0].Rows.Cast<DataRow>());
        Assert.Equal("Guadalajara " + pais, ot["Ciu_Ciudad"]);
    }

    [Fact]
    public void Estados_combo_lists_the_states_of_a_country()
    {
        string pais = DosEstados();
        var rows = new clsMELVIFEN_Cat_Estados { BasedeDatos = Db, ID_Pais = pais }.CargaCombo().Tables[0];
        Assert.Equal(new[] { "Jalisco", "Sonora" }, rows.Rows.Cast<DataRow>().Select(r => r["Edo_Descripcion"].ToString()));
    }

    [Fact]
    public void EstadoCivil_combo_lists_the_active_ones()
    {
        string u = TestDb.Unique("EC");
        // Same pattern as the positions: two with status 1 and one with status 2, listed in order.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EstadoCivil (Escv_Descripcion, ID_Estatus) VALUES (@p0, 1), (@p1, 1), (@p2, 2)", u + " a", u + " b", u + " baja");
        var rows = Mine(new clsMELVIFEN_Cat_EstadoCivil { BasedeDatos = Db }.CargaCombo(), "Escv_Descripcion", u);
        Assert.Equal(new[] { u + " a", u + " b" }, rows.Select(r => r["Escv_Descripcion"].ToString()));
    }

    /// <summary>
    /// Builds a status with every text field set to an empty string, leaving Est_Nombre and
    /// Est_Nombre_ES_US as the given name.
    /// </summary>
    static clsMELVIFEN_Cat_Estatus NuevoEstatus(string nombre) => new clsMELVIFEN_Cat_Estatus { BasedeDatos = Db, ID_PersonaUsuario = 1,
        Est_Nombre = nombre, Est_Nombre_ES_US = nombre, Est_CodigoCliente = "", Est_Grupo = "", Est_Grupo_ES_US = "", Est_CodigoClienteA = "",
        Est_Alias = "", Est_Alias_ES_US = "", Est_Detecta = "", Est_Libera = "" };

    [Fact]
    public void Estatus_saves_loads_combos_and_refuses_a_repeated_name()
    {
        string u = TestDb.Unique("ES");
        foreach (var k in new[] { " abierto", " cerrado" })
            Assert.Equal(0, Convert.ToInt32(NuevoEstatus(u + k).GuardaEstatus().Tables[0].Rows[0]["Error"]));
        var q = NuevoEstatus(u);
        Assert.Equal(2, q.CargaEstatus().Tables[0].Rows.Count);
        q.Est_Nombre = u + " cerrado";
        Assert.Single(q.CargaEstatus().Tables[0].Rows);
        // Est_Combo and ID_Procedimiento are set by SQL: " abierto" lists 1 and 2, " cerrado" only
        // 1.
        TestDb.Query(Db, "UPDATE MELVIFEN_Estatus SET Est_Combo = '1,2', ID_Procedimiento = 77 WHERE Est_Nombre = @p0", u + " abierto");
        TestDb.Query(Db, "UPDATE MELVIFEN_Estatus SET Est_Combo = '1' WHERE Est_Nombre = @p0", u + " cerrado");
        q.Tipo = 1;
        Assert.Equal(2, Mine(q.CargaCombo(), "Est_Nombre", u).Length);
        // With Tipo 2 only " abierto" is returned, as only its Est_Combo lists 2.
        q.Tipo = 2;
        Assert.Equal(u + " abierto", Assert.Single(Mine(q.CargaCombo(), "Est_Nombre", u))["Est_Nombre"]);
        q.ID_Procedimiento = 77;
        Assert.Equal(u + " abierto", Assert.Single(Mine(q.CargaComboXProcedimiento(), "Est_Nombre", u))["Est_Nombre"]);
        // The global combo ignores Tipo and procedure and returns both statuses.
        Assert.Equal(2, Mine(q.CargaComboGlobal(), "Est_Nombre", u).Length);
        var r = NuevoEstatus(u + " abierto").GuardaEstatus().Tables[0].Rows[0];
        Assert.Equal(1, Convert.ToInt32(r["Error"]));
        Assert.Equal("El estatus " + u + " abierto ya existe.", r["ErrorDesc"]);
    }

    [Fact]
    public void EstatusTipo_filters_by_name_and_id()
    {
        string u = TestDb.Unique("TI");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EstatusTipo (Eti_Nombre) VALUES (@p0), (@p1)", u + " orden", u + " guia");
        var t = new clsMELVIFEN_Cat_EstatusTipo { BasedeDatos = Db, Eti_Nombre = u };
        var both = t.CargaCombo().Tables[0];
        Assert.Equal(2, both.Rows.Count);
        t.Eti_Nombre = "";
        // The name is cleared so that only the id found in the first result filters.
        t.ID_EstatusTipo = Convert.ToInt32(both.Select("Eti_Nombre = '" + u + " guia'")[0]["ID_EstatusTipo"]);
        Assert.Equal(u + " guia", Assert.Single(t.CargaCombo().Tables[0].Rows.Cast<DataRow>())["Eti_Nombre"]);
    }

    [Fact]
    public void Examen_saves_searches_combos_and_refuses_a_repeated_key()
    {
        string u = TestDb.Unique("EX");
        var x = new clsMELVIFEN_Cat_Examen { BasedeDatos = Db, ID_PersonaUsuario = 1 };
        foreach (var k in new[] { "1", "2" })
        {
            x.Exa_Clave = u + k; x.Exa_Descripcion = "Examen " + k;
            Assert.Equal(0, Convert.ToInt32(x.GuardaExamen().Tables[0].Rows[0]["Error"]));
        }
        var q = new clsMELVIFEN_Cat_Examen { BasedeDatos = Db, Exa_Clave = u };
        Assert.Equal(2, q.CargaExamen().Tables[0].Rows.Count);
        q.Exa_Clave = u + "2";
        Assert.Single(q.CargaExamen().Tables[0].Rows);
        Assert.Equal(2, Mine(q.CargaComboExamen(), "Exa_Clave", u).Length);
        // x still holds key u+"2" from the loop, so this save repeats it.
        var r = x.GuardaExamen().Tables[0].Rows[0];
        Assert.Equal(1, Convert.ToInt32(r["Error"]));
        Assert.Equal("La clave " + u + "2 ya existe.", r["ErrorDesc"]);
    }

    [Fact]
    public void EntidadCuentaContable_filters_by_name_and_status()
    {
        string u = TestDb.Unique("EC");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EntidadCuentaContable (Enc_Nombre, ID_Estatus) VALUES (@p0, 1), (@p1, 2)", u + " uno", u + " dos");
        // The name is padded with spaces yet still matches both rows, so the search ignores the
        // spaces around the text.
        var c = new Wms_Classes.clsMELVIFEN_Cat_EntidadCuentaContable { BaseDeDatos = Db, Enc_Nombre = " " + u + " " };
        Assert.Equal(2, c.EntidadCuentaContableConsulta().Tables[0].Rows.Count);
        // Adding status 2 narrows the same name search to " dos".
        c.ID_Estatus = 2;
        Assert.Equal(u + " dos", Assert.Single(c.EntidadCuentaContableConsulta().Tables[0].Rows.Cast<DataRow>())["Enc_Nombre"]);
    }
}
