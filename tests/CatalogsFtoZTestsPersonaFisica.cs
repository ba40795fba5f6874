// Waits for clsMELVIFEN_Cat_PersonaFisica.cs to enter the build (it needs clsMELVIFEN_AxOperador, which needs the
// Dynamics AX stand-in of the Integrations issue): then move this file up to tests/.
using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>clsMELVIFEN_Cat_PersonaFisica (employees), _PersonaFisicaParentesco (relatives) and _PersonaPermiso (menu permissions).</summary>
public class CatalogsFtoZTestsPersonaFisica
{
    /// <summary>
    /// Account database shared with the other test classes.
    /// </summary>
    const string Db = CatalogsFtoZTests.Db;

    /// <summary>
    /// Save methods of these classes report their outcome in the first row of the last table they
    /// return.
    /// </summary>
    static DataRow Last(DataSet ds) => ds.Tables[ds.Tables.Count - 1].Rows[0];

    [Fact]
    public void PersonaFisica_saves_searches_and_refuses_a_repeated_employee_number()
    {
        string k = TestDb.Unique("Pf");
        // Random role id, so MuestraPersonaporRoll(rol) below sees only the two employees saved
        // here.
        int rol = new Random().Next(100000, 900000);
        var pf = new clsMELVIFEN_Cat_PersonaFisica { BasedeDatos = Db, PerF_Nombre = k + "a", PerF_NumeroEmpleado = k + "1", PerF_FechaIngreso = "15/01/2024", ID_Roll = rol, PerF_Nota = "nota", PerF_Apto = true };
        DataRow r = Last(pf.GuardaPersonaFisica());
        Assert.Equal("0", r["Error"].ToString());
        int a = Convert.ToInt32(r["ID_PersonaFisica"]);
        // A second employee with a new number, saved through the same object.
        pf.PerF_Nombre = k + "b"; pf.PerF_NumeroEmpleado = k + "2";
        Assert.Equal("0", Last(pf.GuardaPersonaFisica())["Error"].ToString());

        var s = new clsMELVIFEN_Cat_PersonaFisica { BasedeDatos = Db, PerF_Nombre = k };
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(s.CargaPersonaFisica(), "PerF_Nombre", k));
        Assert.Equal(2, CatalogsFtoZTests.Col(s.CargaCombo(), "NombreCompleto", k).Length);
        Assert.Equal(2, CatalogsFtoZTests.Col(s.MuestraPersonaporRoll(rol), "NombreCompleto", k).Length);
        s.PerF_NumeroEmpleado = k + "1";
        // Filtering by employee number must leave exactly one row; Single throws if more or none
        // come back.
        DataRow one = s.CargaPersonaFisica().Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(new DateTime(2024, 1, 15), one["PerF_FechaIngreso"]);
        Assert.Equal("nota", one["PerF_Nota"]);           // saved without a trailing blank
        // The true flag is stored as 1.
        Assert.Equal(1, Convert.ToInt32(one["PerF_Apto"]));

        // A new name with the first employee's number must be refused with the message naming that
        // number.
        pf.PerF_Nombre = k + "c"; pf.PerF_NumeroEmpleado = k + "1";
        Assert.Equal("Ya existe el numero de empleado " + k + "1", Last(pf.GuardaPersonaFisica())["ErrorDesc"]);

        // documents, image path, vacations, vendor data and link (the base-class calls run in BasedeDatos too)
        var doc = new clsMELVIFEN_Cat_PersonaFisica { BasedeDatos = Db, ID_PersonaFisica = a };
        // The count that follows checks that exactly one document row of this employee has
        // docPF_Recibido = 1.
        Assert.Equal("0", Last(doc.GuardaDocumentoPersonaFisica(0, 3, true, new DateTime(2024, 2, 1)))["Error"].ToString());
        Assert.Equal(1, Convert.ToInt32(TestDb.Query(Db, "SELECT COUNT(*) FROM MELVIFEN_PersonaFisicaDocumentos WHERE ID_PersonaFisica = @p0 AND docPF_Recibido = 1", a).Rows[0][0]));
        // The image path is written straight to the table, and the method must read back exactly
        // that text.
        TestDb.Query(Db, "UPDATE MELVIFEN_PersonaFisica SET PerF_Imagen = 'img/a.png' WHERE ID_PersonaFisica = @p0", a);
        Assert.Equal("img/a.png", doc.CargaPersonaFisicaPathImagen());
        // An event with ID_Procedimiento 180 running today must count as vacation and not as
        // incapacity.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaEvento (ID_PersonaFisica, ID_Procedimiento, Pev_FechaInicio, Pev_FechaFin) VALUES (@p0, 180, CURDATE(), CURDATE())", a);
        Assert.Single(doc.CargaPersonaFisicaVacaciones().Tables[0].Rows);
        Assert.Empty(doc.CargaPersonaFisicaIncapacidad().Tables[0].Rows);
        // The last table of Proveedor_Consulta carries the employee's name as NameAlias.
        Assert.Equal(k + "a", Last(doc.Proveedor_Consulta())["NameAlias"]);
        // Any vendor id is accepted for linking here; the call must return true.
        doc.ID_AxProveedor = "V" + a;
        Assert.True(doc.relacionaPersonaFisicaProveedor());
    }

    [Fact]
    public void PersonaFisica_creates_the_AX_vendor_of_an_operator_and_links_it()
    {
        string k = TestDb.Unique("Pax");
        // An employee with ID_Persona 1 and ID_Roll 6, as the vendor generation expects for an
        // operator.
        int pf = Convert.ToInt32(TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaFisica (PerF_Nombre, ID_Persona, ID_Roll) VALUES (@p0, 1, 6) RETURNING ID_PersonaFisica", k).Rows[0][0]);
        var p = new clsMELVIFEN_Cat_PersonaFisica { BasedeDatos = Db, ID_PersonaFisica = pf };
        // The first call creates the vendor and stores its id both on the object and in the
        // employee's row, as the next assert compares.
        Assert.True(p.generaClaveProveedorClienteContable());
        Assert.Equal(p.ID_AxProveedor, TestDb.Query(Db, "SELECT ID_AxProveedor FROM MELVIFEN_PersonaFisica WHERE ID_PersonaFisica = @p0", pf).Rows[0][0]);
        // Once a vendor is linked, a second call returns false and leaves the message below.
        Assert.False(p.generaClaveProveedorClienteContable());
        Assert.Equal("La Persona Física ya está relacionada a un Proveedor.", p.MensajeDeResultado);
    }

    [Fact]
    public void PersonaFisicaParentesco_saves_loads_deletes_and_refuses_a_blank_name()
    {
        string k = TestDb.Unique("Pfp");
        int pf = Convert.ToInt32(TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaFisica (PerF_Nombre) VALUES (@p0) RETURNING ID_PersonaFisica", k).Rows[0][0]);
        // The relative's birth date is also passed as day/month/year text.
        var p = new clsMELVIFEN_Cat_PersonaFisicaParentesco { BasedeDatos = Db, ID_PersonaFisica = pf, Pfp_NombrePariente = k + "a", Pfp_FechaNacimientoParentesco = "01/02/2010" };
        Assert.Equal("0", Last(p.GuardaPersonaFisicaParentesco())["Error"].ToString());
        p.Pfp_NombrePariente = k + "b";
        int b = Convert.ToInt32(Last(p.GuardaPersonaFisicaParentesco())["ID_PersonaFisicaParentesco"]);
        // Without a relative id, every relative of the employee is listed (the method is named
        // Cargaa).
        Assert.Equal(new[] { k + "a", k + "b" }, CatalogsFtoZTests.Col(p.CargaaPersonaFisicaParentesco(), "Pfp_NombrePariente", k));
        p.ID_PersonaFisicaParentesco = b;
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(p.CargaaPersonaFisicaParentesco(), "Pfp_NombrePariente", k));
        // The delete uses the id set above; the id is then reset to 0 so the listing shows all
        // remaining relatives.
        p.BorraPersonaFisicaParentesco();
        p.ID_PersonaFisicaParentesco = 0;
        Assert.Equal(new[] { k + "a" }, CatalogsFtoZTests.Col(p.CargaaPersonaFisicaParentesco(), "Pfp_NombrePariente", k));
        // An empty name must be refused with the message below instead of being saved.
        p.Pfp_NombrePariente = "";
        Assert.Equal("Indique el empleado y el nombre del pariente", Last(p.GuardaPersonaFisicaParentesco())["ErrorDesc"]);
    }

    [Fact]
    public void PersonaPermiso_saves_and_reads_a_persons_menu_permissions()
    {
        string k = TestDb.Unique("Pp");
        // Random organisation id keeps these permissions apart from those of other tests.
        int ent = new Random().Next(100000, 900000);
        int m1 = Convert.ToInt32(TestDb.Query(Db, "INSERT INTO MELVIFEN_Menu (Men_Descripcion) VALUES (@p0) RETURNING ID_Menu", k + "1").Rows[0][0]);
        // A second menu with no permission saved for it.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Menu (Men_Descripcion) VALUES (@p0)", k + "2");
        var p = new clsMELVIFEN_Cat_PersonaPermiso { BasedeDatos = Db, ID_PersonaEntidad = ent, ID_Persona = 5, ID_Menu = m1, Permitido = 1, ID_PersonaUsuario = 1 };
        Assert.Equal("0", Last(p.PersonaPermisoGlobal())["Error"].ToString());
        DataTable t = p.PersonaPermisoConsulta().Tables[0];
        // The query lists every keyed menu: "1" for the menu just allowed and "0" for the one with
        // nothing saved, ordered by description.
        Assert.Equal(new[] { "1", "0" }, t.Rows.Cast<DataRow>().Where(r => r["Men_Descripcion"].ToString().StartsWith(k)).OrderBy(r => r["Men_Descripcion"].ToString()).Select(r => r["Permitido"].ToString()).ToArray());
        // A menu id that doesn't exist must be refused with a message naming it.
        p.ID_Menu = -1;
        Assert.Equal("No existe la opcion de menu -1", Last(p.PersonaPermisoGlobal())["ErrorDesc"]);
    }
}
