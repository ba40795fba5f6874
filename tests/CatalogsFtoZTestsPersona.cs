/*
 * Exercises clsMELVIFEN_Cat_Persona and clsMELVIFEN_Cat_Proveedor against the account database.
 * Persona saves go through PersonaCabEditGlobal, whose outcome (Error, ErrorDesc, ID_Persona) is
 * read by Guarda from the last table of the result. The Persona test chains save, search,
 * duplicate-alias refusal, login check, company check, confirmation mail and deactivation on the
 * same two people. The role test seeds two roles and three people and checks each picker method.
 * The Proveedor test contrasts a lookup bound to BasedeDatos with one that takes the session's
 * database.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>clsMELVIFEN_Cat_Persona (people / system users) and clsMELVIFEN_Cat_Proveedor.</summary>
public class CatalogsFtoZTestsPersona
{
    const string Db = CatalogsFtoZTests.Db;

    static DataRow Guarda(clsMELVIFEN_Cat_Persona p)
    {
        DataSet ds = p.PersonaCabEditGlobal();
        // The save's outcome sits in the first row of the last table of the returned set.
        return ds.Tables[ds.Tables.Count - 1].Rows[0];
    }

    [Fact]
    public void Persona_saves_searches_and_refuses_a_repeated_alias()
    {
        string k = TestDb.Unique("Per");
        // The password "x1" and the mail address set here are reused by the login and mail checks
        // further down.
        var p = new clsMELVIFEN_Cat_Persona { BasedeDatos = Db, OptWeb = 1, Per_Nombre = k + "a", Per_Alias = k + "a", Per_Contrasena = "x1", Per_Correo = k + "@wms.test", ID_PersonaUsuario = 1 };
        DataRow r = Guarda(p);
        Assert.Equal("0", r["Error"].ToString());
        int a = Convert.ToInt32(r["ID_Persona"]);
        // The chained assignment gives the second person the same text for name and alias.
        p.Per_Nombre = p.Per_Alias = k + "b";
        int b = Convert.ToInt32(Guarda(p)["ID_Persona"]);

        // Without an id, every person whose alias starts with the key is listed.
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Persona { BasedeDatos = Db }.CargaPersonaGlobal(), "Per_Alias", k));
        var one = new clsMELVIFEN_Cat_Persona { BasedeDatos = Db, ID_Persona = b };
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(one.CargaPersonaGlobal(), "Per_Alias", k));
        // A newly saved person reports Estatus "ACTIVO"; the deactivation at the end expects this
        // to become "INACTIVO".
        Assert.Equal("ACTIVO", one.CargaPersona().Tables[0].Rows[0]["Estatus"]);

        // The name is still k+"b" but the alias repeats the first person's, so the save must be
        // refused.
        p.Per_Alias = k + "a";
        r = Guarda(p);
        Assert.Equal("1", r["Error"].ToString());
        Assert.Equal("El alias " + k + "a ya existe", r["ErrorDesc"]);

        // login check, company, confirmation e-mail, deactivation (in the session's database)
        Assert.Single(new clsMELVIFEN_Cat_Persona { BasedeDatos = Db, Per_Alias = k + "a", Per_Contrasena = "x1" }.CargaPersonaUsuario().Tables[0].Rows);
        // Same alias with the wrong password returns no row, while "x1" above returns exactly one.
        Assert.Empty(new clsMELVIFEN_Cat_Persona { BasedeDatos = Db, Per_Alias = k + "a", Per_Contrasena = "bad" }.CargaPersonaUsuario().Tables[0].Rows);
        // Only person a gets company 7, so VerificaEmpresa must return 1 for a and 0 for b.
        TestDb.Query(Db, "UPDATE MELVIFEN_Persona SET ID_Empresa = 7 WHERE ID_Persona = @p0", a);
        Assert.Equal(1, new clsMELVIFEN_Cat_Persona { BasedeDatos = Db, ID_Persona = a, ID_Empresa = 7 }.VerificaEmpresa());
        Assert.Equal(0, new clsMELVIFEN_Cat_Persona { BasedeDatos = Db, ID_Persona = b, ID_Empresa = 7 }.VerificaEmpresa());
        // The returned text names the address stored when a was saved.
        Assert.Equal("Correo enviado a " + k + "@wms.test", new clsMELVIFEN_Cat_Persona { BasedeDatos = Db, ID_Persona = a }.EnviaCorreoConfirmacion());
        CatalogsFtoZTests.Session();
        // This object has no BasedeDatos, so it relies on the session set on the previous line;
        // ID_Estatus 2 deactivates a.
        Assert.True(new clsMELVIFEN_Cat_Persona { ID_Persona = a, ID_Estatus = 2 }.Inactiva_Activa_Usuario());
        Assert.Equal("INACTIVO", new clsMELVIFEN_Cat_Persona { BasedeDatos = Db, ID_Persona = a }.CargaPersona().Tables[0].Rows[0]["Estatus"]);
    }

    [Fact]
    public void Persona_pickers_list_the_people_of_a_role()
    {
        string k = TestDb.Unique("Pr");
        // Both roles are inserted fresh on each run, and their new ids are read back through
        // RETURNING.
        int op = Convert.ToInt32(TestDb.Query(Db, "INSERT INTO MELVIFEN_Roll (Rol_Nombre) VALUES ('Operador') RETURNING ID_Roll").Rows[0][0]);
        int sup = Convert.ToInt32(TestDb.Query(Db, "INSERT INTO MELVIFEN_Roll (Rol_Nombre) VALUES ('Supervisor') RETURNING ID_Roll").Rows[0][0]);
        // Rows: a is an operator with employee number E1, b is an operator without a number, and a
        // second b is a supervisor.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Persona (Per_Nombre, ID_Roll, Per_NumeroEmpleado) VALUES (@p0, @p2, 'E1'), (@p1, @p2, NULL), (@p1, @p3, NULL)", k + "a", k + "b", op, sup);
        var p = new clsMELVIFEN_Cat_Persona { BasedeDatos = Db, Per_Nombre = k };
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(p.CargaPersonaOperador(), "Per_Nombre", k));
        // The combo variants expose the name through a column called Nombre instead of Per_Nombre.
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(p.CargaComboPersonaOperador(), "Nombre", k));
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(p.CargaComboPersonaSupervisor(), "Nombre", k));
        p.Per_Nombre = k + "a";
        Assert.Equal(new[] { k + "a" }, CatalogsFtoZTests.Col(p.CargaPersonaOperador(), "Per_Nombre", k));
        p.ID_Roll = sup;
        // With ID_Roll set to the supervisor role, only the supervisor k+"b" is offered.
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(p.CargaComboPersona(), "Nombre", k));
        // Only a, the person with a number, appears, and the text is "E1 - " followed by the name,
        // so the key passed to Col carries that prefix.
        Assert.Equal(new[] { "E1 - " + k + "a" }, CatalogsFtoZTests.Col(p.CargaPersonaConNumeroEmpleado(), "Nombre", "E1 - " + k));
    }
}

public class CatalogsFtoZTestsProveedor
{
    const string Db = CatalogsFtoZTests.Db;

    [Fact]
    public void Proveedor_lookups_run_in_the_account_database_and_filter()
    {
        string k = TestDb.Unique("Prv");
        // Rows a, b and c; a has AX code AX1, b's AX code equals its own text, and c has none.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Persona (Per_Nombre, Per_RazonSocial, Per_CodigoAx_Proveedor) VALUES (@p0, @p0, 'AX1'), (@p1, @p1, @p1), (@p2, @p2, NULL)", k + "a", k + "b", k + "c");
        // CargaRSProveedor: in BasedeDatos (FH_TALRANO has none of these rows)
        var p = new clsMELVIFEN_Cat_Proveedor { BasedeDatos = Db, Per_RazonSocial = k };
        // CargaRSProveedor returns all three, including c without an AX code.
        Assert.Equal(3, CatalogsFtoZTests.Col(p.CargaRSProveedor(), "Per_RazonSocial", k).Length);
        p.Per_RazonSocial = k + "b";
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(p.CargaRSProveedor(), "Per_RazonSocial", k));
        // The same search in FH_TALRANO finds none of these rows, which shows the lookup runs in
        // BasedeDatos.
        Assert.Empty(CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Proveedor { BasedeDatos = "FH_TALRANO", Per_RazonSocial = k }.CargaRSProveedor(), "Per_RazonSocial", k));
        // ConsultaProveedor: the suppliers of the session's database
        CatalogsFtoZTests.Session();
        // No BasedeDatos is set, so the session's database is used; c, the row without an AX code,
        // is left out.
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Proveedor { Per_RazonSocial = k }.ConsultaProveedor(), "Per_RazonSocial", k));
        // The Per_NumeroEmpleado filter keeps only b, whose Per_CodigoAx_Proveedor is k+"b"; a's
        // code is AX1.
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Proveedor { Per_RazonSocial = k, Per_NumeroEmpleado = k + "b" }.ConsultaProveedor(), "Per_RazonSocial", k));
    }
}
