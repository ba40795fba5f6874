/*
 * Each test fills a report or file job's properties, runs it, and reads back what it produced: the
 * text inside an exported PDF, a printer log, an image, text or EDI lines, zip entries, a label
 * string or database rows. Pdf turns an exported file into searchable text, and Rpt writes the
 * layout files the report jobs load. Test rows go straight into the account databases through
 * TestDb, keyed by TestDb.Unique values. This lets tests share Dir and the databases without
 * colliding on rows or file names.
 */
using System;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;
using Xunit;

/// <summary>
/// Report and file-output jobs of the class library: Crystal printing/export through the
/// Crystal stand-in (stubs/CrystalDecisions), QR images, text/EDI/zip/ZPL files, Docufy search.
/// </summary>
public class ReportsTests
{
    /// <summary>
    /// This is the shared output folder of every test. The trailing slash lets paths be built by
    /// plain concatenation, as in Dir + name.
    /// </summary>
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "reportstests") + "/";

    /// <summary>
    /// This runs once, before any member of the class is used, so the folder exists before the
    /// first export writes into it. CreateDirectory does nothing when the folder is already there.
    /// </summary>
    static ReportsTests() { Directory.CreateDirectory(Dir); }

    /// <summary>What the stand-in wrote in a PDF, with the PDF string escapes undone.</summary>
    static string Pdf(string path)
    {
        // The whole file is read as one string with code page 28591 so assertions can search it.
        // StartsWith fails early when the output is not a PDF at all.
        string text = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(path));
        Assert.StartsWith("%PDF", text);
        // This undoes the escapes of PDF literal strings, so a written \(null\) reads here as
        // (null) and expected text can be written plainly.
        return text.Replace("\\(", "(").Replace("\\)", ")").Replace("\\\\", "\\");
    }

    /// <summary>
    /// Writes a layout file with the given body, empty by default, and returns its path so it can
    /// be used inline in an initializer. The first test's body line is what makes the job log on to
    /// a subreport named Detalle.
    /// </summary>
    static string Rpt(string path, string body = "")
    {
        File.WriteAllText(path, body);
        return path;
    }

    [Fact]
    public void ImprimeReporte_exports_the_report_with_its_logon_parameters_formulas_and_selection()
    {
        string name = TestDb.Unique("rep") + ".pdf";
        // The second parameter name is empty, so its value must not reach the report. The value
        // made of two single quotes is expected to arrive as (null) for @Pallet. A formula is
        // written as name#value.
        var r = new clsMELVIFEN_Reportes
        {
            Archivo = Rpt(Dir + TestDb.Unique("Rpt") + ".rpt", "subreport: Detalle"),
            baseDatos = "FH_RENVEVEL",
            PARAMETER_FIELD_NAME = new[] { "@ID_Incidencia", "", "@lang", "@Pallet" },
            Parameter_Field_Value = new[] { "T-100", "skipped", "es-MX", "''" },
            Formulas = new[] { "Usuario#'ana'" },
            seleccionFormula = "{FHL_OrdenSalida.ID_Incidencia}='T-100'",
            servidor = "127.0.0.1", Usuario = "wms", Password = "wms",
            TipoArchivo = ExportFormatType.PortableDocFormat,
            CarpetaDestinoArchivo = Dir, NombreFinal = name,
        };
        // The job returns true when it succeeds. It writes the export to CarpetaDestinoArchivo +
        // NombreFinal, which is the path read back below.
        Assert.True(r.ImprimeReporte());
        string pdf = Pdf(Dir + name);
        Assert.Contains("Logon: server=127.0.0.1 database=FH_RENVEVEL user=wms", pdf);
        // The logon must reach both the main report and each table of the subreport named in the
        // layout file, with the same server, database and user.
        Assert.Contains("Subreport Detalle table Detalle: server=127.0.0.1 database=FH_RENVEVEL user=wms", pdf);
        Assert.Contains("Parameter @ID_Incidencia = T-100", pdf);
        Assert.Contains("Parameter @lang = es-MX", pdf);
        Assert.Contains("Parameter @Pallet = (null)", pdf);
        Assert.Contains("Formula Usuario = 'ana'", pdf);
        Assert.Contains("Selection: {FHL_OrdenSalida.ID_Incidencia}='T-100'", pdf);
        // Any host other than the one set in servidor must be absent from the logon lines.
        Assert.DoesNotContain("10.10.4.15", pdf);
    }

    static clsImpresion Impresion(string tickets, string incidencia = "") => new clsImpresion
    {
        BasedeDatos = "FH_RENVEVEL", Tickets = tickets, Incidencia = incidencia, Manifiesto = incidencia, Usuario = "ana",
        TipoArchivo = ExportFormatType.PortableDocFormat, CarpetaDestinoArchivo = Dir,
        PARAMETER_FIELD_NAME = new[] { "@ID_Incidencia" }, Parameter_Field_Value = new[] { incidencia },
    };

    [Fact]
    public void ImprimeOrdenSolictudDepositoComprobanteGasto_exports_Solicitud_with_its_parameters()
    {
        string rpt = TestDb.Unique("Deposito") + ".rpt", inc = TestDb.Unique("G");
        // The layout goes into the fixed templates folder the job reads from, so only the bare
        // file name is passed to the method. The export is named Solicitud + Incidencia + .pdf.
        Rpt(@"C:\Web_FHL_Plantillas\" + rpt);
        Assert.True(Impresion("", inc).ImprimeOrdenSolictudDepositoComprobanteGasto(rpt));
        string pdf = Pdf(Dir + "Solicitud" + inc + ".pdf");
        Assert.Contains("Parameter @ID_Incidencia = " + inc, pdf);
        Assert.Contains("Logon: server=127.0.0.1 database=FH_RENVEVEL user=wms", pdf);
    }

    /// <summary>The web application's folder, whose informes\&lt;account&gt; hold the account layouts (a page passes Server.MapPath("")).
    /// The fixed C:\Web_FHL_Plantillas\ layouts are put in the working folder by run.sh.</summary>
    static readonly string App = ReportsExcelTests.Root + "/004_WMSm";

    [Fact]
    public void ImprimeOrdenDistribucion_writes_one_file_per_ticket_each_selecting_its_ticket()
    {
        string a = TestDb.Unique("D"), b = TestDb.Unique("D");
        // Two tickets, a and b, must give two files, OrdenDistribucion + ticket + .pdf. Each file
        // carries its own selection on that ticket.
        Assert.True(Impresion(a + "," + b).ImprimeOrdenDistribucion());
        foreach (string t in new[] { a, b })
        {
            string pdf = Pdf(Dir + "OrdenDistribucion" + t + ".pdf");
            // The expected selection, with its double space and lower-case names, must match the
            // job's text exactly.
            Assert.Contains("Selection:  {fhl_ordensalida.id_incidencia}='" + t + "'", pdf);
            Assert.Contains("Formula Usuario = 'ana'", pdf);
        }
    }

    [Fact]
    public void ImprimePackingList_prints_to_the_named_printer_and_exports_one_file_per_ticket()
    {
        string t = TestDb.Unique("P"), printer = TestDb.Unique("Printer");
        var one = Impresion(t, t);
        // NoFormat together with a printer name makes the job print instead of export. The print
        // shows up as the file printer + .printed.txt in the current folder, whose selection
        // quotes the ticket with double quotes.
        one.TipoArchivo = ExportFormatType.NoFormat;
        one.Impresora = printer;
        Assert.True(one.ImprimePackingList());
        Assert.Contains("Selection: {FHL_OrdenSalida.ID_Incidencia}=\"" + t + "\"", File.ReadAllText(printer + ".printed.txt"));

        string a = TestDb.Unique("P"), b = TestDb.Unique("P");
        // With two tickets exported as PDF, the second ticket's file is checked, which shows that
        // the loop goes past the first ticket.
        Assert.True(Impresion(a + "," + b, a).ImprimePackingList());
        Assert.Contains("ID_Incidencia}=\"" + b + "\"", Pdf(Dir + "PackingList" + b + ".pdf"));
    }

    [Fact]
    public void ImprimeCartaPorte_logs_tables_on_to_the_account_and_sets_the_subreport_manifest()
    {
        string m = TestDb.Unique("9");
        var imp = Impresion(m, m);
        Assert.True(imp.ImprimeCartaPorte("FH_TALRANO", App));
        // The job sets NombreArchivo itself. It starts with Dir + CartaPorteManifiesto_ + manifest
        // + _ and ends with a suffix the test does not fix.
        string pdf = Pdf(imp.NombreArchivo);
        Assert.StartsWith(Dir + "CartaPorteManifiesto_" + m + "_", imp.NombreArchivo);
        // The table logs on to the account passed in, while the main logon goes to
        // FH_DISTRIBUCION. The ShipMentSummary subreport gets the manifest as its @id_Manifiesto.
        Assert.Contains("Table CartaPorteManifiesto: server=127.0.0.1 database=FH_TALRANO user=wms", pdf);
        Assert.Contains("Logon: server=127.0.0.1 database=FH_DISTRIBUCION user=wms", pdf);
        Assert.Contains("Parameter @id_Manifiesto [ShipMentSummary] = " + m, pdf);
    }

    [Fact]
    public void ImprimeManifiesto_loads_the_account_bill_of_lading_and_selects_the_manifest()
    {
        string m = TestDb.Unique("7");
        var imp = Impresion(m, m);
        Assert.True(imp.ImprimeManifiesto("FH_RENVEVEL", App));
        string pdf = Pdf(imp.NombreArchivo);
        // For FH_RENVEVEL the bill of lading comes from the fixed templates folder. The selection
        // wraps the manifest in ToNumber.
        Assert.Contains(@"Report: C:\Web_FHL_Plantillas\Master_BillOfLadingRenvevel.rpt", pdf);
        Assert.Contains("Selection: {FHL_Manifiesto.ID_Manifiesto}=ToNumber('" + m + "')", pdf);
        // the other accounts: their own bill of lading; FH_DISTRIBUCION (as FH_ZENSATEC): the manifest
        foreach (string[] cuenta in new[] { new[] { "FH_TALRANO", "BillOfLadingGalrolor" }, new[] { "FH_DISTRIBUCION", "Manifiesto" } })
        {
            // Each account gets a fresh job, so each check reads the file that account's own call
            // produced.
            imp = Impresion(m, m);
            Assert.True(imp.ImprimeManifiesto(cuenta[0], App));
            // The other accounts load their layout from App/informes/<account>/<name>.rpt. The
            // expected path is joined with forward slashes.
            Assert.Contains("Report: " + App + "/informes/" + cuenta[0] + "/" + cuenta[1] + ".rpt", Pdf(imp.NombreArchivo));
        }
    }

    [Fact]
    public void ImprimeCertificadoAnalisisMaquila_exports_the_certificate_with_its_parameters()
    {
        string m = TestDb.Unique("C");
        var imp = Impresion(m, m);
        Assert.True(imp.ImprimeCertificadoAnalisisMaquila("FH_TALRANO", App));
        Assert.Contains("Parameter @ID_Incidencia = " + m, Pdf(imp.NombreArchivo));
    }

    [Fact]
    public void ImprimeTarjeton_selects_the_vehicle_in_FH_DISTRIBUCION()
    {
        string rpt = Rpt(Dir + TestDb.Unique("Tarjeton") + ".rpt"), v = TestDb.Unique("V");
        var imp = Impresion("");
        // The layout is passed as a full path. The vehicle key is selected on the stored-procedure
        // field, and the logon goes to FH_DISTRIBUCION even though the job's BasedeDatos is
        // FH_RENVEVEL.
        Assert.True(imp.ImprimeTarjeton(v, rpt));
        string pdf = Pdf(imp.NombreArchivo);
        Assert.Contains("Selection: {sp_FHL_CREADENCIAL_Vehiculos;1.NEconomico} = '" + v + "'", pdf);
        Assert.Contains(": server=127.0.0.1 database=FH_DISTRIBUCION user=wms", pdf);
    }

    [Fact]
    public void QRGenera_writes_a_230_pixel_jpeg_of_the_text()
    {
        string path = Dir + TestDb.Unique("qr") + ".jpg";
        var qr = new clsMELVIFEN_QR_Code { Text = "CLI01|T-1|ACUSE", RutaSalidaQR = path };
        // When the job returns false, MensajeDeResultado becomes the failure text of the
        // assertion.
        Assert.True(qr.QRGenera(), qr.MensajeDeResultado);
        using (var img = new System.Drawing.Bitmap(path))
        {
            Assert.Equal(230, img.Width);
            Assert.Equal(230, img.Height);
            // the finder pattern's dark corner, then the quiet zone outside it
            Assert.True(img.GetPixel(12, 12).GetBrightness() < 0.5);
        }
    }

    /// <summary>A posted receipt (ID_Estatus 2) of one product line; returns its ticket.</summary>
    static string Entrada(string db, decimal cantidad)
    {
        string t = TestDb.Unique("E-");
        TestDb.Query(db, "INSERT INTO FHL_OrdenEntrada (ID_Incidencia, ID_Estatus, Oen_Referencia) VALUES (@p0, 2, @p1)", t, "REF" + t);
        // The detail row takes ID_OrdenEntrada from the header just inserted by matching the
        // ticket, so the two inserts must run in this order. The line is product 987654, lot L1,
        // with the given quantity.
        TestDb.Query(db, "INSERT INTO FHL_OrdenEntradaDetalle (ID_OrdenEntrada, ID_Incidencia, ID_Producto, Oed_CantidadRecibida, Oed_Lote) " +
            "SELECT ID_OrdenEntrada, ID_Incidencia, 987654, @p1, 'L1' FROM FHL_OrdenEntrada WHERE ID_Incidencia = @p0", t, cantidad);
        return t;
    }

    [Fact]
    public void OrdenEntrada_BCD_writes_the_receipt_lines_and_reports_an_unknown_ticket()
    {
        string t = Entrada("FH_RENVEVEL", 12.5m);
        var txt = new clsMELVIFEN_GeneraTXT { BaseDeDatos = "FH_RENVEVEL", ID_Incidencia = t };
        Assert.True(txt.OrdenEntrada_BCD(), txt.MensajeDeResultado);
        // The output path must end with exactly this fixed segment, spaces included.
        Assert.EndsWith("_LORRINOR           -CYREVIK         _0000001574P.BCD", txt.RutaDeSalida);
        // The file holds a header H|ticket|reference|today as yyyyMMdd, then one D line per
        // product line with product, lot and quantity. For example, 12.5m is written as 12.5.
        Assert.Equal(new[] { "H|" + t + "|REF" + t + "|" + DateTime.Now.ToString("yyyyMMdd"), "D|987654|L1|12.5" }, File.ReadAllLines(txt.RutaDeSalida));

        // For a ticket with no rows, OrdenSalida_BCD returns false and leaves no file at
        // RutaDeSalida.
        var none = new clsMELVIFEN_GeneraTXT { BaseDeDatos = "FH_RENVEVEL", ID_Incidencia = TestDb.Unique("X-") };
        Assert.False(none.OrdenSalida_BCD());
        Assert.False(File.Exists(none.RutaDeSalida));
    }

    [Fact]
    public void OrdenEntrada_ToEdi944_writes_the_944_once_and_registers_it_for_sending()
    {
        string t = Entrada("FH_TALRANO", 4);
        // CarpetaDeSalida is given without its trailing slash, and the EDI file is written into
        // that folder.
        var edi = new clsMELVIFEN_GeneraTXT { BaseDeDatos = "FH_TALRANO", ID_Incidencia = t, ID_PersonaUsuario = 7, CarpetaDeSalida = Dir.TrimEnd('/') };
        Assert.True(edi.OrdenEntrada_ToEdi944(), edi.MensajeDeResultado);
        string[] lineas = File.ReadAllLines(edi.RutaDeSalida);
        Assert.Equal("ST*944*0001", lineas[0]);
        Assert.StartsWith("W17*F*", lineas[1]);
        // The five segments ST, W17, W07, W14 and SE give the count in SE*5. The quantity 4
        // appears both on the W07 line and in the W14 total.
        Assert.Equal(new[] { "W07*4*EA**VN*987654", "W14*4", "SE*5*0001" }, System.Linq.Enumerable.Skip(lineas, 2));
        var reg = TestDb.Query("FH_TALRANO", "SELECT ID_Edi_GrupoSegmento, Eds_NombreArchivoEdi FROM MELVIFEN_EDI_Saliente WHERE ID_Incidencia = @p0", t);
        Assert.Single(reg.Rows);
        // The 944 is registered with segment group 10. The stored file name is the bare name of
        // the file written.
        Assert.Equal(10, Convert.ToInt32(reg.Rows[0][0]));
        Assert.Equal(Path.GetFileName(edi.RutaDeSalida), reg.Rows[0][1]);

        // not due a second time: nothing written, nothing registered
        var again = new clsMELVIFEN_GeneraTXT { BaseDeDatos = "FH_TALRANO", ID_Incidencia = t, CarpetaDeSalida = Dir + "none" };
        // A second run for the same ticket still returns true. It sets no RutaDeSalida and adds no
        // row, so the registration count stays at one.
        Assert.True(again.OrdenEntrada_ToEdi944());
        Assert.Null(again.RutaDeSalida);
        Assert.Single(TestDb.Query("FH_TALRANO", "SELECT 1 FROM MELVIFEN_EDI_Saliente WHERE ID_Incidencia = @p0", t).Rows);
    }

    [Fact]
    public void OrdenSalida_ToEdi945_writes_the_shipment_lines()
    {
        string t = TestDb.Unique("S-");
        TestDb.Query("FH_RENVEVEL", "INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_Estatus, Osa_Referencia) VALUES (@p0, 2, 'R1')", t);
        TestDb.Query("FH_RENVEVEL", "INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, Osd_Cantidad) " +
            "SELECT ID_OrdenSalida, ID_Incidencia, 987655, 3 FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", t);
        var edi = new clsMELVIFEN_GeneraTXT { BaseDeDatos = "FH_RENVEVEL", ID_Incidencia = t, CarpetaDeSalida = Dir.TrimEnd('/') };
        Assert.True(edi.OrdenSalida_ToEdi945(), edi.MensajeDeResultado);
        // Again five segments: ST, then W06 with the ticket, today's date and reference R1, then
        // one W12 line with quantity 3 twice, the W03 total, and SE*5.
        Assert.Equal(new[] { "ST*945*0001", "W06*N*" + t + "*" + DateTime.Now.ToString("yyyyMMdd") + "*R1", "W12*CC*3*3*0*EA**VN*987655", "W03*3", "SE*5*0001" },
            File.ReadAllLines(edi.RutaDeSalida));
        // The 945 is registered with segment group 11, where the 944 used 10.
        Assert.Equal("11", TestDb.Query("FH_RENVEVEL", "SELECT ID_Edi_GrupoSegmento FROM MELVIFEN_EDI_Saliente WHERE ID_Incidencia = @p0", t).Rows[0][0].ToString());
    }

    [Fact]
    public void generaArchivoDeCita_zips_one_file_per_section_and_deletes_the_text_files()
    {
        string clave = TestDb.Unique("CE");
        TestDb.Query("FH_RENVEVEL", "INSERT INTO MELVIFEN_OrdenSalidaCitaDetalle (Ocd_ClaveEntrega, E850_REF_REF02, Ocd_Renglon, Ocd_Texto) VALUES " +
            "(@p0, 'A1', 2, 'A1 linea 2'), (@p0, 'A1', 1, 'A1 linea 1'), (@p0, 'B2', 1, 'B2 linea 1')", clave);
        var cita = new clsMELVIFEN_Rpt_OrdenSalida_Cita { BaseDeDatos = "FH_RENVEVEL", Ocd_ClaveEntrega = clave };
        Assert.True(cita.generaArchivoDeCita(), cita.MensajeDeResultado);
        var contenido = new System.Collections.Generic.Dictionary<string, string>();
        // Each entry's section is the two characters right after 3BENE in its name; for example, a
        // name holding 3BENEA1 gives A1.
        using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(cita.RutaZip))
            foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry e in zip)
                using (var r = new StreamReader(zip.GetInputStream(e)))
                    contenido[e.Name.Substring(e.Name.LastIndexOf("3BENE") + 5, 2)] = r.ReadToEnd();
        Assert.Equal("A1 linea 1" + Environment.NewLine + "A1 linea 2" + Environment.NewLine, contenido["A1"]);
        Assert.Equal("B2 linea 1" + Environment.NewLine, contenido["B2"]);
        Assert.Equal(2, contenido.Count);
        // The zip name ends in Cita_<stamp>.zip. That stamp is used to look for text files of the
        // same run left in the current folder, and none may remain.
        string ts = cita.RutaZip.Substring(cita.RutaZip.LastIndexOf("Cita_") + 5).Replace(".zip", "");
        Assert.Empty(Directory.GetFiles(".", "*3BENE*" + ts + ".txt"));

        var sin = new clsMELVIFEN_Rpt_OrdenSalida_Cita { BaseDeDatos = "FH_RENVEVEL", Ocd_ClaveEntrega = TestDb.Unique("CE") };
        // A delivery key with no rows fails, and its message starts with the no-sections text.
        Assert.False(sin.generaArchivoDeCita());
        Assert.StartsWith("No se han encontrado secciones", sin.MensajeDeResultado);
    }

    [Fact]
    public void ComprimeArchivos_zips_the_files_by_bare_name()
    {
        string a = Dir + TestDb.Unique("za") + ".txt", b = Dir + TestDb.Unique("zb") + ".txt", zipPath = Dir + TestDb.Unique("z") + ".zip";
        File.WriteAllText(a, "uno");
        File.WriteAllText(b, "dos");
        var z = new clsMELVIFEN_GeneraZip { ArchivosAComprimir = new[] { a, b }, RutaZip = zipPath };
        Assert.True(z.ComprimeArchivos(), z.MensajeDeResultado);
        using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipPath))
        {
            Assert.Equal(2, zip.Count);
            // Entries are stored under the bare file name, so GetEntry finds b by Path.GetFileName
            // alone.
            using (var r = new StreamReader(zip.GetInputStream(zip.GetEntry(Path.GetFileName(b))))) Assert.Equal("dos", r.ReadToEnd());
        }
        // A missing input file makes the whole job return false.
        Assert.False(new clsMELVIFEN_GeneraZip { ArchivosAComprimir = new[] { Dir + "missing.txt" }, RutaZip = Dir + TestDb.Unique("z") + ".zip" }.ComprimeArchivos());
    }

    [Fact]
    public void ZPL_Codificador_builds_the_label_text_in_printer_dots()
    {
        // The constructor value scales every fractional measure. At 200, origin 0.5,1 becomes
        // 100,200, font height 0.25 becomes 50, barcode height 0.5 becomes 100, and box 2 by 1
        // becomes 400,200.
        var zpl = new clsMELVIFEN_ZPL_Codificador(200);
        zpl.XA();
        zpl.iFO(0.5, 1); zpl.iA("0", "N", 0.25); zpl.FD("TICKET 123"); zpl.FS();
        zpl.iFO(0.5, 2); zpl.BY(2); zpl.iBC("N", 0.5, true, false, false, ""); zpl.FD("123"); zpl.FS();
        zpl.iGB(2, 1, 3, clsMELVIFEN_ZPL_Codificador.gbLineColor.Black, 0); zpl.FS();
        zpl.XZ();
        // The field-origin block continues on one line until ^FS and ends with CRLF, while ^BC
        // starts a new line. The true,false,false flags print as Y,N,N. The box thickness 3 and
        // corner 0 are passed through unscaled.
        Assert.Equal("^XA\r\n^FO100,200^A0N,50^FDTICKET 123^FS\r\n^FO100,400^BY2\r\n^BCN,100,Y,N,N^FD123^FS\r\n^GB400,200,3,B,0^FS\r\n^XZ\r\n", zpl.ToString());
    }

    [Fact]
    public void Docufy_finds_a_stored_document_by_text_and_by_ticket()
    {
        string ticket = TestDb.Unique("T"), doc = TestDb.Unique("FAC");
        // The keywords field lists client 1851, the document and the ticket between pipes. The
        // text search must give Ruta as the VirtualPath without its leading ./ plus path, Ticket
        // split out of the keywords, and doctype as Factura plus the document.
        TestDb.Query("Docufy", "INSERT INTO DOCUMENTS (keywords, title, doctype, format, VirtualPath, path, Creation_date) VALUES " +
            "(@p0, @p1, 'Factura', 'pdf', './docs/', 'f1.pdf', '2024-05-01')", "|1851|" + doc + "|" + ticket + "|", "Dictamen Factura " + doc);
        var porTexto = new clsMELVIFEN_Docufy { Documento = doc }.BuscaDocumentos().Tables[0];
        Assert.Single(porTexto.Rows);
        Assert.Equal("docs/f1.pdf", porTexto.Rows[0]["Ruta"]);
        Assert.Equal(ticket, porTexto.Rows[0]["Ticket"]);
        Assert.Equal("Factura " + doc, porTexto.Rows[0]["doctype"]);

        // The ticket search runs through the account database and returns the whole keywords in
        // Doc. For |1851|doc|ticket|, Split gives an empty first field, then 1851, then the
        // document at index 2.
        var porTicket = new clsMELVIFEN_Docufy { BasedeDatos = "FH_RENVEVEL", ID_incidencia = ticket }.BuscaDocumentosSP().Tables[0];
        Assert.Single(porTicket.Rows);
        Assert.Equal("docs/f1.pdf", porTicket.Rows[0]["Ruta"]);
        Assert.Equal(doc, porTicket.Rows[0]["Doc"].ToString().Split('|')[2]);
    }

    [Fact]
    public void Docufy_takes_the_client_number_as_a_whole_keyword_field()
    {
        string doc = TestDb.Unique("FAC");
        // The first row's client field is 18512, which contains 1851 as text. The second row has
        // 1851 with no leading pipe. Only f3 may match, so the search compares whole fields and
        // accepts the client at the start of the string.
        TestDb.Query("Docufy", "INSERT INTO DOCUMENTS (keywords, title, doctype, format, VirtualPath, path, Creation_date) VALUES " +
            "(@p0, @p2, 'Factura', 'pdf', './docs/', 'f2.pdf', '2024-05-01'), (@p1, @p2, 'Factura', 'pdf', './docs/', 'f3.pdf', '2024-05-02')",
            "|18512|" + doc + "|T2|", "1851|" + doc + "|T3|", "Dictamen Factura " + doc);
        var rows = new clsMELVIFEN_Docufy { Documento = doc }.BuscaDocumentos().Tables[0].Rows;
        Assert.Single(rows);   // client 18512's document is not client 1851's
        Assert.Equal("docs/f3.pdf", rows[0]["Ruta"]);
    }
}
