/*
 * Drives clsFHL_Prc_Seguimiento's follow-up jobs: 3B18 capture, ticket progress, comments, delay
 * causes, regulatory catalogs, product tariff fractions, per-country Excel files and carrier
 * tracking. The class is pointed at FH_TALRANO, but some of its methods are expected to read or
 * write FH_CALRANEX and FH_GESTION, and the setup rows are placed to match. Every test creates its
 * own keyed rows, calls the class as a screen would, checks the database or the returned DataSet,
 * and then shows one rejection with its message in Error or Error_Seguimiento. Excel checks use
 * Plantilla to build a template with named band rows and Hoja to read the generated workbook back
 * as text.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

/// <summary>clsFHL_Prc_Seguimiento's follow-up jobs, called as a screen would call them, on data made here.</summary>
public class IntegrationsSeguimientoTests
{
    const string Db = "FH_TALRANO", Calranex = "FH_CALRANEX";
    static readonly Random Rnd = new Random();

    static clsFHL_Prc_Seguimiento Seg() => new clsFHL_Prc_Seguimiento { BasedeDatos = Db };

    /// <summary>
    /// Appends SELECT LAST_INSERT_ID() to the insert and takes the first cell of the returned table
    /// as the new row's id.
    /// </summary>
    static int Id(string db, string sql, params object[] values) => Convert.ToInt32(TestDb.Query(db, sql + "; SELECT LAST_INSERT_ID()", values).Rows[0][0]);

    [Fact]
    public void Captura3B18_GuardaSusDatosYSeBusca_UnTicketSin3B18SeRechaza()
    {
        var s = Seg();
        string t = TestDb.Unique("T");
        // The ticket's 3B18 header is created in FH_CALRANEX, where the capture methods below are
        // expected to write.
        TestDb.Query(Calranex, "INSERT INTO B2B_3B18CAB (ID_Incidencia) VALUES (@p0)", t);
        Assert.True(s.GuardaMAWB(t, "MAWB-1", "P-1", "2026-12-01"), s.Error);
        Assert.True(s.GuardaTipoProducto3b18Cb(t, 7, "Electronico", 1500.5f), s.Error);
        Assert.True(s.GuardaJobNumer3b18Cb(t, 7, "JOB-9"), s.Error);
        Assert.True(s.GuardaFletePesoAduana(t, "120.5", "33"), s.Error);
        var c = TestDb.Query(Calranex, "SELECT C3b18_MAWB, C3b18_FechaMAWB, C3b18_TipoProducto, C3b18_FOB, C3b18_JobNumber, C3b18_Flete, C3b18_Peso FROM B2B_3B18CAB WHERE ID_Incidencia = @p0", t).Rows[0];
        // 1500.5 is exact as a float, so it must come back as the decimal 1500.5. The freight
        // "120.5" and weight "33" are parsed from text into decimals.
        Assert.Equal(new object[] { "MAWB-1", new DateTime(2026, 12, 1), "Electronico", 1500.5m, "JOB-9", 120.5m, 33m }, c.ItemArray);
        // A ticket with no 3B18 header must be rejected with "no tiene 3B18".
        Assert.False(s.GuardaMAWB(TestDb.Unique("T"), "MAWB-2", "P-1", "2026-12-01"));
        Assert.Contains("no tiene 3B18", s.Error);

        // the account's 3B18: each process stores its own field; the search finds the ticket's header
        string inc = Rnd.Next(100000000, 999999999).ToString();
        TestDb.Query(Db, "INSERT INTO B2B_3B18CAB (ID_Incidencia) VALUES (@p0)", inc);
        // Processes 125, 127 and 131 each fill their own fields: airline with MAWB and HAWB, then
        // the DUI, then who received. Empty arguments are expected to leave the other fields as
        // they are.
        Assert.True(s.GuardaDatos(inc, "125", "7", "LATAM Cargo", "", "", "M-1", "H-1", false), s.Error);
        Assert.True(s.GuardaDatos(inc, "127", "7", "", "DUI-1", "", "", "", false), s.Error);
        Assert.True(s.GuardaDatos(inc, "131", "7", "", "", "Juan Perez", "", "", false), s.Error);
        Assert.True(s.GuardaNuevoDUI(inc, "01/12/2026", "02/12/2026", "DUI-2", "03/12/2026"), s.Error);
        // Saving the same DUI again for the ticket must fail with "ya existe".
        Assert.False(s.GuardaNuevoDUI(inc, "01/12/2026", "02/12/2026", "DUI-2", "03/12/2026"));
        Assert.Contains("ya existe", s.Error);
        // The dates are passed as day/month/year text, and the arrival date is expected in
        // FHL_IncidenciaDUI.
        Assert.Equal(new DateTime(2026, 12, 3), TestDb.Query(Db, "SELECT Ide_FechaArrival FROM FHL_IncidenciaDUI WHERE ID_Incidencia = @p0", inc).Rows[0][0]);
        // The search window runs from yesterday to tomorrow, so the header made today falls inside
        // it.
        s.ID_Incidencia = inc; s.FechaInicio = DateTime.Today.AddDays(-1); s.FechaTermino = DateTime.Today.AddDays(1);
        var r = s.Busca2b18().Tables[0].Rows.Cast<DataRow>().Single();
        // The single row found must combine the values that the three processes stored separately.
        Assert.Equal(new[] { "LATAM Cargo", "M-1", "H-1", "DUI-1", "Juan Perez" }, new[] { "Aerolinea", "MAWB", "HAWB", "DUI", "ReceivedBy" }.Select(k => r[k].ToString()));
        Assert.Contains(s.CargaAerolineas().Tables[0].Rows.Cast<DataRow>(), a => a["Aer_Descripcion"].ToString() == "LATAM Cargo");
    }

    [Fact]
    public void AvanzaTicket_CompletaElProcesoConPermiso_SinPermisoFechaMalaORepetidoSeRechaza()
    {
        var s = Seg();
        // The random eight-digit part gives each run its own ticket.
        string t = "2905-" + Rnd.Next(10000000, 99999999);   // a normal ticket id: sent quoted
        int persona = Rnd.Next(100000000, 999999999);
        // The permission row covers process 125 only, which is why the later attempt on process
        // 127 is refused.
        TestDb.Query("FH_GESTION", "INSERT INTO FH_SeguridadProceso (ID_Entidad, ID_Proceso, ID_Persona) VALUES (173, 125, @p0)", persona);
        // Progress time is given as day/month/year with hour and minute, and is stored in
        // FH_GESTION's FH_IncidenciaProceso.
        Assert.True(s.AvanzaTicket(t, "125", persona.ToString(), "01/12/2026 10:30"), s.Error);
        Assert.Equal(new DateTime(2026, 12, 1, 10, 30, 0), TestDb.Query("FH_GESTION", "SELECT Inp_Fecha FROM FH_IncidenciaProceso WHERE ID_Incidencia = @p0 AND ID_Proceso = 125", t).Rows[0][0]);
        // Advancing the same process a second time must fail with "tracking progress no
        // completed".
        Assert.False(s.AvanzaTicket(t, "125", persona.ToString(), "01/12/2026"));
        Assert.Equal("tracking progress no completed", s.Error);
        Assert.False(s.AvanzaTicket(t, "125", persona.ToString(), "31/31/2026"));
        Assert.Equal("Invalid tracking progress Date", s.Error);
        Assert.False(s.AvanzaTicket(t, "127", persona.ToString(), "01/12/2026"));
        Assert.Equal("You don´t have permission", s.Error);

        // the process dates of the ticket
        TestDb.Query(Db, "INSERT INTO MELVIFEN_IncidenciaDetalle (ID_Incidencia, ID_Proceso) VALUES (@p0, 125)", t);
        // The stored procedure reports success through an Error column of "0", and combines each
        // date with its time.
        Assert.Equal("0", s.sp_ActualizaFechasProcesos("01/12/2026", "08:00", "02/12/2026", "17:30", t, "125").Tables[0].Rows[0]["Error"].ToString());
        var d = TestDb.Query(Db, "SELECT Ide_FechaInicio, Ide_FechaTermino FROM MELVIFEN_IncidenciaDetalle WHERE ID_Incidencia = @p0", t).Rows[0];
        Assert.Equal(new object[] { new DateTime(2026, 12, 1, 8, 0, 0), new DateTime(2026, 12, 2, 17, 30, 0) }, d.ItemArray);
        // An end date before the start date must come back with the description "Fechas no
        // validas.".
        Assert.Equal("Fechas no validas.", s.sp_ActualizaFechasProcesos("02/12/2026", "08:00", "01/12/2026", "17:30", t, "125").Tables[0].Rows[0]["Descripcion"]);
    }

    [Fact]
    public void Comentarios_SeAgreganYSeListanPorOrden_ElComentarioVacioSeRechaza()
    {
        var s = Seg();
        string so = TestDb.Unique("SO");
        Assert.Equal("0", s.AgregarComentarios("Llego a aduana", so, "7").Tables[0].Rows[0]["Error"].ToString());
        Assert.Equal("0", s.AgregarComentarios("Liberado", so, "7").Tables[0].Rows[0]["Error"].ToString());
        // Comments must list in the order they were added.
        Assert.Equal(new[] { "Llego a aduana", "Liberado" }, s.Commentarios(so).Tables[0].Rows.Cast<DataRow>().Select(r => r["Comentario"].ToString()));
        // A comment of only a space counts as empty.
        Assert.Equal("Faltan el comentario o la orden.", s.AgregarComentarios(" ", so, "7").Tables[0].Rows[0]["Descripcion"]);
    }

    [Fact]
    public void CausasDeRetraso_SeBuscanSeAgreganAlProcesoYSeMuestran_OtroTicketSeRechaza()
    {
        var s = Seg();
        string t = TestDb.Unique("T"), causa = TestDb.Unique("Retraso aduana ");
        int det = Id(Db, "INSERT INTO MELVIFEN_IncidenciaDetalle (ID_Incidencia, ID_Proceso) VALUES (@p0, 127)", t);
        int est = Rnd.Next(100000000, 999999999);
        TestDb.Query(Db, "INSERT INTO FHL_Estatus (ID_Estatus, Est_Nombre) VALUES (@p0, @p1)", est, causa);
        // The ticket's process listing must return the detail row just inserted, under its
        // generated id.
        Assert.Equal(det, Convert.ToInt32(s.ObtenerProcesosIncidenciaDetalle(t).Tables[0].Rows.Cast<DataRow>().Single()["ID_IncidenciaDetalle"]));
        // The delay cause is found by its unique name through BuscarCausasDeRetraso.
        Assert.Equal(est, Convert.ToInt32(s.BuscarCausasDeRetraso(causa).Tables[0].Rows.Cast<DataRow>().Single()["ID_Estatus"]));
        Assert.True(s.AgregarCausaDeRetraso(t, det.ToString(), est.ToString(), "7"), s.Error);
        var m = s.MostrarCausasDeRetraso(t).Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(new object[] { causa, 127 }, new[] { m["CausaRetraso"], m["ID_Proceso"] });
        // The detail id belongs to a different ticket, so adding the cause must fail.
        Assert.False(s.AgregarCausaDeRetraso(TestDb.Unique("T"), det.ToString(), est.ToString(), "7"));
        Assert.Equal("El proceso no pertenece al ticket.", s.Error);
    }

    [Fact]
    public void CatalogosRegulatorios_SeGuardanListanYDanDeBaja_LaDescripcionRepetidaSeRechaza()
    {
        var s = Seg();
        // The first six characters of a unique value serve as a country key no other run uses.
        string pais = TestDb.Unique("").Substring(0, 6);
        // Each catalog is wrapped as save, read new id, list and name column, so one loop can
        // check them all. A true third argument means remove. For the institution catalog, that
        // flag chooses between Elimina and Guarda, since those methods take a country instead.
        var catalogos = new (Func<int, string, bool, bool> guarda, Func<int> id, Func<DataSet> lista, string columna)[]
        {
            ((i, d, b) => s.Guarda_Cat_UMT(i, d, b), () => s.id_UMT, s.ObtieneCat_UMT, "descripcion"),
            ((i, d, b) => s.Guarda_Cat_CodigoRequisito(i, d, b), () => s.id_CodigoRequisito, s.ObtieneCat_CodigoRequisito, "Descripcion"),
            ((i, d, b) => s.Guarda_Cat_AplicaRestriccion(i, d, b), () => s.id_AplicaRestriccion, s.ObtieneCat_AplicaRestriccion, "Descripcion"),
            ((i, d, b) => s.Guarda_Cat_TipoRestriccion(i, d, b), () => s.id_TipoRestriccion, s.ObtieneCatTipoRestricciones, "TipoRestriccion"),
            ((i, d, b) => b ? s.Elimina_Cat_InstitucionRegulatoria(i, d, pais) : s.Guarda_Cat_InstitucionRegulatoria(i, d, pais),
                () => s.id_InstitucionRegulatoria, () => s.ObtieneCatDependencias(pais), "dep_Nombre"),
        };
        foreach (var c in catalogos)
        {
            string d = TestDb.Unique("C"), d2 = TestDb.Unique("C");
            Func<string[]> mias = () => c.lista().Tables[0].Rows.Cast<DataRow>().Select(r => r[c.columna].ToString()).Where(x => x == d || x == d2).ToArray();
            Assert.True(c.guarda(0, d, false), s.Error_Seguimiento);
            // The id is read right after the first save, from the property that save is expected
            // to set.
            int id = c.id();
            Assert.True(c.guarda(0, d2, false), s.Error_Seguimiento);
            Assert.Equal(new[] { d, d2 }.OrderBy(x => x), mias().OrderBy(x => x));
            Assert.False(c.guarda(0, d, false));
            Assert.Contains("ya existe", s.Error_Seguimiento);
            // Calling with the saved id and true drops d, so only d2 is still listed afterwards.
            Assert.True(c.guarda(id, d, true), s.Error_Seguimiento);
            Assert.Equal(new[] { d2 }, mias());
        }
        string cable = TestDb.Unique("Cable"), sub = TestDb.Unique("Sub");
        // Both inserts run in one call and give the two read-only catalogs a row each to look for.
        TestDb.Query(Db, "INSERT INTO FHL_TipoCableFuncion (Cab_Descripcion) VALUES (@p0); INSERT INTO FHL_SubPartidaTipoCableFuncion (SubC_Descripcion) VALUES (@p1)", cable, sub);
        Assert.Contains(s.ObtieneCat_TipoCableFuncion().Tables[0].Rows.Cast<DataRow>(), r => r["Descripcion"].ToString() == cable);
        Assert.Contains(s.ObtieneCat_SubPartidaTipoCable().Tables[0].Rows.Cast<DataRow>(), r => r["Descripcion"].ToString() == sub);
    }

    [Fact]
    public void FraccionDelProducto_SeGuardaConSusDependenciasYRestricciones_QuitarLoQueNoTieneSeRechaza()
    {
        var s = Seg();
        string clave = TestDb.Unique("P");
        TestDb.Query(Db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'Cable USB')", clave);
        // The new institution and restriction type leave their ids in id_InstitucionRegulatoria
        // and id_TipoRestriccion, which the steps below use.
        Assert.True(s.Guarda_Cat_InstitucionRegulatoria(0, TestDb.Unique("DIGESA"), "PER"), s.Error_Seguimiento);
        Assert.True(s.Guarda_Cat_TipoRestriccion(0, TestDb.Unique("Licencia"), false), s.Error_Seguimiento);
        string dep = s.id_InstitucionRegulatoria.ToString(), tr = s.id_TipoRestriccion.ToString();

        // The long positional overload saves the product's fraction for PER, including a 18 VAT
        // that comes back as 18m.
        Assert.True(s.GuardaFraccionProducto(clave, "Cable USB", "8544.42", "00", "01", dep, tr, "2026-12-01", "PER", "ok", "1.5", "PZA", "KG", "", "", "", "",
            "30 dias", "", "", 5, "", 0, 0.5f, 0, 0f, 0f, 0f, 0f, 18f, "R1", "", "1", "KG"), s.Error);
        // 2.25 is exact as a float, so the weight is expected back as 2.25m.
        Assert.True(s.GuardaPeso(clave, 2.25f), s.Error_Seguimiento);
        var info = s.MuestraInfoFraccionProducto(clave, "PER").Tables[0].Rows[0];
        Assert.Equal(new object[] { "8544.42", 2.25m, 18m }, new[] { info["Fraccion"], info["Peso"], info["Iva"] });
        Assert.False(s.GuardaPeso(TestDb.Unique("P"), 1f));
        Assert.Contains("no existe", s.Error_Seguimiento);

        // the screen's save (user from the session)
        TestDb.Session(Db)["ID_Persona"] = 7;
        // This overload takes the user from the web session. HttpContext.Current is cleared in
        // finally so the session does not reach later tests, even if the assertion fails.
        try { Assert.True(s.GuardaFraccionProducto(clave, "8544.42", "8544.42.00", "Cable", "Cable USB Peru", 1, 0, 0, "", 0, 1, "obs", int.Parse(dep), "PER", "2026-12-05"), s.Error); }
        finally { HttpContext.Current = null; }
        Assert.Equal("8544.42.00", s.MuestraInfoFraccionProducto(clave, "PER").Tables[0].Rows[0]["Fraccion_Peru"]);

        Assert.True(s.AgregaInstitucionRegulatoria(clave, dep, "PER"), s.Error);
        // Adding the same institution to the product again must fail.
        Assert.False(s.AgregaInstitucionRegulatoria(clave, dep, "PER"));
        var lst = new ListBox();
        s.MuestraProductoDependencias(lst, clave, "PER");
        Assert.Equal(new[] { dep }, lst.Items.Cast<ListItem>().Select(i => i.Value));
        Assert.True(s.AgregaTipoRestriccion(clave, dep, tr, ""), s.Error);
        Assert.True(s.GuardaProductoFraccionAplicaRestriccion(clave, dep, tr, "Al importar"), s.Error);
        var ddl = new DropDownList();
        // The list starts with a "-1" placeholder. MuestraProductoRestriccion is expected to
        // select the item whose text matches the stored application.
        ddl.Items.Add(new ListItem("Select...", "-1")); ddl.Items.Add(new ListItem("Al importar", "1"));
        s.MuestraProductoRestriccion(ddl, clave, dep, tr);
        Assert.Equal("Al importar", ddl.SelectedItem.Text);
        s.MuestraProductoRestricciones(lst, clave, dep);
        Assert.Equal(new[] { tr }, lst.Items.Cast<ListItem>().Select(i => i.Value));
        Assert.True(s.QuitaTipoRestriccion(clave, dep, tr), s.Error);
        // A second removal must fail with "El producto no tiene esa restriccion.".
        Assert.False(s.QuitaTipoRestriccion(clave, dep, tr));
        Assert.Equal("El producto no tiene esa restriccion.", s.Error);
        Assert.Single(s.ConsultaProductoAgenciaGubernamental(clave).Tables[0].Rows);
        // After this call with 2, adding the same institution is accepted again, unlike the
        // earlier repeated add. The add and removal that follow leave no agency rows.
        Assert.True(s.ProductoAgenciaGubernamental(2, clave, int.Parse(dep)), s.Error);
        Assert.True(s.AgregaInstitucionRegulatoria(clave, dep, "PER"), s.Error);
        Assert.True(s.QuitaInstitucionRegulatoria(clave, dep, "PER"), s.Error);
        Assert.Empty(s.ConsultaProductoAgenciaGubernamental(clave).Tables[0].Rows);
    }

    /// <summary>A template with one band row per "table:col1,col2" (named __table__), tags in its cells.</summary>
    static string Plantilla(params string[] bandas)
    {
        // Each band "table:cols" becomes one row of "<#table.col>" cells and a workbook name
        // "__table__" covering that whole row. For example,
        // "Invoice:ClaveProducto,Fraccion,Cantidad" fills row 0 and names it __Invoice__ =
        // Hoja1!$1:$1.
        var wb = new HSSFWorkbook();
        var sh = wb.CreateSheet("Hoja1");
        for (int i = 0; i < bandas.Length; i++)
        {
            string[] p = bandas[i].Split(':');
            var row = sh.CreateRow(i);
            string[] cols = p[1].Split(',');
            for (int c = 0; c < cols.Length; c++) row.CreateCell(c).SetCellValue("<#" + p[0] + "." + cols[c] + ">");
            var n = wb.CreateName();
            n.NameName = "__" + p[0] + "__";
            // The row in the formula is one-based while CreateRow is zero-based, hence i + 1.
            n.RefersToFormula = "Hoja1!$" + (i + 1) + ":$" + (i + 1);
        }
        string f = Path.Combine(Path.GetTempPath(), TestDb.Unique("tpl") + ".xls");
        using (var fs = File.Create(f)) wb.Write(fs);
        return f;
    }

    static string[][] Hoja(string archivo)
    {
        using (var fs = File.OpenRead(archivo))
        {
            ISheet sh = new HSSFWorkbook(fs).GetSheetAt(0);
            var fmt = new DataFormatter();
            // Null rows become empty arrays. Row.Cells lists only cells that exist, so each row's
            // array holds just the filled cells, formatted as displayed text.
            return Enumerable.Range(0, sh.LastRowNum + 1).Select(r => sh.GetRow(r) == null ? new string[0] : sh.GetRow(r).Cells.Select(c => fmt.FormatCellValue(c)).ToArray()).ToArray();
        }
    }

    [Fact]
    public void ArchivosPorPais_LlenanLaPlantillaConLaOrden_EcuadorSinFraccionSeRechaza()
    {
        var s = Seg();
        string so = TestDb.Unique("SO"), p1 = TestDb.Unique("A"), p2 = TestDb.Unique("B");
        string inc = TestDb.Unique("I");
        TestDb.Query(Db, "INSERT INTO FHL_OrdenSalida (ID_Incidencia, Osa_Referencia) VALUES (@p0, @p1)", inc, so);
        // Two products with quantities 3 and 5. Each gets a PER fraction, whose Peru fraction is
        // 8544 for p1 and 8545 for p2, and a BOL fraction 8544.1 with no Peru fraction.
        foreach (var (p, cant) in new[] { (p1, 3), (p2, 5) })
        {
            int id = Id(Db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'Producto')", p);
            TestDb.Query(Db, "INSERT INTO FHL_OrdenSalidaDetalle (ID_Incidencia, ID_Producto, Osd_Cantidad) VALUES (@p0, @p1, @p2)", inc, id, cant);
            TestDb.Query(Db, "INSERT INTO FHL_ProductoFraccion (Pfr_ClaveProducto, Pfr_Pais, Pfr_Fraccion, Pfr_FraccionPeru) VALUES (@p0, 'PER', '8544', @p1), (@p0, 'BOL', '8544.1', NULL)", p, p == p1 ? "8544" : "8545");
        }
        // Only p1 gets an ECU fraction, so the Ecuador file must fail on p2.
        TestDb.Query(Db, "INSERT INTO FHL_ProductoFraccion (Pfr_ClaveProducto, Pfr_Pais, Pfr_Fraccion) VALUES (@p0, 'ECU', '8544.9')", p1);
        s.Orden = so;

        s.Plantilla = Plantilla("Invoice:ClaveProducto,Fraccion,Cantidad");
        Assert.True(s.GeneraArchivoPeru(), s.Error);
        // The Peru file uses the Peru fraction column: p2 shows 8545 although its plain fraction
        // is 8544.
        Assert.Equal(new[] { new[] { p1, "8544", "3" }, new[] { p2, "8545", "5" } }, Hoja(s.ArchivoDestino));
        // The file name is the order, then an eight-digit and a six-digit stamp, with an .xls
        // extension.
        Assert.Matches(so + @"_\d{8}_\d{6}\.xls$", s.ArchivoDestino);   // hours, minutes and seconds
        Assert.False(s.GeneraArchivoEcuador());
        Assert.Equal("El producto " + p2 + " no tiene fraccion de Ecuador.", s.Error_Seguimiento);

        s.Plantilla = Plantilla("prd:ClaveProducto,Igual");
        Assert.True(s.GeneraReporteProductosPeru(), s.Error);
        // Igual is "SI" when the Peru fraction equals the plain fraction, as for p1 (8544 and
        // 8544), and "NO" for p2 (8545 against 8544).
        Assert.Equal(new[] { new[] { p1, "SI" }, new[] { p2, "NO" } }, Hoja(s.ArchivoDestino));

        s.Plantilla = Plantilla("b2bCab:Orden", "b2bDet:ClaveProducto,Fraccion", "b2bTotal:Partidas,Cantidad");
        string bol = Path.Combine(Path.GetTempPath(), TestDb.Unique("bol") + ".xls");
        Assert.True(s.GeneraArchivo(bol), s.Error);
        // Header, one detail row per product with the BOL fraction, then totals: 2 lines and 3 + 5
        // = 8 units.
        Assert.Equal(new[] { new[] { so }, new[] { p1, "8544.1" }, new[] { p2, "8544.1" }, new[] { "2", "8" } }, Hoja(bol));
        s.Orden = TestDb.Unique("SO");
        // An order with no rows is expected to throw InvalidProgramException instead of returning
        // false.
        Assert.Throws<InvalidProgramException>(() => s.GeneraArchivo(bol));

        // the tracking report of the data set it is given, in the folder given, however often it runs
        string dir = Path.Combine(Path.GetTempPath(), TestDb.Unique("rpt")) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(dir);
        var dsInfo = new DataSet();
        dsInfo.Tables.Add("t").Columns.Add("Ticket");
        dsInfo.Tables[0].Rows.Add(inc);
        s.Plantilla = Plantilla("Fac:Ticket");
        // ArchivoDestino is given as a folder. After the call it holds the generated file's full
        // path, whose name starts with ReporteSeguimiento.
        s.ArchivoDestino = dir;
        Assert.True(s.GeneraReporteSeguimiento(dsInfo), s.Error);
        Assert.True(s.GeneraReporteSeguimiento(dsInfo), s.Error);
        Assert.StartsWith(dir + "ReporteSeguimiento", s.ArchivoDestino);
        Assert.Equal(new[] { new[] { inc } }, Hoja(s.ArchivoDestino));
    }

    [Fact]
    public void SeguimientoAveritt_GuardaLosEventosYSeConsultan_ElEventoRepetidoSeRechaza()
    {
        var s = Seg();
        string g = TestDb.Unique("G"), ticket = TestDb.Unique("RMA");
        // Event times are given month/day/year, as the expected values read back show.
        Assert.True(s.GuardaSeguimientoAveritt(g, "Picked up", "12/01/2026 08:15", "Dallas, TX"));
        Assert.True(s.GuardaSeguimientoAveritt(g, "Delivered", "12/02/2026 16:40", "Laredo, TX"));
        // The same guide, message, time and place a second time must be rejected.
        Assert.False(s.GuardaSeguimientoAveritt(g, "Picked up", "12/01/2026 08:15", "Dallas, TX"));
        var t = s.ConsultaSTracking(g).Tables[0];
        // Events are expected newest first.
        Assert.Equal(new[] { "Delivered|Laredo, TX|2026-12-02 16:40", "Picked up|Dallas, TX|2026-12-01 08:15" },
            t.Rows.Cast<DataRow>().Select(r => r["Tra_Mensaje"] + "|" + r["Tra_Lugar"] + "|" + ((DateTime)r["Tra_FechaMensaje"]).ToString("yyyy-MM-dd HH:mm")));
        // The ticket-to-guide link lives in FH_CALRANEX under carrier 2.
        TestDb.Query(Calranex, "INSERT INTO FHL_TicketGuia (Tg_Ticket, ID_Carrier, Tg_Guia) VALUES (@p0, 2, @p1)", ticket, g);
        Assert.Equal(g, s.BuscaGuia(ticket));
        // An unknown ticket gives an empty string, not null.
        Assert.Equal("", s.BuscaGuia(TestDb.Unique("RMA")));
    }
}
