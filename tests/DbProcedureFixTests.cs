/*
 * Checks procedures in FH_RENVEVEL and FH_TALRANO that must answer from the values their callers
 * pass, calling each through the caller's class. The cases are a drop-down filler, lot grouping of
 * receipts, a ticket's process lists, saves with a default key, receipt mail and the EDI 945
 * ship-to segments. Some tests set an HTTP session through TestDb.Session. xUnit disposes the
 * instance after each test, so Dispose clears HttpContext.Current before the next test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Wms_Classes;
using Xunit;

/// <summary>Procedures that answer from what their callers send, each through the caller's class.</summary>
public class DbProcedureFixTests : IDisposable
{
    public void Dispose() => HttpContext.Current = null;

    const string Db = "FH_RENVEVEL";

    [Fact]
    public void ProductoNegocio_drop_down_lists_the_lines_by_name()
    {
        string k = TestDb.Unique("Pdn");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_ProductoNegocio (Prn_Descripcion) VALUES (@p0), (@p1)", k + "a", k + "b");
        TestDb.Session(Db);
        var ddl = new DropDownList();
        // DropDownList is a System.Web type, so ProductoNegocio_CargaCombo is an extension from
        // Wms_Classes, run after the session points at Db; only item texts starting with k are
        // compared.
        ddl.ProductoNegocio_CargaCombo();
        Assert.Equal(new[] { k + "a", k + "b" }, ddl.Items.Cast<ListItem>().Select(i => i.Text).Where(x => x.StartsWith(k)));
    }

    [Fact]
    public void OrdenEntrada_grouping_by_lot_lists_that_lots_lines()
    {
        string t = TestDb.Unique("OE");
        // One receipt and three lines on lots L-1, L-2 and L-1. LAST_INSERT_ID() ties the lines to
        // the receipt just inserted, so both statements must run in one call.
        TestDb.Query(Db, "INSERT INTO FHL_OrdenEntrada (ID_Incidencia) VALUES (@p0); INSERT INTO FHL_OrdenEntradaDetalle (ID_OrdenEntrada, ID_Incidencia, ID_Producto, Oed_Lote, Oed_Tarima) " +
            "SELECT LAST_INSERT_ID(), @p0, 1, l, 'T1' FROM (SELECT 'L-1' l UNION ALL SELECT 'L-2' UNION ALL SELECT 'L-1') x", t);
        var oe = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = t, Oed_Lote = "L-1" };
        // Grouping by lot L-1 returns both of its lines as separate rows.
        Assert.Equal(new[] { "L-1", "L-1" }, oe.ConsultaAgrupamiento().Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => r["Oed_Lote"].ToString()));
    }

    [Fact]
    public void Proceso_lists_of_a_ticket_hold_only_its_processes()
    {
        string t = TestDb.Unique("TK");
        // A numeric entity id links the ticket to Db: FH_ADS maps the entity to its database, and
        // FH_DISTRIBUCION maps the ticket to the entity.
        int ent = CatalogsFhlTests.Num();
        TestDb.Query("FH_ADS", "INSERT INTO FHL_PersonaEntidad (ID_PersonaEntidad, Pem_Nombre, Pem_BaseDatos) VALUES (@p0, @p1, @p2)", ent, t, Db);
        TestDb.Query("FH_DISTRIBUCION", "INSERT INTO MELVIFEN_Incidencia (ID_Incidencia, ID_PersonaEntidad) VALUES (@p0, @p1)", t, ent);
        TestDb.Query("FH_ADS", "INSERT INTO FHL_Proceso (Prc_Nombre) VALUES (@p0), (@p1), (@p2)", t + "a", t + "b", t + "c");
        // Details are made for processes a and b only, a with status 2 and b with status 1;
        // process c exists but is not on the ticket.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_IncidenciaDetalle (ID_Incidencia, ID_Proceso, ID_Estatus) SELECT @p0, ID_Proceso, IF(Prc_Nombre = @p1, 2, 1) " +
            "FROM FH_ADS.FHL_Proceso WHERE Prc_Nombre IN (@p1, @p2)", t, t + "a", t + "b");
        var p = new clsFHL_Cat_Proceso(Db) { ID_Incidencia = t };
        // CargaProceso lists a and b but not c; ConsultaProcesosAbiertos keeps only b, the
        // status-1 row.
        Assert.Equal(new[] { t + "a", t + "b" }, CatalogsFtoZTests.Col(p.CargaProceso(), "Prc_Nombre", t));
        Assert.Equal(new[] { t + "b" }, CatalogsFtoZTests.Col(new clsFHL_Cat_Proceso(Db) { ID_Incidencia = t }.ConsultaProcesosAbiertos(), "Prc_Nombre", t));
    }

    [Fact]
    public void TipoInconformidad_and_Inconformidad_save_new_with_the_default_key()
    {
        string k = TestDb.Unique("Inc");
        var tipo = new clsFH_Cat_TipoInconformidad { BasedeDatos = Db, tiIn_Descripcion = k };
        // Only the description is set, so each save must supply its key; each class's error
        // property gives the reason if a save fails.
        Assert.True(tipo.Guardar(), tipo.ErrorTipoInconformidad);
        var inc = new clsFHL_Cat_Inconformidad { BasedeDatos = Db, inco_Descripcion = k };
        Assert.True(inc.Guarda(), inc.ErrorInconformidad);
        Assert.Equal(1, CatalogsFhlTests.Count(new clsFH_Cat_TipoInconformidad { BasedeDatos = Db, tiIn_Descripcion = k }.MuestaCatTipoInconformidad(), "tiIn_Descripcion", k));
        Assert.Equal(1, CatalogsFhlTests.Count(new clsFHL_Cat_Inconformidad { BasedeDatos = Db, inco_Descripcion = k }.MuestraCatInconformidad(), "inco_Descripcion", k));
    }

    [Fact]
    public void OrdenEntrada_EnviaCorreo_mails_the_file_to_the_receipt_notices_recipients()
    {
        string t = TestDb.Unique("OE");
        TestDb.Query(Db, "INSERT INTO FHL_OrdenEntrada (ID_Incidencia) VALUES (@p0)", t);
        // The file name carries the ticket so the mail can be matched to this run.
        string archivo = Path.GetFullPath("c:\\tmp\\Entrada_" + t + ".xls");
        Directory.CreateDirectory(Path.GetDirectoryName(archivo));
        File.WriteAllText(archivo, "recibo " + t);
        var oe = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = t, Ruta = archivo };
        Assert.True(oe.EnviaCorreo(), oe.MensajeDeResultado);

        string mail = null, dir = TestDb.RunDir("mail", "WMS_MAIL_DIR");
        for (int i = 0; i < 50 && mail == null; i++, System.Threading.Thread.Sleep(100))
            mail = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.eml").Select(File.ReadAllText).FirstOrDefault(m => m.Contains("Orden de Entrada Ticket " + t)) : null;
        Assert.NotNull(mail);
        // The recipients come from the ID_CorreosNotificacionEntrada parameter, read here straight
        // from the table; the attachment must appear by file name and as Base64 of its bytes.
        Assert.Contains(TestDb.Query(Db, "SELECT Pag_Valor FROM FHL_GestionParametro WHERE Pag_Parametro = 'ID_CorreosNotificacionEntrada'").Rows[0][0].ToString(), mail);
        Assert.Contains("Entrada_" + t + ".xls", mail);
        Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(archivo)), mail);
    }

    [Fact]
    public void Edi945_ship_to_is_the_orders_destination_address()
    {
        ProcessesITests.Sesion("FH_TALRANO");
        string t = IntegrationsTestsEdi.Orden(TestDb.Unique("PO"));
        var w = new clsMELVIFEN_EDI_Writer { BaseDeDatos = "FH_TALRANO", ID_Incidencia = t, ID_PersonaUsuario = 1 };
        // && stops at the first step that fails, and MensajeDeResultado then gives the reason;
        // generaTxt writes the file read below, named by ticket and ID_Edi_945.
        Assert.True(w.Edi_945_CargaDesdeIncidencia() && w.Edi_945_Guarda() && w.generaTxt(), w.MensajeDeResultado);
        string txt = File.ReadAllText("c:\\tmp\\Edi945\\Edi_945_" + t + "_" + w.ID_Edi_945 + ".txt");
        // The N3 and N4 segments, each ending in ~ and CRLF, must carry the order's destination
        // street, city, state, postal code and country.
        Assert.Contains("~\r\nN3*Av. Juarez 100~\r\nN4*GUADALAJARA*JA*44100*MEX~", txt);
    }
}
