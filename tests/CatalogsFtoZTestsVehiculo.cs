/*
 * Tests the vehicle catalogs against Db: vehicles, vehicle events, families and types. Each test
 * saves rows under a fresh key k, reads them back through the class's search, combo and detail
 * methods, and ends with a repeated save that must be refused. The Vehiculo test chains its own
 * steps. The type row it inserts filters CargaCombo, and the id found for the first vehicle drives
 * the cargo, trailer and operator checks. Its plates then make the last save fail. The family
 * saves in the same way supply the ids that the type saves are attached to.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>Vehicle catalogs: Vehiculo, VehiculoEvento, VehiculoFamilia, VehiculoTipo.</summary>
public class CatalogsFtoZTestsVehiculo
{
    const string Db = CatalogsFtoZTests.Db;

    static DataRow Last(DataSet ds) => ds.Tables[ds.Tables.Count - 1].Rows[0];

    /// <summary>
    /// Builds a vehicle in which every text field has a value, empty strings included, along with a
    /// fixed year, card-expiry date and an 80.5-litre capacity; only the description, plates and
    /// type vary between calls.
    /// </summary>
    static clsMELVIFEN_Cat_Vehiculo Vehiculo(string desc, string placas, int tipo) => new clsMELVIFEN_Cat_Vehiculo
    {
        BasedeDatos = Db, ID_PersonaUsuario = 1, vit_descripcion = desc, Vit_Placas = placas, Vit_SubMarca = "", Vit_Año = "2020",
        Vit_color = "", Vit_Observaciones = "", Vit_NumeroSerie = "", Vit_NumeroMotor = "", Vit_Kilometraje = "", Vit_Marca = "",
        Vit_Combustible = "", Vit_Carga = "", Vit_Status = "1", Vit_TipoPlacas = "", Vit_Modelo = "", Vit_VECO = "",
        Vit_RevistaVehicular = "", Vit_PolizaSeguro = "", Vit_PerZonaCentro = "", ID_VehiculoTipo = tipo,
        Vit_FechaVenTarjetaCirculacion = new DateTime(2027, 3, 31), Vit_CapacidadLts = 80.5f
    };

    [Fact]
    public void Vehiculo_saves_searches_and_refuses_repeated_plates()
    {
        string k = TestDb.Unique("Veh");
        // A vehicle type inserted directly supplies an id for vehicle a, so the type-filtered
        // combo below lists a but not b.
        int tipo = Convert.ToInt32(TestDb.Query(Db, "INSERT INTO MELVIFEN_VehiculoTipo (Vit_Descripcion) VALUES (@p0) RETURNING ID_VehiculoTipo", k).Rows[0][0]);
        var a = Vehiculo(k + "a", k, tipo);
        Assert.True(a.GuardaVehiculo());
        // Vehicle b has empty plates and type 0, so it does not clash with a's plates k.
        var b = Vehiculo(k + "b", "", 0);
        Assert.True(b.GuardaVehiculo());
        var s = new clsMELVIFEN_Cat_Vehiculo { BasedeDatos = Db, vit_descripcion = k };
        // found is kept so a's id can be looked up by description; DataTable.Select takes a filter
        // expression, which is why the description is quoted.
        DataTable found = s.CargaVehiculo().Tables[0];
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(s.CargaVehiculo(), "Vit_Descripcion", k));
        int idA = Convert.ToInt32(found.Select("Vit_Descripcion = '" + k + "a'")[0]["ID_Vehiculo"]);
        // A second search, narrowed by id, checks that the year and the expiry date come back as
        // they were saved.
        DataRow one = s.CargaVehiculo().Tables[0].Select("ID_Vehiculo = " + idA)[0];
        Assert.Equal("2020", one["Vit_Año"]);
        Assert.Equal(new DateTime(2027, 3, 31), one["Vit_FechaVenTarjetaCirculacion"]);
        Assert.Equal(new[] { k + "a" }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Vehiculo { BasedeDatos = Db, ID_VehiculoTipo = tipo }.CargaCombo(), "Vit_Descripcion", k));
        // With ID_Vehicuo set to a's id, GuardaTipoCarga stores the hazardous-material key, which
        // CargaUnVehiculo reads back.
        var v = new clsMELVIFEN_Cat_Vehiculo { BasedeDatos = Db, ID_Vehicuo = idA, Id_materialPeligroso = "UN1203", ID_PersonaUsuario = 1 };
        Assert.Equal("0", Last(v.GuardaTipoCarga())["Error"].ToString());
        Assert.Equal("UN1203", v.CargaUnVehiculo().Tables[0].Rows[0]["ID_MaterialPeligroso"]);
        // Only a is marked as towable, so it shows in the towable combo and b shows in the
        // non-towable one.
        TestDb.Query(Db, "UPDATE MELVIFEN_Vehiculo SET Vit_Remolcable = 1 WHERE ID_Vehiculo = @p0", idA);
        Assert.Equal(new[] { k + "a" }, CatalogsFtoZTests.Col(v.CargaComboRemolcables(), "Vit_Descripcion", k));
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(v.CargaComboNoRemolcables(), "Vit_Descripcion", k));
        // An operator person linked to a through FHL_PersonaVehiculo is what
        // ObtieneoperadorVehiculo returns for v's vehicle id.
        int op = Convert.ToInt32(TestDb.Query(Db, "INSERT INTO MELVIFEN_Persona (Per_Nombre) VALUES (@p0) RETURNING ID_Persona", k + "op").Rows[0][0]);
        TestDb.Query(Db, "INSERT INTO FHL_PersonaVehiculo (ID_PersonaOperador, ID_Vehiculo) VALUES (@p0, @p1)", op, idA);
        Assert.Equal(op, Convert.ToInt32(v.ObtieneoperadorVehiculo().Tables[0].Rows[0]["ID_PersonaOperador"]));
        // Vehicle c reuses a's plates k, so its save fails and the message names those plates.
        var c = Vehiculo(k + "c", k, 0);
        Assert.False(c.GuardaVehiculo());
        Assert.Equal("Ya existe un vehiculo con placas " + k, c.MensajeDeResultado);
    }

    [Fact]
    public void VehiculoEvento_saves_searches_and_refuses_a_repeated_name()
    {
        string k = TestDb.Unique("Vev");
        var e = new clsMELVIFEN_Cat_VehiculoEvento { BasedeDatos = Db, ID_PersonaUsuario = 1, veENombre = k + "a" };
        Assert.Equal("0", Last(e.GuardaVehiculoEvento())["Error"].ToString());
        e.veENombre = k + "b";
        Assert.Equal("0", Last(e.GuardaVehiculoEvento())["Error"].ToString());
        // Searching with k returns both events, but k + "b" returns a single row, so the name
        // search matches more than whole names without reaching every name.
        e.veENombre = k;
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(e.CargaVehiculoEvento(), "veENombre", k));
        e.veENombre = k + "b";
        Assert.Single(e.CargaVehiculoEvento().Tables[0].Rows);
        e.veENombre = k + "a";
        // Saving the first name again is refused, with an ErrorDesc that names the event.
        Assert.Equal("Ya existe el evento " + k + "a", Last(e.GuardaVehiculoEvento())["ErrorDesc"]);
    }

    [Fact]
    public void VehiculoFamilia_and_VehiculoTipo_save_search_and_refuse_repeats()
    {
        string k = TestDb.Unique("Vf");
        var f = new clsMELVIFEN_Cat_VehiculoFamilia { BasedeDatos = Db, ID_PersonaUsuario = 1, Vif_Descripcion = k + "a" };
        // The save's last result set carries the new ID_VehiculoFamilia next to Error, so fa and
        // fb come straight from the saves.
        int fa = Convert.ToInt32(Last(f.GuardaVehiculoFamilia())["ID_VehiculoFamilia"]);
        f.Vif_Descripcion = k + "b";
        int fb = Convert.ToInt32(Last(f.GuardaVehiculoFamilia())["ID_VehiculoFamilia"]);
        f.Vif_Descripcion = k;
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(f.CargaGrid(), "Vif_Descripcion", k));
        // For the combo only the count of k rows is checked, not their order.
        Assert.Equal(2, CatalogsFtoZTests.Col(f.CargaCombo(), "Vif_Descripcion", k).Length);
        f.ID_VehiculoFamilia = fb;
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(f.CargaDatos(), "Vif_Descripcion", k));
        // The id is reset to 0 and the first description reused, which repeats family a and is
        // refused.
        f.ID_VehiculoFamilia = 0; f.Vif_Descripcion = k + "a";
        Assert.Equal("Ya existe la familia " + k + "a", Last(f.GuardaVehiculoFamilia())["ErrorDesc"]);

        // Type ta is saved in family fa and tb in fb, so filtering the combo by fa leaves only ta.
        var t = new clsMELVIFEN_Cat_VehiculoTipo { BasedeDatos = Db, ID_PersonaUsuario = 1, ID_VehiculoFamilia = fa, Vit_Descripcion = k + "ta", Vit_RendimientoLocal = 3.5f };
        Assert.Equal("0", Last(t.GuardaVehiculoTipo())["Error"].ToString());
        t.ID_VehiculoFamilia = fb; t.Vit_Descripcion = k + "tb";
        Assert.Equal("0", Last(t.GuardaVehiculoTipo())["Error"].ToString());
        var s = new clsMELVIFEN_Cat_VehiculoTipo { BasedeDatos = Db, Vit_Descripcion = k };
        Assert.Equal(new[] { k + "ta", k + "tb" }, CatalogsFtoZTests.Col(s.CargaGrid(), "Vit_Descripcion", k));
        s.ID_VehiculoFamilia = fa;
        // The combo is read once to take ta's id. CargaDatos for that id returns RendimientoLocal
        // 3.5, which is exact as a float and therefore equal as a double.
        DataTable combo = s.CargaCombo().Tables[0];
        Assert.Equal(new[] { k + "ta" }, CatalogsFtoZTests.Col(s.CargaCombo(), "Vit_Descripcion", k));
        s.ID_VehiculoTipo = Convert.ToInt32(combo.Rows[0]["ID_VehiculoTipo"]);
        Assert.Equal(3.5, Convert.ToDouble(s.CargaDatos().Tables[0].Rows[0]["Vit_RendimientoLocal"]));
        // t still holds family fb and description tb, so saving it again repeats tb in that family
        // and is refused.
        Assert.Equal("Ya existe el tipo " + k + "tb en la familia", Last(t.GuardaVehiculoTipo())["ErrorDesc"]);
    }
}
