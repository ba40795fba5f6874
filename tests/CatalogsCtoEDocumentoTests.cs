/*
 * Tests for the catalog classes' loading methods, run against the shared test database. Each test
 * first writes its own rows through TestDb, tagged with a prefix from TestDb.Unique. It then calls
 * the class under test and keeps only the returned rows that carry that prefix, through
 * CatalogsCtoETests.Mine. Because of this, rows left by earlier runs or by other tests don't
 * change the counts. The tests share no state except the database, so they need no particular
 * order.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>Departments, documents, packaging and companies, against FH_RENVEVEL.</summary>
public class CatalogsCtoEDocumentoTests
{
    /// <summary>
    /// Borrowed from CatalogsCtoETests, so both classes use the same database and filter results
    /// the same way.
    /// </summary>
    const string Db = CatalogsCtoETests.Db;
    static DataRow[] Mine(DataSet ds, string col, string key) => CatalogsCtoETests.Mine(ds, col, key);

    /// <summary>Inserts two active rows and one inactive row whose description starts with the key.</summary>
    static string TresFilas(string table, string col)
    {
        string u = TestDb.Unique("D");
        // @p0, @p1 and @p2 bind the three descriptions in order; the status-2 row is the one the
        // combo tests expect to be left out.
        TestDb.Query(Db, $"INSERT INTO {table} ({col}, ID_Estatus) VALUES (@p0, 1), (@p1, 1), (@p2, 2)", u + " a", u + " b", u + " baja");
        return u;
    }

    [Fact]
    public void Departamento_combo_lists_the_active_departments()
    {
        string u = TresFilas("MELVIFEN_Departamento", "Dep_Descripcion");
        // Assert.Equal compares the sequences in order, so the combo must return the " a" row
        // before the " b" row.
        var rows = Mine(new clsMELVIFEN_Cat_Departamento { BasedeDatos = Db }.CargaCombo(), "Dep_Descripcion", u);
        Assert.Equal(new[] { u + " a", u + " b" }, rows.Select(r => r["Dep_Descripcion"].ToString()));
    }

    [Fact]
    public void DocumentoComportamiento_combo_lists_the_active_behaviours()
    {
        string u = TresFilas("MELVIFEN_DocumentoComportamiento", "DocC_Descripcion");
        var rows = Mine(new clsMELVIFEN_Cat_DocumentoComportamiento { BasedeDatos = Db }.CargaCombo(), "DocC_Descripcion", u);
        Assert.Equal(new[] { u + " a", u + " b" }, rows.Select(r => r["DocC_Descripcion"].ToString()));
    }

    [Fact]
    public void DocumentoTipo_combo_lists_the_active_types()
    {
        string u = TresFilas("MELVIFEN_DocumentoTipo", "DocT_Descripcion");
        var rows = Mine(new clsMELVIFEN_Cat_DocumentoTipo { BasedeDatos = Db }.CargaCombo(), "DocT_Descripcion", u);
        Assert.Equal(new[] { u + " a", u + " b" }, rows.Select(r => r["DocT_Descripcion"].ToString()));
    }

    [Fact]
    public void Empaque_combo_lists_the_active_packages()
    {
        string u = TresFilas("MELVIFEN_Empaque", "Emp_Descripcion");
        var rows = Mine(new clsMELVIFEN_Cat_Empaque { BasedeDatos = Db }.CargaCombo(), "Emp_Descripcion", u);
        Assert.Equal(new[] { u + " a", u + " b" }, rows.Select(r => r["Emp_Descripcion"].ToString()));
    }

    [Fact]
    public void Documento_combos_and_the_documents_held_for_an_incident()
    {
        string u = TestDb.Unique("DO");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_DocumentoComportamiento (DocC_Descripcion) VALUES (@p0)", u);
        // The description is unique to this run, so MAX returns the behaviour row just inserted.
        int comp = Convert.ToInt32(TestDb.Query(Db, "SELECT MAX(ID_DocumentoComportamiento) FROM MELVIFEN_DocumentoComportamiento WHERE DocC_Descripcion = @p0", u).Rows[0][0]);
        // The " ine" document gets behaviour comp and Doc_ASubir 1; " acta" gets neither.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Documento (Doc_Descripcion, ID_DocumentoComportamiento, Doc_ASubir) VALUES (@p0, @p2, 1), (@p1, NULL, 0)", u + " ine", u + " acta", comp);
        // Ordered by description, " acta" sorts before " ine", so Rows[0] is acta and Rows[1] is
        // ine.
        var ids = TestDb.Query(Db, "SELECT ID_Documento FROM MELVIFEN_Documento WHERE Doc_Descripcion LIKE CONCAT(@p0, '%') ORDER BY Doc_Descripcion", u);
        // Both documents hang off incident u: acta is held by person 7 and ine by person 8.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_DocumentoIncidencia (ID_Incidencia, ID_Documento, ID_Persona) VALUES (@p0, @p1, 7), (@p0, @p2, 8)", u, ids.Rows[0][0], ids.Rows[1][0]);
        var d = new clsMELVIFEN_Cat_Documento { BasedeDatos = Db };
        Assert.Equal(2, Mine(d.CargaCombo(), "Doc_Descripcion", u).Length);
        // Only " ine" has Doc_ASubir 1, so it is the single document to upload.
        Assert.Equal(u + " ine", Assert.Single(Mine(d.CargaComboDocumentosASubir(), "Doc_Descripcion", u))["Doc_Descripcion"]);
        d.ID_Inicidencia = u;
        Assert.Equal(2, d.CargaDocumentoDeTicket().Tables[0].Rows.Count);
        // Person 8 holds only the " ine" document, so one row is expected.
        d.ID_PersonaUsuario = 8;
        Assert.Equal(u + " ine", Assert.Single(d.CargaDocumentoExistente().Tables[0].Rows.Cast<DataRow>())["Doc_Descripcion"]);
        // With the person reset to 0 and the behaviour set to comp, only " ine" matches.
        d.ID_PersonaUsuario = 0; d.ID_DocumentoComportamiento = comp;
        Assert.Single(d.CargaDocumentoDeTicket().Tables[0].Rows);
    }

    [Fact]
    public void DocumentosPersonaFisica_searches_the_catalog_and_lists_what_a_person_holds()
    {
        string u = TestDb.Unique("DP");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_CatDocumentosPersonaFisica (Documento, docPF_Requerido) VALUES (@p0, 1), (@p1, 0)", u + " curp", u + " licencia");
        var c = new clsMELVIFEN_Cat_DocumentosPersonaFisica { BasedeDatos = Db, Documento = u };
        var cat = c.MuestraCatDocumentosPersonaFisica().Tables[0];
        Assert.Equal(2, cat.Rows.Count);
        // The search text " lic" matches only the " licencia" row, while u alone matched both
        // rows.
        c.Documento = u + " lic";
        Assert.Single(c.MuestraCatDocumentosPersonaFisica().Tables[0].Rows);
        // Random.Next excludes its upper bound, so the id falls in 100000000..199999999.
        int persona = new Random().Next(100000000, 200000000);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaFisicaDocumentos (ID_PersonaFisica, ID_Documento, docPF_Recibido) VALUES (@p0, @p1, 1)",
            persona, cat.Select("Documento = '" + u + " licencia'")[0]["ID_Documento"]);
        c.ID_PersonaFisica = persona;
        var held = Mine(c.CargaDocumentosporPersonaFisica(), "Documento", u);
        Assert.Equal(2, held.Length);    // the required one, not yet handed in, and the one handed in
        Assert.Equal(1, Convert.ToInt32(held.Single(r => r["Documento"].ToString() == u + " licencia")["docPF_Recibido"]));
    }

    [Fact]
    public void Empresa_lists_the_local_companies_and_the_AX_companies_from_FH_ADS()
    {
        string u = TestDb.Unique("EM");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Empresa (Emp_Nombre) VALUES (@p0), (@p1)", u + " uno", u + " dos");
        // These rows go into FH_ADS rather than Db; only " ax" has an Emp_ClaveAx.
        TestDb.Query("FH_ADS", "INSERT INTO MELVIFEN_Empresa (Emp_Nombre, Emp_ClaveAx) VALUES (@p0, 'AX1'), (@p1, NULL)", u + " ax", u + " sin ax");
        var e = new clsMELVIFEN_Cat_Empresa { BasedeDatos = Db };
        Assert.Equal(2, Mine(e.CargaCombo(), "Emp_Nombre", u).Length);
        // CargaComboAx is expected to list only the FH_ADS company that has an AX key, not " sin
        // ax".
        Assert.Equal(u + " ax", Assert.Single(Mine(e.CargaComboAx(), "Emp_Nombre", u))["Emp_Nombre"]);
    }
}
