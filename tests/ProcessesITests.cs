/*
 * Integration tests that drive the warehouse process classes against a live database: receipts,
 * outbound orders, production, quality, manifests, dock and reception orders, vehicle service,
 * planning, organisations and parcel guides. Most tests build their own rows from a random product
 * id and a unique reference from TestDb, so rows from earlier runs do not disturb the counts and
 * quantities they check. Results are read back both through the classes' own query methods and
 * through direct SQL with TestDb.Query. Recibo and Salida build a receipt with two saved lines and
 * an empty outbound header that several tests reuse. Sesion sets the HTTP session the classes
 * read, and Dispose clears it after each test. Within a test the order of calls matters: headers
 * are saved before lines, and a receipt must be posted before its stock can be reserved or
 * shipped.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Xunit;

/// <summary>Process classes: receipts, outbound orders, production, manifests, ... through their public classes.</summary>
public class ProcessesITests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test and disposes it afterwards, so clearing
    /// HttpContext.Current here keeps one test's session values from reaching a later test that
    /// never calls Sesion.
    /// </summary>
    public void Dispose() => HttpContext.Current = null;   // no session left behind for the next test

    /// <summary>
    /// The account database given to the classes through BasedeDatos or DataBase and used by most
    /// direct SQL checks; the manifest and organisation tests also write to other databases by
    /// name.
    /// </summary>
    const string Db = "FH_TALRANO";

    /// <summary>The pages run these classes with Session["sBase"] set to the account database: the same here.</summary>
    internal static void Sesion(string db) => TestDb.Session(db)["ID_Persona"] = "1";

    /// <summary>The pages fill every text property from their text boxes (""): the same here for what the test leaves unset.</summary>
    static T Vacios<T>(T o)
    {
        // Reflection covers the public properties of the compile-time type T. Only readable,
        // writable, non-indexed string properties that are still null become "", so any value the
        // test set, including a deliberate "", is kept, and non-string properties keep their
        // defaults. Indexers are skipped because GetValue with no index arguments would throw on
        // them.
        foreach (var pr in typeof(T).GetProperties())
            if (pr.PropertyType == typeof(string) && pr.CanWrite && pr.CanRead && pr.GetIndexParameters().Length == 0 && pr.GetValue(o) == null)
                pr.SetValue(o, "");
        // Returns the same instance, so calls can wrap an object initialiser, as in Vacios(new
        // ...).
        return o;
    }

    /// <summary>
    /// Next's upper bound is exclusive, so ids fall in 100000..999999998. A fresh id means the
    /// stock checks below, such as exactly 15 after posting, see only this test's receipts. The
    /// same helper also supplies vehicle and person ids.
    /// </summary>
    static int Producto() => new Random().Next(100000, 999999999);

    /// <summary>Makes a receipt with two lines of product p (qty 10 and 5) and returns the class after saving.</summary>
    static clsFHL_prc_OrdenEntrada Recibo(int p, string referencia)
    {
        // An empty ID_Incidencia makes the save create a new ticket and write its number back into
        // the object; the first test checks that it starts with "OE".
        var oe = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = "", ID_Procedimiento = 1, ID_PersonaEntidad = 2,
            ID_PersonaUsuario = 1, ID_Estatus = 1, Oen_Referencia = referencia };
        // Runs after the initialiser, so explicit values win and only unset text properties become
        // "".
        Vacios(oe);
        // The header must exist before any line is saved; on failure the class's message becomes
        // the assertion text.
        Assert.True(oe.GuardaOrdenEntrada(), oe.Error_OrdenEntrada);
        // Two lines of 10 on pallet T1 and 5 on pallet T2 give 15 units once posted. Later tests
        // derive their figures from this total, for example 15 - 14 = 1 and 15 - 4 = 11.
        foreach (var (qty, tarima) in new[] { (10m, "T1"), (5m, "T2") })
        {
            // The save writes the new line id back into the object. Resetting it to 0 makes the
            // second pass insert a new line instead of saving over the first one again.
            oe.ID_OrdenEntradaDetalle = 0;
            oe.ID_Producto = p; oe.ID_Almacen = 1; oe.ID_Localidad = "A-01";
            // ASN and received quantities are equal, and the float casts are exact for 10 and 5.
            oe.Oed_CantidadAsn = (float)qty; oe.Oed_CantidadRecibida = (float)qty; oe.Oed_Tarima = tarima;
            Assert.True(oe.GuardaOrdenEntradaDetalle(), oe.Error_OrdenEntrada);
        }
        // The returned object still holds the header ticket and the id of the last line saved (T2,
        // 5 units), which later tests use as a source line.
        return oe;
    }

    [Fact]
    public void Receipt_with_two_lines_is_saved_posted_and_shows_in_stock_posting_twice_is_refused()
    {
        // The class reads the session database and ID_Persona, so the session must be set before
        // the first save.
        Sesion(Db);
        int p = Producto();
        string r = TestDb.Unique("REC");
        var oe = Recibo(p, r);
        Assert.StartsWith("OE", oe.ID_Incidencia);

        // The reference is unique, so the first row of the search with blank dates is this
        // receipt.
        var cab = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, Oen_Referencia = r, FechaInicio = "", FechaTermino = "" }.ConsultaOrdenesEntrada();
        Assert.Equal(oe.ID_Incidencia, cab.Tables[0].Rows[0]["ID_Incidencia"]);
        // With these filter values both lines of the ticket come back.
        var det = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = oe.ID_Incidencia, ClaveProducto = "0", Oed_Tarima = "" }.ConsultaOrdenEntradaDetalle(true);
        Assert.Equal(2, det.Tables[0].Rows.Count);

        // Posting moves both lines into stock. Existencia on the outbound class then reports 10 +
        // 5 = 15 available for the product in warehouse 1.
        Assert.True(oe.Afecta_Entrada(), oe.Error_OrdenEntrada);
        var stock = new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Producto = p, ID_Almacen = 1 }.Existencia();
        Assert.Equal(15m, Convert.ToDecimal(stock.Tables[0].Rows[0]["Existencia"]));

        // A second posting of the same ticket returns false and leaves a message instead of adding
        // stock again.
        Assert.False(oe.Afecta_Entrada());
        Assert.Contains("ya fue afectada", oe.Error_OrdenEntrada);

        // the "receipt posted" notice went to the account's receipt mailing list (warehouse 1 is in ID_AlmacenNotificacionEntrada)
        string mail = null;
        // Polls up to 50 times, 100 ms apart, because the mail file may appear after
        // Afecta_Entrada returns. The iterator sleeps once more even after a match is found, since
        // it runs before the condition is tested.
        for (int i = 0; i < 50 && mail == null; i++, System.Threading.Thread.Sleep(100))
            mail = Directory.Exists(TestDb.RunDir("mail", "WMS_MAIL_DIR")) ? Directory.GetFiles(TestDb.RunDir("mail", "WMS_MAIL_DIR"), "*.eml").Select(File.ReadAllText).FirstOrDefault(m => m.Contains("Ticket " + oe.ID_Incidencia + " Orden de Entrada")) : null;
        Assert.NotNull(mail);
        // The address list stored under that parameter must appear verbatim in the mail text.
        Assert.Contains(TestDb.Query(Db, "SELECT Pag_Valor FROM FHL_GestionParametro WHERE Pag_Parametro = 'ID_CorreosNotificacionEntrada'").Rows[0][0].ToString(), mail);
    }

    /// <summary>
    /// Builds an outbound header with origin client 1 and destination 2 and no lines. The test
    /// reads the "2-" ticket the save writes back.
    /// </summary>
    static clsFHL_Prc_OrdenSalida Salida(string referencia)
    {
        var os = Vacios(new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Incidencia = "", ID_PersonaEntidad = 2, ID_PersonaUsuario = 1,
            ID_EntidadNegocioClienteOrigen = 1, ID_EntidadNegocioClienteDestino = 2, ID_Estatus = 1, Osa_Referencia = referencia });
        // Unlike the line and posting methods, the header save returns a bool and puts its message
        // in ErrorDesc.
        Assert.True(os.GuardaOrdenSalida(), os.ErrorDesc);
        return os;
    }

    /// <summary>
    /// Reads the status from the first row of the last table of the returned set. "0" means
    /// success, and the tests below show refusal codes such as "2" for a repeated post or cancel
    /// and "4" for a locked order. DataColumnCollection falls back to a case-insensitive match, so
    /// "error" also finds a column named "Error".
    /// </summary>
    static string Error(DataSet ds) => ds.Tables[ds.Tables.Count - 1].Rows[0]["error"].ToString();

    [Fact]
    public void Outbound_order_with_two_lines_reserves_the_stock_and_is_posted_over_the_stock_and_twice_are_refused()
    {
        Sesion(Db);
        int p = Producto();
        var oe = Recibo(p, TestDb.Unique("REC"));
        Assert.True(oe.Afecta_Entrada(), oe.Error_OrdenEntrada);

        string r = TestDb.Unique("OS");
        var os = Salida(r);
        // Outbound tickets carry a "2-" prefix, unlike receipt tickets.
        Assert.StartsWith("2-", os.ID_Incidencia);
        var lineas = new long[2];
        for (int i = 0; i < 2; i++)
        {
            // Each pass inserts a new line (detail id 0) asking for 8, then 6. It names no source
            // receipt line and reserves nothing, so the save only creates the line.
            os.ID_OrdenSalidaDetalle = 0; os.ID_Producto = p; os.Osd_Cantidad = i == 0 ? 8 : 6; os.ID_OrdenEntradaDetalle = 0; os.Oda_Cantidad = 0;
            var ds = os.GuardaOrdenSalidaDetalle();
            Assert.Equal("0", Error(ds));
            // The line ids are kept so the reservation loop can address each line.
            lineas[i] = Convert.ToInt64(ds.Tables[0].Rows[0]["ID_OrdenSalidaDetalle"]);
        }
        // reserve: first line 8 from the oldest stock, second line 6 more; 15 - 14 = 1 left
        os.Osl_Tarima = "";
        for (int i = 0; i < 2; i++)
        {
            // Reserves each line's own quantity in mode "A" with no pallet filter, so the stock is
            // chosen by the procedure.
            os.ID_OrdenSalidaDetalle = lineas[i]; os.Oda_Cantidad = i == 0 ? 8 : 6;
            Assert.Equal("0", Error(os.GuardaOrdenSalidaDetalleAparta("A")));
        }
        var existencia = new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Producto = p, ID_Almacen = 1 };
        // Existencia counts reserved units as no longer available.
        Assert.Equal(1m, Convert.ToDecimal(existencia.Existencia().Tables[0].Rows[0]["Existencia"]));

        // a second order asking for more than is left is refused with the procedure's message
        var otra = Salida(TestDb.Unique("OS"));
        // The line asks for 2 while only 1 unit is left, so the save succeeds but the reservation
        // below must fail.
        otra.ID_OrdenSalidaDetalle = 0; otra.ID_Producto = p; otra.Osd_Cantidad = 2; otra.ID_OrdenEntradaDetalle = 0; otra.Oda_Cantidad = 0;
        otra.ID_OrdenSalidaDetalle = Convert.ToInt64(otra.GuardaOrdenSalidaDetalle().Tables[0].Rows[0]["ID_OrdenSalidaDetalle"]);
        otra.Oda_Cantidad = 2; otra.Osl_Tarima = "";
        var rechazo = otra.GuardaOrdenSalidaDetalleAparta("A");
        // A refusal appears twice: as a non-"0" code in the last table and as a message in the
        // first table's Descripcion.
        Assert.NotEqual("0", Error(rechazo));
        Assert.Contains("mayor a la existencia", rechazo.Tables[0].Rows[0]["Descripcion"].ToString());

        // Lists headers by the reference text with no status filter; the unique reference puts
        // this order in the first row.
        var grid = new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, busquedaBus = r, EstatusBus = "" }.ConsultaOrdenesSalidaCab();
        Assert.Equal(os.ID_Incidencia, grid.Tables[0].Rows[0]["ID_Incidencia"]);

        // Posting ships the 14 reserved units. Available stock stays 1 because reserved units were
        // already counted out.
        Assert.Equal("0", Error(os.Afecta_Salida()));
        Assert.Equal(1m, Convert.ToDecimal(existencia.Existencia().Tables[0].Rows[0]["Existencia"]));
        var det = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = oe.ID_Incidencia, ClaveProducto = "0", Oed_Tarima = "" }.ConsultaOrdenEntradaDetalle(true);
        // Shipped quantities are written back onto the source receipt lines. Compute with an empty
        // filter sums every row: 8 + 6 = 14 over T1 and T2.
        Assert.Equal(14m, Convert.ToDecimal(det.Tables[0].Compute("SUM(Oed_CantidadSalida)", "")));
        // A second posting is refused with code "2".
        Assert.Equal("2", Error(os.Afecta_Salida()));
    }

    [Fact]
    public void Outbound_order_is_locked_unlocked_cancelled_and_a_refused_save_returns_false()
    {
        Sesion(Db);
        int p = Producto();
        var oe = Recibo(p, TestDb.Unique("REC"));
        Assert.True(oe.Afecta_Entrada(), oe.Error_OrdenEntrada);
        var os = Salida(TestDb.Unique("OS"));
        // This line names the receipt's last line (T2, 5 units) as its source and asks to reserve
        // 4, so saving it reserves at once: 15 - 4 = 11.
        os.ID_OrdenSalidaDetalle = 0; os.ID_Producto = p; os.Osd_Cantidad = 4; os.ID_OrdenEntradaDetalle = oe.ID_OrdenEntradaDetalle; os.Oda_Cantidad = 4;
        Assert.Equal("0", Error(os.GuardaOrdenSalidaDetalle()));
        var existencia = new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Producto = p, ID_Almacen = 1 };
        Assert.Equal(11m, Convert.ToDecimal(existencia.Existencia().Tables[0].Rows[0]["Existencia"]));

        // TipoBlo "1" selects the lock for BloquearOrden.
        os.TipoBlo = "1";
        Assert.Equal("0", Error(os.BloquearOrden()));
        Assert.False(os.GuardaOrdenSalida());          // the procedure refuses a locked order: the save says so
        Assert.Contains("bloqueada", os.ErrorDesc);
        // Posting a locked order is refused with code "4".
        Assert.Equal("4", Error(os.Afecta_Salida()));
        // The order is unlocked before cancelling, so the cancel below runs on an unlocked order.
        os.TipoBlo = "0";
        Assert.Equal("0", Error(os.DesBloquearOrden()));

        // Cancelling releases the 4 reserved units, bringing stock back to 15; a second cancel is
        // refused with "2".
        Assert.Equal("0", Error(os.Cancela_Salida()));
        Assert.Equal(15m, Convert.ToDecimal(existencia.Existencia().Tables[0].Rows[0]["Existencia"]));
        Assert.Equal("2", Error(os.Cancela_Salida()));
    }

    [Fact]
    public void Production_order_is_saved_split_executed_and_ships_executing_twice_is_refused()
    {
        // This class takes its database through DataBase, and the test sets no session.
        string r = TestDb.Unique("OP");
        int p = Producto();
        var op = new clsFHL_Prc_OrdenProduccion { DataBase = Db, ID_PersonaUsuario = 1, ID_Procedimiento = 1, Opr_Referencia = r };
        // Save results come back in Resultado. The test copies the new ticket and header id into
        // the properties before saving the detail.
        Assert.True(op.GuardaCab(), op.MensajeDeResultado);
        op.ID_Incidencia = op.Resultado.Tables[0].Rows[0]["ID_Incidencia"].ToString();
        op.ID_OrdenProduccion = Convert.ToInt32(op.Resultado.Tables[0].Rows[0]["ID_OrdenProduccion"]);
        // One detail line of 100 units of the new product; the detail id from the save is needed
        // for the supply and station calls.
        op.ID_Producto = p; op.Opd_Cantidad = 100;
        Assert.True(op.GuardaDet(), op.MensajeDeResultado);
        op.ID_OrdenProduccionDetalle = Convert.ToInt32(op.Resultado.Tables[0].Rows[0]["ID_OrdenProduccionDetalle"]);
        // The supply row uses a different product id, p + 1.
        op.ID_Producto = p + 1;
        Assert.True(op.GuardaOrdenProduccionSuministro(), op.MensajeDeResultado);
        // Two stations at 60 % with 3 pallets and 40 % with 2 pallets add up to exactly 100 % and
        // 5 pallets.
        foreach (var (estacion, pct, tarimas) in new[] { (1, 60, 3), (2, 40, 2) })
        {
            op.ID_EstacionProduccion = estacion; op.Ope_Porcentaje = pct; op.Ope_CantidadTarimas = tarimas;
            Assert.True(op.GuardaEstacionProduccion(), op.MensajeDeResultado);
        }
        // A third station of 10 % would bring the total to 110 %, so the save is refused and the
        // message names the 100% limit.
        op.ID_EstacionProduccion = 3; op.Ope_Porcentaje = 10;
        Assert.False(op.GuardaEstacionProduccion());          // over 100 %
        Assert.Contains("100%", op.MensajeDeResultado);

        Assert.False(op.Ejecuta());                           // not split yet
        // Splitting creates one pallet row per planned pallet: 3 + 2 = 5 rows, together holding
        // the full 100 units.
        Assert.True(op.DivideOrdenDeProduccion(), op.MensajeDeResultado);
        var tarimasOp = op.ConsultaTarimas().Tables[0];
        Assert.Equal(5, tarimasOp.Rows.Count);
        Assert.Equal(100m, Convert.ToDecimal(tarimasOp.Compute("SUM(Opt_Cantidad)", "")));
        // The first execution succeeds after the split. The second is refused, and the header then
        // reports EnEjecucion and status "3".
        Assert.True(op.Ejecuta(), op.MensajeDeResultado);
        Assert.False(op.Ejecuta());
        Assert.Contains("ya está en ejecución", op.MensajeDeResultado);
        Assert.True(op.EnEjecucion);
        Assert.Equal("3", op.ConsultaCab().Tables[0].Rows[0]["ID_Estatus"].ToString());

        // The shipping ticket's result replaces the header's result in Resultado, so its ticket is
        // read from there.
        Assert.True(op.GeneraTicketEnvio(), op.MensajeDeResultado);
        string envio = op.Resultado.Tables[0].Rows[0]["ID_Incidencia"].ToString();
        // The generated outbound ticket has a line for the produced product carrying the full 100
        // units.
        var lineas = TestDb.Query(Db, "SELECT Osd_Cantidad FROM FHL_OrdenSalidaDetalle WHERE ID_Incidencia = @p0 AND ID_Producto = @p1", envio, p);
        Assert.Equal(100m, Convert.ToDecimal(lineas.Rows[0][0]));
        // the grid listing runs its own query, not the shipping ticket's save that ran before it
        Assert.Equal(r, op.ConsultaCabListadoGrid().Tables[0].Rows[0]["Opr_Referencia"]);

        // a pallet goes through its process steps in order
        var t = new clsFHL_Prc_OrdenProduccionTarima { DataBase = Db, Opt_Clave = tarimasOp.Rows[0]["Opt_Clave"].ToString(), ID_PersonaUsuario = 1, ID_Proceso = 1 };
        // The first advance of a pallet to process 1 is accepted; repeating the same step is
        // refused, and tracking shows process 1.
        Assert.True(t.AvanzaProceso(), t.MensajeDeResultado);
        Assert.False(t.AvanzaProceso());
        Assert.Equal(1, Convert.ToInt32(t.ConsultaSeguimiento().Tables[0].Rows[0]["ID_Proceso"]));
    }

    [Fact]
    public void Manifest_tickets_and_data_are_read_and_an_expense_is_saved_or_refused()
    {
        // Manifests live in a separate database, so the rows are inserted there directly with SQL.
        string man = TestDb.Unique("MAN");
        TestDb.Query("FH_DISTRIBUCION", "INSERT INTO FHL_Manifiesto (ID_Incidencia, Man_Placas, Man_Referencia) VALUES (@p0, 'ABC123', 'ruta norte')", man);
        // The cross join with the two-row derived table adds two detail rows for the new header,
        // with tickets man-1 and man-2 and sequence numbers 1 and 2.
        TestDb.Query("FH_DISTRIBUCION", "INSERT INTO FHL_ManifiestoDetalle (ID_Manifiesto, ID_IncidenciaTicket, Mad_BaseDatos, Mad_Secuencia) " +
            "SELECT ID_Manifiesto, CONCAT(@p0, '-', n), 'FH_TALRANO', n FROM FHL_Manifiesto, (SELECT 2 n UNION SELECT 1) x WHERE ID_Incidencia = @p0", man);

        // No database is set on the manifest class; it reads the rows inserted above.
        var m = new clsFHL_Prc_Manifiesto { ID_Incidencia = man };
        var tickets = m.CargaTicketsManifiesto().Tables[0];
        // The tickets must come back in sequence order, -1 before -2.
        Assert.Equal(new[] { man + "-1", man + "-2" }, new[] { tickets.Rows[0]["ID_Incidencia"], tickets.Rows[1]["ID_Incidencia"] });
        var datos = m.Consulta().Tables[0];
        Assert.Equal("ABC123", datos.Rows[0]["Man_Placas"]);
        // Consulta returns the header's plate number together with a count of its two tickets.
        Assert.Equal(2L, Convert.ToInt64(datos.Rows[0]["Tickets"]));

        // The amounts are consistent: 100 plus 16 tax equals 116. The date string is read day
        // first, as the stored-date check below shows.
        var g = new clsFHL_Prc_ManifiestoCuenta { BasedeDatos = Db, Id_Incidencia = man, Id_PersonaRegistra = 1, id_CuentaContable = 3,
            ManGas_Documento = "F-1", ManGas_Importe = 100, ManGas_ImporteConIva = 116, ManGas_Iva = 16, ManGas_FechaGasto = "05/01/2026" };
        Assert.Equal("0", g.GuardaManifiestoGasto().Tables[0].Rows[0]["Error"].ToString());
        var fila = TestDb.Query(Db, "SELECT ManGas_ImporteConIva, ManGas_FechaGasto FROM FHL_ManifiestoGasto WHERE Id_Incidencia = @p0", man);
        Assert.Equal(116m, fila.Rows[0][0]);
        Assert.Equal(new DateTime(2026, 1, 5), fila.Rows[0][1]);
        // A zero amount makes the same expense save return "1".
        g.ManGas_Importe = 0;
        Assert.Equal("1", g.GuardaManifiestoGasto().Tables[0].Rows[0]["Error"].ToString());
    }

    [Fact]
    public void Receipt_line_jobs_post_one_line_locate_it_record_a_nonconformity_price_pallet_file_and_labels()
    {
        Sesion(Db);
        int p = Producto();
        var oe = Recibo(p, TestDb.Unique("REC"));
        // Recibo leaves the id of the second line (T2, 5 units) in the object.
        long segunda = oe.ID_OrdenEntradaDetalle;
        // Ordering by id puts the first saved line (T1, 10 units) in the first row.
        var lineas = TestDb.Query(Db, "SELECT ID_OrdenEntradaDetalle FROM FHL_OrdenEntradaDetalle WHERE ID_Incidencia = @p0 ORDER BY 1", oe.ID_Incidencia);
        long primera = Convert.ToInt64(lineas.Rows[0][0]);

        oe.ID_OrdenEntradaDetalle = primera;
        // Only the first line is posted, so available stock becomes 10, not 15.
        Assert.True(oe.AfectaPartida(), oe.Error_OrdenEntrada);
        Assert.False(oe.AfectaPartida());                       // the same line twice
        Assert.False(oe.ElminaPartida());                       // a posted line stays
        Assert.Equal(10m, Convert.ToDecimal(new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Producto = p, ID_Almacen = 1 }.Existencia().Tables[0].Rows[0]["Existencia"]));

        // The location is taken from the parameter object passed in, while the result message is
        // read from the instance the method was called on.
        var ubica = new clsFHL_prc_OrdenEntrada.csParametrosUbicacionPartida();
        Assert.True(ubica.AsignaUbicacionPartida(new clsFHL_prc_OrdenEntrada.csParametrosUbicacionPartida { ID_OrdenEntradaDetalle = segunda.ToString(), ID_Localidad = "B-07" }), ubica.MensajeDeResultado);
        // Nonconformity 4 is recorded on the second, still unposted, line.
        oe.ID_OrdenEntradaDetalle = segunda; oe.ID_Inconformidad = 4;
        Assert.True(oe.GuardaOrdenentradaDetalleInconformidad(1), oe.Error_OrdenEntrada);
        Assert.Equal(1, oe.EditaOrdeneEntradaDetalleIncoformidades().Tables[0].Rows.Count);
        // The sales order and unit purchase price are set before saving the pallet id.
        oe.Oed_SalesOrder = ""; oe.Oed_PrecioUnitarioCompra = 2.5m;
        Assert.True(oe.GuardaPalletId("PAL-1"));
        // Ruta is the file path the mail step is given.
        oe.Ruta = "c:\\tmp\\entrada.xlsx";
        Assert.True(oe.EnviaCorreo());
        Assert.True(oe.ValidaKPIMetrica());
        // The location was written to the line and the pallet id to the receipt header, hence the
        // join.
        var fila = TestDb.Query(Db, "SELECT d.ID_Localidad, o.Oen_PalletId FROM FHL_OrdenEntradaDetalle d JOIN FHL_OrdenEntrada o ON o.ID_OrdenEntrada = d.ID_OrdenEntrada WHERE d.ID_OrdenEntradaDetalle = @p0", segunda);
        Assert.Equal("B-07", fila.Rows[0][0]);
        Assert.Equal("PAL-1", fila.Rows[0][1]);

        // Filtering by pallet T2 returns that pallet's 5 units.
        oe.Oed_Tarima = "T2";
        Assert.Equal(5m, Convert.ToDecimal(oe.ConsultaTarimaPorTicket().Tables[0].Rows[0]["Cantidad"]));
        Assert.Equal(2, oe.BultosPorPallet().Tables[0].Rows.Count);
        // This query returns typed objects rather than a DataSet; two of them belong to this
        // ticket.
        Assert.Equal(2, oe.ConsultaTotalTarimas().Count(t => t.ID_Incidencia == oe.ID_Incidencia));
        Assert.NotEmpty(oe.CargaComboMotivoRetraso().Tables[0].Rows);
        // The expected value 2 is met only when exactly one header row comes back for the ticket.
        Assert.Equal(2, oe.ConsultaOrdenesEntradaxIncidencia().Tables[0].Rows.Count == 1 ? 2 : 0);
        // Posting the whole ticket after one line was posted on its own still succeeds, and the
        // header status becomes "2".
        Assert.True(oe.Afecta_Entrada(), oe.Error_OrdenEntrada);  // the rest of the ticket
        Assert.Equal("2", TestDb.Query(Db, "SELECT ID_Estatus FROM FHL_OrdenEntrada WHERE ID_Incidencia = @p0", oe.ID_Incidencia).Rows[0][0].ToString());
        oe.ID_InconformidadCIL = 3;
        // Editing a posted receipt is refused, with a message containing "afectada".
        Assert.False(oe.EditaOrdenEntradaCIL());                  // a posted receipt is not edited
        Assert.Contains("afectada", oe.Error_OrdenEntrada);
    }

    [Fact]
    public void Receipt_CIL_header_is_saved_with_its_nonconformity_and_edited()
    {
        string r = TestDb.Unique("CIL");
        // A receipt header saved through the CIL path with nonconformity 5 and no lines.
        var oe = Vacios(new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = "", ID_PersonaEntidad = 2, ID_PersonaUsuario = 1, ID_Estatus = 1,
            Oen_Referencia = r, ID_InconformidadCIL = 5 });
        Assert.True(oe.GuardaOrdenEntradaCIL(), oe.Error_OrdenEntrada);
        // The edit changes the reference, the nonconformity and the arrival date-time; all three
        // are checked in the stored row.
        oe.Oen_Referencia = r + "-b"; oe.ID_InconformidadCIL = 6; oe.Oen_FechaLlegadaAlmacen = new DateTime(2026, 1, 7, 9, 30, 0);
        Assert.True(oe.EditaOrdenEntradaCIL(), oe.Error_OrdenEntrada);
        var fila = TestDb.Query(Db, "SELECT Oen_Referencia, ID_Inconformidad, ID_Almacen, Oen_FechaLlegadaAlmacen FROM FHL_OrdenEntrada WHERE ID_Incidencia = @p0", oe.ID_Incidencia);
        Assert.Equal(r + "-b", fila.Rows[0][0]);
        Assert.Equal(6, Convert.ToInt32(fila.Rows[0][1]));
        Assert.Equal(new DateTime(2026, 1, 7, 9, 30, 0), fila.Rows[0][3]);
        // Searching by the original reference with argument "1" still finds exactly this header
        // after the reference became r-b.
        Assert.Single(new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, Oen_Referencia = r, FechaInicio = "", FechaTermino = "" }.ConsultaOrdenesEntrada("1").Tables[0].Rows);
    }

    [Fact]
    public void Outbound_order_services_pickup_dates_holster_lines_qr_partial_flag_and_lines_from_a_receipt()
    {
        Sesion(Db);
        int p = Producto();
        var oe = Recibo(p, TestDb.Unique("REC"));
        Assert.True(oe.Afecta_Entrada(), oe.Error_OrdenEntrada);
        var os = Salida(TestDb.Unique("OS"));
        // The numeric header id is read from the table by ticket and set before the service calls.
        os.ID_OrdenSalida = Convert.ToInt64(TestDb.Query(Db, "SELECT ID_OrdenSalida FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", os.ID_Incidencia).Rows[0][0]);

        // The note is given in lower case and must be returned in upper case.
        os.ID_ServicioAdicional = 3; os.Sda_Cantidad = 2; os.Sda_Monto = 12.5f; os.Sda_Observacion = "maniobra";
        Assert.True(os.GuardaOrdenSalidaServicioAdicional());
        Assert.Equal("MANIOBRA", os.ObtienePartidasServicioAdicional().Tables[0].Rows[0]["Sda_Observacion"]);
        os.ID_ServicioAdicional = 0;
        // Service id 0 is refused by the procedure, and the method returns false.
        Assert.False(os.GuardaOrdenSalidaServicioAdicional());   // the procedure's refusal is the result
        // Clears the services saved for the order, so the listing afterwards is empty.
        os.InicializaSalidaServicioAdicionalOrdenSalida();
        Assert.Equal(0, os.ObtienePartidasServicioAdicional().Tables[0].Rows.Count);

        // Type 2 stores a pickup window given as yyyyMMdd HH:mm. Type 1 with blank dates reads it
        // back and leaves the end in FechaTermino, formatted day first.
        Assert.True(os.SeguimientoRecolecciones(2, os.ID_Incidencia, "20260105 08:00", "20260105 18:00"));
        Assert.True(os.SeguimientoRecolecciones(1, os.ID_Incidencia, "", ""));
        Assert.Equal("05/01/2026 18:00", os.FechaTermino);

        // A holster line uses the secondary product key, case size 12 and quantity 3.
        os.Prd_ClaveProducto2 = "H-1"; os.CaseSize = "12"; os.Osd_Cantidad = 3;
        Assert.True(os.GuardaPartidaHolster());
        Assert.Equal("H-1", os.OrdenSalidaDetalle_Holster_Consulta().Tables[0].Rows[0]["Prd_ClaveProducto2"]);
        // The QR path is built from the ticket so that the posting later can be shown to keep it.
        os.Osa_QrCode = "qr/" + os.ID_Incidencia + ".png";
        Assert.True(os.actualizaQR());

        // Lines taken from the posted receipt use all 15 of its units, so available stock falls to
        // 0 and the order is not partial.
        Assert.Equal("0", Error(os.GuardaOrdenSalidaDetalleDesdeTicketEntrada(oe.ID_Incidencia)));
        Assert.False(os.TicketConParcialidad());
        Assert.Equal(0m, Convert.ToDecimal(new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Producto = p, ID_Almacen = 1 }.Existencia().Tables[0].Rows[0]["Existencia"]));
        // Filters for the reserve/post listing: type "2" with blank dates and colour still list
        // this ticket once.
        os.Tipo = "2"; os.FechaInicio = ""; os.FechaTermino = ""; os.Color = "";
        Assert.Single(os.ConsultaMntApartarAfectar().Tables[0].Select("ID_Incidencia = '" + os.ID_Incidencia + "'"));
        Assert.Equal("0", Error(os.Afecta_Salida()));
        Assert.Equal("qr/" + os.ID_Incidencia + ".png", TestDb.Query(Db, "SELECT Osa_QrCode FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", os.ID_Incidencia).Rows[0][0]);

        // The same object is reused for a uniform order to destination 5 for 4 units of the same
        // product.
        os.ID_EntidadNegocioClienteDestino = 5; os.ID_Producto = p; os.Osd_Cantidad = 4;
        Assert.True(os.GeneraOrdenSalidaUniforme(), os.ErrorDesc);
    }

    [Fact]
    public void Quality_return_and_defect_record_are_saved_and_executed_once_and_a_lot_certificate_is_numbered()
    {
        // A unique pallet key keeps this return apart from other runs.
        var q = new clsMELVIFEN_Prc_Calidad { DataBase = Db, ID_PersonaUsuario = 1, Opt_Clave = TestDb.Unique("T"), Cdl_Observaciones = "golpe" };
        Assert.True(q.DevolucionInconformidadEnLineaGuarda(), q.MensajeDeRespuesta);
        // The new return id comes back in Resultado and is needed for the detail save and
        // execution.
        q.ID_Calidad_DevolucionInconformidadEnLinea = Convert.ToInt32(q.Resultado.Tables[0].Rows[0]["ID_Calidad_DevolucionInconformidadEnLinea"]);
        Assert.False(q.EjecutaDevolucionInconformidadEnLinea());          // no lines yet
        // Product 7 is a fixed id here, not a fresh one; the line holds 3 units with nonconformity
        // 2.
        q.ID_Producto = 7; q.ID_Inconformidad = 2; q.Cdd_Cantidad = 3;
        Assert.True(q.DevolucionInconformidadEnLineaDetGuarda(), q.MensajeDeRespuesta);
        // Execution succeeds once there is a line; executing again is refused.
        Assert.True(q.EjecutaDevolucionInconformidadEnLinea(), q.MensajeDeRespuesta);
        Assert.False(q.EjecutaDevolucionInconformidadEnLinea());
        Assert.Equal(3m, Convert.ToDecimal(q.DevolucionInconformidadEnLineaConsulta().Tables[0].Rows[0]["Cantidad"]));
        Assert.Single(q.DevolucionInconformidadEnLineaDetConsulta().Tables[0].Rows);

        // A defect record is made on the same pallet key as the return above.
        var r = new clsMELVIFEN_Prc_Calidad { DataBase = Db, ID_PersonaUsuario = 1, ID_Calidad_RegistroDefectosTipo = 1, Opt_Clave = q.Opt_Clave };
        Assert.True(r.RegistroDefectosGuarda(), r.MensajeDeRespuesta);
        r.ID_Calidad_RegistroDefectos = Convert.ToInt32(r.Resultado.Tables[0].Rows[0]["ID_Calidad_RegistroDefectos"]);
        r.ID_Inconformidad = 2; r.ID_InconformidadGrado = 1; r.Cdd_Cantidad = 4; r.ID_PersonaOperador = 9;
        // A detail line saves before execution; after EjecutaRegistroDefectos another detail save
        // is refused.
        Assert.True(r.RegistroDefectosDetalleGuarda(), r.MensajeDeRespuesta);
        Assert.True(r.EjecutaRegistroDefectos(), r.MensajeDeRespuesta);
        Assert.False(r.RegistroDefectosDetalleGuarda());
        // The operator id given as ID_PersonaOperador comes back as ID_PersonaAuxiliar.
        Assert.Equal(9, Convert.ToInt32(r.RegistroDefectosDetalleConsulta().Tables[0].Rows[0]["ID_PersonaAuxiliar"]));

        // A production header is saved only to obtain a ticket for the certificates.
        var op = new clsFHL_Prc_OrdenProduccion { DataBase = Db, ID_PersonaUsuario = 1, Opr_Referencia = TestDb.Unique("OP") };
        Assert.True(op.GuardaCab(), op.MensajeDeResultado);
        string ticket = op.Resultado.Tables[0].Rows[0]["ID_Incidencia"].ToString();
        // The first certificate for the ticket and product has an accepted lot and gets a positive
        // id.
        var c = new clsMELVIFEN_Prc_CertificadoAnalisis { BasedeDatos = Db, ID_Incidencia = ticket, ID_Producto = 7, ID_PersonaUsuario = 1, ID_Estatus = 1,
            cean_Lote = "L-1", cean_LoteAceptadoporCalidadFH = true };
        Assert.True(c.Guarda(), c.ErrorCertificadoAnalisis);
        Assert.True(c.ID_CertificadoAnalisis > 0);
        // A second certificate for the same ticket and product is numbered as sample 2.
        var c2 = new clsMELVIFEN_Prc_CertificadoAnalisis { BasedeDatos = Db, ID_Incidencia = ticket, ID_Producto = 7, ID_PersonaUsuario = 1, ID_Estatus = 1 };
        Assert.True(c2.Guarda(), c2.ErrorCertificadoAnalisis);
        Assert.Equal(2, c2.cean_NoMuestreo);
        // Marking a lot both accepted and rejected is refused.
        c2.cean_LoteAceptadoporCalidadFH = true; c2.cean_LoteRechazadoporCalidadFH = true;
        Assert.False(c2.Guarda());
        // Both saved certificates are listed for the ticket.
        Assert.Equal(2, new clsMELVIFEN_Prc_CertificadoAnalisis { BasedeDatos = Db, ID_Incidencia = ticket }.Consulta("", "").Tables[0].Rows.Count);
        Assert.Equal("L-1", TestDb.Query(Db, "SELECT cean_Lote FROM MELVIFEN_CertificadoAnalisisMaquila WHERE ID_CertificadoAnalisis = @p0", c.ID_CertificadoAnalisis).Rows[0][0]);
        Assert.Equal(ticket, c.ConsultaTicketOrdenProduccion().Tables[0].Rows[0]["ID_Incidencia"]);
    }

    [Fact]
    public void Quality_return_grid_shows_the_return_whose_id_was_set_before_each_call()
    {
        var q = new clsMELVIFEN_Prc_Calidad { DataBase = Db, ID_PersonaUsuario = 1, Opt_Clave = TestDb.Unique("T") };
        Assert.True(q.DevolucionInconformidadEnLineaGuarda(), q.MensajeDeRespuesta);
        int a = Convert.ToInt32(q.Resultado.Tables[0].Rows[0]["ID_Calidad_DevolucionInconformidadEnLinea"]);
        Assert.True(q.DevolucionInconformidadEnLineaGuarda(), q.MensajeDeRespuesta);
        int b = Convert.ToInt32(q.Resultado.Tables[0].Rows[0]["ID_Calidad_DevolucionInconformidadEnLinea"]);
        // The grid is first queried for return a and its result discarded; the next call must
        // follow the id set just before it, not repeat the earlier result.
        q.ID_Calidad_DevolucionInconformidadEnLinea = a;
        q.DevolucionInconformidadEnLineaConsultaGrid();
        q.ID_Calidad_DevolucionInconformidadEnLinea = b;
        Assert.Equal(b, Convert.ToInt32(q.DevolucionInconformidadEnLineaConsultaGrid().Tables[0].Rows[0]["ID_Calidad_DevolucionInconformidadEnLinea"]));
    }

    [Fact]
    public void Dock_orders_are_saved_loaded_listed_an_outbound_ticket_detached_and_receiving_orders_without_receipt_found()
    {
        Sesion(Db);
        string r = TestDb.Unique("EMB");
        // The shipping date is a day-first string; RevisionCheckList true is stored as 1.
        var em = Vacios(new cls_MELVIFEN_Prc_OrdenEmbarque { BasedeDatos = Db, ID_Incidencia = "", Referencia = r, ID_PersonaUsuario = 1,
            FechaEmbarque = "05/01/2026 10:00", RevisionCheckList = true, MostrarLog = 1 });
        var g = em.GuardaOrdenEmbarque().Tables[0];
        Assert.Equal("0", g.Rows[0]["Error"].ToString());
        // The new id and ticket come from the result table, not from properties on the object.
        em.ID_OrdenEmbarque = Convert.ToInt32(g.Rows[0]["ID_OrdenEmbarque"]);
        string ticketEmb = g.Rows[0]["ID_Incidencia"].ToString();
        var carga = em.CargaOrdenEmbarque().Tables[0];
        Assert.Equal(r, carga.Rows[0]["Ore_Referencia"]);
        Assert.Equal(1, Convert.ToInt32(carga.Rows[0]["Ore_RevisionCheckList"]));
        // The all-orders list holds exactly one row for the new ticket.
        Assert.Single(em.CargaOrdenEmbarqueTodas().Tables[0].Select("ID_Incidencia = '" + ticketEmb + "'"));
        // A blank reference makes the save return "1".
        em.Referencia = "";
        Assert.Equal("1", em.GuardaOrdenEmbarque().Tables[0].Rows[0]["Error"].ToString());

        // The outbound order is attached to the dock order through its ticket.
        var os = Vacios(new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Incidencia = "", ID_PersonaEntidad = 2, ID_PersonaUsuario = 1,
            ID_EntidadNegocioClienteDestino = 2, ID_Estatus = 1, ID_IncidenciaOrdenEmbarque = ticketEmb });
        Assert.True(os.GuardaOrdenSalida(), os.ErrorDesc);
        em.FechaInicio = ""; em.FechaTermino = ""; em.Color = "";
        // The load listing counts one attached ticket for the dock order.
        Assert.Equal(1L, Convert.ToInt64(em.ConsultaMntEmbarqueCarga().Tables[0].Select("ID_Incidencia = '" + ticketEmb + "'")[0]["Tickets"]));
        em.ID_IncidenciaSalida = os.ID_Incidencia;
        // Detaching succeeds once; a second attempt on the same ticket returns "1".
        Assert.Equal("0", em.OrdenEmbarqueDesasociar().Tables[0].Rows[0]["Error"].ToString());
        Assert.Equal("1", em.OrdenEmbarqueDesasociar().Tables[0].Rows[0]["Error"].ToString());

        var rec = Vacios(new cls_MELVIFEN_Prc_OrdenRecepcion { BasedeDatos = Db, ID_Incidencia = "", Referencia = TestDb.Unique("REC"), ID_PersonaUsuario = 1, MostrarLog = 1 });
        var gr = rec.GuardaOrdenRecepcion().Tables[0];
        Assert.Equal("0", gr.Rows[0]["Error"].ToString());
        string ticketRec = gr.Rows[0]["ID_Incidencia"].ToString();
        // Muestra_Todo 0 with the reception ticket lists the reception while no receipt refers to
        // it.
        var sin = new cls_MELVIFEN_Prc_OrdenRecepcion { BasedeDatos = Db, ID_Incidencia_OR = ticketRec, Muestra_Todo = 0, FechaInicio = "", FechaTermino = "", Color = "" };
        Assert.Single(sin.Consulta_OrdenRecepcion_SinEntrada().Tables[0].Rows);
        // Saving a receipt that names the reception ticket removes the reception from the
        // without-receipt list.
        var oe = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = "", ID_PersonaEntidad = 2, ID_PersonaUsuario = 1, ID_Estatus = 1,
            Oen_Referencia = "x", ID_IncidenciaRecepcion = ticketRec };
        Vacios(oe).ID_IncidenciaRecepcion = ticketRec;
        Assert.True(oe.GuardaOrdenEntrada(), oe.Error_OrdenEntrada);
        Assert.Empty(sin.Consulta_OrdenRecepcion_SinEntrada().Tables[0].Rows);
    }

    [Fact]
    public void Vehicle_service_order_is_saved_loaded_and_notified_and_planning_status_is_read_by_range_and_day()
    {
        Sesion(Db);
        // A fresh random vehicle id keeps this vehicle's order listing to this test's rows.
        int vehiculo = Producto();
        // Dates and hours are given separately, and the amount is a string; the stored row
        // combines each date with its hour.
        var sv = Vacios(new clsFHL_Prc_OrdenServicioVehicular { BasedeDatos = Db, ID_Vehiculo = vehiculo, ID_Procedimiento = 1, ID_PersonaUsuariuo = 1,
            ID_PersonaOperador = 4, Osv_FechaInicio = new DateTime(2026, 1, 5), Osv_HoraFechaInicio = "08:00",
            Osv_FechaEstimadaTerminoVehiculo = new DateTime(2026, 1, 6), Osv_HoraFechaEstimadaTerminoVehiculo = "18:00",
            Osv_FechaEstimadaTerminoOperador = new DateTime(2026, 1, 6), Osv_HoraFechaEstimadaTerminoOperador = "18:00",
            Osv_Importe = "1500.5", Osv_TrabajoARealizar = "frenos" });
        var g = sv.GuardarServicioVehicular().Tables[0];
        Assert.Equal("0", g.Rows[0]["Error"].ToString());
        string ticket = g.Rows[0]["ID_Incidencia"].ToString();
        var carga = new clsFHL_Prc_OrdenServicioVehicular { BasedeDatos = Db, ID_Vehiculo = vehiculo, FechaInicio = "", FechaTermino = "" }.CargaOrdenServicioVehicular().Tables[0];
        Assert.Equal(ticket, carga.Rows[0]["ID_Incidencia"]);
        // The string amount "1500.5" is stored as decimal 1500.50.
        Assert.Equal(1500.50m, carga.Rows[0]["Osv_Importe"]);
        Assert.Equal(new DateTime(2026, 1, 6, 18, 0, 0), carga.Rows[0]["Osv_FechaEstimadaTerminoVehiculo"]);
        // The notification's result is not checked; the call must only complete without throwing.
        sv.EnviaNotificacionInicioServicio(ticket);
        // An end before the start makes the save return "2".
        sv.Osv_FechaTermino = new DateTime(2026, 1, 4); sv.Osv_HoraFechaTermino = "00:00";
        Assert.Equal("2", sv.GuardarServicioVehicular().Tables[0].Rows[0]["Error"].ToString());   // ends before it starts

        int persona = Producto();
        // Two plans for a fresh person: one today at 10:00 with status 1 and one on an earlier day
        // with status 3.
        TestDb.Query(Db, "INSERT INTO FHL_Planeacion (ID_Persona, Pla_Referencia, Pla_FechaInicio, ID_Estatus) VALUES (@p0, 'ruta', @p1, 1), (@p0, 'ruta', @p2, 3)",
            persona, DateTime.Today.AddHours(10), new DateTime(2026, 1, 5, 9, 0, 0));
        var pl = new clsFHL_Prc_Planeacion { BasedeDatos = Db, ID_Persona = persona, ID_Incidencia = "", Referencia = "" };
        Assert.Equal(2, pl.PlaneacionEstatusConsulta().Tables[0].Rows.Count);     // no end date set: no upper bound
        // The day query also returns both rows for this person.
        Assert.Equal(2, pl.PlaneacionEstatusConsultaDia().Tables[0].Rows.Count);
        // The day grid holds only today's plan for this person.
        Assert.Single(pl.PlaneacionEstatusConsultaDíaGrid().Tables[0].Select("ID_Persona = " + persona));   // today
    }

    [Fact]
    public void Vehicle_service_order_without_notes_keeps_the_cents_of_an_amount_in_the_millions()
    {
        int vehiculo = Producto();
        // No session, no Vacios, and the text fields are left null. A single-precision float
        // cannot hold 1234567.89 exactly (the nearest value is 1234567.875), so the exact decimal
        // check below catches any such conversion.
        var sv = new clsFHL_Prc_OrdenServicioVehicular { BasedeDatos = Db, ID_Vehiculo = vehiculo, ID_Procedimiento = 1, ID_PersonaUsuariuo = 1,
            Osv_FechaInicio = new DateTime(2026, 1, 5), Osv_HoraFechaInicio = "08:00", Osv_FechaEstimadaTerminoVehiculo = new DateTime(2026, 1, 6),
            Osv_FechaEstimadaTerminoOperador = new DateTime(2026, 1, 6), Osv_Importe = "1234567.89" };
        Assert.Equal("0", sv.GuardarServicioVehicular().Tables[0].Rows[0]["Error"].ToString());
        var carga = new clsFHL_Prc_OrdenServicioVehicular { BasedeDatos = Db, ID_Vehiculo = vehiculo, FechaInicio = "", FechaTermino = "" }.CargaOrdenServicioVehicular().Tables[0];
        Assert.Equal(1234567.89m, carga.Rows[0]["Osv_Importe"]);
    }

    [Fact]
    public void Organisation_is_saved_found_listed_for_its_user_configured_and_resolves_its_database_and_employee_events_close_once()
    {
        // The unique value serves as the RFC and alias, so the duplicate check and the lookups hit
        // only this organisation.
        string rfc = TestDb.Unique("R");
        var pe = new clsFHL_Cat_PersonaEntidad { BasedeDatos = Db, Pem_RazonSocial = "Razon " + rfc, Pem_RFC = rfc, Pem_Direccion = "Calle 1", Pem_Alias = rfc, ID_PersonaUsuario = 1 };
        var g = pe.GuardaPersonaEntidadADS().Tables[0];
        Assert.Equal("0", g.Rows[0]["Error"].ToString());
        int id = Convert.ToInt32(g.Rows[0]["ID_PersonaEntidad"]);
        // A second organisation with the same RFC is refused, with RFC named in ErrorDesc.
        var otra = new clsFHL_Cat_PersonaEntidad { BasedeDatos = Db, Pem_RazonSocial = "Otra", Pem_RFC = rfc, Pem_Direccion = "c", Pem_Alias = "o" };
        Assert.Contains("RFC", otra.GuardaPersonaEntidadADS().Tables[0].Rows[0]["ErrorDesc"].ToString());
        // The search by alias uses search type 0; both query methods return the new id.
        var busca = new clsFHL_Cat_PersonaEntidad { BasedeDatos = Db, Pem_Alias = rfc, TipoBusqueda = 0 };
        Assert.Equal(id, Convert.ToInt32(busca.ConsultaPersonaEntidad().Tables[0].Rows[0]["ID_PersonaEntidad"]));
        Assert.Equal(id, Convert.ToInt32(busca.ConsultaPersonaEntidadADS().Tables[0].Rows[0]["ID_PersonaEntidad"]));
        int usuario = Producto();
        // The user-to-organisation link is inserted directly in the other database before the
        // by-user load.
        TestDb.Query("FH_ADS", "INSERT INTO FHL_PersonaEntidadUsuario (ID_PersonaUsuario, ID_PersonaEntidad) VALUES (@p0, @p1)", usuario, id);
        var porUsuario = new clsFHL_Cat_PersonaEntidad { BasedeDatos = Db, ID_Persona = usuario }.CargaPersonaEntidadPorUsuario().Tables[0];
        Assert.Equal(id, Convert.ToInt32(porUsuario.Rows[0]["ID_PersonaEntidad"]));
        Assert.Single(new clsFHL_Cat_PersonaEntidad { BasedeDatos = Db }.CargaCombo().Tables[0].Select("ID_PersonaEntidad = " + id));

        // Saves configuration option 9 for cedis 3 with DevuelveSet set; the load then returns one
        // row.
        var op = new clsFHL_Cat_PersonaEntidad { BasedeDatos = Db, ID_PersonaEntidad = id, ID_Cedis = 3, ID_OpcionConfiguracion = 9, ID_PersonaUsuario = 1, DevuelveSet = true };
        Assert.Equal("0", op.GuardaOpcionPorCedis().Tables[0].Rows[0]["Error"].ToString());
        Assert.Single(op.CargaOpcionPorCedis().Tables[0].Rows);
        Assert.Single(new clsFHL_Cat_PersonaEntidad { ID_PersonaEntidad = id, ID_Cedis = 3 }.PersonaEntidadTarifaEdicion().Tables[0].Rows);
        // Organisation 2, the one the receipts and orders use, resolves to the account database.
        Assert.Equal("FH_TALRANO", new clsFHL_Cat_PersonaEntidad { ID_PersonaEntidad = 2 }.obtenerBaseDeDatos());

        // A three-day leave event for the random user; the save returns the new ticket.
        var ev = Vacios(new clsFHL_Cat_PersonaEvento { BasedeDatos = Db, ID_Incidencia = "", ID_PersonaEmpleado = usuario, ID_EstatusEvento = 1, ID_PersonaUsuario = 1,
            Pev_FechaInicial = new DateTime(2026, 2, 2), Pev_FechaTermino = new DateTime(2026, 2, 4), Pev_CantidadDias = 3, Pev_Motivo = "vacaciones" });
        var ge = ev.GuardaPersonaEvento().Tables[0];
        Assert.Equal("0", ge.Rows[0]["Error"].ToString());
        var ticket = ge.Rows[0]["ID_Incidencia"].ToString();
        var lista = Vacios(new clsFHL_Cat_PersonaEvento { BasedeDatos = Db, ID_Incidencia = ticket }).CargaPersonaEvento().Tables[0];
        Assert.Equal("vacaciones", lista.Rows[0]["Pev_Motivo"]);
        ev.ID_Incidencia = ticket;
        // The ticket closes once; closing it again returns false, and the person's info then
        // counts 3 days taken.
        Assert.True(ev.TerminaTicket());
        Assert.False(ev.TerminaTicket());
        Assert.Equal(3m, Convert.ToDecimal(ev.CargaPersonaInfo().Tables[0].Rows[0]["DiasTomados"]));
    }

    [Fact]
    public void Parcel_guide_statuses_are_imported_looked_up_and_the_undelivered_listed()
    {
        string guia = TestDb.Unique("G");
        // Vacios fills every other text field before the guide import is saved.
        var os = Vacios(new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, Guia = guia, Carrier = "DHL", Status = "EN TRANSITO", Referencia = "ref-" + guia });
        Assert.Equal("0", os.GuardaImportacionBRIVOTIX().Tables[0].Rows[0]["Error"].ToString());
        Assert.Single(os.ObtieneGuiasBRIVOTIX().Tables[0].Select("ImpPaq_Guia = '" + guia + "'"));
        os.Status = "ENTREGADO";
        Assert.Equal("0", os.GuardaImportacionBRIVOTIX().Tables[0].Rows[0]["Error"].ToString());
        // Once the guide is imported again as delivered, it no longer appears in the undelivered
        // list.
        Assert.Empty(os.ObtieneGuiasBRIVOTIX().Tables[0].Select("ImpPaq_Guia = '" + guia + "'"));
        os.ID_Incidencia = "";
        // With no ticket set, looking up the guide returns two rows after its two imports.
        Assert.Equal(2, os.ObtieneGuias(guia, "1", "").Tables[0].Rows.Count);
        os.Guia = "";
        // A blank guide makes the import return "1".
        Assert.Equal("1", os.GuardaImportacionBRIVOTIX().Tables[0].Rows[0]["Error"].ToString());
    }

    [Fact]
    public void Outbound_queries_return_the_order_its_lines_pallets_serials_and_shipped_stock()
    {
        Sesion(Db);
        int p = Producto();
        var oe = Recibo(p, TestDb.Unique("REC"));
        Assert.True(oe.Afecta_Entrada(), oe.Error_OrdenEntrada);
        string r = TestDb.Unique("OS");
        var os = Salida(r);
        // 12 units are asked for and reserved in mode "A". 12 exceeds pallet T1's 10, so the
        // reservation takes from both pallets.
        os.ID_OrdenSalidaDetalle = 0; os.ID_Producto = p; os.Osd_Cantidad = 12; os.ID_OrdenEntradaDetalle = 0; os.Oda_Cantidad = 0;
        os.ID_OrdenSalidaDetalle = Convert.ToInt64(os.GuardaOrdenSalidaDetalle().Tables[0].Rows[0]["ID_OrdenSalidaDetalle"]);
        os.Oda_Cantidad = 12; os.Osl_Tarima = "";
        Assert.Equal("0", Error(os.GuardaOrdenSalidaDetalleAparta("A")));

        Assert.Equal(r, os.EditaXTicket().Tables[0].Rows[0]["Osa_Referencia"]);
        // An empty product filter returns the line with its 12 reserved units.
        os.Osa_ProductoDet = "";
        Assert.Equal(12m, Convert.ToDecimal(os.ObtienePartidasDetalle().Tables[0].Rows[0]["Oda_Cantidad"]));
        Assert.Equal(1, Convert.ToInt32(os.ValidaSalida().Tables[0].Rows[0]["Completa"]));
        // The pallet query lists T1 then T2, and the reservation detail has one row per pallet.
        Assert.Equal(new[] { "T1", "T2" }, os.ConsultaTarimaPorTicket().Tables[0].Rows.Cast<DataRow>().Select(x => x["Oed_Tarima"].ToString()).ToArray());
        Assert.Equal(2, os.ConsultaOrdenSalidaDetalleApartado().Tables[0].Rows.Count);
        os.ID_Almacen = 1; os.Oed_Serie = "";
        // 15 received minus 12 reserved leaves 3 available.
        Assert.Equal(3m, Convert.ToDecimal(os.ConsultaOrdenSalidaDetalleDisponible().Tables[0].Rows[0]["Disponible"]));
        // A comma-separated list of tickets is accepted; the ticket that does not exist adds no
        // row.
        Assert.Single(os.ConsultaOrdenesSalidaCab(os.ID_Incidencia + ",OS-NINGUNO").Tables[0].Rows);
        os.FechaInicio = ""; os.FechaTermino = "";
        // Tracking searched by the unique reference finds this order only.
        Assert.Single(os.SeguimientoSalidas("1", "es-MX", "", "", r).Tables[0].Rows);
        Assert.Equal("0", Error(os.Afecta_Salida()));
        // After posting, the export data sums to the 12 units and points back to the source
        // receipt ticket.
        Assert.Equal(12m, Convert.ToDecimal(os.GeneraDatosArchivoSAP().Tables[0].Compute("SUM(Oda_Cantidad)", "")));
        Assert.Equal(oe.ID_Incidencia, os.GeneraDatosArchivoSAP().Tables[0].Rows[0]["ID_IncidenciaEntrada"]);
    }

    [Fact]
    public void Receipt_line_keeps_its_kit_key_and_its_own_provider_across_saves()
    {
        string clave = TestDb.Unique("KIT");
        // The kit product is inserted directly so that its key can be given on a receipt line.
        TestDb.Query(Db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'kit')", clave);
        int kit = Convert.ToInt32(TestDb.Query(Db, "SELECT ID_Producto FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", clave).Rows[0][0]);
        var oe = Vacios(new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = "", ID_PersonaEntidad = 2, ID_PersonaUsuario = 1, ID_Estatus = 1,
            Oen_Referencia = TestDb.Unique("REC"), ID_EntidadNegocioProveedor = 7 });
        Assert.True(oe.GuardaOrdenEntrada(), oe.Error_OrdenEntrada);
        // The line names the kit by its key and its own provider 9, while the header's provider is
        // 7.
        oe.ID_Producto = Producto(); oe.ID_Almacen = 1; oe.Oed_CantidadRecibida = 1; oe.Oed_ProductoKit = clave; oe.ID_EntidadNegocioProveedorDetalle = 9;
        Assert.True(oe.GuardaOrdenEntradaDetalle(), oe.Error_OrdenEntrada);
        // The second save updates the same line, since the id written back by the first save is
        // still set.
        Assert.True(oe.GuardaOrdenEntradaDetalle(), oe.Error_OrdenEntrada);   // the same line saved again
        var d = TestDb.Query(Db, "SELECT ID_ProductoKit, ID_EntidadNegocioProveedor FROM FHL_OrdenEntradaDetalle WHERE ID_OrdenEntradaDetalle = @p0", oe.ID_OrdenEntradaDetalle);
        // The kit key was resolved to the product's id, and the line keeps provider 9 while the
        // header keeps provider 7.
        Assert.Equal(kit, Convert.ToInt32(d.Rows[0][0]));
        Assert.Equal(9, Convert.ToInt32(d.Rows[0][1]));
        Assert.Equal(7, oe.ID_EntidadNegocioProveedor);
    }
}
