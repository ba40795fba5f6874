/*
 * Runs database objects through the classes that call them, on data each test creates: an
 * audit-log line on cancel, two mail notices, saving an EDI 945, ticket search and ticket totals.
 * Ticket builds the shared fixture, made of a product, an outbound order whose Osa_Orden is ORD-
 * plus the ticket, and one order line that joins them. The log and mail checks read files that the
 * code writes. The mail checks poll the folder for up to about five seconds.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The db objects the code calls that db/ lacked, each through the class that calls it, on data made here.</summary>
public class DbMissingTests
{
    /// <summary>
    /// A single shared Random supplies user ids and numeric tickets, so instances created close
    /// together cannot repeat a seed.
    /// </summary>
    static readonly Random Rnd = new Random();

    /// <summary>An outbound order (ticket) with one line of a product made here; its product key.</summary>
    static string Ticket(string db, string t, int cantidad)
    {
        string clave = TestDb.Unique("PRD");
        TestDb.Query(db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'Producto de prueba')", clave);
        TestDb.Query(db, "INSERT INTO FHL_OrdenSalida (ID_Incidencia, Osa_Orden) VALUES (@p0, CONCAT('ORD-', @p0))", t);
        // The line is built by INSERT ... SELECT from the order found by ticket and the product
        // found by key, so it takes both generated ids; cantidad becomes Osd_Cantidad.
        TestDb.Query(db, "INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, Osd_Cantidad) " +
            "SELECT o.ID_OrdenSalida, o.ID_Incidencia, p.ID_Producto, @p2 FROM FHL_OrdenSalida o, FHL_Producto p WHERE o.ID_Incidencia = @p0 AND p.Prd_ClaveProducto = @p1", t, clave, cantidad);
        return clave;
    }

    [Fact]
    public void Bitacora_LaCancelacionDeUnUsuarioAuditadoDeFH_RENVEVEL_A_EscribeSuLinea()
    {
        const string Db = "FH_RENVEVEL_A";
        string t = TestDb.Unique("OS");
        // The random user id ties the permission row and the expected log line to this run.
        int usuario = Rnd.Next(100000, 999999999);
        Ticket(Db, t, 1);
        // The permission row pairs the user with role 3 and menu 12, and the order object is given
        // the same role; the log line below must carry that user and menu.
        TestDb.Query(Db, "INSERT INTO FHL_PersonaPermisoBitacora (ID_Persona, ID_Roll, ID_Menu) VALUES (@p0, 3, 12)", usuario);
        new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Incidencia = t, ID_PersonaUsuario = usuario, ID_Roll = 3 }.Cancela_Salida();

        // The path has one folder per database, a subfolder named by the full month name in the
        // current culture, and one file per day named yyyyMMdd.txt.
        string archivo = "c:\\Bitacora_" + Db + "\\" + string.Format("{0:MMMM}", DateTime.Now) + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
        // Fields in a line are separated by '!'. The line must name the user and menu, quote the
        // ticket and end with the processed status.
        Assert.Contains(File.ReadAllLines(archivo), l => l.Contains("!ID_Persona!" + usuario + "!ID_Menu!12!") && l.Contains("'" + t + "'") && l.EndsWith("!Estatus!Procesado"));
    }

    [Fact]
    public void ParametrosCorreoDeFH_ADS_AmbosAvisosLleganAlServidorDeCorreo()
    {
        string k = TestDb.Unique("Aviso"), k2 = TestDb.Unique("Taltedex");
        var u = new ClsUtilities();
        Assert.True(u.EnviaNotificacion(new[] { k.ToLower() + "@localhost" }, "Asunto " + k, "Mensaje " + k));
        // The Taltedex notice takes several recipients in one string, separated by ';'; the second
        // one is checked below.
        Assert.True(u.EnviaNotificacionTaltedex("Mensaje " + k2, k2.ToLower() + "@localhost;" + k2.ToLower() + ".b@localhost"));

        string dir = TestDb.RunDir("mail", "WMS_MAIL_DIR"), aviso = null, taltedex = null;
        // Up to 50 tries 100 ms apart, about five seconds, because the .eml files may lag behind
        // the send. The loop stops once both messages are found, and a message never found stays
        // null and fails its Contains.
        for (int i = 0; i < 50 && (aviso == null || taltedex == null); i++, System.Threading.Thread.Sleep(100))
        {
            var correos = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.eml").Select(File.ReadAllText).ToList() : new System.Collections.Generic.List<string>();
            aviso = correos.FirstOrDefault(m => m.Contains("Asunto " + k));
            taltedex = correos.FirstOrDefault(m => m.Contains("Mensaje " + k2));
        }
        Assert.Contains(k.ToLower() + "@localhost", aviso);
        Assert.Contains(k2.ToLower() + ".b@localhost", taltedex);
    }

    [Fact]
    public void Edi945_AlGuardarseCierraElTicket()
    {
        const string Db = "FH_TALRANO";
        ProcessesITests.Sesion(Db);
        string t = IntegrationsTestsEdi.Orden(TestDb.Unique("PO"));
        // A detail row for process 125 on the ticket; once the 945 is saved, it must show status 2
        // and a finish time.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_IncidenciaDetalle (ID_Incidencia, ID_Proceso) VALUES (@p0, 125)", t);
        var w = new clsMELVIFEN_EDI_Writer { BaseDeDatos = Db, ID_Incidencia = t, ID_PersonaUsuario = 1 };
        // MensajeDeResultado is passed as the assert's message, so a failed load or save reports
        // the class's reason.
        Assert.True(w.Edi_945_CargaDesdeIncidencia(), w.MensajeDeResultado);
        Assert.True(w.Edi_945_Guarda(), w.MensajeDeResultado);
        var d = TestDb.Query(Db, "SELECT ID_Estatus, Ide_FechaTermino FROM MELVIFEN_IncidenciaDetalle WHERE ID_Incidencia = @p0", t).Rows[0];
        Assert.Equal(2, Convert.ToInt32(d["ID_Estatus"]));
        Assert.NotEqual(DBNull.Value, d["Ide_FechaTermino"]);
    }

    [Fact]
    public void BuscaIncidencia_EncuentraElTicketPorSuNumeroYPorUnProductoQueLleva()
    {
        const string Db = "FH_TALRANO";
        // Here the ticket is a nine-digit random number rather than a Unique key, and Ticket gives
        // its order 4 units.
        string t = Rnd.Next(100000000, 999999999).ToString(), clave = Ticket(Db, t, 4);
        // A tariff fraction for the product in country BOL lets BuscaIncidenciaproducto find the
        // ticket from the product key.
        TestDb.Query(Db, "INSERT INTO FHL_ProductoFraccion (Pfr_ClaveProducto, Pfr_Pais, Pfr_Fraccion) VALUES (@p0, 'BOL', '8471.30')", clave);
        var s = new clsFHL_Prc_Seguimiento { BasedeDatos = Db, Orden = t };
        Assert.Equal("ORD-" + t, s.BuscaIncidencia().Tables[0].Rows.Cast<DataRow>().Single()["Osa_Orden"]);
        var p = new clsFHL_Prc_Seguimiento { BasedeDatos = Db }.BuscaIncidenciaproducto(clave, "BOL").Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(new object[] { t, "8471.30" }, new[] { p["ID_Incidencia"], p["Pfr_Fraccion"] });
    }

    [Fact]
    public void TotalesPorTicket_SumaLasPiezasYDaLosBultosDelTicket()
    {
        const string Db = "FH_TALRANO";
        string t = TestDb.Unique("TK");
        Ticket(Db, t, 4);
        // Adds a second line with product 1 and 6 units and sets 3 packages on the order, so the
        // totals are 2 lines, 4 + 6 = 10 pieces and 3 packages.
        TestDb.Query(Db, "INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, Osd_Cantidad) " +
            "SELECT ID_OrdenSalida, ID_Incidencia, 1, 6 FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0; UPDATE FHL_OrdenSalida SET Osa_Bultos = 3 WHERE ID_Incidencia = @p0", t);
        var r = new Wms_Classes.clsFHL_Prc_OrdenSalida_Mobil_TalraNo(Db) { ID_Incidencia = t }.TotalesPorTicket().Tables[0].Rows.Cast<DataRow>().Single();
        // Each column is converted to long so the check does not depend on the integer type the
        // query returns.
        Assert.Equal(new[] { 2L, 10L, 3L }, new[] { "Partidas", "Piezas", "Bultos" }.Select(c => Convert.ToInt64(r[c])));
    }
}
