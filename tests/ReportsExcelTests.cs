/*
 * Calls the report classes directly instead of over HTTP. Informes fills three strings for each
 * report key: a procedure call or a list of parameter names, a table name or a list of parameter
 * values, and a third name such as a group or a report file. InformesExcel and
 * InformesExcelFacturacion fill the layout workbooks with database rows and write a
 * log_<report>.xls file, which the tests reopen with NPOI. One test runs an import and then the
 * compiled Excel page in this process on a hand-built HttpContext, with one session shared by
 * both, and reads the workbook the page streams.
 */
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

/// <summary>
/// The report catalogue (clsFHL_Informes / clsMELVIFEN_InformeProduccion .Informes), SystemToSystem's request run as the
/// Excel page runs it, the fixed-layout sheets (InformesExcel) and the invoice (InformesExcelFacturacion).
/// </summary>
// The fixed layouts read the whole stock: run alone, after the tests that change it in parallel.
[Collection("web session")]
public class ReportsExcelTests
{
    /// <summary>
    /// Four levels above the test output folder is the folder that holds 004_WMSm; it is internal
    /// so other test classes can reuse it.
    /// </summary>
    internal static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
    /// <summary>
    /// Template workbooks passed to InformesExcel and InformesExcelFacturacion as the folder of
    /// fixed layouts.
    /// </summary>
    static readonly string Layouts = Root + "/004_WMSm/informes/Layouts";

    /// <summary>
    /// The three ref strings are filled by Informes and returned in order; the base defaults to
    /// FH_RENVEVEL and changes the request, as the SystemToSystem case run against FH_BOSTON shows.
    /// </summary>
    static string[] Request(Wms_Classes.clsFHL_Informes rpt, string sBase = "FH_RENVEVEL")
    {
        string p = "", v = "", c = "";
        rpt.Informes(ref p, ref v, ref c, sBase);
        return new[] { p, v, c };
    }

    [Fact]
    public void Informes_gives_each_group_its_request()
    {
        // Every report starts with ticket T-1, reference R-1 and person 5, with Lote and
        // CuentraPrevio set to "", so the expected texts below differ only by report key and the
        // fields each case sets.
        Func<string, Wms_Classes.clsFHL_Informes> k = key => new Wms_Classes.clsFHL_Informes { Reporte = key, ticket = "T-1", referencia = "R-1", Id_Persona = "5", Lote = "", CuentraPrevio = "" };
        // IN, OUT, INV (Crystal), KPI, MNT, PRO, HR, BIL, DIF
        Assert.Equal(new[] { "EXECUTE sp_FHL_Rpt_EntradaCheckList @Id_incidencia = 'T-1'", "CheckList", "Inv" }, Request(k("CheckList")));
        // An empty fechaTermino is still sent, as @fechaFin = ''.
        var nota = k("NotaDeCarga"); nota.fechaInicio = "20240101"; nota.fechaTermino = "";
        Assert.Equal(new[] { "EXECUTE sp_FHL_Rpt_OrdenPrevioNotaCarga   @ID_Incidencia = 'T-1', @fechaInicio = '20240101', @fechaFin = ''", "NotaDeCarga", "Inv" }, Request(nota));
        var kardex = k("Kardex"); kardex.producto = "77"; kardex.almacen = "3";
        // Kardex takes the parameter-list form: the names first, then the values, with numbers
        // unquoted (77, 5, 3), text quoted ('es-MX', ''), and the empty Lote left bare at the end.
        Assert.Equal(new[] { "@Id_Producto,@lang,@Id_Persona,@ID_Almacen,@Pallet,@Lote", "77,'es-MX',5,3,'',", "Kardex.rpt" }, Request(kardex));
        var kpi = k("KPISurtidoOrden"); kpi.Tipo = 2;
        // Tipo is an integer and is written unquoted, while ticket and reference are quoted.
        Assert.Equal("EXEC sp_FHL_Rpt_KPISurtidoOrden  @Tipo = 2, @ID_Incidencia ='T-1', @Referencia = 'R-1', @FechaInicio = '', @FechaTermino = ''", Request(kpi)[0]);
        var mnt = k("MntSalidaApartado"); mnt.Tipo = 1; mnt.Color = "R"; mnt.estatus = "2"; mnt.fechaInicio = "01/02/2024"; mnt.fechaTermino = "03/02/2024";
        string[] m = Request(mnt);
        // Only the leading part is compared; for the dates the check is that @FechaInicio appears,
        // not how the day/month/year values are rewritten.
        Assert.StartsWith("Execute sp_FHL_Mnt_OrdenSalida  @Tipo = 1, @Color = 'R', @ID_Estatus = 2, @ID_PersonaUsuario = 5,", m[0]);
        Assert.Contains("@FechaInicio", m[0]);
        Assert.Equal("MntSalidaApartado", m[1]);
        Assert.Equal(new[] { "Execute sp_FHL_Rpt_EscanerProduccionPackinList  @Referencia  =  'R-1', @ID_Incidencia =  'T-1'", "EscaneoPackingList", "SalidaE" }, Request(k("EscaneoPackinglist")));
        Assert.Equal(new[] { "EXECUTE sp_FHL_Rpt_Empleados  @ID_Persona = 5", "Empleados", "Inv" }, Request(k("Empleados")));
        Assert.Equal(new[] { "Execute sp_FHL_RPT_ConsultaTarifas @tipo = 0 , @ID_Persona  = '5', @ID_PersonaEntidad = '0'", "ConsultaTarifas", "Inv" }, Request(k("ConsultaTarifas")));
        // Run against FH_BOSTON, SystemToSystem passes the ticket as @ImpSTS_Archivo and names its
        // table FH_SystemToSystem.
        Assert.Equal(new[] { "Execute sp_FHL_ComparacionSystemToSystem @ImpSTS_Archivo = 'T-1'", "FH_SystemToSystem", "STS" }, Request(k("SystemToSystem"), "FH_BOSTON"));

        // production catalogue (PRD): Excel and Crystal shapes
        string p = "", v = "", c = "";
        var prd = new clsMELVIFEN_InformeProduccion { Reporte = "OrdenProduccionDesempeno", ID_IncidenciaOrdenProduccion = "OP-1" };
        // The production catalogue's Informes takes no database argument, unlike clsFHL_Informes.
        prd.Informes(ref p, ref v, ref c);
        Assert.StartsWith("EXECUTE sp_MELVIFEN_RPT_OrdenProduccionDesempeno", p);
        Assert.Contains("@ID_IncidenciaOrdenProduccion = 'OP-1'", p);
        Assert.Equal("OrdenProduccionDesempeno", v);
    }

    [Fact]
    public void Informes_builds_valid_requests_for_blank_filters_and_keeps_the_Excel_table_names()
    {
        // Unlike the previous test, ticket and reference are left unset, so each case shows how a
        // report handles filters it was not given.
        Func<string, Wms_Classes.clsFHL_Informes> k = key => new Wms_Classes.clsFHL_Informes { Reporte = key, Id_Persona = "5", Lote = "", CuentraPrevio = "" };
        var loc = k("Localidades"); loc.almacen = "3";
        // The warehouse id is written unquoted into the call.
        Assert.Equal("exec sp_FHL_Localidad @OptWeb = 4,@ID_Almacen = 3", Request(loc)[0]);
        var inc = k("Incoming"); inc.fechaInicio = "20240101";
        Assert.Equal("exec sp_FHL_Rpt_Incoming @FechaInicio = '20240101'", Request(inc)[0]);
        // Blank filters still produce a complete call, with '' for each of the four parameters.
        Assert.Equal("Execute sp_FHL_Rpt_ValidacionSalidas @FechaInicio = '', @FechaTermino = '', @ID_Incidencia = '', @Referencia = ''", Request(k("validacionDeSalidas"))[0]);
        var conteo = k("InventarioConteo"); conteo.Excel = "1";
        // With Excel set to "1", the count report uses positional arguments: three zeros, '' and
        // NULL.
        Assert.Equal("EXECUTE sp_FHL_ScaneoInventarioReporte 0,0,0,'',NULL", Request(conteo)[0]);
        var lista = k("ListaSurtido"); lista.Cuenta = "FH_EVRORIA"; lista.ticket = "T-1";
        // For account FH_EVRORIA the pick list switches to the parameter-list form and sends the
        // ticket twice.
        Assert.Equal(new[] { "@Id_Incidencia,@Id_Incidencia2", "T-1,T-1", "ListaSurtido.rpt" }, Request(lista));
        var dif = k("DiferenciasEscaneoEntradasSerie"); dif.Cuenta = "FH_OUTSHINE"; dif.ticket = "T-2";
        // For account FH_OUTSHINE the serial-number difference report calls the entry-scan
        // procedure with the ticket and returns its own table and group names.
        Assert.Equal(new[] { "Execute sp_FHL_Rpt_DiferenciasEscanerEntradas  @ID_Incidencia = 'T-2'", "DiferenciasEntrada", "EntradaD" }, Request(dif));
        var privanex = k("SalidasDetallado"); privanex.Excel = "1"; privanex.Cuenta = "FH_PRIVANEX_PR"; privanex.ID_Incidencia_Produccion = "GIS-1";
        // For FH_PRIVANEX_PR in Excel mode, the detailed outbound report carries the production
        // ticket in its request.
        Assert.Contains("GIS-1", Request(privanex)[0]);
        Assert.Equal("PlantillaImportacion", Request(k("PlantillaImportacion"))[1]);
    }

    /// <summary>The next request of the same browser: a GET of the Excel page, its files in 004_WMSm; keeps the body sent.</summary>
    class PaginaExcel : System.Web.Hosting.SimpleWorkerRequest
    {
        /// <summary>
        /// Collects every byte the response sends, so the test can open the workbook after the
        /// request ends.
        /// </summary>
        public readonly MemoryStream Body = new MemoryStream();
        /// <summary>
        /// The base arguments are virtual root "/", the physical folder 004_WMSm, the page, an
        /// empty query and a writer for text output.
        /// </summary>
        public PaginaExcel() : base("/", Root + "/004_WMSm/", "MELVIFEN_Prc_GeneraExcel.aspx", "", new StringWriter()) { }
        /// <summary>
        /// Virtual paths are resolved under 004_WMSm, so the page finds its files as it would under
        /// the web host.
        /// </summary>
        public override string MapPath(string virtualPath) => Path.Combine(Root + "/004_WMSm", virtualPath.TrimStart('/'));
        /// <summary>
        /// Flushing the response writes the buffered body through here, which keeps binary content
        /// intact.
        /// </summary>
        public override void SendResponseFromMemory(byte[] data, int length) => Body.Write(data, 0, length);
    }

    // No page of the application calls importaTST_FH_BOSTON, so no web session can receive its request: the import runs
    // under a posted upload and a session as a page would run it, then the Excel page (WMSm.dll's MELVIFEN_Prc_GeneraExcel)
    // runs in this process on that same session, as the browser's next request would.
    [Fact]
    public void SystemToSystem_import_request_downloads_the_compared_rows_through_the_Excel_page()
    {
        // The uploaded file is named after the unique key, and its product keys clave+"A" and
        // clave+"B" identify the rows to compare.
        string db = "FH_RENVEVEL", clave = TestDb.Unique("STS"), archivo = clave + ".xls";
        TestDb.Query(db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'sts'), (@p1, 'sts')", clave + "A", clave + "B");
        // Only product A has stock, 7 units; B has none.
        TestDb.Query(db, "INSERT INTO FHL_Inventario (ID_Producto, Inv_Cantidad) SELECT ID_Producto, 7 FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", clave + "A");
        // The uploaded sheet has a header row and two rows: A counted 10 and B counted 4, with no
        // warehouse.
        byte[] xls = ImportsITests.SheetFrom(1, new object[] { "Clave Producto", "Almacen", "Cantidad" }, new object[] { clave + "A", null, 10 }, new object[] { clave + "B", null, 4 });

        // A posted upload with the workbook under field fuFile, which the import reads.
        var fu = ImportsITests.Post(archivo, xls, "fuFile");
        var peticion = new PaginaExcel();
        // An in-process session with id "sts", timeout 20, created as new, cookie mode, not
        // read-only; the same object is attached to both contexts so the page sees what the import
        // stored.
        var estado = new System.Web.SessionState.HttpSessionStateContainer("sts", new System.Web.SessionState.SessionStateItemCollection(),
            new System.Web.HttpStaticObjectsCollection(), 20, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false);
        try
        {
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(System.Web.HttpContext.Current, estado);
            // The Excel page takes the database name from session value sBase.
            System.Web.HttpContext.Current.Session["sBase"] = db;
            var imp = new clsMELVIFEN_Imp_Tabulador { BaseDeDatos = db, ID_PersonaUsuario = 1 };
            // The import must succeed; on failure its result message becomes the assertion
            // message.
            Assert.True(imp.importaTST_FH_BOSTON(fu), imp.MensajeDeResultado);

            // A second context built on PaginaExcel plays the browser's next request, and
            // HttpContext.Current is switched to it so code that reads the current context sees
            // the page request.
            var ctx = new System.Web.HttpContext(peticion);
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, estado);
            System.Web.HttpContext.Current = ctx;
            // The page class is loaded by name from the compiled WMSm.dll and run as an
            // IHttpHandler, just as the host would run it.
            var pagina = (System.Web.IHttpHandler)Activator.CreateInstance(
                System.Reflection.Assembly.LoadFrom(Root + "/004_WMSm/bin/WMSm.dll").GetType("MELVIFEN_Prc_GeneraExcel", true));
            pagina.ProcessRequest(ctx);
            ctx.Response.Flush();       // what the host does at the end of the request
            Assert.Equal("application/excel", ctx.Response.ContentType);
        }
        finally { System.Web.HttpContext.Current = null; }

        // The workbook is read from the bytes the page sent, after the context has been cleared.
        ISheet sheet = new HSSFWorkbook(new MemoryStream(peticion.Body.ToArray())).GetSheetAt(0);
        // Index 3, the fourth row, holds A: counted 10 in column 3, stock 7 in column 4 and
        // difference 10 - 7 = 3 in column 5.
        Assert.Equal(clave + "A", sheet.GetRow(3).GetCell(1).StringCellValue);
        Assert.Equal(new[] { 10.0, 7, 3 }, new[] { sheet.GetRow(3).GetCell(3).NumericCellValue, sheet.GetRow(3).GetCell(4).NumericCellValue, sheet.GetRow(3).GetCell(5).NumericCellValue });
        Assert.Equal(clave + "B", sheet.GetRow(4).GetCell(1).StringCellValue);
        // B has no stock, so its difference equals its counted 4.
        Assert.Equal(4.0, sheet.GetRow(4).GetCell(5).NumericCellValue);
    }

    /// <summary>
    /// Opens the log workbook written for the report and returns the requested sheet; the stream is
    /// closed once it has been read.
    /// </summary>
    static ISheet Log(string reporte, int sheet = 0)
    {
        using (var fs = File.OpenRead(@"c:\tmp\log_" + reporte + ".xls")) return new HSSFWorkbook(fs).GetSheetAt(sheet);
    }

    /// <summary>The 1-based row of the sheet whose cells hold all the given texts, or 0.</summary>
    static int RowWith(ISheet sh, params string[] texts)
    {
        // Each row is joined as "|a|b|" and searched for "|t|", so a text must match a whole cell,
        // not part of one; only the first matching row is returned.
        var f = new DataFormatter();
        for (int r = 0; r <= sh.LastRowNum; r++)
        {
            IRow row = sh.GetRow(r);
            if (row == null) continue;
            string all = "|";
            // Trailing zeros are stripped from numbers so they match plain texts: "6.0" becomes
            // "6", "9.50" becomes "9.5", while "600" and "10" stay as they are.
            foreach (ICell c in row) all += System.Text.RegularExpressions.Regex.Replace(f.FormatCellValue(c), @"^(\d+)\.?0*$|^(\d+\.\d*?)0+$", "$1$2") + "|";
            // Returns r + 1 so results compare with row numbers as Excel shows them; index 9 is
            // row 10.
            if (Array.TrueForAll(texts, t => all.Contains("|" + t + "|"))) return r + 1;
        }
        return 0;
    }

    [Fact]
    public void InformesExcel_puts_each_procedure_rows_in_its_fixed_layout()
    {
        // A unique warehouse, product key, ticket and production order keep this test's rows
        // findable in reports that list the whole stock.
        string db = "FH_RENVEVEL", clave = TestDb.Unique("P"), alm = TestDb.Unique("Alm"), t = TestDb.Unique("S-"), op = TestDb.Unique("OP-");
        // The insert and LAST_INSERT_ID run in one command, so the first cell is the new id.
        int idAlm = Convert.ToInt32(TestDb.Query(db, "INSERT INTO FHL_Almacen (Alm_Clave, Alm_Descripcion) VALUES (@p0, @p0); SELECT LAST_INSERT_ID()", alm).Rows[0][0]);
        int prod = Convert.ToInt32(TestDb.Query(db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'Prueba'); SELECT LAST_INSERT_ID()", clave).Rows[0][0]);
        // 9 units in lot L9 for the warehouse and product above.
        TestDb.Query(db, "INSERT INTO FHL_Inventario (ID_Almacen, ID_Producto, Inv_Lote, Inv_Cantidad) VALUES (@p0, @p1, 'L9', 9)", idAlm, prod);
        TestDb.Query(db, "INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_Estatus) VALUES (@p0, 2)", t);
        // The outbound order has status 2 and a detail line of 6 units.
        TestDb.Query(db, "INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, Osd_Cantidad) SELECT ID_OrdenSalida, ID_Incidencia, @p1, 6 FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", t, prod);
        TestDb.Query(db, "INSERT INTO FHL_OrdenEntrada (ID_Incidencia, ID_Estatus) VALUES (@p0, 2)", t);
        // The inbound line of 5 units is posted with NOW(), so a history range of today includes
        // it.
        TestDb.Query(db, "INSERT INTO FHL_OrdenEntradaDetalle (ID_OrdenEntrada, ID_Incidencia, ID_Almacen, ID_Producto, Oed_CantidadRecibida, Oed_FechaAfectacionInventario) " +
            "SELECT ID_OrdenEntrada, ID_Incidencia, @p1, @p2, 5, NOW() FROM FHL_OrdenEntrada WHERE ID_Incidencia = @p0", t, idAlm, prod);
        // A pallet with key op + "-T1" and 12 units for the production order.
        TestDb.Query(db, "INSERT INTO FHL_OrdenProduccionTarima (ID_Incidencia, ID_OrdenProduccionDetalle, ID_Producto, Opt_Clave, Opt_Cantidad) VALUES (@p0, 0, @p1, @p2, 12)", op, prod, op + "-T1");

        Func<string, Wms_Classes.clsFHL_Informes> run = reporte =>
        {
            // Each report gets the ticket and warehouse, and its old log file is deleted first so
            // Log reads this run's output, not an earlier file.
            var r = new Wms_Classes.clsFHL_Informes { Reporte = reporte, ticket = t, almacen = idAlm.ToString() };
            if (File.Exists(@"c:\tmp\log_" + reporte + ".xls")) File.Delete(@"c:\tmp\log_" + reporte + ".xls");
            return r;
        };
        run("Surtido").InformesExcel(db, Layouts);
        // The layout puts its header row at row 10 and the first data row at row 11.
        Assert.Equal(10, RowWith(Log("Surtido"), "Ticket", "Producto", "Descripcion", "Cantidad"));
        Assert.Equal(11, RowWith(Log("Surtido"), t, clave, "Prueba", "6", "Surtido"));
        run("Empaque").InformesExcel(db, Layouts);
        Assert.Equal(11, RowWith(Log("Empaque"), t, clave, "6", "Empaque"));
        run("Stock").InformesExcel(db, Layouts);
        // Other stock rows may come first, so only a row at or below the header area is required.
        Assert.True(RowWith(Log("Stock"), alm, clave, "9") >= 10);
        run("StockOnHand").InformesExcel(db, Layouts);
        Assert.True(RowWith(Log("StockOnHand"), alm, clave, "Prueba", "9") >= 10);
        run("StockDetails").InformesExcel(db, Layouts);
        Assert.True(RowWith(Log("StockDetails"), alm, clave, "L9", "9") >= 12);
        run("InventarioDetalle").InformesExcel(db, Layouts);
        // InventarioDetalle shows its "Total" on row 9, above the data rows that start from row
        // 11.
        Assert.Equal(9, RowWith(Log("InventarioDetalle"), "Total"));
        Assert.True(RowWith(Log("InventarioDetalle"), clave, "Prueba", "9") >= 11);
        var hist = run("InventarioHistorico");
        // Today's date in day/month/year is used for both ends of the range, so the inbound line
        // posted with NOW() falls inside it.
        hist.fechaInicio = DateTime.Today.ToString("dd/MM/yyyy"); hist.fechaTermino = DateTime.Today.ToString("dd/MM/yyyy");
        hist.InformesExcel(db, Layouts);
        Assert.True(RowWith(Log("InventarioHistorico"), t, clave, "5") >= 11);
        // The range text is in row 5, column G of the layout.
        Assert.Contains("Rango del", Log("InventarioHistorico").GetRow(4).GetCell(6).StringCellValue);
        // SeguimientoBultos looks up the production order, so the ticket is replaced by it and the
        // pallet row with 12 units is expected.
        var bultos = run("SeguimientoBultos"); bultos.ticket = op;
        bultos.InformesExcel(db, Layouts);
        Assert.Equal(11, RowWith(Log("SeguimientoBultos"), op + "-T1", "12"));
        run("KPIInventario").InformesExcel(db, Layouts);
        // KPIInventario writes two sheets: the first has a row for the warehouse, the second a row
        // for the product with 9 units.
        Assert.True(RowWith(Log("KPIInventario"), alm, "1", "9") >= 11);
        Assert.True(RowWith(Log("KPIInventario", 1), clave, "9") >= 12);
        // The second sheet's title is in row 5, column E.
        Assert.Equal("Inventario por producto", Log("KPIInventario", 1).GetRow(4).GetCell(4).StringCellValue);
    }

    [Fact]
    public void InformesExcelFacturacion_writes_the_invoice_to_the_layout_and_to_text()
    {
        string db = "FH_TALRANO", t = TestDb.Unique("F-"), clave = TestDb.Unique("P"), txt = TestDb.Unique("fac") + ".txt";
        // The product, client, inbound line at unit price 2.5 and outbound line of 4 units to the
        // client with order OC-9 are what the invoice reads.
        int prod = Convert.ToInt32(TestDb.Query(db, "INSERT INTO FHL_Producto (Prd_ClaveProducto) VALUES (@p0); SELECT LAST_INSERT_ID()", clave).Rows[0][0]);
        int cli = Convert.ToInt32(TestDb.Query(db, "INSERT INTO FHL_EntidadNegocio (Ene_RazonSocial) VALUES ('Cliente Factura SA'); SELECT LAST_INSERT_ID()").Rows[0][0]);
        TestDb.Query(db, "INSERT INTO FHL_OrdenEntrada (ID_Incidencia) VALUES (@p0)", t);
        TestDb.Query(db, "INSERT INTO FHL_OrdenEntradaDetalle (ID_OrdenEntrada, ID_Incidencia, ID_Producto, Oed_PrecioUnitarioVenta) SELECT ID_OrdenEntrada, ID_Incidencia, @p1, 2.5 FROM FHL_OrdenEntrada WHERE ID_Incidencia = @p0", t, prod);
        TestDb.Query(db, "INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_EntidadNegocioClienteDestino, Osa_Orden) VALUES (@p0, @p1, 'OC-9')", t, cli);
        TestDb.Query(db, "INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, Osd_Cantidad) SELECT ID_OrdenSalida, ID_Incidencia, @p1, 4 FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", t, prod);

        var f = new Wms_Classes.clsFHL_Informes { Reporte = "Factura", ticket = t };
        // XLS mode with no text file name writes the invoice into the layout's log workbook.
        f.InformesExcelFacturacion(db, Layouts, "XLS", "");
        ISheet sh = Log("Factura");
        // The client name is in row 4, column B; the product line is on row 16 and the order
        // number in row 47, column D.
        Assert.Equal("Cliente Factura SA", sh.GetRow(3).GetCell(1).StringCellValue);
        Assert.Equal(16, RowWith(sh, "4", clave));
        Assert.Equal("OC-9", sh.GetRow(46).GetCell(3).StringCellValue);
        // The total is read as text, and trailing zeros and the point are trimmed so "11.60" and
        // "11.6" compare the same.
        Assert.Equal("11.6", sh.GetRow(57).GetCell(5).StringCellValue.TrimEnd('0').TrimEnd('.'));

        // TXT mode writes the invoice as text to the given file name under c:\tmp.
        f.InformesExcelFacturacion(db, Layouts, "TXT", txt);
        string text = File.ReadAllText(@"c:\tmp\" + txt);
        Assert.Contains("\t Cliente Factura SA", text);
        Assert.Contains(clave, text);
        // The quantity is written with its unit word, here 4 followed by PIEZAS.
        Assert.Contains("4 PIEZAS", text);
    }
}
