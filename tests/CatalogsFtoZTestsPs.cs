/*
 * Exercises catalogs P to S: Puerta, Puesto, RelacionLaboral, ServiciosAdicionales, RegConteo,
 * Roll and Seguridad. Each test seeds keyed rows directly, using Id to take back the generated id
 * of an INSERT ... RETURNING, and then checks each method's filters by status, id, person, role or
 * organisation. Puerta also shows that an organisation id alone sends the query to that
 * organisation's database, found through MELVIFEN_PersonaEntidad in the session's database.
 * Seguridad builds an application, a module, two menus, a role and a person, saves permissions for
 * both menus and reads them back through its lookup methods.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>Catalogs P..S: Puerta, Puesto, RegConteo, RelacionLaboral, Roll, Seguridad, ServiciosAdicionales.</summary>
public class CatalogsFtoZTestsPs
{
    const string Db = CatalogsFtoZTests.Db;

    /// <summary>
    /// Returns the first cell of the first row, so on a multi-row INSERT ... RETURNING it is the
    /// first row's id.
    /// </summary>
    static int Id(string sql, params object[] v) => Convert.ToInt32(TestDb.Query(Db, sql, v).Rows[0][0]);

    [Fact]
    public void Puerta_consulta_filters_and_runs_in_the_entitys_database()
    {
        string k = TestDb.Unique("Pue");
        // k+"a" has status 1 and k+"b" has status 2; a third row lives only in FH_TALRANO.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Puerta (Pue_Descripcion, ID_Estatus) VALUES (@p0, 1), (@p1, 2)", k + "a", k + "b");
        TestDb.Query("FH_TALRANO", "INSERT INTO MELVIFEN_Puerta (Pue_Descripcion) VALUES (@p0)", k + "t");
        var p = new clsMELVIFEN_Cat_Puerta { BaseDeDatos = Db, Pue_Descripcion = k };
        // With no status set, both rows of the account database come back and the FH_TALRANO row
        // does not.
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(p.Consulta(), "Pue_Descripcion", k));
        p.ID_Estatus = 2;
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(p.Consulta(), "Pue_Descripcion", k));
        // another organisation's doors: its database is read from MELVIFEN_PersonaEntidad in the session's database
        int ent = new Random().Next(100000, 900000);
        // Points a random organisation at FH_TALRANO on 127.0.0.1.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaEntidad (ID_PersonaEntidad, Pem_BaseDatos, Pem_Servidor) VALUES (@p0, 'FH_TALRANO', '127.0.0.1')", ent);
        CatalogsFtoZTests.Session();
        // With no BaseDeDatos, only ID_PersonaEntidad selects the database, so only the FH_TALRANO
        // row k+"t" is found.
        Assert.Equal(new[] { k + "t" }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Puerta { ID_PersonaEntidad = ent, Pue_Descripcion = k }.Consulta(), "Pue_Descripcion", k));
    }

    [Fact]
    public void Simple_combos_Puesto_RelacionLaboral_ServiciosAdicionales()
    {
        string k = TestDb.Unique("Cb");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Puesto (Pue_Descripcion) VALUES (@p0), (@p1)", k + "a", k + "b");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_RelacionLaboral (Rlab_Descripcion) VALUES (@p0), (@p1)", k + "a", k + "b");
        // s is the id of k+"a", the first row and the only one with Sea_IncluyeMonto 1.
        int s = Id("INSERT INTO MELVIFEN_ServicioAdicional (Sea_Descripcion, Sea_IncluyeMonto) VALUES (@p0, 1), (@p1, 0), (@p2, 0) RETURNING ID_ServicioAdicional", k + "a", k + "b", k + "c");
        // Deactivates k+"c" so the combo must leave it out.
        TestDb.Query(Db, "UPDATE MELVIFEN_ServicioAdicional SET ID_Estatus = 2 WHERE Sea_Descripcion = @p0", k + "c");
        Assert.Equal(2, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Puesto { BasedeDatos = Db }.CargaCombo(), "Pue_Descripcion", k).Length);
        Assert.Equal(2, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_RelacionLaboral { BasedeDatos = Db }.CargaCombo(), "Rlab_Descripcion", k).Length);
        var sa = new clsMELVIFEN_Cat_ServiciosAdicionales { BasedeDatos = Db, ID_ServicioAdicional = s };
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(sa.CargaCombo(), "Sea_Descripcion", k));
        // The row for id s must be k+"a" with IncluyeMonto 1.
        DataRow one = sa.HabilitaCapturaServAd().Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(k + "a", one["Sea_Descripcion"]);
        Assert.Equal(1, Convert.ToInt32(one["Sea_IncluyeMonto"]));
    }

    [Fact]
    public void RegConteo_lists_counts_by_status_and_the_counting_people()
    {
        string k = TestDb.Unique("Cnt");
        int per = Id("INSERT INTO MELVIFEN_Persona (Per_Nombre) VALUES (@p0) RETURNING ID_Persona", k);
        int st = new Random().Next(100000, 900000);
        // Rows k+"a" and k+"b" get the random status st and a second k+"a" gets status 1; all
        // three are tied to the seeded person.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_InventarioConteo (ID_Incidencia, Inv_Referencia, ID_Estatus, ID_PersonaUsuario) VALUES ('', @p0, @p3, @p2), ('', @p1, @p3, @p2), ('', @p0, 1, @p2)", k + "a", k + "b", per, st);
        var rc = new clsMELVIFEN_Cat_RegConteo { BaseDatos = Db };
        // With no status filter, all three counts are listed.
        Assert.Equal(3, CatalogsFtoZTests.Col(rc.CargaCombo(), "Inv_Referencia", k).Length);
        rc.Id_Estatus = st;
        // Filtering by st drops the status-1 row.
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(rc.CargaCombo(), "Inv_Referencia", k));
        // The seeded person is offered as the counting user, under the column Nombre.
        Assert.Equal(new[] { k }, CatalogsFtoZTests.Col(rc.CargaComboUsuario(), "Nombre", k));
    }

    [Fact]
    public void Roll_searches_by_name_status_person_and_organisation()
    {
        string k = TestDb.Unique("Rol");
        int ent = new Random().Next(100000, 900000);
        // Role k+"a" is saved under organisation ent; k+"b" is saved with status 2 under ent + 1.
        int a = Id("INSERT INTO MELVIFEN_Roll (Rol_Nombre, ID_PersonaEntidad) VALUES (@p0, @p1) RETURNING ID_Roll", k + "a", ent);
        Id("INSERT INTO MELVIFEN_Roll (Rol_Nombre, Rol_Estatus, ID_PersonaEntidad) VALUES (@p0, 2, @p1) RETURNING ID_Roll", k + "b", ent + 1);
        int per = Id("INSERT INTO MELVIFEN_Persona (Per_Nombre, ID_Roll) VALUES (@p0, @p1) RETURNING ID_Persona", k, a);
        var r = new clsMELVIFEN_Cat_Roll { BasedeDatos = Db, Rol_Nombre = k };
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(r.CargaRoll(), "Rol_Nombre", k));
        r.Rol_Estatus = 2;
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(r.CargaRoll(), "Rol_Nombre", k));
        // Status 0 clears the status filter, so only the person filter applies.
        r.Rol_Estatus = 0; r.Persona = per;
        Assert.Equal(new[] { k + "a" }, CatalogsFtoZTests.Col(r.CargaRoll(), "Rol_Nombre", k));
        // The organisation filter returns only the role saved under ent.
        Assert.Equal(new[] { k + "a" }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Roll { BasedeDatos = Db, ID_PersonaEntidad = ent }.CargaRollGlobal(), "Rol_Nombre", k));
    }

    [Fact]
    public void Seguridad_saves_permissions_reads_them_and_refuses_an_unknown_menu()
    {
        string k = TestDb.Unique("Seg");
        int app = Id("INSERT INTO MELVIFEN_Aplicacion (Apl_Descripcion) VALUES (@p0) RETURNING ID_Aplicacion", k);
        int mod = Id("INSERT INTO MELVIFEN_Modulo (ID_Aplicacion, Mod_Descripcion) VALUES (@p0, @p1) RETURNING ID_Modulo", app, k + "m");
        int m1 = Id("INSERT INTO MELVIFEN_Menu (ID_Aplicacion, ID_Modulo, Men_Descripcion) VALUES (@p0, @p1, @p2) RETURNING ID_Menu", app, mod, k + "1");
        int m2 = Id("INSERT INTO MELVIFEN_Menu (ID_Aplicacion, ID_Modulo, Men_Descripcion) VALUES (@p0, @p1, @p2) RETURNING ID_Menu", app, mod, k + "2");
        int rol = Id("INSERT INTO MELVIFEN_Roll (Rol_Nombre) VALUES (@p0) RETURNING ID_Roll", k);
        int per = Id("INSERT INTO MELVIFEN_Persona (Per_Nombre, ID_Roll) VALUES (@p0, @p1) RETURNING ID_Persona", k + "p", rol);
        // Opt "A" with read 1, write 0 and visible 1 for the first menu.
        var s = new clsMELVIFEN_Cat_Seguridad { BasedeDatos = Db, ID_Persona = per, ID_Aplicacion = app, ID_Modulo = mod, ID_Menu = m1, Per_Lectura = "1", Per_Escritura = "0", Per_Visible = "1", Opt = "A" };
        Assert.Equal("0", s.CargaSeguridadCabEdit().Tables[0].Rows[0]["Error"].ToString());
        // The second menu is saved with write 1, so the two rows read back differ only in
        // Per_Escritura.
        s.ID_Menu = m2; s.Per_Escritura = "1";
        Assert.Equal("0", s.CargaSeguridadCabEdit().Tables[0].Rows[0]["Error"].ToString());
        DataTable cab = s.CargaSeguridadCab().Tables[0];
        Assert.Equal(2, cab.Rows.Count);
        // Ordered by menu id, write must read "0" for the first menu and "1" for the second.
        Assert.Equal(new[] { "0", "1" }, cab.Rows.Cast<DataRow>().OrderBy(r => Convert.ToInt32(r["ID_Menu"])).Select(r => r["Per_Escritura"].ToString()).ToArray());
        // Read by role instead of person, the first row reports Per_Lectura 0; no permission was
        // saved for this role.
        Assert.Equal(0, Convert.ToInt32(new clsMELVIFEN_Cat_Seguridad { BasedeDatos = Db, ID_Roll = rol, ID_Aplicacion = app, ID_Modulo = mod }.CargaSeguridadCab().Tables[0].Rows[0]["Per_Lectura"]));
        s.ID_Menu = -1;
        // An unknown menu is refused with a message naming its id.
        Assert.Equal("No existe la opcion de menu -1", s.CargaSeguridadCabEdit().Tables[0].Rows[0]["ErrorDesc"]);
        Assert.Equal(new[] { k + "1", k + "2" }, CatalogsFtoZTests.Col(s.CargaSeguridadMenuOpcion(), "Men_Descripcion", k));
        Assert.Equal(new[] { k + "p" }, CatalogsFtoZTests.Col(s.CargaSeguridadMenuPersona(), "Nombre", k));
        Assert.Equal(new[] { k }, CatalogsFtoZTests.Col(s.CargaSeguridadMenuAplicacion(), "Apl_Descripcion", k));
        Assert.Equal(new[] { k + "m" }, CatalogsFtoZTests.Col(s.CargaSeguridadMenuModulo(), "Mod_Descripcion", k));
        // TipoBusqueda 1 with a role lists the people of that role.
        var pr = new clsMELVIFEN_Cat_Seguridad { BasedeDatos = Db, ID_Roll = rol, TipoBusqueda = 1 };
        Assert.Equal(new[] { k + "p" }, CatalogsFtoZTests.Col(pr.CargaSeguridadMenuPersonaRoll(), "Nombre", k));
    }
}
