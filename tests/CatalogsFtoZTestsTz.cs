/*
 * Exercises seven catalog classes against the shared test database Db, each test making its rows
 * under a fresh key k. Save methods answer with a DataSet whose last table carries Error and
 * ErrorDesc, read through Last. List methods are checked by passing k to CatalogsFtoZTests.Col,
 * which keeps the comparison to this test's rows. Most tests save twice, list both rows, then
 * repeat a save that the database refuses with a Spanish message. The order of calls in each test
 * matters, because each refusal depends on the rows saved before it.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>Catalogs T..Z: Tasas, TipoOperacion, TipoServicioDistribucion, Transportista, UnidadMedida, ValorGrupo, ViaComunicacion.</summary>
public class CatalogsFtoZTestsTz
{
    const string Db = CatalogsFtoZTests.Db;

    /// <summary>
    /// Takes the first row of the last table, because a save can answer with several result sets
    /// and the Error/ErrorDesc row is in the last one.
    /// </summary>
    static DataRow Last(DataSet ds) => ds.Tables[ds.Tables.Count - 1].Rows[0];

    [Fact]
    public void Tasas_saves_loads_and_refuses_a_repeated_rate_in_the_warehouse()
    {
        string k = TestDb.Unique("Tas");
        // A random warehouse id from 100000 to 899999, since Next's upper bound is exclusive,
        // keeps this run's repeated-rate check apart from rates in other warehouses.
        int alm = new Random().Next(100000, 900000);
        var t = new clsMELVIFEN_Cat_Tasas { BasedeDatos = Db, descripciontasa = k + "a", cargominimo = 10.5, tarifaneta = 2, costoOperacion = 1, ID_Almacen = alm };
        DataRow r = Last(t.GuardaTasa());
        Assert.Equal("0", r["Error"].ToString());
        // The new rate's id is kept so that setting it later narrows CargaTasa to that one row.
        int a = Convert.ToInt32(r["ID_SalidasEstatusFacturacionTasas"]);
        t.descripciontasa = k + "b";
        Assert.Equal("0", Last(t.GuardaTasa())["Error"].ToString());
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(t.CargaTasa(), "descripciontasa", k));
        // With the id set, CargaTasa must return exactly one row, so Single() also proves the
        // second rate is filtered out; cargominimo 10.5 must come back unchanged.
        t.ID_SalidasEstatusFacturacionTasas = a;
        DataRow one = t.CargaTasa().Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(10.5, Convert.ToDouble(one["cargominimo"]));
        // The id goes back to 0 and the first description is used again, so the save repeats a
        // rate in warehouse alm and is refused.
        t.ID_SalidasEstatusFacturacionTasas = 0; t.descripciontasa = k + "a";
        Assert.Equal("Ya existe la tasa " + k + "a en el almacen", Last(t.GuardaTasa())["ErrorDesc"]);
    }

    [Fact]
    public void TipoOperacion_TipoServicioDistribucion_ValorGrupo_ViaComunicacion_list_and_filter()
    {
        string k = TestDb.Unique("Tz");
        // Both descriptions start with k. With top_Descripcion = k, MuestraCatalogo(1) finds both;
        // with k + "b", MuestraCatalogo(0) finds only that row.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_TipoOperacion (top_Descripcion) VALUES (@p0), (@p1)", k + "a", k + "b");
        var to = new clsMELVIFEN_Cat_TipoOperacion { BasedeDatos = Db, top_Descripcion = k };
        Assert.Equal(2, CatalogsFtoZTests.Col(to.MuestraCatalogo(1), "top_Descripcion", k).Length);
        to.top_Descripcion = k + "b";
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(to.MuestraCatalogo(0), "top_Descripcion", k));

        // The two rows get statuses 1 and 2. TipoConsulta 1 lists both, and TipoConsulta 0 lists
        // only the status-1 row, k + "a".
        TestDb.Query(Db, "INSERT INTO MELVIFEN_TipoServicioDistribucion (Tsd_Descripcion, ID_Estatus) VALUES (@p0, 1), (@p1, 2)", k + "a", k + "b");
        var ts = new clsMELVIFEN_Cat_TipoServicioDistribucion { BasedeDatos = Db, TipoConsulta = 1 };
        Assert.Equal(2, CatalogsFtoZTests.Col(ts.CargaCombo(), "Tsd_Descripcion", k).Length);
        ts.TipoConsulta = 0;
        Assert.Equal(new[] { k + "a" }, CatalogsFtoZTests.Col(ts.CargaCombo(), "Tsd_Descripcion", k));

        // Both rows share type k. RETURNING gives one row per inserted value, and Rows[1] is the
        // id of k + "b", which later narrows CargaCombo to that row.
        int v = Convert.ToInt32(TestDb.Query(Db, "INSERT INTO MELVIFEN_ValorGrupo (Vag_Tipo, Vag_Descripcion) VALUES (@p0, @p1), (@p0, @p2) RETURNING ID_ValorGrupo", k, k + "a", k + "b").Rows[1][0]);
        var vg = new clsMELVIFEN_Cat_ValorGrupo { BasedeDatos = Db, Tipo = k };
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(vg.CargaCombo(), "Vag_Descripcion", k));
        vg.ID_ValorGrupo = v;
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(vg.CargaCombo(), "Vag_Descripcion", k));

        TestDb.Query(Db, "INSERT INTO MELVIFEN_ViaComunicacion (Via_Descripcion) VALUES (@p0), (@p1)", k + "a", k + "b");
        Assert.Equal(2, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_ViaComunicacion { BasedeDatos = Db }.CargaComboViaComunicacion(), "Via_Descripcion", k).Length);
    }

    [Fact]
    public void Transportista_saves_lists_and_refuses_a_repeated_SCAC()
    {
        string k = TestDb.Unique("Tra");
        // The last six characters of k serve as a SCAC for this run, so the repeat check below
        // meets only this test's carrier.
        string scac = k.Substring(k.Length - 6);
        var t = new clsMELVIFEN_Cat_Transportista { BasedeDatos = Db, OptWeb = 1, ID_PersonaUsuario = 1, Tra_Descripcion = k + "a", Tra_SCAC = scac };
        Assert.Equal("0", Last(t.GuardaTransportista())["Error"].ToString());
        // A second carrier with no SCAC and a client key is saved through the Bool variant, which
        // returns true on success.
        t.Tra_Descripcion = k + "b"; t.Tra_SCAC = null; t.Tra_ClaveTransportistaDeCliente = 77;
        Assert.True(t.GuardaTransportistaBool());
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(t.CargaCombo(), "Tra_Descripcion", k));
        // A new name that reuses the first SCAC is refused; the text names both the description
        // and the SCAC and ends up in MensajeDeResultado.
        t.Tra_Descripcion = k + "c"; t.Tra_SCAC = scac;
        Assert.False(t.GuardaTransportistaBool());
        Assert.Equal("Ya existe un transportista " + k + "c o con SCAC " + scac, t.MensajeDeResultado);
        // Consulta_OnTransit reads the Carrier table and, as asserted, lists only the status-1
        // carrier, k + "x".
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Carrier (Car_Descripcion, ID_Estatus) VALUES (@p0, 1), (@p1, 2)", k + "x", k + "y");
        Assert.Equal(new[] { k + "x" }, CatalogsFtoZTests.Col(t.Consulta_OnTransit(), "Car_Descripcion", k));
    }

    [Fact]
    public void UnidadMedida_saves_lists_weights_and_times_and_refuses_a_repeated_unit()
    {
        string k = TestDb.Unique("U");
        var u = new clsMELVIFEN_Cat_UnidadMedida { BasedeDatos = Db, ID_PersonaUsuario = 1, Unm_Unidad = k + "a", Unm_Descripcion = k + "a", Unm_CantidadReal = 1.5f };
        Assert.True(u.Guarda());
        u.Unm_Unidad = u.Unm_Descripcion = k + "b";
        Assert.True(u.Guarda());
        // Only unit k + "b" is flagged as both weight and time, so SoloPeso = 1 and
        // CargaComboUm_Tiempo each narrow the list to it.
        TestDb.Query(Db, "UPDATE MELVIFEN_UnidadMedida SET Unm_EsPeso = 1, Unm_EsTiempo = 1 WHERE Unm_Unidad = @p0", k + "b");
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(u.CargaCombo(), "Unm_Descripcion", k));
        u.SoloPeso = 1;
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(u.CargaCombo(), "Unm_Descripcion", k));
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(u.CargaComboUm_Tiempo(), "Unm_Descripcion", k));
        // The unit stays k + "b" while the description changes, and the save is still refused; the
        // message names the unit, so the repeat check keys on Unm_Unidad.
        u.Unm_Descripcion = k + "c";
        Assert.False(u.Guarda());
        Assert.Equal("Ya existe la unidad " + k + "b", u.MensajeDeResultado);
    }
}
