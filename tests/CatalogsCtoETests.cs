/*
 * Runs the catalog classes from training licences to accounting accounts against the FH_RENVEVEL
 * database, one test per class. Each test makes its own unique key and puts it at the front of
 * every name or key it writes. Counts are then taken over those rows alone, directly or through
 * Mine. The pattern is to save two rows, search broadly then narrowly, and then repeat a key so
 * the class refuses it. Refusals come back as Error 1 with ErrorDesc, as a false return with a
 * message, or, for some classes, both ways. Db and Mine are shared with the other catalog test
 * classes.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>clsMELVIFEN_Cat_CapacitacionLicencia ... _CuentaContable, against FH_RENVEVEL.</summary>
public class CatalogsCtoETests
{
    /// <summary>
    /// Every catalog test class in this set reads this constant, so changing it moves all of them
    /// to another database.
    /// </summary>
    internal const string Db = "FH_RENVEVEL";

    /// <summary>The rows of the first table whose column starts with the test's unique key.</summary>
    internal static DataRow[] Mine(DataSet ds, string col, string key) =>
        ds.Tables[0].Rows.Cast<DataRow>().Where(r => r[col].ToString().StartsWith(key)).ToArray();

    [Fact]
    public void CapacitacionLicencia_saves_searches_and_refuses_a_repeated_key()
    {
        string u = TestDb.Unique("CL");
        var c = new clsMELVIFEN_Cat_CapacitacionLicencia { BasedeDatos = Db, ID_PersonaUsuario = 1 };
        foreach (var k in new[] { "1", "2" })
        {
            c.CapL_Clave = u + k; c.CapL_Descripcion = "Licencia " + u + k;
            Assert.Equal(0, Convert.ToInt32(c.GuardaCapacitacion().Tables[0].Rows[0]["Error"]));
        }
        // The description is blanked so only the key prefix filters; Mine keeps this run's rows.
        c.CapL_Clave = u; c.CapL_Descripcion = "";
        Assert.Equal(2, Mine(c.CargaCapacitacion(), "CapL_Clave", u).Length);
        c.CapL_Clave = u + "2";
        Assert.Single(c.CargaCapacitacion().Tables[0].Rows);
        Assert.Equal(2, Mine(c.CargaComboCapacitacion(), "CapL_Clave", u).Length);
        // Only the description changes; the key stays u+"2", and the refusal shows the key alone
        // decides the repeat.
        c.CapL_Descripcion = "otra";
        var r = c.GuardaCapacitacion().Tables[0].Rows[0];
        Assert.Equal(1, Convert.ToInt32(r["Error"]));
        Assert.Equal("La clave " + u + "2 ya existe.", r["ErrorDesc"]);
    }

    [Fact]
    public void CategoriaInconformidad_saves_learns_the_new_id_searches_and_refuses_a_repeated_description()
    {
        string u = TestDb.Unique("CI");
        var c = new clsMELVIFEN_Cat_CategoriaInconformidad { BasedeDatos = Db, ID_PersonaUsuario = 1, caIn_Descripcion = u + " uno" };
        // Guardar returns a boolean, with its message in ErrorTipoInconformidad, and on success
        // sets ID_CategoriaInconformidad to the new id.
        Assert.True(c.Guardar(), c.ErrorTipoInconformidad);
        Assert.True(c.ID_CategoriaInconformidad > 0);
        var d = new clsMELVIFEN_Cat_CategoriaInconformidad { BasedeDatos = Db, ID_CategoriaInconformidad = 0, caIn_Descripcion = u + " dos" };
        Assert.True(d.Guardar(), d.ErrorTipoInconformidad);
        var q = new clsMELVIFEN_Cat_CategoriaInconformidad { BasedeDatos = Db, caIn_Descripcion = u };
        Assert.Equal(2, q.MuestaCatCategoriaInconformidad().Tables[0].Rows.Count);
        q.caIn_Descripcion = u + " dos";
        Assert.Single(q.MuestaCatCategoriaInconformidad().Tables[0].Rows);
        var e = new clsMELVIFEN_Cat_CategoriaInconformidad { BasedeDatos = Db, caIn_Descripcion = u + " uno" };
        // e repeats the description " uno", so Guardar refuses it.
        Assert.False(e.Guardar());
        Assert.Equal("La categoría " + u + " uno ya existe.", e.ErrorTipoInconformidad);
    }

    [Fact]
    public void Cedis_lists_the_centres_and_filters_by_description()
    {
        string u = TestDb.Unique("CD");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Cedis (Cedis_Descripcion, Cedis_Default) VALUES (@p0, 1), (@p1, 0)", u + " norte", u + " sur");
        var c = new clsMELVIFEN_Cat_Cedis { BaseDeDatos = Db, Cedis_Descripcion = u };
        // ConsultaCatCedis is called with 1 both times; Cedis_Descripcion alone varies the filter.
        var rows = c.ConsultaCatCedis(1).Tables[0];
        Assert.Equal(2, rows.Rows.Count);
        Assert.Equal(1, Convert.ToInt32(rows.Select("Cedis_Descripcion = '" + u + " norte'")[0]["Cedis_Default"]));
        c.Cedis_Descripcion = u + " sur";
        Assert.Single(c.ConsultaCatCedis(1).Tables[0].Rows);
    }

    [Fact]
    public void CertificadoTipo_filters_by_id_and_description()
    {
        string u = TestDb.Unique("CT");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_CertificadoTipo (Crt_Descripcion) VALUES (@p0), (@p1)", u + " A", u + " B");
        var c = new clsMELVIFEN_Cat_CertificadoTipo { BasedeDatos = Db };
        // CargaCertificado filters by the object it is handed, not by c's own fields: a
        // description first, then an id.
        var both = c.CargaCertificado(new clsMELVIFEN_Cat_CertificadoTipo { Descripcion = u }).Tables[0];
        Assert.Equal(2, both.Rows.Count);
        int idB = Convert.ToInt32(both.Select("Crt_Descripcion = '" + u + " B'")[0]["ID_CertificadoTipo"]);
        var one = c.CargaCertificado(new clsMELVIFEN_Cat_CertificadoTipo { ID_Certificado = idB }).Tables[0];
        Assert.Equal(u + " B", Assert.Single(one.Rows.Cast<DataRow>())["Crt_Descripcion"]);
        // A null filter returns every type, so at least this run's two.
        Assert.True(c.CargaCertificado(null).Tables[0].Rows.Count >= 2);
    }

    [Fact]
    public void Cliente_combos_list_the_entities_by_name_and_by_group()
    {
        string u = TestDb.Unique("CC");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EntidadNegocioGrupo (Eng_Nombre) VALUES (@p0)", u);
        int g = Convert.ToInt32(TestDb.Query(Db, "SELECT ID_EntidadNegocioGrupo FROM MELVIFEN_EntidadNegocioGrupo WHERE Eng_Nombre = @p0", u).Rows[0][0]);
        // Only " uno" gets group g; " dos" has NULL, so the group search must return " uno" alone.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EntidadNegocio (Ene_RazonSocial, ID_EntidadNegocioGrupo) VALUES (@p0, @p2), (@p1, NULL)", u + " uno", u + " dos", g);
        var c = new clsMELVIFEN_Cat_Cliente { BasedeDatos = Db, ls_Busqueda = u };
        Assert.Equal(2, c.CargaCombo().Tables[0].Rows.Count);
        c.ls_Busqueda = u + " dos";
        Assert.Equal(u + " dos", Assert.Single(c.CargaCombo().Tables[0].Rows.Cast<DataRow>())["Ene_RazonSocial"]);
        c.ID_EntidadNegocioGrupo = g;
        Assert.Equal(u + " uno", Assert.Single(Mine(c.ConsultaEntidadNegocioporGrupo(), "Ene_RazonSocial", u))["Ene_RazonSocial"]);
        // Both entities appear in ConsultaEntidadNoVarios, grouped or not.
        Assert.Equal(2, Mine(c.ConsultaEntidadNoVarios(), "Ene_RazonSocial", u).Length);
    }

    [Fact]
    public void CodigoPostal_saves_searches_combos_and_refuses_a_repeated_neighbourhood()
    {
        // The postal code is the first 8 characters of one unique key; the state name is a second
        // unique key.
        string cp = TestDb.Unique("").Substring(0, 8), edo = TestDb.Unique("Edo");
        var c = new clsMELVIFEN_Cat_CodigoPostal { BasedeDatos = Db, ID_PersonaUsuario = 1, Cod_CodigoPostal = cp, Cod_Estado = edo,
            Cod_Delegacion_Municipio = "Cuauhtemoc", Cod_Ciudad = "CDMX", Cod_TipoAsentamiento = "Colonia", Cod_TipoZonaAsentamiento = "Urbano",
            Cod_Latitud = 19.4326f, Cod_Longitud = -99.1332f, Cod_TarifaNeta = 8.5f };
        // Both rows share the postal code and municipality and differ only in Cod_Colonia.
        foreach (var col in new[] { "Centro", "Doctores" })
        {
            c.Cod_Colonia = col;
            Assert.Equal(0, Convert.ToInt32(c.GuardaCodigoPostal().Tables[0].Rows[0]["Error"]));
        }
        var rows = c.CargaCodigoPostal().Tables[0];
        Assert.Equal(2, rows.Rows.Count);
        // Latitude is passed as a float, so the read-back is compared to 3 decimal places only.
        Assert.Equal(19.4326, Convert.ToDouble(rows.Rows[0]["Cod_Latitud"]), 3);
        c.ID_CodigoPostal = Convert.ToInt32(rows.Select("Cod_Colonia = 'Doctores'")[0]["ID_CodigoPostal"]);
        Assert.Equal("Doctores", Assert.Single(c.ObtenerCodigoPostal().Tables[0].Rows.Cast<DataRow>())["Cod_Colonia"]);
        // Two colonias share one municipality, so the municipality combo gives a single row.
        Assert.Equal("Cuauhtemoc", Assert.Single(c.CargaComboMunicipioCodigoPostal().Tables[0].Rows.Cast<DataRow>())[0]);
        // The id goes back to 0 and the colonia to "Centro", so this is a new row repeating a
        // colonia of the same code.
        c.ID_CodigoPostal = 0; c.Cod_Colonia = "Centro";
        var r = c.GuardaCodigoPostal().Tables[0].Rows[0];
        Assert.Equal(1, Convert.ToInt32(r["Error"]));
        Assert.Equal("La colonia Centro del código postal " + cp + " ya existe.", r["ErrorDesc"]);
    }

    [Fact]
    public void Combustible_filters_by_id_and_description()
    {
        string u = TestDb.Unique("CB");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Combustible (Com_Descripcion) VALUES (@p0), (@p1)", u + " diesel", u + " magna");
        var c = new clsMELVIFEN_Cat_Combustible { BaseDeDatos = Db, Com_Descripcion = u };
        var both = c.CombustibleConsulta().Tables[0];
        Assert.Equal(2, both.Rows.Count);
        // The description is set to null so the lookup goes by id alone.
        c.Com_Descripcion = null;
        c.ID_Combustible = Convert.ToInt32(both.Select("Com_Descripcion = '" + u + " magna'")[0]["ID_Combustible"]);
        Assert.Equal(u + " magna", Assert.Single(c.CombustibleConsulta().Tables[0].Rows.Cast<DataRow>())["Com_Descripcion"]);
    }

    [Fact]
    public void ConceptosContables_saves_searches_and_refuses_a_repeat()
    {
        string u = TestDb.Unique("CO");
        var c = new clsMELVIFEN_Cat_ConceptosContables { BaseDeDatos = Db, ID_Usuario = 1 };
        foreach (var k in new[] { " flete", " maniobra" })
        {
            c.Con_Descripcion = u + k;
            Assert.True(c.Guarda(), c.MensajeDeResultado);
        }
        c.Con_Descripcion = u;
        Assert.Equal(2, c.Consulta().Tables[0].Rows.Count);
        c.Con_Descripcion = u + " flete";
        Assert.Single(c.Consulta().Tables[0].Rows);
        // c still holds u+" flete", so Guarda returns false with the repeat message.
        Assert.False(c.Guarda());
        Assert.Equal("El concepto " + u + " flete ya existe.", c.MensajeDeResultado);

    }

    [Fact]
    public void CuentaContable_saves_searches_combos_and_refuses_a_repeated_account()
    {
        string u = TestDb.Unique("CU");
        var c = new clsMELVIFEN_Cat_CuentaContable { BasedeDatos = Db, ID_PersonaUsuario = 1, ID_Estatus = 1 };
        foreach (var k in new[] { "-100", "-200" })
        {
            c.Ctc_NumeroCuenta = u + k; c.Ctc_Descripcion = "Cuenta " + k;
            Assert.Equal(0, Convert.ToInt32(c.GuardaCuentaContable().Tables[0].Rows[0]["Error"]));
        }
        var q = new clsMELVIFEN_Cat_CuentaContable { BasedeDatos = Db, Ctc_NumeroCuenta = u };
        Assert.Equal(2, q.ConsultaCuentaContable().Tables[0].Rows.Count);
        q.Ctc_NumeroCuenta = u + "-200";
        Assert.Single(q.ConsultaCuentaContable().Tables[0].Rows);
        Assert.Equal(2, Mine(q.CargaCombo(), "Ctc_NumeroCuenta", u).Length);
        // c still holds the account u+"-200" from the loop, so this save is refused.
        var r = c.GuardaCuentaContable().Tables[0].Rows[0];
        Assert.Equal(1, Convert.ToInt32(r["Error"]));
        Assert.Equal("La cuenta " + u + "-200 ya existe.", r["ErrorDesc"]);
    }
}
