/*
 * Runs the outbound-order imports of clsMELVIFEN_Imp_OrdenSalida and its Wms.Classes namesake from
 * start to finish. Each test builds a workbook or fixed-width text file in memory and posts it
 * through a fake ASP.NET POST, so an AsyncFileUpload on a new Page holds it. It then calls one
 * import method and checks the Excel or text log the import wrote and the order lines it left in
 * the client database. The static constructor runs before any request is built; it writes the
 * application folder's web.config and the app-domain data the fake request's HttpContext reads.
 * TresCasos and TresCasosTexto hold the usual three checks: a good two-line file, the same name
 * again, and a file with one required value blank.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using AjaxControlToolkit;
using FlexCel.XlsAdapter;
using Xunit;

/// <summary>Imports I: outbound orders from client files (clsMELVIFEN_Imp_OrdenSalida), the file posted to an
/// AsyncFileUpload as a page's multipart request carries it. The import saves the upload as c:\tmp\&lt;file&gt; and its
/// log as c:\tmp\log_&lt;file&gt;: off Windows both are plain files in the working folder.</summary>
public class ImportsITests
{
    /// <summary>
    /// Db is the client database most layouts use; Persona goes in as the IDPersona string argument
    /// of every import call.
    /// </summary>
    const string Db = "FH_RENVEVEL", Persona = "1";

    /// <summary>A POST whose body is a multipart form with one file field, as the browser sends the upload.</summary>
    class PostWorker : SimpleWorkerRequest
    {
        /// <summary>
        /// The whole multipart payload: part header, file bytes and closing boundary, built once in
        /// the constructor.
        /// </summary>
        readonly byte[] body;
        /// <summary>
        /// The Content-Type header value; its boundary must be the same string written into body,
        /// or the parser finds no parts.
        /// </summary>
        readonly string type;

        /// <summary>
        /// Builds a request for "Importa.aspx" at virtual root "/" in AppDir with no query string;
        /// the response goes to a StringWriter that nobody reads.
        /// </summary>
        public PostWorker(string field, string fileName, byte[] content)
            : base("/", AppDir, "Importa.aspx", "", new StringWriter())
        {
            // A new GUID in "N" form (32 hex digits) makes the boundary different for each
            // request, so the file bytes are very unlikely to hold the boundary line and end the
            // part early.
            string b = "----imp" + Guid.NewGuid().ToString("N");
            type = "multipart/form-data; boundary=" + b;
            var ms = new MemoryStream();
            // The field name is the one the control is looked up by; Post passes the same id here
            // and as the control's ID, so the two agree.
            byte[] head = Encoding.UTF8.GetBytes("--" + b + "\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName +
                "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            // The CRLF ends the file content, and the boundary followed by "--" closes the whole
            // multipart body.
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + b + "--\r\n");
            ms.Write(head, 0, head.Length); ms.Write(content, 0, content.Length); ms.Write(tail, 0, tail.Length);
            // The body is head + content + tail; a 10-byte file gives a body 10 bytes longer than
            // the two framing pieces together, and that length is reported as Content-Length.
            body = ms.ToArray();
        }

        /// <summary>
        /// The verb must be POST; ASP.NET parses the form and file fields only for a request that
        /// carries an entity body.
        /// </summary>
        public override string GetHttpVerbName() => "POST";
        /// <summary>
        /// Maps a virtual path under AppDir by dropping the leading slash, e.g. "/web.config"
        /// becomes AppDir/web.config, so the configuration system finds the file AppFolder wrote.
        /// </summary>
        public override string MapPath(string virtualPath) => Path.Combine(AppDir, virtualPath.TrimStart('/'));
        /// <summary>
        /// Only Content-Type and Content-Length are answered here; every other known header falls
        /// back to the base worker.
        /// </summary>
        public override string GetKnownRequestHeader(int index) =>
            index == HeaderContentType ? type : index == HeaderContentLength ? body.Length.ToString() : base.GetKnownRequestHeader(index);
        /// <summary>
        /// The whole body is handed over as preloaded, so ASP.NET reads it from this array.
        /// </summary>
        public override byte[] GetPreloadedEntityBody() => body;
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        /// <summary>
        /// Returns 0 because nothing is left to read after the preloaded body; together with the
        /// line above, this keeps the parser from waiting on a stream.
        /// </summary>
        public override int ReadEntityBody(byte[] buffer, int size) => 0;
    }

    /// <summary>The request's application: a folder whose configuration carries the test configuration's appSettings, as
    /// the web application's Web.config does (the jobs that connect through DataAccess read them under a request).</summary>
    static readonly string AppDir;
    /// <summary>
    /// A static constructor runs before the class is first used, so the folder and app-domain data
    /// exist before any PostWorker refers to AppDir.
    /// </summary>
    static ImportsITests() { AppDir = AppFolder(); }

    /// <summary>
    /// Copies the test host's appSettings into a web.config in a fixed temp folder, then marks the
    /// app domain as a hosted application rooted there.
    /// </summary>
    static string AppFolder()
    {
        // The same folder name is used on every run; CreateDirectory does nothing when it already
        // exists.
        string dir = Path.Combine(Path.GetTempPath(), "imp1-app");
        Directory.CreateDirectory(dir);
        var settings = new StringBuilder();
        // Each appSetting becomes one add element, key and value copied as they are.
        foreach (string key in System.Configuration.ConfigurationManager.AppSettings)
            settings.Append("<add key=\"" + key + "\" value=\"" + System.Configuration.ConfigurationManager.AppSettings[key] + "\" />");
        // WriteAllText replaces any web.config left by an earlier run, so the settings always
        // match this run's configuration.
        File.WriteAllText(Path.Combine(dir, "web.config"), "<configuration><appSettings>" + settings + "</appSettings></configuration>");
        // What Mono's ASP.NET host sets in its application domain: hosted (so a folder's configuration is its
        // web.config), the application's virtual and physical paths.
        AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        // "/" matches the virtual root the PostWorker passes to its base constructor.
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        // The physical path is the same folder returned as AppDir, so MapPath and the host agree
        // on where web.config is.
        AppDomain.CurrentDomain.SetData(".appPath", dir);
        return dir;
    }

    /// <summary>Posts the file under the control's ID and returns the page's upload control holding it.</summary>
    internal static AsyncFileUpload Post(string fileName, byte[] content, string id = "fuLEnt")
    {
        // Each call replaces HttpContext.Current, so the upload made next reads the file from this
        // request and not an earlier one.
        HttpContext.Current = new HttpContext(new PostWorker(id, fileName, content));
        var page = new Page();
        // The ID must equal the posted field name, which Post passes to both.
        var fu = new AsyncFileUpload { ID = id };
        // Adding the control to a Page sets fu.Page, which the import methods receive as their
        // page argument.
        page.Controls.Add(fu);
        return fu;
    }

    /// <summary>A one-sheet workbook with the given rows from row 2 (null = empty cell), as bytes.</summary>
    static byte[] Sheet(params object[][] rows) => SheetFrom(2, rows);

    /// <summary>A one-sheet workbook with the given rows from row <paramref name="first"/>, as bytes.</summary>
    internal static byte[] SheetFrom(int first, params object[][] rows)
    {
        // Starts a workbook in memory; nothing is written to disk until Save below.
        var xls = new XlsFile(true);
        // Array positions map 1-based to sheet cells: rows[r][c] goes to row r + first, column c +
        // 1. For example, SheetFrom(2, row) puts row[2] in cell C2.
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
                if (rows[r][c] != null) xls.SetCellValue(r + first, c + 1, rows[r][c]);
        var ms = new MemoryStream();
        xls.Save(ms);
        return ms.ToArray();
    }

    /// <summary>The arguments of the RALTEVIO-family methods: (Server_MapPath, IDPersona, upload, page, Entidad, servidorpro).</summary>
    static object[] Args(AsyncFileUpload fu, string db) => new object[] { "", Persona, fu, fu.Page, db, "127.0.0.1" };

    /// <summary>
    /// Opens the log workbook the import wrote as "log_" plus the file name in folder, and returns
    /// cell (row, col) as text. Convert.ToString turns an empty cell into "", so an absent message
    /// compares as an empty string.
    /// </summary>
    static string Log(string fileName, int row, int col, string folder = "c:\\tmp\\") =>
        Convert.ToString(new XlsFile(folder + "log_" + fileName).GetCellValue(row, col));

    /// <summary>
    /// Seeds a product with a fresh key in Db so an import line that names it resolves to an
    /// existing product.
    /// </summary>
    static string Producto()
    {
        string clave = TestDb.Unique("P");
        TestDb.Query(Db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'importacion')", clave);
        return clave;
    }

    /// <summary>
    /// Counts detail lines of every outbound order whose Osa_Referencia equals referencia. It is 0
    /// when no order was made, so each test gives its file a referencia of its own.
    /// </summary>
    static long Lineas(string db, string referencia) => Convert.ToInt64(TestDb.Query(db,
        "SELECT COUNT(*) FROM FHL_OrdenSalidaDetalle d JOIN FHL_OrdenSalida o ON o.ID_OrdenSalida = d.ID_OrdenSalida WHERE o.Osa_Referencia = @p0",
        referencia).Rows[0][0]);

    /// <summary>A RALTEVIO-standard row: columns 1, 3, 6, 10-13, 26, 27, 30, 33, 35 filled.</summary>
    static object[] Raltevio(string referencia, string producto, string cantidad, string lote)
    {
        // Index is column minus one: r[2] is column 3 (referencia), r[29] column 30 (product),
        // r[32] column 33 (quantity), r[34] column 35 (lot); the other 30 slots stay empty.
        var r = new object[42];
        r[0] = "PA1"; r[2] = referencia; r[5] = "1"; r[9] = "10"; r[10] = "11"; r[11] = "12"; r[12] = "13";
        // Dates are day-first text, "dd/MM/yyyy HH:mm", as the file would carry them.
        r[25] = "20/12/2026 09:00"; r[26] = "21/12/2026 18:00"; r[29] = producto; r[32] = cantidad; r[34] = lote;
        return r;
    }

    /// <summary>
    /// Every listed method takes the same six arguments Args builds, so one body calls each by
    /// reflection.
    /// </summary>
    [Theory]
    [InlineData("OrdenSalidaRALTEVIO_PIP")]
    [InlineData("OrdenSalidaRALTEVIO_BL")]
    [InlineData("OrdenSalidaRALTEVIO_DPT")]
    [InlineData("OrdenSalidaRALTEVIO_VALMEVIO")]
    [InlineData("OrdenSalidaRALTEVIO_DTT")]
    [InlineData("OrdenSalidaRALTEVIO_JH")]
    [InlineData("OrdenSalidaRALTEVIO_AGRO")]
    [InlineData("OrdenSalidaRALTEVIO_EC")]
    [InlineData("OrdenSalidaRALTEVIO_DRALELIX")]
    [InlineData("OrdenSalidaRALTEVIO_DPP")]
    public void RaltevioStandard_ImportsTwoLines_RefusesBlankLoteAndRepeatedFile(string metodo)
    {
        // Looks up the public method by name; a name the class does not have yields null and the
        // test fails at Invoke.
        var m = typeof(clsMELVIFEN_Imp_OrdenSalida).GetMethod(metodo);
        // A new importer for each call, so no field carries over from one import to the next.
        Func<string, byte[], bool> importa = (name, content) =>
            (bool)m.Invoke(new clsMELVIFEN_Imp_OrdenSalida(), Args(Post(name, content), Db));
        // The referencia doubles as the file name stem, so each run posts a name not yet
        // processed.
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        // Two lines of one order, with distinct seeded products and quantities 5 and 7; success
        // should give one order with two detail lines.
        byte[] ok = Sheet(Raltevio(referencia, Producto(), "5", "L1"), Raltevio(referencia, Producto(), "7", "L2"));

        Assert.True(importa(archivo, ok));
        // Row 1, column 50 of the log holds the file-level result.
        Assert.Equal("Se generaron las Salidas", Log(archivo, 1, 50));
        Assert.Equal(2, Lineas(Db, referencia));

        // The same name and bytes again: the second import returns false and reports the earlier
        // processing instead of making a second order.
        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Log(archivo, 1, 50));

        string sinLote = TestDb.Unique("R");
        // A new name, so the refusal comes from the blank lot and not from the repeated-file
        // check.
        importa(sinLote + ".xls", Sheet(Raltevio(sinLote, Producto(), "5", null)));
        // Row 2 is the sheet row of the refused line, so the reason sits beside it; row 1 carries
        // the file-level result.
        Assert.Equal("El lote es un campo obligatorio", Log(sinLote + ".xls", 2, 50));
        Assert.Equal("No se Realizaron la salidas", Log(sinLote + ".xls", 1, 50));
        // A refused file leaves no order lines for its referencia.
        Assert.Equal(0, Lineas(Db, sinLote));
    }

    /// <summary>A line that leaves optional cells empty stages them empty, not the line before's (the layout: 9 waybill,
    /// 19 postal code, 20 street, 21 number, 28 observations, 31 PO, 34 pallet); a refused file returns false.</summary>
    [Theory]
    [InlineData("OrdenSalidaRALTEVIO_PIP")]
    [InlineData("OrdenSalidaRALTEVIO_BL")]
    [InlineData("OrdenSalidaRALTEVIO_DPT")]
    [InlineData("OrdenSalidaRALTEVIO_DTT")]
    public void RaltevioStandard_EmptyOptionalCellsStayEmpty_RefusedFileReturnsFalse(string metodo)
    {
        // Only the four methods listed here are checked for carry-over of the optional cells.
        var m = typeof(clsMELVIFEN_Imp_OrdenSalida).GetMethod(metodo);
        Func<string, byte[], bool> importa = (name, content) =>
            (bool)m.Invoke(new clsMELVIFEN_Imp_OrdenSalida(), Args(Post(name, content), Db));
        // As in the first theory, the referencia also names the file, so each run's file is new.
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        var llena = Raltevio(referencia, Producto(), "5", "L1");
        // Index = column - 1, so llena[8] is column 9 and llena[33] is column 34; only the first
        // line fills these seven optional cells.
        llena[8] = "G1"; llena[18] = "64000"; llena[19] = "Calle 1"; llena[20] = "12"; llena[27] = "Obs"; llena[30] = "PO1"; llena[33] = "T1";

        // The second line leaves all seven optional cells empty.
        Assert.True(importa(archivo, Sheet(llena, Raltevio(referencia, Producto(), "7", "L2"))));
        // The staging rows for this file, in sheet-row order, so filas[0] is the first line and
        // filas[1] the second.
        var filas = TestDb.Query(Db, "SELECT ImpSal_Guia, ImpSal_CP, ImpSal_Calle, ImpSal_Numero, ImpSal_Observaciones, ImpSal_PO, ImpSal_Tarima " +
            "FROM MELVIFEN_ImportacionSal WHERE ImpSal_Archivo = @p0 ORDER BY ImpSal_LineaExcel", archivo).Rows;
        Assert.Equal(new object[] { "G1", "64000", "Calle 1", "12", "Obs", "PO1", "T1" }, filas[0].ItemArray);
        // Every one of the second line's seven staged fields must be DBNull, not the first line's
        // values.
        Assert.All(filas[1].ItemArray, v => Assert.Equal(DBNull.Value, v));

        string sinLote = TestDb.Unique("R");
        // The file's only line has no lot, so the method must return false.
        Assert.False(importa(sinLote + ".xls", Sheet(Raltevio(sinLote, Producto(), "5", null))));
    }

    /// <summary>The 40/39-column variants: QUABEZA also needs the carrier (8) and the shipping mode (40); Calranex reads 1-39.</summary>
    [Theory]
    [InlineData("OrdenSalidaFH_QUABEZA_MUESTRA", 40, "Especifique el modo envio operación")]
    [InlineData("OrdenSalidaCalranexPreventa2014", 35, "El lote es un campo obligatorio")]
    public void RaltevioVariants_ImportTwoLines_RefuseBlankRequiredAndRepeatedFile(string metodo, int requerida, string mensaje)
    {
        // requerida is the 1-based column blanked for the third check and mensaje the reason
        // expected for it.
        var m = typeof(clsMELVIFEN_Imp_OrdenSalida).GetMethod(metodo);
        // Log column 50 serves for the success, repeat and refusal messages alike.
        TresCasos(Db, fu => (bool)m.Invoke(new clsMELVIFEN_Imp_OrdenSalida(), Args(fu, Db)), (referencia, producto) =>
        {
            var r = Raltevio(referencia, producto, "3", "L1");
            // r[7] is column 8 (carrier) and r[39] column 40 (shipping mode); columns 41 and 42
            // are cleared, so nothing is written past column 40.
            r[7] = "5"; r[39] = "2"; r[40] = null; r[41] = null;
            return r;
        }, 50, "Se generaron las Salidas", requerida, mensaje);
    }

    /// <summary>An empty header cell is reported as the header expected there.</summary>
    [Fact]
    public void IxrovelClp_EmptyHeaderCell_Reported()
    {
        // A lone header row at row 1 whose second cell is empty.
        string archivo = TestDb.Unique("C") + ".xls";
        var fu = Post(archivo, SheetFrom(1, new object[] { "Clp Nbr", null, "SHIPPER" }));
        // The Wms.Classes importer takes only the upload and reads the user from
        // ID_PersonaUsuario.
        Assert.False(new Wms.Classes.clsMELVIFEN_Imp_OrdenSalida { ID_PersonaUsuario = 1 }.OrdenSalida_FH_IXROVEL_CLP(fu));
        // Header messages go in row 1, column 17 of the log.
        Assert.Equal("Se esperaba Bkg# como nombre de la columna 2.", Log(archivo, 1, 17));
    }

    /// <summary>A row that leaves the phone (22) empty stages no phone, not the row before's; a refused sheet returns false.</summary>
    [Theory]
    [InlineData("OrdenSalidaRALTEVIO_VALMEVIO")]
    [InlineData("OrdenSalidaRALTEVIO_JH")]
    [InlineData("OrdenSalidaRALTEVIO_AGRO")]
    [InlineData("OrdenSalidaRALTEVIO_EC")]
    [InlineData("OrdenSalidaRALTEVIO_DRALELIX")]
    [InlineData("OrdenSalidaFH_QUABEZA_MUESTRA")]
    [InlineData("OrdenSalidaCalranexPreventa2014")]
    public void RaltevioPieces_BlankPhoneStagedEmpty_RefusedSheetReturnsFalse(string metodo)
    {
        // Same reflection call as the RALTEVIO theories; QUABEZA and Calranex share the signature.
        var m = typeof(clsMELVIFEN_Imp_OrdenSalida).GetMethod(metodo);
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        // Builds one line with the given lot and phone (column 22); QUABEZA rows also get carrier
        // (8) and shipping mode (40), which that layout requires.
        Func<string, string, object[]> fila = (lote, telefono) =>
        {
            var r = Raltevio(referencia, Producto(), "5", lote);
            r[21] = telefono; if (metodo.Contains("QUABEZA")) { r[7] = "5"; r[39] = "2"; }
            return r;
        };
        // The first line has a phone and the second has none; both carry lots, so the file
        // imports.
        Assert.True((bool)m.Invoke(new clsMELVIFEN_Imp_OrdenSalida(), Args(Post(archivo, Sheet(fila("L1", "8112345678"), fila("L2", null))), Db)));
        // The staged phones in sheet order: the first line's number, then DBNull for the second.
        Assert.Equal(new object[] { "8112345678", DBNull.Value }, TestDb.Query(Db, "SELECT ImpSal_Telefono FROM MELVIFEN_ImportacionSal " +
            "WHERE ImpSal_Archivo = @p0 ORDER BY ImpSal_LineaExcel", archivo).Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
        // The "X" prefix gives a name not yet processed, so the false result comes from the line
        // with no lot, not from the repeated-file check.
        Assert.False((bool)m.Invoke(new clsMELVIFEN_Imp_OrdenSalida(), Args(Post("X" + archivo, Sheet(fila(null, null))), Db)));
    }

    /// <summary>A row with the given 1-based columns filled.</summary>
    static object[] Fila(int columnas, params object[] colValor)
    {
        // Takes (column, value) pairs, 1-based. For example, Fila(5, 2, "a", 5, "b") gives [null,
        // "a", null, null, "b"]. The pairs must be complete, and each column must lie within
        // columnas.
        var r = new object[columnas];
        // The column value is unboxed as int, so columns must be passed as int literals.
        for (int k = 0; k < colValor.Length; k += 2) r[(int)colValor[k] - 1] = colValor[k + 1];
        return r;
    }

    /// <summary>
    /// SKY puts the product key in column 30, and the expected message names that column.
    /// </summary>
    [Fact]
    public void Sky_ImportsTwoLines_RefusesBlankProductAndRepeatedFile() =>
        TresCasos(Db, fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSKYstandar("", Persona, fu, fu.Page, Db, 0, "127.0.0.1"),
            (referencia, producto) => Fila(40, 1, "PA1", 3, referencia, 6, "1", 10, "10", 11, "11", 26, "20/12/2026", 30, producto, 33, "4", 34, "1", 36, "L1"),
            50, "Se generaron las Salidas", 30, "Es necesaria la Clave de Producto columna (30)");

    /// <summary>ADUANA/AEPTO checks no column itself: the row procedure refuses a row without a product key.</summary>
    [Fact]
    public void AduanaAepto_ImportsTwoLines_RefusesBlankProductAndRepeatedFile()
    {
        // ADUANA/AEPTO puts the product in column 31 and the quantity in column 34, one column
        // right of the RALTEVIO layout.
        Func<string, string, object[]> fila = (referencia, producto) => Fila(40, 1, "PA1", 3, referencia, 6, "1", 10, "10", 11, "11",
            12, "12", 13, "13", 26, "20/12/2026", 27, "21/12/2026", 31, producto, 34, "6", 36, "L1");
        Func<string, byte[], bool> importa = (name, content) =>
        {
            var fu = Post(name, content);
            return new clsMELVIFEN_Imp_OrdenSalida().OrdenADUANA_AEPTOstandar("", Persona, fu, fu.Page, Db, 0, "127.0.0.1");
        };
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        // Two lines of one referencia, each with its own seeded product.
        byte[] ok = Sheet(fila(referencia, Producto()), fila(referencia, Producto()));

        Assert.True(importa(archivo, ok));
        Assert.Equal("Se generaron las Salidas", Log(archivo, 1, 50));
        Assert.Equal(2, Lineas(Db, referencia));
        // Row 2, the first line's row, receives a per-line result that begins "1-".
        Assert.StartsWith("1-", Log(archivo, 2, 50));
        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Log(archivo, 1, 50));

        string falta = TestDb.Unique("R");
        // The only line has a null product, so the row procedure refuses it.
        importa(falta + ".xls", Sheet(fila(falta, null)));
        // Column 50 again: the reason at the line's row 2, the file result at row 1.
        Assert.Equal("Es necesaria la Clave de Producto", Log(falta + ".xls", 2, 50));
        Assert.Equal("No se Realizaron la salidas", Log(falta + ".xls", 1, 50));
    }

    [Fact]
    public void UnikEntregas_ImportsTwoLines_RefusesBlankPedidoAndRepeatedFile()
    {
        // A 13-column UNIK row; column 1 gets a new value on every call, and column 7 is the
        // pedido that groups lines into one order.
        Func<string, object[]> fila = pedido => Fila(13, 1, TestDb.Unique("A"), 2, "Asesora", 6, "C01", 7, pedido, 8, "Calle 1", 10, "Monterrey", 12, "64000");
        Func<string, byte[], bool> importa = (name, content) =>
        {
            var fu = Post(name, content);
            // The file name also goes in as the last argument.
            return new clsMELVIFEN_Imp_OrdenSalida().OrdenUNIKentregas("", Persona, fu, fu.Page, Db, 0, "127.0.0.1", "1", name);
        };
        string pedido = TestDb.Unique("U"), archivo = pedido + ".xls";
        byte[] ok = Sheet(fila(pedido), fila(pedido));

        Assert.True(importa(archivo, ok));
        // UNIK writes its messages in log column 16.
        Assert.Equal("Se generaron las Salidas", Log(archivo, 1, 16));
        // Row 3 is the second line's sheet row.
        Assert.StartsWith("Salida generada 1-", Log(archivo, 3, 16));
        // Both lines carry the same pedido, so one order with two lines is made, counted by that
        // pedido.
        Assert.Equal(2, Lineas(Db, pedido));
        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Log(archivo, 1, 16));

        string falta = TestDb.Unique("U");
        // A good line followed by one with no pedido; the refusal reason lands at row 3.
        importa(falta + ".xls", Sheet(fila(falta), fila(null)));
        Assert.Equal("Es necesario el pedido columna(7)", Log(falta + ".xls", 3, 16));
        Assert.Equal("No se Realizaron la salidas", Log(falta + ".xls", 1, 16));
        // Zero lines even for the good first line: one refused line stops the whole file.
        Assert.Equal(0, Lineas(Db, falta));
    }

    /// <summary>ELVERIX: sheet 1 holds the orders from row 9, each further sheet one order's boxes (B2 destination,
    /// B3 order, lines from row 12 with the product in G).</summary>
    [Fact]
    public void Elverix_ImportsTwoLines_RefusesBlankPedidoAndRepeatedFile()
    {
        // ELVERIX uses a database of its own for products and orders.
        const string Elverix = "FH_ELVERIX";
        // Builds the whole NPOI workbook. pedidoHoja1 is the order number written in sheet 1, kept
        // apart from pedido, which names the second sheet, so the third check can blank the first
        // alone.
        Func<string, string, string, byte[]> libro = (pedido, referencia, pedidoHoja1) =>
        {
            var wb = new NPOI.HSSF.UserModel.HSSFWorkbook();
            // NPOI rows are 0-based: CreateRow(8) is sheet row 9, the first order row.
            var h1 = wb.CreateSheet("Pedidos").CreateRow(8);
            // Cells A to F; the order number is in C, which the refusal message calls column 3.
            string[] fila = { "TSD", "Camioneta", pedidoHoja1, referencia, "Destino 1", "2" };
            for (int c = 0; c < fila.Length; c++) if (fila[c] != null) h1.CreateCell(c).SetCellValue(fila[c]);
            // The boxes sheet is named after the order it belongs to.
            var h2 = wb.CreateSheet(pedido);
            // Row 1, cell 1 (0-based) is B2, the destination; the next line writes B3, the order.
            h2.CreateRow(1).CreateCell(1).SetCellValue("Destino 1");
            h2.CreateRow(2).CreateCell(1).SetCellValue(pedido);
            // 0-based rows 11 and 12 are sheet rows 12 and 13, the two box lines.
            for (int r = 11; r <= 12; r++)
            {
                string clave = TestDb.Unique("P");
                // Each line gets a product seeded in FH_ELVERIX, so both lines resolve.
                TestDb.Query(Elverix, "INSERT INTO FHL_Producto (Prd_ClaveProducto) VALUES (@p0)", clave);
                var row = h2.CreateRow(r);
                // Columns A (reference), C (box), D (quantity 4) and G (product key), 0-based 0,
                // 2, 3 and 6.
                row.CreateCell(0).SetCellValue("REF" + r); row.CreateCell(2).SetCellValue("CAJA" + r);
                row.CreateCell(3).SetCellValue("4"); row.CreateCell(6).SetCellValue(clave);
            }
            var ms = new MemoryStream();
            wb.Write(ms, true);
            return ms.ToArray();
        };
        Func<string, byte[], bool> importa = (name, content) =>
        {
            var fu = Post(name, content);
            // Takes six arguments, as the RALTEVIO methods do, with the ELVERIX database as
            // Entidad.
            return new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaELVERIX("", Persona, fu, fu.Page, Elverix, "127.0.0.1");
        };
        string pedido = TestDb.Unique("E"), referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        // The same value names the boxes sheet and fills sheet 1's order cell, so the two sheets
        // match.
        byte[] ok = libro(pedido, referencia, pedido);

        Assert.True(importa(archivo, ok));
        // ELVERIX reports in log column 14, with its own wording.
        Assert.Equal("Se generaron el pedido", Log(archivo, 1, 14));
        Assert.Equal(2, Lineas(Elverix, referencia));
        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Log(archivo, 1, 14));

        string falta = TestDb.Unique("R");
        // Sheet 1's order cell is left empty while the boxes sheet still has a name.
        importa(falta + ".xls", libro(TestDb.Unique("E"), falta, null));
        // Row 9 is the sheet-1 row of the refused order.
        Assert.Equal("Es necesario el pedido columna (3)", Log(falta + ".xls", 9, 14));
        Assert.Equal("No se genero el pedido", Log(falta + ".xls", 1, 14));
        Assert.Equal(0, Lineas(Elverix, falta));
    }

    /// <summary>LorsaVo: A1 names the layout; one line a delivery, the invoice (3) makes the order.</summary>
    [Fact]
    public void LorsaVo_ImportsTwoLines_RefusesBlankCpAndRepeatedFile() =>
        TresCasos("FH_LORSAVO", fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenDeSalidaLorsaVo("", Persona, fu, fu.Page, "FH_LORSAVO", 0, "", "127.0.0.1"),
            (factura, producto) => Fila(19, 1, "TSD", 2, "S1", 3, factura, 4, "ORD1", 5, "C100", 6, "Cliente SA", 7, "Monterrey", 8, "Calle 1",
                10, "Centro", 11, "64000", 15, "3", 16, "20/12/2026"),
            24, "Se Genero Orden", 11, "Es necesario el cp", encabezado: Fila(19, 1, "Tipo Servicio Distribución"));

    /// <summary>OrdenSalida: the order number (19) makes the order, item number (20) and quantity (22) its lines.</summary>
    [Fact]
    public void OrdenSalida_ImportsTwoLines_RefusesBlankItemAndRepeatedFile()
    {
        // OrdenSalida uses its own database, FH_ORDENSALIDA, for products and orders.
        const string Cliente = "FH_ORDENSALIDA";
        // Column 19 is the order number that groups lines, 20 the item (product key), 22 the
        // quantity and 23 the price.
        Func<string, string, object[]> fila = (orden, producto) => Fila(27, 1, "CS1", 3, "FAC1", 4, "ORD1", 5, "C100", 17, "20/12/2026",
            18, "STD", 19, orden, 20, producto, 22, "2", 23, "10.5", 27, "PED1");
        Func<string, byte[], bool> importa = (name, content) =>
        {
            var fu = Post(name, content);
            return new clsMELVIFEN_Imp_OrdenSalida().OrdenSalida("", Persona, fu, fu.Page, Cliente, 0, "", "127.0.0.1");
        };
        // Seeds a product key in FH_ORDENSALIDA so a line's item resolves.
        Func<string> producto = () =>
        {
            string clave = TestDb.Unique("P");
            TestDb.Query(Cliente, "INSERT INTO FHL_Producto (Prd_ClaveProducto) VALUES (@p0)", clave);
            return clave;
        };
        string orden = TestDb.Unique("O"), archivo = orden + ".xls";
        byte[] ok = Sheet(fila(orden, producto()), fila(orden, producto()));

        Assert.True(importa(archivo, ok));
        // The success message is in column 17, but the repeat message below is in column 41 and
        // the line reason in column 30; this layout spreads its messages.
        Assert.Equal("Se generaron las Salidas", Log(archivo, 1, 17));
        // Lines are counted by the order number, which this layout stores as the order's
        // referencia.
        Assert.Equal(2, Lineas(Cliente, orden));
        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Log(archivo, 1, 41));

        string falta = TestDb.Unique("O");
        // A line with a null item.
        importa(falta + ".xls", Sheet(fila(falta, null)));
        Assert.Equal("Es necesario el Item number", Log(falta + ".xls", 2, 30));
        Assert.Equal("No se Realizaron la salidas", Log(falta + ".xls", 1, 17));
        // A refused file leaves no order lines for its number.
        Assert.Equal(0, Lineas(Cliente, falta));
    }

    /// <summary>The three checks of a client layout: a file with two good lines of one order (unique referencia, two seeded
    /// products) gives two outbound-order lines and <paramref name="exito"/> at (1, log); the same file name again is
    /// refused at (1, dup); a file whose line leaves column <paramref name="blanco"/> empty gets <paramref name="mensaje"/>
    /// at (2, msg) and makes nothing. <paramref name="encabezado"/>, when given, is row 1 and the lines follow it.</summary>
    static void TresCasos(string db, Func<AsyncFileUpload, bool> importa, Func<string, string, object[]> fila, int log, string exito,
        int blanco, string mensaje, int? dup = null, int? msg = null, object[] encabezado = null)
    {
        // Products are seeded in the database under test, so the lines resolve there.
        Func<string> producto = () =>
        {
            string clave = TestDb.Unique("P");
            TestDb.Query(db, "INSERT INTO FHL_Producto (Prd_ClaveProducto) VALUES (@p0)", clave);
            return clave;
        };
        // Without a header the lines start at row 2; with one, the header takes row 1 and the
        // lines still start at row 2. Either way the first line's messages are at row 2.
        Func<object[][], byte[]> hoja = filas => SheetFrom(encabezado == null ? 2 : 1,
            encabezado == null ? filas : new[] { encabezado }.Concat(filas).ToArray());
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        // Two lines of one referencia, with distinct products.
        byte[] ok = hoja(new[] { fila(referencia, producto()), fila(referencia, producto()) });

        // A new Post for every import, so each call reads its own request.
        Assert.True(importa(Post(archivo, ok)));
        Assert.Equal(exito, Log(archivo, 1, log));
        Assert.Equal(2, Lineas(db, referencia));
        Assert.False(importa(Post(archivo, ok)));
        // dup defaults to the success column; layouts that write the repeat message elsewhere pass
        // it, e.g. dup: 41.
        Assert.Equal("Anteriormente ya fue procesado este archivo", Log(archivo, 1, dup ?? log));

        string falta = TestDb.Unique("R");
        // The bad line starts as a good one with a valid product, so only the blanked column can
        // cause the refusal.
        var mala = fila(falta, producto());
        // blanco is 1-based, so column 11 clears index 10.
        mala[blanco - 1] = null;
        // The return value is not checked here; the log and the line count decide the third check.
        importa(Post(falta + ".xls", hoja(new[] { mala })));
        // msg defaults to the success column, for layouts that write line reasons elsewhere.
        Assert.Equal(mensaje, Log(falta + ".xls", 2, msg ?? log));
        Assert.Equal(0, Lineas(db, falta));
    }

    /// <summary>The origin address (11) and the delivery address (13) are each sent in their own place.</summary>
    [Fact]
    public void Evroria_ImportsTwoLines_RefusesBlankContactoAndRepeatedFile()
    {
        // Evroria reads the contact from column 24; columns 11 and 13 hold the addresses checked
        // below.
        TresCasos("FH_EVRORIA", fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaEvroria("", Persona, fu, fu.Page, "FH_EVRORIA", 0, "", "127.0.0.1", ""),
            (referencia, producto) => Fila(36, 1, "PA1", 3, referencia, 6, "1", 10, "10", 11, "11", 12, "12", 13, "13", 24, "Juan",
                26, "20/12/2026", 27, "21/12/2026", 30, producto, 33, "5", 35, "L1"),
            50, "Se generaron las Salidas", 24, "Es necesario el contacto");
        // Takes the newest staging row in FH_EVRORIA and requires its origin and destination IDs
        // to be columns 11 and 13's values, 11 and 13, each in its own field.
        Assert.Equal(new object[] { "11", "13" }, TestDb.Query("FH_EVRORIA", "SELECT ID_EntidadNegocioDireccionOrigen, " +
            "ID_EntidadNegocioDireccionDestino FROM MELVIFEN_ImportacionSal ORDER BY ID_ImportacionSal DESC LIMIT 1").Rows[0].ItemArray);
    }

    /// <summary>
    /// Holster's notes are column 29 and its product column 30; columns 1 to 14 are shifted one to
    /// the right of the RALTEVIO positions.
    /// </summary>
    [Fact]
    public void Holster_ImportsTwoLines_RefusesBlankNotasAndRepeatedFile() =>
        TresCasos("FH_HOLSTER", fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaHolster("", Persona, fu, fu.Page, "FH_HOLSTER", 0, "", "127.0.0.1", ""),
            (referencia, producto) => Fila(39, 1, "PA1", 2, "PD1", 3, referencia, 5, "Anden 2", 7, "1", 8, "2", 9, "5", 11, "10", 12, "11",
                13, "12", 14, "13", 25, "Juan", 27, "20/12/2026", 28, "21/12/2026", 29, "Notas", 30, producto, 31, "L1", 33, "5"),
            50, "Se generaron las Salidas", 29, "Son necesarias las notas");

    /// <summary>Brivotix: the messages name the neighbouring column (the code's own slip, kept): column 8 gets «material».</summary>
    [Fact]
    public void Brivotix_ImportsTwoLines_RefusesBlankMaterialAndRepeatedFile() =>
        TresCasos("FH_BRIVOTIX", fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaBrivotix("", Persona, fu, fu.Page, "FH_BRIVOTIX", 0, "", "127.0.0.1", "20/12/2026"),
            (referencia, producto) => Fila(37, 1, "DN1", 2, referencia, 4, "PO1", 5, "SO1", 8, producto, 11, "3", 15, "C100", 17, "Cliente", 18, "Cliente 2",
                19, "Calle 1", 20, "Calle 3", 21, "Calle 3b", 22, "64000", 23, "Monterrey", 24, "NL", 37, "Juan"),
            17, "Se generaron las Salidas", 8, "Es necesario el material", dup: 41, msg: 30);

    /// <summary>Dalrotro (sp_MELVIFEN_ImportacionSal, any account database): A1 «Escaneo»; the shipment (1) makes the order.</summary>
    [Fact]
    public void Dalrotro_ImportsTwoLines_RefusesBlankBoxAndRepeatedFile() =>
        TresCasos(Db, fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenDeSalidaDalrotro("", Persona, fu, fu.Page, Db, 0, "1", "127.0.0.1"),
            (referencia, producto) => Fila(18, 1, referencia, 2, producto, 5, "BOX1", 13, "6", 14, "1", 15, "9.5", 16, "Cliente SA", 17, "Calle 1", 18, "Monterrey"),
            41, "Se Genero Entrada", 5, "Es necesario el No.Box", msg: 21, encabezado: Fila(18, 1, "Escaneo"));

    /// <summary>
    /// The line has no box (5) and no column 15, and the import must return false.
    /// </summary>
    [Fact]
    public void Dalrotro_RefusedFile_ReturnsFalse()
    {
        // A1 holds "Escaneo", the header the Dalrotro layout expects; the line follows at row 2.
        var fu = Post(TestDb.Unique("R") + ".xls", SheetFrom(1, Fila(18, 1, "Escaneo"),
            Fila(18, 1, "S1", 2, "EAN1", 13, "6", 14, "1", 16, "Cliente SA", 17, "Calle 1", 18, "Monterrey")));
        Assert.False(new clsMELVIFEN_Imp_OrdenSalida().OrdenDeSalidaDalrotro("", Persona, fu, fu.Page, Db, 0, "1", "127.0.0.1"));
    }

    /// <summary>
    /// HAGGAR standard follows the RALTEVIO positions for referencia, product, quantity and lot,
    /// and requires the contact in column 24.
    /// </summary>
    [Fact]
    public void HaggarStandar_ImportsTwoLines_RefusesBlankContactoAndRepeatedFile() =>
        TresCasos("FH_HAGGAR", fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenHAGGARstandar("", Persona, fu, fu.Page, "FH_HAGGAR", 0, "", "127.0.0.1", ""),
            (referencia, producto) => Fila(39, 1, "PA1", 3, referencia, 6, "1", 10, "10", 11, "11", 12, "12", 13, "13", 24, "Juan",
                26, "20/12/2026", 30, producto, 33, "5", 35, "L1"),
            50, "Se generaron las Salidas", 24, "Es necesario el contacto");

    /// <summary>A fixed-width line of <paramref name="largo"/> characters with each text at its 0-based offset.</summary>
    static string Linea(int largo, params object[] offsetTexto)
    {
        // Starts as largo spaces, so every field not written is blank.
        var l = new StringBuilder(new string(' ', largo));
        // Reads (offset, text) pairs; each text is written over the spaces from its 0-based
        // offset. For example, Linea(6, 1, "AB") gives " AB   ".
        for (int k = 0; k < offsetTexto.Length; k += 2)
        {
            string t = (string)offsetTexto[k + 1];
            // offset + text length must not pass largo, or the StringBuilder indexer throws.
            for (int c = 0; c < t.Length; c++) l[(int)offsetTexto[k] + c] = t[c];
        }
        return l.ToString();
    }

    /// <summary>
    /// Joins the lines with CRLF and ends the last one too; Encoding.ASCII writes any non-ASCII
    /// character as '?'.
    /// </summary>
    static byte[] Texto(params string[] lineas) => Encoding.ASCII.GetBytes(string.Join("\r\n", lineas) + "\r\n");

    /// <summary>
    /// Reads the whole text log at once; the tests check only whether a message appears in it.
    /// </summary>
    static string LogTexto(string fileName) => File.ReadAllText("c:\\tmp\\Log_" + fileName);

    /// <summary>The checks of a HAGGAR text file: two order lines stand in FH_HAGGARTXT, the same name is refused, and a
    /// file whose order number is blank is refused by the row procedure.</summary>
    static void TresCasosTexto(Func<AsyncFileUpload, bool> importa, Func<string, byte[]> archivo)
    {
        // All HAGGAR text layouts import into this database.
        const string Haggar = "FH_HAGGARTXT";
        // The order number is cut to the first seven characters of a fresh value; the file name
        // gets a value of its own.
        string orden = TestDb.Unique("").Substring(0, 7), nombre = TestDb.Unique("H") + ".txt";
        byte[] ok = archivo(orden);
        // The same callback builds the good file and, later, the one with a blank order, so only
        // the order field differs between them.
        Assert.True(importa(Post(nombre, ok)));
        Assert.Contains("Orden de salida generada exitosamenrte", LogTexto(nombre));
        // Two order lines under the order number used as referencia.
        Assert.Equal(2, Lineas(Haggar, orden));
        Assert.False(importa(Post(nombre, ok)));
        Assert.Contains("Anteriormente ya fue procesado este archivo", LogTexto(nombre));

        string sinOrden = TestDb.Unique("H") + ".txt";
        // The same layout with an empty order number; the import must return false.
        Assert.False(importa(Post(sinOrden, archivo(""))));
        // The row procedure's refusal is reported as an error while saving to the temporary table.
        Assert.Contains("Error 1, al guardar datos en tabla temporal", LogTexto(sinOrden));
        // No staging row is left for the refused file's name.
        Assert.Equal(0, TestDb.Query(Haggar, "SELECT 1 FROM MELVIFEN_ImportacionSal WHERE ImpSal_Archivo = @p0", sinOrden).Rows.Count);
    }

    /// <summary>Sears: HD order header, CM contact, DT detail, each DS line one order line (lot, quantity).</summary>
    [Fact]
    public void HaggarSears_ImportsTwoLines_RefusesBlankOrderAndRepeatedFile() =>
        TresCasosTexto(fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaHAGGARsears("", Persona, fu, fu.Page, "FH_HAGGARTXT", 0, "", "127.0.0.1", "1,1"),
            orden => Texto(
                Linea(60, 17, "SB"),
                Linea(154, 17, "HD", 19, orden, 47, "01", 52, "20261220", 60, "20261221", 78, "0001", 82, "10", 94, "12"),
                Linea(40, 17, "CM", 20, "Juan Perez"),
                Linea(160, 17, "DT", 25, "1", 37, "usuario", 67, "20261219", 78, "ORD-1", 93, "2", 106, "Pantalon", 131, "Azul", 151, "32"),
                Linea(49, 17, "DS", 19, "L1", 39, "5"),
                Linea(49, 17, "DS", 19, "L2", 39, "7,5")));

    /// <summary>Nordaza: HD order header, DT detail, and each store/quantity group of a DS line one order line. A refused
    /// line no longer closes the log and rolls back inside the loop (mended slip).</summary>
    [Fact]
    public void HaggarNordaza_ImportsTwoLines_RefusesBlankOrderAndRepeatedFile() =>
        TresCasosTexto(fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaHAGGARnordaza("", Persona, fu, fu.Page, "FH_HAGGARTXT", 0, "", "127.0.0.1", "1,1"),
            orden => Texto(
                Linea(157, 18, "HD", 20, orden, 85, "261220", 91, "20261221", 100, "REF", 118, "OC0001", 139, "DEST", 148, "GUIA1"),
                Linea(246, 18, "DT", 20, "CONS", 41, "10", 47, "CAJA1", 77, "MAT1", 107, "BULTO1", 131, "D3", 151, "PO1", 165, "D1", 226, "P1", 239, "LOTE1"),
                Linea(54, 18, "DS", 22, "TIENDA1", 29, "4", 38, "TIENDA2", 45, "6")));

    /// <summary>Cimaco: HD order header, CM comment, each DT line one order line.</summary>
    [Fact]
    public void HaggarCimaco_ImportsTwoLines_RefusesBlankOrderAndRepeatedFile() =>
        TresCasosTexto(fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaHAGGARcimaco("", Persona, fu, fu.Page, "FH_HAGGARTXT", 0, "", "127.0.0.1", "1,1"),
            orden => Texto(
                Linea(176, 0, "HD", 2, orden, 28, "RUTA01", 152, "20261220", 168, "20261221"),
                Linea(20, 0, "CM", 2, "Entregar en anden"),
                Linea(224, 0, "DT", 2, "CONS1", 18, "2026-12-19 10:00:00", 60, "CAMISA", 70, "7501234567890", 85, "Cimaco SA", 202, "3", 215, "PO1"),
                Linea(224, 0, "DT", 2, "CONS2", 18, "2026-12-19 10:00:00", 60, "PANTALON", 70, "7501234567891", 85, "Cimaco SA", 202, "2", 215, "PO1")));

    /// <summary>IXROVEL CLP (Wms.Classes, FH_IXROVEL through DataAccess): header row checked; each line staged, then the CLP
    /// generation; messages in column 17.</summary>
    [Fact]
    public void IxrovelClp_ImportsTwoLines_RefusesBlankItemAndRepeatedFile()
    {
        // IXROVEL products and orders live in FH_IXROVEL.
        const string Ixrovel = "FH_IXROVEL";
        // The 14 headers the importer checks in row 1, in order.
        var encabezado = new object[] { "Clp Nbr", "Bkg#", "SHIPPER", "Destination", "DC", "SHIP TO", "PO", "ITEM", "Line Item", "Cartons",
            "Pieces", "CBM", "KGS", "Cust Acct Cd" };
        // Column 1 is the CLP number that makes the order, and column 8 the item (product key).
        Func<string, string, object[]> fila = (clp, item) => new object[] { clp, "BK1", "Shipper", "MEX", "1", "Tienda", "PO1", item, "1", "2",
            "12", "0.5", "30", "C1" };
        Func<string, byte[], bool> importa = (name, content) =>
            new Wms.Classes.clsMELVIFEN_Imp_OrdenSalida { ID_PersonaUsuario = 1 }.OrdenSalida_FH_IXROVEL_CLP(Post(name, content));
        Func<string> producto = () =>
        {
            string clave = TestDb.Unique("P");
            TestDb.Query(Ixrovel, "INSERT INTO FHL_Producto (Prd_ClaveProducto) VALUES (@p0)", clave);
            return clave;
        };
        string clpNbr = TestDb.Unique("C"), archivo = clpNbr + ".xls";
        // Header at row 1, then two lines of one CLP at rows 2 and 3.
        byte[] ok = SheetFrom(1, encabezado, fila(clpNbr, producto()), fila(clpNbr, producto()));

        Assert.True(importa(archivo, ok));
        // This importer writes "salidas" in lower case, unlike the other layouts' "Salidas".
        Assert.Equal("Se generaron las salidas", Log(archivo, 1, 17));
        Assert.Equal(2, Lineas(Ixrovel, clpNbr));
        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Log(archivo, 1, 17));

        string falta = TestDb.Unique("C");
        // A null item in column 8; the import returns false and writes the reason at row 2.
        Assert.False(importa(falta + ".xls", SheetFrom(1, encabezado, fila(falta, null))));
        Assert.Equal("Es necesario el ITEM", Log(falta + ".xls", 2, 17));
        Assert.Equal(0, Lineas(Ixrovel, falta));
    }

    /// <summary>PRIRORIX (Wms.Classes, FH_PRIRORIX through DataAccess): 40 checked headers, typed columns (dates as Excel
    /// serial numbers); the log goes to c:\tmp\FH_PRIRORIX\OrdenSalidaImportacion\, messages in column 41.</summary>
    [Fact]
    public void Prirorix_ImportsTwoLines_RefusesBlankProductAndRepeatedFile()
    {
        // The log folder in the platform's separator form, so Log opens it on Windows and
        // elsewhere.
        const string Prirorix = "FH_PRIRORIX";
        string carpeta = "c:/tmp/FH_PRIRORIX/OrdenSalidaImportacion/".Replace('/', Path.DirectorySeparatorChar);
        // The 40 headers the importer checks in row 1.
        var encabezado = new object[] { "Clave de Servicio Almacen", "Clave de Servicio Distribucion", "Referencia", "Factura", "Delivery",
            "Clave Prioridad", "Clave Almacen Origen", "Clave Almacen Destino", "Clave de Transportista", "Numero de Guia Transportista",
            "Entidad Origen", "Entidad Origen Clave Direccion", "Entidad Destino", "Entidad Destino Clave Direccion", "Cliente Final", "Pais",
            "Ciudad", "Delegacion/Municipio", "Colonia", "Codigo Postal", "Calle", "Numero", "Telefono", "Correo", "Contacto",
            "Fecha Compromiso de Embarque", "Fecha Compromiso de Entrega Inicio", "Fecha Compromiso de Entrega Termino", "Notas",
            "Clave Producto", "PO Cliente (Contrato)", "Sales Order", "Cantidad solicitada", "Pallet", "Lote", "Serie", "Serie Fabrica",
            "SerieKit", "Entidad Negocio Relacionada", "Localidad" };
        // The Excel serial number of a date is its day count from 1899-12-30; 2026-12-20 gives
        // 46376.
        double fecha = (new DateTime(2026, 12, 20) - new DateTime(1899, 12, 30)).TotalDays;
        // Columns 26 and 27 take that serial, column 28 the next day (46377), column 30 the
        // product, 33 the quantity and 35 the lot; the serials are doubles, not text.
        Func<string, string, object[]> fila = (referencia, producto) => Fila(40, 1, "PA1", 2, "PD1", 3, referencia, 6, "1", 7, "1", 11, "10",
            12, "11", 13, "12", 14, "13", 25, "Juan", 26, fecha, 27, fecha, 28, fecha + 1, 30, producto, 33, "4", 35, "L1");
        Func<string, byte[], bool> importa = (name, content) =>
        {
            // The date columns are read as Excel serials from DateTime.Parse("30/12/1899"): the culture of the
            // server the code was written for (es-MX); under the invariant culture every date is refused.
            var cultura = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Set for the import only; the finally block restores the thread's culture even when
            // the import throws.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-MX");
            try { return new Wms.Classes.clsMELVIFEN_Imp_OrdenSalida { ID_PersonaUsuario = 1 }.OrdenSalida_FH_PRIRORIX(Post(name, content)); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = cultura; }
        };
        Func<string> producto = () =>
        {
            string clave = TestDb.Unique("P");
            TestDb.Query(Prirorix, "INSERT INTO FHL_Producto (Prd_ClaveProducto) VALUES (@p0)", clave);
            return clave;
        };
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        byte[] ok = SheetFrom(1, encabezado, fila(referencia, producto()), fila(referencia, producto()));

        Assert.True(importa(archivo, ok));
        // The log sits in carpeta, with messages in column 41.
        Assert.Equal("Se generaron las salidas", Log(archivo, 1, 41, carpeta));
        // Row 2, the first line, receives a result beginning "Salida 0-".
        Assert.StartsWith("Salida 0-", Log(archivo, 2, 41, carpeta));
        Assert.Equal(2, Lineas(Prirorix, referencia));
        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Log(archivo, 1, 41, carpeta));

        string falta = TestDb.Unique("R");
        // Header present, product cell null; the import returns false.
        Assert.False(importa(falta + ".xls", SheetFrom(1, encabezado, fila(falta, null))));
        Assert.Equal("Es necesaria la Clave de Producto", Log(falta + ".xls", 2, 41, carpeta));
        Assert.Equal(0, Lineas(Prirorix, falta));
    }

    /// <summary>SYNONIX (Wms.Classes): fixed-width kit lines, one component a line; the kit makes the order, each line takes its
    /// component's units. The log is the text file C:\tmp\log_&lt;file&gt; (the file's lines, then comments).</summary>
    [Fact]
    public void Synonix_ImportsTwoLines_RefusesBlankKitAndRepeatedFile()
    {
        // SYNONIX products and orders live in FH_SYNONIX.
        const string Synonix = "FH_SYNONIX";
        Func<string> producto = () =>
        {
            string clave = TestDb.Unique("P");
            TestDb.Query(Synonix, "INSERT INTO FHL_Producto (Prd_ClaveProducto) VALUES (@p0)", clave);
            return clave;
        };
        // A 160-character line: the date at offset 0, the kit at offset 10, the component product
        // at 90 and its units in the three characters from 151. Each call seeds a new product, so
        // the two lines have different components.
        Func<string, string, string> linea = (kit, unidades) => Linea(160, 0, "20/12/2026", 10, kit, 19, "Kit escolar", 69, "REFKIT", 78, "     2", 84, "     1",
            90, producto(), 99, "Cuaderno", 149, "01", 151, unidades, 154, "     1");
        Func<string, byte[], bool> importa = (name, content) =>
        {
            var fu = Post(name, content);
            return new Wms.Classes.clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaSYNONIX("", Persona, fu, fu.Page, Synonix, 0, "", "127.0.0.1", "");
        };
        // The text log, named "log_" plus the file name.
        Func<string, string> log = name => File.ReadAllText("C:\\tmp\\log_" + name);
        string kit = TestDb.Unique("K"), archivo = kit + ".txt";
        // Two lines of one kit, with units 3 and 5.
        byte[] ok = Texto(linea(kit, "  3"), linea(kit, "  5"));

        Assert.True(importa(archivo, ok));
        Assert.Contains("Se generaron las Salidas", log(archivo));
        // The order's detail quantities in insertion order must be 3 and 5, each line taking its
        // own component's units.
        Assert.Equal(new[] { 3m, 5m }, TestDb.Query(Synonix, "SELECT d.Osd_Cantidad FROM FHL_OrdenSalidaDetalle d JOIN FHL_OrdenSalida o " +
            "ON o.ID_OrdenSalida = d.ID_OrdenSalida WHERE o.Osa_Referencia = @p0 ORDER BY d.ID_OrdenSalidaDetalle", kit).Rows.Cast<System.Data.DataRow>().Select(r => (decimal)r[0]));
        Assert.False(importa(archivo, ok));
        Assert.Contains("Anteriormente ya fue procesado este archivo", log(archivo));

        string sinKit = TestDb.Unique("K") + ".txt";
        // An empty kit leaves offset 10 blank.
        importa(sinKit, Texto(linea("", "  3")));
        Assert.Contains("No se Procesaron los Datos", log(sinKit));
        Assert.Contains("No se Realizaron la salidas", log(sinKit));
        // Nothing is staged for the refused file.
        Assert.Equal(0, TestDb.Query(Synonix, "SELECT 1 FROM MELVIFEN_ImportacionSal WHERE ImpSal_Archivo = @p0", sinKit).Rows.Count);
    }

    /// <summary>Generation refuses a line whose product key is unknown: the line gets the reason, nothing is generated and the
    /// staged lines are rolled back with it.</summary>
    [Fact]
    public void Raltevio_UnknownProduct_NotGeneratedAndRolledBack()
    {
        // desconocido is never seeded, so no product has that key.
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls", desconocido = TestDb.Unique("X");
        // The first line is valid and the second names the unknown key.
        var fu = Post(archivo, Sheet(Raltevio(referencia, Producto(), "5", "L1"), Raltevio(referencia, desconocido, "7", "L2")));

        Assert.False(new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaRALTEVIO_PIP("", Persona, fu, fu.Page, Db, "127.0.0.1"));
        Assert.Equal("No se Genero las Salidas", Log(archivo, 1, 50));
        // The reason lands at row 3, the second line's sheet row, and names the key.
        Assert.Equal("No existe la clave de producto " + desconocido, Log(archivo, 3, 50));
        Assert.Equal(0, Lineas(Db, referencia));
        // The staged rows are rolled back together with the refusal, so nothing is left for this
        // file name.
        Assert.Equal(0, TestDb.Query(Db, "SELECT 1 FROM MELVIFEN_ImportacionSal WHERE ImpSal_Archivo = @p0", archivo).Rows.Count);
    }

    /// <summary>DPP: a line that leaves phone and notes blank stores them blank, not the line before's; a refused file
    /// returns false.</summary>
    [Fact]
    public void RaltevioDpp_BlankOptionalColumnsStayBlank_RefusedFileReturnsFalse()
    {
        // DPP is checked for phone (column 22) and observations (column 28).
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        var llena = Raltevio(referencia, Producto(), "5", "L1");
        // Index 21 is column 22 (phone) and index 27 column 28 (notes); only the first line fills
        // them.
        llena[21] = "5551234"; llena[27] = "Nota";
        var fu = Post(archivo, Sheet(llena, Raltevio(referencia, Producto(), "7", "L2")));
        Assert.True(new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaRALTEVIO_DPP("", Persona, fu, fu.Page, Db, "127.0.0.1"));
        // ImpSal_LineaExcel is compared as the text '3', the second line's sheet row.
        var linea3 = TestDb.Query(Db, "SELECT ImpSal_Telefono, ImpSal_Observaciones FROM MELVIFEN_ImportacionSal WHERE ImpSal_Archivo = @p0 AND ImpSal_LineaExcel = '3'", archivo).Rows[0];
        Assert.Equal(DBNull.Value, linea3["ImpSal_Telefono"]);
        Assert.Equal(DBNull.Value, linea3["ImpSal_Observaciones"]);

        string sinLote = TestDb.Unique("R");
        fu = Post(sinLote + ".xls", Sheet(Raltevio(sinLote, Producto(), "5", null)));
        // The file's only line has no lot, so the method must return false.
        Assert.False(new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaRALTEVIO_DPP("", Persona, fu, fu.Page, Db, "127.0.0.1"));
    }

    /// <summary>OrdenSalida: a blank price is no error; an unknown product generates nothing and commits nothing.</summary>
    [Fact]
    public void OrdenSalida_BlankPriceImports_UnknownProductRolledBack()
    {
        // Products and orders live in FH_ORDENSALIDA.
        const string Cliente = "FH_ORDENSALIDA";
        Func<string, string, bool> importa = (orden, producto) =>
        {
            // Each file has a single line whose price column 23 is empty; columns 3, 4 and 17 are
            // left empty too.
            var fu = Post(orden + ".xls", Sheet(Fila(27, 1, "CS1", 5, "C100", 18, "STD", 19, orden, 20, producto, 22, "2", 27, "PED1")));
            return new clsMELVIFEN_Imp_OrdenSalida().OrdenSalida("", Persona, fu, fu.Page, Cliente, 0, "", "127.0.0.1");
        };
        string orden = TestDb.Unique("O"), clave = TestDb.Unique("P");
        TestDb.Query(Cliente, "INSERT INTO FHL_Producto (Prd_ClaveProducto) VALUES (@p0)", clave);
        importa(orden, clave);
        // A seeded product with no price still imports, giving one line.
        Assert.Equal("Se generaron las Salidas", Log(orden + ".xls", 1, 17));
        Assert.Equal(1, Lineas(Cliente, orden));

        string desconocido = TestDb.Unique("O");
        // The product key is never seeded.
        importa(desconocido, TestDb.Unique("X"));
        // The failure message is in lower case here, unlike the other layouts' wording.
        Assert.Equal("No se generaron las salidas", Log(desconocido + ".xls", 1, 17));
        // Nothing is staged for the file.
        Assert.Equal(0, TestDb.Query(Cliente, "SELECT 1 FROM MELVIFEN_ImportacionSal WHERE ImpSal_Archivo = @p0", desconocido + ".xls").Rows.Count);
    }

    /// <summary>LorsaVo: only eleven blank rows in a row end the sheet, not eleven scattered ones.</summary>
    [Fact]
    public void LorsaVo_ScatteredBlankRows_AllLinesImported()
    {
        string factura = TestDb.Unique("F"), archivo = factura + ".xls";
        // After the header come 12 line rows, each followed by an empty 19-column row. Lines sit
        // at rows 2, 4, … 24 and blanks at 3, 5, … 25, so no two blanks are adjacent.
        var filas = new[] { Fila(19, 1, "Tipo Servicio Distribución") }.Concat(Enumerable.Range(0, 12).SelectMany(k => new[] {
            Fila(19, 1, "TSD", 3, factura, 4, "ORD1", 5, "C100", 6, "Cliente SA", 7, "Monterrey", 8, "Calle 1", 10, "Centro", 11, "64000", 15, "1"),
            new object[19] })).ToArray();
        // Starts at row 1, so the header is at A1 as LorsaVo expects.
        var fu = Post(archivo, SheetFrom(1, filas));
        new clsMELVIFEN_Imp_OrdenSalida().OrdenDeSalidaLorsaVo("", Persona, fu, fu.Page, "FH_LORSAVO", 0, "", "127.0.0.1");
        Assert.Equal("Se Genero Orden", Log(archivo, 1, 24));
        // All 12 lines share one invoice, so they form one order with 12 lines.
        Assert.Equal(12, Lineas("FH_LORSAVO", factura));
    }

    /// <summary>ADUANA/AEPTO: a file whose generation is refused (unknown product) is rolled back and returns false.</summary>
    [Fact]
    public void AduanaAepto_UnknownProduct_ReturnsFalse()
    {
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        // A single line whose product in column 31 is never seeded.
        var fu = Post(archivo, Sheet(Fila(40, 1, "PA1", 3, referencia, 6, "1", 10, "10", 11, "11", 12, "12", 13, "13",
            26, "20/12/2026", 27, "21/12/2026", 31, TestDb.Unique("X"), 34, "6", 36, "L1")));
        Assert.False(new clsMELVIFEN_Imp_OrdenSalida().OrdenADUANA_AEPTOstandar("", Persona, fu, fu.Page, Db, 0, "127.0.0.1"));
        // The result wording for a refused generation is "No se Genero las Salidas".
        Assert.Equal("No se Genero las Salidas", Log(archivo, 1, 50));
    }

    /// <summary>Every outbound-order import called without a file reports that nothing was imported.</summary>
    [Fact]
    public void Imports_called_without_a_file_return_false()
    {
        // Five methods share the six-argument RALTEVIO form and are called by reflection; the rest
        // are called directly with their own arguments.
        var imports = new[] { "OrdenSalidaRALTEVIO_DPT", "OrdenSalidaRALTEVIO_DTT", "OrdenSalidaRALTEVIO_BL", "OrdenSalidaRALTEVIO_PIP", "OrdenSalidaELVERIX" }
            .Select(m => (Func<AsyncFileUpload, bool>)(fu => (bool)typeof(clsMELVIFEN_Imp_OrdenSalida).GetMethod(m).Invoke(new clsMELVIFEN_Imp_OrdenSalida(), Args(fu, Db))))
            .Concat(new Func<AsyncFileUpload, bool>[] {
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSKYstandar("", Persona, fu, fu.Page, Db, 0, "127.0.0.1"),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaBrivotix("", Persona, fu, fu.Page, Db, 0, "", "127.0.0.1", "20/12/2026"),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenDeSalidaLorsaVo("", Persona, fu, fu.Page, Db, 0, "", "127.0.0.1"),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalida("", Persona, fu, fu.Page, Db, 0, "", "127.0.0.1"),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaEvroria("", Persona, fu, fu.Page, Db, 0, "", "127.0.0.1", ""),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaHAGGARsears("", Persona, fu, fu.Page, Db, 0, "", "127.0.0.1", "1,1"),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenHAGGARstandar("", Persona, fu, fu.Page, Db, 0, "", "127.0.0.1", ""),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaHAGGARnordaza("", Persona, fu, fu.Page, Db, 0, "", "127.0.0.1", "1,1"),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenSalidaHAGGARcimaco("", Persona, fu, fu.Page, Db, 0, "", "127.0.0.1", "1,1"),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenADUANA_AEPTOstandar("", Persona, fu, fu.Page, Db, 0, "127.0.0.1"),
                fu => new clsMELVIFEN_Imp_OrdenSalida().OrdenUNIKentregas("", Persona, fu, fu.Page, Db, 0, "127.0.0.1", "1", "") });
        // Each import gets a new name and an empty file, and every one must return false.
        Assert.All(imports, importa => Assert.False(importa(Post(TestDb.Unique("V") + ".xls", new byte[0]))));
    }
}
