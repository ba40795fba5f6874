using System;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;
using Xunit;

/// <summary>
/// Report and file-output jobs of the class library (issue 16): Crystal printing/export through the
/// Crystal stand-in (stubs/CrystalDecisions), QR images, text/EDI/zip/ZPL files, Docufy search.
/// </summary>
public class ReportsTests
{
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "reportstests") + "/";

    static ReportsTests() { Directory.CreateDirectory(Dir); }

    /// <summary>What the stand-in wrote in a PDF, with the PDF string escapes undone.</summary>
    static string Pdf(string path)
    {
        string text = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(path));
        Assert.StartsWith("%PDF", text);
        return text.Replace("\\(", "(").Replace("\\)", ")").Replace("\\\\", "\\");
    }

    static string Rpt(string path, string body = "")
    {
        File.WriteAllText(path, body);
        return path;
    }

    [Fact]
    public void ImprimeReporte_exports_the_report_with_its_logon_parameters_formulas_and_selection()
    {
        string name = TestDb.Unique("rep") + ".pdf";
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
        Assert.True(r.ImprimeReporte());
        string pdf = Pdf(Dir + name);
        Assert.Contains("Logon: server=127.0.0.1 database=FH_RENVEVEL user=wms", pdf);
        Assert.Contains("Subreport Detalle table Detalle: server=127.0.0.1 database=FH_RENVEVEL user=wms", pdf);
        Assert.Contains("Parameter @ID_Incidencia = T-100", pdf);
        Assert.Contains("Parameter @lang = es-MX", pdf);
        Assert.Contains("Parameter @Pallet = (null)", pdf);
        Assert.Contains("Formula Usuario = 'ana'", pdf);
        Assert.Contains("Selection: {FHL_OrdenSalida.ID_Incidencia}='T-100'", pdf);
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
        Rpt(@"C:\Web_FHL_Plantillas\" + rpt);
        Assert.True(Impresion("", inc).ImprimeOrdenSolictudDepositoComprobanteGasto(rpt));
        string pdf = Pdf(Dir + "Solicitud" + inc + ".pdf");
        Assert.Contains("Parameter @ID_Incidencia = " + inc, pdf);
        Assert.Contains("Logon: server=127.0.0.1 database=FH_RENVEVEL user=wms", pdf);
    }

    [Fact]
    public void ImprimeOrdenDistribucion_writes_one_file_per_ticket_each_selecting_its_ticket()
    {
        Rpt(@"C:\Web_FHL_Plantillas\FillOfLandingRenvevel.rpt");
        string a = TestDb.Unique("D"), b = TestDb.Unique("D");
        Assert.True(Impresion(a + "," + b).ImprimeOrdenDistribucion());
        foreach (string t in new[] { a, b })
        {
            string pdf = Pdf(Dir + "OrdenDistribucion" + t + ".pdf");
            Assert.Contains("Selection:  {fhl_ordensalida.id_incidencia}='" + t + "'", pdf);
            Assert.Contains("Formula Usuario = 'ana'", pdf);
        }
    }

    [Fact]
    public void ImprimePackingList_prints_to_the_named_printer_and_exports_one_file_per_ticket()
    {
        Rpt(@"C:\Web_FHL_Plantillas\PackingList.rpt");
        string t = TestDb.Unique("P"), printer = TestDb.Unique("Printer");
        var one = Impresion(t, t);
        one.TipoArchivo = ExportFormatType.NoFormat;
        one.Impresora = printer;
        Assert.True(one.ImprimePackingList());
        Assert.Contains("Selection: {FHL_OrdenSalida.ID_Incidencia}=\"" + t + "\"", File.ReadAllText(printer + ".printed.txt"));

        string a = TestDb.Unique("P"), b = TestDb.Unique("P");
        Assert.True(Impresion(a + "," + b, a).ImprimePackingList());
        Assert.Contains("ID_Incidencia}=\"" + b + "\"", Pdf(Dir + "PackingList" + b + ".pdf"));
    }

    [Fact]
    public void ImprimeCartaPorte_logs_tables_on_to_the_account_and_sets_the_subreport_manifest()
    {
        string map = Dir + TestDb.Unique("app"), m = TestDb.Unique("9");
        Rpt(map + @"\Informes\FH_TALRANO\CartaPorteManifiesto.rpt", "subreport: ShipMentSummary");
        var imp = Impresion(m, m);
        Assert.True(imp.ImprimeCartaPorte("FH_TALRANO", map));
        string pdf = Pdf(imp.NombreArchivo);
        Assert.StartsWith(Dir + "CartaPorteManifiesto_" + m + "_", imp.NombreArchivo);
        Assert.Contains("Table CartaPorteManifiesto: server=127.0.0.1 database=FH_TALRANO user=wms", pdf);
        Assert.Contains("Logon: server=127.0.0.1 database=FH_DISTRIBUCION user=wms", pdf);
        Assert.Contains("Parameter @id_Manifiesto [ShipMentSummary] = " + m, pdf);
    }

    [Fact]
    public void ImprimeManifiesto_loads_the_account_bill_of_lading_and_selects_the_manifest()
    {
        string m = TestDb.Unique("7");
        Rpt(@"C:\Web_FHL_Plantillas\Master_BillOfLadingRenvevel.rpt");
        var imp = Impresion(m, m);
        Assert.True(imp.ImprimeManifiesto("FH_RENVEVEL", Dir));
        string pdf = Pdf(imp.NombreArchivo);
        Assert.Contains(@"Report: C:\Web_FHL_Plantillas\Master_BillOfLadingRenvevel.rpt", pdf);
        Assert.Contains("Selection: {FHL_Manifiesto.ID_Manifiesto}=ToNumber('" + m + "')", pdf);
    }

    [Fact]
    public void ImprimeCertificadoAnalisisMaquila_exports_the_certificate_with_its_parameters()
    {
        string map = Dir + TestDb.Unique("app"), m = TestDb.Unique("C");
        Rpt(map + @"\Informes\FH_TALRANO\CertificadoAnalisis FENRADEX Maquila.rpt");
        var imp = Impresion(m, m);
        Assert.True(imp.ImprimeCertificadoAnalisisMaquila("FH_TALRANO", map));
        Assert.Contains("Parameter @ID_Incidencia = " + m, Pdf(imp.NombreArchivo));
    }

    [Fact]
    public void ImprimeTarjeton_selects_the_vehicle_in_FH_DISTRIBUCION()
    {
        string rpt = Rpt(Dir + TestDb.Unique("Tarjeton") + ".rpt"), v = TestDb.Unique("V");
        var imp = Impresion("");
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
        Assert.True(qr.QRGenera(), qr.MensajeDeResultado);
        using (var img = new System.Drawing.Bitmap(path))
        {
            Assert.Equal(230, img.Width);
            Assert.Equal(230, img.Height);
            // the finder pattern's dark corner, then the quiet zone outside it
            Assert.True(img.GetPixel(12, 12).GetBrightness() < 0.5);
        }
    }
}
