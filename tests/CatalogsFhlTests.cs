/*
 * Drives the catalog classes the way calling code would: properties are set, then query, combo and
 * save methods run against FH_RENVEVEL and, for some classes, against FH_ADS, FH_CIL or
 * FH_DISTRIBUCION. The helpers Num, Last and Count supply random ids, read the result row of a
 * save, and count rows by text prefix; the other test class reuses them. Most save tests follow
 * one order: two distinct saves succeed, a repeat must be refused with the database's message,
 * then a search narrows from the prefix to a single row. A second class runs, one at a time, the
 * jobs that take their database from the web session.
 */
using System;
using System.Data;
using System.IO;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using Xunit;

/// <summary>The clsFHL_Cat_* / clsFH_Cat_* / cls_*_Cat_* classes, called as a program calls them.</summary>
public class CatalogsFhlTests
{
    /// <summary>
    /// Database name given to every object built below, unless a test names another database.
    /// </summary>
    const string Db = "FH_RENVEVEL";

    /// <summary>
    /// Seeding Random from a fresh Guid's hash gives each call its own sequence. Next(100000000,
    /// 2000000000) returns a value from 100000000 to 1999999999, well above the small fixed ids 1
    /// to 5 the tests also use.
    /// </summary>
    internal static int Num() => new Random(Guid.NewGuid().GetHashCode()).Next(100000000, 2000000000);
    /// <summary>
    /// Save methods put their outcome in the first row of the last table. An empty DataSet or an
    /// empty last table makes this throw instead of returning null.
    /// </summary>
    internal static DataRow Last(DataSet ds) => ds.Tables[ds.Tables.Count - 1].Rows[0];
    /// <summary>
    /// Builds a DataTable.Select filter of the form col LIKE 'k%' on the first table. For example,
    /// Count(ds, "Gir_Nombre", k) counts only rows whose name starts with k, so seeded rows and
    /// other tests' rows stay out of the number.
    /// </summary>
    internal static int Count(DataSet ds, string col, string prefix) => ds.Tables[0].Select(col + " LIKE '" + prefix + "%'").Length;

    [Fact]
    public void GestionParametro_reads_the_seeded_parameters_by_name()
    {
        // These two names read values already seeded in the database; the test writes neither of
        // them.
        Assert.Equal("txt", new clsFHL_Cat_GestionParametro(Db, "ID_Edi_945_ExtensionArchivo").ObtieneParametroString());
        Assert.Equal(@"c:\tmp\Edi945", new clsFHL_Cat_GestionParametro(Db, "ID_Edi_945_RutaArchivo").ObtieneParametroString());
        string k = TestDb.Unique("P");
        // The value is stored with a space on each side, and the read below expects 'v1' without
        // them.
        TestDb.Query(Db, "INSERT INTO FHL_GestionParametro (Pag_Parametro, Pag_Valor) VALUES (@p0, ' v1 ')", k);
        Assert.Equal("v1", new clsFHL_Cat_GestionParametro(Db, k).ObtieneParametroString());
        // An unknown parameter name gives an empty string rather than null or an exception.
        Assert.Equal("", new clsFHL_Cat_GestionParametro(Db, k + "x").ObtieneParametroString());
    }

    [Fact]
    public void Giro_combo_reads_FH_ADS_and_filters_by_name_and_id()
    {
        string k = TestDb.Unique("G");
        // The rows go into FH_ADS while the object is given FH_RENVEVEL, so finding them shows
        // CargaComboGiro reads FH_ADS.
        TestDb.Query("FH_ADS", "INSERT INTO FHL_Giro (Gir_Nombre) VALUES (@p0), (@p1)", k + "a", k + "b");
        int id = Convert.ToInt32(TestDb.Query("FH_ADS", "SELECT ID_Giro FROM FHL_Giro WHERE Gir_Nombre = @p0", k + "a").Rows[0][0]);
        var g = new clsFHL_Cat_Giro { BasedeDatos = Db, Gir_Nombre = k };
        Assert.Equal(2, Count(g.CargaComboGiro(), "Gir_Nombre", k));
        // Clearing the name and setting ID_Giro narrows the combo from two rows to one.
        g.Gir_Nombre = ""; g.ID_Giro = id;
        Assert.Single(g.CargaComboGiro().Tables[0].Rows);
    }

    [Fact]
    public void Inconformidad_saves_searches_refuses_a_duplicate_and_lists_components_and_FH_CIL_combo()
    {
        string k = TestDb.Unique("N");
        int fam = Num();
        // ID_Inconformidad 0 makes Guarda insert, and afterwards the object holds the new id. Only
        // this record gets the family fam; b below has none.
        var a = new clsFHL_Cat_Inconformidad { BasedeDatos = Db, ID_Inconformidad = 0, inco_Descripcion = k + "a", ID_ProductoFamilia = fam };
        Assert.True(a.Guarda(), a.ErrorInconformidad);
        Assert.True(a.ID_Inconformidad > 0);
        var b = new clsFHL_Cat_Inconformidad { BasedeDatos = Db, ID_Inconformidad = 0, inco_Descripcion = k + "b" };
        Assert.True(b.Guarda(), b.ErrorInconformidad);
        var q = new clsFHL_Cat_Inconformidad { BasedeDatos = Db, inco_Descripcion = k };
        Assert.Equal(2, Count(q.MuestraCatInconformidad(), "inco_Descripcion", k));
        q.ID_Inconformidad = a.ID_Inconformidad;
        // With both the prefix and a's id set, only a remains.
        Assert.Single(q.MuestraCatInconformidad().Tables[0].Rows);
        // A fresh object with id 0 and a's description k+'a' must be refused.
        var dup = new clsFHL_Cat_Inconformidad { BasedeDatos = Db, ID_Inconformidad = 0, inco_Descripcion = k + "a" };
        Assert.False(dup.Guarda());
        Assert.Contains("Ya existe una inconformidad", dup.ErrorInconformidad);
        var c = new clsFHL_Cat_Inconformidad { BasedeDatos = Db, ID_ProductoFamilia = fam, ClaveProducto = "" };
        // The component list for family fam has one row with prefix k, namely a, because b was
        // saved without a family.
        Assert.Equal(1, Count(c.MuestraInconformidadComponentes(), "inco_Descripcion", k));
        // Here the only row with prefix k is the FH_CIL one. A count of one therefore shows
        // CargaCombo reads FH_CIL and not BasedeDatos, which holds a and b.
        TestDb.Query("FH_CIL", "INSERT INTO FHL_Inconformidad (inco_Descripcion) VALUES (@p0)", k + "cil");
        Assert.Equal(1, Count(c.CargaCombo(), "inco_Descripcion", k));
    }

    [Fact]
    public void TipoInconformidad_saves_searches_and_refuses_a_duplicate()
    {
        string k = TestDb.Unique("T");
        var a = new clsFH_Cat_TipoInconformidad { BasedeDatos = Db, ID_TipoInconformidad = 0, tiIn_Descripcion = k + "a" };
        // Guardar reports success as a bool and writes the generated id back to the object.
        Assert.True(a.Guardar());
        Assert.True(a.ID_TipoInconformidad > 0);
        Assert.True(new clsFH_Cat_TipoInconformidad { BasedeDatos = Db, ID_TipoInconformidad = 0, tiIn_Descripcion = k + "b" }.Guardar());
        var q = new clsFH_Cat_TipoInconformidad { BasedeDatos = Db, tiIn_Descripcion = k };
        Assert.Equal(2, Count(q.MuestaCatTipoInconformidad(), "tiIn_Descripcion", k));
        q.tiIn_Descripcion = k + "a";
        Assert.Single(q.MuestaCatTipoInconformidad().Tables[0].Rows);
        // Id 0 with the existing description k+'a' must fail, and the reason goes to
        // ErrorTipoInconformidad.
        var dup = new clsFH_Cat_TipoInconformidad { BasedeDatos = Db, ID_TipoInconformidad = 0, tiIn_Descripcion = k + "a" };
        Assert.False(dup.Guardar());
        Assert.Equal("Ya existe un tipo de inconformidad con esa descripcion.", dup.ErrorTipoInconformidad);
    }

    [Fact]
    public void Ingeniero_saves_searches_combo_and_refuses_a_duplicate_user()
    {
        string k = TestDb.Unique("E");
        // Both saves keep Ing_Nombre k and change only the user, which the duplicate check is tied
        // to.
        var e = new clsFHL_Cat_Ingeniero { BasedeDatos = Db, Ing_Usuario = k + "a", Ing_Nombre = k, ID_PersonaUsuario = 1 };
        Assert.Equal("0", Last(e.GuardarIngeniero())["Error"].ToString());
        e.Ing_Usuario = k + "b";
        Assert.Equal("0", Last(e.GuardarIngeniero())["Error"].ToString());
        var q = new clsFHL_Cat_Ingeniero { BasedeDatos = Db, Ing_Nombre = k };
        // A search by name k returns both engineers; adding user k+'a' below leaves one, both in
        // the list and in the combo.
        Assert.Equal(2, Count(q.CargarIngenieros(), "Ing_Usuario", k));
        q.Ing_Usuario = k + "a";
        Assert.Single(q.CargarIngenieros().Tables[0].Rows);
        Assert.Single(q.CargaCombo().Tables[0].Rows);
        // A new object that carries only the used user name is enough to trigger the refusal.
        var dup = new clsFHL_Cat_Ingeniero { BasedeDatos = Db, Ing_Usuario = k + "a" };
        Assert.Equal("Ya existe un ingeniero con ese usuario.", Last(dup.GuardarIngeniero())["ErrorDesc"]);
    }

    [Fact]
    public void LicenciaManejo_saves_searches_combo_and_refuses_a_duplicate_key()
    {
        string k = TestDb.Unique("L");
        var l = new clsFHL_Cat_LicenciaManejo { BasedeDatos = Db, Lic_Clave = k + "a", Lic_Descripcion = "Chofer A" };
        Assert.Equal("0", Last(l.GuardaLicencia())["Error"].ToString());
        l.Lic_Clave = k + "b";
        Assert.Equal("0", Last(l.GuardaLicencia())["Error"].ToString());
        var q = new clsFHL_Cat_LicenciaManejo { BasedeDatos = Db, Lic_Clave = k };
        Assert.Equal(2, Count(q.CargaLicencia(), "Lic_Clave", k));
        q.Lic_Clave = k + "a";
        Assert.Single(q.CargaLicencia().Tables[0].Rows);
        // The combo still holds both keys while q.Lic_Clave is k+'a', unlike CargaLicencia just
        // above.
        Assert.Equal(2, Count(q.CargaComboLicencia(), "Lic_Clave", k));
        // Saving q repeats key k+'a', so the last table carries the duplicate message.
        Assert.Equal("Ya existe una licencia con esa clave.", Last(q.GuardaLicencia())["ErrorDesc"]);
    }

    [Fact]
    public void LineaProduccion_saves_searches_and_refuses_a_duplicate_key()
    {
        string k = TestDb.Unique("P");
        // This class names its database property DataBase rather than BasedeDatos.
        var l = new clsFHL_Cat_LineaProduccion { DataBase = Db, Lip_Clave = k + "a", ID_PersonaUsuario = 1 };
        Assert.True(l.Guarda());
        l.Lip_Clave = k + "b";
        Assert.True(l.Guarda());
        var q = new clsFHL_Cat_LineaProduccion { DataBase = Db, Lip_Clave = k };
        Assert.Equal(2, Count(q.CargaDatos(), "Lip_Clave", k));
        q.Lip_Clave = k + "a";
        Assert.Single(q.CargaDatos().Tables[0].Rows);
        Assert.False(q.Guarda());
        // Guarda returns false and leaves the procedure's result DataSet in Resultado, read with
        // Last like the other save results.
        Assert.Equal("Ya existe una linea de produccion con esa clave.", Last(q.Resultado)["ErrorDesc"]);
    }

    [Fact]
    public void Localidad_saves_queries_loads_one_moves_and_refuses_a_duplicate()
    {
        string k = TestDb.Unique("L");
        int alm = Num();
        // OptWeb 1 with an empty ID_Localidad_Ant saves a new location k+'a' in warehouse alm.
        var l = new clsFHL_Cat_Localidad { BasedeDatos = Db, OptWeb = 1, ID_Almacen = alm, ID_Localidad = k + "a", ID_Localidad_Ant = "", Loc_Prioridad = 2 };
        Assert.Equal("0", Last(l.GuardaLocalidad())["Error"].ToString());
        l.ID_Localidad = k + "b";
        Assert.Equal("0", Last(l.GuardaLocalidad())["Error"].ToString());
        // The third save repeats k+'b' in the same warehouse and is refused.
        Assert.Equal("La localidad ya existe en el almacen.", Last(l.GuardaLocalidad())["ErrorDesc"]);
        var q = new clsFHL_Cat_Localidad { BasedeDatos = Db, ID_Almacen = alm, ID_Localidad = k };
        // Warehouse alm plus prefix k gives the two locations, in the query and in the combo
        // alike.
        Assert.Equal(2, q.ConsultaLocalidad().Tables[0].Rows.Count);
        Assert.Equal(2, q.CargaCombo().Tables[0].Rows.Count);
        q.ID_Localidad = k + "a";
        Assert.Single(q.CargaLocalidad().Tables[0].Rows);
        // CargaLocalidades filters by Descripcion; k+'b' matches one location.
        q.Descripcion = k + "b";
        Assert.Single(q.CargaLocalidades().Tables[0].Rows);
        // OptWeb 2, given the old warehouse and key in the _Ant fields, moves location k+'a' to
        // the new key k+'c'.
        var m = new clsFHL_Cat_Localidad { BasedeDatos = Db, OptWeb = 2, ID_Almacen = alm, ID_Localidad = k + "c", ID_Almacen_Ant = alm, ID_Localidad_Ant = k + "a" };
        Assert.Equal("0", Last(m.GuardaLocalidad())["Error"].ToString());
        // Description k+'b' still matches a single row after the move.
        Assert.Single(q.CargaLocalidades().Tables[0].Rows);
        q.ID_Localidad = k + "a";
        // After the move, the old key k+'a' no longer loads.
        Assert.Empty(q.CargaLocalidad().Tables[0].Rows);
    }

    [Fact]
    public void LocalidadGrupo_saves_lists_loads_one_and_refuses_a_duplicate()
    {
        string k = TestDb.Unique("G");
        var g = new clsFHL_Cat_LocalidadGrupo { BasedeDatos = Db, LocG_DescripcionGrupo = k + "a" };
        // The new group's id comes from the last table and is used for CargaLocalidadGrupo below.
        int id = Convert.ToInt32(Last(g.GuardaLocalidadGrupo())["ID_LocalidadGrupo"]);
        g.LocG_DescripcionGrupo = k + "b";
        Assert.Equal("0", Last(g.GuardaLocalidadGrupo())["Error"].ToString());
        Assert.Equal(2, Count(g.CargaComboLocalidadGrupo(), "LocG_DescripcionGrupo", k));
        g.ID_LocalidadGrupo = id;
        Assert.Equal(k + "a", g.CargaLocalidadGrupo().Tables[0].Rows[0]["LocG_DescripcionGrupo"]);
        // Resetting the id to 0 makes this save an insert of k+'b', a description that already
        // exists.
        g.ID_LocalidadGrupo = 0;
        Assert.Equal("Ya existe un grupo con esa descripcion.", Last(g.GuardaLocalidadGrupo())["ErrorDesc"]);
    }

    [Fact]
    public void PersonaPermisoNegocio_grants_lists_revokes_and_refuses_a_repeated_grant()
    {
        // Random ids for the person, procedures, warehouse and vehicle, so the counts below only
        // see this test's grants.
        int persona = Num(), proc1 = Num(), proc2 = Num(), alm = Num(), veh = Num();
        // Tipo 'S' grants a procedure. Further down, Tipo 'A' with ID_Procedimiento 0 grants the
        // warehouse alm instead.
        var p = new clsFHL_Cat_PersonaPermisoNegocio { BasedeDatos = Db, ID_Persona = persona, ID_PersonaEntidad = 1, ID_Roll = 5, ID_Procedimiento = proc1, ID_Estatus = 1, Tipo = "S" };
        p.GuardaPersonaPermisoNegocio();
        p.ID_Procedimiento = proc2; p.GuardaPersonaPermisoNegocio();
        p.ID_Procedimiento = 0; p.ID_Almacen = alm; p.Tipo = "A"; p.GuardaPersonaPermisoNegocio();
        // After three successful grants the error property is still null.
        Assert.Null(p.ErrorPersonaPermisoNegocio);
        // Repeats the warehouse grant, which must set the refusal text.
        p.GuardaPersonaPermisoNegocio();
        Assert.Equal("La persona ya tiene ese permiso.", p.ErrorPersonaPermisoNegocio);

        var q = new clsFHL_Cat_PersonaPermisoNegocio { BasedeDatos = Db, ID_Persona = persona, ID_PersonaEntidad = 1, ID_Roll = 5 };
        // The counts follow the grants: two procedures, one warehouse, and one entity row for
        // ID_PersonaEntidad 1.
        Assert.Equal(2, q.ConsultaPersonaPermisoNegocioProcedimiento().Tables[0].Rows.Count);
        Assert.Single(q.ConsultaAlmacenesAsinados().Tables[0].Rows);
        Assert.Single(q.ConsultaPersonaPermisoNegocioEntidad().Tables[0].Rows);
        q.ID_Procedimiento = proc1;
        // Revoking proc1 succeeds once and leaves proc2 as the only assigned service. A second
        // revoke of proc1 returns false with a message.
        Assert.True(q.BajaServicios());
        Assert.Single(q.ConsultaPersonaPermisoNegocioProcedimientoAsignados().Tables[0].Rows);
        Assert.False(q.BajaServicios());
        Assert.Equal("La persona no tiene ese servicio.", q.ErrorPersonaPermisoNegocio);
        q.ID_Almacen = alm;
        Assert.True(q.BajaAlmacen());
        Assert.Empty(q.ConsultaPersonaPermisoNegocioAlmacen().Tables[0].Rows);

        // The vehicle is assigned through PersonaVehiculo with operator persona, then listed and
        // revoked through the permission class by ID_Persona.
        new clsFHL_Cat_PersonaVehiculo { BasedeDatos = Db, ID_PersonaOperador = persona, ID_Vehiculo = veh }.GuardaPersonaVehiculo();
        Assert.Single(q.ConsultaVehiculosAsignados().Tables[0].Rows);
        q.ID_Vehiculo = veh;
        Assert.True(q.BajaVehiculo());
        Assert.Empty(q.ConsultaVehiculosAsignados().Tables[0].Rows);
    }

    [Fact]
    public void PersonaVehiculo_saves_searches_and_refuses_a_repeated_assignment()
    {
        int op = Num();
        var v = new clsFHL_Cat_PersonaVehiculo { BasedeDatos = Db, ID_PersonaOperador = op, ID_Vehiculo = 1, ID_PersonaUsuario = 1 };
        // The first assignment returns the new ID_PersonaVehiculo in the last table.
        int id = Convert.ToInt32(Last(v.GuardaPersonaVehiculo())["ID_PersonaVehiculo"]);
        v.ID_Vehiculo = 2;
        Assert.Equal("0", Last(v.GuardaPersonaVehiculo())["Error"].ToString());
        // Empty text filters leave every assignment in the list, so rows are picked out by
        // operator op with Select.
        var q = new clsFHL_Cat_PersonaVehiculo { BasedeDatos = Db, Vit_Descripcion = "", Vit_VECO = "", PersonaOperador = "" };
        Assert.Equal(2, q.CargaPersonaVehiculo().Tables[0].Select("ID_PersonaOperador = " + op).Length);
        q.ID_PersonaVehiculo = id;
        Assert.Single(q.CargaPersonaVehiculo().Tables[0].Rows);
        // Repeats vehicle 2 for operator op, so the last table carries the refusal.
        Assert.Equal("El vehiculo ya esta asignado al operador.", Last(v.GuardaPersonaVehiculo())["ErrorDesc"]);
    }

    [Fact]
    public void Prioridad_combo_has_the_preselected_priority_and_statuses()
    {
        var p = new clsFHL_Cat_Prioridad { BasedeDatos = Db };
        // Both the row with ID 1 and its name come from seeded data.
        Assert.Equal("Normal", p.CargaCombo().Tables[0].Select("ID_prioridad = 1")[0]["Pri_Nombre"]);
        Assert.Single(p.CargaComboMotivo().Tables[0].Select("ID_Estatus = 1"));
    }

    [Fact]
    public void Procedimiento_saves_searches_combos_vehicle_types_steps_and_refuses_a_duplicate()
    {
        string k = TestDb.Unique("S");
        // Local factory: every field except the name and the cost is fixed, and the cost is passed
        // as text.
        clsFH_Cat_Procedimiento New(string nombre, string costo) => new clsFH_Cat_Procedimiento(Db)
        { Pro_Nombre = nombre, Pro_Tipo = "S", Pro_Giro = "D", Pro_Nombre_En_US = nombre, ValidacionCV = "", Pro_CostoPresupuestado = costo, ID_Estatus = 1, ID_PersonaUsuario = 1 };
        int id = Convert.ToInt32(Last(New(k + "a", "12.5").GuardaProcedimiento())["ID_Procedimiento"]);
        // A cost written with a thousands separator, '1,000', is also accepted.
        Assert.Equal("0", Last(New(k + "b", "1,000").GuardaProcedimiento())["Error"].ToString());
        // Repeating name k+'a' is refused even when the cost is empty.
        Assert.Equal("Ya existe un procedimiento con ese nombre.", Last(New(k + "a", "").GuardaProcedimiento())["ErrorDesc"]);
        // Read straight from FH_ADS: the text '12.5' was stored as decimal 12.5. The row is in
        // FH_ADS although the object was built with FH_RENVEVEL.
        Assert.Equal(12.5m, TestDb.Query("FH_ADS", "SELECT Pro_CostoPresupuestado FROM FHL_Procedimiento WHERE ID_Procedimiento = @p0", id).Rows[0][0]);

        var q = new clsFH_Cat_Procedimiento(Db) { Pro_Nombre = k, Pro_Tipo = "S" };
        Assert.Equal(2, q.CargaProcedimiento().Tables[0].Rows.Count);
        Assert.Equal(2, Count(q.CargaCombo(), "Pro_Nombre", k));
        q.Pro_Nombre = k + "a";
        Assert.Single(q.CargaProcedimiento().Tables[0].Rows);

        var v = new clsFH_Cat_Procedimiento(Db) { ID_Procedimiento = id, ID_PersonaUsuario = 1 };
        // Clearing first means the count below depends only on types 3 and 4, added here.
        v.BorraProcedimientoVehiculoTipo();
        v.ID_VehiculoTipo = 3; v.GuardaProcedimientoVehiculoTipo();
        v.ID_VehiculoTipo = 4; v.GuardaProcedimientoVehiculoTipo();
        Assert.Equal(2, v.CargaVehiculosTipoAsignados().Tables[0].Rows.Count);
        v.BorraProcedimientoVehiculoTipo();
        Assert.Empty(v.CargaVehiculosTipoAsignados().Tables[0].Rows);
    }

    [Fact]
    public void ProcedimientoDetalle_saves_steps_lists_them_and_refuses_a_repeated_sequence()
    {
        string k = TestDb.Unique("D");
        // The procedure and the process are written straight to FH_ADS, and their ids are read
        // back by the unique name k.
        TestDb.Query("FH_ADS", "INSERT INTO FHL_Procedimiento (Pro_Nombre) VALUES (@p0)", k);
        TestDb.Query("FH_ADS", "INSERT INTO FHL_Proceso (Prc_Nombre) VALUES (@p0)", k);
        int proc = Convert.ToInt32(TestDb.Query("FH_ADS", "SELECT ID_Procedimiento FROM FHL_Procedimiento WHERE Pro_Nombre = @p0", k).Rows[0][0]);
        int prc = Convert.ToInt32(TestDb.Query("FH_ADS", "SELECT ID_Proceso FROM FHL_Proceso WHERE Prc_Nombre = @p0", k).Rows[0][0]);
        var d = new clsFHL_Cat_ProcedimientoDetalle { BasedeDatos = Db, ID_Procedimiento = proc, ID_Proceso = prc, Det_Secuencia = 1,
            Det_SecuenciaCodigo = "A", Det_ProcesoInicia = "S", Det_ProcesoTermina = "N", Det_ProcesoAntecesor = "" };
        Assert.Equal("0", Last(d.GuardaProcedimientoDet())["Error"].ToString());
        d.Det_Secuencia = 2;
        Assert.Equal("0", Last(d.GuardaProcedimientoDet())["Error"].ToString());
        // Repeats sequence 2 of the same procedure, which must be refused.
        Assert.Equal("La secuencia ya existe en el procedimiento.", Last(d.GuardaProcedimientoDet())["ErrorDesc"]);
        var rows = d.CargaProcedimientoDet().Tables[0];
        Assert.Equal(2, rows.Rows.Count);
        // Both steps use process prc, so the first row carries its name k.
        Assert.Equal(k, rows.Rows[0]["Prc_Nombre"]);
        var p = new clsFH_Cat_Procedimiento(Db) { ID_Procedimiento = proc };
        Assert.Equal(2, p.CargaProcesoAsignados().Tables[0].Rows.Count);
        // EliminaDetalle on the procedure class removes the steps the detail class lists, leaving
        // CargaProcedimientoDet empty.
        p.EliminaDetalle();
        Assert.Empty(d.CargaProcedimientoDet().Tables[0].Rows);
    }

    [Fact]
    public void ProcedimientoTipo_combos_filter_by_description_local_active_only()
    {
        string k = TestDb.Unique("T");
        // Two rows with ID_Estatus 1 and one with 2.
        TestDb.Query("FH_ADS", "INSERT INTO FHL_ProcedimientoTipo (Ppr_Descripcion, ID_Estatus) VALUES (@p0, 1), (@p1, 1), (@p2, 2)", k + "a", k + "b", k + "c");
        var t = new clsFHL_Cat_ProcedimientoTipo { BasedeDatos = Db, Ppr_Descripcion = k };
        // The plain combo keeps only the two active rows, while the global one returns all three.
        Assert.Equal(2, t.CargaComboProTipo().Tables[0].Rows.Count);
        Assert.Equal(3, t.CargaComboProTipoGlobal().Tables[0].Rows.Count);
        t.Ppr_Descripcion = k + "a";
        Assert.Single(t.CargaComboProTipo().Tables[0].Rows);
    }

    [Fact]
    public void Proceso_saves_in_FH_ADS_finds_and_refuses_a_duplicate()
    {
        string k = TestDb.Unique("R");
        var p = new clsFHL_Cat_Proceso(Db) { Prc_Nombre = k + "a", Prc_Giro = "T", ID_PersonaUsuario = 1 };
        Assert.Equal("0", Last(p.GuardaProceso())["Error"].ToString());
        p.Prc_Nombre = k + "b";
        Assert.Equal("0", Last(p.GuardaProceso())["Error"].ToString());
        Assert.Equal("Ya existe un proceso con ese nombre.", Last(p.GuardaProceso())["ErrorDesc"]);
        // With an empty ID_Incidencia and no name filter, both open processes are counted.
        var q = new clsFHL_Cat_Proceso(Db) { ID_Incidencia = "" };
        Assert.Equal(2, Count(q.ConsultaProcesosAbiertos(), "Prc_Nombre", k));
        // CargaProcesosTarimas is cast to DataSet before counting.
        Assert.Equal(2, Count((DataSet)q.CargaProcesosTarimas(), "Prc_Nombre", k));
        q.Prc_Nombre = k + "a";
        Assert.Single(q.CargaProcesoCV().Tables[0].Rows);
    }

    [Fact]
    public void Producto_saves_searches_finds_by_key_supplies_collections_and_refuses_a_duplicate()
    {
        string k = TestDb.Unique("X");
        // Every product shares collection k, business 3, net weight 1.5 and country; only the key
        // and the description change.
        clsFHL_Cat_Producto New(string clave) => new clsFHL_Cat_Producto(Db)
        { Tipo = "1", Prd_ClaveProducto = clave, Prd_Descripcion = "Prod " + clave, Prd_Coleccion = k, ID_ProductoNegocio = 3, Prd_PesoNeto = 1.5m, ID_Pais = "MEX" };
        int id = Convert.ToInt32(Last(New(k + "a").GuardaProducto())["ID_Producto"]);
        Assert.Equal("0", Last(New(k + "b").GuardaProducto())["Error"].ToString());
        Assert.Equal("Ya existe un producto con esa clave.", Last(New(k + "a").GuardaProducto())["ErrorDesc"]);

        var q = new clsFHL_Cat_Producto(Db) { Prd_ClaveProducto = k };
        Assert.Equal(2, q.CargaProductoCab().Tables[0].Rows.Count);
        Assert.Equal(2, q.MuestraSuministros(1).Tables[0].Rows.Count);
        Assert.Equal(2, q.Producto_Disponible().Tables[0].Rows.Count);
        // Both products share collection k, which appears once in the collection list.
        Assert.Single(q.CargaColeccion().Tables[0].Select("Prd_Coleccion = '" + k + "'"));
        Assert.Equal(2, new clsFHL_Cat_Producto(Db) { Opt_Clave = k }.CargaComponentesTarima().Tables[0].Rows.Count);
        // Tipo '3' with business 3 searches by key prefix and finds both products.
        Assert.Equal(2, new clsFHL_Cat_Producto(Db) { Prd_ClaveProducto = k, Tipo = "3", ID_ProductoNegocio = 3 }.BuscaProducto().Tables[0].Rows.Count);
        q.Prd_ClaveProducto = k + "a";
        // Narrowed to k+'a', the search returns the id from the first save.
        Assert.Equal(id, Convert.ToInt32(q.BuscaProducto().Tables[0].Rows[0]["id_Producto"]));
        // Tipo '0' with an ID loads one product, and its net weight must come back as decimal 1.5.
        var one = new clsFHL_Cat_Producto(Db) { Tipo = "0", ID_Producto = id }.CargaProducto().Tables[0];
        Assert.Single(one.Rows);
        Assert.Equal(1.5m, one.Rows[0]["Prd_PesoNeto"]);
    }

    [Fact]
    public void ProductoAlmacen_links_queries_inactivates_and_refuses_a_repeated_link()
    {
        int prd = Num(), a1 = Num(), a2 = Num();
        var pa = new clsFHL_Cat_ProductoAlmacen { BasedeDatos = Db, IDProducto = prd, IDAlmacen = a1, IDPersonaUsuario = 1 };
        Assert.Equal("0", Last(pa.GuardaAlmacenProducto())["Error"].ToString());
        pa.IDAlmacen = a2;
        Assert.Equal("0", Last(pa.GuardaAlmacenProducto())["Error"].ToString());
        // Repeats the link of prd to a2, which must be refused.
        Assert.Equal("El producto ya esta asignado al almacen.", Last(pa.GuardaAlmacenProducto())["ErrorDesc"]);
        var q = new clsFHL_Cat_ProductoAlmacen { BasedeDatos = Db, IDProducto = prd };
        Assert.Equal(2, q.ConsultaAlmacenProducto().Tables[0].Rows.Count);
        q.IDAlmacen = a1;
        Assert.Single(q.ConsultaAlmacenProducto().Tables[0].Rows);
        // Inactivating the a1 link must show up as ID_Estatus 2 when that link is queried again.
        q.InactivaAlmacenProducto();
        Assert.Equal(2, Convert.ToInt32(q.ConsultaAlmacenProducto().Tables[0].Rows[0]["ID_Estatus"]));
    }

    [Fact]
    public void ProductoCodigo_saves_searches_and_refuses_a_repeated_EAN()
    {
        string k = TestDb.Unique("C");
        // Tipo 1 is used for saving here, and Tipo 0 for the search further down.
        var c = new clsFHL_Cat_ProductoCodigo { BasedeDatos = Db, Tipo = 1, Prcd_Descripcion = k + "a", Prcd_EAN = k + "1" };
        Assert.Equal("0", Last(c.GuardaPrdCodigo())["Error"].ToString());
        c.Prcd_Descripcion = k + "b"; c.Prcd_EAN = k + "2";
        Assert.Equal("0", Last(c.GuardaPrdCodigo())["Error"].ToString());
        // Repeats EAN k+'2' from the second save.
        Assert.Equal("El EAN ya esta registrado.", Last(c.GuardaPrdCodigo())["ErrorDesc"]);
        var q = new clsFHL_Cat_ProductoCodigo { BasedeDatos = Db, Tipo = 0, Prcd_Descripcion = k };
        Assert.Equal(2, q.CargaPrdCodigo().Tables[0].Rows.Count);
        q.Prcd_Descripcion = k + "a";
        Assert.Single(q.CargaPrdCodigo().Tables[0].Rows);
    }

    [Fact]
    public void ProductoComportamiento_search_and_combo_filter_by_description()
    {
        string k = TestDb.Unique("B");
        TestDb.Query(Db, "INSERT INTO FHL_ProductoComportamiento (Pcc_Descripcion, ID_Estatus) VALUES (@p0, 1), (@p1, 2)", k + "a", k + "b");
        var c = new clsFHL_Cat_ProductoComportamiento { BasedeDatos = Db, Pcc_Descripcion = k };
        Assert.Equal(2, c.CargaProductoComportamiento().Tables[0].Rows.Count);
        // The combo leaves out the row with ID_Estatus 2, while the search keeps it.
        Assert.Single(c.CargaCombo().Tables[0].Rows);
        c.Pcc_Descripcion = k + "b";
        Assert.Single(c.CargaProductoComportamiento().Tables[0].Rows);
    }

    [Fact]
    public void MotivoReasignacion_lists_FH_DISTRIBUCION_reasons_by_type()
    {
        string k = TestDb.Unique("M");
        int t1 = Num(), t2 = Num();
        TestDb.Query("FH_DISTRIBUCION", "INSERT INTO FHL_MotivoReasignacion (ID_Tipo, moRe_Descripcion) VALUES (@p0, @p2), (@p0, @p3), (@p1, @p4)",
            t1, t2, k + "a", k + "b", k + "c");
        // No database is set on this class; the rows were written to FH_DISTRIBUCION.
        var m = new cls_Cat_MotivoReasignacion();
        // Argument 1 lists all three reasons. Argument 0 with ID_Tipo t1 keeps only that type's
        // two.
        Assert.Equal(3, Count(m.MuestraCatalogo(1), "moRe_Descripcion", k));
        m.ID_Tipo = t1;
        Assert.Equal(2, m.MuestraCatalogo(0).Tables[0].Rows.Count);
    }

    [Fact]
    public void Reporte_Destinatarios_saves_searches_deletes_and_refuses_a_bad_address()
    {
        int menu = Num();
        var r = new cls_FHL_Cat_Reporte_Destinatarios { BasedeDatos = Db, ID_Menu = menu, ID_PersonaRegistro = 1, reDes_PersonasDestinatarios = "Ana", reDes_CorreoElectronico = "ana@localhost" };
        Assert.True(r.Guardar(), r.ErrorReporte_Destinatario);
        int id = r.ID_ReporteDestinatario;
        Assert.True(id > 0);
        // Saved without ID_PersonaRegistro; the save must still succeed.
        var s = new cls_FHL_Cat_Reporte_Destinatarios { BasedeDatos = Db, ID_Menu = menu, reDes_PersonasDestinatarios = "Luis", reDes_CorreoElectronico = "luis@localhost" };
        Assert.True(s.Guardar(), s.ErrorReporte_Destinatario);
        var bad = new cls_FHL_Cat_Reporte_Destinatarios { BasedeDatos = Db, ID_Menu = menu, reDes_CorreoElectronico = "nadie" };
        // The address 'nadie' is refused, and the reason goes to ErrorReporte_Destinatario.
        Assert.False(bad.Guardar());
        Assert.Equal("El correo electronico no es valido.", bad.ErrorReporte_Destinatario);
        var q = new cls_FHL_Cat_Reporte_Destinatarios { BasedeDatos = Db, ID_Menu = menu };
        Assert.Equal(2, q.BuscaDestinatarios().Tables[0].Rows.Count);
        q.reDes_PersonasDestinatarios = "Luis";
        // LINQ Single throws unless the name filter leaves exactly one row.
        Assert.Equal("luis@localhost", q.BuscaDestinatarios().Tables[0].Rows.Cast<DataRow>().Single()["reDes_CorreoElectronico"]);
        // Clearing the name and setting id points EliminaDestinatarios at Ana's row, so Luis's row
        // alone remains.
        q.reDes_PersonasDestinatarios = ""; q.ID_ReporteDestinatario = id;
        Assert.True(q.EliminaDestinatarios());
        Assert.Single(q.BuscaDestinatarios().Tables[0].Rows);
    }
}

/// <summary>The jobs that read the account database from the web session (Session["sBase"]). The web request they need
/// changes process-wide state on Mono (configuration, see InSession), so these run alone.</summary>
[CollectionDefinition("web session", DisableParallelization = true)]
public class WebSessionCollection { }

[Collection("web session")]
public class CatalogsFhlSessionTests
{
    /// <summary>
    /// Database placed in the session as sBase for every job below.
    /// </summary>
    const string Db = "FH_RENVEVEL";

    /// <summary>Runs a job inside a web request whose session holds the account database, as the login leaves it.
    /// Mono's System.Web swaps ConfigurationManager's configuration for the web one at the first HttpRequest, and
    /// outside a web host that one loses the connection settings: the test's own configuration is put back.</summary>
    internal static T InSession<T>(string sBase, Func<T> job)
    {
        // Reads ConfigurationManager's private static configSystem by reflection; GetValue and
        // SetValue take null because the field is static.
        var cfg = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
        object own = cfg.GetValue(null);
        // Building the HttpRequest is what swaps the configuration, so the saved object goes back
        // right after, before any job opens a connection.
        var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/wms/", ""), new HttpResponse(new StringWriter()));
        cfg.SetValue(null, own);
        // Attaches an in-process, cookie-based session with id 't' and a 20-minute timeout, marked
        // new and writable, so Session can be used on this context.
        SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("t", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // The classes under test read their database from this key.
        ctx.Session["sBase"] = sBase;
        HttpContext.Current = ctx;
        // The result is taken before finally runs. The finally block clears HttpContext.Current
        // even when the job throws, so later tests don't see this session.
        try { return job(); }
        finally { HttpContext.Current = null; }
    }

    [Fact]
    public void GestionParametro_static_reads_the_session_database()
    {
        string k = TestDb.Unique("P");
        TestDb.Query(Db, "INSERT INTO FHL_GestionParametro (Pag_Parametro, Pag_Valor) VALUES (@p0, ' v1 ')", k);
        Assert.Equal("v1", InSession(Db, () => clsFHL_Cat_GestionParametro.ObtieneParametro(k)));
        // This seeded parameter must read '1' through the session database.
        Assert.Equal("1", InSession(Db, () => clsFHL_Cat_GestionParametro.ObtieneParametro("ID_Editar_OS_Entidad_Origen")));
        // An unknown name gives an empty string here too.
        Assert.Equal("", InSession(Db, () => clsFHL_Cat_GestionParametro.ObtieneParametro(k + "x")));
    }

    [Fact]
    public void GrupoImpuesto_combo_lists_the_session_database_groups()
    {
        string k = TestDb.Unique("I");
        TestDb.Query(Db, "INSERT INTO FHL_GrupoImpuesto (Gri_Descripcion) VALUES (@p0), (@p1)", k + "a", k + "b");
        TestDb.Query(Db, "INSERT INTO FHL_GrupoImpuesto (Gri_Descripcion, ID_Estatus) VALUES (@p0, 2)", k + "c");
        // The ID_Estatus 2 row is left out, so two of the three count. The class is built without
        // a database and takes it from the session.
        Assert.Equal(2, CatalogsFhlTests.Count(InSession(Db, () => new clsFHL_Cat_GrupoImpuesto().CargaCombo()), "Gri_Descripcion", k));
    }

    [Fact]
    public void Procedimiento_combo_of_another_entity_reads_the_session_database()
    {
        string k = TestDb.Unique("S");
        TestDb.Query("FH_ADS", "INSERT INTO FHL_Procedimiento (Pro_Nombre, Pro_Tipo) VALUES (@p0, 'D'), (@p1, 'D'), (@p2, 'S')", k + "a", k + "b", k + "c");
        // The constructor names FH_NOEXISTE, yet CargaCombo_Mobil runs under a session naming
        // FH_RENVEVEL. It must count the two 'D' rows and not the 'S' one.
        var p = new clsFH_Cat_Procedimiento("FH_NOEXISTE") { Pro_Tipo = "D", ID_PersonaEntidad = 2 };
        Assert.Equal(2, CatalogsFhlTests.Count(InSession(Db, () => p.CargaCombo_Mobil()), "Pro_Nombre", k));
    }
}
